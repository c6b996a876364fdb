/*
 * Provides the settings panel for a map-launching plug-in, and turns the address claims of
 * registered windows into alert controls. The constructor loads each stored setting into its
 * control and fetches a sample image. After that, the change and leave handlers write edits back
 * to configuration under Key. Writing back is gated by _userEntryInProgress, which turns on only
 * after loading, so the loading itself does not rewrite the stored values. OnRegWinFound adds one
 * alert per authorized snippet, while a separate manual alert follows the checkbox and the Enabled
 * state.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.Services;
using System.Windows.Forms;
using RatchetSoft.Extension;

namespace EVVOVIK.ContactXtend.MAP
{
	public class MAPPlugInControl : PlugInControl
	{
		public const string LOOKUPCONTROL = "LookupControl";
		public const string LOOKUPCONTROLCHOICEAUTO = "Automatically Lookup";
		public const string LOOKUPCONTROLCHOICEMANUAL = "Manually Lookup";
		public const string NOTIFICATIONCONTROL = "NotificationControl";
		public const string NOTIFICATIONCONTROLCHOICENONE = "None";
		public const string NOTIFICATIONCONTROLCHOICECANDIDATE = "Alert Created";
		public const string NOTIFICATIONCONTROLCHOICEAUTORESULT = "AutoLookup result";
		public const string DEFAULTLINKSTATE = "DefaultLinkState";
		
		private const string MAPLINKTEMPLATEKEY = "LinkTemplate";
		private const string MAPIMAGESOURCEKEY = "ImageSource";
		private const string SHOWMANUALALERT = "ShowManualAlert";
		
		private Janus.Windows.EditControls.UIComboBox uiComboBoxNotificationControl;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label3;
		private Janus.Windows.GridEX.EditControls.EditBox editBoxMapLinkTemplate;
		private System.Windows.Forms.Label label5;
		private Janus.Windows.GridEX.EditControls.EditBox editBoxMapImageSource;
		private System.Windows.Forms.PictureBox pictureBoxLink;
		private System.Windows.Forms.Label label4;
		private Janus.Windows.EditControls.UICheckBox uiCheckBoxDefaultLinkState;
		private Janus.Windows.EditControls.UICheckBox uiCheckBoxShowManualAlert;
		private MAPAlertControl _manualAlert;
			
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Stays false while the constructor assigns SelectedValue and Checked. Those assignments
		/// fire the handlers, and without this guard the loaded values would be saved straight
		/// back.
		/// </summary>
		private bool _userEntryInProgress = false;
		/// <summary>
		/// Exposed through Cache; nothing in this class adds to it.
		/// </summary>
		private Hashtable _cache = new Hashtable();
		/// <summary>
		/// Written by DownloadNow on a worker thread, and read by DownloadMapImage only once that
		/// thread has finished.
		/// </summary>
		private Image _downloadedImage;

		public MAPPlugInControl()
		{
			InitializeComponent();

			GroupCaption = "Contact Xtend";
			Caption = "Map Launcher";
			Key = "http://ratchetsoft.com/plugins/map";

			// Must run before the stored choice is selected, because the combo has no items until
			// it does.
			FillNotificationCombo();

			Image = ResourceManager.GetImage("map.gif");
			
			editBoxMapImageSource.Text = AppspaceService.ConfigGetValue(Key, MAPIMAGESOURCEKEY, "http://cdn.mapquest.com/mqstyleguide/ws_wt_sm");
			// Blocks the constructor for up to about three seconds while the image downloads.
			DownloadMapImage();

			uiComboBoxNotificationControl.SelectedValue = AppspaceService.ConfigGetValue(Key, NOTIFICATIONCONTROL, NOTIFICATIONCONTROLCHOICENONE);		
			uiCheckBoxShowManualAlert.Checked = ( AppspaceService.ConfigGetValue(Key, SHOWMANUALALERT, bool.FalseString) == bool.TrueString);
			uiCheckBoxDefaultLinkState.Checked = ( AppspaceService.ConfigGetValue(Key, DEFAULTLINKSTATE, bool.TrueString) == bool.TrueString);			
			editBoxMapLinkTemplate.Text = AppspaceService.ConfigGetValue(Key, MAPLINKTEMPLATEKEY, "http://www.mapquest.com/maps/map.adp?address={Address}&city={City}&state={State}&zip={Zip}&cid=lfmaplink");

			// From here on, every handler persists what the user changes.
			_userEntryInProgress = true;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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
			this.uiComboBoxNotificationControl = new Janus.Windows.EditControls.UIComboBox();
			this.label6 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.editBoxMapLinkTemplate = new Janus.Windows.GridEX.EditControls.EditBox();
			this.label5 = new System.Windows.Forms.Label();
			this.editBoxMapImageSource = new Janus.Windows.GridEX.EditControls.EditBox();
			this.pictureBoxLink = new System.Windows.Forms.PictureBox();
			this.label4 = new System.Windows.Forms.Label();
			this.uiCheckBoxDefaultLinkState = new Janus.Windows.EditControls.UICheckBox();
			this.uiCheckBoxShowManualAlert = new Janus.Windows.EditControls.UICheckBox();
			this.SuspendLayout();
			// 
			// uiComboBoxNotificationControl
			// 
			this.uiComboBoxNotificationControl.ComboStyle = Janus.Windows.EditControls.ComboStyle.DropDownList;
			this.uiComboBoxNotificationControl.Location = new System.Drawing.Point(28, 28);
			this.uiComboBoxNotificationControl.Name = "uiComboBoxNotificationControl";
			this.uiComboBoxNotificationControl.Size = new System.Drawing.Size(160, 20);
			this.uiComboBoxNotificationControl.TabIndex = 26;
			this.uiComboBoxNotificationControl.UseThemes = false;
			this.uiComboBoxNotificationControl.VisualStyle = Janus.Windows.UI.VisualStyle.Office2003;
			this.uiComboBoxNotificationControl.SelectedValueChanged += new System.EventHandler(this.uiComboBoxNotificationControl_SelectedValueChanged);
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(28, 12);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(101, 16);
			this.label6.TabIndex = 25;
			this.label6.Text = "Notification Control:";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(28, 56);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(156, 16);
			this.label3.TabIndex = 34;
			this.label3.Text = "Map Link Template:";
			// 
			// editBoxMapLinkTemplate
			// 
			this.editBoxMapLinkTemplate.AutoScrollMargin = new System.Drawing.Size(0, 0);
			this.editBoxMapLinkTemplate.AutoScrollMinSize = new System.Drawing.Size(0, 0);
			this.editBoxMapLinkTemplate.ControlThemedAreas = Janus.Windows.GridEX.ControlThemedAreas.None;
			this.editBoxMapLinkTemplate.Location = new System.Drawing.Point(28, 72);
			this.editBoxMapLinkTemplate.Name = "editBoxMapLinkTemplate";
			this.editBoxMapLinkTemplate.Size = new System.Drawing.Size(160, 20);
			this.editBoxMapLinkTemplate.TabIndex = 33;
			this.editBoxMapLinkTemplate.TextAlignment = Janus.Windows.GridEX.TextAlignment.Near;
			this.editBoxMapLinkTemplate.VisualStyle = Janus.Windows.GridEX.VisualStyle.Office2003;
			this.editBoxMapLinkTemplate.Leave += new System.EventHandler(this.editBoxMapLinkTemplate_Leave);
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(28, 96);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(156, 16);
			this.label5.TabIndex = 36;
			this.label5.Text = "Map Image Source:";
			// 
			// editBoxMapImageSource
			// 
			this.editBoxMapImageSource.AutoScrollMargin = new System.Drawing.Size(0, 0);
			this.editBoxMapImageSource.AutoScrollMinSize = new System.Drawing.Size(0, 0);
			this.editBoxMapImageSource.ControlThemedAreas = Janus.Windows.GridEX.ControlThemedAreas.None;
			this.editBoxMapImageSource.Location = new System.Drawing.Point(28, 112);
			this.editBoxMapImageSource.Name = "editBoxMapImageSource";
			this.editBoxMapImageSource.Size = new System.Drawing.Size(160, 20);
			this.editBoxMapImageSource.TabIndex = 35;
			this.editBoxMapImageSource.TextAlignment = Janus.Windows.GridEX.TextAlignment.Near;
			this.editBoxMapImageSource.VisualStyle = Janus.Windows.GridEX.VisualStyle.Office2003;
			this.editBoxMapImageSource.Enter += new System.EventHandler(this.EditBoxMapImageSource_Enter);
			this.editBoxMapImageSource.Leave += new System.EventHandler(this.EditBoxMapImageSource_Leave);
			// 
			// pictureBoxLink
			// 
			this.pictureBoxLink.BackColor = System.Drawing.Color.Transparent;
			this.pictureBoxLink.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBoxLink.Location = new System.Drawing.Point(28, 156);
			this.pictureBoxLink.Name = "pictureBoxLink";
			this.pictureBoxLink.Size = new System.Drawing.Size(108, 28);
			this.pictureBoxLink.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBoxLink.TabIndex = 37;
			this.pictureBoxLink.TabStop = false;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(28, 140);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(116, 12);
			this.label4.TabIndex = 38;
			this.label4.Text = "Sample Image:";
			// 
			// uiCheckBoxDefaultLinkState
			// 
			this.uiCheckBoxDefaultLinkState.Location = new System.Drawing.Point(28, 192);
			this.uiCheckBoxDefaultLinkState.Name = "uiCheckBoxDefaultLinkState";
			this.uiCheckBoxDefaultLinkState.ShowFocusRectangle = false;
			this.uiCheckBoxDefaultLinkState.Size = new System.Drawing.Size(120, 23);
			this.uiCheckBoxDefaultLinkState.TabIndex = 40;
			this.uiCheckBoxDefaultLinkState.Text = "Default Link State";
			this.uiCheckBoxDefaultLinkState.UseThemes = false;
			this.uiCheckBoxDefaultLinkState.VisualStyle = Janus.Windows.UI.VisualStyle.Office2003;
			this.uiCheckBoxDefaultLinkState.CheckedChanged += new System.EventHandler(this.uiCheckBoxDefaultLinkState_CheckedChanged);
			// 
			// uiCheckBoxShowManualAlert
			// 
			this.uiCheckBoxShowManualAlert.Location = new System.Drawing.Point(28, 220);
			this.uiCheckBoxShowManualAlert.Name = "uiCheckBoxShowManualAlert";
			this.uiCheckBoxShowManualAlert.ShowFocusRectangle = false;
			this.uiCheckBoxShowManualAlert.Size = new System.Drawing.Size(120, 23);
			this.uiCheckBoxShowManualAlert.TabIndex = 39;
			this.uiCheckBoxShowManualAlert.Text = "Show Manual Alert";
			this.uiCheckBoxShowManualAlert.UseThemes = false;
			this.uiCheckBoxShowManualAlert.VisualStyle = Janus.Windows.UI.VisualStyle.Office2003;
			this.uiCheckBoxShowManualAlert.CheckedChanged += new System.EventHandler(this.uiCheckBoxShowManualAlert_CheckedChanged);
			// 
			// MAPPlugInControl
			// 
			this.Controls.Add(this.uiCheckBoxDefaultLinkState);
			this.Controls.Add(this.uiCheckBoxShowManualAlert);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.pictureBoxLink);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.editBoxMapImageSource);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.editBoxMapLinkTemplate);
			this.Controls.Add(this.uiComboBoxNotificationControl);
			this.Controls.Add(this.label6);
			this.Name = "MAPPlugInControl";
			this.Size = new System.Drawing.Size(216, 292);
			this.ResumeLayout(false);
		}
		#endregion
		/// <summary>
		/// Assigning this raises SelectedValueChanged, which saves the value once loading is done.
		/// </summary>
		public string NotificationControl
		{
			get
			{
				return (string)uiComboBoxNotificationControl.SelectedValue;
			}
			set
			{
				uiComboBoxNotificationControl.SelectedValue = value;
			}
		}

		/// <summary>
		/// Rebuilds the list so it offers only None and Alert Created. A previous selection that is
		/// null or AutoLookup result becomes None; any other value is reselected.
		/// </summary>
		private void FillNotificationCombo()
		{
			string currentValue = (string)uiComboBoxNotificationControl.SelectedValue;

			if (currentValue == null)
				currentValue = NOTIFICATIONCONTROLCHOICENONE;

			uiComboBoxNotificationControl.Items.Clear();

			// always add the two base choices
			uiComboBoxNotificationControl.Items.Add(NOTIFICATIONCONTROLCHOICENONE);
			uiComboBoxNotificationControl.Items.Add(NOTIFICATIONCONTROLCHOICECANDIDATE);

			if (currentValue != NOTIFICATIONCONTROLCHOICEAUTORESULT)
				uiComboBoxNotificationControl.SelectedValue = currentValue;
			else 
				uiComboBoxNotificationControl.SelectedValue = NOTIFICATIONCONTROLCHOICENONE;

		}
		public Hashtable Cache
		{
			get
			{
				return _cache;
			}
		}

		public string MapLinkTemplate
		{
			get
			{
				return editBoxMapLinkTemplate.Text;
			}
		}

		public string MapImageSource
		{
			get
			{
				return editBoxMapImageSource.Text;
			}
		}

		/// <summary>
		/// For each snippet of the found window that carries the address claim, asks for
		/// authorization and skips the snippet if none is given. The caption uses the claim's Group
		/// value, except that a Group of "0" uses the snippet ID instead. For example, Group "Home"
		/// gives "Map Launcher - Home". A missing Group reads as "" and leaves nothing after the
		/// dash.
		/// </summary>
		protected override void OnRegWinFound(string key)
		{
				RegWinDescriptor regWinDescriptor = PlugInControl.AppspaceDescriptors.GetRegWinByKey(key);
				if (regWinDescriptor == null)
					return;

				string mapLauncherClaimKey = "http://ratchetsoft.com/claims/MapLauncher/MAPAddress.xml";

				foreach (SnippetDescriptor snippetDescriptor in regWinDescriptor.GetSnippetsByClaimKey(mapLauncherClaimKey))
				{
					AlertAuthorization authorization = AlertAuthorization.Authorize(snippetDescriptor.Key, typeof(MAPAlertControl));
					if (authorization == null)
						continue;

					ClaimDescriptor claimDescriptor = snippetDescriptor.Claims.GetByKey(mapLauncherClaimKey);

					string group = claimDescriptor.GetValue("Group", "");					
					string caption = string.Format("Map Launcher - {0}", (group == "0" ? snippetDescriptor.ID : group));
					MAPAlertControl alertControl = new MAPAlertControl(group, regWinDescriptor, this, caption, authorization);

					if (alertControl != null)
						AlertControls.Add(alertControl);
				}

		}

		/// <summary>
		/// Saves only after loading; otherwise the constructor's SelectedValue assignment would be
		/// written back unchanged.
		/// </summary>
		private void uiComboBoxNotificationControl_SelectedValueChanged(object sender, System.EventArgs e)
		{
			if (_userEntryInProgress)
				AppspaceService.ConfigSetValue(Key, NOTIFICATIONCONTROL, (string)uiComboBoxNotificationControl.SelectedValue);
		}

		/// <summary>
		/// Clears the field even when no alert was added, so the next show starts from nothing.
		/// </summary>
		private void ManualAlertHide()
		{
			if (_manualAlert != null)
				AlertControls.Remove(_manualAlert);

			_manualAlert = null;
		}

		/// <summary>
		/// Adds the manual alert only while enabled and only when authorized under "Manual". It
		/// passes no group or window, unlike the snippet alerts built in OnRegWinFound.
		/// </summary>
		private void ManualAlertShow()
		{
			if (Enabled == false)
				return;

			AlertAuthorization authorization = AlertAuthorization.Authorize("Manual", typeof(MAPAlertControl));
			if (authorization == null)
				return;

			_manualAlert = new MAPAlertControl(null, null, this, "Map Launcher - Manual", authorization);

			if (_manualAlert != null)
				AlertControls.Add(_manualAlert);
		}

		/// <summary>
		/// Reads the saved configuration rather than the checkbox, so it reflects the last
		/// persisted choice.
		/// </summary>
		public bool IsManualEntryEnabled
		{
			get
			{
				return (AppspaceService.ConfigGetValue(Key, SHOWMANUALALERT, bool.FalseString) == bool.TrueString);
			}
		}

		/// <summary>
		/// Acts only when the manual alert is switched on in configuration; it then shows or hides
		/// the alert to match Enabled.
		/// </summary>
		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged (e);

			if (IsManualEntryEnabled == false)
				return;

			if (Enabled == true)
				ManualAlertShow();
			else
				ManualAlertHide();
		
		}

		/// <summary>
		/// Saves the template when focus leaves, whether or not the text changed.
		/// </summary>
		private void editBoxMapLinkTemplate_Leave(object sender, System.EventArgs e)
		{
			if (_userEntryInProgress)
				AppspaceService.ConfigSetValue(Key, MAPLINKTEMPLATEKEY, editBoxMapLinkTemplate.Text);			
		}

		/// <summary>
		/// Compares against the text that the Enter handler stored in Tag, so only a changed
		/// address is saved and downloaded again.
		/// </summary>
		private void EditBoxMapImageSource_Leave(object sender, System.EventArgs e)
		{
			if ((string)editBoxMapImageSource.Tag != editBoxMapImageSource.Text)
			{
				if (_userEntryInProgress)
					AppspaceService.ConfigSetValue(Key, MAPIMAGESOURCEKEY, editBoxMapImageSource.Text);			

				DownloadMapImage();
			}
		}

		/// <summary>
		/// Clears the picture, then polls the worker every 500 ms, sleeping at most six times (3000
		/// ms in all). If the worker is still running after that, its result is ignored and the
		/// bundled image is shown instead.
		/// </summary>
		private void DownloadMapImage()
		{
			MapImage = null;

			// Async: the worker touches no control; it is handed the address and leaves the image in
			// _downloadedImage for this thread to show.
			_downloadedImage = null;
			System.Threading.Thread thread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(DownloadNow));
			thread.Start(editBoxMapImageSource.Text);
			for (int waited = 0; thread.IsAlive && waited < 3000; waited += 500)
				System.Threading.Thread.Sleep(500);

			// A download still running after the wait is not shown; the bundled image is.
			if (!thread.IsAlive)
				MapImage = _downloadedImage;
			if (MapImage == null)
				MapImage = ResourceManager.GetImage("mapLaunch.gif");

		}

		/// <summary>
		/// Runs on the worker thread and never touches a control. Any failure, including a response
		/// that is not an image, leaves the bundled image as the result.
		/// </summary>
		private void DownloadNow(object imageSource)
		{
			System.Net.WebClient webClient = new System.Net.WebClient();

			try
			{
				byte[] imageBytes = webClient.DownloadData((string)imageSource);
				System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(imageBytes);

				_downloadedImage = Image.FromStream(memoryStream);
			}
			catch (Exception)
			{
				_downloadedImage = ResourceManager.GetImage("mapLaunch.gif");
			}
			finally
			{
				webClient.Dispose();
			}

		}

		/// <summary>
		/// Records the text on entry for the comparison made in the Leave handler.
		/// </summary>
		private void EditBoxMapImageSource_Enter(object sender, System.EventArgs e)
		{
			editBoxMapImageSource.Tag = editBoxMapImageSource.Text;
		}

		/// <summary>
		/// Persists the choice, then shows or hides the manual alert to match. During construction
		/// the alert is still shown, even though the setting is not saved.
		/// </summary>
		private void uiCheckBoxShowManualAlert_CheckedChanged(object sender, System.EventArgs e)
		{
			if (uiCheckBoxShowManualAlert.Checked)
			{
				if (_userEntryInProgress)
					AppspaceService.ConfigSetValue(Key, SHOWMANUALALERT, bool.TrueString);
				ManualAlertShow();
			}
			else
			{
				if (_userEntryInProgress)
					AppspaceService.ConfigSetValue(Key, SHOWMANUALALERT, bool.FalseString);
				ManualAlertHide();
			}
		}

		/// <summary>
		/// Only persists the setting; other code reads the current state through DefaultLinkState.
		/// </summary>
		private void uiCheckBoxDefaultLinkState_CheckedChanged(object sender, System.EventArgs e)
		{
			if (uiCheckBoxDefaultLinkState.Checked)
			{
				if (_userEntryInProgress)
					AppspaceService.ConfigSetValue(Key, DEFAULTLINKSTATE, bool.TrueString);
			}
			else
			 {
				 if (_userEntryInProgress)
					AppspaceService.ConfigSetValue(Key, DEFAULTLINKSTATE, bool.FalseString);
			}
		}

		public bool DefaultLinkState
		{
			get
			{
				return uiCheckBoxDefaultLinkState.Checked;
			}
		}

		/// <summary>
		/// Because the picture box uses AutoSize, setting this resizes the box to fit the image.
		/// </summary>
		public Image MapImage
		{
			get
			{
				return pictureBoxLink.Image;
			}
			set
			{
				pictureBoxLink.Image = value;
			}
		}


	}
}
