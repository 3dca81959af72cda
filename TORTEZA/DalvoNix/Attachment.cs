/*
 * Holds the metadata and, optionally, the raw content of one attachment, with no behaviour of its
 * own.
 */
using System;

namespace TORTEZA.DalvoNix
{
    [Serializable]
    public class Attachment
    {
        public string FileName { get; set; }
        public string FileNameLong { get; set; }
        public string DisplayName { get; set; }
        public string Extension { get; set; }
        public string ContentID { get; set; }
        public string AttachUniqueID { get; set; }
        public string MIMEEncoding { get; set; }
        public string PathName { get; set; }
        public string Attachment_Path { get; set; }
        /// <summary>
        /// The full content is held in memory. FileSize is a separate value and is not computed
        /// from this array.
        /// </summary>
        public byte[] AsArray { get; set; }
        public AttachmentID Attachment_ID { get; set; }
        public bool IsEmbeded { get; set; }
        public bool AttachmentContactPhoto { get; set; }
        public bool Hidden { get; set; }
        public bool IsOLEObject { get; set; }
        /// <summary>
        /// As an int this property cannot hold a size above int.MaxValue bytes.
        /// </summary>
        public int FileSize { get; set; }
        public int Type { get; set; }
        public int AttachmentLinkID { get; set; }
        public int Position { get; set; }
        /// <summary>
        /// Typed as object, so whatever is stored here must itself be serializable for this class
        /// to serialize.
        /// </summary>
        public object EmbeddedMessage { get; set; }
        public DateTime CreationTime { get; set; }
        public DateTime LastModificationTime { get; set; }
        public DateTime ExceptionStartTime { get; set; }
        public DateTime ExceptionEndTime { get; set; }
    }
}
