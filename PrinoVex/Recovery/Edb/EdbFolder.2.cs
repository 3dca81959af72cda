/*
 * Models one recovered folder, links it into a mailbox or public-folder tree, and retrieves its
 * items. SetFields fills the folder from scanned column values, registers it in shared maps held
 * by m_appVariables, and links it to its parent through the AddChildFolder variants. Those
 * variants build Dummy placeholder parents, and a later registration of the real parent absorbs
 * them. GetFolderItems and getViewTable load view-table rows into m_dtabItems. Each Get* method
 * marks the message index in a per-type map and calls EdbTable.FindRecord, then GetGenericMessage
 * takes the built item from m_hshAlternateMap or that map, adds view-table values and clears both
 * entries.
 */
namespace PrinoVex.Recovery.Edb
{
    #region Namespace

    using System;
    using System.Linq;
    using System.Text;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Diagnostics;
    using System.Threading;

    using TORTEZA.ReaderNew;
    using DataConnector.EssentialDS;
    using TORTEZA.DalvoNix;
    using TORTEZA.MessagingHelper;
    using TORTEZA.SysReader2Helper;
    #endregion

    /// <summary>
    /// Edb-Folder
    /// </summary>
    [Serializable()]
    public class EdbFolder
    {
        private int counter = 0;

        /// <summary>
        /// Shared scan state that every method here reads and writes: maps, format version, page
        /// size, connection and flags. The constructor stores it, and placeholder folders created
        /// by the AddChildFolder variants receive the same instance, so all folders of a scan see
        /// one set of maps.
        /// </summary>
        public EdbEngine.ApplicationVariables m_appVariables = null;


        #region Disambiguation

        /// <summary>
        /// Log Count
        /// </summary>
        public int logCount = 1;

        /// <summary>
        /// Folder item count.
        /// </summary>
        public UInt32 m_FolderItemCount = 0;

        /// <summary>
        /// Internal Folder Id
        /// </summary>
        private Guid m_guidInternalFolderId;

        /// <summary>
        /// Special Folder Number
        /// </summary>
        private string m_strSpecialFolderNumber;

        /// <summary>
        /// Internal Folder Id
        /// </summary>
        internal Guid InternalFolderId
        {
            // Assigned a fresh Guid in the constructor, so two EdbFolder instances with the same
            // strFolderID still differ here.
            get { return m_guidInternalFolderId; }
            set { m_guidInternalFolderId = value; }
        }

        /// <summary>
        /// Filled from the SpecialFolderNumber column in the two-argument SetFields and passed to
        /// AddChildFolder_2013. There, the value "1" on a nameless parent sends that parent's
        /// children to the mailbox's top-level list.
        /// </summary>
        public string SpecialFolderNumber
        {
            get { return m_strSpecialFolderNumber; }
            set { m_strSpecialFolderNumber = value; }
        }

        private string m_strFolderPath;

        public string FolderPath
        {
            get { return m_strFolderPath; }
            set { m_strFolderPath = value; }
        }

        /// <summary>
        /// Rows of this folder's view table, with columns such as FolderID, Id, From, Subject,
        /// Date, Size and Read that the Set*Properties helpers read. GetFolderItems sets it only
        /// for formats other than EXCHANGE2016CU7 and only when there is at least one row.
        /// getViewTable clears and drops it when another folder's table is loaded. While it is null
        /// and persistence is on, the helpers query dbManager instead.
        /// </summary>
        internal DataTable m_dtabItems = null;

        /// <summary>
        /// Folder lookup keyed by folder ID that the two-argument AddChildFolder consults for
        /// parents and fills with Dummy placeholders. It belongs to this instance, so each
        /// EdbFolder starts with an empty table unless the internal setter replaces it.
        /// </summary>
        private Hashtable m_hshAllFolderList = new Hashtable();

        /// <summary>
        /// Child folder IDs, filled by the AddChildFolder variants. When SetFields registers a
        /// folder whose ID is already in the folder map, the old entry's IDs are appended here
        /// before that entry is replaced, so children linked to a placeholder move to the real
        /// folder.
        /// </summary>
        public ArrayList alistSubFolderIds = new ArrayList();
        /// <summary>
        /// Sub Folder List
        /// </summary>
        public Hashtable hshAllFolderList
        {
            get { return m_hshAllFolderList; }
            internal set { m_hshAllFolderList = value; }
        }
        /// <summary>
        /// Sub Folder List
        /// </summary>
        private Hashtable m_hshPsuedoIndexControl = new Hashtable();

        /// <summary>
        /// True for the placeholder parents that the AddChildFolder variants create with a "Dummy"
        /// name prefix; it is set once from the constructor argument.
        /// </summary>
        internal bool m_boolIsDummy = false;
        /// <summary>
        /// Sub Folder List
        /// </summary>
        public Hashtable hshPsuedoIndexControl
        {
            get { return m_hshPsuedoIndexControl; }
            internal set { m_hshPsuedoIndexControl = value; }
        }

        #endregion

        #region Domicile-Variables
        private string m_strFolderName;
        private string m_strFolderID;
        /// <summary>
        /// Backs IsSystemFolder. The two-argument SetFields sets it from the B679b column, and
        /// AddChildFolder and AddChildFolder_2013 can force it to true.
        /// </summary>
        private bool m_strSystemFolder;
        /// <summary>
        /// Exposed both as this public field and through strMailboxId. SetFields fills it from the
        /// Q6764 column or substitutes a public-folder mailbox ID, and the Get* methods use it to
        /// build the Body- and Message_ table names.
        /// </summary>
        public string m_strMailboxId;
        /// <summary>
        /// Set from the L3601 column in both SetFields overloads; a non-numeric value throws inside
        /// the per-key try and only that key is skipped.
        /// </summary>
        private Int32 m_intFolderType;
        /// <summary>
        /// Set from ContainerClass or S3613 with NUL characters removed.
        /// </summary>
        private string m_strContainerClass;
        /// <summary>
        /// Set from MessageCount, or also from L3602 in the two-argument SetFields.
        /// </summary>
        private Int32 m_intContentCount;
        private Int32 m_intContentUnreadCount;
        private Int32 m_intSubFolderCount;
        private Int32 m_intDeletedMsgCnt;
        private Int32 m_intDeletedFolderCount;
        /// <summary>
        /// Set through strParentNodeId in SetFields; it decides where the AddChildFolder variants
        /// file the folder and whether the folder counts as an orphan.
        /// </summary>
        private string m_strParentNodeId;
        private UInt64 m_i64RowVersion;
        private Int32 m_intInternetArticleNumber;
        #endregion

        #region Properties
        /// <summary>
        /// Folder name
        /// </summary>
        public string strFolderName
        {
            get { return m_strFolderName; }
            set { m_strFolderName = value; }
        }
        /// <summary>
        /// Folder ID
        /// </summary>
        public string strFolderID
        {
            // The same value is the key in MailBoxFolders, PublicFolders, FolderIdToMailboxMap and
            // hshFidDatatableMap, and it forms the Tab table name in the SQL helpers. Changing it
            // after SetFields leaves those entries under the old key.
            get { return m_strFolderID; }
            set { m_strFolderID = value; }
        }
        /// <summary>
        /// System folder
        /// </summary>
        public bool IsSystemFolder
        {
            // Read by AddChildFolder_2013 on a parent folder to decide whether its children are
            // system folders too.
            get { return m_strSystemFolder; }
            set { m_strSystemFolder = value; }
        }
        /// <summary>
        /// Mailbox ID
        /// </summary>
        public string strMailboxId
        {
            // Same storage as the public m_strMailboxId field; hshMailbox is keyed by this value.
            get { return m_strMailboxId; }
            set { m_strMailboxId = value; }
        }
        /// <summary>
        /// Folder type
        /// </summary>
        public Int32 intFolderType
        {
            get { return m_intFolderType; }
            set { m_intFolderType = value; }
        }
        /// <summary>
        /// Container class
        /// </summary>
        public string strContainerClass
        {
            get { return m_strContainerClass; }
            set { m_strContainerClass = value; }
        }
        /// <summary>
        /// Content count
        /// </summary>
        public Int32 ContentCount
        {
            // The two-argument SetFields also accepts L3602 for this count; both go through
            // Convert.ToInt32 on the column text.
            get { return m_intContentCount; }
            set { m_intContentCount = value; }
        }
        /// <summary>
        /// Content unread count
        /// </summary>
        public Int32 ContentUnreadCount
        {
            get { return m_intContentUnreadCount; }
            set { m_intContentUnreadCount = value; }
        }
        /// <summary>
        /// Subfolder count
        /// </summary>
        public Int32 SubFolderCount
        {
            get { return m_intSubFolderCount; }
            set { m_intSubFolderCount = value; }
        }
        /// <summary>
        /// Deleted message count
        /// </summary>
        public Int32 DeletedMsgCount
        {
            get { return m_intDeletedMsgCnt; }
            set { m_intDeletedMsgCnt = value; }
        }
        /// <summary>
        /// Deleted folder count
        /// </summary>
        public Int32 DeletedFolderCount
        {
            get { return m_intDeletedFolderCount; }
            set { m_intDeletedFolderCount = value; }
        }
        /// <summary>
        /// Parent Node Id
        /// </summary>
        public string strParentNodeId
        {
            // SetFields writes it through this property. It defaults to the mailbox ID when empty,
            // which files the folder directly under the mailbox, and CheckIfParentIdIsZero tests
            // it for orphan handling.
            get { return m_strParentNodeId; }
            set { m_strParentNodeId = value; }
        }
        /// <summary>
        /// Row Version
        /// </summary>
        public UInt64 RowVersion
        {
            get { return m_i64RowVersion; }
            set { m_i64RowVersion = value; }
        }
        /// <summary>
        /// Internet Article Number
        /// </summary>
        public Int32 InternetArticleNumber
        {
            get { return m_intInternetArticleNumber; }
            set { m_intInternetArticleNumber = value; }
        }

        #endregion

        #region UDE

        /// <summary>
        /// Handler to update progress status
        /// </summary>
        public delegate void PopulateFolderItems(Int32 count);

        /// <summary>
        /// Handler event to update progress status
        /// </summary>
        public event PopulateFolderItems PopulateItemCount
        {
            // Lock-free subscribe: the handler combined with the current delegate is published
            // only if the field still holds the delegate that was read. If another thread changed
            // it in between, CompareExchange returns that newer delegate, which differs from the
            // comparand, and the loop retries with it, so no concurrent subscription is lost.
            add
            {
                PopulateFolderItems objEvent = m_populateItemCountHandler;
                PopulateFolderItems objCompareFolder;
                do
                {
                    objCompareFolder = objEvent;
                    PopulateFolderItems objEventHandler = (PopulateFolderItems)Delegate.Combine(objCompareFolder, value);

                    objEvent = System.Threading.Interlocked.CompareExchange<PopulateFolderItems>(ref m_populateItemCountHandler, objEventHandler, objCompareFolder);
                }
                while (objEvent != objCompareFolder);
            }

            // Lock-free unsubscribe using the same compare-and-retry loop as add; Delegate.Remove
            // leaves the delegate unchanged when the handler was not subscribed.
            remove
            {
                PopulateFolderItems objEvent = m_populateItemCountHandler;
                PopulateFolderItems objCompareFolder;
                do
                {
                    objCompareFolder = objEvent;
                    PopulateFolderItems objEventHandler = (PopulateFolderItems)Delegate.Remove(objCompareFolder, value);

                    objEvent = System.Threading.Interlocked.CompareExchange<PopulateFolderItems>(ref m_populateItemCountHandler, objEventHandler, objCompareFolder);
                }
                while (objEvent != objCompareFolder);
            }
        }

        /// <summary>
        /// DebuggerBrowsable Never hides this backing field from debugger windows;
        /// PopulateItemCount edits it and f_objViewTable_PopulateItems invokes it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PopulateFolderItems m_populateItemCountHandler;

        #endregion

        #region Public member function

#region OnlyOST
        /// <summary>
        /// Constructor
        /// </summary>
        internal EdbFolder(bool p_boolIsDummy, EdbEngine.ApplicationVariables p_appVariables)
        {
            // Stores the shared state and the placeholder flag. The subfolder list is created
            // again here, and InternalFolderId ends up holding a newly generated Guid, so every
            // instance gets its own ID.
            m_appVariables = p_appVariables;
            m_boolIsDummy = p_boolIsDummy;
            this.alistSubFolderIds = new ArrayList();
            this.InternalFolderId = new Guid();
            this.InternalFolderId = Guid.NewGuid();
            
        }
#endregion

        #region Get message

        /// <summary>
        /// Getter for Message byte stream.
        /// </summary>
        /// <param name="p_strMessageIndex">Index/ID of the message</param>
        /// <param name="p_strEmlPath">The path of the EML file received from the Ole utility.</param>
        /// <returns>TRUE if success, FALSE otherwise.</returns>
        public bool GetMessageAsEML(string p_strMessageIndex, bool p_blIsPartial, out string p_strEmlPath)
        {

            // Recovers one message as an EML file and returns its path. The message index is a key
            // in m_appVariables.m_hshMessageMap. The method stores the RECOVER_AS_EML marker under
            // it, lets EdbTable.FindRecord work, then reads the entry back as the path and removes
            // it. If the key is already present, nothing is done and the method returns false with
            // an empty path. Exceptions are logged together with the message index.
            Boolean retVal = false;
            p_strEmlPath = "";
            // msgClass starts as IPM.Note and goes to FindRecord by ref; its final value is not
            // read again here.
            String msgClass = "IPM.Note";
            String tableName = "";


            try
            {
                // An index that is already in the map is left alone; the method skips straight to
                // returning false with an empty path.
                if (m_appVariables.m_hshMessageMap.Contains(p_strMessageIndex) != true)
                {
                    MsgParam objParam = new MsgParam();
                    objParam.boolIsPartial = p_blIsPartial;
                    // From and Subject from the cached view table are copied into objParam before
                    // the lookup. A failing row filter is swallowed here, so the lookup still runs
                    // with empty header values.
                    try
                    {

                        if (m_dtabItems != null)
                        {
                            // Filters on both the folder ID and the message index, so a row with
                            // the same Id belonging to another folder is not picked; only the
                            // first match is used.
                            DataRow[] drow = m_dtabItems.Select("FolderID = '" + this.strFolderID + "' and Id = '" + p_strMessageIndex + "'");
                            if (drow != null)
                            {
                                if (drow.Length > 0)
                                {
                                    DataRow row = drow[0];
                                    objParam.strFrom = row["From"].ToString();
                                    objParam.strSubject = row["Subject"].ToString();
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                    // Add, unlike the indexer used by the other Get* methods, throws if the key
                    // appeared after the Contains check above. The outer catch then logs it and
                    // the method returns false.
                    lock (m_appVariables.lock_hshMessageMap)
                    {
                        m_appVariables.m_hshMessageMap.Add(p_strMessageIndex, enmMessageRecoveryAs.RECOVER_AS_EML);
                    }
                    // Table choice: with a 32768 page size the name is Body- plus the formatted
                    // folder ID during a public-folder scan, or Body- plus the formatted mailbox
                    // ID otherwise. Any other page size uses the Msg table.
                    if (m_appVariables.m_intPageSize == 32768)
                    {
                        if (m_appVariables.isPublicFolderScan)
                            tableName = "Body-" + EdbMailbox.GetFormattedId(this.strFolderID);
                        else
                            tableName = "Body-" + EdbMailbox.GetFormattedId(this.strMailboxId);
                    }
                    else
                        tableName = "Msg";
                    // FindRecord's boolean becomes the result; objParam and msgClass go by ref, so
                    // the lookup can read and update them.
                    retVal = EdbTable.FindRecord(tableName, p_strMessageIndex, ref objParam, ref msgClass, m_appVariables);

                    // Reads and clears the entry under one lock. The entry started as an enum
                    // marker, so the cast to string expects FindRecord to have replaced it with
                    // the EML path. The entry is removed whether or not the lookup succeeded,
                    // which leaves the index free for a later call.
                    lock (m_appVariables.lock_hshMessageMap)
                    {
                        if (retVal == true && m_appVariables.m_hshMessageMap.Contains(p_strMessageIndex))
                        {
                            p_strEmlPath = (string)m_appVariables.m_hshMessageMap[p_strMessageIndex];
                        }
                        m_appVariables.m_hshMessageMap.Remove(p_strMessageIndex);
                    }

                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message + " MessageIndex : " + p_strMessageIndex);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }

            return (retVal);
        }


        /// <summary>
        /// Getter for Message as MAPI message object.
        /// </summary>
        /// <param name="p_strMessageIndex">Index/ID of message</param>
        /// <param name="p_objMAPIMessageObj">Contains message as MAPI object.</param>
        /// <returns>TRUE if Success, FALSE otherwise.</returns>
        public bool GetMessageAsObject(object[] p_itemArray, bool p_blIsPartial,
                                        out TORTEZA.DalvoNix.GenericMessageItem p_genericMessageItem,
                                        out EdbEngine.EdbMessageOffset p_edbMessageOffset,
                                        out ArrayList p_attachOffsetList)
        {
            // Recovers one item as a GenericMessageItem together with its message offset and
            // attachment offsets. In p_itemArray, cell 0 is the message index. For EXCHANGE2013,
            // cell 1 is a logon mailbox ID used as the lookup key; for other versions, cell 3,
            // when present and non-empty, overrides the IPM.Note class. The result is false for an
            // empty index, an index already in m_hshMessageMap, a failed lookup, or any exception,
            // which is logged.
            Boolean retVal = false;
            p_genericMessageItem = null;
            p_edbMessageOffset = null;
            p_attachOffsetList = null;
            string p_strMessageIndex = string.Empty;
            string logonMailboxId = string.Empty;
            String msgClass = "IPM.Note";
            String tableName = "";
            try
            {
                // A null first cell leaves the index empty, and the empty-index check below then
                // skips all work.
                if (p_itemArray[0] != null)
                    p_strMessageIndex = p_itemArray[0].ToString();

                // The class override applies to every format except EXCHANGE2013; for that format
                // cell 1 is read as the logon mailbox ID instead.
                if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (p_itemArray.Length > 3)
                    {
                        if (p_itemArray[3] != null && !string.IsNullOrEmpty(p_itemArray[3].ToString()))
                            msgClass = p_itemArray[3].ToString();
                    }
                }

                if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (p_itemArray[1] != null)
                        logonMailboxId = p_itemArray[1].ToString();
                }

                if (!string.IsNullOrEmpty(p_strMessageIndex))
                {
                    // An index already present in m_hshMessageMap makes the method return false
                    // without touching the outputs.
                    if (m_appVariables.m_hshMessageMap.Contains(p_strMessageIndex) != true)
                    {

                        MsgParam objParam = new MsgParam();
                        objParam.boolIsPartial = p_blIsPartial;

                        // Uses the indexer rather than Add, so a key that appeared between the
                        // check and the lock is overwritten instead of throwing.
                        lock (m_appVariables.lock_hshMessageMap)
                        {
                            m_appVariables.m_hshMessageMap[p_strMessageIndex] = enmMessageRecoveryAs.RECOVER_AS_EDB_MESSAGE_OBJ;
                        }
                        // EXCHANGE2016CU7 reads from the per-mailbox Message_ table. Other
                        // versions choose between a Body- table and Msg by page size, as in
                        // GetMessageAsEML.
                        if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2016CU7)
                        {
                            if (m_appVariables.m_intPageSize == 32768)
                            {
                                if (m_appVariables.isPublicFolderScan)
                                    tableName = "Body-" + EdbMailbox.GetFormattedId(this.strFolderID);
                                else
                                    tableName = "Body-" + EdbMailbox.GetFormattedId(this.strMailboxId);
                            }
                            else
                                tableName = "Msg";
                        }
                        else
                        {
                            tableName = "Message_" + strMailboxId;
                        }

                        // For EXCHANGE2013 with a non-empty logon mailbox ID, FindRecord is keyed
                        // by that ID instead of the message index, while the map entry stays under
                        // the message index.
                        if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013 && !string.IsNullOrEmpty(logonMailboxId))
                            retVal = EdbTable.FindRecord(tableName, logonMailboxId, ref objParam, ref msgClass, m_appVariables);
                        else
                        retVal = EdbTable.FindRecord(tableName, p_strMessageIndex, ref objParam, ref msgClass, m_appVariables);

                        // GetGenericMessage builds the outputs only if the lookup succeeded and
                        // the entry is still present, and it removes the entry. When the lookup
                        // fails, the marker stays in m_hshMessageMap, so a later call with the
                        // same index returns false at the Contains check.
                        lock (m_appVariables.lock_hshMessageMap)
                        {
                            if (retVal == true && m_appVariables.m_hshMessageMap.Contains(p_strMessageIndex))
                            {
                                GetGenericMessage(p_strMessageIndex,
                                                    ref p_genericMessageItem,
                                                    ref p_edbMessageOffset,
                                                    ref p_attachOffsetList,
                                                    ref objParam,
                                                    ref m_appVariables.m_hshMessageMap,
                                                    enmHashMap.MAIL);

                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // retVal is reset so that a failure after FindRecord succeeded still reports
                // false.
                retVal = false;
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message + " MessageIndex : " + p_strMessageIndex);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return retVal;
        }

        /// <summary>
        /// Getter for Message as MAPI message object.
        /// </summary>
        /// <param name="p_strMessageIndex">Index/ID of message</param>
        /// <param name="p_objMAPIMessageObj">Contains message as MAPI object.</param>
        /// <returns>TRUE if Success, FALSE otherwise.</returns>
        public bool GetMessageAsObject(DataRow p_dataRow, bool p_blIsPartial,
                                        out TORTEZA.DalvoNix.GenericMessageItem p_genericMessageItem,
                                        out EdbEngine.EdbMessageOffset p_edbMessageOffset,
                                        out ArrayList p_attachOffsetList)
        {
            // DataRow counterpart of the object[] overload. The message class comes from a Type
            // column when the row's table has one. Otherwise it comes from cell 2, and if that
            // text does not start with "ipm" in any case, the first string cell that does is used.
            // The index is also cut to the text after its last '-' before it keys the map and the
            // lookup.
            Boolean retVal = false;
            p_genericMessageItem = null;
            p_edbMessageOffset = null;
            p_attachOffsetList = null;
            string p_strMessageIndex = string.Empty;
            string logonMailboxId = string.Empty;
            String msgClass = "IPM.Note";
            String tableName = "";
            try
            {
                if (p_dataRow.ItemArray[0] != null)
                    p_strMessageIndex = p_dataRow.ItemArray[0].ToString();

                if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    // A Type column wins over positional cells, and its value is cast directly to
                    // string.
                    if (p_dataRow != null && p_dataRow.Table.Columns.Contains("Type"))
                        msgClass = (string)p_dataRow["Type"];
                    else
                    {
                        // Without a Type column, cell 2 is the candidate class when it has text;
                        // otherwise IPM.Note remains.
                        if (p_dataRow.ItemArray.Length > 2)
                        {
                            if (p_dataRow.ItemArray[2] != null && !string.IsNullOrEmpty(p_dataRow.ItemArray[2].ToString()))
                                msgClass = p_dataRow.ItemArray[2].ToString();
                        }
                        try
                        {
                            if (!string.IsNullOrEmpty(msgClass) && !msgClass.StartsWith("ipm", StringComparison.OrdinalIgnoreCase))
                            {
                                // Example: cells {"7", "Box", "Report", "IPM.Note.X"} give cell 2
                                // "Report", which lacks the prefix, so the scan picks
                                // "IPM.Note.X". If no cell qualifies, msgClass stays "Report". The
                                // surrounding catch discards any error and keeps the current
                                // class.
                                foreach (var itemInArray in p_dataRow.ItemArray)
                                {
                                    // The exact type test skips numbers, dates and DBNull cells,
                                    // so only text cells can supply a class.
                                    if (itemInArray != null && itemInArray.GetType() == typeof(string))
                                    {
                                        string val = itemInArray.ToString();
                                        if (val.StartsWith("ipm", StringComparison.OrdinalIgnoreCase))
                                        {
                                            msgClass = val;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        {

                        }
                    }
                }

                if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    // For EXCHANGE2013, cell 1 holds the logon mailbox ID used as the FindRecord
                    // key.
                    if (p_dataRow.ItemArray[1] != null)
                        logonMailboxId = p_dataRow.ItemArray[1].ToString();
                }

                if (!string.IsNullOrEmpty(p_strMessageIndex))
                {
                    if (m_appVariables.m_hshMessageMap.Contains(p_strMessageIndex) != true)
                    {

                        MsgParam objParam = new MsgParam();
                        objParam.boolIsPartial = p_blIsPartial;

                        lock (m_appVariables.lock_hshMessageMap)
                        {
                            // Example: "12-345" becomes "345", and text without a '-' is
                            // unchanged. The Contains check above used the uncut text, while the
                            // map key and the lookup use the cut one.
                            if (p_strMessageIndex.Contains("-"))
                                p_strMessageIndex = p_strMessageIndex.Remove(0, p_strMessageIndex.LastIndexOf("-") + 1);

                            m_appVariables.m_hshMessageMap[p_strMessageIndex] = enmMessageRecoveryAs.RECOVER_AS_EDB_MESSAGE_OBJ;
                        }
                        if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2016CU7)
                        {
                            if (m_appVariables.m_intPageSize == 32768)
                            {
                                if (m_appVariables.isPublicFolderScan)
                                    tableName = "Body-" + EdbMailbox.GetFormattedId(this.strFolderID);
                                else
                                    tableName = "Body-" + EdbMailbox.GetFormattedId(this.strMailboxId);
                            }
                            else
                                tableName = "Msg";
                        }
                        else
                        {
                            tableName = "Message_" + strMailboxId;
                        }

                        // The same key choice as the object[] overload: logon mailbox ID for
                        // EXCHANGE2013 when present, else the cut message index.
                        if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013 && !string.IsNullOrEmpty(logonMailboxId))
                            retVal = EdbTable.FindRecord(tableName, logonMailboxId, ref objParam, ref msgClass, m_appVariables);
                        else
                            retVal = EdbTable.FindRecord(tableName, p_strMessageIndex, ref objParam, ref msgClass, m_appVariables);

                        lock (m_appVariables.lock_hshMessageMap)
                        {
                            // The cut index goes to GetGenericMessage, which cuts again at the
                            // last '-' and so looks up the same key.
                            if (retVal == true && m_appVariables.m_hshMessageMap.Contains(p_strMessageIndex))
                            {
                                GetGenericMessage(p_strMessageIndex,
                                                    ref p_genericMessageItem,
                                                    ref p_edbMessageOffset,
                                                    ref p_attachOffsetList,
                                                    ref objParam,
                                                    ref m_appVariables.m_hshMessageMap,
                                                    enmHashMap.MAIL);

                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                retVal = false;
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message + " MessageIndex : " + p_strMessageIndex);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return retVal;
        }

        /// <summary>
        /// Retrives the Mail Messages (IPM.Note)
        /// </summary>
        /// <param name="p_strMessageIndex">Message Index in the database</param>
        /// <param name="p_genericMessageItem">MailItem object to be filled</param>
        /// <param name="p_edbMessageOffset">Used for getting the Mail´s Possion in the database</param>
        /// <param name="p_attachOffsetList">Used for getting the Attachment´s Possion list in the database</param>
        /// <param name="p_hashMap">Reference to hashmap which conatins the mailitem for the given message index</param>
        /// <param name="p_hashMapValue">To know which item is being persisted from the hashmap</param>
        internal void GetGenericMessage(string p_strMessageIndex,
                                        ref TORTEZA.DalvoNix.GenericMessageItem p_genericMessageItem,
                                        ref EdbEngine.EdbMessageOffset p_edbMessageOffset,
                                        ref ArrayList p_attachOffsetList, ref MsgParam objParam,
                                        ref Hashtable p_hashMap, enmHashMap p_hashMapValue)
        {
            // Collects the item built for a message index and returns its item object, message
            // offset and attachment offsets. The lookup key is the text after the last '-', so
            // "9-42" looks up "42". m_hshAlternateMap is probed for every item type, and only the
            // type named by p_hashMapValue falls back to p_hashMap. The first worker found, in the
            // order mail, calendar, journal, task, contact, note, supplies the outputs. If none is
            // found, the outputs keep their incoming values.
            var tMsgIndx = p_strMessageIndex;
            try
            {
                // The try guards only the cutting step; if it fails, the full index serves as the
                // key.
                if (p_strMessageIndex.Contains("-"))
                    p_strMessageIndex = p_strMessageIndex.Remove(0, p_strMessageIndex.LastIndexOf("-") + 1);
            }
            catch (Exception) { }
            // All six casts read the same alternate-map entry, and each as cast yields null unless
            // the stored object has that type.
            EmailItemWorker objMailItemWorker = m_appVariables.m_hshAlternateMap[p_strMessageIndex] as EmailItemWorker;
            EdbCalendar objEdbCalendar = m_appVariables.m_hshAlternateMap[p_strMessageIndex] as EdbCalendar;
            EdbJounal objEdbJournal = m_appVariables.m_hshAlternateMap[p_strMessageIndex] as EdbJounal;
            EdbTask objEdbTask = m_appVariables.m_hshAlternateMap[p_strMessageIndex] as EdbTask;
            EdbContact objEdbContact = m_appVariables.m_hshAlternateMap[p_strMessageIndex] as EdbContact;
            EdbNote objEdbNote = m_appVariables.m_hshAlternateMap[p_strMessageIndex] as EdbNote;
            // Fallback: only the variable for the requested kind is read from p_hashMap, and only
            // when the alternate map had nothing of that kind.
            switch (p_hashMapValue)
            {
                case enmHashMap.MAIL:
                    if (objMailItemWorker == null)
                    {
                        objMailItemWorker = p_hashMap[p_strMessageIndex] as EmailItemWorker;
                    }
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

            // The full index is restored before it is used again, for SetMailProperties and the
            // p_hashMap removal.
            p_strMessageIndex = tMsgIndx;
            if (objMailItemWorker != null)
            {
                // Mail items get view-table header values first; the worker's mail object, offset
                // and attachment offset list then become the outputs.
                SetMailProperties(p_strMessageIndex, objParam, ref objMailItemWorker);
                p_genericMessageItem = objMailItemWorker.m_oMail;
                p_edbMessageOffset = objMailItemWorker.m_edbMessageOffset;
                p_attachOffsetList = objMailItemWorker.m_attachOffsetList;
            }
            else if (objEdbCalendar != null)
            {
                // Calendar, journal and task workers get their view-table values through their own
                // Set*Properties helpers before their items are handed out.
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
                // A contact worker holds either a contact, whose empty FullName is rebuilt first,
                // or a distribution list, which is returned when no contact is set.
                if (objEdbContact.m_oContact != null)
                {
                    checkContactFullName(objEdbContact.m_oContact);
                    p_genericMessageItem = objEdbContact.m_oContact;
                }
                else
                    p_genericMessageItem = objEdbContact.m_oDistList;
                p_edbMessageOffset = objEdbContact.m_edbMessageOffset;
                p_attachOffsetList = objEdbContact.m_attachOffsetList;
            }
            else if (objEdbNote != null)
            {
                // Note items are returned as built, with no view-table step.
                p_genericMessageItem = objEdbNote.m_oNoteItem;
                p_edbMessageOffset = objEdbNote.m_edbMessageOffset;
                p_attachOffsetList = objEdbNote.m_attachOffsetList;
            }

            // The alternate map is cleared under the cut key, e.g. "9-42" removes "42", while
            // p_hashMap is cleared under the full index that was passed in.
            string key = string.Empty;
            if (p_strMessageIndex.Contains("-"))
                key = p_strMessageIndex.Substring(p_strMessageIndex.LastIndexOf('-') + 1);
            else
                key = p_strMessageIndex;

            // Both maps lose their entries here, so a second call for the same index finds nothing
            // and leaves the outputs untouched.
            if (m_appVariables.m_hshAlternateMap.ContainsKey(key))
                m_appVariables.m_hshAlternateMap.Remove(key);
            if (p_hashMap.ContainsKey(p_strMessageIndex))
                p_hashMap.Remove(p_strMessageIndex);

        }

        /// <summary>
        /// Fills an empty FullName by joining Title, FirstName, MiddleName, LastName and Suffix,
        /// skipping empty parts. Title is appended without a separator and each later part with a
        /// leading space: Title "Dr", FirstName "Ann", LastName "Lee" give "Dr Ann Lee", while
        /// FirstName "Ann" and LastName "Lee" alone give " Ann Lee". A FullName that already has
        /// text is left unchanged, and errors are logged.
        /// </summary>
        private void checkContactFullName(TORTEZA.DalvoNix.ContactItem p_objContact)
        {
            try
            {
                if (string.IsNullOrEmpty(p_objContact.FullName))
                {
                    if (!string.IsNullOrEmpty(p_objContact.Title))
                        p_objContact.FullName = p_objContact.FullName + p_objContact.Title;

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
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Finds Read value from our hashap and tag it with mailitem object
        /// </summary>
        /// <param name="p_strMessageIndex">Message Index in the database</param>
        /// <returns>
        ///     void
        /// </returns>
        private void SetMailProperties(string p_strMessageIndex, MsgParam objParam, ref EmailItemWorker p_emailItemWorker)
        {
            // Copies view-table header values onto the mail worker; nothing happens for
            // EXCHANGE2013. With no cached rows and persistence on, the row comes from
            // dbManager.getRowFromDB. Otherwise it is the first cached row for this folder and
            // index, whose From and Subject also go into objParam. SetPropertiesFromViewTable is
            // called even when no row was found, and then it receives null.
            try
            {
                DataRow[] dRow = null;
                DataRow dtRow = null;
                ViewTableMailProperties ViewProp = null;
                if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    // The database branch is taken only while m_dtabItems is null; if neither
                    // source is available, ViewProp stays null.
                    if (m_dtabItems == null && m_appVariables.m_blPersist == true)
                    {
                        DataSet dtSet = m_appVariables.dbManager.getRowFromDB(this.strFolderID, p_strMessageIndex);
                        ViewProp = getMailTableProperties(dtSet);
                    }
                    else if (m_dtabItems != null)
                    {
                        dRow = m_dtabItems.Select("FolderID = '" + this.strFolderID + "' and Id = '" + p_strMessageIndex + "'");
                        if (dRow != null)
                        {
                            if (dRow.Length > 0)
                            {
                                dtRow = dRow[0];
                                objParam.strFrom = dtRow["From"].ToString();
                                objParam.strSubject = dtRow["Subject"].ToString();
                                ViewProp = getMailTableProperties(dtRow);
                            }
                        }
                    }
                    p_emailItemWorker.SetPropertiesFromViewTable(ViewProp);
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
        }


        /// <summary>
        /// Finds Read value from our hashap and tag it with mailitem object
        /// </summary>
        /// <param name="p_strMessageIndex">Message Index in the database</param>
        /// <returns>
        ///     void
        /// </returns>
        internal void SetMailProperties(string p_strMessageIndex, MsgParam objParam, 
            ref EmailItemWorker p_emailItemWorker, ref bool f_bIsMessageFound)
        {
            // Same lookup as the private overload; the one difference is that the caller's
            // f_bIsMessageFound goes by ref to the worker's SetPropertiesFromViewTable overload.
            try
            {
                DataRow[] dRow = null;
                DataRow dtRow = null;
                ViewTableMailProperties ViewProp = null;
                if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (m_dtabItems == null && m_appVariables.m_blPersist == true)
                    {
                        DataSet dtSet = m_appVariables.dbManager.getRowFromDB(this.strFolderID, p_strMessageIndex);
                        ViewProp = getMailTableProperties(dtSet);
                    }
                    else if (m_dtabItems != null)
                    {
                        dRow = m_dtabItems.Select("FolderID = '" + this.strFolderID + "' and Id = '" + p_strMessageIndex + "'");
                        if (dRow != null)
                        {
                            if (dRow.Length > 0)
                            {
                                dtRow = dRow[0];
                                objParam.strFrom = dtRow["From"].ToString();
                                objParam.strSubject = dtRow["Subject"].ToString();
                                ViewProp = getMailTableProperties(dtRow);
                            }
                        }
                    }
                    p_emailItemWorker.SetPropertiesFromViewTable(ViewProp, ref f_bIsMessageFound);
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Builds mail properties from a DataSet's first table. Each non-null row creates a fresh
        /// object, so with several rows the last one wins, and with no rows the result is null. An
        /// absent column leaves its property unset. Read is true only for the text "TRUE" in any
        /// case, and any other non-empty text gives false. A parse error is logged, and the object
        /// is returned with the fields filled before the error.
        /// </summary>
        private ViewTableMailProperties getMailTableProperties(DataSet p_dtSet)
        {
            ViewTableMailProperties ViewProp = null;
            try
            {
                foreach (DataRow dtrow in p_dtSet.Tables[0].Rows)
                {
                    if (dtrow != null)
                    {
                        ViewProp = new ViewTableMailProperties();

                        // DateTime.Parse works on the cell's text form, so the result follows the
                        // current culture's date format.
                        if (dtrow.Table.Columns.Contains("Date") && dtrow["Date"] != null && dtrow["Date"] != DBNull.Value)
                            ViewProp.Date = DateTime.Parse(dtrow["Date"].ToString());

                        if (dtrow.Table.Columns.Contains("Subject") && dtrow["Subject"] != null)
                            ViewProp.Subject = dtrow["Subject"].ToString();

                        if (dtrow.Table.Columns.Contains("From") && dtrow["From"] != null)
                            ViewProp.From = dtrow["From"].ToString();

                        if (dtrow.Table.Columns.Contains("MessageID") && dtrow["MessageID"] != null)
                            ViewProp.MessageID = dtrow["MessageID"].ToString();
                        // Size needs non-empty text: "1024" gives 1024, while text such as "1.5"
                        // throws, which ends the loop and returns the object as filled so far.
                        if (dtrow.Table.Columns.Contains("Size") && dtrow["Size"] != null && !string.IsNullOrEmpty(dtrow["Size"].ToString()))
                            ViewProp.Size = Convert.ToInt32(dtrow["Size"].ToString());
                        if (dtrow.Table.Columns.Contains("Read") && dtrow["Read"] != null && !string.IsNullOrEmpty(dtrow["Read"].ToString()))
                        {
                            if (dtrow["Read"].ToString().ToUpper() == "TRUE")
                                ViewProp.Read = true;
                            else
                                ViewProp.Read = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return ViewProp;
        }

        /// <summary>
        /// Single-row counterpart of the DataSet overload. A null row gives null; otherwise a new
        /// object is filled from the same optional columns plus Importance.
        /// </summary>
        private ViewTableMailProperties getMailTableProperties(DataRow p_dtRow)
        {
            ViewTableMailProperties ViewProp = null;
            try
            {
                if (p_dtRow != null)
                {
                    ViewProp = new ViewTableMailProperties();
                    if (p_dtRow.Table.Columns.Contains("Date") && p_dtRow["Date"] != null && p_dtRow["Date"] != DBNull.Value)
                        ViewProp.Date = DateTime.Parse(p_dtRow["Date"].ToString());

                    if (p_dtRow.Table.Columns.Contains("Subject") && p_dtRow["Subject"] != null)
                        ViewProp.Subject = p_dtRow["Subject"].ToString();

                    if (p_dtRow.Table.Columns.Contains("From") && p_dtRow["From"] != null)
                        ViewProp.From = p_dtRow["From"].ToString();

                    if (p_dtRow.Table.Columns.Contains("MessageID") && p_dtRow["MessageID"] != null)
                        ViewProp.MessageID = p_dtRow["MessageID"].ToString();

                    if (p_dtRow.Table.Columns.Contains("Size") && p_dtRow["Size"] != null && !string.IsNullOrEmpty(p_dtRow["Size"].ToString()))
                        ViewProp.Size = Convert.ToInt32(p_dtRow["Size"].ToString());

                    if (p_dtRow.Table.Columns.Contains("Read") && p_dtRow["Read"] != null && !string.IsNullOrEmpty(p_dtRow["Read"].ToString()))
                    {
                        if (p_dtRow["Read"].ToString().ToUpper() == "TRUE")
                            ViewProp.Read = true;
                        else
                            ViewProp.Read = false;
                    }
                    // Importance goes through Int32 and back to text, so a stored 2 and a stored
                    // "2" both become "2"; a non-numeric value throws and is logged.
                    if (p_dtRow.Table.Columns.Contains("Importance") && p_dtRow["Importance"] != null && !string.IsNullOrEmpty(p_dtRow["Importance"].ToString()))
                        ViewProp.Importance = Convert.ToInt32(p_dtRow["Importance"]).ToString();
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return ViewProp;
        }

        /// <summary>
        /// Builds calendar properties from the rows of a DataSet's first table, and the last
        /// non-null row wins. Start and end times are read only when the format version is not
        /// EXCHANGE2010, and only from present, non-DBNull columns. Subject is read without a
        /// column check, so a table without it throws. The error is logged and the object built so
        /// far is returned.
        /// </summary>
        private ViewTableCalendarProperties getCalendarTableProperties(DataSet p_dtSet)
        {
            ViewTableCalendarProperties ViewProp = null;
            try
            {
                foreach (DataRow dtrow in p_dtSet.Tables[0].Rows)
                {
                    if (dtrow != null)
                    {
                        ViewProp = new ViewTableCalendarProperties();
                        if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2010)
                        {
                            if (dtrow.Table.Columns.Contains("Start Time") && dtrow["Start Time"] != null && dtrow["Start Time"] != DBNull.Value)
                            {
                                DateTime tempTime = DateTime.Parse(dtrow["Start Time"].ToString());
                                ViewProp.StartTime = tempTime;
                            }
                            if (dtrow.Table.Columns.Contains("End Time") && dtrow["End Time"] != null && dtrow["End Time"] != DBNull.Value)
                            {
                                DateTime tempTime = DateTime.Parse(dtrow["End Time"].ToString());
                                ViewProp.EndTime = tempTime;
                            }
                        }
                        if (dtrow["Subject"] != null)
                            ViewProp.Subject = dtrow["Subject"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }

            return ViewProp;
        }

        /// <summary>
        /// Same rules as the DataSet overload for one row, plus RequiredAttendees,
        /// OptionalAttendees and Resources. These four columns are read without a Contains check,
        /// so the first absent one stops the filling, and the partial object is returned after
        /// logging. A DBNull cell is not null, so it is stored as an empty string.
        /// </summary>
        private ViewTableCalendarProperties getCalendarTableProperties(DataRow p_dtRow)
        {
            ViewTableCalendarProperties ViewProp = null;
            try
            {
                if (p_dtRow != null)
                {
                    ViewProp = new ViewTableCalendarProperties();
                    if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2010)
                    {
                        if (p_dtRow.Table.Columns.Contains("Start Time") && p_dtRow["Start Time"] != null && p_dtRow["Start Time"] != DBNull.Value)
                        {
                            DateTime tempTime = DateTime.Parse(p_dtRow["Start Time"].ToString());
                            ViewProp.StartTime = tempTime;
                        }

                        if (p_dtRow.Table.Columns.Contains("End Time") && p_dtRow["End Time"] != null && p_dtRow["End Time"] != DBNull.Value)
                        {
                            DateTime tempTime = DateTime.Parse(p_dtRow["End Time"].ToString());
                            ViewProp.EndTime = tempTime;
                        }
                    }
                    if (p_dtRow["Subject"] != null)
                        ViewProp.Subject = p_dtRow["Subject"].ToString();

                    if (p_dtRow["RequiredAttendees"] != null)
                        ViewProp.RequiredAttendees = p_dtRow["RequiredAttendees"].ToString();

                    if (p_dtRow["OptionalAttendees"] != null)
                        ViewProp.OptionalAttendees = p_dtRow["OptionalAttendees"].ToString();

                    if (p_dtRow["Resources"] != null)
                        ViewProp.Resources = p_dtRow["Resources"].ToString();
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }

            return ViewProp;
        }


        /// <summary>
        /// Reads a calendar row from a reader whose column names carry a "1" suffix, with
        /// underscores for spaces, as getCreateTableQuery builds them: "Start Time" becomes
        /// "Start_Time1". GetColValue gives null for absent or DBNull columns, and dates are parsed
        /// only when text is present. The reader must already sit on a row, as getRowFromDB leaves
        /// it; otherwise every column comes back null.
        /// </summary>
        private ViewTableCalendarProperties getCalendarTableProperties(IDataReader f_objData)
        {
            ViewTableCalendarProperties ViewProp = null;
            try
            {
                ViewProp = new ViewTableCalendarProperties();
                ViewProp.Id = GetColValue(f_objData, "Id1");
                ViewProp.Type = GetColValue(f_objData, "Type1");
                ViewProp.FolderId = GetColValue(f_objData, "Folder_Id1");
                ViewProp.Subject = GetColValue(f_objData, "Subject1");
                if (!String.IsNullOrEmpty(GetColValue(f_objData, "Start_Time1")))
                    ViewProp.StartTime = DateTime.Parse(GetColValue(f_objData, "Start_Time1"));
                if (!String.IsNullOrEmpty(GetColValue(f_objData, "Date1")))
                    ViewProp.Date = DateTime.Parse(GetColValue(f_objData, "Date1"));
                if (!String.IsNullOrEmpty(GetColValue(f_objData, "End_Time1")))
                    ViewProp.EndTime = DateTime.Parse(GetColValue(f_objData, "End_Time1"));
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return ViewProp;
        }

        /// <summary>
        /// Task view rows contribute only Subject, and only when that column exists; a null row
        /// gives null.
        /// </summary>
        private ViewTableTaskProperties getTaskTableProperties(DataRow p_dtRow)
        {
            ViewTableTaskProperties ViewProp = null;

            try
            {
                if (p_dtRow != null)
                {
                    ViewProp = new ViewTableTaskProperties();
                    if (p_dtRow.Table.Columns.Contains("Subject") && p_dtRow["Subject"] != null)
                        ViewProp.Subject = p_dtRow["Subject"].ToString();
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }

            return ViewProp;
        }

        /// <summary>
        /// Reads Subject1 from a reader that sits on a row. An absent column gives a null subject
        /// rather than an error, and the returned object is never null.
        /// </summary>
        private ViewTableTaskProperties getTaskTableProperties(IDataReader f_objData)
        {
            ViewTableTaskProperties ViewProp = null;
            try
            {
                ViewProp = new ViewTableTaskProperties();
                ViewProp.Subject = GetColValue(f_objData, "Subject1");
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return ViewProp;
        }

        /// <summary>
        /// Unlike the mail and calendar DataSet readers, the object is created before the loop, so
        /// it is returned even for an empty table. With several rows, the last row's Subject1 wins.
        /// A table without Subject1 throws on the first row and the error is logged.
        /// </summary>
        private ViewTableTaskProperties getTaskTableProperties(DataSet f_objData)
        {
            ViewTableTaskProperties ViewProp = null;
            try
            {
                ViewProp = new ViewTableTaskProperties();
                foreach (DataRow dtrow in f_objData.Tables[0].Rows)
                {
                    ViewProp.Subject = dtrow["Subject1"].ToString();
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return ViewProp;
        }

        /// <summary>
        /// Mirrors the task DataRow reader: journal rows contribute only Subject, guarded by a
        /// column check.
        /// </summary>
        private ViewTableJournalProperties getJournalTableProperties(DataRow p_dtRow)
        {
            ViewTableJournalProperties ViewProp = null;

            try
            {
                if (p_dtRow != null)
                {
                    ViewProp = new ViewTableJournalProperties();
                    if (p_dtRow.Table.Columns.Contains("Subject") && p_dtRow["Subject"] != null)
                        ViewProp.Subject = p_dtRow["Subject"].ToString();
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }

            return ViewProp;
        }

        /// <summary>
        /// Mirrors the task reader version: Subject1 becomes the subject, and null when absent.
        /// </summary>
        private ViewTableJournalProperties getJournalTableProperties(IDataReader f_objData)
        {
            ViewTableJournalProperties ViewProp = null;
            try
            {
                ViewProp = new ViewTableJournalProperties();
                ViewProp.Subject = GetColValue(f_objData, "Subject1");
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return ViewProp;
        }

        /// <summary>
        /// Mirrors the task DataSet version: a non-null object even for zero rows, with the last
        /// row's Subject1 kept.
        /// </summary>
        private ViewTableJournalProperties getJournalTableProperties(DataSet f_objData)
        {
            ViewTableJournalProperties ViewProp = null;
            try
            {
                ViewProp = new ViewTableJournalProperties();
                foreach (DataRow dtrow in f_objData.Tables[0].Rows)
                {
                    ViewProp.Subject = dtrow["Subject1"].ToString();
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return ViewProp;
        }

        /// <summary>
        /// Reader counterpart of the mail readers, covering more columns. Id, From, Subject, Type,
        /// FolderID, attachment flag, importance, follow-up, sensitivity and message ID are copied
        /// as text. Size, Date and Read are converted only when text is present. Read uses
        /// Convert.ToBoolean, so only "True" or "False" in any case parse; other text throws, and
        /// the object is returned as filled before that point.
        /// </summary>
        private ViewTableMailProperties getMailTableProperties(IDataReader f_objData)
        {
            ViewTableMailProperties ViewProp = null;

            try
            {
                ViewProp = new ViewTableMailProperties();
                ViewProp.Id = GetColValue(f_objData, "Id1");
                ViewProp.From = GetColValue(f_objData, "From1");
                ViewProp.Subject = GetColValue(f_objData, "Subject1");
                ViewProp.Type = GetColValue(f_objData, "Type1");
                ViewProp.FolderID = GetColValue(f_objData, "FolderID1");
                ViewProp.HasAttachment = GetColValue(f_objData, "Has_Attachment1");
                ViewProp.Importance = GetColValue(f_objData, "Importance1");
                ViewProp.FollowUp = GetColValue(f_objData, "FollowUp1");
                ViewProp.Sensitivity = GetColValue(f_objData, "Sensitivity1");
                ViewProp.MessageID = GetColValue(f_objData, "MessageID1");
                if (!String.IsNullOrEmpty(GetColValue(f_objData, "Size1")))
                    ViewProp.Size = Convert.ToInt32(GetColValue(f_objData, "Size1"));
                if (!String.IsNullOrEmpty(GetColValue(f_objData, "Date1")))
                    ViewProp.Date = DateTime.Parse(GetColValue(f_objData, "Date1"));
                if (!String.IsNullOrEmpty(GetColValue(f_objData, "Read1")))
                    ViewProp.Read = Convert.ToBoolean(GetColValue(f_objData, "Read1"));
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return ViewProp;
        }

        /// <summary>
        /// Returns a column value as text. It returns null when the reader is null, when the value
        /// is null or DBNull, or when the indexer throws. Callers treat null and empty alike
        /// through String.IsNullOrEmpty.
        /// </summary>
        private string GetColValue(IDataReader f_objData, string colName)
        {
            string val = null;
            try
            {
                if (f_objData != null && f_objData[colName] != null && f_objData[colName] != DBNull.Value)
                    val = f_objData[colName].ToString();
            }
            catch (Exception) { }
            return val;
        }

        /// <summary>
        /// Getter for Message as Calendar object.
        /// </summary>
        /// <param name="p_strMessageIndex">Index/ID of message</param>
        /// <param name="p_objMAPIMessageObj">Contains message as MAPI object.</param>
        /// <returns>TRUE if Success, FALSE otherwise.</returns>
        public bool GetCalendar(object[] p_itemArray, out TORTEZA.DalvoNix.GenericMessageItem p_genericMessageItem,
                                out EdbEngine.EdbMessageOffset p_edbMessageOffset,
                                out ArrayList p_attachOffsetList)
        {
            // Calendar version of the Get* flow, using the static EdbCalendar.m_hshCalendarMap and
            // the default class IPM.Appointment. For versions other than EXCHANGE2013, cell 2
            // overrides the class when present. For EXCHANGE2013, cell 1 is the logon mailbox ID
            // used as the lookup key. After retrieval, an AppointmentItem gets its recurrence,
            // time zone and recurrence string prepared.
            Boolean retVal = false;
            String msgClass = "IPM.Appointment";
            p_genericMessageItem = null;
            p_edbMessageOffset = null;
            p_attachOffsetList = null;
            String tableName = "";
            string p_strMessageIndex = string.Empty;
            string logonMailboxId = string.Empty;
            try
            {
                if (p_itemArray[0] != null)
                    p_strMessageIndex = p_itemArray[0].ToString();

                if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (p_itemArray.Length > 2)
                    {
                        if (p_itemArray[2] != null && !string.IsNullOrEmpty(p_itemArray[2].ToString()))
                            msgClass = p_itemArray[2].ToString();
                    }
                }

                if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (p_itemArray[1] != null)
                        logonMailboxId = p_itemArray[1].ToString();
                }

                if (!string.IsNullOrEmpty(p_strMessageIndex))
                {
                    // The calendar map is static on EdbCalendar, so an index already marked by any
                    // folder is skipped here with a false result.
                    if (EdbCalendar.m_hshCalendarMap.Contains(p_strMessageIndex) != true)
                    {
                        // Here the table choice keys on EXCHANGE2013 rather than EXCHANGE2016CU7:
                        // the 2013 format reads Message_ plus the mailbox ID, and every other
                        // version uses a Body- table or Msg by page size.
                        if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                        {
                            if (m_appVariables.m_intPageSize == 32768)
                            {
                                if (m_appVariables.isPublicFolderScan)
                                    tableName = "Body-" + EdbMailbox.GetFormattedId(this.strFolderID);
                                else
                                    tableName = "Body-" + EdbMailbox.GetFormattedId(this.strMailboxId);
                            }
                            else
                                tableName = "Msg";
                        }
                        else
                        {
                            tableName = "Message_" + strMailboxId;
                        }
                        MsgParam objParam = new MsgParam();
                        // The marker is written before the lookup; GetGenericMessage below runs
                        // only when FindRecord succeeds and the key is still present, and it
                        // clears the key.
                        EdbCalendar.m_hshCalendarMap[p_strMessageIndex] = enmMessageRecoveryAs.RECOVER_AS_EDB_MESSAGE_OBJ;
                        if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013 && !string.IsNullOrEmpty(logonMailboxId))
                            retVal = EdbTable.FindRecord(tableName, logonMailboxId, ref objParam, ref msgClass, m_appVariables);
                        else
                        retVal = EdbTable.FindRecord(tableName, p_strMessageIndex, ref objParam, ref msgClass, m_appVariables);
                        if (retVal == true && EdbCalendar.m_hshCalendarMap.Contains(p_strMessageIndex))
                        {
                            GetGenericMessage(p_strMessageIndex, ref p_genericMessageItem,
                                                ref p_edbMessageOffset, ref p_attachOffsetList,
                                                ref objParam, ref EdbCalendar.m_hshCalendarMap, enmHashMap.CALENDAR);
                        }

                        // These steps run only when an AppointmentItem came back. A non-empty
                        // RecurrenceState marks the item recurring and passes it to setRecuurence.
                        // setTimeZone runs for every appointment. SetRecurrenceString runs only
                        // when no recurrence string exists yet, so a string already set is kept.
                        SysReader2CommanMethods objReaderBase = new SysReader2CommanMethods();
                        MailManipulator objMailManipulator = new MailManipulator();
                        AppointmentItem itemdd = p_genericMessageItem as AppointmentItem;
                        if (itemdd != null)
                        {
                            if (!String.IsNullOrEmpty(itemdd.RecurrenceState))
                            {
                                itemdd.IsRecurring = true;
                                objReaderBase.setRecuurence(itemdd);
                            }
                            objReaderBase.setTimeZone(ref itemdd);
                            if (String.IsNullOrEmpty(itemdd.RecurrenceString))
                                objMailManipulator.SetRecurrenceString(ref itemdd);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return retVal;
        }

        /// <summary>
        /// Getter for Message as Calendar object.
        /// </summary>
        /// <param name="p_strMessageIndex">Index/ID of message</param>
        /// <param name="p_objMAPIMessageObj">Contains message as MAPI object.</param>
        /// <returns>TRUE if Success, FALSE otherwise.</returns>
        public bool GetCalendar(DataRow p_dataRow, out TORTEZA.DalvoNix.GenericMessageItem p_genericMessageItem,
                                out EdbEngine.EdbMessageOffset p_edbMessageOffset,
                                out ArrayList p_attachOffsetList)
        {
            // DataRow counterpart of the object[] overload. The class comes from a Type column,
            // else from cell 2, else from the first string cell beginning with "ipm". The index is
            // used uncut here, unlike in the DataRow mail overload.
            Boolean retVal = false;
            String msgClass = "IPM.Appointment";
            p_genericMessageItem = null;
            p_edbMessageOffset = null;
            p_attachOffsetList = null;
            String tableName = "";
            string p_strMessageIndex = string.Empty;
            string logonMailboxId = string.Empty;
            try
            {
                if (p_dataRow.ItemArray[0] != null)
                    p_strMessageIndex = p_dataRow.ItemArray[0].ToString();

                if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (p_dataRow != null && p_dataRow.Table.Columns.Contains("Type"))
                        msgClass = (string)p_dataRow["Type"];
                    else
                    {
                        if (p_dataRow.ItemArray.Length > 2)
                        {
                            if (p_dataRow.ItemArray[2] != null && !string.IsNullOrEmpty(p_dataRow.ItemArray[2].ToString()))
                                msgClass = p_dataRow.ItemArray[2].ToString();
                        }
                        try
                        {
                            if (!string.IsNullOrEmpty(msgClass) && !msgClass.StartsWith("ipm", StringComparison.OrdinalIgnoreCase))
                            {
                                foreach (var itemInArray in p_dataRow.ItemArray)
                                {
                                    if (itemInArray != null && itemInArray.GetType() == typeof(string))
                                    {
                                        string val = itemInArray.ToString();
                                        if (val.StartsWith("ipm", StringComparison.OrdinalIgnoreCase))
                                        {
                                            msgClass = val;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        {

                        }
                    }
                }

                if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (p_dataRow.ItemArray[1] != null)
                        logonMailboxId = p_dataRow.ItemArray[1].ToString();
                }

                if (!string.IsNullOrEmpty(p_strMessageIndex))
                {
                    if (EdbCalendar.m_hshCalendarMap.Contains(p_strMessageIndex) != true)
                    {
                        if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                        {
                            if (m_appVariables.m_intPageSize == 32768)
                            {
                                if (m_appVariables.isPublicFolderScan)
                                    tableName = "Body-" + EdbMailbox.GetFormattedId(this.strFolderID);
                                else
                                    tableName = "Body-" + EdbMailbox.GetFormattedId(this.strMailboxId);
                            }
                            else
                                tableName = "Msg";
                        }
                        else
                        {
                            tableName = "Message_" + strMailboxId;
                        }
                        MsgParam objParam = new MsgParam();
                        EdbCalendar.m_hshCalendarMap[p_strMessageIndex] = enmMessageRecoveryAs.RECOVER_AS_EDB_MESSAGE_OBJ;
                        // Lookup key choice as in the other Get* methods: the logon mailbox ID for
                        // EXCHANGE2013 when present, otherwise the message index.
                        if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013 && !string.IsNullOrEmpty(logonMailboxId))
                            retVal = EdbTable.FindRecord(tableName, logonMailboxId, ref objParam, ref msgClass, m_appVariables);
                        else
                            retVal = EdbTable.FindRecord(tableName, p_strMessageIndex, ref objParam, ref msgClass, m_appVariables);
                        if (retVal == true && EdbCalendar.m_hshCalendarMap.Contains(p_strMessageIndex))
                        {
                            GetGenericMessage(p_strMessageIndex, ref p_genericMessageItem,
                                                ref p_edbMessageOffset, ref p_attachOffsetList,
                                                ref objParam, ref EdbCalendar.m_hshCalendarMap, enmHashMap.CALENDAR);
                        }

                        // The same appointment preparation as the object[] overload: recurrence
                        // when RecurrenceState has text, time zone always, and a recurrence string
                        // only when none is set.
                        SysReader2CommanMethods objReaderBase = new SysReader2CommanMethods();
                        MailManipulator objMailManipulator = new MailManipulator();
                        AppointmentItem itemdd = p_genericMessageItem as AppointmentItem;
                        if (itemdd != null)
                        {
                            if (!String.IsNullOrEmpty(itemdd.RecurrenceState))
                            {
                                itemdd.IsRecurring = true;
                                objReaderBase.setRecuurence(itemdd);
                            }
                            objReaderBase.setTimeZone(ref itemdd);
                            if (String.IsNullOrEmpty(itemdd.RecurrenceString))
                                objMailManipulator.SetRecurrenceString(ref itemdd);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return retVal;
        }

        /// <summary>
        /// Finds CountryName and RecurringState value from our hashap and tag it with calendar object
        /// </summary>
        /// <param name="p_strMessageIndex">Message Index in the database</param>
        /// <returns>
        ///     void
        /// </returns>
        private void SetCalendarProperties(string p_strMessageIndex, ref EdbCalendar p_objEdbCalendar)
        {
            // Applies view-table calendar values to a calendar worker, except for EXCHANGE2013.
            // With persistence on and no cached rows, the row comes from dbManager. Otherwise the
            // cached rows are filtered on Id alone, without the folder ID that the mail and task
            // lookups add, and the first match is used. ViewProp is passed on even when it is
            // null.
            try
            {
                DataRow[] dRow = null;
                DataRow dRowItem = null;
                DataSet dtSet = null;
                ViewTableCalendarProperties ViewProp = null;
                if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (m_dtabItems == null && m_appVariables.m_blPersist == true)
                    {
                        dtSet = m_appVariables.dbManager.getRowFromDB(m_strFolderID, p_strMessageIndex);
                        ViewProp = getCalendarTableProperties(dtSet);
                    }
                    else if (m_dtabItems != null)
                    {
                        dRow = m_dtabItems.Select("Id = '" + p_strMessageIndex + "'");
                        if (dRow != null)
                        {
                            if (dRow.Length > 0)
                            {
                                dRowItem = dRow[0];
                                ViewProp = getCalendarTableProperties(dRowItem);
                            }
                        }
                    }

                    if (p_objEdbCalendar != null)
                        p_objEdbCalendar.SetPropertiesFromViewTable(ViewProp);
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Runs a SELECT against this folder's Tab table and returns the open reader, moved to its
        /// first row. The command is stored in the shared m_appVariables.m_objCommand inside
        /// lock_Transaction, so the next caller replaces it. The caller owns the returned reader;
        /// on error the method logs and returns null or the reader obtained so far.
        /// </summary>
        private IDataReader getRowFromDB(string p_query)
        {
            IDataReader iReader = null;
            try
            {
                // Example: folder ID "0A01" and query "Id1 = '5'" give "select * from Tab0A01
                // where Id1 = '5'"; the Tab naming matches getCreateTableQuery.
                string sqlQuery = "select * from Tab" + m_strFolderID + " where " + p_query;
                lock (m_appVariables.lock_Transaction)
                {
                    m_appVariables.m_objCommand = m_appVariables.m_objConnection.CreateCommand();
                    m_appVariables.m_objCommand.CommandText = sqlQuery;
                    iReader = m_appVariables.m_objCommand.ExecuteReader();
                }

                // Read moves to the first row, so the IDataReader readers above can index columns
                // at once; with no rows, GetColValue turns each column access into null.
                if (iReader != null)
                    iReader.Read();
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return iReader;
        }

        /// <summary>
        /// Retrives the Contact and Distribution list
        /// </summary>
        /// <param name="p_strMessageIndex">Message Index in the database</param>
        /// <param name="p_genericMessageItem">Contact object to be filled</param>
        /// <param name="p_edbMessageOffset">Used for getting the Calendar´s Possion in the database</param>
        /// <param name="p_attachOffsetList">Used for getting the Attachment´s Possion list in the database</param>
        /// <returns>
        ///     True: If given message index record is successfully retrived
        ///     False : other wise
        /// </returns>
        public bool GetContact(object[] p_itemArray, out TORTEZA.DalvoNix.GenericMessageItem p_genericMessageItem,
                                out EdbEngine.EdbMessageOffset p_edbMessageOffset,
                                out ArrayList p_attachOffsetList)
        {
            // Contact flow using the static EdbContact.m_hshContactMap and the default class
            // IPM.Contact. Cell 1 plays two roles: for versions other than EXCHANGE2013 it
            // overrides the class, and for EXCHANGE2013 it is the logon mailbox ID.
            // GetGenericMessage rebuilds an empty FullName, or returns a distribution list when
            // the worker holds no contact.
            Boolean retVal = false;
            String msgClass = "IPM.Contact";
            p_genericMessageItem = null;
            p_edbMessageOffset = null;
            p_attachOffsetList = null;
            String tableName = "";
            string p_strMessageIndex = string.Empty;
            string logonMailboxId = string.Empty;
            try
            {
                if (p_itemArray[0] != null)
                    p_strMessageIndex = p_itemArray[0].ToString();

                if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (p_itemArray.Length > 1)
                    {
                        if (p_itemArray[1] != null && !string.IsNullOrEmpty(p_itemArray[1].ToString()))
                        {
                            msgClass = p_itemArray[1].ToString();
                        }
                    }
                }

                if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (p_itemArray[1] != null)
                        logonMailboxId = p_itemArray[1].ToString();
                }

                if (!string.IsNullOrEmpty(p_strMessageIndex))
                {
                    if (EdbContact.m_hshContactMap.Contains(p_strMessageIndex) != true)
                    {
                        // Table choice as in GetCalendar: Message_ plus the mailbox ID for
                        // EXCHANGE2013, and a Body- table or Msg by page size otherwise.
                        if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                        {
                            if (m_appVariables.m_intPageSize == 32768)
                            {
                                if (m_appVariables.isPublicFolderScan)
                                    tableName = "Body-" + EdbMailbox.GetFormattedId(this.strFolderID);
                                else
                                    tableName = "Body-" + EdbMailbox.GetFormattedId(this.strMailboxId);
                            }
                            else
                                tableName = "Msg";
                        }
                        else
                        {
                            tableName = "Message_" + strMailboxId;
                        }
                        MsgParam objParam = new MsgParam();
                        // The contact map is static, so the marker guards the index across all
                        // folders until GetGenericMessage removes it.
                        EdbContact.m_hshContactMap[p_strMessageIndex] = enmMessageRecoveryAs.RECOVER_AS_EDB_MESSAGE_OBJ;
                        if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013 && !string.IsNullOrEmpty(logonMailboxId))
                            retVal = EdbTable.FindRecord(tableName, logonMailboxId, ref objParam, ref msgClass, m_appVariables);
                        else
                        retVal = EdbTable.FindRecord(tableName, p_strMessageIndex, ref objParam, ref msgClass, m_appVariables);
                        if (retVal == true && EdbContact.m_hshContactMap.Contains(p_strMessageIndex))
                        {
                            GetGenericMessage(p_strMessageIndex, ref p_genericMessageItem,
                                                ref p_edbMessageOffset, ref p_attachOffsetList,
                                                ref objParam, ref EdbContact.m_hshContactMap, enmHashMap.CONTACT);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return retVal;
        }

        /// <summary>
        /// Retrives the Contact and Distribution list
        /// </summary>
        /// <param name="p_strMessageIndex">Message Index in the database</param>
        /// <param name="p_genericMessageItem">Contact object to be filled</param>
        /// <param name="p_edbMessageOffset">Used for getting the Calendar´s Possion in the database</param>
        /// <param name="p_attachOffsetList">Used for getting the Attachment´s Possion list in the database</param>
        /// <returns>
        ///     True: If given message index record is successfully retrived
        ///     False : other wise
        /// </returns>
        public bool GetContact(DataRow p_dataRow, out TORTEZA.DalvoNix.GenericMessageItem p_genericMessageItem,
                                out EdbEngine.EdbMessageOffset p_edbMessageOffset,
                                out ArrayList p_attachOffsetList)
        {
            // DataRow counterpart of the object[] contact overload. The class comes from a Type
            // column, cell 2 or the "ipm" scan, and cell 1 is the logon mailbox ID for
            // EXCHANGE2013.
            Boolean retVal = false;
            String msgClass = "IPM.Contact";
            p_genericMessageItem = null;
            p_edbMessageOffset = null;
            p_attachOffsetList = null;
            String tableName = "";
            string p_strMessageIndex = string.Empty;
            string logonMailboxId = string.Empty;
            try
            {
                if (p_dataRow.ItemArray[0] != null)
                    p_strMessageIndex = p_dataRow.ItemArray[0].ToString();

                if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (p_dataRow != null && p_dataRow.Table.Columns.Contains("Type"))
                        msgClass = (string)p_dataRow["Type"];
                    else
                    {
                        if (p_dataRow.ItemArray.Length > 2)
                        {
                            if (p_dataRow.ItemArray[2] != null && !string.IsNullOrEmpty(p_dataRow.ItemArray[2].ToString()))
                                msgClass = p_dataRow.ItemArray[2].ToString();
                        }
                        try
                        {
                            if (!string.IsNullOrEmpty(msgClass) && !msgClass.StartsWith("ipm", StringComparison.OrdinalIgnoreCase))
                            {
                                foreach (var itemInArray in p_dataRow.ItemArray)
                                {
                                    if (itemInArray != null && itemInArray.GetType() == typeof(string))
                                    {
                                        string val = itemInArray.ToString();
                                        if (val.StartsWith("ipm", StringComparison.OrdinalIgnoreCase))
                                        {
                                            msgClass = val;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        {

                        }
                    }
                }

                if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (p_dataRow.ItemArray[1] != null)
                        logonMailboxId = p_dataRow.ItemArray[1].ToString();
                }

                if (!string.IsNullOrEmpty(p_strMessageIndex))
                {
                    if (EdbContact.m_hshContactMap.Contains(p_strMessageIndex) != true)
                    {
                        if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                        {
                            if (m_appVariables.m_intPageSize == 32768)
                            {
                                if (m_appVariables.isPublicFolderScan)
                                    tableName = "Body-" + EdbMailbox.GetFormattedId(this.strFolderID);
                                else
                                    tableName = "Body-" + EdbMailbox.GetFormattedId(this.strMailboxId);
                            }
                            else
                                tableName = "Msg";
                        }
                        else
                        {
                            tableName = "Message_" + strMailboxId;
                        }
                        MsgParam objParam = new MsgParam();
                        // The marker precedes the lookup; a failed lookup leaves it in place, so
                        // the same index is skipped on later calls.
                        EdbContact.m_hshContactMap[p_strMessageIndex] = enmMessageRecoveryAs.RECOVER_AS_EDB_MESSAGE_OBJ;
                        if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013 && !string.IsNullOrEmpty(logonMailboxId))
                            retVal = EdbTable.FindRecord(tableName, logonMailboxId, ref objParam, ref msgClass, m_appVariables);
                        else
                        retVal = EdbTable.FindRecord(tableName, p_strMessageIndex, ref objParam, ref msgClass, m_appVariables);
                        if (retVal == true && EdbContact.m_hshContactMap.Contains(p_strMessageIndex))
                        {
                            GetGenericMessage(p_strMessageIndex, ref p_genericMessageItem,
                                                ref p_edbMessageOffset, ref p_attachOffsetList,
                                                ref objParam, ref EdbContact.m_hshContactMap, enmHashMap.CONTACT);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return retVal;
        }

        /// <summary>
        /// Getter for Message as Journal object.
        /// </summary>
        /// <param name="p_strMessageIndex">Index/ID of message</param>
        /// <param name="p_objMAPIMessageObj">Contains message as MAPI object.</param>
        /// <returns>TRUE if Success, FALSE otherwise.</returns>
        public bool GetJournal(object[] p_itemArray, out TORTEZA.DalvoNix.GenericMessageItem p_genericMessageItem,
                                out EdbEngine.EdbMessageOffset p_edbMessageOffset,
                                out ArrayList p_attachOffsetList)
        {
            // Journal flow using the static EdbJounal.m_hshJournalMap and the default class
            // IPM.Journal. For versions other than EXCHANGE2013, cell 4 overrides the class when
            // present; for EXCHANGE2013, cell 1 is the logon mailbox ID. SetJournalProperties
            // fills view-table values during the hand-off in GetGenericMessage.
            Boolean retVal = false;
            String msgClass = "IPM.Journal";
            String tableName = "";
            p_genericMessageItem = null;
            p_edbMessageOffset = null;
            p_attachOffsetList = null;

            string p_strMessageIndex = string.Empty;
            string logonMailboxId = string.Empty;
            try
            {
                if (p_itemArray[0] != null)
                    p_strMessageIndex = p_itemArray[0].ToString();

                if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (p_itemArray.Length > 4)
                    {
                        if (p_itemArray[4] != null && !string.IsNullOrEmpty(p_itemArray[4].ToString()))
                            msgClass = p_itemArray[4].ToString();
                    }
                }

                if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (p_itemArray[1] != null)
                        logonMailboxId = p_itemArray[1].ToString();
                }

                if (!string.IsNullOrEmpty(p_strMessageIndex))
                {
                    if (EdbJounal.m_hshJournalMap.Contains(p_strMessageIndex) != true)
                    {
                        if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                        {
                            if (m_appVariables.m_intPageSize == 32768)
                            {
                                if (m_appVariables.isPublicFolderScan)
                                    tableName = "Body-" + EdbMailbox.GetFormattedId(this.strFolderID);
                                else
                                    tableName = "Body-" + EdbMailbox.GetFormattedId(this.strMailboxId);
                            }
                            else
                                tableName = "Msg";
                        }
                        else
                        {
                            tableName = "Message_" + strMailboxId;
                        }
                        MsgParam objParam = new MsgParam();
                        // Marked before the lookup; GetGenericMessage takes the journal worker
                        // from the alternate map or this map and removes both entries.
                        EdbJounal.m_hshJournalMap[p_strMessageIndex] = enmMessageRecoveryAs.RECOVER_AS_EDB_MESSAGE_OBJ;
                        if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013 && !string.IsNullOrEmpty(logonMailboxId))
                            retVal = EdbTable.FindRecord(tableName, logonMailboxId, ref objParam, ref msgClass, m_appVariables);
                        else
                        retVal = EdbTable.FindRecord(tableName, p_strMessageIndex, ref objParam, ref msgClass, m_appVariables);
                        if (retVal == true && EdbJounal.m_hshJournalMap.Contains(p_strMessageIndex))
                        {
                            GetGenericMessage(p_strMessageIndex, ref p_genericMessageItem,
                                                ref p_edbMessageOffset, ref p_attachOffsetList,
                                                ref objParam, ref EdbJounal.m_hshJournalMap, enmHashMap.JOURNAL);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return retVal;
        }

        /// <summary>
        /// Getter for Message as Journal object.
        /// </summary>
        /// <param name="p_strMessageIndex">Index/ID of message</param>
        /// <param name="p_objMAPIMessageObj">Contains message as MAPI object.</param>
        /// <returns>TRUE if Success, FALSE otherwise.</returns>
        public bool GetJournal(DataRow p_dataRow, out TORTEZA.DalvoNix.GenericMessageItem p_genericMessageItem,
                                out EdbEngine.EdbMessageOffset p_edbMessageOffset,
                                out ArrayList p_attachOffsetList)
        {
            // DataRow counterpart of the object[] journal overload, with the class from a Type
            // column, cell 2 or the "ipm" scan.
            Boolean retVal = false;
            String msgClass = "IPM.Journal";
            String tableName = "";
            p_genericMessageItem = null;
            p_edbMessageOffset = null;
            p_attachOffsetList = null;

            string p_strMessageIndex = string.Empty;
            string logonMailboxId = string.Empty;
            try
            {
                if (p_dataRow.ItemArray[0] != null)
                    p_strMessageIndex = p_dataRow.ItemArray[0].ToString();

                if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (p_dataRow != null && p_dataRow.Table.Columns.Contains("Type"))
                        msgClass = (string)p_dataRow["Type"];
                    else
                    {
                        if (p_dataRow.ItemArray.Length > 2)
                        {
                            if (p_dataRow.ItemArray[2] != null && !string.IsNullOrEmpty(p_dataRow.ItemArray[2].ToString()))
                                msgClass = p_dataRow.ItemArray[2].ToString();
                        }
                        try
                        {
                            if (!string.IsNullOrEmpty(msgClass) && !msgClass.StartsWith("ipm", StringComparison.OrdinalIgnoreCase))
                            {
                                foreach (var itemInArray in p_dataRow.ItemArray)
                                {
                                    if (itemInArray != null && itemInArray.GetType() == typeof(string))
                                    {
                                        string val = itemInArray.ToString();
                                        if (val.StartsWith("ipm", StringComparison.OrdinalIgnoreCase))
                                        {
                                            msgClass = val;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        {

                        }
                    }
                }

                if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (p_dataRow.ItemArray[1] != null)
                        logonMailboxId = p_dataRow.ItemArray[1].ToString();
                }

                if (!string.IsNullOrEmpty(p_strMessageIndex))
                {
                    if (EdbJounal.m_hshJournalMap.Contains(p_strMessageIndex) != true)
                    {
                        if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                        {
                            if (m_appVariables.m_intPageSize == 32768)
                            {
                                if (m_appVariables.isPublicFolderScan)
                                    tableName = "Body-" + EdbMailbox.GetFormattedId(this.strFolderID);
                                else
                                    tableName = "Body-" + EdbMailbox.GetFormattedId(this.strMailboxId);
                            }
                            else
                                tableName = "Msg";
                        }
                        else
                        {
                            tableName = "Message_" + strMailboxId;
                        }
                        MsgParam objParam = new MsgParam();
                        EdbJounal.m_hshJournalMap[p_strMessageIndex] = enmMessageRecoveryAs.RECOVER_AS_EDB_MESSAGE_OBJ;
                        if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013 && !string.IsNullOrEmpty(logonMailboxId))
                            retVal = EdbTable.FindRecord(tableName, logonMailboxId, ref objParam, ref msgClass, m_appVariables);
                        else
                        retVal = EdbTable.FindRecord(tableName, p_strMessageIndex, ref objParam, ref msgClass, m_appVariables);
                        if (retVal == true && EdbJounal.m_hshJournalMap.Contains(p_strMessageIndex))
                        {
                            GetGenericMessage(p_strMessageIndex, ref p_genericMessageItem,
                                                ref p_edbMessageOffset, ref p_attachOffsetList,
                                                ref objParam, ref EdbJounal.m_hshJournalMap, enmHashMap.JOURNAL);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return retVal;
        }

        /// <summary>
        /// Finds Read value from our hashap and tag it with jounal object
        /// </summary>
        /// <param name="p_strMessageIndex">Message Index in the database</param>
        /// <returns>
        ///     void
        /// </returns>
        private void SetJournalProperties(string p_strMessageIndex, ref EdbJounal p_objEdbJournal)
        {
            // Same lookup as SetCalendarProperties, including the Id-only filter on cached rows.
            // Afterwards, an empty journal Type is filled with the item's EntryID. That fallback
            // dereferences p_objEdbJournal.m_oJournal, so it needs both to be set; otherwise the
            // error is logged.
            try
            {
                DataRow[] dRow = null;
                DataRow dRowItem = null;
                DataSet dtSet = null;
                ViewTableJournalProperties ViewProp = null;
                if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (m_dtabItems == null && m_appVariables.m_blPersist == true)
                    {
                        dtSet = m_appVariables.dbManager.getRowFromDB(m_strFolderID, p_strMessageIndex);
                        ViewProp = getJournalTableProperties(dtSet);
                    }
                    else if (m_dtabItems != null)
                    {
                        dRow = m_dtabItems.Select("Id = '" + p_strMessageIndex + "'");
                        if (dRow != null)
                        {
                            if (dRow.Length > 0)
                            {
                                dRowItem = dRow[0];
                                ViewProp = getJournalTableProperties(dRowItem);
                            }
                        }
                    }

                    if (p_objEdbJournal != null)
                        p_objEdbJournal.SetPropertiesFromViewTable(ViewProp);

                    if (string.IsNullOrEmpty(p_objEdbJournal.m_oJournal.Type))
                        p_objEdbJournal.m_oJournal.Type = p_objEdbJournal.m_oJournal.EntryID;
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Getter for Message as Note object.
        /// </summary>
        /// <param name="p_strMessageIndex">Index/ID of message</param>
        /// <param name="p_objMAPIMessageObj">Contains message as MAPI object.</param>
        /// <returns>TRUE if Success, FALSE otherwise.</returns>
        public bool GetNote(object[] p_itemArray, out TORTEZA.DalvoNix.GenericMessageItem p_genericMessageItem,
                            out EdbEngine.EdbMessageOffset p_edbMessageOffset,
                            out ArrayList p_attachOffsetList)
        {
            // Note flow using the static EdbNote.f_hshNoteMap and the default class
            // IPM.StickyNote. For versions other than EXCHANGE2013, cell 5 overrides the class.
            // After retrieval, an empty subject is taken from cell 3 and an unset creation time
            // from cell 4. A failure in that step, such as unparsable date text, is logged, and
            // retVal keeps the lookup's result.
            Boolean retVal = false;
            String msgClass = "IPM.StickyNote";
            String tableName = "";
            p_genericMessageItem = null;
            p_edbMessageOffset = null;
            p_attachOffsetList = null;
            string p_strMessageIndex = string.Empty;
            string logonMailboxId = string.Empty;
            try
            {
                if (p_itemArray[0] != null)
                    p_strMessageIndex = p_itemArray[0].ToString();

                if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (p_itemArray.Length > 5)
                    {
                        if (p_itemArray[5] != null && !string.IsNullOrEmpty(p_itemArray[5].ToString()))
                            msgClass = p_itemArray[5].ToString();
                    }
                }

                if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (p_itemArray[1] != null)
                        logonMailboxId = p_itemArray[1].ToString();
                }

                if (!string.IsNullOrEmpty(p_strMessageIndex))
                {
                    if (EdbNote.f_hshNoteMap.Contains(p_strMessageIndex) != true)
                    {
                        if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                        {
                            if (m_appVariables.m_intPageSize == 32768)
                            {
                                if (m_appVariables.isPublicFolderScan)
                                    tableName = "Body-" + EdbMailbox.GetFormattedId(this.strFolderID);
                                else
                                    tableName = "Body-" + EdbMailbox.GetFormattedId(this.strMailboxId);
                            }
                            else
                                tableName = "Msg";
                        }
                        else
                        {
                            tableName = "Message_" + strMailboxId;
                        }
                        MsgParam objParam = new MsgParam();
                        // Marked before the lookup so GetGenericMessage can find and clear the
                        // entry after a successful FindRecord.
                        EdbNote.f_hshNoteMap[p_strMessageIndex] = enmMessageRecoveryAs.RECOVER_AS_EDB_MESSAGE_OBJ;
                        if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013 && !string.IsNullOrEmpty(logonMailboxId))
                            retVal = EdbTable.FindRecord(tableName, logonMailboxId, ref objParam, ref msgClass, m_appVariables);
                        else
                        retVal = EdbTable.FindRecord(tableName, p_strMessageIndex, ref objParam, ref msgClass, m_appVariables);
                        if (retVal == true && EdbNote.f_hshNoteMap.Contains(p_strMessageIndex))
                        {
                            GetGenericMessage(p_strMessageIndex, ref p_genericMessageItem,
                                                ref p_edbMessageOffset, ref p_attachOffsetList,
                                                ref objParam, ref EdbNote.f_hshNoteMap, enmHashMap.NOTE);
                        }

                        if (p_genericMessageItem != null)
                        {
                            NoteItem objNote = p_genericMessageItem as NoteItem;
                            if (objNote != null)
                            {
                                if (String.IsNullOrEmpty(objNote.Subject))
                                {
                                    // Example: an empty subject with cell 3 "Call back" becomes
                                    // "Call back". A CreationTime still at DateTime.MinValue is
                                    // parsed from cell 4's text with DateTime.Parse.
                                    if (p_itemArray != null && p_itemArray.Length > 3)
                                        objNote.Subject = p_itemArray[3].ToString();
                                }

                                if (objNote.CreationTime == DateTime.MinValue)
                                    objNote.CreationTime = DateTime.Parse(p_itemArray[4].ToString());
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return retVal;
        }

        /// <summary>
        /// Getter for Message as Note object.
        /// </summary>
        /// <param name="p_strMessageIndex">Index/ID of message</param>
        /// <param name="p_objMAPIMessageObj">Contains message as MAPI object.</param>
        /// <returns>TRUE if Success, FALSE otherwise.</returns>
        public bool GetNote(DataRow p_dataRow, out TORTEZA.DalvoNix.GenericMessageItem p_genericMessageItem,
                            out EdbEngine.EdbMessageOffset p_edbMessageOffset,
                            out ArrayList p_attachOffsetList)
        {
            // DataRow counterpart of the object[] note overload. The class comes from a Type
            // column or the cell scan, and the fallbacks take Subject from cell 3 and CreationTime
            // from cell 4 of the row's ItemArray.
            Boolean retVal = false;
            String msgClass = "IPM.StickyNote";
            String tableName = "";
            p_genericMessageItem = null;
            p_edbMessageOffset = null;
            p_attachOffsetList = null;
            string p_strMessageIndex = string.Empty;
            string logonMailboxId = string.Empty;
            try
            {
                if (p_dataRow.ItemArray[0] != null)
                    p_strMessageIndex = p_dataRow.ItemArray[0].ToString();

                if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (p_dataRow != null && p_dataRow.Table.Columns.Contains("Type"))
                        msgClass = (string)p_dataRow["Type"];
                    else
                    {
                        if (p_dataRow.ItemArray.Length > 2)
                        {
                            if (p_dataRow.ItemArray[2] != null && !string.IsNullOrEmpty(p_dataRow.ItemArray[2].ToString()))
                                msgClass = p_dataRow.ItemArray[2].ToString();
                        }
                        try
                        {
                            if (!string.IsNullOrEmpty(msgClass) && !msgClass.StartsWith("ipm", StringComparison.OrdinalIgnoreCase))
                            {
                                foreach (var itemInArray in p_dataRow.ItemArray)
                                {
                                    if (itemInArray != null && itemInArray.GetType() == typeof(string))
                                    {
                                        string val = itemInArray.ToString();
                                        if (val.StartsWith("ipm", StringComparison.OrdinalIgnoreCase))
                                        {
                                            msgClass = val;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        {

                        }
                    }
                }

                if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (p_dataRow.ItemArray[1] != null)
                        logonMailboxId = p_dataRow.ItemArray[1].ToString();
                }

                if (!string.IsNullOrEmpty(p_strMessageIndex))
                {
                    if (EdbNote.f_hshNoteMap.Contains(p_strMessageIndex) != true)
                    {
                        if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                        {
                            if (m_appVariables.m_intPageSize == 32768)
                            {
                                if (m_appVariables.isPublicFolderScan)
                                    tableName = "Body-" + EdbMailbox.GetFormattedId(this.strFolderID);
                                else
                                    tableName = "Body-" + EdbMailbox.GetFormattedId(this.strMailboxId);
                            }
                            else
                                tableName = "Msg";
                        }
                        else
                        {
                            tableName = "Message_" + strMailboxId;
                        }
                        MsgParam objParam = new MsgParam();
                        EdbNote.f_hshNoteMap[p_strMessageIndex] = enmMessageRecoveryAs.RECOVER_AS_EDB_MESSAGE_OBJ;
                        if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013 && !string.IsNullOrEmpty(logonMailboxId))
                            retVal = EdbTable.FindRecord(tableName, logonMailboxId, ref objParam, ref msgClass, m_appVariables);
                        else
                        retVal = EdbTable.FindRecord(tableName, p_strMessageIndex, ref objParam, ref msgClass, m_appVariables);
                        if (retVal == true && EdbNote.f_hshNoteMap.Contains(p_strMessageIndex))
                        {
                            GetGenericMessage(p_strMessageIndex, ref p_genericMessageItem,
                                                ref p_edbMessageOffset, ref p_attachOffsetList,
                                                ref objParam, ref EdbNote.f_hshNoteMap, enmHashMap.NOTE);
                        }

                        if (p_genericMessageItem != null)
                        {
                            NoteItem objNote = p_genericMessageItem as NoteItem;
                            if (objNote != null)
                            {
                                if (String.IsNullOrEmpty(objNote.Subject))
                                {
                                    if (p_dataRow.ItemArray != null && p_dataRow.ItemArray.Length > 3)
                                        objNote.Subject = p_dataRow.ItemArray[3].ToString();
                                }

                                // Cell 4 is parsed only when the note still has DateTime.MinValue,
                                // so a creation time set by the built item is kept.
                                if (objNote.CreationTime == DateTime.MinValue)
                                    objNote.CreationTime = DateTime.Parse(p_dataRow.ItemArray[4].ToString());
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return retVal;
        }

        /// <summary>
        /// Getter for Message as Tasks object.
        /// </summary>
        /// <param name="p_strMessageIndex">Index/ID of message</param>
        /// <param name="p_objMAPIMessageObj">Contains message as MAPI object.</param>
        /// <returns>TRUE if Success, FALSE otherwise.</returns>
        public bool GetTask(object[] p_itemArray, out TORTEZA.DalvoNix.GenericMessageItem p_genericMessageItem,
                            out EdbEngine.EdbMessageOffset p_edbMessageOffset,
                            out ArrayList p_attachOffsetList)
        {
            // Task flow using the static EdbTask.m_hshTaskMap and the default class IPM.Task. For
            // versions other than EXCHANGE2013, cell 7 overrides the class; for EXCHANGE2013, cell
            // 1 is the logon mailbox ID. A returned TaskItem with a recurrence state is marked
            // recurring and passed to setRecuurence.
            Boolean retVal = false;
            String msgClass = "IPM.Task";
            String tableName = "";
            p_genericMessageItem = null;
            p_edbMessageOffset = null;
            p_attachOffsetList = null;

            string p_strMessageIndex = string.Empty;
            string logonMailboxId = string.Empty;
            try
            {
                if (p_itemArray[0] != null)
                    p_strMessageIndex = p_itemArray[0].ToString();

                if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (p_itemArray.Length > 7)
                    {
                        if (p_itemArray[7] != null && !string.IsNullOrEmpty(p_itemArray[7].ToString()))
                            msgClass = p_itemArray[7].ToString();
                    }
                }

                if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (p_itemArray[1] != null)
                        logonMailboxId = p_itemArray[1].ToString();
                }

                if (!string.IsNullOrEmpty(p_strMessageIndex))
                {
                    if (EdbTask.m_hshTaskMap.Contains(p_strMessageIndex) != true)
                    {
                        if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                        {
                            if (m_appVariables.m_intPageSize == 32768)
                            {
                                if (m_appVariables.isPublicFolderScan)
                                    tableName = "Body-" + EdbMailbox.GetFormattedId(this.strFolderID);
                                else
                                    tableName = "Body-" + EdbMailbox.GetFormattedId(this.strMailboxId);
                            }
                            else
                                tableName = "Msg";
                        }
                        else
                        {
                            tableName = "Message_" + strMailboxId;
                        }
                        MsgParam objParam = new MsgParam();
                        EdbTask.m_hshTaskMap[p_strMessageIndex] = enmMessageRecoveryAs.RECOVER_AS_EDB_MESSAGE_OBJ;
                        if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013 && !string.IsNullOrEmpty(logonMailboxId))
                            retVal = EdbTable.FindRecord(tableName, logonMailboxId, ref objParam, ref msgClass, m_appVariables);
                        else
                        retVal = EdbTable.FindRecord(tableName, p_strMessageIndex, ref objParam, ref msgClass, m_appVariables);
                        if (retVal == true && EdbTask.m_hshTaskMap.Contains(p_strMessageIndex))
                        {
                            GetGenericMessage(p_strMessageIndex, ref p_genericMessageItem,
                                                ref p_edbMessageOffset, ref p_attachOffsetList,
                                                ref objParam, ref EdbTask.m_hshTaskMap, enmHashMap.TASK);
                        }

                        SysReader2CommanMethods objReaderBase = new SysReader2CommanMethods();
                        TaskItem itemdd = p_genericMessageItem as TaskItem;
                        if (itemdd != null)
                        {
                            // In this overload any non-null RecurrenceState, even an empty string,
                            // marks the task recurring; the DataRow overload requires non-empty
                            // text.
                            if (itemdd.RecurrenceState != null)
                            {
                                itemdd.IsRecurring = true;
                                objReaderBase.setRecuurence(itemdd);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }

            return retVal;
        }

        /// <summary>
        /// Getter for Message as Tasks object.
        /// </summary>
        /// <param name="p_strMessageIndex">Index/ID of message</param>
        /// <param name="p_objMAPIMessageObj">Contains message as MAPI object.</param>
        /// <returns>TRUE if Success, FALSE otherwise.</returns>
        public bool GetTask(DataRow p_dataRow, out TORTEZA.DalvoNix.GenericMessageItem p_genericMessageItem,
                            out EdbEngine.EdbMessageOffset p_edbMessageOffset,
                            out ArrayList p_attachOffsetList)
        {
            // DataRow counterpart of the object[] task overload. The class comes from a Type
            // column, cell 2 or the "ipm" scan, and the recurrence step needs a non-empty
            // RecurrenceState.
            Boolean retVal = false;
            String msgClass = "IPM.Task";
            String tableName = "";
            p_genericMessageItem = null;
            p_edbMessageOffset = null;
            p_attachOffsetList = null;

            string p_strMessageIndex = string.Empty;
            string logonMailboxId = string.Empty;
            try
            {
                if (p_dataRow.ItemArray[0] != null)
                    p_strMessageIndex = p_dataRow.ItemArray[0].ToString();

                if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (p_dataRow != null && p_dataRow.Table.Columns.Contains("Type"))
                        msgClass = (string)p_dataRow["Type"];
                    else
                    {
                        if (p_dataRow.ItemArray.Length > 2)
                        {
                            if (p_dataRow.ItemArray[2] != null && !string.IsNullOrEmpty(p_dataRow.ItemArray[2].ToString()))
                                msgClass = p_dataRow.ItemArray[2].ToString();
                        }
                        try
                        {
                            if (!string.IsNullOrEmpty(msgClass) && !msgClass.StartsWith("ipm", StringComparison.OrdinalIgnoreCase))
                            {
                                foreach (var itemInArray in p_dataRow.ItemArray)
                                {
                                    if (itemInArray != null && itemInArray.GetType() == typeof(string))
                                    {
                                        string val = itemInArray.ToString();
                                        if (val.StartsWith("ipm", StringComparison.OrdinalIgnoreCase))
                                        {
                                            msgClass = val;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        {

                        }
                    }
                }

                if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (p_dataRow.ItemArray[1] != null)
                        logonMailboxId = p_dataRow.ItemArray[1].ToString();
                }

                if (!string.IsNullOrEmpty(p_strMessageIndex))
                {
                    if (EdbTask.m_hshTaskMap.Contains(p_strMessageIndex) != true)
                    {
                        if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                        {
                            if (m_appVariables.m_intPageSize == 32768)
                            {
                                if (m_appVariables.isPublicFolderScan)
                                    tableName = "Body-" + EdbMailbox.GetFormattedId(this.strFolderID);
                                else
                                    tableName = "Body-" + EdbMailbox.GetFormattedId(this.strMailboxId);
                            }
                            else
                                tableName = "Msg";
                        }
                        else
                        {
                            tableName = "Message_" + strMailboxId;
                        }
                        MsgParam objParam = new MsgParam();
                        // The marker is set before FindRecord; GetGenericMessage clears it only
                        // after a successful lookup.
                        EdbTask.m_hshTaskMap[p_strMessageIndex] = enmMessageRecoveryAs.RECOVER_AS_EDB_MESSAGE_OBJ;
                        if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013 && !string.IsNullOrEmpty(logonMailboxId))
                            retVal = EdbTable.FindRecord(tableName, logonMailboxId, ref objParam, ref msgClass, m_appVariables);
                        else
                        retVal = EdbTable.FindRecord(tableName, p_strMessageIndex, ref objParam, ref msgClass, m_appVariables);
                        if (retVal == true && EdbTask.m_hshTaskMap.Contains(p_strMessageIndex))
                        {
                            GetGenericMessage(p_strMessageIndex, ref p_genericMessageItem,
                                                ref p_edbMessageOffset, ref p_attachOffsetList,
                                                ref objParam, ref EdbTask.m_hshTaskMap, enmHashMap.TASK);
                        }

                        SysReader2CommanMethods objReaderBase = new SysReader2CommanMethods();
                        TaskItem itemdd = p_genericMessageItem as TaskItem;
                        if (itemdd != null)
                        {
                            if (!String.IsNullOrEmpty(itemdd.RecurrenceState))
                            {
                                itemdd.IsRecurring = true;
                                objReaderBase.setRecuurence(itemdd);
                            }
                            objReaderBase = null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }

            return retVal;
        }

        /// <summary>
        /// Finds Read value from our hashap and tag it with tasks object
        /// </summary>
        /// <param name="p_strMessageIndex">Message Index in the database</param>
        /// <returns>
        ///     void
        /// </returns>
        private void SetTaskProperties(string p_strMessageIndex, ref EdbTask p_objEdbTask)
        {
            // Same sourcing as SetMailProperties, but into a task worker: cached rows are filtered
            // on folder ID and Id, and only Subject is transferred. Nothing happens for
            // EXCHANGE2013.
            DataRow[] dRow = null;
            DataRow dRowItem = null;
            DataSet dtSet = null;
            ViewTableTaskProperties ViewProp = null;

            try
            {
                if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (m_dtabItems == null && m_appVariables.m_blPersist == true)
                    {
                        dtSet = m_appVariables.dbManager.getRowFromDB(this.strFolderID, p_strMessageIndex);
                        ViewProp = getTaskTableProperties(dtSet);
                    }
                    else if (m_dtabItems != null)
                    {
                        dRow = m_dtabItems.Select("FolderID = '" + this.strFolderID + "' and Id = '" + p_strMessageIndex + "'");
                        if (dRow != null)
                        {
                            if (dRow.Length > 0)
                            {
                                dRowItem = dRow[0];
                                ViewProp = getTaskTableProperties(dRowItem);
                            }
                        }
                    }
                    if (p_objEdbTask != null)
                        p_objEdbTask.SetPropertiesFromViewTable(ViewProp);
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Fills this folder from scanned column values and registers it. Only each key's first
        /// list element is used, as text: byte arrays become hex without dashes, so {0x01, 0xAB}
        /// gives "01AB", and other values use ToString. The folder then replaces any same-ID entry
        /// in the public-folder or mailbox folder map, taking over its subfolder IDs, and is linked
        /// to its parent. The result is true once the folder is registered or logged as unmatched.
        /// </summary>
        internal bool SetFields(ref Dictionary<string, ArrayList> p_dictColVal)
        {
            bool ret_Val = false;

            try
            {
                foreach (string strKey in p_dictColVal.Keys)
                {
                    #region isStopEventRaised

                    // A raised stop event ends the loop early, but the folder is still registered
                    // below with the fields read so far.
                    if (m_appVariables.isStopEventRaised)
                    {
                        break;
                    }

                    #endregion //isStopEventRaised
                    ArrayList alistColVal = p_dictColVal[strKey];
                    // A failure on one key, such as non-numeric count text or an empty list, is
                    // logged at Info level and the loop moves on to the next key.
                    try
                    {
                        if (alistColVal != null && alistColVal[0] != null)
                        {
                            String objValue = null;

                            // The runtime type name is compared in upper case, so this branch
                            // takes exactly System.Byte[] values.
                            if (alistColVal[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                            {
                                objValue = BitConverter.ToString((Byte[])alistColVal[0]).Replace("-", "");
                            }
                            else
                            {
                                objValue = alistColVal[0].ToString();
                            }

                            switch (strKey)
                            {
                                case ("L3601"):
                                    intFolderType = Convert.ToInt32(objValue);
                                    break;
                                case ("MessageCount"):
                                    ContentCount = Convert.ToInt32(objValue);
                                    break;
                                case ("DisplayName"):
                                case ("S3001"):
                                    // Embedded NUL characters are stripped from the name, so
                                    // "Inbox\0\0" becomes "Inbox".
                                    m_strFolderName = objValue;
                                    m_strFolderName = m_strFolderName.Replace("\0", "");
                                    break;
                                case ("FolderId"):
                                case ("Q6748"):
                                    m_strFolderID = objValue;
                                    break;
                                case ("ParentFolderId"):
                                case ("Q6749"):
                                    strParentNodeId = objValue;
                                    break;
                                case ("ContainerClass"):
                                case ("S3613"):
                                    m_strContainerClass = objValue;
                                    m_strContainerClass = m_strContainerClass.Replace("\0", "");
                                    break;
                                case ("Q6764"):
                                    // During a public-folder scan the column value is ignored: the
                                    // configured public-folder mailbox ID is used, or
                                    // "0000000000000000" when none is set.
                                    if (m_appVariables.isPublicFolderScan)
                                    {
                                        if (!String.IsNullOrEmpty(m_appVariables.m_publicFolderMailboxID))
                                        {
                                            m_strMailboxId = m_appVariables.m_publicFolderMailboxID;
                                        }
                                        else
                                        {
                                            m_strMailboxId = "0000000000000000";
                                        }
                                    }
                                    else
                                    {
                                        m_strMailboxId = objValue;
                                    }
                                    break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace.ToString());
                    }
                }
                // An empty folder ID throws EdbException, which the catch below logs at Info
                // level, returning false without registering the folder.
                if (m_strFolderID != "")
                {
                    if (m_appVariables.isPublicFolderScan)
                    {
                        // Public folders live in the first container of hshEDBPublicFolder, looked
                        // up under key 0.
                        EDBPublicFolder objEDBPublicFolder = (EDBPublicFolder)m_appVariables.hshEDBPublicFolder[0];
                        // If a folder with this ID was already registered, for instance a Dummy
                        // placeholder made when a child arrived first, its subfolder IDs are
                        // appended here before it is replaced. That is how children filed under a
                        // placeholder end up under the real folder.
                        if (objEDBPublicFolder.PublicFolders.ContainsKey(m_strFolderID))
                        {
                            EdbFolder objExstingFolder = (EdbFolder)objEDBPublicFolder.PublicFolders[this.m_strFolderID];
                            this.alistSubFolderIds.AddRange(objExstingFolder.alistSubFolderIds);
                            objEDBPublicFolder.PublicFolders.Remove(this.m_strFolderID);
                        }
                        objEDBPublicFolder.PublicFolders[this.m_strFolderID] = this;
                        AddChildFolderForPublicFolder(strParentNodeId, m_strFolderID);
                    }
                    else if (m_appVariables.hshMailbox.Contains(m_strMailboxId))
                    {
                        EdbMailbox objMailbox = (EdbMailbox)m_appVariables.hshMailbox[m_strMailboxId];
                        if (objMailbox.MailBoxFolders.ContainsKey(this.m_strFolderID))
                        {
                            EdbFolder objExstingFolder = (EdbFolder)objMailbox.MailBoxFolders[this.m_strFolderID];
                            this.alistSubFolderIds.AddRange(objExstingFolder.alistSubFolderIds);
                            objMailbox.MailBoxFolders.Remove(this.m_strFolderID);
                        }
                        objMailbox.MailBoxFolders[this.m_strFolderID] = this;
                        
                           // EXCHANGE2016CU7 links through AddChildFolder_2013 with
                           // SpecialFolderNumber; every other version links through the
                           // three-argument AddChildFolder.
                           if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2016CU7)
                            AddChildFolder(m_strMailboxId, strParentNodeId, m_strFolderID);
                        else
                            AddChildFolder_2013(m_strMailboxId, strParentNodeId, m_strFolderID, SpecialFolderNumber);
                        
                    }
                    else
                    {
                        // A folder whose mailbox is not in hshMailbox is logged and left
                        // unregistered, and the method still returns true.
                        EdbEngine.ObjectHolder.m_objLogFile.Info("Mailbox ID " + m_strMailboxId + " not found for folder " + m_strFolderName);
                    }
                }
                else
                {
                    throw new EdbException(EdbExceptions.enmErrorCode.EXCEP_FOLDER_ID, "Could not find ID for Folder : " + m_strFolderName);
                }
                ret_Val = true;
            }
            catch (EdbException recException)
            {
               // Folder-ID problems are logged at Info level, and other exceptions at Error level;
               // both leave the result false.
               EdbEngine.ObjectHolder.m_objLogFile.Info(recException.m_uintErrorCode.ToString() + recException.m_strErrorMsg);
               EdbEngine.ObjectHolder.m_objLogFile.Info(recException.StackTrace.ToString());
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return ret_Val;
        }

        /// <summary>
        /// SetFields with an explicit mailbox ID. Besides the keys of the other overload, it reads
        /// SpecialFolderNumber, B679b and L3602, and it cleans folder names further. It also
        /// repairs incomplete rows: a folder ID is generated when absent, names and parents get
        /// defaults, an unknown mailbox gets a placeholder EdbMailbox, and folders with an all-zero
        /// parent become orphans. Public-folder scans also get a Public Root folder. The result is
        /// true after registration.
        /// </summary>
        internal bool SetFields(ref Dictionary<string, ArrayList> p_dictColVal, string p_mailboxId)
        {
            bool ret_Val = false;

            try
            {
                foreach (string strKey in p_dictColVal.Keys)
                {
                    #region isStopEventRaised

                    if (m_appVariables.isStopEventRaised)
                    {
                        break;
                    }

                    #endregion //isStopEventRaised
                    ArrayList alistColVal = p_dictColVal[strKey];
                    try
                    {
                        if (alistColVal != null && alistColVal[0] != null)
                        {
                            String objValue = null;

                            if (alistColVal[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                            {
                                objValue = BitConverter.ToString((Byte[])alistColVal[0]).Replace("-", "");
                            }
                            else
                            {
                                objValue = alistColVal[0].ToString();
                            }

                            switch (strKey)
                            {
                                case ("SpecialFolderNumber"):
                                    SpecialFolderNumber = objValue;
                                    break;
                                                        
                                case ("L3601"):
                                    intFolderType = Convert.ToInt32(objValue);
                                    break;
                                case ("DisplayName"):
                                case ("S3001"):
                                    // Example: the name A/B\C followed by CR LF becomes A_B_C.
                                    // NUL, newline, carriage return and vertical tab are removed,
                                    // and both slash kinds become underscores.
                                    m_strFolderName = objValue;
                                    m_strFolderName = m_strFolderName.Replace("\0", "");
                                    m_strFolderName = m_strFolderName.Replace("\n", "");
                                    m_strFolderName = m_strFolderName.Replace("\r", "");
                                    m_strFolderName = m_strFolderName.Replace("\v", "");
                                    m_strFolderName = m_strFolderName.Replace("\\", "_");
                                    m_strFolderName = m_strFolderName.Replace("/", "_");
                                    break;
                                case ("FolderId"):
                                case ("Q6748"):
                                    m_strFolderID = objValue;
                                    break;
                                case ("B679b"):
                                     // The flag is set opposite to the column: the text "true" in
                                     // any case sets IsSystemFolder to false, and any other text,
                                     // "false" included, sets it to true.
                                     IsSystemFolder = (objValue.ToLower() == "true") ? false : true;
                                    break;
                                case ("ParentFolderId"):
                                case ("Q6749"):
                                    strParentNodeId = objValue;
                                    break;
                                case ("MessageCount"):
                                case ("L3602"):
                                    ContentCount = Convert.ToInt32(objValue);
                                    break;
                                case ("ContainerClass"):
                                case ("S3613"):
                                    m_strContainerClass = objValue;
                                    m_strContainerClass = m_strContainerClass.Replace("\0", "");
                                    break;
                                case ("Q6764"):
                                    if (m_appVariables.isPublicFolderScan)
                                    {
                                        if (!String.IsNullOrEmpty(m_appVariables.m_publicFolderMailboxID))
                                        {
                                            m_strMailboxId = m_appVariables.m_publicFolderMailboxID;
                                        }
                                        else
                                        {
                                            m_strMailboxId = "0000000000000000";
                                        }
                                    }
                                    else
                                    {
                                        m_strMailboxId = objValue;
                                    }
                                    break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace.ToString());
                    }
                }

                // Example: a row without FolderId gets a new Guid string as its ID. If the name is
                // empty too, it becomes "Folder - " plus that Guid, and an empty parent becomes
                // the mailbox ID. During a public-folder scan, an empty mailbox ID becomes
                // "0100000000000006" first, so the parent default picks that value up.
                if (string.IsNullOrEmpty(m_strFolderID))
                {
                    m_strFolderID = Guid.NewGuid().ToString();
                    if (string.IsNullOrEmpty(m_strFolderName))
                        m_strFolderName = "Folder - " + m_strFolderID;
                    if (m_appVariables.isPublicFolderScan && string.IsNullOrEmpty(m_strMailboxId))
                        m_strMailboxId = "0100000000000006";
                    if (string.IsNullOrEmpty(strParentNodeId))
                        strParentNodeId = m_strMailboxId;
                }
                // Outside public-folder scans, a mailbox ID not yet in hshMailbox gets a
                // placeholder EdbMailbox named "<id> - Mailbox". The folder can then be registered
                // below instead of being logged as unmatched.
                if (m_strMailboxId != null)
                {
                    if (!m_appVariables.hshMailbox.ContainsKey(m_strMailboxId))
                    {
                        EdbMailbox mailBox = null;
                        if (!m_appVariables.isPublicFolderScan)
                        {
                            mailBox = new EdbMailbox(m_appVariables);
                            mailBox.strMailBoxId = m_strMailboxId;
                            mailBox.strMailBoxName = m_strMailboxId + " - Mailbox";
                            m_appVariables.hshMailbox.Add(m_strMailboxId, mailBox);
                        }
                    }
                }

                // For EXCHANGE2013, an empty mailbox ID falls back to p_mailboxId. This happens
                // after the placeholder step, so no placeholder mailbox is made for that ID here.
                if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    if (string.IsNullOrEmpty(m_strMailboxId))
                    {
                        m_strMailboxId = p_mailboxId;
                    }
                }
                // Computed once for both orphan checks, from the parent ID as it stands after the
                // defaults above.
                var valueIsZero = CheckIfParentIdIsZero(strParentNodeId);
                // Outside EXCHANGE2016CU7, a folder whose ID equals its mailbox ID and whose
                // parent is zero becomes an "Orphan" folder. It gets a new Guid ID,
                // m_dictOrphanFolders maps its old ID to the new one, and it is filed directly
                // under the mailbox.
                if ((m_strMailboxId.Equals(m_strFolderID) && m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2016CU7) && valueIsZero == true)
                {
                    Guid orphanId = Guid.NewGuid();
                    m_appVariables.m_dictOrphanFolders.Add(m_strFolderID, orphanId.ToString());
                    m_strFolderID = orphanId.ToString();
                    strParentNodeId = m_strMailboxId;
                    m_strFolderName = "Orphan";
                }

                // For EXCHANGE2016CU7, every folder with a zero parent is filed under the mailbox.
                // Its ID changes only when it equals the mailbox ID, and the name "Orphan" is used
                // only when the name is empty. m_dictOrphanFolders maps the final ID to the
                // mailbox ID, and AddChildFolder_2013 later reads that dictionary to list such
                // folders at the mailbox's top level.
                if ((m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2016CU7) && valueIsZero == true)
                {
                    if (m_strMailboxId.Equals(m_strFolderID))
                    {
                        Guid orphanId = Guid.NewGuid();
                        m_strFolderID = orphanId.ToString();
                    }
                    strParentNodeId = m_strMailboxId;
                    if (string.IsNullOrEmpty(m_strFolderName))
                        m_strFolderName = "Orphan";
                    m_appVariables.m_dictOrphanFolders.Add(m_strFolderID, strParentNodeId);
                }

                if (m_strFolderID != "")
                {
                    if (m_appVariables.isPublicFolderScan)
                    {
                        EDBPublicFolder objEDBPublicFolder = (EDBPublicFolder)m_appVariables.hshEDBPublicFolder[0];
                        if (this.m_strFolderID != null)
                        {
                            // Guarantees a "Public Root" folder under key "0100000000000006"
                            // before any public folder is linked, so children of that ID find a
                            // real parent rather than a Dummy placeholder.
                            if (!objEDBPublicFolder.PublicFolders.ContainsKey("0100000000000006"))
                            {
                                EdbFolder objPublicRootFolder = new EdbFolder(false, m_appVariables);
                                objPublicRootFolder.strFolderName = "Public Root";
                                objPublicRootFolder.strFolderID = "0100000000000006";
                                objPublicRootFolder.strMailboxId = "0100000000000006";
                                objEDBPublicFolder.PublicFolders["0100000000000006"] = objPublicRootFolder;
                            }
                            // Same takeover as in the other overload: an earlier entry's subfolder
                            // IDs, such as a placeholder's, are appended to this folder before the
                            // entry is replaced.
                            if (objEDBPublicFolder.PublicFolders.ContainsKey(this.m_strFolderID))
                            {
                                EdbFolder objExstingFolder = (EdbFolder)objEDBPublicFolder.PublicFolders[this.m_strFolderID];
                                this.alistSubFolderIds.AddRange(objExstingFolder.alistSubFolderIds);
                                objEDBPublicFolder.PublicFolders.Remove(this.m_strFolderID);
                            }
                            objEDBPublicFolder.PublicFolders[this.m_strFolderID] = this;
                            AddChildFolderForPublicFolder(strParentNodeId, m_strFolderID);
                        }
                    }
                    else if (m_appVariables.hshMailbox.Contains(m_strMailboxId))
                    {
                        EdbMailbox objMailbox = (EdbMailbox)m_appVariables.hshMailbox[m_strMailboxId];

                        if (objMailbox.MailBoxFolders.ContainsKey(this.m_strFolderID))
                        {
                            EdbFolder objExstingFolder = (EdbFolder)objMailbox.MailBoxFolders[this.m_strFolderID];
                            this.alistSubFolderIds.AddRange(objExstingFolder.alistSubFolderIds);
                            objMailbox.MailBoxFolders.Remove(this.m_strFolderID);
                        }

                        // An empty parent defaults to the mailbox ID, which puts the folder at the
                        // mailbox's top level.
                        if (string.IsNullOrEmpty(strParentNodeId))
                        {
                            strParentNodeId = m_strMailboxId;
                        }
                        objMailbox.MailBoxFolders[this.m_strFolderID] = this;
                        // A folder with an empty name is registered in MailBoxFolders but not
                        // linked to any parent, so it appears in no subfolder list.
                        if (!string.IsNullOrEmpty(strFolderName))
                        {
                            if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2016CU7)
                                AddChildFolder(m_strMailboxId, strParentNodeId, m_strFolderID);
                            else
                                AddChildFolder_2013(m_strMailboxId, strParentNodeId, m_strFolderID, SpecialFolderNumber);
                        }
                    }
                    else
                    {
                        // Unreachable for mailbox scans after the placeholder step above, except
                        // when the mailbox ID is still null; it is logged and the method still
                        // returns true.
                        EdbEngine.ObjectHolder.m_objLogFile.Info("Mailbox ID " + m_strMailboxId + " not found for folder " + m_strFolderName);
                    }
                }
                else
                {
                    throw new EdbException(EdbExceptions.enmErrorCode.EXCEP_FOLDER_ID, "Could not find ID for Folder : " + m_strFolderName);
                }
                ret_Val = true;
            }
            catch (EdbException recException)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Info(recException.m_uintErrorCode.ToString() + recException.m_strErrorMsg);
                EdbEngine.ObjectHolder.m_objLogFile.Info(recException.StackTrace.ToString());
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return ret_Val;
        }

        /// <summary>
        /// Returns true when every character is '0', and also for an empty string, since the loop
        /// then never runs. For example, "0000000000000000" and "" give true, while
        /// "0000000000000001" gives false at its last character.
        /// </summary>
        private bool CheckIfParentIdIsZero(string strParentNodeId)
        {
            var returnValue = true;
            var length = strParentNodeId;
            foreach (char value in length)
            {
                if(value != '0')
                {
                    returnValue = false;
                    break;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Gets View Table and fills Folder with records
        /// </summary>
        internal void getViewTable()
        {
            // Loads this folder's view table. m_appVariables.viewTableFolderID names the folder
            // whose table was loaded last. When it names a different folder, that folder's
            // m_dtabItems is cleared and dropped before GetFolderItems runs, and the marker moves
            // to this folder. With no marker, the marker is set after the load. When the marker
            // already names this folder, the items are reloaded and the marker is left as it is.
            try
            {
                EdbFolder objEdbFolder = null;
                if (m_appVariables.viewTableFolderID != null &&
                    m_appVariables.viewTableFolderID.m_strFolderID != strFolderID)
                {
                    if (m_appVariables.isPublicFolderScan)
                    {
                        // For public-folder scans, the previous folder is looked up in the first
                        // container the enumeration yields; the loop exists only to take that
                        // first entry.
                        foreach (DictionaryEntry de in m_appVariables.hshEDBPublicFolder)
                        {
                            EDBPublicFolder objEDBPublicFolder = (EDBPublicFolder)de.Value;
                            objEdbFolder = (EdbFolder)objEDBPublicFolder.PublicFolders[m_appVariables.viewTableFolderID.m_strFolderID];
                            break;
                        }
                    }
                    else
                    {
                        // For mailbox scans, the previous folder is found through the mailbox ID
                        // stored inside the FolderID marker.
                        EdbMailbox objEdbMailbox = (EdbMailbox)m_appVariables.hshMailbox[m_appVariables.viewTableFolderID.m_objMailboxId.m_strMailboxID];
                        objEdbFolder = (EdbFolder)objEdbMailbox.MailBoxFolders[m_appVariables.viewTableFolderID.m_strFolderID];
                    }
                    if (objEdbFolder != null && objEdbFolder.m_dtabItems != null)
                    {
                        // Clear empties the rows before the reference is dropped, so any other
                        // holder of the same DataTable also sees it empty.
                        objEdbFolder.m_dtabItems.Clear();
                        objEdbFolder.m_dtabItems = null;
                    }
                    GetFolderItems();
                    m_appVariables.viewTableFolderID = new FolderID("", strMailboxId, strFolderID);
                }
                else if (m_appVariables.viewTableFolderID == null)
                {
                    GetFolderItems();
                    m_appVariables.viewTableFolderID = new FolderID("", strMailboxId, strFolderID);
                }
                else
                {
                    GetFolderItems();
                }

            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Gets the View Table details from the DB if it available after the Advance Scan 
        /// Or else it will call the PreProcessor to create a View Table
        /// </summary>
        /// <returns>
        ///     null : If no records were retrived
        ///     DataTable : Datatable of the View Table
        /// </returns>
        public DataTable GetFolderItems()
        {
            // Loads this folder's view-table rows and returns them, or null when nothing was
            // found. For formats other than EXCHANGE2016CU7, it reads one table named MsgHeader-
            // plus a formatted ID at a 32768 page size, or named by GetFolderTableName otherwise,
            // and caches a non-empty result in m_dtabItems. For EXCHANGE2016CU7, it loads the
            // mailbox-wide tables once per mailbox, guarded by m_isViewTablePopulation, and later
            // folders reuse the mailbox's m_dtabItems. Errors are logged rather than thrown.
            DataTable dtabViewTableFolderItems = null;
            string strViewTableName = "";
            int intViewTableIndex;
            ArrayList alistViewTableName = new ArrayList();

            ManualResetEvent objWaitHandle = new ManualResetEvent(false);
            EdbMailbox objPopulatingMailbox = null;
            try
            {
                // Records the folder's mailbox in FolderIdToMailboxMap for the duration of the
                // read; the entry is removed after the tables have been read.
                if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2016CU7)
                    m_appVariables.FolderIdToMailboxMap[strFolderID] = m_strMailboxId;


                #region OnlyOST
                if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2016CU7)
                {
                    if (m_appVariables.m_intPageSize == 32768)
                    {
                        if (m_appVariables.isPublicFolderScan)
                            strViewTableName = "MsgHeader-" + EdbMailbox.GetFormattedId(this.strFolderID);
                        else
                            strViewTableName = "MsgHeader-" + EdbMailbox.GetFormattedId(this.strMailboxId);
                    }
                    else
                        strViewTableName = GetFolderTableName();
                    // GetFolderTableName produces this name from a folder ID such as
                    // "010000000000000A". The early return still passes through the finally block.
                    if ("1-A" == strViewTableName)
                    {
                        //Root node id is 1-A which does not have viewtable therefore return empty
                        return dtabViewTableFolderItems;
                    }
                    alistViewTableName.Add(strViewTableName);
                }
                else
                {
                    if (!string.IsNullOrEmpty(m_strMailboxId))
                    {
                        EdbMailbox objMailbox = m_appVariables.hshMailbox[m_strMailboxId] as EdbMailbox;
                        if (objMailbox != null)
                        {
                            // Another call is populating this mailbox's rows, so the loop polls
                            // the flag every 500 ms. The local event is never signalled, so
                            // WaitOne serves only as a timed pause.
                            if (objMailbox.m_isViewTablePopulation)
                            {
                                while (objMailbox.m_isViewTablePopulation)
                                    objWaitHandle.WaitOne(500, false);
                            }
                            // The first caller for a mailbox without rows sets the flag and
                            // remembers the mailbox in objPopulatingMailbox, so the finally block
                            // clears the flag even on error. Later callers take the mailbox's
                            // m_dtabItems directly and queue no tables.
                            if (objMailbox.m_dtabItems == null)
                            {
                                objMailbox.m_isViewTablePopulation = true;
                                objPopulatingMailbox = objMailbox;
                                alistViewTableName.Add("Message_" + m_strMailboxId);
                                alistViewTableName.Add("ExtendedPropertyNameMapping_" + m_strMailboxId);
                            }

                            else
                            {
                                if (!objMailbox.m_isViewTablePopulation)
                                    dtabViewTableFolderItems = objMailbox.m_dtabItems;
                            }
                        }
                    }
                }
                #endregion

                    if (alistViewTableName != null)
                    {
                        foreach (string strTableName in alistViewTableName)
                        {
                            // Each name must map to a table index in m_hshTabNameMap, and that
                            // index to a loaded EdbTable. Names that fail either lookup are
                            // skipped without error.
                            if (m_appVariables.m_hshTabNameMap.ContainsKey(strTableName))
                            {
                                intViewTableIndex = (Int32)m_appVariables.m_hshTabNameMap[strTableName];
                                if (m_appVariables.m_hshEDBTable.ContainsKey(intViewTableIndex))
                                {
                                    EdbTable objViewTable = (EdbTable)m_appVariables.m_hshEDBTable[intViewTableIndex];

                                    // For EXCHANGE2013, the table receives the mailbox through
                                    // strMailboxIdFor2013, except for ExtendedPropertyNameMapping_
                                    // tables. The field is reset to null after the read, so the
                                    // next read of the same table does not inherit it.
                                    if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                        if (!objViewTable.m_strTableName.StartsWith("ExtendedPropertyNameMapping_"))
                                            objViewTable.strMailboxIdFor2013 = m_strMailboxId;

                                    // Advance scans read the table's leaf pages through
                                    // ObjectHolder.ReadTableLeafPages; otherwise ReadTable(true)
                                    // is used.
                                    if (m_appVariables.m_bIsAdvanceScan)
                                        EdbEngine.ObjectHolder.ReadTableLeafPages(objViewTable.m_strTableName, m_appVariables);
                                    else
                                    objViewTable.ReadTable(true);

                                    objViewTable.strMailboxIdFor2013 = null;

                                    // The result comes from shared state filled during the read.
                                    // For EXCHANGE2016CU7 without a per-folder entry, it is the
                                    // mailbox's m_dtabItems; otherwise it is the DataTable stored
                                    // for this folder ID in hshFidDatatableMap, if any.
                                    if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2016CU7 && !m_appVariables.hshFidDatatableMap.ContainsKey(strFolderID))
                                    {
                                        dtabViewTableFolderItems = ((EdbMailbox)m_appVariables.hshMailbox[m_strMailboxId]).m_dtabItems;
                                    }
                                    else if (m_appVariables.hshFidDatatableMap.ContainsKey(strFolderID))
                                        dtabViewTableFolderItems = (DataTable)m_appVariables.hshFidDatatableMap[strFolderID];
                                    
                                }
                                
                            }
                        }
                    }
                    else
                        throw new EdbException(EdbExceptions.enmErrorCode.EXCEP_NO_VIEWTABLE, "Could not find view table : " + strViewTableName + "for table name " + m_strFolderName);

            #region OnlyOST
            // Clears the mailbox's population flag here as well as in finally; the lookup by
            // m_strMailboxId expects that mailbox to be present whenever hshMailbox has entries.
            if (m_appVariables.hshMailbox != null && m_appVariables.hshMailbox.Count > 0)
                ((EdbMailbox)m_appVariables.hshMailbox[m_strMailboxId]).m_isViewTablePopulation = false;

            // Both per-folder entries are dropped once the result has been taken, so the next load
            // for this folder starts clean.
            m_appVariables.FolderIdToMailboxMap.Remove(strFolderID);
            m_appVariables.hshFidDatatableMap.Remove(strFolderID);

            #endregion
            }
            catch (EdbException recException)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Info(recException.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Info(recException.StackTrace.ToString());
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            finally
            {
                // Runs on every exit, including the "1-A" early return and errors, so a claimed
                // mailbox never stays marked as populating.
                if (objPopulatingMailbox != null)
                    objPopulatingMailbox.m_isViewTablePopulation = false;
                #region OnlyOST
                if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2016CU7)
                {
                    // Only for formats other than EXCHANGE2016CU7, and only with at least one row,
                    // is the result cached in m_dtabItems; an empty or null result keeps whatever
                    // table was cached before.
                    if (dtabViewTableFolderItems != null && dtabViewTableFolderItems.Rows.Count > 0)
                    {
                        m_dtabItems = dtabViewTableFolderItems;
                    }
                }
                #endregion
            }
            return dtabViewTableFolderItems;
        }

        /// <summary>
        /// Writes a folder's rows through dbManager.InsertToFolderTableInTransaction, but only
        /// while an advance scan is in progress and persistence is on; otherwise nothing happens.
        /// Failures are logged.
        /// </summary>
        private void SubmitDTToDatabase(string strFolderID, DataTable f_dtabFolderRecords)
        {
            try
            {
                if (m_appVariables.m_bIsAdvanceScanInProgress)
                {
                    if (m_appVariables.m_blPersist)
                    {
                        m_appVariables.dbManager.InsertToFolderTableInTransaction(f_dtabFolderRecords, strFolderID);
                    }
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Builds an INSERT statement for a folder's Tab table, with one value per field in order.
        /// String fields are quoted, with NUL removed and single quotes doubled; other fields are
        /// written as their text. Example: Subject (String) "it's" and Size (Int32) 5 give "insert
        /// into TabX values ('it''s',5)". The final comma becomes ")"; with no fields, the text
        /// ends at the opening parenthesis.
        /// </summary>
        private String getInsertQuery(String strFolderID, DTField[] f_fieldInfo, DataRow row)
        {
            StringBuilder f_objStrBuilder = new StringBuilder();

            try
            {
                String strFinalVal = string.Empty;
                f_objStrBuilder.Append("insert into Tab" + strFolderID + " values (");

                for (int i = 0; i < f_fieldInfo.Length; i++)
                {
                    if (f_fieldInfo[i].ColType.ToString().ToUpper() == "STRING")
                    {
                        strFinalVal = row[f_fieldInfo[i].ColName].ToString();
                        strFinalVal = strFinalVal.Replace("\0", "");
                        strFinalVal = strFinalVal.Replace("'", "''");
                        f_objStrBuilder.Append("'" + strFinalVal + "',");
                    }
                    else
                    {
                        // A null value or DBNull yields empty text here, leaving an empty slot
                        // between commas.
                        f_objStrBuilder.Append(row[f_fieldInfo[i].ColName]?.ToString() + ",");
                    }
                }

                //Replace the last occurance of the delimiter with )
                f_objStrBuilder.Replace(',', ')', f_objStrBuilder.Length - 1, 1);
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return f_objStrBuilder.ToString();
        }

        /// <summary>
        /// Builds the matching CREATE TABLE statement. Each column name has spaces turned into
        /// underscores and gets a "1" suffix, typed Text for String columns and int for every other
        /// type, dates included. Example: "Start Time" (String) and "Size" (Int32) give "create
        /// table TabX (Start_Time1 Text,Size1 int)". These suffixed names are the ones the
        /// IDataReader readers look up.
        /// </summary>
        private String getCreateTableQuery(String strFolderID, DTField[] f_fieldInfo)
        {
            StringBuilder f_objStrBuilder = new StringBuilder();

            try
            {
                f_objStrBuilder.Append("create table Tab" + strFolderID + " (");

                for (int i = 0; i < f_fieldInfo.Length; i++)
                {
                    if (f_fieldInfo[i].ColType.ToString().ToUpper() == "STRING")
                    {
                        f_objStrBuilder.Append(f_fieldInfo[i].ColName.Replace(" ", "_") + "1 Text,");
                    }
                    else
                    {
                        f_objStrBuilder.Append(f_fieldInfo[i].ColName.Replace(" ", "_") + "1 int,");
                    }
                }

                //Replace the last occurance of the delimiter with )
                f_objStrBuilder.Replace(',', ')', f_objStrBuilder.Length - 1, 1);
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return f_objStrBuilder.ToString();
        }

        /// <summary>
        /// Captures each column's name and .NET type name, such as String or Int32, in column
        /// order; the two query builders compare that type name with "STRING" in upper case. A null
        /// table throws, the error is logged, and null is returned.
        /// </summary>
        private DTField[] getDTField(DataTable f_dtabFolderRecords)
        {
            DTField[] fieldInfo = null;
            try
            {
                fieldInfo = new DTField[f_dtabFolderRecords.Columns.Count];

                for (int i = 0; i < f_dtabFolderRecords.Columns.Count; i++)
                {
                    fieldInfo[i] = new DTField(f_dtabFolderRecords.Columns[i].ColumnName, f_dtabFolderRecords.Columns[i].DataType.Name.ToString());
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return fieldInfo;
        }

        /// <summary>
        /// Raises PopulateItemCount with the given count; with no subscribers, nothing happens.
        /// </summary>
        private void f_objViewTable_PopulateItems(int count)
        {
            if (m_populateItemCountHandler != null)
            {
                m_populateItemCountHandler(count);
            }
        }

        /// <summary>
        /// Derives a view-table name from a 16-character hex folder ID. Characters 0-1 are parsed
        /// as hex and printed in lower case, and characters 4-15 are parsed as hex and printed in
        /// upper case, both without leading zeros, joined by '-'. Characters 2-3 are skipped.
        /// Example: "0A0100000000012C" gives "a-12C". Another length throws EdbException; that, or
        /// non-hex text, is logged and the method returns an empty string.
        /// </summary>
        private string GetFolderTableName()
        {
            String finalString = "";
            String firstSegment = "";
            String secondSegment = "";
            try
            {
                if (m_strFolderID.Length == 16)
                {
                    firstSegment = m_strFolderID.Substring(0, 2); //gets the first 2 characters
                    EdbEngine.ObjectHolder.m_objLogFile.Info("Name " + m_strFolderID);
                    // Twelve hex digits need at most 48 bits, so this UInt64 parse cannot
                    // overflow.
                    UInt64 hexval = UInt64.Parse(m_strFolderID.Substring(4, (m_strFolderID.Length - 4)), System.Globalization.NumberStyles.AllowHexSpecifier);
                    EdbEngine.ObjectHolder.m_objLogFile.Info("stage 1");
                    secondSegment = (hexval.ToString("X"));
                    hexval = UInt64.Parse(firstSegment, System.Globalization.NumberStyles.AllowHexSpecifier);
                    EdbEngine.ObjectHolder.m_objLogFile.Info("stage 2");
                    firstSegment = hexval.ToString("X");
                    firstSegment = firstSegment.ToLower();

                    finalString = firstSegment + "-" + secondSegment;
                    EdbEngine.ObjectHolder.m_objLogFile.Info("Final " + finalString);
                }
                else
                {
                    throw new EdbException(EdbExceptions.enmErrorCode.EXCEP_VIEW_TABLE_NAME, "Folder ID string length size not 16.");
                }
            }
            catch (EdbException recEdbEx)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Info(recEdbEx.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Info(recEdbEx.StackTrace.ToString());
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return finalString;
        }

        /// <summary>
        /// Links a child to a parent given only two IDs. If the parent ID is a mailbox, only a
        /// child named "Top of Information Store" is added to the mailbox's top-level list, and
        /// other children of a mailbox are not linked. Otherwise the parent is looked up in this
        /// instance's hshAllFolderList, and an unknown parent becomes a Dummy placeholder there
        /// holding the child. An empty parent ID throws EdbException, which is logged at Info level
        /// with a false result.
        /// </summary>
        private bool AddChildFolder(string p_strParentFolderId, string p_strChildFolderId)
        {
            bool isSuccess = false;
            EdbFolder objEdbFolder = null;
            try
            {

                if (p_strParentFolderId == "")
                    throw new EdbException(EdbExceptions.enmErrorCode.EXCEP_FOLDER_SEARCH_NULL, "Parent folder Id could not be found");
                if (m_appVariables.hshMailbox.ContainsKey(p_strParentFolderId))
                {
                    EdbMailbox objEdbMailbox = (EdbMailbox)m_appVariables.hshMailbox[p_strParentFolderId];
                    // When the parent is a mailbox, the child must be in hshAllFolderList;
                    // otherwise the name check fails, and the error is logged with a false result.
                    EdbFolder objChildFolder = (EdbFolder)hshAllFolderList[p_strChildFolderId];
                    if (objChildFolder.m_strFolderName == "Top of Information Store")
                    {
                        if (!objEdbMailbox.alistSubFolderIds.Contains(p_strChildFolderId))
                            objEdbMailbox.alistSubFolderIds.Add(p_strChildFolderId);
                    }
                }
                else if (hshAllFolderList.ContainsKey(p_strParentFolderId))
                {
                    objEdbFolder = (EdbFolder)hshAllFolderList[p_strParentFolderId];
                    if (!objEdbFolder.alistSubFolderIds.Contains(p_strChildFolderId))
                        objEdbFolder.alistSubFolderIds.Add(p_strChildFolderId);
                }
                else
                {
                    objEdbFolder = new EdbFolder(true, m_appVariables);
                    objEdbFolder.m_strFolderName = "Dummy" + p_strParentFolderId;
                    objEdbFolder.alistSubFolderIds.Add(p_strChildFolderId);
                    hshAllFolderList[p_strParentFolderId] = objEdbFolder;
                }
                isSuccess = true;

            }
            catch (EdbException recEdbEx)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Info(recEdbEx.m_uintErrorCode.ToString() + recEdbEx.m_strErrorMsg);
                EdbEngine.ObjectHolder.m_objLogFile.Info(recEdbEx.StackTrace.ToString());
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
            }
            return isSuccess;
        }

        /// <summary>
        /// Public-folder linking; a raised stop event returns false at once. Children
        /// "0100000000000006" and "0100000000000009" go straight into the container's own list,
        /// without a duplicate check. Other children join their parent in PublicFolders if not
        /// already listed, or a new Dummy placeholder parent. SetFields later replaces that
        /// placeholder and keeps its list when it registers the real parent.
        /// </summary>
        private bool AddChildFolderForPublicFolder(string p_strParentFolderId, string p_strChildFolderId)
        {
            bool isSuccess = false;
            EdbFolder objEdbFolder = null;
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return isSuccess;
                if (p_strParentFolderId == "")
                    throw new EdbException(EdbExceptions.enmErrorCode.EXCEP_FOLDER_SEARCH_NULL, "Parent folder Id could not be found");
                EDBPublicFolder objEDBPublicFolder = (EDBPublicFolder)m_appVariables.hshEDBPublicFolder[0];
                if (p_strChildFolderId == "0100000000000006" ||
                    p_strChildFolderId == "0100000000000009")
                    objEDBPublicFolder.alistSubFolderIds.Add(p_strChildFolderId);
                else if (objEDBPublicFolder.PublicFolders.ContainsKey(p_strParentFolderId))
                {
                    objEdbFolder = (EdbFolder)objEDBPublicFolder.PublicFolders[p_strParentFolderId];
                    if (!objEdbFolder.alistSubFolderIds.Contains(p_strChildFolderId))
                        objEdbFolder.alistSubFolderIds.Add(p_strChildFolderId);
                }
                else
                {
                    objEdbFolder = new EdbFolder(true, m_appVariables);
                    objEdbFolder.m_strFolderName = "Dummy" + p_strParentFolderId;
                    objEdbFolder.alistSubFolderIds.Add(p_strChildFolderId);
                    objEDBPublicFolder.PublicFolders[p_strParentFolderId] = objEdbFolder;
                }
                isSuccess = true;
            }
            catch (EdbException recEdbEx)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(recEdbEx.m_uintErrorCode.ToString() + recEdbEx.m_strErrorMsg);
                EdbEngine.ObjectHolder.m_objLogFile.Error(recEdbEx.StackTrace.ToString());
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
            }
            return isSuccess;
        }

        /// <summary>
        /// Links a mailbox folder to its parent. The child must already be in the mailbox's
        /// MailBoxFolders, which both SetFields overloads ensure before calling. A child whose
        /// parent is the mailbox itself is marked as a system folder. The linking rules depend on
        /// m_SkipSystemFolder. An unknown mailbox ID links nothing but still returns true, and a
        /// raised stop event returns false.
        /// </summary>
        private bool AddChildFolder(string p_strMailboxId, string p_strParentFolderId, string p_strChildFolderId)
        {
            bool isSuccess = false;
            EdbFolder objEdbFolder = null;
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return isSuccess;
                if (p_strParentFolderId == "")
                    throw new EdbException(EdbExceptions.enmErrorCode.EXCEP_FOLDER_SEARCH_NULL, "Parent folder Id could not be found");
                if (m_appVariables.hshMailbox.ContainsKey(p_strMailboxId))
                {
                    EdbMailbox emailBox = null;
                    EdbFolder emailFolder = null;

                    emailBox = (EdbMailbox)m_appVariables.hshMailbox[p_strMailboxId];
                    emailFolder = (EdbFolder)emailBox.MailBoxFolders[p_strChildFolderId];

                    #region OnlyOst
                    EdbEngine.ObjectHolder.m_objLogFile.Info("Folder name " + emailFolder.m_strFolderName);
                    if (emailBox.strMailBoxId.Equals(p_strParentFolderId))
                    {
                        if (!emailFolder.IsSystemFolder)
                        {
                            emailFolder.IsSystemFolder = true;
                        }
                    }

                    #endregion

                    // With m_SkipSystemFolder set, the mailbox's direct children are not listed,
                    // and their children move up one level. A child whose parent has no parent, or
                    // has the mailbox as parent, goes into the mailbox's top-level list, and that
                    // parent is removed from MailBoxFolders. Deeper children join their parent's
                    // list without duplicates.
                    if (m_appVariables.m_SkipSystemFolder)
                    {
                        if (emailBox.strMailBoxId.Equals(p_strParentFolderId))
                        {
                        }
                        else if (emailBox.MailBoxFolders.ContainsKey(p_strParentFolderId))
                        {
                            objEdbFolder = (EdbFolder)emailBox.MailBoxFolders[p_strParentFolderId];
                            if (objEdbFolder.strParentNodeId == null ||
                                (objEdbFolder.strParentNodeId != null && objEdbFolder.strParentNodeId.Equals(emailBox.strMailBoxId)))
                            {
                                emailBox.alistSubFolderIds.Add(p_strChildFolderId);
                                emailBox.MailBoxFolders.Remove(p_strParentFolderId);
                            }
                            else if (!objEdbFolder.alistSubFolderIds.Contains(p_strChildFolderId))
                                objEdbFolder.alistSubFolderIds.Add(p_strChildFolderId);
                        }
                        else
                        {
                            // Unknown parent: a Dummy placeholder is stored and the method calls
                            // itself. On that call the placeholder has a null strParentNodeId, so
                            // the child moves to the mailbox's top-level list and the placeholder
                            // is removed again, while the child stays in the removed placeholder's
                            // list.
                            objEdbFolder = new EdbFolder(true, m_appVariables);
                            objEdbFolder.m_strFolderName = "Dummy" + p_strParentFolderId;
                            objEdbFolder.alistSubFolderIds.Add(p_strChildFolderId);
                            emailBox.MailBoxFolders[p_strParentFolderId] = objEdbFolder;
                            AddChildFolder(p_strMailboxId, p_strParentFolderId, p_strChildFolderId);
                        }
                    }
                    else
                    {
                        // Without skipping, the tree follows the parent IDs. Mailbox-level
                        // children go into the mailbox's list and others into their parent's list,
                        // both without duplicates. Unknown parents get a Dummy placeholder that
                        // SetFields takes over when the real parent arrives.
                        if (emailBox.strMailBoxId.Equals(p_strParentFolderId))
                        {
                            if (!emailBox.alistSubFolderIds.Contains(p_strChildFolderId))
                                emailBox.alistSubFolderIds.Add(p_strChildFolderId);
                        }
                        else if (emailBox.MailBoxFolders.ContainsKey(p_strParentFolderId))
                        {
                            objEdbFolder = (EdbFolder)emailBox.MailBoxFolders[p_strParentFolderId];
                            if (!objEdbFolder.alistSubFolderIds.Contains(p_strChildFolderId))
                                objEdbFolder.alistSubFolderIds.Add(p_strChildFolderId);
                        }
                        else
                        {
                            objEdbFolder = new EdbFolder(true, m_appVariables);
                            objEdbFolder.m_strFolderName = "Dummy" + p_strParentFolderId;
                            objEdbFolder.alistSubFolderIds.Add(p_strChildFolderId);
                            emailBox.MailBoxFolders[p_strParentFolderId] = objEdbFolder;
                        }
                    }
                }
                isSuccess = true;
            }
            catch (EdbException recEdbEx)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(recEdbEx.m_uintErrorCode.ToString() + recEdbEx.m_strErrorMsg);
                EdbEngine.ObjectHolder.m_objLogFile.Error(recEdbEx.StackTrace.ToString());
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
            }
            return isSuccess;
        }

        /// <summary>
        /// EXCHANGE2016CU7 linking, which recognises special folders by ID substrings rather than
        /// by the mailbox ID. Parent IDs containing "0000000100000100" and IDs containing
        /// "0000000A00000100" take separate paths. A raised stop event returns false, and an empty
        /// parent throws EdbException, which is logged as an error.
        /// </summary>
        private bool AddChildFolder_2013(string p_strMailboxId, string p_strParentFolderId, string p_strChildFolderId, string p_SpecialFolderNumber)
        {
            bool isSuccess = false;
            EdbFolder objEdbFolder = null;
            try
            {

                if (m_appVariables.isStopEventRaised)
                    return isSuccess;

                if (p_strParentFolderId == "")
                    throw new EdbException(EdbExceptions.enmErrorCode.EXCEP_FOLDER_SEARCH_NULL, "Parent folder Id could not be found");

                if (m_appVariables.hshMailbox.ContainsKey(p_strMailboxId))
                {
                    EdbMailbox emailBox = null;
                    EdbFolder emailFolder = null;


                    emailBox = (EdbMailbox)m_appVariables.hshMailbox[p_strMailboxId];
                    emailFolder = (EdbFolder)emailBox.MailBoxFolders[p_strChildFolderId];
                    #region OnlyOst
                    EdbEngine.ObjectHolder.m_objLogFile.Info("Folder name " + emailFolder.m_strFolderName);
                    // The parent entry may be null while the parent is unregistered, and the
                    // system test checks for that. A child becomes a system folder when its own
                    // parent ID contains "0000000100000100", or when its parent is a system folder
                    // and the parent ID lacks "0000000A00000100".
                    objEdbFolder = (EdbFolder)emailBox.MailBoxFolders[p_strParentFolderId];
                    if (emailFolder.m_strParentNodeId.Contains("0000000100000100") || (objEdbFolder != null && objEdbFolder.IsSystemFolder && !p_strParentFolderId.Contains("0000000A00000100")))
                    {
                        emailFolder.IsSystemFolder = true;
                    }
                    #endregion

                    // With m_SkipSystemFolder set, children under a "0000000100000100" parent are
                    // not linked. For a known parent, a child whose own ID contains
                    // "0000000A00000100" is not linked, a child of a "0000000A00000100" parent
                    // goes to the mailbox's top-level list, and any other child is appended to its
                    // parent's list. These appends do not check for duplicates.
                    if (m_appVariables.m_SkipSystemFolder)
                    {
                        if (emailFolder.m_strParentNodeId.Contains("0000000100000100"))
                        {
                        }
                        else if (emailBox.MailBoxFolders.ContainsKey(p_strParentFolderId))
                        {
                            objEdbFolder = (EdbFolder)emailBox.MailBoxFolders[p_strParentFolderId];
                            if (emailFolder.m_strFolderID.Contains("0000000A00000100"))
                            {

                            }

                            else if (p_strParentFolderId.Contains("0000000A00000100"))
                                emailBox.alistSubFolderIds.Add(p_strChildFolderId);
                            else
                                objEdbFolder.alistSubFolderIds.Add(p_strChildFolderId);
                        }
                        else
                        {
                            // Unknown parent in skip mode: a Dummy placeholder holds the child,
                            // without the recursive call that AddChildFolder makes.
                            objEdbFolder = new EdbFolder(true, m_appVariables);
                            objEdbFolder.m_strFolderName = "Dummy" + p_strParentFolderId;
                            objEdbFolder.alistSubFolderIds.Add(p_strChildFolderId);
                            emailBox.MailBoxFolders[p_strParentFolderId] = objEdbFolder;
                        }
                    }
                    else
                    {
                        objEdbFolder = (EdbFolder)emailBox.MailBoxFolders[p_strParentFolderId];
                        // Without skipping, a nameless parent with SpecialFolderNumber "1", whose
                        // ID lacks "0000000A00000100", passes its children to the mailbox's
                        // top-level list.
                        if (objEdbFolder != null && objEdbFolder.m_strFolderName == "" && objEdbFolder.m_strSpecialFolderNumber == "1" && !p_strParentFolderId.Contains("0000000A00000100"))
                        {
                            if (!emailBox.alistSubFolderIds.Contains(p_strChildFolderId))
                                emailBox.alistSubFolderIds.Add(p_strChildFolderId);
                        }
                        else if (objEdbFolder != null && p_strParentFolderId.Contains("0000000A00000100"))
                        {
                            // Under a "0000000A00000100" parent, the child joins that parent's
                            // list only if the mailbox's top-level list does not already hold it;
                            // the parent's own list is not checked.
                            if (!emailBox.alistSubFolderIds.Contains(p_strChildFolderId))
                                objEdbFolder.alistSubFolderIds.Add(p_strChildFolderId);
                        }
                        else if (emailBox.MailBoxFolders.ContainsKey(p_strParentFolderId))
                        {
                            // Any other known parent gets the child once; an unknown parent
                            // becomes a Dummy placeholder below, which SetFields takes over later.
                            objEdbFolder = (EdbFolder)emailBox.MailBoxFolders[p_strParentFolderId];
                            if (!objEdbFolder.alistSubFolderIds.Contains(p_strChildFolderId))
                            {
                                objEdbFolder.alistSubFolderIds.Add(p_strChildFolderId);
                            }
                        }
                        else
                        {
                            objEdbFolder = new EdbFolder(true, m_appVariables);
                            objEdbFolder.m_strFolderName = "Dummy" + p_strParentFolderId;
                            objEdbFolder.alistSubFolderIds.Add(p_strChildFolderId);
                            emailBox.MailBoxFolders[p_strParentFolderId] = objEdbFolder;
                        }
                    }

                    // Folders recorded in m_dictOrphanFolders by the two-argument SetFields are
                    // also listed at the mailbox's top level, in addition to any link made above.
                    if (m_appVariables.m_dictOrphanFolders.ContainsKey(p_strChildFolderId))
                    {
                        emailBox.alistSubFolderIds.Add(p_strChildFolderId);
                    }

                }
                isSuccess = true;
            }
            catch (EdbException recEdbEx)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(recEdbEx.m_uintErrorCode.ToString() + recEdbEx.m_strErrorMsg);
                EdbEngine.ObjectHolder.m_objLogFile.Error(recEdbEx.StackTrace.ToString());
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
            }
            return isSuccess;
        }
#endregion
        #endregion
    }
}
