namespace TORTEZA.Writer.SysWriterCommon
{
    /// <summary>The user CreateExchUserAndMailbox creates: account, domain and where its mailbox goes.</summary>
    public class ExchangeUser
    {
        public string SamAccountName;
        public string domainName;
        public string pathOfMailStore;
        public string MSExchangeServerPath;
    }
}
