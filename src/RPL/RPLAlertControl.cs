/*
 * Runs a reverse phone lookup for one phone snippet and shows the returned listing in a requestor
 * control. BeginLookup marks a call as in progress and starts Lookup on a pool thread through an
 * asynchronous delegate. Lookup fills RPLResult either from the parent plug-in's cache or from the
 * web service. InvocationCallback then moves to the UI thread, ends the call, fills the output
 * parameters and clears the flag. The cache is keyed by phone text and is shared by every alert of
 * the same plug-in, so writes to it take its SyncRoot lock. A user's lookup request skips the
 * cache and shows errors, while the automatic lookup when the alert is shown may use the cache and
 * hides errors.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;

using Janus.Windows.GridEX.EditControls;

using RatchetSoft.Extension;

using RatchetSoft.EVVOVIK.RPL.RPLWS;

namespace EVVOVIK.ContactXtend.RPL
{
	public class RPLAlertControl : AlertControl		
	{
		/// <summary>
		/// Claim keys that tie each listing field to a snippet in the registered window;
		/// FillOutputParameters looks each one up under this alert's group, and CLAIM_PHONE also
		/// keys the single input parameter.
		/// </summary>
		const string CLAIM_LISTINGNAME	= "http://ratchetsoft.com/claims/ReversePhoneLookup/RPLListingName.xml";
		const string CLAIM_PHONE		= "http://ratchetsoft.com/claims/ReversePhoneLookup/RPLPhone.xml";
		const string CLAIM_FIRSTNAME	= "http://ratchetsoft.com/claims/ReversePhoneLookup/RPLFirstName.xml";
		const string CLAIM_LASTNAME		= "http://ratchetsoft.com/claims/ReversePhoneLookup/RPLLastName.xml";
		const string CLAIM_ADDRESS		= "http://ratchetsoft.com/claims/ReversePhoneLookup/RPLAddress.xml";
		const string CLAIM_CITY			= "http://ratchetsoft.com/claims/ReversePhoneLookup/RPLCity.xml";
		const string CLAIM_STATE		= "http://ratchetsoft.com/claims/ReversePhoneLookup/RPLState.xml";
		const string CLAIM_POSTALCODE	= "http://ratchetsoft.com/claims/ReversePhoneLookup/RPLPostalCode.xml";

		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.MenuItem menuItemLookup;
		private System.Windows.Forms.MenuItem menuItemHilight;
		private System.Windows.Forms.PictureBox pictureBoxPoweredBy;
		private RatchetSoft.Extension.RequestorControl requestorControl1;
		/// <summary>
		/// Filled on first use by ParentRPLPlugIn from the base ParentPlugIn.
		/// </summary>
		private EVVOVIK.ContactXtend.RPL.RPLPlugInControl _parentRPLPlugIn;
		private RatchetSoft.Extension.SnippetDescriptor _phoneSnippet;
		private string _group;
		/// <summary>
		/// Stays null until a lookup stores a result; a result whose Listing is null carries an
		/// error message in Result instead of a listing.
		/// </summary>
		private EVVOVIK.ContactXtend.RPL.RPLResult _rplResult;

		/// <summary>
		/// Null for the manual alert, which leaves every output parameter without a snippet.
		/// </summary>
		private RatchetSoft.Extension.RegWinDescriptor _rwd;


		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(RPLAlertControl));
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.menuItemLookup = new System.Windows.Forms.MenuItem();
			this.menuItemHilight = new System.Windows.Forms.MenuItem();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.pictureBoxPoweredBy = new System.Windows.Forms.PictureBox();
			this.requestorControl1 = new RatchetSoft.Extension.RequestorControl();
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
			// pictureBoxPoweredBy
			// 
			this.pictureBoxPoweredBy.BackColor = System.Drawing.SystemColors.Window;
			this.pictureBoxPoweredBy.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBoxPoweredBy.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pictureBoxPoweredBy.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxPoweredBy.Image")));
			this.pictureBoxPoweredBy.Location = new System.Drawing.Point(72, 220);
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
			this.requestorControl1.TabIndex = 21;
			// 
			// RPLAlertControl
			// 
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.requestorControl1);
			this.Controls.Add(this.pictureBoxPoweredBy);
			this.Name = "RPLAlertControl";
			this.Size = new System.Drawing.Size(224, 236);
			this.ResumeLayout(false);

		}
		#region "private data members"
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Lookup replaces this proxy on every service call, so timeout, URL and license settings
		/// are applied afresh each time.
		/// </summary>
		private ReversePhoneLookup _rplProxy = new ReversePhoneLookup();
		/// <summary>
		/// True from BeginLookup until InvocationCallback has filled the outputs.
		/// </summary>
		private bool				_isInvokeInProgress = false;
		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
		public RPLAlertControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public RPLAlertControl(string group, SnippetDescriptor phoneSnippet, RegWinDescriptor rwd, RPLPlugInControl parentPlugIn, string caption, AlertAuthorization auth) : base(parentPlugIn, caption, auth)
		{
			this.components = null;
			this._rplProxy = new ReversePhoneLookup();
			this._isInvokeInProgress = false;

			// Must run before the image and requestor wiring below, because it creates those
			// controls.
			InitializeComponent();

			if(rwd != null)
			{
				// Only an alert tied to a registered window gets a dynamic caption; the manual
				// alert passes a null window.
				DynamicCaptionInit("http://ratchetsoft.com/claims/ReversePhoneLookup/RPLDynamicCaption.xml", ParentPlugIn.Caption, rwd, "Group", group);
			}
			
			pictureBoxPoweredBy.Image = ResourceManager.GetImage("PoweredByStrikeIron.bmp");

			// A notification is only set when there is a snippet and the plug-in's notification
			// setting is exactly "Alert Created".
			if(phoneSnippet != null
				&& ParentRPLPlugIn.NotificationControl == "Alert Created")
			{
				this.Notification = string.Format("RPL: {0}", phoneSnippet.Value);
			}

			this.PhoneSnippet = phoneSnippet;
			this._rwd = rwd;
			this.AutoRemoveRegWinKey = rwd == null ? null : rwd.Key;
			this.pictureBoxPoweredBy.Image = ResourceManager.GetBitmap("PoweredByStrikeIron.bmp");

			this.Group = group;

			// Lookups asked for through the requestor bypass the cache and show errors.
			this.requestorControl1.LookupRequested += new EventHandler(RequestorControl1_LookupRequested);
			this.requestorControl1.AlertControl = this;
			this.requestorControl1.Link = this.ParentRPLPlugIn.DefaultLinkState;

			// Reads PhoneSnippet, so it must follow the assignment above.
			FillInputParameters();
		}

		private void RequestorControl1_LookupRequested(object sender, System.EventArgs e)
		{
			BeginLookup(false, true);
		}

		private void FillInputParameters()
		{
			RequestorParameterCollection inputParamColl = new RatchetSoft.Extension.RequestorParameterCollection();

			// This is the only input, at index 0, and Lookup reads its value back as the phone and
			// cache key.
			inputParamColl.Add(new RequestorParameterPhone(RPLAlertControl.CLAIM_PHONE, PhoneSnippet, "Phone", true));
			
			requestorControl1.InputParameters = inputParamColl;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && this.components != null )
				this.components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// The cast throws InvalidCastException if the base ParentPlugIn is not an
		/// RPLPlugInControl.
		/// </summary>
		private RPLPlugInControl ParentRPLPlugIn
		{
			get
			{
				if(_parentRPLPlugIn == null)
				{
					_parentRPLPlugIn = (RPLPlugInControl)this.ParentPlugIn;
				}
				return _parentRPLPlugIn;
			}
		}

		public void BeginLookup(bool useCache, bool showError)
		{
			// Set on the calling thread before the delegate starts, so callers see true as soon as
			// BeginLookup returns.
			IsInvokeInProgress = true;

			LookupDelegate lookupDelegate = new LookupDelegate(Lookup);
			// The delegate is passed as the async state so InvocationCallback can call EndInvoke
			// on the same instance.
			lookupDelegate.BeginInvoke(useCache, showError, new AsyncCallback(InvocationCallback), lookupDelegate);
		}
		/// <summary>
		/// Runs on a pool thread. A cache hit with useCache returns the cached result marked
		/// "*Cached"; a hit without useCache drops the entry and asks the service again.
		/// </summary>
		public void Lookup(bool useCache, bool showError)
		{
			RatchetSoft.EVVOVIK.RPL.RPLWS.Listing listing = null;
			// For example, an input value of "5551234567" is both the cache key and the number
			// sent to the service.
			string phone = (string)this.requestorControl1.InputParameters[0].Value;

			if(ParentRPLPlugIn.Cache.ContainsKey(phone))
			{
				if(useCache)
				{
					this.RPLResult = (RPLResult)ParentRPLPlugIn.Cache[phone];
					this.RPLResult.OutputMessage = "*Cached";
					return;
				}

				lock (ParentRPLPlugIn.Cache.SyncRoot)
					ParentRPLPlugIn.Cache.Remove(phone);
			}
		
			requestorControl1.ShowWorkingMessage();
			this._rplProxy = new ReversePhoneLookup();
			// Timeout and URL come from the plug-in's current settings on every call.
			this._rplProxy.Timeout = ParentRPLPlugIn.TimeoutInMilliseconds;
            this._rplProxy.Url = this.ParentRPLPlugIn.GetURLWithSSLOption(this._rplProxy.Url);
			try
			{
				_rplProxy.LicenseInfoValue = new RatchetSoft.EVVOVIK.RPL.RPLWS.LicenseInfo();
				_rplProxy.LicenseInfoValue.RegisteredUser = new RatchetSoft.EVVOVIK.RPL.RPLWS.RegisteredUser();
				_rplProxy.LicenseInfoValue.RegisteredUser.UserID = ParentRPLPlugIn.UserID;
				_rplProxy.LicenseInfoValue.RegisteredUser.Password = ParentRPLPlugIn.Password;
				listing = _rplProxy.Lookup((string)this.requestorControl1.InputParameters[0].Value);
				// If RemainingHits is 42, the output source later reads "42 hits left".
				this.RPLResult = new RPLResult(listing, _rplProxy.ResponseInfoValue.Response, string.Format("{0} hits left", this._rplProxy.SubscriptionInfoValue.RemainingHits)); 
			}
			catch(Exception e)
			{
				string errorMessage;
				// An error whose message has "timed-out" anywhere is shown as "Service Timed-Out".
				// Any other message is shown as is.
				if(e.Message.IndexOf("timed-out") >= 0)
				{
					errorMessage = "Service Timed-Out";
				}
				else
				{
					errorMessage = e.Message;
				}
				// A null listing makes FillOutputParameters show the error; the quiet automatic lookup
				// (showError false) leaves no result instead. The failure is not cached, so the next
				// lookup calls the service again.
				if(showError)
					this.RPLResult = new RPLResult(null, errorMessage, null); 
				else
					requestorControl1.HideWorkingMessage();
				return;
			}
			// Another alert may have stored this phone in the meantime, so the entry is replaced
			// instead of added twice, under the cache's lock.
			lock(ParentRPLPlugIn.Cache.SyncRoot)
			{
				if(ParentRPLPlugIn.Cache.ContainsKey(phone))
				{
					ParentRPLPlugIn.Cache[phone] = this.RPLResult;
				}
				else
				{
					ParentRPLPlugIn.Cache.Add(phone, this.RPLResult);
				}
			}
		}

		private delegate void FillOutputParametersDelegate();

		/// <summary>
		/// Invoke re-enters this method on the UI thread. An error result shows the phone input and
		/// a red Error field; a listing produces eight string outputs.
		/// </summary>
		private void FillOutputParameters()
		{

			if (this.InvokeRequired)
			{
				this.Invoke(new FillOutputParametersDelegate(FillOutputParameters), null);
				return;
			}

			// This path returns before OutputSource is set, so the previous source text stays
			// visible.
			if(this.RPLResult.Listing == null)
			{
				RequestorParameterCollection outputParamColl = new RatchetSoft.Extension.RequestorParameterCollection();
				outputParamColl.Add(this.requestorControl1.InputParameters[0]);
				RequestorParameterString errorParam = new RequestorParameterString("Error", null, "Error", false, this.RPLResult.Result);
				errorParam.Color = System.Drawing.Color.Red;
				outputParamColl.Add(errorParam);
				requestorControl1.OutputParameters = outputParamColl;
				return;
			}

			string group = this.Group;

			RequestorParameterCollection outputParamCollection = new RequestorParameterCollection();

			SnippetDescriptor snippet = null;
			
			// Each field is bound to the window's snippet with the matching claim key and a
			// "Group" equal to this alert's group; with no window every snippet is null.
			snippet = _rwd == null ? null : _rwd.GetSnippetByClaimKey(RPLAlertControl.CLAIM_LISTINGNAME, "Group", group);
			outputParamCollection.Add(new RequestorParameterString(RPLAlertControl.CLAIM_LISTINGNAME, snippet, "Listing", false, this.RPLResult.Listing.ListingName));
		
			snippet = _rwd == null ? null : _rwd.GetSnippetByClaimKey(RPLAlertControl.CLAIM_LASTNAME, "Group", group);
			outputParamCollection.Add(new RequestorParameterString(RPLAlertControl.CLAIM_LASTNAME, snippet, "Last Name", false, this.RPLResult.Listing.LastName));
		
			snippet = _rwd == null ? null : _rwd.GetSnippetByClaimKey(RPLAlertControl.CLAIM_FIRSTNAME, "Group", group);
			outputParamCollection.Add(new RequestorParameterString(RPLAlertControl.CLAIM_FIRSTNAME, snippet, "First Name", false, this.RPLResult.Listing.FirstName));
		
			snippet = _rwd == null ? null : _rwd.GetSnippetByClaimKey(RPLAlertControl.CLAIM_ADDRESS, "Group", group);
			outputParamCollection.Add(new RequestorParameterString(RPLAlertControl.CLAIM_ADDRESS, snippet, "Address", false, this.RPLResult.Listing.Address));

			snippet = _rwd == null ? null : _rwd.GetSnippetByClaimKey(RPLAlertControl.CLAIM_CITY, "Group", group);
			outputParamCollection.Add(new RequestorParameterString(RPLAlertControl.CLAIM_CITY, snippet, "City", false, this.RPLResult.Listing.City));
	
			snippet = _rwd == null ? null : _rwd.GetSnippetByClaimKey(RPLAlertControl.CLAIM_STATE, "Group", group);
			outputParamCollection.Add(new RequestorParameterString(RPLAlertControl.CLAIM_STATE, snippet, "State", false, this.RPLResult.Listing.State));
		
			snippet = _rwd == null ? null : _rwd.GetSnippetByClaimKey(RPLAlertControl.CLAIM_POSTALCODE, "Group", group);
			outputParamCollection.Add(new RequestorParameterString(RPLAlertControl.CLAIM_POSTALCODE, snippet, "Postal Code", false, this.RPLResult.Listing.PostalCode));

			snippet = _rwd == null ? null : _rwd.GetSnippetByClaimKey(RPLAlertControl.CLAIM_PHONE, "Group", group);
			outputParamCollection.Add(new RequestorParameterString(RPLAlertControl.CLAIM_PHONE, snippet, "Phone", false, this.RPLResult.Listing.PhoneNumber));
		
			requestorControl1.OutputParameters = outputParamCollection;
			// Shows "*Cached" for a cache hit and the remaining-hits text for a service answer.
			requestorControl1.OutputSource = this.RPLResult.OutputMessage;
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
		/// Called first on the pool thread; if needed, it re-invokes itself synchronously on the UI
		/// thread, so EndInvoke and the output update happen there.
		/// </summary>
		public void InvocationCallback(IAsyncResult ar)
		{
			if(this.ParentPlugIn.InvokeRequired)
			{
				this.Invoke(new AsyncCallback(InvocationCallback), new object[]{ar});
				return;
			}
			// EndInvoke turns an exception that Lookup did not catch into the shown error. A quiet
			// automatic lookup that failed leaves no result and nothing to fill.
			try
			{
				((LookupDelegate)ar.AsyncState).EndInvoke(ar);
			}
			catch(Exception e)
			{
				this.RPLResult = new RPLResult(null, e.Message, null);
			}
			if(this.RPLResult != null)
				FillOutputParameters();
			// Cleared only after the outputs are filled, on the UI thread.
			IsInvokeInProgress = false;
		}

		public RatchetSoft.Extension.SnippetDescriptor PhoneSnippet
		{
			get
			{
				return _phoneSnippet;
			}
			set
			{
				_phoneSnippet = value;
			}
		}
		protected override void OnShowAlert()
		{
			// Looks up automatically at most while no result exists, only if the plug-in allows it
			// and the requestor reports it can look up; it may use the cache and hides errors.
			if(this.RPLResult == null && ParentRPLPlugIn.AutoLookup && this.requestorControl1.CanLookup())
			{
				BeginLookup(true, false);
			}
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

		/// <summary>
		/// Its signature matches Lookup so that BeginInvoke and EndInvoke can carry Lookup's two
		/// flags.
		/// </summary>
		public delegate void LookupDelegate(bool useCache, bool showError);
			
		private void pictureBoxPoweredBy_Click(object sender, System.EventArgs e)
		{
			Browser.OpenStrikeIronHome();
		}
		public RPLResult RPLResult
		{
			get
			{
				return _rplResult;
			}
			set
			{
				_rplResult = value;
			}
		}
	}
}
