/*
 * Turns one task row, read from a mailbox database, into a TaskItem and then into a summary row
 * for that task's folder listing. A caller builds an EdbTask around the shared application
 * variables, calls the SetMessageTableFields variant that matches the row's storage layout, and
 * afterwards calls AddItemToGlobalHash. Two variants switch on plain column names. The third first
 * decodes packed property blobs through SetProperties_2016 or SetProperties_2013 and then applies
 * plain columns over them. Every variant writes m_oTaskItem, while wrapper fields such as
 * strFolderId, strTaskId and boolHasAttachment feed the listing row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Threading; using System.Text.RegularExpressions;
using TORTEZA.DalvoNix;
using System.Data;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// One task item recovered from a mailbox database. The SetMessageTableFields variants fill
    /// m_oTaskItem from one row's column values, keyed by column name. AddItemToGlobalHash then
    /// adds a summary row to the folder's listing table.
    /// </summary>
    [Serializable]
    public class EdbTask
    {

        /// <summary>
        /// Gives access to the page size, the demo-reader flag, the helper decoders, the mailbox
        /// table and the per-folder listing tables. Every parse path reads it, so it must be set
        /// before any SetMessageTableFields call.
        /// </summary>
        EdbEngine.ApplicationVariables m_appVariables;

        /// <summary>
        /// Taskinformation like subject,to address
        /// </summary>
        public TaskItem m_oTaskItem;

        /// <summary>
        /// Task placeholder information
        /// </summary>
        internal EdbEngine.EdbMessageOffset m_edbMessageOffset;

        // Task userdefined Data
        internal string m_messageID;
        /// <summary>
        /// Holds one AttachmentOffset for each attachment kept on the task. An attachments column
        /// replaces this list, so only the last attachments column processed in a row is reflected
        /// here.
        /// </summary>
        internal ArrayList m_attachOffsetList;

        /// <summary>
        /// This is static, so one table is shared by every EdbTask instance and every thread that
        /// loads tasks.
        /// </summary>
        internal static Hashtable m_hshTaskMap = new Hashtable();

        /// <summary>
        /// Each time the 2010 or blob-based parser meets an attachments column, this is replaced by
        /// a new array with one slot per attachment id. The Attachment objects found for those ids
        /// are kept in m_oTaskItem.Attachments, not in this array.
        /// </summary>
        public EdbAttachment[] objTaskAttachment;


        /// <summary>
        /// Backing field for StartDate. The parsers in this class write start dates to
        /// m_oTaskItem.StartDate, so parsing a row leaves this wrapper value as it was.
        /// </summary>
        private DateTime m_StartDate;
        public DateTime StartDate
        {
            get { return m_StartDate; }
            set { m_StartDate = value; }
        }
        /// <summary>
        /// Backing field for strMailBoxID. SetMessageTableFields_2013 gets the mailbox id as a
        /// parameter. It uses that parameter for the blob lookups and for the attachment table
        /// name, and does not read this property.
        /// </summary>
        private string m_strMailBoxID;

        public string strMailBoxID
        {
            get { return m_strMailBoxID; }
            internal set { m_strMailBoxID = value; }
        }
        /// <summary>
        /// Backing field for EndDate. The blob parsers put their end date on m_oTaskItem.EndDate,
        /// so parsing does not change this wrapper value.
        /// </summary>
        private DateTime m_EndDate;

        public DateTime EndDate
        {
            get { return m_EndDate; }
            set { m_EndDate = value; }
        }
        /// <summary>
        /// Backing field for BillingInformation. In SetMessageTableFields only the S808b column
        /// assigns it. Wrapper fields are not reset when a new row is parsed, so a value assigned
        /// for one row is still present when the same instance parses the next row.
        /// </summary>
        private string m_strBillingInfo;

        public string BillingInformation
        {
            get { return m_strBillingInfo; }
            internal set { m_strBillingInfo = value; }
        }
        private string m_strCategories;

        public string Categories
        {
            get { return m_strCategories; }
            internal set { m_strCategories = value; }
        }
        private string m_strCompany;

        public string Companies
        {
            get { return m_strCompany; }
            internal set { m_strCompany = value; }
        }
        private string m_strFlagRequest;

        public string FlagRequest
        {
            get { return m_strFlagRequest; }
            internal set { m_strFlagRequest = value; }
        }
        private int m_iImportance;

        public int Importance
        {
            get { return m_iImportance; }
            internal set { m_iImportance = value; }
        }
        /// <summary>
        /// Backing field for Mileage. S814a sets it and S816e reads it. The field keeps its value
        /// between calls on one instance, so S816e can also copy a mileage left over from an
        /// earlier row.
        /// </summary>
        private string m_strMileage;

        public string Mileage
        {
            get { return m_strMileage; }
            internal set { m_strMileage = value; }
        }
        private string m_strOwner;

        public string Owner
        {
            get { return m_strOwner; }
            internal set { m_strOwner = value; }
        }
        /// <summary>
        /// The wrapper's recipient arrays. The parsers store To, CC and BCC as strings on
        /// m_oTaskItem, so parsing a row does not fill these arrays.
        /// </summary>
        private EdbRecipient[] m_objTo;

        public EdbRecipient[] To
        {
            get { return m_objTo; }
            internal set { m_objTo = value; }
        }
        private EdbRecipient[] m_objCC;

        public EdbRecipient[] CC
        {
            get { return m_objCC; }
            internal set { m_objCC = value; }
        }
        private EdbRecipient[] m_objBCC;

        public EdbRecipient[] BCC
        {
            get { return m_objBCC; }
            internal set { m_objBCC = value; }
        }
        private int m_iPercentComplete;

        public int PercentComplete
        {
            get { return m_iPercentComplete; }
            internal set { m_iPercentComplete = value; }
        }
        /// <summary>
        /// Backing field for TaskStatus. The status columns of both plain-column variants write it.
        /// Like the other wrapper fields, it is not reset when the same instance parses a new row.
        /// </summary>
        private int m_iTaskStatus;

        public int TaskStatus
        {
            get { return m_iTaskStatus; }
            internal set { m_iTaskStatus = value; }
        }
        private DateTime m_dueDate;

        public DateTime DueDate
        {
            get { return m_dueDate; }
            internal set { m_dueDate = value; }
        }

        /// <summary>
        /// Backing field for strFolderId. The Q6748 column sets it in the plain-column variants,
        /// and AddItemToGlobalHash uses it as the key that picks the folder's listing table. The
        /// blob-based variant puts the folder id into the TaskItem's Task_ID instead.
        /// </summary>
        private string m_strFolderId;

        public string strFolderId
        {
            get { return m_strFolderId; }
            internal set { m_strFolderId = value; }
        }

        /// <summary>
        /// Backing field for strTaskId. The N67b0 column sets it, and SetDatatableValues writes it
        /// into the listing row's Id cell.
        /// </summary>
        private string m_strTaskId;

        public string strTaskId
        {
            get { return m_strTaskId; }
            internal set { m_strTaskId = value; }
        }
        private string m_strFrom;

        public string strFrom
        {
            get { return m_strFrom; }
            internal set { m_strFrom = value; }
        }
        private string m_strSubject;

        public string strSubject
        {
            get { return m_strSubject; }
            internal set { m_strSubject = value; }
        }
        /// <summary>
        /// Backing field for boolHasAttachment. It comes from a text column where only "true", in
        /// any case, counts as true. The listing row receives it through bool.ToString, so the cell
        /// holds "True" or "False".
        /// </summary>
        private bool m_boolHasAttachment;

        public bool boolHasAttachment
        {
            get { return m_boolHasAttachment; }
            internal set { m_boolHasAttachment = value; }
        }
        private string m_strRTFBody;

        public string strRTFBody
        {
            get { return m_strRTFBody; }
            internal set { m_strRTFBody = value; }
        }
        /// <summary>
        /// The N1013 case in SetMessageTableFields passes this field by ref to the helper's Unicode
        /// check, which is why the field is internal and used directly there. The 2010 variant
        /// works on a local array instead and leaves this field alone.
        /// </summary>
        internal byte[] m_btMessageBody;

        public byte[] bytArrMessageBody
        {
            get { return m_btMessageBody; }
            internal set { m_btMessageBody = value; }
        }
        /// <summary>
        /// Backing field for strBody. SetMessageTableFields checks it after the column loop to
        /// decide whether the N1009 RTF fallback runs. It is not cleared when a new row starts, so
        /// a body kept from an earlier row on the same instance also keeps that fallback from
        /// running.
        /// </summary>
        private string m_strBody;

        public string strBody
        {
            get { return m_strBody; }
            internal set { m_strBody = value; }
        }
        /// <summary>
        /// Backing field for strSentDate. SetDatatableValues copies it into the listing row's Date
        /// cell as it stands.
        /// </summary>
        private string m_strSentDate;

        public string strSentDate
        {
            get { return m_strSentDate; }
            internal set { m_strSentDate = value; }
        }
        /// <summary>
        /// Backing field for strType. The S1a column sets it together with
        /// m_oTaskItem.MessageClass, so the listing's Type column and the item's message class show
        /// the same text.
        /// </summary>
        private string m_strType;

        public string strType
        {
            get { return m_strType; }
            internal set { m_strType = value; }
        }
        private string m_strStartDate;

        public string strStartDate
        {
            get { return m_strStartDate; }
            internal set { m_strStartDate = value; }
        }
        private string m_strDueDate;

        public string strDueDate
        {
            get { return m_strDueDate; }
            internal set { m_strDueDate = value; }
        }

        /// <summary>
        /// Backing field for Recurrence. In SetMessageTableFields a column reaches it only when
        /// that column's page-size test passes and its text is not empty. In the 2010 variant,
        /// every N809d or N80c4 value reaches it, empty text included.
        /// </summary>
        private string m_strRecurrence;

        public string Recurrence
        {
            get { return m_strRecurrence; }
            internal set { m_strRecurrence = value; }
        }

        DateTime m_StartTime;

        public DateTime StartTime
        {
            get { return m_StartTime; }
            set { m_StartTime = value; }
        }

        DateTime m_EndTime;

        public DateTime EndTime
        {
            get { return m_EndTime; }
            set { m_EndTime = value; }
        }


        /// <summary>
        /// Importance starts at 1 on this wrapper. The parsers write importance to m_oTaskItem, not
        /// to this property, so this default is never overwritten here.
        /// </summary>
        internal EdbTask(EdbEngine.ApplicationVariables p_appVariables)
        {
            // m_oTaskItem stays null until a SetMessageTableFields variant runs. That call must
            // therefore come before SetPropertiesFromViewTable or AddItemToGlobalHash, because
            // both read the item.
            m_appVariables = null;
            m_oTaskItem = null;
            m_appVariables = p_appVariables;
            Importance = 1;
        }

        /// <summary>
        /// Appends the named column's value, read as a FILETIME, to a per-column CSV file as a
        /// readable local date. A blank line comes before each value.
        /// </summary>
        private void addColValues(string colName, ref Dictionary<string, ArrayList> p_dictColVal)
        {
            // TryGetValue below fills values with the column's list. When the column is absent
            // from the dictionary, values stays null and nothing is written.
            ArrayList values = null;
            StreamWriter sw = null;
            
            // The file is created and closed first, so the append below always has an existing
            // file to open.
            if (!System.IO.File.Exists("D:\\Column  Information\\" + colName + ".csv"))
            {
            
                sw = System.IO.File.CreateText("D:\\Column  Information\\" + colName + ".csv");
                sw.Close();
            }
            // AppendText opens the file at its end. Each call therefore adds to the values written
            // by earlier calls and does not replace them.
            using (StreamWriter sw1 = System.IO.File.AppendText("D:\\Column  Information\\" + colName + ".csv"))
            {
                // When the column is absent, or its first value is null, nothing is appended,
                // although the file has already been created above.
                if (p_dictColVal.TryGetValue(colName, out values))
                    if (values[0] != null)
                    {
                        sw1.WriteLine("");
                        string value = values[0].ToString();
                        // The column value must be a decimal FILETIME tick count. Text that is not
                        // a number throws out of this method, because there is no catch here.
                        DateTime dt = DateTime.FromFileTime(long.Parse(value));
                        // DateTime.ToString with no format uses the current culture's general
                        // pattern, so the text in the file depends on the machine's regional
                        // settings.
                        sw1.WriteLine(dt.ToString());
                    }
                sw1.Close();
            }
        }

        /// <summary>
        /// Maps one row's columns onto a new TaskItem, using the column names of one storage
        /// layout. A failure in one column is logged, and the remaining columns are still
        /// processed. The method returns false only if something fails outside the per-column
        /// handling.
        /// </summary>
        internal bool SetMessageTableFields(ref Dictionary<string, ArrayList> p_dictColVal, ref string p_strTableName)
        {
            // The result starts as false. It becomes true only after the column loop and the RTF
            // fallback have both finished, so anything thrown outside the per-column catch makes
            // the method return false.
            bool blnRetVal = false;
             
            try
            {
                // A fresh TaskItem is created on every call, so values from an earlier call never
                // carry over into this one.
                m_oTaskItem = new TaskItem();
                // The class type is set before any column is read, so even a row whose columns all
                // fail gives an item marked as a task.
                m_oTaskItem.m_objIPMClassType = IPMClassType.Task;

                // The dictionary's enumeration order is not something to rely on. When several
                // columns feed the same field, whichever of them is enumerated last wins.
                foreach (string sColumnName in p_dictColVal.Keys)
                {
                    // The key comes from this dictionary's own Keys, so the lookup itself cannot
                    // miss. The list it returns may still be null, and the test below handles
                    // that.
                    ArrayList values1 = p_dictColVal[sColumnName];
                    try
                    {
                        // Columns with no values list, or with a null first value, are skipped. An
                        // empty list throws on values1[0], and the per-column catch below logs it.
                        if ((values1 != null) && (values1[0] != null))
                        {
                            switch (sColumnName)
                            {
                                // D8121, D8147 and D815e all write PercentComplete with the same
                                // arithmetic. When a row has more than one of them, the one
                                // enumerated last decides the stored value.
                                case "D8121":
                                    {
                                        string PercentComplete = null;
                                        // The inner try swallows parse failures without writing a
                                        // log entry. PercentComplete then keeps the value it had,
                                        // either from an earlier column or from the new TaskItem.
                                        try
                                        {
                                            // The cast to int drops the fraction. For example,
                                            // "0.333" gives 33.3 after multiplying and is stored
                                            // as 33.
                                            PercentComplete = values1[0].ToString();
                                            // The stored value is a fraction of 1. For example,
                                            // "0.5" becomes 50 and "1" becomes 100.
                                            m_oTaskItem.PercentComplete = (int)(float.Parse(PercentComplete) * 100);
                                            // A result outside 0..100 is reset to 0. For example,
                                            // "1.5" would give 150 and is stored as 0.
                                            if (m_oTaskItem.PercentComplete < 0 || m_oTaskItem.PercentComplete > 100)
                                            {
                                                m_oTaskItem.PercentComplete = 0;
                                            }

                                        }
                                        catch
                                        {
                                        }
                                        break;

                                    }
                                case "D8147":
                                    {
                                        try
                                        {
                                            // Same fraction-to-percent rule as D8121. For example,
                                            // "0.75" gives 75, which is inside the range and is
                                            // kept.
                                            string PercentComplete = values1[0].ToString();
                                            m_oTaskItem.PercentComplete = (int)(float.Parse(PercentComplete) * 100);
                                            if (m_oTaskItem.PercentComplete < 0 || m_oTaskItem.PercentComplete > 100)
                                            {
                                                m_oTaskItem.PercentComplete = 0;
                                            }

                                        }
                                        catch
                                        {
                                        }
                                        break;

                                    }
                                case "D815e":
                                    {
                                        try
                                        {
                                            // Third copy of the same rule. For example, "-0.2"
                                            // gives -20, and the range test below resets it to 0.
                                            string PercentComplete = values1[0].ToString();
                                            m_oTaskItem.PercentComplete = (int)(float.Parse(PercentComplete) * 100);
                                            if (m_oTaskItem.PercentComplete < 0 || m_oTaskItem.PercentComplete > 100)
                                            {
                                                m_oTaskItem.PercentComplete = 0;
                                            }
                                        }
                                        catch { }
                                        break;
                                    }
                                // L8120, L8133, L8146 and L815d all use the same 0 to 4 mapping.
                                // When several of them are in one row, the one enumerated last
                                // sets both TaskStatus and Status.
                                case "L8120":
                                    {
                                        // This parse sits outside the inner try. Non-numeric text
                                        // throws to the per-column catch, which logs it at Error
                                        // level, and Status is left unchanged.
                                        TaskStatus = int.Parse(values1[0].ToString());
                                        try
                                        {
                                            // Only codes 0 to 4 are mapped. Any other number
                                            // leaves Status as it was, while TaskStatus still
                                            // holds the raw number.
                                            switch (TaskStatus)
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
                                                    m_oTaskItem.Status = Status.Waiting;
                                                    break;
                                                case 4:
                                                    m_oTaskItem.Status = Status.Deferred;
                                                    break;
                                            }
                                        }
                                        catch (Exception)
                                        {
                                        }
                                        break;
                                    }

                                case "L8133":
                                    {
                                        // Same mapping as L8120. For example, a raw 2 sets Status
                                        // to Completed, and TaskStatus keeps the 2.
                                        TaskStatus = int.Parse(values1[0].ToString());
                                        try
                                        {
                                            switch (TaskStatus)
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
                                                    m_oTaskItem.Status = Status.Waiting;
                                                    break;
                                                case 4:
                                                    m_oTaskItem.Status = Status.Deferred;
                                                    break;
                                            }
                                        }
                                        catch (Exception)
                                        {
                                        }
                                        break;
                                    }

                                case "L8146":
                                    {
                                        // Same mapping as L8120. For example, a raw 4 becomes
                                        // Deferred.
                                        TaskStatus = int.Parse(values1[0].ToString());
                                        try
                                        {
                                            switch (TaskStatus)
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
                                                    m_oTaskItem.Status = Status.Waiting;
                                                    break;
                                                case 4:
                                                    m_oTaskItem.Status = Status.Deferred;
                                                    break;
                                            }
                                        }
                                        catch (Exception)
                                        {
                                        }
                                        break;
                                    }
                                case "L815d":
                                    {
                                        // Same mapping again. A raw 0 becomes NotStarted, and
                                        // non-numeric text throws in int.Parse before Status is
                                        // touched.
                                        TaskStatus = int.Parse(values1[0].ToString());
                                        try
                                        {
                                            switch (TaskStatus)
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
                                                    m_oTaskItem.Status = Status.Waiting;
                                                    break;
                                                case 4:
                                                    m_oTaskItem.Status = Status.Deferred;
                                                    break;
                                            }
                                        }
                                        catch (Exception)
                                        {
                                        }
                                        break;
                                    }
                                case "L26":
                                    {

                                        try
                                        {
                                            // int.Parse rejects text such as "2.0" or an empty
                                            // string. The exception is logged at Info level below,
                                            // and the increment does not run, so Importance keeps
                                            // its earlier value.
                                            m_oTaskItem.Importance = int.Parse(values1[0].ToString());
                                            // The stored importance is the raw value plus one. For
                                            // example, a raw 0 is stored as 1 and a raw 2 as 3.
                                            m_oTaskItem.Importance++;
                                        }
                                        catch (Exception iltExp)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(iltExp.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(iltExp.StackTrace.ToString());
                                        }
                                        break;
                                    }

                                // These three category columns overwrite one another, so the one
                                // enumerated last wins.
                                case "MS80db": //property name MSDB
                                    {
                                        m_oTaskItem.Categories = values1[0].ToString();
                                        break;
                                    }
                                case "MS8008":
                                    {
                                        m_oTaskItem.Categories = values1[0].ToString();
                                        break;
                                    }
                                case "MS8025":
                                    {
                                        m_oTaskItem.Categories = values1[0].ToString();
                                        break;
                                    }
                                // MS813a and MS800c both write Companies, so the one enumerated
                                // last wins.
                                case "MS813a":
                                    {
                                        m_oTaskItem.Companies = values1[0].ToString();
                                        break;
                                    }
                                case "MS800c":
                                    {
                                        m_oTaskItem.Companies = values1[0].ToString();
                                        break;
                                    }

                                // S8122 and S8037 both write Owner. With any page size other than
                                // 4096, S801b writes it too, and the last of these to be
                                // enumerated wins.
                                case "S8122":
                                    {
                                        m_oTaskItem.Owner = values1[0].ToString();
                                        break;
                                    }
                                case "S8037":
                                    {
                                        m_oTaskItem.Owner = values1[0].ToString();
                                        break;
                                    }

                                case "N67b4":
                                    {
                                        try
                                        {

                                            // The three strings start as null. Any of them that
                                            // GetRecepients does not assign is stored on the item
                                            // as null.
                                            string strTo = null, strCC = null, strBCC = null;
                                            // For example, "0000AB" starts with "0000" and is
                                            // skipped, while "AB0000" is passed on to the
                                            // recipient parser.
                                            string strReceipents = values1[0].ToString();
                                            // Recipient text that is empty or starts with "0000"
                                            // is skipped, and To, CC and BCC stay unset.
                                            if (!strReceipents.StartsWith("0000") && strReceipents != "")
                                            {
                                                // The recipient text is split into To, CC and BCC
                                                // strings, which are returned through the ref
                                                // arguments.
                                                EdbRecipient.GetRecepients(strReceipents, ref strTo, ref strCC, ref strBCC, m_appVariables);
                                                // These are the TaskItem's string recipient fields.
                                                // The wrapper's EdbRecipient arrays for To, CC and
                                                // BCC are not changed here.
                                                m_oTaskItem.To = strTo;
                                                m_oTaskItem.CC = strCC;
                                                m_oTaskItem.BCC = strBCC;
                                            }
                                        }
                                        catch (Exception trExp)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(trExp.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(trExp.StackTrace.ToString());
                                        }


                                        break;
                                    }
                                case "N8136":
                                    {
                                        try
                                        {
                                            // This recurrence column is used only when the
                                            // database page size is 4096. Files with 8192-byte
                                            // pages take recurrence from the N8017, N8172, N815b
                                            // and N81ae columns instead.
                                            if (m_appVariables.m_intPageSize == 4096)
                                            {
                                                // The text is kept as it arrives. This column gets
                                                // no Base64 or hex conversion, unlike the recurrence
                                                // property in the 2016 blob parser.
                                                string strRecurrence = values1[0].ToString();
                                                // An empty recurrence value leaves any earlier one
                                                // in place.
                                                if (!string.IsNullOrEmpty(strRecurrence))
                                                {
                                                    Recurrence = strRecurrence;
                                                    m_oTaskItem.RecurrenceState = Recurrence;
                                                }
                                            }
                                        }
                                        catch (Exception rErr)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(rErr.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(rErr.StackTrace.ToString());
                                        }

                                        break;
                                    }
                                // Same rule as N8136: this column is used only with 4096-byte
                                // pages, and an empty value is ignored.
                                case "N818d":
                                    {
                                        try
                                        {
                                            if (m_appVariables.m_intPageSize == 4096)
                                            {
                                                string strRecurrence = values1[0].ToString();
                                                if (!string.IsNullOrEmpty(strRecurrence))
                                                {
                                                    Recurrence = strRecurrence;
                                                    m_oTaskItem.RecurrenceState = Recurrence;
                                                }
                                            }
                                        }
                                        catch (Exception rErr)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(rErr.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(rErr.StackTrace.ToString());
                                        }

                                        break;

                                    }
                                // Third recurrence column for 4096-byte pages. If N8136, N818d and
                                // N818b all hold text, the one enumerated last is kept.
                                case "N818b":
                                    {
                                        try
                                        {
                                            if (m_appVariables.m_intPageSize == 4096)
                                            {
                                                string strRecurrence = values1[0].ToString();
                                                if (!string.IsNullOrEmpty(strRecurrence))
                                                {
                                                    Recurrence = strRecurrence;
                                                    m_oTaskItem.RecurrenceState = Recurrence;
                                                }
                                            }
                                        }
                                        catch (Exception rErr)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(rErr.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(rErr.StackTrace.ToString());
                                        }

                                        break;
                                    }
                                // First of the four recurrence columns used only with 8192-byte
                                // pages. A page size of 32768, or any value other than 4096 and
                                // 8192, passes neither test, so this method takes no recurrence at
                                // all for such files.
                                case "N8017":
                                    {
                                        try
                                        {
                                            if (m_appVariables.m_intPageSize == 8192)
                                            {
                                                string strRecurrence = values1[0].ToString();
                                                if (!string.IsNullOrEmpty(strRecurrence))
                                                {
                                                    Recurrence = strRecurrence;
                                                    m_oTaskItem.RecurrenceState = Recurrence;
                                                }
                                            }
                                        }
                                        catch (Exception rErr)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(rErr.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(rErr.StackTrace.ToString());
                                        }

                                        break;
                                    }
                                // Same 8192-only rule as N8017, and an empty value is ignored in
                                // the same way.
                                case "N8172":
                                    {
                                        try
                                        {
                                            if (m_appVariables.m_intPageSize == 8192)
                                            {
                                                string strRecurrence = values1[0].ToString();
                                                if (!string.IsNullOrEmpty(strRecurrence))
                                                {
                                                    Recurrence = strRecurrence;
                                                    m_oTaskItem.RecurrenceState = Recurrence;
                                                }
                                            }
                                        }
                                        catch (Exception rErr)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(rErr.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(rErr.StackTrace.ToString());
                                        }

                                        break;
                                    }
                                // Same 8192-only rule as N8017. A non-empty value here replaces
                                // one taken from an earlier recurrence column.
                                case "N815b":
                                    {
                                        try
                                        {
                                            if (m_appVariables.m_intPageSize == 8192)
                                            {
                                                string strRecurrence = values1[0].ToString();
                                                if (!string.IsNullOrEmpty(strRecurrence))
                                                {
                                                    Recurrence = strRecurrence;
                                                    m_oTaskItem.RecurrenceState = Recurrence;
                                                }
                                            }
                                        }
                                        catch (Exception rErr)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(rErr.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(rErr.StackTrace.ToString());
                                        }

                                        break;
                                    }
                                // Last of the 8192-only recurrence columns. Like the others, it
                                // overwrites an earlier non-empty value when it is enumerated
                                // later.
                                case "N81ae":
                                    {
                                        try
                                        {
                                            if (m_appVariables.m_intPageSize == 8192)
                                            {
                                                string strRecurrence = values1[0].ToString();
                                                if (!string.IsNullOrEmpty(strRecurrence))
                                                {
                                                    Recurrence = strRecurrence;
                                                    m_oTaskItem.RecurrenceState = Recurrence;
                                                }
                                            }
                                        }
                                        catch (Exception rErr)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(rErr.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(rErr.StackTrace.ToString());
                                        }

                                        break;
                                    }
                                case "S801b":
                                    {
                                        // The same column means different things depending on page
                                        // size. With any page size other than 4096 it is read as
                                        // the owner.
                                        if (m_appVariables.m_intPageSize != 4096)
                                            m_oTaskItem.Owner = values1[0].ToString();
                                        else
                                            m_oTaskItem.BillingInformation = BillingInformation;
                                        break;
                                    }
                                case "S800b":
                                    {
                                        m_oTaskItem.BillingInformation = BillingInformation;
                                        break;
                                    }
                                // FlagRequest is copied as plain text, with no page-size test and
                                // no decoding.
                                case "S802a":
                                    {
                                        m_oTaskItem.FlagRequest = values1[0].ToString();
                                        break;
                                    }
                                case "S814a":
                                    {
                                        // The wrapper property is set first, so the S816e column
                                        // copies this value when it is enumerated later.
                                        Mileage = values1[0].ToString();
                                        m_oTaskItem.Mileage = Mileage;
                                        break;
                                    }
                                case "S816e":
                                    {
                                        m_oTaskItem.Mileage = Mileage;
                                        break;
                                    }
                                case "S42":
                                    {
                                        strFrom = values1[0].ToString();
                                        // In demo-reader mode the decorated sender is not stored
                                        // on the TaskItem, so SenderEmailAddress stays unset.
                                        if (m_appVariables.isReaderDemo)
                                            strFrom = m_appVariables.m_objHelper.AddStringsForDemoReader(strFrom);
                                        else
                                            m_oTaskItem.SenderEmailAddress = strFrom;
                                        // strFrom is cleared after use, so the listing row's
                                        // "From" column is always null on this path.
                                        strFrom = null;
                                        break;
                                    }
                                // Se1d and S70 both write Subject, and only S70 adds the
                                // demo-reader decoration. In demo mode, whether the stored subject
                                // is decorated depends on which of the two is enumerated last.
                                case "Se1d":
                                    {
                                        m_oTaskItem.Subject = values1[0].ToString();
                                        break;
                                    }
                                case "S70":
                                    {
                                        if (m_appVariables.isReaderDemo)
                                            m_oTaskItem.Subject = m_appVariables.m_objHelper.AddStringsForDemoReader(values1[0].ToString());
                                        else
                                            m_oTaskItem.Subject = values1[0].ToString();
                                        break;
                                    }
                                // Q6748 is the only column in this method that sets strFolderId. A
                                // row without it leaves the folder key from an earlier call on
                                // this instance, or null on a new instance.
                                case "Q6748":
                                    {
                                        strFolderId = values1[0].ToString();
                                        break;
                                    }
                                // N67b0 supplies the listing row's Id through strTaskId.
                                case "N67b0":
                                    {
                                        strTaskId = values1[0].ToString();
                                        break;
                                    }
                                case "Be1b":
                                    {
                                        // "true" in any case counts as having attachments. Any
                                        // other value, such as "1", gives false.
                                        if (values1[0].ToString().ToLower().Equals("true"))
                                            boolHasAttachment = true;
                                        else
                                            boolHasAttachment = false; break;
                                    }
                                case "N1013":
                                    {
                                        // Any failure while converting or decoding the body is
                                        // logged at Info level. Body and strBody then keep their
                                        // earlier values.
                                        try
                                        {
                                            // The value may come as raw bytes or as hex text. The
                                            // type is matched by its name, and anything else is
                                            // treated as hex.
                                            if (values1[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                            { bytArrMessageBody = (byte[])values1[0]; }
                                            else
                                            {
                                                // A value that is not a byte array is taken to be
                                                // hex text and is turned into bytes by the helper.
                                                string strHexaEncodedBody = values1[0].ToString();

                                                //Convert to byte array
                                                bytArrMessageBody = m_appVariables.m_objHelper.HexStringToByteArray(strHexaEncodedBody);
                                            }

                                            //Encoding 
                                            Encoding encUnicode = m_appVariables.m_objHelper.IsUnicode(ref m_btMessageBody) ? (Encoding)new UnicodeEncoding() : Encoding.Default;
                                            // The body is decoded as UTF-16 when the helper detects
                                            // Unicode, and otherwise with the system code page.
                                            // This strBody also decides whether the RTF fallback
                                            // below runs.
                                            strBody = encUnicode.GetString(bytArrMessageBody);
                                            // The same bytes are decoded a second time for Body,
                                            // so Body and strBody end up with equal text.
                                            m_oTaskItem.Body = encUnicode.GetString(bytArrMessageBody);
                                        }
                                        catch (Exception bodyExp)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(bodyExp.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(bodyExp.StackTrace.ToString());
                                        }

                                        break;
                                    }
                                case "S1000":
                                    {

                                        // S1000 may hold either a blob or plain text. A null blob
                                        // leaves strBody as it was, and that value is still copied
                                        // to Body.
                                        if (values1[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                        // it can be blob in case of S1000
                                        {

                                            // The type check above ensures this cast succeeds.
                                            byte[] bytarrBody = (byte[])values1[0];
                                            //Encoding 
                                            if (bytarrBody != null)
                                            {
                                                // ASCIIEncoding decodes every byte above 0x7F as
                                                // '?', so only plain ASCII text comes through this
                                                // path unchanged.
                                                ASCIIEncoding encUnicode = new ASCIIEncoding();
                                                strBody = encUnicode.GetString(bytarrBody);
                                            }
                                        }
                                        else
                                            strBody = values1[0].ToString();
                                        m_oTaskItem.Body = strBody;

                                        break;
                                    }
                                case "T39":
                                    {
                                        try
                                        {
                                            // Convert.ToInt64 needs decimal text. FromFileTime
                                            // treats the number as UTC ticks counted from 1601 and
                                            // returns local time. A negative number throws and is
                                            // logged in the catch below.
                                            Int64 fTime = System.Convert.ToInt64(values1[0].ToString());
                                            m_oTaskItem.SentOn = DateTime.FromFileTime(fTime);
                                        }
                                        catch (Exception sExp)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(sExp.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(sExp.StackTrace.ToString());
                                        }
                                        break;
                                    }
                                case "S1a":
                                    {

                                        strType = values1[0].ToString();
                                        // MessageClass and the listing's Type column both take
                                        // this column's text.
                                        m_oTaskItem.MessageClass = strType;
                                        break;
                                    }

                                // This column is used for any page size other than 8192.
                                case "S808b": //4096
                                    {
                                        if (m_appVariables.m_intPageSize != 8192)
                                        {

                                            // The wrapper is set first and then copied to the
                                            // item, so later columns that read the wrapper see
                                            // this value.
                                            BillingInformation = values1[0].ToString();
                                            m_oTaskItem.BillingInformation = BillingInformation;
                                        }
                                        break;
                                    }
                                case "T811e": //4096
                                    {
                                        // The start date is read only when the page size is not
                                        // 8192. With 8192-byte pages, T8144 supplies it.
                                        if (m_appVariables.m_intPageSize != 8192)
                                        {
                                            try
                                            {
                                                string strsDate = values1[0].ToString();
                                                if (strsDate != null && strsDate != "")
                                                {
                                                    // The column holds FILETIME ticks as decimal text.
                                                    // Empty text is skipped. A value out of range
                                                    // throws, is logged, and leaves StartDate unchanged.
                                                    m_oTaskItem.StartDate = DateTime.FromFileTime(long.Parse(strsDate));
                                                }
                                            }
                                            catch (Exception SExcp)
                                            {
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(SExcp.Message);
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(SExcp.StackTrace.ToString());
                                            }
                                        }
                                        break;
                                    }
                                case "T8144": //8192
                                    {
                                        try
                                        {
                                            string strsDate = values1[0].ToString();
                                            if (strsDate != null && strsDate != "")
                                            {
                                                // T8144 has no page-size test, unlike T811e. With
                                                // 8192-byte pages it is the only one of the two that
                                                // applies.
                                                m_oTaskItem.StartDate = DateTime.FromFileTime(long.Parse(strsDate));
                                            }
                                        }
                                        catch (Exception SExcp)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(SExcp.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(SExcp.StackTrace.ToString());
                                        }
                                        break;
                                    }

                                case "T81cd":
                                    {
                                        try
                                        {
                                            string strsDate = values1[0].ToString();
                                            if (strsDate != null && strsDate != "")
                                            {
                                                // T81cd also has no page-size test. Among the
                                                // start-date columns that apply, the one enumerated
                                                // last wins.
                                                m_oTaskItem.StartDate = DateTime.FromFileTime(long.Parse(strsDate));
                                            }
                                        }
                                        catch (Exception SExcp)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(SExcp.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(SExcp.StackTrace.ToString());
                                        }
                                        break;
                                    }
                                case "T811f"://4096
                                    {
                                        // The due date is read only when the page size is not
                                        // 8192. With 8192-byte pages, T8145 supplies it.
                                        if (m_appVariables.m_intPageSize != 8192)
                                        {
                                            try
                                            {
                                                string strDate = values1[0].ToString();
                                                if ((strDate != null) && (strDate != ""))
                                                {
                                                    // The value is decimal FILETIME text. A value out of
                                                    // range throws, is logged, and leaves DueDate
                                                    // unchanged.
                                                    m_oTaskItem.DueDate = DateTime.FromFileTime(long.Parse(strDate));
                                                    strDate = null;
                                                }
                                            }
                                            catch (Exception dExp)
                                            {
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(dExp.Message);
                                                EdbEngine.ObjectHolder.m_objLogFile.Info(dExp.StackTrace.ToString());
                                            }
                                        }
                                        break;

                                    }
                                case "T8145": //8192
                                    {
                                        try
                                        {
                                            string strDate = values1[0].ToString();
                                            if ((strDate != null) && (strDate != ""))
                                            {
                                                // T8145 applies with any page size, unlike T811f.
                                                m_oTaskItem.DueDate = DateTime.FromFileTime(long.Parse(strDate));
                                                strDate = null;
                                            }
                                        }
                                        catch (Exception dExp)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(dExp.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(dExp.StackTrace.ToString());
                                        }

                                        break;
                                    }
                                case "T81cc":
                                    {
                                        try
                                        {
                                            string strDate = values1[0].ToString();
                                            if ((strDate != null) && (strDate != ""))
                                            {
                                                // T81cc also applies with any page size. The
                                                // due-date column enumerated last wins.
                                                m_oTaskItem.DueDate = DateTime.FromFileTime(long.Parse(strDate));
                                                strDate = null;
                                            }
                                        }
                                        catch (Exception dExp)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(dExp.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(dExp.StackTrace.ToString());
                                        }

                                        break;
                                    }

                                case "N67b3":
                                    {
                                        ArrayList values = null;
                                        string strAttachment = null;
                                        string[] strAttachArray = null;
                                        // Failures anywhere in the attachment handling are
                                        // swallowed without logging. Attachments added before the
                                        // failure stay on the item.
                                        try
                                        {
                                            // The list is read again by key, but it is the same
                                            // list as values1.
                                            values = p_dictColVal[sColumnName];
                                            // This test always passes here, because the same check
                                            // on values1 already guarded entry to the switch.
                                            if (values[0] != null)
                                            {
                                                // The first value is the encoded list of attachment
                                                // ids that GetAttachmentIds splits up.
                                                strAttachment = values[0].ToString();
                                                strAttachArray = null;

                                                // The attachment-id string is split into individual
                                                // ids. If this returns false or null, any earlier
                                                // attachment lists are left untouched.
                                                if (EdbAttachment.GetAttachmentIds(strAttachment, out strAttachArray))
                                                {
                                                    if (strAttachArray != null)
                                                    {
                                                        // Both lists are recreated here, so an earlier
                                                        // attachments column in the same row is discarded.
                                                        m_oTaskItem.Attachments = new ArrayList();
                                                        m_attachOffsetList = new ArrayList();

                                                        for (int intCnt = 0; intCnt < strAttachArray.Length; intCnt++)
                                                        {
                                                            Attachment objAttachment = null;

                                                            // Each id is looked up with the table name the
                                                            // caller passed in. The result comes back through
                                                            // objAttachment, and a null result is logged and
                                                            // skipped.
                                                            EdbAttachment.GetAttachment(strAttachArray[intCnt], false,p_strTableName,out objAttachment, m_appVariables);
                                                            if (objAttachment != null)
                                                            {
                                                                bool blnFlag = false;
                                                                // An attachment counts as empty only when it has no
                                                                // data, no name, no extension, zero size and is not
                                                                // embedded. Empty attachments are dropped from both
                                                                // lists.
                                                                if (((objAttachment.AsArray == null)
                                                                    && (string.IsNullOrEmpty(objAttachment.FileName)) && (string.IsNullOrEmpty(objAttachment.Extension))
                                                                    && (objAttachment.FileSize == 0)
                                                                    && (objAttachment.IsEmbeded == false)))
                                                                    blnFlag = true;

                                                                if (blnFlag == false)
                                                                {
                                                                    // Only the last part of the ID is filled in, with
                                                                    // the attachment's own id. The other parts are
                                                                    // blank.
                                                                    objAttachment.Attachment_ID = new AttachmentID("", "", "", "", strAttachArray[intCnt]);
                                                                    // Each kept attachment is added to both Attachments
                                                                    // and m_attachOffsetList in the same step, so index
                                                                    // i in one list matches index i in the other.
                                                                    m_oTaskItem.Attachments.Add(objAttachment);

                                                                    //Preparing AttachmentOffset 
                                                                    EdbEngine.AttachmentOffset objAO =
                                                                        new EdbEngine.AttachmentOffset(p_strTableName, strAttachArray[intCnt], m_messageID,objAttachment.FileName);
                                                                    m_attachOffsetList.Add(objAO);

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
                                        break;
                                    }

                                // Column names that are not listed above are ignored without any
                                // log entry.
                                default:
                                    break;
                            }
                        }
                    }
                    catch (Exception fieldExp)
                    {
                        // A failure in one column is logged at Error level, and the loop continues
                        // with the next column.
                        EdbEngine.ObjectHolder.m_objLogFile.Error(fieldExp.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(fieldExp.StackTrace);
                    }
                }

                // This runs after the loop, so both body columns have already been seen whatever
                // order they came in. The RTF column is used only when neither of them gave any
                // text.
                if ((strBody == null) || (strBody == ""))
                {
                    ArrayList rtfValues = null;
                    if (p_dictColVal.ContainsKey("N1009"))//OST2010BOTS
                    {
                        rtfValues = p_dictColVal["N1009"];
                        // The fallback runs only when the N1009 key exists and its first value is
                        // not null. An empty list throws here, outside the inner try, and the
                        // outer catch then fails the whole row.
                        if (rtfValues[0] != null)
                        {
                            try
                            {
                                byte[] bytArr = null;
                                // Same bytes-or-hex rule as the N1013 body column: byte arrays are
                                // used as they are, and anything else is decoded as hex.
                                if (rtfValues[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                {
                                    bytArr = (byte[])rtfValues[0];
                                }
                                else
                                    bytArr = m_appVariables.m_objHelper.HexStringToByteArray(rtfValues[0].ToString());

                                string decompRTF;
                                // The compressed RTF is unpacked with the older decoder. If
                                // decoding fails, RTFBody stays unset.
                                if(m_appVariables.m_objHelper.lzfuDecoder(bytArr, out decompRTF))
                                {
                                    // RTFBody receives the decompressed text only when lzfuDecoder
                                    // reports success.
                                    m_oTaskItem.RTFBody = decompRTF;
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }

                // True means the row was processed. Individual columns may still have failed and
                // been logged.
                blnRetVal = true;
            }
            catch (Exception excp)
            {
                // Errors outside the per-column handling are logged at Error level, and the method
                // returns false.
                EdbEngine.ObjectHolder.m_objLogFile.Error(excp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(excp.StackTrace);
            }

            return blnRetVal;
        }


        /// <summary>
        /// Same mapping as SetMessageTableFields, but for the column names of a different storage
        /// layout. Recurrence is kept only on this wrapper here and is not copied to the TaskItem.
        /// </summary>
        internal bool SetMessageTableFields_2010(ref Dictionary<string, ArrayList> p_dictColVal, ref string p_strTableName)
        {
            // Same result rule as SetMessageTableFields: the method returns false only when
            // something escapes the per-column handling.
            bool blnRetVal = false;
            
            try
            {
                // Each call replaces the previous TaskItem, so using this instance for another row
                // drops the earlier item.
                m_oTaskItem = new TaskItem();
                m_oTaskItem.m_objIPMClassType = IPMClassType.Task;


                foreach (string sColumnName in p_dictColVal.Keys)
                {
                    ArrayList values1 = p_dictColVal[sColumnName];
                    try
                    {
                        if ((values1 != null) && (values1[0] != null))
                        {
                            switch (sColumnName)
                            {

                                // In this layout Se1d is the subject column, and it is the one
                                // that gets the demo-reader decoration.
                                case "Se1d":
                                    {
                                        if (m_appVariables.isReaderDemo)
                                            m_oTaskItem.Subject = m_appVariables.m_objHelper.AddStringsForDemoReader(values1[0].ToString());
                                        else
                                            m_oTaskItem.Subject = values1[0].ToString();
                                        break;
                                    }
                                case "Be1b":
                                    {
                                        if (values1[0].ToString().ToLower().Equals("true"))
                                            boolHasAttachment = true;
                                        else
                                            boolHasAttachment = false; break;
                                    }
                                // D808d, D80cd, D8147, D8121 and D8098 all use the
                                // fraction-to-percent rule, with a reset to 0 outside 0 to 100.
                                // For example, "0.4" gives 40. The one enumerated last wins.
                                case "D808d":
                                    {
                                        try
                                        {
                                            string strPercentCmplt = values1[0].ToString();
                                            m_oTaskItem.PercentComplete = (int)(float.Parse(strPercentCmplt) * 100);
                                            if (m_oTaskItem.PercentComplete < 0 || m_oTaskItem.PercentComplete > 100)
                                            {
                                                m_oTaskItem.PercentComplete = 0;
                                            }
                                        }
                                        catch
                                        {
                                        }
                                        break;
                                    }
                                case "D80cd":
                                    {
                                        try
                                        {
                                            string strPercentCmplt = values1[0].ToString();
                                            m_oTaskItem.PercentComplete = (int)(float.Parse(strPercentCmplt) * 100);
                                            if (m_oTaskItem.PercentComplete < 0 || m_oTaskItem.PercentComplete > 100)
                                            {
                                                m_oTaskItem.PercentComplete = 0;
                                            }
                                        }
                                        catch
                                        {
                                        }
                                        break;
                                    }
                                case "D8147":
                                    {
                                        try
                                        {
                                            string strPercentCmplt = values1[0].ToString();
                                            m_oTaskItem.PercentComplete = (int)(float.Parse(strPercentCmplt) * 100);
                                            if (m_oTaskItem.PercentComplete < 0 || m_oTaskItem.PercentComplete > 100)
                                            {
                                                m_oTaskItem.PercentComplete = 0;
                                            }
                                        }
                                        catch
                                        {
                                        }
                                        break;
                                    }
                                case "D8121":
                                    {
                                        try
                                        {
                                            string strPercentCmplt = values1[0].ToString();
                                            m_oTaskItem.PercentComplete = (int)(float.Parse(strPercentCmplt) * 100);
                                            if (m_oTaskItem.PercentComplete < 0 || m_oTaskItem.PercentComplete > 100)
                                            {
                                                m_oTaskItem.PercentComplete = 0;
                                            }
                                        }
                                        catch
                                        {
                                        }
                                        break;
                                    }
                                case "D8098":
                                    {
                                        try
                                        {
                                            string strPercentCmplt = values1[0].ToString();
                                            m_oTaskItem.PercentComplete = (int)(float.Parse(strPercentCmplt) * 100);
                                            if (m_oTaskItem.PercentComplete < 0 || m_oTaskItem.PercentComplete > 100)
                                            {
                                                m_oTaskItem.PercentComplete = 0;
                                            }
                                        }
                                        catch
                                        {
                                        }
                                        break;
                                    }
                                // L808b, L8076, L80cb and L8084 share the 0 to 4 status mapping.
                                // Bad text fails in int.Parse, outside the inner try, and is
                                // logged by the per-column catch.
                                case "L808b":
                                    {
                                        TaskStatus = int.Parse(values1[0].ToString());
                                        try
                                        {
                                            switch (TaskStatus)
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
                                                    m_oTaskItem.Status = Status.Waiting;
                                                    break;
                                                case 4:
                                                    m_oTaskItem.Status = Status.Deferred;
                                                    break;
                                            }
                                        }
                                        catch (Exception)
                                        {
                                        }
                                        break;
                                    }
                                case "L8076":
                                    {
                                        TaskStatus = int.Parse(values1[0].ToString());
                                        try
                                        {
                                            switch (TaskStatus)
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
                                                    m_oTaskItem.Status = Status.Waiting;
                                                    break;
                                                case 4:
                                                    m_oTaskItem.Status = Status.Deferred;
                                                    break;
                                            }
                                        }
                                        catch (Exception)
                                        {
                                        }
                                        break;
                                    }
                                case "L80cb":
                                    {
                                        TaskStatus = int.Parse(values1[0].ToString());
                                        try
                                        {
                                            switch (TaskStatus)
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
                                                    m_oTaskItem.Status = Status.Waiting;
                                                    break;
                                                case 4:
                                                    m_oTaskItem.Status = Status.Deferred;
                                                    break;
                                            }
                                        }
                                        catch (Exception)
                                        {
                                        }
                                        break;
                                    }

                                case "L8084":
                                    {
                                        TaskStatus = int.Parse(values1[0].ToString());
                                        try
                                        {
                                            switch (TaskStatus)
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
                                                    m_oTaskItem.Status = Status.Waiting;
                                                    break;
                                                case 4:
                                                    m_oTaskItem.Status = Status.Deferred;
                                                    break;
                                            }
                                        }
                                        catch (Exception)
                                        {
                                        }
                                        break;
                                    }
                                case "L26":
                                    {

                                        try
                                        {
                                            // Same plus-one rule as the L26 column in
                                            // SetMessageTableFields. For example, a raw 1 is
                                            // stored as 2.
                                            m_oTaskItem.Importance = int.Parse(values1[0].ToString());
                                            m_oTaskItem.Importance++;
                                        }
                                        catch (Exception iltExp)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(iltExp.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(iltExp.StackTrace.ToString());
                                        }
                                        break;
                                    }
                                case "MS8003":
                                    {
                                        // MS8003 and MS800e both write Categories, and the one
                                        // enumerated last wins.
                                        m_oTaskItem.Categories = values1[0].ToString();
                                        break;
                                    }
                                case "MS800e":
                                    {
                                        m_oTaskItem.Categories = values1[0].ToString();
                                        break;
                                    }
                                case "MS8007":
                                    {

                                        // MS8007 is the only company column in this layout.
                                        m_oTaskItem.Companies = values1[0].ToString();
                                        break;
                                    }
                                
                                case "N1013":
                                    {
                                        // The body bytes are kept in a local array here, so the
                                        // wrapper's bytArrMessageBody is not set on this path.
                                        string strHexaEncodedBody = null;
                                        byte[] bytArr = null;
                                        try
                                        {
                                            if (values1[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                            { bytArr = (byte[])values1[0]; }
                                            else
                                            {
                                                strHexaEncodedBody = values1[0].ToString();

                                                //Convert to byte array
                                                bytArr = m_appVariables.m_objHelper.HexStringToByteArray(strHexaEncodedBody);
                                            }

                                            //Encoding 
                                            Encoding encUnicode = m_appVariables.m_objHelper.IsUnicode(ref bytArr) ? (Encoding)new UnicodeEncoding() : Encoding.Default;
                                            // This column sets strBody, and strBody later decides
                                            // whether the RTF fallback runs.
                                            strBody = encUnicode.GetString(bytArr);
                                            m_oTaskItem.Body = encUnicode.GetString(bytArr);
                                        }
                                        catch (Exception bodyExp)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(bodyExp.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(bodyExp.StackTrace.ToString());
                                        }

                                        break;
                                    }
                                case "N67b0":
                                    {
                                        // N67b0 gives the listing row's Id, as in the other
                                        // plain-column layout.
                                        strTaskId = values1[0].ToString();
                                        break;
                                    }

                                case "N67b3":
                                    {
                                        ArrayList values = null;
                                        string strAttachment = null;
                                        string[] strAttachArray = null;
                                        try
                                        {
                                            // The key is spelled out here rather than taken from
                                            // sColumnName. Both refer to the same entry, so values
                                            // is the same list as values1.
                                            values = p_dictColVal["N67b3"];

                                            if (values[0] != null)
                                            {
                                                strAttachment = values[0].ToString();
                                                strAttachArray = null;

                                                if (EdbAttachment.GetAttachmentIds(strAttachment, out strAttachArray))
                                                {
                                                    if (strAttachArray != null)
                                                    {
                                                        m_oTaskItem.Attachments = new ArrayList();
                                                        // The array is sized to the number of ids, but
                                                        // nothing in this method fills it, so its slots stay
                                                        // null.
                                                        objTaskAttachment = new EdbAttachment[strAttachArray.Length];
                                                        m_attachOffsetList = new ArrayList();


                                                        for (int intCnt = 0; intCnt < strAttachArray.Length; intCnt++)
                                                        {
                                                            Attachment objAttachment = null;

                                                            // Attachments are looked up with the caller's table
                                                            // name, as in SetMessageTableFields. A null result
                                                            // is logged and skipped.
                                                            EdbAttachment.GetAttachment(strAttachArray[intCnt], false,p_strTableName,out objAttachment,m_appVariables);
                                                            if (objAttachment != null)
                                                            {
                                                                bool blnFlag = false;
                                                                if (((objAttachment.AsArray == null)
                                                                    && (string.IsNullOrEmpty(objAttachment.FileName)) && (string.IsNullOrEmpty(objAttachment.Extension))
                                                                    && (objAttachment.FileSize == 0)
                                                                    && (objAttachment.IsEmbeded == false)))
                                                                    blnFlag = true;

                                                                if (blnFlag == false)
                                                                {
                                                                    objAttachment.Attachment_ID = new AttachmentID("", "", "", "", strAttachArray[intCnt]);
                                                                    m_oTaskItem.Attachments.Add(objAttachment);

                                                                    //Preparing AttachmentOffset 
                                                                    EdbEngine.AttachmentOffset objAO =
                                                                        new EdbEngine.AttachmentOffset(p_strTableName, strAttachArray[intCnt], m_messageID, objAttachment.FileName);
                                                                    m_attachOffsetList.Add(objAO);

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
                                        break;
                                    }
                                case "N67b4":
                                    {

                                        try
                                        {

                                            string strTo = null, strCC = null, strBCC = null;
                                            string strReceipents = values1[0].ToString();
                                            if (!strReceipents.StartsWith("0000") && strReceipents != "")
                                            {
                                                // Same recipient handling as SetMessageTableFields:
                                                // text that is empty or starts with "0000" leaves
                                                // To, CC and BCC unset.
                                                EdbRecipient.GetRecepients(strReceipents, ref strTo, ref strCC, ref strBCC, m_appVariables);
                                                m_oTaskItem.To = strTo;
                                                m_oTaskItem.CC = strCC;
                                                m_oTaskItem.BCC = strBCC;
                                            }
                                        }
                                        catch (Exception trExp)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(trExp.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(trExp.StackTrace.ToString());
                                        }


                                        break;
                                    }
                                case "N809d":
                                    {
                                        try
                                        {
                                            // Recurrence is stored only on the wrapper property.
                                            // RecurrenceState on the TaskItem is not set on this
                                            // path.
                                            Recurrence = values1[0].ToString();
                                        }
                                        catch (Exception)
                                        {
                                        }
                                        break;
                                    }
                                case "N80c4":
                                    {
                                        try
                                        {
                                            // N80c4 stores its text even when it is empty, with no
                                            // page-size test. It overwrites an N809d value that
                                            // was enumerated earlier.
                                            Recurrence = values1[0].ToString();

                                        }
                                        catch (Exception)
                                        {
                                        }

                                        break;
                                    }
                                case "Q6748":
                                    {
                                        // Q6748 sets the folder key that AddItemToGlobalHash uses
                                        // later.
                                        strFolderId = values1[0].ToString();
                                        break;
                                    }
                                case "S1a":
                                    {

                                        // The message class and the listing's Type both come from
                                        // S1a in this layout too.
                                        strType = values1[0].ToString();
                                        m_oTaskItem.MessageClass = strType;
                                        break;
                                    }
                                case "S8006":
                                    {
                                        m_oTaskItem.BillingInformation = BillingInformation;
                                        break;

                                    }
                                case "S42":
                                    {
                                        // Unlike SetMessageTableFields, the sender is stored on
                                        // SenderEmailAddress in both modes, and is decorated in
                                        // demo mode. strFrom is not set on this path.
                                        if (m_appVariables.isReaderDemo)
                                            m_oTaskItem.SenderEmailAddress = m_appVariables.m_objHelper.AddStringsForDemoReader(values1[0].ToString());
                                        else
                                            m_oTaskItem.SenderEmailAddress = values1[0].ToString();
                                        break;
                                    }
                                case "S8016":
                                    {
                                        // S8016 and S801f both write Owner, and the one enumerated
                                        // last wins.
                                        m_oTaskItem.Owner = values1[0].ToString();
                                        break;
                                    }
                                case "S801f":
                                    {
                                        m_oTaskItem.Owner = values1[0].ToString();
                                        break;
                                    }
                                case "S8125":
                                    {
                                        // S8125 and S8196 each write Mileage from their own value,
                                        // so the wrapper's Mileage plays no part here.
                                        m_oTaskItem.Mileage = values1[0].ToString();
                                        break;
                                    }
                                case "S8196":
                                    {
                                        m_oTaskItem.Mileage = values1[0].ToString();
                                        break;
                                    }
                                case "S1000":
                                    {

                                        if (values1[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                        // it can be blob in case of S1000
                                        {
                                            byte[] bytarrBody = (byte[])values1[0];
                                            // On this path Body is set without also setting
                                            // strBody. Only the N1013 column keeps the RTF
                                            // fallback below from running.
                                            m_oTaskItem.Body = new ASCIIEncoding().GetString(bytarrBody);
                                        }
                                        else
                                            m_oTaskItem.Body = values1[0].ToString();



                                        break;
                                    }
                                case "T39":
                                    {
                                        try
                                        {
                                            // Same FILETIME conversion as in
                                            // SetMessageTableFields. A negative or non-numeric
                                            // value is logged, and SentOn is left unchanged.
                                            Int64 fTime = System.Convert.ToInt64(values1[0].ToString());
                                            m_oTaskItem.SentOn = DateTime.FromFileTime(fTime);
                                        }
                                        catch (Exception sExp)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(sExp.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(sExp.StackTrace.ToString());
                                        }
                                        break;
                                    }
                                case "T8081":
                                    {
                                        try
                                        {
                                            string strsDate = values1[0].ToString();
                                            if (strsDate != null && strsDate != "")
                                            {
                                                // T8081, T80aa and T8088 set StartDate with any page
                                                // size. T8093 joins them only with 32768-byte pages.
                                                // The last one enumerated wins.
                                                m_oTaskItem.StartDate = DateTime.FromFileTime(long.Parse(strsDate));
                                                strsDate = null;
                                            }
                                        }
                                        catch (Exception SExcp)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(SExcp.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(SExcp.StackTrace.ToString());
                                        }
                                        break;
                                    }
                                case "T8082":
                                    {
                                        try
                                        {
                                            string strDate = values1[0].ToString();
                                            if ((strDate != null) && (strDate != ""))
                                            {
                                                // T8082, T80a9 and T8087 set DueDate with any page
                                                // size. T8094 joins them only with 32768-byte pages.
                                                m_oTaskItem.DueDate = DateTime.FromFileTime(long.Parse(strDate));
                                                strDate = null;
                                            }
                                        }
                                        catch (Exception dExp)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(dExp.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(dExp.StackTrace.ToString());
                                        }

                                        break;
                                    }

                                case "T80aa":
                                    {
                                        try
                                        {
                                            string strsDate = values1[0].ToString();
                                            if (strsDate != null && strsDate != "")
                                            {
                                                m_oTaskItem.StartDate = DateTime.FromFileTime(long.Parse(strsDate));
                                                strsDate = null;
                                            }
                                        }
                                        catch (Exception SExcp)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(SExcp.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(SExcp.StackTrace.ToString());
                                        }
                                        break;
                                    }

                                case "T80a9":
                                    {
                                        try
                                        {
                                            string strDate = values1[0].ToString();
                                            if ((strDate != null) && (strDate != ""))
                                            {
                                                m_oTaskItem.DueDate = DateTime.FromFileTime(long.Parse(strDate));
                                                strDate = null;
                                            }
                                        }
                                        catch (Exception dExp)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(dExp.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(dExp.StackTrace.ToString());
                                        }

                                        break;
                                    }
                                case "T8087":
                                    {
                                        try
                                        {
                                            string strDate = values1[0].ToString();
                                            if ((strDate != null) && (strDate != ""))
                                            {
                                                m_oTaskItem.DueDate = DateTime.FromFileTime(long.Parse(strDate));
                                                strDate = null;
                                            }
                                        }
                                        catch (Exception dExp)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(dExp.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(dExp.StackTrace.ToString());
                                        }

                                        break;
                                    }
                                case "T8088":
                                    {
                                        try
                                        {
                                            string strsDate = values1[0].ToString();
                                            if (strsDate != null && strsDate != "")
                                            {
                                                m_oTaskItem.StartDate = DateTime.FromFileTime(long.Parse(strsDate));
                                                strsDate = null;
                                            }
                                        }
                                        catch (Exception SExcp)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(SExcp.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(SExcp.StackTrace.ToString());
                                        }
                                        break;
                                    }
                                case "T8093":
                                    {
                                        try
                                        {
                                            // These two date columns are read only when the page
                                            // size is 32768.
                                            if (m_appVariables.m_intPageSize == 32768)
                                            {
                                                string strsDate = values1[0].ToString();
                                                if (strsDate != null && strsDate != "")
                                                {
                                                    m_oTaskItem.StartDate = DateTime.FromFileTime(long.Parse(strsDate));
                                                    strsDate = null;
                                                }
                                            }
                                        }
                                        catch (Exception SExcp)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(SExcp.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(SExcp.StackTrace.ToString());
                                        }
                                        break;
                                    }
                                case "T8094":
                                    {
                                        try
                                        {
                                            if (m_appVariables.m_intPageSize == 32768)
                                            {
                                                string strDate = values1[0].ToString();
                                                if ((strDate != null) && (strDate != ""))
                                                {
                                                    m_oTaskItem.DueDate = DateTime.FromFileTime(long.Parse(strDate));
                                                    strDate = null;
                                                }
                                            }
                                        }
                                        catch (Exception dExp)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(dExp.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(dExp.StackTrace.ToString());
                                        }
                                        break;
                                    }

                                default:
                                    break;
                            }
                        }
                    }
                    catch (Exception fieldExp)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(fieldExp.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(fieldExp.StackTrace);
                    }
                }

                if ((strBody == null) || (strBody == ""))
                {
                    ArrayList rtfValues = null;
                    if (p_dictColVal.ContainsKey("N1009"))//OST2010BOTS
                    {
                        rtfValues = p_dictColVal["N1009"];
                        // As in SetMessageTableFields, an empty N1009 list throws here, outside
                        // the inner try, and fails the row through the outer catch.
                        if (rtfValues[0] != null)
                        {
                            try
                            {
                                byte[] bytArr = null;
                                if (rtfValues[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                {
                                    bytArr = (byte[])rtfValues[0];
                                }
                                else
                                    bytArr = m_appVariables.m_objHelper.HexStringToByteArray(rtfValues[0].ToString());

                                string decompRTF;
                                // This layout uses the second decoder version for the compressed
                                // RTF.
                                if(m_appVariables.m_objHelper.LzfuDecoderVersion2(bytArr, out decompRTF))
                                {
                                    m_oTaskItem.RTFBody = decompRTF;
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }

                // Set to true only after the loop and the RTF fallback have both finished.
                blnRetVal = true;
            }
            catch (Exception excp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(excp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(excp.StackTrace);
            }

            return blnRetVal;
        }

        /// <summary>
        /// Parses one row where most properties are packed into binary blobs. The blobs are decoded
        /// first, and then the plain columns are applied over them. The body is decoded with the
        /// code page found in the blob.
        /// </summary>
        internal bool SetMessageTableFields_2013(ref Dictionary<string, ArrayList> p_dictColVal, ref string p_strTableName, string p_strMailBoxID)
        {
            // The method returns false unless every step up to the task id assignment finishes.
            bool blnRetVal = false;
            // tskID collects the message id and the folder id from their columns during the loop.
            TaskID tskID = new TaskID();
            FolderID fID = new FolderID();
            // The code page defaults to 1252 when the column is absent or does not parse.
            int iCodePage = 1252;
            // iPIDiCodePage is the code page used to decode body content. It starts from the
            // CodePage column, and a blob parser may replace it with the value it reports.
            int iPIDiCodePage = 1252;
            // The body type defaults to 3, and anything above 3 is clamped to 3. For example, 7
            // becomes 3.
            int iBodyType = 3;
            // btPropBlob is reused for each property blob in turn, and later for each body column.
            byte[] btPropBlob = null;


            try
            {
                m_oTaskItem = new TaskItem();
                m_oTaskItem.m_objIPMClassType = IPMClassType.Task;

                // Indexing throws if the "CodePage" or "BodyType" key is missing. The outer catch
                // then returns false and skips the whole row, so both keys must be present.
                ArrayList values = p_dictColVal["CodePage"];
                if (values != null)
                {
                    try
                    {
                        // A null first value makes ToString throw. That also lands in the catch
                        // and gives 1252.
                        iCodePage = System.Convert.ToInt32(values[0].ToString());
                    }
                    catch (Exception)
                    {
                        iCodePage = 1252;
                    }
                    // InternetCodepage is set before the blobs are parsed, because the blob
                    // parsers use it when decoding strings and report it back as their default.
                    m_oTaskItem.InternetCodepage = iCodePage;
                    iPIDiCodePage = iCodePage;
                }

                values = p_dictColVal["BodyType"];
                if (values != null)
                {

                    try
                    {
                        // For example, 2 stays 2 and 7 becomes 3. A negative number passes this
                        // test unchanged and later goes to content detection.
                        iBodyType = System.Convert.ToInt32(values[0].ToString());
                        if (iBodyType > 3)
                            iBodyType = 3;
                    }
                    catch (Exception)
                    {
                        iBodyType = 3;
                    }
                    // BodyFormat is set only when the BodyType list is not null. Otherwise it
                    // keeps the new TaskItem's own value.
                    m_oTaskItem.BodyFormat = iBodyType;
                }

                if (p_dictColVal.ContainsKey("PropertyBlob"))
                {
                    // Unlike CodePage and BodyType, the blob columns are optional, so ContainsKey
                    // is checked before each one is read.
                    values = p_dictColVal["PropertyBlob"];
                    if (values[0] != null)
                    {
                        // A byte array's ToString returns its type name, so this text comparison
                        // picks out raw blobs. Any other value is treated as hex text.
                        if (values[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                            btPropBlob = (byte[])values[0];
                        else
                            btPropBlob = m_appVariables.m_objHelper.HexStringToByteArray(values[0].ToString());
                    }

                    // Byte 5 of the blob header selects the parser: 0x4 means the 2016 layout,
                    // anything else the 2013 layout. A blob shorter than 6 bytes throws here and
                    // fails the whole row.
                    if (btPropBlob != null && btPropBlob[5] == 0x4)//0x010B
                        SetProperties_2016(btPropBlob, p_strMailBoxID, out iPIDiCodePage);
                    else if (btPropBlob != null)
                        SetProperties_2013(btPropBlob, p_strMailBoxID, out iPIDiCodePage);
                }
                // If this column's value is null, btPropBlob still holds the previous blob, and
                // that blob is parsed a second time.
                if (p_dictColVal.ContainsKey("OffPagePropertyBlob"))
                {
                    values = p_dictColVal["OffPagePropertyBlob"];
                    if (values[0] != null)
                    {
                        if (values[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                            btPropBlob = (byte[])values[0];
                        else
                            btPropBlob = m_appVariables.m_objHelper.HexStringToByteArray(values[0].ToString());
                    }
                    // The code page from the off-page blob goes into a throwaway variable, so it
                    // never changes the one used to decode the body.
                    int intiCodepage = 0;
                    if (btPropBlob != null && btPropBlob[5] == 0x4)
                        SetProperties_2016(btPropBlob, p_strMailBoxID, out intiCodepage);
                    else if (btPropBlob != null)
                        SetProperties_2013(btPropBlob, p_strMailBoxID, out intiCodepage);
                }
                // The delta blob is parsed last, so its properties overwrite those from the main
                // blob. Its code page also replaces the main one for body decoding.
                if (p_dictColVal.ContainsKey("PropertyBlobDelta"))
                {
                    values = p_dictColVal["PropertyBlobDelta"];
                    if (values[0] != null)
                    {
                        if (values[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                            btPropBlob = (byte[])values[0];
                        else
                            btPropBlob = m_appVariables.m_objHelper.HexStringToByteArray(values[0].ToString());
                    }

                    // Both parsers report a code page back through iPIDiCodePage. If the delta
                    // blob has no code page property, the item's current code page is returned,
                    // and that may already be the main blob's value.
                    if (btPropBlob != null && btPropBlob[5] == 0x4)//0x010B
                        SetProperties_2016(btPropBlob, p_strMailBoxID, out iPIDiCodePage);
                    else if (btPropBlob != null)
                        SetProperties_2013(btPropBlob, p_strMailBoxID, out iPIDiCodePage);
                }
                // The plain columns are applied after the blobs, so a column that sets the same
                // field overrides the blob value.
                iBodyType = m_oTaskItem.BodyFormat;
                // The plain columns are matched by name. The MessageId, FolderId and body cases
                // depend on state that was set before this loop.
                foreach (string sColumnName in p_dictColVal.Keys)
                {

                    // A key may map to a null list. The filter below skips such entries, as well
                    // as empty lists.
                    ArrayList values1 = p_dictColVal[sColumnName];
                    try
                    {
                        // Values that are empty or are the text "NULL" (in any case) are skipped.
                        // Blob values are never overwritten with placeholders.
                        if ((values1 != null) && (values1.Count > 0) && (values1[0] != null) && (values1[0].ToString().ToUpper() != "NULL") && !string.IsNullOrEmpty(values1[0].ToString()))
                        {
                            switch (sColumnName)
                            {
                                case "DateSent":
                                    {
                                        // DateTime.Parse uses the current culture. Text that does
                                        // not parse throws to the per-column catch, and the field
                                        // is left unset.
                                        m_oTaskItem.SentOn = DateTime.Parse(values1[0].ToString());
                                        break;
                                    }
                                case "DateReceived":
                                    {
                                        // The blobs ran first and fill ReceivedTime only while it
                                        // is still MinValue, so this column's value replaces any
                                        // blob value.
                                        m_oTaskItem.ReceivedTime = DateTime.Parse(values1[0].ToString());
                                        break;
                                    }
                                case "IsRead":
                                    {
                                        // The column's meaning is inverted here. "true" in any
                                        // case gives UnRead false, and any other text gives UnRead
                                        // true.
                                        if (values1[0].ToString().ToLower().Equals("true"))
                                            m_oTaskItem.UnRead = false;
                                        else
                                            m_oTaskItem.UnRead = true;
                                        break;
                                    }
                                // MessageId must still pass the filter for empty and NULL text. A
                                // row whose MessageId cell is empty therefore leaves the task id
                                // unset, even though the cell's text is never used.
                                case "MessageId":
                                    {
                                        // The column's own value is ignored. The task id comes
                                        // from m_messageID, which must be set before this call.
                                        tskID.strTaskID = m_messageID;
                                        break;
                                    }
                                case "FolderId":
                                    {
                                        fID.m_strFolderID = values1[0].ToString();
                                        // The folder id object is attached to the task id here,
                                        // and the task id is stored on the item once the loop
                                        // ends.
                                        tskID.m_objFolderID = fID;
                                        break;
                                    }
                                case "HasAttachments":
                                    {
                                        // Same rule for "true" as Be1b. HasAttachments only feeds
                                        // the listing flag, not the attachment list.
                                        if (values1[0].ToString().ToLower().Equals("true"))
                                            boolHasAttachment = true;
                                        else
                                            boolHasAttachment = false;
                                        break;
                                    }
                                case "Size":
                                    {
                                        // A size that int.Parse rejects, or one beyond the int
                                        // range, is logged by the per-column catch, and Size stays
                                        // unset.
                                        m_oTaskItem.Size = int.Parse(values1[0].ToString());
                                        break;
                                    }
                                case "Importance":
                                    {
                                        try
                                        {
                                            // Importance is stored as read, with no plus one,
                                            // unlike the L26 columns of the other variants.
                                            m_oTaskItem.Importance = int.Parse(values1[0].ToString());
                                        }
                                        catch (Exception iltExp)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(iltExp.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(iltExp.StackTrace.ToString());
                                        }
                                        break;
                                    }
                                case "Sensitivity":
                                    {
                                        try
                                        {
                                            m_oTaskItem.Sensitivity = int.Parse(values1[0].ToString());
                                            // A sensitivity of 2 also marks the task private.
                                            // Other values leave Private as the blob set it.
                                            if (m_oTaskItem.Sensitivity == 2)
                                                m_oTaskItem.Private = true;
                                        }
                                        catch (Exception sensExp)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(sensExp.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(sensExp.StackTrace.ToString());
                                        }
                                        break;
                                    }
                                // Both columns are decoded the same way. Each one overwrites the
                                // body written by the other.
                                case "Content":
                                case "NativeBody":
                                    {
                                        // strBodyContent starts empty. If none of the decoders
                                        // produces text, the item still receives an empty body in
                                        // the chosen format.
                                        string strBodyContent = "";
                                        // The shared blob variable is reset so that a blob left
                                        // from the property parsing is never decoded as this body.
                                        btPropBlob = null;
                                        // This test always passes here, because the filter above
                                        // has already rejected null values.
                                        if (values1[0] != null)
                                        {
                                            if (values1[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                btPropBlob = (byte[])values1[0];
                                            else
                                                btPropBlob = m_appVariables.m_objHelper.HexStringToByteArray(values1[0].ToString());

                                            if (btPropBlob != null)
                                            {
                                                // The decoding order is: the LZFU version-2 format
                                                // first, then a blob starting with 0x18, and
                                                // otherwise raw text in the blob's code page.
                                                if (m_appVariables.m_objHelper.isLzfuDecoderVersion2Data(btPropBlob))
                                                    m_appVariables.m_objHelper.LzfuDecoderVersion2(btPropBlob, iPIDiCodePage, out strBodyContent);
                                                else if (btPropBlob[0] == 0x18)
                                                {
                                                    byte[] btDecompressed = null;
                                                    // DecompressWin2k3 returns its output through
                                                    // btDecompressed. A null output leaves the body
                                                    // empty.
                                                    m_appVariables.m_objHelper.DecompressWin2k3(ref btPropBlob, out btDecompressed);
                                                    if (btDecompressed != null)
                                                    {
                                                        try
                                                        {
                                                            // GetEncoding throws for a code page number it does
                                                            // not know, and the decompressed bytes then fall
                                                            // back to UTF-8.
                                                            strBodyContent = Encoding.GetEncoding(iPIDiCodePage).GetString(btDecompressed);
                                                        }
                                                        catch (Exception)
                                                        {
                                                            strBodyContent = Encoding.UTF8.GetString(btDecompressed);
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    try
                                                    {
                                                        // The code page is resolved before the Unicode
                                                        // check. An unknown code page therefore sends even
                                                        // Unicode content to the UTF-8 fallback.
                                                        Encoding encBody = Encoding.GetEncoding(iPIDiCodePage);
                                                        // The blob is decoded as UTF-16 when the helper
                                                        // detects Unicode, and otherwise with the code page
                                                        // taken from the property blob.
                                                        if (m_appVariables.m_objHelper.IsUnicode(ref btPropBlob))
                                                        {
                                                            // The parameterless UnicodeEncoding is little-endian
                                                            // UTF-16.
                                                            UnicodeEncoding encUnicode = new UnicodeEncoding();
                                                            strBodyContent = encUnicode.GetString(btPropBlob);
                                                        }
                                                        else
                                                            strBodyContent = encBody.GetString(btPropBlob);
                                                    }
                                                    catch (Exception)
                                                    {
                                                        // An unknown code page number makes GetEncoding
                                                        // throw, and the body then falls back to UTF-8.
                                                        strBodyContent = Encoding.UTF8.GetString(btPropBlob);
                                                    }
                                                }
                                            }
                                        }

                                        // After this switch BodyFormat is always 2 or 3. Plain
                                        // text is wrapped in pre tags and stored as HTML. Each
                                        // body is routed by the format held before the loop.
                                        switch (iBodyType)
                                        {
                                            case 1: //Plain Text format
                                                // For example, hello becomes <pre>hello</pre>, which
                                                // is stored as HTML with BodyFormat 2.
                                                strBodyContent = "<pre>" + strBodyContent + "</pre>";
                                                m_oTaskItem.HTMLBody = strBodyContent;
                                                m_oTaskItem.BodyFormat = 2;
                                                break;
                                            case 2:
                                                // Format 2 content is kept as RTF, and BodyFormat is
                                                // changed to 3.
                                                m_oTaskItem.RTFBody = strBodyContent;
                                                m_oTaskItem.BodyFormat = 3;
                                                break;
                                            // Format 3, the clamped maximum, also ends up here, so
                                            // a BodyType of 3 or more depends on content
                                            // detection.
                                            case 0:
                                            default:
                                                // Format 0 and unknown formats are detected by
                                                // content: text containing "{\rtf" in any case is
                                                // treated as RTF, and anything else as HTML.
                                                if (strBodyContent.ToUpper().Contains("{\\RTF"))
                                                {
                                                    m_oTaskItem.RTFBody = strBodyContent;
                                                    m_oTaskItem.BodyFormat = 3;
                                                }
                                                else
                                                {
                                                    m_oTaskItem.HTMLBody = strBodyContent;
                                                    m_oTaskItem.BodyFormat = 2;
                                                }
                                                break;
                                        }
                                        break;
                                    }
                                case "SubobjectsBlob":
                                    {
                                        ArrayList attachValues = null;
                                        string strAttachment = null;
                                        string[] strAttachArray = null;
                                        try
                                        {
                                            // The list is fetched again by its literal key. It is
                                            // the same list as values1.
                                            attachValues = p_dictColVal["SubobjectsBlob"];
                                            if (attachValues[0] != null)
                                            {
                                                strAttachment = string.Empty;
                                                // Blob ids are turned into a hex string, for example
                                                // { 0x01, 0xAB } becomes "01AB", because the id
                                                // parser works on hex text.
                                                if (attachValues[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                    strAttachment = BitConverter.ToString((byte[])attachValues[0]).Replace("-", "");
                                                else
                                                    strAttachment = attachValues[0].ToString();
                                                strAttachArray = null;

                                                // Only a non-null id array replaces the attachment
                                                // lists. Otherwise the lists stay as they were.
                                                EdbAttachment.GetAttachmentIds_2013(strAttachment, out strAttachArray, m_appVariables);
                                                if (strAttachArray != null)
                                                {
                                                    // A new TaskItem was created for this row, so
                                                    // Attachments starts here from an empty list.
                                                    m_oTaskItem.Attachments = new ArrayList();
                                                    objTaskAttachment = new EdbAttachment[strAttachArray.Length];
                                                    m_attachOffsetList = new ArrayList();

                                                    for (int intCnt = 0; intCnt < strAttachArray.Length; intCnt++)
                                                    {
                                                        Attachment objAttachment = null;
                                                        // In this layout attachments are looked up in a
                                                        // per-mailbox table named "Attachment_" followed by
                                                        // the mailbox id.
                                                        string strTableName = "Attachment_" + p_strMailBoxID;
                                                        // The mailbox id is passed along with the table
                                                        // name, and the result comes back through
                                                        // objAttachment.
                                                        EdbAttachment.GetAttachment_2013(strAttachArray[intCnt], p_strMailBoxID, false, strTableName, out objAttachment, m_appVariables);
                                                        if (objAttachment != null)
                                                        {
                                                            bool blnFlag = false;
                                                            // Attachment data that has no extension but is
                                                            // recognised as an OLE file gets ".ole" added to
                                                            // both its extension and its file name.
                                                            if ((objAttachment.AsArray != null) && (string.IsNullOrEmpty(objAttachment.Extension)))
                                                            {
                                                                if (m_appVariables.m_objHelper.CheckIfOLEFile(objAttachment.AsArray))
                                                                {
                                                                    objAttachment.Extension = ".ole";
                                                                    // For example, a file named data with no extension
                                                                    // becomes data.ole, with the extension .ole.
                                                                    objAttachment.FileName = objAttachment.FileName + ".ole";
                                                                }

                                                            }

                                                            // The .ole renaming above applies only to
                                                            // attachments with data. This emptiness test drops
                                                            // only attachments without data, so the renaming
                                                            // never changes which attachments are kept.
                                                            if (((objAttachment.AsArray == null)
                                                                && (string.IsNullOrEmpty(objAttachment.FileName)) && (string.IsNullOrEmpty(objAttachment.Extension))
                                                                && (objAttachment.FileSize == 0)
                                                                && (objAttachment.IsEmbeded == false)))
                                                                blnFlag = true;

                                                            if (blnFlag == false)
                                                            {
                                                                objAttachment.Attachment_ID = new AttachmentID("", "", "", "", strAttachArray[intCnt]);
                                                                m_oTaskItem.Attachments.Add(objAttachment);

                                                                EdbEngine.AttachmentOffset objAO =
                                                               new EdbEngine.AttachmentOffset(strTableName, strAttachArray[intCnt], m_messageID, objAttachment.FileName);
                                                                m_attachOffsetList.Add(objAO);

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
                                        break;
                                    }

                                case "RecipientList":
                                    {

                                        try
                                        {

                                            string strTo = null, strCC = null, strBCC = null;
                                            string strReceipents = null;
                                            // A null value leaves strReceipents null, and it is
                                            // still passed on. Any exception this causes is
                                            // logged, and the recipients stay unset.
                                            if (values1[0] != null)
                                            {
                                                // A byte array becomes hex text before the recipient
                                                // parser reads it. For example, 0x0A 0xFF gives
                                                // "0AFF".
                                                if (values1[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                    strReceipents = BitConverter.ToString((byte[])values1[0]).Replace("-", "");
                                                else
                                                    strReceipents = values1[0].ToString();
                                            }
                                            EdbRecipient.GetRecepients(strReceipents, ref strTo, ref strCC, ref strBCC, m_appVariables);
                                            m_oTaskItem.To = strTo;
                                            m_oTaskItem.CC = strCC;
                                            m_oTaskItem.BCC = strBCC;
                                        }
                                        catch (Exception trExp)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(trExp.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(trExp.StackTrace.ToString());
                                        }


                                        break;
                                    }

                                default:
                                    break;
                            }
                        }
                    }
                    catch (Exception fieldExp)
                    {
                        // Per-column failures are logged at Error level and do not stop the other
                        // columns.
                        EdbEngine.ObjectHolder.m_objLogFile.Error(fieldExp.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(fieldExp.StackTrace);
                    }
                }

                // The task id is assigned only after the loop, so the MessageId and FolderId
                // columns can arrive in any order.
                m_oTaskItem.Task_ID = tskID;
                // True means the blobs and columns were all processed. Individual columns may
                // still have failed and been logged.
                blnRetVal = true;
            }
            catch (Exception excp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(excp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(excp.StackTrace);
            }

            return blnRetVal;
        }
        /// <summary>
        /// Parses the 2016-layout property blob. After a 6-byte header and a 16-bit count, there is
        /// one entry per property: a 1-byte type and a 16-bit id. The values follow in the same
        /// order, and each value's length depends on its type and a leading marker byte.
        /// </summary>
        private bool SetProperties_2016(byte[] p_btData, string p_strMailboxId, out int p_PidTagInternetCodepage)
        {
            // Nothing in this method sets the result to true, so it returns false in every case.
            // The callers here do not check it.
            bool blnRetVal = false;
            MemoryStream ms = new MemoryStream(p_btData);
            BinaryReader br = new BinaryReader(ms);

            // pslCount is the number of property entries in the header, counted down as each one
            // is read.
            ushort pslCount = 0;
            uint uiTags = 0;
            uint value = 0;
            ushort id;
            int type;
            string strColumnValue = "";
            // objRecurrence gathers the pattern and dates from several properties within this one
            // call.
            Recurrence objRecurrence = new Recurrence();
            DateTime dtGenericDT = DateTime.MinValue;
            ushort ushtOffset = 0;
            ulong Day;
            double dFractionalMinute = 0;
            byte[] recuRec = null;
            // Maps each property id to its type byte. The values are read afterwards by walking
            // this map.
            Dictionary<uint, int> dictNamedPropIDs = new Dictionary<uint, int>();
            // If no code page property is found, the caller gets back the item's current code page
            // unchanged.
            p_PidTagInternetCodepage = m_oTaskItem.InternetCodepage;
            string s = BitConverter.ToString(p_btData).Replace("-", "");
            try
            {
                // A mailbox id missing from the table leaves the item untouched. Nothing is read,
                // and nothing is logged.
                EdbMailbox mailBox = m_appVariables.hshMailbox[p_strMailboxId] as EdbMailbox;
                if (mailBox != null)
                {
                    //Calx Count
                    ms.Position = ms.Position + 6;
                    // BinaryReader reads little-endian, so header bytes 03 00 give a count of
                    // three. Each entry that follows is a type byte and then a two-byte id.
                    pslCount = br.ReadUInt16();

                    //Reading CalenderxBlob for all MsgPropItem ID
                    while (pslCount > 0)
                    {

                        // Type of the property
                        type = br.ReadByte();

                        // tags/property id
                        id = br.ReadUInt16();
                        // A repeated property id makes Add throw. The outer catch then abandons
                        // the whole blob before any value is read.
                        dictNamedPropIDs.Add(id, type);
                        pslCount--;
                    }

                    //Reading Actual Values 
                    try
                    {
                        // Values are read in the dictionary's enumeration order, which has to
                        // match the order of the header entries because the stream is read
                        // sequentially.
                        foreach (KeyValuePair<uint, int> dKVObj in dictNamedPropIDs)
                        {
                            // strColumnValue and value are reset for each property, but
                            // dtGenericDT and dFractionalMinute are not. A date or fraction case
                            // reached by a property of another type therefore sees the last date
                            // or fraction that was read.
                            strColumnValue = "";
                            value = 0;
                            type = dKVObj.Value;
                            // The id is narrowed back to 16 bits. The mailbox mapping below may
                            // still replace it.
                            id = (ushort)dKVObj.Key;

                            // This records where the value starts, for the helpers that read by
                            // offset.
                            uiTags = (ushort)br.BaseStream.Position;
                            if (type == 0x8 || type == 0x20)
                            {
                                // Any marker other than 0x20 or 0x23 is kept as the value and
                                // nothing more is read, so for these properties the marker byte
                                // itself is the data.
                                value = br.ReadByte();
                                if (value == 0x20)
                                {
                                    // After a 0x20 marker, the byte that follows becomes the
                                    // value.
                                    value = br.ReadByte();
                                    // The marker byte is only peeked: the stream steps back one
                                    // byte, so the next read begins at that byte.
                                    br.BaseStream.Seek(br.BaseStream.Position - 1, SeekOrigin.Begin);
                                    // When that byte is 0x24, eight bytes starting at it are
                                    // skipped, and value stays 0x24.
                                    if (value == 0x24)
                                        br.ReadBytes(8);
                                }
                                else if (value == 0x23)
                                {
                                    // After a 0x23 marker, four bytes are skipped and value stays
                                    // 0x23.
                                    br.ReadBytes(4);
                                }

                            }
                            else if (type == 0x40)
                            {
                                // Type 0x40 values also begin with a marker byte, which decides
                                // how many bytes follow.
                                value = br.ReadByte();
                                // A 0xb2 marker is followed by 4 bytes, a 0x40 marker by 16, and
                                // any other marker by 8. In each case value keeps the marker.
                                if (value == 0xb2)
                                {
                                    br.ReadBytes(4);
                                }
                                else if (value == 0x40)
                                {
                                    br.ReadBytes(16);
                                }
                                else
                                {
                                    br.ReadBytes(8);
                                }
                            }
                            else if (type == 0x10)
                            {
                                // Two-byte values have no marker. For example, bytes 2C 01 give
                                // 300.
                                value = br.ReadUInt16();
                            }
                            else if (type == 0x18)
                            {
                                // A 0x19 marker means a one-byte value, 0x1A a two-byte value, and
                                // 0x1B four bytes that are skipped. Any other marker reads nothing
                                // more and leaves value at 0. For example, 1A 2C 01 gives 300.
                                uint r = br.ReadByte();
                                if (r == 0x19)
                                    value = br.ReadByte();
                                else if (r == 0x1A)
                                    value = br.ReadUInt16();
                                else if (r == 0x1B)
                                    br.ReadBytes(4);
                            }
                            else if (type == 0x38)
                            {
                                ushtOffset = (ushort)br.BaseStream.Position;
                                dtGenericDT = DateTime.MinValue;
                                // The first byte of a date value is a marker that selects how wide
                                // the date is.
                                value = br.ReadByte();
                                // With fewer than 4 bytes left, the date is not read and stays at
                                // MinValue.
                                if (!((br.BaseStream.Length - br.BaseStream.Position) < 4))
                                {
                                    try
                                    {
                                        // A 0x38 marker means an 8-byte FILETIME. Any other marker
                                        // means a 4-byte count of minutes.
                                        if (value == 0x38)
                                        {
                                            // With only 4 to 7 bytes left, this 8-byte read
                                            // throws, and the swallowed exception leaves the date
                                            // at MinValue. A tick count out of range has the same
                                            // result.
                                            Day = br.ReadUInt64();
                                            dtGenericDT = DateTime.FromFileTime((long)Day);
                                        }
                                        else
                                        {
                                            Day = br.ReadUInt32();
                                            DateTime dt = new DateTime(1601, 1, 1);
                                            // A short date counts minutes from 1601-01-01 UTC, and
                                            // is then shown in local time. For example, 1440 gives
                                            // 1601-01-02 00:00 UTC.
                                            dt = dt.AddMinutes((Double)(long)Day);
                                            dtGenericDT = dt.ToLocalTime();
                                        }
                                    }
                                    catch (Exception ) { }
                                }
                            }
                            else if (type == 0xC8)
                            {
                                // The helpers advance uiTags past the value they read, and the
                                // stream position is then moved to match.
                                m_appVariables.m_objHelper.ReadMultivaluedData_2013(p_btData, ref uiTags, out strColumnValue);
                                br.BaseStream.Position = uiTags;
                            }
                            else if (type == 0x48)
                            {
                                // Type 0x48 and 0x50 strings are decoded with the item's current
                                // code page. A code page property earlier in the blob therefore
                                // changes how the strings after it are decoded.
                                m_appVariables.m_objHelper.ReadRecord(p_btData, ref uiTags, m_oTaskItem.InternetCodepage, out strColumnValue);
                                br.BaseStream.Position = uiTags;
                            }
                            else if (type == 0x50 && id == 0x8256)
                            {
                                // Property 0x8256 of type 0x50 is read with an extra true flag
                                // passed to ReadRecord.
                                m_appVariables.m_objHelper.ReadRecord(p_btData, ref uiTags, m_oTaskItem.InternetCodepage, out strColumnValue, true);
                                br.BaseStream.Position = uiTags;
                            }
                            else if (type == 0x50)
                            {
                                m_appVariables.m_objHelper.ReadRecord(p_btData, ref uiTags, m_oTaskItem.InternetCodepage, out strColumnValue);
                                br.BaseStream.Position = uiTags;
                            }
                            else if (type == 0x30 || type == 0x32)
                            {
                                // A floating-point value is stored as a marker byte followed by an
                                // 8-byte double.
                                br.BaseStream.Position = uiTags + 1;
                                dFractionalMinute = br.ReadDouble();
                            }

                            // When the mailbox maps this id, given as a decimal string, to another
                            // decimal id, the property is handled as that id.
                            if (mailBox.m_extendedPropertyNameMapping != null
                                && mailBox.m_extendedPropertyNameMapping.ContainsKey(id.ToString()))
                            {
                                try
                                {
                                    // If Convert.ToUInt16 rejects the mapped text, for example a
                                    // number over 65535, the exception is swallowed and the
                                    // original id is kept.
                                    string propertyID = mailBox.m_extendedPropertyNameMapping[id.ToString()] as String;
                                    if (!string.IsNullOrEmpty(propertyID))
                                        id = Convert.ToUInt16(propertyID);
                                }
                                catch (Exception )
                                { }
                            }


                            switch (id)
                            {
                                case 0x3FDE:
                                    // The code page both updates the item at once and goes back to
                                    // the caller through the out parameter.
                                    p_PidTagInternetCodepage = (int)value;
                                    m_oTaskItem.InternetCodepage = p_PidTagInternetCodepage;
                                    break;
                                case 0x8116://Task Recurrence
                                {
                                    try
                                    {
                                        // The recurrence value arrives as Base64 and is stored as
                                        // uppercase hex, for example "AQI=" becomes "0102".
                                        byte[] q = System.Convert.FromBase64String(strColumnValue);
                                        // Text that is not valid Base64 throws in FromBase64String
                                        // and is swallowed, leaving RecurrenceState and
                                        // IsRecurring as they were.
                                        strColumnValue = BitConverter.ToString(q).Replace("-", "");
                                        m_oTaskItem.RecurrenceState = strColumnValue;
                                        m_oTaskItem.IsRecurring = true;
                                    }
                                    catch { }
                                    break;
                                }
                                case 0x811F://Owner
                                {
                                    // In this layout the owner property overwrites Owner every
                                    // time, whereas the 2013 parser fills Owner only when it is
                                    // empty.
                                    m_oTaskItem.Owner = strColumnValue;
                                    break;
                                }
                                case 0x8126:
                                {
                                    // Only the value 1 sets IsRecurring, and any other value
                                    // clears it. This can undo the flag set by the recurrence
                                    // property above when this property comes later.
                                    if (value == 1)
                                        m_oTaskItem.IsRecurring = true;
                                    else
                                        m_oTaskItem.IsRecurring = false;
                                    break;
                                }
                                case 0x8110:
                                {
                                    // Zero and negative work values are ignored, so an earlier
                                    // value is kept.
                                    if(((int)value )>0)
                                        m_oTaskItem.ActualWork = (int)value;
                                    break;
                                }
                                case 0x8111:
                                {
                                    // TotalWork follows the same rule: only positive values are
                                    // stored.
                                    if (((int)value) > 0)
                                        m_oTaskItem.TotalWork = (int)value;
                                    break;
                                }
                                case 0x8535: // BillingInformation
                                {
                                    // The billing text is stored as read, empty text included.
                                    m_oTaskItem.BillingInformation = strColumnValue;
                                    break;
                                }
                                case 0x8539://Companies
                                {
                                    m_oTaskItem.Companies = strColumnValue;
                                    break;
                                }
                                case 0x8002:
                                case 0x80B6:
                                case 0x80BF: // Categories
                                {
                                    // The first non-empty categories value wins, and later
                                    // category properties are ignored.
                                    if (string.IsNullOrEmpty(m_oTaskItem.Categories))
                                        m_oTaskItem.Categories = strColumnValue;
                                    break;
                                }
                                case 0x80C5: // Status
                                {
                                    // Values 0 to 4 map to a Status, and other values leave Status
                                    // unchanged. Property 0x8101 below uses the same mapping, so
                                    // the later of the two wins.
                                    switch (value)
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
                                            m_oTaskItem.Status = Status.Waiting;
                                            break;
                                        case 4:
                                            m_oTaskItem.Status = Status.Deferred;
                                            break;
                                    }
                                    break;
                                }
                                case 0x811C://Complete
                                {
                                    // Only the value 1 sets Complete, and every other value clears
                                    // it.
                                    if (value == 1)
                                        m_oTaskItem.Complete = true;
                                    else
                                        m_oTaskItem.Complete = false;
                                    break;
                                }
                                case 0x8216://Recurrence
                                {
                                    if (recuRec != null && recuRec.Length != 0)
                                        m_oTaskItem.RecurrenceState = BitConverter.ToString(recuRec).Replace("-", "");
                                    break;
                                }
                                case 0x8081: // Recurrence start date
                                {
                                    // This date is written into SentOn, so the Sent On property
                                    // further down fills SentOn only if this one did not already
                                    // set it.
                                    m_oTaskItem.SentOn = dtGenericDT;
                                    break;
                                }
                                case 0x8231: // Recurrence type
                                {
                                    // The raw type is kept as text on objRecurrence and as a
                                    // number on the item. Only 1 to 4 select a pattern.
                                    objRecurrence.RecurreneType = value.ToString();
                                    m_oTaskItem.RecurrenceType = (int)value;
                                    switch (value)
                                    {
                                        case 1: objRecurrence.RecurrencePattern = RecType.DailyRecurrence;
                                            break;
                                        case 2: objRecurrence.RecurrencePattern = RecType.WeeklyRecurrence;
                                            break;
                                        case 3: objRecurrence.RecurrencePattern = RecType.MonthlyRecurrence;
                                            break;
                                        case 4: objRecurrence.RecurrencePattern = RecType.YearlyRecurrence;
                                            break;
                                    }
                                    break;
                                }
                                case 0x8021:
                                {
                                    // 0x8021 and 0x8075 give the recurrence start and end, using
                                    // the last date that was read.
                                    objRecurrence.RecurrenceStartDate = dtGenericDT;
                                    break;
                                }
                                case 0x8075:
                                {
                                    objRecurrence.RecurrenceEndDate = dtGenericDT;
                                    break;
                                }
                                case 0x0037:
                                {
                                    // 0x0037 always sets the subject, while 0x0E1D below fills it
                                    // only when it is empty. 0x0037 therefore wins wherever each
                                    // of them comes in the blob.
                                    if (m_appVariables.isReaderDemo)
                                        m_oTaskItem.Subject = m_appVariables.m_objHelper.AddStringsForDemoReader(strColumnValue);
                                    else
                                        m_oTaskItem.Subject = strColumnValue;

                                    break;
                                }
                                case 0x0e1d:
                                {
                                    if (string.IsNullOrEmpty(m_oTaskItem.Subject))
                                    {
                                        if (m_appVariables.isReaderDemo)
                                            m_oTaskItem.Subject = m_appVariables.m_objHelper.AddStringsForDemoReader(strColumnValue);
                                        else
                                            m_oTaskItem.Subject = strColumnValue;
                                    }
                                        
                                    break;
                                }
                                case 0x0060: //Start date
                                        // Both 0x0060 and 0x8104 write StartDate, so the later of
                                        // the two in the blob wins.
                                        m_oTaskItem.StartDate = dtGenericDT;
                                        
                                    break;
                                case 0x0061: // Due date
                                        // 0x0061 goes to EndDate, while 0x8105 below writes
                                        // DueDate.
                                        m_oTaskItem.EndDate = dtGenericDT;
                                    break;
                                case 0x0C1A: // Sender Name
                                {
                                    if (m_appVariables.isReaderDemo)
                                        m_oTaskItem.SenderName = m_appVariables.m_objHelper.AddStringsForDemoReader(strColumnValue);
                                    else
                                        m_oTaskItem.SenderName = strColumnValue;
                                        
                                    break;
                                }
                                case 0x0C1E:
                                {
                                    m_oTaskItem.SenderEmailType = strColumnValue;
                                    break;
                                }
                                case 0x0C1F: // Sender EmailAddress
                                {
                                    if (m_appVariables.isReaderDemo)
                                        m_oTaskItem.SenderEmailAddress = m_appVariables.m_objHelper.AddStringsForDemoReader(strColumnValue);
                                    else
                                        m_oTaskItem.SenderEmailAddress = strColumnValue;
                                    break;
                                }
                                case 0x4019: // Flags for read/unread, completed/not
                                    // The flags value is stored as a plain number, without
                                    // interpretation.
                                    m_oTaskItem.Flags = (int)value;
                                    break;
                                case 0x8502: // Reminder time
                                    m_oTaskItem.ReminderTime = dtGenericDT;
                                    break;
                                case 0x8501: // Reminder minute to remind before start
                                    // The minute count is stored as read.
                                    m_oTaskItem.ReminderMinutesBeforeStart = (int)value;
                                    break;
                                case 0x8503: // Is reminder set
                                    // Both 1 and 9 mean the reminder is set.
                                    if (value == 0x1 || value == 0x9)
                                        m_oTaskItem.ReminderSet = true;
                                    else
                                        m_oTaskItem.ReminderSet = false;
                                    break;
                                case 0x8506: // Is Private
                                    // Only the value 9 marks the item private, and any other value
                                    // clears Private. In the blob-based row parser, a Sensitivity
                                    // column of 2 can set it again afterwards.
                                    if (value == 0x9)
                                        m_oTaskItem.Private = true;
                                    else
                                        m_oTaskItem.Private = false;
                                    break;
                                case 0x8516://Common Start
                                    m_oTaskItem.CommonStart = dtGenericDT;
                                    break;
                                case 0x8517://Common End
                                    m_oTaskItem.CommonEnd = dtGenericDT;
                                    break;
                                //New Properties only for tasks
                                case 0x8101://TaskStatus
                                    // Same 0 to 4 status mapping as 0x80C5. The later of the two
                                    // properties wins.
                                    int sh3 = (int)value;
                                    switch (sh3)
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
                                            m_oTaskItem.Status = Status.Waiting;
                                            break;
                                        case 4:
                                            m_oTaskItem.Status = Status.Deferred;
                                            break;

                                    }
                                    break;
                                case 0x8102://TaskComplete
                                    // The fraction becomes a percentage, for example 0.25 gives
                                    // 25. Results outside 0..100 are stored as 0.
                                    m_oTaskItem.PercentComplete = (int)(dFractionalMinute * 100);
                                    if (m_oTaskItem.PercentComplete > 100 || m_oTaskItem.PercentComplete < 0)
                                        m_oTaskItem.PercentComplete = 0;
                                    break;
                                case 0x8103://TaskTeam
                                    // Only the value 1 sets TeamTask, and every other value clears
                                    // it.
                                    if (value == 1)
                                        m_oTaskItem.TeamTask = true;
                                    else
                                        m_oTaskItem.TeamTask = false;
                                    break;
                                case 0x8104://Tstart
                                    m_oTaskItem.StartDate = dtGenericDT;
                                    break;
                                case 0x8105:
                                    m_oTaskItem.DueDate = dtGenericDT;
                                    break;
                                case 0x8108://Accepted
                                    // Only the value 1 sets TaskAccepted, and any other value
                                    // clears it.
                                    if (value == 1)
                                        m_oTaskItem.TaskAccepted = true;
                                    else
                                        m_oTaskItem.TaskAccepted = false;
                                    break;
                                case 0x810F://DateCompleted
                                    // The completion date uses the last date that was read.
                                    m_oTaskItem.DateCompleted = dtGenericDT;
                                    break;
                                case 0x8534: // Mileage
                                    // The mileage text replaces any earlier value.
                                    m_oTaskItem.Mileage = strColumnValue;
                                    break;

                                //Generic Address Properties
                                case 0x0E06://Received Time
                                    // The received and sent times are filled from the blob only
                                    // when nothing has set them yet.
                                    if (DateTime.MinValue == m_oTaskItem.ReceivedTime)
                                        m_oTaskItem.ReceivedTime = dtGenericDT;
                                    break;
                                case 0x0039://Sent On
                                    if (DateTime.MinValue == m_oTaskItem.SentOn)
                                        m_oTaskItem.SentOn = dtGenericDT;
                                    break;
                            }
                        }//foreach ends
                    }
                    catch (Exception exp)
                    {
                        // A read failure stops the remaining properties, but the values already
                        // applied are kept.
                        EdbEngine.ObjectHolder.m_objLogFile.Error("in loop");
                        EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
                    }
                    // The map is cleared once all values have been handled. It is local to this
                    // call, so this only releases its entries early.
                    dictNamedPropIDs.Clear();
                }

            }
            catch (Exception excp)
            {
                // Failures before the value loop, such as a blob that ends inside its header, are
                // logged here, and no property from this blob is applied.
                EdbEngine.ObjectHolder.m_objLogFile.Error(excp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(excp.StackTrace);
            }
            return blnRetVal;
        }

        /// <summary>
        /// Parses the 2013-layout property blob. After a 6-byte header and a 16-bit count, each
        /// entry is 8 bytes: a type, a tag and a 32-bit value. For booleans that value is the data
        /// itself; for other types it is an offset into the blob.
        /// </summary>
        internal bool SetProperties_2013(byte[] p_btData, string p_strMailboxId, out int p_PidTagInternetCodepage)
        {
            // Nothing in this method sets the result to true either, so this parser also returns
            // false in every case.
            bool blnRetVal = false;

            MemoryStream ms = new MemoryStream(p_btData);
            BinaryReader br = new BinaryReader(ms);

            ushort pslCount = 0;
            uint uiTags = 0;
            ushort tag; //Property id
            ushort pbType; //Type of property
            uint value = 0;
            string strColumnValue = "";
            Recurrence objRecurrence = new Recurrence();
            DateTime dtGenericDT = DateTime.MinValue;

            ushort ushtOffset = 0;
            ulong Day;
            double dFractionalMinute = 0;
            byte[] recuRec = null;
            // Callers get the item's current code page back when the blob has no code page entry.
            p_PidTagInternetCodepage = m_oTaskItem.InternetCodepage;
            try
            {
                // If there is no entry for this mailbox id, the method returns without reading the
                // blob.
                EdbMailbox mailBox = m_appVariables.hshMailbox[p_strMailboxId] as EdbMailbox;
                //Calx Count
                if(mailBox!=null)
                {ms.Position = ms.Position + 6;
                    // For example, header count bytes 02 00 mean that two 8-byte entries follow.
                    pslCount = br.ReadUInt16();
                    // pslCount drops only after an entry has been handled without error. An entry
                    // that throws is logged, and the loop moves on to the next 8 bytes. When the
                    // count is not reached, the loop ends through the fewer-than-8-bytes check.
                    while (pslCount > 0)
                    {
                        try
                        {

                            // Parsing stops when fewer than 8 bytes remain, because a whole entry
                            // could no longer be read.
                            if ((br.BaseStream.Length - br.BaseStream.Position) < 8)
                                break;
                            // tags/property id
                            pbType = br.ReadUInt16();
                            tag = br.ReadUInt16();
                            // For example, entry bytes 08 08 26 81 01 00 00 00 give type 0x0808,
                            // tag 0x8126 and value 1, which sets IsRecurring.
                            uiTags = br.ReadUInt32();
                            if ((pbType == 0x1818) || (pbType == 0x808)) //Boolean
                            {
                                // Boolean entries carry their data in the value field itself, so
                                // no offset is followed.
                                value = uiTags;
                            }


                            else if (pbType == 0x3838)//Date Property
                            {

                                // The position in the entry list is saved before the stream jumps
                                // to the date.
                                ushtOffset = (ushort)br.BaseStream.Position;
                                dtGenericDT = DateTime.MinValue;
                                // The date is an 8-byte FILETIME placed one byte after its offset.
                                // The entry position is restored afterwards, so the next entry is
                                // still read in order.
                                br.BaseStream.Position = uiTags + 1;
                                if (!((br.BaseStream.Length - br.BaseStream.Position) < 8))
                                {
                                    Day = br.ReadUInt64();
                                    try
                                    {
                                        // A tick count out of range throws and is swallowed,
                                        // leaving the date at MinValue.
                                        dtGenericDT = DateTime.FromFileTime((long)Day);
                                    }
                                    catch (Exception ) { }
                                }
                                br.BaseStream.Position = ushtOffset;


                            }
                            else if (pbType == 0xC8C8) //Multi-Value Stringstream Property
                            {


                                // The helper reads the multi-value text starting at the offset
                                // held in uiTags.
                                m_appVariables.m_objHelper.ReadMultivaluedData_2013(p_btData, ref uiTags, out strColumnValue);
                            }
                            else if (pbType == 0x4848) //Standard Property Stream
                            {

                                // Strings are decoded with the item's current code page. A code
                                // page entry earlier in the list therefore changes how later
                                // strings decode.
                                m_appVariables.m_objHelper.ReadRecord(p_btData, ref uiTags, m_oTaskItem.InternetCodepage, out strColumnValue);

                            }
                            else if (pbType == 0x5050) //Value Stringstream Property
                            {
                                m_appVariables.m_objHelper.ReadRecord(p_btData, ref uiTags, m_oTaskItem.InternetCodepage, out strColumnValue);
                            }
                            else if (pbType == 0x3030) //Value Integer Property
                            {
                                ushtOffset = (ushort)br.BaseStream.Position;
                                // value is cleared here, so a case that reads value after a
                                // fraction entry sees 0.
                                value = 0;
                                // This moves to offset + 1 to read the double, then returns to the
                                // entry list.
                                br.BaseStream.Position = uiTags + 1;
                                // For example, a stored double of 0.5 later gives 50 in the
                                // percent-complete case.
                                dFractionalMinute = br.ReadDouble();
                                br.BaseStream.Position = ushtOffset;
                            }

                            // Same decimal-string id remapping as in the 2016 parser. If the
                            // mapped value does not fit in 16 bits, the exception is swallowed and
                            // the original tag is kept.
                            if (mailBox.m_extendedPropertyNameMapping != null && mailBox.m_extendedPropertyNameMapping.ContainsKey(tag.ToString()))
                            {
                                try
                                {
                                    string propertyID = mailBox.m_extendedPropertyNameMapping[tag.ToString()] as String;
                                    if (!string.IsNullOrEmpty(propertyID))
                                        tag = Convert.ToUInt16(propertyID);
                                }
                                catch (Exception )
                                { }
                            }

                            switch (tag)
                            {
                                case 0x3FDE:
                                    p_PidTagInternetCodepage = (int)value;
                                    m_oTaskItem.InternetCodepage = p_PidTagInternetCodepage;
                                    break;
                                case 0x8116: // recurring (boolean) for tasks
                                {
                                    recuRec = null;
                                    // The offset is read again from the entry's last four bytes,
                                    // because a string branch above may already have moved uiTags.
                                    uiTags = BitConverter.ToUInt32(p_btData, (int)br.BaseStream.Position - 4);
                                    m_appVariables.m_objHelper.ReadRecord(p_btData, ref uiTags, out recuRec);
                                    if (recuRec != null && recuRec.Length != 0)
                                    {
                                        // The raw bytes become uppercase hex with no separators.
                                        // For example, bytes 01 02 give "0102".
                                        m_oTaskItem.RecurrenceState = BitConverter.ToString(recuRec).Replace("-", "");
                                    }
                                    
                                    break;
                                }
                                case 0x811F://Owner
                                {
                                    // The owner from this tag is used only when none is set yet.
                                    // The last-modifier tag below overwrites the owner
                                    // unconditionally.
                                    if (string.IsNullOrEmpty(m_oTaskItem.Owner))
                                        m_oTaskItem.Owner = strColumnValue;
                                    break;
                                }
                                case 0x8126:
                                {
                                    if (value == 1)
                                        m_oTaskItem.IsRecurring = true;
                                    else
                                        m_oTaskItem.IsRecurring = false;
                                    break;
                                }
                                case 0x8110:
                                {
                                    // Unlike the 2016 parser, zero and negative work values are
                                    // stored as well.
                                    m_oTaskItem.ActualWork = (int)value;
                                    break;
                                }
                                case 0x8111:
                                {
                                    m_oTaskItem.TotalWork = (int)value;
                                    break;
                                }
                                case 0x8535: // BillingInformation
                                {
                                    m_oTaskItem.BillingInformation = strColumnValue;
                                    break;
                                }
                                case 0x8539://Companies
                                {
                                    m_oTaskItem.Companies = strColumnValue;
                                    break;
                                }
                                case 0x8002: // Categories
                                {
                                    // Every 0x8002 entry overwrites Categories here, while the
                                    // 2016 parser keeps the first non-empty value.
                                    m_oTaskItem.Categories = strColumnValue;
                                    break;
                                }
                                case 0x80C5: // Status
                                {
                                    switch (value)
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
                                            m_oTaskItem.Status = Status.Waiting;
                                            break;
                                        case 4:
                                            m_oTaskItem.Status = Status.Deferred;
                                            break;
                                    }
                                    break;
                                }
                                case 0x811C://Complete
                                {
                                    if (value == 1)
                                        m_oTaskItem.Complete = true;
                                    else
                                        m_oTaskItem.Complete = false;
                                    break;
                                }
                                case 0x8216://Recurrence
                                {
                                    // 0x8216 reads raw bytes the same way as 0x8116, so whichever
                                    // of the two comes later sets RecurrenceState.
                                    recuRec = null;
                                    uiTags = BitConverter.ToUInt32(p_btData, (int)br.BaseStream.Position - 4);
                                    m_appVariables.m_objHelper.ReadRecord(p_btData, ref uiTags, out recuRec);
                                    if (recuRec != null && recuRec.Length != 0)
                                    {
                                        m_oTaskItem.RecurrenceState = BitConverter.ToString(recuRec).Replace("-", "");
                                    }

                                    break;
                                }
                                case 0x8081: // Recurrence start date
                                {
                                    // As in the 2016 parser, this start date goes into SentOn. A
                                    // later Sent On entry then fills SentOn only if it is still
                                    // MinValue.
                                    m_oTaskItem.SentOn = dtGenericDT;
                                    break;
                                }
                                case 0x8231: // Recurrence type
                                {
                                    objRecurrence.RecurreneType = value.ToString();
                                    // Only 1 to 4 choose a pattern, but the raw number is still
                                    // stored on the item.
                                    m_oTaskItem.RecurrenceType = (int)value;
                                    switch (value)
                                    {
                                        case 1: objRecurrence.RecurrencePattern = RecType.DailyRecurrence;
                                            break;
                                        case 2: objRecurrence.RecurrencePattern = RecType.WeeklyRecurrence;
                                            break;
                                        case 3: objRecurrence.RecurrencePattern = RecType.MonthlyRecurrence;
                                            break;
                                        case 4: objRecurrence.RecurrencePattern = RecType.YearlyRecurrence;
                                            break;
                                    }
                                    break;
                                }
                                case 0x8021:
                                {
                                    objRecurrence.RecurrenceStartDate = dtGenericDT;
                                    break;
                                }
                                case 0x8075:
                                {
                                    objRecurrence.RecurrenceEndDate = dtGenericDT;
                                    break;
                                }
                                case 0x0037:
                                {
                                    // 0x0037 always sets Subject, and 0x0E1D fills it only when it
                                    // is empty.
                                    if (m_appVariables.isReaderDemo)
                                        m_oTaskItem.Subject = m_appVariables.m_objHelper.AddStringsForDemoReader(strColumnValue);
                                    else
                                        m_oTaskItem.Subject = strColumnValue;

                                    break;
                                }
                                case 0x0e1d:
                                {
                                    if (string.IsNullOrEmpty(m_oTaskItem.Subject))
                                    {
                                        if (m_appVariables.isReaderDemo)
                                            m_oTaskItem.Subject = m_appVariables.m_objHelper.AddStringsForDemoReader(strColumnValue);
                                        else
                                            m_oTaskItem.Subject = strColumnValue;
                                    }

                                    break;
                                }
                                case 0x0060: //Start date
                                    m_oTaskItem.StartDate = dtGenericDT;

                                    break;
                                case 0x0061: // Due date
                                    m_oTaskItem.EndDate = dtGenericDT;
                                    break;
                                case 0x0C1A: // Sender Name
                                {
                                    if (m_appVariables.isReaderDemo)
                                        m_oTaskItem.SenderName = m_appVariables.m_objHelper.AddStringsForDemoReader(strColumnValue);
                                    else
                                        m_oTaskItem.SenderName = strColumnValue;

                                    break;
                                }
                                case 0x0C1E:
                                {
                                    m_oTaskItem.SenderEmailType = strColumnValue;
                                    break;
                                }
                                case 0x0C1F: // Sender EmailAddress
                                {
                                    if (m_appVariables.isReaderDemo)
                                        m_oTaskItem.SenderEmailAddress = m_appVariables.m_objHelper.AddStringsForDemoReader(strColumnValue);
                                    else
                                        m_oTaskItem.SenderEmailAddress = strColumnValue;
                                    break;
                                }
                                case 0x3FF8: // PidTagLastModifierName
                                {
                                    if (m_appVariables.isReaderDemo)
                                        m_oTaskItem.Owner = m_appVariables.m_objHelper.AddStringsForDemoReader(strColumnValue);
                                    else
                                        m_oTaskItem.Owner = strColumnValue;
                                    break;
                                }
                                case 0x4019: // Flags for read/unread, completed/not
                                    // Flags are stored as the raw 32-bit value of the entry.
                                    m_oTaskItem.Flags = (int)value;
                                    break;
                                case 0x8502: // Reminder time
                                    m_oTaskItem.ReminderTime = dtGenericDT;
                                    break;
                                case 0x8501: // Reminder minute to remind before start
                                    m_oTaskItem.ReminderMinutesBeforeStart = (int)value;
                                    break;
                                case 0x8503: // Is reminder set
                                    // Only the value 1 counts as a reminder being set in this
                                    // layout.
                                    if (value == 1)
                                        m_oTaskItem.ReminderSet = true;
                                    else
                                        m_oTaskItem.ReminderSet = false;
                                    break;
                                case 0x8516://Common Start
                                    m_oTaskItem.CommonStart = dtGenericDT;
                                    break;
                                case 0x8517://Common End
                                    m_oTaskItem.CommonEnd = dtGenericDT;
                                    break;

                                //New Properties only for tasks
                                case 0x8101://TaskStatus
                                    // Same status mapping as 0x80C5. The later of the two entries
                                    // wins.
                                    int sh = (int)value;
                                    switch (sh)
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
                                            m_oTaskItem.Status = Status.Waiting;
                                            break;
                                        case 4:
                                            m_oTaskItem.Status = Status.Deferred;
                                            break;

                                    }
                                    break;
                                case 0x8102://TaskComplete
                                    // The fraction becomes a percentage, for example 0.75 gives
                                    // 75.
                                    m_oTaskItem.PercentComplete = (int)(dFractionalMinute * 100);
                                    break;
                                case 0x8103://TaskTeam
                                    if (value == 1)
                                        m_oTaskItem.TeamTask = true;
                                    else
                                        m_oTaskItem.TeamTask = false;
                                    break;
                                case 0x8104://Tstart
                                    m_oTaskItem.StartDate = dtGenericDT;
                                    break;
                                case 0x8105:
                                    // 0x8105 writes DueDate, while 0x0061 above writes EndDate.
                                    m_oTaskItem.DueDate = dtGenericDT;
                                    break;
                                case 0x8108://Accepted
                                    if (value == 1)
                                        m_oTaskItem.TaskAccepted = true;
                                    else
                                        m_oTaskItem.TaskAccepted = false;
                                    break;
                                case 0x810F://DateCompleted
                                    m_oTaskItem.DateCompleted = dtGenericDT;
                                    break;
                                case 0x8534: // Mileage
                                    m_oTaskItem.Mileage = strColumnValue;
                                    break;

                                //Generic Address Properties
                                case 0x0E06://Received Time
                                    if (DateTime.MinValue == m_oTaskItem.ReceivedTime)
                                        m_oTaskItem.ReceivedTime = dtGenericDT;
                                    break;
                                case 0x0039://Sent On
                                    if (DateTime.MinValue == m_oTaskItem.SentOn)
                                        m_oTaskItem.SentOn = dtGenericDT;
                                    break;

                            }

                            // The count drops only here, after the entry has been applied without
                            // an exception.
                            pslCount--;
                        }
                        catch (Exception exp)
                        {
                            EdbEngine.ObjectHolder.m_objLogFile.Error("in loop");
                            EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                            EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
                        }


                    }
                }

            }
            catch (Exception excp)
            {
                // Failures outside the entry loop, such as a blob too short to hold the header
                // count, are logged here.
                EdbEngine.ObjectHolder.m_objLogFile.Error(excp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(excp.StackTrace);
            }
            return blnRetVal;
        }

        /// <summary>
        /// Builds the listing-table schema. The column names must match the names written in
        /// SetDatatableValues.
        /// </summary>
        private bool InitializeDatatable(ref DataTable p_dtabFolderItems)
        {
            bool blnRetVal = false;

            try
            {
                // Columns.Add with only a name creates string columns, so every cell holds text or
                // DBNull.
                p_dtabFolderItems.Columns.Add("Id");
                p_dtabFolderItems.Columns.Add("Has Attachment");
                p_dtabFolderItems.Columns.Add("From");
                p_dtabFolderItems.Columns.Add("Subject");
                p_dtabFolderItems.Columns.Add("Date");
                p_dtabFolderItems.Columns.Add("Start Date");
                p_dtabFolderItems.Columns.Add("Due Date");
                p_dtabFolderItems.Columns.Add("Type");
                p_dtabFolderItems.Columns.Add("FolderID");
                // Posted on is part of the schema, but SetDatatableValues writes no value to it,
                // so its cells stay DBNull.
                p_dtabFolderItems.Columns.Add("Posted on");
                blnRetVal = true;
            }
            catch (Exception excp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(excp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(excp.StackTrace);
            }

            return blnRetVal;
        }

        /// <summary>
        /// Builds one listing row from the wrapper fields and the item's subject, and appends it to
        /// the given table. The table must already have the columns from InitializeDatatable,
        /// because assigning an unknown column name throws. Any exception is logged, and the method
        /// returns false.
        /// </summary>
        private bool SetDatatableValues(ref DataTable p_dtabFolderItems)
        {
            bool blnRetVal = false;

            try
            {
                // NewRow creates a row with the table's schema but does not add it. Rows.Add below
                // does that.
                DataRow dr = p_dtabFolderItems.NewRow();

                dr["Id"] = strTaskId;
                dr["From"] = strFrom;
                // m_oTaskItem must exist here. A null item throws, and the row is not added.
                dr["Subject"] = m_oTaskItem.Subject;
                dr["Date"] = strSentDate;


                // Empty start and due dates leave their cells as DBNull instead of empty strings.
                if (strStartDate != null && strStartDate != "")
                {
                    dr["Start Date"] = strStartDate;
                }
                if (strDueDate != null && strDueDate != "")
                {
                    dr["Due Date"] = strDueDate;
                }
                dr["Type"] = strType;
                dr["FolderID"] = strFolderId;
                // The flag is written as the text "True" or "False".
                dr["Has Attachment"] = boolHasAttachment.ToString();

                p_dtabFolderItems.Rows.Add(dr);

                blnRetVal = true;
            }
            catch (Exception excp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(excp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(excp.StackTrace);

            }

            return blnRetVal;
        }

        /// <summary>
        /// Adds this task's summary row to the listing table for its folder, creating the table the
        /// first time that folder is seen. A null strFolderId makes the Hashtable lookup throw, and
        /// that is logged and returns false.
        /// </summary>
        internal bool AddItemToGlobalHash()
        {

            bool blnRetVal = false;
            DataTable dtabFolderItems = null;
            try
            {
                // Looking the folder up first lets every task in the same folder reuse one table,
                // so rows build up across tasks.
                if (m_appVariables.hshFidDatatableMap.Contains(strFolderId))
                {
                    dtabFolderItems = (DataTable)m_appVariables.hshFidDatatableMap[strFolderId];
                    // The existing table already has its columns, so only the row is added.
                    blnRetVal = SetDatatableValues(ref dtabFolderItems);
                    // The table is a reference, so putting it back into the map only re-stores the
                    // same object.
                    if (blnRetVal == true)
                        m_appVariables.hshFidDatatableMap[strFolderId] = dtabFolderItems;
                }
                else
                {
                    dtabFolderItems = new DataTable();
                    // A new table gets its columns before its first row.
                    blnRetVal = InitializeDatatable(ref dtabFolderItems);
                    if (blnRetVal == true)
                        blnRetVal = SetDatatableValues(ref dtabFolderItems);
                    if (blnRetVal == true)
                        m_appVariables.hshFidDatatableMap[strFolderId] = dtabFolderItems;
                }

            }
            catch (Exception excp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(excp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(excp.StackTrace.ToString());
            }
            return blnRetVal;

        }

        /// <summary>
        /// Copies only the subject from a view-table row. m_oTaskItem must already exist, and the
        /// method always returns false.
        /// </summary>
        internal bool SetPropertiesFromViewTable(ViewTableTaskProperties p_Row)
        {
            bool blnRetVal = false;
            // p_Row must not be null. Its subject replaces any subject parsed earlier.
            m_oTaskItem.Subject = p_Row.Subject;
            return blnRetVal;
        }
    }
}
