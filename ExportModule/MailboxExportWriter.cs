using System;
using System.Data;
using TORTEZA.DalvoNix;
using TORTEZA.ExchangeEwsWriter;
using TORTEZA.Writer;
using TORTEZA.Writer.IMailboxWriter;
using TORTEZA.Writer.SysWriterCommon;
using static ExportModule.Settings;

namespace ExportModule
{
    /// <summary>
    /// The export run's writer for LIVE EXCHANGE and Office 365: one mailbox writer (made by
    /// Office365Factory and logged on) for each source mailbox mapped in the dialog's mailbox
    /// table (GeneralSettings.m_dtMailboxInfo), with the credentials the dialog saved. Folders
    /// and items go to the writer of their mailbox; a mailbox that is not mapped, or whose logon
    /// fails, fails its items.
    /// </summary>
    public class MailboxExportWriter : IWriter
    {
        private readonly ExportAs m_expAs;
        private readonly string m_strTempPath;
        private string m_strCurrentKey;
        private IMailboxWriter m_objCurrentWriter;

        public event ExportDriveFull OnExportDriveFull;
        public event ExportFailure OnExportFailure;
        public event ExportSuccess OnExportSuccess;

        public MailboxExportWriter(ExportAs p_expAs, string p_strTempPath)
        {
            m_expAs = p_expAs;
            m_strTempPath = p_strTempPath;
        }

        public bool DiskFullContinue { get; set; }

        public bool AddFolder(Folder p_objFolder)
        {
            IMailboxWriter objWriter = getWriter(p_objFolder);
            return objWriter != null && objWriter.AddFolder(p_objFolder);
        }

        public bool AddItem(Folder p_objFolder, CreateParams p_objParams)
        {
            IMailboxWriter objWriter = getWriter(p_objFolder);
            if (objWriter != null)
                return objWriter.AddItem(p_objFolder, p_objParams);
            ItemInfo objInfo = new ItemInfo();
            objInfo.Subject = p_objParams.objGenericMsgItem == null ? null : p_objParams.objGenericMsgItem.Subject;
            objInfo.FolderPath = p_objFolder.m_folderPath;
            objInfo.ErrorMsg = "No destination mailbox could be logged on to for " + p_objFolder.m_strMailboxName + ".";
            RaiseOnExportFailure(objInfo);
            return false;
        }

        /// <summary>
        /// The logged-on writer of the folder's mailbox; null when the mailbox is not mapped or its
        /// logon failed. EwsEngine keeps one session for all its instances, so a new writer logs on
        /// whenever the mailbox changes.
        /// </summary>
        private IMailboxWriter getWriter(Folder p_objFolder)
        {
            string strKey = p_objFolder.m_objFolderID.m_objMailboxId.m_strReaderID + "_" + p_objFolder.m_objFolderID.m_objMailboxId.m_strMailboxID;
            if (strKey == m_strCurrentKey)
                return m_objCurrentWriter;
            IMailboxWriter objWriter = null;
            ExchangeUserCredentials objCredentials = mailboxCredentials(strKey);
            if (objCredentials != null)
            {
                CreateMailboxWriterParams objParams = new CreateMailboxWriterParams();
                objParams.tempPath = m_strTempPath;
                objParams.userInfo = objCredentials;
                objWriter = new Office365Factory().CreateInstance(objParams);
            }
            if (objWriter != null)
            {
                objWriter.OnExportSuccess += RaiseOnExportSuccess;
                objWriter.OnExportFailure += RaiseOnExportFailure;
                objWriter.OnExportDriveFull += RaiseOnExportDriveFull;
            }
            m_strCurrentKey = strKey;
            m_objCurrentWriter = objWriter;
            return objWriter;
        }

        /// <summary>
        /// The saved Exchange or Office 365 credentials for the mailbox row of p_strKey: the row's
        /// destination mailbox, and its own account and password when there is no impersonation.
        /// </summary>
        private ExchangeUserCredentials mailboxCredentials(string p_strKey)
        {
            ExchangeUserCredentials objSaved = m_expAs == ExportAs.EXCHANGE ? GeneralSettings.m_objExchangeUserCredentials : GeneralSettings.m_objO365UserCredentials;
            DataTable dtMailboxInfo = GeneralSettings.m_dtMailboxInfo;
            if (objSaved == null || dtMailboxInfo == null || !dtMailboxInfo.Columns.Contains("ReaderId_MailboxId"))
                return null;
            foreach (DataRow dtRow in dtMailboxInfo.Rows)
            {
                if (!p_strKey.Equals(Convert.ToString(dtRow["ReaderId_MailboxId"])))
                    continue;
                string strMailbox = Convert.ToString(dtRow[2]);
                ExchangeUserCredentials objCredentials = new ExchangeUserCredentials();
                objCredentials.UserAdmin = objSaved.UserAdmin;
                objCredentials.ExchangeServerIP = objSaved.ExchangeServerIP;
                objCredentials.ExchangeActDirIP = objSaved.ExchangeActDirIP;
                objCredentials.ExchangeVersion = objSaved.ExchangeVersion;
                objCredentials.SearchInSubDomain = objSaved.SearchInSubDomain;
                objCredentials.UseImpersonation = m_expAs == ExportAs.EXCHANGE ? GeneralSettings.m_useImpersonationExch : GeneralSettings.m_UseImpersonationO365;
                objCredentials.SamAccountName = strMailbox;
                if (!objCredentials.UseImpersonation)
                {
                    string strPassword = dtMailboxInfo.Columns.Contains("Account Password") ? Convert.ToString(dtRow["Account Password"])
                        : objSaved.UserAdmin == null ? null : objSaved.UserAdmin.Password;
                    objCredentials.UserAdmin = new Credentials(strMailbox, strPassword);
                }
                return objCredentials;
            }
            return null;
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

        public void Release()
        {
            m_strCurrentKey = null;
            m_objCurrentWriter = null;
        }
    }
}
