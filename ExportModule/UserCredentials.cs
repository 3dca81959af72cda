namespace ExportModule
{
    /// <summary>
    /// A destination account read from the mailbox mapping CSV: user name and password.
    /// </summary>
    public class UserCredentials
    {
        public string UserName;
        public string UserPass;
    }
}
