// Stand-in for the Infragistics UltraGrid: shows a DataTable (or a DataSet's first table) in a
// DataGridView, raises InitializeLayout on each binding and keeps unbound tick-box columns.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Infragistics.Shared;

namespace Infragistics.Win.UltraWinGrid
{
	public enum Activation { AllowEdit, ActivateOnly, NoEdit, Disabled }

	public enum AllowAddNew { Default, No, Yes }

	public enum RowSizing { Default, Fixed, Free }

	public enum CellClickAction { Default, Edit, RowSelect, CellSelect }

	public delegate void InitializeLayoutEventHandler(object sender, InitializeLayoutEventArgs e);

	public class InitializeLayoutEventArgs : EventArgs
	{
		private UltraGridLayout layout;

		public InitializeLayoutEventArgs(UltraGridLayout layout)
		{
			this.layout = layout;
		}

		public UltraGridLayout Layout
		{
			get { return layout; }
		}
	}

	/// <summary>
	/// This stub only stores these settings, and ShowRows reads none of them, so borders, the
	/// alternate row appearance, row selectors, click action and add/delete options have no effect.
	/// Infragistics applies them to the grid.
	/// </summary>
	public class UltraGridOverride
	{
		public UIElementBorderStyle BorderStyleRow;
		public UIElementBorderStyle BorderStyleCell;
		public UIElementBorderStyle BorderStyleRowSelector;
		public Appearance RowAlternateAppearance = new Appearance();
		public AllowAddNew AllowAddNew;
		public DefaultableBoolean AllowDelete;
		public RowSizing RowSizing;
		public DefaultableBoolean RowSelectors;
		public CellClickAction CellClickAction;
	}

	public class UltraGridLayout
	{
		public bool AutoFitColumns;
		public UltraGridOverride Override = new UltraGridOverride();
		/// <summary>
		/// Never read in this stub, so the layout's appearance does not change how the grid looks,
		/// unlike Infragistics.
		/// </summary>
		public Appearance Appearance = new Appearance();
		internal List<UltraGridBand> bands = new List<UltraGridBand>();

		public UltraGridBand[] Bands
		{
			get { return bands.ToArray(); }
		}
	}

	public class HeaderBase
	{
		public string Caption = "";
	}

	public class UltraGridColumn : KeyedItem
	{
		public HeaderBase Header = new HeaderBase();
		public int Width = 100;
		public bool Hidden;
		public string Format;
		public Activation CellActivation = Activation.AllowEdit;
		public Type DataType = typeof(string);
		public object DefaultCellValue;
		/// <summary>
		/// Never read by ShowRows or ShowCell, so cell appearance has no visible effect in this
		/// stub, unlike Infragistics.
		/// </summary>
		public Appearance CellAppearance = new Appearance();
		internal bool bound;

		internal UltraGridColumn(string key, bool bound) : base(key)
		{
			this.bound = bound;
			Header.Caption = key;
		}
	}

	public class ColumnsCollection : IEnumerable
	{
		private List<UltraGridColumn> list = new List<UltraGridColumn>();
		private UltraGridBand band;

		internal ColumnsCollection(UltraGridBand band)
		{
			this.band = band;
		}

		public UltraGridBand Band
		{
			get { return band; }
		}

		public int Count
		{
			get { return list.Count; }
		}

		public UltraGridColumn this[int index]
		{
			get { return list[index]; }
		}

		public UltraGridColumn this[string key]
		{
			get
			{
				int i = IndexOf(key);
				if (i < 0)
					throw new ArgumentException("Key not found: " + key);
				return list[i];
			}
		}

		internal int IndexOf(string key)
		{
			return list.FindIndex(c => String.Equals(c.Key, key, StringComparison.OrdinalIgnoreCase));
		}

		internal void Add(UltraGridColumn column)
		{
			list.Add(column);
		}

		public bool Exists(string key)
		{
			return IndexOf(key) >= 0;
		}

		public bool Contains(string key)
		{
			return Exists(key);
		}

		public UltraGridColumn Insert(int index, string key)
		{
			UltraGridColumn column = new UltraGridColumn(key, false);
			list.Insert(index, column);
			return column;
		}

		public void ClearUnbound()
		{
			list.RemoveAll(c => !c.bound);
		}

		public IEnumerator GetEnumerator()
		{
			return list.GetEnumerator();
		}
	}

	public class UltraGridGroup : KeyedItem
	{
		public HeaderBase Header = new HeaderBase();
		public List<UltraGridColumn> Columns = new List<UltraGridColumn>();

		internal UltraGridGroup(string key) : base(key)
		{
		}
	}

	public class GroupsCollection
	{
		private List<UltraGridGroup> list = new List<UltraGridGroup>();

		public UltraGridGroup this[string key]
		{
			get { return list.Find(g => String.Equals(g.Key, key, StringComparison.OrdinalIgnoreCase)); }
		}

		public UltraGridGroup Add(string key)
		{
			UltraGridGroup group = new UltraGridGroup(key);
			list.Add(group);
			return group;
		}

		public void Clear()
		{
			list.Clear();
		}
	}

	public class UltraGridBand
	{
		public ColumnsCollection Columns;
		public GroupsCollection Groups = new GroupsCollection();

		internal UltraGridBand()
		{
			Columns = new ColumnsCollection(this);
		}
	}

	public class UltraGridCell
	{
		private UltraGridRow row;
		private UltraGridColumn column;

		internal UltraGridCell(UltraGridRow row, UltraGridColumn column)
		{
			this.row = row;
			this.column = column;
		}

		public object Value
		{
			get
			{
				if (column.bound)
					return row.dataRow[column.Key];
				object value;
				return row.unbound.TryGetValue(column.Key, out value) ? value : column.DefaultCellValue;
			}
			set
			{
				if (column.bound)
					row.dataRow[column.Key] = value ?? DBNull.Value;
				else
					row.unbound[column.Key] = value;
				row.grid.ShowCell(row, column);
			}
		}

		public string Text
		{
			get
			{
				object value = Value;
				if (value is DateTime && column.Format != null)
					return ((DateTime)value).ToString(column.Format);
				return value == null ? "" : value.ToString();
			}
		}
	}

	public class CellsCollection
	{
		private UltraGridRow row;

		internal CellsCollection(UltraGridRow row)
		{
			this.row = row;
		}

		public UltraGridCell this[string key]
		{
			get { return new UltraGridCell(row, row.grid.band.Columns[key]); }
		}

		public UltraGridCell this[int index]
		{
			get { return new UltraGridCell(row, row.grid.band.Columns[index]); }
		}

		public bool Exists(string key)
		{
			return row.grid.band.Columns.Exists(key);
		}
	}

	public class UltraGridRow
	{
		internal UltraGridBase grid;
		internal DataRow dataRow;
		internal Dictionary<string, object> unbound = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

		internal UltraGridRow(UltraGridBase grid, DataRow dataRow)
		{
			this.grid = grid;
			this.dataRow = dataRow;
		}

		public CellsCollection Cells
		{
			get { return new CellsCollection(this); }
		}
	}

	public class SelectedRowsCollection
	{
		private UltraGridBase grid;

		internal SelectedRowsCollection(UltraGridBase grid)
		{
			this.grid = grid;
		}

		private List<UltraGridRow> Rows()
		{
			List<UltraGridRow> rows = new List<UltraGridRow>();
			foreach (DataGridViewRow viewRow in grid.view.SelectedRows)
				rows.Add(grid.rows[viewRow.Index]);
			return rows;
		}

		public int Count
		{
			get { return Rows().Count; }
		}

		public UltraGridRow this[int index]
		{
			get { return Rows()[index]; }
		}
	}

	public class Selected
	{
		public SelectedRowsCollection Rows;

		internal Selected(UltraGridBase grid)
		{
			Rows = new SelectedRowsCollection(grid);
		}
	}

	public class UltraGridBase : Control
	{
		internal DataGridView view = new DataGridView();
		internal UltraGridBand band = new UltraGridBand();
		internal List<UltraGridRow> rows = new List<UltraGridRow>();
		private List<UltraGridColumn> shown = new List<UltraGridColumn>();
		private UltraGridLayout layout = new UltraGridLayout();
		private object dataSource;
		private Selected selected;
		private bool showing;
		private bool userSelected;

		public event InitializeLayoutEventHandler InitializeLayout;

		public UltraGridBase()
		{
			selected = new Selected(this);
			layout.bands.Add(band);
			view.Dock = DockStyle.Fill;
			view.AllowUserToAddRows = false;
			view.AllowUserToDeleteRows = false;
			view.RowHeadersVisible = false;
			view.MultiSelect = false;
			view.TabStop = false;
			view.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			view.CellBeginEdit += new DataGridViewCellCancelEventHandler(view_CellBeginEdit);
			view.CurrentCellDirtyStateChanged += new EventHandler(view_CurrentCellDirtyStateChanged);
			view.CellValueChanged += new DataGridViewCellEventHandler(view_CellValueChanged);
			view.VisibleChanged += new EventHandler(view_VisibleChanged);
			view.CellMouseDown += delegate { userSelected = true; };
			Controls.Add(view);
		}

		public object DataSource
		{
			get { return dataSource; }
			set
			{
				dataSource = value;
				DataBind();
			}
		}

		public UltraGridLayout DisplayLayout
		{
			get { return layout; }
		}

		public UltraGridRow[] Rows
		{
			get { return rows.ToArray(); }
		}

		public Selected Selected
		{
			get { return selected; }
		}

		/// <summary>
		/// Builds the band's columns and the rows from the bound table, lets the form lay them out
		/// and shows them.
		/// </summary>
		public void DataBind()
		{
			DataTable table = dataSource as DataTable;
			// A DataSet binds only its first table in this stub, and its relations give no child
			// bands. Infragistics shows related tables as child bands.
			if (dataSource is DataSet && ((DataSet)dataSource).Tables.Count > 0)
				table = ((DataSet)dataSource).Tables[0];

			layout.bands.Clear();
			band = new UltraGridBand();
			layout.bands.Add(band);
			rows.Clear();
			if (table != null)
			{
				foreach (DataColumn dataColumn in table.Columns)
				{
					UltraGridColumn column = new UltraGridColumn(dataColumn.ColumnName, true);
					column.DataType = dataColumn.DataType;
					band.Columns.Add(column);
				}
				foreach (DataRow dataRow in table.Rows)
				{
					if (dataRow.RowState != DataRowState.Deleted)
						rows.Add(new UltraGridRow(this, dataRow));
				}
			}
			if (InitializeLayout != null)
				InitializeLayout(this, new InitializeLayoutEventArgs(layout));
			ShowRows();
		}

		private void ShowRows()
		{
			showing = true;
			view.Rows.Clear();
			view.Columns.Clear();
			shown.Clear();
			view.AutoSizeColumnsMode = layout.AutoFitColumns ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None;
			foreach (UltraGridColumn column in band.Columns)
			{
				if (column.Hidden)
					continue;
				DataGridViewColumn viewColumn;
				if (column.DataType == typeof(bool))
					viewColumn = new DataGridViewCheckBoxColumn();
				else
					viewColumn = new DataGridViewTextBoxColumn();
				viewColumn.HeaderText = column.Header.Caption;
				viewColumn.Width = column.Width;
				viewColumn.FillWeight = column.Width;
				viewColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
				viewColumn.DefaultCellStyle.Format = column.Format;
				view.Columns.Add(viewColumn);
				shown.Add(column);
			}
			foreach (UltraGridRow row in rows)
			{
				object[] values = new object[shown.Count];
				for (int i = 0; i < shown.Count; i++)
					values[i] = new UltraGridCell(row, shown[i]).Value;
				view.Rows.Add(values);
			}
			view.ClearSelection();
			userSelected = false;
			showing = false;
		}

		internal void ShowCell(UltraGridRow row, UltraGridColumn column)
		{
			int r = rows.IndexOf(row);
			int c = shown.IndexOf(column);
			if (r >= 0 && c >= 0 && r < view.Rows.Count)
			{
				showing = true;
				view.Rows[r].Cells[c].Value = new UltraGridCell(row, column).Value;
				showing = false;
			}
		}

		/// <summary>
		/// The view makes its first row current when it is shown; no row is selected until the user
		/// selects one.
		/// </summary>
		private void view_VisibleChanged(object sender, EventArgs e)
		{
			if (view.Visible && view.SelectedRows.Count > 0 && !userSelected)
			{
				view.CurrentCell = null;
				view.ClearSelection();
			}
		}

		private void view_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
		{
			e.Cancel = shown[e.ColumnIndex].CellActivation != Activation.AllowEdit;
		}

		private void view_CurrentCellDirtyStateChanged(object sender, EventArgs e)
		{
			if (view.IsCurrentCellDirty)
				view.CommitEdit(DataGridViewDataErrorContexts.Commit);
		}

		private void view_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if (showing || e.RowIndex < 0 || e.RowIndex >= rows.Count)
				return;
			UltraGridRow row = rows[e.RowIndex];
			UltraGridColumn column = shown[e.ColumnIndex];
			object value = view.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
			if (column.bound)
				row.dataRow[column.Key] = value ?? DBNull.Value;
			else
				row.unbound[column.Key] = value;
		}
	}

	public class UltraGrid : UltraGridBase
	{
	}
}
