/*
 * Writes mail attributes onto a directory user object that already exists, binding to it at the
 * given LDAP path with the administrator credentials. Success is reported only through the out
 * flag, never by an exception, and any failure is logged and leaves that flag false.
 */
using System;
using System.DirectoryServices;
using Logger;

namespace TORTEZA.ADExchangeManager
{
    /// <summary>
    /// Mail-enables a directory user: gives the user object at p_strUserPath a mailbox in the
    /// given mailbox store on the given Exchange server, through the directory (LDAP).
    /// </summary>
    public class CreateExchangeMailBox
    {
        public static ExceptionLogger m_objLogFile = new ExceptionLogger("");

        public void CreateMailBoxForUser(string p_strAdminUser, string p_strAdminPassword, string p_strUserPath,
                                         string p_strSamAccountName, string p_strSMTPAddress, string p_strMailStorePath,
                                         string p_strExchangeServerPath, out bool p_bMailboxCreated)
        {
            // Cleared first so that every path out of the method, including the catch, leaves the
            // flag assigned.
            p_bMailboxCreated = false;
            try
            {
                using (DirectoryEntry objUser = new DirectoryEntry(p_strUserPath, p_strAdminUser, p_strAdminPassword))
                {
                    objUser.Properties["mailNickname"].Value = p_strSamAccountName;
                    objUser.Properties["mail"].Value = p_strSMTPAddress;
                    // Assigning Value replaces the whole multi-valued list with this one address.
                    objUser.Properties["proxyAddresses"].Value = "SMTP:" + p_strSMTPAddress;
                    objUser.Properties["homeMDB"].Value = p_strMailStorePath;
                    objUser.Properties["msExchHomeServerName"].Value = p_strExchangeServerPath;
                    // Nothing reaches the directory until this call; if it throws, the flag stays
                    // false.
                    objUser.CommitChanges();
                }
                p_bMailboxCreated = true;
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, not its stack or type.
                m_objLogFile.LogError("CreateExchangeMailBox", "CreateMailBoxForUser", ex.Message);
            }
        }
    }
}
