namespace EVVOVIK.ContactXtend.ADD
{
	partial class ADDAlertControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ADDAlertControl));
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
			// ADDAlertControl
			// 
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.requestorControl1);
			this.Controls.Add(this.pictureBoxPoweredBy);
			this.Name = "ADDAlertControl";
			this.Size = new System.Drawing.Size(216, 240);
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.MenuItem menuItemLookup;
		private System.Windows.Forms.MenuItem menuItemHilight;
		private System.Windows.Forms.PictureBox pictureBoxPoweredBy;
		private RatchetSoft.Extension.RequestorControl requestorControl1;
	}
}
