/*
 * Shared data shapes for the mailbox-database recovery code. The enums cover item kinds, folder
 * kinds, error codes, recovery progress and output form. The plain structs hold attachment times,
 * search settings, attendees, stored fragments, scan ranges and a compressed-RTF header.
 */
using System;

namespace EdbEngine
{
    [Serializable]
    public struct AttachmentDateTimeMap
    {
        internal string f_strAttachmentUniqueId;
        internal DateTime f_dtCreationDateTime;
        internal DateTime f_dtModificationDateTime;
    }
}
namespace PrinoVex.Recovery.Edb
{
	internal enum enmHashMap
	{
		MAIL = 0,
		JOURNAL = 1,
		TASK = 2,
		CALENDAR = 3,
		CONTACT = 4,
		NOTE = 5,
		ALTERNATE = 6
	};

	internal enum FolderTypeDef { FOLDER_ROOT , FOLDER_GENERIC, FOLDER_SEARCH };


	/// <summary>
	/// Members without a value count up from the one before, so COPY_OF_HEAD_NOT_FOUND is
	/// 0xE0000002 and UNKNOWN_FORMAT is 0xE000000A.
	/// </summary>
	internal enum EdbErrorCodes : uint
	{
		FILE_COULD_NOT_OPEN = 0xE0000001,
		COPY_OF_HEAD_NOT_FOUND,
		ERROR_READING_FILE_HEAD,
		INVALID_KEYSIZE_IN_REC,
		BRANCH_RECORD_READ_ERROR,
		ERROR_READING_COMMON_PAGE,
		ERROR_COMPARING_KEYS,
		TABLE_NOT_FOUND,
		SEARCH_KEY_RECORD_NOT_FOUND,
		UNKNOWN_FORMAT,
		MAILBOX_TABLE_NOT_FOUND = 0xE0000033,
		FOLDER_TABLE_NOT_FOUND = 0xE0000065,
		FOLDER_ID_NOT_FOUND = 0xE0000066,
		PARENT_FOLDER_ID_NOT_FOUND = 0xE0000067,
		FOLDER_ID_SIZE_NOT_16 = 0xE0000068,
		FOLDER_VIEW_TABLE_NOT_FOUND = 0xE0000069,
		MESSAGE_TABLE_NOT_FOUND = 0xE0000097,
	};

	internal enum enmMessageRecoveryStatus
	{
		UNINTIALIZED = 0,
		INITIALIZING = 1,
		COMPLETE = 2,
	};

	internal enum enmMessageRecoveryAs
	{
		RECOVER_AS_EML,
		RECOVER_AS_EDB_MESSAGE_OBJ,
	};

	public struct SearchCriteria
	{
		public short[] i16charsTosearch;
		public bool[] bsearchDir;
		public bool[] bIsUnicodeChar;
		public bool[] bResetPos;
		public long[] lPosfound;
	}

	public struct Attendee
	{
		public string Name;
		public string EmailID;
		public Int16 AttendeeType;
	}

	internal enum AttendeeType
	{
		/// <summary>
		/// Optional and Resource follow on as 2 and 3.
		/// </summary>
		Required = 1,
		Optional,
		Resource
	}

	internal struct F3701Fragment
	{
		internal UInt64 ui64FragmentSize;
		internal UInt64 ui64FragmentOffset;
	};

	internal struct F6659Fragment
	{
		internal UInt64 ui64FragmentSize;
		internal UInt64 ui64FragmentOffset;
	};

	/// <summary>
	/// Start offsets and lengths for the EDB file and the STM file, with a flag marking
	/// public-folder stores.
	/// </summary>
	internal struct ProcessAdvanceScanParams
	{
		public bool IsPublicFolder;
		public Int64 EdbFileOffset;
		public Int64 EdbFileLength;
		public Int64 StmFileOffset;
		public Int64 StmFileLength;
	}

	/// <summary>
	/// Four 32-bit fields making the 16-byte compressed-RTF header: compressed size, raw size,
	/// magic value and CRC.
	/// </summary>
	internal struct lzfuheader
	{
		public UInt32 cbSize;
		public UInt32 cbRawSize;
		public UInt32 dwMagic;
		public UInt32 dwCRC;
	};
}
