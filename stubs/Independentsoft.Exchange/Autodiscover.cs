// Stand-in for Independentsoft.Exchange.Autodiscover, only the members the project calls. The
// autodiscover URL reaches the local mailbox store: a user's settings come from the server folder
// whose Accounts.txt knows the user (MailboxStore.cs).
using System.Collections.Generic;
using System.IO;
using System.Net;
using Independentsoft.Exchange;

namespace Independentsoft.Exchange.Autodiscover
{
    public class AutodiscoverService
    {
        private readonly NetworkCredential m_credential;

        public AutodiscoverService(string url, NetworkCredential credential)
        {
            m_credential = credential;
        }

        public GetUserSettingsResponse GetUserSettings(string user, IList<UserSettingName> settings)
        {
            GetUserSettingsResponse response = new GetUserSettingsResponse();
            UserResponse userResponse = new UserResponse();
            foreach (string serverDir in MailboxStore.ServerFolders())
            {
                if (MailboxStore.Password(serverDir, user) == null)
                    continue;
                MailboxStore.CheckCredential(serverDir, m_credential);
                foreach (UserSettingName name in settings)
                {
                    if (name == UserSettingName.InternalEwsUrl)
                        userResponse.UserSettings[name] = "https://" + Path.GetFileName(serverDir) + "/EWS/Exchange.asmx";
                }
                break;
            }
            response.UserResponses.Add(userResponse);
            return response;
        }
    }

    public class GetUserSettingsResponse
    {
        public IList<UserResponse> UserResponses { get; } = new List<UserResponse>();
    }

    public class UserResponse
    {
        public UserSettingCollection UserSettings { get; } = new UserSettingCollection();
    }

    public class UserSettingCollection
    {
        private readonly Dictionary<UserSettingName, string> m_settings = new Dictionary<UserSettingName, string>();

        /// <summary>The setting's value, or null when the server did not return it.</summary>
        public string this[UserSettingName name]
        {
            get { string v; return m_settings.TryGetValue(name, out v) ? v : null; }
            internal set { m_settings[name] = value; }
        }
    }

    public enum UserSettingName
    {
        InternalEwsUrl
    }
}
