/*
 * Turns one row of column values into a TaskItem held in m_oTaskItem. The row arrives as a
 * dictionary from column name to a list whose first element is the value, and a few summary fields
 * are also kept on this wrapper. Three readers cover different table layouts; the third first
 * decodes binary property blobs through SetProperties_2016 or SetProperties_2013 and then applies
 * plain columns on top of them. All readers share the page size, helper routines, mailbox map and
 * demo flag held in m_appVariables, and they read m_messageID, so that field must be set first.
 * After a reader has run, AddItemToGlobalHash files a summary row for the task into a per-folder
 * DataTable in m_appVariables.hshFidDatatableMap, and that row takes its Subject from m_oTaskItem.
 */
using System;
using System.Data;
using System.Collections;
using TORTEZA.DalvoNix;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// holds a task object
    /// </summary>
    [Serializable]
    public class EdbTask
    {
        /// <summary>
        /// A task is filled by one of three readers: SetMessageTableFields,
        /// SetMessageTableFields_2010, or SetMessageTableFields_2013, which also decodes property
        /// blobs. Each reader starts a fresh m_oTaskItem. The wrapper's own fields are not reset
        /// between calls.
        /// </summary>
        private EdbEngine.ApplicationVariables m_appVariables;
        /// <summary>
        /// the task item object which holds all the fields of a task
        /// </summary>
        public TaskItem m_oTaskItem;
        internal EdbEngine.EdbMessageOffset m_edbMessageOffset;
        /// <summary>
        /// m_messageID is copied into every attachment offset and, in SetMessageTableFields_2013,
        /// into the task id. It is read as it stands when those readers run, so it must be set
        /// before them.
        /// </summary>
        internal string m_messageID;
        /// <summary>
        /// This list is replaced whenever an attachment column is handled. It holds one entry per
        /// kept attachment, in the same order as m_oTaskItem.Attachments.
        /// </summary>
        internal ArrayList m_attachOffsetList;
        internal static Hashtable m_hshTaskMap = new Hashtable();
        /// <summary>
        /// array of task attachment
        /// </summary>
        public EdbAttachment[] objTaskAttachment;

        /// <summary>
        /// None of the readers write this wrapper field; their start dates go to
        /// m_oTaskItem.StartDate. StartDate, EndDate, StartTime and EndTime have public setters, so
        /// code outside the assembly can change them, while the other properties here can be set
        /// only from inside it.
        /// </summary>
        private DateTime m_StartDate;
        /// <summary>
        /// None of the readers store the mailbox id here. SetMessageTableFields_2013 receives it as
        /// a parameter and passes it straight on to the blob parsers and to the attachment table
        /// name.
        /// </summary>
        private string m_mailBoxID;
        /// <summary>
        /// get or sets the start date
        /// </summary>
        public DateTime StartDate
        {
            // NoInlining keeps the JIT from inlining this accessor, so each get and set stays a
            // separate call; the attribute does not change the value returned or stored.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_StartDate;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.m_StartDate = value;
            }
        }
        /// <summary>
        /// get or sets the mailbox id
        /// </summary>
        public string strMailBoxID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_mailBoxID;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_mailBoxID = value;
            }
        }
        /// <summary>
        /// As with the start date, the blob parsers put end dates on m_oTaskItem.EndDate and leave
        /// this wrapper field alone.
        /// </summary>
        private DateTime m_EndDate;
        /// <summary>
        /// get or sets the task end date
        /// </summary>
        public DateTime EndDate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_EndDate;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.m_EndDate = value;
            }
        }
        /// <summary>
        /// Within this class, only the S808b column of SetMessageTableFields assigns this field,
        /// and only when the page size is not 8192; it then copies the same text to the item.
        /// </summary>
        private string m_strBillingInfo;
        /// <summary>
        /// get or sets the BillingInformation
        /// </summary>
        public string BillingInformation
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strBillingInfo;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strBillingInfo = value;
            }
        }
        private string m_strCategories;
        /// <summary>
        /// get or sets the task categories
        /// </summary>
        public string Categories
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strCategories;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strCategories = value;
            }
        }
        private string m_strCompany;
        /// <summary>
        /// get or sets the companies
        /// </summary>
        public string Companies
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strCompany;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strCompany = value;
            }
        }
        private string m_strFlagRequest;
        /// <summary>
        /// get or sets the FlagRequest string
        /// </summary>
        public string FlagRequest
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strFlagRequest;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strFlagRequest = value;
            }
        }
        private int m_iImportance;
        /// <summary>
        /// get or sets the importance
        /// </summary>
        public int Importance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_iImportance;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_iImportance = value;
            }
        }
        /// <summary>
        /// The S814a column of SetMessageTableFields assigns this field and immediately copies it
        /// to m_oTaskItem.Mileage, so after that column both hold the same text.
        /// </summary>
        private string m_strMileage;
        /// <summary>
        /// get or sets the Mileage
        /// </summary>
        public string Mileage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strMileage;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strMileage = value;
            }
        }
        private string m_strOwner;
        /// <summary>
        /// get or sets the Owner
        /// </summary>
        public string Owner
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strOwner;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strOwner = value;
            }
        }
        private EdbRecipient[] m_objTo;
        /// <summary>
        /// array of EdbRecipient objects which holds to recipients
        /// </summary>
        public EdbRecipient[] To
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_objTo;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_objTo = value;
            }
        }
        private EdbRecipient[] m_objCC;
        /// <summary>
        /// array of EdbRecipient objects which holds cc recipients
        /// </summary>
        public EdbRecipient[] CC
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_objCC;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_objCC = value;
            }
        }
        private EdbRecipient[] m_objBCC;
        /// <summary>
        /// array of EdbRecipient objects which holds bcc recipients
        /// </summary>
        public EdbRecipient[] BCC
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_objBCC;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_objBCC = value;
            }
        }
        private int m_iPercentComplete;
        /// <summary>
        /// get or sets the Percentage of task completion
        /// </summary>
        public int PercentComplete
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_iPercentComplete;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_iPercentComplete = value;
            }
        }
        /// <summary>
        /// This holds the raw number from the last status column parsed by SetMessageTableFields or
        /// SetMessageTableFields_2010. Because the number is stored before it is mapped, values
        /// outside 0 to 4 are kept here too. A non-numeric value throws inside Int32.Parse before
        /// the assignment, so this field then keeps its earlier number.
        /// </summary>
        private int m_iTaskStatus;
        /// <summary>
        /// get or sets the task status
        /// </summary>
        public int TaskStatus
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_iTaskStatus;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_iTaskStatus = value;
            }
        }
        private DateTime m_dueDate;
        /// <summary>
        /// get or sets the task due date
        /// </summary>
        public DateTime DueDate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_dueDate;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_dueDate = value;
            }
        }
        /// <summary>
        /// The Q6748 column of the first two readers fills this field. SetMessageTableFields_2013
        /// does not: it puts its FolderId column into the item's Task_ID, so after that reader this
        /// field still holds whatever it held before.
        /// </summary>
        private string m_strFolderId;
        /// <summary>
        /// get or sets the folder id
        /// </summary>
        public string strFolderId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strFolderId;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strFolderId = value;
            }
        }
        /// <summary>
        /// The N67b0 column of the first two readers fills this field. SetDatatableValues then
        /// copies it into the Id column of the folder row.
        /// </summary>
        private string m_strTaskId;
        /// <summary>
        /// get or sets the TaskId
        /// </summary>
        public string strTaskId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strTaskId;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strTaskId = value;
            }
        }
        private string m_strFrom;
        /// <summary>
        /// get or sets the sender
        /// </summary>
        public string strFrom
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strFrom;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strFrom = value;
            }
        }
        private string m_strSubject;
        /// <summary>
        /// get or sets the task subject
        /// </summary>
        public string strSubject
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strSubject;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strSubject = value;
            }
        }
        /// <summary>
        /// This becomes true only when the stored text is exactly "true"; any other text sets
        /// false. That includes the same word with a capital letter, because the Be1b and
        /// HasAttachments cases compare case-sensitively.
        /// </summary>
        private bool m_boolHasAttachment;
        /// <summary>
        /// returns true if the message has a attachment else returns false
        /// </summary>
        public bool boolHasAttachment
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_boolHasAttachment;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_boolHasAttachment = value;
            }
        }
        private string m_strRTFBody;
        /// <summary>
        /// gets or sets the RTF body
        /// </summary>
        public string strRTFBody
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strRTFBody;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strRTFBody = value;
            }
        }
        /// <summary>
        /// m_btMessageBody is set only by the N1013 column in SetMessageTableFields. It holds raw
        /// bytes whether the column held a byte array or hex text.
        /// </summary>
        internal byte[] m_btMessageBody;
        /// <summary>
        /// gets or sets the Rtf body as byte array
        /// </summary>
        public byte[] bytArrMessageBody
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_btMessageBody;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_btMessageBody = value;
            }
        }
        /// <summary>
        /// Apart from holding decoded text, a non-empty value here stops the N1009 fallback at the
        /// end of the first two readers. Readers do not clear it when they start, so a body left by
        /// an earlier call on the same object also stops that fallback.
        /// </summary>
        private string m_strBody;
        /// <summary>
        /// gets or sets the body
        /// </summary>
        public string strBody
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strBody;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strBody = value;
            }
        }
        private string m_strSentDate;
        /// <summary>
        /// gets or sets the sent date
        /// </summary>
        public string strSentDate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strSentDate;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strSentDate = value;
            }
        }
        private string m_strType;
        /// <summary>
        /// gets or sets the task type
        /// </summary>
        public string strType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strType;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strType = value;
            }
        }
        private string m_strStartDate;
        /// <summary>
        /// gets or sets the start date
        /// </summary>
        public string strStartDate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strStartDate;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strStartDate = value;
            }
        }
        private string m_strDueDate;
        /// <summary>
        /// gets or sets the due date
        /// </summary>
        public string strDueDate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strDueDate;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strDueDate = value;
            }
        }
        /// <summary>
        /// In SetMessageTableFields the recurrence columns write this field and then copy it to the
        /// item. In SetMessageTableFields_2010, the N809d and N80c4 columns write only this field
        /// and leave m_oTaskItem.RecurrenceState unset.
        /// </summary>
        private string m_strRecurrence;
        /// <summary>
        /// gets or sets the recurring state of the task
        /// </summary>
        public string Recurrence
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strRecurrence;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strRecurrence = value;
            }
        }
        private DateTime m_StartTime;
        /// <summary>
        /// gets or sets the start time 
        /// </summary>
        public DateTime StartTime
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_StartTime;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.m_StartTime = value;
            }
        }
        private DateTime m_EndTime;
        /// <summary>
        /// gets or sets the end time
        /// </summary>
        public DateTime EndTime
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_EndTime;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.m_EndTime = value;
            }
        }
        /// <summary>
        /// initializes the EdbTask object
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal EdbTask(EdbEngine.ApplicationVariables p_appVariables)
        {
            // Every reader reaches into m_appVariables for the page size, the helper routines or
            // the mailbox map, and nothing here checks p_appVariables for null. With a null value,
            // each of those uses fails with NullReferenceException inside whatever catch surrounds
            // it.
            this.m_appVariables = p_appVariables;
            // The readers write importance to m_oTaskItem, so this starting value on the wrapper
            // is not changed by them.
            this.Importance = 1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void addColValues(string colName, ref Dictionary<string, ArrayList> p_dictColVal)
        {
            ArrayList alst = null;
            StreamWriter sw = null;
            if (!(System.IO.File.Exists("D:\\Column  Information\\" + colName + ".csv")))
            {
                sw = System.IO.File.CreateText("D:\\Column  Information\\" + colName + ".csv");
                sw.Close();
            }
            using (sw = System.IO.File.AppendText("D:\\Column  Information\\" + colName + ".csv"))
            {
                if (p_dictColVal.TryGetValue(colName, out alst) && alst[0] != null)
                {
                    sw.WriteLine("");
                    DateTime etm = DateTime.FromFileTime(Int64.Parse(alst[0].ToString()));
                    sw.WriteLine(etm.ToString());
                }
                sw.Close();
            }
        }

        /// <summary>
        /// Reader for the first table layout. The keys are column names, and only element 0 of each
        /// value list is read. Several keys feed the same field (three percent columns, four status
        /// columns, several date columns), and the dictionary is walked in its own order, so when
        /// more than one is present the one enumerated last wins. Some keys count only at a given
        /// m_intPageSize of 4096 or 8192. A failure on one key is logged and the loop moves on;
        /// false is returned only when something outside the per-key handling throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool SetMessageTableFields(ref Dictionary<string, ArrayList> p_dictColVal, ref string p_strTableName)
        {
            // retVal becomes true only after the key loop and the N1009 fallback have both
            // finished. Any exception that escapes them skips that assignment, and the method then
            // returns false.
            bool retVal = false;
            try
            {
                // A new TaskItem is created on every call, so nothing from an earlier call
                // survives in it. The wrapper's own fields, such as strBody, are not reset.
                this.m_oTaskItem = new TaskItem();
                // The class type is set before any key is read, so it is in place even when every
                // key fails.
                this.m_oTaskItem.m_objIPMClassType = IPMClassType.IPMClassTask;
                // The loop body only reads p_dictColVal. Adding or removing keys while this
                // enumeration runs would make the next MoveNext throw InvalidOperationException,
                // which the outer catch would turn into a false result.
                foreach (string key in p_dictColVal.Keys)
                {
                    // The key comes from the same enumeration, so this lookup cannot miss and
                    // never throws KeyNotFoundException.
                    ArrayList arrValues = p_dictColVal[key];
                    try
                    {
                        // Null lists and null first elements are skipped, so an absent value never
                        // clears a field that another key set.
                        if (arrValues != null)
                        {
                            // On an empty list, index 0 throws ArgumentOutOfRangeException. The
                            // per-key catch logs it at Error level, and the loop moves on to the
                            // next key.
                            if (arrValues[0] != null)
                            {
                                // The switch compares strings ordinally and case-sensitively, so a
                                // key such as "d8121" does not match "D8121" and falls to default,
                                // which ignores it.
                                switch (key)
                                {
                                    // The stored value is a fraction: 0.5 gives 50 and 0.25 gives
                                    // 25. A result outside 0 to 100, such as 1.5 giving 150, is
                                    // stored as 0. float.Parse follows the current culture's
                                    // decimal separator, and text it cannot read leaves
                                    // PercentComplete as it was.
                                    case "D8121":
                                        // This local is declared in the scope of the whole switch
                                        // block. That is why the D8147 and D815e sections can
                                        // assign it without declaring it again, and each section
                                        // assigns it before reading it.
                                        string strPercentCompl = null;
                                        try
                                        {
                                            // A parse failure falls into the empty catch below
                                            // without any log entry. PercentComplete then keeps
                                            // whatever an earlier percent column set, or the
                                            // item's default.
                                            strPercentCompl = arrValues[0].ToString();
                                            // The (int) cast truncates toward zero rather than
                                            // rounding, so a stored 0.999 gives 99.9, which
                                            // becomes 99.
                                            m_oTaskItem.PercentComplete = (int)(float.Parse(strPercentCompl) * 100);
                                            if (m_oTaskItem.PercentComplete < 0 || m_oTaskItem.PercentComplete > 100)
                                            {
                                                m_oTaskItem.PercentComplete = 0;
                                            }
                                        }
                                        catch
                                        { }
                                        finally { strPercentCompl = null; }
                                        break;
                                    // This uses the same conversion as D8121.
                                    case "D8147":
                                        {
                                            try
                                            {
                                                strPercentCompl = arrValues[0].ToString();
                                                m_oTaskItem.PercentComplete = (int)(float.Parse(strPercentCompl) * 100);
                                                if (m_oTaskItem.PercentComplete < 0 || m_oTaskItem.PercentComplete > 100)
                                                {
                                                    m_oTaskItem.PercentComplete = 0;
                                                }
                                            }
                                            catch { }
                                            finally { strPercentCompl = null; }
                                        }
                                        break;
                                    // This uses the same conversion as D8121.
                                    case "D815e":
                                        {
                                            try
                                            {
                                                strPercentCompl = arrValues[0].ToString();
                                                m_oTaskItem.PercentComplete = (int)(float.Parse(strPercentCompl) * 100);
                                                if (m_oTaskItem.PercentComplete < 0 || m_oTaskItem.PercentComplete > 100)
                                                {
                                                    m_oTaskItem.PercentComplete = 0;
                                                }
                                            }
                                            catch
                                            {
                                            }
                                        }
                                        break;
                                    // Int32.Parse runs outside the inner try, so a non-numeric
                                    // value goes to the per-key catch and is logged as an error.
                                    // TaskStatus keeps the raw number. Only 0 to 4 map to a
                                    // Status, and any other number leaves m_oTaskItem.Status
                                    // unchanged.
                                    case "L8120":
                                        {
                                            this.TaskStatus = Int32.Parse(arrValues[0].ToString());
                                            try
                                            {
                                                switch (this.TaskStatus)
                                                {
                                                    case 0:
                                                        m_oTaskItem.Status = Status.NotStarted;
                                                        break;
                                                    case 1:
                                                        m_oTaskItem.Status = Status.InProgress;
                                                        break;
                                                    case 2:
                                                        m_oTaskItem.Status = Status.Completed;
                                                        break;
                                                    case 3:
                                                        m_oTaskItem.Status = Status.WaitingForOthers;
                                                        break;
                                                    case 4:
                                                        m_oTaskItem.Status = Status.Deferred;
                                                        break;
                                                }
                                            }
                                            catch (Exception)
                                            {
                                            }

                                        }
                                        break;
                                    // This uses the same mapping as L8120.
                                    case "L8133":
                                        {
                                            this.TaskStatus = Int32.Parse(arrValues[0].ToString());
                                            try
                                            {
                                                switch (this.TaskStatus)
                                                {
                                                    case 0:
                                                        m_oTaskItem.Status = Status.NotStarted;
                                                        break;
                                                    case 1:
                                                        m_oTaskItem.Status = Status.InProgress;
                                                        break;
                                                    case 2:
                                                        m_oTaskItem.Status = Status.Completed;
                                                        break;
                                                    case 3:
                                                        m_oTaskItem.Status = Status.WaitingForOthers;
                                                        break;
                                                    case 4:
                                                        m_oTaskItem.Status = Status.Deferred;
                                                        break;
                                                }
                                            }
                                            catch (Exception)
                                            {
                                            }
                                        }
                                        break;
                                    // This uses the same mapping as L8120.
                                    case "L8146":
                                        {
                                            this.TaskStatus = Int32.Parse(arrValues[0].ToString());
                                            try
                                            {
                                                switch (this.TaskStatus)
                                                {
                                                    case 0:
                                                        m_oTaskItem.Status = Status.NotStarted;
                                                        break;
                                                    case 1:
                                                        m_oTaskItem.Status = Status.InProgress;
                                                        break;
                                                    case 2:
                                                        m_oTaskItem.Status = Status.Completed;
                                                        break;
                                                    case 3:
                                                        m_oTaskItem.Status = Status.WaitingForOthers;
                                                        break;
                                                    case 4:
                                                        m_oTaskItem.Status = Status.Deferred;
                                                        break;
                                                }
                                            }
                                            catch (Exception)
                                            {
                                            }
                                        }
                                        break;
                                    // This uses the same mapping as L8120.
                                    case "L815d":
                                        {
                                            this.TaskStatus = Int32.Parse(arrValues[0].ToString());
                                            try
                                            {
                                                switch (this.TaskStatus)
                                                {
                                                    case 0:
                                                        m_oTaskItem.Status = Status.NotStarted;
                                                        break;
                                                    case 1:
                                                        m_oTaskItem.Status = Status.InProgress;
                                                        break;
                                                    case 2:
                                                        m_oTaskItem.Status = Status.Completed;
                                                        break;
                                                    case 3:
                                                        m_oTaskItem.Status = Status.WaitingForOthers;
                                                        break;
                                                    case 4:
                                                        m_oTaskItem.Status = Status.Deferred;
                                                        break;
                                                }
                                            }
                                            catch (Exception)
                                            {
                                            }
                                        }
                                        break;
                                    // The stored number is shifted up by one, so 0 becomes 1, 1
                                    // becomes 2, and 2 becomes 3.
                                    case "L26":
                                        {
                                            try
                                            {
                                                // A parse failure here is caught and logged at Info
                                                // level inside this case. It never reaches the
                                                // per-key catch, which logs at Error level.
                                                m_oTaskItem.Importance = Int32.Parse(arrValues[0].ToString());
                                                m_oTaskItem.Importance++;
                                            }
                                            catch (Exception ex)
                                            {
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                            }
                                        }
                                        break;
                                    // MS80db, MS8008 and MS8025 all write Categories; the one
                                    // enumerated last wins.
                                    case "MS80db":
                                        {
                                            // The column text is stored exactly as given; nothing
                                            // here splits it into separate categories or trims it.
                                            m_oTaskItem.Categories = arrValues[0].ToString();
                                        }
                                        break;
                                    case "MS8008":
                                        {
                                            m_oTaskItem.Categories = arrValues[0].ToString();
                                        }
                                        break;
                                    case "MS8025":
                                        {
                                            m_oTaskItem.Categories = arrValues[0].ToString();
                                        }
                                        break;
                                    // MS813a and MS800c both write Companies; the one enumerated
                                    // last wins.
                                    case "MS813a":
                                        {
                                            m_oTaskItem.Companies = arrValues[0].ToString();
                                        }
                                        break;
                                    case "MS800c":
                                        {
                                            m_oTaskItem.Companies = arrValues[0].ToString();
                                        }
                                        break;
                                    // S8122 and S8037 both write Owner, and so does S801b when the
                                    // page size is not 4096.
                                    case "S8122":
                                        {
                                            m_oTaskItem.Owner = arrValues[0].ToString();
                                        }
                                        break;
                                    case "S8037":
                                        {
                                            m_oTaskItem.Owner = arrValues[0].ToString();
                                        }
                                        break;
                                    case "N67b4":
                                        {
                                            try
                                            {
                                                // The three locals start as null, and GetRecepients
                                                // fills them through ref. They are copied to the
                                                // item exactly as the helper leaves them.
                                                string tmpTo = null;
                                                string tmpCc = null;
                                                string tmpBcc = null;

                                                // arrValues[0] is known to be non-null at this
                                                // point, so this ToString call cannot throw.
                                                string strRecepients = arrValues[0].ToString();
                                                // A value that starts with "0000", or is empty,
                                                // counts as no recipient list and leaves To, CC and
                                                // BCC untouched. GetRecepients hands back the three
                                                // lists by ref.
                                                if (!(strRecepients.StartsWith("0000")) && strRecepients != "")
                                                {
                                                    // If GetRecepients throws, the three assignments
                                                    // below are skipped, so To, CC and BCC keep whatever
                                                    // they held before this column.
                                                    EdbRecipient.GetRecepients(strRecepients, ref tmpTo, ref tmpCc, ref tmpBcc, m_appVariables);
                                                    m_oTaskItem.To = tmpTo;
                                                    m_oTaskItem.CC = tmpCc;
                                                    m_oTaskItem.BCC = tmpBcc;
                                                }
                                            }
                                            catch (Exception x)
                                            {
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(x.Message);
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(x.StackTrace);
                                            }
                                        }
                                        break;
                                    case "N8136":
                                        {
                                            try
                                            {
                                                // N8136, N818d and N818b count only at a page size
                                                // of 4096. N8017, N8172, N815b and N81ae count only
                                                // at 8192. An empty value leaves Recurrence as it
                                                // was.
                                                if (m_appVariables.m_intPageSize == 4096)
                                                {
                                                    // The value is stored on the wrapper's Recurrence
                                                    // first and then copied from it to the item. After
                                                    // this step both hold the same text.
                                                    string recurrenceValue = arrValues[0].ToString();
                                                    if (!string.IsNullOrEmpty(recurrenceValue))
                                                    {
                                                        this.Recurrence = recurrenceValue;
                                                        m_oTaskItem.RecurrenceState = this.Recurrence;
                                                    }
                                                }
                                            }
                                            catch (Exception x)
                                            {
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(x.Message);
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(x.StackTrace);
                                            }
                                        }
                                        break;
                                    case "N818d":
                                        {
                                            try
                                            {
                                                if (m_appVariables.m_intPageSize == 4096)
                                                {
                                                    string recurrenceValue = arrValues[0].ToString();
                                                    if (!string.IsNullOrEmpty(recurrenceValue))
                                                    {
                                                        this.Recurrence = recurrenceValue;
                                                        m_oTaskItem.RecurrenceState = this.Recurrence;
                                                    }
                                                }
                                            }
                                            catch (Exception x)
                                            {
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(x.Message);
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(x.StackTrace);
                                            }
                                        }
                                        break;
                                    case "N818b":
                                        {
                                            try
                                            {
                                                if (m_appVariables.m_intPageSize == 4096)
                                                {
                                                    string recurrenceValue = arrValues[0].ToString();
                                                    if (!string.IsNullOrEmpty(recurrenceValue))
                                                    {
                                                        this.Recurrence = recurrenceValue;
                                                        m_oTaskItem.RecurrenceState = this.Recurrence;
                                                    }
                                                }
                                            }
                                            catch (Exception x)
                                            {
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(x.Message);
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(x.StackTrace);
                                            }
                                        }
                                        break;
                                    case "N8017":
                                        {
                                            try
                                            {
                                                // This is read only at a page size of 8192; the 4096
                                                // columns are the ones above.
                                                if (m_appVariables.m_intPageSize == 8192)
                                                {
                                                    string recurrenceValue = arrValues[0].ToString();
                                                    if (!string.IsNullOrEmpty(recurrenceValue))
                                                    {
                                                        this.Recurrence = recurrenceValue;
                                                        m_oTaskItem.RecurrenceState = this.Recurrence;
                                                    }
                                                }
                                            }
                                            catch (Exception x)
                                            {
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(x.Message);
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(x.StackTrace);
                                            }
                                        }
                                        break;
                                    case "N8172":
                                        {
                                            try
                                            {
                                                if (m_appVariables.m_intPageSize == 8192)
                                                {
                                                    string recurrenceValue = arrValues[0].ToString();
                                                    if (!string.IsNullOrEmpty(recurrenceValue))
                                                    {
                                                        this.Recurrence = recurrenceValue;
                                                        m_oTaskItem.RecurrenceState = this.Recurrence;
                                                    }
                                                }
                                            }
                                            catch (Exception x)
                                            {
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(x.Message);
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(x.StackTrace);
                                            }
                                        }
                                        break;
                                    case "N815b":
                                        {
                                            try
                                            {
                                                if (m_appVariables.m_intPageSize == 8192)
                                                {
                                                    string recurrenceValue = arrValues[0].ToString();
                                                    if (!string.IsNullOrEmpty(recurrenceValue))
                                                    {
                                                        this.Recurrence = recurrenceValue;
                                                        m_oTaskItem.RecurrenceState = this.Recurrence;
                                                    }
                                                }
                                            }
                                            catch (Exception x)
                                            {
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(x.Message);
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(x.StackTrace);
                                            }
                                        }
                                        break;
                                    case "N81ae":
                                        {
                                            try
                                            {
                                                if (m_appVariables.m_intPageSize == 8192)
                                                {
                                                    string recurrenceValue = arrValues[0].ToString();
                                                    if (!string.IsNullOrEmpty(recurrenceValue))
                                                    {
                                                        this.Recurrence = recurrenceValue;
                                                        m_oTaskItem.RecurrenceState = this.Recurrence;
                                                    }
                                                }
                                            }
                                            catch (Exception x)
                                            {
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(x.Message);
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(x.StackTrace);
                                            }
                                        }
                                        break;
                                    case "S801b":
                                        {
                                            // With any page size other than 4096, this column is
                                            // read as the owner.
                                            if (m_appVariables.m_intPageSize == 4096)
                                            {
                                                this.m_oTaskItem.BillingInformation = this.BillingInformation;
                                            }
                                            else
                                            {
                                                m_oTaskItem.Owner = arrValues[0].ToString();
                                            }
                                        }
                                        break;
                                    case "S800b":
                                        {
                                            this.m_oTaskItem.BillingInformation = this.BillingInformation;
                                        }
                                        break;
                                    case "S802a":
                                        {
                                            // FlagRequest is written only to the item; the
                                            // wrapper's own FlagRequest property is not touched by
                                            // any reader.
                                            this.m_oTaskItem.FlagRequest = arrValues[0].ToString();
                                        }
                                        break;
                                    case "S814a":
                                        {
                                            // The value is kept on the wrapper as well as on the
                                            // item.
                                            Mileage = arrValues[0].ToString();
                                            this.m_oTaskItem.Mileage = this.Mileage;
                                        }
                                        break;
                                    case "S816e":
                                        {
                                            this.m_oTaskItem.Mileage = this.Mileage;
                                        }
                                        break;
                                    case "S42":
                                        {
                                            this.strFrom = arrValues[0].ToString();
                                            if (this.m_appVariables.isReaderDemo)
                                                this.strFrom = this.m_appVariables.m_objHelper.AddStringsForDemoReader(this.strFrom);
                                            else
                                                m_oTaskItem.SenderEmailAddress = this.strFrom;

                                            this.strFrom = null;
                                        }
                                        break;
                                    case "Se1d":
                                        {
                                            // Se1d and S70 both write Subject, and the one
                                            // enumerated last wins. Only S70 passes the text
                                            // through the demo helper.
                                            m_oTaskItem.Subject = arrValues[0].ToString();
                                        }
                                        break;
                                    case "S70":
                                        {
                                            if (this.m_appVariables.isReaderDemo)
                                            {
                                                m_oTaskItem.Subject = m_appVariables.m_objHelper.AddStringsForDemoReader(arrValues[0].ToString());
                                            }
                                            else
                                                m_oTaskItem.Subject = arrValues[0].ToString();
                                        }
                                        break;
                                    case "Q6748":
                                        {
                                            // strFolderId is the key under which
                                            // AddItemToGlobalHash files this task.
                                            this.strFolderId = arrValues[0].ToString();
                                        }
                                        break;
                                    case "N67b0":
                                        {
                                            // strTaskId becomes the Id column of the folder table
                                            // row.
                                            this.strTaskId = arrValues[0].ToString();
                                        }
                                        break;
                                    case "Be1b":
                                        {
                                            if (arrValues[0].ToString() == "true")
                                            {
                                                this.boolHasAttachment = true;
                                            }
                                            else
                                                this.boolHasAttachment = false;
                                        }
                                        break;
                                    case "N1013":
                                        {
                                            try
                                            {
                                                // GetType().ToString() of a byte array is
                                                // "System.Byte[]", so this test picks out raw binary
                                                // values; anything else is treated as hex text.
                                                if (arrValues[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                {
                                                    // The cast does not copy: bytArrMessageBody refers
                                                    // to the same array object that the dictionary's
                                                    // list holds.
                                                    this.bytArrMessageBody = (byte[])arrValues[0];
                                                }
                                                else
                                                {
                                                    string strBodyHex = arrValues[0].ToString();
                                                    // If the helper returns null,
                                                    // ASCIIEncoding.GetString below throws
                                                    // ArgumentNullException. The catch logs it, and
                                                    // strBody keeps its earlier value, so the N1009
                                                    // fallback can still run.
                                                    this.bytArrMessageBody = m_appVariables.m_objHelper.HexStringToByteArray(strBodyHex);
                                                }
                                                // The bytes are read as ASCII, so any byte above
                                                // 0x7F comes out as '?'. A non-empty result also
                                                // stops the N1009 fallback after the loop.
                                                ASCIIEncoding objAssci = new ASCIIEncoding();
                                                // ASCII decoding maps a zero byte to U+0000 and
                                                // keeps it. A buffer padded with zeros therefore
                                                // gives a string with trailing U+0000 characters,
                                                // which still counts as non-empty for the fallback
                                                // test.
                                                this.strBody = objAssci.GetString(this.bytArrMessageBody);
                                                this.m_oTaskItem.Body = objAssci.GetString(this.bytArrMessageBody);
                                            }
                                            catch (Exception x)
                                            {
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(x.Message);
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(x.StackTrace);
                                            }
                                        }
                                        break;
                                    case "S1000":
                                        {
                                            // Byte values are read as ASCII and other values are
                                            // taken as text. Either way the result lands in
                                            // strBody and stops the N1009 fallback.
                                            if (arrValues[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                            {
                                                byte[] btBody = (byte[])arrValues[0];
                                                if (btBody != null)
                                                {
                                                    ASCIIEncoding objAssci = new ASCIIEncoding();
                                                    strBody = objAssci.GetString(btBody);
                                                }
                                            }
                                            else
                                                this.strBody = arrValues[0].ToString();

                                            this.m_oTaskItem.Body = this.strBody;
                                        }
                                        break;
                                    case "T39":
                                        {
                                            try
                                            {
                                                // The value is a FILETIME: 100-nanosecond ticks
                                                // since 1601-01-01 UTC, shown in local time; for
                                                // example, 10000000 is one second after that start.
                                                // Negative or out-of-range values throw and are
                                                // logged, and SentOn stays unset.
                                                Int64 imTime = Convert.ToInt64(arrValues[0].ToString());
                                                this.m_oTaskItem.SentOn = DateTime.FromFileTime(imTime);
                                            }
                                            catch (Exception x)
                                            {
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(x.Message);
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(x.StackTrace);
                                            }
                                        }
                                        break;
                                    case "S1a":
                                        {
                                            // strType also becomes the Type column of the folder
                                            // table row.
                                            this.strType = arrValues[0].ToString();
                                            this.m_oTaskItem.MessageClass = strType;
                                        }
                                        break;
                                    case "S808b":
                                        {
                                            // This column is read only when the page size is not
                                            // 8192.
                                            if (m_appVariables.m_intPageSize != 8192)
                                            {
                                                this.BillingInformation = arrValues[0].ToString();
                                                this.m_oTaskItem.BillingInformation = this.BillingInformation;
                                            }
                                        }
                                        break;
                                    case "T811e":
                                        {
                                            // T811e counts at any page size except 8192, while
                                            // T8144 and T81cd count at all page sizes. Whichever
                                            // of them is enumerated last sets StartDate, and an
                                            // empty value sets nothing.
                                            if (m_appVariables.m_intPageSize != 8192)
                                            {
                                                try
                                                {
                                                    string strStDate = arrValues[0].ToString();
                                                    if ((strStDate != null) && (strStDate != ""))
                                                    {
                                                        // Int64.Parse follows the current culture and
                                                        // accepts surrounding white space and a leading
                                                        // sign. A negative count parses, then makes
                                                        // FromFileTime throw, and the catch logs it and
                                                        // leaves StartDate unset.
                                                        this.m_oTaskItem.StartDate = DateTime.FromFileTime(Int64.Parse(strStDate));
                                                    }
                                                }
                                                catch (Exception x)
                                                {
                                                    EdbEngine.ObjectHolder.m_objLogFile.Info(x.Message);
                                                    EdbEngine.ObjectHolder.m_objLogFile.Info(x.StackTrace);
                                                }
                                            }
                                        }
                                        break;
                                    case "T8144":
                                        {

                                            try
                                            {
                                                string strStDate = arrValues[0].ToString();
                                                if ((strStDate != null) && (strStDate != ""))
                                                {
                                                    this.m_oTaskItem.StartDate = DateTime.FromFileTime(Int64.Parse(strStDate));
                                                }
                                            }
                                            catch (Exception x)
                                            {
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(x.Message);
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(x.StackTrace);
                                            }
                                        }
                                        break;
                                    case "T81cd":
                                        {
                                            try
                                            {
                                                string strStDate = arrValues[0].ToString();
                                                if ((strStDate != null) && (strStDate != ""))
                                                {
                                                    this.m_oTaskItem.StartDate = DateTime.FromFileTime(Int64.Parse(strStDate));
                                                }
                                            }
                                            catch (Exception x)
                                            {
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(x.Message);
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(x.StackTrace);
                                            }
                                        }
                                        break;
                                    case "T81cc":
                                        {
                                            try
                                            {
                                                // T81cc, T811f (any page size except 8192) and T8145
                                                // all write DueDate, and the one enumerated last
                                                // wins.
                                                string strDueDate = arrValues[0].ToString();
                                                if ((strDueDate != null) && (strDueDate != ""))
                                                {
                                                    this.m_oTaskItem.DueDate = DateTime.FromFileTime(Int64.Parse(strDueDate));
                                                    strDueDate = null;
                                                }
                                            }
                                            catch (Exception x)
                                            {
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(x.Message);
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(x.StackTrace);
                                            }
                                        }
                                        break;
                                    case "T811f":
                                        {
                                            if (m_appVariables.m_intPageSize != 8192)
                                            {
                                                try
                                                {
                                                    string strDueDate = arrValues[0].ToString();
                                                    if ((strDueDate != null) && (strDueDate != ""))
                                                    {
                                                        this.m_oTaskItem.DueDate = DateTime.FromFileTime(Int64.Parse(strDueDate));
                                                        strDueDate = null;
                                                    }
                                                }
                                                catch (Exception x)
                                                {
                                                    EdbEngine.ObjectHolder.m_objLogFile.Info(x.Message);
                                                    EdbEngine.ObjectHolder.m_objLogFile.Info(x.StackTrace);
                                                }
                                            }
                                        }
                                        break;
                                    case "T8145":
                                        {
                                            try
                                            {
                                                string strDueDate = arrValues[0].ToString();
                                                if ((strDueDate != null) && (strDueDate != ""))
                                                {
                                                    this.m_oTaskItem.DueDate = DateTime.FromFileTime(Int64.Parse(strDueDate));
                                                    strDueDate = null;
                                                }
                                            }
                                            catch (Exception x)
                                            {
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(x.Message);
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(x.StackTrace);
                                            }
                                        }
                                        break;
                                    case "N67b3":
                                        {
                                            ArrayList arrAttachIds = null;
                                            string[] attachmentIds = null;
                                            Attachment attachObj = null;
                                            try
                                            {
                                                arrAttachIds = null;
                                                arrAttachIds = p_dictColVal["N67b3"];
                                                if (arrAttachIds[0] != null)
                                                {
                                                    string strAttachId = arrAttachIds[0].ToString();
                                                    attachmentIds = null;

                                                    // A false return or a null array leaves Attachments
                                                    // untouched. Attachments is assigned a new list only
                                                    // once ids are found.
                                                    if (EdbAttachment.GetAttachmentIds(strAttachId, out attachmentIds))
                                                    {
                                                        if (attachmentIds != null)
                                                        {
                                                            m_oTaskItem.Attachments = new ArrayList();
                                                            m_attachOffsetList = new ArrayList();
                                                            // If GetAttachment throws for one id, control jumps
                                                            // to the empty catch below, so the rest of the ids
                                                            // are not processed and nothing is logged.
                                                            // Attachments already added stay in the list.
                                                            for (int tmpCtr = 0; tmpCtr < attachmentIds.Length; ++tmpCtr)
                                                            {
                                                                attachObj = null;

                                                                // The attachment is looked up in the same table as
                                                                // the message.
                                                                EdbAttachment.GetAttachment(attachmentIds[tmpCtr], false, p_strTableName, out attachObj, m_appVariables);
                                                                // Casting to object forces a plain reference
                                                                // comparison with null, so no == operator that
                                                                // Attachment might define is called here.
                                                                if ((object)attachObj != null)
                                                                {
                                                                    bool ignoreAttach = false;
                                                                    // An attachment with no data, no name, no extension,
                                                                    // zero size, and not embedded carries nothing and is
                                                                    // dropped. It gets no offset entry either, so
                                                                    // Attachments and m_attachOffsetList stay
                                                                    // index-aligned.
                                                                    if (attachObj.AsArray == null && string.IsNullOrEmpty(attachObj.FileName) &&
                                                                        string.IsNullOrEmpty(attachObj.Extension) && attachObj.FileSize == 0 &&
                                                                        !attachObj.IsEmbeded)
                                                                    {
                                                                        ignoreAttach = true;
                                                                    }
                                                                    if (!ignoreAttach)
                                                                    {
                                                                        // Only the last part of the AttachmentID carries the
                                                                        // attachment id; the other four parts are empty.
                                                                        attachObj.Attachment_ID = new AttachmentID("", "", "", "", attachmentIds[tmpCtr]);
                                                                        m_oTaskItem.Attachments.Add(attachObj);
                                                                        // AttachmentOffset is built from the table name, the
                                                                        // attachment id, m_messageID as it stands at this
                                                                        // moment, and the file name.
                                                                        EdbEngine.AttachmentOffset attOffset = new EdbEngine.AttachmentOffset(p_strTableName, attachmentIds[tmpCtr], m_messageID, attachObj.FileName);
                                                                        m_attachOffsetList.Add(attOffset);
                                                                    }
                                                                }
                                                                else
                                                                    EdbEngine.ObjectHolder.m_objLogFile.Info("Attachment object null");

                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            catch (Exception)
                                            {
                                            }
                                            finally
                                            {
                                                arrAttachIds = null;
                                                attachmentIds = null;
                                                attachObj = null;
                                            }
                                        }
                                        break;
                                    default:
                                        {

                                            break;
                                        }

                                }
                            }
                        }
                    }
                    catch (Exception x)
                    {
                        // This per-key catch handles whatever a case does not catch itself, such
                        // as the Int32.Parse in the status cases or an empty value list. It logs
                        // at Error level, and the foreach continues with the next key.
                        EdbEngine.ObjectHolder.m_objLogFile.Error(x.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(x.StackTrace);


                    }
                }

                // The compressed RTF in N1009 is used only when no plain body was found above. It
                // goes to RTFBody, not Body, and a false return from lzfuDecoder leaves RTFBody
                // unset. The list is indexed outside the inner try, so an empty N1009 list ends
                // the method through the outer catch with false.
                if (strBody == null || strBody == "")
                {
                    ArrayList N1009Record = null;
                    if (p_dictColVal.ContainsKey("N1009"))
                    {
                        // A null list stored under N1009 makes the index on the next line throw
                        // NullReferenceException. As with an empty list, that exception reaches
                        // the outer catch, and the method returns false.
                        N1009Record = p_dictColVal["N1009"];
                        if (N1009Record[0] != null)
                        {
                            try
                            {
                                byte[] bytRtfBody = null;

                                // This uses the same byte-array test as N1013. Any other value
                                // type is treated as hex text and converted by the helper.
                                if (N1009Record[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                {
                                    bytRtfBody = (byte[])N1009Record[0];
                                }
                                else
                                {
                                    bytRtfBody = m_appVariables.m_objHelper.HexStringToByteArray(N1009Record[0].ToString());
                                }
                                string RTFclearText;
                                if (m_appVariables.m_objHelper.lzfuDecoder(bytRtfBody, out RTFclearText))
                                {
                                    m_oTaskItem.RTFBody = RTFclearText;
                                }
                            }
                            catch (Exception)
                            {
                            }

                        }
                    }
                }
                // This line is reached even when every key failed inside its own catch. A true
                // result therefore means the loop and the fallback ran to the end, not that any
                // field was set.
                retVal = true;
            }
            catch (Exception x)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(x.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(x.StackTrace);
            }
            return retVal;
        }

        /// <summary>
        /// Reader for the second table layout. It follows the same pattern as
        /// SetMessageTableFields, with different column names. Page size matters only for T8093 and
        /// T8094, which count only at 32768. The N1009 fallback uses LzfuDecoderVersion2.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool SetMessageTableFields_2010(ref Dictionary<string, ArrayList> p_dictColVal, ref string p_strTableName)
        {
            // As in SetMessageTableFields, false is returned only when an exception escapes the
            // loop or the fallback.
            bool retVal = false;
            try
            {
                this.m_oTaskItem = new TaskItem();
                this.m_oTaskItem.m_objIPMClassType = IPMClassType.IPMClassTask;
                foreach (string key in p_dictColVal.Keys)
                {
                    ArrayList arrValues = p_dictColVal[key];
                    try
                    {
                        if (arrValues != null)
                        {
                            if (arrValues[0] != null)
                            {
                                switch (key)
                                {
                                    // Here Se1d goes through the demo helper when demo mode is on.
                                    case "Se1d":
                                        {
                                            if (m_appVariables.isReaderDemo)
                                            {
                                                m_oTaskItem.Subject = m_appVariables.m_objHelper.AddStringsForDemoReader(arrValues[0].ToString());
                                            }
                                            else
                                                m_oTaskItem.Subject = arrValues[0].ToString();
                                        }
                                        break;
                                    case "Be1b":
                                        {
                                            if (arrValues[0].ToString() == "true")
                                                this.boolHasAttachment = true;
                                            else
                                                this.boolHasAttachment = false;
                                        }
                                        break;
                                    // D808d, D80cd, D8147, D8121 and D8098 all write
                                    // PercentComplete with the same conversion, and the one
                                    // enumerated last wins. For example, 0.5 gives 50, and 1.5
                                    // gives 150, which is stored as 0.
                                    case "D808d":
                                        {
                                            try
                                            {
                                                // In this reader each percent case declares its own
                                                // local inside braces, so the cases share no
                                                // variable.
                                                string strPercentCompl = arrValues[0].ToString();
                                                m_oTaskItem.PercentComplete = (int)(float.Parse(strPercentCompl) * 100);
                                                if (m_oTaskItem.PercentComplete < 0 || m_oTaskItem.PercentComplete > 100)
                                                {
                                                    m_oTaskItem.PercentComplete = 0;
                                                }
                                            }
                                            catch
                                            { }
                                        }
                                        break;
                                    case "D80cd":
                                        {
                                            try
                                            {
                                                string strPercentCompl = arrValues[0].ToString();
                                                m_oTaskItem.PercentComplete = (int)(float.Parse(strPercentCompl) * 100);
                                                if (m_oTaskItem.PercentComplete < 0 || m_oTaskItem.PercentComplete > 100)
                                                {
                                                    m_oTaskItem.PercentComplete = 0;
                                                }
                                            }
                                            catch { }
                                        }
                                        break;
                                    case "D8147":
                                        {
                                            try
                                            {
                                                string strPercentCompl = arrValues[0].ToString();
                                                m_oTaskItem.PercentComplete = (int)(float.Parse(strPercentCompl) * 100);
                                                if (m_oTaskItem.PercentComplete < 0 || m_oTaskItem.PercentComplete > 100)
                                                {
                                                    m_oTaskItem.PercentComplete = 0;
                                                }
                                            }
                                            catch { }
                                        }
                                        break;
                                    case "D8121":
                                        {
                                            try
                                            {
                                                string strPercentCompl = arrValues[0].ToString();
                                                m_oTaskItem.PercentComplete = (int)(float.Parse(strPercentCompl) * 100);
                                                if (m_oTaskItem.PercentComplete < 0 || m_oTaskItem.PercentComplete > 100)
                                                {
                                                    m_oTaskItem.PercentComplete = 0;
                                                }
                                            }
                                            catch { }
                                        }
                                        break;
                                    case "D8098":
                                        {
                                            try
                                            {
                                                string strPercentCompl = arrValues[0].ToString();
                                                m_oTaskItem.PercentComplete = (int)(float.Parse(strPercentCompl) * 100);
                                                if (m_oTaskItem.PercentComplete < 0 || m_oTaskItem.PercentComplete > 100)
                                                {
                                                    m_oTaskItem.PercentComplete = 0;
                                                }
                                            }
                                            catch { }
                                        }
                                        break;
                                    case "L808b":
                                        {
                                            // L808b, L8076, L80cb and L8084 share this mapping. A
                                            // non-numeric value throws before the inner try and is
                                            // logged at the per-key catch.
                                            this.TaskStatus = Int32.Parse(arrValues[0].ToString());
                                            try
                                            {
                                                switch (this.TaskStatus)
                                                {
                                                    case 0:
                                                        m_oTaskItem.Status = Status.NotStarted;
                                                        break;
                                                    case 1:
                                                        m_oTaskItem.Status = Status.InProgress;
                                                        break;
                                                    case 2:
                                                        m_oTaskItem.Status = Status.Completed;
                                                        break;
                                                    case 3:
                                                        m_oTaskItem.Status = Status.WaitingForOthers;
                                                        break;
                                                    case 4:
                                                        m_oTaskItem.Status = Status.Deferred;
                                                        break;
                                                }
                                            }
                                            catch (Exception)
                                            {
                                            }
                                        }
                                        break;
                                    case "L8076":
                                        {
                                            this.TaskStatus = Int32.Parse(arrValues[0].ToString());
                                            try
                                            {
                                                switch (this.TaskStatus)
                                                {
                                                    case 0:
                                                        m_oTaskItem.Status = Status.NotStarted;
                                                        break;
                                                    case 1:
                                                        m_oTaskItem.Status = Status.InProgress;
                                                        break;
                                                    case 2:
                                                        m_oTaskItem.Status = Status.Completed;
                                                        break;
                                                    case 3:
                                                        m_oTaskItem.Status = Status.WaitingForOthers;
                                                        break;
                                                    case 4:
                                                        m_oTaskItem.Status = Status.Deferred;
                                                        break;
                                                }
                                            }
                                            catch (Exception)
                                            {
                                            }
                                        }
                                        break;
                                    case "L80cb":
                                        {
                                            this.TaskStatus = Int32.Parse(arrValues[0].ToString());
                                            try
                                            {
                                                switch (this.TaskStatus)
                                                {
                                                    case 0:
                                                        m_oTaskItem.Status = Status.NotStarted;
                                                        break;
                                                    case 1:
                                                        m_oTaskItem.Status = Status.InProgress;
                                                        break;
                                                    case 2:
                                                        m_oTaskItem.Status = Status.Completed;
                                                        break;
                                                    case 3:
                                                        m_oTaskItem.Status = Status.WaitingForOthers;
                                                        break;
                                                    case 4:
                                                        m_oTaskItem.Status = Status.Deferred;
                                                        break;
                                                }
                                            }
                                            catch (Exception)
                                            {
                                            }
                                        }
                                        break;
                                    case "L8084":
                                        {
                                            this.TaskStatus = Int32.Parse(arrValues[0].ToString());
                                            try
                                            {
                                                switch (this.TaskStatus)
                                                {
                                                    case 0:
                                                        m_oTaskItem.Status = Status.NotStarted;
                                                        break;
                                                    case 1:
                                                        m_oTaskItem.Status = Status.InProgress;
                                                        break;
                                                    case 2:
                                                        m_oTaskItem.Status = Status.Completed;
                                                        break;
                                                    case 3:
                                                        m_oTaskItem.Status = Status.WaitingForOthers;
                                                        break;
                                                    case 4:
                                                        m_oTaskItem.Status = Status.Deferred;
                                                        break;
                                                }
                                            }
                                            catch (Exception)
                                            {
                                            }
                                        }
                                        break;
                                    case "L26":
                                        {
                                            try
                                            {
                                                // The stored number is shifted up by one, as in
                                                // SetMessageTableFields.
                                                m_oTaskItem.Importance = Int32.Parse(arrValues[0].ToString());
                                                m_oTaskItem.Importance++;
                                            }
                                            catch (Exception ex)
                                            {
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                            }
                                        }
                                        break;
                                    case "MS8003":
                                        {
                                            // MS8003 and MS800e both write Categories. The key
                                            // enumerated last wins, and the text is stored without
                                            // being split.
                                            m_oTaskItem.Categories = arrValues[0].ToString();
                                        }
                                        break;
                                    case "MS800e":
                                        {
                                            m_oTaskItem.Categories = arrValues[0].ToString();
                                        }
                                        break;
                                    case "MS8007":
                                        {
                                            // MS8007 is the only column in this reader that writes
                                            // Companies.
                                            m_oTaskItem.Companies = arrValues[0].ToString();
                                        }
                                        break;
                                    case "N1013":
                                        {
                                            string strbody = null;
                                            byte[] btArrBody;
                                            ASCIIEncoding objAssci;
                                            try
                                            {
                                                // Raw bytes or hex text, read as ASCII; this is the
                                                // only column in this reader that fills strBody.
                                                if (arrValues[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                {
                                                    btArrBody = (byte[])arrValues[0];
                                                }
                                                else
                                                {
                                                    strbody = arrValues[0].ToString();
                                                    btArrBody = m_appVariables.m_objHelper.HexStringToByteArray(strbody);
                                                }
                                                objAssci = new ASCIIEncoding();
                                                this.strBody = objAssci.GetString(btArrBody);
                                                this.m_oTaskItem.Body = strBody;
                                            }
                                            catch (Exception x)
                                            {
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(x.Message);
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(x.StackTrace);
                                            }
                                            finally
                                            {
                                                strbody = null;
                                                btArrBody = null;
                                                objAssci = null;
                                            }

                                        }
                                        break;
                                    case "N67b0":
                                        {
                                            // Only the N67b0 column fills strTaskId in this
                                            // reader. Without it, the Id column of the folder row
                                            // gets whatever strTaskId already held.
                                            this.strTaskId = arrValues[0].ToString();
                                        }
                                        break;
                                    case "N67b3":
                                        {
                                            ArrayList arrAttachIds = null;
                                            string strAttachId = null;
                                            string[] attachmentIds = null;
                                            try
                                            {
                                                arrAttachIds = p_dictColVal["N67b3"];
                                                if (arrAttachIds[0] != null)
                                                {
                                                    strAttachId = arrAttachIds[0].ToString();
                                                    attachmentIds = null;

                                                    // A false return or a null array leaves Attachments
                                                    // untouched.
                                                    if (EdbAttachment.GetAttachmentIds(strAttachId, out attachmentIds))
                                                    {
                                                        if (attachmentIds != null)
                                                        {
                                                            m_oTaskItem.Attachments = new ArrayList();
                                                            objTaskAttachment = new EdbAttachment[attachmentIds.Length];
                                                            m_attachOffsetList = new ArrayList();
                                                            for (int tmpCtr = 0; tmpCtr < attachmentIds.Length; ++tmpCtr)
                                                            {
                                                                Attachment attachObj = null;

                                                                EdbAttachment.GetAttachment(attachmentIds[tmpCtr], false, p_strTableName, out attachObj, m_appVariables);
                                                                if ((object)attachObj != null)
                                                                {
                                                                    bool ignoreAttach = false;
                                                                    // This applies the same drop rule as in
                                                                    // SetMessageTableFields, which keeps Attachments and
                                                                    // m_attachOffsetList index-aligned.
                                                                    if (attachObj.AsArray == null && string.IsNullOrEmpty(attachObj.FileName) &&
                                                                        string.IsNullOrEmpty(attachObj.Extension) && attachObj.FileSize == 0 &&
                                                                        !attachObj.IsEmbeded)
                                                                    {
                                                                        ignoreAttach = true;
                                                                    }
                                                                    if (!ignoreAttach)
                                                                    {
                                                                        attachObj.Attachment_ID = new AttachmentID("", "", "", "", attachmentIds[tmpCtr]);
                                                                        m_oTaskItem.Attachments.Add(attachObj);
                                                                        EdbEngine.AttachmentOffset attOffset = new EdbEngine.AttachmentOffset(p_strTableName, attachmentIds[tmpCtr], m_messageID, attachObj.FileName);
                                                                        m_attachOffsetList.Add(attOffset);
                                                                    }
                                                                }
                                                                else
                                                                    EdbEngine.ObjectHolder.m_objLogFile.Info("Attachment object null");

                                                            }
                                                        }
                                                    }
                                                }

                                            }
                                            catch (Exception)
                                            {
                                            }
                                            finally
                                            {
                                                arrAttachIds = null;
                                                strAttachId = null;
                                                attachmentIds = null;
                                            }
                                        }
                                        break;
                                    case "N67b4":
                                        {
                                            try
                                            {
                                                string tmpTo = null;
                                                string tmpCc = null;
                                                string tmpBcc = null;

                                                string strRecepients = arrValues[0].ToString();
                                                // Values starting with "0000", and empty values,
                                                // leave To, CC and BCC untouched.
                                                if (!(strRecepients.StartsWith("0000")) && strRecepients != "")
                                                {
                                                    EdbRecipient.GetRecepients(strRecepients, ref tmpTo, ref tmpCc, ref tmpBcc, m_appVariables);
                                                    m_oTaskItem.To = tmpTo;
                                                    m_oTaskItem.CC = tmpCc;
                                                    m_oTaskItem.BCC = tmpBcc;
                                                }

                                            }
                                            catch (Exception x)
                                            {
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(x.Message);
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(x.StackTrace);
                                            }
                                        }
                                        break;
                                    case "N809d":
                                        {
                                            try
                                            {
                                                // There is no empty-value test here, unlike the
                                                // recurrence columns in SetMessageTableFields. An
                                                // empty text therefore overwrites a recurrence text
                                                // set by the other column earlier in the same call.
                                                this.Recurrence = arrValues[0].ToString();
                                            }
                                            catch (Exception)
                                            {
                                            }
                                        }
                                        break;
                                    case "N80c4":
                                        {
                                            try
                                            {
                                                this.Recurrence = arrValues[0].ToString();
                                            }
                                            catch (Exception)
                                            {
                                            }
                                        }
                                        break;
                                    case "Q6748":
                                        {
                                            // The folder id chosen here is the key
                                            // AddItemToGlobalHash uses to pick this task's
                                            // DataTable.
                                            this.strFolderId = arrValues[0].ToString();
                                        }
                                        break;
                                    case "S1a":
                                        {
                                            this.strType = arrValues[0].ToString();
                                            this.m_oTaskItem.MessageClass = strType;
                                        }
                                        break;
                                    case "S8006":
                                        {
                                            this.m_oTaskItem.BillingInformation = this.BillingInformation;
                                        }
                                        break;
                                    case "S42":
                                        {
                                            if (m_appVariables.isReaderDemo)
                                            {
                                                // In this reader S42 writes only the item's
                                                // SenderEmailAddress. The wrapper's strFrom is left
                                                // as it was, and that is what SetDatatableValues
                                                // later copies into the From column.
                                                m_oTaskItem.SenderEmailAddress = m_appVariables.m_objHelper.AddStringsForDemoReader(arrValues[0].ToString());
                                            }
                                            else
                                                m_oTaskItem.SenderEmailAddress = arrValues[0].ToString();
                                        }
                                        break;
                                    case "S8016":
                                        {
                                            // S8016 and S801f both write Owner, and the key
                                            // enumerated last wins. Page size plays no part here.
                                            m_oTaskItem.Owner = arrValues[0].ToString();
                                        }
                                        break;
                                    case "S801f":
                                        {
                                            m_oTaskItem.Owner = arrValues[0].ToString();
                                        }
                                        break;
                                    // Both columns map to Mileage, and the break inside the block
                                    // ends the shared case.
                                    case "S8125":
                                    case "S8196":
                                        {
                                            // Only the item is written; the wrapper's Mileage
                                            // property keeps its earlier value.
                                            this.m_oTaskItem.Mileage = arrValues[0].ToString();
                                            break;
                                        }
                                    case "S1000":
                                        {
                                            // Body is written directly and strBody is left alone,
                                            // so the N1009 fallback below still runs when only
                                            // this column holds the body.
                                            if (arrValues[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                            {
                                                byte[] btBody = (byte[])arrValues[0];
                                                this.m_oTaskItem.Body = new ASCIIEncoding().GetString(btBody);
                                            }
                                            else
                                                this.m_oTaskItem.Body = arrValues[0].ToString();
                                        }
                                        break;
                                    case "T39":
                                        {
                                            try
                                            {
                                                Int64 imTime = Convert.ToInt64(arrValues[0].ToString());
                                                this.m_oTaskItem.SentOn = DateTime.FromFileTime(imTime);

                                            }
                                            catch (Exception ex)
                                            {
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                            }
                                        }
                                        break;
                                    case "T8081":
                                        {
                                            try
                                            {
                                                // T8081, T80aa and T8088 all write StartDate; T8082,
                                                // T80a9 and T8087 all write DueDate. In each group
                                                // the key enumerated last wins.
                                                string startTime = arrValues[0].ToString();
                                                if ((startTime != null) && (startTime != ""))
                                                {
                                                    this.m_oTaskItem.StartDate = DateTime.FromFileTime(Int64.Parse(startTime));
                                                    startTime = null;
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                            }
                                        }
                                        break;
                                    case "T8082":
                                        {
                                            try
                                            {
                                                string strDueDate = arrValues[0].ToString();
                                                if ((strDueDate != null) && (strDueDate != ""))
                                                {
                                                    this.m_oTaskItem.DueDate = DateTime.FromFileTime(Int64.Parse(strDueDate));
                                                    strDueDate = null;
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                            }
                                        }
                                        break;
                                    case "T80aa":
                                        {
                                            try
                                            {
                                                string strStDate = arrValues[0].ToString();
                                                if ((strStDate != null) && (strStDate != ""))
                                                {
                                                    this.m_oTaskItem.StartDate = DateTime.FromFileTime(Int64.Parse(strStDate));
                                                    strStDate = null;
                                                }
                                            }
                                            catch (Exception x)
                                            {
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(x.Message);
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(x.StackTrace);
                                            }
                                        }
                                        break;
                                    case "T80a9":
                                        {
                                            try
                                            {
                                                string strDueDate = arrValues[0].ToString();
                                                if ((strDueDate != null) && (strDueDate != ""))
                                                {
                                                    this.m_oTaskItem.DueDate = DateTime.FromFileTime(Int64.Parse(strDueDate));
                                                    strDueDate = null;
                                                }
                                            }
                                            catch (Exception x)
                                            {
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(x.Message);
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(x.StackTrace);
                                            }
                                        }
                                        break;
                                    case "T8087":
                                        {
                                            try
                                            {
                                                string strDueDate = arrValues[0].ToString();
                                                if ((strDueDate != null) && (strDueDate != ""))
                                                {
                                                    this.m_oTaskItem.DueDate = DateTime.FromFileTime(Int64.Parse(strDueDate));
                                                    strDueDate = null;
                                                }
                                            }
                                            catch (Exception x)
                                            {
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(x.Message);
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(x.StackTrace);
                                            }
                                        }
                                        break;
                                    case "T8088":
                                        {
                                            try
                                            {
                                                string strStDate = arrValues[0].ToString();
                                                if ((strStDate != null) && (strStDate != ""))
                                                {
                                                    this.m_oTaskItem.StartDate = DateTime.FromFileTime(Int64.Parse(strStDate));
                                                    strStDate = null;
                                                }
                                            }
                                            catch (Exception x)
                                            {
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(x.Message);
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(x.StackTrace);
                                            }
                                        }
                                        break;
                                    case "T8093":
                                        {
                                            try
                                            {
                                                // This is read only at a page size of 32768; T8094
                                                // is gated the same way.
                                                if (m_appVariables.m_intPageSize == 32768)
                                                {
                                                    // At any other page size this case does nothing, so
                                                    // StartDate can still come from T8081, T80aa or
                                                    // T8088.
                                                    string strStDate = arrValues[0].ToString();
                                                    if ((strStDate != null) && (strStDate != ""))
                                                    {
                                                        this.m_oTaskItem.StartDate = DateTime.FromFileTime(Int64.Parse(strStDate));
                                                        strStDate = null;
                                                    }
                                                }
                                            }
                                            catch (Exception x)
                                            {
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(x.Message);
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(x.StackTrace);
                                            }
                                        }
                                        break;
                                    case "T8094":
                                        {
                                            try
                                            {
                                                if (m_appVariables.m_intPageSize == 32768)
                                                {
                                                    string strDueDate = arrValues[0].ToString();
                                                    if ((strDueDate != null) && (strDueDate != ""))
                                                    {
                                                        this.m_oTaskItem.DueDate = DateTime.FromFileTime(Int64.Parse(strDueDate));
                                                        strDueDate = null;
                                                    }
                                                }
                                            }
                                            catch (Exception x)
                                            {
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(x.Message);
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(x.StackTrace);
                                            }
                                        }
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                    }
                    catch (Exception x)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(x.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(x.StackTrace);
                    }
                }
                // This fallback runs only when N1013 left no body, and it writes RTFBody.
                if (strBody == null || strBody == "")
                {
                    // The fallback tests only strBody. A body that S1000 placed directly on
                    // m_oTaskItem.Body does not stop it.
                    ArrayList N1009Record = null;
                    if (p_dictColVal.ContainsKey("N1009"))
                    {
                        N1009Record = p_dictColVal["N1009"];
                        if (N1009Record[0] != null)
                        {
                            try
                            {
                                byte[] bytRtfBody = null;

                                if (N1009Record[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                {
                                    bytRtfBody = (byte[])N1009Record[0];
                                }
                                else
                                {
                                    bytRtfBody = m_appVariables.m_objHelper.HexStringToByteArray(N1009Record[0].ToString());
                                }
                                string RTFclearText;
                                // A false return leaves RTFBody unset, and no log entry is written
                                // for that case.
                                if (m_appVariables.m_objHelper.LzfuDecoderVersion2(bytRtfBody, out RTFclearText))
                                {
                                    m_oTaskItem.RTFBody = RTFclearText;
                                }
                                bytRtfBody = null;
                            }
                            catch (Exception)
                            {
                            }

                        }
                    }
                }
                // As in the other reader, true means only that the loop and the fallback ran to
                // the end.
                retVal = true;
            }
            catch (Exception x)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(x.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(x.StackTrace);
            }

            return retVal;
        }

        /// <summary>
        /// Reader for the layout that holds property blobs. The order of the steps matters. First
        /// the code page and body type columns are read. Then PropertyBlob, OffPagePropertyBlob and
        /// PropertyBlobDelta are parsed, in that order. Only after that come the plain columns. The
        /// blob parsers decode strings with m_oTaskItem.InternetCodepage, and the body decoder in
        /// the column loop uses the code page the blobs report. Plain columns that set the same
        /// field as a blob overwrite the blob's value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool SetMessageTableFields_2013(ref Dictionary<string, ArrayList> p_dictColVal, ref string p_strTableName, string p_strMailBoxID)
        {
            // False is returned when CodePage or BodyType is missing, when a blob read fails
            // outside the parsers' own catches, or when anything else escapes the outer try.
            bool retVal = false;
            // Task_ID is put together across the MessageId and FolderId cases and attached only
            // after the loop, so the order of those two keys does not matter.
            TaskID taskID = new TaskID();
            // One FolderID object is made per call. The FolderId case fills it and links it into
            // taskID, so without that key Task_ID carries no folder.
            FolderID objfolderid = new FolderID();
            // 1252 is used when the CodePage list is null or its value is not a readable number.
            int codePage = 1252;
            // When the CodePage list is null, outCodePage stays 1252 and this method does not set
            // InternetCodepage. Any blob parse that follows then resets outCodePage through its
            // out parameter to the item's InternetCodepage, whatever the TaskItem starts that at.
            int outCodePage = 1252;
            // 3 is used when the BodyType value is unreadable, and larger values are clamped to
            // it; for example, 7 becomes 3. BodyFormat is set only when the BodyType list is not
            // null.
            int iBodyType = 3;
            byte[] btPropertyBlob = null;
            try
            {
                this.m_oTaskItem = new TaskItem();
                this.m_oTaskItem.m_objIPMClassType = IPMClassType.IPMClassTask;
                // The indexer throws KeyNotFoundException when CodePage is not a key. The outer
                // catch then returns false before anything else is read, so callers must supply
                // both CodePage and BodyType, even if only with a null list.
                ArrayList arrValues = p_dictColVal["CodePage"];
                if (arrValues != null)
                {
                    try
                    {
                        // Convert.ToInt32 reads "1252" but rejects "1252.0". A null first element
                        // also lands in the catch through the ToString call, and the catch then
                        // falls back to 1252.
                        codePage = Convert.ToInt32(arrValues[0].ToString());
                    }
                    catch (Exception)
                    {
                        codePage = 1252;
                    }
                    // InternetCodepage is set before the blobs are parsed, because their string
                    // readers decode with it.
                    this.m_oTaskItem.InternetCodepage = codePage;
                    // This starts outCodePage from the column. A code page property inside the
                    // main blob or the delta replaces it.
                    outCodePage = codePage;
                }
                arrValues = p_dictColVal["BodyType"];
                if (arrValues != null)
                {
                    try
                    {
                        // Only values above 3 are clamped. A negative value such as -1 is kept,
                        // and the body switch later treats it through its default branch, which
                        // decides RTF or HTML by looking at the content.
                        iBodyType = Convert.ToInt32(arrValues[0].ToString());
                        if (iBodyType > 3)
                        {
                            iBodyType = 3;
                        }
                    }
                    catch (Exception)
                    {
                        iBodyType = 3;
                    }
                    this.m_oTaskItem.BodyFormat = iBodyType;
                }
                // Unlike CodePage and BodyType, a null list under PropertyBlob does not get a null
                // test: the index on the next line throws, the outer catch logs it, and the method
                // returns false.
                if (p_dictColVal.ContainsKey("PropertyBlob"))
                {
                    arrValues = p_dictColVal["PropertyBlob"];
                    if (arrValues[0] != null)
                    {
                        // ToString of a byte array gives its type name, "System.Byte[]", so this
                        // test picks out raw binary values. Anything else is treated as hex text.
                        if (arrValues[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                        {
                            // The cast keeps a reference to the dictionary's own array; the
                            // parsers read it in place without copying it.
                            btPropertyBlob = (byte[])arrValues[0];
                        }
                        else
                        {
                            btPropertyBlob = m_appVariables.m_objHelper.HexStringToByteArray(arrValues[0].ToString());
                        }
                    }
                    // Byte 5 chooses the format: 4 goes to SetProperties_2016, anything else to
                    // SetProperties_2013. A blob shorter than 6 bytes makes this index throw and
                    // ends the method with false.
                    if ((btPropertyBlob != null) && (btPropertyBlob[5] == 4))
                    {
                        SetProperties_2016(btPropertyBlob, p_strMailBoxID, out outCodePage);
                    }
                    else if (btPropertyBlob != null)
                        SetProperties_2013(btPropertyBlob, p_strMailBoxID, out outCodePage);
                }

                if (p_dictColVal.ContainsKey("OffPagePropertyBlob"))
                {
                    arrValues = p_dictColVal["OffPagePropertyBlob"];
                    if (arrValues[0] != null)
                    {
                        if (arrValues[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                        {
                            btPropertyBlob = (byte[])arrValues[0];
                        }
                        else
                        {
                            btPropertyBlob = m_appVariables.m_objHelper.HexStringToByteArray(arrValues[0].ToString());
                        }
                    }

                    // The off-page blob reports its code page into outCodePage1, which nothing
                    // reads afterwards. Only the main blob and the delta therefore decide
                    // outCodePage, although this blob can still change InternetCodepage on the
                    // item.
                    int outCodePage1 = 0;
                    if ((btPropertyBlob != null) && (btPropertyBlob[5] == 4))
                    {
                        SetProperties_2016(btPropertyBlob, p_strMailBoxID, out outCodePage1);
                    }
                    else if (btPropertyBlob != null)
                        SetProperties_2013(btPropertyBlob, p_strMailBoxID, out outCodePage1);
                }

                // The delta is parsed last, so its values overwrite those from the other two
                // blobs.
                if (p_dictColVal.ContainsKey("PropertyBlobDelta"))
                {
                    arrValues = p_dictColVal["PropertyBlobDelta"];
                    if (arrValues[0] != null)
                    {
                        if (arrValues[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                        {
                            btPropertyBlob = (byte[])arrValues[0];
                        }
                        else
                        {
                            btPropertyBlob = m_appVariables.m_objHelper.HexStringToByteArray(arrValues[0].ToString());
                        }
                    }
                    if ((btPropertyBlob != null) && (btPropertyBlob[5] == 4))
                    {
                        SetProperties_2016(btPropertyBlob, p_strMailBoxID, out outCodePage);
                    }
                    else if (btPropertyBlob != null)
                        SetProperties_2013(btPropertyBlob, p_strMailBoxID, out outCodePage);
                }
                // Keys already used above, such as CodePage, BodyType and the three blob columns,
                // reach this loop too and fall through to default. Because this loop comes after
                // the blobs, a plain column overrides what a blob set for the same field.
                foreach (string key in p_dictColVal.Keys)
                {
                    ArrayList arrValues1 = p_dictColVal[key];
                    try
                    {
                        // Values that are null, empty, or the text "NULL" in any letter case are
                        // skipped, so they never overwrite what the blobs set.
                        if (arrValues1 != null && arrValues1.Count > 0 && arrValues1[0] != null && arrValues1[0].ToString().ToUpper() != "NULL" && !string.IsNullOrEmpty(arrValues1[0].ToString()))
                        {
                            switch (key)
                            {
                                case "DateSent":
                                    {
                                        // DateTime.Parse follows the current culture. Text it
                                        // cannot read throws, is logged at the per-key catch, and
                                        // leaves the blob's value in place.
                                        this.m_oTaskItem.SentOn = DateTime.Parse(arrValues1[0].ToString());
                                    }
                                    break;
                                case "DateReceived":
                                    {
                                        // This column always wins over the blob value, because it
                                        // is read after the blobs.
                                        this.m_oTaskItem.ReceivedTime = DateTime.Parse(arrValues1[0].ToString());
                                    }
                                    break;
                                case "IsRead":
                                    {
                                        // "true" in any letter case means read; every other value
                                        // marks the task unread.
                                        if (arrValues1[0].ToString().ToLower().Equals("true"))
                                            this.m_oTaskItem.UnRead = false;
                                        else
                                            this.m_oTaskItem.UnRead = true;
                                    }
                                    break;
                                case "MessageId":
                                    {
                                        // Only the presence of this key matters; the stored id is
                                        // m_messageID, which must already be set.
                                        taskID.strTaskID = m_messageID;
                                    }
                                    break;
                                case "FolderId":
                                    {
                                        // The folder id text is kept as given. It goes only into
                                        // the TaskID and not into the wrapper's strFolderId.
                                        objfolderid.m_strFolderID = arrValues1[0].ToString();
                                        taskID.m_objFolderID = objfolderid;
                                    }
                                    break;
                                case "HasAttachments":
                                    {
                                        // This comparison is exact and case-sensitive, unlike
                                        // IsRead, so "True" here sets boolHasAttachment to false.
                                        if (arrValues1[0].ToString() == "true")
                                            this.boolHasAttachment = true;
                                        else
                                            this.boolHasAttachment = false;
                                    }
                                    break;
                                case "Size":
                                    {
                                        // Int32.Parse throws on values outside the int range. The
                                        // exception is logged at the per-key catch, and Size stays
                                        // unset.
                                        this.m_oTaskItem.Size = Int32.Parse(arrValues1[0].ToString());
                                    }
                                    break;
                                case "Importance":
                                    {
                                        try
                                        {
                                            // The value is taken as stored, without the shift up
                                            // by one that the other two readers apply.
                                            m_oTaskItem.Importance = Int32.Parse(arrValues1[0].ToString());
                                        }
                                        catch (Exception ex)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                    }
                                    break;
                                case "Sensitivity":
                                    {
                                        try
                                        {
                                            // A Sensitivity of 2 marks the task as private. Other
                                            // values leave Private as the blob set it.
                                            m_oTaskItem.Sensitivity = Int32.Parse(arrValues1[0].ToString());
                                            if (m_oTaskItem.Sensitivity == 2)
                                            {
                                                m_oTaskItem.Private = true;
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                    }
                                    break;
                                // Content and NativeBody share one decoder. The code page used is
                                // outCodePage, as left by the blobs.
                                case "Content":
                                case "NativeBody":
                                    {
                                        string strContent = "";
                                        byte[] btArrBody = null;
                                        System.Text.Encoding objEncode;
                                        if (arrValues1[0] != null)
                                        {
                                            // The test uses ToString, which for a byte array
                                            // returns its type name, so it picks out raw binary
                                            // values. Any other value is treated as hex text.
                                            if (arrValues1[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                                            {
                                                btArrBody = (byte[])arrValues1[0];
                                            }
                                            else
                                            {
                                                btArrBody = m_appVariables.m_objHelper.HexStringToByteArray(arrValues1[0].ToString());
                                            }

                                            // An empty array passes this null test. If the
                                            // version-2 check returns false for it, btArrBody[0]
                                            // then throws IndexOutOfRangeException, the per-key
                                            // catch logs it, and no body field is written.
                                            if (btArrBody != null)
                                            {
                                                // The checks run in this order: LZFU version-2 data
                                                // first, then a leading 0x18 byte, then plain text.
                                                // The 0x18 branch stores the decompressed bytes as
                                                // hex text, not as characters; for example, {0x7B,
                                                // 0x5C} becomes "7B5C".
                                                if (m_appVariables.m_objHelper.isLzfuDecoderVersion2Data(btArrBody))
                                                {
                                                    // The helper's return value is not checked.
                                                    // strContent becomes whatever the helper places in
                                                    // its out parameter.
                                                    m_appVariables.m_objHelper.LzfuDecoderVersion2(btArrBody, outCodePage, out strContent);
                                                }
                                                else if (btArrBody[0] == 0x18)
                                                {
                                                    byte[] decompWin2K3RTFData = null;
                                                    m_appVariables.m_objHelper.DecompressWin2k3(ref btArrBody, out decompWin2K3RTFData);
                                                    if (decompWin2K3RTFData != null)
                                                    {
                                                        strContent = BitConverter.ToString(decompWin2K3RTFData).Replace("-", "");
                                                    }
                                                }
                                                else
                                                {
                                                    try
                                                    {
                                                        // GetEncoding throws for a code page the platform
                                                        // does not support, and the catch then reads the
                                                        // bytes as UTF-8. When IsUnicode reports true, the
                                                        // bytes are read as UTF-16 little-endian instead of
                                                        // in the code page.
                                                        objEncode = System.Text.Encoding.GetEncoding(outCodePage);
                                                        if (m_appVariables.m_objHelper.IsUnicode(ref btArrBody))
                                                        {
                                                            // Encoding.GetString does not strip a preamble, so a
                                                            // leading byte-order mark stays in the text as
                                                            // U+FEFF.
                                                            strContent = new UnicodeEncoding().GetString(btArrBody);
                                                        }
                                                        else
                                                            strContent = objEncode.GetString(btArrBody);
                                                    }
                                                    catch (Exception)
                                                    {
                                                        // UTF-8 decoding here replaces each invalid byte
                                                        // sequence with U+FFFD instead of throwing, so this
                                                        // fallback always produces some text.
                                                        strContent = System.Text.Encoding.UTF8.GetString(btArrBody);
                                                    }
                                                }
                                            }
                                        }

                                        // A body format of 0, or any value not listed, is decided
                                        // by looking for "{\rtf" in any letter case: if found the
                                        // body is stored as RTF (3), otherwise as HTML (2). A
                                        // format of 1 wraps the text and stores it as HTML; for
                                        // example, "a b" becomes "<pre>a b</pre>". A format of 2
                                        // is stored as RTF. BodyFormat is rewritten to 2 or 3
                                        // here, so when both Content and NativeBody are present,
                                        // the second one is routed by the value the first one
                                        // left. A body that could not be decoded arrives as "" and
                                        // still sets an empty HTMLBody.
                                        switch (this.m_oTaskItem.BodyFormat)
                                        {
                                            case 0:
                                                {
                                                    if (strContent.ToUpper().Contains("{\\RTF"))
                                                    {
                                                        this.m_oTaskItem.RTFBody = strContent;
                                                        this.m_oTaskItem.BodyFormat = 3;
                                                    }
                                                    else
                                                    {
                                                        this.m_oTaskItem.HTMLBody = strContent;
                                                        this.m_oTaskItem.BodyFormat = 2;
                                                    }
                                                }
                                                break;
                                            case 1:
                                                {
                                                    strContent = "<pre>" + strContent + "</pre>";
                                                    this.m_oTaskItem.HTMLBody = strContent;
                                                    this.m_oTaskItem.BodyFormat = 2;
                                                }
                                                break;
                                            case 2:
                                                {
                                                    this.m_oTaskItem.RTFBody = strContent;
                                                    this.m_oTaskItem.BodyFormat = 3;
                                                }
                                                break;
                                            default:
                                                {
                                                    if (strContent.ToUpper().Contains("{\\RTF"))
                                                    {
                                                        this.m_oTaskItem.RTFBody = strContent;
                                                        this.m_oTaskItem.BodyFormat = 3;
                                                    }
                                                    else
                                                    {
                                                        this.m_oTaskItem.HTMLBody = strContent;
                                                        this.m_oTaskItem.BodyFormat = 2;
                                                    }
                                                }
                                                break;
                                        }
                                    }
                                    break;
                                case "SubobjectsBlob":
                                    {
                                        ArrayList arrAttachRowId = null;
                                        string attachRowId = null;
                                        string[] attachmentIds = null;
                                        try
                                        {
                                            // This fetches the same list that arrValues1 already
                                            // holds; its first element was checked as non-null by
                                            // the filter above.
                                            arrAttachRowId = p_dictColVal["SubobjectsBlob"];
                                            if (arrAttachRowId[0] != null)
                                            {
                                                attachRowId = string.Empty;
                                                if (arrAttachRowId[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                {
                                                    // The bytes become hex text before
                                                    // GetAttachmentIds_2013 splits them into row ids;
                                                    // for example, {0x01, 0xAB} becomes "01AB".
                                                    attachRowId = BitConverter.ToString((byte[])arrAttachRowId[0]).Replace("-", "");
                                                }
                                                else
                                                {
                                                    attachRowId = arrAttachRowId[0].ToString();
                                                }
                                                attachmentIds = null;

                                                // Only the out array matters here; the helper's
                                                // return value is not used. A null array leaves the
                                                // attachment lists from any earlier call in place.
                                                EdbAttachment.GetAttachmentIds_2013(attachRowId, out attachmentIds, m_appVariables);
                                                if (attachmentIds != null)
                                                {
                                                    // Attachments and the offset list are replaced only
                                                    // when ids are found. Both lists then grow together,
                                                    // so index i in one matches index i in the other.
                                                    m_oTaskItem.Attachments = new ArrayList();
                                                    objTaskAttachment = new EdbAttachment[attachmentIds.Length];
                                                    m_attachOffsetList = new ArrayList();
                                                    for (int i = 0; i < attachmentIds.Length; ++i)
                                                    {
                                                        Attachment attachObj = null;
                                                        // Attachments are read from a per-mailbox table
                                                        // named "Attachment_" followed by the mailbox id.
                                                        string attachTableName = "Attachment_" + p_strMailBoxID;

                                                        EdbAttachment.GetAttachment_2013(attachmentIds[i], p_strMailBoxID, false, attachTableName, out attachObj, m_appVariables);
                                                        if ((object)attachObj != null)
                                                        {
                                                            bool ignoreAttach = false;
                                                            // An attachment with data but no extension that
                                                            // CheckIfOLEFile recognises gets ".ole" on both its
                                                            // extension and its name; for example, "report"
                                                            // becomes "report.ole". This runs before the empty
                                                            // test and cannot change its outcome, because it
                                                            // needs data to be present.
                                                            if (attachObj.AsArray != null && string.IsNullOrEmpty(attachObj.Extension) && m_appVariables.m_objHelper.CheckIfOLEFile(attachObj.AsArray))
                                                            {
                                                                attachObj.Extension = ".ole";
                                                                // A null FileName concatenates as empty, so a
                                                                // nameless OLE attachment ends up named ".ole".
                                                                attachObj.FileName = attachObj.FileName + ".ole";
                                                            }
                                                            // An attachment with no data, no name, no extension,
                                                            // zero size, and not embedded carries nothing and is
                                                            // dropped. It gets no offset entry either.
                                                            if (attachObj.AsArray == null && string.IsNullOrEmpty(attachObj.FileName) &&
                                                                string.IsNullOrEmpty(attachObj.Extension) && attachObj.FileSize == 0 &&
                                                                !attachObj.IsEmbeded)
                                                            {
                                                                ignoreAttach = true;
                                                            }
                                                            if (!ignoreAttach)
                                                            {
                                                                attachObj.Attachment_ID = new AttachmentID("", "", "", "", attachmentIds[i]);
                                                                m_oTaskItem.Attachments.Add(attachObj);
                                                                // The offset records the attachment table, the
                                                                // attachment id, the owning message id and the file
                                                                // name.
                                                                EdbEngine.AttachmentOffset attOffset = new EdbEngine.AttachmentOffset(attachTableName, attachmentIds[i], m_messageID, attachObj.FileName);
                                                                m_attachOffsetList.Add(attOffset);
                                                            }
                                                        }
                                                        else
                                                            EdbEngine.ObjectHolder.m_objLogFile.Info("Attachment object null");

                                                    }
                                                }
                                            }

                                        }
                                        catch (Exception)
                                        {
                                        }
                                        finally
                                        {
                                            arrAttachRowId = null;
                                            attachRowId = null;
                                            attachmentIds = null;
                                        }
                                    }
                                    break;
                                case "RecipientList":
                                    {
                                        try
                                        {
                                            string tmpTo = null;
                                            string tmpCc = null;
                                            string tmpBcc = null;
                                            string strRecepients = null;

                                            if (arrValues1[0] != null)
                                            {
                                                // Binary recipient data becomes hex text first.
                                                // There is no "0000" or empty test here, so the
                                                // results of GetRecepients always replace To, CC and
                                                // BCC.
                                                if (arrValues1[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                {
                                                    strRecepients = BitConverter.ToString((byte[])arrValues1[0]).Replace("-", "");
                                                }
                                                else
                                                {
                                                    strRecepients = arrValues1[0].ToString();
                                                }
                                            }
                                            EdbRecipient.GetRecepients(strRecepients, ref tmpTo, ref tmpCc, ref tmpBcc, m_appVariables);
                                            m_oTaskItem.To = tmpTo;
                                            m_oTaskItem.CC = tmpCc;
                                            m_oTaskItem.BCC = tmpBcc;
                                        }
                                        catch (Exception x)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(x.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(x.StackTrace);
                                        }
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    catch (Exception x)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(x.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(x.StackTrace);
                    }
                }
                // The id is attached here, after every key has had its turn.
                m_oTaskItem.Task_ID = taskID;
                // As in the other readers, true means only that the blobs and the column loop ran
                // without an exception escaping.
                retVal = true;
            }
            catch (Exception x)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(x.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(x.StackTrace);
            }

            return retVal;
        }


        /// <summary>
        /// Parses a property blob whose byte 5 is 4. The layout as read here is 6 skipped bytes, a
        /// 16-bit tag count, then that many 3-byte headers (a 1-byte type, then a 16-bit column),
        /// then the values one after another. With 3 tags, the headers fill bytes 8 to 16 and the
        /// first value starts at byte 17. There are no offsets, so each type branch below must move
        /// the reader past exactly its own value; if one branch reads too few or too many bytes,
        /// every later value is read from the wrong place. Multi-byte numbers are little-endian, as
        /// BinaryReader reads them. Nothing is parsed when p_strMailboxId is not a key in
        /// hshMailbox. p_PidTagInternetCodepage starts as the item's InternetCodepage and changes
        /// only when the blob holds the code page property.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool SetProperties_2016(byte[] p_btData, string p_strMailboxId, out int p_PidTagInternetCodepage)
        {
            var retVal = false;
            // The stream reads straight from p_btData. Stream positions therefore equal offsets
            // into the same array, and the helper readers take those offsets through located.
            MemoryStream objMemStrm = new MemoryStream(p_btData);
            BinaryReader objBinRdr = new BinaryReader(objMemStrm);
            ushort noOfTags = 0;
            uint located = 0;
            ushort column = 0;
            int type = 0;
            uint tagValue = 0;
            var strValue = "";
            Recurrence rec = new Recurrence();
            DateTime cTime = DateTime.MinValue;
            var val64 = UInt64.MinValue;
            var val32 = UInt32.MinValue;
            var valDouble = Double.MinValue;
            byte[] byteData = null;
            // The value loop reads values in the order in which it enumerates this dictionary.
            // That order has to match the order in which the headers were added, or each value is
            // read under the wrong header.
            Dictionary<ushort, int> dictPropertyHeaders = new Dictionary<ushort, int>();
            // Assigning the out parameter first means every exit, including a skipped mailbox or a
            // caught exception, hands back the item's current code page.
            p_PidTagInternetCodepage = m_oTaskItem.InternetCodepage;
            string btDataString = BitConverter.ToString(p_btData).Replace("-", "");
            try
            {
                // A null p_strMailboxId makes the Hashtable indexer throw ArgumentNullException,
                // which the outer catch logs. A value that is not an EdbMailbox becomes null
                // through the as cast and is skipped like a missing key.
                EdbMailbox edbMailbox = (m_appVariables.hshMailbox[p_strMailboxId] as EdbMailbox);
                if (edbMailbox != null)
                {
                    // The first 6 bytes are not read; byte 5 among them was already used by the
                    // caller to choose this parser.
                    objMemStrm.Position = objMemStrm.Position + 6;
                    // A blob of 6 or 7 bytes passes the caller's index test but ends here.
                    // ReadUInt16 then throws EndOfStreamException, which the outer catch logs.
                    noOfTags = objBinRdr.ReadUInt16();

                    while (noOfTags > 0)
                    {
                        // The type is read as a single byte and widened to int, so the type tests
                        // below compare against values from 0 to 255.
                        type = objBinRdr.ReadByte();
                        column = objBinRdr.ReadUInt16();
                        // Add throws on a repeated column number, and the outer catch then
                        // abandons the whole blob, including any headers not yet read.
                        dictPropertyHeaders.Add(column, type);
                        // If the blob ends inside the header list, the next read throws. The outer
                        // catch then logs it, and no value in this blob is applied.
                        noOfTags--;
                    }
                    try
                    {
                        // Every value is read in turn, even for columns the switch ignores,
                        // because moving past each value's bytes is what places the reader at the
                        // next value.
                        foreach (KeyValuePair<ushort, int> propertyHeader in dictPropertyHeaders)
                        {
                            // Only strValue and tagValue are cleared for each value. cTime and
                            // valDouble keep their last values until a value of their own type
                            // sets them again.
                            strValue = "";
                            tagValue = 0;
                            type = propertyHeader.Value;
                            column = propertyHeader.Key;

                            // located marks where this value starts. The helper readers below take
                            // it by ref and move it past the value, and the stream is then set to
                            // it so the next value starts in the right place.
                            located = (ushort)objBinRdr.BaseStream.Position;

                            // A tag byte decides the length. After a tag of 32 the next byte is
                            // peeked (read, then stepped back over); if it is 36, 8 bytes are
                            // skipped starting from that byte. A tag of 35 is followed by 4 bytes
                            // to skip. In every other case nothing more is read, and tagValue
                            // holds the last byte read.
                            if (type == 8 || type == 32)
                            {
                                tagValue = objBinRdr.ReadByte();
                                if (tagValue == 32)
                                {
                                    tagValue = objBinRdr.ReadByte();
                                    objBinRdr.BaseStream.Seek(objBinRdr.BaseStream.Position - 1, SeekOrigin.Begin);
                                    if (tagValue == 36)
                                    {
                                        objBinRdr.ReadBytes(8);
                                    }
                                }
                                else if (tagValue == 35)
                                {
                                    objBinRdr.ReadBytes(4);
                                }
                            }
                            else if (type == 64)
                            {
                                // After type 64 the tag byte only selects how many bytes to skip:
                                // 4 after 178, 16 after 64, otherwise 8. None of these bytes is
                                // kept.
                                tagValue = objBinRdr.ReadByte();
                                if (tagValue == 178)
                                {
                                    objBinRdr.ReadBytes(4);
                                }
                                else if (tagValue == 64)
                                {
                                    objBinRdr.ReadBytes(16);
                                }
                                else
                                {
                                    objBinRdr.ReadBytes(8);
                                }
                            }
                            else if (type == 16)
                            {
                                // This is read as a signed 16-bit number and then reinterpreted as
                                // uint, so -1 becomes 4294967295. The (int) casts in the work
                                // cases turn it back into -1, and that is why those cases test for
                                // a value above 0.
                                tagValue = (uint)objBinRdr.ReadInt16();
                            }
                            else if (type == 24)
                            {
                                // The third byte gives the width. 25 means a 1-byte value and 26
                                // means a 16-bit value, both kept in tagValue. 27 means 4 bytes
                                // that are skipped. Any other byte reads nothing more, and
                                // tagValue stays 0.
                                var thirdByte = objBinRdr.ReadByte();
                                if (thirdByte == 25)
                                {
                                    tagValue = objBinRdr.ReadByte();
                                }
                                else if (thirdByte == 26)
                                {
                                    tagValue = (uint)objBinRdr.ReadInt16();
                                }
                                else if (thirdByte == 27)
                                {
                                    objBinRdr.ReadBytes(4);
                                }
                            }
                            else if (type == 56)
                            {
                                var position = objBinRdr.BaseStream.Position;
                                cTime = DateTime.MinValue;
                                // A tag byte of 56 is followed by an 8-byte FILETIME. Any other
                                // tag is followed by a 32-bit count of minutes since 1601-01-01,
                                // taken as UTC and shown in local time; for example, 60 gives
                                // 1601-01-01 01:00 UTC. With fewer than 4 bytes left nothing is
                                // read and cTime stays MinValue. With 4 to 7 bytes left the 8-byte
                                // read throws, and the empty catch leaves cTime at MinValue.
                                tagValue = objBinRdr.ReadByte();
                                if ((objBinRdr.BaseStream.Length - objBinRdr.BaseStream.Position) >= 4)
                                {
                                    try
                                    {
                                        if (tagValue == 56)
                                        {
                                            val64 = objBinRdr.ReadUInt64();
                                            // FromFileTime throws for negative or out-of-range
                                            // tick counts; the empty catch then leaves cTime at
                                            // MinValue.
                                            cTime = DateTime.FromFileTime((long)val64);
                                        }
                                        else
                                        {
                                            val32 = objBinRdr.ReadUInt32();
                                            DateTime baseDate = new DateTime(1601, 1, 1);
                                            // Even the largest 32-bit count stays inside
                                            // DateTime's range: 4294967295 minutes is about 8166
                                            // years, which from 1601 ends around the year 9767, so
                                            // AddMinutes cannot overflow here.
                                            baseDate = baseDate.AddMinutes((long)val32);
                                            cTime = baseDate.ToLocalTime();
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                            }
                            else if (type == 200)
                            {
                                // Multi-valued data is decoded by the helper from located. The
                                // stream is then moved to wherever the helper stopped.
                                m_appVariables.m_objHelper.ReadMultivaluedData_2013(p_btData, ref located, out strValue);
                                objBinRdr.BaseStream.Position = located;
                            }
                            else if (type == 72)
                            {
                                // Strings are decoded with the item's current InternetCodepage. A
                                // code page property that appears earlier in the same blob
                                // therefore affects this value, and one that appears later does
                                // not.
                                m_appVariables.m_objHelper.ReadRecord(p_btData, ref located, m_oTaskItem.InternetCodepage, out strValue);
                                objBinRdr.BaseStream.Position = located;
                            }
                            else if ((type == 80) && (column == 33366))
                            {
                                // For type 80, column 33366 is the only column read with the extra
                                // true argument. Every other type-80 value takes the plain call
                                // below.
                                m_appVariables.m_objHelper.ReadRecord(p_btData, ref located, m_oTaskItem.InternetCodepage, out strValue, true);
                                objBinRdr.BaseStream.Position = located;
                            }
                            else if (type == 80)
                            {
                                m_appVariables.m_objHelper.ReadRecord(p_btData, ref located, m_oTaskItem.InternetCodepage, out strValue);
                                objBinRdr.BaseStream.Position = located;
                            }
                            else if (type == 48 || type == 50)
                            {
                                // A one-byte tag comes before the 8-byte double, so the double is
                                // read from located + 1.
                                objBinRdr.BaseStream.Position = (long)(located + 1);
                                // The stream is left just past the double, at located + 9, and
                                // that is where the next value is taken to start.
                                valDouble = objBinRdr.ReadDouble();
                            }
                            // A column number found in the mailbox's m_extendedPropertyNameMapping
                            // is replaced by the mapped number before the switch, so the cases
                            // below see mapped numbers. A mapped value that is empty or not a
                            // valid 16-bit number leaves the raw column in place.
                            if (edbMailbox.m_extendedPropertyNameMapping != null && edbMailbox.m_extendedPropertyNameMapping.ContainsKey(column.ToString()))
                            {
                                try
                                {
                                    string ltr = edbMailbox.m_extendedPropertyNameMapping[column.ToString()] as string;
                                    if (!(string.IsNullOrEmpty(ltr)))
                                    {
                                        column = Convert.ToUInt16(ltr);
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }
                            switch (column)
                            {
                                // The code page is both returned through the out parameter and
                                // stored on the item. Strings read after it in this blob, and in
                                // any blob parsed later, then decode with it.
                                case 16350:// Internet code page
                                    {
                                        p_PidTagInternetCodepage = (int)tagValue;
                                        m_oTaskItem.InternetCodepage = p_PidTagInternetCodepage;
                                    }
                                    break;
                                case 33046:// Recurrence state
                                    {
                                        try
                                        {
                                            // The string is Base64 and is stored as hex text; for
                                            // example, "AQI=" decodes to bytes 01 02 and is stored
                                            // as "0102". Text that is not valid Base64 throws, and
                                            // the empty catch leaves both RecurrenceState and
                                            // IsRecurring unchanged.
                                            strValue = BitConverter.ToString(Convert.FromBase64String(strValue)).Replace("-", "");

                                            m_oTaskItem.RecurrenceState = strValue;
                                            m_oTaskItem.IsRecurring = true;
                                        }
                                        catch { }
                                    }
                                    break;
                                case 33055:// Owner
                                    {
                                        // In this format Owner is always overwritten by column
                                        // 33055. SetProperties_2013 fills it from that column only
                                        // while it is empty.
                                        m_oTaskItem.Owner = strValue;
                                    }
                                    break;
                                case 33062:// Is Recurring
                                    {
                                        // Any value other than 1 clears IsRecurring, even if
                                        // column 33046 set it earlier in the same blob.
                                        if (tagValue == 1)
                                        {
                                            m_oTaskItem.IsRecurring = true;
                                        }
                                        else
                                        {
                                            m_oTaskItem.IsRecurring = false;
                                        }
                                    }
                                    break;
                                case 33040:// Actual Work
                                    {
                                        // Only positive amounts are kept. A signed 16-bit -1
                                        // arrives as 4294967295, becomes -1 after the cast, and
                                        // leaves ActualWork as it was.
                                        if ((int)tagValue > 0)
                                        {
                                            m_oTaskItem.ActualWork = (Int32)tagValue;
                                        }
                                    }
                                    break;
                                case 33041:// Total Work
                                    {
                                        // The sign rule for ActualWork applies here too: only a
                                        // positive amount replaces TotalWork.
                                        if ((int)tagValue > 0)
                                        {
                                            m_oTaskItem.TotalWork = (Int32)tagValue;
                                        }
                                    }
                                    break;
                                case 34101:// Billing Information
                                    {
                                        // strValue is reset to "" for each value, so when this
                                        // column's value is not a string type, BillingInformation
                                        // is set to an empty string.
                                        m_oTaskItem.BillingInformation = strValue;
                                    }
                                    break;
                                case 34105:// Companies
                                    {
                                        m_oTaskItem.Companies = strValue;
                                    }
                                    break;
                                case 32770:
                                case 32950:
                                case 32959:// Categories
                                    {
                                        // Three columns feed Categories, and only the first one
                                        // that yields a non-empty value in this blob is kept. A
                                        // value already on the item from an earlier blob blocks
                                        // all three.
                                        if (string.IsNullOrEmpty(m_oTaskItem.Categories))
                                        {
                                            m_oTaskItem.Categories = strValue;
                                        }
                                    }
                                    break;
                                case 32965:// Status
                                    {
                                        // Only 0 to 4 map to a Status; any other number leaves
                                        // Status unchanged. Column 33025 uses the same mapping, so
                                        // whichever of the two comes later in the blob wins.
                                        switch (tagValue)
                                        {
                                            case 0:
                                                m_oTaskItem.Status = Status.NotStarted;
                                                break;
                                            case 1:
                                                m_oTaskItem.Status = Status.InProgress;
                                                break;
                                            case 2:
                                                m_oTaskItem.Status = Status.Completed;
                                                break;
                                            case 3:
                                                m_oTaskItem.Status = Status.WaitingForOthers;
                                                break;
                                            case 4:
                                                m_oTaskItem.Status = Status.Deferred;
                                                break;
                                        }
                                    }
                                    break;
                                case 33052:// Is Complete
                                    {
                                        // Only 1 marks the task complete; any other number,
                                        // including a signed -1, sets Complete to false.
                                        if (tagValue == 1)
                                        {
                                            m_oTaskItem.Complete = true;
                                        }
                                        else
                                        {
                                            m_oTaskItem.Complete = false;
                                        }
                                    }
                                    break;
                                case 33302:
                                    {
                                        if (byteData != null && byteData.Length != 0)
                                        {
                                            m_oTaskItem.RecurrenceState = BitConverter.ToString(byteData).Replace("-", "");
                                        }

                                    }
                                    break;
                                case 32897:
                                    {
                                        // This column always writes SentOn, while column 57 writes
                                        // it only while it is still MinValue. This column
                                        // therefore wins whichever order the two appear in.
                                        m_oTaskItem.SentOn = cTime;
                                    }
                                    break;
                                case 33329:// Recurrence type
                                    {
                                        rec.RecurreneType = tagValue.ToString();
                                        // The raw number is stored as it is; unknown numbers are
                                        // kept too.
                                        m_oTaskItem.RecurrenceType = (int)tagValue;
                                        switch (tagValue)
                                        {
                                            case 1:
                                                rec.RecurrencePattern = RecType.rDaily;
                                                break;
                                            case 2:
                                                rec.RecurrencePattern = RecType.rWeekly;
                                                break;
                                            case 3:
                                                rec.RecurrencePattern = RecType.rMonthly;
                                                break;
                                            case 4:
                                                rec.RecurrencePattern = RecType.rYearly;
                                                break;
                                        }
                                    }
                                    break;

                                case 32801:
                                    {
                                        rec.RecurrenceStartDate = cTime;
                                    }
                                    break;
                                case 32885:
                                    {
                                        rec.RecurrenceEndDate = cTime;
                                    }
                                    break;
                                case 55:// Subject
                                    {
                                        if (this.m_appVariables.isReaderDemo)
                                        {
                                            m_oTaskItem.Subject = this.m_appVariables.m_objHelper.AddStringsForDemoReader(strValue);
                                        }
                                        else
                                            m_oTaskItem.Subject = strValue;
                                    }
                                    break;
                                case 3613:
                                    {
                                        // Column 3613 fills Subject only when column 55 or an
                                        // earlier blob has not set it.
                                        if (String.IsNullOrEmpty(m_oTaskItem.Subject))
                                        {
                                            if (this.m_appVariables.isReaderDemo)
                                            {
                                                m_oTaskItem.Subject = this.m_appVariables.m_objHelper.AddStringsForDemoReader(strValue);
                                            }
                                            else
                                                m_oTaskItem.Subject = strValue;
                                        }
                                    }
                                    break;
                                case 96:// Start Date
                                    {
                                        // StartDate is also written by column 33028; the later of
                                        // the two in the blob wins.
                                        m_oTaskItem.StartDate = cTime;
                                    }
                                    break;
                                case 97:// End Date
                                    {
                                        // cTime is set to MinValue at the start of each type-56
                                        // value. A date that could not be read is therefore stored
                                        // as MinValue rather than skipped.
                                        m_oTaskItem.EndDate = cTime;
                                    }
                                    break;
                                case 3098:// Sender Name
                                    {
                                        if (this.m_appVariables.isReaderDemo)
                                        {
                                            m_oTaskItem.SenderName = this.m_appVariables.m_objHelper.AddStringsForDemoReader(strValue);
                                        }
                                        else
                                            m_oTaskItem.SenderName = strValue;
                                    }
                                    break;
                                case 3102:// Sender Address Type
                                    {
                                        m_oTaskItem.SenderEmailType = strValue;
                                    }
                                    break;
                                case 3103:// Sender Email Address
                                    {
                                        if (this.m_appVariables.isReaderDemo)
                                        {
                                            m_oTaskItem.SenderEmailAddress = this.m_appVariables.m_objHelper.AddStringsForDemoReader(strValue);
                                        }
                                        else
                                            m_oTaskItem.SenderEmailAddress = strValue;
                                    }
                                    break;

                                case 16409:// Flag Status
                                    {
                                        // With a 1-byte value (third byte 25) this lies between 0
                                        // and 255. With a 16-bit value the sign carries through
                                        // both casts, so a stored 0xFFFF ends up as -1.
                                        m_oTaskItem.Flags = (int)tagValue;
                                    }
                                    break;
                                case 34050:// Reminder Time
                                    {
                                        // When this column's value is not of type 56, cTime still
                                        // holds the date from the last type-56 value in the blob,
                                        // and that date is what gets stored here.
                                        m_oTaskItem.ReminderTime = cTime;
                                    }
                                    break;
                                case 34049:
                                    {
                                        // The same signed round trip applies here: a 16-bit -1 is
                                        // stored as -1 minutes.
                                        m_oTaskItem.ReminderMinutesBeforeStart = (int)tagValue;
                                    }
                                    break;
                                case 34051:// Reminder Set
                                    {
                                        // Both 1 and 9 count as set here. SetProperties_2013
                                        // accepts only 1.
                                        if (tagValue == 1 || tagValue == 9)
                                        {
                                            m_oTaskItem.ReminderSet = true;
                                        }
                                        else
                                        {
                                            m_oTaskItem.ReminderSet = false;
                                        }
                                    }
                                    break;
                                case 34054:// Private
                                    {
                                        // Only 9 marks the task as private. Every other value
                                        // clears Private, including a value set earlier from
                                        // another column.
                                        if (tagValue == 9)
                                        {
                                            m_oTaskItem.Private = true;
                                        }
                                        else
                                        {
                                            m_oTaskItem.Private = false;
                                        }
                                    }
                                    break;
                                case 34070:
                                    {
                                        m_oTaskItem.CommonStart = cTime;
                                    }
                                    break;
                                case 34071:
                                    {
                                        m_oTaskItem.CommonEnd = cTime;
                                    }
                                    break;

                                case 33025:// Status
                                    {
                                        switch ((int)tagValue)
                                        {
                                            case 0:
                                                m_oTaskItem.Status = Status.NotStarted;
                                                break;
                                            case 1:
                                                m_oTaskItem.Status = Status.InProgress;
                                                break;
                                            case 2:
                                                m_oTaskItem.Status = Status.Completed;
                                                break;
                                            case 3:
                                                m_oTaskItem.Status = Status.WaitingForOthers;
                                                break;
                                            case 4:
                                                m_oTaskItem.Status = Status.Deferred;
                                                break;
                                        }
                                    }
                                    break;
                                case 33026:// Percent Complete
                                    {
                                        // The stored value is a fraction: 0.4 gives 40. A result
                                        // outside 0 to 100, such as 1.5 giving 150, is stored as
                                        // 0.
                                        m_oTaskItem.PercentComplete = (int)(valDouble * 100);
                                        if (m_oTaskItem.PercentComplete > 100 || m_oTaskItem.PercentComplete < 0)
                                        {
                                            m_oTaskItem.PercentComplete = 0;
                                        }
                                    }
                                    break;
                                case 33027:// Team Task
                                    {
                                        if (tagValue == 1)
                                        {
                                            // Only 1 marks a team task. Every other value,
                                            // including one from a 16-bit -1, sets TeamTask to
                                            // false.
                                            m_oTaskItem.TeamTask = true;
                                        }
                                        else
                                        {
                                            m_oTaskItem.TeamTask = false;
                                        }
                                    }
                                    break;
                                case 33028:// Start Date
                                    {
                                        m_oTaskItem.StartDate = cTime;
                                    }
                                    break;
                                case 33029:// Due Date
                                    {
                                        m_oTaskItem.DueDate = cTime;
                                    }
                                    break;
                                case 33032:// Task Accepted
                                    {
                                        if (tagValue == 1)
                                        {
                                            m_oTaskItem.TaskAccepted = true;
                                        }
                                        else
                                        {
                                            m_oTaskItem.TaskAccepted = false;
                                        }
                                    }
                                    break;
                                case 33039:// Date Completed
                                    {
                                        // A completion date that failed to read, or was too short,
                                        // is stored as MinValue through cTime.
                                        m_oTaskItem.DateCompleted = cTime;
                                    }
                                    break;
                                case 34100:// Mileage
                                    {
                                        // Like the other string columns, Mileage receives "" when
                                        // its value was not read as a string.
                                        m_oTaskItem.Mileage = strValue;
                                    }
                                    break;
                                case 3590:// Received Time
                                    {
                                        // ReceivedTime is filled only while it is still MinValue,
                                        // so the first blob that carries it wins. The DateReceived
                                        // column read afterwards in SetMessageTableFields_2013
                                        // overrides it.
                                        if (DateTime.MinValue == m_oTaskItem.ReceivedTime)
                                        {
                                            m_oTaskItem.ReceivedTime = cTime;
                                        }
                                    }
                                    break;
                                case 57:// Sent Time
                                    {
                                        if (DateTime.MinValue == m_oTaskItem.SentOn)
                                        {
                                            m_oTaskItem.SentOn = cTime;
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure inside the value loop ends parsing of the rest of this blob,
                        // because values have no offsets and the read position can no longer be
                        // trusted.
                        EdbEngine.ObjectHolder.m_objLogFile.Error("in loop");
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                    }
                    dictPropertyHeaders.Clear();
                }
            }
            catch (Exception x)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(x.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(x.StackTrace);
            }
            return retVal;
        }

        /// <summary>
        /// Parses a property blob whose byte 5 is not 4. After 6 skipped bytes and a 16-bit count
        /// come fixed 8-byte entries: a 16-bit type, a 16-bit column, and a 32-bit field. Depending
        /// on the type, the 32-bit field is either the value itself or the offset of the value
        /// elsewhere in the blob. Reads by offset jump there and come back, so the walk over
        /// entries keeps its place. Parsing is skipped when p_strMailboxId is not a key in
        /// hshMailbox.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool SetProperties_2013(byte[] p_btData, string p_strMailboxId, out int p_PidTagInternetCodepage)
        {
            var retVal = false;
            MemoryStream objMemStrm = new MemoryStream(p_btData);
            BinaryReader objBinRdr = new BinaryReader(objMemStrm);
            ushort noOfTags = 0;
            uint located = 0;
            ushort column = 0;
            ushort type = 0;
            uint tagValue = 0;
            var strValue = "";
            Recurrence rec = new Recurrence();
            DateTime cTime = DateTime.MinValue;
            ushort returnTo;
            var val = UInt64.MinValue;
            double valueDouble = 0;
            byte[] byteData = null;
            p_PidTagInternetCodepage = m_oTaskItem.InternetCodepage;
            try
            {
                EdbMailbox edbMailbox = (m_appVariables.hshMailbox[p_strMailboxId] as EdbMailbox);
                if (edbMailbox != null)
                {
                    objMemStrm.Position = objMemStrm.Position + 6;
                    // As in SetProperties_2016, a blob of 6 or 7 bytes throws EndOfStreamException
                    // here, which the outer catch logs.
                    noOfTags = objBinRdr.ReadUInt16();

                    // The walk stops after count entries or when fewer than 8 bytes remain. For
                    // example, a count of 10 in a 70-byte blob yields only 7 entries, covering
                    // bytes 8 to 63.
                    while (noOfTags > 0 && ((objBinRdr.BaseStream.Length - objBinRdr.BaseStream.Position) >= 8))
                    {
                        try
                        {
                            // If an entry throws, the exception is logged and noOfTags is not
                            // decremented. The stream has already moved past the 8 entry bytes, so
                            // the walk goes on with the next entry.
                            type = objBinRdr.ReadUInt16();
                            column = objBinRdr.ReadUInt16();
                            located = (uint)objBinRdr.ReadUInt32();
                            // Unlike SetProperties_2016, this parser does not clear tagValue,
                            // strValue or cTime between entries. tagValue changes only for the two
                            // direct types and for type 12336, so for any other type a column
                            // still sees the values an earlier entry left.
                            if (type == 6168 || type == 2056)
                            {
                                // For these two types the 32-bit field holds the value itself,
                                // with no offset.
                                tagValue = located;
                            }
                            else if (type == 14392)
                            {
                                // The entry position is saved before jumping to the value and
                                // restored afterwards. The 8-byte FILETIME is read from located +
                                // 1, past a one-byte tag, and only when at least 8 bytes remain;
                                // otherwise cTime stays MinValue.
                                returnTo = (ushort)objBinRdr.BaseStream.Position;
                                cTime = DateTime.MinValue;

                                // MemoryStream allows a position past the end of its data. When
                                // the offset is too large, the length test below sees a negative
                                // remainder and skips the read.
                                objBinRdr.BaseStream.Position = located + 1;
                                if ((objBinRdr.BaseStream.Length - objBinRdr.BaseStream.Position) >= 8)
                                {
                                    val = objBinRdr.ReadUInt64();
                                    try
                                    {
                                        cTime = DateTime.FromFileTime((long)val);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                                objBinRdr.BaseStream.Position = returnTo;
                            }
                            else if (type == 51400)
                            {
                                // The helpers take located by ref but never move the stream, so
                                // the next entry is still read from its fixed 8-byte slot.
                                m_appVariables.m_objHelper.ReadMultivaluedData_2013(p_btData, ref located, out strValue);
                            }
                            else if (type == 18504)
                            {
                                m_appVariables.m_objHelper.ReadRecord(p_btData, ref located, m_oTaskItem.InternetCodepage, out strValue);
                            }
                            else if (type == 20560)
                            {
                                m_appVariables.m_objHelper.ReadRecord(p_btData, ref located, m_oTaskItem.InternetCodepage, out strValue);
                            }
                            else if (type == 12336)
                            {
                                // The double sits at located + 1, past a one-byte tag, and the
                                // entry position is restored afterwards.
                                returnTo = (ushort)objBinRdr.BaseStream.Position;
                                tagValue = 0;
                                objBinRdr.BaseStream.Position = located + 1;
                                valueDouble = objBinRdr.ReadDouble();
                                objBinRdr.BaseStream.Position = returnTo;
                            }

                            if (edbMailbox.m_extendedPropertyNameMapping != null && edbMailbox.m_extendedPropertyNameMapping.ContainsKey(column.ToString()))
                            {
                                try
                                {
                                    string ltr = edbMailbox.m_extendedPropertyNameMapping[column.ToString()] as string;
                                    if (!(string.IsNullOrEmpty(ltr)))
                                    {
                                        column = Convert.ToUInt16(ltr);
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }
                            switch (column)
                            {
                                case 16350:// Internet code page
                                    {
                                        // With a direct type the code page is the 32-bit field
                                        // itself; with any other type it is whatever tagValue
                                        // still holds from an earlier entry.
                                        p_PidTagInternetCodepage = (int)tagValue;
                                        m_oTaskItem.InternetCodepage = p_PidTagInternetCodepage;
                                    }
                                    break;
                                case 33046:// Recurrence State Blob      
                                    {
                                        byteData = null;
                                        // The bytes at located are kept as hex text; for example,
                                        // {0x0A, 0x1B} becomes "0A1B". An empty or null result
                                        // leaves RecurrenceState as it was. Column 33302 stores
                                        // into the same field, so the later of the two wins.
                                        located = BitConverter.ToUInt32(p_btData, (int)objBinRdr.BaseStream.Position - 4);
                                        m_appVariables.m_objHelper.ReadRecord(p_btData, ref located, out byteData);
                                        if (byteData != null && byteData.Length != 0)
                                        {
                                            m_oTaskItem.RecurrenceState = BitConverter.ToString(byteData).Replace("-", "");
                                        }
                                    }
                                    break;
                                case 33055:// Owner
                                    {
                                        // Column 33055 fills Owner only when it is empty. Column
                                        // 16376 always overwrites it.
                                        if (string.IsNullOrEmpty(m_oTaskItem.Owner))
                                        {
                                            m_oTaskItem.Owner = strValue;
                                        }
                                    }
                                    break;
                                case 33062:// Is Recurring
                                    {
                                        if (tagValue == 1)
                                        {
                                            m_oTaskItem.IsRecurring = true;
                                        }
                                        else
                                        {
                                            m_oTaskItem.IsRecurring = false;
                                        }
                                    }
                                    break;
                                case 33040:// Actual Work                                       
                                    {
                                        // There is no sign test here, unlike SetProperties_2016;
                                        // the 32-bit field is cast and stored as it is.
                                        m_oTaskItem.ActualWork = (int)tagValue;
                                    }
                                    break;
                                case 33041:// Total Work
                                    {
                                        m_oTaskItem.TotalWork = (int)tagValue;

                                    }
                                    break;
                                case 34101:// Billing Information
                                    {
                                        // strValue is not cleared between entries in this format.
                                        // A string column whose entry is not of a string-reading
                                        // type stores text left by an earlier entry.
                                        m_oTaskItem.BillingInformation = strValue;
                                    }
                                    break;
                                case 34105:// Companies
                                    {
                                        m_oTaskItem.Companies = strValue;
                                    }
                                    break;
                                case 32770:// Categories
                                    {
                                        // Only column 32770 feeds Categories in this format, and
                                        // it always overwrites.
                                        m_oTaskItem.Categories = strValue;
                                    }
                                    break;
                                case 32965:// Status
                                    {
                                        // The Status mapping matches the other readers. Here
                                        // tagValue is the entry's full 32-bit field, so only the
                                        // values 0 to 4 in that field are mapped.
                                        switch (tagValue)
                                        {
                                            case 0:
                                                m_oTaskItem.Status = Status.NotStarted;
                                                break;
                                            case 1:
                                                m_oTaskItem.Status = Status.InProgress;
                                                break;
                                            case 2:
                                                m_oTaskItem.Status = Status.Completed;
                                                break;
                                            case 3:
                                                m_oTaskItem.Status = Status.WaitingForOthers;
                                                break;
                                            case 4:
                                                m_oTaskItem.Status = Status.Deferred;
                                                break;
                                        }
                                    }
                                    break;
                                case 33052:// Is Complete
                                    {
                                        if (tagValue == 1)
                                        {
                                            m_oTaskItem.Complete = true;
                                        }
                                        else
                                        {
                                            m_oTaskItem.Complete = false;
                                        }
                                    }
                                    break;
                                case 33302:// Recurring pattern
                                    {
                                        byteData = null;
                                        located = BitConverter.ToUInt32(p_btData, (int)objBinRdr.BaseStream.Position - 4);
                                        m_appVariables.m_objHelper.ReadRecord(p_btData, ref located, out byteData);
                                        if (byteData != null && byteData.Length != 0)
                                        {
                                            m_oTaskItem.RecurrenceState = BitConverter.ToString(byteData).Replace("-", "");
                                        }
                                    }
                                    break;
                                case 32897:
                                    {
                                        // This column always writes SentOn, while column 57 writes
                                        // it only while it is still MinValue, so this one wins
                                        // regardless of order.
                                        m_oTaskItem.SentOn = cTime;
                                    }
                                    break;
                                case 33329:// Recurrence type
                                    {
                                        rec.RecurreneType = tagValue.ToString();
                                        // The cast keeps the bit pattern, so a 32-bit field of
                                        // 4294967295 is stored as -1.
                                        m_oTaskItem.RecurrenceType = (int)tagValue;
                                        switch (tagValue)
                                        {
                                            case 1:
                                                rec.RecurrencePattern = RecType.rDaily;
                                                break;
                                            case 2:
                                                rec.RecurrencePattern = RecType.rWeekly;
                                                break;
                                            case 3:
                                                rec.RecurrencePattern = RecType.rMonthly;
                                                break;
                                            case 4:
                                                rec.RecurrencePattern = RecType.rYearly;
                                                break;
                                        }
                                    }
                                    break;

                                case 32801:
                                    {
                                        rec.RecurrenceStartDate = cTime;
                                    }
                                    break;
                                case 32885:
                                    {
                                        rec.RecurrenceEndDate = cTime;
                                    }
                                    break;
                                case 55:// Subject
                                    {
                                        if (this.m_appVariables.isReaderDemo)
                                        {
                                            m_oTaskItem.Subject = this.m_appVariables.m_objHelper.AddStringsForDemoReader(strValue);
                                        }
                                        else
                                            m_oTaskItem.Subject = strValue;
                                    }
                                    break;
                                case 3613:
                                    {
                                        if (String.IsNullOrEmpty(m_oTaskItem.Subject))
                                        {
                                            if (this.m_appVariables.isReaderDemo)
                                            {
                                                m_oTaskItem.Subject = this.m_appVariables.m_objHelper.AddStringsForDemoReader(strValue);
                                            }
                                            else
                                                m_oTaskItem.Subject = strValue;
                                        }
                                    }
                                    break;
                                case 96:// StartDate
                                    {
                                        m_oTaskItem.StartDate = cTime;
                                    }
                                    break;
                                case 97:// EndDate
                                    {
                                        m_oTaskItem.EndDate = cTime;
                                    }
                                    break;
                                case 3098:// Sender Name
                                    {
                                        if (this.m_appVariables.isReaderDemo)
                                        {
                                            m_oTaskItem.SenderName = this.m_appVariables.m_objHelper.AddStringsForDemoReader(strValue);
                                        }
                                        else
                                            m_oTaskItem.SenderName = strValue;
                                    }
                                    break;
                                case 3102:// Sender Address Type
                                    {
                                        m_oTaskItem.SenderEmailType = strValue;
                                    }
                                    break;
                                case 3103:// Sender Email Address
                                    {
                                        if (this.m_appVariables.isReaderDemo)
                                        {
                                            m_oTaskItem.SenderEmailAddress = this.m_appVariables.m_objHelper.AddStringsForDemoReader(strValue);
                                        }
                                        else
                                            m_oTaskItem.SenderEmailAddress = strValue;
                                    }
                                    break;
                                case 16376:// Owner
                                    {                                        
                                        m_oTaskItem.Owner = strValue;
                                        
                                    }
                                    break;
                                case 16409:// Flag Status
                                    {
                                        m_oTaskItem.Flags = (int)tagValue;
                                    }
                                    break;
                                case 34050:// Reminder Time
                                    {
                                        m_oTaskItem.ReminderTime = cTime;
                                    }
                                    break;
                                case 34049:
                                    {
                                        m_oTaskItem.ReminderMinutesBeforeStart = (int)tagValue;
                                    }
                                    break;
                                case 34051:// Reminder Set
                                    {
                                        // Only 1 counts as set in this format.
                                        if (tagValue == 1)
                                        {
                                            // The value is the 32-bit field itself for the direct
                                            // types; a 9 here sets ReminderSet to false, unlike in
                                            // SetProperties_2016.
                                            m_oTaskItem.ReminderSet = true;
                                        }
                                        else
                                        {
                                            m_oTaskItem.ReminderSet = false;
                                        }
                                    }
                                    break;
                                case 34070:
                                    {
                                        m_oTaskItem.CommonStart = cTime;
                                    }
                                    break;
                                case 34071:
                                    {
                                        m_oTaskItem.CommonEnd = cTime;
                                    }
                                    break;

                                case 33025:// Status
                                    {
                                        switch ((int)tagValue)
                                        {
                                            case 0:
                                                m_oTaskItem.Status = Status.NotStarted;
                                                break;
                                            case 1:
                                                m_oTaskItem.Status = Status.InProgress;
                                                break;
                                            case 2:
                                                m_oTaskItem.Status = Status.Completed;
                                                break;
                                            case 3:
                                                m_oTaskItem.Status = Status.WaitingForOthers;
                                                break;
                                            case 4:
                                                m_oTaskItem.Status = Status.Deferred;
                                                break;
                                        }
                                    }
                                    break;
                                case 33026:// Percent Complete
                                    {
                                        // The fraction is scaled without a range check; for
                                        // example, 0.75 gives 75.
                                        m_oTaskItem.PercentComplete = (int)((double)valueDouble * 100);

                                    }
                                    break;
                                case 33027:// Team Task
                                    {
                                        if (tagValue == 1)
                                        {
                                            m_oTaskItem.TeamTask = true;
                                        }
                                        else
                                        {
                                            m_oTaskItem.TeamTask = false;
                                        }
                                    }
                                    break;
                                case 33028:// Start Date 
                                    {
                                        m_oTaskItem.StartDate = cTime;
                                    }
                                    break;
                                case 33029:// Due Date
                                    {
                                        m_oTaskItem.DueDate = cTime;
                                    }
                                    break;
                                case 33032:// Task Accepted
                                    {
                                        if (tagValue == 1)
                                        {
                                            m_oTaskItem.TaskAccepted = true;
                                        }
                                        else
                                        {
                                            m_oTaskItem.TaskAccepted = false;
                                        }
                                    }
                                    break;
                                case 33039:// Task Completed
                                    {
                                        m_oTaskItem.DateCompleted = cTime;
                                    }
                                    break;
                                case 34100:// Mileage
                                    {
                                        m_oTaskItem.Mileage = strValue;
                                    }
                                    break;
                                case 3590:// Received Time
                                    {
                                        // ReceivedTime is filled only while it is still MinValue.
                                        if (DateTime.MinValue == m_oTaskItem.ReceivedTime)
                                        {
                                            m_oTaskItem.ReceivedTime = cTime;
                                        }
                                    }
                                    break;
                                case 57:// Sent Time
                                    {
                                        if (DateTime.MinValue == m_oTaskItem.SentOn)
                                        {
                                            m_oTaskItem.SentOn = cTime;
                                        }
                                    }
                                    break;
                            }
                            noOfTags--;
                        }
                        catch (Exception ex)
                        {
                            EdbEngine.ObjectHolder.m_objLogFile.Error("in loop");
                            EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                            EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                        }
                    }
                }
            }
            catch (Exception x)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(x.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(x.StackTrace);
            }
            return retVal;
        }
        /// <summary>
        /// The column names must match those written in SetDatatableValues; an unknown name there
        /// throws ArgumentException and the row is not added. Columns added by name alone hold
        /// strings.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool InitializeDatatable(ref DataTable p_dtabFolderItems)
        {
            bool retVal = false;
            try
            {
                // Adding a name that already exists throws DuplicateNameException. This must
                // therefore run only on a fresh table, and AddItemToGlobalHash calls it only right
                // after creating one.
                p_dtabFolderItems.Columns.Add("Id");
                p_dtabFolderItems.Columns.Add("Has Attachment");
                p_dtabFolderItems.Columns.Add("From");
                p_dtabFolderItems.Columns.Add("Subject");
                p_dtabFolderItems.Columns.Add("Date");
                p_dtabFolderItems.Columns.Add("Start Date");
                p_dtabFolderItems.Columns.Add("Due Date");
                p_dtabFolderItems.Columns.Add("Type");
                p_dtabFolderItems.Columns.Add("FolderID");
                p_dtabFolderItems.Columns.Add("Posted on");
                // The table now has ten columns in a fixed order, and every later row in this
                // folder's table uses that schema.
                retVal = true;
            }
            catch (Exception x)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(x.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(x.StackTrace);
            }
            return retVal;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool SetDatatableValues(ref DataTable p_dtabFolderItems)
        {
            bool retVal = false;
            try
            {
                // NewRow gives a row with the table's schema that is not yet part of the table. If
                // any assignment below throws, the row is never added.
                DataRow drNewRow = p_dtabFolderItems.NewRow();
                drNewRow["Id"] = this.strTaskId;
                drNewRow["From"] = this.strFrom;
                // A null m_oTaskItem, as before any reader has run, throws NullReferenceException
                // here. The catch logs it, no row is added, and false is returned.
                drNewRow["Subject"] = m_oTaskItem.Subject;
                drNewRow["Date"] = this.strSentDate;
                // Start Date and Due Date stay DBNull when their text is null or empty.
                if (this.strStartDate != null && this.strStartDate != "")
                {
                    drNewRow["Start Date"] = this.strStartDate;
                }
                if (this.strDueDate != null && this.strDueDate != "")
                {
                    drNewRow["Due Date"] = this.strDueDate;
                }
                drNewRow["Type"] = this.strType;
                drNewRow["FolderID"] = this.strFolderId;
                // Boolean.ToString gives "True" or "False", so the column holds one of those two
                // texts.
                drNewRow["Has Attachment"] = this.boolHasAttachment.ToString();
                // The row joins the table only here, after every column has been filled.
                p_dtabFolderItems.Rows.Add(drNewRow);
                retVal = true;
            }
            catch (Exception x)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(x.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(x.StackTrace);
            }
            return retVal;
        }
        /// <summary>
        /// Each folder id has one DataTable in hshFidDatatableMap. The first task of a folder
        /// creates the table and adds its columns, and later tasks append a row. A new table is
        /// stored only when its first row was added. A null strFolderId makes the Hashtable lookup
        /// throw ArgumentNullException, which is logged, and false is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool AddItemToGlobalHash()
        {
            bool retVal = false;
            DataTable dtabFolderItems = null;
            try
            {
                if (m_appVariables.hshFidDatatableMap.Contains(this.strFolderId))
                {
                    dtabFolderItems = (DataTable)m_appVariables.hshFidDatatableMap[this.strFolderId];
                    // The stored DataTable is a reference, so a successful call has already
                    // changed the table held in the map.
                    retVal = SetDatatableValues(ref dtabFolderItems);
                    if (retVal)
                        m_appVariables.hshFidDatatableMap[this.strFolderId] = dtabFolderItems;
                }
                else
                {
                    dtabFolderItems = new DataTable();
                    // A table whose columns could not be added is dropped here without a row, and
                    // the map stays without an entry for this folder.
                    retVal = InitializeDatatable(ref dtabFolderItems);
                    if (retVal)
                    {
                        retVal = SetDatatableValues(ref dtabFolderItems);

                    }
                    if (retVal)
                    {
                        m_appVariables.hshFidDatatableMap[this.strFolderId] = dtabFolderItems;
                    }
                }
            }
            catch (Exception x)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(x.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(x.StackTrace.ToString());
            }
            return retVal;
        }

        /// <summary>
        /// set view properties from <code>ViewTableTaskProperties</code>
        /// </summary>
        /// <param name="p_Row">view table data</param>
        /// <returns>returns true if success, else returns false</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool SetPropertiesFromViewTable(ViewTableTaskProperties p_Row)
        {
            // Only the subject is taken from the view row.
            bool retVal = false;
            // Nothing here catches exceptions. A null p_Row, or calling this before any reader has
            // created m_oTaskItem, throws NullReferenceException to the caller.
            m_oTaskItem.Subject = p_Row.Subject;
            return retVal;
        }
    }
}
