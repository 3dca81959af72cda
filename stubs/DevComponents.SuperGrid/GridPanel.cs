// Stand-in for DevComponents DotNetBar SuperGrid's GridPanel and its collections (not served).
// The panel keeps its columns, its virtual row count and the virtual rows loaded so far, and
// mirrors them on the SuperGridControl's DataGridView. A DataTable set as DataSource gives new
// virtual rows their first values (by column name); the program's LoadVirtualRow handler does the rest.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Windows.Forms;

namespace DevComponents.DotNetBar.SuperGrid
{
    public class GridPanel
    {
        internal readonly SuperGridControl Grid;
        private int _virtualRowCount;
        private bool _enableFiltering;

        internal GridPanel(SuperGridControl grid)
        {
            Grid = grid;
            Columns = new GridColumnCollection(this);
            Rows = new GridItemsCollection();
            VirtualRows = new GridVirtualRowCollection(this);
            Filter = new GridFilter(this);
        }

        public GridColumnCollection Columns { get; }

        public GridItemsCollection Rows { get; }

        public GridVirtualRowCollection VirtualRows { get; }

        public List<GridColumn> SortColumns { get; } = new List<GridColumn>();

        public GridFilter Filter { get; }

        public bool VirtualMode { get; set; }

        public object DataSource { get; set; }

        public bool EnableColumnFiltering { get; set; }

        public bool EnableFiltering
        {
            get { return _enableFiltering; }
            set { _enableFiltering = value; Grid.RebuildFilterRow(); }
        }

        public bool ShowRowGridIndex
        {
            get { return Grid.View.RowHeadersVisible; }
            set { Grid.RunOnUi(() => Grid.View.RowHeadersVisible = value); }
        }

        /// <summary>The number of rows the grid asks for through LoadVirtualRow; setting it drops
        /// the rows loaded so far.</summary>
        public int VirtualRowCount
        {
            get { return _virtualRowCount; }
            set
            {
                _virtualRowCount = value;
                VirtualRows.Clear();
                ApplyRowCount();
            }
        }

        public GridRow FirstSelectableRow
        {
            get { return VirtualMode && _virtualRowCount > 0 ? VirtualRows[0] : null; }
        }

        public GridRow ActiveRow
        {
            get
            {
                DataGridViewCell cell = Grid.View.CurrentCell;
                return cell != null && VirtualMode && cell.RowIndex < _virtualRowCount ? VirtualRows[cell.RowIndex] : null;
            }
        }

        /// <summary>Removes all rows and columns.</summary>
        public void ClearAll()
        {
            Rows.Clear();
            Columns.Clear();
            VirtualRowCount = 0;
        }

        internal void ApplyRowCount()
        {
            // A DataGridView takes rows only once it has columns.
            Grid.RunOnUi(() => Grid.View.RowCount = Grid.View.ColumnCount > 0 ? _virtualRowCount : 0);
        }
    }

    public class GridFilter
    {
        private readonly GridPanel _panel;
        private bool _visible;

        internal GridFilter(GridPanel panel)
        {
            _panel = panel;
        }

        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; _panel.Grid.RebuildFilterRow(); }
        }
    }

    public class FilterPanel
    {
        internal FilterPanel(GridColumn column)
        {
            GridColumn = column;
        }

        public GridColumn GridColumn { get; }
    }

    public class GridColumnCollection : Collection<GridColumn>
    {
        private readonly GridPanel _panel;

        internal GridColumnCollection(GridPanel panel)
        {
            _panel = panel;
        }

        /// <summary>The column with this name, or null.</summary>
        public GridColumn this[string name]
        {
            get
            {
                foreach (GridColumn column in this)
                    if (column.Name == name)
                        return column;
                return null;
            }
        }

        protected override void InsertItem(int index, GridColumn item)
        {
            base.InsertItem(index, item);
            _panel.Grid.RunOnUi(() =>
            {
                item.ViewColumn = item.CreateViewColumn();
                _panel.Grid.View.Columns.Insert(index, item.ViewColumn);
            });
            _panel.VirtualRows.Clear();
            _panel.ApplyRowCount();
            _panel.Grid.RebuildFilterRow();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            _panel.Grid.RunOnUi(() =>
            {
                _panel.Grid.View.RowCount = 0;
                _panel.Grid.View.Columns.Clear();
            });
            _panel.VirtualRows.Clear();
            _panel.Grid.RebuildFilterRow();
        }
    }

    public class GridItemsCollection : Collection<GridRow>
    {
    }

    /// <summary>The virtual rows loaded so far. Asking for a row that is not loaded yet makes one
    /// and raises LoadVirtualRow for it to be filled.</summary>
    public class GridVirtualRowCollection
    {
        private readonly GridPanel _panel;
        private readonly Dictionary<int, GridRow> _rows = new Dictionary<int, GridRow>();

        internal GridVirtualRowCollection(GridPanel panel)
        {
            _panel = panel;
        }

        public GridRow this[int index]
        {
            get
            {
                GridRow row;
                if (!_rows.TryGetValue(index, out row))
                {
                    row = new GridRow(_panel, index);
                    _rows[index] = row;
                    BindRow(row);
                    _panel.Grid.OnLoadVirtualRow(new GridVirtualRowEventArgs(_panel, row));
                }
                return row;
            }
        }

        /// <summary>With a DataTable as the panel's DataSource, a new virtual row first takes the
        /// values of the table row at its index, column by column name.</summary>
        private void BindRow(GridRow row)
        {
            DataTable table = _panel.DataSource as DataTable;
            if (table == null || row.Index >= table.Rows.Count)
                return;
            for (int i = 0; i < _panel.Columns.Count; i++)
            {
                string name = _panel.Columns[i].Name;
                if (name != null && table.Columns.Contains(name))
                    row.Cells[i].Value = table.Rows[row.Index][name];
            }
        }

        public void Clear()
        {
            _rows.Clear();
            _panel.Grid.RunOnUi(_panel.Grid.View.Invalidate);
        }
    }
}
