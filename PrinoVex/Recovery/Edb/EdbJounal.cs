/*
 * Builds a journal item from one row of a mailbox database's message table. The row arrives as a
 * dictionary from column key to a list whose first element is the value. SetMessageTableFields,
 * SetMessageTableFields_2010 and SetMessageTableFields_2013 each replace m_oJournal with a new
 * JournalItem and fill it key by key. The _2013 path first parses property blobs with
 * SetProperties_2016 or SetProperties_2013, chosen by byte 5 of the blob, and only then walks the
 * columns. Attachments found through EdbAttachment get offset records, carrying m_messageID, in
 * m_attachOffsetList, and AddItemToGlobalHash adds a summary row to a per-folder DataTable in the
 * shared m_appVariables, keyed by strFolderId.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Text;
using TORTEZA;
using TORTEZA.DalvoNix;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// Holds one journal entry while it is read. The parsed values live mostly on m_oJournal, and a
    /// few are copied to the properties here for the folder listing. Each fill method overwrites
    /// m_oJournal, so one instance holds one item at a time.
    /// </summary>
    [Serializable]
    public class EdbJounal
    {
        /// <summary>
        /// Shared run state. m_intPageSize decides which column keys the older fill methods honour,
        /// and m_objHelper does hex conversion and body decoding. hshMailbox supplies the
        /// property-code mapping for blobs, and hshFidDatatableMap collects the per-folder tables.
        /// </summary>
        EdbEngine.ApplicationVariables m_appVariables;

        /// <summary>
        /// Replaced with a fresh JournalItem at the start of every fill method, so attachments and
        /// values from a previous call on this instance do not carry over. SetDatatableValues and
        /// SetPropertiesFromViewTable read it, so one of the fill methods has to run first.
        /// </summary>
        public JournalItem m_oJournal;

        internal EdbEngine.EdbMessageOffset m_edbMessageOffset;
        /// <summary>
        /// This class only reads this ID. It goes into every attachment offset record and, in the
        /// _2013 path, into the journal ID when a MessageId column has a value. It has to be set
        /// before a fill method runs for those to carry the right message.
        /// </summary>
        internal string m_messageID;
        /// <summary>
        /// Rebuilt whenever an attachment column yields IDs. It holds one offset record per
        /// attachment kept, in the same order as m_oJournal.Attachments.
        /// </summary>
        internal ArrayList m_attachOffsetList;

        /// <summary>
        /// Static, so a single table is shared by every instance in the process.
        /// </summary>
        internal static Hashtable m_hshJournalMap = new Hashtable();

        #region For 2016 and 2013
        /// <summary>
        /// The fill methods write the duration to m_oJournal.Duration, not to this field, so it
        /// stays 0 unless set through the property.
        /// </summary>
        int m_iDuration = 0;
        public int Duration
        {
            get { return m_iDuration; }
            internal set { m_iDuration = value; }
        }

        /// <summary>
        /// Starts at 1, as the constructor sets it again. The fill methods write importance to
        /// m_oJournal.Importance instead.
        /// </summary>
        int m_iImportance = 1;
        public int Importance
        {
            get { return m_iImportance; }
            set { m_iImportance = value; }
        }
        #endregion

        #region Folder And PST detail variables

        string m_mailBoxID;
        public string strMailBoxID
        {
            get { return m_mailBoxID; }
            internal set { m_mailBoxID = value; }
        }

        /// <summary>
        /// Key into m_appVariables.hshFidDatatableMap, used by AddItemToGlobalHash. The older fill
        /// methods set it from the Q6748 column. The _2013 path puts its FolderId column into the
        /// journal ID instead and leaves this untouched.
        /// </summary>
        string m_strFolderId;
        public string strFolderId
        {
            get { return m_strFolderId; }
            internal set { m_strFolderId = value; }
        }

        /// <summary>
        /// Set from the N67b0 column in the older fill methods and written to the Id column of the
        /// folder table.
        /// </summary>
        string m_strJournalId;
        public string strJournalId
        {
            get { return m_strJournalId; }
            internal set { m_strJournalId = value; }
        }

        #endregion

        /// <summary>
        /// Not set by the fill methods. The folder table's From column takes
        /// m_oJournal.SenderEmailAddress instead.
        /// </summary>
        string m_strFrom;
        public string strFrom
        {
            get { return m_strFrom; }
            internal set { m_strFrom = value; }
        }

        /// <summary>
        /// Read by addColValues for its CSV line. The fill methods store the subject on
        /// m_oJournal.Subject and leave this untouched.
        /// </summary>
        string m_strSubject;
        public string strSubject
        {
            get { return m_strSubject; }
            internal set { m_strSubject = value; }
        }

        string m_strMessageSize;
        public string strMessageSize
        {
            get { return m_strMessageSize; }
            internal set { m_strMessageSize = value; }
        }

        /// <summary>
        /// Set from the Be1b or HasAttachments column and written to the folder table as the text
        /// of bool.ToString, "True" or "False".
        /// </summary>
        bool m_boolHasAttachment;
        public bool boolHasAttachment
        {
            get { return m_boolHasAttachment; }
            internal set { m_boolHasAttachment = value; }
        }

        /// <summary>
        /// SetDatatableValues writes this property, not m_oJournal.Start, into the Start Time
        /// column. The fill methods here set only m_oJournal.Start.
        /// </summary>
        DateTime m_StartTime;
        public DateTime StartTime
        {
            get { return m_StartTime; }
            internal set { m_StartTime = value; }
        }

        string m_strEndDate;
        public string strEndDate
        {
            get { return m_strEndDate; }
            internal set { m_strEndDate = value; }
        }

        /// <summary>
        /// Message class from the S1a or MessageClass column. SetDatatableValues strips NUL
        /// characters from it and adds a table row only for three exact class names.
        /// </summary>
        string m_strType;
        public string strType
        {
            get { return m_strType; }
            internal set { m_strType = value; }
        }

        /// <summary>
        /// HTML body text decoded by the N1013 and S1000 cases of the older fill methods. When it
        /// is null or empty after their column loop, those methods fall back to the RTF body in the
        /// N1009 column.
        /// </summary>
        string m_strBody;
        public string strBody
        {
            get { return m_strBody; }
            internal set { m_strBody = value; }
        }

        /// <summary>
        /// Set only by the RTF fallback of SetMessageTableFields, alongside m_oJournal.RTFBody.
        /// </summary>
        string m_strRTFBody;
        public string strRTFBody
        {
            get { return m_strRTFBody; }
            internal set { m_strRTFBody = value; }
        }

        #region 2016 Variables

        /// <summary>
        /// The fill methods put recipients on m_oJournal.To, CC and BCC as strings returned by
        /// EdbRecipient.GetRecepients. These three arrays are not filled by them.
        /// </summary>
        EdbRecipient[] m_objTo;
        public EdbRecipient[] To
        {
            get { return m_objTo; }
            internal set { m_objTo = value; }
        }

        EdbRecipient[] m_objCC;
        public EdbRecipient[] CC
        {
            get { return m_objCC; }
            internal set { m_objCC = value; }
        }

        EdbRecipient[] m_objBCC;
        public EdbRecipient[] BCC
        {
            get { return m_objBCC; }
            internal set { m_objBCC = value; }
        }

        /// <summary>
        /// Set by many column keys together with m_oJournal.EntryID, both to the same string. After
        /// each column with a value, a still-null EntryType becomes "Phone Call", so it stays null
        /// only when no column had a value.
        /// </summary>
        string m_strEntryType;
        public string EntryType
        {
            get { return m_strEntryType; }
            internal set { m_strEntryType = value; }
        }

        /// <summary>
        /// The fill methods write companies to m_oJournal.Companies and do not set this property.
        /// </summary>
        string m_strCompanies;
        public string Companies
        {
            get { return m_strCompanies; }
            internal set { m_strCompanies = value; }
        }

        /// <summary>
        /// Used as scratch by the categories cases of SetMessageTableFields. It is loaded, passed
        /// through GetCommaSeperated, copied to m_oJournal.Categories and set back to null.
        /// </summary>
        string m_strCategories;
        public string Categories
        {
            get { return m_strCategories; }
            internal set { m_strCategories = value; }
        }

        #endregion

        public EdbAttachment[] objJrnlAttachment;
        /// <summary>
        /// Only stores the shared variables and sets Importance. m_oJournal stays null until a fill
        /// method runs.
        /// </summary>
        internal EdbJounal(EdbEngine.ApplicationVariables p_appVariables)
        {
            m_appVariables = p_appVariables;
            Importance = 1;
        }

        #region For 2007

        /// <summary>
        /// Fills a new m_oJournal from the columns of one message-table row. Each key whose list
        /// has a non-null first value goes through the switch, and several keys count only for a
        /// given m_appVariables.m_intPageSize. Keys are visited in the dictionary's order, so where
        /// several keys write the same field the later one wins. An exception in one key is logged
        /// and the loop goes on. If there is no body text after the loop, the N1009 column is
        /// decoded as RTF. Returns true once both steps finish, and false only when an exception
        /// reaches the outer handler.
        /// </summary>
        internal bool SetMessageTableFields(ref Dictionary<string, ArrayList> p_dictColVal, ref string p_strTableName)
        {
            bool l_bReturnValue = false;

            try
            {
                m_oJournal = new JournalItem();
                m_oJournal.m_objIPMClassType = IPMClassType.ipmJournal;

                foreach (string l_strKey in p_dictColVal.Keys)
                {
                    ArrayList l_arrColVal = p_dictColVal[l_strKey];
                    try
                    {

                        // An empty list makes l_arrColVal[0] throw. The per-key handler logs that
                        // and the loop moves on to the next key.
                        if ((l_arrColVal != null) && (l_arrColVal[0] != null))
                        {
                            switch (l_strKey)
                            {
                                // The stored number is raised by one, so a stored 1 becomes
                                // Importance 2 and a stored 0 becomes 1. A value that is not an
                                // integer is logged and the importance is left as it was.
                                case "L26":
                                    try
                                    {
                                        m_oJournal.Importance = int.Parse(l_arrColVal[0].ToString());
                                        m_oJournal.Importance += 1;
                                    }
                                    catch (Exception l_ex)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(l_ex.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(l_ex.StackTrace);
                                    }
                                    break;
                                // Any of these keys sets the duration from its text. A value that
                                // is not an integer is ignored without a log, and when several
                                // keys are present the last one in dictionary order wins.
                                case "L8298":
                                case "L8227":
                                case "L8331":
                                case "L8346":
                                case "L8236":
                                case "L8238":
                                case "L8239":
                                case "L823b":
                                    try
                                    {
                                        string l_strDuration = Convert.ToString(l_arrColVal[0]);
                                        m_oJournal.Duration = int.Parse(l_strDuration);
                                    }
                                    catch (Exception )
                                    {

                                    }
                                    break;
                                // The value's text is stored as the sender address as is.
                                case "S42":
                                    m_oJournal.SenderEmailAddress = l_arrColVal[0].ToString();
                                    break;
                                // Se1d and S70 both write the subject, so when both are present
                                // the later key in the dictionary wins.
                                case "Se1d":
                                    m_oJournal.Subject = l_arrColVal[0].ToString();
                                    break;
                                case "S70":
                                    m_oJournal.Subject = l_arrColVal[0].ToString();
                                    break;
                                // The folder ID text becomes the key of the per-folder table in
                                // AddItemToGlobalHash.
                                case "Q6748":
                                    strFolderId = l_arrColVal[0].ToString();
                                    break;
                                case "N67b0":
                                    strJournalId = l_arrColVal[0].ToString();
                                    break;
                                // Reads the attachment ID list from the dictionary again and
                                // splits it with EdbAttachment.GetAttachmentIds. Each ID is then
                                // looked up in p_strTableName. An exception anywhere in here ends
                                // the attachment work silently, and attachments already added stay
                                // on the journal.
                                case "N67b3":
                                    {
                                        try
                                        {
                                            ArrayList l_alTmpAttachIDs = p_dictColVal["N67b3"];

                                            if (l_alTmpAttachIDs[0] != null)
                                            {
                                                string l_strAllAttachIDs = l_alTmpAttachIDs[0].ToString();
                                                string[] l_arrIDs = null;

                                                if (EdbAttachment.GetAttachmentIds(l_strAllAttachIDs, out l_arrIDs))
                                                {
                                                    if (l_arrIDs != null)
                                                    {
                                                        // Both lists are created only when IDs were parsed.
                                                        // With no IDs, m_attachOffsetList keeps whatever it
                                                        // held before.
                                                        m_oJournal.Attachments = new ArrayList();
                                                        m_attachOffsetList = new ArrayList();

                                                        for (int iLoop = 0; iLoop < l_arrIDs.Length; iLoop++)
                                                        {
                                                            Attachment l_objAttachment = null;
                                                            // The result comes back through the out parameter
                                                            // and can be null, which is logged below and
                                                            // skipped.
                                                            EdbAttachment.GetAttachment(l_arrIDs[iLoop], false, p_strTableName, out l_objAttachment, m_appVariables);
                                                            if (l_objAttachment != null)
                                                            {
                                                                // An attachment is dropped only when all five checks
                                                                // hold: no data array, no file name, no extension,
                                                                // size 0 and not embedded. One with just a file
                                                                // name, for example, is kept.
                                                                if (l_objAttachment.AsArray == null &&
                                                                    string.IsNullOrEmpty(l_objAttachment.FileName) &&
                                                                    string.IsNullOrEmpty(l_objAttachment.Extension) &&
                                                                    (l_objAttachment.FileSize == 0) &&
                                                                    l_objAttachment.IsEmbeded == false)
                                                                {
                                                                    // Attachment with no useful information will not be Added
                                                                }
                                                                else
                                                                {
                                                                    // Only the last part of the AttachmentID carries the
                                                                    // raw ID. The other four parts are empty strings.
                                                                    l_objAttachment.Attachment_ID = new AttachmentID("", "", "", "", l_arrIDs[iLoop]);
                                                                    m_oJournal.Attachments.Add(l_objAttachment);
                                                                    // The offset record pairs the table name and
                                                                    // attachment ID with m_messageID and the file name.
                                                                    // It is added in step with the attachment, so both
                                                                    // lists keep the same order.
                                                                    EdbEngine.AttachmentOffset l_attachment = new EdbEngine.AttachmentOffset(p_strTableName,
                                                                        l_arrIDs[iLoop], m_messageID, l_objAttachment.FileName);
                                                                    m_attachOffsetList.Add(l_attachment);
                                                                }

                                                            }
                                                            else
                                                            {
                                                                EdbEngine.ObjectHolder.m_objLogFile.Info("Attachment object null");
                                                            }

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
                                // S829e and S829f count only when the page size is 4096. Like the
                                // other entry keys below, they write the same text to EntryType
                                // and m_oJournal.EntryID.
                                case "S829e":
                                    if (m_appVariables.m_intPageSize != 4096) break;
                                    EntryType = l_arrColVal[0].ToString();
                                    m_oJournal.EntryID = l_arrColVal[0].ToString();
                                    break;
                                case "S829f":
                                    if (m_appVariables.m_intPageSize != 4096) break;
                                    EntryType = l_arrColVal[0].ToString();
                                    m_oJournal.EntryID = l_arrColVal[0].ToString();
                                    break;
                                // These four keys count only when the page size is 8192.
                                case "S801a":
                                    if (m_appVariables.m_intPageSize != 8192) break;
                                    EntryType = l_arrColVal[0].ToString();
                                    m_oJournal.EntryID = l_arrColVal[0].ToString();
                                    break;
                                case "S8231":
                                    if (m_appVariables.m_intPageSize != 8192) break;
                                    EntryType = l_arrColVal[0].ToString();
                                    m_oJournal.EntryID = l_arrColVal[0].ToString();
                                    break;
                                case "S8036":
                                    if (m_appVariables.m_intPageSize != 8192) break;
                                    EntryType = l_arrColVal[0].ToString();
                                    m_oJournal.EntryID = l_arrColVal[0].ToString();
                                    break;
                                case "S8236":
                                    if (m_appVariables.m_intPageSize != 8192) break;
                                    EntryType = l_arrColVal[0].ToString();
                                    m_oJournal.EntryID = l_arrColVal[0].ToString();
                                    break;
                                // The remaining entry keys have no page-size check, so they apply
                                // for every page size.
                                case "S832b":
                                    EntryType = l_arrColVal[0].ToString();
                                    m_oJournal.EntryID = l_arrColVal[0].ToString();
                                    break;
                                case "S8221":
                                    EntryType = l_arrColVal[0].ToString();
                                    m_oJournal.EntryID = l_arrColVal[0].ToString();
                                    break;
                                case "S8341":
                                    EntryType = l_arrColVal[0].ToString();
                                    m_oJournal.EntryID = l_arrColVal[0].ToString();
                                    break;
                                case "S8340":
                                    EntryType = l_arrColVal[0].ToString();
                                    m_oJournal.EntryID = l_arrColVal[0].ToString();
                                    break;
                                case "S832f":
                                    EntryType = l_arrColVal[0].ToString();
                                    m_oJournal.EntryID = l_arrColVal[0].ToString();
                                    break;
                                case "S8330":
                                    EntryType = l_arrColVal[0].ToString();
                                    m_oJournal.EntryID = l_arrColVal[0].ToString();
                                    break;
                                case "S8232":
                                    EntryType = l_arrColVal[0].ToString();
                                    m_oJournal.EntryID = l_arrColVal[0].ToString();
                                    break;
                                case "S8233":
                                    EntryType = l_arrColVal[0].ToString();
                                    m_oJournal.EntryID = l_arrColVal[0].ToString();
                                    break;
                                // MS813a sets companies for any page size. MS8028 and MS800c count
                                // only when the page size is 8192.
                                case "MS813a":
                                    m_oJournal.Companies = l_arrColVal[0].ToString();
                                    break;
                                case "MS8028":
                                    if (m_appVariables.m_intPageSize != 8192) break;
                                    m_oJournal.Companies = l_arrColVal[0].ToString();
                                    break;
                                case "MS800c":
                                    if (m_appVariables.m_intPageSize != 8192) break;
                                    m_oJournal.Companies = l_arrColVal[0].ToString();
                                    break;
                                // The column value is read only when the page size is 8192.
                                // GetCommaSeperated reshapes the text, characters from
                                // Path.GetInvalidPathChars are removed, and the result goes to
                                // m_oJournal.Categories before Categories is reset to null.
                                case "MS8008":
                                    {
                                        if (m_appVariables.m_intPageSize == 8192)
                                        {
                                            Categories = l_arrColVal[0].ToString();
                                        }
                                        Categories = GetCommaSeperated(Categories);
                                        // Removes each invalid path character wherever it occurs.
                                        // For example, "Work\0Home" loses its NUL and becomes
                                        // "WorkHome".
                                        foreach (char l_chInvalid in Path.GetInvalidPathChars())
                                        {
                                            if (Categories.Contains(l_chInvalid.ToString()))
                                            {
                                                Categories = Categories.Replace(l_chInvalid.ToString(), "");
                                            }
                                        }
                                        m_oJournal.Categories = Categories;
                                        Categories = null;
                                    }
                                    break;
                                // Same as MS8008, but without removing invalid path characters.
                                case "MS8025":
                                    {
                                        if (m_appVariables.m_intPageSize == 8192)
                                        {
                                            Categories = l_arrColVal[0].ToString();
                                        }
                                        Categories = GetCommaSeperated(Categories);
                                        m_oJournal.Categories = Categories;
                                        Categories = null;
                                    }
                                    break;
                                // Reads the column for any page size, then reshapes it the same
                                // way.
                                case "MS80db":
                                    {
                                        Categories = l_arrColVal[0].ToString();
                                        Categories = GetCommaSeperated(Categories);
                                        m_oJournal.Categories = Categories;
                                        Categories = null;
                                    }
                                    break;
                                // Any text other than true, in any casing, clears the flag; "1" is
                                // one example.
                                case "Be1b":
                                    // The comparison ignores case, so "True" and "true" both set
                                    // the flag.
                                    if (l_arrColVal[0].ToString().ToLower().Equals("true")) boolHasAttachment = true;
                                    else boolHasAttachment = false;
                                    break;
                                // A byte array is used as it is, and anything else is taken as hex
                                // text and turned into bytes by the helper. The bytes are read as
                                // ASCII, so any byte above 0x7F becomes '?'. BodyFormat 2 is set
                                // even when no bytes came out.
                                case "N1013":
                                    {
                                        string l_strValue = null;
                                        byte[] l_arrBody = null;
                                        ASCIIEncoding l_objEncoding = null;
                                        try
                                        {
                                            // The type name of a byte array is "System.Byte[]", so
                                            // this test is true only for byte[] values.
                                            if (l_arrColVal[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                            {
                                                l_arrBody = (byte[])l_arrColVal[0];
                                            }
                                            else
                                            {
                                                l_strValue = l_arrColVal[0].ToString();
                                                l_arrBody = m_appVariables.m_objHelper.HexStringToByteArray(l_strValue);
                                            }
                                            l_objEncoding = new ASCIIEncoding();
                                            if (l_arrBody != null)
                                            {
                                                strBody = l_objEncoding.GetString(l_arrBody);
                                            }
                                            // When the helper returned null, strBody keeps its
                                            // earlier value, and that value is what goes to
                                            // HTMLBody.
                                            m_oJournal.HTMLBody = strBody;
                                            m_oJournal.BodyFormat = 2;

                                        }
                                        catch (Exception l_ex)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(l_ex.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(l_ex.StackTrace);
                                        }
                                        break;
                                    }
                                // Unlike N1013, a value that is not a byte array is used as text
                                // directly, with no hex conversion. N1013 and S1000 both write
                                // HTMLBody, so the later of the two in the dictionary wins.
                                case "S1000":
                                    if (l_arrColVal[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                    {
                                        byte[] l_btTmpData = (byte[])l_arrColVal[0];
                                        if (l_btTmpData != null)
                                            strBody = System.Text.Encoding.ASCII.GetString(l_btTmpData);
                                    }
                                    else
                                    {
                                        strBody = l_arrColVal[0].ToString();
                                    }

                                    m_oJournal.HTMLBody = strBody;
                                    m_oJournal.BodyFormat = 2;
                                    break;
                                // The number is a Windows file time, counted in 100-nanosecond
                                // ticks from the file-time origin, and DateTime.FromFileTime turns
                                // it into local time. For example, 864000000000 is one day past
                                // the origin. This key counts only when the page size is 4096, and
                                // a negative or non-numeric value is logged.
                                case "T8199":
                                    try
                                    {
                                        if (m_appVariables.m_intPageSize == 4096)
                                        {
                                            long l_lngResult = System.Convert.ToInt64(l_arrColVal[0].ToString());
                                            m_oJournal.Start = System.DateTime.FromFileTime(l_lngResult);
                                        }

                                    }
                                    catch (Exception l_ex)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(l_ex.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(l_ex.StackTrace);
                                    }
                                    break;
                                // T81be and T81cd count only when the page size is 8192, and T8144
                                // only when it is 32768. Whichever start key comes last in the
                                // dictionary sets m_oJournal.Start.
                                case "T81be":
                                    try
                                    {
                                        if (m_appVariables.m_intPageSize == 8192)
                                        {
                                            long l_lngResult = System.Convert.ToInt64(l_arrColVal[0].ToString());
                                            m_oJournal.Start = System.DateTime.FromFileTime(l_lngResult);
                                        }

                                    }
                                    catch (Exception l_ex)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(l_ex.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(l_ex.StackTrace);
                                    }
                                    break;
                                case "T81cd":
                                    try
                                    {
                                        if (m_appVariables.m_intPageSize == 8192)
                                        {
                                            long l_lngResult = System.Convert.ToInt64(l_arrColVal[0].ToString());
                                            m_oJournal.Start = System.DateTime.FromFileTime(l_lngResult);
                                        }
                                    }
                                    catch (Exception l_ex)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(l_ex.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(l_ex.StackTrace);
                                    }
                                    break;
                                case "T8144":
                                    try
                                    {
                                        if (m_appVariables.m_intPageSize == 32768)
                                        {
                                            long l_lngResult = System.Convert.ToInt64(l_arrColVal[0].ToString());
                                            m_oJournal.Start = System.DateTime.FromFileTime(l_lngResult);
                                        }
                                    }
                                    catch (Exception l_ex)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(l_ex.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(l_ex.StackTrace);
                                    }
                                    break;
                                // T8225 has no page-size check, so it sets the start for every
                                // page size.
                                case "T8225":
                                    try
                                    {
                                        long l_lngResult = System.Convert.ToInt64(l_arrColVal[0].ToString());
                                        m_oJournal.Start = System.DateTime.FromFileTime(l_lngResult);
                                    }
                                    catch (Exception l_ex)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(l_ex.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(l_ex.StackTrace);
                                    }
                                    break;
                                // Same file-time conversion as the start keys, stored as the end
                                // time.
                                case "T8226":
                                    try
                                    {
                                        long l_lngResult = Convert.ToInt64(l_arrColVal[0].ToString());
                                        m_oJournal.End = System.DateTime.FromFileTime(l_lngResult);
                                    }
                                    catch (Exception l_ex)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(l_ex.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(l_ex.StackTrace);
                                    }
                                    break;
                                // The class text goes both to strType, which later decides whether
                                // a folder-table row is made, and to m_oJournal.MessageClass.
                                case "S1a":
                                    strType = l_arrColVal[0].ToString();
                                    m_oJournal.MessageClass = l_arrColVal[0].ToString();
                                    break;
                                // Recipient data that is empty or starts with "0000" is skipped,
                                // leaving To, CC and BCC as they were. Otherwise GetRecepients
                                // fills the three strings through ref, and each is stored even if
                                // it stays null.
                                case "N67b4":
                                    try
                                    {
                                        string l_strTo = null;
                                        string l_strCC = null;
                                        string l_strBCC = null;
                                        string l_strData = l_arrColVal[0].ToString();
                                        if (!(l_strData.StartsWith("0000") || l_strData == ""))
                                        {
                                            EdbRecipient.GetRecepients(l_strData, ref l_strTo, ref l_strCC, ref l_strBCC,m_appVariables);
                                            m_oJournal.To = l_strTo;
                                            m_oJournal.CC = l_strCC;
                                            m_oJournal.BCC = l_strBCC;
                                            l_strData = null;
                                            l_strTo = null;
                                            l_strCC = null;
                                            l_strBCC = null;
                                        }
                                    }
                                    catch (Exception l_ex)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(l_ex.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(l_ex.StackTrace);
                                    }
                                    break;
                            }

                            // Runs after every column with a value, so EntryType is null only
                            // while no such column has been seen. A later entry key still
                            // overwrites "Phone Call".
                            if (EntryType == null)
                            {
                                EntryType = "Phone Call";
                            }
                        }

                    }
                    catch (Exception l_ex)
                    {
                        // Logged at error level, and the loop carries on with the next key.
                        EdbEngine.ObjectHolder.m_objLogFile.Error(l_ex.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(l_ex.StackTrace);
                    }
                }
                // The RTF fallback runs only when the column loop produced no body text.
                if ((strBody == null) || (strBody == ""))
                {
                    ArrayList l_arrColVal = null;
                    if (p_dictColVal.ContainsKey("N1009"))//to read the RTF body from the database
                    {
                        // A key that is present with a null list makes l_arrColVal[0] throw
                        // outside the inner try. The outer handler logs it and the method returns
                        // false.
                        l_arrColVal = p_dictColVal["N1009"];
                        if (l_arrColVal[0] != null)
                        {
                            try
                            {
                                byte[] l_code = null;
                                // Raw bytes are used as they are, and other values are treated as
                                // hex text.
                                if (l_arrColVal[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                {
                                    l_code = (byte[])l_arrColVal[0];
                                }
                                else
                                {
                                    l_code = m_appVariables.m_objHelper.HexStringToByteArray(l_arrColVal[0].ToString());
                                }
                                string rtfValue;
                                // The helper reports success through its return value, and only
                                // then are the RTF text and BodyFormat 3 stored. A failure here,
                                // thrown or reported, leaves the body unchanged without a log.
                                if (l_code != null && m_appVariables.m_objHelper.LzfuDecoderVersion2(l_code, out rtfValue))
                                {
                                    strRTFBody = rtfValue;
                                    m_oJournal.RTFBody = strRTFBody;
                                    m_oJournal.BodyFormat = 3;
                                }
                            }
                            catch (Exception)
                            {

                            }
                        }
                    }

                }
                // Reached only when nothing escaped to the outer handler.
                l_bReturnValue = true;
            }
            catch (Exception l_ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(l_ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(l_ex.StackTrace);
            }
            return l_bReturnValue;
        }

        #region Categories

        /// <summary>
        /// Get Value
        /// </summary>
        private string GetCommaSeperated(string p_strCategories)
        {
            // A category string without a comma is returned as is. Otherwise its UTF-8 bytes are
            // read as a run of values, and each even difference between neighbouring bytes,
            // halved, is added to a list of lengths; the first odd difference ends the run.
            // Reading then restarts just behind the run and takes a block of each length in turn,
            // decodes it with UTF-7 and appends a comma. Finally all remaining bytes are appended.
            // Any exception is logged and the text built so far is returned, which is "" if the
            // run never ended.
            string l_strCategories = p_strCategories;
            byte[] l_arrCategories = System.Text.Encoding.UTF8.GetBytes(l_strCategories);
            string l_strTmpCategories = "";
            byte l_bTmp1 = 0, l_bTmp2 = 0;
            int l_iTmp = 0;
            int loop = 0;
            int l_iTmpResult = 0;
            ArrayList l_lstResult = null;
            int l_iCount = 0;
            bool l_bNegativeFlag = false;
            try
            {
                using (MemoryStream memstrm = new MemoryStream(l_arrCategories))
                using (BinaryReader reader = new BinaryReader(memstrm))
                {
                    if (p_strCategories.Contains(","))
                    {
                        l_lstResult = new ArrayList();
                        while (true)
                        {
                            loop++;
                            // Only the first pass starts at position 0. It reads two bytes so that
                            // the first difference can be taken.
                            if (reader.BaseStream.Position == 0)
                            {
                                l_bTmp1 = reader.ReadByte();
                                l_bTmp2 = reader.ReadByte();

                                l_iCount += 2;
                            }
                            else
                            {
                                // Later passes slide by one byte: the old second byte becomes the
                                // first, and the next byte is read. A byte of 0xC2 or more, a
                                // UTF-8 lead byte, is skipped and the byte after it is used
                                // instead. The count rises by one for each byte read.
                                l_bTmp1 = l_bTmp2;
                                l_bTmp2 = reader.ReadByte();
                                l_iCount += 1;
                                if (l_bTmp2 >= 0xC2)
                                {
                                    l_bTmp2 = reader.ReadByte();
                                    l_iCount += 1;
                                }
                            }

                            // For example, leading bytes 0x02, 0x06, 0x07 first give a difference
                            // of 4, stored as length 2. The next difference is 1, which is odd and
                            // ends the run after three bytes.
                            l_iTmp = l_bTmp2 - l_bTmp1;

                            // The loop has no other exit. If the bytes run out first, ReadByte
                            // throws and the outer handler returns "".
                            if (l_iTmp % 2 != 0)
                            {
                                break;
                            }
                            l_iTmpResult = (l_iTmp / 2);
                            l_lstResult.Add(l_iTmpResult);
                        }
                        // A negative length in the list moves the restart position back by one
                        // more byte.
                        for (int i = 0; i < l_lstResult.Count; i++)
                        {
                            if ((int.Parse(l_lstResult[i].ToString()) < 0))
                            {
                                l_bNegativeFlag = true;
                            }
                        }
                        // Continuing the example, three bytes were read and no length is negative,
                        // so reading restarts at offset 2. If a length had been negative, it would
                        // restart at offset 1.
                        if (l_bNegativeFlag)
                        {
                            reader.BaseStream.Position = l_iCount - 2;
                        }
                        else
                        {
                            reader.BaseStream.Position = l_iCount - 1;
                        }


                        // Each length takes that many bytes, decoded as UTF-7, with a comma
                        // appended. In the example, one 2-byte block is taken from offset 2, then
                        // everything from offset 4 on is appended. A negative length makes
                        // ReadBytes throw, and the text built so far is returned.
                        for (int i = 0; i < l_lstResult.Count; i++)
                        {
                            int l_iLenResult = 0;
                            l_iLenResult = int.Parse(l_lstResult[i].ToString());
                            byte[] l_baTmp = reader.ReadBytes(l_iLenResult);
                            l_strTmpCategories = l_strTmpCategories + System.Text.Encoding.UTF7.GetString(l_baTmp)+",";
                        }

                        byte[] l_baRemaining = reader.ReadBytes((int)(reader.BaseStream.Length - reader.BaseStream.Position));
                        l_strTmpCategories += System.Text.Encoding.UTF7.GetString(l_baRemaining);
                    }
                    else
                    {
                        l_strTmpCategories = p_strCategories;
                    }
                }
            }
            catch (Exception l_ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(l_ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(l_ex.StackTrace);
            }
            return l_strTmpCategories;
        }

        #endregion

        /// <summary>
        /// Appends to a CSV file named after the column in a fixed folder, creating an empty file
        /// first if none exists. When the column has a value, it writes a blank line, then the
        /// value read as a file time in local time, a comma and strSubject. There is no handler, so
        /// a missing folder or a non-numeric value throws to the caller.
        /// </summary>
        private void addColValues(string colName, ref Dictionary<string, ArrayList> p_dictColVal)
        {
            ArrayList colVal = null;
            StreamWriter w = null;
            if (!File.Exists(@"D:\Column  Information\" + colName + ".csv"))
            {
                w = File.CreateText(@"D:\Column  Information\" + colName + ".csv");
                w.Close();
            }
            using (w = File.AppendText(@"D:\Column  Information\" + colName + ".csv"))
            {
                if (p_dictColVal.TryGetValue(colName, out colVal) && colVal[0] != null)
                {
                    w.WriteLine("");
                    DateTime date = DateTime.FromFileTime(long.Parse(colVal[0].ToString()));

                    w.WriteLine(date.ToString() + "," + strSubject);
                }
                w.Close();
            }
        }

#endregion

        /// <summary>
        /// Same flow as SetMessageTableFields, with another set of column keys and no page-size
        /// checks. It differs in detail: some duration keys apply only while the duration is 0, and
        /// categories are copied without reshaping. S1000 converts non-byte values from hex,
        /// recipient data is not checked for a "0000" prefix, and the RTF fallback sets only
        /// m_oJournal.RTFBody. Returns true unless an exception reaches the outer handler.
        /// </summary>
        internal bool SetMessageTableFields_2010(ref Dictionary<string, ArrayList> p_dictColVal, ref string p_strTableName)
        {
            bool l_bReturnValue = false;

            try
            {
                m_oJournal = new JournalItem();
                m_oJournal.m_objIPMClassType = IPMClassType.ipmJournal;

                foreach (string l_strKey in p_dictColVal.Keys)
                {
                    ArrayList l_arrColVal = p_dictColVal[l_strKey];
                    try
                    {
                        if ((l_arrColVal != null) && (l_arrColVal[0] != null))
                        {
                            switch (l_strKey)
                            {
                                // As in SetMessageTableFields, the stored importance is raised by
                                // one.
                                case "L26":
                                    try
                                    {
                                        m_oJournal.Importance = int.Parse(l_arrColVal[0].ToString());
                                        m_oJournal.Importance += 1;
                                    }
                                    catch (Exception l_ex)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(l_ex.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(l_ex.StackTrace);
                                    }
                                    break;
                                // L8210, L8130, L811a and L826a set the duration whenever they
                                // parse, while L8129 and L8112 fill it only while it is 0. The
                                // result depends on dictionary order. With L8129 first holding 30
                                // and L8210 after it holding 45, the duration ends at 45. In the
                                // reverse order, L8129 leaves 45 in place.
                                case "L8210":
                                    try
                                    {
                                        string l_strDuration = Convert.ToString(l_arrColVal[0]);
                                        m_oJournal.Duration = int.Parse(l_strDuration);
                                    }
                                    catch (Exception)
                                    {

                                    }
                                    break;
                                // Sets the duration only while no earlier key gave a nonzero
                                // value.
                                case "L8129":
                                    try
                                    {
                                        if (m_oJournal.Duration == 0)
                                        {
                                            string l_strDuration = Convert.ToString(l_arrColVal[0]);
                                            m_oJournal.Duration = int.Parse(l_strDuration);
                                        }
                                    }
                                    catch (Exception)
                                    {

                                    }
                                    break;
                                case "L8112":
                                    try
                                    {
                                        if (m_oJournal.Duration == 0)
                                        {
                                            string l_strDuration = Convert.ToString(l_arrColVal[0]);
                                            m_oJournal.Duration = int.Parse(l_strDuration);
                                        }
                                    }
                                    catch (Exception)
                                    {

                                    }
                                    break;
                                case "L8130":
                                    try
                                    {
                                        string l_strDuration = Convert.ToString(l_arrColVal[0]);
                                        m_oJournal.Duration = int.Parse(l_strDuration);
                                        l_strDuration = null;
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    break;
                                case "L811a":
                                    try
                                    {
                                        string l_strDuration = Convert.ToString(l_arrColVal[0]);
                                        m_oJournal.Duration = int.Parse(l_strDuration);
                                        l_strDuration = null;
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    break;
                                case "L826a":
                                    try
                                    {
                                        string l_strDuration = Convert.ToString(l_arrColVal[0]);
                                        m_oJournal.Duration = int.Parse(l_strDuration);
                                        l_strDuration = null;
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    break;
                                case "S42":
                                    m_oJournal.SenderEmailAddress = l_arrColVal[0].ToString();
                                    break;
                                case "Se1d":
                                    m_oJournal.Subject = l_arrColVal[0].ToString();
                                    break;
                                case "S70":
                                    m_oJournal.Subject = l_arrColVal[0].ToString();
                                    break; 
                                case "Q6748":
                                    strFolderId = l_arrColVal[0].ToString();
                                    break;
                                case "N67b0":
                                    strJournalId = l_arrColVal[0].ToString();
                                    break;
                                // Same attachment handling as SetMessageTableFields. IDs come from
                                // GetAttachmentIds, and entries that are not embedded and have no
                                // data, name, extension or size are dropped. Each kept attachment
                                // gets one offset record.
                                case "N67b3":
                                    {
                                        try
                                        {
                                            ArrayList l_alTmpAttachIDs = p_dictColVal["N67b3"];

                                            if (l_alTmpAttachIDs[0] != null)
                                            {
                                                string l_strAllAttachIDs = l_alTmpAttachIDs[0].ToString();
                                                string[] l_arrIDs = null;

                                                if (EdbAttachment.GetAttachmentIds(l_strAllAttachIDs, out l_arrIDs))
                                                {
                                                    if (l_arrIDs != null)
                                                    {
                                                        m_oJournal.Attachments = new ArrayList();
                                                        m_attachOffsetList = new ArrayList();

                                                        for (int iLoop = 0; iLoop < l_arrIDs.Length; iLoop++)
                                                        {
                                                            Attachment l_objAttachment = null;
                                                            EdbAttachment.GetAttachment(l_arrIDs[iLoop], false, p_strTableName, out l_objAttachment, m_appVariables);
                                                            if (l_objAttachment != null)
                                                            {
                                                                if (l_objAttachment.AsArray == null &&
                                                                    string.IsNullOrEmpty(l_objAttachment.FileName) &&
                                                                    string.IsNullOrEmpty(l_objAttachment.Extension) &&
                                                                    (l_objAttachment.FileSize == 0) &&
                                                                    l_objAttachment.IsEmbeded == false)
                                                                {
                                                                    // Attachment with no useful information will not be Added
                                                                }
                                                                else
                                                                {
                                                                    l_objAttachment.Attachment_ID = new AttachmentID("", "", "", "", l_arrIDs[iLoop]);
                                                                    m_oJournal.Attachments.Add(l_objAttachment);
                                                                    EdbEngine.AttachmentOffset l_attachment = new EdbEngine.AttachmentOffset(p_strTableName,
                                                                        l_arrIDs[iLoop], m_messageID, l_objAttachment.FileName);
                                                                    m_attachOffsetList.Add(l_attachment);
                                                                }

                                                            }
                                                            else
                                                            {
                                                                EdbEngine.ObjectHolder.m_objLogFile.Info("Attachment object null");
                                                            }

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
                                // All four entry keys write the same text to EntryType and
                                // m_oJournal.EntryID, so the later key in the dictionary wins.
                                case "S8015"://For 2010 Type
                                    EntryType = l_arrColVal[0].ToString();
                                    m_oJournal.EntryID = l_arrColVal[0].ToString();
                                    break;
                                case "S8115":
                                    EntryType = l_arrColVal[0].ToString();
                                    m_oJournal.EntryID = l_arrColVal[0].ToString();
                                    break;
                                case "S812d":
                                    EntryType = l_arrColVal[0].ToString();
                                    m_oJournal.EntryID = l_arrColVal[0].ToString();
                                    break;
                                case "S801e":
                                    EntryType = l_arrColVal[0].ToString();
                                    m_oJournal.EntryID = l_arrColVal[0].ToString();
                                    break;
                                // Companies and categories are copied as plain text, without
                                // GetCommaSeperated and without removing invalid path characters.
                                case "MS8007":
                                    m_oJournal.Companies = l_arrColVal[0].ToString();
                                    break;
                                case "MS8010":
                                    m_oJournal.Companies = l_arrColVal[0].ToString();
                                    break;
                                case "MS8003":
                                    m_oJournal.Categories = l_arrColVal[0].ToString();
                                    break;
                                case "MS800e":
                                    m_oJournal.Categories = l_arrColVal[0].ToString();
                                    break;
                                case "Be1b":
                                    if (l_arrColVal[0].ToString().ToLower().Equals("true"))
                                        boolHasAttachment = true;
                                    else
                                        boolHasAttachment = false;
                                    break;
                                // Same decoding as in SetMessageTableFields, except that a null
                                // byte array is not checked. GetString then throws, the handler
                                // logs it, and HTMLBody keeps its earlier value.
                                case "N1013":
                                    {
                                        string l_strValue = null;
                                        byte[] l_arrBody = null;
                                        ASCIIEncoding l_objEncoding = null;
                                        try
                                        {
                                            if (l_arrColVal[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                            {
                                                l_arrBody = (byte[])l_arrColVal[0];
                                            }
                                            else
                                            {
                                                l_strValue = l_arrColVal[0].ToString();
                                                l_arrBody = m_appVariables.m_objHelper.HexStringToByteArray(l_strValue);
                                            }
                                            l_objEncoding = new ASCIIEncoding();
                                            strBody = l_objEncoding.GetString(l_arrBody);
                                            m_oJournal.HTMLBody = strBody;
                                            m_oJournal.BodyFormat = 2;

                                        }
                                        catch (Exception l_ex)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(l_ex.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(l_ex.StackTrace);
                                        }
                                        break;
                                    }
                                // Unlike SetMessageTableFields, a value that is not a byte array
                                // is converted from hex first. The case has no handler of its own,
                                // so a failure goes to the per-key handler and is logged at error
                                // level.
                                case "S1000":
                                    string l_strll = null;
                                    byte[] l_btTmpData = null;
                                    System.Text.ASCIIEncoding l_objEncod = null;
                                    if (l_arrColVal[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                    {
                                        l_btTmpData = (byte[])l_arrColVal[0];
                                    }
                                    else
                                    {
                                        l_strll = l_arrColVal[0].ToString();
                                        l_btTmpData = m_appVariables.m_objHelper.HexStringToByteArray(l_strll);
                                    }
                                    l_objEncod = new ASCIIEncoding();
                                    strBody = l_objEncod.GetString(l_btTmpData);
                                                                      
                                    m_oJournal.HTMLBody = strBody;
                                    m_oJournal.BodyFormat = 2;
                                    break;
                                // These five start keys apply for any page size, and the last one
                                // present in the dictionary sets m_oJournal.Start.
                                case "T80a9":
                                    try
                                    {
                                        long l_lngResult = System.Convert.ToInt64(l_arrColVal[0].ToString());
                                        m_oJournal.Start = System.DateTime.FromFileTime(l_lngResult);
                                    }

                                    catch (Exception l_ex)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(l_ex.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(l_ex.StackTrace);
                                    }
                                    break;
                                case "T820e":
                                    try
                                    {
                                        long l_lngResult = System.Convert.ToInt64(l_arrColVal[0].ToString());
                                        m_oJournal.Start = System.DateTime.FromFileTime(l_lngResult);
                                    }

                                    catch (Exception l_ex)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(l_ex.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(l_ex.StackTrace);
                                    }
                                    break;
                                case "T8094":
                                    try
                                    {
                                        long l_lngResult = System.Convert.ToInt64(l_arrColVal[0].ToString());
                                        m_oJournal.Start = System.DateTime.FromFileTime(l_lngResult);
                                    }
                                    catch (Exception l_ex)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(l_ex.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(l_ex.StackTrace);
                                    }
                                    break;
                                case "T8095":
                                    try
                                    {
                                        long l_lngResult = System.Convert.ToInt64(l_arrColVal[0].ToString());
                                        m_oJournal.Start = System.DateTime.FromFileTime(l_lngResult);
                                    }
                                    catch (Exception l_ex)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(l_ex.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(l_ex.StackTrace);
                                    }
                                    break;
                                case "T8089":
                                    try
                                    {
                                        long l_lngResult = System.Convert.ToInt64(l_arrColVal[0].ToString());
                                        m_oJournal.Start = System.DateTime.FromFileTime(l_lngResult);
                                    }
                                    catch (Exception l_ex)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(l_ex.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(l_ex.StackTrace);
                                    }
                                    break;
                                // End time from a file time, as in SetMessageTableFields.
                                case "T8226":
                                    try
                                    {
                                        long l_lngResult = Convert.ToInt64(l_arrColVal[0].ToString());
                                        m_oJournal.End = System.DateTime.FromFileTime(l_lngResult);
                                    }
                                    catch (Exception l_ex)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(l_ex.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(l_ex.StackTrace);
                                    }
                                    break;
                                case "S1a":
                                    strType = l_arrColVal[0].ToString();
                                    m_oJournal.MessageClass = l_arrColVal[0].ToString();
                                    break;
                                // The recipient text is passed on whatever it starts with,
                                // including an empty string.
                                case "N67b4":
                                    try
                                    {
                                        string l_strTo = null;
                                        string l_strCC = null;
                                        string l_strBCC = null;
                                        EdbRecipient.GetRecepients(l_arrColVal[0].ToString(), ref l_strTo, ref l_strCC, ref l_strBCC,m_appVariables);
                                        m_oJournal.To = l_strTo;
                                        m_oJournal.CC = l_strCC;
                                        m_oJournal.BCC = l_strBCC;
                                        l_strTo = null;
                                        l_strCC = null;
                                        l_strBCC = null;
                                    }
                                    catch (Exception l_ex)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(l_ex.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(l_ex.StackTrace);
                                    }
                                    break;
                            }

                            if (EntryType == null)
                            {
                                EntryType = "Phone Call";
                            }
                        }

                    }
                    catch (Exception l_ex)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(l_ex.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(l_ex.StackTrace);
                    }
                }
                // The fallback stores the decoded RTF only on m_oJournal, with BodyFormat 3.
                // strRTFBody is left as it was.
                if ((strBody == null) || (strBody == ""))
                {
                    ArrayList l_arrColVal = null;
                    if (p_dictColVal.ContainsKey("N1009"))//to read the RTF body from the database
                    {
                        l_arrColVal = p_dictColVal["N1009"];
                        if (l_arrColVal[0] != null)
                        {
                            try
                            {
                                byte[] l_code = null;
                                if (l_arrColVal[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                {
                                    l_code = (byte[])l_arrColVal[0];
                                }
                                else
                                {
                                    l_code = m_appVariables.m_objHelper.HexStringToByteArray(l_arrColVal[0].ToString());
                                }
                                string rtfValue;
                                if (m_appVariables.m_objHelper.LzfuDecoderVersion2(l_code, out rtfValue))
                                {
                                    m_oJournal.RTFBody = rtfValue;
                                    m_oJournal.BodyFormat = 3;
                                }
                                l_code = null;
                                rtfValue = null;
                            }
                            catch (Exception)
                            {

                            }
                        }
                    }

                }
                l_bReturnValue = true;
            }
            catch (Exception l_ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(l_ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(l_ex.StackTrace);
            }
            return l_bReturnValue;
        }

        /// <summary>
        /// Adds the eight listing columns, each typed as string since no type is given. If the
        /// table already has one of these names, Columns.Add throws, the error is logged and false
        /// is returned. SetDatatableValues fills every column except Posted on.
        /// </summary>
        private bool InitializeDatatable(ref DataTable p_dtabFolderItems)
        {
            bool l_bReturnValue = false;
            try
            {
                p_dtabFolderItems.Columns.Add("Id");
                p_dtabFolderItems.Columns.Add("Has Attachment");
                p_dtabFolderItems.Columns.Add("From");
                p_dtabFolderItems.Columns.Add("Subject");
                p_dtabFolderItems.Columns.Add("Type");
                p_dtabFolderItems.Columns.Add("FolderID");
                p_dtabFolderItems.Columns.Add("Posted on");
                p_dtabFolderItems.Columns.Add("Start Time");
                l_bReturnValue = true;
            }
            catch (Exception l_ex)
            {

                EdbEngine.ObjectHolder.m_objLogFile.Error(l_ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(l_ex.StackTrace);
            }
            return l_bReturnValue;
        }

        /// <summary>
        /// Adds one row for the current journal when its class, with NUL characters removed, is
        /// exactly IPM.Post, IPM.Activity or IPM.Journal. For example, "IPM.Journal\0" matches, but
        /// "IPM.Journal.Call" and "ipm.journal" do not. Other classes add no row but still return
        /// true. A null strType throws, so false is returned. The stripped class is written back to
        /// strType.
        /// </summary>
        private bool SetDatatableValues(ref DataTable p_dtabFolderItems)
        {
            bool l_bReturnValue = false;
            try
            {
                strType = strType.Replace("\0", "");
                if (strType == "IPM.Post" || strType == "IPM.Activity" || strType == "IPM.Journal")
                {
                    DataRow l_drow = p_dtabFolderItems.NewRow();
                    l_drow["Id"] = strJournalId;
                    l_drow["From"] = m_oJournal.SenderEmailAddress;
                    l_drow["Subject"] = m_oJournal.Subject;
                    l_drow["Type"] = strType;
                    l_drow["FolderID"] = strFolderId;
                    l_drow["Has Attachment"] = boolHasAttachment.ToString();
                    l_drow["Start Time"] = StartTime.ToString();
                    p_dtabFolderItems.Rows.Add(l_drow);
                }
                l_bReturnValue = true;
            }
            catch (Exception l_ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(l_ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(l_ex.StackTrace);
            }
            return l_bReturnValue;
        }

        /// <summary>
        /// An existing table for strFolderId gets the row in place, and storing it again puts the
        /// same reference back. For a folder not yet in the map, a new table is created, given its
        /// columns, filled, and stored only when both steps succeed. A class that matches no
        /// listing type still stores a table with no rows. A null strFolderId makes
        /// Hashtable.Contains throw, which is logged and gives false.
        /// </summary>
        internal bool AddItemToGlobalHash()
        {
            bool l_bReturnValue = false;
            DataTable l_dtabFolderItems = null;
            try
            {

                if (m_appVariables.hshFidDatatableMap.Contains(strFolderId))
                {
                    l_dtabFolderItems = (DataTable)m_appVariables.hshFidDatatableMap[strFolderId];
                    l_bReturnValue = SetDatatableValues(ref l_dtabFolderItems);
                    if (l_bReturnValue)
                    {
                        m_appVariables.hshFidDatatableMap[strFolderId] = l_dtabFolderItems;
                    }
                }
                else
                {
                    l_dtabFolderItems = new DataTable();
                    l_bReturnValue = InitializeDatatable(ref l_dtabFolderItems);
                    if (l_bReturnValue)
                    {
                        l_bReturnValue = SetDatatableValues(ref l_dtabFolderItems);
                    }
                    if (l_bReturnValue)
                    {
                        m_appVariables.hshFidDatatableMap[strFolderId] = l_dtabFolderItems;
                    }
                }


            }
            catch (Exception l_ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(l_ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(l_ex.StackTrace.ToString());
            }
            return l_bReturnValue;
        }

        /// <summary>
        /// Copies only the subject from the view row onto m_oJournal. There is no handler, so if
        /// m_oJournal is null, as it is before any fill method runs, this throws to the caller.
        /// </summary>
        internal bool SetPropertiesFromViewTable(ViewTableJournalProperties p_Row)
        {
            bool l_bReturnvalue = false;

            m_oJournal.Subject = p_Row.Subject;
            return l_bReturnvalue;
        }

        /// <summary>
        /// Fills a new m_oJournal for the newer table layout. The CodePage and BodyType columns are
        /// read first, then the PropertyBlob and OffPagePropertyBlob columns are parsed into the
        /// journal, and only then are the named columns walked. A column such as DateSent therefore
        /// overrides the same field set from a blob. The journal ID is built from MessageId and
        /// FolderId and attached at the end. A missing CodePage or BodyType key makes the
        /// dictionary indexer throw, and the method returns false.
        /// </summary>
        internal bool SetMessageTableFields_2013(ref Dictionary<string, ArrayList> p_dictColVal, ref string p_strTableName, string p_strMailBoxID)
        {
            bool l_bReturnValue = false;
            JournalID l_objTempId = new JournalID();
            FolderID l_folderID = new FolderID();
            // Code page 1252 is the default whenever the CodePage column gives no usable value.
            // tmpCodePage is the code page used to decode bodies.
            int PidTagInternetCodepage = 1252;
            int tmpCodePage = 1252;
            // Body type defaults to 3, the same value that larger stored numbers are clamped to.
            int tmpBodyType = 3;
            // Reused for PropertyBlob, OffPagePropertyBlob and each body column, so it holds
            // whichever was decoded last.
            byte[] l_btPropertyBlob = null;
            try
            {
                m_oJournal = new JournalItem();
                m_oJournal.m_objIPMClassType = IPMClassType.ipmJournal;
                ArrayList l_arrColVal = p_dictColVal["CodePage"];
                if (l_arrColVal != null)
                {
                    try
                    {
                        // A value that does not parse, or an empty list, falls back to 1252. The
                        // code page is stored on the journal and used as tmpCodePage unless a blob
                        // supplies another.
                        PidTagInternetCodepage = Convert.ToInt32(l_arrColVal[0].ToString());
                    }
                    catch (Exception)
                    {
                        PidTagInternetCodepage = 1252;
                    }
                    m_oJournal.InternetCodepage = PidTagInternetCodepage;
                    tmpCodePage = PidTagInternetCodepage;
                }
                l_arrColVal = p_dictColVal["BodyType"];
                if (l_arrColVal != null)
                {
                    try
                    {
                        // Values above 3 are clamped, so 5 becomes 3, and a value that does not
                        // parse also gives 3. Values from 0 to 2 and negative numbers are kept.
                        // BodyFormat is set only when the list is not null.
                        tmpBodyType = Convert.ToInt32(l_arrColVal[0].ToString());
                        if (tmpBodyType > 3)
                        {
                            tmpBodyType = 3;
                        }
                    }
                    catch (Exception)
                    {
                        tmpBodyType = 3;
                    }
                    m_oJournal.BodyFormat = tmpBodyType;
                }
                if (p_dictColVal.ContainsKey("PropertyBlob"))
                {
                    l_arrColVal = p_dictColVal["PropertyBlob"];
                    if (l_arrColVal[0] != null)
                    {
                        // A byte array's ToString is its type name, so this matches the same
                        // byte[] values as the GetType tests elsewhere. Other values are read as
                        // hex.
                        if (l_arrColVal[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                        {
                            l_btPropertyBlob = (byte[])l_arrColVal[0];
                        }
                        else
                        {
                            l_btPropertyBlob = m_appVariables.m_objHelper.HexStringToByteArray(l_arrColVal[0].ToString());
                        }
                    }
                    // Byte 5 of the blob picks the parser: 0x04 goes to SetProperties_2016 and
                    // anything else to SetProperties_2013. A blob of fewer than six bytes makes
                    // the index throw, and the method returns false. The parser writes its code
                    // page back into tmpCodePage.
                    if (l_btPropertyBlob != null && l_btPropertyBlob[5] == 0x04)
                    {
                        SetProperties_2016(l_btPropertyBlob, p_strMailBoxID, out tmpCodePage);
                    }
                    else if (l_btPropertyBlob != null)
                    {
                        SetProperties_2013(l_btPropertyBlob, p_strMailBoxID, out tmpCodePage);
                    }
                }
                // Parsed the same way, but the code page it passes back goes to l_iOffsetCodepage,
                // so tmpCodePage stays as set by PropertyBlob or CodePage. A code page found here
                // still reaches m_oJournal.InternetCodepage.
                if (p_dictColVal.ContainsKey("OffPagePropertyBlob"))
                {
                    l_arrColVal = p_dictColVal["OffPagePropertyBlob"];
                    if (l_arrColVal[0] != null)
                    {
                        if (l_arrColVal[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                        {
                            l_btPropertyBlob = (byte[])l_arrColVal[0];
                        }
                        else
                        {
                            l_btPropertyBlob = m_appVariables.m_objHelper.HexStringToByteArray(l_arrColVal[0].ToString());
                        }
                    }
                    int l_iOffsetCodepage = 0;
                    if (l_btPropertyBlob != null && l_btPropertyBlob[5] == 0x04)
                    {
                        SetProperties_2016(l_btPropertyBlob, p_strMailBoxID, out l_iOffsetCodepage);
                    }
                    else if (l_btPropertyBlob != null)
                    {
                        SetProperties_2013(l_btPropertyBlob, p_strMailBoxID, out l_iOffsetCodepage);
                    }
                }

                // The blob parsers do not set BodyFormat. This value is therefore the BodyType
                // column value, or the JournalItem's starting value if that column's list was
                // null.
                tmpBodyType = m_oJournal.BodyFormat;
                foreach (string l_strKey in p_dictColVal.Keys)
                {
                    ArrayList l_arrColVals = p_dictColVal[l_strKey];
                    try
                    {
                        // Stricter than in the older methods: the list must be non-empty, and its
                        // first value must be non-null, not the text NULL in any casing, and not
                        // empty.
                        if ((l_arrColVals != null) && (l_arrColVals.Count > 0) && (l_arrColVals[0] != null) && (l_arrColVals[0].ToString().ToUpper() != "NULL") && (!string.IsNullOrEmpty(l_arrColVals[0].ToString())))
                        {
                            switch (l_strKey)
                            {
                                // DateTime.Parse uses the current culture, so the same text can
                                // parse differently, or fail and be logged, under other machine
                                // settings.
                                case "DateSent":
                                    m_oJournal.SentOn = DateTime.Parse(l_arrColVals[0].ToString());
                                    break;
                                case "DateReceived":
                                    m_oJournal.ReceivedTime = DateTime.Parse(l_arrColVals[0].ToString());
                                    break;
                                // The read flag is inverted: "true" in any casing gives UnRead
                                // false, and any other text gives UnRead true.
                                case "IsRead":
                                    if (l_arrColVals[0].ToString().ToLower().Equals("true"))
                                    {
                                        m_oJournal.UnRead = false;
                                    }
                                    else
                                    {
                                        m_oJournal.UnRead = true;
                                    }
                                    break;
                                // Stored as given, without the increase by one that the older
                                // methods apply.
                                case "Importance":
                                    try
                                    {
                                        m_oJournal.Importance = int.Parse(l_arrColVals[0].ToString());
                                    }
                                    catch (Exception l_ex)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(l_ex.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(l_ex.StackTrace);
                                    }
                                    break;
                                // Decoding tries three steps in order. Data that
                                // isLzfuDecoderVersion2Data accepts is decoded by
                                // LzfuDecoderVersion2 with the code page. Data starting with 0x18
                                // goes through DecompressWin2k3 and is then decoded with the code
                                // page. Anything else is read as UTF-16 if IsUnicode says so, or
                                // else with the code page, falling back to UTF-8 on an exception.
                                // An exception in the first two steps goes to the per-key handler
                                // and leaves the body unchanged.
                                case "NativeBody":
                                case "Content":
                                    string l_strValue = "";
                                    l_btPropertyBlob = null;
                                    if (l_arrColVals[0] != null)
                                    {
                                        if (l_arrColVals[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                                        {
                                            l_btPropertyBlob = (byte[])l_arrColVals[0];
                                        }
                                        else
                                        {
                                            l_btPropertyBlob = m_appVariables.m_objHelper.HexStringToByteArray(l_arrColVals[0].ToString());
                                        }

                                        if (l_btPropertyBlob != null)
                                        {
                                            if (m_appVariables.m_objHelper.isLzfuDecoderVersion2Data(l_btPropertyBlob))
                                            {
                                                m_appVariables.m_objHelper.LzfuDecoderVersion2(l_btPropertyBlob, tmpCodePage, out l_strValue);
                                            }
                                            else if (l_btPropertyBlob[0] == 0x18)
                                            {
                                                byte[] l_btUnCompressedBytes = null;
                                                m_appVariables.m_objHelper.DecompressWin2k3(ref l_btPropertyBlob, out l_btUnCompressedBytes);
                                                if (l_btUnCompressedBytes != null)
                                                {
                                                    // The decompressed bytes are decoded as text with
                                                    // the code page.
                                                    l_strValue = System.Text.Encoding.GetEncoding(tmpCodePage).GetString(l_btUnCompressedBytes);
                                                }
                                            }
                                            else
                                            {
                                                try
                                                {
                                                    Encoding l_objSourceEnc = System.Text.Encoding.GetEncoding(tmpCodePage);
                                                    if (m_appVariables.m_objHelper.IsUnicode(ref l_btPropertyBlob))
                                                    {
                                                        l_strValue = new System.Text.UnicodeEncoding().GetString(l_btPropertyBlob);
                                                    }
                                                    else
                                                    {
                                                        l_strValue = l_objSourceEnc.GetString(l_btPropertyBlob);
                                                    }
                                                }
                                                catch (Exception)
                                                {
                                                    l_strValue = System.Text.Encoding.UTF8.GetString(l_btPropertyBlob);
                                                }
                                            }
                                        }
                                    }
                                    // Each body key is routed by the BodyFormat held before the
                                    // loop, so a format set by an earlier body key does not change
                                    // the routing.
                                    switch (tmpBodyType)
                                    {
                                        // Type 0 text is sniffed: if it contains "{\rtf" in any
                                        // casing it is stored as RTF with BodyFormat 3, otherwise
                                        // as HTML with BodyFormat 2. The default case does the
                                        // same for every other type.
                                        case 0:
                                            if (l_strValue.ToUpper().Contains("{\\RTF"))
                                            {
                                                m_oJournal.RTFBody = l_strValue;
                                                m_oJournal.BodyFormat = 3;
                                            }
                                            else
                                            {
                                                m_oJournal.HTMLBody = l_strValue;
                                                m_oJournal.BodyFormat = 2;
                                            }
                                            break;
                                        case 1:
                                            // Type 1 text is wrapped as preformatted HTML, so
                                            // "hello" becomes "<pre>hello</pre>". No characters
                                            // are escaped.
                                            l_strValue = "<pre>" + l_strValue + "</pre>";
                                            m_oJournal.HTMLBody = l_strValue;
                                            m_oJournal.BodyFormat = 2;
                                            break;
                                        // Type 2 text is stored as RTF without sniffing.
                                        case 2:
                                            m_oJournal.RTFBody = l_strValue;
                                            m_oJournal.BodyFormat = 3;
                                            break;
                                        default:
                                            if (l_strValue.ToUpper().Contains("{\\RTF"))
                                            {
                                                m_oJournal.RTFBody = l_strValue;
                                                m_oJournal.BodyFormat = 3;
                                            }
                                            else
                                            {
                                                m_oJournal.HTMLBody = l_strValue;
                                                m_oJournal.BodyFormat = 2;
                                            }
                                            break;
                                    }
                                    break;
                                // The journal ID takes m_messageID, not the column's value, so the
                                // column only has to be present with a value.
                                case "MessageId":
                                    l_objTempId.strJournalID = m_messageID;
                                    break;
                                // The folder goes into the journal ID, not strFolderId, so
                                // AddItemToGlobalHash still keys by whatever strFolderId holds.
                                case "FolderId":
                                    l_folderID.m_strFolderID = l_arrColVals[0].ToString();
                                    l_objTempId.m_objFolderID = l_folderID;
                                    break;
                                // A byte array is turned into hex text first; for example, bytes
                                // 0x0A 0xFF become "0AFF". EdbAttachment.GetAttachmentIds_2013
                                // then splits it into IDs. Each ID is looked up in the table named
                                // "Attachment_" plus the mailbox ID, and empty attachments are
                                // dropped as in the older methods.
                                case "SubobjectsBlob":
                                    {
                                        ArrayList l_alTmpAttachIDs = null;
                                        string[] l_arrIDs = null;
                                        Attachment l_dataBaseImage = null;
                                        try
                                        {
                                            l_alTmpAttachIDs = p_dictColVal["SubobjectsBlob"];

                                            if (l_alTmpAttachIDs[0] != null)
                                            {
                                                string l_strAllAttachIDs = string.Empty;
                                                if (l_alTmpAttachIDs[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                {
                                                    l_strAllAttachIDs = BitConverter.ToString((byte[])l_alTmpAttachIDs[0]).Replace("-", "");
                                                }
                                                else
                                                {
                                                    l_strAllAttachIDs = l_alTmpAttachIDs[0].ToString();
                                                }

                                                l_arrIDs = null;

                                                EdbAttachment.GetAttachmentIds_2013(l_strAllAttachIDs, out l_arrIDs, m_appVariables);
                                                if (l_arrIDs != null)
                                                {
                                                    m_oJournal.Attachments = new ArrayList();
                                                    m_attachOffsetList = new ArrayList();

                                                    for (int iLoop = 0; iLoop < l_arrIDs.Length; iLoop++)
                                                    {
                                                        l_dataBaseImage = null;
                                                        string l_strAttachmentTable = "Attachment_" + p_strMailBoxID;
                                                        EdbAttachment.GetAttachment_2013(l_arrIDs[iLoop], p_strMailBoxID, false, l_strAttachmentTable, out l_dataBaseImage, m_appVariables);

                                                        String dataBaseImage_str = "";
                                                        try
                                                        {
                                                            dataBaseImage_str = BitConverter.ToString(l_dataBaseImage.AsArray).Replace("-", "");
                                                        }
                                                        catch
                                                        {

                                                        }
                                                        if (l_dataBaseImage != null)
                                                        {
                                                            if (l_dataBaseImage.AsArray == null &&
                                                                string.IsNullOrEmpty(l_dataBaseImage.FileName) &&
                                                                string.IsNullOrEmpty(l_dataBaseImage.Extension) &&
                                                                (l_dataBaseImage.FileSize == 0) &&
                                                                l_dataBaseImage.IsEmbeded == false)
                                                            {
                                                                // Attachment with no useful information will not be Added
                                                            }
                                                            else
                                                            {
                                                                l_dataBaseImage.Attachment_ID = new AttachmentID("", "", "", "", l_arrIDs[iLoop]);
                                                                m_oJournal.Attachments.Add(l_dataBaseImage);
                                                                EdbEngine.AttachmentOffset l_attachment = new EdbEngine.AttachmentOffset(l_strAttachmentTable,
                                                                    l_arrIDs[iLoop], m_messageID, l_dataBaseImage.FileName);
                                                                m_attachOffsetList.Add(l_attachment);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            EdbEngine.ObjectHolder.m_objLogFile.Info("Attachment object null");
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        catch (Exception l_ex)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Error(l_ex.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Error(l_ex.StackTrace);
                                        }
                                        break;
                                    }
                                // A size that is not an integer throws to the per-key handler and
                                // is logged.
                                case "Size":
                                    m_oJournal.Size = int.Parse(l_arrColVals[0].ToString());
                                    break;
                                case "HasAttachments":
                                    // The comparison ignores case, so "True" and "true" both set
                                    // the flag.
                                    if (l_arrColVals[0].ToString().ToLower().Equals("true"))
                                        boolHasAttachment = true;
                                    else
                                        boolHasAttachment = false;
                                    break;
                                case "MessageClass":
                                    strType = l_arrColVals[0].ToString();
                                    m_oJournal.MessageClass = l_arrColVals[0].ToString();
                                    break;
                                // A byte array is passed to GetRecepients as hex text without
                                // dashes, and anything else as its text. The three results are
                                // stored even when null.
                                case "RecipientList":
                                    {
                                        try
                                        {
                                            string l_strTo = null;
                                            string l_strCC = null;
                                            string l_strBCC = null;
                                            string l_strData = l_arrColVals[0].ToString();
                                            if (l_arrColVals[0] != null)
                                            {
                                                l_strData = null;
                                                if (l_arrColVals[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                {
                                                    l_strData = BitConverter.ToString((byte[])l_arrColVals[0]).Replace("-", "");
                                                }
                                                else
                                                {
                                                    l_strData = l_arrColVals[0].ToString();
                                                }
                                            }
                                            EdbRecipient.GetRecepients(l_strData, ref l_strTo, ref l_strCC, ref l_strBCC, m_appVariables);
                                            m_oJournal.To = l_strTo;
                                            m_oJournal.CC = l_strCC;
                                            m_oJournal.BCC = l_strBCC;
                                            l_strData = null;
                                            l_strTo = null;
                                            l_strCC = null;
                                            l_strBCC = null;
                                        }
                                        catch (Exception l_ex)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(l_ex.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(l_ex.StackTrace);
                                        }
                                        break;
                                    }
                                // Only the value 2 sets Private. Other values store the
                                // sensitivity and leave Private as it was.
                                case "Sensitivity":
                                    try
                                    {
                                        m_oJournal.Sensitivity = int.Parse(l_arrColVals[0].ToString());
                                        if (m_oJournal.Sensitivity == 2)
                                        {
                                            m_oJournal.Private = true;
                                        }
                                    }
                                    catch (Exception l_ex)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(l_ex.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(l_ex.StackTrace);
                                    }
                                    break;
                            }
                            // No case in this method sets EntryType, so it becomes "Phone Call"
                            // after the first column with a value, unless it was already set on
                            // this instance.
                            if (EntryType == null)
                            {
                                EntryType = "Phone Call";
                            }
                        }
                    }

                    catch (Exception l_ex)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(l_ex.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(l_ex.StackTrace);
                    }
                }
                // Attached even when no MessageId or FolderId column was seen, in which case the
                // ID's fields keep their defaults.
                m_oJournal.Journal_ID = l_objTempId;
                l_bReturnValue = true;
            }
            catch (Exception l_ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(l_ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(l_ex.StackTrace);
            }
            return l_bReturnValue;
        }

        /// <summary>
        /// Parses a blob whose header lists the properties, with their values following in order.
        /// After 6 skipped bytes, a 16-bit count gives the number of header entries, each a
        /// size-class byte and a 16-bit property code. Values are read in the order the dictionary
        /// yields its entries, which for a dictionary that has only been added to is header order.
        /// The size class decides how each value is read. The out code page starts from
        /// InternetCodepage, and an unknown mailbox ID skips all parsing because a Hashtable
        /// returns null for a missing key.
        /// </summary>
        private bool SetProperties_2016(byte[] p_btData, string p_strMailBoxID, out int p_PidTagInternetCodepage)
        {
            bool l_bReturnValue = false;
            MemoryStream stream = new MemoryStream(p_btData);
            BinaryReader sr = new BinaryReader(stream);
            // Compared after name mapping. When it matches, the integer value becomes the code
            // page.
            const ushort PropertyCodeCodepage = 16350;
            ushort l_usTmp = 0;
            uint l_uiTmp = 0;
            ushort l_usPropCode = 0;
            int l_iBytesCount = 0;
            ulong l_ulTmp = 0;
            uint l_uiDataInt = 0;
            DateTime l_StartTime = DateTime.MinValue;
            String l_strDataString = "";
            byte[] l_btData = null;
            // Keyed by property code, so a header listing the same code twice makes Add throw. The
            // outer handler logs it and no values are applied.
            Dictionary<ushort, int> l_dctCode = new Dictionary<ushort, int>();
            p_PidTagInternetCodepage = m_oJournal.InternetCodepage;
            string hd = BitConverter.ToString(p_btData).Replace("-", "");
            try
            {
                EdbMailbox m_objEdbMailbox = m_appVariables.hshMailbox[p_strMailBoxID] as EdbMailbox;
                if (m_objEdbMailbox != null)
                {
                    stream.Position += 6;
                    // BinaryReader reads little-endian, so header bytes 0x02 0x00 give a count of
                    // 2.
                    l_usTmp = sr.ReadUInt16();
                    while (l_usTmp-- > 0)
                    {
                        l_iBytesCount = sr.ReadByte();
                        l_usPropCode = sr.ReadUInt16();
                        l_dctCode.Add(l_usPropCode, l_iBytesCount);
                    }
                    try
                    {
                        foreach (KeyValuePair<ushort, int> l_objTmp in l_dctCode)
                        {
                            l_iBytesCount = l_objTmp.Value;
                            l_usPropCode = l_objTmp.Key;
                            // The start of each value is kept in l_uiTmp for the helpers that read
                            // by offset. The cast to ushort keeps only the low 16 bits, so a
                            // position of 65540 becomes 4.
                            l_uiTmp = (ushort)sr.BaseStream.Position;
                            // l_uiDataInt, l_StartTime and l_strDataString are overwritten only by
                            // the branches that read them, so a property whose size class reads
                            // none of them is applied with what the previous property left. Size
                            // classes 8 and 32 read one byte as the value, and skip 8 more bytes
                            // when that byte is 0x24.
                            if (l_iBytesCount == 8 || l_iBytesCount == 32)
                            {
                                l_uiDataInt = sr.ReadByte();
                                if (l_uiDataInt == 0x24)
                                {
                                    sr.ReadBytes(8);
                                }
                            }
                            else if (l_iBytesCount == 16)
                            {
                                // Read unsigned, so 0xFDE9 stays 65001.
                                l_uiDataInt = sr.ReadUInt16();
                            }
                            else if (l_iBytesCount == 64)
                            {
                                // Size class 64 skips 17 bytes and sets no value.
                                sr.ReadBytes(17);
                            }
                            else if (l_iBytesCount == 24)
                            {
                                // Size class 24 starts with a marker byte. Marker 0x19 is followed
                                // by a one-byte value, 0x1A by a two-byte value, and 0x1B by 4
                                // bytes that are skipped. Any other marker reads nothing more.
                                uint l_uiTmp2 = sr.ReadByte();
                                if (l_uiTmp2 == 0x19)
                                {
                                    l_uiDataInt = sr.ReadByte();
                                }
                                else if (l_uiTmp2 == 0x1A)
                                {
                                    l_uiDataInt = sr.ReadUInt16();
                                }
                                else if (l_uiTmp2 == 0x1B)
                                {
                                    sr.ReadBytes(4);
                                }
                            }
                            else if (l_usPropCode == 0x80CE || l_usPropCode == 0x80DC || l_usPropCode == 0x815B)
                            {
                                // These three codes are checked after size classes 8, 32, 16, 64
                                // and 24 and before the rest. ReadRecord takes the whole blob and
                                // the start offset and returns the bytes and the new offset, and
                                // the reader is moved there. The bytes are kept as hex text; for
                                // example, 0x41 0x42 gives "4142".
                                l_btData = null;
                                m_appVariables.m_objHelper.ReadRecord(p_btData, ref l_uiTmp, out l_btData);
                                sr.BaseStream.Position = l_uiTmp;
                                if (l_btData != null)
                                {
                                    l_strDataString = System.BitConverter.ToString(l_btData).Replace("-", "");
                                }
                            }
                            else if (l_iBytesCount == 56)
                            {
                                // Size class 56 holds a time: a marker byte, then, when at least 4
                                // bytes remain, either an 8-byte file time after marker 0x38 or a
                                // 4-byte count of minutes. The minutes are added to the file-time
                                // origin, treated as UTC and converted to local time, so 1440 is
                                // one day past the origin. A failed read or conversion leaves
                                // DateTime.MinValue.
                                var start = sr.BaseStream.Position;
                                l_StartTime = DateTime.MinValue;
                                l_uiDataInt = sr.ReadByte();


                                if (sr.BaseStream.Length - sr.BaseStream.Position >= 4)
                                {
                                    try
                                    {
                                        if (l_uiDataInt == 0x38)
                                        {
                                            l_ulTmp = sr.ReadUInt64();
                                            l_StartTime = DateTime.FromFileTime((long)l_ulTmp);
                                        }
                                        else
                                        {
                                            l_ulTmp = sr.ReadUInt32();
                                            DateTime genesis = new DateTime(1601, 01, 01);
                                            genesis = genesis.AddMinutes((long)l_ulTmp);
                                            l_StartTime = genesis.ToLocalTime();
                                        }

                                    }
                                    catch (Exception)
                                    {
                                    }
                                }

                            }
                            else if (l_iBytesCount == 200)
                            {
                                // Size class 200 is a multi-valued property. The helper reads it
                                // from its offset, and the reader moves past it.
                                m_appVariables.m_objHelper.ReadMultivaluedData_2013(p_btData, ref l_uiTmp, out l_strDataString);
                                sr.BaseStream.Position = l_uiTmp;
                            }
                            else if (l_iBytesCount == 72)
                            {
                                // Size classes 72 and 80 are records read into text with the
                                // journal's current code page. The reader continues where the
                                // helper stopped.
                                m_appVariables.m_objHelper.ReadRecord(p_btData, ref l_uiTmp, m_oJournal.InternetCodepage, out l_strDataString);
                                sr.BaseStream.Position = l_uiTmp;
                            }
                            else if (l_iBytesCount == 80)
                            {
                                m_appVariables.m_objHelper.ReadRecord(p_btData, ref l_uiTmp, m_oJournal.InternetCodepage, out l_strDataString);
                                sr.BaseStream.Position = l_uiTmp;
                            }
                            else if (l_iBytesCount == 48)
                            {
                                // Size class 48 skips just one byte.
                                sr.BaseStream.Position = l_uiTmp + 1;
                            }
                            // The mailbox can map a property code, as decimal text, to another
                            // code, also decimal text. For example, an entry "32769" mapped to
                            // "34566" makes code 0x8001 be handled as 0x8706. A mapping that does
                            // not parse is ignored.
                            if ((m_objEdbMailbox).m_extendedPropertyNameMapping != null && (m_objEdbMailbox).m_extendedPropertyNameMapping.ContainsKey(l_usPropCode.ToString()))
                            {
                                try
                                {
                                    string l_strUserDefinedCode = (m_objEdbMailbox).m_extendedPropertyNameMapping[l_usPropCode.ToString()] as string;
                                    if (!String.IsNullOrEmpty(l_strUserDefinedCode))
                                    {
                                        l_usPropCode = System.Convert.ToUInt16(l_strUserDefinedCode);
                                    }
                                }
                                catch (Exception) { }
                            }
                            switch (l_usPropCode)
                            {
                                case PropertyCodeCodepage:
                                    p_PidTagInternetCodepage = (int)l_uiDataInt;
                                    m_oJournal.InternetCodepage = p_PidTagInternetCodepage;
                                    break;
                                // These four codes are flags: a value of exactly 1 sets true, and
                                // anything else sets false.
                                case 0x8711:
                                    // 34577
                                    if (l_uiDataInt == 0x01)
                                    {
                                        m_oJournal.DocPosted = true;
                                    }
                                    else
                                    {
                                        m_oJournal.DocPosted = false;
                                    }
                                    break;
                                case 0x870F:
                                    //34575 Journal Saved
                                    if (l_uiDataInt == 0x01)
                                    {
                                        m_oJournal.DocSaved = true;
                                    }
                                    else
                                    {
                                        m_oJournal.DocSaved = false;
                                    }
                                    break;
                                case 0x8710:

                                    //34576
                                    if (l_uiDataInt == 0x01)
                                    {
                                        m_oJournal.DocRouted = true;
                                    }
                                    else
                                    {
                                        m_oJournal.DocRouted = false;
                                    }
                                    break;
                                case 0x870E:
                                    if (l_uiDataInt == 0x01)
                                    {
                                        m_oJournal.DocPrinted = true;
                                    }
                                    else
                                    {
                                        m_oJournal.DocPrinted = false;
                                    }
                                    break;
                                // The text from the last string read becomes the sender name.
                                case 0x0C1A://3098
                                    m_oJournal.SenderName = l_strDataString;
                                    break;
                                // Start and end take the last time read, which is
                                // DateTime.MinValue if that read failed.
                                case 0x8706://34566
                                    m_oJournal.Start = l_StartTime;
                                    break;
                                case 0x8708://34568
                                    m_oJournal.End = l_StartTime;
                                    break;
                                // A value of 8 is stored as a duration of 0. Other values are
                                // stored as read.
                                case 0x8707://34567
                                    if (l_uiDataInt == 0x08)
                                    {
                                        l_uiDataInt = 0;
                                    }
                                    m_oJournal.Duration = (int)l_uiDataInt;
                                    break;
                                // Both subject codes apply only while the subject is null or
                                // empty, so the first one seen is kept.
                                case 0x0037://55
                                    if (String.IsNullOrEmpty(m_oJournal.Subject))
                                    {
                                        m_oJournal.Subject = l_strDataString;
                                    }
                                    break;

                                case 0x0E1D://3613
                                    if (String.IsNullOrEmpty(m_oJournal.Subject))
                                    {
                                        m_oJournal.Subject = l_strDataString;
                                    }
                                    break;
                                // Categories and companies take the text as read, with no
                                // reshaping.
                                case 0x8002://32770
                                case 0x80BF://32959
                                    m_oJournal.Categories = l_strDataString;
                                    break;
                                case 0x8539://34105
                                    m_oJournal.Companies = l_strDataString;
                                    break;
                                // CommonStart and CommonEnd take the last time read, as Start and
                                // End do.
                                case 0x8516:
                                    m_oJournal.CommonStart = l_StartTime;
                                    break;
                                case 0x8517:
                                    m_oJournal.CommonEnd = l_StartTime;
                                    break;
                                case 0x8712://34578
                                    m_oJournal.Type = l_strDataString;
                                    break;
                                // Received and sent times are filled only while still
                                // DateTime.MinValue. The DateReceived and DateSent columns, read
                                // later in SetMessageTableFields_2013, overwrite them.
                                case 0x0E06://3590
                                    if (System.DateTime.MinValue == m_oJournal.ReceivedTime)
                                    {
                                        m_oJournal.ReceivedTime = l_StartTime;
                                    }
                                    break;
                                case 0x0039://57
                                    if (System.DateTime.MinValue == m_oJournal.SentOn)
                                    {
                                        m_oJournal.SentOn = l_StartTime;
                                    }
                                    break;
                                // Unmatched codes go on to the next property. Here continue has
                                // the same effect as break, because the switch ends the loop body.
                                default:
                                    continue;
                            }
                        }
                    }
                    catch (Exception l_ex)
                    {
                        // An exception stops the whole value loop, and properties already applied
                        // stay on the journal.
                        EdbEngine.ObjectHolder.m_objLogFile.Error("in loop");

                        EdbEngine.ObjectHolder.m_objLogFile.Error(l_ex.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(l_ex.StackTrace);
                    }
                    l_dctCode.Clear();
                }
            }
            catch (Exception l_ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(l_ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(l_ex.StackTrace);
            }
            return l_bReturnValue;
        }

        /// <summary>
        /// Parses the other blob layout, where each property is a fixed 8-byte entry: a 16-bit
        /// type, a 16-bit code and a 32-bit value. Some types carry the value inline, and the
        /// others use it as an offset into the blob without moving the entry stream, so entries
        /// stay 8 bytes apart. The loop ends when the header count is used up or fewer than 8 bytes
        /// remain. Matches are applied to m_oJournal as in SetProperties_2016, with the differences
        /// noted below.
        /// </summary>
        internal bool SetProperties_2013(byte[] p_btData, string p_strMailboxId, out int p_PidTagInternetCodepage)
        {
            bool l_bReturnValue = false;
            MemoryStream stream = new MemoryStream(p_btData);
            BinaryReader sr = new BinaryReader(stream);
            const ushort PropertyCodeCodepage = 16350;
            ushort l_usTmp = 0;
            uint l_uiTmp = 0;
            ushort l_usPropCode = 0;
            ushort l_usPropType = 0;
            ulong l_ulTmp = 0;
            uint l_uiDataInt = 0;
            DateTime l_StartTime = DateTime.MinValue;
            String l_strDataString = "";
            ushort l_usPosition = 0;
            p_PidTagInternetCodepage = m_oJournal.InternetCodepage;
            string hd = BitConverter.ToString(p_btData).Replace("-", "");
            try
            {
                EdbMailbox m_objEdbMailbox = m_appVariables.hshMailbox[p_strMailboxId] as EdbMailbox;
                if (m_objEdbMailbox != null)
                {
                    stream.Position += 6;
                    l_usTmp = sr.ReadUInt16();

                    while (l_usTmp > 0 && (sr.BaseStream.Length - sr.BaseStream.Position) >= 8)
                    {
                        try
                        {
                            // Entries are little-endian, so bytes 08 08 1A 0C 05 00 00 00 give
                            // type 0x0808, code 0x0C1A and value 5.
                            l_usPropType = sr.ReadUInt16();
                            l_usPropCode = sr.ReadUInt16();
                            l_uiDataInt = sr.ReadUInt32();
                            // Types 0x1818 and 0x0808 keep the 32-bit value in l_uiTmp, which the
                            // flag, duration and code page cases read. Only these two types and
                            // 0x3030, which sets 0, change l_uiTmp.
                            if (l_usPropType == 0x1818 || l_usPropType == 0x0808)
                            {
                                l_uiTmp = l_uiDataInt;
                            }
                            else if (l_usPropType == 0x3838)
                            {
                                // Type 0x3838 points at a file time one byte past the offset. The
                                // current position is saved as a ushort, keeping only its low 16
                                // bits, and restored after reading. With fewer than 8 bytes there,
                                // or a conversion failure, the time stays DateTime.MinValue.
                                l_usPosition = (ushort)sr.BaseStream.Position;
                                l_StartTime = DateTime.MinValue;
                                sr.BaseStream.Position = l_uiDataInt + 1;
                                if ((sr.BaseStream.Length - sr.BaseStream.Position) >= 8)
                                {
                                    l_ulTmp = sr.ReadUInt64();
                                    try
                                    {
                                        l_StartTime = DateTime.FromFileTime((long)l_ulTmp);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                                sr.BaseStream.Position = l_usPosition;
                            }
                            else if (l_usPropType == 0xc8c8)
                            {
                                // The helpers for 0xc8c8, 0x4848 and 0x5050 read from the offset
                                // in l_uiDataInt without moving the reader, so the next entry
                                // still starts 8 bytes on.
                                m_appVariables.m_objHelper.ReadMultivaluedData_2013(p_btData, ref l_uiDataInt, out l_strDataString);
                            }
                            else if (l_usPropType == 0x4848)
                            {
                                m_appVariables.m_objHelper.ReadRecord(p_btData, ref l_uiDataInt, m_oJournal.InternetCodepage, out l_strDataString);
                            }
                            else if (l_usPropType == 0x5050)
                            {
                                m_appVariables.m_objHelper.ReadRecord(p_btData, ref l_uiDataInt, m_oJournal.InternetCodepage, out l_strDataString);
                            }
                            else if (l_usPropType == 0x3030)
                            {
                                // Type 0x3030 reads a double at the offset and discards it.
                                l_usPosition = (ushort)sr.BaseStream.Position;
                                l_uiTmp = 0;
                                sr.BaseStream.Position = l_uiDataInt + 1;
                                sr.ReadDouble();
                                sr.BaseStream.Position = l_usPosition;
                            }
                            // Same code mapping through the mailbox as in SetProperties_2016.
                            if ((m_objEdbMailbox).m_extendedPropertyNameMapping != null && (m_objEdbMailbox).m_extendedPropertyNameMapping.ContainsKey(l_usPropCode.ToString()))
                            {
                                try
                                {
                                    string l_strUserDefinedCode = (m_objEdbMailbox).m_extendedPropertyNameMapping[l_usPropCode.ToString()] as string;
                                    if (!String.IsNullOrEmpty(l_strUserDefinedCode))
                                    {
                                        l_usPropCode = System.Convert.ToUInt16(l_strUserDefinedCode);
                                    }
                                }
                                catch (Exception) { }
                            }
                            switch (l_usPropCode)
                            {
                                // Unlike SetProperties_2016, the code page, flags and duration
                                // take l_uiTmp, the last inline value, and a duration of 8 is kept
                                // as 8.
                                case PropertyCodeCodepage:
                                    p_PidTagInternetCodepage = (int)l_uiTmp;
                                    m_oJournal.InternetCodepage = p_PidTagInternetCodepage;
                                    break;
                                case 0x8711:
                                    // 34577
                                    if (l_uiTmp == 0x01)
                                    {
                                        m_oJournal.DocPosted = true;
                                    }
                                    else
                                    {
                                        m_oJournal.DocPosted = false;
                                    }
                                    break;
                                case 0x870F:
                                    //34575 Journal Saved
                                    if (l_uiTmp == 0x01)
                                    {
                                        m_oJournal.DocSaved = true;
                                    }
                                    else
                                    {
                                        m_oJournal.DocSaved = false;
                                    }
                                    break;
                                case 0x8710:

                                    //34576
                                    if (l_uiTmp == 0x01)
                                    {
                                        m_oJournal.DocRouted = true;
                                    }
                                    else
                                    {
                                        m_oJournal.DocRouted = false;
                                    }
                                    break;
                                case 0x870E:
                                    if (l_uiTmp == 0x01)
                                    {
                                        m_oJournal.DocPrinted = true;
                                    }
                                    else
                                    {
                                        m_oJournal.DocPrinted = false;
                                    }
                                    break;
                                case 0x0C1A://3098
                                    m_oJournal.SenderName = l_strDataString;
                                    break;
                                case 0x8706://34566
                                    m_oJournal.Start = l_StartTime;
                                    break;
                                case 0x8708://34568
                                    m_oJournal.End = l_StartTime;
                                    break;
                                case 0x8707://34567
                                    m_oJournal.Duration = (int)l_uiTmp;
                                    break;
                                // This subject code overwrites any existing subject, while 0x0E1D
                                // fills it only when it is empty.
                                case 0x0037://55
                                    m_oJournal.Subject = l_strDataString;
                                    break;

                                case 0x0E1D://3613
                                    if (String.IsNullOrEmpty(m_oJournal.Subject))
                                    {
                                        m_oJournal.Subject = l_strDataString;
                                    }
                                    break;
                                // Only 0x8002 sets categories here; 0x80BF is not matched.
                                case 0x8002://32770
                                    m_oJournal.Categories = l_strDataString;
                                    break;
                                case 0x8539://34105
                                    m_oJournal.Companies = l_strDataString;
                                    break;
                                case 0x8516:
                                    m_oJournal.CommonStart = l_StartTime;
                                    break;
                                case 0x8517:
                                    m_oJournal.CommonEnd = l_StartTime;
                                    break;
                                case 0x8712://34578
                                    m_oJournal.Type = l_strDataString;
                                    break;
                                case 0x0E06://3590
                                    if (System.DateTime.MinValue == m_oJournal.ReceivedTime)
                                    {
                                        m_oJournal.ReceivedTime = l_StartTime;
                                    }
                                    break;
                                case 0x0039://57
                                    if (System.DateTime.MinValue == m_oJournal.SentOn)
                                    {
                                        m_oJournal.SentOn = l_StartTime;
                                    }
                                    break;
                                default:
                                    break;
                            }
                            // The count drops only after an entry succeeds. A failing entry is
                            // logged and not counted, and the loop carries on until the count or
                            // the bytes run out.
                            l_usTmp--;
                        }
                        catch (Exception l_ex)
                        {
                            EdbEngine.ObjectHolder.m_objLogFile.Error("in loop");
                            EdbEngine.ObjectHolder.m_objLogFile.Error(l_ex.Message);
                            EdbEngine.ObjectHolder.m_objLogFile.Error(l_ex.StackTrace);
                        }
                    }
                }
            }
            catch (Exception l_ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(l_ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(l_ex.StackTrace);
            }
            return l_bReturnValue;
        }
    }
}
