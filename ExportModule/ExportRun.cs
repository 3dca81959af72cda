/*
 * Turns a reader's folders into files or mailbox items through a writer chosen by export type. The
 * run walks the folder list one folder at a time, sets the current folder and asks the reader for
 * its items. The reader's item events then feed onItem, which hands each item to the writer; the
 * writer is made lazily with the first folder it gets. The counters and the Failures list are
 * filled from the writer's success, failure and drive-full events and from exceptions in AddItem.
 * The temp folder, the writer and the event subscriptions exist only for one call of run and are
 * undone in its finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using GalneVan.Tools;
using Logger;
using TORTEZA.DalvoNix;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader.Reader2;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using static ExportModule.Settings;

namespace ExportModule
{
    /// <summary>
    /// The export run, the host's part after the export dialog: it makes the writer of the chosen
    /// type, hands it the ticked folders and every item the reader delivers for them, releases it,
    /// and tells the user what was written and what failed. The choices come from
    /// Settings.GeneralSettings, as the dialog and Adv. Settings leave them.
    /// </summary>
    public class ExportRun
    {
        /// <summary>
        /// Static, so every run writes to the same log.
        /// </summary>
        public static ExceptionLogger m_objLogFile = new ExceptionLogger("ExportRun");

        /// <summary>
        /// Counted only when the writer raises OnExportSuccess; this class never adds to it itself.
        /// </summary>
        public int SuccessCount;
        /// <summary>
        /// Raised by the writer's failure event and also by onItem when AddItem throws, so both
        /// kinds of failure reach the summary.
        /// </summary>
        public int FailureCount;
        /// <summary>
        /// Once set, later items and folders are skipped; it is never cleared within a run.
        /// </summary>
        public bool DiskFull;
        /// <summary>False when the chosen type has no writer here.</summary>
        public bool WriterFound = true;
        /// <summary>
        /// One entry per failed item, in the order failures arrived.
        /// </summary>
        public List<ItemInfo> Failures = new List<ItemInfo>();

        private IWriterFactory m_objFactory;
        private IWriter m_objWriter;
        /// <summary>
        /// Set before GetFolderItems and cleared in the finally block; onItem ignores items while
        /// it is null.
        /// </summary>
        private Folder m_objCurrentFolder;
        private string m_strFolderDestination;
        private string m_strTempPath;
        /// <summary>
        /// Reset for each folder; true once the folder has been given to the writer.
        /// </summary>
        private bool m_bFolderAdded;
        /// <summary>
        /// Assumed true for each folder until the writer's AddFolder throws NotSupportedException.
        /// </summary>
        private bool m_bWriterKeepsFolders;
        /// <summary>
        /// Kept because addFolder changes p_strPath on this same object for later folders.
        /// </summary>
        private CreateWriterParams m_objWriterParams;

        /// <summary>From the start: the folders ticked in the dialog's tree, the type the dialog chose.</summary>
        public static ExportRun Run(IReader2 p_objReader, TreeView p_objTree)
        {
            List<Folder> lstFolders = new List<Folder>();
            // A null tree gives an empty list, so the run exports nothing and reports zero counts.
            if (p_objTree != null)
                collectCheckedFolders(p_objTree.Nodes, lstFolders);
            return Run(p_objReader, lstFolders, ExportOptionView.ExpAs, true);
        }

        /// <summary>
        /// Exports the items of the given folders from the reader as p_expAs, with the options in
        /// Settings.GeneralSettings. p_bInteractive shows the closing alert.
        /// </summary>
        public static ExportRun Run(IReader2 p_objReader, IList<Folder> p_lstFolders, ExportAs p_expAs, bool p_bInteractive)
        {
            ExportRun objRun = new ExportRun();
            objRun.run(p_objReader, p_lstFolders, p_expAs);
            m_objLogFile.LogInfo("ExportRun", "Run", p_expAs + ": " + objRun.SuccessCount + " exported, " + objRun.FailureCount + " failed" + (objRun.DiskFull ? ", disk full" : ""));
            if (p_bInteractive)
                SysUtil.ShowAlert("Export", objRun.GetSummary());
            return objRun;
        }

        public string GetSummary()
        {
            if (!WriterFound)
                return "Export to this type is not available.";
            string strSummary = "Export completed. " + SuccessCount + " item(s) exported, " + FailureCount + " item(s) failed.";
            if (DiskFull)
                strSummary += " The destination disk is full; the export was stopped.";
            return strSummary;
        }

        /// <summary>The factory of each type's writer; null when the type has no writer here.</summary>
        private static IWriterFactory writerFactory(ExportAs p_expAs)
        {
            IWriterFactory objFactory = null;
            // Types not listed here leave the factory null, and run reports WriterFound as false.
            switch (p_expAs)
            {
                case ExportAs.CSV:
                    objFactory = new CSVWriter.CSV_Writer_Factory();
                    break;
                case ExportAs.MBOX:
                    objFactory = new TORTEZA.MboxWriter.MboxWriterFactory();
                    break;
                case ExportAs.EXCHANGE:
                case ExportAs.Office365:
                    // A mailbox writer (Office365Factory) for each mapped mailbox.
                    objFactory = new MailboxExportWriterFactory(p_expAs);
                    break;
            }
            return objFactory;
        }

        private void run(IReader2 p_objReader, IList<Folder> p_lstFolders, ExportAs p_expAs)
        {
            string strDestination = GeneralSettings.m_strDestinationFolderPath;
            m_objFactory = writerFactory(p_expAs);
            if (m_objFactory == null)
            {
                WriterFound = false;
                m_objLogFile.LogError("ExportRun", "run", "No writer for " + p_expAs);
                return;
            }
            // A new GUID per run keeps concurrent runs apart; the folder is removed again in
            // finally.
            m_strTempPath = Path.Combine(Path.GetTempPath(), "Export_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_strTempPath);
            // Built once from the settings and reused for every folder.
            GetParams objGetParams = getParams();
            // The overloads below adapt each event's item type to the one GenericMessageItem
            // handler.
            p_objReader.eGetMail += onItem;
            p_objReader.eventCalendarFound += onItem;
            p_objReader.eventContactFound += onItem;
            p_objReader.eventTaskFound += onItem;
            p_objReader.eventNoteFound += onItem;
            p_objReader.eventJournalFound += onItem;
            p_objReader.eventDistListFound += onItem;
            try
            {
                foreach (Folder objFolder in p_lstFolders)
                {
                    // Stops at the next folder after the disk fills or the writer could not be
                    // made.
                    if (DiskFull || !WriterFound) break;
                    if (GeneralSettings.m_bSkipSystemFolder && objFolder.m_isSystemFolder) continue;
                    m_strFolderDestination = folderDestination(strDestination, objFolder);
                    m_objCurrentFolder = objFolder;
                    m_bFolderAdded = false;
                    m_bWriterKeepsFolders = true;
                    // Don't Export Empty Folder: the folder is given to the writer with its first item.
                    if (!GeneralSettings.m_bRemoveEmptyFolders)
                        addFolder();
                    // Items reach this run only through the events subscribed above.
                    p_objReader.GetFolderItems(objGetParams, objFolder.m_objFolderID);
                    // A writer that takes no folders (CSV) keeps one set of files: each folder gets its own writer.
                    if (!m_bWriterKeepsFolders)
                        releaseWriter();
                }
            }
            finally
            {
                // Runs even when the loop throws, so the writer is released and the reader no
                // longer calls into this run.
                releaseWriter();
                m_objCurrentFolder = null;
                p_objReader.eGetMail -= onItem;
                p_objReader.eventCalendarFound -= onItem;
                p_objReader.eventContactFound -= onItem;
                p_objReader.eventTaskFound -= onItem;
                p_objReader.eventNoteFound -= onItem;
                p_objReader.eventJournalFound -= onItem;
                p_objReader.eventDistListFound -= onItem;
                try
                {
                    // A failed delete is only logged, so it cannot hide an exception from the
                    // loop.
                    Directory.Delete(m_strTempPath, true);
                }
                catch (Exception ex)
                {
                    m_objLogFile.LogError("ExportRun", "run", ex.Message);
                }
            }
        }

        /// <summary>
        /// Gives the current folder to the writer, made first when there is none, and notes when the
        /// writer takes no folders.
        /// </summary>
        private void addFolder()
        {
            // Set first so that onItem does not call addFolder again for this folder even when the
            // writer could not be made.
            m_bFolderAdded = true;
            if (m_objWriter == null)
            {
                // The writer's params, including the CSV file name, come from the folder that
                // first needed a writer.
                m_objWriterParams = writerParams(m_objCurrentFolder);
                m_objWriter = m_objFactory.CreateInstance(m_objWriterParams);
                if (m_objWriter == null)
                {
                    WriterFound = false;
                    m_objLogFile.LogError("ExportRun", "addFolder", "The writer could not be made");
                    return;
                }
                // Lets the writer carry on after a full disk until onDriveFull clears it.
                m_objWriter.DiskFullContinue = true;
                m_objWriter.OnExportSuccess += onSuccess;
                m_objWriter.OnExportFailure += onFailure;
                m_objWriter.OnExportDriveFull += onDriveFull;
            }
            // Later folders given to the same writer only change the path on the params object it
            // was made with.
            m_objWriterParams.p_strPath = m_strFolderDestination;
            try
            {
                m_objWriter.AddFolder(m_objCurrentFolder);
            }
            catch (NotSupportedException)
            {
                // The loop then releases the writer after this folder's items, so the next folder
                // gets a fresh writer and params of its own.
                m_bWriterKeepsFolders = false;
            }
        }

        private void releaseWriter()
        {
            // Called per folder and again in finally, so it must tolerate having no writer.
            if (m_objWriter == null) return;
            try
            {
                m_objWriter.Release();
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("ExportRun", "releaseWriter", ex);
            }
            // Cleared even when Release throws, so the next addFolder makes a new writer.
            m_objWriter = null;
        }

        private void onItem(GenericMessageItem p_objItem)
        {
            // Items after the disk fills or outside a folder's GetFolderItems call are dropped
            // uncounted.
            if (m_objCurrentFolder == null || DiskFull || p_objItem == null) return;
            if (!m_bFolderAdded)
                addFolder();
            // The writer could not be made; the item is neither written nor counted.
            if (m_objWriter == null) return;
            TORTEZA.Writer.CreateParams objParams = new TORTEZA.Writer.CreateParams();
            objParams.objGenericMsgItem = p_objItem;
            objParams.DestinationFolderPath = m_strFolderDestination;
            objParams.TempStorageFolderPath = m_strTempPath;
            try
            {
                m_objWriter.AddItem(m_objCurrentFolder, objParams);
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("ExportRun", "onItem", ex);
                // An exception counts as a failure with the item's subject, like a failure the
                // writer reports.
                onFailure(new ItemInfo { Subject = p_objItem.Subject, ErrorMsg = ex.Message });
            }
        }

        private void onItem(Mail p_objItem) { onItem((GenericMessageItem)p_objItem); }
        private void onItem(AppointmentItem p_objItem) { onItem((GenericMessageItem)p_objItem); }
        private void onItem(ContactItem p_objItem) { onItem((GenericMessageItem)p_objItem); }
        private void onItem(TaskItem p_objItem) { onItem((GenericMessageItem)p_objItem); }
        private void onItem(NoteItem p_objItem) { onItem((GenericMessageItem)p_objItem); }
        private void onItem(JournalItem p_objItem) { onItem((GenericMessageItem)p_objItem); }
        private void onItem(DistListItem p_objItem) { onItem((GenericMessageItem)p_objItem); }

        private void onSuccess(ItemInfo p_Info)
        {
            SuccessCount++;
        }

        private void onFailure(ItemInfo p_Info)
        {
            FailureCount++;
            Failures.Add(p_Info);
            m_objLogFile.LogError("ExportRun", "Export failed", (p_Info.Subject ?? "") + " : " + p_Info.ErrorMsg);
        }

        private void onDriveFull()
        {
            // Both onItem and the folder loop check this flag, so no further items are passed on.
            DiskFull = true;
            if (m_objWriter != null)
                m_objWriter.DiskFullContinue = false;
            m_objLogFile.LogError("ExportRun", "Export stopped", "The destination disk is full.");
        }

        /// <summary>The item kinds ticked under categories and the date filter, for the reader.</summary>
        private static GetParams getParams()
        {
            GetParams objGetParams = new GetParams();
            objGetParams.EnumMode = TORTEZA.MailExaminerCommon.Mode.Preview;
            ObjectFilter objFilter = new ObjectFilter();
            objFilter.ObjChkItemType = new CheckItemType();
            if (GeneralSettings.m_bApplyCategories)
            {
                objFilter.ObjChkItemType.bCkhMail = GeneralSettings.ExportMails;
                objFilter.ObjChkItemType.bCkhCalendar = GeneralSettings.ExportCalenders;
                objFilter.ObjChkItemType.bCkhContact = GeneralSettings.ExportContacts;
                // Distribution lists follow the contacts choice; there is no setting of their own.
                objFilter.ObjChkItemType.bCkhDistList = GeneralSettings.ExportContacts;
                objFilter.ObjChkItemType.bCkhTask = GeneralSettings.ExportTask;
                objFilter.ObjChkItemType.bCkhNote = GeneralSettings.ExportNotes;
                objFilter.ObjChkItemType.bCkhJournal = GeneralSettings.ExportJournals;
            }
            else
            {
                // With categories off, every item kind is requested.
                objFilter.ObjChkItemType.bChkAll = true;
            }
            if (GeneralSettings.m_bApplyDateFilter)
            {
                objFilter.bIsEmailFilter = true;
                // Mail, calendar, task and journal share one date range; notes and contacts get no
                // dates here.
                objFilter.ObjDateMailFrom = objFilter.ObjDateCalFrom = objFilter.ObjDateTaskFrom = objFilter.ObjJournalFrom = GeneralSettings.m_FromDate;
                objFilter.ObjDateMailTo = objFilter.ObjDateCalTo = objFilter.ObjDateTaskTo = objFilter.ObjJournalTo = GeneralSettings.m_ToDate;
            }
            objGetParams.ObjectFilter = objFilter;
            return objGetParams;
        }

        /// <summary>
        /// Destination, split size (MB) and, for CSV, the columns of each kind of item; the files are
        /// named after the folder.
        /// </summary>
        private CreateWriterParams writerParams(Folder p_objFolder)
        {
            CreateWriterParams objParams = new CreateWriterParams();
            objParams.objMode = TORTEZA.Writer.SysWriterCommon.Mode.New;
            objParams.p_strPath = m_strFolderDestination;
            if (GeneralSettings.m_bApplySplitLimit && GeneralSettings.m_lngPSTSplitLimit > 0)
                objParams.SizeLimit = Math.Max(1, GeneralSettings.m_lngPSTSplitLimit / (1024 * 1024));
            // The file name follows the folder, e.g. a folder "Inbox" gives "Inbox.csv".
            objParams.csv_headers = CsvHeaders(safeName(p_objFolder.m_strFolderName) + ".csv");
            return objParams;
        }

        /// <summary>
        /// The CSV columns: every plain property (text, number, date, flag) of Mail, AppointmentItem
        /// and ContactItem, titled by its name, plus the attachment names. Keyed as CSV_Writer looks
        /// them up: by IPMClassType name, and "NOTE"/"APPOINTMENT" for the mail and calendar files.
        /// </summary>
        public static Dictionary<string, CSVParams> CsvHeaders(string p_strFileName)
        {
            Dictionary<string, CSVParams> dictHeaders = new Dictionary<string, CSVParams>();
            CSVParams objMail = new CSVParams { csv_file_name = p_strFileName, properties = csvColumns(typeof(Mail), "AttachmentNames") };
            CSVParams objAppointment = new CSVParams { csv_file_name = p_strFileName, properties = csvColumns(typeof(AppointmentItem), "AttachmentNames") };
            CSVParams objContact = new CSVParams { csv_file_name = p_strFileName, properties = csvColumns(typeof(ContactItem), "Attachments") };
            // The mail and appointment params are each stored under two keys as the same object.
            dictHeaders.Add("NOTE", objMail);
            dictHeaders.Add(IPMClassType.Mail.ToString(), objMail);
            dictHeaders.Add("APPOINTMENT", objAppointment);
            dictHeaders.Add(IPMClassType.Appointment.ToString(), objAppointment);
            dictHeaders.Add(IPMClassType.Contact.ToString(), objContact);
            return dictHeaders;
        }

        private static Dictionary<string, string> csvColumns(Type p_type, string p_strAttachmentColumn)
        {
            List<Type> lstTypes = new List<Type>();
            // Inserting at the front lists the type's bases first, ending with the type itself.
            for (Type t = p_type; t != typeof(object); t = t.BaseType)
                lstTypes.Insert(0, t);
            Dictionary<string, string> dictColumns = new Dictionary<string, string>();
            foreach (Type t in lstTypes)
            {
                // DeclaredOnly takes each property only from the type that declares it, so none is
                // read twice by the walk.
                foreach (PropertyInfo objProperty in t.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    Type propertyType = objProperty.PropertyType;
                    // Enums, decimals, nullable values and other objects have no column.
                    if (propertyType == typeof(string) || propertyType == typeof(DateTime) || propertyType.IsPrimitive)
                        dictColumns[objProperty.Name] = objProperty.Name;
                }
            }
            // An extra column whose name differs by type: contacts use "Attachments", the others
            // "AttachmentNames".
            dictColumns[p_strAttachmentColumn] = p_strAttachmentColumn;
            return dictColumns;
        }

        /// <summary>
        /// Maintain Folder Hierarchy: destination\mailbox\...\folder, from the folder's path;
        /// otherwise the destination itself.
        /// </summary>
        private static string folderDestination(string p_strDestination, Folder p_objFolder)
        {
            // With hierarchy off, every folder writes into the destination itself.
            if (!GeneralSettings.m_bMaintainFolderHirarchy)
                return p_strDestination;
            string strFolderPath = p_objFolder.m_folderPath;
            if (string.IsNullOrEmpty(strFolderPath))
                strFolderPath = p_objFolder.m_strMailboxName + "\\" + p_objFolder.m_strFolderName;
            // Joined with backslashes, as the writers split and join their paths (CSV names the contact file after the last part).
            string strPath = p_strDestination.TrimEnd('\\', '/');
            // Empty parts are dropped: destination "D:\Out\" and path "Sales\Inbox/2020" give
            // "D:\Out\Sales\Inbox\2020".
            foreach (string strPart in strFolderPath.Split(new char[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries))
                strPath += "\\" + safeName(strPart);
            return strPath;
        }

        private static string safeName(string p_strName)
        {
            // A null or empty name becomes "Folder" so a path part is never empty.
            string strName = string.IsNullOrEmpty(p_strName) ? "Folder" : p_strName;
            foreach (char c in Path.GetInvalidFileNameChars())
                strName = strName.Replace(c, '_');
            // Backslash and colon are replaced as well, so "A:B\C" becomes "A_B_C".
            return strName.Replace('\\', '_').Replace(':', '_');
        }

        private static void collectCheckedFolders(TreeNodeCollection p_nodes, List<Folder> p_lstFolders)
        {
            foreach (TreeNode objNode in p_nodes)
            {
                NodeInfo objInfo = objNode.Tag as NodeInfo;
                // A store node stands for its mailbox; its folders are nodes of their own.
                if (objNode.Checked && objInfo != null && objInfo.Fldr is Folder && objInfo.Nodetype != NodeType.Folder_ExportFolderStoreNode)
                    p_lstFolders.Add((Folder)objInfo.Fldr);
                // Children are visited even under an unchecked node, so a checked subfolder is
                // exported on its own; parents come before their children.
                collectCheckedFolders(objNode.Nodes, p_lstFolders);
            }
        }
    }
}
