/*
 * Hosts the residential-lookup plug-in: a settings panel whose three search-option check boxes are
 * loaded from and saved to the appspace configuration under the plug-in's Key. It also creates
 * RSLAlertControl instances. When a recognised window is found, one alert is built for each
 * authorized snippet that carries the last-name claim. A manual alert can be requested too, and
 * the remaining subscription hits are fetched from the ResidentialLookup web service.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using RatchetSoft.Extension;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace EVVOVIK.ContactXtend.RSL
{
	/// <summary>
	/// Plug-in control for the residential lookup.
	/// </summary>
	public class RSLPlugInControl : PlugInControlCX
	{
		/// <summary>
		/// Configuration value names under Key; each stores the text of a bool, "True" or "False".
		/// </summary>
		public const string MATCHFIRSTINITIALKEY = "MatchFirstInitial";
		public const string MATCHSIMILARFIRSTNAMESKEY = "MatchSimilarFirstNames";
		public const string MATCHSIMILARLASTNAMESKEY = "MatchSimilarLastNames";

		private Janus.Windows.EditControls.UIGroupBox uiGroupBox1;
		private Janus.Windows.EditControls.UICheckBox uiCheckBoxMatchSimilarLastNames;
		private Janus.Windows.EditControls.UICheckBox uiCheckBoxMatchSimilarFirstNames;
		private Janus.Windows.EditControls.UICheckBox uiCheckBoxMatchFirstInitial;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public RSLPlugInControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Key must be assigned before the config reads below, because it names the
			// configuration section they read. The defaults are true for both first-name options
			// and false for similar last names. A value counts as checked only if it equals
			// bool.TrueString exactly.
			GroupCaption = "Contact Xtend";
			Caption = "Residential Lookup";
			Key = @"http://ratchetsoft.com/plugins/rsl";
			Image = ResourceManager.GetImage("rsl.gif");
			// Setting Checked fires the CheckedChanged handlers, which write back only while
			// _userEntryInProgress is true.
			this.uiCheckBoxMatchFirstInitial.Checked =
				(PlugInControl.AppspaceService.ConfigGetValue(Key, MATCHFIRSTINITIALKEY, bool.TrueString) == bool.TrueString);
			this.uiCheckBoxMatchSimilarFirstNames.Checked =
				(PlugInControl.AppspaceService.ConfigGetValue(Key, MATCHSIMILARFIRSTNAMESKEY, bool.TrueString) == bool.TrueString);
			this.uiCheckBoxMatchSimilarLastNames.Checked =
				(PlugInControl.AppspaceService.ConfigGetValue(Key, MATCHSIMILARLASTNAMESKEY, bool.FalseString) == bool.TrueString);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.uiGroupBox1 = new Janus.Windows.EditControls.UIGroupBox();
			this.uiCheckBoxMatchSimilarLastNames = new Janus.Windows.EditControls.UICheckBox();
			this.uiCheckBoxMatchSimilarFirstNames = new Janus.Windows.EditControls.UICheckBox();
			this.uiCheckBoxMatchFirstInitial = new Janus.Windows.EditControls.UICheckBox();
			((System.ComponentModel.ISupportInitialize)(this.uiGroupBox1)).BeginInit();
			this.uiGroupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// uiComboBoxLookupControl
			// 
			this.uiComboBoxLookupControl.Name = "uiComboBoxLookupControl";
			// 
			// uiComboBoxNotificationControl
			// 
			this.uiComboBoxNotificationControl.Name = "uiComboBoxNotificationControl";
			// 
			// uiGroupBox1
			// 
			this.uiGroupBox1.Controls.Add(this.uiCheckBoxMatchSimilarLastNames);
			this.uiGroupBox1.Controls.Add(this.uiCheckBoxMatchSimilarFirstNames);
			this.uiGroupBox1.Controls.Add(this.uiCheckBoxMatchFirstInitial);
			this.uiGroupBox1.Location = new System.Drawing.Point(4, 224);
			this.uiGroupBox1.Name = "uiGroupBox1";
			this.uiGroupBox1.Size = new System.Drawing.Size(208, 68);
			this.uiGroupBox1.TabIndex = 30;
			this.uiGroupBox1.Text = "Default Search Options";
			this.uiGroupBox1.UseThemes = false;
			this.uiGroupBox1.VisualStyle = Janus.Windows.UI.Dock.PanelVisualStyle.Office2003;
			// 
			// uiCheckBoxMatchSimilarLastNames
			// 
			this.uiCheckBoxMatchSimilarLastNames.Location = new System.Drawing.Point(24, 48);
			this.uiCheckBoxMatchSimilarLastNames.Name = "uiCheckBoxMatchSimilarLastNames";
			this.uiCheckBoxMatchSimilarLastNames.ShowFocusRectangle = false;
			this.uiCheckBoxMatchSimilarLastNames.Size = new System.Drawing.Size(152, 16);
			this.uiCheckBoxMatchSimilarLastNames.TabIndex = 32;
			this.uiCheckBoxMatchSimilarLastNames.Text = "Match Similar Last Names";
			this.uiCheckBoxMatchSimilarLastNames.UseThemes = false;
			this.uiCheckBoxMatchSimilarLastNames.VisualStyle = Janus.Windows.UI.VisualStyle.Office2003;
			this.uiCheckBoxMatchSimilarLastNames.CheckedChanged += new System.EventHandler(this.uiCheckBoxMatchSimilarLastNames_CheckedChanged);
			// 
			// uiCheckBoxMatchSimilarFirstNames
			// 
			this.uiCheckBoxMatchSimilarFirstNames.Location = new System.Drawing.Point(24, 30);
			this.uiCheckBoxMatchSimilarFirstNames.Name = "uiCheckBoxMatchSimilarFirstNames";
			this.uiCheckBoxMatchSimilarFirstNames.ShowFocusRectangle = false;
			this.uiCheckBoxMatchSimilarFirstNames.Size = new System.Drawing.Size(152, 16);
			this.uiCheckBoxMatchSimilarFirstNames.TabIndex = 31;
			this.uiCheckBoxMatchSimilarFirstNames.Text = "Match Similar First Names";
			this.uiCheckBoxMatchSimilarFirstNames.UseThemes = false;
			this.uiCheckBoxMatchSimilarFirstNames.VisualStyle = Janus.Windows.UI.VisualStyle.Office2003;
			this.uiCheckBoxMatchSimilarFirstNames.CheckedChanged += new System.EventHandler(this.uiCheckBoxMatchSimilarFirstNames_CheckedChanged);
			// 
			// uiCheckBoxMatchFirstInitial
			// 
			this.uiCheckBoxMatchFirstInitial.Location = new System.Drawing.Point(24, 14);
			this.uiCheckBoxMatchFirstInitial.Name = "uiCheckBoxMatchFirstInitial";
			this.uiCheckBoxMatchFirstInitial.ShowFocusRectangle = false;
			this.uiCheckBoxMatchFirstInitial.Size = new System.Drawing.Size(108, 16);
			this.uiCheckBoxMatchFirstInitial.TabIndex = 30;
			this.uiCheckBoxMatchFirstInitial.Text = "First Initial Match";
			this.uiCheckBoxMatchFirstInitial.UseThemes = false;
			this.uiCheckBoxMatchFirstInitial.VisualStyle = Janus.Windows.UI.VisualStyle.Office2003;
			this.uiCheckBoxMatchFirstInitial.CheckedChanged += new System.EventHandler(this.uiCheckBoxMatchFirstInitial_CheckedChanged);
			// 
			// RSLPlugInControl
			// 
			this.Controls.Add(this.uiGroupBox1);
			this.Name = "RSLPlugInControl";
			this.Size = new System.Drawing.Size(220, 308);
			this.Controls.SetChildIndex(this.uiComboBoxLookupControl, 0);
			this.Controls.SetChildIndex(this.uiComboBoxNotificationControl, 0);
			this.Controls.SetChildIndex(this.uiGroupBox1, 0);
			((System.ComponentModel.ISupportInitialize)(this.uiGroupBox1)).EndInit();
			this.uiGroupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Returns without adding alerts when the key has no window descriptor. Snippets without an
		/// authorization are skipped, so the number of alerts added can be smaller than the number
		/// of matching snippets.
		/// </summary>
		protected override void OnRegWinFound(string key)
		{
			RegWinDescriptor regWinDescriptor = PlugInControl.AppspaceDescriptors.GetRegWinByKey(key);
			if (regWinDescriptor == null) return;

			// The same claim key selects the snippets and then reads each snippet's claim, so
			// GetByKey is looked up on a snippet already known to carry it.
			string lastNameClaimsKey = @"http://ratchetsoft.com/claims/ResidentialLookup/RSLLastName.xml";
			foreach (SnippetDescriptor snippet in regWinDescriptor.GetSnippetsByClaimKey(lastNameClaimsKey))
			{
				AlertAuthorization auth = AlertAuthorization.Authorize(snippet.Key, typeof(RSLAlertControl));
				if (auth == null) continue;

				ClaimDescriptor claim = snippet.Claims.GetByKey(lastNameClaimsKey);

                // A Group of "0" means the caption uses the snippet ID instead. For example,
                // "Smith" gives "Residential Lookup - Smith". A missing Group gives "".
                string group = claim.GetValue("Group", "");
                string caption = string.Format("Residential Lookup - {0}",
                                               group == "0" ? snippet.ID : group);

				RSLAlertControl rslAlertControl = new RSLAlertControl(group, regWinDescriptor, this,
                                                                  caption,
                                                                  auth);
				if (rslAlertControl != null)
					AlertControls.Add(rslAlertControl);
			}
		}

		public override AlertControl GetManualAlert()
		{
			// A manual alert is authorized under the manual lookup choice rather than a snippet
			// key.
			AlertAuthorization auth = AlertAuthorization.Authorize(LOOKUPCONTROLCHOICEMANUAL, typeof(RSLAlertControl));
			if (auth == null) return null;

			// There is no recognised window here, so the group and window descriptor are null.
			// Returns null when the manual lookup is not authorized.
			return new RSLAlertControl(null, null, this, @"Residential Lookup - Manual", auth);
		}

		/// <summary>
		/// Builds a new service proxy on each call, using the plug-in's timeout, the SSL-adjusted
		/// URL and the stored user ID and password. Exceptions from the web call are not caught
		/// here and reach the caller.
		/// </summary>
		public override int GetRemainingHits()
		{
			ResidentialLookup residentialLookup = new ResidentialLookup();
			residentialLookup.Timeout = TimeoutInMilliseconds;
			residentialLookup.Url = GetURLWithSSLOption(residentialLookup.Url);
			residentialLookup.LicenseInfoValue = new LicenseInfo();
			residentialLookup.LicenseInfoValue.RegisteredUser = new RegisteredUser();
			residentialLookup.LicenseInfoValue.RegisteredUser.UserID = this.UserID;
			residentialLookup.LicenseInfoValue.RegisteredUser.Password = this.Password;

			residentialLookup.GetRemainingHits();
			// The count is read from SubscriptionInfoValue after the call, not from a return
			// value.
			return residentialLookup.SubscriptionInfoValue.RemainingHits;
		}

		#region Event Handlers
		/// <summary>
		/// Bool.ToString gives "True" or "False", which matches the bool.TrueString comparison the
		/// constructor uses on load.
		/// </summary>
		private void uiCheckBoxMatchFirstInitial_CheckedChanged(object sender, EventArgs e)
		{
			if (this._userEntryInProgress == true)
				PlugInControl.AppspaceService.ConfigSetValue(Key, MATCHFIRSTINITIALKEY,
					this.uiCheckBoxMatchFirstInitial.Checked.ToString());
		}

		private void uiCheckBoxMatchSimilarFirstNames_CheckedChanged(object sender, EventArgs e)
		{
			if (this._userEntryInProgress == true)
				PlugInControl.AppspaceService.ConfigSetValue(Key, MATCHSIMILARFIRSTNAMESKEY,
					this.uiCheckBoxMatchSimilarFirstNames.Checked.ToString());
		}

		private void uiCheckBoxMatchSimilarLastNames_CheckedChanged(object sender, EventArgs e)
		{
			if (this._userEntryInProgress == true)
				PlugInControl.AppspaceService.ConfigSetValue(Key, MATCHSIMILARLASTNAMESKEY,
					this.uiCheckBoxMatchSimilarLastNames.Checked.ToString());
		}
		#endregion

		#region Overrides
		/// <summary>
		/// Manual is the only lookup choice this plug-in offers; any entries already in the list
		/// are removed first.
		/// </summary>
		protected override void FillLookupCombo()
		{
			this.uiComboBoxLookupControl.Items.Clear();
			this.uiComboBoxLookupControl.Items.Add(LOOKUPCONTROLCHOICEMANUAL);
		}
		#endregion

		#region Properties
		/// <summary>
		/// Reflects the check box's current state, which may differ from the saved value if changes
		/// were made while _userEntryInProgress was false.
		/// </summary>
		public bool MatchFirstInitial
		{
			get { return this.uiCheckBoxMatchFirstInitial.Checked; }
		}

		public bool MatchSimilarFirstNames
		{
			get { return this.uiCheckBoxMatchSimilarFirstNames.Checked; }
		}

		public bool MatchSimilarLastNames
		{
			get { return this.uiCheckBoxMatchSimilarLastNames.Checked; }
		}
		#endregion
	}
}
