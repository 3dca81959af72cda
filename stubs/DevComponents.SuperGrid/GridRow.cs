// Stand-in for DevComponents DotNetBar SuperGrid's GridRow and GridCell (not served): a row of
// cell values, one cell per column of its panel.
using System.Collections.Generic;

namespace DevComponents.DotNetBar.SuperGrid
{
    public class GridRow
    {
        private readonly GridPanel _panel;

        internal GridRow(GridPanel panel, int index)
        {
            _panel = panel;
            Index = index;
            Cells = new GridCellCollection();
        }

        public int Index { get; }

        public GridCellCollection Cells { get; }

        public bool Checked { get; set; }

        /// <summary>The cell under the column with this name.</summary>
        public GridCell this[string columnName]
        {
            get { return Cells[_panel.Columns.IndexOf(_panel.Columns[columnName])]; }
        }

        public bool IsSelected
        {
            get
            {
                var view = _panel.Grid.View;
                return Index < view.RowCount && view.Rows[Index].Selected;
            }
            set
            {
                var view = _panel.Grid.View;
                _panel.Grid.RunOnUi(() =>
                {
                    if (Index < view.RowCount)
                        view.Rows[Index].Selected = value;
                });
            }
        }
    }

    public class GridCell
    {
        public object Value { get; set; }
    }

    public class GridCellCollection
    {
        private readonly List<GridCell> _cells = new List<GridCell>();

        /// <summary>The cell at this column index; cells are made when first asked for.</summary>
        public GridCell this[int index]
        {
            get
            {
                while (_cells.Count <= index)
                    _cells.Add(new GridCell());
                return _cells[index];
            }
        }
    }
}
