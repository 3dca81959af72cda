/*
 * Holds string constants that name the chat, call and SMS record types, their ID fields and a
 * method name, which the comment below says are used for finding unique ids.
 */
namespace CSVWriter
{
    public class Message
    {  
        /*Methods and event names for unique id finding*/
        public const string _CHAT = "FileItems.ChatRecord";
        public const string _CALL = "FileItems.CallRecord";
        public const string _SMS = "FileItems.SMSRecord";
        public const string _ChatID = "ChatID";
        public const string _CallID = "CallID";
        public const string _SMSID = "SMSID";
        public const string _MethodName = "GetUniqueId";
        public const string UseOffice_RegKey = "YOUR_USEOFFICE_REGISTRATION_KEY";
        public const string _String_Md5_messanger = "MessengerMD5";

    }
}
