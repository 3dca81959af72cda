/*
 * Reads a mailbox database file in the 2013 format and reports its mailboxes, folders, items and
 * attachments to subscribers through events, acting as an IEDBEngine and IReader2 reader. Scan
 * walks the catalog, mailbox and folder tables, and readMailboxFolders then raises mailbox and
 * folder events. GetFolderItems and the Get*List methods turn rows of a folder's item table into
 * typed items through EdbFolder and raise one event per item. All state lives in one shared
 * ApplicationVariables object and two offset hashes, which Serialize and DeSerialize save and
 * restore so a later reader can fetch single items and attachments by id without rescanning. Most
 * loops poll a stop flag set by StopProcess, and most methods log exceptions and return null,
 * false or a partial count instead of throwing.
 */
using TORTEZA.Reader;
using TORTEZA.DalvoNix;
using TORTEZA.MailExaminerCommon;
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using TORTEZA.Reader.Reader2;
using System.Collections;
using System.Collections.Generic;
using TORTEZA.MessagingHelper;
using TORTEZA.SysReader2Helper;
using System.Data;
using System.Configuration;
using System.Threading;
using log4net;
using EdbEngine;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// Serialize does not write this object as a whole. It writes only a version marker, the reader
    /// GUID, the two offset hashes and the application variables, in that order.
    /// </summary>
    [Serializable]
    public class Edb2013 : IEDBEngine, IReader2, IReader
    {

        /// <summary>
        /// Shared state for the whole reader: paths, page geometry, the stop flag, scan options,
        /// discovered mailboxes and folders, and the table maps. The same instance is handed to
        /// EdbHelper, DBHash and EdbTable, so replacing it (as DeSerialize does) means those
        /// helpers must be recreated on the new instance afterwards.
        /// </summary>
        ApplicationVariables m_appVariables = new ApplicationVariables();

        // Flags used in varoius velocity methods
        internal bool m_PreviewAll = false;
        /// <summary>
        /// Folder total gathered by getTotalFolderCount before an advance scan and used as the
        /// divisor of the progress value in readFoldersForAdvanceScan. Each counting call adds to
        /// it; nothing here resets it.
        /// </summary>
        internal int m_totalFoldersInEDB = 0;
        /// <summary>
        /// Folders finished so far in readFoldersForAdvanceScan. Together with m_totalFoldersInEDB
        /// it maps folder progress onto the 50 to 100 percent range.
        /// </summary>
        internal int m_currentFolderCountInEDB = 0;
        /// <summary>
        /// Maps an item id to its message offset. raiseGenericMsgEvent fills it after each item is
        /// reported, and GetAttachment looks entries up in it. It is one of the objects Serialize
        /// writes.
        /// </summary>
        internal DBHash m_masterMessageOffsetHash;
        // Embeded Attachment Offset hash
        internal DBHash m_masterAttachmentOffsetHash;
        /// <summary>
        /// Scratch map rebuilt by checkEmbededAttachment for each item. It holds the message
        /// offsets of that item's embedded messages, keyed like the master attachment hash, so
        /// raiseAttachmentEvent and raiseAttachmentEventObj can copy them across.
        /// </summary>
        internal Hashtable m_embededAttachmentOffset;

        /// <summary>
        /// Attachment filter for items read during a folder walk. Scan and getFolder set it from
        /// their GetParams, and the process* methods read it, so it always holds the filter of the
        /// latest such call.
        /// </summary>
        AttachFilterOptions m_AttachFilter = null;

        /// <summary>
        /// Source database path given to the path and CreateParam constructors. Scan copies it into
        /// m_appVariables before reading anything. The deserializing constructor leaves it at its
        /// empty default.
        /// </summary>
        public string m_strEdbPath = "";

        bool g_bVerifyUnicode = true;
        /// <summary>
        /// Backing field of m_ReaderGuid. The GUID is built into every MailboxID, FolderID, item id
        /// and AttachmentID this reader raises, and into the EML file names.
        /// </summary>
        internal Guid m_GUID;
        internal string m_strFolderPath;
        internal string m_strSrcFile;
        /// <summary>
        /// Logger created once by the static constructor under the name EDB Engine.
        /// </summary>
        internal static ILog m_objLogFile;

        /// <summary>
        /// Handlers run on the calling thread, inside the scan or get call that finds the object.
        /// Most raising methods wrap the call in a try, so an exception thrown by a handler is
        /// logged rather than passed on.
        /// </summary>
        public event MailboxFound eGetMailbox;
        public event FolderFound eGetFolder;
        public event MailFound eGetMail;
        public event AttachmentFound eGetAttachment;
        public event UpdatePercentage eGetPercentage;
        public event FolderItemsCompletion eFolderItemsCompletion;
        private FileStream m_fileStream;
        /// <summary>
        /// Backing delegates for the item events declared below. The raise* and Get*List methods
        /// invoke these fields directly rather than through the events.
        /// </summary>
        private CalendarFound _CalendarFound;
        private Reader2.ContactFound _ContactFound;
        private TaskFound _TaskFound;
        private NoteFound _NoteFound;
        private JournalFound _JournalFound;

        /// <summary>
        /// Custom accessors make subscription thread-safe without a lock. Each one reads the
        /// current delegate, builds the combined or reduced delegate, and swaps it in only if the
        /// field still holds the value that was read.
        /// </summary>
        public event CalendarFound eventCalendarFound
        {
            add
            {
                // This is a retry loop. If another thread changes _CalendarFound between the read
                // and the CompareExchange, the returned value differs from comparand. The loop
                // then retries with the newer delegate, so that thread's change is not lost.
                CalendarFound calendarFound = this._CalendarFound;
                while (true)
                {
                    CalendarFound comparand = calendarFound;
                    CalendarFound value2 = (CalendarFound)Delegate.Combine(comparand, value);
                    calendarFound = Interlocked.CompareExchange<CalendarFound>(ref this._CalendarFound, value2, comparand);
                    // CompareExchange returns the value the field held before the call. Equality
                    // with comparand means the swap took place.
                    if ((calendarFound == comparand))
                    {
                        return;
                    }
                }
            }
            remove
            {
                CalendarFound calendarFound = this._CalendarFound;
                while (true)
                {
                    CalendarFound comparand = calendarFound;
                    // Delegate.Remove returns null once the last handler is removed. That leaves
                    // the field null, and the raise methods then skip this event.
                    CalendarFound value2 = (CalendarFound)Delegate.Remove(comparand, value);
                    calendarFound = Interlocked.CompareExchange<CalendarFound>(ref this._CalendarFound, value2, comparand);
                    if ((calendarFound == comparand))
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Same compare-and-swap pattern as eventCalendarFound, applied to contact items. The list
        /// and raise methods read _ContactFound.
        /// </summary>
        public event Reader2.ContactFound eventContactFound
        {
            add
            {
                Reader2.ContactFound contactFound = this._ContactFound;
                while (true)
                {
                    Reader2.ContactFound comparand = contactFound;
                    Reader2.ContactFound value2 = (Reader2.ContactFound)Delegate.Combine(comparand, value);
                    contactFound = Interlocked.CompareExchange<Reader2.ContactFound>(ref this._ContactFound, value2, comparand);
                    if ((contactFound == comparand))
                    {
                        return;
                    }
                }
            }
            remove
            {
                Reader2.ContactFound contactFound = this._ContactFound;
                while (true)
                {
                    Reader2.ContactFound comparand = contactFound;
                    Reader2.ContactFound value2 = (Reader2.ContactFound)Delegate.Remove(comparand, value);
                    contactFound = Interlocked.CompareExchange<Reader2.ContactFound>(ref this._ContactFound, value2, comparand);
                    if ((contactFound == comparand))
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Same compare-and-swap accessors for task items, backed by _TaskFound.
        /// </summary>
        public event TaskFound eventTaskFound
        {
            add
            {
                TaskFound taskFound = this._TaskFound;
                while (true)
                {
                    TaskFound comparand = taskFound;
                    TaskFound value2 = (TaskFound)Delegate.Combine(comparand, value);
                    taskFound = Interlocked.CompareExchange<TaskFound>(ref this._TaskFound, value2, comparand);
                    if ((taskFound == comparand))
                    {
                        return;
                    }
                }
            }
            remove
            {
                TaskFound taskFound = this._TaskFound;
                while (true)
                {
                    TaskFound comparand = taskFound;
                    TaskFound value2 = (TaskFound)Delegate.Remove(comparand, value);
                    taskFound = Interlocked.CompareExchange<TaskFound>(ref this._TaskFound, value2, comparand);
                    if ((taskFound == comparand))
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Same compare-and-swap accessors for sticky notes, backed by _NoteFound.
        /// </summary>
        public event NoteFound eventNoteFound
        {
            add
            {
                NoteFound noteFound = this._NoteFound;
                while (true)
                {
                    NoteFound comparand = noteFound;
                    NoteFound value2 = (NoteFound)Delegate.Combine(comparand, value);
                    noteFound = Interlocked.CompareExchange<NoteFound>(ref this._NoteFound, value2, comparand);
                    if ((noteFound == comparand))
                    {
                        return;
                    }
                }
            }
            remove
            {
                NoteFound noteFound = this._NoteFound;
                while (true)
                {
                    NoteFound comparand = noteFound;
                    NoteFound value2 = (NoteFound)Delegate.Remove(comparand, value);
                    noteFound = Interlocked.CompareExchange<NoteFound>(ref this._NoteFound, value2, comparand);
                    if ((noteFound == comparand))
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Same compare-and-swap accessors for journal items, backed by _JournalFound.
        /// </summary>
        public event JournalFound eventJournalFound
        {
            add
            {
                JournalFound journalFound = this._JournalFound;
                while (true)
                {
                    JournalFound comparand = journalFound;
                    JournalFound value2 =
                        (JournalFound)
                        Delegate.Combine(comparand, value);
                    journalFound = Interlocked.CompareExchange<JournalFound>(ref this._JournalFound, value2, comparand);
                    if ((journalFound == comparand))
                    {
                        return;
                    }
                }
            }
            remove
            {
                JournalFound journalFound = this._JournalFound;
                while (true)
                {
                    JournalFound comparand = journalFound;
                    JournalFound value2 = (JournalFound)Delegate.Remove(comparand, value);
                    journalFound = Interlocked.CompareExchange<JournalFound>(ref this._JournalFound, value2, comparand);
                    if ((journalFound == comparand))
                    {
                        return;
                    }
                }
            }
        }


        /// <summary>
        /// Backing delegate of eventDistListFound. raiseDistListEvent and GetDistributionItemsList
        /// raise it.
        /// </summary>
        DistributionListFound eGetDistList;

        /// <summary>
        /// Same lock-free accessors as the other item events. The local copy shadows the field
        /// name, so the field is always reached through this.
        /// </summary>
        public event DistributionListFound eventDistListFound
        {
            add
            {
                DistributionListFound eGetDistList = this.eGetDistList;
                while (true)
                {
                    DistributionListFound comparand = eGetDistList;
                    DistributionListFound value2 =
                        (DistributionListFound)
                        Delegate.Combine(comparand, value);
                    eGetDistList = Interlocked.CompareExchange<DistributionListFound>(ref this.eGetDistList, value2, comparand);
                    if ((eGetDistList == comparand))
                    {
                        return;
                    }
                }
            }
            remove
            {
                DistributionListFound eGetDistList = this.eGetDistList;
                while (true)
                {
                    DistributionListFound comparand = eGetDistList;
                    DistributionListFound value2 = (DistributionListFound)Delegate.Remove(comparand, value);
                    eGetDistList = Interlocked.CompareExchange<DistributionListFound>(ref this.eGetDistList, value2, comparand);
                    if ((eGetDistList == comparand))
                    {
                        return;
                    }
                }
            }
        }

        public bool VerifyUnicode { get => g_bVerifyUnicode; set => g_bVerifyUnicode = value; }

        /// <summary>
        /// A GUID to identify each reader uniquely
        /// </summary>
        public Guid m_ReaderGuid
        {
            get { return m_GUID; }
            set { m_GUID = value; }
        }

        /// <summary>
        /// The path of location to which items are to be extracted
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
        /// Source Location
        /// </summary>

        public string m_strSrcFilePath
        {
            get { return m_strSrcFile; }
            set { m_strSrcFile = value; }
        }

        /// <summary>
        /// Runs once before the type is first used, so the logger exists before any instance is
        /// built.
        /// </summary>
        static Edb2013()
        {
            m_objLogFile = LogManager.GetLogger("EDB Engine");
        }

        /// <summary>
        /// Key-only constructor. It checks the key, then sets up configuration, the helper and the
        /// two offset hashes, but no paths, GUID or page sizes. Scan returns false until
        /// m_strDestFolderPath is set, because that path is still empty here.
        /// </summary>
        public Edb2013(string p_strkey)
        {
            // A null or empty key is rejected first. Any other key that is not exactly equal to
            // the fixed string below makes the constructor throw a plain Exception.
            if (string.IsNullOrEmpty(p_strkey))
            {
                throw new ArgumentNullException(p_strkey);
            }
            string strkey = "{READER-KEY-PLACEHOLDER}";
            if (!strkey.Equals(p_strkey))
            {
                throw new Exception();
            }

            this.m_appVariables.m_formatVersion = (int)FormatVersion.EXCHANGE2013;
            // Loads log4net settings from the application configuration file; every constructor
            // repeats this call.
            log4net.Config.XmlConfigurator.Configure();
            // A DBPath setting in the application config replaces the default in
            // ApplicationVariables. Serialize and DeSerialize open the SQLite store at that path.
            if (ConfigurationManager.AppSettings["DBPath"] != null)
            {
                this.m_appVariables.DBPath = ConfigurationManager.AppSettings["DBPath"].ToString();
            }

            // Both hashes are built on the same ApplicationVariables as the helper and are told
            // apart by the names passed here. They are created last, after the fields they may
            // read have been set.
            this.m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
            this.m_masterMessageOffsetHash = new DBHash(m_appVariables, "EDBMESSAGEOFFSET");
            this.m_masterAttachmentOffsetHash = new DBHash(m_appVariables, "ATTACHMENTOFFSET");
        }

        /// <summary>
        /// Builds a reader for a database file path. It stores the paths and a new GUID, derives
        /// the companion STM path and the page body size, and then creates the helper and the
        /// offset hashes.
        /// </summary>
        public Edb2013(string p_strEdbPath, string p_strDestFolderPath, int p_edbPageSize, string p_strkey)
        {
            if (string.IsNullOrEmpty(p_strkey))
            {
                throw new ArgumentNullException(p_strkey);
            }

            string strkey = "{READER-KEY-PLACEHOLDER}";

            if (!strkey.Equals(p_strkey))
            {
                throw new Exception();
            }

            this.m_appVariables.m_formatVersion = (int)FormatVersion.EXCHANGE2013;
            // A fresh GUID for each instance. DeSerialize later replaces it with the saved one, so
            // ids built before saving still carry the same GUID.
            this.m_ReaderGuid = Guid.NewGuid();
            this.m_appVariables.m_ReaderGuid = this.m_ReaderGuid;
            this.m_appVariables.m_strDestFolderPath = p_strDestFolderPath;
            this.m_strDestFolderPath = p_strDestFolderPath;
            this.m_strEdbPath = p_strEdbPath;
            this.m_strSrcFilePath = p_strEdbPath;
            this.m_appVariables.m_strEdbPath = p_strEdbPath;
            // The STM path sits next to the database with the extension swapped: D:\db\Priv1.edb
            // gives D:\db\Priv1.stm, and PRIV1.EDB gives PRIV1.STM. Replace changes every
            // occurrence in the file name, and a mixed-case extension such as .Edb matches neither
            // branch and is kept as is.
            string dbDir = Path.GetDirectoryName(p_strEdbPath);
            string tempSTMFormat = Path.GetFileName(p_strEdbPath);
            if (tempSTMFormat.Contains(".edb"))
            {
                tempSTMFormat = tempSTMFormat.Replace(".edb", ".stm");
            }
            else if (tempSTMFormat.Contains(".EDB"))
            {
                tempSTMFormat = tempSTMFormat.Replace(".EDB", ".STM");
            }
            this.m_appVariables.strStmPath = dbDir + @"\" + tempSTMFormat;

            // Page body size is the page size minus the 80-byte page header. For example, a
            // 32768-byte page leaves 32688 bytes.
            this.m_appVariables.m_intPageSize = p_edbPageSize;
            this.m_appVariables.m_intHeaderSize = 80;
            this.m_appVariables.m_intPgBodySize = this.m_appVariables.m_intPageSize - this.m_appVariables.m_intHeaderSize;
            // This overwrites the enum value set at the start, so after this constructor the
            // stored format version is 0x14.
            this.m_appVariables.m_formatVersion = 0x14;
            log4net.Config.XmlConfigurator.Configure();
            if (ConfigurationManager.AppSettings["DBPath"] != null)
            {
                this.m_appVariables.DBPath = ConfigurationManager.AppSettings["DBPath"].ToString();
            }

            this.m_appVariables.m_objHelper = new EdbHelper(this.m_appVariables);
            this.m_masterMessageOffsetHash = new DBHash(this.m_appVariables, "EDBMESSAGEOFFSET");
            this.m_masterAttachmentOffsetHash = new DBHash(this.m_appVariables, "ATTACHMENTOFFSET");
        }

        /// <summary>
        /// Same setup as the path constructor, but paths come from CreateParam. When a file-system
        /// object is supplied, its size and extent lists are copied first.
        /// </summary>
        public Edb2013(CreateParam p_objCreateParam, int p_edbPageSize, string p_strkey)
        {
            if (string.IsNullOrEmpty(p_strkey))
            {
                throw new ArgumentNullException(p_strkey);
            }

            string strkey = "{READER-KEY-PLACEHOLDER}";

            if (!strkey.Equals(p_strkey))
            {
                throw new Exception();
            }

            // The file size and the Offsets and Sizes lists are copied into m_appVariables only
            // when a file object is supplied.
            if (p_objCreateParam.m_objFileObject != null)
            {
                AssignFileSysParams(p_objCreateParam);
            }

            this.m_appVariables.m_formatVersion = (int)FormatVersion.EXCHANGE2013;
            this.m_ReaderGuid = Guid.NewGuid();
            this.m_appVariables.m_ReaderGuid = this.m_ReaderGuid;
            this.m_appVariables.m_strDestFolderPath = p_objCreateParam.m_strDestinationPath;
            this.m_strDestFolderPath = p_objCreateParam.m_strDestinationPath;
            this.m_strEdbPath = p_objCreateParam.m_strSourcePath;
            this.m_strSrcFilePath = p_objCreateParam.m_strSourcePath;
            this.m_appVariables.m_strEdbPath = p_objCreateParam.m_strSourcePath;
            string dbDir = Path.GetDirectoryName(p_objCreateParam.m_strSourcePath);
            string tempSTMFormat = Path.GetFileName(p_objCreateParam.m_strSourcePath);
            if (tempSTMFormat.Contains(".edb"))
            {
                tempSTMFormat = tempSTMFormat.Replace(".edb", ".stm");
            }
            else if (tempSTMFormat.Contains(".EDB"))
            {
                tempSTMFormat = tempSTMFormat.Replace(".EDB", ".STM");
            }
            this.m_appVariables.strStmPath = dbDir + @"\" + tempSTMFormat;

            this.m_appVariables.m_intPageSize = p_edbPageSize;
            this.m_appVariables.m_intHeaderSize = 80;
            this.m_appVariables.m_intPgBodySize = this.m_appVariables.m_intPageSize - this.m_appVariables.m_intHeaderSize;
            this.m_appVariables.m_formatVersion = 0x14;
            log4net.Config.XmlConfigurator.Configure();
            if (ConfigurationManager.AppSettings["DBPath"] != null)
            {
                this.m_appVariables.DBPath = ConfigurationManager.AppSettings["DBPath"].ToString();
            }

            this.m_appVariables.m_objHelper = new EdbHelper(this.m_appVariables);
            this.m_masterMessageOffsetHash = new DBHash(this.m_appVariables, "EDBMESSAGEOFFSET");
            this.m_masterAttachmentOffsetHash = new DBHash(this.m_appVariables, "ATTACHMENTOFFSET");
        }

        /// <summary>
        /// Copies the EDBFile's actual size and its Offsets and Sizes lists into the shared
        /// variables. The direct cast throws InvalidCastException if the file object is some other
        /// type, and the calling constructor does not catch it.
        /// </summary>
        private void AssignFileSysParams(CreateParam p_objCreateParam)
        {
            TORTEZA.FileSystemItems.EDBFile objEDBFile = null;
            objEDBFile = (TORTEZA.FileSystemItems.EDBFile)p_objCreateParam.m_objFileObject;
            this.m_appVariables.m_lngFileSize = objEDBFile.ActualSize;
            this.m_appVariables.m_lngOffsets = objEDBFile.Offsets;
            this.m_appVariables.m_lngSizes = objEDBFile.Sizes;
        }

        /// <summary>
        /// Restores a reader from a file written by Serialize, then points it at a destination and,
        /// optionally, a new source path. The GUID, hashes and scan results come from the file; the
        /// key check and the page geometry come from the arguments.
        /// </summary>
        public Edb2013(DeSerialiseParams p_objDeSerialiseParams, int p_edbPageSize, string p_strkey)
        {
            if (string.IsNullOrEmpty(p_strkey))
            {
                throw new ArgumentNullException(p_strkey);
            }

            string strkey = "{READER-KEY-PLACEHOLDER}";

            if (!strkey.Equals(p_strkey))
            {
                throw new Exception();
            }

            this.m_appVariables.m_formatVersion = (int)FormatVersion.EXCHANGE2013;
            this.m_appVariables.m_intPageSize = p_edbPageSize;
            // 0x50 is the same 80-byte header size the other constructors use.
            this.m_appVariables.m_intHeaderSize = 0x50;
            this.m_appVariables.m_intPgBodySize = this.m_appVariables.m_intPageSize - this.m_appVariables.m_intHeaderSize;
            log4net.Config.XmlConfigurator.Configure();
            // DeSerialize replaces m_appVariables when the file loads, so the page values set just
            // above are replaced by the saved ones. Every later assignment to m_appVariables in
            // this constructor goes into the restored object.
            DeSerialize(p_objDeSerialiseParams.m_strDeserialiseFilePath);

            // A destination that is missing or does not exist falls back to a BRASATRO folder
            // under the roaming application data directory.
            if (!(string.IsNullOrEmpty(p_objDeSerialiseParams.m_strDestinationPath)) && (Directory.Exists(p_objDeSerialiseParams.m_strDestinationPath)))
            {
                this.m_appVariables.m_strDestFolderPath = p_objDeSerialiseParams.m_strDestinationPath;
            }
            else
            {
                this.m_appVariables.m_strDestFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\BRASATRO";
            }

            this.m_strDestFolderPath = this.m_appVariables.m_strDestFolderPath;

            // An empty source path keeps the database path that was saved in the file.
            if (!(string.IsNullOrEmpty(p_objDeSerialiseParams.m_strSourcePath)))
            {
                this.m_appVariables.m_strEdbPath = p_objDeSerialiseParams.m_strSourcePath;
            }

            this.m_strSrcFilePath = this.m_appVariables.m_strEdbPath;

            if (ConfigurationManager.AppSettings["DBPath"] != null)
            {
                this.m_appVariables.DBPath = ConfigurationManager.AppSettings["DBPath"].ToString();
            }

            this.m_appVariables.m_objHelper = new EdbHelper(this.m_appVariables);
            this.m_masterMessageOffsetHash = new DBHash(this.m_appVariables, "EDBMESSAGEOFFSET");
            this.m_masterAttachmentOffsetHash = new DBHash(this.m_appVariables, "ATTACHMENTOFFSET");
        }
        /// <summary>
        /// Writes the reader state to f_filePath with BinaryFormatter in a fixed order: version
        /// string, GUID, message offset hash, attachment offset hash, then application variables.
        /// DeSerialize reads the same sequence, so the two methods must change together. Returns
        /// false for an empty path, or when an error occurs outside the inner try.
        /// </summary>
        public bool Serialize(string f_filePath)
        {
            FileStream _fstream = null;
            try
            {

                BinaryFormatter binFormatter = new BinaryFormatter();

                if (string.IsNullOrEmpty(f_filePath))
                {
                    return false;
                }
                else
                {
                    // FileMode.Create overwrites an existing file at this path.
                    _fstream = File.Open(f_filePath, FileMode.Create);
                }
                // The version marker is written first. DeSerialize reads it back only to move past
                // it.
                binFormatter.Serialize(_fstream, "2013");

                binFormatter.Serialize(_fstream, this.m_ReaderGuid);
                binFormatter.Serialize(_fstream, this.m_masterMessageOffsetHash);
                binFormatter.Serialize(_fstream, this.m_masterAttachmentOffsetHash);
                // Stream, helper and database manager references are cleared so they are not
                // written along with the variables. The helper, stream object and manager are
                // recreated right after the write.
                m_appVariables.m_objStream = null;
                m_appVariables.m_objE01Stream = null;
                m_appVariables.m_objVMDKStream = null;
                m_appVariables.m_objHelper = null;
                m_appVariables.dbManager = null;
                // An exception while writing the variables is only logged here. Execution
                // continues to the rebuild below and the method returns true.
                try
                {
                    binFormatter.Serialize(_fstream, this.m_appVariables);
                }
                catch (Exception ex1)
                {
                    ObjectHolder.m_objLogFile.Error(ex1.Message);
                    ObjectHolder.m_objLogFile.Error(ex1.StackTrace.ToString());
                }
                // Recreates the stream object, the helper, the DB object holder and an SQLite
                // DatabaseManager at DBPath, so the reader keeps working after saving.
                m_appVariables.m_objStream = new StreamObject();
                m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
                m_appVariables.m_objDB = new DbObjects();
                m_appVariables.dbManager = new DatabaseManager(this.m_appVariables.DBPath, PrinoVex.Archiving.Engine.DataAccessLayer.StoreType.SQLite);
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
                if (_fstream != null)
                {
                    _fstream.Close();
                }
            }
        }
        /// <summary>
        /// Loads state written by Serialize, in the same order, and rebuilds the helpers that were
        /// not saved. Returns true only when the saved state came from an advance scan and its
        /// SQLite file at DBPath still exists. A state from a normal scan still loads fully, but
        /// the method returns false.
        /// </summary>
        public bool DeSerialize(string f_filePath)
        {
            FileStream _fstream = null;
            bool f_bFlag = false;

            try
            {

                BinaryFormatter _binFormatter = new BinaryFormatter();
                // The binder is installed before the first Deserialize call, so SavedStateBinder
                // resolves every type read from the file.
                _binFormatter.Binder = new SavedStateBinder();

                //Validate the File Path
                if (string.IsNullOrEmpty(f_filePath))
                {
                    return false;
                }



                // A missing file returns before anything is cleared, so the reader keeps its
                // current state.
                if (!File.Exists(f_filePath))
                {
                    return false;
                }
                else
                {
                    //Clear the Reader Object
                    m_appVariables = null;
                    // The old state is dropped before reading. An exception from this point on
                    // leaves these fields null and returns false.
                    m_masterMessageOffsetHash = null;
                    m_masterAttachmentOffsetHash = null;

                    _fstream = File.Open(f_filePath, FileMode.Open);
                }

                // Read only to move past the version marker that Serialize writes first.
                string strVersion = (string)_binFormatter.Deserialize(_fstream);
                this.m_ReaderGuid = (Guid)_binFormatter.Deserialize(_fstream);
                this.m_masterMessageOffsetHash = (DBHash)_binFormatter.Deserialize(_fstream);
                this.m_masterAttachmentOffsetHash = (DBHash)_binFormatter.Deserialize(_fstream);
                this.m_appVariables = (ApplicationVariables)_binFormatter.Deserialize(_fstream);
                // The stream object was not saved, so a new one is made here. The stop flag is
                // cleared so that a state saved while a stop was pending can run again.
                this.m_appVariables.m_objStream = new StreamObject();
                raiseStopEvent(false);
                this.m_appVariables.m_objHelper = new EdbHelper(this.m_appVariables);

                if (m_appVariables.m_bIsAdvanceScan)
                {
                    if (!File.Exists(this.m_appVariables.DBPath))
                    {
                        f_bFlag = false;
                    }
                    else
                    {
                        // Advance-scan results live in the SQLite store, so the manager is
                        // reopened only when that file is still there.
                        m_appVariables.dbManager = new DatabaseManager(this.m_appVariables.DBPath, PrinoVex.Archiving.Engine.DataAccessLayer.StoreType.SQLite);
                        f_bFlag = true;
                    }
                }
                else
                {
                    f_bFlag = false;
                }
                return f_bFlag;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                return false;
            }
            finally
            {
                if (_fstream != null)
                {
                    _fstream.Close();
                }
            }
        }

        /// <summary>
        /// Raises eGetMailbox for each known mailbox, or once for the public folder store, and
        /// returns how many events it raised. With no subscriber nothing is raised and the result
        /// is 0. Results exist only after Scan or DeSerialize has filled the mailbox tables.
        /// </summary>
        public uint GetAllMailBoxes()
        {
            uint countMailboxes = 0;
            EdbMailbox edbMailBox;
            Mailbox objMailbox = null;

            try
            {
                if (m_appVariables.isPublicFolderScan)
                {
                    // The public store is kept under key 0 of hshEDBPublicFolder, where Scan puts
                    // it.
                    EDBPublicFolder publicfolders = (EDBPublicFolder)m_appVariables.hshEDBPublicFolder[0];
                    if (publicfolders != null)
                    {
                        if (this.eGetMailbox != null)
                        {
                            objMailbox = new Mailbox(new MailboxID(this.m_ReaderGuid.ToString(), publicfolders.strPublicFolderId), publicfolders.Name);
                            // Flags the mailbox as the public store so consumers can tell it apart
                            // from private mailboxes.
                            objMailbox.m_isPublicStore = true;
                            this.eGetMailbox(objMailbox);
                            countMailboxes++;
                        }
                    }
                }
                else
                {
                    foreach (String strKey in m_appVariables.hshMailbox.Keys)
                    {
                        edbMailBox = ((EdbMailbox)m_appVariables.hshMailbox[strKey]);
                        if (this.eGetMailbox != null)
                        {
                            objMailbox = new Mailbox(new MailboxID(this.m_ReaderGuid.ToString(), edbMailBox.strMailBoxId), edbMailBox.strMailBoxName);
                            this.eGetMailbox(objMailbox);
                            countMailboxes++;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            return countMailboxes;
        }

        /// <summary>
        /// Raises folder events for one mailbox by calling readMailboxFolders with the deserialize
        /// flag set. No mailbox event is raised, and for private stores only the mailbox in
        /// p_objMailBoxId is walked; a public store is walked whole. The returned count stays 0, so
        /// folders arrive only through eGetFolder.
        /// </summary>
        public uint GetAllFolders(MailboxID p_objMailBoxId)
        {
            uint countFolders = 0;

            try
            {
                readMailboxFolders(m_appVariables.isPublicFolderScan, false, true, p_objMailBoxId.m_strMailboxID);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            return countFolders;
        }

        /// <summary>
        /// Resolves one attachment by id. It looks up the key attachment id plus mailbox id in the
        /// master attachment hash, picks the table from the kind of offset found, and has
        /// EdbAttachment load the attachment. Embedded messages are unwrapped to Mail and their own
        /// embedded attachments processed. Returns null for missing ids, a stop request or a failed
        /// read.
        /// </summary>
        public Attachment GetAttachment(AttachmentID p_attachmentID)
        {
            Attachment objAttachment = null;
            EdbEngine.AttachmentOffset objAttacOffset = null;
            EdbEngine.EdbMessageOffset objEdbMsgOffset = null;
            string strTableName = string.Empty;
            string strMailboxId = string.Empty;
            try
            {
                if ((p_attachmentID != null) && (p_attachmentID.m_strAttachmentID != null))
                {
                    string strAttachmentID = p_attachmentID.m_strAttachmentID;
                    strMailboxId = p_attachmentID.m_objItemID.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    if (!string.IsNullOrEmpty(strAttachmentID) && !string.IsNullOrEmpty(strMailboxId))
                    {
                        // Key example: attachment A7 in mailbox MB1 is stored as A7MB1, the same
                        // concatenation raiseAttachmentEvent uses when filling the hash.
                        object objVal = m_masterAttachmentOffsetHash[(p_attachmentID.m_strAttachmentID + strMailboxId)];
                        if (objVal != null)
                        {
                            // The branch depends on the runtime type name of the stored object.
                            // Renaming AttachmentOffset or EdbMessageOffset would send every
                            // lookup to the default case, which loads nothing.
                            switch (objVal.GetType().Name.ToUpper())
                            {
                                case "ATTACHMENTOFFSET":
                                    objAttacOffset = objVal as EdbEngine.AttachmentOffset;
                                    if (objAttacOffset != null)
                                    {
                                        if (m_appVariables.isStopEventRaised)
                                            return objAttachment;
                                        // Uses the attachment id and table stored in the offset,
                                        // not the id passed in. A false return discards any
                                        // partial result.
                                        if (EdbAttachment.GetAttachment_2013(objAttacOffset.m_attachmentId, strMailboxId, false, objAttacOffset.m_TableName, out objAttachment, m_appVariables))
                                        { }
                                        else
                                            objAttachment = null;
                                    }
                                    break;

                                case "EDBMESSAGEOFFSET":
                                    objEdbMsgOffset = objVal as EdbEngine.EdbMessageOffset;
                                    if (objEdbMsgOffset != null)
                                    {
                                        // Offsets recorded against the table named Msg are read
                                        // from table 1-23. Every other message offset uses its own
                                        // table name.
                                        if (objEdbMsgOffset.m_TableName == "Msg")
                                        {
                                            EdbAttachment.GetAttachment_2013(p_attachmentID.m_strAttachmentID, strMailboxId, false, "1-23", out objAttachment, this.m_appVariables);
                                        }
                                        else
                                        {
                                            EdbAttachment.GetAttachment_2013(p_attachmentID.m_strAttachmentID, strMailboxId, false, objEdbMsgOffset.m_TableName, out objAttachment, this.m_appVariables);
                                        }
                                    }

                                    break;
                                default:
                                    break;
                            }
                        }
                        else
                        {
                            // Without a stored offset, the mailbox's attachment table
                            // Attachment_<mailbox id> is tried; for example, mailbox MB1 gives
                            // Attachment_MB1.
                            string strAttachmentTable = "Attachment_" + strMailboxId;
                            EdbAttachment.GetAttachment_2013(p_attachmentID.m_strAttachmentID, strMailboxId, false, strAttachmentTable, out objAttachment, this.m_appVariables);
                        }

                        if (objAttachment != null)
                        {
                            // The caller's full id replaces whatever id the loader set, so the
                            // returned attachment matches the request.
                            objAttachment.Attachment_ID = p_attachmentID;
                            if (objAttachment.IsEmbeded)
                            {
                                // EdbAttachment returns embedded messages wrapped in
                                // EmailItemWorker. The wrapper is replaced by the Mail it holds,
                                // and then that mail's own embedded attachments are unwrapped the
                                // same way.
                                objAttachment.EmbeddedMessage = (object)((EmailItemWorker)objAttachment.EmbeddedMessage).m_oMail;
                                GenericMessageItem _tempEM1 = (Mail)objAttachment.EmbeddedMessage;
                                checkEmbededAttachment(ref _tempEM1, strMailboxId);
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
            finally
            { }
            return objAttachment;
        }

        /// <summary>
        /// Fetches each id through GetAttachment and raises eGetAttachment for it; nothing is read
        /// without a subscriber. A null result from GetAttachment is still passed to the handler
        /// and counted. An error for one id is logged and the loop continues, and the stop flag
        /// ends it early.
        /// </summary>
        public uint GetAttachmentsFromAttachmentIds(AttachmentID[] p_objAttachmentIds)
        {
            uint noOfAts = 0;
            Attachment objAttachment = null;

            try
            {
                if (this.eGetAttachment != null && p_objAttachmentIds != null && p_objAttachmentIds.Length > 0)
                {
                    foreach (AttachmentID objAttachmentID in p_objAttachmentIds)
                    {
                        if (m_appVariables.isStopEventRaised)
                            break;
                        if (objAttachmentID != null)
                        {
                            try
                            {
                                objAttachment = null;
                                objAttachment = this.GetAttachment(objAttachmentID);
                                eGetAttachment(objAttachment);
                                objAttachment = null;
                                noOfAts++;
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
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                noOfAts = 0;
            }
            return noOfAts;
        }

        /// <summary>
        /// Loads one journal item. It finds the folder, makes sure the mailbox item table is
        /// loaded, takes the row whose Id matches, and has the folder build the item. Embedded
        /// messages are unwrapped before attachments are raised, and then the id, folder path and
        /// folder type are set on the result.
        /// </summary>
        private JournalItem readJournal(JournalID p_objJournalId, GetParams p_oGetParams)
        {
            JournalItem _retVal = null;
            string strJournalId = string.Empty;
            string strFolderId = string.Empty;
            string strMailboxId = string.Empty;
            EdbEngine.EdbMessageOffset objMessageOffset = null;
            EdbFolder objParentFolder = null;
            AttachFilterOptions _AttachFilter = null;
            GenericMessageItem _rGenericItem = null;
            System.Collections.ArrayList lstAttachments = null;
            try
            {
                if (p_oGetParams != null)
                {
                    _AttachFilter = p_oGetParams.AttachFilter;
                }
                if (p_objJournalId != null)
                {
                    strJournalId = p_objJournalId.strJournalID;
                    strFolderId = p_objJournalId.m_objFolderID.m_strFolderID;
                    strMailboxId = p_objJournalId.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    if (m_appVariables.isStopEventRaised)
                        return _retVal;
                    // All three ids must be non-empty; otherwise null is returned without touching
                    // the database.
                    if ((!string.IsNullOrEmpty(strJournalId)) && (!string.IsNullOrEmpty(strFolderId)) && (!string.IsNullOrEmpty(strMailboxId)))
                    {
                        objParentFolder = findFolder(strMailboxId, strFolderId);
                        if (objParentFolder != null)
                        {
                            EdbMailbox objMailbox = this.m_appVariables.hshMailbox[strMailboxId] as EdbMailbox;
                            if (objMailbox != null)
                            {
                                // When the mailbox's cached item table is empty, getViewTable is
                                // called on the folder, and the mailbox table is checked again
                                // afterwards.
                                if (objMailbox.m_dtabItems == null)
                                    objParentFolder.getViewTable();
                                if (objMailbox.m_dtabItems != null && objMailbox.m_dtabItems.Rows.Count > 0)
                                {
                                    // The id is placed inside a DataTable filter expression, and
                                    // only the first matching row is used.
                                    DataRow[] foundRows = objMailbox.m_dtabItems.Select("Id = '" + strJournalId + "'");
                                    if (foundRows != null && foundRows.Length != 0)
                                    {
                                        objParentFolder.GetJournal(foundRows[0], out _rGenericItem, out objMessageOffset, out lstAttachments);
                                    }
                                }
                            }
                        }
                        // A folder or row that cannot be found ends here with null.
                        if (_rGenericItem == null)
                        { return null; }
                        // This must run before raiseAttachmentEventObj. It fills
                        // m_embededAttachmentOffset, and that method copies the embedded
                        // attachment offsets from it into the master hash.
                        checkEmbededAttachment(ref _rGenericItem, strMailboxId);
                        if (objParentFolder != null)
                        {
                            if (lstAttachments != null)
                                raiseAttachmentEventObj(_rGenericItem, p_objJournalId.m_objFolderID.m_objMailboxId.m_strMailboxID, objParentFolder.strFolderID, strJournalId, lstAttachments, IPMClassType.Journal, _AttachFilter);
                        }
                        _retVal = _rGenericItem as JournalItem;
                        // Replaces the id the folder produced with the caller's id, so the
                        // returned item matches the request.
                        _retVal.Journal_ID = p_objJournalId;
                        if (objParentFolder != null)
                            _retVal.FolderPath = objParentFolder.FolderPath;
                        // The folder type comes from the folder's container class; for example,
                        // IPF.Journal gives FolderType.Journal.
                        SetFolderTypeInFolderID(ref (_retVal.Journal_ID).m_objFolderID, objParentFolder.strContainerClass);
                    }
                }
            }
            catch (Exception ex1)
            {
                ObjectHolder.m_objLogFile.Error(ex1.Message);
                ObjectHolder.m_objLogFile.Error(ex1.StackTrace.ToString());
            }
            finally
            {
                strJournalId = null;
                objMessageOffset = null;
                objParentFolder = null;
                _AttachFilter = null;
            }
            return _retVal;
        }

        /// <summary>
        /// Same steps as readJournal, for sticky notes: folder lookup, row by Id, item built by the
        /// folder, embedded unwrapping, attachment events, then id, path and folder type.
        /// </summary>
        private NoteItem readNote(NoteID p_objNoteId, GetParams p_oGetParams)
        {
            NoteItem _retVal = null;
            string strNoteId = string.Empty;
            string strFolderId = string.Empty;
            string strMailboxId = string.Empty;
            EdbEngine.EdbMessageOffset objMessageOffset = null;
            GenericMessageItem _rGenericItem = null;
            System.Collections.ArrayList lstAttachments = null;
            EdbFolder objParentFolder = null;
            AttachFilterOptions _AttachFilter = null;
            try
            {
                if (p_oGetParams != null)
                {
                    _AttachFilter = p_oGetParams.AttachFilter;
                }
                if (p_objNoteId != null)
                {
                    strNoteId = p_objNoteId.strNoteID;
                    strFolderId = p_objNoteId.m_objFolderID.m_strFolderID;
                    strMailboxId = p_objNoteId.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    if (m_appVariables.isStopEventRaised)
                        return _retVal;
                    if ((!string.IsNullOrEmpty(strNoteId)) && (!string.IsNullOrEmpty(strFolderId)) && (!string.IsNullOrEmpty(strMailboxId)))
                    {
                        objParentFolder = findFolder(strMailboxId, strFolderId);
                        if (objParentFolder != null)
                        {
                            EdbMailbox objMailbox = this.m_appVariables.hshMailbox[strMailboxId] as EdbMailbox;
                            if (objMailbox != null)
                            {
                                if (objMailbox.m_dtabItems == null)
                                    objParentFolder.getViewTable();
                                if (objMailbox.m_dtabItems != null && objMailbox.m_dtabItems.Rows.Count > 0)
                                {
                                    DataRow[] foundRows = objMailbox.m_dtabItems.Select("Id = '" + strNoteId + "'");
                                    if (foundRows != null && foundRows.Length != 0)
                                    {
                                        // Notes are built by the folder's GetNote from the whole
                                        // DataRow; the offset and attachment list it returns drive
                                        // the attachment events below.
                                        objParentFolder.GetNote(foundRows[0], out _rGenericItem, out objMessageOffset, out lstAttachments);
                                    }
                                }
                            }
                        }

                        checkEmbededAttachment(ref _rGenericItem, strMailboxId);
                        if (objParentFolder != null)
                        {
                            if (lstAttachments != null)
                                raiseAttachmentEventObj(_rGenericItem, p_objNoteId.m_objFolderID.m_objMailboxId.m_strMailboxID, objParentFolder.strFolderID, strNoteId, lstAttachments, IPMClassType.Note, _AttachFilter);
                        }
                        _retVal = _rGenericItem as NoteItem;
                        _retVal.Note_ID = p_objNoteId;
                        if (objParentFolder != null)
                            _retVal.FolderPath = objParentFolder.FolderPath;
                        SetFolderTypeInFolderID(ref _retVal.Note_ID.m_objFolderID, objParentFolder.strContainerClass);
                    }
                }
            }
            catch (Exception ex1)
            {
                ObjectHolder.m_objLogFile.Error(ex1.Message);
                ObjectHolder.m_objLogFile.Error(ex1.StackTrace.ToString());
            }
            finally
            {
                strNoteId = null;
                objMessageOffset = null;
                objParentFolder = null;
                _AttachFilter = null;
            }
            return _retVal;
        }

        /// <summary>
        /// Same lookup as readJournal, for tasks, plus an optional item filter. When GetParams
        /// carries an email-type object filter, an item the filter rejects returns null.
        /// </summary>
        private TaskItem readTask(TaskID p_objTaskId, GetParams p_oGetParams)
        {
            TaskItem _retVal = null;
            string strTaskId = string.Empty;
            string strFolderId = string.Empty;
            string strMailboxId = string.Empty;
            EdbEngine.EdbMessageOffset objMessageOffset = null;
            EdbFolder objParentFolder = null;
            AttachFilterOptions _AttachFilter = null;
            GenericMessageItem _rGenericItem = null;
            System.Collections.ArrayList lstAttachments = null;
            try
            {
                if (p_objTaskId != null)
                {
                    if (p_oGetParams != null)
                    {
                        _AttachFilter = p_oGetParams.AttachFilter;
                    }
                    strTaskId = p_objTaskId.strTaskID;
                    strFolderId = p_objTaskId.m_objFolderID.m_strFolderID;
                    strMailboxId = p_objTaskId.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    if ((!string.IsNullOrEmpty(strTaskId)) && (!string.IsNullOrEmpty(strFolderId)) && (!string.IsNullOrEmpty(strMailboxId)))
                    {
                        // The stop check comes after the id check here, so a stop with missing ids
                        // still returns null from the empty branch.
                        if (m_appVariables.isStopEventRaised)
                            return _retVal;
                        objParentFolder = findFolder(strMailboxId, strFolderId);
                        if (objParentFolder != null)
                        {
                            EdbMailbox objMailbox = this.m_appVariables.hshMailbox[strMailboxId] as EdbMailbox;
                            if (objMailbox != null)
                            {
                                if (objMailbox.m_dtabItems == null)
                                    objParentFolder.getViewTable();
                                if (objMailbox.m_dtabItems != null && objMailbox.m_dtabItems.Rows.Count > 0)
                                {
                                    DataRow[] foundRows = objMailbox.m_dtabItems.Select("Id = '" + strTaskId + "'");
                                    if (foundRows != null && foundRows.Length != 0)
                                    {
                                        objParentFolder.GetTask(foundRows[0], out _rGenericItem, out objMessageOffset, out lstAttachments);
                                    }
                                }
                            }
                        }
                        if (_rGenericItem == null)
                        { return null; }
                        try
                        {
                            // applyFilter sets applyFlag to true when the item passes; only a
                            // false flag after the call drops the item. An exception inside the
                            // filter is logged and the item is kept.
                            if (p_oGetParams != null && p_oGetParams.ObjectFilter != null && p_oGetParams.ObjectFilter.bIsEmailFilter)
                            {
                                bool applyFlag = false;
                                SysReader2CommanMethods objSysReader2CommanMethods = new SysReader2CommanMethods();
                                objSysReader2CommanMethods.applyFilter(ref applyFlag, p_oGetParams, _rGenericItem, MailItemType.TaskItem);
                                if (!applyFlag)
                                {
                                    return null;
                                }
                            }
                        }
                        catch (Exception ex_1)
                        {
                            ObjectHolder.m_objLogFile.Error(ex_1.Message + "[GetMail:ApplyFilter]");
                            ObjectHolder.m_objLogFile.Error(ex_1.StackTrace.ToString());
                        }
                        finally
                        {
                        }

                        checkEmbededAttachment(ref _rGenericItem, strMailboxId);
                        if (objParentFolder != null)
                        {
                            if (lstAttachments != null)
                                raiseAttachmentEventObj(_rGenericItem, p_objTaskId.m_objFolderID.m_objMailboxId.m_strMailboxID, objParentFolder.strFolderID, strTaskId, lstAttachments, IPMClassType.Task, _AttachFilter);
                        }
                        _retVal = _rGenericItem as TaskItem;
                        _retVal.Task_ID = p_objTaskId;
                        if (objParentFolder != null)
                            _retVal.FolderPath = objParentFolder.FolderPath;
                        SetFolderTypeInFolderID(ref (_retVal.Task_ID).m_objFolderID, objParentFolder.strContainerClass);
                    }
                }
            }
            catch (Exception ex1)
            {
                ObjectHolder.m_objLogFile.Error(ex1.Message);
                ObjectHolder.m_objLogFile.Error(ex1.StackTrace.ToString());
            }
            finally
            {
                strTaskId = null;
                objMessageOffset = null;
                objParentFolder = null;
                _AttachFilter = null;
            }
            return _retVal;
        }

        /// <summary>
        /// Reads one appointment in the same way as readTask. It then marks recurring items and
        /// fills their recurrence and time zone data through SysReader2CommanMethods before raising
        /// attachments.
        /// </summary>
        private AppointmentItem readCalendar(AppointmentID p_objCalendarId, GetParams p_oGetParams)
        {
            AppointmentItem _retVal = null;
            string strCalendarId = string.Empty;
            string strFolderId = string.Empty;
            string strMailboxId = string.Empty;
            GenericMessageItem _rGenericItem = null;
            EdbEngine.EdbMessageOffset objMessageOffset = null;
            System.Collections.ArrayList lstAttachments = null;
            EdbFolder objParentFolder = null;
            AttachFilterOptions _AttachFilter = null;
            try
            {
                if (p_oGetParams != null)
                {
                    _AttachFilter = p_oGetParams.AttachFilter;
                }
                if (p_objCalendarId != null)
                {
                    strCalendarId = p_objCalendarId.strCalendarID;
                    strFolderId = p_objCalendarId.m_objFolderID.m_strFolderID;
                    strMailboxId = p_objCalendarId.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    if (m_appVariables.isStopEventRaised)
                        return _retVal;
                    if ((!string.IsNullOrEmpty(strCalendarId)) && (!string.IsNullOrEmpty(strFolderId)) && (!string.IsNullOrEmpty(strMailboxId)))
                    {
                        objParentFolder = findFolder(strMailboxId, strFolderId);
                        if (objParentFolder != null)
                        {
                            EdbMailbox objMailbox = this.m_appVariables.hshMailbox[strMailboxId] as EdbMailbox;
                            if (objMailbox != null)
                            {
                                if (objMailbox.m_dtabItems == null)
                                    objParentFolder.getViewTable();
                                if (objMailbox.m_dtabItems != null && objMailbox.m_dtabItems.Rows.Count > 0)
                                {
                                    DataRow[] foundRows = objMailbox.m_dtabItems.Select("Id = '" + strCalendarId + "'");
                                    if (foundRows != null && foundRows.Length != 0)
                                    {
                                        // GetCalendar takes the row's value array, while the other
                                        // folder getters take the DataRow itself.
                                        objParentFolder.GetCalendar(foundRows[0].ItemArray, out _rGenericItem, out objMessageOffset, out lstAttachments);
                                    }
                                }
                            }
                        }
                        if (_rGenericItem == null)
                        { return null; }

                        SysReader2CommanMethods objSysReader2CommanMethods = null;

                        try
                        {
                            if (p_oGetParams != null && p_oGetParams.ObjectFilter != null && p_oGetParams.ObjectFilter.bIsEmailFilter)
                            {
                                bool applyFlag = false;
                                objSysReader2CommanMethods = new SysReader2CommanMethods();
                                objSysReader2CommanMethods.applyFilter(ref applyFlag, p_oGetParams, _rGenericItem, MailItemType.CalenderItem);
                                if (!applyFlag)
                                {
                                    return null;
                                }
                            }
                        }
                        catch (Exception ex_1)
                        {
                            ObjectHolder.m_objLogFile.Error(ex_1.Message + "[GetMail:ApplyFilter]");
                            ObjectHolder.m_objLogFile.Error(ex_1.StackTrace.ToString());
                        }
                        finally
                        {
                        }

                        // The helper is needed below even when no filter ran, so it is created
                        // here if the filter block did not create it.
                        if (objSysReader2CommanMethods == null)
                        {
                            objSysReader2CommanMethods = new SysReader2CommanMethods();
                        }

                        checkEmbededAttachment(ref _rGenericItem, strMailboxId);
                        _retVal = _rGenericItem as AppointmentItem;
                        // A non-null RecurrenceState is the only sign of recurrence checked.
                        // IsRecurring is set and setRecuurence is called on the item.
                        if (_retVal != null && _retVal.RecurrenceState != null)
                        {
                            _retVal.IsRecurring = true;
                            objSysReader2CommanMethods.setRecuurence(_retVal);
                        }
                        // Time zone data is set on every appointment read here, recurring or not.
                        if (_retVal != null)
                            objSysReader2CommanMethods.setTimeZone(ref _retVal);
                        if (objParentFolder != null)
                        {
                            if (lstAttachments != null)
                                raiseAttachmentEventObj(_retVal, p_objCalendarId.m_objFolderID.m_objMailboxId.m_strMailboxID, objParentFolder.strFolderID, strCalendarId, lstAttachments, IPMClassType.Calendar, _AttachFilter);
                        }

                        if (_retVal != null)
                            _retVal.Appointment_ID = p_objCalendarId;

                        if (objParentFolder != null)
                            _retVal.FolderPath = objParentFolder.FolderPath;

                        SetFolderTypeInFolderID(ref (_retVal.Appointment_ID).m_objFolderID, objParentFolder.strContainerClass);
                        objSysReader2CommanMethods = null;
                    }
                }
            }
            catch (Exception ex1)
            {
                ObjectHolder.m_objLogFile.Error(ex1.Message);
                ObjectHolder.m_objLogFile.Error(ex1.StackTrace.ToString());
            }
            finally
            {
                strCalendarId = null;
                objMessageOffset = null;
                objParentFolder = null;
                _AttachFilter = null;
            }
            return _retVal;
        }

        /// <summary>
        /// Reads one contact item by id in the same way as readJournal. The folder path goes into
        /// FoldePath, the contact item's own folder path property.
        /// </summary>
        private ContactItem readContact(ContactID p_objContactId, GetParams p_oGetParams)
        {
            ContactItem _retVal = null;
            string strContactId = string.Empty;
            string strFolderId = string.Empty;
            string strMailboxId = string.Empty;
            GenericMessageItem _rGenericItem = null;
            EdbEngine.EdbMessageOffset objMessageOffset = null;
            System.Collections.ArrayList lstAttachments = null;
            EdbFolder objParentFolder = null;
            AttachFilterOptions _AttachFilter = null;
            try
            {
                if (p_oGetParams != null)
                {
                    _AttachFilter = p_oGetParams.AttachFilter;
                }
                if (p_objContactId != null)
                {
                    strContactId = p_objContactId.strContactID;
                    strFolderId = p_objContactId.m_objFolderID.m_strFolderID;
                    strMailboxId = p_objContactId.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    if (m_appVariables.isStopEventRaised)
                        return _retVal;
                    if ((!string.IsNullOrEmpty(strContactId)) && (!string.IsNullOrEmpty(strFolderId)) && (!string.IsNullOrEmpty(strMailboxId)))
                    {
                        objParentFolder = findFolder(strMailboxId, strFolderId);
                        if (objParentFolder != null)
                        {
                            EdbMailbox objMailbox = this.m_appVariables.hshMailbox[strMailboxId] as EdbMailbox;
                            if (objMailbox != null)
                            {
                                if (objMailbox.m_dtabItems == null)
                                    objParentFolder.getViewTable();
                                if (objMailbox.m_dtabItems != null && objMailbox.m_dtabItems.Rows.Count > 0)
                                {
                                    DataRow[] foundRows = objMailbox.m_dtabItems.Select("Id = '" + strContactId + "'");
                                    if (foundRows != null && foundRows.Length != 0)
                                    {
                                        objParentFolder.GetContact(foundRows[0], out _rGenericItem, out objMessageOffset, out lstAttachments);
                                    }
                                }
                            }
                        }
                        if (_rGenericItem == null)
                        { return null; }

                        checkEmbededAttachment(ref _rGenericItem, strMailboxId);

                        if (objParentFolder != null)
                        {
                            if (lstAttachments != null)
                                raiseAttachmentEventObj(_rGenericItem, p_objContactId.m_objFolderID.m_objMailboxId.m_strMailboxID, objParentFolder.strFolderID, strContactId, lstAttachments, IPMClassType.Contact, _AttachFilter);
                        }
                        _retVal = (object)_rGenericItem as ContactItem;
                        _retVal.Contact_ID = p_objContactId;
                        if (objParentFolder != null)
                            _retVal.FoldePath = objParentFolder.FolderPath;
                        SetFolderTypeInFolderID(ref (_retVal.Contact_ID).m_objFolderID, objParentFolder.strContainerClass);
                    }
                }
            }
            catch (Exception ex1)
            {
                ObjectHolder.m_objLogFile.Error(ex1.Message);
                ObjectHolder.m_objLogFile.Error(ex1.StackTrace.ToString());
            }
            finally
            {
                strContactId = null;
                objMessageOffset = null;
                objParentFolder = null;
                _AttachFilter = null;
            }
            return _retVal;
        }

        /// <summary>
        /// Reads one message by id and optionally filters it. It sets the folder type on the
        /// caller's FolderID from the folder's container class and raises attachment events. It
        /// writes an EML file when there are no GetParams or the mode is View, and finally attaches
        /// the id, EML path, folder path and an MD5 value.
        /// </summary>
        private Mail readMail(MailID p_objMailId, GetParams p_oGetParams)
        {
            Mail _retVal = null;
            string strMessageId = string.Empty;
            string strFolderId = string.Empty;
            string strMailboxId = string.Empty;
            EdbEngine.EdbMessageOffset objMessageOffset = null;
            string strEmlFilePath = string.Empty;

            EdbFolder objParentFolder = null;
            AttachFilterOptions _AttachFilter = null;
            GenericMessageItem _rGenericItem = null;
            System.Collections.ArrayList lstAttachments = null;
            try
            {
                if (p_objMailId != null)
                {
                    if (p_oGetParams != null)
                    {
                        _AttachFilter = p_oGetParams.AttachFilter;
                    }
                    strMessageId = p_objMailId.m_strMailID;
                    strFolderId = p_objMailId.m_objFolderID.m_strFolderID;
                    strMailboxId = p_objMailId.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    if (m_appVariables.isStopEventRaised)
                        return _retVal;
                    if ((!string.IsNullOrEmpty(strMessageId)) && (!string.IsNullOrEmpty(strFolderId)) && (!string.IsNullOrEmpty(strMailboxId)))
                    {
                        objParentFolder = findFolder(strMailboxId, strFolderId);
                        if (objParentFolder != null)
                        {
                            EdbMailbox objMailbox = this.m_appVariables.hshMailbox[strMailboxId] as EdbMailbox;
                            if (objMailbox != null)
                            {
                                if (objMailbox.m_dtabItems == null)
                                    objParentFolder.getViewTable();
                                if (objMailbox.m_dtabItems != null && objMailbox.m_dtabItems.Rows.Count > 0)
                                {
                                    DataRow[] foundRows = objMailbox.m_dtabItems.Select("Id = '" + strMessageId + "'");
                                    if (foundRows != null && foundRows.Length != 0)
                                    {
                                        // The second argument true asks the folder for the full
                                        // message object, the same call processMail makes during
                                        // folder walks.
                                        objParentFolder.GetMessageAsObject(foundRows[0], true, out _rGenericItem, out objMessageOffset, out lstAttachments);
                                    }
                                }
                            }
                        }
                        if (_rGenericItem == null)
                        { return null; }
                        try
                        {
                            if (p_oGetParams != null && p_oGetParams.ObjectFilter != null && p_oGetParams.ObjectFilter.bIsEmailFilter)
                            {
                                bool applyFlag = false;
                                SysReader2CommanMethods objSysReader2CommanMethods = new SysReader2CommanMethods();
                                objSysReader2CommanMethods.applyFilter(ref applyFlag, p_oGetParams, _rGenericItem, MailItemType.MailItem);
                                if (!applyFlag)
                                {
                                    return null;
                                }
                            }
                        }
                        catch (Exception ex_1)
                        {
                            ObjectHolder.m_objLogFile.Error(ex_1.Message + "[GetMail:ApplyFilter]");
                            ObjectHolder.m_objLogFile.Error(ex_1.StackTrace.ToString());
                        }
                        finally
                        {
                        }

                        // EML files are named <destination>\<reader GUID>_<message id>.eml; for
                        // example, destination C:\Out and id 42 give C:\Out\<GUID>_42.eml.
                        // processMail and raiseGenericMsgEvent use the same pattern, so both paths
                        // name the same file for a message.
                        strEmlFilePath = m_strDestFolderPath + @"\" + m_ReaderGuid.ToString() + '_' + strMessageId + @".eml";
                        if (m_appVariables.isStopEventRaised)
                            return _retVal;
                        if (objParentFolder != null)
                        {
                            // Writes into the MailID the caller passed in, so the caller's object
                            // gains the folder type. Classes not listed, IPF.Note among them, map
                            // to Mail.
                            switch (objParentFolder.strContainerClass)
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
                        }
                        checkEmbededAttachment(ref _rGenericItem, strMailboxId);
                        // Mail uses raiseAttachmentEvent rather than the Obj variant. Embedded
                        // attachments keep an existing extension, and the attachment ids carry no
                        // item class.
                        if (objParentFolder != null)
                        {
                            if (lstAttachments != null)
                                raiseAttachmentEvent(ref _rGenericItem, p_objMailId.m_objFolderID.m_objMailboxId.m_strMailboxID, objParentFolder.strFolderID, strMessageId, lstAttachments, _AttachFilter);
                        }
                        try
                        {
                            bool m_createEmlHere = false;
                            // An EML file is written when no GetParams are given or the mode is
                            // View. Other modes return only the parsed message.
                            if (p_oGetParams == null)
                            {
                                m_createEmlHere = true;
                            }
                            if (p_oGetParams != null)
                            {
                                if (p_oGetParams.EnumMode.Equals(Mode.View))
                                {
                                    m_createEmlHere = true;
                                }
                            }
                            if (m_createEmlHere)
                            {
                                Mail _eMail = (object)_rGenericItem as Mail;
                                MailManipulator m_objManipulator = new MailManipulator();
                                if (_eMail != null)
                                {
                                    // ExtractEml receives the message by ref and may replace it. A
                                    // null result keeps the previous item.
                                    m_appVariables.m_objHelper.ExtractEml(p_oGetParams, ref _eMail, strEmlFilePath, m_strDestFolderPath);
                                    if (_eMail != null)
                                    {
                                        _rGenericItem = _eMail;
                                    }
                                }
                            }
                        }
                        catch (Exception ex2)
                        {
                            ObjectHolder.m_objLogFile.Error(ex2.Message);
                            ObjectHolder.m_objLogFile.Error(ex2.StackTrace.ToString());
                        }

                        // The MD5 is computed from the final item, after any EML extraction has
                        // replaced it.
                        _retVal = (object)_rGenericItem as Mail;
                        _retVal.m_objMailID = p_objMailId;
                        _retVal.m_strEMLFilePath = strEmlFilePath;
                        _retVal.m_strFolderPath = objParentFolder.FolderPath;
                        MailManipulator objManipulator = new MailManipulator();
                        if (_retVal != null)
                            _retVal.MD5 = objManipulator.GetMD5Value(_retVal);
                        objManipulator = null;
                    }
                }
            }
            catch (Exception ex1)
            {
                ObjectHolder.m_objLogFile.Error(ex1.Message);
                ObjectHolder.m_objLogFile.Error(ex1.StackTrace.ToString());
            }
            finally
            {
                strMessageId = null;
                strEmlFilePath = null;
                objMessageOffset = null;
                objParentFolder = null;
                _AttachFilter = null;
            }
            return _retVal;
        }

        /// <summary>
        /// Interface entry point without GetParams. readMail therefore always writes the EML file
        /// and applies no filter.
        /// </summary>
        public Mail GetMail(MailID p_objMailId)
        {
            return readMail(p_objMailId, null);
        }

        #region GetMailist
        /// <summary>
        /// Reads each message with GetMail and raises eGetMail for each non-null result; the return
        /// value counts the events raised. The stop flag is checked after each read, so a message
        /// read just as the stop arrives is not reported.
        /// </summary>
        public uint GetMailList(MailID[] p_objMailId)
        {
            uint retVal = 0;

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
                                Mail _eMail = this.GetMail(objMailID);
                                if (m_appVariables.isStopEventRaised)
                                    break;
                                if (_eMail != null && this.eGetMail != null)
                                {
                                    this.eGetMail(_eMail);
                                    retVal++;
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
                retVal = 0;
            }

            return retVal;
        }
        #endregion

        #region GetFolderItems

        /// <summary>
        /// Reads every item of one folder, reports the item count through eFolderItemsCompletion
        /// unless a stop was requested, and returns that count. An unknown folder gives 0 but still
        /// raises the completion event with that 0.
        /// </summary>
        private uint processFolderItems(FolderID p_objFolderIds, GetParams p_oGetparams)
        {
            EdbFolder edbFolder = null;
            uint uiFolderItemCount = 0;
            ClsFolderCompletion objClsFolderCompletion = new ClsFolderCompletion();
            try
            {
                if (p_objFolderIds != null)
                {
                    edbFolder = findFolder(p_objFolderIds.m_objMailboxId.m_strMailboxID, p_objFolderIds.m_strFolderID);
                    if (edbFolder != null)
                    {
                        // Clearing the cached rows makes getFolder skip its cached-row branch, so
                        // the folder is always read again through readFolderMessages.
                        edbFolder.m_dtabItems = null;
                        ThreadParams threadData = new ThreadParams(edbFolder);
                        uiFolderItemCount = getFolder(threadData, p_oGetparams);
                    }
                }
                objClsFolderCompletion.m_objFolderID = p_objFolderIds;
                objClsFolderCompletion.m_uiFolderItemsCnt = uiFolderItemCount;

                if ((this.eFolderItemsCompletion != null) && (!m_appVariables.isStopEventRaised))
                {
                    this.eFolderItemsCompletion(objClsFolderCompletion);
                }
                // Only the first stream found is handled, in the order plain file stream, VMDK,
                // E01. SuppressFinalize only stops that object's finalizer from running.
                if (m_appVariables.m_objStream.m_objFileStream != null)
                {
                    System.GC.SuppressFinalize(m_appVariables.m_objStream);
                }
                else if (m_appVariables.m_objVMDKStream != null)
                {
                    System.GC.SuppressFinalize(m_appVariables.m_objVMDKStream);
                }
                else if (m_appVariables.m_objE01Stream != null)
                {
                    System.GC.SuppressFinalize(m_appVariables.m_objE01Stream);
                }
            }
            catch (Exception exception)
            {
                ObjectHolder.m_objLogFile.Error(exception.Message);
                ObjectHolder.m_objLogFile.Error(exception.StackTrace.ToString());
                return 0;
            }
            return uiFolderItemCount;
        }

        /// <summary>
        /// Interface entry point without GetParams. readFolderMessages then receives no params, and
        /// processMail passes none on to the email filter.
        /// </summary>
        public uint GetFolderItems(FolderID p_objFolderIds)
        {
            uint uiFolderItemCount = 0;
            try
            {
                uiFolderItemCount = processFolderItems(p_objFolderIds, null);
            }
            catch (Exception exception)
            {
                ObjectHolder.m_objLogFile.Error(exception.Message);
                ObjectHolder.m_objLogFile.Error(exception.StackTrace.ToString());
                return 0;
            }
            return uiFolderItemCount;
        }

        /// <summary>
        /// Returns the EdbFolder for a mailbox and folder id, or null. For a public folder scan
        /// only the first store entry is searched. For private stores, an unknown mailbox ends in
        /// the catch below and also gives null.
        /// </summary>
        private EdbFolder findFolder(string p_mailboxID, string p_folderID)
        {
            EdbFolder f_objFolder = null;

            try
            {
                if (m_appVariables.isPublicFolderScan)
                {
                    foreach (DictionaryEntry de in m_appVariables.hshEDBPublicFolder)
                    {
                        f_objFolder = (EdbFolder)(((EDBPublicFolder)de.Value).PublicFolders[p_folderID]);
                        // Stops after the first entry; Scan stores only key 0, so this entry is
                        // the public store.
                        break;
                    }
                    return f_objFolder;
                }
                else
                {
                    f_objFolder = (EdbFolder)(((EdbMailbox)(this.m_appVariables.hshMailbox[p_mailboxID])).MailBoxFolders[p_folderID]);
                    return f_objFolder;
                }

            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            return f_objFolder;
        }
        #endregion

        #region "private methods"

        /// <summary>
        /// Sorts cached item rows into one id list per kind, using each row's Type column, then
        /// hands each list to its Get*List method and sums the counts. Column 0 of each row holds
        /// the item id.
        /// </summary>
        private uint ProcessMsgItems(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, GetParams p_oGetParams)
        {
            uint count = 0;


            AppointmentID objAppointmentId = null;
            MailID objMailId = null;
            ContactID objContactId = null;
            TaskID objTaskId = null;
            NoteID objNoteId = null;
            JournalID objJournalId = null;
            DistributionListID objDistributionListId = null;

            List<MailID> lstMailList = null;
            List<AppointmentID> lstAppointmentList = null;
            List<ContactID> lstContactIdList = null;
            List<TaskID> lstTaskIdList = null;
            List<NoteID> lstNoteList = null;
            List<JournalID> lstJournalIdList = null;
            List<DistributionListID> lstDistributionList = null;

            object[] p_row = null;

            string val = null;
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return count;
                foreach (DataRow row in p_messagesFound.Rows)
                {
                    if (m_appVariables.isStopEventRaised)
                        break;
                    p_row = null;
                    p_row = row.ItemArray;
                    val = (string)row["Type"];

                    // The match is on the exact string. Meeting requests go with appointments and
                    // IPM.Activity with journal items. Any Type not listed, including IPM.Note and
                    // subclasses such as IPM.Note.SMIME, is treated as mail.
                    switch (val)
                    {
                        case "IPM.Appointment":
                        case "IPM.Meeting":
                            // Lists are created on first use, so a null list below means no row of
                            // that kind was seen.
                            if (lstAppointmentList == null)
                                lstAppointmentList = new List<AppointmentID>();
                            objAppointmentId = new AppointmentID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, p_row[0].ToString());
                            lstAppointmentList.Add(objAppointmentId);
                            break;

                        case "IPM.DistList":
                            if (lstDistributionList == null)
                                lstDistributionList = new List<DistributionListID>();
                            objDistributionListId = new DistributionListID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, p_row[0].ToString());
                            lstDistributionList.Add(objDistributionListId);
                            break;
                        case "IPM.Contact":
                            if (lstContactIdList == null)
                                lstContactIdList = new List<ContactID>();
                            objContactId = new ContactID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, p_row[0].ToString());
                            lstContactIdList.Add(objContactId);
                            break;

                        case "IPM.Task":
                            if (lstTaskIdList == null)
                                lstTaskIdList = new List<TaskID>();
                            objTaskId = new TaskID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, p_row[0].ToString());
                            lstTaskIdList.Add(objTaskId);
                            break;

                        case "IPM.StickyNote":
                            if (lstNoteList == null)
                                lstNoteList = new List<NoteID>();
                            objNoteId = new NoteID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, p_row[0].ToString());
                            lstNoteList.Add(objNoteId);
                            break;

                        case "IPM.Activity":
                        case "IPM.Journal":
                            if (lstJournalIdList == null)
                                lstJournalIdList = new List<JournalID>();
                            objJournalId = new JournalID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, p_row[0].ToString());
                            lstJournalIdList.Add(objJournalId);
                            break;

                        case "IPM.Note":
                        default:
                            if (lstMailList == null)
                                lstMailList = new List<MailID>();
                            objMailId = new MailID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, p_row[0].ToString());
                            lstMailList.Add(objMailId);
                            break;
                    }
                }

                if (m_appVariables.isStopEventRaised)
                    return count;
                // Items are delivered in this order: mail, appointments, contacts, distribution
                // lists, tasks, journal, notes, with each kind complete before the next. Without
                // GetParams only the mail list is read; rows of other kinds are collected but not
                // delivered.
                if (p_oGetParams != null)
                {
                    if (lstMailList != null)
                        count = this.GetMailList(p_oGetParams, lstMailList.ToArray());
                    if (lstAppointmentList != null)
                        count = count + this.GetCalendarList(p_oGetParams, lstAppointmentList.ToArray());
                    if (lstContactIdList != null)
                        count = count + this.GetContactList(p_oGetParams, lstContactIdList.ToArray());
                    if (lstDistributionList != null)
                        count = count + this.GetDistributionItemsList(p_oGetParams, lstDistributionList.ToArray());
                    if (lstTaskIdList != null)
                        count = count + this.GetTaskList(p_oGetParams, lstTaskIdList.ToArray());
                    if (lstJournalIdList != null)
                        count = count + this.GetJournalList(p_oGetParams, lstJournalIdList.ToArray());
                    if (lstNoteList != null)
                        count = count + this.GetNoteList(p_oGetParams, lstNoteList.ToArray());
                }
                else
                {
                    if (lstMailList != null)
                        count = this.GetMailList(lstMailList.ToArray());
                }

            }
            catch (Exception ex1)
            {
                ObjectHolder.m_objLogFile.Error(ex1.Message);
                ObjectHolder.m_objLogFile.Error(ex1.StackTrace);
            }
            finally
            {
                lstMailList = null;
                p_row = null;
            }
            return count;
        }

        /// <summary>
        /// Builds a TaskID for each row and reads them all through GetTaskList; every row is taken
        /// to be a task. The array is sized to the row count. If the stop flag is set during the
        /// loop, the method returns before any item is read, so a partly filled array is never
        /// passed on.
        /// </summary>
        private uint processMsgTask(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, GetParams p_oGetParams)
        {
            uint count = 0;
            TaskID[] objTaskIDs = null;
            object[] p_row = null;
            int ctr = 0;
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return count;
                objTaskIDs = new TaskID[p_messagesFound.Rows.Count];
                foreach (DataRow row in p_messagesFound.Rows)
                {
                    if (m_appVariables.isStopEventRaised)
                        break;
                    p_row = null;
                    p_row = row.ItemArray;
                    objTaskIDs[ctr++] = new TaskID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, p_row[0].ToString());
                }
                if (m_appVariables.isStopEventRaised)
                    return count;
                count = this.GetTaskList(p_oGetParams, objTaskIDs);
            }
            catch (Exception ex1)
            {
                ObjectHolder.m_objLogFile.Error(ex1.Message + " [ProcessMsgMail :] ");
                ObjectHolder.m_objLogFile.Error(ex1.StackTrace.ToString());
            }
            finally
            {
                objTaskIDs = null;
                p_row = null;
            }

            return count;
        }

        /// <summary>
        /// Same as processMsgTask for journal rows, read through GetJournalList.
        /// </summary>
        private uint processMsgJournal(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, GetParams p_oGetParams)
        {
            uint count = 0;
            JournalID[] objJournalIDs = null;
            object[] p_row = null;
            int ctr = 0;
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return count;
                objJournalIDs = new JournalID[p_messagesFound.Rows.Count];
                foreach (DataRow row in p_messagesFound.Rows)
                {
                    if (m_appVariables.isStopEventRaised)
                        break;
                    p_row = null;
                    p_row = row.ItemArray;
                    objJournalIDs[ctr++] = new JournalID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, p_row[0].ToString());
                }
                if (m_appVariables.isStopEventRaised)
                    return count;
                count = this.GetJournalList(p_oGetParams, objJournalIDs);
            }
            catch (Exception ex1)
            {
                ObjectHolder.m_objLogFile.Error(ex1.Message + " [ProcessMsgMail :] ");
                ObjectHolder.m_objLogFile.Error(ex1.StackTrace.ToString());
            }
            finally
            {
                objJournalIDs = null;
                p_row = null;
            }

            return count;
        }

        /// <summary>
        /// Same as processMsgTask for sticky note rows, read through GetNoteList.
        /// </summary>
        private uint processMsgStickyNote(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, GetParams p_oGetParams)
        {
            uint count = 0;
            NoteID[] objNoteIDs = null;
            object[] p_row = null;
            int ctr = 0;
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return count;
                objNoteIDs = new NoteID[p_messagesFound.Rows.Count];
                foreach (DataRow row in p_messagesFound.Rows)
                {
                    if (m_appVariables.isStopEventRaised)
                        break;
                    p_row = null;
                    p_row = row.ItemArray;
                    objNoteIDs[ctr++] = new NoteID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, p_row[0].ToString());
                }
                if (m_appVariables.isStopEventRaised)
                    return count;
                count = this.GetNoteList(p_oGetParams, objNoteIDs);
            }
            catch (Exception ex1)
            {
                ObjectHolder.m_objLogFile.Error(ex1.Message + " [ProcessMsgMail :] ");
                ObjectHolder.m_objLogFile.Error(ex1.StackTrace.ToString());
            }
            finally
            {
                objNoteIDs = null;
                p_row = null;
            }

            return count;
        }

        /// <summary>
        /// Same as processMsgTask for appointment rows, read through GetCalendarList.
        /// </summary>
        private uint processMsgCalendar(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, GetParams p_oGetParams)
        {
            uint count = 0;
            AppointmentID[] objAppointmentIDs = null;
            object[] p_row = null;
            int ctr = 0;
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return count;
                objAppointmentIDs = new AppointmentID[p_messagesFound.Rows.Count];
                foreach (DataRow row in p_messagesFound.Rows)
                {
                    if (m_appVariables.isStopEventRaised)
                        break;
                    p_row = null;
                    p_row = row.ItemArray;
                    objAppointmentIDs[ctr++] = new AppointmentID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, p_row[0].ToString());
                }
                if (m_appVariables.isStopEventRaised)
                    return count;
                count = this.GetCalendarList(p_oGetParams, objAppointmentIDs);
            }
            catch (Exception ex1)
            {
                ObjectHolder.m_objLogFile.Error(ex1.Message + " [ProcessMsgMail :] ");
                ObjectHolder.m_objLogFile.Error(ex1.StackTrace.ToString());
            }
            finally
            {
                objAppointmentIDs = null;
                p_row = null;
            }

            return count;
        }

        /// <summary>
        /// Same as processMsgTask for contact rows, read through GetContactList.
        /// </summary>
        private uint processMsgContact(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, GetParams p_oGetParams)
        {
            uint count = 0;
            ContactID[] objContactIDs = null;
            object[] p_row = null;
            int ctr = 0;
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return count;
                objContactIDs = new ContactID[p_messagesFound.Rows.Count];
                foreach (DataRow row in p_messagesFound.Rows)
                {
                    if (m_appVariables.isStopEventRaised)
                        break;
                    p_row = null;
                    p_row = row.ItemArray;
                    objContactIDs[ctr++] = new ContactID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, p_row[0].ToString());
                }
                if (m_appVariables.isStopEventRaised)
                    return count;
                count = this.GetContactList(p_oGetParams, objContactIDs);
            }
            catch (Exception ex1)
            {
                ObjectHolder.m_objLogFile.Error(ex1.Message + " [ProcessMsgMail :] ");
                ObjectHolder.m_objLogFile.Error(ex1.StackTrace.ToString());
            }
            finally
            {
                objContactIDs = null;
                p_row = null;
            }

            return count;
        }

        /// <summary>
        /// Same as processMsgTask for mail rows. The GetMailList overload is chosen by whether
        /// GetParams were given, and that decides whether readMail writes an EML file for every
        /// message or only in View mode.
        /// </summary>
        private uint processMsgMail(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, GetParams p_oGetParams)
        {
            uint count = 0;
            MailID[] objMailIDs = null;
            object[] p_row = null;
            int ctr = 0;
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return count;
                objMailIDs = new MailID[p_messagesFound.Rows.Count];
                foreach (DataRow row in p_messagesFound.Rows)
                {
                    if (m_appVariables.isStopEventRaised)
                        break;
                    p_row = null;
                    p_row = row.ItemArray;
                    objMailIDs[ctr++] = new MailID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, p_row[0].ToString());
                }
                if (m_appVariables.isStopEventRaised)
                    return count;
                if (p_oGetParams != null)
                {
                    count = this.GetMailList(p_oGetParams, objMailIDs);
                }
                else
                {
                    count = this.GetMailList(objMailIDs);
                }

            }
            catch (Exception ex1)
            {
                ObjectHolder.m_objLogFile.Error(ex1.Message + " [ProcessMsgMail :] ");
                ObjectHolder.m_objLogFile.Error(ex1.StackTrace.ToString());
            }
            finally
            {
                objMailIDs = null;
                p_row = null;
            }

            return count;
        }

        /// <summary>
        /// Reads one folder's items. It sets the shared attachment filter and, when a filter is
        /// given, the shared scan object. It then uses the folder's cached rows if it has any, and
        /// otherwise reads the folder table through readFolderMessages.
        /// </summary>
        private uint getFolder(object p_threadData, GetParams p_oGetParams)
        {
            EdbFolder edbFolder = ((ThreadParams)p_threadData).edbFolder;
            uint count = 0;
            try
            {
                if (edbFolder != null)
                {
                    SysReader2CommanMethods m_objEVMethods = new SysReader2CommanMethods();
                    scanObject objscan = new scanObject();
                    m_AttachFilter = null;
                    if (p_oGetParams != null)
                    {
                        m_AttachFilter = p_oGetParams.AttachFilter;
                    }
                    if (p_oGetParams != null && p_oGetParams.ObjectFilter != null)
                    {
                        // The scan object records which item kinds to report. It replaces the one
                        // Scan set, for this call and every later one.
                        m_objEVMethods.GetScanObject(p_oGetParams.ObjectFilter.ObjChkItemType, ref objscan);
                        this.m_appVariables.m_oScanObject = objscan;
                    }
                    m_objEVMethods = null;
                    if (m_appVariables.isStopEventRaised)
                        return count;
                    if (edbFolder.m_dtabItems != null && edbFolder.m_dtabItems.Rows.Count > 0)
                    {
                        // A folder with a container class goes through ProcessMsgItems, which
                        // routes by each row's Type. A folder without one is read as mail only,
                        // and only when mail is enabled.
                        if (!string.IsNullOrEmpty(edbFolder.strContainerClass))
                        {
                            count = ProcessMsgItems(edbFolder.m_dtabItems, edbFolder.strMailboxId, edbFolder.strFolderID, p_oGetParams);
                        }
                        else
                        {
                            if (m_appVariables.m_oScanObject != null && m_appVariables.m_oScanObject.m_bMail)
                                count = processMsgMail(edbFolder.m_dtabItems, edbFolder.strMailboxId, edbFolder.strFolderID, p_oGetParams);
                        }
                    }
                    else
                    {
                        if (p_oGetParams != null)
                        {
                            if (p_oGetParams.EnumMode.Equals(Mode.View))
                            {
                                // View mode turns on EML generation in the shared variables.
                                // Nothing here turns it off again, so later folder reads also
                                // write EML files.
                                m_appVariables.m_generateEmlFile = true;
                            }
                        }
                        ThreadParams temp = new ThreadParams(edbFolder);
                        if (p_oGetParams != null)
                        {
                            temp.objGetParams = p_oGetParams;
                        }
                        count = readFolderMessages(temp);
                    }
                }
            }
            catch (Exception ex1)
            {
                ObjectHolder.m_objLogFile.Error(ex1.Message);
                ObjectHolder.m_objLogFile.Error(ex1.StackTrace.ToString());
            }
            return count;
        }

        /// <summary>
        /// Reads a message at a stored offset. The table name becomes a table id through
        /// m_hshTabNameMap, and the id becomes an EdbTable through m_hshEDBTable. The table gets a
        /// fresh MsgParam before each read, and an unknown table name ends in the catch and returns
        /// false.
        /// </summary>
        private bool getMessageFromOffset(EdbMessageOffset p_edbMsgOffset, string p_messageId)
        {
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return false;
                int tableID = (int)m_appVariables.m_hshTabNameMap[p_edbMsgOffset.m_TableName];
                EdbTable edbMsgTable = (EdbTable)m_appVariables.m_hshEDBTable[tableID];
                MsgParam objParam = new MsgParam();
                edbMsgTable.m_objParam = objParam;
                if (edbMsgTable != null)
                    return edbMsgTable.getMessageFromOffset(p_edbMsgOffset);
            }
            catch (Exception ex1)
            {
                ObjectHolder.m_objLogFile.Error(ex1.Message);
                ObjectHolder.m_objLogFile.Error(ex1.StackTrace.ToString());
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Returns the reader sub type. Used to get the format version of the reader
        /// </summary>
        /// <returns></returns>

        public string GetReaderSubType()
        {
            // The same marker Serialize writes first into its state files.
            return "2013";
        }
        /// <summary>
        /// Returns the GUID associated with each reader instance
        /// </summary>
        /// <returns></returns>
        public Guid GetReaderGuid()
        {
            return this.m_ReaderGuid;
        }

        #region "Methods 4 ver 1.2"

        /// <summary>
        /// Main scan entry. It records the scan options, then either runs the advance scan through
        /// EdbHelper or reads the catalog, mailbox and folder tables itself, loads an optional CSV
        /// field mapping, and raises mailbox and folder events, reporting 40, 60 and 100 percent
        /// along the way. Returns false when the destination path is empty or any step throws.
        /// </summary>
        public bool Scan(ScanParams p_objScanParams)
        {
            // Read before the try, so a null ScanParams throws to the caller instead of returning
            // false.
            m_appVariables.m_SkipSystemFolder = p_objScanParams.m_bSkipSystemFolders;
            bool retVal = false;
            scanObject objscan = null;

            try
            {
                ObjectHolder.m_objLogFile.Info("Scan->Start");
                if (string.IsNullOrEmpty(this.m_strDestFolderPath))
                    return false;
                m_appVariables.m_strEdbPath = this.m_strEdbPath;
                m_appVariables.m_totalNumThreads = p_objScanParams.m_iNumOfThreadsInPool;
                SysReader2CommanMethods obj_ExchangeVelocityMethods = new SysReader2CommanMethods();
                objscan = new scanObject();
                m_AttachFilter = null;
                if (p_objScanParams.m_objGetParams != null)
                {
                    m_AttachFilter = p_objScanParams.m_objGetParams.AttachFilter;
                }
                // Turns the requested object list into the scan object whose flags (mail,
                // calendar, contact and so on) the raise and process methods check before
                // reporting an item.
                obj_ExchangeVelocityMethods.GetScanObject(p_objScanParams.m_ObjScanObjectList, ref objscan);
                this.m_appVariables.m_oScanObject = objscan;

                if (p_objScanParams.m_objMode == Mode.View)
                {
                    m_appVariables.m_generateEmlFile = true;
                }

                if (!string.IsNullOrEmpty(this.m_appVariables.m_strEdbPath))
                {
                    FileInfo objFileInfo = new FileInfo(this.m_appVariables.m_strEdbPath);
                    // Integer division gives whole gigabytes, so a 5.5 GB file gives 5. The
                    // product 1024 * 1024 * 1024 is 1073741824, which still fits in an int.
                    long lngSize = objFileInfo.Length / (1024 * 1024 * 1024);
                    ObjectHolder.m_objLogFile.Error("Exchange version : 2013");
                    ObjectHolder.m_objLogFile.Error("File Size : " + lngSize.ToString());

                    if (lngSize >= 0)
                    {
                        this.m_appVariables.m_bIsLargeFile = true;
                    }
                }

                if (p_objScanParams.m_objScanType == ScanType.AdvanceScan)
                {
                    m_appVariables.m_bIsAdvanceScanInProgress = true;
                    m_appVariables.m_bIsAdvanceScan = true;
                    // The helper reports its own progress through updateScanStatus, and
                    // EdbEngine_UpdateScanStatus forwards it to eGetPercentage.
                    m_appVariables.m_objHelper.updateScanStatus += EdbEngine_UpdateScanStatus;
                    if (m_appVariables.m_objHelper.ProcessAdvanceScan())
                    {
                        ObjectHolder.m_objLogFile.Info("Before folder operation in advance scan");
                        retVal = true;
                        // Folders are walked with the advance flag after the helper scan.
                        // getTotalFolderCount runs first, and raiseFolderEvent can replay the
                        // stored item-count completions.
                        readMailboxFolders(m_appVariables.isPublicFolderScan, true, false, null);
                        if (eGetPercentage != null)
                            eGetPercentage(100);
                        GC.Collect();
                    }
                    else
                    {
                        retVal = false;
                    }
                    m_appVariables.m_bIsAdvanceScanInProgress = false;
                }
                else
                {
                    //  Collecting information for mailboxes and Mailbox folders available
                    EdbTable objMsysObjId = new EdbTable(m_appVariables);
                    // MSysObjects is the catalog table, and it is read from root page 24. The
                    // checks that follow on m_hshTabNameMap and m_hshEDBTable depend on this read
                    // having filled them.
                    objMsysObjId.m_strTableName = "MSysObjects";
                    objMsysObjId.m_i32RootPgNo = 24;
                    objMsysObjId.ReadTable(true);

                    if (eGetPercentage != null)
                        eGetPercentage(40);

                    // A database without a Mailbox table is treated as a public folder store.
                    if (m_appVariables.m_hshTabNameMap.ContainsKey("Mailbox") == false)
                    {
                        m_appVariables.isPublicFolderScan = true;
                    }
                    else
                    {
                        m_appVariables.isPublicFolderScan = false;
                    }


                    if (m_appVariables.isPublicFolderScan)
                    {
                        // The public store object sits under key 0, where findFolder,
                        // GetAllMailBoxes and readMailboxFolders look for it.
                        EDBPublicFolder objPublicFolder = new EDBPublicFolder(m_appVariables);
                        m_appVariables.hshEDBPublicFolder[0] = objPublicFolder;
                    }

                    if (!m_appVariables.isPublicFolderScan)
                    {
                        if (m_appVariables.m_hshTabNameMap.ContainsKey("Mailbox"))
                        {
                            int tableIdForMailbox = (int)m_appVariables.m_hshTabNameMap["Mailbox"];

                            if (m_appVariables.m_hshEDBTable.ContainsKey(tableIdForMailbox))
                            {
                                EdbTable edbMailboxTable = (EdbTable)m_appVariables.m_hshEDBTable[tableIdForMailbox];
                                // Reading the Mailbox table is what fills hshMailbox, which is
                                // checked just below.
                                edbMailboxTable.ReadTable(true);
                            }
                        }
                        else
                        {
                            throw new EdbException(3758096435 ,"Could find Mailbox repository");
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

                    string fileName = "";
                    StreamReader sr = null;

                    try
                    {
                        // ReadFromCSV is off when the setting is missing, because
                        // Convert.ToBoolean returns false for null. A value that cannot be parsed
                        // throws into the catch below.
                        bool readCsv = Convert.ToBoolean(ConfigurationManager.AppSettings.Get("ReadFromCSV"));

                        if (readCsv)
                        {
                            fileName = m_appVariables.m_strEdbPath;
                            // Removes four characters starting at the last dot and appends .CSV,
                            // so D:\db\Priv1.edb becomes D:\db\Priv1.CSV.
                            fileName = fileName.Remove(fileName.LastIndexOf("."), 4);
                            fileName += ".CSV";
                            if (File.Exists(fileName))
                            {
                                sr = new StreamReader(fileName);

                                string str = "";

                                while (!sr.EndOfStream)
                                {
                                    str = sr.ReadLine();
                                    // Each line needs at least three comma-separated fields, and
                                    // keys are upper-cased: field 0 maps to field 2, field 1 maps
                                    // to field 2, and field 1 maps to field 0. A line with fewer
                                    // fields throws and ends the CSV read, keeping the lines
                                    // already added.
                                    string[] strArray = str.Split(',');

                                    m_appVariables.fromFieldMapping_1.Add(strArray[0].ToUpper(), strArray[2]);
                                    m_appVariables.fromFieldMapping_2.Add(strArray[1].ToUpper(), strArray[2]);
                                    m_appVariables.fromFieldMapping_3.Add(strArray[1].ToUpper(), strArray[0]);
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
                        if (fileName != null) fileName = null;

                        if (sr != null)
                        {
                            sr.Close();
                            sr.Dispose();
                        }
                    }

                    // For each mailbox the folder table Folder_<mailbox id> is read, which fills
                    // that mailbox's folder list. A mailbox without such a table is skipped
                    // without a log entry.
                    if (m_appVariables.hshMailbox.Count != 0)
                    {
                        foreach (string strKey in m_appVariables.hshMailbox.Keys)
                        {
                            EdbMailbox objMailbox = (EdbMailbox)m_appVariables.hshMailbox[strKey];
                            string strMailboxFolder = objMailbox.strMailBoxId;
                            strMailboxFolder = "Folder_" + strMailboxFolder;
                            if (m_appVariables.m_hshTabNameMap.ContainsKey(strMailboxFolder))
                            {
                                int tableIdForFolder = (int)m_appVariables.m_hshTabNameMap[strMailboxFolder];

                                if (m_appVariables.m_hshEDBTable.ContainsKey(tableIdForFolder))
                                {
                                    EdbTable edbFolderTable = (EdbTable)m_appVariables.m_hshEDBTable[tableIdForFolder];
                                    edbFolderTable.ReadTable(true);
                                }
                            }
                        }
                    }
                    else
                    {
                        // With no mailboxes, a public store reads its shared Folders table
                        // instead. A private store with no mailboxes reads no folder table at all.
                        if (m_appVariables.isPublicFolderScan)
                        {
                            if (m_appVariables.m_hshTabNameMap.ContainsKey("Folders"))
                            {
                                int tableIdForFolder = (int)m_appVariables.m_hshTabNameMap["Folders"];

                                if (m_appVariables.m_hshEDBTable.ContainsKey(tableIdForFolder))
                                {
                                    EdbTable edbFolderTable = (EdbTable)m_appVariables.m_hshEDBTable[tableIdForFolder];
                                    edbFolderTable.ReadTable(true);
                                }
                            }
                            else
                            {
                                throw new EdbException(3758096485 ,"Could find Folder repository");
                            }
                        }
                    }

                    //   Collect information for Folders on the basis of Mailboxes                       
                    readMailboxFolders(m_appVariables.isPublicFolderScan, false, false, null);

                    if (eGetPercentage != null)
                        eGetPercentage(100);
                    retVal = true;
                }
            }
            catch (Exception exception)
            {
                ObjectHolder.m_objLogFile.Error(exception.Message);
                ObjectHolder.m_objLogFile.Error(exception.StackTrace.ToString());
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Walks folder trees and raises mailbox and folder events. A public store is walked from
        /// two fixed root folders; private stores are walked mailbox by mailbox, optionally limited
        /// by the MailboxName setting. With p_isDeserializeCall set, mailbox events are skipped
        /// and, for private stores, only p_mailboxKey is walked.
        /// </summary>
        public void readMailboxFolders(bool p_isPublicStore, bool p_isAdvanceScan, bool p_isDeserializeCall, string p_mailboxKey)
        {
            EDBPublicFolder objMailbox = null;
            Mailbox mailBoxEMail = null;

            EdbFolder Folder_1 = null;
            EdbFolder Folder_2 = null;

            try
            {
                if (m_appVariables.isStopEventRaised)
                    return;
                if (p_isAdvanceScan)
                {
                    // Advance scans count all folders first, so readFoldersForAdvanceScan has a
                    // divisor for its progress value.
                    getTotalFolderCount(p_isPublicStore);
                }
                if (p_isPublicStore)
                {

                    try
                    {
                        ObjectHolder.m_objLogFile.Error("Reading Public Folders 2013");
                        objMailbox = ((EDBPublicFolder)m_appVariables.hshEDBPublicFolder[0]);

                        if (objMailbox != null)
                        {
                            if (m_appVariables.isStopEventRaised)
                                return;
                            if (p_isDeserializeCall == false)
                            {
                                if (eGetMailbox != null)
                                {
                                    Guid guidRef = this.m_ReaderGuid;
                                    mailBoxEMail = new Mailbox(new MailboxID(guidRef.ToString(), objMailbox.strPublicFolderId), objMailbox.Name);
                                    mailBoxEMail.m_isPublicStore = true;
                                    eGetMailbox(mailBoxEMail);
                                }
                            }

                            // These two ids are the roots the log lines call IPM and NON_IPM.
                            // Either may be missing, and only the roots present are walked.
                            if (objMailbox.PublicFolders.Contains("0100000000000006") == false)
                            {
                                ObjectHolder.m_objLogFile.Info("IPM Folder not found.");
                            }
                            if (objMailbox.PublicFolders.Contains("0100000000000009") == false)
                            {
                                ObjectHolder.m_objLogFile.Info("NON_IPM Folder not found.");
                            }

                            if (objMailbox.PublicFolders.Contains("0100000000000006"))
                            {
                                Folder_1 = (EdbFolder)objMailbox.PublicFolders["0100000000000006"];
                                // Root paths look like \\StoreName\FolderName. Each child level
                                // appends \Name in addSubNodesForPublicFolders.
                                Folder_1.FolderPath = "\\\\" + objMailbox.Name + "\\" + Folder_1.strFolderName;
                                // Root folders report the store id as their parent id.
                                raiseFolderEvent(Folder_1, objMailbox.strPublicFolderId, objMailbox.Name, objMailbox.strPublicFolderId);
                                addSubNodesForPublicFolders(Folder_1.FolderPath, ref Folder_1.alistSubFolderIds, Folder_1.strFolderID, ref objMailbox, p_isAdvanceScan);
                            }

                            if (objMailbox.PublicFolders.Contains("0100000000000009"))
                            {
                                Folder_2 = (EdbFolder)objMailbox.PublicFolders["0100000000000009"];
                                ObjectHolder.m_objLogFile.Error("Completed Reading Folders 1");
                                Folder_2.FolderPath = "\\\\" + objMailbox.Name + "\\" + Folder_2.strFolderName;
                                raiseFolderEvent(Folder_2, objMailbox.strPublicFolderId, objMailbox.Name, objMailbox.strPublicFolderId);
                                addSubNodesForPublicFolders(Folder_2.FolderPath, ref Folder_2.alistSubFolderIds, Folder_2.strFolderID, ref objMailbox, p_isAdvanceScan);
                            }
                        }
                        ObjectHolder.m_objLogFile.Error("Completed Reading Folders 2");
                    }
                    catch (Exception ex1)
                    {
                        ObjectHolder.m_objLogFile.Error(ex1.Message);
                        ObjectHolder.m_objLogFile.Error(ex1.StackTrace.ToString());
                    }
                    return;
                }
                else
                {
                    String[] s = null;

                    // MailboxName is an optional comma-separated list of mailbox names. When it is
                    // set, only mailboxes whose names match an entry, ignoring case, are read.
                    // Entries are not trimmed, so a space after a comma becomes part of the name.
                    String mailboxname = System.Configuration.ConfigurationManager.AppSettings.Get("MailboxName");

                    if (!String.IsNullOrEmpty(mailboxname))
                    {
                        s = mailboxname.Split(',');
                    }

                    if (p_isDeserializeCall == false)
                    {
                        if (s != null)
                        {
                            // Names form the outer loop, so mailboxes are read in the order the
                            // names are listed, and a mailbox named by two entries is read twice.
                            foreach (string key in s)
                            {
                                foreach (string strMaliboxkey in m_appVariables.hshMailbox.Keys)
                                {
                                    if (((EdbMailbox)m_appVariables.hshMailbox[strMaliboxkey]).strMailBoxName.Equals(key, StringComparison.OrdinalIgnoreCase))
                                    {
                                        readPrivateStoreMailbox(strMaliboxkey, p_isAdvanceScan, p_isDeserializeCall);
                                    }
                                }
                            }
                        }
                        else
                        {
                            foreach (string strMaliboxkey in m_appVariables.hshMailbox.Keys)
                            {
                                readPrivateStoreMailbox(strMaliboxkey, p_isAdvanceScan, p_isDeserializeCall);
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
                objMailbox = null;
                mailBoxEMail = null;
                Folder_1 = null;
                Folder_2 = null;
            }
        }

        /// <summary>
        /// Raises the mailbox event and then the folder events for one private mailbox, depth first
        /// from its top-level folders. A mailbox whose name contains /o gets neither its mailbox
        /// event nor any folder events.
        /// </summary>
        private void readPrivateStoreMailbox(string key, bool p_isAdvanceScan, bool p_isDeserializeCall)
        {
            try
            {

                String mailboxname;
                EdbMailbox currentMailbox = ((EdbMailbox)m_appVariables.hshMailbox[key]);

                if (m_appVariables.isStopEventRaised)
                    return;

                // The mailbox event uses the raw stored name, while the folder paths below use the
                // cleaned name.
                if ((p_isDeserializeCall == false) && (eGetMailbox != null) && (currentMailbox.strMailBoxName.Contains("/o") == false) && (currentMailbox.strMailBoxName.Contains("/ou") == false))
                {
                    Mailbox mailBoxEMail = new Mailbox(new MailboxID(this.m_ReaderGuid.ToString(), currentMailbox.strMailBoxId), currentMailbox.strMailBoxName);
                    eGetMailbox(mailBoxEMail);
                }


                // A name containing a NUL character loses its last character, which removes a
                // trailing terminator: Alice followed by NUL becomes Alice.
                if (currentMailbox.strMailBoxName.Contains("\0"))
                {
                    mailboxname = currentMailbox.strMailBoxName.Remove((currentMailbox.strMailBoxName.Length - 1));
                }
                else
                {
                    mailboxname = currentMailbox.strMailBoxName;
                }

                mailboxname = mailboxname.Trim();

                if ((mailboxname.Contains("/o") == false) && (mailboxname.Contains("/ou") == false))
                {
                    if (currentMailbox.alistSubFolderIds.Count != 0)
                    {
                        for (int nSubFolderCnt = 0; nSubFolderCnt < currentMailbox.alistSubFolderIds.Count; nSubFolderCnt++)
                        {
                            EdbFolder objTempFolder = (EdbFolder)currentMailbox.MailBoxFolders[currentMailbox.alistSubFolderIds[nSubFolderCnt].ToString()];
                            if (objTempFolder != null)
                            {
                                // Top-level paths take the form \\mailbox\folder, for example
                                // \\Alice\Inbox; deeper levels are appended in addSubNodes.
                                objTempFolder.FolderPath = "\\\\" + mailboxname + @"\" + objTempFolder.strFolderName;
                                // Top-level folders report the mailbox id as their parent id.
                                raiseFolderEvent(objTempFolder, currentMailbox.strMailBoxId, currentMailbox.strMailBoxName, currentMailbox.strMailBoxId);
                                addSubNodes(objTempFolder.FolderPath, ref objTempFolder.alistSubFolderIds, mailboxname, objTempFolder.strFolderID, ref currentMailbox, p_isAdvanceScan);
                            }
                        }
                    }
                }

                // For large files the mailbox's cached item table is dropped once its folders are
                // reported. The single-item readers reload it through getViewTable when they next
                // need it.
                if ((m_appVariables.m_bIsLargeFile) && (currentMailbox.m_dtabItems != null))
                {
                    currentMailbox.m_dtabItems.Rows.Clear();
                    currentMailbox.m_dtabItems = null;
                }


            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Adds the number of folders reachable from the roots to m_totalFoldersInEDB without
        /// raising any events. A public store is counted only when both fixed roots exist. Errors
        /// are swallowed at every level.
        /// </summary>
        public void getTotalFolderCount(bool p_isPublicStore)
        {
            try
            {
                if (p_isPublicStore)
                {
                    try
                    {
                        EDBPublicFolder currentMailbox = ((EDBPublicFolder)m_appVariables.hshEDBPublicFolder[0]);

                        if (currentMailbox != null)
                        {
                            if (currentMailbox.PublicFolders.Contains("0100000000000006") == false)
                            {
                                return;
                            }
                            if (currentMailbox.PublicFolders.Contains("0100000000000009") == false)
                            {
                                return;
                            }

                            EdbFolder Folder_1 = (EdbFolder)currentMailbox.PublicFolders["0100000000000006"];
                            EdbFolder Folder_2 = (EdbFolder)currentMailbox.PublicFolders["0100000000000009"];

                            // The two roots count as two folders before their children are added.
                            m_totalFoldersInEDB++;
                            m_totalFoldersInEDB++;
                            addSubNodesForPublicFolders(ref Folder_1.alistSubFolderIds, ref currentMailbox);
                            addSubNodesForPublicFolders(ref Folder_2.alistSubFolderIds, ref currentMailbox);
                        }
                    }
                    catch (Exception)
                    {
                    }
                    return;
                }


                foreach (string str in m_appVariables.hshMailbox.Keys)
                {
                    if (m_appVariables.isStopEventRaised)
                        break;
                    EdbMailbox currentMailbox = ((EdbMailbox)m_appVariables.hshMailbox[str]);
                    try
                    {
                        if (currentMailbox.alistSubFolderIds.Count != 0)
                        {
                            for (int nSubFolderCnt = 0; nSubFolderCnt < currentMailbox.alistSubFolderIds.Count; nSubFolderCnt++)
                            {
                                EdbFolder objFolder = (EdbFolder)currentMailbox.MailBoxFolders[currentMailbox.alistSubFolderIds[nSubFolderCnt].ToString()];
                                if (objFolder != null)
                                {
                                    // Each top-level folder counts once, and then its whole
                                    // subtree is counted.
                                    m_totalFoldersInEDB++;
                                    addSubNodes(ref objFolder.alistSubFolderIds, ref currentMailbox);
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Counting twin of the event-raising overload. It recurses depth first with one increment
        /// per folder found, and skips ids not present in the store. An error on one id is
        /// swallowed and the next id is tried.
        /// </summary>
        public void addSubNodesForPublicFolders(ref System.Collections.ArrayList p_alistSubNodeIds, ref EDBPublicFolder p_objMailbox)
        {
            for (int nCounter = 0; nCounter < p_alistSubNodeIds.Count; nCounter++)
            {
                try
                {
                    if (m_appVariables.isStopEventRaised)
                        break;
                    if (p_objMailbox.PublicFolders.Contains(p_alistSubNodeIds[nCounter].ToString()))
                    {
                        EdbFolder objFolder = (EdbFolder)p_objMailbox.PublicFolders[p_alistSubNodeIds[nCounter]];
                        if (objFolder != null)
                        {
                            m_totalFoldersInEDB++;
                            if (objFolder.alistSubFolderIds.Count != 0)
                            {
                                addSubNodesForPublicFolders(ref objFolder.alistSubFolderIds, ref p_objMailbox);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Counts a mailbox subtree like the public version. The try surrounds the whole loop here,
        /// so one error ends the count for that level.
        /// </summary>
        public void addSubNodes(ref System.Collections.ArrayList p_alistSubNodeIds, ref EdbMailbox p_objMailbox)
        {
            try
            {
                for (int nCounter = 0; nCounter < p_alistSubNodeIds.Count; nCounter++)
                {
                    if (m_appVariables.isStopEventRaised)
                        break;
                    if (p_objMailbox.MailBoxFolders.Contains(p_alistSubNodeIds[nCounter].ToString()))
                    {
                        EdbFolder objFolder = (EdbFolder)p_objMailbox.MailBoxFolders[p_alistSubNodeIds[nCounter]];
                        if (objFolder != null)
                        {
                            m_totalFoldersInEDB++;
                            if (objFolder.alistSubFolderIds.Count != 0)
                            {
                                addSubNodes(ref objFolder.alistSubFolderIds, ref p_objMailbox);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Event-raising walk of a public subtree. It builds each child's path from the parent's
        /// path, raises the child's folder event with the parent id, then descends into it. Debug
        /// lines first log the child count, the path and the store's folder count.
        /// </summary>
        public void addSubNodesForPublicFolders(string p_currentFolderPath, ref System.Collections.ArrayList p_alistSubNodeIds, string p_parentFolderId, ref EDBPublicFolder p_objMailbox, bool p_isAdvanceScan)
        {
            ObjectHolder.m_objLogFile.Debug("Folder Count" + p_alistSubNodeIds.Count.ToString());
            ObjectHolder.m_objLogFile.Debug("Folder Path" + p_currentFolderPath);
            ObjectHolder.m_objLogFile.Debug("Mailbox" + p_objMailbox.PublicFolders.Count.ToString());
            for (int nCounter = 0; nCounter < p_alistSubNodeIds.Count; nCounter++)
            {
                try
                {
                    if (m_appVariables.isStopEventRaised)
                        break;
                    if (p_objMailbox.PublicFolders.Contains(p_alistSubNodeIds[nCounter].ToString()))
                    {
                        EdbFolder objFolder = (EdbFolder)p_objMailbox.PublicFolders[p_alistSubNodeIds[nCounter]];
                        if (objFolder != null)
                        {
                            // For example, parent path \\Public\IPM with a child named Projects
                            // gives \\Public\IPM\Projects.
                            objFolder.FolderPath = p_currentFolderPath + "\\" + objFolder.strFolderName;
                            raiseFolderEvent(objFolder, p_objMailbox.strPublicFolderId, p_objMailbox.Name, p_parentFolderId);
                            if (objFolder.alistSubFolderIds.Count != 0)
                            {
                                addSubNodesForPublicFolders(objFolder.FolderPath, ref objFolder.alistSubFolderIds, objFolder.strFolderID, ref p_objMailbox, p_isAdvanceScan);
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

        /// <summary>
        /// Private-mailbox version of the event-raising walk; mailBoxName and p_isAdvanceScan are
        /// passed down unchanged. The try wraps the loop, so an error stops only the current level,
        /// and the levels that called it carry on.
        /// </summary>
        public void addSubNodes(string p_currentFolderPath, ref System.Collections.ArrayList p_alistSubNodeIds, string mailBoxName, string p_parentFolderId, ref EdbMailbox p_objMailbox, bool p_isAdvanceScan)
        {
            try
            {
                ObjectHolder.m_objLogFile.Debug("Folder Count" + p_alistSubNodeIds.Count.ToString());
                ObjectHolder.m_objLogFile.Debug("Folder Path" + p_currentFolderPath);
                ObjectHolder.m_objLogFile.Debug("Mailbox" + p_objMailbox.strMailBoxName);
                for (int nCounter = 0; nCounter < p_alistSubNodeIds.Count; nCounter++)
                {
                    if (m_appVariables.isStopEventRaised)
                        break;
                    if (p_objMailbox.MailBoxFolders.Contains(p_alistSubNodeIds[nCounter].ToString()))
                    {
                        EdbFolder objFolder = (EdbFolder)p_objMailbox.MailBoxFolders[p_alistSubNodeIds[nCounter]];
                        if (objFolder != null)
                        {
                            objFolder.FolderPath = p_currentFolderPath + "\\" + objFolder.strFolderName;
                            raiseFolderEvent(objFolder, p_objMailbox.strMailBoxId, p_objMailbox.strMailBoxName, p_parentFolderId);
                            if (objFolder.alistSubFolderIds.Count != 0)
                            {
                                addSubNodes(objFolder.FolderPath, ref objFolder.alistSubFolderIds, mailBoxName, objFolder.strFolderID, ref p_objMailbox, p_isAdvanceScan);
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
        /// Reads all items of one folder and records its completion (folder id and item count) in
        /// m_HashFolderIdNdItemCount for raiseFolderEvent to replay later. It then raises the
        /// completion event and reports progress in the 50 to 100 percent range.
        /// </summary>
        private void readFoldersForAdvanceScan(EdbFolder p_edbFolder)
        {
            ThreadParams threadData = null;
            uint count = 0;
            try
            {
                if (p_edbFolder != null)
                {
                    try
                    {
                        threadData = new ThreadParams(p_edbFolder);
                        count = readFolderMessages(threadData);

                        ClsFolderCompletion objClsFolderCompletion = new ClsFolderCompletion();
                        objClsFolderCompletion.m_objFolderID = new FolderID(this.m_ReaderGuid.ToString(), p_edbFolder.strMailboxId, p_edbFolder.strFolderID);
                        objClsFolderCompletion.m_uiFolderItemsCnt = count;
                        FolderID objFolderId = objClsFolderCompletion.m_objFolderID as FolderID;
                        // Add keeps one entry per folder id. A second call for the same id throws,
                        // and the catch logs it, skipping the event and the progress update for
                        // that folder.
                        this.m_appVariables.m_HashFolderIdNdItemCount.Add(p_edbFolder.strFolderID, objClsFolderCompletion);

                        // Sets the folder type on the FolderID held in the completion record. Here
                        // unknown classes become Unknown, and only IPF.Note maps to Mail.
                        switch (p_edbFolder.strContainerClass)
                        {
                            case "IPF.Appointment":
                                objFolderId.m_FolderType = (int)FolderType.Calendar;
                                break;

                            case "IPF.Contact":
                                objFolderId.m_FolderType = (int)FolderType.Contact;
                                break;

                            case "IPF.Journal":
                                objFolderId.m_FolderType = (int)FolderType.Journal;
                                break;

                            case "IPF.StickyNote":
                                objFolderId.m_FolderType = (int)FolderType.Note;
                                break;

                            case "IPF.Task":
                                objFolderId.m_FolderType = (int)FolderType.Task;
                                break;

                            case "IPF.Note":
                                objFolderId.m_FolderType = (int)FolderType.Mail;
                                break;
                            default:
                                objFolderId.m_FolderType = (int)FolderType.Unknown;
                                break;
                        }

                        if (eFolderItemsCompletion != null)
                        {
                            eFolderItemsCompletion(objClsFolderCompletion);
                        }
                        this.m_currentFolderCountInEDB++;
                        // Integer arithmetic: after 3 of 12 folders, 3 * 50 / 12 = 12, reported as
                        // 62; the last folder gives 100.
                        int calVal = ((this.m_currentFolderCountInEDB * 50) / this.m_totalFoldersInEDB);
                        if (eGetPercentage != null)
                            eGetPercentage(50 + calVal);
                    }
                    catch (Exception ex1)
                    {
                        ObjectHolder.m_objLogFile.Error(ex1.Message);
                        ObjectHolder.m_objLogFile.Error(ex1.StackTrace.ToString());
                    }
                }
                return;
            }
            catch (Exception ex2)
            {
                ObjectHolder.m_objLogFile.Error(ex2.Message);
                ObjectHolder.m_objLogFile.Error(ex2.StackTrace.ToString());
                return;
            }
            finally
            {
                threadData = null;
            }
        }

        /// <summary>
        /// Builds a Folder for eGetFolder from an EdbFolder, normalizing the folder's container
        /// class and mapping it to a FolderType. During advance scans it also replays the stored
        /// item-count completion for that folder.
        /// </summary>
        private void raiseFolderEvent(EdbFolder p_edbFolder, string p_mailboxID, string p_mailboxName, string p_parentFolderId)
        {
            Folder objFolder = null;
            ClsFolderCompletion objClsFolderCompletion = null;

            try
            {
                if (m_appVariables.isStopEventRaised)
                    return;
                if (eGetFolder != null)
                {
                    Guid guidRef = this.m_ReaderGuid;
                    objFolder = new Folder(new FolderID(guidRef.ToString(), p_mailboxID, p_edbFolder.strFolderID), p_mailboxName, p_parentFolderId, p_edbFolder.strFolderName, p_edbFolder.IsSystemFolder);
                    objFolder.m_folderPath = p_edbFolder.FolderPath;
                    objFolder.FolderItemCount = p_edbFolder.ContentCount;

                    if (p_edbFolder.strContainerClass != null)
                    {
                        // Normalization changes the EdbFolder itself, so later reads of
                        // strContainerClass in readMail and readFolderMessages see the normalized
                        // value. Any class containing Contact or IPF.Configuration becomes
                        // IPF.Contact, and any class containing Appointment becomes
                        // IPF.Appointment.
                        if (p_edbFolder.strContainerClass.Contains("Contact") || p_edbFolder.strContainerClass.Contains("IPF.Configuration"))
                        {
                            p_edbFolder.strContainerClass = "IPF.Contact";
                        }
                    }

                    if (p_edbFolder.strContainerClass != null && p_edbFolder.strContainerClass.Contains("Appointment"))
                    {
                        p_edbFolder.strContainerClass = "IPF.Appointment";
                    }

                    // A system folder whose name contains Calendar and that has no class is
                    // treated as a calendar. A null class on any other folder falls to Mail below.
                    if ((p_edbFolder.strFolderName.Contains("Calendar") && (p_edbFolder.strContainerClass == null) && p_edbFolder.IsSystemFolder))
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

                    this.eGetFolder(objFolder);

                    // Only during advance scans, and only when readFoldersForAdvanceScan stored a
                    // completion for this folder id, is that completion raised right after the
                    // folder, so consumers get the item count together with the folder.
                    if (m_appVariables.m_HashFolderIdNdItemCount.ContainsKey(p_edbFolder.strFolderID) && m_appVariables.m_bIsAdvanceScan)
                    {
                        objClsFolderCompletion = new ClsFolderCompletion();
                        objClsFolderCompletion = (ClsFolderCompletion)m_appVariables.m_HashFolderIdNdItemCount[p_edbFolder.strFolderID];
                        if (this.eFolderItemsCompletion != null)
                        {
                            this.eFolderItemsCompletion(objClsFolderCompletion);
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
                objClsFolderCompletion = null;
            }
        }

        /// <summary>
        /// Forwards a folder object to eGetFolder and logs any handler error; unlike the mailbox
        /// forwarder, it has no stop check.
        /// </summary>
        private void f_objFolderTab_eGetFolder(object p_obj)
        {
            try
            {
                if (this.eGetFolder != null)
                {
                    this.eGetFolder(p_obj);
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Forwards a mailbox object to eGetMailbox unless a stop was requested.
        /// </summary>
        private void f_objMailboxTab_eGetMailbox(object p_obj)
        {

            try
            {
                if (m_appVariables.isStopEventRaised)
                    return;

                if (this.eGetMailbox != null)
                {
                    this.eGetMailbox(p_obj);
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Handler for EdbHelper.updateScanStatus during advance scans. It passes the percentage
        /// straight to eGetPercentage and ignores handler errors.
        /// </summary>
        internal void EdbEngine_UpdateScanStatus(int p_intPer)
        {
            try
            {
                if (this.eGetPercentage != null)
                {
                    this.eGetPercentage(p_intPer);
                }
            }
            catch (Exception) { }

        }

        /// <summary>
        /// Prepares a journal item found during a folder walk and raises it. It sets a new
        /// JournalID built from the reader GUID and the mailbox, folder and item ids, then the
        /// folder path and folder type. The handler runs only when the scan object enables journal
        /// items, and nothing is changed when no handler is attached.
        /// </summary>
        private void raiseJournalEvent(string p_mailboxID, string p_folderId, string p_messageID, JournalItem p_JournalItem, string p_folderPath, string p_containerClass)
        {
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return;

                if (this._JournalFound != null)
                {
                    p_JournalItem.Journal_ID = new JournalID(this.m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    p_JournalItem.FolderPath = p_folderPath;
                    FolderID objFolderID = p_JournalItem.Journal_ID.m_objFolderID;
                    SetFolderTypeInFolderID(ref objFolderID, p_containerClass);

                    if (this.m_appVariables.m_oScanObject != null && this.m_appVariables.m_oScanObject.m_bJournal)
                    {
                        if (this._JournalFound != null)
                        {
                            this._JournalFound(p_JournalItem);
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
        /// Same preparation as raiseJournalEvent for sticky notes, raised only when the scan object
        /// enables notes.
        /// </summary>
        private void raiseNoteEvent(string p_mailboxID, string p_folderId, string p_messageID, NoteItem p_NoteItem, string p_folderPath, string p_containerClass)
        {
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return;
                if (this._NoteFound != null)
                {
                    p_NoteItem.Note_ID = new NoteID(this.m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    p_NoteItem.FolderPath = p_folderPath;
                    FolderID objFolderID = p_NoteItem.Note_ID.m_objFolderID;
                    SetFolderTypeInFolderID(ref objFolderID, p_containerClass);
                    if (this.m_appVariables.m_oScanObject != null && this.m_appVariables.m_oScanObject.m_bNote)
                    {
                        if (this._NoteFound != null)
                        {
                            this._NoteFound(p_NoteItem);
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
        /// Same preparation for tasks, raised only when the scan object enables tasks.
        /// </summary>
        private void raiseTaskEvent(string p_mailboxID, string p_folderId, string p_messageID, TaskItem p_TaskItem, string p_folderPath, string p_containerClass)
        {
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return;
                if (this._TaskFound != null)
                {
                    p_TaskItem.Task_ID = new TaskID(this.m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    p_TaskItem.FolderPath = p_folderPath;
                    FolderID objFolderID = p_TaskItem.Task_ID.m_objFolderID;
                    SetFolderTypeInFolderID(ref objFolderID, p_containerClass);
                    if (this.m_appVariables.m_oScanObject != null && this.m_appVariables.m_oScanObject.m_bTask)
                    {
                        if (this._TaskFound != null)
                        {
                            this._TaskFound(p_TaskItem);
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
        /// Same preparation for appointments, raised only when the scan object enables calendar
        /// items.
        /// </summary>
        private void raiseCalendarEvent(string p_mailboxID, string p_folderId, string p_messageID, AppointmentItem p_CalItem, string p_folderPath, string p_containerClass)
        {
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return;
                if (this._CalendarFound != null)
                {
                    p_CalItem.Appointment_ID = new AppointmentID(this.m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    p_CalItem.FolderPath = p_folderPath;
                    FolderID objFolderID = p_CalItem.Appointment_ID.m_objFolderID;
                    SetFolderTypeInFolderID(ref objFolderID, p_containerClass);
                    if (this.m_appVariables.m_oScanObject != null && this.m_appVariables.m_oScanObject.m_bCalendar)
                    {
                        if (this._CalendarFound != null)
                        {
                            this._CalendarFound(p_CalItem);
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
        /// Same preparation for contacts; the path goes into FoldePath, and the event fires only
        /// when the scan object enables contacts.
        /// </summary>
        private void raiseContactEvent(string p_mailboxID, string p_folderId, string p_messageID, ContactItem p_ContactItem, string p_folderPath, string p_containerClass)
        {
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return;
                if (this._ContactFound != null)
                {
                    p_ContactItem.Contact_ID = new ContactID(this.m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    p_ContactItem.FoldePath = p_folderPath;
                    FolderID objFolderID = p_ContactItem.Contact_ID.m_objFolderID;
                    SetFolderTypeInFolderID(ref objFolderID, p_containerClass);
                    if (this.m_appVariables.m_oScanObject != null && this.m_appVariables.m_oScanObject.m_bContact)
                    {
                        if (this._ContactFound != null)
                        {
                            this._ContactFound(p_ContactItem);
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
        /// Same preparation for distribution lists, raised on eventDistListFound only when the scan
        /// object's distribution list flag is on.
        /// </summary>
        private void raiseDistListEvent(string p_mailboxID, string p_folderId, string p_messageID, DistListItem p_ContactItem, string p_folderPath, string p_containerClass)
        {
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return;
                if (this._ContactFound != null)
                {
                    p_ContactItem.DistList_ID = new DistributionListID(this.m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    p_ContactItem.FolderPath = p_folderPath;
                    FolderID objFolderID = p_ContactItem.DistList_ID.m_objFolderID;
                    SetFolderTypeInFolderID(ref objFolderID, p_containerClass);
                    if (this.m_appVariables.m_oScanObject != null && this.m_appVariables.m_oScanObject.m_bDistList)
                    {
                        if (this.eGetDistList != null)
                        {
                            this.eGetDistList(p_ContactItem);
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
        /// Finishes a message found during a folder walk and raises eGetMail. When EML generation
        /// is on, the message is first written to p_emlFilePath; then its id, folder type and MD5
        /// are set. The event fires only when the scan object enables mail and, if an email filter
        /// is set, the filter accepts the message.
        /// </summary>
        private void raiseEmailEvent(string p_mailboxID, string p_folderId, string p_messageID, Mail p_emailItem, string p_emlFilePath, string p_folderPath, string p_containerClass, GetParams p_objGetParams)
        {
            bool applyFlag = false;
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return;

                if (p_emailItem != null)
                {
                    if (m_appVariables.m_generateEmlFile)
                    {
                        // ExtractEml may replace the message object through ref, and the path
                        // fields are set on whatever object comes back.
                        m_appVariables.m_objHelper.ExtractEml(p_objGetParams, ref p_emailItem, p_emlFilePath, this.m_strDestFolderPath);

                        if (m_appVariables.m_generateEmlFile)
                        {
                            p_emailItem.m_strEMLFilePath = p_emlFilePath;
                            p_emailItem.m_strFolderPath = p_folderPath;
                        }
                    }

                    p_emailItem.m_objMailID = new MailID(this.m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    FolderID objFolderID = p_emailItem.m_objMail_ID.m_objFolderID;
                    SetFolderTypeInFolderID(ref objFolderID, p_containerClass);
                    MailManipulator objManipulator = new MailManipulator();

                    if (p_emailItem != null)
                        p_emailItem.MD5 = objManipulator.GetMD5Value(p_emailItem);

                    objManipulator = null;

                    if (this.m_appVariables.m_oScanObject != null && this.m_appVariables.m_oScanObject.m_bMail)
                    {
                        // When an object filter is present but it is not an email filter, the
                        // message is raised without filtering. With no filter at all, the else
                        // branch raises it.
                        if (p_objGetParams != null && p_objGetParams.ObjectFilter != null)
                        {
                            try
                            {
                                if (p_emailItem != null && p_objGetParams != null && p_objGetParams.ObjectFilter != null && p_objGetParams.ObjectFilter.bIsEmailFilter)
                                {
                                    SysReader2CommanMethods objSysReader2CommanMethods = new SysReader2CommanMethods();
                                    objSysReader2CommanMethods.applyFilter(ref applyFlag, p_objGetParams, p_emailItem, MailItemType.MailItem);
                                    if (applyFlag == true)
                                    {
                                        if (this.eGetMail != null)
                                        {
                                            this.eGetMail(p_emailItem);
                                        }
                                    }

                                    // A filtered message is handled completely inside this block,
                                    // and the return keeps it from being raised a second time
                                    // below.
                                    return;
                                }
                                if (this.eGetMail != null)
                                {
                                    this.eGetMail(p_emailItem);
                                }
                            }
                            catch (Exception ex_1)
                            {
                                ObjectHolder.m_objLogFile.Error(ex_1.Message + "[GetMail:ApplyFilter]");
                                ObjectHolder.m_objLogFile.Error(ex_1.StackTrace.ToString());
                                return;
                            }
                            finally { }
                        }
                        else
                        {
                            if (this.eGetMail != null)
                            {
                                this.eGetMail(p_emailItem);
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
        }

        /// <summary>
        /// Maps a container class to a FolderType code on the given FolderID; any other class, null
        /// included, becomes Mail. IPF.Contact.OrganizationalContacts is not listed here, so it
        /// maps to Mail, while raiseFolderEvent treats it as Contact.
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
        /// Reads a folder's item table from the folder and keeps the rows whose FolderID matches.
        /// For each row with a non-empty id it calls the process method chosen by the folder's
        /// container class, if the scan object enables that kind. Returns how many items were
        /// reported, or, during an advance scan, how many rows matched.
        /// </summary>
        private uint readFolderMessages(object p_threadDataObject)
        {
            uint count = 0;
            int i = 0;
            ObjectHolder.m_objLogFile.Info("enter  readFolderMessages");
            ThreadParams threadDataObject = (ThreadParams)p_threadDataObject;
            EdbFolder p_edbFolder = threadDataObject.edbFolder;

            if (p_edbFolder != null)
            {
                if (m_appVariables.isStopEventRaised)
                    return count;

                DataTable messageTable = p_edbFolder.GetFolderItems();

                if (messageTable != null)
                {
                    // The count of matching rows is kept for advance scans, whose result is this
                    // row count rather than the number of items processed.
                    DataRow[] messagesFoundInTable = messageTable.Select("FolderID = '" + p_edbFolder.strFolderID + "'");

                    if (messagesFoundInTable != null)
                    {
                        i = messagesFoundInTable.Length;
                    }
                }
                if (messageTable != null)
                {
                    if (messageTable.Rows != null)
                    {
                        DataRow[] messagesFoundInTable = messageTable.Select("FolderID = '" + p_edbFolder.strFolderID + "'");
                        if (messagesFoundInTable != null && messagesFoundInTable.Length > 0)
                        {
                            ObjectHolder.m_objLogFile.Error("Folder Items Count " + messagesFoundInTable.Length);
                            foreach (DataRow row in messagesFoundInTable)
                            {
                                try
                                {
                                    if (m_appVariables.isStopEventRaised)
                                        break;
                                    object[] msgDetails = row.ItemArray;
                                    // Column 0 holds the item id; rows without one are skipped and
                                    // not counted.
                                    if ((msgDetails[0] != null) && (!string.IsNullOrEmpty((msgDetails[0].ToString()))))
                                    {
                                        if (!string.IsNullOrEmpty(p_edbFolder.strContainerClass))
                                        {
                                            // Both IPF. folder classes and IPM. item classes are
                                            // accepted, so either form routes the same way.
                                            // Distribution lists go with contacts, and unknown or
                                            // empty classes are read as mail.
                                            switch (p_edbFolder.strContainerClass)
                                            {
                                                case "IPF.Note":
                                                case "IPM.Note":
                                                    if (m_appVariables.m_oScanObject != null && m_appVariables.m_oScanObject.m_bMail)
                                                    {
                                                        if (processMail(p_edbFolder, msgDetails, threadDataObject.objGetParams)) count++;
                                                    }
                                                    break;

                                                case "IPF.Appointment":
                                                case "IPM.Appointment":
                                                    if (m_appVariables.m_oScanObject != null && m_appVariables.m_oScanObject.m_bCalendar)
                                                    {
                                                        if (processCalendar(p_edbFolder, msgDetails)) count++;
                                                    }
                                                    break;

                                                case "IPF.Contact":
                                                case "IPM.Contact":
                                                case "IPM.DistList":
                                                    if (m_appVariables.m_oScanObject != null && m_appVariables.m_oScanObject.m_bContact)
                                                    {
                                                        if (processContact(p_edbFolder, msgDetails)) count++;
                                                    }
                                                    break;

                                                case "IPF.StickyNote":
                                                case "IPM.StickyNote":
                                                    if (m_appVariables.m_oScanObject != null && m_appVariables.m_oScanObject.m_bNote)
                                                    {
                                                        if (processStickyNote(p_edbFolder, msgDetails)) count++;
                                                    }
                                                    break;

                                                case "IPF.Journal":
                                                case "IPM.Journal":
                                                    if (m_appVariables.m_oScanObject != null && m_appVariables.m_oScanObject.m_bJournal)
                                                    {
                                                        if (processJournal(p_edbFolder, msgDetails)) count++;
                                                    }
                                                    break;

                                                case "IPF.Task":
                                                case "IPM.Task":
                                                    if (m_appVariables.m_oScanObject != null && m_appVariables.m_oScanObject.m_bTask)
                                                    {
                                                        if (processTask(p_edbFolder, msgDetails)) count++;
                                                    }
                                                    break;

                                                default:
                                                    if (m_appVariables.m_oScanObject != null && m_appVariables.m_oScanObject.m_bMail)
                                                    {
                                                        if (processMail(p_edbFolder, msgDetails, threadDataObject.objGetParams)) count++;
                                                    }
                                                    break;
                                            }
                                        }
                                        else
                                        {
                                            if (m_appVariables.m_oScanObject != null && m_appVariables.m_oScanObject.m_bMail)
                                            {
                                                if (processMail(p_edbFolder, msgDetails, threadDataObject.objGetParams)) count++;
                                            }
                                        }
                                    }
                                    msgDetails = null;
                                }
                                catch (Exception ex1)
                                {
                                    ObjectHolder.m_objLogFile.Error(ex1.Message);
                                    ObjectHolder.m_objLogFile.Error(ex1.StackTrace.ToString());
                                }
                            }
                        }
                    }

                    // For large files, CommitTransaction is called on the database manager once
                    // per folder, after all its rows are processed.
                    if (m_appVariables.m_bIsLargeFile)
                    {
                        if (m_appVariables.dbManager != null)
                        {
                            m_appVariables.dbManager.CommitTransaction();
                        }
                    }
                }
                if (m_appVariables.m_bIsAdvanceScanInProgress)
                {
                    // Advance scans report the number of matching rows, counted whether or not
                    // each item was processed.
                    count = Convert.ToUInt16(i);
                }
            }
            return count;
        }

        /// <summary>
        /// Builds a journal item from a row, unwraps embedded messages, raises its attachments with
        /// the journal class, then raises the item through raiseGenericMsgEvent. Returns true only
        /// when the item was built and raised; a stop request or an error gives false.
        /// </summary>
        private bool processJournal(EdbFolder p_edbFolder, object[] p_itemArray)
        {
            bool bRetVal = false;
            GenericMessageItem objGenericMessageItem = null;
            EdbEngine.EdbMessageOffset objEdbMessageOffset = null;
            System.Collections.ArrayList lstAttachOffset = null;

            try
            {
                if (p_edbFolder.GetJournal(p_itemArray, out objGenericMessageItem, out objEdbMessageOffset, out lstAttachOffset))
                {
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    if (objGenericMessageItem != null)
                    {
                        checkEmbededAttachment(ref objGenericMessageItem, p_edbFolder.strMailboxId);
                    }
                    if (lstAttachOffset != null)
                        raiseAttachmentEventObj(objGenericMessageItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), lstAttachOffset, IPMClassType.Journal, m_AttachFilter);

                    if (m_appVariables.isStopEventRaised)
                        return false;
                    raiseGenericMsgEvent(p_edbFolder, p_itemArray, string.Empty, objGenericMessageItem, objEdbMessageOffset, null);
                    bRetVal = true;
                }
            }
            catch (Exception ex1)
            {
                ObjectHolder.m_objLogFile.Error(ex1.Message);
                ObjectHolder.m_objLogFile.Error(ex1.StackTrace.ToString());
            }
            return bRetVal;
        }

        /// <summary>
        /// Same flow as processJournal for sticky notes, with attachments tagged as Note.
        /// </summary>
        private bool processStickyNote(EdbFolder p_edbFolder, object[] p_itemArray)
        {
            bool bRetVal = false;
            GenericMessageItem objGenericMessageItem = null;
            EdbEngine.EdbMessageOffset objEdbMessageOffset = null;
            System.Collections.ArrayList lstAttachOffset = null;

            try
            {
                if (p_edbFolder.GetNote(p_itemArray, out objGenericMessageItem, out objEdbMessageOffset, out lstAttachOffset))
                {
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    if (objGenericMessageItem != null)
                    {
                        checkEmbededAttachment(ref objGenericMessageItem, p_edbFolder.strMailboxId);
                    }
                    if (lstAttachOffset != null)
                        raiseAttachmentEventObj(objGenericMessageItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), lstAttachOffset, IPMClassType.Note, m_AttachFilter);

                    if (m_appVariables.isStopEventRaised)
                        return false;
                    raiseGenericMsgEvent(p_edbFolder, p_itemArray, string.Empty, objGenericMessageItem, objEdbMessageOffset, null);
                    bRetVal = true;
                }
            }
            catch (Exception ex1)
            {
                ObjectHolder.m_objLogFile.Error(ex1.Message);
                ObjectHolder.m_objLogFile.Error(ex1.StackTrace.ToString());
            }
            return bRetVal;
        }

        /// <summary>
        /// Same flow as processJournal for tasks, with attachments tagged as Task.
        /// </summary>
        private bool processTask(EdbFolder p_edbFolder, object[] p_itemArray)
        {
            bool bRetVal = false;
            GenericMessageItem objGenericMessageItem = null;
            EdbEngine.EdbMessageOffset objEdbMessageOffset = null;
            System.Collections.ArrayList lstAttachOffset = null;

            try
            {
                if (p_edbFolder.GetTask(p_itemArray, out objGenericMessageItem, out objEdbMessageOffset, out lstAttachOffset))
                {
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    if (objGenericMessageItem != null)
                    {
                        checkEmbededAttachment(ref objGenericMessageItem, p_edbFolder.strMailboxId);
                    }
                    if (lstAttachOffset != null)
                        raiseAttachmentEventObj(objGenericMessageItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), lstAttachOffset, IPMClassType.Task, m_AttachFilter);

                    if (m_appVariables.isStopEventRaised)
                        return false;
                    raiseGenericMsgEvent(p_edbFolder, p_itemArray, string.Empty, objGenericMessageItem, objEdbMessageOffset, null);
                    bRetVal = true;
                }
            }
            catch (Exception ex1)
            {
                ObjectHolder.m_objLogFile.Error(ex1.Message);
                ObjectHolder.m_objLogFile.Error(ex1.StackTrace.ToString());
            }
            return bRetVal;
        }

        /// <summary>
        /// Like processJournal, for appointments. When both EML and ICS generation are on, an ICS
        /// file is also written to the destination folder before attachments are raised.
        /// </summary>
        private bool processCalendar(EdbFolder p_edbFolder, object[] p_itemArray)
        {
            bool bRetVal = false;
            GenericMessageItem objGenericMessageItem = null;
            EdbEngine.EdbMessageOffset objEdbMessageOffset = null;
            System.Collections.ArrayList lstAttachOffset = null;

            try
            {
                if (p_edbFolder.GetCalendar(p_itemArray, out objGenericMessageItem, out objEdbMessageOffset, out lstAttachOffset))
                {
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    // The AppointmentItem reference is taken before unwrapping;
                    // checkEmbededAttachment changes the item's attachments, not the item
                    // reference.
                    AppointmentItem objCal = (object)objGenericMessageItem as AppointmentItem;

                    if (objGenericMessageItem != null)
                    {
                        checkEmbededAttachment(ref objGenericMessageItem, p_edbFolder.strMailboxId);
                    }
                    if ((this.m_appVariables.m_generateEmlFile) && (objCal != null) && (this.m_appVariables.m_generateICSFile))
                    {
                        SysReader2CommanMethods objEVMethod = new SysReader2CommanMethods();
                        objEVMethod.CreateIcsFile(ref objCal, this.m_strDestFolderPath);
                        objEVMethod = null;
                    }
                    if (lstAttachOffset != null)
                        raiseAttachmentEventObj(objGenericMessageItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), lstAttachOffset, IPMClassType.Calendar, m_AttachFilter);

                    if (m_appVariables.isStopEventRaised)
                        return false;
                    raiseGenericMsgEvent(p_edbFolder, p_itemArray, this.m_strDestFolderPath, objGenericMessageItem, objEdbMessageOffset, null);
                    bRetVal = true;
                }
            }
            catch (Exception ex1)
            {
                ObjectHolder.m_objLogFile.Error(ex1.Message);
                ObjectHolder.m_objLogFile.Error(ex1.StackTrace.ToString());
            }
            return bRetVal;
        }

        /// <summary>
        /// Same flow as processJournal for contacts and distribution lists, with attachments tagged
        /// as Contact.
        /// </summary>
        private bool processContact(EdbFolder p_edbFolder, object[] p_itemArray)
        {
            bool bRetVal = false;
            GenericMessageItem objGenericMessageItem = null;
            EdbEngine.EdbMessageOffset objEdbMessageOffset = null;
            System.Collections.ArrayList lstAttachOffset = null;

            try
            {
                if (p_edbFolder.GetContact(p_itemArray, out objGenericMessageItem, out objEdbMessageOffset, out lstAttachOffset))
                {
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    if (objGenericMessageItem != null)
                    {
                        checkEmbededAttachment(ref objGenericMessageItem, p_edbFolder.strMailboxId);
                    }

                    if (lstAttachOffset != null)
                        raiseAttachmentEventObj(objGenericMessageItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), lstAttachOffset, IPMClassType.Contact, m_AttachFilter);

                    if (m_appVariables.isStopEventRaised)
                        return false;
                    raiseGenericMsgEvent(p_edbFolder, p_itemArray, string.Empty, objGenericMessageItem, objEdbMessageOffset, null);
                    bRetVal = true;
                }
            }
            catch (Exception ex1)
            {
                ObjectHolder.m_objLogFile.Error(ex1.Message);
                ObjectHolder.m_objLogFile.Error(ex1.StackTrace.ToString());
            }
            return bRetVal;
        }

        /// <summary>
        /// Builds a message from a row, unwraps embedded messages, raises its attachments, then
        /// raises the message itself. Any exception gives false without being logged.
        /// </summary>
        private bool processMail(EdbFolder p_edbFolder, object[] p_itemArray, GetParams p_objGetParams)
        {
            string path = string.Empty;
            bool RetVal = false;
            GenericMessageItem objGenericMessageItem = null;
            EdbEngine.EdbMessageOffset objEdbMessageOffset = null;
            System.Collections.ArrayList lstAttachOffset = null;

            try
            {
                if (p_edbFolder.GetMessageAsObject(p_itemArray, true, out objGenericMessageItem, out objEdbMessageOffset, out lstAttachOffset))
                {
                    if (objGenericMessageItem != null)
                    {
                        if (m_appVariables.m_generateEmlFile)
                            path = this.m_strDestFolderPath + @"\" + this.m_ReaderGuid.ToString() + '_' + p_itemArray[0].ToString() + @".eml";

                        if (m_appVariables.isStopEventRaised)
                            return false;
                        if (objGenericMessageItem != null)
                        {
                            checkEmbededAttachment(ref objGenericMessageItem, p_edbFolder.strMailboxId);
                        }
                        if (lstAttachOffset != null)
                            raiseAttachmentEvent(ref objGenericMessageItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), lstAttachOffset, m_AttachFilter);

                        if (m_appVariables.isStopEventRaised)
                            return false;
                        raiseGenericMsgEvent(p_edbFolder, p_itemArray, path, objGenericMessageItem, objEdbMessageOffset, p_objGetParams);
                        RetVal = true;
                    }
                    else
                    {
                        RetVal = false;
                    }
                }
                else
                {
                    RetVal = false;
                }
            }
            catch
            {
                RetVal = false;
            }
            finally
            {
                path = null;
                objGenericMessageItem = null;
            }
            return RetVal;
        }

        /// <summary>
        /// Dispatches a built item to its type-specific raise method by its upper-cased full type
        /// name, then records the item's message offset in the master message hash under the item
        /// id. An item of an unknown type is not raised, but its offset is still recorded.
        /// </summary>
        private void raiseGenericMsgEvent(EdbFolder p_edbFolder, object[] p_itemArray, string f_emlFilePath, GenericMessageItem f_genericMessageItem, EdbEngine.EdbMessageOffset f_edbMessageOffset, GetParams p_objGetParams)
        {
            try
            {
                Mail objMail = null;
                AppointmentItem objAppnt = null;
                ContactItem objContact = null;
                DistListItem objContactDist = null;
                TaskItem objTask = null;
                JournalItem objJournal = null;
                NoteItem objNote = null;

                // The match is on the full type name, so a subclass of Mail, or a type moved to
                // another namespace, falls to default and is not raised.
                string TypeString = f_genericMessageItem.GetType().ToString().ToUpper();
                switch (TypeString)
                {
                    case "TORTEZA.DALVONIX.MAIL":
                        objMail = f_genericMessageItem as Mail;
                        if (objMail != null)
                        {
                            // The EML path is rebuilt here from the destination folder, the reader
                            // GUID and the item id, replacing the path passed in.
                            f_emlFilePath = this.m_strDestFolderPath + @"\" + this.m_ReaderGuid.ToString() + '_' + p_itemArray[0].ToString() + @".eml";
                            raiseEmailEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), objMail, f_emlFilePath, p_edbFolder.FolderPath, p_edbFolder.strContainerClass, p_objGetParams);
                        }
                        break;
                    case "TORTEZA.DALVONIX.APPOINTMENTITEM":
                        objAppnt = f_genericMessageItem as AppointmentItem;
                        raiseCalendarEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), objAppnt, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
                        break;
                    case "TORTEZA.DALVONIX.CONTACTITEM":
                    case "TORTEZA.DALVONIX.DISTLISTITEM":
                        // Contacts and distribution lists share this case, and the as-casts decide
                        // which event fires.
                        objContact = f_genericMessageItem as ContactItem;
                        objContactDist = f_genericMessageItem as DistListItem;
                        if (objContact != null)
                        {
                            raiseContactEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), objContact, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
                        }
                        else if (objContactDist != null)
                        {
                            raiseDistListEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), objContactDist, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
                        }
                        break;
                    case "TORTEZA.DALVONIX.TASKITEM":
                        objTask = f_genericMessageItem as TaskItem;
                        raiseTaskEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), objTask, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
                        break;
                    case "TORTEZA.DALVONIX.JOURNALITEM":
                        objJournal = f_genericMessageItem as JournalItem;
                        raiseJournalEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), objJournal, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
                        break;
                    case "TORTEZA.DALVONIX.NOTEITEM":
                        objNote = f_genericMessageItem as NoteItem;
                        raiseNoteEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), objNote, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
                        break;
                    default:
                        break;
                }
                // Keyed by item id alone, whereas attachment keys add the mailbox id.
                m_masterMessageOffsetHash[p_itemArray[0].ToString()] = f_edbMessageOffset;
            }
            catch (Exception ex1)
            {
                ObjectHolder.m_objLogFile.Error(ex1.Message);
                ObjectHolder.m_objLogFile.Error(ex1.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Walks an item's attachments recursively. It records the message offset of each embedded
        /// message under attachment id plus mailbox id in m_embededAttachmentOffset, replaces each
        /// EmailItemWorker wrapper with the object it holds, and adds up sizes. Returns
        /// p_attachmentSize plus the sizes found.
        /// </summary>
        private int processEmbededAttachment(GenericMessageItem p_oGenericItem, int p_attachmentSize, string p_mailBoxId)
        {
            try
            {
                if (p_oGenericItem.Attachments != null)
                {
                    for (int ctr = 0; ctr < p_oGenericItem.Attachments.Count; ctr++)
                    {
                        Attachment objAttach = (Attachment)p_oGenericItem.Attachments[ctr];
                        if (objAttach != null)
                        {
                            if (objAttach.IsEmbeded)
                            {
                                EmailItemWorker Worker = objAttach.EmbeddedMessage as EmailItemWorker;
                                if (Worker != null)
                                {
                                    m_embededAttachmentOffset[objAttach.Attachment_ID.m_strAttachmentID + p_mailBoxId] = Worker.m_edbMessageOffset;
                                    if (Worker.m_oMail != null)
                                    {
                                        objAttach.EmbeddedMessage = Worker.m_oMail;
                                        var _tempEM1 = (Mail)objAttach.EmbeddedMessage;
                                        // Example: a 2048-byte file attachment, plus an embedded
                                        // message of Size 5000 that itself holds a 1000-byte file,
                                        // gives 2048 + 5000 + 1000 = 8048. The nested call starts
                                        // from the running total and returns it.
                                        p_attachmentSize = p_attachmentSize + _tempEM1.Size;
                                        p_attachmentSize = processEmbededAttachment(_tempEM1, p_attachmentSize, p_mailBoxId);
                                    }
                                    else
                                    {
                                        // An embedded item that is not mail replaces the wrapper
                                        // with that item and is not descended into.
                                        objAttach.EmbeddedMessage = Worker.m_embededMsgOtherThanMail;
                                    }
                                }
                            }
                            else
                            {
                                if (objAttach.AsArray != null)
                                {
                                    // File attachments add the length of their bytes; an
                                    // attachment without bytes adds nothing.
                                    p_attachmentSize = p_attachmentSize + objAttach.AsArray.Length;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex1)
            {
                ObjectHolder.m_objLogFile.Error(ex1.Message);
                ObjectHolder.m_objLogFile.Error(ex1.StackTrace.ToString());
            }
            return p_attachmentSize;
        }

        /// <summary>
        /// Starts a fresh embedded-offset map for the item and unwraps all its embedded messages
        /// through processEmbededAttachment, returning the summed attachment size. It must run
        /// before either attachment event method, because both read that map.
        /// </summary>
        private int checkEmbededAttachment(ref GenericMessageItem p_oGenericMsgItem, string p_mailBoxId)
        {
            int eSize = 0;
            try
            {
                // The map is replaced, not cleared, on every call, so it holds only the current
                // item's embedded offsets.
                this.m_embededAttachmentOffset = new Hashtable();
                eSize = processEmbededAttachment(p_oGenericMsgItem, 0, p_mailBoxId);
            }
            catch (Exception ex1)
            {
                ObjectHolder.m_objLogFile.Error(ex1.Message);
                ObjectHolder.m_objLogFile.Error(ex1.StackTrace.ToString());
            }
            return eSize;
        }

        /// <summary>
        /// Finishes and raises each attachment of a message. It stores embedded offsets in the
        /// master hash, gives each attachment a full AttachmentID, sets the extension or size,
        /// applies the attachment filter, and raises eGetAttachment. It then records the item's
        /// attachment offsets; master hash entries are added only when absent.
        /// </summary>
        private void raiseAttachmentEvent(ref GenericMessageItem p_genericItem, string p_mailBoxId, string p_folderId, string p_mailId, System.Collections.ArrayList p_attachOffsetList, AttachFilterOptions p_oAttachFilter)
        {
            try
            {
                if (p_genericItem.Attachments != null)
                {
                    for (int attachCtr = 0; attachCtr < p_genericItem.Attachments.Count; attachCtr++)
                    {
                        if (m_appVariables.isStopEventRaised)
                            break;
                        if (((Attachment)p_genericItem.Attachments[attachCtr]).IsEmbeded)
                        {
                            // The embedded offset is copied only for keys not yet stored, so an
                            // attachment seen twice keeps its first offset. A key missing from the
                            // scratch Hashtable reads as null, and null is stored.
                            if (m_masterAttachmentOffsetHash.ContainsKey(((Attachment)p_genericItem.Attachments[attachCtr]).Attachment_ID.m_strAttachmentID + p_mailBoxId) == false)
                            {
                                m_masterAttachmentOffsetHash[((Attachment)p_genericItem.Attachments[attachCtr]).Attachment_ID.m_strAttachmentID + p_mailBoxId] = m_embededAttachmentOffset[((Attachment)p_genericItem.Attachments[attachCtr]).Attachment_ID.m_strAttachmentID + p_mailBoxId];
                            }
                        }

                        // The loader's short id is kept and wrapped into an id that also carries
                        // the reader GUID, mailbox, folder and item. This is the id GetAttachment
                        // later receives.
                        string attachId = ((Attachment)p_genericItem.Attachments[attachCtr]).Attachment_ID.m_strAttachmentID;
                        ((Attachment)p_genericItem.Attachments[attachCtr]).Attachment_ID = new AttachmentID(this.m_ReaderGuid.ToString(), p_mailBoxId, p_folderId, p_mailId, attachId);
                        // Embedded messages get .eml only when they have no extension yet; file
                        // attachments get FileSize from the length of their bytes.
                        if (((Attachment)p_genericItem.Attachments[attachCtr]).IsEmbeded)
                        {
                            if (((Attachment)p_genericItem.Attachments[attachCtr]).Extension == null)
                            {
                                ((Attachment)p_genericItem.Attachments[attachCtr]).Extension = ".eml";
                            }
                        }
                        else if (((Attachment)p_genericItem.Attachments[attachCtr]).AsArray != null)
                        {
                            ((Attachment)p_genericItem.Attachments[attachCtr]).FileSize = ((Attachment)p_genericItem.Attachments[attachCtr]).AsArray.Length;
                        }

                        if (p_oAttachFilter != null)
                        {
                            // The filters drop only the bytes; the attachment is still raised with
                            // its name and size. ExcludeSpecific matches by substring and ignores
                            // case: with ExtToExclude .exe;.zip, an attachment ending .ZIP loses
                            // its bytes, and so would one ending .ex.
                            if (p_oAttachFilter.ExcludeAll == true)
                            {
                                ((Attachment)p_genericItem.Attachments[attachCtr]).AsArray = null;
                            }

                            if (p_oAttachFilter.ExcludeSpecific == true && !String.IsNullOrEmpty(((Attachment)p_genericItem.Attachments[attachCtr]).Extension))
                            {
                                if (p_oAttachFilter.ExtToExclude.ToLower().Contains(((Attachment)p_genericItem.Attachments[attachCtr]).Extension.ToLower()))
                                {
                                    ((Attachment)p_genericItem.Attachments[attachCtr]).AsArray = null;
                                }
                            }
                        }

                        if (eGetAttachment != null)
                        {
                            eGetAttachment((Attachment)p_genericItem.Attachments[attachCtr]);
                        }
                    }
                }
                // Offsets for the item's file attachments go into the master hash after the
                // events, under attachment id plus mailbox id.
                if (p_attachOffsetList != null)
                {
                    foreach (EdbEngine.AttachmentOffset obj in p_attachOffsetList)
                    {
                        if (m_appVariables.isStopEventRaised)
                            break;
                        if (!m_masterAttachmentOffsetHash.ContainsKey(obj.m_attachmentId + p_mailBoxId))
                        {
                            m_masterAttachmentOffsetHash[obj.m_attachmentId + p_mailBoxId] = obj;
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
        /// Variant of raiseAttachmentEvent for items other than mail. The AttachmentID also carries
        /// the item class, embedded attachments always get .eml, and contact photos are exempt from
        /// the attachment filter.
        /// </summary>
        private void raiseAttachmentEventObj(GenericMessageItem p_GenericItem, string p_mailBoxId, string p_folderId, string p_mailId, System.Collections.ArrayList p_attachOffsetList, IPMClassType p_objType, AttachFilterOptions p_oAttachFilter)
        {
            try
            {
                if (p_GenericItem.Attachments != null)
                {
                    for (int attachCtr = 0; attachCtr < p_GenericItem.Attachments.Count; attachCtr++)
                    {
                        if (m_appVariables.isStopEventRaised)
                            break;
                        if (((Attachment)p_GenericItem.Attachments[attachCtr]).IsEmbeded)
                        {
                            if (m_masterAttachmentOffsetHash.ContainsKey(((Attachment)p_GenericItem.Attachments[attachCtr]).Attachment_ID.m_strAttachmentID + p_mailBoxId) == false)
                            {

                                m_masterAttachmentOffsetHash[((Attachment)p_GenericItem.Attachments[attachCtr]).Attachment_ID.m_strAttachmentID + p_mailBoxId] = m_embededAttachmentOffset[((Attachment)p_GenericItem.Attachments[attachCtr]).Attachment_ID.m_strAttachmentID + p_mailBoxId];
                            }
                        }

                        string attachId = ((Attachment)p_GenericItem.Attachments[attachCtr]).Attachment_ID.m_strAttachmentID;
                        ((Attachment)p_GenericItem.Attachments[attachCtr]).Attachment_ID = new AttachmentID(this.m_ReaderGuid.ToString(), p_mailBoxId, p_folderId, p_mailId, attachId, p_objType);
                        if (((Attachment)p_GenericItem.Attachments[attachCtr]).IsEmbeded)
                        {
                            ((Attachment)p_GenericItem.Attachments[attachCtr]).Extension = ".eml";
                        }
                        else if (((Attachment)p_GenericItem.Attachments[attachCtr]).AsArray != null)
                        {
                            ((Attachment)p_GenericItem.Attachments[attachCtr]).FileSize = ((Attachment)p_GenericItem.Attachments[attachCtr]).AsArray.Length;
                        }

                        if (p_oAttachFilter != null)
                        {
                            // Contact photos keep their bytes whatever the filter says; all other
                            // attachments are filtered as in raiseAttachmentEvent.
                            if (((Attachment)p_GenericItem.Attachments[attachCtr]).AttachmentContactPhoto == false)
                            {
                                if (p_oAttachFilter.ExcludeAll == true)
                                {
                                    ((Attachment)p_GenericItem.Attachments[attachCtr]).AsArray = null;
                                }

                                if (p_oAttachFilter.ExcludeSpecific == true && !String.IsNullOrEmpty(((Attachment)p_GenericItem.Attachments[attachCtr]).Extension))
                                {
                                    if (p_oAttachFilter.ExtToExclude.ToLower().Contains(((Attachment)p_GenericItem.Attachments[attachCtr]).Extension.ToLower()))
                                    {
                                        ((Attachment)p_GenericItem.Attachments[attachCtr]).AsArray = null;
                                    }
                                }
                            }
                        }

                        if (eGetAttachment != null)
                        {
                            eGetAttachment((Attachment)p_GenericItem.Attachments[attachCtr]);
                        }
                    }
                }
                if (p_attachOffsetList != null)
                {
                    foreach (EdbEngine.AttachmentOffset obj in p_attachOffsetList)
                    {
                        if (m_appVariables.isStopEventRaised)
                            break;
                        if (!m_masterAttachmentOffsetHash.ContainsKey(obj.m_attachmentId + p_mailBoxId))
                        {
                            m_masterAttachmentOffsetHash[obj.m_attachmentId + p_mailBoxId] = obj;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Sets the shared stop flag. Loops and readers return at their next check, so the step in
        /// progress finishes first. Always returns true.
        /// </summary>
        public bool StopProcess()
        {
            raiseStopEvent(true);
            return true;
        }

        /// <summary>
        /// Clears the stop flag so the reader can be used again after StopProcess.
        /// </summary>
        public void Reset()
        {
            raiseStopEvent(false);
        }

        /// <summary>
        /// Writes the flag into m_appVariables. DeSerialize also calls it with false after loading
        /// a saved state.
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
        /// Interface wrapper. readJournal logs its own errors, and anything that escapes it is
        /// swallowed here, giving null.
        /// </summary>
        public JournalItem GetJournal(GetParams p_objGetParams, JournalID p_objJournalID)
        {
            JournalItem objJournalItem = null;
            try
            {
                objJournalItem = readJournal(p_objJournalID, p_objGetParams);
            }
            catch (Exception)
            {
            }
            return objJournalItem;
        }

        /// <summary>
        /// Interface wrapper around readNote; errors give null.
        /// </summary>
        public NoteItem GetNote(GetParams p_objGetParams, NoteID p_objNoteID)
        {
            NoteItem _retval = null;
            try
            {
                _retval = readNote(p_objNoteID, p_objGetParams);
            }
            catch (Exception)
            {
            }
            return _retval;
        }

        /// <summary>
        /// Interface wrapper around readTask; errors and filtered-out items give null.
        /// </summary>
        public TaskItem GetTask(GetParams p_objGetParams, TaskID p_objTaskID)
        {
            TaskItem _retval = null;
            try
            {
                _retval = readTask(p_objTaskID, p_objGetParams);
            }
            catch (Exception)
            {
            }
            return _retval;
        }

        /// <summary>
        /// Interface wrapper around readContact; errors give null.
        /// </summary>
        public ContactItem GetContact(GetParams p_objGetParams, ContactID p_objContactID)
        {
            ContactItem _retval = null;
            try
            {
                _retval = readContact(p_objContactID, p_objGetParams);
            }
            catch (Exception)
            {
            }
            return _retval;
        }

        /// <summary>
        /// Interface wrapper around readCalendar; errors and filtered-out items give null.
        /// </summary>
        public AppointmentItem GetCalendar(GetParams p_objGetParams, AppointmentID p_objCalendarID)
        {
            AppointmentItem _retval = null;
            try
            {
                _retval = readCalendar(p_objCalendarID, p_objGetParams);
            }
            catch (Exception)
            {
            }
            return _retval;
        }

        /// <summary>
        /// Interface wrapper around readMail with GetParams, which controls filtering and whether
        /// an EML file is written.
        /// </summary>
        public Mail GetMail(GetParams p_objGetParams, MailID p_objMailId)
        {
            Mail _retVal = null;
            try
            {
                _retVal = readMail(p_objMailId, p_objGetParams);
            }
            catch (Exception)
            {
            }
            return _retVal;
        }

        /// <summary>
        /// Reads each contact and raises _ContactFound for each non-null one, counting only the
        /// items raised. A null array or any exception ends the loop and returns the count so far.
        /// There is no stop check here, but readContact returns null once a stop is requested.
        /// </summary>
        public uint GetContactList(GetParams p_objGetParams, ContactID[] p_objContactIDs)
        {
            uint count = 0;
            ContactItem objContact = null;
            try
            {
                foreach (ContactID p_objContactID in p_objContactIDs)
                {
                    objContact = readContact(p_objContactID, p_objGetParams);
                    if (objContact != null && this._ContactFound != null)
                    {
                        this._ContactFound(objContact);
                        count++;
                    }
                }
            }
            catch (Exception)
            {
            }
            return count;
        }

        /// <summary>
        /// Same loop as GetContactList for appointments, raising _CalendarFound.
        /// </summary>
        public uint GetCalendarList(GetParams p_objGetParams, AppointmentID[] p_objCalendarIDs)
        {
            uint count = 0;
            AppointmentItem objCalctItem = null;
            try
            {
                foreach (AppointmentID p_objCalendarID in p_objCalendarIDs)
                {
                    objCalctItem = readCalendar(p_objCalendarID, p_objGetParams);
                    if (objCalctItem != null && this._CalendarFound != null)
                    {
                        this._CalendarFound(objCalctItem);
                        count++;
                    }
                }
            }
            catch (Exception)
            {
            }
            return count;
        }

        /// <summary>
        /// Same loop as GetContactList for notes, raising _NoteFound.
        /// </summary>
        public uint GetNoteList(GetParams p_objGetParams, NoteID[] p_objNotesIDs)
        {
            uint count = 0;
            NoteItem objNoteItem = null;
            try
            {
                foreach (NoteID p_objNoteID in p_objNotesIDs)
                {
                    objNoteItem = readNote(p_objNoteID, p_objGetParams);
                    if (objNoteItem != null && this._NoteFound != null)
                    {
                        this._NoteFound(objNoteItem);
                        count++;
                    }
                }
            }
            catch (Exception)
            {
            }
            return count;
        }

        /// <summary>
        /// Same loop as GetContactList for tasks, raising _TaskFound.
        /// </summary>
        public uint GetTaskList(GetParams p_objGetParams, TaskID[] p_objTaskIDs)
        {
            uint count = 0;
            TaskItem objTaskItem = null;
            try
            {
                foreach (TaskID p_objTaskID in p_objTaskIDs)
                {
                    objTaskItem = readTask(p_objTaskID, p_objGetParams);
                    if (objTaskItem != null && this._TaskFound != null)
                    {
                        this._TaskFound(objTaskItem);
                        count++;
                    }
                }
            }
            catch (Exception)
            {
            }
            return count;
        }

        /// <summary>
        /// Same loop as GetContactList for journal items, raising _JournalFound.
        /// </summary>
        public uint GetJournalList(GetParams p_objGetParams, JournalID[] p_objJournalIDs)
        {
            uint count = 0;
            JournalItem objJournalItem = null;
            try
            {
                foreach (JournalID p_objJournalID in p_objJournalIDs)
                {
                    objJournalItem = readJournal(p_objJournalID, p_objGetParams);
                    if (objJournalItem != null && this._JournalFound != null)
                    {
                        this._JournalFound(objJournalItem);
                        count++;
                    }
                }
            }
            catch
            {
            }
            return count;
        }

        /// <summary>
        /// Interface wrapper around readDistList; every exception is swallowed, giving null.
        /// </summary>
        public DistListItem GetDistributionList(GetParams p_objGetParams, DistributionListID p_objDistributionListID)
        {
            DistListItem _retVal = null;
            try
            {
                _retVal = readDistList(p_objDistributionListID, p_objGetParams);
            }
            catch
            {
            }
            return _retVal;
        }

        /// <summary>
        /// Reads a single distribution list item and creates an Exchange agnostic structure that can be parsed by the calling code for processing, showing, exporting etc.
        /// </summary>
        /// <param name="p_objContactId">Identifier of the distribution list item</param>
        /// <returns>Distribution list item</returns>
        private DistListItem readDistList(DistributionListID p_objContactId, GetParams p_oGetParams)
        {
            DistListItem _retVal = null;
            string strContactId = string.Empty;
            string strFolderId = string.Empty;
            string strMailboxId = string.Empty;
            GenericMessageItem _rGenericItem = null;
            EdbEngine.EdbMessageOffset objMessageOffset = null;
            System.Collections.ArrayList lstAttachments = null;
            EdbFolder objParentFolder = null;
            AttachFilterOptions _AttachFilter = null;
            try
            {
                if (p_oGetParams != null)
                {
                    _AttachFilter = p_oGetParams.AttachFilter;
                }
                if (p_objContactId != null)
                {
                    strContactId = p_objContactId.strDistributionListID;
                    strFolderId = p_objContactId.m_objFolderID.m_strFolderID;
                    strMailboxId = p_objContactId.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    if (m_appVariables.isStopEventRaised)
                        return _retVal;
                    if ((!string.IsNullOrEmpty(strContactId)) && (!string.IsNullOrEmpty(strFolderId)) && (!string.IsNullOrEmpty(strMailboxId)))
                    {
                        objParentFolder = findFolder(strMailboxId, strFolderId);
                        if (objParentFolder != null)
                        {
                            EdbMailbox objMailbox = this.m_appVariables.hshMailbox[strMailboxId] as EdbMailbox;
                            if (objMailbox != null)
                            {
                                if (objMailbox.m_dtabItems == null)
                                    objParentFolder.getViewTable();
                                if (objMailbox.m_dtabItems != null && objMailbox.m_dtabItems.Rows.Count > 0)
                                {
                                    DataRow[] foundRows = objMailbox.m_dtabItems.Select("Id = '" + strContactId + "'");
                                    if (foundRows != null && foundRows.Length != 0)
                                    {
                                        // Distribution lists are read with the folder's contact
                                        // reader, and the as-cast below keeps only DistListItem
                                        // results.
                                        objParentFolder.GetContact(foundRows[0], out _rGenericItem, out objMessageOffset, out lstAttachments);
                                    }
                                }
                            }
                        }
                        if (_rGenericItem == null)
                        { return null; }

                        checkEmbededAttachment(ref _rGenericItem, strMailboxId);
                        if (objParentFolder != null)
                        {
                            if (lstAttachments != null)
                                raiseAttachmentEventObj(_rGenericItem, p_objContactId.m_objFolderID.m_objMailboxId.m_strMailboxID, objParentFolder.strFolderID, strContactId, lstAttachments, IPMClassType.Distlist, _AttachFilter);
                        }
                        _retVal = (object)_rGenericItem as DistListItem;
                        _retVal.DistList_ID = p_objContactId;
                        if (objParentFolder != null)
                            _retVal.FolderPath = objParentFolder.FolderPath;
                        SetFolderTypeInFolderID(ref (_retVal.DistList_ID).m_objFolderID, objParentFolder.strContainerClass);
                    }
                }
            }
            catch (Exception ex1)
            {
                ObjectHolder.m_objLogFile.Error(ex1.Message);
                ObjectHolder.m_objLogFile.Error(ex1.StackTrace.ToString());
            }
            finally
            {
                strContactId = null;
                objMessageOffset = null;
                objParentFolder = null;
                _AttachFilter = null;
            }
            return _retVal;
        }


        /// <summary>
        /// Reads each distribution list and raises eGetDistList for each non-null one, counting
        /// only the items raised. Any exception ends the loop and returns the count so far.
        /// </summary>
        public uint GetDistributionItemsList(GetParams p_objGetParams, DistributionListID[] p_objMailId)
        {
            uint count = 0;
            DistListItem _retVal = null;
            try
            {
                foreach (DistributionListID p_objContactID in p_objMailId)
                {
                    _retVal = readDistList(p_objContactID, p_objGetParams);
                    if (_retVal != null && this.eGetDistList != null)
                    {
                        this.eGetDistList(_retVal);
                        count++;
                    }
                }
            }
            catch
            {
            }
            return count;
        }
        /// <summary>
        /// Reads each message with its GetParams and raises eGetMail for the non-null ones. The
        /// stop check after each read ends the loop, so a message read at that moment is not
        /// raised.
        /// </summary>
        public uint GetMailList(GetParams p_objGetParams, MailID[] p_objMailId)
        {
            uint count = 0;
            Mail _retVal = null;
            try
            {
                foreach (MailID p_objContactID in p_objMailId)
                {
                    _retVal = this.GetMail(p_objGetParams, p_objContactID);
                    if (m_appVariables.isStopEventRaised)
                        break;
                    if (_retVal != null && this.eGetMail != null)
                    {
                        this.eGetMail(_retVal);
                        count++;
                    }
                }
            }
            catch (Exception)
            {
            }
            return count;
        }

        /// <summary>
        /// GetParams version of GetFolderItems. processFolderItems catches its own errors, so no
        /// extra try is needed here.
        /// </summary>
        public uint GetFolderItems(GetParams p_objGetParams, FolderID p_objFolderIds)
        {
            return processFolderItems(p_objFolderIds, p_objGetParams);
        }

        #endregion
    }
}
