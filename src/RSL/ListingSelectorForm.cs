using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using RatchetSoft.Extension;
using Janus.Windows.GridEX;

namespace EVVOVIK.ContactXtend.RSL
{
	/// <summary>
	/// Dialog that shows residential lookup matches in pages of 30 and lets the user pick one
	/// listing.
	/// </summary>
	public class ListingSelectorForm : System.Windows.Forms.Form
	{
		private Janus.Windows.GridEX.GridEX gridEX1;
		private Janus.Windows.EditControls.UIButton btnOK;
		private Janus.Windows.EditControls.UIButton btnCancel;
		private Janus.Windows.UI.StatusBar.UIStatusBar uiStatusBar1;
		private System.Windows.Forms.Panel panelPaging;
		private System.Windows.Forms.LinkLabel linkLabelNext;
		private System.Windows.Forms.LinkLabel linkLabelPrev;
		private Janus.Windows.EditControls.UIComboBox uiComboBoxPage;
		private System.Windows.Forms.Label lblPageCount;
		
		private int _hitsLeft = 0;
		
		private string _lastName;
		private string _firstName;
		private string _address;
		private string _city;
		private USState _state;
		private string _postalCode;
		public bool _matchSimilarFirstNames;
		public bool _matchFirstInitial;
		public bool _matchSimilarLastNames;
		
		private string _userID;
		private string _password;
		private string _startingRecord;
		private string _nextPage;
		private string _prevPage;
		
		public RSLAlertControl _alertControl;
		
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public ListingSelectorForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            Janus.Windows.GridEX.GridEXLayout gridEX1_DesignTimeLayout = new Janus.Windows.GridEX.GridEXLayout();
            Janus.Windows.UI.StatusBar.UIStatusBarPanel message = new Janus.Windows.UI.StatusBar.UIStatusBarPanel();
            this.gridEX1 = new Janus.Windows.GridEX.GridEX();
            this.btnOK = new Janus.Windows.EditControls.UIButton();
            this.btnCancel = new Janus.Windows.EditControls.UIButton();
            this.uiStatusBar1 = new Janus.Windows.UI.StatusBar.UIStatusBar();
            this.panelPaging = new System.Windows.Forms.Panel();
            this.uiComboBoxPage = new Janus.Windows.EditControls.UIComboBox();
            this.linkLabelNext = new System.Windows.Forms.LinkLabel();
            this.linkLabelPrev = new System.Windows.Forms.LinkLabel();
            this.lblPageCount = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.gridEX1)).BeginInit();
            this.panelPaging.SuspendLayout();
            this.SuspendLayout();
            // 
            // gridEX1
            // 
            this.gridEX1.AlternatingColors = true;
            this.gridEX1.AlternatingRowFormatStyle.BackColor = System.Drawing.Color.LightCyan;
            this.gridEX1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.gridEX1.CellToolTip = Janus.Windows.GridEX.CellToolTip.None;
            this.gridEX1.ColumnAutoResize = true;
            this.gridEX1.ColumnHeaders = Janus.Windows.GridEX.InheritableBoolean.False;
            gridEX1_DesignTimeLayout.LayoutString = "<GridEXLayoutData><RootTable><CellLayoutMode>UseColumnSets</CellLayoutMode><ColumnSets Collection=\"true\"><ColumnSet0 ID=\"\"><Position>0</Position><ColumnWidth0>196</ColumnWidth0><ColumnWidth1>86</ColumnWidth1><EntriesCount>3</EntriesCount><ColIndex0>0</ColIndex0><Row0>0</Row0><Col0>0</Col0><RowSpan0>1</RowSpan0><ColSpan0>1</ColSpan0><ColIndex1>1</ColIndex1><Row1>1</Row1><Col1>0</Col1><RowSpan1>1</RowSpan1><ColSpan1>2</ColSpan1><ColIndex2>2</ColIndex2><Row2>0</Row2><Col2>1</Col2><RowSpan2>1</RowSpan2><ColSpan2>1</ColSpan2></ColumnSet0></ColumnSets><Columns Collection=\"true\"><Column0 ID=\"ListingName\"><Bound>False</Bound><Caption>ListingName</Caption><DataMember>Listing</DataMember><EditType>NoEdit</EditType><Key>ListingName</Key><Position>0</Position><Selectable>False</Selectable><Width>196</Width></Column0><Column1 ID=\"CompleteAddress\"><Bound>False</Bound><Caption>CompleteAddress</Caption><EditType>NoEdit</EditType><Key>CompleteAddress</Key><Position>1</Position><Selectable>False</Selectable><Width>282</Width></Column1><Column2 ID=\"Phone\"><Bound>False</Bound><Caption>Phone</Caption><EditType>NoEdit</EditType><Key>Phone</Key><Position>2</Position><Selectable>False</Selectable><Width>86</Width></Column2></Columns><ColumnSetHeaders>False</ColumnSetHeaders><GroupCondition ID=\"\" /></RootTable></GridEXLayoutData>";
            this.gridEX1.DesignTimeLayout = gridEX1_DesignTimeLayout;
            this.gridEX1.GridLines = Janus.Windows.GridEX.GridLines.Vertical;
            this.gridEX1.GroupByBoxVisible = false;
            this.gridEX1.Location = new System.Drawing.Point(8, 8);
            this.gridEX1.Name = "gridEX1";
            this.gridEX1.Size = new System.Drawing.Size(284, 176);
            this.gridEX1.TabIndex = 0;
            this.gridEX1.ThemedAreas = Janus.Windows.GridEX.ThemedArea.None;
            this.gridEX1.VisualStyle = Janus.Windows.GridEX.VisualStyle.Office2003;
            this.gridEX1.DoubleClick += new System.EventHandler(this.gridEX1_DoubleClick);
            this.gridEX1.SelectionChanged += new System.EventHandler(this.gridEX1_SelectionChanged);
            this.gridEX1.LoadingRow += new Janus.Windows.GridEX.RowLoadEventHandler(gridEX1_LoadingRow);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Enabled = false;
            this.btnOK.HighlightActiveButton = false;
            this.btnOK.Location = new System.Drawing.Point(176, 188);
            this.btnOK.Name = "btnOK";
            this.btnOK.ShowFocusRectangle = false;
            this.btnOK.Size = new System.Drawing.Size(56, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "Select";
            this.btnOK.UseThemes = false;
            this.btnOK.VisualStyle = Janus.Windows.UI.VisualStyle.TextOnly;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.HighlightActiveButton = false;
            this.btnCancel.Location = new System.Drawing.Point(236, 188);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.ShowFocusRectangle = false;
            this.btnCancel.Size = new System.Drawing.Size(56, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseThemes = false;
            this.btnCancel.VisualStyle = Janus.Windows.UI.VisualStyle.TextOnly;
            // 
            // uiStatusBar1
            // 
            this.uiStatusBar1.Location = new System.Drawing.Point(0, 215);
            this.uiStatusBar1.Name = "uiStatusBar1";
            message.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
            message.BorderColor = System.Drawing.Color.Empty;
            message.DrawBorder = false;
            message.Key = "Message";
            message.ProgressBarValue = 0;
            message.Width = 279;
            this.uiStatusBar1.Panels.AddRange(new Janus.Windows.UI.StatusBar.UIStatusBarPanel[] {
            message});
            this.uiStatusBar1.PanelsBorderColor = System.Drawing.SystemColors.ControlDark;
            this.uiStatusBar1.Size = new System.Drawing.Size(300, 23);
            this.uiStatusBar1.TabIndex = 8;
            this.uiStatusBar1.UseThemes = false;
            this.uiStatusBar1.VisualStyle = Janus.Windows.UI.VisualStyle.Office2003;
            // 
            // panelPaging
            // 
            this.panelPaging.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.panelPaging.Controls.Add(this.uiComboBoxPage);
            this.panelPaging.Controls.Add(this.linkLabelNext);
            this.panelPaging.Controls.Add(this.linkLabelPrev);
            this.panelPaging.Controls.Add(this.lblPageCount);
            this.panelPaging.Location = new System.Drawing.Point(4, 184);
            this.panelPaging.Name = "panelPaging";
            this.panelPaging.Size = new System.Drawing.Size(172, 28);
            this.panelPaging.TabIndex = 9;
            this.panelPaging.Visible = false;
            // 
            // uiComboBoxPage
            // 
            this.uiComboBoxPage.ComboStyle = Janus.Windows.EditControls.ComboStyle.DropDownList;
            this.uiComboBoxPage.Location = new System.Drawing.Point(52, 4);
            this.uiComboBoxPage.Name = "uiComboBoxPage";
            this.uiComboBoxPage.Size = new System.Drawing.Size(38, 20);
            this.uiComboBoxPage.TabIndex = 9;
            this.uiComboBoxPage.UseThemes = false;
            this.uiComboBoxPage.VisualStyle = Janus.Windows.UI.VisualStyle.TextOnly;
            this.uiComboBoxPage.SelectedValueChanged += new System.EventHandler(this.uiComboBoxPage_SelectedValueChanged);
            // 
            // linkLabelNext
            // 
            this.linkLabelNext.AutoSize = true;
            this.linkLabelNext.Location = new System.Drawing.Point(124, 8);
            this.linkLabelNext.Name = "linkLabelNext";
            this.linkLabelNext.Size = new System.Drawing.Size(46, 16);
            this.linkLabelNext.TabIndex = 11;
            this.linkLabelNext.TabStop = true;
            this.linkLabelNext.Text = "Next >>";
            this.linkLabelNext.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelNext_LinkClicked);
            // 
            // linkLabelPrev
            // 
            this.linkLabelPrev.AutoSize = true;
            this.linkLabelPrev.Location = new System.Drawing.Point(4, 8);
            this.linkLabelPrev.Name = "linkLabelPrev";
            this.linkLabelPrev.Size = new System.Drawing.Size(45, 16);
            this.linkLabelPrev.TabIndex = 10;
            this.linkLabelPrev.TabStop = true;
            this.linkLabelPrev.Text = "<< Prev";
            this.linkLabelPrev.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelPrev_LinkClicked);
            // 
            // lblPageCount
            // 
            this.lblPageCount.Location = new System.Drawing.Point(92, 8);
            this.lblPageCount.Name = "lblPageCount";
            this.lblPageCount.Size = new System.Drawing.Size(30, 16);
            this.lblPageCount.TabIndex = 8;
            this.lblPageCount.Text = "of 0";
            // 
            // ListingSelectorForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(300, 238);
            this.Controls.Add(this.panelPaging);
            this.Controls.Add(this.uiStatusBar1);
            this.Controls.Add(this.gridEX1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Font = new System.Drawing.Font("Tahoma", 8F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "ListingSelectorForm";
            this.ShowInTaskbar = false;
            this.Text = "Residential Listing Selector";
            ((System.ComponentModel.ISupportInitialize)(this.gridEX1)).EndInit();
            this.panelPaging.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion
		
		#region Methods
		/// <summary>
		/// Shows the dialog modally and returns the chosen listing, or null when the dialog is
		/// cancelled. The result message reports the remaining hits from the last successful fetch,
		/// or 0 if none succeeded.
		/// </summary>
		public static Listing SelectOne(RSLAlertControl alertControl, string firstName, bool matchFirstInitial, bool matchSimilarFirstNames, string lastName, bool matchSimilarLastNames, string address, string city, USState state, string postalCode, string userID, string password, out string resultMessage)
		{
			resultMessage = "";
			
			ListingSelectorForm listingSelectorForm = new ListingSelectorForm();
			listingSelectorForm._alertControl = alertControl;
			listingSelectorForm._userID = userID;
			listingSelectorForm._password = password;
			listingSelectorForm._firstName = firstName;
			listingSelectorForm._lastName = lastName;
			listingSelectorForm._matchSimilarFirstNames = matchSimilarFirstNames;
			listingSelectorForm._matchFirstInitial = matchFirstInitial;
			listingSelectorForm._matchSimilarLastNames = matchSimilarLastNames;
			listingSelectorForm._address = address;
			listingSelectorForm._city = city;
			listingSelectorForm._state = state;
			listingSelectorForm._postalCode = postalCode;
			// Record numbers are 1-based. Each page starts at 1, 31, 61 and so on.
			listingSelectorForm._startingRecord = "1";

			// Animate the dialog up, fetching data after it is shown
			DialogResult dialogResult = Animate.DialogUpRight(listingSelectorForm, 20, listingSelectorForm.AnimationFinished);
			resultMessage = String.Format("{0} hits left", listingSelectorForm._hitsLeft);
			
			Listing listing = null;
			// The OK button is enabled only while the grid has a current row, so on OK GetRow()
			// has a row to read.
			if(dialogResult == DialogResult.OK)
				listing = (Listing)listingSelectorForm.gridEX1.GetRow().DataRow;
			// Dispose only after the selected row has been read from the grid.
			listingSelectorForm.Dispose();
			return listing;
				
		}
		
		/// <summary>
		/// Runs one lookup for the page that starts at _startingRecord and returns false on an
		/// exception or a response other than "Success".
		/// </summary>
		private bool FetchListings()
		{
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			btnOK.Enabled=false;
			uiStatusBar1.Panels["Message"].Text = "Search in progress...";
			// Clears the old page first, so a failed lookup leaves an empty grid and a disabled
			// Select button.
			gridEX1.SetDataBinding(null, null);
			
			ResidentialLookup apiWebService = new ResidentialLookup();

			apiWebService.Timeout = _alertControl.ParentRSLPlugIn.TimeoutInMilliseconds;
			apiWebService.Url = _alertControl.ParentRSLPlugIn.GetURLWithSSLOption(apiWebService.Url);

			ResidentialResult result;
			try
			{
				apiWebService.LicenseInfoValue = new LicenseInfo();
				apiWebService.LicenseInfoValue.RegisteredUser = new RegisteredUser();
				apiWebService.LicenseInfoValue.RegisteredUser.UserID = _userID;
				apiWebService.LicenseInfoValue.RegisteredUser.Password = _password;

				result = apiWebService.Lookup(_firstName, _matchFirstInitial, _matchSimilarFirstNames, _lastName, _matchSimilarLastNames, _address, _city, _state, _postalCode, true, _startingRecord);
			}
			catch(Exception e)
			{
				// A timeout is recognised only by "timed-out" appearing in the exception message.
				// Any other error shows its message as it is.
				if(e.Message.IndexOf("timed-out") >= 0)
					uiStatusBar1.Panels["Message"].Text = "Service Timed-Out";
				else	
					uiStatusBar1.Panels["Message"].Text = e.Message;
		
				return false;
			}
			finally
			{
				// Runs on both the error return and the success path, so the wait cursor is always
				// restored.
				this.Cursor = System.Windows.Forms.Cursors.Default;
			}
				
			if(apiWebService.ResponseInfoValue.Response!="Success")
			{
				Label lblResponse = new Label();
				lblResponse.Size = gridEX1.Size;
				lblResponse.Location = gridEX1.Location;
				lblResponse.Text = apiWebService.ResponseInfoValue.Response;
				lblResponse.TextAlign = ContentAlignment.MiddleCenter;
				
				gridEX1.Visible = false;
				panelPaging.Visible = false;
				this.Controls.Add(lblResponse);
				
				uiStatusBar1.Panels["Message"].Text = String.Empty;
				
				return false;
			}
			else
			{
				gridEX1.SetDataBinding(result.Listing, null);
				
				panelPaging.Visible = true;
				
				int startingRecord = Int32.Parse(_startingRecord);
				// Example: start 31 with 45 found gives 60 > 45, so the page ends at 45. Start 1
				// with 100 found and 30 returned ends at 30.
				int endingRecord = ((startingRecord + 30) - 1) > result.CountOfMatchFound ? result.CountOfMatchFound : ((startingRecord + result.CountOfMatchReturned) - 1);
				int recordCount = result.CountOfMatchFound;
				
				// Kept so that SelectOne can report it after the dialog closes.
				_hitsLeft = apiWebService.SubscriptionInfoValue.RemainingHits;
				uiStatusBar1.Panels["Message"].Text = String.Format("{0}-{1} of {2} (remaining hits = {3})", startingRecord, endingRecord, recordCount, apiWebService.SubscriptionInfoValue.RemainingHits);
				
				uiComboBoxPage.Items.Clear();
				
				// One page item per 30 matches, and each item's value is that page's first record.
				// For example, 45 matches give pages 1 and 2, with values 1 and 31.
				for(int i=0;(i*30) < result.CountOfMatchFound;i++)
				{
					Janus.Windows.EditControls.UIComboBoxItem item = new Janus.Windows.EditControls.UIComboBoxItem();
					item.Text = (i+1).ToString();
					item.Value = ((i*30)+1);
					uiComboBoxPage.Items.Add(item);
					// Selecting the current page's item raises SelectedValueChanged. The equality
					// check there keeps it from fetching the same page again.
					if(((i*30)+1) == startingRecord)
					{
						uiComboBoxPage.SelectedItem = item;
						
						// The next and previous starts are set only when startingRecord is the
						// first record of a page.
						_nextPage = (endingRecord + 1).ToString();
						_prevPage = (startingRecord - 30).ToString();
					}
				}
				
				lblPageCount.Text = "of " + uiComboBoxPage.Items.Count.ToString();
				
				// Next is disabled on the last page and Prev on the first, so the -29 start from
				// page 1 is never requested.
				linkLabelNext.Enabled = (endingRecord == recordCount) ? false : true;
				linkLabelPrev.Enabled = (startingRecord == 1) ? false : true;
				
				return true;
			}
			
		}
		#endregion
		
		#region Events

		/// <summary>
		/// The layout's columns are unbound, so each row's cells are filled here from its Listing.
		/// </summary>
		private void gridEX1_LoadingRow(object sender, Janus.Windows.GridEX.RowLoadEventArgs e)
		{
			Listing listing = (Listing)e.Row.DataRow;
			
			e.Row.Cells["ListingName"].Value = listing.ListingName;
			e.Row.Cells["CompleteAddress"].Value = String.Format("{0} {1}, {2} {3}", listing.Address, listing.City, listing.State, listing.PostalCode);
			e.Row.Cells["Phone"].Value = listing.PhoneNumber;
		}
		
		private void gridEX1_SelectionChanged(object sender, EventArgs e)
		{
			btnOK.Enabled = (gridEX1.GetRow() == null) ? false : true;
		}
		#endregion
		
		/// <summary>
		/// Called once the show animation has finished. Failures appear only in the status bar.
		/// </summary>
		public void AnimationFinished(object sender, EventArgs e)
		{
			FetchListings();
		}

		private void gridEX1_DoubleClick(object sender, System.EventArgs e)
		{
			// Goes through the Select button so that the dialog closes with OK.
			btnOK.PerformClick();
		}

		private void uiComboBoxPage_SelectedValueChanged(object sender, System.EventArgs e)
		{
			// Fetches only when the chosen page differs from the one already shown.
			if(_startingRecord != uiComboBoxPage.SelectedValue.ToString())
			{
				_startingRecord = uiComboBoxPage.SelectedValue.ToString();
				FetchListings();
			}
		}

		private void linkLabelNext_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			_startingRecord = _nextPage;
			FetchListings();
		}

		private void linkLabelPrev_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			_startingRecord = _prevPage;
			FetchListings();
		}


	}
}
