/*
 * Reads a 2010-format EDB mail database and passes its contents to callers through events and
 * by-ID lookups. Scan loads the system catalog, the mailbox table and each mailbox's folder table
 * into m_appVariables, or, in an advance scan, lets EdbHelper do that work. readMailboxFolders
 * then walks the folder tree and raises mailbox and folder events. Folder reads run through
 * getFolder, readFolderMessages and the process* methods, which raise attachment and item events
 * and store message and attachment offsets in two DBHash stores that GetAttachment later reads.
 * Long-running loops test the shared isStopEventRaised flag that StopProcess sets. Serialize and
 * DeSerialize save and restore this state in a fixed order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Data;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using TORTEZA.DalvoNix;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Exceptions;
using TORTEZA.FileSystemItems;
using System.Configuration;

using PrinoVex.Archiving.Engine.DataAccessLayer;

using log4net;
using log4net.Config;
using EdbEngine;
using PrinoVex.Recovery.Edb;
using TORTEZA.SysReader2Helper;
using TORTEZA.MessagingHelper;
using DalvoNix = TORTEZA.DalvoNix;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// The engine is saved by Serialize and restored by DeSerialize, which write and read selected
    /// members one at a time. Clone makes a shallow copy that shares m_appVariables, both offset
    /// stores and the event handlers with the original.
    /// </summary>
    [Serializable()]
    public class Edb2010 : EdbEngine.IEDBEngine, TORTEZA.Reader.Reader2.IReader2, TORTEZA.Reader.IReader, ICloneable
    {
        /// <summary>
        /// Shared state for the whole engine: paths, page geometry, scan flags, the mailbox, folder
        /// and table maps, the stop flag and the helper objects. The same instance is handed to
        /// EdbHelper, both DBHash stores and the tables built in Scan, so a change made through one
        /// of them is visible to the others. DeSerialize replaces this instance with the saved one.
        /// </summary>
        private ApplicationVariables m_appVariables = new ApplicationVariables();
        internal bool m_PreviewAll;
        /// <summary>
        /// Number of folders to walk in an advance scan. getTotalFolderCount and the counting
        /// addSubNodes overloads add to it. Nothing in this class resets it, so a second count adds
        /// on top of the earlier total.
        /// </summary>
        internal int m_totalFoldersInEDB;
        /// <summary>
        /// Number of folders finished in readFoldersForAdvanceScan. Together with
        /// m_totalFoldersInEDB it maps progress onto the 50 to 100 range of the percentage event.
        /// </summary>
        internal int m_currentFolderCountInEDB;
        /// <summary>
        /// Keyed by item id, which is the first column of the item row. The value is the
        /// EdbMessageOffset the folder returned for that item. raiseGenericMsgEvent writes an entry
        /// for every item it handles and overwrites any earlier entry for the same id. Serialize
        /// and DeSerialize save and restore this store.
        /// </summary>
        internal DBHash m_masterMessageOffsetHash;
        /// <summary>
        /// Keyed by attachment id. An ordinary attachment maps to an AttachmentOffset, while an
        /// embedded message maps to the EdbMessageOffset copied from m_embededAttachmentOffset;
        /// that is why GetAttachment switches on the type of the stored object. Writers test
        /// ContainsKey first, so the first offset stored for an id is the one kept.
        /// </summary>
        internal DBHash m_masterAttachmentOffsetHash;
        /// <summary>
        /// Per-message map from embedded-attachment id to the message offset of the embedded item.
        /// checkEmbededAttachment replaces it with a new table for each message. The attachment
        /// raisers read it afterwards, so they must run after that call and before the next one.
        /// </summary>
        internal Hashtable m_embededAttachmentOffset;
        private bool g_bVerifyUnicode = true;
        public bool VerifyUnicode
        {
            get { return g_bVerifyUnicode; } set { g_bVerifyUnicode = value; }
        }
        /// <summary>
        /// Reader identity. It is placed at the front of every mailbox, folder, item and attachment
        /// id built here and is part of each .eml file name. The path constructors create a new
        /// one, DeSerialize restores the saved one, and the key-only constructor leaves it as
        /// Guid.Empty.
        /// </summary>
        internal Guid m_GUID;
        public Guid m_ReaderGuid
        {
            get
            {
                return m_GUID;
            }
            set { m_GUID = value; }
        }
        /// <summary>
        /// Destination folder for generated output. An .eml path is built from this folder, a
        /// backslash, the reader GUID, an underscore, the item id and ".eml".
        /// </summary>
        internal string m_strFolderPath;
        public string m_strDestFolderPath
        {
            get { return m_strFolderPath; }
            set { m_strFolderPath = value; }
        }
        /// <summary>
        /// Attachment filter used when the process* methods raise attachment events. Scan and
        /// getFolder overwrite it from their GetParams, or set it to null when none is given, so
        /// the most recent of those calls decides which filter applies.
        /// </summary>
        private AttachFilterOptions m_AttachFilter = null;
        internal string m_strSrcFile;
        public string m_strSrcFilePath
        {
            get { return m_strSrcFile; }
            set { m_strSrcFile = value; }
        }
        /// <summary>
        /// Source path. Scan copies it into m_appVariables.m_strEdbPath before reading, so it takes
        /// precedence over the path the shared state held at that moment.
        /// </summary>
        public string m_strEdbPath = "";
        internal static ILog m_objLogFile = LogManager.GetLogger("EDB Engine");

        #region Events
        /// <summary>
        /// Attach handlers before calling Scan or the Get* methods. Each raise tests for a
        /// subscriber first, and several counting methods count an item only when the matching
        /// event has a subscriber. A missing handler therefore gives a count of zero.
        /// </summary>
        public event MailboxFound eGetMailbox;
        public event FolderFound eGetFolder;
        public event MailFound eGetMail;
        public event AttachmentFound eGetAttachment;
        /// <summary>
        /// Progress values come from three places: 40, 60 and 100 during a normal scan; values from
        /// EdbHelper during an advance scan, through EdbEngine_UpdateScanStatus; and 50 plus a
        /// share of 50 per finished folder from readFoldersForAdvanceScan.
        /// </summary>
        public event UpdatePercentage eGetPercentage;
        /// <summary>
        /// Receives a ClsFolderCompletion carrying a folder id and its item count. It is raised
        /// after processFolderItems and after each folder in readFoldersForAdvanceScan. During an
        /// advance scan, raiseFolderEvent raises it again for folders whose counts are already
        /// recorded.
        /// </summary>
        public event FolderItemsCompletion eFolderItemsCompletion;
        public event CalendarFound eventCalendarFound;
        public event ContactFound eventContactFound;
        public event TaskFound eventTaskFound;
        public event NoteFound eventNoteFound;
        public event JournalFound eventJournalFound;
        public event DistributionListFound eventDistListFound;

        #endregion //Events

        /// <summary>
        /// Builds an engine with no source, destination or page size. Only the format version,
        /// logging, the optional database path, the helper and the two offset stores are set up, in
        /// that order, and the reader GUID stays empty.
        /// </summary>
        public Edb2010(string p_strkey)
        {
            // A null or empty key throws ArgumentNullException, and any value other than the fixed
            // string below throws a plain Exception. String.Equals compares ordinally and
            // case-sensitively. Every constructor opens with the same check.
            if (string.IsNullOrEmpty(p_strkey))
                throw (new ArgumentNullException(p_strkey));

            if (!"{INSTANCE-KEY-PLACEHOLDER}".Equals(p_strkey))
                throw (new Exception());

            // For an int-based enum, GetHashCode returns the underlying value, so this stores the
            // version's number rather than a hash.
            m_appVariables.m_formatVersion = FormatVersion.EXCHANGE2010.GetHashCode();
            // Loads the log4net settings from the application configuration, so the logging below
            // follows that configuration.
            XmlConfigurator.Configure();

            // DBPath is taken from appSettings only when the key exists; otherwise
            // ApplicationVariables keeps its own default. It is assigned before EdbHelper and the
            // DBHash stores are created from m_appVariables.
            if (ConfigurationManager.AppSettings["DBPath"] != null)
                m_appVariables.DBPath = ConfigurationManager.AppSettings["DBPath"].ToString();

            m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
            m_masterMessageOffsetHash = new DBHash(this.m_appVariables,
                                    "EDBMESSAGEOFFSET");
            m_masterAttachmentOffsetHash = new DBHash(this.m_appVariables,
                                           "ATTACHMENTOFFSET");

        }

        /// <summary>
        /// Builds an engine for one source database and one destination folder. The companion .stm
        /// path is derived from the source path, and the page size together with a fixed header
        /// size gives the page body size.
        /// </summary>
        public Edb2010(string p_strEdbPath, string p_strDestFolderPath, int p_edbPageSize, string p_strkey)
        {
            if (string.IsNullOrEmpty(p_strkey))
                throw (new ArgumentNullException(p_strkey));

            if (!"{INSTANCE-KEY-PLACEHOLDER}".Equals(p_strkey))
                throw (new Exception());

            m_appVariables.m_formatVersion = FormatVersion.EXCHANGE2010.GetHashCode();
            // Each instance gets a new GUID, which becomes part of every id and .eml name it
            // produces. The copy in m_appVariables carries it to code that only sees the shared
            // state.
            m_ReaderGuid = Guid.NewGuid();
            m_appVariables.m_ReaderGuid = m_ReaderGuid;
            m_appVariables.m_strDestFolderPath = p_strDestFolderPath;
            m_strDestFolderPath = p_strDestFolderPath;
            m_strEdbPath = p_strEdbPath;
            m_strSrcFilePath = p_strEdbPath;
            m_appVariables.m_strEdbPath = p_strEdbPath;
            // The .stm path sits beside the source: "Store.edb" becomes "Store.stm" and
            // "STORE.EDB" becomes "STORE.STM". Replace changes every occurrence in the name. A
            // mixed-case extension such as ".Edb" matches neither test, so the name is kept
            // unchanged.
            string l_strFolderPath = Path.GetDirectoryName(p_strEdbPath);
            string l_strFileName = Path.GetFileName(p_strEdbPath);
            if (l_strFileName.Contains(".edb"))
            {
                l_strFileName = l_strFileName.Replace(".edb", ".stm");
            }
            else if (l_strFileName.Contains(".EDB"))
            {
                l_strFileName = l_strFileName.Replace(".EDB", ".STM");
            }
            m_appVariables.strStmPath = l_strFolderPath + @"\" + l_strFileName;
            m_appVariables.m_intPageSize = p_edbPageSize;
            // The body size is the page size minus the header size of 80. For example, 32768 gives
            // 32688 and 8192 gives 8112. A page size of 80 or less gives a body size of zero or
            // below.
            m_appVariables.m_intHeaderSize = 80;
            m_appVariables.m_intPgBodySize = m_appVariables.m_intPageSize - m_appVariables.m_intHeaderSize;
            XmlConfigurator.Configure();

            if (ConfigurationManager.AppSettings["DBPath"] != null)
                m_appVariables.DBPath = ConfigurationManager.AppSettings["DBPath"].ToString();

            m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
            m_masterMessageOffsetHash = new DBHash(this.m_appVariables,
                                    "EDBMESSAGEOFFSET");
            m_masterAttachmentOffsetHash = new DBHash(this.m_appVariables,
                                           "ATTACHMENTOFFSET");

        }

        /// <summary>
        /// Same setup as the path constructor, but the source and destination come from a
        /// CreateParam. When a file object is supplied, its size, offsets and sizes are copied into
        /// the shared state first.
        /// </summary>
        public Edb2010(CreateParam p_objCreateParam, int p_edbPageSize, string p_strkey)
        {
            if (string.IsNullOrEmpty(p_strkey))
                throw (new ArgumentNullException(p_strkey));

            if (!"{INSTANCE-KEY-PLACEHOLDER}".Equals(p_strkey))
                throw (new Exception());

            // AssignFileSysParams casts the file object to EDBFile, so an object of any other type
            // throws InvalidCastException out of this constructor.
            if (p_objCreateParam.m_objFileObject != null)
            {
                AssignFileSysParams(p_objCreateParam);
            }
            m_appVariables.m_formatVersion = FormatVersion.EXCHANGE2010.GetHashCode();
            m_ReaderGuid = Guid.NewGuid();
            m_appVariables.m_ReaderGuid = m_ReaderGuid;
            m_appVariables.m_strDestFolderPath = p_objCreateParam.m_strDestinationPath;
            m_strDestFolderPath = p_objCreateParam.m_strDestinationPath;
            m_strEdbPath = p_objCreateParam.m_strSourcePath;
            m_strSrcFilePath = p_objCreateParam.m_strSourcePath;
            m_appVariables.m_strEdbPath = p_objCreateParam.m_strSourcePath;
            string l_strFolderPath = Path.GetDirectoryName(p_objCreateParam.m_strSourcePath);
            string l_strFileName = Path.GetFileName(p_objCreateParam.m_strSourcePath);
            if (l_strFileName.Contains(".edb"))
            {
                l_strFileName = l_strFileName.Replace(".edb", ".stm");
            }
            else if (l_strFileName.Contains(".EDB"))
            {
                l_strFileName = l_strFileName.Replace(".EDB", ".STM");
            }
            m_appVariables.strStmPath = l_strFolderPath + @"\" + l_strFileName;
            m_appVariables.m_intPageSize = p_edbPageSize;
            m_appVariables.m_intHeaderSize = 80;
            m_appVariables.m_intPgBodySize = m_appVariables.m_intPageSize - m_appVariables.m_intHeaderSize;

            XmlConfigurator.Configure();

            if (ConfigurationManager.AppSettings["DBPath"] != null)
                m_appVariables.DBPath = ConfigurationManager.AppSettings["DBPath"].ToString();


            m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
            m_masterMessageOffsetHash = new DBHash(this.m_appVariables,
                                    "EDBMESSAGEOFFSET");
            m_masterAttachmentOffsetHash = new DBHash(this.m_appVariables,
                                           "ATTACHMENTOFFSET");


        }

        /// <summary>
        /// Copies the file's actual size and its Offsets and Sizes values into m_appVariables for
        /// use by the shared reading code.
        /// </summary>
        private void AssignFileSysParams(CreateParam p_objCreateParam)
        {
            EDBFile l_objFile = null;
            l_objFile = (EDBFile)p_objCreateParam.m_objFileObject;
            m_appVariables.m_lngFileSize = l_objFile.ActualSize;
            m_appVariables.m_lngOffsets = l_objFile.Offsets;
            m_appVariables.m_lngSizes = l_objFile.Sizes;
        }

        /// <summary>
        /// Restores an engine from a state written by Serialize. The page geometry is set first,
        /// then DeSerialize replaces m_appVariables with the saved instance. After a successful
        /// read, the saved page values and format version are the ones in effect.
        /// </summary>
        public Edb2010(DeSerialiseParams p_objDeSerialiseParams,
                            int p_edbPageSize, string p_strkey)
        {
            if (string.IsNullOrEmpty(p_strkey))
                throw (new ArgumentNullException(p_strkey));

            if (!"{INSTANCE-KEY-PLACEHOLDER}".Equals(p_strkey))
                throw (new Exception());

            m_appVariables.m_formatVersion = FormatVersion.EXCHANGE2010.GetHashCode();

            m_appVariables.m_intPageSize = p_edbPageSize;
            m_appVariables.m_intHeaderSize = 80;
            m_appVariables.m_intPgBodySize = m_appVariables.m_intPageSize - m_appVariables.m_intHeaderSize;

            XmlConfigurator.Configure();

            // DeSerialize clears m_appVariables before reading. If reading fails before the field
            // is reassigned, it stays null and the next assignment throws out of this constructor.
            // When the state path is empty or missing, DeSerialize returns before clearing
            // anything and the values set above remain.
            DeSerialize(p_objDeSerialiseParams.m_strDeserialiseFilePath);

            // The given destination is used only when it names an existing directory. Otherwise
            // output goes to a CDTPL folder under the user's application data folder, whether or
            // not that folder exists.
            if (!string.IsNullOrEmpty(p_objDeSerialiseParams.m_strDestinationPath) &&
                                Directory.Exists(p_objDeSerialiseParams.m_strDestinationPath))
                m_appVariables.m_strDestFolderPath = p_objDeSerialiseParams.m_strDestinationPath;
            else
                m_appVariables.m_strDestFolderPath = Environment.GetFolderPath
                            (Environment.SpecialFolder.ApplicationData) + @"\CDTPL";

            m_strDestFolderPath = m_appVariables.m_strDestFolderPath;

            // A non-empty source path overrides the one saved in the state; an empty one keeps the
            // saved path.
            if (!string.IsNullOrEmpty(p_objDeSerialiseParams.m_strSourcePath))
                m_appVariables.m_strEdbPath = p_objDeSerialiseParams.m_strSourcePath;

            m_strSrcFilePath = m_appVariables.m_strEdbPath;

            if (ConfigurationManager.AppSettings["DBPath"] != null)
                m_appVariables.DBPath = ConfigurationManager.AppSettings["DBPath"].ToString();

            // The helper and both DBHash stores are created anew here. They replace the DBHash
            // objects that DeSerialize read from the saved state.
            m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
            m_masterMessageOffsetHash = new DBHash(this.m_appVariables,
                                    "EDBMESSAGEOFFSET");
            m_masterAttachmentOffsetHash = new DBHash(this.m_appVariables,
                                           "ATTACHMENTOFFSET");

        }

        /// <summary>
        /// Writes the state as five consecutive BinaryFormatter objects: the string "2010", the
        /// reader GUID, the message offset store, the attachment offset store and m_appVariables.
        /// DeSerialize reads them back in the same order, so the two methods must change together.
        /// Returns false for an empty path or for a failure before m_appVariables is written.
        /// </summary>
        public bool Serialize(string f_filePath)
        {
            Stream l_objStream = null;
            try
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter l_objBinaryFormatter
                                = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

                // An empty path returns false before any file is created; the formatter built
                // above is simply discarded.
                if (string.IsNullOrEmpty(f_filePath))
                    return false;

                // FileMode.Create truncates an existing file. If a later write throws, the file is
                // left holding only what was written up to that point.
                l_objStream = File.Open(f_filePath, FileMode.Create);
                // This tag is the same string GetReaderSubType returns.
                l_objBinaryFormatter.Serialize(l_objStream, "2010");
                l_objBinaryFormatter.Serialize(l_objStream, m_ReaderGuid);
                l_objBinaryFormatter.Serialize(l_objStream, this.m_masterMessageOffsetHash);
                l_objBinaryFormatter.Serialize(l_objStream, this.m_masterAttachmentOffsetHash);
                /*
                 Preparing m_appVariables object to serialize.
                 */
                m_appVariables.m_objStream = null;
                // These references, together with m_objStream above, plus the helper and database
                // manager, are cleared so that m_appVariables is written without them. They are
                // rebuilt below once the write is done.
                m_appVariables.m_objE01Stream = null;
                m_appVariables.m_objVMDKStream = null;
                m_appVariables.m_objHelper = null;
                m_appVariables.dbManager = null;
                try
                {
                    // A failure while writing m_appVariables is only logged. The method continues,
                    // rebuilds the cleared members and still returns true.
                    l_objBinaryFormatter.Serialize(l_objStream, this.m_appVariables);
                }
                catch (Exception ex)
                {
                    ObjectHolder.m_objLogFile.Error(ex.Message);
                    ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                }
                // Rebuilds the members cleared above: a new StreamObject, a helper, a DbObjects
                // and a DatabaseManager opened on DBPath with StoreType.Serialize. The E01 and
                // VMDK stream references stay null after this.
                m_appVariables.m_objStream = new StreamObject();
                m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
                m_appVariables.m_objDB = new DbObjects();
                m_appVariables.dbManager = new DatabaseManager(m_appVariables.DBPath,
                                                                PrinoVex.Archiving.Engine.
                                                                DataAccessLayer.StoreType.Serialize);
                return true;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                return false;
            }
            finally
            {
                //flush and close the dump stream.
                if (l_objStream != null)
                    l_objStream.Close();
            }

        }

        /// <summary>
        /// Reads a state written by Serialize and makes this engine use it. It returns true only
        /// when the saved state came from an advance scan and its database file still exists. Any
        /// other outcome, including a restored normal-scan state, returns false.
        /// </summary>
        public bool DeSerialize(string f_filePath)
        {
            Stream l_objStream = null;
            bool b_success = false;
            try
            {

                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter l_objBinaryFormatter
                                = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                // SavedStateBinder decides how each type name stored in the stream is resolved to
                // a runtime type during Deserialize.
                l_objBinaryFormatter.Binder = new SavedStateBinder();

                if (string.IsNullOrEmpty(f_filePath))
                    return false;

                // A missing path or file returns false before any field is cleared, so the current
                // state stays intact.
                if (!File.Exists(f_filePath))
                    return false;

                // The current state is dropped before reading. If a Deserialize call throws, the
                // fields not yet read stay null and the method returns false.
                m_appVariables = null;
                m_masterMessageOffsetHash = null;
                m_masterAttachmentOffsetHash = null;
                l_objStream = File.Open(f_filePath, FileMode.Open);
                // The version string is read only to move past it; its value is not compared. The
                // GUID and both offset stores follow in the order Serialize wrote them.
                string l_FormatVersion = (string)l_objBinaryFormatter.Deserialize(l_objStream);
                m_ReaderGuid = (Guid)l_objBinaryFormatter.Deserialize(l_objStream);
                this.m_masterMessageOffsetHash = (DBHash)l_objBinaryFormatter.Deserialize(l_objStream);
                this.m_masterAttachmentOffsetHash = (DBHash)l_objBinaryFormatter.Deserialize(l_objStream);
                m_appVariables = (ApplicationVariables)
                                        l_objBinaryFormatter.Deserialize(l_objStream);

                // The saved state holds no stream, because Serialize cleared it, so a new
                // StreamObject is attached here.
                m_appVariables.m_objStream = new StreamObject();

                if (File.Exists(m_appVariables.DBPath))
                {
                    TORTEZA.Exceptions.ExceptionHolder excpHolder
                                   = new TORTEZA.Exceptions.ExceptionHolder();
                }

                // Clears the stop flag, which may have been saved while set, so that later reads
                // are not cut short.
                raiseStopEvent(false);
                m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
                // For an advance-scan state, the database file at DBPath decides the result. If it
                // exists, a DatabaseManager is opened on it and true is returned; if not, the
                // result is false.
                if (m_appVariables.m_bIsAdvanceScan)
                {
                    if (!File.Exists(m_appVariables.DBPath))
                    {
                        b_success = false;
                        /*
                         AdvanceScan has been completed but no data found
                         in the dump. so return success = false.
                        */
                    }
                    else
                    {
                        m_appVariables.dbManager = new DatabaseManager(m_appVariables.DBPath,
                                                                        PrinoVex.Archiving.Engine.
                                                                        DataAccessLayer.StoreType.Serialize);

                        b_success = true;
                    }
                }

                return b_success;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                return false;
            }
            finally
            {
                //flush and close the dump stream.
                if (l_objStream != null)
                    l_objStream.Close();
            }

        }

        #region IReader Members for Mail bodies


        #region public API Members
        /// <summary>
        /// Raises eGetMailbox once per mailbox and returns how many were raised. A public folder
        /// scan yields one mailbox, built from the public store at key 0 and flagged
        /// m_isPublicStore; otherwise each hshMailbox entry yields one. With no subscriber nothing
        /// is raised and the result is 0. An exception is logged and the count so far is returned.
        /// </summary>
        public uint GetAllMailBoxes()
        {
            uint counter = 0;
            try
            {
                if (this.m_appVariables.isPublicFolderScan)
                {
                    EDBPublicFolder l_objPublicFolder =
                                (EDBPublicFolder)this.m_appVariables.hshEDBPublicFolder[0];
                    if (l_objPublicFolder != null)
                    {
                        if (this.eGetMailbox != null)
                        {
                            TORTEZA.DalvoNix.Mailbox l_objMailbox = new TORTEZA.DalvoNix.Mailbox(new TORTEZA.DalvoNix.MailboxID(this.m_ReaderGuid.ToString() , l_objPublicFolder.strPublicFolderId), l_objPublicFolder.Name);

                            l_objMailbox.m_isPublicStore = true;
                            this.eGetMailbox(l_objMailbox);
                            counter++;
                        }
                    }
                }
                else
                {
                    // Mailbox names are not filtered here, whereas readPrivateStoreMailbox skips
                    // names containing "/o".
                    foreach (string l_strMailBoxName in this.m_appVariables.hshMailbox.Keys)
                    {
                        EdbMailbox l_objMailbox = (EdbMailbox)this.m_appVariables.hshMailbox[l_strMailBoxName];
                        if (this.eGetMailbox != null)
                        {
                            TORTEZA.DalvoNix.Mailbox l_objSysMailbox = new TORTEZA.DalvoNix.Mailbox(new TORTEZA.DalvoNix.MailboxID(this.m_ReaderGuid.ToString() , l_objMailbox.strMailBoxId), l_objMailbox.strMailBoxName);
                            this.eGetMailbox(l_objSysMailbox);
                            counter++;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
            }
            return counter;
        }

        /// <summary>
        /// Raises folder events for one mailbox through readMailboxFolders and always returns 0, so
        /// results reach the caller only through eGetFolder. The deserialize flag is passed as
        /// true, so no mailbox event is raised and only the given mailbox is walked. In a public
        /// folder scan the mailbox id is ignored and the whole public store is walked.
        /// </summary>
        public uint GetAllFolders(TORTEZA.DalvoNix.MailboxID p_objMailBoxId)
        {
            uint counter = 0;
            try
            {
                readMailboxFolders(this.m_appVariables.isPublicFolderScan, false, true, p_objMailBoxId.m_strMailboxID);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            return counter;

        }

        /// <summary>
        /// Returns one attachment by id, or null when it cannot be read or the stop flag is set. A
        /// stored offset decides how the attachment is read; without one, the table is chosen from
        /// the page size. The returned attachment carries the requested id, and an embedded message
        /// is unwrapped to its mail, with that mail's own embedded items prepared.
        /// </summary>
        public TORTEZA.DalvoNix.Attachment GetAttachment(TORTEZA.DalvoNix.AttachmentID p_attachmentID)
        {
            //gets the Attachemnt for the given attachment ID
            TORTEZA.DalvoNix.Attachment l_outObjAttachment = null;
            try
            {
                if (p_attachmentID != null)
                {
                    // A hit means an earlier folder read recorded this attachment; the type of the
                    // stored object selects the branch below.
                    object l_obj = this.m_masterAttachmentOffsetHash[p_attachmentID.m_strAttachmentID];

                    if (l_obj != null)
                    {
                        // Dispatch uses the upper-cased class name, so these case labels must
                        // follow the names of AttachmentOffset and EdbMessageOffset. A stored
                        // object of any other type matches no case and the result stays null.
                        switch (l_obj.GetType().Name.ToUpper())
                        {
                            case "ATTACHMENTOFFSET":
                                AttachmentOffset l_objOffset = l_obj as AttachmentOffset;
                                if (l_objOffset != null)
                                {
                                    // A set stop flag returns null before the table read.
                                    if (this.m_appVariables.isStopEventRaised)
                                        return l_outObjAttachment;

                                    // When EdbAttachment.GetAttachment returns false, whatever it
                                    // placed in the out parameter is discarded, so a partial
                                    // result is not returned.
                                    if (!EdbAttachment.GetAttachment(l_objOffset.m_attachmentId,
                                                            false,
                                                            l_objOffset.m_TableName,
                                                            out l_outObjAttachment,
                                                            m_appVariables))
                                        l_outObjAttachment = null;
                                }
                                break;
                            case "EDBMESSAGEOFFSET":
                                EdbMessageOffset l_objEdbMsgOffset = l_obj as EdbMessageOffset;
                                if (l_objEdbMsgOffset != null)
                                {
                                    // An embedded message whose offset names the "Msg" table is
                                    // read from table "1-23" instead; any other table name is used
                                    // as stored.
                                    if (l_objEdbMsgOffset.m_TableName == "Msg")
                                    {
                                        EdbAttachment.GetAttachment(p_attachmentID.m_strAttachmentID,
                                                                false,
                                                                "1-23",
                                                                out l_outObjAttachment,
                                                                this.m_appVariables);
                                    }
                                    else
                                    {
                                        EdbAttachment.GetAttachment(p_attachmentID.m_strAttachmentID,
                                                                false,
                                                                l_objEdbMsgOffset.m_TableName,
                                                                out l_outObjAttachment,
                                                                this.m_appVariables);
                                    }
                                }
                                break;
                        }
                    }
                    /*Try to extract the table name from the given attachmentID
                     to decide if it is to be read from body file and message file.
                    */
                    else
                    {
                        // Without a stored offset, the table name is rebuilt from the id. With a
                        // page size of 32768 it is "Body-" plus the formatted folder id in a
                        // public folder scan, or the formatted mailbox id otherwise. With any
                        // other page size it is "Msg", which is then read from "1-23" as above.
                        string strFolderId = p_attachmentID.m_objItemID.m_objFolderID.m_strFolderID;
                        string l_strTableName = null;
                        string strMailboxId = p_attachmentID.m_objItemID.m_objFolderID.m_objMailboxId.m_strMailboxID;

                        if (this.m_appVariables.m_intPageSize == 32768)
                        {
                            if (this.m_appVariables.isPublicFolderScan)
                                l_strTableName = "Body-" + EdbMailbox.GetFormattedId(strFolderId);
                            else
                                l_strTableName = "Body-" + EdbMailbox.GetFormattedId(strMailboxId);
                        }
                        else
                            l_strTableName = "Msg";
                        if (l_strTableName == "Msg")
                            EdbAttachment.GetAttachment(p_attachmentID.m_strAttachmentID,
                            false,
                            "1-23",
                            out l_outObjAttachment,
                            this.m_appVariables);
                        else
                            EdbAttachment.GetAttachment(p_attachmentID.m_strAttachmentID,
                                false,
                                l_strTableName,
                                out l_outObjAttachment,
                                this.m_appVariables);

                    }

                    if (l_outObjAttachment != null)
                    {
                        //enable the edb attachment id to form a sys attachment id.
                        l_outObjAttachment.Attachment_ID = p_attachmentID;

                        // An embedded message comes back wrapped in an EmailItemWorker. It is
                        // replaced by its mail, and checkEmbededAttachment then unwraps the nested
                        // embedded items and rebuilds m_embededAttachmentOffset for them. If the
                        // wrapper is not an EmailItemWorker, the cast throws, the error is logged
                        // and the attachment is returned as it is.
                        if (l_outObjAttachment.IsEmbeded)
                        {
                            l_outObjAttachment.EmbeddedMessage = ((EmailItemWorker)(l_outObjAttachment.EmbeddedMessage)).m_oMail;

                            TORTEZA.DalvoNix.GenericMessageItem l_filter = l_outObjAttachment.EmbeddedMessage as TORTEZA.DalvoNix.GenericMessageItem;
                            this.checkEmbededAttachment(ref l_filter);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
            }

            return l_outObjAttachment;
        }
        /// <summary>
        /// Reads each id with GetAttachment, passes the result to eGetAttachment and returns how
        /// many were passed on. Nothing is read when the event has no subscriber. Null ids are
        /// skipped, and a null result is still passed on and counted. A failure on one id is logged
        /// without ending the loop, and the stop flag ends the loop early.
        /// </summary>
        public uint GetAttachmentsFromAttachmentIds(TORTEZA.DalvoNix.AttachmentID[] p_objAttachmentIds)
        {
            uint counter = 0;
            try
            {
                if (eGetAttachment != null)
                {
                    if (p_objAttachmentIds != null && p_objAttachmentIds.Length > 0)
                    {
                        foreach (DalvoNix.AttachmentID attId in p_objAttachmentIds)
                        {
                            if (this.m_appVariables.isStopEventRaised)
                                break;
                            if (attId != null)
                            {
                                try
                                {
                                    TORTEZA.DalvoNix.Attachment l_objAttachment = null;
                                    l_objAttachment = GetAttachment(attId);
                                    eGetAttachment(l_objAttachment);
                                    l_objAttachment = null;
                                    counter++;
                                }
                                catch (Exception ex)
                                {
                                    ObjectHolder.m_objLogFile.Error(ex.Message);
                                    ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                return 0;
            }
            finally
            {
            }
            return counter;
        }

        /// <summary>
        /// Reads one journal item by id. The folder's view table is loaded on first use and the row
        /// whose Id equals the item id is located; from that row the folder builds the item, its
        /// offset and its attachment offsets. The item then gets the caller's id, the folder path
        /// and the folder type code. Returns null for a null or incomplete id, an unknown folder or
        /// row, or after a stop.
        /// </summary>
        private TORTEZA.DalvoNix.JournalItem readJournal(TORTEZA.DalvoNix.JournalID p_objJournalId, 
            TORTEZA.MailExaminerCommon.GetParams p_oGetParams)
        {
            TORTEZA.DalvoNix.JournalItem l_objJournalItem = null;
            string l_strJournalId = string.Empty;
            string l_strFolderId = string.Empty;
            string l_strMailboxId = string.Empty;
            EdbMessageOffset l_journalOffset = null;
            EdbFolder l_objEdbFolder = null;
            TORTEZA.MailExaminerCommon.AttachFilterOptions l_AttachFilter = null;
            TORTEZA.DalvoNix.GenericMessageItem l_GenericMsgItem = null;

            System.Collections.ArrayList l_outAttachmentOffsetList = null;

            try
            {
                // Only the attachment filter is taken from GetParams. Journals get no object
                // filter check, unlike tasks, appointments and mail.
                if (p_oGetParams != null)
                    l_AttachFilter = p_oGetParams.AttachFilter;

                if (p_objJournalId != null)
                {
                    l_strJournalId = p_objJournalId.strJournalID;
                    l_strFolderId = p_objJournalId.m_objFolderID.m_strFolderID;
                    l_strMailboxId = p_objJournalId.m_objFolderID.m_objMailboxId.m_strMailboxID;

                    if (this.m_appVariables.isStopEventRaised)
                        return l_objJournalItem;

                    if (!string.IsNullOrEmpty(l_strJournalId)
                        && !string.IsNullOrEmpty(l_strFolderId)
                        && !string.IsNullOrEmpty(l_strMailboxId))
                    {
                        l_objEdbFolder = this.findFolder(l_strMailboxId, l_strFolderId);

                        if (l_objEdbFolder != null)
                        {
                            // The view table is cached on the folder: it is built once here and
                            // reused by later lookups in the same folder. processFolderItems
                            // clears the cache, and a large-file read in readFolderMessages
                            // empties it.
                            if (l_objEdbFolder.m_dtabItems == null)
                                l_objEdbFolder.getViewTable();

                            if (l_objEdbFolder.m_dtabItems != null && l_objEdbFolder.m_dtabItems.Rows.Count > 0)
                            {

                                // DataTable.Select matches the Id column against a quoted string
                                // literal. If ids repeat, only the first matching row is used.
                                DataRow[] l_objMessageRow = l_objEdbFolder.m_dtabItems.
                                                        Select("Id = \'" + l_strJournalId + "\'");
                                if (l_objMessageRow != null && l_objMessageRow.Length > 0)
                                {
                                    l_objEdbFolder.GetJournal(l_objMessageRow[0],
                                        out l_GenericMsgItem, out l_journalOffset, out l_outAttachmentOffsetList);
                                }
                            }
                        }
                        // Past this check the folder is known to exist, because a missing folder
                        // or row leaves the item null. The later uses of l_objEdbFolder therefore
                        // do not see null.
                        if (l_GenericMsgItem == null)
                            return null;
                        // Embedded attachments are unwrapped and their offsets recorded here,
                        // before the attachment event, which reads those offsets.
                        this.checkEmbededAttachment(ref l_GenericMsgItem);

                        // Attachments are raised only when the folder returned an attachment
                        // offset list. An item without such a list raises no attachment events,
                        // even if it carries attachments.
                        if (l_objEdbFolder != null && l_outAttachmentOffsetList != null)
                        {
                            raiseAttachmentEventObj(l_GenericMsgItem,
                                                    p_objJournalId.m_objFolderID.m_objMailboxId.m_strMailboxID,
                                                    l_objEdbFolder.strFolderID, l_strJournalId,
                                                    l_outAttachmentOffsetList, TORTEZA.DalvoNix.IPMClassType.Journal,
                                                    l_AttachFilter);
                        }

                        // If the folder built something other than a JournalItem, the as-cast
                        // yields null, the next line throws, and the outer catch logs the error
                        // and returns null.
                        l_objJournalItem = l_GenericMsgItem as TORTEZA.DalvoNix.JournalItem;
                        l_objJournalItem.Journal_ID = p_objJournalId;
                        if (l_objEdbFolder != null)
                            l_objJournalItem.FolderPath = l_objEdbFolder.FolderPath;

                        // Writes the folder type code, taken from the folder's container class,
                        // into the folder id inside the caller's JournalID. The caller's id object
                        // is therefore changed as well.
                        SetFolderTypeInFolderID(
                            ref ((DalvoNix.GenericItemID)l_objJournalItem.Journal_ID).m_objFolderID,
                                   l_objEdbFolder.strContainerClass);
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
                l_strJournalId = null;
                l_journalOffset = null;
                l_objEdbFolder = null;
                l_AttachFilter = null;
            }
            return l_objJournalItem;
        }

        /// <summary>
        /// Reads one note by id with the same steps as readJournal, but with no early return when
        /// no note is found. In that case checkEmbededAttachment logs an error on the null item and
        /// the later property assignment throws. The outer catch then logs again and returns null.
        /// </summary>
        private TORTEZA.DalvoNix.NoteItem readNote(TORTEZA.DalvoNix.NoteID p_objNoteId,
            TORTEZA.MailExaminerCommon.GetParams p_oGetParams)
        {
            TORTEZA.DalvoNix.NoteItem l_objNoteItem = null;
            string l_strNoteId = string.Empty;
            string l_strFolderId = string.Empty;
            string l_strMailboxId = string.Empty;
            EdbMessageOffset l_NoteOffset = null;
            TORTEZA.DalvoNix.GenericMessageItem l_GenericMsgItem = null;
            System.Collections.ArrayList l_outAttachmentOffsetList = null;
            EdbFolder l_objEdbFolder = null;
            TORTEZA.MailExaminerCommon.AttachFilterOptions l_AttachFilter = null;

            try
            {
                if (p_oGetParams != null)
                    l_AttachFilter = p_oGetParams.AttachFilter;

                if (p_objNoteId != null)
                {
                    l_strNoteId = p_objNoteId.strNoteID;
                    l_strFolderId = p_objNoteId.m_objFolderID.m_strFolderID;
                    l_strMailboxId = p_objNoteId.m_objFolderID.m_objMailboxId.m_strMailboxID;

                    if (this.m_appVariables.isStopEventRaised)
                        return l_objNoteItem;

                    if (!string.IsNullOrEmpty(l_strNoteId)
                        && !string.IsNullOrEmpty(l_strFolderId)
                        && !string.IsNullOrEmpty(l_strMailboxId))
                    {
                        l_objEdbFolder = this.findFolder(l_strMailboxId, l_strFolderId);

                        if (l_objEdbFolder != null)
                        {
                            if (l_objEdbFolder.m_dtabItems == null)
                                l_objEdbFolder.getViewTable();

                            if (l_objEdbFolder.m_dtabItems != null && l_objEdbFolder.m_dtabItems.Rows.Count > 0)
                            {

                                DataRow[] l_objMessageRow = l_objEdbFolder.m_dtabItems.
                                                        Select("Id = \'" + l_strNoteId + "\'");
                                if (l_objMessageRow != null && l_objMessageRow.Length > 0)
                                {
                                    l_objEdbFolder.GetNote(l_objMessageRow[0],
                                        out l_GenericMsgItem, out l_NoteOffset, out l_outAttachmentOffsetList);
                                }
                            }
                        }

                        this.checkEmbededAttachment(ref l_GenericMsgItem);

                        if (l_objEdbFolder != null && l_outAttachmentOffsetList != null)
                        {
                            raiseAttachmentEventObj(l_GenericMsgItem,
                                                    p_objNoteId.m_objFolderID.m_objMailboxId.m_strMailboxID,
                                                    l_objEdbFolder.strFolderID,
                                                    l_strNoteId, l_outAttachmentOffsetList, TORTEZA.DalvoNix.IPMClassType.Note,
                                                    l_AttachFilter);
                        }

                        l_objNoteItem = l_GenericMsgItem as TORTEZA.DalvoNix.NoteItem;
                        l_objNoteItem.Note_ID = p_objNoteId;

                        if (l_objEdbFolder != null)
                            l_objNoteItem.FolderPath = l_objEdbFolder.FolderPath;

                        SetFolderTypeInFolderID(
                            ref ((DalvoNix.GenericItemID)l_objNoteItem.Note_ID).m_objFolderID,
                                   l_objEdbFolder.strContainerClass);
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
                l_strNoteId = null;
                l_NoteOffset = null;
                l_objEdbFolder = null;
                l_AttachFilter = null;
            }
            return l_objNoteItem;
        }

        /// <summary>
        /// Reads one task by id like readJournal, with an added object filter check. When GetParams
        /// carries an email filter, applyFilter decides, and a task that fails it returns null.
        /// Here the stop flag is tested only after the id parts are confirmed non-empty.
        /// </summary>
        private TORTEZA.DalvoNix.TaskItem readTask(TORTEZA.DalvoNix.TaskID p_objTaskId, 
            TORTEZA.MailExaminerCommon.GetParams p_oGetParams)
        {
            TORTEZA.DalvoNix.TaskItem l_objTaskItem = null;
            string l_strTaskId = string.Empty;
            string l_strFolderId = string.Empty;
            string l_strMailboxId = string.Empty;
            EdbMessageOffset l_TaskOffset = null;
            EdbFolder l_objEdbFolder = null;
            TORTEZA.MailExaminerCommon.AttachFilterOptions l_AttachFilter = null;
            TORTEZA.DalvoNix.GenericMessageItem l_GenericMsgItem = null;
            System.Collections.ArrayList l_outAttachmentOffsetList = null;

            try
            {
                if (p_objTaskId != null)
                {
                    if (p_oGetParams != null)
                        l_AttachFilter = p_oGetParams.AttachFilter;

                    l_strTaskId = p_objTaskId.strTaskID;
                    l_strFolderId = p_objTaskId.m_objFolderID.m_strFolderID;
                    l_strMailboxId = p_objTaskId.m_objFolderID.m_objMailboxId.m_strMailboxID;

                    if (!string.IsNullOrEmpty(l_strTaskId)
                        && !string.IsNullOrEmpty(l_strFolderId)
                        && !string.IsNullOrEmpty(l_strMailboxId))
                    {
                        if (this.m_appVariables.isStopEventRaised)
                            return l_objTaskItem;

                        l_objEdbFolder = this.findFolder(l_strMailboxId, l_strFolderId);

                        if (l_objEdbFolder != null)
                        {
                            if (l_objEdbFolder.m_dtabItems == null)
                                l_objEdbFolder.getViewTable();

                            if (l_objEdbFolder.m_dtabItems != null && l_objEdbFolder.m_dtabItems.Rows.Count > 0)
                            {

                                DataRow[] l_objMessageRow = l_objEdbFolder.m_dtabItems.
                                                        Select("Id = \'" + l_strTaskId + "\'");
                                if (l_objMessageRow != null && l_objMessageRow.Length > 0)
                                {
                                    l_objEdbFolder.GetTask(l_objMessageRow[0],
                                        out l_GenericMsgItem, out l_TaskOffset, out l_outAttachmentOffsetList);
                                }
                            }
                        }
                        if (l_GenericMsgItem == null)
                            return null;

                        //if filter not passed return null
                        #region filter checking for task
                        SysReader2CommanMethods objReader2Methods = null;
                        try
                        {
                            // An exception inside the filter is logged and the task is kept, so a
                            // failing filter lets items through rather than dropping them.
                            if (p_oGetParams != null && p_oGetParams.ObjectFilter != null
                                && p_oGetParams.ObjectFilter.bIsEmailFilter)
                            {
                                bool bPassedFilter = false;
                                objReader2Methods = new SysReader2CommanMethods();
                                objReader2Methods.applyFilter(ref bPassedFilter, p_oGetParams,
                                                        l_GenericMsgItem, MailItemType.Task);
                                if (!bPassedFilter)
                                    return null;
                            }
                        }
                        catch (Exception ex)
                        {
                            ObjectHolder.m_objLogFile.Error(ex.Message + "[GetMail:ApplyFilter]");
                            ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                        }
                        finally
                        {
                            objReader2Methods = null;
                        }
                        #endregion filter checking for task

                        this.checkEmbededAttachment(ref l_GenericMsgItem);

                        if (l_objEdbFolder != null && l_outAttachmentOffsetList != null)
                        {
                            raiseAttachmentEventObj(l_GenericMsgItem,
                                                      p_objTaskId.m_objFolderID.m_objMailboxId.m_strMailboxID,
                                                      l_objEdbFolder.strFolderID, l_strTaskId,
                                                      l_outAttachmentOffsetList, TORTEZA.DalvoNix.IPMClassType.Task,
                                                      l_AttachFilter);
                        }

                        l_objTaskItem = l_GenericMsgItem as TORTEZA.DalvoNix.TaskItem;
                        l_objTaskItem.Task_ID = p_objTaskId;
                        if (l_objEdbFolder != null)
                            l_objTaskItem.FolderPath = l_objEdbFolder.FolderPath;

                        SetFolderTypeInFolderID(
                            ref ((DalvoNix.GenericItemID)l_objTaskItem.Task_ID).m_objFolderID,
                                   l_objEdbFolder.strContainerClass);
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
                l_strTaskId = null;
                l_TaskOffset = null;
                l_objEdbFolder = null;
                l_AttachFilter = null;
            }
            return l_objTaskItem;
        }

        /// <summary>
        /// Reads one appointment by id like readJournal, with the object filter as in readTask,
        /// followed by recurrence and time-zone handling. Attachments are raised after those
        /// adjustments. The appointment then receives the caller's id, the folder path and the
        /// folder type code.
        /// </summary>
        private TORTEZA.DalvoNix.AppointmentItem readCalendar(TORTEZA.DalvoNix.AppointmentID p_objCalendarId, 
            TORTEZA.MailExaminerCommon.GetParams p_oGetParams)
        {
            TORTEZA.DalvoNix.AppointmentItem l_objAppointmentItem = null;
            string l_strCalendarId = string.Empty;
            string l_strFolderId = string.Empty;
            string l_strMailboxId = string.Empty;
            TORTEZA.DalvoNix.GenericMessageItem l_GenericMsgItem = null;

            EdbMessageOffset l_objOffset = null;
            EdbFolder l_objEdbFolder = null;
            System.Collections.ArrayList l_outAttachmentOffsetList = null;
            TORTEZA.MailExaminerCommon.AttachFilterOptions l_AttachFilter = null;

            try
            {
                if (p_oGetParams != null)
                {
                    l_AttachFilter = p_oGetParams.AttachFilter;
                }
                if (p_objCalendarId != null)
                {
                    l_strCalendarId = p_objCalendarId.strCalendarID;
                    l_strFolderId = p_objCalendarId.m_objFolderID.m_strFolderID;
                    l_strMailboxId = p_objCalendarId.m_objFolderID.m_objMailboxId.m_strMailboxID;

                    if (this.m_appVariables.isStopEventRaised)
                        return l_objAppointmentItem;

                    if (!string.IsNullOrEmpty(l_strCalendarId)
                        && !string.IsNullOrEmpty(l_strFolderId)
                        && !string.IsNullOrEmpty(l_strMailboxId))
                    {
                        l_objEdbFolder = this.findFolder(l_strMailboxId, l_strFolderId);

                        if (l_objEdbFolder != null)
                        {
                            if (l_objEdbFolder.m_dtabItems == null)
                                l_objEdbFolder.getViewTable();

                            if (l_objEdbFolder.m_dtabItems != null && l_objEdbFolder.m_dtabItems.Rows.Count > 0)
                            {

                                DataRow[] l_objMessageRow = l_objEdbFolder.m_dtabItems.
                                                        Select("Id = \'" + l_strCalendarId + "\'");
                                if (l_objMessageRow != null && l_objMessageRow.Length > 0)
                                {
                                    l_objEdbFolder.GetCalendar(l_objMessageRow[0],
                                        out l_GenericMsgItem, out l_objOffset, out l_outAttachmentOffsetList);
                                }
                            }
                        }

                        if (l_GenericMsgItem == null)
                            return null;

                        //if filter not passed return null
                        #region filter checking
                        SysReader2CommanMethods objReader2Methods = null;
                        // The filter runs only when GetParams has an ObjectFilter flagged as an
                        // email filter. An exception in the filter is logged and the appointment
                        // is kept.
                        if (p_oGetParams != null && p_oGetParams.ObjectFilter != null)
                        {
                            try
                            {
                                if (p_oGetParams.ObjectFilter.bIsEmailFilter)
                                {

                                    bool bPassedFilter = false;
                                    objReader2Methods = new SysReader2CommanMethods();
                                    objReader2Methods.applyFilter(ref bPassedFilter, p_oGetParams,
                                                        l_GenericMsgItem, MailItemType.Appointment);
                                    if (!bPassedFilter)
                                        return null;
                                }
                            }
                            catch (Exception ex)
                            {
                                ObjectHolder.m_objLogFile.Error(ex.Message + "[GetMail:ApplyFilter]");
                                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                            }
                            finally
                            {
                            }
                        }

                        // The helper below is needed for recurrence and time zone even when no
                        // filter ran, so one is created if the filter block did not create it.
                        if (objReader2Methods == null)
                            objReader2Methods = new SysReader2CommanMethods();
                        #endregion filter checking

                        this.checkEmbededAttachment(ref l_GenericMsgItem);

                        l_objAppointmentItem = l_GenericMsgItem as TORTEZA.DalvoNix.AppointmentItem;
                        // A non-null RecurrenceState marks the appointment as recurring before
                        // setRecuurence fills in its recurrence. setTimeZone is applied to every
                        // appointment that survived the cast.
                        if (l_objAppointmentItem != null && l_objAppointmentItem.RecurrenceState != null)
                        {
                            l_objAppointmentItem.IsRecurring= true;
                            objReader2Methods.setRecuurence(l_objAppointmentItem);
                        }
                        if (l_objAppointmentItem != null)
                            objReader2Methods.setTimeZone(ref l_objAppointmentItem);

                        // Attachments are raised from the cast result. A result that is not an
                        // AppointmentItem therefore passes null to raiseAttachmentEventObj, which
                        // logs the resulting error.
                        if (l_objEdbFolder != null && l_outAttachmentOffsetList != null)
                        {
                            raiseAttachmentEventObj(l_objAppointmentItem,
                                                    p_objCalendarId.m_objFolderID.m_objMailboxId.m_strMailboxID,
                                                    l_objEdbFolder.strFolderID, l_strCalendarId,
                                                    l_outAttachmentOffsetList, TORTEZA.DalvoNix.IPMClassType.Appointment ,l_AttachFilter);
                        }
                        if (l_objAppointmentItem != null)
                            l_objAppointmentItem.Appointment_ID = p_objCalendarId;
                        if (l_objEdbFolder != null)
                            l_objAppointmentItem.FolderPath = l_objEdbFolder.FolderPath;

                        SetFolderTypeInFolderID(
                            ref ((DalvoNix.GenericItemID)l_objAppointmentItem.Appointment_ID).m_objFolderID,
                                    l_objEdbFolder.strContainerClass);
                        if (p_oGetParams != null && l_objAppointmentItem != null)
                        {
                            if (p_oGetParams.EnumMode.Equals(Mode.Preview))
                            {
                                objReader2Methods = new SysReader2CommanMethods();
                                objReader2Methods = null;
                            }
                        }

                        objReader2Methods = null;
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
                l_strCalendarId = null;
                l_objOffset = null;
                l_objEdbFolder = null;
                l_AttachFilter = null;
            }
            return l_objAppointmentItem;
        }

        /// <summary>
        /// Reads one contact by id like readJournal, using the Contact class type on its
        /// attachments. The folder path goes into the contact's FoldePath property, the spelling
        /// ContactItem uses.
        /// </summary>
        private TORTEZA.DalvoNix.ContactItem readContact(TORTEZA.DalvoNix.ContactID p_objContactId, 
            TORTEZA.MailExaminerCommon.GetParams p_oGetParams)
        {
            TORTEZA.DalvoNix.ContactItem l_objContactItem = null;
            string l_strContactId = string.Empty;
            string l_strFolderId = string.Empty;
            string l_strMailboxId = string.Empty;
            TORTEZA.DalvoNix.GenericMessageItem l_GenericMsgItem = null;

            EdbMessageOffset l_objOffset = null;
            EdbFolder l_objEdbFolder = null;
            System.Collections.ArrayList l_outAttachmentOffsetList = null;
            TORTEZA.MailExaminerCommon.AttachFilterOptions l_AttachFilter = null;

            try
            {
                if (p_oGetParams != null)
                    l_AttachFilter = p_oGetParams.AttachFilter;

                if (p_objContactId != null)
                {
                    l_strContactId = p_objContactId.strContactID;
                    l_strFolderId = p_objContactId.m_objFolderID.m_strFolderID;
                    l_strMailboxId = p_objContactId.m_objFolderID.m_objMailboxId.m_strMailboxID;

                    if (this.m_appVariables.isStopEventRaised)
                        return l_objContactItem;

                    if (!string.IsNullOrEmpty(l_strContactId)
                        && !string.IsNullOrEmpty(l_strFolderId)
                        && !string.IsNullOrEmpty(l_strMailboxId))
                    {
                        l_objEdbFolder = this.findFolder(l_strMailboxId, l_strFolderId);

                        if (l_objEdbFolder != null)
                        {
                            if (l_objEdbFolder.m_dtabItems == null)
                                l_objEdbFolder.getViewTable();

                            if (l_objEdbFolder.m_dtabItems != null && l_objEdbFolder.m_dtabItems.Rows.Count > 0)
                            {

                                DataRow[] l_objMessageRow = l_objEdbFolder.m_dtabItems.
                                                        Select("Id = \'" + l_strContactId + "\'");
                                if (l_objMessageRow != null && l_objMessageRow.Length > 0)
                                {
                                    l_objEdbFolder.GetContact(l_objMessageRow[0],
                                        out l_GenericMsgItem, out l_objOffset, out l_outAttachmentOffsetList);
                                }
                            }
                        }

                        if (l_GenericMsgItem == null)
                            return null;

                        this.checkEmbededAttachment(ref l_GenericMsgItem);

                        if (l_objEdbFolder != null && l_outAttachmentOffsetList != null)
                        {
                            raiseAttachmentEventObj(l_GenericMsgItem,
                                                    p_objContactId.m_objFolderID.m_objMailboxId.m_strMailboxID,
                                                    l_objEdbFolder.strFolderID, l_strContactId,
                                                    l_outAttachmentOffsetList, TORTEZA.DalvoNix.IPMClassType.Contact ,l_AttachFilter);
                        }

                        l_objContactItem = l_GenericMsgItem as TORTEZA.DalvoNix.ContactItem;
                        l_objContactItem.Contact_ID = p_objContactId;
                        if (l_objEdbFolder != null)
                            l_objContactItem.FoldePath = l_objEdbFolder.FolderPath;

                        SetFolderTypeInFolderID(
                            ref ((DalvoNix.GenericItemID)l_objContactItem.Contact_ID).m_objFolderID,
                                    l_objEdbFolder.strContainerClass);
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
                l_strContactId = null;
                l_objOffset = null;
                l_objEdbFolder = null;
                l_AttachFilter = null;
            }
            return l_objContactItem;
        }

        /// <summary>
        /// Reads one distribution list by id like readJournal. The folder's GetContact builds the
        /// item, which must then be a DistListItem; its attachments are raised with the DistList
        /// class type.
        /// </summary>
        private TORTEZA.DalvoNix.DistListItem readDistList(TORTEZA.DalvoNix.DistributionListID p_objContactId, 
            TORTEZA.MailExaminerCommon.GetParams p_oGetParams)
        {
            TORTEZA.DalvoNix.DistListItem l_objContactItem = null;
            string l_strContactId = string.Empty;
            string l_strFolderId = string.Empty;
            string l_strMailboxId = string.Empty;
            TORTEZA.DalvoNix.GenericMessageItem l_GenericMsgItem = null;

            EdbMessageOffset l_objOffset = null;
            EdbFolder l_objEdbFolder = null;
            System.Collections.ArrayList l_outAttachmentOffsetList = null;
            TORTEZA.MailExaminerCommon.AttachFilterOptions l_AttachFilter = null;

            try
            {
                if (p_oGetParams != null)
                    l_AttachFilter = p_oGetParams.AttachFilter;

                if (p_objContactId != null)
                {
                    l_strContactId = p_objContactId.strDistributionListID;
                    l_strFolderId = p_objContactId.m_objFolderID.m_strFolderID;
                    l_strMailboxId = p_objContactId.m_objFolderID.m_objMailboxId.m_strMailboxID;

                    if (this.m_appVariables.isStopEventRaised)
                        return l_objContactItem;

                    if (!string.IsNullOrEmpty(l_strContactId)
                        && !string.IsNullOrEmpty(l_strFolderId)
                        && !string.IsNullOrEmpty(l_strMailboxId))
                    {
                        l_objEdbFolder = this.findFolder(l_strMailboxId, l_strFolderId);

                        if (l_objEdbFolder != null)
                        {
                            if (l_objEdbFolder.m_dtabItems == null)
                                l_objEdbFolder.getViewTable();

                            if (l_objEdbFolder.m_dtabItems != null && l_objEdbFolder.m_dtabItems.Rows.Count > 0)
                            {

                                DataRow[] l_objMessageRow = l_objEdbFolder.m_dtabItems.
                                                        Select("Id = \'" + l_strContactId + "\'");
                                if (l_objMessageRow != null && l_objMessageRow.Length > 0)
                                {
                                    l_objEdbFolder.GetContact(l_objMessageRow[0],
                                        out l_GenericMsgItem, out l_objOffset, out l_outAttachmentOffsetList);
                                }
                            }
                        }

                        if (l_GenericMsgItem == null)
                            return null;

                        this.checkEmbededAttachment(ref l_GenericMsgItem);
                        if (l_objEdbFolder != null && l_outAttachmentOffsetList != null)
                        {
                            raiseAttachmentEventObj(l_GenericMsgItem,
                                                    p_objContactId.m_objFolderID.m_objMailboxId.m_strMailboxID,
                                                    l_objEdbFolder.strFolderID, l_strContactId,
                                                    l_outAttachmentOffsetList, TORTEZA.DalvoNix.IPMClassType.DistList, l_AttachFilter);
                        }

                        l_objContactItem = l_GenericMsgItem as TORTEZA.DalvoNix.DistListItem;

                        l_objContactItem.DistList_ID = p_objContactId;
                        if (l_objEdbFolder != null)
                            l_objContactItem.FolderPath = l_objEdbFolder.FolderPath;

                        SetFolderTypeInFolderID(
                            ref ((DalvoNix.GenericItemID)l_objContactItem.DistList_ID).m_objFolderID,
                                    l_objEdbFolder.strContainerClass);
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
                l_strContactId = null;
                l_objOffset = null;
                l_objEdbFolder = null;
                l_AttachFilter = null;
            }
            return l_objContactItem;
        }

        /// <summary>
        /// Reads one mail by id like readJournal. It then applies the object filter, sets the
        /// folder type code on the caller's MailID and raises attachments, and runs EML extraction
        /// in preview mode or when there are no GetParams. The result carries the .eml path, the
        /// folder path and an MD5 value. Returns null when the id is incomplete, the mail is
        /// missing, the filter rejects it or the stop flag is set.
        /// </summary>
        private TORTEZA.DalvoNix.Mail readMail(TORTEZA.DalvoNix.MailID p_objMailId, 
            TORTEZA.MailExaminerCommon.GetParams p_oGetParams)
        {
            TORTEZA.DalvoNix.Mail l_objEmailItem = null;
            string l_strEmlDestFilePath = string.Empty;
            string l_strMailId = string.Empty;
            string l_strFolderId = string.Empty;
            string l_strMailboxId = string.Empty;
            EdbFolder l_objEdbFolder = null;
            TORTEZA.MailExaminerCommon.AttachFilterOptions l_AttachFilter = null;
            TORTEZA.DalvoNix.GenericMessageItem l_GenericMsgItem = null;

            EdbMessageOffset l_MailOffset = null;
            System.Collections.ArrayList l_outAttachmentOffsetList = null;

            try
            {
                if (p_objMailId != null)
                {
                    if (p_oGetParams != null)
                        l_AttachFilter = p_oGetParams.AttachFilter;

                    l_strMailId = p_objMailId.m_strMailID;
                    l_strFolderId = p_objMailId.m_objFolderID.m_strFolderID;
                    l_strMailboxId = p_objMailId.m_objFolderID.m_objMailboxId.m_strMailboxID;

                    if (this.m_appVariables.isStopEventRaised)
                        return l_objEmailItem;

                    if (!string.IsNullOrEmpty(l_strMailId)
                        && !string.IsNullOrEmpty(l_strFolderId)
                        && !string.IsNullOrEmpty(l_strMailboxId))
                    {
                        l_objEdbFolder = this.findFolder(l_strMailboxId, l_strFolderId);

                        if (l_objEdbFolder != null)
                        {
                            if (l_objEdbFolder.m_dtabItems == null)
                                l_objEdbFolder.getViewTable();

                            if (l_objEdbFolder.m_dtabItems != null && l_objEdbFolder.m_dtabItems.Rows.Count > 0)
                            {

                                DataRow[] l_objMessageRow = l_objEdbFolder.m_dtabItems.
                                                        Select("Id = \'" + l_strMailId + "\'");
                                if (l_objMessageRow != null && l_objMessageRow.Length > 0)
                                {
                                    l_objEdbFolder.GetMessageAsObject(l_objMessageRow[0],
                                        true, out l_GenericMsgItem, out l_MailOffset, out l_outAttachmentOffsetList);
                                }
                            }
                        }

                        if (l_GenericMsgItem == null)
                            return null;

                        #region filter
                        // Mail is dropped only when GetParams has an email filter and applyFilter
                        // rejects the mail. An exception in the filter is logged and the mail is
                        // kept.
                        if (p_oGetParams != null && p_oGetParams.ObjectFilter != null
                            && p_oGetParams.ObjectFilter.bIsEmailFilter)
                        {
                            try
                            {
                                bool bPassedFilter = false;
                                SysReader2CommanMethods objReader2Meth;
                                objReader2Meth = new SysReader2CommanMethods();
                                objReader2Meth.applyFilter(ref bPassedFilter, p_oGetParams, 
                                                    l_GenericMsgItem, MailItemType.Mail);
                                if (!bPassedFilter)
                                    return null;
                            }
                            catch (Exception ex)
                            {
                                ObjectHolder.m_objLogFile.Error(ex.Message + "[GetMail:ApplyFilter]");
                                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                            }
                            finally
                            {
                            }
                        }
                        #endregion filter

                        // The .eml path is set on the result whether or not extraction runs below.
                        // For example, destination "out", GUID g and mail id 42 give "out", a
                        // backslash, then "g_42.eml".
                        l_strEmlDestFilePath = m_strDestFolderPath + @"\"
                                            + m_ReaderGuid.ToString()
                                            + "_" + l_strMailId
                                            + ".eml";
                        if (this.m_appVariables.isStopEventRaised)
                            return l_objEmailItem;

                        // Writes the folder type code straight into the caller's MailID, using the
                        // same codes as SetFolderTypeInFolderID. The folder is known to be
                        // non-null here because the mail was found in it.
                        switch (l_objEdbFolder.strContainerClass)
                        {
                            case "IPF.Appointment":
                                p_objMailId.m_objFolderID.m_FolderType = 1;
                                break;
                            case "IPF.Contact":
                                p_objMailId.m_objFolderID.m_FolderType = 7;
                                break;
                            case "IPF.Journal":
                                p_objMailId.m_objFolderID.m_FolderType = 3;
                                break;
                            case "IPF.StickyNote":
                                p_objMailId.m_objFolderID.m_FolderType = 5;
                                break;
                            case "IPF.Task":
                                p_objMailId.m_objFolderID.m_FolderType = 6;
                                break;
                            default:
                                p_objMailId.m_objFolderID.m_FolderType = 4;
                                break;
                        }
                        /*
                         Attachment Handling.
                        */
                        this.checkEmbededAttachment(ref l_GenericMsgItem);
                        // checkEmbededAttachment above must run first. It fills
                        // m_embededAttachmentOffset, which raiseAttachmentEvent reads to record
                        // embedded offsets under the original attachment ids.
                        if (l_objEdbFolder != null && l_outAttachmentOffsetList != null)
                            raiseAttachmentEvent(ref l_GenericMsgItem, p_objMailId.m_objFolderID.m_objMailboxId.m_strMailboxID,
                                                    l_objEdbFolder.strFolderID, l_strMailId,
                                                    l_outAttachmentOffsetList, l_AttachFilter);
                        try
                        {
                            // Extraction runs when there are no GetParams or their mode is
                            // Preview. ExtractEml takes the mail by ref and may replace it; a
                            // non-null result becomes the mail returned. Any failure is logged,
                            // and the mail is returned without extraction.
                            if (p_oGetParams == null ||
                                (p_oGetParams != null &&
                                p_oGetParams.EnumMode.Equals(Mode.Preview)))
                            {
                                MailManipulator l_objMailManipulator = new MailManipulator();
                                Mail l_objMailToAttach = l_GenericMsgItem as Mail;
                                if (l_objMailToAttach != null)
                                {
                                    m_appVariables.m_objHelper.ExtractEml(p_oGetParams, ref l_objMailToAttach, l_strEmlDestFilePath, m_strDestFolderPath);
                                    if (l_objMailToAttach != null)
                                    {
                                        l_GenericMsgItem = l_objMailToAttach as TORTEZA.DalvoNix.Mail;
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            ObjectHolder.m_objLogFile.Error(ex.Message);
                            ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                        }

                        // A result that is not a Mail makes this cast null and the next line
                        // throw, so the outer catch returns null.
                        l_objEmailItem = l_GenericMsgItem as TORTEZA.DalvoNix.Mail;
                        l_objEmailItem.m_objMailID = p_objMailId;
                        l_objEmailItem.m_strEMLFilePath = l_strEmlDestFilePath;
                        l_objEmailItem.m_strFolderPath = l_objEdbFolder.FolderPath;

                        // The MD5 value is computed last, after the id and both paths are
                        // assigned.
                        MailManipulator l_objMailManipulator1 = new MailManipulator();

                        if (l_objEmailItem != null)
                        {
                            l_objEmailItem.MD5 = l_objMailManipulator1.GetMD5Value(l_objEmailItem);
                        }
                        l_objMailManipulator1 = null;
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
                l_GenericMsgItem = null;
                l_strMailId = null;
                l_strEmlDestFilePath = null;

                l_MailOffset = null;
                l_objEdbFolder = null;
                l_AttachFilter = null;
            }
            return l_objEmailItem;
        }

        /// <summary>
        /// This method is used to read a particular mail from an edb folder.
        /// The given message ID will have the mailboxId, the folderId and the mailId
        /// with the formatVersionId.
        /// </summary>
        /// <param name="p_objMailId">
        /// This parameter holds the mail Id of the mail to be read.
        /// </param>
        /// <returns>
        /// This method will return a Macro-properties prepopulated object
        /// with the mail propeties as specified.
        /// </returns>
        public TORTEZA.DalvoNix.Mail GetMail(TORTEZA.DalvoNix.MailID p_objMailId)
        {
            TORTEZA.DalvoNix.Mail l_Email = null;
            // Passing no GetParams means no object filter and no attachment filter, and readMail
            // takes its extraction branch for every mail read this way.
            l_Email = readMail(p_objMailId, null);
            return l_Email;
        }

        /// <summary>
        /// Reads each mail through GetMail, raises eGetMail and returns the number raised. Null ids
        /// and per-id failures are skipped. The stop flag is tested after each read, so the mail
        /// read when the flag was set is neither raised nor counted.
        /// </summary>
        public uint GetMailList(TORTEZA.DalvoNix.MailID[] p_objMailId)
        {
            uint counter = 0;
            try
            {
                if (p_objMailId != null && p_objMailId.Length > 0)
                {
                    foreach (DalvoNix.MailID objMailId in p_objMailId)
                    {
                        try
                        {
                            if (objMailId != null)
                            {
                                TORTEZA.DalvoNix.Mail l_objMail = GetMail(objMailId);
                                if (this.m_appVariables.isStopEventRaised)
                                    break;
                                if (l_objMail != null)
                                {
                                    if (eGetMail != null)
                                    {
                                        eGetMail(l_objMail);
                                        counter++;
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            ObjectHolder.m_objLogFile.Error(ex.Message);
                            ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                return 0;
            }
            finally
            {
            }
            return counter;
        }

        /// <summary>
        /// Reads all items of one folder and reports the count through eFolderItemsCompletion.
        /// Clearing the folder's cached view table sends getFolder down its readFolderMessages path
        /// instead of ProcessMsgItems. The completion event is still raised, with a count of 0,
        /// when the folder is not found, but not after a stop.
        /// </summary>
        private uint processFolderItems(TORTEZA.DalvoNix.FolderID p_objFolderIds, TORTEZA.MailExaminerCommon.GetParams p_oGetparams)
        {
            EdbFolder l_objEdbFolder = null;
            uint counter = 0;
            ClsFolderCompletion l_objCompletion = new ClsFolderCompletion();

            try
            {
                if (p_objFolderIds != null)
                {
                    l_objEdbFolder = this.findFolder(p_objFolderIds.m_objMailboxId.m_strMailboxID,
                                                       p_objFolderIds.m_strFolderID);
                    if (l_objEdbFolder != null)
                    {
                        l_objEdbFolder.m_dtabItems = null;
                        ThreadParams l_threadParams = new ThreadParams(l_objEdbFolder);
                        counter = this.getFolder(l_threadParams, p_oGetparams);
                    }
                }
                // The completion carries the caller's folder id object and the number of items
                // handled.
                l_objCompletion.m_objFolderID = p_objFolderIds;
                l_objCompletion.m_uiFolderItemsCnt = counter;
                if ((eFolderItemsCompletion != null) && (!this.m_appVariables.isStopEventRaised))
                    eFolderItemsCompletion(l_objCompletion);
                // GC.SuppressFinalize is applied to the first stream holder that exists, checking
                // the file stream, then VMDK, then E01, so the runtime does not run that object's
                // finalizer.
                if (m_appVariables.m_objStream.m_objFileStream != null)
                    GC.SuppressFinalize(m_appVariables.m_objStream);
                else if (m_appVariables.m_objVMDKStream != null)
                    GC.SuppressFinalize(m_appVariables.m_objVMDKStream);
                else if (m_appVariables.m_objE01Stream != null)
                    GC.SuppressFinalize(m_appVariables.m_objE01Stream);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                return 0;
            }
            finally
            {
            }
            return counter;
        }

        /// <summary>
        /// Reads a folder with no GetParams: there is no attachment filter, the scan object set by
        /// Scan stays in effect, and items are raised through the scan events.
        /// </summary>
        public uint GetFolderItems(TORTEZA.DalvoNix.FolderID p_objFolderIds)
        {
            uint counter = 0;
            try
            {
                counter = processFolderItems(p_objFolderIds, null);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                return 0;
            }
            finally
            {
            }
            return counter;
        }

        /// <summary>
        /// Returns the EdbFolder for the given ids, or null. A public folder scan looks only in the
        /// first public store entry and ignores the mailbox id. Otherwise the mailbox is looked up
        /// first; an unknown mailbox id throws inside, which is logged and gives null. An unknown
        /// folder id also gives null.
        /// </summary>
        private EdbFolder findFolder(string p_mailboxID, string p_folderID)
        {
            EdbFolder l_objEdbFolder = null;
            try
            {
                if (this.m_appVariables.isPublicFolderScan)
                {
                    // Only the first public store entry is consulted; Scan stores a single entry,
                    // at key 0.
                    foreach (DictionaryEntry kvp in this.m_appVariables.hshEDBPublicFolder)
                    {
                        EDBPublicFolder l_objPub = (EDBPublicFolder)kvp.Value;
                        l_objEdbFolder = (EdbFolder)l_objPub.PublicFolders[p_folderID];
                        break;
                    }
                }
                else
                {
                    EdbMailbox l_objEdbMailbox = (EdbMailbox)this.m_appVariables.hshMailbox[p_mailboxID];
                    l_objEdbFolder = (EdbFolder)l_objEdbMailbox.MailBoxFolders[p_folderID];
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                return null;
            }
            finally
            {
            }
            return l_objEdbFolder;
        }
        /// <summary>
        /// Sorts the rows of a folder by item type and reads them with the given filter.
        /// </summary>
        private uint ProcessMsgItems(System.Data.DataTable p_messagesFound,
                string p_sMailboxId, string p_sFolderId, TORTEZA.MailExaminerCommon.GetParams p_oGetParams)
        {
            uint l_uiMailCnt = 0;
            /*appointment*/
            DalvoNix.AppointmentID l_cal = null;

            /*mail*/
            DalvoNix.MailID l_mail = null;
            /*Contact*/
            DalvoNix.ContactID l_contact = null;
            /*Task*/
            DalvoNix.TaskID l_task = null;
            /*Note*/
            DalvoNix.NoteID l_note = null;
            /*Journal*/
            DalvoNix.JournalID l_journal = null;
            /*DistributionList*/
            DalvoNix.DistributionListID l_distList = null;
            List<DalvoNix.MailID> l_mailList = null;
            List<DalvoNix.AppointmentID> l_calList = null;
            List<DalvoNix.ContactID> l_contactList = null;
            List<DalvoNix.TaskID> l_taskList = null;
            List<DalvoNix.NoteID> l_noteList = null;
            List<DalvoNix.JournalID> l_journalList = null;
            List<DalvoNix.DistributionListID> l_distListIDs = null;

            Object[] cell = null;
            String strItemClass = null;
            try
            {
                if (this.m_appVariables.isStopEventRaised)
                    return l_uiMailCnt;
                // Rows are grouped by their Type column into one id list per item kind, each list
                // created on first use; the first column holds the item id. Matching is exact and
                // case-sensitive, unlike readFolderMessages. A row whose Type is not a string
                // throws and ends the method with a count of 0, since nothing has been dispatched
                // yet.
                foreach (DataRow l_row in p_messagesFound.Rows)
                {
                    if (this.m_appVariables.isStopEventRaised)
                        break;
                    cell = null;
                    cell = l_row.ItemArray;

                    strItemClass = (string)l_row["Type"];
                    switch (strItemClass)
                    {
                        case "IPM.Note":
                            if (l_mailList == null)
                                l_mailList = new List<DalvoNix.MailID>();
                            l_mail = new DalvoNix.MailID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, cell[0].ToString());
                            l_mailList.Add(l_mail);
                            break;
                        case "IPM.Appointment":
                        // Meeting items are read as appointments.
                        case "IPM.Meeting":
                            if (l_calList == null)
                                l_calList = new List<DalvoNix.AppointmentID>();
                            l_cal = new DalvoNix.AppointmentID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, cell[0].ToString());
                            l_calList.Add(l_cal);
                        break;
                        case "IPM.Contact":
                            if (l_contactList == null)
                                l_contactList = new List<DalvoNix.ContactID>();
                            l_contact = new DalvoNix.ContactID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, cell[0].ToString());
                            l_contactList.Add(l_contact);
                        break;
                        case "IPM.DistList":
                            if (l_distListIDs == null)
                                l_distListIDs = new List<DistributionListID>();
                            l_distList = new DistributionListID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, cell[0].ToString());
                            l_distListIDs.Add(l_distList);
                        break;
                        case "IPM.Task":
                            if (l_taskList == null)
                                l_taskList = new List<DalvoNix.TaskID>();
                            l_task = new DalvoNix.TaskID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, cell[0].ToString());
                            l_taskList.Add(l_task);
                        break;
                        case "IPM.StickyNote":
                            if (l_noteList == null)
                                l_noteList = new List<DalvoNix.NoteID>();
                            l_note = new DalvoNix.NoteID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, cell[0].ToString());
                            l_noteList.Add(l_note);
                        break;
                        case "IPM.Activity":
                        // Activity items are read as journals.
                        case "IPM.Journal":
                            if (l_journalList == null)
                                l_journalList = new List<DalvoNix.JournalID>();
                            l_journal = new DalvoNix.JournalID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, cell[0].ToString());
                            l_journalList.Add(l_journal);
                        break;
                        // Any other Type, such as "IPM.Post", is read as mail.
                        default:
                            {
                                if (l_mailList == null)
                                    l_mailList = new List<DalvoNix.MailID>();
                                l_mail = new DalvoNix.MailID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, cell[0].ToString());
                                l_mailList.Add(l_mail);
                            }
                        break;
                    }
                }
                if (this.m_appVariables.isStopEventRaised)
                    return l_uiMailCnt;
                // With GetParams, each kind goes to its list reader in a fixed order, mail first,
                // and the counts are summed. Without GetParams only mail is read, through the
                // GetMailList overload that raises eGetMail, and rows of other kinds are dropped.
                if (p_oGetParams != null)
                {
                    if (l_mailList != null)
                        l_uiMailCnt = GetMailList(p_oGetParams, l_mailList.ToArray());
                    if (l_calList != null)
                        l_uiMailCnt += GetCalendarList(p_oGetParams, l_calList.ToArray());
                    if (l_contactList != null)
                        l_uiMailCnt += GetContactList(p_oGetParams, l_contactList.ToArray());
                    if (l_distListIDs != null)
                        l_uiMailCnt += GetDistributionItemsList(p_oGetParams, l_distListIDs.ToArray());
                    if (l_taskList != null)
                        l_uiMailCnt += GetTaskList(p_oGetParams, l_taskList.ToArray());
                    if (l_journalList != null)
                        l_uiMailCnt += GetJournalList(p_oGetParams, l_journalList.ToArray());
                    if (l_noteList != null)
                        l_uiMailCnt += GetNoteList(p_oGetParams, l_noteList.ToArray());
                }
                else
                {
                    if (l_mailList != null)
                        l_uiMailCnt = GetMailList(l_mailList.ToArray());
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error (ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            finally
            {
                l_mailList = null;
                cell = null;
            }
            return l_uiMailCnt;
        }

        /// <summary>
        /// Turns every row into a TaskID from its first column, reads them with GetTaskList and
        /// returns the number raised. The array is sized to the row count. A stop during the loop
        /// leaves it partly filled, but the stop test after the loop returns 0 before the array is
        /// used.
        /// </summary>
        private uint processMsgTask(System.Data.DataTable p_messagesFound,
                            string p_sMailboxId, string p_sFolderId, TORTEZA.MailExaminerCommon.GetParams p_oGetParams)
        {
            uint l_uiMailCnt = 0;
            /*Task*/
            DalvoNix.TaskID[] l_objTaskIds = null; ;

            Object[] cell = null;
            int iIndex = 0;
            try
            {
                if (this.m_appVariables.isStopEventRaised)
                    return l_uiMailCnt;
                l_objTaskIds = new DalvoNix.TaskID[p_messagesFound.Rows.Count];
                foreach (DataRow l_row in p_messagesFound.Rows)
                {
                    if (this.m_appVariables.isStopEventRaised)
                        break;
                    cell = null;
                    cell = l_row.ItemArray;

                    /*Task*/
                    l_objTaskIds[iIndex++] = new DalvoNix.TaskID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, cell[0].ToString());
                }
                if (this.m_appVariables.isStopEventRaised)
                    return l_uiMailCnt;
                l_uiMailCnt = GetTaskList(p_oGetParams, l_objTaskIds);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message + " [ProcessMsgMail :] ");
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
                l_objTaskIds = null;
                cell = null;
            }
            return l_uiMailCnt;
        }

        /// <summary>
        /// Same as processMsgTask, building JournalIDs and reading them with GetJournalList.
        /// </summary>
        private uint processMsgJournal(System.Data.DataTable p_messagesFound,
                            string p_sMailboxId, string p_sFolderId, TORTEZA.MailExaminerCommon.GetParams p_oGetParams)
        {
            uint l_uiMailCnt = 0;
            /*Journal*/
            DalvoNix.JournalID[] l_objJournalIds = null;

            Object[] cell = null;
            int iIndex = 0;
            try
            {
                if (this.m_appVariables.isStopEventRaised)
                    return l_uiMailCnt;
                l_objJournalIds = new DalvoNix.JournalID[p_messagesFound.Rows.Count];
                foreach (DataRow l_row in p_messagesFound.Rows)
                {
                    if (this.m_appVariables.isStopEventRaised)
                        break;
                    cell = null;
                    cell = l_row.ItemArray;

                    /*Journal*/
                    l_objJournalIds[iIndex++] = new DalvoNix.JournalID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, cell[0].ToString());
                }
                if (this.m_appVariables.isStopEventRaised)
                    return l_uiMailCnt;
                l_uiMailCnt = GetJournalList(p_oGetParams, l_objJournalIds);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message + " [ProcessMsgMail :] ");
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
                l_objJournalIds = null;
                cell = null;
            }
            return l_uiMailCnt;
        }

        /// <summary>
        /// Same as processMsgTask, building NoteIDs and reading them with GetNoteList.
        /// </summary>
        private uint processMsgStickyNote(System.Data.DataTable p_messagesFound,
                            string p_sMailboxId, string p_sFolderId, TORTEZA.MailExaminerCommon.GetParams p_oGetParams)
        {
            uint l_uiMailCnt = 0;
            /*Note*/
            DalvoNix.NoteID[] l_objNoteIds = null;

            Object[] cell = null;
            int iIndex = 0;
            try
            {
                if (this.m_appVariables.isStopEventRaised)
                    return l_uiMailCnt;
                l_objNoteIds = new DalvoNix.NoteID[p_messagesFound.Rows.Count];
                foreach (DataRow l_row in p_messagesFound.Rows)
                {
                    if (this.m_appVariables.isStopEventRaised)
                        break;
                    cell = null;
                    cell = l_row.ItemArray;

                    /*Note*/
                    l_objNoteIds[iIndex++] = new DalvoNix.NoteID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, cell[0].ToString());
                }
                if (this.m_appVariables.isStopEventRaised)
                    return l_uiMailCnt;
                l_uiMailCnt = GetNoteList(p_oGetParams, l_objNoteIds);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message + " [ProcessMsgMail :] ");
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
                l_objNoteIds = null;
                cell = null;
            }
            return l_uiMailCnt;
        }

        /// <summary>
        /// Same as processMsgTask, building AppointmentIDs and reading them with GetCalendarList.
        /// </summary>
        private uint processMsgCalendar(System.Data.DataTable p_messagesFound,
                            string p_sMailboxId, string p_sFolderId, TORTEZA.MailExaminerCommon.GetParams p_oGetParams)
        {
            uint l_uiMailCnt = 0;
            /*Calendar*/
            DalvoNix.AppointmentID[] l_objAppointmentIds = null;
            Object[] cell = null;
            int iIndex = 0;
            try
            {
                if (this.m_appVariables.isStopEventRaised)
                    return l_uiMailCnt;
                l_objAppointmentIds = new DalvoNix.AppointmentID[p_messagesFound.Rows.Count];
                foreach (DataRow l_row in p_messagesFound.Rows)
                {
                    if (this.m_appVariables.isStopEventRaised)
                        break;
                    cell = null;
                    cell = l_row.ItemArray;

                    /*Calendar*/
                    l_objAppointmentIds[iIndex++] = new DalvoNix.AppointmentID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, cell[0].ToString());
                }
                if (this.m_appVariables.isStopEventRaised)
                    return l_uiMailCnt;
                l_uiMailCnt = GetCalendarList(p_oGetParams, l_objAppointmentIds);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message + " [ProcessMsgMail :] ");
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
                l_objAppointmentIds = null;
                cell = null;
            }
            return l_uiMailCnt;
        }

        /// <summary>
        /// Same as processMsgTask, building ContactIDs and reading them with GetContactList.
        /// </summary>
        private uint processMsgContact(System.Data.DataTable p_messagesFound,
                            string p_sMailboxId, string p_sFolderId, TORTEZA.MailExaminerCommon.GetParams p_oGetParams)
        {
            uint l_uiMailCnt = 0;
            /*Contact*/
            DalvoNix.ContactID[] l_objContactIds = null;
            Object[] cell = null;
            int iIndex = 0;
            try
            {
                if (this.m_appVariables.isStopEventRaised)
                    return l_uiMailCnt;
                l_objContactIds = new DalvoNix.ContactID[p_messagesFound.Rows.Count];
                foreach (DataRow l_row in p_messagesFound.Rows)
                {
                    if (this.m_appVariables.isStopEventRaised)
                        break;
                    cell = null;
                    cell = l_row.ItemArray;

                    /*Contact*/
                    l_objContactIds[iIndex++] = new DalvoNix.ContactID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, cell[0].ToString());
                }
                if (this.m_appVariables.isStopEventRaised)
                    return l_uiMailCnt;
                l_uiMailCnt = GetContactList(p_oGetParams, l_objContactIds);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message + " [ProcessMsgMail :] ");
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
                l_objContactIds = null;
                cell = null;
            }
            return l_uiMailCnt;
        }

        /// <summary>
        /// Same as processMsgTask for mail, except that without GetParams the ids go to the
        /// GetMailList overload that takes no parameters.
        /// </summary>
        private uint processMsgMail(System.Data.DataTable p_messagesFound,
                string p_sMailboxId, string p_sFolderId, TORTEZA.MailExaminerCommon.GetParams p_oGetParams)
        {
            uint l_uiMailCnt = 0;

            /*mail*/
            DalvoNix.MailID[] l_mail = null;

            Object[] cell = null;
            int iIndex = 0;
            try
            {
                if (this.m_appVariables.isStopEventRaised)
                    return l_uiMailCnt;
                l_mail = new DalvoNix.MailID[p_messagesFound.Rows.Count];
                foreach (DataRow l_row in p_messagesFound.Rows)
                {
                    if (this.m_appVariables.isStopEventRaised)
                        break;
                    cell = null;
                    cell = l_row.ItemArray;

                    l_mail[iIndex++] = new DalvoNix.MailID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, cell[0].ToString());
                }
                if (this.m_appVariables.isStopEventRaised)
                    return l_uiMailCnt;
                if (p_oGetParams != null)
                    l_uiMailCnt = GetMailList(p_oGetParams, l_mail);
                else
                    l_uiMailCnt = GetMailList(l_mail);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message + " [ProcessMsgMail :] ");
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
                l_mail = null;
                cell = null;
            }
            return l_uiMailCnt;
        }

        /// <summary>
        /// Reads the items of one folder and returns the count. The attachment filter, and the scan
        /// object when GetParams carries an object filter, are replaced from GetParams. A cached
        /// view table with rows is processed by type through ProcessMsgItems, or as mail only when
        /// the folder has no container class. Otherwise readFolderMessages reads the folder
        /// directly.
        /// </summary>
        private uint getFolder(object p_threadData, TORTEZA.MailExaminerCommon.GetParams p_oGetParams)
        {
            ThreadParams l_threadData = (ThreadParams)p_threadData;
            EdbFolder l_edbFolder = l_threadData.edbFolder;
            uint l_uiRetCount = 0;
            try
            {
                if (l_edbFolder != null)
                {
                    SysReader2CommanMethods l_objReader2CmnMethd = new SysReader2CommanMethods();
                    scanObject l_objScanObject = new scanObject();
                    // m_AttachFilter is shared engine state. It is reset here and stays set for
                    // later reads until the next getFolder or Scan call.
                    m_AttachFilter = null;
                    if (p_oGetParams != null)
                        m_AttachFilter = p_oGetParams.AttachFilter;

                    // Without an object filter, the scan object from Scan or an earlier call stays
                    // in effect. It decides which item kinds readFolderMessages reads.
                    if (p_oGetParams != null && p_oGetParams.ObjectFilter != null)
                    {
                        l_objReader2CmnMethd.GetScanObject(p_oGetParams.ObjectFilter.ObjChkItemType, ref l_objScanObject);
                        m_appVariables.m_oScanObject = l_objScanObject;
                    }
                    l_objReader2CmnMethd = null;

                    if (this.m_appVariables.isStopEventRaised)
                        return l_uiRetCount;

                    if (l_edbFolder.m_dtabItems != null && l_edbFolder.m_dtabItems.Rows.Count > 0)
                    {
                        if (!string.IsNullOrEmpty(l_edbFolder.strContainerClass))
                        {
                            l_uiRetCount = ProcessMsgItems(l_edbFolder.m_dtabItems, l_edbFolder.strMailboxId, l_edbFolder.strFolderID, p_oGetParams);
                        }
                        else
                        {
                            // A folder with no container class is read as mail only when the scan
                            // object allows mail; otherwise the count stays 0.
                            if (m_appVariables.m_oScanObject != null && m_appVariables.m_oScanObject.m_bMail)
                            {
                                l_uiRetCount = processMsgMail(l_edbFolder.m_dtabItems, l_edbFolder.strMailboxId, l_edbFolder.strFolderID, p_oGetParams);
                            }
                        }
                    }
                    else
                    {
                        // Preview mode turns on .eml generation for this read and every later one,
                        // because this class never clears the flag.
                        if (p_oGetParams != null)
                            if (p_oGetParams.EnumMode.Equals(Mode.Preview))
                                this.m_appVariables.m_generateEmlFile = true;
                        ThreadParams l_threadparams = new ThreadParams(l_edbFolder);
                        if (p_oGetParams != null)
                            l_threadparams.objGetParams = p_oGetParams;
                        l_uiRetCount = readFolderMessages(l_threadparams);
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
            }
            return l_uiRetCount;
        }

        /// <summary>
        /// Looks up the table named by the offset and asks it to read the message stored there. The
        /// name maps to an index through m_hshTabNameMap, and the index maps to an EdbTable through
        /// m_hshEDBTable. A fresh MsgParam is attached before the read. A name missing from the map
        /// throws when the index is unboxed, and the error is logged.
        /// </summary>
        private void getMessageFromOffset(EdbMessageOffset p_edbMsgOffset, String p_messageId)
        {
            try
            {
                if (this.m_appVariables.isStopEventRaised)
                    return;
                Int32 l_inTableIndex = (Int32)this.m_appVariables.
                                              m_hshTabNameMap[p_edbMsgOffset.m_TableName];
                EdbTable l_objEdbTable = (EdbTable)this.m_appVariables.
                                              m_hshEDBTable[l_inTableIndex];

                MsgParam l_objParam = new MsgParam();
                l_objEdbTable.m_objParam = l_objParam;

                if (l_objEdbTable != null)
                    l_objEdbTable.getMessageFromOffset(p_edbMsgOffset);
            }
            catch (Exception ex)
            {

                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
        }

#endregion public API members
#region IReader Members



        /// <summary>
        /// Returns "2010", the same tag Serialize writes at the start of a saved state.
        /// </summary>
        public string GetReaderSubType()
        {
            return "2010";
        }

        /// <summary>
        /// Returns the reader GUID, which is Guid.Empty for an engine built with only the key.
        /// </summary>
        public Guid GetReaderGuid()
        {
            return m_ReaderGuid;
        }

        /// <summary>
        /// Scans the database into m_appVariables and raises mailbox and folder events. It needs a
        /// destination folder and stores the scan options first. An advance scan hands the table
        /// reading to EdbHelper, while a normal scan reads the catalog, the mailbox table, the
        /// optional from-field mappings and the folder tables itself. Returns true on success;
        /// exceptions are logged and give false.
        /// </summary>
        public bool Scan(TORTEZA.MailExaminerCommon.ScanParams p_objScanParams)
        {

            // p_objScanParams is read before the try block, so a null argument throws to the
            // caller instead of returning false.
            m_appVariables.m_SkipSystemFolder = p_objScanParams.m_bSkipSystemFolders;
            bool l_success = false;
            SysReader2CommanMethods objReader2Meth = null;
            scanObject objScanObject = null;
            try
            {
                ObjectHolder.m_objLogFile.Info("Scan->Start");
                // Without a destination folder nothing is scanned and the result is false.
                if (string.IsNullOrEmpty(m_strDestFolderPath))
                    return false;
                m_AttachFilter = null;
                if (p_objScanParams.m_objGetParams != null)
                    m_AttachFilter = p_objScanParams.m_objGetParams.AttachFilter;

                m_appVariables.m_strEdbPath = m_strEdbPath;

                m_appVariables.m_totalNumThreads = p_objScanParams.m_iNumOfThreadsInPool;

                objReader2Meth = new SysReader2CommanMethods();
                objScanObject = new scanObject();
                // The requested item kinds become the scan object. readFolderMessages and the
                // raise methods check it before reading or raising each kind.
                objReader2Meth.GetScanObject(p_objScanParams.m_ObjScanObjectList, ref objScanObject);
                m_appVariables.m_oScanObject = objScanObject;
                objReader2Meth = null;
                // Preview mode turns on .eml generation for the rest of this engine's life.
                if (p_objScanParams.m_objMode == Mode.Preview)
                    this.m_appVariables.m_generateEmlFile = true;

                if (!string.IsNullOrEmpty(m_appVariables.m_strEdbPath))
                {
                    FileInfo l_objInfo = new FileInfo(m_appVariables.m_strEdbPath);
                    // Integer division by 2^30 gives whole gibibytes rounded down. A 5.5 GiB file
                    // logs 5, and anything under 1 GiB logs 0.
                    long l_lngFileSize = l_objInfo.Length / 1073741824;
                    ObjectHolder.m_objLogFile.Error("Exchange version : 2010");
                    ObjectHolder.m_objLogFile.Error("File Size : " + l_lngFileSize);
                    if (l_lngFileSize >= 0)
                        m_appVariables.m_bIsLargeFile = true;
                }

                // An advance scan sets both advance flags, routes EdbHelper's progress to
                // eGetPercentage and lets ProcessAdvanceScan do the reading.
                // m_bIsAdvanceScanInProgress is cleared afterwards, while m_bIsAdvanceScan stays
                // set, so raiseFolderEvent keeps replaying stored completions on later folder
                // walks.
                if (p_objScanParams.m_objScanType == ScanType.Advance)
                {
                    m_appVariables.m_bIsAdvanceScanInProgress = true;
                    this.m_appVariables.m_bIsAdvanceScan = true;

                    m_appVariables.m_objHelper.updateScanStatus +=
                                new EdbHelper.ScanStatusUpdateHandler(this.EdbEngine_UpdateScanStatus);
                    // If ProcessAdvanceScan returns false, the result is false and no folders are
                    // walked.
                    if (m_appVariables.m_objHelper.ProcessAdvanceScan())
                    {
                        ObjectHolder.m_objLogFile.Info("Before folder operation in advance scan");

                        l_success = true;
                        // Passing true for p_isAdvanceScan makes readMailboxFolders count folders
                        // first. Passing false for p_isDeserializeCall lets it raise mailbox
                        // events and walk every mailbox.
                        this.readMailboxFolders(m_appVariables.isPublicFolderScan, true, false, null);
                        if (this.eGetPercentage != null)
                                this.eGetPercentage(100);
                        System.GC.Collect();
                    }
                    else
                    {
                        l_success = false;
                    }
                    this.m_appVariables.m_bIsAdvanceScanInProgress = false;
                }
                else
                {
                    /*
                     Normal Scan Operations...
                    */
                    EdbTable m_objSysTableObjects = new EdbTable(m_appVariables);
                    // The catalog table is read first, starting at root page 24. The Mailbox and
                    // Folders lookups below read m_hshTabNameMap and m_hshEDBTable after this
                    // read.
                    m_objSysTableObjects.m_strTableName = "MSysObjects";
                    m_objSysTableObjects.m_i32RootPgNo = 24;
                    m_objSysTableObjects.ReadTable(true);
                    if (this.eGetPercentage != null)
                        this.eGetPercentage(40);
                    ObjectHolder.m_objLogFile.Info("MSysObjects Reading Completed");
                    // A database without a "Mailbox" table is treated as a public folder store. A
                    // single EDBPublicFolder is stored at key 0, where GetAllMailBoxes, findFolder
                    // and readMailboxFolders look for it.
                    if (!this.m_appVariables.m_hshTabNameMap.ContainsKey("Mailbox"))
                        this.m_appVariables.isPublicFolderScan = true;
                    else
                        this.m_appVariables.isPublicFolderScan = false;

                    if (this.m_appVariables.isPublicFolderScan)
                    {
                        EDBPublicFolder l_objPub = new EDBPublicFolder(m_appVariables);
                        this.m_appVariables.hshEDBPublicFolder[0] = l_objPub;
                    }
                    if (!this.m_appVariables.isPublicFolderScan)
                    {
                        /*
                         Start reading mailbox table entries and ready the mailbox table.
                        */
                        if (this.m_appVariables.m_hshTabNameMap.ContainsKey("Mailbox"))
                        {
                            // The mailbox table is read only when its index also appears in
                            // m_hshEDBTable; otherwise the mailbox count logged below reflects
                            // whatever hshMailbox already held.
                            Int32 l_inTableIndex = (Int32)this.m_appVariables.
                                                          m_hshTabNameMap["Mailbox"];
                            if (this.m_appVariables.m_hshEDBTable.ContainsKey(l_inTableIndex))
                            {
                                EdbTable l_objMailboxTab = (EdbTable)this.m_appVariables.
                                                                          m_hshEDBTable[l_inTableIndex];
                                l_objMailboxTab.ReadTable(true);

                            }
                        }
                        else
                        {
                            throw new EdbException(0xE0000033,
                                        "Could find Mailbox repository");
                        }
                        // An empty mailbox set is logged but does not stop the scan. For a private
                        // store the folder-table step below is then skipped.
                        if (this.m_appVariables.hshMailbox.Count == 0)
                        {
                            ObjectHolder.m_objLogFile.Error("No Mailboxes found");
                        }
                        else
                        {
                            ObjectHolder.m_objLogFile.Error("Mailboxes " + this.m_appVariables.hshMailbox.Count);
                        }
                    }
                    ObjectHolder.m_objLogFile.Info("Mailboxes Table Reading Completed");
                    if (this.eGetPercentage != null)
                        this.eGetPercentage(60);

                    string p_objDomainMappingFilename = "";
                    System.IO.StreamReader doMappingStream = null;
                    try
                    {
                        // When the appSettings value ReadFromCSV is true, a mapping file beside
                        // the source is loaded; a missing setting converts to false. The file name
                        // drops four characters from the last dot and adds ".CSV", so "Store.edb"
                        // becomes "Store.CSV".
                        bool p_objReadFromCSV = System.Convert.ToBoolean(ConfigurationManager.AppSettings.Get("ReadFromCSV"));
                        if (p_objReadFromCSV)
                        {
                            p_objDomainMappingFilename = m_appVariables.m_strEdbPath;
                            // A source path with no dot, or with fewer than three characters after
                            // its last dot, makes Remove throw. The error is logged and no mapping
                            // is loaded.
                            p_objDomainMappingFilename = p_objDomainMappingFilename.Remove(p_objDomainMappingFilename.LastIndexOf("."), 4);
                            p_objDomainMappingFilename = p_objDomainMappingFilename + ".CSV";

                            //check whether files exists in the loacation 
                            if (System.IO.File.Exists(p_objDomainMappingFilename))
                            {
                                doMappingStream = new System.IO.StreamReader(p_objDomainMappingFilename);
                                // Each line is split on commas. Column 0 maps to column 2 in the
                                // first table, column 1 to column 2 in the second, and column 1 to
                                // column 0 in the third, with keys upper-cased; for "a,b,c" that
                                // gives A→c, B→c and B→a. A line with fewer than three fields
                                // throws and ends loading, keeping the lines already added. The
                                // error is logged and the scan continues.
                                while (!doMappingStream.EndOfStream)
                                {
                                    var line = doMappingStream.ReadLine();
                                    var values = line.Split(',');
                                    m_appVariables.fromFieldMapping_1.Add(values[0].ToUpper(), values[2]);
                                    m_appVariables.fromFieldMapping_2.Add(values[1].ToUpper(), values[2]);
                                    m_appVariables.fromFieldMapping_3.Add(values[1].ToUpper(), values[0]);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ObjectHolder.m_objLogFile.Error(ex.Message);
                        ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                    }
                    finally
                    {
                        if (p_objDomainMappingFilename != null)
                            p_objDomainMappingFilename = null;
                        if (doMappingStream != null)
                        {
                            doMappingStream.Close();
                            doMappingStream.Dispose();
                        }
                    }

                    // Each mailbox has its own folder table, named "Folders-" plus its formatted
                    // id. A mailbox without such a table, or whose table index is missing from
                    // m_hshEDBTable, is skipped.
                    if (this.m_appVariables.hshMailbox.Count != 0)
                    {
                        //READ THE FOLDERS TABLE...
                        foreach (string l_mailbox in this.m_appVariables.hshMailbox.Keys)
                        {
                            EdbMailbox l_objEDBMailbox = (EdbMailbox)this.m_appVariables.
                                                                    hshMailbox[l_mailbox];

                            string l_strFormattedMailboxId = EdbMailbox.GetFormattedId(l_objEDBMailbox.strMailBoxId);
                            if (this.m_appVariables.m_hshTabNameMap.ContainsKey("Folders-" +
                                        l_strFormattedMailboxId))
                            {
                                Int32 l_inTableIndex = (Int32)this.
                                                              m_appVariables.m_hshTabNameMap["Folders-" +
                                                              l_strFormattedMailboxId];
                                if (this.m_appVariables.m_hshEDBTable.ContainsKey(l_inTableIndex))
                                {
                                    EdbTable l_objFolderTab = (EdbTable)this.
                                                                m_appVariables.m_hshEDBTable[l_inTableIndex];
                                    l_objFolderTab.ReadTable(true);
                                }
                            }
                        }
                    }
                    else if (this.m_appVariables.isPublicFolderScan)
                    {
                        // A public store without mailboxes uses the single "Folders" table. If
                        // that table is absent, the EdbException thrown below is caught by the
                        // outer handler and the scan returns false.
                        if (this.m_appVariables.m_hshTabNameMap.ContainsKey("Folders"))
                        {
                            Int32 l_inTableIndex = (Int32)this.m_appVariables.
                                                          m_hshTabNameMap["Folders"];
                            if (this.m_appVariables.m_hshEDBTable.ContainsKey(l_inTableIndex))
                            {
                                EdbTable l_objFolderTab = (EdbTable)this.m_appVariables.
                                                                          m_hshEDBTable[l_inTableIndex];
                                l_objFolderTab.ReadTable(true);
                            }
                        }
                        else
                        {
                            throw new EdbException(0xE0000065,
                                       "Could find Folder repository");
                        }
                    }
                    // The helper's RemoveEmptyMailbox runs on the loaded mailboxes before the
                    // folder walk below raises the mailbox and folder events. Progress reaches 100
                    // once the walk returns.
                    m_appVariables.m_objHelper.RemoveEmptyMailbox();
                    ObjectHolder.m_objLogFile.Info("Folder Table Reading Completed");
                    /*
                     READ ALL FOLDERS IN EACH MAILBOX
                    */
                    this.readMailboxFolders(this.m_appVariables.isPublicFolderScan, false, false, null);

                    if (this.eGetPercentage != null)
                        this.eGetPercentage(100);
                    l_success = true;
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                l_success = false;
            }
            finally
            {
            }
            return l_success;
        }

        /// <summary>
        /// Walks the folder tree and raises mailbox and folder events, counting folders first in an
        /// advance scan. A public store raises its mailbox, unless p_isDeserializeCall is set, and
        /// walks its two fixed root folders. A private store walks either every mailbox, only those
        /// named in the appSettings value MailboxName, or, for a deserialize call, just
        /// p_mailboxKey.
        /// </summary>
        public void readMailboxFolders(bool p_isPublicStore, bool p_isAdvanceScan, bool p_isDeserializeCall, string p_mailboxKey)
        {
            EDBPublicFolder l_objPublicFolder = null;
            TORTEZA.DalvoNix.Mailbox l_objMailbox = null;
            EdbFolder l_objFolder = null;
            EdbFolder l_objAFolder = null;

            try
            {
                if (this.m_appVariables.isStopEventRaised)
                    return;
                if (p_isAdvanceScan)
                    getTotalFolderCount(p_isPublicStore);

                /*
                Catering for EDBPublicFolder Scan
               */
                if (p_isPublicStore)
                {
                    try
                    {
                        ObjectHolder.m_objLogFile.Error("Reading Public Folders 2010");
                        l_objPublicFolder = (EDBPublicFolder)this.m_appVariables.
                                                                 hshEDBPublicFolder[0];
                        if (l_objPublicFolder != null)
                        {
                            if (this.m_appVariables.isStopEventRaised)
                                return;

                            // A deserialize call, such as the one GetAllFolders makes, raises no
                            // mailbox event.
                            if (!p_isDeserializeCall)
                            {
                                if (this.eGetMailbox != null)
                                {
                                    l_objMailbox = new TORTEZA.DalvoNix.Mailbox(new TORTEZA.DalvoNix.MailboxID(this.m_ReaderGuid.ToString(), l_objPublicFolder.strPublicFolderId), l_objPublicFolder.Name);

                                    l_objMailbox.m_isPublicStore = true;
                                    this.eGetMailbox(l_objMailbox);
                                }
                            }

                            // The two fixed roots are checked separately, and the code logs them
                            // as the IPM and NON_IPM folders. A missing root is logged and the
                            // other is still walked. Each root path is two backslashes, the store
                            // name, a backslash and the root folder name.
                            if (!l_objPublicFolder.PublicFolders.Contains("0100000000000006"))
                            {
                                ObjectHolder.m_objLogFile.Info("IPM Folder not found.");
                            }

                            if (!l_objPublicFolder.PublicFolders.Contains("0100000000000009"))
                            {
                                ObjectHolder.m_objLogFile.Info("NON_IPM Folder not found.");
                            }

                            if (l_objPublicFolder.PublicFolders.Contains("0100000000000006"))
                            {
                                l_objFolder = (EdbFolder)l_objPublicFolder.PublicFolders["0100000000000006"];
                                l_objFolder.FolderPath = "\\\\" + l_objPublicFolder.Name + "\\" +
                                                         l_objFolder.strFolderName;
                                raiseFolderEvent(l_objFolder,
                                                 l_objPublicFolder.strPublicFolderId, l_objPublicFolder.Name,
                                                 l_objPublicFolder.strPublicFolderId);
                                // Subfolders are walked right after their root's event, so the
                                // whole subtree of the first root is raised before the second
                                // root.
                                this.addSubNodesForPublicFolders(l_objFolder.FolderPath, ref l_objFolder.alistSubFolderIds,
                                                 l_objFolder.strFolderID, ref l_objPublicFolder, p_isAdvanceScan);
                            }
                            if (l_objPublicFolder.PublicFolders.Contains("0100000000000009"))
                            {
                                l_objAFolder = (EdbFolder)l_objPublicFolder.PublicFolders["0100000000000009"];
                                ObjectHolder.m_objLogFile.Error("Completed Reading Folders 1");
                                l_objAFolder.FolderPath = "\\\\" + l_objPublicFolder.Name + "\\" +
                                          l_objAFolder.strFolderName;
                                raiseFolderEvent(l_objAFolder, l_objPublicFolder.strPublicFolderId,
                                                 l_objPublicFolder.Name, l_objPublicFolder.strPublicFolderId);
                                this.addSubNodesForPublicFolders(l_objAFolder.FolderPath, ref l_objAFolder.alistSubFolderIds,
                                                 l_objAFolder.strFolderID, ref l_objPublicFolder, p_isAdvanceScan);
                            }
                        }
                        ObjectHolder.m_objLogFile.Error("Completed Reading Folders 2");
                    }
                    catch (Exception ex)
                    {
                        ObjectHolder.m_objLogFile.Error(ex.Message);
                        ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                    }
                }
                /*
                Catering for EDBMailBox Scan
               */
                else
                {
                    string[] collection=null;
                    // MailboxName is a comma-separated list. Each entry is compared ignoring case
                    // but without trimming, so "Sales, Support" looks for " Support" with its
                    // leading space. A mailbox named twice in the list is read twice.
                    string mailBoxInString = System.Configuration.ConfigurationManager.AppSettings.Get("MailboxName");
                    if (!string.IsNullOrEmpty(mailBoxInString))
                        collection = mailBoxInString.Split(',');

                    if (!p_isDeserializeCall)
                    {
                        if (collection != null)
                        {
                            foreach (string name in collection)
                            {
                                foreach (string key in this.m_appVariables.hshMailbox.Keys)
                                {
                                    EdbMailbox l_objMailbox1 = (EdbMailbox)this.m_appVariables.hshMailbox[key];
                                    if(l_objMailbox1.strMailBoxName.Equals(name , StringComparison.OrdinalIgnoreCase))
                                        readPrivateStoreMailbox(key, p_isAdvanceScan, p_isDeserializeCall);
                                }
                            }
                        }
                        else
                        {
                            foreach (string key in this.m_appVariables.hshMailbox.Keys)
                            {
                                readPrivateStoreMailbox(key, p_isAdvanceScan, p_isDeserializeCall);
                            }
                        }
                    }
                    else
                    {
                        // A deserialize call reads only the given key. A null or unknown key makes
                        // readPrivateStoreMailbox fail, and the error is logged there.
                        readPrivateStoreMailbox(p_mailboxKey, p_isAdvanceScan, p_isDeserializeCall);
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
                l_objPublicFolder = null;
                l_objMailbox = null;
                l_objFolder = null;
                l_objAFolder = null;
            }
        }
        /// <summary>
        /// Raises the mailbox event, unless this is a deserialize call, then walks the mailbox's
        /// top-level folders, raising a folder event for each and recursing into subfolders. A name
        /// containing "/o", which also covers every name containing "/ou", gets no mailbox event
        /// and has its folders skipped. Each top-level path is two backslashes, the cleaned display
        /// name, a backslash and the folder name.
        /// </summary>
        private void readPrivateStoreMailbox(string key, bool p_isAdvanceScan, bool p_isDeserializeCall)
        {
            try
            {
                string l_DisplayName;
                EdbMailbox l_objMailbox = (EdbMailbox)this.m_appVariables.
                                                         hshMailbox[key];
                if (this.m_appVariables.isStopEventRaised)
                    return;
                if (!p_isDeserializeCall)
                {
                    if (this.eGetMailbox != null)
                    {
                        if (!l_objMailbox.strMailBoxName.Contains(@"/o") &&
                               !l_objMailbox.strMailBoxName.Contains(@"/ou"))
                        {
                            TORTEZA.DalvoNix.Mailbox l_objMail = new TORTEZA.DalvoNix.Mailbox(new TORTEZA.DalvoNix.MailboxID(this.m_ReaderGuid.ToString(), l_objMailbox.strMailBoxId), l_objMailbox.strMailBoxName);
                            this.eGetMailbox(l_objMail);
                        }
                    }
                }
                // A name containing a NUL character loses its last character, which removes a
                // trailing NUL: "Sales" followed by NUL becomes "Sales". Trimming follows. The
                // folder events still receive the raw strMailBoxName, while the paths use this
                // cleaned name.
                if (l_objMailbox.strMailBoxName.Contains("\0"))
                {
                    l_DisplayName = l_objMailbox.strMailBoxName.
                                Remove(l_objMailbox.strMailBoxName.Length - 1);
                }
                else
                    l_DisplayName = l_objMailbox.strMailBoxName;

                l_DisplayName = l_DisplayName.Trim();

                if (!l_DisplayName.Contains(@"/o") &&
                            !l_DisplayName.Contains(@"/ou"))
                {
                    if (l_objMailbox.alistSubFolderIds.Count != 0)
                    {
                        for (int iCounter = 0; iCounter <
                              l_objMailbox.alistSubFolderIds.Count;
                              iCounter++)
                        {
                            EdbFolder l_objChildFolder = (EdbFolder)l_objMailbox.
                                                                MailBoxFolders[l_objMailbox.alistSubFolderIds[iCounter].
                                                                ToString()];
                            if (l_objChildFolder != null)
                            {
                                l_objChildFolder.FolderPath = @"\\" + l_DisplayName +
                                                              @"\" + l_objChildFolder.strFolderName;
                                raiseFolderEvent(l_objChildFolder, l_objMailbox.strMailBoxId,
                                                 l_objMailbox.strMailBoxName, l_objMailbox.strMailBoxId);
                                this.addSubNodes(l_objChildFolder.FolderPath, ref l_objChildFolder.
                                                  alistSubFolderIds, l_DisplayName, l_objChildFolder.strFolderID,
                                                  ref l_objMailbox, p_isAdvanceScan);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
        }
        /// <summary>
        /// Adds the number of folders to walk to m_totalFoldersInEDB. A public store counts its two
        /// roots and all their descendants, and adds nothing unless both roots exist. A private
        /// store counts each mailbox's top-level folders and their descendants. Errors are
        /// swallowed without logging, leaving whatever count had been reached.
        /// </summary>
        public void getTotalFolderCount(bool p_isPublicStore)
        {
            try
            {
                /*
                 Get the total count of Folders so that we can approximate the time 
                 requirement.
                */
                if (p_isPublicStore)
                {
                    try
                    {
                        EDBPublicFolder l_objPublicFolder = (EDBPublicFolder)this.m_appVariables.
                                                                                 hshEDBPublicFolder[0];
                        if (l_objPublicFolder != null)
                        {
                            if (!l_objPublicFolder.PublicFolders.Contains("0100000000000006"))
                                return;

                            if (!l_objPublicFolder.PublicFolders.Contains("0100000000000009"))
                                return;

                            EdbFolder l_objFolder = (EdbFolder)l_objPublicFolder.
                                                                PublicFolders["0100000000000006"];
                            EdbFolder l_objAFolder = (EdbFolder)l_objPublicFolder.
                                                                 PublicFolders["0100000000000009"];
                            this.m_totalFoldersInEDB++;
                            this.m_totalFoldersInEDB++;
                            this.addSubNodesForPublicFolders(ref l_objFolder.alistSubFolderIds,
                                                                  ref l_objPublicFolder);
                            this.addSubNodesForPublicFolders(ref l_objAFolder.alistSubFolderIds,
                                                            ref l_objPublicFolder);
                        }
                    }
                    catch
                    {
                    }
                }
                else
                {
                    /*
                     Emumerate all the subfolders first recursively.
                     keeping a count.
                    */
                    foreach (string l_mailbox in this.m_appVariables.hshMailbox.Keys)
                    {
                        // The stop flag ends counting between mailboxes; the recursive counters
                        // also test it.
                        if (this.m_appVariables.isStopEventRaised)
                            break;
                        EdbMailbox l_objEDBMailbox = (EdbMailbox)this.m_appVariables.
                                                                    hshMailbox[l_mailbox];
                        try
                        {
                            if (l_objEDBMailbox.alistSubFolderIds.Count != 0)
                            {
                                for (int iCounter = 0; iCounter <
                                        l_objEDBMailbox.alistSubFolderIds.Count; iCounter++)
                                {
                                    EdbFolder l_objFolder = (EdbFolder)l_objEDBMailbox.
                                        MailBoxFolders[l_objEDBMailbox.alistSubFolderIds[iCounter].ToString()];
                                    if (l_objFolder != null)
                                    {
                                        this.m_totalFoldersInEDB++;
                                        this.addSubNodes(ref l_objFolder.alistSubFolderIds,
                                                              ref l_objEDBMailbox);
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch
            {
            }
        }
        #endregion
#region SubFolderAlgo
        /// <summary>
        /// Counts the public folders under the given ids depth first, adding one per folder found.
        /// Ids missing from the store are skipped, an error on one id is swallowed and the loop
        /// continues, and the stop flag ends this level at once.
        /// </summary>
        public void addSubNodesForPublicFolders(ref ArrayList p_alistSubNodeIds, ref EDBPublicFolder p_objMailbox)
        {
            for (int iCounter = 0; iCounter < p_alistSubNodeIds.Count; iCounter++)
            {
                try
                {
                    if (this.m_appVariables.isStopEventRaised)
                        return;
                    if (p_objMailbox.PublicFolders.Contains(p_alistSubNodeIds[iCounter].ToString()))
                    {
                        EdbFolder l_objFolder = (EdbFolder)p_objMailbox.PublicFolders[p_alistSubNodeIds[iCounter]];
                        if (l_objFolder != null)
                        {
                            this.m_totalFoldersInEDB++;
                            if (l_objFolder.alistSubFolderIds.Count != 0)
                                this.addSubNodesForPublicFolders(ref l_objFolder.alistSubFolderIds, ref p_objMailbox);
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Counts mailbox folders under the given ids depth first, like the public overload. Here
        /// one try covers the whole loop, so an error on one id also skips its later siblings at
        /// this level.
        /// </summary>
        public void addSubNodes(ref ArrayList p_alistSubNodeIds, ref EdbMailbox p_objMailbox)
        {
            try
            {
                for (int iCounter = 0; iCounter < p_alistSubNodeIds.Count; iCounter++)
                {
                    if (this.m_appVariables.isStopEventRaised)
                        break;
                    if (p_objMailbox.MailBoxFolders.Contains(p_alistSubNodeIds[iCounter].ToString()))
                    {
                        EdbFolder l_objFolder = (EdbFolder)p_objMailbox.MailBoxFolders[p_alistSubNodeIds[iCounter]];
                        if (l_objFolder != null)
                        {
                            this.m_totalFoldersInEDB++;
                            if (l_objFolder.alistSubFolderIds.Count != 0)
                                this.addSubNodes(ref l_objFolder.alistSubFolderIds, ref p_objMailbox);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Raises a folder event for each public folder under the given ids and recurses into its
        /// children depth first, so a parent's event comes before its children's. Each path is the
        /// parent path, a backslash and the folder name, and the parent id passed down is this
        /// folder's id. An error on one id is logged and the rest continue.
        /// </summary>
        public void addSubNodesForPublicFolders(string p_currentFolderPath, ref ArrayList p_alistSubNodeIds,
                                                string p_parentFolderId, ref EDBPublicFolder p_objMailbox, bool p_isAdvanceScan)
        {
            ObjectHolder.m_objLogFile.Debug("Folder Count" + p_alistSubNodeIds.Count);
            ObjectHolder.m_objLogFile.Debug("Folder Path" + p_currentFolderPath);
            ObjectHolder.m_objLogFile.Debug("Mailbox" + p_objMailbox.PublicFolders.Count);
            for (int iCounter = 0; iCounter < p_alistSubNodeIds.Count; iCounter++)
            {
                try
                {
                    if (this.m_appVariables.isStopEventRaised)
                        return;
                    if (p_objMailbox.PublicFolders.Contains(p_alistSubNodeIds[iCounter].ToString()))
                    {
                        EdbFolder l_objFolder = (EdbFolder)p_objMailbox.PublicFolders[p_alistSubNodeIds[iCounter]];
                        if (l_objFolder != null)
                        {
                            l_objFolder.FolderPath = p_currentFolderPath + @"\" + l_objFolder.strFolderName;
                            raiseFolderEvent(l_objFolder, p_objMailbox.strPublicFolderId,
                                             p_objMailbox.Name, p_parentFolderId);
                            if (l_objFolder.alistSubFolderIds.Count != 0)
                                this.addSubNodesForPublicFolders(l_objFolder.FolderPath, ref l_objFolder.alistSubFolderIds,
                                                                 l_objFolder.strFolderID, ref p_objMailbox, p_isAdvanceScan);
                        }
                    }
                }
                catch (Exception ex)
                {
                    ObjectHolder.m_objLogFile.Error(ex.Message);
                    ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                }
            }
        }

        /// <summary>
        /// Raises a folder event for each mailbox folder under the given ids, builds paths and
        /// recurses like the public overload. One try covers the whole loop, so an error skips the
        /// remaining siblings at this level; the stop flag also ends the loop.
        /// </summary>
        public void addSubNodes(string p_currentFolderPath, ref ArrayList p_alistSubNodeIds, string mailBoxName,
                                string p_parentFolderId, ref EdbMailbox p_objMailbox, bool p_isAdvanceScan)
        {
            try
            {
                ObjectHolder.m_objLogFile.Debug("Folder Count" + p_alistSubNodeIds.Count);
                ObjectHolder.m_objLogFile.Debug("Folder Path" + p_currentFolderPath);
                ObjectHolder.m_objLogFile.Debug("Mailbox" + p_objMailbox.strMailBoxName);
                for (int iCounter = 0; iCounter < p_alistSubNodeIds.Count; iCounter++)
                {
                    if (this.m_appVariables.isStopEventRaised)
                        break;
                    if (p_objMailbox.MailBoxFolders.Contains(p_alistSubNodeIds[iCounter].ToString()))
                    {
                        EdbFolder l_objFolder = (EdbFolder)p_objMailbox.MailBoxFolders[p_alistSubNodeIds[iCounter]];
                        if (l_objFolder != null)
                        {
                            l_objFolder.FolderPath = p_currentFolderPath + @"\" + l_objFolder.strFolderName;
                            raiseFolderEvent(l_objFolder, p_objMailbox.strMailBoxId,
                                             p_objMailbox.strMailBoxName, p_parentFolderId);
                            if (l_objFolder.alistSubFolderIds.Count != 0)
                                this.addSubNodes(l_objFolder.FolderPath, ref l_objFolder.alistSubFolderIds, mailBoxName,
                                                 l_objFolder.strFolderID, ref p_objMailbox, p_isAdvanceScan);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Reads all items of one folder during an advance scan. It records a completion entry
        /// keyed by folder id in m_HashFolderIdNdItemCount, sets the folder type code, raises
        /// eFolderItemsCompletion and reports progress.
        /// </summary>
        private void readFoldersForAdvanceScan(EdbFolder p_edbFolder)
        {
            ThreadParams l_threadParams = null;
            uint l_uiItemCount = 0;
            try
            {
                if (p_edbFolder != null)
                {
                    try
                    {
                        l_threadParams = new ThreadParams(p_edbFolder);
                        // readFolderMessages returns the folder's row count while an advance scan
                        // is in progress, so the recorded count is that row count, halved for
                        // public stores.
                        l_uiItemCount = readFolderMessages(l_threadParams);
                        ClsFolderCompletion l_objCompletion = new ClsFolderCompletion();
                        l_objCompletion.m_objFolderID = new TORTEZA.DalvoNix.FolderID(this.m_ReaderGuid.ToString(),
                                                                p_edbFolder.strMailboxId, p_edbFolder.strFolderID);
                        l_objCompletion.m_uiFolderItemsCnt = l_uiItemCount;
                        TORTEZA.DalvoNix.FolderID l_objFolderID = l_objCompletion.m_objFolderID as TORTEZA.DalvoNix.FolderID;
                        // The entry is stored before its folder type is set. l_objFolderID refers
                        // to the same FolderID object the completion holds, so the code set below
                        // is visible through the stored entry.
                        m_appVariables.m_HashFolderIdNdItemCount.Add(p_edbFolder.strFolderID, l_objCompletion);
                        // These codes differ from SetFolderTypeInFolderID: "IPF.Note" gets 4, and
                        // any other or missing class gets 9, where the shared method gives 4.
                        switch (p_edbFolder.strContainerClass)
                        {
                            case "IPF.Appointment":
                                l_objFolderID.m_FolderType = 1;
                                break;
                            case "IPF.Contact":
                                l_objFolderID.m_FolderType = 7;
                                break;
                            case "IPF.Journal":
                                l_objFolderID.m_FolderType = 3;
                                break;
                            case "IPF.StickyNote":
                                l_objFolderID.m_FolderType = 5;
                                break;
                            case "IPF.Task":
                                l_objFolderID.m_FolderType = 6;
                                break;
                            case "IPF.Note":
                                l_objFolderID.m_FolderType = 4;
                                break;
                            default:
                                l_objFolderID.m_FolderType = 9;
                                break;
                        }
                        if (this.eFolderItemsCompletion != null)
                            this.eFolderItemsCompletion(l_objCompletion);
                        this.m_currentFolderCountInEDB++;
                        // Progress runs from 50 to 100. With 10 folders counted, the third
                        // finished gives 3*50/10 = 15 and reports 65. Integer division rounds
                        // down. A total of 0 throws, and the catch logs it after the completion
                        // event has already been raised.
                        int l_intPercentage = this.m_currentFolderCountInEDB * 50 / this.m_totalFoldersInEDB;
                        if (this.eGetPercentage != null)
                            this.eGetPercentage(50 + l_intPercentage);
                    }
                    catch (Exception ex)
                    {
                        ObjectHolder.m_objLogFile.Error(ex.Message);
                        ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
                l_threadParams = null;
            }
        }
#endregion SubFolderAlgo
        #endregion
#region Overriden raise functions

        /// <summary>
        /// Raises eGetFolder for one folder with its id, parent id, name, system flag, path, item
        /// count and a folder type derived from its container class. During an advance scan, a
        /// completion already recorded for the folder is raised right after, so consumers learn its
        /// item count. Does nothing when stopped or when no folder handler is attached.
        /// </summary>
        private void raiseFolderEvent(EdbFolder p_edbFolder, String p_mailboxID,
                                      String p_mailboxName, String p_parentFolderId)
        {
            TORTEZA.DalvoNix.Folder l_folder = null;

            TORTEZA.MailExaminerCommon.ClsFolderCompletion l_objFolder = null;
            try
            {

                if (this.m_appVariables.isStopEventRaised)
                    return;
                if (this.eGetFolder != null)
                {
                    l_folder = new TORTEZA.DalvoNix.Folder(new TORTEZA.DalvoNix.FolderID(this.m_ReaderGuid.ToString(), p_mailboxID, p_edbFolder.strFolderID), p_mailboxName, p_parentFolderId, p_edbFolder.strFolderName, p_edbFolder.IsSystemFolder);
                    l_folder.m_folderPath = p_edbFolder.FolderPath;
                    l_folder.FolderItemCount = p_edbFolder.ContentCount;
                    // Maps the container class to a FolderType and a numeric code. Any class not
                    // listed, including "IPF.Note" and a null class, is treated as mail with code
                    // 4.
                    switch (p_edbFolder.strContainerClass)
                    {
                        case "IPF.Appointment":
                            l_folder.m_FolderType = FolderType.Appointment;
                            l_folder.m_objFolderID.m_FolderType = 1;
                            break;
                        case "IPF.Contact":
                            l_folder.m_FolderType = FolderType.Contact;
                            l_folder.m_objFolderID.m_FolderType = 7;
                            break;
                        case "IPF.Journal":
                            l_folder.m_FolderType = FolderType.Journal;
                            l_folder.m_objFolderID.m_FolderType = 3;
                            break;
                        case "IPF.StickyNote":
                            l_folder.m_FolderType = FolderType.StickyNote;
                            l_folder.m_objFolderID.m_FolderType = 5;
                            break;
                        case "IPF.Task":
                            l_folder.m_FolderType = FolderType.Task;
                            l_folder.m_objFolderID.m_FolderType = 6;
                            break;
                        default:
                            l_folder.m_FolderType = FolderType.Mail;
                            l_folder.m_objFolderID.m_FolderType = 4;
                            break;
                    }
                    this.eGetFolder(l_folder);
                    if (m_appVariables.m_HashFolderIdNdItemCount.ContainsKey(p_edbFolder.strFolderID))
                    {
                        if (m_appVariables.m_bIsAdvanceScan )
                        {
                            l_objFolder = new ClsFolderCompletion();
                            l_objFolder = (ClsFolderCompletion)m_appVariables.m_HashFolderIdNdItemCount[p_edbFolder.strFolderID];
                            if (this.eFolderItemsCompletion != null)
                                eFolderItemsCompletion(l_objFolder);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
                l_folder = null;
                l_objFolder = null;
            }
        }

        /// <summary>
        /// Forwards a folder object to eGetFolder and logs any exception from the handler. Unlike
        /// the mailbox forwarder, it does not test the stop flag.
        /// </summary>
        private void f_objFolderTab_eGetFolder(Object p_obj)
        {
            try
            {
                if (this.eGetFolder != null)
                    this.eGetFolder(p_obj);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Forwards a mailbox object to eGetMailbox unless stopped, and logs any exception from the
        /// handler.
        /// </summary>
        private void f_objMailboxTab_eGetMailbox(Object p_obj)
        {
            try
            {
                if (this.m_appVariables.isStopEventRaised)
                    return;
                if (this.eGetMailbox != null)
                    this.eGetMailbox(p_obj);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Passes advance-scan progress from EdbHelper to eGetPercentage. Exceptions thrown by a
        /// handler are swallowed here, so they do not reach the helper.
        /// </summary>
        internal void EdbEngine_UpdateScanStatus(int p_intPer)
        {
            try
            {
                if (this.eGetPercentage != null)
                    this.eGetPercentage(p_intPer);
            }
            catch
            {
            }
        }




        /// <summary>
        /// Completes a journal item read during a folder scan and raises eventJournalFound. The
        /// item gets a new JournalID built from the reader GUID and its location, the folder path
        /// and a folder type code. It is raised only when the scan object allows journals. Nothing
        /// is done, not even setting the id, when no journal handler is attached or the stop flag
        /// is set.
        /// </summary>
        private void raiseJournalEvent(string p_mailboxID, string p_folderId,
                         string p_messageID, TORTEZA.DalvoNix.JournalItem p_JournalItem, string p_folderPath, string p_containerClass)
        {

            try
            {
                if (this.m_appVariables.isStopEventRaised)
                    return;
                if (this.eventJournalFound != null)
                {
                    p_JournalItem.Journal_ID = new TORTEZA.DalvoNix.JournalID(m_ReaderGuid.ToString(), p_mailboxID,
                                                                      p_folderId, p_messageID);
                    p_JournalItem.FolderPath = p_folderPath;
                    DalvoNix.FolderID l_objFolderID = p_JournalItem.Journal_ID.m_objFolderID;
                    SetFolderTypeInFolderID(ref l_objFolderID, p_containerClass);
                    // When the scan object disallows journals, the item's id, path and folder type
                    // are still set before it is dropped.
                    if ((m_appVariables.m_oScanObject != null) && (m_appVariables.m_oScanObject.m_bJournal))
                        if (this.eventJournalFound != null)
                            this.eventJournalFound(p_JournalItem);
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString()); 
            }
        }
        /// <summary>
        /// Same as raiseJournalEvent for notes, gated on eventNoteFound and the scan object's note
        /// flag.
        /// </summary>
        private void raiseNoteEvent(string p_mailboxID, string p_folderId,
                         string p_messageID, TORTEZA.DalvoNix.NoteItem p_NoteItem, string p_folderPath, string p_containerClass)
        {
            try
            {
                if (this.m_appVariables.isStopEventRaised)
                    return;
                if (this.eventNoteFound != null)
                {
                    p_NoteItem.Note_ID = new TORTEZA.DalvoNix.NoteID(m_ReaderGuid.ToString(), p_mailboxID,
                                                                      p_folderId, p_messageID);
                    p_NoteItem.FolderPath = p_folderPath;
                    DalvoNix.FolderID l_objFolderID = p_NoteItem.Note_ID.m_objFolderID;
                    SetFolderTypeInFolderID(ref l_objFolderID, p_containerClass);
                    if ((m_appVariables.m_oScanObject != null) && (m_appVariables.m_oScanObject.m_bNote))
                        if (this.eventNoteFound != null)
                            this.eventNoteFound(p_NoteItem);
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString()); 
            }
        }

        /// <summary>
        /// Same as raiseJournalEvent for tasks, gated on eventTaskFound and the scan object's task
        /// flag.
        /// </summary>
        private void raiseTaskEvent(string p_mailboxID, string p_folderId,
                         string p_messageID, TORTEZA.DalvoNix.TaskItem p_TaskItem, string p_folderPath, string p_containerClass)
        {
            try
            {
                if (this.m_appVariables.isStopEventRaised)
                    return;
                if (this.eventTaskFound != null)
                {
                    p_TaskItem.Task_ID = new TORTEZA.DalvoNix.TaskID(m_ReaderGuid.ToString(), p_mailboxID,
                                                                      p_folderId, p_messageID);
                    p_TaskItem.FolderPath = p_folderPath;
                    DalvoNix.FolderID l_objFolderID = p_TaskItem.Task_ID.m_objFolderID;
                    SetFolderTypeInFolderID(ref l_objFolderID, p_containerClass);
                    if ((m_appVariables.m_oScanObject != null) && (m_appVariables.m_oScanObject.m_bTask))
                        if (this.eventTaskFound != null)
                            this.eventTaskFound(p_TaskItem);
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString()); 
            }
        }

        /// <summary>
        /// Same as raiseJournalEvent for appointments, gated on eventCalendarFound and the scan
        /// object's calendar flag.
        /// </summary>
        private void raiseCalendarEvent(string p_mailboxID, string p_folderId,
                                        string p_messageID, TORTEZA.DalvoNix.AppointmentItem p_CalItem, string p_folderPath,
                                        string p_containerClass)
        {
            try
            {
                if (this.m_appVariables.isStopEventRaised)
                    return;
                if (this.eventCalendarFound != null)
                {
                    p_CalItem.Appointment_ID = new TORTEZA.DalvoNix.AppointmentID(m_ReaderGuid.ToString(), p_mailboxID,
                                                                               p_folderId, p_messageID);
                    p_CalItem.FolderPath = p_folderPath;
                    DalvoNix.FolderID l_objFolderID = p_CalItem.Appointment_ID.m_objFolderID;
                    SetFolderTypeInFolderID(ref l_objFolderID, p_containerClass);
                    if ((m_appVariables.m_oScanObject != null ) && (m_appVariables.m_oScanObject.m_bCalendar))
                        if (this.eventCalendarFound != null)
                            this.eventCalendarFound(p_CalItem);
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString()); 
            }
        }

        /// <summary>
        /// Same as raiseJournalEvent for contacts, gated on eventContactFound and the scan object's
        /// contact flag; the folder path goes to FoldePath.
        /// </summary>
        private void raiseContactEvent(string p_mailboxID, string p_folderId,
                                       string p_messageID, TORTEZA.DalvoNix.ContactItem p_ContactItem, string p_folderPath,
                                       string p_containerClass)
        {
            try
            {
                if (this.m_appVariables.isStopEventRaised)
                    return;
                if (this.eventContactFound != null)
                {
                    p_ContactItem.Contact_ID = new TORTEZA.DalvoNix.ContactID(m_ReaderGuid.ToString(),
                                                                        p_mailboxID, p_folderId, p_messageID);
                    p_ContactItem.FoldePath = p_folderPath;
                    DalvoNix.FolderID l_objFolderID = p_ContactItem.Contact_ID.m_objFolderID;
                    SetFolderTypeInFolderID(ref l_objFolderID, p_containerClass);
                    if ((m_appVariables.m_oScanObject != null) && (m_appVariables.m_oScanObject.m_bContact))
                        if (this.eventContactFound != null)
                            this.eventContactFound(p_ContactItem);
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString()); 
            }
        }
        /// <summary>
        /// Same as raiseJournalEvent for distribution lists, with different gating. The body runs
        /// only when eventContactFound has a subscriber. eventDistListFound is then raised when the
        /// scan object allows distribution lists and that event has a subscriber too.
        /// </summary>
        private void raiseDistListEvent(string p_mailboxID, string p_folderId,
                               string p_messageID, TORTEZA.DalvoNix.DistListItem p_ContactItem, string p_folderPath,
                               string p_containerClass)
        {
            try
            {
                if (this.m_appVariables.isStopEventRaised)
                    return;
                if (this.eventContactFound != null)
                {
                    p_ContactItem.DistList_ID = new TORTEZA.DalvoNix.DistributionListID(m_ReaderGuid.ToString(),
                                                                        p_mailboxID, p_folderId, p_messageID);
                    p_ContactItem.FolderPath = p_folderPath;

                    DalvoNix.FolderID l_objFolderID = p_ContactItem.DistList_ID.m_objFolderID;
                    SetFolderTypeInFolderID(ref l_objFolderID, p_containerClass);
                    if ((m_appVariables.m_oScanObject != null) && (m_appVariables.m_oScanObject.m_bDistList))
                        if (this.eventDistListFound != null)
                            this.eventDistListFound(p_ContactItem);
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Completes a mail read during a folder scan and raises eGetMail. EML extraction runs
        /// first, and the .eml and folder paths are set on the mail only when .eml generation is
        /// on. The mail then gets its MailID, a folder type code and an MD5 value. It is raised
        /// only if the scan object allows mail and any email filter in GetParams accepts it.
        /// </summary>
        private void raiseEmailEvent(string p_mailboxID, string p_folderId,
                                       string p_messageID, TORTEZA.DalvoNix.Mail p_emailItem,
                                       string p_emlFilePath, string p_folderPath, string p_containerClass, 
                                       TORTEZA.MailExaminerCommon.GetParams p_objGetParams)
        {
            TORTEZA.MessagingHelper.MailManipulator l_objMailManipulator = null;
            bool bRetVal = false;
            TORTEZA.SysReader2Helper.SysReader2CommanMethods objReader2Meth = null;
            try
            {
                if (this.m_appVariables.isStopEventRaised)
                    return;
                if (p_emailItem != null)
                {
                    // ExtractEml runs for every mail that reaches here, whether or not .eml
                    // generation is on; that flag decides only whether the path is recorded on the
                    // mail.
                    this.m_appVariables.m_objHelper.ExtractEml(p_objGetParams, ref p_emailItem, 
                                            p_emlFilePath, m_strDestFolderPath);
                    if (m_appVariables.m_generateEmlFile)
                    {
                        p_emailItem.m_strEMLFilePath = p_emlFilePath;
                        p_emailItem.m_strFolderPath = p_folderPath;
                    }
                    // The MailID is set after extraction, so ExtractEml sees the item with the id
                    // the folder gave it.
                    p_emailItem.m_objMailID = new TORTEZA.DalvoNix.MailID(
                            m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    DalvoNix.FolderID l_objFolderID = p_emailItem.m_objMail_ID.m_objFolderID;
                    SetFolderTypeInFolderID(ref l_objFolderID, p_containerClass);
                    // The MD5 value is computed for every mail that reaches here, before the scan
                    // object and the filter decide whether it is raised.
                    l_objMailManipulator = new TORTEZA.MessagingHelper.MailManipulator();
                    if (p_emailItem != null)
                        p_emailItem.MD5 = l_objMailManipulator.GetMD5Value(p_emailItem);
                    l_objMailManipulator = null;
                    // An ObjectFilter flagged as an email filter raises the mail only when
                    // applyFilter passes it. An ObjectFilter without that flag, or no filter at
                    // all, raises the mail directly. An exception during filtering is logged and
                    // the mail is not raised.
                    if ((m_appVariables.m_oScanObject != null) && (m_appVariables.m_oScanObject.m_bMail))
                    {
                        if (p_objGetParams != null && p_objGetParams.ObjectFilter != null)
                        {
                            try
                            {
                                if (p_emailItem != null && p_objGetParams != null && 
                                    p_objGetParams.ObjectFilter != null && p_objGetParams.ObjectFilter.bIsEmailFilter)
                                {
                                    objReader2Meth = new SysReader2CommanMethods();
                                    objReader2Meth.applyFilter(ref bRetVal, p_objGetParams,
                                                        p_emailItem, MailItemType.Mail);
                                    if (bRetVal)
                                    {
                                        if (this.eGetMail != null)
                                            this.eGetMail(p_emailItem);
                                    }
                                    return;
                                }
                                if (this.eGetMail != null)
                                    this.eGetMail(p_emailItem);
                            }
                            catch (Exception ex)
                            {
                                ObjectHolder.m_objLogFile.Error(ex.Message + "[GetMail:ApplyFilter]");
                                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                                return;
                            }
                            finally
                            {
                                objReader2Meth = null;
                            }
                        }
                        else
                        {
                            if (this.eGetMail != null)
                                this.eGetMail(p_emailItem);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString()); 
            }
        }



        /// <summary>
        /// Maps a container class to the folder type code on a FolderID: Appointment 1, Contact 7,
        /// Journal 3, StickyNote 5, Task 6, anything else 4. Matching is exact and case-sensitive,
        /// and a null class gives 4. A null FolderID throws, and the error is logged.
        /// </summary>
        private static void SetFolderTypeInFolderID(ref TORTEZA.DalvoNix.FolderID p_objFolderID, string p_containerClass)
        {
            try
            {
                switch (p_containerClass)
                {
                    case "IPF.Appointment":

                        p_objFolderID.m_FolderType = 1;

                        break;
                    case "IPF.Contact":

                        p_objFolderID.m_FolderType = 7;

                        break;
                    case "IPF.Journal":

                        p_objFolderID.m_FolderType = 3;

                        break;
                    case "IPF.StickyNote":

                        p_objFolderID.m_FolderType = 5;

                        break;
                    case "IPF.Task":

                        p_objFolderID.m_FolderType = 6;

                        break;
                    default:

                        p_objFolderID.m_FolderType = 4;

                        break;
                }

            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
        }

#endregion

#region ReadTables
        /// <summary>
        /// Reads every item of a folder directly from its rows, dispatches each row to the process
        /// method for its type, and returns the number handled. Each kind is read only when the
        /// scan object allows it, so a null scan object reads nothing. There is no catch here, so
        /// an error outside the per-row try, such as one in GetFolderItems, goes to the caller.
        /// </summary>
        private uint readFolderMessages(object p_threadDataObject)
        {
            /*
             Check for filter, if true raise event
             pass filter and raise event from read folder messages..
            */
            uint l_counter = 0;
            string l_type = null;
            int l_iTotalFolder = 0;
            try
            {
                ThreadParams l_threadData = (ThreadParams)p_threadDataObject;
                EdbFolder l_folder = l_threadData.edbFolder;
                // The attachment date map is emptied for each folder.
                // setDateTimeValueForAttachments removes entries from it while this folder's mails
                // are processed.
                m_appVariables.m_dictAttachmentIDMap.Clear();

                if (l_folder != null)
                {
                    if (this.m_appVariables.isStopEventRaised)
                        return l_counter;

                    DataTable l_dtFolderItems = l_folder.GetFolderItems();
                    // The logged count is the row count, halved with integer division for a public
                    // folder scan. While an advance scan is in progress, this is also the count
                    // returned.
                    if (l_dtFolderItems != null && !m_appVariables.isPublicFolderScan)
                        l_iTotalFolder = l_dtFolderItems.Rows.Count;
                    else if (l_dtFolderItems != null && m_appVariables.isPublicFolderScan)
                        l_iTotalFolder = l_dtFolderItems.Rows.Count / 2;

                    ObjectHolder.m_objLogFile.Error("Item Count : " + l_iTotalFolder.ToString());
                    if (l_dtFolderItems != null && l_dtFolderItems.Rows != null)
                    {
                        foreach (DataRow l_row in l_dtFolderItems.Rows)
                        {
                            bool l_bReturn = false;
                            try
                            {
                                if (this.m_appVariables.isStopEventRaised)
                                    break;
                                Object[] cell = l_row.ItemArray;
                                string strKey = Convert.ToString(cell[3]);
                                // Rows with an empty first column, which holds the item id, are
                                // skipped and not counted.
                                if (cell[0] != null && !string.IsNullOrEmpty(cell[0].ToString()))
                                {
                                    l_type = (string)l_row["Type"];
                                    if (!string.IsNullOrEmpty(l_type))
                                    {
                                        // Type names are upper-cased, so case does not matter.
                                        // Posts and IPF.NOTE are read as mail, distribution lists
                                        // go through processContact and activities through
                                        // processJournal. Any other type, or an empty one, is read
                                        // as mail.
                                        switch (l_type.ToUpper())
                                        {
                                            case "IPF.NOTE":
                                            case "IPM.NOTE":
                                            case "IPM.POST":
                                                if ((m_appVariables.m_oScanObject != null) && (m_appVariables.m_oScanObject.m_bMail))
                                                {
                                                    l_bReturn = processMail(l_folder, l_row, l_threadData.objGetParams);
                                                    if (l_bReturn)
                                                        l_counter++;
                                                }
                                                break;
                                            case "IPF.APPOINTMENT":
                                            case "IPM.APPOINTMENT":
                                                if ((m_appVariables.m_oScanObject != null) && (m_appVariables.m_oScanObject.m_bCalendar))
                                                {
                                                    l_bReturn = processCalendar(l_folder, l_row);
                                                    if (l_bReturn)
                                                        l_counter++;
                                                }
                                                break;
                                            case "IPM.DISTLIST":
                                            case "IPF.CONTACT":
                                            case "IPM.CONTACT":
                                                if ((m_appVariables.m_oScanObject != null) && (m_appVariables.m_oScanObject.m_bContact))
                                                {
                                                    l_bReturn = processContact(l_folder, l_row);
                                                    if (l_bReturn)
                                                        l_counter++;
                                                }
                                                break;
                                            case "IPF.STICKYNOTE":
                                            case "IPM.STICKYNOTE":
                                                if ((m_appVariables.m_oScanObject != null) && (m_appVariables.m_oScanObject.m_bNote))
                                                {
                                                    l_bReturn = processStickyNote(l_folder, l_row);
                                                    if (l_bReturn)
                                                        l_counter++;
                                                }
                                                break;
                                            case "IPM.ACTIVITY":
                                            case "IPF.JOURNAL":
                                            case "IPM.JOURNAL":
                                                if ((m_appVariables.m_oScanObject != null) && (m_appVariables.m_oScanObject.m_bJournal))
                                                {
                                                    l_bReturn = processJournal(l_folder, l_row);
                                                    if (l_bReturn)
                                                        l_counter++;
                                                }
                                                break;
                                            case "IPF.TASK":
                                            case "IPM.TASK":
                                                if ((m_appVariables.m_oScanObject != null) && (m_appVariables.m_oScanObject.m_bTask))
                                                {
                                                    l_bReturn = processTask(l_folder, l_row);
                                                    if (l_bReturn)
                                                        l_counter++;
                                                }
                                                break;
                                            default:
                                                if ((m_appVariables.m_oScanObject != null) && (m_appVariables.m_oScanObject.m_bMail))
                                                {
                                                    l_bReturn = processMail(l_folder, l_row, l_threadData.objGetParams);
                                                    if (l_bReturn)
                                                        l_counter++;
                                                }
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        if ((m_appVariables.m_oScanObject != null) && (m_appVariables.m_oScanObject.m_bMail))
                                        {
                                            l_bReturn = processMail(l_folder, l_row, l_threadData.objGetParams);
                                            if (l_bReturn)
                                                l_counter++;
                                        }
                                    }
                                }
                                cell = null;
                            }
                            catch (Exception ex)
                            {
                                ObjectHolder.m_objLogFile.Error(ex.Message);
                                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                            }

                        }
                    }
                    // For a large file, the database manager's transaction is committed once per
                    // folder, after all its rows have been handled.
                    if (m_appVariables.m_bIsLargeFile && m_appVariables.dbManager != null)
                    {
                        m_appVariables.dbManager.CommitTransaction();
                    }

                    // While an advance scan is in progress, the returned count is the logged row
                    // count rather than the number of items processed.
                    if (m_appVariables.m_bIsAdvanceScanInProgress)
                        l_counter = System.Convert.ToUInt16(l_iTotalFolder);
                    // For a large file, the cached view table is emptied and dropped after the
                    // read, so a later by-id read rebuilds it with getViewTable.
                    if (m_appVariables.m_bIsLargeFile)
                    {
                        if (l_folder.m_dtabItems != null)
                        {
                            l_folder.m_dtabItems.Rows.Clear();
                            l_folder.m_dtabItems = null;
                        }
                    }
                }
            }
            finally
            {
            }
            return l_counter;
        }

        /*
         New function introduced for saving journal entries
        */
        private bool processJournal(EdbFolder p_edbFolder, object[] p_itemArray)
        {
            // Builds a journal from an item array and raises its attachment and item events.
            // Returns true only when the folder built the item and no stop occurred. Embedded
            // attachments are prepared first, as in readJournal. raiseGenericMsgEvent then raises
            // the item and stores its offset. Errors are logged and give false.
            bool bRetVal_2 = false;
            TORTEZA.DalvoNix.GenericMessageItem p_genericMessageItem = null;

            EdbMessageOffset p_edbMessageOffset = null;
            System.Collections.ArrayList p_outAttachmentOffsetList = null;
            try
            {
                if (p_edbFolder.GetJournal(p_itemArray, out p_genericMessageItem,
                                                       out p_edbMessageOffset, out p_outAttachmentOffsetList))
                {
                    if (this.m_appVariables.isStopEventRaised)
                        return false;
                    if (p_genericMessageItem != null)
                        this.checkEmbededAttachment(ref p_genericMessageItem);

                    if (p_outAttachmentOffsetList != null)
                    {
                        raiseAttachmentEventObj(p_genericMessageItem,
                            p_edbFolder.strMailboxId,
                            p_edbFolder.strFolderID, p_itemArray[0].ToString(),
                            p_outAttachmentOffsetList, IPMClassType.Journal,
                            this.m_AttachFilter);
                    }
                    if (this.m_appVariables.isStopEventRaised)
                        return false;
                    this.raiseGenericMsgEvent(p_edbFolder, p_itemArray,
                                              String.Empty,
                                              p_genericMessageItem,
                                              p_edbMessageOffset, null);
                    bRetVal_2 = true;
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
            }
            return bRetVal_2;
        }

        /*
         overloaded version for adv scan
        */
        private bool processJournal(EdbFolder p_edbFolder, DataRow p_DataRow)
        {
            // Same as the item-array overload, but reads the journal from a data row.
            bool bRetVal_2 = false;
            TORTEZA.DalvoNix.GenericMessageItem p_genericMessageItem = null;

            EdbMessageOffset p_edbMessageOffset = null;
            System.Collections.ArrayList p_outAttachmentOffsetList = null;
            try
            {
                if (p_edbFolder.GetJournal(p_DataRow, out p_genericMessageItem,
                                                       out p_edbMessageOffset, out p_outAttachmentOffsetList))
                {
                    if (this.m_appVariables.isStopEventRaised)
                        return false;
                    if (p_genericMessageItem != null)
                        this.checkEmbededAttachment(ref p_genericMessageItem);

                    if (p_outAttachmentOffsetList != null)
                    {
                        raiseAttachmentEventObj(p_genericMessageItem,
                            p_edbFolder.strMailboxId,
                            p_edbFolder.strFolderID, p_DataRow.ItemArray[0].ToString(),
                            p_outAttachmentOffsetList, IPMClassType.Journal,
                            this.m_AttachFilter);
                    }
                    if (this.m_appVariables.isStopEventRaised)
                        return false;
                    this.raiseGenericMsgEvent(p_edbFolder, p_DataRow.ItemArray,
                                              String.Empty,
                                              p_genericMessageItem,
                                              p_edbMessageOffset, null);
                    bRetVal_2 = true;
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
            }
            return bRetVal_2;
        }

        /*
         New function introduced for saving StickyNote entries
        */
        private bool processStickyNote(EdbFolder p_edbFolder, object[] p_itemArray)
        {
            // Same steps as processJournal for sticky notes, using the Note class type on
            // attachments.
            bool bRetVal_2 = false;
            TORTEZA.DalvoNix.GenericMessageItem p_genericMessageItem = null;

            EdbMessageOffset p_edbMessageOffset = null;
            System.Collections.ArrayList p_outAttachmentOffsetList = null;
            try
            {
                if (p_edbFolder.GetNote(p_itemArray, out p_genericMessageItem,
                                        out p_edbMessageOffset, out p_outAttachmentOffsetList))
                {
                    if (this.m_appVariables.isStopEventRaised)
                        return false;
                    if (p_genericMessageItem != null)
                        this.checkEmbededAttachment(ref p_genericMessageItem);

                    if (p_outAttachmentOffsetList != null)
                    {
                        raiseAttachmentEventObj(p_genericMessageItem, p_edbFolder.strMailboxId,
                                                p_edbFolder.strFolderID, p_itemArray[0].ToString(),
                                                p_outAttachmentOffsetList, IPMClassType.Note,
                                                this.m_AttachFilter);
                    }
                    if (this.m_appVariables.isStopEventRaised)
                        return false;
                    this.raiseGenericMsgEvent(p_edbFolder, p_itemArray,
                                              String.Empty,
                                              p_genericMessageItem,
                                              p_edbMessageOffset, null);
                    bRetVal_2 = true;
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
            }
            return bRetVal_2;
        }
        /*adv scan*/
        private bool processStickyNote(EdbFolder p_edbFolder, DataRow p_DataRow)
        {
            // Data-row overload of processStickyNote.
            bool bRetVal_2 = false;
            TORTEZA.DalvoNix.GenericMessageItem p_genericMessageItem = null;

            EdbMessageOffset p_edbMessageOffset = null;
            System.Collections.ArrayList p_outAttachmentOffsetList = null;
            try
            {
                if (p_edbFolder.GetNote(p_DataRow, out p_genericMessageItem,
                                        out p_edbMessageOffset, out p_outAttachmentOffsetList))
                {
                    if (this.m_appVariables.isStopEventRaised)
                        return false;
                    if (p_genericMessageItem != null)
                        this.checkEmbededAttachment(ref p_genericMessageItem);

                    if (p_outAttachmentOffsetList != null)
                    {
                        raiseAttachmentEventObj(p_genericMessageItem, p_edbFolder.strMailboxId,
                                                p_edbFolder.strFolderID, p_DataRow.ItemArray[0].ToString(),
                                                p_outAttachmentOffsetList, IPMClassType.Note,
                                                this.m_AttachFilter);
                    }
                    if (this.m_appVariables.isStopEventRaised)
                        return false;
                    this.raiseGenericMsgEvent(p_edbFolder, p_DataRow.ItemArray,
                                              String.Empty,
                                              p_genericMessageItem,
                                              p_edbMessageOffset, null);
                    bRetVal_2 = true;
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
            }
            return bRetVal_2;
        }

        /*
         New function introduced for saving Task entries
        */
        private bool processTask(EdbFolder p_edbFolder, object[] p_itemArray)
        {
            // Same steps as processJournal for tasks, using the Task class type on attachments.
            bool bRetVal_2 = false;
            TORTEZA.DalvoNix.GenericMessageItem p_genericMessageItem = null;

            EdbMessageOffset p_edbMessageOffset = null;
            System.Collections.ArrayList p_outAttachmentOffsetList = null;
            try
            {
                if (p_edbFolder.GetTask(p_itemArray, out p_genericMessageItem,
                                        out p_edbMessageOffset, out p_outAttachmentOffsetList))
                {
                    if (this.m_appVariables.isStopEventRaised)
                        return false;
                    if (p_genericMessageItem != null)
                        this.checkEmbededAttachment(ref p_genericMessageItem);

                    if (p_outAttachmentOffsetList != null)
                    {
                        raiseAttachmentEventObj(p_genericMessageItem, p_edbFolder.strMailboxId,
                                                p_edbFolder.strFolderID, p_itemArray[0].ToString(),
                                                p_outAttachmentOffsetList, IPMClassType.Task,
                                                this.m_AttachFilter);
                    }
                    if (this.m_appVariables.isStopEventRaised)
                        return false;
                    this.raiseGenericMsgEvent(p_edbFolder, p_itemArray,
                                              String.Empty,
                                              p_genericMessageItem,
                                              p_edbMessageOffset, null);
                    bRetVal_2 = true;
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
            }
            return bRetVal_2;
        }

        /*adv scan*/
        private bool processTask(EdbFolder p_edbFolder, DataRow p_DataRow)
        {
            // Data-row overload of processTask.
            bool bRetVal_2 = false;
            TORTEZA.DalvoNix.GenericMessageItem p_genericMessageItem = null;

            EdbMessageOffset p_edbMessageOffset = null;
            System.Collections.ArrayList p_outAttachmentOffsetList = null;
            try
            {
                if (p_edbFolder.GetTask(p_DataRow, out p_genericMessageItem,
                                        out p_edbMessageOffset, out p_outAttachmentOffsetList))
                {
                    if (this.m_appVariables.isStopEventRaised)
                        return false;
                    if (p_genericMessageItem != null)
                        this.checkEmbededAttachment(ref p_genericMessageItem);

                    if (p_outAttachmentOffsetList != null)
                    {
                        raiseAttachmentEventObj(p_genericMessageItem, p_edbFolder.strMailboxId,
                                                p_edbFolder.strFolderID, p_DataRow.ItemArray[0].ToString(),
                                                p_outAttachmentOffsetList, IPMClassType.Task,
                                                this.m_AttachFilter);
                    }
                    if (this.m_appVariables.isStopEventRaised)
                        return false;
                    this.raiseGenericMsgEvent(p_edbFolder, p_DataRow.ItemArray,
                                              String.Empty,
                                              p_genericMessageItem,
                                              p_edbMessageOffset, null);
                    bRetVal_2 = true;
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
            }
            return bRetVal_2;
        }
        /*
         New function introduced for saving Calender entries
        */
        private bool processCalendar(EdbFolder p_edbFolder, object[] p_itemArray)
        {
            // Same steps as processJournal for appointments. In addition, an .ics file is written
            // to the destination folder when both .eml and ICS generation are on.
            bool bRetVal_2 = false;
            TORTEZA.DalvoNix.GenericMessageItem p_genericMessageItem = null;

            EdbMessageOffset p_edbMessageOffset = null;
            System.Collections.ArrayList p_outAttachmentOffsetList = null;

            try
            {
                if (p_edbFolder.GetCalendar(p_itemArray, out p_genericMessageItem,
                                     out p_edbMessageOffset, out p_outAttachmentOffsetList))
                {
                    if (this.m_appVariables.isStopEventRaised)
                        return false;
                    AppointmentItem l_objAppointmentItem = p_genericMessageItem as AppointmentItem;

                    if (p_genericMessageItem != null)
                        this.checkEmbededAttachment(ref p_genericMessageItem);

                    // CreateIcsFile takes the appointment by ref. The item raised below is still
                    // p_genericMessageItem, the object the folder returned.
                    if (m_appVariables.m_generateEmlFile && l_objAppointmentItem != null)
                        if (m_appVariables.m_generateICSFile)
                        {
                            TORTEZA.SysReader2Helper.SysReader2CommanMethods l_objReader2CommanMethods = new TORTEZA.SysReader2Helper.SysReader2CommanMethods();
                            l_objReader2CommanMethods.CreateIcsFile(ref l_objAppointmentItem, m_strDestFolderPath);
                            l_objReader2CommanMethods = null;
                        }
                    if (p_outAttachmentOffsetList != null)
                    {
                        raiseAttachmentEventObj(p_genericMessageItem, p_edbFolder.strMailboxId,
                                                p_edbFolder.strFolderID, p_itemArray[0].ToString(),
                                                p_outAttachmentOffsetList, IPMClassType.Appointment,
                                                this.m_AttachFilter);
                    }
                    if (this.m_appVariables.isStopEventRaised)
                        return false;
                    this.raiseGenericMsgEvent(p_edbFolder, p_itemArray,
                                              String.Empty,
                                              p_genericMessageItem,
                                              p_edbMessageOffset, null);
                    bRetVal_2 = true;
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
            }
            return bRetVal_2;
        }

        /*adv scan*/
        private bool processCalendar(EdbFolder p_edbFolder, DataRow p_DataRow)
        {
            // Data-row overload of processCalendar.
            bool bRetVal_2 = false;
            TORTEZA.DalvoNix.GenericMessageItem p_genericMessageItem = null;

            EdbMessageOffset p_edbMessageOffset = null;
            System.Collections.ArrayList p_outAttachmentOffsetList = null;

            try
            {
                if (p_edbFolder.GetCalendar(p_DataRow, out p_genericMessageItem,
                                     out p_edbMessageOffset, out p_outAttachmentOffsetList))
                {
                    if (this.m_appVariables.isStopEventRaised)
                        return false;
                    AppointmentItem l_objAppointmentItem = p_genericMessageItem as AppointmentItem;

                    if (p_genericMessageItem != null)
                        this.checkEmbededAttachment(ref p_genericMessageItem);

                    if (m_appVariables.m_generateEmlFile && l_objAppointmentItem != null)
                        if (m_appVariables.m_generateICSFile)
                        {
                            TORTEZA.SysReader2Helper.SysReader2CommanMethods l_objReader2CommanMethods = new TORTEZA.SysReader2Helper.SysReader2CommanMethods();
                            l_objReader2CommanMethods.CreateIcsFile(ref l_objAppointmentItem, m_strDestFolderPath);
                            l_objReader2CommanMethods = null;
                        }

                    if (p_outAttachmentOffsetList != null)
                    {
                        raiseAttachmentEventObj(p_genericMessageItem, p_edbFolder.strMailboxId,
                                                p_edbFolder.strFolderID, p_DataRow.ItemArray[0].ToString(),
                                                p_outAttachmentOffsetList, IPMClassType.Appointment,
                                                this.m_AttachFilter);
                    }
                    if (this.m_appVariables.isStopEventRaised)
                        return false;
                    this.raiseGenericMsgEvent(p_edbFolder, p_DataRow.ItemArray,
                                              String.Empty,
                                              p_genericMessageItem,
                                              p_edbMessageOffset, null);
                    bRetVal_2 = true;
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
            }
            return bRetVal_2;
        }
        /*
         New function introduced for saving Contact entries
        */
        private bool processContact(EdbFolder p_edbFolder, object[] p_itemArray)
        {
            // Same steps as processJournal for contacts and distribution lists, using the Contact
            // class type. raiseGenericMsgEvent chooses the contact or list event from the item's
            // type.
            bool bRetVal_2 = false;
            TORTEZA.DalvoNix.GenericMessageItem p_genericMessageItem = null;

            EdbMessageOffset p_edbMessageOffset = null;
            System.Collections.ArrayList p_outAttachmentOffsetList = null;
            try
            {
                if (p_edbFolder.GetContact(p_itemArray, out p_genericMessageItem,
                                     out p_edbMessageOffset, out p_outAttachmentOffsetList))
                {
                    if (this.m_appVariables.isStopEventRaised)
                        return false;
                    if (p_genericMessageItem != null)
                        this.checkEmbededAttachment(ref p_genericMessageItem);

                    if (p_outAttachmentOffsetList != null)
                    {
                        raiseAttachmentEventObj(p_genericMessageItem, p_edbFolder.strMailboxId,
                                                p_edbFolder.strFolderID, p_itemArray[0].ToString(),
                                                p_outAttachmentOffsetList, IPMClassType.Contact,
                                                this.m_AttachFilter);
                    }
                    if (this.m_appVariables.isStopEventRaised)
                        return false;
                    this.raiseGenericMsgEvent(p_edbFolder, p_itemArray,
                                              String.Empty,
                                              p_genericMessageItem,
                                              p_edbMessageOffset, null);
                    bRetVal_2 = true;
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
            }
            return bRetVal_2;
        }

        /*adv scan*/
        private bool processContact(EdbFolder p_edbFolder, DataRow p_DataRow)
        {
            // Data-row overload of processContact.
            bool bRetVal_2 = false;
            TORTEZA.DalvoNix.GenericMessageItem p_genericMessageItem = null;

            EdbMessageOffset p_edbMessageOffset = null;
            System.Collections.ArrayList p_outAttachmentOffsetList = null;
            try
            {
                if (p_edbFolder.GetContact(p_DataRow, out p_genericMessageItem,
                                     out p_edbMessageOffset, out p_outAttachmentOffsetList))
                {
                    if (this.m_appVariables.isStopEventRaised)
                        return false;
                    if (p_genericMessageItem != null)
                        this.checkEmbededAttachment(ref p_genericMessageItem);

                    if (p_outAttachmentOffsetList != null)
                    {
                        raiseAttachmentEventObj(p_genericMessageItem, p_edbFolder.strMailboxId,
                                                p_edbFolder.strFolderID, p_DataRow.ItemArray[0].ToString(),
                                                p_outAttachmentOffsetList, IPMClassType.Contact,
                                                this.m_AttachFilter);
                    }
                    if (this.m_appVariables.isStopEventRaised)
                        return false;
                    this.raiseGenericMsgEvent(p_edbFolder, p_DataRow.ItemArray,
                                              String.Empty,
                                              p_genericMessageItem,
                                              p_edbMessageOffset, null);
                    bRetVal_2 = true;
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
            }
            return bRetVal_2;
        }
        /// <summary>
        /// Builds a mail from an item array and raises its attachments and then the mail itself.
        /// The .eml path is formed only when generation is on and is left empty otherwise.
        /// Attachments go through raiseAttachmentEvent without a class type, and embedded
        /// attachment dates are restored before the mail event. Any exception gives false without
        /// logging.
        /// </summary>
        private bool processMail(EdbFolder p_edbFolder, object[] p_itemArray, TORTEZA.MailExaminerCommon.GetParams p_objGetParams)
        {
            string l_strEmlPath = string.Empty;
            TORTEZA.DalvoNix.GenericMessageItem p_genericMessageItem = null;

            EdbMessageOffset p_edbMessageOffset = null;
            System.Collections.ArrayList p_outAttachmentOffsetList = null;
            bool retVal = false;
            try
            {
                if (p_edbFolder.GetMessageAsObject(p_itemArray, true,
                                out p_genericMessageItem, out p_edbMessageOffset,
                                out p_outAttachmentOffsetList))
                {
                    if (p_genericMessageItem != null)
                    {
                        if (this.m_appVariables.m_generateEmlFile)
                            l_strEmlPath = this.m_strDestFolderPath + @"\"
                                            + m_ReaderGuid.ToString()
                                            + "_" + p_itemArray[0].ToString()
                                            + ".eml";

                        if (this.m_appVariables.isStopEventRaised)
                            return false;

                        if (p_genericMessageItem != null)
                            this.checkEmbededAttachment(ref p_genericMessageItem);

                        if (p_outAttachmentOffsetList != null)
                        {
                            raiseAttachmentEvent(ref p_genericMessageItem,
                                                p_edbFolder.strMailboxId,
                                                p_edbFolder.strFolderID, p_itemArray[0].ToString(),
                                                p_outAttachmentOffsetList, this.m_AttachFilter);
                        }
                        // This runs after the attachment events, so attachment handlers see
                        // embedded attachments without the stored creation and modification times,
                        // while the mail event sees them set.
                        setDateTimeValueForAttachments(ref p_genericMessageItem);
                        if (this.m_appVariables.isStopEventRaised)
                            return false;
                        this.raiseGenericMsgEvent(p_edbFolder, p_itemArray, l_strEmlPath,
                                                  p_genericMessageItem, p_edbMessageOffset, p_objGetParams);
                        retVal = true;
                    }
                    else
                        retVal = false;
                }
                else
                    retVal = false;
            }
            catch
            {
                retVal = false;
            }
            finally
            {
                l_strEmlPath = null;
                p_genericMessageItem = null;
            }
            return retVal;
        }

        /// <summary>
        /// Data-row overload of processMail.
        /// </summary>
        private bool processMail(EdbFolder p_edbFolder, DataRow p_DataRow, TORTEZA.MailExaminerCommon.GetParams p_objGetParams)
        {
            string l_strEmlPath = string.Empty;
            TORTEZA.DalvoNix.GenericMessageItem p_genericMessageItem = null;

            EdbMessageOffset p_edbMessageOffset = null;
            System.Collections.ArrayList p_outAttachmentOffsetList = null;
            bool retVal = false;
            try
            {
                if (p_edbFolder.GetMessageAsObject(p_DataRow, true,
                                out p_genericMessageItem, out p_edbMessageOffset,
                                out p_outAttachmentOffsetList))
                {
                    if (p_genericMessageItem != null)
                    {
                        if (this.m_appVariables.m_generateEmlFile)
                            l_strEmlPath = this.m_strDestFolderPath + @"\"
                                            + m_ReaderGuid.ToString()
                                            + "_" + p_DataRow.ItemArray[0].ToString()
                                            + ".eml";

                        if (this.m_appVariables.isStopEventRaised)
                            return false;

                        if (p_genericMessageItem != null)
                            this.checkEmbededAttachment(ref p_genericMessageItem);

                        if (p_outAttachmentOffsetList != null)
                        {
                            raiseAttachmentEvent(ref p_genericMessageItem,
                                                p_edbFolder.strMailboxId,
                                                p_edbFolder.strFolderID, p_DataRow.ItemArray[0].ToString(),
                                                p_outAttachmentOffsetList, this.m_AttachFilter);
                        }
                        setDateTimeValueForAttachments(ref p_genericMessageItem);
                        if (this.m_appVariables.isStopEventRaised)
                            return false;
                        this.raiseGenericMsgEvent(p_edbFolder, p_DataRow.ItemArray, l_strEmlPath,
                                                  p_genericMessageItem, p_edbMessageOffset, p_objGetParams);
                        retVal = true;
                    }
                    else
                        retVal = false;
                }
                else
                    retVal = false;
            }
            catch
            {
                retVal = false;
            }
            finally
            {
                l_strEmlPath = null;
                p_genericMessageItem = null;
            }
            return retVal;
        }

        /// <summary>
        /// For each embedded attachment, takes its stored creation and modification times out of
        /// m_dictAttachmentIDMap and applies those that are not DateTime.MinValue. Entries are
        /// removed as they are used, so a second pass finds none. When no entry exists the times
        /// stay as they were: either the out value holds default dates, which are skipped, or
        /// reading it throws and the error is swallowed.
        /// </summary>
        private void setDateTimeValueForAttachments(ref TORTEZA.DalvoNix.GenericMessageItem p_genericMessageItem)
        {
            try
            {
                if (p_genericMessageItem.Attachments != null)
                {
                    for (int iAttachCnt = 0; iAttachCnt < p_genericMessageItem.Attachments.Count; iAttachCnt++)
                    {
                        TORTEZA.DalvoNix.Attachment l_attach = (TORTEZA.DalvoNix.Attachment)p_genericMessageItem.Attachments[iAttachCnt];
                        if (l_attach != null)
                        {
                            if (l_attach.IsEmbeded)
                            {
                                try
                                {
                                    /*
                                     Remove the attachment datetime values to mitigate
                                     the data.tables creating exceptions.
                                    */
                                    AttachmentDateTimeMap l_objDateTimeValueMap;
                                    m_appVariables.m_dictAttachmentIDMap.TryRemove(l_attach.AttachUniqueID, out l_objDateTimeValueMap);
                                    if (l_objDateTimeValueMap.f_dtCreationDateTime != DateTime.MinValue)
                                        l_attach.CreationTime = l_objDateTimeValueMap.f_dtCreationDateTime;
                                    if (l_objDateTimeValueMap.f_dtModificationDateTime != DateTime.MinValue)
                                        l_attach.LastModificationTime = l_objDateTimeValueMap.f_dtModificationDateTime;
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Raises the item event that matches the item's runtime type, then records the item's
        /// offset under its id in m_masterMessageOffsetHash. The type is matched by its exact full
        /// name, upper-cased, so a subclass of one of these types falls to the default case and
        /// raises nothing, though its offset is still recorded.
        /// </summary>
        private void raiseGenericMsgEvent(EdbFolder p_edbFolder, object[] p_itemArray,
                                          string f_emlFilePath,
                                          TORTEZA.DalvoNix.GenericMessageItem f_genericMessageItem,
                                          EdbMessageOffset f_edbMessageOffset, TORTEZA.MailExaminerCommon.GetParams p_objGetParams)
        {
            try
            {
                switch (f_genericMessageItem.GetType().ToString().ToUpper())
                {
                    case "TORTEZA.DALVONIX.MAIL":
                        TORTEZA.DalvoNix.Mail l_oEmailItem = f_genericMessageItem as Mail;
                        if (l_oEmailItem != null)
                            raiseEmailEvent(p_edbFolder.strMailboxId,
                                p_edbFolder.strFolderID, p_itemArray[0].ToString(),
                                            l_oEmailItem, f_emlFilePath, p_edbFolder.FolderPath, 
                                            p_edbFolder.strContainerClass, p_objGetParams);
                        break;
                    case "TORTEZA.DALVONIX.APPOINTMENTITEM":
                        TORTEZA.DalvoNix.AppointmentItem p_CalItem = f_genericMessageItem as AppointmentItem;
                        raiseCalendarEvent(p_edbFolder.strMailboxId,
                            p_edbFolder.strFolderID, p_itemArray[0].ToString(), p_CalItem, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
                        break;
                    case "TORTEZA.DALVONIX.CONTACTITEM":
                    // Contacts and distribution lists share this case; the as-casts, contact
                    // first, decide which event is raised.
                    case "TORTEZA.DALVONIX.DISTLISTITEM":
                        TORTEZA.DalvoNix.ContactItem p_ContactItem = f_genericMessageItem as ContactItem;
                        TORTEZA.DalvoNix.DistListItem p_DistListItem = f_genericMessageItem as DistListItem;
                        if (p_ContactItem != null)
                            raiseContactEvent(p_edbFolder.strMailboxId,
                                p_edbFolder.strFolderID, p_itemArray[0].ToString(), p_ContactItem, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
                        else if (p_DistListItem != null)
                            raiseDistListEvent(p_edbFolder.strMailboxId,
                                p_edbFolder.strFolderID, p_itemArray[0].ToString(), p_DistListItem, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
                        break;
                    case "TORTEZA.DALVONIX.TASKITEM":
                        TORTEZA.DalvoNix.TaskItem p_TaskItem = f_genericMessageItem as TaskItem;
                        raiseTaskEvent(p_edbFolder.strMailboxId,
                            p_edbFolder.strFolderID, p_itemArray[0].ToString(), p_TaskItem, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
                        break;
                    case "TORTEZA.DALVONIX.JOURNALITEM":
                        TORTEZA.DalvoNix.JournalItem p_JournalItem = f_genericMessageItem as JournalItem;
                        raiseJournalEvent(p_edbFolder.strMailboxId,
                            p_edbFolder.strFolderID, p_itemArray[0].ToString(), p_JournalItem, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
                        break;
                    case "TORTEZA.DALVONIX.NOTEITEM":
                        TORTEZA.DalvoNix.NoteItem p_NoteItem = f_genericMessageItem as NoteItem;
                        raiseNoteEvent(p_edbFolder.strMailboxId,
                            p_edbFolder.strFolderID, p_itemArray[0].ToString(), p_NoteItem, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
                        break;
                    default:
                        break;
                }
                // The offset is stored for every type and overwrites an earlier offset for the
                // same id. A null item throws at the switch, before anything is raised or stored,
                // and the error is logged.
                m_masterMessageOffsetHash[p_itemArray[0].ToString()] = f_edbMessageOffset;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
        }
        /// <summary>
        /// Raises eGetAttachment for each attachment of a non-mail item and records attachment
        /// offsets. Each attachment gets a full id carrying its location and p_objType. Embedded
        /// messages get the ".eml" extension, others get a file size from their bytes, and the
        /// filter may clear the bytes before the event. Afterwards each offset in
        /// p_attachOffsetList is stored unless its id is already present. The stop flag ends either
        /// loop.
        /// </summary>
        private void raiseAttachmentEventObj(TORTEZA.DalvoNix.GenericMessageItem p_GenericItem, 
            string p_mailBoxId, string p_folderId, string p_mailId,
            System.Collections.ArrayList p_attachOffsetList, 
            TORTEZA.DalvoNix.IPMClassType p_objType, TORTEZA.MailExaminerCommon.AttachFilterOptions p_oAttachFilter)
        {
            try
            {
                TORTEZA.DalvoNix.Mail p_oOutMail = null;
                if (p_GenericItem.Attachments != null)
                {

                    for (int iCounter = 0; iCounter <
                                         p_GenericItem.Attachments.Count; iCounter++)
                    {
                        if (this.m_appVariables.isStopEventRaised)
                            break;

                        /*Time to hack into the embedded attachment data,
                        * and update the offsets stored in the messagebody...
                        */
                        if (((TORTEZA.DalvoNix.Attachment)p_GenericItem.Attachments[iCounter]).IsEmbeded)
                        {

                            // Embedded messages are cast to Mail here. Any other embedded item
                            // type throws, which ends this method before the remaining attachments
                            // and the offset list, and the error is logged. The embedded offset is
                            // stored under the original attachment id, so this must happen before
                            // the id is replaced below.
                            p_oOutMail = (TORTEZA.DalvoNix.Mail)((TORTEZA.DalvoNix.Attachment)p_GenericItem.Attachments[iCounter]).EmbeddedMessage;
                            if (!m_masterAttachmentOffsetHash.ContainsKey(
                                    ((TORTEZA.DalvoNix.Attachment)p_GenericItem.
                                    Attachments[iCounter]).Attachment_ID.m_strAttachmentID))
                                m_masterAttachmentOffsetHash[((TORTEZA.DalvoNix.Attachment)p_GenericItem.
                                    Attachments[iCounter]).Attachment_ID.m_strAttachmentID] =
                                    m_embededAttachmentOffset[((TORTEZA.DalvoNix.Attachment)p_GenericItem.Attachments[iCounter]).Attachment_ID.m_strAttachmentID];
                        }
                        // The new id keeps the table-level attachment id string and adds the
                        // reader GUID, mailbox, folder, item id and class type. GetAttachment uses
                        // that inner string for its offset lookups.
                        String l_strAttachmentID = ((TORTEZA.DalvoNix.Attachment)p_GenericItem.
                                                    Attachments[iCounter]).Attachment_ID.m_strAttachmentID;
                        ((TORTEZA.DalvoNix.Attachment)p_GenericItem.Attachments[iCounter])
                                              .Attachment_ID = new AttachmentID(
                                              this.m_ReaderGuid.ToString(),
                                              p_mailBoxId, p_folderId, p_mailId, l_strAttachmentID, p_objType);

                        // Embedded messages get the ".eml" extension before the filter runs, so an
                        // ExtToExclude list containing ".eml" clears their bytes.
                        if (((TORTEZA.DalvoNix.Attachment)p_GenericItem.Attachments[iCounter]).IsEmbeded)
                            ((TORTEZA.DalvoNix.Attachment)p_GenericItem.Attachments[iCounter]).Extension = ".eml";
                        else
                        {
                            if (((TORTEZA.DalvoNix.Attachment)p_GenericItem.Attachments[iCounter]).AsArray != null)
                            {
                                ((TORTEZA.DalvoNix.Attachment)p_GenericItem.Attachments[iCounter]).FileSize =
                                              ((TORTEZA.DalvoNix.Attachment)p_GenericItem.Attachments[iCounter]).AsArray.Length;
                            }
                        }
                        // Contact photos keep their bytes. ExcludeAll clears the bytes of every
                        // other attachment. ExcludeSpecific clears them when the lower-cased
                        // ExtToExclude contains the extension, as given, as a substring: with
                        // ".docx,.pdf", an extension of ".doc" matches while ".PDF" does not.
                        if (p_oAttachFilter != null)
                        {
                            //now look into the list of props to be ignored amd clear the AsAray..
                            if (!((TORTEZA.DalvoNix.Attachment)p_GenericItem.Attachments[iCounter]).AttachmentContactPhoto)
                            {
                                if (p_oAttachFilter.ExcludeAll)
                                {
                                    ((TORTEZA.DalvoNix.Attachment)p_GenericItem.Attachments[iCounter]).AsArray = null;
                                }
                                if (p_oAttachFilter.ExcludeSpecific)
                                    if (!string.IsNullOrEmpty(((TORTEZA.DalvoNix.Attachment)p_GenericItem.Attachments[iCounter]).Extension) &&
                                        p_oAttachFilter.ExtToExclude.ToLower().Contains(((TORTEZA.DalvoNix.Attachment)p_GenericItem.Attachments[iCounter]).Extension))
                                    {
                                        ((TORTEZA.DalvoNix.Attachment)p_GenericItem.Attachments[iCounter]).
                                            AsArray = null;
                                    }
                            }
                        }
                        if (this.eGetAttachment != null)
                            this.eGetAttachment((TORTEZA.DalvoNix.Attachment)p_GenericItem.Attachments[iCounter]);
                    }
                }
                // Offsets collected by the folder are stored under their attachment ids; ids
                // already present keep their first offset.
                if (p_attachOffsetList != null)
                {
                    foreach (AttachmentOffset p_attachmentOffset in p_attachOffsetList)
                    {
                        if (this.m_appVariables.isStopEventRaised)
                            break;
                        if (!m_masterAttachmentOffsetHash.ContainsKey(p_attachmentOffset.m_attachmentId))
                            m_masterAttachmentOffsetHash[p_attachmentOffset.m_attachmentId] = p_attachmentOffset;
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString()); 
            }
        }

        /// <summary>
        /// Walks an item's attachments recursively, unwraps each embedded message from its
        /// EmailItemWorker and returns a running size total. Each wrapper's message offset is
        /// recorded in m_embededAttachmentOffset under the attachment id. An embedded mail replaces
        /// its wrapper and is searched in turn; any other embedded item is replaced by
        /// m_embededMsgOtherThanMail. Example: a 100-byte file plus an embedded mail of Size 500
        /// holding a 50-byte file gives 0+100+500+50 = 650.
        /// </summary>
        private int processEmbededAttachment(TORTEZA.DalvoNix.GenericMessageItem p_oGenericItem, int p_attachmentSize)
        {
            try
            {

                if (p_oGenericItem.Attachments != null)
                {
                    for (int i = 0; i < p_oGenericItem.Attachments.Count; i++)
                    {
                        TORTEZA.DalvoNix.Attachment l_objAttachment = (TORTEZA.DalvoNix.Attachment)p_oGenericItem.Attachments[i];
                        if (l_objAttachment != null)
                        {
                            if (l_objAttachment.IsEmbeded)
                            {
                                EmailItemWorker l_embAttAsEmailDbMsg = l_objAttachment.EmbeddedMessage as EmailItemWorker;
                                // An embedded message that is not an EmailItemWorker, such as one
                                // already unwrapped by an earlier pass, is left alone and records
                                // no offset.
                                if (l_embAttAsEmailDbMsg != null)
                                {
                                    m_embededAttachmentOffset[l_objAttachment.Attachment_ID.m_strAttachmentID] =
                                                                    l_embAttAsEmailDbMsg.m_edbMessageOffset;
                                    if (l_embAttAsEmailDbMsg.m_oMail != null)
                                    {
                                        l_objAttachment.EmbeddedMessage = l_embAttAsEmailDbMsg.m_oMail;
                                        TORTEZA.DalvoNix.Mail l_embAttAsMail =
                                                           (TORTEZA.DalvoNix.Mail)l_objAttachment.EmbeddedMessage;
                                        p_attachmentSize += l_embAttAsMail.Size;
                                        p_attachmentSize = this.processEmbededAttachment(l_embAttAsMail, p_attachmentSize);
                                    }
                                    else
                                        l_objAttachment.EmbeddedMessage = l_embAttAsEmailDbMsg.m_embededMsgOtherThanMail;
                                }
                            }
                            else
                            {
                                // Only non-embedded attachments with bytes add to the total; an
                                // attachment whose bytes are null adds nothing.
                                if (l_objAttachment.AsArray != null)
                                    p_attachmentSize += l_objAttachment.AsArray.Length;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return p_attachmentSize;
        }

        /// <summary>
        /// Prepares a message's embedded attachments before its attachment events.
        /// m_embededAttachmentOffset is replaced with an empty table and refilled by
        /// processEmbededAttachment, so the previous message's entries are lost. Callers therefore
        /// run this once per message, right before raising attachments. Returns the total from
        /// processEmbededAttachment.
        /// </summary>
        private int checkEmbededAttachment(ref TORTEZA.DalvoNix.GenericMessageItem p_oGenericMsgItem)
        {
            int l_attachmentSize = 0;
            try
            {

                m_embededAttachmentOffset = new Hashtable();
                l_attachmentSize = this.processEmbededAttachment(p_oGenericMsgItem, 0);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            return l_attachmentSize;
        }

        /// <summary>
        /// Mail counterpart of raiseAttachmentEventObj, with the same id rewriting, extension,
        /// size, filter and offset storage. There are three differences: the new id carries no
        /// class type, contact photos are not exempt from the filter, and the extension match
        /// ignores case. An embedded message that is not a Mail does not throw here, because
        /// nothing casts it.
        /// </summary>
        private void raiseAttachmentEvent(ref TORTEZA.DalvoNix.GenericMessageItem p_genericItem,
                                            string p_mailBoxId, string p_folderId,
                                            string p_mailId, System.Collections.ArrayList p_attachOffsetList, TORTEZA.MailExaminerCommon.AttachFilterOptions p_oAttachFilter)
        {
            try
            {
                if (p_genericItem.Attachments != null)
                {
                    for (int iCounter = 0; iCounter <
                    p_genericItem.Attachments.Count; iCounter++)
                    {
                        if (this.m_appVariables.isStopEventRaised)
                            break;

                        /*Time to hack into the embedded attachment data,
                        * and update the offsets stored in the messagebody...
                        */
                        if (((TORTEZA.DalvoNix.Attachment)p_genericItem.Attachments[iCounter]).IsEmbeded)
                        {
                            // The embedded offset is stored under the original id before that id
                            // is rewritten. An id missing from m_embededAttachmentOffset yields
                            // null from the Hashtable lookup, and that null is what gets stored;
                            // GetAttachment treats a null entry as not found and rebuilds the
                            // table name instead.
                            if (!m_masterAttachmentOffsetHash.ContainsKey(
                                    ((TORTEZA.DalvoNix.Attachment)p_genericItem.
                                    Attachments[iCounter]).Attachment_ID.m_strAttachmentID))
                                m_masterAttachmentOffsetHash[((TORTEZA.DalvoNix.Attachment)p_genericItem.
                                    Attachments[iCounter]).Attachment_ID.m_strAttachmentID] =
                                    m_embededAttachmentOffset[((TORTEZA.DalvoNix.Attachment)p_genericItem.Attachments[iCounter]).Attachment_ID.m_strAttachmentID];
                        }
                        String l_strAttachmentID = ((TORTEZA.DalvoNix.Attachment)p_genericItem.
                                                    Attachments[iCounter]).Attachment_ID.m_strAttachmentID;
                        ((TORTEZA.DalvoNix.Attachment)p_genericItem.Attachments[iCounter])
                                              .Attachment_ID = new AttachmentID
                                              (this.m_ReaderGuid.ToString(),
                                               p_mailBoxId, p_folderId, p_mailId, l_strAttachmentID);

                        if (((TORTEZA.DalvoNix.Attachment)p_genericItem.Attachments[iCounter]).IsEmbeded)
                            ((TORTEZA.DalvoNix.Attachment)p_genericItem.Attachments[iCounter]).Extension = ".eml";
                        else
                        {
                            if (((TORTEZA.DalvoNix.Attachment)p_genericItem.Attachments[iCounter]).AsArray != null)
                            {
                                ((TORTEZA.DalvoNix.Attachment)p_genericItem.Attachments[iCounter]).FileSize =
                                              ((TORTEZA.DalvoNix.Attachment)p_genericItem.Attachments[iCounter]).AsArray.Length;
                            }
                        }

                        if (p_oAttachFilter != null)
                        {
                            //now look into the list of props to be ignored amd clear the AsAray..
                            if (p_oAttachFilter.ExcludeAll)
                            {
                                ((TORTEZA.DalvoNix.Attachment)p_genericItem.Attachments[iCounter]).AsArray = null;
                            }
                            // ExtToExclude and the extension are both lower-cased, so ".PDF"
                            // matches a list containing ".pdf". The test is still a substring
                            // match, so ".doc" matches a list containing ".docx".
                            if (p_oAttachFilter.ExcludeSpecific)
                                if (!string.IsNullOrEmpty(((TORTEZA.DalvoNix.Attachment)p_genericItem.Attachments[iCounter]).Extension) &&
                                    p_oAttachFilter.ExtToExclude.ToLower().Contains(((TORTEZA.DalvoNix.Attachment)p_genericItem.Attachments[iCounter]).Extension.ToLower()))
                                {
                                    ((TORTEZA.DalvoNix.Attachment)p_genericItem.Attachments[iCounter]).
                                        AsArray = null;
                                }
                        }
                        if (this.eGetAttachment != null)
                            this.eGetAttachment((TORTEZA.DalvoNix.Attachment)p_genericItem.Attachments[iCounter]);
                    }
                }
                if (p_attachOffsetList != null)
                {
                    foreach (AttachmentOffset p_attachmentOffset in p_attachOffsetList)
                    {
                        if (this.m_appVariables.isStopEventRaised)
                            break;
                        if (!m_masterAttachmentOffsetHash.ContainsKey(p_attachmentOffset.m_attachmentId))
                            m_masterAttachmentOffsetHash[p_attachmentOffset.m_attachmentId] = p_attachmentOffset;
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
        }

#endregion ReadTables

#region public API Other Members


        /// <summary>
        /// This method is used to abort all the process going on and
        /// stop and clear all the threads that might be running.
        /// </summary>
        /// <returns>
        /// This method return Boolean s output.
        /// TRUE if the process stopped successfully
        /// FALSE if the process could not be stopped successfully.
        /// </returns>
        public bool StopProcess()
        {
            // Only sets the shared stop flag. Work in progress ends when its loops or reads next
            // test the flag, which may be after the current item finishes. The result is true in
            // every case.
            this.raiseStopEvent(true);

            return true;
        }
        /// <summary>
        /// This method is used to reset all the parameters to null and
        /// prepare the setup for a fresh run.
        /// </summary>
        public void Reset()
        {
            // Only clears the stop flag. Scan flags, counters, cached tables and both offset
            // stores keep their values.
            this.raiseStopEvent(false);
        }

        /// <summary>
        /// Writes the stop flag into m_appVariables, so every holder of the same shared state,
        /// clones included, sees it. A null m_appVariables throws, and the error is logged.
        /// </summary>
        internal void raiseStopEvent(bool p_raiseEvent)
        {
            try
            {
                this.m_appVariables.isStopEventRaised = p_raiseEvent;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Wrapper around readJournal that turns any exception into a null result. GetNote,
        /// GetTask, GetContact, GetCalendar and GetDistributionList follow the same pattern around
        /// their read methods.
        /// </summary>
        public TORTEZA.DalvoNix.JournalItem GetJournal(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, TORTEZA.DalvoNix.JournalID p_objJournalID)
        {
            TORTEZA.DalvoNix.JournalItem l_objItem = null;
            try
            {
                l_objItem = readJournal(p_objJournalID, p_objGetParams);
            }
            catch
            {
            }
            finally
            {
            }
            return l_objItem;
        }

        public TORTEZA.DalvoNix.NoteItem GetNote(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, TORTEZA.DalvoNix.NoteID p_objNoteID)
        {
            TORTEZA.DalvoNix.NoteItem l_objItem = null;
            try
            {
                l_objItem = readNote(p_objNoteID, p_objGetParams);
            }
            catch
            {
            }
            finally
            {
            }
            return l_objItem;
        }

        public TORTEZA.DalvoNix.TaskItem GetTask(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, TORTEZA.DalvoNix.TaskID p_objTaskID)
        {
            TORTEZA.DalvoNix.TaskItem l_objItem = null;
            try
            {
                l_objItem = readTask(p_objTaskID, p_objGetParams);
            }
            catch
            {
            }
            finally
            {
            }
            return l_objItem;
        }
        public TORTEZA.DalvoNix.ContactItem GetContact(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, TORTEZA.DalvoNix.ContactID p_objContactID)
        {
            TORTEZA.DalvoNix.ContactItem l_objItem = null;
            try
            {
                l_objItem = readContact(p_objContactID, p_objGetParams);
            }
            catch
            {
            }
            finally
            {
            }
            return l_objItem;
        }

        public TORTEZA.DalvoNix.AppointmentItem GetCalendar(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, TORTEZA.DalvoNix.AppointmentID p_objCalendarID)
        {
            TORTEZA.DalvoNix.AppointmentItem l_objItem = null;
            try
            {
                l_objItem = readCalendar(p_objCalendarID, p_objGetParams);
            }
            catch
            {
            }
            return l_objItem;
        }
        /// <summary>
        /// Reads one mail with the given GetParams. Unlike GetMail(MailID), the object filter, the
        /// attachment filter and the Preview-only extraction rule apply. Exceptions give null.
        /// </summary>
        public TORTEZA.DalvoNix.Mail GetMail(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, TORTEZA.DalvoNix.MailID p_objMailId)
        {
            TORTEZA.DalvoNix.Mail l_oMailItem = null;
            try
            {
                l_oMailItem = readMail(p_objMailId, p_objGetParams);
            }
            catch
            {
                return l_oMailItem;
            }
            return l_oMailItem;
        }
        /// <summary>
        /// Reads each contact, raises eventContactFound and returns the number raised; a contact is
        /// counted only when a handler is attached. A null array throws inside the try and gives 0,
        /// and any exception ends the loop with the count so far. There is no stop test here, but
        /// after a stop each read returns null, so nothing more is raised.
        /// </summary>
        public uint GetContactList(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, TORTEZA.DalvoNix.ContactID[] p_objContactIDs)
        {
            uint counter = 0;
            TORTEZA.DalvoNix.ContactItem l_objItem = null;
            try
            {

                foreach (DalvoNix.ContactID objCalendarId in p_objContactIDs)
                {
                    l_objItem = GetContact(p_objGetParams, objCalendarId);
                    if (l_objItem != null)
                    {
                        if (this.eventContactFound != null)
                        {
                            eventContactFound(l_objItem);
                            counter++;
                        }
                    }
                }
            }
            catch
            {
            }
            return counter;
        }

        /// <summary>
        /// Same as GetContactList for appointments, raising eventCalendarFound.
        /// </summary>
        public uint GetCalendarList(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, TORTEZA.DalvoNix.AppointmentID[] p_objCalendarIDs)
        {
            uint counter = 0;
            TORTEZA.DalvoNix.AppointmentItem l_objItem = null;
            try
            {

                foreach (DalvoNix.AppointmentID objCalendarId in p_objCalendarIDs)
                {
                    l_objItem = GetCalendar(p_objGetParams, objCalendarId);
                    if (l_objItem != null)
                    {
                        if (this.eventCalendarFound != null)
                        {
                            eventCalendarFound(l_objItem);
                            counter++;
                        }
                    }
                }
            }
            catch
            {
            }
            return counter;
        }

        /// <summary>
        /// Same as GetContactList for notes, raising eventNoteFound.
        /// </summary>
        public uint GetNoteList(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, TORTEZA.DalvoNix.NoteID[] p_objNotesIDs)
        {
            uint counter = 0;
            TORTEZA.DalvoNix.NoteItem l_objItem = null;
            try
            {

                foreach (DalvoNix.NoteID l_objID in p_objNotesIDs)
                {
                    l_objItem = GetNote(p_objGetParams, l_objID);
                    if (l_objItem != null)
                    {
                        if (this.eventNoteFound != null)
                        {
                            eventNoteFound(l_objItem);
                            counter++;
                        }
                    }
                }
            }
            catch
            {
            }
            return counter;
        }

        /// <summary>
        /// Same as GetContactList for tasks, raising eventTaskFound.
        /// </summary>
        public uint GetTaskList(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, TORTEZA.DalvoNix.TaskID[] p_objTaskIDs)
        {
            uint counter = 0;
            TORTEZA.DalvoNix.TaskItem l_objItem = null;
            try
            {

                foreach (DalvoNix.TaskID l_objID in p_objTaskIDs)
                {
                    l_objItem = GetTask(p_objGetParams, l_objID);
                    if (l_objItem != null)
                    {
                        if (this.eventTaskFound != null)
                        {
                            eventTaskFound(l_objItem);
                            counter++;
                        }
                    }
                }
            }
            catch
            {
            }
            return counter;
        }

        /// <summary>
        /// Same as GetContactList for journals, raising eventJournalFound.
        /// </summary>
        public uint GetJournalList(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, TORTEZA.DalvoNix.JournalID[] p_objJournalIDs)
        {
            uint counter = 0;
            TORTEZA.DalvoNix.JournalItem l_objItem = null;
            try
            {

                foreach (DalvoNix.JournalID l_objID in p_objJournalIDs)
                {
                    l_objItem = GetJournal(p_objGetParams, l_objID);
                    if (l_objItem != null)
                    {
                        if (this.eventJournalFound != null)
                        {
                            eventJournalFound(l_objItem);
                            counter++;
                        }
                    }
                }
            }
            catch
            {
            }
            return counter;
        }

        public TORTEZA.DalvoNix.DistListItem GetDistributionList(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, TORTEZA.DalvoNix.DistributionListID p_objDistributionListID)
        {
            TORTEZA.DalvoNix.DistListItem l_objItem = null;
            try
            {
                l_objItem = readDistList(p_objDistributionListID, p_objGetParams);
            }
            catch
            {
            }
            finally
            {
            }
            return l_objItem;
        }
        /// <summary>
        /// Same as GetContactList for distribution lists, raising eventDistListFound.
        /// </summary>
        public uint GetDistributionItemsList(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, TORTEZA.DalvoNix.DistributionListID[] p_objMailId)
        {
            uint counter = 0;
            TORTEZA.DalvoNix.DistListItem l_objMail = null;
            try
            {

                foreach (DalvoNix.DistributionListID l_MailId in p_objMailId)
                {
                    l_objMail = GetDistributionList(p_objGetParams, l_MailId);
                    if (l_objMail != null)
                    {
                        if (this.eventDistListFound != null)
                        {
                            eventDistListFound(l_objMail);
                            counter++;
                        }
                    }
                }
            }
            catch
            {
            }
            return counter;
        }
        /// <summary>
        /// Same as GetContactList for mail and eGetMail, except that the stop flag is tested after
        /// each read and ends the loop, so the mail read when it was set is not raised.
        /// </summary>
        public uint GetMailList(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, TORTEZA.DalvoNix.MailID[] p_objMailId)
        {
            uint counter = 0;
            TORTEZA.DalvoNix.Mail l_objMail = null;
            try
            {

                foreach (DalvoNix.MailID l_MailId in p_objMailId)
                {
                    l_objMail = GetMail(p_objGetParams, l_MailId);
                    if (this.m_appVariables.isStopEventRaised)
                        break;
                    if (l_objMail != null)
                    {
                        if (this.eGetMail != null)
                        {
                            this.eGetMail(l_objMail);
                            counter++;
                        }
                    }
                }
            }
            catch
            {
            }
            return counter;
        }
        /// <summary>
        /// Reads one folder with the given GetParams. Errors are handled inside processFolderItems,
        /// which returns 0 for them.
        /// </summary>
        public uint GetFolderItems(TORTEZA.MailExaminerCommon.GetParams p_objGetParams,
                       TORTEZA.DalvoNix.FolderID p_objFolderIds)
        {
            uint counter = 0;

            counter = processFolderItems(p_objFolderIds, p_objGetParams);
            return counter;
        }

        /// <summary>
        /// MemberwiseClone makes a shallow copy. The clone shares m_appVariables, including its
        /// stop flag, as well as both offset stores, the embedded offset table and the event
        /// handler delegates, and it keeps the same reader GUID.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
#endregion public API other members.
    }
}
