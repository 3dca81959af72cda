/*
 * A grid that draws its rows from a DataTable held in m_dtCacheSource rather than through
 * DataSource binding. SetVirtualDataSource stores the table and sets RowCount to its row count,
 * and the grid then asks for each cell through CellValueNeeded. That handler reads the table by
 * row and column position, so the grid's column order must match the table's. Clicking a column
 * header sorts the table itself in place and repaints, and clicking a checkbox cell flips the
 * stored value in the table. Most methods and handlers swallow exceptions, so a bad index or a
 * missing table leaves the grid unchanged rather than failing.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;


namespace GalneVan.Tools.SysDataGridView
{
    public class SysDataGridView : DataGridView
    {
        /// <summary>
        /// Page state for the wheel and scroll handlers: total pages, the current page (starting at
        /// 0) and the row count they were last computed from.
        /// </summary>
        private int m_TotalPage;
        private int m_CurrentPage;
        private int m_RecordCount;
        /// <summary>
        /// Last sorted column and direction ("ASC" or "DESC"); both start empty, so the first
        /// header click always sorts ascending.
        /// </summary>
        private string m_prevColName;
        private string m_prevDirection;
        private DataTable m_PageTable;
        /// <summary>
        /// Table the grid reads its cells from; it is public, so outside code may replace it, but
        /// RowCount only follows after UpdateSysGridView.
        /// </summary>
        public DataTable m_dtCacheSource;
        /// <summary>
        /// Rows per page; it is a divisor in the page count, so zero makes the paging handlers
        /// throw and silently do nothing.
        /// </summary>
        private int m_PagingSize;

        public int PagingSize
        {
            get { return m_PagingSize; }
            set { m_PagingSize = value; }
        }

        /// <summary>
        /// When false, header clicks leave the row order alone.
        /// </summary>
        public bool AllowSort { get; set; } = true;

        /// <summary>
        /// Pass-through to the base ShowCellToolTips, so setting either one changes both.
        /// </summary>
        public bool AllowToolTipText
        {
            get { return ShowCellToolTips; }
            set { ShowCellToolTips = value; }
        }

        public SysDataGridView()
        {
            m_prevColName = "";
            m_prevDirection = "";
            SetGridProperties();
        }

        /// <summary>
        /// Removes every row from the cached table and brings RowCount to zero; with no table set,
        /// the null access is caught and nothing changes.
        /// </summary>
        public void ClearSysGridView()
        {
            try
            {
                m_dtCacheSource.Rows.Clear();
                UpdateSysGridView();
            }
            catch (System.Exception)
            {

            }
        }

        /// <summary>
        /// The grid keeps a reference to the given table, not a copy, so later row changes in that
        /// table show after UpdateSysGridView or a repaint.
        /// </summary>
        public void SetVirtualDataSource(DataTable p_objDataTable)
        {
            try
            {
                m_dtCacheSource = p_objDataTable;
                UpdateSysGridView();
            }
            catch
            {

            }

        }
        /// <summary>
        /// Syncs RowCount with the table so the grid asks CellValueNeeded for exactly that many
        /// rows; a null table gives zero rows.
        /// </summary>
        public void UpdateSysGridView()
        {
            try
            {
                if (m_dtCacheSource != null && m_dtCacheSource.Rows != null)
                    RowCount = m_dtCacheSource.Rows.Count;
                else RowCount = 0;
            }
            catch (System.Exception)
            {
                RowCount = 0;
            }
        }

        /// <summary>
        /// Runs initGrid and, when more than one page was counted, moves back to page 0.
        /// </summary>
        public void SetPageControlData(ref DataTable p_objRecordTable, int p_intPagingSize, string p_strFolderName)
        {
            try
            {
                initGrid();
                if (m_TotalPage > 1)
                {
                    m_CurrentPage = 0;
                }

            }
            catch (System.Exception)
            {

            }

        }

        /// <summary>
        /// Called once from the constructor; besides the look and behavior flags it wires four
        /// event handlers, so calling it again would attach each handler twice.
        /// </summary>
        private void SetGridProperties()
        {
            try
            {
                // The same light blue is the bottom color of the header gradient in
                // SysDataGridView_CellPainting.
                GridColor = Color.FromArgb(190, 218, 255);
                CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
                ReadOnly = true;
                RowHeadersVisible = false;
                Dock = DockStyle.Fill;
                BackgroundColor = Color.White;
                EnableHeadersVisualStyles = false;
                AllowUserToResizeRows = false;
                AllowUserToAddRows = false;
                AllowUserToDeleteRows = false;
                RowHeadersVisible = false;
                SelectionMode = DataGridViewSelectionMode.FullRowSelect;
                ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.EnableResizing;
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
                ColumnHeadersDefaultCellStyle.BackColor = Color.AliceBlue;
                CellPainting += new DataGridViewCellPaintingEventHandler(SysDataGridView_CellPainting);
                CellClick += new DataGridViewCellEventHandler(SysDataGridView_CellClick);
                ColumnHeaderMouseClick += new DataGridViewCellMouseEventHandler(SysDataGridView_ColumnHeaderMouseClick);
                CellValueNeeded += new DataGridViewCellValueEventHandler(SysDataGridView_CellValueNeeded);
            }
            catch (System.Exception)
            {

            }

        }

        /// <summary>
        /// Header text is used as the sort column name, falling back to the column Name when the
        /// header is blank. The text must match a DataTable column name, or the sort throws and
        /// sortGridViewTable swallows the exception.
        /// </summary>
        private void SysDataGridView_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                if (!AllowSort) return;
                string l_strColName = Columns[e.ColumnIndex].HeaderText;
                if (string.IsNullOrEmpty(l_strColName))
                {
                    l_strColName = Columns[e.ColumnIndex].Name;
                }
                sortGridViewTable(l_strColName);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Checkbox columns are toggled by writing to the table instead of the cell. A click on the
        /// header row gives RowIndex -1, and a DBNull value cannot convert to bool; both throw and
        /// are caught, so nothing is toggled.
        /// </summary>
        private void SysDataGridView_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                //To handle CheckBox selection
                if (Columns[e.ColumnIndex].GetType() == typeof(DataGridViewCheckBoxColumn))
                {
                    bool l_blnData = Convert.ToBoolean(m_dtCacheSource.Rows[e.RowIndex][e.ColumnIndex]);
                    m_dtCacheSource.Rows[e.RowIndex][e.ColumnIndex] = !l_blnData;
                    // Repaints so that CellValueNeeded reads the flipped value again.
                    Refresh();
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Supplies each cell on demand straight from m_dtCacheSource by position; with no table or
        /// an out-of-range index, the value stays unset.
        /// </summary>
        public void SysDataGridView_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            try
            {
                object l_objData = m_dtCacheSource.Rows[e.RowIndex][e.ColumnIndex];
                // Bitmap values are passed on as Bitmap; everything else, including DBNull, goes
                // through unchanged.
                if (l_objData.GetType() == typeof(Image) || l_objData.GetType() == typeof(Bitmap))
                {
                    e.Value = (Bitmap)l_objData;
                }
                else
                {
                    e.Value = l_objData;
                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Only a downward turn (negative Delta) advances the page. Total pages are rounded up: 25
        /// rows with PagingSize 10 gives 25 % 10 = 5, so 25 / 10 + 1 = 3; 20 rows gives exactly 2.
        /// </summary>
        private void SysDataGridView_MouseWheel(object sender, MouseEventArgs e)
        {
            try
            {

                int totalDelt;
                totalDelt = e.Delta;

                if (DataSource != null)
                {
                    // DataSource must hold a DataTable; any other type fails the cast, and the
                    // catch ignores the wheel turn.
                    DataTable dtCachedData = (DataTable)this.DataSource;
                    {
                        if (totalDelt < 0)
                        {
                            {
                                //to find out total no. of pages
                                m_RecordCount = dtCachedData.Rows.Count;
                                if ((m_RecordCount % m_PagingSize) == 0)
                                {
                                    m_TotalPage = dtCachedData.Rows.Count / m_PagingSize;
                                }
                                else
                                {
                                    m_TotalPage = (dtCachedData.Rows.Count / m_PagingSize) + 1;
                                }

                                // The page is advanced before the range check, so further turns
                                // keep raising m_CurrentPage past m_TotalPage while initGrid is no
                                // longer called.
                                m_CurrentPage = m_CurrentPage + 1;

                                if (m_CurrentPage <= m_TotalPage)
                                {
                                    initGrid();
                                }
                            }
                        }
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Same page advance as the wheel handler, triggered only by a one-step scroll increment,
        /// and here the page is bumped before the total is recomputed.
        /// </summary>
        private void SysDataGridView_Scroll(object sender, ScrollEventArgs e)
        {

            try
            {
                if (e.Type == ScrollEventType.SmallIncrement)
                {
                    if (DataSource != null)
                    {
                        DataTable dtCachedData = (DataTable)this.DataSource;
                        {

                            m_CurrentPage = m_CurrentPage + 1;

                            //to find out total no. of pages
                            m_RecordCount = dtCachedData.Rows.Count;
                            if ((m_RecordCount % m_PagingSize) == 0)
                            {
                                m_TotalPage = dtCachedData.Rows.Count / m_PagingSize;
                            }
                            else
                            {
                                m_TotalPage = (dtCachedData.Rows.Count / m_PagingSize) + 1;
                            }

                            if (m_CurrentPage <= m_TotalPage)
                            {
                                initGrid();
                            }
                        }
                    }
                }
            }
            catch
            {

            }
        }

        #region Display Information
        public void initGrid()
        {
        }

        #endregion

        /// <summary>
        /// Custom-paints header cells only; data rows keep the default painting.
        /// </summary>
        private void SysDataGridView_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            try
            {
                // RowIndex -1 is the column header row.
                if (e.RowIndex < 0)
                {
                    // Set up gradient Brush
                    Brush gradientBrush = new LinearGradientBrush(e.CellBounds, Color.White, Color.FromArgb(190, 218, 255), LinearGradientMode.Vertical);
                    // The gradient runs top to bottom, from white to the grid-line blue.
                    e.Graphics.FillRectangle(gradientBrush, e.CellBounds);
                    // The brush is disposed right after filling, since a new one is made for every
                    // header cell paint.
                    gradientBrush.Dispose();
                    // draw the cell borders and content
                    e.Paint(e.CellBounds, DataGridViewPaintParts.ContentForeground | DataGridViewPaintParts.Border);
                    //To handle painting, stop propogting the event
                    e.Handled = true;
                }
            }
            catch (System.Exception)
            {

            }
        }

        /// <summary>
        /// Toggles direction on repeat clicks of the same column and restarts at ascending for a
        /// new one. Clicking Name, Name, Name gives "Name ASC", "Name DESC", "Name ASC"; clicking
        /// Age next gives "Age ASC".
        /// </summary>
        public void sortGridViewTable(string p_strColName)
        {
            string l_strDirection = null;
            string l_strColNameAndDir = null;
            try
            {

                if (m_prevColName.Equals(p_strColName))
                {
                    if (((String)m_prevDirection).Equals("ASC"))
                    {
                        l_strDirection = "DESC";
                        m_prevDirection = l_strDirection;
                    }
                    else
                        if (((String)m_prevDirection).Equals("DESC"))
                        {
                            l_strDirection = "ASC";
                            m_prevDirection = l_strDirection;
                        }
                }
                else
                {
                    m_prevColName = p_strColName;
                    l_strDirection = "ASC";
                    m_prevDirection = l_strDirection;
                }

                // Builds a DataView sort expression of the form "column direction".
                l_strColNameAndDir = p_strColName + " " + l_strDirection;
                ResortTable(l_strColNameAndDir);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Sorts by rewriting the table's own rows rather than changing only the view, so the
        /// positional reads in CellValueNeeded see the new order.
        /// </summary>
        private void ResortTable(string sortColNameAndDir)
        {
            m_dtCacheSource.DefaultView.Sort = sortColNameAndDir;
            // ToTable copies the rows in view order into a new table, which is what makes the new
            // order stick.
            DataTable dtSorted = m_dtCacheSource.DefaultView.ToTable();
            // Clear followed by Merge puts the sorted copies back; the Sort expression stays set
            // on DefaultView.
            m_dtCacheSource.Clear();
            m_dtCacheSource.Merge(dtSorted);
            // The repaint makes the grid fetch every visible cell again from the reordered table.
            Refresh();
        }


    }



}
