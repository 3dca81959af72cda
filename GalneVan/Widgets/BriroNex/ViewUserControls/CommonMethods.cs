/*
 * Builds the columns of a SuperGrid-based grid from a DataTable, fills virtual rows from that
 * table, keeps a header checkbox on the first column in step with a "Select All" column, and maps
 * keyboard shortcuts to row actions. AddColumns must run before AddRowObject, because it creates
 * the column-name-to-index map that AddRowObject reads; until then the map is null and each column
 * lookup throws and is logged. AddColumns turns each DataTable column's .NET type into a
 * ColumnType and hands it to addColToSysGridview, which configures and adds the GridColumn.
 * ProcessCmdKey resolves a key through a shortcut dictionary and then raises one of three item
 * events for the active row, toggles that row's check, or checks every row.
 */
namespace GalneVan.Widgets.BriroNex.ViewUserControls
{
    #region namespaces

    using TORTEZA.DalvoNix;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using System.ComponentModel;
    using DevComponents.DotNetBar.SuperGrid;
    using GalneVan.Tools.SysGridView2;
    using System.Drawing.Design;
    using DevComponents.DotNetBar.SuperGrid.Style;

    #endregion
    internal class CommonMethods
    {
        #region Delegates

        /// <summary>
        /// Selects which configuration branch addColToSysGridview applies; AddColumns picks the
        /// value from the DataTable column's .NET type.
        /// </summary>
        internal enum ColumnType
        {
            String,
            Image,
            CheckBox,
            DateTime,
            Double,
            Bitmap
        }
        
        /// <summary>
        /// GetTaskObject Delegate
        /// </summary>
        public delegate void GetTaskObject(object p_TaskObj);

        /// <summary>
        /// GetJournalObject Delegate
        /// </summary>
        public delegate void GetJournalObject(object p_JournalObj);

        /// <summary>
        /// GetNoteObject Delegate
        /// </summary>
        public delegate void GetNoteObject(object p_NotesObj);

        #endregion

        #region MyRegionForEdit

        /// <summary>
        /// The two constructor parameters match the EditorParams array set for Image columns in
        /// addColToSysGridview: a null ImageList and Zoom sizing.
        /// </summary>
        private class MyGridImageEditControl : DevComponents.DotNetBar.SuperGrid.GridImageEditControl
        {
            public MyGridImageEditControl(System.Windows.Forms.ImageList imageList, DevComponents.DotNetBar.SuperGrid.ImageSizeMode sizeMode)
            {
                base.ImageList = imageList;
                base.ImageSizeMode = sizeMode;
            }
        }


        #endregion

        /// <summary>
        /// Passed as the source tag to every LogError call in this class.
        /// </summary>
        private const string CLASS_NAME = "CommonMethods";

        private SysDataGridView2 sysDataGridView = null;
        /// <summary>
        /// The grid every method here reads and writes; it is set once in the constructor.
        /// </summary>
        private SysDataGridView2 sysDataGridView2 = null;
        /// <summary>
        /// Maps a DataTable column name to its position in that table; AddColumns builds it and
        /// AddRowObject uses the position as the grid cell index.
        /// </summary>
        private Dictionary<string, int> m_ColumnNameAndColIndex = null;
        /// <summary>
        /// Holds the shortcut dictionary, which ProcessCmdKey reloads on every key press.
        /// </summary>
        private Common m_objCommon = null;
        
        /// <summary>
        /// checkbox value
        /// </summary>
        public bool HeaderCheckboxVal;
        /// <summary>
        /// Starts as true, so HeaderCheckBox_CheckedChanged changes nothing (this includes the
        /// "checkall" shortcut) until a caller sets it to false.
        /// </summary>
        public bool HeaderCheckDisable = true;

        /// <summary>
        /// GetTaskObject Delegate event
        /// </summary>
        public event GetTaskObject eGetTaskObject;

        /// <summary>
        /// GetJournalObject Delegate event
        /// </summary>
        public event GetJournalObject eGetJournalObject;

        /// <summary>
        /// Raised by eRaiseEvent for NoteID items. If no handler is attached, that call throws and
        /// the empty catch in eRaiseEvent discards the exception.
        /// </summary>
        public event GetNoteObject eGetNoteObject;


        /// <summary>
        /// Constructor
        /// </summary>
        public CommonMethods(ref SysDataGridView2 sysDataGridView2)
        {
            // Only the grid object is kept; the ref modifier affects the call alone, not later use
            // of the field.
            this.sysDataGridView2 = sysDataGridView2;
            
            this.m_objCommon = new Common();
        }


        /// <summary>
        /// Writes the new value into the "Select All" column of every row in the grid's
        /// m_dtCacheSource, then redraws the header image to match. A failure on one row is logged
        /// and the loop moves on to the next row.
        /// </summary>
        public void HeaderCheckBox_CheckedChanged(bool CheckBoxVal)
        {
            string columnEntryID = string.Empty;
            try
            {
                if (!HeaderCheckDisable)
                {
                    // Records the last header state applied, whatever later happens to the rows.
                    HeaderCheckboxVal = CheckBoxVal;

                    foreach (DataRow drow in sysDataGridView2.m_dtCacheSource.Rows)
                    {
                        try
                        {
                            // Used repository to update check status.
                            drow["Select All"] = CheckBoxVal;
                        }
                        catch (Exception ex)
                        {
                            MainUserControl.LogError(CLASS_NAME, " HeaderCheckBox_CheckedChanged for loop", ex);
                        }
                    }


                    // Runs after the rows are updated, so the header image changes only once the
                    // row values hold the new state.
                    SetHeaderCheckBoxImage(CheckBoxVal);
                }
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "HeaderCheckBox_CheckedChanged", ex);
            }
            finally
            {
                // Runs in finally, so the grid repaints even when HeaderCheckDisable blocked the
                // update or an exception was logged.
                sysDataGridView2.Refresh();
            }
        }


        /// <summary>
        /// Has the same signature as SetHeaderCheckBoxImage so that method can be marshalled to the
        /// grid's thread through Control.Invoke.
        /// </summary>
        internal delegate void SetHeaderCheckBoxImageDelegate(bool HeaderCheckBoxVal);
        /// <summary>
        /// To set ColumnHeader Image 
        /// <param name="HeaderCheckBoxVal">To pass selected item order</param>
        /// </summary>
        internal void SetHeaderCheckBoxImage(bool HeaderCheckBoxVal)
        {
            DevComponents.DotNetBar.SuperGrid.GridColumn firstColumn;

            try
            {
                // When called off the UI thread, Invoke re-enters this method on the grid's
                // thread. There InvokeRequired is false and the else branch performs the update.
                if (sysDataGridView2.InvokeRequired)
                {
                    this.sysDataGridView2.Invoke(new SetHeaderCheckBoxImageDelegate(SetHeaderCheckBoxImage), new object[] { HeaderCheckBoxVal });
                }
                else
                {
                    // A grid with no columns yet gets no header image; the call then does nothing.
                    if (this.sysDataGridView2.PrimaryGrid != null && this.sysDataGridView2.PrimaryGrid.Columns != null && this.sysDataGridView2.PrimaryGrid.Columns.Count > 0)
                    {
                        // Column 0 is treated as the header checkbox column, which holds when the
                        // DataTable's first column is the Boolean "Select All" column that
                        // AddColumns adds first.
                        firstColumn = this.sysDataGridView2.PrimaryGrid.Columns[0];

                        if (HeaderCheckBoxVal)
                        {
                            firstColumn.HeaderStyles.Default.Image = Properties.Resources.Checked_10x10;
                            firstColumn.HeaderStyles.Default.ImageAlignment = Alignment.MiddleCenter;
                            // Keeps the current header state on the column itself, next to the
                            // image that shows it.
                            firstColumn.Tag = HeaderCheckBoxVal;
                        }
                        else
                        {
                            firstColumn.HeaderStyles.Default.Image = Properties.Resources.Unchecked_10x10;
                            firstColumn.HeaderStyles.Default.ImageAlignment = Alignment.MiddleCenter;


                            firstColumn.Tag = HeaderCheckBoxVal;
                        }

                    }
                }

            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "SetHeaderCheckBoxImage", ex);
            }

        }

        #region Grid View Event

        /// <summary>
        /// FillData
        /// </summary>
        /// <param name="p_dataTable"></param>
        /// <param name="e"></param>
        /// <returns>bool</returns>
        public bool AddRowObject(ref DataTable p_dataTable, GridVirtualRowEventArgs e)
        {
            try
            {
                GridRow gridRow = e.GridRow;
                GridPanel p_objDataGridView = e.GridPanel;
                // Counts DataTable column positions from 0. It is incremented before the
                // unmatched-column continue, so index 0 always means the table's first column.
                int index = -1;
                // Finds the table row whose "Mail Id" matches the grid row's "Mail Id" cell.
                // Single quotes are doubled, so a value O'Neil becomes O''Neil and the filter
                // expression still parses. The Bitmap, Image-fallback and first-column Boolean
                // cases read from this match, not from the row at gridRow.Index.
                DataRow[] dRow = p_dataTable.Select("[Mail Id] = '" + Convert.ToString(gridRow["Mail Id"].Value).Replace("'", "''") + "'");

                if (p_dataTable != null)
                {
                    int tempColIndex = -1;

                    foreach (DataColumn dc in p_dataTable.Columns)
                    {
                        try
                        {
                            index++;

                            // Only columns registered by AddColumns are filled; any others are
                            // logged and skipped. The value read out is the column's table
                            // position, and it is used as the grid cell index because AddColumns
                            // adds grid columns in table order.
                            if (m_ColumnNameAndColIndex.ContainsKey(dc.ColumnName))
                            {
                                m_ColumnNameAndColIndex.TryGetValue(dc.ColumnName, out tempColIndex);
                            }
                            else
                            {
                                MainUserControl.LogInfo("CommonMethods", "AddRowObject", " Column_Name " + (dc.ColumnName + " doesnot match"));
                                continue;
                            }

                            #region Image

                            Image img = null;
                            // Switches on the type's short name; for example typeof(byte[]).Name
                            // is "Byte[]".
                            switch (dc.DataType.Name)
                            {
                                case "Byte[]":
                                    if (p_dataTable.Rows[gridRow.Index][dc] != System.DBNull.Value && p_dataTable.Rows[gridRow.Index][dc] != null)
                                    {
                                        // Decodes the stored bytes into an image. If
                                        // GetImageFromByteArray cannot decode them it returns
                                        // null, and the cell is set to null.
                                        gridRow.Cells[tempColIndex].Value = img = this.GetImageFromByteArray(((byte[])p_dataTable.Rows[gridRow.Index][dc]));
                                    }
                                    else
                                    {
                                        // DBNull or null is copied into the cell unchanged, so the
                                        // cell stays empty instead of holding an image.
                                        gridRow.Cells[tempColIndex].Value = p_dataTable.Rows[gridRow.Index][dc];
                                    }
                                    break;
                                case "Image":
                                case "Bitmap":
                                    // For a non-empty value only a Bitmap-typed column writes its
                                    // cell, and it takes the bitmap from the Mail Id match. An
                                    // empty value falls back to the matched row's "Image" column.
                                    if (p_dataTable.Rows[gridRow.Index][dc] != System.DBNull.Value && p_dataTable.Rows[gridRow.Index][dc] != null)
                                    {
                                        if (dc.DataType.Name == "Bitmap")
                                        {
                                            Bitmap bmp = (Bitmap)dRow[0][dc.ColumnName];
                                            gridRow.Cells[tempColIndex].Value = bmp;
                                        }
                                    }
                                    else
                                    {
                                        gridRow.Cells[tempColIndex].Value = dRow[0]["Image"];
                                    }
                                    break;
                                case "Boolean":
                                    // When the table's first column is Boolean, it drives the grid
                                    // row's own Checked state instead of a cell. The value is read
                                    // from ItemArray[0] of the row matched by Mail Id.
                                    if (index == 0)
                                    {
                                        dRow = p_dataTable.Select("[Mail Id] = '" + Convert.ToString(gridRow["Mail Id"].Value).Replace("'", "''") + "'");
                                        gridRow.Checked = Convert.ToBoolean(dRow[0].ItemArray[0]);
                                    }
                                    else
                                    {
                                        // Any other Boolean column is copied as true or false. A
                                        // DBNull value makes Convert.ToBoolean throw
                                        // InvalidCastException, which the per-column catch logs;
                                        // that cell is then left unset.
                                        if (Convert.ToBoolean(p_dataTable.Rows[gridRow.Index][dc]))
                                        {
                                            gridRow.Cells[tempColIndex].Value = true;
                                        }
                                        else
                                        {
                                            gridRow.Cells[tempColIndex].Value = false;
                                        }
                                    }
                                    break;
                                default:
                                    // Strings, dates, doubles and other types are copied as the
                                    // raw table value.
                                    gridRow.Cells[tempColIndex].Value = p_dataTable.Rows[gridRow.Index][dc];
                                    break;
                            }
                            
                            #endregion
                        }
                        catch (Exception ex)
                        {
                            MainUserControl.LogError(CLASS_NAME, "AddRowObject", ex);
                        }
                    }

                }
                else
                {
                    MainUserControl.LogInfo("CommonMethods", "AddRowObject", "dataRow object is null.");
                }

            }
            catch (IndexOutOfRangeException ex)
            {
                MainUserControl.LogError(CLASS_NAME, "AddRowObject", ex);
            }
            catch (ArgumentOutOfRangeException ex)
            {
                MainUserControl.LogError(CLASS_NAME, "AddRowObject", ex);
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "AddRowObject", ex);
            }

            // Returns true in every case, even after logged errors, so callers cannot use the
            // result to detect a failure.
            return true;
        }

        internal void AddColumns(ref DataTable p_dtColumns)
        {
            bool hidden = false;
            Image columnImage = null;
            try
            {
                // When we change tab there should be no columns in sysGrid so add only if the sysGrid has no columns.
                if (p_dtColumns != null && p_dtColumns.Columns.Count > 0 && this.sysDataGridView2 != null && this.sysDataGridView2.PrimaryGrid.Columns.Count <= 0)
                {
                    // Recreated each time columns are built, so names from an earlier table do not
                    // carry over.
                    m_ColumnNameAndColIndex = new Dictionary<string, int>();


                    for (int i = 0; i < p_dtColumns.Columns.Count; i++)
                    {
                        try
                        {
                            // Reads the column's "Hidden" extended property. A missing property is
                            // null, which Convert.ToBoolean turns into false, so the column is
                            // visible.
                            hidden = Convert.ToBoolean(p_dtColumns.Columns[i].ExtendedProperties["Hidden"]);
                            
                            // Falls back to ColumnName when the caption is null or empty.
                            string columnCaption = p_dtColumns.Columns[i].Caption;

                            if (String.IsNullOrEmpty(columnCaption))
                            {
                                columnCaption = p_dtColumns.Columns[i].ColumnName;
                            }
                            
                            // add columns
                            if (p_dtColumns.Columns[i].DataType == typeof(System.Boolean))
                            {
                                // Note the inversion: !hidden is passed to the parameter named
                                // Hidden, which addColToSysGridview writes to Visible. So a column
                                // marked Hidden=true ends up invisible.
                                this.addColToSysGridview(p_dtColumns.Columns[i].ColumnName, columnCaption,ColumnType.CheckBox, columnImage, !hidden);
                            }
                            else if (p_dtColumns.Columns[i].DataType == typeof(System.Byte[]))
                            {
                                // Used image column for icon
                                this.addColToSysGridview(p_dtColumns.Columns[i].ColumnName, columnCaption,ColumnType.Image, columnImage, !hidden);
                            }
                            else if (p_dtColumns.Columns[i].DataType == typeof(DateTime))
                            {
                                this.addColToSysGridview(p_dtColumns.Columns[i].ColumnName, columnCaption,ColumnType.DateTime, columnImage, !hidden);
                            }
                            else if (p_dtColumns.Columns[i].DataType == typeof(double))
                            {
                                this.addColToSysGridview(p_dtColumns.Columns[i].ColumnName, columnCaption,ColumnType.Double, columnImage, !hidden);
                            }
                            else if (p_dtColumns.Columns[i].DataType == typeof(System.Drawing.Bitmap))
                            {
                                // Bitmap data uses the same Image column setup as byte arrays;
                                // AddRowObject then tells the two apart by the DataTable type
                                // name.
                                this.addColToSysGridview(p_dtColumns.Columns[i].ColumnName, columnCaption, ColumnType.Image, columnImage, !hidden);
                            }
                            else
                            {
                                this.addColToSysGridview(p_dtColumns.Columns[i].ColumnName, columnCaption,ColumnType.String, columnImage, !hidden);
                            }
                            // Columns created invisible are registered too, so AddRowObject still
                            // fills their cells. The index i is the DataTable position, which
                            // matches the grid position only while every earlier column was added.
                            this.m_ColumnNameAndColIndex.Add(p_dtColumns.Columns[i].ColumnName, i);
                        }
                        catch (Exception ex)
                        {
                            MainUserControl.LogError(CLASS_NAME, "AddColumns", ex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "AddColumns", ex);
            }

        }
        #endregion
        /// <summary>
        /// Replaces the header text "Icon" at grid position 1 and "Image" at position 2 with icon
        /// images; the comparison is against the captions AddColumns set. The guard checks only for
        /// at least one column, so with fewer than three columns the index access throws and the
        /// exception is logged.
        /// </summary>
        internal void SetHeaderColumnImage()
        {
            try
            {
                if (this.sysDataGridView2.PrimaryGrid != null && this.sysDataGridView2.PrimaryGrid.Columns != null && this.sysDataGridView2.PrimaryGrid.Columns.Count > 0)
                {
                    GridColumn firstColumn = this.sysDataGridView2.PrimaryGrid.Columns[1];

                    if (firstColumn.HeaderText == "Icon")
                    {
                        firstColumn.HeaderText = "";
                        firstColumn.HeaderStyles.Default.Image = GalneVan.Widgets.BriroNex.Properties.Resources.page;
                        firstColumn.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleRight;
                    }
                    
                    firstColumn = this.sysDataGridView2.PrimaryGrid.Columns[2];

                    if (firstColumn.HeaderText == "Image")
                    {
                        firstColumn.HeaderText = "";
                        firstColumn.HeaderStyles.Default.Image = GalneVan.Widgets.BriroNex.Properties.Resources.Attachment;
                        firstColumn.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
                    }
                }
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "SetHeaderColumnImage", ex);
            }
        }

        #region Public Methods

        /// <summary>
        /// Adding columns to the Grid
        /// </summary>
        /// <param name="p_ColName"></param>
        /// <param name="p_ColText"></param>
        /// <param name="p_ColType"></param>
        private void addColToSysGridview(string p_ColName, string p_ColText, ColumnType p_ColType, Image ColumnImage, bool Hidden)
        {
            GridColumn col = null;
            try
            {
                // Every branch writes the Hidden argument to Visible (true shows the column) and
                // makes the column read-only. From AddColumns, ColumnImage is always null, so the
                // header shows p_ColText.
                switch (p_ColType)
                {
                    case ColumnType.String:
                        col = new GridColumn();
                        col.DataType = typeof(string);
                        col.Name = p_ColName;
                        col.Visible = Hidden;
                        col.HeaderStyles.Default.Image = ColumnImage;
                        col.AutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.ColumnHeader;
                        col.ReadOnly = true;
                        col.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
                        //Adding image to header
                        if (ColumnImage != null)
                        {
                            col.HeaderText = "";

                            col.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
                        }
                        else
                        {
                            col.HeaderText = p_ColText;
                        }
                        this.sysDataGridView2.PrimaryGrid.Columns.Add(col);
                        break;
                    case ColumnType.CheckBox:
                        col = new GridColumn();
                        col.DataType = typeof(bool);
                        col.FilterEditType = DevComponents.DotNetBar.SuperGrid.FilterEditType.CheckBoxList;
                        col.Name = p_ColName;
                        col.HeaderStyles.Default.Image = ColumnImage;
                        // A fixed 22-pixel width keeps the checkbox column narrow;
                        // TemporaryFixedWidth controls how the user can resize it.
                        col.Width = 22;
                        col.ResizeMode = DevComponents.DotNetBar.SuperGrid.ColumnResizeMode.TemporaryFixedWidth;
                        col.ReadOnly = true;
                        col.ColumnSortMode = DevComponents.DotNetBar.SuperGrid.ColumnSortMode.Never;
                        col.Visible = Hidden;
                        //Adding image to header
                        if (ColumnImage != null)
                        {
                            col.HeaderText = "";
                            col.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
                        }
                        else if (p_ColText == "Select All")
                        {
                            col.HeaderText = "";
                            col.FilterEditType = DevComponents.DotNetBar.SuperGrid.FilterEditType.CheckBoxList;
                            col.EnableFiltering = Tbool.False;
                            col.SortDirection = SortDirection.None;
                            col.SortIndicator = DevComponents.DotNetBar.SuperGrid.SortIndicator.Auto;
                            col.SortCycle = DevComponents.DotNetBar.SuperGrid.SortCycle.NotSet;
                        }
                        else
                        {
                            col.HeaderText = p_ColText;
                        }

                        this.sysDataGridView2.PrimaryGrid.Columns.Add(col);
                        break;

                    case ColumnType.Image:
                        col = new GridColumn();
                        // Cells are edited through MyGridImageEditControl, and the EditorParams
                        // array provides its constructor arguments: no ImageList and Zoom sizing.
                        col.EditorType = typeof(MyGridImageEditControl);
                        col.EditorParams = new object[] { null, DevComponents.DotNetBar.SuperGrid.ImageSizeMode.Zoom };
                        col.Name = p_ColName;
                        col.Visible = Hidden;
                        col.Width = 25;
                        col.ResizeMode = DevComponents.DotNetBar.SuperGrid.ColumnResizeMode.PermanentFixedWidth;
                        col.ReadOnly = true;
                        col.HeaderStyles.Default.Image = ColumnImage;
                        col.DataType = typeof(System.Drawing.Image);
                        //Adding image to header
                        if (ColumnImage != null)
                        {
                            col.HeaderText = "";
                            col.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
                        }
                        else
                        {
                            col.HeaderText = p_ColText;
                        }
                        col.FilterEditType = DevComponents.DotNetBar.SuperGrid.FilterEditType.CheckBoxList;
                        col.EnableFiltering = Tbool.False;
                        this.sysDataGridView2.PrimaryGrid.Columns.Add(col);
                        break;

                    case ColumnType.Bitmap:
                        col = new GridColumn();
                        col.Name = p_ColName;
                        col.Visible = Hidden;
                        col.Width = 25;
                        col.ResizeMode = DevComponents.DotNetBar.SuperGrid.ColumnResizeMode.PermanentFixedWidth;
                        col.ReadOnly = true;
                        col.HeaderStyles.Default.Image = ColumnImage;
                        // Unlike the Image branch, this setup declares byte[] as the cell data
                        // type and sets no editor.
                        col.DataType = typeof(byte[]);
                        //Adding image to header
                        if (ColumnImage != null)
                        {
                            col.HeaderText = "";
                            col.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
                        }
                        else
                        {
                            col.HeaderText = p_ColText;
                        }
                        col.FilterEditType = DevComponents.DotNetBar.SuperGrid.FilterEditType.CheckBoxList;
                        col.EnableFiltering = Tbool.False;
                        this.sysDataGridView2.PrimaryGrid.Columns.Add(col);
                        break;

                    case ColumnType.DateTime:
                        col = new GridColumn();
                        col.Name = p_ColName;
                        col.HeaderText = p_ColText;
                        col.Visible = Hidden;
                        col.AutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.ColumnHeader;
                        col.HeaderStyles.Default.Image = ColumnImage;
                        col.ReadOnly = true;
                        col.DataType = typeof(DateTime);
                        col.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
                        //Adding image to header
                        if (ColumnImage != null)
                        {
                            col.HeaderText = "";
                            col.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
                        }
                        else
                        {
                            col.HeaderText = p_ColText;
                        }
                        this.sysDataGridView2.PrimaryGrid.Columns.Add(col);
                        break;

                    case ColumnType.Double:
                        col = new GridColumn();
                        col.DataType = typeof(double);
                        col.Name = p_ColName;
                        col.Visible = Hidden;
                        col.HeaderStyles.Default.Image = ColumnImage;
                        col.AutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.ColumnHeader;
                        col.ReadOnly = true;
                        col.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
                        //Adding image to header
                        if (ColumnImage != null)
                        {
                            col.HeaderText = "";

                            col.HeaderStyles.Default.ImageAlignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleCenter;
                        }
                        else
                        {
                            col.HeaderText = p_ColText;
                        }
                        this.sysDataGridView2.PrimaryGrid.Columns.Add(col);
                        break;

                    // Any other ColumnType value adds no column.
                    default:

                        break;
                }
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "addColToTreeListView", ex);
            }

        }

        #endregion

        /// <summary>
        /// Returns true when the key maps to a known action and false otherwise, so unmapped keys
        /// can be handled elsewhere.
        /// </summary>
        internal bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Reloads the shortcut map from ResourceFetcher.LocalManager on every call, so changes
            // to that dictionary take effect at the next key press.
            m_objCommon.m_strShortcutKeys = ResourceFetcher.LocalManager.m_dictShortcutKeys;

            string keyVal = string.Empty;

            // The lookup key is the full Keys value including modifier bits; for example Ctrl+A is
            // Keys.Control (131072) plus Keys.A (65), which gives 131137. A key not in the map
            // leaves keyVal empty and falls through to default.
            if (m_objCommon.m_strShortcutKeys.ContainsKey(Convert.ToInt32(keyData)))
            {
                m_objCommon.m_strShortcutKeys.TryGetValue(Convert.ToInt32(keyData), out keyVal);
            }

            switch (keyVal)
            {
                // For up and down, the active row's "Tag" cell must hold a GenericItemID, which
                // eRaiseEvent passes to the matching item event. With no active row, or a Tag of
                // another type, the exception is logged.
                case "down":
                case "up":
                    try
                    {
                        GridRow myGridRow = null;
                        myGridRow = (DevComponents.DotNetBar.SuperGrid.GridRow)sysDataGridView2.PrimaryGrid.ActiveRow;
                        GenericItemID gItem = (GenericItemID)myGridRow["Tag"].Value;
                        eRaiseEvent(gItem);//Property Window property is updated.
                        sysDataGridView2.Focus();
                    }
                    catch (Exception ex)
                    {
                        MainUserControl.LogError(CLASS_NAME, "ProcessCmdKey", ex);
                    }
                    break;
                case "check":
                    try
                    {
                        GridRow myGridRow = null;
                        myGridRow = (DevComponents.DotNetBar.SuperGrid.GridRow)sysDataGridView2.PrimaryGrid.ActiveRow;

                        // Toggles the "Select All" cell and the row's Checked flag together, so
                        // the two stay in agreement.
                        if (!myGridRow.Checked)
                        {
                            myGridRow["Select All"].Value = true;
                            myGridRow.Checked = true;
                        }
                        else
                        {
                            myGridRow["Select All"].Value = false;
                            myGridRow.Checked = false;
                        }
                        sysDataGridView2.Focus();

                    }
                    catch (Exception ex)
                    {
                        MainUserControl.LogError(CLASS_NAME, "ProcessCmdKey", ex);
                    }
                    break;
                case "checkall":
                    // Only ever checks all rows and never unchecks them; it has no effect while
                    // HeaderCheckDisable is true.
                    HeaderCheckBox_CheckedChanged(true);
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Converts Byte Array to Image
        /// </summary>
        /// <param name="imageBytes"></param>
        /// <returns></returns>
        internal Image GetImageFromByteArray(byte[] imageBytes)
        {
            // The MemoryStream is left open because GDI+ needs the source stream to stay alive for
            // as long as the Image built from it. Null input or bytes that are not an image throw;
            // the exception is logged and null is returned.
            Image returnImage = null;
            try
            {

                MemoryStream ms = new MemoryStream(imageBytes);
                returnImage = Image.FromStream(ms);
                return returnImage;
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "GetImageFromByteArray", ex);
            }
            return returnImage;

        }

        #region Private Methods
        /// <summary>
        /// Raise event on selcted row
        /// </summary>
        /// <param name="MailID"></param>
        private void eRaiseEvent(GenericItemID MailID)
        {
            // Checks JournalID first, then TaskID, then NoteID; any other GenericItemID raises no
            // event. An exception from a handler, or from an event with no subscriber, is
            // discarded silently.
            try
            {

                if (MailID is JournalID)
                {
                    eGetJournalObject(MailID);
                }
                else if (MailID is TaskID)
                {
                    eGetTaskObject(MailID);
                }
                else if ((MailID is NoteID))
                {
                    eGetNoteObject(MailID);
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }

}
