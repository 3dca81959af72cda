/*
 * Shows a grid that pairs each source mailbox with a target account and a validation image, backed
 * by the shared GeneralSettings.m_dtMailboxInfo table. The constructor builds that table's
 * columns. When it is given a non-empty mapping and the CSV option is set, it starts a modal
 * progress dialog on a thread of its own and a BackgroundWorker at the same time. DoWork calls
 * Init, which moves onto the grid's thread to add a row for each key of the mailbox-to-path
 * dictionary and then makes the grid editable. RunWorkerCompleted waits on m_evProgressShown and
 * then closes the dialog through Invoke on the dialog's own thread.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TORTEZA.Writer.SysWriterCommon;
using static ExportModule.Settings;
using System.Data;
using Logger;
using System.Threading;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using ExportModule.Properties;
using System.Drawing;
using AsyncHelpers;
using ExportUserValidation;

namespace ExportModule.UserControls
{
    public partial class MailboxMappingGridControlO365 : UserControl
    {
        #region --Data Member--

        //Dictionary to store mapping if user has loaded XML file/ Exch Mailbox Mapped file/csv
        private Dictionary<string, string> m_dictMailboxToExchMailbox = new Dictionary<string, string>();
        private ExchangeUserCredentials m_objExchGlobalExportCredentials = null;
        /// <summary>
        /// Static, so every new instance replaces the logger that all instances share.
        /// </summary>
        public static ExceptionLogger m_objLogFile;
        private delegate void RefreshGridDelegate();
        private ExchangeUserCredentials m_objGlobalExportCredentials = null;
        private DataColumn m_dc = null;
        private UserValidationPresenter m_objExchUser = null;
        /// <summary>
        /// Keyed by mailbox name, with the file path as value; its keys decide which rows
        /// PopulateEmailInfo creates.
        /// </summary>
        private Dictionary<string, string> m_dictMailboxExtraNames_FilePath;
        private Dictionary<string, string> m_dictFilePath_MailboxExtraNames = null;
        /// <summary>
        /// Recreated by each InitBgWrker call and signalled once DoWork's call to Init has
        /// returned.
        /// </summary>
        private AutoResetEvent val_e;
        private BackgroundWorker m_bgVal;
        private ProgressView m_ProgressView = null;
        /// <summary>
        /// Holds the last result of Validate, which updateDataGrid reads to choose the valid or
        /// invalid image.
        /// </summary>
        private bool m_blRes = false;
        /// <summary>
        /// Manual-reset, so once it is set by the dialog's Shown event or by the error path in
        /// InitProgressView, every later WaitOne returns at once.
        /// </summary>
        private ManualResetEvent m_evProgressShown = new ManualResetEvent(false);
        #endregion

        #region --Constructor--

        public MailboxMappingGridControlO365(Dictionary<string, string> m_dictMailboxToExchMailbox,
            Dictionary<string, string> m_dictMailboxNames_FilePath)
        {
            m_objLogFile = new ExceptionLogger(nameof(MailboxMappingGridControlO365));
            InitializeComponent();

            try
            {
                this.m_dictMailboxToExchMailbox = m_dictMailboxToExchMailbox;
                // The table is stored in shared settings rather than in a field, so the rows built
                // here are visible to other code that reads GeneralSettings.
                GeneralSettings.m_dtMailboxInfo = CreateMailboxTable();
                m_dictMailboxExtraNames_FilePath = m_dictMailboxNames_FilePath;
                m_objGlobalExportCredentials = GeneralSettings.m_objO365UserCredentials;

                // If this test fails, no worker runs, and the grid keeps the empty table and the
                // read-only state set by the designer.
                if ((m_dictMailboxToExchMailbox.Count != 0) && (GeneralSettings.m_strExchUseCSV))
                {
                    InitBgWrker();

                    // ShowDialog blocks the thread that calls it, so the dialog gets its own
                    // thread here and the constructor can go on to start the worker.
                    Thread loading = new Thread(InitProgressView);
                    loading.Start();
                    // The worker may finish before InitProgressView has assigned m_ProgressView.
                    // RunWorkerCompleted waits until the view has been shown before it calls
                    // Invoke on that field.
                    m_bgVal.RunWorkerAsync();
                }
            }
            catch (Exception exception)
            {
                m_objLogFile.LogError(nameof(MailboxMappingGridControlO365),
                    "MailboxMappingGridControlO365", exception);
            }
        }
        #endregion

        #region --Private Methods--

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitBgWrker()
        {
            val_e = new AutoResetEvent(false);

            try
            {
                // The null check keeps a repeated call from subscribing the three handlers a
                // second time, although val_e is still replaced on every call.
                if (m_bgVal == null)
                {
                    m_bgVal = new BackgroundWorker();
                    m_bgVal.WorkerReportsProgress = true;
                    m_bgVal.DoWork += new DoWorkEventHandler(m_bgVal_DoWork);
                    m_bgVal.RunWorkerCompleted += new RunWorkerCompletedEventHandler(m_bgVal_RunWorkerCompleted);
                    m_bgVal.ProgressChanged += new ProgressChangedEventHandler(m_bgWorker_ProgressChanged);
                }
            }
            catch (Exception exception)
            {
                m_objLogFile.LogError(nameof(MailboxMappingGridControlO365),
                    "InitBgWrker", exception);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void m_bgWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void m_bgVal_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            MethodInvoker StopProgressView = new MethodInvoker(LoadingComplete);
            // Blocks until the dialog has been shown or has failed to open, so m_ProgressView is
            // either assigned or the failure path has run.
            m_evProgressShown.WaitOne();
            // Invoke needs a window handle, and the call runs LoadingComplete on the dialog's
            // thread, which is the thread that created it.
            if (m_ProgressView != null && m_ProgressView.IsHandleCreated)
                m_ProgressView.Invoke(StopProgressView);
            return;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void m_bgVal_DoWork(object sender, DoWorkEventArgs e)
        {
            // DoWork runs off the UI thread. Init checks InvokeRequired and re-enters itself on
            // the grid's thread, so the rows are added and the grid made editable there.
            Init();
            val_e.Set();
        }

        /// <summary>
        /// this method is used for do the work in the thread
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Init()
        {
            try
            {
                // On the worker thread this is true, so the call is sent to the grid's thread and
                // the worker waits there until PopulateEmailInfo has finished.
                if (sysDataGridMailbox.InvokeRequired)
                {
                    sysDataGridMailbox.Invoke(new RefreshGridDelegate(Init));
                    return;
                }
                m_objGlobalExportCredentials = GeneralSettings.m_objO365UserCredentials;
                PopulateEmailInfo();
                // Only after the rows exist does the user get to type into the account column; the
                // file path and mailbox columns stay read-only through their DataColumn settings.
                sysDataGridMailbox.ReadOnly = false;
            }
            catch (Exception exception)
            {
                m_objLogFile.LogError(nameof(MailboxMappingGridControlO365), "Init", exception);
            }
        }
        #endregion

        #region --Private Methods--

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void updateDataGrid(string strSelectedMailbox)
        {
            string strExchangeUesr = null;
            string strStoreNames = null;
            // A row is created even when the call is about to be marshalled; that row is simply
            // dropped, because rows only join the table through Rows.Add.
            DataRow dtRow = GeneralSettings.m_dtMailboxInfo.NewRow();
            Type tp = null;
            DataGridViewCellStyle StrikeStyle = new DataGridViewCellStyle();
            string expType = GeneralSettings.m_strSelectedExportType.ToLower();

            if (!sysDataGridMailbox.InvokeRequired)
            {
                // TryGetValue leaves strExchangeUesr null when the mailbox has no mapping, and
                // that null is then validated and written to the account column.
                m_dictMailboxToExchMailbox.TryGetValue(strSelectedMailbox, out strExchangeUesr);
                m_blRes = false;
                m_blRes = Validate(strExchangeUesr, expType);
                Font f = new Font("Segoe UI", 8.25f);
                StrikeStyle.Font = new Font(f, FontStyle.Strikeout);
                m_dictMailboxExtraNames_FilePath.TryGetValue(strSelectedMailbox, out strStoreNames);

                // With no stored path, column 0 stays DBNull and the cell shows empty.
                if (!string.IsNullOrEmpty(strStoreNames))
                {
                    dtRow[0] = strStoreNames;
                }

                dtRow[1] = strSelectedMailbox;
                dtRow[2] = strExchangeUesr;
                if (m_blRes)
                {
                    // The Validate column is addressed by name, because its index depends on
                    // whether the table has a password column.
                    dtRow["Validate"] = Resources.valid;
                }
                else
                {
                    dtRow["Validate"] = Resources.Invalid;
                }

                GeneralSettings.m_dtMailboxInfo.Rows.Add(dtRow);
                sysDataGridMailbox.DataSource = GeneralSettings.m_dtMailboxInfo;
            }
            else
            {
                sysDataGridMailbox.Invoke(new MethodInvoker(() => updateDataGrid(strSelectedMailbox)));
            }
        }

        /// <summary>
        /// Chooses Exchange or Office 365 credentials according to ExportOptionView.ExpAs, and
        /// builds the presenter on the first call only. Later calls only change SamAccountName on
        /// the credentials the presenter already holds.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool Validate(string strSelectedMailbox, string expType)
        {
            AsyncState vobj = new AsyncState();

            try
            {
                if (ExportOptionView.ExpAs == ExportAs.EXCHANGE)
                {
                    if (m_objExchUser == null)
                    {
                        m_objExchGlobalExportCredentials.SamAccountName = strSelectedMailbox;
                        m_objExchUser = new UserValidationPresenter(
                            m_objExchGlobalExportCredentials, ExportOptionView.ExpAs);
                    }
                    else
                    {
                        m_objExchUser.ExchangeCredentials.SamAccountName = strSelectedMailbox;
                    }
                }
                else
                {
                    if (m_objExchUser == null)
                    {
                        m_objGlobalExportCredentials.SamAccountName = strSelectedMailbox;
                        m_objExchUser = new UserValidationPresenter(
                            m_objGlobalExportCredentials, ExportOptionView.ExpAs);
                    }
                    else
                    {
                        m_objExchUser.Office365Credentials.SamAccountName = strSelectedMailbox;
                    }
                }

                vobj.IsCancelled = false;
                vobj.CompletedEvent = new ManualResetEvent(false);
                // ValidateUser runs on a thread-pool thread while this thread blocks on
                // CompletedEvent, so the caller always receives a finished state.
                System.Threading.ThreadPool.QueueUserWorkItem(
                    new WaitCallback(m_objExchUser.ValidateUser), vobj);
                vobj.CompletedEvent.WaitOne();
            }
            catch (Exception)
            {
            }

            // IsCancelled is set to false before the work is queued. If an exception is thrown
            // before that point, the initial value is returned.
            return vobj.IsCancelled;
        }

        /// <summary>
        /// Method for populating Grid on control initialization
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PopulateEmailInfo()
        {
            string strSelectedEmail = null;
            string strMailboxPath = null;
            // Subscribed on each call, before the thread check below.
            sysDataGridMailbox.CellFormatting += new DataGridViewCellFormattingEventHandler(sysDataGridMailbox_CellFormatting);
            Type tp = null;
            DataRow dtRow = null;
            DataGridViewCellStyle StrikeStyle = new DataGridViewCellStyle();

            try
            {
                // Clear removes the rows but keeps the columns that CreateMailboxTable built, so
                // the column indexes below still apply.
                GeneralSettings.m_dtMailboxInfo.Clear();

                if (!sysDataGridMailbox.InvokeRequired)
                {
                    Font f = new Font("Segoe UI", 8.25f);
                    StrikeStyle.Font = new Font(f, FontStyle.Strikeout);

                    foreach (string strMailbox in m_dictMailboxExtraNames_FilePath.Keys)
                    {
                        dtRow = GeneralSettings.m_dtMailboxInfo.NewRow();
                        m_dictMailboxExtraNames_FilePath.TryGetValue(strMailbox, out strMailboxPath);

                        if (!string.IsNullOrEmpty(strMailboxPath))
                        {
                            dtRow[0] = strMailboxPath;
                        }

                        dtRow[1] = strMailbox;
                        // With the CSV option, the account comes from the loaded mapping, or null
                        // if the mailbox is missing. Without it, a prompt string fills the cell.
                        if (GeneralSettings.m_strExchUseCSV)
                        {
                            m_dictMailboxToExchMailbox.TryGetValue(strMailbox, out strSelectedEmail);
                            dtRow[2] = strSelectedEmail;
                        }
                        else
                            dtRow[2] = "<Enter mailbox name here>";
                        if (ExportOptionView.ExpAs == ExportAs.EXCHANGE)
                            dtRow["Validate"] = Resources.Invalid;
                        else if (ExportOptionView.ExpAs == ExportAs.Office365)
                        {
                            // Both branches write to the Validate column. It is index 3 when
                            // impersonation leaves out the password column, and index 4 when the
                            // password column sits at 3.
                            if (GeneralSettings.m_UseImpersonationO365)
                                dtRow[3] = Resources.Invalid;
                            else
                                dtRow[4] = Resources.Invalid;
                        }

                        GeneralSettings.m_dtMailboxInfo.Rows.Add(dtRow);
                        sysDataGridMailbox.DataSource = GeneralSettings.m_dtMailboxInfo;
                    }
                }
                else
                {
                    sysDataGridMailbox.Invoke(new RefreshGridDelegate(PopulateEmailInfo));
                }
            }
            catch (Exception)
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void sysDataGridMailbox_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
            }
            catch (Exception)
            { }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitProgressView()
        {
            try
            {
                // Both handlers are attached before ShowDialog, so the Shown event cannot fire
                // before anything is listening for it.
                m_ProgressView = new ProgressView();
                m_ProgressView.Shown += (s, a) => m_evProgressShown.Set();
                m_ProgressView.StopRequested += new ProgressView.FilePathHandler(MessageSetEventHandler);
                m_ProgressView.BringToFront();
                m_ProgressView.ShowDialog();
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(nameof(MailboxMappingGridControlO365), "InitProgressView", ex);
                // Setting the event here too lets RunWorkerCompleted stop waiting when the dialog
                // could not be created or shown.
                m_evProgressShown.Set();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MessageSetEventHandler(string message)
        {
            // The message text is ignored, and a stop request from the dialog only sets the shared
            // retry flag.
            Settings.ExportModuleState.IsRetryEnabled = true;
        }

        /// <summary>
        /// Column order is File_Path 0, mailbox name 1, account name 2, then Account Password 3 and
        /// Validate 4 without impersonation, or Validate 3 with it. If a step throws, the error is
        /// logged and the table is returned with only the columns added so far.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal DataTable CreateMailboxTable()
        {
            DataTable dtTable = new DataTable();

            try
            {
                var oCol = dtTable.Columns.Add("File_Path", typeof(string));
                oCol.ReadOnly = true;

                oCol = dtTable.Columns.Add("Selected Mailbox Name", typeof(string));
                oCol.ReadOnly = true;

                dtTable.Columns.Add("Office 365 Account Name", typeof(string));

                if (!GeneralSettings.m_UseImpersonationO365)
                    dtTable.Columns.Add("Account Password", typeof(string));
                // Typed as Image, so each cell holds one of the valid or invalid resource images.
                oCol = dtTable.Columns.Add("Validate", typeof(System.Drawing.Image));
            }
            catch (Exception exception)
            {
                m_objLogFile.LogError(nameof(MailboxMappingGridControlO365),
                    "getEmptyDataTable", exception);
            }

            return dtTable;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void sysDataGridMailbox_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void sysDataGridMailbox_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
        }
        #endregion

        #region --Private Methods--

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadingComplete()
        {
            // Setting the field to null after Dispose means that any later check of m_ProgressView
            // sees no dialog, rather than a disposed one.
            if (m_ProgressView != null)
            {
                m_ProgressView.Close();
                m_ProgressView.Dispose();
                m_ProgressView = null;
            }
        }

        #endregion
    }
}
