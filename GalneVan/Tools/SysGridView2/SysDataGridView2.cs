/*
 * Extends the SuperGrid control with two ways to fill a virtual-mode grid. In DATA mode the caller
 * supplies a DataTable through SetVirtualDataSource, whose row count sizes the grid, and can fill
 * rows itself by handling event_LoadVirtulRow_Gridview. In DATABASE mode InitializeDatabaseMode
 * builds a DataRetriever and a Cache on a background worker, and cells are pulled from the cache
 * as rows load. Column filter and sort events turn the user's choices into SQL-style clauses held
 * in one shared FilterParams, which a second worker uses to rebuild the cache and reset the row
 * count. Each worker run is paired with a modal progress dialog that the worker's completion
 * handler closes.
 */
#region NAMESPACES

using System;
using System.Collections.Generic;
using System.Data;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar.SuperGrid;
using Logger;
using SYSLocalLibrary;
using GalneVan.Tools.SysGridView2;
using GalneVan.Tools.SysGridView2.Model;
using GalneVan.Tools.SysGridView2.Enumerators;

#endregion NAMESPACES

namespace GalneVan.Tools.SysGridView2
{
	/// <summary>
	/// Class with SysDataGridView2
	/// </summary>
	public class SysDataGridView2 : SuperGridControl
	{
		#region PUBLIC_VARIABLES

		// Delegates
		public delegate bool LoadVirtulRowDelegate(object sender, GridVirtualRowEventArgs e);
		/// <summary>
		/// Raised only in DATA mode with virtual mode on, from superGrid_LoadVirtualRow, so the
		/// owner can fill each row itself; its bool result is ignored.
		/// </summary>
		public event LoadVirtulRowDelegate event_LoadVirtulRow_Gridview;

		// Variables
		private Mode mGridMode = Mode.DATA;

		public bool VirtualMode { get { return PrimaryGrid.VirtualMode; } set { PrimaryGrid.VirtualMode = value; } }

		public GridItemsCollection Rows { get { return PrimaryGrid.Rows; } }

		/// <summary>
		/// Switching to DATABASE attaches the filter, sort and row-load handlers. Switching to DATA
		/// detaches them, drops the retriever, cache and all rows and columns, and in virtual mode
		/// reattaches only the row-load handler so rows go to event_LoadVirtulRow_Gridview instead.
		/// </summary>
		public Mode GridMode
		{
			get
			{
				return mGridMode;
			}
			set
			{
				mGridMode = value;
				if (mGridMode == Mode.DATABASE)
				{
					RegisterEvents();
				}
				else if (mGridMode == Mode.DATA)
				{
					UnRegisterEvents();
					DeInitializeGrid();
					if (PrimaryGrid.VirtualMode)
					{
						// Removing before adding keeps a single subscription even when the setter
						// runs twice.
						this.LoadVirtualRow -= superGrid_LoadVirtualRow;

						this.LoadVirtualRow += superGrid_LoadVirtualRow;
					}
				}
			}
		}

		/// <summary>
		/// Loads the grid from a table on a background worker while a modal progress dialog blocks
		/// this call. The worker's completion handler closes the dialog, so by the time this
		/// returns InitializeGrid has finished, and the result is true only if it built a
		/// retriever.
		/// </summary>
		public bool InitializeDatabaseMode(StoreType dbType, string ConnectionString, string TableName)
		{
			if(GridMode != Mode.DATABASE)
			{
				GridMode = Mode.DATABASE;
			}

			// Both values must be set before the worker starts, since InitializeGrid reads them on
			// the worker thread and every database handler refuses to run while either is empty.
			connectionString = ConnectionString;
			mTableName = TableName;

			m_backGroundWorker_InitialProgress.RunWorkerAsync();

			Show_SysSuperGridProgresEvent();

			return m_retriever != null;
		}

		/// <summary>
		/// Points at PrimaryGrid once a source is set. SetColumnsOfGrid and
		/// GetCellElementOfSysGridView2 read columns through it, so it must be assigned before
		/// either runs.
		/// </summary>
		protected GridPanel panel;

		private SysSuperGridProgress m_progress;

		/// <summary>
		/// Runs InitializeGrid for the first load; a separate worker handles later filter and sort
		/// reloads.
		/// </summary>
		BackgroundWorker m_backGroundWorker_InitialProgress = new BackgroundWorker();

		BackgroundWorker m_backGroundWorker_FilterProgress = new BackgroundWorker();

		public static ExceptionLogger m_objLogFile = new ExceptionLogger("");

		/// <summary>
		/// DataTable shown in DATA mode via SetVirtualDataSource; its row count sets
		/// VirtualRowCount in UpdateSysGridView.
		/// </summary>
		public DataTable m_dtCacheSource;

		/// <summary>
		/// Independent copy of that table, made on each SetVirtualDataSource; ClearSysGridView
		/// empties its rows.
		/// </summary>
		public DataTable m_dtFilteredSource;

		/// <summary>
		/// Replaced by LocalManager's dictionary on every key press in ProcessCmdKey.
		/// </summary>
		internal Dictionary<int, string> m_strShortcutKeys = new Dictionary<int, string>();

		public static SYSLocalLibrary.ClassResourceManager LocalManager = new SYSLocalLibrary.ClassResourceManager(typeof(SysDataGridView2).Namespace + "." + typeof(SysDataGridView2).Namespace, typeof(SysDataGridView2).Assembly);


		#endregion PUBLIC_VARIABLES

		#region PRIVATE_VARIABLES

		/// <summary>
		/// Last combined filter text from combineFilter or PrepareDateFilter; the date path returns
		/// early when it is empty.
		/// </summary>
		string filter;
		/// <summary>
		/// Latest clause per column name, so filtering one column keeps the clauses of the others;
		/// cleared on a new load and by ClearColumnFilters.
		/// </summary>
		Dictionary<string, string> m_dictColumnFilters = new Dictionary<string, string>();
		DataRetriever m_retriever;
		/// <summary>
		/// Shared by the filter, sort and cell-loading code: the handlers write Filter and
		/// Sort_Columns into it, and the cache is given it for each cell.
		/// </summary>
		FilterParams m_objFilterParams;
		Cache memoryCache;
		string connectionString = null;
		string mTableName = null;
		
		#endregion PRIVATE_VARIABLES

		#region CONSTRUCTOR

		/// <summary>
		/// Constructor
		/// </summary>
		public SysDataGridView2()
		{
			SetSysGridProperties();

			// Remove-then-add pairs keep exactly one handler per worker event.
			m_backGroundWorker_InitialProgress.DoWork -= m_backGroundWorker_Progress_DoWork;
			m_backGroundWorker_InitialProgress.DoWork += m_backGroundWorker_Progress_DoWork;
			m_backGroundWorker_InitialProgress.RunWorkerCompleted -= m_backGroundWorker_Progress_RunWorkerCompleted;
			m_backGroundWorker_InitialProgress.RunWorkerCompleted += m_backGroundWorker_Progress_RunWorkerCompleted;
		
			m_backGroundWorker_FilterProgress.DoWork -= m_backGroundWorker_FilterProgress_DoWork;
			m_backGroundWorker_FilterProgress.DoWork += m_backGroundWorker_FilterProgress_DoWork;
			m_backGroundWorker_FilterProgress.RunWorkerCompleted -= m_backGroundWorker_FilterProgress_RunWorkerCompleted;
			m_backGroundWorker_FilterProgress.RunWorkerCompleted += m_backGroundWorker_FilterProgress_RunWorkerCompleted;
		}
		#endregion CONSTRUCTOR

		#region PRIVATE_FUNCTIONS

		/// <summary>
		/// De-initialize Grid
		/// </summary>
		private void DeInitializeGrid()
		{
			try
			{
				// Drops the database-mode state; a new InitializeDatabaseMode call rebuilds all
				// three.
				m_objFilterParams = null;
				m_retriever = null;
				memoryCache = null;

				PrimaryGrid.Columns.Clear();
				PrimaryGrid.Rows.Clear();

				panel = null;
			}
			catch(Exception ex)
			{
			}
		}

		/// <summary>
		/// Set Sys Grid Properties
		/// </summary>
		private void SetSysGridProperties()
		{
			try
			{
				//filter rows in grid
				this.PrimaryGrid.EnableColumnFiltering = true;

				//Shows filterring option above every column for documents
				this.PrimaryGrid.EnableFiltering = true;

				this.LicenseKey = "YOUR-SUPERGRID-LICENSE-KEY";
				this.PrimaryGrid.Filter.Visible = true;
				this.PrimaryGrid.ShowRowGridIndex = true;
				this.ForeColor = Color.FromArgb(190, 218, 255);
				this.Dock = System.Windows.Forms.DockStyle.None;
				this.BackColor = Color.White;
			}
			catch(Exception ex)
			{
			}
		}

		/// <summary>
		/// Intialization Grid
		/// </summary>
		private void InitializeGrid()
		{
			// Runs on the background worker thread, so only the data work happens here, and every
			// control change is marshalled to the UI thread through Invoke.
			try
			{
				//Create Filter Param
				m_objFilterParams = new FilterParams();                      //Filter Property and TableName Is Define in FilterParam Model
				// Starting a new table discards clauses kept for the previous table's columns.
				m_dictColumnFilters.Clear();
				m_objFilterParams.TableName = mTableName;
				//Create Sql Helper class for execute query and get response from sqlite

				m_retriever = new DataRetriever(connectionString, m_objFilterParams);

				memoryCache = new Cache(m_retriever, 16);

				// Read before Invoke so the count query runs on the worker thread, not the UI
				// thread.
				int rowCount = m_retriever.RowCount;

				// Invoke blocks the worker until the delegate finishes, so the worker's
				// completion, and with it the closing of the progress dialog, comes only after
				// columns and row count are set.
				this.Invoke((MethodInvoker)delegate
				{
					// set the datasource/rowcount for the panel to the virtual mode settings...

					panel = PrimaryGrid;

					panel.VirtualMode = true;

					//create filter panel
					this.PrimaryGrid.Filter.Visible = true;

					//Create All column with its property
					panel.Columns.Clear();
					// panel has just been set to PrimaryGrid, which SetColumnsOfGrid needs.
					SetColumnsOfGrid(m_retriever.Columns);

					BeginUpdate();

					//total records count
					PrimaryGrid.VirtualRowCount = rowCount;

					EndUpdate();
				});
			}
			catch(Exception ex)
			{
				m_objLogFile.LogError("SysDataGridView2", "InitializeGrid", ex);
				// With both nulled, InitializeDatabaseMode returns false and no cells are read
				// from a stale cache.
				m_retriever = null;
				memoryCache = null;
			}
		}

		/// <summary>
		/// Set Virtual Data Source
		/// </summary>
		/// <param name="p_objDataTable"></param>
		public void SetVirtualDataSource(DataTable p_objDataTable)
		{
			try
			{
				// Clearing first empties the previous copy and sets the row count to zero before
				// the new table is attached.
				ClearSysGridView();

				m_dtCacheSource = p_objDataTable;

				if(p_objDataTable != null)
				{
					// A null table leaves the previous, now emptied, copy in place.
					m_dtFilteredSource = p_objDataTable.Copy();
				}

				PrimaryGrid.VirtualMode = true;

				panel = PrimaryGrid;

				panel.DataSource = m_dtCacheSource;

				this.PrimaryGrid.Filter.Visible = true;

				// Sets VirtualRowCount to the new table's row count and selects the first row.
				UpdateSysGridView();
			}
			catch(Exception ex)
			{
			}
		}

		/// <summary>
		/// Clear Sys Grid View
		/// </summary>
		public void ClearSysGridView()
		{
			// Empties the copy, the loaded virtual rows, the panel and every column filter, hides
			// the filter row and leaves VirtualRowCount at zero; errors are logged.
			string strMethodName = "ClearSysGridView";

			try
			{
				if((m_dtFilteredSource != null) && (m_dtFilteredSource.Rows != null))
				{
					m_dtFilteredSource.Rows.Clear();
				}

				if(this.PrimaryGrid.VirtualRows != null)
				{
					this.PrimaryGrid.VirtualRows.Clear();
				}

				if(panel != null)
				{
					panel.ClearAll();
				}

				ClearColumnFilters();
				this.PrimaryGrid.Filter.Visible = false;

				// m_dtCacheSource still holds its table here, so this briefly sets the count from
				// it; the line after resets the count to zero.
				UpdateSysGridView();

				this.PrimaryGrid.VirtualRowCount = 0;

				this.Refresh();
			}
			catch(Exception excpt)
			{
				m_objLogFile.LogError("SysDataGridView2", strMethodName, excpt);
			}
			finally
			{
				GC.Collect();
			}
		}

		/// <summary>
		/// Clear Column Filters
		/// </summary>
		private void ClearColumnFilters()
		{
			try
			{
				// Clearing the stored clauses too means the next combineFilter starts from only
				// the column being edited.
				m_dictColumnFilters.Clear();
				if((this.PrimaryGrid.Columns != null) && (this.PrimaryGrid.Columns.Count > 0))
				{
					foreach(GridColumn gridColumn in this.PrimaryGrid.Columns)
					{
						// The per-column try keeps one failing column from stopping the rest being
						// cleared.
						try
						{
							gridColumn.FilterValue = "";
							gridColumn.FilterExpr = "";
							gridColumn.FilterDisplayValue = "";
						}
						catch(Exception excpt)
						{
							m_objLogFile.LogError("SysDataGridView2", " ClearColumnFilters foreach columns", excpt);
						}
					}
				}
			}
			catch(Exception excpt)
			{
				m_objLogFile.LogError("SysDataGridView2", " ClearColumnFilters", excpt);
			}
		}

		/// <summary>
		/// Update Sys Grid View
		/// </summary>
		public void UpdateSysGridView()
		{
			try
			{
				// With no table, as in DATABASE mode, nothing changes here.
				if((m_dtCacheSource != null) && (m_dtCacheSource.Rows != null))
				{
					this.BeginUpdate();

					this.PrimaryGrid.VirtualRowCount = m_dtCacheSource.Rows.Count;

					Focus();

					if(this.PrimaryGrid.FirstSelectableRow != null)
					{
						this.PrimaryGrid.FirstSelectableRow.IsSelected = true;
					}

					this.EndUpdate();
				}
			}
			catch
			{
				// A failure leaves an empty grid rather than a row count that may not match the
				// table.
				this.PrimaryGrid.VirtualRowCount = 0;

				//Do nothing
			}
		}

		/// <summary>
		/// Set Columns Of Grid Control
		/// </summary>
		/// <param name="Columns"></param>
		protected virtual void SetColumnsOfGrid(DataColumnCollection Columns)
		{
			// Builds one GridColumn per DataColumn with the same name and type and adds it through
			// panel; a null panel throws, and the catch leaves whatever columns were already
			// added.
			try
			{
				GridColumn gridColumn;
				//Generate each column in custom grid
				foreach(DataColumn column in Columns)
				{
					gridColumn = new GridColumn(column.ColumnName);
					gridColumn.FilterAutoScan = true;
					gridColumn.DataType = column.DataType;
					gridColumn.ColumnSortMode = ColumnSortMode.Single;

					// Comparing type names means a System.Boolean column gets the check box
					// editor, and its filter goes through the Boolean branch of
					// superGrid_FilterHeaderClick.
					if(gridColumn.DataType.Name == typeof(Boolean).Name)
					{
						gridColumn.EditorType = typeof(GridCheckBoxXEditControl);
					}

					if(gridColumn.DataType.Name == typeof(DateTime).Name)
					{
						// DateTime columns are filtered through the date picker in
						// superGrid_FilterHeaderClick; superGrid_FilterEndEdit acts only on String
						// columns.
						gridColumn.EditorType = typeof(GridDateTimePickerEditControl);

						//Adding Filter Panel
						gridColumn.FilterEditType = FilterEditType.DateTime;
					}

					//Adding New column
					panel.Columns.Add(gridColumn);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Register Events
		/// </summary>
		private void RegisterEvents()
		{
			// The first four handlers are removed before being added, so repeated calls from the
			// GridMode setter leave one subscription each.
			this.FilterEndEdit -= superGrid_FilterEndEdit;
			this.FilterHeaderClick -= superGrid_FilterHeaderClick;
			this.ColumnHeaderClick -= SysSuperGridControl_ColumnHeaderClick;
			this.LoadVirtualRow -= superGrid_LoadVirtualRow;

			this.FilterEndEdit += superGrid_FilterEndEdit;
			this.FilterHeaderClick += superGrid_FilterHeaderClick;
			this.ColumnHeaderClick += SysSuperGridControl_ColumnHeaderClick;
			this.LoadVirtualRow += superGrid_LoadVirtualRow;
			this.FilterCancelEdit += SysSuperGridControl_FilterCancelEdit;
			this.FilterBeginEdit += SysDataGridView2_FilterBeginEdit;
		}

		void SysDataGridView2_FilterBeginEdit(object sender, GridFilterBeginEditEventArgs e)
		{
		
		}

		void SysSuperGridControl_FilterCancelEdit(object sender, GridFilterCancelEditEventArgs e)
		{
		}

		/// <summary>
		/// Unregister Events
		/// </summary>
		private void UnRegisterEvents()
		{
			// Detaches the filter and row-load handlers; the header-click, cancel and begin-edit
			// handlers stay attached.
			this.FilterEndEdit -= superGrid_FilterEndEdit;
			this.FilterHeaderClick -= superGrid_FilterHeaderClick;
			this.LoadVirtualRow -= superGrid_LoadVirtualRow;
		}

		#region Events

		private void m_backGroundWorker_Progress_DoWork(object sender, DoWorkEventArgs e)
		{
			// Runs on the worker thread; InitializeGrid marshals its own UI updates.
			InitializeGrid();
		}

		private void m_backGroundWorker_Progress_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// Runs on the UI thread once InitializeGrid returns, closing the dialog
			// Show_SysSuperGridProgresEvent left open and so letting InitializeDatabaseMode
			// return.
			Hide_SysSuperGridProgresEvent();
		}
		/// <summary>
		/// Right context menu
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void SysSuperGridControl_ColumnHeaderClick(object sender, GridColumnHeaderClickEventArgs e)
		{
			try
			{
				// A right click offers the clicked column's name and "More...", with a new menu
				// built on every click; ConntextMenu_ItemClicked hides the column whose name is
				// picked.
				if(e.MouseEventArgs.Button == MouseButtons.Right)
				{
					ContextMenuStrip oItemList = new ContextMenuStrip();
					// The menu offers the clicked column for hiding.
					oItemList.Items.Add(e.GridColumn.Name);

					oItemList.Items.Add("More...");

					oItemList.ItemClicked += new ToolStripItemClickedEventHandler(ConntextMenu_ItemClicked);

					oItemList.Show(this, e.MouseEventArgs.Location);
				}
			}
			catch
			{
			}
		}
		#endregion Events

		/// <summary>
		/// Show Sys Super Grid Progress
		/// </summary>
		private void Show_SysSuperGridProgresEvent()
		{
			try
			{
				// While the modal dialog pumps messages, a filter edit ending would re-enter
				// superGrid_FilterEndEdit and try to start another run; detaching it for the
				// dialog's lifetime prevents that.
				this.FilterEndEdit -= superGrid_FilterEndEdit;

				m_progress = new SysSuperGridProgress();
				// Blocks the caller until Hide_SysSuperGridProgresEvent closes the dialog from a
				// worker's completion handler.
				m_progress.ShowDialog();

				this.FilterEndEdit += superGrid_FilterEndEdit;
			}
			catch
			{
			}
		}

		/// <summary>
		/// Hide Sys Super Grid Progres Event
		/// </summary>
		private void Hide_SysSuperGridProgresEvent()
		{
			try
			{
				if(m_progress != null)
				{
					m_progress.Close();
				}
			}
			catch
			{
				//Do nothing
			}
			finally
			{
				// Cleared even if Close throws, so the next Show creates a new dialog.
				m_progress = null;
			}
		}

		private void ConntextMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			try
			{
				string strItem = e.ClickedItem.Text;

				// The menu text is taken as a column name. "More..." does nothing, and a name with
				// no matching column throws inside the catch.
				if(string.Compare(strItem, "More...") != 0)
				{
					PrimaryGrid.Columns[strItem].Visible = false;
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// SuperGrid FilterEndEdit
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void superGrid_FilterEndEdit(object sender, GridFilterEndEditEventArgs e)
		{
			// Reruns the database query for String columns: the typed value becomes a like clause
			// combined with the other columns' clauses, and the filter worker reloads the cache
			// while the progress dialog is shown.
			try
			{
				//check vals if not present throw exception
				if(string.IsNullOrEmpty(connectionString) || string.IsNullOrEmpty(mTableName))
				{
					// The throw is caught below, so before InitializeDatabaseMode this handler
					// does nothing.
					throw new Exception("Database mode not intialized");
				}

				SuperGridControl superGrid = (SuperGridControl)sender;

				if(superGrid.ActiveFilterPanel == null)
					return;

				if(superGrid.ActiveFilterPanel != null && superGrid.ActiveFilterPanel.GridColumn.DataType.Name == "String")
				{
					filter = combineFilter(superGrid.ActiveFilterPanel.GridColumn.Name, prepareFilter(superGrid.ActiveFilterPanel.GridColumn));
					m_objFilterParams.Filter = filter;

					// When the worker is busy no new run starts, though the filter text has
					// already been written into m_objFilterParams.
					if((!m_backGroundWorker_FilterProgress.IsBusy))
					{
						m_backGroundWorker_FilterProgress.RunWorkerAsync(m_objFilterParams);

						Show_SysSuperGridProgresEvent();
					}
				}
			}
			catch ( Exception exp )
			{
				//catch all exp
			}
		}

		/// <summary>
		/// SuperGrid FilterHeaderClick
		/// It works for Date Filter
		/// </summary>
		private void superGrid_FilterHeaderClick(object sender, GridFilterHeaderClickEventArgs e)
		{
			// Handles the DateTime and Boolean filter cells, which superGrid_FilterEndEdit skips.
			try
			{
				//check vals if not present throw exception
				if(string.IsNullOrEmpty(connectionString) || string.IsNullOrEmpty(mTableName))
				{
					throw new Exception("Database mode not intialized");
				}

				SuperGridControl superGrid = (SuperGridControl)sender;

				if(superGrid.ActiveFilterPanel == null)
					return;

				//for date filter
				if(superGrid.ActiveFilterPanel.GridColumn.DataType.Name.ToLower() == typeof(DateTime).Name.ToLower())
				{
					DateFilterParams objDateFilter = new DateFilterParams();
					FilterPanel panel = superGrid.ActiveFilterPanel;
					objDateFilter.ColumnName = superGrid.ActiveFilterPanel.GridColumn.Name;

					if(superGrid.ActiveFilterPanel != null)
					{
						// The picker is modal; closing it with Canceled set leaves the filter
						// unchanged.
						FrmDateTimePicker objDateTimePicker = new FrmDateTimePicker();
						objDateTimePicker.ShowDialog();

						// Dates are written as yyyy-MM-dd both in the filter cell text, shown as
						// "from To to", and in the clause PrepareDateFilter builds.
						objDateFilter.DateFormat = "yyyy-MM-dd";
						if(objDateTimePicker.Canceled)
							return;

						objDateFilter.From_Date = GetFormattedDate(objDateTimePicker.m_FromDate, objDateFilter.DateFormat);
						objDateFilter.To_Date = GetFormattedDate(objDateTimePicker.m_ToDate, objDateFilter.DateFormat);
						// The cell text is set before the dates are checked, so it changes even
						// when PrepareDateFilter rejects the range.
						panel.GridColumn.FilterDisplayValue = objDateFilter.From_Date + " To " + objDateFilter.To_Date;
						panel.GridColumn.FilterValue = objDateFilter.From_Date + " To " + objDateFilter.To_Date;

						filter = PrepareDateFilter(objDateFilter);
					}

					// An empty result means the dates failed validation and an alert was shown, so
					// no query runs.
					if(string.IsNullOrEmpty(filter))
						return;

					filter = combineFilter(objDateFilter.ColumnName, filter);
					m_objFilterParams.Filter = filter;

					// If the filter worker is still running, RunWorkerAsync throws and the catch
					// below ends the handler before the dialog is shown.
					m_backGroundWorker_FilterProgress.RunWorkerAsync(m_objFilterParams);

					Show_SysSuperGridProgresEvent();
				}
				//this is for boolean
				else if(superGrid.ActiveFilterPanel.GridColumn.DataType.Name.ToLower() == typeof(Boolean).Name.ToLower())
				{
					if(superGrid.ActiveFilterPanel != null)
					{
						// prepareFilter returns null unless the value is "Checked" or "Unchecked",
						// and combineFilter then drops this column's clause while keeping the
						// others.
						filter = combineFilter(superGrid.ActiveFilterPanel.GridColumn.Name, prepareFilter(superGrid.ActiveFilterPanel.GridColumn));
					}

					m_objFilterParams.Filter = filter;

					m_backGroundWorker_FilterProgress.RunWorkerAsync(m_objFilterParams);

					Show_SysSuperGridProgresEvent();
				}
			}
			catch ( Exception exp )
			{
			}
		}

		/// <summary>
		/// superGrid LoadVirtual Row
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void superGrid_LoadVirtualRow(object sender, GridVirtualRowEventArgs e)
		{
			// Fills one row on demand. In DATABASE mode it reads from the cache after handling any
			// pending sort; in DATA mode it raises event_LoadVirtulRow_Gridview. Errors from
			// either path are swallowed.
			try
			{
				if(GridMode == Mode.DATABASE && VirtualMode)
				{
					GridPanel panel = e.GridPanel;

					//check vals if not present throw exception
					if(string.IsNullOrEmpty(connectionString) || string.IsNullOrEmpty(mTableName))
					{
						throw new Exception("Database mode not intialized");
					}

					// Sorting is checked first because a pending sort clears the loaded rows and
					// restarts the query in the new order.
					SortSuperGridColumns(e);

					GetCellElementOfSysGridView2(e);
				}
				else if(GridMode == Mode.DATA && VirtualMode && event_LoadVirtulRow_Gridview != null)
				{
					event_LoadVirtulRow_Gridview(sender, e);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Process Cmd Key
		/// </summary>
		/// <param name="msg"></param>
		/// <param name="keyData"></param>
		/// <returns></returns>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// Looks up the text bound to the pressed key code in LocalManager's shortcut table;
			// every key is then passed on to the base handler unchanged.
			m_strShortcutKeys = LocalManager.m_dictShortcutKeys;
			string strShortcutKey = "";

			if(m_strShortcutKeys.ContainsKey((int)keyData))
			{
				m_strShortcutKeys.TryGetValue((int)keyData, out strShortcutKey);
			}

				return base.ProcessCmdKey(ref msg, keyData);
		}

		/// <summary>
		/// Get Cell Element Of SysGridView2
		/// </summary>
		/// <param name="e"></param>
		protected virtual void GetCellElementOfSysGridView2(GridVirtualRowEventArgs e)
		{
			// Reads each cell by row index and column position from the cache, using the current
			// filter and sort; a null value shows as an empty string.
			try
			{
				
					GridRow row = e.GridRow;

					//fill each cell
					for(int i = 0; i < panel.Columns.Count; ++i)
					{
						try
						{
							// The per-cell try lets the rest of the row fill when one cell throws.
							e.GridRow.Cells[i].Value = memoryCache.RetrieveElement(row.Index, i, m_objFilterParams) == null ? string.Empty : memoryCache.RetrieveElement(row.Index, i, m_objFilterParams);
						}
						catch
						{ }
					}
				
			}
			catch(Exception excpt)
			{
				
			}
		}

		/// <summary>
		/// Checks if any column is sorted and refetch the new data
		/// </summary>
		/// <param name="e"></param>
		private void SortSuperGridColumns(GridVirtualRowEventArgs e)
		{
			// Turns a grid sort into a query sort: only the first sort column is used, its name
			// and direction go into m_objFilterParams.Sort_Columns, and the filter worker reloads
			// the data.
			try
			{
				GridPanel gridPanel = e.GridPanel;

				if(gridPanel.SortColumns.Count > 0)
				{
					// Drops the rows already loaded so they are fetched again in the new order.
					PrimaryGrid.VirtualRows.Clear();

					GridColumn column = gridPanel.SortColumns[0];

					// Example: a header clicked to descending stores that column's name with desc;
					// any other direction stores asc.
					if(column.SortDirection == SortDirection.Descending)
					{
						m_objFilterParams.Sort_Columns.ColumnName = column.Name;
						m_objFilterParams.Sort_Columns.sortorder = Enumerators.SortOrder.desc;

						if((!m_backGroundWorker_FilterProgress.IsBusy))
						{
							m_backGroundWorker_FilterProgress.RunWorkerAsync(m_objFilterParams);

							Show_SysSuperGridProgresEvent();
						}
					}
					else
					{
						m_objFilterParams.Sort_Columns.ColumnName = column.Name;
						m_objFilterParams.Sort_Columns.sortorder = Enumerators.SortOrder.asc;

						if((!m_backGroundWorker_FilterProgress.IsBusy))
						{
							m_backGroundWorker_FilterProgress.RunWorkerAsync(m_objFilterParams);

							Show_SysSuperGridProgresEvent();
						}
					}

					// Clearing the grid's sort list keeps the next row load from starting the same
					// reload again.
					gridPanel.SortColumns.Clear();
				}
			}
			catch
			{
			}
		}

		private void m_backGroundWorker_FilterProgress_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			try
			{
				// Runs on the UI thread after UpdateSysGridControl, closing the dialog on which
				// the handler that started the run is still blocked.
				Hide_SysSuperGridProgresEvent();
			}
			catch
			{
			}
		}

		private void m_backGroundWorker_FilterProgress_DoWork(object sender, DoWorkEventArgs e)
		{
			try
			{
				// The argument is the m_objFilterParams instance passed to RunWorkerAsync.
				FilterParams objFilterParams = e.Argument as FilterParams;

				UpdateSysGridControl(objFilterParams);
			}
			catch
			{
			}
		}

		private void UpdateSysGridControl(FilterParams p_objFilterParams)
		{
			// Runs on the worker thread: builds a new cache over the retriever with the current
			// filter params, creating a retriever first if there is none, then sets the new row
			// count on the UI thread.
			try
			{
				if(m_retriever != null)
				{
					memoryCache = new Cache(m_retriever, 16, m_objFilterParams);
				}
				else
				{
					m_retriever = new DataRetriever(connectionString, m_objFilterParams);
					memoryCache = new Cache(m_retriever, 16, m_objFilterParams);
				}

				// Read on the worker thread so the count query doesn't block the UI; Invoke then
				// waits until the grid has the new count before the worker completes.
				int rowCount = m_retriever.RowCount;

				this.Invoke((MethodInvoker)delegate
				{
					BeginUpdate();

					PrimaryGrid.VirtualRowCount = rowCount;

					EndUpdate();
				});
			}
			catch
			{
			}
		}
		#endregion PRIVATE_FUNCTIONS

		#region "  Filter   "
		/// <summary>
		/// Prepare the filter for the selected column
		/// </summary>
		/// <param name="gridColumn"></param>
		/// <returns>returns null if the selected column is not any of the required one</returns>
		private String prepareFilter(GridColumn gridColumn)
		{
			// Builds one column's where-clause from its filter value. It returns null for DateTime
			// columns, for any other unlisted type, and for Boolean values other than "Checked"
			// and "Unchecked".
			string filter = null;
			try
			{
				switch (gridColumn.DataType.Name)
				{
					case "DateTime": //for DateTime filter
						break;
					case "String":
						// Doubling each single quote keeps a quote in the typed text inside the
						// string literal: a Note value of it's gives Note like '%it''s%'. A null
						// filter value gives like '%%'.
						filter = gridColumn.Name + " like '%" + Convert.ToString(gridColumn.FilterValue).Replace("'", "''") + "%'";
						break;
					case "Boolean":
						if (gridColumn.FilterValue != null && gridColumn.FilterValue.ToString() == "Checked")
						{
							// Example: a column Active with filter value Checked gives Active = 1;
							// Unchecked gives Active = 0.
							filter = gridColumn.Name + " = 1";
						}
						else if (gridColumn.FilterValue != null && gridColumn.FilterValue.ToString() == "Unchecked")
						{
							filter = gridColumn.Name + " = 0";
						}
						break;
				}
			}
			catch
			{
			}

			return filter;
		}

		/// <summary>
		/// Keeps one column's filter beside those of the other filtered columns and returns them
		/// all joined with AND. An empty filter takes the column's away.
		/// </summary>
		private String combineFilter(string p_strColumnName, string p_strFilter)
		{
			// Example: with Name like '%ab%' stored, filtering Active to Checked yields (Name like
			// '%ab%') AND (Active = 1). A null or empty filter keeps the key but leaves its clause
			// out.
			m_dictColumnFilters[p_strColumnName] = p_strFilter;
			List<string> lstFilters = new List<string>();
			foreach(string strFilter in m_dictColumnFilters.Values)
			{
				if(!string.IsNullOrEmpty(strFilter))
					lstFilters.Add("(" + strFilter + ")");
			}
			// With no clauses left the result is an empty string.
			return string.Join(" AND ", lstFilters);
		}

		/// <summary>
		/// This fuction is for preparing the filter based on the selected column and its value
		/// </summary>
		/// <param name="p_FilterParams"></param>
		/// <returns></returns>
		private String PrepareDateFilter(DateFilterParams p_FilterParams)
		{
			// Builds an SQLite strftime comparison for one date column. Equal from and to dates
			// give an equality test and a valid range gives BETWEEN; a reversed or unreadable
			// range shows an alert and returns an empty string.
			string From_Date = string.Empty;
			string To_Date = string.Empty;
			string returnVal = string.Empty;
			try
			{
				// Reformatting yields an empty string for an unparsable date, which ValidateDates
				// then rejects.
				From_Date = GetFormattedDate(p_FilterParams.From_Date, "yyyy-MM-dd");
				To_Date = GetFormattedDate(p_FilterParams.To_Date, "yyyy-MM-dd");

				bool isDateCorrect = ValidateDates(From_Date, To_Date);

				if (isDateCorrect)
				{
					// Example: a column Created with different dates gives strftime(Created)
					// BETWEEN strftime('from') AND strftime('to'); the same date on both sides
					// gives strftime(Created) = strftime('from').
					if (string.Compare(From_Date, To_Date) != 0)
					{
						returnVal = "strftime(" + p_FilterParams.ColumnName + ") BETWEEN strftime('" + From_Date + "') AND strftime('" + To_Date + "')";
					}
					else
					{
						returnVal = "strftime(" + p_FilterParams.ColumnName + ") = strftime('" + From_Date + "') ";
					}
				}
				else
				{
					SysUtil.ShowAlert("", "Please select valid dates");
				}
			}
			catch (Exception ex)
			{
				// The exception passes to superGrid_FilterHeaderClick, whose catch ends the filter
				// click.
				throw ex;
			}
			return returnVal;
		}
		#endregion

		#region "  Util  "
		/// <summary>
		/// Validates the dates selected
		/// </summary>
		/// <param name="From_Date"></param>
		/// <param name="To_Date"></param>
		/// <returns></returns>
		private bool ValidateDates(string From_Date, string To_Date)
		{
			// True when from is on or before to; false when from is later or either string fails
			// to parse.
			string retVal = string.Empty;
			try
			{
				// Convert.ToDateTime parses with the current culture and throws on an empty
				// string, so a date GetFormattedDate could not read lands in the catch and returns
				// false.
				DateTime dtFromDate = Convert.ToDateTime(From_Date);
				DateTime dtToDate = Convert.ToDateTime(To_Date);
				if (dtFromDate > dtToDate)
				{
					return false;
				}
				else if (dtFromDate < dtToDate)
				{
					return true;
				}
				else
				{
					return true;
				}
			 }
				catch { }
			return false;
		}

		private String GetFormattedDate(string Date_Time, string format)
		{
			string returnVal = string.Empty;
			try
			{
				// Parses with the current culture and reformats; an unparsable input gives an
				// empty string instead of throwing.
				returnVal = Convert.ToDateTime(Date_Time).ToString(format);
			}
			catch { }
			return returnVal;
		}
		#endregion
	}
}
