/*
 * Shows one email-verification alert. A requestor control holds the address and an All Servers
 * flag as inputs, and BeginLookup runs Lookup on a thread-pool thread through a delegate. Lookup
 * either reuses an entry from the parent plug-in's shared cache or calls the verification web
 * service, then stores the outcome in EMVResult and in that cache. InvocationCallback then moves
 * to the UI thread and builds the output rows from EMVResult. IsInvokeInProgress is set before the
 * background call and cleared in the callback. A lookup starts from the requestor's lookup link
 * or, when auto lookup is on, the first time the alert is shown.
 */
using System;
using System.Drawing;
using System.Threading; 
using System.ComponentModel;
using System.Windows.Forms;
using RatchetSoft.Extension;
using Janus.Windows.UI.CommandBars;

namespace EVVOVIK.ContactXtend.EMV
{
	/// <summary>
	/// One alert per address. EMVResult is written by the background lookup and read by the
	/// UI-thread callback.
	/// </summary>
	public class EMVAlertControl : AlertControl
	{
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.MenuItem menuItemLookup;
		private System.Windows.Forms.MenuItem menuItemHilight;
		private System.Windows.Forms.PictureBox pictureBoxPoweredBy;
		private RatchetSoft.Extension.RequestorControl requestorControl1;
		
		/// <summary>
		/// Filled lazily by the ParentEMVPlugIn getter from base.ParentPlugIn.
		/// </summary>
		private EMVPlugInControl _parentEMVPlugIn;
		private SnippetDescriptor _emailSnippet;
		private string _group;
		/// <summary>
		/// Null until a lookup stores a result. OnShowAlert and InvocationCallback check for null
		/// to tell whether anything exists to show.
		/// </summary>
		private EMVResult _emvResult;

		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(EMVAlertControl));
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
            // EMVAlertControl
            //
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.requestorControl1);
            this.Controls.Add(this.pictureBoxPoweredBy);
            this.Name = "EMVAlertControl";
            this.Size = new System.Drawing.Size(224, 232);
            this.ResumeLayout(false);
        }
		#region Public Members
        private System.ComponentModel.IContainer components = null;
        private EmailVerification _emvProxy = new EmailVerification();
        private bool _isInvokeInProgress = false;

        public EMVAlertControl()
        {
            InitializeComponent();
        }
		/// <summary>
		/// Initializes a new instance of the <see cref="EMVAlertControl"></see> class.
		/// </summary>
        public EMVAlertControl(SnippetDescriptor emailSnippet, RegWinDescriptor rwd, EMVPlugInControl parentPlugIn, string caption, string group, AlertAuthorization auth)
			: base(parentPlugIn, caption, auth)
		{
			// This call is required by the Windows.Forms Designer.
            components = null;
            _emvProxy = new EmailVerification();
            _isInvokeInProgress = false;
            InitializeComponent();
			DynamicCaptionInit("http://ratchetsoft.com/claims/EmailVerification/EMVDynamicCaption.xml", base.ParentPlugIn.Caption, rwd, "Group", group);

            // The alert carries the "EMV:" notification text only when the plug-in's notification
            // setting is exactly "Alert Created".
            if (ParentEMVPlugIn.NotificationControl == "Alert Created")
            {
                Notification = "EMV:";
            }

			// Must be set before FillInputParameters, which uses EmailSnippet as the Email input.
			// The manual alert passes null here.
			EmailSnippet = emailSnippet;

			//copy the key so the reference to the snippet is not kept around
			//it needs to be used outside the regwin scope in the background thread
			AutoRemoveRegWinKey = (rwd != null) ? rwd.Key : null;

			pictureBoxPoweredBy.Image = ResourceManager.GetBitmap("PoweredByStrikeIron.bmp");
			// The requestor's lookup link starts a visible lookup through
			// RequestorControl1_LookupRequested.
			requestorControl1.LookupRequested += new EventHandler(RequestorControl1_LookupRequested);
			requestorControl1.AlertControl = this;

			FillInputParameters();

			requestorControl1.Link = ParentEMVPlugIn.DefaultLinkState;

		}
		#endregion

		#region Event Handlers
		private void RequestorControl1_LookupRequested(object sender, EventArgs e)
		{
			// useCache false makes Lookup drop any cached entry and query the service again, and
			// showError true shows a failure as the result.
			BeginLookup(false, true);
		}
		#endregion

		private void FillInputParameters()
		{
			// Order matters: Lookup and FillOutputParameters read index 0 as the email string and
			// index 1 as the All Servers bool.
			RequestorParameterCollection inputParameters = new RequestorParameterCollection();
			inputParameters.Add(new RequestorParameterString("EmailKey", EmailSnippet, "Email", true));
            inputParameters.Add(new RequestorParameterBool("AllServersKey", null, "All Servers", false, false));

			requestorControl1.InputParameters = inputParameters;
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

		#region Private Properties

		/// <summary>
		/// The cast throws InvalidCastException if the parent plug-in is not an EMVPlugInControl.
		/// </summary>
		private EMVPlugInControl ParentEMVPlugIn
		{
			get
			{
				if (_parentEMVPlugIn == null)
				{
					_parentEMVPlugIn = (EMVPlugInControl)base.ParentPlugIn;
				}

				return _parentEMVPlugIn;
			}
		}
		#endregion

		#region Public Methods

		public delegate void LookupDelegate(bool useCache, bool showError);
		/// <summary>
		/// The delegate itself is passed as the async state so InvocationCallback can call
		/// EndInvoke on it.
		/// </summary>
		public void BeginLookup(bool useCache, bool showError)
		{
            // Set before the call starts and cleared only in InvocationCallback.
            IsInvokeInProgress = true;
            LookupDelegate del = new LookupDelegate(Lookup);
            del.BeginInvoke(useCache, showError, new AsyncCallback(InvocationCallback), del);
		}

		/// <summary>
		/// Runs on the background thread. A cache hit with useCache true reuses the cached result,
		/// marks its OutputMessage "*Cached" and skips the service call.
		/// </summary>
		public void Lookup(bool useCache, bool showError)
		{

			string email = (string)requestorControl1.InputParameters[0].Value;
            if (ParentEMVPlugIn.Cache.ContainsKey(email))
            {
                if (useCache)
                {
                    EMVResult = (EMVResult)ParentEMVPlugIn.Cache[email];
                    EMVResult.OutputMessage = "*Cached";
                    return;
                }
                lock (ParentEMVPlugIn.Cache.SyncRoot)
                    ParentEMVPlugIn.Cache.Remove(email);
            }

            requestorControl1.ShowWorkingMessage();
            // A new proxy is made for each lookup, with the parent's timeout and with the parent's
            // SSL option applied to its URL.
            _emvProxy = new EmailVerification();
            _emvProxy.Timeout = ParentEMVPlugIn.TimeoutInMilliseconds;
            _emvProxy.Url = ParentEMVPlugIn.GetURLWithSSLOption(_emvProxy.Url);

			try
			{
                _emvProxy.LicenseInfoValue = new LicenseInfo();
                _emvProxy.LicenseInfoValue.RegisteredUser = new RegisteredUser();
                _emvProxy.LicenseInfoValue.RegisteredUser.UserID = ParentEMVPlugIn.UserID;
                _emvProxy.LicenseInfoValue.RegisteredUser.Password = ParentEMVPlugIn.Password;
                // The second argument is the All Servers input.
                ValidateEmailResult res = _emvProxy.ValidateEmail(email, (bool)requestorControl1.InputParameters[1].Value);
                // For example, a call that leaves 42 remaining hits gives the message "42 hits
                // left". The count comes from the subscription info the proxy holds after the
                // call.
                EMVResult = new EMVResult(
                    res.IsValid, res.SmtpResponse,
					string.Format("{0} hits left", _emvProxy.SubscriptionInfoValue.RemainingHits));
			}
			catch (Exception ex)
			{
				// A failure becomes the displayed result, unless the lookup is the quiet automatic
				// one (showError false), which leaves no result. The early return keeps it out of
				// the cache, so the next lookup retries.
				string msg;
				// Any message containing "timed-out" is replaced by a fixed, shorter text.
				if (ex.Message.IndexOf("timed-out") >= 0)
				{
					msg = "Service Timed-Out";
				}
				else
				{
					msg = ex.Message;
				}
				if (showError)
					EMVResult = new EMVResult(msg, null, null);
				else
					requestorControl1.HideWorkingMessage();
				return;
			}

            // Checked again, under the cache's lock, because another lookup may have stored this
            // address since the entry was removed above.
            lock (ParentEMVPlugIn.Cache.SyncRoot)
            {
                if (ParentEMVPlugIn.Cache.ContainsKey(email))
                {
                    // An existing entry is overwritten, so the cache keeps only the newest result
                    // for each address.
                    ParentEMVPlugIn.Cache[email] = EMVResult;
                }
                else
                {
                    ParentEMVPlugIn.Cache.Add(email, EMVResult);
                }
            }
		}

		private delegate void FillOutputParametersDelegate();
		/// <summary>
		/// Re-invokes itself on the UI thread when called from another thread. It then builds the
		/// Email, Result and Reason rows from EMVResult and shows its OutputMessage as the source.
		/// </summary>
		private void FillOutputParameters()
		{
			if (base.InvokeRequired)
			{
				base.Invoke(new FillOutputParametersDelegate(FillOutputParameters));
				return;
			}
            
			RequestorParameterCollection outputParameters = new RequestorParameterCollection();
			
			outputParameters.Add(new RequestorParameterString(
				"EmailKey", null, "Email", false, (string)requestorControl1.InputParameters[0].Value));
            
            RequestorParameterString rpsResult = new RequestorParameterString(
				"ResultKey", null, "Result", false, EMVResult.Result);
            // Green only when Result equals exactly "VALID"; every other value shows in red.
            rpsResult.Color = (EMVResult.Result == "VALID") ? Color.Green : Color.Red;
			outputParameters.Add(rpsResult);
            outputParameters.Add(new RequestorParameterString(
				"ReasonKey", null, "Reason", false, EMVResult.Reason));

			requestorControl1.OutputParameters = outputParameters;
			requestorControl1.OutputSource = EMVResult.OutputMessage;
		}

        public bool IsInvokeInProgress
        {
            get { return _isInvokeInProgress; }
            set { _isInvokeInProgress = value; }
        }

        /// <summary>
        /// Completion callback. It first posts itself to the UI thread, checked through the parent
        /// plug-in, so EndInvoke and the output update both run there.
        /// </summary>
        public void InvocationCallback(IAsyncResult ar)
        {
            if (ParentPlugIn.InvokeRequired)
            {
                Invoke(new AsyncCallback(InvocationCallback), new object[] { ar });
                return;
            }

            // EndInvoke turns an exception that Lookup did not catch into the shown result. A quiet
            // automatic lookup that failed leaves no result and nothing to fill.
            try
            {
                ((LookupDelegate)ar.AsyncState).EndInvoke(ar);
            }
            catch (Exception ex)
            {
                EMVResult = new EMVResult(ex.Message, null, null);
            }
            // A quiet lookup that failed leaves EMVResult null, so there is nothing to fill.
            if (EMVResult != null)
                FillOutputParameters();
            // Cleared whatever the outcome, so a new lookup can begin.
            IsInvokeInProgress = false;
        }
		
		public SnippetDescriptor EmailSnippet
		{
			get	{ return _emailSnippet;	}
			set	{ _emailSnippet = value; }
		}

        protected override void OnShowAlert()
        {

            // An automatic lookup runs only while no result exists, auto lookup is enabled and the
            // requestor can look up. It prefers the cache and stays quiet on failure.
            if (EMVResult == null && ParentEMVPlugIn.AutoLookup && requestorControl1.CanLookup())
            {
                BeginLookup(true, false);
            }
        }

		public string Group
		{
			get { return _group; }
			set { _group = value; }
		}
		
		#endregion
		/// <summary>
		/// Opens the service provider's home page when the powered-by image is clicked.
		/// </summary>
		private void pictureBoxPoweredBy_Click(object sender, System.EventArgs e)
		{
			Browser.OpenStrikeIronHome();
		}

        public EMVResult EMVResult
        {
            get { return _emvResult; }
            set { _emvResult = value; }
        }
 
	}
}
