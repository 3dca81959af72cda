using System;
using System.Security.Cryptography;
using System.Text;

namespace ExportModule
{
    /// <summary>
    /// Protects the passwords Adv. Settings writes into the settings file: the text is encrypted
    /// with the current user's data protection key and stored as Base64.
    /// </summary>
    public class FileProtection
    {
        public string EnryptTextWithKey(string p_strText)
        {
            byte[] l_bytEncrypted = ProtectedData.Protect(Encoding.UTF8.GetBytes(p_strText ?? string.Empty), null, DataProtectionScope.CurrentUser);
            return Convert.ToBase64String(l_bytEncrypted);
        }
    }
}
