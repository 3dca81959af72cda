/*
 * Exposes a parsed Exchange 2007 EDB database to callers as mailboxes, folders, messages and
 * attachments, delivered mostly through events rather than return values. A constructor checks a
 * fixed key and fills one ApplicationVariables object, which the helper, the tables and both
 * offset hashes read. Scan then either hands parsing to the helper's advance scan, or reads the
 * catalogue, mailbox and folder tables itself, and then walks the folder tree, raising eGetMailbox
 * and eGetFolder. Reading an item goes from its id to findFolder, the folder's item table, a typed
 * decoder, embedded-attachment resolution and attachment events, and records offsets in two DBHash
 * maps. Serialize and DeSerialize save and restore the GUID, both maps and the shared variables in
 * a fixed order so a later instance can carry on. A shared stop flag lets StopProcess end the
 * loops early.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using TORTEZA.SysReader2Helper;
using TORTEZA.Reader.Reader2;
using TORTEZA.DalvoNix;
using TORTEZA.Reader;
using TORTEZA.MailExaminerCommon;
using log4net;
using log4net.Repository;
using log4net.Repository.Hierarchy;
using log4net.Config;
using log4net.Appender;
using log4net.Core;
using log4net.Layout;
using log4net.Filter;
using TORTEZA.MessagingHelper;
using TORTEZA.FileSystemItems;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

using EdbEngine;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// This class is used by RecoveryManager to give data to caller/user
    /// </summary>
    [Serializable]
    public class Edb2007 : IEDBEngine, IReader2, IReader, ICloneable
    {
        #region Local Variables
        /// <summary>
        /// Shared state for the whole reader: paths, page geometry, table maps, mailbox and folder
        /// hashes, stream objects, scan options and the stop flag. The same instance is handed to
        /// EdbHelper and to both DBHash objects, so when DeSerialize swaps in a restored instance
        /// it must point the hashes and a new helper at it as well. Clone copies only the
        /// reference, so clones share this state.
        /// </summary>
        private ApplicationVariables m_appVariables = new ApplicationVariables();
        #endregion

        #region Event Declaration
        /// <summary>
        /// Results leave this class through these events. GetAllMailBoxes, the List methods and
        /// GetAttachmentsFromAttachmentIds count an item only when the matching event has a
        /// subscriber, so a caller that wants non-zero counts must subscribe before calling them.
        /// </summary>
        public event MailboxFound eGetMailbox;
        public event FolderFound eGetFolder;
        public event MailFound eGetMail;
        public event AttachmentFound eGetAttachment;
        /// <summary>
        /// Progress in percent. A quick Scan reports 40, 60 and 100. An advance scan reports 100 at
        /// the end, and readFoldersForAdvanceScan reports values between 50 and 100 as folders
        /// finish.
        /// </summary>
        public event UpdatePercentage eGetPercentage;
        /// <summary>
        /// Raised with a ClsFolderCompletion that carries the folder id and the number of items
        /// read. processFolderItems holds it back once the stop flag is set. In an advance scan
        /// raiseFolderEvent replays the stored completion right after the folder event.
        /// </summary>
        public event FolderItemsCompletion eFolderItemsCompletion;

        /// <summary>
        /// Folder total built by getTotalFolderCount and the counting overloads of addSubNodes and
        /// addSubNodesForPublicFolders during an advance scan. It is the divisor for the percentage
        /// in readFoldersForAdvanceScan.
        /// </summary>
        internal int m_totalFoldersInEDB = 0;
        /// <summary>
        /// Folders finished so far in readFoldersForAdvanceScan. With 10 of 40 folders done, 10 *
        /// 50 / 40 is 12 in integer arithmetic, and eGetPercentage receives 62.
        /// </summary>
        internal int m_currentFolderCountInEDB = 0;
        /// <summary>
        /// Maps a message id, the first column of its item row, to its EdbMessageOffset.
        /// raiseGenericMsgEvent writes it for each item it handles, a later item with the same id
        /// overwrites the entry, and Serialize saves the map.
        /// </summary>
        internal DBHash m_masterMessageOffsetHash = null;
        /// <summary>
        /// Maps an attachment id to where the attachment lives. Ordinary attachments store an
        /// AttachmentOffset, and embedded ones store the embedded message's EdbMessageOffset, which
        /// is why GetAttachment switches on the stored object's type. Entries are added only when
        /// the key is absent, so the first offset seen for an id is kept.
        /// </summary>
        internal DBHash m_masterAttachmentOffsetHash = null;
        /// <summary>
        /// Rebuilt by checkEmbededAttachment for each item, mapping an attachment id to its
        /// embedded message's offset. raiseAttachmentEvent and raiseAttachmentEventObj copy from
        /// it, so they must run after checkEmbededAttachment on the same item, or they read entries
        /// from another item.
        /// </summary>
        internal Hashtable m_embededAttachmentOffset = null;

        /// <summary>
        /// Attachment filter for the current scan or folder read. Scan and getFolder take it from
        /// GetParams, and the process methods pass it on. Null leaves attachment content
        /// unfiltered.
        /// </summary>
        private AttachFilterOptions m_AttachFilter = null;
        #endregion

        /// <summary>
        /// Raised for distribution lists by raiseDistListEvent and GetDistributionItemsList.
        /// </summary>
        public event DistributionListFound eventDistListFound;
        /// <summary>
        /// Backing field for VerifyUnicode, true unless a caller sets it.
        /// </summary>
        private bool g_bVerifyUnicode = true;
        public bool VerifyUnicode
        {
            get { return g_bVerifyUnicode; }
            set { g_bVerifyUnicode = value; }
        }
        #region constructors
        /// <summary>
        /// EDB file path as given to a path-based constructor. Scan copies it into
        /// m_appVariables.m_strEdbPath before it reads anything.
        /// </summary>
        public string m_strEdbPath = "";

        /// <summary>
        /// Per-instance identifier. Path-based constructors create a new one and DeSerialize
        /// restores the saved one. Every MailID, FolderID, AttachmentID and mailbox id this class
        /// builds carries its string form.
        /// </summary>
        internal Guid m_GUID;
        internal string m_strFolderPath;
        internal string m_strSrcFile;
        /// <summary>
        /// One logger shared by all instances, created in the static constructor.
        /// </summary>
        internal static ILog m_objLogFile;

        /// <summary>
        /// Wraps m_GUID. The constructors write through it and copy the same value into
        /// m_appVariables.m_ReaderGuid.
        /// </summary>
        public Guid m_ReaderGuid
        {
            get
            {
                return m_GUID;
            }
            set
            {
                m_GUID = value;
            }
        }

        /// <summary>
        /// Destination folder used for EML and ICS output paths. It is kept in step with
        /// m_appVariables.m_strDestFolderPath by each constructor.
        /// </summary>
        public string m_strDestFolderPath
        {
            get { return m_strFolderPath; }
            set { m_strFolderPath = value; }
        }

        /// <summary>
        /// Source file path. It mirrors the EDB path in the path-based constructors and the
        /// restored or overridden path after deserialization.
        /// </summary>
        public string m_strSrcFilePath
        {
            get { return m_strSrcFile; }
            set { m_strSrcFile = value; }
        }

        /// <summary>
        /// Runs once for the type, before first use, and creates the logger named "EDB Engine".
        /// </summary>
        static Edb2007()
        {
            m_objLogFile = LogManager.GetLogger("EDB Engine");
        }

        /// <summary>
        /// This cosntructor will be called by serialise method
        /// </summary>
        /// <param name="p_strkey"></param>
        public Edb2007(string p_strkey)
        {
            // Every constructor throws unless the key is non-empty and equal to the fixed string,
            // so an instance with a wrong key is never built.
            if (String.IsNullOrEmpty(p_strkey)) throw new ArgumentNullException(p_strkey);
            if (!"{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}".Equals(p_strkey)) throw new Exception();
            // Loads log4net settings from the application configuration file; the other
            // constructors do the same.
            log4net.Config.XmlConfigurator.Configure();
            // This constructor sets only the format version and paths from configuration. Page
            // geometry and file paths stay at the ApplicationVariables defaults until something
            // else fills them.
            m_appVariables.m_formatVersion = (int)FormatVersion.EXCHANGE2007;

            // DBPath comes from the appSettings entry only when that entry exists; otherwise the
            // default held by ApplicationVariables stays.
            if (System.Configuration.ConfigurationManager.AppSettings["DBPath"] != null)
                m_appVariables.DBPath = System.Configuration.ConfigurationManager.AppSettings["DBPath"].ToString();

            // The helper and both offset hashes are handed this same ApplicationVariables
            // instance. The name passed to DBHash tells the message map from the attachment map.
            m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
            m_masterMessageOffsetHash = new DBHash(m_appVariables, "EDBMESSAGEOFFSET");
            m_masterAttachmentOffsetHash = new DBHash(m_appVariables, "ATTACHMENTOFFSET");
        }

        /// <summary>
        /// App Contructor to be called from UI Application
        /// </summary>
        /// <param name="p_strEdbPath"></param>
        /// <param name="p_strDestFolderPath"></param>
        /// <param name="p_strkey"></param>
        public Edb2007(string p_strEdbPath, string p_strDestFolderPath, int p_edbPageSize, string p_strkey)
        {
            // The format version is set before the key check, so a rejected key still leaves it
            // set on the discarded object.
            m_appVariables.m_formatVersion = (int)FormatVersion.EXCHANGE2007;
            if (String.IsNullOrEmpty(p_strkey)) throw new ArgumentNullException(p_strkey);
            if (!"{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}".Equals(p_strkey)) throw new Exception();
            // Each path-based instance gets a fresh GUID, also copied into the shared variables so
            // both hold the same value.
            m_ReaderGuid = System.Guid.NewGuid();
            m_appVariables.m_ReaderGuid = m_ReaderGuid;

            // The destination is stored both in the shared variables and in the local property
            // that the output paths are built from.
            m_appVariables.m_strDestFolderPath = p_strDestFolderPath;

            m_strDestFolderPath = p_strDestFolderPath;
            m_strEdbPath = p_strEdbPath;

            m_strSrcFilePath = p_strEdbPath;
            m_appVariables.m_strEdbPath = p_strEdbPath;
            // The companion STM path is the EDB path with its extension swapped: D:\data\priv1.edb
            // gives D:\data\priv1.stm, and PRIV1.EDB gives PRIV1.STM. Only all-lower or all-upper
            // ".edb" is replaced, and every occurrence in the file name is replaced. A mixed-case
            // name such as priv1.Edb is left as it is, so the STM path then equals the EDB path.
            string sFolderPath = System.IO.Path.GetDirectoryName(p_strEdbPath);
            string sFileName = System.IO.Path.GetFileName(p_strEdbPath);

            if (sFileName.Contains(".edb"))
            {
                sFileName = sFileName.Replace(".edb", ".stm");
            }
            else if (sFileName.Contains(".EDB"))
            {
                sFileName = sFileName.Replace(".EDB", ".STM");
            }

            // Directory and file name are rejoined with a single backslash.
            m_appVariables.strStmPath = sFolderPath + "\\" + sFileName;

            // Page body size is the page size minus the header size of 40. A page size of 8192
            // leaves a body of 8152, and a page size of 32768 leaves 32728.
            m_appVariables.m_intPageSize = p_edbPageSize;
            m_appVariables.m_intHeaderSize = 40;
            m_appVariables.m_intPgBodySize = m_appVariables.m_intPageSize - m_appVariables.m_intHeaderSize;
            // Configuration is loaded after the paths are set, and DBPath is read from appSettings
            // only when the key is present.
            log4net.Config.XmlConfigurator.Configure();
            if (System.Configuration.ConfigurationManager.AppSettings["DBPath"] != null)
                m_appVariables.DBPath = System.Configuration.ConfigurationManager.AppSettings["DBPath"].ToString();

            // The helper and both hashes are built last, once the paths and geometry they may read
            // are in place.
            m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
            m_masterMessageOffsetHash = new DBHash(m_appVariables, "EDBMESSAGEOFFSET");
            m_masterAttachmentOffsetHash = new DBHash(m_appVariables, "ATTACHMENTOFFSET");
        }

        /// <summary>
        /// constructor in case NTFS Impersonation
        /// </summary>
        /// <param name="p_objCreateParam"></param>
        public Edb2007(CreateParam p_objCreateParam, int p_edbPageSize, string p_strkey)
        {
            // Same key rule as the other constructors, checked before the CreateParam is touched.
            if (String.IsNullOrEmpty(p_strkey)) throw new ArgumentNullException(p_strkey);
            if (!"{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}".Equals(p_strkey)) throw new Exception();
            // File-system details are copied only when the CreateParam carries a file object.
            // AssignFileSysParams casts that object to EDBFile, so an object of another type
            // throws out of this constructor.
            if (p_objCreateParam.m_objFileObject != null)
            {
                AssignFileSysParams(p_objCreateParam);
            }
            // From here on this constructor repeats the path-based one, taking the source and
            // destination from the CreateParam.
            m_appVariables.m_formatVersion = (int)FormatVersion.EXCHANGE2007;
            m_ReaderGuid = System.Guid.NewGuid();
            m_appVariables.m_ReaderGuid = m_ReaderGuid;
            m_appVariables.m_strDestFolderPath = p_objCreateParam.m_strDestinationPath;
            m_strDestFolderPath = p_objCreateParam.m_strDestinationPath;
            m_strEdbPath = p_objCreateParam.m_strSourcePath;
            m_strSrcFilePath = p_objCreateParam.m_strSourcePath;
            m_appVariables.m_strEdbPath = p_objCreateParam.m_strSourcePath;
            string sFolderPath = System.IO.Path.GetDirectoryName(p_objCreateParam.m_strSourcePath);
            string sFileName = System.IO.Path.GetFileName(p_objCreateParam.m_strSourcePath);
            // Same extension swap as the path-based constructor: lower-case ".edb" becomes ".stm"
            // and upper-case ".EDB" becomes ".STM".
            if (sFileName.Contains(".edb"))
            {
                sFileName = sFileName.Replace(".edb", ".stm");
            }
            else if (sFileName.Contains(".EDB"))
            {
                sFileName = sFileName.Replace(".EDB", ".STM");
            }
            m_appVariables.strStmPath = sFolderPath + "\\" + sFileName;
            // Same page geometry as the other constructors: body size is page size minus 40.
            m_appVariables.m_intPageSize = p_edbPageSize;
            m_appVariables.m_intHeaderSize = 40;
            m_appVariables.m_intPgBodySize = m_appVariables.m_intPageSize - m_appVariables.m_intHeaderSize;
            log4net.Config.XmlConfigurator.Configure();
            if (System.Configuration.ConfigurationManager.AppSettings["DBPath"] != null)
                m_appVariables.DBPath = System.Configuration.ConfigurationManager.AppSettings["DBPath"].ToString();

            m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
            m_masterMessageOffsetHash = new DBHash(m_appVariables, "EDBMESSAGEOFFSET");
            m_masterAttachmentOffsetHash = new DBHash(m_appVariables, "ATTACHMENTOFFSET");
        }

        /// <summary>
        /// this method will assign the object of FIle system got from ObjectId
        /// </summary>
        /// <param name="p_objFileObject"></param>
        private void AssignFileSysParams(CreateParam p_objCreateParam)
        {
            // Copies the actual size and the offset and size arrays from the EDBFile into the
            // shared variables, so that later reads can go through the file-system object rather
            // than a plain path.
            EDBFile p_objEdb = null;
            p_objEdb = (EDBFile)p_objCreateParam.m_objFileObject;
            m_appVariables.m_lngFileSize = p_objEdb.ActualSize;
            m_appVariables.m_lngOffsets = p_objEdb.Offsets;
            m_appVariables.m_lngSizes = p_objEdb.Sizes;
        }
        /// <summary>
        /// Constructor to be used to Deserialize the file.
        /// </summary>
        /// <param name="p_objDeSerialiseParams"></param>
        public Edb2007(TORTEZA.MailExaminerCommon.DeSerialiseParams p_objDeSerialiseParams, int p_edbPageSize, string p_strkey)
        {
            // The key is checked before any saved state is read.
            if (String.IsNullOrEmpty(p_strkey)) throw new ArgumentNullException(p_strkey);
            if (!"{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}".Equals(p_strkey)) throw new Exception();
            m_appVariables.m_formatVersion = (int)FormatVersion.EXCHANGE2007;
            // These values are written into the current ApplicationVariables. A successful
            // DeSerialize below replaces that object with the saved one, whose own geometry then
            // applies.
            m_appVariables.m_intPageSize = p_edbPageSize;
            m_appVariables.m_intHeaderSize = 40;
            m_appVariables.m_intPgBodySize = m_appVariables.m_intPageSize - m_appVariables.m_intHeaderSize;

            log4net.Config.XmlConfigurator.Configure();
            // Construction carries on whether or not DeSerialize succeeds. If it fails before the
            // saved variables are assigned, the previous ApplicationVariables is put back.
            DeSerialize(p_objDeSerialiseParams.m_strDeserialiseFilePath);

            // A destination that exists on disk is used. Otherwise output goes to the user's
            // application data folder followed by \CDTPL.
            if (!String.IsNullOrEmpty(p_objDeSerialiseParams.m_strDestinationPath) &&
                Directory.Exists(p_objDeSerialiseParams.m_strDestinationPath))
                m_appVariables.m_strDestFolderPath = p_objDeSerialiseParams.m_strDestinationPath;
            else
                m_appVariables.m_strDestFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\CDTPL";

            m_strDestFolderPath = m_appVariables.m_strDestFolderPath;

            // A non-empty source path overrides the EDB path restored from the saved state, so a
            // moved database can still be opened.
            if (!String.IsNullOrEmpty(p_objDeSerialiseParams.m_strSourcePath))
                m_appVariables.m_strEdbPath = p_objDeSerialiseParams.m_strSourcePath;

            m_strSrcFilePath = m_appVariables.m_strEdbPath;

            if (System.Configuration.ConfigurationManager.AppSettings["DBPath"] != null)
                m_appVariables.DBPath = System.Configuration.ConfigurationManager.AppSettings["DBPath"].ToString();

            // The helper and both offset hashes are built over the ApplicationVariables that is
            // now in place, whether it is the restored one or the original.
            m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
            m_masterMessageOffsetHash = new DBHash(m_appVariables, "EDBMESSAGEOFFSET");
            m_masterAttachmentOffsetHash = new DBHash(m_appVariables, "ATTACHMENTOFFSET");

        }

        #endregion

        #region IEDBEngine Methods

        /// <summary>
		/// This method is used to Serialse the Var required for exchange 
		/// </summary>
        /// <param name="f_filePath">Full PAth of serialised File</param>
        /// <returns></returns>
        public bool Serialize(string f_filePath)
        {
            // Writes five objects to one stream with BinaryFormatter. The stream is closed in
            // finally on every path.
            Stream objStream = null;
            try
            {
                BinaryFormatter objBinFormat = new BinaryFormatter();
                // A null or empty path returns false before any file is created.
                if (string.IsNullOrEmpty(f_filePath)) return false;
                // FileMode.Create empties an existing file, so a failure after this point can
                // leave a partly written file.
                objStream = File.Open(f_filePath, FileMode.Create);
                // Order of writing: the "2007" tag, the reader GUID, the message offset hash, the
                // attachment offset hash, then ApplicationVariables. DeSerialize reads them back
                // in exactly this order, so any change must be made in both methods.
                objBinFormat.Serialize(objStream, "2007");
                objBinFormat.Serialize(objStream, m_ReaderGuid);
                objBinFormat.Serialize(objStream, m_masterMessageOffsetHash);
                objBinFormat.Serialize(objStream, m_masterAttachmentOffsetHash);

                //Set some og the private variable that are created during the runtime to null 
                //BecasuE they are not serialisable or no use of them further adfter scan parsing
                //So no need to serialise
                m_appVariables.m_objStream = null;
                // Stream objects are cleared before ApplicationVariables is written, so they are
                // not part of the saved state.
                m_appVariables.m_objE01Stream = null;
                m_appVariables.m_objVMDKStream = null;
                // The helper and database manager are cleared too. They are rebuilt below once the
                // variables have been written.
                m_appVariables.m_objHelper = null;
                m_appVariables.dbManager = null;
                // A failure while writing the variables is only logged. The method still rebuilds
                // the runtime objects and returns true.
                try
                {
                    //Now Serialse the Core variables of ApplicationVariables
                    objBinFormat.Serialize(objStream, m_appVariables);
                }
                catch (Exception e)
                {
                    EdbEngine.ObjectHolder.m_objLogFile.Error(e.Message);
                    EdbEngine.ObjectHolder.m_objLogFile.Error(e.StackTrace.ToString());
                }
                //Reinitialise some variables
                m_appVariables.m_objStream = new StreamObject();
                // A fresh StreamObject, helper and SQLite-backed DatabaseManager replace what was
                // cleared above, so this instance can still be used after saving.
                m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
                m_appVariables.dbManager = new DatabaseManager(m_appVariables.DBPath, PrinoVex.Archiving.Engine.DataAccessLayer.StoreType.SQLLite);

                return true;
            }
            catch (Exception e)
            {
                // Any other failure, such as the file not opening, is logged and returns false.
                // The finally still closes the stream.
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.StackTrace.ToString());
                return false;
            }
            finally
            {
                if (objStream != null) objStream.Close();
            }
        }

		/// <summary>
		/// This method is used to Deserialse the Var required for exchange 
		/// </summary>
        /// <param name="f_filePath"></param>
        /// <returns></returns>
        public bool DeSerialize(string f_filePath)
        {
            // Reads the five objects Serialize wrote, in the same order. SavedStateBinder maps the
            // stored type names to the types they are read into.
            Stream objStream = null;
            bool bSuccess = false;
            // The current variables are kept so they can be restored if reading fails before the
            // new ones are assigned.
            ApplicationVariables objPrevAppVariables = m_appVariables;
            try
            {
                BinaryFormatter objBinFormat = new BinaryFormatter();
                objBinFormat.Binder = new SavedStateBinder();
                // A null path, or a file that does not exist, returns false and leaves the current
                // state untouched.
                if (string.IsNullOrEmpty(f_filePath)) return false;
                if (!File.Exists(f_filePath)) return false;
                // These fields are cleared before reading. A failure part-way leaves them null,
                // and only m_appVariables is put back in the catch.
                m_appVariables = null;
                m_masterMessageOffsetHash = null;
                m_masterAttachmentOffsetHash = null;

                objStream = File.Open(f_filePath, FileMode.Open);
                // The version tag is read only to move past it in the stream; its value is not
                // compared with anything.
                string str = (string)objBinFormat.Deserialize(objStream);
                m_ReaderGuid = (Guid)objBinFormat.Deserialize(objStream);
                //Assign the Hasheses
                m_masterMessageOffsetHash = (DBHash)objBinFormat.Deserialize(objStream);
                m_masterAttachmentOffsetHash = (DBHash)objBinFormat.Deserialize(objStream);


                //Assign ApplicationVariable Object
                m_appVariables = (ApplicationVariables)objBinFormat.Deserialize(objStream);

                // Both restored hashes are pointed at the restored variables, so the hashes and
                // this reader share one ApplicationVariables instance.
                m_masterMessageOffsetHash.m_appVariables = m_appVariables;
                m_masterAttachmentOffsetHash.m_appVariables = m_appVariables;

                // The runtime objects that Serialize cleared are recreated. The stop flag is reset
                // so that a stop saved with the state does not end the resumed work at once.
                m_appVariables.m_objStream = new StreamObject();
                //Raise the flag isStopEventRaised to false
                raiseStopEvent(false);

                m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
                // The result is true only for a saved advance-scan state whose SQLite database
                // file still exists. Any other state returns false even though it has been loaded.
                if (m_appVariables.m_bIsAdvanceScan)
                {
                    EdbEngine.ObjectHolder.m_objLogFile.Error("Advance Scan ");
                    if (!File.Exists(m_appVariables.DBPath))
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error("Database for advance scan is not available. ");
                        bSuccess = false;
                    }
                    else
                    {

                        m_appVariables.dbManager = new DatabaseManager(m_appVariables.DBPath, PrinoVex.Archiving.Engine.DataAccessLayer.StoreType.SQLLite);
                        bSuccess = true;
                    }
                }
                return bSuccess;
            }
            catch (Exception e)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.StackTrace.ToString());
                // The previous variables come back only if the failure happened before the
                // restored ones were assigned.
                if (m_appVariables == null) m_appVariables = objPrevAppVariables;
                return false;
            }
            finally
            {
                if (objStream != null) objStream.Close();
            }
        }

        /// <summary>
        /// This method is used to Get the list of mailbox database.If the DB is Exchange Standard, 
        /// then this method won't return any values. As we will using PublicFolder method of
        /// recovery.
        /// </summary>
        /// <returns></returns>
        public uint GetAllMailBoxes()
        {
            // Counts mailboxes actually raised, so the result is 0 when no one subscribes to
            // eGetMailbox.
            uint m_MaibattachmentCount = 0;
            try
            {
                #region Public Folder
                //if server version is exchange standard
                if (m_appVariables.isPublicFolderScan)
                {
                    // A public-folder database keeps its single store at key 0 of
                    // hshEDBPublicFolder, set there by Scan. It is reported as one mailbox with
                    // m_isPublicStore set.
                    EDBPublicFolder objPublicFolder = (EDBPublicFolder)m_appVariables.hshEDBPublicFolder[0];
                    if (objPublicFolder != null)
                    {
                        if (eGetMailbox != null)
                        {
                            Mailbox objMailbox = new Mailbox(new MailboxID(m_ReaderGuid.ToString(), objPublicFolder.strPublicFolderId), objPublicFolder.Name);
                            objMailbox.m_isPublicStore = true;
                            eGetMailbox(objMailbox);
                            m_MaibattachmentCount++;
                        }
                    }
                }
                #endregion
                #region Private Folder
                else
                {
                    // Private stores report every entry of hshMailbox under its strMailBoxName.
                    // Unlike readPrivateStoreMailbox, no name filtering is applied here.
                    foreach (string key in m_appVariables.hshMailbox.Keys)
                    {

                        EdbMailbox objMailbox = (EdbMailbox)m_appVariables.hshMailbox[key];
                        if (eGetMailbox != null)
                        {
                            Mailbox objMailboxtemp = new Mailbox(new MailboxID(m_ReaderGuid.ToString(), objMailbox.strMailBoxId), objMailbox.strMailBoxName);
                            eGetMailbox(objMailboxtemp);
                            m_MaibattachmentCount++;
                        }
                    }
                }
                #endregion
            }
            catch (Exception objException)
            {
                // A failure part-way is logged, and the count of mailboxes already raised is
                // returned.
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.StackTrace.ToString());
            }
            return m_MaibattachmentCount;
        }

        /// <summary>
        /// This method is used to Get the list of folders of passed mailbo
        /// </summary>
        /// <param name="p_objMailBoxId"></param>
        /// <returns></returns>
        public uint GetAllFolders(MailboxID p_objMailBoxId)
        {
            uint m_folderCount = 0;
            try
            {
                // Walks only the given mailbox's folder tree and raises eGetFolder for each folder
                // found. Passing true for the deserialize flag makes readMailboxFolders skip the
                // mailbox event and read just this mailbox key.
                readMailboxFolders(m_appVariables.isPublicFolderScan, false, true, p_objMailBoxId.m_strMailboxID);
            }
            catch (Exception objException)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.StackTrace.ToString());
            }
            return m_folderCount;
        }

        /// <summary>
        /// This method is used to Get the attachment object for passed attachment Id.
        /// </summary>
        /// <param name="p_attachmentID"></param>
        /// <returns></returns>
        public Attachment GetAttachment(AttachmentID p_attachmentID)
        {
            Attachment objAttach = null;

            try
            {
                if (p_attachmentID != null)
                {
                    // The requested id is looked up in the attachment offset hash. The runtime
                    // type name of the stored object decides how the attachment is read back.
                    object oOffSet = m_masterAttachmentOffsetHash[p_attachmentID.m_strAttachmentID];
                    if (oOffSet != null)
                    {
                        // Type names are compared in upper case, so AttachmentOffset matches
                        // "ATTACHMENTOFFSET" and EdbMessageOffset matches "EDBMESSAGEOFFSET". Any
                        // other type reads nothing and returns null.
                        switch (oOffSet.GetType().Name.ToUpper())
                        {
                            // An ordinary attachment is read from its own table by its stored id.
                            // If the stop flag is set, null is returned before reading.
                            case "ATTACHMENTOFFSET":
                                AttachmentOffset edbAttachOffset = oOffSet as AttachmentOffset;
                                if (edbAttachOffset != null)
                                {
                                    if (m_appVariables.isStopEventRaised) return objAttach;
                                    // A false result from EdbAttachment.GetAttachment discards any
                                    // partly filled attachment.
                                    if (!EdbAttachment.GetAttachment(edbAttachOffset.m_attachmentId, false, edbAttachOffset.m_TableName, out objAttach, this.m_appVariables)) objAttach = null;
                                }
                                break;
                            // For an embedded message the offset names the table it came from. The
                            // table "Msg" is read as "1-23", any other name is used as it stands,
                            // and the caller's attachment id is passed in.
                            case "EDBMESSAGEOFFSET":
                                EdbMessageOffset edbMsgOffset = oOffSet as EdbMessageOffset;
                                if (edbMsgOffset != null)
                                {
                                    if (edbMsgOffset.m_TableName == "Msg")
                                        EdbAttachment.GetAttachment(p_attachmentID.m_strAttachmentID, false, "1-23", out objAttach, m_appVariables);
                                    else
                                        EdbAttachment.GetAttachment(p_attachmentID.m_strAttachmentID, false, edbMsgOffset.m_TableName, out objAttach, m_appVariables);
                                }
                                break;
                        }
                    }
                    else
                    {
                        //This else part is a code to extract attchment if the Hash is disposed This is used when 
                        //we are in large file mode.
                        EdbAttachment.GetAttachment(p_attachmentID.m_strAttachmentID, false, "1-23", out objAttach, m_appVariables);
                    }

                    // A found attachment is stamped with the requested id. An embedded one has its
                    // EmailItemWorker wrapper replaced by the mail it holds, and then its own
                    // embedded attachments are resolved.
                    if (objAttach != null)
                    {
                        objAttach.Attachment_ID = p_attachmentID;
                        if (objAttach.IsEmbeded)
                        {
                            objAttach.EmbeddedMessage = ((EmailItemWorker)objAttach.EmbeddedMessage).m_oMail;
                            GenericMessageItem p_genMailItem = objAttach.EmbeddedMessage as GenericMessageItem;

                            checkEmbededAttachment(ref p_genMailItem);
                        }
                    }
                }
            }
            catch (System.Exception exp)
            {
                // Any failure, including a wrapper of an unexpected type, is logged, and whatever
                // attachment object was reached is returned.
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            return objAttach;
        }

        /// <summary>
		/// This method is used to Get the list of attachment object for list of attachment Ids.
		/// </summary>
        /// <returns></returns>
        public uint GetAttachmentsFromAttachmentIds(AttachmentID[] p_objAttachmentIds)
        {
            uint m_MaibattachmentCount = 0;
            try
            {
                // With no eGetAttachment subscriber nothing is read and 0 is returned.
                if (eGetAttachment != null)
                {
                    // A null or empty id array gives 0.
                    if (p_objAttachmentIds != null && p_objAttachmentIds.Length > 0)
                    {
                        foreach (AttachmentID objAtatchmentID in p_objAttachmentIds)
                        {
                            // The stop flag ends the loop between attachments; attachments already
                            // raised stay counted.
                            if (m_appVariables.isStopEventRaised) { break; }
                            if (objAtatchmentID != null)
                            {
                                try
                                {
                                    Attachment objAttachment = null;
                                    // Each non-null id is raised and counted even when
                                    // GetAttachment returns null. An exception for one id is
                                    // logged and the loop goes on to the next.
                                    objAttachment = GetAttachment(objAtatchmentID);
                                    eGetAttachment(objAttachment);
                                    objAttachment = null;
                                    m_MaibattachmentCount++;
                                }
                                catch (Exception exp)
                                {
                                    EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                                    EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception objException)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.StackTrace.ToString());
                return 0;
            }
            finally
            {
            }
            return m_MaibattachmentCount;
        }
        
        /// <summary>
        /// This method is used to Get the list of Journal.
        /// </summary>
        /// <param name="p_objJournalId"></param>
        /// <returns></returns>
        private JournalItem readJournal(JournalID p_objJournalId, GetParams p_oGetParams)
        {
            // The typed readers share one pattern. They resolve the folder with findFolder, build
            // its item table on first use, select the row whose Id matches, and let the folder
            // decode it. Then they resolve embedded attachments, raise attachment events, and
            // stamp the id, folder path and folder type on the result.
            JournalItem p_JournalItem = null;
            string sJournalID = string.Empty;
            string sFolderID = string.Empty;
            string sMailboxID = string.Empty;
            EdbMessageOffset p_edbMsgOffset = null;
            EdbFolder edbFolderContainingMessage = null;
            AttachFilterOptions p_oAttachFilter = null;
            GenericMessageItem p_genericMessageItem = null;
            ArrayList p_attachOffsets = null;
            try
            {

                // The attachment filter comes from GetParams when given. Null GetParams leaves
                // attachment content unfiltered.
                if (p_oGetParams != null)
                    p_oAttachFilter = p_oGetParams.AttachFilter;
                if (p_objJournalId != null)
                {
                    sJournalID = p_objJournalId.strJournalID;
                    sFolderID = p_objJournalId.m_objFolderID.m_strFolderID;
                    // Reading these nested ids throws if the JournalID has no folder or mailbox
                    // id. The catch then logs it and null is returned.
                    sMailboxID = p_objJournalId.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    // A stop request returns null before any lookup.
                    if (m_appVariables.isStopEventRaised) return p_JournalItem;
                    // All three ids must be non-empty; otherwise nothing is looked up and null is
                    // returned.
                    if (!String.IsNullOrEmpty(sJournalID) && !String.IsNullOrEmpty(sFolderID) && !String.IsNullOrEmpty(sMailboxID))
                    {
                        edbFolderContainingMessage = findFolder(sMailboxID, sFolderID);

                        if (edbFolderContainingMessage != null)
                        {
                            // getViewTable builds the folder's item table on first use, and later
                            // reads of the same folder reuse the cached table.
                            if (edbFolderContainingMessage.m_dtabItems == null)
                                edbFolderContainingMessage.getViewTable();

                            if (edbFolderContainingMessage.m_dtabItems != null && edbFolderContainingMessage.m_dtabItems.Rows.Count > 0)
                            {
                                // Single quotes are doubled for the DataTable.Select filter, so an
                                // id O'1 becomes 'O''1'. Only the first matching row is decoded.
                                DataRow[] resultRows = edbFolderContainingMessage.m_dtabItems.Select("Id = '" + sJournalID.Replace("'", "''") + "'");
                                if (resultRows != null && resultRows.Length > 0)
                                    edbFolderContainingMessage.GetJournal(resultRows[0], out p_genericMessageItem, out p_edbMsgOffset, out p_attachOffsets);
                            }
                        }
                        // Nothing decoded means no item, so null is returned before any attachment
                        // work.
                        if (p_genericMessageItem == null) return null;
                        // Embedded attachments are resolved before the attachment events, because
                        // those events read the embedded offsets this call collects.
                        checkEmbededAttachment(ref p_genericMessageItem);
                        // Attachment events are raised only when the decoder produced an offset
                        // list.
                        if (edbFolderContainingMessage != null && p_attachOffsets != null)
                        {
                            raiseAttachmentEventObj(p_genericMessageItem, p_objJournalId.m_objFolderID.m_objMailboxId.m_strMailboxID, edbFolderContainingMessage.strFolderID, sJournalID, p_attachOffsets, IPMClassType.Journal, p_oAttachFilter);
                        }
                        // The decoded item is cast to JournalItem and given the requested id and
                        // the folder path.
                        p_JournalItem = p_genericMessageItem as JournalItem;
                        p_JournalItem.Journal_ID = p_objJournalId;
                        if (edbFolderContainingMessage != null)
                            p_JournalItem.FolderPath = edbFolderContainingMessage.FolderPath;

                        // The folder type on the journal's FolderID follows the container class of
                        // the folder it came from.
                        SetFolderTypeInFolderID(ref p_JournalItem.Journal_ID.m_objFolderID, edbFolderContainingMessage.strContainerClass);
                    }
                }
            }
            catch (System.Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            finally
            {
                sJournalID = null;
                p_edbMsgOffset = null;
                edbFolderContainingMessage = null;
                p_oAttachFilter = null;
            }
            return p_JournalItem;
        }

        /// <summary>
        /// This method is used to Get the list of Notee.
        /// </summary>
        /// <param name="p_objNoteId"></param>
        /// <returns></returns>
        private NoteItem readNote(NoteID p_objNoteId, GetParams p_oGetParams)
        {
            // Reads one note by id, following the same steps as readJournal, with GetNote as the
            // decoder and IPMClassType.Note on the attachment ids.
            NoteItem p_NoteItem = null;
            string sNoteID = string.Empty;
            string sFolderID = string.Empty;
            string sMailboxID = string.Empty;
            EdbMessageOffset p_edbMsgOffset = null;
            GenericMessageItem p_genericMessageItem = null;
            ArrayList p_attachOffsets = null;
            EdbFolder edbFolderContainingMessage = null;
            AttachFilterOptions p_oAttachFilter = null;
            try
            {

                if (p_oGetParams != null)
                    p_oAttachFilter = p_oGetParams.AttachFilter;
                if (p_objNoteId != null)
                {
                    sNoteID = p_objNoteId.strNoteID;
                    sFolderID = p_objNoteId.m_objFolderID.m_strFolderID;
                    sMailboxID = p_objNoteId.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    // A stop request returns null before the folder is looked up.
                    if (m_appVariables.isStopEventRaised) return p_NoteItem;
                    if (!String.IsNullOrEmpty(sNoteID) && !String.IsNullOrEmpty(sFolderID) && !String.IsNullOrEmpty(sMailboxID))
                    {
                        edbFolderContainingMessage = findFolder(sMailboxID, sFolderID);

                        if (edbFolderContainingMessage != null)
                        {
                            if (edbFolderContainingMessage.m_dtabItems == null)
                                edbFolderContainingMessage.getViewTable();

                            if (edbFolderContainingMessage.m_dtabItems != null && edbFolderContainingMessage.m_dtabItems.Rows.Count > 0)
                            {
                                // Quotes in the note id are doubled for Select, as in readJournal,
                                // and only the first matching row is used.
                                DataRow[] resultRows = edbFolderContainingMessage.m_dtabItems.Select("Id = '" + sNoteID.Replace("'", "''") + "'");
                                if (resultRows != null && resultRows.Length > 0)
                                    edbFolderContainingMessage.GetNote(resultRows[0], out p_genericMessageItem, out p_edbMsgOffset, out p_attachOffsets);
                            }
                        }
                        // Embedded attachments are resolved before attachment events so the
                        // offsets the events copy belong to this note.
                        checkEmbededAttachment(ref p_genericMessageItem);
                        if (edbFolderContainingMessage != null && p_attachOffsets != null)
                        {
                            raiseAttachmentEventObj(p_genericMessageItem, p_objNoteId.m_objFolderID.m_objMailboxId.m_strMailboxID, edbFolderContainingMessage.strFolderID, sNoteID, p_attachOffsets, IPMClassType.Note, p_oAttachFilter);
                        }
                        p_NoteItem = p_genericMessageItem as NoteItem;
                        p_NoteItem.Note_ID = p_objNoteId;
                        if (edbFolderContainingMessage != null)
                            p_NoteItem.FolderPath = edbFolderContainingMessage.FolderPath;
                        // The folder type is taken from the container class of the folder holding
                        // the note.
                        SetFolderTypeInFolderID(ref p_NoteItem.Note_ID.m_objFolderID, edbFolderContainingMessage.strContainerClass);
                    }
                }
            }
            catch (System.Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            finally
            {
                sNoteID = null;
                p_edbMsgOffset = null;
                edbFolderContainingMessage = null;
                p_oAttachFilter = null;
            }
            return p_NoteItem;
        }

        /// <summary>
        /// This method is used to Get the list of Task.
        /// </summary>
        /// <param name="p_objTaskId"></param>
        /// <returns></returns>
        private TaskItem readTask(TaskID p_objTaskId, GetParams p_oGetParams)
        {
            // Reads one task by id as readJournal does. It adds the optional email-style filter
            // after decoding, before any attachment work.
            TaskItem p_TaskItem = null;
            string sTaskID = string.Empty;
            string sFolderID = string.Empty;
            string sMailboxID = string.Empty;
            EdbMessageOffset p_edbMsgOffset = null;
            EdbFolder edbFolderContainingMessage = null;
            AttachFilterOptions p_oAttachFilter = null;
            GenericMessageItem p_genericMessageItem = null;
            ArrayList p_attachOffsets = null;
            try
            {
                if (p_objTaskId != null)
                {
                    if (p_oGetParams != null)
                        p_oAttachFilter = p_oGetParams.AttachFilter;
                    sTaskID = p_objTaskId.strTaskID;
                    sFolderID = p_objTaskId.m_objFolderID.m_strFolderID;
                    sMailboxID = p_objTaskId.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    // All three ids must be non-empty. The stop flag is checked only after that
                    // test passes.
                    if (!String.IsNullOrEmpty(sTaskID) && !String.IsNullOrEmpty(sFolderID) && !String.IsNullOrEmpty(sMailboxID))
                    {
                        if (m_appVariables.isStopEventRaised) return p_TaskItem;
                        edbFolderContainingMessage = findFolder(sMailboxID, sFolderID);
                        if (edbFolderContainingMessage != null)
                        {
                            if (edbFolderContainingMessage.m_dtabItems == null)
                                edbFolderContainingMessage.getViewTable();

                            if (edbFolderContainingMessage.m_dtabItems != null && edbFolderContainingMessage.m_dtabItems.Rows.Count > 0)
                            {
                                // The id is quoted for Select with single quotes doubled, and the
                                // first matching row is decoded by GetTask.
                                DataRow[] resultRows = edbFolderContainingMessage.m_dtabItems.Select("Id = '" + sTaskID.Replace("'", "''") + "'");
                                if (resultRows != null && resultRows.Length > 0)
                                    edbFolderContainingMessage.GetTask(resultRows[0], out p_genericMessageItem, out p_edbMsgOffset, out p_attachOffsets);
                            }
                        }
                        if (p_genericMessageItem == null) return null;
                        SysReader2CommanMethods objReaderMethods = null;
                        try
                        {
                            // The filter runs only when GetParams carries an ObjectFilter with
                            // bIsEmailFilter set. A task that does not match returns null. A
                            // filter exception is logged and the task goes on as if it matched.
                            if (p_oGetParams != null && p_oGetParams.ObjectFilter != null && p_oGetParams.ObjectFilter.bIsEmailFilter)
                            {
                                Boolean isMatching = false;
                                objReaderMethods = new SysReader2CommanMethods();
                                objReaderMethods.applyFilter(ref isMatching, p_oGetParams, p_genericMessageItem, MailItemType.Task);
                                if (!isMatching) return null;
                            }
                        }
                        catch (System.Exception exp)
                        {
                            EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message + "[GetMail:ApplyFilter]");
                            EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
                        }
                        finally
                        {
                            objReaderMethods = null;
                        }

                        // Embedded attachments are resolved before attachment events, as in the
                        // other readers.
                        checkEmbededAttachment(ref p_genericMessageItem);
                        if (edbFolderContainingMessage != null && p_attachOffsets != null)
                        {
                            raiseAttachmentEventObj(p_genericMessageItem, p_objTaskId.m_objFolderID.m_objMailboxId.m_strMailboxID, edbFolderContainingMessage.strFolderID, sTaskID, p_attachOffsets, IPMClassType.Task, p_oAttachFilter);
                        }
                        p_TaskItem = p_genericMessageItem as TaskItem;
                        p_TaskItem.Task_ID = p_objTaskId;
                        if (edbFolderContainingMessage != null)
                            p_TaskItem.FolderPath = edbFolderContainingMessage.FolderPath;
                        // The folder type on the task's FolderID follows the folder's container
                        // class.
                        SetFolderTypeInFolderID(ref p_TaskItem.Task_ID.m_objFolderID, edbFolderContainingMessage.strContainerClass);
                    }
                }
            }
            catch (System.Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            finally
            {
                sTaskID = null;
                p_edbMsgOffset = null;
                edbFolderContainingMessage = null;
                p_oAttachFilter = null;
            }
            return p_TaskItem;
        }

        /// <summary>
        /// This method is used to Get the list of Calendar.
        /// </summary>
        /// <param name="p_objCalendarId"></param>
        /// <returns></returns>
        private AppointmentItem readCalendar(AppointmentID p_objCalendarId, GetParams p_oGetParams)
        {
            // Reads one appointment by id. After filtering it sets recurrence and time zone
            // through SysReader2CommanMethods, and in Recovery mode writes an ICS file.
            AppointmentItem p_CalItem = null;
            string sCalendarID = string.Empty;
            string sFolderID = string.Empty;
            string sMailboxID = string.Empty;
            GenericMessageItem p_genericMessageItem = null;
            EdbMessageOffset p_edbMsgOffset = null;
            ArrayList p_attachOffsets = null;
            EdbFolder edbFolderContainingMessage = null;
            AttachFilterOptions p_oAttachFilter = null;
            try
            {
                if (p_oGetParams != null)
                    p_oAttachFilter = p_oGetParams.AttachFilter;

                if (p_objCalendarId != null)
                {
                    sCalendarID = p_objCalendarId.strCalendarID;
                    sFolderID = p_objCalendarId.m_objFolderID.m_strFolderID;
                    sMailboxID = p_objCalendarId.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    // A stop request returns null before the folder is looked up.
                    if (m_appVariables.isStopEventRaised) return p_CalItem;
                    if (!String.IsNullOrEmpty(sCalendarID) && !String.IsNullOrEmpty(sFolderID) && !String.IsNullOrEmpty(sMailboxID))
                    {
                        edbFolderContainingMessage = findFolder(sMailboxID, sFolderID);


                        if (edbFolderContainingMessage != null)
                        {
                            if (edbFolderContainingMessage.m_dtabItems == null)
                                edbFolderContainingMessage.getViewTable();

                            if (edbFolderContainingMessage.m_dtabItems != null && edbFolderContainingMessage.m_dtabItems.Rows.Count > 0)
                            {
                                // The calendar id is quoted for Select with single quotes doubled,
                                // and the first matching row is decoded by GetCalendar.
                                DataRow[] resultRows = edbFolderContainingMessage.m_dtabItems.Select("Id = '" + sCalendarID.Replace("'", "''") + "'");
                                if (resultRows != null && resultRows.Length > 0)
                                    edbFolderContainingMessage.GetCalendar(resultRows[0], out p_genericMessageItem, out p_edbMsgOffset, out p_attachOffsets);
                            }
                        }
                        if (p_genericMessageItem == null) return null;
                        SysReader2CommanMethods objReaderMethods = null;
                        try
                        {
                            // Same opt-in filter as readTask. A non-matching appointment returns
                            // null, and a filter exception is logged and ignored.
                            if (p_oGetParams != null && p_oGetParams.ObjectFilter != null && p_oGetParams.ObjectFilter.bIsEmailFilter)
                            {
                                Boolean isMatching = false;
                                objReaderMethods = new SysReader2CommanMethods();
                                objReaderMethods.applyFilter(ref isMatching, p_oGetParams, p_genericMessageItem, MailItemType.Calendar);
                                if (!isMatching) return null;
                            }
                        }
                        catch (System.Exception exp)
                        {
                            EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message + "[GetMail:ApplyFilter]");
                            EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
                        }
                        finally
                        {
                            
                        }
                        // A helper is created here even when no filter ran, because recurrence and
                        // time-zone handling below need one.
                        if (objReaderMethods == null) objReaderMethods = new SysReader2CommanMethods();
                        checkEmbededAttachment(ref p_genericMessageItem);
                        p_CalItem = p_genericMessageItem as AppointmentItem;
                        if (p_CalItem != null)
                        {
                            // A non-null RecurrenceState marks the appointment as recurring and
                            // hands it to setRecuurence. setTimeZone then runs for every
                            // appointment.
                            if (p_CalItem.RecurrenceState != null)
                            {
                                p_CalItem.IsRecurring = true;
                                objReaderMethods.setRecuurence(p_CalItem);
                            }
                            objReaderMethods.setTimeZone(ref p_CalItem);
                        }
                        // Attachment events are raised after recurrence and time zone are set,
                        // with IPMClassType.Appointment on the ids.
                        if (edbFolderContainingMessage != null && p_attachOffsets != null)
                        {
                            raiseAttachmentEventObj(p_CalItem, p_objCalendarId.m_objFolderID.m_objMailboxId.m_strMailboxID, edbFolderContainingMessage.strFolderID, sCalendarID, p_attachOffsets, IPMClassType.Appointment, p_oAttachFilter);
                        }
                        if (p_CalItem != null)
                            p_CalItem.Appointment_ID = p_objCalendarId;
                        if (edbFolderContainingMessage != null)
                            p_CalItem.FolderPath = edbFolderContainingMessage.FolderPath;

                        SetFolderTypeInFolderID(ref p_CalItem.Appointment_ID.m_objFolderID, edbFolderContainingMessage.strContainerClass);
                        if (p_oGetParams != null)
                            if (p_CalItem != null)
                            {

                                // In Recovery mode an ICS file for the appointment is written to
                                // the destination folder.
                                if (p_oGetParams.EnumMode.Equals(Mode.Recovery))
                                {
                                    objReaderMethods = new SysReader2CommanMethods();
                                    objReaderMethods.CreateIcsFile(ref p_CalItem, m_strDestFolderPath);
                                    objReaderMethods = null;
                                }
                            }
                        if (objReaderMethods != null) objReaderMethods = null;

                    }
                }
            }
            catch (System.Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            finally
            {
                sCalendarID = null;
                p_edbMsgOffset = null;
                edbFolderContainingMessage = null;
                p_oAttachFilter = null;
            }
            return p_CalItem;
        }

        /// <summary>
        /// This method is used to Get the list of Contact
        /// </summary>
        /// <param name="p_objCalendarId"></param>
        /// <returns></returns>
        private ContactItem readContact(ContactID p_objContactId, GetParams p_oGetParams)
        {
            // Reads one contact by id, following the same steps as readJournal, with GetContact as
            // the decoder.
            ContactItem p_oItem = null;
            string sCalendarID = string.Empty;
            string sFolderID = string.Empty;
            string sMailboxID = string.Empty;
            GenericMessageItem p_genericMessageItem = null;
            EdbMessageOffset p_edbMsgOffset = null;
            ArrayList p_attachOffsets = null;
            EdbFolder edbFolderContainingMessage = null;
            AttachFilterOptions p_oAttachFilter = null;

            try
            {
                if (p_oGetParams != null)
                    p_oAttachFilter = p_oGetParams.AttachFilter;
                if (p_objContactId != null)
                {
                    sCalendarID = p_objContactId.strContactID;
                    sFolderID = p_objContactId.m_objFolderID.m_strFolderID;
                    sMailboxID = p_objContactId.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    // A stop request returns null before the folder is looked up.
                    if (m_appVariables.isStopEventRaised) return p_oItem;
                    if (!String.IsNullOrEmpty(sCalendarID) && !String.IsNullOrEmpty(sFolderID) && !String.IsNullOrEmpty(sMailboxID))
                    {
                        edbFolderContainingMessage = findFolder(sMailboxID, sFolderID);

                        if (edbFolderContainingMessage != null)
                        {
                            if (edbFolderContainingMessage.m_dtabItems == null)
                                edbFolderContainingMessage.getViewTable();

                            if (edbFolderContainingMessage.m_dtabItems != null && edbFolderContainingMessage.m_dtabItems.Rows.Count > 0)
                            {
                                // The contact id is quoted for Select with single quotes doubled,
                                // and the first matching row is decoded.
                                DataRow[] resultRows = edbFolderContainingMessage.m_dtabItems.Select("Id = '" + sCalendarID.Replace("'", "''") + "'");
                                if (resultRows != null && resultRows.Length > 0)
                                    edbFolderContainingMessage.GetContact(resultRows[0], out p_genericMessageItem, out p_edbMsgOffset, out p_attachOffsets);
                            }
                        }
                        if (p_genericMessageItem == null) return null;
                        // Embedded attachments are resolved first, then attachment events are
                        // raised with IPMClassType.Contact.
                        checkEmbededAttachment(ref p_genericMessageItem);
                        if (edbFolderContainingMessage != null && p_attachOffsets != null)
                        {
                            raiseAttachmentEventObj(p_genericMessageItem, p_objContactId.m_objFolderID.m_objMailboxId.m_strMailboxID, edbFolderContainingMessage.strFolderID, sCalendarID, p_attachOffsets, IPMClassType.Contact, p_oAttachFilter);
                        }
                        p_oItem = p_genericMessageItem as ContactItem;
                        p_oItem.Contact_ID = p_objContactId;
                        if (edbFolderContainingMessage != null)
                            p_oItem.FoldePath = edbFolderContainingMessage.FolderPath;
                        // The folder type follows the container class of the folder holding the
                        // contact.
                        SetFolderTypeInFolderID(ref p_oItem.Contact_ID.m_objFolderID, edbFolderContainingMessage.strContainerClass);
                    }
                }
            }
            catch (System.Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            finally
            {
                sCalendarID = null;
                p_edbMsgOffset = null;
                edbFolderContainingMessage = null;
                p_oAttachFilter = null;
            }
            return p_oItem;
        }

        /// <summary>
        /// This method is used to Get the list of Distribution List.
        /// </summary>
        /// <param name="p_objContactId"></param>
        /// <returns></returns>
        private DistListItem readDistList(DistributionListID p_objContactId, GetParams p_oGetParams)
        {
            // Reads one distribution list by id. It decodes the row with the folder's GetContact
            // and casts the result to DistListItem.
            DistListItem p_oItem = null;
            string sCalendarID = string.Empty;
            string sFolderID = string.Empty;
            string sMailboxID = string.Empty;
            GenericMessageItem p_genericMessageItem = null;
            EdbMessageOffset p_edbMsgOffset = null;
            ArrayList p_attachOffsets = null;
            EdbFolder edbFolderContainingMessage = null;
            AttachFilterOptions p_oAttachFilter = null;

            try
            {
                if (p_oGetParams != null)
                    p_oAttachFilter = p_oGetParams.AttachFilter;
                if (p_objContactId != null)
                {
                    sCalendarID = p_objContactId.strDistributionListID;
                    sFolderID = p_objContactId.m_objFolderID.m_strFolderID;
                    sMailboxID = p_objContactId.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    // A stop request returns null before the folder is looked up.
                    if (m_appVariables.isStopEventRaised) return p_oItem;
                    if (!String.IsNullOrEmpty(sCalendarID) && !String.IsNullOrEmpty(sFolderID) && !String.IsNullOrEmpty(sMailboxID))
                    {
                        edbFolderContainingMessage = findFolder(sMailboxID, sFolderID);

                        if (edbFolderContainingMessage != null)
                        {
                            if (edbFolderContainingMessage.m_dtabItems == null)
                                edbFolderContainingMessage.getViewTable();

                            if (edbFolderContainingMessage.m_dtabItems != null && edbFolderContainingMessage.m_dtabItems.Rows.Count > 0)
                            {
                                // Same quoted Select and first-row rule as the other readers.
                                DataRow[] resultRows = edbFolderContainingMessage.m_dtabItems.Select("Id = '" + sCalendarID.Replace("'", "''") + "'");
                                if (resultRows != null && resultRows.Length > 0)
                                    edbFolderContainingMessage.GetContact(resultRows[0], out p_genericMessageItem, out p_edbMsgOffset, out p_attachOffsets);
                            }
                        }
                        if (p_genericMessageItem == null) return null;
                        checkEmbededAttachment(ref p_genericMessageItem);
                        if (edbFolderContainingMessage != null && p_attachOffsets != null)
                        {
                            // Attachment ids carry IPMClassType.DistList.
                            raiseAttachmentEventObj(p_genericMessageItem, p_objContactId.m_objFolderID.m_objMailboxId.m_strMailboxID, edbFolderContainingMessage.strFolderID, sCalendarID, p_attachOffsets, IPMClassType.DistList, p_oAttachFilter);
                        }
                        p_oItem = p_genericMessageItem as DistListItem;
                        p_oItem.DistList_ID = p_objContactId;
                        if (edbFolderContainingMessage != null)
                            p_oItem.FolderPath = edbFolderContainingMessage.FolderPath;
                        SetFolderTypeInFolderID(ref p_oItem.DistList_ID.m_objFolderID, edbFolderContainingMessage.strContainerClass);
                    }
                }
            }
            catch (System.Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            finally
            {
                sCalendarID = null;
                p_edbMsgOffset = null;
                edbFolderContainingMessage = null;
                p_oAttachFilter = null;
            }
            return p_oItem;
        }

        private Mail readMail(MailID p_objMailId, GetParams p_oGetParams)
        {
            // Reads one mail by id. It uses the same lookup as the other readers with
            // GetMessageAsObject, then applies the filter and sets the folder type, raises
            // attachment events, optionally extracts an EML file, and adds an MD5 value.
            Mail p_oMail = null;
            string sEMLFilePath = string.Empty;
            string sMailID = string.Empty;
            string sFolderID = string.Empty;
            string sMailboxID = string.Empty;

            EdbFolder edbFolderContainingMessage = null;
            AttachFilterOptions p_oAttachFilter = null;
            GenericMessageItem p_genericMessageItem = null;
            EdbMessageOffset p_edbMsgOffset = null;
            ArrayList p_attachOffsets = null;
            try
            {
                if (p_objMailId != null)
                {
                    if (p_oGetParams != null)
                        p_oAttachFilter = p_oGetParams.AttachFilter;
                    sMailID = p_objMailId.m_strMailID;
                    sFolderID = p_objMailId.m_objFolderID.m_strFolderID;
                    sMailboxID = p_objMailId.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    // A stop request returns null before the folder is looked up.
                    if (m_appVariables.isStopEventRaised) return p_oMail;
                    if (!String.IsNullOrEmpty(sMailID) && !String.IsNullOrEmpty(sFolderID) && !String.IsNullOrEmpty(sMailboxID))
                    {
                        edbFolderContainingMessage = findFolder(sMailboxID, sFolderID);
                        if (edbFolderContainingMessage != null)
                        {
                            if (edbFolderContainingMessage.m_dtabItems == null)
                                edbFolderContainingMessage.getViewTable();

                            if (edbFolderContainingMessage.m_dtabItems != null && edbFolderContainingMessage.m_dtabItems.Rows.Count > 0)
                            {
                                // The mail id is quoted for Select with single quotes doubled. The
                                // first matching row is decoded, with true passed to
                                // GetMessageAsObject.
                                DataRow[] resultRows = edbFolderContainingMessage.m_dtabItems.Select("Id = '" + sMailID.Replace("'", "''") + "'");
                                if (resultRows != null && resultRows.Length > 0)
                                    edbFolderContainingMessage.GetMessageAsObject(resultRows[0], true, out p_genericMessageItem, out p_edbMsgOffset, out p_attachOffsets);
                            }
                        }
                        if (p_genericMessageItem == null) return null;
                        SysReader2CommanMethods objReaderMethods = null;
                        try
                        {
                            // Same opt-in filter as the other readers. A mail that does not match
                            // returns null, and a filter exception is logged and the mail
                            // continues.
                            if (p_oGetParams != null && p_oGetParams.ObjectFilter != null && p_oGetParams.ObjectFilter.bIsEmailFilter)
                            {
                                Boolean isMatching = false;
                                objReaderMethods = new SysReader2CommanMethods();
                                objReaderMethods.applyFilter(ref isMatching, p_oGetParams, p_genericMessageItem, MailItemType.Mail);
                                if (!isMatching) return null;
                            }
                        }
                        catch (System.Exception exp)
                        {
                            EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message + "[GetMail:ApplyFilter]");
                            EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
                        }
                        finally
                        {
                            objReaderMethods = null;
                        }

                        // EML output path is the destination folder, the reader GUID, an
                        // underscore and the mail id. Destination D:\Out and mail id 42 give
                        // D:\Out\<guid>_42.eml.
                        sEMLFilePath = m_strDestFolderPath + "\\" + m_ReaderGuid.ToString() + "_" + sMailID + ".eml";
                        // The stop flag is checked again before the slower EML work.
                        if (m_appVariables.isStopEventRaised) return p_oMail;
                        // Sets the folder type on the caller's MailID from the folder's container
                        // class. Classes not listed here, IPF.Note among them, map to Default.
                        switch (edbFolderContainingMessage.strContainerClass)
                        {
                            case "IPF.Appointment":
                                p_objMailId.m_objFolderID.m_FolderType = (int)FolderType.Calendar;
                                break;
                            case "IPF.Contact":
                                p_objMailId.m_objFolderID.m_FolderType = (int)FolderType.Contacts;
                                break;
                            case "IPF.Journal":
                                p_objMailId.m_objFolderID.m_FolderType = (int)FolderType.Journals;
                                break;
                            case "IPF.StickyNote":
                                p_objMailId.m_objFolderID.m_FolderType = (int)FolderType.Notes;
                                break;
                            case "IPF.Task":
                                p_objMailId.m_objFolderID.m_FolderType = (int)FolderType.Tasks;
                                break;
                            default:
                                p_objMailId.m_objFolderID.m_FolderType = (int)FolderType.Default;
                                break;
                        }
                        // Embedded attachments are resolved before raiseAttachmentEvent, which
                        // copies their offsets into the master attachment hash.
                        checkEmbededAttachment(ref p_genericMessageItem);

                        if (p_attachOffsets != null)
                            raiseAttachmentEvent(ref p_genericMessageItem, p_objMailId.m_objFolderID.m_objMailboxId.m_strMailboxID, edbFolderContainingMessage.strFolderID, sMailID, p_attachOffsets, p_oAttachFilter);
                        Boolean bPhase2 = false;
                        try
                        {
                            // EML extraction runs when there are no GetParams, as through GetMail,
                            // or in Recovery mode. ExtractEml may replace the mail object, and a
                            // non-null result is kept.
                            if (p_oGetParams == null) bPhase2 = true;
                            if (p_oGetParams != null && (p_oGetParams.EnumMode.Equals(Mode.Recovery))) bPhase2 = true;
                            if (bPhase2)
                            {
                                Mail p_mailobj = p_genericMessageItem as Mail;
                                MailManipulator objManipulator = new MailManipulator();
                                if (p_mailobj != null)
                                {
                                    m_appVariables.m_objHelper.ExtractEml(p_oGetParams, ref p_mailobj, sEMLFilePath, m_strDestFolderPath);
                                    if (p_mailobj != null)
                                        p_genericMessageItem = p_mailobj;
                                }
                            }
                        }
                        catch (System.Exception exp)
                        {
                            // An extraction failure is logged, and the mail is still returned
                            // without the extracted content.
                            EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                            EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
                        }
                        // The result is stamped with the requested id, the EML path and the folder
                        // path.
                        p_oMail = p_genericMessageItem as Mail;
                        p_oMail.m_objMailID = p_objMailId;
                        p_oMail.m_strEMLFilePath = sEMLFilePath;
                        p_oMail.m_strFolderPath = edbFolderContainingMessage.FolderPath;
                        MailManipulator objMailManipulator = new MailManipulator();
                        // An MD5 value is computed from the finished mail object by
                        // MailManipulator.
                        if (p_oMail != null) p_oMail.MD5 = objMailManipulator.GetMD5Value(p_oMail);
                        objMailManipulator = null;
                    }
                }
            }
            catch (System.Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            finally
            {
                sEMLFilePath = null;
                sMailID = null;
                p_edbMsgOffset = null;
                edbFolderContainingMessage = null;
                p_oAttachFilter = null;
            }
            return p_oMail;
        }
        /// <summary>
        /// This method is used to Get the Message  object for a set of passed message id
        /// </summary>
        /// <param name="p_objMailId"></param>
        /// <returns></returns>
        public Mail GetMail(MailID p_objMailId)
        {
            // Reads the mail with no GetParams, so no filter applies and EML extraction runs.
            Mail p_oMail = null;
            p_oMail = readMail(p_objMailId, null);
            return p_oMail;
        }

        /// <summary>
        /// This method is used to Get the list of Mail for list of message Ids
        /// </summary>
        /// <returns></returns>
        public uint GetMailList(MailID[] p_objMailId)
        {
            // Reads each id through GetMail and raises eGetMail for each result.
            uint m_MailCount = 0;
            try
            {
                if (p_objMailId != null && p_objMailId.Length > 0)
                {
                    foreach (MailID objMailID in p_objMailId)
                    {
                        try
                        {
                            if (objMailID != null)
                            {
                                Mail objMail = GetMail(objMailID);
                                // The stop flag is checked after each read, so the mail being read
                                // when a stop arrives is read but not raised.
                                if (m_appVariables.isStopEventRaised) { break; }
                                if (objMail != null)
                                {
                                    // A mail is counted only when it is raised, so with no
                                    // eGetMail subscriber the count stays 0.
                                    if (eGetMail != null)
                                    {
                                        eGetMail(objMail);
                                        m_MailCount++;
                                    }
                                }
                            }
                        }
                        catch (System.Exception exp)
                        {
                            // A failure for one id is logged, and the loop goes on with the next.
                            EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                            EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
                        }
                    }
                }
            }
            catch (Exception objException)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.StackTrace.ToString());
                return 0;
            }
            finally
            {
            }
            return m_MailCount;
        }

        /// <summary>
        /// This method is used to Get the messages and Attachmnets under a folder 
        /// </summary>
        /// <returns></returns>
        private uint processFolderItems(FolderID p_objFolderIds, GetParams p_oGetparams)
        {
            // Reads all items of one folder through getFolder, then raises the folder completion
            // event and suppresses finalization of the stream in use.
            EdbFolder edbFolderContainingMessage = null;

            uint m_uiFolderItemCount = 0;
            ClsFolderCompletion objFolderCompletion = new ClsFolderCompletion();
            try
            {
                if (p_objFolderIds != null)
                {
                    edbFolderContainingMessage = findFolder(p_objFolderIds.m_objMailboxId.m_strMailboxID, p_objFolderIds.m_strFolderID);
                    if (edbFolderContainingMessage != null)
                    {
                        // The folder's cached item table is cleared so getFolder does not reuse an
                        // earlier table for this read.
                        edbFolderContainingMessage.m_dtabItems = null;
                        ThreadParams objParam = new ThreadParams(edbFolderContainingMessage);
                        m_uiFolderItemCount = getFolder(objParam, p_oGetparams);
                    }
                }
                // The completion is raised whether or not the folder was found, with a count of 0
                // when it was not.
                objFolderCompletion.m_objFolderID = p_objFolderIds;
                objFolderCompletion.m_uiFolderItemsCnt = m_uiFolderItemCount;
                // Once a stop has been requested, the completion event is no longer raised.
                if (eFolderItemsCompletion != null && !m_appVariables.isStopEventRaised)
                    eFolderItemsCompletion(objFolderCompletion);
                // GC.SuppressFinalize is applied to one stream: the StreamObject when its file
                // stream is open, else the VMDK stream, else the E01 stream.
                if (m_appVariables.m_objStream.m_objFileStream != null)
                    GC.SuppressFinalize(m_appVariables.m_objStream);
                else if (m_appVariables.m_objVMDKStream != null)
                    GC.SuppressFinalize(m_appVariables.m_objVMDKStream);
                else if (m_appVariables.m_objE01Stream != null)
                    GC.SuppressFinalize(m_appVariables.m_objE01Stream);
            }
            catch (System.Exception objException)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.StackTrace.ToString());
                // Any failure, including in a subscriber, returns 0.
                return 0;
            }
            finally
            {
            }
            return m_uiFolderItemCount;
        }

        /// <summary>
        /// This method is used to Get the messages and Attachmnets under a folder
        /// </summary>
        /// <param name="p_objFolderIds"></param>
        /// <returns></returns>
        public uint GetFolderItems(FolderID p_objFolderIds)
        {
            // Folder read without GetParams, so no filter applies and all item kinds in scope are
            // read. Failures give 0.
            uint m_uiFolderItemCount = 0;
            try
            {
                m_uiFolderItemCount = processFolderItems(p_objFolderIds, null);
            }
            catch (System.Exception objException)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.StackTrace.ToString());
                return 0;
            }
            finally
            {
            }
            return m_uiFolderItemCount;
        }

        /// <summary>
        /// This method is used to find the desired EDB folder with the help of Mailbox and folder id
        /// </summary>
        /// <param name="p_mailboxID"></param>
        /// <param name="p_folderID"></param>
        /// <returns></returns>
        private EdbFolder findFolder(string p_mailboxID, string p_folderID)
        {
            // Finds the EdbFolder for a mailbox and folder id pair in the hashes filled during
            // Scan or DeSerialize.
            EdbFolder edbFolder = null;
            try
            {
                //if server version is exchange standard
                if (m_appVariables.isPublicFolderScan)
                {
                    // In public-folder mode only the first store entry is searched, and the
                    // mailbox id is ignored.
                    foreach (DictionaryEntry objAttachId in m_appVariables.hshEDBPublicFolder)
                    {
                        EDBPublicFolder objPublicFolder = (EDBPublicFolder)objAttachId.Value;
                        edbFolder = (EdbFolder)objPublicFolder.PublicFolders[p_folderID];
                        break;
                    }
                }
                else //private folder
                {
                    // An unknown mailbox id makes this line throw. The catch logs it and null is
                    // returned, as it is for an unknown folder id.
                    EdbMailbox edbMailbox = (EdbMailbox)m_appVariables.hshMailbox[p_mailboxID];
                    edbFolder = (EdbFolder)edbMailbox.MailBoxFolders[p_folderID];
                }
            }
            catch (System.Exception objException)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.StackTrace.ToString());
            }
            return edbFolder;
        }

        private uint processMsgTask(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, GetParams p_oGetParams)
        {
            // Builds one TaskID per item row from its first column and reads them all through
            // GetTaskList.
            uint m_Msgcount = 0;
            TaskID[] objTaskIds = null;
            object[] dataRow = null;
            int i = 0;
            try
            {
                if (m_appVariables.isStopEventRaised) return m_Msgcount;
                // The id array is sized to the row count before the loop.
                objTaskIds = new TaskID[p_messagesFound.Rows.Count];
                foreach (DataRow row in p_messagesFound.Rows)
                {
                    // A stop request during the loop leaves the array partly filled, and the check
                    // after the loop returns 0 without reading.
                    if (m_appVariables.isStopEventRaised) { break; }
                    dataRow = null;
                    dataRow = row.ItemArray;
                    objTaskIds[i++] = new TaskID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, dataRow[0].ToString());
                }
                if (m_appVariables.isStopEventRaised) return m_Msgcount;
                // The count is the number of tasks GetTaskList raised, not the number of rows.
                m_Msgcount = GetTaskList(p_oGetParams, objTaskIds);
            }
            catch (System.Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message + " [ProcessMsgMail :] ");
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            finally
            {
                objTaskIds = null;
                dataRow = null;
            }
            return m_Msgcount;
        }

        private uint processMsgJournal(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, GetParams p_oGetParams)
        {
            // Same as processMsgTask for journal rows, read through GetJournalList.
            uint m_Msgcount = 0;
            JournalID[] objJournalIds = null;
            object[] dataRow = null;
            int i = 0;
            try
            {
                // A stop request before or during the loop returns 0.
                if (m_appVariables.isStopEventRaised) return m_Msgcount;
                objJournalIds = new JournalID[p_messagesFound.Rows.Count];
                foreach (DataRow row in p_messagesFound.Rows)
                {
                    if (m_appVariables.isStopEventRaised) { break; }
                    dataRow = null;
                    dataRow = row.ItemArray;
                    objJournalIds[i++] = new JournalID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, dataRow[0].ToString());
                }
                if (m_appVariables.isStopEventRaised) return m_Msgcount;
                m_Msgcount = GetJournalList(p_oGetParams, objJournalIds);
            }
            catch (System.Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message + " [ProcessMsgMail :] ");
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            finally
            {
                objJournalIds = null;
                dataRow = null;
            }
            return m_Msgcount;
        }

        private uint processMsgStickyNote(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, GetParams p_oGetParams)
        {
            // Same as processMsgTask for sticky-note rows, read through GetNoteList.
            uint m_Msgcount = 0;
            NoteID[] objNoteIds = null;
            object[] dataRow = null;
            int i = 0;
            try
            {
                // A stop request before or during the loop returns 0.
                if (m_appVariables.isStopEventRaised) return m_Msgcount;
                objNoteIds = new NoteID[p_messagesFound.Rows.Count];
                foreach (DataRow row in p_messagesFound.Rows)
                {
                    if (m_appVariables.isStopEventRaised) { break; }
                    dataRow = null;
                    dataRow = row.ItemArray;
                    objNoteIds[i++] = new NoteID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, dataRow[0].ToString());
                }
                if (m_appVariables.isStopEventRaised) return m_Msgcount;
                m_Msgcount = GetNoteList(p_oGetParams, objNoteIds);
            }
            catch (System.Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message + " [ProcessMsgMail :] ");
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            finally
            {
                objNoteIds = null;
                dataRow = null;
            }
            return m_Msgcount;
        }

        private uint processMsgCalendar(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, GetParams p_oGetParams)
        {
            // Same as processMsgTask for appointment rows, read through GetCalendarList.
            uint m_Msgcount = 0;
            AppointmentID[] objCaIds = null;
            object[] dataRow = null;
            int i = 0;
            try
            {
                // A stop request before or during the loop returns 0.
                if (m_appVariables.isStopEventRaised) return m_Msgcount;
                objCaIds = new AppointmentID[p_messagesFound.Rows.Count];
                foreach (DataRow row in p_messagesFound.Rows)
                {
                    if (m_appVariables.isStopEventRaised) { break; }
                    dataRow = null;
                    dataRow = row.ItemArray;
                    objCaIds[i++] = new AppointmentID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, dataRow[0].ToString());
                }
                if (m_appVariables.isStopEventRaised) return m_Msgcount;
                m_Msgcount = GetCalendarList(p_oGetParams, objCaIds);
            }
            catch (System.Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message + " [ProcessMsgMail :] ");
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            finally
            {
                objCaIds = null;
                dataRow = null;
            }
            return m_Msgcount;
        }

        private uint processMsgContact(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, GetParams p_oGetParams)
        {
            // Same as processMsgTask for contact rows, read through GetContactList.
            uint m_Msgcount = 0;
            ContactID[] objCaIds = null;
            object[] dataRow = null;
            int i = 0;
            try
            {
                // A stop request before or during the loop returns 0.
                if (m_appVariables.isStopEventRaised) return m_Msgcount;
                objCaIds = new ContactID[p_messagesFound.Rows.Count];
                foreach (DataRow row in p_messagesFound.Rows)
                {
                    if (m_appVariables.isStopEventRaised) { break; }
                    dataRow = null;
                    dataRow = row.ItemArray;
                    objCaIds[i++] = new ContactID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, dataRow[0].ToString());
                }
                if (m_appVariables.isStopEventRaised) return m_Msgcount;
                m_Msgcount = GetContactList(p_oGetParams, objCaIds);
            }
            catch (System.Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message + " [ProcessMsgMail :] ");
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            finally
            {
                objCaIds = null;
                dataRow = null;
            }
            return m_Msgcount;
        }

        private uint processMsgMail(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, GetParams p_oGetParams)
        {
            // Builds one MailID per item row from its first column.
            uint m_Msgcount = 0;
            MailID[] objMailIds = null;
            object[] dataRow = null;
            int i = 0;
            try
            {
                if (m_appVariables.isStopEventRaised) return m_Msgcount;
                objMailIds = new MailID[p_messagesFound.Rows.Count];
                foreach (DataRow row in p_messagesFound.Rows)
                {
                    if (m_appVariables.isStopEventRaised) { break; }
                    dataRow = null;
                    dataRow = row.ItemArray;
                    objMailIds[i++] = new MailID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, dataRow[0].ToString());
                }
                if (m_appVariables.isStopEventRaised) return m_Msgcount;
                // With GetParams the list is read through the filtered GetMailList. Without them
                // the plain overload is used, which reads through GetMail and so extracts EML
                // files.
                if (p_oGetParams != null)
                    m_Msgcount = GetMailList(p_oGetParams, objMailIds);
                else
                    m_Msgcount = GetMailList(objMailIds);
            }
            catch (System.Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message + " [ProcessMsgMail :] ");
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            finally
            {
                objMailIds = null;
                dataRow = null;
            }
            return m_Msgcount;
        }

        private uint ProcessMsgItems(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, GetParams p_oGetParams)
        {
            // Sorts a folder's item rows into one id list per kind by the Type column, then reads
            // each list through its List method and adds up the counts.
            uint m_Msgcount = 0;
            AppointmentID objCaIds = null;
            MailID objMailIds = null;
            ContactID objConIds = null;
            TaskID objTaskIds = null;
            NoteID objNoteIds = null;
            JournalID objJournalIds = null;
            DistributionListID objContIds = null;

            List<MailID> listMailIDs = null;
            List<AppointmentID> listAppointID = null;
            List<ContactID> listContID = null;
            List<TaskID> listTaskID = null;
            List<NoteID> listNoteID = null;
            List<JournalID> listJournalID = null;
            List<DistributionListID> listDistID = null;

            object[] dataRow = null;
            string strType = null;
            try
            {
                if (m_appVariables.isStopEventRaised) return m_Msgcount;
                foreach (DataRow row in p_messagesFound.Rows)
                {
                    if (m_appVariables.isStopEventRaised) { break; }
                    dataRow = null;
                    dataRow = row.ItemArray;
                    // The Type column is cast to string. A DBNull value throws, the outer catch
                    // logs it, and the sort ends with nothing read.
                    strType = (string)row["Type"];

                    // Matching is exact and case-sensitive. "IPM.Note.SMIME" and "ipm.note" both
                    // fall to the default branch and are read as mail.
                    switch (strType)
                    {
                        case "IPM.Note":
                            if (listMailIDs == null) listMailIDs = new List<MailID>();
                            objMailIds = new MailID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, dataRow[0].ToString());
                            listMailIDs.Add(objMailIds);
                            break;
                        case "IPM.Appointment":
                            if (listAppointID == null) listAppointID = new List<AppointmentID>();
                            objCaIds = new AppointmentID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, dataRow[0].ToString());
                            listAppointID.Add(objCaIds);
                            break;
                        // Meeting rows are read as appointments.
                        case "IPM.Meeting":
                            if (listAppointID == null) listAppointID = new List<AppointmentID>();
                            objCaIds = new AppointmentID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, dataRow[0].ToString());
                            listAppointID.Add(objCaIds);
                            break;
                        case "IPM.Contact":
                            if (listContID == null) listContID = new List<ContactID>();
                            objConIds = new ContactID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, dataRow[0].ToString());
                            listContID.Add(objConIds);
                            break;
                        case "IPM.DistList":
                            if (listDistID == null) listDistID = new List<DistributionListID>();
                            objContIds = new DistributionListID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, dataRow[0].ToString());
                            listDistID.Add(objContIds);
                            break;
                        case "IPM.Task":
                            if (listTaskID == null) listTaskID = new List<TaskID>();
                            objTaskIds = new TaskID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, dataRow[0].ToString());
                            listTaskID.Add(objTaskIds);
                            break;
                        case "IPM.StickyNote":
                            if (listNoteID == null) listNoteID = new List<NoteID>();
                            objNoteIds = new NoteID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, dataRow[0].ToString());
                            listNoteID.Add(objNoteIds);
                            break;
                        case "IPM.Journal":
                            if (listJournalID == null) listJournalID = new List<JournalID>();
                            objJournalIds = new JournalID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, dataRow[0].ToString());
                            listJournalID.Add(objJournalIds);
                            break;
                        // Activity rows are read as journal entries.
                        case "IPM.Activity":
                            if (listJournalID == null) listJournalID = new List<JournalID>();
                            objJournalIds = new JournalID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, dataRow[0].ToString());
                            listJournalID.Add(objJournalIds);
                            break;
                        // Any other type, including subclasses of listed types, is read as mail.
                        default:
                            if (listMailIDs == null) listMailIDs = new List<MailID>();
                            objMailIds = new MailID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, dataRow[0].ToString());
                            listMailIDs.Add(objMailIds);
                            break;
                    }
                }
                // A stop request during sorting returns 0 before any list is read.
                if (m_appVariables.isStopEventRaised) return m_Msgcount;
                // Only with GetParams are the non-mail lists read. Without them only mails are
                // read, and rows of other kinds are dropped.
                if (p_oGetParams != null)
                {

                    // The mail count is assigned first and the other kinds are added to it, in the
                    // order mail, calendar, contact, distribution list, task, journal, note.
                    if (listMailIDs != null) m_Msgcount = GetMailList(p_oGetParams, listMailIDs.ToArray());
                    if (listAppointID != null) m_Msgcount += GetCalendarList(p_oGetParams, listAppointID.ToArray());

                    if (listContID != null) m_Msgcount += GetContactList(p_oGetParams, listContID.ToArray());
                    if (listDistID != null) m_Msgcount += GetDistributionItemsList(p_oGetParams, listDistID.ToArray());
                    if (listTaskID != null) m_Msgcount += GetTaskList(p_oGetParams, listTaskID.ToArray());
                    if (listJournalID != null) m_Msgcount += GetJournalList(p_oGetParams, listJournalID.ToArray());
                    if (listNoteID != null) m_Msgcount += GetNoteList(p_oGetParams, listNoteID.ToArray());
                }
                else
                {
                    if (listMailIDs != null) m_Msgcount = GetMailList(listMailIDs.ToArray());
                }
            }
            catch (System.Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            finally
            {
                listMailIDs = null;
                dataRow = null;
            }
            return m_Msgcount;
        }

        /// <summary>
        /// This metod is used to pass the message ids to read the message objects.
        /// It should be messa ids of type Mail
        /// </summary>
        /// <param name="threadData"></param>
        private uint getFolder(object p_threadData, GetParams p_oGetParams)
        {
            // The folder's cached item table picks the route. If it has rows, a folder with a
            // container class goes to ProcessMsgItems, and one without goes to processMsgMail, but
            // only when mail is in scope. If the table is missing or empty, readFolderMessages
            // reads the folder itself.
            ThreadParams objThreaddata = (ThreadParams)p_threadData;
            EdbFolder edbFolder = objThreaddata.edbFolder;
            uint m_uiFolderItemsCount = 0;
            try
            {

                if (edbFolder != null)
                {
                    SysReader2CommanMethods objMethods = new SysReader2CommanMethods();
                    scanObject oObject = new scanObject();
                    // The attachment filter is reset for each folder so a filter from an earlier
                    // call does not carry over.
                    m_AttachFilter = null;
                    if (p_oGetParams != null)
                        m_AttachFilter = p_oGetParams.AttachFilter;
                    // With an ObjectFilter, the item kinds in scope are rebuilt from it and
                    // replace those set by Scan.
                    if (p_oGetParams != null && p_oGetParams.ObjectFilter != null)
                    {
                        objMethods.GetScanObject(p_oGetParams.ObjectFilter.ObjChkItemType, ref oObject);
                        m_appVariables.m_oScanObject = oObject;
                    }
                    objMethods = null;
                    // A stop request returns 0 before any item is read.
                    if (m_appVariables.isStopEventRaised) return m_uiFolderItemsCount;
                    if (edbFolder.m_dtabItems != null && edbFolder.m_dtabItems.Rows.Count > 0)
                    {
                        if (!String.IsNullOrEmpty(edbFolder.strContainerClass))
                        {
                            m_uiFolderItemsCount = ProcessMsgItems(edbFolder.m_dtabItems, edbFolder.strMailboxId, edbFolder.strFolderID, p_oGetParams);
                        }
                        else
                        {
                            if (m_appVariables.m_oScanObject != null && m_appVariables.m_oScanObject.m_bMail)
                            {
                                m_uiFolderItemsCount = processMsgMail(edbFolder.m_dtabItems, edbFolder.strMailboxId, edbFolder.strFolderID, p_oGetParams);
                            }
                        }
                    }
                    else
                    {
                        // Recovery mode turns on EML generation. The flag is not reset afterwards,
                        // so it stays on for later reads.
                        if (p_oGetParams != null)
                            if (p_oGetParams.EnumMode.Equals(Mode.Recovery))
                                m_appVariables.m_generateEmlFile = true;

                        // GetParams travel to readFolderMessages inside ThreadParams.
                        ThreadParams objParam = new ThreadParams(edbFolder);
                        if (p_oGetParams != null)
                            objParam.objGetParams = p_oGetParams;
                        m_uiFolderItemsCount = readFolderMessages(objParam);
                    }
                }
            }
            catch (System.Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            finally
            {
            }
            return m_uiFolderItemsCount;
        }

        private void getMessageFromOffset(EdbMessageOffset p_edbMsgOffset, string p_messageId)
        {
            try
            {
                if (m_appVariables.isStopEventRaised) return;
                // The offset's table name is mapped to a table id, and the id to its EdbTable. A
                // name missing from the map throws on the unboxing cast and is logged.
                int i = (int)m_appVariables.m_hshTabNameMap[p_edbMsgOffset.m_TableName];
                EdbTable f_objDatabaseTable = (EdbTable)m_appVariables.m_hshEDBTable[i];

                MsgParam mspm = new MsgParam();
                // A fresh MsgParam is attached to the table before it reads the message at the
                // given offset.
                f_objDatabaseTable.m_objParam = mspm;
                if (f_objDatabaseTable != null)
                    f_objDatabaseTable.getMessageFromOffset(p_edbMsgOffset);
            }
            catch (System.Exception objException)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.StackTrace.ToString());
            }
        }
        #endregion
        #region IReader2 Implemetnation
        public string GetReaderSubType()
        {
            // Fixed subtype string, the same tag Serialize writes first.
            return "2007";
        }

        /// <summary>
        /// This method returns the GUID per instance, object should already have initilised the variabe
        ///  with instance guid
        /// </summary>
        /// <returns>Guid</returns>
        public Guid GetReaderGuid()
        {
            // Returns the GUID set by a constructor or by DeSerialize.
            return m_ReaderGuid;
        }

        public bool Scan(ScanParams p_objScanParams)
        {
            // The skip-system-folders choice is recorded first, so it is set even if the scan
            // later fails.
            m_appVariables.m_SkipSystemFolder = p_objScanParams.m_bSkipSystemFolders;
            Boolean bResult = false;
            SysReader2CommanMethods objReaderMethods = null;
            scanObject oObject = null;
            try
            {
                EdbEngine.ObjectHolder.m_objLogFile.Info("Scan->Start");
                // With no destination path the scan returns false without reading anything.
                if (String.IsNullOrEmpty(m_strDestFolderPath)) return false;
                m_AttachFilter = null;

                // The attachment filter for item events during the scan comes from the scan's
                // GetParams when present.
                if (p_objScanParams.m_objGetParams != null)
                    m_AttachFilter = p_objScanParams.m_objGetParams.AttachFilter;

                // Copies the constructor's path into the shared variables, which the tables and
                // helper read.
                m_appVariables.m_strEdbPath = m_strEdbPath;
                m_appVariables.m_totalNumThreads = p_objScanParams.m_iNumOfThreadsInPool;
                objReaderMethods = new SysReader2CommanMethods();
                oObject = new scanObject();
                // The scanObject records which item kinds are in scope. Every read path tests its
                // flags, such as m_bMail or m_bCalendar, before decoding a row.
                objReaderMethods.GetScanObject(p_objScanParams.m_ObjScanObjectList, ref oObject);
                m_appVariables.m_oScanObject = oObject;
                objReaderMethods = null;


                // Recovery mode turns on EML generation for the mail events raised during the
                // scan.
                if (p_objScanParams.m_objMode == Mode.Recovery) m_appVariables.m_generateEmlFile = true;

                if (!String.IsNullOrEmpty(m_appVariables.m_strEdbPath))
                {
                    System.IO.FileInfo oFileInfo = new System.IO.FileInfo(m_appVariables.m_strEdbPath);
                    // File size in whole gigabytes by integer division, so a 3.5 GB file gives 3
                    // and a 900 MB file gives 0.
                    long lFileSize = oFileInfo.Length / (1024 * 1024 * 1024);
                    EdbEngine.ObjectHolder.m_objLogFile.Error("Exchange version : 2007");
                    EdbEngine.ObjectHolder.m_objLogFile.Error("File Size : " + lFileSize.ToString());
                    if (lFileSize >= 0)
                        m_appVariables.m_bIsLargeFile = true;
                }

                // An advance scan hands parsing to the helper's ProcessAdvanceScan and forwards
                // its progress through EdbEngine_UpdateScanStatus. The handler is attached again
                // on each call of Scan.
                if (p_objScanParams.m_objScanType == ScanType.AdvanceScan)
                {
                    m_appVariables.m_bIsAdvanceScanInProgress = true;
                    m_appVariables.m_bIsAdvanceScan = true;
                    m_appVariables.m_objHelper.updateScanStatus += new EdbHelper.ScanStatusUpdateHandler(EdbEngine_UpdateScanStatus);
                    if (m_appVariables.m_objHelper.ProcessAdvanceScan())
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Info("Before folder operation in advance scan");
                        bResult = true;
                        // Folder events are raised only after the helper succeeds. With the
                        // advance flag set, readMailboxFolders first totals the folders for
                        // progress reporting.
                        readMailboxFolders(m_appVariables.isPublicFolderScan, true, false, null);
                        if (eGetPercentage != null)
                            eGetPercentage(100);
                        GC.Collect();
                    }
                    else
                    {
                        bResult = false;
                    }
                    // The in-progress flag is cleared whether the helper succeeded or not.
                    // readFolderMessages reads it to report row totals.
                    m_appVariables.m_bIsAdvanceScanInProgress = false;
                }
                else
                {
                    // A quick scan starts with the catalogue table at root page 24.
                    // m_hshTabNameMap is consulted right after this read to choose between
                    // public-folder and mailbox mode.
                    EdbTable objHeiarchyTable = new EdbTable(m_appVariables);
                    objHeiarchyTable.m_strTableName = "MSysObjects";
                    objHeiarchyTable.m_i32RootPgNo = 24;
                    objHeiarchyTable.ReadTable(true);
                    if (eGetPercentage != null)
                        eGetPercentage(40);
                    // A database with no table named "Mailbox" is treated as a public-folder
                    // store.
                    if (!m_appVariables.m_hshTabNameMap.ContainsKey("Mailbox"))
                        m_appVariables.isPublicFolderScan = true;
                    else
                        m_appVariables.isPublicFolderScan = false;

                    //if server version is exchange standard
                    if (m_appVariables.isPublicFolderScan)
                    {
                        // The single public store is kept at key 0. GetAllMailBoxes, findFolder
                        // and readMailboxFolders look it up there.
                        EDBPublicFolder objPublicFolder = new EDBPublicFolder(m_appVariables);
                        m_appVariables.hshEDBPublicFolder[0] = objPublicFolder;
                    }
                    if (!m_appVariables.isPublicFolderScan)
                    {
                        if (m_appVariables.m_hshTabNameMap.ContainsKey("Mailbox"))
                        {
                            // The Mailbox table's id comes from the name map. The table is read
                            // only if that id is in the table hash.
                            int tableID = (int)m_appVariables.m_hshTabNameMap["Mailbox"];
                            if (m_appVariables.m_hshEDBTable.ContainsKey(tableID))
                            {
                                EdbTable objTab = (EdbTable)m_appVariables.m_hshEDBTable[tableID];
                                objTab.ReadTable(true);
                            }

                        }
                        else
                        {
                            throw new EdbException(((uint)EdbErrorCodes.MAILBOX_TABLE_NOT_FOUND), "Could find Mailbox repository");
                        }
                        // An empty mailbox hash is only logged; the scan goes on to read folders.
                        if (m_appVariables.hshMailbox.Count == 0)
                        {
                            EdbEngine.ObjectHolder.m_objLogFile.Error("No Mailboxes found");
                        }
                        else
                        {
                            EdbEngine.ObjectHolder.m_objLogFile.Error("Mailboxes " + m_appVariables.hshMailbox.Count.ToString());
                        }
                    }
                    if (eGetPercentage != null)
                        eGetPercentage(60);
                    string strFileName = "";

                    System.IO.StreamReader objStrReader = null;
                    try
                    {
                        // When ReadFromCSV is true, field-name mappings are loaded from a CSV file
                        // next to the EDB file. A missing setting converts to false.
                        bool bError = Convert.ToBoolean(System.Configuration.ConfigurationManager.AppSettings.Get("ReadFromCSV"));

                        if (bError)
                        {
                            strFileName = m_appVariables.m_strEdbPath;
                            // The four characters from the last dot are swapped for ".CSV", so
                            // D:\data\priv1.edb becomes D:\data\priv1.CSV. A path with no dot
                            // throws, and the catch below logs it and the scan goes on.
                            strFileName = strFileName.Remove(strFileName.LastIndexOf("."), 4);
                            strFileName += ".CSV";
                            if (File.Exists(strFileName))
                            {
                                objStrReader = new StreamReader(strFileName);
                                while (objStrReader.EndOfStream != true)
                                {
                                    string sLine = objStrReader.ReadLine();
                                    // Each line needs at least three comma-separated fields. Field
                                    // 0 upper-cased maps to field 2, and field 1 upper-cased maps
                                    // to both field 2 and field 0. A shorter line throws, which
                                    // stops reading the rest of the file.
                                    string[] sFieldNames = sLine.Split(',');

                                    m_appVariables.fromFieldMapping_1.Add(sFieldNames[0].ToUpper(), sFieldNames[2]);
                                    m_appVariables.fromFieldMapping_2.Add(sFieldNames[1].ToUpper(), sFieldNames[2]);
                                    m_appVariables.fromFieldMapping_3.Add(sFieldNames[1].ToUpper(), sFieldNames[0]);
                                }
                            }
                        }


                    }
                    catch (System.Exception ex)
                    {
                        // CSV problems are logged without failing the scan.
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                    }
                    finally
                    {
                        if (strFileName != null) strFileName = null;
                        // The reader is closed in finally, so the file is released after an error
                        // as well.
                        if (objStrReader != null)
                        {
                            objStrReader.Close();
                            objStrReader.Dispose();
                        }
                    }
                    // The Folders table must be present. Without it an EdbException is thrown, the
                    // outer catch logs it, and Scan returns false.
                    if (m_appVariables.m_hshTabNameMap.ContainsKey("Folders"))
                    {
                        int tableID = (int)m_appVariables.m_hshTabNameMap["Folders"];
                        if (m_appVariables.m_hshEDBTable.ContainsKey(tableID))
                        {
                            EdbTable objTab = (EdbTable)m_appVariables.m_hshEDBTable[tableID];
                            objTab.ReadTable(true);
                        }
                    }
                    else
                    {
                        throw new EdbException(((uint)EdbErrorCodes.FOLDER_TABLE_NOT_FOUND), "Could find Folder repository");
                    }
                    m_appVariables.m_objHelper.RemoveEmptyMailbox();


                    // In a quick scan, mailbox and folder events are raised for the whole store
                    // without the advance folder count.
                    readMailboxFolders(m_appVariables.isPublicFolderScan, false, false, null);

                    if (eGetPercentage != null)
                        eGetPercentage(100);

                    // Success is reported only after every table read and the folder walk have
                    // finished without an exception.
                    bResult = true;
                }
            }
            catch (System.Exception objException)
            {
                // Any failure above, including a missing Mailbox or Folders table, returns false.
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.StackTrace.ToString());
                bResult = false;
            }
            finally
            {
            }
            return bResult;
        }

        public void readMailboxFolders(Boolean p_isPublicStore, Boolean p_isAdvanceScan, Boolean p_isDeserializeCall, string p_mailboxKey)
        {
            // Raises mailbox and folder events for a store. Public mode reports the public store
            // and walks the folders under two fixed keys. Private mode reads all mailboxes, only
            // those named in the MailboxName setting, or, for a deserialize call, just
            // p_mailboxKey.
            EDBPublicFolder edbPublicFolder = null;
            Mailbox objMailbox = null; ;
            EdbFolder ipmRoot = null;
            EdbFolder nonIpmRoot = null;
            try
            {
                if (m_appVariables.isStopEventRaised) return;
                // Only an advance scan totals the folders first, because only
                // readFoldersForAdvanceScan uses the total for percentages.
                if (p_isAdvanceScan) getTotalFolderCount(p_isPublicStore);
                #region PublicStore
                if (p_isPublicStore)
                {
                    try
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error("Reading Public Folders 2007");
                        edbPublicFolder = (EDBPublicFolder)m_appVariables.hshEDBPublicFolder[0];
                        if (edbPublicFolder != null)
                        {
                            if (m_appVariables.isStopEventRaised) return;
                            // A deserialize call skips the mailbox event, since the caller already
                            // knows the mailbox.
                            if (!p_isDeserializeCall)
                            {
                                if (eGetMailbox != null)
                                {
                                    objMailbox = new Mailbox(new MailboxID(m_ReaderGuid.ToString(), edbPublicFolder.strPublicFolderId), edbPublicFolder.Name);
                                    objMailbox.m_isPublicStore = true;
                                    eGetMailbox(objMailbox);
                                }
                            }
                            // A missing root is only logged. The other root is still walked if
                            // present.
                            if (!edbPublicFolder.PublicFolders.Contains("0100000000000006"))
                            {
                                EdbEngine.ObjectHolder.m_objLogFile.Info("IPM Folder not found.");
                            }
                            if (!edbPublicFolder.PublicFolders.Contains("0100000000000009"))
                            {
                                EdbEngine.ObjectHolder.m_objLogFile.Info("NON_IPM Folder not found.");
                            }
                            if (edbPublicFolder.PublicFolders.Contains("0100000000000006"))
                            {
                                ipmRoot = (EdbFolder)edbPublicFolder.PublicFolders["0100000000000006"];
                                // Root paths take the form \\store\folder: store "Pub" and folder
                                // "Top" give \\Pub\Top. Child paths add one segment per level.
                                ipmRoot.FolderPath = "\\\\" + edbPublicFolder.Name + "\\" + ipmRoot.strFolderName;
                                // The store id is passed as both mailbox id and parent id, so the
                                // root folders appear directly under the store.
                                raiseFolderEvent(ipmRoot, edbPublicFolder.strPublicFolderId, edbPublicFolder.Name,edbPublicFolder.strPublicFolderId);
                                addSubNodesForPublicFolders(ipmRoot.FolderPath, ref ipmRoot.alistSubFolderIds, ipmRoot.strFolderID, ref edbPublicFolder, p_isAdvanceScan);
                            }
                            if (edbPublicFolder.PublicFolders.Contains("0100000000000009"))
                            {
                                nonIpmRoot = (EdbFolder)edbPublicFolder.PublicFolders["0100000000000009"];
                                EdbEngine.ObjectHolder.m_objLogFile.Error("Completed Reading Folders 1");
                                nonIpmRoot.FolderPath = "\\\\" + edbPublicFolder.Name + "\\" + nonIpmRoot.strFolderName;
                                raiseFolderEvent(nonIpmRoot, edbPublicFolder.strPublicFolderId, edbPublicFolder.Name, edbPublicFolder.strPublicFolderId);
                                addSubNodesForPublicFolders(nonIpmRoot.FolderPath, ref nonIpmRoot.alistSubFolderIds, nonIpmRoot.strFolderID, ref edbPublicFolder, p_isAdvanceScan);
                            }
                        }
                        EdbEngine.ObjectHolder.m_objLogFile.Error("Completed Reading Folders 2");
                    }
                    catch (System.Exception exp)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
                    }
                    finally
                    {
                    }
                }
                #endregion PublicStore
                else
                {
                    #region NormalMailBoxes
                    string[] sMailboxSpecified = null;
                    // MailboxName, when set, is a comma-separated list matched case-insensitively
                    // against strMailBoxName. Spaces around commas are kept, so "A, B" matches "A"
                    // and " B".
                    string sMailbox = System.Configuration.ConfigurationManager.AppSettings.Get("MailboxName");
                    if (!String.IsNullOrEmpty(sMailbox))
                        sMailboxSpecified = sMailbox.Split(',');

                    if (!p_isDeserializeCall)
                    {
                        if (sMailboxSpecified != null)
                        {
                            // Each listed name is compared with every mailbox. A mailbox that two
                            // listed names match is read twice.
                            foreach (string smailbox in sMailboxSpecified)
                            {
                                foreach (String key in m_appVariables.hshMailbox.Keys)
                                {
                                    EdbMailbox edbMailbox = (EdbMailbox)m_appVariables.hshMailbox[key];
                                    if (edbMailbox.strMailBoxName.Equals(smailbox, StringComparison.OrdinalIgnoreCase))
                                        readPrivateStoreMailbox(key, p_isAdvanceScan, p_isDeserializeCall);
                                }
                            }
                        }
                        else
                        {
                            foreach (String key in m_appVariables.hshMailbox.Keys)
                            {
                                readPrivateStoreMailbox(key, p_isAdvanceScan, p_isDeserializeCall);
                            }
                        }
                    }
                    else
                    {
                        // A deserialize call reads only the requested mailbox key, as
                        // GetAllFolders asks.
                        readPrivateStoreMailbox(p_mailboxKey, p_isAdvanceScan, p_isDeserializeCall);

                    }
                    #endregion NormalMailBoxes
                }
            }
            catch (System.Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            finally
            {
                edbPublicFolder = null;
                objMailbox = null;
                ipmRoot = null;
                nonIpmRoot = null;
            }
        }

        private void readPrivateStoreMailbox(string key, Boolean p_isAdvanceScan, Boolean p_isDeserializeCall)
        {
            try
            {
                string mailName;
                // The mailbox entry is taken by key. An unknown key gives no entry, the next use
                // throws, and the catch logs it.
                EdbMailbox edbMailbox = (EdbMailbox)m_appVariables.hshMailbox[key];
                if (m_appVariables.isStopEventRaised) return;
                if (!p_isDeserializeCall)
                {
                    if (eGetMailbox != null)
                    {
                        // Mailboxes whose names contain "/o" are neither reported nor walked; the
                        // walk below applies the same test to the cleaned name.
                        if (!edbMailbox.strMailBoxName.Contains("/o") && !edbMailbox.strMailBoxName.Contains("/ou"))
                        {
                            Mailbox objMailbox = new Mailbox(new MailboxID(m_ReaderGuid.ToString(), edbMailbox.strMailBoxId), edbMailbox.strMailBoxName);
                            eGetMailbox(objMailbox);
                        }
                    }
                }
                // If the name contains a NUL character anywhere, its last character is dropped, so
                // "Sales\0" becomes "Sales". The name is then trimmed.
                if (edbMailbox.strMailBoxName.Contains("\0"))
                {
                    mailName = edbMailbox.strMailBoxName.Remove(edbMailbox.strMailBoxName.Length - 1);
                }
                else
                    mailName = edbMailbox.strMailBoxName;

                mailName = mailName.Trim();

                if (!mailName.Contains("/o") && !mailName.Contains("/ou"))
                {
                    // Top-level folders come from the mailbox's own list of sub-folder ids. Each
                    // gets the path \\name\folder, is raised, and has its subtree walked by
                    // addSubNodes.
                    if (edbMailbox.alistSubFolderIds.Count != 0)
                    {
                        for (int j = 0; j < edbMailbox.alistSubFolderIds.Count; j++)
                        {
                            EdbFolder edbFolder = (EdbFolder)edbMailbox.MailBoxFolders[edbMailbox.alistSubFolderIds[j].ToString()];
                            if (edbFolder != null)
                            {
                                edbFolder.FolderPath = "\\\\" + mailName + "\\" + edbFolder.strFolderName;
                                // The mailbox id is passed as the parent id, so top-level folders
                                // appear directly under the mailbox.
                                raiseFolderEvent(edbFolder, edbMailbox.strMailBoxId, edbMailbox.strMailBoxName, edbMailbox.strMailBoxId);
                                addSubNodes(edbFolder.FolderPath, ref edbFolder.alistSubFolderIds, mailName, edbFolder.strFolderID, ref edbMailbox, p_isAdvanceScan);
                            }
                        }
                    }
                }
            }
            catch (System.Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
        }
        public void getTotalFolderCount(Boolean p_isPublicStore)
        {
            try
            {
                #region Public Store
                // Public mode counts the two roots and every descendant, but only when both roots
                // exist; otherwise nothing is added to the total.
                if (p_isPublicStore)
                {
                    try
                    {
                        EDBPublicFolder edbPublicFolder = (EDBPublicFolder)m_appVariables.hshEDBPublicFolder[0];
                        if (edbPublicFolder != null)
                        {
                            if (!edbPublicFolder.PublicFolders.Contains("0100000000000006"))
                            {
                                return;
                            }
                            if (!edbPublicFolder.PublicFolders.Contains("0100000000000009"))
                            {
                                return;
                            }
                            EdbFolder IpmRoot = (EdbFolder)edbPublicFolder.PublicFolders["0100000000000006"];
                            EdbFolder NonIpmRoot = (EdbFolder)edbPublicFolder.PublicFolders["0100000000000009"];


                            //IpmRoot
                            m_totalFoldersInEDB++;

                            //Non Ipm Root
                            m_totalFoldersInEDB++;
                            // The counting overload walks each root's subtree and adds one for
                            // every folder found in the store.
                            addSubNodesForPublicFolders(ref IpmRoot.alistSubFolderIds, ref edbPublicFolder);
                            addSubNodesForPublicFolders(ref NonIpmRoot.alistSubFolderIds, ref edbPublicFolder);
                        }
                    }
                    catch (System.Exception exp)
                    {
                    }
                    finally
                    {
                    }
                }
                #endregion PublicStore
                else
                {
                    // Private mode counts each top-level folder and its descendants in every
                    // mailbox. The name filters readMailboxFolders applies are not applied here,
                    // so the total can exceed the folders actually walked.
                    foreach (String key in m_appVariables.hshMailbox.Keys)
                    {
                        if (m_appVariables.isStopEventRaised) { break; }
                        EdbMailbox edbMailbox = (EdbMailbox)m_appVariables.hshMailbox[(object)key];
                        try
                        {
                            // An error in one mailbox is dropped silently, and counting goes on
                            // with the next mailbox.
                            if (edbMailbox.alistSubFolderIds.Count != 0)
                            {
                                for (int j = 0; j < edbMailbox.alistSubFolderIds.Count; j++)
                                {
                                    EdbFolder edbFolder = (EdbFolder)edbMailbox.MailBoxFolders[edbMailbox.alistSubFolderIds[j].ToString()];
                                    if (edbFolder != null)
                                    {
                                        m_totalFoldersInEDB++;
                                        addSubNodes(ref edbFolder.alistSubFolderIds, ref edbMailbox);
                                    }
                                }
                            }
                        }
                        catch (System.Exception exp)
                        {
                        }
                        finally
                        {
                        }
                    }
                }
            }
            catch (System.Exception exp)
            {
            }
            finally
            {
            }
        }

        public void addSubNodesForPublicFolders(ref ArrayList p_alistSubNodeIds, ref EDBPublicFolder p_objMailbox)
        {
            // Counts each sub-folder that the store knows and recurses into its children. Unknown
            // ids are skipped, and an error on one id is dropped so the next id is still tried.
            int i = 0;
            while (i < p_alistSubNodeIds.Count)
            {
                try
                {
                    // A stop request ends this level; the recursive callers above check the flag
                    // again on their own next iteration.
                    if (m_appVariables.isStopEventRaised) return;
                    if (p_objMailbox.PublicFolders.Contains(p_alistSubNodeIds[i].ToString()))
                    {
                        EdbFolder edbFolder = (EdbFolder)p_objMailbox.PublicFolders[p_alistSubNodeIds[i]];
                        if (edbFolder != null)
                        {
                            m_totalFoldersInEDB++;
                            if (edbFolder.alistSubFolderIds.Count != 0)
                                addSubNodesForPublicFolders(ref edbFolder.alistSubFolderIds, ref p_objMailbox);
                        }
                    }
                }
                catch (System.Exception exp)
                {
                }
                finally
                {
                }
                i++;
            }
        }

        public void addSubNodes(ref ArrayList p_alistSubNodeIds, ref EdbMailbox p_objMailbox)
        {
            try
            {
                // Counts mailbox folders as the public variant does. The catch sits outside the
                // loop, so an error stops the count of the remaining siblings at this level.
                for (int i = 0; i < p_alistSubNodeIds.Count; i++)
                {
                    if (m_appVariables.isStopEventRaised) { break; }
                    if (p_objMailbox.MailBoxFolders.Contains(p_alistSubNodeIds[i].ToString()))
                    {
                        EdbFolder edbFolder = (EdbFolder)p_objMailbox.MailBoxFolders[p_alistSubNodeIds[i]];
                        if (edbFolder != null)
                        {
                            m_totalFoldersInEDB++;
                            if (edbFolder.alistSubFolderIds.Count != 0)
                                addSubNodes(ref edbFolder.alistSubFolderIds, ref p_objMailbox);
                        }
                    }
                }
            }
            catch (System.Exception exp)
            {
            }
            finally
            {
            }
        }

        public void addSubNodesForPublicFolders(string p_currentFolderPath, ref ArrayList p_alistSubNodeIds, string p_parentFolderId, ref EDBPublicFolder p_objMailbox, Boolean p_isAdvanceScan)
        {
            // Debug logging of the child count, current path and store size.
            EdbEngine.ObjectHolder.m_objLogFile.Debug("Folder Count" + p_alistSubNodeIds.Count.ToString());
            EdbEngine.ObjectHolder.m_objLogFile.Debug("Folder Path" + p_currentFolderPath);
            EdbEngine.ObjectHolder.m_objLogFile.Debug("Mailbox" + p_objMailbox.PublicFolders.Count.ToString());
            int i = 0;
            while (i < p_alistSubNodeIds.Count)
            {
                try
                {
                    if (m_appVariables.isStopEventRaised) return;
                    // Ids that the store does not hold are skipped without a folder event.
                    if (p_objMailbox.PublicFolders.Contains(p_alistSubNodeIds[i].ToString()))
                    {
                        EdbFolder edbFolder = (EdbFolder)p_objMailbox.PublicFolders[p_alistSubNodeIds[i]];
                        if (edbFolder != null)
                        {
                            // Each child's path is its parent's path plus its name: \\Pub\Top
                            // becomes \\Pub\Top\Sub. The path is written onto the EdbFolder, so
                            // later reads report it.
                            edbFolder.FolderPath = p_currentFolderPath + "\\" + edbFolder.strFolderName;
                            // The parent folder id is passed so the caller can rebuild the tree.
                            raiseFolderEvent(edbFolder, p_objMailbox.strPublicFolderId, p_objMailbox.Name, p_parentFolderId);
                            //We need to recursively call The subnode function to retrieve all The subnotes
                            if (edbFolder.alistSubFolderIds.Count != 0)
                                addSubNodesForPublicFolders(edbFolder.FolderPath, ref edbFolder.alistSubFolderIds, edbFolder.strFolderID, ref p_objMailbox, p_isAdvanceScan);
                        }
                    }
                }
                catch (System.Exception exp)
                {
                    // An error on one folder is logged, and the loop moves to the next id.
                    EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                    EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
                }
                finally
                {
                }
                i++;
            }
        }

        public void addSubNodes(string p_currentFolderPath, ref ArrayList p_alistSubNodeIds, string mailBoxName, string p_parentFolderId, ref EdbMailbox p_objMailbox, Boolean p_isAdvanceScan)
        {
            try
            {
                EdbEngine.ObjectHolder.m_objLogFile.Debug("Folder Count" + p_alistSubNodeIds.Count.ToString());
                EdbEngine.ObjectHolder.m_objLogFile.Debug("Folder Path" + p_currentFolderPath);
                EdbEngine.ObjectHolder.m_objLogFile.Debug("Mailbox" + p_objMailbox.strMailBoxName);
                // Walks a mailbox subtree, raising a folder event for each folder and setting
                // paths as the public variant does. The catch sits outside the loop, so an error
                // ends the walk of the remaining siblings at this level.
                for (int i = 0; i < p_alistSubNodeIds.Count; i++)
                {
                    if (m_appVariables.isStopEventRaised) { break; }
                    // Ids that the mailbox does not hold are skipped without a folder event.
                    if (p_objMailbox.MailBoxFolders.Contains(p_alistSubNodeIds[i].ToString()))
                    {
                        EdbFolder edbFolder = (EdbFolder)p_objMailbox.MailBoxFolders[p_alistSubNodeIds[i]];
                        if (edbFolder != null)
                        {
                            // The path is the parent's path plus this folder's name, and the
                            // parent id below is the folder this call was made for.
                            edbFolder.FolderPath = p_currentFolderPath + "\\" + edbFolder.strFolderName;
                            raiseFolderEvent(edbFolder, p_objMailbox.strMailBoxId, p_objMailbox.strMailBoxName, p_parentFolderId);
                            //We need to recursively call The subnode function to retrieve all The subnotes
                            if (edbFolder.alistSubFolderIds.Count != 0)
                                addSubNodes(edbFolder.FolderPath, ref edbFolder.alistSubFolderIds, mailBoxName, edbFolder.strFolderID, ref p_objMailbox, p_isAdvanceScan);
                        }
                    }
                }
            }
            catch (System.Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
        }

        private void readFoldersForAdvanceScan(EdbFolder p_edbFolder)
        {
            // Reads all items of one folder and stores its completion in m_HashFolderIdNdItemCount
            // under the folder id, so raiseFolderEvent can replay it. It then raises the
            // completion and moves progress between 50 and 100.
            ThreadParams objParam = null;
            uint msgCount = 0;
            try
            {
                if (p_edbFolder != null)
                {
                    try
                    {
                        objParam = new ThreadParams(p_edbFolder);
                        // readFolderMessages returns the folder's row total here, because the
                        // advance-scan-in-progress flag is set during this phase.
                        msgCount = readFolderMessages(objParam);
                        ClsFolderCompletion objFolderCompletion = new ClsFolderCompletion();
                        objFolderCompletion.m_objFolderID = new FolderID(m_ReaderGuid.ToString(), p_edbFolder.strMailboxId, p_edbFolder.strFolderID);
                        objFolderCompletion.m_uiFolderItemsCnt = msgCount;
                        FolderID objFolderId = objFolderCompletion.m_objFolderID;
                        m_appVariables.m_HashFolderIdNdItemCount.Add(p_edbFolder.strFolderID, objFolderCompletion);
                        // Sets the folder type on the completion's id. Unlike
                        // SetFolderTypeInFolderID, IPF.Note maps to Mail and unknown classes map
                        // to Other.
                        switch (p_edbFolder.strContainerClass)
                        {
                            case "IPF.Appointment":
                                objFolderId.m_FolderType = (int)FolderType.Calendar;
                                break;
                            case "IPF.Contact":
                                objFolderId.m_FolderType = (int)FolderType.Contacts;
                                break;
                            case "IPF.Journal":
                                objFolderId.m_FolderType = (int)FolderType.Journals;
                                break;
                            case "IPF.StickyNote":
                                objFolderId.m_FolderType = (int)FolderType.Notes;
                                break;
                            case "IPF.Task":
                                objFolderId.m_FolderType = (int)FolderType.Tasks;
                                break;
                            case "IPF.Note":
                                objFolderId.m_FolderType = (int)FolderType.Mail;
                                break;
                            default:
                                objFolderId.m_FolderType = (int)FolderType.Other;
                                break;
                        }
                        if (eFolderItemsCompletion != null)
                            eFolderItemsCompletion(objFolderCompletion);
                        m_currentFolderCountInEDB++;
                        // Progress covers the second half of the range: 10 of 40 folders gives 10
                        // * 50 / 40 = 12 and reports 62, and the last folder reports 100.
                        int percentage = (m_currentFolderCountInEDB * 50) / m_totalFoldersInEDB;
                        if (eGetPercentage != null)
                            eGetPercentage(50 + percentage);
                    }
                    catch (System.Exception exp)
                    {
                        // A failure while reading or reporting one folder is logged. The
                        // completion and progress update for that folder are then skipped.
                        EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
                    }
                    finally
                    {
                    }
                }
            }
            catch (System.Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            finally
            {
                objParam = null;

            }
        }

        /// <summary>
        /// To raise the folder found event for the passed folder
        /// </summary>
        /// <param name="p_edbFolder"></param>
        private void raiseFolderEvent(EdbFolder p_edbFolder, string p_mailboxID,string p_mailboxName, string p_parentFolderId)
        {
            Folder objFolder = null;
            ClsFolderCompletion objFC = null;
            try
            {
                // A stop request raises no folder events.
                if (m_appVariables.isStopEventRaised) return;
                if (eGetFolder != null)
                {
                    // The Folder carries the store or mailbox name, the parent id, the
                    // system-folder flag and the item count taken from ContentCount.
                    objFolder = new Folder(new FolderID(m_ReaderGuid.ToString(), p_mailboxID, p_edbFolder.strFolderID), p_mailboxName, p_parentFolderId, p_edbFolder.strFolderName, p_edbFolder.IsSystemFolder);
                    objFolder.m_folderPath = p_edbFolder.FolderPath;
                    objFolder.FolderItemCount = p_edbFolder.ContentCount;
                    // Container class sets the type on both the Folder and its id. Unknown
                    // classes, IPF.Note among them, map to Mail here.
                    switch (p_edbFolder.strContainerClass)
                    {
                        case "IPF.Appointment":
                            objFolder.m_FolderType = FolderType.Calendar;
                            objFolder.m_objFolderID.m_FolderType = (int)FolderType.Calendar;
                            break;
                        case "IPF.Contact":
                            objFolder.m_FolderType = FolderType.Contacts;
                            objFolder.m_objFolderID.m_FolderType = (int)FolderType.Contacts;
                            break;
                        case "IPF.Journal":
                            objFolder.m_FolderType = FolderType.Journal;
                            objFolder.m_objFolderID.m_FolderType = (int)FolderType.Journal;
                            break;
                        case "IPF.StickyNote":
                            objFolder.m_FolderType = FolderType.Note;
                            objFolder.m_objFolderID.m_FolderType = (int)FolderType.Note;
                            break;
                        case "IPF.Task":
                            objFolder.m_FolderType = FolderType.Task;
                            objFolder.m_objFolderID.m_FolderType = (int)FolderType.Task;
                            break;
                        default:
                            objFolder.m_FolderType = FolderType.Mail;
                            objFolder.m_objFolderID.m_FolderType = (int)FolderType.Mail;
                            break;
                    }
                    eGetFolder(objFolder);
                    // In an advance scan the stored completion for this folder is replayed right
                    // after the folder event, so subscribers get items counted earlier by the
                    // helper.
                    if (m_appVariables.m_HashFolderIdNdItemCount.ContainsKey(p_edbFolder.strFolderID))
                    {
                        if (m_appVariables.m_bIsAdvanceScan)
                        {
                            objFC = new ClsFolderCompletion();
                            objFC = (ClsFolderCompletion)m_appVariables.m_HashFolderIdNdItemCount[p_edbFolder.strFolderID];
                            if (eFolderItemsCompletion != null)
                                eFolderItemsCompletion(objFC);
                        }
                    }
                }
            }
            catch (System.Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            finally
            {
                objFolder = null;
                objFC = null;
            }
        }

        private void f_objFolderTab_eGetFolder(object p_obj)
        {
            try
            {
                // Forwards a folder object to eGetFolder. A subscriber exception is logged and
                // does not reach the caller.
                if (eGetFolder != null)
                    eGetFolder(p_obj);
            }
            catch (System.Exception fex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(fex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(fex.StackTrace);
            }
        }

        private void f_objMailboxTab_eGetMailbox(object p_obj)
        {
            try
            {
                // Forwards a mailbox object to eGetMailbox unless a stop has been requested. A
                // subscriber exception is logged.
                if (m_appVariables.isStopEventRaised) return;
                if (eGetMailbox != null)
                    eGetMailbox(p_obj);
            }
            catch (System.Exception mex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(mex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(mex.StackTrace);
            }
        }

        internal void EdbEngine_UpdateScanStatus(int p_intPer)
        {
            try
            {
                // Forwards the helper's progress to eGetPercentage. Any subscriber exception is
                // swallowed so it cannot end the advance scan.
                if (eGetPercentage != null)
                    eGetPercentage(p_intPer);
            }
            catch
            {
            }
        }

        #region Journal Entry Raise Methods

        private void raiseJournalEvent(string p_mailboxID, string p_folderId, string p_messageID, JournalItem p_JournalItem, string p_folderPath, string p_containerClass)
        {
            try
            {
                // Stamps a new JournalID and the folder path on the item, then raises
                // eventJournalFound only when journals are in scope. The id is replaced whenever
                // there is a subscriber, even if journals are excluded.
                if (m_appVariables.isStopEventRaised) return;
                if (eventJournalFound != null)
                {
                    p_JournalItem.Journal_ID = new JournalID(m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    p_JournalItem.FolderPath = p_folderPath;

                    FolderID objFolderId = p_JournalItem.Journal_ID.m_objFolderID;
                    // The folder type is set on the item's own FolderID.
                    SetFolderTypeInFolderID(ref objFolderId, p_containerClass);
                    if (m_appVariables.m_oScanObject != null && m_appVariables.m_oScanObject.m_bJournal)
                        if (eventJournalFound != null)
                            eventJournalFound(p_JournalItem);

                }
            }
            catch (System.Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
        }

        #endregion Journal Entry Raise Methods

        #region Note Entry Raise Methods

        private void raiseNoteEvent(string p_mailboxID, string p_folderId, string p_messageID, NoteItem p_NoteItem, string p_folderPath, string p_containerClass)
        {
            try
            {
                // Same steps as raiseJournalEvent for notes, gated by m_bNote.
                if (m_appVariables.isStopEventRaised) return;
                if (eventNoteFound != null)
                {
                    p_NoteItem.Note_ID = new NoteID(m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    p_NoteItem.FolderPath = p_folderPath;

                    FolderID objFolderId = p_NoteItem.Note_ID.m_objFolderID;
                    SetFolderTypeInFolderID(ref objFolderId, p_containerClass);
                    if (m_appVariables.m_oScanObject != null && m_appVariables.m_oScanObject.m_bNote)
                        if (eventNoteFound != null)
                            eventNoteFound(p_NoteItem);
                }
            }
            catch (System.Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
        }

        #endregion Note Entry Raise Methods

        #region Tasky Entry Raise Methods

        private void raiseTaskEvent(string p_mailboxID, string p_folderId, string p_messageID, TaskItem p_TaskItem, string p_folderPath, string p_containerClass)
        {
            try
            {
                // Same steps as raiseJournalEvent for tasks, gated by m_bTask.
                if (m_appVariables.isStopEventRaised) return;
                if (eventTaskFound != null)
                {
                    p_TaskItem.Task_ID = new TaskID(m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    p_TaskItem.FolderPath = p_folderPath;

                    FolderID objFolderId = p_TaskItem.Task_ID.m_objFolderID;
                    SetFolderTypeInFolderID(ref objFolderId, p_containerClass);
                    if (m_appVariables.m_oScanObject != null && m_appVariables.m_oScanObject.m_bTask)
                        if (eventTaskFound != null)
                            eventTaskFound(p_TaskItem);
                }
            }
            catch (System.Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
        }

        #endregion Tasky Entry Raise Methods

        #region Calendar Entry Raise Methods

        private void raiseCalendarEvent(string p_mailboxID, string p_folderId, string p_messageID, AppointmentItem p_CalItem, string p_folderPath, string p_containerClass)
        {
            try
            {
                // Same steps as raiseJournalEvent for appointments, gated by m_bCalendar.
                if (m_appVariables.isStopEventRaised) return;
                if (eventCalendarFound != null)
                {
                    p_CalItem.Appointment_ID = new AppointmentID(m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    p_CalItem.FolderPath = p_folderPath;

                    FolderID objFolderId = p_CalItem.Appointment_ID.m_objFolderID;
                    SetFolderTypeInFolderID(ref objFolderId, p_containerClass);
                    if (m_appVariables.m_oScanObject != null && m_appVariables.m_oScanObject.m_bCalendar)
                        if (eventCalendarFound != null)
                            eventCalendarFound(p_CalItem);
                }
            }
            catch (System.Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
        }

        #endregion Calendar Entry Raise Methods

        #region Contact Entry Raise Methods

        private void raiseContactEvent(string p_mailboxID, string p_folderId, string p_messageID, ContactItem p_ContactItem, string p_folderPath, string p_containerClass)
        {
            try
            {
                // Same steps as raiseJournalEvent for contacts, gated by m_bContact.
                if (m_appVariables.isStopEventRaised) return;
                if (eventContactFound != null)
                {
                    p_ContactItem.Contact_ID = new ContactID(m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    p_ContactItem.FoldePath = p_folderPath;

                    FolderID objFolderId = p_ContactItem.Contact_ID.m_objFolderID;
                    SetFolderTypeInFolderID(ref objFolderId, p_containerClass);
                    if (m_appVariables.m_oScanObject != null && m_appVariables.m_oScanObject.m_bContact)
                        if (eventContactFound != null)
                            eventContactFound(p_ContactItem);
                }
            }
            catch (System.Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
        }

        #endregion Contact Entry Raise Methods

        #region Distribution List Raise Methods

        private void raiseDistListEvent(string p_mailboxID, string p_folderId, string p_messageID, DistListItem p_ContactItem, string p_folderPath, string p_containerClass)
        {
            try
            {
                // Same steps as raiseJournalEvent for distribution lists, gated by m_bDistList.
                if (m_appVariables.isStopEventRaised) return;
                if (eventDistListFound != null)
                {
                    p_ContactItem.DistList_ID = new DistributionListID(m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    p_ContactItem.FolderPath = p_folderPath;

                    FolderID objFolderId = p_ContactItem.DistList_ID.m_objFolderID;
                    SetFolderTypeInFolderID(ref objFolderId, p_containerClass);
                    if (m_appVariables.m_oScanObject != null && m_appVariables.m_oScanObject.m_bDistList)
                        if (eventDistListFound != null)
                            eventDistListFound(p_ContactItem);
                }
            }
            catch (System.Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
        }

        #endregion Distribution List Raise Methods

        #region Email Raise Methods

        private void raiseEmailEvent(string p_mailboxID, string p_folderId, string p_messageID, Mail p_emailItem, string p_emlFilePath, string p_folderPath, string p_containerClass, GetParams p_objGetParams)
        {
            MailManipulator objManipulator = null;
            SysReader2CommanMethods objReaderMethods = null;
            Boolean isMatching = false;
            try
            {
                if (m_appVariables.isStopEventRaised) return;
                if (p_emailItem != null)
                {
                    // ExtractEml runs for every mail before any scope or filter test. The EML and
                    // folder paths are stamped on the mail only when EML generation is on.
                    m_appVariables.m_objHelper.ExtractEml(p_objGetParams, ref p_emailItem, p_emlFilePath, m_strDestFolderPath);
                    if (m_appVariables.m_generateEmlFile)
                    {
                        p_emailItem.m_strEMLFilePath = p_emlFilePath;
                        p_emailItem.m_strFolderPath = p_folderPath;
                    }
                    // The mail gets a new MailID built from this reader's GUID and the folder's
                    // mailbox and folder ids.
                    p_emailItem.m_objMailID = new MailID(m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    FolderID objFolderId = p_emailItem.m_objMail_ID.m_objFolderID;
                    SetFolderTypeInFolderID(ref objFolderId, p_containerClass);
                    objManipulator = new MailManipulator();
                    // The MD5 value is computed after extraction, so it reflects the mail as
                    // extracted.
                    if (p_emailItem != null)
                        p_emailItem.MD5 = objManipulator.GetMD5Value(p_emailItem);
                    objManipulator = null;

                    // When mail is out of scope nothing is raised, though extraction has already
                    // run.
                    if (m_appVariables.m_oScanObject != null && m_appVariables.m_oScanObject.m_bMail)
                    {
                        try
                        {
                            // With an email filter the mail is raised only when it matches, and
                            // the method returns either way. Without a filter the mail is raised
                            // as it is.
                            if (p_emailItem != null && p_objGetParams != null && p_objGetParams.ObjectFilter != null && p_objGetParams.ObjectFilter.bIsEmailFilter)
                            {
                                objReaderMethods = new SysReader2CommanMethods();
                                objReaderMethods.applyFilter(ref isMatching, p_objGetParams, p_emailItem, MailItemType.Mail);
                                if (isMatching)
                                    if (eGetMail != null)
                                        eGetMail(p_emailItem);
                                return; 
                            }
                            if (eGetMail != null) 
                                eGetMail(p_emailItem);
                        }
                        catch (System.Exception exp)
                        {
                            // A filter or subscriber exception is logged, and the mail is not
                            // raised a second time.
                            EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message + "[GetMail:ApplyFilter]");
                            EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
                        }
                        finally
                        {
                            objReaderMethods = null;
                        }
                    }
                }
            }
            catch (System.Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
        }

        #endregion Email Raise Methods

        /// <summary>
        /// This method sets the folder type in FolderId
        /// </summary>
        /// <param name="p_objFolderID"></param>
        /// <param name="p_containerClass"></param>
        private static void SetFolderTypeInFolderID(ref FolderID p_objFolderID, string p_containerClass)
        {
            try
            {
                // Maps a container class to a folder type on the given id. Classes not listed,
                // IPF.Note among them, map to Default.
                switch (p_containerClass)
                {
                    case "IPF.Appointment":
                        p_objFolderID.m_FolderType = (int)FolderType.Calendar;
                        break;
                    case "IPF.Contact":
                        p_objFolderID.m_FolderType = (int)FolderType.Contacts;
                        break;
                    case "IPF.Journal":
                        p_objFolderID.m_FolderType = (int)FolderType.Journals;
                        break;
                    case "IPF.StickyNote":
                        p_objFolderID.m_FolderType = (int)FolderType.Notes;
                        break;
                    case "IPF.Task":
                        p_objFolderID.m_FolderType = (int)FolderType.Tasks;
                        break;
                    default:
                        p_objFolderID.m_FolderType = (int)FolderType.Default;
                        break;
                }
            }
            catch (System.Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
        }

        /// <summary>
        /// This Method will retrieve the container class from record set and pass it on to respective 
        /// Method for processing
        /// </summary>
        /// <param name="p_edbFolder"></param>
        private uint readFolderMessages(object p_threadDataObject)
        {
            uint uiEmailCount = 0;
            String strContainerClass = null;
            int iTotalMailCount = 0;
            // This try has no catch. An exception outside the row loop reaches the caller, and
            // getFolder and readFoldersForAdvanceScan catch and log it.
            try
            {
                // The attachment date map is cleared for each folder.
                // setDateTimeValueForAttachments removes entries from it as it uses them.
                m_appVariables.m_dictAttachmentIDMap.Clear();

                EdbEngine.ObjectHolder.m_objLogFile.Info("enter  readFolderMessages");
                ThreadParams objParam = (ThreadParams)p_threadDataObject;
                EdbFolder p_edbFolder = objParam.edbFolder;
                GetParams m_objGetParams = objParam.objGetParams;
                if (p_edbFolder != null)
                {
                    if (m_appVariables.isStopEventRaised) return uiEmailCount;
                    // GetFolderItems gives one row per item. Its row count is kept as the total
                    // that advance scans report.
                    DataTable dTable = p_edbFolder.GetFolderItems();
                    if (dTable != null) iTotalMailCount = dTable.Rows.Count;
                    if (dTable != null && dTable.Rows != null)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Info("Total Mails in Folder " + dTable.Rows.Count.ToString());
                        foreach (DataRow row in dTable.Rows)
                        {
                            Boolean bSuccess = false;
                            try
                            {
                                // A stop request ends the row loop; rows already handled stay
                                // counted.
                                if (m_appVariables.isStopEventRaised) { break; }
                                object[] dataRow = row.ItemArray;

                                string size = dataRow[4].ToString();
                                // Rows whose first column is null or empty are skipped and not
                                // counted.
                                if (dataRow[0] != null && !String.IsNullOrEmpty(dataRow[0].ToString()))
                                {
                                    strContainerClass = (string)row["Type"];
                                    if (!String.IsNullOrEmpty(strContainerClass))
                                    {
                                        // Types are compared in upper case. "IPM.Note.SMIME"
                                        // matches no case and falls to the default branch, which
                                        // reads it as mail.
                                        switch (strContainerClass.ToUpper())
                                        {
                                            case "IPM.NOTE":
                                            case "IPM.POST":
                                            case "IPF.NOTE":
                                                if (m_appVariables.m_oScanObject != null && m_appVariables.m_oScanObject.m_bMail)
                                                {
                                                    // A row is counted only when its kind is in scope
                                                    // and its process method reports success.
                                                    bSuccess = processMail(p_edbFolder, row, m_objGetParams);
                                                    if (bSuccess) uiEmailCount++;
                                                }
                                                break;

                                            case "IPM.APPOINTMENT":
                                            case "IPF.APPOINTMENT":
                                            case "IPM.CONFIGURATION.CALENDAR":
                                                if (m_appVariables.m_oScanObject != null && m_appVariables.m_oScanObject.m_bCalendar)
                                                {
                                                    bSuccess = processCalendar(p_edbFolder, row);
                                                    if (bSuccess) uiEmailCount++;
                                                }
                                                break;
                                            // Distribution lists are processed through
                                            // processContact. raiseGenericMsgEvent then sends them
                                            // to the contact or list event by their runtime type.
                                            case "IPM.DISTLIST":
                                            case "IPM.CONTACT":
                                            case "IPF.CONTACT":
                                                if (m_appVariables.m_oScanObject != null && m_appVariables.m_oScanObject.m_bContact)
                                                {
                                                    bSuccess = processContact(p_edbFolder, row);
                                                    if (bSuccess) uiEmailCount++;
                                                }
                                                break;
                                            case "IPM.STICKYNOTE":
                                            case "IPF.STICKYNOTE":
                                                if (m_appVariables.m_oScanObject != null && m_appVariables.m_oScanObject.m_bNote)
                                                {
                                                    bSuccess = processStickyNote(p_edbFolder, row);
                                                    if (bSuccess) uiEmailCount++;
                                                }
                                                break;
                                            case "IPM.ACTIVITY":
                                            case "IPM.JOURNAL":
                                            case "IPF.JOURNAL":
                                                if (m_appVariables.m_oScanObject != null && m_appVariables.m_oScanObject.m_bJournal)
                                                {
                                                    bSuccess = processJournal(p_edbFolder, row);
                                                    if (bSuccess) uiEmailCount++;
                                                }
                                                break;
                                            case "IPM.TASK":
                                            case "IPF.TASK":
                                                if (m_appVariables.m_oScanObject != null && m_appVariables.m_oScanObject.m_bTask)
                                                {
                                                    bSuccess = processTask(p_edbFolder, row);
                                                    if (bSuccess) uiEmailCount++;
                                                }
                                                break;
                                            // Configuration rows for work hours, home time zone
                                            // and availability options are skipped and not
                                            // counted.
                                            case "IPM.CONFIGURATION.WORKHOURS":
                                            case "IPM.CONFIGURATION.HOMETIMEZONE":
                                            case "IPM.CONFIGURATION.AVAILABILITYOPTIONS":
                                                break;
                                            default:
                                                if (m_appVariables.m_oScanObject != null && m_appVariables.m_oScanObject.m_bMail)
                                                {
                                                    bSuccess = processMail(p_edbFolder, row, m_objGetParams);
                                                    if (bSuccess) uiEmailCount++;
                                                }
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        // A row with an empty type is read as mail when mail is in
                                        // scope.
                                        if (m_appVariables.m_oScanObject != null && m_appVariables.m_oScanObject.m_bMail)
                                        {
                                            bSuccess = processMail(p_edbFolder, row, m_objGetParams);
                                            if (bSuccess) uiEmailCount++;
                                        }
                                    }
                                }
                                dataRow = null;
                            }
                            catch (System.Exception objException)
                            {
                                // A failure on one row is logged, and the loop goes on with the
                                // next row.
                                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.Message);
                                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.StackTrace.ToString());
                            }
                        }
                    }
                    // In large-file mode the database manager's open transaction is committed once
                    // per folder.
                    if (m_appVariables.m_bIsLargeFile)
                    {
                        if (m_appVariables.dbManager != null)
                            m_appVariables.dbManager.CommitTransaction();
                    }
                    // During an advance scan the result is the folder's row total, not the number
                    // of items raised.
                    if (m_appVariables.m_bIsAdvanceScanInProgress)
                        uiEmailCount = Convert.ToUInt16(iTotalMailCount);
                    // In large-file mode the folder's cached table is emptied and released after
                    // the read to free memory.
                    if (m_appVariables.m_bIsLargeFile)
                    {
                        if (p_edbFolder.m_dtabItems != null)
                        {
                            p_edbFolder.m_dtabItems.Rows.Clear();
                            p_edbFolder.m_dtabItems = null;
                        }
                    }
                }
            }
            finally
            {
            }
            EdbEngine.ObjectHolder.m_objLogFile.Info("leave  readFolderMessages");
            return uiEmailCount;
        }

        private Boolean processJournal(EdbFolder p_edbFolder, object[] p_itemArray)
        {
            // Decodes one journal row and resolves embedded attachments. It then raises attachment
            // events when offsets exist, and the typed event with offset recording through
            // raiseGenericMsgEvent. The result is true only when all of that ran.
            Boolean bSuccess = false;
            GenericMessageItem p_genericMessageItem = null;
            EdbMessageOffset p_edbMsgOffset;
            ArrayList p_attachOffsets = null;
            try
            {
                if (p_edbFolder.GetJournal(p_itemArray, out p_genericMessageItem, out p_edbMsgOffset, out p_attachOffsets))
                {
                    // A stop request after decoding returns false, so the row is not counted.
                    if (m_appVariables.isStopEventRaised) return false;
                    if (p_genericMessageItem != null)
                        checkEmbededAttachment(ref p_genericMessageItem);
                    if (p_attachOffsets != null)
                    {
                        // The first column of the row is the message id used in the attachment
                        // ids.
                        raiseAttachmentEventObj(p_genericMessageItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), p_attachOffsets, IPMClassType.Journal, m_AttachFilter);
                    }
                    if (m_appVariables.isStopEventRaised) return false;
                    raiseGenericMsgEvent(p_edbFolder, p_itemArray, string.Empty, p_genericMessageItem, p_edbMsgOffset, null);
                    bSuccess = true;
                }
            }
            catch (System.Exception objException)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.StackTrace.ToString());
            }
            finally
            {
            }
            return bSuccess;
        }

        private Boolean processJournal(EdbFolder p_edbFolder, DataRow p_DataRow)
        {
            // DataRow form of the journal path, with the same steps and stop checks as the array
            // form.
            Boolean bSuccess = false;
            GenericMessageItem p_genericMessageItem = null;
            EdbMessageOffset p_edbMsgOffset;
            ArrayList p_attachOffsets = null;
            try
            {
                if (p_edbFolder.GetJournal(p_DataRow, out p_genericMessageItem, out p_edbMsgOffset, out p_attachOffsets))
                {
                    if (m_appVariables.isStopEventRaised) return false;
                    if (p_genericMessageItem != null)
                        checkEmbededAttachment(ref p_genericMessageItem);
                    if (p_attachOffsets != null)
                    {
                        // The message id for the attachment ids comes from the row's first column.
                        raiseAttachmentEventObj(p_genericMessageItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_DataRow.ItemArray[0].ToString(), p_attachOffsets, IPMClassType.Journal, m_AttachFilter);
                    }
                    if (m_appVariables.isStopEventRaised) return false;
                    raiseGenericMsgEvent(p_edbFolder, p_DataRow.ItemArray, string.Empty, p_genericMessageItem, p_edbMsgOffset, null);
                    bSuccess = true;
                }
            }
            catch (System.Exception objException)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.StackTrace.ToString());
            }
            finally
            {
            }
            return bSuccess;
        }

        private Boolean processStickyNote(EdbFolder p_edbFolder, object[] p_itemArray)
        {
            // Array form for sticky notes, with the same steps as processJournal and
            // IPMClassType.Note on the attachment ids.
            Boolean bSuccess = false;
            GenericMessageItem p_genericMessageItem = null;
            EdbMessageOffset p_edbMsgOffset;
            ArrayList p_attachOffsets = null;
            try
            {
                if (p_edbFolder.GetNote(p_itemArray, out p_genericMessageItem, out p_edbMsgOffset, out p_attachOffsets))
                {
                    if (m_appVariables.isStopEventRaised) return false;
                    if (p_genericMessageItem != null)
                        checkEmbededAttachment(ref p_genericMessageItem);
                    if (p_attachOffsets != null)
                    {
                        raiseAttachmentEventObj(p_genericMessageItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), p_attachOffsets, IPMClassType.Note, m_AttachFilter);
                    }
                    if (m_appVariables.isStopEventRaised) return false;
                    // The eml path is empty and GetParams are null, as they are for every non-mail
                    // item.
                    raiseGenericMsgEvent(p_edbFolder, p_itemArray, string.Empty, p_genericMessageItem, p_edbMsgOffset, null);
                    bSuccess = true;
                }
            }
            catch (System.Exception objException)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.StackTrace.ToString());
            }
            finally
            {
            }
            return bSuccess;
        }

        private Boolean processStickyNote(EdbFolder p_edbFolder, DataRow p_DataRow)
        {
            // DataRow form for sticky notes, with the same steps as the array form.
            Boolean bSuccess = false;
            GenericMessageItem p_genericMessageItem = null;
            EdbMessageOffset p_edbMsgOffset;
            ArrayList p_attachOffsets = null;
            try
            {
                if (p_edbFolder.GetNote(p_DataRow, out p_genericMessageItem, out p_edbMsgOffset, out p_attachOffsets))
                {
                    if (m_appVariables.isStopEventRaised) return false;
                    if (p_genericMessageItem != null)
                        checkEmbededAttachment(ref p_genericMessageItem);
                    if (p_attachOffsets != null)
                    {
                        raiseAttachmentEventObj(p_genericMessageItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_DataRow.ItemArray[0].ToString(), p_attachOffsets, IPMClassType.Note, m_AttachFilter);
                    }
                    if (m_appVariables.isStopEventRaised) return false;
                    raiseGenericMsgEvent(p_edbFolder, p_DataRow.ItemArray, string.Empty, p_genericMessageItem, p_edbMsgOffset, null);
                    bSuccess = true;
                }
            }
            catch (System.Exception objException)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.StackTrace.ToString());
            }
            finally
            {
            }
            return bSuccess;
        }

        private Boolean processTask(EdbFolder p_edbFolder, object[] p_itemArray)
        {
            // Array form for tasks, with the same steps as processJournal and IPMClassType.Task on
            // the attachment ids.
            Boolean bSuccess = false;
            GenericMessageItem p_genericMessageItem = null;
            EdbMessageOffset p_edbMsgOffset;
            ArrayList p_attachOffsets = null;
            try
            {
                if (p_edbFolder.GetTask(p_itemArray, out p_genericMessageItem, out p_edbMsgOffset, out p_attachOffsets))
                {
                    if (m_appVariables.isStopEventRaised) return false;
                    if (p_genericMessageItem != null)
                        checkEmbededAttachment(ref p_genericMessageItem);
                    if (p_attachOffsets != null)
                    {
                        raiseAttachmentEventObj(p_genericMessageItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), p_attachOffsets, IPMClassType.Task, m_AttachFilter);
                    }
                    if (m_appVariables.isStopEventRaised) return false;
                    // Raising the task event also records its message offset under the row's id.
                    raiseGenericMsgEvent(p_edbFolder, p_itemArray, string.Empty, p_genericMessageItem, p_edbMsgOffset, null);
                    bSuccess = true;
                }
            }
            catch (System.Exception objException)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.StackTrace.ToString());
            }
            finally
            {
            }
            return bSuccess;
        }

        private Boolean processTask(EdbFolder p_edbFolder, DataRow p_DataRow)
        {
            // DataRow form for tasks, with the same steps as the array form.
            Boolean bSuccess = false;
            GenericMessageItem p_genericMessageItem = null;
            EdbMessageOffset p_edbMsgOffset;
            ArrayList p_attachOffsets = null;
            try
            {
                if (p_edbFolder.GetTask(p_DataRow, out p_genericMessageItem, out p_edbMsgOffset, out p_attachOffsets))
                {
                    if (m_appVariables.isStopEventRaised) return false;
                    if (p_genericMessageItem != null)
                        checkEmbededAttachment(ref p_genericMessageItem);
                    if (p_attachOffsets != null)
                    {
                        raiseAttachmentEventObj(p_genericMessageItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_DataRow.ItemArray[0].ToString(), p_attachOffsets, IPMClassType.Task, m_AttachFilter);
                    }
                    if (m_appVariables.isStopEventRaised) return false;
                    raiseGenericMsgEvent(p_edbFolder, p_DataRow.ItemArray, string.Empty, p_genericMessageItem, p_edbMsgOffset, null);
                    bSuccess = true;
                }
            }
            catch (System.Exception objException)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.StackTrace.ToString());
            }
            finally
            {
            }
            return bSuccess;
        }

        private Boolean processCalendar(EdbFolder p_edbFolder, object[] p_itemArray)
        {
            // Array form for appointments. It adds ICS output between embedded-attachment
            // resolution and attachment events.
            Boolean bSuccess = false;
            GenericMessageItem p_genericMessageItem = null;
            EdbMessageOffset p_edbMsgOffset;
            ArrayList p_attachOffsets = null;
            try
            {

                if (p_edbFolder.GetCalendar(p_itemArray, out p_genericMessageItem, out p_edbMsgOffset, out p_attachOffsets))
                {
                    if (m_appVariables.isStopEventRaised) return false;
                    // The cast is taken before embedded attachments are resolved. It refers to the
                    // same object, so it sees the resolved attachments.
                    AppointmentItem p_CalItem = p_genericMessageItem as AppointmentItem;
                    if (p_genericMessageItem != null)
                        checkEmbededAttachment(ref p_genericMessageItem);
                    // An ICS file is written only when both EML and ICS generation are on.
                    if (m_appVariables.m_generateEmlFile && m_appVariables.m_generateICSFile)
                    {
                        SysReader2CommanMethods objReaderMethods = new SysReader2CommanMethods();
                        objReaderMethods.CreateIcsFile(ref p_CalItem, m_strDestFolderPath);
                        objReaderMethods = null;
                    }
                    if (p_attachOffsets != null)
                    {
                        raiseAttachmentEventObj(p_genericMessageItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), p_attachOffsets, IPMClassType.Appointment, m_AttachFilter);
                    }
                    if (m_appVariables.isStopEventRaised) return false;
                    raiseGenericMsgEvent(p_edbFolder, p_itemArray, string.Empty, p_genericMessageItem, p_edbMsgOffset, null);
                    bSuccess = true;
                }
            }
            catch (System.Exception objException)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.StackTrace.ToString());
            }
            finally
            {
            }
            return bSuccess;
        }

        private Boolean processCalendar(EdbFolder p_edbFolder, DataRow p_DataRow)
        {
            // DataRow form for appointments, with the same ICS rule as the array form.
            Boolean bSuccess = false;
            GenericMessageItem p_genericMessageItem = null;
            EdbMessageOffset p_edbMsgOffset;
            ArrayList p_attachOffsets = null;
            try
            {
                if (p_edbFolder.GetCalendar(p_DataRow, out p_genericMessageItem, out p_edbMsgOffset, out p_attachOffsets))
                {
                    if (m_appVariables.isStopEventRaised) return false;
                    AppointmentItem p_CalItem = p_genericMessageItem as AppointmentItem;
                    if (p_genericMessageItem != null)
                        checkEmbededAttachment(ref p_genericMessageItem);
                    if (m_appVariables.m_generateEmlFile && m_appVariables.m_generateICSFile)
                    {
                        SysReader2CommanMethods objReaderMethods = new SysReader2CommanMethods();
                        objReaderMethods.CreateIcsFile(ref p_CalItem, m_strDestFolderPath);
                        objReaderMethods = null;
                    }
                    if (p_attachOffsets != null)
                    {
                        raiseAttachmentEventObj(p_genericMessageItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_DataRow.ItemArray[0].ToString(), p_attachOffsets, IPMClassType.Appointment, m_AttachFilter);
                    }
                    if (m_appVariables.isStopEventRaised) return false;
                    raiseGenericMsgEvent(p_edbFolder, p_DataRow.ItemArray, string.Empty, p_genericMessageItem, p_edbMsgOffset, null);
                    bSuccess = true;
                }
            }
            catch (System.Exception objException)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.StackTrace.ToString());
            }
            finally
            {
            }
            return bSuccess;
        }

        private Boolean processContact(EdbFolder p_edbFolder, object[] p_itemArray)
        {
            // Array form for contacts and distribution lists, with the same steps as
            // processJournal and IPMClassType.Contact on the attachment ids.
            Boolean bSuccess = false;
            GenericMessageItem p_genericMessageItem = null;
            EdbMessageOffset p_edbMsgOffset;
            ArrayList p_attachOffsets = null;
            try
            {
                if (p_edbFolder.GetContact(p_itemArray, out p_genericMessageItem, out p_edbMsgOffset, out p_attachOffsets))
                {
                    if (m_appVariables.isStopEventRaised) return false;
                    if (p_genericMessageItem != null)
                        checkEmbededAttachment(ref p_genericMessageItem);
                    if (p_attachOffsets != null)
                    {
                        raiseAttachmentEventObj(p_genericMessageItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), p_attachOffsets, IPMClassType.Contact, m_AttachFilter);
                    }
                    if (m_appVariables.isStopEventRaised) return false;
                    raiseGenericMsgEvent(p_edbFolder, p_itemArray, string.Empty, p_genericMessageItem, p_edbMsgOffset, null);
                    bSuccess = true;
                }
            }
            catch (System.Exception objException)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.StackTrace.ToString());
            }
            finally
            {
            }
            return bSuccess;
        }

        private Boolean processContact(EdbFolder p_edbFolder, DataRow p_DataRow)
        {
            // DataRow form for contacts and distribution lists, with the same steps as the array
            // form.
            Boolean bSuccess = false;
            GenericMessageItem p_genericMessageItem = null;
            EdbMessageOffset p_edbMsgOffset;
            ArrayList p_attachOffsets = null;
            try
            {
                if (p_edbFolder.GetContact(p_DataRow, out p_genericMessageItem, out p_edbMsgOffset, out p_attachOffsets))
                {
                    if (m_appVariables.isStopEventRaised) return false;
                    if (p_genericMessageItem != null)
                        checkEmbededAttachment(ref p_genericMessageItem);
                    if (p_attachOffsets != null)
                    {
                        raiseAttachmentEventObj(p_genericMessageItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_DataRow.ItemArray[0].ToString(), p_attachOffsets, IPMClassType.Contact, m_AttachFilter);
                    }
                    if (m_appVariables.isStopEventRaised) return false;
                    raiseGenericMsgEvent(p_edbFolder, p_DataRow.ItemArray, string.Empty, p_genericMessageItem, p_edbMsgOffset, null);
                    bSuccess = true;
                }
            }
            catch (System.Exception objException)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.StackTrace.ToString());
            }
            finally
            {
            }
            return bSuccess;
        }

        private Boolean processMail(EdbFolder p_edbFolder, object[] p_itemArray, GetParams p_objGetParams)
        {
            // Decodes one mail row, raises its attachments, applies embedded attachment dates and
            // raises the mail event. The result is false when decoding fails, nothing is decoded,
            // a stop is requested, or any exception occurs.
            string sEmlFilePath = string.Empty;
            GenericMessageItem p_genericMessageItem = null;
            EdbMessageOffset p_edbMsgOffset;
            ArrayList p_attachOffsets = null;
            Boolean bSuccess = false;
            try
            {
                if (p_edbFolder.GetMessageAsObject(p_itemArray, true, out p_genericMessageItem, out p_edbMsgOffset, out p_attachOffsets))
                {
                    EdbEngine.ObjectHolder.m_objLogFile.Info("Mail Object found successfully ");
                    if (p_genericMessageItem != null)
                    {
                        // An EML path is built only when EML generation is on; otherwise an empty
                        // path is passed on. The form is destination\guid_id.eml.
                        if (m_appVariables.m_generateEmlFile)
                            sEmlFilePath = m_strDestFolderPath + "\\" + m_ReaderGuid.ToString() + "_" + p_itemArray[0].ToString() + ".eml";

                        if (m_appVariables.isStopEventRaised) return false;
                        if (p_genericMessageItem != null)
                            checkEmbededAttachment(ref p_genericMessageItem);
                        if (p_attachOffsets != null)
                        {
                            // Mail attachment ids carry no item type, unlike those of the other
                            // kinds.
                            raiseAttachmentEvent(ref p_genericMessageItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), p_attachOffsets, m_AttachFilter);
                        }
                        // Embedded attachments get creation and modification times from the
                        // per-folder map filled during decoding.
                        setDateTimeValueForAttachments(ref p_genericMessageItem);
                        if (m_appVariables.isStopEventRaised) return false;
                        EdbEngine.ObjectHolder.m_objLogFile.Info("Before raising Generic Message Event ");
                        raiseGenericMsgEvent(p_edbFolder, p_itemArray, sEmlFilePath, p_genericMessageItem, p_edbMsgOffset, p_objGetParams);
                        bSuccess = true;
                    }
                    else bSuccess = false;
                }
                else
                    bSuccess = false;
            }
            catch
            {
                bSuccess = false;
            }
            finally
            {
                sEmlFilePath = null;
                p_genericMessageItem = null;
            }
            EdbEngine.ObjectHolder.m_objLogFile.Info("leaving processMail ");
            return bSuccess;
        }

        private Boolean processMail(EdbFolder p_edbFolder, DataRow p_DataRow, GetParams p_objGetParams)
        {
            // DataRow form of processMail, with the same steps, stop checks and silent failure as
            // the array form.
            string sEmlFilePath = string.Empty;
            GenericMessageItem p_genericMessageItem = null;
            EdbMessageOffset p_edbMsgOffset;
            ArrayList p_attachOffsets = null;
            Boolean bSuccess = false;
            try
            {
                if (p_edbFolder.GetMessageAsObject(p_DataRow, true, out p_genericMessageItem, out p_edbMsgOffset, out p_attachOffsets))
                {
                    EdbEngine.ObjectHolder.m_objLogFile.Info("Mail Object found successfully ");
                    if (p_genericMessageItem != null)
                    {
                        if (m_appVariables.m_generateEmlFile)
                            sEmlFilePath = m_strDestFolderPath + "\\" + m_ReaderGuid.ToString() + "_" + p_DataRow.ItemArray[0].ToString() + ".eml";

                        if (m_appVariables.isStopEventRaised) return false;
                        if (p_genericMessageItem != null)
                            checkEmbededAttachment(ref p_genericMessageItem);
                        if (p_attachOffsets != null)
                        {
                            raiseAttachmentEvent(ref p_genericMessageItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_DataRow.ItemArray[0].ToString(), p_attachOffsets, m_AttachFilter);
                        }
                        setDateTimeValueForAttachments(ref p_genericMessageItem);
                        if (m_appVariables.isStopEventRaised) return false;
                        EdbEngine.ObjectHolder.m_objLogFile.Info("Before raising Generic Message Event ");
                        raiseGenericMsgEvent(p_edbFolder, p_DataRow.ItemArray, sEmlFilePath, p_genericMessageItem, p_edbMsgOffset, p_objGetParams);
                        bSuccess = true;
                    }
                    else bSuccess = false;
                }
                else
                    bSuccess = false;
            }
            catch
            {
                bSuccess = false;
            }
            finally
            {
                sEmlFilePath = null;
                p_genericMessageItem = null;
            }
            EdbEngine.ObjectHolder.m_objLogFile.Info("leaving processMail ");
            return bSuccess;
        }

        private void setDateTimeValueForAttachments(ref GenericMessageItem p_genericMessageItem)
        {
            try
            {
                // Only embedded attachments are updated. Each map entry is removed as it is used,
                // and a date left at DateTime.MinValue is not copied.
                if (p_genericMessageItem.Attachments != null)
                {
                    for (int i = 0; i < p_genericMessageItem.Attachments.Count; i++)
                    {
                        Attachment attach = (Attachment)p_genericMessageItem.Attachments[i];
                        if (attach != null)
                        {
                            if (attach.IsEmbeded)
                            {
                                try
                                {
                                    AttachmentDateTimeMap attachmentDateTimeMap;
                                    m_appVariables.m_dictAttachmentIDMap.TryRemove(attach.AttachUniqueID, out attachmentDateTimeMap);
                                    if (attachmentDateTimeMap.f_dtCreationDateTime != DateTime.MinValue) attach.CreationTime = attachmentDateTimeMap.f_dtCreationDateTime;
                                    if (attachmentDateTimeMap.f_dtModificationDateTime != DateTime.MinValue) attach.LastModificationTime = attachmentDateTimeMap.f_dtModificationDateTime;
                                }
                                catch (Exception)
                                {                                    
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception objException)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.StackTrace.ToString());
            }
        }

        private void raiseGenericMsgEvent(EdbFolder p_edbFolder, object[] p_itemArray, string f_emlFilePath, GenericMessageItem f_genericMessageItem, EdbMessageOffset f_edbMessageOffset, GetParams p_objGetParams)
        {
            try
            {
                EdbEngine.ObjectHolder.m_objLogFile.Info("In raiseGenericMsgEvent");
                // The switch compares the exact runtime type name in upper case, so only these
                // types raise an event. Every item still has its offset recorded below.
                switch (f_genericMessageItem.GetType().ToString().ToUpper())
                {
                    case "TORTEZA.DALVONIX.MAIL":
                        {
                            TORTEZA.DalvoNix.Mail p_mail = f_genericMessageItem as TORTEZA.DalvoNix.Mail;
                            if (p_mail != null) raiseEmailEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), p_mail, f_emlFilePath, p_edbFolder.FolderPath, p_edbFolder.strContainerClass, p_objGetParams);
                            break;
                        }
                    case "TORTEZA.DALVONIX.APPOINTMENTITEM":
                        {
                            TORTEZA.DalvoNix.AppointmentItem p_calendarItem = f_genericMessageItem as TORTEZA.DalvoNix.AppointmentItem;
                            raiseCalendarEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), p_calendarItem, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
                            break;
                        }
                    // Contacts and distribution lists share a case. The runtime cast picks the
                    // event, and the contact cast is tried first.
                    case "TORTEZA.DALVONIX.CONTACTITEM":
                    case "TORTEZA.DALVONIX.DISTLISTITEM":
                        {
                            TORTEZA.DalvoNix.ContactItem p_contactItem = f_genericMessageItem as TORTEZA.DalvoNix.ContactItem;
                            TORTEZA.DalvoNix.DistListItem p_distListItem = f_genericMessageItem as TORTEZA.DalvoNix.DistListItem;
                            if (p_contactItem != null)
                                raiseContactEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), p_contactItem, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
                            else if (p_distListItem != null)
                                raiseDistListEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), p_distListItem, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
                            break;
                        }
                    case "TORTEZA.DALVONIX.TASKITEM":
                        {
                            TORTEZA.DalvoNix.TaskItem p_taskItem = f_genericMessageItem as TORTEZA.DalvoNix.TaskItem;
                            raiseTaskEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), p_taskItem, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
                            break;
                        }
                    case "TORTEZA.DALVONIX.JOURNALITEM":
                        {
                            TORTEZA.DalvoNix.JournalItem p_journalItem = f_genericMessageItem as TORTEZA.DalvoNix.JournalItem;
                            raiseJournalEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), p_journalItem, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
                            break;
                        }
                    case "TORTEZA.DALVONIX.NOTEITEM":
                        {
                            TORTEZA.DalvoNix.NoteItem p_noteItem = f_genericMessageItem as TORTEZA.DalvoNix.NoteItem;
                            raiseNoteEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), p_noteItem, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
                            break;
                        }
                }
                // The message offset is recorded under the row's id whatever the item type. A
                // later item with the same id overwrites it.
                m_masterMessageOffsetHash[p_itemArray[0].ToString()] = f_edbMessageOffset;
            }
            catch (System.Exception objException)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.StackTrace.ToString());
            }
            EdbEngine.ObjectHolder.m_objLogFile.Info("Return from raiseGenericMsgEvent");
        }

        private void raiseAttachmentEventObj(GenericMessageItem p_GenericItem, string p_mailBoxId, string p_folderId, string p_mailId, ArrayList p_attachOffsetList, IPMClassType p_objType, AttachFilterOptions p_oAttachFilter)
        {
            try
            {
                // Raises one event per attachment of a non-mail item after restamping its id, then
                // records the attachment offsets that are not already known.
                Mail p_oMail = null;
                if (p_GenericItem.Attachments != null)
                {
                    for (int i = 0; i < p_GenericItem.Attachments.Count; i++)
                    {
                        if (m_appVariables.isStopEventRaised) { break; }
                        // An embedded attachment's offset is copied from the map that
                        // checkEmbededAttachment built for this item, unless its id is already in
                        // the master hash.
                        if (((Attachment)p_GenericItem.Attachments[i]).IsEmbeded)
                        {
                            p_oMail = ((Attachment)p_GenericItem.Attachments[i]).EmbeddedMessage as Mail;
                            if (!m_masterAttachmentOffsetHash.ContainsKey(((Attachment)p_GenericItem.Attachments[i]).Attachment_ID.m_strAttachmentID))
                                m_masterAttachmentOffsetHash[((Attachment)p_GenericItem.Attachments[i]).Attachment_ID.m_strAttachmentID] = m_embededAttachmentOffset[((Attachment)p_GenericItem.Attachments[i]).Attachment_ID.m_strAttachmentID];
                        }
                        // The stored attachment id is kept inside a new AttachmentID that adds the
                        // reader GUID, mailbox, folder, item id and item type.
                        string sAttachID = ((Attachment)p_GenericItem.Attachments[i]).Attachment_ID.m_strAttachmentID;
                        ((Attachment)p_GenericItem.Attachments[i]).Attachment_ID = new AttachmentID(m_ReaderGuid.ToString(), p_mailBoxId, p_folderId, p_mailId, sAttachID, p_objType);

                        // Embedded messages get the ".eml" extension. Other attachments get
                        // FileSize from their content length, when content is present.
                        if (((Attachment)p_GenericItem.Attachments[i]).IsEmbeded)
                            ((Attachment)p_GenericItem.Attachments[i]).Extension = ".eml";
                        else
                        {
                            if (((Attachment)p_GenericItem.Attachments[i]).AsArray != null)
                            {
                                ((Attachment)p_GenericItem.Attachments[i]).FileSize = ((Attachment)p_GenericItem.Attachments[i]).AsArray.Length;
                            }
                        }



                        // Contact photos are exempt from the filter. ExcludeAll drops content.
                        // ExcludeSpecific drops it when the lower-cased exclude list contains the
                        // extension as stored, so with ".pdf" listed an attachment ending ".PDF"
                        // keeps its content here.
                        if (p_oAttachFilter != null)
                        {
                            if (!((Attachment)p_GenericItem.Attachments[i]).AttachmentContactPhoto)
                            {

                                if (p_oAttachFilter.ExcludeAll)
                                    ((Attachment)p_GenericItem.Attachments[i]).AsArray = null;
                                if (p_oAttachFilter.ExcludeSpecific)
                                    if (!String.IsNullOrEmpty(((Attachment)p_GenericItem.Attachments[i]).Extension))
                                        if (p_oAttachFilter.ExtToExclude.ToLower().Contains(((Attachment)p_GenericItem.Attachments[i]).Extension))
                                        {
                                            ((Attachment)p_GenericItem.Attachments[i]).AsArray = null;
                                        }
                            }
                        }
                        // The event is raised even when the filter dropped the content, so
                        // subscribers still see the attachment's metadata.
                        if (eGetAttachment != null)
                            eGetAttachment((Attachment)p_GenericItem.Attachments[i]);
                    }
                }
                // Offsets for ordinary attachments are added only when the id is not already
                // there, so the first offset seen is kept.
                if (p_attachOffsetList != null)
                {
                    foreach (AttachmentOffset attachmentOffset in p_attachOffsetList)
                    {
                        if (m_appVariables.isStopEventRaised) { break; }
                        if (!m_masterAttachmentOffsetHash.ContainsKey(attachmentOffset.m_attachmentId))
                            m_masterAttachmentOffsetHash[attachmentOffset.m_attachmentId] = attachmentOffset;
                    }
                }
            }
            catch (System.Exception objException)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.StackTrace.ToString());
            }
        }

        private int processEmbededAttachment(GenericMessageItem p_oGenericItem, int p_attachmentSize)
        {
            // Unwraps embedded messages recursively and adds up the attachment sizes. A mail with
            // a 1000-byte file and an embedded mail of Size 5000 that itself holds a 200-byte file
            // gives 1000 + 5000 + 200 = 6200.
            try
            {
                if (p_oGenericItem.Attachments != null)
                {
                    for (int i = 0; i < p_oGenericItem.Attachments.Count; i++)
                    {
                        Attachment attachment = (Attachment)p_oGenericItem.Attachments[i];
                        if (attachment != null)
                        {
                            if (attachment.IsEmbeded)
                            {
                                EmailItemWorker oEmailItemWorker = attachment.EmbeddedMessage as EmailItemWorker;
                                if (oEmailItemWorker != null)
                                {
                                    // The embedded message's offset is recorded by attachment id,
                                    // for later copying into the master attachment hash.
                                    m_embededAttachmentOffset[attachment.Attachment_ID.m_strAttachmentID] = oEmailItemWorker.m_edbMessageOffset;
                                    if (oEmailItemWorker.m_oMail != null)
                                    {
                                        // An EmailItemWorker that holds a mail is replaced by that
                                        // mail, whose Size is added before its own attachments are
                                        // walked.
                                        attachment.EmbeddedMessage = oEmailItemWorker.m_oMail;
                                        Mail oEmbededMail = (Mail)attachment.EmbeddedMessage;
                                        p_attachmentSize += oEmbededMail.Size;
                                        p_attachmentSize = processEmbededAttachment(oEmbededMail, p_attachmentSize);
                                    }
                                    else
                                        attachment.EmbeddedMessage = oEmailItemWorker.m_embededMsgOtherThanMail;
                                }
                            }
                            else
                            {
                                // An ordinary attachment adds its content length; one whose
                                // content is null adds nothing.
                                if (attachment.AsArray != null)
                                    p_attachmentSize += attachment.AsArray.Length;
                            }
                        }
                    }
                }
            }
            catch (System.Exception objException)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.StackTrace.ToString());
            }
            return p_attachmentSize;
        }

        private int checkEmbededAttachment(ref GenericMessageItem p_oGenericMsgItem)
        {
            int p_attachmentSize = 0;
            try
            {
                // A new map is built for each item, so offsets from the previous item cannot reach
                // this item's attachment events.
                m_embededAttachmentOffset = new Hashtable();
                p_attachmentSize = processEmbededAttachment(p_oGenericMsgItem, 0);
            }
            catch (System.Exception objException)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.StackTrace.ToString());
            }
            return p_attachmentSize;
        }

        private void raiseAttachmentEvent(ref GenericMessageItem p_genericItem, string p_mailBoxId, string p_folderId, string p_mailId, ArrayList p_attachOffsetList, AttachFilterOptions p_oAttachFilter)
        {
            try
            {
                // Same steps as raiseAttachmentEventObj for mails. Ids carry no item type, contact
                // photos are not exempt, and both sides of the extension test are lower-cased, so
                // ".PDF" matches a listed ".pdf".
                if (p_genericItem.Attachments != null)
                {
                    for (int i = 0; i < p_genericItem.Attachments.Count; i++)
                    {
                        if (m_appVariables.isStopEventRaised) { break; }
                        if (((Attachment)p_genericItem.Attachments[i]).IsEmbeded)
                        {
                            // Embedded offsets come from the map checkEmbededAttachment just
                            // built, and they are added only when the id is new.
                            if (!m_masterAttachmentOffsetHash.ContainsKey(((Attachment)p_genericItem.Attachments[i]).Attachment_ID.m_strAttachmentID))
                                m_masterAttachmentOffsetHash[((Attachment)p_genericItem.Attachments[i]).Attachment_ID.m_strAttachmentID] = m_embededAttachmentOffset[((Attachment)p_genericItem.Attachments[i]).Attachment_ID.m_strAttachmentID];
                        }
                        string sAttachID = ((Attachment)p_genericItem.Attachments[i]).Attachment_ID.m_strAttachmentID;
                        ((Attachment)p_genericItem.Attachments[i]).Attachment_ID = new AttachmentID(m_ReaderGuid.ToString(), p_mailBoxId, p_folderId, p_mailId, sAttachID);

                        // Embedded messages get ".eml". Other attachments get FileSize from their
                        // content length, when content is present.
                        if (((Attachment)p_genericItem.Attachments[i]).IsEmbeded)
                            ((Attachment)p_genericItem.Attachments[i]).Extension = ".eml";
                        else
                        {
                            if (((Attachment)p_genericItem.Attachments[i]).AsArray != null)
                            {
                                ((Attachment)p_genericItem.Attachments[i]).FileSize = ((Attachment)p_genericItem.Attachments[i]).AsArray.Length;
                            }
                        }

                        if (p_oAttachFilter != null)
                        {
                            // ExcludeAll drops the content. ExcludeSpecific drops it when the
                            // extension is found in the exclude list; the test is a substring
                            // match, so ".doc" is found in a list holding ".docx".
                            if (p_oAttachFilter.ExcludeAll)
                                ((Attachment)p_genericItem.Attachments[i]).AsArray = null;
                            if (p_oAttachFilter.ExcludeSpecific)
                                if (!String.IsNullOrEmpty(((Attachment)p_genericItem.Attachments[i]).Extension))
                                    if (p_oAttachFilter.ExtToExclude.ToLower().Contains(((Attachment)p_genericItem.Attachments[i]).Extension.ToLower()))
                                    {
                                        ((Attachment)p_genericItem.Attachments[i]).AsArray = null;
                                    }
                        }
                        // The event is raised after filtering, with or without content.
                        if (eGetAttachment != null)
                            eGetAttachment((Attachment)p_genericItem.Attachments[i]);
                    }
                }
                // Attachment offsets from the decoder are added only when their ids are not
                // already known.
                if (p_attachOffsetList != null)
                {
                    foreach (AttachmentOffset attachmentOffset in p_attachOffsetList)
                    {
                        if (m_appVariables.isStopEventRaised) { break; }
                        if (!m_masterAttachmentOffsetHash.ContainsKey(attachmentOffset.m_attachmentId))
                            m_masterAttachmentOffsetHash[attachmentOffset.m_attachmentId] = attachmentOffset;
                    }
                }
            }
            catch (System.Exception objException)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.StackTrace.ToString());
            }
        }

        #region Stop Service
        /// <summary>
        /// This method is used to Stop the Scanning process.
        /// </summary>
        /// <returns></returns>
        public bool StopProcess()
        {
            // Sets the shared stop flag. Running loops see it at their next check and return
            // early. It stays set until Reset or DeSerialize clears it.
            raiseStopEvent(true);
            return true;
        }

        /// <summary>
        /// Reset the Stop Service Property
        /// </summary>
        public void Reset()
        {
            // Clears the stop flag so another scan or read can run on this instance.
            raiseStopEvent(false);
        }

        /// <summary>
        /// This method will set the private variable of isStopEventRaised.
        /// </summary>
        /// <param name="p_raiseEvent"></param>
        internal void raiseStopEvent(Boolean p_raiseEvent)
        {
            try
            {
                // The flag lives in ApplicationVariables, so clones made with Clone see the same
                // stop state.
                m_appVariables.isStopEventRaised = p_raiseEvent;
            }
            catch (System.Exception objException)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(objException.StackTrace.ToString());
            }
        }

        #endregion Stop Service
        #endregion
        #region Reader2 for exchange
        #region Events
        /// <summary>
        /// Event is raised when Calendar entry is found
        /// </summary>
        public event CalendarFound eventCalendarFound;
        /// <summary>
        /// Event is raised when Contact entry is found
        /// </summary>
        public event ContactFound eventContactFound;
        /// <summary>
        /// Event is raised when Task entry is found
        /// </summary>
        public event TaskFound eventTaskFound;
        /// <summary>
        /// Event is raised when Note entry is found
        /// </summary>
        public event NoteFound eventNoteFound;
        /// <summary>
        /// Event is raised when Journal entry is found
        /// </summary>
        public event JournalFound eventJournalFound;

        #endregion
        #region Journal
        /// <summary>
        /// This method will get the Journal for the passed Journal Id
        /// </summary>
        /// <param name="p_objGetParams"></param>
        /// <param name="p_objJournalIds"></param>
        /// <returns></returns>
        public TORTEZA.DalvoNix.JournalItem GetJournal(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, JournalID p_objJournalID)
        {
            // Exceptions from readJournal are swallowed, and null is returned.
            TORTEZA.DalvoNix.JournalItem p_JournalItem = null;
            try
            {
                p_JournalItem = readJournal(p_objJournalID, p_objGetParams);
            }
            catch
            {
            }
            finally
            {
            }
            return p_JournalItem;
        }
        #endregion Journal
        #region Note
        /// <summary>
        /// This method will get the Note for the passed Note Id
        /// </summary>
        /// <param name="p_objGetParams"></param>
        /// <param name="p_objNoteIds"></param>
        /// <returns></returns>
        public TORTEZA.DalvoNix.NoteItem GetNote(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, NoteID p_objNoteID)
        {
            TORTEZA.DalvoNix.NoteItem p_NoteItem = null;
            try
            {
                // Exceptions from readNote are swallowed, and null is returned.
                p_NoteItem = readNote(p_objNoteID, p_objGetParams);
            }
            catch
            {
            }
            finally
            {
            }
            return p_NoteItem;
        }
        #endregion Note
        #region Task

        /// <summary>
        /// This method will get the Task for the passed Task Id
        /// </summary>
        /// <param name="p_objGetParams"></param>
        /// <param name="p_objTaskIds"></param>
        /// <returns></returns>
        public TORTEZA.DalvoNix.TaskItem GetTask(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, TaskID p_objTaskID)
        {
            TORTEZA.DalvoNix.TaskItem p_TaskItem = null;
            try
            {
                // Exceptions from readTask are swallowed, and null is returned.
                p_TaskItem = readTask(p_objTaskID, p_objGetParams);
            }
            catch
            {
            }
            finally
            {
            }
            return p_TaskItem;
        }

        #endregion Task
        #region Contact

        /// <summary>
        /// This method is used to Get the Contact object for a given Contact Id
        /// </summary>
        /// <param name="p_objGetParams"></param>
        /// <param name="p_objContactId"></param>
        /// <returns></returns>
        public TORTEZA.DalvoNix.ContactItem GetContact(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, ContactID p_objContactID)
        {
            TORTEZA.DalvoNix.ContactItem p_oItem = null;
            try
            {
                // Exceptions from readContact are swallowed, and null is returned.
                p_oItem = readContact(p_objContactID, p_objGetParams);
            }
            catch
            {
            }
            finally
            {
            }
            return p_oItem;
        }

        #endregion Contact
        #region Calendar

        /// <summary>
        /// This method is used to Get the Calendar object for a given Calendar Id
        /// </summary>
        /// <param name="p_objGetParams"></param>
        /// <param name="p_objCalendarID"></param>
        /// <returns></returns>
        public TORTEZA.DalvoNix.AppointmentItem GetCalendar(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, AppointmentID p_objCalendarID)
        {
            TORTEZA.DalvoNix.AppointmentItem p_oCalendarItem = null;
            try
            {
                // Exceptions from readCalendar are swallowed, and null is returned.
                p_oCalendarItem = readCalendar(p_objCalendarID, p_objGetParams);
            }
            catch
            {
            }
            return p_oCalendarItem;
        }
        #endregion Calendar
        #region Mail
        /// <summary>
        /// This method is used to Get the Mail object for a given Mail Id
        /// </summary>
        /// <param name="p_objGetParams"></param>
        /// <param name="p_objMailId"></param>
        /// <returns></returns>
        public TORTEZA.DalvoNix.Mail GetMail(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, MailID p_objMailId)
        {
            TORTEZA.DalvoNix.Mail p_oMail = null;
            try
            {
                // Exceptions from readMail are swallowed, and null is returned.
                p_oMail = readMail(p_objMailId, p_objGetParams);
            }
            catch
            {
            }
            return p_oMail;
        }
        #endregion Mail
        #region List Methods


        /// <summary>
        /// This method will get List of Contact from Passed Contact Ids
        /// </summary>
        /// <param name="p_objGetParams"></param>
        /// <param name="p_objContactIds"></param>
        /// <returns></returns>
        public uint GetContactList(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, ContactID[] p_objContactIDs)
        {
            // Raises eventContactFound for each contact read. A contact is counted only when it is
            // raised, and a null array ends in the empty catch with 0.
            uint uiContactCount = 0;
            TORTEZA.DalvoNix.ContactItem p_oItem = null;
            try
            {
                // There is no stop check in this loop, but readContact returns null once the stop
                // flag is set, so nothing more is raised.
                foreach (ContactID conId in p_objContactIDs)
                {
                    p_oItem = GetContact(p_objGetParams, conId);
                    if (p_oItem != null && eventContactFound != null)
                    {
                        eventContactFound(p_oItem);
                        uiContactCount++;
                    }
                }
            }
            catch
            {
            }
            return uiContactCount;
        }

        /// <summary>
        /// This method will get List of Calendar from Passed Calendar Ids
        /// </summary>
        /// <param name="p_objGetParams"></param>
        /// <param name="p_objCalendarIDs"></param>
        /// <returns></returns>
        public uint GetCalendarList(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, AppointmentID[] p_objCalendarIDs)
        {
            // Raises eventCalendarFound for each appointment read. The counting and stop behaviour
            // match GetContactList.
            uint uiCalendarCount = 0;
            TORTEZA.DalvoNix.AppointmentItem p_oItem = null;
            try
            {
                foreach (AppointmentID apptId in p_objCalendarIDs)
                {
                    p_oItem = GetCalendar(p_objGetParams, apptId);
                    if (p_oItem != null && eventCalendarFound != null)
                    {
                        eventCalendarFound(p_oItem);
                        uiCalendarCount++;
                    }
                }
            }
            catch
            {
            }
            return uiCalendarCount;
        }

        /// <summary>
        /// This method will get List of Notes from Passed Note Ids
        /// </summary>
        /// <param name="p_objGetParams"></param>
        /// <param name="p_objNotesIDs"></param>
        /// <returns></returns>
        public uint GetNoteList(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, NoteID[] p_objNotesIDs)
        {
            // Raises eventNoteFound for each note read. The counting and stop behaviour match
            // GetContactList.
            uint uiNotesCount = 0;
            TORTEZA.DalvoNix.NoteItem p_oItem = null;
            try
            {
                foreach (NoteID noteId in p_objNotesIDs)
                {
                    p_oItem = GetNote(p_objGetParams, noteId);
                    if (p_oItem != null && eventNoteFound != null)
                    {
                        eventNoteFound(p_oItem);
                        uiNotesCount++;
                    }
                }
            }
            catch
            {
            }
            return uiNotesCount;
        }

        /// <summary>
        /// This method will get List of Task from Passed Task Ids
        /// </summary>
        /// <param name="p_objGetParams"></param>
        /// <param name="p_objTaskIds"></param>
        /// <returns></returns>
        public uint GetTaskList(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, TaskID[] p_objTaskIDs)
        {
            // Raises eventTaskFound for each task read. The counting and stop behaviour match
            // GetContactList.
            uint uiTaskCount = 0;
            TORTEZA.DalvoNix.TaskItem p_oItem = null;
            try
            {
                foreach (TaskID taskId in p_objTaskIDs)
                {
                    p_oItem = GetTask(p_objGetParams, taskId);
                    if (p_oItem != null && eventTaskFound != null)
                    {
                        eventTaskFound(p_oItem);
                        uiTaskCount++;
                    }
                }
            }
            catch
            {
            }
            return uiTaskCount;
        }

        /// <summary>
        /// This method will get List of Journal from Passed Journal Ids
        /// </summary>
        /// <param name="p_objGetParams"></param>
        /// <param name="p_objJournalIds"></param>
        /// <returns></returns>
        public uint GetJournalList(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, JournalID[] p_objJournalIDs)
        {
            // Raises eventJournalFound for each journal entry read. The counting and stop
            // behaviour match GetContactList.
            uint uiJournalCount = 0;
            TORTEZA.DalvoNix.JournalItem p_oItem = null;
            try
            {
                foreach (JournalID journalId in p_objJournalIDs)
                {
                    p_oItem = GetJournal(p_objGetParams, journalId);
                    if (p_oItem != null && eventJournalFound != null)
                    {
                        eventJournalFound(p_oItem);
                        uiJournalCount++;
                    }
                }
            }
            catch
            {
            }
            return uiJournalCount;
        }

        /// <summary>
        /// This method is used to Get the Distribution List object for a given Contact Id
        /// </summary>
        /// <param name="p_objGetParams"></param>
        /// <param name="p_objContactId"></param>
        /// <returns></returns>
        public TORTEZA.DalvoNix.DistListItem GetDistributionList(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, DistributionListID p_objDistributionListID)
        {
            TORTEZA.DalvoNix.DistListItem p_oItem = null;
            try
            {
                // Exceptions from readDistList are swallowed, and null is returned.
                p_oItem = readDistList(p_objDistributionListID, p_objGetParams);
            }
            catch
            {
            }
            finally
            {
            }
            return p_oItem;
        }

        /// <summary>
        /// This method is used to Get  the list of Distribution list for all passed message ids.
        /// </summary>
        /// <param name="p_objGetParams"></param>
        /// <param name="p_objMailId"></param>
        /// <returns></returns>
        public uint GetDistributionItemsList(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, DistributionListID[] p_objMailId)
        {
            // Raises eventDistListFound for each list read. The counting and stop behaviour match
            // GetContactList.
            uint m_MailCount = 0;
            TORTEZA.DalvoNix.DistListItem p_oItem = null;
            try
            {
                foreach (DistributionListID distId in p_objMailId)
                {
                    p_oItem = GetDistributionList(p_objGetParams, distId);
                    if (p_oItem != null && eventDistListFound != null)
                    {
                        eventDistListFound(p_oItem);
                        m_MailCount++;
                    }
                }
            }
            catch
            {
            }
            return m_MailCount;
        }

        /// <summary>
        /// This method is used to Get the list of Mail for list of message Ids
        /// </summary>
        /// <param name="p_objGetParams"></param>
        /// <param name="p_objMailId"></param>
        /// <returns></returns>
        public uint GetMailList(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, MailID[] p_objMailId)
        {
            // Raises eGetMail for each mail read with the given GetParams. A mail is counted only
            // when raised. Any exception ends the loop and returns the count so far.
            uint m_MailCount = 0;
            TORTEZA.DalvoNix.Mail p_oMail = null;
            try
            {
                foreach (MailID mailId in p_objMailId)
                {
                    p_oMail = GetMail(p_objGetParams, mailId);
                    // The stop flag is checked after each read, so the mail read when a stop
                    // arrives is not raised.
                    if (m_appVariables.isStopEventRaised) { break; }
                    if (p_oMail != null)
                    {
                        if (eGetMail != null)
                        {
                            eGetMail(p_oMail);
                            m_MailCount++;
                        }
                    }
                }
            }
            catch
            {
            }
            return m_MailCount;
        }

        /// <summary>
        /// This method returns the list of mails contained in a folder
        /// </summary>
        /// <param name="p_objGetParams"></param>
        /// <param name="p_objFolderIds"></param>
        /// <returns></returns>
        public uint GetFolderItems(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, TORTEZA.DalvoNix.FolderID p_objFolderIds)
        {
            uint m_uiFolderItemCount = 0;
            // There is no catch here, but processFolderItems catches its own failures and returns
            // 0.
            m_uiFolderItemCount = processFolderItems(p_objFolderIds, p_objGetParams);
            return m_uiFolderItemCount;
        }
        #endregion List Methods
        #endregion Reader2 for exchange

        #region ICloneable Members

        public object Clone()
        {
            // MemberwiseClone makes a shallow copy. The clone shares m_appVariables and both
            // offset hashes, and starts with the event subscribers present at the time of the
            // call.
            return this.MemberwiseClone();
        }

        #endregion
    }
}
