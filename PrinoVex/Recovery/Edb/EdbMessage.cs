/*
 * Stores the recovered properties of one mailbox item from an EDB database and copies the engine's
 * per-row column dictionaries into those properties. SetFields and SetFields_2013 read a
 * dictionary of column name to value list and use element 0 of each list; one SetFields overload
 * also copies values into an output Mail. AddItemToGlobalHash then turns the item into a row of a
 * per-folder DataTable kept in the shared ApplicationVariables hashtable, and creates and shapes
 * that table on first use. The _2013 methods instead add id, page key and folder rows to the
 * mailbox's own table and record property-number-to-name pairs. Private helpers decompress
 * LZFU-coded RTF bodies and parse raw EML bytes through Chilkat.Email into attachments,
 * recipients, sender, subject and bodies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using Chilkat;
using TORTEZA.DalvoNix;
using EdbLogReader;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// Class for keeping all information regarding a particular message
    /// </summary>
    [Serializable()]
    public class EdbMessage
    {
        #region Local Variables

        /// <summary>
        /// Engine state passed in through the constructor. The methods below read the helper
        /// object, the format version, the demo-reader switch and the stop flag from it, and write
        /// to its folder and mailbox hashtables. Every method that touches m_appVariables assumes
        /// it is non-null.
        /// </summary>
        private EdbEngine.ApplicationVariables m_appVariables;
        /// <summary>
        /// ILog interface for logging purpose
        /// </summary>
        internal static log4net.ILog m_objLogFile = log4net.LogManager.GetLogger("EDB Engine");
        // Stores the return value
        private bool f_boolReturn;
        //instance variables containing size,subject and code page id of the message
        private string m_Size;
        /// <summary>
        /// The subject is built in pieces by SetFields: the C8/S3d value is put in front and the
        /// Se1d value is appended. Each part therefore lands on whatever is already stored,
        /// starting from the empty string the constructor sets.
        /// </summary>
        private string m_strSubject;
        /// <summary>
        /// Stays -1 unless an L3fde column parses as an integer, so -1 means no code page was read.
        /// </summary>
        private int m_intInternetCodePageID;
        private bool m_boolIsPartial;

        private string m_strSenderDisplayName;
        private string m_strFolderId;
        /// <summary>
        /// The To, CC and BCC arrays are filled only by ConvertEmlToEdbMsgObj. When a parsed EML
        /// has no recipients of a kind, the array keeps its earlier value, which is null on a fresh
        /// object.
        /// </summary>
        private EdbRecipient[] m_objTo;
        private EdbRecipient[] m_objCC;
        private EdbRecipient[] m_objBCC;
        /// <summary>
        /// Set only when the parsed EML has a non-empty From header. It carries both the address
        /// and the display name.
        /// </summary>
        private EdbRecipient m_objFrom;

        /// <summary>
        /// Becomes the "Id" cell in SetValues and the first cell in SetValues_2013. It comes from
        /// C23, C24 or N67b0 in SetFields, or from MessageId in SetFields_2013.
        /// </summary>
        private string m_strMessageIndexId;
        private string m_strMessageType;
        /// <summary>
        /// Filled only by SetFields_2013 from MessageDocumentId. SetValues_2013 skips the item
        /// while it is empty.
        /// </summary>
        private string m_strLocalPageKey;
        private string m_strSenderEmail;
        private string m_strMessageID;
        private string m_strTransportHeader;
        /// <summary>
        /// The item class read from S1a. SetValues trims it and replaces it with IPM.Note when it
        /// is missing or not in its accepted list.
        /// </summary>
        private string m_strType;
        private bool m_boolHasAttachment;
        /// <summary>
        /// Holds DateTime.MinValue until a T39 or Te06 column, the EML date or
        /// SetPropertiesFromViewTable sets it. SetFields writes it only while it is still MinValue,
        /// so the first of T39 and Te06 to be handled wins.
        /// </summary>
        private DateTime m_SentOn;
        /// <summary>
        /// Set from T6709 by SetFields. After the column loop it is copied into SentOn, or filled
        /// from SentOn, when one of the two is missing.
        /// </summary>
        private DateTime m_ReceivedTime;
        private string m_strRTFBody;
        private string m_strFlagRequest;
        private string m_strSensitivity;
        /// <summary>
        /// Only the strings "0", "1" and "2" from L17 change it. The constructor starts it at 1, so
        /// any other value leaves it at 1.
        /// </summary>
        private int m_iImportance;
        private int m_iFlagStatus;
        /// <summary>
        /// Taken from the lowest bit of the Le07 value.
        /// </summary>
        private bool m_boolRead;

        internal byte[] m_btMessageBody;
        /// <summary>
        /// Set by ConvertEmlToEdbMsgObj from the EML's HTML body, wrapped in html tags when they
        /// are missing.
        /// </summary>
        internal string m_strMessageBody;
        /// <summary>
        /// One entry per EML attachment. Only the file name, raw data and content id are filled in.
        /// </summary>
        internal EdbAttachment[] objAttachment;
        #endregion

        #region Properties
        /// <summary>
        /// Kept as the text of the C17 or Le08 value, without parsing. SetValues copies it into the
        /// "Size" column as is.
        /// </summary>
        public string Size
        {
            get { return m_Size; }
            internal set { m_Size = value; }
        }

        /// <summary>
        /// Setter is internal, so outside code can read the built-up subject but only this assembly
        /// can change it.
        /// </summary>
        public string strSubject
        {
            get { return m_strSubject; }
            internal set { m_strSubject = value; }
        }

        public int InternetCodePageID
        {
            get { return m_intInternetCodePageID; }
            internal set { m_intInternetCodePageID = value; }
        }

        /// <summary>
        /// Starts false in the constructor. Nothing else in this class changes it.
        /// </summary>
        internal bool IsPartial
        {
            get { return m_boolIsPartial; }
            set { m_boolIsPartial = value; }
        }

        public string strSenderDisplayName
        {
            get { return m_strSenderDisplayName; }
            internal set { m_strSenderDisplayName = value; }
        }
        /// <summary>
        /// Also serves as the hashtable key in AddItemToGlobalHash. Items that never got a folder
        /// id all share the table stored under the empty string.
        /// </summary>
        public string strFolderId
        {
            get { return m_strFolderId; }
            internal set { m_strFolderId = value; }
        }
        public EdbRecipient[] To
        {
            get { return m_objTo; }
            internal set { m_objTo = value; }
        }
        public EdbRecipient[] CC
        {
            get { return m_objCC; }
            internal set { m_objCC = value; }
        }
        public EdbRecipient[] BCC
        {
            get { return m_objBCC; }
            internal set { m_objBCC = value; }
        }
        public EdbRecipient From
        {
            get { return m_objFrom; }
            internal set { m_objFrom = value; }
        }
        public string strMessageIndexId
        {
            get { return m_strMessageIndexId; }
            internal set { m_strMessageIndexId = value; }
        }
        public string strMessageType
        {
            get { return m_strMessageType; }
            internal set { m_strMessageType = value; }
        }

        public string strLocalPageKey
        {
            get { return m_strLocalPageKey; }
            internal set { m_strLocalPageKey = value; }
        }
        public string strSenderEmail
        {
            get { return m_strSenderEmail; }
            internal set { m_strSenderEmail = value; }
        }
        public string strMessageID
        {
            get { return m_strMessageID; }
            internal set { m_strMessageID = value; }
        }
        public string strTransportHeader
        {
            get { return m_strTransportHeader; }
            internal set { m_strTransportHeader = value; }
        }
        public string strType
        {
            get { return m_strType; }
            // Assigned from S1a in SetFields and overwritten by SetValues during type
            // normalisation.
            internal set { m_strType = value; ; }
        }
        public bool boolHasAttachment
        {
            get { return m_boolHasAttachment; }
            internal set { m_boolHasAttachment = value; }
        }
        /// <summary>
        /// Public setter, unlike most properties here. SetPropertiesFromViewTable and
        /// ConvertEmlToEdbMsgObj both write it.
        /// </summary>
        public DateTime SentOn
        {
            get { return m_SentOn; }
            set { m_SentOn = value; }
        }
        public DateTime ReceivedTime
        {
            get { return m_ReceivedTime; }
            set { m_ReceivedTime = value; }
        }
        /// <summary>
        /// Holds the plain-text body when the item came from EML. Nothing in this class puts
        /// decoded RTF here.
        /// </summary>
        public string RTFBody
        {
            get { return m_strRTFBody; }
            set { m_strRTFBody = value; }
        }

        /// <summary>
        /// Copied into the "FollowUp" column by SetValues, and only when it is non-null.
        /// </summary>
        public string FlagRequest
        {
            get { return m_strFlagRequest; }
            internal set { m_strFlagRequest = value; }
        }

        /// <summary>
        /// Copied into the "Sensitivity" column only when it is non-null. No method in this class
        /// assigns it.
        /// </summary>
        public string strSensitivity
        {
            get { return m_strSensitivity; }
            set { m_strSensitivity = value; }
        }

        public int Importance
        {
            get { return m_iImportance; }
            set { m_iImportance = value; }
        }

        public int FlagStatus
        {
            get { return m_iFlagStatus; }
            set { m_iFlagStatus = value; }
        }
        public bool boolRead
        {
            get { return m_boolRead; }
            internal set { m_boolRead = value; }
        }
        /// <summary>
        /// Exposes the internal raw body field. This class never fills it.
        /// </summary>
        public byte[] bytArrMessageBody
        {
            get { return m_btMessageBody; }
            internal set { m_btMessageBody = value; }
        }
        public string MessageBody
        {
            get { return m_strMessageBody; }
            internal set { m_strMessageBody = value; }
        }
        /// <summary>
        /// Backed by objAttachment, which ConvertEmlToEdbMsgObj replaces with a new array whenever
        /// the EML has at least one attachment.
        /// </summary>
        public EdbAttachment[] Attachments
        {
            get { return objAttachment; }
            internal set { objAttachment = value; }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Starts the subject, sender name, folder id and index id as empty strings. A row built
        /// before any columns arrive therefore holds "" in Id, From, Subject and FolderID rather
        /// than null.
        /// </summary>
        public EdbMessage(EdbEngine.ApplicationVariables p_appVariables)
        {
            this.m_appVariables = null;
            this.f_boolReturn = true;
            this.m_appVariables = p_appVariables;
            this.strSubject = "";
            this.strSenderDisplayName = "";
            this.strFolderId = "";
            this.strMessageIndexId = "";
            this.InternetCodePageID =
                -1;

            // Default importance is 1, so a missing or unrecognised L17 value still gives the
            // "Importance" column the text "1".
            this.Importance = 1;
            this.IsPartial = false;
        }
        #endregion

        #region Internal Functions

        /// <summary>
        /// Fills SentOn and strMessageID from one row of a view table whose columns include "Date"
        /// and "MessageID", the names InitializeDatatable creates. Any failure is swallowed by the
        /// empty catch and leaves the assignments made so far.
        /// </summary>
        internal void SetPropertiesFromViewTable(DataRow p_dtRow)
        {
            try
            {
                if (p_dtRow != null)
                {
                    // The year check catches both an unset SentOn (DateTime.MinValue is year 1)
                    // and any implausibly early date. A DBNull cell is not null, so an empty date
                    // cell reaches DateTime.Parse(""), which throws, and MessageID is then not
                    // read either.
                    if ((this.SentOn.Year < 1950) && (p_dtRow["Date"] != null))
                    {
                        this.SentOn = DateTime.Parse(p_dtRow["Date"].ToString());
                    }
                    if (p_dtRow["MessageID"] != null)
                        this.strMessageID = p_dtRow["MessageID"].ToString();
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Loops over every column but reacts only to C4, which replaces the subject with its first
        /// value; C3 is matched and ignored. A failing key is logged and the loop goes on. The
        /// method returns true once the loop ends, and false only when enumeration itself throws,
        /// for example on a null dictionary.
        /// </summary>
        internal bool SetContactFields_2013(ref Dictionary<string, ArrayList> p_dictColVal)
        {
            bool f_boolReturn = false;
            try
            {
                foreach (string f_strKey in p_dictColVal.Keys)
                {
                    try
                    {
                        ArrayList f_arrColumValue = p_dictColVal[f_strKey];

                        // An empty ArrayList makes index 0 throw ArgumentOutOfRangeException. The
                        // inner catch logs it and the next key is processed.
                        if (f_arrColumValue != null && f_arrColumValue[0] != null)
                        {
                            switch (f_strKey)
                            {
                                case "C3": break;
                                case "C4":
                                    {
                                        strSubject = f_arrColumValue[0].ToString();
                                        break;
                                    }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                    }
                }
                f_boolReturn = true;
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return f_boolReturn;
        }
        /// <summary>
        /// Reads three fixed keys, each only if present: MessageDocumentId into the local page key,
        /// FolderId and MessageId. Unlike SetFields there is no per-key catch. A non-numeric
        /// MessageDocumentId therefore throws out of the whole try, leaves the folder and index ids
        /// unread and returns false.
        /// </summary>
        internal bool SetFields_2013(ref Dictionary<string, ArrayList> p_dictColVal)
        {
            bool f_boolReturn = false;
            ArrayList f_arrColumValue = null;
            try
            {
                if (p_dictColVal.ContainsKey("MessageDocumentId"))
                {
                    f_arrColumValue = p_dictColVal["MessageDocumentId"];

                    // Values containing "M", and the value "0", are skipped. Others are parsed as
                    // Int32 and passed to GetEdb2013RecordIndex in hex; for example, 300 is passed
                    // as "12C".
                    if (f_arrColumValue != null && f_arrColumValue[0] != null)
                        if (!f_arrColumValue[0].ToString().Contains("M") && f_arrColumValue[0].ToString() != "0")
                            strLocalPageKey = m_appVariables.m_objHelper.GetEdb2013RecordIndex(
                                                     Convert.ToInt32(f_arrColumValue[0].ToString()).ToString("X"), false);

                }
                if (p_dictColVal.ContainsKey("FolderId"))
                {
                    f_arrColumValue = p_dictColVal["FolderId"];

                    if (f_arrColumValue != null && f_arrColumValue[0] != null)
                        strFolderId = (f_arrColumValue[0].ToString());
                }

                // MessageId is stored as text without the hex conversion the document id goes
                // through.
                if (p_dictColVal.ContainsKey("MessageId"))
                {
                    f_arrColumValue = p_dictColVal["MessageId"];
                    if (f_arrColumValue != null && f_arrColumValue[0] != null)
                        strMessageIndexId = (f_arrColumValue[0].ToString());
                }

                f_boolReturn = true;

            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return f_boolReturn;
        }

        /// <summary>
        /// Maps each column to a property by its key, using only element 0 of the value list. It
        /// also mirrors the code page, sender name and address, subject and the two dates into the
        /// Mail returned through p_objMail. That Mail is created before the try, so callers get an
        /// object even when false comes back. Each key has its own try, so one bad value is logged
        /// and the rest still apply. After the loop the sent and received times fill in for each
        /// other, and the Mail's dates are clamped to the range from EdbLogCommon.DefaultDate up to
        /// now.
        /// </summary>
        internal bool SetFields(ref Dictionary<string, ArrayList> p_dictColVal, out Mail p_objMail)
        {
            bool f_boolReturn = false;
            p_objMail = new Mail();
            try
            {
                foreach (string f_strKey in p_dictColVal.Keys)
                {
                    try
                    {
                        ArrayList f_arrColumValue = p_dictColVal[f_strKey];
                        if (f_arrColumValue != null && f_arrColumValue[0] != null)
                        {
                            // Every key and its first value are logged at Debug level before the
                            // switch, including keys the switch ignores.
                            EdbEngine.ObjectHolder.m_objLogFile.Debug("Key...fffffff.." + f_strKey);
                            var f_strColumnValueString = Convert.ToString(f_arrColumValue[0]);

                            EdbEngine.ObjectHolder.m_objLogFile.Debug("Value...ffffff.." + f_strColumnValueString);
                            switch (f_strKey)
                            {
                                case "L3fde":
                                    {
                                        // int.Parse throws on non-numeric text. The per-key catch
                                        // then leaves InternetCodePageID at -1 and the Mail's code
                                        // page unset.
                                        InternetCodePageID = int.Parse(f_arrColumValue[0].ToString());
                                        p_objMail.InternetCodepage = InternetCodePageID;
                                        break;
                                    }
                                case "S1a":
                                    {
                                        strType = f_arrColumValue[0].ToString();
                                        break;
                                    }
                                case "S42":
                                    {
                                        // In demo-reader mode the name goes through
                                        // AddStringsForDemoReader before it is stored. The Mail
                                        // receives that same changed value.
                                        if (m_appVariables.isReaderDemo)
                                        {
                                            strSenderDisplayName =
                                                m_appVariables.m_objHelper.AddStringsForDemoReader(
                                                    f_arrColumValue[0].ToString());
                                        }
                                        else
                                            strSenderDisplayName = f_arrColumValue[0].ToString();
                                        p_objMail.SenderName = strSenderDisplayName;
                                        break;
                                    }
                                case "S4031":
                                    {
                                        // Follows the same demo-reader rule as the sender name,
                                        // applied to the sender address.
                                        if (m_appVariables.isReaderDemo)
                                        {
                                            strSenderEmail =
                                                m_appVariables.m_objHelper.AddStringsForDemoReader(
                                                    f_arrColumValue[0].ToString());
                                        }
                                        else
                                            strSenderEmail = f_arrColumValue[0].ToString();
                                        p_objMail.SenderEmailAddress = strSenderEmail;
                                        break;
                                    }
                                // The raw text is stored first and kept if a later step throws. In
                                // format version 20 the boxed value is cast to Int32 and turned
                                // into a record index from its hex form; a value that is not a
                                // boxed Int32 makes the cast throw, so the text stays. Otherwise
                                // the text's UTF-16 bytes go through a hex round trip, and when
                                // IsUnicode says no, those bytes are read back as UTF-8.
                                case "S1035":
                                    {
                                        strMessageID = f_arrColumValue[0].ToString();
                                        // BitConverter writes bytes as dash-separated hex pairs;
                                        // removing the dashes gives, for "A", the string "4100"
                                        // (0x41 followed by 0x00 in UTF-16).
                                        string m_strByte = BitConverter
                                            .ToString(Encoding.Unicode.GetBytes(f_arrColumValue[0].ToString()))
                                            .Replace("-", "");
                                        byte[] f_bytMessageData = m_appVariables.m_objHelper.HexStringToByteArray(m_strByte);
                                        if (m_appVariables.m_formatVersion == 20)
                                        {
                                            strMessageID = m_appVariables.m_objHelper.GetEdb2013RecordIndex(
                                                ((Int32)f_arrColumValue[0]).ToString("X"), false);
                                        }
                                        else if (!m_appVariables.m_objHelper.IsUnicode(ref f_bytMessageData))
                                        {
                                            strMessageID = Encoding.UTF8.GetString(f_bytMessageData);
                                        }
                                        else strMessageID = f_arrColumValue[0].ToString();

                                        break;
                                    }
                                // Appends to whatever the subject already holds, so a prefix
                                // handled earlier stays in front. The Mail takes the subject as it
                                // stands at this point.
                                case "Se1d":
                                    {
                                        strSubject = strSubject + f_arrColumValue[0].ToString();
                                        p_objMail.Subject = strSubject;
                                        break;
                                    }
                                // The null test covers every element of the list, not just the
                                // first. A non-numeric flag value is ignored silently and boolRead
                                // keeps its previous value.
                                case "Le07":
                                    {
                                        if (f_arrColumValue.Contains(null))
                                            break;
                                        else
                                        {
                                            try
                                            {
                                                Int32 m_iFlag = Convert.ToInt32((f_arrColumValue[0]).ToString());
                                                // Only bit 0 matters. For example, 5 (binary 101)
                                                // marks the item read and 4 (binary 100) marks it
                                                // unread.
                                                if ((m_iFlag & 1) == 1)
                                                    boolRead = true;
                                                else
                                                    boolRead = false;
                                            }
                                            catch { }
                                        }
                                        break;
                                    }
                                case "L17":
                                    {
                                        // The comparison is on exact text, so "02" or " 2" leave
                                        // Importance unchanged.
                                        string strImportance = f_arrColumValue[0].ToString();
                                        if (strImportance == "0")
                                            Importance = 0;
                                        else if (strImportance == "1")
                                            Importance = 1;
                                        else if (strImportance == "2")
                                            Importance = 2;
                                        break;
                                    }
                                // Any null in the list, not only at index 0, leaves FlagRequest
                                // untouched.
                                case "S8027":
                                    {
                                        if (!f_arrColumValue.Contains(null))
                                            FlagRequest = (f_arrColumValue[0]).ToString();
                                        break;
                                    }
                                case "Q6748":
                                    {
                                        strFolderId = f_arrColumValue[0].ToString();
                                        break;
                                    }
                                // Three column names feed the same index id, so whichever is
                                // handled last wins. In format version 20 the value is converted
                                // like MessageDocumentId; a value containing "M", or the value
                                // "0", leaves the earlier id in place. Other versions store the
                                // text as is.
                                case "C23":
                                case "C24":
                                case "N67b0":
                                    {
                                        if (m_appVariables.m_formatVersion == 20)
                                        {
                                            if (!f_arrColumValue[0].ToString().Contains("M") && f_arrColumValue[0].ToString() != "0")
                                                this.strMessageIndexId = m_appVariables.m_objHelper.GetEdb2013RecordIndex(
                                                       Convert.ToInt32(f_arrColumValue[0].ToString()).ToString("X"), false);
                                        }
                                        else
                                            this.strMessageIndexId = f_arrColumValue[0].ToString();

                                        break;
                                    }
                                // Any text other than a case-insensitive "true", including "1",
                                // sets the flag to false. The last of C12 and Be1b to be handled
                                // decides.
                                case "C12":
                                case "Be1b":
                                    {
                                        // The comparison ignores case, so "True" and "true" both
                                        // count as an attachment.
                                        if (string.Equals(f_arrColumValue[0].ToString(), "true", StringComparison.OrdinalIgnoreCase))
                                            boolHasAttachment = true;
                                        else
                                            boolHasAttachment = false;
                                        break;
                                    }
                                // The value is read as a long Windows file time and converted to
                                // local time by DateTime.FromFileTime. A negative or out-of-range
                                // value throws; the empty catch then leaves ReceivedTime and the
                                // Mail date unchanged.
                                case "T6709":
                                    {
                                        try
                                        {
                                            string m_strReceivedTime = f_arrColumValue[0].ToString();
                                            this.ReceivedTime = DateTime.FromFileTime(long.Parse(m_strReceivedTime));
                                            m_objLogFile.Info("ReceivedTime " + this.ReceivedTime.ToString());
                                            p_objMail.ReceivedDateTime = this.ReceivedTime;
                                        }
                                        catch (Exception ex) { }
                                        break;
                                    }
                                // Converts only while SentOn is still MinValue, so a date already
                                // taken from Te06 or an earlier call is kept. The Mail gets the
                                // same instant unless it falls before DefaultDate or after the
                                // current time, in which case it gets DefaultDate.
                                case "T39":
                                    {
                                        try
                                        {
                                            if (DateTime.MinValue == this.SentOn)
                                            {
                                                string m_strSentTime = f_arrColumValue[0].ToString();
                                                this.SentOn = DateTime.FromFileTime(long.Parse(m_strSentTime));
                                                p_objMail.SentOn = this.SentOn;
                                                if (p_objMail.SentOn < EdbLogCommon.DefaultDate ||
                                                    p_objMail.SentOn > DateTime.Now)
                                                {
                                                    p_objMail.SentOn = EdbLogCommon.DefaultDate;
                                                }

                                                m_objLogFile.Info("SentOn " + this.SentOn.ToString());
                                            }
                                        }
                                        catch (Exception ex) { }
                                        finally
                                        {
                                            if (p_objMail.SentOn < EdbLogCommon.DefaultDate ||
                                                p_objMail.SentOn > DateTime.Now)
                                            {
                                                p_objMail.SentOn = EdbLogCommon.DefaultDate;
                                            }
                                        }
                                        break;
                                    }
                                // Second source for SentOn with the same first-one-wins rule and
                                // the same clamp on the Mail date.
                                case "Te06":
                                    {
                                        try
                                        {
                                            if (DateTime.MinValue == this.SentOn)
                                            {
                                                string m_strSentTime = f_arrColumValue[0].ToString();
                                                this.SentOn = DateTime.FromFileTime(long.Parse(m_strSentTime));
                                                p_objMail.SentOn = this.SentOn;
                                                if (p_objMail.SentOn < EdbLogCommon.DefaultDate ||
                                                    p_objMail.SentOn > DateTime.Now)
                                                {
                                                    p_objMail.SentOn = EdbLogCommon.DefaultDate;
                                                }
                                                m_objLogFile.Info("SentOn " + this.SentOn.ToString());
                                            }
                                        }
                                        catch (Exception ex) { }
                                        finally
                                        {
                                            if (p_objMail.SentOn < EdbLogCommon.DefaultDate ||
                                                p_objMail.SentOn > DateTime.Now)
                                            {
                                                p_objMail.SentOn = EdbLogCommon.DefaultDate;
                                            }
                                        }
                                        break;
                                    }
                                // Put in front of the stored subject, so a prefix column and Se1d
                                // give "RE: Hello" from "RE: " and "Hello" in either order.
                                case "C8":
                                case "S3d":
                                    {
                                        strSubject = f_arrColumValue[0].ToString() + strSubject;
                                        break;
                                    }
                                // Stored as text; if both C17 and Le08 are present, the one
                                // handled last wins.
                                case "C17":
                                case "Le08":
                                    {
                                        if (f_arrColumValue[0] != null)
                                            this.Size = f_arrColumValue[0].ToString();
                                        break;
                                    }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.Error(ex.Message);
                        m_objLogFile.Error(ex.StackTrace);
                    }
                }
                // f_intyear is SentOn's year taken before either assignment. If SentOn is unset or
                // earlier than 1900 and ReceivedTime is set, SentOn copies ReceivedTime.
                // Otherwise, if ReceivedTime is unset or SentOn's year is before 1900, and SentOn
                // is set, ReceivedTime copies SentOn. With only T6709 present, both end up equal
                // to the received time.
                try
                {
                    int f_intyear = int.Parse(SentOn.Year.ToString());
                    if ((DateTime.MinValue == SentOn || f_intyear < 1900)
                        && DateTime.MinValue != ReceivedTime) //Added for Proper Email Display
                        SentOn = ReceivedTime;
                    else if ((DateTime.MinValue == ReceivedTime || f_intyear < 1900)
                             && DateTime.MinValue != SentOn) //Added for Proper Email Display
                        ReceivedTime = SentOn;

                    //Added to Fix the (Y2K) BUG for unallocated message
                    if (p_objMail.SentOn < EdbLogCommon.DefaultDate || p_objMail.SentOn > DateTime.Now)
                    {
                        p_objMail.SentOn = EdbLogCommon.DefaultDate;
                        if (p_objMail.ReceivedDateTime < EdbLogCommon.DefaultDate ||
                            p_objMail.ReceivedDateTime > DateTime.Now)
                            p_objMail.ReceivedDateTime = p_objMail.SentOn;
                    }
                }
                catch (Exception ex) { }
                // True once the loop has finished, even if single keys or the date step failed.
                // False only when enumerating the dictionary throws, for example when it is null.
                f_boolReturn = true;
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return f_boolReturn;
        }

        /// <summary>
        /// Applies the same column mapping as the overload above but builds no Mail, so the T39 and
        /// Te06 cases have no DefaultDate clamp or finally. The sent/received copying after the
        /// loop is the same. The two switch blocks are separate, so a key added to one is not
        /// handled by the other.
        /// </summary>
        internal bool SetFields(ref Dictionary<string, ArrayList> p_dictColVal)
        {
            bool f_boolReturn = false;

            try
            {
                foreach (string f_strKey in p_dictColVal.Keys)
                {
                    try
                    {
                        ArrayList f_arrColumValue = p_dictColVal[f_strKey];
                        if (f_arrColumValue != null && f_arrColumValue[0] != null)
                        {
                            EdbEngine.ObjectHolder.m_objLogFile.Debug("Key...fffffff.." + f_strKey);
                            var f_strColumnValueString = Convert.ToString(f_arrColumValue[0]);

                            EdbEngine.ObjectHolder.m_objLogFile.Debug("Value...ffffff.." + f_strColumnValueString);
                            switch (f_strKey)
                            {
                                // As above, a non-numeric code page is caught per key and leaves
                                // -1 in place.
                                case "L3fde":
                                    {
                                        InternetCodePageID = int.Parse(f_arrColumValue[0].ToString());
                                        break;
                                    }
                                case "S1a":
                                    {
                                        strType = f_arrColumValue[0].ToString();
                                        break;
                                    }
                                // The demo-reader substitution applies here too, but nothing
                                // outside this object receives the name.
                                case "S42":
                                    {
                                        if (m_appVariables.isReaderDemo)
                                        {
                                            strSenderDisplayName =
                                                m_appVariables.m_objHelper.AddStringsForDemoReader(
                                                    f_arrColumValue[0].ToString());
                                        }
                                        else
                                            strSenderDisplayName = f_arrColumValue[0].ToString();
                                        break;
                                    }
                                case "S4031":
                                    {
                                        if (m_appVariables.isReaderDemo)
                                        {
                                            strSenderEmail = m_appVariables.m_objHelper.AddStringsForDemoReader(
                                                f_arrColumValue[0].ToString());
                                        }
                                        else
                                            strSenderEmail = f_arrColumValue[0].ToString();
                                        break;
                                    }
                                // The same three-way choice as in the Mail-building overload. In
                                // format version 20 a value that is not a boxed Int32 leaves the
                                // raw text stored by the first assignment.
                                case "S1035":
                                    {
                                        strMessageID = f_arrColumValue[0].ToString();
                                        string m_strByte = BitConverter
                                            .ToString(Encoding.Unicode.GetBytes(f_arrColumValue[0].ToString()))
                                            .Replace("-", "");
                                        byte[] f_bytMessageData = m_appVariables.m_objHelper.HexStringToByteArray(m_strByte);
                                        if (m_appVariables.m_formatVersion == 20)
                                        {
                                            strMessageID = m_appVariables.m_objHelper.GetEdb2013RecordIndex(
                                        ((Int32)f_arrColumValue[0]).ToString("X"), false);
                                        }
                                        else if (!m_appVariables.m_objHelper.IsUnicode(ref f_bytMessageData))
                                        {
                                            strMessageID = Encoding.UTF8.GetString(f_bytMessageData);
                                        }
                                        else strMessageID = f_arrColumValue[0].ToString();


                                        break;
                                    }
                                // Appended after any prefix already present; a second Se1d-style
                                // call on the same object keeps appending to the earlier subject.
                                case "Se1d":
                                    {
                                        strSubject = strSubject + f_arrColumValue[0].ToString();
                                        break;
                                    }
                                case "Le07":
                                    {
                                        // An odd flag such as 1 marks the item read, an even one
                                        // such as 0 or 2 unread; unparsable text keeps the earlier
                                        // state.
                                        if (f_arrColumValue.Contains(null))
                                            break;
                                        else
                                        {
                                            try
                                            {
                                                Int32 m_iFlag = Convert.ToInt32((f_arrColumValue[0]).ToString());
                                                if ((m_iFlag & 1) == 1)
                                                    boolRead = true;
                                                else
                                                    boolRead = false;
                                            }
                                            catch { }
                                        }
                                        break;
                                    }
                                // Values outside "0", "1" and "2", such as "3", keep the
                                // constructor's default of 1.
                                case "L17":
                                    {
                                        string strImportance = f_arrColumValue[0].ToString();
                                        if (strImportance == "0")
                                            Importance = 0;
                                        else if (strImportance == "1")
                                            Importance = 1;
                                        else if (strImportance == "2")
                                            Importance = 2;
                                        break;
                                    }
                                case "S8027":
                                    {
                                        if (!f_arrColumValue.Contains(null))
                                            FlagRequest = (f_arrColumValue[0]).ToString();
                                        break;
                                    }
                                case "Q6748":
                                    {
                                        strFolderId = f_arrColumValue[0].ToString();
                                        break;
                                    }
                                // In format version 20, "0" and any value containing "M" are
                                // skipped; 4096 becomes the hex string "1000" before
                                // GetEdb2013RecordIndex.
                                case "C23":
                                case "C24":
                                case "N67b0":
                                    {
                                        if (m_appVariables.m_formatVersion == 20)
                                        {
                                            if (!f_arrColumValue[0].ToString().Contains("M") && f_arrColumValue[0].ToString() != "0")
                                                this.strMessageIndexId = m_appVariables.m_objHelper.GetEdb2013RecordIndex(
                                                       Convert.ToInt32(f_arrColumValue[0].ToString()).ToString("X"), false);
                                        }
                                        else
                                            this.strMessageIndexId = f_arrColumValue[0].ToString();
                                        break;
                                    }
                                // A value of "True" or "TRUE" counts as an attachment; "1" or
                                // "yes" do not.
                                case "C12":
                                case "Be1b":
                                    {
                                        if (string.Equals(f_arrColumValue[0].ToString(), "true", StringComparison.OrdinalIgnoreCase))
                                            boolHasAttachment = true;
                                        else
                                            boolHasAttachment = false;
                                        break;
                                    }
                                // A file-time value that cannot be parsed or converted is dropped
                                // silently and leaves ReceivedTime at its previous value.
                                case "T6709":
                                    {
                                        try
                                        {
                                            string m_strReceivedTime = f_arrColumValue[0].ToString();
                                            this.ReceivedTime = DateTime.FromFileTime(long.Parse(m_strReceivedTime));
                                            m_objLogFile.Info("ReceivedTime " + this.ReceivedTime.ToString());
                                        }
                                        catch (Exception ex) { }
                                        break;
                                    }
                                // Without the Mail there is no range clamp, so an early or future
                                // file time is stored in SentOn as is.
                                case "T39":
                                    {
                                        try
                                        {
                                            if (DateTime.MinValue == this.SentOn)
                                            {
                                                string m_strSentTime = f_arrColumValue[0].ToString();
                                                this.SentOn = DateTime.FromFileTime(long.Parse(m_strSentTime));
                                                m_objLogFile.Info("SentOn " + this.SentOn.ToString());
                                            }
                                        }
                                        catch (Exception ex) { }
                                        break;
                                    }
                                // Like T39, used only when SentOn has not yet been set by an
                                // earlier column.
                                case "Te06":
                                    {
                                        try
                                        {
                                            if (DateTime.MinValue == this.SentOn)
                                            {
                                                string m_strSentTime = f_arrColumValue[0].ToString();
                                                this.SentOn = DateTime.FromFileTime(long.Parse(m_strSentTime));
                                                m_objLogFile.Info("SentOn " + this.SentOn.ToString());
                                            }
                                        }
                                        catch (Exception ex) { }
                                        break;
                                    }
                                // Prefix columns are placed before the current subject text.
                                case "C8":
                                case "S3d":
                                    {
                                        strSubject = f_arrColumValue[0].ToString() + strSubject;
                                        break;
                                    }
                                case "C17":
                                case "Le08":
                                    {
                                        if (f_arrColumValue[0] != null)
                                            this.Size = f_arrColumValue[0].ToString();
                                        break;
                                    }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.Error(ex.Message);
                        m_objLogFile.Error(ex.StackTrace);
                    }
                }
                // Same cross-fill as the other overload: a missing or pre-1900 SentOn takes
                // ReceivedTime, else a missing ReceivedTime takes SentOn.
                try
                {
                    int f_intyear = int.Parse(SentOn.Year.ToString());
                    if ((DateTime.MinValue == SentOn || f_intyear < 1900)
                        && DateTime.MinValue != ReceivedTime) //Added for Proper Email Display
                        SentOn = ReceivedTime;
                    else if ((DateTime.MinValue == ReceivedTime || f_intyear < 1900)
                             && DateTime.MinValue != SentOn) //Added for Proper Email Display
                        ReceivedTime = SentOn;
                }
                catch (Exception ex) { }
                // Reached even when individual keys failed; only a failure to enumerate the
                // dictionary gives false.
                f_boolReturn = true;
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return f_boolReturn;
        }

        /// <summary>
        /// Function for converting eml data to EdbMessage object
        /// </summary>
        /// <returns>Local eml path for attachments</returns>
        private string ConvertEmlToEdbMsgObj(Object p_objEmldata)
        {
            // Writes the raw bytes to a fresh .eml path through CreateEml, loads that file with
            // Chilkat.Email, and copies attachments, Bcc, CC, To, sender, date, subject and bodies
            // into this object. The file is deleted only after a successful load, so a file
            // Chilkat cannot parse stays on disk. Returns the path it wrote, or "" when CreateEml
            // failed, in which case LoadEml gets an empty path and nothing is copied.
            string f_strAttachmentPath = null;
            int f_iIndex = 0;
            int f_iMaxCount = 0;

            try
            {
                f_strAttachmentPath = CreateEml(p_objEmldata, true);
                Chilkat.Email objEmlMail = new Chilkat.Email();
                if (objEmlMail.LoadEml(f_strAttachmentPath))
                {
                    //To Get Attachments
                    f_iMaxCount = objEmlMail.NumAttachments;
                    // A count of zero leaves the array at its earlier value (null on a fresh
                    // object) rather than an empty array.
                    if (f_iMaxCount > 0)
                    {
                        Attachments = new EdbAttachment[f_iMaxCount];
                        for (f_iIndex = 0; f_iIndex < f_iMaxCount; f_iIndex++)
                        {
                            // Each attachment is read by the same zero-based index Chilkat uses,
                            // so entries keep the EML's order.
                            Attachments[f_iIndex] = new EdbAttachment(m_appVariables);
                            Attachments[f_iIndex].m_strAttachmentFileName = objEmlMail.GetAttachmentFilename(f_iIndex);
                            Attachments[f_iIndex].m_btAttachmentData = objEmlMail.GetAttachmentData(f_iIndex);
                            Attachments[f_iIndex].m_strContentId = objEmlMail.GetAttachmentContentID(f_iIndex);
                        }
                    }

                    //To Get BCC
                    f_iMaxCount = objEmlMail.NumBcc;
                    if (f_iMaxCount > 0)
                    {
                        BCC = new EdbRecipient[f_iMaxCount];
                        for (f_iIndex = 0; f_iIndex < f_iMaxCount; f_iIndex++)
                        {
                            // Only the address is set on Bcc, CC and To entries; strName stays
                            // unset for them.
                            BCC[f_iIndex] = new EdbRecipient();
                            BCC[f_iIndex].strEmail = objEmlMail.GetBcc(f_iIndex);
                        }
                    }

                    //To Get CC
                    f_iMaxCount = objEmlMail.NumCC;
                    if (f_iMaxCount > 0)
                    {
                        CC = new EdbRecipient[f_iMaxCount];
                        for (f_iIndex = 0; f_iIndex < f_iMaxCount; f_iIndex++)
                        {
                            CC[f_iIndex] = new EdbRecipient();
                            CC[f_iIndex].strEmail = objEmlMail.GetCC(f_iIndex);
                        }
                    }

                    //To Get Recepients
                    f_iMaxCount = objEmlMail.NumTo;
                    if (f_iMaxCount > 0)
                    {
                        To = new EdbRecipient[f_iMaxCount];
                        for (f_iIndex = 0; f_iIndex < f_iMaxCount; f_iIndex++)
                        {
                            To[f_iIndex] = new EdbRecipient();
                            To[f_iIndex].strEmail = objEmlMail.GetTo(f_iIndex);
                        }
                    }

                    //To Get FROM
                    if (!string.IsNullOrEmpty(objEmlMail.From))
                    {
                        From = new EdbRecipient();
                        strSenderEmail = From.strEmail = objEmlMail.FromAddress;
                        From.strName = objEmlMail.FromName;
                    }

                    //Sent On
                    if (p_objEmldata != null) SentOn = objEmlMail.EmailDate;

                    //To Get Subject
                    strSubject = objEmlMail.Subject;

                    // The plain-text body goes into RTFBody, not MessageBody.
                    if (objEmlMail.HasPlainTextBody())
                        RTFBody = objEmlMail.GetPlainTextBody();
                    if (objEmlMail.HasHtmlBody())
                    {
                        MessageBody = objEmlMail.GetHtmlBody();
                        if (MessageBody != null)
                        {
                            // The checks look for the exact lowercase tags, so "<p>Hi</p>" becomes
                            // "<html><p>Hi</p></html>", while a body starting with "<HTML>" or
                            // "<html lang=...>" also gets a second "<html>" in front.
                            if (!MessageBody.Contains("<html>")) MessageBody = "<html>" + MessageBody;
                            if (!MessageBody.Contains("</html>")) MessageBody += "</html>";
                        }
                    }
                    // Removes the temporary file once its contents have been copied into this
                    // object.
                    if (File.Exists(f_strAttachmentPath))
                        File.Delete(f_strAttachmentPath);
                }
            }
            catch (Exception ex)
            {

            }

            return f_strAttachmentPath;
        }

        /// <summary>
        /// function for LZFU Decoding
        /// </summary>
        /// <param name="p_InBufferArr">LZFU Encoded Body of message</param>
        /// <param name="p_StrValue">Decoded String corresponding to RTF format</param>
        /// <returns>
        /// true if successful
        /// false if failure
        /// </returns>
        private bool LzfuDecoderVersion2(byte[] p_InBufferArr, out string p_StrValue)
        {
            // Reads the 16-byte header as four little-endian Int32 values and branches on the type
            // field. The compressed type runs an LZ decoder over a 4096-byte ring dictionary
            // preloaded with FourWithRTF; the other known type copies the bytes after the header.
            // The output is decoded as UTF-8. An unknown type, a buffer too short for the header,
            // or any exception returns false with p_StrValue null.
            p_StrValue = null;
            // Preloaded into the start of the dictionary, so early references in the compressed
            // stream can copy common RTF header text without it being stored in the input.
            string FourWithRTF =
                "{\\rtf1\\ansi\\mac\\deff0\\deftab720{\\fonttbl;}{\\f0\\fnil \\froman \\fswiss \\fmodern \\fscript \\fdecor MS Sans SerifSymbolArialTimes New RomanCourier{\\colortbl\\red0\\green0\\blue0\n\r\\par \\pard\\plain\\f0\\fs20\\b\\i\\u\\tab\\tx";

            byte[] decompress = null;
            // Ring buffer that references index into. Both read and write positions wrap at 4096.
            byte[] dict = new byte[4096];
            byte[] tmpdict1 = null;
            MemoryStream ms = new MemoryStream(p_InBufferArr);
            BinaryReader br = new BinaryReader(ms);
            try
            {
                // Only the raw size and the type steer decoding here. The compressed size and CRC
                // fields are read to move past them.
                int compressedSize = br.ReadInt32(); /* Compressed size */
                int uncompressedSize = br.ReadInt32(); /* Uncompressed size */
                int compressionType = br.ReadInt32(); /* Compression type */
                int Crc = br.ReadInt32(); /* CRC of the data */
                if (compressionType == 0x75465a4c)
                {
                    // each 2-byte reference expands to at most 17 bytes, so the output cannot exceed 9 bytes per input byte
                    decompress = new byte[(int)Math.Min((long)uncompressedSize, (long)p_InBufferArr.Length * 9)];
                    // Counts bytes written. With a raw size of 1000 and a 50-byte input, the
                    // buffer is min(1000, 450) = 450 bytes and decoding stops once it is full.
                    int decomp_pos = 0;
                    try
                    {
                        tmpdict1 = Encoding.UTF8.GetBytes(FourWithRTF);

                        // The preload text is all ASCII, so its UTF-8 byte count equals
                        // FourWithRTF.Length and the copy fills exactly that many dictionary
                        // bytes.
                        Array.Copy(tmpdict1, 0, dict, 0, FourWithRTF.Length);
                    }
                    catch (Exception ex)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                    }

                    // New bytes go into the dictionary right after the preloaded text and then
                    // wrap around the 4096-byte ring.
                    int dictPos = FourWithRTF.Length;
                    // Skips the 16-byte header read above.
                    int i = 0x10;
                    while (i < p_InBufferArr.Length - 2 && decomp_pos < decompress.Length)
                    {
                        // Each control byte holds flags for the next eight items, lowest bit
                        // first: 1 means a two-byte dictionary reference, 0 means one literal
                        // byte.
                        int controlByte = p_InBufferArr[i++] & 0xFF;
                        for (int n = 0; n < 8; n++)
                        {
                            if (decomp_pos >= decompress.Length)
                                break;

                            bool isReferenced = (controlByte & 1) == 1;
                            controlByte = controlByte >> 1;
                            if (isReferenced)
                            {
                                int refWord = ((p_InBufferArr[i++] & 0xFF) << 4) | ((p_InBufferArr[i++] & 0xFF) >> 4); // 12-bit reference into the dictionary, read first 8 bits plus 4 bits
                                int numBytes = (p_InBufferArr[i - 1] & 0x0F) + 2; // get the last 4 bits of 2 bytes to get the 4-bit reference length plus 2
                                // For reference bytes 0x12 0x34 the offset is 0x123 and the length
                                // is 0x4 + 2 = 6. Each copied byte is also written back at
                                // dictPos, so a reference may read bytes it produced a moment
                                // earlier.
                                try
                                {
                                    for (int j = 0; j < numBytes; j++)
                                    {
                                        if (decomp_pos >= decompress.Length)
                                            break;
                                        decompress[decomp_pos++] = dict[refWord];
                                        // Writing copied bytes back into the dictionary lets later
                                        // references reach them. Both indices wrap at 4096 so they
                                        // stay inside the ring.
                                        dict[dictPos] = dict[refWord];
                                        dictPos++;
                                        dictPos %= 4096;
                                        refWord++;
                                        refWord %= 4096;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                                    EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                                }
                            }
                            else // uncompressed byte
                            {
                                dict[dictPos] = p_InBufferArr[i]; // copy the next byte into the dictionary
                                dictPos++;
                                dictPos %= 4096;
                                decompress[decomp_pos++] = p_InBufferArr[i++]; // return the uncompressed (literal) byte
                            }
                        }
                    }
                    // A size mismatch is logged at Info level only, and the method still returns
                    // true with whatever was decoded.
                    if (decomp_pos != uncompressedSize)
                        EdbEngine.ObjectHolder.m_objLogFile.Info("Error decompressing RTF! Expected " + uncompressedSize + " bytes, got " + decomp_pos + "bytes");

                    //Copy Uncompressed Content
                    p_StrValue = Encoding.UTF8.GetString(decompress);
                    // Any unfilled tail of the buffer stays zero and appears as NUL characters at
                    // the end of the returned string.
                    return true;
                }
                // The stored-uncompressed type: the bytes after the 16-byte header are taken as is
                // and decoded as UTF-8.
                if (compressionType == 0x414c454d)
                {
                    decompress = new byte[p_InBufferArr.Length - 16];
                    Array.Copy(p_InBufferArr, 16, decompress, 0, (p_InBufferArr.Length - 16));
                    p_StrValue = Encoding.UTF8.GetString(decompress);
                    return true;
                }
            }
            catch (Exception ex)
            {

            }
            finally
            {
                // Closes the reader and stream on every exit path, including the early returns
                // above.
                if (br != null)
                {
                    br.Close();
                    br = null;
                }
                if (ms != null)
                {
                    ms.Close();
                    ms = null;
                }
                decompress = null;
                tmpdict1 = null;

                dict = null;
            }
            return false;
        }

        /// <summary>
        /// function for LZFU Decoding
        /// </summary>
        /// <param name="p_InBufferArr">LZFU Encoded Body of message</param>
        /// <param name="p_StrValue">Decoded String corresponding to RTF format</param>
        /// <returns>
        /// true if successful
        /// false if failure
        /// </returns>
        unsafe private bool lzfuDecoder(byte[] p_InBufferArr, out string p_StrValue)
        {
            // A second decoder for the same LZ scheme. It reads the header with BitConverter at
            // offsets 0, 4, 8 and 12, preloads the dictionary from C_RICH_FORMAT and starts
            // writing at 0xCF. It appends two 0x7D bytes and a zero byte, converts the result from
            // ISO-8859-1 to UTF-8, and trims trailing NULs. The header reads come before the try,
            // so a buffer shorter than 16 bytes throws to the caller. Past that point it returns
            // true, and if decoding throws, p_StrValue stays null.
            p_StrValue = null;
            byte[] dict = new byte[4096];
            UInt32 dictWritePos = 0;

            // Holds the four header fields; only cbSize and cbRawSize are used to drive the
            // decoding below.
            lzfuheader header_2010_header = new lzfuheader();
            byte control;
            byte bit;
            UInt32 i;
            int windowOffset;
            int windowLength;

            byte[] t1 = null;

            const string C_RICH_FORMAT = "{\\rtf1\\ansi\\mac\\deff0\\deftab720{\\fonttbl;}"
                                       + "{\\f0\\fnil \\froman \\fswiss \\fmodern \\fscrip"
                                       + "t \\fdecor MS Sans SerifSymbolArialTimes New Rom"
                                       + "anCourier{\\colortbl\\red0\\green0\\blue0\r\n\\p"
                                       + "ar \\pard\\plain\\f0\\fs20\\b\\i\\u\\tab\\tx";

            // Each character is cast straight to a byte, which keeps the ASCII preload text byte
            // for byte.
            for (int j = 0; j < C_RICH_FORMAT.Length; j++)
            {
                dict[j] = (byte)C_RICH_FORMAT[j];
            }

            header_2010_header.cbSize = BitConverter.ToUInt32(p_InBufferArr, 0);
            header_2010_header.cbRawSize = BitConverter.ToUInt32(p_InBufferArr, 4);
            header_2010_header.dwMagic = BitConverter.ToUInt32(p_InBufferArr, 8);
            header_2010_header.dwCRC = BitConverter.ToUInt32(p_InBufferArr, 12);

            UInt32 nextWritePos = 0xCF;

            try
            {
                fixed (byte* src = p_InBufferArr)
                {
                    dictWritePos = nextWritePos;
                    // each 2-byte reference expands to at most 17 bytes, so the output cannot exceed 9 bytes per input byte
                    long f_lRawSize = Math.Min((long)header_2010_header.cbRawSize, (long)p_InBufferArr.Length * 9);
                    // The extra 20 bytes leave room for the three bytes appended after decoding.
                    t1 = new byte[f_lRawSize + 20];

                    //skip header data
                    i = 0;
                    UInt32 t1idx = 0;
                    // i counts bytes after the 16-byte header, which is why every read adds 16.
                    // The loop runs while i + 17 is below the header's cbSize.
                    while ((i + 17) < header_2010_header.cbSize)
                    {
                        control = p_InBufferArr[i + 16];
                        i++;
                        // bit runs 1, 2, 4, ..., 128; doubling 128 as a byte gives 0, which ends
                        // the eight-flag loop.
                        for (bit = 1; (bit != 0) && (i + 17 < header_2010_header.cbSize); bit = (byte)(bit * 2))
                        {
                            if ((bit & control) == bit)
                            {
                                UInt16 tmp = (BitConverter.ToUInt16(p_InBufferArr, (int)i + 16));
                                i += 2;

                                // BitConverter reads little-endian, so the halves are swapped to
                                // treat the first byte as high. Bytes 0x12 0x34 read as 0x3412 and
                                // become 0x1234, giving offset 0x123 and length 6.
                                tmp = (UInt16)(((tmp & 0xFF00) >> 8) + ((tmp & 0xFF) << 8));

                                windowOffset = (tmp & 0xFFF0) >> 4;
                                windowLength = (tmp & 0xF) + 2;
                                for (UInt32 j = 0; j < windowLength; j++)
                                {
                                    // Reads wrap at 4096 like the write position, so an offset
                                    // near the end of the ring continues at its start.
                                    byte c = dict[(windowOffset + j) % 4096];

                                    dict[dictWritePos] = c;
                                    dictWritePos = (dictWritePos + 1) % 4096;
                                    t1[t1idx++] = c;

                                }
                            }
                            else // control bit not set
                            {
                                // A literal byte goes to both the output and the dictionary, so
                                // later references can copy it.
                                byte c = p_InBufferArr[i + 16];
                                i++;

                                dict[dictWritePos] = c;
                                dictWritePos = (dictWritePos + 1) % 4096;
                                t1[t1idx++] = c;
                            }
                        }
                    }

                    // The zero byte and the unused tail of t1 become NUL characters, which the
                    // TrimEnd below removes.
                    t1[t1idx++] = 0x7D;
                    t1[t1idx++] = 0x7D;
                    t1[t1idx++] = 0;

                    // The whole t1 buffer is converted, so each byte is read as one ISO-8859-1
                    // character, re-encoded as UTF-8 and decoded back to a string.
                    p_StrValue = Encoding.UTF8.GetString(Encoding.Convert(Encoding.GetEncoding("iso-8859-1"), Encoding.UTF8, t1));
                    // new char[1] is an array holding a single '\0', so only trailing NUL
                    // characters are removed.
                    p_StrValue = p_StrValue.TrimEnd(new char[1]);
                }
            }
            catch (Exception ex)
            {

            }
            return true;
        }

        /// <summary>
        /// Adds the current item to the global hash containing local page key vs item
        /// </summary>
        /// <returns>
        ///  true    - Success
        ///  false   - Error
        /// </returns>
        internal bool AddItemToGlobalHash()
        {
            // Looks up the item's table in hshFidDatatableMap by strFolderId. An existing table
            // gets a new row from SetValues and is stored back under the same key. A new table is
            // created, given its 13 columns by InitializeDatatable, filled, and stored only when
            // both steps succeed. Returns SetValues' result, so it is false when a stop was
            // requested.
            bool f_boolReturn = false;
            DataTable f_dtabFldItem = null;
            try
            {
                // The empty string is a valid key here, so items without a folder id share one
                // table.
                if (m_appVariables.hshFidDatatableMap.Contains(strFolderId))//if the corresponding datatable already there
                {
                    f_dtabFldItem = (DataTable)m_appVariables.hshFidDatatableMap[strFolderId];
                    f_boolReturn = SetValues(ref f_dtabFldItem);

                    //Addded to overcome the CLR Type Error
                    if (f_boolReturn)
                        m_appVariables.hshFidDatatableMap[strFolderId] = f_dtabFldItem;
                }
                else//if this is the first item for that particular folder
                {
                    f_dtabFldItem = new DataTable();
                    f_boolReturn = InitializeDatatable(ref f_dtabFldItem);
                    if (f_boolReturn)
                        f_boolReturn = SetValues(ref f_dtabFldItem);
                    if (f_boolReturn)
                        m_appVariables.hshFidDatatableMap[strFolderId] = f_dtabFldItem;
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            return f_boolReturn;
        }
        //To Add Property Mapping Collection to MailboxContext Global Hash Table
        internal bool AddPropertyMappingToGlobalHash_2013(ref Dictionary<string, ArrayList> p_dictColVal,
                                                          string f_strMailboxId)
        {
            // Reads PropNumber and PropDispId from the row. When both and the mailbox id are
            // non-empty and the name is not the text NULL in any letter case, it records number to
            // name in that mailbox's m_extendedPropertyNameMapping. The Hashtable is created when
            // the mailbox has none yet.
            bool f_boolReturn = false;
            ArrayList f_arrColumValue = null;
            string m_strPropId = null;
            string m_strPropName = null;
            Hashtable m_htPropCollection = null;
            try
            {
                if (p_dictColVal.ContainsKey("PropNumber"))
                {
                    f_arrColumValue = p_dictColVal["PropNumber"];
                    if (f_arrColumValue != null && f_arrColumValue[0] != null)
                        m_strPropId = (f_arrColumValue[0].ToString());
                }
                if (p_dictColVal.ContainsKey("PropDispId"))
                {
                    f_arrColumValue = p_dictColVal["PropDispId"];
                    if (f_arrColumValue != null && f_arrColumValue[0] != null)
                        m_strPropName = (f_arrColumValue[0].ToString());
                }
                // ToUpper makes "null", "Null" and "NULL" all count as a missing name.
                if (!string.IsNullOrEmpty(f_strMailboxId) && !string.IsNullOrEmpty(m_strPropId) &&
                    !string.IsNullOrEmpty(m_strPropName) && m_strPropName.ToUpper() != "NULL")
                {
                    EdbMailbox mailboxcontext = m_appVariables.hshMailbox[f_strMailboxId] as EdbMailbox;
                    if (mailboxcontext != null && mailboxcontext.m_extendedPropertyNameMapping != null)
                    {
                        m_htPropCollection = (m_appVariables.hshMailbox[f_strMailboxId] as EdbMailbox)
                            .m_extendedPropertyNameMapping;
                        // An existing property number keeps its first name; later duplicates are
                        // not added.
                        if (m_htPropCollection != null && !m_htPropCollection.ContainsKey(m_strPropId))
                            m_htPropCollection.Add(m_strPropId, m_strPropName);
                    }
                    else
                    {
                        m_htPropCollection = new Hashtable();
                        m_htPropCollection.Add(m_strPropId, m_strPropName);
                        (m_appVariables.hshMailbox[f_strMailboxId] as EdbMailbox).m_extendedPropertyNameMapping =
                            m_htPropCollection;
                    }
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            return f_boolReturn;
        }
        internal bool AddItemToGlobalHash_2013(string f_strMailboxId)
        {
            // Stores one row per item in the m_dtabItems table of the mailbox given by
            // f_strMailboxId. The table is created with three columns on first use and attached to
            // the mailbox only after the first row is added. An empty mailbox id returns false
            // without touching anything.
            bool f_boolReturn = false;
            DataTable f_dtabFldItem = null;
            try
            {
                if (!string.IsNullOrEmpty(f_strMailboxId))
                {
                    EdbMailbox f_objMailbox = m_appVariables.hshMailbox[f_strMailboxId] as EdbMailbox;
                    if (f_objMailbox != null && f_objMailbox.m_dtabItems != null) //if the corresponding datatable already there
                    {
                        f_dtabFldItem = (m_appVariables.hshMailbox[f_strMailboxId] as EdbMailbox).m_dtabItems;
                        f_boolReturn = SetValues_2013(ref f_dtabFldItem, f_strMailboxId);
                    }
                    else//if this is the first item for that particular folder
                    {
                        f_dtabFldItem = new DataTable();
                        f_boolReturn = InitializeDatatable_2013(ref f_dtabFldItem);
                        if (f_boolReturn)
                            f_boolReturn = SetValues_2013(ref f_dtabFldItem, f_strMailboxId);
                        if (f_boolReturn)
                            (m_appVariables.hshMailbox[f_strMailboxId] as EdbMailbox).m_dtabItems = f_dtabFldItem;
                    }
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            return f_boolReturn;
        }
        /// <summary>
        /// Sets the values of the datatable
        /// </summary>
        /// <param name="p_dtabFolderItems">Reference to datatable object(local page key vs item)</param>
        /// <returns>
        ///  true    - Success
        ///  false   - Error
        /// </returns>
        private bool SetValues(ref DataTable p_dtabFolderItems)
        {
            // Builds one row from the current properties and adds it whenever the table is
            // non-null and no stop was requested; a requested stop returns false with nothing
            // added. Columns created by InitializeDatatable have no type, so DataTable stores each
            // value as text, for example SentOn as its string form.
            bool f_boolReturn = false;
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return false;
                if (p_dtabFolderItems != null)
                {
                    DataRow f_rowFldVal = p_dtabFolderItems.NewRow();
                    f_rowFldVal["Size"] = Size;
                    f_rowFldVal["Id"] = strMessageIndexId;
                    f_rowFldVal["From"] = strSenderDisplayName;
                    f_rowFldVal["Subject"] = strSubject;
                    // The type cell is set here only when non-null, and the normalisation below
                    // may overwrite it.
                    if (strType != null)
                        f_rowFldVal["Type"] = strType;
                    f_rowFldVal["Date"] = SentOn;
                    f_rowFldVal["FolderID"] = strFolderId;

                    f_rowFldVal["Has Attachment"] = boolHasAttachment.ToString();
                    f_rowFldVal["Read"] = boolRead.ToString();
                    if (FlagRequest != null)
                    {
                        f_rowFldVal["FollowUp"] = FlagRequest;
                    }
                    f_rowFldVal["Importance"] = Importance.ToString();
                    if (strSensitivity != null)
                        f_rowFldVal["Sensitivity"] = strSensitivity.ToString();
                    if (strMessageID != null) f_rowFldVal["MessageID"] = strMessageID;
                    // The type is trimmed of NUL characters, then checked by exact match for the
                    // listed classes and by substring for Document, StickyNote and meeting
                    // reports. "IPM.Document.txt" is kept, while "IPM.Note.SMIME" matches none of
                    // the tests. Such unmatched, null or empty types become "IPM.Note" in both the
                    // row and strType.
                    if (!string.IsNullOrEmpty(strType))
                    {
                        strType = strType.Trim(new char[1]);

                        if ((strType == "IPM.Note") || (strType == "IPM.Appointment") ||
                            (strType == "IPM.Post") || (strType == "IPM.Activity") ||
                            (strType == "IPM.Contact") || (strType == "IPM.Task") || (strType == "IPM.Journal") ||
                            (strType == "IPM.Sharing") || (strType == "IPM.DistList") ||
                            strType.Contains("IPM.Document") || strType.Contains("IPM.StickyNote") ||
                            strType.Contains("REPORT.IPM.Schedule.Meeting"))
                        {
                            // The row joins the table only here or in the two fallback branches,
                            // so every non-stopped call adds exactly one row.
                            p_dtabFolderItems.Rows.Add(f_rowFldVal);
                        }
                        else
                        {
                            EdbEngine.ObjectHolder.m_objLogFile.Info("Type different : " + strType);
                            strType = "IPM.Note";
                            f_rowFldVal["Type"] = strType;
                            p_dtabFolderItems.Rows.Add(f_rowFldVal);
                        }
                    }
                    else
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Info("Type null : " + strType);
                        strType = "IPM.Note";
                        f_rowFldVal["Type"] = strType;

                        p_dtabFolderItems.Rows.Add(f_rowFldVal);
                    }

                }
                // Also reached when the table is null, which returns true with no row added.
                f_boolReturn = true;
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return f_boolReturn;
        }
        private bool SetValues_2013(ref DataTable p_dtabFolderItems, string p_strMailboxId)
        {
            // Adds a row only when the index id, folder id and local page key are all non-empty,
            // and returns true either way. The positional values follow the Id, LocalPageKey,
            // FolderID order from InitializeDatatable_2013.
            bool f_boolReturn = false;
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return false;
                if (p_dtabFolderItems != null)
                {
                    if (!string.IsNullOrEmpty(strMessageIndexId) && !string.IsNullOrEmpty(strFolderId) &&
                        !string.IsNullOrEmpty(strLocalPageKey))
                        p_dtabFolderItems.Rows.Add(strMessageIndexId, strLocalPageKey, strFolderId);

                }
                f_boolReturn = true;
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return f_boolReturn;
        }
        /// <summary>
        /// Initializes the datatable to store folder items(page key, mail object) insisde the datatable passed to this function
        /// </summary>
        /// <param name="p_dtabFolderItems">Reference to datatable object(local page key vs item)</param>
        /// <returns>
        ///  true    - Success
        ///  false   - Error
        /// </returns>
        private bool InitializeDatatable(ref DataTable p_dtabFolderItems)
        {
            // Creates the 13 columns SetValues writes. "Date" and "MessageID" are also the names
            // SetPropertiesFromViewTable reads. Calling it on a table that already has any of
            // these names throws a duplicate-name error, which is logged and gives false.
            bool f_boolReturn = false;
            try
            {
                p_dtabFolderItems.Columns.Add("Id");
                p_dtabFolderItems.Columns.Add("From");
                p_dtabFolderItems.Columns.Add("Subject");
                p_dtabFolderItems.Columns.Add("Type");
                p_dtabFolderItems.Columns.Add("Date");
                p_dtabFolderItems.Columns.Add("FolderID");
                p_dtabFolderItems.Columns.Add("Has Attachment");
                p_dtabFolderItems.Columns.Add("Read");
                p_dtabFolderItems.Columns.Add("Importance");
                p_dtabFolderItems.Columns.Add("FollowUp");
                p_dtabFolderItems.Columns.Add("Sensitivity");
                p_dtabFolderItems.Columns.Add("MessageID");
                p_dtabFolderItems.Columns.Add("Size");
                f_boolReturn = true;
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return f_boolReturn;
        }
        private bool InitializeDatatable_2013(ref DataTable p_dtabFolderItems)
        {
            // Sets up the three-column table that SetValues_2013 fills by position, so the column
            // order here must match the order of its values.
            bool f_boolReturn = false;
            try
            {
                p_dtabFolderItems.Columns.Add("Id");
                p_dtabFolderItems.Columns.Add("LocalPageKey");
                p_dtabFolderItems.Columns.Add("FolderID");
                f_boolReturn = true;
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return f_boolReturn;
        }

        /// <summary>
        /// function for writing eml file
        /// </summary>
        /// <returns>eml file path</returns>
        private string CreateEml(Object p_objEmlData, bool p_boolIsRaw)
        {
            // When p_boolIsRaw is true, writes the byte array to a new path from GenerateEmlPath
            // and returns that path. Otherwise it writes nothing and returns "". Any failure, such
            // as p_objEmlData not being a byte array, is logged and also returns "".
            string strEmlFilePath = "";
            try
            {
                if (p_boolIsRaw)
                {
                    byte[] emlData = (byte[])p_objEmlData;
                    strEmlFilePath = m_appVariables.m_objHelper.GenerateEmlPath();
                    FileStream objFs = new FileStream(strEmlFilePath, FileMode.Create);
                    BinaryWriter binWriter = new BinaryWriter(objFs);
                    // Null data still leaves an empty file at the generated path, and that path is
                    // returned.
                    if (emlData != null)
                        binWriter.Write(emlData);
                    binWriter.Close();
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                strEmlFilePath = "";
            }
            return strEmlFilePath;
        }

        #endregion
    }
}
