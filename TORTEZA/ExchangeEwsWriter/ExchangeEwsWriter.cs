using System;
using System.Collections.Generic;
using Independentsoft.Exchange;
using Logger;
using TORTEZA.DalvoNix;
using TORTEZA.Writer;
using TORTEZA.Writer.IMailboxWriter;
using TORTEZA.Writer.SysWriterCommon;

namespace TORTEZA.ExchangeEwsWriter
{
    /// <summary>
    /// Writes folders and items into one live Exchange or Office 365 mailbox through EwsEngine.
    /// Office365Factory creates it and logs it on; the export run then calls AddFolder and AddItem.
    /// </summary>
    public class ExchangeEwsWriter : TORTEZA.Writer.IMailboxWriter.IMailboxWriter
    {
        public static ExceptionLogger m_objLogFile = new ExceptionLogger("");

        private EwsEngine m_ewsEngine;
        internal Guid m_writerGUID;
        private Dictionary<string, FolderId> m_objFolderColl = new Dictionary<string, FolderId>();

        public ExchangeEwsWriter(string p_strTempPath, bool p_IsOffice365)
        {
            m_writerGUID = Guid.NewGuid();
            m_ewsEngine = new EwsEngine(p_strTempPath, p_IsOffice365);
        }

        /// <summary>
        /// Logs on to the mailbox the credentials name. Credentials with an Exchange server address
        /// (live Exchange) log on to that server; the others log on to Office 365, as the admin
        /// impersonating SamAccountName, or with the account's own credentials.
        /// </summary>
        public bool LoginO365MailBox(ExchangeUserCredentials p_objCredentials, bool p_ISOffice365UserImpersonation)
        {
            bool bLogon = false;
            try
            {
                if (!String.IsNullOrEmpty(p_objCredentials.ExchangeServerIP))
                    bLogon = m_ewsEngine.LogOnToExchMailBox(p_objCredentials);
                else if (p_ISOffice365UserImpersonation)
                    bLogon = m_ewsEngine.LoginO365MailBox(p_objCredentials);
                else
                    bLogon = m_ewsEngine.LoginO365MailBox(p_objCredentials, false);
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("ExchangeEwsWriter", "LoginO365MailBox", ex.Message);
            }
            return bLogon;
        }

        #region IMailboxWriter

        public event ExportDriveFull OnExportDriveFull;
        public event ExportFailure OnExportFailure;
        public event ExportSuccess OnExportSuccess;

        /// <summary>
        /// Finds or creates the folder's path in the mailbox and keeps its id for the folder's items.
        /// </summary>
        public bool AddFolder(TORTEZA.DalvoNix.Folder p_objFolder)
        {
            bool bFlag = false;
            try
            {
                if (p_objFolder == null || String.IsNullOrEmpty(p_objFolder.m_folderPath))
                    return bFlag;
                if (m_ewsEngine.AddFolder(p_objFolder))
                {
                    m_objFolderColl[p_objFolder.m_folderPath] = m_ewsEngine.getFolder();
                    bFlag = true;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("ExchangeEwsWriter", "AddFolder", ex.Message);
            }
            return bFlag;
        }

        /// <summary>
        /// Writes one item into its folder (added first when the export run did not) and reports
        /// the result through OnExportSuccess or OnExportFailure.
        /// </summary>
        public bool AddItem(TORTEZA.DalvoNix.Folder p_objFolder, CreateParams p_objParams)
        {
            bool bFlag = false;
            ItemInfo objItemInfo = new ItemInfo();
            objItemInfo.ReaderID = m_writerGUID.ToString();
            try
            {
                if (p_objFolder == null || p_objParams == null || p_objParams.objGenericMsgItem == null)
                    return bFlag;
                FolderId folderID = null;
                if (!m_objFolderColl.TryGetValue(p_objFolder.m_folderPath, out folderID) && AddFolder(p_objFolder))
                    folderID = m_objFolderColl[p_objFolder.m_folderPath];
                if (folderID != null)
                    bFlag = m_ewsEngine.addItem(folderID, p_objParams.objGenericMsgItem, ref objItemInfo);
                if (m_ewsEngine.MailBoxSizeExceed)
                    RaiseOnExportDriveFull();
            }
            catch (Exception ex)
            {
                objItemInfo.ErrorMsg = ex.Message;
                m_objLogFile.LogError("ExchangeEwsWriter", "AddItem", ex.Message);
            }
            if (bFlag)
                RaiseOnExportSuccess(objItemInfo);
            else
                RaiseOnExportFailure(objItemInfo);
            return bFlag;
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

        #endregion
    }
}
