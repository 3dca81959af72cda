/*
 * Recovers mail from the transaction log files found at a database path and exposes it through the
 * reader interfaces. Scan reads the catalog, finds every body table and, for each, searches every
 * log file for a byte marker built from the table's ID and root page. Records that pass validation
 * become mails, filed into a year and month folder tree under one synthetic mailbox, with one
 * DataTable row each that stores where the record lies. GetFolderItems, GetMail and GetAttachment
 * later re-read those bytes and raise events, and Serialize and DeSerialize save and restore this
 * state so retrieval can run without a new scan. A stop flag inside ApplicationVariables is shared
 * by all loops and is checked cooperatively.
 */
namespace EdbLogReader
{
    using TORTEZA;
    using TORTEZA.FileSystemItems;
    using TORTEZA.MailExaminerCommon;
    using TORTEZA.Reader;
    using TORTEZA.Reader.Reader2;
    using TORTEZA.DalvoNix;
    using TORTEZA.SysReader2Helper;
    using EdbEngine;
    using log4net.Config;
    using PrinoVex.Archiving.Engine.DataAccessLayer;
    using PrinoVex.Recovery.Edb;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Data;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Threading;
    using System.Xml.Serialization;

    /// <summary>
    /// Holds everything one Scan builds: the folder and mailbox dictionaries and the record
    /// DataTable. The retrieval methods and Serialize read these; DeSerialize replaces them.
    /// </summary>
    public class EdbLog2010 : EdbLogReader, IReader2, IReader
    {
        /// <summary>
        /// Process-wide counter shared by every instance. Each RaiseMailBoxEvent call uses the
        /// current value in the mailbox name and then increments it, so mailbox names stay distinct
        /// across instances in one process.
        /// </summary>
        private static int MailBoxindex;
        /// <summary>
        /// Static handoff slot used only inside GetItemFromRecordParams. The outer call parks its
        /// parsed item here before recursing into the linked record, and every call's finally block
        /// clears it again.
        /// </summary>
        private static Mail tempBodyMail;
        /// <summary>
        /// Held for the whole of GetItemFromRecordParams, including its recursive call. Monitor
        /// locks are re-entrant, so the nested call on the same thread does not block itself.
        /// </summary>
        private object mlock = new object();
        private string MailboxName;

        /// <summary>
        /// Delegate backing fields for the public events further down. Each event's add and remove
        /// accessors replace these fields atomically with a compare-and-swap loop, and the methods
        /// invoke them directly.
        /// </summary>
        [CompilerGenerated]
        private MailFound eGetMailEvent;
        [CompilerGenerated]
        private CalendarFound eventCalendarFoundEvent;
        [CompilerGenerated]
        private ContactFound eventContactFoundEvent;
        [CompilerGenerated]
        private DistributionListFound eventDistListFoundEvent;
        [CompilerGenerated]
        private FolderItemsCompletion eventFolderItemsCompletionEvent;
        [CompilerGenerated]
        private JournalFound eventJournalFoundEvent;
        [CompilerGenerated]
        private NoteFound eventNoteFoundEvent;
        [CompilerGenerated]
        private TaskFound eventTaskFoundEvent;

        [CompilerGenerated]
        private AttachmentFound m_eGetAttachmentEvent;
        [CompilerGenerated]
        private FolderFound m_eGetFolderEvent;
        [CompilerGenerated]
        private MailboxFound m_eGetMailboxEvent;
        [CompilerGenerated]
        private UpdatePercentage m_eGetPercentageEvent;

        /// <summary>
        /// Backing stores for the m_ReaderGuid, m_strDestFolderPath and m_strSrcFilePath properties
        /// at the end of the class.
        /// </summary>
        internal Guid m_GUID;
        internal string m_strDestPath;
        internal string m_strSrcFile;

        /// <summary>
        /// Shared scan context holding the stop flag, the table maps, paths, page geometry and
        /// helper objects. It is passed to tables, helpers and the attachment reader, and
        /// DeSerialize replaces it as a whole.
        /// </summary>
        private ApplicationVariables m_appVariables;
        public string m_strEdbPath;
        /// <summary>
        /// Created by the constructors under fixed key names; DeSerialize sets it to null, and the
        /// restoring constructor builds it again after deserializing.
        /// </summary>
        internal DBHash m_masterMessageOffsetHash;
        /// <summary>
        /// Maps a mailbox ID to its top-level folders: the All folder made by RaiseMailBoxEvent
        /// plus one folder per year that ProcessMail creates.
        /// </summary>
        internal Dictionary<MailboxID, List<TORTEZA.DalvoNix.Folder>> m_objMailBoxFolderList;
        /// <summary>
        /// Keyed by a year folder's ID string; holds the month folders that ProcessMail created
        /// under that year.
        /// </summary>
        internal Dictionary<string, List<TORTEZA.DalvoNix.Folder>> m_objInnerFolderlist;
        /// <summary>
        /// Mailbox name to ID, filled by RaiseMailBoxEvent. ProcessMail files mail under the last
        /// entry it enumerates here. Serialize does not write this dictionary.
        /// </summary>
        internal Dictionary<string, MailboxID> m_objMailBoxIDList;
        /// <summary>
        /// Every folder by its folder ID string. GetMail and RaiseItemEvent look the listed folder
        /// up here to build a mail's folder path.
        /// </summary>
        internal Dictionary<string, TORTEZA.DalvoNix.Folder> m_objFolderObjList;
        internal Dictionary<MailboxID, TORTEZA.DalvoNix.Mailbox> m_objMailBoxObjList;
        /// <summary>
        /// One row per recovered mail, with the columns defined in MakeDataTable. The RecordParam
        /// column keeps the file, offset and size needed to re-read the record later.
        /// </summary>
        internal DataTable m_objDataTable;
        /// <summary>
        /// Running progress total. ProcessLogFile adds its share after each log file and reports
        /// the value cast to int.
        /// </summary>
        internal double m_iPerc;
        internal DBHash m_masterAttachmentOffsetHash;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AppointmentItem GetCalendar(GetParams p_objGetParams, AppointmentID p_objCalendarID)
        {
            throw new NotImplementedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetCalendarList(GetParams p_objGetParams, AppointmentID[] p_objCalendarIDs)
        {
            throw new NotImplementedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ContactItem GetContact(GetParams p_objGetParams, ContactID p_objContactID)
        {
            throw new NotImplementedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetContactList(GetParams p_objGetParams, ContactID[] p_objContactIDs)
        {
            throw new NotImplementedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetDistributionItemsList(GetParams p_objGetParams, DistributionListID[] p_objMailId)
        {
            throw new NotImplementedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DistListItem GetDistributionList(GetParams p_objGetParams, DistributionListID p_objDistributionListID)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Re-reads and raises every mail stored under a folder, then raises the completion event
        /// with the number of selected rows. The count covers every selected row, not only the
        /// mails actually raised. Mails reach the caller through eGetMail via IterateDataRows,
        /// RaiseItemEvent and ApplyFilters.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetFolderItems(GetParams p_objGetParams, FolderID p_objFolderIds)
        {
            // These locals are handed to IterateDataRows, which sets the table and mail ID again
            // for each row.
            DataRow[] f_objResultSet = null;
            EdbTable f_objMSGTable = null;
            string p_StrMailID = string.Empty;
            try
            {
                if (p_objGetParams != null && p_objFolderIds != null)
                {
                    // A null or empty unique ID takes the filtered path; only the exact string
                    // All, which RaiseMailBoxEvent gives the synthetic top folder, selects every
                    // row.
                    if (string.IsNullOrEmpty(p_objFolderIds.m_strUniqueFolderID) || (!p_objFolderIds.m_strUniqueFolderID.Equals("All")))
                    {
                        // ProcessMail stores the month folder in FolderID and the year folder in
                        // ParentFolderID, so a year folder's ID matches the rows of every month
                        // under it, while a month folder's ID matches only its own rows.
                        f_objResultSet = this.m_objDataTable.Select("FolderID ='" + p_objFolderIds.m_strFolderID + "' OR ParentFolderID ='" + p_objFolderIds.m_strFolderID + "'");
                        IterateDataRows(p_objFolderIds, f_objResultSet, f_objMSGTable, p_StrMailID, p_objGetParams);
                    }
                    else
                    {
                        // Select with no filter returns every row of the index in table order.
                        f_objResultSet = this.m_objDataTable.Select();
                        IterateDataRows(p_objFolderIds, f_objResultSet, f_objMSGTable, p_StrMailID, p_objGetParams);
                    }
                }
                // The completion object is filled even after a stop request; only the event call
                // itself is skipped while the stop flag is set.
                ClsFolderCompletion arg = new ClsFolderCompletion();
                arg.m_objFolderID = p_objFolderIds;
                arg.m_uiFolderItemsCnt = (uint)f_objResultSet.Length;
                if ((this.eventFolderItemsCompletionEvent != null) && (!this.m_appVariables.isStopEventRaised))
                {
                    this.eventFolderItemsCompletionEvent(arg);
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            // Yields 0 when no selection ran, for example when the parameters were null.
            return (f_objResultSet != null) ? (uint)f_objResultSet.Length : 0;
        }

        /// <summary>
        /// Rebuilds each selected row's item from the log file and hands it to RaiseItemEvent. The
        /// loop ends at the first row checked after the stop flag is set; rows that parse to null
        /// are passed over. The table and mail-ID parameters are reassigned for each row from that
        /// row's RecordParam and RecordID.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void IterateDataRows(FolderID p_objFolderIds, DataRow[] f_objResultSet, EdbTable f_objMSGTable, string p_StrMailID, GetParams p_objGetParams)
        {
            foreach (DataRow row in f_objResultSet)
            {
                if (this.m_appVariables.isStopEventRaised)
                {
                    break;
                }
                LogRecordParams objParam = row["RecordParam"] as LogRecordParams;
                p_StrMailID = row["RecordID"] as string;
                // Each row carries its own table name, so rows from different body tables within
                // one selection are each parsed with their own table object.
                f_objMSGTable = this.GetTableObject(this.m_appVariables, objParam.MSGTableName);
                GenericMessageItem objGenericItem = this.GetItemFromRecordParams(f_objMSGTable, objParam);
                if (objGenericItem != null)
                {
                    this.RaiseItemEvent(objGenericItem, p_objFolderIds, p_StrMailID, p_objGetParams);
                }
            }
        }

        /// <summary>
        /// Reads RecordSize bytes at RecordStartPosition from the stored log file and parses them
        /// with GetLogRecord. When the record links to a view-table record, the parsed item is
        /// parked in tempBodyMail and the method calls itself on the linked record; that inner call
        /// returns its own item with the parked item's subject, sender and dates copied onto it, or
        /// the parked item itself when the linked record parsed to null. Returns null when the stop
        /// flag is set before reading.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private GenericMessageItem GetItemFromRecordParams(EdbTable f_objMSGTable, LogRecordParams objParam)
        {
            GenericMessageItem genericMessageItem = null;
            try
            {
                if (!this.m_appVariables.isStopEventRaised)
                {
                    lock (this.mlock)
                    {
                        string strFilePath = objParam.FilePath;
                        int startPos = objParam.RecordStartPosition;
                        int sizeToRead = objParam.RecordSize;
                        // Only the record's own span is read, so retrieval never searches the log
                        // again; the offset and size come from ValidateNReadRecordMarkers during
                        // the scan.
                        BinaryReader f_objReader = new BinaryReader(new MemoryStream(EdbLogCommon.readData(strFilePath, startPos, sizeToRead)));
                        // Passed false here, whereas ValidateNReadRecordMarkers passes true to the
                        // same method while scanning.
                        genericMessageItem = f_objMSGTable.GetLogRecord(f_objReader, objParam, this.m_objDataTable, false);
                        if (objParam.ViewTableLogRecordParams != null)
                        {
                            // The linked record may live in another table, so its table is
                            // resolved by its own stored name before recursing.
                            f_objMSGTable = this.GetTableObject(this.m_appVariables, objParam.ViewTableLogRecordParams.MSGTableName);
                            // The as-cast leaves tempBodyMail null when the first item is not a
                            // Mail; the linked item is then returned without any merge.
                            tempBodyMail = genericMessageItem as Mail;
                            genericMessageItem = this.GetItemFromRecordParams(f_objMSGTable, objParam.ViewTableLogRecordParams);
                        }
                        else
                        {
                            // Reached in the innermost call. With both items present, fields of
                            // the parked item are copied onto the newly parsed one, which is what
                            // is returned.
                            if ((tempBodyMail != null) && (genericMessageItem != null))
                            {
                                this.MergeViewTableProperties(tempBodyMail, (Mail)genericMessageItem);
                            }
                            else if ((tempBodyMail != null) && (genericMessageItem == null))
                            {
                                // If the linked record parsed to nothing, the parked item is
                                // returned so the mail is not lost.
                                genericMessageItem = tempBodyMail;
                            }
                            return genericMessageItem;
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            finally
            {
                // Clears the handoff on every exit, including the outer call after the recursion
                // has returned, so a later record never merges with a stale item.
                tempBodyMail = null;
            }
            return genericMessageItem;
        }

        /// <summary>
        /// Copies header fields from the first mail onto the second. Subject and sender name are
        /// copied only when non-empty, so blank values never overwrite existing text, while SentOn
        /// and ReceivedDateTime are always copied. GetItemFromRecordParams passes the parked item
        /// as the first argument and the linked record's item as the second.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MergeViewTableProperties(Mail p_objViewTableMail, Mail p_objBodyTableMail)
        {
            try
            {
                if (!string.IsNullOrEmpty(p_objViewTableMail.Subject))
                {
                    p_objBodyTableMail.Subject = p_objViewTableMail.Subject;
                }
                if (!string.IsNullOrEmpty(p_objViewTableMail.SenderName))
                {
                    p_objBodyTableMail.SenderName = p_objViewTableMail.SenderName;
                }
                p_objBodyTableMail.SentOn = p_objViewTableMail.SentOn;
                p_objBodyTableMail.ReceivedDateTime = p_objViewTableMail.ReceivedDateTime;
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public JournalItem GetJournal(GetParams p_objGetParams, JournalID p_objJournalID)
        {
            throw new NotImplementedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetJournalList(GetParams p_objGetParams, JournalID[] p_objJournalIDs)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Rebuilds a mail from each row whose RecordID equals the requested mail ID and completes
        /// it as RaiseItemEvent does: ID, EML path, attachment owners and code page. The email
        /// filter is then applied and null is returned when it rejects the mail. When several rows
        /// match, the item from the last one processed is returned; unexpected errors are swallowed
        /// and the current result returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Mail GetMail(GetParams p_objGetParams, MailID p_objMailId)
        {
            LogRecordParams objParam = null;
            Mail objItem = null;
            try
            {
                if ((p_objGetParams != null) && (p_objMailId != null))
                {
                    // RecordID holds the mail ID assigned in ProcessMail, so this is the same key
                    // that the item IDs raised during GetFolderItems carry.
                    foreach (DataRow dr in this.m_objDataTable.Select("RecordID ='" + p_objMailId.m_strMailID + "'"))
                    {
                        objParam = dr["RecordParam"] as LogRecordParams;
                        EdbTable f_objMSGTable = this.GetTableObject(this.m_appVariables, objParam.MSGTableName);
                        GenericMessageItem mailItem = this.GetItemFromRecordParams(f_objMSGTable, objParam);
                        if (mailItem != null)
                        {
                            // Compares the runtime type's full name, upper-cased, with the Mail
                            // type's name, so only exact Mail instances are completed; subclasses
                            // fail this test.
                            if (mailItem.GetType().ToString().ToUpper() == "TORTEZA.DALVONIX.MAIL")
                            {
                                objItem = mailItem as Mail;
                                if (objItem != null)
                                {
                                    if (objItem.m_objMail_ID == null)
                                    {
                                        // When parsing produced no ID, one is built from this
                                        // reader's GUID and the caller's mailbox, folder and mail
                                        // IDs.
                                        objItem.m_objMail_ID = new MailID(this.m_ReaderGuid.ToString(), p_objMailId.m_objFolderID.m_objMailboxId.m_strMailboxID, p_objMailId.m_objFolderID.m_strFolderID, p_objMailId.m_strMailID);
                                    }
                                    if (string.IsNullOrEmpty(objItem.m_strEMLFilePath))
                                    {
                                        TORTEZA.DalvoNix.Folder objParFolder = null;
                                        // The caller's folder ID is used to find the folder whose
                                        // mailbox name and path form the mail's folder path.
                                        if (this.m_objFolderObjList.ContainsKey(p_objMailId.m_objFolderID.m_strFolderID))
                                        {
                                            objParFolder = this.m_objFolderObjList[p_objMailId.m_objFolderID.m_strFolderID];
                                        }
                                        // A mail without a stored path gets a fresh GUID file name
                                        // under the destination folder, so two retrievals of the
                                        // same mail get different names. FolderPath becomes the
                                        // mailbox name plus the folder path, for example
                                        // YearWise(0)\2012\March.
                                        objItem.m_strEMLFilePath = this.m_strDestFolderPath + @"\" + Guid.NewGuid().ToString() + ".eml";
                                        objItem.m_strFolderPath = objParFolder.m_strMailboxName + @"\" + objParFolder.m_folderPath;
                                    }
                                }
                            }
                            if ((objItem.Attachments != null) && (objItem.Attachments.Count > 0))
                            {
                                foreach (Attachment attch in objItem.Attachments)
                                {
                                    // Points each attachment's owner at the mail's folder and ID,
                                    // which lets GetAttachment find the mail's row again by
                                    // RecordID.
                                    attch.Attachment_ID.m_objItemID.m_objFolderID = objItem.m_objMail_ID.m_objFolderID;
                                    attch.Attachment_ID.m_objItemID.m_strGenericID = objItem.m_objMailID.m_strMailID;
                                }
                            }
                            if (objItem != null)
                            {
                                // Code pages of 0 or of 65535 and above become -1: 65001 is kept,
                                // while 0 and 65535 are both replaced.
                                if ((objItem.InternetCodepage >= 0xffff) || (objItem.InternetCodepage == 0))
                                {
                                    objItem.InternetCodepage = -1;
                                }
                            }
                            // CheckEncoding also sets the code page to -1 when the encoding cannot
                            // be resolved.
                            CheckEncoding(objItem);
                            try
                            {
                                // The filter applies only when the object filter is an email
                                // filter; an error inside filtering is logged and the mail is
                                // still returned.
                                if (((p_objGetParams != null) && (p_objGetParams.ObjectFilter != null)) && p_objGetParams.ObjectFilter.bIsEmailFilter)
                                {
                                    bool isTrue = false;
                                    SysReader2CommanMethods objReader2Helper = new SysReader2CommanMethods();
                                    objReader2Helper.applyFilter(ref isTrue, p_objGetParams, objItem, MailItemType.MAIL);
                                    if (!isTrue)
                                    {
                                        return null;
                                    }
                                }
                            }
                            catch (Exception exp)
                            {
                                ObjectHolder.m_objLogFile.Error(exp.Message + "[GetMail:ApplyFilter]");
                                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return objItem;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetMailList(GetParams p_objGetParams, MailID[] p_objMailId)
        {
            throw new NotImplementedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NoteItem GetNote(GetParams p_objGetParams, NoteID p_objNoteID)
        {
            throw new NotImplementedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetNoteList(GetParams p_objGetParams, NoteID[] p_objNotesIDs)
        {
            throw new NotImplementedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TaskItem GetTask(GetParams p_objGetParams, TaskID p_objTaskID)
        {
            throw new NotImplementedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetTaskList(GetParams p_objGetParams, TaskID[] p_objTaskIDs)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Thread-safe add: reads the current delegate, builds a combined one and publishes it with
        /// Interlocked.CompareExchange, retrying whenever another thread changed the field in
        /// between, so concurrent subscriptions are never lost.
        /// </summary>
        public event CalendarFound eventCalendarFound
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                CalendarFound foundEventHandler = this.eventCalendarFoundEvent;
                CalendarFound comparand;
                do
                {
                    comparand = foundEventHandler;
                    CalendarFound calendarFound = (CalendarFound) Delegate.Combine(comparand, value);
                    foundEventHandler = Interlocked.CompareExchange<CalendarFound>(ref this.eventCalendarFoundEvent, calendarFound, comparand);
                }
                while (foundEventHandler != comparand);
            }
            // Same retry loop with Delegate.Remove; removing a handler that was never added leaves
            // the field unchanged.
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                CalendarFound foundEventHandler = this.eventCalendarFoundEvent;
                CalendarFound comparand;
                do
                {
                    comparand = foundEventHandler;
                    CalendarFound calendarFound = (CalendarFound) Delegate.Remove(comparand, value);
                    foundEventHandler = Interlocked.CompareExchange<CalendarFound>(ref this.eventCalendarFoundEvent, calendarFound, comparand);
                }
                while (foundEventHandler != comparand);
            }
        }

        /// <summary>
        /// Uses the same compare-and-swap subscription loop as eventCalendarFound.
        /// </summary>
        public event ContactFound eventContactFound
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                ContactFound foundEventHandler = this.eventContactFoundEvent;
                ContactFound comparand;
                do
                {
                    comparand = foundEventHandler;
                    ContactFound contactFound = (ContactFound) Delegate.Combine(comparand, value);
                    foundEventHandler = Interlocked.CompareExchange<ContactFound>(ref this.eventContactFoundEvent, contactFound, comparand);
                }
                while (foundEventHandler != comparand);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                ContactFound foundEventHandler = this.eventContactFoundEvent;
                ContactFound comparand;
                do
                {
                    comparand = foundEventHandler;
                    ContactFound contactFound = (ContactFound) Delegate.Remove(comparand, value);
                    foundEventHandler = Interlocked.CompareExchange<ContactFound>(ref this.eventContactFoundEvent, contactFound, comparand);
                }
                while (foundEventHandler != comparand);
            }
        }

        /// <summary>
        /// Uses the same compare-and-swap subscription loop as eventCalendarFound.
        /// </summary>
        public event DistributionListFound eventDistListFound
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                DistributionListFound foundEventHandler = this.eventDistListFoundEvent;
                DistributionListFound comparand;
                do
                {
                    comparand = foundEventHandler;
                    DistributionListFound distributionListFound = (DistributionListFound) Delegate.Combine(comparand, value);
                    foundEventHandler = Interlocked.CompareExchange<DistributionListFound>(ref this.eventDistListFoundEvent, distributionListFound, comparand);
                }
                while (foundEventHandler != comparand);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                DistributionListFound foundEventHandler = this.eventDistListFoundEvent;
                DistributionListFound comparand;
                do
                {
                    comparand = foundEventHandler;
                    DistributionListFound distributionListFound = (DistributionListFound) Delegate.Remove(comparand, value);
                    foundEventHandler = Interlocked.CompareExchange<DistributionListFound>(ref this.eventDistListFoundEvent, distributionListFound, comparand);
                }
                while (foundEventHandler != comparand);
            }
        }

        /// <summary>
        /// Uses the same compare-and-swap subscription loop as eventCalendarFound.
        /// </summary>
        public event JournalFound eventJournalFound
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                JournalFound foundEventHandler = this.eventJournalFoundEvent;
                JournalFound comparand;
                do
                {
                    comparand = foundEventHandler;
                    JournalFound journalFound = (JournalFound) Delegate.Combine(comparand, value);
                    foundEventHandler = Interlocked.CompareExchange<JournalFound>(ref this.eventJournalFoundEvent, journalFound, comparand);
                }
                while (foundEventHandler != comparand);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                JournalFound foundEventHandler = this.eventJournalFoundEvent;
                JournalFound comparand;
                do
                {
                    comparand = foundEventHandler;
                    JournalFound journalFound = (JournalFound) Delegate.Remove(comparand, value);
                    foundEventHandler = Interlocked.CompareExchange<JournalFound>(ref this.eventJournalFoundEvent, journalFound, comparand);
                }
                while (foundEventHandler != comparand);
            }
        }

        /// <summary>
        /// Uses the same compare-and-swap subscription loop as eventCalendarFound.
        /// </summary>
        public event NoteFound eventNoteFound
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                NoteFound foundEventHandler = this.eventNoteFoundEvent;
                NoteFound comparand;
                do
                {
                    comparand = foundEventHandler;
                    NoteFound noteFound = (NoteFound) Delegate.Combine(comparand, value);
                    foundEventHandler = Interlocked.CompareExchange<NoteFound>(ref this.eventNoteFoundEvent, noteFound, comparand);
                }
                while (foundEventHandler != comparand);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                NoteFound foundEventHandler = this.eventNoteFoundEvent;
                NoteFound comparand;
                do
                {
                    comparand = foundEventHandler;
                    NoteFound noteFound = (NoteFound) Delegate.Remove(comparand, value);
                    foundEventHandler = Interlocked.CompareExchange<NoteFound>(ref this.eventNoteFoundEvent, noteFound, comparand);
                }
                while (foundEventHandler != comparand);
            }
        }

        /// <summary>
        /// Uses the same compare-and-swap subscription loop as eventCalendarFound.
        /// </summary>
        public event TaskFound eventTaskFound
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                TaskFound foundEventHandler = this.eventTaskFoundEvent;
                TaskFound comparand;
                do
                {
                    comparand = foundEventHandler;
                    TaskFound taskFound = (TaskFound) Delegate.Combine(comparand, value);
                    foundEventHandler = Interlocked.CompareExchange<TaskFound>(ref this.eventTaskFoundEvent, taskFound, comparand);
                }
                while (foundEventHandler != comparand);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                TaskFound foundEventHandler = this.eventTaskFoundEvent;
                TaskFound comparand;
                do
                {
                    comparand = foundEventHandler;
                    TaskFound taskFound = (TaskFound) Delegate.Remove(comparand, value);
                    foundEventHandler = Interlocked.CompareExchange<TaskFound>(ref this.eventTaskFoundEvent, taskFound, comparand);
                }
                while (foundEventHandler != comparand);
            }
        }

        /// <summary>
        /// Restores the state Serialize wrote, reading values in exactly the same order: subtype
        /// string, reader GUID, mailbox-folder map, mailbox map, record DataTable, folder map,
        /// inner-folder map and ApplicationVariables. Returns false for an empty path, a missing
        /// file or any read error. Members Serialize detached are rebuilt after reading, and the
        /// stop flag is cleared.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeSerialize(string p_strDeSerialiseFilePath)
        {
            Stream stream = null;
            try
            {
                BinaryFormatter formatter = new BinaryFormatter();
                // Type resolution while reading is delegated to SavedStateBinder.
                formatter.Binder = new SavedStateBinder();
                if (string.IsNullOrEmpty(p_strDeSerialiseFilePath))
                {
                    return false;
                }
                if (!File.Exists(p_strDeSerialiseFilePath))
                {
                    return false;
                }
                // These three are dropped before reading; if reading fails part-way, the values
                // already read stay assigned, the remaining fields keep their earlier values, and
                // these three stay null.
                this.m_appVariables = null;
                this.m_masterMessageOffsetHash = null;
                this.m_masterAttachmentOffsetHash = null;
                stream = File.Open(p_strDeSerialiseFilePath, FileMode.Open);
                // The subtype string is read to move the stream on to the next value.
                string strFormatVersion = (string) formatter.Deserialize(stream);
                // The restored GUID becomes this reader's identity, so mail IDs built later match
                // those stored in the saved rows.
                this.m_ReaderGuid = (Guid) formatter.Deserialize(stream);
                this.m_objMailBoxFolderList = (Dictionary<MailboxID, List<TORTEZA.DalvoNix.Folder>>) formatter.Deserialize(stream);
                this.m_objMailBoxObjList = (Dictionary<MailboxID, TORTEZA.DalvoNix.Mailbox>) formatter.Deserialize(stream);
                this.m_objDataTable = (DataTable) formatter.Deserialize(stream);
                this.m_objFolderObjList = (Dictionary<string, TORTEZA.DalvoNix.Folder>) formatter.Deserialize(stream);
                this.m_objInnerFolderlist = (Dictionary<string, List<TORTEZA.DalvoNix.Folder>>) formatter.Deserialize(stream);
                this.m_appVariables = (ApplicationVariables) formatter.Deserialize(stream);
                // Logged at Error level although it only reports the restored mailbox count.
                ObjectHolder.m_objLogFile.Error("Number of mailboxes : " + this.m_appVariables.hshMailbox.Count.ToString());
                // The stream object, helper and database manager are not in the saved
                // ApplicationVariables, because Serialize sets them to null, so they are rebuilt
                // here; the helper takes the restored variables.
                this.m_appVariables.m_objStream = new StreamObject();
                // Clears any stop request carried inside the saved variables.
                this.raiseStopEvent(false);
                this.m_appVariables.m_objHelper = new EdbHelper(this.m_appVariables);
                this.m_appVariables.dbManager = new DatabaseManager(this.m_appVariables.DBPath, StoreType.NoSQLDB);
                return true;
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
                return false;
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
        }

        /// <summary>
        /// Raises the folder event for each top-level folder of the given mailbox, each followed at
        /// once by the month folders stored under its ID, so a year folder is always raised before
        /// its months. Mailboxes are matched with Equals on MailboxID.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetAllFolders(MailboxID p_objMailBoxId)
        {
            uint totalItems = 0;
            try
            {
                foreach (KeyValuePair<MailboxID, List<TORTEZA.DalvoNix.Folder>> objMailboxFolders in this.m_objMailBoxFolderList)
                {
                    if (objMailboxFolders.Key.Equals(p_objMailBoxId))
                    {
                        foreach (TORTEZA.DalvoNix.Folder objFolder in objMailboxFolders.Value)
                        {
                            if (this.m_eGetFolderEvent != null)
                            {
                                this.m_eGetFolderEvent(objFolder);
                            }
                            // Every inner-folder entry is checked against the folder's ID string;
                            // only the entry with the same key contributes child folders.
                            foreach (KeyValuePair<string, List<TORTEZA.DalvoNix.Folder>> objInnerFolders in this.m_objInnerFolderlist)
                            {
                                if (objInnerFolders.Key.Equals(objFolder.m_objFolderID.m_strFolderID))
                                {
                                    foreach (TORTEZA.DalvoNix.Folder objFolder2 in objInnerFolders.Value)
                                    {
                                        if (this.m_eGetFolderEvent != null)
                                        {
                                            this.m_eGetFolderEvent(objFolder2);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            return totalItems;
        }

        /// <summary>
        /// Raises the mailbox event once for each stored mailbox and counts only the events raised,
        /// so with no subscriber the result is 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetAllMailBoxes()
        {
            uint totalItems = 0;
            try
            {
                foreach (KeyValuePair<MailboxID, TORTEZA.DalvoNix.Mailbox> objMailboxList in this.m_objMailBoxObjList)
                {
                    TORTEZA.DalvoNix.Mailbox objMailbox = objMailboxList.Value;
                    if (this.m_eGetMailboxEvent != null)
                    {
                        this.m_eGetMailboxEvent(objMailbox);
                        totalItems++;
                    }
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            return totalItems;
        }

        /// <summary>
        /// Finds the owning mail's row through the attachment's item ID, which ProcessMail, GetMail
        /// and RaiseItemEvent set on attachments, then reads the attachment whose stored
        /// AttachmentID equals the requested one. If several rows or entries match, the last one
        /// read is returned; errors are swallowed and null is returned when nothing was read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Attachment GetAttachment(AttachmentID p_objAttachmentID)
        {
            Attachment outAttach = null;
            try
            {
                if (p_objAttachmentID != null)
                {
                    foreach (DataRow dr in this.m_objDataTable.Select("RecordID ='" + p_objAttachmentID.m_objItemID.m_strGenericID + "'"))
                    {
                        LogRecordParams objParam = dr["RecordParam"] as LogRecordParams;
                        // Attachment locations were stored on the mail's LogRecordParams during
                        // the scan, so each is read from the log without searching again.
                        foreach (LogRecordParams objAttachParam in objParam.AttachmentRecordParams)
                        {
                            if (objAttachParam.AttachmentID.Equals(p_objAttachmentID.m_strAttachmentID))
                            {
                                EdbAttachment.GetLogAttachment(p_objAttachmentID.m_strAttachmentID, false, objAttachParam.AttachmentTableName, out outAttach, this.m_appVariables, objAttachParam);
                                if ((outAttach != null) && (outAttach.Attachment_ID == null))
                                {
                                    // Gives the attachment an ID built from the request when the
                                    // reader left it without one.
                                    outAttach.Attachment_ID = new AttachmentID(p_objAttachmentID);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return outAttach;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetAttachmentsFromAttachmentIds(AttachmentID[] p_objAttachmentIds)
        {
            throw new NotImplementedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetFolderItems(FolderID p_objFolderIds)
        {
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Mail GetMail(MailID p_objMailId)
        {
            throw new NotImplementedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetMailList(MailID[] p_objMailId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns the GUID created at construction or restored by DeSerialize.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Guid GetReaderGuid()
        {
            return this.m_ReaderGuid;
        }

        /// <summary>
        /// Same subtype string that Serialize writes as the first value of a saved state.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetReaderSubType()
        {
            return "2010";
        }

        /// <summary>
        /// Clears the stop flag so that a stopped reader can scan or retrieve again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
            this.raiseStopEvent(false);
        }

        /// <summary>
        /// Sets the one switch checked cooperatively by the scan loops, the retrieval loops and
        /// event raising; true lets the current step finish and stops at the next check. Any
        /// exception, such as when m_appVariables is null, is logged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void raiseStopEvent(bool p_raiseEvent)
        {
            try
            {
                this.m_appVariables.isStopEventRaised = p_raiseEvent;
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Scans every transaction log for records of each body table. The catalog is read first so
        /// table names resolve, one synthetic mailbox with an All folder is raised, and then, for
        /// each body table, the matching view table's log records are read before the body table's
        /// own. Returns false when no log files exist, when a body table cannot be resolved, or on
        /// any error; a stop request only ends the file loops and still returns true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Scan(ScanParams p_objScanParams)
        {
            bool isScanSucceeded = true;
            int nTableID = 0;
            int nRootPageNum = 0;
            byte[] RecordMarker = null;
            string[] logFiles = null;
            EdbTable objTable = null;
            try
            {
                // getAllLogFiles is given the path stored at construction; an empty result makes
                // the scan fail without reading the catalog.
                logFiles = EdbLogCommon.getAllLogFiles(this.m_strEdbPath);
                if (logFiles.Length != 0)
                {
                    // Called before any table name is resolved; GetNamesOfBodyTables and
                    // GetTableObject both read the table maps in ApplicationVariables.
                    this.ReadMsysObjectsRecord();
                    List<string> lstBodyTables = this.GetNamesOfBodyTables(this.m_appVariables);
                    // tablePro is 100 divided by the number of body tables and logPro is 100
                    // divided by that, which equals the table count. With 4 body tables tablePro
                    // is 25 and logPro 4, so each processed log file adds 4 to the running
                    // percentage; with none, the loop below never runs.
                    double tablePro = 100.0 / lstBodyTables.Count;
                    double logPro = 100.0 / tablePro;
                    // Raised once per scan, before any mail is parsed, so ProcessMail always finds
                    // a mailbox to file into.
                    this.RaiseMailBoxEvent();
                    for (int table = 0; table < lstBodyTables.Count; table++)
                    {
                        // Drops the first five characters, assuming the name starts with the body-
                        // text matched by GetNamesOfBodyTables: Body-1234-56 gives 1234-56, and
                        // the view table becomes MsgHeader-1234-56.
                        string mailboxname = lstBodyTables[table].Substring(5);
                        string viewTableName = "MsgHeader-" + mailboxname;
                        // For each body table, the view table's log records are processed first,
                        // over all log files, and the body table's records afterwards.
                        this.ReadViewTableRecords(viewTableName);
                        objTable = this.GetTableObject(this.m_appVariables, lstBodyTables[table]);
                        if (objTable != null)
                        {
                            nTableID = objTable.m_i32TableId;
                            nRootPageNum = objTable.m_i32RootPgNo;
                        }
                        else
                        {
                            isScanSucceeded = false;
                            return isScanSucceeded;
                        }
                        // The marker is built from the table's ID and root page number; every log
                        // offset where it occurs is a candidate record position.
                        RecordMarker = EdbLogCommon.CreateRecordMarker(nTableID, nRootPageNum);
                        // Visits files in the order 1, 2, …, n-1 and then 0, so the first file
                        // returned by getAllLogFiles is processed last; with three files the order
                        // is [1], [2], [0]. Only after that last file is 100 percent reported.
                        for (int log = 1; log <= logFiles.Length; log++)
                        {
                            // A stop request ends this table's file loop only; later tables still
                            // enter ReadViewTableRecords, whose own check ends its loop at once.
                            if (this.m_appVariables.isStopEventRaised)
                            {
                                break;
                            }
                            if (log == logFiles.Length)
                            {
                                this.ProcessLogFile(logFiles[0], RecordMarker, objTable, logPro);
                                if (this.m_eGetPercentageEvent != null)
                                {
                                    this.m_eGetPercentageEvent(100);
                                }
                            }
                            else
                            {
                                this.ProcessLogFile(logFiles[log], RecordMarker, objTable, logPro);
                            }
                        }
                    }
                }
                else
                {
                    isScanSucceeded = false;
                }
            }
            catch (Exception exp)
            {
                isScanSucceeded = false;
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return isScanSucceeded;
        }

        /// <summary>
        /// Runs the same file loop as Scan for one view table, passing a zero progress share so no
        /// percentage is reported. If the name does not resolve, the marker is built from table ID
        /// 0 and root page 0 and the null table is passed on to ProcessLogFile.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadViewTableRecords(string ViewTableName)
        {
            int nTableID = 0;
            int nRootPageNum = 0;
            byte[] RecordMarker = null;
            string[] logFiles = null;
            EdbTable objTable = null;
            try
            {
                logFiles = EdbLogCommon.getAllLogFiles(this.m_strEdbPath);
                objTable = this.GetTableObject(this.m_appVariables, ViewTableName);
                if (objTable != null)
                {
                    nTableID = objTable.m_i32TableId;
                    nRootPageNum = objTable.m_i32RootPgNo;
                }
                RecordMarker = EdbLogCommon.CreateRecordMarker(nTableID, nRootPageNum);
                // Same file order as Scan: files 1 to n-1 first, then file 0.
                for (int log = 1; log <= logFiles.Length; log++)
                {
                    if (this.m_appVariables.isStopEventRaised)
                    {
                        break;
                    }
                     if (log == logFiles.Length)
                     {
                         this.ProcessLogFile(logFiles[0], RecordMarker, objTable, 0.0);
                     }
                     else
                     {
                        this.ProcessLogFile(logFiles[log], RecordMarker, objTable, 0.0);
                     }
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
        }

        /// <summary>
        /// Collects every name in the table-name map that contains body- in lower case, so
        /// Body-1234-56 and XBODY-1 both qualify. Returns null when the maps are absent or empty,
        /// in which case Scan's exception handler ends the scan with false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<string> GetNamesOfBodyTables(ApplicationVariables p_objApplicationVariables)
        {
            List<string> lstTables = null;
            try
            {
                // Both maps must be present and non-empty; the table object map is checked even
                // though only the name map is enumerated.
                if (((p_objApplicationVariables != null) && (p_objApplicationVariables.m_hshTabNameMap != null)) && ((p_objApplicationVariables.m_hshTabNameMap.Count > 0) && (p_objApplicationVariables.m_hshEDBTable != null)) && (p_objApplicationVariables.m_hshEDBTable.Count > 0))
                {
                    lstTables = new List<string>();
                    foreach (DictionaryEntry dictEntry in p_objApplicationVariables.m_hshTabNameMap)
                    {
                        string tableName = dictEntry.Key as string;
                        if (tableName.ToLower().Contains("body-"))
                        {
                            lstTables.Add(tableName);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return lstTables;
        }

        /// <summary>
        /// Creates the synthetic mailbox that all recovered mail is filed under, and its All
        /// folder, registers both in the lookup dictionaries and raises the mailbox event and then
        /// the folder event. The All folder's unique ID is the string All, which GetFolderItems
        /// treats as a request for every row.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RaiseMailBoxEvent()
        {
            TORTEZA.DalvoNix.Mailbox maibox = new TORTEZA.DalvoNix.Mailbox();
            maibox.m_objMailboxID = new MailboxID(this.m_ReaderGuid.ToString(), Guid.NewGuid().ToString());
            // Post-increment: the first call in a process gives YearWise(0) and leaves the counter
            // at 1.
            maibox.m_strMailboxName = "YearWise(" + MailBoxindex++.ToString() + ")";
            this.m_eGetMailboxEvent(maibox);
            // ProcessMail later reads this dictionary to pick the mailbox for each mail, so the
            // entry must exist before the first record is parsed.
            this.m_objMailBoxIDList.Add(maibox.m_strMailboxName, maibox.m_objMailboxID);
            this.m_objMailBoxObjList.Add(maibox.m_objMailboxID, maibox);
            TORTEZA.DalvoNix.Folder f_objParFolder = new TORTEZA.DalvoNix.Folder();
            f_objParFolder.m_objFolderID = new FolderID();
            f_objParFolder.m_objFolderID.m_objMailboxId = maibox.m_objMailboxID;
            f_objParFolder.m_objFolderID.m_strFolderID = Guid.NewGuid().ToString();
            f_objParFolder.m_objFolderID.m_strUniqueFolderID = "All";
            f_objParFolder.m_strFolderName = "All";
            f_objParFolder.m_folderPath = "All";
            f_objParFolder.m_FolderType = FolderType.MAIL;
            f_objParFolder.m_strMailboxName = maibox.m_strMailboxName;
            // The All folder starts this mailbox's top-level list; year folders are appended to
            // the same list by ProcessMail.
            this.m_objMailBoxFolderList.Add(maibox.m_objMailboxID, new List<TORTEZA.DalvoNix.Folder>() { f_objParFolder });
            this.m_objFolderObjList.Add(f_objParFolder.m_objFolderID.m_strFolderID, f_objParFolder);
            this.m_eGetFolderEvent(f_objParFolder);
        }

        /// <summary>
        /// Replaces the record DataTable with one read as XML from the given file; if reading fails
        /// the error is logged and the current table is left as it was.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DeSerializeDataSet(string filename)
        {
            try
            {
                XmlSerializer xsDataTable = new XmlSerializer(typeof(DataTable));
                TextReader reader = new StreamReader(filename);
                this.m_objDataTable = (DataTable) xsDataTable.Deserialize(reader);
                reader.Close();
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
        }

        /// <summary>
        /// Writes the record DataTable to the given file as XML, in the form DeSerializeDataSet
        /// reads back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SerializeDataSet(string filename)
        {
            try
            {
                XmlSerializer serializerObj = new XmlSerializer(typeof(DataTable));
                TextWriter WriteFileStream = new StreamWriter(filename);
                serializerObj.Serialize(WriteFileStream, this.m_objDataTable);
                WriteFileStream.Close();
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
        }

        /// <summary>
        /// Saves the scan results so that a later reader can retrieve items without rescanning;
        /// DeSerialize reads the values back in the same order. The ApplicationVariables members
        /// holding open streams, the helper and the database manager are set to null before writing
        /// and rebuilt afterwards, whether or not that write succeeded.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Serialize(string p_strSerialiseFilePath)
        {
            Stream stream = null;
            try
            {
                BinaryFormatter formatter = new BinaryFormatter();
                if (string.IsNullOrEmpty(p_strSerialiseFilePath))
                {
                    return false;
                }
                stream = File.Open(p_strSerialiseFilePath, FileMode.Create);
                // The first value is the subtype string, matching GetReaderSubType.
                formatter.Serialize(stream, "2010");
                formatter.Serialize(stream, this.m_ReaderGuid);
                formatter.Serialize(stream, this.m_objMailBoxFolderList);
                formatter.Serialize(stream, this.m_objMailBoxObjList);
                formatter.Serialize(stream, this.m_objDataTable);
                formatter.Serialize(stream, this.m_objFolderObjList);
                formatter.Serialize(stream, this.m_objInnerFolderlist);
                // These members are cleared before writing ApplicationVariables and rebuilt below,
                // so a saved state never contains them.
                this.m_appVariables.m_objStream = null;
                this.m_appVariables.m_objE01Stream = null;
                this.m_appVariables.m_objVMDKStream = null;
                this.m_appVariables.m_objHelper = null;
                this.m_appVariables.dbManager = null;
                // A failure writing ApplicationVariables is logged but does not change the true
                // result, because the detached members still have to be rebuilt below.
                try
                {
                    ObjectHolder.m_objLogFile.Error("Number of mailboxes : " + this.m_appVariables.hshMailbox.Count.ToString());
                    formatter.Serialize(stream, this.m_appVariables);
                }
                catch (Exception exp)
                {
                    ObjectHolder.m_objLogFile.Error(exp.Message);
                    ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
                }
                this.m_appVariables.m_objStream = new StreamObject();
                this.m_appVariables.m_objHelper = new EdbHelper(this.m_appVariables);
                // A fresh DbObjects is assigned here; DeSerialize does not create one.
                this.m_appVariables.m_objDB = new DbObjects();
                this.m_appVariables.dbManager = new DatabaseManager(this.m_appVariables.DBPath, StoreType.NoSQLDB);
                return true;
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
                return false;
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
        }

        /// <summary>
        /// Requests a cooperative stop through raiseStopEvent and always returns true, even before
        /// work has actually ended.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool StopProcess()
        {
            this.raiseStopEvent(true);
            return true;
        }

        /// <summary>
        /// Creates a reader for a database path. The key argument must equal the fixed string
        /// literal below, or construction throws. Collections, the DataTable and the page geometry
        /// are then set up, log4net is configured from the application configuration, and an
        /// optional DBPath app setting sets the database path.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public EdbLog2010(string p_strEdbPath, string p_strDestFolderPath, int p_edbPageSize, string p_strkey)
        {
            this.m_appVariables = new ApplicationVariables();
            this.m_strEdbPath = "";
            this.m_objInnerFolderlist = new Dictionary<string, List<TORTEZA.DalvoNix.Folder>>();
            this.m_objMailBoxIDList = new Dictionary<string, MailboxID>();
            this.m_objFolderObjList = new Dictionary<string, TORTEZA.DalvoNix.Folder>();
            this.m_objMailBoxObjList = new Dictionary<MailboxID, TORTEZA.DalvoNix.Mailbox>();
            if (string.IsNullOrEmpty(p_strkey))
            {
                // The exception's parameter name is the key value that was passed in.
                throw new ArgumentNullException(p_strkey);
            }
            if (!"{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}".Equals(p_strkey))
            {
                throw new Exception();
            }
            this.m_ReaderGuid = Guid.NewGuid();
            // Stores the enum value's hash code, which for an int-based enum equals its integer
            // value.
            this.m_appVariables.m_formatVersion = FormatVersion.EXCHANGE2010.GetHashCode();
            this.m_appVariables.m_ReaderGuid = this.m_ReaderGuid;
            this.m_appVariables.m_strDestFolderPath = p_strDestFolderPath;
            this.m_strDestFolderPath = p_strDestFolderPath;
            this.m_strEdbPath = p_strEdbPath;
            this.m_strSrcFilePath = p_strEdbPath;
            this.m_appVariables.m_strEdbPath = p_strEdbPath;
            this.MakeDataTable();
            this.m_objMailBoxFolderList = new Dictionary<MailboxID, List<TORTEZA.DalvoNix.Folder>>();
            this.m_appVariables.m_intPageSize = p_edbPageSize;
            // Page body size is the page size minus a fixed 80-byte header; a 32768-byte page
            // leaves 32688 bytes.
            this.m_appVariables.m_intHeaderSize = 80;
            this.m_appVariables.m_intPgBodySize = this.m_appVariables.m_intPageSize - this.m_appVariables.m_intHeaderSize;
            // log4net is configured before the helper and offset hashes are built.
            XmlConfigurator.Configure();
            if (ConfigurationManager.AppSettings["DBPath"] != null)
            {
                this.m_appVariables.DBPath = ConfigurationManager.AppSettings["DBPath"].ToString();
            }
            this.m_appVariables.m_objHelper = new EdbHelper(this.m_appVariables);
            // Offset hashes under fixed names are created last, once paths and page settings are
            // in place.
            this.m_masterMessageOffsetHash = new DBHash(this.m_appVariables, "EDBMESSAGEOFFSET");
            this.m_masterAttachmentOffsetHash = new DBHash(this.m_appVariables, "ATTACHMENTOFFSET");
        }

        /// <summary>
        /// Creates a reader from creation parameters. After the same key check, it copies
        /// file-system offsets when a file object is supplied, and uses the first extra path as
        /// strStmPath.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public EdbLog2010(CreateParam p_objCreateParams, int p_edbPageSize, string p_strkey)
        {
            this.m_appVariables = new ApplicationVariables();
            this.m_strEdbPath = "";
            this.m_objInnerFolderlist = new Dictionary<string, List<TORTEZA.DalvoNix.Folder>>();
            this.m_objMailBoxIDList = new Dictionary<string, MailboxID>();
            this.m_objFolderObjList = new Dictionary<string, TORTEZA.DalvoNix.Folder>();
            this.m_objMailBoxObjList = new Dictionary<MailboxID, TORTEZA.DalvoNix.Mailbox>();
            if (string.IsNullOrEmpty(p_strkey))
            {
                throw new ArgumentNullException(p_strkey);
            }
            if (!"{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}".Equals(p_strkey))
            {
                throw new Exception();
            }
            // File-system parameters are applied before the GUID and paths are set, and only when
            // a file object is present.
            if (p_objCreateParams.m_objFileObject != null)
            {
                this.AssignFileSysParams(p_objCreateParams);
            }
            this.m_ReaderGuid = Guid.NewGuid();
            this.m_appVariables.m_formatVersion = FormatVersion.EXCHANGE2010.GetHashCode();
            this.m_appVariables.m_ReaderGuid = this.m_ReaderGuid;
            this.m_appVariables.m_strDestFolderPath = p_objCreateParams.m_strDestinationPath;
            this.m_strDestFolderPath = p_objCreateParams.m_strDestinationPath;
            this.m_strEdbPath = p_objCreateParams.m_strSourcePath;
            this.m_strSrcFilePath = p_objCreateParams.m_strSourcePath;
            this.m_masterMessageOffsetHash = new DBHash(this.m_appVariables, "EDBMESSAGEOFFSET");
            this.m_masterAttachmentOffsetHash = new DBHash(this.m_appVariables, "ATTACHMENTOFFSET");
            this.m_appVariables.m_strEdbPath = p_objCreateParams.m_strSourcePath;
            this.MakeDataTable();
            if ((p_objCreateParams.m_ExtraFilesPath != null) && (p_objCreateParams.m_ExtraFilesPath.Count > 0))
            {
                // Only the first extra path is used; it is cast with as, so a non-string entry
                // leaves strStmPath null.
                this.m_appVariables.strStmPath = p_objCreateParams.m_ExtraFilesPath[0] as string;
            }
            this.m_appVariables.m_intPageSize = p_edbPageSize;
            this.m_appVariables.m_intHeaderSize = 80;
            this.m_appVariables.m_intPgBodySize = this.m_appVariables.m_intPageSize - this.m_appVariables.m_intHeaderSize;
            this.m_objMailBoxFolderList = new Dictionary<MailboxID, List<TORTEZA.DalvoNix.Folder>>();
            XmlConfigurator.Configure();
            if (ConfigurationManager.AppSettings["DBPath"] != null)
            {
                this.m_appVariables.DBPath = ConfigurationManager.AppSettings["DBPath"].ToString();
            }
            this.m_appVariables.m_objHelper = new EdbHelper(this.m_appVariables);
        }

        /// <summary>
        /// Restores a reader from a file written by Serialize. Defaults are set first, then
        /// DeSerialize replaces ApplicationVariables, the DataTable and the folder dictionaries; if
        /// it returns early for an empty path or a missing file, the defaults stay in place.
        /// Destination and source paths from the parameters then override the saved ones, and the
        /// helper and offset hashes are rebuilt.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public EdbLog2010(DeSerialiseParams p_objDeSerialiseParams, int p_edbPageSize, string p_strkey)
        {
            this.m_appVariables = new ApplicationVariables();
            this.m_strEdbPath = "";
            this.m_objInnerFolderlist = new Dictionary<string, List<TORTEZA.DalvoNix.Folder>>();
            this.m_objMailBoxIDList = new Dictionary<string, MailboxID>();
            this.m_objFolderObjList = new Dictionary<string, TORTEZA.DalvoNix.Folder>();
            this.m_objMailBoxObjList = new Dictionary<MailboxID, TORTEZA.DalvoNix.Mailbox>();
            if (string.IsNullOrEmpty(p_strkey))
            {
                throw new ArgumentNullException(p_strkey);
            }
            if (!"{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}".Equals(p_strkey))
            {
                throw new Exception();
            }
            // These values go on the fresh ApplicationVariables and are replaced along with it
            // when DeSerialize succeeds.
            this.m_appVariables.m_formatVersion = FormatVersion.EXCHANGE2010.GetHashCode();
            this.m_appVariables.m_intPageSize = p_edbPageSize;
            this.m_appVariables.m_intHeaderSize = 80;
            this.m_appVariables.m_intPgBodySize = this.m_appVariables.m_intPageSize - this.m_appVariables.m_intHeaderSize;
            XmlConfigurator.Configure();
            // The empty DataTable and mailbox-folder map are the fallback when DeSerialize returns
            // early.
            this.MakeDataTable();
            this.m_objMailBoxFolderList = new Dictionary<MailboxID, List<TORTEZA.DalvoNix.Folder>>();
            this.DeSerialize(p_objDeSerialiseParams.m_strDeserialiseFilePath);
            // The given destination is used only when it already exists; otherwise a fixed
            // subfolder of the user's roaming application-data folder is used.
            if (!string.IsNullOrEmpty(p_objDeSerialiseParams.m_strDestinationPath) && Directory.Exists(p_objDeSerialiseParams.m_strDestinationPath))
            {
                this.m_appVariables.m_strDestFolderPath = p_objDeSerialiseParams.m_strDestinationPath;
            }
            else
            {
                this.m_appVariables.m_strDestFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\BRASATRO";
            }
            this.m_strDestFolderPath = this.m_appVariables.m_strDestFolderPath;
            // An empty source path keeps the path stored in the saved state.
            if (!string.IsNullOrEmpty(p_objDeSerialiseParams.m_strSourcePath))
            {
                this.m_appVariables.m_strEdbPath = p_objDeSerialiseParams.m_strSourcePath;
            }
            this.m_strSrcFilePath = this.m_appVariables.m_strEdbPath;
            if (ConfigurationManager.AppSettings["DBPath"] != null)
            {
                this.m_appVariables.DBPath = ConfigurationManager.AppSettings["DBPath"].ToString();
            }
            this.m_appVariables.m_objHelper = new EdbHelper(this.m_appVariables);
            this.m_masterMessageOffsetHash = new DBHash(this.m_appVariables, "EDBMESSAGEOFFSET");
            this.m_masterAttachmentOffsetHash = new DBHash(this.m_appVariables, "ATTACHMENTOFFSET");
        }

        /// <summary>
        /// Defines the record index with seven columns in the order ProcessMail fills them:
        /// RecordID, MailID, FolderID, ParentFolderID, TableName, MailboxID and RecordParam.
        /// GetFolderItems, GetMail and GetAttachment build their Select filters from these column
        /// names.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MakeDataTable()
        {
            try
            {
                this.m_objDataTable = new DataTable();
                this.m_objDataTable.TableName = "RecordData";
                this.m_objDataTable.Columns.Add("RecordID", typeof(string));
                this.m_objDataTable.Columns.Add("MailID", typeof(string));
                this.m_objDataTable.Columns.Add("FolderID", typeof(string));
                this.m_objDataTable.Columns.Add("ParentFolderID", typeof(string));
                this.m_objDataTable.Columns.Add("TableName", typeof(string));
                this.m_objDataTable.Columns.Add("MailboxID", typeof(string));
                this.m_objDataTable.Columns.Add("RecordParam", typeof(LogRecordParams));
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
        }

        /// <summary>
        /// Completes a rebuilt mail for the folder being listed, setting its ID, EML path,
        /// attachment owners and code page, and passes it to ApplyFilters, which raises eGetMail.
        /// Items that are not exactly of the Mail type are dropped without an event.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RaiseItemEvent(GenericMessageItem f_objItem, FolderID p_objFolderID, string p_strMailID, GetParams p_objGetParams)
        {
            try
            {
                if (f_objItem.GetType().ToString().ToUpper() == "TORTEZA.DALVONIX.MAIL")
                {
                    Mail f_tempMail = f_objItem as Mail;
                    if (f_tempMail != null)
                    {
                        if (f_tempMail.m_objMail_ID == null)
                        {
                            // The listed folder's mailbox and folder IDs go into the new ID, so a
                            // mail listed through a year folder carries that year folder's ID.
                            f_tempMail.m_objMail_ID = new MailID(this.m_ReaderGuid.ToString(), p_objFolderID.m_objMailboxId.m_strMailboxID, p_objFolderID.m_strFolderID, p_strMailID);
                        }
                        if (string.IsNullOrEmpty(f_tempMail.m_strEMLFilePath))
                        {
                            TORTEZA.DalvoNix.Folder objParFolder = null;
                            if (this.m_objFolderObjList.ContainsKey(p_objFolderID.m_strFolderID))
                            {
                                objParFolder = this.m_objFolderObjList[p_objFolderID.m_strFolderID];
                            }
                            // Same naming as GetMail: a new GUID file name under the destination
                            // folder, with the folder path taken from the folder being listed.
                            f_tempMail.m_strEMLFilePath = this.m_strDestFolderPath + @"\" + Guid.NewGuid().ToString() + ".eml";
                            f_tempMail.m_strFolderPath = objParFolder.m_strMailboxName + @"\" + objParFolder.m_folderPath;
                        }
                        if ((f_tempMail.Attachments != null) && (f_tempMail.Attachments.Count > 0))
                        {
                            foreach (Attachment attch in f_tempMail.Attachments)
                            {
                                attch.Attachment_ID.m_objItemID.m_objFolderID = f_tempMail.m_objMail_ID.m_objFolderID;
                                attch.Attachment_ID.m_objItemID.m_strGenericID = f_tempMail.m_objMailID.m_strMailID;
                            }
                        }
                        if (f_tempMail != null)
                        {
                            // Same rule as GetMail: 0 and anything from 65535 upward become -1.
                            if ((f_tempMail.InternetCodepage >= 0xffff) || (f_tempMail.InternetCodepage == 0))
                            {
                                f_tempMail.InternetCodepage = -1;
                            }
                        }
                        CheckEncoding(f_tempMail);
                        // A stop request still lets the mail be completed but keeps it from being
                        // filtered or raised.
                        if (!this.m_appVariables.isStopEventRaised)
                        {
                            this.ApplyFilters(p_objGetParams, f_tempMail);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
        }

        /// <summary>
        /// Sets the mail's code page to -1 when any step throws: decoding the HTML body as UTF-8,
        /// extracting its charset, or Encoding.GetEncoding rejecting the code page. A null HTML
        /// body makes UTF8Encoding.GetString throw, so such mails also end up with -1. A code page
        /// that is already -1 is not looked up.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void CheckEncoding(Mail f_tempMail)
        {
            try
            {
                string strTemp = EdbLogCommon.getCharSet(new UTF8Encoding().GetString(f_tempMail.ByteArrHtmlBody));
                int charset = f_tempMail.InternetCodepage;
                if (charset != -1)
                {
                    Encoding encode = Encoding.GetEncoding(charset);
                }
            }
            catch (Exception)
            {
                f_tempMail.InternetCodepage = -1;
            }
        }

        /// <summary>
        /// Raises eGetMail for the mail unless the stop flag is set or an email filter rejects it.
        /// Without parameters or an object filter, or with a filter that is not an email filter,
        /// the mail is raised unfiltered; with an email filter, applyFilter decides through isTrue.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ApplyFilters(GetParams p_objGetParams, Mail f_tempMail)
        {
            bool isTrue = false;
            try
            {
                if ((p_objGetParams != null) && (p_objGetParams.ObjectFilter != null))
                {
                    try
                    {
                        if (((f_tempMail != null) && (p_objGetParams != null)) && ((p_objGetParams.ObjectFilter != null) && p_objGetParams.ObjectFilter.bIsEmailFilter))
                        {
                            SysReader2CommanMethods objReader2Helper = new SysReader2CommanMethods();
                            objReader2Helper.applyFilter(ref isTrue, p_objGetParams, f_tempMail, MailItemType.MAIL);
                            // isTrue starts false, so if applyFilter leaves it untouched the mail
                            // is not raised.
                            if ((isTrue && (this.eGetMailEvent != null)) && !this.m_appVariables.isStopEventRaised)
                            {
                                this.eGetMailEvent(f_tempMail);
                            }
                        }
                        else if ((this.eGetMailEvent != null) && !this.m_appVariables.isStopEventRaised)
                        {
                            // A non-email filter lets every mail through.
                            this.eGetMailEvent(f_tempMail);
                        }
                    }
                    catch (Exception exp)
                    {
                        ObjectHolder.m_objLogFile.Error(exp.Message + "[ApplyFilters]");
                        ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
                    }
                }
                else if ((this.eGetMailEvent != null) && !this.m_appVariables.isStopEventRaised)
                {
                    this.eGetMailEvent(f_tempMail);
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message + "[ApplyFilters]");
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Copies the source file's actual size and its offset and size lists into
        /// ApplicationVariables; the STM lists are copied only when present, so earlier values stay
        /// otherwise. A file object that is not an EDBFile makes the cast throw, which is logged
        /// and leaves every field unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AssignFileSysParams(CreateParam p_objCreateParam)
        {
            EDBFile f_objItem = null;
            try
            {
                f_objItem = (EDBFile) p_objCreateParam.m_objFileObject;
                this.m_appVariables.m_lngFileSize = f_objItem.ActualSize;
                this.m_appVariables.m_lngOffsets = f_objItem.Offsets;
                this.m_appVariables.m_lngSizes = f_objItem.Sizes;
                if (f_objItem.STMOffsets != null)
                {
                    this.m_appVariables.m_lngSTMOffsets = f_objItem.STMOffsets;
                }
                if (f_objItem.STMSizes != null)
                {
                    this.m_appVariables.m_lngSTMSizes = f_objItem.STMSizes;
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
        }

        /// <summary>
        /// Resolves a table name in two steps: name to table ID through m_hshTabNameMap, then ID to
        /// the EdbTable through m_hshEDBTable. An unknown name yields a null entry whose cast to
        /// int throws; that is logged and null is returned, which Scan treats as a failed scan.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private EdbTable GetTableObject(ApplicationVariables p_objApplicationVariables, string p_strTableName)
        {
            int nTableId = 0;
            EdbTable f_objMSGTable = null;
            try
            {
                if (((p_objApplicationVariables != null) && (p_objApplicationVariables.m_hshTabNameMap != null)) && ((p_objApplicationVariables.m_hshTabNameMap.Count > 0) && (p_objApplicationVariables.m_hshEDBTable != null)) && (p_objApplicationVariables.m_hshEDBTable.Count > 0))
                {
                    nTableId = (int) p_objApplicationVariables.m_hshTabNameMap[p_strTableName];
                    f_objMSGTable = (EdbTable) p_objApplicationVariables.m_hshEDBTable[nTableId];
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return f_objMSGTable;
        }

        /// <summary>
        /// Files one recovered mail under the year and month of its SentOn date and adds its index
        /// row. The target mailbox is the last one enumerated from m_objMailBoxIDList; its
        /// top-level list is searched for a folder named after the year, and under that a folder
        /// named with the current culture's month name is found or created. A mail sent on 15 March
        /// 2012 under an English culture lands in folders 2012 and March, path 2012\March. Each new
        /// folder is registered and raised through the folder event as it is created.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessMail(Mail p_objMail, LogRecordParams p_objLogRecordParams)
        {
            TORTEZA.DalvoNix.Folder objParFolder = null;
            TORTEZA.DalvoNix.Folder f_tempFolder = null;
            MailboxID mid = null;
            TORTEZA.DalvoNix.Mailbox box = null;
            try
            {
                // Iterates every entry and keeps only the last; Scan adds one mailbox per run, so
                // after one scan this is that mailbox.
                foreach (string s in this.m_objMailBoxIDList.Keys)
                {
                    mid = this.m_objMailBoxIDList[s];
                    box = this.m_objMailBoxObjList[mid];
                }
                List<TORTEZA.DalvoNix.Folder> objlst = this.m_objMailBoxFolderList[mid];
                foreach (TORTEZA.DalvoNix.Folder objFolder in objlst)
                {
                    // The All folder is in this list too, but its name never equals a year number,
                    // so it is passed over.
                    if (objFolder.m_strFolderName.Equals(p_objMail.SentOn.Year.ToString()))
                    {
                        objParFolder = objFolder;
                        List<TORTEZA.DalvoNix.Folder> lstInnerFolders = null;
                        if (this.m_objInnerFolderlist.ContainsKey(objParFolder.m_objFolderID.m_strFolderID))
                        {
                            lstInnerFolders = this.m_objInnerFolderlist[objParFolder.m_objFolderID.m_strFolderID];
                        }
                        // Month names come from CurrentCulture, so the same mail is filed under
                        // differently named folders when run under another culture.
                        f_tempFolder = lstInnerFolders.Find(x => x.m_strFolderName.Equals(CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(p_objMail.SentOn.Month)));
                        // An existing month folder ends the search, and f_tempFolder then names
                        // the folder for this mail.
                        if (f_tempFolder != null)
                        {
                            break;
                        }
                        // No folder for this month yet under an existing year: create it with the
                        // year folder as parent and path year\month.
                        f_tempFolder = new TORTEZA.DalvoNix.Folder();
                        f_tempFolder.m_objFolderID = new FolderID();
                        f_tempFolder.m_objFolderID.m_strFolderID = Guid.NewGuid().ToString();
                        f_tempFolder.m_objFolderID.m_objMailboxId = mid;
                        f_tempFolder.m_parentFolderID = objFolder.m_objFolderID.m_strFolderID;
                        f_tempFolder.m_strFolderName = CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(p_objMail.SentOn.Month);
                        f_tempFolder.m_folderPath = p_objMail.SentOn.Year.ToString() + "\\" + CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(p_objMail.SentOn.Month);
                        f_tempFolder.m_strMailboxName = box.m_strMailboxName;
                        f_tempFolder.m_FolderType = FolderType.MAIL;
                        this.m_objFolderObjList.Add(f_tempFolder.m_objFolderID.m_strFolderID, f_tempFolder);
                        lstInnerFolders.Add(f_tempFolder);
                        this.m_objInnerFolderlist[objParFolder.m_objFolderID.m_strFolderID] = lstInnerFolders;
                        this.m_eGetFolderEvent(f_tempFolder);
                        break;
                    }
                }
                // No year folder yet: create it, give it an empty month list, raise it, then
                // create its first month folder the same way.
                if (objParFolder == null)
                {
                    objParFolder = new TORTEZA.DalvoNix.Folder();
                    objParFolder.m_objFolderID = new FolderID();
                    objParFolder.m_objFolderID.m_strFolderID = Guid.NewGuid().ToString();
                    objParFolder.m_objFolderID.m_objMailboxId = mid;
                    objParFolder.m_strFolderName = p_objMail.SentOn.Year.ToString();
                    objParFolder.m_folderPath = p_objMail.SentOn.Year.ToString();
                    objParFolder.m_strMailboxName = box.m_strMailboxName;
                    objParFolder.m_FolderType = FolderType.MAIL;
                    if (!objlst.Contains(objParFolder))
                    {
                        objlst.Add(objParFolder);
                    }
                    // The new year folder is registered by ID so GetMail and RaiseItemEvent can
                    // resolve paths for mails under it.
                    this.m_objFolderObjList.Add(objParFolder.m_objFolderID.m_strFolderID, objParFolder);
                    if (!this.m_objInnerFolderlist.ContainsKey(objParFolder.m_objFolderID.m_strFolderID))
                    {
                        this.m_objInnerFolderlist.Add(objParFolder.m_objFolderID.m_strFolderID, new List<TORTEZA.DalvoNix.Folder>());
                    }
                    // The year folder is raised before its month folder, keeping parents ahead of
                    // children for subscribers.
                    this.m_eGetFolderEvent(objParFolder);
                    List<TORTEZA.DalvoNix.Folder> lstInnerFolders = null;
                    if ( this.m_objInnerFolderlist.ContainsKey(objParFolder.m_objFolderID.m_strFolderID))
                    {
                        lstInnerFolders = this.m_objInnerFolderlist[objParFolder.m_objFolderID.m_strFolderID];
                    }
                    f_tempFolder = lstInnerFolders.Find(p => p.m_strFolderName.Equals(CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(p_objMail.SentOn.Month)));
                    if (f_tempFolder == null)
                    {
                        f_tempFolder = new TORTEZA.DalvoNix.Folder();
                        f_tempFolder.m_objFolderID = new FolderID();
                        f_tempFolder.m_objFolderID.m_strFolderID = Guid.NewGuid().ToString();
                        f_tempFolder.m_objFolderID.m_objMailboxId = mid;
                        f_tempFolder.m_parentFolderID = objParFolder.m_objFolderID.m_strFolderID;
                        f_tempFolder.m_strFolderName = CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(p_objMail.SentOn.Month);
                        f_tempFolder.m_folderPath = p_objMail.SentOn.Year.ToString() + "\\" + CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(p_objMail.SentOn.Month);
                        f_tempFolder.m_strMailboxName = box.m_strMailboxName;
                        f_tempFolder.m_FolderType = FolderType.MAIL;
                        this.m_objFolderObjList.Add(f_tempFolder.m_objFolderID.m_strFolderID, f_tempFolder);
                        lstInnerFolders.Add(f_tempFolder);
                        this.m_objInnerFolderlist[objParFolder.m_objFolderID.m_strFolderID] = lstInnerFolders;
                        this.m_eGetFolderEvent(f_tempFolder);
                    }
                    this.m_objMailBoxFolderList[mid] = objlst;
                }
                // A new GUID becomes the mail's record ID when it has none; this is the RecordID
                // that GetMail and GetAttachment search for later.
                if (p_objMail.m_objMailID == null)
                {
                    p_objMail.m_objMailID = new MailID(this.m_ReaderGuid.ToString(), mid.m_strMailboxID, f_tempFolder.m_objFolderID.m_strFolderID, Guid.NewGuid().ToString());
                }
                // Attachments are linked to the month folder and the mail's ID before the row is
                // stored.
                if (p_objMail.AttachmentCount > 0)
                {
                    foreach (Attachment attch in p_objMail.Attachments)
                    {
                        attch.Attachment_ID.m_objItemID.m_objFolderID = f_tempFolder.m_objFolderID;
                        attch.Attachment_ID.m_objItemID.m_strGenericID = p_objMail.m_objMailID.m_strMailID;
                    }
                }
                // Values follow the column order of MakeDataTable: the MailID column receives
                // ExtraMailProperties, FolderID the month folder, ParentFolderID the year folder,
                // and RecordParam the log location used for re-reading.
                this.m_objDataTable.Rows.Add(new object[] { p_objMail.m_objMailID.m_strMailID, ((GenericMessageItem) p_objMail).ExtraMailProperties, f_tempFolder.m_objFolderID.m_strFolderID, f_tempFolder.m_parentFolderID, p_objLogRecordParams.MSGTableName, p_objLogRecordParams.MailBoxID, p_objLogRecordParams });
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
        }

        /// <summary>
        /// Finds every occurrence of the record marker in one log file, validates and parses each,
        /// then adds this file's progress share when it is positive and reports the total cast to
        /// int, so 3.75 is reported as 3. Errors are logged at Info level so that one bad file does
        /// not stop the scan.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessLogFile(string p_strEdbLogFilePath, byte[] p_RecordMarker, EdbTable p_objTable, double p_iPerce)
        {
            List<int> poslist = null;
            try
            {
                // poslist starts null and stays null if the file cannot be read, which skips
                // validation.
                this.GetRecordMarkerOffsetList(p_strEdbLogFilePath, p_RecordMarker, ref poslist);
                if (poslist != null)
                {
                    this.ValidateNReadRecordMarkers(p_strEdbLogFilePath, ref poslist, p_objTable, p_RecordMarker);
                }
                if (p_iPerce > 0.0)
                {
                    this.m_iPerc += p_iPerce;
                    this.m_eGetPercentageEvent((int) this.m_iPerc);
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Info(exp.Message);
                ObjectHolder.m_objLogFile.Info(exp.StackTrace);
            }
        }

        /// <summary>
        /// Loads the whole log file into memory and searches it with BoyerMoore.LocatePos, passing
        /// the stop flag's value at the time of the call. On a read error p_Positions is left
        /// unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetRecordMarkerOffsetList(string p_strFileName, byte[] p_SearchPattern, ref List<int> p_Positions)
        {
            byte[] strRegFileDataBytes = null;
            try
            {
                strRegFileDataBytes = File.ReadAllBytes(p_strFileName);
                if (strRegFileDataBytes != null)
                {
                    p_Positions = BoyerMoore.LocatePos(strRegFileDataBytes, p_SearchPattern, this.m_appVariables.isStopEventRaised);
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Info(exp.Message);
                ObjectHolder.m_objLogFile.Info(exp.StackTrace);
            }
        }

        /// <summary>
        /// Returns the start offsets of non-overlapping occurrences of the pattern, checking the
        /// first byte before comparing a full copy. After a match the index jumps past it: pattern
        /// 1,2,1 in bytes 1,2,1,2,1 yields only offset 0, since the occurrence at 2 overlaps. An
        /// empty pattern throws when its first byte is read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<int> SearchBytePattern(byte[] pattern, byte[] bytes)
        {
            List<int> positions = new List<int>();
            int patternLength = pattern.Length;
            int totalLength = bytes.Length;
            byte firstMatchByte = pattern[0];
            for (int i = 0; i < totalLength; i++)
            {
                // Matches that would run past the end are never tried, so a pattern longer than
                // the data gives an empty list.
                if (firstMatchByte == bytes[i] && totalLength - i >= patternLength)
                {
                    byte[] match = new byte[patternLength];
                    Array.Copy(bytes, i, match, 0, patternLength);
                    if (match.SequenceEqual(pattern))
                    {
                        positions.Add(i);
                        i += patternLength - 1;
                    }
                }
            }
            return positions;
        }

        /// <summary>
        /// Checks each marker offset against a fixed layout and turns records that pass into items.
        /// Relative to a marker at offset P it reads a 4-byte page number at P-32, an 8-byte key at
        /// P-28, key length at P+8, data length at P+10 and record length at P+12, then key plus
        /// data from P+14. A candidate is skipped when the record length is not positive, the
        /// key-plus-data block does not start with 0x7f, the first record byte is 0x7f or more, or
        /// the second is below 0x7f.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ValidateNReadRecordMarkers(string p_strFileName, ref List<int> p_Positions, EdbTable p_objTable, byte[] p_objMSGRecordMarker)
        {
            int startPosition = 0;
            byte[] bytesSpecialFlag = null;
            byte[] bytesKeyLen = null;
            byte[] bytesData = null;
            short wRecordLen = 0;
            int key_len = 0;
            int data_len = 0;
            int data_start_position = 0;
            byte msgDataRecordSizeMin = 0x7f;
            GenericMessageItem f_objItem = null;
            byte[] bytesScatteredDataKey = null;
            byte[] bytesEdbPageNo = null;
            int nStarSearchPos = 0;
            try
            {
                for (int pos = 0; pos < p_Positions.Count; pos++)
                {
                    try
                    {
                        if (this.m_appVariables.isStopEventRaised)
                        {
                            break;
                        }
                        // Both cursors start at the marker: nStarSearchPos moves back to the
                        // page-header fields and startPosition forward through the length fields.
                        nStarSearchPos = startPosition = p_Positions[pos];

                        //read edb page number
                        nStarSearchPos = nStarSearchPos - 32;
                        // Page number and key are read before any validation, so they are fetched
                        // for rejected candidates too.
                        bytesEdbPageNo = EdbLogCommon.readData(p_strFileName, nStarSearchPos, 4);

                        //move pointer 4 bytes forward                        
                        nStarSearchPos = nStarSearchPos + 4;

                        //read the first 8 byte as data of scattered data
                        bytesScatteredDataKey = EdbLogCommon.readData(p_strFileName, nStarSearchPos, 8);

                        // Example: marker at 1000 with key length 4 and data length 6 gives page
                        // number at 968, key at 972, lengths at 1008, 1010 and 1012, key plus data
                        // at 1014 to 1023, and the record itself from 1024.
                        startPosition = startPosition + 8;

                        //read key len
                        bytesKeyLen = EdbLogCommon.readData(p_strFileName, startPosition, 2);
                        startPosition = startPosition + 2;

                        //read data len
                        bytesData = EdbLogCommon.readData(p_strFileName, startPosition, 2);
                        startPosition = startPosition + 2;

                        byte[] full_flag = EdbLogCommon.readData(p_strFileName, startPosition, 2);
                        startPosition = startPosition + 2;

                        // The record length decides how many bytes are later read as the record
                        // and stored as RecordSize.
                        wRecordLen = EdbLogCommon.ConvertHexToDecimalVal(full_flag);

                        // A zero or negative record length rejects the candidate before the key
                        // and data are read.
                        if ((wRecordLen <= 0) || (wRecordLen >= 5242880))
                        {
                            continue;
                        }
                        key_len = EdbLogCommon.ConvertHexToDecimalVal(bytesKeyLen);
                        data_len = EdbLogCommon.ConvertHexToDecimalVal(bytesData);

                        //read data+key starting with the flags
                        bytesSpecialFlag = EdbLogCommon.readData(p_strFileName, startPosition, (key_len + data_len));

                        //skip the data bytes
                        startPosition = startPosition + key_len + data_len;

                        //check flags first
                        if (bytesSpecialFlag != null)
                        {
                            // Checked only when the key-plus-data read returned bytes.
                            if (!bytesSpecialFlag[0].Equals(msgDataRecordSizeMin))
                            {
                                continue;
                            }
                        }

                        // data_start_position marks the record start; the two single-byte reads
                        // that follow only inspect it, and the full record is read again from
                        // here.
                        data_start_position = startPosition;
                        byte[] bytesTemp = EdbLogCommon.readData(p_strFileName, startPosition + 0, 1);
                        startPosition = startPosition + 1;
                        // The first record byte must be below 0x7f and the second at 0x7f or
                        // above; either test failing skips the candidate.
                        if (bytesTemp[0] >= msgDataRecordSizeMin)
                        {
                            continue;
                        }
                        byte[] bytesTemp1 = EdbLogCommon.readData(p_strFileName, startPosition + 0, 1);
                        startPosition = startPosition + 1;
                        if (bytesTemp1[0] < msgDataRecordSizeMin)
                        {
                            continue;
                        }
                        // Reads wRecordLen bytes from the record start and parses them with true
                        // passed to GetLogRecord, together with the shared DataTable.
                        MemoryStream strmMsgRecordDataInfo = new MemoryStream(EdbLogCommon.readData(p_strFileName, data_start_position, wRecordLen));
                        BinaryReader brMsgDataRecordInfo = new BinaryReader(strmMsgRecordDataInfo);
                        // The record's location is stored so GetItemFromRecordParams can re-read
                        // exactly these bytes later; the scattered-data search begins right after
                        // the record, for example 1024 + 300 = 1324 for a 300-byte record.
                        LogRecordParams pobjRecParam = new LogRecordParams();
                        pobjRecParam.FilePath = p_strFileName;
                        pobjRecParam.RecordStartPosition = data_start_position;
                        pobjRecParam.RecordSize = wRecordLen;
                        pobjRecParam.EdbPageNo = bytesEdbPageNo;
                        pobjRecParam.ScatteredDataKey = bytesScatteredDataKey;
                        pobjRecParam.MSGRecordMarker = p_objMSGRecordMarker;
                        pobjRecParam.ScatteredDataSearchStartPostion = data_start_position + wRecordLen;
                        pobjRecParam.MSGTableName = p_objTable.m_strTableName;
                        // The mailbox ID comes from the part of the table name after its first
                        // hyphen; see createMailBoxID.
                        pobjRecParam.MailBoxID = this.createMailBoxID(p_objTable.m_strTableName.Substring(p_objTable.m_strTableName.IndexOf("-") + 1));
                        f_objItem = p_objTable.GetLogRecord(brMsgDataRecordInfo, pobjRecParam, this.m_objDataTable, true);
                        if (f_objItem != null)
                        {
                            // Only parsed items reach ProcessMail; an exception anywhere in this
                            // candidate is swallowed and the next offset is tried.
                            this.ProcessItemEvent(f_objItem, pobjRecParam);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Info(exp.Message);
                ObjectHolder.m_objLogFile.Info(exp.StackTrace);
            }
        }

        /// <summary>
        /// Returns the two strings joined in reverse order: ("12", "34") gives "3412".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SwapString(string ID1, string ID2)
        {
            try
            {
                string strTmp = ID1;
                ID1 = ID2;
                ID2 = strTmp;
            }
            catch (Exception)
            {
            }
            return (ID1 + ID2);
        }

        /// <summary>
        /// Derives a mailbox ID string from a table-name suffix of the form A-B: A is padded with a
        /// leading 0 to even length, its halves are swapped, and 0000 plus B is appended. For
        /// 1234-56 the halves 12 and 34 swap to 3412, giving 3412000056; 123-56 first becomes 0123
        /// and gives 2301000056.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string createMailBoxID(string p_strTableID)
        {
            string mailboxID = string.Empty;
            try
            {
                string[] tableIDs = p_strTableID.Split(new char[] { '-' });
                if ((tableIDs[0].Length % 2) != 0)
                {
                    // Padding keeps the halves equal: an odd-length A would otherwise split
                    // unevenly.
                    tableIDs[0] = "0" + tableIDs[0];
                }
                mailboxID = this.SwapString(tableIDs[0].Substring(0, tableIDs[0].Length / 2), tableIDs[0].Substring(tableIDs[0].Length / 2));
                // Without a hyphen the second part does not exist and indexing it throws; the
                // error is logged and only the swapped first part is returned.
                mailboxID = mailboxID + "0000" + tableIDs[1];
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Info(exp.Message);
                ObjectHolder.m_objLogFile.Info(exp.StackTrace);
            }
            return mailboxID;
        }

        /// <summary>
        /// Passes items whose runtime type is exactly Mail to ProcessMail; other item types parsed
        /// from the log are ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessItemEvent(GenericMessageItem p_objItem, LogRecordParams p_objLogRecordParams)
        {
            try
            {
                if (p_objItem.GetType().ToString().ToUpper() == "TORTEZA.DALVONIX.MAIL")
                {
                    Mail mItem = p_objItem as Mail;
                    if (mItem != null)
                    {
                        this.ProcessMail(mItem, p_objLogRecordParams);
                    }
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
        }

        /// <summary>
        /// Reads the MSysObjects catalog table from a fixed root page of 0x18 through a temporary
        /// EdbTable, with true passed to ReadTable. Scan calls it before resolving any table name;
        /// a failure is logged and Scan goes on.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadMsysObjectsRecord()
        {
            try
            {
                new EdbTable(this.m_appVariables) { m_strTableName = "MSysObjects", m_i32RootPgNo = 0x18 }.ReadTable(true);
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
        }

        /// <summary>
        /// Uses the same compare-and-swap subscription loop as eventCalendarFound; ApplyFilters
        /// invokes this event for each mail that passes.
        /// </summary>
        public event MailFound eGetMail
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                MailFound mail = this.eGetMailEvent;
                MailFound comparand;
                do
                {
                    comparand = mail;
                    MailFound value2= (MailFound) Delegate.Combine(comparand, value);
                    mail = Interlocked.CompareExchange<MailFound>(ref this.eGetMailEvent, value2, comparand);
                }
                while (mail != comparand);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                MailFound mail = this.eGetMailEvent;
                MailFound comparand;
                do
                {
                    comparand = mail;
                    MailFound value2 = (MailFound) Delegate.Remove(comparand, value);
                    mail = Interlocked.CompareExchange<MailFound>(ref this.eGetMailEvent, value2, comparand);
                }
                while (mail != comparand);
            }
        }

        /// <summary>
        /// Uses the delegate + and - operators, which compile to Delegate.Combine and
        /// Delegate.Remove, inside the same compare-and-swap retry loop.
        /// </summary>
        public event FolderItemsCompletion eFolderItemsCompletion
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                FolderItemsCompletion completion = this.eventFolderItemsCompletionEvent;
                FolderItemsCompletion comparand;
                do
                {
                    comparand = completion;
                    FolderItemsCompletion f_FolderItemsCompletion = comparand + value;
                    completion = Interlocked.CompareExchange<FolderItemsCompletion>(ref this.eventFolderItemsCompletionEvent, f_FolderItemsCompletion, comparand);
                }
                while (completion != comparand);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                FolderItemsCompletion completion = this.eventFolderItemsCompletionEvent;
                FolderItemsCompletion comparand;
                do
                {
                    comparand = completion;
                    FolderItemsCompletion f_FolderItemsCompletion = comparand - value;
                    completion = Interlocked.CompareExchange<FolderItemsCompletion>(ref this.eventFolderItemsCompletionEvent, f_FolderItemsCompletion, comparand);
                }
                while (completion != comparand);
            }
        }

        /// <summary>
        /// Uses the same compare-and-swap subscription loop as eventCalendarFound.
        /// </summary>
        public event AttachmentFound eGetAttachment
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                AttachmentFound found = this.m_eGetAttachmentEvent;
                AttachmentFound comparand;
                do
                {
                    comparand = found;
                    AttachmentFound f_AttachmentFound = (AttachmentFound) Delegate.Combine(comparand, value);
                    found = Interlocked.CompareExchange<AttachmentFound>(ref this.m_eGetAttachmentEvent, f_AttachmentFound, comparand);
                }
                while (found != comparand);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                AttachmentFound found = this.m_eGetAttachmentEvent;
                AttachmentFound comparand;
                do
                {
                    comparand = found;
                    AttachmentFound f_AttachmentFound = (AttachmentFound) Delegate.Remove(comparand, value);
                    found = Interlocked.CompareExchange<AttachmentFound>(ref this.m_eGetAttachmentEvent, f_AttachmentFound, comparand);
                }
                while (found != comparand);
            }
        }

        /// <summary>
        /// Same compare-and-swap loop; RaiseMailBoxEvent, ProcessMail and GetAllFolders invoke this
        /// event.
        /// </summary>
        public event FolderFound eGetFolder
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                FolderFound found = this.m_eGetFolderEvent;
                FolderFound comparand;
                do
                {
                    comparand = found;
                    FolderFound f_Folder = (FolderFound) Delegate.Combine(comparand, value);
                    found = Interlocked.CompareExchange<FolderFound>(ref this.m_eGetFolderEvent, f_Folder, comparand);
                }
                while (found != comparand);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                FolderFound found = this.m_eGetFolderEvent;
                FolderFound comparand;
                do
                {
                    comparand = found;
                    FolderFound f_Folder = (FolderFound) Delegate.Remove(comparand, value);
                    found = Interlocked.CompareExchange<FolderFound>(ref this.m_eGetFolderEvent, f_Folder, comparand);
                }
                while (found != comparand);
            }
        }

        /// <summary>
        /// Same compare-and-swap loop; RaiseMailBoxEvent and GetAllMailBoxes invoke this event.
        /// </summary>
        public event MailboxFound eGetMailbox
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                MailboxFound found = this.m_eGetMailboxEvent;
                MailboxFound comparand;
                do
                {
                    comparand = found;
                    MailboxFound mailbox = (MailboxFound)Delegate.Combine(comparand, value);
                    found = Interlocked.CompareExchange<MailboxFound>(ref this.m_eGetMailboxEvent, mailbox, comparand);
                }
                while (found != comparand);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                MailboxFound found = this.m_eGetMailboxEvent;
                MailboxFound comparand;
                do
                {
                    comparand = found;
                    MailboxFound mailbox = (MailboxFound) Delegate.Remove(comparand, value);
                    found = Interlocked.CompareExchange<MailboxFound>(ref this.m_eGetMailboxEvent, mailbox, comparand);
                }
                while (found != comparand);
            }
        }

        /// <summary>
        /// Same compare-and-swap loop; Scan and ProcessLogFile report progress through this event.
        /// </summary>
        public event UpdatePercentage eGetPercentage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                UpdatePercentage percentage = this.m_eGetPercentageEvent;
                UpdatePercentage comparand;
                do
                {
                    comparand = percentage;
                    UpdatePercentage f_Percents = (UpdatePercentage) Delegate.Combine(comparand, value);
                    percentage = Interlocked.CompareExchange<UpdatePercentage>(ref this.m_eGetPercentageEvent, f_Percents, comparand);
                }
                while (percentage != comparand);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                UpdatePercentage percentage = this.m_eGetPercentageEvent;
                UpdatePercentage comparand;
                do
                {
                    comparand = percentage;
                    UpdatePercentage f_Percents = (UpdatePercentage) Delegate.Remove(comparand, value);
                    percentage = Interlocked.CompareExchange<UpdatePercentage>(ref this.m_eGetPercentageEvent, f_Percents, comparand);
                }
                while (percentage != comparand);
            }
        }

        /// <summary>
        /// Exposes m_GUID; the constructors assign a new GUID and DeSerialize the saved one, and
        /// every mail and mailbox ID built here includes it.
        /// </summary>
        public Guid m_ReaderGuid
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_GUID;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.m_GUID = value;
            }
        }

        /// <summary>
        /// Backed by m_strDestPath; EML paths built in GetMail and RaiseItemEvent start with this
        /// value.
        /// </summary>
        public string m_strDestFolderPath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strDestPath;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.m_strDestPath = value;
            }
        }

        /// <summary>
        /// Backed by m_strSrcFile; each constructor sets it to the source path, the restoring one
        /// after applying any override.
        /// </summary>
        public string m_strSrcFilePath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strSrcFile;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.m_strSrcFile = value;
            }
        }
    }
}
