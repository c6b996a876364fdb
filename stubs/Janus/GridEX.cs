// Stand-in for the Janus GridEX control: a plain Windows Forms DataGridView, read-only with
// whole-row selection, whose columns come from the layout XML and whose rows are filled from
// the bound objects and the LoadingRow event.

using System;
using System.Collections;
using System.Collections.Generic;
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
		private GridEXLayout _designTimeLayout;
		private CellToolTip _cellToolTip;
		private bool _loading;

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
			if (string.IsNullOrEmpty(layoutString))
				return;

			XmlDocument document = new XmlDocument();
			document.LoadXml(layoutString);
			XmlNode columns = document.SelectSingleNode("/GridEXLayoutData/RootTable/Columns");
			if (columns == null)
				return;

			foreach (XmlNode node in columns.ChildNodes)
			{
				XmlElement element = node as XmlElement;
				if (element == null)
					continue;

				string key = ChildText(element, "Key") ?? element.GetAttribute("ID");
				DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
				column.Name = key;
				column.HeaderText = ChildText(element, "Caption") ?? key;
				int width;
				if (int.TryParse(ChildText(element, "Width"), out width) && width > 0)
				{
					column.Width = width;
					column.FillWeight = width;
				}
				Columns.Add(column);
			}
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
			foreach (DataGridViewColumn column in Columns)
				row.Cells.Add(column.Name, MemberValue(item, column.Name));

			if (LoadingRow != null)
				LoadingRow(this, new RowLoadEventArgs(row));

			object[] values = new object[Columns.Count];
			for (int i = 0; i < values.Length; i++)
				values[i] = row.Cells[Columns[i].Name].Value;
			Rows[Rows.Add(values)].Tag = row;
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
