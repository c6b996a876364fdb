/*
 * Shows an alert panel that checks one phone number against a remote do-not-call service and lets
 * the user act on the answer. The constructor reads the phone claim's settings and wires the
 * requestor control. A lookup comes from the user, from showing the alert with auto lookup on, or
 * from adding the number to a list. BeginLookup runs Lookup on a thread-pool thread, and Lookup
 * fills DNCResult from the plug-in's shared cache or from the service. InvocationCallback then
 * moves to the UI thread, where FillOutputParameters turns DNCResult into output rows. The Actions
 * menu enables stamp and list commands from the result code.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace EVVOVIK.ContactXtend.DNC
{
	/// <summary>
	/// Summary description for DNCAlertControl.
	/// </summary>
	public class DNCAlertControl : RatchetSoft.Extension.AlertControl
	{
        #region Constructors

		public DNCAlertControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// phoneSnippet and rwd are null for the manual alert built by DNCPlugInControl, so every
		/// use of them here is guarded.
		/// </summary>
		public DNCAlertControl(RatchetSoft.Extension.SnippetDescriptor phoneSnippet, RatchetSoft.Extension.RegWinDescriptor rwd, DNCPlugInControl parentPlugIn, string caption, string group, RatchetSoft.Extension.AlertAuthorization auth) : base(parentPlugIn, caption,auth)
		{
			// This call is required by the Windows.Forms Designer.
			components = null;
			_isInvokeInProgress = false;
            _reformat = false;
            InitializeComponent();

            DynamicCaptionInit("http://ratchetsoft.com/claims/DoNotCall/DNCDynamicCaption.xml", ParentPlugIn.Caption, rwd, "Group", group);
            pictureBoxPoweredBy.Image = ResourceManager.GetImage("PoweredByStrikeIron.bmp");
            // Sets the "DNC:" notification only for alerts bound to a snippet, and only when the
            // plug-in's notification setting is "Alert Created".
            if (phoneSnippet != null && ParentDNCPlugIn.NotificationControl == "Alert Created")
            {
                Notification = "DNC:";
            }
            PhoneSnippet = phoneSnippet;
            pictureBoxPoweredBy.Image = ResourceManager.GetBitmap("PoweredByStrikeIron.bmp");
            requestorControl1.LookupRequested += new EventHandler(RequestorControl1_LookupRequested);
            requestorControl1.AlertControl = this;
			
            // A null window descriptor leaves no key to auto-remove.
            AutoRemoveRegWinKey = rwd != null ? rwd.Key : null;
            // Must come after PhoneSnippet is assigned, because the input parameter reads it.
            FillInputParameters();
            requestorControl1.Link = ParentDNCPlugIn.DefaultLinkState;

            // Missing claim values fall back to no stamping, no reformatting and the stamps "
            // [OK]" and " [DNC]". Manual alerts skip this block, so Stampable stays false and
            // CanStamp stays false.
            if (phoneSnippet != null)
            {
                const string claimKey = @"http://ratchetsoft.com/claims/DoNotCall/DNCPhone.xml";
                RatchetSoft.Extension.ClaimDescriptor phoneClaim = phoneSnippet.Claims.GetByKey(claimKey);
                Stampable = phoneClaim.GetValue("Stampable", "No") == "Yes";
                _reformat = phoneClaim.GetValue("Reformat", "No") == "Yes";

                _safeStamp = phoneClaim.GetValue("SafeStamp", " [OK]");
                _unsafeStamp = phoneClaim.GetValue("UnsafeStamp", " [DNC]");
            }
            // The output's "Actions" link opens the menu whose items Popup enables and
            // CommandClick dispatches.
            requestorControl1.OutputContextMenu = uiContextMenuAction;
            requestorControl1.OutputOptionLinkText = "Actions";
		}

        /// <summary>
        /// A lookup the user asks for bypasses the cache and always queries the service again.
        /// </summary>
        private void RequestorControl1_LookupRequested(object sender, EventArgs e)
        {
            BeginLookup(false);
        }

        /// <summary>
        /// Builds exactly one input parameter. Lookup, PhoneNo and FillOutputParameters all read
        /// the number at index 0.
        /// </summary>
        private void FillInputParameters()
        {
            RatchetSoft.Extension.RequestorParameterCollection parameters = new RatchetSoft.Extension.RequestorParameterCollection();
            parameters.Add(new RatchetSoft.Extension.RequestorParameterPhone(@"http://ratchetsoft.com/claims/DoNotCall/DNCPhone.xml", PhoneSnippet, "Phone", true));
            requestorControl1.InputParameters = parameters;
        }
        #endregion Constructors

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
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DNCAlertControl));
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.pictureBoxPoweredBy = new System.Windows.Forms.PictureBox();
			this.requestorControl1 = new RatchetSoft.Extension.RequestorControl();
			this.uiCommandManager1 = new Janus.Windows.UI.CommandBars.UICommandManager(this.components);
			this.BottomRebar1 = new Janus.Windows.UI.CommandBars.UIRebar();
			this.CommandStamp = new Janus.Windows.UI.CommandBars.UICommand("CommandStamp");
			this.CommandEBR = new Janus.Windows.UI.CommandBars.UICommand("CommandEBR");
			this.CommandPDNC = new Janus.Windows.UI.CommandBars.UICommand("CommandPDNC");
			this.uiContextMenuAction = new Janus.Windows.UI.CommandBars.UIContextMenu();
			this.CommandStamp1 = new Janus.Windows.UI.CommandBars.UICommand("CommandStamp");
			this.CommandEBR1 = new Janus.Windows.UI.CommandBars.UICommand("CommandEBR");
			this.CommandPDNC1 = new Janus.Windows.UI.CommandBars.UICommand("CommandPDNC");
			this.LeftRebar1 = new Janus.Windows.UI.CommandBars.UIRebar();
			this.RightRebar1 = new Janus.Windows.UI.CommandBars.UIRebar();
			this.TopRebar1 = new Janus.Windows.UI.CommandBars.UIRebar();
			((System.ComponentModel.ISupportInitialize)(this.uiCommandManager1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.BottomRebar1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.uiContextMenuAction)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.LeftRebar1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.RightRebar1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.TopRebar1)).BeginInit();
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
			this.pictureBoxPoweredBy.Location = new System.Drawing.Point(76, 220);
			this.pictureBoxPoweredBy.Name = "pictureBoxPoweredBy";
			this.pictureBoxPoweredBy.Size = new System.Drawing.Size(136, 15);
			this.pictureBoxPoweredBy.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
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
			// uiCommandManager1
			// 
			this.uiCommandManager1.BottomRebar = this.BottomRebar1;
			this.uiCommandManager1.Commands.AddRange(new Janus.Windows.UI.CommandBars.UICommand[] {
																									  this.CommandStamp,
																									  this.CommandEBR,
																									  this.CommandPDNC});
			this.uiCommandManager1.ContainerControl = this;
			this.uiCommandManager1.ContextMenus.AddRange(new Janus.Windows.UI.CommandBars.UIContextMenu[] {
																											  this.uiContextMenuAction});
			this.uiCommandManager1.Id = new System.Guid("d0fabcd4-30f8-477c-ace1-1fb8d5b0f852");
			this.uiCommandManager1.LeftRebar = this.LeftRebar1;
			this.uiCommandManager1.RightRebar = this.RightRebar1;
			this.uiCommandManager1.TopRebar = this.TopRebar1;
			// 
			// BottomRebar1
			// 
			this.BottomRebar1.CommandManager = this.uiCommandManager1;
			this.BottomRebar1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.BottomRebar1.Location = new System.Drawing.Point(0, 0);
			this.BottomRebar1.Name = "BottomRebar1";
			this.BottomRebar1.TabIndex = 0;
			// 
			// CommandStamp
			// 
			this.CommandStamp.Key = "CommandStamp";
			this.CommandStamp.Name = "CommandStamp";
			this.CommandStamp.Text = "&Stamp";
			// 
			// CommandEBR
			// 
			this.CommandEBR.Key = "CommandEBR";
			this.CommandEBR.Name = "CommandEBR";
			this.CommandEBR.Text = "Add To \"Existing Business Relationship\" List";
			// 
			// CommandPDNC
			// 
			this.CommandPDNC.Key = "CommandPDNC";
			this.CommandPDNC.Name = "CommandPDNC";
			this.CommandPDNC.Text = "Add To \"Private Do Not Call\" List";
			// 
			// uiContextMenuAction
			// 
			this.uiContextMenuAction.CommandManager = this.uiCommandManager1;
			this.uiContextMenuAction.Commands.AddRange(new Janus.Windows.UI.CommandBars.UICommand[] {
																										this.CommandStamp1,
																										this.CommandEBR1,
																										this.CommandPDNC1});
			this.uiContextMenuAction.Key = "ContextMenuAction";
			this.uiContextMenuAction.UseThemes = Janus.Windows.UI.InheritableBoolean.False;
			this.uiContextMenuAction.VisualStyle = Janus.Windows.UI.VisualStyle.Office2003;
			this.uiContextMenuAction.Popup += new System.EventHandler(this.uiContextMenuAction_Popup);
			this.uiContextMenuAction.CommandClick += new Janus.Windows.UI.CommandBars.CommandEventHandler(this.uiContextMenuAction_CommandClick);
			// 
			// CommandStamp1
			// 
			this.CommandStamp1.Key = "CommandStamp";
			this.CommandStamp1.Name = "CommandStamp1";
			// 
			// CommandEBR1
			// 
			this.CommandEBR1.Key = "CommandEBR";
			this.CommandEBR1.Name = "CommandEBR1";
			// 
			// CommandPDNC1
			// 
			this.CommandPDNC1.Key = "CommandPDNC";
			this.CommandPDNC1.Name = "CommandPDNC1";
			// 
			// LeftRebar1
			// 
			this.LeftRebar1.CommandManager = this.uiCommandManager1;
			this.LeftRebar1.Dock = System.Windows.Forms.DockStyle.Left;
			this.LeftRebar1.Location = new System.Drawing.Point(0, 0);
			this.LeftRebar1.Name = "LeftRebar1";
			this.LeftRebar1.TabIndex = 0;
			// 
			// RightRebar1
			// 
			this.RightRebar1.CommandManager = this.uiCommandManager1;
			this.RightRebar1.Dock = System.Windows.Forms.DockStyle.Right;
			this.RightRebar1.Location = new System.Drawing.Point(0, 0);
			this.RightRebar1.Name = "RightRebar1";
			this.RightRebar1.TabIndex = 0;
			// 
			// TopRebar1
			// 
			this.TopRebar1.CommandManager = this.uiCommandManager1;
			this.TopRebar1.Dock = System.Windows.Forms.DockStyle.Top;
			this.TopRebar1.Location = new System.Drawing.Point(0, 0);
			this.TopRebar1.Name = "TopRebar1";
			this.TopRebar1.Size = new System.Drawing.Size(224, 0);
			this.TopRebar1.TabIndex = 22;
			// 
			// DNCAlertControl
			// 
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.requestorControl1);
			this.Controls.Add(this.pictureBoxPoweredBy);
			this.Controls.Add(this.TopRebar1);
			this.Name = "DNCAlertControl";
			this.Size = new System.Drawing.Size(224, 232);
			((System.ComponentModel.ISupportInitialize)(this.uiCommandManager1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.BottomRebar1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.uiContextMenuAction)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.LeftRebar1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.RightRebar1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.TopRebar1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion



		#region Properties and Methods
		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.PictureBox pictureBoxPoweredBy;
		private RatchetSoft.Extension.RequestorControl requestorControl1;

		public DNCPlugInControl _parentDNCPlugIn;

		private Janus.Windows.UI.CommandBars.UICommandManager uiCommandManager1;
		private Janus.Windows.UI.CommandBars.UIRebar TopRebar1;
		private Janus.Windows.UI.CommandBars.UICommand CommandStamp;
		private Janus.Windows.UI.CommandBars.UICommand CommandEBR;
		private Janus.Windows.UI.CommandBars.UICommand CommandPDNC;
		private Janus.Windows.UI.CommandBars.UIContextMenu uiContextMenuAction;
		private Janus.Windows.UI.CommandBars.UICommand CommandStamp1;
		private Janus.Windows.UI.CommandBars.UICommand CommandEBR1;
		private Janus.Windows.UI.CommandBars.UICommand CommandPDNC1;
		private Janus.Windows.UI.CommandBars.UIRebar BottomRebar1;
		private Janus.Windows.UI.CommandBars.UIRebar LeftRebar1;
		private Janus.Windows.UI.CommandBars.UIRebar RightRebar1;

		/// <summary>
		/// True from BeginLookup until the callback has finished filling the output on the UI
		/// thread.
		/// </summary>
		private Boolean _isInvokeInProgress;
		private DoNotCallRegistry _proxy;

		/// <summary>
		/// Appended by Stamp when the number may not be called.
		/// </summary>
		string _unsafeStamp;

		public string UnsafeStamp
		{
			get
			{
				return _unsafeStamp;
			}
			set
			{
				_unsafeStamp = value;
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

		public delegate void LookupDelegate(bool useCache);

		/// <summary>
		/// Passes the delegate as the async state so that InvocationCallback can call EndInvoke on
		/// that same delegate.
		/// </summary>
		public void BeginLookup(bool useCache)
		{
			IsInvokeInProgress = true;
			LookupDelegate lookup = new LookupDelegate(this.Lookup);
			lookup.BeginInvoke(useCache, new AsyncCallback(InvocationCallback), lookup);
		}

		
		/// <summary>
		/// Runs first on the worker thread. If the parent plug-in needs marshalling, it re-enters
		/// itself through Invoke, so EndInvoke and the UI update happen only on the UI thread.
		/// </summary>
		public void InvocationCallback(IAsyncResult ar)
		{
			if (ParentPlugIn.InvokeRequired == true)
			{
				this.Invoke(new AsyncCallback(InvocationCallback), new object[] {ar});
			}
			else
			{
				// EndInvoke turns an exception that Lookup did not catch into the shown result.
				try
				{
					((LookupDelegate)ar.AsyncState).EndInvoke(ar);
				}
				catch (Exception e)
				{
					DNCResult = new DNCResult(null, e.Message, null);
				}
				// Lookup or the catch above has set DNCResult before this point, so the output
				// rows reflect this run.
				FillOutputParameters(); // just as the correct thread 
				IsInvokeInProgress = false;
			}
		}


		RatchetSoft.Extension.SnippetDescriptor _phoneSnippet;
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

        /// <summary>
        /// Looks up automatically on show only when there is no result yet, auto lookup is on and
        /// the requestor can look up. It allows a cached answer.
        /// </summary>
        protected override void OnShowAlert()
        {
            if (DNCResult == null && ParentDNCPlugIn.AutoLookup && requestorControl1.CanLookup())
            {
                BeginLookup(true);
            }
        }

		DNCResult _dncResult;
		public DNCResult DNCResult
		{
			get
			{
				return _dncResult;
			}
			set
			{
				_dncResult = value;
			}
		}

		/// <summary>
		/// The shared cache is keyed by the phone text. With useCache true, a hit returns the
		/// cached result marked "*Cached" and makes no service call. With useCache false, the entry
		/// is removed under the cache lock and the service is queried again.
		/// </summary>
		public void Lookup(bool useCache)
		{
			string phoneNo = (string)requestorControl1.InputParameters[0].Value;
			if (ParentDNCPlugIn.Cache.ContainsKey(phoneNo) == true)
				{
					if (useCache == true)
					{
						DNCResult = (DNCResult)ParentDNCPlugIn.Cache[phoneNo];
						DNCResult.OutputSource = "*Cached";
						return;
					}
					else
					{
						lock (ParentDNCPlugIn.Cache.SyncRoot)
							ParentDNCPlugIn.Cache.Remove(phoneNo); // remove it and get a new one 
					}
				}

			// Shown only when the service is actually called, not for a cache hit.
			requestorControl1.ShowWorkingMessage();

			_proxy = new DoNotCallRegistry();
			// The timeout and the endpoint, with the SSL option applied, come from the plug-in
			// settings.
			_proxy.Timeout = ParentDNCPlugIn.TimeoutInMilliseconds;

            _proxy.Url = ParentDNCPlugIn.GetURLWithSSLOption(_proxy.Url);
			
			try 
			{
				// Create an authentication header and set the UserId and Password properties with the 
				// credentials that you used when you registered for this web service
				_proxy.LicenseInfoValue = new LicenseInfo();
				_proxy.LicenseInfoValue.RegisteredUser = new RegisteredUser();
				_proxy.LicenseInfoValue.RegisteredUser.UserID = ParentDNCPlugIn.UserID;
				_proxy.LicenseInfoValue.RegisteredUser.Password = ParentDNCPlugIn.Password;
				NumberData numberData = _proxy.CheckNumber(PhoneNo);

				// The output source reports the remaining quota, for example RemainingHits 250
				// gives "250 hits left".
				DNCResult = new DNCResult(numberData, TranslateResult(numberData), string.Format("{0} hits left", _proxy.SubscriptionInfoValue.RemainingHits));
			}
			catch (Exception x)
			{
				// Any service error becomes a result with no NumberData. A message containing
				// "timed-out" is shortened to "Service Timed-Out"; any other message is shown as
				// is.
				string result;
				if (x.Message.IndexOf("timed-out") >= 0)
				{
					result = "Service Timed-Out";
				}
				else
				{
					result = x.Message;
				}

				DNCResult = new DNCResult(null,result,null);
				// Returning here keeps error results out of the cache, so the next lookup tries
				// the service again.
				return;
			}

			// Overwrite when the key is already present, and under the cache's lock, so a second
			// concurrent lookup cannot fail on a duplicate Add.
			lock (ParentDNCPlugIn.Cache.SyncRoot)
			{
				if (ParentDNCPlugIn.Cache.ContainsKey(phoneNo))
				{
					ParentDNCPlugIn.Cache[phoneNo] = DNCResult;
				}
				else
				{
					ParentDNCPlugIn.Cache.Add(phoneNo,DNCResult);
				}
			}
		}

		/// <summary>
		/// Null when the requestor has no input parameters.
		/// </summary>
		private string PhoneNo
		{
			get
			{
				if (requestorControl1.InputParameters.Count > 0)
				{
					return (string)requestorControl1.InputParameters[0].Value;
				}

				return null;
			}
		}

		private delegate void FillOutputParametersDelegate();

		/// <summary>
		/// Marshals to the UI thread if needed, then builds the rows: the phone number, a Status
		/// row (green "Safe to Call" or red "Unsafe to Call") when NumberData exists, Result, and
		/// Reason when it is non-empty. An error result therefore shows only the phone number and
		/// Result.
		/// </summary>
		private void FillOutputParameters()
		{
			if (this.InvokeRequired == true)
			{
				FillOutputParametersDelegate fill = new FillOutputParametersDelegate(this.FillOutputParameters);
				Invoke(fill);
			}
			else
			{
				RatchetSoft.Extension.RequestorParameterCollection outputParameters = new RatchetSoft.Extension.RequestorParameterCollection();
				outputParameters.Add(new RatchetSoft.Extension.RequestorParameterString("PhoneNumber", null, requestorControl1.InputParameters[0].Caption, false, (string)requestorControl1.InputParameters[0].Value));
                if (DNCResult.NumberData != null)
				{
                    if (DNCResult.NumberData.NumberCanBeCalled == true)
                    {
                        RatchetSoft.Extension.RequestorParameter rp = new RatchetSoft.Extension.RequestorParameterString("SafeToCallKey", null, "Status", false, "Safe to Call");
                        rp.Color = Color.Green;
                        outputParameters.Add(rp);
                    }
                    else
					{
                        RatchetSoft.Extension.RequestorParameter rp = new RatchetSoft.Extension.RequestorParameterString("SafeToCallKey", null, "Status", false, "Unsafe to Call");
                        rp.Color = Color.Red;
                        outputParameters.Add(rp);
					}
				}

				outputParameters.Add(new RatchetSoft.Extension.RequestorParameterString("ResultKey", null, "Result", false, DNCResult.Result));

				if (DNCResult.NumberData != null && !string.IsNullOrEmpty(DNCResult.NumberData.Reason))
				{
					outputParameters.Add(new RatchetSoft.Extension.RequestorParameterString("ReasonKey", null, "Reason", false, DNCResult.NumberData.Reason));
				}

				requestorControl1.OutputParameters = outputParameters;

				// For example "*Cached", "250 hits left", or null after an error.
				requestorControl1.OutputSource = DNCResult.OutputSource;
			}
		}



		/// <summary>
		/// Maps the service result code to text, for example 10 gives "DNC database match". Any
		/// code outside 0 to 12 gives "Unknown".
		/// </summary>
		public string TranslateResult(NumberData numberData)
		{
			switch (numberData.ResultCode)
			{
				case 0  : return "Exemption applied";
				case 1  : return "Clean";
				case 2  : return "EBR Override of DNC";
				case 3  : return "EBR although clean";
				case 4  : return "EBR Expired";
				case 5  : return "Wireless number";
				case 6  : return "Invalid";
				case 7  : return "Malformed";
				case 8  : return "Blocked";
				case 9  : return "Private DNC";
				case 10 : return "DNC database match";
				case 11 : return "Disconnected";
				case 12 : return "Tier C Phone Company";
			}

			return "Unknown";
		}


		/// <summary>
		/// Recomputes which commands are enabled each time the menu opens, so they follow the
		/// latest DNCResult.
		/// </summary>
		private void uiContextMenuAction_Popup(object sender, EventArgs e)
		{
            if (CanStamp)
            {
                CommandStamp.IsEnabled = true;
                // With the default stamps and a callable number, the item reads: Stamp Phone
                // Number With " [OK]".
                CommandStamp.Text = string.Format(@"Stamp Phone Number With ""{0}""", NumberCanBeCalled? SafeStamp : UnsafeStamp);
            }
            else
            {
                CommandStamp.IsEnabled = false;
                CommandStamp.Text = "Stamp Phone Number";
            }

            CommandEBR.IsEnabled = CanEBR;
            CommandPDNC.IsEnabled = CanPDNC;
		}

		/// <summary>
		/// Offered only for codes 9 (Private DNC) and 10 (DNC database match).
		/// </summary>
		private bool CanEBR
		{
			get
			{
				return DNCResult != null && DNCResult.NumberData != null && (DNCResult.NumberData.ResultCode == 9 || DNCResult.NumberData.ResultCode == 10);
			}
		}


		private bool CanStamp
		{
			get
			{
				// Excludes codes 6 to 8 (Invalid, Malformed, Blocked), as well as any alert not
				// marked stampable.
				return Stampable && DNCResult != null && DNCResult.NumberData != null && !(DNCResult.NumberData.ResultCode >= 6 && DNCResult.NumberData.ResultCode <= 8);
			}
		}

		private bool CanPDNC
		{
			get
			{
				// Adding to the private list is offered only for numbers the service says can be
				// called.
				return DNCResult != null && DNCResult.NumberData != null && DNCResult.NumberData.NumberCanBeCalled == true;
			}
		}


		bool _stampable;
		public bool Stampable
		{
			get
			{
				return _stampable;
			}
			set
			{
				_stampable = value;
			}
		}

		private bool NumberCanBeCalled
		{
			get
			{
				if (DNCResult == null) 
				{
					return false;
				}
				else
				{
					return DNCResult.NumberData.NumberCanBeCalled;
				}
			}
		}


		private bool _reformat;
		public bool Reformat
		{
			get
			{
				return _reformat;
			}
			set
			{
				_reformat = value;
			}
		}



		string _safeStamp;
		public string SafeStamp
		{
			get
			{
				return _safeStamp;
			}
			set
			{
				_safeStamp = value;
			}
		}

		/// <summary>
		/// Takes the phone number from output row 0, removes both stamps, then appends the one that
		/// fits. For example "555-0100 [DNC]" with a callable result becomes "555-0100 [OK]".
		/// Removing both first keeps repeated stamping from piling up markers. The text is then
		/// pasted into the snippet with a three-second limit.
		/// </summary>
		private void Stamp()
		{
			if (CanStamp == false)
			{
				return;
			}

            string stampedPhoneNumber = (string)requestorControl1.OutputParameters[0].Value;

            string stamp = NumberCanBeCalled ? SafeStamp : UnsafeStamp;
            stampedPhoneNumber = stampedPhoneNumber.Replace(SafeStamp, string.Empty);
            stampedPhoneNumber = stampedPhoneNumber.Replace(UnsafeStamp, string.Empty);
            stampedPhoneNumber += stamp;
            RatchetSoft.Extension.PlugInControl.Paste(PhoneSnippet.Key, stampedPhoneNumber, TimeSpan.FromSeconds(3));
            SnippetWatcher.Reset();
		}


		/// <summary>
		/// The menu items share their keys with the manager's commands, so a click is dispatched by
		/// key.
		/// </summary>
		private void uiContextMenuAction_CommandClick(object sender, Janus.Windows.UI.CommandBars.CommandEventArgs e)
		{
			if (e.Command.Key == "CommandStamp")
			{
				Stamp();
			}
			else if (e.Command.Key == "CommandEBR")
			{
				EBR();
			}
			else if (e.Command.Key == "CommandPDNC")
			{
				PDNC();
			}
		}

		/// <summary>
		/// When the form reports success, a fresh lookup that bypasses the cache shows the changed
		/// status.
		/// </summary>
		private void PDNC()
		{
			if (PDNCForm.DoIt(PhoneNo, ParentDNCPlugIn.UserID, ParentDNCPlugIn.Password, this) == true)
			{
				BeginLookup(false);
			}
		}

		/// <summary>
		/// Same as PDNC: a successful add is followed by an uncached lookup.
		/// </summary>
		private void EBR()
		{
			if (EBRForm.DoIt(PhoneNo, ParentDNCPlugIn.UserID, ParentDNCPlugIn.Password, this) == true)
			{
				BeginLookup(false);
			}
		}

        /// <summary>
        /// Casts ParentPlugIn on first use and keeps the result in the public field.
        /// </summary>
        public DNCPlugInControl ParentDNCPlugIn
        {
            get
            {
                if (_parentDNCPlugIn == null)
                {
                    _parentDNCPlugIn = (DNCPlugInControl) ParentPlugIn;
                }

                return _parentDNCPlugIn;
            }
        }

        /// <summary>
        /// Clicking the logo opens the service's home page in the browser.
        /// </summary>
        private void pictureBoxPoweredBy_Click(object sender, EventArgs e)
        {
            Browser.OpenStrikeIronHome();
        }

        #endregion Properties and Methods
    }
}
