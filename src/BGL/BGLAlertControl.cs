/*
 * Hosts a business or government listing lookup inside an alert, built on the requestor control.
 * The constructor stores the group and window descriptor, builds the five input parameters and
 * subscribes to the requestor's LookupRequested event. That event runs Lookup, which reads the
 * inputs, passes them with the parent plugin's credentials to ListingSelectorForm, and turns the
 * chosen listing into output parameters. Every parameter is paired with the snippet that the
 * descriptor holds for its claim key and this control's Group. With no descriptor, as for the
 * manual alert, every snippet is null.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using RatchetSoft.Extension;
using EVVOVIK.ContactXtend.BGL;

namespace EVVOVIK.ContactXtend.BGL
{
	public class BGLAlertControl : AlertControl
	{
		/// <summary>
		/// Each claim key is used both to find a snippet in the descriptor and as the parameter key
		/// in the input and output collections, so GetInputString and GetInputState depend on these
		/// same constants.
		/// </summary>
		private const string CLAIM_LISTINGNAME = "http://ratchetsoft.com/claims/BizGovLookup/BGLListingName.xml";
		private const string CLAIM_ADDRESS = "http://ratchetsoft.com/claims/BizGovLookup/BGLAddress.xml";
		private const string CLAIM_CITY = "http://ratchetsoft.com/claims/BizGovLookup/BGLCity.xml";
		private const string CLAIM_STATE = "http://ratchetsoft.com/claims/BizGovLookup/BGLState.xml";
		private const string CLAIM_POSTALCODE = "http://ratchetsoft.com/claims/BizGovLookup/BGLPostalCode.xml";
		private const string CLAIM_PHONE = "http://ratchetsoft.com/claims/BizGovLookup/BGLPhone.xml";
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.PictureBox pictureBoxPoweredBy;
		private RatchetSoft.Extension.RequestorControl requestorControl1;

		private BGLPlugInControl _parentBGLPlugIn = null;
		private string _invokeResult = null;
		/// <summary>
		/// Narrows snippet lookup to one group when a window has several snippets for the same
		/// claim, and is null for the manual alert.
		/// </summary>
		private string _group;			// Key, a.k.a. Group, in RegWin.xml
		private RegWinDescriptor _rwd;

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(BGLAlertControl));
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.pictureBoxPoweredBy = new System.Windows.Forms.PictureBox();
			this.requestorControl1 = new RatchetSoft.Extension.RequestorControl();
			this.SuspendLayout();
			// 
			// toolTip1
			// 
			this.toolTip1.AutomaticDelay = 100;
			this.toolTip1.AutoPopDelay = 10000;
			this.toolTip1.InitialDelay = 100;
			this.toolTip1.ReshowDelay = 20;
			// 
			// pictureBoxPoweredBy
			// 
			this.pictureBoxPoweredBy.BackColor = System.Drawing.SystemColors.Window;
			this.pictureBoxPoweredBy.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBoxPoweredBy.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pictureBoxPoweredBy.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxPoweredBy.Image")));
			this.pictureBoxPoweredBy.Location = new System.Drawing.Point(68, 220);
			this.pictureBoxPoweredBy.Name = "pictureBoxPoweredBy";
			this.pictureBoxPoweredBy.Size = new System.Drawing.Size(136, 15);
			this.pictureBoxPoweredBy.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureBoxPoweredBy.TabIndex = 20;
			this.pictureBoxPoweredBy.TabStop = false;
			this.pictureBoxPoweredBy.Click += new System.EventHandler(this.pictureBoxPoweredBy_Click);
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
			this.requestorControl1.Size = new System.Drawing.Size(216, 216);
			this.requestorControl1.TabIndex = 23;
			// 
			// BGLAlertControl
			// 
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.requestorControl1);
			this.Controls.Add(this.pictureBoxPoweredBy);
			this.Name = "BGLAlertControl";
			this.Size = new System.Drawing.Size(224, 240);
			this.ResumeLayout(false);

		}

		private System.ComponentModel.IContainer components = null;
		private bool _isInvokeInProgress = false;

		public BGLAlertControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// InitializeComponent must run before anything that touches requestorControl1.
		/// ParentBGLPlugIn casts parentPlugIn, so passing anything other than a BGLPlugInControl
		/// throws InvalidCastException.
		/// </summary>
		public BGLAlertControl(string group, RegWinDescriptor rwd, PlugInControl parentPlugIn, string caption, AlertAuthorization auth)
			: base(parentPlugIn, caption, auth)
		{
			components = null;
			_isInvokeInProgress = false;

			InitializeComponent();

			_group = group;
			_rwd = rwd;

			DynamicCaptionInit("http://ratchetsoft.com/claims/BizGovLookup/BGLDynamicCaption.xml", base.ParentPlugIn.Caption, _rwd, "Group", _group);

			pictureBoxPoweredBy.Image = ResourceManager.GetImage("PoweredByStrikeIron.bmp");

			// set the member variable for the notification choice for which alert control is active AND USED
			if (ParentBGLPlugIn.NotificationControl == "Alert Created")
				Notification = "BGL:";
			
			AutoRemoveRegWinKey = (_rwd != null) ? _rwd.Key : null;

			pictureBoxPoweredBy.Image = ResourceManager.GetBitmap("PoweredByStrikeIron.bmp");
			
			
			requestorControl1.AlertControl = this;
			// The inputs are built after AlertControl is set on the requestor and before the
			// lookup handler is attached.
			FillInputParameters();
			requestorControl1.Link = ParentBGLPlugIn.DefaultLinkState;
			// Lookup runs only in response to this event.
			requestorControl1.LookupRequested += new EventHandler(requestorControl1_LookupRequested);

			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
		}

		/// <summary>
		/// Builds the five inputs, each bound to its snippet or to null with no descriptor. The
		/// fourth argument is true only for Name and State.
		/// </summary>
		private void FillInputParameters()
		{
			RequestorParameterCollection rpc = new RequestorParameterCollection();
			rpc.Add(new RequestorParameterString(CLAIM_LISTINGNAME, (_rwd == null)
				? null : _rwd.GetSnippetByClaimKey(CLAIM_LISTINGNAME, "Group", Group),
					"Name", true));
			rpc.Add(new RequestorParameterString(CLAIM_ADDRESS, (_rwd == null)
				? null : _rwd.GetSnippetByClaimKey(CLAIM_ADDRESS, "Group", Group),
					"Address", false));
			rpc.Add(new RequestorParameterString(CLAIM_CITY, (_rwd == null)
				? null : _rwd.GetSnippetByClaimKey(CLAIM_CITY, "Group", Group),
					"City", false));
			// State is an enum parameter over USState, which is why GetInputState can cast its
			// Value directly.
			rpc.Add(new RequestorParameterEnum(typeof(USState),
				CLAIM_STATE, (_rwd == null)
				? null : _rwd.GetSnippetByClaimKey(CLAIM_STATE, "Group", Group),
					"State", true));
			rpc.Add(new RequestorParameterString(CLAIM_POSTALCODE, (_rwd == null)
				? null : _rwd.GetSnippetByClaimKey(CLAIM_POSTALCODE, "Group", Group),
					"Postal Code", false));
			requestorControl1.InputParameters = rpc;
		}
		
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Properties

		public BGLPlugInControl ParentBGLPlugIn
		{
			get
			{
				// The cast is done once, on first use, and then cached.
				if (_parentBGLPlugIn == null)
					_parentBGLPlugIn = (BGLPlugInControl) base.ParentPlugIn;
				return _parentBGLPlugIn;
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
				_isInvokeInProgress=value;
			}
		}

		#endregion Properties

		/// <summary>
		/// A callback can arrive on a worker thread. If the parent plugin needs marshaling, the
		/// method re-invokes itself on the UI thread and returns, so IsInvokeInProgress is only
		/// ever cleared on that thread.
		/// </summary>
		public void InvocationCallback(IAsyncResult ar)
		{
			if (ParentPlugIn.InvokeRequired)
			{
				Invoke(new AsyncCallback(InvocationCallback), new object[]{ar});
				return;
			}

			IsInvokeInProgress = false;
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

		private void requestorControl1_LookupRequested(object sender, EventArgs e)
		{
			Lookup();
		}

		private void Lookup()
		{
			this.Cursor = Cursors.WaitCursor;
			string invoke_string;
			// Empty inputs arrive as null. invoke_string comes back through the out parameter and
			// is stored both as InvokeResult and as the requestor's OutputSource, after the
			// outputs have been filled.
			Listing listing = ListingSelectorForm.SelectOne(this, 
				GetInputString(CLAIM_LISTINGNAME),
				GetInputString(CLAIM_ADDRESS),
				GetInputString(CLAIM_CITY),
				GetInputState(),
				GetInputString(CLAIM_POSTALCODE),
				ParentBGLPlugIn.UserID, ParentBGLPlugIn.Password,
				out invoke_string);
			this.Cursor = Cursors.Default;
			InvokeResult = invoke_string;
			FillOutputParameters(listing);
			requestorControl1.OutputSource = invoke_string;
		}

		private void FillOutputParameters(Listing listing)
		{
			string group = Group;
			RequestorParameterCollection rpc = new RequestorParameterCollection();
			SnippetDescriptor sd;
			// No listing, for example when nothing is selected, clears the outputs rather than
			// leaving the previous ones.
			if (listing == null)
			{
				requestorControl1.OutputParameters = null;
				return;
			}

			// The outputs mirror the inputs plus Phone, which has no input. The fourth argument is
			// false for all of them, and the listing values are supplied as the last argument.
			sd = (_rwd == null) ? null : _rwd.GetSnippetByClaimKey(CLAIM_LISTINGNAME, "Group", group);
			rpc.Add(new RequestorParameterString(CLAIM_LISTINGNAME, sd, "Name", false, listing.ListingName));
			sd = (_rwd == null) ? null : _rwd.GetSnippetByClaimKey(CLAIM_ADDRESS, "Group", group);
			rpc.Add(new RequestorParameterString(CLAIM_ADDRESS, sd, "Address", false, listing.Address));
			sd = (_rwd == null) ? null : _rwd.GetSnippetByClaimKey(CLAIM_CITY, "Group", group);
			rpc.Add(new RequestorParameterString(CLAIM_CITY, sd, "City", false, listing.City));
			sd = (_rwd == null) ? null : _rwd.GetSnippetByClaimKey(CLAIM_STATE, "Group", group);
			rpc.Add(new RequestorParameterEnum(typeof(USState),
												CLAIM_STATE, sd, "State", false, listing.State));
			sd = (_rwd == null) ? null : _rwd.GetSnippetByClaimKey(CLAIM_POSTALCODE, "Group", group);
			rpc.Add(new RequestorParameterString(CLAIM_POSTALCODE, sd, "Postal Code", false, listing.PostalCode));
			sd = (_rwd == null) ? null : _rwd.GetSnippetByClaimKey(CLAIM_PHONE, "Group", group);
			rpc.Add(new RequestorParameterString(CLAIM_PHONE, sd, "Phone", false, listing.PhoneNumber));
			requestorControl1.OutputParameters = rpc;
		}

		private string GetInputString(string key)
		{
			// Assumes the key exists in InputParameters. An empty string is turned into null, so
			// "" becomes null while "Acme" is returned unchanged.
			object o = requestorControl1.InputParameters.GetByKey(key).Value;
			if (o != null)
			{
				if ((string) o == string.Empty)
					return null;
				else
					return (string) o;
			}
			return null;
		}

		private USState GetInputState()
		{
			// Unboxes the value to USState, so a null Value throws NullReferenceException.
			return (USState) requestorControl1.InputParameters.GetByKey(CLAIM_STATE).Value;
		}

		/// <summary>
		/// Opens the lookup provider's home page when the logo is clicked.
		/// </summary>
		private void pictureBoxPoweredBy_Click(object sender, EventArgs e)
		{
			Browser.OpenStrikeIronHome();
		}
	}
}
