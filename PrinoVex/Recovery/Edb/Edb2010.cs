/*
 * Reads a 2010-format EDB store and reports its mailboxes, folders, items and attachments to
 * subscribers through the Reader2 events. Each instance owns one ApplicationVariables object that
 * the helper, tables, folders and offset hashes all share, and Serialize and DeSerialize save and
 * restore it together with the reader GUID and the two offset hashes, so later lookups can skip a
 * rescan. Scan builds the mailbox and folder tree, either by reading the system, mailbox and
 * folder tables itself or through the helper's advance scan, and then walks it to raise
 * MailboxFound and FolderFound. Folder item requests group rows by message class and route them
 * through per-kind readers, which unwrap embedded messages, raise attachment events and record
 * offsets before the item event fires. A shared stop flag, set by StopProcess and cleared by
 * Reset, is polled throughout so long loops end early.
 */
using System;
using System.Collections;
using System.IO;
using System.Data;
using System.Configuration;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.InteropServices;
using log4net;
using TORTEZA.Reader.Reader2;
using TORTEZA.Reader;
using TORTEZA.DalvoNix;
using TORTEZA.MessagingHelper;
using PrinoVex.Recovery.Edb;
using static PrinoVex.Archiving.Engine.DataAccessLayer;
using TORTEZA.FileSystemItems;
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysReader2Helper;
using TORTEZA.Exceptions;
using EdbEngine;
using System.Linq;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// Implements IEDBEngine, IReader2 and IReader for one EDB file. Public Get methods fetch
    /// single items by ID, list methods raise the matching Found event for each result, and Scan
    /// and the folder-item methods walk whole stores. Most work sits inside try/catch blocks that
    /// log through ObjectHolder.m_objLogFile and return null, false or zero, so callers usually see
    /// a failure as an empty result rather than an exception; the constructors are the clear
    /// exception and let their errors escape.
    /// </summary>
    [Serializable]
    public class Edb2010 : IEDBEngine, IReader2, IReader
    {
        #region Private Data Members

        /// <summary>
        /// Shared state for this reader: paths, page geometry, the table and mailbox maps, the scan
        /// object, flags such as isStopEventRaised, and the helper. The same object is handed to
        /// EdbHelper, DBHash and EdbTable instances, so they all see the same values, and
        /// DeSerialize replaces the whole object with the one read from a saved file.
        /// </summary>
        ApplicationVariables m_appVariables = new ApplicationVariables();

        #endregion

        #region Public Data Members

        /// <summary>
        /// Source EDB path as given to a constructor. Scan copies it into
        /// m_appVariables.m_strEdbPath before reading, so a path set only on the shared state is
        /// overwritten by the next Scan. The deserializing constructor does not assign this field,
        /// so it keeps its empty initial value there.
        /// </summary>
        public string m_strEdbPath = "";
        internal bool m_PreviewAll = false;
        /// <summary>
        /// Running total of folders counted by getTotalFolderCount and its counting helpers. It is
        /// only ever added to in this class, never reset, and it is the divisor of the advance-scan
        /// percentage in readFoldersForAdvanceScan.
        /// </summary>
        internal int m_totalFoldersInEDB = 0;
        /// <summary>
        /// Number of folders finished so far by readFoldersForAdvanceScan; the numerator of that
        /// progress percentage.
        /// </summary>
        internal int m_currentFolderCountInEDB = 0;
        /// <summary>
        /// Backing value of the VerifyUnicode property, true until a caller sets it; nothing else
        /// in this class reads it.
        /// </summary>
        bool g_bVerifyUnicode = true;

        /// <summary>
        /// master hash, all messages are placed here once found and subsequent searches are avoided, ID would be message Id
        /// </summary>
        internal DBHash m_masterMessageOffsetHash = null;
        /// <summary>
        /// Attachment ID to location map. Values are AttachmentOffset objects taken from an item's
        /// offset list or, for embedded messages, EdbMessageOffset objects copied from
        /// m_embededAttachmentOffset, and GetAttachment chooses how to read an attachment by which
        /// of these two types it finds. Entries are written only when the key is absent, so the
        /// first location recorded for an ID is kept.
        /// </summary>
        internal DBHash m_masterAttachmentOffsetHash = null;
        /// <summary>
        /// Scratch table for the item currently being processed. processEmbededAttachment fills it
        /// with attachment ID to EdbMessageOffset for each embedded message, and
        /// checkEmbededAttachment replaces it with a new empty Hashtable on every call, so the
        /// attachment-raising methods must run after checkEmbededAttachment on the same item to
        /// find that item's entries.
        /// </summary>
        internal Hashtable m_embededAttachmentOffset = null;
        /// <summary>
        /// AttachmentFilter options which would be considered for the instance of edb or ost reader
        /// </summary>
        AttachFilterOptions m_AttachFilter;

        /// <summary>
        /// Identity of this reader instance. Its string form is the first part of every MailboxID,
        /// FolderID, item ID and AttachmentID built here and of every .eml file name, and it is
        /// written into and restored from the serialized state.
        /// </summary>
        internal Guid m_GUID;
        /// <summary>
        /// Static log4net logger created for the engine; the methods of this class log through
        /// ObjectHolder.m_objLogFile instead.
        /// </summary>
        internal static ILog m_objLogFile = LogManager.GetLogger("EDB Engine");
        /// <summary>
        /// Property view of m_GUID. The constructors that take a source path assign a new Guid
        /// through it and mirror the value into m_appVariables.m_ReaderGuid, while DeSerialize
        /// assigns the saved one.
        /// </summary>
        public Guid m_ReaderGuid
        {
            get { return m_GUID; }
            set { m_GUID = value; }
        }

        /// <summary>
        /// Backing field of m_strDestFolderPath.
        /// </summary>
        internal string m_strFolderPath;
        /// <summary>
        /// Backing field of m_strSrcFilePath.
        /// </summary>
        internal string m_strSrcFile;
        /// <summary>
        /// Destination folder for generated output such as .eml and .ics files; .eml paths are
        /// built from it in readMail and processMail. The constructors that receive a destination
        /// keep it equal to m_appVariables.m_strDestFolderPath, and Scan refuses to run while it is
        /// null or empty.
        /// </summary>
        public string m_strDestFolderPath
        {
            get { return m_strFolderPath; }
            set { m_strFolderPath = value; }
        }

        /// <summary>
        /// Source file path, set from the EDB path by the constructors that receive one; the
        /// deserializing constructor copies it from the restored shared state.
        /// </summary>
        public string m_strSrcFilePath
        {
            get { return m_strSrcFile; }
            set { m_strSrcFile = value; }
        }
        #endregion

        #region Reader2 Events

        /// <summary>
        /// Delegates behind the public Reader2 events. Each stays null until a subscriber attaches,
        /// and every raise site in this class tests for null first, so with no subscriber an item
        /// may still be read but nothing is reported and the per-kind counts stay zero.
        /// </summary>
        CalendarFound m_calendarFound;
        ContactFound m_contactFound;
        TaskFound m_taskFound;
        NoteFound m_noteFound;
        JournalFound m_journalFound;
        MailboxFound m_mailboxFound;
        FolderFound m_folderFound;
        MailFound m_mailFound;
        AttachmentFound m_attachmentFound;
        UpdatePercentage m_updatePercentage;
        FolderItemsCompletion m_folderItemsCompletion;
        DistributionListFound m_distListFound;

        #endregion

        #region Private Methods

        /// <summary>
        /// Minimal constructor: it validates the key and prepares logging, the DBPath setting, the
        /// helper and both offset hashes. Paths, page size and reader GUID stay unset, so Scan
        /// returns false at once until a destination folder is assigned through
        /// m_strDestFolderPath.
        /// </summary>
        public Edb2010(string p_strkey)
        {
            // The key is required: a null or empty key throws ArgumentNullException, and any value
            // other than the fixed brace-wrapped string built in the next test throws a plain
            // Exception, so no instance exists without it. Every constructor repeats this check
            // first.
            if (string.IsNullOrEmpty(p_strkey))
            {
                throw new ArgumentNullException(p_strkey);
            }
            if (!("{"+"01B5D572-D8B6-4ae0-95A2-01AA812F54B4"+"}").Equals(p_strkey))
            {
                throw new Exception();
            }
            // Stores the EXCHANGE2010 format identifier in the shared state as an int obtained
            // through GetHashCode.
            m_appVariables.m_formatVersion = FormatVersion.EXCHANGE2010.GetHashCode();
            // Loads log4net settings from the application configuration file; each constructor
            // repeats this call.
            log4net.Config.XmlConfigurator.Configure();

            // DBPath comes from the DBPath app setting when one is present; otherwise the value
            // already held by ApplicationVariables stays.
            if (System.Configuration.ConfigurationManager.AppSettings["DBPath"] != null)
            {
                m_appVariables.DBPath = System.Configuration.ConfigurationManager.AppSettings["DBPath"].ToString();
            }

            // The helper receives the shared state object itself, so it sees DBPath and the format
            // version set above and any later change to them.
            m_appVariables.m_objHelper = new EdbHelper(m_appVariables);

            // Two DBHash stores bound to the shared state: one named EDBMESSAGEOFFSET for message
            // offsets and one named ATTACHMENTOFFSET for attachment offsets.
            m_masterMessageOffsetHash = new DBHash(m_appVariables, "EDBMESSAGEOFFSET");

            m_masterAttachmentOffsetHash = new DBHash(m_appVariables, "ATTACHMENTOFFSET");
        }

        /// <summary>
        /// Builds a reader for an EDB path on disk. It assigns a new reader GUID, records source
        /// and destination paths in both the fields and the shared state, derives the companion
        /// .stm path, and sets the page geometry from p_edbPageSize before creating the helper and
        /// the two offset hashes.
        /// </summary>
        public Edb2010(string p_strEdbPath, string p_strDestFolderPath, int p_edbPageSize, string p_strkey)
        {
            // Same key check as the other constructors.
            if (string.IsNullOrEmpty(p_strkey))
            {
                throw new ArgumentNullException(p_strkey);
            }
            if (!("{"+"01B5D572-D8B6-4ae0-95A2-01AA812F54B4"+"}").Equals(p_strkey))
            {
                throw new Exception();
            }

            m_appVariables.m_formatVersion = FormatVersion.EXCHANGE2010.GetHashCode();

            //Generate GUID for the reader instance.
            m_ReaderGuid = Guid.NewGuid();
            // The GUID is mirrored into the shared state so code holding only m_appVariables uses
            // the same identity.
            m_appVariables.m_ReaderGuid = m_ReaderGuid;

            //assign the destination file path.
            m_appVariables.m_strDestFolderPath = p_strDestFolderPath;
            // The destination is stored both in the shared state and in this reader's own field;
            // readMail and processMail build .eml paths from the field.
            m_strDestFolderPath = p_strDestFolderPath;

            //Edb file path
            m_strEdbPath = p_strEdbPath;
            m_strSrcFilePath = p_strEdbPath;
            m_appVariables.m_strEdbPath = p_strEdbPath;
            // The .stm path is the EDB path with .edb swapped for .stm in the file name, lower
            // case tested first. For example C:\Data\Priv1.edb gives C:\Data\Priv1.stm and
            // D:\X\MB.EDB gives D:\X\MB.STM, while a mixed-case name such as A.Edb matches neither
            // test and keeps its name. Replace swaps every occurrence in the file name, not only
            // the last one.
            String strDirecoryPath = Path.GetDirectoryName(p_strEdbPath);
            String strFileName = Path.GetFileName(p_strEdbPath);
            if (strFileName.Contains(".edb"))
            {
                strFileName = strFileName.Replace(".edb", ".stm");
            }
            else if (strFileName.Contains(".EDB"))
            {
                strFileName = strFileName.Replace(".EDB", ".STM");
            }

            //stream file path
            m_appVariables.strStmPath = strDirecoryPath + "\\" + strFileName;

            //page size
            m_appVariables.m_intPageSize = p_edbPageSize;
            // The header size is fixed at 80 and the body size is the page size minus it: a
            // 32768-byte page leaves 32688 bytes and an 8192-byte page leaves 8112. A page size of
            // 80 or less would make the body size zero or negative.
            m_appVariables.m_intHeaderSize = 80;

            m_appVariables.m_intPgBodySize = m_appVariables.m_intPageSize - m_appVariables.m_intHeaderSize;

            // Logging, DBPath, helper and hashes are set up exactly as in the key-only
            // constructor, after the paths and page geometry so the helper sees them in the shared
            // state.
            log4net.Config.XmlConfigurator.Configure();

            if (System.Configuration.ConfigurationManager.AppSettings["DBPath"] != null)
            {
                m_appVariables.DBPath = System.Configuration.ConfigurationManager.AppSettings["DBPath"].ToString();
            }

            m_appVariables.m_objHelper = new EdbHelper(m_appVariables);

            m_masterMessageOffsetHash = new DBHash(m_appVariables, "EDBMESSAGEOFFSET");

            m_masterAttachmentOffsetHash = new DBHash(m_appVariables, "ATTACHMENTOFFSET");

        }

        /// <summary>
        /// Builds a reader from a CreateParam. When the parameter carries a file object, its actual
        /// size, offsets and sizes are copied into the shared state first through
        /// AssignFileSysParams; everything else matches the path constructor, with source and
        /// destination taken from the parameter.
        /// </summary>
        public Edb2010(CreateParam p_objCreateParam, int p_edbPageSize, string p_strkey)
        {
            if (string.IsNullOrEmpty(p_strkey))
            {
                throw new ArgumentNullException(p_strkey);
            }
            if (!("{"+"01B5D572-D8B6-4ae0-95A2-01AA812F54B4"+"}").Equals(p_strkey))
            {
                throw new Exception();
            }

            // With no file object, m_lngFileSize, m_lngOffsets and m_lngSizes keep their
            // ApplicationVariables defaults.
            if (null != p_objCreateParam.m_objFileObject)
            {
                AssignFileSysParams(p_objCreateParam);
            }

            // From here the steps mirror the path constructor: GUID, paths, .stm path, page
            // geometry, logging, DBPath, helper and hashes.
            m_appVariables.m_formatVersion = FormatVersion.EXCHANGE2010.GetHashCode();

            //Generate GUID for the reader instance.
            m_ReaderGuid = Guid.NewGuid();
            m_appVariables.m_ReaderGuid = m_ReaderGuid;

            //assign the destination file path.
            m_appVariables.m_strDestFolderPath = p_objCreateParam.m_strDestinationPath;
            m_strDestFolderPath = p_objCreateParam.m_strDestinationPath;

            //Edb file path
            m_strEdbPath = p_objCreateParam.m_strSourcePath;
            m_strSrcFilePath = p_objCreateParam.m_strSourcePath;
            m_appVariables.m_strEdbPath = p_objCreateParam.m_strSourcePath;
            // Same .stm derivation as the path constructor: only an exact .edb or .EDB in the file
            // name is swapped.
            String strDirecoryPath = Path.GetDirectoryName(p_objCreateParam.m_strSourcePath);
            String strFileName = Path.GetFileName(p_objCreateParam.m_strSourcePath);
            if (strFileName.Contains(".edb"))
            {
                strFileName = strFileName.Replace(".edb", ".stm");
            }
            else if (strFileName.Contains(".EDB"))
            {
                strFileName = strFileName.Replace(".EDB", ".STM");
            }

            //stream file path
            m_appVariables.strStmPath = strDirecoryPath + "\\" + strFileName;

            //page size
            m_appVariables.m_intPageSize = p_edbPageSize;
            // Same fixed 80 header size, so the body size is p_edbPageSize minus 80.
            m_appVariables.m_intHeaderSize = 80;

            m_appVariables.m_intPgBodySize = m_appVariables.m_intPageSize - m_appVariables.m_intHeaderSize;

            log4net.Config.XmlConfigurator.Configure();

            if (System.Configuration.ConfigurationManager.AppSettings["DBPath"] != null)
            {
                m_appVariables.DBPath = System.Configuration.ConfigurationManager.AppSettings["DBPath"].ToString();
            }

            m_appVariables.m_objHelper = new EdbHelper(m_appVariables);

            m_masterMessageOffsetHash = new DBHash(m_appVariables, "EDBMESSAGEOFFSET");

            m_masterAttachmentOffsetHash = new DBHash(m_appVariables, "ATTACHMENTOFFSET");
        }

        /// <summary>
        /// Copies ActualSize, Offsets and Sizes from the parameter's file object into the shared
        /// state. The cast requires the object to be an EDBFile; any other type throws
        /// InvalidCastException, which nothing here catches, so the constructor fails.
        /// </summary>
        private void AssignFileSysParams(CreateParam p_objCreateParam)
        {
            EDBFile objFile = null;
            objFile = (EDBFile)p_objCreateParam.m_objFileObject;
            m_appVariables.m_lngFileSize = objFile.ActualSize;
            m_appVariables.m_lngOffsets = objFile.Offsets;
            m_appVariables.m_lngSizes = objFile.Sizes;
        }

        /// <summary>
        /// Rebuilds a reader from a file written by Serialize. The page geometry set first lives on
        /// the ApplicationVariables object that DeSerialize then replaces, so the saved values win
        /// when the file loads; destination and source from the parameters are applied afterwards,
        /// and the DBPath setting still overrides the saved one. No new reader GUID is made here:
        /// it comes from the file, and stays unassigned if the file is missing.
        /// </summary>
        public Edb2010(DeSerialiseParams p_objDeSerialiseParams, int p_edbPageSize, string p_strkey)
        {
            if (string.IsNullOrEmpty(p_strkey))
            {
                throw new ArgumentNullException(p_strkey);
            }
            if (!("{"+"01B5D572-D8B6-4ae0-95A2-01AA812F54B4"+"}").Equals(p_strkey))
            {
                throw new Exception();
            }

            // These page values only last if DeSerialize does not replace the state object, for
            // example when the file does not exist.
            m_appVariables.m_formatVersion = FormatVersion.EXCHANGE2010.GetHashCode();

            //page size
            m_appVariables.m_intPageSize = p_edbPageSize;
            m_appVariables.m_intHeaderSize = 80;

            m_appVariables.m_intPgBodySize = m_appVariables.m_intPageSize - m_appVariables.m_intHeaderSize;

            // Logging is configured before the DeSerialize call that follows; that call's return
            // value is ignored, so construction goes on with whatever state it left, restored or
            // not.
            log4net.Config.XmlConfigurator.Configure();

            // Reserialize the binary file
            DeSerialize(p_objDeSerialiseParams.m_strDeserialiseFilePath);

            //assign the destination file path.
            if (!string.IsNullOrEmpty(p_objDeSerialiseParams.m_strDestinationPath) &&
                Directory.Exists(p_objDeSerialiseParams.m_strDestinationPath))
            {
                // The parameter replaces the destination only when it names an existing directory;
                // otherwise output goes to a CDTPL folder under the user's roaming application
                // data folder, even if the restored state already held a valid path.
                m_appVariables.m_strDestFolderPath = p_objDeSerialiseParams.m_strDestinationPath;
            }
            else
            {
                // Backslash join: with application data at C:\Users\U\AppData\Roaming this gives
                // C:\Users\U\AppData\Roaming\CDTPL; the folder is not created here.
                m_appVariables.m_strDestFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\CDTPL";
            }

            //Assign Destination file path
            m_strDestFolderPath = m_appVariables.m_strDestFolderPath;

            //Edb file path
            if (!string.IsNullOrEmpty(p_objDeSerialiseParams.m_strSourcePath))
            {
                // An empty source path keeps the EDB path restored from the file.
                m_appVariables.m_strEdbPath = p_objDeSerialiseParams.m_strSourcePath;
            }
            // m_strSrcFilePath follows the shared state's EDB path; the m_strEdbPath field is not
            // touched by this constructor.
            m_strSrcFilePath = m_appVariables.m_strEdbPath;

            // The configured DBPath overrides the restored one, and the helper and both offset
            // hashes are rebuilt on the restored shared state.
            if (System.Configuration.ConfigurationManager.AppSettings["DBPath"] != null)
            {
                m_appVariables.DBPath = System.Configuration.ConfigurationManager.AppSettings["DBPath"].ToString();
            }

            m_appVariables.m_objHelper = new EdbHelper(m_appVariables);

            m_masterMessageOffsetHash = new DBHash(m_appVariables, "EDBMESSAGEOFFSET");

            m_masterAttachmentOffsetHash = new DBHash(m_appVariables, "ATTACHMENTOFFSET");
        }

        /// <summary>
        /// Saves reader state to f_filePath with BinaryFormatter in a fixed order: reader subtype
        /// string, reader GUID, message offset hash, attachment offset hash, then the
        /// ApplicationVariables object. DeSerialize reads the same five objects in the same order,
        /// so the two methods must change together. Returns false for an empty path or a failure
        /// before the last object; a failure on the last object is only logged and true is still
        /// returned. The stream is closed in finally.
        /// </summary>
        public bool Serialize(string f_filePath)
        {
            Stream stream = null;
            try
            {
                BinaryFormatter formatter = new BinaryFormatter();
                if (string.IsNullOrEmpty(f_filePath))
                {
                    return false;
                }

                // FileMode.Create truncates an existing file, so an earlier save at the same path
                // is replaced.
                stream = File.Open(f_filePath, FileMode.Create);
                // The subtype string is written first; DeSerialize reads it back to move past it.
                formatter.Serialize(stream, GetReaderSubType());

                formatter.Serialize(stream, m_ReaderGuid);

                formatter.Serialize(stream, m_masterMessageOffsetHash);

                formatter.Serialize(stream, m_masterAttachmentOffsetHash);

                // The stream, E01 and VMDK stream references, the helper and the database manager
                // are cleared before the state object is written, so none of them become part of
                // the saved graph.
                m_appVariables.m_objStream = null;
                m_appVariables.m_objE01Stream = null;
                m_appVariables.m_objVMDKStream = null;
                m_appVariables.m_objHelper = null;
                m_appVariables.dbManager = null;
                // If writing the state object fails, the file ends after four objects, and a later
                // DeSerialize of it fails on the fifth read and keeps its previous state.
                try
                {
                    formatter.Serialize(stream, m_appVariables);
                }
                catch (Exception exp)
                {
                    ObjectHolder.m_objLogFile.Error(exp.Message);
                    ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
                }
                // Afterwards a new StreamObject, helper, DbObjects and DatabaseManager take the
                // place of the cleared references, the DatabaseManager opened on DBPath as an EDB
                // store; the E01 and VMDK stream fields stay null from here on.
                m_appVariables.m_objStream = new StreamObject();
                m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
                m_appVariables.m_objDB = new DbObjects();
                m_appVariables.dbManager = new DatabaseManager(m_appVariables.DBPath, StoreType.EDB);
                return true;
            }
            catch (Exception exc)
            {
                ObjectHolder.m_objLogFile.Error(exc.Message);
                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
                return false;
            }
            finally
            {
                // The file is closed whether or not serialization succeeded.
                if (stream != null)
                {
                    stream.Close();
                }
            }
        }

        /// <summary>
        /// Restores state written by Serialize. The current ApplicationVariables is kept aside, the
        /// state fields are cleared, and subtype, GUID, both offset hashes and the state object are
        /// read in Serialize's order. A new StreamObject and helper are attached and the stop flag
        /// is cleared. Returns true only when the restored state comes from an advance scan and its
        /// DBPath file exists, in which case a DatabaseManager is opened on it; otherwise it
        /// returns false even though the state was loaded.
        /// </summary>
        public bool DeSerialize(string f_filePath)
        {
            Stream stream = null;
            bool bRetVal = false;
            ApplicationVariables objPrevAppVariables = m_appVariables;
            try
            {
                BinaryFormatter formatter = new BinaryFormatter();
                // SavedStateBinder becomes the formatter's binder, so resolving the saved type
                // names to types goes through it.
                formatter.Binder = new SavedStateBinder();
                // An empty or missing path returns false before any field is touched, leaving the
                // reader as it was.
                if (string.IsNullOrEmpty(f_filePath))
                {
                    return false;
                }

                if (!File.Exists(f_filePath))
                {
                    return false;
                }

                // From here a failure can leave fields null; the catch restores only
                // m_appVariables, while the two hashes keep whatever was read or stay null.
                m_appVariables = null;
                m_masterMessageOffsetHash = null;
                m_masterAttachmentOffsetHash = null;

                stream = File.Open(f_filePath, FileMode.Open);

                // The subtype string is read only to move the stream past it; its value is not
                // compared with GetReaderSubType.
                string strReaderSubType = (string)formatter.Deserialize(stream);

                m_ReaderGuid = (Guid)formatter.Deserialize(stream);

                m_masterMessageOffsetHash = (DBHash)formatter.Deserialize(stream);

                m_masterAttachmentOffsetHash = (DBHash)formatter.Deserialize(stream);

                m_appVariables = (ApplicationVariables)formatter.Deserialize(stream);

                // A fresh StreamObject replaces the stream reference that Serialize cleared before
                // saving.
                m_appVariables.m_objStream = new StreamObject();

                if (File.Exists(m_appVariables.DBPath))
                {
                    ExceptionHolder objExceptionHolder = new ExceptionHolder();
                }

                // The stop flag is cleared on the restored state, which may have been saved while
                // a stop was in effect.
                raiseStopEvent(false);

                // A new helper bound to the restored state replaces the one Serialize cleared.
                m_appVariables.m_objHelper = new EdbHelper(m_appVariables);

                // Only state from an advance scan needs the local database at DBPath; for any
                // other state the result is false with the state still loaded.
                if (m_appVariables.m_bIsAdvanceScan)
                {
                    if (File.Exists(m_appVariables.DBPath))
                    {
                        m_appVariables.dbManager = new DatabaseManager(m_appVariables.DBPath, StoreType.EDB);
                        bRetVal = true;
                    }
                    else
                    {
                        bRetVal = false;
                    }
                }
                return bRetVal;
            }
            catch (Exception exc)
            {
                ObjectHolder.m_objLogFile.Error(exc.Message);
                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
                // Only the state object is put back on failure; the reader GUID and offset hashes
                // keep whatever the failed read left in them.
                if (null == m_appVariables)
                {
                    m_appVariables = objPrevAppVariables;
                }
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
        /// Get all mailboxes supported by the reader
        /// </summary>
        /// <returns> Returns the total number of mailboxes fetched by the reader</returns>
        public uint GetAllMailBoxes()
        {
            // Counts only mailboxes actually reported: with no MailboxFound subscriber nothing is
            // raised and 0 is returned. A public-folder store reports its single EDBPublicFolder,
            // kept at key 0, as one mailbox flagged m_isPublicStore; a private store reports every
            // entry of hshMailbox in the Hashtable's enumeration order, with no filtering by name.
            uint ui32NumOfMailboxes = 0;

            try
            {
                if (m_appVariables.isPublicFolderScan)
                {
                    // The public folder object is stored at key 0 by Scan; a missing entry gives
                    // null and nothing is reported.
                    EDBPublicFolder objPF = (EDBPublicFolder)m_appVariables.hshEDBPublicFolder[0];
                    if (null != objPF)
                    {
                        if (null != m_mailboxFound)
                        {
                            TORTEZA.DalvoNix.Mailbox objMailbox =
                                new TORTEZA.DalvoNix.Mailbox(new TORTEZA.DalvoNix.MailboxID(m_ReaderGuid.ToString(),
                                    objPF.strPublicFolderId), objPF.Name);
                            objMailbox.m_isPublicStore = true;
                            m_mailboxFound(objMailbox);
                            ui32NumOfMailboxes++;
                        }
                    }
                }
                else
                {
                    // Each mailbox becomes a MailboxID built from the reader GUID and the
                    // mailbox's own ID, so IDs from different reader instances do not collide.
                    foreach (string mailBoxKey in m_appVariables.hshMailbox.Keys)
                    {
                        EdbMailbox mailbox = (EdbMailbox)m_appVariables.hshMailbox[mailBoxKey];
                        if (null != m_mailboxFound)
                        {
                            Mailbox objMailbox = new Mailbox(new MailboxID(m_ReaderGuid.ToString(),
                                mailbox.strMailBoxId), mailbox.strMailBoxName);
                            m_mailboxFound(objMailbox);
                            ui32NumOfMailboxes++;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                ObjectHolder.m_objLogFile.Error(exc.Message);
                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
            }

            return ui32NumOfMailboxes;
        }

        /// <summary>
        /// Get all folders for the mentioned mailbox
        /// </summary>
        /// <param name="p_objMailBoxId">MailboxId</param>
        /// <returns></returns>
        public uint GetAllFolders(MailboxID p_objMailBoxId)
        {
            // The returned count stays 0; folders are reported through FolderFound events raised
            // by readMailboxFolders. The arguments are the store kind, false for advance scan so
            // no folder counting happens, true for the deserialize flag so only the given mailbox
            // key is walked and no MailboxFound event fires, and the requested mailbox ID as that
            // key.
            uint ui32NumOfFolders = 0;
            try
            {
                readMailboxFolders(m_appVariables.isPublicFolderScan, false, true, p_objMailBoxId.m_strMailboxID);
            }
            catch (Exception exc)
            {
                ObjectHolder.m_objLogFile.Error(exc.Message);
                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
            }
            return ui32NumOfFolders;
        }

        /// <summary>
        /// Gets the detailed information of the particular attachment.
        /// </summary>
        /// <param name="p_attachmentID">AttachmentID which is to be fetched</param>
        /// <returns>Returns the attachment in the form of an attachment Object</returns>
        public Attachment GetAttachment(AttachmentID p_attachmentID)
        {
            // Resolves an AttachmentID to an Attachment. A known ID is read through the location
            // stored for it in m_masterAttachmentOffsetHash; an unknown one is read from a body
            // table chosen from page size and store kind. A found attachment gets the requested
            // ID, and an embedded message is unwrapped to its Mail object with its own embedded
            // attachments processed. Returns null for a null ID, a failed read, a stop request on
            // the offset path, or any exception.
            Attachment objAttachment = null;

            try
            {
                if (null != p_attachmentID)
                {
                    object value = m_masterAttachmentOffsetHash[p_attachmentID.m_strAttachmentID];
                    if (null != value)
                    {
                        // Dispatches on the simple runtime type name in upper case, so an
                        // AttachmentOffset value gives ATTACHMENTOFFSET and an EdbMessageOffset
                        // value gives EDBMESSAGEOFFSET; any other type matches neither case and
                        // the result stays null.
                        switch (value.GetType().Name.ToUpper())
                        {
                            case "ATTACHMENTOFFSET":
                                AttachmentOffset objAttachmentOffset = value as AttachmentOffset;
                                if (null != objAttachmentOffset)
                                {
                                    // The stop flag is honoured only on this branch; the other
                                    // branches read regardless.
                                    if (m_appVariables.isStopEventRaised == true)
                                    {
                                        return objAttachment;
                                    }
                                    //Fetch the attachment, If not call getMessage and populate
                                    if (!EdbAttachment.GetAttachment(objAttachmentOffset.m_attachmentId, false,
                                       objAttachmentOffset.m_TableName, out objAttachment, m_appVariables))
                                    {
                                        // A failed read on this path discards any partial
                                        // attachment the reader produced.
                                        objAttachment = null;
                                    }
                                }
                                break;
                            case "EDBMESSAGEOFFSET":
                                EdbMessageOffset objEdbMessageOffset = value as EdbMessageOffset;
                                if (null != objEdbMessageOffset)
                                {
                                    // A message location whose table is Msg is read from table
                                    // 1-23; any other table name is passed on as stored.
                                    if (objEdbMessageOffset.m_TableName == "Msg")
                                    {
                                        EdbAttachment.GetAttachment(p_attachmentID.m_strAttachmentID, false, "1-23",
                                                            out objAttachment, m_appVariables);
                                    }
                                    else
                                    {
                                        EdbAttachment.GetAttachment(p_attachmentID.m_strAttachmentID, false, objEdbMessageOffset.m_TableName,
                                                            out objAttachment, m_appVariables);
                                    }
                                }
                                break;
                        }
                    }
                    else
                    {
                        // With no stored location the body table is derived: for a 32768-byte page
                        // it is Body- plus the formatted folder ID in a public-folder scan or the
                        // formatted mailbox ID otherwise, and for any other page size it is Msg,
                        // which is then read from table 1-23 as above.
                        string f_strFolderId = p_attachmentID.m_objItemID.m_objFolderID.m_strFolderID;
                        string strBodyTable = null;
                        string strMailBoxId = p_attachmentID.m_objItemID.m_objFolderID.m_objMailboxId.m_strMailboxID;
                        if (m_appVariables.m_intPageSize == 32768)
                        {
                            if (m_appVariables.isPublicFolderScan)
                            {
                                strBodyTable = "Body-" + EdbMailbox.GetFormattedId(f_strFolderId);
                            }
                            else
                            {
                                strBodyTable = "Body-" + EdbMailbox.GetFormattedId(strMailBoxId);
                            }
                        }
                        else
                        {
                            strBodyTable = "Msg";
                        }

                        //Fetch the attachment, If not call getMessage and populate
                        if (strBodyTable == "Msg")
                        {
                            EdbAttachment.GetAttachment(p_attachmentID.m_strAttachmentID, false, "1-23",
                                                                out objAttachment, m_appVariables);
                        }
                        else
                        {
                            EdbAttachment.GetAttachment(p_attachmentID.m_strAttachmentID, false, strBodyTable,
                                                                out  objAttachment, m_appVariables);
                        }
                    }

                    // If attachment is not empty
                    if (null != objAttachment)
                    {
                        // The requested ID replaces whatever ID the read produced, so the result
                        // always carries the caller's location data.
                        objAttachment.Attachment_ID = p_attachmentID;

                        // If we wish to see if the attachment is a message
                        if (objAttachment.IsEmbeded)
                        {
                            // The read returns an embedded message wrapped in an EmailItemWorker
                            // and only its m_oMail is kept. If the wrapper has another type the
                            // cast throws, the catch logs it, and the attachment is still returned
                            // with its ID set.
                            objAttachment.EmbeddedMessage =
                                      (object)((EmailItemWorker)objAttachment.EmbeddedMessage).m_oMail;
                            GenericMessageItem objEmbeddedItem = objAttachment.EmbeddedMessage as GenericMessageItem;
                            // The embedded mail's own attachments are unwrapped the same way,
                            // which also refreshes m_embededAttachmentOffset for it.
                            checkEmbededAttachment(ref objEmbeddedItem);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                ObjectHolder.m_objLogFile.Error(exc.Message);
                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
            }
            return objAttachment;
        }

        /// <summary>
        /// Get the attachments from a list of attachment Ids
        /// </summary>
        /// <param name="p_objAttachmentIds"></param>
        /// <returns></returns>
        public uint GetAttachmentsFromAttachmentIds(AttachmentID[] p_objAttachmentIds)
        {
            // Fetches each listed attachment with GetAttachment and raises AttachmentFound for it.
            // Nothing happens and 0 is returned when there is no subscriber or the array is null
            // or empty. Null IDs are skipped and the stop flag ends the loop; the event is raised
            // and counted even when GetAttachment returned null, so the result counts IDs handled
            // rather than attachments found.
            uint uiAttachmentCnt = 0;
            try
            {
                if ((null != m_attachmentFound) && (null != p_objAttachmentIds)
                    && (p_objAttachmentIds.Length != 0))
                {
                    foreach (AttachmentID itemId in p_objAttachmentIds)
                    {
                        if (true == m_appVariables.isStopEventRaised)
                        {
                            break;
                        }

                        if (null != itemId)
                        {
                            // An error on one ID is logged and the loop moves on to the next.
                            try
                            {
                                Attachment attachment = null;
                                attachment = GetAttachment(itemId);
                                //Raise the Attachment found event
                                m_attachmentFound(attachment);
                                attachment = null;
                                uiAttachmentCnt++;
                            }
                            catch (Exception exc)
                            {
                                ObjectHolder.m_objLogFile.Error(exc.Message);
                                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                ObjectHolder.m_objLogFile.Error(exc.Message);
                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
                return 0;
            }

            return uiAttachmentCnt;
        }

        /// <summary>
        /// Reads one journal item by JournalID. The folder is found from the mailbox and folder
        /// IDs, its view table is loaded on first use, and the row whose Id equals the journal ID
        /// goes to the folder's GetJournal. The item then has its embedded attachments unwrapped,
        /// attachment events raised, and its ID, folder path and folder type set. Returns null when
        /// the ID is null or incomplete, a stop is pending, the row is absent, or an error occurs.
        /// </summary>
        private JournalItem readJournal(JournalID p_objJournalId, GetParams p_oGetParams)
        {
            JournalItem returnItem = null;
            String strItemId = string.Empty;
            String strFolderId = string.Empty;
            String strMailboxId = string.Empty;
            EdbMessageOffset edbMessageOffset = null;
            EdbFolder edbFolder = null;
            AttachFilterOptions objAttachFilter = null;
            GenericMessageItem objJournalItem = null;
            ArrayList f_tortezaAttachmentIdTable = null;

            try
            {
                // Only the attachment filter is taken from GetParams here; journals get no date
                // filtering.
                if (p_oGetParams != null)
                {
                    objAttachFilter = p_oGetParams.AttachFilter;
                }
                if (null != p_objJournalId)
                {
                    strItemId = p_objJournalId.strJournalID;
                    strFolderId = p_objJournalId.m_objFolderID.m_strFolderID;
                    strMailboxId = p_objJournalId.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    // A pending stop returns null before any lookup.
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        return returnItem;
                    }
                    // All three ID parts must be non-empty; otherwise nothing is looked up and
                    // null is returned.
                    if (!string.IsNullOrEmpty(strItemId)
                        && !string.IsNullOrEmpty(strFolderId)
                        && !string.IsNullOrEmpty(strMailboxId))
                    {
                        //Find the folder to which the email message belongs to
                        edbFolder = findFolder(strMailboxId, strFolderId);
                        if (null != edbFolder)
                        {
                            //Get the folder item table
                            if (null == edbFolder.m_dtabItems)
                            {
                                // The view table is loaded lazily and kept on the folder for later
                                // lookups, until large-file mode clears it at the end of a folder
                                // scan.
                                edbFolder.getViewTable();
                            }

                            //If there are items in the folder. Assign them to the table.
                            if (null != edbFolder.m_dtabItems)
                            {
                                if (edbFolder.m_dtabItems.Rows.Count > 0)
                                {
                                    // Single quotes in the ID are doubled for DataTable filter
                                    // syntax, so an ID a'b gives the filter Id = 'a''b'; only the
                                    // first matching row is used.
                                    DataRow[] foundRows = edbFolder.m_dtabItems.Select("Id = '" + strItemId.Replace("'", "''") + "'");
                                    if (null != foundRows)
                                    {
                                        if (foundRows.Length > 0)
                                        {
                                            edbFolder.GetJournal(foundRows[0], out objJournalItem, out edbMessageOffset, out f_tortezaAttachmentIdTable);
                                        }
                                    }
                                }
                            }
                        }
                        // Returning here also covers a missing folder, because no item can be read
                        // without one, so edbFolder is non-null in the steps below.
                        if (null == objJournalItem)
                        {
                            return null;
                        }
                        // This must precede the attachment events: it refills
                        // m_embededAttachmentOffset, which raiseAttachmentEventObj reads for
                        // embedded attachments.
                        checkEmbededAttachment(ref objJournalItem);

                        //Raise the events for attachments
                        if (null != edbFolder)
                        {
                            if (null != f_tortezaAttachmentIdTable)
                            {
                                // Attachment events fire only when the reader returned an offset
                                // list, and their IDs carry the TYPE_JOURNAL item type.
                                raiseAttachmentEventObj(objJournalItem,
                                                     p_objJournalId.m_objFolderID.m_objMailboxId.m_strMailboxID,
                                                     edbFolder.strFolderID, strItemId, f_tortezaAttachmentIdTable, IPMClassType.TYPE_JOURNAL, objAttachFilter);
                            }
                        }

                        // The as cast gives null if GetJournal produced another item type; the
                        // next assignment then throws into the catch and null is returned.
                        returnItem = objJournalItem as JournalItem;

                        returnItem.Journal_ID = p_objJournalId;
                        if (null != edbFolder)
                        {
                            returnItem.FolderPath = edbFolder.FolderPath;
                        }

                        FolderID objFolderId = returnItem.Journal_ID.m_objFolderID;
                        // Sets the folder type on the ID's FolderID from the folder's container
                        // class, Mail for any class outside the known IPF values.
                        SetFolderTypeInFolderID(ref objFolderId, edbFolder.strContainerClass);

                    }
                }

            }
            catch (Exception exc)
            {
                ObjectHolder.m_objLogFile.Error(exc.Message);
                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
            }
            finally
            {
                // The finally block only drops local references; it has no effect on the returned
                // item.
                strItemId = null;
                edbMessageOffset = null;
                edbFolder = null;
                objAttachFilter = null;
            }

            return returnItem;
        }

        /// <summary>
        /// Reads one sticky note by NoteID with the same folder lookup and row search as
        /// readJournal, using the folder's GetNote and the TYPE_STCKY item type for attachment IDs.
        /// No date filter is applied.
        /// </summary>
        private NoteItem readNote(NoteID p_objNoteId, GetParams p_oGetParams)
        {
            NoteItem returnItem = null;

            String strItemId = string.Empty;
            String strFolderId = string.Empty;
            String strMailboxId = string.Empty;
            GenericMessageItem objNoteItem = null;
            EdbMessageOffset edbMessageOffset = null;
            ArrayList objBodyReferenceOffsetArray = null;
            EdbFolder edbFolder = null;
            AttachFilterOptions objAttachFilter = null;

            try
            {
                if (p_oGetParams != null)
                {
                    // Only the attachment filter is used from GetParams.
                    objAttachFilter = p_oGetParams.AttachFilter;
                }
                if (null != p_objNoteId)
                {
                    strItemId = p_objNoteId.strNoteID;
                    strFolderId = p_objNoteId.m_objFolderID.m_strFolderID;
                    strMailboxId = p_objNoteId.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        return returnItem;
                    }
                    // Same three-part ID check and lazy view-table load as readJournal.
                    if (!string.IsNullOrEmpty(strItemId)
                        && !string.IsNullOrEmpty(strFolderId)
                        && !string.IsNullOrEmpty(strMailboxId))
                    {
                        //Find the folder to which the email message belongs to
                        edbFolder = findFolder(strMailboxId, strFolderId);
                        if (null != edbFolder)
                        {
                            //Get the folder item table
                            if (null == edbFolder.m_dtabItems)
                            {
                                edbFolder.getViewTable();
                            }

                            //If there are items in the folder. Assign them to the table.
                            if (null != edbFolder.m_dtabItems)
                            {
                                if (edbFolder.m_dtabItems.Rows.Count > 0)
                                {
                                    // Quotes doubled as in readJournal; the first matching row is
                                    // read.
                                    DataRow[] foundRows = edbFolder.m_dtabItems.Select("Id = '" + strItemId.Replace("'", "''") + "'");
                                    if (null != foundRows)
                                    {
                                        if (foundRows.Length > 0)
                                        {
                                            edbFolder.GetNote(foundRows[0], out objNoteItem, out edbMessageOffset, out objBodyReferenceOffsetArray);
                                        }
                                    }
                                }
                            }
                        }
                        // Unwrapping embedded attachments refreshes m_embededAttachmentOffset
                        // before the attachment events below read it.
                        checkEmbededAttachment(ref objNoteItem);

                        if (null != edbFolder)
                        {
                            if (null != objBodyReferenceOffsetArray)
                            {
                                raiseAttachmentEventObj(objNoteItem,
                                                     p_objNoteId.m_objFolderID.m_objMailboxId.m_strMailboxID,
                                                     edbFolder.strFolderID, strItemId, objBodyReferenceOffsetArray, IPMClassType.TYPE_STCKY, objAttachFilter);
                            }
                        }

                        returnItem = objNoteItem as NoteItem;
                        // The item takes the caller's NoteID, then the folder path and the folder
                        // type from the container class.
                        returnItem.Note_ID = p_objNoteId;

                        if (null != edbFolder)
                        {
                            returnItem.FolderPath = edbFolder.FolderPath;
                        }

                        FolderID objFolderId = returnItem.Note_ID.m_objFolderID;
                        SetFolderTypeInFolderID(ref objFolderId, edbFolder.strContainerClass);
                    }
                }
            }
            catch (Exception exc)
            {
                ObjectHolder.m_objLogFile.Error(exc.Message);
                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
            }
            finally
            {
                strItemId = null;
                edbMessageOffset = null;
                edbFolder = null;
                objAttachFilter = null;
            }
            return returnItem;
        }

        /// <summary>
        /// Reads one task by TaskID. Besides the shared lookup, it applies the caller's object
        /// filter when bIsEmailFilter is set: applyFilter decides whether the task meets the date
        /// criteria, and a non-match returns null. An error inside filtering is only logged and the
        /// task is still returned. Here the stop flag is tested only after the ID parts pass the
        /// empty check.
        /// </summary>
        private TaskItem readTask(TaskID p_objTaskId, GetParams p_oGetParams)
        {
            TaskItem returnItem = null;

            String strItemId = string.Empty;
            String strFolderId = string.Empty;
            String strMailboxId = string.Empty;
            EdbMessageOffset edbMessageOffset = null;
            EdbFolder edbFolder = null;
            AttachFilterOptions objAttachFilter = null;
            GenericMessageItem objTaskItem = null;
            ArrayList objBodyReferenceOffsetArray = null;

            try
            {

                if (null != p_objTaskId)
                {
                    if (p_oGetParams != null)
                    {
                        objAttachFilter = p_oGetParams.AttachFilter;
                    }
                    strItemId = p_objTaskId.strTaskID;
                    strFolderId = p_objTaskId.m_objFolderID.m_strFolderID;
                    strMailboxId = p_objTaskId.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    if (!string.IsNullOrEmpty(strItemId)
                        && !string.IsNullOrEmpty(strFolderId)
                        && !string.IsNullOrEmpty(strMailboxId))
                    {
                        // A pending stop returns null before the folder lookup.
                        if (m_appVariables.isStopEventRaised == true)
                        {
                            return returnItem;
                        }
                        //Find the folder to which the email message belongs to
                        edbFolder = findFolder(strMailboxId, strFolderId);
                        if (null != edbFolder)
                        {
                            //Get the folder item table
                            if (null == edbFolder.m_dtabItems)
                            {
                                edbFolder.getViewTable();
                            }

                            //If there are items in the folder. Assign them to the table.
                            if (null != edbFolder.m_dtabItems)
                            {
                                if (edbFolder.m_dtabItems.Rows.Count > 0)
                                {
                                    // Quotes doubled for the filter; only the first matching row
                                    // goes to GetTask.
                                    DataRow[] foundRows = edbFolder.m_dtabItems.Select("Id = '" + strItemId.Replace("'", "''") + "'");
                                    if (null != foundRows)
                                    {
                                        if (foundRows.Length > 0)
                                        {
                                            edbFolder.GetTask(foundRows[0], out objTaskItem, out edbMessageOffset, out objBodyReferenceOffsetArray);
                                        }
                                    }
                                }
                            }
                        }

                        if (null == objTaskItem)
                        {
                            return null;
                        }

                        try
                        {
                            // The filter runs only with GetParams, an ObjectFilter and
                            // bIsEmailFilter all present; applyFilter sets
                            // btaskMatchesDateCriteria by ref and it starts false.
                            if (p_oGetParams != null)
                            {
                                if (p_oGetParams.ObjectFilter != null)
                                {
                                    if (p_oGetParams.ObjectFilter.bIsEmailFilter == true)
                                    {
                                        bool btaskMatchesDateCriteria = false;

                                        TORTEZA.SysReader2Helper.SysReader2CommanMethods objMethods = new SysReader2CommanMethods();
                                        objMethods.applyFilter(ref btaskMatchesDateCriteria, p_oGetParams, objTaskItem, MailItemType.TASK);

                                        if (!btaskMatchesDateCriteria)
                                        {
                                            return null;
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception exc)
                        {
                            ObjectHolder.m_objLogFile.Error(exc.Message + "[GetMail:ApplyFilter]");
                            ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
                        }

                        // Embedded attachments are unwrapped before the attachment events so their
                        // offsets are available.
                        checkEmbededAttachment(ref objTaskItem);

                        //Raise the events for attachments
                        if (null != edbFolder)
                        {
                            if (null != objBodyReferenceOffsetArray)
                            {
                                raiseAttachmentEventObj(objTaskItem,
                                                     p_objTaskId.m_objFolderID.m_objMailboxId.m_strMailboxID,
                                                     edbFolder.strFolderID, strItemId, objBodyReferenceOffsetArray, IPMClassType.TYPE_TASK, objAttachFilter);
                            }
                        }

                        // The item takes the caller's TaskID, the folder path and the folder type.
                        returnItem = objTaskItem as TaskItem;

                        returnItem.Task_ID = p_objTaskId;

                        if (null != edbFolder)
                        {
                            returnItem.FolderPath = edbFolder.FolderPath;
                        }

                        FolderID objFolderId = returnItem.Task_ID.m_objFolderID;
                        SetFolderTypeInFolderID(ref objFolderId, edbFolder.strContainerClass);
                    }
                }
            }
            catch (Exception exc)
            {
                ObjectHolder.m_objLogFile.Error(exc.Message);
                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
            }
            finally
            {
                strItemId = null;
                edbMessageOffset = null;
                edbFolder = null;
                objAttachFilter = null;
            }

            return returnItem;
        }

        /// <summary>
        /// Reads one appointment by AppointmentID with the same lookup and optional date filter as
        /// readTask, then fills recurrence and time-zone data through SysReader2CommanMethods
        /// before raising attachment events with the AppointmentItem form of the item. If the read
        /// item is not an AppointmentItem the cast gives null and null is returned.
        /// </summary>
        private AppointmentItem readCalendar(AppointmentID p_objCalendarId, GetParams p_oGetParams)
        {
            AppointmentItem returnItem = null;

            String strItemId = string.Empty;
            String strFolderId = string.Empty;
            String strMailboxId = string.Empty;
            GenericMessageItem objCalItem = null;
            EdbMessageOffset edbMessageOffset = null;
            ArrayList objBodyReferenceOffsetArray = null;
            EdbFolder edbFolder = null;
            AttachFilterOptions objAttachFilter = null;

            try
            {
                if (p_oGetParams != null)
                {
                    objAttachFilter = p_oGetParams.AttachFilter;
                }
                if (null != p_objCalendarId)
                {
                    strItemId = p_objCalendarId.strCalendarID;
                    strFolderId = p_objCalendarId.m_objFolderID.m_strFolderID;
                    strMailboxId = p_objCalendarId.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        return returnItem;
                    }
                    if (!string.IsNullOrEmpty(strItemId)
                        && !string.IsNullOrEmpty(strFolderId)
                        && !string.IsNullOrEmpty(strMailboxId))
                    {
                        //Find the folder to which the email message belongs to
                        edbFolder = findFolder(strMailboxId, strFolderId);
                        if (null != edbFolder)
                        {
                            //Get the folder item table
                            if (null == edbFolder.m_dtabItems)
                            {
                                edbFolder.getViewTable();
                            }

                            //If there are items in the folder. Assign them to the table.
                            if (null != edbFolder.m_dtabItems)
                            {
                                if (edbFolder.m_dtabItems.Rows.Count > 0)
                                {
                                    DataRow[] foundRows = edbFolder.m_dtabItems.Select("Id = '" + strItemId.Replace("'", "''") + "'");
                                    if (null != foundRows)
                                    {
                                        if (foundRows.Length > 0)
                                        {
                                            // Only the first row with the requested Id is read;
                                            // quotes in the ID are doubled as elsewhere.
                                            edbFolder.GetCalendar(foundRows[0], out objCalItem, out edbMessageOffset, out objBodyReferenceOffsetArray);
                                        }
                                    }
                                }
                            }
                        }

                        if (null == objCalItem)
                        {
                            return null;
                        }

                        SysReader2CommanMethods objMethods = null;

                        // The date filter uses the CALENDAR item type; a non-match returns null
                        // and a filter error is only logged.
                        try
                        {
                            if (p_oGetParams != null)
                            {
                                if (p_oGetParams.ObjectFilter != null)
                                {
                                    if (p_oGetParams.ObjectFilter.bIsEmailFilter == true)
                                    {
                                        bool bCalMatchesDateCriteria = false;

                                        objMethods = new SysReader2CommanMethods();
                                        objMethods.applyFilter(ref bCalMatchesDateCriteria, p_oGetParams, objCalItem, MailItemType.CALENDAR);

                                        if (!bCalMatchesDateCriteria)
                                        {
                                            return null;
                                        }

                                    }
                                }
                            }
                        }
                        catch (Exception exc)
                        {
                            ObjectHolder.m_objLogFile.Error(exc.Message + "[GetMail:ApplyFilter]");
                            ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
                        }
                        // One helper instance serves filtering, recurrence and time zone; it is
                        // created here when filtering did not already make one.
                        if (null == objMethods)
                        {
                            objMethods = new SysReader2CommanMethods();
                        }
                        checkEmbededAttachment(ref objCalItem);

                        returnItem = objCalItem as AppointmentItem;

                        if (null != returnItem)
                        {
                            // A non-null RecurrenceState marks the appointment recurring and hands
                            // it to setRecuurence.
                            if (null != returnItem.RecurrenceState)
                            {
                                returnItem.IsRecurring = true;
                                objMethods.setRecuurence(returnItem);
                            }
                        }

                        if (null != returnItem)
                        {
                            // setTimeZone takes the appointment by ref and runs for every
                            // appointment, recurring or not.
                            objMethods.setTimeZone(ref returnItem);
                        }

                        //Raise the events for attachments
                        if (null != edbFolder)
                        {
                            if (null != objBodyReferenceOffsetArray)
                            {
                                // The attachment events here receive the AppointmentItem form of
                                // the item and carry TYPE_APPT.
                                raiseAttachmentEventObj(returnItem,
                                                     p_objCalendarId.m_objFolderID.m_objMailboxId.m_strMailboxID,
                                                     edbFolder.strFolderID, strItemId, objBodyReferenceOffsetArray, IPMClassType.TYPE_APPT, objAttachFilter);
                            }
                        }

                        if (null != returnItem)
                        {
                            // The caller's AppointmentID is set only on a non-null item; the
                            // folder path and folder type follow.
                            returnItem.Appointment_ID = p_objCalendarId;
                        }

                        if (null != edbFolder)
                        {
                            returnItem.FolderPath = edbFolder.FolderPath;
                        }

                        FolderID objFolderId = returnItem.Appointment_ID.m_objFolderID;
                        SetFolderTypeInFolderID(ref objFolderId, edbFolder.strContainerClass);

                        if (p_oGetParams != null && returnItem != null)
                        {
                            if (p_oGetParams.EnumMode.Equals(Mode.FULL))
                            {
                                objMethods = new SysReader2CommanMethods();
                                objMethods = null;
                            }
                        }
                        objMethods = null;
                    }
                }
            }
            catch (Exception exc)
            {
                ObjectHolder.m_objLogFile.Error(exc.Message);
                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
            }
            finally
            {
                strItemId = null;
                edbMessageOffset = null;
                edbFolder = null;
                objAttachFilter = null;
            }

            return returnItem;
        }

        /// <summary>
        /// Reads one contact by ContactID with the same lookup as readJournal, using the folder's
        /// GetContact and the TYPE_CONTACT item type for attachment IDs. No date filter is applied.
        /// The result is kept only if it is a ContactItem.
        /// </summary>
        private ContactItem readContact(ContactID p_objContactId, GetParams p_oGetParams)
        {
            ContactItem returnItem = null;

            String strItemId = string.Empty;
            String strFolderId = string.Empty;
            String strMailboxId = string.Empty;
            GenericMessageItem objContactItem = null;
            EdbMessageOffset edbMessageOffset = null;
            ArrayList objBodyReferenceOffsetArray = null;
            EdbFolder edbFolder = null;
            AttachFilterOptions objAttachFilter = null;

            try
            {
                if (p_oGetParams != null)
                {
                    objAttachFilter = p_oGetParams.AttachFilter;
                }
                if (null != p_objContactId)
                {
                    strItemId = p_objContactId.strContactID;
                    strFolderId = p_objContactId.m_objFolderID.m_strFolderID;
                    strMailboxId = p_objContactId.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        return returnItem;
                    }
                    if (!string.IsNullOrEmpty(strItemId)
                        && !string.IsNullOrEmpty(strFolderId)
                        && !string.IsNullOrEmpty(strMailboxId))
                    {
                        //Find the folder to which the email message belongs to
                        edbFolder = findFolder(strMailboxId, strFolderId);
                        if (null != edbFolder)
                        {
                            //Get the folder item table
                            if (null == edbFolder.m_dtabItems)
                            {
                                edbFolder.getViewTable();
                            }

                            //If there are items in the folder. Assign them to the table.
                            if (null != edbFolder.m_dtabItems)
                            {
                                if (edbFolder.m_dtabItems.Rows.Count > 0)
                                {
                                    // Quotes doubled for the filter; only the first matching row
                                    // goes to GetContact.
                                    DataRow[] foundRows = edbFolder.m_dtabItems.Select("Id = '" + strItemId.Replace("'", "''") + "'");
                                    if (null != foundRows)
                                    {
                                        if (foundRows.Length > 0)
                                        {
                                            edbFolder.GetContact(foundRows[0], out objContactItem, out edbMessageOffset, out objBodyReferenceOffsetArray);
                                        }
                                    }
                                }
                            }
                        }
                        if (null == objContactItem)
                        {
                            return null;
                        }
                        // Embedded attachments are unwrapped before the attachment events so their
                        // offsets are available.
                        checkEmbededAttachment(ref objContactItem);

                        //Raise the events for attachments
                        if (null != edbFolder)
                        {
                            if (null != objBodyReferenceOffsetArray)
                            {
                                raiseAttachmentEventObj(objContactItem,
                                                     p_objContactId.m_objFolderID.m_objMailboxId.m_strMailboxID,
                                                     edbFolder.strFolderID, strItemId, objBodyReferenceOffsetArray, IPMClassType.TYPE_CONTACT, objAttachFilter);
                            }
                        }

                        returnItem = objContactItem as ContactItem;

                        // The item takes the caller's ContactID, then the folder path through
                        // FoldePath and the folder type.
                        returnItem.Contact_ID = p_objContactId;

                        if (null != edbFolder)
                        {
                            returnItem.FoldePath = edbFolder.FolderPath;
                        }

                        FolderID objFolderId = returnItem.Contact_ID.m_objFolderID;
                        SetFolderTypeInFolderID(ref objFolderId, edbFolder.strContainerClass);

                    }
                }

            }
            catch (Exception exc)
            {
                ObjectHolder.m_objLogFile.Error(exc.Message);
                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
            }
            finally
            {
                strItemId = null;
                edbMessageOffset = null;
                edbFolder = null;
                objAttachFilter = null;
            }
            return returnItem;
        }

        /// <summary>
        /// Reads one distribution list by DistributionListID. The row is read through the folder's
        /// GetContact, the same reader used for contacts, and the result is kept only if it is a
        /// DistListItem; attachment IDs carry TYPE_CONTACT_LIST. No date filter is applied.
        /// </summary>
        private DistListItem readDistList(DistributionListID p_objContactId, GetParams p_oGetParams)
        {
            DistListItem returnItem = null;

            String strItemId = string.Empty;
            String strFolderId = string.Empty;
            String strMailboxId = string.Empty;
            GenericMessageItem objDistListItem = null;
            EdbMessageOffset edbMessageOffset = null;
            ArrayList objBodyReferenceOffsetArray = null;
            EdbFolder edbFolder = null;
            AttachFilterOptions objAttachFilter = null;

            try
            {
                if (p_oGetParams != null)
                {
                    objAttachFilter = p_oGetParams.AttachFilter;
                }
                if (null != p_objContactId)
                {
                    strItemId = p_objContactId.strDistributionListID;
                    strFolderId = p_objContactId.m_objFolderID.m_strFolderID;
                    strMailboxId = p_objContactId.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        return returnItem;
                    }
                    if (!string.IsNullOrEmpty(strItemId)
                        && !string.IsNullOrEmpty(strFolderId)
                        && !string.IsNullOrEmpty(strMailboxId))
                    {
                        //Find the folder to which the email message belongs to
                        edbFolder = findFolder(strMailboxId, strFolderId);
                        if (null != edbFolder)
                        {
                            //Get the folder item table
                            if (null == edbFolder.m_dtabItems)
                            {
                                edbFolder.getViewTable();
                            }

                            //If there are items in the folder. Assign them to the table.
                            if (null != edbFolder.m_dtabItems)
                            {
                                if (edbFolder.m_dtabItems.Rows.Count > 0)
                                {
                                    // Quotes doubled for the filter; only the first matching row
                                    // is read.
                                    DataRow[] foundRows = edbFolder.m_dtabItems.Select("Id = '" + strItemId.Replace("'", "''") + "'");
                                    if (null != foundRows)
                                    {
                                        if (foundRows.Length > 0)
                                        {
                                            edbFolder.GetContact(foundRows[0], out objDistListItem, out edbMessageOffset, out objBodyReferenceOffsetArray);
                                        }
                                    }
                                }
                            }
                        }
                        if (null == objDistListItem)
                        {
                            return null;
                        }
                        // Embedded attachments are unwrapped before the attachment events so their
                        // offsets are available.
                        checkEmbededAttachment(ref objDistListItem);

                        //Raise the events for attachments
                        if (null != edbFolder)
                        {
                            if (null != objBodyReferenceOffsetArray)
                            {
                                raiseAttachmentEventObj(objDistListItem,
                                                     p_objContactId.m_objFolderID.m_objMailboxId.m_strMailboxID,
                                                     edbFolder.strFolderID, strItemId, objBodyReferenceOffsetArray, IPMClassType.TYPE_CONTACT_LIST, objAttachFilter);
                            }
                        }

                        returnItem = objDistListItem as DistListItem;

                        // The item takes the caller's DistributionListID, the folder path and the
                        // folder type.
                        returnItem.DistList_ID = p_objContactId;

                        if (null != edbFolder)
                        {
                            returnItem.FolderPath = edbFolder.FolderPath;
                        }

                        FolderID objFolderId = returnItem.DistList_ID.m_objFolderID;
                        SetFolderTypeInFolderID(ref objFolderId, edbFolder.strContainerClass);
                    }
                }
            }
            catch (Exception exc)
            {
                ObjectHolder.m_objLogFile.Error(exc.Message);
                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
            }
            finally
            {
                strItemId = null;
                edbMessageOffset = null;
                edbFolder = null;
                objAttachFilter = null;
            }

            return returnItem;
        }

        /// <summary>
        /// Reads one mail by MailID and prepares it for output. After the shared lookup through
        /// GetMessageAsObject and the optional date filter, it writes the folder type into the
        /// caller's MailID, unwraps embedded attachments, raises attachment events, and in full
        /// mode extracts the .eml file through the helper. The returned Mail carries the request
        /// ID, the planned .eml path, the folder path and an MD5 value. Returns null on a null or
        /// incomplete ID, a stop, a missing row, a filter non-match or an error.
        /// </summary>
        private Mail readMail(MailID p_objMailId, GetParams p_oGetParams)
        {
            Mail returnItem = null;

            String strMessageId = string.Empty;
            String strFolderId = string.Empty;
            String strMailboxId = string.Empty;
            String strEmlFilePath = string.Empty;
            EdbFolder edbFolder = null;
            AttachFilterOptions objAttachFilter = null;
            GenericMessageItem objGenericMessage = null;
            EdbMessageOffset edbMessageOffset = null;
            ArrayList f_tortezaAttachmentIdTable = null;

            try
            {
                if (null != p_objMailId)
                {
                    if (p_oGetParams != null)
                    {
                        objAttachFilter = p_oGetParams.AttachFilter;
                    }
                    strMessageId = p_objMailId.m_strMailID;
                    strFolderId = p_objMailId.m_objFolderID.m_strFolderID;
                    strMailboxId = p_objMailId.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    // A pending stop returns null before any lookup.
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        return returnItem;
                    }
                    if (!string.IsNullOrEmpty(strMessageId)
                        && !string.IsNullOrEmpty(strFolderId)
                        && !string.IsNullOrEmpty(strMailboxId))
                    {
                        //Find the folder to which the email message belongs to
                        edbFolder = findFolder(strMailboxId, strFolderId);
                        if (null != edbFolder)
                        {
                            //Get the folder item table
                            if (null == edbFolder.m_dtabItems)
                            {
                                edbFolder.getViewTable();
                            }

                            //If there are items in the folder. Assign them to the table.
                            if (null != edbFolder.m_dtabItems)
                            {
                                if (edbFolder.m_dtabItems.Rows.Count > 0)
                                {
                                    // Quotes doubled for the filter; only the first matching row
                                    // is read, with true passed to GetMessageAsObject as in the
                                    // folder scan.
                                    DataRow[] foundRows = edbFolder.m_dtabItems.Select("Id = '" + strMessageId.Replace("'", "''") + "'");
                                    if (null != foundRows)
                                    {
                                        if (foundRows.Length > 0)
                                        {
                                            edbFolder.GetMessageAsObject(foundRows[0], true, out objGenericMessage,
                                                                         out edbMessageOffset, out f_tortezaAttachmentIdTable);
                                        }
                                    }
                                }
                            }
                        }

                        if (null == objGenericMessage)
                        {
                            return null;
                        }

                        try
                        {
                            // The date filter uses the EMAIL item type; a non-match returns null
                            // and a filter error is only logged, keeping the mail.
                            if (p_oGetParams != null)
                            {
                                if (p_oGetParams.ObjectFilter != null)
                                {
                                    if (p_oGetParams.ObjectFilter.bIsEmailFilter == true)
                                    {
                                        bool bEmailMatchesDateCriteria = false;

                                        TORTEZA.SysReader2Helper.SysReader2CommanMethods objMethods = new SysReader2CommanMethods();
                                        objMethods.applyFilter(ref bEmailMatchesDateCriteria, p_oGetParams, objGenericMessage, MailItemType.EMAIL);

                                        if (!bEmailMatchesDateCriteria)
                                        {
                                            return null;
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception exc)
                        {
                            ObjectHolder.m_objLogFile.Error(exc.Message + "[GetMail:ApplyFilter]");
                            ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
                        }

                        // The .eml path is destination folder, backslash, reader GUID, underscore,
                        // message ID and .eml: with destination D:\Out and message 42 it is
                        // D:\Out\ followed by the GUID and _42.eml. It is put on the result even
                        // when no extraction runs.
                        strEmlFilePath = m_strDestFolderPath + "\\" + m_ReaderGuid.ToString() + "_" + strMessageId + ".eml";

                        // Stop is checked again after filtering, before any output work.
                        if (m_appVariables.isStopEventRaised == true)
                        {
                            return returnItem;
                        }

                        // This switch writes the folder type into the MailID the caller passed, so
                        // the caller's object changes; the mapping matches
                        // SetFolderTypeInFolderID.
                        switch (edbFolder.strContainerClass)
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
                                p_objMailId.m_objFolderID.m_FolderType = (int)FolderType.Mail;
                                break;
                        }

                        // Embedded attachments are unwrapped first so raiseAttachmentEvent finds
                        // their offsets in m_embededAttachmentOffset.
                        checkEmbededAttachment(ref objGenericMessage);

                        //Raise the events for attachments
                        if (null != f_tortezaAttachmentIdTable)
                        {
                            // The mail form of the attachment events: IDs are rebuilt without an
                            // item type and the master attachment hash is filled.
                            raiseAttachmentEvent(ref objGenericMessage,
                                                        p_objMailId.m_objFolderID.m_objMailboxId.m_strMailboxID,
                                                        edbFolder.strFolderID,
                                                        strMessageId, f_tortezaAttachmentIdTable, objAttachFilter);
                        }
                        try
                        {
                            // Full mode means either no GetParams at all or EnumMode FULL; only
                            // then is the .eml extracted. ExtractEml takes the mail by ref, and if
                            // it comes back null the earlier object is kept.
                            bool bIsFull = false;
                            if (p_oGetParams == null)
                            {
                                bIsFull = true;
                            }

                            if (p_oGetParams != null)
                            {
                                if (p_oGetParams.EnumMode.Equals(Mode.FULL))
                                {
                                    bIsFull = true;
                                }
                            }

                            if (bIsFull)
                            {
                                Mail objMail = objGenericMessage as Mail;

                                if (null != objMail)
                                {
                                    m_appVariables.m_objHelper.ExtractEml(p_oGetParams, ref objMail,
                                                            strEmlFilePath, m_strDestFolderPath);

                                    if (null != objMail)
                                    {
                                        objGenericMessage = objMail;
                                    }
                                }
                            }
                        }
                        catch (Exception exc)
                        {
                            ObjectHolder.m_objLogFile.Error(exc.Message);
                            ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
                        }

                        // The result is the possibly replaced mail, with the caller's ID, the
                        // planned .eml path and the folder path.
                        returnItem = objGenericMessage as Mail;

                        returnItem.m_objMailID = p_objMailId;
                        returnItem.m_strEMLFilePath = strEmlFilePath;
                        returnItem.m_strFolderPath = edbFolder.FolderPath;
                        // MD5 is computed on every returned mail, whether or not an .eml was
                        // written.
                        MailManipulator objMailHelper = new MailManipulator();
                        //This condition is already checked when creating the .eml file. But if EML was not creating because generateEML is off, then create MD5.
                        if (null != returnItem)
                        {
                            returnItem.MD5 = objMailHelper.GetMD5Value(returnItem);
                        }
                        objMailHelper = null;
                    }
                }
            }
            catch (Exception exc)
            {
                ObjectHolder.m_objLogFile.Error(exc.Message);
                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
            }
            finally
            {
                strMessageId = null;
                strEmlFilePath = null;
                edbMessageOffset = null;
                edbFolder = null;
                objAttachFilter = null;
            }

            return returnItem;
        }


        /// <summary>
        /// Reads a single mail by its id, raising the AttachmentFound event for its attachments.
        /// </summary>
        /// <param name="p_objMailID">Id of the mail</param>
        /// <returns></returns>
        public Mail GetMail(MailID p_objMailID)
        {
            // Passing null GetParams puts readMail in full mode, so the .eml is extracted and
            // neither a date filter nor an attachment filter applies.
            return readMail(p_objMailID, null);
        }

        /// <summary>
        /// Get the all the mails from the Array of Mail Ids
        /// RaiseMailFoundEvent with the fetched Mail object
        /// </summary>
        /// <param name="p_objMailId"></param>
        /// <returns></returns>
        public uint GetMailList(MailID[] p_objMailId)
        {
            // Reads each mail with GetMail and raises MailFound for every non-null result when a
            // subscriber exists; the count covers raised events only. The stop flag is tested
            // after each read, so the mail being read when a stop arrives is fetched and then
            // dropped. Null IDs are skipped and an error on one ID is logged before the loop
            // continues.
            uint intNumOfItems = 0;
            try
            {
                if (p_objMailId != null)
                {
                    if (p_objMailId.Length != 0)
                    {
                        foreach (MailID mailId in p_objMailId)
                        {
                            try
                            {
                                if (mailId != null)
                                {
                                    Mail mail = GetMail(mailId);
                                    if (true == m_appVariables.isStopEventRaised)
                                    {
                                        break;
                                    }
                                    if (mail != null)
                                    {
                                        if (null != m_mailFound)
                                        {
                                            m_mailFound(mail);
                                            intNumOfItems++;
                                        }
                                    }
                                }
                            }
                            catch (Exception exc)
                            {
                                ObjectHolder.m_objLogFile.Error(exc.Message);
                                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                ObjectHolder.m_objLogFile.Error(exc.Message);
                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
                return 0;
            }

            return intNumOfItems;
        }

        /// <summary>
        /// Reads every item of one folder and then raises FolderItemsCompletion with the folder ID
        /// and item count unless a stop is pending; the event also fires, with a count of 0, when
        /// the folder is not found. Clearing m_dtabItems first sends getFolder down its
        /// readFolderMessages path, so the store is read afresh instead of from a cached view
        /// table. Afterwards finalization is suppressed on the first non-null of the file stream,
        /// VMDK stream or E01 stream.
        /// </summary>
        private uint processFolderItems(FolderID p_objFolderIds, GetParams p_oGetparams)
        {
            uint intNumOfItems = 0;
            ClsFolderCompletion objFolderCompletion = new ClsFolderCompletion();
            try
            {
                if (null != p_objFolderIds)
                {
                    EdbFolder edbFolder = findFolder(p_objFolderIds.m_objMailboxId.m_strMailboxID, p_objFolderIds.m_strFolderID);
                    if (null != edbFolder)
                    {
                        // Without this reset a loaded view table would route the folder through
                        // ProcessMsgItems instead of reading rows from the store.
                        edbFolder.m_dtabItems = null;

                        ThreadParams tp = new ThreadParams(edbFolder);
                        intNumOfItems = getFolder(tp, p_oGetparams);
                    }
                }

                objFolderCompletion.m_objFolderID = p_objFolderIds;
                objFolderCompletion.m_uiFolderItemsCnt = intNumOfItems;

                if ((null != m_folderItemsCompletion) && !m_appVariables.isStopEventRaised)
                {
                    m_folderItemsCompletion(objFolderCompletion);
                }

                // Only one stream object is affected, chosen in the order file, VMDK, E01.
                if (null != m_appVariables.m_objStream.m_objFileStream)
                {
                    GC.SuppressFinalize(m_appVariables.m_objStream);
                }
                else if (null != m_appVariables.m_objVMDKStream)
                {
                    GC.SuppressFinalize(m_appVariables.m_objVMDKStream);
                }
                else if (null != m_appVariables.m_objE01Stream)
                {
                    GC.SuppressFinalize(m_appVariables.m_objE01Stream);
                }
            }
            catch (Exception exc)
            {
                ObjectHolder.m_objLogFile.Error(exc.Message);
                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
                return 0;
            }
            return intNumOfItems;
        }

        /// <summary>
        /// Reads the items of the given folder and raises the events for them.
        /// </summary>
        /// <param name="p_objFolderIds">Folder ID</param>
        /// <returns>Returns the number of items read</returns>
        public uint GetFolderItems(FolderID p_objFolderIds)
        {
            // Same as the GetParams overload with null parameters: no attachment filter, no object
            // filter, and the scan object left by Scan or an earlier call decides which kinds are
            // read.
            uint intNumOfItems = 0;
            try
            {
                intNumOfItems = processFolderItems(p_objFolderIds, null);
            }
            catch (Exception exc)
            {
                ObjectHolder.m_objLogFile.Error(exc.Message);
                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
                return 0;
            }
            return intNumOfItems;
        }

        /// <summary>
        /// Looks up an EdbFolder by IDs. In a public-folder scan only the first entry of
        /// hshEDBPublicFolder is searched and the mailbox ID is ignored; otherwise the mailbox is
        /// taken from hshMailbox and the folder from its MailBoxFolders. A missing folder key gives
        /// null from the Hashtable; an unknown mailbox ID throws inside, is logged, and also yields
        /// null.
        /// </summary>
        private EdbFolder findFolder(String p_mailboxID, String p_folderID)
        {
            EdbFolder edbFolder = null;
            try
            {
                if (m_appVariables.isPublicFolderScan)
                {
                    foreach (DictionaryEntry entry in m_appVariables.hshEDBPublicFolder)
                    {
                        edbFolder =
                            (EdbFolder)((EDBPublicFolder)entry.Value).PublicFolders[p_folderID];
                        break;
                    }
                }
                else
                {
                    EdbMailbox edbMailbox =
                   (EdbMailbox)m_appVariables.hshMailbox[p_mailboxID];
                    edbFolder =
                    (EdbFolder)edbMailbox.MailBoxFolders[p_folderID];
                }
            }
            catch (Exception exc)
            {
                ObjectHolder.m_objLogFile.Error(exc.Message);
                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
            }
            return edbFolder;
        }

        /// <summary>
        /// Turns rows of a loaded view table into typed IDs and fetches them by kind. Column 0 of
        /// each row is the item ID and the Type column picks the kind by exact, case-sensitive
        /// match: IPM.Appointment and IPM.Meeting become appointments, IPM.Activity and IPM.Journal
        /// journals, and any unlisted class, such as IPM.Post, a mail. With GetParams each
        /// non-empty list goes to its list method and the counts add up; without them only mails
        /// are fetched. A stop during grouping returns 0 before anything is fetched.
        /// </summary>
        private uint ProcessMsgItems(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, GetParams p_oGetParams)
        {
            uint intRetVal = 0;
            AppointmentID objCalRes = null;
            MailID mailID = null;
            ContactID objContactId = null;
            TaskID objTaskId = null;
            NoteID objNoteId = null;
            JournalID objJournalId = null;
            DistributionListID objDistId = null;
            List<MailID> lstMailId = null;
            List<AppointmentID> lstAppointmentID = null;
            List<ContactID> lstContactID = null;
            List<TaskID> lstTaskID = null;
            List<NoteID> lstNoteID = null;
            List<JournalID> lstJournalID = null;
            List<DistributionListID> lstDistListID = null;

            object[] itemValues = null;
            String strMsgItemType = null;
            try
            {
                if (m_appVariables.isStopEventRaised == true)
                {
                    return intRetVal;
                }
                foreach (DataRow dr in p_messagesFound.Rows)
                {
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        break;
                    }
                    itemValues = null;
                    itemValues = dr.ItemArray;
                    // The Type column must hold a string; a DBNull value throws on the cast, the
                    // catch logs it, and nothing from this table is fetched.
                    strMsgItemType = (string)dr["Type"];

                    switch (strMsgItemType)
                    {
                        case "IPM.Note":
                            if (null == lstMailId)
                            {
                                lstMailId = new List<MailID>();
                            }
                            // Each ID is built from the reader GUID, mailbox ID, folder ID and the
                            // column-0 value as text; lists are created only when their first item
                            // appears.
                            mailID = new MailID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, itemValues[0].ToString());
                            lstMailId.Add(mailID);
                            break;

                        case "IPM.Appointment":
                        case "IPM.Meeting":
                            if (null == lstAppointmentID)
                            {
                                lstAppointmentID = new List<AppointmentID>();
                            }
                            objCalRes = new AppointmentID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, itemValues[0].ToString());
                            lstAppointmentID.Add(objCalRes);
                            break;

                        case "IPM.Contact":
                            if (null == lstContactID)
                            {
                                lstContactID = new List<ContactID>();
                            }
                            objContactId = new ContactID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, itemValues[0].ToString());
                            lstContactID.Add(objContactId);
                            break;

                        case "IPM.Task":
                            if (null == lstTaskID)
                            {
                                lstTaskID = new List<TaskID>();
                            }
                            objTaskId = new TaskID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, itemValues[0].ToString());
                            lstTaskID.Add(objTaskId);
                            break;

                        case "IPM.StickyNote":
                            if (null == lstNoteID)
                            {
                                lstNoteID = new List<NoteID>();
                            }
                            objNoteId = new NoteID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, itemValues[0].ToString());
                            lstNoteID.Add(objNoteId);
                            break;

                        case "IPM.DistList":
                            if (null == lstDistListID)
                            {
                                lstDistListID = new List<DistributionListID>();
                            }
                            objDistId = new DistributionListID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, itemValues[0].ToString());
                            lstDistListID.Add(objDistId);
                            break;

                        case "IPM.Activity":
                        case "IPM.Journal":
                            if (null == lstJournalID)
                            {
                                lstJournalID = new List<JournalID>();
                            }
                            objJournalId = new JournalID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, itemValues[0].ToString());
                            lstJournalID.Add(objJournalId);
                            break;

                        default:
                            if (null == lstMailId)
                            {
                                lstMailId = new List<MailID>();
                            }
                            mailID = new MailID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, itemValues[0].ToString());
                            lstMailId.Add(mailID);
                            break;
                    }
                }
                if (m_appVariables.isStopEventRaised == true)
                {
                    return intRetVal;
                }
                if (null != p_oGetParams)
                {
                    if (null != lstMailId)
                    {
                        // The mail count is assigned rather than added, which works because mails
                        // are dispatched first and the total is still 0 at that point.
                        intRetVal = GetMailList(p_oGetParams, lstMailId.ToArray());
                    }

                    // The remaining kinds add their counts in the order appointments, contacts,
                    // distribution lists, tasks, journals, notes.
                    if (null != lstAppointmentID)
                    {
                        intRetVal += GetCalendarList(p_oGetParams, lstAppointmentID.ToArray());
                    }

                    if (null != lstContactID)
                    {
                        intRetVal += GetContactList(p_oGetParams, lstContactID.ToArray());
                    }

                    if (null != lstDistListID)
                    {
                        intRetVal += GetDistributionItemsList(p_oGetParams, lstDistListID.ToArray());
                    }

                    if (null !=
                        lstTaskID)
                    {
                        intRetVal += GetTaskList(p_oGetParams, lstTaskID.ToArray());
                    }

                    if (null != lstJournalID)
                    {
                        intRetVal += GetJournalList(p_oGetParams, lstJournalID.ToArray());
                    }

                    if (null != lstNoteID)
                    {
                        intRetVal += GetNoteList(p_oGetParams, lstNoteID.ToArray());
                    }
                }
                else
                {
                    // Without GetParams only mails are fetched, through the MailID-only
                    // GetMailList in full mode; the other lists built above are dropped.
                    if (null != lstMailId)
                    {
                        intRetVal = GetMailList(lstMailId.ToArray());
                    }
                }
            }
            catch (Exception exc)
            {
                ObjectHolder.m_objLogFile.Error(exc.Message);
                ObjectHolder.m_objLogFile.Error(exc.StackTrace);
            }
            finally
            {
                lstMailId = null;
                itemValues = null;
            }

            return intRetVal;
        }

        /// <summary>
        /// Builds one TaskID per row, column 0 as the item ID, and fetches them all with
        /// GetTaskList. The array is sized to the row count, and a stop during the loop returns 0
        /// before any task is read. The sibling methods below follow the same pattern for journals,
        /// notes, appointments, contacts and mails.
        /// </summary>
        private uint processMsgTask(DataTable p_messagesFound, string p_sMailboxId
                                            , string p_sFolderId, GetParams p_oGetParams)
        {
            uint intRetVal = 0;
            TaskID[] lstCalResID = null;
            object[] itemValues = null;
            int nArrayIndex = 0;
            try
            {
                if (m_appVariables.isStopEventRaised == true)
                {
                    return intRetVal;
                }
                // The array has exactly one slot per row, so every slot is filled unless the loop
                // stops early.
                lstCalResID = new TaskID[p_messagesFound.Rows.Count];

                foreach (DataRow dr in p_messagesFound.Rows)
                {
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        break;
                    }
                    itemValues = null;
                    itemValues = dr.ItemArray;
                    lstCalResID[nArrayIndex++] = new TaskID(m_ReaderGuid.ToString(),
                                                                p_sMailboxId, p_sFolderId, itemValues[0].ToString());
                }
                if (m_appVariables.isStopEventRaised == true)
                {
                    return intRetVal;
                }

                // GetTaskList counts only tasks actually raised through TaskFound.
                intRetVal = GetTaskList(p_oGetParams, lstCalResID);
            }
            catch (Exception exc)
            {
                ObjectHolder.m_objLogFile.Error(exc.Message + " [ProcessMsgMail :] ");
                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
            }
            finally
            {
                lstCalResID = null;
                itemValues = null;
            }

            return intRetVal;
        }

        /// <summary>
        /// Journal form: one JournalID per row, fetched with GetJournalList.
        /// </summary>
        private uint processMsgJournal(DataTable p_messagesFound, string p_sMailboxId
                                          , string p_sFolderId, GetParams p_oGetParams)
        {
            uint intRetVal = 0;
            JournalID[] lstCalResID = null;
            object[] itemValues = null;
            int nArrayIndex = 0;
            try
            {
                if (m_appVariables.isStopEventRaised == true)
                {
                    return intRetVal;
                }
                lstCalResID = new JournalID[p_messagesFound.Rows.Count];

                foreach (DataRow dr in p_messagesFound.Rows)
                {
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        break;
                    }
                    itemValues = null;
                    itemValues = dr.ItemArray;
                    lstCalResID[nArrayIndex++] = new JournalID(m_ReaderGuid.ToString(),
                                                                p_sMailboxId, p_sFolderId, itemValues[0].ToString());
                }
                if (m_appVariables.isStopEventRaised == true)
                {
                    return intRetVal;
                }

                intRetVal = GetJournalList(p_oGetParams, lstCalResID);
            }
            catch (Exception exc)
            {
                ObjectHolder.m_objLogFile.Error(exc.Message + " [ProcessMsgMail :] ");
                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
            }
            finally
            {
                lstCalResID = null;
                itemValues = null;
            }

            return intRetVal;
        }

        /// <summary>
        /// Sticky note form: one NoteID per row, fetched with GetNoteList.
        /// </summary>
        private uint processMsgStickyNote(DataTable p_messagesFound, string p_sMailboxId
                                            , string p_sFolderId, GetParams p_oGetParams)
        {
            uint intRetVal = 0;
            NoteID[] lstCalResID = null;
            object[] itemValues = null;
            int nArrayIndex = 0;
            try
            {
                if (m_appVariables.isStopEventRaised == true)
                {
                    return intRetVal;
                }
                lstCalResID = new NoteID[p_messagesFound.Rows.Count];

                foreach (DataRow dr in p_messagesFound.Rows)
                {
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        break;
                    }
                    itemValues = null;
                    itemValues = dr.ItemArray;
                    lstCalResID[nArrayIndex++] = new NoteID(m_ReaderGuid.ToString(),
                                                                p_sMailboxId, p_sFolderId, itemValues[0].ToString());
                }
                if (m_appVariables.isStopEventRaised == true)
                {
                    return intRetVal;
                }

                intRetVal = GetNoteList(p_oGetParams, lstCalResID);
            }
            catch (Exception exc)
            {
                ObjectHolder.m_objLogFile.Error(exc.Message + " [ProcessMsgMail :] ");
                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
            }
            finally
            {
                lstCalResID = null;
                itemValues = null;
            }

            return intRetVal;
        }

        /// <summary>
        /// Appointment form: one AppointmentID per row, fetched with GetCalendarList.
        /// </summary>
        private uint processMsgCalendar(DataTable p_messagesFound, string p_sMailboxId
                                            , string p_sFolderId, GetParams p_oGetParams)
        {
            uint intRetVal = 0;
            AppointmentID[] lstCalResID = null;
            object[] itemValues = null;
            int nArrayIndex = 0;
            try
            {
                if (m_appVariables.isStopEventRaised == true)
                {
                    return intRetVal;
                }
                lstCalResID = new AppointmentID[p_messagesFound.Rows.Count];

                foreach (DataRow dr in p_messagesFound.Rows)
                {
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        break;
                    }
                    itemValues = null;
                    itemValues = dr.ItemArray;
                    lstCalResID[nArrayIndex++] = new AppointmentID(m_ReaderGuid.ToString(),
                                                                p_sMailboxId, p_sFolderId, itemValues[0].ToString());
                }
                if (m_appVariables.isStopEventRaised == true)
                {
                    return intRetVal;
                }

                intRetVal = GetCalendarList(p_oGetParams, lstCalResID);
            }
            catch (Exception exc)
            {
                ObjectHolder.m_objLogFile.Error(exc.Message + " [ProcessMsgMail :] ");
                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
            }
            finally
            {
                lstCalResID = null;
                itemValues = null;
            }

            return intRetVal;
        }

        /// <summary>
        /// Contact form: one ContactID per row, fetched with GetContactList.
        /// </summary>
        private uint processMsgContact(DataTable p_messagesFound, string p_sMailboxId
                                           , string p_sFolderId, GetParams p_oGetParams)
        {
            uint intRetVal = 0;
            ContactID[] lstContactID = null;
            object[] itemValues = null;
            int nArrayIndex = 0;
            try
            {
                if (m_appVariables.isStopEventRaised == true)
                {
                    return intRetVal;
                }
                lstContactID = new ContactID[p_messagesFound.Rows.Count];

                foreach (DataRow dr in p_messagesFound.Rows)
                {
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        break;
                    }
                    itemValues = null;
                    itemValues = dr.ItemArray;
                    lstContactID[nArrayIndex++] = new ContactID(m_ReaderGuid.ToString(),
                                                                p_sMailboxId, p_sFolderId, itemValues[0].ToString());
                }
                if (m_appVariables.isStopEventRaised == true)
                {
                    return intRetVal;
                }

                intRetVal = GetContactList(p_oGetParams, lstContactID);
            }
            catch (Exception exc)
            {
                ObjectHolder.m_objLogFile.Error(exc.Message + " [ProcessMsgMail :] ");
                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
            }
            finally
            {
                lstContactID = null;
                itemValues = null;
            }

            return intRetVal;
        }

        /// <summary>
        /// Mail form. Unlike its siblings it accepts null GetParams and then uses the MailID-only
        /// GetMailList, which runs readMail in full mode.
        /// </summary>
        private uint processMsgMail(DataTable p_messagesFound, string p_sMailboxId
                                            , string p_sFolderId, GetParams p_oGetParams)
        {
            uint intRetVal = 0;
            MailID[] lstMailID = null;
            object[] itemValues = null;
            int nArrayIndex = 0;
            try
            {
                if (m_appVariables.isStopEventRaised == true)
                {
                    return intRetVal;
                }
                lstMailID = new MailID[p_messagesFound.Rows.Count];

                foreach (DataRow dr in p_messagesFound.Rows)
                {
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        break;
                    }
                    itemValues = null;
                    itemValues = dr.ItemArray;
                    lstMailID[nArrayIndex++] = new MailID(m_ReaderGuid.ToString(),
                                                                p_sMailboxId, p_sFolderId, itemValues[0].ToString());
                }
                if (m_appVariables.isStopEventRaised == true)
                {
                    return intRetVal;
                }
                if (p_oGetParams != null)
                {
                    intRetVal = GetMailList(p_oGetParams, lstMailID);
                }
                else
                {
                    intRetVal = GetMailList(lstMailID);
                }
            }
            catch (Exception exc)
            {
                ObjectHolder.m_objLogFile.Error(exc.Message + " [ProcessMsgMail :] ");
                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
            }
            finally
            {
                lstMailID = null;
                itemValues = null;
            }

            return intRetVal;
        }

        /// <summary>
        /// Gets the items within a folder item table (which denotes a folder).
        /// If the table is not loaded yet, the folder messages are read row by row.
        /// </summary>
        /// <param name="p_threadData">Thread parameters holding the folder</param>
        /// <param name="p_oGetParams">Get parameters</param>
        /// <returns>Number of items processed</returns>
        private uint getFolder(object p_threadData, GetParams p_oGetParams)
        {
            // The thread data must be a ThreadParams; any other object throws InvalidCastException
            // here, before the try.
            EdbFolder edbFolder = ((ThreadParams)p_threadData).edbFolder;
            uint totalMails = 0;
            try
            {
                if (null != edbFolder)
                {
                    SysReader2CommanMethods objReader2CommanMethods = new SysReader2CommanMethods();
                    scanObject objScanObj = new scanObject();
                    // The attachment filter is reset on every call, so a call without GetParams
                    // clears a filter left by a previous call.
                    m_AttachFilter = null;
                    if (p_oGetParams != null)
                    {
                        m_AttachFilter = p_oGetParams.AttachFilter;
                    }
                    // An object filter rebuilds the shared scan object from its item-type list;
                    // the new object stays in m_appVariables and governs later raise-event calls
                    // and readFolderMessages too. Without a filter the previous scan object
                    // remains.
                    if (p_oGetParams != null && p_oGetParams.ObjectFilter != null)
                    {
                        objReader2CommanMethods.GetScanObject(p_oGetParams.ObjectFilter.ObjChkItemType, ref objScanObj);
                        m_appVariables.m_oScanObject = objScanObj;
                    }

                    objReader2CommanMethods = null;
                    if (true == m_appVariables.isStopEventRaised)
                    {
                        return totalMails;
                    }

                    // A folder whose view table is already loaded is served from it: with a
                    // container class the rows are grouped by message class, and without one they
                    // are all read as mail, provided mail is enabled in the scan object.
                    if ((null != edbFolder.m_dtabItems) && (edbFolder.m_dtabItems.Rows.Count > 0))
                    {
                        if (!string.IsNullOrEmpty(edbFolder.strContainerClass))
                        {
                            totalMails = ProcessMsgItems(edbFolder.m_dtabItems, edbFolder.strMailboxId
                                                                  , edbFolder.strFolderID, p_oGetParams);
                        }
                        else
                        {
                            if ((null != m_appVariables.m_oScanObject) && (true == m_appVariables.m_oScanObject.m_bMail))
                            {
                                totalMails = processMsgMail(edbFolder.m_dtabItems, edbFolder.strMailboxId
                                                                  , edbFolder.strFolderID, p_oGetParams);
                            }
                        }
                    }
                    else
                    {
                        // Otherwise items are read from the store. FULL mode switches on .eml
                        // generation in the shared state, and nothing in this method switches it
                        // off again.
                        if (p_oGetParams != null)
                        {
                            if (p_oGetParams.EnumMode.Equals(Mode.FULL))
                            {
                                m_appVariables.m_generateEmlFile = true;
                            }
                        }

                        //Get The folder item table
                        ThreadParams tp = new ThreadParams(edbFolder);
                        // The GetParams travel on the ThreadParams so readFolderMessages can hand
                        // them to processMail.
                        if (p_oGetParams != null)
                        {
                            tp.objGetParams = p_oGetParams;
                        }
                        totalMails = readFolderMessages(tp);
                    }
                }
            }
            catch (Exception exc)
            {
                ObjectHolder.m_objLogFile.Error(exc.Message);
                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
            }
            return totalMails;
        }

        /// <summary>
        /// Reads a message at a known location: the offset's table name is looked up in
        /// m_hshTabNameMap to get a table key, the EdbTable under that key in m_hshEDBTable gets a
        /// fresh MsgParam, and the table reads the message at the offset. An unknown table name
        /// fails while unboxing the missing entry, and a missing table fails when m_objParam is
        /// assigned; both are logged.
        /// </summary>
        private void getMessageFromOffset(EdbMessageOffset p_edbMsgOffset, String p_messageId)
        {
            try
            {
                if (m_appVariables.isStopEventRaised == true)
                {
                    return;
                }
                //Get the edb message Offset object here
                int intTblKey = (int)m_appVariables.m_hshTabNameMap[p_edbMsgOffset.m_TableName];

                EdbTable edbTable = (EdbTable)m_appVariables.m_hshEDBTable[intTblKey];
                MsgParam msgParam = new MsgParam();

                edbTable.m_objParam = msgParam;
                if (null != edbTable)
                {
                    edbTable.getMessageFromOffset(p_edbMsgOffset);
                }
            }
            catch (Exception exc)
            {
                ObjectHolder.m_objLogFile.Error(exc.Message);
                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Subtype tag written by Serialize as the first object of a saved file.
        /// </summary>
        public string GetReaderSubType()
        {
            return "2010";
        }

        public Guid GetReaderGuid()
        {
            return m_ReaderGuid;
        }

        /// <summary>
        /// Builds the folder tree of the store and reports it. Setup copies options into the shared
        /// state: skip-system-folders, the attachment filter, the thread count, the scan object
        /// and, in FULL mode, .eml generation. An ADVANCE scan hands the reading to the helper's
        /// ProcessAdvanceScan; any other scan reads MSysObjects, the mailbox table and the folder
        /// tables directly, reporting progress at 40, 60 and 100. Both paths end in
        /// readMailboxFolders, which raises MailboxFound and FolderFound. Returns false when no
        /// destination folder is set, the advance scan fails, or an error occurs.
        /// </summary>
        public bool Scan(ScanParams p_objScanParams)
        {
            // Set before the destination check, so it changes even when Scan returns false at
            // once.
            m_appVariables.m_SkipSystemFolder = p_objScanParams.m_bSkipSystemFolders;

            bool breturn = false;

            scanObject objScanObj = null;

            try
            {
                ObjectHolder.m_objLogFile.Info("Scan->Start");
                // Nothing is scanned without a destination folder.
                if (String.IsNullOrEmpty(this.m_strDestFolderPath))
                {
                    return false;
                }
                m_AttachFilter = null;

                // m_objGetParams may be null; the attachment filter then stays null for the folder
                // reads that follow.
                if (p_objScanParams.m_objGetParams != null)
                {
                    m_AttachFilter = p_objScanParams.m_objGetParams.AttachFilter;
                }

                m_appVariables.m_strEdbPath = m_strEdbPath;

                // The requested thread count is stored in the shared state for code that reads it
                // there.
                m_appVariables.m_totalNumThreads = p_objScanParams.m_iNumOfThreadsInPool;

                //Retrieve the scanObject here
                TORTEZA.SysReader2Helper.SysReader2CommanMethods objReader2CommanMethods = new SysReader2CommanMethods();

                // The scan object lists which item kinds are reported; readFolderMessages and the
                // raise-event methods check it per item.
                objScanObj = new TORTEZA.SysReader2Helper.scanObject();
                objReader2CommanMethods.GetScanObject(p_objScanParams.m_ObjScanObjectList, ref objScanObj);
                m_appVariables.m_oScanObject = objScanObj;

                if (Mode.FULL == p_objScanParams.m_objMode)
                {
                    m_appVariables.m_generateEmlFile = true;
                }

                //Determining the file size
                if (!string.IsNullOrEmpty(m_appVariables.m_strEdbPath))
                {
                    FileInfo f = new FileInfo(m_appVariables.m_strEdbPath);
                    // Integer division truncates to whole gibibytes: 5,368,709,120 bytes gives 5
                    // and a 900 MB file gives 0. The size is logged, and m_bIsLargeFile makes
                    // readFolderMessages commit the database transaction and drop cached view
                    // tables after each folder.
                    Int64 fileSize = f.Length / (1024 * 1024 * 1024);
                    ObjectHolder.m_objLogFile.Error("Exchange version : 2010");
                    ObjectHolder.m_objLogFile.Error("File Size : " + fileSize);
                    if (fileSize >= 0)
                    {
                        m_appVariables.m_bIsLargeFile = true;
                    }
                }

                // Advance scan: the helper's status updates are forwarded as percentages through
                // EdbEngine_UpdateScanStatus, and the in-progress flag stays set until
                // ProcessAdvanceScan and the folder walk finish, so readFolderMessages reports row
                // totals instead of processed counts during that time.
                if (ScanType.ADVANCE == p_objScanParams.m_objScanType)
                {
                    m_appVariables.m_bIsAdvanceScanInProgress = true;
                    m_appVariables.m_bIsAdvanceScan = true;
                    m_appVariables.m_objHelper.updateScanStatus += new EdbHelper.ScanStatusUpdateHandler(EdbEngine_UpdateScanStatus);
                    if (m_appVariables.m_objHelper.ProcessAdvanceScan())
                    {
                        ObjectHolder.m_objLogFile.Info("Before folder operation in advance scan");
                        breturn = true;
                        // Passing true for advance scan makes readMailboxFolders count all folders
                        // first, and the store kind decided by the helper selects the public or
                        // private walk.
                        readMailboxFolders(m_appVariables.isPublicFolderScan, true, false, null);

                        if (null != m_updatePercentage)
                        {
                            m_updatePercentage(100);
                        }

                        // A full collection after the advance walk frees the memory used while
                        // reading.
                        GC.Collect();
                    }
                    else
                    {
                        breturn = false;
                    }

                    // The in-progress flag is cleared whether or not the advance scan succeeded.
                    m_appVariables.m_bIsAdvanceScanInProgress = false;
                }
                else
                {
                    // MSysObjects is read first, from root page 24; the table name and table maps
                    // checked right after are populated by this read, and every later table lookup
                    // depends on them.
                    EdbTable mSysObjTable = new EdbTable(m_appVariables);
                    mSysObjTable.m_strTableName = "MSysObjects";
                    mSysObjTable.m_i32RootPgNo = 24;
                    mSysObjTable.ReadTable(true);

                    // 40 percent after the system table, 60 after the mailbox table and 100 at the
                    // end of the direct scan.
                    if (null != m_updatePercentage)
                    {
                        m_updatePercentage(40);
                    }

                    ObjectHolder.m_objLogFile.Info("MSysObjects Reading Completed");

                    // A store with a Mailbox table is treated as a private store; without one it
                    // is scanned as a public-folder store.
                    if (m_appVariables.m_hshTabNameMap.ContainsKey("Mailbox"))
                    {
                        m_appVariables.isPublicFolderScan = false;
                    }
                    else
                    {
                        m_appVariables.isPublicFolderScan = true;
                    }

                    // The public store's single EDBPublicFolder is kept at key 0 of
                    // hshEDBPublicFolder, where GetAllMailBoxes, findFolder and the folder walk
                    // look for it.
                    if (m_appVariables.isPublicFolderScan)
                    {
                        EDBPublicFolder objPF = new EDBPublicFolder(m_appVariables);
                        m_appVariables.hshEDBPublicFolder[0] = objPF;
                    }

                    if (!m_appVariables.isPublicFolderScan)
                    {
                        // Reading the Mailbox table fills hshMailbox; when its table number has no
                        // EdbTable, nothing is read and the mailbox map stays as it was.
                        if (m_appVariables.m_hshTabNameMap.ContainsKey("Mailbox"))
                        {
                            int mailBoxTblNo = (int)m_appVariables.m_hshTabNameMap["Mailbox"];

                            if (m_appVariables.m_hshEDBTable.ContainsKey(mailBoxTblNo))
                            {
                                ((EdbTable)m_appVariables.m_hshEDBTable[mailBoxTblNo]).ReadTable(true);
                            }
                        }
                        else
                        {
                            throw new EdbException(0xE0000033u, "Could find Mailbox repository");
                        }

                        // The mailbox count is only logged; an empty private store still goes on
                        // to the folder step.
                        if (m_appVariables.hshMailbox.Count == 0)
                        {
                            ObjectHolder.m_objLogFile.Error("No Mailboxes found");
                        }
                        else
                        {
                            ObjectHolder.m_objLogFile.Error("Mailboxes " + m_appVariables.hshMailbox.Count);
                        }
                    }

                    ObjectHolder.m_objLogFile.Info("Mailboxes Table Reading Completed");
                    if (null != m_updatePercentage)
                    {
                        m_updatePercentage(60);
                    }

                    String fieldMappingPath = "";
                    // Load Header Mapping File
                    try
                    {
                        // When ReadFromCSV is true, a CSV file beside the EDB with the same base
                        // name supplies field mappings. A missing setting converts to false and a
                        // non-boolean value throws into the catch below. Each line is split on
                        // commas, and columns 0, 1 and 2 fill three maps keyed by upper-cased
                        // column 0 or column 1.
                        if (Convert.ToBoolean(ConfigurationManager.AppSettings.Get("ReadFromCSV")))
                        {

                            fieldMappingPath = m_appVariables.m_strEdbPath;
                            // The four characters from the last dot are removed, so
                            // C:\Db\Priv1.edb gives C:\Db\Priv1 and then C:\Db\Priv1.CSV; a path
                            // whose last dot has fewer than three characters after it throws into
                            // the catch.
                            fieldMappingPath = fieldMappingPath.Remove(fieldMappingPath.LastIndexOf("."), 4);
                            fieldMappingPath += ".CSV";

                            if (File.Exists(fieldMappingPath))
                            {
                                using (var reader = new StreamReader(fieldMappingPath))
                                {
                                    while (!reader.EndOfStream)
                                    {
                                        var lstValues = reader.ReadLine().Split(',');

                                        // A line with fewer than three columns or a key already
                                        // present throws; the catch ends the load at that line and
                                        // the entries added before it stay.
                                        m_appVariables.fromFieldMapping_1.Add(lstValues[0].ToUpper(), lstValues[2]);
                                        m_appVariables.fromFieldMapping_2.Add(lstValues[1].ToUpper(), lstValues[2]);
                                        m_appVariables.fromFieldMapping_3.Add(lstValues[1].ToUpper(), lstValues[0]);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception exc)
                    {
                        ObjectHolder.m_objLogFile.Error(exc.Message);
                        ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
                    }
                    finally
                    {
                        fieldMappingPath = null;
                    }

                    // Each mailbox's folders are stored in a table named Folders- plus its
                    // formatted mailbox ID; each such table that exists is read, and mailboxes
                    // without one are passed over.
                    if (m_appVariables.hshMailbox.Count != 0)
                    {
                        foreach (String mailBoxId in m_appVariables.hshMailbox.Keys)
                        {
                            string formattedMailBoxID = EdbMailbox.GetFormattedId(((EdbMailbox)m_appVariables.hshMailbox[mailBoxId]).strMailBoxId);
                            if (m_appVariables.m_hshTabNameMap.ContainsKey("Folders-" + formattedMailBoxID))
                            {
                                int folderTblNo = (int)m_appVariables.m_hshTabNameMap["Folders-" + formattedMailBoxID];

                                if (m_appVariables.m_hshEDBTable.ContainsKey(folderTblNo))
                                {
                                    ((EdbTable)m_appVariables.m_hshEDBTable[folderTblNo]).ReadTable(true);
                                }
                            }
                        }
                    }
                    else
                    {
                        // A public-folder store has one table named Folders; without it an
                        // EdbException is thrown and the scan ends with false.
                        if (m_appVariables.isPublicFolderScan)
                        {
                            if (m_appVariables.m_hshTabNameMap.ContainsKey("Folders"))
                            {
                                int folderTblNo = (int)m_appVariables.m_hshTabNameMap["Folders"];
                                if (m_appVariables.m_hshEDBTable.ContainsKey(folderTblNo))
                                {
                                    ((EdbTable)m_appVariables.m_hshEDBTable[folderTblNo]).ReadTable(true);
                                }
                            }
                            else
                            {
                                throw new EdbException(0xE0000065u, "Could find Folder repository");
                            }

                        }
                    }

                    // The helper removes mailboxes it finds empty before folders are walked, so
                    // they raise no events.
                    m_appVariables.m_objHelper.RemoveEmptyMailbox();

                    ObjectHolder.m_objLogFile.Info("Folder Table Reading Completed");
                    // Walks every mailbox allowed by the MailboxName setting, raising MailboxFound
                    // and FolderFound, without folder counting.
                    readMailboxFolders(m_appVariables.isPublicFolderScan, false, false, null);

                    if (null != m_updatePercentage)
                    {
                        m_updatePercentage(100);
                    }

                    breturn = true;
                }
            }
            catch (Exception e)
            {
                ObjectHolder.m_objLogFile.Error(e.Message);
                ObjectHolder.m_objLogFile.Error(e.StackTrace.ToString());
                // Any exception, including the EdbException thrown for a missing mailbox or folder
                // table, makes Scan return false after logging.
                breturn = false;
            }
            return breturn;
        }

        /// <summary>
        /// Walks the folder tree and raises FolderFound for each folder, depth first, building each
        /// FolderPath from its parent's. p_isAdvanceScan counts all folders first;
        /// p_isDeserializeCall suppresses MailboxFound and, for a private store, limits the walk to
        /// the mailbox named by p_mailboxKey. A public store is walked from its two root folders,
        /// and a private store from each mailbox's top folders, optionally restricted by the
        /// comma-separated MailboxName app setting.
        /// </summary>
        public void readMailboxFolders(Boolean p_isPublicStore, Boolean p_isAdvanceScan
            , Boolean p_isDeserializeCall, String p_mailboxKey)
        {
            EDBPublicFolder objPF = null;
            Mailbox objMailbox = null;
            EdbFolder edbFolder = null;
            EdbFolder edbFolderNonIpm = null;

            try
            {
                if (true == m_appVariables.isStopEventRaised)
                {
                    return;
                }

                // The count feeds the advance-scan progress percentage and is added to
                // m_totalFoldersInEDB.
                if (p_isAdvanceScan)
                {
                    //This method will obtain the count of the total number of the folders present in public folder/Mailbox
                    getTotalFolderCount(p_isPublicStore);
                }

                if (p_isPublicStore)
                {

                    try
                    {
                        ObjectHolder.m_objLogFile.Error("Reading Public Folders 2010");
                        //If the mailbox store is of public type, read the folders only for the public type mailbox
                        objPF = (EDBPublicFolder)m_appVariables.hshEDBPublicFolder[0];

                        if (null != objPF)
                        {
                            if (true == m_appVariables.isStopEventRaised)
                            {
                                return;
                            }

                            // The public store is announced as one mailbox flagged
                            // m_isPublicStore, the same way GetAllMailBoxes reports it.
                            if (!p_isDeserializeCall)
                            {
                                if (null != m_mailboxFound)
                                {
                                    Guid readerGuid = m_ReaderGuid;
                                    objMailbox =
                                        new Mailbox(new MailboxID(readerGuid.ToString(),
                                        objPF.strPublicFolderId), objPF.Name);
                                    objMailbox.m_isPublicStore = true;
                                    m_mailboxFound(objMailbox);
                                }
                            }

                            // Each of the two root keys is logged when absent and walked only when
                            // present.
                            if (!objPF.PublicFolders.Contains("0100000000000006"))
                            {
                                ObjectHolder.m_objLogFile.Info("IPM Folder not found.");
                            }
                            if (!objPF.PublicFolders.Contains("0100000000000009"))
                            {
                                ObjectHolder.m_objLogFile.Info("NON_IPM Folder not found.");
                            }

                            if (objPF.PublicFolders.Contains("0100000000000006"))
                            {
                                //Start adding the folders under the roots
                                edbFolder = (EdbFolder)objPF.PublicFolders["0100000000000006"];// Top Of Information Store
                                // Root paths start with two backslashes and the store name: a
                                // store named Public with root Top gives \\Public\Top. Root
                                // folders get the public folder ID as their parent ID.
                                edbFolder.FolderPath = "\\\\" + objPF.Name
                                    + "\\" + edbFolder.strFolderName;
                                raiseFolderEvent(edbFolder, objPF.strPublicFolderId
                                    , objPF.Name, objPF.strPublicFolderId);
                                // Descendants are raised depth first beneath this root before the
                                // second root is handled.
                                addSubNodesForPublicFolders(edbFolder.FolderPath
                                    , ref edbFolder.alistSubFolderIds
                                    , edbFolder.strFolderID, ref objPF, p_isAdvanceScan);
                            }

                            if (objPF.PublicFolders.Contains("0100000000000009"))
                            {
                                edbFolderNonIpm = (EdbFolder)objPF.PublicFolders["0100000000000009"];// NON_IPM Sub Tree
                                ObjectHolder.m_objLogFile.Error("Completed Reading Folders 1");
                                // The second root gets the same path form and parent ID and is
                                // walked the same way.
                                edbFolderNonIpm.FolderPath = "\\\\" + objPF.Name
                                    + "\\" + edbFolderNonIpm.strFolderName;
                                raiseFolderEvent(edbFolderNonIpm, objPF.strPublicFolderId
                                    , objPF.Name, objPF.strPublicFolderId);
                                addSubNodesForPublicFolders(edbFolderNonIpm.FolderPath
                                    , ref edbFolderNonIpm.alistSubFolderIds
                                    , edbFolderNonIpm.strFolderID, ref objPF, p_isAdvanceScan);
                            }
                        }

                        ObjectHolder.m_objLogFile.Error("Completed Reading Folders 2");

                    }
                    catch (Exception exc)
                    {
                        ObjectHolder.m_objLogFile.Error(exc.Message);
                        ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
                    }
                }
                else
                {
                    String[] strMailboxNameList = null;

                    // Names in the MailboxName setting are matched case-insensitively against
                    // mailbox names but are not trimmed, so in A, B the second entry is compared
                    // with its leading space. A name listed twice walks its mailbox twice.
                    String strMailboxName = ConfigurationManager.AppSettings.Get("MailboxName");

                    if (!string.IsNullOrEmpty(strMailboxName))
                    {
                        strMailboxNameList = strMailboxName.Split(',');
                    }

                    if (!p_isDeserializeCall)
                    {
                        if (null != strMailboxNameList)
                        {
                            foreach (String strEachMailboxName in strMailboxNameList)
                            {
                                foreach (String key in m_appVariables.hshMailbox.Keys)
                                {
                                    if (((EdbMailbox)m_appVariables.hshMailbox[key]).strMailBoxName.Equals
                                                    (strEachMailboxName, StringComparison.OrdinalIgnoreCase))
                                    {
                                        readPrivateStoreMailbox(key, p_isAdvanceScan, p_isDeserializeCall);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // With no MailboxName setting every mailbox in hshMailbox is walked.
                            foreach (String key in m_appVariables.hshMailbox.Keys)
                            {
                                readPrivateStoreMailbox(key, p_isAdvanceScan, p_isDeserializeCall);
                            }
                        }
                    }
                    else
                    {
                        // A deserialize call walks only the mailbox whose key was passed.
                        readPrivateStoreMailbox(p_mailboxKey, p_isAdvanceScan, p_isDeserializeCall);
                    }
                }
            }
            catch (Exception exc)
            {
                ObjectHolder.m_objLogFile.Error(exc.Message);
                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
            }
            finally
            {
                objPF = null;
                objMailbox = null;
                edbFolder = null;
                edbFolderNonIpm = null;
            }
        }

        /// <summary>
        /// Reports one private mailbox and walks its top folders. Mailboxes whose name contains /o,
        /// which includes any containing /ou, are neither reported nor walked. Before paths are
        /// built, a name containing a NUL character loses its last character and is trimmed. Top
        /// folders take the mailbox ID as parent ID and \\Name\Folder as path, and addSubNodes
        /// walks below them. An unknown key throws inside and is logged.
        /// </summary>
        private void readPrivateStoreMailbox(String key, Boolean p_isAdvanceScan, Boolean p_isDeserializeCall)
        {
            try
            {
                EdbMailbox edbMailbox =
                     (EdbMailbox)m_appVariables.hshMailbox[key];
                if (true == m_appVariables.isStopEventRaised)
                {
                    return;
                }

                // MailboxFound is skipped on deserialize calls, as the caller already knows the
                // mailbox.
                if (!p_isDeserializeCall)
                {
                    if (null != m_mailboxFound
                        && !edbMailbox.strMailBoxName.Contains("/o")
                        && !edbMailbox.strMailBoxName.Contains("/ou"))
                    {
                        Mailbox objMailbox =
                                      new Mailbox(new MailboxID(m_ReaderGuid.ToString(),
                                      edbMailbox.strMailBoxId), edbMailbox.strMailBoxName);
                        m_mailboxFound(objMailbox);
                    }
                }

                String strMailboxName = "";
                // The NUL test looks anywhere in the name but removes only the last character, so
                // Sales followed by a NUL becomes Sales, while a NUL in the middle leaves the name
                // ending one character short.
                if (edbMailbox.strMailBoxName.Contains("\0"))
                {
                    strMailboxName = edbMailbox.strMailBoxName.Remove(edbMailbox.strMailBoxName.Length - 1);
                }
                else
                {
                    strMailboxName = edbMailbox.strMailBoxName;
                }

                strMailboxName = strMailboxName.Trim();
                if (!strMailboxName.Contains("/o") && !strMailboxName.Contains("/ou"))
                {
                    // Top folders are taken in the order of alistSubFolderIds; IDs missing from
                    // MailBoxFolders are passed over.
                    if (edbMailbox.alistSubFolderIds.Count != 0)
                    {
                        for (int nIndex = 0; nIndex < edbMailbox.alistSubFolderIds.Count; nIndex++)
                        {
                            EdbFolder edbFolder =
                                (EdbFolder)edbMailbox.MailBoxFolders[edbMailbox.alistSubFolderIds[nIndex].ToString()];
                            if (null != edbFolder)
                            {
                                // With mailbox MB1 and top folder Inbox the path is \\MB1\Inbox;
                                // the mailbox ID also serves as the parent ID.
                                edbFolder.FolderPath = "\\\\" + strMailboxName
                                    + "\\" + edbFolder.strFolderName;
                                raiseFolderEvent(edbFolder, edbMailbox.strMailBoxId
                                                            , edbMailbox.strMailBoxName
                                                                , edbMailbox.strMailBoxId);
                                addSubNodes(edbFolder.FolderPath, ref edbFolder.alistSubFolderIds
                                                            , strMailboxName, edbFolder.strFolderID
                                                                , ref edbMailbox, p_isAdvanceScan);
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                ObjectHolder.m_objLogFile.Error(exc.Message);
                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Adds the number of folders in the store to m_totalFoldersInEDB for the advance-scan
        /// percentage; the existing total is added to, not reset. A public store counts only when
        /// both root folders exist: the two roots plus all their descendants. A private store
        /// counts each mailbox's top folders and their descendants, stopping between mailboxes on a
        /// stop request. All exceptions are swallowed, so a failure leaves a partial count.
        /// </summary>
        public void getTotalFolderCount(Boolean p_isPublicStore)
        {
            try
            {
                if (p_isPublicStore)
                {
                    try
                    {
                        EDBPublicFolder objPF = (EDBPublicFolder)m_appVariables.hshEDBPublicFolder[0];
                        if (null != objPF)
                        {
                            if (!objPF.PublicFolders.Contains("0100000000000006"))
                            {
                                return;
                            }
                            if (!objPF.PublicFolders.Contains("0100000000000009"))
                            {
                                return;
                            }
                            EdbFolder edbFolder =
                                (EdbFolder)objPF.PublicFolders["0100000000000006"];
                            EdbFolder edbFolderNonIpm =
                                (EdbFolder)objPF.PublicFolders["0100000000000009"];
                            // The two roots are counted here directly and their descendants by the
                            // recursive helper.
                            m_totalFoldersInEDB++;
                            m_totalFoldersInEDB++;
                            addSubNodesForPublicFolders(ref edbFolder.alistSubFolderIds, ref objPF);
                            addSubNodesForPublicFolders(ref edbFolderNonIpm.alistSubFolderIds, ref objPF);

                        }
                    }
                    catch
                    {
                    }
                }
                else
                {
                    foreach (String key in m_appVariables.hshMailbox.Keys)
                    {
                        if (true == m_appVariables.isStopEventRaised)
                        {
                            break;
                        }
                        EdbMailbox edbMailbox =
                            (EdbMailbox)m_appVariables.hshMailbox[key];
                        try
                        {
                            if (edbMailbox.alistSubFolderIds.Count != 0)
                            {
                                for (int nIndex = 0; nIndex < edbMailbox.alistSubFolderIds.Count; nIndex++)
                                {
                                    EdbFolder edbFolder =
                                        (EdbFolder)edbMailbox.MailBoxFolders[edbMailbox.alistSubFolderIds[nIndex].ToString()];
                                    if (null != edbFolder)
                                    {
                                        // Each top folder present in MailBoxFolders adds one
                                        // before its descendants are counted.
                                        m_totalFoldersInEDB++;
                                        addSubNodes(ref edbFolder.alistSubFolderIds, ref edbMailbox);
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

        /// <summary>
        /// Recursive counting walk of public folders: each listed ID present in PublicFolders adds
        /// one and its children are counted in turn. Each child has its own try, so an error skips
        /// only that branch; the stop flag ends the current level. The list's Count is read before
        /// the loop, so a null list throws to the caller.
        /// </summary>
        public void addSubNodesForPublicFolders(ref System.Collections.ArrayList
                                    p_alistSubNodeIds, ref EDBPublicFolder p_objMailbox)
        {
            int intCount = p_alistSubNodeIds.Count;
            for (int nIndex = 0; nIndex < intCount; nIndex++)
            {
                try
                {
                    if (true == m_appVariables.isStopEventRaised)
                    {
                        break;
                    }
                    if (p_objMailbox.PublicFolders.Contains(
                         p_alistSubNodeIds[nIndex].ToString()))
                    {
                        EdbFolder edbFolder =
                            (EdbFolder)p_objMailbox.PublicFolders
                                            [p_alistSubNodeIds[nIndex]];

                        if (null != edbFolder)
                        {
                            m_totalFoldersInEDB++;
                            if (edbFolder.alistSubFolderIds.Count != 0)
                            {
                                addSubNodesForPublicFolders(ref edbFolder.
                                    alistSubFolderIds, ref p_objMailbox);
                            }
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Counting walk for a mailbox's folders. One try covers the whole loop, so an error ends
        /// the remaining siblings at that level silently, unlike the public version's per-child
        /// try.
        /// </summary>
        public void addSubNodes(ref System.Collections.ArrayList p_alistSubNodeIds
                                            , ref EdbMailbox p_objMailbox)
        {
            try
            {
                int intCount = p_alistSubNodeIds.Count;
                for (int nIndex = 0; nIndex < intCount; nIndex++)
                {
                    if (true == m_appVariables.isStopEventRaised)
                    {
                        break;
                    }
                    if (p_objMailbox.MailBoxFolders.Contains(
                         p_alistSubNodeIds[nIndex].ToString()))
                    {
                        EdbFolder edbFolder =
                            (EdbFolder)p_objMailbox.MailBoxFolders
                                            [p_alistSubNodeIds[nIndex]];

                        if (null != edbFolder)
                        {
                            m_totalFoldersInEDB++;
                            if (edbFolder.alistSubFolderIds.Count != 0)
                            {
                                addSubNodes(ref edbFolder.alistSubFolderIds, ref p_objMailbox);
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Raises FolderFound for each listed child present in PublicFolders, giving it the
        /// parent's path plus a backslash and its name and the parent's folder ID, then recurses
        /// depth first. The debug lines read the list and the map before the loop's try, so a null
        /// list throws to the caller. p_isAdvanceScan is only passed down.
        /// </summary>
        public void addSubNodesForPublicFolders(String p_currentFolderPath
                            , ref System.Collections.ArrayList p_alistSubNodeIds
                            , String p_parentFolderId, ref EDBPublicFolder p_objMailbox
                                    , Boolean p_isAdvanceScan)
        {
            ObjectHolder.m_objLogFile.Debug("Folder Count" + p_alistSubNodeIds.Count);
            ObjectHolder.m_objLogFile.Debug("Folder Path" + p_currentFolderPath);
            ObjectHolder.m_objLogFile.Debug("Mailbox" + p_objMailbox.PublicFolders.Count);

            int intCount = p_alistSubNodeIds.Count;
            for (int nIndex = 0; nIndex < intCount; nIndex++)
            {
                try
                {
                    if (true == m_appVariables.isStopEventRaised)
                    {
                        break;
                    }
                    if (p_objMailbox.PublicFolders.Contains(
                         p_alistSubNodeIds[nIndex].ToString()))
                    {
                        EdbFolder edbFolder =
                            (EdbFolder)p_objMailbox.PublicFolders
                                            [p_alistSubNodeIds[nIndex]];

                        if (null != edbFolder)
                        {
                            // With parent path \\Public\Top and child Projects the path becomes
                            // \\Public\Top\Projects; the path is stored on the folder itself, so
                            // children read it as their parent path.
                            edbFolder.FolderPath = p_currentFolderPath + "\\" + edbFolder.strFolderName;
                            raiseFolderEvent(edbFolder, p_objMailbox.strPublicFolderId
                                                            , p_objMailbox.Name, p_parentFolderId);
                            if (edbFolder.alistSubFolderIds.Count != 0)
                            {
                                addSubNodesForPublicFolders(edbFolder.FolderPath
                                    , ref edbFolder.alistSubFolderIds
                                    , edbFolder.strFolderID, ref p_objMailbox, p_isAdvanceScan);
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    ObjectHolder.m_objLogFile.Error(exc.Message);
                    ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
                }
            }
        }

        /// <summary>
        /// Private-store form of the walk above. One try covers the loop, so an error stops the
        /// rest of that level. mailBoxName and p_isAdvanceScan are only passed down; the event data
        /// uses the mailbox object's ID and name.
        /// </summary>
        public void addSubNodes(String p_currentFolderPath, ref System.Collections.ArrayList p_alistSubNodeIds
                                    , String mailBoxName, String p_parentFolderId, ref EdbMailbox p_objMailbox
                                            , Boolean p_isAdvanceScan)
        {
            try
            {
                ObjectHolder.m_objLogFile.Debug("Folder Count" + p_alistSubNodeIds.Count);
                ObjectHolder.m_objLogFile.Debug("Folder Path" + p_currentFolderPath);
                ObjectHolder.m_objLogFile.Debug("Mailbox" + p_objMailbox.strMailBoxName);
                int intCount = p_alistSubNodeIds.Count;
                for (int nIndex = 0; nIndex < intCount; nIndex++)
                {
                    if (true == m_appVariables.isStopEventRaised)
                    {
                        break;
                    }
                    if (p_objMailbox.MailBoxFolders.Contains(
                         p_alistSubNodeIds[nIndex].ToString()))
                    {
                        EdbFolder edbFolder =
                            (EdbFolder)p_objMailbox.MailBoxFolders
                                            [p_alistSubNodeIds[nIndex]];

                        if (null != edbFolder)
                        {

                            // With parent path \\MB1\Inbox and child Projects the path becomes
                            // \\MB1\Inbox\Projects.
                            edbFolder.FolderPath = p_currentFolderPath + "\\" + edbFolder.strFolderName;
                            raiseFolderEvent(edbFolder, p_objMailbox.strMailBoxId
                                                            , p_objMailbox.strMailBoxName, p_parentFolderId);
                            if (edbFolder.alistSubFolderIds.Count != 0)
                            {
                                addSubNodes(edbFolder.FolderPath, ref edbFolder.alistSubFolderIds
                                                            , mailBoxName, edbFolder.strFolderID
                                                                , ref p_objMailbox, p_isAdvanceScan);
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                ObjectHolder.m_objLogFile.Error(exc.Message);
                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Reads all items of one folder, stores a ClsFolderCompletion for it in
        /// m_HashFolderIdNdItemCount, raises FolderItemsCompletion and moves the progress from 50
        /// toward 100. Hashtable.Add throws on a folder ID already stored, and the inner catch logs
        /// it, skipping the event and the progress step for that folder.
        /// </summary>
        private void readFoldersForAdvanceScan(EdbFolder p_edbFolder)
        {
            ThreadParams tp = null;
            uint uiFolderItemCnt = 0;
            try
            {
                if (null != p_edbFolder)
                {
                    try
                    {
                        //Get the Thread Data Object
                        tp = new ThreadParams(p_edbFolder);

                        //Records processed and the folder will be added to the Folder Queue.
                        uiFolderItemCnt = readFolderMessages(tp);

                        // During an advance scan readFolderMessages returns the row total, so the
                        // completion count is the number of rows, not the number reported.
                        ClsFolderCompletion objFolderCompletion = new ClsFolderCompletion();
                        objFolderCompletion.m_objFolderID = new FolderID(m_ReaderGuid.ToString(), p_edbFolder.strMailboxId
                                                                            , p_edbFolder.strFolderID);
                        objFolderCompletion.m_uiFolderItemsCnt = uiFolderItemCnt;

                        m_appVariables.m_HashFolderIdNdItemCount.Add(p_edbFolder.strFolderID, objFolderCompletion);

                        // The completion object is already in the table, so setting its folder
                        // type here changes the stored entry too. Unlike SetFolderTypeInFolderID,
                        // IPF.Note maps to Mail explicitly and other classes to Default.
                        switch (p_edbFolder.strContainerClass)
                        {
                            case "IPF.Appointment":
                                objFolderCompletion.m_objFolderID.m_FolderType = (int)FolderType.Calendar;
                                break;
                            case "IPF.Contact":
                                objFolderCompletion.m_objFolderID.m_FolderType = (int)FolderType.Contacts;
                                break;
                            case "IPF.Journal":
                                objFolderCompletion.m_objFolderID.m_FolderType = (int)FolderType.Journals;
                                break;
                            case "IPF.StickyNote":
                                objFolderCompletion.m_objFolderID.m_FolderType = (int)FolderType.Notes;
                                break;
                            case "IPF.Task":
                                objFolderCompletion.m_objFolderID.m_FolderType = (int)FolderType.Tasks;
                                break;
                            case "IPF.Note":
                                objFolderCompletion.m_objFolderID.m_FolderType = (int)FolderType.Mail;
                                break;
                            default:
                                objFolderCompletion.m_objFolderID.m_FolderType = (int)FolderType.Default;
                                break;
                        }

                        if (null != m_folderItemsCompletion)
                        {
                            m_folderItemsCompletion(objFolderCompletion);
                        }

                        // Progress is 50 plus the finished share of 50, with integer division: 3
                        // of 12 folders gives 3 * 50 / 12 = 12 and reports 62, and the last folder
                        // reports 100.
                        m_currentFolderCountInEDB++;
                        Int32 intPercent = (m_currentFolderCountInEDB * 50) / m_totalFoldersInEDB;
                        if (null != m_updatePercentage)
                        {
                            m_updatePercentage(50 + intPercent);
                        }
                    }
                    catch (Exception exc)
                    {
                        ObjectHolder.m_objLogFile.Error(exc.Message);
                        ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
                    }
                }
            }
            catch (Exception exc)
            {
                ObjectHolder.m_objLogFile.Error(exc.Message);
                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
            }
            finally
            {
                tp = null;
            }
        }

        /// <summary>
        /// Raises FolderFound for one folder unless a stop is pending or nobody subscribed. The
        /// Folder carries the reader GUID, mailbox and folder IDs, mailbox name, parent ID, name,
        /// system flag, path and ContentCount as item count, and its type is set from the container
        /// class on both the Folder and its FolderID. In an advance scan, a completion already
        /// stored for the folder is raised right after, so that FolderItemsCompletion follows its
        /// FolderFound.
        /// </summary>
        private void raiseFolderEvent(EdbFolder p_edbFolder, String p_mailboxID
            , String p_mailboxName, String p_parentFolderId)
        {
            Folder folder = null;
            ClsFolderCompletion objFolderCompletion = null;
            try
            {
                if (m_appVariables.isStopEventRaised)
                {
                    return;
                }
                if (null != m_folderFound)
                {
                    folder = new Folder(new FolderID(m_ReaderGuid.ToString(), p_mailboxID, p_edbFolder.strFolderID)
                                        , p_mailboxName, p_parentFolderId, p_edbFolder.strFolderName, p_edbFolder.IsSystemFolder);

                    folder.m_folderPath = p_edbFolder.FolderPath;
                    // The item count comes from the folder's ContentCount, not from reading its
                    // rows.
                    folder.FolderItemCount = p_edbFolder.ContentCount;

                    // Same mapping as SetFolderTypeInFolderID, applied to both the Folder and its
                    // ID; unknown classes become Mail.
                    switch (p_edbFolder.strContainerClass)
                    {
                        case "IPF.Appointment":
                            folder.m_FolderType = FolderType.Calendar;
                            folder.m_objFolderID.m_FolderType = (int)FolderType.Calendar;
                            break;
                        case "IPF.Contact":
                            folder.m_FolderType = FolderType.Contacts;
                            folder.m_objFolderID.m_FolderType = (int)FolderType.Contacts;
                            break;
                        case "IPF.Journal":
                            folder.m_FolderType = FolderType.Journals;
                            folder.m_objFolderID.m_FolderType = (int)FolderType.Journals;
                            break;
                        case "IPF.StickyNote":
                            folder.m_FolderType = FolderType.Notes;
                            folder.m_objFolderID.m_FolderType = (int)FolderType.Notes;
                            break;
                        case "IPF.Task":
                            folder.m_FolderType = FolderType.Tasks;
                            folder.m_objFolderID.m_FolderType = (int)FolderType.Tasks;
                            break;
                        default:
                            folder.m_FolderType = FolderType.Mail;
                            folder.m_objFolderID.m_FolderType = (int)FolderType.Mail;
                            break;
                    }

                    m_folderFound(folder);

                    // Both the stored entry and the advance-scan flag are required, so stored
                    // completions are not replayed in a direct scan.
                    if (m_appVariables.m_HashFolderIdNdItemCount.ContainsKey(p_edbFolder.strFolderID) &&
                        m_appVariables.m_bIsAdvanceScan)
                    {
                        objFolderCompletion = new ClsFolderCompletion();
                        objFolderCompletion = (ClsFolderCompletion)m_appVariables.m_HashFolderIdNdItemCount[p_edbFolder.strFolderID];

                        if (null != m_folderItemsCompletion)
                        {
                            m_folderItemsCompletion(objFolderCompletion);
                        }
                    }

                }
            }
            catch (Exception exc)
            {
                ObjectHolder.m_objLogFile.Error(exc.Message);
                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
            }
            finally
            {
                folder = null;
                objFolderCompletion = null;
            }
        }

        /// <summary>
        /// Forwards an object straight to FolderFound; unlike the mailbox forwarder it does not
        /// check the stop flag.
        /// </summary>
        private void f_objFolderTab_eGetFolder(Object p_obj)
        {
            try
            {
                if (null != m_folderFound)
                {
                    m_folderFound(p_obj);
                }
            }
            catch (Exception e)
            {
                ObjectHolder.m_objLogFile.Error(e.Message);
                ObjectHolder.m_objLogFile.Error(e.StackTrace);
            }

        }

        /// <summary>
        /// Forwards an object to MailboxFound unless a stop is pending.
        /// </summary>
        private void f_objMailboxTab_eGetMailbox(Object p_obj)
        {
            try
            {
                if (m_appVariables.isStopEventRaised)
                {
                    return;
                }
                if (null != m_mailboxFound)
                {
                    m_mailboxFound(p_obj);
                }
            }
            catch (Exception e)
            {
                ObjectHolder.m_objLogFile.Error(e.Message);
                ObjectHolder.m_objLogFile.Error(e.StackTrace);
            }
        }

        /// <summary>
        /// Handler for the helper's scan status during an advance scan; it forwards the percentage,
        /// and an exception from a subscriber is swallowed.
        /// </summary>
        internal void EdbEngine_UpdateScanStatus(Int32 p_intPer)
        {
            try
            {
                if (null != m_updatePercentage)
                {
                    m_updatePercentage(p_intPer);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Completes a journal item from a folder scan and raises JournalFound. The ID is rebuilt
        /// from reader GUID, mailbox, folder and message ID, the folder path and folder type are
        /// set, and the event fires only when the scan object enables journals. With no subscriber
        /// the item is left unchanged.
        /// </summary>
        private void raiseJournalEvent(String p_mailboxID, String p_folderId
                                        , String p_messageID, JournalItem p_JournalItem, String p_folderPath, string p_containerClass)
        {
            try
            {
                if (m_appVariables.isStopEventRaised)
                {
                    return;
                }
                if (null != m_journalFound)
                {
                    p_JournalItem.Journal_ID = new JournalID(m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);

                    p_JournalItem.FolderPath = p_folderPath;

                    FolderID objFolderId = p_JournalItem.Journal_ID.m_objFolderID;
                    SetFolderTypeInFolderID(ref objFolderId, p_containerClass);


                    // The gate here is the shared scan object: without one, or with journals off,
                    // the item is completed but not reported.
                    if (null != m_appVariables.m_oScanObject
                        && true == m_appVariables.m_oScanObject.m_bJournal
                        && null != m_journalFound)
                    {
                        m_journalFound(p_JournalItem);
                    }
                }
            }
            catch (Exception exc)
            {
                ObjectHolder.m_objLogFile.Error(exc.Message);
                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Note form of the same step: the NoteID is rebuilt, path and folder type set, and
        /// NoteFound fires only when the scan object enables notes.
        /// </summary>
        private void raiseNoteEvent(String p_mailboxID, String p_folderId
                                        , String p_messageID, NoteItem p_NoteItem, String p_folderPath, string p_containerClass)
        {
            try
            {
                if (m_appVariables.isStopEventRaised)
                {
                    return;
                }
                if (null != m_noteFound)
                {
                    p_NoteItem.Note_ID = new NoteID(m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    p_NoteItem.FolderPath = p_folderPath;

                    FolderID objFolderId = p_NoteItem.Note_ID.m_objFolderID;
                    SetFolderTypeInFolderID(ref objFolderId, p_containerClass);

                    if (null != m_appVariables.m_oScanObject
                        && true == m_appVariables.m_oScanObject.m_bNote
                        && null != m_noteFound)
                    {
                        m_noteFound(p_NoteItem);
                    }
                }
            }
            catch (Exception exc)
            {
                ObjectHolder.m_objLogFile.Error(exc.Message);
                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Task form: the TaskID is rebuilt, path and folder type set, and TaskFound fires only
        /// when the scan object enables tasks.
        /// </summary>
        private void raiseTaskEvent(String p_mailboxID, String p_folderId
                                        , String p_messageID, TaskItem p_TaskItem, String p_folderPath, string p_containerClass)
        {
            try
            {
                if (m_appVariables.isStopEventRaised)
                {
                    return;
                }
                if (null != m_taskFound)
                {
                    p_TaskItem.Task_ID = new TaskID(m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    p_TaskItem.FolderPath = p_folderPath;

                    FolderID objFolderId = p_TaskItem.Task_ID.m_objFolderID;
                    SetFolderTypeInFolderID(ref objFolderId, p_containerClass);

                    if (null != m_appVariables.m_oScanObject
                        && true == m_appVariables.m_oScanObject.m_bTask
                        && null != m_taskFound)
                    {
                        m_taskFound(p_TaskItem);
                    }
                }
            }
            catch (Exception exc)
            {
                ObjectHolder.m_objLogFile.Error(exc.Message);
                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Appointment form: the AppointmentID is rebuilt, path and folder type set, and
        /// CalendarFound fires only when the scan object enables calendars. A null item throws into
        /// the catch and is logged.
        /// </summary>
        private void raiseCalendarEvent(String p_mailboxID, String p_folderId
                                        , String p_messageID, AppointmentItem p_CalItem, String p_folderPath, string p_containerClass)
        {
            try
            {
                if (m_appVariables.isStopEventRaised)
                {
                    return;
                }
                if (null != m_calendarFound)
                {
                    p_CalItem.Appointment_ID = new AppointmentID(m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    p_CalItem.FolderPath = p_folderPath;

                    FolderID objFolderId = p_CalItem.Appointment_ID.m_objFolderID;
                    SetFolderTypeInFolderID(ref objFolderId, p_containerClass);

                    if (null != m_appVariables.m_oScanObject
                        && true == m_appVariables.m_oScanObject.m_bCalendar
                        && null != m_calendarFound)
                    {
                        m_calendarFound(p_CalItem);
                    }
                }
            }
            catch (Exception exc)
            {
                ObjectHolder.m_objLogFile.Error(exc.Message);
                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Contact form: the ContactID is rebuilt, the path set through FoldePath, the folder type
        /// set, and ContactFound fires only when the scan object enables contacts.
        /// </summary>
        private void raiseContactEvent(String p_mailboxID, String p_folderId
                                        , String p_messageID, ContactItem p_ContactItem, String p_folderPath, string p_containerClass)
        {
            try
            {
                if (m_appVariables.isStopEventRaised)
                {
                    return;
                }
                if (null != m_contactFound)
                {
                    p_ContactItem.Contact_ID = new ContactID(m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    p_ContactItem.FoldePath = p_folderPath;

                    FolderID objFolderId = p_ContactItem.Contact_ID.m_objFolderID;
                    SetFolderTypeInFolderID(ref objFolderId, p_containerClass);

                    if (null != m_appVariables.m_oScanObject
                        && true == m_appVariables.m_oScanObject.m_bContact
                        && null != m_contactFound)
                    {
                        m_contactFound(p_ContactItem);
                    }
                }
            }
            catch (Exception exc)
            {
                ObjectHolder.m_objLogFile.Error(exc.Message);
                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Distribution list form: the DistributionListID is rebuilt, path and folder type set, and
        /// DistributionListFound fires only when the scan object enables distribution lists.
        /// </summary>
        private void raiseDistListEvent(String p_mailboxID, String p_folderId
                                        , String p_messageID, DistListItem p_ContactItem, String p_folderPath, string p_containerClass)
        {
            try
            {
                if (m_appVariables.isStopEventRaised)
                {
                    return;
                }
                if (null != m_distListFound)
                {
                    p_ContactItem.DistList_ID = new DistributionListID(m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    p_ContactItem.FolderPath = p_folderPath;

                    FolderID objFolderId = p_ContactItem.DistList_ID.m_objFolderID;
                    SetFolderTypeInFolderID(ref objFolderId, p_containerClass);

                    if (null != m_appVariables.m_oScanObject
                        && true == m_appVariables.m_oScanObject.m_bDistList
                        && null != m_distListFound)
                    {
                        m_distListFound(p_ContactItem);
                    }
                }
            }
            catch (Exception exc)
            {
                ObjectHolder.m_objLogFile.Error(exc.Message);
                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Finishes a mail from a folder scan and raises MailFound. The helper's ExtractEml runs
        /// for every mail, and the .eml and folder paths are set on it only when .eml generation is
        /// on. A MailID and folder type are assigned and MD5 computed. The event fires when the
        /// scan object enables mail and, if an email filter is active, only when applyFilter
        /// reports a match; a filter error is logged and no event fires.
        /// </summary>
        private void raiseEmailEvent(String p_mailboxID, String p_folderId
                                      , String p_messageID, Mail p_emailItem
                                        , String p_emlFilePath, String p_folderPath, string p_containerClass,
                                        GetParams p_objGetParams)
        {
            MailManipulator objMailHelper = null;
            bool bEmailCreationTime = false;

            try
            {
                if (m_appVariables.isStopEventRaised)
                {
                    return;
                }
                if (null != p_emailItem)
                {
                    // ExtractEml takes the mail by ref and receives the planned path, which is
                    // empty when processMail did not build one.
                    m_appVariables.m_objHelper.ExtractEml(p_objGetParams, ref p_emailItem, p_emlFilePath, m_strDestFolderPath);

                    if (m_appVariables.m_generateEmlFile)
                    {
                        p_emailItem.m_strEMLFilePath = p_emlFilePath;
                        p_emailItem.m_strFolderPath = p_folderPath;
                    }

                    // The MailID is rebuilt from reader GUID, mailbox, folder and message ID
                    // before the folder type is set on it.
                    p_emailItem.m_objMailID =
                        new MailID(m_ReaderGuid.ToString(), p_mailboxID,
                        p_folderId, p_messageID);

                    FolderID objFolderId = p_emailItem.m_objMail_ID.m_objFolderID;
                    SetFolderTypeInFolderID(ref objFolderId, p_containerClass);

                    objMailHelper = new MailManipulator();
                    if (null != p_emailItem)
                    {
                        // MD5 is computed after extraction, on the mail as the helper left it.
                        p_emailItem.MD5 = objMailHelper.GetMD5Value(p_emailItem);
                    }
                    objMailHelper = null;

                    // With GetParams and an ObjectFilter but no email filter, the mail is reported
                    // unfiltered; without GetParams or without an ObjectFilter it is also
                    // reported.
                    if (null != m_appVariables.m_oScanObject
                        && (true == m_appVariables.m_oScanObject.m_bMail))
                    {
                        if (null != p_objGetParams)
                        {
                            if (null != p_objGetParams.ObjectFilter)
                            {
                                try
                                {
                                    if (null != p_emailItem)
                                    {
                                        if (null != p_objGetParams)
                                        {
                                            if (null != p_objGetParams.ObjectFilter)
                                            {
                                                if (p_objGetParams.ObjectFilter.bIsEmailFilter == true)
                                                {
                                                    TORTEZA.SysReader2Helper.SysReader2CommanMethods objMethods = new SysReader2CommanMethods();
                                                    objMethods.applyFilter(ref bEmailCreationTime, p_objGetParams, p_emailItem, MailItemType.EMAIL);

                                                    if (bEmailCreationTime && null != m_mailFound) //Filter matches the email creation time
                                                    {
                                                        m_mailFound(p_emailItem);
                                                    }

                                                    return;
                                                }
                                                else
                                                {

                                                    if (null != m_mailFound)
                                                    {
                                                        m_mailFound(p_emailItem);
                                                    }
                                                }
                                            }
                                        }

                                    }
                                }
                                catch (Exception exc)
                                {

                                    ObjectHolder.m_objLogFile.Error(exc.Message + "[GetMail:ApplyFilter]");
                                    ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
                                }
                            }
                            else
                            {
                                if (null != m_mailFound)
                                {
                                    m_mailFound(p_emailItem);
                                }
                            }
                        }
                        else
                        {
                            if (null != m_mailFound)
                            {
                                m_mailFound(p_emailItem);
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
               ObjectHolder.m_objLogFile.Error(exc.Message);
                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Maps a container class to a FolderType on the FolderID: IPF.Appointment to Calendar,
        /// IPF.Contact to Contacts, IPF.Journal to Journals, IPF.StickyNote to Notes, IPF.Task to
        /// Tasks, and anything else, including null or IPF.Note, to Mail. Matching is exact and
        /// case-sensitive.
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
                        p_objFolderID.m_FolderType = (int)FolderType.Mail;
                        break;
                }
            }
            catch (Exception exc)
            {
                ObjectHolder.m_objLogFile.Error(exc.Message);
                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Reads a folder's items straight from the store and routes each row by message class. It
        /// clears the embedded-attachment date map, loads rows through GetFolderItems, and for each
        /// row with a non-empty ID in column 0 calls the matching process method when the scan
        /// object enables that kind, counting successes. After the loop, large-file mode commits
        /// the database transaction and frees the folder's cached table. During an advance scan the
        /// return value is the row total instead of the processed count.
        /// </summary>
        private UInt32 readFolderMessages(object p_threadDataObject)
        {
            uint m_uiFolderItemCount = 0;
            String msgItemType1 = null;
            Int32 ui32TotalItems = 0;

            ThreadParams tp = (ThreadParams)p_threadDataObject;
            EdbFolder p_edbFolder;
            p_edbFolder = tp.edbFolder;
            // Cleared at the start of each folder, so entries left from a previous folder are
            // never applied; setDateTimeValueForAttachments takes entries out as it uses them.
            m_appVariables.m_dictAttachmentIDMap.Clear();

            if (null != p_edbFolder)
            {
                if (true == m_appVariables.isStopEventRaised)
                {
                    return m_uiFolderItemCount;
                }
                System.Data.DataTable dataTable = p_edbFolder.GetFolderItems();

                // In a public-folder scan the item total is half the row count, with integer
                // division: 10 rows give 5 and 7 give 3. The total is logged and, during an
                // advance scan, returned.
                if ((null != dataTable) && (false == m_appVariables.isPublicFolderScan))
                {
                    ui32TotalItems = dataTable.Rows.Count;
                }
                else if ((null != dataTable) && (true == m_appVariables.isPublicFolderScan))
                {
                    ui32TotalItems = dataTable.Rows.Count / 2;
                }
                ObjectHolder.m_objLogFile.Error("Item Count : " + ui32TotalItems);
                if (null != dataTable
                    && null != dataTable.Rows)
                {
                    foreach (DataRow dr in dataTable.Rows)
                    {
                        try
                        {
                            if (true == m_appVariables.isStopEventRaised)
                            {
                                break;
                            }
                            object[] itemValues = dr.ItemArray;
                            // Column 3 is read first, so a row with fewer than four columns throws
                            // and the catch skips it; the value is then replaced by the Type
                            // column.
                            msgItemType1 = itemValues[3].ToString();

                            if (null != itemValues[0] && !string.IsNullOrEmpty(itemValues[0].ToString()))
                            {
                                // Type must hold a string; a DBNull value throws on the cast and
                                // only that row is skipped.
                                msgItemType1 = (String)dr["Type"];

                                if (!string.IsNullOrEmpty(msgItemType1))
                                {
                                    // Matching is on the upper-cased class, so IPM.Note and
                                    // ipm.note are the same; IPM.POST and IPF.NOTE go to mail,
                                    // IPM.DISTLIST to the contact path, and unknown classes to
                                    // mail.
                                    string stemp1 = msgItemType1.ToUpper();

                                    switch (stemp1)
                                    {
                                        case "IPM.NOTE":
                                        case "IPM.POST":
                                        case "IPF.NOTE":
                                            if ((null != m_appVariables.m_oScanObject) &&
                                            (true == m_appVariables.m_oScanObject.m_bMail))
                                            {
                                                // Mail rows also receive the GetParams carried on
                                                // the ThreadParams, so the date filter applies to
                                                // them in raiseEmailEvent.
                                                if (true == processMail(p_edbFolder, dr, tp.objGetParams))
                                                {
                                                    m_uiFolderItemCount++;
                                                }
                                            }
                                            break;

                                        case "IPM.APPOINTMENT":
                                        case "IPF.APPOINTMENT":
                                            if ((null != m_appVariables.m_oScanObject) &&
                                            (true == m_appVariables.m_oScanObject.m_bCalendar))
                                            {
                                                if (true == processCalendar(p_edbFolder, dr))
                                                {
                                                    m_uiFolderItemCount++;
                                                }
                                            }
                                            break;

                                        case "IPM.CONTACT":
                                        case "IPM.DISTLIST":
                                        case "IPF.CONTACT":
                                            if ((null != m_appVariables.m_oScanObject) &&
                                            (true == m_appVariables.m_oScanObject.m_bContact))
                                            {
                                                if (true == processContact(p_edbFolder, dr))
                                                {
                                                    m_uiFolderItemCount++;
                                                }
                                            }
                                            break;

                                        case "IPM.STICKYNOTE":
                                        case "IPF.STICKYNOTE":
                                            if ((null != m_appVariables.m_oScanObject) &&
                                            (true == m_appVariables.m_oScanObject.m_bNote))
                                            {
                                                if (true == processStickyNote(p_edbFolder, dr))
                                                {
                                                    m_uiFolderItemCount++;
                                                }
                                            }
                                            break;

                                        case "IPM.ACTIVITY":
                                        case "IPM.JOURNAL":
                                        case "IPF.JOURNAL":
                                            if ((null != m_appVariables.m_oScanObject) &&
                                            (true == m_appVariables.m_oScanObject.m_bJournal))
                                            {
                                                if (true == processJournal(p_edbFolder, dr))
                                                {
                                                    m_uiFolderItemCount++;
                                                }
                                            }
                                            break;

                                        case "IPM.TASK":
                                        case "IPF.TASK":
                                            if ((null != m_appVariables.m_oScanObject) &&
                                            (true == m_appVariables.m_oScanObject.m_bTask))
                                            {
                                                if (true == processTask(p_edbFolder, dr))
                                                {
                                                    m_uiFolderItemCount++;
                                                }
                                            }
                                            break;

                                        default:
                                            if ((null != m_appVariables.m_oScanObject)
                                                && (true == m_appVariables.m_oScanObject.m_bMail))
                                            {
                                                if (true == processMail(p_edbFolder, dr, tp.objGetParams))
                                                {
                                                    m_uiFolderItemCount++;
                                                }
                                            }
                                            break;
                                    }
                                }
                                else
                                {
                                    // A row with an empty Type is read as mail.
                                    if ((null != m_appVariables.m_oScanObject)
                                                && (true == m_appVariables.m_oScanObject.m_bMail))
                                    {
                                        if (true == processMail(p_edbFolder, dr, tp.objGetParams))
                                        {
                                            m_uiFolderItemCount++;
                                        }
                                    }
                                }
                            }
                            itemValues = null;
                        }
                        catch (Exception exc)
                        {
                            ObjectHolder.m_objLogFile.Error(exc.Message);
                            ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
                        }
                    }
                }

                // Large-file mode commits once per folder, and only when a database manager
                // exists.
                if (m_appVariables.m_bIsLargeFile)
                {
                    if (null != m_appVariables.dbManager)
                    {
                        m_appVariables.dbManager.CommitTransaction();
                    }
                }
                // During an advance scan the count reported is the row total computed above, not
                // the number of items processed.
                if (m_appVariables.m_bIsAdvanceScanInProgress)
                {
                    m_uiFolderItemCount = Convert.ToUInt32(ui32TotalItems);
                }

                // Large-file mode drops the cached view table to free its rows; the next by-ID
                // lookup reloads it through getViewTable.
                if (m_appVariables.m_bIsLargeFile && (p_edbFolder.m_dtabItems != null))
                {
                    p_edbFolder.m_dtabItems.Rows.Clear();
                    p_edbFolder.m_dtabItems = null;
                }
            }
            return m_uiFolderItemCount;
        }

        /// <summary>
        /// Handles one journal row given as an item array: reads it with GetJournal, unwraps
        /// embedded attachments, raises attachment events with the reader-wide m_AttachFilter, then
        /// raises the item event and records its offset through raiseGenericMsgEvent with no .eml
        /// path and no GetParams. Returns true only when that last step is reached; a failed read,
        /// a stop or an error gives false. Column 0 is the item ID.
        /// </summary>
        private bool processJournal(EdbFolder p_edbFolder, Object[] p_itemArray)
        {
            bool breturn = false;
            GenericMessageItem objGenericMessageItem = null;
            EdbMessageOffset objEdbMessageOffset = null;
            ArrayList objBodyReferenceOffsetArray = null;

            try
            {
                if (p_edbFolder.GetJournal(p_itemArray, out objGenericMessageItem, out objEdbMessageOffset, out objBodyReferenceOffsetArray))
                {
                    if (true == m_appVariables.isStopEventRaised)
                    {
                        return false;
                    }

                    if (null != objGenericMessageItem)
                    {
                        checkEmbededAttachment(ref objGenericMessageItem);
                    }
                    // Parse the attachments
                    if (null != objBodyReferenceOffsetArray)
                    {
                        raiseAttachmentEventObj(objGenericMessageItem,
                                            p_edbFolder.strMailboxId,
                                            p_edbFolder.strFolderID,
                                            p_itemArray[0].ToString(),
                                            objBodyReferenceOffsetArray, IPMClassType.TYPE_JOURNAL, m_AttachFilter);
                    }
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        return false;
                    }
                    raiseGenericMsgEvent(p_edbFolder, p_itemArray,
                                         String.Empty, objGenericMessageItem, objEdbMessageOffset, null);
                    breturn = true;
                }
            }
            catch (Exception exc)
            {
                ObjectHolder.m_objLogFile.Error(exc.Message);
                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
            }
            return breturn;
        }

        /// <summary>
        /// DataRow form of the journal handler, used by readFolderMessages; column 0 of ItemArray
        /// is the item ID. The steps and return rules match the array form.
        /// </summary>
        private bool processJournal(EdbFolder p_edbFolder, DataRow p_DataRow)
        {
            bool breturn = false;
            GenericMessageItem objGenericMessageItem = null;
            EdbMessageOffset objEdbMessageOffset = null;
            ArrayList objBodyReferenceOffsetArray = null;

            try
            {
                if (p_edbFolder.GetJournal(p_DataRow, out objGenericMessageItem, out objEdbMessageOffset, out objBodyReferenceOffsetArray))
                {
                    if (true == m_appVariables.isStopEventRaised)
                    {
                        return false;
                    }

                    // Unwrapping must come before the attachment events so embedded offsets are in
                    // m_embededAttachmentOffset.
                    if (null != objGenericMessageItem)
                    {
                        checkEmbededAttachment(ref objGenericMessageItem);
                    }
                    // Parse the attachments
                    if (null != objBodyReferenceOffsetArray)
                    {
                        raiseAttachmentEventObj(objGenericMessageItem,
                                            p_edbFolder.strMailboxId,
                                            p_edbFolder.strFolderID,
                                            p_DataRow.ItemArray[0].ToString(),
                                            objBodyReferenceOffsetArray, IPMClassType.TYPE_JOURNAL, m_AttachFilter);
                    }
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        return false;
                    }
                    // Records the offset in the master message hash and raises JournalFound if the
                    // scan object allows it.
                    raiseGenericMsgEvent(p_edbFolder, p_DataRow.ItemArray,
                                         String.Empty, objGenericMessageItem, objEdbMessageOffset, null);
                    breturn = true;
                }
            }
            catch (Exception exc)
            {
                ObjectHolder.m_objLogFile.Error(exc.Message);
                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
            }
            return breturn;
        }

        /// <summary>
        /// Sticky note form of the array handler: GetNote, unwrap, attachment events with
        /// TYPE_STCKY, then raiseGenericMsgEvent.
        /// </summary>
        private bool processStickyNote(EdbFolder p_edbFolder, Object[] p_itemArray)
        {
            bool breturn = false;
            GenericMessageItem objGenericMessageItem = null;
            EdbMessageOffset objEdbMessageOffset = null;
            ArrayList objBodyReferenceOffsetArray = null;

            try
            {
                if (p_edbFolder.GetNote(p_itemArray, out objGenericMessageItem, out objEdbMessageOffset, out objBodyReferenceOffsetArray))
                {
                    if (true == m_appVariables.isStopEventRaised)
                    {
                        return false;
                    }

                    if (null != objGenericMessageItem)
                    {
                        checkEmbededAttachment(ref objGenericMessageItem);
                    }
                    // Parse the attachments
                    if (null != objBodyReferenceOffsetArray)
                    {
                        raiseAttachmentEventObj(objGenericMessageItem,
                                            p_edbFolder.strMailboxId,
                                            p_edbFolder.strFolderID,
                                            p_itemArray[0].ToString(),
                                            objBodyReferenceOffsetArray, IPMClassType.TYPE_STCKY, m_AttachFilter);
                    }
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        return false;
                    }
                    raiseGenericMsgEvent(p_edbFolder, p_itemArray,
                                         String.Empty, objGenericMessageItem, objEdbMessageOffset, null);
                    breturn = true;
                }
            }
            catch (Exception exc)
            {
                ObjectHolder.m_objLogFile.Error(exc.Message);
                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
            }
            return breturn;
        }

        /// <summary>
        /// DataRow form of the sticky note handler used by readFolderMessages.
        /// </summary>
        private bool processStickyNote(EdbFolder p_edbFolder, DataRow p_DataRow)
        {
            bool breturn = false;
            GenericMessageItem objGenericMessageItem = null;
            EdbMessageOffset objEdbMessageOffset = null;
            ArrayList objBodyReferenceOffsetArray = null;

            try
            {
                if (p_edbFolder.GetNote(p_DataRow, out objGenericMessageItem, out objEdbMessageOffset, out objBodyReferenceOffsetArray))
                {
                    if (true == m_appVariables.isStopEventRaised)
                    {
                        return false;
                    }

                    if (null != objGenericMessageItem)
                    {
                        checkEmbededAttachment(ref objGenericMessageItem);
                    }
                    // Parse the attachments
                    if (null != objBodyReferenceOffsetArray)
                    {
                        raiseAttachmentEventObj(objGenericMessageItem,
                                            p_edbFolder.strMailboxId,
                                            p_edbFolder.strFolderID,
                                            p_DataRow.ItemArray[0].ToString(),
                                            objBodyReferenceOffsetArray, IPMClassType.TYPE_STCKY, m_AttachFilter);
                    }
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        return false;
                    }
                    // No .eml path and no GetParams are passed, so notes get no date filter.
                    raiseGenericMsgEvent(p_edbFolder, p_DataRow.ItemArray,
                                         String.Empty, objGenericMessageItem, objEdbMessageOffset, null);
                    breturn = true;
                }
            }
            catch (Exception exc)
            {
                ObjectHolder.m_objLogFile.Error(exc.Message);
                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
            }
            return breturn;
        }

        /// <summary>
        /// Task form of the array handler: GetTask, unwrap, attachment events with TYPE_TASK, then
        /// raiseGenericMsgEvent.
        /// </summary>
        private bool processTask(EdbFolder p_edbFolder, Object[] p_itemArray)
        {
            bool breturn = false;
            GenericMessageItem objGenericMessageItem = null;
            EdbMessageOffset objEdbMessageOffset = null;
            ArrayList objBodyReferenceOffsetArray = null;

            try
            {
                if (p_edbFolder.GetTask(p_itemArray, out objGenericMessageItem, out objEdbMessageOffset, out objBodyReferenceOffsetArray))
                {
                    if (true == m_appVariables.isStopEventRaised)
                    {
                        return false;
                    }

                    if (null != objGenericMessageItem)
                    {
                        checkEmbededAttachment(ref objGenericMessageItem);
                    }
                    // Parse the attachments
                    if (null != objBodyReferenceOffsetArray)
                    {
                        raiseAttachmentEventObj(objGenericMessageItem,
                                            p_edbFolder.strMailboxId,
                                            p_edbFolder.strFolderID,
                                            p_itemArray[0].ToString(),
                                            objBodyReferenceOffsetArray, IPMClassType.TYPE_TASK, m_AttachFilter);
                    }
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        return false;
                    }
                    raiseGenericMsgEvent(p_edbFolder, p_itemArray,
                                         String.Empty, objGenericMessageItem, objEdbMessageOffset, null);
                    breturn = true;
                }
            }
            catch (Exception exc)
            {
                ObjectHolder.m_objLogFile.Error(exc.Message);
                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
            }
            return breturn;
        }

        /// <summary>
        /// DataRow form of the task handler used by readFolderMessages.
        /// </summary>
        private bool processTask(EdbFolder p_edbFolder, DataRow p_DataRow)
        {
            bool breturn = false;
            GenericMessageItem objGenericMessageItem = null;
            EdbMessageOffset objEdbMessageOffset = null;
            ArrayList objBodyReferenceOffsetArray = null;

            try
            {
                if (p_edbFolder.GetTask(p_DataRow, out objGenericMessageItem, out objEdbMessageOffset, out objBodyReferenceOffsetArray))
                {
                    if (true == m_appVariables.isStopEventRaised)
                    {
                        return false;
                    }

                    if (null != objGenericMessageItem)
                    {
                        checkEmbededAttachment(ref objGenericMessageItem);
                    }
                    // Parse the attachments
                    if (null != objBodyReferenceOffsetArray)
                    {
                        raiseAttachmentEventObj(objGenericMessageItem,
                                            p_edbFolder.strMailboxId,
                                            p_edbFolder.strFolderID,
                                            p_DataRow.ItemArray[0].ToString(),
                                            objBodyReferenceOffsetArray, IPMClassType.TYPE_TASK, m_AttachFilter);
                    }
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        return false;
                    }
                    raiseGenericMsgEvent(p_edbFolder, p_DataRow.ItemArray,
                                         String.Empty, objGenericMessageItem, objEdbMessageOffset, null);
                    breturn = true;
                }
            }
            catch (Exception exc)
            {
                ObjectHolder.m_objLogFile.Error(exc.Message);
                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
            }
            return breturn;
        }

        /// <summary>
        /// Appointment form of the array handler. It adds .ics creation: when .eml generation and
        /// m_generateICSFile are both on and the item is an AppointmentItem, CreateIcsFile writes
        /// it into the destination folder before the attachment events.
        /// </summary>
        private bool processCalendar(EdbFolder p_edbFolder, Object[] p_itemArray)
        {
            bool breturn = false;
            GenericMessageItem objGenericMessageItem = null;
            EdbMessageOffset objEdbMessageOffset = null;
            ArrayList objBodyReferenceOffsetArray = null;
            try
            {
                if (p_edbFolder.GetCalendar(p_itemArray, out objGenericMessageItem, out objEdbMessageOffset, out objBodyReferenceOffsetArray))
                {
                    if (true == m_appVariables.isStopEventRaised)
                    {
                        return false;
                    }

                    // The cast is taken before unwrapping; it refers to the same object, so later
                    // changes to it are shared.
                    AppointmentItem objAppointmentItem = objGenericMessageItem as AppointmentItem;

                    if (null != objGenericMessageItem)
                    {
                        checkEmbededAttachment(ref objGenericMessageItem);
                    }

                    if (m_appVariables.m_generateEmlFile)
                    {
                        if (null != objAppointmentItem
                            && true == m_appVariables.m_generateICSFile)
                        {
                            SysReader2CommanMethods objmethods = new SysReader2CommanMethods();
                            objmethods.CreateIcsFile(ref objAppointmentItem, m_strDestFolderPath);
                        }


                    }
                    // Parse the attachments
                    if (null != objBodyReferenceOffsetArray)
                    {
                        raiseAttachmentEventObj(objGenericMessageItem,
                                            p_edbFolder.strMailboxId,
                                            p_edbFolder.strFolderID,
                                            p_itemArray[0].ToString(),
                                            objBodyReferenceOffsetArray, IPMClassType.TYPE_APPT, m_AttachFilter);
                    }
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        return false;
                    }
                    raiseGenericMsgEvent(p_edbFolder, p_itemArray,
                                         String.Empty, objGenericMessageItem, objEdbMessageOffset, null);
                    breturn = true;
                }
            }
            catch (Exception exc)
            {
                ObjectHolder.m_objLogFile.Error(exc.Message);
                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
            }
            return breturn;
        }

        /// <summary>
        /// DataRow form of the appointment handler used by readFolderMessages, with the same .ics
        /// rule.
        /// </summary>
        private bool processCalendar(EdbFolder p_edbFolder, DataRow p_DataRow)
        {
            bool breturn = false;
            GenericMessageItem objGenericMessageItem = null;
            EdbMessageOffset objEdbMessageOffset = null;
            ArrayList objBodyReferenceOffsetArray = null;

            try
            {
                if (p_edbFolder.GetCalendar(p_DataRow, out objGenericMessageItem, out objEdbMessageOffset, out objBodyReferenceOffsetArray))
                {
                    if (true == m_appVariables.isStopEventRaised)
                    {
                        return false;
                    }

                    AppointmentItem objAppointmentItem = objGenericMessageItem as AppointmentItem;

                    if (null != objGenericMessageItem)
                    {
                        checkEmbededAttachment(ref objGenericMessageItem);
                    }

                    // Both flags must be on; .ics generation alone writes nothing.
                    if (m_appVariables.m_generateEmlFile)
                    {
                        if (null != objAppointmentItem
                            && true == m_appVariables.m_generateICSFile)
                        {
                            SysReader2CommanMethods objmethods = new SysReader2CommanMethods();
                            objmethods.CreateIcsFile(ref objAppointmentItem, m_strDestFolderPath);
                        }
                    }

                    // Parse the attachments
                    if (null != objBodyReferenceOffsetArray)
                    {
                        raiseAttachmentEventObj(objGenericMessageItem,
                                            p_edbFolder.strMailboxId,
                                            p_edbFolder.strFolderID,
                                            p_DataRow.ItemArray[0].ToString(),
                                            objBodyReferenceOffsetArray, IPMClassType.TYPE_APPT, m_AttachFilter);
                    }
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        return false;
                    }
                    raiseGenericMsgEvent(p_edbFolder, p_DataRow.ItemArray,
                                         String.Empty, objGenericMessageItem, objEdbMessageOffset, null);
                    breturn = true;
                }
            }
            catch (Exception exc)
            {
                ObjectHolder.m_objLogFile.Error(exc.Message);
                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
            }
            return breturn;
        }

        /// <summary>
        /// Contact form of the array handler: GetContact, unwrap, attachment events with
        /// TYPE_CONTACT, then raiseGenericMsgEvent.
        /// </summary>
        private bool processContact(EdbFolder p_edbFolder, Object[] p_itemArray)
        {
            bool breturn = false;
            GenericMessageItem objGenericMessageItem = null;
            EdbMessageOffset objEdbMessageOffset = null;
            ArrayList objBodyReferenceOffsetArray = null;

            try
            {
                if (p_edbFolder.GetContact(p_itemArray, out objGenericMessageItem, out objEdbMessageOffset, out objBodyReferenceOffsetArray))
                {
                    if (true == m_appVariables.isStopEventRaised)
                    {
                        return false;
                    }

                    if (null != objGenericMessageItem)
                    {
                        checkEmbededAttachment(ref objGenericMessageItem);
                    }
                    // Parse the attachments
                    if (null != objBodyReferenceOffsetArray)
                    {
                        raiseAttachmentEventObj(objGenericMessageItem,
                                            p_edbFolder.strMailboxId,
                                            p_edbFolder.strFolderID,
                                            p_itemArray[0].ToString(),
                                            objBodyReferenceOffsetArray, IPMClassType.TYPE_CONTACT, m_AttachFilter);
                    }
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        return false;
                    }
                    raiseGenericMsgEvent(p_edbFolder, p_itemArray,
                                         String.Empty, objGenericMessageItem, objEdbMessageOffset, null);
                    breturn = true;
                }
            }
            catch (Exception exc)
            {
                ObjectHolder.m_objLogFile.Error(exc.Message);
                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
            }
            return breturn;
        }

        /// <summary>
        /// DataRow form of the contact handler. IPM.DistList rows arrive here too;
        /// raiseGenericMsgEvent routes a DistListItem to DistListFound by its runtime type.
        /// </summary>
        private bool processContact(EdbFolder p_edbFolder, DataRow p_DataRow)
        {
            bool breturn = false;
            GenericMessageItem objGenericMessageItem = null;
            EdbMessageOffset objEdbMessageOffset = null;
            ArrayList objBodyReferenceOffsetArray = null;

            try
            {
                if (p_edbFolder.GetContact(p_DataRow, out objGenericMessageItem, out objEdbMessageOffset, out objBodyReferenceOffsetArray))
                {
                    if (true == m_appVariables.isStopEventRaised)
                    {
                        return false;
                    }

                    if (null != objGenericMessageItem)
                    {
                        checkEmbededAttachment(ref objGenericMessageItem);
                    }
                    // Parse the attachments
                    if (null != objBodyReferenceOffsetArray)
                    {
                        raiseAttachmentEventObj(objGenericMessageItem,
                                            p_edbFolder.strMailboxId,
                                            p_edbFolder.strFolderID,
                                            p_DataRow.ItemArray[0].ToString(),
                                            objBodyReferenceOffsetArray, IPMClassType.TYPE_CONTACT, m_AttachFilter);
                    }
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        return false;
                    }
                    raiseGenericMsgEvent(p_edbFolder, p_DataRow.ItemArray,
                                         String.Empty, objGenericMessageItem, objEdbMessageOffset, null);
                    breturn = true;
                }
            }
            catch (Exception exc)
            {
                ObjectHolder.m_objLogFile.Error(exc.Message);
                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
            }
            return breturn;
        }

        /// <summary>
        /// Handles one mail row given as an item array: reads it with GetMessageAsObject, plans an
        /// .eml path only when .eml generation is on, unwraps embedded attachments, raises
        /// attachment events, copies saved creation and modification times onto embedded
        /// attachments, then hands the mail to raiseGenericMsgEvent with the caller's GetParams.
        /// Any exception is swallowed without logging and gives false.
        /// </summary>
        private bool processMail(EdbFolder p_edbFolder, Object[] p_itemArray, GetParams p_objGetParams)
        {
            String emlFilePath = string.Empty;
            GenericMessageItem objGenericMessageItem = null;
            EdbMessageOffset objEdbMessageOffset = null;
            ArrayList objBodyReferenceOffsetArray = null;
            bool bReturn = false;
            try
            {
                if (p_edbFolder.GetMessageAsObject(p_itemArray, true, out objGenericMessageItem, out objEdbMessageOffset, out objBodyReferenceOffsetArray))
                {
                    if (null != objGenericMessageItem)
                    {
                        if (m_appVariables.m_generateEmlFile)
                        {
                            // Path form is destination, backslash, reader GUID, underscore,
                            // column-0 ID and .eml, the same form readMail uses.
                            emlFilePath = m_strDestFolderPath + "\\" + m_ReaderGuid.ToString() + "_" + p_itemArray[0].ToString() + ".eml";
                        }
                        if (true == m_appVariables.isStopEventRaised)
                        {
                            return false;
                        }
                        if (null != objGenericMessageItem)
                        {
                            checkEmbededAttachment(ref objGenericMessageItem);
                        }

                        // Parse the attachments
                        if (null != objBodyReferenceOffsetArray)
                        {
                            raiseAttachmentEvent(ref objGenericMessageItem,
                                                            p_edbFolder.strMailboxId,
                                                            p_edbFolder.strFolderID,
                                                            p_itemArray[0].ToString(),
                                                                objBodyReferenceOffsetArray, m_AttachFilter);
                        }

                        // Runs after unwrapping so embedded attachments are in their final form;
                        // each one consumes its entry from m_dictAttachmentIDMap.
                        setDateTimeValueForAttachments(ref objGenericMessageItem);
                        if (m_appVariables.isStopEventRaised == true)
                        {
                            return false;
                        }
                        // Passing GetParams lets raiseEmailEvent apply the email date filter.
                        raiseGenericMsgEvent(p_edbFolder, p_itemArray, emlFilePath, objGenericMessageItem, objEdbMessageOffset, p_objGetParams);
                        bReturn = true;
                    }
                    else
                    {
                        bReturn = false;
                    }
                }
                else
                {
                    bReturn = false;
                }
            }
            catch
            {
                bReturn = false;
            }
            finally
            {
                emlFilePath = null;
                objGenericMessageItem = null;
            }
            return bReturn;
        }

        /// <summary>
        /// DataRow form of the mail handler used by readFolderMessages; column 0 of ItemArray is
        /// the item ID.
        /// </summary>
        private bool processMail(EdbFolder p_edbFolder, DataRow p_DataRow, GetParams p_objGetParams)
        {
            String emlFilePath = string.Empty;
            GenericMessageItem objGenericMessageItem = null;
            EdbMessageOffset objEdbMessageOffset = null;
            ArrayList objBodyReferenceOffsetArray = null;
            bool bReturn = false;
            try
            {
                if (p_edbFolder.GetMessageAsObject(p_DataRow, true, out objGenericMessageItem, out objEdbMessageOffset, out objBodyReferenceOffsetArray))
                {
                    if (null != objGenericMessageItem)
                    {
                        if (m_appVariables.m_generateEmlFile)
                        {
                            emlFilePath = m_strDestFolderPath + "\\" + m_ReaderGuid.ToString() + "_" + p_DataRow.ItemArray[0].ToString() + ".eml";
                        }
                        if (true == m_appVariables.isStopEventRaised)
                        {
                            return false;
                        }
                        if (null != objGenericMessageItem)
                        {
                            checkEmbededAttachment(ref objGenericMessageItem);
                        }

                        // Parse the attachments
                        if (null != objBodyReferenceOffsetArray)
                        {
                            raiseAttachmentEvent(ref objGenericMessageItem,
                                                            p_edbFolder.strMailboxId,
                                                            p_edbFolder.strFolderID,
                                                            p_DataRow.ItemArray[0].ToString(),
                                                                objBodyReferenceOffsetArray, m_AttachFilter);
                        }

                        // Saved attachment times are applied after the attachment events, so
                        // handlers of AttachmentFound see the times before this step.
                        setDateTimeValueForAttachments(ref objGenericMessageItem);
                        if (m_appVariables.isStopEventRaised == true)
                        {
                            return false;
                        }
                        raiseGenericMsgEvent(p_edbFolder, p_DataRow.ItemArray, emlFilePath, objGenericMessageItem, objEdbMessageOffset, p_objGetParams);
                        bReturn = true;
                    }
                    else
                    {
                        bReturn = false;
                    }
                }
                else
                {
                    bReturn = false;
                }
            }
            catch
            {
                bReturn = false;
            }
            finally
            {
                emlFilePath = null;
                objGenericMessageItem = null;
            }
            return bReturn;
        }

        /// <summary>
        /// Copies saved times onto the embedded attachments of one item. Each embedded attachment's
        /// AttachUniqueID entry is removed from m_dictAttachmentIDMap, so it is used once, and a
        /// time equal to DateTime.MinValue counts as unset and leaves the attachment's own value. A
        /// missing entry or any other error on one attachment is ignored by the inner catch and the
        /// loop moves on. Non-embedded attachments are untouched.
        /// </summary>
        private void setDateTimeValueForAttachments(ref GenericMessageItem p_genericMessageItem)
        {
            try
            {
                if (null != p_genericMessageItem.Attachments)
                {
                    for (int i = 0; i < p_genericMessageItem.Attachments.Count; i++)
                    {
                        Attachment objAttachment = (Attachment)p_genericMessageItem.Attachments[i];
                        if (null != objAttachment)
                        {
                            if (objAttachment.IsEmbeded)
                            {
                                try
                                {
                                    AttachmentDateTimeMap objAttachmentDateTimeMap;
                                    // TryRemove takes the entry out even though only its times are
                                    // read, so a second call for the same item finds nothing.
                                    m_appVariables.m_dictAttachmentIDMap.TryRemove(objAttachment.AttachUniqueID,
                                                                               out objAttachmentDateTimeMap);
                                    if (objAttachmentDateTimeMap.f_dtCreationDateTime != DateTime.MinValue)
                                    {
                                        objAttachment.CreationTime = objAttachmentDateTimeMap.f_dtCreationDateTime;
                                    }
                                    if (objAttachmentDateTimeMap.f_dtModificationDateTime != DateTime.MinValue)
                                    {
                                        objAttachment.LastModificationTime =
                                            objAttachmentDateTimeMap.f_dtModificationDateTime;
                                    }
                                }
                                catch (Exception)
                                {
                                    //To avoid any crash
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                ObjectHolder.m_objLogFile.Error(exc.Message);
                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Routes a scanned item to its typed raise method by full runtime type name in upper case,
        /// such as TORTEZA.DALVONIX.MAIL, then records the item's EdbMessageOffset in
        /// m_masterMessageOffsetHash under its column-0 ID, replacing any earlier entry. A subclass
        /// of these types has a different name, raises no event, and still has its offset recorded.
        /// A null item throws at GetType and nothing is recorded.
        /// </summary>
        private void raiseGenericMsgEvent(EdbFolder p_edbFolder, Object[] p_itemArray, String f_emlFilePath
                                , GenericMessageItem f_genericMessageItem, EdbMessageOffset f_edbMessageOffset, GetParams p_objGetParams)
        {
            try
            {
                String classStr = f_genericMessageItem.GetType().ToString().ToUpper();

                switch (classStr)
                {
                    case "TORTEZA.DALVONIX.MAIL":
                        Mail objMail = f_genericMessageItem as Mail;
                        if (null != objMail)
                        {
                            raiseEmailEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID
                                                    , p_itemArray[0].ToString(), objMail, f_emlFilePath, p_edbFolder.FolderPath
                                                            , p_edbFolder.strContainerClass, p_objGetParams);
                        }
                        break;

                    case "TORTEZA.DALVONIX.CONTACTITEM":
                    // Contacts and distribution lists share a branch; the as casts decide which
                    // event fires.
                    case "TORTEZA.DALVONIX.DISTLISTITEM":
                        ContactItem objContactItem = f_genericMessageItem as ContactItem;
                        DistListItem objDistListItem = f_genericMessageItem as DistListItem;
                        if (null != objContactItem)
                        {
                            raiseContactEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID
                                                    , p_itemArray[0].ToString(), objContactItem, p_edbFolder.FolderPath
                                                            , p_edbFolder.strContainerClass);
                        }
                        else if (null != objDistListItem)
                        {
                            raiseDistListEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID
                                                    , p_itemArray[0].ToString(), objDistListItem, p_edbFolder.FolderPath
                                                            , p_edbFolder.strContainerClass);
                        }
                        break;

                    case "TORTEZA.DALVONIX.TASKITEM":
                        TaskItem objTask = f_genericMessageItem as TaskItem;
                        if (null != objTask)
                        {
                            raiseTaskEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID
                                                    , p_itemArray[0].ToString(), objTask, p_edbFolder.FolderPath
                                                            , p_edbFolder.strContainerClass);
                        }
                        break;

                    case "TORTEZA.DALVONIX.NOTEITEM":
                        NoteItem objNote = f_genericMessageItem as NoteItem;
                        if (null != objNote)
                        {
                            raiseNoteEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID
                                                    , p_itemArray[0].ToString(), objNote, p_edbFolder.FolderPath
                                                            , p_edbFolder.strContainerClass);
                        }
                        break;

                    case "TORTEZA.DALVONIX.JOURNALITEM":
                        JournalItem objJournal = f_genericMessageItem as JournalItem;
                        if (null != objJournal)
                        {
                            raiseJournalEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID
                                                    , p_itemArray[0].ToString(), objJournal, p_edbFolder.FolderPath
                                                            , p_edbFolder.strContainerClass);
                        }
                        break;

                    case "TORTEZA.DALVONIX.APPOINTMENTITEM":
                        AppointmentItem objAppointment = f_genericMessageItem as AppointmentItem;
                        raiseCalendarEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID
                                                    , p_itemArray[0].ToString(), objAppointment, p_edbFolder.FolderPath
                                                            , p_edbFolder.strContainerClass);
                        break;

                    default:
                        break;
                }

                // Recorded whether or not an event fired, for example when the scan object
                // disabled the kind.
                m_masterMessageOffsetHash[p_itemArray[0].ToString()] = f_edbMessageOffset;
                return;
            }
            catch (Exception exc)
            {
                ObjectHolder.m_objLogFile.Error(exc.Message);
                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Prepares and reports the attachments of a non-mail item. An embedded attachment first
        /// has its EdbMessageOffset copied from m_embededAttachmentOffset into the master
        /// attachment hash if absent. Then each attachment's ID is rebuilt from reader GUID,
        /// mailbox, folder, item and item type, an embedded one gets the .eml extension and a
        /// normal one its byte length as FileSize, the filter may drop its bytes, and
        /// AttachmentFound fires. Finally every AttachmentOffset in p_attachOffsetList is stored
        /// under its ID unless already present.
        /// </summary>
        private void raiseAttachmentEventObj(GenericMessageItem p_GenericItem,
                                                    String p_mailBoxId,
                                                    String p_folderId, String p_mailId,
                                                    ArrayList p_attachOffsetList,
                                                    IPMClassType p_objType, AttachFilterOptions p_oAttachFilter)
        {
            try
            {
                if (null != p_GenericItem.Attachments)
                {
                    for (int nIndex = 0; nIndex < p_GenericItem.Attachments.Count; nIndex++)
                    {
                        if (true == m_appVariables.isStopEventRaised)
                        {
                            break;
                        }
                        if (((Attachment)p_GenericItem.Attachments[nIndex]).IsEmbeded)
                        {
                            Mail objMail = ((Attachment)p_GenericItem.Attachments[nIndex]).EmbeddedMessage as Mail;
                            // The key is the attachment ID from before the rebuild below; the
                            // value comes from the table checkEmbededAttachment filled for this
                            // item.
                            if (!m_masterAttachmentOffsetHash.ContainsKey(((Attachment)p_GenericItem.Attachments[nIndex]).Attachment_ID.m_strAttachmentID))
                            {
                                m_masterAttachmentOffsetHash[((Attachment)p_GenericItem.Attachments[nIndex]).Attachment_ID.m_strAttachmentID] = m_embededAttachmentOffset[((Attachment)p_GenericItem.Attachments[nIndex]).Attachment_ID.m_strAttachmentID];
                            }
                        }

                        // The old ID string is carried into the new AttachmentID together with the
                        // item's location and item type.
                        string strAttachId = ((Attachment)p_GenericItem.Attachments[nIndex]).Attachment_ID.m_strAttachmentID;
                        ((Attachment)p_GenericItem.Attachments[nIndex]).Attachment_ID =
                            new AttachmentID(m_ReaderGuid.ToString(), p_mailBoxId, p_folderId, p_mailId,
                                                strAttachId, p_objType);

                        //Assign .eml extension to the embeded attachment
                        if (((Attachment)p_GenericItem.Attachments[nIndex]).IsEmbeded)
                        {
                            ((Attachment)p_GenericItem.Attachments[nIndex]).Extension = ".eml";
                        }
                        //Assign the size to normal attachments
                        else if (((Attachment)p_GenericItem.Attachments[nIndex]).AsArray != null)
                        {
                            ((Attachment)p_GenericItem.Attachments[nIndex]).FileSize = ((Attachment)p_GenericItem.Attachments[nIndex]).AsArray.Length;
                        }

                        // Contact photos are never filtered. ExcludeAll drops the bytes of every
                        // other attachment, and ExcludeSpecific drops them when the extension
                        // occurs as a substring of the lower-cased ExtToExclude text, so .ex would
                        // match a list holding .exe. FileSize was set before this, so it still
                        // gives the original length.
                        if (null != p_oAttachFilter)
                        {
                            if (!((Attachment)p_GenericItem.Attachments[nIndex]).AttachmentContactPhoto)
                            {
                                if (p_oAttachFilter.ExcludeAll)
                                {
                                    ((Attachment)p_GenericItem.Attachments[nIndex]).AsArray = null;
                                }

                                if (p_oAttachFilter.ExcludeSpecific)
                                {
                                    if (!string.IsNullOrEmpty(((Attachment)p_GenericItem.Attachments[nIndex]).Extension))
                                    {
                                        if (p_oAttachFilter.ExtToExclude.ToLower().Contains(((Attachment)p_GenericItem.Attachments[nIndex]).Extension))
                                        {
                                            ((Attachment)p_GenericItem.Attachments[nIndex]).AsArray = null;
                                        }
                                    }
                                }
                            }

                        }

                        // The event fires for every attachment, filtered or not; a filtered one
                        // arrives without its bytes.
                        if (null != m_attachmentFound)
                        {
                            m_attachmentFound(((Attachment)p_GenericItem.Attachments[nIndex]));
                        }
                    }
                }
                // Offsets for normal attachments come from the reader's list; the first location
                // stored for an ID is kept.
                if (null != p_attachOffsetList)
                {
                    foreach (AttachmentOffset attachOffsetItem in p_attachOffsetList)
                    {
                        if (true == m_appVariables.isStopEventRaised)
                        {
                            break;
                        }

                        if (!m_masterAttachmentOffsetHash.ContainsKey(attachOffsetItem.m_attachmentId))
                        {
                            m_masterAttachmentOffsetHash[attachOffsetItem.m_attachmentId] = attachOffsetItem;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                ObjectHolder.m_objLogFile.Error(exc.Message);
                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Walks an item's attachments recursively and returns p_attachmentSize plus their sizes.
        /// An embedded message still wrapped in an EmailItemWorker has its offset stored in
        /// m_embededAttachmentOffset under the attachment ID and is replaced by its Mail, whose
        /// Size is added before its own attachments are walked, or by m_embededMsgOtherThanMail,
        /// which adds nothing. Normal attachments add their byte length. Example: a 2,000-byte file
        /// plus an embedded mail of Size 5,000 holding a 1,000-byte file gives 8,000.
        /// </summary>
        private int processEmbededAttachment(GenericMessageItem p_oGenericItem, int p_attachmentSize)
        {
            try
            {
                if (null != p_oGenericItem.Attachments)
                {
                    for (int i = 0; i < p_oGenericItem.Attachments.Count; i++)
                    {
                        Attachment objAttachment = (Attachment)p_oGenericItem.Attachments[i];
                        if (null != objAttachment)
                        {
                            if (objAttachment.IsEmbeded == true)
                            {
                                // An embedded message already unwrapped is not an EmailItemWorker,
                                // so a second pass neither records nor counts it.
                                EmailItemWorker objItemWorker = objAttachment.EmbeddedMessage as EmailItemWorker;

                                if (null != objItemWorker)
                                {
                                    // The offset is stored even when the wrapper holds no Mail, so
                                    // the attachment can still be located later.
                                    m_embededAttachmentOffset[objAttachment.Attachment_ID.m_strAttachmentID] = objItemWorker.m_edbMessageOffset;
                                    if (null != objItemWorker.m_oMail)
                                    {
                                        objAttachment.EmbeddedMessage = objItemWorker.m_oMail;
                                        Mail mail = (Mail)objAttachment.EmbeddedMessage;
                                        // The running total is passed into the recursive call and
                                        // its result replaces it, so nested sizes are added once.
                                        p_attachmentSize += mail.Size;
                                        p_attachmentSize = processEmbededAttachment(mail, p_attachmentSize);
                                    }
                                    else
                                    {
                                        objAttachment.EmbeddedMessage = objItemWorker.m_embededMsgOtherThanMail;
                                    }
                                }
                            }
                            else
                            {
                                if (null != objAttachment.AsArray)
                                {
                                    p_attachmentSize += objAttachment.AsArray.Length;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                ObjectHolder.m_objLogFile.Error(exc.Message);
                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
            }
            return p_attachmentSize;
        }

        /// <summary>
        /// Starts a fresh offset table for the item and walks it from size 0. The returned total is
        /// ignored by every caller in this class.
        /// </summary>
        private int checkEmbededAttachment(ref GenericMessageItem p_oGenericMsgItem)
        {
            int intAttachmentSize = 0;
            try
            {
                // A new table per call means only the current item's embedded offsets are
                // available to the attachment events that follow.
                m_embededAttachmentOffset = new Hashtable();
                intAttachmentSize = processEmbededAttachment(p_oGenericMsgItem, 0);
            }
            catch (Exception exc)
            {
                ObjectHolder.m_objLogFile.Error(exc.Message);
                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
            }
            return intAttachmentSize;
        }

        /// <summary>
        /// Mail form of raiseAttachmentEventObj: the new AttachmentID has no item type, contact
        /// photos are not exempt from filtering, and both ExtToExclude and the extension are
        /// lower-cased before the substring test, so .EXE matches a list holding .exe.
        /// </summary>
        private void raiseAttachmentEvent(ref GenericMessageItem p_genericItem,
                                            String p_mailBoxId, String p_folderId,
                                            String p_mailId, ArrayList p_attachOffsetList
                                                , AttachFilterOptions p_oAttachFilter)
        {
            try
            {
                if (null != p_genericItem.Attachments)
                {
                    for (int nIndex = 0; nIndex < p_genericItem.Attachments.Count; nIndex++)
                    {
                        if (true == m_appVariables.isStopEventRaised)
                        {
                            break;
                        }
                        // The embedded offset is copied only when the ID is not yet in the master
                        // hash, keeping the first location seen.
                        if (((Attachment)p_genericItem.Attachments[nIndex]).IsEmbeded
                            && !m_masterAttachmentOffsetHash.ContainsKey(((Attachment)p_genericItem.Attachments[nIndex]).Attachment_ID.m_strAttachmentID))
                        {
                            m_masterAttachmentOffsetHash[((Attachment)p_genericItem.Attachments[nIndex]).Attachment_ID.m_strAttachmentID] = m_embededAttachmentOffset[((Attachment)p_genericItem.Attachments[nIndex]).Attachment_ID.m_strAttachmentID];
                        }

                        string strAttachId = ((Attachment)p_genericItem.Attachments[nIndex]).Attachment_ID.m_strAttachmentID;
                        ((Attachment)p_genericItem.Attachments[nIndex]).Attachment_ID =
                            new AttachmentID(m_ReaderGuid.ToString(), p_mailBoxId, p_folderId, p_mailId,
                                                strAttachId);

                        //Assign .eml extension to the embeded attachment
                        if (((Attachment)p_genericItem.Attachments[nIndex]).IsEmbeded)
                        {
                            ((Attachment)p_genericItem.Attachments[nIndex]).Extension = ".eml";
                        }
                        //Assign the size to normal attachments
                        else if (((Attachment)p_genericItem.Attachments[nIndex]).AsArray != null)
                        {
                            ((Attachment)p_genericItem.Attachments[nIndex]).FileSize = ((Attachment)p_genericItem.Attachments[nIndex]).AsArray.Length;
                        }

                        // ExcludeAll drops every attachment's bytes; FileSize, set just before,
                        // keeps the original length.
                        if (null != p_oAttachFilter)
                        {
                            if (p_oAttachFilter.ExcludeAll)
                            {
                                ((Attachment)p_genericItem.Attachments[nIndex]).AsArray = null;
                            }

                            if (p_oAttachFilter.ExcludeSpecific)
                            {
                                if (!string.IsNullOrEmpty(((Attachment)p_genericItem.Attachments[nIndex]).Extension))
                                {
                                    if (p_oAttachFilter.ExtToExclude.ToLower().Contains(((Attachment)p_genericItem.Attachments[nIndex]).Extension.ToLower()))
                                    {
                                        ((Attachment)p_genericItem.Attachments[nIndex]).AsArray = null;
                                    }
                                }
                            }

                        }

                        if (null != m_attachmentFound)
                        {
                            m_attachmentFound(((Attachment)p_genericItem.Attachments[nIndex]));
                        }
                    }
                }
                // Offsets for normal attachments are stored unless their ID is already present.
                if (null != p_attachOffsetList)
                {
                    foreach (AttachmentOffset attachOffsetItem in p_attachOffsetList)
                    {
                        if (true == m_appVariables.isStopEventRaised)
                        {
                            break;
                        }
                        if (!m_masterAttachmentOffsetHash.ContainsKey(attachOffsetItem.m_attachmentId))
                        {
                            m_masterAttachmentOffsetHash[attachOffsetItem.m_attachmentId] = attachOffsetItem;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                ObjectHolder.m_objLogFile.Error(exc.Message);
                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
            }
        }


        /// <summary>
        /// Requests a stop by setting the shared flag; running loops notice it at their next check,
        /// so the item in hand may finish first. Always returns true.
        /// </summary>
        public bool StopProcess()
        {
            raiseStopEvent(true);
            return true;
        }

        /// <summary>
        /// Clears the stop flag so the reader can run again after a stop.
        /// </summary>
        public void Reset()
        {
            raiseStopEvent(false);
        }

        /// <summary>
        /// Sets isStopEventRaised on the current shared state object; once DeSerialize has replaced
        /// that object, this acts on the restored one.
        /// </summary>
        internal void raiseStopEvent(Boolean p_raiseEvent)
        {
            try
            {
                m_appVariables.isStopEventRaised = p_raiseEvent;
            }
            catch (Exception exc)
            {
                ObjectHolder.m_objLogFile.Error(exc.Message);
                ObjectHolder.m_objLogFile.Error(exc.StackTrace.ToString());
            }
        }

        #endregion

        #region Reader2 Implementation

        /// <summary>
        /// The public events store subscribers in the private delegate fields, combining them as
        /// multicast delegates; removing a handler that was never added leaves the field unchanged.
        /// </summary>
        public event MailboxFound eGetMailbox
        {
            add
            {
                m_mailboxFound += value;
            }
            remove
            {
                m_mailboxFound -= value;
            }
        }

        public event FolderFound eGetFolder
        {
            add
            {
                m_folderFound += value;
            }
            remove
            {
                m_folderFound -= value;
            }
        }

        public event MailFound eGetMail
        {
            add
            {
                m_mailFound += value;
            }
            remove
            {
                m_mailFound -= value;
            }
        }

        public event AttachmentFound eGetAttachment
        {
            add
            {
                m_attachmentFound += value;
            }
            remove
            {
                m_attachmentFound -= value;
            }
        }

        public event UpdatePercentage eGetPercentage
        {
            add
            {
                m_updatePercentage += value;
            }
            remove
            {
                m_updatePercentage -= value;
            }
        }

        public event FolderItemsCompletion eFolderItemsCompletion
        {
            add
            {
                m_folderItemsCompletion += value;
            }
            remove
            {
                m_folderItemsCompletion -= value;
            }
        }

        public event DistributionListFound eventDistListFound
        {
            add
            {
                m_distListFound += value;
            }
            remove
            {
                m_distListFound -= value;
            }
        }

        public event CalendarFound eventCalendarFound
        {
            add
            {
                m_calendarFound += value;
            }
            remove
            {
                m_calendarFound -= value;
            }
        }

        public event ContactFound eventContactFound
        {
            add
            {
                m_contactFound += value;
            }
            remove
            {
                m_contactFound -= value;
            }
        }

        public event TaskFound eventTaskFound
        {
            add
            {
                m_taskFound += value;
            }
            remove
            {
                m_taskFound -= value;
            }
        }

        public event NoteFound eventNoteFound
        {
            add
            {
                m_noteFound += value;
            }
            remove
            {
                m_noteFound -= value;
            }
        }

        public event JournalFound eventJournalFound
        {
            add
            {
                m_journalFound += value;
            }
            remove
            {
                m_journalFound -= value;
            }
        }

        /// <summary>
        /// The public single-item Get methods swallow any exception and return null; the private
        /// readers already log their own errors.
        /// </summary>
        public JournalItem GetJournal(GetParams p_objGetParams, JournalID p_objJournalID)
        {
            JournalItem retItem = null;
            try
            {
                retItem = readJournal(p_objJournalID, p_objGetParams);
            }
            catch
            {

            }

            return retItem;
        }

        public NoteItem GetNote(GetParams p_objGetParams, NoteID p_objNoteID)
        {
            NoteItem retItem = null;
            try
            {
                retItem = readNote(p_objNoteID, p_objGetParams);
            }
            catch
            {

            }

            return retItem;
        }

        public TaskItem GetTask(GetParams p_objGetParams, TaskID p_objTaskID)
        {
            TaskItem retItem = null;
            try
            {
                retItem = readTask(p_objTaskID, p_objGetParams);
            }
            catch
            {

            }

            return retItem;
        }

        public ContactItem GetContact(GetParams p_objGetParams, ContactID p_objContactID)
        {
            ContactItem retItem = null;
            try
            {
                retItem = readContact(p_objContactID, p_objGetParams);
            }
            catch
            {

            }

            return retItem;
        }

        public AppointmentItem GetCalendar(GetParams p_objGetParams, AppointmentID p_objCalendarID)
        {
            AppointmentItem retItem = null;
            try
            {
                retItem = readCalendar(p_objCalendarID, p_objGetParams);
            }
            catch
            {

            }
            return retItem;
        }

        public Mail GetMail(GetParams p_objGetParams, MailID p_objMailId)
        {
            Mail retItem = null;
            try
            {
                retItem = readMail(p_objMailId, p_objGetParams);
            }
            catch
            {

            }
            return retItem;
        }

        /// <summary>
        /// Reads each contact and raises ContactFound for every non-null result when subscribed,
        /// counting raised events. It does not test the stop flag between items, though each read
        /// returns null once a stop is pending. A null array throws inside the try and 0 is
        /// returned; the list methods below behave the same way.
        /// </summary>
        public uint GetContactList(GetParams p_objGetParams, ContactID[] p_objContactIDs)
        {
            uint iNumOfItems = 0;
            ContactItem objContact = null;
            try
            {
                foreach (ContactID objContactID in p_objContactIDs)
                {
                    objContact = GetContact(p_objGetParams, objContactID);
                    if (null != objContact)
                    {
                        if (null != m_contactFound)
                        {
                            m_contactFound(objContact);
                            iNumOfItems++;
                        }
                    }
                }
            }
            catch
            {

            }
            return iNumOfItems;
        }

        /// <summary>
        /// Appointment list form: reads each ID through GetCalendar, so the date filter and
        /// recurrence handling apply, and raises CalendarFound for each result.
        /// </summary>
        public uint GetCalendarList(GetParams p_objGetParams, AppointmentID[] p_objCalendarIDs)
        {
            uint iNumOfItems = 0;
            AppointmentItem objCalendar = null;
            try
            {
                foreach (AppointmentID objCalendarID in p_objCalendarIDs)
                {
                    objCalendar = GetCalendar(p_objGetParams, objCalendarID);
                    if (null != objCalendar)
                    {
                        if (null != m_calendarFound)
                        {
                            m_calendarFound(objCalendar);
                            iNumOfItems++;
                        }
                    }
                }
            }
            catch
            {

            }
            return iNumOfItems;
        }

        /// <summary>
        /// Note list form: reads each ID through GetNote and raises NoteFound for each result.
        /// </summary>
        public uint GetNoteList(GetParams p_objGetParams, NoteID[] p_objNotesIDs)
        {
            uint iNumOfItems = 0;
            NoteItem objNote = null;
            try
            {
                foreach (NoteID objNoteID in p_objNotesIDs)
                {
                    objNote = GetNote(p_objGetParams, objNoteID);
                    if (null != objNote)
                    {
                        if (null != m_noteFound)
                        {
                            m_noteFound(objNote);
                            iNumOfItems++;
                        }
                    }
                }
            }
            catch
            {

            }
            return iNumOfItems;
        }

        /// <summary>
        /// Task list form: reads each ID through GetTask, so the date filter applies, and raises
        /// TaskFound for each result.
        /// </summary>
        public uint GetTaskList(GetParams p_objGetParams, TaskID[] p_objTaskIDs)
        {
            uint iNumOfItems = 0;
            TaskItem objTask = null;
            try
            {
                foreach (TaskID objTaskID in p_objTaskIDs)
                {
                    objTask = GetTask(p_objGetParams, objTaskID);
                    if (null != objTask)
                    {
                        if (null != m_taskFound)
                        {
                            m_taskFound(objTask);
                            iNumOfItems++;
                        }
                    }
                }
            }
            catch
            {

            }
            return iNumOfItems;
        }

        /// <summary>
        /// Journal list form: reads each ID through GetJournal and raises JournalFound for each
        /// result.
        /// </summary>
        public uint GetJournalList(GetParams p_objGetParams, JournalID[] p_objJournalIDs)
        {
            uint iNumOfItems = 0;
            JournalItem objJournal = null;
            try
            {
                foreach (JournalID objJournalID in p_objJournalIDs)
                {
                    objJournal = GetJournal(p_objGetParams, objJournalID);
                    if (null != objJournal)
                    {
                        if (null != m_journalFound)
                        {
                            m_journalFound(objJournal);
                            iNumOfItems++;
                        }

                    }
                }
            }
            catch
            {

            }
            return iNumOfItems;
        }

        /// <summary>
        /// Wrapper over readDistList that swallows exceptions and returns null.
        /// </summary>
        public DistListItem GetDistributionList(GetParams p_objGetParams, DistributionListID p_objDistributionListID)
        {
            DistListItem retItem = null;
            try
            {
                retItem = readDistList(p_objDistributionListID, p_objGetParams);
            }
            catch
            {

            }
            return retItem;
        }

        /// <summary>
        /// Distribution list form: reads each ID through GetDistributionList and raises
        /// DistributionListFound for each result, counting raised events.
        /// </summary>
        public uint GetDistributionItemsList(GetParams p_objGetParams, DistributionListID[] p_objMailId)
        {
            uint intNumOfItems = 0;
            DistListItem distListItem = null;
            try
            {
                foreach (DistributionListID distId in p_objMailId)
                {
                    distListItem = GetDistributionList(p_objGetParams, distId);
                    if (null != distListItem)
                    {
                        if (null != m_distListFound)
                        {
                            m_distListFound(distListItem);
                            intNumOfItems++;
                        }
                    }
                }
            }
            catch
            {

            }
            return intNumOfItems;
        }

        /// <summary>
        /// Stored and returned only; setting it changes nothing else in this class.
        /// </summary>
        public bool VerifyUnicode
        {
            get
            {
                return g_bVerifyUnicode;
            }
            set
            {
                g_bVerifyUnicode = value;
            }
        }

        /// <summary>
        /// Reads each mail with the caller's GetParams and raises MailFound for non-null results
        /// when subscribed. The stop flag is tested after each read, so a mail read when the stop
        /// arrived is dropped. A null ID reaches readMail, which returns null, and a null array
        /// throws inside the try and gives 0.
        /// </summary>
        public uint GetMailList(GetParams p_objGetParams, MailID[] p_objMailId)
        {
            uint intNumOfItems = 0;
            try
            {
                foreach (MailID mailId in p_objMailId)
                {
                    Mail mail = GetMail(p_objGetParams, mailId);
                    if (true == m_appVariables.isStopEventRaised)
                    {
                        break;
                    }
                    if (null != mail)
                    {
                        if (null != m_mailFound)
                        {
                            m_mailFound(mail);
                            intNumOfItems++;
                        }
                    }
                }
            }
            catch
            {

            }
            return intNumOfItems;
        }

        /// <summary>
        /// Forwards to processFolderItems with the caller's parameters, which may set the
        /// attachment filter, rebuild the scan object, or switch on .eml generation in the shared
        /// state for later calls too.
        /// </summary>
        public uint GetFolderItems(GetParams p_objGetParams, FolderID p_objFolderIds)
        {
            return processFolderItems(p_objFolderIds, p_objGetParams);
        }
        #endregion

    }
}
