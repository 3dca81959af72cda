// Stand-in for DevComponents DotNetBar SuperGrid's GridColumn (not served): the column settings
// the program sets; name, header text, width and visibility are shown on the DataGridView column.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar.SuperGrid.Style;

namespace DevComponents.DotNetBar.SuperGrid
{
    public class GridColumn
    {
        private string _name;
        private string _headerText;
        private bool _visible = true;
        private int _width = 100;

        internal DataGridViewColumn ViewColumn;

        public GridColumn()
        {
        }

        public GridColumn(string name)
        {
            _name = name;
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; UpdateView(); }
        }

        /// <summary>The header's text; when not set, the header shows the name.</summary>
        public string HeaderText
        {
            get { return _headerText; }
            set { _headerText = value; UpdateView(); }
        }

        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; UpdateView(); }
        }

        public int Width
        {
            get { return _width; }
            set { _width = value; UpdateView(); }
        }

        public Type DataType { get; set; }
        public bool ReadOnly { get; set; }
        public object Tag { get; set; }
        /// <summary>
        /// EditorType and EditorParams are only stored in this stub, and CreateViewColumn picks the
        /// shown column type from DataType alone (bool gives check boxes, Image or byte[] gives
        /// pictures, anything else text), whereas SuperGrid builds each cell's editor from
        /// EditorType.
        /// </summary>
        public Type EditorType { get; set; }
        public object[] EditorParams { get; set; }
        public ColumnSortMode ColumnSortMode { get; set; } = ColumnSortMode.Single;
        public SortDirection SortDirection { get; set; }
        public SortIndicator SortIndicator { get; set; }
        public SortCycle SortCycle { get; set; }
        public ColumnAutoSizeMode AutoSizeMode { get; set; }
        public ColumnResizeMode ResizeMode { get; set; }
        public Tbool EnableFiltering { get; set; }
        public FilterEditType FilterEditType { get; set; }
        public bool FilterAutoScan { get; set; }
        public object FilterValue { get; set; }
        public object FilterDisplayValue { get; set; }
        public string FilterExpr { get; set; }
        public ColumnHeaderVisualStyles HeaderStyles { get; } = new ColumnHeaderVisualStyles();
        public CellVisualStyles CellStyles { get; } = new CellVisualStyles();

        internal DataGridViewColumn CreateViewColumn()
        {
            DataGridViewColumn column;
            if (DataType == typeof(bool))
                column = new DataGridViewCheckBoxColumn();
            else if (DataType != null && (typeof(Image).IsAssignableFrom(DataType) || DataType == typeof(byte[])))
                column = new DataGridViewImageColumn();
            else
                column = new DataGridViewTextBoxColumn();
            column.SortMode = DataGridViewColumnSortMode.Programmatic;
            // Every view column is made read-only whatever the ReadOnly property says, so no cell
            // can be edited in this stub, unlike SuperGrid, where a column with ReadOnly false is
            // editable.
            column.ReadOnly = true;
            ViewColumn = column;
            UpdateView();
            return column;
        }

        private void UpdateView()
        {
            DataGridViewColumn column = ViewColumn;
            if (column == null)
                return;
            Action update = () =>
            {
                column.Name = _name;
                column.HeaderText = _headerText ?? _name;
                column.Visible = _visible;
                column.Width = _width;
            };
            if (column.DataGridView != null && column.DataGridView.IsHandleCreated && column.DataGridView.InvokeRequired)
                column.DataGridView.Invoke(update);
            else
                update();
        }
    }
}
