/*
 * Shows a grid that maps each source mailbox (file path and selected name) to a target account and
 * validates that account row by row. The constructors take mailbox-to-credential maps and a folder
 * table, and LoadDataGridView_O365 fills the shared table
 * Settings.GeneralSettings.m_dtMailboxInfo, which is bound to mailboxGrid. When CSV credentials
 * are supplied, a BackgroundWorker runs the load while a ProgressView dialog runs on its own
 * thread; the dialog is closed when the worker completes. Each finished cell edit goes through
 * sysDataGridMailbox_CellEnd_Edit. That handler stores per-row credentials in
 * Settings.GeneralSettings.m_dictMbName_O365Object, keyed by the selected mailbox name in column
 * 1. It then validates them through a shared UserValidationPresenter, and SetValidatingImageToGrid
 * shows the result and raises ExportBtnVisible1. Column positions are fixed by getEmptyDataTable,
 * and every handler addresses cells by those indexes.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using TORTEZA.ADExchangeManager;
using Logger;
using System.ComponentModel;
using TORTEZA.Writer.SysWriterCommon;
using System.Drawing;
using GalneVan;
using System.Threading;
using AsyncHelpers;
using ExportUserValidation;

namespace ExportModule.UserControls
{
    public partial class MailboxMappingGridControl : UserControl
    {
        #region Private Members

        /// <summary>
        /// Static, and each constructor assigns a new logger here, so all instances log through the
        /// one created most recently.
        /// </summary>
        public static ExceptionLogger m_objLogFile;
        /// <summary>
        /// Maps a mailbox key to the credentials read from CSV. LoadDataGridView_O365 builds the
        /// key from the upper-cased folder identifier and sanitized name joined by a comma, for
        /// example "ID7,SALES". AddRowToDataGridView looks up the plain mailbox name instead. A
        /// non-empty map together with m_strExchUseCSV selects the background loading path.
        /// </summary>
        private Dictionary<string, UserCredentials> _dictMailboxToExchMailbox = new Dictionary<string, UserCredentials>();
        /// <summary>
        /// The edit handlers also use these two fields as scratch holders. They build a fresh
        /// credential object here, copy it into the shared dictionary, and then set the field back
        /// to null. A null value therefore tells the next edit to build a new one.
        /// </summary>
        private ExchangeUserCredentials _objIWUserCredentialsExch = null;
        private ExchangeUserCredentials _objIWUserCredentialsO365 = null;
        private DataColumn _newColumn = null;
        /// <summary>
        /// Created on the first validation and kept afterwards. ValidateMailbox and
        /// ValidateMailboxForRow only change SamAccountName on later calls, while
        /// ValidateMailboxWithCredentials replaces it outright.
        /// </summary>
        private UserValidationPresenter _objValidationPresenter = null;
        /// <summary>
        /// Exists only in the first constructor. DoWork sets it after Init, which releases the
        /// constructor's WaitOne; in the other constructors it stays null and DoWork skips the Set.
        /// </summary>
        private System.Threading.AutoResetEvent _objMainTaskEvent = null;
        /// <summary>
        /// Created once by InitBgWrker; its DoWork, RunWorkerCompleted and ProgressChanged handlers
        /// are attached only at creation.
        /// </summary>
        private BackgroundWorker _bgWorker;
        /// <summary>
        /// Created either on a separate thread by InitProgressView or inline by loadGrid.
        /// CloseProgressView polls this field until it is non-null before closing the window.
        /// </summary>
        private ProgressView _objProgView = null;
        /// <summary>
        /// Mailbox name to source file path; looked up when building folder entries and in
        /// AddRowToDataGridView.
        /// </summary>
        private Dictionary<string, string> _dictMbNameToFilePath;
        /// <summary>
        /// Holds the dictionary the second constructor receives as p_FolderID_MailBoxName, whose
        /// keys become the keys of _objMbNameReaderID.
        /// </summary>
        private Dictionary<string, string> _dictMbNameToMbID;
        private Dictionary<string, string> _dictObjIDToMbName;
        /// <summary>
        /// Every value must be a Settings.FolderNameEntry, because LoadDataGridView_O365 casts each
        /// one without a check; the hashtable enumeration order decides the row order.
        /// </summary>
        private Hashtable _objMbNameReaderID = new Hashtable();
        /// <summary>
        /// Raised by SetValidatingImageToGrid after each validation, with true when the row
        /// validated. The call is made directly, so a subscriber must be attached before any row is
        /// validated.
        /// </summary>
        public event ExportBtnVisible ExportBtnVisible1;
        /// <summary>
        /// Result of the latest validation, read by SetValidatingImageToGrid. The edit handlers
        /// reset it to false after each use, so a true result cannot carry over to the next row.
        /// </summary>
        private bool m_blIsValidated = false;
        /// <summary>
        /// Server and directory addresses copied from the shared EXCHANGE credentials in the
        /// constructors. Each per-row credential object built in the edit handlers receives the
        /// same values.
        /// </summary>
        private String _strIp = "";
        private String _strSIpExch = "";
        /// <summary>
        /// Version copied alongside the addresses and likewise stamped onto every per-row EXCHANGE
        /// credential object.
        /// </summary>
        private ExchangeVersion _objExVer;
        #endregion

        #region Delegates

        /// <summary>
        /// Handler signature for ExportBtnVisible1; the argument is the validation result of the
        /// row just processed.
        /// </summary>
        public delegate void ExportBtnVisible(bool p_blDisable);
        /// <summary>
        /// Used with BeginInvoke to move sysDataGridMailbox_CellEnd_Edit_Cliecked onto the grid's
        /// thread when an edit notification arrives from another thread.
        /// </summary>
        private delegate void CellEndEditSafeHandler(DataGridViewCellEventArgs e);
        /// <summary>
        /// Used to marshal sysDataGridMailbox_CellBeginEdit_Clicked onto the grid's thread.
        /// </summary>
        private delegate void CellBeginEditHandler(DataGridViewCellCancelEventArgs e);
        /// <summary>
        /// Used by sysDataGridMailbox_CellEndEditClicked to marshal
        /// sysDataGridMailbox_CellEndEdit_Clicked.
        /// </summary>
        private delegate void CellEndEditHandler(DataGridViewCellEventArgs e);
        /// <summary>
        /// Parameterless delegate through which Init and LoadDataGridView_O365 re-run themselves on
        /// the grid's thread via Invoke.
        /// </summary>
        private delegate void RefreshRowsHandler();

        #endregion

        #region Constructor
        /// <summary>
        /// Loads the grid through the background worker unconditionally and blocks until DoWork has
        /// finished Init, while the progress dialog runs on a thread of its own.
        /// </summary>
        public MailboxMappingGridControl(Dictionary<string, UserCredentials> p_lstMailboxToExport)
        {
            m_objLogFile = new ExceptionLogger("MailboxMappingGridControl");
            _dictMailboxToExchMailbox = p_lstMailboxToExport;
            InitializeComponent();
            // The worker must exist before the busy check and RunWorkerAsync below.
            InitBgWrker();
            // Created before RunWorkerAsync so that DoWork finds it non-null and signals it.
            _objMainTaskEvent = new System.Threading.AutoResetEvent(false);

            //Setup progress pop-up window.
            Thread progressForm_InitThread = new Thread(InitProgressView);
            // ShowDialog runs its own message loop on this new thread, so the constructor is not
            // held by the dialog, only by the wait below.
            progressForm_InitThread.Start();

            while ( _bgWorker.IsBusy == true);

            // The worker was just created, so it is idle here and RunWorkerAsync is reached.
            if ( _bgWorker.IsBusy == false)
            {
                //Fires bgWorker - DoWork
                _bgWorker.RunWorkerAsync();
                // Holds the constructor until DoWork has run Init and called Set, so the grid is
                // filled by the time the control is returned.
                _objMainTaskEvent.WaitOne();
            }
        }
        /// <summary>
        /// Builds the column schema that every other method relies on by index. With the EXCHANGE
        /// target and no impersonation, the columns are 0 File Path, 1 Selected Mailbox Name, 2
        /// account, 3 Account Password and 4 Validate. Otherwise Validate sits at 3. The hidden
        /// columns follow.
        /// </summary>
        internal DataTable getEmptyDataTable()
        {
            // The table is built fresh on each call; callers store it in
            // Settings.GeneralSettings.m_dtMailboxInfo, replacing any earlier table.
            DataTable dtMailboxInfo = new DataTable();
            try
            {
                // Read-only DataColumns also make the bound grid cells read-only, so the user can
                // only edit the account and password cells.
                DataColumn FilePath = dtMailboxInfo.Columns.Add("File Path", typeof(string));
                FilePath.ReadOnly = true;

                DataColumn SelectedMbName = dtMailboxInfo.Columns.Add("Selected Mailbox Name", typeof(string));
                SelectedMbName.ReadOnly = true;

                // The export type string picks only the header text of column 2. Any value other
                // than "LIVE EXCHANGE" gets the second header.
                if (Settings.GeneralSettings.m_strSelectedExportType == "LIVE EXCHANGE")
                    dtMailboxInfo.Columns.Add("Exchange Mailbox Name", typeof(string));
                else
                    dtMailboxInfo.Columns.Add("Office 365 Account Name", typeof(string));

                // Only the EXCHANGE target without impersonation gets a password column. This
                // pushes Validate from index 3 to index 4, which is why later code tests the same
                // two settings before choosing a column.
                if (ExportOptionView.ExpAs == Settings.ExportAs.EXCHANGE)
                {
                    if (!Settings.GeneralSettings.m_useImpersonationExch)
                        dtMailboxInfo.Columns.Add("Account Password", typeof(string));
                }
                // Holds the valid, invalid, unknown or loading image for the row.
                DataColumn dtColValid = dtMailboxInfo.Columns.Add("Validate", typeof(Image));

                // Carries FolderNameEntry.ParentName for the row. The "Hidden" extended property
                // marks it, and LoadDataGridView_O365 also hides the grid column explicitly.
                DataColumn objColumn = new DataColumn("ReaderId_MailboxId", typeof(string));
                objColumn.ExtendedProperties.Add("Hidden", true);
                dtMailboxInfo.Columns.Add(objColumn);

                // Added under the same condition that LoadDataGridView_O365 uses to hide the
                // column by name. The two checks must stay alike, or hiding a missing column
                // fails.
                if (Settings.GeneralSettings.m_strSelectedExportType == "LIVE EXCHANGE")
                {
                    objColumn = new DataColumn("User SMTP Address", typeof(string));
                    objColumn.ExtendedProperties.Add("Hidden", true);
                    dtMailboxInfo.Columns.Add(objColumn);
                }
            }
            catch (Exception)
            {

            }
            // On an exception the empty catch above returns the table with only the columns added
            // before the failure.
            return dtMailboxInfo;
        }
        /// <summary>
        /// Builds the folder hashtable from the two dictionaries, then either starts background
        /// loading for CSV mode or loads the grid directly on this thread.
        /// </summary>
        public MailboxMappingGridControl(Dictionary<string, UserCredentials> m_dictMailboxToExchMailbox, Dictionary<string, string> m_dictMailboxNames_FilePath, Dictionary<string, string> p_FolderID_MailBoxName)
        {
            m_objLogFile = new ExceptionLogger("MailboxMappingGridControl");
            _dictMailboxToExchMailbox = m_dictMailboxToExchMailbox;
            _dictMbNameToMbID = p_FolderID_MailBoxName;
            // Replaces the shared table with a fresh schema before any row is added. Rows from a
            // previous control are therefore not kept.
            Settings.GeneralSettings.m_dtMailboxInfo = this.getEmptyDataTable();
            _dictMbNameToFilePath = m_dictMailboxNames_FilePath;
            // LoadDataGridView_O365 reads the hashtable: one entry per folder ID with its file
            // path and mailbox name, as the hashtable constructor is given.
            foreach (KeyValuePair<string, string> objEntry in p_FolderID_MailBoxName)
            {
                string strFilePath = null;
                // TryGetValue leaves strFilePath null when the mailbox name has no path; the entry
                // is still created with that null path.
                _dictMbNameToFilePath.TryGetValue(objEntry.Value, out strFilePath);
                // The indexer overwrites an existing key rather than throwing, so a repeated
                // folder ID keeps only its last entry.
                _objMbNameReaderID[objEntry.Key] = new Settings.FolderNameEntry(strFilePath, objEntry.Value, objEntry.Key);
            }
            // The grid exists only from here on; everything above works on data alone.
            InitializeComponent();

            // Picks which shared credential object to keep. The EXCHANGE branch also copies the
            // addresses and version, so Settings.GeneralSettings.m_objExchangeUserCredentials must
            // be set when that target is chosen.
            if (ExportOptionView.ExpAs == Settings.ExportAs.EXCHANGE)
            {
                _objIWUserCredentialsExch = Settings.GeneralSettings.m_objExchangeUserCredentials;
                _strSIpExch = Settings.GeneralSettings.m_objExchangeUserCredentials.ExchangeActDirIP;
                _strIp = Settings.GeneralSettings.m_objExchangeUserCredentials.ExchangeServerIP;
                _objExVer = Settings.GeneralSettings.m_objExchangeUserCredentials.ExchangeVersion;
            }
            else
                _objIWUserCredentialsO365 = Settings.GeneralSettings.m_objO365UserCredentials;

            // In CSV mode with entries, the dialog thread and the worker start and the constructor
            // returns at once. There is no wait here, because _objMainTaskEvent is null in this
            // constructor.
            if (_dictMailboxToExchMailbox.Count != 0 && Settings.GeneralSettings.m_strExchUseCSV)
            {
                InitBgWrker();
                Thread progressForm_InitThread = new Thread(InitProgressView);
                progressForm_InitThread.Start();
                _bgWorker.RunWorkerAsync();
            }
            else
            {
                // Without CSV entries the rows are added on this thread, and the grid is opened
                // for editing afterwards.
                LoadDataGridView_O365();
                mailboxGrid.ReadOnly = false;
            }
        }
        /// <summary>
        /// Takes a ready hashtable of FolderNameEntry values. In CSV mode with entries it loads
        /// nothing, and loadGrid has to be called to fill the grid.
        /// </summary>
        public MailboxMappingGridControl(Hashtable p_mailboxName_ReaderID_MapHash, Dictionary<string, UserCredentials> m_dictMailboxToExchMailbox)
        {
            m_objLogFile = new ExceptionLogger("MailboxMappingGridControl");
            _dictMailboxToExchMailbox = m_dictMailboxToExchMailbox;
            _objMbNameReaderID = p_mailboxName_ReaderID_MapHash;
            Settings.GeneralSettings.m_dtMailboxInfo = this.getEmptyDataTable();
            InitializeComponent();

            if (ExportOptionView.ExpAs == Settings.ExportAs.EXCHANGE)
            {
                _objIWUserCredentialsExch = Settings.GeneralSettings.m_objExchangeUserCredentials;
                _strSIpExch = Settings.GeneralSettings.m_objExchangeUserCredentials.ExchangeActDirIP;
                _strIp = Settings.GeneralSettings.m_objExchangeUserCredentials.ExchangeServerIP;
                _objExVer = Settings.GeneralSettings.m_objExchangeUserCredentials.ExchangeVersion;
            }
            else
                _objIWUserCredentialsO365 = Settings.GeneralSettings.m_objO365UserCredentials;

            // The negation of the CSV test used elsewhere: the direct load runs only when CSV
            // credentials are off or the map is empty.
            if (!(_dictMailboxToExchMailbox.Count != 0 && Settings.GeneralSettings.m_strExchUseCSV))
            {
                LoadDataGridView_O365();
                // Turning sorting off keeps display order equal to insertion order. The running
                // row counter in LoadDataGridView_O365 and the row-indexed handlers depend on
                // that.
                if (mailboxGrid.Columns.Count > 0)
                {
                    foreach (DataGridViewColumn column in mailboxGrid.Columns)
                    {
                        column.SortMode = DataGridViewColumnSortMode.NotSortable;
                    }
                }
                // The designer starts the grid read-only; columns marked read-only in the
                // DataTable remain locked after this.
                mailboxGrid.ReadOnly = false;
                mailboxGrid.Refresh();
            }
        }

        /// <summary>
        /// Runs the background load for the CSV case and blocks on the modal dialog until
        /// RunWorkerCompleted closes it. RunWorkerAsync comes before ShowDialog, so Init's Invoke
        /// onto this thread is served by the dialog's message loop. Calling this again while the
        /// worker is busy makes RunWorkerAsync throw.
        /// </summary>
        public void loadGrid()
        {
            if (_dictMailboxToExchMailbox.Count != 0 && Settings.GeneralSettings.m_strExchUseCSV)
            {
                InitBgWrker();
                _objProgView = new ProgressView();
                _objProgView.StopRequested += new ProgressView.FilePathHandler(progressView_StopRequested);
                _objProgView.BringToFront();
                _bgWorker.RunWorkerAsync();
                _objProgView.ShowDialog();
            }
        }
        private void getMailboxesFromGrid()
        {
            foreach (DataColumn l_objSrcColumn in mailboxGrid.Columns)
            {
                Settings.GeneralSettings.m_dtMailboxInfo.Columns.Add(l_objSrcColumn);
            }
            foreach (DataRow l_objSrcRow in mailboxGrid.Rows)
            {
                Settings.GeneralSettings.m_dtMailboxInfo.Rows.Add(l_objSrcRow);
            }
        }
        #endregion

        #region CSV to GRID to DataTable

        /// <summary>
        /// Runs on its own thread; ShowDialog blocks that thread until CloseProgressForm closes the
        /// window through Invoke.
        /// </summary>
        private void InitProgressView()
        {
            _objProgView = new ProgressView();
            // Wires the dialog's stop link to progressView_StopRequested.
            _objProgView.StopRequested += new ProgressView.FilePathHandler(progressView_StopRequested);
            _objProgView.BringToFront();
            _objProgView.ShowDialog();
        }

        /// <summary>
        /// Sets the flag that LoadDataGridView_O365 checks before each row, so loading stops at the
        /// next row. The link is disabled so stop can only be requested once. The export-type
        /// argument is ignored.
        /// </summary>
        private void progressView_StopRequested(string strSelectedExportType)
        {
            Settings.ExportModuleState.IsRetryEnabled = true;
            _objProgView.sysLnkStop.Enabled = false;
        }
        /// <summary>
        /// Idempotent: the null check keeps handlers from being attached twice when the
        /// constructors and loadGrid both call it.
        /// </summary>
        private void InitBgWrker()
        {
            if (_bgWorker == null)
            {
                _bgWorker = new BackgroundWorker();
                _bgWorker.WorkerReportsProgress = true;
                _bgWorker.DoWork += new DoWorkEventHandler(bgWorker_DoWork);
                _bgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgWorker_RunWorkerCompleted);
                _bgWorker.ProgressChanged += new ProgressChangedEventHandler(bgWorker_ProgressChanged);
            }
        }

        private void bgWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {

        }

        /// <summary>
        /// This method executes during BackgroundWorker DoWork method execution thread
        /// </summary>
        private void bgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Init moves itself onto the grid's thread when needed, so the signal below fires only
            // after the rows are loaded.
            Init();
            if (_objMainTaskEvent != null)
                _objMainTaskEvent.Set();
        }

        /// <summary>
        /// This method executes after BackgroundWorker is completed.
        /// </summary>
        private void bgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Closing happens only on completion, so the dialog stays up for the whole load.
            CloseProgressView();
        }

        /// <summary>
        /// Close Progress bar
        /// </summary>
        private void CloseProgressView()
        {
            // CloseProgressForm must run on the thread that created the dialog, which may be the
            // separate thread started by InitProgressView.
            MethodInvoker _mInvoker = new MethodInvoker(CloseProgressForm);
            // The window may still be starting on its own thread; one already closed (its
            // DialogResult set) gets no handle again and is not waited for.
            while (_objProgView == null || (!_objProgView.IsHandleCreated && _objProgView.DialogResult == DialogResult.None))
                Thread.Sleep(10);
            // Invoke blocks until the dialog's own thread has closed and disposed it.
            if (_objProgView.IsHandleCreated)
                _objProgView.Invoke(_mInvoker);
        }
        /// <summary>
        /// load data from CSV to DataTable.
        /// </summary>
        private void Init()
        {
            try
            {
                // Off the grid's thread, Init re-runs itself through Invoke, which blocks until it
                // finishes, and then returns. This keeps grid access on one thread.
                if (mailboxGrid.InvokeRequired)
                {
                    mailboxGrid.Invoke(new RefreshRowsHandler(Init));
                    return;
                }
                // Both fields are reloaded from the shared settings, because the edit handlers may
                // have set them to null.
                _objIWUserCredentialsExch = Settings.GeneralSettings.m_objExchangeUserCredentials;
                _objIWUserCredentialsO365 = Settings.GeneralSettings.m_objO365UserCredentials;
                LoadDataGridView_O365();
                if (mailboxGrid.Columns.Count > 0)
                {
                    foreach (DataGridViewColumn column in mailboxGrid.Columns)
                    {
                        column.SortMode = DataGridViewColumnSortMode.NotSortable;
                    }
                }
                mailboxGrid.ReadOnly = false;
                mailboxGrid.Refresh();
                // RefreshEdit pushes the fresh values into any cell that is in edit mode.
                mailboxGrid.RefreshEdit();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Null checks make repeated calls harmless. Setting the field to null after Dispose means
        /// a later call does nothing.
        /// </summary>
        private void CloseProgressForm()
        {
            if (_objProgView != null)
            {
                _objProgView.Close();
                _objProgView.Dispose();
                _objProgView = null;
            }
        }
        /// <summary>
        /// Add single mailbox to grid which is opned by Admin.
        /// </summary>
        /// <param name="p_strMailboxName">Mailbox Display Name</param>
        private void AddRowToDataGridView(string p_strMailboxName)
        {
            //to acccess Mailbox properties
            string l_strExchName = null;
            UserCredentials l_objTempUC = null;
            string l_strFilePath = null;
            // The row comes from the shared table, so that table must already carry the schema
            // from getEmptyDataTable.
            DataRow dtRow = Settings.GeneralSettings.m_dtMailboxInfo.NewRow();
            Type l_objType = null;
            DataGridViewCellStyle l_cellStyle = new DataGridViewCellStyle();
            string l_strMailbosFrmImpType = Settings.GeneralSettings.m_strSelectedExportType.ToLower();
            try
            {
                if (!mailboxGrid.InvokeRequired)
                {
                    // Looks up the plain mailbox name, not the comma-joined key used by
                    // LoadDataGridView_O365.
                    _dictMailboxToExchMailbox.TryGetValue(p_strMailboxName, out l_objTempUC);

                    // When the name is missing, l_objTempUC stays null, this line throws, and the
                    // catch below logs it; no row is added.
                    l_strExchName = l_objTempUC.UserName;

                    m_blIsValidated = false;
                    // Runs validation synchronously; the grid's thread waits until the thread-pool
                    // work signals completion.
                    m_blIsValidated = ValidateMailbox(l_strExchName, l_strMailbosFrmImpType);

                    //Set strikeout for mailbox name
                    Font l_fontSet = new Font("Segoe UI", 8.25F);

                    l_cellStyle.Font = new Font(l_fontSet, FontStyle.Strikeout);

                    _dictMbNameToFilePath.TryGetValue(p_strMailboxName, out l_strFilePath);
                    // With no known path, column 0 stays empty (DBNull) rather than holding an
                    // empty string.
                    if (!String.IsNullOrEmpty(l_strFilePath))
                    {
                        dtRow[0] = l_strFilePath;
                    }

                    dtRow[1] = p_strMailboxName;
                    dtRow[2] = l_strExchName;

                    // Stores the result image in column 3 of the table row.
                    if (m_blIsValidated)
                    {
                        dtRow[3] = Properties.Resources.valid;
                    }
                    else
                    {
                        dtRow[3] = Properties.Resources.Invalid;
                    }
                    Settings.GeneralSettings.m_dtMailboxInfo.Rows.Add(dtRow);
                    // Re-binding after each add makes the new row visible in the grid.
                    mailboxGrid.DataSource = Settings.GeneralSettings.m_dtMailboxInfo;
                }
                else
                {
                    // From another thread it does not add the single row; it reloads every row
                    // through LoadDataGridView_O365 on the grid's thread instead.
                    mailboxGrid.Invoke(new RefreshRowsHandler(LoadDataGridView_O365));
                }
                // Runs the end-edit logic for column 2 of row 0, the first grid row, whichever row
                // was added.
                sysDataGridMailbox_CellEnd_Edit(mailboxGrid, new DataGridViewCellEventArgs(2, 0));
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown, so callers cannot tell a failed add from
                // a successful one.
                m_objLogFile.LogDebug("MailboxMappingGridControl", " AddRowToDataGridView", ex);
            }
        }

        /// <summary>
        /// Add all mailboxes from the hashtable to grid.
        /// </summary>
        private void LoadDataGridView_O365()
        {
            // Adds one row per hashtable entry. With CSV credentials, it validates each row as
            // soon as the row is bound.
            string l_strExchName = null;
            string l_strExchPass = null;
            UserCredentials l_objTempUC = null;
            int l_iRowCount = 0;
            Type l_objType = null;
            DataRow dtRow;
            DataGridViewCellStyle l_cellStyle = new DataGridViewCellStyle();
            try
            {
                // Clear removes rows but keeps the columns. It runs before the thread check, so a
                // marshalled call clears twice, which has no further effect.
                Settings.GeneralSettings.m_dtMailboxInfo.Clear();
                if (!mailboxGrid.InvokeRequired)
                {
                    //Set Strikeout for Mailboxname
                    Font l_fontSet = new Font("Segoe UI", 8.25F);

                    l_cellStyle.Font = new Font(l_fontSet, FontStyle.Strikeout);

                    // Hashtable enumeration follows hash order, not insertion order, so rows need
                    // not appear in the order the folders were supplied.
                    foreach (DictionaryEntry item in _objMbNameReaderID)
                    {
                        // Set by the dialog's stop link. Breaking leaves the rows added so far in
                        // place.
                        if (Settings.ExportModuleState.IsRetryEnabled)
                            break;

                        Settings.FolderNameEntry objMailbox = (Settings.FolderNameEntry)item.Value;

                        dtRow = Settings.GeneralSettings.m_dtMailboxInfo.NewRow();
                        // Column 0 (File Path) receives the entry's FolderIdentifier and column 1
                        // its SanitizedFolderName.
                        dtRow[0] = objMailbox.FolderIdentifier;
                        dtRow[1] = objMailbox.SanitizedFolderName;
                        if (Settings.GeneralSettings.m_strExchUseCSV)
                        {
                            //Get Values of Mailbox Name and PWD from  Dictionary using FilePath
                            _dictMailboxToExchMailbox.TryGetValue(objMailbox.FolderIdentifier.ToUpper() + "," + objMailbox.SanitizedFolderName.ToUpper(), out l_objTempUC);

                            // Without a match, the account and password cells stay empty.
                            if (l_objTempUC != null)
                            {
                                l_strExchName = l_objTempUC.UserName;
                                dtRow[2] = l_strExchName;

                                l_strExchPass = l_objTempUC.UserPass;
                                // Column 3 is the Account Password column only in the EXCHANGE
                                // layout without impersonation.
                                dtRow[3] = l_strExchPass;
                            }
                        }
                        else
                            dtRow[2] = "<enter user email id & press enter>";

                        // The Unknown image goes into the Validate column, at index 3 or 4
                        // depending on whether getEmptyDataTable added a password column.
                        if (ExportOptionView.ExpAs == Settings.ExportAs.EXCHANGE)
                        {
                            if (Settings.GeneralSettings.m_useImpersonationExch)
                                dtRow[3] = Properties.Resources.Unknown;
                            else
                                dtRow[4] = Properties.Resources.Unknown;
                        }
                        else if (ExportOptionView.ExpAs == Settings.ExportAs.Office365)
                        {
                            dtRow[3] = Properties.Resources.Unknown;
                        }
                        mailboxGrid.Refresh();

                        // Sets the hidden column by name, so it does not depend on the column
                        // positions.
                        dtRow["ReaderId_MailboxId"] = objMailbox.ParentName;
                        Settings.GeneralSettings.m_dtMailboxInfo.Rows.Add(dtRow);
                        // Re-binding after each add makes the row exist in the grid before the
                        // code below addresses it by index.
                        mailboxGrid.DataSource = Settings.GeneralSettings.m_dtMailboxInfo;
                        mailboxGrid.Columns["ReaderId_MailboxId"].Visible = false;

                        // Matches the condition under which getEmptyDataTable added this column.
                        if (Settings.GeneralSettings.m_strSelectedExportType == "LIVE EXCHANGE")
                            mailboxGrid.Columns["User SMTP Address"].Visible = false;

                        // l_iRowCount is the grid index of the row just added. It matches only
                        // while grid order equals table order, which is why sorting is turned off.
                        // The Office365 path passes column 3, its Validate column.
                        if (ExportOptionView.ExpAs == Settings.ExportAs.Office365 && Settings.GeneralSettings.m_strExchUseCSV)
                        {
                            sysDataGridMailbox_CellEnd_Edit(mailboxGrid, new DataGridViewCellEventArgs(3, l_iRowCount));
                            l_iRowCount++;
                        }
                        else if (ExportOptionView.ExpAs == Settings.ExportAs.EXCHANGE && Settings.GeneralSettings.m_strExchUseCSV)
                        {
                            // The EXCHANGE path makes the account cell current and runs the
                            // end-edit logic for column 2 of the new row.
                            mailboxGrid.CurrentCell = mailboxGrid[2, l_iRowCount];
                            sysDataGridMailbox_CellEnd_Edit(mailboxGrid, new DataGridViewCellEventArgs(mailboxGrid.Columns[2].Index, l_iRowCount));
                            object l_objAdd = mailboxGrid[3, 0].Tag;
                            l_iRowCount++;
                        }
                    }
                }
                else
                {
                    // From another thread, the whole method re-runs on the grid's thread and waits
                    // for it to finish.
                    mailboxGrid.Invoke(new RefreshRowsHandler(LoadDataGridView_O365));
                }
            }
            catch (Exception ex)
            {
                // Any failure stops the loop, and the rows added before it stay in the table.
                m_objLogFile.LogDebug("MailboxMappingGridControl", " AddRowToDataGridView", ex);
            }
        }

        private void sysDataGridMailbox_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
        }

        /// <summary>
        /// Puts the name into the presenter's credentials, runs ValidateUser on the thread pool and
        /// blocks until CompletedEvent is set. It returns the IsCancelled flag, which every caller
        /// stores as the validation result.
        /// </summary>
        private bool ValidateMailbox(string p_strMailboxName, string m_strSelectedExportType)
        {
            AsyncState l_objMBval = new AsyncState();
            try
            {
                if (ExportOptionView.ExpAs == Settings.ExportAs.EXCHANGE)
                {
                    // On first use, the name goes into the shared credential object itself and the
                    // presenter is built from it. Later calls change only the presenter's copy.
                    if (_objValidationPresenter == null)
                    {
                        _objIWUserCredentialsExch.SamAccountName = p_strMailboxName;
                        _objValidationPresenter = new UserValidationPresenter(_objIWUserCredentialsExch, ExportOptionView.ExpAs);
                    }
                    else
                    {
                        _objValidationPresenter.ExchangeCredentials.SamAccountName = p_strMailboxName;
                    }
                }
                else
                {
                    if (_objValidationPresenter == null)
                    {
                        _objIWUserCredentialsO365.SamAccountName = p_strMailboxName;
                        _objValidationPresenter = new UserValidationPresenter(_objIWUserCredentialsO365, ExportOptionView.ExpAs);
                    }
                    else
                    {
                        _objValidationPresenter.Office365Credentials.SamAccountName = p_strMailboxName;
                    }
                }

                // Reset before queueing, so the flag reflects only this run.
                l_objMBval.IsCancelled = false;
                // WaitOne below has no timeout, so ValidateUser has to set this event on every
                // path or the calling thread stays blocked.
                l_objMBval.CompletedEvent = new ManualResetEvent(false);

                ThreadPool.QueueUserWorkItem(new WaitCallback(_objValidationPresenter.ValidateUser), l_objMBval);
                l_objMBval.CompletedEvent.WaitOne();
            }
            catch (Exception)
            {
            }
            return l_objMBval.IsCancelled;
        }
        /// <summary>
        /// Same flow as ValidateMailbox, except that it also hands the grid row index to the
        /// presenter through the state's RetryCount.
        /// </summary>
        private bool ValidateMailboxForRow(string p_strMailboxName, string m_strSelectedExportType, int index)
        {
            AsyncState l_objMBval = new AsyncState();
            try
            {
                if (ExportOptionView.ExpAs == Settings.ExportAs.EXCHANGE)
                {
                    if (_objValidationPresenter == null)
                    {
                        _objIWUserCredentialsExch.SamAccountName = p_strMailboxName;
                        _objValidationPresenter = new UserValidationPresenter(_objIWUserCredentialsExch, ExportOptionView.ExpAs);
                    }
                    else
                    {
                        _objValidationPresenter.ExchangeCredentials.SamAccountName = p_strMailboxName;
                    }
                }
                else
                {
                    if (_objValidationPresenter == null)
                    {
                        _objIWUserCredentialsO365.SamAccountName = p_strMailboxName;
                        _objValidationPresenter = new UserValidationPresenter(_objIWUserCredentialsO365, ExportOptionView.ExpAs);
                    }
                    else
                    {
                        _objValidationPresenter.Office365Credentials.SamAccountName = p_strMailboxName;
                    }
                }

                l_objMBval.IsCancelled = false;
                l_objMBval.CompletedEvent = new ManualResetEvent(false);
                // Carries the row index through RetryCount; this is how the presenter receives the
                // row for this call.
                l_objMBval.RetryCount = index;
                ThreadPool.QueueUserWorkItem(new WaitCallback(_objValidationPresenter.ValidateUser), l_objMBval);
                l_objMBval.CompletedEvent.WaitOne();
            }
            catch (Exception ex)
            {
                // Unlike ValidateMailbox, failures here are logged before the flag is returned.
                m_objLogFile.LogDebug("MailboxMappingGridControl", " validateMailbox", ex);
            }
            return l_objMBval.IsCancelled;
        }
        /// <summary>
        /// Creates a new presenter from the given per-row credentials, which replaces the shared
        /// one, and validates on this thread through it; true means valid.
        /// </summary>
        private bool ValidateMailboxWithCredentials(string p_strMailboxName, string m_strSelectedExportType, ExchangeUserCredentials p_objIWUserCredentialsO365)
        {
            AsyncState l_objMBval = new AsyncState();
            try
            {
                // The new presenter replaces the shared one. Later ValidateMailbox calls then
                // reuse it and change only its SamAccountName.
                _objValidationPresenter = new UserValidationPresenter(p_objIWUserCredentialsO365, ExportOptionView.ExpAs);
                if (ExportOptionView.ExpAs == Settings.ExportAs.EXCHANGE)
                    _objValidationPresenter.ExchangeCredentials.SamAccountName = p_strMailboxName;
                else
                {
                    // Errors while setting the Office365 name are swallowed, and validation
                    // continues with the credentials as passed in.
                    try
                    {
                        _objValidationPresenter.Office365Credentials.SamAccountName = p_strMailboxName;
                    }
                    catch(Exception)
                    {

                    }
                }
                l_objMBval.IsCancelled = false;
                l_objMBval.CompletedEvent = new ManualResetEvent(false);
                ADOperations l_objADOps = new ADOperations();
                // Called directly rather than queued, so validation runs on the caller's thread,
                // usually the grid's. The event created above is not waited on.
                _objValidationPresenter.ValidateUser(l_objMBval);
                return l_objMBval.IsCancelled;
            }
            catch (Exception ex)
            {
                m_objLogFile.LogDebug("MailboxMappingGridControl", " validateMailbox", ex);
            }
            return l_objMBval.IsCancelled;
        }
        #endregion

        #region Grid Events

        /// <summary>
        /// Required to hold current password to pswd text box.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">e.ColumnIndex & e.RowIndex helps to identify cell or row clicked</param>
        private void sysDataGridMailbox_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            try
            {
                if (mailboxGrid.InvokeRequired)
                {
                    mailboxGrid.BeginInvoke(new CellBeginEditHandler(sysDataGridMailbox_CellBeginEdit_Clicked), e);
                }
                else
                    sysDataGridMailbox_CellBeginEdit_Clicked(e);
            }
            catch (Exception ex)
            {
                m_objLogFile.LogDebug("MailboxMappingGridControl", " sysDataGridMailbox_CellBeginEdit", ex);
            }
        }
        /// <summary>
        /// Puts the text stored in Tag back into the cell before editing starts. After validation a
        /// password cell shows bullets and Tag holds the real text, so editing begins from the
        /// actual password.
        /// </summary>
        private void sysDataGridMailbox_CellBeginEdit_Clicked(DataGridViewCellCancelEventArgs e)
        {
            try
            {
                // The grid is disabled while the value is swapped and re-enabled at once; the
                // catch leaves the grid disabled if the swap fails.
                mailboxGrid.Enabled = false;
                if (mailboxGrid[e.ColumnIndex, e.RowIndex].Tag != null)
                    mailboxGrid[e.ColumnIndex, e.RowIndex].Value = mailboxGrid[e.ColumnIndex, e.RowIndex].Tag;
                if (!mailboxGrid.Enabled)
                    mailboxGrid.Enabled = true;
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Masks typed text in column 3 when that column holds a password and shows it plainly
        /// elsewhere.
        /// </summary>
        private void sysDataGridMailbox_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            try
            {
                var l_iColumnIndex = mailboxGrid.CurrentCell.ColumnIndex;
                // Index 3 is the Account Password column in the EXCHANGE layout without
                // impersonation.
                if (l_iColumnIndex == 3)
                {
                    if (ExportOptionView.ExpAs == Settings.ExportAs.Office365 && !Settings.GeneralSettings.m_UseImpersonationO365)
                    {
                        try
                        {
                            // The as-cast gives null when the editor is not a TextBox; the next
                            // line then throws and the inner catch logs it.
                            TextBox txtPasswordO365 = e.Control as TextBox;
                            txtPasswordO365.UseSystemPasswordChar = true;
                        }
                        catch (Exception ex)
                        {
                            m_objLogFile.LogDebug("MailboxMappingGridControl", " sysDataGridMailbox_EditingControlShowing", ex);
                        }
                    }
                    else if (ExportOptionView.ExpAs == Settings.ExportAs.EXCHANGE && (!Settings.GeneralSettings.m_useImpersonationExch))
                    {
                        try
                        {
                            TextBox txtPasswordIW = e.Control as TextBox;
                            txtPasswordIW.UseSystemPasswordChar = true;
                        }
                        catch (Exception ex)
                        {
                            m_objLogFile.LogDebug("MailboxMappingGridControl", " sysDataGridMailbox_EditingControlShowing", ex);
                        }
                    }
                }
                else
                {
                    // DataGridView reuses its TextBox editor across cells, so the mask has to be
                    // cleared explicitly here or it would carry over into other columns.
                    TextBox txtBox = e.Control as TextBox;
                    if (txtBox != null)
                    {
                        txtBox.UseSystemPasswordChar = false;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogDebug("MailboxMappingGridControl", " sysDataGridMailbox_EditingControlShowing", ex);
                return;
            }
        }

        /// <summary>
        /// Actions required to be performed when Grid cell value is changed.
        /// </summary>
        /// <param name="e"></param>
        private void sysDataGridMailbox_CellEndEditClicked(DataGridViewCellEventArgs e)
        {
            string l_strUsername = "";
            string l_strPassword = "";
            string l_strMailbosFrmImpType = "";
            if (mailboxGrid.InvokeRequired)
            {
                mailboxGrid.BeginInvoke(new CellEndEditHandler(sysDataGridMailbox_CellEndEdit_Clicked), e);
            }
            else
            {
                sysDataGridMailbox_CellEndEdit_Clicked(e);
            }
        }
        /// <summary>
        /// Collects the account and password of the edited row and stores them as per-row
        /// credentials keyed by column 1. It then validates and updates the row's image. Unlike
        /// sysDataGridMailbox_CellEnd_Edit_Cliecked, it uses ValidateMailbox and validates
        /// non-impersonated Office365 rows only when stored credentials exist.
        /// </summary>
        private void sysDataGridMailbox_CellEndEdit_Clicked(DataGridViewCellEventArgs e)
        {
            string l_strUsername = "";
            string l_strPassword = "";
            string l_strMailbosFrmImpType = "";
            try
            {
                l_strMailbosFrmImpType = Settings.GeneralSettings.m_strSelectedExportType.ToLower();
                // The grid stays disabled while validation blocks this thread and is re-enabled
                // near the end.
                mailboxGrid.Enabled = false;

                if (ExportOptionView.ExpAs == Settings.ExportAs.EXCHANGE)
                {
                    // With impersonation only the account name from column 2 is needed.
                    if (Settings.GeneralSettings.m_useImpersonationExch)
                        // Added to select IW user credentails.
                        l_strUsername = mailboxGrid[2, e.RowIndex].Value.ToString();
                    else
                    {
                        // Added to select IW user credentails.
                        mailboxGrid[3, e.RowIndex].Tag = mailboxGrid[3, e.RowIndex].Value;
                        // Copying Value into Tag keeps the real password before the cell is masked
                        // further down.
                        l_strPassword = mailboxGrid[3, e.RowIndex].Tag.ToString();
                    }
                    try
                    {
                        if (String.IsNullOrEmpty(mailboxGrid[3, e.RowIndex].Tag.ToString()))
                        {
                        }
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.LogDebug("MailboxMappingGridControl", " SysDataGridMailbox_CellEndEditClicked", ex);
                    }
                    // A new per-row credential object is built when the scratch field is empty or
                    // a password was just read.
                    if ((_objIWUserCredentialsExch == null) || !String.IsNullOrEmpty(l_strPassword))
                    {
                        try
                        {
                            if (String.IsNullOrEmpty(l_strPassword))
                                l_strPassword = mailboxGrid[3, e.RowIndex].Tag.ToString();
                            // A new object per edit gives each row its own dictionary entry, not a
                            // shared instance.
                            _objIWUserCredentialsExch = new ExchangeUserCredentials();

                            // Column 1, the selected mailbox name, is the key under which the
                            // row's credentials are stored.
                            String strKeyValue = mailboxGrid[1, e.RowIndex].Value.ToString();

                            // Skips an empty account cell and any text containing "<Enter", so
                            // such rows get no stored credentials.
                            if (!(String.IsNullOrEmpty(mailboxGrid[2, e.RowIndex].Value.ToString()) || mailboxGrid[2, e.RowIndex].Value.ToString().Contains("<Enter")))
                            {
                                _objIWUserCredentialsExch.UserAdmin = new Credentials(mailboxGrid[2, e.RowIndex].Value.ToString(), l_strPassword);
                                _objIWUserCredentialsExch.ExchangeServerIP = _strIp;
                                _objIWUserCredentialsExch.ExchangeActDirIP = _strSIpExch;
                                _objIWUserCredentialsExch.ExchangeVersion = _objExVer;
                                // Remove followed by Add replaces an existing entry, so re-editing
                                // a row keeps only its latest credentials.
                                if (!Settings.GeneralSettings.m_dictMbName_O365Object.ContainsKey(strKeyValue))
                                    Settings.GeneralSettings.m_dictMbName_O365Object.Add(strKeyValue, _objIWUserCredentialsExch);
                                else
                                {
                                    Settings.GeneralSettings.m_dictMbName_O365Object.Remove(strKeyValue);
                                    if (_objIWUserCredentialsExch != null)
                                        Settings.GeneralSettings.m_dictMbName_O365Object.Add(strKeyValue, _objIWUserCredentialsExch);
                                }
                            }
                            // Cleared so the next edit builds a fresh object instead of changing
                            // the one just stored.
                            _objIWUserCredentialsExch = null;
                        }
                        catch (Exception ex)
                        {
                            m_objLogFile.LogDebug("MailboxMappingGridControl", " SysDataGridMailbox_CellEndEditClicked", ex);
                        }
                    }

                }
                else if (ExportOptionView.ExpAs == Settings.ExportAs.Office365)
                {
                    // With Office365 impersonation, only an edit in column 2 supplies an account
                    // name.
                    if (Settings.GeneralSettings.m_UseImpersonationO365)
                    {
                        if (e.ColumnIndex == 2)
                            l_strUsername = mailboxGrid[e.ColumnIndex, e.RowIndex].Value.ToString();
                    }
                    else
                    {
                        // Added to select IW user credentails.
                        if (e.ColumnIndex == 2)
                            l_strUsername = mailboxGrid[2, e.RowIndex].Value.ToString();
                        else
                        {
                            // Added to select IW user credentails.
                            mailboxGrid[3, e.RowIndex].Tag = mailboxGrid[3, e.RowIndex].Value;
                            l_strPassword = mailboxGrid[3, e.RowIndex].Tag.ToString();
                        }
                        // Stores credentials when a password was just read, or when column 3's Tag
                        // already holds text from an earlier edit.
                        if ((_objIWUserCredentialsO365 == null && !String.IsNullOrEmpty(l_strPassword)) || mailboxGrid[3, e.RowIndex].Tag != null && !String.IsNullOrEmpty(mailboxGrid[3, e.RowIndex].Tag.ToString()))
                        {
                            if (String.IsNullOrEmpty(l_strPassword))
                                l_strPassword = mailboxGrid[3, e.RowIndex].Tag.ToString();
                            _objIWUserCredentialsO365 = new ExchangeUserCredentials();
                            String strKeyValueToAdd = mailboxGrid[1, e.RowIndex].Value.ToString();
                            if (!String.IsNullOrEmpty(mailboxGrid[2, e.RowIndex].Value.ToString()) && !mailboxGrid[2, e.RowIndex].Value.ToString().Contains("<Enter"))
                            {
                                _objIWUserCredentialsO365.UserAdmin = new Credentials(mailboxGrid[2, e.RowIndex].Value.ToString(), l_strPassword);
                                if (!Settings.GeneralSettings.m_dictMbName_O365Object.ContainsKey(strKeyValueToAdd))
                                    Settings.GeneralSettings.m_dictMbName_O365Object.Add(strKeyValueToAdd, _objIWUserCredentialsO365);
                                else
                                {
                                    Settings.GeneralSettings.m_dictMbName_O365Object.Remove(strKeyValueToAdd);
                                    if (_objIWUserCredentialsO365 != null)
                                        Settings.GeneralSettings.m_dictMbName_O365Object.Add(strKeyValueToAdd, _objIWUserCredentialsO365);
                                }
                            }
                            _objIWUserCredentialsO365 = null;
                        }
                    }
                }
                // Base font; SetValidatingImageToGrid derives underlined or struck-out fonts from
                // it.
                Font f = new Font("Segoe UI", 8.25F);
                if (ExportOptionView.ExpAs == Settings.ExportAs.EXCHANGE)
                {
                    if (Settings.GeneralSettings.m_useImpersonationExch)
                    {
                        m_blIsValidated = false;
                        // Impersonated rows are checked by account name only.
                        m_blIsValidated = ValidateMailbox(l_strUsername, l_strMailbosFrmImpType);
                    }
                    else
                    {
                        ExchangeUserCredentials vUc = null;
                        // Added to check if user has entered Mailbox ID properly
                        object objVal = null;
                        // Reads back the entry stored above; a row without stored credentials is
                        // not validated here and stays invalid.
                        Settings.GeneralSettings.m_dictMbName_O365Object.TryGetValue(mailboxGrid[1, e.RowIndex].Value.ToString(), out objVal);
                        if (objVal != null)
                        {
                            vUc = (ExchangeUserCredentials) objVal;
                            m_blIsValidated = false;
                            // Read from Tag before the cell is masked, because the cell value is
                            // about to become bullets.
                            String l_strPassHolder = mailboxGrid[3, e.RowIndex].Tag.ToString();
                            // Replaces the text with one bullet per character; "abc123" becomes
                            // six bullets.
                            mailboxGrid[3, e.RowIndex].Value = new string('●', mailboxGrid[3, e.RowIndex].Value.ToString().Length);
                            // Shows the loading image in Validate (column 4) while validation
                            // runs.
                            mailboxGrid[4, e.RowIndex].Value = Properties.Resources.loading1;
                            // An empty password skips validation, so m_blIsValidated stays false
                            // and the row is shown as invalid.
                            if (!String.IsNullOrEmpty(l_strPassHolder))
                                m_blIsValidated = ValidateMailboxWithCredentials(mailboxGrid[2, e.RowIndex].Value.ToString(), l_strMailbosFrmImpType, vUc);
                            // Changed because we are using same ADOperations for impersonation and general
                            if (!Settings.GeneralSettings.m_useImpersonationExch)
                            {
                                if (ExportOptionView.ExpAs == Settings.ExportAs.EXCHANGE)
                                {
                                    // Copies this row's admin credentials into the shared settings
                                    // whatever the result, so the shared credentials follow the
                                    // row edited last.
                                    Settings.GeneralSettings.m_objExchangeUserCredentials.UserAdmin = vUc.UserAdmin;
                                }
                                else
                                    Settings.GeneralSettings.m_objO365UserCredentials.UserAdmin = vUc.UserAdmin;
                            }
                        }
                    }
                }
                else
                {
                    // The Office365 branch repeats the EXCHANGE steps, using the Office365
                    // impersonation flag to choose between them.
                    if (Settings.GeneralSettings.m_UseImpersonationO365)
                    {
                        m_blIsValidated = false;
                        m_blIsValidated = ValidateMailbox(l_strUsername, l_strMailbosFrmImpType);
                    }
                    else
                    {
                        // Added to check if user has entered Mailbox ID properly
                        ExchangeUserCredentials vUcO365 = null;
                        object objValO365 = null;
                        Settings.GeneralSettings.m_dictMbName_O365Object.TryGetValue(mailboxGrid[1, e.RowIndex].Value.ToString(), out objValO365);
                        if (objValO365 != null)
                        {
                            vUcO365 = (ExchangeUserCredentials) objValO365;
                            m_blIsValidated = false;
                            String l_strPassHolder = mailboxGrid[3, e.RowIndex].Tag.ToString();
                            mailboxGrid[3, e.RowIndex].Value = new string('●', mailboxGrid[3, e.RowIndex].Value.ToString().Length);
                            mailboxGrid[4, e.RowIndex].Value = Properties.Resources.loading1;
                            if (!String.IsNullOrEmpty(l_strPassHolder))
                                m_blIsValidated = ValidateMailboxWithCredentials(mailboxGrid[2, e.RowIndex].Value.ToString(), l_strMailbosFrmImpType, vUcO365);
                            if (!Settings.GeneralSettings.m_useImpersonationExch)
                            {
                                if (ExportOptionView.ExpAs == Settings.ExportAs.EXCHANGE)
                                {
                                    Settings.GeneralSettings.m_objExchangeUserCredentials.UserAdmin = vUcO365.UserAdmin;
                                }
                                else
                                    Settings.GeneralSettings.m_objO365UserCredentials.UserAdmin = vUcO365.UserAdmin;
                            }
                        }
                    }
                }

                // Applies the image, fonts and the ExportBtnVisible1 call for the result held in
                // m_blIsValidated.
                SetValidatingImageToGrid(e, f);
                m_blIsValidated = false;
                // Lets pending paint messages run before the grid is re-enabled.
                Application.DoEvents();
                if (!mailboxGrid.Enabled)
                    mailboxGrid.Enabled = true;
            }
            catch (Exception ex)
            {
                m_objLogFile.LogDebug("MailboxMappingGridControl", " SysDataGridMailbox_CellEndEditClicked", ex);
                return;
            }
        }
        /// <summary>
        /// Wired to CellEndEdit in the designer and also called directly, with built event args, by
        /// LoadDataGridView_O365 and AddRowToDataGridView. When called from another thread it
        /// queues the work with BeginInvoke and returns at once.
        /// </summary>
        private void sysDataGridMailbox_CellEnd_Edit(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (mailboxGrid.InvokeRequired)
                {
                    mailboxGrid.BeginInvoke(new CellEndEditSafeHandler(sysDataGridMailbox_CellEnd_Edit_Cliecked), e);
                }
                else
                {
                    sysDataGridMailbox_CellEnd_Edit_Cliecked(e);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogDebug("MailboxMappingGridControl", " SysDataGridMailbox_CellEndEditClicked", ex);
            }
        }
        /// <summary>
        /// The handler the grid actually uses. It trims impersonated account names, passes the row
        /// index to the presenter, and always validates non-impersonated Office365 rows. On success
        /// it also rewrites their account cell. The finally block re-enables the grid on every
        /// path.
        /// </summary>
        private void sysDataGridMailbox_CellEnd_Edit_Cliecked(DataGridViewCellEventArgs e)
        {
            string l_strUsername = "";
            string l_strPassword = "";
            string l_strMailbosFrmImpType = "";
            try
            {
                try
                {
                    l_strMailbosFrmImpType = Settings.GeneralSettings.m_strSelectedExportType.ToLower();
                    mailboxGrid.Enabled = false;

                    if (ExportOptionView.ExpAs == Settings.ExportAs.EXCHANGE)
                    {

                        try
                        {
                            if (Settings.GeneralSettings.m_useImpersonationExch)
                            {
                                // Added to select IW user credentails.
                                l_strUsername = mailboxGrid[2, e.RowIndex].Value.ToString().Trim();
                                // The trimmed text is written back, so the grid shows and keeps
                                // the same value that is validated; " user1 " becomes "user1".
                                mailboxGrid[2, e.RowIndex].Value = mailboxGrid[2, e.RowIndex].Value.ToString().Trim();
                            }
                            else
                            {
                                // Added to select IW user credentails.
                                mailboxGrid[3, e.RowIndex].Tag = mailboxGrid[3, e.RowIndex].Value;
                                // Tag keeps the real password, because the cell is masked after
                                // validation.
                                l_strPassword = mailboxGrid[3, e.RowIndex].Tag.ToString();
                            }

                            // Same rule as in the other handler: a fresh object is built when the
                            // field is null or a password was just read.
                            if ((_objIWUserCredentialsExch == null) || !String.IsNullOrEmpty(l_strPassword))
                            {
                                if (String.IsNullOrEmpty(l_strPassword))
                                    l_strPassword = mailboxGrid[3, e.RowIndex].Tag.ToString();
                                _objIWUserCredentialsExch = new ExchangeUserCredentials();

                                // Column 1 is the dictionary key for the row's credentials.
                                String strKeyValue = mailboxGrid[1, e.RowIndex].Value.ToString();

                                // Empty or "<Enter" text in column 2 stores nothing, and the old
                                // entry for the row, if any, stays.
                                if (!(String.IsNullOrEmpty(mailboxGrid[2, e.RowIndex].Value.ToString()) || mailboxGrid[2, e.RowIndex].Value.ToString().Contains("<Enter")))
                                {
                                    _objIWUserCredentialsExch.UserAdmin = new Credentials(mailboxGrid[2, e.RowIndex].Value.ToString(), l_strPassword);
                                    _objIWUserCredentialsExch.ExchangeServerIP = _strIp;
                                    _objIWUserCredentialsExch.ExchangeActDirIP = _strSIpExch;
                                    _objIWUserCredentialsExch.ExchangeVersion = _objExVer;
                                    // Replace-or-add keeps one entry per selected mailbox name.
                                    if (!Settings.GeneralSettings.m_dictMbName_O365Object.ContainsKey(strKeyValue))
                                        Settings.GeneralSettings.m_dictMbName_O365Object.Add(strKeyValue, _objIWUserCredentialsExch);
                                    else
                                    {
                                        Settings.GeneralSettings.m_dictMbName_O365Object.Remove(strKeyValue);
                                        if (_objIWUserCredentialsExch != null)
                                            Settings.GeneralSettings.m_dictMbName_O365Object.Add(strKeyValue, _objIWUserCredentialsExch);
                                    }
                                }
                                // Cleared so that each edit builds its own object.
                                _objIWUserCredentialsExch = null;
                            }

                        }
                        catch (Exception ex)
                        {
                            m_objLogFile.LogDebug("MailboxMappingGridControl", " SysDataGridMailbox_CellEnd_EditCliecked", ex);
                        }
                    }
                    else if (ExportOptionView.ExpAs == Settings.ExportAs.Office365)
                    {
                        try
                        {
                            // With impersonation the account name is read from column 2, whichever
                            // column was edited.
                            if (Settings.GeneralSettings.m_UseImpersonationO365)
                            {
                                // Added to select IW user credentails.
                                l_strUsername = mailboxGrid[2, e.RowIndex].Value.ToString();
                            }
                            else
                            {
                                // Added to select IW user credentails.
                                if (e.ColumnIndex == 2)
                                    l_strUsername = mailboxGrid[2, e.RowIndex].Value.ToString();
                                else
                                {
                                    // Added to select IW user credentails.
                                    mailboxGrid[3, e.RowIndex].Tag = mailboxGrid[3, e.RowIndex].Value;
                                    l_strPassword = mailboxGrid[3, e.RowIndex].Tag.ToString();
                                }

                                // Stores credentials when a password was just read, or when column
                                // 3's Tag already holds text.
                                if (
                                        (_objIWUserCredentialsO365 == null && !String.IsNullOrEmpty(l_strPassword)) ||
                                        (mailboxGrid[3, e.RowIndex].Tag != null && !String.IsNullOrEmpty(mailboxGrid[3, e.RowIndex].Tag.ToString()))
                                    )
                                {
                                    if (String.IsNullOrEmpty(l_strPassword))
                                        l_strPassword = mailboxGrid[3, e.RowIndex].Tag.ToString();
                                    _objIWUserCredentialsO365 = new ExchangeUserCredentials();
                                    String strKeyValueToAdd = mailboxGrid[1, e.RowIndex].Value.ToString();
                                    // Rows whose account cell is empty or holds "<Enter" text are
                                    // skipped.
                                    if (!String.IsNullOrEmpty(mailboxGrid[2, e.RowIndex].Value.ToString()) && !mailboxGrid[2, e.RowIndex].Value.ToString().Contains("<Enter"))
                                    {
                                        _objIWUserCredentialsO365.UserAdmin = new Credentials(mailboxGrid[2, e.RowIndex].Value.ToString(), l_strPassword);
                                        if (!Settings.GeneralSettings.m_dictMbName_O365Object.ContainsKey(strKeyValueToAdd))
                                            Settings.GeneralSettings.m_dictMbName_O365Object.Add(strKeyValueToAdd, _objIWUserCredentialsO365);
                                        else
                                        {
                                            Settings.GeneralSettings.m_dictMbName_O365Object.Remove(strKeyValueToAdd);
                                            if (_objIWUserCredentialsO365 != null)
                                                Settings.GeneralSettings.m_dictMbName_O365Object.Add(strKeyValueToAdd, _objIWUserCredentialsO365);
                                        }
                                    }
                                    _objIWUserCredentialsO365 = null;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            m_objLogFile.LogDebug("MailboxMappingGridControl", " SysDataGridMailbox_CellEnd_EditCliecked", ex);
                        }
                    }
                    Font f = new Font("Segoe UI", 8.25F);
                    if (ExportOptionView.ExpAs == Settings.ExportAs.EXCHANGE)
                    {
                        if (Settings.GeneralSettings.m_useImpersonationExch)
                        {
                            // The grid is kept disabled while ValidateMailboxForRow blocks, and
                            // the row index travels to the presenter with it.
                            m_blIsValidated = false;
                            mailboxGrid.Enabled = false;
                            m_blIsValidated = ValidateMailboxForRow(l_strUsername, l_strMailbosFrmImpType, e.RowIndex);
                        }
                        else
                        {
                            // Added to check if user has entered Mailbox ID properly
                            ExchangeUserCredentials l_objOfficeWorkerUserCredentialsExh = null;
                            object l_objVal = null;
                            // Without stored credentials for the row, nothing is validated, and
                            // the row ends as invalid.
                            Settings.GeneralSettings.m_dictMbName_O365Object.TryGetValue(mailboxGrid[1, e.RowIndex].Value.ToString(), out l_objVal);
                            if (l_objVal != null)
                            {
                                l_objOfficeWorkerUserCredentialsExh = (ExchangeUserCredentials) l_objVal;
                                m_blIsValidated = false;
                                // The real password comes from Tag before the cell is masked with
                                // one bullet per character.
                                String l_strPassHolder = mailboxGrid[3, e.RowIndex].Tag.ToString();
                                mailboxGrid[3, e.RowIndex].Value = new string('●', mailboxGrid[3, e.RowIndex].Value.ToString().Length);
                                mailboxGrid[4, e.RowIndex].Value = Properties.Resources.loading1;
                                // Validation runs only when a password is present; otherwise the
                                // result stays false.
                                if (!String.IsNullOrEmpty(l_strPassHolder))
                                    m_blIsValidated = ValidateMailboxWithCredentials(mailboxGrid[2, e.RowIndex].Value.ToString(), l_strMailbosFrmImpType, l_objOfficeWorkerUserCredentialsExh);

                                // Changed because we are using same ADOperations for impersonation and general
                                if (!Settings.GeneralSettings.m_useImpersonationExch)
                                {
                                    if (ExportOptionView.ExpAs == Settings.ExportAs.EXCHANGE)
                                    {
                                        // Copies the row's admin credentials into the shared
                                        // settings whatever the result.
                                        Settings.GeneralSettings.m_objExchangeUserCredentials.UserAdmin = l_objOfficeWorkerUserCredentialsExh.UserAdmin;
                                    }
                                    else
                                        Settings.GeneralSettings.m_objO365UserCredentials.UserAdmin = l_objOfficeWorkerUserCredentialsExh.UserAdmin;
                                }
                            }
                        }
                    }
                    else
                    {
                        if (Settings.GeneralSettings.m_UseImpersonationO365)
                        {
                            m_blIsValidated = false;
                            m_blIsValidated = ValidateMailbox(l_strUsername, l_strMailbosFrmImpType);
                        }
                        else
                        {
                            // Added to check if user has entered Mailbox ID properly
                            ExchangeUserCredentials l_objOfficeWorkerUserCredentialsO365 = null;
                            object l_objVal = null;
                            // TryGetValue gives null when the row has no stored credentials; that
                            // null is passed on as is.
                            Settings.GeneralSettings.m_dictMbName_O365Object.TryGetValue(mailboxGrid[1, e.RowIndex].Value.ToString(), out l_objVal);
                            l_objOfficeWorkerUserCredentialsO365 = (ExchangeUserCredentials)l_objVal;
                            m_blIsValidated = false;
                            // Column 3 is Validate in the Office365 layout, so the loading image
                            // shows there.
                            mailboxGrid[3, e.RowIndex].Value = Properties.Resources.loading1;
                            // Validates even when no password was stored, unlike the EXCHANGE
                            // branch.
                            m_blIsValidated = ValidateMailboxWithCredentials(mailboxGrid[2, e.RowIndex].Value.ToString(), l_strMailbosFrmImpType, l_objOfficeWorkerUserCredentialsO365);

                            // On success, column 2 is overwritten with the value GetTokenInfo
                            // returns from a new ADOperations instance.
                            if (m_blIsValidated == true)
                            {
                                ADOperations l_objO365 = new ADOperations();
                                mailboxGrid[2, e.RowIndex].Value = l_objO365.GetTokenInfo();
                            }

                            // Here the shared credentials change only after a successful
                            // validation, while the EXCHANGE branch copies them whatever the
                            // result.
                            if (!Settings.GeneralSettings.m_useImpersonationExch && m_blIsValidated == true)
                            {
                                try
                                {
                                    if (ExportOptionView.ExpAs == Settings.ExportAs.EXCHANGE)
                                    {
                                        Settings.GeneralSettings.m_objExchangeUserCredentials.UserAdmin = l_objOfficeWorkerUserCredentialsO365.UserAdmin;
                                    }
                                    else
                                        Settings.GeneralSettings.m_objO365UserCredentials.UserAdmin = l_objOfficeWorkerUserCredentialsO365.UserAdmin;
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                    }

                    // Runs before the grid is re-enabled, so the image and fonts are in place when
                    // input resumes.
                    SetValidatingImageToGrid(e, f);


                    if (!mailboxGrid.Enabled)
                        mailboxGrid.Enabled = true;
                    // Reset so the next row starts from false.
                    m_blIsValidated = false;

                    mailboxGrid.Refresh();
                }
                catch (Exception ex)
                {
                    m_objLogFile.LogDebug("MailboxMappingGridControl", " SysDataGridMailbox_CellEnd_EditCliecked", ex);
                    // The return still runs the finally block below.
                    return;
                }
            }
            finally
            {
                // Re-enables the grid after success, a logged error or an early return alike.
                if (mailboxGrid != null)
                    if (!mailboxGrid.Enabled)
                        mailboxGrid.Enabled = true;
            }

        }
        /// <summary>
        /// Turns m_blIsValidated into the Validate image and a "Valid" or "Invalid" Tag. It
        /// underlines or strikes out the account cell and raises ExportBtnVisible1. Target cells
        /// are chosen from the export target, impersonation flag and edited column.
        /// </summary>
        private void SetValidatingImageToGrid(DataGridViewCellEventArgs e, Font f)
        {
            try
            {
                if (ExportOptionView.ExpAs == Settings.ExportAs.EXCHANGE)
                {
                    // EXCHANGE with impersonation: Validate is column 3.
                    if (Settings.GeneralSettings.m_useImpersonationExch)
                    {
                        if (m_blIsValidated == true)
                        {
                            try
                            {
                                if (Settings.GeneralSettings.m_useImpersonationExch)
                                {
                                    String strName = mailboxGrid.Columns[e.ColumnIndex].Name;
                                    // When the reported column is Validate itself, the account
                                    // cell is the one to its left; for column 3 the font goes on
                                    // column 2.
                                    if (mailboxGrid.Columns[e.ColumnIndex].Name == "Validate")
                                    {
                                        mailboxGrid[e.ColumnIndex - 1, e.RowIndex].Style.Font = new Font(f, FontStyle.Underline);
                                        mailboxGrid[e.ColumnIndex, e.RowIndex].Value = Properties.Resources.valid;
                                        mailboxGrid[e.ColumnIndex, e.RowIndex].Tag = "Valid";
                                    }
                                    else
                                    {
                                        mailboxGrid[e.ColumnIndex, e.RowIndex].Style.Font = new Font(f, FontStyle.Underline);
                                        // An edit in column 2 gets the underline on column 2 and
                                        // the valid image in fixed column 3.
                                        mailboxGrid[3, e.RowIndex].Value = Properties.Resources.valid;
                                        mailboxGrid[3, e.RowIndex].Tag = "Valid";
                                    }
                                }
                                else
                                {
                                    mailboxGrid[e.ColumnIndex, e.RowIndex].Style.Font = new Font(f, FontStyle.Underline);
                                    mailboxGrid[e.ColumnIndex + 1, e.RowIndex].Value = Properties.Resources.valid;
                                    mailboxGrid[e.ColumnIndex + 1, e.RowIndex].Tag = "Valid";
                                }
                            }
                            catch (Exception ex)
                            {
                                m_objLogFile.LogDebug("MailboxMappingGridControl", " SetValidatingImageToGrid", ex);
                            }
                        }
                        else//(m_blIsValidated == false)
                        {
                            try
                            {
                                if (Settings.GeneralSettings.m_useImpersonationExch)
                                {
                                    String strName = mailboxGrid.Columns[e.ColumnIndex].Name;
                                    if (mailboxGrid.Columns[e.ColumnIndex].Name == "Validate")
                                    {
                                        mailboxGrid[e.ColumnIndex - 1, e.RowIndex].Style.Font = new Font(f, FontStyle.Strikeout);
                                        mailboxGrid[e.ColumnIndex, e.RowIndex].Value = Properties.Resources.Invalid;
                                        mailboxGrid[e.ColumnIndex, e.RowIndex].Tag = "Invalid";
                                    }
                                    else
                                    {
                                        // The failed case puts the image one column to the right;
                                        // an edit in column 2 marks column 3.
                                        mailboxGrid[e.ColumnIndex, e.RowIndex].Style.Font = new Font(f, FontStyle.Strikeout);
                                        mailboxGrid[e.ColumnIndex + 1, e.RowIndex].Value = Properties.Resources.Invalid;
                                        mailboxGrid[e.ColumnIndex + 1, e.RowIndex].Tag = "Invalid";
                                    }
                                }
                                else
                                {
                                    mailboxGrid[e.ColumnIndex, e.RowIndex].Style.Font = new Font(f, FontStyle.Strikeout);
                                    mailboxGrid[e.ColumnIndex + 1, e.RowIndex].Value = Properties.Resources.Invalid;
                                    mailboxGrid[e.ColumnIndex + 1, e.RowIndex].Tag = "Invalid";
                                }
                                mailboxGrid[e.ColumnIndex, e.RowIndex].Style.Font = new Font(f, FontStyle.Strikeout);
                                mailboxGrid[e.ColumnIndex + 1, e.RowIndex].Value = Properties.Resources.Invalid;
                                mailboxGrid[e.ColumnIndex + 1, e.RowIndex].Tag = "Invalid";
                            }
                            catch (Exception ex)
                            {
                                m_objLogFile.LogDebug("MailboxMappingGridControl", " SetValidatingImageToGrid", ex);
                            }
                        }
                    }
                    else
                    {
                        // EXCHANGE without impersonation: account 2, password 3, Validate 4.
                        if (m_blIsValidated == true)
                        {
                            mailboxGrid[4, e.RowIndex].Style.Font = new Font(f, FontStyle.Underline);
                            // Keeps the real password in Tag before masking, unless Tag already
                            // holds one.
                            if (mailboxGrid[3, e.RowIndex].Tag == null || String.IsNullOrEmpty(mailboxGrid[3, e.RowIndex].Tag.ToString()))
                                mailboxGrid[3, e.RowIndex].Tag = mailboxGrid[3, e.RowIndex].Value;
                            // One bullet per character of the current cell text; a six-letter
                            // password shows six bullets.
                            mailboxGrid[3, e.RowIndex].Value = new string('●', mailboxGrid[3, e.RowIndex].Value.ToString().Length);
                            mailboxGrid[3, e.RowIndex].Style.Font = new Font(f, FontStyle.Underline);
                            mailboxGrid[2, e.RowIndex].Style.Font = new Font(f, FontStyle.Underline);
                            // Altered to show valid as soon as validated
                            mailboxGrid[4, e.RowIndex].Value = Properties.Resources.valid;
                            mailboxGrid[4, e.RowIndex].Tag = "Valid";
                        }
                        else
                        {
                            mailboxGrid[4, e.RowIndex].Style.Font = new Font(f, FontStyle.Strikeout);
                            // Tag.ToString() throws when Tag is null; the outer catch logs it, and
                            // the remaining cell updates and the button call are skipped.
                            if (String.IsNullOrEmpty(mailboxGrid[3, e.RowIndex].Tag.ToString()))
                                mailboxGrid[3, e.RowIndex].Tag = mailboxGrid[e.ColumnIndex, e.RowIndex].Value;
                            mailboxGrid[3, e.RowIndex].Value = new string('●', mailboxGrid[3, e.RowIndex].Value.ToString().Length);
                            mailboxGrid[3, e.RowIndex].Style.Font = new Font(f, FontStyle.Strikeout);
                            mailboxGrid[2, e.RowIndex].Style.Font = new Font(f, FontStyle.Strikeout);
                            mailboxGrid[4, e.RowIndex].Value = Properties.Resources.Invalid;
                            mailboxGrid[4, e.RowIndex].Tag = "Invalid";
                        }
                    }
                    // Raised once for the EXCHANGE target, with the final result.
                    ExportBtnVisible1(m_blIsValidated);
                }
                else//if (ExportOptionView.ExpAs == Settings.ExportAs.Office365)
                {
                    // Office365 with impersonation: with column 3, as LoadDataGridView_O365 passes
                    // in CSV mode, the font goes on column 2 and the image on fixed column 3. For
                    // a column-2 edit outside CSV mode, the image goes to column 3 and the font to
                    // column 1.
                    if (Settings.GeneralSettings.m_UseImpersonationO365)
                    {
                        if (m_blIsValidated == true)
                        {
                            mailboxGrid[e.ColumnIndex - 1, e.RowIndex].Style.Font = new Font(f, FontStyle.Underline);
                            if (!Settings.GeneralSettings.m_strExchUseCSV)
                            {
                                mailboxGrid[e.ColumnIndex + 1, e.RowIndex].Value = Properties.Resources.valid;
                                mailboxGrid[e.ColumnIndex + 1, e.RowIndex].Tag = "valid";
                            }
                            else
                            {
                                mailboxGrid[3, e.RowIndex].Value = Properties.Resources.valid;
                                mailboxGrid[3, e.RowIndex].Tag = "valid";
                            }

                            // The export button's state follows the most recently validated
                            // row.
                            ExportBtnVisible1(true);
                        }
                        else
                        {
                            mailboxGrid[e.ColumnIndex - 1, e.RowIndex].Style.Font = new Font(f, FontStyle.Strikeout);
                            if (!Settings.GeneralSettings.m_strExchUseCSV)
                            {
                                mailboxGrid[e.ColumnIndex + 1, e.RowIndex].Value = Properties.Resources.Invalid;
                                mailboxGrid[e.ColumnIndex + 1, e.RowIndex].Tag = "Invalid";
                            }
                            else
                            {
                                mailboxGrid[3, e.RowIndex].Value = Properties.Resources.Invalid;
                                mailboxGrid[3, e.RowIndex].Tag = "Invalid";
                            }
                            // A failed row disables export, even when other rows validated
                            // earlier.
                            ExportBtnVisible1(false);
                        }
                    }
                    else
                    {
                        // Office365 without impersonation: account 2 and Validate 3 are fixed, and
                        // no Tag is written.
                        if (m_blIsValidated == true)
                        {
                            mailboxGrid[2, e.RowIndex].Style.Font = new Font(f, FontStyle.Underline);
                            mailboxGrid[3, e.RowIndex].Value = Properties.Resources.valid;

                            ExportBtnVisible1(true);
                        }
                        else
                        {
                            mailboxGrid[2, e.RowIndex].Style.Font = new Font(f, FontStyle.Strikeout);
                            mailboxGrid[3, e.RowIndex].Value = Properties.Resources.Invalid;
                            ExportBtnVisible1(false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged here; any cell updates or the button call not reached before
                // the failure are not retried.
                m_objLogFile.LogDebug("MailboxMappingGridControl", " SetValidatingImageToGrid", ex);
            }
        }
        #endregion

    }
}
