namespace TORTEZA.Writer.SysWriterCommon
{
    /// <summary>What a mailbox writer factory needs: a temporary folder and whom to sign in as (ExchangeUserCredentials or CreateExchUserAndMailbox).</summary>
    public class CreateMailboxWriterParams
    {
        public string tempPath;
        public object userInfo;
    }
}
