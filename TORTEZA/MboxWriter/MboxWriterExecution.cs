using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Logger;
using TORTEZA.MessagingHelper;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using SMI = TORTEZA.DalvoNix;

namespace TORTEZA.MboxWriter
{
    /// <summary>
    /// Writes each folder's mails into one mbox file, "<destination>\<folder name>.mbox". Every mail
    /// is the MIME text of the .eml the reader wrote, after a "From " separator line; body lines
    /// that start with "From " are quoted with ">".
    /// </summary>
    public class MboxWriterExecution : IWriter
    {
        private static readonly Encoding m_Latin1 = Encoding.GetEncoding(28591);
        public static ExceptionLogger m_objLogFile = new ExceptionLogger("MboxWriter");

        private readonly CreateWriterParams m_objWriterParams;
        // Open mbox files, keyed by their full path; the last one opened or written is current.
        private readonly Dictionary<string, FileStream> m_dictMboxFiles = new Dictionary<string, FileStream>();
        private bool m_blDiskFullContinue = true;

        public MboxWriterExecution(CreateWriterParams p_objCreateParam)
        {
            m_objWriterParams = p_objCreateParam;
        }

        public event ExportDriveFull OnExportDriveFull;
        public event ExportFailure OnExportFailure;
        public event ExportSuccess OnExportSuccess;

        public bool DiskFullContinue
        {
            set { m_blDiskFullContinue = value; }
            get { return m_blDiskFullContinue; }
        }

        /// <summary>Opens (creating it when new) the folder's mbox file in the current destination.</summary>
        public bool AddFolder(SMI.Folder p_objFolder)
        {
            try
            {
                openMbox(m_objWriterParams.p_strPath, p_objFolder);
                return true;
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("MboxWriter", "AddFolder", "Exception : " + ex);
                if (isDiskFull(ex)) RaiseOnExportDriveFull();
                return false;
            }
        }

        /// <summary>Appends the mail to its folder's mbox file in the item's destination folder.</summary>
        public bool AddItem(SMI.Folder p_objFolder, CreateParams p_objParams)
        {
            ItemInfo itemInfo = new ItemInfo();
            bool blAdded = false;
            try
            {
                SMI.Mail objMail = p_objParams.objGenericMsgItem as SMI.Mail;
                if (objMail == null)
                {
                    itemInfo.ErrorMsg = "Not a mail item";
                }
                else
                {
                    itemInfo.Type = ItemType.Mail;
                    itemInfo.Subject = objMail.Subject;
                    itemInfo.MD5 = objMail.MD5;
                    itemInfo.SHA1 = objMail.SHA1;
                    itemInfo.EmlPath = objMail.m_strEMLFilePath;
                    if (objMail.m_objMailID != null)
                    {
                        itemInfo.ReaderID = objMail.m_objMailID.m_objFolderID.m_objMailboxId.m_strReaderID;
                        itemInfo.ExportedEntryID = objMail.m_objMailID.GetUniqueID();
                    }
                    // A reader that names the .eml without writing it (the log readers) leaves the
                    // file to the writer, as the mailbox writers make it from the mail.
                    if (!string.IsNullOrEmpty(objMail.m_strEMLFilePath) && !File.Exists(objMail.m_strEMLFilePath))
                        new MailManipulator().convertEmailItemToEml(ref objMail, objMail.m_strEMLFilePath, Path.GetTempPath());
                    if (string.IsNullOrEmpty(objMail.m_strEMLFilePath) || !File.Exists(objMail.m_strEMLFilePath))
                    {
                        itemInfo.ErrorMsg = "MIME file not found";
                    }
                    else if (!m_blDiskFullContinue)
                    {
                        itemInfo.ErrorMsg = "Disk full";
                    }
                    else
                    {
                        string strDestination = string.IsNullOrEmpty(p_objParams.DestinationFolderPath) ? m_objWriterParams.p_strPath : p_objParams.DestinationFolderPath;
                        FileStream objMbox = openMbox(strDestination, p_objFolder);
                        appendMessage(objMbox, objMail);
                        itemInfo.SavedFilePath = itemInfo.OriginalFilePath = objMbox.Name;
                        blAdded = true;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("MboxWriter", "AddItem", "Exception : " + ex);
                itemInfo.ErrorMsg = ex.Message;
                if (isDiskFull(ex)) RaiseOnExportDriveFull();
            }
            if (blAdded)
                RaiseOnExportSuccess(itemInfo);
            else
                RaiseOnExportFailure(itemInfo);
            return blAdded;
        }

        private FileStream openMbox(string p_strDestination, SMI.Folder p_objFolder)
        {
            string strPath = Path.Combine(p_strDestination, sanitize(p_objFolder.m_strFolderName) + ".mbox");
            FileStream objMbox;
            if (!m_dictMboxFiles.TryGetValue(strPath, out objMbox))
            {
                Directory.CreateDirectory(p_strDestination);
                // New mode starts the file afresh; Append mode adds to an mbox left by an earlier run.
                // Unbuffered: a write that fails (disk full) leaves nothing behind to fail again on close.
                objMbox = new FileStream(strPath, m_objWriterParams.objMode == Mode.Append ? FileMode.Append : FileMode.Create, FileAccess.Write, FileShare.Read, 1);
                m_dictMboxFiles.Add(strPath, objMbox);
            }
            return objMbox;
        }

        /// <summary>
        /// Writes "From sender date", then the MIME text line by line with LF line ends, quoting
        /// every line that starts with "From ", then one empty line. The bytes pass through
        /// unchanged (Latin-1 maps each byte to one char).
        /// </summary>
        private void appendMessage(FileStream p_objMbox, SMI.Mail p_objMail)
        {
            string strSender = string.IsNullOrEmpty(p_objMail.SenderEmailAddress) ? "MAILER-DAEMON" : p_objMail.SenderEmailAddress.Replace(" ", "");
            DateTime dtDate = p_objMail.SentOn != DateTime.MinValue ? p_objMail.SentOn : p_objMail.ReceivedDateTime;
            StringBuilder sbMessage = new StringBuilder();
            sbMessage.Append("From ").Append(strSender).Append(' ')
                .Append(string.Format(CultureInfo.InvariantCulture, "{0:ddd MMM} {1,2} {0:HH:mm:ss yyyy}", dtDate, dtDate.Day)).Append('\n');
            string strMime = m_Latin1.GetString(File.ReadAllBytes(p_objMail.m_strEMLFilePath));
            foreach (string strLine in strMime.Replace("\r\n", "\n").TrimEnd('\n').Split('\n'))
            {
                if (strLine.StartsWith("From ", StringComparison.Ordinal))
                    sbMessage.Append('>');
                sbMessage.Append(strLine).Append('\n');
            }
            sbMessage.Append('\n');
            byte[] arrBytes = m_Latin1.GetBytes(sbMessage.ToString());
            p_objMbox.Write(arrBytes, 0, arrBytes.Length);
            p_objMbox.Flush();
        }

        private static string sanitize(string p_strName)
        {
            string strName = string.IsNullOrEmpty(p_strName) ? "Folder" : p_strName;
            foreach (char c in Path.GetInvalidFileNameChars())
                strName = strName.Replace(c, '_');
            return strName.Replace('\\', '_');
        }

        // ERROR_HANDLE_DISK_FULL (39) and ERROR_DISK_FULL (112).
        private static bool isDiskFull(Exception p_ex)
        {
            int code = p_ex.HResult & 0xFFFF;
            return p_ex is IOException && (code == 39 || code == 112);
        }

        public void RaiseOnExportDriveFull()
        {
            if (OnExportDriveFull != null)
                OnExportDriveFull();
        }

        public void RaiseOnExportFailure(ItemInfo p_Info)
        {
            if (OnExportFailure != null)
                OnExportFailure(p_Info);
        }

        public void RaiseOnExportSuccess(ItemInfo p_Info)
        {
            if (OnExportSuccess != null)
                OnExportSuccess(p_Info);
        }

        /// <summary>Closes every mbox file this writer opened.</summary>
        public void Release()
        {
            foreach (FileStream objMbox in m_dictMboxFiles.Values)
            {
                try
                {
                    objMbox.Dispose();
                }
                catch (Exception ex)
                {
                    m_objLogFile.LogError("MboxWriter", "Release", "Exception : " + ex);
                }
            }
            m_dictMboxFiles.Clear();
        }
    }
}
