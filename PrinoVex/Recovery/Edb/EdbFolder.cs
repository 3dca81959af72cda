/*
 * Models one folder read from the database: its column values, the IDs of its child folders and,
 * once loaded, a table of its item rows. SetFields turns a dictionary of raw column values into
 * folder properties, then links the folder into its mailbox or public-folder tree through the
 * AddChildFolder methods. When a child arrives before its parent, those methods create a
 * placeholder parent, and SetFields later takes over the placeholder's child list. GetFolderItems,
 * called directly or through getViewTable, reads the folder's view table into m_dtabItems; the
 * item setters later draw view-table properties from those rows or from the persisted database.
 * Each item fetch registers an index in a shared or static map, calls EdbTable.FindRecord, and
 * then lets GetGenericMessage take the built object out of the maps and remove it.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Collections;
using System.Threading;
using System.Collections.Generic;
using System.Text;

using TORTEZA.DalvoNix;
using TORTEZA.SysReader2Helper;
using TORTEZA.MessagingHelper;
using EdbEngine;
using System.Globalization;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// The two hashtables tagged NonSerialized are not written out, so after deserialization they
    /// are null until assigned again through the internal setters; only the constructor creates
    /// them in this class.
    /// </summary>
    [Serializable]
    public class EdbFolder
    {
        #region Variable Declerations
        int counter = 0;

        /// <summary>
        /// Shared engine state handed in by the constructor. Every map, lock, flag and table lookup
        /// in this class goes through it, and the placeholder folders created here receive the same
        /// instance.
        /// </summary>
        public EdbEngine.ApplicationVariables m_appVariables = null;

        //Variables
        public int logCount = 1;

        //Folder properties
        public uint m_FolderItemCount = 0;

        //Internal Folder Id to get offset of folder
        private Guid m_guidInternalFolderId;
        /// <summary>
        /// Backing field for SpecialFolderNumber. The two-argument SetFields fills it from the
        /// SpecialFolderNumber column, and AddChildFolder_2013 compares it with 1 when deciding
        /// whether a parent with an empty name stands in for the mailbox root.
        /// </summary>
        private string m_strSpecialFolderNumber;
        private string m_strFolderPath;

        //Folder items are populated here.
        internal DataTable m_dtabItems = null;

        //Hashtable to keep all the folders.
        [NonSerializedAttribute]
        private Hashtable m_hshAllFolderList;
        /// <summary>
        /// IDs of this folder's direct children, in the order the tree builders add them. When a
        /// placeholder folder already stands under this folder's ID, SetFields copies the
        /// placeholder's list into this one before replacing it, so children seen early are kept.
        /// </summary>
        public ArrayList alistSubFolderIds = null;

        /// <summary>
        /// Created empty in the constructor and reached through hshPsuedoIndexControl; like
        /// m_hshAllFolderList it is excluded from serialization.
        /// </summary>
        [NonSerializedAttribute]
        private Hashtable m_hshPsuedoIndexControl;
        #endregion

        #region Properties

        /// <summary>
        /// The constructor sets this to a new random GUID for every instance; nothing in this class
        /// derives it from the folder's stored ID.
        /// </summary>
        internal Guid InternalFolderId
        {
            get { return m_guidInternalFolderId; }
            set { m_guidInternalFolderId = value; }
        }
        public string SpecialFolderNumber
        {
            get { return m_strSpecialFolderNumber; }
            set { m_strSpecialFolderNumber = value; }
        }
        public string FolderPath
        {
            get { return m_strFolderPath; }
            set { m_strFolderPath = value; }
        }
        /// <summary>
        /// Folder lookup keyed by folder ID, used by the two-argument AddChildFolder. The setter is
        /// internal, so only this assembly can replace the table the constructor created.
        /// </summary>
        public Hashtable hshAllFolderList
        {
            get { return m_hshAllFolderList; }
            internal set { m_hshAllFolderList = value; }
        }
        public Hashtable hshPsuedoIndexControl
        {
            get { return m_hshPsuedoIndexControl; }
            internal set { m_hshPsuedoIndexControl = value; }
        }
        #endregion

        #region Private variables
        private string m_strFolderName = null;
        /// <summary>
        /// Folder ID as text. For a byte-array column, SetFields stores it as hex without dashes;
        /// otherwise it stores the column's ToString. The two-argument SetFields can replace it
        /// with a generated GUID string when it is missing or when the folder is treated as an
        /// orphan.
        /// </summary>
        private string m_strFolderID = null;
        /// <summary>
        /// Backing flag for IsSystemFolder. It is set from column B679b in the two-argument
        /// SetFields, and the tree builders force it to true for folders directly under the mailbox
        /// or under certain parent IDs.
        /// </summary>
        private bool m_strSystemFolder = false;
        #endregion
        #region Public Properties

        public string strFolderName
        {
            get { return m_strFolderName; }
            set { m_strFolderName = value; }
        }

        public string strFolderID
        {
            get { return m_strFolderID; }
            set { m_strFolderID = value; }
        }
        public bool IsSystemFolder
        {
            get { return m_strSystemFolder; }
            set { m_strSystemFolder = value; }
        }
        /// <summary>
        /// Mailbox ID of the folder, public both as a field and through strMailboxId;
        /// GetFolderItems reads the field directly. In public-folder scans, SetFields replaces the
        /// column value with the configured public-folder mailbox ID or with a fixed
        /// sixteen-character constant.
        /// </summary>
        public string m_strMailboxId;
        public string strMailboxId
        {
            get { return m_strMailboxId; }
            set { m_strMailboxId = value; }
        }

        #region column properties
        /// <summary>
        /// Filled from column L3601 through Convert.ToInt32. Non-numeric text throws inside
        /// SetFields' per-key try, so the field keeps its earlier value.
        /// </summary>
        private int m_intFolderType;
        private string m_strContainerClass;
        /// <summary>
        /// Filled from MessageCount, and also from L3602 in the two-argument SetFields, through
        /// Convert.ToInt32.
        /// </summary>
        private int m_intContentCount;
        private int m_intContentUnreadCount;
        private int m_intSubFolderCount;
        private int m_intDeletedMsgCnt;
        private int m_intDeletedFolderCount;
        /// <summary>
        /// Parent folder ID read from Q6749 or ParentFolderId. SetFields can overwrite it with the
        /// mailbox ID for generated or orphan folders, and CheckIfParentIdIsZero tests it for
        /// all-zero text.
        /// </summary>
        private string m_strParentNodeId;
        private UInt64 m_i64RowVersion;
        private int m_intInternetArticleNumber;

        #endregion

        #region public properties
        public int intFolderType
        {
            get
            {
                return m_intFolderType;
            }
            set
            {
                m_intFolderType = value;
            }
        }
        public string strContainerClass
        {
            get
            {
                return m_strContainerClass;
            }
            set
            {
                m_strContainerClass = value;
            }
        }
        public int ContentCount
        {
            get
            {
                return m_intContentCount;
            }
            set
            {
                m_intContentCount = value;
            }
        }
        public int ContentUnreadCount
        {
            get
            {
                return m_intContentUnreadCount;
            }
            set
            {
                m_intContentUnreadCount = value;
            }
        }
        public int SubFolderCount
        {
            get
            {
                return m_intSubFolderCount;
            }
            set
            {
                m_intSubFolderCount = value;
            }
        }
        public int DeletedMsgCount
        {
            get
            {
                return m_intDeletedMsgCnt;
            }
            set
            {
                m_intDeletedMsgCnt = value;
            }
        }
        public int DeletedFolderCount
        {
            get
            {
                return m_intDeletedFolderCount;
            }
            set
            {
                m_intDeletedFolderCount = value;
            }
        }
        public string strParentNodeId
        {
            get
            {
                return m_strParentNodeId;
            }
            set
            {
                m_strParentNodeId = value;
            }
        }
        public UInt64 RowVersion
        {
            get
            {
                return m_i64RowVersion;
            }
            set
            {
                m_i64RowVersion = value;
            }
        }
        public int InternetArticleNumber
        {
            get
            {
                return m_intInternetArticleNumber;
            }
            set
            {
                m_intInternetArticleNumber = value;
            }
        }
        #endregion
        #endregion

        #region Events
        /// <summary>
        /// Callback signature carrying an item count. f_objViewTable_PopulateItems passes such
        /// counts on through the PopulateItemCount event.
        /// </summary>
        public delegate void PopulateFolderItems(int count);
        public event PopulateFolderItems PopulateItemCount;
        #endregion

        #region constructor
        /// <summary>
        /// True for placeholder parents that the AddChildFolder methods create when a child names a
        /// parent not yet registered. Such a placeholder carries only a name of the form
        /// Dummy&lt;parentId&gt; and the child list until SetFields replaces it with the real
        /// folder.
        /// </summary>
        internal bool m_boolIsDummy = false;
        /// <summary>
        /// Creates the hashtables and the child list up front, so the tree builders can append to
        /// them right away. Construction is internal, so folders come from the engine or from the
        /// placeholder logic in this class.
        /// </summary>
        internal EdbFolder(bool p_boolIsDummy, EdbEngine.ApplicationVariables p_appVariables)
        {
            logCount = 1;
            m_hshAllFolderList = new Hashtable();
            m_hshPsuedoIndexControl = new Hashtable();
            m_appVariables = p_appVariables;
            m_boolIsDummy = p_boolIsDummy;
            alistSubFolderIds = new ArrayList();
            InternalFolderId = new Guid();
            InternalFolderId = Guid.NewGuid();
        }
        #endregion
        //Properties
        #region Methods Returning message objects
        //Returns message as EML
        public bool GetMessageAsEML(string p_strMessageIndex, bool p_blIsPartial, out string p_strEmlPath)
        {
            // Fetches one message as an EML file path. The message index is used as a key in the
            // shared m_hshMessageMap. The method adds the key with the RECOVER_AS_EML marker, lets
            // EdbTable.FindRecord handle the record, reads the same key back as the output path,
            // and then removes it. If the index is already in the map, the method does nothing and
            // returns false with an empty path.
            bool blSuccess = false;
            p_strEmlPath = "";
            // Starting filter passed by ref to FindRecord. Unlike the GetMessageAsObject
            // overloads, this method never replaces it with a value from the item row before the
            // call.
            string strFilter = "IPM.Note";
            string strTableName = "";
            try
            {
                // A key already in the map means another fetch of the same index has registered
                // it, so this call returns false without reading anything.
                if (!m_appVariables.m_hshMessageMap.Contains(p_strMessageIndex))
                {

                    // From and Subject are copied from the folder's loaded item rows when those
                    // rows exist, so FindRecord receives them with the request. Any error in this
                    // step is ignored and the fetch goes on without them.
                    MsgParam objParam = new MsgParam();
                    objParam.boolIsPartial = p_blIsPartial;
                    try
                    {
                        // m_dtabItems stays null until GetFolderItems has stored rows for this
                        // folder, so a fetch made before loading skips the prefill.
                        if (this.m_dtabItems != null)
                        {
                            // The filter matches both FolderID and Id, with each value placed
                            // between single quotes in the DataTable.Select expression; only the
                            // first matching row is used.
                            DataRow[] rows = this.m_dtabItems.Select("FolderID = '" + strFolderID + "' and Id = '" + p_strMessageIndex + "'");
                            if (rows != null && rows.Length > 0)
                            {
                                DataRow dr = rows[0];
                                objParam.strFrom = dr["From"].ToString();
                                objParam.strSubject = dr["Subject"].ToString();
                            }
                        }
                    }
                    catch (Exception)
                    {

                    }

                    // The marker records how this index is to be recovered. The lock object is the
                    // same one every other method here uses when touching m_hshMessageMap.
                    lock (m_appVariables.lock_hshMessageMap)
                    {
                        m_appVariables.m_hshMessageMap.Add(p_strMessageIndex, enmMessageRecoveryAs.RECOVER_AS_EML);
                    }
                    // With a page size of 32768, the record table is Body- plus the formatted ID:
                    // the folder ID in public-folder scans, the mailbox ID otherwise. Any other
                    // page size uses the single Msg table; for example, a mailbox scan with page
                    // size 8192 searches Msg.
                    if (m_appVariables.m_intPageSize == 32768)
                    {
                        if (m_appVariables.isPublicFolderScan)
                        {
                            strTableName = "Body-" + EdbMailbox.GetFormattedId(strFolderID);
                        }
                        else
                        {
                            strTableName = "Body-" + EdbMailbox.GetFormattedId(strMailboxId);
                        }
                    }
                    else
                    {
                        strTableName = "Msg";
                    }
                    // FindRecord receives the index, the MsgParam and the filter by ref. Its
                    // return value alone decides whether the path is read back below.
                    blSuccess = EdbTable.FindRecord(
                        strTableName,
                        p_strMessageIndex,
                        ref objParam,
                        ref strFilter,
                        m_appVariables);
                    // The key is removed whether or not the lookup succeeded, so a later call for
                    // the same index starts again from an empty slot.
                    lock (m_appVariables.lock_hshMessageMap)
                    {
                        if (blSuccess && m_appVariables.m_hshMessageMap.Contains(p_strMessageIndex))
                        {
                            // The map value is cast to a string, so at this point the entry must
                            // hold the output path rather than the enum marker added above.
                            p_strEmlPath = (String)m_appVariables.m_hshMessageMap[p_strMessageIndex];
                        }
                        m_appVariables.m_hshMessageMap.Remove(p_strMessageIndex);
                    }
                }
            }
            catch (Exception exp)
            {
                // The log line includes the index. The method then returns whatever blSuccess held
                // when the exception was thrown.
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message + " MessageIndex : " + p_strMessageIndex);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return blSuccess;
        }

        //Returns message as object
        public bool GetMessageAsObject(object[] p_itemArray, bool p_blIsPartial, out GenericMessageItem p_genericMessageItem, out EdbMessageOffset p_edbMessageOffset, out ArrayList p_attachOffsetList)
        {
            // Fetches a message as an in-memory GenericMessageItem, together with its offset
            // record and attachment offsets, taking the index and optional keys from positions in
            // an item array. The outputs stay null unless FindRecord succeeds and the index is
            // still in m_hshMessageMap afterwards. In that case GetGenericMessage fills the
            // outputs and clears the map entries.
            bool blSuccess = false;
            p_genericMessageItem = null;
            p_edbMessageOffset = null;
            p_attachOffsetList = null;
            string strIndex = string.Empty;
            string strSearchString = string.Empty;
            string strFilter = "IPM.Note";
            string strTableName = "";
            try
            {
                #region code to get 1 as index
                // Position 0 carries the message index. A null value leaves the index empty, and
                // the method returns false without touching any map; an empty array throws and is
                // caught the same way.
                if (p_itemArray[0] != null)
                {
                    strIndex = p_itemArray[0].ToString();
                }
                #endregion

                #region code to get index 3 as filter field
                // For every format other than EXCHANGE2013, a non-empty position 3 replaces the
                // IPM.Note filter. For example, an array of length 3 keeps IPM.Note because the
                // length test fails.
                if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (p_itemArray.Length > 3)
                    {
                        if (p_itemArray[3] != null)
                        {
                            if (!string.IsNullOrEmpty(p_itemArray[3].ToString()))
                            {
                                strFilter = p_itemArray[3].ToString();
                            }
                        }
                    }
                }
                #endregion

                #region code to get index 2 as search field
                // For EXCHANGE2013, position 1 supplies a second key. When it is non-empty,
                // FindRecord searches with it instead of the index, but the map stays keyed by the
                // index.
                if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (p_itemArray[1] != null)
                    {
                        strSearchString = p_itemArray[1].ToString();
                    }
                }
                #endregion

                if (!string.IsNullOrEmpty(strIndex))
                {
                    if (!m_appVariables.m_hshMessageMap.Contains(strIndex))
                    {

                        // MsgParam carries the partial flag into FindRecord and comes back with
                        // whatever FindRecord filled. GetGenericMessage then passes it on to the
                        // mail property setter.
                        MsgParam objParam = new MsgParam();
                        objParam.boolIsPartial = p_blIsPartial;

                        // The indexer is used here rather than Add, so a key inserted by another
                        // caller after the Contains check is overwritten instead of raising an
                        // exception.
                        lock (m_appVariables.lock_hshMessageMap)
                        {
                            m_appVariables.m_hshMessageMap[strIndex] = enmMessageRecoveryAs.RECOVER_AS_EDB_MESSAGE_OBJ;
                        }
                        // The literal 20 selects the per-mailbox table Message_<mailboxId>; other
                        // versions use the same page-size rule as the EML fetch. For example,
                        // mailbox ID 0A1B under version 20 gives Message_0A1B.
                        if (m_appVariables.m_formatVersion != 20)
                        {
                            if (m_appVariables.m_intPageSize == 32768)
                            {
                                if (m_appVariables.isPublicFolderScan)
                                {
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(strFolderID);

                                }
                                else
                                {
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(strMailboxId);
                                }
                            }
                            else
                            {
                                strTableName = "Msg";
                            }
                        }
                        else
                        {
                            strTableName = "Message_" + strMailboxId;
                        }

                        // FindRecord searches with the search string only when the format is
                        // EXCHANGE2013 and position 1 held a value; otherwise it searches with the
                        // index.
                        if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013 && !string.IsNullOrEmpty(strSearchString))
                        {
                            blSuccess = EdbTable.FindRecord(strTableName, strSearchString, ref objParam, ref strFilter, m_appVariables);
                        }
                        else
                            blSuccess = EdbTable.FindRecord(strTableName, strIndex, ref objParam, ref strFilter, m_appVariables);
                        // GetGenericMessage runs under the message-map lock because it removes the
                        // entry from m_hshMessageMap through its ref parameter.
                        lock (m_appVariables.lock_hshMessageMap)
                        {
                            if (blSuccess && m_appVariables.m_hshMessageMap.Contains(strIndex))
                            {
                                // The map passed by ref is m_hshMessageMap itself, so the MAIL
                                // entry that GetGenericMessage removes is the one added above.
                                GetGenericMessage(strIndex, ref p_genericMessageItem, ref p_edbMessageOffset, ref p_attachOffsetList,
                                                    ref objParam, ref m_appVariables.m_hshMessageMap, enmHashMap.MAIL);
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                // Any exception forces a false result, even if FindRecord had already succeeded;
                // here the EML fetch keeps its earlier value.
                blSuccess = false;
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message + " MessageIndex : " + strIndex);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return blSuccess;
        }
        
        
        //Returns message as object
        public bool GetMessageAsObject(DataRow p_dataRow, bool p_blIsPartial, out GenericMessageItem p_genericMessageItem, out EdbMessageOffset p_edbMessageOffset, out ArrayList p_attachOffsetList)
        {
            // Same fetch as the array overload, but the filter comes from the row. A Type column
            // takes priority; otherwise position 2 is used, and if that value does not start with
            // ipm, the first string cell that does becomes the filter. Before use as the map key
            // and lookup key, the index is also cut to the part after its last dash.
            bool blSuccess = false;
            p_genericMessageItem = null;
            p_edbMessageOffset = null;
            p_attachOffsetList = null;
            string strIndex = string.Empty;
            string strSearchString = string.Empty;
            string strFilter = "IPM.Note";
            string strTableName = "";
            try
            {
                #region code to get 1 as index
                if (p_dataRow.ItemArray[0] != null)
                {
                    strIndex = p_dataRow.ItemArray[0].ToString();
                }
                #endregion

                #region code to get index 3 as filter field
                if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    // A Type column is cast directly to String. A DBNull value there makes the
                    // cast throw, and the outer catch then returns false.
                    if (p_dataRow != null && p_dataRow.Table.Columns.Contains("Type"))
                    {
                        strFilter = (String)p_dataRow["Type"];
                    }
                    else
                    {
                        // Without a Type column, position 2 is tried, whereas the array overload
                        // reads position 3.
                        if (p_dataRow.ItemArray.Length > 2)
                        {
                            if (p_dataRow.ItemArray[2] != null)
                            {
                                if (!string.IsNullOrEmpty(p_dataRow.ItemArray[2].ToString()))
                                {
                                    strFilter = p_dataRow.ItemArray[2].ToString();
                                }
                            }
                        }

                        #region code to get filter from dataRow
                        try
                        {
                            // Fallback scan: if the chosen filter does not start with ipm
                            // (case-insensitive), the string cells are tested in order and the
                            // first one starting with ipm becomes the filter. For example, with
                            // Report at position 2 and IPM.Note.SMIME in a later cell, the filter
                            // becomes IPM.Note.SMIME. An empty filter skips the scan, and any
                            // error inside it is ignored.
                            if (!string.IsNullOrEmpty(strFilter))
                            {
                                if (!strFilter.StartsWith("ipm", StringComparison.OrdinalIgnoreCase))
                                {
                                    foreach (object item in p_dataRow.ItemArray)
                                    {
                                        if (item != null && item.GetType() == typeof(string))
                                        {
                                            string val = item.ToString();
                                            if (val.StartsWith("ipm", StringComparison.OrdinalIgnoreCase))
                                            {
                                                strFilter = val;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch { }
                        #endregion
                    }
                }
                #endregion

                #region code to get index 2 as search field
                if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (p_dataRow.ItemArray[1] != null)
                    {
                        strSearchString = p_dataRow.ItemArray[1].ToString();
                    }
                }
                #endregion




                if (!string.IsNullOrEmpty(strIndex))
                {
                    if (!m_appVariables.m_hshMessageMap.Contains(strIndex))
                    {

                        // A fresh MsgParam is made per fetch, carrying only the partial flag until
                        // FindRecord fills it.
                        MsgParam objParam = new MsgParam();
                        objParam.boolIsPartial = p_blIsPartial;

                        lock (m_appVariables.lock_hshMessageMap)
                        {
                            // The index is reduced to the text after its last dash, so 3-1A2B
                            // becomes 1A2B. The map entry, FindRecord and GetGenericMessage all
                            // work with 1A2B from here on.
                            if (strIndex.Contains("-"))
                            {
                                strIndex = strIndex.Remove(0, strIndex.LastIndexOf("-") + 1);
                            }
                            m_appVariables.m_hshMessageMap[strIndex] = enmMessageRecoveryAs.RECOVER_AS_EDB_MESSAGE_OBJ;
                        }
                        if (m_appVariables.m_formatVersion != 20)
                        {
                            if (m_appVariables.m_intPageSize == 32768)
                            {
                                if (m_appVariables.isPublicFolderScan)
                                {
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(strFolderID);
                                }
                                else
                                {
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(strMailboxId);
                                }
                            }
                            else
                            {
                                strTableName = "Msg";
                            }
                        }
                        else
                        {
                            strTableName = "Message_" + strMailboxId;
                        }

                        if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013 && !string.IsNullOrEmpty(strSearchString))
                        {
                            blSuccess = EdbTable.FindRecord(strTableName, strSearchString, ref objParam, ref strFilter, m_appVariables);
                        }
                        else
                            blSuccess = EdbTable.FindRecord(strTableName, strIndex, ref objParam, ref strFilter, m_appVariables);
                        lock (m_appVariables.lock_hshMessageMap)
                        {
                            if (blSuccess && m_appVariables.m_hshMessageMap.Contains(strIndex))
                            {
                                // GetGenericMessage gets the already trimmed index, so its own
                                // trimming finds no dash and its lookups use the key stored above.
                                GetGenericMessage(strIndex, ref p_genericMessageItem, ref p_edbMessageOffset, ref p_attachOffsetList,
                                                    ref objParam, ref m_appVariables.m_hshMessageMap, enmHashMap.MAIL);
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                blSuccess = false;
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message + " MessageIndex : " + strIndex);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return blSuccess;
        }

        //Returns message of generic type from the hashmap
        internal void GetGenericMessage(
            string p_strMessageIndex,
            ref GenericMessageItem p_genericMessageItem,
            ref EdbMessageOffset p_edbMessageOffset,
            ref ArrayList p_attachOffsetList,
            ref MsgParam objParam,
            ref Hashtable p_hashMap,
            enmHashMap p_hashMapValue
            )
        {
            //Maps
            EmailItemWorker objEmailItemWorker;
            // Collects the object the record reader built for a message index and returns its
            // item, offset record and attachment offsets. It looks in m_hshAlternateMap first,
            // trying the key against each item class through as. It falls back to p_hashMap only
            // for the kind named by p_hashMapValue. The first non-null object, in the order mail,
            // calendar, journal, task, contact, note, is used: its view-table properties are
            // applied, and its entries are removed from both maps.
            EdbCalendar objEdbCalendar;
            EdbJounal objEdbJournal;
            EdbTask objEdbTask;
            EdbContact objEdbContact;
            EdbNote objEdbNote;
            // Keeps the index as passed in. It is restored after the lookups, so the property
            // setters and the removal from p_hashMap use the full value.
            string strMessageId = p_strMessageIndex;
            try
            {
                // Lookups use only the text after the last dash; for example, 12-0F3A is looked up
                // as 0F3A. A failure while trimming is ignored and the full index is kept.
                if (p_strMessageIndex.Contains("-"))
                {
                    p_strMessageIndex = p_strMessageIndex.Remove(0, p_strMessageIndex.LastIndexOf("-") + 1);
                }
            }
            catch (Exception) { }

            // The Hashtable indexer returns null for a missing key, and as returns null for a
            // different class. Each variable is therefore non-null only when the stored object is
            // of that class or derives from it.
            objEmailItemWorker = m_appVariables.m_hshAlternateMap[p_strMessageIndex] as EmailItemWorker;
            objEdbCalendar = m_appVariables.m_hshAlternateMap[p_strMessageIndex] as EdbCalendar;
            objEdbJournal = m_appVariables.m_hshAlternateMap[p_strMessageIndex] as EdbJounal;
            objEdbTask = m_appVariables.m_hshAlternateMap[p_strMessageIndex] as EdbTask;
            objEdbContact = m_appVariables.m_hshAlternateMap[p_strMessageIndex] as EdbContact;
            objEdbNote = m_appVariables.m_hshAlternateMap[p_strMessageIndex] as EdbNote;
            // Only the requested kind is looked up in p_hashMap, and only when the alternate map
            // did not already supply that kind.
            switch (p_hashMapValue)
            {
                case enmHashMap.MAIL:
                    // For example, for enmHashMap.MAIL the passed map is consulted only if the
                    // alternate map had no EmailItemWorker under this key.
                    if (objEmailItemWorker == null)
                        objEmailItemWorker = p_hashMap[p_strMessageIndex] as EmailItemWorker;
                    break;
                case enmHashMap.CALENDAR:
                    if (objEdbCalendar == null)
                        objEdbCalendar = p_hashMap[p_strMessageIndex] as EdbCalendar;
                    break;
                case enmHashMap.JOURNAL:
                    if (objEdbJournal == null)
                        objEdbJournal = p_hashMap[p_strMessageIndex] as EdbJounal;
                    break;
                case enmHashMap.TASK:
                    if (objEdbTask == null)
                        objEdbTask = p_hashMap[p_strMessageIndex] as EdbTask;
                    break;
                case enmHashMap.CONTACT:
                    if (objEdbContact == null)
                        objEdbContact = p_hashMap[p_strMessageIndex] as EdbContact;
                    break;
                case enmHashMap.NOTE:
                    if (objEdbNote == null)
                        objEdbNote = p_hashMap[p_strMessageIndex] as EdbNote;
                    break;
            }

            p_strMessageIndex = strMessageId;
            // An object from the alternate map wins even when it is of a different kind than
            // requested. For example, a CALENDAR request whose key holds an EmailItemWorker in the
            // alternate map returns the mail item.
            if (objEmailItemWorker != null)
            {
                // Mail items receive From, Subject and view-table properties from the folder rows
                // or the persisted database before the worker's fields are handed out.
                SetMailProperties(p_strMessageIndex, objParam, ref objEmailItemWorker);
                p_genericMessageItem = objEmailItemWorker.m_oMail;
                p_edbMessageOffset = objEmailItemWorker.m_edbMessageOffset;
                p_attachOffsetList = objEmailItemWorker.m_attachOffsetList;
            }
            else if (objEdbCalendar != null)
            {
                // Calendar, journal and task objects go through their own setters, which read the
                // same folder rows or persisted data as the mail setter.
                SetCalendarProperties(p_strMessageIndex, ref objEdbCalendar);
                p_genericMessageItem = objEdbCalendar.m_oCalendar;
                p_edbMessageOffset = objEdbCalendar.m_edbMessageOffset;
                p_attachOffsetList = objEdbCalendar.m_attachOffsetList;
            }
            else if (objEdbJournal != null)
            {
                SetJournalProperties(p_strMessageIndex, ref objEdbJournal);
                p_genericMessageItem = objEdbJournal.m_oJournal;
                p_edbMessageOffset = objEdbJournal.m_edbMessageOffset;
                p_attachOffsetList = objEdbJournal.m_attachOffsetList;
            }
            else if (objEdbTask != null)
            {
                SetTaskProperties(p_strMessageIndex, ref objEdbTask);
                p_genericMessageItem = objEdbTask.m_oTaskItem;
                p_edbMessageOffset = objEdbTask.m_edbMessageOffset;
                p_attachOffsetList = objEdbTask.m_attachOffsetList;
            }
            else if (objEdbContact != null)
            {
                // A contact entry holds either a ContactItem or a distribution list; only the
                // ContactItem gets a composed full name.
                if (objEdbContact.m_oContact != null)
                {
                    checkContactFullName(objEdbContact.m_oContact);
                    p_genericMessageItem = objEdbContact.m_oContact;
                }
                else
                {
                    // A contact record without a ContactItem is returned as its distribution list,
                    // cast to GenericMessageItem.
                    p_genericMessageItem = (GenericMessageItem)objEdbContact.m_oDistList;
                }
                p_edbMessageOffset = objEdbContact.m_edbMessageOffset;
                p_attachOffsetList = objEdbContact.m_attachOffsetList;
            }
            else if (objEdbNote != null)
            {
                // Notes are returned as built; no view-table properties are applied to them here.
                p_genericMessageItem = objEdbNote.m_oNoteItem;
                p_edbMessageOffset = objEdbNote.m_edbMessageOffset;
                p_attachOffsetList = objEdbNote.m_attachOffsetList;
            }
            // The alternate map is keyed by the trimmed index, so the trim is repeated here.
            // p_hashMap is cleared using the index exactly as it was passed in.
            string messageIndex = string.Empty;
            if (p_strMessageIndex.Contains("-"))
                messageIndex = p_strMessageIndex.Substring(p_strMessageIndex.LastIndexOf('-') + 1);
            else
                messageIndex = p_strMessageIndex;

            if (m_appVariables.m_hshAlternateMap.ContainsKey(messageIndex))
                m_appVariables.m_hshAlternateMap.Remove(messageIndex);

            if (p_hashMap.ContainsKey(p_strMessageIndex))
                p_hashMap.Remove(p_strMessageIndex);
            //Remove message from the hashmap since it has been retrived.
        }
        /// <summary>
        /// Builds FullName only when it is empty, appending Title, FirstName, MiddleName, LastName
        /// and Suffix with a single space before each part after the title. For example, Title Dr,
        /// FirstName Ann and LastName Lee give Dr Ann Lee. With no Title, the same names give ' Ann
        /// Lee' with a leading space. Errors are logged and the contact is left as it stands.
        /// </summary>
        private void checkContactFullName(ContactItem p_objContact)
        {
            try
            {
                if (string.IsNullOrEmpty(p_objContact.FullName))
                {
                    // Using += on a null or empty FullName yields just the title, because string
                    // concatenation treats null as empty.
                    if (!string.IsNullOrEmpty(p_objContact.Title))
                        p_objContact.FullName += p_objContact.Title;

                    if (!string.IsNullOrEmpty(p_objContact.FirstName))
                        p_objContact.FullName = p_objContact.FullName + " " + p_objContact.FirstName;

                    if (!string.IsNullOrEmpty(p_objContact.MiddleName))
                        p_objContact.FullName = p_objContact.FullName + " " + p_objContact.MiddleName;

                    if (!string.IsNullOrEmpty(p_objContact.LastName))
                        p_objContact.FullName = p_objContact.FullName + " " + p_objContact.LastName;

                    if (!string.IsNullOrEmpty(p_objContact.Suffix))
                        p_objContact.FullName = p_objContact.FullName + " " + p_objContact.Suffix;
                }
            }
            catch (Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
        }
        /// <summary>
        /// Fills an EmailItemWorker's view-table properties for formats other than EXCHANGE2013,
        /// from one of two sources. The first is the persisted database row, used when no item
        /// table is loaded and persistence is on. The second is the matching row in m_dtabItems,
        /// which also copies From and Subject into objParam. For EXCHANGE2013 the method does
        /// nothing.
        /// </summary>
        private void SetMailProperties(string p_strMessageIndex, MsgParam objParam, ref EmailItemWorker p_emailItemWorker)
        {
            try
            {
                DataRow[] rows = null;
                DataRow p_dataRow = null;
                ViewTableMailProperties p_dataRow1 = null;
                if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    // The persisted path is taken only when no item table is loaded; whenever
                    // m_dtabItems exists, it is used instead.
                    if (m_dtabItems == null && m_appVariables.m_blPersist)
                    {
                        // The database manager is asked for the row by folder ID and message
                        // index, and the DataSet conversion reads its first table.
                        DataSet ds = m_appVariables.dbManager.getRowFromDB(strFolderID, p_strMessageIndex);
                        p_dataRow1 = this.getMailTableProperties(ds);
                    }
                    else if (m_dtabItems != null)
                    {

                        // The filter includes FolderID as well as Id, and only the first match is
                        // used.
                        rows = m_dtabItems.Select("FolderID = '" + this.strFolderID + "' and Id = '" + p_strMessageIndex + "'");
                        if (rows != null && rows.Length > 0)
                        {
                            p_dataRow = rows[0];
                            objParam.strFrom = p_dataRow["From"].ToString();
                            objParam.strSubject = p_dataRow["Subject"].ToString();
                            p_dataRow1 = this.getMailTableProperties(p_dataRow);
                        }
                    }

                    // Called even when neither source produced a row, in which case the worker
                    // receives null.
                    p_emailItemWorker.SetPropertiesFromViewTable(p_dataRow1);
                }
            }
            catch (Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
        }
        /// <summary>
        /// Same lookup as the private overload. The extra flag goes by ref to
        /// SetPropertiesFromViewTable, which may set it to report whether the message was found.
        /// </summary>
        internal void SetMailProperties(string p_strMessageIndex, MsgParam objParam, ref EmailItemWorker p_emailItemWorker, ref bool f_bIsMessageFound)
        {
            try
            {
                DataRow[] rows = null;
                DataRow p_dataRow = null;
                ViewTableMailProperties p_dataRow1 = null;
                if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (m_dtabItems == null && m_appVariables.m_blPersist)
                    {
                        DataSet ds = m_appVariables.dbManager.getRowFromDB(strFolderID, p_strMessageIndex);
                        p_dataRow1 = this.getMailTableProperties(ds);
                    }
                    else if (m_dtabItems != null)
                    {

                        rows = m_dtabItems.Select("FolderID = '" + this.strFolderID + "' and Id = '" + p_strMessageIndex + "'");
                        if (rows != null && rows.Length > 0)
                        {
                            p_dataRow = rows[0];
                            objParam.strFrom = p_dataRow["From"].ToString();
                            objParam.strSubject = p_dataRow["Subject"].ToString();
                            p_dataRow1 = this.getMailTableProperties(p_dataRow);
                        }
                    }
                    p_emailItemWorker.SetPropertiesFromViewTable(p_dataRow1, ref f_bIsMessageFound);
                }
            }
            catch (Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
        }

        /// <summary>
        /// Converts the rows of the first table of a persisted query result. A new object is made
        /// for each row, so with several rows the last one wins, and with no rows the result is
        /// null. Unlike the DataRow overload, it does not read Importance. An exception partway
        /// through, such as a Date that DateTime.Parse rejects, is logged, and the partly filled
        /// object from that row is returned.
        /// </summary>
        private ViewTableMailProperties getMailTableProperties(DataSet p_dtSet)
        {
            ViewTableMailProperties objViewTableMailProperties = null;
            try
            {
                foreach (DataRow p_dtRow in p_dtSet.Tables[0].Rows)
                {
                    if (p_dtRow != null)
                    {
                        objViewTableMailProperties = new ViewTableMailProperties();

                        if (p_dtRow.Table.Columns.Contains("Date"))
                        {
                            if (p_dtRow["Date"] != null)
                            {
                                if (p_dtRow["Date"] != System.DBNull.Value)
                                {
                                    // The date is parsed from its text with the current culture,
                                    // so the stored text must be in a form that culture accepts.
                                    objViewTableMailProperties.Date = DateTime.Parse(p_dtRow["Date"].ToString());
                                }
                            }
                        }

                        if (p_dtRow.Table.Columns.Contains("Subject"))
                        {
                            if (p_dtRow["Subject"] != null)
                            {
                                objViewTableMailProperties.Subject = p_dtRow["Subject"].ToString();
                            }
                        }

                        if (p_dtRow.Table.Columns.Contains("From"))
                        {
                            if (p_dtRow["From"] != null)
                            {
                                objViewTableMailProperties.From = p_dtRow["From"].ToString();
                            }
                        }

                        if (p_dtRow.Table.Columns.Contains("MessageID"))
                        {
                            if (p_dtRow["MessageID"] != null)
                            {
                                objViewTableMailProperties.MessageID = p_dtRow["MessageID"].ToString();
                            }
                        }

                        if (p_dtRow.Table.Columns.Contains("Size"))
                        {
                            if (p_dtRow["Size"] != null)
                            {
                                if (!string.IsNullOrEmpty(p_dtRow["Size"].ToString()))
                                {
                                    // Size must parse as a 32-bit integer. Larger or non-numeric
                                    // text throws and ends the conversion at this column.
                                    objViewTableMailProperties.Size = Convert.ToInt32(p_dtRow["Size"].ToString());
                                }
                            }
                        }

                        if (p_dtRow.Table.Columns.Contains("Read"))
                        {
                            if (p_dtRow["Read"] != null)
                            {
                                if (!string.IsNullOrEmpty(p_dtRow["Read"].ToString()))
                                {
                                    // Read becomes true only for the text TRUE in any letter case.
                                    // Any other non-empty text gives false, and empty text leaves
                                    // the default.
                                    if (p_dtRow["Read"].ToString().ToUpper() == "TRUE")
                                    {
                                        objViewTableMailProperties.Read = true;
                                    }
                                    else
                                    {
                                        objViewTableMailProperties.Read = false;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return objViewTableMailProperties;
        }

        /// <summary>
        /// Converts one in-memory item row into mail view-table properties, returning null for a
        /// null row. Columns are read only when present, so a table without Size or Read leaves
        /// those at their defaults. A parse failure returns the object filled up to that column.
        /// </summary>
        private ViewTableMailProperties getMailTableProperties(DataRow p_dtRow)
        {
            ViewTableMailProperties objViewTableMailProperties = null;
            try
            {
                if (p_dtRow != null)
                {
                    objViewTableMailProperties = new ViewTableMailProperties();

                    if (p_dtRow.Table.Columns.Contains("Date"))
                    {
                        if (p_dtRow["Date"] != null)
                        {
                            if (p_dtRow["Date"] != System.DBNull.Value)
                            {
                                objViewTableMailProperties.Date = DateTime.Parse(p_dtRow["Date"].ToString());
                            }
                        }
                    }

                    if (p_dtRow.Table.Columns.Contains("Subject"))
                    {
                        if (p_dtRow["Subject"] != null)
                        {
                            objViewTableMailProperties.Subject = p_dtRow["Subject"].ToString();
                        }
                    }

                    if (p_dtRow.Table.Columns.Contains("From"))
                    {
                        if (p_dtRow["From"] != null)
                        {
                            objViewTableMailProperties.From = p_dtRow["From"].ToString();
                        }
                    }

                    if (p_dtRow.Table.Columns.Contains("MessageID"))
                    {
                        if (p_dtRow["MessageID"] != null)
                        {
                            objViewTableMailProperties.MessageID = p_dtRow["MessageID"].ToString();
                        }
                    }

                    if (p_dtRow.Table.Columns.Contains("Size"))
                    {
                        if (p_dtRow["Size"] != null)
                        {
                            if (!string.IsNullOrEmpty(p_dtRow["Size"].ToString()))
                            {
                                objViewTableMailProperties.Size = Convert.ToInt32(p_dtRow["Size"].ToString());
                            }
                        }
                    }

                    if (p_dtRow.Table.Columns.Contains("Read"))
                    {
                        if (p_dtRow["Read"] != null)
                        {
                            if (!string.IsNullOrEmpty(p_dtRow["Read"].ToString()))
                            {
                                if (p_dtRow["Read"].ToString().ToUpper() == "TRUE")
                                {
                                    objViewTableMailProperties.Read = true;
                                }
                                else
                                {
                                    objViewTableMailProperties.Read = false;
                                }
                            }
                        }
                    }

                    if (p_dtRow.Table.Columns.Contains("Importance"))
                    {
                        if (p_dtRow["Importance"] != null)
                        {
                            if (!string.IsNullOrEmpty(p_dtRow["Importance"].ToString()))
                            {
                                // Importance is passed through Convert.ToInt32 and back to text,
                                // so a cell holding the number 2 or the text 2 both give 2.
                                // Non-numeric text throws and stops the conversion.
                                objViewTableMailProperties.Importance = Convert.ToInt32(p_dtRow["Importance"]).ToString();
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return objViewTableMailProperties;
        }

        /// <summary>
        /// As with the mail DataSet conversion, the last row wins. Start and end times are read for
        /// every format except EXCHANGE2010. Subject is read without a column check, so a result
        /// set without Subject throws, and the object filled so far is returned.
        /// </summary>
        private ViewTableCalendarProperties getCalendarTableProperties(DataSet p_dtSet)
        {
            ViewTableCalendarProperties objViewTableCalendarProperties = null;
            try
            {
                foreach (DataRow p_dtRow in p_dtSet.Tables[0].Rows)
                {
                    if (p_dtRow != null)
                    {
                        objViewTableCalendarProperties = new ViewTableCalendarProperties();
                        // For EXCHANGE2010 the times are left unset, and only Subject is copied.
                        if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2010)
                        {
                            DateTime dtm;
                            if (p_dtRow.Table.Columns.Contains("Start Time"))
                            {
                                if (p_dtRow["Start Time"] != null)
                                {
                                    if (p_dtRow["Start Time"] != System.DBNull.Value)
                                    {
                                        dtm = DateTime.Parse((p_dtRow["Start Time"].ToString()));
                                        objViewTableCalendarProperties.StartTime = dtm;
                                    }
                                }
                            }

                            if (p_dtRow.Table.Columns.Contains("End Time"))
                            {
                                if (p_dtRow["End Time"] != null)
                                {
                                    if (p_dtRow["End Time"] != System.DBNull.Value)
                                    {
                                        dtm = DateTime.Parse((p_dtRow["End Time"].ToString()));
                                        objViewTableCalendarProperties.EndTime = dtm;
                                    }
                                }
                            }
                        }
                        if (p_dtRow["Subject"] != null)
                        {
                            objViewTableCalendarProperties.Subject = p_dtRow["Subject"].ToString();
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return objViewTableCalendarProperties;
        }
        /// <summary>
        /// Converts one item row into calendar properties. Besides the times and subject, it copies
        /// RequiredAttendees, OptionalAttendees and Resources. Those three are read without a
        /// column check, so a row from a table lacking them ends the conversion there, with the
        /// exception logged.
        /// </summary>
        private ViewTableCalendarProperties getCalendarTableProperties(DataRow p_dtRow)
        {
            ViewTableCalendarProperties objViewTableCalendarProperties = null;
            try
            {
                if (p_dtRow != null)
                {
                    objViewTableCalendarProperties = new ViewTableCalendarProperties();
                    if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2010)
                    {
                        DateTime dtm;
                        if (p_dtRow.Table.Columns.Contains("Start Time"))
                        {
                            if (p_dtRow["Start Time"] != null)
                            {
                                if (p_dtRow["Start Time"] != System.DBNull.Value)
                                {
                                    dtm = DateTime.Parse((p_dtRow["Start Time"].ToString()));
                                    objViewTableCalendarProperties.StartTime = dtm;
                                }
                            }
                        }

                        if (p_dtRow.Table.Columns.Contains("End Time"))
                        {
                            if (p_dtRow["End Time"] != null)
                            {
                                if (p_dtRow["End Time"] != System.DBNull.Value)
                                {
                                    dtm = DateTime.Parse((p_dtRow["End Time"].ToString()));
                                    objViewTableCalendarProperties.EndTime = dtm;
                                }
                            }
                        }
                    }
                    if (p_dtRow["Subject"] != null)
                    {
                        objViewTableCalendarProperties.Subject = p_dtRow["Subject"].ToString();
                    }
                    if (p_dtRow["RequiredAttendees"] != null)
                    {
                        objViewTableCalendarProperties.RequiredAttendees = p_dtRow["RequiredAttendees"].ToString();
                    }
                    if (p_dtRow["OptionalAttendees"] != null)
                    {
                        objViewTableCalendarProperties.OptionalAttendees = p_dtRow["OptionalAttendees"].ToString();
                    }
                    if (p_dtRow["Resources"] != null)
                    {
                        objViewTableCalendarProperties.Resources = p_dtRow["Resources"].ToString();
                    }
                }
            }
            catch (Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return objViewTableCalendarProperties;
        }
        /// <summary>
        /// Reads calendar fields from a reader positioned on a row of a persisted Tab table. Column
        /// names there carry the underscore and 1 suffix produced by getCreateTableQuery, so Start
        /// Time becomes Start_Time1. GetColValue returns null for a missing or DBNull column, and
        /// such values leave the dates unset.
        /// </summary>
        private ViewTableCalendarProperties getCalendarTableProperties(System.Data.IDataReader f_objData)
        {
            ViewTableCalendarProperties objViewTableCalendarProperties = null;
            try
            {
                objViewTableCalendarProperties = new ViewTableCalendarProperties();
                // Id, Type and FolderId are copied as text from Id1, Type1 and Folder_Id1; each
                // may be null.
                objViewTableCalendarProperties.Id = this.GetColValue(f_objData, "Id1");
                objViewTableCalendarProperties.Type = this.GetColValue(f_objData, "Type1");
                objViewTableCalendarProperties.FolderId = this.GetColValue(f_objData, "Folder_Id1");
                objViewTableCalendarProperties.Subject = this.GetColValue(f_objData, "Subject1");
                // Each date column is fetched twice, once for the emptiness test and once for
                // parsing. Unparsable text throws and ends the conversion.
                if (!string.IsNullOrEmpty(this.GetColValue(f_objData, "Start_Time1")))
                {
                    objViewTableCalendarProperties.StartTime = DateTime.Parse(this.GetColValue(f_objData, "Start_Time1"));
                }
                if (!string.IsNullOrEmpty(this.GetColValue(f_objData, "Date1")))
                {
                    objViewTableCalendarProperties.Date = DateTime.Parse(this.GetColValue(f_objData, "Date1"));
                }
                if (!string.IsNullOrEmpty(this.GetColValue(f_objData, "End_Time1")))
                {
                    objViewTableCalendarProperties.EndTime = DateTime.Parse(this.GetColValue(f_objData, "End_Time1"));
                }
            }
            catch (Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return objViewTableCalendarProperties;
        }
        /// <summary>
        /// Only Subject is carried over for tasks, and only when the column exists; a null row
        /// gives null.
        /// </summary>
        private ViewTableTaskProperties getTaskTableProperties(DataRow p_dtRow)
        {
            ViewTableTaskProperties objViewTableTaskProperties = null;
            try
            {
                if (p_dtRow != null)
                {
                    objViewTableTaskProperties = new ViewTableTaskProperties();
                    if (p_dtRow.Table.Columns.Contains("Subject"))
                    {
                        if (p_dtRow["Subject"] != null)
                        {
                            objViewTableTaskProperties.Subject = p_dtRow["Subject"].ToString();
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return objViewTableTaskProperties;
        }
        /// <summary>
        /// Reads Subject1 from the reader's current row; GetColValue turns a missing or DBNull
        /// value into null.
        /// </summary>
        private ViewTableTaskProperties getTaskTableProperties(System.Data.IDataReader f_objData)
        {
            ViewTableTaskProperties objViewTableTaskProperties = null;
            try
            {
                objViewTableTaskProperties = new ViewTableTaskProperties();
                objViewTableTaskProperties.Subject = this.GetColValue(f_objData, "Subject1");
            }
            catch (Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return objViewTableTaskProperties;
        }
        /// <summary>
        /// The object is created before the loop, so an empty result gives an object without a
        /// subject rather than null. With several rows, the last row's Subject1 wins, and a result
        /// without Subject1 throws and is logged.
        /// </summary>
        private ViewTableTaskProperties getTaskTableProperties(DataSet f_objData)
        {
            ViewTableTaskProperties objViewTableTaskProperties = null;
            try
            {
                objViewTableTaskProperties = new ViewTableTaskProperties();
                foreach (DataRow row in f_objData.Tables[0].Rows)
                {
                    objViewTableTaskProperties.Subject = row["Subject1"].ToString();
                }
            }
            catch (Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return objViewTableTaskProperties;
        }
        /// <summary>
        /// Journal rows likewise yield only Subject, read only when the column exists; a null row
        /// gives null.
        /// </summary>
        private ViewTableJournalProperties getJournalTableProperties(DataRow p_dtRow)
        {
            ViewTableJournalProperties objViewTableJournalProperties = null;
            try
            {
                if (p_dtRow != null)
                {
                    objViewTableJournalProperties = new ViewTableJournalProperties();
                    if (p_dtRow.Table.Columns.Contains("Subject"))
                    {
                        if (p_dtRow["Subject"] != null)
                        {
                            objViewTableJournalProperties.Subject = p_dtRow["Subject"].ToString();
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return objViewTableJournalProperties;
        }
        /// <summary>
        /// Reader form for journals. The Subject1 column name follows the naming of the persisted
        /// tables.
        /// </summary>
        private ViewTableJournalProperties getJournalTableProperties(System.Data.IDataReader f_objData)
        {
            ViewTableJournalProperties objViewTableJournalProperties = null;
            try
            {
                objViewTableJournalProperties = new ViewTableJournalProperties();
                objViewTableJournalProperties.Subject = this.GetColValue(f_objData, "Subject1");
            }
            catch (Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return objViewTableJournalProperties;
        }
        /// <summary>
        /// Same shape as the task DataSet conversion: once the object is made it is never null, and
        /// the last row's Subject1 wins.
        /// </summary>
        private ViewTableJournalProperties getJournalTableProperties(DataSet f_objData)
        {
            ViewTableJournalProperties objViewTableJournalProperties = null;
            try
            {
                objViewTableJournalProperties = new ViewTableJournalProperties();
                foreach (DataRow row in f_objData.Tables[0].Rows)
                {
                    objViewTableJournalProperties.Subject = row["Subject1"].ToString();
                }
            }
            catch (Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return objViewTableJournalProperties;
        }

        /// <summary>
        /// Maps the 1-suffixed columns of a persisted Tab row onto mail properties as text,
        /// converting only Size, Date and Read. Read goes through Convert.ToBoolean, so only text
        /// such as True or False is accepted; a failed conversion is logged and the object filled
        /// so far is returned.
        /// </summary>
        private ViewTableMailProperties getMailTableProperties(System.Data.IDataReader f_objData)
        {
            ViewTableMailProperties objViewTableMailProperties = null;
            try
            {
                objViewTableMailProperties = new ViewTableMailProperties();
                objViewTableMailProperties.Id = this.GetColValue(f_objData, "Id1");
                objViewTableMailProperties.From = this.GetColValue(f_objData, "From1");
                objViewTableMailProperties.Subject = this.GetColValue(f_objData, "Subject1");
                objViewTableMailProperties.Type = this.GetColValue(f_objData, "Type1");
                objViewTableMailProperties.FolderID = this.GetColValue(f_objData, "FolderID1");
                objViewTableMailProperties.HasAttachment = this.GetColValue(f_objData, "Has_Attachment1");
                objViewTableMailProperties.Importance = this.GetColValue(f_objData, "Importance1");
                objViewTableMailProperties.FollowUp = this.GetColValue(f_objData, "FollowUp1");
                objViewTableMailProperties.Sensitivity = this.GetColValue(f_objData, "Sensitivity1");
                objViewTableMailProperties.MessageID = this.GetColValue(f_objData, "MessageID1");
                if (!string.IsNullOrEmpty(this.GetColValue(f_objData, "Size1")))
                {
                    objViewTableMailProperties.Size = Convert.ToInt32(this.GetColValue(f_objData, "Size1"));
                }
                if (!string.IsNullOrEmpty(this.GetColValue(f_objData, "Date1")))
                {
                    objViewTableMailProperties.Date = DateTime.Parse(this.GetColValue(f_objData, "Date1"));
                }
                if (!string.IsNullOrEmpty(this.GetColValue(f_objData, "Read1")))
                {
                    objViewTableMailProperties.Read = Convert.ToBoolean(this.GetColValue(f_objData, "Read1"));
                }
            }
            catch (Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return objViewTableMailProperties;
        }
        /// <summary>
        /// Returns the column's text, or null in three cases: the reader is null, the value is
        /// DBNull, or the indexer throws. The indexer throws, for example, for an unknown column
        /// name or when the reader has no current row, and that exception is swallowed here.
        /// </summary>
        private string GetColValue(System.Data.IDataReader f_objData, string colName)
        {
            string value = null;
            try
            {
                if (f_objData != null && f_objData[colName] != null && f_objData[colName] != System.DBNull.Value)
                {
                    value = f_objData[colName].ToString();
                }
            }
            catch (Exception) { }
            return value;
        }
        //Returns Calendar as object
        public bool GetCalendar(object[] p_itemArray, out GenericMessageItem p_genericMessageItem, out EdbMessageOffset p_edbMessageOffset, out ArrayList p_attachOffsetList)
        {
            // Fetches a calendar item, using the static EdbCalendar.m_hshCalendarMap in place of
            // the shared message map, with position 2 of the array as the filter override. After
            // GetGenericMessage, an AppointmentItem goes through recurrence, time-zone and
            // recurrence-string processing. A failed lookup leaves all outputs null.
            bool blSuccess = false;
            // IPM.Appointment is the filter when the array supplies no override.
            string strFilter = "IPM.Appointment";
            p_genericMessageItem = null;
            p_edbMessageOffset = null;
            p_attachOffsetList = null;
            string strTableName = "";

            #region added extra variables for 2013 support
            string strIndex = string.Empty;
            string strSearchString = string.Empty;
            #endregion


            try
            {
                #region code to get 1 as index
                if (p_itemArray[0] != null)
                {
                    strIndex = p_itemArray[0].ToString();
                }
                #endregion

                #region code to get index 3 as filter field
                // For formats other than EXCHANGE2013, a non-empty position 2 replaces the default
                // filter; for example, {7, x, IPM.Appointment.Custom} searches with
                // IPM.Appointment.Custom.
                if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (p_itemArray.Length > 2)
                    {
                        if (p_itemArray[2] != null)
                        {
                            if (!string.IsNullOrEmpty(p_itemArray[2].ToString()))
                            {
                                strFilter = p_itemArray[2].ToString();
                            }
                        }
                    }
                }
                #endregion

                #region code to get index 2 as search field
                if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (p_itemArray[1] != null)
                    {
                        strSearchString = p_itemArray[1].ToString();
                    }
                }
                #endregion

                if (!string.IsNullOrEmpty(strIndex))
                {
                    // An index already in the calendar map is skipped entirely, and the method
                    // returns false.
                    if (!EdbCalendar.m_hshCalendarMap.Contains(strIndex))
                    {
                        // The table choice here tests FormatVersion.EXCHANGE2013, where the
                        // message fetches test the literal 20; otherwise the page-size rule is the
                        // same.
                        if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                        {

                            if (m_appVariables.m_intPageSize == 32768)
                            {
                                if (m_appVariables.isPublicFolderScan)
                                {
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(strFolderID);
                                }
                                else
                                {
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(strMailboxId);
                                }
                            }
                            else
                            {
                                strTableName = "Msg";
                            }
                        }
                        else
                        {
                            strTableName = "Message_" + strMailboxId;
                        }



                        MsgParam objParam = new MsgParam();
                        // Registering the index before FindRecord places it in the map that both
                        // the success test below and GetGenericMessage read.
                        EdbCalendar.m_hshCalendarMap[strIndex] = enmMessageRecoveryAs.RECOVER_AS_EDB_MESSAGE_OBJ;

                        if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013 && !string.IsNullOrEmpty(strSearchString))
                        {
                            blSuccess = EdbTable.FindRecord(strTableName, strSearchString, ref objParam, ref strFilter, m_appVariables);
                        }
                        else
                            blSuccess = EdbTable.FindRecord(strTableName, strIndex, ref objParam, ref strFilter, m_appVariables);
                        if (blSuccess && EdbCalendar.m_hshCalendarMap.Contains(strIndex))
                        {
                            GetGenericMessage(strIndex, ref p_genericMessageItem,
                                                ref p_edbMessageOffset, ref p_attachOffsetList, ref objParam, ref EdbCalendar.m_hshCalendarMap,
                                                enmHashMap.CALENDAR);
                        }
                        // Post-processing runs whenever an AppointmentItem came back. When the
                        // lookup fails, the item stays null and the as cast skips this block.
                        SysReader2CommanMethods objSysReader2CommanMethods = new SysReader2CommanMethods();
                        MailManipulator objMailManipulator = new MailManipulator();
                        AppointmentItem obj = p_genericMessageItem as AppointmentItem;
                        if (obj != null)
                        {
                            // A non-empty RecurrenceState marks the appointment as recurring and
                            // passes it to setRecuurence. setTimeZone runs for every appointment,
                            // and a recurrence string is generated only when none exists by then.
                            if (!string.IsNullOrEmpty(obj.RecurrenceState))
                            {
                                obj.IsRecurring = true;
                                objSysReader2CommanMethods.setRecuurence(obj);
                            }
                            objSysReader2CommanMethods.setTimeZone(ref obj);
                            if (string.IsNullOrEmpty(obj.RecurrenceString))
                            {
                                objMailManipulator.SetRecurrenceString(ref obj);
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return blSuccess;
        }
        //Returns Calendar as object
        public bool GetCalendar(DataRow p_dataRow, out GenericMessageItem p_genericMessageItem, out EdbMessageOffset p_edbMessageOffset, out ArrayList p_attachOffsetList)
        {
            // Row-based form of the calendar fetch. The filter comes from the Type column, from
            // position 2, or from the first ipm-prefixed string cell, as in the row-based message
            // fetch. The index is used whole, without the dash trimming that fetch applies.
            bool blSuccess = false;
            string strFilter = "IPM.Appointment";
            p_genericMessageItem = null;
            p_edbMessageOffset = null;
            p_attachOffsetList = null;
            string strTableName = "";

            #region added extra variables for 2013 support
            string strIndex = string.Empty;
            string strSearchString = string.Empty;
            #endregion


            try
            {
                #region code to get 1 as index
                if (p_dataRow.ItemArray[0] != null)
                {
                    strIndex = p_dataRow.ItemArray[0].ToString();
                }
                #endregion

                #region code to get index 3 as filter field
                if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (p_dataRow != null && p_dataRow.Table.Columns.Contains("Type"))
                    {
                        strFilter = (String)p_dataRow["Type"];
                    }
                    else
                    {
                        if (p_dataRow.ItemArray.Length > 2)
                        {
                            if (p_dataRow.ItemArray[2] != null)
                            {
                                if (!string.IsNullOrEmpty(p_dataRow.ItemArray[2].ToString()))
                                {
                                    strFilter = p_dataRow.ItemArray[2].ToString();
                                }
                            }
                        }

                        #region code to get filter from dataRow
                        try
                        {
                            if (!string.IsNullOrEmpty(strFilter))
                            {
                                if (!strFilter.StartsWith("ipm", StringComparison.OrdinalIgnoreCase))
                                {
                                    foreach (object item in p_dataRow.ItemArray)
                                    {
                                        if (item != null && item.GetType() == typeof(string))
                                        {
                                            string val = item.ToString();
                                            if (val.StartsWith("ipm", StringComparison.OrdinalIgnoreCase))
                                            {
                                                strFilter = val;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch { }
                        #endregion
                    }
                }
                #endregion

                #region code to get index 2 as search field
                if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (p_dataRow.ItemArray[1] != null)
                    {
                        strSearchString = p_dataRow.ItemArray[1].ToString();
                    }
                }
                #endregion

                if (!string.IsNullOrEmpty(strIndex))
                {
                    // As in the array form, an index already registered in the calendar map makes
                    // the method return false without a lookup.
                    if (!EdbCalendar.m_hshCalendarMap.Contains(strIndex))
                    {
                        if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                        {

                            if (m_appVariables.m_intPageSize == 32768)
                            {
                                if (m_appVariables.isPublicFolderScan)
                                {
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(strFolderID);
                                }
                                else
                                {
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(strMailboxId);
                                }
                            }
                            else
                            {
                                strTableName = "Msg";
                            }
                        }
                        else
                        {
                            strTableName = "Message_" + strMailboxId;
                        }



                        MsgParam objParam = new MsgParam();
                        EdbCalendar.m_hshCalendarMap[strIndex] = enmMessageRecoveryAs.RECOVER_AS_EDB_MESSAGE_OBJ;

                        if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013 && !string.IsNullOrEmpty(strSearchString))
                        {
                            blSuccess = EdbTable.FindRecord(strTableName, strSearchString, ref objParam, ref strFilter, m_appVariables);
                        }
                        else
                            blSuccess = EdbTable.FindRecord(strTableName, strIndex, ref objParam, ref strFilter, m_appVariables);
                        if (blSuccess && EdbCalendar.m_hshCalendarMap.Contains(strIndex))
                        {
                            GetGenericMessage(strIndex, ref p_genericMessageItem,
                                                ref p_edbMessageOffset, ref p_attachOffsetList, ref objParam, ref EdbCalendar.m_hshCalendarMap,
                                                enmHashMap.CALENDAR);
                        }
                        SysReader2CommanMethods objSysReader2CommanMethods = new SysReader2CommanMethods();
                        MailManipulator objMailManipulator = new MailManipulator();
                        // The same appointment post-processing as the array form runs on the item
                        // returned here.
                        AppointmentItem obj = p_genericMessageItem as AppointmentItem;
                        if (obj != null)
                        {
                            if (!string.IsNullOrEmpty(obj.RecurrenceState))
                            {
                                obj.IsRecurring = true;
                                objSysReader2CommanMethods.setRecuurence(obj);
                            }
                            objSysReader2CommanMethods.setTimeZone(ref obj);
                            if (string.IsNullOrEmpty(obj.RecurrenceString))
                            {
                                objMailManipulator.SetRecurrenceString(ref obj);
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return blSuccess;
        }
        /// <summary>
        /// Applies calendar view-table properties for formats other than EXCHANGE2013. Unlike the
        /// mail setter, it matches rows in m_dtabItems on Id alone, not on FolderID. A null
        /// calendar object skips the apply step instead of being passed on.
        /// </summary>
        private void SetCalendarProperties(string p_strMessageIndex, ref EdbCalendar p_objEdbCalendar)
        {
            try
            {
                DataRow[] rows = null;
                DataRow dr = null;
                DataSet dstDataSet = null;
                ViewTableCalendarProperties p_dataRow = null;
                if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (m_dtabItems == null && m_appVariables.m_blPersist)
                    {
                        // The persisted path is used only when no item table is loaded; the row
                        // comes from the database manager by folder and message index.
                        dstDataSet = m_appVariables.dbManager.getRowFromDB(m_strFolderID, p_strMessageIndex);
                        p_dataRow = this.getCalendarTableProperties(dstDataSet);
                    }
                    else if (m_dtabItems != null)
                    {
                        rows = m_dtabItems.Select("Id = '" + p_strMessageIndex + "'");
                        if (rows != null && rows.Length > 0)
                        {
                            dr = rows[0];
                            p_dataRow = this.getCalendarTableProperties(dr);
                        }

                    }

                    if (p_objEdbCalendar != null)
                    {
                        p_objEdbCalendar.SetPropertiesFromViewTable(p_dataRow);
                    }
                }
            }
            catch (Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }

        }

        /// <summary>
        /// Runs select * from Tab&lt;folderId&gt; where &lt;condition&gt; on the shared connection.
        /// It returns the reader already advanced to its first row, so callers can read columns
        /// with GetColValue at once. The reader is returned open, and closing it is left to the
        /// caller. Command creation and execution happen under lock_Transaction, and the new
        /// command replaces m_appVariables.m_objCommand.
        /// </summary>
        private IDataReader getRowFromDB(string p_query)
        {
            IDataReader IdataReader = null;
            try
            {
                string str = "select * from Tab" + m_strFolderID + " where " + p_query;
                lock (m_appVariables.lock_Transaction)
                {
                    m_appVariables.m_objCommand = m_appVariables.m_objConnection.CreateCommand();
                    m_appVariables.m_objCommand.CommandText = str;
                    IdataReader = m_appVariables.m_objCommand.ExecuteReader();
                }
                // The result of Read is not checked. With no rows, the reader has no current row,
                // and GetColValue then yields null for every column.
                if (IdataReader != null)
                    IdataReader.Read();
            }
            catch (Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return IdataReader;
        }

        //Returns Contact as object
        public bool GetContact(object[] p_itemArray, out GenericMessageItem p_genericMessageItem, out EdbMessageOffset p_edbMessageOffset, out ArrayList p_attachOffsetList)
        {
            // Fetches a contact through the static EdbContact.m_hshContactMap, in the same way as
            // the calendar fetch but with no post-processing. Position 1 is the filter override
            // for other formats and the search key for EXCHANGE2013, so the same cell plays one
            // role or the other depending on the format.
            bool blSuccess = false;
            string strFilter = "IPM.Contact";
            p_genericMessageItem = null;
            p_edbMessageOffset = null;
            p_attachOffsetList = null;
            string strTableName = "";
            #region added extra variables for 2013 support
            string strIndex = string.Empty;
            string strSearchString = string.Empty;
            #endregion


            try
            {
                #region code to get 1 as index
                if (p_itemArray[0] != null)
                {
                    strIndex = p_itemArray[0].ToString();
                }
                #endregion

                #region code to get index 3 as filter field
                if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    // For example, under a format other than EXCHANGE2013, the array {12,
                    // IPM.Contact.Custom} gives index 12 and filter IPM.Contact.Custom, while an
                    // array of length 1 keeps IPM.Contact.
                    if (p_itemArray.Length > 1)
                    {
                        if (p_itemArray[1] != null)
                        {
                            if (!string.IsNullOrEmpty(p_itemArray[1].ToString()))
                            {
                                strFilter = p_itemArray[1].ToString();
                            }
                        }
                    }
                }
                #endregion

                #region code to get index 2 as search field
                if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (p_itemArray[1] != null)
                    {
                        strSearchString = p_itemArray[1].ToString();
                    }
                }
                #endregion

                if (!string.IsNullOrEmpty(strIndex))
                {
                    if (!EdbContact.m_hshContactMap.Contains(strIndex))
                    {
                        if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                        {
                            if (m_appVariables.m_intPageSize == 32768)
                            {
                                if (m_appVariables.isPublicFolderScan)
                                {
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(strFolderID);
                                }
                                else
                                {
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(strMailboxId);
                                }
                            }
                            else
                            {
                                strTableName = "Msg";
                            }
                        }
                        else
                        {
                            strTableName = "Message_" + strMailboxId;
                        }



                        MsgParam objParam = new MsgParam();
                        // The index is registered before the lookup, and GetGenericMessage removes
                        // it again after a successful one.
                        EdbContact.m_hshContactMap[strIndex] = enmMessageRecoveryAs.RECOVER_AS_EDB_MESSAGE_OBJ;

                        if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013 && !string.IsNullOrEmpty(strSearchString))
                        {
                            blSuccess = EdbTable.FindRecord(strTableName, strSearchString, ref objParam, ref strFilter, m_appVariables);
                        }
                        else
                            blSuccess = EdbTable.FindRecord(strTableName, strIndex, ref objParam, ref strFilter, m_appVariables);

                        if (blSuccess && EdbContact.m_hshContactMap.Contains(strIndex))
                        {
                            GetGenericMessage(strIndex, ref p_genericMessageItem,
                                ref p_edbMessageOffset, ref p_attachOffsetList, ref objParam, ref EdbContact.m_hshContactMap,
                                enmHashMap.CONTACT);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return blSuccess;
        }

        public bool GetContact(DataRow p_dataRow, out GenericMessageItem p_genericMessageItem, out EdbMessageOffset p_edbMessageOffset, out ArrayList p_attachOffsetList)
        {
            // Row-based contact fetch. The filter rules match the other row-based fetches, and
            // GetGenericMessage returns either the ContactItem, with its full name filled, or the
            // distribution list.
            bool blSuccess = false;
            string strFilter = "IPM.Contact";
            p_genericMessageItem = null;
            p_edbMessageOffset = null;
            p_attachOffsetList = null;
            string strTableName = "";
            #region added extra variables for 2013 support
            string strIndex = string.Empty;
            string strSearchString = string.Empty;
            #endregion


            try
            {
                #region code to get 1 as index
                if (p_dataRow.ItemArray[0] != null)
                {
                    strIndex = p_dataRow.ItemArray[0].ToString();
                }
                #endregion

                #region code to get index 3 as filter field
                if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (p_dataRow != null && p_dataRow.Table.Columns.Contains("Type"))
                    {
                        strFilter = (String)p_dataRow["Type"];
                    }
                    else
                    {
                        if (p_dataRow.ItemArray.Length > 2)
                        {
                            if (p_dataRow.ItemArray[2] != null)
                            {
                                if (!string.IsNullOrEmpty(p_dataRow.ItemArray[2].ToString()))
                                {
                                    strFilter = p_dataRow.ItemArray[2].ToString();
                                }
                            }
                        }

                        #region code to get filter from dataRow
                        try
                        {
                            if (!string.IsNullOrEmpty(strFilter))
                            {
                                if (!strFilter.StartsWith("ipm", StringComparison.OrdinalIgnoreCase))
                                {
                                    foreach (object item in p_dataRow.ItemArray)
                                    {
                                        if (item != null && item.GetType() == typeof(string))
                                        {
                                            string val = item.ToString();
                                            if (val.StartsWith("ipm", StringComparison.OrdinalIgnoreCase))
                                            {
                                                strFilter = val;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch { }
                        #endregion
                    }
                }
                #endregion

                #region code to get index 2 as search field
                if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (p_dataRow.ItemArray[1] != null)
                    {
                        strSearchString = p_dataRow.ItemArray[1].ToString();
                    }
                }
                #endregion

                if (!string.IsNullOrEmpty(strIndex))
                {
                    if (!EdbContact.m_hshContactMap.Contains(strIndex))
                    {
                        if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                        {
                            if (m_appVariables.m_intPageSize == 32768)
                            {
                                if (m_appVariables.isPublicFolderScan)
                                {
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(strFolderID);
                                }
                                else
                                {
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(strMailboxId);
                                }
                            }
                            else
                            {
                                strTableName = "Msg";
                            }
                        }
                        else
                        {
                            strTableName = "Message_" + strMailboxId;
                        }



                        MsgParam objParam = new MsgParam();
                        EdbContact.m_hshContactMap[strIndex] = enmMessageRecoveryAs.RECOVER_AS_EDB_MESSAGE_OBJ;

                        if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013 && !string.IsNullOrEmpty(strSearchString))
                        {
                            blSuccess = EdbTable.FindRecord(strTableName, strSearchString, ref objParam, ref strFilter, m_appVariables);
                        }
                        else
                            blSuccess = EdbTable.FindRecord(strTableName, strIndex, ref objParam, ref strFilter, m_appVariables);

                        if (blSuccess && EdbContact.m_hshContactMap.Contains(strIndex))
                        {
                            GetGenericMessage(strIndex, ref p_genericMessageItem,
                                ref p_edbMessageOffset, ref p_attachOffsetList, ref objParam, ref EdbContact.m_hshContactMap,
                                enmHashMap.CONTACT);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return blSuccess;
        }
        //Returns Journal as object
        public bool GetJournal(object[] p_itemArray, out GenericMessageItem p_genericMessageItem, out EdbMessageOffset p_edbMessageOffset, out ArrayList p_attachOffsetList)
        {
            // Fetches a journal entry through the static EdbJounal.m_hshJournalMap. For formats
            // other than EXCHANGE2013, position 4 of the array overrides the IPM.Journal filter.
            // Apart from SetJournalProperties, nothing here adjusts the returned item.
            bool blSuccess = false;
            string strFilter = "IPM.Journal";

            string strTableName = "";
            p_genericMessageItem = null;
            p_edbMessageOffset = null;
            p_attachOffsetList = null;
            #region added extra variables for 2013 support
            string strIndex = string.Empty;
            string strSearchString = string.Empty;
            #endregion


            try
            {
                #region code to get 1 as index
                if (p_itemArray[0] != null)
                {
                    strIndex = p_itemArray[0].ToString();
                }
                #endregion

                #region code to get index 3 as filter field
                if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    // For example, a five-cell array whose last cell holds IPM.Activity searches
                    // with IPM.Activity; with four cells the length test fails and IPM.Journal
                    // stays.
                    if (p_itemArray.Length > 4)
                    {
                        if (p_itemArray[4] != null)
                        {
                            if (!string.IsNullOrEmpty(p_itemArray[4].ToString()))
                            {
                                strFilter = p_itemArray[4].ToString();
                            }
                        }
                    }
                }
                #endregion

                #region code to get index 2 as search field
                if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (p_itemArray[1] != null)
                    {
                        strSearchString = p_itemArray[1].ToString();
                    }
                }
                #endregion

                if (!string.IsNullOrEmpty(strIndex))
                {
                    if (!EdbJounal.m_hshJournalMap.Contains(strIndex))
                    {
                        if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                        {
                            if (m_appVariables.m_intPageSize == 32768)
                            {
                                if (m_appVariables.isPublicFolderScan)
                                {
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(strFolderID);
                                }
                                else
                                {
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(strMailboxId);
                                }
                            }
                            else
                            {
                                strTableName = "Msg";
                            }
                        }
                        else
                        {
                            strTableName = "Message_" + strMailboxId;
                        }


                        MsgParam objParam = new MsgParam();
                        // The index is registered in the journal map before FindRecord, so the
                        // Contains test below sees it.
                        EdbJounal.m_hshJournalMap[strIndex] = enmMessageRecoveryAs.RECOVER_AS_EDB_MESSAGE_OBJ;

                        if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013 && !string.IsNullOrEmpty(strSearchString))
                        {
                            blSuccess = EdbTable.FindRecord(strTableName, strSearchString, ref objParam, ref strFilter, m_appVariables);
                        }
                        else
                            blSuccess = EdbTable.FindRecord(strTableName, strIndex, ref objParam, ref strFilter, m_appVariables);
                        if (blSuccess && EdbJounal.m_hshJournalMap.Contains(strIndex))
                        {
                            GetGenericMessage(strIndex, ref p_genericMessageItem,
                                                ref p_edbMessageOffset, ref p_attachOffsetList, ref objParam, ref EdbJounal.m_hshJournalMap,
                                                enmHashMap.JOURNAL);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return blSuccess;
        }
        public bool GetJournal(DataRow p_dataRow, out GenericMessageItem p_genericMessageItem, out EdbMessageOffset p_edbMessageOffset, out ArrayList p_attachOffsetList)
        {
            // Row-based journal fetch: the same flow as the array form, except that the filter
            // comes from Type, from position 2, or from the first ipm-prefixed string.
            bool blSuccess = false;
            string strFilter = "IPM.Journal";

            string strTableName = "";
            p_genericMessageItem = null;
            p_edbMessageOffset = null;
            p_attachOffsetList = null;
            #region added extra variables for 2013 support
            string strIndex = string.Empty;
            string strSearchString = string.Empty;
            #endregion


            try
            {
                #region code to get 1 as index
                if (p_dataRow.ItemArray[0] != null)
                {
                    strIndex = p_dataRow.ItemArray[0].ToString();
                }
                #endregion

                #region code to get index 3 as filter field
                if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (p_dataRow != null && p_dataRow.Table.Columns.Contains("Type"))
                    {
                        strFilter = (String)p_dataRow["Type"];
                    }
                    else
                    {
                        if (p_dataRow.ItemArray.Length > 2)
                        {
                            if (p_dataRow.ItemArray[2] != null)
                            {
                                if (!string.IsNullOrEmpty(p_dataRow.ItemArray[2].ToString()))
                                {
                                    strFilter = p_dataRow.ItemArray[2].ToString();
                                }
                            }
                        }

                        #region code to get filter from dataRow
                        try
                        {
                            if (!string.IsNullOrEmpty(strFilter))
                            {
                                if (!strFilter.StartsWith("ipm", StringComparison.OrdinalIgnoreCase))
                                {
                                    foreach (object item in p_dataRow.ItemArray)
                                    {
                                        if (item != null && item.GetType() == typeof(string))
                                        {
                                            string val = item.ToString();
                                            if (val.StartsWith("ipm", StringComparison.OrdinalIgnoreCase))
                                            {
                                                strFilter = val;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch { }
                        #endregion
                    }
                }
                #endregion

                #region code to get index 2 as search field
                if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (p_dataRow.ItemArray[1] != null)
                    {
                        strSearchString = p_dataRow.ItemArray[1].ToString();
                    }
                }
                #endregion

                if (!string.IsNullOrEmpty(strIndex))
                {
                    if (!EdbJounal.m_hshJournalMap.Contains(strIndex))
                    {
                        if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                        {
                            if (m_appVariables.m_intPageSize == 32768)
                            {
                                if (m_appVariables.isPublicFolderScan)
                                {
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(strFolderID);
                                }
                                else
                                {
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(strMailboxId);
                                }
                            }
                            else
                            {
                                strTableName = "Msg";
                            }
                        }
                        else
                        {
                            strTableName = "Message_" + strMailboxId;
                        }


                        MsgParam objParam = new MsgParam();
                        EdbJounal.m_hshJournalMap[strIndex] = enmMessageRecoveryAs.RECOVER_AS_EDB_MESSAGE_OBJ;

                        if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013 && !string.IsNullOrEmpty(strSearchString))
                        {
                            blSuccess = EdbTable.FindRecord(strTableName, strSearchString, ref objParam, ref strFilter, m_appVariables);
                        }
                        else
                            blSuccess = EdbTable.FindRecord(strTableName, strIndex, ref objParam, ref strFilter, m_appVariables);
                        if (blSuccess && EdbJounal.m_hshJournalMap.Contains(strIndex))
                        {
                            GetGenericMessage(strIndex, ref p_genericMessageItem,
                                                ref p_edbMessageOffset, ref p_attachOffsetList, ref objParam, ref EdbJounal.m_hshJournalMap,
                                                enmHashMap.JOURNAL);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return blSuccess;
        }

        /// <summary>
        /// Applies journal view-table properties the way the calendar setter does, matching
        /// m_dtabItems rows on Id alone. It then copies EntryID into the journal's Type whenever
        /// Type is still empty.
        /// </summary>
        private void SetJournalProperties(string p_strMessageIndex, ref EdbJounal p_objEdbJournal)
        {
            try
            {
                DataRow[] rows = null;
                DataRow dr = null;
                DataSet dstDataSet = null;
                ViewTableJournalProperties p_dataRow = null;
                if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (m_dtabItems == null && m_appVariables.m_blPersist)
                    {
                        dstDataSet = m_appVariables.dbManager.getRowFromDB(m_strFolderID, p_strMessageIndex);
                        p_dataRow = this.getJournalTableProperties(dstDataSet);
                    }
                    else if (m_dtabItems != null)
                    {
                        rows = m_dtabItems.Select("Id = '" + p_strMessageIndex + "'");
                        if (rows != null && rows.Length > 0)
                        {
                            dr = rows[0];
                            p_dataRow = this.getJournalTableProperties(dr);
                        }
                    }

                    if (p_objEdbJournal != null)
                    {
                        p_objEdbJournal.SetPropertiesFromViewTable(p_dataRow);
                    }
                    if (string.IsNullOrEmpty(p_objEdbJournal.m_oJournal.Type))
                    {
                        p_objEdbJournal.m_oJournal.Type = p_objEdbJournal.m_oJournal.EntryID;
                    }
                }
            }
            catch (Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
        }

        //Returns Note as object
        public bool GetNote(object[] p_itemArray, out GenericMessageItem p_genericMessageItem, out EdbMessageOffset p_edbMessageOffset, out ArrayList p_attachOffsetList)
        {
            // Fetches a note through the static EdbNote.f_hshNoteMap, with position 5 as the
            // filter override. After retrieval, an empty Subject is taken from position 3, and a
            // CreationTime still at DateTime.MinValue is parsed from position 4. GetGenericMessage
            // sets no view-table properties on notes.
            bool blSuccess = false;
            string strFilter = "IPM.StickyNote";

            string strTableName = "";
            p_genericMessageItem = null;
            p_edbMessageOffset = null;
            p_attachOffsetList = null;
            #region added extra variables for 2013 support
            string strIndex = string.Empty;
            string strSearchString = string.Empty;
            #endregion


            try
            {
                #region code to get 1 as index
                if (p_itemArray[0] != null)
                {
                    strIndex = p_itemArray[0].ToString();
                }
                #endregion

                #region code to get index 3 as filter field
                if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (p_itemArray.Length > 5)
                    {
                        if (p_itemArray[5] != null)
                        {
                            if (!string.IsNullOrEmpty(p_itemArray[5].ToString()))
                            {
                                strFilter = p_itemArray[5].ToString();
                            }
                        }
                    }
                }
                #endregion

                #region code to get index 2 as search field
                if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (p_itemArray[1] != null)
                    {
                        strSearchString = p_itemArray[1].ToString();
                    }
                }
                #endregion

                if (!string.IsNullOrEmpty(strIndex))
                {
                    if (!EdbNote.f_hshNoteMap.Contains(strIndex))
                    {
                        if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                        {
                            if (m_appVariables.m_intPageSize == 32768)
                            {
                                if (m_appVariables.isPublicFolderScan)
                                {
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(strFolderID);
                                }
                                else
                                {
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(strMailboxId);
                                }
                            }
                            else
                            {
                                strTableName = "Msg";
                            }
                        }
                        else
                        {
                            strTableName = "Message_" + strMailboxId;
                        }

                        MsgParam objParam = new MsgParam();
                        EdbNote.f_hshNoteMap[strIndex] = enmMessageRecoveryAs.RECOVER_AS_EDB_MESSAGE_OBJ;

                        if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013 && !string.IsNullOrEmpty(strSearchString))
                        {
                            blSuccess = EdbTable.FindRecord(strTableName, strSearchString, ref objParam, ref strFilter, m_appVariables);
                        }
                        else
                            blSuccess = EdbTable.FindRecord(strTableName, strIndex, ref objParam, ref strFilter, m_appVariables);
                        if (blSuccess && EdbNote.f_hshNoteMap.Contains(strIndex))
                        {
                            GetGenericMessage(strIndex, ref p_genericMessageItem,
                                ref p_edbMessageOffset, ref p_attachOffsetList, ref objParam, ref EdbNote.f_hshNoteMap,
                                enmHashMap.NOTE);
                        }
                        // The fallbacks apply only when the returned item is a NoteItem.
                        if (p_genericMessageItem != null)
                        {
                            NoteItem objNote = p_genericMessageItem as NoteItem;
                            if (objNote != null)
                            {
                                if (string.IsNullOrEmpty(objNote.Subject))
                                {
                                    // Position 3 is used only when the array has more than three
                                    // cells.
                                    if (p_itemArray != null && p_itemArray.Length > 3)
                                    {
                                        objNote.Subject = p_itemArray[3].ToString();
                                    }
                                }
                                if (objNote.CreationTime == DateTime.MinValue)
                                {
                                    // Position 4 must hold text that DateTime.Parse accepts. A
                                    // missing cell or unparsable text throws, and the outer catch
                                    // logs it and returns the success value already set.
                                    objNote.CreationTime = DateTime.Parse(p_itemArray[4].ToString());
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return blSuccess;
        }
        public bool GetNote(DataRow p_dataRow, out GenericMessageItem p_genericMessageItem, out EdbMessageOffset p_edbMessageOffset, out ArrayList p_attachOffsetList)
        {
            // Row-based note fetch. The same subject and creation-time fallbacks read ItemArray
            // positions 3 and 4 of the row.
            bool blSuccess = false;
            string strFilter = "IPM.StickyNote";

            string strTableName = "";
            p_genericMessageItem = null;
            p_edbMessageOffset = null;
            p_attachOffsetList = null;
            #region added extra variables for 2013 support
            string strIndex = string.Empty;
            string strSearchString = string.Empty;
            #endregion


            try
            {
                #region code to get 1 as index
                if (p_dataRow.ItemArray[0] != null)
                {
                    strIndex = p_dataRow.ItemArray[0].ToString();
                }
                #endregion

                #region code to get index 3 as filter field
                if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (p_dataRow != null && p_dataRow.Table.Columns.Contains("Type"))
                    {
                        strFilter = (String)p_dataRow["Type"];
                    }
                    else
                    {
                        if (p_dataRow.ItemArray.Length > 2)
                        {
                            if (p_dataRow.ItemArray[2] != null)
                            {
                                if (!string.IsNullOrEmpty(p_dataRow.ItemArray[2].ToString()))
                                {
                                    strFilter = p_dataRow.ItemArray[2].ToString();
                                }
                            }
                        }

                        #region code to get filter from dataRow
                        try
                        {
                            if (!string.IsNullOrEmpty(strFilter))
                            {
                                if (!strFilter.StartsWith("ipm", StringComparison.OrdinalIgnoreCase))
                                {
                                    foreach (object item in p_dataRow.ItemArray)
                                    {
                                        if (item != null && item.GetType() == typeof(string))
                                        {
                                            string val = item.ToString();
                                            if (val.StartsWith("ipm", StringComparison.OrdinalIgnoreCase))
                                            {
                                                strFilter = val;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch { }
                        #endregion
                    }
                }
                #endregion

                #region code to get index 2 as search field
                if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (p_dataRow.ItemArray[1] != null)
                    {
                        strSearchString = p_dataRow.ItemArray[1].ToString();
                    }
                }
                #endregion

                if (!string.IsNullOrEmpty(strIndex))
                {
                    if (!EdbNote.f_hshNoteMap.Contains(strIndex))
                    {
                        if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                        {
                            if (m_appVariables.m_intPageSize == 32768)
                            {
                                if (m_appVariables.isPublicFolderScan)
                                {
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(strFolderID);
                                }
                                else
                                {
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(strMailboxId);
                                }
                            }
                            else
                            {
                                strTableName = "Msg";
                            }
                        }
                        else
                        {
                            strTableName = "Message_" + strMailboxId;
                        }

                        MsgParam objParam = new MsgParam();
                        EdbNote.f_hshNoteMap[strIndex] = enmMessageRecoveryAs.RECOVER_AS_EDB_MESSAGE_OBJ;

                        if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013 && !string.IsNullOrEmpty(strSearchString))
                        {
                            blSuccess = EdbTable.FindRecord(strTableName, strSearchString, ref objParam, ref strFilter, m_appVariables);
                        }
                        else
                            blSuccess = EdbTable.FindRecord(strTableName, strIndex, ref objParam, ref strFilter, m_appVariables);
                        if (blSuccess && EdbNote.f_hshNoteMap.Contains(strIndex))
                        {
                            GetGenericMessage(strIndex, ref p_genericMessageItem,
                                ref p_edbMessageOffset, ref p_attachOffsetList, ref objParam, ref EdbNote.f_hshNoteMap,
                                enmHashMap.NOTE);
                        }
                        if (p_genericMessageItem != null)
                        {
                            NoteItem objNote = p_genericMessageItem as NoteItem;
                            if (objNote != null)
                            {
                                if (string.IsNullOrEmpty(objNote.Subject))
                                {
                                    // The row's subject cell is used only when ItemArray has more
                                    // than three cells.
                                    if (p_dataRow.ItemArray != null && p_dataRow.ItemArray.Length > 3)
                                    {
                                        objNote.Subject = p_dataRow.ItemArray[3].ToString();
                                    }
                                }
                                if (objNote.CreationTime == DateTime.MinValue)
                                {
                                    objNote.CreationTime = DateTime.Parse(p_dataRow.ItemArray[4].ToString());
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return blSuccess;
        }



        //Returns Task as object
        public bool GetTask(object[] p_itemArray, out GenericMessageItem p_genericMessageItem, out EdbMessageOffset p_edbMessageOffset, out ArrayList p_attachOffsetList)
        {
            // Fetches a task through the static EdbTask.m_hshTaskMap, with position 7 as the
            // filter override. A returned TaskItem whose RecurrenceState is not null is marked
            // recurring and passed to setRecuurence.
            bool blSuccess = false;
            string strFilter = "IPM.Task";

            string strTableName = "";
            p_genericMessageItem = null;
            p_edbMessageOffset = null;
            p_attachOffsetList = null;
            #region added extra variables for 2013 support
            string strIndex = string.Empty;
            string strSearchString = string.Empty;
            #endregion


            try
            {
                #region code to get 1 as index
                if (p_itemArray[0] != null)
                {
                    strIndex = p_itemArray[0].ToString();
                }
                #endregion

                #region code to get index 3 as filter field
                if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    // For example, an eight-cell array whose last cell holds IPM.Task.Custom
                    // searches with that filter; shorter arrays keep IPM.Task.
                    if (p_itemArray.Length > 7)
                    {
                        if (p_itemArray[7] != null)
                        {
                            if (!string.IsNullOrEmpty(p_itemArray[7].ToString()))
                            {
                                strFilter = p_itemArray[7].ToString();
                            }
                        }
                    }
                }
                #endregion

                #region code to get index 2 as search field
                if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (p_itemArray[1] != null)
                    {
                        strSearchString = p_itemArray[1].ToString();
                    }
                }
                #endregion

                if (!string.IsNullOrEmpty(strIndex))
                {
                    if (!EdbTask.m_hshTaskMap.Contains(strIndex))
                    {
                        if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                        {
                            if (m_appVariables.m_intPageSize == 32768)
                            {
                                if (m_appVariables.isPublicFolderScan)
                                {
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(strFolderID);
                                }
                                else
                                {
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(strMailboxId);
                                }
                            }
                            else
                            {
                                strTableName = "Msg";
                            }
                        }
                        else
                        {
                            strTableName = "Message_" + strMailboxId;
                        }

                        MsgParam objParam = new MsgParam();
                        EdbTask.m_hshTaskMap[strIndex] = enmMessageRecoveryAs.RECOVER_AS_EDB_MESSAGE_OBJ;

                        if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013 && !string.IsNullOrEmpty(strSearchString))
                        {
                            blSuccess = EdbTable.FindRecord(strTableName, strSearchString, ref objParam, ref strFilter, m_appVariables);
                        }
                        else
                            blSuccess = EdbTable.FindRecord(strTableName, strIndex, ref objParam, ref strFilter, m_appVariables);
                        if (blSuccess && EdbTask.m_hshTaskMap.Contains(strIndex))
                        {
                            GetGenericMessage(strIndex, ref p_genericMessageItem,
                                                ref p_edbMessageOffset, ref p_attachOffsetList, ref objParam, ref EdbTask.m_hshTaskMap,
                                                enmHashMap.TASK);
                        }

                        SysReader2CommanMethods objSysReader2CommanMethods = new SysReader2CommanMethods();
                        TaskItem obj = p_genericMessageItem as TaskItem;
                        if (obj != null && obj.RecurrenceState != null)
                        {
                            obj.IsRecurring = true;
                            objSysReader2CommanMethods.setRecuurence(obj);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return blSuccess;
        }
        public bool GetTask(DataRow p_dataRow, out GenericMessageItem p_genericMessageItem, out EdbMessageOffset p_edbMessageOffset, out ArrayList p_attachOffsetList)
        {
            // Row-based task fetch. The returned TaskItem is marked recurring only when
            // RecurrenceState is non-empty.
            bool blSuccess = false;
            string strFilter = "IPM.Task";

            string strTableName = "";
            p_genericMessageItem = null;
            p_edbMessageOffset = null;
            p_attachOffsetList = null;
            #region added extra variables for 2013 support
            string strIndex = string.Empty;
            string strSearchString = string.Empty;
            #endregion


            try
            {
                #region code to get 1 as index
                if (p_dataRow.ItemArray[0] != null)
                {
                    strIndex = p_dataRow.ItemArray[0].ToString();
                }
                #endregion

                #region code to get index 3 as filter field
                if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (p_dataRow != null && p_dataRow.Table.Columns.Contains("Type"))
                    {
                        strFilter = (String)p_dataRow["Type"];
                    }
                    else
                    {
                        if (p_dataRow.ItemArray.Length > 2)
                        {
                            if (p_dataRow.ItemArray[2] != null)
                            {
                                if (!string.IsNullOrEmpty(p_dataRow.ItemArray[2].ToString()))
                                {
                                    strFilter = p_dataRow.ItemArray[2].ToString();
                                }
                            }
                        }

                        #region code to get filter from dataRow
                        try
                        {
                            if (!string.IsNullOrEmpty(strFilter))
                            {
                                if (!strFilter.StartsWith("ipm", StringComparison.OrdinalIgnoreCase))
                                {
                                    foreach (object item in p_dataRow.ItemArray)
                                    {
                                        if (item != null && item.GetType() == typeof(string))
                                        {
                                            string val = item.ToString();
                                            if (val.StartsWith("ipm", StringComparison.OrdinalIgnoreCase))
                                            {
                                                strFilter = val;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch { }
                        #endregion
                    }
                }
                #endregion

                #region code to get index 2 as search field
                if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (p_dataRow.ItemArray[1] != null)
                    {
                        strSearchString = p_dataRow.ItemArray[1].ToString();
                    }
                }
                #endregion

                if (!string.IsNullOrEmpty(strIndex))
                {
                    if (!EdbTask.m_hshTaskMap.Contains(strIndex))
                    {
                        if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                        {
                            if (m_appVariables.m_intPageSize == 32768)
                            {
                                if (m_appVariables.isPublicFolderScan)
                                {
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(strFolderID);
                                }
                                else
                                {
                                    strTableName = "Body-" + EdbMailbox.GetFormattedId(strMailboxId);
                                }
                            }
                            else
                            {
                                strTableName = "Msg";
                            }
                        }
                        else
                        {
                            strTableName = "Message_" + strMailboxId;
                        }

                        MsgParam objParam = new MsgParam();
                        EdbTask.m_hshTaskMap[strIndex] = enmMessageRecoveryAs.RECOVER_AS_EDB_MESSAGE_OBJ;

                        if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013 && !string.IsNullOrEmpty(strSearchString))
                        {
                            blSuccess = EdbTable.FindRecord(strTableName, strSearchString, ref objParam, ref strFilter, m_appVariables);
                        }
                        else
                            blSuccess = EdbTable.FindRecord(strTableName, strIndex, ref objParam, ref strFilter, m_appVariables);
                        if (blSuccess && EdbTask.m_hshTaskMap.Contains(strIndex))
                        {
                            GetGenericMessage(strIndex, ref p_genericMessageItem,
                                                ref p_edbMessageOffset, ref p_attachOffsetList, ref objParam, ref EdbTask.m_hshTaskMap,
                                                enmHashMap.TASK);
                        }

                        SysReader2CommanMethods objSysReader2CommanMethods = new SysReader2CommanMethods();
                        TaskItem obj = p_genericMessageItem as TaskItem;
                        if (obj != null)
                        {
                            if (!string.IsNullOrEmpty(obj.RecurrenceState))
                            {
                                obj.IsRecurring = true;
                                objSysReader2CommanMethods.setRecuurence(obj);
                            }
                            objSysReader2CommanMethods = null;
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return blSuccess;
        }


        /// <summary>
        /// Applies task view-table properties. Like the mail setter, it matches m_dtabItems rows on
        /// both FolderID and Id, or reads the persisted row by folder and index when no table is
        /// loaded.
        /// </summary>
        private void SetTaskProperties(string p_strMessageIndex, ref EdbTask p_objEdbTask)
        {
            DataRow[] rows = null;
            DataRow dr = null;
            DataSet dstDataSet = null;
            ViewTableTaskProperties p_dataRow = null;
            try
            {
                if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (m_dtabItems == null && m_appVariables.m_blPersist)
                    {
                        dstDataSet = m_appVariables.dbManager.getRowFromDB(strFolderID, p_strMessageIndex);
                        p_dataRow = this.getTaskTableProperties(dstDataSet);
                    }
                    else if (m_dtabItems != null)
                    {
                        rows = m_dtabItems.Select("FolderID = '" + this.strFolderID + "' and Id = '" + p_strMessageIndex + "'");
                        if (rows != null && rows.Length > 0)
                        {
                            dr = rows[0];
                            p_dataRow = this.getTaskTableProperties(dr);
                        }
                    }

                    if (p_objEdbTask != null)
                    {
                        p_objEdbTask.SetPropertiesFromViewTable(p_dataRow);
                    }
                }
            }
            catch (Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
        }
        #endregion

        #region Methods related to folder

        //Method is called when the row has been populated and must be put in the properties
        internal bool SetFields(ref Dictionary<string, ArrayList> p_dictColVal)
        {
            // Turns the raw column values of a folder record into properties and then registers
            // the folder. Each key's first list element is turned into text, byte arrays as hex
            // without dashes, and unknown keys are ignored. A folder with an ID is placed in the
            // public-folder collection or in its mailbox's folder table and linked to its parent.
            // An empty ID throws an EdbException that is logged and makes the method return false.
            bool blSuccess = false;
            try
            {
                foreach (string strKey in p_dictColVal.Keys)
                {
                    // A stop request leaves the loop at once. Registration below still runs with
                    // the keys processed so far.
                    if (m_appVariables.isStopEventRaised)
                        break;
                    ArrayList alistColVal = p_dictColVal[strKey];

                    try
                    {
                        // Only the first element of each value list is used. An empty list throws,
                        // is logged for that key, and the loop goes on.
                        if (alistColVal != null && alistColVal[0] != null)
                        {
                            string strColVal = null;

                            // The type-name test catches byte[] values. BitConverter gives dashed
                            // hex such as 0A-1B, which the next line turns into 0A1B.
                            if (alistColVal[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                            {
                                strColVal = BitConverter.ToString((byte[])alistColVal[0]);
                                strColVal = strColVal.Replace("-", "");
                            }
                            else
                            {
                                strColVal = alistColVal[0].ToString();
                            }

                            // Several keys are aliases: DisplayName and S3001 set the name,
                            // FolderId and Q6748 the ID, ParentFolderId and Q6749 the parent, and
                            // ContainerClass and S3613 the container class.
                            switch (strKey)
                            {
                                case "L3601":
                                    intFolderType = Convert.ToInt32(strColVal);
                                    break;
                                case "MessageCount":
                                    ContentCount = Convert.ToInt32(strColVal);
                                    break;
                                case "DisplayName":
                                case "S3001":
                                    strFolderName = strColVal;
                                    strFolderName = m_strFolderName.Replace("\0", "");
                                    break;
                                case "FolderId":
                                case "Q6748":
                                    strFolderID = strColVal;
                                    break;
                                case "ParentFolderId":
                                case "Q6749":
                                    strParentNodeId = strColVal;
                                    break;
                                case "ContainerClass":
                                case "S3613":
                                    strContainerClass = strColVal;
                                    strContainerClass = strContainerClass.Replace("\0", "");
                                    break;
                                case "Q6764":
                                    // In public-folder scans the mailbox column is ignored. The
                                    // configured public-folder mailbox ID is used, or a fixed
                                    // sixteen-character constant when none is configured.
                                    if (m_appVariables.isPublicFolderScan)
                                    {
                                        if (!string.IsNullOrEmpty(m_appVariables.m_publicFolderMailboxID))
                                        {
                                            strMailboxId = m_appVariables.m_publicFolderMailboxID;
                                        }
                                        else
                                        {
                                            strMailboxId = "0000000000000000";
                                        }
                                    }
                                    else
                                    {
                                        strMailboxId = strColVal;
                                    }
                                    break;
                            }
                        }
                    }
                    catch (Exception exp)
                    {
                        // Per-key failures are logged at Info level and do not stop the remaining
                        // keys.
                        EdbEngine.ObjectHolder.m_objLogFile.Info(exp.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Info(exp.StackTrace.ToString());
                    }
                }

                #region add the contact folder in mailbox

                if (strFolderID != "")
                {
                    if (m_appVariables.isPublicFolderScan)
                    {
                        // All public folders go into the EDBPublicFolder stored under key 0. A
                        // placeholder already registered under this ID hands its child IDs to this
                        // folder before being replaced.
                        EDBPublicFolder objEdbMailbox = (EDBPublicFolder)m_appVariables.hshEDBPublicFolder[0];
                        if (objEdbMailbox.PublicFolders.ContainsKey(this.strFolderID))
                        {
                            EdbFolder objTempFolder = (EdbFolder)objEdbMailbox.PublicFolders[this.strFolderID];
                            this.alistSubFolderIds.AddRange(objTempFolder.alistSubFolderIds);
                            objEdbMailbox.PublicFolders.Remove(this.strFolderID);
                        }
                        objEdbMailbox.PublicFolders[this.strFolderID] = this;
                        AddChildFolderForPublicFolder(this.strParentNodeId, this.strFolderID);
                    }
                    else if (m_appVariables.hshMailbox.Contains(strMailboxId))
                    {
                        // For mailbox folders, the same placeholder merge happens in the mailbox's
                        // MailBoxFolders. The parent link then uses AddChildFolder, or
                        // AddChildFolder_2013 when the format version is 20.
                        EdbMailbox objEdbMailbox = (EdbMailbox)m_appVariables.hshMailbox[this.strMailboxId];
                        if (objEdbMailbox.MailBoxFolders.ContainsKey(this.strFolderID))
                        {
                            EdbFolder objTempFolder = (EdbFolder)objEdbMailbox.MailBoxFolders[this.strFolderID];
                            this.alistSubFolderIds.AddRange(objTempFolder.alistSubFolderIds);
                            objEdbMailbox.MailBoxFolders.Remove(this.strFolderID);
                        }
                        objEdbMailbox.MailBoxFolders[this.strFolderID] = this;
                        if (m_appVariables.m_formatVersion != 20)
                        {
                            AddChildFolder(this.strMailboxId, this.strParentNodeId, this.strFolderID);
                        }
                        else
                        {
                            AddChildFolder_2013(this.strMailboxId, this.strParentNodeId, this.strFolderID, this.SpecialFolderNumber);
                        }
                    }
                    else
                    {
                        // A folder whose mailbox is not in hshMailbox is only logged and not
                        // registered, and the method still returns true.
                        EdbEngine.ObjectHolder.m_objLogFile.Info("Mailbox ID " + strMailboxId + " not found for folder " + strFolderName);
                    }
                }
                else
                {
                    throw new EdbException(3758096486u, "Could not find ID for Folder : " + strFolderName);
                }
                blSuccess = true;

                #endregion
            }
            catch (EdbException exp)
            {
                // EdbException details are logged at Info level, and blSuccess stays false.
                EdbEngine.ObjectHolder.m_objLogFile.Info(exp.m_uintErrorCode + exp.m_strErrorMsg);
                EdbEngine.ObjectHolder.m_objLogFile.Info(exp.StackTrace.ToString());
            }
            catch (Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return blSuccess;
        }
        internal bool SetFields(ref Dictionary<string, ArrayList> p_dictColVal, string p_mailboxId)
        {
            // Variant of SetFields that also reads SpecialFolderNumber, L3602 and B679b, cleans
            // display names further, and repairs incomplete records before registering them.
            // p_mailboxId fills in the mailbox ID only for EXCHANGE2013 records that lack one.
            // Missing IDs are replaced with generated GUIDs, and unknown mailboxes get a
            // placeholder EdbMailbox, so records the first overload would reject or leave
            // unregistered still end up in a tree.
            bool blSuccess = false;
            try
            {
                foreach (string strKey in p_dictColVal.Keys)
                {
                    if (m_appVariables.isStopEventRaised)
                        break;
                    ArrayList alistColVal = p_dictColVal[strKey];

                    try
                    {
                        if (alistColVal != null && alistColVal[0] != null)
                        {
                            string strColVal = null;

                            if (alistColVal[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                            {
                                strColVal = BitConverter.ToString((byte[])alistColVal[0]);
                                strColVal = strColVal.Replace("-", "");
                            }
                            else
                            {
                                strColVal = alistColVal[0].ToString();
                            }

                            switch (strKey)
                            {
                                case "SpecialFolderNumber":
                                    SpecialFolderNumber = strColVal;
                                    break;
                                case "L3601":
                                    intFolderType = Convert.ToInt32(strColVal);
                                    break;
                                case "DisplayName":
                                case "S3001":
                                    strFolderName = strColVal;
                                    strFolderName = m_strFolderName.Replace("\0", "");
                                    // Display names lose NUL, newline, carriage-return and
                                    // vertical-tab characters, and both kinds of slash become
                                    // underscores, so Inbox/Old becomes Inbox_Old. Each step works
                                    // on the field as updated by the previous one.
                                    strFolderName = m_strFolderName.Replace("\n", "");
                                    strFolderName = m_strFolderName.Replace("\r", "");
                                    strFolderName = m_strFolderName.Replace(((char)11).ToString(), "");
                                    strFolderName = m_strFolderName.Replace("\\", "_");
                                    strFolderName = m_strFolderName.Replace("/", "_");
                                    break;
                                case "FolderId":
                                case "Q6748":
                                    strFolderID = strColVal;
                                    break;
                                case "B679b":
                                    // The text true, in any letter case, clears IsSystemFolder;
                                    // any other value sets it.
                                    if (strColVal.ToLower() == "true")
                                    {
                                        IsSystemFolder = false;
                                    }
                                    else
                                    {
                                        IsSystemFolder = true;
                                    }
                                    break;
                                case "L3602":
                                case "MessageCount":
                                    // L3602 is an alias for MessageCount in this overload; both go
                                    // through Convert.ToInt32.
                                    ContentCount = Convert.ToInt32(strColVal);
                                    break;
                                case "ParentFolderId":
                                case "Q6749":
                                    strParentNodeId = strColVal;
                                    break;
                                case "ContainerClass":
                                case "S3613":
                                    strContainerClass = strColVal;
                                    strContainerClass = strContainerClass.Replace("\0", "");
                                    break;
                                case "Q6764":
                                    if (m_appVariables.isPublicFolderScan)
                                    {
                                        if (!string.IsNullOrEmpty(m_appVariables.m_publicFolderMailboxID))
                                        {
                                            strMailboxId = m_appVariables.m_publicFolderMailboxID;
                                        }
                                        else
                                        {
                                            strMailboxId = "0000000000000000";
                                        }
                                    }
                                    else
                                    {
                                        strMailboxId = strColVal;
                                    }
                                    break;
                            }
                        }
                    }
                    catch (Exception exp)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Info(exp.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Info(exp.StackTrace.ToString());
                    }
                }

                // A record without a folder ID gets the following, so it can still be linked: a
                // random GUID string as its ID, a name of the form Folder - <guid> if it has none,
                // the fixed root ID as its mailbox in public scans when no mailbox is known, and
                // its mailbox as parent when no parent is known.
                if (string.IsNullOrEmpty(strFolderID))
                {
                    strFolderID = Guid.NewGuid().ToString();
                    if (string.IsNullOrEmpty(strFolderName))
                    {
                        strFolderName = "Folder - " + strFolderID;
                    }
                    if (m_appVariables.isPublicFolderScan && string.IsNullOrEmpty(strMailboxId))
                    {
                        strMailboxId = "0100000000000006";
                    }
                    if (string.IsNullOrEmpty(strParentNodeId))
                    {
                        strParentNodeId = strMailboxId;
                    }
                }

                // Outside public scans, an unknown mailbox ID gets a new EdbMailbox named <id> -
                // Mailbox, so the folder is registered under it below rather than only logged.
                if (strMailboxId != null && !m_appVariables.hshMailbox.ContainsKey(strMailboxId) && !m_appVariables.isPublicFolderScan)
                {
                    EdbMailbox obj = new EdbMailbox(m_appVariables);
                    obj.strMailBoxId = strMailboxId;
                    obj.strMailBoxName = strMailboxId + " - Mailbox";
                    m_appVariables.hshMailbox.Add(strMailboxId, obj);
                }

                // For EXCHANGE2013 the caller's mailbox ID fills in a missing one. This happens
                // after the placeholder-mailbox step, so a mailbox ID taken from p_mailboxId gets
                // no placeholder here.
                if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (string.IsNullOrEmpty(strMailboxId))
                    {
                        strMailboxId = p_mailboxId;
                    }
                }
                // belongToTID3 is true when the parent ID consists only of 0 characters; see
                // CheckIfParentIdIsZero.
                bool belongToTID3 = CheckIfParentIdIsZero(this.strParentNodeId);
                // For versions other than 20: a folder whose ID equals its mailbox ID and whose
                // parent is all zeros is renamed Orphan, given a new GUID as its ID, and given the
                // mailbox as parent. m_dictOrphanFolders maps its old ID to the new one.
                if (strMailboxId.Equals(strFolderID) && m_appVariables.m_formatVersion != 20 & belongToTID3)//We should have Top of Information store set as the parent of it self for case when we are dealing with non zero mailbox IDs
                {
                    Guid orphanGUID = Guid.NewGuid();
                    m_appVariables.m_dictOrphanFolders.Add(this.strFolderID, orphanGUID.ToString());
                    strFolderID = orphanGUID.ToString();
                    strParentNodeId = strMailboxId;
                    strFolderName = "Orphan";
                }
                // For version 20, every folder with an all-zero parent is placed under the
                // mailbox. It gets a new GUID only when its ID equals the mailbox ID, and it is
                // named Orphan only if it has no name. m_dictOrphanFolders maps its ID to the
                // mailbox ID, and AddChildFolder_2013 checks that map to add it to the mailbox's
                // top list. Dictionary.Add throws on a repeated ID, which the outer catch turns
                // into a false result before registration.
                if (m_appVariables.m_formatVersion == 20 & belongToTID3)
                {
                    if (strMailboxId.Equals(strFolderID))
                    {
                        Guid orphanGUID = Guid.NewGuid();
                        strFolderID = orphanGUID.ToString();
                    }
                    strParentNodeId = strMailboxId;
                    if (string.IsNullOrEmpty(strFolderName))
                    {
                        strFolderName = "Orphan";
                    }
                    m_appVariables.m_dictOrphanFolders.Add(this.strFolderID, this.strParentNodeId);
                }

                #region add the  folder in mailbox

                if (strFolderID != "")
                {

                    if (m_appVariables.isPublicFolderScan)
                    {
                        EDBPublicFolder objEdbMailbox = (EDBPublicFolder)m_appVariables.hshEDBPublicFolder[0];
                        if (this.strFolderID != null)
                        {
                            // The public root entry is created once, with the fixed ID as both
                            // folder ID and mailbox ID, so public folders whose parent is that ID
                            // find a registered parent.
                            if (!objEdbMailbox.PublicFolders.ContainsKey("0100000000000006"))
                            {
                                EdbFolder objFolder = new EdbFolder(false, m_appVariables);
                                objFolder.strFolderName = "Public Root";
                                objFolder.strFolderID = "0100000000000006";
                                objFolder.strMailboxId = "0100000000000006";
                                objEdbMailbox.PublicFolders["0100000000000006"] = objFolder;
                            }
                            if (objEdbMailbox.PublicFolders.ContainsKey(this.strFolderID))
                            {
                                EdbFolder objTempFolder = (EdbFolder)objEdbMailbox.PublicFolders[this.strFolderID];
                                this.alistSubFolderIds.AddRange(objTempFolder.alistSubFolderIds);
                                objEdbMailbox.PublicFolders.Remove(this.strFolderID);
                            }
                            objEdbMailbox.PublicFolders[this.strFolderID] = this;
                            AddChildFolderForPublicFolder(this.strParentNodeId, this.strFolderID);
                        }
                    }
                    else if (m_appVariables.hshMailbox.Contains(strMailboxId))
                    {
                        EdbMailbox objEdbMailbox = (EdbMailbox)m_appVariables.hshMailbox[this.strMailboxId];
                        if (objEdbMailbox.MailBoxFolders.ContainsKey(this.strFolderID))
                        {
                            EdbFolder objTempFolder = (EdbFolder)objEdbMailbox.MailBoxFolders[this.strFolderID];
                            this.alistSubFolderIds.AddRange(objTempFolder.alistSubFolderIds);
                            objEdbMailbox.MailBoxFolders.Remove(this.strFolderID);
                        }
                        // An empty parent falls back to the mailbox ID, which makes the folder a
                        // top-level child in the tree builders.
                        if (string.IsNullOrEmpty(strParentNodeId))
                        {
                            strParentNodeId = strMailboxId;
                        }
                        if (objEdbMailbox.MailBoxFolders.ContainsKey(strParentNodeId))
                        {
                            EdbFolder filteredFolder = (EdbFolder)objEdbMailbox.MailBoxFolders[strParentNodeId];
                        }
                        objEdbMailbox.MailBoxFolders[this.strFolderID] = this;
                        // A folder without a name is stored in MailBoxFolders but not linked to
                        // any parent, so it can be reached only by its ID.
                        if (!string.IsNullOrEmpty(strFolderName))
                        {
                            if (m_appVariables.m_formatVersion != 20)
                            {
                                AddChildFolder(this.strMailboxId, this.strParentNodeId, this.strFolderID);
                            }
                            else
                            {
                                AddChildFolder_2013(this.strMailboxId, this.strParentNodeId, this.strFolderID, this.SpecialFolderNumber);
                            }
                        }
                    }
                    else
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Info("Mailbox ID " + strMailboxId + " not found for folder " + strFolderName);
                    }
                }
                else
                {
                    throw new EdbException(3758096486u, "Could not find ID for Folder : " + strFolderName);
                }
                blSuccess = true;

                #endregion
            }
            catch (EdbException exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Info(exp.m_uintErrorCode + exp.m_strErrorMsg);
                EdbEngine.ObjectHolder.m_objLogFile.Info(exp.StackTrace.ToString());
            }
            catch (Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return blSuccess;
        }
        /// <summary>
        /// Returns true when every character is 0; for example, 000 gives true and 0010 gives
        /// false. An empty string also gives true because the loop never runs, and a null argument
        /// throws.
        /// </summary>
        bool CheckIfParentIdIsZero(string strParentNodeId)
        {
            bool isZero = true;
            foreach (var item in strParentNodeId)
            {
                if (item != '0')
                {
                    isZero = false;
                    break;
                }
            }
            return isZero;
        }
        //Populates view table
        internal void getViewTable()
        {
            // Loads this folder's item rows while keeping only one folder's rows in memory.
            // m_appVariables.viewTableFolderID records the folder loaded last. When it names
            // another folder, that folder's m_dtabItems is cleared and dropped before this one is
            // loaded and recorded. The same folder is simply reloaded, and the first call loads
            // and records without dropping anything.
            try
            {
                EdbFolder objEdbFolder = null;
                // The comparison is by folder ID alone, so folders in different mailboxes with the
                // same ID count as the same folder here.
                if (m_appVariables.viewTableFolderID != null && m_appVariables.viewTableFolderID.m_strFolderID != this.strFolderID)
                {
                    if (m_appVariables.isPublicFolderScan)
                    {
                        // For public scans, only the first entry of hshEDBPublicFolder is
                        // examined, because the loop breaks after one pass.
                        foreach (DictionaryEntry mailbox in m_appVariables.hshEDBPublicFolder)
                        {
                            objEdbFolder = (EdbFolder)((EDBPublicFolder)mailbox.Value).PublicFolders[m_appVariables.viewTableFolderID.m_strFolderID];
                            break;
                        }
                    }
                    else
                    {
                        // The previous folder is found through its stored mailbox ID. A mailbox no
                        // longer registered makes this line throw, and the catch then skips
                        // loading this folder.
                        objEdbFolder = (EdbFolder)((EdbMailbox)m_appVariables.hshMailbox[m_appVariables.viewTableFolderID.m_objMailboxId.m_strMailboxID]).MailBoxFolders[m_appVariables.viewTableFolderID.m_strFolderID];
                    }
                    if (objEdbFolder != null && objEdbFolder.m_dtabItems != null)
                    {
                        // Clear empties the rows before the reference is dropped, so any other
                        // holder of the same DataTable also sees it empty.
                        objEdbFolder.m_dtabItems.Clear();
                        objEdbFolder.m_dtabItems = null;
                    }
                    GetFolderItems();
                    // The new FolderID is built from an empty first argument, this folder's
                    // mailbox ID and its folder ID.
                    m_appVariables.viewTableFolderID = new FolderID("", this.strMailboxId, this.strFolderID);

                }
                else if (m_appVariables.viewTableFolderID == null)
                {
                    GetFolderItems();
                    m_appVariables.viewTableFolderID = new FolderID("", this.strMailboxId, this.strFolderID);
                }
                else
                {
                    GetFolderItems();
                }
            }

            catch (Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
        }
        //Populates view table
        public System.Data.DataTable GetFolderItems()
        {

            // Reads the folder's view table through the engine's table reader and returns the
            // resulting rows, or null. For versions other than 20, the table is per folder, and
            // the result is kept in m_dtabItems when it has rows. For version 20, the Message_ and
            // ExtendedPropertyNameMapping_ tables of the whole mailbox are read once and their
            // rows live on the EdbMailbox; other callers wait while m_isViewTablePopulation is
            // set. The folder's entries in FolderIdToMailboxMap and hshFidDatatableMap are removed
            // once the read is done.
            DataTable dtItems = null;
            string strFolderTableName = "";
            EdbTable objEdbTable = null;
            ArrayList alTableNames = new ArrayList();
            // This event is never signalled, so WaitOne with a timeout acts as a 500 ms pause
            // between checks of the population flag.
            ManualResetEvent evTempMREvent = new ManualResetEvent(false);
            EdbMailbox objPopulatingMailbox = null;

            try
            {
                if (m_appVariables.m_formatVersion != 20)
                {
                    // Records which mailbox this folder belongs to while its table is read. The
                    // entry is removed again at the end of the try block.
                    m_appVariables.FolderIdToMailboxMap[this.strFolderID] = this.m_strMailboxId;
                }
                if (m_appVariables.m_formatVersion != 20)
                {
                    if (m_appVariables.m_intPageSize == 32768)
                    {
                        if (m_appVariables.isPublicFolderScan)
                        {
                            // With page size 32768, the header table is MsgHeader- plus the
                            // formatted ID: the folder ID in public scans, the mailbox ID
                            // otherwise. Other page sizes derive a per-folder name from the folder
                            // ID through GetFolderTableName.
                            strFolderTableName = "MsgHeader-" + EdbMailbox.GetFormattedId(strFolderID);
                        }
                        else
                        {
                            strFolderTableName = "MsgHeader-" + EdbMailbox.GetFormattedId(strMailboxId);
                        }
                    }
                    else
                    {
                        strFolderTableName = GetFolderTableName();
                    }

                    // A derived name of 1-A returns at once with null. On this path the removals
                    // at the end of the try block do not run.
                    if ("1-A" == strFolderTableName)
                    {
                        return dtItems;
                    }
                    alTableNames.Add(strFolderTableName);
                }
                else
                {
                    if (!string.IsNullOrEmpty(m_strMailboxId))
                    {
                        EdbMailbox objExEdbMailbox = m_appVariables.hshMailbox[m_strMailboxId] as EdbMailbox;
                        if (objExEdbMailbox != null)
                        {
                            if (objExEdbMailbox.m_isViewTablePopulation)
                            {
                                // Another caller is filling this mailbox's shared table, so this
                                // call polls every 500 ms until that caller clears the flag.
                                while (objExEdbMailbox.m_isViewTablePopulation)
                                {
                                    evTempMREvent.WaitOne(500, false);
                                }
                            }
                            if (objExEdbMailbox.m_dtabItems == null)
                            {
                                #region Logic to read message table and create space for newly populated attachments and property bag
                                // Claims the population so concurrent callers wait.
                                // objPopulatingMailbox lets the finally block release the flag
                                // even when reading throws.
                                objExEdbMailbox.m_isViewTablePopulation = true;
                                objPopulatingMailbox = objExEdbMailbox;
                                alTableNames.Add("Message_" + m_strMailboxId);
                                alTableNames.Add("ExtendedPropertyNameMapping_" + m_strMailboxId);
                                #endregion
                            }
                            else
                            {
                                if (!objExEdbMailbox.m_isViewTablePopulation)
                                {
                                    // Reuses the rows the mailbox already holds. No table names
                                    // are queued, so the read loop below does nothing.
                                    dtItems = objExEdbMailbox.m_dtabItems;
                                }
                            }
                        }
                    }
                }
                if (alTableNames != null)
                {
                    foreach (string tablename in alTableNames)
                    {
                        if (m_appVariables.m_hshTabNameMap.ContainsKey(tablename))
                        {
                            // Table names map to a root page number, which keys the EdbTable
                            // objects. A name missing from either map is skipped without an error.
                            int uRootPage = (int)m_appVariables.m_hshTabNameMap[tablename];
                            if (m_appVariables.m_hshEDBTable.ContainsKey(uRootPage))
                            {
                                objEdbTable = (EdbTable)m_appVariables.m_hshEDBTable[uRootPage];
                                #region Inserting parent folder inside to avoid loops
                                // For EXCHANGE2013, the message table is given this folder's
                                // mailbox ID for the duration of the read, and the field is reset
                                // to null right after.
                                if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013 && !objEdbTable.m_strTableName.StartsWith("ExtendedPropertyNameMapping_"))
                                {
                                    objEdbTable.strMailboxIdFor2013 = this.m_strMailboxId;
                                }
                                #endregion
                                // Advanced scans read the table through
                                // ObjectHolder.ReadTableLeafPages by table name; otherwise the
                                // table object's own ReadTable(true) is used.
                                if (m_appVariables.m_bIsAdvanceScan)
                                {
                                    EdbEngine.ObjectHolder.ReadTableLeafPages(objEdbTable.m_strTableName, m_appVariables);

                                }
                                else
                                {
                                    objEdbTable.ReadTable(true);
                                }

                                objEdbTable.strMailboxIdFor2013 = null;
                                // Version 20 takes the mailbox's table unless the reader left a
                                // per-folder table in hshFidDatatableMap, which is preferred when
                                // present.
                                if (m_appVariables.m_formatVersion == 20 && !m_appVariables.hshFidDatatableMap.ContainsKey(strFolderID))
                                {
                                    dtItems = ((EdbMailbox)m_appVariables.hshMailbox[m_strMailboxId]).m_dtabItems;
                                }
                                else if (m_appVariables.hshFidDatatableMap.ContainsKey(strFolderID))
                                {
                                    dtItems = (DataTable)m_appVariables.hshFidDatatableMap[this.strFolderID];
                                }
                            }
                        }
                    }
                }
                else
                {
                    throw new EdbException(3758096489u, "Could not find view table : " + strFolderTableName + "for table name " + strFolderName);
                }
                // The mailbox's population flag is cleared whenever any mailbox is registered,
                // with the mailbox looked up by this folder's m_strMailboxId.
                if (m_appVariables.hshMailbox != null && m_appVariables.hshMailbox.Count > 0)
                {
                    ((EdbMailbox)m_appVariables.hshMailbox[m_strMailboxId]).m_isViewTablePopulation = false;
                }
                // Both entries are removed once the rows have been taken, so the next load of this
                // folder gets fresh entries from the reader.
                this.m_appVariables.FolderIdToMailboxMap.Remove(this.strFolderID);
                this.m_appVariables.hshFidDatatableMap.Remove(this.strFolderID);
            }
            catch (EdbException exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Info(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Info(exp.StackTrace.ToString());
            }
            catch (Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            finally
            {
                if (objPopulatingMailbox != null)
                {
                    objPopulatingMailbox.m_isViewTablePopulation = false;
                }
                if (m_appVariables.m_formatVersion != 20)
                {
                    // Only a non-empty result replaces m_dtabItems, so a read that yields no rows
                    // keeps any rows loaded earlier. For version 20, the rows are not stored on
                    // the folder.
                    if (dtItems != null && dtItems.Rows.Count > 0)
                    {
                        this.m_dtabItems = dtItems;
                    }
                }
            }
            return dtItems;
        }
        /// <summary>
        /// Hands a folder's record table to the database manager for insertion in a transaction,
        /// but only while an advanced scan is running and persistence is enabled. Otherwise it does
        /// nothing.
        /// </summary>
        private void SubmitDTToDatabase(string strFolderID, DataTable f_dtabFolderRecords)
        {
            try
            {
                if (m_appVariables.m_bIsAdvanceScanInProgress && m_appVariables.m_blPersist)
                {
                    m_appVariables.dbManager.InsertToFolderTableInTransaction(f_dtabFolderRecords, strFolderID);
                }
            }
            catch (Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
        }
        /// <summary>
        /// Builds one INSERT statement for table Tab&lt;folderId&gt; from a row, with values in the
        /// order of f_fieldInfo. String columns have NUL characters removed and single quotes
        /// doubled, and are wrapped in quotes; other columns are written as their text. For
        /// example, Subject (String) = O'Neil and Size (Int32) = 12 give insert into TabX values
        /// ('O''Neil',12).
        /// </summary>
        private string getInsertQuery(string strFolderID, DTField[] f_fieldInfo, DataRow row)
        {
            StringBuilder SBquery = new StringBuilder();
            try
            {
                string p_strVal = string.Empty;
                SBquery.Append("insert into Tab" + strFolderID + " values (");
                for (int i = 0; i < f_fieldInfo.Length; i++)
                {
                    if (f_fieldInfo[i].ColType.ToString().ToUpper() == "STRING")
                    {

                        p_strVal = row[f_fieldInfo[i].ColName].ToString();
                        p_strVal = p_strVal.Replace("\0", "");
                        p_strVal = p_strVal.Replace("'", "''");
                        SBquery.Append("'" + p_strVal + "',");
                    }
                    else
                    {
                        SBquery.Append(row[f_fieldInfo[i].ColName]?.ToString() + ",");
                    }
                }
                // The Replace is limited to the last character, so only the final comma becomes
                // the closing parenthesis. With no fields, the last character is ( and stays
                // unchanged.
                SBquery.Replace(',', ')', SBquery.Length - 1, 1);
            }
            catch (Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return SBquery.ToString();
        }

        /// <summary>
        /// Builds the matching CREATE TABLE statement. Each column name has spaces replaced by
        /// underscores and 1 appended, and is typed Text for strings and int for every other type.
        /// For example, Start Time (String) and Size (Int32) give create table TabX (Start_Time1
        /// Text,Size1 int); these are the names the IDataReader conversions read.
        /// </summary>
        private string getCreateTableQuery(string strFolderID, DTField[] f_fieldInfo)
        {
            StringBuilder SBquery = new StringBuilder();
            try
            {
                SBquery.Append("create table Tab" + strFolderID + " (");
                for (int i = 0; i < f_fieldInfo.Length; i++)
                {
                    if (f_fieldInfo[i].ColType.ToString().ToUpper() == "STRING")
                    {
                        SBquery.Append(f_fieldInfo[i].ColName.Replace(" ", "_") + "1 Text,");
                    }
                    else
                    {
                        SBquery.Append(f_fieldInfo[i].ColName.Replace(" ", "_") + "1 int,");
                    }
                }
                SBquery.Replace(',', ')', SBquery.Length - 1, 1);
            }
            catch (Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return SBquery.ToString();
        }
        /// <summary>
        /// Lists each column's name and its .NET type name, such as String or Int32. The query
        /// builders compare that name with STRING after upper-casing it. A null table throws, is
        /// logged, and gives null.
        /// </summary>
        private DTField[] getDTField(DataTable f_dtabFolderRecords)
        {
            DTField[] fieldArray = null;
            try
            {
                fieldArray = new DTField[f_dtabFolderRecords.Columns.Count];
                for (int i = 0; i < f_dtabFolderRecords.Columns.Count; i++)
                {
                    fieldArray[i] = new DTField(f_dtabFolderRecords.Columns[i].ColumnName, f_dtabFolderRecords.Columns[i].DataType.Name.ToString());
                }
            }
            catch (Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return fieldArray;
        }
        /// <summary>
        /// Passes an item count on to PopulateItemCount subscribers; with no subscribers the count
        /// is dropped.
        /// </summary>
        private void f_objViewTable_PopulateItems(int count)
        {
            if (PopulateItemCount != null)
            {
                PopulateItemCount(count);
            }
        }

        #endregion

        #region Methods getting the directory names from FR codes
        //Returns storage name from folder Id in string format.
        private string GetFolderTableName()
        {
            // Derives a per-folder table name from a 16-character hex folder ID. The first two
            // characters become a lower-case hex number, the last twelve become an upper-case hex
            // number, both without leading zeros, joined by a dash; characters 2 and 3 are not
            // used. For example, 0A00000000001F2B gives a-1F2B. Any other length throws an
            // EdbException that is logged, non-hex text is logged the same way, and both cases
            // return an empty string.
            string strHexFolderName = "";
            string strTableName = "";
            try
            {
                if (strFolderID.Length == 16)
                {
                    string strTemp = strFolderID.Substring(0, 2);
                    EdbEngine.ObjectHolder.m_objLogFile.Info("Name " + strFolderID);
                    UInt64 val = UInt64.Parse(strFolderID.Substring(4, strFolderID.Length - 4), System.Globalization.NumberStyles.AllowHexSpecifier);
                    EdbEngine.ObjectHolder.m_objLogFile.Info("stage 1");
                    // ToString("X") drops leading zeros, so 000000001F2B becomes 1F2B.
                    strHexFolderName = val.ToString("X");
                    val = UInt64.Parse(strTemp, System.Globalization.NumberStyles.AllowHexSpecifier);
                    EdbEngine.ObjectHolder.m_objLogFile.Info("stage 2");
                    strTableName = val.ToString("X").ToLower() + "-" + strHexFolderName;
                    EdbEngine.ObjectHolder.m_objLogFile.Info("Final " + strTableName);
                }
                else
                {
                    throw new EdbException(3758096488u, "Folder ID string length size not 16.");
                }
            }
            catch (EdbException exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Info(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Info(exp.StackTrace.ToString());
            }
            catch (Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return strTableName;
        }
        #endregion
        #region Methods to build the folder tree
        //Creates tree of FolderList for a particular mailbox
        private bool AddChildFolder(string p_strParentFolderId, string p_strChildFolderId)
        {
            // Tree builder that works on hshAllFolderList rather than on a mailbox's
            // MailBoxFolders. When the parent ID names a mailbox, the child is added to that
            // mailbox's top list only if the child's name is Top of Information Store. A known
            // parent folder gets the child once, and an unknown parent gets a Dummy<parentId>
            // placeholder holding the child. An empty parent ID throws, is logged, and gives
            // false.
            bool blSuccess = false;
            EdbFolder objFolder = null;
            try
            {
                if (p_strParentFolderId == "")
                {
                    throw new EdbException(3758096487u, "Parent folder Id could not be found");
                }
                if (m_appVariables.hshMailbox.ContainsKey(p_strParentFolderId))
                {
                    EdbMailbox objEdbMailbox = (EdbMailbox)m_appVariables.hshMailbox[p_strParentFolderId];
                    if (((EdbFolder)hshAllFolderList[p_strChildFolderId]).m_strFolderName == "Top of Information Store" && !objEdbMailbox.alistSubFolderIds.Contains(p_strChildFolderId))
                    {
                        objEdbMailbox.alistSubFolderIds.Add(p_strChildFolderId);
                    }
                }
                else if (hshAllFolderList.ContainsKey(p_strParentFolderId))
                {
                    objFolder = (EdbFolder)hshAllFolderList[p_strParentFolderId];
                    if (!objFolder.alistSubFolderIds.Contains(p_strChildFolderId))
                    {
                        objFolder.alistSubFolderIds.Add(p_strChildFolderId);
                    }
                }
                else
                {
                    objFolder = new EdbFolder(true, m_appVariables);
                    objFolder.m_strFolderName = "Dummy" + p_strParentFolderId;

                    objFolder.alistSubFolderIds.Add(p_strChildFolderId);
                    hshAllFolderList[p_strParentFolderId] = objFolder;
                }
                blSuccess = true;
            }
            catch (EdbException exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Info(exp.m_uintErrorCode + exp.m_strErrorMsg);
                EdbEngine.ObjectHolder.m_objLogFile.Info(exp.StackTrace.ToString());
            }
            catch (Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Info(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Info(exp.StackTrace);
            }
            return blSuccess;
        }


        //Creates tree of FolderList for a particular mailbox
        private bool AddChildFolderForPublicFolder(string p_strParentFolderId, string p_strChildFolderId)
        {
            // Links a public folder to its parent inside the EDBPublicFolder stored under key 0.
            // Two fixed child IDs go to the public-folder root's own list. Otherwise the parent
            // folder gets the child once, or a Dummy<parentId> placeholder is created to hold it
            // until SetFields registers the real parent and takes over its list. The method
            // returns false at once when a stop was requested.
            bool blSuccess = false;
            EdbFolder objFolder = null;
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return blSuccess;
                if (p_strParentFolderId == "")
                {
                    throw new EdbException(3758096487u, "Parent folder Id could not be found");
                }
                EDBPublicFolder objEdbMailbox = (EDBPublicFolder)m_appVariables.hshEDBPublicFolder[0];
                if (p_strChildFolderId == "0100000000000006" || p_strChildFolderId == "0100000000000009")
                {
                    objEdbMailbox.alistSubFolderIds.Add(p_strChildFolderId);
                }
                else if (objEdbMailbox.PublicFolders.ContainsKey(p_strParentFolderId))
                {
                    objFolder = (EdbFolder)objEdbMailbox.PublicFolders[p_strParentFolderId];
                    if (!objFolder.alistSubFolderIds.Contains(p_strChildFolderId))
                    {
                        objFolder.alistSubFolderIds.Add(p_strChildFolderId);
                    }
                }
                else
                {
                    objFolder = new EdbFolder(true, m_appVariables);
                    objFolder.m_strFolderName = "Dummy" + p_strParentFolderId;

                    objFolder.alistSubFolderIds.Add(p_strChildFolderId);
                    objEdbMailbox.PublicFolders[p_strParentFolderId] = objFolder;
                }
                blSuccess = true;
            }
            catch (EdbException exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.m_uintErrorCode + exp.m_strErrorMsg);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            catch (Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Info(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Info(exp.StackTrace);
            }
            return blSuccess;
        }

        //Creates tree of FolderList for a particular mailbox
        private bool AddChildFolder(string p_strMailboxId, string p_strParentFolderId, string p_strChildFolderId)
        {
            // Links a mailbox folder to its parent in that mailbox's MailBoxFolders, or to the
            // mailbox's own top list. Any child whose parent ID equals the mailbox ID is first
            // marked as a system folder. With m_SkipSystemFolder set, such children are not linked
            // at all. Children of a folder that sits directly under the mailbox, or has no parent
            // ID, are promoted to the top list while that folder is dropped from MailBoxFolders.
            // Without the setting, children are linked as their parent IDs say.
            bool blSuccess = false;
            EdbFolder objFolder = null;
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return blSuccess;
                if (p_strParentFolderId == "")
                {
                    throw new EdbException(3758096487u, "Parent folder Id could not be found");
                }
                // A mailbox ID not found in hshMailbox links nothing, yet the method still returns
                // true.
                if (m_appVariables.hshMailbox.ContainsKey(p_strMailboxId))
                {
                    EdbMailbox objEdbMailbox = null;
                    EdbFolder objChildFolder = null;
                    objEdbMailbox = (EdbMailbox)m_appVariables.hshMailbox[p_strMailboxId];
                    // SetFields registers the child in MailBoxFolders before calling this method.
                    // A child missing from the table gives null, the next line throws, and the
                    // exception is logged.
                    objChildFolder = (EdbFolder)objEdbMailbox.MailBoxFolders[p_strChildFolderId];
                    EdbEngine.ObjectHolder.m_objLogFile.Info("Folder name " + objChildFolder.m_strFolderName);
                    #region Exchange 2007
                    if (objEdbMailbox.strMailBoxId.Equals(p_strParentFolderId))
                    {
                        if (!objChildFolder.IsSystemFolder)
                        {
                            objChildFolder.IsSystemFolder = true;
                        }
                    }
                    #endregion
                    if (m_appVariables.m_SkipSystemFolder)
                    {
                        if (!objEdbMailbox.strMailBoxId.Equals(p_strParentFolderId))
                        {
                            if (objEdbMailbox.MailBoxFolders.ContainsKey(p_strParentFolderId))
                            {
                                objFolder = (EdbFolder)objEdbMailbox.MailBoxFolders[p_strParentFolderId];
                                // Example with skipping on: mailbox M, folder T with parent M, and
                                // child C with parent T. C is added to M's top list and T is
                                // removed from MailBoxFolders, so T's level disappears from the
                                // tree.
                                if (objFolder.strParentNodeId == null || (objFolder.strParentNodeId != null && objFolder.strParentNodeId.Equals(objEdbMailbox.strMailBoxId)))
                                {
                                    objEdbMailbox.alistSubFolderIds.Add(p_strChildFolderId);
                                    objEdbMailbox.MailBoxFolders.Remove(p_strParentFolderId);
                                }
                                else
                                {
                                    if (!objFolder.alistSubFolderIds.Contains(p_strChildFolderId))
                                    {
                                        objFolder.alistSubFolderIds.Add(p_strChildFolderId);
                                    }
                                }

                            }
                            else
                            {
                                // Unknown parent with skipping on: a placeholder with no parent ID
                                // is stored and the call repeats. The repeat finds the
                                // placeholder, whose null parent ID sends the child to the top
                                // list and removes the placeholder again.
                                objFolder = new EdbFolder(true, m_appVariables);
                                objFolder.m_strFolderName = "Dummy" + p_strParentFolderId;

                                objFolder.alistSubFolderIds.Add(p_strChildFolderId);
                                objEdbMailbox.MailBoxFolders[p_strParentFolderId] = objFolder;
                                AddChildFolder(p_strMailboxId, p_strParentFolderId, p_strChildFolderId);
                            }
                        }
                    }
                    else
                    {
                        //Search on Mailbox for mailbox requirements
                        if (objEdbMailbox.strMailBoxId.Equals(p_strParentFolderId))
                        {
                            // Without skipping, a child directly under the mailbox goes to the
                            // mailbox's top list once.
                            if (!objEdbMailbox.alistSubFolderIds.Contains(p_strChildFolderId))
                            {
                                objEdbMailbox.alistSubFolderIds.Add(p_strChildFolderId);
                            }

                        }
                        else
                            if (objEdbMailbox.MailBoxFolders.ContainsKey(p_strParentFolderId))
                        {
                            objFolder = (EdbFolder)objEdbMailbox.MailBoxFolders[p_strParentFolderId];
                            if (!objFolder.alistSubFolderIds.Contains(p_strChildFolderId))
                            {
                                objFolder.alistSubFolderIds.Add(p_strChildFolderId);
                            }
                        }
                        else
                        {
                            // Without skipping, the placeholder stays in MailBoxFolders under the
                            // parent ID until SetFields replaces it with the real folder.
                            objFolder = new EdbFolder(true, m_appVariables);
                            objFolder.m_strFolderName = "Dummy" + p_strParentFolderId;

                            objFolder.alistSubFolderIds.Add(p_strChildFolderId);
                            objEdbMailbox.MailBoxFolders[p_strParentFolderId] = objFolder;
                        }
                    }

                }
                blSuccess = true;
            }
            catch (EdbException exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.m_uintErrorCode + exp.m_strErrorMsg);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            catch (Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Info(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Info(exp.StackTrace);
            }
            return blSuccess;
        }

        private bool AddChildFolder_2013(string p_strMailboxId, string p_strParentFolderId, string p_strChildFolderId, string p_SpecialFolderNumber)
        {
            // Tree builder for format version 20, driven by ID substrings rather than by
            // comparison with the mailbox ID. A child is marked as a system folder when its parent
            // node ID contains 0000000100000100, or when its parent is a system folder whose ID
            // lacks 0000000A00000100. Children of a parent whose ID contains 0000000A00000100 go
            // either to the mailbox top list or to that parent, depending on the skip setting.
            // Every child ID recorded in m_dictOrphanFolders is also added to the top list.
            bool blSuccess = false;
            EdbFolder objParentFolder = null;
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return blSuccess;
                if (p_strParentFolderId == "")
                {
                    throw new EdbException(3758096487u, "Parent folder Id could not be found");
                }
                if (m_appVariables.hshMailbox.ContainsKey(p_strMailboxId))
                {
                    EdbMailbox objEdbMailbox = null;
                    EdbFolder objChildFolder = null;
                    objEdbMailbox = (EdbMailbox)m_appVariables.hshMailbox[p_strMailboxId];
                    objChildFolder = (EdbFolder)objEdbMailbox.MailBoxFolders[p_strChildFolderId];
                    EdbEngine.ObjectHolder.m_objLogFile.Info("Folder name " + objChildFolder.m_strFolderName);
                    objParentFolder = (EdbFolder)objEdbMailbox.MailBoxFolders[p_strParentFolderId];
                    // objParentFolder may be null here, because the Hashtable indexer returns null
                    // for an unregistered parent. The test allows for that, but the child's
                    // m_strParentNodeId must be set, or the line throws and the exception is
                    // logged.
                    if (objChildFolder.m_strParentNodeId.Contains("0000000100000100") || (objParentFolder != null && objParentFolder.IsSystemFolder && !p_strParentFolderId.Contains("0000000A00000100")))
                    {
                        objChildFolder.IsSystemFolder = true;
                    }
                    if (m_appVariables.m_SkipSystemFolder)
                    {
                        // With skipping on, children whose parent node ID contains
                        // 0000000100000100 are not linked at all. A child whose own ID contains
                        // 0000000A00000100 is not linked either.
                        if (!objChildFolder.m_strParentNodeId.Contains("0000000100000100"))
                        {
                            if (objEdbMailbox.MailBoxFolders.ContainsKey(p_strParentFolderId))
                            {
                                objParentFolder = (EdbFolder)objEdbMailbox.MailBoxFolders[p_strParentFolderId];
                                if (!objChildFolder.m_strFolderID.Contains("0000000A00000100"))
                                {
                                    // Children of a parent whose ID contains 0000000A00000100 go
                                    // to the mailbox top list; all others go to the parent's own
                                    // list.
                                    if (p_strParentFolderId.Contains("0000000A00000100"))
                                    {
                                        objEdbMailbox.alistSubFolderIds.Add(p_strChildFolderId);
                                    }
                                    else
                                    {
                                        objParentFolder.alistSubFolderIds.Add(p_strChildFolderId);
                                    }
                                }

                            }
                            else
                            {
                                // Unknown parent with skipping on: a Dummy<parentId> placeholder
                                // holding the child is stored, and SetFields later merges it into
                                // the real parent.
                                objParentFolder = new EdbFolder(true, m_appVariables);
                                objParentFolder.m_strFolderName = "Dummy" + p_strParentFolderId;

                                objParentFolder.alistSubFolderIds.Add(p_strChildFolderId);
                                objEdbMailbox.MailBoxFolders[p_strParentFolderId] = objParentFolder;
                            }
                        }
                    }
                    else
                    {
                        objParentFolder = (EdbFolder)objEdbMailbox.MailBoxFolders[p_strParentFolderId];

                        // Without skipping, a parent with an empty name and SpecialFolderNumber 1,
                        // outside the 0000000A00000100 IDs, stands in for the mailbox root, so its
                        // children go to the top list. Children of a 0000000A00000100 parent stay
                        // under that parent. Other known parents get the child once, and unknown
                        // parents get a Dummy<parentId> placeholder.
                        if (objParentFolder != null && objParentFolder.m_strFolderName == "" && objParentFolder.m_strSpecialFolderNumber == "1" && !p_strParentFolderId.Contains("0000000A00000100"))
                        {
                            if (!objEdbMailbox.alistSubFolderIds.Contains(p_strChildFolderId))
                            {
                                objEdbMailbox.alistSubFolderIds.Add(p_strChildFolderId);
                            }
                        }
                        else if (objParentFolder != null && p_strParentFolderId.Contains("0000000A00000100"))
                        {
                            if (!objEdbMailbox.alistSubFolderIds.Contains(p_strChildFolderId))
                            {
                                objParentFolder.alistSubFolderIds.Add(p_strChildFolderId);
                            }
                        }
                        else if (objEdbMailbox.MailBoxFolders.ContainsKey(p_strParentFolderId))
                        {
                            objParentFolder = (EdbFolder)objEdbMailbox.MailBoxFolders[p_strParentFolderId];
                            if (!objParentFolder.alistSubFolderIds.Contains(p_strChildFolderId))
                            {
                                objParentFolder.alistSubFolderIds.Add(p_strChildFolderId);
                            }
                        }
                        else
                        {
                            objParentFolder = new EdbFolder(true, m_appVariables);
                            objParentFolder.m_strFolderName = "Dummy" + p_strParentFolderId;

                            objParentFolder.alistSubFolderIds.Add(p_strChildFolderId);
                            objEdbMailbox.MailBoxFolders[p_strParentFolderId] = objParentFolder;
                        }
                    }

                    // Orphans registered by SetFields are added to the top list as well, which
                    // places them at the top level in addition to any link made above.
                    if (m_appVariables.m_dictOrphanFolders.ContainsKey(p_strChildFolderId))
                    {
                        objEdbMailbox.alistSubFolderIds.Add(p_strChildFolderId);
                    }
                }
                // Reached even when the mailbox is not registered, so true does not mean a link
                // was made.
                blSuccess = true;
            }
            catch (EdbException exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.m_uintErrorCode + exp.m_strErrorMsg);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            catch (Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Info(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Info(exp.StackTrace);
            }
            return blSuccess;
        }

        #endregion
    }
}
