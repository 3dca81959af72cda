using System;




using System.Data.OleDb;

using System.Collections.Generic;



namespace EdbLogReader
{
    /// <summary>

    /// This class holds log Reader parameter

    /// </summary>

    [Serializable]

    public class LogRecordParams

    {

        /// <summary>

        /// the file path Where record exists in Log file.

        /// </summary>

        public string FilePath = string.Empty;



        /// <summary>

        /// the Page in EDB where record exists.

        /// </summary>

        public byte[] EdbPageNo;



        /// <summary>

        /// the Scattered Data key in Log file.

        /// </summary>

        public byte[] ScatteredDataKey;



        /// <summary>

        /// The Size of record.

        /// </summary>

        public Int16 RecordSize;



        /// <summary>

        /// The Record marker which stores tableRootNumber & TableId

        /// </summary>

        public byte[] MSGRecordMarker;



        /// <summary>

        /// Start position to search for scattered data

        /// </summary>

        public int ScatteredDataSearchStartPostion;



        /// <summary>

        /// The start position.

        /// </summary>

        public int RecordStartPosition;



        /// <summary>

        /// The mailbox ID

        /// </summary>

        public string MailBoxID = string.Empty;



        /// <summary>

        /// The Scattered data position

        /// </summary>

        public int ScatterdDataPosition;



        /// <summary>

        /// The MSG table name

        /// </summary>

        public string MSGTableName = string.Empty;



        /// <summary>

        /// Contains params to read attachment.

        /// </summary>

        public List<LogRecordParams> AttachmentRecordParams;



        /// <summary>

        /// Contains params to read view record.

        /// </summary>

        public LogRecordParams ViewTableLogRecordParams;



        /// <summary>

        /// The attachment ID 

        /// </summary>

        public string AttachmentID = string.Empty;



        /// <summary>

        /// The attachment Table Name.

        /// </summary>

        public string AttachmentTableName = string.Empty;

    }



}
