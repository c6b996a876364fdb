/*
 * Shows a modal dialog that searches business or governmental listings through the BGL lookup
 * service and lets the user pick one. SelectOne creates the form, stores the search criteria and
 * credentials in fields, and shows it through Animate.DialogUpRight, passing AnimationFinished,
 * which runs the first FetchListings. FetchListings requests one 30-record page starting at
 * _startingRecord, binds the results to the grid and rebuilds the paging controls. The page combo
 * box and the Next/Prev links change _startingRecord and fetch again. On OK, the Listing behind
 * the current grid row is returned, together with a message giving the remaining hits.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using RatchetSoft.Extension;

using BGL = EVVOVIK.ContactXtend.BGL;
using CX = EVVOVIK.ContactXtend;

#endregion

namespace EVVOVIK.ContactXtend.BGL
{
	public class ListingSelectorForm : System.Windows.Forms.Form
	{
		#region private variables

		private Janus.Windows.GridEX.GridEX gridEX1;
		private Janus.Windows.EditControls.UIButton btnOK;
		private Janus.Windows.EditControls.UIButton btnCancel;
		private Janus.Windows.UI.StatusBar.UIStatusBar uiStatusBar1;
		/// <summary>
		/// The search criteria are set once by SelectOne and passed unchanged to every Lookup call,
		/// whichever page is requested.
		/// </summary>
		private string _listingName;
		private string _address;
		private string _city;
		private USState _state;
		private string _postalCode;
		
		private string _userID;
		private string _password;
		/// <summary>
		/// A 1-based record index kept as a string. SelectOne sets it to "1", and each paging
		/// handler replaces it before fetching.
		/// </summary>
		private string _startingRecord;
		/// <summary>
		/// Set only when FetchListings finds the combo item for the current start; the Next and
		/// Prev links copy these into _startingRecord.
		/// </summary>
		private string _nextPage;
		private string _prevPage;

		private System.Windows.Forms.Panel panelPaging;
		private System.Windows.Forms.LinkLabel linkLabelNext;
		private System.Windows.Forms.LinkLabel linkLabelPrev;
		private Janus.Windows.EditControls.UIComboBox uiComboBoxPage;
		private System.Windows.Forms.Label lblPageCount;
		
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.ToolTip toolTip1;
		
		/// <summary>
		/// Supplies the timeout and the HTTPS URL option through ParentBGLPlugIn, so it must be
		/// assigned before any fetch runs.
		/// </summary>
		public BGLAlertControl	_alertControl;
		
		/// <summary>
		/// Stays 0 unless a fetch gets a "Success" response, so resultMessage reads "0 hits left"
		/// after a failed search.
		/// </summary>
		private int _hitsLeft = 0;

		#endregion
		
		#region Constructor
				
		/// <summary>
		/// Only builds the controls; SelectOne fills the search fields before the dialog is shown.
		/// </summary>
		public ListingSelectorForm()
		{
			this.InitializeComponent();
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
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			Janus.Windows.GridEX.GridEXLayout gridEX1_Layout_0 = new Janus.Windows.GridEX.GridEXLayout();
			Janus.Windows.UI.StatusBar.UIStatusBarPanel uiStatusBarPanelMessage = new Janus.Windows.UI.StatusBar.UIStatusBarPanel();
			this.gridEX1 = new Janus.Windows.GridEX.GridEX();
			this.btnOK = new Janus.Windows.EditControls.UIButton();
			this.btnCancel = new Janus.Windows.EditControls.UIButton();
			this.uiStatusBar1 = new Janus.Windows.UI.StatusBar.UIStatusBar();
			this.panelPaging = new System.Windows.Forms.Panel();
			this.uiComboBoxPage = new Janus.Windows.EditControls.UIComboBox();
			this.linkLabelNext = new System.Windows.Forms.LinkLabel();
			this.linkLabelPrev = new System.Windows.Forms.LinkLabel();
			this.lblPageCount = new System.Windows.Forms.Label();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			((System.ComponentModel.ISupportInitialize)(this.gridEX1)).BeginInit();
			this.panelPaging.SuspendLayout();
			this.SuspendLayout();
			// 
			// gridEX1
			// 
			this.gridEX1.AlternatingColors = true;
			this.gridEX1.AlternatingRowFormatStyle.BackColor = System.Drawing.Color.LightCyan;
			this.gridEX1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.gridEX1.CellToolTip = Janus.Windows.GridEX.CellToolTip.ColumnValue;
			this.gridEX1.ColumnAutoResize = true;
			this.gridEX1.ColumnHeaders = Janus.Windows.GridEX.InheritableBoolean.True;
			gridEX1_Layout_0.LayoutString = "<GridEXLayoutData><RootTable><CellLayoutMode>UseColumnSets</CellLayoutMode><Colum" +
				"nSets Collection=\"true\"><ColumnSet0 ID=\"\"><Position>0</Position><ColumnWidth0>1" +
				"82</ColumnWidth0><ColumnWidth1>104</ColumnWidth1><EntriesCount>3</EntriesCount><" +
				"ColIndex0>0</ColIndex0><Row0>0</Row0><Col0>0</Col0><RowSpan0>1</RowSpan0><ColSpa" +
				"n0>1</ColSpan0><ColIndex1>1</ColIndex1><Row1>1</Row1><Col1>0</Col1><RowSpan1>1</" +
				"RowSpan1><ColSpan1>2</ColSpan1><ColIndex2>2</ColIndex2><Row2>0</Row2><Col2>1</Co" +
				"l2><RowSpan2>1</RowSpan2><ColSpan2>1</ColSpan2></ColumnSet0></ColumnSets><Column" +
				"s Collection=\"true\"><Column0 ID=\"ListingName\"><Bound>False</Bound><Caption>List" +
				"ingName</Caption><DataMember>Listing</DataMember><EditType>NoEdit</EditType><Key" +
				">ListingName</Key><Position>0</Position><Selectable>False</Selectable><Width>182" +
				"</Width></Column0><Column1 ID=\"CompleteAddress\"><Bound>False</Bound><Caption>Com" +
				"pleteAddress</Caption><EditType>NoEdit</EditType><Key>CompleteAddress</Key><Posi" +
				"tion>1</Position><Selectable>False</Selectable><Width>286</Width></Column1><Colu" +
				"mn2 ID=\"Phone\"><Bound>False</Bound><Caption>Phone</Caption><EditType>NoEdit</Ed" +
				"itType><Key>Phone</Key><Position>2</Position><Selectable>False</Selectable><Widt" +
				"h>104</Width></Column2></Columns><ColumnSetHeaders>False</ColumnSetHeaders><Group" +
				"Condition ID=\"\" /></RootTable></GridEXLayoutData>";
			this.gridEX1.DesignTimeLayout = gridEX1_Layout_0;
			this.gridEX1.GridLines = Janus.Windows.GridEX.GridLines.Both;
			this.gridEX1.GroupByBoxVisible = false;
			this.gridEX1.Location = new System.Drawing.Point(8, 8);
			this.gridEX1.Name = "gridEX1";
			this.gridEX1.Size = new System.Drawing.Size(288, 176);
			this.gridEX1.TabIndex = 0;
			this.gridEX1.ThemedAreas = Janus.Windows.GridEX.ThemedArea.None;
			this.gridEX1.VisualStyle = Janus.Windows.GridEX.VisualStyle.Office2007;
			this.gridEX1.DoubleClick += new System.EventHandler(this.gridEX1_DoubleClick);
			this.gridEX1.SelectionChanged += new System.EventHandler(this.gridEX1_SelectionChanged);
			this.gridEX1.LoadingRow += new Janus.Windows.GridEX.RowLoadEventHandler(this.gridEX1_LoadingRow);
			// 
			// btnOK
			// 
			this.btnOK.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Enabled = false;
			this.btnOK.HighlightActiveButton = false;
			this.btnOK.Location = new System.Drawing.Point(180, 188);
			this.btnOK.Name = "btnOK";
			this.btnOK.ShowFocusRectangle = false;
			this.btnOK.Size = new System.Drawing.Size(56, 23);
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "Select";
			this.btnOK.UseThemes = false;
			this.btnOK.VisualStyle = Janus.Windows.UI.VisualStyle.VS2005;
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.HighlightActiveButton = false;
			this.btnCancel.Location = new System.Drawing.Point(240, 188);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.ShowFocusRectangle = false;
			this.btnCancel.Size = new System.Drawing.Size(56, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseThemes = false;
			this.btnCancel.VisualStyle = Janus.Windows.UI.VisualStyle.VS2005;
			// 
			// uiStatusBar1
			// 
			this.uiStatusBar1.Location = new System.Drawing.Point(0, 215);
			this.uiStatusBar1.Name = "uiStatusBar1";
			uiStatusBarPanelMessage.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			uiStatusBarPanelMessage.BorderColor = System.Drawing.Color.Empty;
			uiStatusBarPanelMessage.DrawBorder = false;
			uiStatusBarPanelMessage.Key = "Message";
			uiStatusBarPanelMessage.ProgressBarValue = 0;
			uiStatusBarPanelMessage.Width = 283;
			this.uiStatusBar1.Panels.AddRange(new Janus.Windows.UI.StatusBar.UIStatusBarPanel[] {
				uiStatusBarPanelMessage});
			this.uiStatusBar1.PanelsBorderColor = System.Drawing.SystemColors.ControlDark;
			this.uiStatusBar1.Size = new System.Drawing.Size(304, 23);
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
			this.uiComboBoxPage.VisualStyle = Janus.Windows.UI.VisualStyle.VS2005;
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
			this.ClientSize = new System.Drawing.Size(304, 238);
			this.Controls.Add(this.panelPaging);
			this.Controls.Add(this.uiStatusBar1);
			this.Controls.Add(this.gridEX1);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Font = new System.Drawing.Font("Tahoma", 8F);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Name = "ListingSelectorForm";
			this.ShowInTaskbar = false;
			this.Text = "Biz/Gov Listing Selector";
			((System.ComponentModel.ISupportInitialize)(this.gridEX1)).EndInit();
			this.panelPaging.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	
		#region public method datas

		public static Listing SelectOne( 
			BGLAlertControl alertControl,
			string listingName, 
			string address, 
			string city, 
			USState state, 
			string postalCode,
			string userID,
			string password,
			out string resultMessage)
		{
			resultMessage = "";
			ListingSelectorForm listingSelectorForm = new ListingSelectorForm();
			listingSelectorForm._userID = userID;
			listingSelectorForm._password = password;
			listingSelectorForm._alertControl = alertControl;

			listingSelectorForm._listingName	= listingName;
			listingSelectorForm._address		= address;
			listingSelectorForm._city			= city;
			listingSelectorForm._state			= state;
			listingSelectorForm._postalCode		= postalCode;
			listingSelectorForm._startingRecord	= "1";
			// Returns the dialog result once the form closes; the first fetch happens in
			// AnimationFinished, not here.
			DialogResult dialogResult = Animate.DialogUpRight(listingSelectorForm, 20, new EventHandler(listingSelectorForm.AnimationFinished));

			resultMessage = string.Format("{0} hits left", listingSelectorForm._hitsLeft);

			Listing listing = null;
			// Only an OK result reads the grid; each row's DataRow is a Listing from
			// result.Listing bound in FetchListings.
			if (dialogResult == DialogResult.OK)
				listing = (Listing)listingSelectorForm.gridEX1.GetRow().DataRow;
			listingSelectorForm.Dispose();
			return listing;
		}
		
		#endregion
	

		#region private utility methods
		
		private bool FetchListings()
		{
			// fetch all existing listings based on range specified
			Cursor = Cursors.WaitCursor;
			// Disabled during a search; gridEX1_SelectionChanged enables it again once a row is
			// current.
			this.btnOK.Enabled = false;
			this.uiStatusBar1.Panels["Message"].Text = "Search in progress...";

			// Wipe out data first if any:
			this.gridEX1.SetDataBinding(null, null);

			// instantiate a wrapper
			BGL.BusinessOrGovernmentalLookup bglInstance = new BGL.BusinessOrGovernmentalLookup();
			// set timeout parameter
			bglInstance.Timeout = _alertControl.ParentBGLPlugIn.TimeoutInMilliseconds;
			// set whether to use https
			bglInstance.Url = _alertControl.ParentBGLPlugIn.GetURLWithSSLOption(bglInstance.Url);
			BGL.BusinessOrGovernmentalResult result;
			try
			{
				// setup crediential 
				bglInstance.LicenseInfoValue = new BGL.LicenseInfo();
				bglInstance.LicenseInfoValue.RegisteredUser = new BGL.RegisteredUser();
				bglInstance.LicenseInfoValue.RegisteredUser.UserID = _userID;
				bglInstance.LicenseInfoValue.RegisteredUser.Password = _password;
				result = bglInstance.Lookup(
					_listingName, 
					false, 
					false, 
					_address, 
					_city, 
					_state, 
					_postalCode, 
					true, 
					_startingRecord);
			}
			catch(Exception e)
			{
				// A timeout is recognised only by this text in the message; any other exception
				// message is shown as it is.
				if (e.Message.IndexOf("timed-out")>=0)
					this.uiStatusBar1.Panels["Message"].Text = "Service Timed-Out";
				else
					this.uiStatusBar1.Panels["Message"].Text = e.Message;
				return false;
			}
			finally
			{
				// Runs on success and on failure, so the cursor is restored and the tooltip copies
				// whatever status text was just set.
				this.Cursor = Cursors.Default;
				this.toolTip1.SetToolTip(this.uiStatusBar1, this.uiStatusBar1.Panels["Message"].Text);
			}

			// Any response other than "Success" covers the grid area with a centred label showing
			// the response text, and hides the grid and the paging panel.
			if (bglInstance.ResponseInfoValue.Response != "Success")
			{
				Label label = new Label();
				label.Size = this.gridEX1.Size;
				label.Location = this.gridEX1.Location;
				label.Text = bglInstance.ResponseInfoValue.Response;
				label.TextAlign = ContentAlignment.MiddleCenter;
				this.gridEX1.Visible = false;
				this.panelPaging.Visible = false;
				this.Controls.Add(label);
				this.uiStatusBar1.Panels["Message"].Text = string.Empty;
				return false;
			}
				
			this.gridEX1.SetDataBinding(result.Listing, null);

			// display how many hits are left
			this.panelPaging.Visible = true;
			int iCurrentStartPosition = int.Parse(_startingRecord);
			// With 45 matches: a start of 1 gives 1+29=29 < 45, so the end is 1+30-1=30; a start
			// of 31 gives 60 > 45, so the end is 45.
			int iEndPosition = iCurrentStartPosition + 30 - 1 > result.CountOfMatchFound 
				? result.CountOfMatchFound : iCurrentStartPosition + result.CountOfMatchReturned - 1;
			int iMatchFound = result.CountOfMatchFound;
			_hitsLeft = bglInstance.SubscriptionInfoValue.RemainingHits;
			this.uiStatusBar1.Panels["Message"].Text = string.Format("{0}-{1} of {2} (remaining hits = {3})", iCurrentStartPosition, iEndPosition, iMatchFound, _hitsLeft);

			// display page comobobox
			this.uiComboBoxPage.Items.Clear();
			// One item per 30-record page, valued with that page's starting record. With 45
			// matches, i = 0 and 1 give pages "1" (start 1) and "2" (start 31); 30 matches give
			// page "1" alone. With zero matches there is still one page, "1".
			for (int i = 0; i == 0 || i * 30 < result.CountOfMatchFound; i++)
			{
				Janus.Windows.EditControls.UIComboBoxItem item = new Janus.Windows.EditControls.UIComboBoxItem();
				item.Text = (i+1).ToString();
				item.Value = i*30 + 1;
				this.uiComboBoxPage.Items.Add(item);
				
				// For the page being shown, a start of 1 with an end of 30 gives next "31" and
				// prev "-29". Prev is disabled at record 1, so that value is not used.
				if (i * 30 + 1 == iCurrentStartPosition)
				{
					this.uiComboBoxPage.SelectedItem = item;
					_nextPage = (iEndPosition + 1).ToString();
					_prevPage = (iCurrentStartPosition - 30).ToString();
				}
			}
			this.lblPageCount.Text = "of " + this.uiComboBoxPage.Items.Count.ToString();
			// Next turns off when the last shown record equals the total found, and Prev turns off
			// on the first page.
			this.linkLabelNext.Enabled = (iEndPosition == iMatchFound) ? false : true;
			this.linkLabelPrev.Enabled = (iCurrentStartPosition == 1) ? false : true;
			
			return true;
		}
		#endregion

		#region event methods

		private void gridEX1_LoadingRow(object sender, Janus.Windows.GridEX.RowLoadEventArgs e)
		{
			// Fills the unbound columns from the bound Listing; the address is shown as "Address
			// City, State PostalCode".
			Listing listing = (Listing)e.Row.DataRow;
			e.Row.Cells["ListingName"].Value	= listing.ListingName;
			e.Row.Cells["CompleteAddress"].Value	= string.Format("{0} {1}, {2} {3}", 
				listing.Address, 
				listing.City, 
				listing.State, 
				listing.PostalCode);
			e.Row.Cells["Phone"].Value			= listing.PhoneNumber;
		}

		private void gridEX1_SelectionChanged(object sender, System.EventArgs e)
		{
			// Select is enabled only while the grid has a current row.
			this.btnOK.Enabled = (this.gridEX1.GetRow() == null) ? false : true;
		}

		#region animation method
		public void AnimationFinished(object sender, EventArgs e)
		{
			FetchListings();
		}
		#endregion

		private void gridEX1_DoubleClick(object sender, System.EventArgs e)
		{
			// Double-clicking acts like pressing Select, whose DialogResult of OK closes the
			// dialog.
			btnOK.PerformClick();
		}

		private void uiComboBoxPage_SelectedValueChanged(object sender, System.EventArgs e)
		{
			// Compares against the page already loaded, so selecting that same page makes no
			// service call.
			if (_startingRecord != ((int)this.uiComboBoxPage.SelectedValue).ToString())
			{
				_startingRecord = ((int)this.uiComboBoxPage.SelectedValue).ToString();
				this.FetchListings();
			}
		}
		
		private void linkLabelNext_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Uses the value worked out by the last successful fetch.
			_startingRecord = _nextPage;
			this.FetchListings();		
		}

		private void linkLabelPrev_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			_startingRecord = _prevPage;
			this.FetchListings();		
		}
		#endregion
	}
}
