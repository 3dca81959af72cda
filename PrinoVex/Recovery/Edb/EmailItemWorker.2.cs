using System;
using System.Collections.Generic;
using System.Collections;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using TORTEZA.DalvoNix;
using TORTEZA.MailExaminerCommon;
using System.Data;
using System.IO;
using TORTEZA.MessagingHelper;
using log4net;
using EdbLogReader;
using EdbEngine;
using System.Text;
namespace PrinoVex.Recovery.Edb
{
    #region Class EmailItemWorker


    [Serializable()]
    public class EmailItemWorker
    {
        /// <summary>
        /// Shared run settings used throughout the class: the STM path, the stop flag, the
        /// demo-reader switch, the helper for hex conversion, decoding and file paths, the sender
        /// nickname mappings and the mailbox table. It is assigned only in the constructor.
        /// </summary>
        private ApplicationVariables m_appVariables;
        internal static ILog m_objLogFile = LogManager.GetLogger("");
        internal GenericMessageItem m_embededMsgOtherThanMail;
        /// <summary>
        /// Target of SetMessageTableFields_2013, both property-blob parsers and both
        /// SetPropertiesFromViewTable overloads. It is not created in this class, so the caller
        /// must assign it first. Otherwise the first property access throws, and the surrounding
        /// catch abandons that update.
        /// </summary>
        internal Mail m_oMail;
        internal EdbMessageOffset m_edbMessageOffset;
        /// <summary>
        /// Replaced by a new list whenever a record yields attachment IDs or EML attachments. It
        /// then receives one AttachmentOffset per attachment that is kept, in the same order as the
        /// Mail's Attachments list. Attachments dropped as empty get no entry.
        /// </summary>
        internal ArrayList m_attachOffsetList;
        /// <summary>
        /// Copied into each AttachmentOffset built here and, for rows with property blobs, into the
        /// MailID when a MessageId column is present. Nothing in this class assigns it.
        /// </summary>
        internal string m_messageID;

        #region globalfeilds
        private string m_Subject = null;
        private EdbRecipient[] m_objTo = null;
        private EdbRecipient[] m_objCC = null;
        private EdbRecipient[] m_objBCC = null;
        private EdbRecipient m_objFrom = null;
        private string m_strSenderEmail;
        private string m_mailBoxID;
        /// <summary>
        /// Only whether this is empty matters to the column-based methods. A non-empty value makes
        /// them skip the S70 subject and the first Le08 size read, so a subject set on the worker
        /// beforehand keeps the mail's own subject and size untouched.
        /// </summary>
        public string strSubject
        {
            get
            {
                return this.m_Subject;
            }
            internal set
            {
                this.m_Subject = value;
            }
        }
        public EdbRecipient[] To
        {
            get
            {
                return this.m_objTo;
            }
            internal set
            {
                this.m_objTo = value;
            }
        }
        public EdbRecipient[] CC
        {
            get
            {
                return this.m_objCC;
            }
            internal set
            {
                this.m_objCC = value;
            }
        }
        public EdbRecipient[] BCC
        {
            get
            {
                return this.m_objBCC;
            }
            internal set
            {
                this.m_objBCC = value;
            }
        }
        /// <summary>
        /// Read by the sender logic of both column-based methods. Its name and address are copied
        /// to SenderName and SenderEmailAddress first, and a decoded sender column then replaces
        /// them.
        /// </summary>
        public EdbRecipient From
        {
            get
            {
                return this.m_objFrom;
            }
            internal set
            {
                this.m_objFrom = value;
            }
        }
        public string strSenderEmail
        {
            get
            {
                return this.m_strSenderEmail;
            }
            internal set
            {
                this.m_strSenderEmail = value;
            }
        }
        /// <summary>
        /// Names the attachment table in SetMessageTableFields_2013 as "Attachment_" plus this
        /// value, so ID "5" gives "Attachment_5". The blob parsers look the mailbox up with the
        /// p_strMailBoxID argument instead, so the two IDs can differ if the caller passes a
        /// different one.
        /// </summary>
        public string strMailBoxID
        {
            get
            {
                return this.m_mailBoxID;
            }
            internal set
            {
                this.m_mailBoxID = value;
            }
        }
        #endregion

        #region MaintainingData

        #region Constructors and Destructors

        /// <summary>
        /// Only stores the settings. m_oMail, m_messageID, From and the other state start as null
        /// or default, and are filled by the caller or by the Set methods.
        /// </summary>
        public EmailItemWorker(ApplicationVariables p_appVariables)
        {
            m_appVariables = p_appVariables;
        }

        /// <summary>
        /// The worker's own sent time. The column-based methods write dates to the Mail instead,
        /// and only print this value in their date and transport-header error logs.
        /// </summary>
        private System.DateTime m_SentOn;
        private string m_RTFBody;
        /// <summary>
        /// Scratch value for the importance parse in the column-based methods, which assign through
        /// the Importance property and increment it in place. After a call it holds the last
        /// shifted value, even one outside 0 to 2 that was never copied to the Mail.
        /// </summary>
        private int m_Importance;
        internal string m_Body = null;
        internal EdbAttachment[] objAttachment = null;

        /// <summary>
        /// returns the time the message was Sent on in DateTime format
        /// </summary>
        public System.DateTime SentOn
        {
            get
            {
                return this.m_SentOn;
            }
            set
            {
                this.m_SentOn = value;
            }
        }

        /// <summary>
        /// returns the RTF body of the message 
        /// </summary>
        public string RTFBody
        {
            get
            {
                return this.m_RTFBody;
            }
            set
            {
                this.m_RTFBody = value;
            }
        }
        /// <summary>
        /// returns the importance value of the message 
        /// 0-Low
        /// 1-Normal
        /// 2-High
        /// </summary>
        public int Importance
        {
            get
            {
                return this.m_Importance;
            }
            set
            {
                this.m_Importance = value;
            }
        }
        /// <summary>
        ///returns the message body 
        /// </summary>
        public string MessageBody
        {
            get
            {
                return this.m_Body;
            }
            internal set
            {
                this.m_Body = value;
            }
        }

        /// <summary>
        /// returns the List of Attachments
        /// </summary>
        public EdbAttachment[] Attachments
        {
            get
            {
                return this.objAttachment;
            }
            internal set
            {
                this.objAttachment = value;
            }
        }


        #endregion
        #endregion

        #region Methods

        #region PropertAccessors
        private string m_strMessageID;
        public string strMessageID
        {
            get
            {
                return this.m_strMessageID;
            }
            internal set
            {
                this.m_strMessageID = value;
            }
        }

        private string m_strTransportHeader;
        public string strTransportHeader
        {
            get
            {
                return this.m_strTransportHeader;
            }
            internal set
            {
                this.m_strTransportHeader = value;
            }
        }
        #endregion
        /// <summary>
        /// Pass the MIME data as byte[] and function will return the filepath of (EML)Email Item
        /// and fill the Mail item
        /// </summary>
        /// <param name="p_objEmldata"></param>
        /// <returns></returns>
        private string ConvertEmlToEdbMsgObj(object p_objEmldata, ref Mail p_emailItem)
        {
            // The path is returned whether or not parsing succeeds, and also after the Chilkat
            // branch has deleted the file. A returned path therefore does not mean the file still
            // exists.
            string eMLFilePath = null;
            // One counter shared by the four loops below; each loop resets it to 0 before use.
            int index = 0;
            // Reused as the item count for attachments, then BCC, then CC, then To. Each block
            // reads a fresh count from the parsed message before using it.
            int noOfAttachments = 0;
            // CreateEml runs in raw mode here. Null data still gives an empty file, and an I/O
            // failure gives an empty path, which is then handed to both parsers below.
            try
            {
                //First Create a Eml file
                eMLFilePath = CreateEml(p_objEmldata, true);

                //Pass the file path to the convert email item
                MailManipulator mailMan = new MailManipulator();

                // The header-mapping parser is tried first. On success its Mail replaces the
                // caller's object through the ref parameter. The caller then holds a different
                // object, and assignments made earlier on the old object are not copied across by
                // this method.
                if (mailMan.MailHeaderPropertiesMapping(eMLFilePath, p_emailItem.FolderPath, m_appVariables.m_strDestFolderPath, null))
                {
                    p_emailItem = mailMan.m_objMail;
                }
                else
                {

                    // Chilkat parsing is the fallback, used only when the mapping above returns
                    // false. Unlike the mapping branch, it fills the existing p_emailItem field by
                    // field instead of replacing it.
                    Chilkat.Email oChilkatConvert = new Chilkat.Email();

                    //*if any attchments 
                    if (oChilkatConvert.LoadEml(eMLFilePath))
                    {
                        // Reached only when LoadEml succeeded. If loading fails, nothing is filled
                        // and the temporary file is not deleted, because the deletion at the end
                        // sits inside this branch.
                        noOfAttachments = oChilkatConvert.NumAttachments;
                        if (noOfAttachments > 0)
                        {
                            // The list is created only when the message has attachments. A message
                            // without any keeps whatever Attachments list the object already had.
                            p_emailItem.Attachments = new ArrayList();
                            // The offset list is replaced together with the Mail's list, so
                            // offsets recorded for an earlier message are dropped at the same
                            // point.
                            m_attachOffsetList = new ArrayList();
                            for (index = 0; index < noOfAttachments; index++)
                            {
                                //CONVERT THE eml ATTCHMENT to edb attachment
                                Attachment objAttachment = new Attachment();
                                // An empty file name leaves the extension unset. An attachment
                                // that also has no data and no size is then dropped by the
                                // emptiness check further down.
                                objAttachment.FileName = oChilkatConvert.GetAttachmentFilename(index);
                                // Any exception while deriving the extension is swallowed, so the
                                // attachment is still kept, only without an extension.
                                try
                                {
                                    if (!string.IsNullOrEmpty(objAttachment.FileName))
                                        objAttachment.Extension = Path.GetExtension(objAttachment.FileName);
                                }
                                catch
                                { }
                                // FileSize mirrors the byte length of the data. A null data array
                                // leaves FileSize at its default, which is one of the conditions
                                // the emptiness check tests.
                                objAttachment.AsArray = oChilkatConvert.GetAttachmentData(index);
                                if (objAttachment.AsArray != null)
                                    objAttachment.FileSize = objAttachment.AsArray.Length;
                                objAttachment.ContentID = oChilkatConvert.GetAttachmentContentID(index);
                                //if any attahcment present then added to Initial attachments which is the array
                                //of considered all attachments while processing
                                if (objAttachment != null)
                                {
                                    bool isValidAttachment = false;
                                    // An empty, non-embedded attachment is skipped despite the
                                    // flag's name.
                                    if (objAttachment.AsArray == null && string.IsNullOrEmpty(objAttachment.FileName) && string.IsNullOrEmpty(objAttachment.Extension) && objAttachment.FileSize == 0 && !objAttachment.IsEmbeded)
                                        isValidAttachment = true;
                                    if (!isValidAttachment)
                                    {
                                        // STM attachments have no stored IDs, so IDs are generated
                                        // from the attachment's index. The same index must feed
                                        // both the attachment and its offset entry.
                                        objAttachment.Attachment_ID = new AttachmentID("", "", "", "", ObjectHolder.generateSTMAttachmentID(index));
                                        p_emailItem.Attachments.Add(objAttachment);

                                        //For AttachOffset
                                        AttachmentOffset attachOffset = new AttachmentOffset("", ObjectHolder.generateSTMAttachmentID(index), m_messageID, objAttachment.FileName);
                                        m_attachOffsetList.Add(attachOffset);
                                    }
                                }
                                else
                                    ObjectHolder.m_objLogFile.Info("Attachment object null");
                            }
                        }
                        // Recipient counts reuse noOfAttachments. A field that was null starts
                        // from an empty string, because concatenating null in C# yields just the
                        // other operands.
                        noOfAttachments = oChilkatConvert.NumBcc;
                        if (noOfAttachments > 0)
                        {
                            for (index = 0; index < noOfAttachments; index++)
                            {

                                // Addresses are joined with ';' and the final separator is
                                // trimmed. For example, a and b give "a;b". If the field already
                                // held a value, the new addresses are appended to it.
                                p_emailItem.BCC = p_emailItem.BCC + oChilkatConvert.GetBcc(index) + ";";
                            }
                            if (!string.IsNullOrEmpty(p_emailItem.BCC))
                                p_emailItem.BCC = p_emailItem.BCC.TrimEnd(';');
                        }
                        // CC is built the same way as BCC: entries are joined with ';' onto any
                        // existing value, and then the trailing separators are trimmed.
                        noOfAttachments = oChilkatConvert.NumCC;
                        if (noOfAttachments > 0)
                        {
                            for (index = 0; index < noOfAttachments; index++)
                            {
                                p_emailItem.CC = p_emailItem.CC + oChilkatConvert.GetCC(index) + ";";
                            }
                            if (!string.IsNullOrEmpty(p_emailItem.CC))
                                p_emailItem.CC = p_emailItem.CC.TrimEnd(';');
                        }
                        // To follows the same joining. Because TrimEnd removes every trailing ';',
                        // an empty last address disappears: entries "a" and "" give "a;;", which
                        // is stored as "a".
                        noOfAttachments = oChilkatConvert.NumTo;
                        if (noOfAttachments > 0)
                        {
                            for (index = 0; index < noOfAttachments; index++)
                            {
                                p_emailItem.To = p_emailItem.To + oChilkatConvert.GetTo(index) + ";";
                            }
                            if (!string.IsNullOrEmpty(p_emailItem.To))
                                p_emailItem.To = p_emailItem.To.TrimEnd(';');
                        }
                        //Set From Email if sender is not null
                        if (!string.IsNullOrEmpty(oChilkatConvert.From))
                        {
                            // Only the parsed address and display name are stored. The full From
                            // header serves only as the presence test above.
                            p_emailItem.SenderEmailAddress = oChilkatConvert.FromAddress;
                            p_emailItem.SenderName = oChilkatConvert.FromName;
                        }
                        // NUL characters are replaced with spaces so the subject string stays
                        // printable.
                        p_emailItem.Subject = oChilkatConvert.Subject.Replace('\0', ' ');
                        // Any exception while reading Size is ignored and the previous size is
                        // kept, so the rest of the message is still filled.
                        try
                        {
                            p_emailItem.Size = oChilkatConvert.Size;
                        }
                        catch (Exception ex)
                        {

                        }
                        // The plain-text and HTML bodies are stored independently when both exist;
                        // neither replaces the other.
                        if (oChilkatConvert.HasPlainTextBody())
                            p_emailItem.Body = oChilkatConvert.GetPlainTextBody();
                        if (oChilkatConvert.HasHtmlBody())
                        {
                            string html = null;
                            html = oChilkatConvert.GetHtmlBody();
                            // An empty HTML part stores nothing, so ByteArrHtmlBody keeps any
                            // earlier value.
                            if (!string.IsNullOrEmpty(html))
                            {
                                // Missing html tags are added so the stored body is always a
                                // complete document. The check is exact and case-sensitive, so
                                // "<HTML>" does not count.
                                if (!html.Contains("<html>"))
                                    html = "<html>" + html;
                                // For example, "<p>x</p>" becomes "<html><p>x</p></html>". A body
                                // that already has both tags is left as it is.
                                if (!html.Contains("</html>"))
                                    html = html + "</html>";
                                // The HTML text is stored as UTF-8 bytes in ByteArrHtmlBody, the
                                // same field the column branch fills from N1013, rather than as a
                                // string.
                                p_emailItem.ByteArrHtmlBody = new UTF8Encoding().GetBytes(html);
                            }
                        }
                        // The full raw header block of the parsed message is kept as the transport
                        // header.
                        p_emailItem.TransportMessageHeader = oChilkatConvert.Header;
                        // The temporary file is removed only on this branch, after everything has
                        // been read from it. The mapping branch leaves the file in place, and
                        // either way the path goes back to the caller.
                        if (File.Exists(eMLFilePath))
                            File.Delete(eMLFilePath);
                    }
                }
            }
            catch (Exception ex)
            {
            }
            // After an exception anywhere above, p_emailItem keeps whatever was filled before the
            // failure, and the path is still returned.
            return eMLFilePath;
        }

        /// <summary>
        /// Marks text for the demo reader: spaces become a fixed token and the reader GUID is
        /// appended. A null input is logged and null is returned.
        /// </summary>
        internal string AddStringsForDemoReader(string p_ReaderValue)
        {
            string s_ReaderValue = null;
            try
            {
                // A null argument throws here and is logged by the catch. For example, "a b"
                // becomes "aPrinoVex_Demob", and with a GUID text G appended the result is
                // "aPrinoVex_DemobG".
                p_ReaderValue = p_ReaderValue.Replace(" ", "PrinoVex_Demo");
                // The GUID is added by string concatenation, so a null value would add nothing.
                s_ReaderValue = p_ReaderValue + m_appVariables.m_ReaderGuid;
            }
            catch(Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return s_ReaderValue;
        }

        /// <summary>
        /// Sets the properties in a row of Msg Table, converts the MIME item to Mail item
        /// </summary>
        /// <param name="p_NameValue"></param>
        /// <param name="IsSubjectFound"></param>
        /// <param name="EmlPath"></param>
        /// <returns></returns>
        internal bool SetMessageTableFields(ref Dictionary<string, ArrayList> p_dictColVal, ref string p_strTableName, out string p_strEmlPath, ref Mail p_emailItem)
        {
            // Set to true only after every step has run. A stop request, or an exception that
            // escapes the per-column catches, leaves it false, though p_emailItem may already be
            // partly filled.
            bool isValid = false;
            // Holds the F6659 pointer text first, and is reused later for the date columns. An
            // empty value after the F6659 step selects the column-by-column branch.
            string strCellValue = "";
            p_strEmlPath = "";
            // ASCII decoding is used for the N827b body, so every byte above 0x7F comes out as
            // '?'.
            ASCIIEncoding asciiEncoding = new ASCIIEncoding();
            UnicodeEncoding unicodeEncoding = new UnicodeEncoding();
            ArrayList cellValue = null;

            ObjectHolder.m_objLogFile.Info("New 1");
            // A null dictionary returns before p_emailItem is touched, so not even the IPM class
            // is set.
            if (p_dictColVal == null)
            {
                ObjectHolder.m_objLogFile.Info("Dictionary is null in SetMessageTableFields()");
                return false;
            }


            try
            {
                // Every row is treated as a normal note. In the STM branch the mapping parser may
                // later replace p_emailItem, and this assignment was made on the object passed in.
                p_emailItem.m_objIPMClassType = IPMClassType.IPM_Note;
                // The F6659 text is parsed into the structure that Stm.ExtractEml uses to find
                // this message's MIME data in the STM file.
                if (p_dictColVal.ContainsKey("F6659"))
                {
                    cellValue = p_dictColVal["F6659"];
                    if (cellValue != null)
                    {
                        // Indexing [0] throws on an empty list. That exception reaches the outer
                        // catch, so the method returns false with nothing else read.
                        if (cellValue[0] != null)
                        {
                            // Binary cells are turned into uppercase hex without dashes. For
                            // example, {0x0A, 0x1F} becomes "0A1F".
                            if (cellValue[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                strCellValue = BitConverter.ToString((byte[])cellValue[0]).Replace("-", "");
                            else
                                strCellValue = cellValue[0].ToString();
                        }
                    }
                }

                // The STM branch needs both a pointer value and a configured STM path. A pointer
                // without a path sends the row to the column branch below.
                if (!string.IsNullOrEmpty(strCellValue) && !string.IsNullOrEmpty(m_appVariables.strStmPath))
                {
                    F6659 strutSTMProp = new F6659();
                    strutSTMProp.Init(strCellValue, m_appVariables);
                    byte[] emailData = null;
                    p_dictColVal.TryGetValue("T836e", out cellValue);
                    #region STM
                    // Cancellation is checked both before and after the STM read, which can be
                    // slow.
                    if (m_appVariables.isStopEventRaised) return false;
                    // Stm keeps its settings in a static field, so it is pointed at this worker's
                    // settings right before each extraction. Another worker with different
                    // settings changes what Stm sees.
                    Stm.m_appVariables = m_appVariables;
                    // ExtractEml returns the raw MIME bytes through emailData. If it yields null,
                    // CreateEml writes an empty file for the parse that follows.
                    Stm.ExtractEml(ref strutSTMProp, out emailData, m_appVariables.strStmPath);
                    if (m_appVariables.isStopEventRaised) return false;
                    // This is the only place that sets p_strEmlPath to a real file path; the
                    // column branch leaves it empty.
                    p_strEmlPath = ConvertEmlToEdbMsgObj(emailData, ref p_emailItem);
                    ObjectHolder.m_objLogFile.Info("Message In Stm!!!");
                    #endregion
                }
                else
                {
                    // Shared scratch text for the columns below. Each use assigns it before
                    // reading it, and the LZFU decode writes it through its out parameter.
                    string cellStringValue = "";
                    try
                    {
                        // N1013 is taken as the HTML body bytes. A byte array is used as is, and
                        // any other value is treated as hex text, so "3C62" becomes the bytes of
                        // "<b".
                        if (p_dictColVal.ContainsKey("N1013"))
                        {
                            ArrayList htmlData = null;
                            htmlData = null;
                            htmlData = p_dictColVal["N1013"];
                            if (htmlData[0] != null)
                            {
                                if (htmlData[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                    p_emailItem.ByteArrHtmlBody = (byte[])htmlData[0];
                                else
                                    p_emailItem.ByteArrHtmlBody = m_appVariables.m_objHelper.HexStringToByteArray(htmlData[0].ToString());
                            }
                        }
                    }
                    catch (Exception exec)
                    { }
                    //Html Body
                    try
                    {
                        // The body sources are tried in priority order: N1013 HTML bytes, then
                        // S1000, then N827b, then compressed RTF from N1009. Each later source is
                        // used only while no earlier one gave a body.
                        if (p_emailItem.ByteArrHtmlBody == null)
                        {
                            // S1000 is read only when N1013 gave no HTML bytes. It fills the plain
                            // Body, not the HTML field.
                            ArrayList htmlBody1 = null;
                            if (p_dictColVal.ContainsKey("S1000"))
                            {
                                htmlBody1 = p_dictColVal["S1000"];
                                if (htmlBody1[0] != null)
                                {
                                    // The full body text is written to the log at Info level, so a
                                    // large body makes a large log entry.
                                    ObjectHolder.m_objLogFile.Info("Ascii Html");
                                    ObjectHolder.m_objLogFile.Info(htmlBody1[0].ToString());
                                    //Html ByteArray
                                    if (htmlBody1[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                    {
                                        // A binary S1000 value is kept as hex text, not decoded.
                                        if (m_appVariables.isReaderDemo)
                                            p_emailItem.Body = m_appVariables.m_objHelper.AddStringsForDemoReader(BitConverter.ToString((byte[])htmlBody1[0]).Replace("-", ""));
                                        else
                                            p_emailItem.Body = BitConverter.ToString((byte[])htmlBody1[0]).Replace("-", "");
                                    }
                                    else
                                    {
                                        // In demo mode every body source goes through the helper's
                                        // AddStringsForDemoReader before it is stored. The same
                                        // applies to the subject, the RTF body and the transport
                                        // header.
                                        if (m_appVariables.isReaderDemo)
                                            p_emailItem.Body = m_appVariables.m_objHelper.AddStringsForDemoReader(htmlBody1[0].ToString());
                                        else
                                            p_emailItem.Body = htmlBody1[0].ToString();

                                    }
                                }
                            }
                        }
                    }
                    catch (Exception exec)
                    { }
                    try
                    {
                        // An empty string counts the same as null here, so an S1000 cell holding
                        // an empty string still lets N827b fill the body.
                        if (p_emailItem.ByteArrHtmlBody == null && (p_emailItem.Body == null || p_emailItem.Body == ""))
                        {
                            ArrayList htmlBody2 = null;
                            if (p_dictColVal.ContainsKey("N827b"))
                            {
                                htmlBody2 = p_dictColVal["N827b"];
                                if (htmlBody2[0] != null)
                                {
                                    try
                                    {
                                        byte[] arrHtmlBody = null;
                                        // Binary cells are used directly. Text is treated as hex
                                        // and converted by the helper.
                                        if (htmlBody2[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                            arrHtmlBody = (byte[])htmlBody2[0];
                                        else
                                            arrHtmlBody = m_appVariables.m_objHelper.HexStringToByteArray(htmlBody2[0].ToString());

                                        // A null conversion result leaves the body unset, so N1009
                                        // is tried next.
                                        if (arrHtmlBody != null)
                                        {
                                            if (m_appVariables.isReaderDemo)
                                                p_emailItem.Body = m_appVariables.m_objHelper.AddStringsForDemoReader(asciiEncoding.GetString(arrHtmlBody));
                                            else
                                                p_emailItem.Body = asciiEncoding.GetString(arrHtmlBody);
                                        }
                                        arrHtmlBody = null;
                                    }
                                    catch (Exception exec)
                                    { }

                                }
                            }
                        }
                    }
                    catch (Exception exec)
                    { }
                    //Html Body End
                    try
                    {
                        // N1009 is tried only when none of the HTML or text sources produced
                        // anything. Its result goes to RTFBody, which the later format step ranks
                        // above HTML and plain text.
                        if (p_emailItem.ByteArrHtmlBody == null && (p_emailItem.Body == null || p_emailItem.Body == ""))
                        {
                            ArrayList cellValueLZFU = null;
                            if (p_dictColVal.ContainsKey("N1009"))
                            {
                                cellValueLZFU = p_dictColVal["N1009"];
                                if (cellValueLZFU[0] != null)
                                {
                                    try
                                    {
                                        ObjectHolder.m_objLogFile.Info("RTF");
                                        byte[] arrLZFU = null;
                                        if (cellValueLZFU[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                            arrLZFU = (byte[])cellValueLZFU[0];
                                        else
                                            arrLZFU = m_appVariables.m_objHelper.HexStringToByteArray(cellValueLZFU[0].ToString());
                                        // This calls the static decoder of this class, not the
                                        // helper's code-page version used for rows with blobs. A
                                        // false result leaves RTFBody unset, and cellStringValue
                                        // is reset to null through the out parameter.
                                        if (LzfuDecoderVersion2(arrLZFU, out cellStringValue))
                                        {
                                            if (m_appVariables.isReaderDemo)
                                                p_emailItem.RTFBody = m_appVariables.m_objHelper.AddStringsForDemoReader(cellStringValue);
                                            else
                                                p_emailItem.RTFBody = cellStringValue;
                                        }

                                    }
                                    catch (Exception exec)
                                    { }
                                }
                            }
                        }
                    }
                    catch (Exception exec)
                    { }

                    //Subject
                    try
                    {
                        if (p_dictColVal.ContainsKey("S70"))
                        {
                            cellValue = p_dictColVal["S70"];
                            if (cellValue[0] != null)
                            {
                                // These checks read this worker's strSubject, not the mail's
                                // subject. They are skipped once the worker has a subject.
                                if (string.IsNullOrEmpty(strSubject))
                                {
                                    cellStringValue = cellValue[0].ToString();
                                    if (m_appVariables.isReaderDemo)
                                        p_emailItem.Subject = m_appVariables.m_objHelper.AddStringsForDemoReader(cellStringValue);
                                    else
                                        p_emailItem.Subject = cellStringValue;

                                    //To remove extra characters in the subject
                                    if (p_emailItem.Subject.Contains("\u0001"))
                                        p_emailItem.Subject = p_emailItem.Subject.Replace("\u0001", "");
                                    p_emailItem.Subject = p_emailItem.Subject.Replace('\0', ' ');
                                }
                            }
                        }
                    }
                    catch (Exception exec)
                    { }

                    //Size of the message
                    try
                    {
                        // This first Le08 read is skipped when the worker has a subject. Le08 is
                        // read again near the end without that test, so the later read decides the
                        // size whenever the value parses.
                        if (p_dictColVal.ContainsKey("Le08"))
                        {
                            cellValue = p_dictColVal["Le08"];
                            if (cellValue[0] != null)
                            {
                                if (string.IsNullOrEmpty(strSubject))
                                {
                                    cellStringValue = cellValue[0].ToString();                                    
                                    // Convert.ToInt32 throws on text that is not a whole number,
                                    // and the catch then leaves the size unchanged.
                                    p_emailItem.Size = Convert.ToInt32(cellStringValue);
                                }
                            }
                        }
                    }
                    catch (Exception exec)
                    { }

                    //Importance
                    try
                    {
                        ArrayList cellValueImpt = null;
                        // int.Parse throws on text such as "1.0". The catch then skips the whole
                        // importance step, so the mail keeps its existing importance and does not
                        // get the default of 1.
                        if (p_dictColVal.TryGetValue("L26", out cellValueImpt))
                        {
                            if (cellValueImpt[0] != null)
                            {
                                string s = cellValueImpt[0].ToString();
                                if (s != null && s != "")
                                {
                                    // The stored importance is one below the 0–2 scale, so it is
                                    // shifted up by one. For example, a stored 1 gives 2 (High).
                                    // Values outside the range fall back to L17 with the same
                                    // shift. A present but null L26 gives Normal.
                                    Importance = int.Parse(s);
                                    Importance++;
                                    if (Importance >= 0 && Importance <= 2)
                                        p_emailItem.Importance = Importance;
                                    else
                                    {
                                        // Example of the fallback: L26 = 4 gives 5, which is out
                                        // of range, so L17 = 0 is tried and gives 1. If L17 is
                                        // also absent, null, empty or out of range, the mail keeps
                                        // its earlier importance.
                                        if (p_dictColVal.TryGetValue("L17", out cellValueImpt))
                                        {
                                            if (cellValueImpt[0] != null)
                                            {
                                                s = cellValueImpt[0].ToString();
                                                if (s != null && s != "")
                                                {
                                                    Importance = int.Parse(s);
                                                    Importance++;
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
                    catch (Exception exec)
                    { }


                    // Flag Status

                    try
                    {
                        ArrayList cellValueFlagStatus = null;
                        // The flag-status columns are read in sequence, so the last one present
                        // wins.
                        if (p_dictColVal.TryGetValue("L8076", out cellValueFlagStatus))
                        {
                            if (cellValueFlagStatus[0] != null)
                            {
                                cellStringValue = cellValueFlagStatus[0].ToString();
                                if (!string.IsNullOrEmpty(cellStringValue))
                                {
                                    // int.Parse throws on non-numeric text. Each flag column has
                                    // its own try, so one bad column does not stop the others.
                                    p_emailItem.FlagStatus = int.Parse(cellStringValue);
                                }
                            }
                        }
                    }
                    catch (Exception exec)
                    { }

                    try
                    {
                        ArrayList cellValueFlagStatus = null;
                        // L80cb replaces the value taken from L8076 whenever both are present and
                        // parse.
                        if (p_dictColVal.TryGetValue("L80cb", out cellValueFlagStatus))
                        {
                            if (cellValueFlagStatus[0] != null)
                            {
                                cellStringValue = cellValueFlagStatus[0].ToString();
                                if (!string.IsNullOrEmpty(cellStringValue))
                                {
                                    p_emailItem.FlagStatus = int.Parse(cellStringValue);
                                }
                            }
                        }
                    }
                    catch (Exception exec)
                    { }
                    try
                    {
                        ArrayList cellValueFlagStatus = null;
                        // L8120 replaces any flag status read from the two columns before it.
                        if (p_dictColVal.TryGetValue("L8120", out cellValueFlagStatus))
                        {
                            if (cellValueFlagStatus[0] != null)
                            {
                                cellStringValue = cellValueFlagStatus[0].ToString();
                                if (!string.IsNullOrEmpty(cellStringValue))
                                {
                                    p_emailItem.FlagStatus = int.Parse(cellStringValue);
                                }
                            }
                        }
                    }
                    catch (Exception exec)
                    { }
                    try
                    {
                        ArrayList cellValueFlagStatus = null;
                        // L8146 is the last numeric flag column read, so its value wins over the
                        // other three.
                        if (p_dictColVal.TryGetValue("L8146", out cellValueFlagStatus))
                        {
                            if (cellValueFlagStatus[0] != null)
                            {
                                cellStringValue = cellValueFlagStatus[0].ToString();
                                if (!string.IsNullOrEmpty(cellStringValue))
                                {
                                    p_emailItem.FlagStatus = int.Parse(cellStringValue);
                                }
                            }
                        }
                    }
                    catch (Exception exec)
                    { }

                    try
                    {
                        ArrayList cellValueFlagStatus = null;
                        // Any other text, such as "Flagged", leaves FlagRequest unchanged. The
                        // stored text keeps its original letter case, for example "follow up".
                        if (p_dictColVal.TryGetValue("S8027", out cellValueFlagStatus))
                        {
                            if (cellValueFlagStatus[0] != null)
                            {
                                cellStringValue = cellValueFlagStatus[0].ToString();
                                if (!string.IsNullOrEmpty(cellStringValue))
                                {
                                    // Only a "Follow up" request, in any letter case, is kept.
                                    if (cellStringValue.ToUpper() == "FOLLOW UP")
                                    {
                                        p_emailItem.FlagRequest = cellStringValue;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception exec)
                    { }
                    try
                    {
                        ArrayList cellValueFlagStatus = null;
                        // S802a is read after S8027, and overwrites it when it also reads Follow
                        // up. A different S802a text leaves the S8027 value in place.
                        if (p_dictColVal.TryGetValue("S802a", out cellValueFlagStatus))
                        {
                            if (cellValueFlagStatus[0] != null)
                            {
                                cellStringValue = cellValueFlagStatus[0].ToString();
                                if (!string.IsNullOrEmpty(cellStringValue))
                                {
                                    if (cellStringValue.ToUpper() == "FOLLOW UP")
                                    {
                                        p_emailItem.FlagRequest = cellStringValue;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception exec)
                    { }


                    //Attachments
                    try
                    {
                        // N67b3 lists the attachment IDs of this message.
                        // EdbAttachment.GetAttachmentIds splits its text into those IDs.
                        if (p_dictColVal.ContainsKey("N67b3"))
                        {
                            ArrayList cellValueAtt = null;
                            cellValueAtt = p_dictColVal["N67b3"];
                            if (cellValueAtt[0] != null)
                            {
                                ObjectHolder.m_objLogFile.Info("N67b3 attachments");
                                cellStringValue = cellValueAtt[0].ToString();
                                string[] aAttachIds = null;
                                // When parsing fails or yields no IDs, Attachments and
                                // m_attachOffsetList keep their previous contents.
                                if (EdbAttachment.GetAttachmentIds(cellStringValue, out aAttachIds))
                                {
                                    if (aAttachIds != null)
                                    {
                                        if (aAttachIds != null && aAttachIds.Length > 0)
                                        {
                                            // Both lists are replaced before the loop, so entries
                                            // left from an earlier message are discarded.
                                            m_attachOffsetList = new ArrayList();
                                            p_emailItem.Attachments = new ArrayList();
                                            ObjectHolder.m_objLogFile.Info("Attachment cnt " + aAttachIds.Length);
                                            for (int i = 0; i < aAttachIds.Length; i++)
                                            {
                                                // A stop request during the loop returns false at
                                                // once. The attachments collected so far stay on
                                                // p_emailItem and in m_attachOffsetList.
                                                if (m_appVariables.isStopEventRaised) return false;
                                                Attachment objAttachment = null;
                                                // Rows from the "Msg" table look up attachments
                                                // under the fixed name "1-23". Other tables use
                                                // their own name.
                                                if (p_strTableName == "Msg")
                                                    EdbAttachment.GetAttachment(aAttachIds[i], false, "1-23", out objAttachment, m_appVariables);
                                                else
                                                    EdbAttachment.GetAttachment(aAttachIds[i], false, p_strTableName, out objAttachment, m_appVariables);
                                                ObjectHolder.m_objLogFile.Info("Attachment Table " + p_strTableName);
                                                // A lookup that yields null is logged and skipped,
                                                // so the lists can end up shorter than the ID array.
                                                if (objAttachment != null)
                                                {
                                                    //Sanity check
                                                    bool isValidAttachment = false;
                                                    if (objAttachment.AsArray == null && string.IsNullOrEmpty(objAttachment.FileName) && string.IsNullOrEmpty(objAttachment.Extension) && objAttachment.FileSize == 0 && !objAttachment.IsEmbeded)
                                                        isValidAttachment = true;
                                                    if (!isValidAttachment)
                                                    {
                                                        // Only the last slot of AttachmentID is filled, with
                                                        // the ID exactly as read from N67b3.
                                                        objAttachment.Attachment_ID = new AttachmentID("", "", "", "", aAttachIds[i]);
                                                        p_emailItem.Attachments.Add(objAttachment);
                                                        // The offset records p_strTableName even for "Msg"
                                                        // rows, whose lookup used "1-23".
                                                        AttachmentOffset attachOffset = new AttachmentOffset(p_strTableName, aAttachIds[i], m_messageID, objAttachment.FileName);
                                                        m_attachOffsetList.Add(attachOffset);
                                                    }
                                                }
                                                else
                                                    ObjectHolder.m_objLogFile.Info("Attachment object null");
                                            }
                                            ObjectHolder.m_objLogFile.Info("Return from attachment");
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception exec)
                    { }

                    // T836e gives the first date. long.Parse throws on non-numeric text and
                    // FromFileTime throws on a value it cannot convert; either way the catch logs
                    // it and both dates keep their earlier values.
                    if (p_dictColVal.TryGetValue("T836e", out cellValue))
                    {
                        try
                        {
                            if (cellValue[0] != null)
                            {
                                strCellValue = cellValue[0].ToString();
                                // FromFileTime converts to local time. Received is copied from
                                // sent here, and both are later overwritten by T39 and Te06 when
                                // those are present.
                                p_emailItem.SentOn = DateTime.FromFileTime(long.Parse(strCellValue));
                                p_emailItem.ReceivedDateTime = p_emailItem.SentOn;
                                // A year starting with "8" is only logged; the date is kept.
                                if (p_emailItem.SentOn.Year.ToString().StartsWith("8"))
                                {
                                    ObjectHolder.m_objLogFile.Info("wrong date");
                                }
                                else
                                {
                                    ObjectHolder.m_objLogFile.Info("date");
                                }
                            }
                        }
                        catch (Exception exec)
                        {
                            // The log line prints this worker's own SentOn property, not the
                            // mail's.
                            ObjectHolder.m_objLogFile.Info(exec.Message);
                            ObjectHolder.m_objLogFile.Info("Sent on " + SentOn);
                        }
                    }


                    //recipient code
                    if (p_dictColVal.ContainsKey("N67b4"))
                    {
                        try
                        {
                            ArrayList cellValueTo = null;
                            cellValueTo = p_dictColVal["N67b4"];
                            // Binary values are turned into uppercase hex text without dashes
                            // before the recipient parser sees them.
                            if (cellValueTo[0] != null)
                            {
                                if (cellValueTo[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                    cellStringValue = BitConverter.ToString((byte[])cellValueTo[0]).Replace("-", "");
                                else
                                    cellStringValue = cellValueTo[0].ToString();
                                // A recipient value that starts with "0000" or is empty is
                                // ignored.
                                if (!cellStringValue.StartsWith("0000") && cellStringValue != "")
                                {
                                    // The mail is passed by reference, so the recipient parser
                                    // works on it directly.
                                    EdbRecipient.GetRecepients(cellStringValue, ref p_emailItem, m_appVariables);
                                }
                            }
                        }
                        catch (Exception exec)
                        { }
                    }

                    //sender code for nickname
                    //This is for nick name
                    try
                    {
                        // These hold the worker's From values. strSenderName is non-empty only
                        // when From was set, which guards the From.strName access in the fallback
                        // branch below.
                        string strSenderName = "";
                        string strSenderEmail = "";
                        // The values from this worker's From recipient are the first choice. They
                        // are then replaced by the sender decoded from N67b6, or from N67b5 when
                        // N67b6 is empty or reads "NULL".
                        if (From != null)
                        {
                            strSenderName = From.strName;
                            p_emailItem.SenderName = strSenderName;
                            strSenderEmail = From.strEmail;
                            p_emailItem.SenderEmailAddress = strSenderEmail;
                        }
                        // This block runs only when at least one sender column exists. Otherwise
                        // the From values copied above remain the sender.
                        if (p_dictColVal.ContainsKey("N67b6") || p_dictColVal.ContainsKey("N67b5"))
                        {
                            ArrayList cellValueFrom = null;
                            if (p_dictColVal.ContainsKey("N67b6"))
                                cellValueFrom = p_dictColVal["N67b6"];
                            // If only N67b5 exists, cellValueFrom is still null here and the
                            // exception skips the whole sender block.
                            if (!(cellValueFrom[0] != null && !string.IsNullOrEmpty(cellValueFrom[0].ToString())) || cellValueFrom[0].ToString().ToUpper() == "NULL")
                            {
                                // N67b5 replaces N67b6 when N67b6 is null, empty, or the text
                                // "NULL" in any letter case.
                                if (p_dictColVal.ContainsKey("N67b5"))
                                    cellValueFrom = p_dictColVal["N67b5"];
                            }
                            if (cellValueFrom[0] != null)
                            {
                                EdbRecipient objRecepient = null;
                                ArrayList cellValuecoe = null;
                                // The raw sender value is logged before it is decoded.
                                ObjectHolder.m_objLogFile.Info(cellValueFrom[0].ToString());
                                byte[] fromValue = null;
                                if (cellValueFrom[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                    fromValue = (byte[])cellValueFrom[0];
                                else
                                    fromValue = m_appVariables.m_objHelper.HexStringToByteArray(cellValueFrom[0].ToString());


                                // Without an L3fde column the code page stays as it is.
                                p_dictColVal.TryGetValue("L3fde", out cellValuecoe);
                                if (cellValuecoe != null)
                                {
                                    if (cellValuecoe[0] != null)
                                    {
                                        // int.Parse throws on a non-numeric L3fde value. That
                                        // exits the whole sender block, so neither the decoded
                                        // sender nor the NUL trim below is applied.
                                        p_emailItem.InternetCodepage = int.Parse(cellValuecoe[0].ToString());
                                    }
                                }

                                // The sender is decoded with the mail's current code page, which
                                // L3fde may just have changed. When decoding fails, the From
                                // values set above stay.
                                if (N67b6.GetFromValueWithCodePage(fromValue, out objRecepient, p_emailItem.InternetCodepage))
                                {
                                    // Everything from the last '<' to the end is cut. "u@h <x>"
                                    // becomes "u@h " with a trailing space; it contains '@', so it
                                    // replaces the address. "Name <u@h>" becomes "Name ", which
                                    // has no '@', so the address stays as decoded.
                                    string strReciepientName = objRecepient.strEmail;
                                    if (strReciepientName.Contains("<"))
                                    {
                                        int iIndex = strReciepientName.LastIndexOf('<');
                                        // iIndex becomes the number of characters from the last
                                        // '<' to the end, which is the count Remove needs.
                                        iIndex = strReciepientName.Length - iIndex;
                                        strReciepientName = strReciepientName.Remove(strReciepientName.LastIndexOf('<'), iIndex);
                                        if (strReciepientName.Contains("@"))
                                            objRecepient.strEmail = strReciepientName;
                                    }

                                    string smtpAddress = "";
                                    string exchasngeNickname = "";
                                    string senderNickname;


                                    // The nickname is the decoded display name, compared in upper
                                    // case, so "sales" is looked up as "SALES". A null name would
                                    // throw at ToUpper and end the block.
                                    senderNickname = objRecepient.strName;
                                    // The nickname is looked up, in upper case, in the configured
                                    // mappings. Mapping 1 supplies the address. Mapping 2 supplies
                                    // the address, with the display name taken from mapping 3.
                                    if (m_appVariables.fromFieldMapping_1 != null && m_appVariables.fromFieldMapping_1.TryGetValue(senderNickname.ToUpper(), out smtpAddress))
                                    {
                                        // Mapping 1 keeps the decoded display name and swaps in
                                        // the mapped address.
                                        p_emailItem.SenderName = objRecepient.strName;
                                        p_emailItem.SenderEmailAddress = smtpAddress;
                                    }
                                    else if (m_appVariables.fromFieldMapping_2 != null && m_appVariables.fromFieldMapping_2.TryGetValue(senderNickname.ToUpper(), out smtpAddress))
                                    {
                                        m_appVariables.fromFieldMapping_3.TryGetValue(senderNickname.ToUpper(), out exchasngeNickname);
                                        p_emailItem.SenderName = exchasngeNickname;
                                        p_emailItem.SenderEmailAddress = smtpAddress;
                                    }
                                    else
                                    {
                                        // With no mapping match, the decoded address is used as
                                        // the display name whenever it is not empty, so the name
                                        // field holds the address rather than the decoded name.
                                        if (objRecepient.strEmail != "") p_emailItem.SenderName = objRecepient.strEmail;
                                        else p_emailItem.SenderName = objRecepient.strName;
                                        p_emailItem.SenderEmailAddress = objRecepient.strEmail;
                                        if (strSenderName != "" && strSenderName != From.strName)
                                            p_emailItem.SenderName = strSenderName;
                                    }
                                }
                            }
                        }
                        // Trim('\0') strips NULs only at both ends of the chosen name; NULs inside
                        // it stay.
                        if (!string.IsNullOrEmpty(p_emailItem.SenderName))
                            p_emailItem.SenderName = p_emailItem.SenderName.Trim('\0');
                    }
                    catch (Exception exec)
                    { }
                    //From field - exact email address-start here
                    if (string.IsNullOrEmpty(p_emailItem.SenderEmailAddress) && p_dictColVal.ContainsKey("N67b5"))
                    {
                        // This second pass runs only when the block above left no sender address.
                        // It decodes N67b5 directly and does not consult N67b6.
                        try
                        {
                            string strFrmNick = "";
                            string strFromSender = "";
                            ArrayList cellValue1 = null;
                            cellValue1 = p_dictColVal["N67b5"];
                            EdbRecipient objRecepient1 = null;

                            byte[] fromValue1 = null;
                            // A null N67b5 value throws at this type check, and the catch skips
                            // the pass.
                            if (cellValue1[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                fromValue1 = (byte[])cellValue1[0];
                            else
                                fromValue1 = m_appVariables.m_objHelper.HexStringToByteArray(cellValue1[0].ToString());


                            if (cellValue1[0] != null)
                            {
                                // This pass uses the code page the first pass took from L3fde, or
                                // the mail's earlier value.
                                if (N67b6.GetFromValueWithCodePage(fromValue1, out objRecepient1, p_emailItem.InternetCodepage))
                                {
                                    string strReciepientName = objRecepient1.strEmail;
                                    if (strReciepientName.Contains("<"))
                                    {
                                        int iIndex = strReciepientName.LastIndexOf('<');
                                        iIndex = strReciepientName.Length - iIndex;
                                        strReciepientName = strReciepientName.Remove(strReciepientName.LastIndexOf('<'), iIndex);
                                        if (strReciepientName.Contains("@"))
                                            objRecepient1.strEmail = strReciepientName;
                                    }

                                    string smtpAddress = "";
                                    string exchasngeNickname = "";

                                    strFromSender = objRecepient1.strName;
                                    // The mapping lookups and the fallback here follow the same
                                    // rules as in the first pass.
                                    if (m_appVariables.fromFieldMapping_1 != null && m_appVariables.fromFieldMapping_1.TryGetValue(strFromSender.ToUpper(), out smtpAddress))
                                    {
                                        p_emailItem.SenderName = objRecepient1.strName;
                                        p_emailItem.SenderEmailAddress = smtpAddress;
                                    }
                                    else if (m_appVariables.fromFieldMapping_2 != null && m_appVariables.fromFieldMapping_2.TryGetValue(strFromSender.ToUpper(), out smtpAddress))
                                    {
                                        m_appVariables.fromFieldMapping_3.TryGetValue(strFromSender.ToUpper(), out exchasngeNickname);
                                        p_emailItem.SenderName = exchasngeNickname;
                                        p_emailItem.SenderEmailAddress = smtpAddress;
                                    }
                                    else
                                    {
                                        
                                        if (objRecepient1.strEmail != "") p_emailItem.SenderName = objRecepient1.strEmail;
                                        else p_emailItem.SenderName = objRecepient1.strName;
                                        p_emailItem.SenderEmailAddress = objRecepient1.strEmail;
                                        if (strFrmNick != "" && strFrmNick != From.strName)
                                            p_emailItem.SenderName = strFrmNick;
                                    }

                                }
                            }
                        }
                        catch (Exception exec)
                        { }
                    }
                    //from field - Ended here

                    if (p_dictColVal.TryGetValue("T39", out cellValue))
                    {
                        // T39 overrides the sent time taken from T836e, but leaves
                        // ReceivedDateTime as T836e set it.
                        try
                        {
                            if (cellValue[0] != null)
                            {
                                strCellValue = cellValue[0].ToString();
                                p_emailItem.SentOn = DateTime.FromFileTime(long.Parse(strCellValue));
                            }
                        }
                        catch (Exception exec)
                        {
                            ObjectHolder.m_objLogFile.Info(exec.Message);
                        }
                    }
                    // Te06 overrides only the received time. A row with T836e, T39 and Te06
                    // therefore ends with the sent time from T39 and the received time from Te06.
                    if (p_dictColVal.TryGetValue("Te06", out cellValue))
                    {
                        try
                        {
                            if (cellValue[0] != null)
                            {
                                strCellValue = cellValue[0].ToString();
                                p_emailItem.ReceivedDateTime = DateTime.FromFileTime(long.Parse(strCellValue));
                            }
                        }
                        catch (Exception exec)
                        {
                            ObjectHolder.m_objLogFile.Info(exec.Message);
                        }
                    }
                    // MS8003 is stored as raw text. MS80db below replaces it when present.
                    if (p_dictColVal.TryGetValue("MS8003", out cellValue))
                    {
                        try
                        {
                            if (cellValue[0] != null)
                                p_emailItem.Categories = cellValue[0].ToString();
                        }
                        catch (Exception exec)
                        {

                        }
                    }
                    // MS80db is read after MS8003, so it wins whenever its value is not null.
                    if (p_dictColVal.TryGetValue("MS80db", out cellValue))
                    {
                        try
                        {
                            if (cellValue[0] != null)
                            {
                                // A value starting with one of these control characters is a
                                // packed multi-value string with an offset table. Any other value
                                // is taken as plain text.
                                if (cellValue[0].ToString().StartsWith("\f") ||
                                    cellValue[0].ToString().StartsWith("\n") ||
                                    cellValue[0].ToString().StartsWith("\b"))
                                    p_emailItem.Categories = ParseCategoryString(cellValue[0].ToString());
                                else
                                    p_emailItem.Categories = cellValue[0].ToString();
                            }
                        }
                        catch (Exception exec)
                        {

                        }
                    }
                    // This second Le08 read has no subject test and runs after the first one, so
                    // its value is final whenever it parses.
                    if (p_dictColVal.TryGetValue("Le08", out cellValue))
                    {
                        try
                        {
                            if (cellValue[0] != null)
                                p_emailItem.Size = Int32.Parse(cellValue[0].ToString());
                        }
                        catch (Exception exec)
                        {

                        }
                    }
                    if (p_dictColVal.TryGetValue("S7d", out cellValue))
                    {
                        try
                        {
                            if (cellValue[0] != null)
                                if (m_appVariables.isReaderDemo)
                                    p_emailItem.TransportMessageHeader = m_appVariables.m_objHelper.AddStringsForDemoReader(cellValue[0].ToString());
                                else
                                    p_emailItem.TransportMessageHeader = cellValue[0].ToString();
                        }
                        catch (Exception exec)
                        {
                            ObjectHolder.m_objLogFile.Info(exec.Message);
                            ObjectHolder.m_objLogFile.Info("TransportMessageHeader " + SentOn);
                        }
                    }
                }
                // The body format follows the first body found, with priority RTF, then HTML, then
                // plain text.
                if (!string.IsNullOrEmpty(p_emailItem.RTFBody))
                    p_emailItem.BodyFormat = (int)Mail.MailBodyFormat.olFormatRichText;
                else if (!string.IsNullOrEmpty(p_emailItem.HTMLBody) || p_emailItem.ByteArrHtmlBody != null)
                    p_emailItem.BodyFormat = (int)Mail.MailBodyFormat.olFormatHTML;
                else if (!string.IsNullOrEmpty(p_emailItem.Body) || !string.IsNullOrEmpty(p_emailItem.BodyPrefix))
                    p_emailItem.BodyFormat = (int)Mail.MailBodyFormat.olFormatPlain;

                // Reached from both branches. In the STM branch only the pointer, extraction and
                // body-format steps ran before this point.
                isValid = true;
            }
            catch (Exception ex)
            {
                // Errors outside the per-column catches, such as an empty F6659 list, are logged
                // here, and the method returns false.
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);

            }
            ObjectHolder.m_objLogFile.Info("Return from SetMessageTableFields");
            return isValid;
        }

        /// <summary>
        /// Splits a packed multi-value category string. Its UTF-16 bytes start with a table of
        /// UInt16 byte offsets, one per category, and the first offset divided by 2 gives the
        /// number of entries. For example, offsets 4 and 10 give two categories: bytes 4–9 and
        /// bytes 10 to the end, each followed by "; ".
        /// </summary>
        internal static string ParseCategoryString(string p_strCategory)
        {
            string strCategory = string.Empty;
            System.Collections.Generic.List<int> lstIndex = null;
            try
            {
                // Encoding.Unicode is UTF-16 little-endian, so each character takes two bytes and
                // the offsets count bytes of this array. An empty string gives an empty array, the
                // first read throws, and the result is empty.
                byte[] arrTemp = System.Text.Encoding.Unicode.GetBytes(p_strCategory);
                // Any malformed offset throws inside the loop. The categories gathered so far are
                // then returned.
                int count = BitConverter.ToInt16(arrTemp, 0) / 2;
                lstIndex = new System.Collections.Generic.List<int>(count);
                // Offset i sits at byte 2 * i. Offsets are read as signed 16-bit values, so one
                // above 32767 turns negative and the GetString call then throws.
                for (int i = 0; i < count; i++)
                    lstIndex.Add(BitConverter.ToInt16(arrTemp, sizeof(UInt16) * i));

                // Each entry runs up to the next offset, and the last runs to the end of the
                // array. A first offset of 0 or 1 gives a count of 0 and an empty result.
                for (int i = 0; i < lstIndex.Count; i++)
                    if (i == lstIndex.Count - 1)
                        strCategory += System.Text.Encoding.Unicode.GetString(arrTemp, lstIndex[i], arrTemp.Length - lstIndex[i]) + "; ";
                    else
                        strCategory += System.Text.Encoding.Unicode.GetString(arrTemp, lstIndex[i], lstIndex[i + 1] - lstIndex[i]) + "; ";
            }

            catch (Exception exec)
            {
                ObjectHolder.m_objLogFile.Error(exec.Message);
                ObjectHolder.m_objLogFile.Error(exec.StackTrace);
            }

            // The result keeps a trailing "; " after the last category.
            return strCategory;
        }

        /// <summary>
        /// Sets the properties in a row of Msg Table read from the log records
        /// </summary>
        /// <param name="p_NameValue"></param>
        /// <param name="IsSubjectFound"></param>
        /// <param name="EmlPath"></param>
        /// <returns></returns>
        internal bool SetMessageTableLogFields(ref Dictionary<string, ArrayList> p_dictColVal, ref string p_strTableName, out string p_strEmlPath, ref Mail p_emailItem, LogRecordParams p_objLogRecordParams)
        {
            // Mirrors SetMessageTableFields for rows rebuilt from log records, with no STM
            // extraction. A row with an F6659 pointer and a configured STM path skips every column
            // below and returns true with only the IPM class set.
            bool isValid = false;
            string strCellValue = "";
            p_strEmlPath = "";
            ASCIIEncoding asciiEncoding = new ASCIIEncoding();
            UnicodeEncoding unicodeEncoding = new UnicodeEncoding();
            ArrayList cellValue = null;

            ObjectHolder.m_objLogFile.Info("New 1");
            if (p_dictColVal == null)
            {
                ObjectHolder.m_objLogFile.Info("Dictionary is null in SetMessageTableFields()");
                return false;
            }
            

            try
            {
                p_emailItem.m_objIPMClassType = IPMClassType.IPM_Note;
                if (p_dictColVal.ContainsKey("F6659"))
                {
                    cellValue = p_dictColVal["F6659"];
                    if (cellValue != null)
                    {
                        if (cellValue[0] != null)
                        {
                            if (cellValue[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                strCellValue = BitConverter.ToString((byte[])cellValue[0]).Replace("-", "");
                            else
                                strCellValue = cellValue[0].ToString();
                        }
                    }
                }

                // Columns are read only when the row has no STM pointer or no STM path is
                // configured.
                if (string.IsNullOrEmpty(strCellValue) || string.IsNullOrEmpty(m_appVariables.strStmPath))
                {
                    string cellStringValue = "";
                    try
                    {
                        // The body sources follow the same order as in SetMessageTableFields:
                        // N1013, S1000, N827b, then N1009.
                        if (p_dictColVal.ContainsKey("N1013"))
                        {
                            ArrayList htmlData = null;
                            htmlData = null;
                            htmlData = p_dictColVal["N1013"];
                            if (htmlData[0] != null)
                            {
                                if (htmlData[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                    p_emailItem.ByteArrHtmlBody = (byte[])htmlData[0];
                                else
                                    p_emailItem.ByteArrHtmlBody = m_appVariables.m_objHelper.HexStringToByteArray(htmlData[0].ToString());
                            }
                        }
                    }
                    catch (Exception exec)
                    { }
                    //Html Body
                    try
                    {
                        if (p_emailItem.ByteArrHtmlBody == null)
                        {
                            ArrayList htmlBody1 = null;
                            if (p_dictColVal.ContainsKey("S1000"))
                            {
                                htmlBody1 = p_dictColVal["S1000"];
                                if (htmlBody1[0] != null)
                                {
                                    ObjectHolder.m_objLogFile.Info("Ascii Html");
                                    ObjectHolder.m_objLogFile.Info(htmlBody1[0].ToString());
                                    //Html ByteArray
                                    if (htmlBody1[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                    {
                                        if (m_appVariables.isReaderDemo)
                                            p_emailItem.Body = m_appVariables.m_objHelper.AddStringsForDemoReader(BitConverter.ToString((byte[])htmlBody1[0]).Replace("-", ""));
                                        else
                                            p_emailItem.Body = BitConverter.ToString((byte[])htmlBody1[0]).Replace("-", "");
                                    }
                                    else
                                    {
                                        if (m_appVariables.isReaderDemo)
                                            p_emailItem.Body = m_appVariables.m_objHelper.AddStringsForDemoReader(htmlBody1[0].ToString());
                                        else
                                            p_emailItem.Body = htmlBody1[0].ToString();

                                    }
                                }
                            }
                        }
                    }
                    catch (Exception exec)
                    { }
                    try
                    {
                        if (p_emailItem.ByteArrHtmlBody == null && (p_emailItem.Body == null || p_emailItem.Body == ""))
                        {
                            ArrayList htmlBody2 = null;
                            if (p_dictColVal.ContainsKey("N827b"))
                            {
                                htmlBody2 = p_dictColVal["N827b"];
                                if (htmlBody2[0] != null)
                                {
                                    try
                                    {
                                        byte[] arrHtmlBody = null;
                                        if (htmlBody2[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                            arrHtmlBody = (byte[])htmlBody2[0];
                                        else
                                            arrHtmlBody = m_appVariables.m_objHelper.HexStringToByteArray(htmlBody2[0].ToString());

                                        if (arrHtmlBody != null)
                                        {
                                            if (m_appVariables.isReaderDemo)
                                                p_emailItem.Body = m_appVariables.m_objHelper.AddStringsForDemoReader(asciiEncoding.GetString(arrHtmlBody));
                                            else
                                                p_emailItem.Body = asciiEncoding.GetString(arrHtmlBody);
                                        }
                                        arrHtmlBody = null;
                                    }
                                    catch (Exception exec)
                                    { }

                                }
                            }
                        }
                    }
                    catch (Exception exec)
                    { }
                    //Html Body End
                    try
                    {
                        if (p_emailItem.ByteArrHtmlBody == null && (p_emailItem.Body == null || p_emailItem.Body == ""))
                        {
                            ArrayList cellValueLZFU = null;
                            if (p_dictColVal.ContainsKey("N1009"))
                            {
                                cellValueLZFU = p_dictColVal["N1009"];
                                if (cellValueLZFU[0] != null)
                                {
                                    try
                                    {
                                        ObjectHolder.m_objLogFile.Info("RTF");
                                        byte[] arrLZFU = null;
                                        if (cellValueLZFU[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                            arrLZFU = (byte[])cellValueLZFU[0];
                                        else
                                            arrLZFU = m_appVariables.m_objHelper.HexStringToByteArray(cellValueLZFU[0].ToString());
                                        // As in the table variant, a decode failure leaves RTFBody
                                        // unset.
                                        if (LzfuDecoderVersion2(arrLZFU, out cellStringValue))
                                        {
                                            if (m_appVariables.isReaderDemo)
                                                p_emailItem.RTFBody = m_appVariables.m_objHelper.AddStringsForDemoReader(cellStringValue);
                                            else
                                                p_emailItem.RTFBody = cellStringValue;
                                        }

                                    }
                                    catch (Exception exec)
                                    { }
                                }
                            }
                        }
                    }
                    catch (Exception exec)
                    { }

                    //Subject
                    try
                    {
                        if (p_dictColVal.ContainsKey("S70"))
                        {
                            cellValue = p_dictColVal["S70"];
                            if (cellValue[0] != null)
                            {
                                // The subject and the size are again skipped when the worker
                                // already has a subject.
                                if (string.IsNullOrEmpty(strSubject))
                                {
                                    // Unlike the table variant, control character 1 is not removed
                                    // here; only NUL is replaced with a space.
                                    cellStringValue = cellValue[0].ToString();
                                    if (m_appVariables.isReaderDemo)
                                        p_emailItem.Subject = m_appVariables.m_objHelper.AddStringsForDemoReader(cellStringValue);
                                    else
                                        p_emailItem.Subject = cellStringValue;

                                    //To remove extra characters in the subject
                                    p_emailItem.Subject = p_emailItem.Subject.Replace('\0', ' ');
                                }
                            }
                        }
                    }
                    catch (Exception exec)
                    { }

                    //Size of the message
                    try
                    {
                        // Le08 is read only here in this method, so when the worker has a subject
                        // the size is never taken from the row.
                        if (p_dictColVal.ContainsKey("Le08"))
                        {
                            cellValue = p_dictColVal["Le08"];
                            if (cellValue[0] != null)
                            {
                                if (string.IsNullOrEmpty(strSubject))
                                {
                                    cellStringValue = cellValue[0].ToString();
                                    p_emailItem.Size = Convert.ToInt32(cellStringValue);
                                }
                            }
                        }
                    }
                    catch (Exception exec)
                    { }

                    //Importance
                    try
                    {
                        ArrayList cellValueImpt = null;
                        if (p_dictColVal.TryGetValue("L26", out cellValueImpt))
                        {
                            if (cellValueImpt[0] != null)
                            {
                                string s = cellValueImpt[0].ToString();
                                if (s != null && s != "")
                                {
                                    Importance = int.Parse(s);
                                    Importance++;
                                    // There is no L17 fallback here. A shifted value outside 0 to
                                    // 2, for example a stored 3 giving 4, leaves the mail's
                                    // importance unchanged.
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
                    catch (Exception exec)
                    { }


                    // Flag Status
                  
                    try
                    {
                        ArrayList cellValueFlagStatus = null;
                        // The flag columns override each other in the same order as in the table
                        // variant, with L8146 last.
                        if (p_dictColVal.TryGetValue("L8076", out cellValueFlagStatus))
                        {
                            if (cellValueFlagStatus[0] != null)
                            {
                                cellStringValue = cellValueFlagStatus[0].ToString();
                                if (!string.IsNullOrEmpty(cellStringValue))
                                {
                                    p_emailItem.FlagStatus = int.Parse(cellStringValue);
                                }
                            }
                        }
                    }
                    catch (Exception exec)
                    { }

                    try
                    {
                        ArrayList cellValueFlagStatus = null;
                        if (p_dictColVal.TryGetValue("L80cb", out cellValueFlagStatus))
                        {
                            if (cellValueFlagStatus[0] != null)
                            {
                                cellStringValue = cellValueFlagStatus[0].ToString();
                                if (!string.IsNullOrEmpty(cellStringValue))
                                {
                                    p_emailItem.FlagStatus = int.Parse(cellStringValue);
                                }
                            }
                        }
                    }
                    catch (Exception exec)
                    { }
                    try
                    {
                        ArrayList cellValueFlagStatus = null;
                        if (p_dictColVal.TryGetValue("L8120", out cellValueFlagStatus))
                        {
                            if (cellValueFlagStatus[0] != null)
                            {
                                cellStringValue = cellValueFlagStatus[0].ToString();
                                if (!string.IsNullOrEmpty(cellStringValue))
                                {
                                    p_emailItem.FlagStatus = int.Parse(cellStringValue);
                                }
                            }
                        }
                    }
                    catch (Exception exec)
                    { }
                    try
                    {
                        ArrayList cellValueFlagStatus = null;
                        if (p_dictColVal.TryGetValue("L8146", out cellValueFlagStatus))
                        {
                            if (cellValueFlagStatus[0] != null)
                            {
                                cellStringValue = cellValueFlagStatus[0].ToString();
                                if (!string.IsNullOrEmpty(cellStringValue))
                                {
                                    p_emailItem.FlagStatus = int.Parse(cellStringValue);
                                }
                            }
                        }
                    }
                    catch (Exception exec)
                    { }

                    try
                    {
                        ArrayList cellValueFlagStatus = null;
                        // FlagRequest is kept only for Follow up, as in the table variant.
                        if (p_dictColVal.TryGetValue("S8027", out cellValueFlagStatus))
                        {
                            if (cellValueFlagStatus[0] != null)
                            {
                                cellStringValue = cellValueFlagStatus[0].ToString();
                                if (!string.IsNullOrEmpty(cellStringValue))
                                {
                                    if (cellStringValue.ToUpper() == "FOLLOW UP")
                                    {
                                        p_emailItem.FlagRequest = cellStringValue;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception exec)
                    { }
                    try
                    {
                        ArrayList cellValueFlagStatus = null;
                        if (p_dictColVal.TryGetValue("S802a", out cellValueFlagStatus))
                        {
                            if (cellValueFlagStatus[0] != null)
                            {
                                cellStringValue = cellValueFlagStatus[0].ToString();
                                if (!string.IsNullOrEmpty(cellStringValue))
                                {
                                    if (cellStringValue.ToUpper() == "FOLLOW UP")
                                    {
                                        p_emailItem.FlagRequest = cellStringValue;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception exec)
                    { }


                    //Attachments
                    try
                    {
                        // Attachments are fetched through GetLogAttachment, which is also given
                        // the log record parameters.
                        if (p_dictColVal.ContainsKey("N67b3"))
                        {
                            ArrayList cellValueAtt = null;
                            cellValueAtt = p_dictColVal["N67b3"];
                            if (cellValueAtt[0] != null)
                            {
                                ObjectHolder.m_objLogFile.Info("N67b3 attachments");
                                cellStringValue = cellValueAtt[0].ToString();
                                string[] aAttachIds = null;
                                if (EdbAttachment.GetAttachmentIds(cellStringValue, out aAttachIds))
                                {
                                    if (aAttachIds != null)
                                    {
                                        if (aAttachIds != null && aAttachIds.Length > 0)
                                        {
                                            // The attachment record list is replaced, so
                                            // parameters from earlier calls are dropped.
                                            p_objLogRecordParams.AttachmentRecordParams = new List<LogRecordParams>();
                                            m_attachOffsetList = new ArrayList();
                                            p_emailItem.Attachments = new ArrayList();
                                            ObjectHolder.m_objLogFile.Info("Attachment cnt " + aAttachIds.Length);
                                            for (int i = 0; i < aAttachIds.Length; i++)
                                            {
                                                // A stop request returns false at once, leaving the
                                                // attachments collected so far.
                                                if (m_appVariables.isStopEventRaised) return false;
                                                Attachment objAttachment = null;
                                                // As in the table variant, the "Msg" table maps to
                                                // the lookup name "1-23".
                                                if (p_strTableName == "Msg")
                                                    EdbAttachment.GetLogAttachment(aAttachIds[i], false, "1-23", out objAttachment, m_appVariables, p_objLogRecordParams);
                                                else
                                                    EdbAttachment.GetLogAttachment(aAttachIds[i], false, p_strTableName, out objAttachment, m_appVariables, p_objLogRecordParams);
                                                ObjectHolder.m_objLogFile.Info("Attachment Table " + p_strTableName);
                                                if (objAttachment != null)
                                                {
                                                    //Sanity check
                                                    bool isValidAttachment = false;
                                                    if (objAttachment.AsArray == null && string.IsNullOrEmpty(objAttachment.FileName) && string.IsNullOrEmpty(objAttachment.Extension) && objAttachment.FileSize == 0 && !objAttachment.IsEmbeded)
                                                        isValidAttachment = true;
                                                    if (!isValidAttachment)
                                                    {
                                                        objAttachment.Attachment_ID = new AttachmentID("", "", "", "", aAttachIds[i]);
                                                        p_emailItem.Attachments.Add(objAttachment);
                                                        // As in the table variant, the offset records
                                                        // p_strTableName.
                                                        AttachmentOffset attachOffset = new AttachmentOffset(p_strTableName, aAttachIds[i], m_messageID, objAttachment.FileName);
                                                        m_attachOffsetList.Add(attachOffset);
                                                    }
                                                }
                                                else
                                                    ObjectHolder.m_objLogFile.Info("Attachment object null");
                                            }
                                            ObjectHolder.m_objLogFile.Info("Return from attachment");
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception exec)
                    { }

                    // T839e is preferred; T39 is used only if it is absent.
                    if (p_dictColVal.TryGetValue("T836e", out cellValue)||p_dictColVal.TryGetValue("T39", out cellValue))
                    {
                        // Because || stops at the first true result, a row whose T836e column
                        // exists but holds null never falls back to T39. The null check below then
                        // skips the date.
                        try
                        {
                            if (cellValue[0] != null)
                            {
                                strCellValue = cellValue[0].ToString();
                                // FromFileTime gives local time. An out-of-range value throws and
                                // is logged, and the range check below still runs on the previous
                                // SentOn.
                                p_emailItem.SentOn = DateTime.FromFileTime(long.Parse(strCellValue));
                                p_emailItem.ReceivedDateTime = p_emailItem.SentOn;
                                if (p_emailItem.SentOn.Year.ToString().StartsWith("8"))
                                {
                                    ObjectHolder.m_objLogFile.Info("wrong date");
                                }
                                else
                                {
                                    ObjectHolder.m_objLogFile.Info("date");
                                }
                            }
                        }
                        catch (Exception exec)
                        {
                            ObjectHolder.m_objLogFile.Info(exec.Message);
                            ObjectHolder.m_objLogFile.Info("Sent on " + SentOn);
                        }
                        // Dates before DefaultDate or in the future are treated as corrupt and
                        // reset to DefaultDate.
                        if (p_emailItem.SentOn< EdbLogCommon.DefaultDate || p_emailItem.SentOn>DateTime.Now)
                        {
                            // Only SentOn is reset; ReceivedDateTime keeps the value copied before
                            // the check. For example, a SentOn ten years ahead of the clock
                            // becomes DefaultDate, while the received time stays ten years ahead.
                            p_emailItem.SentOn = EdbLogCommon.DefaultDate;
                        }
                    }


                    //recipient code
                    if (p_dictColVal.ContainsKey("N67b4"))
                    {
                        // Recipients are parsed the same way as in SetMessageTableFields.
                        try
                        {
                            ArrayList cellValueTo = null;
                            cellValueTo = p_dictColVal["N67b4"];
                            if (cellValueTo[0] != null)
                            {
                                if (cellValueTo[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                    cellStringValue = BitConverter.ToString((byte[])cellValueTo[0]).Replace("-", "");
                                else
                                    cellStringValue = cellValueTo[0].ToString();
                                if (!cellStringValue.StartsWith("0000") && cellStringValue != "")
                                {
                                    EdbRecipient.GetRecepients(cellStringValue, ref p_emailItem, m_appVariables);
                                }
                            }
                        }
                        catch (Exception exec)
                        { }
                    }

                    //sender code for nickname
                    //This is for nick name
                    try
                    {
                        // The sender block matches the table variant, except that cellValueFrom is
                        // null-checked before use, so a row with only N67b5 still decodes the
                        // sender.
                        string strSenderName = "";
                        string strSenderEmail = "";
                        if (From != null)
                        {
                            strSenderName = From.strName;
                            p_emailItem.SenderName = strSenderName;
                            strSenderEmail = From.strEmail;
                            p_emailItem.SenderEmailAddress = strSenderEmail;
                        }
                        if (p_dictColVal.ContainsKey("N67b6") || p_dictColVal.ContainsKey("N67b5"))
                        {
                            ArrayList cellValueFrom = null;
                            if (p_dictColVal.ContainsKey("N67b6"))
                                cellValueFrom = p_dictColVal["N67b6"];
                            if (cellValueFrom == null || !(cellValueFrom[0] != null && !string.IsNullOrEmpty(cellValueFrom[0].ToString())) || cellValueFrom[0].ToString().ToUpper() == "NULL")
                            {
                                if (p_dictColVal.ContainsKey("N67b5"))
                                    cellValueFrom = p_dictColVal["N67b5"];
                            }
                            if (cellValueFrom[0] != null)
                            {
                                EdbRecipient objRecepient = null;
                                ArrayList cellValuecoe = null;
                                ObjectHolder.m_objLogFile.Info(cellValueFrom[0].ToString());
                                byte[] fromValue = null;
                                if (cellValueFrom[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                    fromValue = (byte[])cellValueFrom[0];
                                else
                                    fromValue = m_appVariables.m_objHelper.HexStringToByteArray(cellValueFrom[0].ToString());


                                // L3fde again sets the code page used to decode the sender.
                                p_dictColVal.TryGetValue("L3fde", out cellValuecoe);
                                if (cellValuecoe != null)
                                {
                                    if (cellValuecoe[0] != null)
                                    {
                                        p_emailItem.InternetCodepage = int.Parse(cellValuecoe[0].ToString());
                                    }
                                }

                                if (N67b6.GetFromValueWithCodePage(fromValue, out objRecepient, p_emailItem.InternetCodepage))
                                {
                                    string strReciepientName = objRecepient.strEmail;
                                    if (strReciepientName.Contains("<"))
                                    {
                                        int iIndex = strReciepientName.LastIndexOf('<');
                                        iIndex = strReciepientName.Length - iIndex;
                                        strReciepientName = strReciepientName.Remove(strReciepientName.LastIndexOf('<'), iIndex);
                                        if (strReciepientName.Contains("@"))
                                            objRecepient.strEmail = strReciepientName;
                                    }

                                    string smtpAddress = "";
                                    string exchasngeNickname = "";
                                    string senderNickname;


                                    senderNickname = objRecepient.strName;
                                    if (m_appVariables.fromFieldMapping_1 != null && m_appVariables.fromFieldMapping_1.TryGetValue(senderNickname.ToUpper(), out smtpAddress))
                                    {
                                        p_emailItem.SenderName = objRecepient.strName;
                                        p_emailItem.SenderEmailAddress = smtpAddress;
                                    }
                                    else if (m_appVariables.fromFieldMapping_2 != null && m_appVariables.fromFieldMapping_2.TryGetValue(senderNickname.ToUpper(), out smtpAddress))
                                    {
                                        m_appVariables.fromFieldMapping_3.TryGetValue(senderNickname.ToUpper(), out exchasngeNickname);
                                        p_emailItem.SenderName = exchasngeNickname;
                                        p_emailItem.SenderEmailAddress = smtpAddress;
                                    }
                                    else
                                    {
                                        if (objRecepient.strEmail != "") p_emailItem.SenderName = objRecepient.strEmail;
                                        else p_emailItem.SenderName = objRecepient.strName;
                                        p_emailItem.SenderEmailAddress = objRecepient.strEmail;
                                        if (strSenderName != "" && strSenderName != From.strName)
                                            p_emailItem.SenderName = strSenderName;
                                    }
                                }
                            }
                        }
                        if (!string.IsNullOrEmpty(p_emailItem.SenderName))
                            p_emailItem.SenderName = p_emailItem.SenderName.Trim('\0');
                    }
                    catch (Exception exec)
                    { }
                    
                    // This method has no second N67b5 pass, no separate T39 or Te06 override and
                    // no second Le08 read.
                    if (p_dictColVal.TryGetValue("MS8003", out cellValue))
                    {
                        try
                        {
                            if (cellValue[0] != null)
                                p_emailItem.Categories = cellValue[0].ToString();
                        }
                        catch (Exception exec)
                        {

                        }
                    }
                    if (p_dictColVal.TryGetValue("MS80db", out cellValue))
                    {
                        try
                        {
                            // Unlike the table variant, MS80db is stored as raw text without
                            // parsing an offset table.
                            if (cellValue[0] != null)
                                p_emailItem.Categories = cellValue[0].ToString();
                        }
                        catch (Exception exec)
                        {

                        }
                    }
                    if (p_dictColVal.TryGetValue("S7d", out cellValue))
                    {
                        try
                        {
                            if (cellValue[0] != null)
                                if (m_appVariables.isReaderDemo)
                                    p_emailItem.TransportMessageHeader = m_appVariables.m_objHelper.AddStringsForDemoReader(cellValue[0].ToString());
                                else
                                    p_emailItem.TransportMessageHeader = cellValue[0].ToString();
                        }
                        catch (Exception exec)
                        {
                            ObjectHolder.m_objLogFile.Info(exec.Message);
                            ObjectHolder.m_objLogFile.Info("TransportMessageHeader " + SentOn);
                        }
                    }
                }

                // Unlike the table variant, BodyFormat is not set here, so it stays whatever the
                // Mail already held.
                isValid = true;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);

            }
            ObjectHolder.m_objLogFile.Info("Return from SetMessageTableFields");
            return isValid;
        }
        /// <summary>
        /// Fills gaps in m_oMail from a view-table row. A sent year before 1950 counts as unset.
        /// The subject, message ID, non-zero size, read state and importance from the row always
        /// win. The sender is used only when no address is known yet.
        /// </summary>
        internal void SetPropertiesFromViewTable(ViewTableMailProperties p_Row)
        {
            try
            {
                // A null row does nothing. A null m_oMail throws at the first property access, and
                // the catch logs it.
                if(p_Row!=null)
                {
                    // For example, DateTime.MinValue, whose year is 1, counts as unset and takes
                    // the row date.
                    if(m_oMail.SentOn.Year<1950)
                    {
                        m_oMail.SentOn = p_Row.Date;
                        // The received time copies the new sent time, because the row carries a
                        // single date.
                        m_oMail.ReceivedDateTime = m_oMail.SentOn;
                    }
                    if(!string.IsNullOrEmpty(p_Row.Subject))
                    {
                        if (m_appVariables.isReaderDemo)
                            m_oMail.Subject = m_appVariables.m_objHelper.AddStringsForDemoReader(p_Row.Subject);
                        else
                            m_oMail.Subject = p_Row.Subject;
                        // NUL characters in the row subject become spaces.
                        m_oMail.Subject = m_oMail.Subject.Replace('\0', ' ');
                    }
                    // The sender is taken from the row only while the mail has no address, so an
                    // address already set by the blobs or columns is kept.
                    if(string.IsNullOrEmpty(m_oMail.SenderEmailAddress))
                    {
                        if (p_Row.From != null)
                        {
                            // s yields the address part and s1 the bracketed part of the same From
                            // text.
                            string s = p_Row.From;
                            string s1 = p_Row.From;
                            if (s.Contains("<"))
                            {
                                int iIndex = s.LastIndexOf('<');
                                iIndex = s.Length - iIndex;
                                // "u@h <Name>" gives the address "u@h " with a trailing space and
                                // the sender name "Name". "Name <u@h>" sets neither: "Name " has
                                // no '@', and the bracketed "u@h" does.
                                s = s.Remove(s.LastIndexOf('<'), iIndex);
                                if (s.Contains("@"))
                                    m_oMail.SenderEmailAddress = s;
                            }
                            else
                                m_oMail.SenderEmailAddress = p_Row.From;
                            // Takes the text between the last '<' and the last '>'. It becomes the
                            // sender name only if it has no '@'. A '<' with no '>' after it throws
                            // and ends the update.
                            if (s1.Contains("<"))
                            {
                                s1 = s1.Remove(0, s1.LastIndexOf('<') + 1);
                                s1 = s1.Remove(s1.LastIndexOf('>'), 1);
                                if (!s1.Contains("@"))
                                    m_oMail.SenderName = s1;
                            }
                        }
                    }
                    // The row's message ID replaces any earlier one whenever it is not null, even
                    // when it is empty.
                    if (p_Row.MessageID != null)
                        m_oMail.InternetMessageID = p_Row.MessageID;
                    // A row size of 0 counts as unknown and keeps the current size.
                    if (p_Row.Size!=0)
                        m_oMail.Size = p_Row.Size;
                    // The read state always comes from the row, overwriting any earlier value.
                    m_oMail.UnRead = !(p_Row.Read);
                    // Convert.ToInt32 throws on non-numeric text. Because this is the last step,
                    // only the importance is lost.
                    if (!string.IsNullOrEmpty(p_Row.Importance))
                        m_oMail.Importance = Convert.ToInt32(p_Row.Importance);
                }
            }
            catch(Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
        }
        /// <summary>
        /// Same as the overload above, but requires m_oMail and leaves importance alone.
        /// f_bIsMsgFound is set only when the row was applied without an exception.
        /// </summary>
        internal void SetPropertiesFromViewTable(ViewTableMailProperties p_Row,ref bool f_bIsMsgFound)
        {
            try
            {
                // Unlike the first overload, a null m_oMail is checked here, so nothing is written
                // and f_bIsMsgFound keeps its value.
                if (p_Row != null && m_oMail!=null)
                {
                    // The date, subject, sender, message ID, size and read-state rules are the
                    // same as in the first overload.
                    if (m_oMail.SentOn.Year < 1950)
                    {
                        m_oMail.SentOn = p_Row.Date;
                        m_oMail.ReceivedDateTime = m_oMail.SentOn;
                    }
                    if (!string.IsNullOrEmpty(p_Row.Subject))
                    {
                        if (m_appVariables.isReaderDemo)
                            m_oMail.Subject = m_appVariables.m_objHelper.AddStringsForDemoReader(p_Row.Subject);
                        else
                            m_oMail.Subject = p_Row.Subject;
                        m_oMail.Subject = m_oMail.Subject.Replace('\0', ' ');
                    }
                    if (string.IsNullOrEmpty(m_oMail.SenderEmailAddress))
                    {
                        if (p_Row.From != null)
                        {
                            string s = p_Row.From;
                            string s1 = p_Row.From;
                            if (s.Contains("<"))
                            {
                                int iIndex = s.LastIndexOf('<');
                                iIndex = s.Length - iIndex;
                                s = s.Remove(s.LastIndexOf('<'), iIndex);
                                if (s.Contains("@"))
                                    m_oMail.SenderEmailAddress = s;
                            }
                            else
                                m_oMail.SenderEmailAddress = p_Row.From;
                            // A '<' with no later '>' makes the second Remove throw. The fields
                            // written so far stay on m_oMail, but f_bIsMsgFound is not set.
                            if (s1.Contains("<"))
                            {
                                s1 = s1.Remove(0, s1.LastIndexOf('<') + 1);
                                s1 = s1.Remove(s1.LastIndexOf('>'), 1);
                                if (!s1.Contains("@"))
                                    m_oMail.SenderName = s1;
                            }
                        }
                    }
                    if (p_Row.MessageID != null)
                        m_oMail.InternetMessageID = p_Row.MessageID;
                    if (p_Row.Size != 0)
                        m_oMail.Size = p_Row.Size;
                    m_oMail.UnRead = !(p_Row.Read);
                    f_bIsMsgFound = true;
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
        }
        /// <summary>
        /// Writes raw MIME bytes to a new file from GenerateEmlPath. Only the raw mode does
        /// anything; otherwise an empty path is returned. An empty path is also returned on any I/O
        /// error. Null data produces an empty file.
        /// </summary>
        private string CreateEml(object p_objEmlData, bool p_boolIsRaw)
        {
            string spath = "";
            try
            {
                // In non-raw mode nothing is written and the empty path is returned.
                if (p_boolIsRaw)
                {
                    // A non-null object that is not a byte array throws here, is logged, and
                    // yields an empty path.
                    byte[] arrBytes = (byte[])p_objEmlData;

                    // The file name comes from the helper, and FileMode.Create replaces any
                    // existing file at that path.
                    spath = m_appVariables.m_objHelper.GenerateEmlPath();
                    FileStream filestream = new FileStream(spath, System.IO.FileMode.Create);
                    BinaryWriter mybinarywriter = new BinaryWriter(filestream);
                    if (arrBytes != null)
                        mybinarywriter.Write(arrBytes);
                    // Closing the BinaryWriter also closes its FileStream, so the file is complete
                    // and released before the path is returned.
                    mybinarywriter.Close();

                }
            }
            catch (Exception exec)
            {
                ObjectHolder.m_objLogFile.Error(exec.Message);
                ObjectHolder.m_objLogFile.Error(exec.StackTrace);
                // The path is cleared on failure even if the file was created, so the caller never
                // gets the path of a partly written file.
                spath = "";
            }

            return spath;
        }

        /// <summary>
        /// Fills m_oMail from a row of the newer mailbox table layout. The code page and body type
        /// come first, then the property blobs, and then the named columns. Column values override
        /// values from the blobs, except where a case checks for an existing value.
        /// </summary>
        internal bool SetMessageTableFields_2013(ref Dictionary<string, ArrayList> p_dictColVal, ref string p_strTableName, out string p_strEmlPath, ref Mail p_emailItem, string p_strMailBoxID)
        {
            bool isValid = false;
            // The Unicode encoding decodes body bytes that the helper detects as UTF-16.
            ASCIIEncoding asciiEncoding = new ASCIIEncoding();
            UnicodeEncoding unicodeEncoding = new UnicodeEncoding();
            // 1252 is used whenever the row has no CodePage column or it does not parse.
            int codePage = 1252;
            // Rich text is the format assumed when the row has no BodyType column.
            int messageFormat = (int)Mail.MailBodyFormat.olFormatRichText;
            ArrayList cellValue = null;
            // bodyCodePage decodes the body columns. It starts from the CodePage column and is
            // then replaced by the code page the main blob parser reports, which is the mail's
            // current code page when the blob has none.
            int bodyCodePage = 1252;
            ObjectHolder.m_objLogFile.Info("New 1");
            
            p_strEmlPath = "";
            if (p_dictColVal == null)
            {
                ObjectHolder.m_objLogFile.Info("Dictionary is null in SetMessageTableFields_2013()");
                return false;
            }

            try
            {
                // This is the only write to p_emailItem; every other value goes to m_oMail. The
                // caller reads the result from m_oMail unless the two refer to the same object.
                p_emailItem.m_objIPMClassType = IPMClassType.IPM_Note;
                // mailID collects the message and folder IDs during the column loop and is
                // attached to m_oMail after it.
                MailID mailID = new MailID();
                FolderID folderID = new FolderID();
                ArrayList cellValue1 = null;
                if (p_dictColVal.ContainsKey("CodePage"))
                {
                    cellValue1 = p_dictColVal["CodePage"];
                    if (cellValue1 != null)
                    {
                        try
                        {
                            // A null first value throws on ToString and falls back to 1252, like a
                            // non-numeric one.
                            codePage = Convert.ToInt32(cellValue1[0].ToString());
                        }
                        catch (Exception ex)
                        {
                            codePage = 1252;
                        }
                        // The code page is set on the mail before the blobs, because the blob
                        // parsers decode strings with m_oMail.InternetCodepage until a
                        // PR_INTERNET_CPID entry changes it.
                        m_oMail.InternetCodepage = codePage;
                        bodyCodePage = codePage;
                    }
                }
                if (p_dictColVal.ContainsKey("BodyType"))
                {
                    cellValue1 = p_dictColVal["BodyType"];
                    if (cellValue1 != null)
                    {
                        try
                        {
                            // Any value above the rich-text constant is clamped to it, while a
                            // negative value passes through unchanged.
                            messageFormat = Convert.ToInt32(cellValue1[0].ToString());
                            // Body types above rich text are clamped to rich text.
                            if (messageFormat > (int)Mail.MailBodyFormat.olFormatRichText)
                                messageFormat = (int)Mail.MailBodyFormat.olFormatRichText;
                        }
                        catch (Exception ex)
                        {
                            messageFormat = (int)Mail.MailBodyFormat.olFormatRichText;
                        }
                        // BodyFormat is written even when the value failed to parse, in which case
                        // it is rich text.
                        m_oMail.BodyFormat = messageFormat;
                    }
                }
                // pblob is reused for the main blob, the off-page blob and each body cell.
                byte[] pblob = null;
                if (p_dictColVal.ContainsKey("PropertyBlob"))
                {
                    cellValue1 = p_dictColVal["PropertyBlob"];
                    if (cellValue1[0] != null)
                    {
                        // This compares the value's text, not its type name. A byte[] value's
                        // ToString() is "System.Byte[]", so it matches in either case.
                        if (cellValue1[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                            pblob = (byte[])cellValue1[0];
                        else
                            pblob = m_appVariables.m_objHelper.HexStringToByteArray(cellValue1[0].ToString());
                    }
                    // Byte 5 of the blob selects the layout: 4 means the newer parser, anything
                    // else the older one. The blob must be at least 6 bytes long, or the indexer
                    // throws and the whole row is abandoned.
                    if (pblob != null && (pblob[5] == 4))
                        SetProperties_2016(pblob, p_strMailBoxID, out bodyCodePage);
                    else if (pblob != null)
                        SetProperties_2013(pblob, p_strMailBoxID, out bodyCodePage);
                }

                // The off-page blob is parsed after the main one, so its values win where a
                // property is written unconditionally. Its code page output is discarded, so
                // bodyCodePage keeps the main blob's value.
                if (p_dictColVal.ContainsKey("OffPagePropertyBlob"))
                {
                    cellValue1 = p_dictColVal["OffPagePropertyBlob"];
                    // When this cell's value is null, pblob still holds the main PropertyBlob,
                    // which is then parsed a second time.
                    if (cellValue1[0] != null)
                    {
                        if (cellValue1[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                            pblob = (byte[])cellValue1[0];
                        else
                            pblob = m_appVariables.m_objHelper.HexStringToByteArray(cellValue1[0].ToString());
                    }
                    int offPageCodePage = 0;
                    if (pblob != null && (pblob[5] == 4))
                        SetProperties_2016(pblob, p_strMailBoxID, out offPageCodePage);
                    else if (pblob != null)
                        SetProperties_2013(pblob, p_strMailBoxID, out offPageCodePage);
                }
                // The format is read back after both blobs, so the body routing below uses
                // whatever value m_oMail holds at this point.
                messageFormat = m_oMail.BodyFormat;
                // Columns are applied in the dictionary's enumeration order. Where two columns
                // write the same property, such as Content and NativeBody, the result depends on
                // that order.
                foreach (string CellName in p_dictColVal.Keys)
                {
                    cellValue = p_dictColVal[CellName];
                    // A column is skipped when its list is empty or its first value is null,
                    // empty, or the text "NULL" in any letter case.
                    if (cellValue != null && cellValue.Count > 0)
                        if (cellValue[0] != null && cellValue[0].ToString().ToUpper() != "NULL" && !string.IsNullOrEmpty(cellValue[0].ToString()))
                        {
                            // Each column has its own try, so one bad value does not stop the
                            // rest.
                            try
                            {
                                switch (CellName)
                                {
                                    case "DateSent":
                                        {
                                            // DateTime.Parse uses the current culture, so the date
                                            // strings must match the machine's format. A failure
                                            // is caught per column.
                                            m_oMail.SentOn = DateTime.Parse(cellValue[0].ToString());
                                            break;
                                        }

                                    case "DateReceived":
                                        {
                                            m_oMail.ReceivedDateTime = DateTime.Parse(cellValue[0].ToString());
                                            break;
                                        }
                                    case "IsRead":
                                        {
                                            // Any text other than "true", in any letter case,
                                            // marks the mail unread, so a value of "1" counts as
                                            // unread.
                                            if (cellValue[0].ToString().ToLower().Equals("true"))
                                                m_oMail.UnRead = false;
                                            else
                                                m_oMail.UnRead = true;
                                            break;
                                        }
                                    case "MessageFlagsActual":
                                        {
                                            // int.Parse throws on non-numeric text, and the
                                            // per-column catch then leaves Flags unchanged.
                                            m_oMail.Flags = int.Parse(cellValue[0].ToString());
                                            break;
                                        }
                                    // Content and NativeBody share the same decoding and routing,
                                    // so whichever one the loop reaches last sets the body.
                                    case "Content":
                                    case "NativeBody":
                                        {
                                            // strCellValue stays empty when the bytes are null or
                                            // decompression yields nothing, and an empty body is
                                            // still routed below.
                                            string strCellValue = "";
                                            if (cellValue[0] != null)
                                            {
                                                if (cellValue[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                {
                                                    pblob = (byte[])cellValue[0];
                                                }
                                                else
                                                    pblob = m_appVariables.m_objHelper.HexStringToByteArray(cellValue[0].ToString());

                                                // Here the helper's LZFU check and decoder are used,
                                                // with the row's code page, rather than the static
                                                // decoder of this class.
                                                if (pblob != null)
                                                {
                                                    // The body may be compressed RTF, data in the older
                                                    // compressed format marked by a leading 0x18 byte,
                                                    // or plain bytes in the row's code page. UTF-16 is
                                                    // detected first.
                                                    if (m_appVariables.m_objHelper.isLzfuDecoderVersion2Data(pblob))
                                                        m_appVariables.m_objHelper.LzfuDecoderVersion2(pblob, bodyCodePage, out strCellValue);
                                                    else
                                                    {
                                                        if (pblob[0] == 0x18)
                                                        {
                                                            byte[] conCompressedBytes = null;
                                                            // A null decompression result leaves the body empty.
                                                            m_appVariables.m_objHelper.DecompressWin2k3(ref pblob, out conCompressedBytes);
                                                            if (conCompressedBytes != null)
                                                                strCellValue = System.Text.Encoding.GetEncoding(bodyCodePage).GetString(conCompressedBytes);
                                                        }
                                                        else
                                                        {

                                                            try
                                                            {
                                                                // GetEncoding throws for a code page the system does
                                                                // not support, which sends decoding to the UTF-8
                                                                // fallback in the catch.
                                                                Encoding encoding = System.Text.Encoding.GetEncoding(bodyCodePage);
                                                                // The UTF-16 test runs first, so a body detected as
                                                                // UTF-16 is decoded that way whatever bodyCodePage
                                                                // says.
                                                                if (m_appVariables.m_objHelper.IsUnicode(ref pblob))
                                                                {
                                                                    strCellValue = unicodeEncoding.GetString(pblob);
                                                                }
                                                                else
                                                                    strCellValue = encoding.GetString(pblob);
                                                            }
                                                            catch (Exception exec)
                                                            {
                                                                // An unknown code page falls back to UTF-8.
                                                                strCellValue = System.Text.Encoding.UTF8.GetString(pblob);
                                                            }
                                                            if (strCellValue.Contains("&nbsp;"))
                                                            {
                                                                // Each &nbsp; becomes a line break in the text body.
                                                                strCellValue = strCellValue.Replace("&nbsp;", "<br>");
                                                            }
                                                        }
                                                    }

                                                }
                                            }

                                            // Body type 0 and unknown types are guessed from
                                            // content: text containing {\rtf is treated as RTF,
                                            // anything else as HTML. Each body is routed by the
                                            // format held before the loop.
                                            switch (messageFormat)
                                            {
                                                // The RTF test is case-insensitive, so "{\RTF1" and
                                                // "{\rtf1" both count.
                                                case 0:
                                                    try
                                                    {
                                                        if (strCellValue.ToUpper().Contains("{\\RTF"))
                                                        {
                                                            m_oMail.RTFBody = strCellValue;
                                                            m_oMail.BodyFormat = (int)Mail.MailBodyFormat.olFormatRichText;
                                                        }
                                                        else
                                                        {
                                                            m_oMail.HTMLBody = strCellValue;
                                                            m_oMail.BodyFormat = (int)Mail.MailBodyFormat.olFormatHTML;
                                                        }
                                                    }
                                                    catch
                                                    { }

                                                    break;
                                                // For example, "a<b" becomes "<pre>a<b</pre>"; the
                                                // text is not HTML-escaped before wrapping.
                                                case 1:
                                                    {
                                                        // Plain text is wrapped in <pre> so it keeps its
                                                        // line layout when shown as HTML.
                                                        strCellValue = "<pre>" + strCellValue + "</pre>";
                                                        m_oMail.HTMLBody = strCellValue;
                                                        m_oMail.BodyFormat = (int)Mail.MailBodyFormat.olFormatHTML;
                                                        break;
                                                    }
                                                case 2:
                                                    {
                                                        // Type 2 is stored as RTF without checking the
                                                        // content.
                                                        m_oMail.RTFBody = strCellValue;
                                                        m_oMail.BodyFormat = (int)Mail.MailBodyFormat.olFormatRichText;
                                                        break;
                                                    }
                                                default:
                                                    {
                                                        if (strCellValue.ToUpper().Contains("{\\RTF"))
                                                        {
                                                            m_oMail.RTFBody = strCellValue;
                                                            m_oMail.BodyFormat = (int)Mail.MailBodyFormat.olFormatRichText;
                                                        }
                                                        else
                                                        {
                                                            m_oMail.HTMLBody = strCellValue;
                                                            m_oMail.BodyFormat = (int)Mail.MailBodyFormat.olFormatHTML;
                                                        }
                                                        break;
                                                    }
                                            }


                                            break;
                                        }
                                    case "Importance":
                                        {
                                            try
                                            {
                                                int iImportance = int.Parse(cellValue[0].ToString());
                                                // The range test checks the current Importance, not
                                                // the parsed value, so any parsed number is stored
                                                // while the existing value is 0–2.
                                                if (m_oMail.Importance >= 0 && m_oMail.Importance <= 2)
                                                    m_oMail.Importance = iImportance;                                                
                                            }
                                            catch (Exception exec)
                                            {
                                                ObjectHolder.m_objLogFile.Info(exec.Message);
                                                ObjectHolder.m_objLogFile.Info(exec.StackTrace);
                                            }
                                            break;
                                        }
                                    case "MessageId":
                                        {
                                            // The mail ID keeps this worker's message ID. The
                                            // column value goes to InternetMessageID.
                                            mailID.m_strMailID = m_messageID;
                                            m_oMail.InternetMessageID = cellValue[0].ToString();
                                            break;
                                        }
                                    // folderID is attached to mailID only when a FolderId column
                                    // is present; otherwise mailID keeps its default folder.
                                    case "FolderId":
                                        {
                                            folderID.m_strFolderID = cellValue[0].ToString();
                                            mailID.m_objFolderID = folderID;
                                            break;
                                        }
                                    // SubobjectsBlob lists this message's attachment IDs. The same
                                    // cell is fetched again from the dictionary by name.
                                    case "SubobjectsBlob":
                                        {

                                            ArrayList cellValue2 = null;
                                            String[] aAttachIds = null;
                                            Attachment objAttachment = null;
                                            try
                                            {
                                                cellValue2 = p_dictColVal["SubobjectsBlob"];
                                                if (cellValue2[0] != null)
                                                {
                                                    string strCellValue = string.Empty;
                                                    if (cellValue2[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                        strCellValue = BitConverter.ToString((byte[])cellValue2[0]).Replace("-", "");
                                                    else
                                                        strCellValue = cellValue2[0].ToString();
                                                    aAttachIds = null;

                                                    // An empty hex string skips parsing, so aAttachIds
                                                    // stays null and the attachment lists are left as
                                                    // they were.
                                                    if (!string.IsNullOrEmpty(strCellValue))
                                                        EdbAttachment.GetAttachmentIds_2013(strCellValue, out aAttachIds, m_appVariables);
                                                    // Any non-null ID array, even an empty one, replaces
                                                    // both lists.
                                                    if (aAttachIds != null)
                                                    {
                                                        m_oMail.Attachments = new ArrayList();
                                                        m_attachOffsetList = new ArrayList();
                                                        for (int i = 0; i < aAttachIds.Length; i++)
                                                        {
                                                            objAttachment = null;
                                                            // Attachments live in a per-mailbox table named
                                                            // after strMailBoxID. This is the instance property,
                                                            // not the p_strMailBoxID parameter.
                                                            string strTableName = "Attachment_" + strMailBoxID;
                                                            // The mailbox ID passed here is also the worker's
                                                            // strMailBoxID.
                                                            EdbAttachment.GetAttachment_2013(aAttachIds[i], strMailBoxID, false, strTableName, out objAttachment, m_appVariables);
                                                            if (objAttachment != null)
                                                            {
                                                                //Sanity check
                                                                bool isValidAttachment = false;
                                                                // A nameless-extension payload that is an OLE file
                                                                // gets a .ole extension.
                                                                if (objAttachment.AsArray!=null && string.IsNullOrEmpty(objAttachment.Extension))
                                                                    if (m_appVariables.m_objHelper.CheckIfOLEFile(objAttachment.AsArray))
                                                                    {
                                                                        objAttachment.Extension = ".ole";
                                                                        objAttachment.FileName = objAttachment.FileName + ".ole";
                                                                    }
                                                                // The flag is true for an attachment with no data,
                                                                // name, extension or size that is not embedded, and
                                                                // such an attachment is dropped despite the name
                                                                // isValidAttachment.
                                                                if (objAttachment.AsArray == null && string.IsNullOrEmpty(objAttachment.FileName) && string.IsNullOrEmpty(objAttachment.Extension) && objAttachment.FileSize == 0 && !objAttachment.IsEmbeded)
                                                                    isValidAttachment = true;
                                                                // Embedded items get an extension only when they
                                                                // have none.
                                                                if (objAttachment.IsEmbeded)
                                                                {
                                                                    if (string.IsNullOrEmpty(objAttachment.Extension))
                                                                    {
                                                                        // Embedded items get .msg when a parsed embedded
                                                                        // message exists and .eml otherwise. The extension
                                                                        // is appended to the file name unless it is already
                                                                        // there.
                                                                        if (objAttachment.EmbeddedMessage != null)
                                                                            objAttachment.Extension = ".msg";
                                                                        else
                                                                            objAttachment.Extension = ".eml";
                                                                        // For example, the name "report" with no extension
                                                                        // becomes "report.msg" when an embedded message was
                                                                        // parsed, and "report.msg" stays as it is.
                                                                        if (!string.IsNullOrEmpty(objAttachment.FileName))
                                                                            if (!objAttachment.FileName.EndsWith(objAttachment.Extension))
                                                                                objAttachment.FileName = objAttachment.FileName + objAttachment.Extension;

                                                                    }
                                                                }
                                                                if (!isValidAttachment)
                                                                {
                                                                    objAttachment.Attachment_ID = new AttachmentID("", "", "", "", aAttachIds[i]);
                                                                    m_oMail.Attachments.Add(objAttachment);
                                                                    // The offset records the per-mailbox table name, the
                                                                    // attachment ID and this worker's message ID.
                                                                    AttachmentOffset attachOffset = new AttachmentOffset(strTableName, aAttachIds[i], m_messageID, objAttachment.FileName);
                                                                    m_attachOffsetList.Add(attachOffset);
                                                                }
                                                            }
                                                            else
                                                                ObjectHolder.m_objLogFile.Info("Attachment object null");
                                                        }
                                                    }
                                                }
                                            }
                                            catch (Exception exec)
                                            { 
                                            ObjectHolder.m_objLogFile.Error(exec.Message);
                                            ObjectHolder.m_objLogFile.Error(exec.StackTrace);
                                            }
                                            finally
                                            {
                                                cellValue2 = null;
                                                aAttachIds = null;
                                                objAttachment = null;
                                            }

                                            break;
                                        }
                                    case "Size":
                                        {
                                            // int.Parse throws on values above Int32.MaxValue, and
                                            // the per-column catch then keeps the earlier size.
                                            m_oMail.Size = int.Parse(cellValue[0].ToString());
                                            break;
                                        }
                                    case "MessageClass":
                                        {
                                            m_oMail.MessageClass = cellValue[0].ToString();
                                            break;
                                        }
                                    case "RecipientList":
                                        {
                                                                                        
                                             try
                                             {

                                                 string strTo=null;
                                                  string strCc = null;
                                                  string strBcc=null;
                                                  string strCellValue=null;
                                                  
                                                  if (cellValue[0] != null)
                                                  {
                                                      if (cellValue[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                          strCellValue = BitConverter.ToString((byte[])cellValue[0]).Replace("-", "");
                                                      else
                                                          strCellValue = cellValue[0].ToString();
                                                  }
                                                  // The three-string overload of GetRecepients fills
                                                  // To, CC and BCC, which then replace the mail's
                                                  // fields even when they come back null.
                                                  if (strCellValue != null)
                                                      EdbRecipient.GetRecepients(strCellValue, ref strTo, ref strCc, ref strBcc, m_appVariables);
                                                  m_oMail.To = strTo;
                                                  m_oMail.CC=strCc;
                                                  m_oMail.BCC=strBcc;
                                                    strCellValue=null;
                                                     strTo=null;
                                                  strCc = null;
                                                  strBcc=null;
                                            }
                                            catch (Exception exec)
                                            {
                                                ObjectHolder.m_objLogFile.Info(exec.Message);
                                                ObjectHolder.m_objLogFile.Info(exec.StackTrace);
                                            }
                                            break;
                                        }
                                    // For example, the prefix "RE:" and the subject "Hi" give "RE:
                                    // Hi", and a null subject gives "RE: " with a trailing space.
                                    // NULs are removed from the prefix only.
                                    case "SubjectPrefix":
                                        {
                                            // The prefix is prepended to the subject already set.
                                            // Because the blobs are parsed before this loop, that
                                            // subject comes from the blobs.
                                            m_oMail.Subject = cellValue[0].ToString().Replace("\0", string.Empty) + " " + m_oMail.Subject;
                                            break;
                                        }
                                    case "Sensitivity":
                                        {
                                            // A parse failure is caught per column and leaves
                                            // Sensitivity unchanged.
                                            m_oMail.Sensitivity = int.Parse(cellValue[0].ToString());
                                            break;
                                        }
                                    default:
                                        {

                                            break;
                                        }
                                }
                            }
                            catch (Exception exec)
                            {
                                ObjectHolder.m_objLogFile.Error(exec.Message);
                                ObjectHolder.m_objLogFile.Error(exec.StackTrace);
                            }

                        }
                }
                // mailID is attached even when no MessageId or FolderId column was seen, with its
                // fields left at their defaults.
                m_oMail.m_objMail_ID = mailID;
                // true means the row was walked, not that every column was applied; per-column
                // failures are only logged.
                isValid = true;
            }

            catch (Exception exec)
            {
                ObjectHolder.m_objLogFile.Error(exec.Message);
                ObjectHolder.m_objLogFile.Error(exec.StackTrace);
            }
            return isValid;
        }

        /// <summary>
        /// Converts a hex string two characters per byte. For example, "0A1F" gives {0x0A, 0x1F}.
        /// Throws for null, empty or odd-length input, and Convert.ToByte throws on a non-hex pair.
        /// </summary>
        static public byte[] ConvertHexStringToByteArrayy(string hexString)
        {
            if (string.IsNullOrEmpty(hexString))
            {
                throw new ArgumentException("Hex string cannot be null or empty");
            }

            // Ensure the hex string has an even number of characters (2 per byte)
            if (hexString.Length % 2 != 0)
            {
                throw new ArgumentException("Hex string length must be even");
            }

            // For "0A1F" the array has 2 bytes.
            byte[] byteArray = new byte[hexString.Length / 2];

            for (int i = 0; i < byteArray.Length; i++)
            {
                string hex = hexString.Substring(i * 2, 2); // Take two chars at a time
                // Convert.ToByte with base 16 accepts upper- and lower-case digits, so "0a" and
                // "0A" both give 10.
                byteArray[i] = Convert.ToByte(hex, 16);
                    // Convert hex string to byte
                
            }

            return byteArray;
        }

        /// <summary>
        /// Parses the newer property-blob layout, which the caller picks when byte 5 of the blob is
        /// 4. After a 6-byte preamble and a UInt16 count, all the (type byte, property ID UInt16)
        /// headers come first, and their values follow in the same order. Always returns false, so
        /// callers must not rely on the result.
        /// </summary>
        private bool SetProperties_2016(byte[] p_btData, string p_strMailBoxID, out int p_PidTagInternetCodepage)
        {
            bool returnVal = false;

            #region variableDeclaration
            // Positions are absolute within the blob, which the offset-based string readers below
            // rely on.
            MemoryStream mStream = new MemoryStream(p_btData);
            BinaryReader mReader = new BinaryReader(mStream);

            ushort ushValueCount = 0;
            uint ulOffSet = 0;
            ushort ushPropertyID = 0;
            int iPropertyType = 0;
            ulong ulAffectedValue = 0;
            uint uintType = 0;
            DateTime dtVal = DateTime.MinValue;
            string strVal = "";
            ushort ushCurrentOffset = 0;
            double dblVal = 0;
            byte[] arrByteValue = null;
            // Maps each property ID to its type byte, in header order.
            Dictionary<ushort, int> dictPropertyMapping = new Dictionary<ushort, int>();
            #endregion
            // The out value starts as the mail's current code page, so callers get it unchanged
            // when the blob has no PR_INTERNET_CPID entry or parsing stops early.
            p_PidTagInternetCodepage = m_oMail.InternetCodepage;
            try
            {

                // The mailbox is looked up in the shared mailbox table. When the result is not an
                // EdbMailbox, nothing is parsed and the default code page is returned.
                EdbMailbox edbMailBox = m_appVariables.hshMailbox[p_strMailBoxID] as EdbMailbox;
                if (edbMailBox != null)
                {
                    // The first 6 bytes are skipped; byte 5 among them is the layout marker the
                    // caller tested.
                    mStream.Position += 6;
                    ushValueCount = mReader.ReadUInt16();


                    // Headers are three bytes each. For a count of 2, the headers sit at bytes 8
                    // to 13 and the first value starts at byte 14.
                    while (ushValueCount > 0)
                    {
                        iPropertyType = mReader.ReadByte();
                        ushPropertyID = mReader.ReadUInt16();
                        // Dictionary.Add throws on a repeated property ID. The outer catch then
                        // abandons the rest of the blob.
                        dictPropertyMapping.Add(ushPropertyID, iPropertyType);
                        ushValueCount--;
                    }
                    // Values are consumed in the dictionary's enumeration order, which must match
                    // the header order for each value to be read from the right place.
                    foreach (KeyValuePair<ushort, int> kvp in dictPropertyMapping)
                    {
                        strVal = "";
                        uintType = 0;

                        // A type byte not handled below moves nothing, so the next value is read
                        // from the same position.
                        iPropertyType = kvp.Value;
                        ushPropertyID = kvp.Key;
                        // The current position is truncated to 16 bits, so value offsets only hold
                        // for blobs under 64 KB.
                        ulOffSet = (ushort)mReader.BaseStream.Position;
                        // A marker other than 32 or 36 consumes only the marker byte itself.
                        if (iPropertyType == 8 || iPropertyType == 32)
                        {
                            // For these types a marker byte decides the width. Marker 36 is
                            // followed by 8 more bytes. After marker 32, the next byte is peeked
                            // and the stream steps back one byte.
                            uintType = mReader.ReadByte();
                            if (uintType == 32)
                            {
                                // With marker 32 followed by 36, the 8 skipped bytes start at the
                                // peeked byte, so the value takes 9 bytes including the first
                                // marker.
                                uintType = mReader.ReadByte();
                                mReader.BaseStream.Seek(mReader.BaseStream.Position - 1, SeekOrigin.Begin);
                                if (uintType == 36)
                                    mReader.ReadBytes(8);
                            }
                            else if (uintType == 36)
                                mReader.ReadBytes(8);

                        }
                        else if (iPropertyType == 16)
                        {
                            // For type 16, the UInt16 read here becomes uintType. That is the
                            // value stored as the code page for PR_INTERNET_CPID.
                            uintType = mReader.ReadUInt16();//WCHAR
                        }
                        else if (iPropertyType == 24)
                        {
                            // Marker 25 stores a one-byte value and marker 26 a two-byte value in
                            // uintType, while 27 skips four bytes. Any other marker consumes only
                            // itself.
                            uint uintVal = mReader.ReadByte();
                            if (uintVal == 25)
                                uintType = mReader.ReadByte();
                            else if (uintVal == 26)
                                uintType = mReader.ReadUInt16();
                            else if (uintVal == 27)
                                mReader.ReadBytes(4);
                        }
                        else if (iPropertyType == 64)
                        {
                            // Marker 178 is followed by 4 bytes, marker 64 by 16, and any other
                            // marker by 8.
                            uintType = mReader.ReadByte();
                            if (uintType == 178)
                            {
                                mReader.ReadBytes(4);
                            }
                            else if (uintType == 64)
                            {
                                mReader.ReadBytes(16);
                            }
                            else
                            {
                                mReader.ReadBytes(8);
                            }
                        }
                        else if (iPropertyType == 56)
                        {
                            // For type 56, marker byte 56 means a full 8-byte FILETIME follows.
                            // Any other marker means a 4-byte count of minutes since 1601-01-01;
                            // for example, 60 gives 1601-01-01 01:00.
                            ushCurrentOffset = (ushort)mReader.BaseStream.Position;
                            dtVal = DateTime.MinValue;
                            uintType = mReader.ReadByte();
                            // Fewer than 4 bytes left means the date stays DateTime.MinValue, and
                            // the date cases below then assign MinValue.
                            if (!(mReader.BaseStream.Length - mReader.BaseStream.Position < 4))
                            {
                                try
                                {
                                    if (uintType == 56)
                                    {
                                        // FromFileTime converts to local time. A value outside its
                                        // range throws, the catch keeps DateTime.MinValue, and the
                                        // 8 bytes have still been consumed.
                                        ulAffectedValue = mReader.ReadUInt64();
                                        dtVal = DateTime.FromFileTime((long)ulAffectedValue);
                                    }
                                    else
                                    {
                                        ulAffectedValue = mReader.ReadUInt32();
                                        dtVal = new DateTime(1601, 01, 01).AddMinutes((double)(long)ulAffectedValue);
                                    }
                                }
                                catch (Exception exec)
                                { }
                            }
                        }
                        else if (iPropertyType == 200) // Multivalue
                        {
                            // The multivalue reader starts at the current position and advances
                            // ulOffSet past the data; the stream is then moved to match.
                            m_appVariables.m_objHelper.ReadMultivaluedData_2013(p_btData, ref ulOffSet, out strVal);
                            mReader.BaseStream.Position = ulOffSet;

                        }
                        else if (iPropertyType == 72)
                        {
                            // ReadRecord advances ulOffSet past the string, and the reader is
                            // moved to match so the next value starts in the right place.
                            m_appVariables.m_objHelper.ReadRecord(p_btData, ref ulOffSet, m_oMail.InternetCodepage, out strVal);
                            mReader.BaseStream.Position = ulOffSet;
                        }
                        else if (iPropertyType == 80)
                        {
                            m_appVariables.m_objHelper.ReadRecord(p_btData, ref ulOffSet, m_oMail.InternetCodepage, out strVal);
                            mReader.BaseStream.Position = ulOffSet;
                        }
                        else if (iPropertyType == 48) //Invalid
                        {
                            // An invalid-type value occupies one byte.
                            mReader.BaseStream.Position = ulOffSet + 1;
                        }

                        // Every property ID runs through this switch even when its value type did
                        // not set strVal or dtVal. Those fields were reset only for strVal and
                        // uintType, so a case may see the previous value's date.
                        switch (ushPropertyID)
                        {
                            // The class is written even when strVal is empty, so a later empty
                            // entry clears an earlier one.
                            case 0x001A://PR_MESSAGE_CLASS
                                m_oMail.MessageClass = strVal;
                                break;
                            case 0x1035://PR_INTERNET_MESSAGE_ID
                                // For example, "<id@h>" is stored as "id@h".
                                if (!string.IsNullOrEmpty(strVal))
                                    m_oMail.InternetMessageID = strVal.Replace("<", "").Replace(">", "");
                                break;
                            // Both the conversation topic and the subject overwrite Subject, so
                            // whichever comes later in the blob wins.
                            case 0x0070://PR_CONVERSATION_TOPIC
                                m_oMail.Subject = strVal;
                                break;
                            case 0x0037://PR_SUBJECT
                                m_oMail.Subject = strVal;
                                break;
                            // The normalized subject is used only when neither of the entries
                            // above set a subject.
                            case 0x0E1D://PR_NORMALIZED_SUBJECT
                                if(string.IsNullOrEmpty( m_oMail.Subject))
                                {
                                    m_oMail.Subject = strVal;
                                }
                                break;
                            // The sender name always overwrites, while PR_SENT_REPRESENTING_NAME
                            // fills only an empty name, so the result depends on which entry comes
                            // first in the blob.
                            case 0x0C1A://PR_SENDER_NAME
                                m_oMail.SenderName = strVal;
                                break;
                            case 0x0042://PR_SENT_REPRESENTING_NAME
                                if (string.IsNullOrEmpty(m_oMail.SenderName))
                                    m_oMail.SenderName = strVal;
                                break;
                            case 0x0C1E://PR_SENDER_ADDRTYPE
                                m_oMail.SenderEmailType = strVal;
                                break;
                            // Compared with SetProperties_2013, these IDs also include 0x5D08, and
                            // the first address is accepted only if it contains '@'.
                            case 0x0C1F:
                            case 0x5D01:
                            case 0x5D02:
                            case 0x5D08:
                                // An address is accepted only if it contains '@'. A stored address
                                // without '@' is replaced by any later value of these IDs.
                                if (string.IsNullOrEmpty(m_oMail.SenderEmailAddress))
                                {
                                    if (strVal.Contains("@"))
                                    {
                                        m_oMail.SenderEmailAddress = strVal;
                                        if (m_oMail.SenderEmailAddress.IndexOf("@") != -1)
                                            m_oMail.SenderEmailType = "SMTP";
                                    }
                                }
                                else if (m_oMail.SenderEmailAddress.IndexOf("@") == -1)
                                {
                                    // A later value replaces a stored address that lacks '@', even
                                    // when the new value lacks '@' too.
                                    m_oMail.SenderEmailAddress = strVal;
                                    m_oMail.SenderEmailType = "SMTP";
                                }
                                break;

                            case 0x3FDE://PR_INTERNET_CPID
                                // The code page is whatever the type handling left in uintType.
                                // For example, type 16 with the bytes E9 FD gives 65001.
                                p_PidTagInternetCodepage = (int)uintType;
                                m_oMail.InternetCodepage = p_PidTagInternetCodepage;
                                break;


                            case 0x0E06://PR_MESSAGE_DELIVERY_TIME
                                // The received and sent times are set only while still unset. This
                                // keeps values that were set first, for example from the view
                                // table or from an earlier blob.
                                if (DateTime.MinValue == m_oMail.ReceivedDateTime)
                                    m_oMail.ReceivedDateTime = dtVal;
                                break;

                            case 0x0039://PR_CLIENT_SUBMIT_TIME
                                if (DateTime.MinValue == m_oMail.SentOn)
                                    m_oMail.SentOn = dtVal;
                                break;
                            // Both category IDs write the same field, so the later one in the blob
                            // wins.
                            case 0x8002:
                            case 0x80B6:
                                {
                                    m_oMail.Categories = strVal;
                                    break;
                                }
                            case 0x007D://PR_TRANSPORT_MESSAGE_HEADERS
                                {
                                    m_oMail.TransportMessageHeader = strVal;
                                    break;
                                }
                        }
                    }

                }
                dictPropertyMapping.Clear();
            }
            catch (Exception exec)
            {
                ObjectHolder.m_objLogFile.Error(exec.Message);
                ObjectHolder.m_objLogFile.Error(exec.StackTrace);
            }
            return returnVal;
        }
        /// <summary>
        /// Parses the older property-blob layout. After a 6-byte preamble and a UInt16 count come
        /// 8-byte entries: type UInt16, property ID UInt16, then a UInt32 that is either the value
        /// itself or an offset to it. Always returns false.
        /// </summary>
        internal bool SetProperties_2013(byte[] p_btData, string p_strMailboxId, out int p_PidTagInternetCodepage)
        {
            bool returnVal = false;

            #region variableDeclaration
            // As in the newer parser, the reader works on absolute blob positions.
            MemoryStream mStream = new MemoryStream(p_btData);
            BinaryReader mReader = new BinaryReader(mStream);

            ushort ushValueCount = 0;
            uint ulOffSet = 0;
            ushort ushIDType = 0;
            ushort ushPropertyID = 0;
            ulong ulAffectedValue = 0;
            uint uintType = 0;
            DateTime dtVal = DateTime.MinValue;
            string strVal = "";
            ushort ushCurrentOffset = 0;
            double dblVal = 0;

            #endregion
            p_PidTagInternetCodepage = m_oMail.InternetCodepage;
            try
            {
                // The mailbox is needed here for its named-property mapping. Without an
                // EdbMailbox, nothing is parsed.
                EdbMailbox edbMailBox = m_appVariables.hshMailbox[p_strMailboxId] as EdbMailbox;
                if (edbMailBox != null)
                {
                    // Entries start at byte 8. For a count of 3, they occupy bytes 8 to 31.
                    mStream.Position += 6;
                    ushValueCount = mReader.ReadUInt16();
                    while (ushValueCount > 0)
                    {
                        // Stops when less than a full 8-byte entry is left, which protects against
                        // a count larger than the data.
                        if (mReader.BaseStream.Length - mReader.BaseStream.Position < 8)
                            break;
                        try
                        {

                            ushIDType = mReader.ReadUInt16();
                            ushPropertyID = mReader.ReadUInt16();
                            // The third field is a little-endian UInt32 whose meaning depends on
                            // the type.
                            ulOffSet = mReader.ReadUInt32();//*
                            // strVal and dtVal are not reset for each entry, so a type that sets
                            // neither hands the previous entry's value to the switch.
                            if (ushIDType == 0x1818 || ushIDType == 0x0808)
                            {
                                // For these two types the 32-bit field holds the value inline
                                // rather than an offset.
                                uintType = ulOffSet;
                            }
                            else if (ushIDType == 0x3838)
                            {
                                ushCurrentOffset = (ushort)mReader.BaseStream.Position;
                                dtVal = DateTime.MinValue;
                                // Values stored at an offset begin with one type byte, so reading
                                // starts at offset + 1. The entry position is saved first and
                                // restored afterwards, so the next header is read in sequence.
                                mReader.BaseStream.Position = ulOffSet + 1;//For All Trimmed Messages.
                                if (!(mReader.BaseStream.Length - mReader.BaseStream.Position < 8))
                                {
                                    // Eight bytes are read from offset + 1 only when that many
                                    // remain; otherwise dtVal stays MinValue.
                                    ulAffectedValue = mReader.ReadUInt64();
                                    try
                                    {
                                        dtVal = DateTime.FromFileTime((long)ulAffectedValue);
                                    }
                                    catch (Exception exec)
                                    { }
                                }
                                // The saved position was cast to ushort, so entries beyond 64 KB
                                // into the blob would resume at a wrong place.
                                mReader.BaseStream.Position = ushCurrentOffset;

                            }
                            else if (ushIDType == 0xC8C8)//0xC8C8-Multivalue
                            {
                                // The helper reads the array from the given offset, so the
                                // stream's position, and with it the next header, is unaffected.
                                m_appVariables.m_objHelper.ReadMultivaluedData_2013(p_btData, ref ulOffSet, out strVal);
                            }
                            else if (ushIDType == 0x4848)//0x4848
                            {
                                // Strings are decoded with the mail's current code page, so
                                // entries before and after a PR_INTERNET_CPID entry can be decoded
                                // with different code pages.
                                m_appVariables.m_objHelper.ReadRecord(p_btData, ref ulOffSet, m_oMail.InternetCodepage, out strVal);
                            }
                            else if (ushIDType == 0x5050)//0x5050
                            {
                                m_appVariables.m_objHelper.ReadRecord(p_btData, ref ulOffSet, m_oMail.InternetCodepage, out strVal);
                            }
                            else if (ushIDType == 0x3030)//0x3030
                            {
                                // A double is read at offset + 1 and the position is restored.
                                // uintType is cleared before the read.
                                ushCurrentOffset = (ushort)mReader.BaseStream.Position;
                                uintType = 0;
                                mReader.BaseStream.Position = ulOffSet + 1;//For All Trimmed Messages.
                                dblVal = mReader.ReadDouble();
                                mReader.BaseStream.Position = ushCurrentOffset;
                            }

                            // Named properties are remapped through the mailbox's own mapping
                            // table before the switch. A mapped value that is not numeric leaves
                            // the ID unchanged.
                            if (edbMailBox.m_extendedPropertyNameMapping != null && edbMailBox.m_extendedPropertyNameMapping.ContainsKey(ushPropertyID.ToString()))
                            {
                                try
                                {
                                    string s = edbMailBox.m_extendedPropertyNameMapping[ushPropertyID.ToString()] as string;
                                    // Mapping keys and values are decimal text. ID 0x8005 is
                                    // looked up as "32773", and a mapped value "55" turns it into
                                    // 0x0037, the subject. A value above 65535 throws, and the
                                    // original ID is kept.
                                    if (!string.IsNullOrEmpty(s))
                                        ushPropertyID = Convert.ToUInt16(s);
                                }
                                catch (Exception exec)
                                { }
                            }
                            switch (ushPropertyID)
                            {
                                // Here the conversation topic fills only an empty subject, while
                                // the newer parser lets it overwrite.
                                case 0x0070://PR_CONVERSATION_TOPIC
                                    if (string.IsNullOrEmpty(m_oMail.Subject))
                                        m_oMail.Subject = strVal;
                                    break;
                                case 0x001A://PR_MESSAGE_CLASS
                                    // S/MIME message classes are reported as IPM.Note.
                                    if (!string.IsNullOrEmpty(strVal) && strVal.ToLower().Contains("smime"))
                                        m_oMail.MessageClass = "IPM.Note";
                                    else
                                        m_oMail.MessageClass = strVal;
                                    break;
                                case 0x0037://PR_SUBJECT
                                    // The subject is re-read at its offset as UTF-8, replacing
                                    // whatever the generic type handling decoded.
                                    ulOffSet = BitConverter.ToUInt32(p_btData, (int)mReader.BaseStream.Position - 4);
                                    // Position minus 4 is the start of the UInt32 just read, so
                                    // the raw offset is fetched again; ulOffSet may already have
                                    // been advanced by the string read above.
                                    m_appVariables.m_objHelper.ReadRecord(p_btData, ref ulOffSet, Encoding.UTF8.CodePage, out strVal);
                                    m_oMail.Subject = strVal;
                                    break;
                                case 0x0C1A://PR_SENDER_NAME
                                    m_oMail.SenderName = strVal;
                                    break;
                                case 0x0042://PR_SENT_REPRESENTING_NAME
                                    if (string.IsNullOrEmpty(m_oMail.SenderName))
                                        m_oMail.SenderName = strVal;
                                    break;
                                case 0x0C1E://PR_SENDER_ADDRTYPE
                                    m_oMail.SenderEmailType = strVal;
                                    break;
                                case 0x0C1F:
                                case 0x5D01:
                                case 0x5D02:
                                    // The first address is taken even without '@'; the type
                                    // becomes SMTP only when it has one.
                                    if (string.IsNullOrEmpty(m_oMail.SenderEmailAddress))
                                    {
                                        m_oMail.SenderEmailAddress = strVal;
                                        if (m_oMail.SenderEmailAddress.IndexOf("@") != -1)
                                            m_oMail.SenderEmailType = "SMTP";
                                    }
                                    else if (m_oMail.SenderEmailAddress.IndexOf("@") == -1)
                                    {
                                        m_oMail.SenderEmailAddress = strVal;
                                        m_oMail.SenderEmailType = "SMTP";
                                    }
                                    break;

                                case 0x3FDE://PR_INTERNET_CPID
                                    // uintType holds the inline value for type 0x1818 or 0x0808
                                    // entries, so the code page comes from that field.
                                    p_PidTagInternetCodepage = (int)uintType;
                                    m_oMail.InternetCodepage = p_PidTagInternetCodepage;
                                    break;


                                case 0x0E06://PR_MESSAGE_DELIVERY_TIME
                                    if (DateTime.MinValue == m_oMail.ReceivedDateTime)
                                        m_oMail.ReceivedDateTime = dtVal;
                                    break;

                                case 0x0039://PR_CLIENT_SUBMIT_TIME
                                    if (DateTime.MinValue == m_oMail.SentOn)
                                        m_oMail.SentOn = dtVal;
                                    break;
                                // In this layout only 0x8002 maps to categories.
                                case 0x8002:
                                    {
                                        m_oMail.Categories = strVal;
                                        break;
                                    }
                            }
                            // The count is decremented only when an entry is handled without an
                            // exception. After a failure the loop goes on reading the next 8 bytes
                            // and relies on the length check above to end.
                            ushValueCount--;
                        }

                        catch (Exception exec)
                        {
                            // A failing entry is logged, and the loop continues from the current
                            // stream position.
                            ObjectHolder.m_objLogFile.Error("in loop");
                            ObjectHolder.m_objLogFile.Error(exec.Message);
                            ObjectHolder.m_objLogFile.Error(exec.StackTrace);
                        }

                    }
                }
            }
            catch (Exception exec)
            {
                ObjectHolder.m_objLogFile.Error(exec.Message);
                ObjectHolder.m_objLogFile.Error(exec.StackTrace);
            }
            return returnVal;
        }
        /// <summary>
        /// Decodes a compressed RTF body. The 16-byte header holds, in order, the compressed size,
        /// the uncompressed size, a magic number and a CRC. The LZFu magic means the data is
        /// compressed; the MELA magic means plain data follows the header. Returns false for any
        /// other magic, or when reading the header throws, and p_StrValue then stays null.
        /// </summary>
        internal static bool LzfuDecoderVersion2(byte[] p_InBufferArr, out string p_StrValue)
        {
            // Stays null until a header is recognised, so callers see null on every false return.
            p_StrValue = null;
            //default rtf dictionary prebuffer
            string strDefaultRTFFormatText = "{\\rtf1\\ansi\\mac\\deff0\\deftab720{\\fonttbl;}{\\f0\\fnil \\froman \\fswiss \\fmodern \\fscript \\fdecor MS Sans SerifSymbolArialTimes New RomanCourier{\\colortbl\\red0\\green0\\blue0\n\r\\par \\pard\\plain\\f0\\fs20\\b\\i\\u\\tab\\tx";

            byte[] newBuffer = null;
            // This 4096-byte ring buffer is the dictionary that back-references point into, and it
            // starts with the fixed RTF prefix.
            byte[] output1 = new byte[4096];
            MemoryStream mStream = new MemoryStream(p_InBufferArr);
            BinaryReader mBinReader = new BinaryReader(mStream);
            byte[] temp = null;
            try
            {
                // The header fields are little-endian Int32 values. An input shorter than 16 bytes
                // throws here, and the method returns false.
                int compressedSize = mBinReader.ReadInt32();
                int uncompressedSize = mBinReader.ReadInt32();
                int magic = mBinReader.ReadInt32();
                int CRC = mBinReader.ReadInt32();

                if (magic == 0x75465a4c)
                {

                    // Each reference token takes two input bytes and expands to at most 17 output bytes
                    long maxUncompressedSize = ((long)p_InBufferArr.Length - 16) * 17 / 2;
                    // The output is capped at what the input could produce. For a 100-byte input
                    // the cap is (100 - 16) * 17 / 2 = 714 bytes, so a header claiming more gets
                    // 714. A negative claimed size makes the allocation throw, and the method
                    // returns false.
                    newBuffer = new byte[(int)Math.Min((long)uncompressedSize, maxUncompressedSize)];
                    int resultCount = 0;
                    // Compressed data starts right after the 16-byte header.
                    int inCurrent = 16;

                    //  Converting the RTF header string into byte array
                    try
                    {
                        temp = System.Text.Encoding.UTF8.GetBytes(strDefaultRTFFormatText);
                        // The prefix is pure ASCII, so its character count equals its UTF-8 byte
                        // count and the copy length matches.
                        System.Array.Copy(temp, 0, output1, 0, strDefaultRTFFormatText.Length);
                    }
                    catch (Exception exec)
                    {
                        ObjectHolder.m_objLogFile.Error(exec.Message);
                        ObjectHolder.m_objLogFile.Error(exec.StackTrace);
                    }
                    // New dictionary bytes are written right after the prefix and wrap around at
                    // 4096.
                    int writeCurrent = strDefaultRTFFormatText.Length;

                    // Decoding stops two bytes before the end of the input or when the output is
                    // full, whichever comes first.
                    while (inCurrent < p_InBufferArr.Length - 2 && resultCount < newBuffer.Length)
                    {
                        // Each flag byte controls the next 8 tokens, starting from its lowest bit.
                        // A set bit means a 2-byte back-reference and a clear bit means one
                        // literal byte.
                        int flagCount = p_InBufferArr[inCurrent++] & 0xFF;

                        // The flag byte is shifted right after each token, so bit 0 governs the
                        // first token and bit 7 the last.
                        for (int q = 0; q < 8 && resultCount < newBuffer.Length; q++, flagCount >>= 1)
                        {
                            if ((flagCount & 0x1) == 0x1)
                            {
                                // A reference that runs past the end of the input throws here,
                                // outside the inner try, so the whole decode returns false.
                                int offset = p_InBufferArr[inCurrent++] & 0xFF;
                                int tmp = p_InBufferArr[inCurrent++] & 0xFF;
                                int length = tmp & 0xF;
                                // The reference packs a 12-bit dictionary offset and a 4-bit
                                // length, and the length is stored minus 2. For example, bytes
                                // 0x2D 0x43 give offset (0x2D << 4) | 4 = 724 and length 3 + 2 =
                                // 5.
                                int offset1 = (offset << 4) | (tmp >> 4);
                                length += 2;

                                // Copying starts at the dictionary offset and wraps at 4096, as
                                // the write position does.
                                int index = offset1;

                                try
                                {
                                    for (int i = 0; i < length && resultCount < newBuffer.Length; i++)
                                    {

                                        newBuffer[resultCount++] = output1[index];

                                        // Every copied byte is also written back into the
                                        // dictionary, so a reference may overlap the bytes it is
                                        // producing.
                                        output1[writeCurrent] = output1[index];
                                        writeCurrent++;
                                        writeCurrent %= 4096;
                                        index++;
                                        index %= 4096;
                                    }
                                }
                                catch (Exception exec)
                                {
                                    ObjectHolder.m_objLogFile.Error(exec.Message);
                                    ObjectHolder.m_objLogFile.Error(exec.StackTrace);
                                }

                            }
                            else
                            {
                                // A literal goes both into the dictionary and into the output, so
                                // later references can copy it.
                                output1[writeCurrent] = p_InBufferArr[inCurrent];
                                writeCurrent++;
                                writeCurrent %= 4096;
                                newBuffer[resultCount++] = p_InBufferArr[inCurrent++];
                            }
                        }
                    }
                    // A size mismatch is only logged. The partial output is still returned as
                    // success.
                    if (!(resultCount == uncompressedSize))
                    {
                        ObjectHolder.m_objLogFile.Info("Error decompressing RTF! Expected " + uncompressedSize + " bytes, got " + resultCount + "bytes");
                    }

                    // Bytes past resultCount stay zero, so a short stream leaves trailing NUL
                    // characters in the string.
                    p_StrValue = System.Text.Encoding.UTF8.GetString(newBuffer);

                    return true;
                }

                if (magic == 0x414c454d) // MELA = uncompressed
                {
                    // This branch copies everything after the header and does not use the size
                    // fields.
                    newBuffer = new byte[p_InBufferArr.Length - 16];

                    System.Array.Copy(p_InBufferArr, 16, newBuffer, 0, p_InBufferArr.Length - 16);


                    // Both branches decode the bytes as UTF-8.
                    p_StrValue = System.Text.Encoding.UTF8.GetString(newBuffer);
                    return true;
                }
            }
            catch (Exception exec)
            { }
            finally
            {
                // The finally block runs on every return path and closes the reader and the
                // stream.
                if (mBinReader != null)
                {
                    mBinReader.Close();
                    mBinReader = null;
                }

                if (mStream != null)
                {
                    mStream.Close();
                    mStream = null;
                }
                newBuffer = null;
                temp = null;
                output1 = null;

            }
            // Reached for an unknown magic or after any exception.
            return false;
        }
        #endregion
    }
    #endregion
}
