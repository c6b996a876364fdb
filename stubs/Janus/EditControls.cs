// Stand-in for the Janus edit controls (UIButton, UICheckBox, UIGroupBox, UIComboBox): plain
// Windows Forms controls with the members the plug-ins use. Look-only properties do nothing.

using System;
using System.ComponentModel;
using System.Windows.Forms;
using Janus.Windows.UI;

namespace Janus.Windows.EditControls
{
	public enum ComboStyle
	{
		Combo,
		DropDownList
	}

	public class UIButton : Button
	{
		public bool HighlightActiveButton { get; set; }
		public bool ShowFocusRectangle { get; set; }
		public bool UseThemes { get; set; }
		public VisualStyle VisualStyle { get; set; }
	}

	public class UICheckBox : CheckBox
	{
		public bool ShowFocusRectangle { get; set; }
		public bool UseThemes { get; set; }
		public VisualStyle VisualStyle { get; set; }
	}

	public class UIGroupBox : GroupBox, ISupportInitialize
	{
		public bool UseThemes { get; set; }
		public Janus.Windows.UI.Dock.PanelVisualStyle VisualStyle { get; set; }

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}
	}

	/// <summary>
	/// An item with a caption (Text, shown in the list) and a value (Value, what SelectedValue
	/// returns when the item is selected).
	/// </summary>
	public class UIComboBoxItem
	{
		public string Text { get; set; }
		public object Value { get; set; }

		public override string ToString()
		{
			return Text ?? string.Empty;
		}
	}

	/// <summary>
	/// A ComboBox whose Items are strings or UIComboBoxItems. SelectedValue is the selected
	/// string itself, or the Value of the selected UIComboBoxItem, or null when nothing is
	/// selected. Setting it selects the first item with that value, or none.
	/// </summary>
	public class UIComboBox : ComboBox
	{
		private ComboStyle _comboStyle;

		public UIComboBox()
		{
			ComboStyle = ComboStyle.Combo;
		}

		/// <summary>
		/// Raised whenever the selected item changes, including changes made in code.
		/// </summary>
		public new event EventHandler SelectedValueChanged;

		public ComboStyle ComboStyle
		{
			get { return _comboStyle; }
			set
			{
				_comboStyle = value;
				DropDownStyle = (value == ComboStyle.DropDownList) ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown;
			}
		}

		public bool UseThemes { get; set; }
		public VisualStyle VisualStyle { get; set; }

		public new object SelectedValue
		{
			get
			{
				return ValueOf(SelectedItem);
			}
			set
			{
				int index = -1;
				for (int i = 0; i < Items.Count && index < 0; i++)
				{
					if (object.Equals(ValueOf(Items[i]), value))
						index = i;
				}
				SelectedIndex = index;
			}
		}

		private static object ValueOf(object item)
		{
			UIComboBoxItem comboItem = item as UIComboBoxItem;
			return (comboItem == null) ? item : comboItem.Value;
		}

		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			base.OnSelectedIndexChanged(e);
			if (SelectedValueChanged != null)
				SelectedValueChanged(this, EventArgs.Empty);
		}
	}
}
