/*
 * Builds an ExchangeEwsWriter for an export run from CreateMailboxWriterParams. It checks the
 * parameters and temp path, then branches on the runtime type of userInfo: a
 * CreateExchUserAndMailbox adds an Active Directory user and creates its mailbox, and
 * ExchangeUserCredentials log the new writer on to its mailbox. A failed check, exception or logon
 * yields null. With no userInfo, an unmatched type or the mailbox-creation branch, the writer
 * comes back without a logon.
 */
using System;
using System.IO;
using System.DirectoryServices;
using System.Windows.Forms;
using Independentsoft.Exchange;
using Logger;
using TORTEZA.ADExchangeManager;
using TORTEZA.Writer;
using TORTEZA.Writer.IMailboxWriter;
using TORTEZA.Writer.SysWriterCommon;

namespace TORTEZA.ExchangeEwsWriter
{
    public class Office365Factory : IMailboxWriterFactory
    {
        /// <summary>
        /// Static, so every factory instance writes to the same logger.
        /// </summary>
        public static ExceptionLogger m_objLogFile = new ExceptionLogger("");

        private EwsEngine m_ewsEngine;
        public event ExportDriveFull OnExportDriveFull;
        public event ExportFailure OnExportFailure;
        public event ExportSuccess OnExportSuccess;
        public event ExportFileNameChanged onExportFileNameChanged;

        internal Guid m_writerGUID;
        private string m_tempPath;

        public override TORTEZA.Writer.IMailboxWriter.IMailboxWriter CreateInstance(CreateMailboxWriterParams p_objCreateParam)
        {
            ExchangeEwsWriter o365Instance = null;
            try
            {
                // These throws land in the catch below, so the caller gets null rather than an
                // exception.
                if (p_objCreateParam == null)
                    throw new Exception("CreateMailboxWriterParams is null");
                if (String.IsNullOrEmpty(p_objCreateParam.tempPath))
                    throw new Exception("temp storage path is empty");
                o365Instance = new ExchangeEwsWriter(p_objCreateParam.tempPath, true);
                if (p_objCreateParam.userInfo != null)
                {
                    // Matching is on the exact full type name, upper-cased, so a subclass of
                    // either type reaches the default case and gets a writer that is not logged
                    // on.
                    switch (p_objCreateParam.userInfo.GetType().ToString().ToUpperInvariant())
                    {
                        case "TORTEZA.WRITER.SYSWRITERCOMMON.CREATEEXCHUSERANDMAILBOX":
                            m_objLogFile.LogError("ExchangeFactory", "CreateInstance", "Create mailbox");
                            
                            DirectoryEntry userObj = null;
                            CreateExchUserAndMailbox objUserMailbox = p_objCreateParam.userInfo as CreateExchUserAndMailbox;
                            // AddUser must both succeed and hand back the DirectoryEntry, whose
                            // Path names the user for CreateMailBoxForUser.
                            if (objUserMailbox != null && new ADOperations().AddUser(objUserMailbox, out userObj)
                                && userObj != null)
                            {
                                bool bMailboxcreated = false;
                                CreateExchangeMailBox pCreateMB = new CreateExchangeMailBox();
                                string userPath = userObj.Path;

                                String address = objUserMailbox.UserObj.SamAccountName + "@" + objUserMailbox.UserObj.domainName;
                                pCreateMB.CreateMailBoxForUser(
                                                                objUserMailbox.UserAdmin.UserName,
                                                                objUserMailbox.UserAdmin.Password,
                                                                userPath,
                                                                objUserMailbox.UserObj.SamAccountName,
                                                                address, objUserMailbox.UserObj.pathOfMailStore,
                                                                objUserMailbox.UserObj.MSExchangeServerPath,
                                                                out bMailboxcreated);
                            }
                            // The writer returned after this break has not logged on to any
                            // mailbox.
                            break;
                        case "TORTEZA.WRITER.SYSWRITERCOMMON.EXCHANGEUSERCREDENTIALS":
                            ExchangeUserCredentials creds = p_objCreateParam.userInfo as ExchangeUserCredentials;
                            if (creds != null)
                            {
                                // UseImpersonation picks the writer's Office 365 logon as the
                                // admin impersonating the account, or with the account's own
                                // credentials.
                                if (o365Instance.LoginO365MailBox(creds, creds.UseImpersonation))
                                    return o365Instance;
                                // Clearing the writer makes the method return null after the
                                // failed logon.
                                o365Instance = null;
                                m_objLogFile.LogError("ExchangeFactory", "CreateInstance", "Logon failed");
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception expCreate)
            {
                m_objLogFile.LogError("ExchangeFactory", "CreateInstance", expCreate.Message);
                m_objLogFile.LogError("ExchangeFactory", "CreateInstance", expCreate.StackTrace);
                o365Instance = null;
            }
            return o365Instance;
        }
    }
}
