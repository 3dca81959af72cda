namespace TORTEZA.Writer.SysWriterCommon
{
    /// <summary>How to sign in to an Exchange or Office 365 mailbox.</summary>
    public class ExchangeUserCredentials
    {
        public Credentials UserAdmin;
        public string SamAccountName;
        public string UserSMTPAdd;
        public string ExchangeServerIP;
        public string ExchangeActDirIP;
        public ExchangeVersion ExchangeVersion;
        public bool UseImpersonation;
        public bool SearchInSubDomain;
    }
}
