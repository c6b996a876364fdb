// Stand-in for the Janus GridEX control: a plain Windows Forms DataGridView, read-only with
// whole-row selection, whose columns come from the layout XML (a column set shows its columns on
// lines within one grid column) and whose rows are filled from the bound objects and the
// LoadingRow event.

using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

namespace Janus.Windows.GridEX
{
	public enum CellToolTip
	{
		None,
		ColumnValue
	}

	public enum GridLines
	{
		Both,
		Vertical
	}

	public enum InheritableBoolean
	{
		Default,
		True,
		False
	}

	public enum ThemedArea
	{
		None
	}

	public enum VisualStyle
	{
		Office2003,
		Office2007
	}

	public enum ControlThemedAreas
	{
		None
	}

	public enum TextAlignment
	{
		Near
	}

	public delegate void RowLoadEventHandler(object sender, RowLoadEventArgs e);

	public class RowLoadEventArgs : EventArgs
	{
		public RowLoadEventArgs(GridEXRow row)
		{
			Row = row;
		}

		public GridEXRow Row { get; private set; }
	}

	/// <summary>
	/// LayoutString is the designer's XML. Its RootTable/Columns children name the columns:
	/// Key (or the ID attribute), Caption and Width.
	/// </summary>
	public class GridEXLayout
	{
		public string LayoutString { get; set; }
	}

	public class GridEXCell
	{
		public object Value { get; set; }
	}

	public class GridEXCellCollection
	{
		private readonly Dictionary<string, GridEXCell> _cells = new Dictionary<string, GridEXCell>();

		internal void Add(string key, object value)
		{
			GridEXCell cell = new GridEXCell();
			cell.Value = value;
			_cells[key] = cell;
		}

		public GridEXCell this[string key]
		{
			get
			{
				GridEXCell cell;
				if (!_cells.TryGetValue(key, out cell))
					throw new ArgumentException("The grid has no column '" + key + "'.", "key");
				return cell;
			}
		}
	}

	/// <summary>
	/// One row: DataRow is the bound object, Cells[key].Value the value shown in that column.
	/// </summary>
	public class GridEXRow
	{
		internal GridEXRow(object dataRow)
		{
			DataRow = dataRow;
			Cells = new GridEXCellCollection();
		}

		public object DataRow { get; private set; }
		public GridEXCellCollection Cells { get; private set; }
	}

	public class GridEX : DataGridView
	{
		/// <summary>
		/// A column set of the layout: its columns' widths, and for each layout column it shows,
		/// the line and the first column it takes and how many columns it spans.
		/// </summary>
		private class ColumnSet
		{
			public int[] Widths;
			public int Lines;
			public List<string[]> Entries = new List<string[]>();
			public List<int[]> Places = new List<int[]>();
		}

		private GridEXLayout _designTimeLayout;
		private CellToolTip _cellToolTip;
		private bool _loading;
		private int _lines = 1;
		private List<string> _keys = new List<string>();

		public GridEX()
		{
			AllowUserToAddRows = false;
			AllowUserToDeleteRows = false;
			AllowUserToResizeRows = false;
			ReadOnly = true;
			RowHeadersVisible = false;
			MultiSelect = false;
			SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			BackgroundColor = System.Drawing.SystemColors.Window;
			CellToolTip = CellToolTip.None;
		}

		/// <summary>
		/// Raised once for each bound object, before its row is shown.
		/// </summary>
		public event RowLoadEventHandler LoadingRow;

		public bool AlternatingColors { get; set; }
		public GridLines GridLines { get; set; }
		public bool GroupByBoxVisible { get; set; }
		public ThemedArea ThemedAreas { get; set; }
		public VisualStyle VisualStyle { get; set; }

		public DataGridViewCellStyle AlternatingRowFormatStyle
		{
			get { return AlternatingRowsDefaultCellStyle; }
		}

		public CellToolTip CellToolTip
		{
			get { return _cellToolTip; }
			set
			{
				_cellToolTip = value;
				ShowCellToolTips = (value == CellToolTip.ColumnValue);
			}
		}

		public bool ColumnAutoResize
		{
			get { return AutoSizeColumnsMode == DataGridViewAutoSizeColumnsMode.Fill; }
			set { AutoSizeColumnsMode = value ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None; }
		}

		public InheritableBoolean ColumnHeaders
		{
			get { return ColumnHeadersVisible ? InheritableBoolean.True : InheritableBoolean.False; }
			set { ColumnHeadersVisible = (value != InheritableBoolean.False); }
		}

		public GridEXLayout DesignTimeLayout
		{
			get
			{
				return _designTimeLayout;
			}
			set
			{
				_designTimeLayout = value;
				BuildColumns((value == null) ? null : value.LayoutString);
			}
		}

		private void BuildColumns(string layoutString)
		{
			Rows.Clear();
			Columns.Clear();
			_keys.Clear();
			_lines = 1;
			if (string.IsNullOrEmpty(layoutString))
				return;

			XmlDocument document = new XmlDocument();
			document.LoadXml(layoutString);
			XmlNode columns = document.SelectSingleNode("/GridEXLayoutData/RootTable/Columns");
			if (columns == null)
				return;

			List<string> captions = new List<string>();
			List<int> widths = new List<int>();
			foreach (XmlElement element in columns.ChildNodes.OfType<XmlElement>())
			{
				string key = ChildText(element, "Key") ?? element.GetAttribute("ID");
				int width;
				int.TryParse(ChildText(element, "Width"), out width);
				_keys.Add(key);
				captions.Add(ChildText(element, "Caption") ?? key);
				widths.Add(width);
			}

			XmlNode sets = document.SelectSingleNode("/GridEXLayoutData/RootTable/ColumnSets");
			if (ChildText(document.DocumentElement, "RootTable/CellLayoutMode") == "UseColumnSets" && sets != null)
			{
				foreach (XmlElement element in sets.ChildNodes.OfType<XmlElement>())
				{
					ColumnSet set = new ColumnSet();
					int count = int.Parse(ChildText(element, "EntriesCount"));
					for (int i = 0; i < count; i++)
					{
						int index = int.Parse(ChildText(element, "ColIndex" + i));
						set.Entries.Add(new string[] { _keys[index], captions[index] });
						set.Places.Add(new int[] { int.Parse(ChildText(element, "Row" + i)), int.Parse(ChildText(element, "Col" + i)), int.Parse(ChildText(element, "ColSpan" + i)) });
					}
					set.Lines = set.Places.Max(p => p[0]) + 1;
					set.Widths = new int[set.Places.Max(p => p[1] + p[2])];
					for (int i = 0; i < set.Widths.Length; i++)
						int.TryParse(ChildText(element, "ColumnWidth" + i), out set.Widths[i]);
					_lines = Math.Max(_lines, set.Lines);
					AddColumn("ColumnSet" + Columns.Count, "", Math.Max(1, set.Widths.Sum())).Tag = set;
				}
				return;
			}
			for (int i = 0; i < _keys.Count; i++)
				AddColumn(_keys[i], captions[i], widths[i]);
		}

		private DataGridViewColumn AddColumn(string name, string caption, int width)
		{
			DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
			column.Name = name;
			column.HeaderText = caption;
			if (width > 0)
			{
				column.Width = width;
				column.FillWeight = width;
			}
			Columns.Add(column);
			return column;
		}

		private static string ChildText(XmlElement element, string name)
		{
			XmlNode child = element.SelectSingleNode(name);
			return (child == null) ? null : child.InnerText;
		}

		/// <summary>
		/// Shows one row per object of dataSource (any IEnumerable; null clears the grid). Each
		/// cell starts from the object's property or field named like the column's key, then
		/// LoadingRow may set it. The first row, if any, ends up selected, and SelectionChanged is
		/// raised once.
		/// </summary>
		public void SetDataBinding(object dataSource, string dataMember)
		{
			_loading = true;
			try
			{
				Rows.Clear();
				if (_lines > 1)
				{
					RowTemplate.Height = _lines * (Font.Height + 4);
					ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
					ColumnHeadersHeight = RowTemplate.Height;
				}
				IEnumerable list = dataSource as IEnumerable;
				if (list != null)
				{
					foreach (object item in list)
						AddRow(item);
				}
				if (Rows.Count > 0)
					SelectRow(0);
			}
			finally
			{
				_loading = false;
			}
			OnSelectionChanged(EventArgs.Empty);
		}

		private void AddRow(object item)
		{
			GridEXRow row = new GridEXRow(item);
			foreach (string key in _keys)
				row.Cells.Add(key, MemberValue(item, key));

			if (LoadingRow != null)
				LoadingRow(this, new RowLoadEventArgs(row));

			// A column set's cell holds its values line by line (its tooltip); it is painted below.
			object[] values = new object[Columns.Count];
			for (int i = 0; i < values.Length; i++)
			{
				ColumnSet set = Columns[i].Tag as ColumnSet;
				values[i] = (set == null) ? row.Cells[Columns[i].Name].Value
					: string.Join("\n", set.Entries.Select(entry => Convert.ToString(row.Cells[entry[0]].Value)).ToArray());
			}
			Rows[Rows.Add(values)].Tag = row;
		}

		/// <summary>
		/// Paints a column set's cell, or its header, with each of its columns' values (captions)
		/// in the place the layout gives it.
		/// </summary>
		protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e)
		{
			base.OnCellPainting(e);
			ColumnSet set = (e.ColumnIndex < 0) ? null : Columns[e.ColumnIndex].Tag as ColumnSet;
			if (set == null || e.Handled)
				return;

			e.Paint(e.ClipBounds, DataGridViewPaintParts.All & ~DataGridViewPaintParts.ContentForeground);
			GridEXRow row = (e.RowIndex < 0) ? null : Rows[e.RowIndex].Tag as GridEXRow;
			bool selected = (e.State & DataGridViewElementStates.Selected) != 0;
			Color color = selected ? e.CellStyle.SelectionForeColor : e.CellStyle.ForeColor;
			Rectangle bounds = e.CellBounds;
			int total = Math.Max(1, set.Widths.Sum());
			int lineHeight = bounds.Height / set.Lines;
			for (int i = 0; i < set.Entries.Count; i++)
			{
				int[] place = set.Places[i];
				int left = bounds.Left + bounds.Width * set.Widths.Take(place[1]).Sum() / total;
				int right = bounds.Left + bounds.Width * set.Widths.Take(place[1] + place[2]).Sum() / total;
				object text = (row == null) ? set.Entries[i][1] : row.Cells[set.Entries[i][0]].Value;
				TextRenderer.DrawText(e.Graphics, Convert.ToString(text), e.CellStyle.Font,
					new Rectangle(left + 2, bounds.Top + place[0] * lineHeight, right - left - 4, lineHeight), color,
					TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
			}
			e.Handled = true;
		}

		private static object MemberValue(object item, string name)
		{
			if (item == null)
				return null;

			PropertyInfo property = item.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
			if (property != null && property.CanRead && property.GetIndexParameters().Length == 0)
				return property.GetValue(item, null);

			FieldInfo field = item.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance);
			return (field == null) ? null : field.GetValue(item);
		}

		/// <summary>
		/// The selected row, or null when no row is selected.
		/// </summary>
		public GridEXRow GetRow()
		{
			foreach (DataGridViewRow row in Rows)
			{
				if (row.Selected)
					return row.Tag as GridEXRow;
			}
			return null;
		}

		/// <summary>
		/// Selects the row at index (0-based, in bound order) and makes it current, as a click on
		/// it does; -1 clears the selection. Raises SelectionChanged.
		/// </summary>
		public void SelectRow(int index)
		{
			if (index < 0)
			{
				ClearSelection();
				return;
			}
			CurrentCell = Rows[index].Cells[0];
			if (!Rows[index].Selected)
				Rows[index].Selected = true;
		}

		/// <summary>
		/// Raises DoubleClick, as a double click on the grid does.
		/// </summary>
		public void PerformDoubleClick()
		{
			OnDoubleClick(EventArgs.Empty);
		}

		protected override void OnSelectionChanged(EventArgs e)
		{
			if (!_loading)
				base.OnSelectionChanged(e);
		}
	}
}
