/*
 * Builds a JournalItem in m_oJournal from one journal record read out of an EDB mailbox database.
 * There are three fill methods, one per table layout. Two of them map short column tags through a
 * switch. The third reads named columns and unpacks binary property blobs with SetProperties_2016
 * or SetProperties_2013. Each fill creates a fresh item, logs and skips any column that throws,
 * and then applies fallbacks such as an RTF body or a default entry type. AddItemToGlobalHash then
 * records a summary row for the item in a per-folder DataTable kept in the shared application
 * variables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using SysReader2Helper;
using System.Data;
using TORTEZA.DalvoNix;
using System.IO;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// Wraps one recovered journal record. The fill methods build m_oJournal from table columns,
    /// and this object keeps the folder id, journal id, message class, body text and attachment
    /// offsets that AddItemToGlobalHash and outside code read afterwards. Instances are marked
    /// serializable, so their instance fields travel with the object when it is serialized.
    /// </summary>
    [Serializable()]
    public class EdbJounal
    {
        #region Variables
        /// <summary>
        /// Structure Holding values pertaining to current Database
        /// </summary>
        private EdbEngine.ApplicationVariables m_appVariables = null;

        /// <summary>
        /// Each fill method replaces this with a new JournalItem and populates it, and callers read
        /// the finished record from here. It stays null until a fill has run, so the row-building
        /// methods must only be called after one.
        /// </summary>
        public JournalItem m_oJournal = null;

        /// <summary>
        /// Page Number of Current Record
        /// </summary>
        internal EdbEngine.EdbMessageOffset m_edbMessageOffset;

        /// <summary>
        /// Internet Message ID of the Current record
        /// </summary>
        internal string m_messageID;

        /// <summary>
        /// ArrayList representing offsets containing attachment ids of current message
        /// </summary>
        internal ArrayList m_attachOffsetList;

        private int m_iDuration;
        private int m_iImportance;
        private string m_mailBoxID;
        private string m_strFolderId;
        private string m_strJournalId;
        private string m_strFrom;
        private string m_strSubject;
        private string m_strMessageSize;
        /// <summary>
        /// Set directly by the "Be1b" and "HasAttachments" cases. It is reported as text in the
        /// "Has Attachment" column of the folder table.
        /// </summary>
        private bool m_boolHasAttachment;
        private DateTime m_StartTime;
        private string m_strEndDate;
        private string m_strType;
        /// <summary>
        /// Written by the body columns of the older layouts. It is then checked after the column
        /// loop: an empty or null value there triggers the compressed RTF fallback.
        /// </summary>
        private string m_strBody;
        private string m_strRTFBody;
        private EdbRecipient[] m_objTo;
        private EdbRecipient[] m_objCC;
        private EdbRecipient[] m_objBCC;
        private string m_strEntryType;
        private string m_strCompanies;
        /// <summary>
        /// In the older layout this doubles as scratch space: the category cases load it, reformat
        /// it, copy it into the item and then set it back to null.
        /// </summary>
        private string m_strCategories;

        public EdbAttachment[] objJrnlAttachment;
        #endregion

        /// <summary>
        /// The wrapper properties below keep their own values, separate from the like-named members
        /// of m_oJournal. The fills write mostly to m_oJournal and set only some of these: folder
        /// id, journal id, entry type, message class, categories scratch, and plain and RTF body
        /// text.
        /// </summary>
        public int Duration
        {
            get { return m_iDuration; }
            internal set { m_iDuration = value; }
        }
        public int Importance
        {
            get { return m_iImportance; }
            set { m_iImportance = value; }
        }
        public string strMailBoxID
        {
            get { return m_mailBoxID; }
            internal set { m_mailBoxID = value; }
        }
        public string strFolderId
        {
            get { return m_strFolderId; }
            internal set { m_strFolderId = value; }
        }
        public string strJournalId
        {
            get { return m_strJournalId; }
            internal set { m_strJournalId = value; }
        }
        public string strFrom
        {
            get { return m_strFrom; }
            internal set { m_strFrom = value; }
        }
        public string strSubject
        {
            get { return m_strSubject; }
            internal set { m_strSubject = value; }
        }
        public string strMessageSize
        {
            get { return m_strMessageSize; }
            internal set { m_strMessageSize = value; }
        }
        public bool boolHasAttachment
        {
            get { return m_boolHasAttachment; }
            internal set { m_boolHasAttachment = value; }
        }
        public DateTime StartTime
        {
            get { return m_StartTime; }
            internal set { m_StartTime = value; }
        }
        public string strEndDate
        {
            get { return m_strEndDate; }
            internal set { m_strEndDate = value; }
        }
        public string strType
        {
            get { return m_strType; }
            internal set { m_strType = value; }
        }
        public string strBody
        {
            get { return m_strBody; }
            internal set { m_strBody = value; }
        }
        public string strRTFBody
        {
            get { return m_strRTFBody; }
            internal set { m_strRTFBody = value; }
        }
        public EdbRecipient[] To
        {
            get { return m_objTo; }
            internal set { m_objTo = value; }
        }
        public EdbRecipient[] CC
        {
            get { return m_objCC; }
            internal set { m_objCC = value; }
        }
        public EdbRecipient[] BCC
        {
            get { return m_objBCC; }
            internal set { m_objBCC = value; }
        }
        public string EntryType
        {
            get { return m_strEntryType; }
            internal set { m_strEntryType = value; }
        }
        public string Companies
        {
            get { return m_strCompanies; }
            internal set { m_strCompanies = value; }
        }
        public string Categories
        {
            get { return m_strCategories; }
            internal set { m_strCategories = value; }
        }
        /// <summary>
        /// Initializes the object of EdbJounal Class
        /// </summary>
        internal EdbJounal(EdbEngine.ApplicationVariables p_appVariables)
        {
            // m_oJournal stays null here. Only a fill method creates the item.
            m_appVariables = null;
            this.m_oJournal = null;
            m_appVariables = p_appVariables;
            // This sets the wrapper's Importance, not the item's. The item's importance comes from
            // the L26 or Importance column during a fill.
            Importance = 1;
        }
        /// <summary>
        /// Fills the Journal Item's properties from the columns of the message table
        /// </summary>
        /// <param name="p_dictColVal">Dictionary containing column of SystemIndex Table as keys and Column
        /// Values as Array List</param>
        /// <param name="p_strTableName">Name of Attachment Table</param>
        /// <returns>True if all the properties were retrieved, else false</returns>
        internal bool SetMessageTableFields(ref Dictionary<string, ArrayList> p_dictColVal, ref string p_strTableName)
        {
            // Stays false unless the whole column loop and the RTF fallback finish without an
            // exception reaching the outer catch. Failures inside single columns are logged in the
            // loop and do not change the result.
            bool boolReturn = false;

            try
            {
                // A new item is created on every call, so nothing from an earlier record carries
                // over in m_oJournal. The IPM class type is fixed to journal whatever the message
                // class column says.
                m_oJournal = new JournalItem();
                m_oJournal.m_objIPMClassType = IPMClassType.IPM_Journal;
                // Each key is a column tag, and element 0 of its list is the column value. Only
                // the tags named in the switch are used; any other key only triggers the EntryType
                // default below.
                foreach (string l_strKey in p_dictColVal.Keys)
                {
                    ArrayList l_colVal = p_dictColVal[l_strKey];
                    // The per-column try logs an exception from one column as an error and moves
                    // on to the next key. One damaged column therefore does not lose the rest of
                    // the record.
                    try
                    {
                        // A null list or a null first value skips the column entirely, including
                        // the EntryType default. An empty list makes l_colVal[0] throw, and the
                        // per-column catch logs that.
                        if (l_colVal != null && l_colVal[0] != null)
                        {
                            ArrayList l_arrayListJACols = null;
                            string[] l_JAttachIds = null;
                            Attachment l_attachment = null;

                            switch (l_strKey)
                            {
                                case "L26": //Importance
                                    try
                                    {
                                        // The stored value is incremented after parsing, so a
                                        // stored 0 becomes 1 and 2 becomes 3. Text that does not
                                        // parse as an integer is logged at info level and leaves
                                        // the item's importance unchanged.
                                        m_oJournal.Importance = Int32.Parse(l_colVal[0].ToString());
                                        m_oJournal.Importance++;
                                    }
                                    catch (Exception ex)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;

                                // Eight tags all feed Duration the same way. Whichever of them
                                // present is processed last sets the value. A value that fails
                                // Int32.Parse is dropped with no log entry.
                                case "L8298": //Duration
                                    try
                                    {
                                        string l_strTemp1;
                                        l_strTemp1 = System.Convert.ToString(l_colVal[0]);
                                        m_oJournal.Duration = Int32.Parse(l_strTemp1);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    break;
                                case "L8227": //Duration
                                    try
                                    {
                                        string l_strTemp1;
                                        l_strTemp1 = System.Convert.ToString(l_colVal[0]);
                                        m_oJournal.Duration = Int32.Parse(l_strTemp1);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    break;
                                case "L8331": //Duration
                                    try
                                    {
                                        string l_strTemp1;
                                        l_strTemp1 = System.Convert.ToString(l_colVal[0]);
                                        m_oJournal.Duration = Int32.Parse(l_strTemp1); ;
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    break;

                                case "L8346": //Duration
                                    try
                                    {
                                        string l_strTemp1;
                                        l_strTemp1 = System.Convert.ToString(l_colVal[0]);
                                        m_oJournal.Duration = Int32.Parse(l_strTemp1);
                                    }
                                    catch (Exception)
                                    {
                                    }

                                    break;

                                case "L8236":  //Duration
                                    try
                                    {
                                        string l_strTemp1;
                                        l_strTemp1 = System.Convert.ToString(l_colVal[0]);
                                        m_oJournal.Duration = Int32.Parse(l_strTemp1);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    break;

                                case "L8238":    //Duration
                                    try
                                    {
                                        string l_strTemp1;
                                        l_strTemp1 = System.Convert.ToString(l_colVal[0]);
                                        m_oJournal.Duration = Int32.Parse(l_strTemp1);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    break;

                                case "L8239":  // Duration
                                    try
                                    {
                                        string l_strTemp1;
                                        l_strTemp1 = System.Convert.ToString(l_colVal[0]);
                                        m_oJournal.Duration = Int32.Parse(l_strTemp1);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    break;

                                case "L823b":    //Duration
                                    try
                                    {
                                        string l_strTemp1;
                                        l_strTemp1 = System.Convert.ToString(l_colVal[0]);
                                        m_oJournal.Duration = Int32.Parse(l_strTemp1);
                                    }
                                    catch (Exception)
                                    {
                                        //do nothing
                                    }
                                    break;

                                // The sender text is copied as it stands into SenderEmailAddress,
                                // without parsing or trimming.
                                case "S42": //sender
                                    m_oJournal.SenderEmailAddress = l_colVal[0].ToString();
                                    break;

                                // Se1d and S70 both write Subject, so when both are present the
                                // one processed later wins.
                                case "Se1d": //Subject
                                    m_oJournal.Subject = l_colVal[0].ToString();
                                    break;

                                case "S70": //Subject
                                    m_oJournal.Subject = l_colVal[0].ToString();
                                    break;

                                // This folder id becomes the key under which AddItemToGlobalHash
                                // files the item's summary row.
                                case "Q6748": //FolderID
                                    strFolderId = l_colVal[0].ToString();
                                    break;

                                // Kept on the wrapper and written to the "Id" column of the folder
                                // table.
                                case "N67b0":
                                    strJournalId = l_colVal[0].ToString();
                                    break;
                                #region attachments
                                case "N67b3":
                                    l_arrayListJACols = null;// Variable temporarily holding the Attachment Id
                                    l_JAttachIds = null; // Array List Holding all attachment ids
                                    l_attachment = null;// Object of Attachment Class
                                    try
                                    {
                                        // This is the same list as l_colVal, fetched again by key.
                                        // The null check on element 0 repeats the guard applied
                                        // before the switch.
                                        l_arrayListJACols = p_dictColVal["N67b3"];
                                        if (l_arrayListJACols[0] != null)
                                        {
                                            string AttachInfo = l_arrayListJACols[0].ToString();
                                            l_JAttachIds = null;
                                            // GetAttachmentIds turns the column text into an array
                                            // of attachment ids. The attachment lists are rebuilt
                                            // only when it returns true with a non-null array;
                                            // otherwise any list from an earlier column stays as
                                            // it was.
                                            if (EdbAttachment.GetAttachmentIds(AttachInfo, out l_JAttachIds))
                                            {
                                                //Till Now in JA Tbl we could get Attach Ids now these Ids will be
                                                //used to retrieve attachment data from Attachment Tbl
                                                //for each ID We populate an attachment Object then add it to
                                                //Attachment Arrylist
                                                if (l_JAttachIds != null)
                                                {
                                                    // Both lists are replaced rather than appended to.
                                                    // They are then filled in parallel, one offset entry
                                                    // for every attachment that is kept.
                                                    m_oJournal.Attachments = new ArrayList();
                                                    m_attachOffsetList = new ArrayList();
                                                    for (int x = 0; x < l_JAttachIds.Length; x++)
                                                    {
                                                        l_attachment = null;
                                                        // Each id is looked up in the attachment table named
                                                        // by p_strTableName. A null result is logged as
                                                        // "Attachment object null" and skipped.
                                                        EdbAttachment.GetAttachment(l_JAttachIds[x], false, p_strTableName, out l_attachment, m_appVariables);// Calling Attachment Method
                                                        if (l_attachment != null)
                                                        {
                                                            bool isBadAttachment = false;
                                                            // An attachment counts as empty only when all five
                                                            // checks hold: no data array, no file name, no
                                                            // extension, zero size and not embedded. Any one of
                                                            // these being present keeps it.
                                                            if (l_attachment.AsArray == null && string.IsNullOrEmpty(l_attachment.FileName) && string.IsNullOrEmpty(l_attachment.Extension) && l_attachment.FileSize == 0 && l_attachment.IsEmbeded == false)
                                                                isBadAttachment = true;

                                                            if (!isBadAttachment)
                                                            {
                                                                // The id is placed in the last slot of AttachmentID,
                                                                // and the four other parts are empty strings.
                                                                l_attachment.Attachment_ID = new AttachmentID("", "", "", "", l_JAttachIds[x]);
                                                                m_oJournal.Attachments.Add(l_attachment);
                                                                // The offset ties table name, attachment id,
                                                                // m_messageID and file name together so the
                                                                // attachment can be found again later. m_messageID
                                                                // is read as it stands; none of the fill methods
                                                                // sets it.
                                                                EdbEngine.AttachmentOffset obj = new EdbEngine.AttachmentOffset(p_strTableName, l_JAttachIds[x], m_messageID, l_attachment.FileName);
                                                                m_attachOffsetList.Add(obj);
                                                            }
                                                        }
                                                        else
                                                            EdbEngine.ObjectHolder.m_objLogFile.Info("Attachment object null");
                                                    }
                                                }
                                            }

                                        }
                                    }
                                    catch (Exception) { }
                                    break;
                                #endregion
                                #region reciever,sender,posteditemid
                                case "N67b4":
                                    try
                                    {
                                        string l_strTo = null;
                                        string l_strCC = null;
                                        string l_strBCC = null;
                                        string l_strEntry = l_colVal[0].ToString();
                                        // Entries that start with "0000" are not parsed. In this
                                        // layout the To, CC and BCC results are stored on the
                                        // item after the call.
                                        if (!l_strEntry.StartsWith("0000") && l_strEntry != "")
                                        {
                                            // The three outputs start as null and are passed by
                                            // ref. Whatever GetRecepients leaves in them, null
                                            // included, replaces the item's To, CC and BCC.
                                            EdbRecipient.GetRecepients(l_strEntry, ref l_strTo, ref l_strCC, ref l_strBCC, m_appVariables);
                                            m_oJournal.To = l_strTo;
                                            m_oJournal.CC = l_strCC;
                                            m_oJournal.BCC = l_strBCC;
                                            l_strEntry = null;
                                            l_strTo = null;
                                            l_strCC = null;
                                            l_strBCC = null;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                #endregion
                                // Four of the entry-type tags count only at a given page size:
                                // S829e and S829f at 4096, and S801a, S8231, S8036 and S8236 at
                                // 8192. In any other layout the same tag is ignored.
                                case "S829e":
                                    if (m_appVariables.m_intPageSize == 4096)
                                    {
                                        EntryType = l_colVal[0].ToString();
                                        m_oJournal.EntryID = l_colVal[0].ToString();
                                    }
                                    break;
                                case "S829f":
                                    if (m_appVariables.m_intPageSize == 4096)
                                    {
                                        EntryType = l_colVal[0].ToString();
                                        m_oJournal.EntryID = l_colVal[0].ToString();
                                    }
                                    break;
                                case "S801a":
                                    if (m_appVariables.m_intPageSize == 8192)
                                    {
                                        EntryType = l_colVal[0].ToString();
                                        m_oJournal.EntryID = l_colVal[0].ToString();
                                    }
                                    break;
                                case "S8231":
                                    if (m_appVariables.m_intPageSize == 8192)
                                    {
                                        EntryType = l_colVal[0].ToString();
                                        m_oJournal.EntryID = l_colVal[0].ToString();
                                    }
                                    break;
                                case "S8036":
                                    if (m_appVariables.m_intPageSize == 8192)
                                    {
                                        EntryType = l_colVal[0].ToString();
                                        m_oJournal.EntryID = l_colVal[0].ToString();
                                    }
                                    break;
                                case "S8236":
                                    if (m_appVariables.m_intPageSize == 8192)
                                    {
                                        EntryType = l_colVal[0].ToString();
                                        m_oJournal.EntryID = l_colVal[0].ToString();
                                    }
                                    break;
                                case "S832b":
                                    // From here on the entry-type tags apply at any page size.
                                    // Every entry-type case writes the same text to both the
                                    // wrapper's EntryType and the item's EntryID.
                                    EntryType = l_colVal[0].ToString();
                                    m_oJournal.EntryID = l_colVal[0].ToString();
                                    break;
                                case "S8221":
                                    EntryType = l_colVal[0].ToString();
                                    m_oJournal.EntryID = l_colVal[0].ToString();
                                    break;

                                case "S8341":
                                    EntryType = l_colVal[0].ToString();
                                    m_oJournal.EntryID = l_colVal[0].ToString();
                                    break;

                                case "S8340":
                                    EntryType = l_colVal[0].ToString();
                                    m_oJournal.EntryID = l_colVal[0].ToString();
                                    break;

                                case "S832f":
                                    EntryType = l_colVal[0].ToString();
                                    m_oJournal.EntryID = l_colVal[0].ToString();
                                    break;

                                case "S8330":
                                    EntryType = l_colVal[0].ToString();
                                    m_oJournal.EntryID = l_colVal[0].ToString();
                                    break;

                                case "S8232":
                                    EntryType = l_colVal[0].ToString();
                                    m_oJournal.EntryID = l_colVal[0].ToString();
                                    break;

                                case "S8233":
                                    EntryType = l_colVal[0].ToString();
                                    m_oJournal.EntryID = l_colVal[0].ToString();
                                    break;

                                // MS813a fills Companies at any page size, while MS8028 and MS800c
                                // are read only when the page size is 8192. The text is stored
                                // without reformatting.
                                case "MS813a": //companies
                                    m_oJournal.Companies = l_colVal[0].ToString();
                                    break;

                                case "MS8028":
                                    if (m_appVariables.m_intPageSize == 8192)
                                        m_oJournal.Companies = l_colVal[0].ToString();
                                    break;

                                case "MS800c":
                                    if (m_appVariables.m_intPageSize == 8192)
                                        m_oJournal.Companies = l_colVal[0].ToString();
                                    break;

                                case "MS8008":
                                    {
                                        // Categories is loaded from the column only at page size
                                        // 8192. GetCommaSeperated then rebuilds the value as a
                                        // comma-joined list, and the loop below removes every
                                        // character that Path.GetInvalidPathChars reports.
                                        if (m_appVariables.m_intPageSize == 8192)
                                            Categories = l_colVal[0].ToString();
                                        Categories = GetCommaSeperated(Categories);
                                        foreach (char inst in System.IO.Path.GetInvalidPathChars())
                                        {
                                            if (Categories.Contains(inst.ToString()))
                                                Categories = Categories.Replace(inst.ToString(), "");
                                        }
                                        // The scratch value is copied into the item and then
                                        // cleared, so the next category column starts from null.
                                        m_oJournal.Categories = Categories;
                                        Categories = null;
                                        break;
                                    }

                                case "MS8025":
                                    {
                                        // Same as the MS8008 case, except that the result is not
                                        // stripped of invalid path characters.
                                        if (m_appVariables.m_intPageSize == 8192)
                                            Categories = l_colVal[0].ToString();
                                        Categories = GetCommaSeperated(Categories);
                                        m_oJournal.Categories = Categories;
                                        Categories = null;
                                        break;
                                    }

                                case "MS80db":
                                    {
                                        // MS80db is read at any page size and goes through the
                                        // same comma rebuilding.
                                        Categories = l_colVal[0].ToString();
                                        Categories = GetCommaSeperated(Categories);
                                        m_oJournal.Categories = Categories;
                                        Categories = null;
                                        break;
                                    }

                                case "Be1b":
                                    // Only the exact lower-case text "true" sets the flag. Any
                                    // other text, such as "True" or "1", clears it.
                                    if (l_colVal[0].ToString() == "true")
                                    {
                                        m_boolHasAttachment = true;
                                    }
                                    else
                                    {
                                        m_boolHasAttachment = false;
                                    }
                                    break;

                                case "N1013": // html body
                                    string l_strBodyHex = null;
                                    byte[] l_arrByte = null;
                                    System.Text.ASCIIEncoding l_objASCII = null;
                                    try
                                    {
                                        // The type is checked by name. A byte[] value is used
                                        // directly, and anything else is treated as hex text: for
                                        // example "3C703E" becomes the three bytes of "<p>".
                                        if (l_colVal[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                        {
                                            l_arrByte = (byte[])l_colVal[0];
                                        }
                                        else
                                        {
                                            l_strBodyHex = l_colVal[0].ToString();
                                            l_arrByte = m_appVariables.m_objHelper.HexStringToByteArray(l_strBodyHex);
                                        }
                                        // ASCII decoding turns each byte above 127 into '?'. Only
                                        // 7-bit text comes through intact.
                                        l_objASCII = new System.Text.ASCIIEncoding();
                                        // If the hex helper returns null, strBody keeps its
                                        // earlier value, and that value is still copied into
                                        // HTMLBody.
                                        if (l_arrByte != null)
                                            strBody = l_objASCII.GetString(l_arrByte);
                                        m_oJournal.HTMLBody = strBody;
                                        // Format 2 marks the body as HTML. The RTF fallback after
                                        // the loop uses 3 instead.
                                        m_oJournal.BodyFormat = 2;
                                    }
                                    catch (Exception ex)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "S1000": //Body Text
                                    // Unlike N1013, a non-byte value here is used as text
                                    // directly, with no hex decoding. S1000 and N1013 both write
                                    // strBody and HTMLBody, so whichever is processed last wins.
                                    if (l_colVal[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                    {
                                        byte[] l_arrByte_1 = (byte[])l_colVal[0];
                                        if (l_arrByte_1 != null)
                                            strBody = System.Text.Encoding.ASCII.GetString(l_arrByte_1);
                                    }
                                    else
                                        strBody = l_colVal[0].ToString();
                                    m_oJournal.HTMLBody = strBody;
                                    m_oJournal.BodyFormat = 2;
                                    break;
                                case "T8199":
                                    try
                                    {
                                        // Start-time columns depend on page size. T8199 counts
                                        // only at 4096, T81be and T81cd only at 8192, T8144 only
                                        // at 32768, and T8225 at any page size.
                                        if (m_appVariables.m_intPageSize == 4096)
                                        {
                                            // The column holds a Windows FILETIME count of
                                            // 100-nanosecond ticks. FromFileTime converts it to
                                            // local time: for example 600000000 is one minute past
                                            // the FILETIME epoch. Negative or out-of-range counts
                                            // throw, and the catch logs them at info level.
                                            long l_filetime = Convert.ToInt64(l_colVal[0].ToString());
                                            m_oJournal.Start = DateTime.FromFileTime(l_filetime);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;

                                case "T81be":
                                    try
                                    {
                                        if (m_appVariables.m_intPageSize == 8192)
                                        {
                                            long l_filetime = Convert.ToInt64(l_colVal[0].ToString());
                                            m_oJournal.Start = DateTime.FromFileTime(l_filetime);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T81cd":
                                    try
                                    {
                                        if (m_appVariables.m_intPageSize == 8192)
                                        {
                                            long l_filetime = Convert.ToInt64(l_colVal[0].ToString());
                                            m_oJournal.Start = DateTime.FromFileTime(l_filetime);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T8144":
                                    try
                                    {
                                        if (m_appVariables.m_intPageSize == 32768)
                                        {
                                            long l_filetime = Convert.ToInt64(l_colVal[0].ToString());
                                            m_oJournal.Start = DateTime.FromFileTime(l_filetime);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;

                                case "T8225":
                                    try
                                    {
                                        long l_filetime = Convert.ToInt64(l_colVal[0].ToString());
                                        m_oJournal.Start = DateTime.FromFileTime(l_filetime);
                                    }
                                    catch (Exception ex)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;

                                case "T8226":
                                    try
                                    {
                                        long l_filetime = Convert.ToInt64(l_colVal[0].ToString());
                                        // T8226 is the only column here that sets the item's End
                                        // time. It uses the same FILETIME conversion as the start
                                        // columns.
                                        m_oJournal.End = DateTime.FromFileTime(l_filetime);
                                    }
                                    catch (Exception ex)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;

                                case "S1a": //message class
                                    // The message class is kept in strType as well.
                                    // SetDatatableValues uses it to decide whether the item gets a
                                    // folder-table row at all.
                                    strType = l_colVal[0].ToString();
                                    m_oJournal.MessageClass = l_colVal[0].ToString();
                                    break;
                            }

                            // This runs after every non-null column, so the wrapper shows "Phone
                            // Call" until an entry-type column sets it. A later entry-type column
                            // still overwrites it. The default goes only to the wrapper, never to
                            // the item's EntryID.
                            if (EntryType == null)
                            {
                                EntryType = "Phone Call";
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                    }
                }

                // The compressed RTF column N1009 is consulted only when no plain or HTML body
                // text was found in the loop.
                if (strBody == null || strBody == "")
                {
                    ArrayList l_arrListRTFBody = null;

                    if (p_dictColVal.ContainsKey("N1009"))
                    {
                        l_arrListRTFBody = p_dictColVal["N1009"];

                        if (l_arrListRTFBody[0] != null)
                        {
                            try
                            {
                                byte[] l_arrByte = null;
                                // The same byte[]-or-hex rule as the body columns applies. An
                                // exception anywhere in this block is swallowed without logging,
                                // and the item then has no body.
                                if (l_arrListRTFBody[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                {
                                    l_arrByte = (byte[])l_arrListRTFBody[0];
                                }
                                else
                                    l_arrByte = m_appVariables.m_objHelper.HexStringToByteArray(l_arrListRTFBody[0].ToString());

                                string l_strRTF;
                                // The RTF text and format 3 are set only when decoding succeeds. A
                                // null byte array or a false result from LzfuDecoderVersion2
                                // leaves the body format as it was.
                                if (l_arrByte != null && m_appVariables.m_objHelper.LzfuDecoderVersion2(l_arrByte, out l_strRTF))
                                {
                                    strRTFBody = l_strRTF;
                                    m_oJournal.RTFBody = strRTFBody;
                                    m_oJournal.BodyFormat = 3;
                                }

                            }
                            catch (Exception)
                            { } // Exception if Value other than Byte Array is obtained from Kernel
                        }
                    }

                }

                // Reached even when every column failed individually. Only an exception outside
                // the per-column handling keeps this false.
                boolReturn = true;

            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);

            }

            return boolReturn;
        }
        /// <summary>
        /// Rebuilds a packed category string as comma-separated text when the input contains a
        /// comma; otherwise the input is returned unchanged. A null input throws from the byte
        /// conversion before the try block, so callers' own catch blocks handle it.
        /// </summary>
        private string GetCommaSeperated(string p_strCategories)
        {
            string l_retVal = p_strCategories;
            // The text is converted to UTF-8 bytes so the leading bytes can be read as small
            // numbers that drive the split.
            byte[] l_byteCategories = System.Text.Encoding.UTF8.GetBytes(l_retVal), l_byteArrayValue = null;
            string l_strCategory = "";
            System.IO.MemoryStream l_msCategory = null;
            System.IO.BinaryReader l_brCategory = null;
            try
            {
                if (p_strCategories.Contains(","))
                {

                    l_msCategory = new MemoryStream(l_byteCategories);
                    l_brCategory = new BinaryReader(l_msCategory);

                    int l_iData = 0, l_iDataLength = 0, l_iLengthOfFirstData, intLength;
                    ArrayList arrlength = new ArrayList();
                    int count = 0;
                    bool bStrFlag = false;

                    // Each pass compares two successive values and keeps half their difference as
                    // the byte length of one category. The loop ends at the first odd difference.
                    // If the stream runs out first, ReadByte throws, the catch logs it, and the
                    // method returns an empty string.
                    while (true)
                    {
                        count++;
                        if (l_brCategory.BaseStream.Position == 0)
                        {
                            // The first pass reads two bytes. Later passes reuse the previous
                            // second value as the new start and read one more byte.
                            l_iLengthOfFirstData = l_brCategory.ReadByte();
                            l_iData = l_brCategory.ReadByte();
                            l_iDataLength += 2;
                        }
                        else
                        {
                            l_iLengthOfFirstData = l_iData;
                            l_iData = l_brCategory.ReadByte();
                            l_iDataLength += 1;
                            // A byte of 194 or more causes one further byte to be read, and that
                            // byte is used as the value instead. Both reads are counted in
                            // l_iDataLength.
                            if (l_iData >= 194)
                            {
                                l_iData = l_brCategory.ReadByte();
                                l_iDataLength += 1;
                            }
                        }
                        // Worked trace: leading bytes 3, 5, 9, 12. The differences are 2 and 4,
                        // giving lengths 1 and 2. Then 12 − 9 = 3 is odd, so the loop stops with
                        // l_iDataLength equal to 4.
                        intLength = l_iData - l_iLengthOfFirstData;
                        if (intLength % 2 != 0)
                            break;
                        int temp = intLength / 2;
                        arrlength.Add(temp);
                    }
                    // Any negative length moves the read start back one extra byte. A negative
                    // length later passed to ReadBytes throws, and the catch then returns whatever
                    // was joined before that point.
                    for (int i = 0; i < arrlength.Count; i++)
                    {
                        if (int.Parse(arrlength[i].ToString()) < 0)
                            bStrFlag = true;
                    }
                    if (bStrFlag)
                        l_brCategory.BaseStream.Position = (l_iDataLength - 2);
                    else
                        l_brCategory.BaseStream.Position = (l_iDataLength - 1);
                    // Continuing the trace, reading starts at index 3. One byte and then two bytes
                    // are decoded with UTF-7, and each is followed by a comma.
                    for (int i = 0; i < arrlength.Count; i++)
                    {
                        int intdummy = 0;
                        intdummy = int.Parse(arrlength[i].ToString());
                        l_byteArrayValue = l_brCategory.ReadBytes(intdummy);
                        l_strCategory = l_strCategory + System.Text.Encoding.UTF7.GetString(l_byteArrayValue) + ",";
                    }
                    // Every byte left after the counted categories is decoded as the final entry,
                    // with no trailing comma.
                    l_byteArrayValue = l_brCategory.ReadBytes((int)(l_brCategory.BaseStream.Length - l_brCategory.BaseStream.Position));
                    l_strCategory += System.Text.Encoding.UTF7.GetString(l_byteArrayValue);
                }
                else
                {
                    l_strCategory = p_strCategories;
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            finally
            {
                // The stream and reader are closed on every path, including after a logged
                // exception.
                l_byteCategories = null;
                l_byteArrayValue = null;
                if (l_msCategory != null)
                {
                    l_msCategory.Close();
                    l_msCategory = null;
                }
                if (l_brCategory != null)
                {
                    l_brCategory.Close();
                    l_brCategory = null;
                }
            }
            return l_strCategory;
        }

        private void addColValues(string colName, ref Dictionary<string, ArrayList> p_dictColVal)
        {
            ArrayList l_arrColSize = null;
            System.IO.StreamWriter sw = null;
            if (!System.IO.File.Exists("D:\\Column  Information\\" + colName + ".csv"))
            {
                sw = System.IO.File.CreateText("D:\\Column  Information\\" + colName + ".csv");
                sw.Close();
            }

            using (sw = System.IO.File.AppendText("D:\\Column  Information\\" + colName + ".csv"))
            {
                if (p_dictColVal.TryGetValue(colName, out l_arrColSize))
                {
                    if (l_arrColSize[0] != null)
                    {
                        sw.WriteLine("");

                        string l_strValue = l_arrColSize[0].ToString();

                        DateTime dt = DateTime.FromFileTime(long.Parse(l_strValue));
                        sw.WriteLine(dt.ToString() + "," + strSubject);
                    }
                }
                sw.Close();
            }
        }

        /// <summary>
        /// Fills the Journal Item's properties with respect to EDB_EX2010 type database
        /// </summary>
        /// <param name="p_dictColVal">Dictionary containing column of SystemIndex Table as keys and Column
        /// Values as Array List</param>
        /// <param name="p_strTableName">Name of Attachment Table</param>
        /// <returns>True if all the properties were retrieved, else false</returns>
        internal bool SetMessageTableFields_2010(ref Dictionary<string, ArrayList> p_dictColVal, ref string p_strTableName)
        {
            // Same flow as SetMessageTableFields, but with this layout's column tags and no
            // page-size checks. The per-column error handling and RTF fallback also work the same
            // way.
            bool boolReturn = false;

            try
            {
                m_oJournal = new JournalItem();
                m_oJournal.m_objIPMClassType = IPMClassType.IPM_Journal;
                foreach (string l_strKey in p_dictColVal.Keys)
                {
                    ArrayList l_colVal = p_dictColVal[l_strKey];
                    try
                    {
                        if (l_colVal != null && l_colVal[0] != null)
                        {
                            ArrayList l_arrayListJACols = null;
                            string[] l_JAttachIds = null;
                            Attachment l_attachment = null;

                            switch (l_strKey)
                            {
                                case "L26": //Importance
                                    try
                                    {
                                        // As in the older layout, the stored importance is
                                        // incremented by one, so 1 becomes 2.
                                        m_oJournal.Importance = Int32.Parse(l_colVal[0].ToString());
                                        m_oJournal.Importance++;
                                    }
                                    catch (Exception ex)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;

                                // L8210, L8130, L811a and L826a always overwrite Duration. L8129
                                // and L8112 fill it only while it is still 0. Example: with L8210
                                // = 30 and L8129 = 45, the result is 30 in either processing
                                // order.
                                case "L8210": //Duration
                                    try
                                    {
                                        string l_strTemp1;
                                        l_strTemp1 = System.Convert.ToString(l_colVal[0]);
                                        m_oJournal.Duration = Int32.Parse(l_strTemp1);

                                    }
                                    catch (Exception)
                                    {
                                    }
                                    break;
                                case "L8129": //Duration
                                    try
                                    {
                                        if (m_oJournal.Duration == 0)
                                        {
                                            string l_strTemp1;
                                            l_strTemp1 = System.Convert.ToString(l_colVal[0]);
                                            m_oJournal.Duration = Int32.Parse(l_strTemp1);
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    break;
                                case "L8112": //Duration
                                    try
                                    {
                                        if (m_oJournal.Duration == 0)
                                        {
                                            string l_strTemp1;
                                            l_strTemp1 = System.Convert.ToString(l_colVal[0]);
                                            m_oJournal.Duration = Int32.Parse(l_strTemp1);
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    break;


                                case "L8130": //Duration
                                    {
                                        try
                                        {
                                            string l_strTemp1;
                                            l_strTemp1 = System.Convert.ToString(l_colVal[0]);
                                            m_oJournal.Duration = Int32.Parse(l_strTemp1); l_strTemp1 = null;
                                        }
                                        catch (Exception)
                                        {
                                        }
                                        break;
                                    }

                                case "L811a": //Duration
                                    {
                                        try
                                        {
                                            string l_strTemp1;
                                            l_strTemp1 = System.Convert.ToString(l_colVal[0]);
                                            m_oJournal.Duration = Int32.Parse(l_strTemp1); l_strTemp1 = null;
                                        }
                                        catch (Exception)
                                        {
                                        }
                                        break;
                                    }
                                case "L826a": //Duration
                                    {
                                        try
                                        {
                                            string l_strTemp1;
                                            l_strTemp1 = System.Convert.ToString(l_colVal[0]);
                                            m_oJournal.Duration = Int32.Parse(l_strTemp1); l_strTemp1 = null;
                                        }
                                        catch (Exception)
                                        {
                                        }
                                        break;
                                    }
                                case "S42": //sender
                                    m_oJournal.SenderEmailAddress = l_colVal[0].ToString();
                                    break;

                                case "Se1d": //Subject
                                    m_oJournal.Subject = l_colVal[0].ToString();
                                    break;

                                case "S70": //Subject
                                    m_oJournal.Subject = l_colVal[0].ToString();
                                    break;

                                case "Q6748": //FolderID
                                    strFolderId = l_colVal[0].ToString();
                                    break;

                                case "N67b0":
                                    strJournalId = l_colVal[0].ToString();
                                    break;
                                #region attachments
                                case "N67b3":
                                    l_arrayListJACols = null;// Variable temporarily holding the Attachment Id
                                    l_JAttachIds = null; // Array List Holding all attachment ids
                                    l_attachment = null;// Object of Attachment Class
                                    try
                                    {
                                        l_arrayListJACols = p_dictColVal["N67b3"];
                                        if (l_arrayListJACols[0] != null)
                                        {
                                            string AttachInfo = l_arrayListJACols[0].ToString();
                                            l_JAttachIds = null;
                                            if (EdbAttachment.GetAttachmentIds(AttachInfo, out l_JAttachIds))
                                            {
                                                //Till Now in JA Tbl we could get Attach Ids now these Ids will be
                                                //used to retrieve attachment data from Attachment Tbl
                                                //for each ID We populate an attachment Object then add it to
                                                //Attachment Arrylist
                                                if (l_JAttachIds != null)
                                                {
                                                    m_oJournal.Attachments = new ArrayList();
                                                    m_attachOffsetList = new ArrayList();
                                                    for (int x = 0; x < l_JAttachIds.Length; x++)
                                                    {
                                                        l_attachment = null;
                                                        EdbAttachment.GetAttachment(l_JAttachIds[x], false, p_strTableName, out l_attachment, m_appVariables);// Calling Attachment Method
                                                        if (l_attachment != null)
                                                        {
                                                            bool isBadAttachment = false;
                                                            if (l_attachment.AsArray == null && string.IsNullOrEmpty(l_attachment.FileName) && string.IsNullOrEmpty(l_attachment.Extension) && l_attachment.FileSize == 0 && l_attachment.IsEmbeded == false)
                                                                isBadAttachment = true;

                                                            if (!isBadAttachment)
                                                            {
                                                                l_attachment.Attachment_ID = new AttachmentID("", "", "", "", l_JAttachIds[x]);
                                                                m_oJournal.Attachments.Add(l_attachment);
                                                                EdbEngine.AttachmentOffset obj = new EdbEngine.AttachmentOffset(p_strTableName, l_JAttachIds[x], m_messageID, l_attachment.FileName);
                                                                m_attachOffsetList.Add(obj);
                                                            }
                                                        }
                                                        else
                                                            EdbEngine.ObjectHolder.m_objLogFile.Info("Attachment object null");
                                                    }
                                                }
                                            }

                                        }
                                    }
                                    catch (Exception) { }
                                    break;
                                #endregion
                                // Unlike the older layout, every recipient entry goes to
                                // GetRecepients, including empty ones and ones starting with
                                // "0000". Exceptions are logged at info level.
                                case "N67b4":
                                    try
                                    {
                                        string l_strTo = null;
                                        string l_strCC = null;
                                        string l_strBCC = null;
                                        string l_strEntry = l_colVal[0].ToString();
                                        EdbRecipient.GetRecepients(l_strEntry, ref l_strTo, ref l_strCC, ref l_strBCC, m_appVariables);
                                        m_oJournal.To = l_strTo;
                                        m_oJournal.CC = l_strCC;
                                        m_oJournal.BCC = l_strBCC;
                                        l_strEntry = null;
                                        l_strTo = null;
                                        l_strCC = null;
                                        l_strBCC = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                // These four tags set both EntryType and the item's EntryID at any
                                // page size. Whichever is processed last wins.
                                case "S8015":
                                    EntryType = l_colVal[0].ToString();
                                    m_oJournal.EntryID = l_colVal[0].ToString();

                                    break;
                                case "S8115":
                                    EntryType = l_colVal[0].ToString();
                                    m_oJournal.EntryID = l_colVal[0].ToString();
                                    break;
                                case "S812d":
                                    EntryType = l_colVal[0].ToString();
                                    m_oJournal.EntryID = l_colVal[0].ToString();
                                    break;
                                case "S801e":
                                    EntryType = l_colVal[0].ToString();
                                    m_oJournal.EntryID = l_colVal[0].ToString();
                                    break;
                                // Companies and Categories are copied raw in this layout. No comma
                                // rebuilding and no path-character stripping is applied.
                                case "MS8007": //companies
                                    m_oJournal.Companies = l_colVal[0].ToString();
                                    break;
                                case "MS8010":
                                    m_oJournal.Companies = l_colVal[0].ToString();
                                    break;
                                case "MS8003":
                                    m_oJournal.Categories = l_colVal[0].ToString();
                                    break;
                                case "MS800e":
                                    m_oJournal.Categories = l_colVal[0].ToString();
                                    break;
                                case "Be1b":
                                    if (l_colVal[0].ToString() == "true")
                                    {
                                        m_boolHasAttachment = true;
                                    }
                                    else
                                    {
                                        m_boolHasAttachment = false;
                                    }
                                    break;
                                case "N1013": // html body
                                    string l_strBodyHex = null;
                                    byte[] l_arrByte = null;
                                    System.Text.ASCIIEncoding l_objASCII = null;
                                    try
                                    {
                                        // Same byte[]-or-hex rule as before, but with no null
                                        // check on the result. A null byte array makes GetString
                                        // throw, which is logged here, and the item's body stays
                                        // unset.
                                        if (l_colVal[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                        {
                                            l_arrByte = (byte[])l_colVal[0];
                                        }
                                        else
                                        {
                                            l_strBodyHex = l_colVal[0].ToString();
                                            l_arrByte = m_appVariables.m_objHelper.HexStringToByteArray(l_strBodyHex);
                                        }

                                        l_objASCII = new System.Text.ASCIIEncoding();

                                        strBody = l_objASCII.GetString(l_arrByte);

                                        m_oJournal.HTMLBody = strBody;
                                        m_oJournal.BodyFormat = 2;
                                    }
                                    catch (Exception ex)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "S1000": //Body Text
                                    {
                                        // Unlike the older layout, non-byte body text is
                                        // hex-decoded here. There is no local try, so a decoding
                                        // failure goes to the per-column catch and is logged as an
                                        // error.
                                        string l_strBodyHex_1 = null;
                                        byte[] l_arrByte_1 = null;
                                        System.Text.ASCIIEncoding l_objASCII_1 = null;
                                        if (l_colVal[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                        {
                                            l_arrByte_1 = (byte[])l_colVal[0];
                                        }
                                        else
                                        {
                                            l_strBodyHex_1 = l_colVal[0].ToString();
                                            l_arrByte_1 = m_appVariables.m_objHelper.HexStringToByteArray(l_strBodyHex_1);
                                        }
                                        l_objASCII_1 = new System.Text.ASCIIEncoding();
                                        strBody = l_objASCII_1.GetString(l_arrByte_1);


                                        m_oJournal.HTMLBody = strBody;
                                        m_oJournal.BodyFormat = 2;
                                        break;
                                    }
                                // Five different tags all set Start through the FILETIME
                                // conversion, so the one processed last wins. T8226 alone sets
                                // End.
                                case "T80a9":
                                    try
                                    {
                                        long l_filetime = Convert.ToInt64(l_colVal[0].ToString());
                                        m_oJournal.Start = DateTime.FromFileTime(l_filetime);
                                    }
                                    catch (Exception ex)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T820e":
                                    try
                                    {
                                        long l_filetime = Convert.ToInt64(l_colVal[0].ToString());
                                        m_oJournal.Start = DateTime.FromFileTime(l_filetime);
                                    }
                                    catch (Exception ex)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T8094":
                                    try
                                    {
                                        long l_filetime = Convert.ToInt64(l_colVal[0].ToString());
                                        m_oJournal.Start = DateTime.FromFileTime(l_filetime);
                                    }
                                    catch (Exception ex)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T8095":
                                    try
                                    {
                                        long l_filetime = Convert.ToInt64(l_colVal[0].ToString());
                                        m_oJournal.Start = DateTime.FromFileTime(l_filetime);
                                    }
                                    catch (Exception ex)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "T8089":
                                    try
                                    {
                                        long l_filetime = Convert.ToInt64(l_colVal[0].ToString());
                                        m_oJournal.Start = DateTime.FromFileTime(l_filetime);
                                    }
                                    catch (Exception ex)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;


                                case "T8226":
                                    try
                                    {
                                        long l_filetime = Convert.ToInt64(l_colVal[0].ToString());
                                        m_oJournal.End = DateTime.FromFileTime(l_filetime);
                                    }
                                    catch (Exception ex)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;

                                case "S1a": //message class
                                    strType = l_colVal[0].ToString();
                                    m_oJournal.MessageClass = l_colVal[0].ToString();
                                    break;
                            }


                            if (EntryType == null)
                            {
                                EntryType = "Phone Call";
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                    }
                }
                // Same fallback as the older layout, but the decoded RTF goes only onto the item
                // and not into strRTFBody. The byte array reaches the decoder without a null
                // check, and any exception is swallowed by the empty catch.
                if (strBody == null || strBody == "")
                {
                    #region rendering of rtf data
                    ArrayList l_arrListRTFBody = null;

                    if (p_dictColVal.ContainsKey("N1009"))
                    {
                        l_arrListRTFBody = p_dictColVal["N1009"];

                        if (l_arrListRTFBody[0] != null)
                        {
                            try
                            {
                                byte[] l_arrByte = null;
                                if (l_arrListRTFBody[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                {
                                    l_arrByte = (byte[])l_arrListRTFBody[0];
                                }
                                else
                                    l_arrByte = m_appVariables.m_objHelper.HexStringToByteArray(l_arrListRTFBody[0].ToString());

                                string l_strRTF;
                                if (m_appVariables.m_objHelper.LzfuDecoderVersion2(l_arrByte, out l_strRTF))
                                {
                                    m_oJournal.RTFBody = l_strRTF;
                                    m_oJournal.BodyFormat = 3;
                                }
                            }
                            catch (Exception)
                            { } // Exception if Value other than Byte Array is obtained from Kernel
                        }
                    }
                    #endregion
                }
                boolReturn = true;

            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }

            return boolReturn;
        }
        /// <summary>
        /// Adds the columns of the folder item table
        /// </summary>
        /// <param name="p_dtabFolderItems">Table of the items of a folder</param>
        /// <returns>True if the columns were added, else false</returns>
        private bool InitializeDatatable(ref DataTable p_dtabFolderItems)
        {
            // Called only for a folder's first item. It adds eight untyped columns by name. A
            // column name that already exists makes Columns.Add throw, and the method then returns
            // false.
            bool boolReturn = false;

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

                boolReturn = true;
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }

            return boolReturn;
        }
        private bool SetDatatableValues(ref DataTable p_dtabFolderItems)
        {
            bool boolReturn = false;

            try
            {
                // NUL characters are stripped before the comparison, so "IPM.Journal\0" matches
                // "IPM.Journal". A null strType throws here, which is logged, and the method
                // returns false.
                strType = strType.Replace("\0", "");
                // The comparison is exact and case-sensitive. Any other class, for example
                // "IPM.Journal.X", adds no row, but the method still returns true.
                if (strType == "IPM.Post" || strType == "IPM.Activity" || strType == "IPM.Journal")
                {
                    // The "Posted on" column is left empty. From, Subject and Type come from the
                    // item or the wrapper as they stood after the fill.
                    DataRow l_dataRow = p_dtabFolderItems.NewRow();
                    l_dataRow["Id"] = strJournalId;
                    l_dataRow["From"] = m_oJournal.SenderEmailAddress;
                    l_dataRow["Subject"] = m_oJournal.Subject;
                    l_dataRow["Type"] = strType;
                    l_dataRow["FolderID"] = strFolderId;
                    l_dataRow["Has Attachment"] = boolHasAttachment.ToString();
                    l_dataRow["Start Time"] = StartTime.ToString();
                    p_dtabFolderItems.Rows.Add(l_dataRow);
                }

                boolReturn = true;
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }

            return boolReturn;
        }
        /// <summary>
        /// Makes an entry in HashTable representing particular folder, values in this
        /// Hashtable are needed during the retrieval operation
        /// </summary>
        /// <returns></returns>
        internal bool AddItemToGlobalHash()
        {
            bool boolReturn = false;
            DataTable l_dtabFolderItems = null;

            try
            {
                // Checking whether element corresponding to current Journal Folder is present or not
                if (m_appVariables.hshFidDatatableMap.Contains(strFolderId))
                {
                    // The table stored for this folder is reused. The reassignment below puts the
                    // same reference back, so rows already added are kept.
                    l_dtabFolderItems = (DataTable)m_appVariables.hshFidDatatableMap[strFolderId];
                    boolReturn = SetDatatableValues(ref l_dtabFolderItems);
                    if (boolReturn)
                        m_appVariables.hshFidDatatableMap[strFolderId] = l_dtabFolderItems;

                }
                else
                {
                    // First item for a folder: the columns are created, the row is added, and the
                    // table is stored only if both steps succeed. A null strFolderId makes
                    // Hashtable.Contains throw, which is logged, and the method returns false.
                    l_dtabFolderItems = new DataTable();
                    boolReturn = InitializeDatatable(ref l_dtabFolderItems);
                    if (boolReturn)
                        boolReturn = SetDatatableValues(ref l_dtabFolderItems);
                    if (boolReturn)
                        m_appVariables.hshFidDatatableMap[strFolderId] = l_dtabFolderItems;
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }

            return boolReturn;
        }

        internal static Hashtable m_hshJournalMap = null;
        static EdbJounal()
        {
            m_hshJournalMap = new Hashtable();
        }

        internal bool SetPropertiesFromViewTable(ViewTableJournalProperties p_Row)
        {
            bool result = false;
            m_oJournal.Subject= p_Row.Subject;
            return result;
        }

        internal bool SetMessageTableFields_2013(ref Dictionary<string, ArrayList> p_dictColVal, ref string p_strTableName, string p_strMailBoxID)
        {
            // Becomes true only when every step finishes without an exception reaching the outer
            // catch. The code page and body type lookups below can throw there.
            bool result = false;
            // The id objects are filled by the MessageId and FolderId cases. They are attached to
            // the item after the loop even if those columns are missing.
            JournalID l_oJournalID = new JournalID();
            FolderID l_oFolderID = new FolderID();
            // Code page 1252 is used whenever the CodePage column is absent or does not parse. The
            // second variable carries the code page used for body decoding and can later be
            // replaced by the value found in the property blob.
            int l_intInternetCodepage = 1252;//default
            int l_PidTagInternetCodepage = 1252;
            int l_iBodyFormat = 3;
            byte[] l_arrByte = null;
            try
            {
                m_oJournal = new JournalItem();
                m_oJournal.m_objIPMClassType = IPMClassType.IPM_Journal;

                // The dictionary indexer throws when the key is missing. A record without CodePage
                // or BodyType columns therefore goes straight to the outer catch, and nothing is
                // filled.
                ArrayList colVal = p_dictColVal["CodePage"];
                if (colVal != null)
                {
                    try
                    {
                        l_intInternetCodepage = Convert.ToInt32(colVal[0].ToString());
                    }
                    catch (Exception)
                    {
                        l_intInternetCodepage = 1252;
                    }
                    m_oJournal.InternetCodepage = l_intInternetCodepage;
                    l_PidTagInternetCodepage = l_intInternetCodepage;
                }
                colVal = p_dictColVal["BodyType"];
                if (colVal != null)
                {

                    try
                    {
                        // Values above 3 are clamped: for example 5 becomes 3. Negative values
                        // pass through unchanged and later fall into the default branch of the
                        // body switch.
                        l_iBodyFormat = Convert.ToInt32(colVal[0].ToString());
                        if (l_iBodyFormat > 3)
                            l_iBodyFormat = 3;
                    }
                    catch (Exception)
                    {
                        l_iBodyFormat = 3;
                    }

                    m_oJournal.BodyFormat = l_iBodyFormat;
                }
                if (p_dictColVal.ContainsKey("PropertyBlob"))
                {
                    colVal = p_dictColVal["PropertyBlob"];
                    if (colVal[0] != null)
                    {
                        // A byte array's ToString returns its type name, "System.Byte[]", so this
                        // check tells raw bytes apart from hex text.
                        if (colVal[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                            l_arrByte = (byte[])colVal[0];
                        else
                            l_arrByte = m_appVariables.m_objHelper.HexStringToByteArray(colVal[0].ToString());
                    }

                    // Byte 5 of the blob selects the parser: a value of 4 means the
                    // SetProperties_2016 layout, and anything else means SetProperties_2013. A
                    // blob shorter than six bytes throws, and the outer catch ends the fill.
                    if (l_arrByte != null && l_arrByte[5] == 4)
                        SetProperties_2016(l_arrByte, p_strMailBoxID, out l_PidTagInternetCodepage);
                    else if (l_arrByte != null)
                        SetProperties_2013(l_arrByte, p_strMailBoxID, out l_PidTagInternetCodepage);
                }
                // The off-page blob is parsed the same way, but its code page output is discarded
                // into temp. Its properties still fill or overwrite item fields according to each
                // setter's rules.
                if (p_dictColVal.ContainsKey("OffPagePropertyBlob"))
                {
                    colVal = p_dictColVal["OffPagePropertyBlob"];
                    if (colVal[0] != null)
                    {
                        if (colVal[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                            l_arrByte = (byte[])colVal[0];
                        else
                            l_arrByte = m_appVariables.m_objHelper.HexStringToByteArray(colVal[0].ToString());
                    }
                    int temp = 0;
                    if (l_arrByte != null && l_arrByte[5] == 4)
                        SetProperties_2016(l_arrByte, p_strMailBoxID, out temp);
                    else if (l_arrByte != null)
                        SetProperties_2013(l_arrByte, p_strMailBoxID, out temp);
                }

                foreach (string l_strKey in p_dictColVal.Keys)
                {
                    ArrayList l_colVal = p_dictColVal[l_strKey];
                    try
                    {
                        // Skips null values, empty text, and the literal text "NULL" in any letter
                        // case. Such columns never reach the switch or the EntryType default.
                        if (l_colVal != null && l_colVal.Count > 0 && l_colVal[0] != null && l_colVal[0].ToString().ToUpper() != "NULL" && !string.IsNullOrEmpty(l_colVal[0].ToString()))
                        {
                            switch (l_strKey)
                            {
                                case "DateSent":
                                    // Parsed with DateTime.Parse under the current culture. These
                                    // columns are processed after the blobs, so they overwrite any
                                    // sent or received time taken from a blob.
                                    m_oJournal.SentOn = DateTime.Parse(l_colVal[0].ToString());
                                    break;
                                case "DateReceived":
                                    m_oJournal.ReceivedTime = DateTime.Parse(l_colVal[0].ToString());
                                    break;
                                case "IsRead":
                                    // IsRead is matched case-insensitively: "True" or "true" marks
                                    // the item read, and anything else marks it unread.
                                    if (l_colVal[0].ToString().ToLower().Equals("true"))
                                        m_oJournal.UnRead = false;
                                    else
                                        m_oJournal.UnRead = true;
                                    break;
                                case "Importance":
                                    try
                                    {
                                        // Unlike the older layouts, the importance is stored as
                                        // read, with no increment.
                                        m_oJournal.Importance = Int32.Parse(l_colVal[0].ToString());
                                    }
                                    catch (Exception ex)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "Content":
                                case "NativeBody":
                                    #region
                                    string l_strBody = "";
                                    l_arrByte = null;
                                    if (l_colVal[0] != null)
                                    {
                                        if (l_colVal[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                                            l_arrByte = (byte[])l_colVal[0];
                                        else
                                            l_arrByte = m_appVariables.m_objHelper.HexStringToByteArray(l_colVal[0].ToString());

                                        if (l_arrByte != null)
                                        {
                                            // Three decodings are tried in order. First comes
                                            // LZFu-compressed data decoded with the current code
                                            // page. Next, a first byte of 0x18 selects
                                            // DecompressWin2k3, whose output is kept as hex text
                                            // (bytes 48 69 give "4869"). Otherwise the bytes are
                                            // decoded as text.
                                            if (m_appVariables.m_objHelper.isLzfuDecoderVersion2Data(l_arrByte))
                                                m_appVariables.m_objHelper.LzfuDecoderVersion2(l_arrByte, l_PidTagInternetCodepage, out l_strBody);
                                            else
                                            {
                                                if (l_arrByte[0] == 0x18)
                                                {
                                                    byte[] uncompressed = null;
                                                    m_appVariables.m_objHelper.DecompressWin2k3(ref l_arrByte, out uncompressed);
                                                    if (uncompressed != null)
                                                        l_strBody = BitConverter.ToString(uncompressed).Replace("-", "");
                                                }
                                                else
                                                {
                                                    try
                                                    {
                                                        // GetEncoding throws for a code page it does not
                                                        // know, and that exception lands in the UTF-8
                                                        // fallback below. Data that IsUnicode accepts is
                                                        // decoded as UTF-16 little-endian instead of with
                                                        // the code page.
                                                        Encoding l_encoding = System.Text.Encoding.GetEncoding(l_PidTagInternetCodepage);
                                                        if (m_appVariables.m_objHelper.IsUnicode(ref l_arrByte))
                                                        {
                                                            System.Text.UnicodeEncoding l_unicode = new UnicodeEncoding();

                                                            l_strBody = l_unicode.GetString(l_arrByte);
                                                        }
                                                        else
                                                            l_strBody = l_encoding.GetString(l_arrByte);
                                                    }
                                                    catch (Exception)
                                                    {
                                                        l_strBody = System.Text.Encoding.UTF8.GetString(l_arrByte);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // The body is routed by the body format set so far. Formats 0
                                    // and out-of-range values look for "{\rtf" to choose RTF (3)
                                    // or HTML (2). Format 1 wraps text as HTML, so "hi" becomes
                                    // "<pre>hi</pre>". Format 2 stores the text as RTF.
                                    switch (((int)m_oJournal.BodyFormat))
                                    {
                                        case 0:
                                            if (l_strBody.ToUpper().Contains("{\\RTF"))
                                            {
                                                m_oJournal.RTFBody = l_strBody;
                                                m_oJournal.BodyFormat = 3;
                                            }
                                            else
                                            {
                                                m_oJournal.HTMLBody = l_strBody;
                                                m_oJournal.BodyFormat = 2;
                                            } break;
                                        case 1: l_strBody = "<pre>" + l_strBody + "</pre>";
                                            m_oJournal.HTMLBody = l_strBody;
                                            m_oJournal.BodyFormat = 2; break;
                                        // Because this switch rewrites BodyFormat, a second body
                                        // column (Content and NativeBody both present) is routed
                                        // by the value the first one left. After an HTML result,
                                        // for example, the next body lands in RTFBody.
                                        case 2:
                                            m_oJournal.RTFBody = l_strBody;
                                            m_oJournal.BodyFormat = 3; break;
                                        default:
                                            if (l_strBody.ToUpper().Contains("{\\RTF"))
                                            {
                                                m_oJournal.RTFBody = l_strBody;
                                                m_oJournal.BodyFormat = 3;
                                            }
                                            else
                                            {
                                                m_oJournal.HTMLBody = l_strBody;
                                                m_oJournal.BodyFormat = 2;
                                            } break;
                                    }
                                    #endregion
                                    break;
                                case "MessageId":
                                    // The column's own value is not read. The journal id comes
                                    // from m_messageID as it stands.
                                    l_oJournalID.strJournalID = m_messageID;
                                    break;
                                case "FolderId":
                                    // This sets only the folder inside the JournalID. The
                                    // wrapper's strFolderId, which AddItemToGlobalHash relies on,
                                    // is not set in this method.
                                    l_oFolderID.m_strFolderID = l_colVal[0].ToString();
                                    l_oJournalID.m_objFolderID = l_oFolderID;
                                    break;
                                case "SubobjectsBlob":
                                    #region
                                    ArrayList l_arrayListJACols = null;// Variable temporarily holding the Attachment Id
                                    string[] l_JAttachIds = null; // Array List Holding all attachment ids
                                    Attachment l_attachment = null;// Object of Attachment Class
                                    try
                                    {
                                        l_arrayListJACols = p_dictColVal["SubobjectsBlob"];
                                        if (l_arrayListJACols[0] != null)
                                        {
                                            string l_strJAttachInfo = string.Empty;

                                            // A raw blob is turned into uppercase hex without
                                            // dashes before the id parser runs. The parser's
                                            // return value is ignored, and only a null id array
                                            // skips the attachment loop.
                                            if (l_arrayListJACols[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                l_strJAttachInfo = BitConverter.ToString((byte[])l_arrayListJACols[0]).Replace("-", "");
                                            else
                                                l_strJAttachInfo = l_arrayListJACols[0].ToString();
                                            l_JAttachIds = null;
                                            EdbAttachment.GetAttachmentIds_2013(l_strJAttachInfo, out l_JAttachIds, m_appVariables);
                                            //for each ID We populate an attachment Object then add it to
                                            //Attachment Arrylist
                                            if (l_JAttachIds != null)
                                            {
                                                m_oJournal.Attachments = new ArrayList();
                                                m_attachOffsetList = new ArrayList();

                                                for (int k = 0; k < l_JAttachIds.Length; k++)
                                                {
                                                    l_attachment = null;
                                                    // The attachment table name is built from the
                                                    // mailbox id: mailbox "101" gives "Attachment_101".
                                                    // The same name goes into each offset entry.
                                                    string strAttachment = "Attachment_" + p_strMailBoxID;
                                                    EdbAttachment.GetAttachment_2013(l_JAttachIds[k], p_strMailBoxID, false, strAttachment, out l_attachment, m_appVariables);// Calling Attachment Method
                                                    if (l_attachment != null)
                                                    {
                                                        bool isBadAttachment = false;
                                                        if (l_attachment.AsArray == null && string.IsNullOrEmpty(l_attachment.FileName) && string.IsNullOrEmpty(l_attachment.Extension) && l_attachment.FileSize == 0 && l_attachment.IsEmbeded == false)
                                                            isBadAttachment = true;

                                                        if (!isBadAttachment)
                                                        {
                                                            l_attachment.Attachment_ID = new AttachmentID("", "", "", "", l_JAttachIds[k]);
                                                            m_oJournal.Attachments.Add(l_attachment);
                                                            EdbEngine.AttachmentOffset obj = new EdbEngine.AttachmentOffset(strAttachment, l_JAttachIds[k], m_messageID, l_attachment.FileName);
                                                            m_attachOffsetList.Add(obj);
                                                        }
                                                    }
                                                    else
                                                        EdbEngine.ObjectHolder.m_objLogFile.Info("Attachment object null");
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                                    }
                                    #endregion
                                    break;
                                case "Size":
                                    // Int32.Parse failures, for example on a size too large for an
                                    // int, are caught by the per-column handler and logged as
                                    // errors.
                                    m_oJournal.Size = Int32.Parse(l_colVal[0].ToString());
                                    break;
                                case "HasAttachments":
                                    // Only the exact lower-case text "true" sets the attachment
                                    // flag.
                                    if (l_colVal[0].ToString() == "true")
                                    {
                                        m_boolHasAttachment = true;
                                    }
                                    else
                                    {
                                        m_boolHasAttachment = false;
                                    }
                                    break;
                                case "MessageClass":
                                    strType = l_colVal[0].ToString();
                                    m_oJournal.MessageClass = l_colVal[0].ToString();
                                    break;
                                case "RecipientList":
                                    try
                                    {
                                        string l_strTo = null;
                                        string l_strCC = null;
                                        string l_strBCC = null;
                                        // The value is read as text first and then replaced: raw
                                        // bytes become dashless hex, and any other value keeps its
                                        // text.
                                        string l_strEntry = l_colVal[0].ToString();

                                        if (l_colVal[0] != null)
                                        {
                                            l_strEntry = null;
                                            if (l_colVal[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                l_strEntry = BitConverter.ToString((byte[])l_colVal[0]).Replace("-", "");
                                            else
                                                l_strEntry = l_colVal[0].ToString();
                                        }
                                        EdbRecipient.GetRecepients(l_strEntry, ref l_strTo, ref l_strCC, ref l_strBCC, m_appVariables);
                                        m_oJournal.To = l_strTo;
                                        m_oJournal.CC = l_strCC;
                                        m_oJournal.BCC = l_strBCC;
                                        l_strEntry = null;
                                        l_strTo = null;
                                        l_strCC = null;
                                        l_strBCC = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                                case "Sensitivity":
                                    try
                                    {
                                        m_oJournal.Sensitivity = Int32.Parse(l_colVal[0].ToString());
                                        // A sensitivity of 2 sets Private. Other values leave
                                        // Private as it was.
                                        if (m_oJournal.Sensitivity == 2)
                                            m_oJournal.Private = true;
                                    }
                                    catch (Exception ex)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;
                            }

                            // No case in this method sets EntryType. After any accepted column it
                            // therefore becomes "Phone Call", unless an earlier fill on this
                            // instance already set it.
                            if (EntryType == null)
                            {
                                EntryType = "Phone Call";
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                    }
                }
                // Attached even when neither MessageId nor FolderId was seen, in which case the id
                // objects keep their default contents.
                m_oJournal.Journal_ID = l_oJournalID;
                result = true;

            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);

            }
            return result;
        }
        /// <summary>
        /// Reads a property blob whose header lists types and tags first, with all values packed
        /// afterwards in the same sequence. Each value branch must consume exactly its own bytes,
        /// or every later property is read from the wrong place.
        /// </summary>
        private bool SetProperties_2016(byte[] p_btData, string p_strMailBoxID, out int p_PidTagInternetCodepage)
        {
            bool result = false;
            MemoryStream l_ms = new MemoryStream(p_btData);
            BinaryReader l_br = new BinaryReader(l_ms);
            #region Working

            ushort l_uShortNoProp = 0;
            uint l_uTemp = 0;
            ushort l_iPropertyTag = 0;
            int l_iDataType = 0;
            ulong l_lDY = 0;
            uint l_lDW = 0;
            DateTime l_dtTemp = DateTime.MinValue;
            string l_strData = "";
            ushort l_iLength = 0;

            byte[] l_btReadRecord = null;
            Dictionary<ushort, int> l_dictPropertyIdTypes = new Dictionary<ushort, int>();
            // The out value starts as the item's current code page, so the caller gets that back
            // when the blob holds no code page property or the mailbox is unknown.
            p_PidTagInternetCodepage = m_oJournal.InternetCodepage;
            try
            {
                // Named-property remapping needs the mailbox object. If p_strMailBoxID is not in
                // hshMailbox, nothing in the blob is parsed.
                EdbMailbox l_edbMailbox = m_appVariables.hshMailbox[p_strMailBoxID] as EdbMailbox;

                if (l_edbMailbox != null)
                {
                    // Skips the six header bytes, which include the layout byte that the caller
                    // checked. The reader is little-endian: a count of 2 is stored as 02 00.
                    l_ms.Position += 6;

                    //read number of properties
                    l_uShortNoProp = l_br.ReadUInt16();
                    //now read each property tags

                    while (l_uShortNoProp > 0)
                    {
                        //first one byte indicate type of property
                        l_iDataType = l_br.ReadByte();
                        //next two bytes indicate the property tag
                        l_iPropertyTag = l_br.ReadUInt16();
                        // Worked header: count 2 followed by 08 DE 3F 48 37 00 gives type 8 for
                        // tag 0x3FDE and type 72 for tag 0x0037. A repeated tag makes Add throw,
                        // and the outer catch then logs it with no values parsed.
                        l_dictPropertyIdTypes.Add(l_iPropertyTag, l_iDataType);
                        l_uShortNoProp--;
                    }
                    //Now read each property with its data from BLOB
                    try
                    {
                        foreach (KeyValuePair<ushort, int> itm in l_dictPropertyIdTypes)
                        {
                            l_iDataType = itm.Value;
                            l_iPropertyTag = itm.Key;
                            // The value's start offset is kept, truncated to 16 bits. The record
                            // readers below start from it, and the stream is then moved to where
                            // they stopped.
                            l_uTemp = (ushort)l_br.BaseStream.Position;
                            //Get integer value for these flags
                            if (l_iDataType == 8 || l_iDataType == 32)
                            {
                                l_lDW = l_br.ReadByte();
                                if (l_lDW == 0x24)
                                    l_br.ReadBytes(8);
                            }
                            else if (l_iDataType == 16)
                                l_lDW = (uint)l_br.ReadInt16();
                            else if (l_iDataType == 64)
                                l_br.ReadBytes(17);
                            else if (l_iDataType == 24)
                            {
                                uint l_uMarker = l_br.ReadByte();
                                if (l_uMarker == 0x19)
                                    l_lDW = l_br.ReadByte();
                                else if (l_uMarker == 0x1A)
                                    l_lDW = (uint)l_br.ReadInt16();
                                else if (l_uMarker == 0x1B)
                                    l_br.ReadBytes(4);
                            }
                            else if (l_iPropertyTag == 0x80CE || l_iPropertyTag == 0x80DC || l_iPropertyTag == 0x815B)
                            {
                                l_btReadRecord = null;
                                m_appVariables.m_objHelper.ReadRecord(p_btData, ref l_uTemp, out l_btReadRecord);
                                l_br.BaseStream.Position = (long)l_uTemp;
                                if (l_btReadRecord != null)
                                    l_strData = BitConverter.ToString(l_btReadRecord).Replace("-", "");
                            }
                            else if (l_iDataType == 0x38)
                            {
                                // A marker byte of 0x38 introduces an 8-byte FILETIME; any other
                                // marker is followed by four bytes counting minutes. Fewer than
                                // four remaining bytes leave the time at DateTime.MinValue, and
                                // read failures are swallowed.
                                l_iLength = (ushort)l_br.BaseStream.Position;
                                l_dtTemp = DateTime.MinValue;
                                l_lDW = l_br.ReadByte();

                                if (!((l_br.BaseStream.Length - l_br.BaseStream.Position) < 4))
                                {
                                    try
                                    {
                                        if (l_lDW == 0x38)
                                        {
                                            //the later time bit value is 38
                                            l_lDY = l_br.ReadUInt64();
                                            l_dtTemp = DateTime.FromFileTime((long)l_lDY);
                                        }
                                        else
                                        {
                                            //the earlier time is stored in minutes
                                            l_lDY = l_br.ReadUInt32();
                                            // The minute count is added to the base DateTime built
                                            // here, so a stored 90 gives base + 1 h 30 min.
                                            // ToLocalTime then treats that unspecified-kind value
                                            // as UTC.
                                            DateTime l_dtNew1 = new DateTime(1601, 1, 1);
                                            l_dtNew1 = l_dtNew1.AddMinutes(l_lDY);
                                            l_dtTemp = l_dtNew1.ToLocalTime();
                                        }
                                    }
                                    catch (Exception)
                                    {

                                    }
                                }
                            }
                            else if (l_iDataType == 0xC8)
                            {
                                // Multi-valued data is read by the helper from the raw array. The
                                // stream then jumps to the offset the helper reports.
                                m_appVariables.m_objHelper.ReadMultivaluedData_2013(p_btData, ref l_uTemp, out l_strData);
                                l_br.BaseStream.Position = (long)l_uTemp;
                            }
                            else if (l_iDataType == 72)
                            {
                                // Types 72 and 80 are string records, decoded with the item's code
                                // page as it stands now. If the code page property appears later
                                // in the blob, strings read before it use the earlier code page.
                                m_appVariables.m_objHelper.ReadRecord(p_btData, ref l_uTemp, (int)m_oJournal.InternetCodepage, out l_strData);
                                l_br.BaseStream.Position = (long)l_uTemp;
                            }
                            else if (l_iDataType == 80)
                            {
                                m_appVariables.m_objHelper.ReadRecord(p_btData, ref l_uTemp, (int)m_oJournal .InternetCodepage, out l_strData);
                                l_br.BaseStream.Position = (long)l_uTemp;
                            }
                            else if (l_iDataType == 0x30)
                            {
                                // This type advances the stream by one byte only, counted from the
                                // value's start.
                                l_br.BaseStream.Position = (long)(l_uTemp+1);
                            }
                            // Tag keys are decimal strings: tag 0x8000 is looked up as "32768". A
                            // mapped value that parses as a ushort replaces the tag before the
                            // switch. A failed conversion is ignored and the original tag is kept.
                            if (l_edbMailbox.m_extendedPropertyNameMapping != null && l_edbMailbox.m_extendedPropertyNameMapping.ContainsKey(l_iPropertyTag.ToString()))
                            {
                                try
                                {
                                    string l_strNamedPropID = l_edbMailbox.m_extendedPropertyNameMapping[l_iPropertyTag.ToString()] as string;
                                    if (!string.IsNullOrEmpty(l_strNamedPropID))
                                        l_iPropertyTag = Convert.ToUInt16(l_strNamedPropID);
                                }
                                catch (Exception)
                                {
                                }
                            }
                            switch (l_iPropertyTag)
                            {
                                //PidTagInternetCodepage
                                case 0x3FDE:
                                    // Takes the code page from the last integer value read and
                                    // returns it to the caller as well.
                                    p_PidTagInternetCodepage = (int)l_lDW;
                                    m_oJournal.InternetCodepage = p_PidTagInternetCodepage;
                                    break;
                                //Indicates whether the journal recorded the posting of a new item in a folder
                                case 0x8711:
                                    // Each of the four document flags is true only for a value of
                                    // exactly 1.
                                    if (l_lDW == 0x01)
                                       m_oJournal.DocPosted=true ;
                                    else
                                        m_oJournal.DocPosted = false;
                                    break;
                                case 0x870F:   if (l_lDW == 0x01)
                                        m_oJournal.DocSaved = true;
                                    else
                                        m_oJournal.DocSaved = false;
                                    break;
                                //Indicates whether the journal recorded the routing of a message
                                case 0x8710:  if (l_lDW == 0x01)
                                        m_oJournal.DocRouted = true;
                                    else
                                        m_oJournal.DocRouted = false;
                                    break;
                                case 0x870E:   if (l_lDW == 0x01)
                                        m_oJournal.DocPrinted = true;
                                    else
                                        m_oJournal.DocPrinted = false;
                                    break;

                                //PidTagSenderName
                                case 0x0C1A:
                                    m_oJournal.SenderName = l_strData;
                                    break;
                                case 0x8706: m_oJournal.Start = l_dtTemp;
                                    break;
                                case 0x8708: m_oJournal.End  = l_dtTemp;
                                    break;
                                //Duration
                                case 0x8707:
                                    // A stored duration of 8 is saved as zero. Any other integer
                                    // is stored as it stands.
                                    if (l_lDW == 0x08)
                                        l_lDW = 0x00;
                                    m_oJournal.Duration = (int)l_lDW;
                                    break;
                                //PidTagSubject
                                case 0x0037:
                                    // Subject and normalized subject fill the item only when it
                                    // has no subject yet. The main blob is parsed before the
                                    // off-page one, so the main blob's text takes priority.
                                    if (string.IsNullOrEmpty(m_oJournal.Subject))
                                        m_oJournal.Subject = l_strData;
                                    break;
                                //PidTagNormalizedSubject
                                case 0x0E1D:
                                    if (string.IsNullOrEmpty(m_oJournal.Subject))
                                        m_oJournal.Subject = l_strData;
                                    break;
                                //Categories
                                case 0x8002:
                                // Both category tags store the last string read, as it stands,
                                // overwriting any earlier categories.
                                case 0x80BF:
                                    m_oJournal.Categories = l_strData;
                                    break;
                                //Companies
                                case 0x8539: m_oJournal.Companies = l_strData;
                                    break;
                                case 0x8516:
                                    m_oJournal.CommonStart = l_dtTemp;
                                    break;
                                case 0x8517: m_oJournal.CommonEnd = l_dtTemp;
                                    break;
                                case 0x8712:
                                    m_oJournal.Type = l_strData;
                                    break;
                                case 0x0E06:
                                    // Received and sent times are filled only while they are still
                                    // DateTime.MinValue, so a later blob does not replace an
                                    // earlier one. The DateReceived and DateSent columns processed
                                    // afterwards still overwrite them.
                                    if (System.DateTime.MinValue == m_oJournal.ReceivedTime)
                                        m_oJournal.ReceivedTime = l_dtTemp;
                                    break;
                                case 0x0039:
                                    if (System.DateTime.MinValue == m_oJournal.SentOn)
                                        m_oJournal.SentOn = l_dtTemp;
                                    break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception while reading values stops the remaining properties of this
                        // blob. Values stored before it are kept.
                        EdbEngine.ObjectHolder.m_objLogFile.Error("in loop");
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                    }
                    l_dictPropertyIdTypes.Clear();
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            #endregion
            return result;
        }
        /// <summary>
        /// Reads the other blob layout, in which each property is an 8-byte entry: a doubled type
        /// word, the tag, and a 32-bit inline value or offset. Unlike the 2016 reader, the entries
        /// are read one after another in place.
        /// </summary>
        internal bool SetProperties_2013(byte[] p_btData, string p_strMailboxId, out int p_PidTagInternetCodepage)
        {
            bool result = false;
            MemoryStream l_ms = new MemoryStream(p_btData);
            BinaryReader l_br = new BinaryReader(l_ms);

            #region Working

            ushort l_uShortNoProp = 0;
            uint l_uTemp = 0;
            ushort l_uBit = 0;
            ushort l_uTemp_1 = 0;
            ulong l_lDY = 0;
            uint l_lDW = 0;
            DateTime l_dtTemp = DateTime.MinValue;
            string l_strData = "";
            ushort l_iLength = 0;
            double l_dDY = 0.0;
            p_PidTagInternetCodepage = m_oJournal.InternetCodepage;
            try
            {
                EdbMailbox l_edbMailbox = m_appVariables.hshMailbox[p_strMailboxId] as EdbMailbox;

                if (l_edbMailbox != null)
                {

                    l_ms.Position += 6;

                    //read number of properties
                    l_uShortNoProp = l_br.ReadUInt16();

                    //now read each property tags
                    while (l_uShortNoProp > 0 && (l_br.BaseStream.Length - l_br.BaseStream.Position) >= 8)
                    {
                        try
                        {
                            l_uBit = l_br.ReadUInt16();
                            l_uTemp_1 = l_br.ReadUInt16();
                            // Worked entry: bytes 18 18 DE 3F E4 04 00 00 give type 0x1818, tag
                            // 0x3FDE and value 1252, so the code page becomes 1252.
                            l_uTemp = l_br.ReadUInt32();
                            //Get integer value for these flags
                            if (l_uBit == 0x1818 || l_uBit == 0x0808)
                            {
                                // For these two types the 32-bit field is the value itself. For
                                // the other types it is an offset into p_btData.
                                l_lDW = l_uTemp;
                            }
                            else if (l_uBit == 0x3838)
                            {
                                l_iLength = (ushort)l_br.BaseStream.Position;
                                l_dtTemp = DateTime.MinValue;
                                // The time is read at offset + 1. The position is then restored so
                                // the next 8-byte entry is read in place. If fewer than 8 bytes
                                // remain there, the time stays DateTime.MinValue.
                                l_br.BaseStream.Position = (long)(l_uTemp + 1);
                                if (!((l_br.BaseStream.Length - l_br.BaseStream.Position) < 8))
                                {
                                    l_lDY = l_br.ReadUInt64();
                                    try
                                    {
                                        DateTime l_dtNew = DateTime.FromFileTime((long)l_lDY);
                                        l_dtTemp = (l_dtNew);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                                l_br.BaseStream.Position = (long)l_iLength;
                            }
                            else if (l_uBit == 0xC8C8)
                            {
                                // The helpers read from the raw array at the offset and never move
                                // the stream, so the next entry still follows directly.
                                m_appVariables.m_objHelper.ReadMultivaluedData_2013(p_btData, ref l_uTemp, out l_strData);
                            }
                            else if (l_uBit == 0x4848)
                            {
                                m_appVariables.m_objHelper.ReadRecord(p_btData, ref l_uTemp, (int)m_oJournal.InternetCodepage, out l_strData);
                            }
                            else if (l_uBit == 0x5050)
                            {
                                m_appVariables.m_objHelper.ReadRecord(p_btData, ref l_uTemp, (int)m_oJournal.InternetCodepage, out l_strData);
                            }
                            else if (l_uBit == 0x3030)
                            {
                                l_iLength = (ushort)l_br.BaseStream.Position;
                                l_lDW = 0;
                                // Reads an 8-byte double at offset + 1 and restores the position,
                                // like the time branch.
                                l_br.BaseStream.Position = (long)(l_uTemp + 1);
                                l_dDY = l_br.ReadDouble();
                                l_br.BaseStream.Position = (long)l_iLength;
                            }
                            // Uses the same decimal-string remapping of tags as the 2016 reader. A
                            // mapping that cannot be converted is ignored.
                            if (l_edbMailbox.m_extendedPropertyNameMapping != null && l_edbMailbox.m_extendedPropertyNameMapping.ContainsKey(l_uTemp_1.ToString()))
                            {
                                try
                                {
                                    string l_strNamedPropID = l_edbMailbox.m_extendedPropertyNameMapping[l_uTemp_1.ToString()] as string;
                                    if (!string.IsNullOrEmpty(l_strNamedPropID))
                                        l_uTemp_1 = Convert.ToUInt16(l_strNamedPropID);
                                }
                                catch (Exception)
                                {

                                }
                            }
                            switch (l_uTemp_1)
                            {
                                //PidTagInternetCodepage
                                case 0x3FDE:
                                    p_PidTagInternetCodepage = (int)l_lDW;
                                    m_oJournal.InternetCodepage = p_PidTagInternetCodepage;
                                    break;
                                //Indicates whether the journal recorded the posting of a new item in a folder
                                case 0x8711:
                                    if (l_lDW == 0x01)
                                        m_oJournal.DocPosted = true;
                                    else
                                        m_oJournal.DocPosted = false;
                                    break;
                                case 0x870F: if (l_lDW == 0x01)
                                        m_oJournal.DocSaved = true;
                                    else
                                        m_oJournal.DocSaved = false;
                                    break;
                                //Indicates whether the journal recorded the routing of a message
                                case 0x8710: if (l_lDW == 0x01)
                                        m_oJournal.DocRouted = true;
                                    else
                                        m_oJournal.DocRouted = false;
                                    break;
                                case 0x870E:
                                    if (l_lDW == 0x01)
                                        m_oJournal.DocPrinted = true;
                                    else
                                        m_oJournal.DocPrinted = false;
                                    break;

                                //PidTagSenderName
                                case 0x0C1A:
                                    m_oJournal.SenderName = l_strData;
                                    break;
                                case 0x8706: m_oJournal.Start = l_dtTemp;
                                    break;
                                case 0x8708: m_oJournal.End = l_dtTemp;
                                    break;
                                //Duration
                                case 0x8707:
                                    // Unlike the 2016 reader, the duration is stored with no
                                    // special case for 8.
                                    m_oJournal.Duration = (int)l_lDW;
                                    break;
                                //PidTagSubject
                                case 0x37: m_oJournal.Subject = l_strData;
                                    break;
                                //PidTagNormalizedSubject
                                case 0x0E1D:
                                    if (string.IsNullOrEmpty(m_oJournal.Subject))
                                    {
                                        m_oJournal.Subject = l_strData;
                                    }
                                    break;
                                //Categories
                                case 0x8002:
                                    m_oJournal.Categories = l_strData;
                                    break;
                                //Companies
                                case 0x8539:
                                    m_oJournal.Companies = l_strData;
                                    break;
                                case 0x8516:
                                    m_oJournal.CommonStart = l_dtTemp;
                                    break;
                                case 0x8517:
                                    m_oJournal.CommonEnd = l_dtTemp;
                                    break;
                                case 0x8712:
                                    m_oJournal.Type = l_strData;
                                    break;
                                case 0x0E06:
                                    if (System.DateTime.MinValue == m_oJournal.ReceivedTime)
                                        m_oJournal.ReceivedTime = l_dtTemp;
                                    break;
                                case 0x0039:
                                    if (System.DateTime.MinValue == m_oJournal.SentOn)
                                        m_oJournal.SentOn = l_dtTemp;
                                    break;
                            }
                            // The count goes down only after an entry is handled without error.
                            l_uShortNoProp--;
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
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            #endregion
            return result;
        }
    }
}
