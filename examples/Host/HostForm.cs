// The example host's window: the plug-ins' settings panels, the found windows' fields, the
// alerts and the notifications.
using System;
using System.Drawing;
using System.Windows.Forms;
using RatchetSoft.Extension;

namespace ExampleHost
{
	public class HostForm : Form
	{
		/// <summary>
		/// Path taken from the first command-line argument, or null when there is none;
		/// HostForm_Shown then loads nothing and no plug-in is told of any window.
		/// </summary>
		private string _regWinFile;
		/// <summary>
		/// The order here is the order of the tab pages and the order in which each plug-in hears
		/// of each found window.
		/// </summary>
		private PlugInControl[] _plugIns;

		private System.Windows.Forms.TabControl tabControlPlugIns;
		private System.Windows.Forms.ListView listViewFields;
		private System.Windows.Forms.ColumnHeader columnHeaderWindow;
		private System.Windows.Forms.ColumnHeader columnHeaderID;
		private System.Windows.Forms.ColumnHeader columnHeaderValue;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelAlerts;
		private System.Windows.Forms.ListBox listBoxNotifications;

		public HostForm(string regWinFile)
		{
			InitializeComponent();

			_regWinFile = regWinFile;
			_plugIns = new PlugInControl[] {
				new EVVOVIK.ContactXtend.MAP.MAPPlugInControl(),
				new EVVOVIK.ContactXtend.RPL.RPLPlugInControl(),
				new EVVOVIK.ContactXtend.EMV.EMVPlugInControl(),
				new EVVOVIK.ContactXtend.DNC.DNCPlugInControl(),
				new EVVOVIK.ContactXtend.BGL.BGLPlugInControl(),
				new EVVOVIK.ContactXtend.RSL.RSLPlugInControl(),
				new EVVOVIK.ContactXtend.ADD.ADDPlugInControl() };

			foreach (PlugInControl plugIn in _plugIns)
			{
				TabPage page = new TabPage(plugIn.Caption);
				page.AutoScroll = true;
				page.Controls.Add(plugIn);
				tabControlPlugIns.TabPages.Add(page);

				// The handlers are attached before the alerts already present are replayed, so an
				// alert added from here on is still placed.
				plugIn.AlertControls.Added += new EventHandler(AlertControls_Added);
				plugIn.AlertControls.Removed += new EventHandler(AlertControls_Removed);
				// A plug-in may add an alert while it is constructed.
				foreach (AlertControl alertControl in plugIn.AlertControls)
					AlertControls_Added(alertControl, EventArgs.Empty);
			}
			// Each reset of the watcher rebuilds the field list, so the list follows the values
			// the watcher now holds.
			SnippetWatcher.Host.ResetDone += new EventHandler(SnippetWatcher_ResetDone);
		}

		private void InitializeComponent()
		{
			this.tabControlPlugIns = new System.Windows.Forms.TabControl();
			this.listViewFields = new System.Windows.Forms.ListView();
			this.columnHeaderWindow = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderID = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderValue = new System.Windows.Forms.ColumnHeader();
			this.flowLayoutPanelAlerts = new System.Windows.Forms.FlowLayoutPanel();
			this.listBoxNotifications = new System.Windows.Forms.ListBox();
			this.SuspendLayout();
			// 
			// tabControlPlugIns
			// 
			this.tabControlPlugIns.Dock = System.Windows.Forms.DockStyle.Left;
			this.tabControlPlugIns.Multiline = true;
			this.tabControlPlugIns.Name = "tabControlPlugIns";
			this.tabControlPlugIns.Size = new System.Drawing.Size(250, 600);
			// 
			// listViewFields
			// 
			this.listViewFields.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.columnHeaderWindow,
				this.columnHeaderID,
				this.columnHeaderValue});
			this.listViewFields.Dock = System.Windows.Forms.DockStyle.Left;
			this.listViewFields.FullRowSelect = true;
			this.listViewFields.Name = "listViewFields";
			this.listViewFields.Size = new System.Drawing.Size(340, 600);
			this.listViewFields.View = System.Windows.Forms.View.Details;
			// 
			// columnHeaderWindow
			// 
			this.columnHeaderWindow.Text = "Window";
			this.columnHeaderWindow.Width = 80;
			// 
			// columnHeaderID
			// 
			this.columnHeaderID.Text = "Field";
			this.columnHeaderID.Width = 90;
			// 
			// columnHeaderValue
			// 
			this.columnHeaderValue.Text = "Value";
			this.columnHeaderValue.Width = 160;
			// 
			// flowLayoutPanelAlerts
			// 
			this.flowLayoutPanelAlerts.AutoScroll = true;
			this.flowLayoutPanelAlerts.Dock = System.Windows.Forms.DockStyle.Fill;
			this.flowLayoutPanelAlerts.Name = "flowLayoutPanelAlerts";
			// 
			// listBoxNotifications
			// 
			this.listBoxNotifications.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.listBoxNotifications.Name = "listBoxNotifications";
			this.listBoxNotifications.Size = new System.Drawing.Size(1000, 80);
			// 
			// HostForm
			// 
			this.ClientSize = new System.Drawing.Size(1580, 960);
			this.Controls.Add(this.flowLayoutPanelAlerts);
			this.Controls.Add(this.listViewFields);
			this.Controls.Add(this.tabControlPlugIns);
			this.Controls.Add(this.listBoxNotifications);
			this.Name = "HostForm";
			this.Text = "Example Host";
			this.Shown += new System.EventHandler(this.HostForm_Shown);
			this.ResumeLayout(false);
		}

		private void HostForm_Shown(object sender, EventArgs e)
		{
			if (_regWinFile == null)
				return;
			// Must come first: FillFields and the RegWinFound loop both read AppspaceDescriptors.
			// Windows form the outer loop, so with 2 windows and 7 plug-ins there are 14 calls,
			// every plug-in hearing of the first window before any hears of the second.
			PlugInControl.AppspaceDescriptors.Load(_regWinFile);
			FillFields();
			foreach (RegWinDescriptor regWin in PlugInControl.AppspaceDescriptors.RegWins)
				foreach (PlugInControl plugIn in _plugIns)
					plugIn.RegWinFound(regWin.Key);
		}

		private void FillFields()
		{
			// Cleared first so that a refill after a reset replaces the rows and doesn't add to
			// them.
			listViewFields.Items.Clear();
			foreach (RegWinDescriptor regWin in PlugInControl.AppspaceDescriptors.RegWins)
				foreach (SnippetDescriptor snippet in regWin.Snippets)
					listViewFields.Items.Add(new ListViewItem(new string[] { regWin.Title, snippet.ID, snippet.Value }));
		}

		private void SnippetWatcher_ResetDone(object sender, EventArgs e)
		{
			FillFields();
		}

		private void AlertControls_Added(object sender, EventArgs e)
		{
			// The sender is the alert control itself, both from the collection's events and from
			// the replay in the constructor.
			AlertControl alertControl = (AlertControl)sender;
			GroupBox groupBox = new GroupBox();
			groupBox.Text = alertControl.Caption;
			// The box is 12 wider and 24 taller than the alert, which sits at (6, 18): 6 of margin
			// at the sides and bottom and 18 at the top for the caption. A 200×100 alert gets a
			// 212×124 box.
			groupBox.Size = new Size(alertControl.Width + 12, alertControl.Height + 24);
			alertControl.Location = new Point(6, 18);
			groupBox.Controls.Add(alertControl);
			flowLayoutPanelAlerts.Controls.Add(groupBox);

			if (alertControl.Notification != null)
				listBoxNotifications.Items.Add(string.Format("{0}  ({1})", alertControl.Notification, alertControl.Caption));
			// Called only once the alert is inside its box and on the panel.
			alertControl.ShowAlert();
		}

		private void AlertControls_Removed(object sender, EventArgs e)
		{
			AlertControl alertControl = (AlertControl)sender;
			// The alert's parent is the group box made in AlertControls_Added, so the box leaves
			// the panel with the alert still inside it.
			flowLayoutPanelAlerts.Controls.Remove(alertControl.Parent);
		}
	}
}
