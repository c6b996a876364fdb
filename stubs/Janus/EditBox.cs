// Stand-in for the Janus EditBox control: a plain Windows Forms TextBox. The designer's
// look-only properties do nothing.

using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.GridEX.EditControls
{
	public class EditBox : TextBox
	{
		public Size AutoScrollMargin { get; set; }
		public Size AutoScrollMinSize { get; set; }
		public ControlThemedAreas ControlThemedAreas { get; set; }
		public TextAlignment TextAlignment { get; set; }
		public VisualStyle VisualStyle { get; set; }
	}
}
