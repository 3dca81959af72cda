/*
 * Turns one mail item into typed fields, filled from column dictionaries keyed by short property
 * codes, from a view-table row, or from raw eml bytes parsed with Chilkat. After the fields are
 * set, AddItemToGlobalHash or AddItemToGlobalHash_2013 adds a row for the item to a per-folder or
 * per-mailbox DataTable held in the shared ApplicationVariables. That table is created with a
 * matching schema on first use. The 2013 path keeps only index id, page key and folder id, while
 * the older path copies sender, subject, dates, flags and type. Two LZFu decoders expand
 * compressed RTF through a 4096-byte ring dictionary preloaded with a fixed RTF preamble. Most
 * methods log and swallow exceptions and report failure by returning false rather than throwing.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace PrinoVex
{
    namespace Recovery
    {
        namespace Edb
        {
            /// <summary>
            /// Holds the fields of one message. Most setters are internal, so code outside the
            /// assembly can read the values but only the parsing methods here fill them. A few
            /// setters are public: SentOn, ReceivedTime, RTFBody, strSensitivity, Importance and
            /// FlagStatus.
            /// </summary>
            [Serializable]
            public class EdbMessage
            {
                /// <summary>
                /// Shared engine state used by the parsing and storing methods. It supplies the
                /// helper for record indexes, hex conversion, demo strings and eml paths. It also
                /// supplies the format version, the demo and stop flags, and the folder and mailbox
                /// maps that rows are written into. It is set only by the constructor.
                /// </summary>
                EdbEngine.ApplicationVariables m_appVariables = null;
                #region Common Public Fields
                private bool f_boolReturn = true;

                /// <summary>
                /// Logger for dates and per-key errors in the SetFields overloads; the other
                /// methods log through EdbEngine.ObjectHolder.m_objLogFile instead.
                /// </summary>
                static internal log4net.ILog m_objLogFile = log4net.LogManager.GetLogger("EDB Engine");
                /// <summary>
                /// Kept as the raw text of the C17 or Le08 column; no numeric parsing is done, so
                /// it reaches the Size column unchanged.
                /// </summary>
                private string m_Size;
                private string m_strSubject = "";
                /// <summary>
                /// -1 means no code page column was seen; L3fde replaces it with the parsed
                /// integer.
                /// </summary>
                private int m_intInternetCodePageID = -1;
                private bool m_boolIsPartial = false;
                private string m_strSenderDisplayName = "";
                private string m_strFolderId = "";
                /// <summary>
                /// The recipient arrays stay null until ConvertEmlToEdbMsgObj finds at least one
                /// address of that kind, so readers must handle null rather than an empty array.
                /// </summary>
                private EdbRecipient[] m_objTo = null;
                private EdbRecipient[] m_objCC = null;
                private EdbRecipient[] m_objBCC = null;
                private EdbRecipient m_objFrom = null;
                private string m_strMessageIndexId = "";
                private string m_strMessageType = null;
                /// <summary>
                /// Filled only on the 2013 path from MessageDocumentId; SetValues_2013 adds no row
                /// while it is null or empty.
                /// </summary>
                private string m_strLocalPageKey = null;
                private string m_strSenderEmail = null;
                private string m_strMessageID = null;
                private string m_strTransportHeader = null;
                private string m_strType = null;
                private bool m_boolHasAttachment = false;
                /// <summary>
                /// DateTime.MinValue marks a date as not yet set; the SetFields overloads take T39
                /// or Te06 only while SentOn still equals it, and their fallback step tests the
                /// same value.
                /// </summary>
                private DateTime m_SentOn = DateTime.MinValue;
                private DateTime m_ReceivedTime = DateTime.MinValue;
                private string m_strRTFBody;
                private string m_strFlagRequest = null;
                private string m_strSensitivity = null;
                /// <summary>
                /// Default importance 1, which the L17 case keeps unless the column holds exactly
                /// "0", "1" or "2".
                /// </summary>
                private int m_iImportance = 1;
                private int m_iFlagStatus = 0;
                private bool m_boolRead = false;
                internal byte[] m_btMessageBody;
                internal string m_strMessageBody;
                internal EdbAttachment[] objAttachment;

                public string Size
                {
                    get { return m_Size; }
                    internal set { m_Size = value; }
                }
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
                    internal set { m_strType = value; }
                }
                public bool boolHasAttachment
                {
                    get { return m_boolHasAttachment; }
                    internal set { m_boolHasAttachment = value; }
                }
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
                /// ConvertEmlToEdbMsgObj stores the plain-text eml body here, so the value is not
                /// always RTF.
                /// </summary>
                public string RTFBody
                {
                    get
                    {
                        return m_strRTFBody;
                    }
                    set
                    {
                        m_strRTFBody = value;
                    }
                }
                public string FlagRequest
                {
                    get { return m_strFlagRequest; }
                    internal set { m_strFlagRequest = value; }
                }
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
                public byte[] bytArrMessageBody
                {
                    get { return m_btMessageBody; }
                    internal set { m_btMessageBody = value; }
                }
                /// <summary>
                /// On the eml path this holds the HTML body, wrapped in html tags when they are
                /// absent.
                /// </summary>
                public string MessageBody
                {
                    get { return m_strMessageBody; }
                    internal set { m_strMessageBody = value; }
                }
                public EdbAttachment[] Attachments
                {
                    get { return objAttachment; }
                    internal set { objAttachment = value; }
                }
                #endregion

                /// <summary>
                /// Keeps the shared state reference and writes, through the setters, the same
                /// defaults as the field initializers. A new message therefore starts with empty
                /// strings, code page -1, importance 1 and both dates at DateTime.MinValue.
                /// </summary>
                public EdbMessage(EdbEngine.ApplicationVariables p_appVariables)
                {
                    m_appVariables = p_appVariables;
                    strSubject = "";
                    strSenderDisplayName = "";
                    strFolderId = "";
                    strMessageIndexId = "";
                    InternetCodePageID = -1;
                    Importance = 1;
                    IsPartial = false;
                }

                /// <summary>
                /// Copies the date and message id from a view row. A DBNull date passes the null
                /// test, gives an empty string and fails DateTime.Parse. That exception, like a
                /// missing column, is swallowed, and the fields already set stay as they are.
                /// </summary>
                internal void SetPropertiesFromViewTable(System.Data.DataRow p_dtRow)
                {
                    try
                    {
                        if (p_dtRow != null)
                        {
                            // The date is taken only while SentOn is before 1950, which includes
                            // the unset MinValue, so a plausible date already set elsewhere is
                            // kept.
                            if (SentOn.Year < 1950 && p_dtRow["Date"] != null)
                            {
                                SentOn = DateTime.Parse(p_dtRow["Date"].ToString());
                            }
                            if (p_dtRow["MessageID"] != null)
                            {
                                strMessageID = p_dtRow["MessageID"].ToString();
                            }
                        }
                    }
                    catch (System.Exception)
                    {
                    }
                }

                /// <summary>
                /// Walks the column dictionary and uses only C4, which replaces the subject; C3 is
                /// skipped and every other key is ignored. A key whose list is empty makes
                /// arrTemp[0] throw, which is logged, and the loop moves on, so one bad column does
                /// not stop the rest. Returns true unless the enumeration itself fails, as with a
                /// null dictionary.
                /// </summary>
                internal bool SetContactFields_2013(ref Dictionary<string, ArrayList> p_dictColVal)
                {
                    Dictionary<string, ArrayList> l_dictColVal = null;
                    bool f_boolReturn = false;
                    string f_strMapKey = "";
                    try
                    {
                        l_dictColVal = p_dictColVal;
                        f_boolReturn = false;
                        foreach (string key in l_dictColVal.Keys)
                        {
                            try
                            {
                                ArrayList arrTemp = l_dictColVal[key];
                                if (arrTemp != null)
                                {
                                    if (arrTemp[0] != null)
                                    {
                                        f_strMapKey = key;
                                        if (f_strMapKey == "C3")
                                        {
                                            continue;
                                        }
                                        else if (f_strMapKey == "C4")
                                        {
                                            strSubject = arrTemp[0].ToString();
                                        }
                                    }
                                }
                            }
                            catch (System.Exception exp)
                            {
                                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
                            }
                        }
                        f_boolReturn = true;
                    }
                    catch (System.Exception exp)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
                    }
                    return f_boolReturn;
                }

                /// <summary>
                /// Reads only three 2013 columns: MessageDocumentId becomes the local page key,
                /// FolderId the folder id and MessageId the index id. These are the three values
                /// SetValues_2013 requires before it adds a row. Missing keys leave the defaults. A
                /// parse failure on the document id is logged and returns false, and the folder and
                /// message ids after it are then not read.
                /// </summary>
                internal bool SetFields_2013(ref Dictionary<string, ArrayList> p_dictColVal)
                {
                    Dictionary<string, ArrayList> l_dictColVal = null;
                    bool f_boolReturn = false;
                    ArrayList arrTemp = null;
                    string f_strData = null;
                    try
                    {
                        l_dictColVal = p_dictColVal;
                        f_boolReturn = false;
                        if (l_dictColVal.ContainsKey("MessageDocumentId"))
                        {
                            arrTemp = l_dictColVal["MessageDocumentId"];
                            if (arrTemp != null)
                            {
                                if (arrTemp[0] != null)
                                {
                                    f_strData = arrTemp[0].ToString();
                                    // A value containing an upper-case M, or equal to "0", is
                                    // skipped. Otherwise the decimal text becomes upper-case hex
                                    // before the helper lookup, so "291" becomes "123" and "4096"
                                    // becomes "1000". Text that is not a 32-bit integer throws and
                                    // ends the whole method with false.
                                    if (f_strData != null && !f_strData.Contains("M") && f_strData != "0")
                                    {
                                        strLocalPageKey = m_appVariables.m_objHelper.GetEdb2013RecordIndex(Convert.ToInt32(f_strData).ToString("X"), false);
                                    }
                                }
                            }
                        }
                        if (l_dictColVal.ContainsKey("FolderId"))
                        {
                            arrTemp = l_dictColVal["FolderId"];
                            if (arrTemp != null)
                            {
                                if (arrTemp[0] != null)
                                {
                                    f_strData = arrTemp[0].ToString();
                                    strFolderId = f_strData;
                                }
                            }
                        }
                        if (l_dictColVal.ContainsKey("MessageId"))
                        {
                            arrTemp = l_dictColVal["MessageId"];
                            if (arrTemp != null)
                            {
                                if (arrTemp[0] != null)
                                {
                                    f_strData = arrTemp[0].ToString();
                                    strMessageIndexId = f_strData;
                                }
                            }
                        }
                        f_boolReturn = true;
                    }
                    catch (System.Exception exp)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
                    }
                    return f_boolReturn;
                }

                /// <summary>
                /// Maps each column of one item by its key code onto this object's fields. It also
                /// mirrors sender, subject, code page and dates into a new Mail object returned
                /// through p_objMail. That object is created before the try, so the out value is
                /// set even when the method returns false. Each key is handled inside its own try,
                /// so a bad value is logged and the remaining keys still apply. The result is true
                /// once the walk finishes, whatever individual keys did.
                /// </summary>
                internal bool SetFields(ref Dictionary<string, ArrayList> p_dictColVal, out TORTEZA.DalvoNix.Mail p_objMail)
                {
                    Dictionary<string, ArrayList> l_dictColVal = null;
                    bool f_boolReturn = false;
                    string f_strMapKey = "";
                    byte[] messageId;
                    string f_strData = null;
                    p_objMail = new TORTEZA.DalvoNix.Mail();
                    try
                    {
                        l_dictColVal = p_dictColVal;
                        f_boolReturn = false;
                        foreach (string key in l_dictColVal.Keys)
                        {
                            try
                            {
                                ArrayList arrTemp = l_dictColVal[key];
                                if (arrTemp != null)
                                {
                                    // An empty list throws on this index and is logged by the
                                    // per-key catch; a null first element skips the key silently.
                                    if (arrTemp[0] != null)
                                    {
                                        // Every key, handled or not, is logged with its value at
                                        // debug level before the switch, so unknown codes can be
                                        // found in the log.
                                        EdbEngine.ObjectHolder.m_objLogFile.Debug("Key...fffffff.." + key);
                                        string value = Convert.ToString(arrTemp[0]);
                                        EdbEngine.ObjectHolder.m_objLogFile.Debug("Value...ffffff.." + value);
                                        f_strMapKey = key;
                                        switch (f_strMapKey)
                                        {
                                            case "L3fde": //InternetCodePage
                                                // int.Parse throws on text such as "" or "abc"; the
                                                // per-key catch logs it, and both this object and
                                                // the Mail object keep their code page.
                                                InternetCodePageID = int.Parse(arrTemp[0].ToString());
                                                p_objMail.InternetCodepage = InternetCodePageID;
                                                break;
                                            case "S1a": //Type of Item
                                                strType = arrTemp[0].ToString();
                                                break;
                                            case "S42": //DisplayName
                                                #region isDemo
                                                // In demo mode the helper's AddStringsForDemoReader
                                                // result replaces the raw name, and the Mail object
                                                // receives that changed text too.
                                                if (m_appVariables.isReaderDemo)
                                                { strSenderDisplayName = m_appVariables.m_objHelper.AddStringsForDemoReader(arrTemp[0].ToString()); }
                                                else
                                                { strSenderDisplayName = arrTemp[0].ToString(); }
                                                #endregion
                                                p_objMail.SenderName = strSenderDisplayName;
                                                break;
                                            case "S4031": //Sender's Email
                                                #region isDemo
                                                if (m_appVariables.isReaderDemo)
                                                { strSenderEmail = m_appVariables.m_objHelper.AddStringsForDemoReader(arrTemp[0].ToString()); }
                                                else
                                                { strSenderEmail = arrTemp[0].ToString(); }
                                                #endregion
                                                p_objMail.SenderEmailAddress = strSenderEmail;
                                                break;
                                            // strMessageID is first set to the raw text and then
                                            // overwritten. The text is encoded as UTF-16
                                            // little-endian and written as hex without dashes, so
                                            // "A" gives "4100". The helper then turns that back
                                            // into bytes. For format 20, the value is instead
                                            // unboxed as an int and passed as upper-case hex to
                                            // GetEdb2013RecordIndex. A value that is not a boxed
                                            // int throws there, and the raw text set first
                                            // remains.
                                            case "S1035": //Message - ID
                                                strMessageID = arrTemp[0].ToString();
                                                string messageIDString = BitConverter.ToString(Encoding.Unicode.GetBytes(arrTemp[0].ToString())).Replace("-", "");
                                                messageId = m_appVariables.m_objHelper.HexStringToByteArray(messageIDString);

                                                if (m_appVariables.m_formatVersion == 20)
                                                {
                                                    strMessageID = m_appVariables.m_objHelper.GetEdb2013RecordIndex(((int)arrTemp[0]).ToString("X"), false);
                                                }
                                                else
                                                {
                                                    // When the helper reports the bytes as not Unicode,
                                                    // they are reread as UTF-8; otherwise the raw text
                                                    // is kept.
                                                    if (!m_appVariables.m_objHelper.IsUnicode(ref messageId))
                                                    {
                                                        strMessageID = Encoding.UTF8.GetString(messageId);
                                                    }
                                                    else
                                                    {
                                                        strMessageID = arrTemp[0].ToString();
                                                    }
                                                }
                                                break;
                                            // Se1d appends, while C8 and S3d prepend, so the two
                                            // parts join in one order whichever arrives first. For
                                            // example, S3d "RE: " followed by Se1d "Hello" gives
                                            // "RE: Hello", and the reverse order gives the same.
                                            // The Mail object's subject is copied only here, so it
                                            // lacks a prefix that is enumerated after this key.
                                            case "Se1d": //Subject
                                                strSubject += arrTemp[0].ToString();
                                                p_objMail.Subject = strSubject;
                                                break;
                                            case "Le07": //IsItemRead/Flag
                                                // A null anywhere in the list skips the key. Only
                                                // bit 0 of the number is used: "5" marks the item
                                                // read and "4" unread. The ushort cast keeps the low
                                                // 16 bits and leaves bit 0 alone. Text that is not
                                                // an integer is ignored, and boolRead keeps its
                                                // earlier value.
                                                if (arrTemp.Contains(null))
                                                { break; }
                                                try
                                                {
                                                    if (((ushort)Convert.ToInt32(arrTemp[0].ToString()) & 1) == 1)
                                                    { boolRead = true; }
                                                    else
                                                    { boolRead = false; }
                                                }
                                                catch
                                                {
                                                    //// Do nothing in catch
                                                }
                                                break;
                                            case "L17": //Importance Flag
                                                f_strData = arrTemp[0].ToString();
                                                // Only the exact strings "0", "1" and "2" change
                                                // Importance; values such as "3" or " 1" leave the
                                                // current value, which is 1 by default.
                                                if (f_strData == "0")
                                                { Importance = 0; }
                                                else if (f_strData == "1")
                                                { Importance = 1; }
                                                else if (f_strData == "2")
                                                { Importance = 2; }
                                                break;
                                            case "S8027": //FlagRequest
                                                // A null anywhere in the list leaves FlagRequest
                                                // null, so SetValues writes no FollowUp value.
                                                if (arrTemp.Contains(null))
                                                { break; }
                                                FlagRequest = arrTemp[0].ToString();
                                                break;
                                            case "Q6748": //FolderIdentifier
                                                strFolderId = arrTemp[0].ToString();
                                                break;
                                            // For format 20, the decimal value becomes hex and is
                                            // looked up as in SetFields_2013, so "255" becomes
                                            // "FF". Values containing M, or equal to "0", leave
                                            // strMessageIndexId unchanged. Other formats store the
                                            // text as it is. When several of the three keys are
                                            // present, the last one enumerated and not skipped
                                            // wins.
                                            case "C23": //Message index
                                            case "C24":
                                            case "N67b0":
                                                if (m_appVariables.m_formatVersion == 20)
                                                {
                                                    if (!(arrTemp[0].ToString().Contains("M")) && arrTemp[0].ToString() != "0")
                                                    {
                                                        strMessageIndexId = m_appVariables.m_objHelper.GetEdb2013RecordIndex(Convert.ToInt32(arrTemp[0].ToString()).ToString("X"), false);
                                                    }
                                                }
                                                else
                                                {
                                                    strMessageIndexId = arrTemp[0].ToString();
                                                }
                                                break;
                                            case "C12": //HasAttachment
                                            case "Be1b": //HasAttachment
                                                // The comparison ignores case, so "True" and "true"
                                                // both set the flag, and every other value clears it.
                                                if (string.Equals(arrTemp[0].ToString(), "true", StringComparison.OrdinalIgnoreCase))
                                                { boolHasAttachment = true; }
                                                else
                                                { boolHasAttachment = false; }
                                                break;
                                            // The value is read as Windows FILETIME ticks and
                                            // converted to local time by DateTime.FromFileTime. A
                                            // negative or unparsable value throws and is
                                            // swallowed, leaving ReceivedTime unchanged. Unlike
                                            // SentOn, this key always overwrites. The Mail copy is
                                            // not range-checked at this point.
                                            case "T6709": //ReceivedTime
                                                try
                                                {
                                                    f_strData = arrTemp[0].ToString();
                                                    ReceivedTime = DateTime.FromFileTime(long.Parse(f_strData));
                                                    m_objLogFile.Info("ReceivedTime " + ReceivedTime.ToString());
                                                    p_objMail.ReceivedDateTime = ReceivedTime;
                                                }
                                                catch (System.Exception)
                                                {
                                                }
                                                break;
                                            // SentOn comes from T39 or Te06, whichever is
                                            // enumerated first while SentOn is still MinValue; the
                                            // later key is then ignored. The Mail copy is replaced
                                            // by DefaultDate when it falls before that date or
                                            // after the current time, such as a tick count that
                                            // decodes to a future year. The finally block repeats
                                            // that test, so it runs even when parsing throws or
                                            // SentOn was already set.
                                            case "T39": //SentOn
                                                try
                                                {
                                                    if (DateTime.MinValue == SentOn)
                                                    {
                                                        f_strData = arrTemp[0].ToString();
                                                        SentOn = DateTime.FromFileTime(long.Parse(f_strData));
                                                        p_objMail.SentOn = SentOn;
                                                        if (p_objMail.SentOn < EdbLogReader.EdbLogCommon.DefaultDate || p_objMail.SentOn > DateTime.Now)
                                                        {
                                                            p_objMail.SentOn = EdbLogReader.EdbLogCommon.DefaultDate;
                                                        }
                                                        m_objLogFile.Info("SentOn " + SentOn.ToString());
                                                    }
                                                }
                                                catch (System.Exception)
                                                {
                                                }
                                                finally
                                                {
                                                    if (p_objMail.SentOn < EdbLogReader.EdbLogCommon.DefaultDate || p_objMail.SentOn > DateTime.Now)
                                                    {
                                                        p_objMail.SentOn = EdbLogReader.EdbLogCommon.DefaultDate;
                                                    }
                                                }
                                                break;
                                            // Handled exactly like T39, because either key can be
                                            // the one that sets SentOn; a change to one block
                                            // needs the same change in the other.
                                            case "Te06":
                                                try
                                                {
                                                    if (DateTime.MinValue == SentOn)
                                                    {
                                                        f_strData = arrTemp[0].ToString();
                                                        SentOn = DateTime.FromFileTime(long.Parse(f_strData));
                                                        p_objMail.SentOn = SentOn;
                                                        if (p_objMail.SentOn < EdbLogReader.EdbLogCommon.DefaultDate || p_objMail.SentOn > DateTime.Now)
                                                        {
                                                            p_objMail.SentOn = EdbLogReader.EdbLogCommon.DefaultDate;
                                                        }
                                                        m_objLogFile.Info("SentOn " + SentOn.ToString());
                                                    }
                                                }
                                                catch (System.Exception)
                                                {
                                                }
                                                finally
                                                {
                                                    if (p_objMail.SentOn < EdbLogReader.EdbLogCommon.DefaultDate || p_objMail.SentOn > DateTime.Now)
                                                    {
                                                        p_objMail.SentOn = EdbLogReader.EdbLogCommon.DefaultDate;
                                                    }
                                                }
                                                break;
                                            // Prepends and leaves the Mail subject alone; see the
                                            // Se1d case for how the parts join.
                                            case "C8": //Subject
                                            case "S3d": //Subject
                                                strSubject = arrTemp[0].ToString() + strSubject;
                                                break;
                                            // Whichever of C17 and Le08 is enumerated last sets
                                            // Size, and the value stays text.
                                            case "C17": //Size
                                            case "Le08": //Size
                                                if (arrTemp[0] != null)
                                                {
                                                    Size = arrTemp[0].ToString();
                                                }
                                                break;
                                        }
                                    }
                                }
                            }
                            catch (System.Exception exp)
                            {
                                m_objLogFile.Error(exp.Message);
                                m_objLogFile.Error(exp.StackTrace);
                            }
                        }
                        // Once all keys are read, each date fills the other when it is missing.
                        // With SentOn at MinValue and a valid ReceivedTime, SentOn takes
                        // ReceivedTime. With a valid SentOn and ReceivedTime at MinValue,
                        // ReceivedTime takes SentOn. With both at MinValue, both stay unset. A
                        // SentOn year below 1900 counts as missing, but when ReceivedTime is also
                        // unset, that old SentOn is copied into ReceivedTime.
                        try
                        {
                            int iyear = int.Parse(SentOn.Year.ToString());
                            if ((DateTime.MinValue == SentOn || iyear < 1900) && DateTime.MinValue != ReceivedTime)
                            {
                                SentOn = ReceivedTime;
                            }
                            else if (DateTime.MinValue == ReceivedTime || iyear < 1900)
                            {
                                if (DateTime.MinValue != SentOn)
                                {
                                    ReceivedTime = SentOn;
                                }
                            }
                            // This block changes only the Mail copy, and only this object's fields
                            // were changed above. The Mail received time is reset to the replaced
                            // SentOn only when SentOn was out of range as well. An out-of-range
                            // ReceivedDateTime paired with a good SentOn stays as it is.
                            if (p_objMail.SentOn < EdbLogReader.EdbLogCommon.DefaultDate || p_objMail.SentOn > DateTime.Now)
                            {
                                p_objMail.SentOn = EdbLogReader.EdbLogCommon.DefaultDate;
                                if (p_objMail.ReceivedDateTime < EdbLogReader.EdbLogCommon.DefaultDate || p_objMail.ReceivedDateTime > DateTime.Now)
                                {
                                    p_objMail.ReceivedDateTime = p_objMail.SentOn;
                                }
                            }
                        }
                        catch (System.Exception)
                        {
                            //Do nothing in case of exception
                        }
                        // True means the dictionary was walked; keys that failed were only logged.
                        f_boolReturn = true;
                    }
                    catch (System.Exception exp)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
                    }
                    return f_boolReturn;
                }

                /// <summary>
                /// Same key mapping as the overload above, but it builds no Mail object and does no
                /// DefaultDate range check. A change to one key's handling should be made in both
                /// overloads so that they keep producing the same fields.
                /// </summary>
                internal bool SetFields(ref Dictionary<string, ArrayList> p_dictColVal)
                {
                    Dictionary<string, ArrayList> l_dictColVal = null;
                    bool f_boolReturn = false;
                    string f_strMapKey = "";
                    byte[] messageId;
                    string f_strData = null;
                    try
                    {
                        l_dictColVal = p_dictColVal;
                        f_boolReturn = false;
                        foreach (string key in l_dictColVal.Keys)
                        {
                            try
                            {
                                ArrayList arrTemp = l_dictColVal[key];
                                if (arrTemp != null)
                                {
                                    // As above, an empty list throws here and is logged per key,
                                    // while a null first element skips the key.
                                    if (arrTemp[0] != null)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Debug("Key...fffffff.." + key);
                                        string value = Convert.ToString(arrTemp[0]);
                                        EdbEngine.ObjectHolder.m_objLogFile.Debug("Value...ffffff.." + value);
                                        f_strMapKey = key;
                                        switch (f_strMapKey)
                                        {
                                            case "L3fde": //InternetCodePage
                                                // A failed parse is logged per key, and the code
                                                // page stays -1.
                                                InternetCodePageID = int.Parse(arrTemp[0].ToString());
                                                break;
                                            case "S1a": //Type of Item
                                                strType = arrTemp[0].ToString();
                                                break;
                                            case "S42": //DisplayName
                                                #region isDemo
                                                if (m_appVariables.isReaderDemo)
                                                { strSenderDisplayName = m_appVariables.m_objHelper.AddStringsForDemoReader(arrTemp[0].ToString()); }
                                                else
                                                { strSenderDisplayName = arrTemp[0].ToString(); }
                                                #endregion
                                                break;
                                            case "S4031": //Sender's Email
                                                #region isDemo
                                                if (m_appVariables.isReaderDemo)
                                                { strSenderEmail = m_appVariables.m_objHelper.AddStringsForDemoReader(arrTemp[0].ToString()); }
                                                else
                                                { strSenderEmail = arrTemp[0].ToString(); }
                                                #endregion
                                                break;
                                            // Same message-id handling as the first overload: the
                                            // hex round trip, then either the format 20 int lookup
                                            // or the Unicode check.
                                            case "S1035": //Message - ID
                                                strMessageID = arrTemp[0].ToString();
                                                string messageIdString = BitConverter.ToString(Encoding.Unicode.GetBytes(arrTemp[0].ToString())).Replace("-", "");
                                                messageId = m_appVariables.m_objHelper.HexStringToByteArray(messageIdString);

                                                if (m_appVariables.m_formatVersion == 20)
                                                {
                                                    strMessageID = m_appVariables.m_objHelper.GetEdb2013RecordIndex(((int)arrTemp[0]).ToString("X"), false);
                                                }
                                                else
                                                {
                                                    if (!m_appVariables.m_objHelper.IsUnicode(ref messageId))
                                                    {
                                                        strMessageID = Encoding.UTF8.GetString(messageId);
                                                    }
                                                    else
                                                    {
                                                        strMessageID = arrTemp[0].ToString();
                                                    }
                                                }
                                                break;
                                            // Appends, while C8 and S3d prepend, so the subject
                                            // comes out the same whichever order the keys are
                                            // enumerated in.
                                            case "Se1d": //Subject
                                                strSubject += arrTemp[0].ToString();
                                                break;
                                            case "Le07": //IsItemRead/Flag
                                                if (arrTemp.Contains(null))
                                                { break; }
                                                try
                                                {
                                                    if (((ushort)Convert.ToInt32(arrTemp[0].ToString()) & 1) == 1)
                                                    { boolRead = true; }
                                                    else
                                                    { boolRead = false; }
                                                }
                                                catch
                                                {
                                                    //// Do nothing in catch
                                                }
                                                break;
                                            case "L17": //Importance Flag
                                                f_strData = arrTemp[0].ToString();
                                                if (f_strData == "0")
                                                { Importance = 0; }
                                                else if (f_strData == "1")
                                                { Importance = 1; }
                                                else if (f_strData == "2")
                                                { Importance = 2; }
                                                break;
                                            case "S8027": //FlagRequest
                                                if (arrTemp.Contains(null))
                                                { break; }
                                                FlagRequest = arrTemp[0].ToString();
                                                break;
                                            case "Q6748": //FolderIdentifier
                                                strFolderId = arrTemp[0].ToString();
                                                break;
                                            case "C23": //Message index
                                            case "C24":
                                            case "N67b0":
                                                if (m_appVariables.m_formatVersion == 20)
                                                {
                                                    if (!(arrTemp[0].ToString().Contains("M")) && arrTemp[0].ToString() != "0")
                                                    {
                                                        strMessageIndexId = m_appVariables.m_objHelper.GetEdb2013RecordIndex(Convert.ToInt32(arrTemp[0].ToString()).ToString("X"), false);
                                                    }
                                                }
                                                else
                                                {
                                                    strMessageIndexId = arrTemp[0].ToString();
                                                }
                                                break;
                                            case "C12": //HasAttachment
                                            case "Be1b": //HasAttachment
                                                if (string.Equals(arrTemp[0].ToString(), "true", StringComparison.OrdinalIgnoreCase))
                                                { boolHasAttachment = true; }
                                                else
                                                { boolHasAttachment = false; }
                                                break;
                                            case "T6709": //ReceivedTime
                                                try
                                                {
                                                    f_strData = arrTemp[0].ToString();
                                                    ReceivedTime = DateTime.FromFileTime(long.Parse(f_strData));
                                                    m_objLogFile.Info("ReceivedTime " + ReceivedTime.ToString());
                                                }
                                                catch (System.Exception)
                                                {
                                                }
                                                break;
                                            // Without a Mail object there is no DefaultDate check,
                                            // so a tick count that decodes to a future time is
                                            // kept as SentOn.
                                            case "T39": //SentOn
                                                try
                                                {
                                                    if (DateTime.MinValue == SentOn)
                                                    {
                                                        f_strData = arrTemp[0].ToString();
                                                        SentOn = DateTime.FromFileTime(long.Parse(f_strData));
                                                        m_objLogFile.Info("SentOn " + SentOn.ToString());
                                                    }
                                                }
                                                catch (System.Exception)
                                                {
                                                }
                                                break;
                                            // Same as T39: whichever of the two keys comes first
                                            // while SentOn is unset wins.
                                            case "Te06":
                                                try
                                                {
                                                    if (DateTime.MinValue == SentOn)
                                                    {
                                                        f_strData = arrTemp[0].ToString();
                                                        SentOn = DateTime.FromFileTime(long.Parse(f_strData));
                                                        m_objLogFile.Info("SentOn " + SentOn.ToString());
                                                    }
                                                }
                                                catch (System.Exception)
                                                {
                                                }
                                                break;
                                            case "C8": //Subject
                                            case "S3d": //Subject
                                                strSubject = arrTemp[0].ToString() + strSubject;
                                                break;
                                            case "C17": //Size
                                            case "Le08": //Size
                                                if (arrTemp[0] != null)
                                                {
                                                    Size = arrTemp[0].ToString();
                                                }
                                                break;
                                        }
                                    }
                                }
                            }
                            catch (System.Exception exp)
                            {
                                m_objLogFile.Error(exp.Message);
                                m_objLogFile.Error(exp.StackTrace);
                            }
                        }
                        // Same fallback between SentOn and ReceivedTime as in the first overload,
                        // including the case where a pre-1900 SentOn is copied into an unset
                        // ReceivedTime.
                        try
                        {
                            int iyear = int.Parse(SentOn.Year.ToString());
                            if ((DateTime.MinValue == SentOn || iyear < 1900) && DateTime.MinValue != ReceivedTime)
                            {
                                SentOn = ReceivedTime;
                            }
                            else if (DateTime.MinValue == ReceivedTime || iyear < 1900)
                            {
                                if (DateTime.MinValue != SentOn)
                                {
                                    ReceivedTime = SentOn;
                                }
                            }
                        }
                        catch (System.Exception)
                        {
                            //Do nothing in case of exception
                        }
                        f_boolReturn = true;
                    }
                    catch (System.Exception exp)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
                    }
                    return f_boolReturn;
                }

                /// <summary>
                /// Fills attachments, recipients, subject and body from eml data and returns the temporary eml path
                /// </summary>
                /// <param name="p_objEmldata">a byte array containing eml.</param>
                private string ConvertEmlToEdbMsgObj(object p_objEmldata)
                {
                    // The eml bytes go through a temporary file because Chilkat's LoadEml reads
                    // from a path. CreateEml writes that file, and it is deleted again only when
                    // loading succeeds. The returned path is the one created, even though the file
                    // is gone by then. It is "" when writing failed, and it is the still-present
                    // file when loading failed.
                    string f_strEmlPath = null;
                    int i, count = 0;
                    try
                    {
                        f_strEmlPath = CreateEml(p_objEmldata, true);
                        Chilkat.Email f_objEmail = new Chilkat.Email();
                        if (f_objEmail.LoadEml(f_strEmlPath))
                        {
                            // Each collection is rebuilt only when Chilkat reports at least one
                            // entry. With zero, the earlier array stays, which is null on a new
                            // message. Attachment name, data and content id are copied by index.
                            count = f_objEmail.NumAttachments;
                            if (count > 0)
                            {
                                Attachments = new EdbAttachment[count];
                                for (i = 0; i < count; i++)
                                {
                                    Attachments[i] = new EdbAttachment(m_appVariables);
                                    Attachments[i].m_strAttachmentFileName = f_objEmail.GetAttachmentFilename(i);
                                    Attachments[i].m_btAttachmentData = f_objEmail.GetAttachmentData(i);
                                    Attachments[i].m_strContentId = f_objEmail.GetAttachmentContentID(i);
                                }
                            }
                            count = f_objEmail.NumBcc;
                            if (count > 0)
                            {
                                // Recipients get only the address; strName is set only on From.
                                BCC = new EdbRecipient[count];
                                for (i = 0; i < count; i++)
                                {
                                    BCC[i] = new EdbRecipient();
                                    BCC[i].strEmail = f_objEmail.GetBcc(i);
                                }
                            }
                            count = f_objEmail.NumCC;
                            if (count > 0)
                            {
                                CC = new EdbRecipient[count];
                                for (i = 0; i < count; i++)
                                {
                                    CC[i] = new EdbRecipient();
                                    CC[i].strEmail = f_objEmail.GetCC(i);
                                }
                            }
                            count = f_objEmail.NumTo;
                            if (count > 0)
                            {
                                To = new EdbRecipient[count];
                                for (i = 0; i < count; i++)
                                {
                                    To[i] = new EdbRecipient();
                                    To[i].strEmail = f_objEmail.GetTo(i);
                                }
                            }
                            // From is built only when the From header is non-empty, and its
                            // address also becomes strSenderEmail.
                            if (!string.IsNullOrEmpty(f_objEmail.From))
                            {
                                From = new EdbRecipient();
                                strSenderEmail = From.strEmail = f_objEmail.FromAddress;
                                From.strName = f_objEmail.FromName;
                            }
                            // Whenever data was passed, SentOn is replaced by the eml date,
                            // overriding any value set by SetFields.
                            if (p_objEmldata != null)
                            {
                                SentOn = f_objEmail.EmailDate;
                            }
                            // The subject is replaced outright, discarding any parts joined by
                            // SetFields.
                            strSubject = f_objEmail.Subject;
                            // Plain text goes to RTFBody and HTML to MessageBody; when the eml
                            // carries both, both are kept.
                            if (f_objEmail.HasPlainTextBody())
                            {
                                RTFBody = f_objEmail.GetPlainTextBody();
                            }
                            if (f_objEmail.HasHtmlBody())
                            {
                                MessageBody = f_objEmail.GetHtmlBody();
                                if (MessageBody != null)
                                {
                                    // The HTML is wrapped so that it forms one document, for
                                    // example "<p>hi</p>" becomes "<html><p>hi</p></html>". The
                                    // test is case-sensitive and looks for the exact text. A body
                                    // with "<HTML>" or "<html lang=...>" therefore still gets a
                                    // lower-case "<html>" put in front.
                                    if (!MessageBody.Contains("<html>"))
                                    {
                                        MessageBody = "<html>" + MessageBody;
                                    }
                                    if (!MessageBody.Contains("</html>"))
                                    {
                                        MessageBody += "</html>";
                                    }
                                }
                            }
                            if (File.Exists(f_strEmlPath))
                            {
                                File.Delete(f_strEmlPath);
                            }
                        }
                    }
                    catch (System.Exception)
                    {
                        //// Do Nothing in case of exceptions
                    }
                    return f_strEmlPath;
                }

                /// <summary>
                /// Decompresses an LZFu RTF body into a string. The input starts with a 16-byte
                /// header of four little-endian 32-bit values: compressed size, uncompressed size,
                /// magic and CRC. For the LZFu magic, the body is decoded through a 4096-byte ring
                /// dictionary seeded with an RTF preamble. For the second recognised magic, the
                /// bytes after the header are returned undecoded. Any other magic, or any
                /// exception, returns false.
                /// </summary>
                private bool LzfuDecoderVersion2(byte[] p_InBufferArr, out string p_StrValue)
                {
                    p_StrValue = null;
                    // This preamble seeds the dictionary so that references at the start of the
                    // stream can point into it; it is not written to the output by itself.
                    string l_strHeader = "{\\rtf1\\ansi\\mac\\deff0\\deftab720{\\fonttbl;}{\\f0\\fnil \\froman \\fswiss \\fmodern \\fscript \\fdecor MS Sans SerifSymbolArialTimes New RomanCourier{\\colortbl\\red0\\green0\\blue0" + "\n\r" + "\\par \\pard\\plain\\f0\\fs20\\b\\i\\u\\tab\\tx";
                    MemoryStream l_objReadStrm = null;
                    BinaryReader l_objBinReader = null;
                    byte[] l_bytDecmprssd = null;
                    byte[] l_bytDict = null;
                    l_objReadStrm = new MemoryStream(p_InBufferArr);
                    l_objBinReader = new BinaryReader(l_objReadStrm);
                    try
                    {
                        int l_iInputLen = 0;
                        // BinaryReader reads little-endian. An input shorter than 16 bytes throws
                        // EndOfStreamException here, and the method returns false.
                        l_iInputLen = l_objBinReader.ReadInt32();
                        int l_iUncmprss = 0;
                        l_iUncmprss = l_objBinReader.ReadInt32();
                        int l_iMagic = 0;
                        l_iMagic = l_objBinReader.ReadInt32();
                        int l_iCRC32 = 0;
                        l_iCRC32 = l_objBinReader.ReadInt32();
                        if (l_iMagic == 0x75465a4c)//0x75465a4c LZFu Mangic
                        {
                            // The output length is the header's uncompressed size, capped by
                            // MaxLzfuOutputLength of the input. For example, a 116-byte input
                            // declaring 5000 bytes gets a 900-byte buffer. A negative declared
                            // size gives a negative length, so the array constructor throws and
                            // the method returns false.
                            l_bytDecmprssd = new byte[(int)Math.Min((long)l_iUncmprss, MaxLzfuOutputLength(p_InBufferArr.Length))];
                            l_bytDict = new byte[4096]; // 4Kb Dictionary ==> 12 bit offsets
                            int l_iOutLen = 0;
                            // The preamble is ASCII, so its UTF-8 byte count equals its character
                            // count, and the copy covers it exactly. New dictionary writes start
                            // right after it.
                            System.Array.Copy(Encoding.UTF8.GetBytes(l_strHeader), 0, l_bytDict, 0, l_strHeader.Length);
                            int l_iMatchPos = l_strHeader.Length;
                            byte l_bytCntrlBytes;
                            // Decoding starts after the 16-byte header. The loop ends when the
                            // output buffer is full or when two or fewer input bytes remain. Each
                            // control byte governs up to eight items, read from its lowest bit
                            // upward. The inner loop does not recheck the input length, so a
                            // stream that ends inside a group makes a read throw and the call
                            // return false.
                            for (int l_iInCnt = 16; l_iInCnt < p_InBufferArr.Length - 2 && l_iOutLen < l_bytDecmprssd.Length; )
                            {
                                l_bytCntrlBytes = (byte)(p_InBufferArr[l_iInCnt++] & 0xFF);
                                for (int n = 0; n < 8 && l_iOutLen < l_bytDecmprssd.Length; ++n) // Note: Here we can destroy the input Stream or Overshoot the input
                                {
                                    bool match = (l_bytCntrlBytes & 0x01) == 0x01;
                                    l_bytCntrlBytes = (byte)(l_bytCntrlBytes >> 1);
                                    if (match)
                                    {
                                        int b1 = p_InBufferArr[l_iInCnt++] & 0xFF;
                                        int b2 = p_InBufferArr[l_iInCnt++] & 0xFF;

                                        // A reference is two bytes with the high byte first. The
                                        // top 12 bits are a dictionary offset, and the low 4 bits
                                        // plus 2 give the length, so lengths run from 2 to 17.
                                        // Bytes 0x12 0x34 give offset 0x123 (291) and length 4 + 2
                                        // = 6.
                                        int offset = (b1 << 4) | (b2 >> 4);
                                        int replacementLengh = (b2 & 0xF) + 2;
                                        try
                                        {
                                            int l_iInnCnt = offset;
                                            // Bytes are copied one at a time, and each is also
                                            // written at the dictionary write position. A
                                            // reference can therefore overlap the bytes it is
                                            // producing and repeat a run. Both positions wrap at
                                            // 4096.
                                            for (int l_iCopied = 0; l_iCopied < replacementLengh && l_iOutLen < l_bytDecmprssd.Length; ++l_iCopied)
                                            {
                                                l_bytDecmprssd[l_iOutLen++] = l_bytDict[l_iInnCnt];
                                                l_bytDict[l_iMatchPos] = l_bytDict[l_iInnCnt];
                                                l_iMatchPos = (l_iMatchPos + 1) % 4096;
                                                l_iInnCnt = (l_iInnCnt + 1) % 4096;
                                            }
                                        }
                                        catch (System.Exception l_objBinExcptn)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Error(l_objBinExcptn.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Error(l_objBinExcptn.StackTrace);
                                            // A copy failure is logged, and decoding goes on with
                                            // the next control bit; the two reference bytes have
                                            // already been consumed.
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        // A literal byte is copied to the output and into the
                                        // dictionary at the write position, which then advances
                                        // with wrap-around.
                                        l_bytDict[l_iMatchPos] = p_InBufferArr[l_iInCnt];
                                        l_iMatchPos = (l_iMatchPos + 1) % 4096;
                                        l_bytDecmprssd[l_iOutLen++] = p_InBufferArr[l_iInCnt++];
                                    }
                                }
                            }
                            // A length mismatch is only logged and the buffer is still returned.
                            // When fewer bytes were produced, the unused tail stays as zero bytes
                            // at the end of the string.
                            if (l_iOutLen != l_iUncmprss)
                            {
                                EdbEngine.ObjectHolder.m_objLogFile.Info("Error decompressing RTF! Expected " + l_iUncmprss + " bytes, got " + l_iOutLen + "bytes");
                            }
                            p_StrValue = Encoding.UTF8.GetString(l_bytDecmprssd);
                            return true;
                        }
                        // For this magic no decoding is done, and everything after the 16-byte
                        // header is read as UTF-8 text.
                        if (l_iMagic == 0x414C454D)
                        {
                            l_bytDecmprssd = new byte[p_InBufferArr.Length - 16];
                            System.Array.Copy(p_InBufferArr, 16, l_bytDecmprssd, 0, p_InBufferArr.Length - 16);
                            p_StrValue = Encoding.UTF8.GetString(l_bytDecmprssd);
                            return true;
                        }
                    }
                    catch (System.Exception)
                    {
                        return false;
                    }
                    finally
                    {
                        // Closing the reader also closes the memory stream, so the later stream
                        // close has no further effect.
                        if (l_objBinReader != null)
                        {
                            l_objBinReader.Close();
                            l_objBinReader = null;
                        }
                        if (l_objReadStrm != null)
                        {
                            l_objReadStrm.Close();
                            l_objReadStrm = null;
                        }
                        l_bytDecmprssd = null;
                        l_bytDict = null;
                    }
                    // Reached only for an unrecognised magic, leaving p_StrValue null.
                    return false;
                }

                /// <summary>
                /// Caps the output buffer so that a large uncompressed-size field cannot demand
                /// more memory than the input can yield, using 9 bytes per body byte. An input of
                /// 116 bytes gives 100 * 9 = 900. An input of 16 bytes or fewer gives 0, so nothing
                /// is decoded.
                /// </summary>
                private static long MaxLzfuOutputLength(int p_iBufferLength)
                {
                    // Each input byte after the 16 byte header expands to at most 17/2 output bytes
                    return p_iBufferLength > 16 ? (long)(p_iBufferLength - 16) * 9 : 0;
                }

                /// <summary>
                /// A second LZFu decoder, static and independent of any message. It reads the same
                /// 16-byte header with BitConverter and seeds the dictionary with the same
                /// preamble. It then decodes until the header's compressed size is reached, instead
                /// of stopping at the end of the array. It returns true even when decoding throws,
                /// and in that case p_StrValue stays null, so callers need to test the string.
                /// </summary>
                unsafe internal static bool lzfuDecoder(byte[] p_InBufferArr, out string p_StrValue) // Pass output and input array as Parameters.
                {
                    p_StrValue = null;
                    byte[] dict = new byte[4096];
                    uint WritePtr = 0;    /* Offset within the dictionary where decoded character will be written */
                    lzfuheader hdr = default(lzfuheader);
                    string starterData = "{\\rtf1\\ansi\\mac\\deff0\\deftab720{\\fonttbl;}";
                    starterData += "{\\f0\\fnil \\froman \\fswiss \\fmodern \\fscrip";
                    starterData += "t \\fdecor MS Sans SerifSymbolArialTimes New Rom";
                    starterData += "anCourier{\\colortbl\\red0\\green0\\blue0\r\n\\p";
                    starterData += "ar \\pard\\plain\\f0\\fs20\\b\\i\\u\\tab\\tx";

                    // Each character is cast straight to a byte, which matches the ASCII preamble
                    // byte for byte.
                    for (int n = 0; n < starterData.Length; n++)//Push string as a subheader (called starter data) into the dictionary 
                    {
                        dict[n] = (byte)starterData[n];
                    }
                    // These reads come before the try, so an array shorter than 16 bytes throws
                    // ArgumentException to the caller instead of being swallowed.
                    hdr.cbSize = BitConverter.ToUInt32(p_InBufferArr, 0);
                    hdr.cbRawSize = BitConverter.ToUInt32(p_InBufferArr, 4);
                    hdr.dwMagic = BitConverter.ToUInt32(p_InBufferArr, 8);
                    hdr.dwCRC = BitConverter.ToUInt32(p_InBufferArr, 12);
                    // Decoded bytes are added to the dictionary from offset 207 onward, wrapping
                    // at 4096, while the preamble before that offset stays available to
                    // references.
                    uint currentDictionarySize = 207; /* Current amount of data stored in the dictionary */
                    try
                    {
                        fixed (byte* e = p_InBufferArr)
                        {
                            WritePtr = currentDictionarySize;

                            // The buffer holds the declared raw size, capped as in
                            // MaxLzfuOutputLength, plus 20 spare bytes that make room for the
                            // three bytes appended after decoding. Writes to it are not
                            // bounds-checked by the loop. Output longer than the buffer throws
                            // IndexOutOfRangeException, which the catch swallows, leaving
                            // p_StrValue null.
                            byte[] outBuffer = new byte[Math.Min((long)hdr.cbRawSize, MaxLzfuOutputLength(p_InBufferArr.Length)) + 20];  /* Write decoded data here */
                            uint outBufferIndex = 0;    /* Offset within output buffer to write next decoded character */
                            uint index;
                            uint refOffset, refLength;

                            int inBufferIndex = 0;
                            byte flagBit;
                            byte ctrlFlags;

                            /* Decode the encoded data and store the decoded data into buffer */
                            while (inBufferIndex + 17 < hdr.cbSize)
                            {
                                // inBufferIndex counts from the end of the 16-byte header, so
                                // every array access adds 16. With cbSize 100, a new item starts
                                // only while inBufferIndex is at most 82, which is array offset
                                // 98.
                                ctrlFlags = p_InBufferArr[(inBufferIndex++) + 16];

                                // flagBit walks 0x01, 0x02 and so on up to 0x80, then shifts out
                                // to 0 after eight items, which ends the group.
                                flagBit = 0x1;

                                while ((flagBit != 0) && (inBufferIndex + 17 < hdr.cbSize))
                                {
                                    int pp = inBufferIndex + 16;
                                    if ((flagBit & ctrlFlags) != 0)
                                    {
                                        /*
                                         * Reference : a pair of 16-bit, little endian, byte order dependent number.
                                         * |15...4|3...0|
                                         *  Offset  Length
                                         */
                                        ushort refdData = BitConverter.ToUInt16(p_InBufferArr, pp);
                                        inBufferIndex = inBufferIndex + 2;

                                        // On a little-endian machine, input bytes 0x12 0x34 read
                                        // as 0x3412 and swap to 0x1234. That gives offset 0x123
                                        // and length 6, the same as in LzfuDecoderVersion2.
                                        refdData = (ushort)(((refdData & 0xFF00) >> 8) + (((refdData & 0x00FF) << 8)));   /* Inverse endianness */

                                        refOffset = (ushort)((refdData & (0xFFFF - 15)) >> 4);  /* Offset = upper 12-bit */
                                        refLength = (ushort)((refdData & 15) + 2);  /* Length = lower 4-bit + 2 */

                                        /* Decoded data is stored in the dictionary array. After decoding the referenced codeword, increment the write pointer */
                                        for (index = 0; index < refLength; index++)
                                        {
                                            // The offset is taken modulo 4096, so a reference near
                                            // the end of the dictionary wraps to its start.
                                            // Because the copy also writes into the dictionary, an
                                            // overlapping reference repeats bytes it has just
                                            // produced.
                                            byte bt = dict[(refOffset + index) % 4096];
                                            dict[WritePtr] = bt;
                                            WritePtr = (WritePtr + 1) % 4096;
                                            outBuffer[outBufferIndex++] = bt;
                                        }
                                    }
                                    else
                                    {
                                        /* The code is a literal character. Just store it into the dictionary */
                                        byte bt = p_InBufferArr[inBufferIndex + 16];
                                        ++inBufferIndex;
                                        dict[WritePtr] = bt;
                                        WritePtr = (WritePtr + 1) % 4096;
                                        outBuffer[outBufferIndex++] = bt;
                                    }
                                    /* End of decode*/
                                    flagBit = (byte)(flagBit << 1);
                                }
                            }

                            // Two closing braces and a zero byte are added after the decoded data.
                            // TrimEnd below removes that zero together with any unused zero tail.
                            outBuffer[outBufferIndex++] = 125;
                            outBuffer[outBufferIndex++] = 125;
                            outBuffer[outBufferIndex++] = 0;
                            // Each byte is read as ISO-8859-1 and re-encoded as UTF-8 before
                            // decoding, so byte 0xE9 becomes 'é' instead of an invalid UTF-8
                            // sequence.
                            p_StrValue = Encoding.UTF8.GetString(Encoding.Convert(Encoding.GetEncoding("iso-8859-1"), Encoding.UTF8, outBuffer));
                            p_StrValue = p_StrValue.TrimEnd('\0');
                        }/*pinned*/
                    }
                    catch (System.Exception)
                    {
                    }
                    return true;
                }

                #region Helper Methods
                /// <summary>
                /// Adds this message as one row of its folder's table in hshFidDatatableMap, keyed
                /// by strFolderId, so the folder id has to be set before the call. An existing
                /// table receives the row in place. A missing one is created with the
                /// InitializeDatatable schema and stored only when the row was added. A stop
                /// request makes SetValues return false, so no new table is stored then.
                /// </summary>
                internal bool AddItemToGlobalHash()
                {
                    bool f_boolreturn = false;
                    System.Data.DataTable dtFolder = null;
                    try
                    {
                        if (m_appVariables.hshFidDatatableMap.Contains(strFolderId))
                        {
                            dtFolder = (System.Data.DataTable)m_appVariables.hshFidDatatableMap[strFolderId];
                            f_boolreturn = SetValues(ref dtFolder);
                            if (f_boolreturn)
                            {
                                // DataTable is a reference type, so the row is already in the
                                // stored table; this assignment writes back the same object.
                                m_appVariables.hshFidDatatableMap[strFolderId] = dtFolder;
                            }
                        }
                        else
                        {
                            dtFolder = new System.Data.DataTable();
                            f_boolreturn = InitializeDatatable(ref dtFolder);
                            if (f_boolreturn)
                            {
                                f_boolreturn = SetValues(ref dtFolder);
                            }
                            if (f_boolreturn)
                            { m_appVariables.hshFidDatatableMap[strFolderId] = dtFolder; }
                        }
                    }
                    catch (System.Exception exp)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
                    }
                    return f_boolreturn;
                }

                /// <summary>
                /// Records one named-property mapping, from PropNumber to PropDispId, in the
                /// mailbox's m_extendedPropertyNameMapping. The mailbox id and both values must be
                /// non-empty, and the dispid must not be the text NULL in any letter case. A number
                /// already present keeps its first dispid, and later duplicates are ignored.
                /// </summary>
                internal bool AddPropertyMappingToGlobalHash_2013(ref Dictionary<string, ArrayList> p_dictColVal, string f_strMailboxId)
                {
                    Dictionary<string, ArrayList> l_dictColVal = null;
                    bool f_boolReturn = false;
                    ArrayList arrTemp = null;
                    string f_strPropertyNumber = null;
                    string f_strPropertyDispId = null;
                    Hashtable hshDispId = null;
                    try
                    {
                        l_dictColVal = p_dictColVal;
                        if (l_dictColVal.ContainsKey("PropNumber"))
                        {
                            arrTemp = l_dictColVal["PropNumber"];
                            if (arrTemp != null)
                            {
                                if (arrTemp[0] != null)
                                {
                                    f_strPropertyNumber = arrTemp[0].ToString();
                                }
                            }
                        }
                        if (l_dictColVal.ContainsKey("PropDispId"))
                        {
                            arrTemp = l_dictColVal["PropDispId"];
                            if (arrTemp != null)
                            {
                                if (arrTemp[0] != null)
                                {
                                    f_strPropertyDispId = arrTemp[0].ToString();
                                }
                            }
                        }
                        if (!string.IsNullOrEmpty(f_strMailboxId) && !string.IsNullOrEmpty(f_strPropertyNumber) && !string.IsNullOrEmpty(f_strPropertyDispId) && f_strPropertyDispId.ToUpper() != "NULL")
                        {
                            EdbMailbox l_objMailbox = m_appVariables.hshMailbox[f_strMailboxId] as EdbMailbox;
                            if (l_objMailbox != null && l_objMailbox.m_extendedPropertyNameMapping != null)
                            {
                                hshDispId = (m_appVariables.hshMailbox[f_strMailboxId] as EdbMailbox).m_extendedPropertyNameMapping;
                                if (hshDispId != null && !hshDispId.ContainsKey(f_strPropertyNumber))
                                {
                                    hshDispId.Add(f_strPropertyNumber, f_strPropertyDispId);
                                }
                            }
                            else
                            {
                                // When the mailbox has no mapping table yet, a new Hashtable
                                // holding just this entry is attached to it.
                                hshDispId = new Hashtable();
                                hshDispId.Add(f_strPropertyNumber, f_strPropertyDispId);
                                (m_appVariables.hshMailbox[f_strMailboxId] as EdbMailbox).m_extendedPropertyNameMapping = hshDispId;
                            }
                        }
                    }
                    catch (System.Exception exp)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
                    }
                    return f_boolReturn;
                }

                /// <summary>
                /// Works like AddItemToGlobalHash, but the table lives on the EdbMailbox found in
                /// hshMailbox under f_strMailboxId, as m_dtabItems. An existing table receives the
                /// row directly; otherwise a three-column table is made, filled and attached. An
                /// empty mailbox id returns false without touching anything.
                /// </summary>
                internal bool AddItemToGlobalHash_2013(string f_strMailboxId)
                {
                    bool f_boolreturn = false;
                    System.Data.DataTable dtFolder = null;
                    try
                    {
                        if (!string.IsNullOrEmpty(f_strMailboxId))
                        {
                            EdbMailbox l_objMailbox = m_appVariables.hshMailbox[f_strMailboxId] as EdbMailbox;
                            if (l_objMailbox != null && l_objMailbox.m_dtabItems != null)
                            {
                                dtFolder = (m_appVariables.hshMailbox[f_strMailboxId] as EdbMailbox).m_dtabItems;
                                f_boolreturn = SetValues_2013(ref dtFolder, f_strMailboxId);
                            }
                            else
                            {
                                dtFolder = new System.Data.DataTable();
                                f_boolreturn = InitializeDatatable_2013(ref dtFolder);
                                if (f_boolreturn)
                                {
                                    f_boolreturn = SetValues_2013(ref dtFolder, f_strMailboxId);
                                }
                                if (f_boolreturn)
                                { (m_appVariables.hshMailbox[f_strMailboxId] as EdbMailbox).m_dtabItems = dtFolder; }
                            }
                        }
                    }
                    catch (System.Exception exp)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
                    }
                    return f_boolreturn;
                }

                /// <summary>
                /// Builds one row from the message fields using the column names that
                /// InitializeDatatable creates. A name missing from the table makes the indexer
                /// throw, which is logged, and the method returns false. Type, FollowUp,
                /// Sensitivity and MessageID are written only when their field is non-null. A null
                /// table returns true without adding a row.
                /// </summary>
                private bool SetValues(ref System.Data.DataTable p_dtabFolderItems)
                {
                    bool f_boolreturn = false;
                    try
                    {
                        // A raised stop flag returns false before any row is built, so the caller
                        // stores nothing further.
                        if (m_appVariables.isStopEventRaised) { return false; } // Stop Process

                        if (p_dtabFolderItems != null)
                        {
                            System.Data.DataRow dr = p_dtabFolderItems.NewRow();
                            dr["Size"] = Size;
                            dr["Id"] = strMessageIndexId;
                            dr["From"] = strSenderDisplayName;
                            dr["Subject"] = strSubject;
                            if (strType != null)
                            {
                                dr["Type"] = strType;
                            }
                            dr["Date"] = SentOn;
                            dr["FolderID"] = strFolderId;
                            dr["Has Attachment"] = boolHasAttachment.ToString();
                            dr["Read"] = boolRead.ToString();
                            if (FlagRequest != null)
                            {
                                dr["FollowUp"] = FlagRequest;
                            }
                            dr["Importance"] = Importance.ToString();
                            if (strSensitivity != null)
                            {
                                dr["Sensitivity"] = strSensitivity.ToString();
                            }
                            if (strMessageID != null)
                            {
                                dr["MessageID"] = strMessageID;
                            }
                            // Accepted types are the nine exact class names, plus any type
                            // containing IPM.Document, IPM.StickyNote or
                            // REPORT.IPM.Schedule.Meeting. Anything else, such as IPM.Note.SMIME,
                            // is logged and stored as IPM.Note, as are null and empty types. Null
                            // characters at either end are trimmed before the test. On every
                            // branch the row is added.
                            if (!string.IsNullOrEmpty(strType))
                            {
                                strType = strType.Trim('\0');
                                if (strType == "IPM.Note"
                                    || strType == "IPM.Appointment"
                                    || strType == "IPM.Post"
                                    || strType == "IPM.Activity"
                                    || strType == "IPM.Contact"
                                    || strType == "IPM.Task"
                                    || strType == "IPM.Journal"
                                    || strType == "IPM.Sharing"
                                    || strType == "IPM.DistList"
                                    || strType.Contains("IPM.Document")
                                    || strType.Contains("IPM.StickyNote")
                                    || strType.Contains("REPORT.IPM.Schedule.Meeting"))
                                {
                                    p_dtabFolderItems.Rows.Add(dr);
                                }
                                else
                                {
                                    EdbEngine.ObjectHolder.m_objLogFile.Info("Type different : " + strType);
                                    strType = "IPM.Note";
                                    dr["Type"] = strType;
                                    p_dtabFolderItems.Rows.Add(dr);
                                }
                            }
                            else
                            {
                                EdbEngine.ObjectHolder.m_objLogFile.Info("Type null : " + strType);
                                strType = "IPM.Note";
                                dr["Type"] = strType;
                                p_dtabFolderItems.Rows.Add(dr);
                            }
                        }
                        f_boolreturn = true;
                    }
                    catch (System.Exception exp)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
                    }
                    return f_boolreturn;
                }

                /// <summary>
                /// Adds a row of index id, local page key and folder id, in the column order of
                /// InitializeDatatable_2013. When any of the three is empty, the message is skipped
                /// but the result is still true, so callers cannot tell a skip from an add.
                /// </summary>
                private bool SetValues_2013(ref System.Data.DataTable p_dtabFolderItems, string p_strMailboxId)
                {
                    bool f_boolreturn = false;
                    try
                    {
                        if (m_appVariables.isStopEventRaised) { return false; } // Stop Process

                        if (p_dtabFolderItems != null && !string.IsNullOrEmpty(strMessageIndexId) && !string.IsNullOrEmpty(strFolderId)
                            && !string.IsNullOrEmpty(strLocalPageKey))
                        {
                            p_dtabFolderItems.Rows.Add(new object[] { strMessageIndexId, strLocalPageKey, strFolderId });
                        }
                        f_boolreturn = true;
                    }
                    catch (Exception exp)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
                    }
                    return f_boolreturn;
                }

                /// <summary>
                /// Creates the thirteen columns that SetValues fills, all of type string. Names
                /// must match exactly, including the space in Has Attachment. A table that already
                /// has one of these names makes Add throw DuplicateNameException, which is logged,
                /// and the method returns false.
                /// </summary>
                private bool InitializeDatatable(ref System.Data.DataTable p_dtabFolderItems)
                {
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
                    catch (System.Exception exp)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
                    }
                    return f_boolReturn;
                }

                /// <summary>
                /// Rows are added to this table by position, so this column order must stay in step
                /// with the object array in SetValues_2013.
                /// </summary>
                private bool InitializeDatatable_2013(ref System.Data.DataTable p_dtabFolderItems)
                {
                    bool f_boolReturn = false;
                    try
                    {
                        p_dtabFolderItems.Columns.Add("Id");
                        p_dtabFolderItems.Columns.Add("LocalPageKey");
                        p_dtabFolderItems.Columns.Add("FolderID");
                        f_boolReturn = true;
                    }
                    catch (Exception exp)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
                    }
                    return f_boolReturn;
                }

                /// <summary>
                /// Writes raw eml bytes to a new path from the helper's GenerateEmlPath and returns
                /// that path. With p_boolIsRaw false, nothing is written and "" is returned. A null
                /// byte array still creates an empty file. Any failure, including data that is not
                /// a byte array, is logged and returns "". FileMode.Create overwrites a file that
                /// already exists at the path.
                /// </summary>
                private string CreateEml(object p_objEmlData, bool p_boolIsRaw)
                {
                    string f_strEmlFilePath = "";
                    System.IO.BinaryWriter binWriter = null;
                    try
                    {
                        if (p_boolIsRaw)
                        {
                            System.Byte[] f_arrBytStrEmlData = (byte[])p_objEmlData;
                            f_strEmlFilePath = m_appVariables.m_objHelper.GenerateEmlPath();
                            binWriter = new BinaryWriter(new FileStream(f_strEmlFilePath, FileMode.Create));
                            if (f_arrBytStrEmlData != null)
                            {
                                binWriter.Write(f_arrBytStrEmlData);
                            }
                            binWriter.Close();
                        }
                    }
                    catch (System.Exception exp)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
                        f_strEmlFilePath = "";
                    }
                    return f_strEmlFilePath;
                }
                #endregion
            }
        }
    }
}
