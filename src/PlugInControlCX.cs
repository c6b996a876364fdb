/*
 * Base panel for the plug-ins that call a web service: it holds the lookup and notification
 * choices, credentials and three switches, kept in AppspaceService under the plug-in's Key.
 * LoadSettings fills the controls once, triggered by control creation or by any property getter,
 * and only then turns on _userEntryInProgress so that change handlers write values back. The
 * show-manual-alert switch and the Enabled state together add or remove the single alert that
 * GetManualAlert builds. The Remaining Hits link asks GetRemainingHits and shows the answer or the
 * error text. Derived classes supply both abstract methods and set Key in their constructors.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RatchetSoft.Extension;

namespace EVVOVIK.ContactXtend
{
	/// <summary>
	/// The settings panel and settings shared by the web-service plug-ins. Settings are read
	/// and saved through AppspaceService under the plug-in's Key, which the derived constructor
	/// sets, so they are read on first use after construction.
	/// </summary>
	public abstract class PlugInControlCX : PlugInControl
	{
		/// <summary>
		/// Setting names under Key; the CHOICE strings are both the combo items and the stored
		/// values, so changing one leaves older stored values unmatched.
		/// </summary>
		public const string LOOKUPCONTROL = "LookupControl";
		public const string LOOKUPCONTROLCHOICEAUTO = "Automatically Lookup";
		public const string NOTIFICATIONCONTROL = "NotificationControl";
		public const string NOTIFICATIONCONTROLCHOICENONE = "None";
		public const string NOTIFICATIONCONTROLCHOICECANDIDATE = "Alert Created";
		public const string DEFAULTLINKSTATE = "DefaultLinkState";
		public const string USERID = "UserID";
		public const string PASSWORD = "Password";
		public const string SHOWMANUALALERT = "ShowManualAlert";
		public const string USESSL = "UseSSL";

		/// <summary>
		/// 30000 ms, so 30 seconds for every proxy call made with TimeoutInMilliseconds.
		/// </summary>
		private const int TIMEOUTINMILLISECONDS = 30000;

		/// <summary>
		/// Name/code pairs: even index the full name, the next odd index its code. StateConverter
		/// steps by 2, so an entry must be added as a whole pair.
		/// </summary>
		private static readonly string[] StateNames = {
			"Alabama", "AL", "Alaska", "AK", "Arizona", "AZ", "Arkansas", "AR", "California", "CA",
			"Colorado", "CO", "Connecticut", "CT", "Delaware", "DE", "District of Columbia", "DC",
			"Florida", "FL", "Georgia", "GA", "Hawaii", "HI", "Idaho", "ID", "Illinois", "IL",
			"Indiana", "IN", "Iowa", "IA", "Kansas", "KS", "Kentucky", "KY", "Louisiana", "LA",
			"Maine", "ME", "Maryland", "MD", "Massachusetts", "MA", "Michigan", "MI", "Minnesota", "MN",
			"Mississippi", "MS", "Missouri", "MO", "Montana", "MT", "Nebraska", "NE", "Nevada", "NV",
			"New Hampshire", "NH", "New Jersey", "NJ", "New Mexico", "NM", "New York", "NY",
			"North Carolina", "NC", "North Dakota", "ND", "Ohio", "OH", "Oklahoma", "OK", "Oregon", "OR",
			"Pennsylvania", "PA", "Rhode Island", "RI", "South Carolina", "SC", "South Dakota", "SD",
			"Tennessee", "TN", "Texas", "TX", "Utah", "UT", "Vermont", "VT", "Virginia", "VA",
			"Washington", "WA", "West Virginia", "WV", "Wisconsin", "WI", "Wyoming", "WY" };

		protected Janus.Windows.EditControls.UIComboBox uiComboBoxLookupControl;
		protected Janus.Windows.EditControls.UIComboBox uiComboBoxNotificationControl;
		private System.Windows.Forms.Label labelLookupControl;
		private System.Windows.Forms.Label labelNotificationControl;
		private System.Windows.Forms.Label labelUserID;
		private Janus.Windows.GridEX.EditControls.EditBox editBoxUserID;
		private System.Windows.Forms.Label labelPassword;
		private Janus.Windows.GridEX.EditControls.EditBox editBoxPassword;
		private Janus.Windows.EditControls.UICheckBox uiCheckBoxDefaultLinkState;
		private Janus.Windows.EditControls.UICheckBox uiCheckBoxShowManualAlert;
		private Janus.Windows.EditControls.UICheckBox uiCheckBoxUseSSL;
		private System.Windows.Forms.LinkLabel linkLabelRemainingHits;
		private System.Windows.Forms.Label labelRemainingHits;
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// False until LoadSettings has filled the controls, so handlers fired by that filling
		/// don't save back the values just read.
		/// </summary>
		protected bool _userEntryInProgress = false;
		private bool _settingsLoaded = false;
		private Hashtable _cache = new Hashtable();
		/// <summary>
		/// The manual alert now in AlertControls, or null; ManualAlertShow keeps it to at most one.
		/// </summary>
		private AlertControl _manualAlert;

		public PlugInControlCX()
		{
			InitializeComponent();

			// Both combos are filled before any value is selected. FillLookupCombo is virtual and
			// called from this constructor, so an override runs before the derived constructor's
			// body.
			FillLookupCombo();
			FillNotificationCombo();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.labelLookupControl = new System.Windows.Forms.Label();
			this.uiComboBoxLookupControl = new Janus.Windows.EditControls.UIComboBox();
			this.labelNotificationControl = new System.Windows.Forms.Label();
			this.uiComboBoxNotificationControl = new Janus.Windows.EditControls.UIComboBox();
			this.labelUserID = new System.Windows.Forms.Label();
			this.editBoxUserID = new Janus.Windows.GridEX.EditControls.EditBox();
			this.labelPassword = new System.Windows.Forms.Label();
			this.editBoxPassword = new Janus.Windows.GridEX.EditControls.EditBox();
			this.uiCheckBoxDefaultLinkState = new Janus.Windows.EditControls.UICheckBox();
			this.uiCheckBoxShowManualAlert = new Janus.Windows.EditControls.UICheckBox();
			this.uiCheckBoxUseSSL = new Janus.Windows.EditControls.UICheckBox();
			this.linkLabelRemainingHits = new System.Windows.Forms.LinkLabel();
			this.labelRemainingHits = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// labelLookupControl
			// 
			this.labelLookupControl.Location = new System.Drawing.Point(4, 8);
			this.labelLookupControl.Name = "labelLookupControl";
			this.labelLookupControl.Size = new System.Drawing.Size(72, 16);
			this.labelLookupControl.TabIndex = 0;
			this.labelLookupControl.Text = "Lookup:";
			// 
			// uiComboBoxLookupControl
			// 
			this.uiComboBoxLookupControl.ComboStyle = Janus.Windows.EditControls.ComboStyle.DropDownList;
			this.uiComboBoxLookupControl.Location = new System.Drawing.Point(80, 4);
			this.uiComboBoxLookupControl.Name = "uiComboBoxLookupControl";
			this.uiComboBoxLookupControl.Size = new System.Drawing.Size(132, 20);
			this.uiComboBoxLookupControl.TabIndex = 1;
			this.uiComboBoxLookupControl.UseThemes = false;
			this.uiComboBoxLookupControl.VisualStyle = Janus.Windows.UI.VisualStyle.Office2003;
			this.uiComboBoxLookupControl.SelectedValueChanged += new System.EventHandler(this.uiComboBoxLookupControl_SelectedValueChanged);
			// 
			// labelNotificationControl
			// 
			this.labelNotificationControl.Location = new System.Drawing.Point(4, 32);
			this.labelNotificationControl.Name = "labelNotificationControl";
			this.labelNotificationControl.Size = new System.Drawing.Size(72, 16);
			this.labelNotificationControl.TabIndex = 2;
			this.labelNotificationControl.Text = "Notification:";
			// 
			// uiComboBoxNotificationControl
			// 
			this.uiComboBoxNotificationControl.ComboStyle = Janus.Windows.EditControls.ComboStyle.DropDownList;
			this.uiComboBoxNotificationControl.Location = new System.Drawing.Point(80, 28);
			this.uiComboBoxNotificationControl.Name = "uiComboBoxNotificationControl";
			this.uiComboBoxNotificationControl.Size = new System.Drawing.Size(132, 20);
			this.uiComboBoxNotificationControl.TabIndex = 3;
			this.uiComboBoxNotificationControl.UseThemes = false;
			this.uiComboBoxNotificationControl.VisualStyle = Janus.Windows.UI.VisualStyle.Office2003;
			this.uiComboBoxNotificationControl.SelectedValueChanged += new System.EventHandler(this.uiComboBoxNotificationControl_SelectedValueChanged);
			// 
			// labelUserID
			// 
			this.labelUserID.Location = new System.Drawing.Point(4, 56);
			this.labelUserID.Name = "labelUserID";
			this.labelUserID.Size = new System.Drawing.Size(72, 16);
			this.labelUserID.TabIndex = 4;
			this.labelUserID.Text = "User ID:";
			// 
			// editBoxUserID
			// 
			this.editBoxUserID.ControlThemedAreas = Janus.Windows.GridEX.ControlThemedAreas.None;
			this.editBoxUserID.Location = new System.Drawing.Point(80, 52);
			this.editBoxUserID.Name = "editBoxUserID";
			this.editBoxUserID.Size = new System.Drawing.Size(132, 20);
			this.editBoxUserID.TabIndex = 5;
			this.editBoxUserID.TextAlignment = Janus.Windows.GridEX.TextAlignment.Near;
			this.editBoxUserID.VisualStyle = Janus.Windows.GridEX.VisualStyle.Office2003;
			this.editBoxUserID.Leave += new System.EventHandler(this.editBoxUserID_Leave);
			// 
			// labelPassword
			// 
			this.labelPassword.Location = new System.Drawing.Point(4, 80);
			this.labelPassword.Name = "labelPassword";
			this.labelPassword.Size = new System.Drawing.Size(72, 16);
			this.labelPassword.TabIndex = 6;
			this.labelPassword.Text = "Password:";
			// 
			// editBoxPassword
			// 
			this.editBoxPassword.ControlThemedAreas = Janus.Windows.GridEX.ControlThemedAreas.None;
			this.editBoxPassword.Location = new System.Drawing.Point(80, 76);
			this.editBoxPassword.Name = "editBoxPassword";
			this.editBoxPassword.PasswordChar = '*';
			this.editBoxPassword.Size = new System.Drawing.Size(132, 20);
			this.editBoxPassword.TabIndex = 7;
			this.editBoxPassword.TextAlignment = Janus.Windows.GridEX.TextAlignment.Near;
			this.editBoxPassword.VisualStyle = Janus.Windows.GridEX.VisualStyle.Office2003;
			this.editBoxPassword.Leave += new System.EventHandler(this.editBoxPassword_Leave);
			// 
			// uiCheckBoxDefaultLinkState
			// 
			this.uiCheckBoxDefaultLinkState.Location = new System.Drawing.Point(4, 102);
			this.uiCheckBoxDefaultLinkState.Name = "uiCheckBoxDefaultLinkState";
			this.uiCheckBoxDefaultLinkState.ShowFocusRectangle = false;
			this.uiCheckBoxDefaultLinkState.Size = new System.Drawing.Size(180, 20);
			this.uiCheckBoxDefaultLinkState.TabIndex = 8;
			this.uiCheckBoxDefaultLinkState.Text = "Default Link State";
			this.uiCheckBoxDefaultLinkState.UseThemes = false;
			this.uiCheckBoxDefaultLinkState.VisualStyle = Janus.Windows.UI.VisualStyle.Office2003;
			this.uiCheckBoxDefaultLinkState.CheckedChanged += new System.EventHandler(this.uiCheckBoxDefaultLinkState_CheckedChanged);
			// 
			// uiCheckBoxShowManualAlert
			// 
			this.uiCheckBoxShowManualAlert.Location = new System.Drawing.Point(4, 124);
			this.uiCheckBoxShowManualAlert.Name = "uiCheckBoxShowManualAlert";
			this.uiCheckBoxShowManualAlert.ShowFocusRectangle = false;
			this.uiCheckBoxShowManualAlert.Size = new System.Drawing.Size(180, 20);
			this.uiCheckBoxShowManualAlert.TabIndex = 9;
			this.uiCheckBoxShowManualAlert.Text = "Show Manual Alert";
			this.uiCheckBoxShowManualAlert.UseThemes = false;
			this.uiCheckBoxShowManualAlert.VisualStyle = Janus.Windows.UI.VisualStyle.Office2003;
			this.uiCheckBoxShowManualAlert.CheckedChanged += new System.EventHandler(this.uiCheckBoxShowManualAlert_CheckedChanged);
			// 
			// uiCheckBoxUseSSL
			// 
			this.uiCheckBoxUseSSL.Location = new System.Drawing.Point(4, 146);
			this.uiCheckBoxUseSSL.Name = "uiCheckBoxUseSSL";
			this.uiCheckBoxUseSSL.ShowFocusRectangle = false;
			this.uiCheckBoxUseSSL.Size = new System.Drawing.Size(180, 20);
			this.uiCheckBoxUseSSL.TabIndex = 10;
			this.uiCheckBoxUseSSL.Text = "Use SSL";
			this.uiCheckBoxUseSSL.UseThemes = false;
			this.uiCheckBoxUseSSL.VisualStyle = Janus.Windows.UI.VisualStyle.Office2003;
			this.uiCheckBoxUseSSL.CheckedChanged += new System.EventHandler(this.uiCheckBoxUseSSL_CheckedChanged);
			// 
			// linkLabelRemainingHits
			// 
			this.linkLabelRemainingHits.Location = new System.Drawing.Point(4, 172);
			this.linkLabelRemainingHits.Name = "linkLabelRemainingHits";
			this.linkLabelRemainingHits.Size = new System.Drawing.Size(88, 16);
			this.linkLabelRemainingHits.TabIndex = 11;
			this.linkLabelRemainingHits.TabStop = true;
			this.linkLabelRemainingHits.Text = "Remaining Hits";
			this.linkLabelRemainingHits.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelRemainingHits_LinkClicked);
			// 
			// labelRemainingHits
			// 
			this.labelRemainingHits.AutoEllipsis = true;
			this.labelRemainingHits.Location = new System.Drawing.Point(96, 172);
			this.labelRemainingHits.Name = "labelRemainingHits";
			this.labelRemainingHits.Size = new System.Drawing.Size(116, 16);
			this.labelRemainingHits.TabIndex = 12;
			// 
			// PlugInControlCX
			// 
			this.Controls.Add(this.labelRemainingHits);
			this.Controls.Add(this.linkLabelRemainingHits);
			this.Controls.Add(this.uiCheckBoxUseSSL);
			this.Controls.Add(this.uiCheckBoxShowManualAlert);
			this.Controls.Add(this.uiCheckBoxDefaultLinkState);
			this.Controls.Add(this.editBoxPassword);
			this.Controls.Add(this.labelPassword);
			this.Controls.Add(this.editBoxUserID);
			this.Controls.Add(this.labelUserID);
			this.Controls.Add(this.uiComboBoxNotificationControl);
			this.Controls.Add(this.labelNotificationControl);
			this.Controls.Add(this.uiComboBoxLookupControl);
			this.Controls.Add(this.labelLookupControl);
			this.Name = "PlugInControlCX";
			this.Size = new System.Drawing.Size(216, 224);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Full US state name to its two-letter code; anything else is returned unchanged.
		/// </summary>
		public static string StateConverter(string state)
		{
			// The match ignores case and surrounding spaces: " new york" gives "NY". A code or an
			// unknown name, such as "NY" or "Ontario", comes back as passed, untrimmed.
			if (state == null)
				return null;
			for (int i = 0; i < StateNames.Length; i += 2)
				if (string.Compare(StateNames[i], state.Trim(), true) == 0)
					return StateNames[i + 1];
			return state;
		}

		protected virtual void FillLookupCombo()
		{
			uiComboBoxLookupControl.Items.Clear();
			uiComboBoxLookupControl.Items.Add(LOOKUPCONTROLCHOICEAUTO);
			uiComboBoxLookupControl.Items.Add(LOOKUPCONTROLCHOICEMANUAL);
		}

		private void FillNotificationCombo()
		{
			uiComboBoxNotificationControl.Items.Clear();
			uiComboBoxNotificationControl.Items.Add(NOTIFICATIONCONTROLCHOICENONE);
			uiComboBoxNotificationControl.Items.Add(NOTIFICATIONCONTROLCHOICECANDIDATE);
		}

		/// <summary>
		/// Reads the settings stored under Key into the panel, once Key is set. Nothing is saved
		/// until they are read, so the derived constructors save nothing either.
		/// </summary>
		private void LoadSettings()
		{
			// With Key still null nothing happens and the flag stays false, so the next call tries
			// again once Key is set.
			if (_settingsLoaded || Key == null)
				return;
			_settingsLoaded = true;

			// The lookup default is the automatic choice. When the stored value isn't in the list,
			// the first item is taken, which FillLookupCombo makes the automatic one unless
			// overridden.
			uiComboBoxLookupControl.SelectedValue = AppspaceService.ConfigGetValue(Key, LOOKUPCONTROL, LOOKUPCONTROLCHOICEAUTO);
			// A stored choice the combo doesn't offer shows its first choice.
			if (uiComboBoxLookupControl.SelectedItem == null)
				uiComboBoxLookupControl.SelectedValue = uiComboBoxLookupControl.Items[0];
			uiComboBoxNotificationControl.SelectedValue = AppspaceService.ConfigGetValue(Key, NOTIFICATIONCONTROL, NOTIFICATIONCONTROLCHOICENONE);
			if (uiComboBoxNotificationControl.SelectedItem == null)
				uiComboBoxNotificationControl.SelectedValue = NOTIFICATIONCONTROLCHOICENONE;
			editBoxUserID.Text = AppspaceService.ConfigGetValue(Key, USERID, "");
			editBoxPassword.Text = AppspaceService.ConfigGetValue(Key, PASSWORD, "");
			// Only the exact text "True" counts as checked. The link state defaults to checked;
			// SSL and manual alert default to unchecked.
			uiCheckBoxDefaultLinkState.Checked = (AppspaceService.ConfigGetValue(Key, DEFAULTLINKSTATE, bool.TrueString) == bool.TrueString);
			uiCheckBoxUseSSL.Checked = (AppspaceService.ConfigGetValue(Key, USESSL, bool.FalseString) == bool.TrueString);
			uiCheckBoxShowManualAlert.Checked = (AppspaceService.ConfigGetValue(Key, SHOWMANUALALERT, bool.FalseString) == bool.TrueString);

			// Set last. The show-manual-alert handler shows or hides its alert whatever this flag
			// says; only its saving waits for it.
			_userEntryInProgress = true;
		}

		protected override void OnCreateControl()
		{
			// Settings are thus read by the time the control is created, even if no property was
			// read before.
			LoadSettings();
			base.OnCreateControl();
		}

		public string NotificationControl
		{
			// Each getter loads first, so a value read before the panel is created comes from the
			// stored settings and not from empty controls.
			get
			{
				LoadSettings();
				return (string)uiComboBoxNotificationControl.SelectedValue;
			}
			set
			{
				// Loading first means a Key-bearing panel already has _userEntryInProgress set, so
				// the combo's change handler saves the new value.
				LoadSettings();
				uiComboBoxNotificationControl.SelectedValue = value;
			}
		}

		public bool AutoLookup
		{
			get
			{
				LoadSettings();
				// True only for the exact automatic choice; any other or no selection means false.
				return (string)uiComboBoxLookupControl.SelectedValue == LOOKUPCONTROLCHOICEAUTO;
			}
		}

		public bool DefaultLinkState
		{
			get
			{
				LoadSettings();
				return uiCheckBoxDefaultLinkState.Checked;
			}
		}

		public string UserID
		{
			get
			{
				LoadSettings();
				return editBoxUserID.Text;
			}
		}

		public string Password
		{
			get
			{
				LoadSettings();
				return editBoxPassword.Text;
			}
		}

		public bool UseSSL
		{
			get
			{
				LoadSettings();
				return uiCheckBoxUseSSL.Checked;
			}
		}

		public int TimeoutInMilliseconds
		{
			get
			{
				return TIMEOUTINMILLISECONDS;
			}
		}

		public Hashtable Cache
		{
			get
			{
				return _cache;
			}
		}

		/// <summary>
		/// The service URL with http or https as the SSL setting says.
		/// </summary>
		public string GetURLWithSSLOption(string url)
		{
			if (UseSSL)
				return url.StartsWith("http://") ? "https://" + url.Substring(7) : url;
			return url.StartsWith("https://") ? "http://" + url.Substring(8) : url;
		}

		public abstract AlertControl GetManualAlert();

		public abstract int GetRemainingHits();

		private void ManualAlertHide()
		{
			// The reference is cleared even when there was no alert.
			if (_manualAlert != null)
				AlertControls.Remove(_manualAlert);

			_manualAlert = null;
		}

		private void ManualAlertShow()
		{
			// No alert is made while disabled or while one is already shown. A null from
			// GetManualAlert leaves _manualAlert null, so a later call asks again.
			if (Enabled == false || _manualAlert != null)
				return;

			_manualAlert = GetManualAlert();

			if (_manualAlert != null)
				AlertControls.Add(_manualAlert);
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged (e);

			// Enabling or disabling changes the manual alert only while the switch is on.
			if (uiCheckBoxShowManualAlert.Checked == false)
				return;

			if (Enabled == true)
				ManualAlertShow();
			else
				ManualAlertHide();
		}

		private void uiComboBoxLookupControl_SelectedValueChanged(object sender, System.EventArgs e)
		{
			// Each handler saves only after LoadSettings has run, so values it sets aren't written
			// back.
			if (_userEntryInProgress)
				AppspaceService.ConfigSetValue(Key, LOOKUPCONTROL, (string)uiComboBoxLookupControl.SelectedValue);
		}

		private void uiComboBoxNotificationControl_SelectedValueChanged(object sender, System.EventArgs e)
		{
			if (_userEntryInProgress)
				AppspaceService.ConfigSetValue(Key, NOTIFICATIONCONTROL, (string)uiComboBoxNotificationControl.SelectedValue);
		}

		private void editBoxUserID_Leave(object sender, System.EventArgs e)
		{
			// The text boxes save on Leave, once per edit rather than per keystroke.
			if (_userEntryInProgress)
				AppspaceService.ConfigSetValue(Key, USERID, editBoxUserID.Text);
		}

		private void editBoxPassword_Leave(object sender, System.EventArgs e)
		{
			if (_userEntryInProgress)
				AppspaceService.ConfigSetValue(Key, PASSWORD, editBoxPassword.Text);
		}

		private void uiCheckBoxDefaultLinkState_CheckedChanged(object sender, System.EventArgs e)
		{
			if (_userEntryInProgress)
				AppspaceService.ConfigSetValue(Key, DEFAULTLINKSTATE, uiCheckBoxDefaultLinkState.Checked.ToString());
		}

		private void uiCheckBoxUseSSL_CheckedChanged(object sender, System.EventArgs e)
		{
			if (_userEntryInProgress)
				AppspaceService.ConfigSetValue(Key, USESSL, uiCheckBoxUseSSL.Checked.ToString());
		}

		private void uiCheckBoxShowManualAlert_CheckedChanged(object sender, System.EventArgs e)
		{
			if (_userEntryInProgress)
				AppspaceService.ConfigSetValue(Key, SHOWMANUALALERT, uiCheckBoxShowManualAlert.Checked.ToString());

			// Not tied to _userEntryInProgress, so loading a stored True also shows the alert.
			if (uiCheckBoxShowManualAlert.Checked)
				ManualAlertShow();
			else
				ManualAlertHide();
		}

		private void linkLabelRemainingHits_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				// A count of 250 shows as "250 hits left"; any exception, service or network,
				// shows its message instead.
				labelRemainingHits.Text = string.Format("{0} hits left", GetRemainingHits());
			}
			catch (Exception ex)
			{
				labelRemainingHits.Text = ex.Message;
			}
		}
	}
}
