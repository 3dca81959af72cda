using System;
using System.Configuration;
using System.DirectoryServices;
using System.IO;
using TORTEZA.Writer.SysWriterCommon;

namespace TORTEZA.ADExchangeManager
{
    /// <summary>
    /// Directory look-ups behind the mailbox checks of the export dialog. The directories themselves
    /// (Azure AD for Office 365, Active Directory for Exchange) are not here: this machine's stand-in
    /// is the local mailbox store whose folder the appSetting "MailboxStorePath" names (relative to
    /// the program folder). Each server is a folder in it, named after its host (Office 365:
    /// outlook.office365.com; Exchange: the server IP or name), holding Accounts.txt with one
    /// "address&lt;TAB&gt;password" a line: the accounts that server knows.
    /// </summary>
    public class ADOperations
    {
        public const string Office365Server = "outlook.office365.com";

        /// <summary>
        /// The account name, as the directory spells it, of the last mailbox found valid.
        /// </summary>
        private static string m_strTokenInfo = string.Empty;

        /// <summary>
        /// True when the user signs in with the password and the mailbox is an Office 365 account the
        /// user may open: its own, or any with impersonation.
        /// </summary>
        public bool ValidateOffice365EmailID(string p_strMailbox, string p_strUserName, string p_strPassword, bool p_blnImpersonation)
        {
            return ValidateEmailID(Office365Server, p_strMailbox, p_strUserName, p_strPassword, p_blnImpersonation);
        }

        /// <summary>
        /// The same check against the Exchange server at p_strServer.
        /// </summary>
        public bool ValidateExchangeEmailID(string p_strServer, string p_strMailbox, string p_strUserName, string p_strPassword, bool p_blnImpersonation)
        {
            return ValidateEmailID(p_strServer, p_strMailbox, p_strUserName, p_strPassword, p_blnImpersonation);
        }

        /// <summary>
        /// Creates the directory user p_objUserMailbox.UserObj names in the Users container of its
        /// domain (serverless binding, as p_objUserMailbox.UserAdmin); p_objUser is the new entry.
        /// </summary>
        public bool AddUser(CreateExchUserAndMailbox p_objUserMailbox, out DirectoryEntry p_objUser)
        {
            p_objUser = null;
            try
            {
                ExchangeUser l_objUser = p_objUserMailbox.UserObj;
                string l_strDomainDN = "DC=" + l_objUser.domainName.Replace(".", ",DC=");
                DirectoryEntry l_objUsers = new DirectoryEntry("LDAP://CN=Users," + l_strDomainDN, p_objUserMailbox.UserAdmin.UserName, p_objUserMailbox.UserAdmin.Password);
                DirectoryEntry l_objEntry = l_objUsers.Children.Add("CN=" + l_objUser.SamAccountName, "user");
                l_objEntry.Properties["sAMAccountName"].Value = l_objUser.SamAccountName;
                l_objEntry.Properties["userPrincipalName"].Value = l_objUser.SamAccountName + "@" + l_objUser.domainName;
                l_objEntry.CommitChanges();
                p_objUser = l_objEntry;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public string GetTokenInfo()
        {
            return m_strTokenInfo;
        }

        private static bool ValidateEmailID(string p_strServer, string p_strMailbox, string p_strUserName, string p_strPassword, bool p_blnImpersonation)
        {
            if (string.IsNullOrEmpty(p_strServer) || string.IsNullOrEmpty(p_strMailbox) || string.IsNullOrEmpty(p_strUserName))
                return false;
            string l_strAccounts = Path.Combine(StorePath(), p_strServer, "Accounts.txt");
            if (!File.Exists(l_strAccounts))
                return false;
            string l_strMailbox = null;
            bool l_blnSignedIn = false;
            foreach (string l_strLine in File.ReadAllLines(l_strAccounts))
            {
                string[] l_strParts = l_strLine.Split('\t');
                if (l_strParts.Length < 2)
                    continue;
                string l_strAddress = l_strParts[0].Trim();
                if (string.Equals(l_strAddress, p_strUserName.Trim(), StringComparison.OrdinalIgnoreCase) && l_strParts[1] == p_strPassword)
                    l_blnSignedIn = true;
                if (string.Equals(l_strAddress, p_strMailbox.Trim(), StringComparison.OrdinalIgnoreCase))
                    l_strMailbox = l_strAddress;
            }
            if (!l_blnSignedIn || l_strMailbox == null)
                return false;
            if (!p_blnImpersonation && !string.Equals(l_strMailbox, p_strUserName.Trim(), StringComparison.OrdinalIgnoreCase))
                return false;
            m_strTokenInfo = l_strMailbox;
            return true;
        }

        private static string StorePath()
        {
            string l_strPath = ConfigurationManager.AppSettings["MailboxStorePath"];
            if (string.IsNullOrEmpty(l_strPath))
                l_strPath = "MailboxStore";
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(ADOperations).Assembly.Location), l_strPath));
        }
    }
}
