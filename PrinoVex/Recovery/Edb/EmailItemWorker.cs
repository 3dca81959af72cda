/*
 * Three fill methods take a dictionary from column name to ArrayList, read element 0 of each
 * column they know, and pass decoding to one of three places: the helper on the shared
 * ApplicationVariables, LzfuDecoderVersion2 for compressed RTF, or, on the 2013 path,
 * SetProperties_2013 or SetProperties_2016 for packed property blobs. Most columns are converted
 * inside their own try block, so a bad value is skipped and the rest still apply. Later blocks
 * overwrite fields set by earlier ones, so block order decides which source wins. Each attachment
 * the fill methods keep is added to the mail and mirrored by an AttachmentOffset in
 * m_attachOffsetList. The 2013 fill writes to m_oMail rather than to the mail it is passed, and
 * the view-table overloads and blob parsers also use m_oMail, so it has to be assigned first. The
 * stop flag on the shared variables is polled around the STM extraction and inside the table
 * attachment loops, and makes a fill return false.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace PrinoVex.Recovery.Edb {
    /// <summary>
    /// Holds one message's parsed state and the routines that fill a TORTEZA mail object from
    /// message-table columns, property blobs, view rows and raw EML. The routines write to m_oMail
    /// or to the mail passed by reference. Several of them read this worker's own members
    /// (strSubject, From, m_messageID, strMailBoxID) as inputs, so those must be set before the
    /// calls.
    /// </summary>
    [System.Serializable()] public class EmailItemWorker {
        /// <summary>
        /// Shared run state given to the constructor: destination and STM paths, the stop flag, the
        /// demo switch, the reader GUID, the three from-field mapping tables, the mailbox table and
        /// m_objHelper. Most hex, blob and body decoding goes through m_objHelper.
        /// </summary>
        private EdbEngine.ApplicationVariables m_appVariables;

        /// <summary>
        /// Class-wide logger, assigned once by the static constructor at the end of the class.
        /// </summary>
        internal static log4net.ILog m_objLogFile;

        #region Properties
        private string m_Subject;
		/// <summary>
		/// SetMessageTableFields and SetMessageTableLogFields copy the S70 subject, and the first
		/// Le08 size read, only while this worker-level subject is null or empty. Setting it
		/// beforehand leaves those mail fields as they are.
		/// </summary>
		public string strSubject {
			get { return m_Subject; } internal set { m_Subject = value; }}

        private EdbRecipient[] m_objTo;
        public EdbRecipient[] To {
			get { return m_objTo; } internal set { m_objTo = value; }}

        private EdbRecipient[] m_objCC;
        public EdbRecipient[] CC {
			get { return m_objCC; } internal set { m_objCC = value; }}

        private EdbRecipient[] m_objBCC;
        public EdbRecipient[] BCC {
			get { return m_objBCC; } internal set { m_objBCC = value; }}

        private EdbRecipient m_objFrom;
        /// <summary>
        /// When set, the From-ID step copies this name and address into the mail's sender fields
        /// before any N67b6 or N67b5 blob is decoded, so the blob result or a mapping table can
        /// still replace them afterwards.
        /// </summary>
        public EdbRecipient From {
			get { return m_objFrom; } internal set { m_objFrom = value; }}
        
        private string m_strSenderEmail;
        public string strSenderEmail
        {
            get { return m_strSenderEmail; }
            internal set { m_strSenderEmail = value; }
        }

        private string m_mailBoxID;
        /// <summary>
        /// SetMessageTableFields_2013 builds its attachment table name from this value, while its
        /// property-blob parsers use the mailbox ID passed as a parameter; the two are set
        /// independently.
        /// </summary>
        public string strMailBoxID {
            get { return m_mailBoxID; }
            internal set { m_mailBoxID = value; }
        }

        private DateTime m_SentOn;
        /// <summary>
        /// Only read back in the log lines written when a date or header column fails to parse;
        /// parsed dates go to the mail object, not here.
        /// </summary>
        public DateTime SentOn
        {
            get { return m_SentOn; }
            set { m_SentOn = value; }
        }

        private string m_RTFBody;
        public string RTFBody
        {
            get { return m_RTFBody; }
            set { m_RTFBody = value; }
        }
        private int m_Importance;
        /// <summary>
        /// The two column fill methods reuse this property as scratch space while shifting L26 or
        /// L17 up by one. After a call it holds the last shifted value, even one outside 0..2.
        /// </summary>
        public int Importance
        {
            get { return m_Importance; }
            set { m_Importance = value; }
        }
        internal string m_Body;
        public string MessageBody {
			get { return m_Body; } internal set { m_Body = value; }}

        internal EdbAttachment[] objAttachment;
        public EdbAttachment[] Attachments {
			get { return objAttachment; } internal set { objAttachment = value; }}

        #endregion        
        

        #region Constructor
        /// <summary>
        /// Stores the shared variables only; m_oMail, m_messageID, strMailBoxID and the other
        /// inputs the fill methods read are assigned by the caller afterwards.
        /// </summary>
        public EmailItemWorker(EdbEngine.ApplicationVariables p_appVariables) {
            m_appVariables = p_appVariables;
        }
        #endregion

        #region Functions
        #region Parsing Functions
        #region For Eml
        private string m_strMessageID;
        public string strMessageID {
            get { return m_strMessageID; }
            internal set { m_strMessageID = value; }
        }

        private string m_strTransportHeader;
        public string strTransportHeader {
            get { return m_strTransportHeader; }
            internal set { m_strTransportHeader = value; }
        }

        internal TORTEZA.DalvoNix.GenericMessageItem m_embededMsgOtherThanMail;
        /// <summary>
        /// Target mail for SetMessageTableFields_2013, SetProperties_2013, SetProperties_2016 and
        /// both SetPropertiesFromViewTable overloads. All of them except the second overload
        /// dereference it directly, so it must be assigned before they run.
        /// </summary>
        internal TORTEZA.DalvoNix.Mail m_oMail;
        internal EdbEngine.EdbMessageOffset m_edbMessageOffset;
        /// <summary>
        /// Rebuilt as a new list whenever an attachment pass finds attachments to walk, then given
        /// one AttachmentOffset per kept attachment (table, ID, m_messageID, file name). A message
        /// with no attachments leaves the existing list in place.
        /// </summary>
        internal System.Collections.ArrayList m_attachOffsetList;
        /// <summary>
        /// Message ID of the row being filled. It is copied into every AttachmentOffset made here
        /// and, on the 2013 path, into the MailID when a MessageId column exists.
        /// </summary>
        internal string m_messageID;
        /// <summary>
        /// Writes the raw EML bytes to a temporary file, fills p_emailItem from it and returns the
        /// file path. MailManipulator's header mapping is tried first and, on success, the
        /// reference is rebound to the manipulator's own mail object. Only when that mapping fails
        /// does Chilkat parse the file and fill the given mail field by field. Exceptions are
        /// swallowed, and whatever path was made so far is returned.
        /// </summary>
        private string ConvertEmlToEdbMsgObj(object p_objEmldata, ref TORTEZA.DalvoNix.Mail p_emailItem) {
            string EmlPath = null;
            int i = 0;
            int cnt;
            try {
                // CreateEml returns an empty string when the file cannot be written, and the steps
                // below then run against that empty path.
                EmlPath = CreateEml(p_objEmldata, true);
                TORTEZA.MessagingHelper.MailManipulator newManipulator = new TORTEZA.MessagingHelper.MailManipulator();
                if(newManipulator.MailHeaderPropertiesMapping(EmlPath, p_emailItem.FolderPath,
                                                            m_appVariables.m_strDestFolderPath, (TORTEZA.MailExaminerCommon.AttachFilterOptions)null)) {
                    // The caller's variable now refers to the manipulator's mail object instead of
                    // the one it passed in.
                    p_emailItem = newManipulator.m_objMail;
                } else {
                    // Chilkat fallback; when LoadEml fails nothing is filled and the temporary
                    // file is left on disk.
                    Chilkat.Email objEmail = new Chilkat.Email();
                    if(objEmail.LoadEml(EmlPath)) {
                        cnt = objEmail.NumAttachments;
                        // The mail's attachment list is replaced only when the EML has
                        // attachments. A message without any keeps whatever list the mail already
                        // had, and m_attachOffsetList is left untouched.
                        if(cnt > 0) {
                            ((TORTEZA.DalvoNix.GenericMessageItem)p_emailItem).Attachments = new System.Collections.ArrayList();
                            m_attachOffsetList = new System.Collections.ArrayList();
                            for (i = 0; i < cnt; i++) {
                                TORTEZA.DalvoNix.Attachment objAttachmentTemp = new TORTEZA.DalvoNix.Attachment();
                                objAttachmentTemp.FileName = objEmail.GetAttachmentFilename(i);
                                // Path.GetExtension throws on names with characters it rejects;
                                // such an attachment keeps an empty extension instead of aborting
                                // the loop.
                                try {
                                    if(!string.IsNullOrEmpty(objAttachmentTemp.FileName)) {
                                        objAttachmentTemp.Extension = System.IO.Path.GetExtension(objAttachmentTemp.FileName);
                                    }
                                }
                                catch { }
                                objAttachmentTemp.AsArray = objEmail.GetAttachmentData(i);
                                if(objAttachmentTemp.AsArray != null)
                                    objAttachmentTemp.FileSize = objAttachmentTemp.AsArray.Length;
                                objAttachmentTemp.ContentID = objEmail.GetAttachmentContentID(i);
                                if(objAttachmentTemp != null) {
                                    // An attachment with no data, name, extension or size that is
                                    // not embedded counts as empty. The flag is set, and the
                                    // attachment is neither added nor given an offset record.
                                    bool blnIsExist = false;
                                    if(objAttachmentTemp.AsArray == null &&                                        
                                        string.IsNullOrEmpty(objAttachmentTemp.FileName) &&
                                        string.IsNullOrEmpty(objAttachmentTemp.Extension) &&
                                        objAttachmentTemp.FileSize == 0 &&
                                        !objAttachmentTemp.IsEmbeded)
                                    {
                                        blnIsExist = true;
                                    }

                                    if(!blnIsExist) {                                        
                                        // The ID is generated from the attachment's index i, so
                                        // the same call yields the matching ID for the
                                        // AttachmentID here and for the offset record below.
                                        objAttachmentTemp.Attachment_ID = new TORTEZA.DalvoNix.AttachmentID(
                                                                    "", "", "", "", EdbEngine.ObjectHolder.generateSTMAttachmentID(i));

                                        ((TORTEZA.DalvoNix.GenericMessageItem)p_emailItem).Attachments.Add(objAttachmentTemp);
                                        // Offset records from this path carry an empty table name,
                                        // whereas the table-based paths pass the attachment table
                                        // the data came from.
                                        EdbEngine.AttachmentOffset objAttachmentOffset = new EdbEngine.AttachmentOffset("",
                                            EdbEngine.ObjectHolder.generateSTMAttachmentID(i), m_messageID,
                                            objAttachmentTemp.FileName);

                                        m_attachOffsetList.Add(objAttachmentOffset);
                                    }
                                } else {
                                    EdbEngine.ObjectHolder.m_objLogFile.Info("Attachment object null");
                                }
                            }// i attachment iterstion
                        }//attachment count >0

                        // Recipients are appended to whatever the field already holds, each
                        // followed by ';', and the trailing ';' is then cut. For example, two BCC
                        // entries a and b on an empty field give "a;b;" and then "a;b". The same
                        // pattern follows for CC and To.
                        cnt = objEmail.NumBcc;
                        if(cnt > 0) {
                            for (i = 0; i < cnt; i++) {
                                p_emailItem.BCC += objEmail.GetBcc(i) + ";";
                            }
                            if(!string.IsNullOrEmpty(p_emailItem.BCC))
                                p_emailItem.BCC = p_emailItem.BCC.TrimEnd(';');
                        }//Bcc total >0

                        cnt = objEmail.NumCC;
                        if(cnt > 0) {
                            for (i = 0; i < cnt; i++) {
                                p_emailItem.CC += objEmail.GetCC(i) + ";";
                            }
                            if(!string.IsNullOrEmpty(p_emailItem.CC))
                                p_emailItem.CC = p_emailItem.CC.TrimEnd(';');
                        }//CC total >0

                        cnt = objEmail.NumTo;
                        if(cnt > 0) {
                            for (i = 0; i < cnt; i++) {
                                p_emailItem.To += objEmail.GetTo(i) + ";";
                            }
                            if(!string.IsNullOrEmpty(p_emailItem.To))
                                p_emailItem.To = p_emailItem.To.TrimEnd(';');
                        }//To total >0

                        // Sender fields are set only when the From header is present; otherwise
                        // the mail keeps its earlier sender.
                        if(!string.IsNullOrEmpty(objEmail.From)) {
                            p_emailItem.SenderEmailAddress = objEmail.FromAddress;
                            p_emailItem.SenderName = objEmail.FromName;

                        }
                        p_emailItem.Subject = objEmail.Subject.Replace('\0', ' ');

                        // Size sits in its own try, so a failure there does not skip the body and
                        // header steps below.
                        try { p_emailItem.Size = objEmail.Size; } catch(Exception ex) { }

                        // An EML with both kinds of body gets both: the plain text goes into Body
                        // and the HTML into ByteArrHtmlBody as UTF-8 bytes.
                        if(objEmail.HasPlainTextBody()) {
                            p_emailItem.Body = objEmail.GetPlainTextBody();
                        }

                        if(objEmail.HasHtmlBody()) {
                            string strHTML = null;                            
                            strHTML = objEmail.GetHtmlBody();
                            if(!string.IsNullOrEmpty(strHTML)) {
                                // The tag tests are case-sensitive substring checks. "abc" becomes
                                // "<html>abc</html>", and a body already starting with "<HTML>"
                                // still gets a lower-case "<html>" put in front.
                                if(!strHTML.Contains("<html>")) {
                                    strHTML = "<html>" + strHTML;
                                }
                                if (!strHTML.Contains("</html>"))
                                {
                                    strHTML += "</html>";
                                }
                                p_emailItem.ByteArrHtmlBody = (new System.Text.UTF8Encoding()).GetBytes(strHTML);
                            }
                        }
                        p_emailItem.TransportMessageHeader = objEmail.Header;
                        // The temporary EML is deleted only on this Chilkat path. After a
                        // successful MailManipulator mapping the file stays on disk and its path
                        // is returned.
                        if(System.IO.File.Exists(EmlPath)) {
                            System.IO.File.Delete(EmlPath);
                        }
                    }
                }
            }catch (Exception e) {
            }
            // The returned path may name a file already deleted above, or be empty if CreateEml
            // failed.
            return EmlPath;
        } // ConvertEmlToObj
        #endregion

        #region For Winedb
        #region AddStringsForDemoReader
        /// <summary>
        /// Replaces every space with a fixed marker and appends the reader GUID from the shared
        /// variables, so "a b" becomes "a", the marker, "b" and then the GUID text. A null input
        /// throws inside the try; the error is logged and null is returned.
        /// </summary>
        internal string AddStringsForDemoReader(string p_ReaderValue) {
            string value = null;
            try {
                p_ReaderValue = p_ReaderValue.Replace(" ", "PrinoVex_Demo");
                value = p_ReaderValue + this.m_appVariables.m_ReaderGuid.ToString();
            } catch (Exception e) {
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.StackTrace);
            }
            return value;
        }
        #endregion

        #region SetMessageTableFields
        /// <summary>
        /// This function is used to set Message table fields to email item
        /// </summary>
        /// <param name="p_dictColVal">
        /// Column ID and corresponding value for requested message ID 
        /// </param>
        /// <param name="p_strTableName">Name of partial message table</param>
        /// <param name="p_strEmlPath">
        /// Since its support msg format also and convert emile to edb message object
        /// this param will give eml path.
        /// </param>
        /// <param name="p_emailItem">Email item to be save where to fill all info</param>
        /// <returns>
        /// true if successfully set all the data to mail item given
        /// else false
        /// </returns>
        internal bool SetMessageTableFields(ref Dictionary<string, ArrayList> p_dictColVal, ref string p_strTableName,
            out string p_strEmlPath, ref TORTEZA.DalvoNix.Mail p_emailItem) {
            // valueSetted turns true only once the whole fill has run without an exception
            // reaching the outer catch. A null dictionary or a stop request returns false earlier.
            bool valueSetted = false;
            string EmlPath = "";
            p_strEmlPath = "";
            // ASCII decoding is used for the N827b text below; bytes above 0x7F come out as '?'.
            System.Text.ASCIIEncoding enc = new System.Text.ASCIIEncoding();
            System.Text.UnicodeEncoding enc1 = new System.Text.UnicodeEncoding();            
            ArrayList Column = null;

            EdbEngine.ObjectHolder.m_objLogFile.Info("New 1");

            // A null dictionary is the only input rejected up front; missing keys just leave the
            // matching mail fields alone.
            if(p_dictColVal == null) {
                EdbEngine.ObjectHolder.m_objLogFile.Info("Dictionary is null in SetMessageTableFields()");
                return false;
            }
            try {
                ((TORTEZA.DalvoNix.GenericMessageItem)p_emailItem).m_objIPMClassType = TORTEZA.DalvoNix.IPMClassType.IPM_NOTE;

                // The F6659 value is turned into text for F6659.Init and Stm.ExtractEml. A byte
                // value becomes upper-case hex without dashes, so {0x0A, 0xFF} gives "0AFF"; any
                // other value is used as its text.
                if(p_dictColVal.ContainsKey("F6659")) {
                    Column = p_dictColVal["F6659"];
                    if(Column != null && Column[0] != null) {
                        if(Column[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]") {
                            EmlPath = BitConverter.ToString((byte[])Column[0]).Replace("-", "");
                        } else {
                            EmlPath = Column[0].ToString();
                        }
                    }
                }
                // The STM branch runs only when both the F6659 text and the shared STM path are
                // non-empty; otherwise every field comes from the columns in the else branch.
                if(!string.IsNullOrEmpty(EmlPath) && !string.IsNullOrEmpty(m_appVariables.strStmPath)) {
                    F6659 objF6659 = new F6659();
                    objF6659.Init(EmlPath, m_appVariables);

                    byte[] EmlData = null;
                    p_dictColVal.TryGetValue("T836e", out Column);
                    #region Stop Event Raised
                    // The stop flag is checked before and after the STM extraction; a stop returns
                    // false with only the class type set on the mail.
                    if(m_appVariables.isStopEventRaised) {
                        return false;
                    }
                    #endregion

                    // Stm is used through static members, so its m_appVariables is pointed at this
                    // worker's variables just before ExtractEml runs.
                    EdbEngine.Stm.m_appVariables = m_appVariables;
                    EdbEngine.Stm.ExtractEml(ref objF6659, out EmlData, m_appVariables.strStmPath);
                    #region Stop Event Raised
                    if(m_appVariables.isStopEventRaised) {
                        return false;
                    }
                    #endregion

                    // The extracted bytes go through ConvertEmlToEdbMsgObj, which may rebind
                    // p_emailItem to a new mail object. Its temporary EML path is handed back
                    // through p_strEmlPath.
                    p_strEmlPath = ConvertEmlToEdbMsgObj(EmlData, ref p_emailItem);
                    EdbEngine.ObjectHolder.m_objLogFile.Info("Message In Stm!!!");
                } else // ~only STM Done : If EML -> MSG ..Handling starts from here
                {
                    string strData = "";
                    ////Setting body - No Text Version                    
                    ArrayList HtmlBody;
                    // Body sources are tried in the order N1013, S1000, N827b, N1009. Each later
                    // one runs only while no HTML bytes were set, and the last two also only while
                    // Body is still empty. N1013 goes into ByteArrHtmlBody as raw bytes, or
                    // through HexStringToByteArray when it arrives as text.
                    try {
                        if(p_dictColVal.ContainsKey("N1013")) {
                            HtmlBody = null;
                            HtmlBody = p_dictColVal["N1013"];
                            if(HtmlBody[0] != null) {
                                if(HtmlBody[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]") {
                                    // A byte value is used as it is, with no copy or check of its
                                    // content.
                                    p_emailItem.ByteArrHtmlBody = (byte[])HtmlBody[0];
                                } else {
                                    p_emailItem.ByteArrHtmlBody = m_appVariables.m_objHelper.HexStringToByteArray(
                                        HtmlBody[0].ToString());
                                }
                            }
                        }
                    } catch(Exception ex) {
                    } //Err Resume Next

                    ArrayList AsciiHTML;
                    try {
                        // S1000 becomes the plain Body. A byte value is stored as its hex text, so
                        // {0x48, 0x69} gives "4869", not "Hi". In demo-reader mode the text goes
                        // through the helper's AddStringsForDemoReader first.
                        if(p_emailItem.ByteArrHtmlBody == null) {
                            AsciiHTML = null;
                            if(p_dictColVal.ContainsKey("S1000")) {
                                AsciiHTML = p_dictColVal["S1000"];
                                if(AsciiHTML[0] != null) {
                                    EdbEngine.ObjectHolder.m_objLogFile.Info("Ascii Html");
                                    EdbEngine.ObjectHolder.m_objLogFile.Info(AsciiHTML[0].ToString());
                                    if(AsciiHTML[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]") {
                                        if(m_appVariables.isReaderDemo)
                                            p_emailItem.Body = m_appVariables.m_objHelper.AddStringsForDemoReader(
                                                BitConverter.ToString((byte[])AsciiHTML[0]).Replace("-", ""));
                                        else
                                            p_emailItem.Body = BitConverter.ToString((byte[])AsciiHTML[0]).Replace("-", "");
                                    } else {
                                        if(m_appVariables.isReaderDemo)
                                            p_emailItem.Body = m_appVariables.m_objHelper.AddStringsForDemoReader(
                                                AsciiHTML[0].ToString());
                                        else
                                            p_emailItem.Body = AsciiHTML[0].ToString();
                                    }
                                }
                            }
                        }
                    } catch(Exception ex) {
                    } //Err Resume Next                

                    ArrayList ArrAnsiText;
                    try {
                        // N827b is decoded as ASCII. A text value is first read as hex, so "4869"
                        // becomes the bytes 0x48 0x69 and then "Hi".
                        if(p_emailItem.ByteArrHtmlBody == null) {
                            if(p_emailItem.Body == null || p_emailItem.Body == "") {
                                ArrAnsiText = null;
                                if(p_dictColVal.ContainsKey("N827b")) {
                                    ArrAnsiText = p_dictColVal["N827b"];
                                    if(ArrAnsiText[0] != null) {
                                        try {
                                            byte[] btAnsiTextk;
                                            if(ArrAnsiText[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]") {
                                                btAnsiTextk = (byte[])ArrAnsiText[0];
                                            } else {
                                                btAnsiTextk = m_appVariables.m_objHelper.HexStringToByteArray(
                                                    ArrAnsiText[0].ToString());
                                            }


                                            if(btAnsiTextk != null) {
                                                if(m_appVariables.isReaderDemo) {
                                                    p_emailItem.Body = m_appVariables.m_objHelper.AddStringsForDemoReader(enc.GetString(btAnsiTextk));
                                                } else {
                                                    p_emailItem.Body = enc.GetString(btAnsiTextk);
                                                }
                                            }

                                            btAnsiTextk = null;
                                        } catch(Exception ex) {
                                        }
                                    }
                                }
                            }
                        }
                    } catch(Exception ex) {
                    } //Err Resume Next

                    ArrayList RTF;
                    byte[] btRTF;
                    string RTF_Text;
                    try {
                        // N1009 is run through LzfuDecoderVersion2. Data whose header magic is
                        // neither the compressed nor the uncompressed one makes it return false,
                        // and RTFBody then stays unset.
                        if(p_emailItem.ByteArrHtmlBody == null) {
                            if(p_emailItem.Body == null || p_emailItem.Body == "") {
                                RTF = null;
                                if(p_dictColVal.ContainsKey("N1009")) {
                                    RTF = p_dictColVal["N1009"];
                                    if(RTF[0] != null) {
                                        try {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info("RTF");
                                            btRTF = null;

                                            if(RTF[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]") {
                                                btRTF = (byte[])RTF[0];
                                            } else {
                                                btRTF = m_appVariables.m_objHelper.HexStringToByteArray(
                                                    RTF[0].ToString());
                                            }

                                            // Only a true result stores the RTF. On false the
                                            // output string is null and no body field changes.
                                            if(LzfuDecoderVersion2(btRTF, out RTF_Text)) {
                                                if(m_appVariables.isReaderDemo)
                                                    p_emailItem.RTFBody = m_appVariables.m_objHelper.AddStringsForDemoReader(RTF_Text);
                                                else
                                                    p_emailItem.RTFBody = RTF_Text;                                                
                                            }
                                        } catch(Exception ex) {
                                        }//Err Resume Next
                                    }
                                }
                            }
                        }
                    } catch(Exception ex) {
                    } //Err Resume Next

                    ////Setting Subject 
                    try {
                        // The subject is taken only while the worker's own strSubject is empty.
                        // Control character 0x01 is removed and NUL becomes a space, so "a\0b"
                        // gives "a b".
                        if(p_dictColVal.ContainsKey("S70")) {
                            Column = p_dictColVal["S70"];
                            if(Column[0] != null && string.IsNullOrEmpty(strSubject)) {
                                strData = Column[0].ToString();
                                if(m_appVariables.isReaderDemo) {
                                    p_emailItem.Subject = m_appVariables.m_objHelper.AddStringsForDemoReader(strData);
                                } else {
                                    p_emailItem.Subject = strData;
                                }
                                if(p_emailItem.Subject.Contains("\x01"))
                                {
                                    p_emailItem.Subject = p_emailItem.Subject.Replace("\x01", "");
                                }
                                p_emailItem.Subject = p_emailItem.Subject.Replace('\0',' ');
                            }
                        }
                    } catch(Exception ex) {
                    } //Err Resume Next

                    ////Message body size
                    try {
                        // Le08 is read here under the strSubject test and again further down
                        // without it, so when strSubject is set only the later read applies.
                        if(p_dictColVal.ContainsKey("Le08")) {
                            Column = p_dictColVal["Le08"];
                            if(Column[0] != null && string.IsNullOrEmpty(strSubject)) {
                                strData = Column[0].ToString();
                                p_emailItem.Size = System.Convert.ToInt32(strData);
                            }
                        }
                    } catch(Exception ex) {
                    } //Err Resume Next

                    ////Importance
                    try {
                        // L26 is shifted up by one and kept only if the result lies in 0..2: a
                        // stored 0 gives 1, 1 gives 2 and -1 gives 0. A result outside that range
                        // falls back to L17 under the same rule. A missing L26 or a null first
                        // value sets the default 1, while an empty text leaves Importance
                        // unchanged.
                        ArrayList MessageImportance = null;
                        if(p_dictColVal.TryGetValue("L26", out MessageImportance))
                        { 
                            if (MessageImportance[0] != null)
                            {
                                string strImportance = MessageImportance[0].ToString();
                                if (strImportance != null && strImportance != "")
                                {
                                    // Int32.Parse throws on non-numeric text, and the catch below
                                    // then leaves the mail's Importance as it was.
                                    Importance = Int32.Parse(strImportance);
                                    var Importance1 = Importance + 1;
                                    Importance = Importance1;
                                    if (Importance >= 0 && Importance <= 2)
                                        p_emailItem.Importance = Importance;
                                    else
                                    {
                                        if (p_dictColVal.ContainsKey("L17"))
                                        {
                                            if (p_dictColVal.TryGetValue("L17", out MessageImportance)
                                            && MessageImportance[0] != null)
                                            {
                                                strImportance = MessageImportance[0].ToString();
                                                if (strImportance != null && strImportance != "")
                                                {
                                                    Importance = Int32.Parse(strImportance);
                                                    var Importance2 = Importance + 1;
                                                    Importance = Importance2;
                                                    if (Importance >= 0 && Importance <= 2)
                                                        p_emailItem.Importance = Importance;
                                                }

                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                p_emailItem.Importance = 1;
                            }
                        }
                        else
                        {
                            p_emailItem.Importance = 1;
                        }
                    }
                    catch (Exception ex)
                    {

                    } //Err Resume Next

                    try
                    {
                        // The four flag-status columns L8076, L80cb, L8120 and L8146 all write
                        // FlagStatus, in that order, so the last present one with non-empty text
                        // wins. A parse failure skips only that column.
                        ArrayList FlagStatus = null;
                        //Sets Flag
                        if (p_dictColVal.TryGetValue("L8076", out FlagStatus) && FlagStatus[0] != null)
                        {
                            string strFlag = FlagStatus[0].ToString();
                            if (!string.IsNullOrEmpty(strFlag))
                                p_emailItem.FlagStatus = Int32.Parse(strFlag);
                        }
                    }
                    catch (Exception ex)
                    {

                    }



                    try
                    {
                        ArrayList FlagStatus = null;
                        //Sets Flag
                        if (p_dictColVal.TryGetValue("L80cb", out FlagStatus) && FlagStatus[0] != null)
                        {
                            string strFlag = FlagStatus[0].ToString();
                            if (!string.IsNullOrEmpty(strFlag))
                                p_emailItem.FlagStatus = Int32.Parse(strFlag);
                        }
                    }
                    catch (Exception ex)
                    {

                    }

                    try
                    {
                        ArrayList FlagStatus = null;
                        //Sets Flag
                        if (p_dictColVal.TryGetValue("L8120", out FlagStatus) && FlagStatus[0] != null)
                        {
                            string strFlag = FlagStatus[0].ToString();
                            if (!string.IsNullOrEmpty(strFlag))
                                p_emailItem.FlagStatus = Int32.Parse(strFlag);
                        }
                    }
                    catch (Exception ex)
                    {

                    }

                    try
                    {
                        ArrayList FlagStatus = null;
                        //Sets Flag
                        if (p_dictColVal.TryGetValue("L8146", out FlagStatus) && FlagStatus[0] != null)
                        {
                            string strFlag = FlagStatus[0].ToString();
                            if (!string.IsNullOrEmpty(strFlag))
                                p_emailItem.FlagStatus = Int32.Parse(strFlag);
                        }
                    }
                    catch (Exception ex)
                    {

                    }

                    try
                    {
                        // FlagRequest is copied only when the text is "follow up" in any letter
                        // case; S802a, checked second, overrides S8027.
                        ArrayList FlagRequest = null;
                        //Sets Flag
                        if (p_dictColVal.TryGetValue("S8027", out FlagRequest) && FlagRequest[0] != null)
                        {
                            string strFlag = FlagRequest[0].ToString();
                            if (!string.IsNullOrEmpty(strFlag) && strFlag.ToUpper() == "FOLLOW UP")
                                p_emailItem.FlagRequest = strFlag;
                        }
                    }
                    catch (Exception ex)
                    {

                    }

                    try
                    {
                        ArrayList FlagRequest = null;
                        //Sets Flag
                        if (p_dictColVal.TryGetValue("S802a", out FlagRequest) && FlagRequest[0] != null)
                        {
                            string strFlag = FlagRequest[0].ToString();
                            if (!string.IsNullOrEmpty(strFlag) && strFlag.ToUpper() == "FOLLOW UP")
                                p_emailItem.FlagRequest = strFlag;
                        }
                    }
                    catch (Exception ex)
                    {

                    }

                    ////Attachments
                    try {
                        // N67b3 holds the attachment ID list as text. GetAttachmentIds splits it,
                        // and each ID is then loaded from the attachment table and filtered by the
                        // empty-attachment rule.
                        if(p_dictColVal.ContainsKey("N67b3")) {
                            ArrayList attachIds = null;
                            attachIds = p_dictColVal["N67b3"];
                            if(attachIds[0] != null) {
                                EdbEngine.ObjectHolder.m_objLogFile.Info("N67b3 attachments");
                                strData = attachIds[0].ToString();
                                string[] arrAttachmentIds = null;
                                if(EdbAttachment.GetAttachmentIds(strData, out arrAttachmentIds)) {
                                    if(arrAttachmentIds != null && arrAttachmentIds != null &&
                                        arrAttachmentIds.Length != 0) {
                                        // The mail's attachment list and m_attachOffsetList are
                                        // replaced together only when at least one ID was found,
                                        // so the two lists stay in step.
                                        m_attachOffsetList = new System.Collections.ArrayList();
                                        ((TORTEZA.DalvoNix.GenericMessageItem)p_emailItem).Attachments = new System.Collections.ArrayList();
                                        EdbEngine.ObjectHolder.m_objLogFile.Info("Attachment cnt " +
                                            arrAttachmentIds.Length.ToString());
                                        for(int i = 0; i < arrAttachmentIds.Length; i++) {
                                            #region Stop Event Raised
                                            // A stop request inside the loop returns false at
                                            // once, leaving the attachments added so far on the
                                            // mail.
                                            if(m_appVariables.isStopEventRaised) {
                                                return false;
                                            }
                                            #endregion

                                            TORTEZA.DalvoNix.Attachment objAttachment = null;
                                            // The table name "Msg" is looked up under the
                                            // attachment table name "1-23"; any other name is used
                                            // as given. The offset record keeps p_strTableName
                                            // unchanged.
                                            if(p_strTableName == "Msg") {
                                                EdbAttachment.GetAttachment(arrAttachmentIds[i], false, "1-23", out objAttachment, m_appVariables);
                                            } else {
                                                EdbAttachment.GetAttachment(arrAttachmentIds[i], false, p_strTableName, out objAttachment, m_appVariables);
                                            }
                                            EdbEngine.ObjectHolder.m_objLogFile.Info("Attachment Table " + p_strTableName);
                                            if(objAttachment != null) {
                                                // Same empty-attachment rule as the EML path: no
                                                // data, name, extension or size, and not embedded,
                                                // means the attachment is skipped.
                                                bool blnIsExist = false;                                                
                                                if(objAttachment.AsArray == null && 
                                                    string.IsNullOrEmpty(objAttachment.FileName) && 
                                                    string.IsNullOrEmpty(objAttachment.Extension) && 
                                                    objAttachment.FileSize == 0 && 
                                                    !objAttachment.IsEmbeded)
                                                {
                                                    blnIsExist = true;
                                                } 

                                                if(!blnIsExist) {

                                                    // The N67b3 ID becomes both the AttachmentID and the
                                                    // key of the offset record, so a shown attachment
                                                    // can be traced back to its table row.
                                                    objAttachment.Attachment_ID = new TORTEZA.DalvoNix.AttachmentID(
                                                       "", "", "", "", arrAttachmentIds[i]);

                                                    ((TORTEZA.DalvoNix.GenericMessageItem)p_emailItem).Attachments.Add(objAttachment);
                                                    EdbEngine.AttachmentOffset objAttachmentOffset = new EdbEngine.AttachmentOffset(p_strTableName,
                                                        arrAttachmentIds[i], m_messageID, objAttachment.FileName);
                                                    m_attachOffsetList.Add(objAttachmentOffset);
                                                } ////show not show
                                            }//attachment not null
                                            else {
                                                EdbEngine.ObjectHolder.m_objLogFile.Info("Attachment object null");
                                            }
                                        }//arrAttachmentIds iterating for loop
                                        EdbEngine.ObjectHolder.m_objLogFile.Info("Return from attachment");
                                    }//arrAttachmentIds.Length >0
                                }
                            }
                        }
                    } catch(Exception ex) {
                    } //Err Resume Next

                    ////Sent On 
                    if(p_dictColVal.TryGetValue("T836e", out Column)) {
                        // The text is parsed as a Windows file time, and FromFileTime gives local
                        // time; the same value also seeds ReceivedDateTime. The year test only
                        // logs: a year whose digits start with 8, such as 8000, is reported as a
                        // wrong date but still kept.
                        try {
                            if(Column[0] != null) {
                                strData = Column[0].ToString();
                                p_emailItem.SentOn = DateTime.FromFileTime(Int64.Parse(strData));
                                p_emailItem.ReceivedDateTime = p_emailItem.SentOn;
                                var year = p_emailItem.SentOn.Year;
                                if (year.ToString().StartsWith("8"))
                                {
                                    EdbEngine.ObjectHolder.m_objLogFile.Info("wrong date");
                                }else
                                {
                                    EdbEngine.ObjectHolder.m_objLogFile.Info("date");
                                }
                            }
                        } catch(Exception ex) {
                            EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                            EdbEngine.ObjectHolder.m_objLogFile.Info("Sent on " + this.SentOn.ToString());
                        }
                    }
                    ////From Recepients
                    if(p_dictColVal.ContainsKey("N67b4")) {
                        // The recipient blob is turned into hex text. An empty value, or one whose
                        // hex starts with "0000", is skipped; otherwise GetRecepients fills the
                        // mail's recipient fields.
                        try {
                            ArrayList FromRecepients = null;
                            FromRecepients = p_dictColVal["N67b4"];
                            if(FromRecepients[0] != null) {
                                if(FromRecepients[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]") {
                                    strData = BitConverter.ToString((byte[])FromRecepients[0]).Replace("-", "");
                                } else {
                                    strData = FromRecepients[0].ToString();
                                }
                                if(!strData.StartsWith("0000") && strData != "") {
                                    EdbRecipient.GetRecepients(strData, ref p_emailItem, m_appVariables);
                                }
                            }
                        } catch(Exception ex) {
                        } //Resume Next
                    }
                    ////From ID
                    try {
                        string strFromName = "";
                        string strFromEmail = "";

                        // The sender starts from the worker's From when it is set; a decoded N67b6
                        // or N67b5 blob below can replace it.
                        if(From != null) {
                            strFromName = From.strName;
                            p_emailItem.SenderName = strFromName;
                            strFromEmail = From.strEmail;
                            p_emailItem.SenderEmailAddress = strFromEmail;
                        }

                        // N67b6 is the first choice; N67b5 is used when N67b6's first value is
                        // null, empty or the text "NULL".
                        if(p_dictColVal.ContainsKey("N67b6") || p_dictColVal.ContainsKey("N67b5")) {
                            ArrayList FROMIDData = null;

                            if(p_dictColVal.ContainsKey("N67b6")) {
                                FROMIDData = p_dictColVal["N67b6"];
                            }
                            if(FROMIDData[0] == null || string.IsNullOrEmpty(FROMIDData[0].ToString()) || FROMIDData[0].ToString().ToUpper() == "NULL") {
                                if(p_dictColVal.ContainsKey("N67b5")) {
                                    FROMIDData = p_dictColVal["N67b5"];
                                }
                            }

                            if(FROMIDData[0] != null) {
                                EdbRecipient objFrom = null;
                                ArrayList arrCodePage = null;
                                EdbEngine.ObjectHolder.m_objLogFile.Info(FROMIDData[0].ToString());
                                byte[] bArr = null;

                                if(FROMIDData[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]") {
                                    bArr = (byte[])FROMIDData[0];
                                } else {
                                    // Text values are read as hex and turned into bytes for the
                                    // sender decoder.
                                    bArr = m_appVariables.m_objHelper.HexStringToByteArray(FROMIDData[0].ToString());
                                }

                                // Without an L3fde column the code page stays as it is.
                                p_dictColVal.TryGetValue("L3fde", out arrCodePage);
                                if(arrCodePage != null && arrCodePage[0] != null) {
                                    // Int32.Parse on a non-numeric L3fde throws into the outer
                                    // catch, which skips the rest of the sender step, including
                                    // the NUL trim.
                                    p_emailItem.InternetCodepage = Int32.Parse(arrCodePage[0].ToString());
                                }

                                // The blob is decoded with the mail's code page, which L3fde may
                                // just have changed. A trailing "<...>" part is cut from the
                                // address, and the rest is kept only if it still has an '@'. For
                                // example, "a@b <x>" gives "a@b " and is kept, while "Name <a@b>"
                                // gives "Name " and is dropped.
                                if(N67b6.GetFromValueWithCodePage(bArr, out objFrom, p_emailItem.InternetCodepage)) {
                                    string email = objFrom.strEmail;
                                    if(email.Contains("<")) {
                                        int cnt = email.LastIndexOf('<');
                                        cnt = email.Length - cnt;
                                        email = email.Remove(email.LastIndexOf('<'), cnt);
                                        if(email.Contains("@")) { 
                                            objFrom.strEmail = email;
                                        }
                                    }

                                    string name = "";
                                    string UserAD = "";
                                    string _strname = objFrom.strName;

                                    // Sender mapping goes by upper-cased display name. A hit in
                                    // fromFieldMapping_1 keeps the decoded name and takes the
                                    // mapped address. A hit in fromFieldMapping_2 takes the
                                    // address from it and the display name from
                                    // fromFieldMapping_3. With no hit, the decoded address is the
                                    // sender address and, when non-empty, also the sender name.
                                    if(m_appVariables.fromFieldMapping_1 != null && m_appVariables.fromFieldMapping_1.TryGetValue(_strname.ToUpper(), out name) == true) {
                                        p_emailItem.SenderName = objFrom.strName;
                                        p_emailItem.SenderEmailAddress = name;
                                    } else if(m_appVariables.fromFieldMapping_2 != null && m_appVariables.fromFieldMapping_2.TryGetValue(_strname.ToUpper(), out name) == true) {
                                        // When this lookup misses, TryGetValue sets UserAD to
                                        // null, and the sender name becomes null.
                                        m_appVariables.fromFieldMapping_3.TryGetValue(_strname.ToUpper(), out UserAD);
                                        p_emailItem.SenderName = UserAD;
                                        p_emailItem.SenderEmailAddress = name;
                                    } else {
                                        if(objFrom.strEmail != "") {
                                            p_emailItem.SenderName = objFrom.strEmail;
                                        } else {
                                            p_emailItem.SenderName = objFrom.strName;
                                        }
                                        p_emailItem.SenderEmailAddress = objFrom.strEmail;
                                        if(strFromName != "" && strFromName != From.strName) {
                                            p_emailItem.SenderName = strFromName;
                                        }
                                    }
                                }
                            }
                        }
                        // NUL characters at either end of the sender name are trimmed, whichever
                        // step set it.
                        if(!string.IsNullOrEmpty(p_emailItem.SenderName))
                            p_emailItem.SenderName = p_emailItem.SenderName.Trim('\0');
                    } catch(Exception ex) {
                    } //Err Resume Next

                    // A second try with N67b5 alone runs only when no sender address was found
                    // above, for example when the N67b6 decode failed or a mapping gave an empty
                    // address. It applies the same address trimming and mapping rules.
                    if(string.IsNullOrEmpty(p_emailItem.SenderEmailAddress) && p_dictColVal.ContainsKey("N67b5")) {
                        try {
                            string strFromEmail = "";
                            ArrayList FROMIDData = null;
                            FROMIDData = p_dictColVal["N67b5"];
                            EdbRecipient objFrom = null;

                            byte[] bArr = null;
                            if(FROMIDData[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]") {
                                bArr = (byte[])FROMIDData[0];
                            } else {
                                bArr = m_appVariables.m_objHelper.HexStringToByteArray(FROMIDData[0].ToString());
                            }
                            if(FROMIDData[0] != null && N67b6.GetFromValueWithCodePage(bArr, out objFrom, p_emailItem.InternetCodepage)) {
                                string email = objFrom.strEmail;
                                if(email.Contains("<")) {
                                    int cnt = email.LastIndexOf('<');
                                    cnt = email.Length - cnt;
                                    email = email.Remove(email.LastIndexOf('<'), cnt);
                                    if(email.Contains("@")) {
                                        objFrom.strEmail = email;
                                    }
                                }

                                string name = "";
                                string UserAD = "";
                                string _strname = objFrom.strName;

                                if(m_appVariables.fromFieldMapping_1 != null && m_appVariables.fromFieldMapping_1.TryGetValue(_strname.ToUpper(), out name) == true) {
                                    p_emailItem.SenderName = objFrom.strName;
                                    p_emailItem.SenderEmailAddress = name;
                                } else if(m_appVariables.fromFieldMapping_2 != null && m_appVariables.fromFieldMapping_2.TryGetValue(_strname.ToUpper(), out name) == true) {
                                    m_appVariables.fromFieldMapping_3.TryGetValue(_strname.ToUpper(), out UserAD);
                                    p_emailItem.SenderName = UserAD;
                                    p_emailItem.SenderEmailAddress = name;
                                } else {
                                    if(objFrom.strEmail != "") {
                                        p_emailItem.SenderName = objFrom.strEmail;
                                    } else {
                                        p_emailItem.SenderName = objFrom.strName;
                                    }
                                    p_emailItem.SenderEmailAddress = objFrom.strEmail;
                                    if(strFromEmail != "" && strFromEmail != From.strName) {
                                        p_emailItem.SenderName = strFromEmail;
                                    }
                                }
                            }
                        } catch(Exception ex) {
                        } //Err Resume Next  
                    }

                    ////Sent On 
                    if(p_dictColVal.TryGetValue("T39", out Column)) {
                        // T39 overwrites the SentOn set from T836e. ReceivedDateTime keeps the
                        // T836e value unless Te06 below replaces it.
                        try {
                            if(Column[0] != null) {
                                strData = Column[0].ToString();
                                p_emailItem.SentOn = DateTime.FromFileTime(Int64.Parse(strData));
                            }
                        } catch(Exception ex) {
                            EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);

                        }
                    }

                    ////Received On 
                    if(p_dictColVal.TryGetValue("Te06", out Column)) {
                        // Te06 replaces the received date with its own file time when present.
                        try {
                            if(Column[0] != null) {
                                strData = Column[0].ToString();
                                p_emailItem.ReceivedDateTime = DateTime.FromFileTime(Int64.Parse(strData));
                            }
                        } catch(Exception ex) {
                            EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                        }
                    }

                    //taglist
                    if(p_dictColVal.TryGetValue("MS8003", out Column)) {
                        // MS8003 fills Categories as plain text; MS80db below overrides it when
                        // present.
                        try {
                            if(Column[0] != null) {                                
                                p_emailItem.Categories = Column[0].ToString();
                            }
                        } catch(Exception ex) {
                        }
                    }

                    //taglist                    
                    if(p_dictColVal.TryGetValue("MS80db", out Column)) {
                        // Values starting with '\f', '\n' or '\b' are split by
                        // ParseCategoryString, which reads that first character as the byte size
                        // of an offset table, so '\b' (8) means four offsets. Other values are
                        // used as they are.
                        try {
                            if(Column[0] != null) {
                                if(Column[0].ToString().StartsWith("\f") || Column[0].ToString().StartsWith("\n") || 
                                    Column[0].ToString().StartsWith("\b"))
                                {
                                    p_emailItem.Categories = ParseCategoryString(Column[0].ToString());
                                } else {
                                p_emailItem.Categories = Column[0].ToString();                                
                                }
                            }
                        } catch(Exception ex) {
                        }
                    }

                    //MessageSize                    
                    if(p_dictColVal.TryGetValue("Le08", out Column)) {
                        // This Le08 read runs regardless of strSubject and overrides the size set
                        // earlier.
                        try {
                            if(Column[0] != null) {
                                p_emailItem.Size = Int32.Parse(Column[0].ToString());
                            }
                        } catch(Exception ex) {
                        }
                    }

                    //Header                    
                    if(p_dictColVal.TryGetValue("S7d", out Column)) {
                        // S7d fills the transport header, passed through the helper's
                        // AddStringsForDemoReader in demo-reader mode.
                        try {
                            if(Column[0] != null) {
                                if(m_appVariables.isReaderDemo)
                                    p_emailItem.TransportMessageHeader = m_appVariables.m_objHelper.AddStringsForDemoReader(Column[0].ToString());
                                else
                                    p_emailItem.TransportMessageHeader = Column[0].ToString();
                            }
                        } catch(Exception ex) {
                            EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                            EdbEngine.ObjectHolder.m_objLogFile.Info("TransportMessageHeader " + this.SentOn.ToString());
                        }
                    }                    
                }//message not in stm
                //Here, this condition is used to set the body format to avoid the body loss.
                if(!string.IsNullOrEmpty(p_emailItem.RTFBody))
                    p_emailItem.BodyFormat = 3;
                else if(!string.IsNullOrEmpty(p_emailItem.HTMLBody) || p_emailItem.ByteArrHtmlBody != null)
                    p_emailItem.BodyFormat = 2;
                else if(!string.IsNullOrEmpty(p_emailItem.Body) || !string.IsNullOrEmpty(p_emailItem.BodyPrefix))
                    p_emailItem.BodyFormat = 1;

                // Reaching here means the fill ran to the end, including the body-format choice
                // above. That choice ranks RTF (3) over HTML (2) over plain text (1) and leaves
                // the format alone when the mail has no body. Single columns may still have failed
                // inside their own catches.
                valueSetted = true;
            } catch(Exception ex) {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            EdbEngine.ObjectHolder.m_objLogFile.Info("Return from SetMessageTableFields");
            return valueSetted;
        }

        /// <summary>
        /// Splits a packed category list into "name; name; " text. The string is turned back into
        /// UTF-16 bytes and read as a table of 16-bit byte offsets followed by the names; on any
        /// error the names joined so far are returned.
        /// </summary>
        private string ParseCategoryString(string p_strCategory) {
            string Category = string.Empty;
            List<int> lstCategoryStartIndex = null;
            try {
                byte[] arrCategory = System.Text.Encoding.Unicode.GetBytes(p_strCategory);
                // The first 16-bit value is both the byte size of the offset table and the start
                // of the first name, so a leading 8 gives four offsets, the first of them 8
                // itself.
                int iCount = System.BitConverter.ToInt16(arrCategory, 0) / 2;
                lstCategoryStartIndex = new List<int>(iCount);

                for (int i = 0; i < iCount; i++) {
                    lstCategoryStartIndex.Add(System.BitConverter.ToInt16(arrCategory, 2 * i));
                }

                // Each name runs from its offset to the next one, and the last runs to the end of
                // the data. With a first value of 4, the table holds offsets 4 and, say, 12 in 20
                // bytes. The names are then bytes 4-11 and 12-19, giving "x; y; ".
                for (int i = 0; i < lstCategoryStartIndex.Count; i++) {
                    if(i == (lstCategoryStartIndex.Count - 1)) {
                        Category += System.Text.Encoding.Unicode.GetString(arrCategory,
                                            lstCategoryStartIndex[i],
                                            arrCategory.Length - lstCategoryStartIndex[i]) + "; ";
                    } else {
                        Category += System.Text.Encoding.Unicode.GetString(arrCategory,
                                            lstCategoryStartIndex[i],
                                            lstCategoryStartIndex[i + 1] - lstCategoryStartIndex[i]) + "; ";
                    }
                }
            } catch(Exception ex) {
                // An offset beyond the data, or a pair in reverse order, throws here, and Category
                // keeps the names joined before the failing one.
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return Category;
        }
        #endregion
        #region SetMessageTableLogFields
        /// <summary>
        /// Log-record counterpart of SetMessageTableFields with the same column rules; differences
        /// are noted inline. It has no STM branch: when both the F6659 text and the STM path are
        /// set, it fills nothing beyond the class type and still returns true. Attachments come
        /// from GetLogAttachment, which also receives p_objLogRecordParams.
        /// </summary>
        internal bool SetMessageTableLogFields(ref Dictionary<string, ArrayList> p_dictColVal, ref string p_strTableName,
            out string p_strEmlPath, ref TORTEZA.DalvoNix.Mail p_emailItem, EdbLogReader.LogRecordParams p_objLogRecordParams) {
            bool valueSetted = false;
            string EmlPath = "";
            p_strEmlPath = "";
            System.Text.ASCIIEncoding enc = new System.Text.ASCIIEncoding();
            System.Text.UnicodeEncoding enc1 = new System.Text.UnicodeEncoding();
            ArrayList Column = null;

            EdbEngine.ObjectHolder.m_objLogFile.Info("New 1");

            if (p_dictColVal == null)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Info("Dictionary is null in SetMessageTableFields()");
                return false;
            }

            try
            {
                ((TORTEZA.DalvoNix.GenericMessageItem)p_emailItem).m_objIPMClassType = TORTEZA.DalvoNix.IPMClassType.IPM_NOTE;

                if (p_dictColVal.ContainsKey("F6659"))
                {
                    Column = p_dictColVal["F6659"];
                    if (Column != null && Column[0] != null)
                    {
                        if (Column[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                        {
                            EmlPath = BitConverter.ToString((byte[])Column[0]).Replace("-", "");
                        }
                        else
                        {
                            EmlPath = Column[0].ToString();
                        }
                    }
                }
               
                // The column fill runs only when the F6659 text or the STM path is empty.
                if (string.IsNullOrEmpty(EmlPath) || string.IsNullOrEmpty(m_appVariables.strStmPath)) 
                // ~only STM Done : If EML -> MSG ..Handling starts from here
                {                    
                    string strData = "";
                    ////Setting body - No Text Version                    
                    ArrayList HtmlBody;
                    // Body columns N1013, S1000, N827b and N1009 follow the same order and
                    // conditions as in SetMessageTableFields.
                    try
                    {
                        if (p_dictColVal.ContainsKey("N1013"))
                        {
                            HtmlBody = null;
                            HtmlBody = p_dictColVal["N1013"];
                            if (HtmlBody[0] != null)
                            {
                                if (HtmlBody[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                {
                                    p_emailItem.ByteArrHtmlBody = (byte[])HtmlBody[0];
                                }
                                else
                                {
                                    p_emailItem.ByteArrHtmlBody = m_appVariables.m_objHelper.HexStringToByteArray(
                                        HtmlBody[0].ToString());
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                    } //Err Resume Next

                    ArrayList AsciiHTML;
                    try
                    {
                        if (p_emailItem.ByteArrHtmlBody == null)
                        {
                            AsciiHTML = null;
                            if (p_dictColVal.ContainsKey("S1000"))
                            {
                                AsciiHTML = p_dictColVal["S1000"];
                                if (AsciiHTML[0] != null)
                                {
                                    EdbEngine.ObjectHolder.m_objLogFile.Info("Ascii Html");
                                    EdbEngine.ObjectHolder.m_objLogFile.Info(AsciiHTML[0].ToString());
                                    if (AsciiHTML[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                    {
                                        if (m_appVariables.isReaderDemo)
                                            p_emailItem.Body = m_appVariables.m_objHelper.AddStringsForDemoReader(
                                                BitConverter.ToString((byte[])AsciiHTML[0]).Replace("-", ""));
                                        else
                                            p_emailItem.Body = BitConverter.ToString((byte[])AsciiHTML[0]).Replace("-", "");
                                    }
                                    else
                                    {
                                        if (m_appVariables.isReaderDemo)
                                            p_emailItem.Body = m_appVariables.m_objHelper.AddStringsForDemoReader(
                                                AsciiHTML[0].ToString());
                                        else
                                            p_emailItem.Body = AsciiHTML[0].ToString();
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                    } //Err Resume Next                

                    ArrayList ArrAnsiText;
                    try
                    {
                        if (p_emailItem.ByteArrHtmlBody == null)
                        {
                            if (p_emailItem.Body == null || p_emailItem.Body == "")
                            {
                                ArrAnsiText = null;
                                if (p_dictColVal.ContainsKey("N827b"))
                                {
                                    ArrAnsiText = p_dictColVal["N827b"];
                                    if (ArrAnsiText[0] != null)
                                    {
                                        try
                                        {
                                            byte[] btAnsiTextk;
                                            if (ArrAnsiText[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                            {
                                                btAnsiTextk = (byte[])ArrAnsiText[0];
                                            }
                                            else
                                            {
                                                btAnsiTextk = m_appVariables.m_objHelper.HexStringToByteArray(
                                                    ArrAnsiText[0].ToString());
                                            }


                                            if (btAnsiTextk != null)
                                            {
                                                if (m_appVariables.isReaderDemo)
                                                {
                                                    p_emailItem.Body = m_appVariables.m_objHelper.AddStringsForDemoReader(enc.GetString(btAnsiTextk));
                                                }
                                                else
                                                {
                                                    p_emailItem.Body = enc.GetString(btAnsiTextk);
                                                }
                                            }

                                            btAnsiTextk = null;
                                        }
                                        catch (Exception ex)
                                        {
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                    } //Err Resume Next

                    ArrayList RTF;
                    byte[] btRTF;
                    string RTF_Text;
                    try
                    {
                        if (p_emailItem.ByteArrHtmlBody == null)
                        {
                            if (p_emailItem.Body == null || p_emailItem.Body == "")
                            {
                                RTF = null;
                                if (p_dictColVal.ContainsKey("N1009"))
                                {
                                    RTF = p_dictColVal["N1009"];
                                    if (RTF[0] != null)
                                    {
                                        try
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info("RTF");
                                            btRTF = null;

                                            if (RTF[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                            {
                                                btRTF = (byte[])RTF[0];
                                            }
                                            else
                                            {
                                                btRTF = m_appVariables.m_objHelper.HexStringToByteArray(
                                                    RTF[0].ToString());
                                            }

                                            if (LzfuDecoderVersion2(btRTF, out RTF_Text))
                                            {
                                                if (m_appVariables.isReaderDemo)
                                                    p_emailItem.RTFBody = m_appVariables.m_objHelper.AddStringsForDemoReader(RTF_Text);
                                                else
                                                    p_emailItem.RTFBody = RTF_Text;
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                        }//Err Resume Next
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                    } //Err Resume Next

                    ////Setting Subject 
                    try
                    {
                        if (p_dictColVal.ContainsKey("S70"))
                        {
                            Column = p_dictColVal["S70"];
                            // Unlike SetMessageTableFields, control character 0x01 is kept here;
                            // only NUL becomes a space.
                            if (Column[0] != null && string.IsNullOrEmpty(strSubject))
                            {
                                strData = Column[0].ToString();
                                if (m_appVariables.isReaderDemo)
                                {
                                    p_emailItem.Subject = m_appVariables.m_objHelper.AddStringsForDemoReader(strData);
                                }
                                else
                                {
                                    p_emailItem.Subject = strData;
                                }
                                p_emailItem.Subject = p_emailItem.Subject.Replace('\0', ' ');
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                    } //Err Resume Next

                    ////Message body size
                    try
                    {
                        // Le08 is read only here, under the strSubject test; there is no later
                        // unconditional size read.
                        if (p_dictColVal.ContainsKey("Le08"))
                        {
                            Column = p_dictColVal["Le08"];
                            if (Column[0] != null && string.IsNullOrEmpty(strSubject))
                            {
                                strData = Column[0].ToString();
                                p_emailItem.Size = System.Convert.ToInt32(strData);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                    } //Err Resume Next


                    try
                    {
                        ArrayList MessageImportance = null;
                        // Same one-up shift as SetMessageTableFields, but with no L17 fallback: an
                        // out-of-range result sets nothing.
                        if (p_dictColVal.TryGetValue("L26", out MessageImportance))
                        {
                            if (MessageImportance[0] != null)
                            {
                                string strImportance = MessageImportance[0].ToString();
                                if (strImportance != null && strImportance != "")
                                {
                                    Importance = Int32.Parse(strImportance);
                                    var Importance1 = Importance + 1;
                                    Importance = Importance1;
                                    if (Importance >= 0 && Importance <= 2)
                                        p_emailItem.Importance = Importance;
                                   
                                }
                            }
                            else
                            {
                                p_emailItem.Importance = 1;
                            }
                        }
                        else
                        {
                            p_emailItem.Importance = 1;
                        }
                    }
                    catch (Exception ex)
                    {

                    } //Err Resume Next

                    // Flag status and flag request columns follow the same last-present-wins order
                    // as in SetMessageTableFields.
                    try
                    {
                        ArrayList FlagStatus = null;
                        //Sets Flag
                        if (p_dictColVal.TryGetValue("L8076", out FlagStatus) && FlagStatus[0] != null)
                        {
                            string strFlag = FlagStatus[0].ToString();
                            if (!string.IsNullOrEmpty(strFlag))
                                p_emailItem.FlagStatus = Int32.Parse(strFlag);
                        }
                    }
                    catch (Exception ex)
                    {

                    }

                    try
                    {
                        ArrayList FlagStatus = null;
                        //Sets Flag
                        if (p_dictColVal.TryGetValue("L80cb", out FlagStatus) && FlagStatus[0] != null)
                        {
                            string strFlag = FlagStatus[0].ToString();
                            if (!string.IsNullOrEmpty(strFlag))
                                p_emailItem.FlagStatus = Int32.Parse(strFlag);
                        }
                    }
                    catch (Exception ex)
                    {

                    }

                    try
                    {
                        ArrayList FlagStatus = null;
                        //Sets Flag
                        if (p_dictColVal.TryGetValue("L8120", out FlagStatus) && FlagStatus[0] != null)
                        {
                            string strFlag = FlagStatus[0].ToString();
                            if (!string.IsNullOrEmpty(strFlag))
                                p_emailItem.FlagStatus = Int32.Parse(strFlag);
                        }
                    }
                    catch (Exception ex)
                    {

                    }

                    try
                    {
                        ArrayList FlagStatus = null;
                        //Sets Flag
                        if (p_dictColVal.TryGetValue("L8146", out FlagStatus) && FlagStatus[0] != null)
                        {
                            string strFlag = FlagStatus[0].ToString();
                            if (!string.IsNullOrEmpty(strFlag))
                                p_emailItem.FlagStatus = Int32.Parse(strFlag);
                        }
                    }
                    catch (Exception ex)
                    {

                    }

                    try
                    {
                        ArrayList FlagRequest = null;
                        //Sets Flag
                        if (p_dictColVal.TryGetValue("S8027", out FlagRequest) && FlagRequest[0] != null)
                        {
                            string strFlag = FlagRequest[0].ToString();
                            if (!string.IsNullOrEmpty(strFlag) && strFlag.ToUpper() == "FOLLOW UP")
                                p_emailItem.FlagRequest = strFlag;
                        }
                    }
                    catch (Exception ex)
                    {

                    }

                    try
                    {
                        ArrayList FlagRequest = null;
                        //Sets Flag
                        if (p_dictColVal.TryGetValue("S802a", out FlagRequest) && FlagRequest[0] != null)
                        {
                            string strFlag = FlagRequest[0].ToString();
                            if (!string.IsNullOrEmpty(strFlag) && strFlag.ToUpper() == "FOLLOW UP")
                                p_emailItem.FlagRequest = strFlag;
                        }
                    }
                    catch (Exception ex)
                    {

                    }


                    ////Attachments
                    try
                    {
                        if (p_dictColVal.ContainsKey("N67b3"))
                        {
                            ArrayList attachIds = null;
                            attachIds = p_dictColVal["N67b3"];
                            if (attachIds[0] != null)
                            {
                                EdbEngine.ObjectHolder.m_objLogFile.Info("N67b3 attachments");
                                strData = attachIds[0].ToString();
                                string[] arrAttachmentIds = null;
                                if (EdbAttachment.GetAttachmentIds(strData, out arrAttachmentIds))
                                {
                                    if (arrAttachmentIds != null && arrAttachmentIds != null &&
                                        arrAttachmentIds.Length != 0)
                                    {
                                        // The record's AttachmentRecordParams list is replaced
                                        // before the loop, so entries from an earlier use of the
                                        // same record object are dropped.
                                        p_objLogRecordParams.AttachmentRecordParams = new List<EdbLogReader.LogRecordParams>();
                                        m_attachOffsetList = new System.Collections.ArrayList();
                                        ((TORTEZA.DalvoNix.GenericMessageItem)p_emailItem).Attachments = new System.Collections.ArrayList();
                                        EdbEngine.ObjectHolder.m_objLogFile.Info("Attachment cnt " +
                                            arrAttachmentIds.Length.ToString());
                                        for (int i = 0; i < arrAttachmentIds.Length; i++)
                                        {
                                            #region Stop Event Raised
                                            if (m_appVariables.isStopEventRaised)
                                            {
                                                return false;
                                            }
                                            #endregion

                                            TORTEZA.DalvoNix.Attachment objAttachment = null;
                                            if (p_strTableName == "Msg")
                                            {
                                                // Same "Msg" to "1-23" table mapping as the non-log
                                                // path, but loading goes through GetLogAttachment
                                                // with the log record.
                                                EdbAttachment.GetLogAttachment(arrAttachmentIds[i], false, "1-23", out objAttachment, m_appVariables, p_objLogRecordParams);
                                            }
                                            else
                                            {
                                                EdbAttachment.GetLogAttachment(arrAttachmentIds[i], false, p_strTableName, out objAttachment, m_appVariables, p_objLogRecordParams);
                                            }
                                            EdbEngine.ObjectHolder.m_objLogFile.Info("Attachment Table " + p_strTableName);
                                            if (objAttachment != null)
                                            {
                                                bool blnIsExist = false;
                                                if (objAttachment.AsArray == null &&
                                                    string.IsNullOrEmpty(objAttachment.FileName) &&
                                                    string.IsNullOrEmpty(objAttachment.Extension) &&
                                                    objAttachment.FileSize == 0 &&
                                                    !objAttachment.IsEmbeded)
                                                {
                                                    blnIsExist = true;
                                                }

                                                if (!blnIsExist)
                                                {

                                                    objAttachment.Attachment_ID = new TORTEZA.DalvoNix.AttachmentID(
                                                       "", "", "", "", arrAttachmentIds[i]);

                                                    ((TORTEZA.DalvoNix.GenericMessageItem)p_emailItem).Attachments.Add(objAttachment);
                                                    EdbEngine.AttachmentOffset objAttachmentOffset = new EdbEngine.AttachmentOffset(p_strTableName,
                                                        arrAttachmentIds[i], m_messageID, objAttachment.FileName);
                                                    m_attachOffsetList.Add(objAttachmentOffset);
                                                } ////show not show
                                            }//attachment not null
                                            else
                                            {
                                                EdbEngine.ObjectHolder.m_objLogFile.Info("Attachment object null");
                                            }
                                        }//arrAttachmentIds iterating for loop
                                        EdbEngine.ObjectHolder.m_objLogFile.Info("Return from attachment");
                                    }//arrAttachmentIds.Length >0
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                    } //Err Resume Next

                    ////Sent On 
                    if (p_dictColVal.TryGetValue("T836e", out Column) || p_dictColVal.TryGetValue("T39", out Column))
                    {
                        // T836e is preferred, and T39 is read only when T836e is absent; the
                        // chosen value also seeds ReceivedDateTime.
                        try
                        {
                            if (Column[0] != null)
                            {
                                strData = Column[0].ToString();
                                p_emailItem.SentOn = DateTime.FromFileTime(Int64.Parse(strData));
                                p_emailItem.ReceivedDateTime = p_emailItem.SentOn;
                                var year = p_emailItem.SentOn.Year;
                                if (year.ToString().StartsWith("8"))
                                {
                                    EdbEngine.ObjectHolder.m_objLogFile.Info("wrong date");
                                }
                                else
                                {
                                    EdbEngine.ObjectHolder.m_objLogFile.Info("date");
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                            EdbEngine.ObjectHolder.m_objLogFile.Info("Sent on " + this.SentOn.ToString());
                        }
                        // A date before EdbLogCommon.DefaultDate, or later than the current local
                        // time, is replaced by DefaultDate. This check also runs when parsing
                        // failed, so SentOn is clamped whatever it held before.
                        if (p_emailItem.SentOn < EdbLogReader.EdbLogCommon.DefaultDate || p_emailItem.SentOn > DateTime.Now)
                            p_emailItem.SentOn = EdbLogReader.EdbLogCommon.DefaultDate;
                    }
                    ////From Recepients
                    if (p_dictColVal.ContainsKey("N67b4"))
                    {
                        // Recipients come from N67b4 with the same hex and "0000" rules as in
                        // SetMessageTableFields.
                        try
                        {
                            ArrayList FromRecepients = null;
                            FromRecepients = p_dictColVal["N67b4"];
                            if (FromRecepients[0] != null)
                            {
                                if (FromRecepients[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                {
                                    strData = BitConverter.ToString((byte[])FromRecepients[0]).Replace("-", "");
                                }
                                else
                                {
                                    strData = FromRecepients[0].ToString();
                                }
                                if (!strData.StartsWith("0000") && strData != "")
                                {
                                    EdbRecipient.GetRecepients(strData, ref p_emailItem, m_appVariables);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                        } //Resume Next
                    }
                    ////From ID
                    try
                    {
                        string strFromName = "";
                        string strFromEmail = "";

                        // As in SetMessageTableFields, the worker's From seeds the sender before
                        // the blob decode.
                        if (From != null)
                        {
                            strFromName = From.strName;
                            p_emailItem.SenderName = strFromName;
                            strFromEmail = From.strEmail;
                            p_emailItem.SenderEmailAddress = strFromEmail;
                        }

                        if (p_dictColVal.ContainsKey("N67b6") || p_dictColVal.ContainsKey("N67b5"))
                        {
                            ArrayList FROMIDData = null;

                            if (p_dictColVal.ContainsKey("N67b6"))
                            {
                                FROMIDData = p_dictColVal["N67b6"];
                            }
                            // Here a missing N67b6 column is caught by the null test before
                            // element 0 is read, so N67b5 is then used.
                            if (FROMIDData == null || FROMIDData[0] == null || string.IsNullOrEmpty(FROMIDData[0].ToString()) || FROMIDData[0].ToString().ToUpper() == "NULL")
                            {
                                if (p_dictColVal.ContainsKey("N67b5"))
                                {
                                    FROMIDData = p_dictColVal["N67b5"];
                                }
                            }

                            if (FROMIDData[0] != null)
                            {
                                EdbRecipient objFrom = null;
                                ArrayList arrCodePage = null;
                                EdbEngine.ObjectHolder.m_objLogFile.Info(FROMIDData[0].ToString());
                                byte[] bArr = null;

                                if (FROMIDData[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                {
                                    bArr = (byte[])FROMIDData[0];
                                }
                                else
                                {
                                    bArr = m_appVariables.m_objHelper.HexStringToByteArray(FROMIDData[0].ToString());
                                }

                                // Without an L3fde column the code page stays as it is.
                                p_dictColVal.TryGetValue("L3fde", out arrCodePage);
                                if (arrCodePage != null && arrCodePage[0] != null)
                                {
                                    p_emailItem.InternetCodepage = Int32.Parse(arrCodePage[0].ToString());
                                }

                                if (N67b6.GetFromValueWithCodePage(bArr, out objFrom, p_emailItem.InternetCodepage))
                                {
                                    string email = objFrom.strEmail;
                                    if (email.Contains("<"))
                                    {
                                        int cnt = email.LastIndexOf('<');
                                        cnt = email.Length - cnt;
                                        email = email.Remove(email.LastIndexOf('<'), cnt);
                                        if (email.Contains("@"))
                                        {
                                            objFrom.strEmail = email;
                                        }
                                    }

                                    string name = "";
                                    string UserAD = "";
                                    string _strname = objFrom.strName;

                                    if (m_appVariables.fromFieldMapping_1 != null && m_appVariables.fromFieldMapping_1.TryGetValue(_strname.ToUpper(), out name) == true)
                                    {
                                        p_emailItem.SenderName = objFrom.strName;
                                        p_emailItem.SenderEmailAddress = name;
                                    }
                                    else if (m_appVariables.fromFieldMapping_2 != null && m_appVariables.fromFieldMapping_2.TryGetValue(_strname.ToUpper(), out name) == true)
                                    {
                                        m_appVariables.fromFieldMapping_3.TryGetValue(_strname.ToUpper(), out UserAD);
                                        p_emailItem.SenderName = UserAD;
                                        p_emailItem.SenderEmailAddress = name;
                                    }
                                    else
                                    {
                                        if (objFrom.strEmail != "")
                                        {
                                            p_emailItem.SenderName = objFrom.strEmail;
                                        }
                                        else
                                        {
                                            p_emailItem.SenderName = objFrom.strName;
                                        }
                                        p_emailItem.SenderEmailAddress = objFrom.strEmail;
                                        if (strFromName != "" && strFromName != From.strName)
                                        {
                                            p_emailItem.SenderName = strFromName;
                                        }
                                    }
                                }
                            }
                        }
                        // NUL characters at either end of the sender name are trimmed.
                        if (!string.IsNullOrEmpty(p_emailItem.SenderName))
                            p_emailItem.SenderName = p_emailItem.SenderName.Trim('\0');
                    }
                    catch (Exception ex)
                    {
                    } //Err Resume Next

                    //taglist
                    if (p_dictColVal.TryGetValue("MS8003", out Column))
                    {
                        try
                        {
                            if (Column[0] != null)
                            {
                                p_emailItem.Categories = Column[0].ToString();
                            }
                        }
                        catch (Exception ex)
                        {
                        }
                    }

                    //taglist                    
                    if (p_dictColVal.TryGetValue("MS80db", out Column))
                    {
                        // Unlike SetMessageTableFields, MS80db is copied as plain text without the
                        // ParseCategoryString split, overriding MS8003.
                        try
                        {
                            if (Column[0] != null)
                            {
                                p_emailItem.Categories = Column[0].ToString();
                                
                            }
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                    //Header                    
                    if (p_dictColVal.TryGetValue("S7d", out Column))
                    {
                        try
                        {
                            if (Column[0] != null)
                            {
                                if (m_appVariables.isReaderDemo)
                                    p_emailItem.TransportMessageHeader = m_appVariables.m_objHelper.AddStringsForDemoReader(Column[0].ToString());
                                else
                                    p_emailItem.TransportMessageHeader = Column[0].ToString();
                            }
                        }
                        catch (Exception ex)
                        {
                            EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                            EdbEngine.ObjectHolder.m_objLogFile.Info("TransportMessageHeader " + this.SentOn.ToString());
                        }
                    }
                }//message not in stm

                // No body-format step runs before this, so BodyFormat keeps whatever value the
                // mail already had.
                valueSetted = true;
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            EdbEngine.ObjectHolder.m_objLogFile.Info("Return from SetMessageTableFields");
            return valueSetted;
        }
        #endregion
        #region SetPropertiesFromViewTable
        /// <summary>
        /// Fills gaps in m_oMail from a view-table row. The row's date is used only when the mail's
        /// SentOn year is before 1950, the row's subject replaces any current one, and the sender
        /// is set only when the mail has no address yet. A null m_oMail throws inside the try, and
        /// only the error is logged.
        /// </summary>
        internal void SetPropertiesFromViewTable(ViewTableMailProperties p_Row) {
            try {
                if(p_Row != null) {
                    if(m_oMail.SentOn.Year < 1950) {
                        m_oMail.SentOn = p_Row.Date;
                        m_oMail.ReceivedDateTime = m_oMail.SentOn;
                    }

                    if(!string.IsNullOrEmpty(p_Row.Subject)) {
                        // In demo-reader mode the subject passes through the helper's
                        // AddStringsForDemoReader; NUL characters then become spaces.
                        if(m_appVariables.isReaderDemo) {
                            m_oMail.Subject = m_appVariables.m_objHelper.AddStringsForDemoReader(p_Row.Subject);
                        } else {
                            m_oMail.Subject = p_Row.Subject;
                        }
                        m_oMail.Subject = m_oMail.Subject.Replace('\0', ' ');
                    }
                    if(string.IsNullOrEmpty(m_oMail.SenderEmailAddress) && p_Row.From != null) {
                        // The address is the text before the last '<', kept only if it has an '@';
                        // a From without '<' is taken whole. The name is the text between the last
                        // '<' and the last '>', kept only without an '@', so "x@y <Sales>" gives
                        // address "x@y " and name "Sales". A From with '<' but no '>' throws at
                        // the name step, and the remaining fields are skipped.
                        string email = p_Row.From;
                        string name = p_Row.From;
                        if(email.Contains("<")) {
                            int cnt = email.LastIndexOf('<');
                            cnt = email.Length - cnt;
                            email = email.Remove(email.LastIndexOf('<'), cnt);
                            if(email.Contains("@")) {
                                m_oMail.SenderEmailAddress = email;
                            }
                        } else {
                            m_oMail.SenderEmailAddress = p_Row.From;
                        }

                        if(name.Contains("<")) {
                            name = name.Remove(0, name.LastIndexOf('<') + 1);
                            name = name.Remove(name.LastIndexOf('>'), 1);
                            if(!name.Contains("@")) {
                                m_oMail.SenderName = name;
                            }
                        }
                    }
                    // The message ID and a non-zero size replace values set by blobs or columns; a
                    // size of 0 counts as missing.
                    if(p_Row.MessageID != null) {
                        m_oMail.InternetMessageID = p_Row.MessageID;
                    }
                    if(p_Row.Size != 0) {
                        m_oMail.Size = p_Row.Size;
                    }
                    // Read is copied, inverted into UnRead, with no test for a missing value.
                    m_oMail.UnRead = !p_Row.Read;
                    // Importance is copied as is, with no one-up shift or range check;
                    // Convert.ToInt32 throws on non-numeric text, which is logged.
                    if(!string.IsNullOrEmpty(p_Row.Importance))
                        m_oMail.Importance = System.Convert.ToInt32(p_Row.Importance);
                }
            } catch(Exception ex) {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Same as the overload above, with three differences: a null m_oMail returns quietly,
        /// Importance is not copied, and f_bIsMsgFound is set once the row has been applied. A row
        /// that throws midway leaves the flag as it was.
        /// </summary>
        internal void SetPropertiesFromViewTable(ViewTableMailProperties p_Row, ref bool f_bIsMsgFound) {
            try {
                if(p_Row != null && m_oMail != null) {
                    if(m_oMail.SentOn.Year < 1950) {
                        m_oMail.SentOn = p_Row.Date;
                        m_oMail.ReceivedDateTime = m_oMail.SentOn;
                    }

                    if(!string.IsNullOrEmpty(p_Row.Subject)) {
                        if(m_appVariables.isReaderDemo) {
                            m_oMail.Subject = m_appVariables.m_objHelper.AddStringsForDemoReader(p_Row.Subject);
                        } else {
                            m_oMail.Subject = p_Row.Subject;
                        }
                        m_oMail.Subject = m_oMail.Subject.Replace('\0', ' ');
                    }
                    if(string.IsNullOrEmpty(m_oMail.SenderEmailAddress) && p_Row.From != null) {
                        string email = p_Row.From;
                        string name = p_Row.From;
                        if(email.Contains("<")) {
                            int cnt = email.LastIndexOf('<');
                            cnt = email.Length - cnt;
                            email = email.Remove(email.LastIndexOf('<'), cnt);
                            if(email.Contains("@")) {
                                m_oMail.SenderEmailAddress = email;
                            }
                        } else {
                            m_oMail.SenderEmailAddress = p_Row.From;
                        }

                        if(name.Contains("<")) {
                            name = name.Remove(0, name.LastIndexOf('<') + 1);
                            name = name.Remove(name.LastIndexOf('>'), 1);
                            if(!name.Contains("@")) {
                                m_oMail.SenderName = name;
                            }
                        }
                    }
                    if(p_Row.MessageID != null) {
                        m_oMail.InternetMessageID = p_Row.MessageID;
                    }
                    if(p_Row.Size != 0) {
                        m_oMail.Size = p_Row.Size;
                    }
                    m_oMail.UnRead = !p_Row.Read;
                    f_bIsMsgFound = true;
                }
            } catch(Exception ex) {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
        }
        #endregion
        #region CreateEml
        /// <summary>
        /// This function saves the raw eml held in a byte array into an eml file
        /// and returns the path of that file.
        /// </summary>
        /// <param name="p_objEmlData">Raw eml data as byte array</param>
        /// <param name="p_boolIsRaw">
        /// true if the data is raw eml data
        /// </param>
        /// <returns>Path of the created eml file, empty on failure</returns>
        private string CreateEml(object p_objEmlData, bool p_boolIsRaw) {
            string emlPath = "";
            try {
                // Nothing is written when p_boolIsRaw is false, and the empty path is returned.
                if (p_boolIsRaw)
                {
                    // The cast throws for anything other than a byte array or null; the catch then
                    // logs and returns an empty path.
                    byte[] bData = (byte[])p_objEmlData;
                    emlPath = m_appVariables.m_objHelper.GenerateEmlPath();
                    // FileMode.Create replaces any file already at the generated path. The writer
                    // owns the stream, so closing the writer closes the file.
                    System.IO.BinaryWriter writer = new System.IO.BinaryWriter(new System.IO.FileStream(emlPath, System.IO.FileMode.Create));
                    // A null byte array still leaves an empty file at the generated path, whose
                    // name is returned.
                    if (bData != null)
                    {
                        writer.Write(bData);
                    }
                    writer.Close();
                } //~if Data In page not offpage
            } catch (Exception ex) {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                emlPath = "";
            }
            return emlPath;
        }
        #endregion
        #endregion

        #region For 2013 Version
        /// <summary>
        /// Fills m_oMail from a 2013-style row in three stages: code page and body type first, then
        /// the in-page and off-page property blobs, then every other column by name. Apart from the
        /// class type written through p_emailItem, values land on m_oMail, and p_strEmlPath is
        /// always returned empty. Each column is converted in its own try, so one bad value is
        /// logged and the rest still apply.
        /// </summary>
        internal bool SetMessageTableFields_2013(ref Dictionary<string, ArrayList> p_dictColVal,
            ref string p_strTableName, out string p_strEmlPath, ref TORTEZA.DalvoNix.Mail p_emailItem, string p_strMailBoxID) {
            bool valueSetted = false;
            System.Text.ASCIIEncoding enc = new System.Text.ASCIIEncoding();
            System.Text.UnicodeEncoding enc1 = new System.Text.UnicodeEncoding();
            // Code page 1252 is the default when no CodePage column exists or its value does not
            // parse. pidTagCodePage may later follow the in-page blob's code-page tag, and it is
            // what the body columns are decoded with.
            int codePage = 1252;
            int bodyType = 3;
            ArrayList Column = null;
            TORTEZA.DalvoNix.MailID objMailID = null;
            TORTEZA.DalvoNix.FolderID objFolderID = null;
            byte[] PropBlobData = null;
            int pidTagCodePage = 1252;
            EdbEngine.ObjectHolder.m_objLogFile.Info("New 1");

            p_strEmlPath = "";
            if(p_dictColVal == null) {
                EdbEngine.ObjectHolder.m_objLogFile.Info("Dictionary is null in SetMessageTableFields_2013()");
                return false;
            }

            try {
                ((TORTEZA.DalvoNix.GenericMessageItem)p_emailItem).m_objIPMClassType = TORTEZA.DalvoNix.IPMClassType.IPM_NOTE;
                objMailID = new TORTEZA.DalvoNix.MailID();
                objFolderID = new TORTEZA.DalvoNix.FolderID();

                // An empty column list makes Column[0] throw inside the try, which also falls back
                // to 1252.
                if(p_dictColVal.ContainsKey("CodePage")) {
                    Column = p_dictColVal["CodePage"];
                    if(Column != null) {
                        try {
                            codePage = System.Convert.ToInt32(Column[0].ToString());
                        } catch(Exception ex) {
                            codePage = 1252;
                        }
                        m_oMail.InternetCodepage = codePage;
                        pidTagCodePage = codePage;
                    }
                }

                // BodyType goes straight into BodyFormat, with values above 3 or unparsable text
                // becoming 3. This format later decides how Content and NativeBody are filed.
                if(p_dictColVal.ContainsKey("BodyType")) {
                    Column = p_dictColVal["BodyType"];
                    if(Column != null) {
                        try {
                            bodyType = System.Convert.ToInt32(Column[0].ToString());
                            if(bodyType > 3) {
                                bodyType = 3;
                            }
                        } catch(Exception ex) {
                            bodyType = 3;
                        }
                        m_oMail.BodyFormat = bodyType;
                    }
                }

                // Byte 5 of the blob picks the parser: 0x04 goes to SetProperties_2016, any other
                // value to SetProperties_2013. The code page each parser reports replaces
                // pidTagCodePage. A blob shorter than six bytes throws here and ends the whole
                // fill.
                if(p_dictColVal.ContainsKey("PropertyBlob")) {
                    Column = p_dictColVal["PropertyBlob"];
                    if(Column[0] != null) {
                        // A byte array's ToString is its type name, so this test picks raw bytes;
                        // any other value is read as hex text.
                        if(Column[0].ToString().ToUpper() == "SYSTEM.BYTE[]") {
                            PropBlobData = (byte[])Column[0];
                        } else {
                            PropBlobData = m_appVariables.m_objHelper.HexStringToByteArray(Column[0].ToString());
                        }
                    }

                    if(PropBlobData != null && PropBlobData[5] == 0x04) {
                        SetProperties_2016(PropBlobData, p_strMailBoxID, out pidTagCodePage);
                    } else if(PropBlobData != null) {
                        SetProperties_2013(PropBlobData, p_strMailBoxID, out pidTagCodePage);
                    }
                }

                // The off-page blob goes through the same parsers, but its code-page result is
                // discarded, so pidTagCodePage keeps the in-page value. If its first value is
                // null, PropBlobData still holds the in-page blob, which is then parsed again.
                if(p_dictColVal.ContainsKey("OffPagePropertyBlob")) {
                    Column = p_dictColVal["OffPagePropertyBlob"];
                    if(Column[0] != null) {
                        if(Column[0].ToString().ToUpper() == "SYSTEM.BYTE[]") {
                            PropBlobData = (byte[])Column[0];
                        } else {
                            PropBlobData = m_appVariables.m_objHelper.HexStringToByteArray(Column[0].ToString());
                        }
                    }
                    int codepage = 0;
                    if(PropBlobData != null && PropBlobData[5] == 0x04) {
                        SetProperties_2016(PropBlobData, p_strMailBoxID, out codepage);
                    } else if(PropBlobData != null) {
                        SetProperties_2013(PropBlobData, p_strMailBoxID, out codepage);
                    }
                }

                //Manual Conversion...

                foreach (string strKey in p_dictColVal.Keys) {
                    // Remaining columns are handled one key at a time in the dictionary's order;
                    // keys not named in the switch are ignored.
                    Column = p_dictColVal[strKey];
                    #region string.is not payload
                    // Null, empty and "NULL" values are skipped, so such a column never clears a
                    // field already set by the blobs.
                    if(Column != null && Column.Count > 0 && Column[0] != null &&
                        Column[0].ToString().ToUpper() != "NULL" &&
                        !string.IsNullOrEmpty(Column[0].ToString())) {
                        try {
                            switch (strKey) {
                            // DateSent and DateReceived are parsed as date text with the current
                            // culture and replace dates taken from the blobs.
                            case "DateSent":
                                m_oMail.SentOn = DateTime.Parse(Column[0].ToString());
                                break;
                            case "DateReceived":
                                m_oMail.ReceivedDateTime = DateTime.Parse(Column[0].ToString());
                                break;
                            case "IsRead":
                                // Only "true" in any letter case marks the mail read; any other
                                // text marks it unread.
                                if(Column[0].ToString().ToLower().Equals("true")) {
                                    m_oMail.UnRead = false;
                                } else {
                                    m_oMail.UnRead = true;
                                }
                                break;
                            case "MessageFlagsActual":
                                m_oMail.Flags = int.Parse(Column[0].ToString());
                                break;
                            // The parsed value is stored, unshifted, only while the mail's current
                            // Importance is within 0..2; a non-numeric value is logged.
                            case "Importance":
                                try {
                                    var Importance1 = int.Parse(Column[0].ToString());

                                    var Importance = Importance1;
                                    if (m_oMail.Importance >= 0 && m_oMail.Importance <= 2)
                                            m_oMail.Importance = Importance;
                                }
                                catch (Exception ex1)
                                {
                                    EdbEngine.ObjectHolder.m_objLogFile.Info(ex1.Message);
                                    EdbEngine.ObjectHolder.m_objLogFile.Info(ex1.StackTrace);
                                }
                                break;
                            // The MailID takes m_messageID, not the column; the column text
                            // becomes the internet message ID as it stands.
                            case "MessageId":
                                objMailID.m_strMailID = this.m_messageID;
                                m_oMail.InternetMessageID = Column[0].ToString();
                                break;
                            // The folder ID joins the same MailID object, which is put on the mail
                            // after the loop whatever order the two keys come in.
                            case "FolderId":
                                objFolderID.m_strFolderID = Column[0].ToString();
                                ((TORTEZA.DalvoNix.GenericItemID)objMailID).m_objFolderID = objFolderID;
                                break;
                            // The blob, as hex text, is split into attachment IDs by
                            // GetAttachmentIds_2013, and each ID is loaded from the "Attachment_"
                            // table of strMailBoxID. A non-null ID array, even an empty one,
                            // replaces both the mail's attachment list and m_attachOffsetList.
                            case "SubobjectsBlob":
                                ArrayList AttachObjIDS = null;
                                string[] arrAttachObjIDS = null;
                                TORTEZA.DalvoNix.Attachment objAttachment = null;
                                try {
                                    AttachObjIDS = p_dictColVal["SubobjectsBlob"];
                                    if(AttachObjIDS[0] != null) {
                                        string Subobjects = string.Empty;
                                        if(AttachObjIDS[0].ToString().ToUpper() == "SYSTEM.BYTE[]") {
                                            Subobjects = BitConverter.ToString((byte[])AttachObjIDS[0]).Replace("-", "");
                                        } else {
                                            Subobjects = AttachObjIDS[0].ToString();
                                        }

                                        arrAttachObjIDS = null;
                                        if (!string.IsNullOrEmpty(Subobjects))
                                        {
                                            EdbAttachment.GetAttachmentIds_2013(Subobjects, out arrAttachObjIDS, m_appVariables);
                                        }
                                        if(arrAttachObjIDS != null) {
                                            ((TORTEZA.DalvoNix.GenericMessageItem)m_oMail).Attachments = new System.Collections.ArrayList();
                                            m_attachOffsetList = new System.Collections.ArrayList();
                                            for (int i = 0; i < arrAttachObjIDS.Length; i++) {
                                                objAttachment = null;
                                                // The table name uses the worker's strMailBoxID, not
                                                // the p_strMailBoxID parameter; the same name goes
                                                // into each offset record.
                                                string strAttachmentTable = "Attachment_" + strMailBoxID;
                                                EdbAttachment.GetAttachment_2013(arrAttachObjIDS[i], strMailBoxID, false,
                                                    strAttachmentTable, out objAttachment, m_appVariables);
                                                if(objAttachment != null) {
                                                    bool blnIsExist = false;

                                                    // Data with no extension that the helper recognises
                                                    // as an OLE file gets ".ole" added to both the
                                                    // extension and the file name.
                                                    if(objAttachment.AsArray != null &&
                                                        string.IsNullOrEmpty(objAttachment.Extension) &&
                                                        m_appVariables.m_objHelper.CheckIfOLEFile(objAttachment.AsArray)) {
                                                        objAttachment.Extension = ".ole";
                                                        objAttachment.FileName = objAttachment.FileName + ".ole";
                                                    }
                                                    if(objAttachment.AsArray == null &&
                                                        string.IsNullOrEmpty(objAttachment.FileName) &&
                                                        string.IsNullOrEmpty(objAttachment.Extension) &&
                                                        objAttachment.FileSize == 0 && !objAttachment.IsEmbeded) {
                                                        blnIsExist = true;
                                                    }
                                                    // Embedded items without an extension get ".msg"
                                                    // when an embedded message object exists and ".eml"
                                                    // otherwise. The file name gets the same suffix
                                                    // unless it is empty or already ends with it, so
                                                    // "Re" becomes "Re.msg".
                                                    if(objAttachment.IsEmbeded && string.IsNullOrEmpty(objAttachment.Extension)) {
                                                        if(objAttachment.EmbeddedMessage != null) {
                                                            objAttachment.Extension = ".msg";
                                                        } else {
                                                            objAttachment.Extension = ".eml";
                                                        }
                                                        if (!string.IsNullOrEmpty(objAttachment.FileName) && !objAttachment.FileName.EndsWith(objAttachment.Extension))
                                                            objAttachment.FileName = objAttachment.FileName + objAttachment.Extension;
                                                    }

                                                    // Kept attachments get their blob ID as AttachmentID
                                                    // and an offset record naming the mailbox's
                                                    // attachment table.
                                                    if(!blnIsExist) {
                                                        objAttachment.Attachment_ID = new TORTEZA.DalvoNix.AttachmentID(
                                                                                    "", "", "", "", arrAttachObjIDS[i]);
                                                        ((TORTEZA.DalvoNix.GenericMessageItem)m_oMail).Attachments.Add(objAttachment);
                                                        EdbEngine.AttachmentOffset objAttachmentOffset = new EdbEngine.AttachmentOffset(strAttachmentTable, arrAttachObjIDS[i],
                                                          m_messageID, objAttachment.FileName);

                                                        m_attachOffsetList.Add(objAttachmentOffset);
                                                    }
                                                } else {
                                                    EdbEngine.ObjectHolder.m_objLogFile.Info("Attachment object null");
                                                }
                                            }
                                        }
                                    }
                                } catch(Exception exCOnversion) {
                                    EdbEngine.ObjectHolder.m_objLogFile.Error(exCOnversion.Message);
                                    EdbEngine.ObjectHolder.m_objLogFile.Error(exCOnversion.StackTrace);
                                } finally {
                                    AttachObjIDS = null;
                                    arrAttachObjIDS = null;
                                    objAttachment = null;
                                }
                                break;
                            case "Size":
                                m_oMail.Size = Int32.Parse(Column[0].ToString());
                                break;
                            case "MessageClass":
                                // MessageClass from the column replaces any class set by the blob
                                // parsers.
                                m_oMail.MessageClass = Column[0].ToString();
                                break;
                            case "RecipientList":
                                // GetRecepients fills three separate lists from the hex text. All
                                // three are assigned even when null, replacing recipients set
                                // before.
                                try {
                                    string toList = null;
                                    string ccList = null;
                                    string bccList = null;

                                    string strData = null;
                                    if(Column[0] != null) {
                                        if(Column[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]") {
                                            strData = BitConverter.ToString((byte[])Column[0]).Replace("-", "");
                                        } else {
                                            strData = Column[0].ToString();
                                        }
                                    }

                                    if(strData != null) {
                                        EdbRecipient.GetRecepients(strData, ref toList, ref ccList, ref bccList,
                                            m_appVariables);
                                    }

                                    m_oMail.To = toList;
                                    m_oMail.CC = ccList;
                                    m_oMail.BCC = bccList;

                                    strData = null;
                                    toList = null;
                                    ccList = null;
                                    bccList = null;
                                } catch(Exception ex) {
                                    EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                                    EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                }
                                break;
                            // The prefix, with NULs removed, goes before whatever Subject holds at
                            // this point, joined by a space. Prefix "RE:" and subject "Hi" give
                            // "RE: Hi"; with no subject yet, the result ends in a space.
                            case "SubjectPrefix":
                                m_oMail.Subject = Column[0].ToString().Replace("\0", string.Empty) + " " + m_oMail.Subject;
                                break;
                            // Both body columns decode the same way. LZFu data goes through the
                            // helper with pidTagCodePage. A first byte of 0x18 goes through
                            // DecompressWin2k3 and is kept as hex text. Anything else is read as
                            // UTF-16 when the helper reports Unicode, or with pidTagCodePage
                            // otherwise. An unknown code page makes GetEncoding throw, and UTF-8
                            // is used instead.
                            case "Content":
                            case "NativeBody":
                                string stringbody = "";
                                if(Column[0] != null) {
                                    if(Column[0].ToString().ToUpper() == "SYSTEM.BYTE[]") {
                                        PropBlobData = (byte[])Column[0];
                                    } else {
                                        PropBlobData = m_appVariables.m_objHelper.HexStringToByteArray(Column[0].ToString());
                                    }
                                    if(PropBlobData != null) {
                                        if(m_appVariables.m_objHelper.isLzfuDecoderVersion2Data(PropBlobData)) {
                                            m_appVariables.m_objHelper.LzfuDecoderVersion2(PropBlobData, pidTagCodePage, out stringbody);
                                        } else if(PropBlobData[0] == 0x18) {

                                            byte[] out1 = null;
                                            m_appVariables.m_objHelper.DecompressWin2k3(ref PropBlobData, out out1);
                                            if(out1 != null) {
                                                stringbody = BitConverter.ToString(out1).Replace("-", "");
                                            }
                                        } else {
                                            try {
                                                System.Text.Encoding encoding = System.Text.Encoding.GetEncoding(pidTagCodePage);
                                                if(m_appVariables.m_objHelper.IsUnicode(ref PropBlobData)) {
                                                    stringbody = enc1.GetString(PropBlobData);
                                                } else {
                                                    stringbody = encoding.GetString(PropBlobData);
                                                }
                                            } catch(Exception ex) {
                                                stringbody = System.Text.Encoding.UTF8.GetString(PropBlobData);
                                            }

                                            if(stringbody.Contains("&nbsp;")) {
                                                // Only this plain-text branch turns "&nbsp;" into
                                                // "<br>".
                                                stringbody = stringbody.Replace("&nbsp;", "<br>");
                                            }
                                        }
                                    }
                                }
                                // The body is filed by the current BodyFormat. Format 1 wraps the
                                // text in <pre> tags and stores it as HTML, and format 2 stores it
                                // as RTF. Format 0 and any other value look for "{\rtf" in any
                                // case and store RTF (format 3) or HTML (format 2). Each branch
                                // changes BodyFormat, so a second body column is filed by the
                                // format the first one set.
                                switch (m_oMail.BodyFormat) {
                                case 0:
                                    try {
                                        if(stringbody.ToUpper().Contains("{\\RTF")) {
                                            m_oMail.RTFBody = stringbody;
                                            m_oMail.BodyFormat = 3;
                                        } else {
                                            m_oMail.HTMLBody = stringbody;
                                            m_oMail.BodyFormat = 2;
                                        }
                                    } catch {
                                    }
                                    break;
                                case 1:
                                    // The <pre> tags keep the plain text's line breaks and spacing
                                    // when it is shown as HTML.
                                    stringbody = "<pre>" + stringbody + "</pre>";
                                    m_oMail.HTMLBody = stringbody;
                                    m_oMail.BodyFormat = 2;
                                    break;
                                case 2:  
                                    m_oMail.RTFBody = stringbody;
                                    m_oMail.BodyFormat = 3;
                                    break;
                                default:
                                    if(stringbody.ToUpper().Contains("{\\RTF")) {
                                        m_oMail.RTFBody = stringbody;
                                        m_oMail.BodyFormat = 3;
                                    } else {
                                        m_oMail.HTMLBody = stringbody;
                                        m_oMail.BodyFormat = 2;
                                    }
                                    break;
                                }
                                break;
                            case "Sensitivity":
                                // Sensitivity must be integer text; other text throws and is
                                // logged by the per-column catch.
                                m_oMail.Sensitivity = int.Parse(Column[0].ToString());
                                break;
                            default:
                                break;
                            }
                        } catch(Exception dictconvertionEx) {
                            EdbEngine.ObjectHolder.m_objLogFile.Error(dictconvertionEx.Message);
                            EdbEngine.ObjectHolder.m_objLogFile.Error(dictconvertionEx.StackTrace);
                        }
                    }
                    #endregion
                }
                // The MailID is put on the mail even when neither MessageId nor FolderId was
                // present; it is then the empty object made at the start.
                m_oMail.m_objMail_ID = objMailID;
                valueSetted = true;
            } catch(Exception ex) {
                // An exception outside the per-column tries, such as from a blob too short for the
                // byte-5 test, ends the fill with false.
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return valueSetted;
        }
        #region Get Properties From PropertyBlob
        /// <summary>
        /// This function is for exchange 2016+
        /// </summary>
        private bool SetProperties_2016(byte[] p_btData, string p_strMailBoxID, out int p_PidTagInternetCodepage) {
            // Reads a 2016-style property blob: after a six-byte header come a 16-bit tag count
            // and a table of (type byte, 16-bit tag) pairs, then the values packed one after
            // another. The pairs are collected first and then walked; each value is read from the
            // stream by its type and filed into m_oMail by its tag. valueSetted is never set, so
            // the method returns false, and the caller does not use the result.
            bool valueSetted = false;
            System.IO.MemoryStream m = new System.IO.MemoryStream(p_btData);
            System.IO.BinaryReader br = new System.IO.BinaryReader(m);

            ushort TotalTagsCount = 0;
            uint iCurrentOffset = 0;
            ushort PidTagID = 0;
            int ipropDataType = 0;
            ulong dateField = 0;
            UInt32 dwValue = 0;
            DateTime dt = DateTime.MinValue;
            string Value = "";
            Dictionary<UInt16, int> dictPidTagIDType = new Dictionary<ushort, int>();
            // The out code page starts as the mail's current one and changes only when the blob
            // has the code-page tag.
            p_PidTagInternetCodepage = this.m_oMail.InternetCodepage;

            try {
                // Blobs for a mailbox that is not an EdbMailbox in hshMailbox are skipped, leaving
                // the mail unchanged.
                if(m_appVariables.hshMailbox[p_strMailBoxID] is EdbMailbox) {
                    m.Position = m.Position + 6;
                    // Each table pair is three bytes, so a count of 2 means six table bytes ending
                    // at offset 14.
                    TotalTagsCount = br.ReadUInt16();
                    while (TotalTagsCount > 0) {
                        ipropDataType = br.ReadByte();
                        PidTagID = br.ReadUInt16();
                        // A tag listed twice makes Add throw, and the outer catch then ends the
                        // parse before any value is read.
                        dictPidTagIDType.Add(PidTagID, ipropDataType);
                        TotalTagsCount--;
                    }

                    // Values follow the table directly, so the stream is already at the first
                    // value when this loop starts.
                    foreach (var entry in dictPidTagIDType) {
                        Value = "";
                        dwValue = 0;
                        ipropDataType = entry.Value;
                        PidTagID = entry.Key;
                        // The current position is copied into iCurrentOffset for the helper
                        // readers, which read from the blob array and return the advanced offset;
                        // the stream is then moved to it.
                        iCurrentOffset = (ushort)br.BaseStream.Position;

                        // Types 0x08 and 0x20 start with a marker byte. A 0x24 marker skips eight
                        // more bytes. A 0x20 marker peeks at the next byte, steps back, and skips
                        // eight bytes from there if that byte is 0x24. Otherwise nothing more is
                        // consumed, and dwValue keeps the last byte read.
                        if(ipropDataType == 0x08 || ipropDataType == 0x20) {
                            dwValue = br.ReadByte();
                            if(dwValue == 0x20) {
                                dwValue = br.ReadByte();
                                br.BaseStream.Seek(br.BaseStream.Position - 1, System.IO.SeekOrigin.Begin);
                                if(dwValue == 0x24) {
                                    br.ReadBytes(8);
                                }
                            } else if(dwValue == 0x24) {
                                br.ReadBytes(8);
                            }
                        } else if(ipropDataType == 0x10) {
                            // Type 0x10 is a 16-bit value kept in dwValue, which is where the
                            // code-page tag reads its number.
                            dwValue = br.ReadUInt16();
                        } else if(ipropDataType == 0x18) {
                            // Type 0x18 has a marker byte: 0x19 is followed by a one-byte value,
                            // 0x1A by a two-byte value, and 0x1B by four bytes that are skipped,
                            // leaving dwValue at 0.
                            uint tag = br.ReadByte();
                            if(tag == 0x19) {                                
                                dwValue = br.ReadByte();
                            } else if(tag == 0x1A) {                                
                                dwValue = br.ReadUInt16();
                            } else if(tag == 0x1B) {                               
                                br.ReadBytes(4);
                            }
                        } else if(ipropDataType == 0x40) {
                            // Type 0x40 is skipped: 4 bytes after a 0xB2 marker, 16 after a 0x40
                            // marker, and 8 after any other.
                            dwValue = br.ReadByte();
                            if(dwValue == 0xB2) {                                
                                br.ReadBytes(4);
                            } else if(dwValue == 0x40) {
                                br.ReadBytes(16);
                            } else {                                
                                br.ReadBytes(8);
                            }
                        } else if(ipropDataType == 0x38) {                            
                            // Dates: a 0x38 marker is followed by an eight-byte file time, and any
                            // other marker by a four-byte count of minutes since 1601-01-01, so
                            // 1440 gives 1601-01-02. With fewer than four bytes left, or a value
                            // that cannot be read or converted, dt stays DateTime.MinValue.
                            dt = DateTime.MinValue;
                            dwValue = br.ReadByte();
                            if(br.BaseStream.Length - br.BaseStream.Position >= 4) {
                                try {
                                    if(dwValue == 0x38) {
                                        dateField = br.ReadUInt64();
                                        dt = DateTime.FromFileTime((long)dateField);
                                    } else {
                                        dateField = br.ReadUInt32();
                                        dt = new DateTime(1601, 1, 1).AddMinutes((long)dateField);
                                    }
                                } catch(Exception ex) {
                                }
                            }
                        } else if(ipropDataType == 0xC8) {                           
                            // Types 0xC8, 0x48 and 0x50 are read by the helper from the blob
                            // array, the last two with the mail's current code page.
                            m_appVariables.m_objHelper.ReadMultivaluedData_2013(p_btData, ref iCurrentOffset, out Value);
                            br.BaseStream.Position = iCurrentOffset;
                        } else if(ipropDataType == 0x48) {
                            m_appVariables.m_objHelper.ReadRecord(p_btData, ref iCurrentOffset, m_oMail.InternetCodepage, out Value);
                            br.BaseStream.Position = iCurrentOffset;
                        } else if(ipropDataType == 0x50) {
                            m_appVariables.m_objHelper.ReadRecord(p_btData, ref iCurrentOffset, m_oMail.InternetCodepage, out Value);
                            br.BaseStream.Position = iCurrentOffset;
                        } else if(ipropDataType == 0x30) {
                            // Type 0x30 only steps over one byte.
                            br.BaseStream.Position = iCurrentOffset + 1;
                        }

                        // Tags 0x0070 and 0x0037 both overwrite Subject, so the later one in the
                        // table wins. Tag 0x0E1D only fills an empty subject, and 0x0042 only an
                        // empty sender name.
                        switch (PidTagID) {
                        case 0x001A:
                            m_oMail.MessageClass = Value;
                            break;
                        case 0x1035:
                            if(!string.IsNullOrEmpty(Value)) {
                                // Angle brackets are removed anywhere in the value, so "<a@b>" is
                                // stored as "a@b".
                                m_oMail.InternetMessageID = Value.Replace("<", "").Replace(">", "");
                            }
                            break;
                        case 0x0070:
                            m_oMail.Subject = Value;
                            break;
                        case 0x0037:
                            m_oMail.Subject = Value;
                            break;
                        case 0x0E1D:
                            if(string.IsNullOrEmpty(m_oMail.Subject)) {
                                m_oMail.Subject = Value;
                            }
                            break;
                        case 0x0C1A:
                            m_oMail.SenderName = Value;
                            break;
                        case 0x0042:
                            if(string.IsNullOrEmpty(m_oMail.SenderName)) {
                                m_oMail.SenderName = Value;
                            }
                            break;
                        case 0x0C1E:
                            m_oMail.SenderEmailType = Value;
                            break;
                        case 0x0C1F:
                        case 0x5D01:
                        case 0x5D02:
                            // With no address yet, the value is stored only if it has an '@', and
                            // it is then marked SMTP. An existing address without '@' is replaced
                            // by the value and marked SMTP even when the value has none.
                            if(string.IsNullOrEmpty(m_oMail.SenderEmailAddress)) {
                                if(Value.Contains("@")) {
                                    m_oMail.SenderEmailAddress = Value;
                                    if(m_oMail.SenderEmailAddress.IndexOf("@") != -1) {
                                        m_oMail.SenderEmailType = "SMTP";
                                    }
                                }
                            } else if(m_oMail.SenderEmailAddress.IndexOf("@") == -1) {
                                m_oMail.SenderEmailAddress = Value;
                                m_oMail.SenderEmailType = "SMTP";
                            }
                            break;
                        case 0x3FDE:
                            // dwValue was reset to 0 for this entry, so a code-page tag whose type
                            // reads no integer sets code page 0.
                            p_PidTagInternetCodepage = (int)dwValue;
                            m_oMail.InternetCodepage = p_PidTagInternetCodepage;
                            break;
                        case 0x0E06:
                            // Blob dates are used only while the mail still holds
                            // DateTime.MinValue, so a date set before is kept.
                            if(DateTime.MinValue == m_oMail.ReceivedDateTime) {
                                m_oMail.ReceivedDateTime = dt;
                            }
                            break;
                        case 0x0039:
                            if(DateTime.MinValue == m_oMail.SentOn) {
                                m_oMail.SentOn = dt;
                            }
                            break;
                        case 0x8002: //Taglist
                        case 0x80B6: //Taglist
                            // Both category tags replace Categories, so the later one in the table
                            // wins.
                            m_oMail.Categories = Value;
                            break;
                        case 0x007d:
                            m_oMail.TransportMessageHeader = Value;
                            break;
                        case 0x3FD9:
                            break;
                        default:
                            break;
                        }
                    }
                }
                dictPidTagIDType.Clear();
            } catch(Exception ex) {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return valueSetted;
        }

        /// <summary>
        /// Reads a 2013-style property blob: after a six-byte header and a 16-bit count come fixed
        /// eight-byte entries of a 16-bit type, a 16-bit tag and a 32-bit field. That field is the
        /// value itself for types 0x1818 and 0x0808, and an offset into the blob for the others.
        /// Values behind offsets are read without losing the entry cursor. Like SetProperties_2016,
        /// it returns false on every path.
        /// </summary>
        internal bool SetProperties_2013(byte[] p_btData, string p_strMailboxId, out int p_PidTagInternetCodepage) {
            bool valueSetted = false;
            System.IO.MemoryStream m = new System.IO.MemoryStream(p_btData);
            System.IO.BinaryReader br = new System.IO.BinaryReader(m);

            ushort TotalTagsCount = 0;
            uint iCurrentOffset = 0;
            ushort PidTagID = 0;
            ushort ipropDataType = 0;
            ulong dateField = 0;
            UInt32 dwValue = 0;
            DateTime dt = DateTime.MinValue;
            string Value = "";
            ushort positionB = 0;
            p_PidTagInternetCodepage = this.m_oMail.InternetCodepage;
            try {
                // A mailbox ID not held as an EdbMailbox leaves the blob unread; the mailbox also
                // supplies the tag name mapping used below.
                EdbMailbox objMailbox = m_appVariables.hshMailbox[p_strMailboxId] as EdbMailbox;
                if(objMailbox != null) {
                    // The count follows the six-byte header, so with a count of 2 the entries
                    // occupy bytes 8 to 23.
                    m.Position = m.Position + 6;

                    TotalTagsCount = br.ReadUInt16();
                    // The loop stops when the count runs out or fewer than eight bytes remain. An
                    // entry that throws is logged and not counted, so the loop goes on with the
                    // next eight bytes.
                    while (TotalTagsCount > 0 && br.BaseStream.Length - br.BaseStream.Position >= 8) {
                        try {
                            ipropDataType = br.ReadUInt16();
                            PidTagID = br.ReadUInt16();
                            iCurrentOffset = br.ReadUInt32();
                            if(ipropDataType == 0x1818 || ipropDataType == 0x808) {
                                // For these two types the 32-bit field is the value itself, so it
                                // becomes dwValue, which the code-page tag reads.
                                dwValue = iCurrentOffset;
                            } else if(ipropDataType == 0x3838) {
                                // The cursor is saved, the byte at the offset is stepped over, the
                                // next eight bytes are read as a file time, and the cursor is
                                // restored. Too few bytes leave dt at DateTime.MinValue.
                                positionB = (ushort)br.BaseStream.Position;
                                dt = DateTime.MinValue;
                                br.BaseStream.Position = iCurrentOffset + 1;

                                if(br.BaseStream.Length - br.BaseStream.Position >= 8) {
                                    dateField = br.ReadUInt64();
                                    try {
                                        dt = DateTime.FromFileTime((long)dateField);
                                    } catch(Exception ex) {
                                    }
                                }
                                br.BaseStream.Position = positionB;
                            } else if(ipropDataType == 0xC8C8) {
                                // String and list values are read by the helper straight from the
                                // blob array at the entry's offset, so the entry cursor does not
                                // move.
                                m_appVariables.m_objHelper.ReadMultivaluedData_2013(p_btData, ref iCurrentOffset, out Value);
                            } else if(ipropDataType == 0x4848) {
                                m_appVariables.m_objHelper.ReadRecord(p_btData, ref iCurrentOffset, m_oMail.InternetCodepage, out Value);
                            } else if(ipropDataType == 0x5050) {
                                m_appVariables.m_objHelper.ReadRecord(p_btData, ref iCurrentOffset, m_oMail.InternetCodepage, out Value);
                            } else if(ipropDataType == 0x3030) {
                                // Type 0x3030 reads an eight-byte double after the offset,
                                // discards it, and then returns to the entry cursor.
                                positionB = (ushort)br.BaseStream.Position;
                                dwValue = 0;
                                br.BaseStream.Position = iCurrentOffset + 1;
                                br.ReadDouble();
                                br.BaseStream.Position = positionB;
                            }

                            // Tags found in the mailbox's name mapping are replaced before the
                            // switch. Keys and mapped values are decimal text, so tag 0x8002 is
                            // looked up as "32770", and a mapped value of "32771" becomes 0x8003.
                            // A mapped value that does not parse keeps the original tag.
                            if(objMailbox.m_extendedPropertyNameMapping != null &&
                                objMailbox.m_extendedPropertyNameMapping.ContainsKey(PidTagID.ToString())) {                                
                                try {
                                    string PidTagIDNew = objMailbox.m_extendedPropertyNameMapping[PidTagID.ToString()] as string;
                                    if(!string.IsNullOrEmpty(PidTagIDNew))
                                        PidTagID = System.Convert.ToUInt16(PidTagIDNew);
                                } catch(Exception ex) {
                                }
                            }
                            switch (PidTagID) {                            
                            // Unlike SetProperties_2016, 0x0070 only fills an empty subject here.
                            case 0x0070:
                                if(string.IsNullOrEmpty(m_oMail.Subject)) {
                                    m_oMail.Subject = Value;
                                }
                                break;
                            // A message class containing "smime" in any case is stored as
                            // "IPM.Note".
                            case 0x001A:
                                //IPM.Note.Secure.Sign
                                if(!string.IsNullOrEmpty(Value) && Value.ToLower().Contains("smime")) {
                                    m_oMail.MessageClass = "IPM.Note";
                                } else {
                                    m_oMail.MessageClass = Value;
                                }
                                break;
                            // The subject is read again from the entry's own 32-bit field, the
                            // four bytes just behind the cursor. It is decoded as UTF-8 whatever
                            // the mail's code page, and it replaces any subject set before.
                            case 0x0037:
                                iCurrentOffset = BitConverter.ToUInt32(p_btData, (int)br.BaseStream.Position - 4);
                                m_appVariables.m_objHelper.ReadRecord(p_btData, ref iCurrentOffset, System.Text.Encoding.UTF8.CodePage, out Value);
                                m_oMail.Subject = Value;
                                break;
                            case 0x0C1A:
                                m_oMail.SenderName = Value;
                                break;
                            case 0x0042:
                                if(string.IsNullOrEmpty(m_oMail.SenderName)) {
                                    m_oMail.SenderName = Value;
                                }
                                break;
                            case 0x0C1E:
                                m_oMail.SenderEmailType = Value;
                                break;
                            case 0x0C1F:
                            case 0x5D01:
                            case 0x5D02:
                                // Unlike SetProperties_2016, the first address is stored even
                                // without an '@'; SMTP is marked only when it has one.
                                if(string.IsNullOrEmpty(m_oMail.SenderEmailAddress)) {
                                    m_oMail.SenderEmailAddress = Value;
                                    if(m_oMail.SenderEmailAddress.IndexOf("@") != -1) {
                                        m_oMail.SenderEmailType = "SMTP";
                                    }
                                } else if(m_oMail.SenderEmailAddress.IndexOf("@") == -1) {
                                    m_oMail.SenderEmailAddress = Value;
                                    m_oMail.SenderEmailType = "SMTP";

                                }
                                break;
                            case 0x3FDE:
                                p_PidTagInternetCodepage = (int)dwValue;
                                m_oMail.InternetCodepage = p_PidTagInternetCodepage;
                                break;
                            case 0x0E06:
                                // Dates follow the same keep-if-unset rule as in
                                // SetProperties_2016.
                                if(DateTime.MinValue == m_oMail.ReceivedDateTime) {
                                    m_oMail.ReceivedDateTime = dt;
                                }
                                break;
                            case 0x0039:
                                if(DateTime.MinValue == m_oMail.SentOn) {
                                    m_oMail.SentOn = dt;
                                }
                                break;
                            case 0x8002: //Taglist
                                m_oMail.Categories = Value;
                                break;
                            default:
                                break;
                            }
                            // The count drops only after an entry has been filed without error.
                            TotalTagsCount--;
                        } catch(Exception ex) {
                            EdbEngine.ObjectHolder.m_objLogFile.Error("in loop");
                            EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                            EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                        }
                    }
                }
            } catch(Exception ex) {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return valueSetted;
        }
        #endregion
        #endregion
        #endregion

        #region Extra
        #region LZFuCompressedData To RTF
        /// <summary>
        /// A function to LZFu decompressed an LZFu compressed
        /// array of bytes into a RTF string.
        /// </summary>
        /// <param name="p_InBufferArr">
        /// Compressed RTF stream.
        /// </param>
        /// <param name="p_StrValue">
        /// Decompressed RTF stream.
        /// </param>
        /// <returns>
        /// True, if successfully decompressed, false otherwise.
        /// </returns>
        private bool LzfuDecoderVersion2(byte[] p_InBufferArr, out string p_StrValue) {
            // Decodes compressed RTF. A 16-byte header holds compressed size, raw size, magic and
            // CRC. After it, each flag byte governs the next eight items: a 0 bit means a literal
            // byte, and a 1 bit a two-byte reference into a 4096-byte ring dictionary. Data with
            // the uncompressed magic is copied from after the header. Any other magic, or an
            // exception, returns false with p_StrValue null.
            p_StrValue = null;
            // The dictionary starts filled with this fixed RTF text, and writing resumes right
            // after it. References into that region decode to this text, so any change to it
            // changes the decoded output.
            string g_RtfHeaderPrebuiltContent =
                "{\\rtf1\\ansi\\mac\\deff0\\deftab720{\\fonttbl;}" +
                "{\\f0\\fnil \\froman \\fswiss \\fmodern \\fscript " +
                "\\fdecor MS Sans SerifSymbolArialTimes New RomanCourier" +
                "{\\colortbl\\red0\\green0\\blue0\n" +
                "\r\\par \\pard\\plain\\f0\\fs20\\b\\i\\u\\tab\\tx";


            byte[] dataOut = null;
            byte[] g_Dictionary = new byte[4096];

            System.IO.MemoryStream lstream = new System.IO.MemoryStream(p_InBufferArr);
            System.IO.BinaryReader br = new System.IO.BinaryReader(lstream);
            try {
                // The compressed-size field is skipped; the loop bounds come from the buffer
                // length instead.
                br.ReadInt32();
                int dwSize = br.ReadInt32();
                // dwMagic picks between the compressed and uncompressed layouts below.
                int dwMagic = br.ReadInt32();
                br.ReadInt32(); //DataCRC

                const int MAGIC_COMPRESSED = 0x75465A4C;

                if(dwMagic == MAGIC_COMPRESSED) {
                    // Every 17 input bytes (a flag byte and eight 2-byte references)
                    // expand to at most 136 output bytes, so the output can never
                    // exceed eight times the compressed payload.
                    int dwMaxOut = (int)Math.Min(((long)p_InBufferArr.Length - 16) * 8, int.MaxValue);
                    // Example: a 100-byte input allows at most (100-16)*8 = 672 output bytes, so a
                    // header claiming 5000 gets a 672-byte buffer. The mismatch is only logged
                    // after the loop.
                    dataOut = new byte[Math.Min(dwSize, dwMaxOut)];
                    int dwOutCurrent = 0;

                    // The prebuilt text is plain ASCII, so its UTF-8 byte count equals the
                    // character length used for the copy.
                    try {
                        //Initialize g_Dictionary with prebuilt entries
                        Array.Copy(System.Text.Encoding.UTF8.GetBytes(g_RtfHeaderPrebuiltContent),
                            0, g_Dictionary, 0, g_RtfHeaderPrebuiltContent.Length);
                    } catch(Exception ex) {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                    }
                    // Write position in the ring dictionary, just after the prebuilt text.
                    int dwOutWrite = g_RtfHeaderPrebuiltContent.Length;

                    // The loop runs while at least three input bytes remain and the output buffer
                    // has room.
                    for (int dwInCurrent = 16; dwInCurrent < p_InBufferArr.Length - 2 && dwOutCurrent < dataOut.Length;) {
                        int dwFlags = p_InBufferArr[dwInCurrent++] & 0xFF;

                        for (int mask = 0; ((mask < 8) && (dwOutCurrent < dataOut.Length)); mask++) {
                            // Flag bits are consumed low bit first, one per item.
                            bool flag = (dwFlags & 1) == 1;
                            dwFlags = dwFlags >> 1;
                            if(!flag) {
                                // A literal byte goes both to the output and into the dictionary,
                                // whose write index wraps at 0x1000, the same 4096 used below.
                                g_Dictionary[dwOutWrite] = p_InBufferArr[dwInCurrent];
                                dwOutWrite++;
                                dwOutWrite %= 0x1000;
                                dataOut[dwOutCurrent++] = p_InBufferArr[dwInCurrent++];
                            } else {
                                int dwToken = p_InBufferArr[dwInCurrent++] & 0xFF;
                                int dwNexttoken = p_InBufferArr[dwInCurrent++] & 0xFF;

                                // A reference packs a 12-bit dictionary offset and a 4-bit length
                                // plus 2. The bytes 0x12 0x34 give offset 0x123 and length 4 + 2 =
                                // 6, so lengths run from 2 to 17.
                                int dwDictionaryConsultIter = (dwToken << 4) | (dwNexttoken >> 4);
                                int dwDictionaryConsultLength = (dwNexttoken & 0xF) + 2;
                                try {
                                    while (dwDictionaryConsultLength-- > 0 && (dwOutCurrent < dataOut.Length)) {
                                        dataOut[dwOutCurrent++] = g_Dictionary[dwDictionaryConsultIter];
                                        // Each copied byte is also written back at the write
                                        // position, so a reference may overlap the bytes it is
                                        // producing; both indices wrap at 4096.
                                        g_Dictionary[dwOutWrite] = g_Dictionary[dwDictionaryConsultIter];
                                        dwOutWrite++;
                                        dwOutWrite %= 4096;
                                        dwDictionaryConsultIter++;
                                        dwDictionaryConsultIter %= 4096;
                                    }
                                } catch(Exception ex) {
                                    EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                                    EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                                }
                            }
                        }
                    }

                    // A size mismatch is only logged. The string still covers the whole buffer, so
                    // unfilled bytes come out as NUL characters.
                    if(dwOutCurrent != dwSize) {
                        EdbEngine.ObjectHolder.m_objLogFile.Info("Error decompressing RTF! Expected " +
                        dwSize.ToString() + " bytes, got " + dwOutCurrent.ToString() + "bytes");
                    }
                    // The bytes are decoded as UTF-8, so bytes above 0x7F that are not valid UTF-8
                    // become replacement characters.
                    p_StrValue = System.Text.Encoding.UTF8.GetString(dataOut);
                    return true;
                } else {
                    const int MAGIC_UNCOMPRESSED = 0x414C454D;
                    if(dwMagic == MAGIC_UNCOMPRESSED) {
                        // Uncompressed data is everything after the 16-byte header, whatever the
                        // size fields say.
                        dataOut = new byte[p_InBufferArr.Length - 16];
                        System.Array.Copy(p_InBufferArr, 16, dataOut, 0, p_InBufferArr.Length - 16);
                        p_StrValue = System.Text.Encoding.UTF8.GetString(dataOut);
                        return true;
                    }
                }
            } catch(Exception ex) {
                //Its not LzfuDecoderVersion2
                //Doesn't matter this byte[]
                //Just gets handled at calling side
            } finally {
                // The reader and stream are closed on every path, including the early returns
                // above.
                if(br != null) {
                    br.Close();
                    br = null;
                }
                if(lstream != null) {
                    lstream.Close();
                    lstream = null;
                }
                dataOut = null;
                g_Dictionary = null;
            }
            // Reached for an unknown magic or after an exception.
            return false;
        }
        #endregion
        #endregion
        #endregion
        #region Logger
        /// <summary>
        /// Common logger for this class.
        /// </summary>
        static EmailItemWorker()
        {
            // Runs once, before the type is first used, so every instance shares this logger.
            m_objLogFile = log4net.LogManager.GetLogger("");
        }
        #endregion
    }
}
