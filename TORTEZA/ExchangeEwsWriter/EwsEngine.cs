using TORTEZA.Writer.SysWriterCommon;
using Independentsoft.Exchange;
using Independentsoft.Exchange.Autodiscover;
using Logger;
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using TORTEZA.MessagingHelper;


namespace TORTEZA.ExchangeEwsWriter
{
    internal partial class EwsEngine
    {

        private String m_tempPath;


        private static Independentsoft.Exchange.FolderId m_DestinationFolderID;


        private static Independentsoft.Exchange.FolderId m_currentFolderId = null;

        private static Independentsoft.Exchange.FolderId m_tempFolderID;

        private static int m_Index;

        private static bool m_repeatAppintment = false;


        public static Logger.ExceptionLogger m_objLogFile;
        String pattern = "";
        String replacement = "";

        internal int m_RetryCount = 1;
        private MailManipulator f_objHelper = new MailManipulator();
        private Chilkat.Email f_objChilkatMail = new Chilkat.Email();

        private string m_strInvalidCharacters;

        internal bool MailBoxSizeExceed;
        private Object m_objLockObj = new Object();  

        private Regex regEx;


        internal Independentsoft.Exchange.FolderId m_saveMailInFolder;

        private NetworkCredential m_networkCredentials;

        IList<Independentsoft.Exchange.DayOfWeek> m_days;


        private static Service m_services;
        private static GetServerTimeZonesResponse m_TZresponse;
        private String m_exchangeLink = "";
        private bool m_bExchLogon = false;



        private string searchFilter;

        Dictionary<string, Independentsoft.Exchange.FolderId> m_objFolderColl = new Dictionary<string, FolderId>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal EwsEngine(string p_tempPath)
        {
            m_tempPath = p_tempPath;
            System.Windows.Forms.Application.EnableVisualStyles();

            m_strInvalidCharacters = new string(Path.GetInvalidPathChars());

            m_strInvalidCharacters = m_strInvalidCharacters.Replace("<", "");
            m_strInvalidCharacters = m_strInvalidCharacters.Replace(">", "");
            m_strInvalidCharacters = m_strInvalidCharacters.Replace("\n", "");
            m_strInvalidCharacters = @"[" + m_strInvalidCharacters + @"]";

            regEx = new Regex(m_strInvalidCharacters);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        internal EwsEngine(string p_tempPath,bool p_IsOffice365)
        {
            m_tempPath = p_tempPath;
            System.Windows.Forms.Application.EnableVisualStyles();

            m_strInvalidCharacters = new string(Path.GetInvalidPathChars());

            m_strInvalidCharacters = m_strInvalidCharacters.Replace("<", "");
            m_strInvalidCharacters = m_strInvalidCharacters.Replace(">", "");
            m_strInvalidCharacters = m_strInvalidCharacters.Replace("\n", "");
            if (p_IsOffice365 == false)
            {
                m_strInvalidCharacters = @"[" + m_strInvalidCharacters + @"]";
            }
            else
            {
                m_strInvalidCharacters = @"[" + m_strInvalidCharacters + @"]";
            }

            regEx = new Regex(m_strInvalidCharacters);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool LogOnToExchMailBox(ExchangeUserCredentials p_ExchangeUserCredentials)
        {
            String f_userSMTPaddress = null;
            m_bExchLogon = false;
            if (!string.IsNullOrEmpty(p_ExchangeUserCredentials.SamAccountName))
            {
                f_userSMTPaddress = p_ExchangeUserCredentials.SamAccountName;
            }
            else
            {
                f_userSMTPaddress = getUserSMTPAddress(p_ExchangeUserCredentials);
            }
            m_objLogFile.LogError("f_userSMTPaddress : " + f_userSMTPaddress, "", "");

            string UserName = p_ExchangeUserCredentials.UserAdmin.UserName;
            string Password = p_ExchangeUserCredentials.UserAdmin.Password;
            string ExchangeServer = p_ExchangeUserCredentials.ExchangeServerIP;
            string ExchangeVersion = p_ExchangeUserCredentials.ExchangeVersion.ToString();
            m_networkCredentials = new System.Net.NetworkCredential(UserName, Password);

            m_exchangeLink = "https://";

            m_exchangeLink = m_exchangeLink + ExchangeServer + "/ews/Exchange.asmx";
            try
            {
                m_services = new Independentsoft.Exchange.Service(m_exchangeLink, m_networkCredentials);

                if (p_ExchangeUserCredentials.UseImpersonation == true)
                {
                    m_services.ExchangeImpersonation = new Identity(f_userSMTPaddress);
                }
                switch (ExchangeVersion)
                {
                    case "Exchange2013":
                        m_objLogFile.LogError("1 : Server Version 13", "", "");
                        m_services.RequestServerVersion = Independentsoft.Exchange.RequestServerVersion.Exchange2013;
                        break;

                    case "Exchange2010":
                        m_services.RequestServerVersion = Independentsoft.Exchange.RequestServerVersion.Exchange2010;
                        break;
                    case "Exchange2007":
                        m_services.RequestServerVersion = Independentsoft.Exchange.RequestServerVersion.Exchange2007SP1;
                        break;
                    case "Exchange2016":
                        m_objLogFile.LogError("Server Version 16", "", "");
                        m_services.RequestServerVersion = Independentsoft.Exchange.RequestServerVersion.Exchange2016;
                        break;
                    default:
                        m_objLogFile.LogError("2 : Server Version 13", "", "");
                        m_services.RequestServerVersion = Independentsoft.Exchange.RequestServerVersion.Exchange2013;
                        break;
                }

                try
                {
                    Independentsoft.Exchange.FindFolderResponse RootFolder = null;
                    RootFolder = m_services.FindFolder(Independentsoft.Exchange.StandardFolder.MailboxRoot, Independentsoft.Exchange.FolderQueryTraversal.Shallow);
                    m_bExchLogon = true;
                }
                catch (Exception)
                {
                    m_bExchLogon = false;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("LogOnToExchMailBox", "LogOnToExchMailBox", ex.Message);
                m_objLogFile.LogError("LogOnToExchMailBox", "LogOnToExchMailBox", ex.StackTrace);
            }
            return m_bExchLogon;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool LoginO365MailBox(ExchangeUserCredentials p_ExchangeUserCredentials)
        {
            m_bExchLogon = false;
            try
            {
                string UserName = p_ExchangeUserCredentials.SamAccountName;
                string Password = p_ExchangeUserCredentials.UserAdmin.Password;
                string UserPassword = p_ExchangeUserCredentials.UserAdmin.UserName;
                string ExchangeServer = p_ExchangeUserCredentials.ExchangeServerIP;
                m_networkCredentials = new System.Net.NetworkCredential(UserPassword, Password);

                AutodiscoverService f_objAutoDiscover = new AutodiscoverService(@"https://autodiscover-s.outlook.com/Autodiscover/Autodiscover.xml", m_networkCredentials);
                IList<UserSettingName> m_userSettingsLIst = new List<UserSettingName>();
                m_userSettingsLIst.Add(UserSettingName.InternalEwsUrl);
                GetUserSettingsResponse f_userSettingResult = f_objAutoDiscover.GetUserSettings(UserPassword, m_userSettingsLIst);
                if (f_userSettingResult.UserResponses.Count > 0)
                {
                    if (f_userSettingResult.UserResponses[0].UserSettings[UserSettingName.InternalEwsUrl] != null)
                    {
                        m_services = new Service(@"https://outlook.office365.com/EWS/Exchange.asmx", m_networkCredentials);

                        m_services.RequestServerVersion = Independentsoft.Exchange.RequestServerVersion.Exchange2013;
                        m_services.ExchangeImpersonation = new Identity(UserName);
                        try
                        {
                            Independentsoft.Exchange.FindFolderResponse RootFolder = null;
                            RootFolder = m_services.FindFolder(Independentsoft.Exchange.StandardFolder.MailboxRoot, Independentsoft.Exchange.FolderQueryTraversal.Shallow);
                            m_bExchLogon = true;
                        }
                        catch (Exception)
                        {
                            m_bExchLogon = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("EwsEngine", "LoginO365MailBox", ex.Message);
                m_objLogFile.LogError("EwsEngine", "LoginO365MailBox", ex.StackTrace);
                return false;
            }
            return m_bExchLogon;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool LoginO365MailBox(ExchangeUserCredentials p_ExchangeUserCredentials, bool p_ISOffice365UserImpersonation)
        {
            m_bExchLogon = false;
            try
            {
                string AdminUserName = p_ExchangeUserCredentials.UserAdmin.UserName;
                string Password = p_ExchangeUserCredentials.UserAdmin.Password;
                m_networkCredentials = new System.Net.NetworkCredential(AdminUserName, Password);

                AutodiscoverService f_objAutoDiscover = new AutodiscoverService(@"https://autodiscover-s.outlook.com/Autodiscover/Autodiscover.xml", m_networkCredentials);
                IList<UserSettingName> m_userSettingsLIst = new List<UserSettingName>();
                m_userSettingsLIst.Add(UserSettingName.InternalEwsUrl);
                GetUserSettingsResponse f_userSettingResult = f_objAutoDiscover.GetUserSettings(AdminUserName, m_userSettingsLIst);
                if (f_userSettingResult.UserResponses.Count > 0)
                {
                    if (f_userSettingResult.UserResponses[0].UserSettings[UserSettingName.InternalEwsUrl] != null)
                    {
                        m_services = new Service(@"https://outlook.office365.com/EWS/Exchange.asmx", m_networkCredentials);

                        if (p_ISOffice365UserImpersonation == true)
                        {
                            m_services.ExchangeImpersonation = new Identity(p_ExchangeUserCredentials.SamAccountName);
                        }
                        m_services.RequestServerVersion = Independentsoft.Exchange.RequestServerVersion.Exchange2013;
                        try
                        {
                            Independentsoft.Exchange.FindFolderResponse RootFolder = null;
                            RootFolder = m_services.FindFolder(Independentsoft.Exchange.StandardFolder.MailboxRoot, Independentsoft.Exchange.FolderQueryTraversal.Shallow);
                            m_bExchLogon = true;
                        }
                        catch (Exception)
                        {
                            m_bExchLogon = false;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("EwsEngine", "LoginO365MailBox", ex.Message);
                m_objLogFile.LogError("EwsEngine", "LoginO365MailBox", ex.StackTrace);
                return false;
            }
            return m_bExchLogon;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public String getUserSMTPAddress(ExchangeUserCredentials p_ExchangeUserCredentials)
        {
            String m_userSMTPaddress = null;
            string SamAccountName = p_ExchangeUserCredentials.SamAccountName;
            string UserName = p_ExchangeUserCredentials.UserAdmin.UserName;
            string Password = p_ExchangeUserCredentials.UserAdmin.Password;
            string ExchangeActDirIP = p_ExchangeUserCredentials.ExchangeActDirIP;


            string m_objectPath = "LDAP://";
            m_objectPath += ExchangeActDirIP;
            try
            {
                DirectoryEntry entry = new DirectoryEntry(m_objectPath, UserName, Password);

                DirectorySearcher mySearcher = new DirectorySearcher("(&(mailnickname=*)(objectCategory=person))");

                mySearcher.SearchRoot = entry;
                mySearcher.SearchScope = System.DirectoryServices.SearchScope.Subtree;
                SearchResultCollection resultCol = mySearcher.FindAll();
                foreach (SearchResult searchResultuser in resultCol)
                {
                    ResultPropertyCollection rpCol = searchResultuser.Properties;
                    var fullName = rpCol["name"];
                    ResultPropertyValueCollection emails = rpCol["proxyAddresses"];
                    var alias = rpCol["legacyExchangeDN"];
                    var samaccountname = rpCol["samaccountname"];
                    if (string.Compare("SMTP:" + SamAccountName, emails[0].ToString(), true) == 0)
                    {
                        for (int i = 0; i < emails.Count; i++)
                        {
                            if (emails[i].ToString().StartsWith("SMTP:"))
                            {
                                if (emails[i].ToString().Contains(":"))
                                {
                                    m_userSMTPaddress = emails[i].ToString().Substring((emails[i].ToString().IndexOf(":") + 1), (emails[i].ToString().Length - (emails[i].ToString().IndexOf(":") + 1)));
                                    return m_userSMTPaddress;
                                }
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("getUserSMTPAddress", "getUserSMTPAddress", ex.Message);
                m_objLogFile.LogError("getUserSMTPAddress", "getUserSMTPAddress", ex.StackTrace);
            }


            try
            {
                if ((m_userSMTPaddress == null) || (m_userSMTPaddress == ""))
                {
                    m_objLogFile.LogError("EwsEngine", "->getUserSMTPAddress(): +  second Try ", "");

                    DirectoryEntry entry1 = new DirectoryEntry(m_objectPath, UserName, Password);
                    DirectorySearcher mySearcher1 = new DirectorySearcher(entry1, @"(&(objectClass=USER)(sAMAccountName=" + EscapeLdapFilterValue(SamAccountName) + "))");
                    mySearcher1.SearchScope = System.DirectoryServices.SearchScope.Subtree;
                    SearchResult result = mySearcher1.FindOne();
                    DirectoryEntry objUserActiveDirectory = result.GetDirectoryEntry();
                    string sName = null;
                    if (objUserActiveDirectory.Properties["sAMAccountName"].Value != null)
                    {
                        sName = objUserActiveDirectory.Properties["sAMAccountName"].Value.ToString();
                    }
                    if (!string.IsNullOrEmpty(sName) && sName.ToUpper() == SamAccountName.ToUpper())
                    {
                        m_userSMTPaddress = objUserActiveDirectory.Properties["mail"].Value.ToString();
                    }


                }
                else
                {
                    m_objLogFile.LogError("EwsEngine", "->getUserSMTPAddress(): +   User SMTP Found", m_userSMTPaddress);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("getUserSMTPAddress", "getUserSMTPAddress", ex.Message);
                m_objLogFile.LogError("getUserSMTPAddress", "getUserSMTPAddress", ex.StackTrace);
            }
            return m_userSMTPaddress;
        }

        private static string EscapeLdapFilterValue(string p_value)
        {
            if (string.IsNullOrEmpty(p_value))
            {
                return p_value;
            }
            return p_value.Replace("\\", "\\5c").Replace("*", "\\2a").Replace("(", "\\28").Replace(")", "\\29").Replace("\0", "\\00");
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool RedirectionUrlValidationCallback(string redirectionUrl)
        {
            bool result = false;

            Uri redirectionUri = new Uri(redirectionUrl);
            if (redirectionUri.Scheme == "https")
            {
                result = true;
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Independentsoft.Exchange.Folder getFolder(TORTEZA.DalvoNix.Folder p_objFolder)
        {
            Independentsoft.Exchange.Folder m_folder = null;
            Independentsoft.Exchange.FolderId m_Id = null;
            IList<PropertyPath> m_propertiesList = new List<PropertyPath>();
            Independentsoft.Exchange.FindFolderResponse m_Result = null;
            Independentsoft.Exchange.FolderId m_parentFolderId = null;
            bool found = false;
            string[] subfolders = null;
            string m_FolderName = string.Empty;
            Int32 j = 0;

            try
            {

                m_propertiesList.Add(FolderPropertyPath.FolderId);

                char[] m_charSeperator = new char[] { '\\' };
                subfolders = p_objFolder.m_folderPath.Split(m_charSeperator, StringSplitOptions.RemoveEmptyEntries);

                for (j = 0; j < subfolders.Length; j++)
                {
                    String folderName = subfolders[j];
                    found = false;

                    m_Id = null;

                    if (folderName.Length > 255)
                    {
                        folderName = folderName.Substring(0, 255);
                    }

                    if (m_parentFolderId != null)
                    {
                        try
                        {
                            m_Result = m_services.FindFolder(m_parentFolderId, Independentsoft.Exchange.FolderQueryTraversal.Shallow);
                        }
                        catch (Exception ex)
                        {
                            m_objLogFile.LogError("EwsEngine", "getFolder", ex.Message);
                            m_objLogFile.LogError("EwsEngine", "getFolder", ex.StackTrace);
                        }
                    }
                    else
                    {
                        try
                        {
                            m_Result = m_services.FindFolder(Independentsoft.Exchange.StandardFolder.MailboxRoot, Independentsoft.Exchange.FolderQueryTraversal.Shallow);
                        }
                        catch (Exception ex)
                        {
                            m_objLogFile.LogError("EwsEngine", "getFolder", ex.Message);
                            m_objLogFile.LogError("EwsEngine", "getFolder", ex.StackTrace);
                        }
                    }
                    foreach (char c in System.IO.Path.GetInvalidPathChars())
                    {
                        folderName = folderName.Replace(c, '_');
                    }
                    folderName = folderName.Trim();

                    for (int i = 0; i < m_Result.Folders.Count; i++)
                    {
                        if ((folderName.Equals(m_Result.Folders[i].DisplayName, StringComparison.OrdinalIgnoreCase)))
                        {

                            m_Id = m_Result.Folders[i].FolderId;
                            m_folder = m_Result.Folders[i];
                            m_parentFolderId = m_Id;

                            found = true;

                            break;
                        }
                    }

                    if (!found)
                    {
                        if (j == subfolders.Length - 1)
                        {
                            switch (p_objFolder.m_FolderType)
                            {
                                case DalvoNix.FolderType.Calendar:

                                    m_FolderName = subfolders[j];
                                    foreach (char c in System.IO.Path.GetInvalidPathChars())
                                    {
                                        m_FolderName = m_FolderName.Replace(c, '_');
                                    }
                                    m_FolderName = m_FolderName.Trim();

                                    if (m_Id == null)
                                    {
                                        m_folder = new Independentsoft.Exchange.CalendarFolder(m_FolderName);
                                        if (m_parentFolderId == null)
                                        {
                                            m_Id = m_services.CreateFolder(m_folder, Independentsoft.Exchange.StandardFolder.Calendar);
                                        }
                                        else
                                        {
                                            m_Id = m_services.CreateFolder(m_folder, m_parentFolderId);
                                        }
                                    }
                                    break;
                                case DalvoNix.FolderType.Contacts:
                                    m_FolderName = subfolders[j];
                                    foreach (char c in System.IO.Path.GetInvalidPathChars())
                                    {
                                        m_FolderName = m_FolderName.Replace(c, '_');
                                    }
                                    m_FolderName = m_FolderName.Trim();

                                    if (m_Id == null)
                                    {
                                        m_folder = new Independentsoft.Exchange.ContactsFolder(m_FolderName);

                                        if (m_parentFolderId == null)
                                        {
                                            m_Id = m_services.CreateFolder(m_folder, Independentsoft.Exchange.StandardFolder.Contacts);
                                        }
                                        else
                                        {
                                            m_Id = m_services.CreateFolder(m_folder, m_parentFolderId);
                                        }
                                    }
                                    break;
                                case DalvoNix.FolderType.Journal:
                                    m_FolderName = subfolders[j];
                                    foreach (char c in System.IO.Path.GetInvalidPathChars())
                                    {
                                        m_FolderName = m_FolderName.Replace(c, '_');
                                    }
                                    m_FolderName = m_FolderName.Trim();
                                    if (m_Id == null)
                                    {
                                        m_folder = new Independentsoft.Exchange.Folder(m_FolderName, Independentsoft.Exchange.FolderClass.JournalFolder);

                                        if (m_parentFolderId == null)
                                        {
                                            m_Id = m_services.CreateFolder(m_folder, Independentsoft.Exchange.StandardFolder.Journal);
                                        }
                                        else
                                        {
                                            m_Id = m_services.CreateFolder(m_folder, m_parentFolderId);
                                        }
                                    }
                                    break;
                                case DalvoNix.FolderType.Note:
                                case DalvoNix.FolderType.Mail:
                                    if (p_objFolder.m_FolderType != DalvoNix.FolderType.Mail)
                                    {
                                        m_FolderName = subfolders[j];
                                        foreach (char c in System.IO.Path.GetInvalidPathChars())
                                        {
                                            m_FolderName = m_FolderName.Replace(c, '_');
                                        }
                                        m_FolderName = m_FolderName.Trim();
                                        if (m_Id == null)
                                        {
                                            m_folder = new Independentsoft.Exchange.Folder(m_FolderName, Independentsoft.Exchange.FolderClass.MailFolder);
                                            try
                                            {
                                                if (m_parentFolderId == null)
                                                {
                                                    m_Id = m_services.CreateFolder(m_folder, Independentsoft.Exchange.StandardFolder.MailboxRoot);
                                                }
                                                else
                                                {
                                                    m_Id = m_services.CreateFolder(m_folder, m_parentFolderId);
                                                }
                                            }
                                            catch (Exception)
                                            {

                                            }
                                        }
                                        break;
                                    }

                                    m_FolderName = subfolders[j];
                                    foreach (char c in System.IO.Path.GetInvalidPathChars())
                                    {
                                        m_FolderName = m_FolderName.Replace(c, '_');
                                    }
                                    m_FolderName = m_FolderName.Trim();
                                    if (m_Id == null)
                                    {
                                        m_folder = new Independentsoft.Exchange.Folder(m_FolderName, Independentsoft.Exchange.FolderClass.NoteFolder);
                                        if (m_parentFolderId == null)
                                        {
                                            m_Id = m_services.CreateFolder(m_folder, Independentsoft.Exchange.StandardFolder.MailboxRoot);
                                        }
                                        else
                                        {
                                            m_Id = m_services.CreateFolder(m_folder, m_parentFolderId);
                                        }
                                    }
                                    break;
                                case DalvoNix.FolderType.Task:
                                    m_FolderName = subfolders[j];
                                    foreach (char c in System.IO.Path.GetInvalidPathChars())
                                    {
                                        m_FolderName = m_FolderName.Replace(c, '_');
                                    }
                                    m_FolderName = m_FolderName.Trim();
                                    if (m_Id == null)
                                    {
                                        m_folder = new Independentsoft.Exchange.TasksFolder(m_FolderName);
                                        if (m_parentFolderId == null)
                                        {
                                            m_Id = m_services.CreateFolder(m_folder, Independentsoft.Exchange.StandardFolder.Tasks);
                                        }
                                        else
                                        {
                                            m_Id = m_services.CreateFolder(m_folder, m_parentFolderId);
                                        }
                                    }
                                    break;
                                case DalvoNix.FolderType.Other:
                                    if (m_Id != null)
                                    {
                                        break;
                                    }

                                    m_FolderName = subfolders[j];
                                    foreach (char c in System.IO.Path.GetInvalidPathChars())
                                    {
                                        m_FolderName = m_FolderName.Replace(c, '_');
                                    }
                                    m_FolderName = m_FolderName.Trim();

                                    m_folder = new Independentsoft.Exchange.Folder(m_FolderName, Independentsoft.Exchange.FolderClass.MailFolder);
                                    if (m_parentFolderId == null)
                                    {
                                        m_Id = m_services.CreateFolder(m_folder, Independentsoft.Exchange.StandardFolder.MailboxRoot);
                                    }
                                    else
                                    {
                                        m_Id = m_services.CreateFolder(m_folder, m_parentFolderId);
                                    }
                                    break;

                            }
                        }
                        else
                        {

                            if (m_Id == null)
                            {
                                m_FolderName = subfolders[j];
                                foreach (char c in System.IO.Path.GetInvalidPathChars())
                                {
                                    m_FolderName = m_FolderName.Replace(c, '_');
                                }
                                m_FolderName = m_FolderName.Trim();
                                m_folder = new Independentsoft.Exchange.Folder(m_FolderName, Independentsoft.Exchange.FolderClass.MailFolder);
                                if (m_parentFolderId == null)
                                {
                                    m_Id = m_services.CreateFolder(m_folder, Independentsoft.Exchange.StandardFolder.MailboxRoot);
                                }
                                else
                                {
                                    m_Id = m_services.CreateFolder(m_folder, m_parentFolderId);
                                }
                            }
                        }
                        m_parentFolderId = m_Id;
                    }
                }

                m_folder = m_services.GetFolder(m_Id, m_propertiesList);

                m_tempFolderID = m_folder.FolderId;

                m_DestinationFolderID = m_tempFolderID;
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("EwsEngine", "getFolder", ex.Message);
                m_objLogFile.LogError("EwsEngine", "getFolder", ex.StackTrace);
            }
            return m_folder;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Independentsoft.Exchange.FolderId getFolder()
        {
            IList<PropertyPath> m_propertiesList = new List<PropertyPath>();

            m_propertiesList.Add(FolderPropertyPath.FolderId);
            try
            {
                if (m_tempFolderID != null)
                {
                    m_DestinationFolderID = m_services.GetFolder(m_tempFolderID, m_propertiesList).FolderId;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("EwsEngine", "getFolder", ex.Message);
                m_objLogFile.LogError("EwsEngine", "getFolder", ex.StackTrace);
            }
            finally
            {

            }
            return m_DestinationFolderID;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Independentsoft.Exchange.FolderId getFolderID(string p_folderPath)
        {
            Independentsoft.Exchange.FolderId m_folder = null;
            try
            {
                foreach (char c in Path.GetInvalidPathChars())
                {
                    if (c != '\\')
                    {
                        p_folderPath = p_folderPath.Replace(c, '_');
                    }
                }
                if (m_objFolderColl.ContainsKey(p_folderPath))
                {
                    m_folder = m_objFolderColl[p_folderPath];
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("EwsEngine", "getFolderID", ex.Message);
                m_objLogFile.LogError("EwsEngine", "getFolderID", ex.StackTrace);
            }
            return m_folder;
        }





    }
}
