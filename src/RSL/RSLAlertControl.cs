using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using RatchetSoft.Extension;
using Janus.Windows.UI.CommandBars;

namespace EVVOVIK.ContactXtend.RSL {
	/// <summary>
	/// Alert panel that reads lookup inputs from the regwin's claim snippets, lets the user pick
	/// one listing, and returns that listing's fields, phone included, as output parameters.
	/// </summary>
	public class RSLAlertControl : AlertControl {


        #region Constants

		/// <summary>
		/// Each claim key is both the regwin snippet key and the requestor parameter key. The input
		/// fill, the output fill and the getters must all use the same string.
		/// </summary>
		private const string CLAIM_LASTNAME = "http://ratchetsoft.com/claims/ResidentialLookup/RSLLastName.xml";
		private const string CLAIM_FIRSTNAME = "http://ratchetsoft.com/claims/ResidentialLookup/RSLFirstName.xml";
		private const string CLAIM_ADDRESS = "http://ratchetsoft.com/claims/ResidentialLookup/RSLAddress.xml";
		private const string CLAIM_CITY = "http://ratchetsoft.com/claims/ResidentialLookup/RSLCity.xml";
		private const string CLAIM_STATE = "http://ratchetsoft.com/claims/ResidentialLookup/RSLState.xml";
		private const string CLAIM_POSTALCODE = "http://ratchetsoft.com/claims/ResidentialLookup/RSLPostalCode.xml";
		private const string CLAIM_PHONE = "http://ratchetsoft.com/claims/ResidentialLookup/RSLPhone.xml";

        /// <summary>
        /// These keys name option parameters that have no screen field, so they are added with a
        /// null snippet.
        /// </summary>
        private const string MATCHFIRSTINITIALKEY = "MatchFirstInitialKey";
		private const string MATCHSIMILARFIRSTNAMEKEY = "MatchSimilarFirstNameKey";
		private const string MATCHSIMILARLASTNAMEKEY = "MatchSimilarLastNameKey";

		#endregion


        #region Data Members
		private System.Windows.Forms.ToolTip toolTip1;
		private PictureBox pictureBoxPoweredBy;
		private IContainer components = null;
		private Janus.Windows.UI.CommandBars.UICommandManager uiCommandManager1;
		private UIContextMenu uiContextMenuOptions;
		private UIRebar TopRebar1;
		private UIRebar BottomRebar1;
		private UIRebar LeftRebar1;
		private UIRebar RightRebar1;
		private UICommand CommandMatchFirstInitial;
		private UICommand CommandMatchSimilarFirstName;
		private UICommand CommandMatchSimilarLastName;
		private UICommand CommandMatchFirstInitial1;
		private UICommand CommandMatchSimilarFirstName1;
		private UICommand CommandMatchSimilarLastName1;
		private RequestorControl requestorControl1;
        private RSLPlugInControl _parentRSLPlugIn;

		private string _invokeResult;
		private bool _isInvokeInProgress = false;
		private string _group;
		private RegWinDescriptor _rwd;
		#endregion


        #region Construction

		/// <summary>
		/// This constructor only builds the child controls. It sets no input parameters and
		/// attaches no lookup handler.
		/// </summary>
		public RSLAlertControl()
		{
			InitializeComponent();
		}

        public RSLAlertControl (string group, RegWinDescriptor rwd,PlugInControl parentPlugIn,string caption, AlertAuthorization auth) : base(parentPlugIn,caption,auth)
		{
			InitializeComponent();

			// Set the caption.
            base.DynamicCaptionInit("http://ratchetsoft.com/claims/ResidentialLookup/RSLDynamicCaption.xml",base.ParentPlugIn.Caption,rwd,
				"Group", group);
            
            pictureBoxPoweredBy.Image  = ResourceManager.GetImage("PoweredByStrikeIron.bmp");

            // The notification prefix is set only when the plug-in reports exactly "Alert
            // Created".
            if ( ParentRSLPlugIn.NotificationControl == "Alert Created" )
            {
                Notification = "RSL:";
             }
            
            // Set the fields.
			_group = group;
			_rwd = rwd;

			// Use this regwin descriptor to remove the current regwin.
            this.AutoRemoveRegWinKey = (rwd == null) ? null : rwd.Key;

			// Get the background image.
			pictureBoxPoweredBy.Image = ResourceManager.GetBitmap("PoweredByStrikeIron.bmp");

			requestorControl1.AlertControl = this;
			// Unlike InputParameters - the Requestor control is responsible for filling
            // OutputParameters.  We don't need to do anything in this regard.

			FillInputParameters();
			// The lookup handler is attached after FillInputParameters. A lookup therefore never
			// sees a null InputParameters collection.
			requestorControl1.Link = ParentRSLPlugIn.DefaultLinkState;
			requestorControl1.LookupRequested += new EventHandler(this.RequestorControl1_LookupRequested);

			// Allow a transparent background color.
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
		}

		/// <summary>
		/// With no regwin, every claim value starts as null and the user has to type it. The
		/// snippets are found by the "Group" attribute matched against Group.
		/// </summary>
		private void FillInputParameters()
		{
			RequestorParameterCollection inputParameters = new RequestorParameterCollection();
			// We only have this infromation when we have a regwin.
			inputParameters.Add(new RequestorParameterString(RSLAlertControl.CLAIM_LASTNAME, (_rwd == null) ? null :
				_rwd.GetSnippetByClaimKey(RSLAlertControl.CLAIM_LASTNAME, "Group", Group),
				"Last Name", true));

			// We only have this infromation when we have a regwin.
			inputParameters.Add(new RequestorParameterString(RSLAlertControl.CLAIM_FIRSTNAME, (_rwd == null) ? null :
				_rwd.GetSnippetByClaimKey(RSLAlertControl.CLAIM_FIRSTNAME, "Group", Group),
				"First Name", false));
			
			// We only have this infromation when we have a regwin.
			inputParameters.Add(new RequestorParameterString(RSLAlertControl.CLAIM_ADDRESS, (_rwd == null) ? null :
				_rwd.GetSnippetByClaimKey(RSLAlertControl.CLAIM_ADDRESS, "Group", Group),
				"Address", false));
			
			// We only have this infromation when we have a regwin.
			inputParameters.Add(new RequestorParameterString(RSLAlertControl.CLAIM_CITY, (_rwd == null) ? null :
				_rwd.GetSnippetByClaimKey(RSLAlertControl.CLAIM_CITY, "Group", Group),
				"City", false));
			
			// We only have this infromation when we have a regwin.
			inputParameters.Add(new RequestorParameterEnum(typeof(USState),RSLAlertControl.CLAIM_STATE, (_rwd == null) ? null :
				_rwd.GetSnippetByClaimKey(RSLAlertControl.CLAIM_STATE, "Group", Group),
				"State", true));
			
			// We only have this infromation when we have a regwin.
			inputParameters.Add(new RequestorParameterString(RSLAlertControl.CLAIM_POSTALCODE, (_rwd == null) ? null :
				_rwd.GetSnippetByClaimKey(RSLAlertControl.CLAIM_POSTALCODE, "Group", Group),
				"Postal Code", false));

			// Add the options as parameters to our requestor can change the options without
            // firing updated events to the control.
			inputParameters.Add(new RequestorParameterBool(MATCHFIRSTINITIALKEY, null,
				"First Initial Match", false, ParentRSLPlugIn.MatchFirstInitial));
			// The values are seeded from the plug-in defaults. IsMatch* unbox them as bool, so
			// each value must stay a non-null boolean.
			inputParameters.Add(new RequestorParameterBool(MATCHSIMILARFIRSTNAMEKEY, null, "Similar First Name Match",
				false, ParentRSLPlugIn.MatchSimilarFirstNames));
			inputParameters.Add(new RequestorParameterBool(MATCHSIMILARLASTNAMEKEY, null, "Similar Last Name Match",
				false, ParentRSLPlugIn.MatchSimilarLastNames));
			
			// Set the collection.
			requestorControl1.InputParameters = inputParameters;
		
			// Initialize the options menu with our defaults.  They should be initialized with the
			// correct value from the ParentRSLPlugIn.
			CommandMatchFirstInitial1.IsChecked = ParentRSLPlugIn.MatchFirstInitial;
			// Toggling a menu command only flips its check mark. Lookup reads the match options
			// from the input parameters, not from these commands.
			CommandMatchSimilarFirstName1.IsChecked = ParentRSLPlugIn.MatchSimilarFirstNames;
			CommandMatchSimilarLastName1.IsChecked = ParentRSLPlugIn.MatchSimilarLastNames;
		}
		#endregion


        #region Clean Up

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion



		/// <summary>
		/// The cast is done once and cached. It throws InvalidCastException if the parent plug-in
		/// is not an RSLPlugInControl.
		/// </summary>
		public RSLPlugInControl ParentRSLPlugIn
		{
			get
			{
				if (_parentRSLPlugIn == null)
				{
				   _parentRSLPlugIn = (RSLPlugInControl)this.ParentPlugIn;
				}
				return _parentRSLPlugIn;
			}
		}

		/// <summary>
		/// This is the invoke result.  This is set in our delegate and will get called back by the
		/// control on the main thread.  For technical reasons that are unknown - only IOS3 - we
		/// cannot populate the requestorControls output parameters during the invoke.  This is because
		/// we are potentially populating hidden text boxes embedded in a user control that is not pulled
		/// up on the client application.  This causes an exception - we therefore need to do our invoke.
		/// When it's done we'll pass it back to the haveData handler.  We therefore set the result here and 
		/// the click handler will use it.
		/// </summary>
		public string InvokeResult
		{
			get { return _invokeResult;  }
			set { _invokeResult = value; }
		}

		/// <summary>
		/// True means we are in progress querying the IOS server.  The IOS documentation says
		/// that if we run multiple threads concurrently we can cause odd sytem errors especially under
		/// load.  We therefore queue up in-progress requests and handle once complete.
		/// </summary>
		public bool IsInvokeInProgress
		{
			get { return _isInvokeInProgress; }
			set { _isInvokeInProgress = value; }
		}

		/// <summary>
		/// This is an implementation of AsynCallback.  The Invocation Delegate
		/// we set up use this callback.
		/// </summary>
		public void InvocationCallback( IAsyncResult ar )
		{
			// The callback can arrive on a worker thread. It re-enters itself through Invoke so
			// that IsInvokeInProgress is only cleared on the UI thread.
			if( ParentPlugIn.InvokeRequired )
			{
				Invoke( new AsyncCallback( InvocationCallback ), new object[]{ ar } );
				return;
			}

			IsInvokeInProgress = false;
		}

		public string Group
		{
			get { return _group; }
			set { _group = value; }
		}
                     
		/// <summary>
		/// Fires when the user hits the lookup link or the lookup text.
		/// </summary>
		private void RequestorControl1_LookupRequested(object sender, System.EventArgs e)
		{
			Lookup();
		}
		
		private void Lookup()
		{
			this.Cursor = Cursors.WaitCursor;
			// This pumps messages so the wait cursor paints before SelectOne blocks. It also
			// processes any queued input.
			Application.DoEvents();

			// InvokeResult must be assigned before FillOutputParameters, which copies it into
			// OutputSource.
			string invokeResult;
            Listing listing = ListingSelectorForm.SelectOne(this,GetInputString(CLAIM_FIRSTNAME),
										IsMatchFirstInitial(),
										IsMatchSimilarFirstName(),
										GetInputString(CLAIM_LASTNAME),
										IsMatchSimilarLastName(),
										GetInputString(CLAIM_ADDRESS),
										GetInputString(CLAIM_CITY),
										GetInputState(),
										GetInputString(CLAIM_POSTALCODE),
                                        ParentRSLPlugIn.UserID, 
                                        ParentRSLPlugIn.Password,
										out invokeResult);

			this.Cursor = Cursors.Default;

			// Set the invoke result.
			InvokeResult = invokeResult;
			
			// Set the output parameters to the requestorControl.
			FillOutputParameters(listing);

			// Send the invoke result to the requestor control as the source.
			requestorControl1.OutputSource = invokeResult;
		}

		/// <summary>
		/// We fill output parameters just after we process the user request.
		/// </summary>
		private void FillOutputParameters(Listing listing)
		{	
			string group = this.Group;

			RequestorParameterCollection outputParameters = new RequestorParameterCollection();
			SnippetDescriptor snippet;

			// If this is null, then just return.  We should clear parameters.
			if (listing == null)
			{
				// When nothing was selected, the previous outputs are cleared rather than left
				// showing stale values.
				requestorControl1.OutputParameters = null;
				return;
			}

			// Without a regwin the snippet is null, but the listing value is still returned.
			snippet = (_rwd == null) ? null :
						_rwd.GetSnippetByClaimKey(RSLAlertControl.CLAIM_LASTNAME, "Group", group);

			outputParameters.Add(new RequestorParameterString(CLAIM_LASTNAME,snippet, "Last Name", false, listing.LastName));

			snippet = (_rwd == null) ? null :
				_rwd.GetSnippetByClaimKey(RSLAlertControl.CLAIM_FIRSTNAME, "Group", group);

			outputParameters.Add(new RequestorParameterString(CLAIM_FIRSTNAME, snippet, "First Name", false, listing.FirstName));
			
			snippet = (_rwd == null) ? null : _rwd.GetSnippetByClaimKey(RSLAlertControl.CLAIM_ADDRESS, "Group", group);

			outputParameters.Add(new RequestorParameterString(CLAIM_ADDRESS, snippet, "Address", false, listing.Address));

			snippet = (_rwd == null) ? null : _rwd.GetSnippetByClaimKey(RSLAlertControl.CLAIM_CITY, "Group", group);

			outputParameters.Add(new RequestorParameterString(CLAIM_CITY, snippet, "City", false, listing.City));

			snippet = (_rwd == null) ? null : _rwd.GetSnippetByClaimKey(RSLAlertControl.CLAIM_STATE, "Group", group);

			outputParameters.Add(new RequestorParameterEnum(typeof(USState), CLAIM_STATE, snippet, "State", false, listing.State));

			snippet = (_rwd == null) ? null : _rwd.GetSnippetByClaimKey(RSLAlertControl.CLAIM_POSTALCODE, "Group", group);

			outputParameters.Add(new RequestorParameterString(CLAIM_POSTALCODE, snippet, "Postal Code", false, listing.PostalCode));

			snippet = (_rwd == null) ? null : _rwd.GetSnippetByClaimKey(RSLAlertControl.CLAIM_PHONE, "Group", group);

			// Phone appears only among the outputs, because there is no phone input.
			outputParameters.Add(new RequestorParameterString(CLAIM_PHONE, snippet, "Phone", false, listing.PhoneNumber));
        
			requestorControl1.OutputParameters = outputParameters;
			requestorControl1.OutputSource = InvokeResult;
		}

		/// <summary>
		/// Get the input string for us to pass to the IOS server.
		/// </summary>
		private string GetInputString( string key )
		{
			// Null and empty strings both become null, so blank fields reach the lookup as absent.
			// A non-string value throws InvalidCastException.
			object val = requestorControl1.InputParameters.GetByKey(key).Value;

			if (val != null)
			{
				if ((string)val == string.Empty)
					return null;
				else
					return (string)val;
			}
			
			return null;
		}

		/// <summary>
		/// Gets the state from the input parameters.
		/// </summary>
		private USState GetInputState()
		{
			// The State value must be a boxed USState. A null value throws on unboxing.
			return (USState)requestorControl1.InputParameters.GetByKey(CLAIM_STATE).Value;
		}

		private void uiContextMenuOptions_CommandClick(object sender, CommandEventArgs e)
		{
			e.Command.IsChecked = !e.Command.IsChecked;
		}

		private bool IsMatchFirstInitial()
		{
			return (bool)requestorControl1.InputParameters.GetByKey(MATCHFIRSTINITIALKEY).Value;
		}

		private bool IsMatchSimilarFirstName()
		{
			return (bool)requestorControl1.InputParameters.GetByKey(MATCHSIMILARFIRSTNAMEKEY).Value;
		}

		private bool IsMatchSimilarLastName()
		{
			return (bool)requestorControl1.InputParameters.GetByKey(MATCHSIMILARLASTNAMEKEY).Value;
		}

		/// <summary>
		/// Goes to the StrikeIron home page.
		/// </summary>
		private void pictureBoxPoweredBy_Click(object sender, System.EventArgs e)
		{
			Browser.OpenStrikeIronHome();
		}
        
        /// <summary>
        /// The context menu entries (the *1 commands) share their Key with the commands registered
        /// on uiCommandManager1. Renaming a key on one side without the other breaks that pairing.
        /// </summary>
        private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(RSLAlertControl));
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.pictureBoxPoweredBy = new System.Windows.Forms.PictureBox();
			this.requestorControl1 = new RatchetSoft.Extension.RequestorControl();
			this.uiCommandManager1 = new Janus.Windows.UI.CommandBars.UICommandManager(this.components);
			this.BottomRebar1 = new Janus.Windows.UI.CommandBars.UIRebar();
			this.CommandMatchFirstInitial = new Janus.Windows.UI.CommandBars.UICommand("CommandMatchFirstInitial");
			this.CommandMatchSimilarFirstName = new Janus.Windows.UI.CommandBars.UICommand("CommandMatchSimilarFirstName");
			this.CommandMatchSimilarLastName = new Janus.Windows.UI.CommandBars.UICommand("CommandMatchSimilarLastName");
			this.uiContextMenuOptions = new Janus.Windows.UI.CommandBars.UIContextMenu();
			this.CommandMatchFirstInitial1 = new Janus.Windows.UI.CommandBars.UICommand("CommandMatchFirstInitial");
			this.CommandMatchSimilarFirstName1 = new Janus.Windows.UI.CommandBars.UICommand("CommandMatchSimilarFirstName");
			this.CommandMatchSimilarLastName1 = new Janus.Windows.UI.CommandBars.UICommand("CommandMatchSimilarLastName");
			this.LeftRebar1 = new Janus.Windows.UI.CommandBars.UIRebar();
			this.RightRebar1 = new Janus.Windows.UI.CommandBars.UIRebar();
			this.TopRebar1 = new Janus.Windows.UI.CommandBars.UIRebar();
			((System.ComponentModel.ISupportInitialize)(this.uiCommandManager1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.BottomRebar1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.uiContextMenuOptions)).BeginInit();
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
			// uiCommandManager1
			// 
			this.uiCommandManager1.BottomRebar = this.BottomRebar1;
			this.uiCommandManager1.Commands.AddRange(new Janus.Windows.UI.CommandBars.UICommand[] {
            this.CommandMatchFirstInitial,
            this.CommandMatchSimilarFirstName,
            this.CommandMatchSimilarLastName});
			this.uiCommandManager1.ContainerControl = this;
			this.uiCommandManager1.ContextMenus.AddRange(new Janus.Windows.UI.CommandBars.UIContextMenu[] {
            this.uiContextMenuOptions});
			this.uiCommandManager1.Id = new System.Guid("561d19be-cde1-4f6f-8360-df6cfc356226");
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
			// CommandMatchFirstInitial
			// 
			this.CommandMatchFirstInitial.Key = "CommandMatchFirstInitial";
			this.CommandMatchFirstInitial.Name = "CommandMatchFirstInitial";
			this.CommandMatchFirstInitial.Text = "First Initial Match";
			// 
			// CommandMatchSimilarFirstName
			// 
			this.CommandMatchSimilarFirstName.Key = "CommandMatchSimilarFirstName";
			this.CommandMatchSimilarFirstName.Name = "CommandMatchSimilarFirstName";
			this.CommandMatchSimilarFirstName.Text = "Match Similar First Name";
			// 
			// CommandMatchSimilarLastName
			// 
			this.CommandMatchSimilarLastName.Key = "CommandMatchSimilarLastName";
			this.CommandMatchSimilarLastName.Name = "CommandMatchSimilarLastName";
			this.CommandMatchSimilarLastName.Text = "Match Similar Last Name";
			// 
			// uiContextMenuOptions
			// 
			this.uiContextMenuOptions.CommandManager = this.uiCommandManager1;
			this.uiContextMenuOptions.Commands.AddRange(new Janus.Windows.UI.CommandBars.UICommand[] {
            this.CommandMatchFirstInitial1,
            this.CommandMatchSimilarFirstName1,
            this.CommandMatchSimilarLastName1});
			this.uiContextMenuOptions.Key = "Options";
			this.uiContextMenuOptions.UseThemes = Janus.Windows.UI.InheritableBoolean.False;
			this.uiContextMenuOptions.VisualStyle = Janus.Windows.UI.VisualStyle.Office2003;
			this.uiContextMenuOptions.CommandClick += new Janus.Windows.UI.CommandBars.CommandEventHandler(this.uiContextMenuOptions_CommandClick);
			// 
			// CommandMatchFirstInitial1
			// 
			this.CommandMatchFirstInitial1.Key = "CommandMatchFirstInitial";
			this.CommandMatchFirstInitial1.Name = "CommandMatchFirstInitial1";
			// 
			// CommandMatchSimilarFirstName1
			// 
			this.CommandMatchSimilarFirstName1.Key = "CommandMatchSimilarFirstName";
			this.CommandMatchSimilarFirstName1.Name = "CommandMatchSimilarFirstName1";
			// 
			// CommandMatchSimilarLastName1
			// 
			this.CommandMatchSimilarLastName1.Key = "CommandMatchSimilarLastName";
			this.CommandMatchSimilarLastName1.Name = "CommandMatchSimilarLastName1";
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
			this.TopRebar1.Size = new System.Drawing.Size(216, 0);
			this.TopRebar1.TabIndex = 24;
			// 
			// RSLAlertControl
			// 
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.requestorControl1);
			this.Controls.Add(this.pictureBoxPoweredBy);
			this.Controls.Add(this.TopRebar1);
			this.Name = "RSLAlertControl";
			this.Size = new System.Drawing.Size(216, 240);
			((System.ComponentModel.ISupportInitialize)(this.uiCommandManager1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.BottomRebar1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.uiContextMenuOptions)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.LeftRebar1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.RightRebar1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.TopRebar1)).EndInit();
			this.ResumeLayout(false);

		}
    }
}
