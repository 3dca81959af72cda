using System;
using System.IO;
using PrinoVex.Recovery.Edb;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// this a structure for attendee type enum
    /// </summary>
    public struct Attendee
    {
        /// <summary>
        /// to set name of the attendee
        /// </summary>
        public string Name;
        /// <summary>
        /// to set emailid of the attendee
        /// </summary>
        public string EmailID;
        /// <summary>
        /// to set the type
        /// </summary>
        public short AttendeeType;
    }

    /// <summary>
    /// to set the attendee type
    /// </summary>
    enum AttendeeType:int
    {
        /// <summary>
        /// Required
        /// </summary>
        Required=1,
        /// <summary>
        /// Optional
        /// </summary>
        Optional=2,

        /// <summary>
        /// Resource
        /// </summary>
        Resource=3

    }
    /// <summary>
    /// Enum for error codes.
    /// </summary>
    enum EdbErrorCodes : uint
    {
        /// <summary>
        /// File could not open.
        /// </summary>
        FILE_COULD_NOT_OPEN = 0xE0000001,
        /// <summary>
        /// Copy of the head not found.
        /// </summary>
        COPY_OF_HEAD_NOT_FOUND = 0xE0000002,
        /// <summary>
        /// Error while reading head.
        /// </summary>
        ERROR_READING_FILE_HEAD = 0xE0000003,
        /// <summary>
        /// Invalid key size found in record.
        /// </summary>
        INVALID_KEYSIZE_IN_REC = 0xE0000004,
        /// <summary>
        /// Error while reading branch record.
        /// </summary>
        BRANCH_RECORD_READ_ERROR = 0xE0000005,
        /// <summary>
        /// Error while reading common page.
        /// </summary>
        ERROR_READING_COMMON_PAGE = 0xE0000006,
        /// <summary>
        /// Error while comparing keys.
        /// </summary>
        ERROR_COMPARING_KEYS = 0xE0000007,
        /// <summary>
        /// Error while reading table.
        /// </summary>
        TABLE_NOT_FOUND = 0xE0000008,
        /// <summary>
        /// Error search key not found.
        /// </summary>
        SEARCH_KEY_RECORD_NOT_FOUND = 0xE0000009,
        /// <summary>
        /// Error type key not found.
        /// </summary>
        UNKNOWN_FORMAT = 0xE000000A,      
        /// <summary>
        /// Error while reading Mailbox Table.
        /// </summary>
        MAILBOX_TABLE_NOT_FOUND = 0xE0000033,
        /// <summary>
        /// Error while reading Folder Table.
        /// </summary>
        FOLDER_TABLE_NOT_FOUND = 0xE0000065,
        /// <summary>
        /// Folder Id Not found.
        /// </summary>
        FOLDER_ID_NOT_FOUND = 0xE0000066,
        /// <summary>
        /// Parent Folder Id not found 
        /// </summary>
        PARENT_FOLDER_ID_NOT_FOUND = 0xE0000067,
        /// <summary>
        /// Size of folder id not 16
        /// </summary>
        FOLDER_ID_SIZE_NOT_16 = 0xE0000068,
        /// <summary>
        /// Folder view table not found.
        /// </summary>
        FOLDER_VIEW_TABLE_NOT_FOUND = 0xE0000069,
        /// <summary>
        /// Error while reading Message Table.
        /// </summary>
        MESSAGE_TABLE_NOT_FOUND = 0xE0000097,
    }
    /// <summary>
    /// Stm treats ui64FragmentSize as a running end position, not as this fragment's own length. It
    /// treats ui64FragmentOffset as an absolute position in the stm file.
    /// </summary>
    internal struct F3701Fragment
    {
        /// <summary>
        /// The fragment's own length is this value minus the previous fragment's value. For the
        /// last of several fragments, it is the message total minus the sum so far.
        /// </summary>
        internal ulong ui64FragmentSize;
        internal ulong ui64FragmentOffset;
    }
    /// <summary>
    /// Has the same fields and meaning as F3701Fragment, read the same way by Stm.ExtractEml.
    /// </summary>
    internal struct F6659Fragment
    {
        internal ulong ui64FragmentSize;
        internal ulong ui64FragmentOffset;
    }

    /// <summary>
    /// Enum to know the folder type
    /// </summary>
    enum FolderTypeDef : int
    {
        /// <summary>
        /// root
        /// </summary>
        FOLDER_ROOT = 0,
        /// <summary>
        /// Generic(IPF)
        /// </summary>
        FOLDER_GENERIC = 1,
        /// <summary>
        /// Virtual Search Folder
        /// </summary>
        FOLDER_SEARCH =2,
    }
    /// <summary>
    /// To Process Advance Scan 
    /// </summary>
    internal struct ProcessAdvanceScanParams
    {
        /// <summary>
        /// To Set Public Folder
        /// </summary>
        public bool IsPublicFolder;
        /// <summary>
        /// To set EDBFile offset
        /// </summary>
        public long EdbFileOffset;
        /// <summary>
        /// To set EDBFileLength
        /// </summary>
        public long EdbFileLength;
        /// <summary>
        /// To set STMFileOffset
        /// </summary>
        public long StmFileOffset;
        /// <summary>
        /// To set STMFileLength
        /// </summary>
        public long StmFileLength;
    }
    
    /// <summary>
    /// To search criteria to activate the message recovery as eml
    /// </summary>
    public struct SearchCriteria
    {
        /// <summary>
        /// To search the given i16charsTosearch
        /// </summary>
        public Int16[] i16charsTosearch;
        /// <summary>
        /// Tto search forwards or Backwards
        /// </summary>
        public bool[] bsearchDir;
        /// <summary>
        /// To specify the db recorde is unicode or not
        /// </summary>
        public bool[] bIsUnicodeChar;
        /// <summary>
        /// To Reset the position to intilized position
        /// </summary>
        public bool[] bResetPos;
        /// <summary>
        /// To Record the position
        /// </summary>
        public long[] lPosfound;
    }
    /// <summary>
    /// To specify the type of hashmap based on default messageclass
    /// </summary>
    enum enmHashMap
    {
        /// <summary>
        /// Mail message object
        /// </summary>
        MAIL = 0,
        /// <summary>
        /// Journal message
        /// </summary>
        JOURNAL = 1,
        /// <summary>
        /// Task message
        /// </summary>
        TASK = 2,
        /// <summary>
        /// Calendar message
        /// </summary>
        CALENDAR = 3,
        /// <summary>
        /// Contact message
        /// </summary>
        CONTACT = 4,
        /// <summary>
        /// Note message
        /// </summary>
        NOTE = 5,
        /// <summary>
        /// Alternate message
        /// </summary>
        ALTERNATE =6
    }
    /// <summary>
    /// the methods of decode a messages
    /// </summary>
    enum enmMessageRecoveryAs
    {
        /// <summary>
        /// Recover the message as eml(to use for user defined directory)
        /// </summary>
        RECOVER_AS_EML = 0,
        /// <summary>
        /// Decode the message into fragmets
        /// </summary>
        RECOVER_AS_EDB_MESSAGE_OBJ = 1
    }
    /// <summary>
    /// The members take the values 0, 1 and 2 in declaration order, and the default value is
    /// UNINTIALIZED. Reordering them changes any stored or compared numbers.
    /// </summary>
    enum enmMessageRecoveryStatus
    {
        UNINTIALIZED,
        INITIALIZING,
        COMPLETE
    }
    /// <summary>
    /// Four 32-bit unsigned fields in declaration order, 16 bytes in all. If the struct is filled
    /// from raw bytes as a block, the field order must match the byte order.
    /// </summary>
    struct lzfuheader
    {
        public uint cbSize;
        public uint cbRawSize;
        public uint dwMagic;
        public uint dwCRC;
    }
}
