// Stand-in for the host SDK's requestor control: an alert's inputs (edited in plain boxes),
// the Lookup link, and its outputs with their source and the options menu.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RatchetSoft.Extension
{
	public class RequestorControl : UserControl
	{
		private const int ROWHEIGHT = 22;

		private AlertControl _alertControl;
		private RequestorParameterCollection _inputParameters;
		private RequestorParameterCollection _outputParameters;
		private Janus.Windows.UI.CommandBars.UIContextMenu _outputContextMenu;
		private bool _link;
		private bool _showRequestHilight;
		private bool _showResponseHilight;

		private System.Windows.Forms.Panel panelTop;
		private System.Windows.Forms.LinkLabel linkLabelLookup;
		private System.Windows.Forms.Label labelWorking;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage tabPageInput;
		private System.Windows.Forms.TabPage tabPageOutput;
		private System.Windows.Forms.Panel panelOutputBottom;
		private System.Windows.Forms.Label labelOutputSource;
		private System.Windows.Forms.LinkLabel linkLabelOutputOption;

		public event EventHandler LookupRequested;

		public RequestorControl()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.panelTop = new System.Windows.Forms.Panel();
			this.linkLabelLookup = new System.Windows.Forms.LinkLabel();
			this.labelWorking = new System.Windows.Forms.Label();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tabPageInput = new System.Windows.Forms.TabPage();
			this.tabPageOutput = new System.Windows.Forms.TabPage();
			this.panelOutputBottom = new System.Windows.Forms.Panel();
			this.labelOutputSource = new System.Windows.Forms.Label();
			this.linkLabelOutputOption = new System.Windows.Forms.LinkLabel();
			this.panelTop.SuspendLayout();
			this.tabControl.SuspendLayout();
			this.panelOutputBottom.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelTop
			// 
			this.panelTop.Controls.Add(this.labelWorking);
			this.panelTop.Controls.Add(this.linkLabelLookup);
			this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelTop.Name = "panelTop";
			this.panelTop.Size = new System.Drawing.Size(216, 18);
			// 
			// linkLabelLookup
			// 
			this.linkLabelLookup.Location = new System.Drawing.Point(0, 2);
			this.linkLabelLookup.Name = "linkLabelLookup";
			this.linkLabelLookup.Size = new System.Drawing.Size(80, 16);
			this.linkLabelLookup.Text = "Lookup";
			this.linkLabelLookup.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelLookup_LinkClicked);
			// 
			// labelWorking
			// 
			this.labelWorking.Location = new System.Drawing.Point(84, 2);
			this.labelWorking.Name = "labelWorking";
			this.labelWorking.Size = new System.Drawing.Size(120, 16);
			this.labelWorking.Text = "Working...";
			this.labelWorking.Visible = false;
			// 
			// tabControl
			// 
			this.tabControl.Controls.Add(this.tabPageInput);
			this.tabControl.Controls.Add(this.tabPageOutput);
			this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl.Name = "tabControl";
			// 
			// tabPageInput
			// 
			this.tabPageInput.AutoScroll = true;
			this.tabPageInput.Name = "tabPageInput";
			this.tabPageInput.Text = "Input";
			// 
			// tabPageOutput
			// 
			this.tabPageOutput.AutoScroll = true;
			this.tabPageOutput.Name = "tabPageOutput";
			this.tabPageOutput.Text = "Output";
			// 
			// panelOutputBottom
			// 
			this.panelOutputBottom.Controls.Add(this.linkLabelOutputOption);
			this.panelOutputBottom.Controls.Add(this.labelOutputSource);
			this.panelOutputBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelOutputBottom.Name = "panelOutputBottom";
			this.panelOutputBottom.Size = new System.Drawing.Size(216, 18);
			// 
			// labelOutputSource
			// 
			this.labelOutputSource.Location = new System.Drawing.Point(0, 2);
			this.labelOutputSource.Name = "labelOutputSource";
			this.labelOutputSource.Size = new System.Drawing.Size(130, 16);
			// 
			// linkLabelOutputOption
			// 
			this.linkLabelOutputOption.Location = new System.Drawing.Point(134, 2);
			this.linkLabelOutputOption.Name = "linkLabelOutputOption";
			this.linkLabelOutputOption.Size = new System.Drawing.Size(70, 16);
			this.linkLabelOutputOption.Visible = false;
			this.linkLabelOutputOption.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelOutputOption_LinkClicked);
			// 
			// RequestorControl
			// 
			this.Controls.Add(this.tabControl);
			this.Controls.Add(this.panelOutputBottom);
			this.Controls.Add(this.panelTop);
			this.Name = "RequestorControl";
			this.Size = new System.Drawing.Size(216, 204);
			this.panelTop.ResumeLayout(false);
			this.tabControl.ResumeLayout(false);
			this.panelOutputBottom.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		public AlertControl AlertControl
		{
			get { return _alertControl; }
			set { _alertControl = value; }
		}

		/// <summary>
		/// With Link on, an input tied to a window field starts from the field's text.
		/// </summary>
		public bool Link
		{
			get { return _link; }
			set
			{
				_link = value;
				if (_link && _inputParameters != null)
					FillInputs();
			}
		}

		public string LookupText
		{
			get { return linkLabelLookup.Text; }
			set { linkLabelLookup.Text = value; }
		}

		public string OutputOptionLinkText
		{
			get { return linkLabelOutputOption.Text; }
			set { linkLabelOutputOption.Text = value; }
		}

		public Janus.Windows.UI.CommandBars.UIContextMenu OutputContextMenu
		{
			get { return _outputContextMenu; }
			set
			{
				_outputContextMenu = value;
				linkLabelOutputOption.Visible = value != null;
			}
		}

		public string OutputSource
		{
			get { return labelOutputSource.Text; }
			set { labelOutputSource.Text = value; }
		}

		public bool ShowRequestHilight
		{
			get { return _showRequestHilight; }
			set { _showRequestHilight = value; }
		}

		public bool ShowResponseHilight
		{
			get { return _showResponseHilight; }
			set { _showResponseHilight = value; }
		}

		public RequestorParameterCollection InputParameters
		{
			get { return _inputParameters; }
			set
			{
				_inputParameters = value;
				if (_inputParameters != null)
					FillInputs();
			}
		}

		public RequestorParameterCollection OutputParameters
		{
			get { return _outputParameters; }
			set
			{
				_outputParameters = value;
				FillOutputs();
			}
		}

		/// <summary>
		/// Every required input has a value.
		/// </summary>
		public bool CanLookup()
		{
			if (_inputParameters == null)
				return false;
			foreach (RequestorParameter parameter in _inputParameters)
				if (parameter.Required && !parameter.HasValue)
					return false;
			return true;
		}

		public void ShowWorkingMessage()
		{
			SetWorking(true);
		}

		public void HideWorkingMessage()
		{
			SetWorking(false);
		}

		private delegate void SetWorkingDelegate(bool working);

		private void SetWorking(bool working)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new SetWorkingDelegate(SetWorking), new object[] { working });
				return;
			}
			labelWorking.Visible = working;
		}

		public void HideOutputTab()
		{
			tabControl.TabPages.Remove(tabPageOutput);
		}

		/// <summary>
		/// Clicks the Lookup link: raises LookupRequested while every required input has a value.
		/// </summary>
		public void PerformLookup()
		{
			if (CanLookup() && LookupRequested != null)
				LookupRequested(this, EventArgs.Empty);
		}

		private void linkLabelLookup_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			PerformLookup();
		}

		private void linkLabelOutputOption_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (_outputContextMenu != null)
				_outputContextMenu.Show(linkLabelOutputOption, new Point(0, linkLabelOutputOption.Height));
		}

		private void FillInputs()
		{
			tabPageInput.Controls.Clear();
			int y = 2;
			foreach (RequestorParameter parameter in _inputParameters)
			{
				if (_link)
					parameter.ReadSnippet();
				Control editor = CreateEditor(parameter);
				AddRow(tabPageInput, parameter.Caption, editor, y);
				y += ROWHEIGHT;
			}
		}

		private Control CreateEditor(RequestorParameter parameter)
		{
			if (parameter is RequestorParameterBool)
			{
				CheckBox checkBox = new CheckBox();
				checkBox.Checked = parameter.Value is bool && (bool)parameter.Value;
				checkBox.CheckedChanged += delegate { parameter.Value = checkBox.Checked; };
				return checkBox;
			}
			if (parameter is RequestorParameterEnum)
			{
				ComboBox comboBox = new ComboBox();
				comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
				Type enumType = ((RequestorParameterEnum)parameter).EnumType;
				comboBox.Items.AddRange(Enum.GetNames(enumType));
				if (parameter.Value != null)
					comboBox.SelectedItem = parameter.Value.ToString();
				comboBox.SelectedIndexChanged += delegate { parameter.Value = Enum.Parse(enumType, (string)comboBox.SelectedItem); };
				return comboBox;
			}
			TextBox textBox = new TextBox();
			textBox.Text = (string)parameter.Value;
			textBox.TextChanged += delegate { parameter.Value = textBox.Text; };
			return textBox;
		}

		private delegate void FillOutputsDelegate();

		private void FillOutputs()
		{
			if (InvokeRequired)
			{
				Invoke(new FillOutputsDelegate(FillOutputs));
				return;
			}
			tabPageOutput.Controls.Clear();
			labelWorking.Visible = false;
			if (_outputParameters == null)
				return;
			int y = 2;
			foreach (RequestorParameter parameter in _outputParameters)
			{
				Label value = new Label();
				value.Text = parameter.Value == null ? "" : parameter.Value.ToString();
				if (parameter.Color != Color.Empty)
					value.ForeColor = parameter.Color;
				AddRow(tabPageOutput, parameter.Caption, value, y);
				// A long value wraps onto the lines below it.
				value.Height = Math.Max(20, TextRenderer.MeasureText(value.Text, value.Font, new Size(value.Width, 0), TextFormatFlags.WordBreak).Height);
				y += value.Height + 2;
			}
			if (tabControl.TabPages.Contains(tabPageOutput))
				tabControl.SelectedTab = tabPageOutput;
		}

		private void AddRow(Control page, string caption, Control editor, int y)
		{
			Label label = new Label();
			label.Text = caption + ":";
			label.Location = new Point(2, y + 3);
			label.Size = new Size(74, 16);
			editor.Location = new Point(78, y);
			editor.Size = new Size(110, 20);
			editor.Name = caption;
			page.Controls.Add(label);
			page.Controls.Add(editor);
		}
	}
}
