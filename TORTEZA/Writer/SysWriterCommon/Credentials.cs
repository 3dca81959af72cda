/*
 * Holds a user name and a password, which its one constructor sets together.
 */
namespace TORTEZA.Writer.SysWriterCommon
{
    public class Credentials
    {
        public string UserName;
        public string Password;

        public Credentials(string p_strUserName, string p_strPassword)
        {
            UserName = p_strUserName;
            Password = p_strPassword;
        }
    }
}
