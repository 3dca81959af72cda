namespace TORTEZA.Writer.SysWriterCommon
{
    /// <summary>A directory user to create, with its mailbox, signed in as UserAdmin.</summary>
    public class CreateExchUserAndMailbox
    {
        public Credentials UserAdmin;
        public ExchangeUser UserObj;
    }
}
