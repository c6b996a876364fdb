// Stand-in for the Janus UI enums and the Janus UIStatusBar control: a plain Windows Forms
// StatusBar whose panels are found by their Key.

using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.UI
{
	public enum VisualStyle
	{
		Office2003,
		VS2005,
		TextOnly
	}

	public enum InheritableBoolean
	{
		Default,
		True,
		False
	}
}

namespace Janus.Windows.UI.Dock
{
	public enum PanelVisualStyle
	{
		Office2003
	}
}

namespace Janus.Windows.UI.StatusBar
{
	/// <summary>
	/// Panels is the StatusBar's own collection: Panels[int], and Panels[key] finds the panel
	/// whose Key is key.
	/// </summary>
	public class UIStatusBar : System.Windows.Forms.StatusBar
	{
		public UIStatusBar()
		{
			ShowPanels = true;
			SizingGrip = false;
		}

		public Color PanelsBorderColor { get; set; }
		public bool UseThemes { get; set; }
		public VisualStyle VisualStyle { get; set; }
	}

	public class UIStatusBarPanel : StatusBarPanel
	{
		/// <summary>
		/// The key the status bar's Panels[key] looks the panel up by (kept as the panel's Name).
		/// </summary>
		public string Key
		{
			get { return Name; }
			set { Name = value; }
		}

		public Color BorderColor { get; set; }
		public bool DrawBorder { get; set; }
		public int ProgressBarValue { get; set; }
	}
}
