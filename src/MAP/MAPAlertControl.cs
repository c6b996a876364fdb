/*
 * Builds a Windows Forms alert panel that gathers four address values from a registered-window
 * descriptor, fills the plug-in's map link template with them and opens the result in a browser.
 * The constructor stores the group and descriptor, then FillInputParameters loads one snippet per
 * claim into the requestor control's inputs in a fixed order: address, city, state, zip. Clicking
 * the picture and requesting a lookup both run LaunchMap, which reads those inputs back by
 * position, URL-encodes them and substitutes them for the brace placeholders. InvocationCallback
 * moves to the UI thread before it clears the in-progress flag.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Web;
using RatchetSoft.Extension;

namespace EVVOVIK.ContactXtend.MAP
{
	/// <summary>
	/// Summary description for MAPAlertControl.
	/// </summary>
	public class MAPAlertControl : AlertControl
	{
		#region Constants

		/// <summary>
		/// Claim keys serve both to look up snippets in the descriptor and to name the requestor
		/// input parameters.
		/// </summary>
		const string CLAIM_ADDRESS = "http://ratchetsoft.com/claims/MapLauncher/MAPAddress.xml";
		const string CLAIM_CITY = "http://ratchetsoft.com/claims/MapLauncher/MAPCity.xml";
		const string CLAIM_STATE = "http://ratchetsoft.com/claims/MapLauncher/MAPState.xml";
		const string CLAIM_POSTALCODE = "http://ratchetsoft.com/claims/MapLauncher/MAPZip.xml";

		/// <summary>
		/// LaunchMap replaces these placeholders literally and case-sensitively, so any other
		/// spelling in the template is left unchanged.
		/// </summary>
		const string ESCAPE_ADDRESS = "{Address}";
		const string ESCAPE_CITY = "{City}";
		const string ESCAPE_STATE = "{State}";
		const string ESCAPE_ZIP = "{Zip}";

		#endregion

		#region Controls

		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.MenuItem menuItemLookup;
		private System.Windows.Forms.MenuItem menuItemHilight;
		private System.Windows.Forms.Panel panelBottom;
		private System.Windows.Forms.PictureBox pictureBoxLink;
		private RatchetSoft.Extension.RequestorControl requestorControl1;
		private System.ComponentModel.IContainer components = null;

		#endregion

		#region Class Members

		/// <summary>
		/// Caches the cast of ParentPlugIn; it is filled on the first read of ParentMAPPlugIn.
		/// </summary>
		MAPPlugInControl _parentMAPPlugIn;
		string _invokeResult;
		string _group;

		bool _isInvokeInProgress = false;

		RegWinDescriptor _rwd;

		#endregion
		
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.menuItemLookup = new System.Windows.Forms.MenuItem();
			this.menuItemHilight = new System.Windows.Forms.MenuItem();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.requestorControl1 = new RatchetSoft.Extension.RequestorControl();
			this.panelBottom = new System.Windows.Forms.Panel();
			this.pictureBoxLink = new System.Windows.Forms.PictureBox();
			this.panelBottom.SuspendLayout();
			this.SuspendLayout();
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						  this.menuItemLookup,
																						  this.menuItemHilight});
			// 
			// menuItemLookup
			// 
			this.menuItemLookup.Index = 0;
			this.menuItemLookup.Text = "&Lookup";
			// 
			// menuItemHilight
			// 
			this.menuItemHilight.Index = 1;
			this.menuItemHilight.Text = "&Hilight";
			// 
			// toolTip1
			// 
			this.toolTip1.AutomaticDelay = 100;
			this.toolTip1.AutoPopDelay = 10000;
			this.toolTip1.InitialDelay = 100;
			this.toolTip1.ReshowDelay = 20;
			// 
			// requestorControl1
			// 
			this.requestorControl1.AlertControl = null;
			this.requestorControl1.BackColor = System.Drawing.Color.Transparent;
			this.requestorControl1.Font = new System.Drawing.Font("Tahoma", 8F);
			this.requestorControl1.InputParameters = null;
			this.requestorControl1.Link = true;
			this.requestorControl1.Location = new System.Drawing.Point(5, 0);
			this.requestorControl1.LookupText = "Lookup";
			this.requestorControl1.Name = "requestorControl1";
			this.requestorControl1.OutputContextMenu = null;
			this.requestorControl1.OutputOptionLinkText = "Options";
			this.requestorControl1.OutputParameters = null;
			this.requestorControl1.OutputSource = "";
			this.requestorControl1.ShowRequestHilight = true;
			this.requestorControl1.ShowResponseHilight = false;
			this.requestorControl1.Size = new System.Drawing.Size(216, 204);
			this.requestorControl1.TabIndex = 23;
			this.requestorControl1.LookupRequested += new System.EventHandler(this.requestorControl1_LookupRequested);
			// 
			// panelBottom
			// 
			this.panelBottom.Controls.Add(this.pictureBoxLink);
			this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelBottom.Location = new System.Drawing.Point(4, 212);
			this.panelBottom.Name = "panelBottom";
			this.panelBottom.Size = new System.Drawing.Size(212, 40);
			this.panelBottom.TabIndex = 25;
			// 
			// pictureBoxLink
			// 
			this.pictureBoxLink.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.pictureBoxLink.BackColor = System.Drawing.Color.Transparent;
			this.pictureBoxLink.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBoxLink.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pictureBoxLink.Location = new System.Drawing.Point(32, 4);
			this.pictureBoxLink.Name = "pictureBoxLink";
			this.pictureBoxLink.Size = new System.Drawing.Size(148, 40);
			this.pictureBoxLink.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureBoxLink.TabIndex = 25;
			this.pictureBoxLink.TabStop = false;
			this.pictureBoxLink.Click += new System.EventHandler(this.pictureBoxLink_Click);
			this.pictureBoxLink.Resize += new System.EventHandler(this.pictureBoxLink_Resize);
			// 
			// MAPAlertControl
			// 
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.requestorControl1);
			this.Controls.Add(this.panelBottom);
			this.DockPadding.Left = 4;
			this.Name = "MAPAlertControl";
			this.Size = new System.Drawing.Size(216, 252);
			this.panelBottom.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Builds only the designer controls; no group, descriptor or inputs are set.
		/// </summary>
		public MAPAlertControl():base()
		{
			InitializeComponent();
		}

		public MAPAlertControl(string group, RegWinDescriptor rwd, PlugInControl parentPlugIn, string caption, AlertAuthorization auth):base(parentPlugIn, caption, auth)
		{
			components = null;
			_isInvokeInProgress = false;

			//
			// Windows Form Designer support
			//
			InitializeComponent();

			// Dynamic Caption
			base.DynamicCaptionInit("http://ratchetsoft.com/claims/MapLauncher/MAPDynamicCaption.xml", base.ParentPlugIn.Caption,
				rwd, "Group", group);
			// Notification is set only when the plug-in's setting equals this exact string.
			if(this.ParentMAPPlugIn.NotificationControl == "Alert Created")
				this.Notification = "MAP:";

			// remember the context information
			_group = group;
			_rwd = rwd;

			// A null descriptor leaves no key for automatic removal.
			this.AutoRemoveRegWinKey = rwd!=null ? rwd.Key : null;

			// setup the requestor control's user interface
			this.requestorControl1.AlertControl = this;
			// Must run after _group and _rwd are set, because the snippet lookups read them.
			FillInputParameters();

			requestorControl1.Link = this.ParentMAPPlugIn.DefaultLinkState;
			
			requestorControl1.HideOutputTab();
			requestorControl1.LookupText = "Map It";

			pictureBoxLink.Image = this.ParentMAPPlugIn.MapImage;
		}

		/// <summary>
		/// Gathers the address claim values that fill the map link.
		/// </summary>
		private void FillInputParameters()
		{
			RequestorParameterCollection fakeInput = new RequestorParameterCollection();
            
			// Each value is null when there is no descriptor. The order of these four entries
			// fixes indexes 0 to 3, which LaunchMap reads; the final flag is false only for the
			// zip entry.
			fakeInput.Add(new RequestorParameterString(MAPAlertControl.CLAIM_ADDRESS, null==_rwd?null:_rwd.GetSnippetByClaimKey(MAPAlertControl.CLAIM_ADDRESS, "Group", this.Group),
				"Address1",
				true));
			fakeInput.Add(new RequestorParameterString(MAPAlertControl.CLAIM_CITY, null==_rwd?null:_rwd.GetSnippetByClaimKey(MAPAlertControl.CLAIM_CITY, "Group", this.Group),
				"City",
				true));
			fakeInput.Add(new RequestorParameterString(MAPAlertControl.CLAIM_STATE, null==_rwd?null:_rwd.GetSnippetByClaimKey(MAPAlertControl.CLAIM_STATE, "Group", this.Group),
				"State",
				true));
			fakeInput.Add(new RequestorParameterString(MAPAlertControl.CLAIM_POSTALCODE, null==_rwd?null:_rwd.GetSnippetByClaimKey(MAPAlertControl.CLAIM_POSTALCODE, "Group", this.Group),
				"Zip",
				false));
            
			requestorControl1.InputParameters = fakeInput;
		}

		protected override void Dispose( bool disposing )
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		public MAPPlugInControl ParentMAPPlugIn
		{
			get
			{
				// The cast throws InvalidCastException if the parent plug-in is of another type.
				if(_parentMAPPlugIn==null)
					_parentMAPPlugIn = (MAPPlugInControl)this.ParentPlugIn;
				return _parentMAPPlugIn;
			}
		}

		public string InvokeResult
		{
			get
			{
				return _invokeResult;
			}
			set
			{
				_invokeResult = value;
			}
		}

		public bool IsInvokeInProgress
		{
			get
			{
				return _isInvokeInProgress;
			}
			set
			{
				_isInvokeInProgress = value;
			}
		}

		/// <summary>
		/// When called off the UI thread, this method re-enters itself through Invoke and returns,
		/// so the flag is cleared only on the UI thread.
		/// </summary>
		public void InvocationCallback(IAsyncResult ar)
		{
			if(this.ParentPlugIn.InvokeRequired)
			{
				this.Invoke(new AsyncCallback(this.InvocationCallback), new object[]{ar});
				return;
			}
			else
				this._isInvokeInProgress = false;
		}

		public string Group
		{
			get
			{
				return _group;
			}
			set
			{
				_group = value;
			}
		}

		private void pictureBoxLink_Click(object sender, System.EventArgs e)
		{
			LaunchMap();
		}

		private void LaunchMap()
		{
			try
			{
				// Each placeholder becomes its URL-encoded input; for example, a city of "New
				// York" is written as "New+York" wherever {City} appears.
				string maplink = this.ParentMAPPlugIn.MapLinkTemplate;

				// Process the address template
				maplink = maplink.Replace(ESCAPE_ADDRESS, HttpUtility.UrlEncode(
					(string)requestorControl1.InputParameters[0].Value));
                
				maplink = maplink.Replace(ESCAPE_CITY, HttpUtility.UrlEncode(
					(string)requestorControl1.InputParameters[1].Value));
                
				// Only the state value passes through the plug-in's converter before it is
				// encoded.
				maplink = maplink.Replace(ESCAPE_STATE, HttpUtility.UrlEncode(
					PlugInControlCX.StateConverter(
					(string)requestorControl1.InputParameters[2].Value)));
                
				maplink = maplink.Replace(ESCAPE_ZIP, HttpUtility.UrlEncode(
					(string)requestorControl1.InputParameters[3].Value));

				// Launch MAP
				Browser.Open(maplink);
                
				// This will turn off the message
				this.requestorControl1.HideWorkingMessage();

			}
			catch (Exception ex)
			{
				// Any failure, such as a null template, hides the working message and shows the
				// exception text under the alert's caption.
				this.requestorControl1.HideWorkingMessage();
				MessageBox.Show(ex.Message, this.Caption);
			}
		}

		private void pictureBoxLink_Resize(object sender, System.EventArgs e)
		{
			int newX, newY;
			// Centers the picture in the bottom panel using integer division: a panel 212 wide and
			// a picture 148 wide give newX = (212-148)/2 = 32, and equal heights of 40 give newY
			// 0.
			newX = (this.panelBottom.Size.Width - this.pictureBoxLink.Size.Width) / 2;
			newY = (this.panelBottom.Size.Height - this.pictureBoxLink.Size.Height) / 2;
			this.pictureBoxLink.Location = new Point(newX, newY);
		}

		/// <summary>
		/// A lookup from the requestor control opens the map the same way a click on the picture
		/// does.
		/// </summary>
		private void requestorControl1_LookupRequested(object sender, System.EventArgs e)
		{
			LaunchMap();
		}
	}
}
