/*
 * Recreates a source folder tree in an Office 365 mailbox and hands each item to an
 * Office365Engine for upload, reporting item outcomes through success and failure events.
 * AddFolder finds or creates mail folders, calendars, contact folders and to-do lists through the
 * Graph client. It stores each destination id in a path-keyed map, which AddItem and the
 * thread-pool callback read, so a folder must be added before its items. Items go up one at a time
 * or through two alternating thread-pool slots, and tokens near expiry are refreshed on the
 * sequential path. Items saved by the engine can be replayed through DeSerialize.
 */
using System;
using System.IO;
using System.Data;
using System.Web;
using System.Collections;
using System.Collections.Generic;

using System.Configuration;
using System.Threading;
using System.Linq;

using System.Net;
using System.Net.Security;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Messaging;
using System.Reflection;


using Microsoft.Exchange.WebServices.Data;
using Microsoft.Identity.Client;


using TORTEZA;
using TORTEZA.Readers;
using TORTEZA.Writer;
using TORTEZA.Writer.IMailboxWriter;
using TORTEZA.ADExchangeManager;

using Microsoft.Graph;

using Task = System.Threading.Tasks.Task;
using Folder = TORTEZA.DalvoNix.Folder;
using GenericMessageItem = TORTEZA.DalvoNix.GenericMessageItem;


namespace Office365EWSWriter
{
    /// <summary>
    /// Implements ImailBoxWriter2 for an Office 365 destination; each instance serves the one
    /// account whose name the constructor uses to build the Graph client.
    /// </summary>
    public class Office365EWSWriter : ImailBoxWriter2
    {
        /// <summary>
        /// Static, so every writer instance in the process logs through the same logger.
        /// </summary>
        public static Logger.ExceptionLogger m_objLogFile = new Logger.ExceptionLogger("");
        public ExchangeService m_objExhangeService;
        /// <summary>
        /// The engine does the actual item upload, EWS folder creation, stop handling and replay of
        /// saved items; this class routes work to it.
        /// </summary>
        public Office365Engine m_objOffice365Engine;
        /// <summary>
        /// Created once per instance; returned by GetWriterID and stamped as ReaderID on each
        /// ItemInfo passed to the success and failure events.
        /// </summary>
        internal Guid m_writerGUID;
        /// <summary>
        /// Maps a path key built by AddFolder (two leading backslashes, then segments joined by
        /// single backslashes) to the destination folder id. Graph ids are strings stored through
        /// FolderId's implicit conversion from string and read back with UniqueId when used as a
        /// parent.
        /// </summary>
        Dictionary<string, FolderId> m_objFolderColl;
        /// <summary>
        /// Signalled by each finished thread-pool callback; AddItem waits on it when the in-flight
        /// count has reached m_MaxThreadCount. Being auto-reset, one Set releases one waiter, or
        /// the next WaitOne if nobody is waiting yet.
        /// </summary>
        AutoResetEvent m_objResetEvent;
        /// <summary>
        /// Number of items queued but not yet finished; raised with Interlocked.Increment in
        /// AddItem and lowered in the callback's finally block.
        /// </summary>
        int m_intThreadCount;
        /// <summary>
        /// Chooses the slot for the next queued item: 0 uses m_objArrParams[0], 1 uses
        /// m_objArrParams[1], and it is flipped under the lock after each queueing.
        /// </summary>
        int m_intFlag;
        /// <summary>
        /// Two slots for the parallel path; slot 0's ExchangeService is also the one the sequential
        /// path and the EWS branch of AddFolder use, and whose credentials AddItem refreshes.
        /// </summary>
        public ThreadParams[] m_objArrParams = new ThreadParams[2];
        /// <summary>
        /// Per-instance dump file under SerializedObjects next to the assembly; Resume passes it to
        /// DeSerialize.
        /// </summary>
        string SerializeobjPath = null;
        private Queue m_objQueue = new Queue();
        bool m_IsPaused = false;
        /// <summary>
        /// While false, DeSerialize does no replay and raises the completed event at once.
        /// </summary>
        bool m_isItemSerialised = false;

        /// <summary>
        /// Expected number of replayed items, copied from the engine in DeSerialize; the callback
        /// raises completion when m_noOfExpoertedSerItem reaches it.
        /// </summary>
        int m_noOfSerItem = 0;
        int m_noOfExpoertedSerItem = 0;

        /// <summary>
        /// GetSkippedMailList returns this list object itself, so callers see any later changes to
        /// it.
        /// </summary>
        List<string[]> m_SkippedMailList = new List<string[]>();

        /// <summary>
        /// A value of 1 selects the sequential branch of AddItem; any other value selects the
        /// thread-pool branch.
        /// </summary>
        private int m_MaxThreadCount = 1;
        private string m_strTempPath = "";//used at writer level
        public List<Microsoft.Exchange.WebServices.Data.Folder> folders = new List<Microsoft.Exchange.WebServices.Data.Folder>();



        /// <summary>
        /// Static, so the account name of the most recently constructed writer is the one AddItem
        /// uses when it rebuilds the Graph client after a token refresh.
        /// </summary>
        public static string CurrentUser = string.Empty;

        /// <summary>
        /// Keys are the well-known folder names passed to Graph and values are display names;
        /// AddFolder looks a segment up by value. Example: a segment "Sent Items" yields key
        /// "SentItems", which is requested directly instead of being created.
        /// </summary>
        public static readonly Dictionary<string, string> EmailSystemFolder = new Dictionary<string, string>()
        {       { "Trash","Trash" },
                { "Spam", "Spam"},
                { "SentItems", "Sent Items"},
                { "Chats","Chats" },
                { "Drafts","Drafts" },
                { "Important","Important" },
                { "Inbox","Inbox" },
                {"Starred","Starred" },
                {"JunkEmail","Junk Email" },
                {"Archive","Archive" }
        };

        public const string ServerEWSResource = "https://outlook.office365.com/";
        public const string ServerEWSResourceVersion = "/EWS/Exchange.asmx";
        /// <summary>
        /// The Graph client's base address is this value joined to ServerGraphResourceVersion with
        /// a slash.
        /// </summary>
        public const string ServerGraphResource = "https://graph.microsoft.com";
        public const string ServerGraphResourceVersion = "v1.0";
        public const string ServerGraphResourceNextVersion = "beta";
        public const string TeamMemberBindingURL = "https://graph.microsoft.com/v1.0/users/";

        /// <summary>
        /// Graph request builder scoped to one user; it carries the bearer token captured when its
        /// client was built, so it has to be rebuilt after a Graph token refresh.
        /// </summary>
        private Microsoft.Graph.IUserRequestBuilder UserService;

        #region // Event Handling and wrapper methods       

        public event UserAuthentication eve_UserAuthentication;
        /// <summary>
        /// Raised by DeSerialize when there is nothing to replay, and by the callback once the
        /// count of processed replayed items matches the expected count.
        /// </summary>
        public event ExportCompleted OnExportCompleted;

        #endregion\\

        #region-----------------------CONSTRUCTOR-------------------------
        /// <summary>
        /// The dump path and writer id are fixed first, the engine then receives the temp path, the
        /// thread limit is read, and the Graph client is built last. A failure to create the
        /// directory or to build the Graph client is swallowed, leaving UserService unset and
        /// CurrentUser unchanged.
        /// </summary>
        public Office365EWSWriter(string p_strTempPath,string AccountName)
        {
            try
            {
                if (!System.IO.Directory.Exists(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\SerializedObjects\\"))
                {
                    System.IO.Directory.CreateDirectory(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\SerializedObjects\\");
                }
            }
            catch (Exception)
            {
            }
            // A new GUID per instance keeps the dump files of concurrent writers apart.
            SerializeobjPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\SerializedObjects\\" + Guid.NewGuid().ToString() + ".dat";
            m_writerGUID = Guid.NewGuid();
            m_strTempPath = p_strTempPath;
           
            m_objOffice365Engine = null;
            m_strTempPath = p_strTempPath;

            m_objFolderColl = new Dictionary<string, FolderId>();
            m_objOffice365Engine = new Office365Engine();
            m_objOffice365Engine.m_strTempPath = this.m_strTempPath;

            // Starts unsignalled, so the first AddItem that reaches the limit blocks until a
            // callback finishes.
            m_objResetEvent = new AutoResetEvent(false);
            m_intThreadCount = 0;
            m_intFlag = 0;
            m_objResetEvent.Reset();

            try
            {
                // A missing or non-numeric MaxThreadCount falls back to 1, which means sequential
                // upload. Values above 2 are capped at 2, the number of ThreadParams slots.
                m_MaxThreadCount = Convert.ToInt32(ConfigurationManager.AppSettings["MaxThreadCount"].ToString());
                if (m_MaxThreadCount > 2)
                    m_MaxThreadCount = 2;
            }
            catch (Exception)//just for safety if some mistake in config file or knwon value has been entered
            {
                m_MaxThreadCount = 1;
            }

            try
            {
                //checking if user is legit and his acoun's token exsit in Token mapping 
                UserService = GetGraphServiceClient(AccountName).Users[AccountName];
                // Assigned only when building the Graph request builder did not throw.
                CurrentUser = AccountName;
            }
            catch (Exception)
            {

            }
            
        }
        /// <summary>
        /// Reads the account's bearer token from ADOperations.tokenMapping once, when the client is
        /// built; the delegate attaches that same token to every request, so a refreshed token only
        /// takes effect through a new client. A missing entry leaves the token null.
        /// </summary>
        protected GraphServiceClient GetGraphServiceClient(string AccountName)
        {
            string updatedToken = string.Empty;
            ADOperations.tokenMapping.TryGetValue(AccountName, out updatedToken);
            GraphServiceClient graphClient = new GraphServiceClient(ServerGraphResource + "/" + ServerGraphResourceVersion, new DelegateAuthenticationProvider(
            async (requestMessage) =>
            {
                requestMessage.Headers.Authorization = new
               System.Net.Http.Headers.AuthenticationHeaderValue(
                      "bearer", updatedToken);
            }));
            return graphClient;
        }
        /// <summary>
        /// Returns the engine's answer, or false if the call throws.
        /// </summary>
        public bool StopMailboxWriter()
        {
            bool bFlag = false;
            try
            {
                bFlag = m_objOffice365Engine.StopExportProcess();
            }
            catch (Exception)
            {
            }
            return bFlag;
        }

        public object GetSkippedMailList()
        {
            return m_SkippedMailList;
        }


        #endregion
        #region--------------------------FUNCTIONS---------------------------
        /// <summary>
        /// Replays items from this instance's own dump path. DeSerialize handles its own errors, so
        /// the value returned here does not say whether anything was replayed.
        /// </summary>
        public bool Resume()
        {
            string strFuncName = "Serialize";
            try
            {
                //Deserialize items first
                DeSerialize(SerializeobjPath);
                return true;

            }
            catch (Exception e)
            {
                m_objLogFile.LogError("Office365EWSWriter", strFuncName, e);
                return false;
            }
        }

        public bool Serialize(string SerializeobjPath)
        {
            string strFuncName = "Serialize";
            bool bFlag = false;
            try
            {
            }
            catch (Exception e)
            {
                m_objLogFile.LogError("Office365EWSWriter", strFuncName, e);
            }
            return bFlag;
        }

        /// <summary>
        /// DeSerializes objects from the dump file and reexports them appropriately.
        /// </summary>
        /// <param name="SerializeobjPath"></param>
        /// <returns></returns>
        public bool DeSerialize(string SerializeobjPath)
        {
            string strFuncName = "DeSerialize";
            bool bFlag = false;
            try
            {
                if (m_isItemSerialised)
                {
                    // Each call that takes this branch adds the handler again, and the engine then
                    // calls ExportSerializdsItem once per replayed item.
                    m_objOffice365Engine.eve_ExportDeserialisedObj += new Office365Engine.ExportDeserialisedObj(ExportSerializdsItem);
                    // The expected count is copied before replay starts because the callback
                    // compares against it as items finish.
                    m_noOfSerItem = m_objOffice365Engine.m_noOfSerItem;
                    bFlag = m_objOffice365Engine.DeSerializeObjects(SerializeobjPath);
                }
                else
                {
                    RaiseExportCompleted();
                }
            }
            catch (Exception e)
            {
                m_objLogFile.LogError("Office365EWSWriter", strFuncName, e);
            }
            return bFlag;
        }

        /// <summary>
        /// Handles each item the engine replays: unless the export has been stopped, it writes the
        /// saved bytes back to the item's EML or ICS file, then submits the item through AddItem
        /// like a live one.
        /// </summary>
        void ExportSerializdsItem(SerializeParams p_objSerializeParams)
        {
            FileStream fs = null;
            try
            {
                if (!m_objOffice365Engine.isExportStopped)
                {
                    GenericMessageItem o365Item = p_objSerializeParams.GenericMessageItem;
                    Folder SysFolderObj = p_objSerializeParams.SysFolderObj;
                    try
                    {
                        // Dispatch is on the full type name in upper case, so only Mail and
                        // AppointmentItem get a file written; contacts, tasks, journals,
                        // distribution lists, notes and any other type go straight to AddItem.
                        string strItemType = o365Item.GetType().ToString().ToUpperInvariant();
                        switch (strItemType)
                        {

                            case "TORTEZA.DALVONIX.MAIL":
                                // FileMode.Create overwrites any file already at that path.
                                fs = new FileStream(((TORTEZA.DalvoNix.Mail)(o365Item)).m_strEMLFilePath, FileMode.Create, FileAccess.Write);
                                break;
                            case "TORTEZA.DALVONIX.APPOINTMENTITEM":
                                {
                                    fs = new FileStream(((TORTEZA.DalvoNix.AppointmentItem)(o365Item)).ICSPath, FileMode.Create, FileAccess.Write);
                                }
                                break;
                            case "TORTEZA.DALVONIX.CONTACTITEM":
                            case "TORTEZA.DALVONIX.TASKITEM":
                            case "TORTEZA.DALVONIX.JOURNALITEM":
                            case "TORTEZA.DALVONIX.DISTLISTITEM":
                            case "TORTEZA.DALVONIX.NOTEITEM":
                                {
                                    break;
                                }
                            default:
                                break;
                        }

                        if (fs != null)
                        {
                            fs.Write(p_objSerializeParams.TempEmlBytes, 0, p_objSerializeParams.TempEmlBytes.Length);
                            fs.Close();
                        }
                    }
                    catch (System.Exception e)
                    {
                        m_objLogFile.LogError("Office365EWSWriter", "-> ExportSerializdsItem: ", e);
                    }

                    // Runs even when writing the file failed, since the inner handler only logs
                    // that failure.
                    CreateParams objItemParamInfo = new CreateParams();
                    objItemParamInfo.objGenericMsgItem = o365Item; ;
                    AddItem(SysFolderObj, objItemParamInfo);
                }
            }
            catch (Exception e)
            {
                m_objLogFile.LogError("Office365EWSWriter", "-> ExportSerializdsItem: ", e);
            }
        }
        #endregion

        #region-------------------------INTERFACE IMPLEMENTATION--------------


        #region--------------------Create Item Operations--------------

        /// <summary>
        /// Walks the path one segment at a time, building a map key for each prefix, and finds or
        /// creates the destination folder for any prefix not yet mapped, under the parent prefix's
        /// folder when that is mapped. For "\Mailbox\Inbox" the keys are "\\Mailbox" and
        /// "\\Mailbox\Inbox". Up to three attempts are made; true means some folder result was
        /// obtained.
        /// </summary>
        public bool AddFolder(Folder p_objFolder)
        {
            string strFuncName = "AddFolder";
            bool bFlag = false;
            // These result variables are declared outside the retry loop, so their values carry
            // across segments and attempts.
            Microsoft.Graph.MailFolder sourceMailFolder = null;
            Microsoft.Graph.MailFolder destMailFolder = null;
            Microsoft.Graph.Calendar sourceCalendarFolder = null;
            Microsoft.Graph.Calendar destCalendarFolder = null;
            Microsoft.Graph.ContactFolder sourceContactFolder = null;
            Microsoft.Graph.ContactFolder destContactFolder = null;
            Microsoft.Graph.TodoTaskList sourceTaskList = null;
            Microsoft.Graph.TodoTaskList destTaskList = null;
            Microsoft.Exchange.WebServices.Data.Folder folder = null;
            try
            {
                // A null or empty path returns false without sending any request.
                if (string.IsNullOrEmpty(p_objFolder.m_folderPath))
                    return bFlag;
                char[] chTemp = new char[1];
                chTemp[0] = '\\';
                string strPath = "\\", tempSourceFolderPath;
                string[] folders;
                //For id of Parent
                for (int i = 1; i <= 3; i++)//Trying 3 times to create folder 
                {
                    try
                    {
                        FolderId ParentFolderId;
                        // A success in the previous attempt ends the loop here.
                        if (bFlag)
                        {
                            break;
                        }
                        // RemoveEmptyEntries drops the empty pieces from leading, trailing or
                        // doubled backslashes, so "\A\\B\" gives A and B.
                        folders = p_objFolder.m_folderPath.Split(chTemp, StringSplitOptions.RemoveEmptyEntries);
                        strPath = "\\";
                        ParentFolderId = null;
                        foreach (string f in folders)
                        {
                            // The switch below compares ordinally against upper-case labels, so a
                            // type string selects a case only when it has exactly that spelling;
                            // anything else falls to default and creates nothing.
                            string folderType = null;
                            if (string.Equals(f, p_objFolder.m_strMailboxName))
                                folderType = "Note"; // For Rood Folder of named mail e.g mail
                            else
                                folderType = p_objFolder.m_FolderType.ToString();
                            // strPath starts as a single backslash and each segment adds another
                            // before its name, which is why every key begins with two backslashes.
                            strPath = strPath + "\\" + f;
                            if (m_objFolderColl.ContainsKey(p_objFolder.m_folderPath))
                            {
                                ParentFolderId = m_objFolderColl[strPath];
                            }
                            
                            else if (m_objFolderColl.ContainsKey(strPath))
                            {
                                ParentFolderId = m_objFolderColl[strPath];
                            }
                            else
                            {
                                if (ParentFolderId == null)
                                {
                                    // Strips the last segment to get the parent's key, e.g.
                                    // "\\Mailbox\Inbox" gives "\\Mailbox". A mapped parent makes
                                    // the new folder its child; otherwise it is created at the top
                                    // level.
                                    tempSourceFolderPath = strPath.Substring(0, strPath.LastIndexOf('\\'));
                                    if (m_objFolderColl.Count > 0 && m_objFolderColl.ContainsKey(tempSourceFolderPath))
                                    {
                                        ParentFolderId = m_objFolderColl[tempSourceFolderPath];
                                    }
                                    
                                    switch (folderType)
                                    {
                                        case "NOTE":
                                            {
                                                //Create folder if it is MailFolder
                                                try
                                                {
                                                    sourceMailFolder = new Microsoft.Graph.MailFolder();
                                                    sourceMailFolder.DisplayName = f;
                                                    // Reverse lookup by display name; with no match
                                                    // FirstOrDefault returns a default pair whose Key is
                                                    // null, so nothing is fetched.
                                                    var ItemName = EmailSystemFolder.FirstOrDefault(X => X.Value == sourceMailFolder.DisplayName).Key;
                                                    if (!string.IsNullOrEmpty(ItemName))
                                                    {
                                                        // Task.Run(...).Result blocks this thread until the
                                                        // Graph call finishes, and failures arrive wrapped
                                                        // in an AggregateException, which is why the handler
                                                        // inspects InnerException.
                                                        destMailFolder = Task.Run(async () => await UserService.MailFolders[ItemName].Request().GetAsync()).Result;
                                                    }
                                                    // With no parent and nothing fetched, the folder is
                                                    // created at the top level of the mailbox; with a
                                                    // parent, a child is added under the parent even
                                                    // when a system folder was fetched.
                                                    if (destMailFolder == null && ParentFolderId == null)
                                                        destMailFolder = Task.Run(async () => await UserService.MailFolders.Request().AddAsync(sourceMailFolder)).Result;
                                                    else if (ParentFolderId != null)
                                                    {
                                                        destMailFolder = Task.Run(async () => await UserService.MailFolders[ParentFolderId.UniqueId].ChildFolders.Request().AddAsync(sourceMailFolder)).Result;
                                                        //Once Parent Folder is created, Child Folder Creation can have Parent Folder ID to as null
                                                        ParentFolderId = null;
                                                    }

                                                }
                                                catch (Exception ee)
                                                {
                                                    // When Graph reports that the folder exists, the
                                                    // existing one is found by case-insensitive display
                                                    // name among the first 100 folders returned,
                                                    // searching under the parent when there is one.
                                                    if (ee.InnerException.ToString().Contains("Code: ErrorFolderExists"))
                                                    {
                                                        if (ParentFolderId == null)
                                                            destMailFolder = Task.Run(async () => (await UserService.MailFolders.Request().Top(100).GetAsync()).FirstOrDefault(fld => fld.DisplayName.Equals(sourceMailFolder.DisplayName, StringComparison.OrdinalIgnoreCase))).Result;
                                                        else
                                                        {
                                                            var list = Task.Run(async () => await UserService.MailFolders[ParentFolderId.UniqueId].ChildFolders.Request().Top(100).GetAsync());
                                                            destMailFolder = list.Result.FirstOrDefault(fld => fld.DisplayName.Equals(sourceMailFolder.DisplayName, StringComparison.OrdinalIgnoreCase));
                                                        }
                                                    }
                                                }
                                                // Records the result under this prefix so later
                                                // segments and AddItem can resolve it.
                                                if (destMailFolder != null)
                                                    m_objFolderColl.Add(strPath, destMailFolder.Id);
                                                break;
                                            }
                                        case "APPOINTMENT":
                                            {
                                                //Create folder if it is CalenderFolder     
                                                try
                                                {
                                                    sourceCalendarFolder = new Microsoft.Graph.Calendar();
                                                    sourceCalendarFolder.Name = f;

                                                    //Can't create top of information store.Microsoft detects system folders on the basis of their name (for you) and will throw an error
                                                    if (sourceCalendarFolder.Name.ToLower() == "top of information store")
                                                    {
                                                        // continue moves to the next segment without
                                                        // recording a key and without the reset of
                                                        // ParentFolderId at the end of the loop body. If the
                                                        // skipped segment's parent was mapped, that id
                                                        // carries over, and the next segment takes the EWS
                                                        // route through the engine.
                                                        continue;
                                                    }
                                                    // The default calendar is found by name in the first
                                                    // page of calendars instead of being created.
                                                    if (sourceCalendarFolder.Name.ToLower() == "calendar")  // default calendar folder
                                                    {
                                                        try
                                                        {
                                                            var tempCalendarFolder = UserService.Calendars.Request().GetAsync().Result;
                                                            var tempSysFolder = tempCalendarFolder.CurrentPage.FirstOrDefault(calendar => calendar.Name.Equals("Calendar", StringComparison.OrdinalIgnoreCase));
                                                            if (tempSysFolder != null)
                                                            {
                                                                m_objFolderColl.Add(strPath, tempSysFolder.Id);
                                                            }

                                                        }
                                                        catch (Exception ee)
                                                        {

                                                        }
                                                    }
                                                    else//for named folder
                                                    {
                                                        // Same display-name reverse lookup as for mail
                                                        // folders; a match is fetched by its well-known
                                                        // name.
                                                        var ItemName = EmailSystemFolder.FirstOrDefault(X => X.Value == sourceCalendarFolder.Name).Key;
                                                        if (!string.IsNullOrEmpty(ItemName))
                                                        {
                                                            destCalendarFolder = UserService.Calendars[ItemName].Request().GetAsync().Result;
                                                        }
                                                        if (destCalendarFolder == null && ParentFolderId == null)
                                                            destCalendarFolder = Task.Run(async () => await UserService.Calendars.Request().AddAsync(sourceCalendarFolder)).Result;
                                                        else if (ParentFolderId != null)
                                                        {
                                                            // The parent id is used as a calendar group id, so
                                                            // the calendar is created inside that group.
                                                            destCalendarFolder = UserService.CalendarGroups[ParentFolderId.UniqueId].Calendars.Request().AddAsync(sourceCalendarFolder).Result;
                                                            //Create folder if it is CalenderFolder
                                                            ParentFolderId = null;
                                                        }
                                                    }
                                                }
                                                catch (Exception ee)
                                                {
                                                    if (ee.InnerException.ToString().Contains("Code: ErrorFolderExists"))
                                                    {
                                                        // An existing calendar is found with an OData filter
                                                        // on its name, escaped by UrlEncodeString; only the
                                                        // branch without a parent trims the name first.
                                                        if (ParentFolderId == null)
                                                            destCalendarFolder = UserService.Calendars.Request().Filter("name eq '" + UrlEncodeString(sourceCalendarFolder.Name.Trim()) + "'").GetAsync().Result.FirstOrDefault();
                                                        else
                                                            destCalendarFolder = UserService.Calendars.Request().Filter("name eq '" + UrlEncodeString(sourceCalendarFolder.Name) + "'").GetAsync().Result.FirstOrDefault();
                                                    }
                                                }
                                                if (destCalendarFolder != null)
                                                    m_objFolderColl.Add(strPath, destCalendarFolder.Id);
                                                break;
                                            }
                                        case "CONTACT":
                                            {
                                                //Create folder if it is ContactFolder
                                                try
                                                {
                                                    sourceContactFolder = new Microsoft.Graph.ContactFolder(); ;
                                                    sourceContactFolder.DisplayName = f;

                                                    //Can't create top of information store.Microsoft detects system folders on the basis of their name (for you) and will throw an error
                                                    if (sourceContactFolder.DisplayName.ToLower() == "top of information store")
                                                    {
                                                        continue;
                                                    }

                                                    if (sourceContactFolder.DisplayName.ToLower() == "contacts") // default contact folder
                                                    {
                                                        try
                                                        {
                                                            // Takes the first entry of the first page as the
                                                            // default contacts folder; an empty page throws, the
                                                            // inner handler ignores it, and the prefix stays
                                                            // unmapped.
                                                            var tempContactFolder = UserService.ContactFolders.Request().GetAsync().Result;
                                                            var tempSysFolder = tempContactFolder.CurrentPage[0]; // first one is contacts, seen manually
                                                            if (tempSysFolder != null)
                                                            {
                                                                m_objFolderColl.Add(strPath, tempSysFolder.Id);
                                                            }

                                                        }
                                                        catch (Exception ee)
                                                        {

                                                        }
                                                    }
                                                    else // named folder
                                                    {
                                                        // Same display-name reverse lookup as for mail
                                                        // folders, here against contact folders.
                                                        var ItemName = EmailSystemFolder.FirstOrDefault(X => X.Value == sourceContactFolder.DisplayName).Key;
                                                        if (!string.IsNullOrEmpty(ItemName))
                                                        {
                                                            destContactFolder = Task.Run(async () => await UserService.ContactFolders[ItemName].Request().GetAsync()).Result;
                                                        }
                                                        if (destMailFolder == null && ParentFolderId == null)
                                                            destContactFolder = Task.Run(async () => await UserService.ContactFolders.Request().AddAsync(sourceContactFolder)).Result;
                                                        else if (ParentFolderId != null)
                                                        {
                                                            // Creates the contact folder as a child of the
                                                            // mapped parent, then clears the parent id for the
                                                            // rest of this segment.
                                                            destContactFolder = Task.Run(async () => await UserService.ContactFolders[ParentFolderId.UniqueId].ChildFolders.Request().AddAsync(sourceContactFolder)).Result;
                                                            ParentFolderId = null;
                                                        }
                                                    }
                                                }
                                                catch (Exception ee)
                                                {
                                                    if (ee.InnerException.ToString().Contains("Code: ErrorFolderExists"))
                                                    {
                                                        if (ParentFolderId == null)
                                                            destContactFolder = Task.Run(async () => (await UserService.ContactFolders.Request().Top(100).GetAsync()).FirstOrDefault(fld => fld.DisplayName.Equals(sourceContactFolder.DisplayName, StringComparison.OrdinalIgnoreCase))).Result;
                                                        else
                                                        {
                                                            var list = Task.Run(async () => await UserService.ContactFolders[ParentFolderId.UniqueId].ChildFolders.Request().Top(100).GetAsync());
                                                            destContactFolder = list.Result.FirstOrDefault(fld => fld.DisplayName.Equals(sourceContactFolder.DisplayName, StringComparison.OrdinalIgnoreCase));
                                                        }
                                                    }
                                                }
                                                if (destContactFolder != null)
                                                    m_objFolderColl.Add(strPath, destContactFolder.Id);
                                                break;
                                            }
                                        case "TASK":
                                            {
                                                // Create Folder Task List Folder
                                                try
                                                {
                                                    // To-do lists are not nested here: with a parent id
                                                    // and no fetched list nothing is created, and the
                                                    // already-exists lookup also runs only without a
                                                    // parent.
                                                    sourceTaskList = new Microsoft.Graph.TodoTaskList();
                                                    sourceTaskList.DisplayName = f;

                                                    //Can't create top of information store.Microsoft detects system folders on the basis of their name (for you) and will throw an error
                                                    if (sourceTaskList.DisplayName.ToLower() == "top of information store")
                                                    {
                                                        continue;
                                                    }

                                                    if (sourceTaskList.DisplayName.ToLower() == "tasks") // default task list
                                                    {
                                                        try
                                                        {
                                                            // The default task list is found by case-insensitive
                                                            // name among the lists returned.
                                                            var tempTaskFolder = UserService.Todo.Lists.Request().GetAsync().Result;
                                                            var tempSysFolder = tempTaskFolder.FirstOrDefault(list => list.DisplayName.Equals("Tasks", StringComparison.OrdinalIgnoreCase));
                                                            if (tempSysFolder != null)
                                                            {
                                                                m_objFolderColl.Add(strPath, tempSysFolder.Id);
                                                            }
                                                        }
                                                        catch (Exception ee)
                                                        {

                                                        }
                                                    }
                                                    else
                                                    {
                                                        var itemName = EmailSystemFolder.FirstOrDefault(x => x.Value == sourceTaskList.DisplayName).Key;
                                                        if (!string.IsNullOrEmpty(itemName))
                                                        {
                                                            destTaskList = Task.Run(async () => await UserService.Todo.Lists[itemName].Request().GetAsync()).Result;
                                                        }
                                                        if (destTaskList == null && ParentFolderId == null)
                                                            destTaskList = Task.Run(async () => await UserService.Todo.Lists.Request().AddAsync(sourceTaskList)).Result;
                                                    }
                                                }
                                                catch (Exception ee)
                                                {
                                                    if (ee.InnerException.ToString().Contains("Code: ErrorFolderExists"))
                                                    {
                                                        if (ParentFolderId == null)
                                                        {
                                                            var list = Task.Run(async () => await UserService.Todo.Lists.Request().Top(100).GetAsync());
                                                            destTaskList = list.Result.FirstOrDefault(fld => fld.DisplayName.Equals(sourceTaskList.DisplayName, StringComparison.OrdinalIgnoreCase));
                                                        }
                                                    }
                                                }
                                                if (destTaskList != null)
                                                    m_objFolderColl.Add(strPath, destTaskList.Id);
                                                break;
                                            }
                                        default:
                                            break;

                                    }
                                }
                                else
                                {
                                    // Reached only while a parent id is still set, as after a
                                    // skipped segment; the engine creates the folder over EWS with
                                    // slot 0's ExchangeService.
                                    folder = m_objOffice365Engine.AddFolder(ParentFolderId, f, folderType, m_objArrParams[0].f_objExchangeService);
                                }
                                if (folder != null)
                                    m_objFolderColl.Add(strPath, folder.Id);
                            }
                            // Cleared so that each segment resolves its parent afresh from the map
                            // through its prefix key.
                            ParentFolderId = null;
                        }
                        // Success counts the EWS folder, mail folder, calendar, contact folder or
                        // task list result.
                        if (!(folder == null && destMailFolder == null) ||
                            destCalendarFolder != null || destContactFolder != null || destTaskList != null)
                        {
                            bFlag = true;
                        }
                    }
                    catch (ServerBusyException e)
                    {
                        bFlag = false;
                        m_objLogFile.LogError("Office365EWSWriter", strFuncName, e);
                        // Server throttling waits three minutes (180000 ms) before the next
                        // attempt.
                        System.Threading.Thread.Sleep(180000);
                    }
                    catch (Exception e)
                    {
                        bFlag = false;
                        // The error is logged with the attempt number only when the DNS check
                        // succeeds, and the listed transient connection messages add a one-minute
                        // pause. Without connectivity the next attempt starts at once and nothing
                        // is logged.
                        if (InternetConnection())
                        {
                            m_objLogFile.LogError("Office365EWSWriter", strFuncName, ": " + e.Message + " : " + i.ToString());
                            if (e.Message.Contains("The underlying connection was closed") ||
                                e.Message.Contains("Unable to read data from the transport connection") ||
                                e.Message.Contains("The mailbox database is temporarily unavailable"))
                            {
                                System.Threading.Thread.Sleep(60000);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Catches failures outside the attempts, such as a null folder argument reaching
                // the path check.
                m_objLogFile.LogError("Office365EWSWriter", strFuncName, e);
            }
            return bFlag;
        }

        /// <summary>
        /// Prepares a name for an OData string literal inside a query: it URL-encodes the name,
        /// turns the '+' that HttpUtility.UrlEncode uses for spaces into %20, and replaces %27 with
        /// two apostrophes, the OData escape for a quote inside a literal. Example: "My Cal"
        /// becomes "My%20Cal". Any exception yields an empty string.
        /// </summary>
        public static string UrlEncodeString(string inputString)
        {
            string outputString = string.Empty;


            try
            {
                outputString = HttpUtility.UrlEncode(inputString);

                outputString = outputString.Replace("%27", "''").Replace("+", "%20");
            }
            catch (Exception)
            {
                return string.Empty;
            }

            return outputString;
        }
        /// <summary>
        /// Batch adding is not supported; items arrive one at a time through AddItem.
        /// </summary>
        public bool AddFolderItems(Folder p_objFolder, CreateParams[] p_objParams)
        {
            throw new NotSupportedException();
        }

        public bool AddFolderItems(Folder p_objFolder, GenericMessageItem[] p_objItems)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns true without doing anything when either argument is null. On the sequential path
        /// the value returned is the upload outcome, and the matching event is raised too. On the
        /// parallel path it returns true once the item is queued, and the outcome arrives only
        /// through the events.
        /// </summary>
        public bool AddItem(Folder p_objFolder, CreateParams p_objParams)
        {
            string strFuncName = "AddItem";
            bool bFlag = true;
            try
            {
                if (p_objFolder != null && p_objParams != null)
                {
                    if (m_MaxThreadCount == 1)
                    {
                        //this part for the writer optimization for sequential uploading of items 
                        ItemInfo objItemInfo = new ItemInfo();
                        // The writer id doubles as ReaderID so event handlers can tell which
                        // writer reported the item.
                        objItemInfo.ReaderID = m_writerGUID.ToString();

                        bFlag = false;

                        FolderId folderID;
                        // The folder's own path is used as the key, so it resolves only if that
                        // string equals a key that AddFolder built.
                        folderID = GetFolderID(p_objFolder.m_folderPath);
                        if (folderID!=null)
                        {
                            //initial condition where current folder might be null at the starting
                            if (m_objOffice365Engine.m_CurrentFolderID == null)
                                m_objOffice365Engine.m_CurrentFolderID = folderID;

                            string updatedToken = null;
                            AuthenticationResult authenticationResult;
                            // The EWS token is renewed when fewer than 15 minutes 59 seconds
                            // remain; e.g. a token expiring in 10 minutes is refreshed, and slot
                            // 0's ExchangeService gets OAuth credentials with the new token. No
                            // cached result for the user means no check.
                            ADOperations.accountMapping.TryGetValue(Office365Engine.userId, out authenticationResult);
                            //checking if token expiry time is less than 15 minutes than regenerating token
                            if (authenticationResult != null)
                            {
                                if (authenticationResult.ExpiresOn.LocalDateTime.Subtract(DateTime.Now) < new TimeSpan(0, 15, 59))
                                {
                                    ADOperations.RefreshToken(Office365Engine.userId);
                                    ADOperations.tokenMapping.TryGetValue(Office365Engine.userId, out updatedToken);
                                    if (!string.IsNullOrEmpty(updatedToken))
                                        this.m_objArrParams[0].f_objExchangeService.Credentials = new OAuthCredentials(updatedToken);
                                }
                            }
                            //setting credentials to ews and graph client object
                            try
                            {
                                // The Graph token is refreshed within 20 minutes of
                                // TokenExpiryTime, compared against UtcNow; DateTime.MinValue
                                // means no expiry is known and the check is skipped. After a
                                // refresh the Graph client is rebuilt, since the old one holds the
                                // old token.
                                if (ADOperations.TokenExpiryTime != DateTime.MinValue)
                                {
                                    if (ADOperations.TokenExpiryTime.AddMinutes(-20) < DateTime.UtcNow)
                                    {
                                        bool flag = ADOperations.RefreshTokenGraph(Office365Engine.userId);
                                        if (flag)
                                        {
                                            UserService = GetGraphServiceClient(CurrentUser).Users[CurrentUser];
                                        }
                                        if (!flag)
                                        {
                                            // Returning here raises neither event, so the caller
                                            // sees only false.
                                            return false;
                                        }
                                    }
                                }

                            }
                            catch (Exception ee)
                            {

                            }

                            bFlag = m_objOffice365Engine.addItem(folderID, p_objParams.objGenericMsgItem, ref objItemInfo, m_objArrParams[0].f_objExchangeService, UserService);
                        }
                        // A missing folder id is logged and then reported through the failure
                        // event, since bFlag is still false.
                        if (folderID == null)
                        {
                            m_objLogFile.LogError("Office365EWSWriter", "p_objFolder.m_folderPath is getting null at writer side " + p_objFolder.m_folderPath, "");
                        }
                        if (bFlag)
                        {
                            RaiseOnExportSuccess(objItemInfo);
                        }
                        else
                        {
                            RaiseOnExportFailure(objItemInfo);
                        }
                    }
                    else
                    {
                        CreateParams objParams = p_objParams;
                        // Example with the limit of 2: the first call raises the count to 1 and
                        // queues at once; the second raises it to 2 and waits until a callback's
                        // finally decrements the count and signals. A signal left by a callback
                        // that finished while nobody waited lets the next waiter pass immediately.
                        if (System.Threading.Interlocked.Increment(ref this.m_intThreadCount) >= this.m_MaxThreadCount)
                        {
                            if (this.m_intThreadCount >= this.m_MaxThreadCount)
                            {
                                this.m_objResetEvent.WaitOne();
                            }
                        }

                        // The lock keeps the slot choice and the flip of m_intFlag together, so
                        // consecutive items alternate between the two slots.
                        lock (this)
                        {
                            if (m_intFlag == 0)
                            {
                                m_objArrParams[0].f_Folder = p_objFolder;
                                m_objArrParams[0].f_objCreateParams = objParams;
                                ThreadPool.QueueUserWorkItem(new WaitCallback(ThreadPoolCallBack), m_objArrParams[0]);
                                m_intFlag = 1;
                            }
                            else
                            {
                                m_objArrParams[1].f_Folder = p_objFolder;
                                m_objArrParams[1].f_objCreateParams = objParams;
                                ThreadPool.QueueUserWorkItem(new WaitCallback(ThreadPoolCallBack), m_objArrParams[1]);
                                m_intFlag = 0;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                m_objLogFile.LogError("Office365EWSWriter", strFuncName, e.Message);
            }
            return bFlag;
        }

        /// <summary>
        /// Runs one queued item on a pool thread. It resolves the item's folder, uploads through
        /// the engine with the slot's ExchangeService and the shared Graph client, raises the
        /// outcome event, and counts replayed items toward completion. The finally block releases
        /// the in-flight count and signals AddItem, also on the early return.
        /// </summary>
        private void ThreadPoolCallBack(object p_objThreadParams)
        {
            string strFuncName = "ThreadPoolCallBack";
            ThreadParams objArrParams = (ThreadParams)p_objThreadParams;

            bool bFlag = false;
            try
            {
                FolderId folderID;
                folderID = GetFolderID(objArrParams.f_Folder.m_folderPath);
                // An unknown folder returns without raising either event; the finally block still
                // runs.
                if (folderID == null)
                {
                    return;
                }

                //initial condition where current folder might be null at the starting
                if (m_objOffice365Engine.m_CurrentFolderID == null)
                    m_objOffice365Engine.m_CurrentFolderID = folderID;

                ItemInfo objItemInfo = new ItemInfo();
                objItemInfo.ReaderID = m_writerGUID.ToString();
                GenericMessageItem o365Item = objArrParams.f_objCreateParams.objGenericMsgItem;
                if (folderID != null)
                {
                    bFlag = m_objOffice365Engine.addItem(folderID, o365Item, ref objItemInfo, objArrParams.f_objExchangeService, UserService);
                    // Only this callback counts replayed items; the sequential branch of AddItem
                    // does not update m_noOfExpoertedSerItem.
                    if (m_objOffice365Engine.m_isItemDeSerialised)
                    {

                        m_noOfExpoertedSerItem = m_noOfExpoertedSerItem + 1;

                    }
                }
                if (bFlag)
                {
                    RaiseOnExportSuccess(objItemInfo);
                }
                else
                {
                    RaiseOnExportFailure(objItemInfo);
                }
                // The completion event is raised only when the count of finished deserialized
                // items equals the expected number.
                if (m_objOffice365Engine.m_isItemDeSerialised && m_noOfExpoertedSerItem == m_noOfSerItem)
                {
                    RaiseExportCompleted();
                }
            }
            catch (Exception e)
            {
                m_objLogFile.LogError("Office365EWSWriter", strFuncName, e);
            }
            finally
            {
                // Lowers the in-flight count and wakes one waiting AddItem, then marks the slot
                // object as no longer processing.
                System.Threading.Interlocked.Decrement(ref  this.m_intThreadCount);
                this.m_objResetEvent.Set();
                objArrParams.IsProcessing = false;
                GC.Collect();
            }
        }

        /// <summary>
        /// Treats a successful DNS resolution of a fixed public host name as proof of connectivity
        /// and returns false on any failure; no request is sent to the host itself.
        /// </summary>
        private bool InternetConnection()
        {
            try
            {
                System.Net.IPHostEntry ipEntry = System.Net.Dns.GetHostEntry("www.google.com");
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion

        /// <summary>
        /// Exact, case-sensitive key lookup in the map that AddFolder fills; an unknown path
        /// returns null instead of throwing.
        /// </summary>
        internal FolderId GetFolderID(string p_folderPath)
        {
            string strFuncName = "GetFolderID";
            FolderId tempFolderID = null;

            try
            {
                if (m_objFolderColl.ContainsKey(p_folderPath))
                    tempFolderID = m_objFolderColl[p_folderPath];
            }
            catch (Exception e)
            {
                m_objLogFile.LogError("Office365EWSWriter", strFuncName, e);
            }
            return tempFolderID;
        }

        /// <summary>
        /// Both accessors throw NotSupportedException.
        /// </summary>
        public bool DiskFullContinue
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }
        /// <summary>
        /// The same id for the life of the instance, created in the constructor.
        /// </summary>
        public Guid GetWriterID()
        {
            return m_writerGUID;
        }
        #endregion
        #region---------------------IMAILBOXWRITER IMPLEMENTATION---------------------

        public event ExportDriveFull OnExportDriveFull;
        public event TORTEZA.Writer.ExportFailure OnExportFailure;
        public event TORTEZA.Writer.ExportSuccess OnExportSuccess;
        /// <summary>
        /// Does nothing, so OnExportDriveFull is not raised through this method.
        /// </summary>
        public void RaiseOnExportDriveFull()
        {
        }
        /// <summary>
        /// Handlers run synchronously on the calling thread, which is a pool thread on the parallel
        /// path.
        /// </summary>
        public void RaiseOnExportFailure(TORTEZA.Writer.ItemInfo p_Info)
        {
            if (OnExportFailure != null)
                OnExportFailure(p_Info);
        }
        /// <summary>
        /// Called from DeSerialize when nothing was serialized and from the callback when the
        /// replay count is reached.
        /// </summary>
        public void RaiseExportCompleted()
        {
            if (OnExportCompleted != null)
                OnExportCompleted();
        }
        public void RaiseOnExportSuccess(TORTEZA.Writer.ItemInfo p_Info)
        {
            if (OnExportSuccess != null)
                OnExportSuccess(p_Info);
        }
        public void RaiseOnFileNameChanged(TORTEZA.Writer.ExportFileInfo p_objEptFileInfo)
        {
        }
        #endregion
        #region------------------------IMAILBOXWRITER2 IMPLEMENTATION----------------------
        /// <summary>
        /// Clears the path-to-id map, so AddItem and the callback cannot resolve any folder until
        /// AddFolder records it again.
        /// </summary>
        public void Release()
        {
            if (m_objFolderColl != null)
                m_objFolderColl.Clear();
        }
        public event ExportFileNameChanged onExportFileNameChanged;
        /// <summary>
        /// Does nothing with the chunk.
        /// </summary>
        public void AppendChunk(TORTEZA.DalvoNix.Folder objFolder, TORTEZA.DalvoNix.DocumentChunk objDocumentChunk)
        {
        }
        /// <summary>
        /// Not supported; replay goes through Resume and DeSerialize instead.
        /// </summary>
        public bool Deseriallize(string p_DeserializePath)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Not supported by this writer.
        /// </summary>
        public DataTable GetMigratedIDCollection(string p_dataFilePath)
        {
            throw new NotSupportedException();
        }
        #endregion-------------------------------------------------------------------------
    }
}
