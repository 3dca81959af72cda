/*
 * Reads a 2013-format EDB database and its paired STM file, and turns its mailboxes, folders and
 * items into reader objects that reach the caller through events. A constructor checks an engine
 * key and fills a shared ApplicationVariables object. Scan then reads the catalog, the mailbox or
 * public-folder tables and the folder tables, and walks the folder tree. The Get* methods later
 * read single items again by the IDs issued during that walk. Item and attachment locations are
 * kept in two DBHash tables keyed by ID strings, and Serialize/DeSerialize save and restore that
 * state. Long loops poll isStopEventRaised, which StopProcess sets and Reset clears.
 */
using System;
using System.Collections;
using System.IO;
using System.Data;
using System.Collections.Generic;

using System.Runtime.Serialization.Formatters.Binary;
using EdbEngine;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using TORTEZA.MailExaminerCommon;
using TORTEZA.MessagingHelper;
using TORTEZA.FileSystemItems;
using TORTEZA.DalvoNix;
using TORTEZA.SysReader2Helper;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// Implements the reader interfaces over one EDB file. The attribute lets BinaryFormatter
    /// handle the type, but Serialize writes selected fields one by one rather than the object
    /// itself. All working state lives in m_appVariables, which the helper, the tables and the
    /// hashes receive by reference. Replacing that object, as DeSerialize does, therefore means the
    /// helper and the hashes have to be rebuilt around the new one.
    /// </summary>
    [Serializable]
    public class Edb2013 : IEDBEngine, IReader2, IReader, ICloneable
    {
        /// <summary>
        /// Every constructor compares its key argument with this constant using ordinal string
        /// Equals before any file or configuration work. A null or empty key throws
        /// ArgumentNullException and any other mismatch throws a plain Exception, so no instance
        /// exists without the matching key.
        /// </summary>
        private const string m_strEngineKey = "{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}";

        /// <summary>
        /// Shared run state: paths, page geometry, the table-name and table maps, the mailbox and
        /// public-store tables, the scan-object flags, the stop flag and the database manager. Each
        /// constructor creates a fresh one; DeSerialize swaps it for the one read from disk.
        /// </summary>
        private ApplicationVariables m_appVariables = null;
        internal bool m_PreviewAll;
        /// <summary>
        /// Folder counts used only for advance-scan progress. getTotalFolderCount and its counting
        /// helpers raise the total. readFoldersForAdvanceScan raises the current count and turns
        /// the ratio into the upper half of the percentage range.
        /// </summary>
        internal int m_totalFoldersInEDB;
        internal int m_currentFolderCountInEDB;

        /// <summary>
        /// Offset lookups that let single items be read again later. raiseGenericMsgEvent stores
        /// message offsets under the bare item ID. The raiseAttachmentEvent methods store
        /// attachment offsets under the attachment ID followed by the mailbox ID, and GetAttachment
        /// reads them back with the same concatenation.
        /// </summary>
        internal DBHash m_masterMessageOffsetHash = null;
        internal DBHash m_masterAttachmentOffsetHash = null;
        /// <summary>
        /// Per-item scratch table from embedded-attachment key to that attachment's message offset.
        /// checkEmbededAttachment replaces it with an empty Hashtable for each item, so it must be
        /// filled before the attachment event methods copy entries from it into the master
        /// attachment hash.
        /// </summary>
        internal Hashtable m_embededAttachmentOffset = null;

        /// <summary>
        /// Attachment filter applied during folder scans by the process* methods. getFolder sets it
        /// from the GetParams and Scan sets it from the scan parameters. It is null when no filter
        /// was supplied, and attachment bytes then pass through unchanged.
        /// </summary>
        private AttachFilterOptions m_AttachFilter;

        /// <summary>
        /// Source EDB path. Scan copies it into m_appVariables at the start of every scan, so a
        /// value assigned after construction is the one scanned.
        /// </summary>
        public string m_strEdbPath;
        /// <summary>
        /// Backing field for VerifyUnicode; every constructor starts it at true.
        /// </summary>
        private bool g_bVerifyUnicode;
        /// <summary>
        /// Backing field for m_ReaderGuid. Its string form is the first part of every mailbox,
        /// folder, item and attachment ID this reader creates, and of every EML file name it
        /// writes.
        /// </summary>
        internal Guid m_GUID;
        internal String m_strFolderPath;
        internal String m_strSrcFile;
        private System.IO.FileStream m_fileStream;
        /// <summary>
        /// Reader events. Mailbox, folder, mail and attachment events fire both during Scan and
        /// from the Get* calls. Most raise points test for a subscriber first, and several list
        /// methods count an item only when a handler was attached.
        /// </summary>
        public event TORTEZA.Reader.MailboxFound eGetMailbox;
        public event TORTEZA.Reader.FolderFound eGetFolder;
        public event TORTEZA.Reader.MailFound eGetMail;
        public event TORTEZA.Reader.AttachmentFound eGetAttachment;
        public event TORTEZA.Reader.UpdatePercentage eGetPercentage;
        public event TORTEZA.Reader.FolderItemsCompletion eFolderItemsCompletion;
        public event TORTEZA.Reader.Reader2.DistributionListFound eventDistListFound;

        internal static log4net.ILog m_objLogFile = log4net.LogManager.GetLogger("EDB Engine");

        public bool VerifyUnicode
        {
            get { return g_bVerifyUnicode; }
            set { g_bVerifyUnicode = value; }
        }

        /// <summary>
        /// Setting this does not update m_appVariables.m_ReaderGuid; the constructors copy the
        /// value there explicitly after assigning it.
        /// </summary>
        public Guid m_ReaderGuid
        {
            get { return m_GUID; }
            set { m_GUID = value; }
        }
        /// <summary>
        /// Destination directory for generated files. EML and ICS output goes beneath it, and EML
        /// names are built from the reader GUID and the item ID.
        /// </summary>
        public string m_strDestFolderPath
        {
            get
            {
                return m_strFolderPath;
            }

            set
            {
                m_strFolderPath = value;
            }
        }

        /// <summary>
        /// The constructors set this to the EDB path; the restore constructor sets it from the path
        /// held in m_appVariables.
        /// </summary>
        public string m_strSrcFilePath
        {
            get
            {
                return m_strSrcFile;
            }

            set
            {
                m_strSrcFile = value;
            }
        }

        /// <summary>
        /// Key-only constructor. It sets up logging, the helper and the two offset hashes, but
        /// assigns no reader GUID, source path, destination path or page size, so those must be
        /// supplied in some other way before a scan.
        /// </summary>
        public Edb2013(string p_strkey)
        {

            m_appVariables = new ApplicationVariables();
            m_PreviewAll = false;
            m_totalFoldersInEDB = 0;
            m_currentFolderCountInEDB = 0;
            m_masterMessageOffsetHash = null;
            m_masterAttachmentOffsetHash = null;
            m_embededAttachmentOffset = null;
            m_AttachFilter = null;
            m_strEdbPath = "";
            g_bVerifyUnicode = true;
            m_fileStream = null;



            if (string.IsNullOrEmpty(p_strkey))
                throw new ArgumentNullException(p_strkey);

            if (!m_strEngineKey.Equals(p_strkey))
                throw new Exception();


            // The format version comes from the enum here. The path-taking constructors later
            // overwrite it with 20, while this constructor and the restoring one keep the
            // enum-derived value until DeSerialize replaces the whole object.
            m_appVariables.m_formatVersion = FormatVersion.EXCHANGE2013.GetHashCode();
            // Configures log4net from the application configuration file. Every construction
            // repeats this.
            log4net.Config.XmlConfigurator.Configure();
            // An optional DBPath application setting overrides the database location. It has to be
            // applied before EdbHelper and the DBHash objects are created, because both receive
            // m_appVariables and work from its contents.
            if (System.Configuration.ConfigurationManager.AppSettings["DBPath"] != null)
                m_appVariables.DBPath = System.Configuration.ConfigurationManager.AppSettings["DBPath"].ToString();
            m_appVariables.m_objHelper = new EdbHelper(m_appVariables);

            // The two offset hashes are told apart by the names passed here and share
            // m_appVariables with the helper.
            m_masterMessageOffsetHash = new DBHash(m_appVariables, "EDBMESSAGEOFFSET");
            m_masterAttachmentOffsetHash = new DBHash(m_appVariables, "ATTACHMENTOFFSET");
        }

        /// <summary>
        /// Path constructor. It derives the STM companion path and the page geometry from the EDB
        /// path and page size, and creates a new reader GUID, so IDs from two instances never share
        /// a prefix.
        /// </summary>
        public Edb2013(string p_strEdbPath, string p_strDestFolderPath, int p_edbPageSize, string p_strkey)
        {

            m_appVariables = new ApplicationVariables();
            m_PreviewAll = false;
            m_totalFoldersInEDB = 0;
            m_currentFolderCountInEDB = 0;
            m_masterMessageOffsetHash = null;
            m_masterAttachmentOffsetHash = null;
            m_embededAttachmentOffset = null;
            m_AttachFilter = null;
            m_strEdbPath = "";
            g_bVerifyUnicode = true;
            m_fileStream = null;


            if (string.IsNullOrEmpty(p_strkey))
                throw new ArgumentNullException(p_strkey);

            if (!m_strEngineKey.Equals(p_strkey))
                throw new Exception();

            m_appVariables.m_formatVersion = FormatVersion.EXCHANGE2013.GetHashCode();
            // A fresh GUID for each instance, mirrored into m_appVariables so that code holding
            // only that object builds matching IDs.
            m_ReaderGuid = Guid.NewGuid();
            m_appVariables.m_ReaderGuid = m_ReaderGuid;
            m_appVariables.m_strDestFolderPath = p_strDestFolderPath;
            m_strDestFolderPath = p_strDestFolderPath;
            m_strEdbPath = p_strEdbPath;
            m_strSrcFilePath = p_strEdbPath;
            m_appVariables.m_strEdbPath = p_strEdbPath;
            // The STM path is the EDB path with its extension swapped: D:\data\Priv1.edb gives
            // D:\data\Priv1.stm. Replace changes every occurrence and is case-sensitive, so only
            // all-lowercase or all-uppercase extensions are swapped. A name such as Priv1.Edb is
            // kept as it is, and the STM path then equals the EDB path.
            string strPath = System.IO.Path.GetDirectoryName(p_strEdbPath);
            string strEdbFile = System.IO.Path.GetFileName(p_strEdbPath);
            if (strEdbFile.Contains(".edb"))
            {
                strEdbFile = strEdbFile.Replace(".edb", ".stm");
            }
            else if (strEdbFile.Contains(".EDB"))
            {
                strEdbFile = strEdbFile.Replace(".EDB", ".STM");
            }
            // The directory and the file name are joined with a literal backslash. For a bare file
            // name with no directory part, GetDirectoryName returns an empty string and the result
            // starts with the backslash.
            m_appVariables.strStmPath = strPath + "\\" + strEdbFile;
            m_appVariables.m_intPageSize = p_edbPageSize;
            // Each page reserves an 80-byte header, so the usable body is the page size minus 80.
            // For a 32768-byte page that is 32688 bytes.
            m_appVariables.m_intHeaderSize = 80;
            m_appVariables.m_intPgBodySize = m_appVariables.m_intPageSize - m_appVariables.m_intHeaderSize;
            // Overwrites the enum-derived version set above, so all later code sees 20.
            m_appVariables.m_formatVersion = 20;
            log4net.Config.XmlConfigurator.Configure();
            if (System.Configuration.ConfigurationManager.AppSettings["DBPath"] != null)
                m_appVariables.DBPath = System.Configuration.ConfigurationManager.AppSettings["DBPath"].ToString();
            m_appVariables.m_objHelper = new EdbHelper(m_appVariables);

            m_masterMessageOffsetHash = new DBHash(m_appVariables, "EDBMESSAGEOFFSET");
            m_masterAttachmentOffsetHash = new DBHash(m_appVariables, "ATTACHMENTOFFSET");
        }

        /// <summary>
        /// CreateParam constructor. It does the same setup as the path constructor, with source and
        /// destination taken from the parameter object. When a file object is attached, that file's
        /// real size and its offset and size lists are copied first.
        /// </summary>
        public Edb2013(CreateParam p_objCreateParam, int p_edbPageSize, string p_strkey)
        {
            m_appVariables = new ApplicationVariables();
            m_PreviewAll = false;
            m_totalFoldersInEDB = 0;
            m_currentFolderCountInEDB = 0;
            m_masterMessageOffsetHash = null;
            m_masterAttachmentOffsetHash = null;
            m_embededAttachmentOffset = null;
            m_AttachFilter = null;
            m_strEdbPath = "";
            g_bVerifyUnicode = true;
            m_fileStream = null;


            if (string.IsNullOrEmpty(p_strkey))
                throw new ArgumentNullException(p_strkey);

            if (!m_strEngineKey.Equals(p_strkey))
                throw new Exception();

            // Size, offsets and sizes are copied only when a file object is supplied. The cast
            // inside AssignFileSysParams throws if the object is not an EDBFile, and that
            // exception leaves the constructor, which has no catch.
            if (p_objCreateParam.m_objFileObject != null)
            {
                AssignFileSysParams(p_objCreateParam);
            }



            m_appVariables.m_formatVersion = FormatVersion.EXCHANGE2013.GetHashCode();
            m_ReaderGuid = Guid.NewGuid();
            m_appVariables.m_ReaderGuid = m_ReaderGuid;
            m_appVariables.m_strDestFolderPath = p_objCreateParam.m_strDestinationPath;
            m_strDestFolderPath = p_objCreateParam.m_strDestinationPath;
            m_strEdbPath = p_objCreateParam.m_strSourcePath;
            m_strSrcFilePath = p_objCreateParam.m_strSourcePath;
            m_appVariables.m_strEdbPath = p_objCreateParam.m_strSourcePath;
            string strPath = System.IO.Path.GetDirectoryName(p_objCreateParam.m_strSourcePath);
            string strEdbFile = System.IO.Path.GetFileName(p_objCreateParam.m_strSourcePath);
            if (strEdbFile.Contains(".edb"))
            {
                strEdbFile = strEdbFile.Replace(".edb", ".stm");
            }
            else if (strEdbFile.Contains(".EDB"))
            {
                strEdbFile = strEdbFile.Replace(".EDB", ".STM");
            }
            m_appVariables.strStmPath = strPath + "\\" + strEdbFile;
            m_appVariables.m_intPageSize = p_edbPageSize;
            m_appVariables.m_intHeaderSize = 80;
            m_appVariables.m_intPgBodySize = m_appVariables.m_intPageSize - m_appVariables.m_intHeaderSize;
            m_appVariables.m_formatVersion = 20;
            log4net.Config.XmlConfigurator.Configure();
            if (System.Configuration.ConfigurationManager.AppSettings["DBPath"] != null)
                m_appVariables.DBPath = System.Configuration.ConfigurationManager.AppSettings["DBPath"].ToString();
            m_appVariables.m_objHelper = new EdbHelper(m_appVariables);

            m_masterMessageOffsetHash = new DBHash(m_appVariables, "EDBMESSAGEOFFSET");
            m_masterAttachmentOffsetHash = new DBHash(m_appVariables, "ATTACHMENTOFFSET");
        }


        /// <summary>
        /// Copies the file object's actual size and its parallel offset and size lists into
        /// m_appVariables, for the code that reads the file through that object.
        /// </summary>
        private void AssignFileSysParams(CreateParam p_objCreateParam)
        {
            EDBFile objEdbFile = null;
            objEdbFile = (EDBFile)p_objCreateParam.m_objFileObject;
            m_appVariables.m_lngFileSize = objEdbFile.ActualSize;
            m_appVariables.m_lngOffsets = objEdbFile.Offsets;
            m_appVariables.m_lngSizes = objEdbFile.Sizes;
        }
        /// <summary>
        /// Restore constructor. The geometry is set first, then DeSerialize replaces m_appVariables
        /// wholesale. The values assigned before that call survive only if deserialisation fails
        /// early and the previous object is put back. Paths, helper and hashes are then applied to
        /// whichever object is current.
        /// </summary>
        public Edb2013(DeSerialiseParams p_objDeSerialiseParams, int p_edbPageSize, string p_strkey)
        {
            m_appVariables = new ApplicationVariables();
            m_PreviewAll = false;
            m_totalFoldersInEDB = 0;
            m_currentFolderCountInEDB = 0;
            m_masterMessageOffsetHash = null;
            m_masterAttachmentOffsetHash = null;
            m_embededAttachmentOffset = null;
            m_AttachFilter = null;
            m_strEdbPath = "";
            g_bVerifyUnicode = true;
            m_fileStream = null;


            if (string.IsNullOrEmpty(p_strkey))
                throw new ArgumentNullException(p_strkey);

            if (!m_strEngineKey.Equals(p_strkey))
                throw new Exception();

            m_appVariables.m_formatVersion = FormatVersion.EXCHANGE2013.GetHashCode();
            m_appVariables.m_intPageSize = p_edbPageSize;
            m_appVariables.m_intHeaderSize = 80;
            m_appVariables.m_intPgBodySize = m_appVariables.m_intPageSize - m_appVariables.m_intHeaderSize;
            log4net.Config.XmlConfigurator.Configure();
            DeSerialize(p_objDeSerialiseParams.m_strDeserialiseFilePath);
            // The destination comes from the parameters only when it names an existing directory.
            // Otherwise it falls back to a CDTPL folder under the roaming application-data
            // directory.
            if (!string.IsNullOrEmpty(p_objDeSerialiseParams.m_strDestinationPath) && Directory.Exists(p_objDeSerialiseParams.m_strDestinationPath))
                m_appVariables.m_strDestFolderPath = p_objDeSerialiseParams.m_strDestinationPath;
            else
                m_appVariables.m_strDestFolderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\CDTPL";


            m_strDestFolderPath = m_appVariables.m_strDestFolderPath;

            // An empty source path keeps the EDB path stored in the saved state.
            if (!string.IsNullOrEmpty(p_objDeSerialiseParams.m_strSourcePath))
                m_appVariables.m_strEdbPath = p_objDeSerialiseParams.m_strSourcePath;

            m_strSrcFilePath = m_appVariables.m_strEdbPath;

            // The DBPath setting, when present, overrides the path restored from the file.
            if (System.Configuration.ConfigurationManager.AppSettings["DBPath"] != null)
                m_appVariables.DBPath = System.Configuration.ConfigurationManager.AppSettings["DBPath"].ToString();
            m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
            // New DBHash instances replace the ones DeSerialize read. They are built on the
            // current m_appVariables and therefore on its DBPath.
            m_masterMessageOffsetHash = new DBHash(m_appVariables, "EDBMESSAGEOFFSET");
            m_masterAttachmentOffsetHash = new DBHash(m_appVariables, "ATTACHMENTOFFSET");
        }




        /// <summary>
        /// Writes the state as five BinaryFormatter records in a row: the string 2013, the reader
        /// GUID, the message-offset hash, the attachment-offset hash and m_appVariables.
        /// DeSerialize reads them back in exactly this order, so a change to one method needs the
        /// same change in the other. Returns false for an empty path and for any failure outside
        /// the inner block.
        /// </summary>
        public bool Serialize(string f_filePath)
        {

            Stream objStream = null;
            try
            {
                BinaryFormatter binFormatter = new BinaryFormatter();
                // The formatter is created before this check, so an empty path returns false
                // without any file being opened.
                if (string.IsNullOrEmpty(f_filePath))
                    return false;


                // FileMode.Create truncates an existing file of the same name.
                objStream = File.Open(f_filePath, FileMode.Create);
                binFormatter.Serialize(objStream, "2013");

                binFormatter.Serialize(objStream, m_ReaderGuid);
                binFormatter.Serialize(objStream, m_masterMessageOffsetHash);
                binFormatter.Serialize(objStream, m_masterAttachmentOffsetHash);
                // The stream, E01, VMDK, helper and database-manager references are cleared before
                // m_appVariables is written, so none of them goes into the file. Afterwards a new
                // StreamObject, helper, DbObjects and SQLite DatabaseManager are attached, while
                // the E01 and VMDK references stay null after a save.
                m_appVariables.m_objStream = null;
                m_appVariables.m_objE01Stream = null;
                m_appVariables.m_objVMDKStream = null;
                m_appVariables.m_objHelper = null;
                m_appVariables.dbManager = null;

                // A failure while writing m_appVariables is logged, and the method still rebuilds
                // the cleared members and returns true. In that case the file lacks a complete
                // fifth record.
                try
                {
                    binFormatter.Serialize(objStream, m_appVariables);
                }
                catch (Exception Ex)
                {
                    ObjectHolder.m_objLogFile.Error(Ex.Message);
                    ObjectHolder.m_objLogFile.Error(Ex.StackTrace.ToString());
                }

                m_appVariables.m_objStream = new StreamObject();
                m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
                DbObjects objDB = new DbObjects();
                m_appVariables.m_objDB = objDB;
                // The database manager is rebuilt against DBPath with the SQLite store type, the
                // same construction DeSerialize uses.
                m_appVariables.dbManager = new DatabaseManager(m_appVariables.DBPath, PrinoVex.Archiving.Engine.DataAccessLayer.StoreType.SQLite);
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
                if (objStream != null)
                    objStream.Close();
            }
        }


        /// <summary>
        /// Reads the five records written by Serialize, in order, with SavedStateBinder resolving
        /// the types. It returns true only when the restored state belongs to an advance scan whose
        /// database file still exists. A restored normal scan returns false even though all state
        /// was loaded, so false does not by itself mean the load failed.
        /// </summary>
        public bool DeSerialize(string f_filePath)
        {
            Stream objStream = null;
            bool isAdvanceScanComplete = false;
            ApplicationVariables objPrevAppVariables = m_appVariables;
            try
            {
                BinaryFormatter binFormatter = new BinaryFormatter();
                binFormatter.Binder = new SavedStateBinder();
                // An empty or missing path returns false before any field is touched.
                if (string.IsNullOrEmpty(f_filePath))
                    return false;
                if (!File.Exists(f_filePath))
                    return false;
                // The fields are cleared before reading, so a partial read leaves them null rather
                // than stale. The catch block puts back the previous m_appVariables only if the
                // failure happened before the fifth record was assigned; otherwise the restored
                // object stays.
                m_appVariables = null;
                m_masterMessageOffsetHash = null;
                m_masterAttachmentOffsetHash = null;
                objStream = File.Open(f_filePath, FileMode.Open);
                // The leading version string is read only to move past it in the stream; its value
                // is not checked.
                string pageVersion = (String)binFormatter.Deserialize(objStream);

                m_ReaderGuid = (Guid)(binFormatter.Deserialize(objStream));
                m_masterMessageOffsetHash = (DBHash)(binFormatter.Deserialize(objStream));
                m_masterAttachmentOffsetHash = (DBHash)(binFormatter.Deserialize(objStream));
                m_appVariables = (ApplicationVariables)(binFormatter.Deserialize(objStream));
                // Streams, helper and database manager were cleared before saving, so they are
                // recreated here. The stop flag is set to false whatever value was restored.
                m_appVariables.m_objStream = new StreamObject();
                raiseStopEvent(false);
                m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
                // For an advance scan the restored state points at a SQLite database at DBPath. If
                // that file is gone, no database manager is created and the result stays false.
                if (m_appVariables.m_bIsAdvanceScan)
                {
                    if (!File.Exists(m_appVariables.DBPath))
                        isAdvanceScanComplete = false;
                    else
                    {
                        m_appVariables.dbManager = new DatabaseManager(m_appVariables.DBPath, PrinoVex.Archiving.Engine.DataAccessLayer.StoreType.SQLite);
                        isAdvanceScanComplete = true;
                    }
               }
                return isAdvanceScanComplete;
            }
            catch (Exception ex)
            {
                if (m_appVariables == null)
                    m_appVariables = objPrevAppVariables;
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                return false;
            }
            finally
            {
                if (objStream != null)
                    objStream.Close();
            }
        }


        /// <summary>
        /// Raises eGetMailbox once for each mailbox known from the last scan and returns how many
        /// events were raised. With no subscriber nothing is raised and 0 is returned. A
        /// public-folder scan yields exactly one mailbox: the public store held under key 0,
        /// flagged as a public store.
        /// </summary>
        public uint GetAllMailBoxes()
        {
            uint uintMbCount = 0;
            try
            {
                if (m_appVariables.isPublicFolderScan)
                {
                    EDBPublicFolder objEdbPublicFolder = (EDBPublicFolder)m_appVariables.hshEDBPublicFolder[0];
                    // With no public store object under key 0, nothing is raised and the count
                    // stays 0.
                    if (objEdbPublicFolder != null)
                    {
                        if (eGetMailbox != null)
                        {
                            Mailbox mb = new Mailbox(new MailboxID(m_ReaderGuid.ToString(), objEdbPublicFolder.strPublicFolderId), objEdbPublicFolder.Name);
                            mb.m_isPublicStore = true;
                            eGetMailbox(mb);
                            uintMbCount++;
                        }
                    }
                }
                else
                {
                    foreach (string keyValue in m_appVariables.hshMailbox.Keys)
                    {
                        EdbMailbox objMailbox = (EdbMailbox)m_appVariables.hshMailbox[keyValue];

                        if (eGetMailbox != null)
                        {
                            // Each mailbox ID pairs the reader GUID string with the stored mailbox
                            // ID. The item IDs later passed back to the Get* methods carry the
                            // same pair.
                            Mailbox mb = new Mailbox(new MailboxID(m_ReaderGuid.ToString(), objMailbox.strMailBoxId), objMailbox.strMailBoxName);
                            eGetMailbox(mb);
                            uintMbCount++;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            return uintMbCount;
        }

        /// <summary>
        /// Raises the folder tree of one mailbox again through eGetFolder. The deserialise flag is
        /// passed as true, so no mailbox event is raised, and for a private store only the given
        /// mailbox key is read. For a public store the key is ignored and the whole public tree is
        /// raised. The returned count never leaves 0; folders reach the caller only through events.
        /// </summary>
        public uint GetAllFolders(MailboxID p_objMailBoxId)
        {
            uint uintFCnt = 0;
            try
            {
                readMailboxFolders(m_appVariables.isPublicFolderScan, false, true, p_objMailBoxId.m_strMailboxID);

            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            return uintFCnt;
        }

        /// <summary>
        /// Returns one attachment by ID, or null. The master attachment hash is searched with the
        /// attachment ID followed by the mailbox ID, so attachment 12 in mailbox 5 gives the key
        /// 125. An AttachmentOffset entry is read from the table it names. An EdbMessageOffset
        /// entry, stored for embedded messages, is read with the attachment ID. With no entry, the
        /// table Attachment_ plus the mailbox ID is tried.
        /// </summary>
        public Attachment GetAttachment(AttachmentID p_attachmentID)
        {
            Attachment retAttach = null;
            string strAttachmentId = string.Empty;
            string strMailBoxId = string.Empty;
            try
            {
                if (p_attachmentID != null)
                {
                    strAttachmentId = p_attachmentID.m_strAttachmentID;
                    strMailBoxId = p_attachmentID.m_objItemID.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    if (!string.IsNullOrEmpty(strAttachmentId) && !string.IsNullOrEmpty(strMailBoxId))
                    {
                        object objAttachment = m_masterAttachmentOffsetHash[p_attachmentID.m_strAttachmentID + strMailBoxId];
                        if (objAttachment != null)
                        {
                            // The branch is chosen by the stored object's runtime type name,
                            // upper-cased, so only these two exact types are handled. Any other
                            // stored type leaves the result null.
                            switch (objAttachment.GetType().Name.ToUpper())
                            {
                                case "ATTACHMENTOFFSET":
                                    AttachmentOffset objAttachmentOffset = objAttachment as AttachmentOffset;
                                    if (objAttachmentOffset != null)
                                    {
                                        // Only this branch checks the stop flag before reading.
                                        if (m_appVariables.isStopEventRaised)
                                            return retAttach;

                                        // A false return from the reader discards any attachment
                                        // it produced.
                                        if (!EdbAttachment.GetAttachment_2013(objAttachmentOffset.m_attachmentId, strMailBoxId, false, objAttachmentOffset.m_TableName, out retAttach, m_appVariables))
                                            retAttach = null;
                                    }
                                    break;

                                case "EDBMESSAGEOFFSET":
                                    EdbMessageOffset objEdbMessageOffset = objAttachment as EdbMessageOffset;
                                    if (objEdbMessageOffset != null)
                                    {
                                        // An offset whose table name is Msg is read with the fixed
                                        // table name given here instead; any other name is used as
                                        // stored.
                                        if (objEdbMessageOffset.m_TableName == "Msg")
                                            EdbAttachment.GetAttachment_2013(p_attachmentID.m_strAttachmentID, strMailBoxId, false, "1-23", out retAttach, m_appVariables);
                                        else
                                            EdbAttachment.GetAttachment_2013(p_attachmentID.m_strAttachmentID, strMailBoxId, false, objEdbMessageOffset.m_TableName, out retAttach, m_appVariables);
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            string strTableName = "Attachment_" + strMailBoxId;
                            EdbAttachment.GetAttachment_2013(p_attachmentID.m_strAttachmentID, strMailBoxId, false, strTableName, out retAttach, m_appVariables);

                        }
                        // The returned attachment is given the caller's ID object. An embedded
                        // message arrives wrapped in an EmailItemWorker. It is unwrapped to its
                        // Mail, and checkEmbededAttachment unwraps any messages nested inside that
                        // Mail, refilling m_embededAttachmentOffset along the way.
                        if (retAttach != null)
                        {
                            retAttach.Attachment_ID = p_attachmentID;
                            if (retAttach.IsEmbeded)
                            {
                                EmailItemWorker objIEmail = (EmailItemWorker)retAttach.EmbeddedMessage;
                                retAttach.EmbeddedMessage = objIEmail.m_oMail;
                                Mail objMail = (Mail)retAttach.EmbeddedMessage;
                                GenericMessageItem objGenericItem = objMail;
                                checkEmbededAttachment(ref objGenericItem, strMailBoxId);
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
            return retAttach;
        }

        /// <summary>
        /// Fetches each ID through GetAttachment, raises eGetAttachment for it and returns the
        /// number raised. Nothing happens without a subscriber, and the loop ends at the first ID
        /// reached after the stop flag is set. A null result from GetAttachment is still passed to
        /// the handler and counted. An exception for one ID is logged, that ID is not counted, and
        /// the loop goes on.
        /// </summary>
        public uint GetAttachmentsFromAttachmentIds(AttachmentID[] p_objAttachmentIds)
        {
            uint uintAttCnt = 0;
            try
            {
                if (eGetAttachment != null)
                {
                    if (p_objAttachmentIds != null && p_objAttachmentIds.Length > 0)
                    {
                        foreach (AttachmentID objId in p_objAttachmentIds)
                        {
                            if (m_appVariables.isStopEventRaised)
                            {
                                break;
                            }
                            if (objId != null)
                            {
                                try
                                {
                                    Attachment objAtt = null;
                                    objAtt = GetAttachment(objId);
                                    eGetAttachment(objAtt);
                                    objAtt = null;
                                    uintAttCnt++;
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
            return uintAttCnt;
        }

        /// <summary>
        /// Reads one journal item again, following the steps the read* methods share. They locate
        /// the folder, make sure the mailbox's item table is loaded, and select the row whose Id
        /// matches. Then they decode the row through the folder, unwrap embedded messages and raise
        /// attachment events. Finally they stamp the caller's ID, the folder path and the folder
        /// type on the result. An exception is logged, and the method returns whatever had been
        /// assigned to the result by then.
        /// </summary>
        private JournalItem readJournal(JournalID p_objJournalId, GetParams p_oGetParams)
        {
            JournalItem retJournalItem = null;
            string lstrJournal = string.Empty;
            string lstrFolderId = string.Empty;
            string lstrMailBoxId = string.Empty;
            EdbMessageOffset objMessageOffset = null;
            EdbFolder objFolderId = null;
            AttachFilterOptions objFilter = null;
            GenericMessageItem retGenericMsgItem = null;
            System.Collections.ArrayList objArrayList = null;
            try
            {
                // The attachment filter is optional; without GetParams, attachments are raised
                // unfiltered.
                if (p_oGetParams != null)
                    objFilter = p_oGetParams.AttachFilter;
                if (p_objJournalId != null)
                {
                    lstrJournal = p_objJournalId.strJournalID;
                    lstrFolderId = p_objJournalId.m_objFolderID.m_strFolderID;
                    lstrMailBoxId = p_objJournalId.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    // When the stop flag is set, null is returned before any table is touched.
                    if (m_appVariables.isStopEventRaised)
                        return retJournalItem;
                    if (!string.IsNullOrEmpty(lstrJournal) && !string.IsNullOrEmpty(lstrFolderId) && !string.IsNullOrEmpty(lstrMailBoxId))
                    {
                        // findFolder returns null for an unknown mailbox or folder. The row lookup
                        // is then skipped and the method returns null once the decoded item is
                        // found missing.
                        objFolderId = findFolder(lstrMailBoxId, lstrFolderId);
                        if (objFolderId != null)
                        {
                            // The item table is held on the mailbox, not on the folder. If it is
                            // not loaded yet, the folder's getViewTable is called and the mailbox
                            // table is tested again. A table that stays null or empty leaves the
                            // item unread.
                            EdbMailbox objMailBox = m_appVariables.hshMailbox[lstrMailBoxId] as EdbMailbox;
                            if (objMailBox != null)
                            {
                                if (objMailBox.m_dtabItems == null)
                                    objFolderId.getViewTable();
                                if (objMailBox.m_dtabItems != null && objMailBox.m_dtabItems.Rows.Count > 0)
                                {
                                    // Single quotes in the ID are doubled for DataTable filter
                                    // syntax, so the ID ab'c becomes the filter Id = 'ab''c'. Only
                                    // the first matching row is decoded.
                                    DataRow[] dr = objMailBox.m_dtabItems.Select("Id = '" + lstrJournal.Replace("'", "''") + "'");
                                    if (dr != null && dr.Length > 0)
                                        objFolderId.GetJournal(dr[0], out retGenericMsgItem, out objMessageOffset, out objArrayList);
                                }
                            }
                        }

                        if (retGenericMsgItem == null)
                            return null;
                        // Must run before raiseAttachmentEventObj. It rebuilds
                        // m_embededAttachmentOffset for this item, and the attachment method
                        // copies embedded offsets out of it into the master hash.
                        checkEmbededAttachment(ref retGenericMsgItem, lstrMailBoxId);

                        if (objFolderId != null && objArrayList != null)
                        {
                            // Attachment IDs are rebuilt with this item's mailbox, folder and item
                            // IDs and tagged as journal attachments, so a later GetAttachment call
                            // can find their offsets.
                            raiseAttachmentEventObj(retGenericMsgItem, p_objJournalId.m_objFolderID.m_objMailboxId.m_strMailboxID, objFolderId.strFolderID, lstrJournal, objArrayList, IPMClassType.IPM_JOURNAL, objFilter);
                        }
                        retJournalItem = retGenericMsgItem as JournalItem;
                        retJournalItem.Journal_ID = p_objJournalId;

                        if (objFolderId != null)
                            retJournalItem.FolderPath = objFolderId.FolderPath;

                        // The folder type follows the folder's container class; an unrecognised or
                        // null class maps to Mail.
                        SetFolderTypeInFolderID(ref retJournalItem.Journal_ID.m_objFolderID, objFolderId.strContainerClass);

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
                lstrJournal = null;
                objMessageOffset = null;
                objFolderId = null;
                objFilter = null;
            }
            return retJournalItem;
        }

        /// <summary>
        /// Same steps as readJournal, for sticky notes. The row is decoded with GetNote and
        /// attachments are tagged with the sticky-note type.
        /// </summary>
        private NoteItem readNote(NoteID p_objNoteId, GetParams p_oGetParams)
        {
            NoteItem retNote = null;
            string lstrNote = string.Empty;
            string lstrFolderId = string.Empty;
            string lstrMailBoxId = string.Empty;
            EdbMessageOffset objMessageOffset = null;
            GenericMessageItem retGenericMsgItem = null;
            System.Collections.ArrayList objArrayList = null;
            EdbFolder objFolderId = null;
            AttachFilterOptions objFilter = null;
            try
            {
                if (p_oGetParams != null)
                    objFilter = p_oGetParams.AttachFilter;
                if (p_objNoteId != null)
                {
                    lstrNote = p_objNoteId.strNoteID;
                    lstrFolderId = p_objNoteId.m_objFolderID.m_strFolderID;
                    lstrMailBoxId = p_objNoteId.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    if (m_appVariables.isStopEventRaised)
                        return retNote;
                    if (!string.IsNullOrEmpty(lstrNote) && !string.IsNullOrEmpty(lstrFolderId) && !string.IsNullOrEmpty(lstrMailBoxId))
                    {
                        objFolderId = findFolder(lstrMailBoxId, lstrFolderId);
                        if (objFolderId != null)
                        {
                            EdbMailbox objMailBox = m_appVariables.hshMailbox[lstrMailBoxId] as EdbMailbox;
                            if (objMailBox != null)
                            {
                                if (objMailBox.m_dtabItems == null)
                                    objFolderId.getViewTable();
                                if (objMailBox.m_dtabItems != null && objMailBox.m_dtabItems.Rows.Count > 0)
                                {
                                    DataRow[] dr = objMailBox.m_dtabItems.Select("Id = '" + lstrNote.Replace("'", "''") + "'");
                                    if (dr != null && dr.Length > 0)
                                        objFolderId.GetNote(dr[0], out retGenericMsgItem, out objMessageOffset, out objArrayList);
                                }
                            }
                        }
                        checkEmbededAttachment(ref retGenericMsgItem, lstrMailBoxId);

                        if (objFolderId != null && objArrayList != null)
                        {
                            // Attachments are re-identified under this note's mailbox, folder and
                            // item IDs so that later GetAttachment calls resolve them.
                            raiseAttachmentEventObj(retGenericMsgItem, p_objNoteId.m_objFolderID.m_objMailboxId.m_strMailboxID, objFolderId.strFolderID, lstrNote, objArrayList, IPMClassType.IPM_STICKY_NOTE, objFilter);
                        }
                        retNote = retGenericMsgItem as NoteItem;
                        retNote.Note_ID = p_objNoteId;

                        if (objFolderId != null)
                            retNote.FolderPath = objFolderId.FolderPath;

                        SetFolderTypeInFolderID(ref retNote.Note_ID.m_objFolderID, objFolderId.strContainerClass);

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
                lstrNote = null;
                objMessageOffset = null;
                objFolderId = null;
                objFilter = null;
            }
            return retNote;
        }

        /// <summary>
        /// Same steps as readJournal, for tasks, with one addition. When the GetParams carry an
        /// email object filter, the decoded task must pass applyFilter, or null is returned. The
        /// stop flag is checked only after the three IDs are found to be non-empty.
        /// </summary>
        private TaskItem readTask(TaskID p_objTaskId, GetParams p_oGetParams)
        {
            TaskItem retTaskItem = null;
            string lstrTask = string.Empty;
            string lstrFolderId = string.Empty;
            string lstrMailBoxId = string.Empty;
            EdbMessageOffset objMessageOffset = null;
            EdbFolder objFolderId = null;
            AttachFilterOptions objFilter = null;
            GenericMessageItem retGenericMsgItem = null;
            System.Collections.ArrayList objArrayList = null;
            try
            {
                if (p_objTaskId != null)
                {
                    if (p_oGetParams != null)
                        objFilter = p_oGetParams.AttachFilter;
                    lstrTask = p_objTaskId.strTaskID;
                    lstrFolderId = p_objTaskId.m_objFolderID.m_strFolderID;
                    lstrMailBoxId = p_objTaskId.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    if (!string.IsNullOrEmpty(lstrTask) && !string.IsNullOrEmpty(lstrFolderId) && !string.IsNullOrEmpty(lstrMailBoxId))
                    {
                        if (m_appVariables.isStopEventRaised)
                            return retTaskItem;
                        objFolderId = findFolder(lstrMailBoxId, lstrFolderId);
                        if (objFolderId != null)
                        {
                            EdbMailbox objMailBox = m_appVariables.hshMailbox[lstrMailBoxId] as EdbMailbox;
                            if (objMailBox != null)
                            {
                                if (objMailBox.m_dtabItems == null)
                                    objFolderId.getViewTable();
                                if (objMailBox.m_dtabItems != null && objMailBox.m_dtabItems.Rows.Count > 0)
                                {
                                    DataRow[] dr = objMailBox.m_dtabItems.Select("Id = '" + lstrTask.Replace("'", "''") + "'");
                                    if (dr != null && dr.Length > 0)
                                        objFolderId.GetTask(dr[0], out retGenericMsgItem, out objMessageOffset, out objArrayList);
                                }
                            }
                        }
                        if (retGenericMsgItem == null)
                            return null;

                        SysReader2CommanMethods objScan = null;
                        try
                        {
                            // The filter runs only when ObjectFilter exists and bIsEmailFilter is
                            // set. If applyFilter throws, the error is logged with a GetMail tag
                            // and the task is kept, so a filter that throws lets the item through.
                            if (p_oGetParams != null && p_oGetParams.ObjectFilter != null && p_oGetParams.ObjectFilter.bIsEmailFilter)
                            {
                                bool bApplyFilter = false;
                                objScan = new SysReader2CommanMethods();
                                objScan.applyFilter(ref bApplyFilter, p_oGetParams, retGenericMsgItem, MailItemType.Task);
                                if (!bApplyFilter)
                                    return null;
                            }
                        }
                        catch (Exception ex1)
                        {
                            ObjectHolder.m_objLogFile.Error(ex1.Message + "[GetMail:ApplyFilter]");
                            ObjectHolder.m_objLogFile.Error(ex1.StackTrace.ToString());
                        }
                        finally
                        {
                            objScan = null;
                        }
                        checkEmbededAttachment(ref retGenericMsgItem, lstrMailBoxId);

                        if (objFolderId != null && objArrayList != null)
                        {
                            raiseAttachmentEventObj(retGenericMsgItem, p_objTaskId.m_objFolderID.m_objMailboxId.m_strMailboxID, objFolderId.strFolderID, lstrTask, objArrayList, IPMClassType.IPM_TASK, objFilter);
                        }
                        retTaskItem = retGenericMsgItem as TaskItem;
                        retTaskItem.Task_ID = p_objTaskId;

                        if (objFolderId != null)
                            retTaskItem.FolderPath = objFolderId.FolderPath;

                        SetFolderTypeInFolderID(ref retTaskItem.Task_ID.m_objFolderID, objFolderId.strContainerClass);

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
                lstrTask = null;
                objMessageOffset = null;
                objFolderId = null;
                objFilter = null;
            }
            return retTaskItem;
        }

        /// <summary>
        /// Same steps as readTask, for appointments. The row's value array is passed to
        /// GetCalendar. Before the ID is stamped, recurring appointments are marked and time-zone
        /// handling is applied through SysReader2CommanMethods.
        /// </summary>
        private AppointmentItem readCalendar(AppointmentID p_objCalendarId, GetParams p_oGetParams)
        {
            AppointmentItem retCalendarItem = null;
            string lstrCalendar = string.Empty;
            string lstrFolderId = string.Empty;
            string lstrMailBoxId = string.Empty;
            GenericMessageItem retGenericMsgItem = null;
            EdbMessageOffset objMessageOffset = null;
            System.Collections.ArrayList objArrayList = null;
            EdbFolder objFolderId = null;
            AttachFilterOptions objFilter = null;
            try
            {
                if (p_oGetParams != null)
                    objFilter = p_oGetParams.AttachFilter;
                if (p_objCalendarId != null)
                {
                    lstrCalendar = p_objCalendarId.strCalendarID;
                    lstrFolderId = p_objCalendarId.m_objFolderID.m_strFolderID;
                    lstrMailBoxId = p_objCalendarId.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    if (m_appVariables.isStopEventRaised)
                        return retCalendarItem;
                    if (!string.IsNullOrEmpty(lstrCalendar) && !string.IsNullOrEmpty(lstrFolderId) && !string.IsNullOrEmpty(lstrMailBoxId))
                    {
                        objFolderId = findFolder(lstrMailBoxId, lstrFolderId);
                        if (objFolderId != null)
                        {
                            EdbMailbox objMailBox = m_appVariables.hshMailbox[lstrMailBoxId] as EdbMailbox;
                            if (objMailBox != null)
                            {
                                if (objMailBox.m_dtabItems == null)
                                    objFolderId.getViewTable();
                                if (objMailBox.m_dtabItems != null && objMailBox.m_dtabItems.Rows.Count > 0)
                                {
                                    DataRow[] dr = objMailBox.m_dtabItems.Select("Id = '" + lstrCalendar.Replace("'", "''") + "'");
                                    if (dr != null && dr.Length > 0)
                                        objFolderId.GetCalendar(dr[0].ItemArray, out retGenericMsgItem, out objMessageOffset, out objArrayList);
                                }
                            }
                        }
                        if (retGenericMsgItem == null)
                            return null;

                        SysReader2CommanMethods objScan = null;
                        try
                        {
                            if (p_oGetParams != null && p_oGetParams.ObjectFilter != null && p_oGetParams.ObjectFilter.bIsEmailFilter)
                            {
                                bool bApplyFilter = false;
                                objScan = new SysReader2CommanMethods();
                                objScan.applyFilter(ref bApplyFilter, p_oGetParams, retGenericMsgItem, MailItemType.Calendar);
                                if (!bApplyFilter)
                                    return null;
                            }
                        }
                        catch (Exception ex1)
                        {
                            ObjectHolder.m_objLogFile.Error(ex1.Message + "[GetMail:ApplyFilter]");
                            ObjectHolder.m_objLogFile.Error(ex1.StackTrace.ToString());
                        }
                        finally
                        {
                        }
                        // The filter block's finally does not clear objScan, so a new instance is
                        // made here only when the filter did not run.
                        if (objScan == null)
                            objScan = new SysReader2CommanMethods();

                        checkEmbededAttachment(ref retGenericMsgItem, lstrMailBoxId);

                        retCalendarItem = retGenericMsgItem as AppointmentItem;

                        // A non-null RecurrenceState marks an appointment as recurring; the item
                        // is then passed to setRecuurence.
                        if (retCalendarItem != null && retCalendarItem.RecurrenceState != null)
                        {
                            retCalendarItem.IsRecurring = true;
                            objScan.setRecuurence(retCalendarItem);
                        }
                        // Time-zone handling is applied to every decoded appointment, recurring or
                        // not.
                        if (retCalendarItem != null)
                            objScan.setTimeZone(ref retCalendarItem);

                        if (objFolderId != null && objArrayList != null)
                        {
                            // Runs after the recurrence and time-zone steps. Attachments are
                            // tagged as appointment attachments under this item's IDs.
                            raiseAttachmentEventObj(retCalendarItem, p_objCalendarId.m_objFolderID.m_objMailboxId.m_strMailboxID, objFolderId.strFolderID, lstrCalendar, objArrayList, IPMClassType.IPM_APPOINTMENT, objFilter);
                        }
                        if (retCalendarItem != null)
                            retCalendarItem.Appointment_ID = p_objCalendarId;

                        if (objFolderId != null)
                            retCalendarItem.FolderPath = objFolderId.FolderPath;

                        SetFolderTypeInFolderID(ref retCalendarItem.Appointment_ID.m_objFolderID, objFolderId.strContainerClass);
                        if (p_oGetParams != null && retCalendarItem != null)
                        {
                            if (p_oGetParams.EnumMode.Equals(Mode.MBox_Eml))
                            {
                                objScan = new SysReader2CommanMethods();
                                objScan = null;
                            }

                        }
                        objScan = null;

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
                lstrCalendar = null;
                objMessageOffset = null;
                objFolderId = null;
                objFilter = null;
            }
            return retCalendarItem;
        }

        /// <summary>
        /// Same steps as readJournal, for contacts. The path property on ContactItem is named
        /// FoldePath.
        /// </summary>
        private ContactItem readContact(ContactID p_objContactId, GetParams p_oGetParams)
        {
            ContactItem retContactItem = null;
            string lstrContact = string.Empty;
            string lstrFolderId = string.Empty;
            string lstrMailBoxId = string.Empty;
            GenericMessageItem retGenericMsgItem = null;
            EdbMessageOffset objMessageOffset = null;
            System.Collections.ArrayList objArrayList = null;
            EdbFolder objFolderId = null;
            AttachFilterOptions objFilter = null;
            try
            {
                if (p_oGetParams != null)
                    objFilter = p_oGetParams.AttachFilter;
                if (p_objContactId != null)
                {
                    lstrContact = p_objContactId.strContactID;
                    lstrFolderId = p_objContactId.m_objFolderID.m_strFolderID;
                    lstrMailBoxId = p_objContactId.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    if (m_appVariables.isStopEventRaised)
                        return retContactItem;
                    if (!string.IsNullOrEmpty(lstrContact) && !string.IsNullOrEmpty(lstrFolderId) && !string.IsNullOrEmpty(lstrMailBoxId))
                    {
                        objFolderId = findFolder(lstrMailBoxId, lstrFolderId);
                        if (objFolderId != null)
                        {
                            EdbMailbox objMailBox = m_appVariables.hshMailbox[lstrMailBoxId] as EdbMailbox;
                            if (objMailBox != null)
                            {
                                if (objMailBox.m_dtabItems == null)
                                    objFolderId.getViewTable();
                                if (objMailBox.m_dtabItems != null && objMailBox.m_dtabItems.Rows.Count > 0)
                                {
                                    DataRow[] dr = objMailBox.m_dtabItems.Select("Id = '" + lstrContact.Replace("'", "''") + "'");
                                    if (dr != null && dr.Length > 0)
                                        objFolderId.GetContact(dr[0], out retGenericMsgItem, out objMessageOffset, out objArrayList);
                                }
                            }
                        }
                        if (retGenericMsgItem == null)
                            return null;
                        checkEmbededAttachment(ref retGenericMsgItem, lstrMailBoxId);

                        if (objFolderId != null && objArrayList != null)
                        {
                            raiseAttachmentEventObj(retGenericMsgItem, p_objContactId.m_objFolderID.m_objMailboxId.m_strMailboxID, objFolderId.strFolderID, lstrContact, objArrayList, IPMClassType.IPM_CONTACT, objFilter);
                        }
                        retContactItem = retGenericMsgItem as ContactItem;
                        retContactItem.Contact_ID = p_objContactId;

                        if (objFolderId != null)
                            retContactItem.FoldePath = objFolderId.FolderPath;

                        SetFolderTypeInFolderID(ref retContactItem.Contact_ID.m_objFolderID, objFolderId.strContainerClass);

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
                lstrContact = null;
                objMessageOffset = null;
                objFolderId = null;
                objFilter = null;
            }
            return retContactItem;
        }

        /// <summary>
        /// Reads one mail item again. The row is decoded with GetMessageAsObject, the optional
        /// email filter is applied, and the caller's folder type is set from the container class.
        /// Embedded messages are unwrapped and attachment events raised, an EML file is written
        /// when required, and the ID, EML path, folder path and an MD5 value are stamped. Returns
        /// null when the item cannot be found or the filter rejects it.
        /// </summary>
        private Mail readMail(MailID p_objMailId, GetParams p_oGetParams)
        {
            Mail retMail = null;
            string lstrMailStoreFilePath = string.Empty;
            string lstrMail = string.Empty;
            string lstrFolderId = string.Empty;
            string lstrMailBoxId = string.Empty;
            EdbFolder objFolderId = null;
            AttachFilterOptions objFilter = null;
            GenericMessageItem retGenericMsgItem = null;
            EdbMessageOffset objMessageOffset = null;
            System.Collections.ArrayList objArrayList = null;
            try
            {
                if (p_objMailId != null)
                {
                    if (p_oGetParams != null)
                        objFilter = p_oGetParams.AttachFilter;

                    lstrMail = p_objMailId.m_strMailID;
                    lstrFolderId = p_objMailId.m_objFolderID.m_strFolderID;
                    lstrMailBoxId = p_objMailId.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    if (m_appVariables.isStopEventRaised)
                        return retMail;
                    if (!string.IsNullOrEmpty(lstrMail) && !string.IsNullOrEmpty(lstrFolderId) && !string.IsNullOrEmpty(lstrMailBoxId))
                    {
                        objFolderId = findFolder(lstrMailBoxId, lstrFolderId);
                        
                        if (objFolderId != null)
                        {
                            EdbMailbox objMailBox = m_appVariables.hshMailbox[lstrMailBoxId] as EdbMailbox;
                            
                            if (objMailBox != null)
                            {
                                if (objMailBox.m_dtabItems == null)
                                    objFolderId.getViewTable();
                                if (objMailBox.m_dtabItems != null && objMailBox.m_dtabItems.Rows.Count > 0)
                                {
                                    DataRow[] dr = objMailBox.m_dtabItems.Select("Id = '" + lstrMail.Replace("'", "''") + "'");
                                    if (dr != null && dr.Length > 0)
                                        objFolderId.GetMessageAsObject(dr[0], true, out retGenericMsgItem, out objMessageOffset, out objArrayList);
                                }
                            }
                        }
                        if (retGenericMsgItem == null)
                            return null;

                        SysReader2CommanMethods objScan = null;
                        try
                        {
                            if (p_oGetParams != null && p_oGetParams.ObjectFilter != null && p_oGetParams.ObjectFilter.bIsEmailFilter)
                            {
                                bool bApplyFilter = false;
                                objScan = new SysReader2CommanMethods();
                                objScan.applyFilter(ref bApplyFilter, p_oGetParams, retGenericMsgItem, MailItemType.Mail);
                                if (!bApplyFilter)
                                    return null;

                            }
                        }
                        catch (Exception ex1)
                        {
                            ObjectHolder.m_objLogFile.Error(ex1.Message + "[GetMail:ApplyFilter]");
                            ObjectHolder.m_objLogFile.Error(ex1.StackTrace.ToString());
                        }
                        finally
                        {
                            objScan = null;
                        }

                        // EML files are named destination\GUID_itemID.eml, so destination D:\out
                        // and item 77 give D:\out\{guid}_77.eml. The path is stored on the mail
                        // even when no file is written.
                        lstrMailStoreFilePath = m_strDestFolderPath + "\\" + m_ReaderGuid.ToString() + "_" + lstrMail + ".eml";
                        if (m_appVariables.isStopEventRaised)
                            return retMail;
                        // The type is set on the caller's MailID. Unlike SetFolderTypeInFolderID,
                        // this switch has no case for IPF.Contact.RecipientCache, so that class
                        // maps to Mail here.
                        switch (objFolderId.strContainerClass)
                        {
                            case "IPF.Appointment":
                                p_objMailId.m_objFolderID.m_FolderType = (int)FolderType.Calendar;
                                break;
                            case "IPF.Contact":
                                p_objMailId.m_objFolderID.m_FolderType = (int)FolderType.Contact;
                                break;
                            case "IPF.Journal":
                                p_objMailId.m_objFolderID.m_FolderType = (int)FolderType.Journal;
                                break;
                            case "IPF.StickyNote":
                                p_objMailId.m_objFolderID.m_FolderType = (int)FolderType.Note;
                                break;
                            case "IPF.Task":
                                p_objMailId.m_objFolderID.m_FolderType = (int)FolderType.Task;
                                break;
                            default:
                                p_objMailId.m_objFolderID.m_FolderType = (int)FolderType.Mail;
                                break;

                        }
                        checkEmbededAttachment(ref retGenericMsgItem, lstrMailBoxId);

                        // Mail attachments go through raiseAttachmentEvent, which takes the item
                        // by ref and puts no item type into the attachment ID.
                        if (objArrayList != null)
                            raiseAttachmentEvent(ref retGenericMsgItem, p_objMailId.m_objFolderID.m_objMailboxId.m_strMailboxID, objFolderId.strFolderID, lstrMail, objArrayList, objFilter);

                        try
                        {
                            // The EML file is produced when no GetParams were given, which is the
                            // GetMail(MailID) path, or when the enumeration mode is MBox_Eml.
                            // ExtractEml may replace the Mail; a null replacement keeps the
                            // original. Extraction errors are logged and the item is still
                            // returned.
                            bool bExecute = false;
                            if (p_oGetParams == null)
                                bExecute = true;
                            if (p_oGetParams != null && p_oGetParams.EnumMode.Equals(Mode.MBox_Eml))
                                bExecute = true;

                            if (bExecute)
                            {
                                Mail CopyMail = retGenericMsgItem as Mail;
                                MailManipulator msgMainpulator = new MailManipulator();
                                if (CopyMail != null)
                                {
                                    m_appVariables.m_objHelper.ExtractEml(p_oGetParams, ref CopyMail, lstrMailStoreFilePath, m_strDestFolderPath);
                                    if (CopyMail != null)
                                        retGenericMsgItem = CopyMail;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            ObjectHolder.m_objLogFile.Error(ex.Message);
                            ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                        }

                        retMail = retGenericMsgItem as Mail;
                        retMail.m_objMailID = p_objMailId;
                        retMail.m_strEMLFilePath = lstrMailStoreFilePath;
                        retMail.m_strFolderPath = objFolderId.FolderPath;
                        // The MD5 is computed after EML extraction, from the mail as finally
                        // returned.
                        MailManipulator obj = new MailManipulator();
                        if (retMail != null)
                            retMail.MD5 = obj.GetMD5Value(retMail);
                        obj = null;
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
                lstrMailStoreFilePath = null;
                lstrMail = null;
                objMessageOffset = null;
                objFolderId = null;
                objFilter = null;
            }
            return retMail;
        }

        /// <summary>
        /// Overload without GetParams: no object filter, no attachment filter, and readMail always
        /// writes an EML file for it.
        /// </summary>
        public Mail GetMail(MailID p_objMailId)
        {
            Mail retMail = null;
            retMail = readMail(p_objMailId, null);
            return retMail;
        }

        /// <summary>
        /// Reads each mail, raises eGetMail for it and counts the events raised. The stop flag is
        /// tested after each read, so the mail read when the flag was set is dropped. A null ID is
        /// skipped, and a failure for one ID is logged without ending the loop.
        /// </summary>
        public uint GetMailList(MailID[] p_objMailId)
        {
            uint uintMsgCnt = 0;
            try
            {
                if (p_objMailId != null && p_objMailId.Length > 0)
                {
                    foreach (MailID objId in p_objMailId)
                    {
                        try
                        {
                            if (objId != null)
                            {
                                Mail objMail = GetMail(objId);
                                if (m_appVariables.isStopEventRaised)
                                {
                                    break;
                                }
                                if (objMail != null)
                                {
                                    if (eGetMail != null)
                                    {
                                        eGetMail(objMail);
                                        uintMsgCnt++;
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
            return uintMsgCnt;
        }


        /// <summary>
        /// Scans one folder on demand. The folder's cached item table is cleared first, so
        /// getFolder always takes its readFolderMessages branch from here rather than
        /// ProcessMsgItems. A completion event with the folder ID and item count follows unless the
        /// run was stopped. It is raised even when the folder was not found, with a count of 0.
        /// </summary>
        private uint processFolderItems(FolderID p_objFolderIds, GetParams p_oGetparams)
        {
            EdbFolder objFolder = null;
            uint uintMsgCnt = 0;
            ClsFolderCompletion objFolderCompletion = new ClsFolderCompletion();
            try
            {

                if (p_objFolderIds != null)
                {
                    objFolder = findFolder(p_objFolderIds.m_objMailboxId.m_strMailboxID, p_objFolderIds.m_strFolderID);
                    if (objFolder != null)
                    {
                        objFolder.m_dtabItems = null;
                        ThreadParams threadParams = new ThreadParams(objFolder);
                        uintMsgCnt = getFolder(threadParams, p_oGetparams);

                    }
                }
                objFolderCompletion.m_objFolderID = p_objFolderIds;
                objFolderCompletion.m_uiFolderItemsCnt = uintMsgCnt;
                if (eFolderItemsCompletion != null && !m_appVariables.isStopEventRaised)
                    eFolderItemsCompletion(objFolderCompletion);



                // GC.SuppressFinalize is applied only to the first source stream object present:
                // the holder of the plain file stream, else the VMDK stream, else the E01 stream.
                if (m_appVariables.m_objStream.m_objFileStream != null)
                    System.GC.SuppressFinalize(m_appVariables.m_objStream);
                else if (m_appVariables.m_objVMDKStream != null)
                    System.GC.SuppressFinalize(m_appVariables.m_objVMDKStream);
                else if (m_appVariables.m_objE01Stream != null)
                    System.GC.SuppressFinalize(m_appVariables.m_objE01Stream);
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
            return uintMsgCnt;
        }

        /// <summary>
        /// Interface entry without GetParams. processFolderItems already logs its own errors and
        /// returns 0 on failure.
        /// </summary>
        public uint GetFolderItems(FolderID p_objFolderIds)
        {
            uint uintMsgCnt = 0;
            try
            {
                uintMsgCnt = processFolderItems(p_objFolderIds, null);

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
            return uintMsgCnt;
        }


        /// <summary>
        /// Looks up a folder by ID. For a public-folder scan the mailbox ID is ignored and the
        /// folder is taken from the first entry of the public-store table. Otherwise the mailbox is
        /// found by ID and its folder table searched. Missing entries give null; a missing mailbox
        /// raises an exception that is logged before null is returned.
        /// </summary>
        private EdbFolder findFolder(string p_mailboxID, string p_folderID)
        {
            EdbFolder objFolder = null;
            try
            {
                if (m_appVariables.isPublicFolderScan)
                {
                    foreach (DictionaryEntry de in m_appVariables.hshEDBPublicFolder)
                    {
                        EDBPublicFolder objEdbPublicFolder = (EDBPublicFolder)de.Value;
                        objFolder = (EdbFolder)objEdbPublicFolder.PublicFolders[p_folderID];
                        break;
                    }
                }
                else
                {
                    EdbMailbox objMailbox = (EdbMailbox)m_appVariables.hshMailbox[p_mailboxID];
                    objFolder = (EdbFolder)objMailbox.MailBoxFolders[p_folderID];
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            return objFolder;
        }

        /// <summary>
        /// Sorts a folder's cached rows into ID lists by the Type column, using the first column as
        /// item ID, and hands each list to its Get*List method. IPM.Appointment and IPM.Meeting
        /// become appointments, and IPM.Journal and IPM.Activity become journals. IPM.Note and
        /// every unlisted type become mail. The result is the sum of the events raised by those
        /// calls.
        /// </summary>
        private uint ProcessMsgItems(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, GetParams p_oGetParams)
        {
            uint uintMsgCnt = 0;
            AppointmentID objAppointmentID = null;
            MailID objMailID = null;
            ContactID objContactID = null;
            TaskID objTaskID = null;
            NoteID objNoteID = null;
            JournalID objJournalID = null;
            DistributionListID objDistID = null;
            List<MailID> objMailList = null;
            List<AppointmentID> objApptList = null;
            List<ContactID> objContactList = null;
            List<TaskID> objTaskList = null;
            List<NoteID> objNoteList = null;
            List<JournalID> objJournalList = null;
            List<DistributionListID> objDistributionIDList = null;
            object[] itemArrayValues = null;
            string lstrMsgClass = null;
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return uintMsgCnt;
                foreach (DataRow r in p_messagesFound.Rows)
                {
                    if (m_appVariables.isStopEventRaised)
                    {
                        break;
                    }
                    itemArrayValues = null;
                    itemArrayValues = r.ItemArray;
                    // The Type value is cast straight to string, so a DBNull in that column throws
                    // and ends the whole method through the outer catch.
                    lstrMsgClass = (string)r["Type"];
                    switch (lstrMsgClass)
                    {
                        case "IPM.Appointment":
                        case "IPM.Meeting":
                            if (objApptList == null)
                                objApptList = new List<AppointmentID>();
                            objAppointmentID = new AppointmentID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, itemArrayValues[0].ToString());
                            objApptList.Add(objAppointmentID);
                            break;
                        case "IPM.DistList":
                            if (objDistributionIDList == null)
                                objDistributionIDList = new List<DistributionListID>();
                            objDistID = new DistributionListID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, itemArrayValues[0].ToString());
                            objDistributionIDList.Add(objDistID);
                            break;
                        case "IPM.Contact":
                            if (objContactList == null)
                                objContactList = new List<ContactID>();
                            objContactID = new ContactID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, itemArrayValues[0].ToString());
                            objContactList.Add(objContactID);
                            break;
                        case "IPM.Task":
                            if (objTaskList == null)
                                objTaskList = new List<TaskID>();
                            objTaskID = new TaskID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, itemArrayValues[0].ToString());
                            objTaskList.Add(objTaskID);
                            break;
                        case "IPM.Journal":
                        case "IPM.Activity":
                            if (objJournalList == null)
                                objJournalList = new List<JournalID>();
                            objJournalID = new JournalID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, itemArrayValues[0].ToString());
                            objJournalList.Add(objJournalID);
                            break;
                        case "IPM.StickyNote":
                            if (objNoteList == null)
                                objNoteList = new List<NoteID>();
                            objNoteID = new NoteID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, itemArrayValues[0].ToString());
                            objNoteList.Add(objNoteID);
                            break;
                        case "IPM.Note":
                            if (objMailList == null)
                                objMailList = new List<MailID>();
                            objMailID = new MailID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, itemArrayValues[0].ToString());
                            objMailList.Add(objMailID);
                            break;
                        default:
                            if (objMailList == null)
                                objMailList = new List<MailID>();
                            objMailID = new MailID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, itemArrayValues[0].ToString());
                            objMailList.Add(objMailID);
                            break;
                    }
                }
                if (m_appVariables.isStopEventRaised)
                    return uintMsgCnt;
                // Without GetParams only mail is dispatched, through the overload that raises
                // eGetMail. Appointment, contact, task, note, journal and distribution-list rows
                // are collected but not read.
                if (p_oGetParams != null)
                {
                    // Mail is dispatched first and assigned, and each later kind adds to the
                    // total; 4 mails and 2 contacts raised give 6.
                    if (objMailList != null)
                        uintMsgCnt = GetMailList(p_oGetParams, objMailList.ToArray());
                    if (objApptList != null)
                        uintMsgCnt += GetCalendarList(p_oGetParams, objApptList.ToArray());
                    if (objContactList != null)
                        uintMsgCnt += GetContactList(p_oGetParams, objContactList.ToArray());
                    if (objDistributionIDList != null)
                        uintMsgCnt += GetDistributionItemsList(p_oGetParams, objDistributionIDList.ToArray());
                    if (objTaskList != null)
                        uintMsgCnt += GetTaskList(p_oGetParams, objTaskList.ToArray());


                    if (objJournalList != null)
                        uintMsgCnt += GetJournalList(p_oGetParams, objJournalList.ToArray());
                    if (objNoteList != null)
                        uintMsgCnt += GetNoteList(p_oGetParams, objNoteList.ToArray());
                }
                else
                {
                    if (objMailList != null)
                        uintMsgCnt = GetMailList(objMailList.ToArray());
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);

            }
            finally
            {
                objMailList = null;
                itemArrayValues = null;
            }
            return uintMsgCnt;
        }
        /// <summary>
        /// Builds a TaskID for each row, with the first column as item ID, and reads them all
        /// through GetTaskList. The array is sized to the row count before the loop. If the stop
        /// flag is set part way through, the method returns before dispatch, so a partly filled
        /// array is never read.
        /// </summary>
        private uint processMsgTask(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, GetParams p_oGetParams)
        {
            uint uintMsgCnt = 0;
            TaskID[] objTaskID = null;
            object[] itemArrayValues = null;
            int intArrIndex = 0;

            try
            {
                if (m_appVariables.isStopEventRaised)
                    return uintMsgCnt;


                objTaskID = new TaskID[p_messagesFound.Rows.Count];

                foreach (DataRow r in p_messagesFound.Rows)
                {

                    if (m_appVariables.isStopEventRaised)
                    {
                        break;
                    }

                    itemArrayValues = null;
                    itemArrayValues = r.ItemArray;

                    objTaskID[intArrIndex++] = new TaskID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, itemArrayValues[0].ToString());

                }

                if (m_appVariables.isStopEventRaised)
                    return uintMsgCnt;

                uintMsgCnt = GetTaskList(p_oGetParams, objTaskID);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message + " [ProcessMsgMail :] ");
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
                objTaskID = null;
                itemArrayValues = null;

            }
            return uintMsgCnt;

        }
        /// <summary>
        /// Journal counterpart of processMsgTask. It builds one JournalID per row from the first
        /// column and reads them through GetJournalList, with the same stop checks before, during
        /// and after the array is built.
        /// </summary>
        private uint processMsgJournal(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, GetParams p_oGetParams)
        {
            uint uintMsgCnt = 0;
            JournalID[] objJournalID = null;
            object[] itemArrayValues = null;
            int intArrIndex = 0;

            try
            {
                if (m_appVariables.isStopEventRaised)
                    return uintMsgCnt;


                objJournalID = new JournalID[p_messagesFound.Rows.Count];

                foreach (DataRow r in p_messagesFound.Rows)
                {

                    if (m_appVariables.isStopEventRaised)
                    {
                        break;
                    }

                    itemArrayValues = null;
                    itemArrayValues = r.ItemArray;

                    objJournalID[intArrIndex++] = new JournalID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, itemArrayValues[0].ToString());

                }

                if (m_appVariables.isStopEventRaised)
                    return uintMsgCnt;

                uintMsgCnt = GetJournalList(p_oGetParams, objJournalID);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message + " [ProcessMsgMail :] ");
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
                objJournalID = null;
                itemArrayValues = null;

            }
            return uintMsgCnt;

        }
        /// <summary>
        /// Sticky-note counterpart of processMsgTask, producing NoteIDs for GetNoteList. Its log
        /// messages carry the same ProcessMsgMail tag as the other processMsg methods.
        /// </summary>
        private uint processMsgStickyNote(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, GetParams p_oGetParams)
        {
            uint uintMsgCnt = 0;
            NoteID[] objNoteID = null;
            object[] itemArrayValues = null;
            int intArrIndex = 0;

            try
            {
                if (m_appVariables.isStopEventRaised)
                    return uintMsgCnt;


                objNoteID = new NoteID[p_messagesFound.Rows.Count];

                foreach (DataRow r in p_messagesFound.Rows)
                {

                    if (m_appVariables.isStopEventRaised)
                    {
                        break;
                    }

                    itemArrayValues = null;
                    itemArrayValues = r.ItemArray;

                    objNoteID[intArrIndex++] = new NoteID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, itemArrayValues[0].ToString());

                }

                if (m_appVariables.isStopEventRaised)
                    return uintMsgCnt;

                uintMsgCnt = GetNoteList(p_oGetParams, objNoteID);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message + " [ProcessMsgMail :] ");
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
                objNoteID = null;
                itemArrayValues = null;

            }
            return uintMsgCnt;

        }
        /// <summary>
        /// Appointment counterpart of processMsgTask, producing AppointmentIDs for GetCalendarList.
        /// Rows are not checked for type here, so every row is treated as an appointment.
        /// </summary>
        private uint processMsgCalendar(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, GetParams p_oGetParams)
        {
            uint uintMsgCnt = 0;
            AppointmentID[] objCalendarID = null;
            object[] itemArrayValues = null;
            int intArrIndex = 0;

            try
            {
                if (m_appVariables.isStopEventRaised)
                    return uintMsgCnt;


                objCalendarID = new AppointmentID[p_messagesFound.Rows.Count];

                foreach (DataRow r in p_messagesFound.Rows)
                {

                    if (m_appVariables.isStopEventRaised)
                    {
                        break;
                    }

                    itemArrayValues = null;
                    itemArrayValues = r.ItemArray;

                    objCalendarID[intArrIndex++] = new AppointmentID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, itemArrayValues[0].ToString());

                }

                if (m_appVariables.isStopEventRaised)
                    return uintMsgCnt;

                uintMsgCnt = GetCalendarList(p_oGetParams, objCalendarID);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message + " [ProcessMsgMail :] ");
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
                objCalendarID = null;
                itemArrayValues = null;

            }
            return uintMsgCnt;

        }




        /// <summary>
        /// Contact counterpart of processMsgTask, producing ContactIDs for GetContactList. As with
        /// the others, every row becomes an ID regardless of its type column.
        /// </summary>
        private uint processMsgContact(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, GetParams p_oGetParams)
        {
            uint uintMsgCnt = 0;
            ContactID[] objContactID = null;
            object[] itemArrayValues = null;
            int intArrIndex = 0;

            try
            {
                if (m_appVariables.isStopEventRaised)
                    return uintMsgCnt;


                objContactID = new ContactID[p_messagesFound.Rows.Count];

                foreach (DataRow r in p_messagesFound.Rows)
                {

                    if (m_appVariables.isStopEventRaised)
                    {
                        break;
                    }

                    itemArrayValues = null;
                    itemArrayValues = r.ItemArray;

                    objContactID[intArrIndex++] = new ContactID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, itemArrayValues[0].ToString());

                }

                if (m_appVariables.isStopEventRaised)
                    return uintMsgCnt;

                uintMsgCnt = GetContactList(p_oGetParams, objContactID);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message + " [ProcessMsgMail :] ");
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
                objContactID = null;
                itemArrayValues = null;

            }
            return uintMsgCnt;

        }

        /// <summary>
        /// Mail counterpart of processMsgTask. Unlike the others it accepts null GetParams and
        /// picks the GetMailList overload to match. With GetParams the filtering overload is used;
        /// without them the plain one is used, which reaches readMail with no GetParams and so
        /// writes EML files.
        /// </summary>
        private uint processMsgMail(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, GetParams p_oGetParams)
        {
            uint uintMsgCnt = 0;
            MailID[] mailIDArray = null;
            object[] itemArrayValues = null;
            int intArrIndex = 0;

            try
            {
                if (m_appVariables.isStopEventRaised)
                    return uintMsgCnt;


                mailIDArray = new MailID[p_messagesFound.Rows.Count];


                foreach (DataRow r in p_messagesFound.Rows)
                {

                    if (m_appVariables.isStopEventRaised)
                    {
                        break;
                    }

                    itemArrayValues = null;
                    itemArrayValues = r.ItemArray;

                    mailIDArray[intArrIndex++] = new MailID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, itemArrayValues[0].ToString());

                }

                if (m_appVariables.isStopEventRaised)
                    return uintMsgCnt;
                if (p_oGetParams != null)
                    uintMsgCnt = GetMailList(p_oGetParams, mailIDArray);
                else
                    uintMsgCnt = GetMailList(mailIDArray);

            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message + " [ProcessMsgMail :] ");
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
                mailIDArray = null;
                itemArrayValues = null;

            }
            return uintMsgCnt;

        }
        /// <summary>
        /// Reads one folder's items. First it refreshes the attachment filter. When the GetParams
        /// have an object filter, it also replaces m_appVariables.m_oScanObject with the item kinds
        /// chosen there; otherwise the scan object from the last Scan stays in force. Cached rows
        /// with a container class go to ProcessMsgItems, and cached rows without one go to
        /// processMsgMail only if mail is selected. With no cached rows, the folder is read from
        /// the database through readFolderMessages.
        /// </summary>
        private uint getFolder(object p_threadData, GetParams p_oGetParams)
        {

            ThreadParams objThreadParameter = (ThreadParams)p_threadData;
            EdbFolder objEdbFolderId = objThreadParameter.edbFolder;
            uint uintMsgCnt = 0;
            try
            {
                if (objEdbFolderId != null)
                {
                    SysReader2CommanMethods objScan = new SysReader2CommanMethods();

                    scanObject objScanObject = new scanObject();
                    m_AttachFilter = null;
                    if (p_oGetParams != null)
                        m_AttachFilter = p_oGetParams.AttachFilter;
                    if (p_oGetParams != null && p_oGetParams.ObjectFilter != null)
                    {
                        objScan.GetScanObject(p_oGetParams.ObjectFilter.ObjChkItemType, ref objScanObject);
                        m_appVariables.m_oScanObject = objScanObject;
                    }
                    objScan = null;

                    if (m_appVariables.isStopEventRaised)
                        return uintMsgCnt;


                    if (objEdbFolderId.m_dtabItems != null && objEdbFolderId.m_dtabItems.Rows.Count > 0)
                    {
                        if (!string.IsNullOrEmpty(objEdbFolderId.strContainerClass))
                        {
                            uintMsgCnt = ProcessMsgItems(objEdbFolderId.m_dtabItems, objEdbFolderId.strMailboxId, objEdbFolderId.strFolderID, p_oGetParams);
                        }
                        else
                        {
                            if (m_appVariables.m_oScanObject != null && m_appVariables.m_oScanObject.m_bMail)
                            {
                                uintMsgCnt = processMsgMail(objEdbFolderId.m_dtabItems, objEdbFolderId.strMailboxId, objEdbFolderId.strFolderID, p_oGetParams);
                            }
                        }

                    }
                    else
                    {
                        // MBox_Eml mode turns EML generation on for the rest of the run; nothing
                        // in this method turns it off again.
                        if (p_oGetParams != null && p_oGetParams.EnumMode.Equals(Mode.MBox_Eml))
                            m_appVariables.m_generateEmlFile = true;
                        ThreadParams objOutputParam = new ThreadParams(objEdbFolderId);
                        if (p_oGetParams != null)
                            objOutputParam.objGetParams = p_oGetParams;
                        uintMsgCnt = readFolderMessages(objOutputParam);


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
            return uintMsgCnt;
        }

        /// <summary>
        /// Resolves the offset's table name through m_hshTabNameMap to a table index and reads the
        /// message from that table. An unknown name makes the lookup or the int cast throw, so an
        /// error is logged and false returned.
        /// </summary>
        private bool getMessageFromOffset(EdbMessageOffset p_edbMsgOffset, string p_messageId)
        {
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return false;

                int intHashIdx = (int)m_appVariables.m_hshTabNameMap[p_edbMsgOffset.m_TableName];
                EdbTable objTable = (EdbTable)m_appVariables.m_hshEDBTable[intHashIdx];
                MsgParam objMsgParam = new MsgParam();
                // A fresh MsgParam is attached to the table before each read.
                objTable.m_objParam = objMsgParam;
                if (objTable != null)
                    return objTable.getMessageFromOffset(p_edbMsgOffset);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            return false;
        }

        /// <summary>
        /// Names this reader's format; Serialize writes the same string as its first record.
        /// </summary>
        public string GetReaderSubType()
        {
            return "2013";
        }

        public Guid GetReaderGuid()
        {
            return m_ReaderGuid;
        }

        /// <summary>
        /// Runs a full scan. An advance scan hands the work to the helper's ProcessAdvanceScan and
        /// then walks the folder tree with the advance flag set. A normal scan reads the catalog
        /// table, decides between a private mailbox store and a public-folder store, and reads the
        /// mailbox and folder tables. It then optionally loads a CSV sender mapping and walks the
        /// tree raising events. Returns false when there is no destination path, when the advance
        /// scan fails, or when an exception escapes.
        /// </summary>
        public bool Scan(ScanParams p_objScanParams)
        {
            // This assignment sits before the try block, so a null ScanParams throws straight to
            // the caller instead of being logged.
            m_appVariables.m_SkipSystemFolder = p_objScanParams.m_bSkipSystemFolders;
            bool blnRetVal = false;
            SysReader2CommanMethods objSys2CommonMethods = null;
            scanObject objScan = null;
            try
            {
                ObjectHolder.m_objLogFile.Info("Scan->Start");
                if (string.IsNullOrEmpty(m_strDestFolderPath))
                    return false;
                m_appVariables.m_strEdbPath = m_strEdbPath;
                m_appVariables.m_totalNumThreads = p_objScanParams.m_iNumOfThreadsInPool;
                objSys2CommonMethods = new SysReader2CommanMethods();
                objScan = new scanObject();
                m_AttachFilter = null;
                if (p_objScanParams.m_objGetParams != null)
                    m_AttachFilter = p_objScanParams.m_objGetParams.AttachFilter;
                // Converts the caller's item-type list into the scan object. Its flags, such as
                // m_bMail and m_bCalendar, decide which item kinds readFolderMessages processes
                // and which raise* methods fire.
                objSys2CommonMethods.GetScanObject(p_objScanParams.m_ObjScanObjectList, ref objScan);
                m_appVariables.m_oScanObject = objScan;
                objSys2CommonMethods = null;
                if (p_objScanParams.m_objMode == Mode.MBox_Eml)
                    m_appVariables.m_generateEmlFile = true;


                if (!string.IsNullOrEmpty(m_appVariables.m_strEdbPath))
                {
                    FileInfo objFileInfo = new FileInfo(m_appVariables.m_strEdbPath);
                    // Integer division truncates to whole gigabytes: a file of 5,905,580,032 bytes
                    // gives 5, and anything under one gigabyte gives 0.
                    long GBSize = objFileInfo.Length / (1024 * 1024 * 1024);
                    ObjectHolder.m_objLogFile.Error("Exchange version : 2013");
                    ObjectHolder.m_objLogFile.Error("File Size : " + GBSize.ToString());
                    if (GBSize >= 0)
                        m_appVariables.m_bIsLargeFile = true;
                }
                if (p_objScanParams.m_objScanType == ScanType.ADVANCE)
                {
                    // Both flags are set. m_bIsAdvanceScan persists and is what DeSerialize tests.
                    // m_bIsAdvanceScanInProgress is cleared again after the walk, and while set it
                    // makes readFolderMessages report row counts.
                    m_appVariables.m_bIsAdvanceScanInProgress = true;
                    m_appVariables.m_bIsAdvanceScan = true;
                    // The helper reports its own progress through this handler, which forwards the
                    // percentage to eGetPercentage.
                    m_appVariables.m_objHelper.updateScanStatus += EdbEngine_UpdateScanStatus;

                    if (m_appVariables.m_objHelper.ProcessAdvanceScan())
                    {
                        ObjectHolder.m_objLogFile.Info("Before folder operation in advance scan");
                        blnRetVal = true;
                        readMailboxFolders(m_appVariables.isPublicFolderScan, true, false, null);
                        if (eGetPercentage != null)
                            eGetPercentage(100);
                        GC.Collect();

                    }
                    else
                    {
                        blnRetVal = false;
                    }
                    m_appVariables.m_bIsAdvanceScanInProgress = false;
                }
                else
                {
                    // The catalog table MSysObjects is read from a fixed root page. Later steps
                    // look tables up by name in m_hshTabNameMap and by index in m_hshEDBTable, so
                    // this read has to come first.
                    EdbTable objMSysObject = new EdbTable(m_appVariables);
                    objMSysObject.m_strTableName = "MSysObjects";
                    objMSysObject.m_i32RootPgNo = 24;
                    objMSysObject.ReadTable(true);

                    if (eGetPercentage != null)
                        eGetPercentage(40);
                    // The store kind depends on whether the catalog lists a table named Mailbox.
                    // Without it the database is treated as a public-folder store, and one
                    // EDBPublicFolder is created under key 0.
                    if (!m_appVariables.m_hshTabNameMap.ContainsKey("Mailbox"))
                        m_appVariables.isPublicFolderScan = true;
                    else
                        m_appVariables.isPublicFolderScan = false;

                    if (m_appVariables.isPublicFolderScan)
                    {
                        EDBPublicFolder objEdbPublicFolder = new EDBPublicFolder(m_appVariables);

                        m_appVariables.hshEDBPublicFolder[0] = objEdbPublicFolder;
                    }

                    if (!m_appVariables.isPublicFolderScan)
                    {
                        if (m_appVariables.m_hshTabNameMap.ContainsKey("Mailbox"))
                        {
                            // The Mailbox table is read here, and hshMailbox is tested and its
                            // count logged right after.
                            int intHashIdx = (int)m_appVariables.m_hshTabNameMap["Mailbox"];
                            if (m_appVariables.m_hshEDBTable.ContainsKey(intHashIdx))
                            {
                                EdbTable objMailBoxTab = (EdbTable)m_appVariables.m_hshEDBTable[intHashIdx];
                                objMailBoxTab.ReadTable(true);
                            }
                        }
                        else
                        {
                            throw (new EdbException(0xE0000033, "Could find Mailbox repository"));
                        }
                        if (m_appVariables.hshMailbox.Count == 0)
                        {
                            ObjectHolder.m_objLogFile.Error("No Mailboxes found");
                        }
                        else
                        {
                            ObjectHolder.m_objLogFile.Error("Mailboxes " + m_appVariables.hshMailbox.Count.ToString());   
                        }

                    }
                    if (eGetPercentage != null)
                        eGetPercentage(60);
                    string fromFieldMapping = "";
                    System.IO.StreamReader sr = null;
                    try
                    {
                        // ReadFromCSV is optional: Convert.ToBoolean of a missing, and so null,
                        // setting returns false. A value that is not a Boolean string throws and
                        // is logged by the catch below.
                        bool readFromCsv = Convert.ToBoolean(System.Configuration.ConfigurationManager.AppSettings.Get("ReadFromCSV"));
                        if (readFromCsv == true)
                        {
                            // The CSV is looked for next to the EDB with the same base name. Four
                            // characters are cut from the last dot and .CSV appended, so
                            // D:\data\Priv1.edb becomes D:\data\Priv1.CSV.
                            fromFieldMapping = m_appVariables.m_strEdbPath;
                            fromFieldMapping = fromFieldMapping.Remove(fromFieldMapping.LastIndexOf("."), 4);
                            fromFieldMapping += ".CSV";
                            if (File.Exists(fromFieldMapping))
                            {
                                sr = new System.IO.StreamReader(fromFieldMapping);
                                while (!sr.EndOfStream)
                                {
                                    // Each line needs at least three comma-separated fields. Field
                                    // 0 and field 1, upper-cased, each map to field 2, and field 1
                                    // also maps back to field 0. A line with fewer fields throws
                                    // IndexOutOfRangeException, which stops the reading of the
                                    // rest of the file.
                                    String strChecker = sr.ReadLine();
                                    String[] arrSplitedString = strChecker.Split(',');
                                    m_appVariables.fromFieldMapping_1.Add(arrSplitedString[0].ToUpper(), arrSplitedString[2]);
                                    m_appVariables.fromFieldMapping_2.Add(arrSplitedString[1].ToUpper(), arrSplitedString[2]);
                                    m_appVariables.fromFieldMapping_3.Add(arrSplitedString[1].ToUpper(), arrSplitedString[0]);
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
                        if (fromFieldMapping != null)
                            fromFieldMapping = null;
                        if (sr != null)
                        {
                            sr.Close();
                            sr.Dispose();
                        }
                    }
                    // For each mailbox, its folder table Folder_ plus the mailbox ID is read if
                    // the catalog lists it; mailboxes without such a table are skipped.
                    if (m_appVariables.hshMailbox.Count > 0)
                    {
                        foreach (string lstrKey in m_appVariables.hshMailbox.Keys)
                        {
                            EdbMailbox objMBTab = (EdbMailbox)m_appVariables.hshMailbox[lstrKey];
                            string lstrFolderKey = "Folder_" + objMBTab.strMailBoxId;
                            if (m_appVariables.m_hshTabNameMap.ContainsKey(lstrFolderKey))
                            {
                                int intHashIdx = (int)m_appVariables.m_hshTabNameMap[lstrFolderKey];
                                if (m_appVariables.m_hshEDBTable.ContainsKey(intHashIdx))
                                {
                                    EdbTable objFolderTab = (EdbTable)m_appVariables.m_hshEDBTable[intHashIdx];
                                    objFolderTab.ReadTable(true);
                                }
                            }
                        }
                    }
                    else if (m_appVariables.isPublicFolderScan)
                    {
                        // A public-folder store keeps its tree in one Folders table. If that table
                        // is absent, an EdbException is thrown and caught below, and the scan
                        // returns false.
                        if (m_appVariables.m_hshTabNameMap.ContainsKey("Folders"))
                        {
                            int intHashIdx = (int)m_appVariables.m_hshTabNameMap["Folders"];
                            if (m_appVariables.m_hshEDBTable.ContainsKey(intHashIdx))
                            {
                                EdbTable objPublicFolderTab = (EdbTable)m_appVariables.m_hshEDBTable[intHashIdx];
                                objPublicFolderTab.ReadTable(true);
                            }
                        }
                        else
                        {
                            throw (new EdbException(0xE0000065, "Could find Folder repository"));
                        }
                    }
                    // With the tables loaded, the tree walk raises the mailbox and folder events.
                    // The deserialise flag is false, so every selected mailbox is walked and
                    // announced.
                    readMailboxFolders(m_appVariables.isPublicFolderScan, false, false, null);
                    if (eGetPercentage != null)
                        eGetPercentage(100);
                    blnRetVal = true;
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                blnRetVal = false;
            }
            finally
            {
            }
            return blnRetVal;
        }

        /// <summary>
        /// Walks the folder tree and raises mailbox and folder events. With p_isAdvanceScan the
        /// folder total is counted first for progress reporting. With p_isDeserializeCall no
        /// mailbox event is raised, and for a private store only p_mailboxKey is walked. Otherwise
        /// every mailbox is walked, or only those named in the MailboxName setting.
        /// </summary>
        public void readMailboxFolders(bool p_isPublicStore, bool p_isAdvanceScan, bool p_isDeserializeCall, string p_mailboxKey)
        {

            EDBPublicFolder objEDBPublicFolders = null;
            Mailbox objMailbox = null;
            EdbFolder objIPMFolder = null;
            EdbFolder objNonIPMFolder = null;
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return;
                if (p_isAdvanceScan)
                    getTotalFolderCount(p_isPublicStore);
                if (p_isPublicStore)
                {
                    try
                    {
                        ObjectHolder.m_objLogFile.Error("Reading Public Folders 2013");
                        objEDBPublicFolders = (EDBPublicFolder)m_appVariables.hshEDBPublicFolder[0];
                        if (objEDBPublicFolders != null)
                        {
                            if (m_appVariables.isStopEventRaised)
                                return;
                            if (!p_isDeserializeCall)
                            {
                                if (eGetMailbox != null)
                                {
                                    objMailbox = new Mailbox(new MailboxID(m_ReaderGuid.ToString(), objEDBPublicFolders.strPublicFolderId), objEDBPublicFolders.Name);
                                    objMailbox.m_isPublicStore = true;
                                    eGetMailbox(objMailbox);
                                }
                            }
                            // The public store's two top-level folders are looked up under these
                            // fixed keys, which the log lines label IPM and NON_IPM. A missing one
                            // is logged and skipped.
                            if (!objEDBPublicFolders.PublicFolders.Contains("0100000000000006"))
                            {
                                ObjectHolder.m_objLogFile.Info("IPM Folder not found.");
                            }
                            if (!objEDBPublicFolders.PublicFolders.Contains("0100000000000009"))
                            {
                                ObjectHolder.m_objLogFile.Info("NON_IPM Folder not found.");
                            }

                            if (objEDBPublicFolders.PublicFolders.Contains("0100000000000006"))
                            {
                                objIPMFolder = (EdbFolder)objEDBPublicFolders.PublicFolders["0100000000000006"];
                                // Top-level paths start with two backslashes and the store name:
                                // store Store with folder Top gives \\Store\Top. Each child then
                                // appends a backslash and its own name.
                                objIPMFolder.FolderPath = "\\\\" + objEDBPublicFolders.Name + "\\" + objIPMFolder.strFolderName;
                                raiseFolderEvent(objIPMFolder, objEDBPublicFolders.strPublicFolderId, objEDBPublicFolders.Name, objEDBPublicFolders.strPublicFolderId);
                                addSubNodesForPublicFolders(objIPMFolder.FolderPath, ref objIPMFolder.alistSubFolderIds, objIPMFolder.strFolderID, ref objEDBPublicFolders, p_isAdvanceScan);
                            }
                            if (objEDBPublicFolders.PublicFolders.Contains("0100000000000009"))
                            {
                                objNonIPMFolder = (EdbFolder)objEDBPublicFolders.PublicFolders["0100000000000009"];
                                ObjectHolder.m_objLogFile.Error("Completed Reading Folders 1");
                                objNonIPMFolder.FolderPath = "\\\\" + objEDBPublicFolders.Name + "\\" + objNonIPMFolder.strFolderName;
                                raiseFolderEvent(objNonIPMFolder, objEDBPublicFolders.strPublicFolderId, objEDBPublicFolders.Name, objEDBPublicFolders.strPublicFolderId);
                                addSubNodesForPublicFolders(objNonIPMFolder.FolderPath, ref objNonIPMFolder.alistSubFolderIds, objNonIPMFolder.strFolderID, ref objEDBPublicFolders, p_isAdvanceScan);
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
                else
                {
                    string[] lstrSMailboxName = null;
                    // MailboxName is an optional comma-separated list that limits which mailboxes
                    // are walked, compared case-insensitively with the stored names. Entries are
                    // not trimmed, so A, B looks for a name with a leading space before B, and a
                    // name listed twice walks that mailbox twice.
                    string lstrMailboxName = System.Configuration.ConfigurationManager.AppSettings.Get("MailboxName");
                    if (!string.IsNullOrEmpty(lstrMailboxName))
                        lstrSMailboxName = lstrMailboxName.Split(',');

                    if (!p_isDeserializeCall)
                    {
                        if (lstrSMailboxName != null)
                        {
                            foreach (string lstrMbName in lstrSMailboxName)
                            {
                                foreach (string key in m_appVariables.hshMailbox.Keys)
                                {
                                    EdbMailbox objMailbox2 = (EdbMailbox)m_appVariables.hshMailbox[key];
                                    if (objMailbox2.strMailBoxName.Equals(lstrMbName, StringComparison.OrdinalIgnoreCase))
                                        readPrivateStoreMailbox(key, p_isAdvanceScan, p_isDeserializeCall);
                                }
                            }
                        }
                        else
                        {
                            foreach (string key in m_appVariables.hshMailbox.Keys)
                            {
                                readPrivateStoreMailbox(key, p_isAdvanceScan, p_isDeserializeCall);
                            }
                        }
                    }
                    else
                    {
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
                objEDBPublicFolders = null;
                objMailbox = null;
                objIPMFolder = null;
                objNonIPMFolder = null;
            }
        }

        /// <summary>
        /// Walks one private mailbox: raises its mailbox event, raises each top-level folder and
        /// recurses through addSubNodes. A mailbox whose name contains /o is neither announced nor
        /// walked. For a large file, the mailbox's cached item table is emptied and dropped
        /// afterwards.
        /// </summary>
        private void readPrivateStoreMailbox(string key, bool p_isAdvanceScan, bool p_isDeserializeCall)
        {
            try
            {
                string primaryMbName;
                EdbMailbox objMailbox = (EdbMailbox)m_appVariables.hshMailbox[key];
                if (m_appVariables.isStopEventRaised)
                    return;
                if (!p_isDeserializeCall)
                {
                    if (eGetMailbox != null)
                    {
                        // Any name containing /o, which also covers /ou, is skipped. The event
                        // uses the raw stored name.
                        if (!objMailbox.strMailBoxName.Contains("/o") && !objMailbox.strMailBoxName.Contains("/ou"))
                        {
                            Mailbox objMailbox2 = new Mailbox(new MailboxID(m_ReaderGuid.ToString(), objMailbox.strMailBoxId), objMailbox.strMailBoxName);
                            eGetMailbox(objMailbox2);
                        }
                    }
                }
                // A name containing a NUL character loses its last character and is then trimmed,
                // so Box1 followed by a NUL becomes Box1. Folder paths use this cleaned name,
                // while folder events keep the raw name.
                if (objMailbox.strMailBoxName.Contains("\0"))
                {
                    primaryMbName = objMailbox.strMailBoxName.Remove(objMailbox.strMailBoxName.Length - 1);
                }
                else
                    primaryMbName = objMailbox.strMailBoxName;
                primaryMbName = primaryMbName.Trim();
                if (!primaryMbName.Contains("/o") && !primaryMbName.Contains("/ou"))
                {
                    // The mailbox's alistSubFolderIds lists its top-level folders; IDs not found
                    // in MailBoxFolders are skipped.
                    if (objMailbox.alistSubFolderIds.Count > 0)
                    {

                        for (int i = 0; i < objMailbox.alistSubFolderIds.Count; i++)
                        {
                            EdbFolder objFolder = (EdbFolder)objMailbox.MailBoxFolders[objMailbox.alistSubFolderIds[i].ToString()];
                            if (objFolder != null)
                            {
                                objFolder.FolderPath = "\\\\" + primaryMbName + "\\" + objFolder.strFolderName;
                                raiseFolderEvent(objFolder, objMailbox.strMailBoxId, objMailbox.strMailBoxName, objMailbox.strMailBoxId);
                                addSubNodes(objFolder.FolderPath, ref objFolder.alistSubFolderIds, primaryMbName, objFolder.strFolderID, ref objMailbox, p_isAdvanceScan);
                            }
                        }

                    }
                }

                if (m_appVariables.m_bIsLargeFile)
                {
                    if (objMailbox.m_dtabItems != null)
                    {
                        objMailbox.m_dtabItems.Rows.Clear();
                        objMailbox.m_dtabItems = null;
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
        /// Counts folders into m_totalFoldersInEDB before an advance-scan walk. For a public store,
        /// the two top-level folders count only when both exist, and then all their descendants are
        /// added. For a private store, every top-level folder and its descendants are counted. All
        /// exceptions are swallowed, so a failure leaves a partial count, and the total is only
        /// ever raised here, never reset.
        /// </summary>
        public void getTotalFolderCount(bool p_isPublicStore)
        {
            try
            {
                if (p_isPublicStore)
                {
                    try
                    {
                        EDBPublicFolder objEDBPublicFolders = (EDBPublicFolder)m_appVariables.hshEDBPublicFolder[0];
                        if (objEDBPublicFolders != null)
                        {
                            if (!objEDBPublicFolders.PublicFolders.Contains("0100000000000006"))
                            {
                                return;
                            }
                            if (!objEDBPublicFolders.PublicFolders.Contains("0100000000000009"))
                            {
                                return;
                            }
                            EdbFolder objIPMFolder = (EdbFolder)objEDBPublicFolders.PublicFolders["0100000000000006"];
                            EdbFolder objNonIPMFolder = (EdbFolder)objEDBPublicFolders.PublicFolders["0100000000000009"];
                            m_totalFoldersInEDB++;
                            m_totalFoldersInEDB++;
                            addSubNodesForPublicFolders(ref objIPMFolder.alistSubFolderIds, ref objEDBPublicFolders);
                            addSubNodesForPublicFolders(ref objNonIPMFolder.alistSubFolderIds, ref objEDBPublicFolders);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                else
                {
                    foreach (string key in m_appVariables.hshMailbox.Keys)
                    {
                        if (m_appVariables.isStopEventRaised)
                        {
                            break;
                        }
                        EdbMailbox objMailbox = (EdbMailbox)m_appVariables.hshMailbox[key];
                        try
                        {
                            if (objMailbox.alistSubFolderIds.Count > 0)
                            {
                                for (int i = 0; i < objMailbox.alistSubFolderIds.Count; i++)
                                {
                                    EdbFolder objFolder = (EdbFolder)objMailbox.MailBoxFolders[objMailbox.alistSubFolderIds[i].ToString()];
                                    if (objFolder != null)
                                    {
                                        m_totalFoldersInEDB++;
                                        addSubNodes(ref objFolder.alistSubFolderIds, ref objMailbox);
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Counting-only recursion over a public folder's children. Each child found in the store
        /// adds one to the total, and its own children are visited next. The try sits inside the
        /// loop, so a failing child is skipped and its siblings are still counted.
        /// </summary>
        public void addSubNodesForPublicFolders(ref System.Collections.ArrayList p_alistSubNodeIds, ref EDBPublicFolder p_objMailbox)
        {
            int intCnt = 0;

            while (intCnt < p_alistSubNodeIds.Count)
            {
                try
                {
                    if (m_appVariables.isStopEventRaised)
                        return;
                    if (p_objMailbox.PublicFolders.Contains(p_alistSubNodeIds[intCnt].ToString()))
                    {
                        EdbFolder objFolder = (EdbFolder)p_objMailbox.PublicFolders[p_alistSubNodeIds[intCnt]];
                        if (objFolder != null)
                        {
                            m_totalFoldersInEDB++;
                            if (objFolder.alistSubFolderIds.Count > 0)
                                addSubNodesForPublicFolders(ref objFolder.alistSubFolderIds, ref p_objMailbox);
                        }
                    }
                }
                catch (Exception)
                {
                }
                intCnt++;
            }
        }
        /// <summary>
        /// Counting-only recursion over a private folder's children. Here the try surrounds the
        /// loop, so an exception ends the counting of the remaining siblings at that level; the
        /// stop flag also ends the loop.
        /// </summary>
        public void addSubNodes(ref System.Collections.ArrayList p_alistSubNodeIds, ref EdbMailbox p_objMailbox)
        {
            try
            {
                for (int intCnt = 0; intCnt < p_alistSubNodeIds.Count; intCnt++)
                {
                    if (m_appVariables.isStopEventRaised)
                    {
                        break;
                    }
                    if (p_objMailbox.MailBoxFolders.Contains(p_alistSubNodeIds[intCnt].ToString()))
                    {
                        EdbFolder objFolder = (EdbFolder)p_objMailbox.MailBoxFolders[p_alistSubNodeIds[intCnt]];
                        if (objFolder != null)
                        {
                            m_totalFoldersInEDB++;
                            if (objFolder.alistSubFolderIds.Count > 0)
                                addSubNodes(ref objFolder.alistSubFolderIds, ref p_objMailbox);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Raising recursion over a public folder's children, depth first. Each child's path is its
        /// parent's path plus a backslash and its name, and its folder event carries the parent's
        /// folder ID. Its own children are raised before the next sibling. The store is passed by
        /// ref and shared down the recursion, and a failing child is logged and skipped.
        /// </summary>
        public void addSubNodesForPublicFolders(string p_currentFolderPath, ref System.Collections.ArrayList p_alistSubNodeIds, string p_parentFolderId, ref EDBPublicFolder p_objMailbox, bool p_isAdvanceScan)
        {
            ObjectHolder.m_objLogFile.Debug("Folder Count" + p_alistSubNodeIds.Count.ToString());
            ObjectHolder.m_objLogFile.Debug("Folder Path" + p_currentFolderPath);
            ObjectHolder.m_objLogFile.Debug("Mailbox" + p_objMailbox.PublicFolders.Count.ToString());
            int intCnt = 0;
            while (intCnt < p_alistSubNodeIds.Count)
            {
                try
                {
                    if (m_appVariables.isStopEventRaised)
                        return;
                    if (p_objMailbox.PublicFolders.Contains(p_alistSubNodeIds[intCnt].ToString()))
                    {
                        EdbFolder objFolder = (EdbFolder)p_objMailbox.PublicFolders[p_alistSubNodeIds[intCnt]];
                        if (objFolder != null)
                        {

                            objFolder.FolderPath = p_currentFolderPath + "\\" + objFolder.strFolderName;
                            raiseFolderEvent(objFolder, p_objMailbox.strPublicFolderId, p_objMailbox.Name, p_parentFolderId);
                            if (objFolder.alistSubFolderIds.Count > 0)
                                addSubNodesForPublicFolders(objFolder.FolderPath, ref objFolder.alistSubFolderIds, objFolder.strFolderID, ref p_objMailbox, p_isAdvanceScan);
                        }
                    }
                }
                catch (Exception ex)
                {
                    ObjectHolder.m_objLogFile.Error(ex.Message);
                    ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                }
                intCnt++;
            }
        }
        /// <summary>
        /// Private-mailbox counterpart of the public recursion. It builds each child's path from
        /// the parent's, raises its folder event with the parent ID, and recurses. An exception
        /// ends the loop at that level, and the stop flag breaks out early.
        /// </summary>
        public void addSubNodes(string p_currentFolderPath, ref System.Collections.ArrayList p_alistSubNodeIds, string mailBoxName, string p_parentFolderId, ref EdbMailbox p_objMailbox, bool p_isAdvanceScan)
        {
            try
            {

                ObjectHolder.m_objLogFile.Debug("Folder Count" + p_alistSubNodeIds.Count.ToString());
                ObjectHolder.m_objLogFile.Debug("Folder Path" + p_currentFolderPath);
                ObjectHolder.m_objLogFile.Debug("Mailbox" + p_objMailbox.strMailBoxName);
                for (int intCnt = 0; intCnt < p_alistSubNodeIds.Count; intCnt++)
                {
                    if (m_appVariables.isStopEventRaised)
                    {
                        break;
                    }
                    if (p_objMailbox.MailBoxFolders.Contains(p_alistSubNodeIds[intCnt].ToString()))
                    {
                        EdbFolder objFolder = (EdbFolder)p_objMailbox.MailBoxFolders[p_alistSubNodeIds[intCnt]];
                        if (objFolder != null)
                        {
                            objFolder.FolderPath = p_currentFolderPath + "\\" + objFolder.strFolderName;
                            raiseFolderEvent(objFolder, p_objMailbox.strMailBoxId, p_objMailbox.strMailBoxName, p_parentFolderId);
                            if (objFolder.alistSubFolderIds.Count > 0)
                                addSubNodes(objFolder.FolderPath, ref objFolder.alistSubFolderIds, mailBoxName, objFolder.strFolderID, ref p_objMailbox, p_isAdvanceScan);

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
        /// Reads one folder during an advance scan and records its completion. The completion
        /// object is stored in m_HashFolderIdNdItemCount under the folder ID so that
        /// raiseFolderEvent can replay it later. It is also raised now, and progress moves within
        /// the upper half of the range.
        /// </summary>
        private void readFoldersForAdvanceScan(EdbFolder p_edbFolder)
        {
            ThreadParams objThreadParams = null;
            uint uintMsgCnt = 0;
            try
            {
                if (p_edbFolder != null)
                {
                    try
                    {
                        objThreadParams = new ThreadParams(p_edbFolder);
                        uintMsgCnt = readFolderMessages(objThreadParams);
                        ClsFolderCompletion objFolderCompletion = new ClsFolderCompletion();

                        objFolderCompletion.m_objFolderID = new FolderID(m_ReaderGuid.ToString(), p_edbFolder.strMailboxId, p_edbFolder.strFolderID);

                        objFolderCompletion.m_uiFolderItemsCnt = uintMsgCnt;

                        FolderID objFolderID = objFolderCompletion.m_objFolderID;
                        // Add throws for a folder ID already stored. The catch below then logs the
                        // error, and that folder gets no completion event and no progress step.
                        m_appVariables.m_HashFolderIdNdItemCount.Add(p_edbFolder.strFolderID, objFolderCompletion);

                        // The folder type is set on the FolderID already held by the stored
                        // completion object, so the stored entry carries it too.
                        switch (p_edbFolder.strContainerClass)
                        {
                            case "IPF.Appointment":
                                objFolderID.m_FolderType = (int)FolderType.Calendar;
                                break;
                            case "IPF.Contact":
                                objFolderID.m_FolderType = (int)FolderType.Contact;
                                break;
                            case "IPF.Journal":
                                objFolderID.m_FolderType = (int)FolderType.Journal;
                                break;
                            case "IPF.StickyNote":
                                objFolderID.m_FolderType = (int)FolderType.Note;
                                break;
                            case "IPF.Task":
                                objFolderID.m_FolderType = (int)FolderType.Task;
                                break;
                            case "IPF.Note":
                                objFolderID.m_FolderType = (int)FolderType.Mail;
                                break;
                            default:
                                objFolderID.m_FolderType = (int)FolderType.Other;
                                break;
                        }
                        if (eFolderItemsCompletion != null)
                            eFolderItemsCompletion(objFolderCompletion);
                        m_currentFolderCountInEDB++;
                        // Progress is 50 plus the folder's share of the remaining 50, in integer
                        // arithmetic: folder 3 of 12 gives 3 times 50 divided by 12, which is 12,
                        // so 62 is reported.
                        int currentFolderPer = (m_currentFolderCountInEDB * 50) / m_totalFoldersInEDB;
                        if (eGetPercentage != null)
                            eGetPercentage(50 + (currentFolderPer));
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
                objThreadParams = null;
            }
        }

        /// <summary>
        /// Builds a Folder for eGetFolder from an EdbFolder. The container class is first
        /// normalised on the EdbFolder itself, so the change lasts for later item reads. A class
        /// containing Contact or IPF.Configuration becomes IPF.Contact, and one containing
        /// Appointment becomes IPF.Appointment. A system folder with no class whose name contains
        /// Calendar also becomes IPF.Appointment. The class then sets the folder type on both the
        /// Folder and its FolderID.
        /// </summary>
        private void raiseFolderEvent(EdbFolder p_edbFolder, string p_mailboxID, string p_mailboxName, string p_parentFolderId)
        {
            Folder objFolder = null;
            ClsFolderCompletion objFolderCompletion = null;
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return;
                if (eGetFolder != null)
                {
                    objFolder = new Folder(new FolderID(m_ReaderGuid.ToString(), p_mailboxID, p_edbFolder.strFolderID), p_mailboxName, p_parentFolderId, p_edbFolder.strFolderName, p_edbFolder.IsSystemFolder);
                    objFolder.m_folderPath = p_edbFolder.FolderPath;
                    objFolder.FolderItemCount = p_edbFolder.ContentCount;
                    
                    if (p_edbFolder.strContainerClass != null && (p_edbFolder.strContainerClass.Contains("Contact") || p_edbFolder.strContainerClass.Contains("IPF.Configuration")))
                    {
                        p_edbFolder.strContainerClass = "IPF.Contact";
                    }
                    else if (p_edbFolder.strContainerClass != null && p_edbFolder.strContainerClass.Contains("Appointment"))
                    {
                        p_edbFolder.strContainerClass = "IPF.Appointment";
                    }
                    if (p_edbFolder.strFolderName.Contains("Calendar") && p_edbFolder.strContainerClass == null && p_edbFolder.IsSystemFolder)
                    {
                        p_edbFolder.strContainerClass = "IPF.Appointment";
                    }

                    switch (p_edbFolder.strContainerClass)
                    {
                        case "IPF.Appointment":
                            objFolder.m_FolderType = FolderType.Calendar;
                            objFolder.m_objFolderID.m_FolderType = (int)FolderType.Calendar;
                            break;

                        case "IPF.Contact":
                        case "IPF.Contact.RecipientCache":
                        case "IPF.Contact.OrganizationalContacts":
                            objFolder.m_FolderType = FolderType.Contact;
                            objFolder.m_objFolderID.m_FolderType = (int)FolderType.Contact;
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
                    if (eGetFolder != null)
                        eGetFolder(objFolder);
                    // In an advance scan, a folder already read by readFoldersForAdvanceScan has
                    // its stored completion raised again right after its folder event.
                    if (m_appVariables.m_HashFolderIdNdItemCount.ContainsKey(p_edbFolder.strFolderID))
                    {
                        if (m_appVariables.m_bIsAdvanceScan)
                        {
                            objFolderCompletion = new ClsFolderCompletion();
                            objFolderCompletion = (ClsFolderCompletion)m_appVariables.m_HashFolderIdNdItemCount[p_edbFolder.strFolderID];
                            if (eFolderItemsCompletion != null)
                                eFolderItemsCompletion(objFolderCompletion);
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
                objFolder = null;
                objFolderCompletion = null;
            }
        }

        /// <summary>
        /// Forwards a folder object to eGetFolder; unlike the mailbox forwarder below, it does not
        /// check the stop flag.
        /// </summary>
        private void f_objFolderTab_eGetFolder(object p_obj)
        {
            try
            {
                if (eGetFolder != null)
                    eGetFolder(p_obj);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);

            }
        }

        /// <summary>
        /// Forwards a mailbox object to eGetMailbox unless the run has been stopped.
        /// </summary>
        private void f_objMailboxTab_eGetMailbox(object p_obj)
        {
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return;
                if (eGetMailbox != null)
                    eGetMailbox(p_obj);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);

            }
        }

        /// <summary>
        /// Subscribed to the helper's updateScanStatus during an advance scan. It forwards the
        /// percentage and swallows any exception thrown by the subscriber.
        /// </summary>
        internal void EdbEngine_UpdateScanStatus(int p_intPer)
        {
            try
            {
                if (eGetPercentage != null)
                    eGetPercentage(p_intPer);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Stamps a journal item with a fresh ID made of reader GUID, mailbox, folder and item,
        /// then sets its folder path and folder type. It raises eventJournalFound only if journals
        /// are selected in the scan object. The stamping happens whenever a subscriber exists, even
        /// when journals are not selected.
        /// </summary>
        private void raiseJournalEvent(String p_mailboxID, String p_folderId, String p_messageID, JournalItem p_JournalItem,
            String p_folderPath, String p_containerClass)
        {
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return;
                if (eventJournalFound != null)
                {
                    p_JournalItem.Journal_ID = new JournalID(m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    p_JournalItem.FolderPath = p_folderPath;

                    FolderID objFolderID = p_JournalItem.Journal_ID.m_objFolderID;
                    SetFolderTypeInFolderID(ref objFolderID, p_containerClass);

                    if (m_appVariables.m_oScanObject != null && m_appVariables.m_oScanObject.m_bJournal)
                    {
                        if (eventJournalFound != null)
                            eventJournalFound(p_JournalItem);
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
        /// Sticky-note counterpart of raiseJournalEvent; the event fires only when m_bNote is set.
        /// </summary>
        private void raiseNoteEvent(String p_mailboxID, String p_folderId, String p_messageID, NoteItem p_NoteItem,
            String p_folderPath, String p_containerClass)
        {
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return;
                if (eventNoteFound != null)
                {
                    p_NoteItem.Note_ID = new NoteID(m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    p_NoteItem.FolderPath = p_folderPath;

                    FolderID objFolderID = p_NoteItem.Note_ID.m_objFolderID;
                    SetFolderTypeInFolderID(ref objFolderID, p_containerClass);

                    if (m_appVariables.m_oScanObject != null && m_appVariables.m_oScanObject.m_bNote)
                    {
                        if (eventNoteFound != null)
                            eventNoteFound(p_NoteItem);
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
        /// Task counterpart of raiseJournalEvent; the event fires only when m_bTask is set.
        /// </summary>
        private void raiseTaskEvent(String p_mailboxID, String p_folderId, String p_messageID, TaskItem p_TaskItem,
            String p_folderPath, String p_containerClass)
        {
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return;
                if (eventTaskFound != null)
                {
                    p_TaskItem.Task_ID = new TaskID(m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    p_TaskItem.FolderPath = p_folderPath;

                    FolderID objFolderID = p_TaskItem.Task_ID.m_objFolderID;
                    SetFolderTypeInFolderID(ref objFolderID, p_containerClass);

                    if (m_appVariables.m_oScanObject != null && m_appVariables.m_oScanObject.m_bTask)
                    {
                        if (eventTaskFound != null)
                            eventTaskFound(p_TaskItem);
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
        /// Appointment counterpart of raiseJournalEvent; the event fires only when m_bCalendar is
        /// set.
        /// </summary>
        private void raiseCalendarEvent(String p_mailboxID, String p_folderId, String p_messageID, AppointmentItem p_CalItem,
            String p_folderPath, String p_containerClass)
        {
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return;
                if (eventCalendarFound != null)
                {
                    p_CalItem.Appointment_ID = new AppointmentID(m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    p_CalItem.FolderPath = p_folderPath;

                    FolderID objFolderID = p_CalItem.Appointment_ID.m_objFolderID;
                    SetFolderTypeInFolderID(ref objFolderID, p_containerClass);


                    if (m_appVariables.m_oScanObject != null && m_appVariables.m_oScanObject.m_bCalendar)
                    {
                        if (eventCalendarFound != null)
                            eventCalendarFound(p_CalItem);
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
        /// Contact counterpart of raiseJournalEvent; the event fires only when m_bContact is set,
        /// and the path goes into FoldePath.
        /// </summary>
        private void raiseContactEvent(String p_mailboxID, String p_folderId, String p_messageID, ContactItem p_ContactItem,
            String p_folderPath, String p_containerClass)
        {
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return;
                if (eventContactFound != null)
                {
                    p_ContactItem.Contact_ID = new ContactID(m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    p_ContactItem.FoldePath = p_folderPath;

                    FolderID objFolderID = p_ContactItem.Contact_ID.m_objFolderID;
                    SetFolderTypeInFolderID(ref objFolderID, p_containerClass);

                    if (m_appVariables.m_oScanObject != null && m_appVariables.m_oScanObject.m_bContact)
                    {
                        if (eventContactFound != null)
                            eventContactFound(p_ContactItem);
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
        /// Distribution-list counterpart of raiseJournalEvent. It raises eventDistListFound only
        /// when m_bDistList is set.
        /// </summary>
        private void raiseDistListEvent(String p_mailboxID, String p_folderId, String p_messageID, DistListItem p_ContactItem,
            String p_folderPath, String p_containerClass)
        {
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return;
                if (eventDistListFound != null)
                {
                    p_ContactItem.DistList_ID = new DistributionListID(m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    p_ContactItem.FolderPath = p_folderPath;

                    FolderID objFolderID = p_ContactItem.DistList_ID.m_objFolderID;
                    SetFolderTypeInFolderID(ref objFolderID, p_containerClass);

                    if (m_appVariables.m_oScanObject != null && m_appVariables.m_oScanObject.m_bDistList)
                    {
                        if (eventDistListFound != null)
                            eventDistListFound(p_ContactItem);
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
        /// Finishes a scanned mail and raises eGetMail. When EML generation is on, the helper
        /// writes the file, possibly replacing the Mail through the ref parameter, and the EML and
        /// folder paths are stored. Then the ID and MD5 are set. The mail is raised only when mail
        /// is selected in the scan object. If the GetParams carry an email object filter, it is
        /// raised only when applyFilter accepts it.
        /// </summary>
        private void raiseEmailEvent(String p_mailboxID, String p_folderId, String p_messageID, Mail p_emailItem, string p_emlFilePath, String p_folderPath, String p_containerClass,
            GetParams p_objGetParams)
        {
            bool bApplyFilter = false;
            SysReader2CommanMethods objScan = null;
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return;
                if (p_emailItem != null)
                {

                    if (m_appVariables.m_generateEmlFile)
                    {
                        m_appVariables.m_objHelper.ExtractEml(p_objGetParams, ref p_emailItem, p_emlFilePath, m_strDestFolderPath);
                        if (m_appVariables.m_generateEmlFile)
                        {
                            p_emailItem.m_strEMLFilePath = p_emlFilePath;
                            p_emailItem.m_strFolderPath = p_folderPath;
                        }
                    }

                    p_emailItem.m_objMailID = new MailID(m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    FolderID objFolderID = p_emailItem.m_objMail_ID.m_objFolderID;
                    SetFolderTypeInFolderID(ref objFolderID, p_containerClass);

                    // The MD5 is computed after any EML extraction, as readMail does.
                    MailManipulator objIMsgManipulator = new MailManipulator();
                    if (p_emailItem != null)
                        p_emailItem.MD5 = objIMsgManipulator.GetMD5Value(p_emailItem);
                    objIMsgManipulator = null;

                    if (m_appVariables.m_oScanObject != null && m_appVariables.m_oScanObject.m_bMail)
                    {
                        // Three cases. With no object filter, the mail is raised. With an object
                        // filter but no bIsEmailFilter, it is also raised. With bIsEmailFilter,
                        // only a mail the filter accepts is raised. A filter exception is logged
                        // and the mail is not raised.
                        if (p_objGetParams != null && p_objGetParams.ObjectFilter != null)
                        {
                            try
                            {
                                if (p_emailItem != null && p_objGetParams != null && p_objGetParams.ObjectFilter != null && p_objGetParams.ObjectFilter.bIsEmailFilter)
                                {
                                    objScan = new SysReader2CommanMethods();
                                    objScan.applyFilter(ref bApplyFilter, p_objGetParams, p_emailItem, MailItemType.Mail);
                                    if (bApplyFilter)
                                    {
                                        if (eGetMail != null)
                                            eGetMail(p_emailItem);
                                    }
                                    return;
                                }
                                else
                                {
                                    if (eGetMail != null)
                                        eGetMail(p_emailItem);
                                }
                            }
                            catch (Exception ex)
                            {
                                ObjectHolder.m_objLogFile.Error(ex.Message + "[GetMail:ApplyFilter]");
                                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                            }
                            finally
                            {
                                objScan = null;
                            }
                        }
                        else
                        {
                            if (eGetMail != null)
                                eGetMail(p_emailItem);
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
        /// Maps a container class to a folder type. IPF.Appointment gives Calendar, and IPF.Contact
        /// and IPF.Contact.RecipientCache give Contact. IPF.Journal, IPF.StickyNote and IPF.Task
        /// give their own types. Everything else, null included, gives Mail, because a switch on a
        /// null string takes the default case.
        /// </summary>
        private static void SetFolderTypeInFolderID(ref FolderID p_objFolderID, string p_containerClass)
        {
            try
            {
                switch (p_containerClass)
                {
                    case "IPF.Appointment":
                        p_objFolderID.m_FolderType = (int)FolderType.Calendar;
                        break;
                    case "IPF.Contact":
                    case "IPF.Contact.RecipientCache":
                        p_objFolderID.m_FolderType = (int)FolderType.Contact;
                        break;
                    case "IPF.Journal":
                        p_objFolderID.m_FolderType = (int)FolderType.Journal;
                        break;
                    case "IPF.StickyNote":
                        p_objFolderID.m_FolderType = (int)FolderType.Note;
                        break;
                    case "IPF.Task":
                        p_objFolderID.m_FolderType = (int)FolderType.Task;
                        break;
                    default:
                        p_objFolderID.m_FolderType = (int)FolderType.Mail;
                        break;

                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Reads a folder's rows from the database and processes each according to the folder's
        /// container class and the scan object's flags, counting the items processed. Both the IPF
        /// and IPM spellings of each class are accepted, and an empty or unlisted class is treated
        /// as mail. There is no catch here, so exceptions outside the per-row handler go to the
        /// caller.
        /// </summary>
        private uint readFolderMessages(object p_threadDataObject)
        {
            uint uintMsgCnt = 0;
            int intFolderItemCnt = 0;

            try
            {
                ObjectHolder.m_objLogFile.Info("enter  readFolderMessages");

                ThreadParams objThreadParameter = (ThreadParams)p_threadDataObject;
                EdbFolder objEdbFolder = objThreadParameter.edbFolder;
                if (objEdbFolder != null)
                {
                    if (m_appVariables.isStopEventRaised)
                        return uintMsgCnt;
                    // Rows are narrowed to those whose FolderID equals this folder's ID. The
                    // selection is made twice: once for the row count used in advance scans, and
                    // once for processing.
                    DataTable items = objEdbFolder.GetFolderItems();
                    if (items != null)
                    {
                        DataRow[] dr = items.Select("FolderID = '" + objEdbFolder.strFolderID + "'");
                        if (dr != null)
                            intFolderItemCnt = dr.Length;
                    }
                    if (items != null && items.Rows != null)
                    {
                        DataRow[] dr = items.Select("FolderID = '" + objEdbFolder.strFolderID + "'");
                        if (dr != null && dr.Length > 0)
                        {
                            ObjectHolder.m_objLogFile.Error("Folder Items Count " + dr.Length.ToString());
                            foreach (DataRow r in dr)
                            {
                                bool isMessageProcessed = false;
                                try
                                {
                                    if (m_appVariables.isStopEventRaised)
                                    {
                                        break;
                                    }


                                    object[] itemArrayValues = r.ItemArray;
                                    // Rows with an empty first column, which holds the item ID,
                                    // are skipped and not counted.
                                    if (itemArrayValues[0] != null && !string.IsNullOrEmpty(itemArrayValues[0].ToString()))
                                    {
                                        if (!string.IsNullOrEmpty(objEdbFolder.strContainerClass))
                                        {
                                            switch (objEdbFolder.strContainerClass)
                                            {
                                                case "IPF.Note":
                                                case "IPM.Note":
                                                    if (m_appVariables.m_oScanObject != null && m_appVariables.m_oScanObject.m_bMail)
                                                    {
                                                        isMessageProcessed = processMail(objEdbFolder, itemArrayValues, objThreadParameter.objGetParams);
                                                        if (isMessageProcessed)
                                                            uintMsgCnt++;
                                                    }
                                                    break;
                                                case "IPF.Appointment":
                                                case "IPM.Appointment":
                                                    if (m_appVariables.m_oScanObject != null && m_appVariables.m_oScanObject.m_bCalendar)
                                                    {
                                                        isMessageProcessed = processCalendar(objEdbFolder, itemArrayValues);
                                                        if (isMessageProcessed)
                                                            uintMsgCnt++;
                                                    }
                                                    break;
                                                case "IPF.Contact":
                                                case "IPM.Contact":
                                                case "IPM.DistList":
                                                    if (m_appVariables.m_oScanObject != null && m_appVariables.m_oScanObject.m_bContact)
                                                    {
                                                        isMessageProcessed = processContact(objEdbFolder, itemArrayValues);
                                                        if (isMessageProcessed)
                                                            uintMsgCnt++;
                                                    }
                                                    break;
                                                case "IPF.StickyNote":
                                                case "IPM.StickyNote":
                                                    if (m_appVariables.m_oScanObject != null && m_appVariables.m_oScanObject.m_bNote)
                                                    {
                                                        isMessageProcessed = processStickyNote(objEdbFolder, itemArrayValues);
                                                        if (isMessageProcessed)
                                                            uintMsgCnt++;
                                                    }
                                                    break;
                                                case "IPF.Journal":
                                                case "IPM.Journal":
                                                    if (m_appVariables.m_oScanObject != null && m_appVariables.m_oScanObject.m_bJournal)
                                                    {
                                                        isMessageProcessed = processJournal(objEdbFolder, itemArrayValues);
                                                        if (isMessageProcessed)
                                                            uintMsgCnt++;
                                                    }
                                                    break;
                                                case "IPF.Task":
                                                case "IPM.Task":
                                                    if (m_appVariables.m_oScanObject != null && m_appVariables.m_oScanObject.m_bTask)
                                                    {
                                                        isMessageProcessed = processTask(objEdbFolder, itemArrayValues);
                                                        if (isMessageProcessed)
                                                            uintMsgCnt++;
                                                    }
                                                    break;
                                                default:
                                                    if (m_appVariables.m_oScanObject != null && m_appVariables.m_oScanObject.m_bMail)
                                                    {
                                                        isMessageProcessed = processMail(objEdbFolder, itemArrayValues, objThreadParameter.objGetParams);
                                                        if (isMessageProcessed)
                                                            uintMsgCnt++;
                                                    }
                                                    break;
                                            }
                                        }
                                        else
                                        {
                                            if (m_appVariables.m_oScanObject != null && m_appVariables.m_oScanObject.m_bMail)
                                            {
                                                isMessageProcessed = processMail(objEdbFolder, itemArrayValues, objThreadParameter.objGetParams);
                                                if (isMessageProcessed)
                                                    uintMsgCnt++;
                                            }
                                        }
                                    }
                                    itemArrayValues = null;
                                }


                                catch (Exception ex)
                                {
                                    ObjectHolder.m_objLogFile.Error(ex.Message);
                                    ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                                }

                            }
                        }
                        // For large files, the database manager's transaction is committed once
                        // per folder, after all its rows.
                        if (m_appVariables.m_bIsLargeFile && m_appVariables.dbManager != null)
                        {
                            m_appVariables.dbManager.CommitTransaction();
                        }
                    }
                    // During an advance scan the result is the number of rows found, not the
                    // number processed: 10 rows with 7 decoded reports 10.
                    if (m_appVariables.m_bIsAdvanceScanInProgress)
                        uintMsgCnt = Convert.ToUInt32(intFolderItemCnt);
                }

            }
            finally
            {
            }

            return uintMsgCnt;
        }

        /// <summary>
        /// Decodes one journal row and raises its events. The order is decode, stop check, unwrap
        /// embedded messages (refilling m_embededAttachmentOffset), raise attachment events, stop
        /// check, then raise the item event and record its offset. Returns true only when
        /// GetJournal succeeded and the item was passed on.
        /// </summary>
        private bool processJournal(EdbFolder p_edbFolder, Object[] p_itemArray)
        {
            bool processedDataField = false;
            GenericMessageItem objGenericMsgItem = null;
            EdbMessageOffset objMessageOffset = null;
            ArrayList objArrayList = null;
            try
            {
                if (p_edbFolder.GetJournal(p_itemArray, out objGenericMsgItem, out objMessageOffset, out objArrayList))
                {
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    if (objGenericMsgItem != null)
                        checkEmbededAttachment(ref objGenericMsgItem, p_edbFolder.strMailboxId);
                    if (objArrayList != null)
                    {
                        raiseAttachmentEventObj(objGenericMsgItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), objArrayList, IPMClassType.IPM_JOURNAL, m_AttachFilter);
                    }
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    raiseGenericMsgEvent(p_edbFolder, p_itemArray, string.Empty, objGenericMsgItem, objMessageOffset, null);
                    processedDataField = true;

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
            return processedDataField;
        }

        /// <summary>
        /// Sticky-note counterpart of processJournal, decoding with GetNote and tagging attachments
        /// as sticky-note attachments.
        /// </summary>
        private bool processStickyNote(EdbFolder p_edbFolder, Object[] p_itemArray)
        {
            bool processedDataField = false;
            GenericMessageItem objGenericMsgItem = null;
            EdbMessageOffset objMessageOffset = null;
            ArrayList objArrayList = null;
            try
            {
                if (p_edbFolder.GetNote(p_itemArray, out objGenericMsgItem, out objMessageOffset, out objArrayList))
                {
                   
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    if (objGenericMsgItem != null)
                        checkEmbededAttachment(ref objGenericMsgItem, p_edbFolder.strMailboxId);
                    if (objArrayList != null)
                    {
                        raiseAttachmentEventObj(objGenericMsgItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), objArrayList, IPMClassType.IPM_STICKY_NOTE, m_AttachFilter);
                    }
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    raiseGenericMsgEvent(p_edbFolder, p_itemArray, string.Empty, objGenericMsgItem, objMessageOffset, null);
                    processedDataField = true;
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
            return processedDataField;
        }

        /// <summary>
        /// Task counterpart of processJournal, decoding with GetTask and tagging attachments as
        /// task attachments.
        /// </summary>
        private bool processTask(EdbFolder p_edbFolder, Object[] p_itemArray)
        {
            bool processedDataField = false;
            GenericMessageItem objGenericMsgItem = null;
            EdbMessageOffset objMessageOffset = null;
            ArrayList objArrayList = null;
            try
            {
                if (p_edbFolder.GetTask(p_itemArray, out objGenericMsgItem, out objMessageOffset, out objArrayList))
                {

                    if (m_appVariables.isStopEventRaised)
                        return false;
                    if (objGenericMsgItem != null)
                        checkEmbededAttachment(ref objGenericMsgItem, p_edbFolder.strMailboxId);
                    if (objArrayList != null)
                    {
                        raiseAttachmentEventObj(objGenericMsgItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), objArrayList, IPMClassType.IPM_TASK, m_AttachFilter);
                    }
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    raiseGenericMsgEvent(p_edbFolder, p_itemArray, string.Empty, objGenericMsgItem, objMessageOffset, null);
                    processedDataField = true;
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
            return processedDataField;
        }


        /// <summary>
        /// Appointment counterpart of processJournal. It can also write an ICS file, and it passes
        /// the destination folder as the EML path argument.
        /// </summary>
        private bool processCalendar(EdbFolder p_edbFolder, Object[] p_itemArray)
        {
            bool processedDataField = false;
            GenericMessageItem objGenericMsgItem = null;
            EdbMessageOffset objMessageOffset = null;
            ArrayList objArrayList = null;
            try
            {
                if (p_edbFolder.GetCalendar(p_itemArray, out objGenericMsgItem, out objMessageOffset, out objArrayList))
                {
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    AppointmentItem objItem = objGenericMsgItem as AppointmentItem;
                    if (objGenericMsgItem != null)
                        checkEmbededAttachment(ref objGenericMsgItem, p_edbFolder.strMailboxId);

                    // An ICS file is written only when both EML generation and ICS generation are
                    // on. objItem was taken from the decoded item before unwrapping, and
                    // CreateIcsFile receives it by ref.
                    if (m_appVariables.m_generateEmlFile && objItem != null && m_appVariables.m_generateICSFile)
                    {
                        SysReader2CommanMethods objSys2CommanMethods = new SysReader2CommanMethods();
                        objSys2CommanMethods.CreateIcsFile(ref objItem, m_strDestFolderPath);
                        objSys2CommanMethods = null;
                    }
                    if (objArrayList != null)
                    {
                        raiseAttachmentEventObj(objGenericMsgItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), objArrayList, IPMClassType.IPM_APPOINTMENT, m_AttachFilter);
                    }
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    raiseGenericMsgEvent(p_edbFolder, p_itemArray, m_strDestFolderPath, objGenericMsgItem, objMessageOffset, null);
                    processedDataField = true;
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
            return processedDataField;
        }

        /// <summary>
        /// Contact counterpart of processJournal. Distribution lists decoded by GetContact take the
        /// same route and are told apart in raiseGenericMsgEvent.
        /// </summary>
        private bool processContact(EdbFolder p_edbFolder, Object[] p_itemArray)
        {
            bool processedDataField = false;
            GenericMessageItem objGenericMsgItem = null;
            EdbMessageOffset objMessageOffset = null;
            ArrayList objArrayList = null;
            try
            {
                if (p_edbFolder.GetContact(p_itemArray, out objGenericMsgItem, out objMessageOffset, out objArrayList))
                {
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    if (objGenericMsgItem != null)
                        checkEmbededAttachment(ref objGenericMsgItem, p_edbFolder.strMailboxId);
                    if (objArrayList != null)
                    {
                        raiseAttachmentEventObj(objGenericMsgItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), objArrayList, IPMClassType.IPM_CONTACT, m_AttachFilter);
                    }
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    raiseGenericMsgEvent(p_edbFolder, p_itemArray, string.Empty, objGenericMsgItem, objMessageOffset, null);
                    processedDataField = true;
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
            return processedDataField;
        }


        /// <summary>
        /// Mail counterpart of processJournal, using GetMessageAsObject and the mail attachment
        /// method. The EML path computed here is preliminary, because raiseGenericMsgEvent
        /// recomputes it for every Mail. Any exception, including one from a handler, is swallowed
        /// and reported as false.
        /// </summary>
        private bool processMail(EdbFolder p_edbFolder, Object[] p_itemArray, GetParams p_objGetParams)
        {
            string strEmlFilePath = string.Empty;
            GenericMessageItem objGenericMsgItem = null;
            EdbMessageOffset objMessageOffset = null;
            ArrayList objArrayList = null;
            bool processedDataField = false;
            try
            {
                if (p_edbFolder.GetMessageAsObject(p_itemArray, true, out objGenericMsgItem, out objMessageOffset, out objArrayList))
                {
                    if (objGenericMsgItem != null)
                    {
                        if (m_appVariables.m_generateEmlFile)
                            strEmlFilePath = m_strDestFolderPath + "\\" + m_ReaderGuid.ToString() + "_" + p_itemArray[0].ToString() + ".eml";

                        if (m_appVariables.isStopEventRaised)
                            return false;
                        if (objGenericMsgItem != null)
                            checkEmbededAttachment(ref objGenericMsgItem, p_edbFolder.strMailboxId);
                        if (objArrayList != null)
                        {
                            raiseAttachmentEvent(ref objGenericMsgItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), objArrayList, m_AttachFilter);
                        }

                        if (m_appVariables.isStopEventRaised)
                            return false;
                        raiseGenericMsgEvent(p_edbFolder, p_itemArray, strEmlFilePath, objGenericMsgItem, objMessageOffset, p_objGetParams);
                        processedDataField = true;
                    }
                    else
                        processedDataField = false;
                }
                else
                    processedDataField = false;
            }
            catch
            {
                processedDataField = false;
            }
            finally
            {
                strEmlFilePath = null;
                objGenericMsgItem = null;
            }
            return processedDataField;
        }

        /// <summary>
        /// Routes a decoded item to its raise method by its exact runtime type name, upper-cased.
        /// It then stores the item's offset in the master message hash under the row's item ID,
        /// replacing any earlier entry. An item of another type raises nothing but still has its
        /// offset stored.
        /// </summary>
        private void raiseGenericMsgEvent(EdbFolder p_edbFolder, Object[] p_itemArray,
                                string f_emlFilePath, GenericMessageItem f_genericMessageItem,
                                EdbMessageOffset f_edbMessageOffset, GetParams p_objGetParams)
        {
            try
            {
                switch (f_genericMessageItem.GetType().ToString().ToUpper())
                {
                    case "TORTEZA.DALVONIX.MAIL":
                        Mail objMail = f_genericMessageItem as Mail;
                        if (objMail != null)
                        {
                            // The EML path is rebuilt here as destination\GUID_itemID.eml,
                            // whatever value was passed in. raiseEmailEvent uses it only when EML
                            // generation is on.
                            f_emlFilePath = m_strDestFolderPath + "\\" + m_ReaderGuid.ToString() + "_" + p_itemArray[0].ToString() + ".eml";
                            raiseEmailEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), objMail, f_emlFilePath, p_edbFolder.FolderPath, p_edbFolder.strContainerClass, p_objGetParams);
                        }
                        break;
                    case "TORTEZA.DALVONIX.APPOINTMENTITEM":
                        AppointmentItem objAppItem = f_genericMessageItem as AppointmentItem;
                        raiseCalendarEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), objAppItem, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
                        break;


                    case "TORTEZA.DALVONIX.CONTACTITEM":
                    case "TORTEZA.DALVONIX.DISTLISTITEM":
                        // Both casts are tried: a ContactItem is raised as a contact first, and
                        // otherwise a DistListItem is raised as a distribution list.
                        ContactItem objContactItem = f_genericMessageItem as ContactItem;
                        DistListItem objDistItem = f_genericMessageItem as DistListItem;
                        if (objContactItem != null)
                            raiseContactEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), objContactItem, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);

                        else if (objDistItem != null)
                            raiseDistListEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), objDistItem, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);

                        break;

                    case "TORTEZA.DALVONIX.TASKITEM":
                        TaskItem objTaskItem = f_genericMessageItem as TaskItem;
                        raiseTaskEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), objTaskItem, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
                        break;

                    case "TORTEZA.DALVONIX.JOURNALITEM":
                        JournalItem objJournalItem = f_genericMessageItem as JournalItem;
                        raiseJournalEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), objJournalItem, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
                        break;

                    case "TORTEZA.DALVONIX.NOTEITEM":
                        NoteItem objNoteItem = f_genericMessageItem as NoteItem;
                        raiseNoteEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), objNoteItem, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
                        break;
                }

                // Message offsets are keyed by the item ID alone, without the mailbox ID that
                // attachment keys carry.
                m_masterMessageOffsetHash[p_itemArray[0].ToString()] = f_edbMessageOffset;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Walks an item's attachments recursively. Each embedded EmailItemWorker is unwrapped into
        /// its Mail or other item, and the worker's message offset is recorded under attachment ID
        /// plus mailbox ID. It returns the running size: plain attachments add their byte length,
        /// and embedded mails add their Size plus whatever their own attachments add. Embedded
        /// non-mail items add nothing, so a 1000-byte file plus an embedded mail of Size 5000 that
        /// holds a 200-byte file gives 6200.
        /// </summary>
        private int processEmbededAttachment(GenericMessageItem p_oGenericItem, int p_attachmentSize, string p_mailBoxId)
        {
            try
            {
                if (p_oGenericItem.Attachments != null)
                {
                    for (int i = 0; i < p_oGenericItem.Attachments.Count; i++)
                    {
                        Attachment objAttachment = (Attachment)p_oGenericItem.Attachments[i];
                        if (objAttachment != null)
                        {
                            if (objAttachment.IsEmbeded)
                            {
                                // Attachments already unwrapped are no longer EmailItemWorker
                                // objects and are skipped, so a second pass over the same item
                                // records no offsets.
                                EmailItemWorker objItemWorker = objAttachment.EmbeddedMessage as EmailItemWorker;
                                if (objItemWorker != null)
                                {
                                    m_embededAttachmentOffset[objAttachment.Attachment_ID.m_strAttachmentID + p_mailBoxId] = objItemWorker.m_edbMessageOffset;

                                    if (objItemWorker.m_oMail != null)
                                    {
                                        objAttachment.EmbeddedMessage = objItemWorker.m_oMail;
                                        Mail objTempMail = (Mail)objAttachment.EmbeddedMessage;
                                        p_attachmentSize += objTempMail.Size;
                                        p_attachmentSize = processEmbededAttachment(objTempMail, p_attachmentSize, p_mailBoxId);
                                    }
                                    else
                                        objAttachment.EmbeddedMessage = objItemWorker.m_embededMsgOtherThanMail;
                                }
                            }
                            else
                            {
                                if (objAttachment.AsArray != null)
                                    p_attachmentSize += objAttachment.AsArray.Length;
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
            return p_attachmentSize;
        }

        /// <summary>
        /// Starts a fresh per-item offset table and walks the item's attachments. Every raise path
        /// calls it before the attachment events, because those copy embedded offsets out of this
        /// table. processEmbededAttachment handles its own errors, so the size returned covers the
        /// attachments walked before any failure.
        /// </summary>
        private int checkEmbededAttachment(ref GenericMessageItem p_oGenericMsgItem, string p_mailBoxId)
        {
            int attachmentSize = 0;

            try
            {

                m_embededAttachmentOffset = new Hashtable();

                attachmentSize = processEmbededAttachment(p_oGenericMsgItem, 0, p_mailBoxId);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            return attachmentSize;
        }

        /// <summary>
        /// Raises eGetAttachment for each attachment of a mail and records attachment offsets for
        /// later GetAttachment calls. Embedded attachments take their offset from the per-item
        /// table, and plain attachments take theirs from the offset list the decoder returned. In
        /// both cases the first stored entry wins, keyed by attachment ID plus mailbox ID.
        /// </summary>
        private void raiseAttachmentEvent(ref GenericMessageItem p_genericItem, String p_mailBoxId, String p_folderId, String p_mailId, ArrayList p_attachOffsetList, AttachFilterOptions p_oAttachFilter)
        {
            try
            {
                if (p_genericItem.Attachments != null)
                {
                    for (int i = 0; i < p_genericItem.Attachments.Count; i++)
                    {
                        if (m_appVariables.isStopEventRaised)
                        {
                            break;
                        }
                        if (((Attachment)p_genericItem.Attachments[i]).IsEmbeded)
                        {
                            if (!m_masterAttachmentOffsetHash.ContainsKey(((Attachment)p_genericItem.Attachments[i]).Attachment_ID.m_strAttachmentID + p_mailBoxId))
                                m_masterAttachmentOffsetHash[((Attachment)p_genericItem.Attachments[i]).Attachment_ID.m_strAttachmentID + p_mailBoxId] = m_embededAttachmentOffset[((Attachment)p_genericItem.Attachments[i]).Attachment_ID.m_strAttachmentID + p_mailBoxId];
                        }
                        // Each attachment ID is rebuilt with the reader GUID, mailbox, folder and
                        // mail IDs around its original attachment ID, and GetAttachment later
                        // reads those parts back.
                        string strAttachmentId = ((Attachment)p_genericItem.Attachments[i]).Attachment_ID.m_strAttachmentID;
                        ((Attachment)p_genericItem.Attachments[i]).Attachment_ID = new AttachmentID(m_ReaderGuid.ToString(), p_mailBoxId, p_folderId, p_mailId, strAttachmentId);
                        if (((Attachment)p_genericItem.Attachments[i]).IsEmbeded)
                        {
                            // An embedded message without an extension is given .eml; a plain
                            // attachment gets its FileSize from its byte array.
                            if (((Attachment)p_genericItem.Attachments[i]).Extension == null)
                                ((Attachment)p_genericItem.Attachments[i]).Extension = ".eml";
                        }
                        else
                        {
                            if (((Attachment)p_genericItem.Attachments[i]).AsArray != null)
                            {
                                ((Attachment)p_genericItem.Attachments[i]).FileSize = ((Attachment)p_genericItem.Attachments[i]).AsArray.Length;

                            }
                        }
                        // Filtering removes content, not the attachment. ExcludeAll drops the
                        // bytes of every attachment. ExcludeSpecific drops them when the
                        // lower-cased extension occurs in the lower-cased exclusion list, so .EXE
                        // matches a list that contains .exe. The event is still raised with the
                        // metadata.
                        if (p_oAttachFilter != null)
                        {
                            if (p_oAttachFilter.ExcludeAll)
                            {
                                ((Attachment)p_genericItem.Attachments[i]).AsArray = null;
                            }
                            if (p_oAttachFilter.ExcludeSpecific)
                            {
                                if (!string.IsNullOrEmpty(((Attachment)p_genericItem.Attachments[i]).Extension) && p_oAttachFilter.ExtToExclude.ToLower().Contains(((Attachment)p_genericItem.Attachments[i]).Extension.ToLower()))
                                {
                                    ((Attachment)p_genericItem.Attachments[i]).AsArray = null;
                                }
                            }
                        }
                        if (eGetAttachment != null)
                            eGetAttachment((Attachment)p_genericItem.Attachments[i]);
                    }
                }
                // Plain attachment offsets are recorded after the events, and the loop ends early
                // if the run is stopped.
                if (p_attachOffsetList != null)
                {
                    foreach (AttachmentOffset objStruct in p_attachOffsetList)
                    {
                        if (m_appVariables.isStopEventRaised)
                        {
                            break;
                        }
                        if (!m_masterAttachmentOffsetHash.ContainsKey(objStruct.m_attachmentId + p_mailBoxId))
                            m_masterAttachmentOffsetHash[objStruct.m_attachmentId + p_mailBoxId] = objStruct;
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
        /// Variant of raiseAttachmentEvent for non-mail items. The attachment ID also carries the
        /// item's IPM type, embedded attachments always get the .eml extension, and attachments
        /// flagged as contact photos are exempt from the attachment filter.
        /// </summary>
        private void raiseAttachmentEventObj(GenericMessageItem p_GenericItem, String p_mailBoxId, String p_folderId, String p_mailId, ArrayList p_attachOffsetList, IPMClassType p_objType, AttachFilterOptions p_oAttachFilter)
        {
            try
            {
                Mail objTempMail = null;
                if (p_GenericItem.Attachments != null)
                {
                    for (int i = 0; i < p_GenericItem.Attachments.Count; i++)
                    {
                        if (m_appVariables.isStopEventRaised)
                        {
                            break;
                        }
                        if (((Attachment)p_GenericItem.Attachments[i]).IsEmbeded)
                        {
                            objTempMail = ((Attachment)p_GenericItem.Attachments[i]).EmbeddedMessage as Mail;
                            if (!m_masterAttachmentOffsetHash.ContainsKey(((Attachment)p_GenericItem.Attachments[i]).Attachment_ID.m_strAttachmentID + p_mailBoxId))
                                m_masterAttachmentOffsetHash[((Attachment)p_GenericItem.Attachments[i]).Attachment_ID.m_strAttachmentID + p_mailBoxId] = m_embededAttachmentOffset[((Attachment)p_GenericItem.Attachments[i]).Attachment_ID.m_strAttachmentID + p_mailBoxId];
                        }
                        string strAttachmentId = ((Attachment)p_GenericItem.Attachments[i]).Attachment_ID.m_strAttachmentID;
                        ((Attachment)p_GenericItem.Attachments[i]).Attachment_ID = new AttachmentID(m_ReaderGuid.ToString(), p_mailBoxId, p_folderId, p_mailId, strAttachmentId, p_objType);
                        if (((Attachment)p_GenericItem.Attachments[i]).IsEmbeded)
                            ((Attachment)p_GenericItem.Attachments[i]).Extension = ".eml";
                        else
                        {
                            if (((Attachment)p_GenericItem.Attachments[i]).AsArray != null)
                            {
                                ((Attachment)p_GenericItem.Attachments[i]).FileSize = ((Attachment)p_GenericItem.Attachments[i]).AsArray.Length;

                            }
                        }
                        if (p_oAttachFilter != null)
                        {
                            // Contact photos keep their bytes whatever the filter says.
                            if (((Attachment)p_GenericItem.Attachments[i]).AttachmentContactPhoto == false)
                            {
                                if (p_oAttachFilter.ExcludeAll)
                                {
                                    ((Attachment)p_GenericItem.Attachments[i]).AsArray = null;
                                }
                                if (p_oAttachFilter.ExcludeSpecific)
                                {
                                    if (!string.IsNullOrEmpty(((Attachment)p_GenericItem.Attachments[i]).Extension) && p_oAttachFilter.ExtToExclude.ToLower().Contains(((Attachment)p_GenericItem.Attachments[i]).Extension))
                                    {
                                        ((Attachment)p_GenericItem.Attachments[i]).AsArray = null;
                                    }
                                }
                            }
                        }
                        if (eGetAttachment != null)
                            eGetAttachment((Attachment)p_GenericItem.Attachments[i]);
                    }
                }
                if (p_attachOffsetList != null)
                {
                    foreach (AttachmentOffset objStruct in p_attachOffsetList)
                    {
                        if (m_appVariables.isStopEventRaised)
                        {
                            break;
                        }
                        if (!m_masterAttachmentOffsetHash.ContainsKey(objStruct.m_attachmentId + p_mailBoxId))
                            m_masterAttachmentOffsetHash[objStruct.m_attachmentId + p_mailBoxId] = objStruct;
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
        /// Sets the shared stop flag, which the loops throughout the reader test in order to end
        /// early. Always returns true.
        /// </summary>
        public bool StopProcess()
        {
            raiseStopEvent(true);
            return true;
        }
        /// <summary>
        /// Clears the stop flag so that a new scan or Get* call can run.
        /// </summary>
        public void Reset()
        {
            raiseStopEvent(false);
        }

        /// <summary>
        /// The flag lives on m_appVariables. If that object is null, the exception is logged and
        /// the flag is not set.
        /// </summary>
        internal void raiseStopEvent(bool p_raiseEvent)
        {
            try
            {
                m_appVariables.isStopEventRaised = p_raiseEvent;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Per-kind item events, raised during scans by the raise* methods and by the Get*List
        /// methods.
        /// </summary>
        public event TORTEZA.Reader.Reader2.CalendarFound eventCalendarFound;

        public event TORTEZA.Reader.Reader2.ContactFound eventContactFound;

        public event TORTEZA.Reader.Reader2.TaskFound eventTaskFound;

        public event TORTEZA.Reader.Reader2.NoteFound eventNoteFound;

        public event TORTEZA.Reader.Reader2.JournalFound eventJournalFound;

        /// <summary>
        /// Interface wrapper around readJournal, which logs its own errors; anything that still
        /// escapes is swallowed and null returned.
        /// </summary>
        public JournalItem GetJournal(GetParams p_objGetParams, JournalID p_objJournalID)
        {
            JournalItem objRetNote = null;
            try
            {
                objRetNote = readJournal(p_objJournalID, p_objGetParams);
            }
            catch (Exception)
            {
            }
            finally
            {
            }
            return objRetNote;
        }

        /// <summary>
        /// Wrapper around readNote that returns null on any exception escaping it.
        /// </summary>
        public NoteItem GetNote(GetParams p_objGetParams, NoteID p_objNoteID)
        {
            NoteItem objRetNote = null;
            try
            {
                objRetNote = readNote(p_objNoteID, p_objGetParams);
            }
            catch (Exception)
            {
            }
            finally
            {
            }
            return objRetNote;
        }

        /// <summary>
        /// Wrapper around readTask that returns null on any exception escaping it.
        /// </summary>
        public TaskItem GetTask(GetParams p_objGetParams, TaskID p_objTaskID)
        {
            TaskItem objRetTask = null;
            try
            {
                objRetTask = readTask(p_objTaskID, p_objGetParams);
            }
            catch (Exception)
            {
            }
            finally
            {
            }
            return objRetTask;
        }

        /// <summary>
        /// Wrapper around readContact that returns null on any exception escaping it.
        /// </summary>
        public ContactItem GetContact(GetParams p_objGetParams, ContactID p_objContactID)
        {
            ContactItem objContact = null;
            try
            {
                objContact = readContact(p_objContactID, p_objGetParams);
            }
            catch (Exception)
            {
            }
            finally
            {
            }
            return objContact;
        }

        /// <summary>
        /// Wrapper around readCalendar that returns null on any exception escaping it.
        /// </summary>
        public AppointmentItem GetCalendar(GetParams p_objGetParams, AppointmentID p_objCalendarID)
        {
            AppointmentItem objCalendar = null;
            try
            {
                objCalendar = readCalendar(p_objCalendarID, p_objGetParams);
            }
            catch (Exception)
            {
            }
            finally
            {
            }
            return objCalendar;
        }

        /// <summary>
        /// GetParams overload of GetMail. Unlike the MailID-only overload, EML extraction here
        /// depends on the enumeration mode.
        /// </summary>
        public Mail GetMail(GetParams p_objGetParams, MailID p_objMailId)
        {
            Mail retMail = null;
            try
            {
                retMail = readMail(p_objMailId, p_objGetParams);
            }
            catch (Exception)
            {
            }
            return retMail;
        }

        /// <summary>
        /// Reads each contact ID and raises eventContactFound, counting only the items raised. An
        /// exception ends the loop and returns the count so far, and a null array returns 0.
        /// </summary>
        public uint GetContactList(GetParams p_objGetParams, ContactID[] p_objContactIDs)
        {
            uint uintMsgCnt = 0;
            ContactItem objContactItem = null;
            try
            {
                foreach (ContactID objId in p_objContactIDs)
                {
                    objContactItem = readContact(objId, p_objGetParams);
                    if (objContactItem != null && eventContactFound != null)
                    {
                        eventContactFound(objContactItem);
                        uintMsgCnt++;
                    }
                }
            }
            catch (Exception)
            {
            }
            return uintMsgCnt;
        }

        /// <summary>
        /// Calendar counterpart of GetContactList, raising eventCalendarFound for each appointment
        /// read.
        /// </summary>
        public uint GetCalendarList(GetParams p_objGetParams, AppointmentID[] p_objCalendarIDs)
        {
            uint uintMsgCnt = 0;
            AppointmentItem objCalendarItem = null;
            try
            {
                foreach (AppointmentID objId in p_objCalendarIDs)
                {
                    objCalendarItem = readCalendar(objId, p_objGetParams);
                    if (objCalendarItem != null && eventCalendarFound != null)
                    {
                        eventCalendarFound(objCalendarItem);
                        uintMsgCnt++;
                    }
                }
            }
            catch (Exception)
            {
            }
            return uintMsgCnt;
        }

        /// <summary>
        /// Sticky-note counterpart of GetContactList, raising eventNoteFound for each note read.
        /// </summary>
        public uint GetNoteList(GetParams p_objGetParams, NoteID[] p_objNotesIDs)
        {
            uint uintMsgCnt = 0;
            NoteItem objNoteItem = null;
            try
            {
                foreach (NoteID objId in p_objNotesIDs)
                {
                    objNoteItem = readNote(objId, p_objGetParams);
                    if (objNoteItem != null && eventNoteFound != null)
                    {
                        eventNoteFound(objNoteItem);
                        uintMsgCnt++;
                    }
                }
            }
            catch (Exception)
            {
            }
            return uintMsgCnt;
        }

        /// <summary>
        /// Task counterpart of GetContactList, raising eventTaskFound for each task read.
        /// </summary>
        public uint GetTaskList(GetParams p_objGetParams, TaskID[] p_objTaskIDs)
        {
            uint uintMsgCnt = 0;
            TaskItem objTaskItem = null;
            try
            {
                foreach (TaskID objId in p_objTaskIDs)
                {
                    objTaskItem = readTask(objId, p_objGetParams);
                    if (objTaskItem != null && eventTaskFound != null)
                    {
                        eventTaskFound(objTaskItem);
                        uintMsgCnt++;
                    }
                }
            }
            catch (Exception)
            {
            }
            return uintMsgCnt;
        }

        /// <summary>
        /// Journal counterpart of GetContactList, raising eventJournalFound for each journal item
        /// read.
        /// </summary>
        public uint GetJournalList(GetParams p_objGetParams, JournalID[] p_objJournalIDs)
        {
            uint uintMsgCnt = 0;
            JournalItem objJournalItem = null;
            try
            {
                foreach (JournalID objId in p_objJournalIDs)
                {
                    objJournalItem = readJournal(objId, p_objGetParams);
                    if (objJournalItem != null && eventJournalFound != null)
                    {
                        eventJournalFound(objJournalItem);
                        uintMsgCnt++;
                    }
                }
            }
            catch
            {
            }
            return uintMsgCnt;
        }

        /// <summary>
        /// Wrapper around readDistList that swallows any exception escaping it.
        /// </summary>
        public DistListItem GetDistributionList(GetParams p_objGetParams, DistributionListID p_objDistributionListID)
        {
            DistListItem objRetDistList = null;
            try
            {
                objRetDistList = readDistList(p_objDistributionListID, p_objGetParams);
            }
            catch
            {
            }
            finally
            {
            }
            return objRetDistList;
        }

        /// <summary>
        /// Same steps as readContact. The row is decoded with GetContact and the result is expected
        /// to be a DistListItem. Attachments are tagged as distribution-list attachments.
        /// </summary>
        private DistListItem readDistList(DistributionListID p_objContactId, GetParams p_oGetParams)
        {
            DistListItem retDistList = null;
            string lstrDistList = string.Empty;
            string lstrFolderId = string.Empty;
            string lstrMailBoxId = string.Empty;
            GenericMessageItem retGenericMsgItem = null;
            EdbMessageOffset objMessageOffset = null;
            ArrayList objArrayList = null;
            EdbFolder objFolderId = null;
            AttachFilterOptions objFilter = null;
            try
            {
                if (p_oGetParams != null)
                    objFilter = p_oGetParams.AttachFilter;
                if (p_objContactId != null)
                {
                    lstrDistList = p_objContactId.strDistributionListID;
                    lstrFolderId = p_objContactId.m_objFolderID.m_strFolderID;
                    lstrMailBoxId = p_objContactId.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    if (m_appVariables.isStopEventRaised)
                        return retDistList;
                    if (!string.IsNullOrEmpty(lstrDistList) && !string.IsNullOrEmpty(lstrFolderId) && !string.IsNullOrEmpty(lstrMailBoxId))
                    {
                        objFolderId = findFolder(lstrMailBoxId, lstrFolderId);
                        if (objFolderId != null)
                        {
                            EdbMailbox objMailBox = m_appVariables.hshMailbox[lstrMailBoxId] as EdbMailbox;
                            if (objMailBox != null)
                            {
                                if (objMailBox.m_dtabItems == null)
                                    objFolderId.getViewTable();
                                if (objMailBox.m_dtabItems != null && objMailBox.m_dtabItems.Rows.Count > 0)
                                {
                                    DataRow[] dr = objMailBox.m_dtabItems.Select("Id = '" + lstrDistList.Replace("'", "''") + "'");
                                    if (dr != null && dr.Length > 0)
                                        objFolderId.GetContact(dr[0], out retGenericMsgItem, out objMessageOffset, out objArrayList);
                                }
                            }
                        }
                        if (retGenericMsgItem == null)
                            return null;
                        checkEmbededAttachment(ref retGenericMsgItem, lstrMailBoxId);

                        if (objFolderId != null && objArrayList != null)
                        {
                            raiseAttachmentEventObj(retGenericMsgItem, p_objContactId.m_objFolderID.m_objMailboxId.m_strMailboxID, objFolderId.strFolderID, lstrDistList, objArrayList, IPMClassType.IPM_DISTLIST, objFilter);
                        }
                        retDistList = retGenericMsgItem as DistListItem;
                        retDistList.DistList_ID = p_objContactId;

                        if (objFolderId != null)
                            retDistList.FolderPath = objFolderId.FolderPath;

                        SetFolderTypeInFolderID(ref retDistList.DistList_ID.m_objFolderID, objFolderId.strContainerClass);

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
                lstrDistList = null;
                objMessageOffset = null;
                objFolderId = null;
                objFilter = null;
            }
            return retDistList;
        }

        /// <summary>
        /// Distribution-list counterpart of GetContactList, raising eventDistListFound for each
        /// list read.
        /// </summary>
        public uint GetDistributionItemsList(GetParams p_objGetParams, DistributionListID[] p_objMailId)
        {
            uint uintMsgCnt = 0;
            DistListItem objMail = null;
            try
            {
                foreach (DistributionListID objId in p_objMailId)
                {
                    objMail = readDistList(objId, p_objGetParams);
                    if (objMail != null && eventDistListFound != null)
                    {
                        eventDistListFound(objMail);
                        uintMsgCnt++;
                    }
                }
            }
            catch
            {
            }
            return uintMsgCnt;
        }


        /// <summary>
        /// Reads each mail with the given GetParams and raises eGetMail. Unlike the other list
        /// methods, it checks the stop flag after each read and drops that read's mail.
        /// </summary>
        public uint GetMailList(GetParams p_objGetParams, MailID[] p_objMailId)
        {
            uint uintMsgCnt = 0;
            Mail objMail = null;
            try
            {
                foreach (MailID objId in p_objMailId)
                {
                    objMail = GetMail(p_objGetParams, objId);
                    if (m_appVariables.isStopEventRaised)
                    {
                        break;
                    }
                    if (objMail != null)
                    {
                        if (eGetMail != null)
                        {
                            eGetMail(objMail);
                            uintMsgCnt++;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return uintMsgCnt;
        }

        /// <summary>
        /// GetParams overload of GetFolderItems that goes straight to processFolderItems, which
        /// logs errors and returns 0 on failure.
        /// </summary>
        public uint GetFolderItems(GetParams p_objGetParams, FolderID p_objFolderIds)
        {
            uint uintMsgCnt = 0;
            uintMsgCnt = processFolderItems(p_objFolderIds, p_objGetParams);
            return uintMsgCnt;
        }

        /// <summary>
        /// MemberwiseClone makes a shallow copy. The clone shares m_appVariables, both offset
        /// hashes and the current event subscribers with this instance, so stopping or scanning
        /// through one affects the other.
        /// </summary>
        public object Clone() { return MemberwiseClone(); }
    }
}
