// Stand-in for DevComponents DotNetBar SuperGrid (SuperGridControl), which is not served.
// A plain control: it shows the primary panel's virtual rows in an ordinary DataGridView
// (virtual mode, rows asked for through LoadVirtualRow), a row of filter boxes above it when the
// panel's filter is visible, and raises the header and filter events the program handles.
// Only the members the program calls are here; there is no SuperGrid rendering.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar.SuperGrid.Style;

namespace DevComponents.DotNetBar.SuperGrid
{
    public class SuperGridControl : Control
    {
        internal readonly DataGridView View;
        private readonly Panel _filterRow;
        private int _updateCount;

        public SuperGridControl()
        {
            View = new DataGridView
            {
                Dock = DockStyle.Fill,
                VirtualMode = true,
                ReadOnly = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AutoGenerateColumns = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                MultiSelect = false,
            };
            _filterRow = new Panel { Dock = DockStyle.Top, Height = 22, Visible = false };
            Controls.Add(View);
            Controls.Add(_filterRow);
            PrimaryGrid = new GridPanel(this);

            View.CellValueNeeded += (s, e) =>
            {
                if (!PrimaryGrid.VirtualMode || e.RowIndex >= PrimaryGrid.VirtualRowCount)
                    return;
                object value = PrimaryGrid.VirtualRows[e.RowIndex].Cells[e.ColumnIndex].Value;
                // An empty or not yet decoded picture is shown as no picture.
                if (value == DBNull.Value || (View.Columns[e.ColumnIndex] is DataGridViewImageColumn && !(value is Image)))
                    value = null;
                e.Value = value;
            };
            View.DataError += (s, e) => e.ThrowException = false;
            View.ColumnHeaderMouseClick += View_ColumnHeaderMouseClick;
            View.ColumnWidthChanged += (s, e) => LayoutFilterRow();
            View.Scroll += (s, e) => LayoutFilterRow();
            View.Resize += (s, e) => LayoutFilterRow();
        }

        public GridPanel PrimaryGrid { get; }

        public string LicenseKey { get; set; }

        /// <summary>The filter box being edited or clicked, set while the filter events run.</summary>
        public FilterPanel ActiveFilterPanel { get; private set; }

        public event EventHandler<GridVirtualRowEventArgs> LoadVirtualRow;
        public event EventHandler<GridColumnHeaderClickEventArgs> ColumnHeaderClick;
        public event EventHandler<GridFilterBeginEditEventArgs> FilterBeginEdit;
        public event EventHandler<GridFilterEndEditEventArgs> FilterEndEdit;
        public event EventHandler<GridFilterCancelEditEventArgs> FilterCancelEdit;
        public event EventHandler<GridFilterHeaderClickEventArgs> FilterHeaderClick;

        public void BeginUpdate()
        {
            _updateCount++;
        }

        public void EndUpdate()
        {
            if (_updateCount > 0)
                _updateCount--;
            if (_updateCount == 0)
                RunOnUi(View.Invalidate);
        }

        internal void OnLoadVirtualRow(GridVirtualRowEventArgs e)
        {
            LoadVirtualRow?.Invoke(this, e);
        }

        /// <summary>Runs a change of the shown grid on the thread that owns it (the program
        /// changes the grid from background workers).</summary>
        internal void RunOnUi(Action action)
        {
            if (View.IsHandleCreated && View.InvokeRequired)
                View.Invoke(action);
            else
                action();
        }

        private void View_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            GridColumn column = PrimaryGrid.Columns[e.ColumnIndex];
            ColumnHeaderClick?.Invoke(this, new GridColumnHeaderClickEventArgs(PrimaryGrid, column, e));

            // A left click sorts on that column alone, flipping its direction; in virtual mode the
            // rows are then asked for again, with the column in SortColumns.
            if (e.Button == MouseButtons.Left && column.ColumnSortMode != ColumnSortMode.Never)
            {
                column.SortDirection = column.SortDirection == SortDirection.Ascending ? SortDirection.Descending : SortDirection.Ascending;
                foreach (DataGridViewColumn viewColumn in View.Columns)
                    viewColumn.HeaderCell.SortGlyphDirection = SortOrder.None;
                View.Columns[e.ColumnIndex].HeaderCell.SortGlyphDirection =
                    column.SortDirection == SortDirection.Ascending ? SortOrder.Ascending : SortOrder.Descending;
                PrimaryGrid.SortColumns.Clear();
                PrimaryGrid.SortColumns.Add(column);
                PrimaryGrid.VirtualRows.Clear();
            }
        }

        /// <summary>Builds one filter box per column: text columns raise FilterBeginEdit on entering the
        /// box, FilterEndEdit when the text is committed (Enter or leaving the box) and
        /// FilterCancelEdit on Escape; date and check-box
        /// columns raise FilterHeaderClick when the box is clicked or a value is picked.</summary>
        internal void RebuildFilterRow()
        {
            RunOnUi(() =>
            {
                _filterRow.Controls.Clear();
                _filterRow.Visible = PrimaryGrid.EnableFiltering && PrimaryGrid.Filter.Visible;
                if (!_filterRow.Visible)
                    return;

                foreach (GridColumn column in PrimaryGrid.Columns)
                {
                    if (column.EnableFiltering == Tbool.False)
                        continue;
                    GridColumn col = column;
                    Control box;
                    if (col.DataType == typeof(bool))
                    {
                        var combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
                        combo.Items.AddRange(new object[] { "", "Checked", "Unchecked" });
                        combo.SelectionChangeCommitted += (s, e) =>
                        {
                            col.FilterValue = combo.SelectedItem;
                            RaiseFilterHeaderClick(col);
                        };
                        box = combo;
                    }
                    else if (col.DataType == typeof(DateTime))
                    {
                        var text = new TextBox { ReadOnly = true };
                        text.Click += (s, e) =>
                        {
                            RaiseFilterHeaderClick(col);
                            text.Text = Convert.ToString(col.FilterDisplayValue);
                        };
                        box = text;
                    }
                    else
                    {
                        var text = new TextBox { Text = Convert.ToString(col.FilterValue) };
                        text.Enter += (s, e) => FilterBeginEdit?.Invoke(this, new GridFilterBeginEditEventArgs(PrimaryGrid, col));
                        text.KeyDown += (s, e) =>
                        {
                            if (e.KeyCode == Keys.Enter)
                                CommitTextFilter(col, text.Text);
                            else if (e.KeyCode == Keys.Escape)
                            {
                                text.Text = Convert.ToString(col.FilterValue);
                                FilterCancelEdit?.Invoke(this, new GridFilterCancelEditEventArgs(PrimaryGrid, col));
                            }
                        };
                        text.Leave += (s, e) => CommitTextFilter(col, text.Text);
                        box = text;
                    }
                    box.Tag = col;
                    _filterRow.Controls.Add(box);
                }
                LayoutFilterRow();
            });
        }

        private void CommitTextFilter(GridColumn column, string text)
        {
            if (text == Convert.ToString(column.FilterValue))
                return;
            ActiveFilterPanel = new FilterPanel(column);
            column.FilterValue = text;
            column.FilterDisplayValue = text;
            FilterEndEdit?.Invoke(this, new GridFilterEndEditEventArgs(PrimaryGrid, column));
            ActiveFilterPanel = null;
        }

        private void RaiseFilterHeaderClick(GridColumn column)
        {
            ActiveFilterPanel = new FilterPanel(column);
            FilterHeaderClick?.Invoke(this, new GridFilterHeaderClickEventArgs(PrimaryGrid, column));
            ActiveFilterPanel = null;
        }

        private void LayoutFilterRow()
        {
            foreach (Control box in _filterRow.Controls)
            {
                var column = (GridColumn)box.Tag;
                int index = PrimaryGrid.Columns.IndexOf(column);
                Rectangle cell = index >= 0 && index < View.ColumnCount ? View.GetColumnDisplayRectangle(index, false) : Rectangle.Empty;
                box.Visible = column.Visible && cell.Width > 0;
                box.SetBounds(cell.X, 0, cell.Width, _filterRow.Height);
            }
        }
    }
}
