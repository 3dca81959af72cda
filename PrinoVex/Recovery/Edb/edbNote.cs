using System;
using System.Data;
using PrinoVex.Reader2;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.CompilerServices;
using TORTEZA.DalvoNix;
using PrinoVex.Reader2.Base.FSUtility;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// Class defines all necessary information about a Note object. This object stores information about message id, folder id of the containing folder,color
    /// , mailbox id , categories  ,subject , is having attachment , date  and Body of the message.
    /// </summary>
    [Serializable()]
    public class EdbNote
    {
        /// <summary>
        /// Supplies what this class reads from outside: the demo flag isReaderDemo, the decoding
        /// helper m_objHelper, the mailbox table hshMailbox and the per-folder table map
        /// hshFidDatatableMap. Only the constructor assigns it, and the methods that use it expect
        /// it to be non-null.
        /// </summary>
        EdbEngine.ApplicationVariables m_appVariables;

        /// <summary>
        /// This datafield stores a NoteItem containing all the properties and extracted attachments.
        /// </summary>
        public TORTEZA.DalvoNix.NoteItem m_oNoteItem;

        /// <summary>
        /// Stores offset of this object as of an EDB file
        /// </summary>
        internal EdbEngine.EdbMessageOffset m_edbMessageOffset = null;

        /// <summary>
        /// Stores message id
        /// </summary>
        internal string m_messageID;

        /// <summary>
        /// Arraylist of attachmnt table rows information of this Note object.
        /// </summary>
        internal ArrayList m_attachOffsetList = null;

        /// <summary>
        /// Hashtable containing all Note objects of a sellected eml file against encoded messageID.
        /// </summary>
        internal static Hashtable f_hshNoteMap = new Hashtable();

        /// <summary>
        ///  Array of attachmnts of this object.
        /// </summary>
        public EdbAttachment[] objNoteAttachment = null;

        /// <summary>
        /// FolderID of contaning folder.
        /// </summary>
        private string m_strFolderId;

        /// <summary>
        /// Color of the note
        /// </summary>
        private int m_iColor;

        /// <summary>
        ///MailboxID of containing mailbox
        /// </summary>
        private string m_mailBoxID;

        /// <summary>
        /// Categories
        /// </summary>
        private string m_strCategories;

        /// <summary>
        /// NoteID
        /// </summary>
        private string m_strNoteId;

        /// <summary>
        /// From
        /// </summary>
        private string m_strFrom;

        /// <summary>
        /// Subject
        /// </summary>
        private string m_strSubject;

        /// <summary>
        /// true if contains attachmnts
        /// </summary>
        private bool m_boolHasAttachment;

        /// <summary>
        /// Date of the Note obj
        /// </summary>
        private string m_strDate;

        /// <summary>
        /// Body of the Note
        /// </summary>
        private string m_strBody;

        /// <summary>
        /// RTFBody of the Note
        /// </summary>
        private string m_strRTFBody;

        /// <summary>
        /// Type of the Note Obj.
        /// </summary>
        private string m_strType;

        /// <summary>
        /// To Recepients of note
        /// </summary>
        private EdbRecipient[] m_objTo;

        /// <summary>
        ///CC Recepients of note
        /// </summary>
        private EdbRecipient[] m_objCC;

        /// <summary>
        /// BCC recepients of note
        /// </summary>
        private EdbRecipient[] m_objBCC;
        /// <summary>
        /// Constructor for App Variables.
        /// </summary>
        /// <param name="p_appVariables"></param>
        public EdbNote(EdbEngine.ApplicationVariables p_appVariables)
        {
            // Only stores the reference; m_oNoteItem stays null until one of the
            // SetMessageTableFields methods runs, so reading it before that gives null.
            m_appVariables = p_appVariables;
        }

        #region Datastructure  properties
        /// <summary>
        /// Gets and Sets value of the FolderID.
        /// </summary>
        public string strFolderId
        {
            // Filled from column Q6748 by the first two parsing methods and used as the key of
            // hshFidDatatableMap in AddItemToGlobalHash.
            get { return m_strFolderId; }
            // The internal setter keeps assignment inside this assembly, mainly the parsing
            // methods of this class.
            internal set { m_strFolderId = value; }
        }

        /// <summary>
        /// Gets and Sets value of the   note color.
        /// </summary>
        public int Color
        {
            // This is the note's own color field; the parsing methods write color to
            // m_oNoteItem.Color instead, so this property keeps its default of zero unless its
            // setter is called.
            get { return m_iColor; }
            internal set { m_iColor = value; }
        }

        /// <summary>
        /// Gets and Sets value of the  MailBoxID/
        /// </summary>
        public string strMailBoxID
        {
            // None of the parsing methods here assigns strMailBoxID; SetMessageTableFields_2013
            // receives the mailbox id as a parameter and passes it on to the blob parsers.
            get { return m_mailBoxID; }
            internal set { m_mailBoxID = value; }
        }

        /// <summary>
        /// Gets and Sets value of the Notes Categories.
        /// </summary>
        public string Categories
        {
            // Only the MS800e case writes this property, after invalid path characters are
            // replaced; the other category keys change only m_oNoteItem.Categories.
            get { return m_strCategories; }
            internal set { m_strCategories = value; }
        }

        /// <summary>
        /// Gets and Sets value of the  NoteID.
        /// </summary>
        public string strNoteId
        {
            // Filled from column N67b0 by the first two parsing methods and written to the Id
            // column of the folder table.
            get { return m_strNoteId; }
            internal set { m_strNoteId = value; }
        }

        /// <summary>
        /// Gets and Sets value of the FROM to fill.
        /// </summary>
        public string strFrom
        {
            // Read by SetDatatableValues for the From column; none of the parsing methods here
            // assigns it, so that column shows only what was set through this setter.
            get { return m_strFrom; }
            internal set { m_strFrom = value; }
        }

        /// <summary>
        /// Gets and Sets value of the Subject to fill.
        /// </summary>
        public string strSubject
        {
            // The only property here with a public setter. Both Se1d and S70 write it together
            // with m_oNoteItem.Subject, so the two stay equal after parsing.
            get { return m_strSubject; }
            set { m_strSubject = value; }
        }

        /// <summary>
        /// Gets and Sets value of the HasAttachment  to fill.
        /// </summary>
        public bool boolHasAttachment
        {
            // Set from column Be1b: only the exact lowercase text true sets it, so any other text,
            // including True, leaves it false.
            get { return m_boolHasAttachment; }
            internal set { m_boolHasAttachment = value; }
        }

        /// <summary>
        /// Gets and Sets value of the  Date to fill.
        /// </summary>
        public string strDate
        {
            // Holds the creation time from column T39 as text in the current culture's format and
            // fills the Date column of the folder table.
            get { return m_strDate; }
            internal set { m_strDate = value; }
        }

        /// <summary>
        /// Gets and Sets value of the Body to fill.
        /// </summary>
        public string strBody
        {
            // m_strBody also decides the N1009 fallback: the RTF column is decoded only while this
            // is null or empty after the column loop.
            get { return m_strBody; }
            internal set { m_strBody = value; }
        }

        /// <summary>
        /// Gets and Sets value of the  Message Type .
        /// </summary>
        public string strType
        {
            // Takes the message class text from column S1a and fills the Type column.
            get { return m_strType; }
            internal set { m_strType = value; }
        }

        /// <summary>
        /// Gets and Sets value of the TORecepients  to fill.
        /// </summary>
        public EdbRecipient[] To
        {
            // These recipient arrays are not filled by the parsing methods, which put recipients
            // as strings on m_oNoteItem.To, CC and BCC.
            get { return m_objTo; }
            internal set { m_objTo = value; }
        }

        /// <summary>
        /// Gets and Sets value of the RTFBody to fill.
        /// </summary>
        public string strRTFBody
        {
            // The parsing methods store RTF text on m_oNoteItem.RTFBody, not in this field.
            get { return m_strRTFBody; }
            internal set { m_strRTFBody = value; }
        }

        /// <summary>
        /// Gets and Sets value of the   message CCrecipients.
        /// </summary>
        public EdbRecipient[] CC
        {
            get { return m_objCC; }
            internal set { m_objCC = value; }
        }

        /// <summary>
        /// Gets and Sets value of the   message BCCrecipeint.
        /// </summary>
        public EdbRecipient[] BCC
        {
            get { return m_objBCC; }
            internal set { m_objBCC = value; }
        }
        #endregion

        /// <summary>
        /// Sets values of the fileds of a Note obj.
        /// </summary>
        /// <param name="p_dictColVal">Column name and list container column values of all the columns of that column name.</param>
        /// <param name="p_strTableName">Name of the table  which is parssing.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool SetMessageTableFields(ref Dictionary<string, ArrayList> p_dictColVal, ref string p_strTableName)
        {
            // Becomes true only when the method runs to its end; a failure in a single column is
            // caught inside the loop and does not change it, but an exception outside the loop
            // returns false.
            bool boolSetMsgTableFld = false;
            try
            {
                // A fresh NoteItem on every call, so parsing a second row with the same EdbNote
                // discards everything the first row set on the item.
                m_oNoteItem = new NoteItem();
                // The item class is set before any column is applied, so it is present even if
                // every column fails.
                m_oNoteItem.m_objIPMClassType = IPMClassType.ipmNote;
                // Columns are applied in the dictionary's enumeration order; where two keys write
                // the same target, such as the three color keys, Se1d and S70, or N1013 and S1000,
                // the key met later wins.
                foreach (string key in p_dictColVal.Keys)
                {
                    ArrayList myVals = p_dictColVal[key];
                    // Each column has its own try, so an exception in one key, such as a parse
                    // failure or an empty list whose index 0 throws, is logged as an error and the
                    // loop goes on with the next key.
                    try
                    {
                        // Only the first element of each column's list is used; a null list or a
                        // null first value skips the column.
                        if (myVals != null && myVals[0] != null)
                        {
                            switch (key)
                            {
                                #region Datastructrure Values
                                #region Note Color Information
                                // L8213, L8223 and L8228 all write m_oNoteItem.Color from the
                                // decimal text of the first value; text that is not an integer
                                // throws FormatException, which the per-key handler logs.
                                case "L8213":
                                    {
                                        this.m_oNoteItem.Color = Int32.Parse(myVals[0].ToString());
                                        break;
                                    }
                                case "L8223":
                                    {
                                        this.m_oNoteItem.Color = Int32.Parse(myVals[0].ToString());
                                        break;
                                    }
                                case "L8228":
                                    {
                                        this.m_oNoteItem.Color = Int32.Parse(myVals[0].ToString());
                                        break;
                                    }
                                #endregion
                                #region Sender Email Address

                                case "S42":
                                    {
                                        // In demo mode the value passes through
                                        // AddStringsForDemoReader before it is stored; otherwise
                                        // the text is stored as read. The two subject keys below
                                        // use the same pattern.
                                        if (m_appVariables.isReaderDemo)
                                        {
                                            this.m_oNoteItem.SenderEmailAddress = this.m_appVariables.m_objHelper.AddStringsForDemoReader(myVals[0].ToString());
                                        }
                                        else
                                        {
                                            this.m_oNoteItem.SenderEmailAddress = myVals[0].ToString();
                                        }
                                        break;
                                    }
                                // Se1d and S70 both write the value to m_oNoteItem.Subject and to
                                // strSubject, so whichever is enumerated later decides the
                                // subject.
                                case "Se1d":
                                    {
                                        string strDisplayName = null;
                                        if (m_appVariables.isReaderDemo)
                                        {
                                            strDisplayName = this.m_appVariables.m_objHelper.AddStringsForDemoReader(myVals[0].ToString());
                                        }
                                        else
                                        {
                                            strDisplayName = myVals[0].ToString();
                                        }
                                        this.m_oNoteItem.Subject = strDisplayName;
                                        strSubject = strDisplayName;
                                        break;
                                    }
                                case "S70":
                                    {
                                        string strSenderName = null;
                                        if (m_appVariables.isReaderDemo)
                                        {
                                            strSenderName = this.m_appVariables.m_objHelper.AddStringsForDemoReader(myVals[0].ToString());
                                        }
                                        else
                                        {
                                            strSenderName = myVals[0].ToString();
                                        }
                                        this.m_oNoteItem.Subject = strSenderName;
                                        strSubject = strSenderName;
                                        break;
                                    }
                                #endregion

                                #region Folder ID
                                case "Q6748":
                                    {
                                        // Only the first two variants set strFolderId from a
                                        // column; SetMessageTableFields_2013 leaves it unset.
                                        strFolderId = myVals[0].ToString();
                                        break;
                                    }

                                #endregion

                                #region  Message ID
                                case "N67b0":
                                    {
                                        // The text is kept as is, with no check that it matches
                                        // m_messageID.
                                        strNoteId = myVals[0].ToString();
                                        break;
                                    }
                                #endregion


                                #region  Has atteachment Information
                                case "Be1b":
                                    {
                                        // The comparison is exact and case-sensitive, so only the
                                        // lowercase text true marks the note as having
                                        // attachments; no attachment data is read here.
                                        if (myVals[0].ToString() == "true")
                                        {
                                            m_boolHasAttachment = true;
                                        }
                                        else
                                        {
                                            m_boolHasAttachment = false;
                                        }
                                        break;
                                    }
                                #endregion

                                #region Body H0xGuid

                                // The value is either raw bytes or hexadecimal text, converted to
                                // bytes before decoding.
                                case "N1013":
                                    {
                                        try
                                        {
                                            if (myVals[0] != null)
                                            {
                                                byte[] bodyData = null;
                                                // GetType().ToString() of a byte array is
                                                // System.Byte[], so the upper-case compare matches
                                                // only byte arrays and every other value goes
                                                // through HexStringToByteArray.
                                                if (myVals[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                {
                                                    bodyData = (byte[])myVals[0];
                                                }
                                                else
                                                {
                                                    bodyData = m_appVariables.m_objHelper.HexStringToByteArray(myVals[0].ToString());
                                                }
                                                // The bytes are read as UTF-8. The result is
                                                // also stored as the HTML body.
                                                Encoding objEncoding = Encoding.UTF8;
                                                m_strBody = objEncoding.GetString(bodyData);
                                                m_oNoteItem.HTMLBody = m_strBody;
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            // A decode failure is logged at Info level and leaves
                                            // m_strBody and HTMLBody as they were.
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                        break;
                                    }

                                #endregion

                                #region Notes categories
                                case "MS80db":
                                    {
                                        // MS80db, MS8008 and MS8025 copy the text to
                                        // m_oNoteItem.Categories unchanged and, unlike MS800e,
                                        // leave this object's Categories property alone.
                                        m_oNoteItem.Categories = myVals[0].ToString();
                                        break;
                                    }
                                #endregion

                                #region Notes categories without invalid path characters
                                case "MS800e":
                                    {
                                        try
                                        {
                                            // Every character from Path.GetInvalidPathChars is
                                            // replaced by a space and the result is trimmed; for
                                            // example Red followed by a null character becomes Red
                                            // plus a space and then Red.
                                            m_oNoteItem.Categories = myVals[0].ToString();
                                            foreach (char invalidChars in Path.GetInvalidPathChars())
                                            {
                                                m_oNoteItem.Categories = m_oNoteItem.Categories.Replace(invalidChars, ' ');
                                            }
                                            m_oNoteItem.Categories = m_oNoteItem.Categories.Trim();
                                            // Only this case copies the cleaned text to this
                                            // object's Categories property.
                                            this.Categories = m_oNoteItem.Categories;
                                        }
                                        catch { }
                                        // Any exception in the cleanup is ignored without a log,
                                        // leaving Categories at whatever value was reached.
                                        break;
                                    }
                                #endregion

                                #region Smart come from as text

                                case "MS8008":
                                    {
                                        m_oNoteItem.Categories = myVals[0].ToString();
                                        break;
                                    }
                                #endregion

                                case "MS8025":
                                    {
                                        m_oNoteItem.Categories = myVals[0].ToString();
                                        break;
                                    }

                                #region Smart come as hexstring
                                case "S1000":
                                    {
                                        // S1000 decodes like N1013 but with ASCIIEncoding, which
                                        // turns each byte above 0x7F into a question mark;
                                        // whichever body key is met later decides m_strBody and
                                        // HTMLBody.
                                        if (myVals[0] != null)
                                        {
                                            byte[] bodyData = null;
                                            if (myVals[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                            {
                                                bodyData = (byte[])myVals[0];
                                            }
                                            else
                                            {
                                                bodyData = m_appVariables.m_objHelper.HexStringToByteArray(myVals[0].ToString());
                                            }
                                            ASCIIEncoding objEncoding = new ASCIIEncoding();
                                            m_strBody = objEncoding.GetString(bodyData);
                                            m_oNoteItem.HTMLBody = m_strBody;
                                        }
                                        break;
                                    }
                                #endregion


                                #region Date
                                case "T39":
                                    {

                                        try
                                        {
                                            // The value is a 64-bit Windows file time in decimal
                                            // text; FromFileTime turns it into local time, so 0
                                            // gives midnight on 1 January 1601 UTC shown in the
                                            // local zone, and a negative or too large value throws
                                            // and is logged at Info level.
                                            DateTime dtCreationTime = DateTime.FromFileTime(Convert.ToInt64((myVals[0].ToString())));
                                            // ToString uses the current culture, so the Date
                                            // column text differs between machines with different
                                            // regional settings.
                                            m_strDate = dtCreationTime.ToString();
                                            // CreationTime keeps the full DateTime while m_strDate
                                            // holds only its text.
                                            m_oNoteItem.CreationTime = (DateTime)dtCreationTime;
                                        }
                                        catch (Exception ex)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                        break;
                                    }
                                #endregion Date

                                #region Type
                                case "S1a":
                                    {
                                        // S1a fills both the Type column text and the NoteItem's
                                        // MessageClass with the same value.
                                        m_strType = myVals[0].ToString();
                                        m_oNoteItem.MessageClass = myVals[0].ToString();
                                        break;
                                    }
                                #endregion Type

                                #region PR_MESSAGE_RADIPIANTS
                                case "N67b4":
                                    {
                                        try
                                        {
                                            string To = null;
                                            string CC = null;
                                            string BCC = null;
                                            // GetRecepients fills the three strings through ref
                                            // parameters from the column's text; they go only to
                                            // the NoteItem, not to this object's recipient arrays.
                                            EdbRecipient.GetRecepients(myVals[0].ToString(), ref To, ref CC, ref BCC, m_appVariables);
                                            this.m_oNoteItem.To = To;
                                            this.m_oNoteItem.CC = CC;
                                            this.m_oNoteItem.BCC = BCC;
                                            To = null;
                                            CC = null;
                                            BCC = null;
                                        }
                                        catch (Exception ex)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                        break;
                                    }
                                #endregion PR_MESSAGE_RADIPIANTS

                                #region PR_MESSAGE_ATTACHMENTS
                                case "N67b3":
                                    {
                                        ArrayList myList = null;
                                        string[] AttachmnetIDs = null;
                                        TORTEZA.DalvoNix.Attachment attachObject = null;
                                        // Any exception inside this try is swallowed without a
                                        // log, so attachments added before the failure are kept
                                        // and the remaining ids are skipped.
                                        try
                                        {
                                            // The lookup by key returns the same list as myVals
                                            // for this column.
                                            myList = p_dictColVal["N67b3"];
                                            if (myList[0] != null)
                                            {
                                                string strValOfHashTable = myList[0].ToString();
                                                AttachmnetIDs = null;
                                                // GetAttachmentIds parses the column text into
                                                // attachment row ids; on a false return or a null
                                                // array no attachment lists are created for this
                                                // note.
                                                if (EdbAttachment.GetAttachmentIds(strValOfHashTable, out AttachmnetIDs))
                                                {
                                                    if (AttachmnetIDs != null)
                                                    {
                                                        // Both lists are created fresh and filled together,
                                                        // so the n-th offset in m_attachOffsetList belongs
                                                        // to the n-th attachment in m_oNoteItem.Attachments.
                                                        m_oNoteItem.Attachments = new ArrayList();
                                                        m_attachOffsetList = new ArrayList();
                                                        for (int iCntr = 0; iCntr < AttachmnetIDs.Length; iCntr++)
                                                        {
                                                            attachObject = null;
                                                            // Each id is looked up in the same table the message
                                                            // row came from, p_strTableName.
                                                            EdbAttachment.GetAttachment(AttachmnetIDs[iCntr], false, p_strTableName, out attachObject, m_appVariables);
                                                            if (attachObject != null)
                                                            {
                                                                bool blnIsEmptyAttachment = false;
                                                                // A record counts as empty only when it has no data
                                                                // array, no file name, no extension, zero size and
                                                                // is not embedded; such records are left out of both
                                                                // lists.
                                                                if (attachObject.AsArray == null && string.IsNullOrEmpty(attachObject.FileName) && string.IsNullOrEmpty(attachObject.Extension) && attachObject.FileSize == 0 && !attachObject.IsEmbeded)
                                                                    blnIsEmptyAttachment = true;
                                                                if (!blnIsEmptyAttachment)
                                                                {
                                                                    // Only the last part of the AttachmentID carries
                                                                    // data, the row id; the other four parts are empty
                                                                    // strings.
                                                                    attachObject.Attachment_ID = new TORTEZA.DalvoNix.AttachmentID("", "", "", "", AttachmnetIDs[iCntr]);
                                                                    this.m_oNoteItem.Attachments.Add(attachObject);
                                                                    //Create Attachmnet offset object - this will be used during export.
                                                                    EdbEngine.AttachmentOffset attachOffset = new EdbEngine.AttachmentOffset(p_strTableName, AttachmnetIDs[iCntr], this.m_messageID, attachObject.FileName);
                                                                    m_attachOffsetList.Add(attachOffset);
                                                                }
                                                            }
                                                            else
                                                            {
                                                                // A null result is logged and skipped, so both lists
                                                                // can end up shorter than the id array.
                                                                EdbEngine.ObjectHolder.m_objLogFile.Info("Attachment object null");
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        catch (Exception)
                                        { }
                                        finally
                                        {
                                            // Clearing these locals has no effect on the lists
                                            // already attached to the NoteItem and this object.
                                            myList = null;
                                            AttachmnetIDs = null;
                                            attachObject = null;
                                        }
                                        break;
                                    }
                                #endregion PR_MESSAGE_ATTACHMENTS
                                #endregion
                            }
                        }
                    }
                    catch (Exception err)
                    {
                        // Errors from one column are logged at Error level and the loop continues
                        // with the next key.
                        EdbEngine.ObjectHolder.m_objLogFile.Error(err.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(err.StackTrace);
                    }
                }

                // strBody reads the same field as m_strBody, so this tests for a null or empty
                // body once all columns are applied; only then is N1009 used as a fallback.
                if (this.strBody == null || m_strBody == "")
                {
                    ArrayList myValue = null;
                    if (p_dictColVal.ContainsKey("N1009"))
                    {
                        // The N1009 value is converted to bytes the same way as the body columns.
                        myValue = p_dictColVal["N1009"];
                        if (myValue[0] != null)
                        {
                            try
                            {
                                byte[] bodyData = null;
                                if (myValue[0] != null)
                                {
                                    if (myValue[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                    {
                                        bodyData = (byte[])myValue[0];
                                    }
                                    else
                                    {
                                        bodyData = m_appVariables.m_objHelper.HexStringToByteArray(myValue[0].ToString());
                                    }
                                    string strUncompressedRtf;
                                    // When LzfuDecoderVersion2 returns true its output becomes the
                                    // NoteItem's RTFBody; m_strBody stays empty. A false return or
                                    // any exception leaves RTFBody unset without a log.
                                    if (bodyData != null && m_appVariables.m_objHelper.LzfuDecoderVersion2(bodyData, out strUncompressedRtf))
                                    {
                                        this.m_oNoteItem.RTFBody = strUncompressedRtf;
                                        strUncompressedRtf = null;
                                    }
                                }
                            }
                            catch (Exception)
                            { }
                        }
                    }
                }
                // Reached even when individual columns failed, since those errors were caught
                // inside the loop.
                boolSetMsgTableFld = true;
            }
            catch (Exception err)
            {
                // Only failures outside the per-key handlers end up here, and then false is
                // returned.
                EdbEngine.ObjectHolder.m_objLogFile.Error(err.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(err.StackTrace);
            }
            return boolSetMsgTableFld;
        }

        /// <summary>
        /// Sets values of the fileds of a Note obj.
        /// </summary>
        /// <param name="p_dictColVal">Column name and list container column values of all the columns of that column name.</param>
        /// <param name="p_strTableName">Name of the table  which is parssing.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool SetMessageTableFields_2010(ref Dictionary<string, ArrayList> p_dictColVal, ref string p_strTableName)
        {
            // Same flow as SetMessageTableFields with a smaller key set: no color keys, categories
            // from MS8003 and MS800e only, and the same N1009 RTF fallback afterwards.
            bool boolSetMsgTableFld = false;
            try
            {
                // A new NoteItem again replaces the result of any earlier call on this object.
                m_oNoteItem = new NoteItem();
                m_oNoteItem.m_objIPMClassType = IPMClassType.ipmNote;
                foreach (string key in p_dictColVal.Keys)
                {
                    ArrayList myVals = p_dictColVal[key];
                    try
                    {
                        // As in the first variant, a null list or null first value skips the key
                        // and an empty list throws into the per-key handler.
                        if (myVals != null && myVals[0] != null)
                        {
                            switch (key)
                            {
                                #region Datastructrure Values

                                #region Sender Email Address

                                case "S42":
                                    {
                                        if (m_appVariables.isReaderDemo)
                                        {
                                            this.m_oNoteItem.SenderEmailAddress = this.m_appVariables.m_objHelper.AddStringsForDemoReader(myVals[0].ToString());
                                        }
                                        else
                                        {
                                            this.m_oNoteItem.SenderEmailAddress = myVals[0].ToString();
                                        }
                                        break;
                                    }
                                case "Se1d":
                                    {
                                        // Here the raw text is taken first and replaced only in
                                        // demo mode; the stored result is the same as in the first
                                        // variant.
                                        string strDisplayName = myVals[0].ToString();
                                        if (m_appVariables.isReaderDemo)
                                        {
                                            strDisplayName = this.m_appVariables.m_objHelper.AddStringsForDemoReader(myVals[0].ToString());
                                        }
                                        this.m_oNoteItem.Subject = strDisplayName;
                                        strSubject = strDisplayName;
                                        break;
                                    }
                                case "S70":
                                    {
                                        string strSenderName = myVals[0].ToString();
                                        if (m_appVariables.isReaderDemo)
                                        {
                                            strSenderName = this.m_appVariables.m_objHelper.AddStringsForDemoReader(myVals[0].ToString());
                                        }
                                        this.m_oNoteItem.Subject = strSenderName;
                                        strSubject = strSenderName;
                                        break;
                                    }
                                #endregion

                                #region Folder ID
                                case "Q6748":
                                    {
                                        // The folder id text is stored unchanged and later keys
                                        // the folder table.
                                        strFolderId = myVals[0].ToString();
                                        break;
                                    }

                                #endregion

                                #region Notes Categories

                                case "MS8003":
                                    {
                                        // MS8003 is the raw categories key in this variant and,
                                        // like the raw keys of the first method, leaves this
                                        // object's Categories property unchanged.
                                        m_oNoteItem.Categories = myVals[0].ToString();
                                        break;
                                    }

                                #endregion

                                #region  Message ID
                                case "N67b0":
                                    {
                                        strNoteId = myVals[0].ToString();
                                        break;
                                    }
                                #endregion


                                #region  Has atteachment Information
                                case "Be1b":
                                    {
                                        // Same exact lowercase test as in the first variant.
                                        if (myVals[0].ToString() == "true")
                                        {
                                            m_boolHasAttachment = true;
                                        }
                                        else
                                        {
                                            m_boolHasAttachment = false;
                                        }
                                        break;
                                    }
                                #endregion

                                #region Body H0xGuid

                                case "N1013":
                                    {
                                        Encoding objEncoding = null;
                                        try
                                        {
                                            if (myVals[0] != null)
                                            {
                                                byte[] bodyData = null;
                                                if (myVals[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                {
                                                    bodyData = (byte[])myVals[0];
                                                }
                                                else
                                                {
                                                    bodyData = m_appVariables.m_objHelper.HexStringToByteArray(myVals[0].ToString());
                                                }
                                                // The body bytes are read as UTF-8 here as well and
                                                // also become the HTML body.
                                                objEncoding = Encoding.UTF8;
                                                m_strBody = objEncoding.GetString(bodyData);
                                                m_oNoteItem.HTMLBody = m_strBody;
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            // Decode failures are logged at Info level and leave
                                            // the body as it was.
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                        finally
                                        {
                                            objEncoding = null;
                                        }
                                        break;
                                    }

                                #endregion

                                #region Notes categories without invalid path characters
                                case "MS800e":
                                    {
                                        try
                                        {
                                            // Same invalid path character cleanup as in
                                            // SetMessageTableFields, and only this key updates
                                            // this object's Categories.
                                            m_oNoteItem.Categories = myVals[0].ToString();
                                            foreach (char invalidChars in Path.GetInvalidPathChars())
                                            {
                                                m_oNoteItem.Categories = m_oNoteItem.Categories.Replace(invalidChars, ' ');
                                            }
                                            m_oNoteItem.Categories = m_oNoteItem.Categories.Trim();
                                            this.Categories = m_oNoteItem.Categories;
                                        }
                                        catch { }
                                        break;
                                    }
                                #endregion

                                #region Smart come as hexstring
                                case "S1000":
                                    {
                                        if (myVals[0] != null)
                                        {
                                            byte[] bodyData = null;
                                            if (myVals[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                            {
                                                bodyData = (byte[])myVals[0];
                                            }
                                            else
                                            {
                                                bodyData = m_appVariables.m_objHelper.HexStringToByteArray(myVals[0].ToString());
                                            }
                                            // ASCII decoding as in the first variant, so bytes
                                            // above 0x7F become question marks.
                                            ASCIIEncoding objEncoding = new ASCIIEncoding();
                                            m_strBody = objEncoding.GetString(bodyData);
                                            m_oNoteItem.HTMLBody = m_strBody;
                                        }
                                        break;
                                    }
                                #endregion


                                #region Date
                                case "T39":
                                    {

                                        try
                                        {
                                            // Same file time conversion as in
                                            // SetMessageTableFields; an unparsable or out-of-range
                                            // value is logged and the dates stay unset.
                                            DateTime dtCreationTime = DateTime.FromFileTime(Convert.ToInt64((myVals[0].ToString())));
                                            m_strDate = dtCreationTime.ToString();
                                            m_oNoteItem.CreationTime = (DateTime)dtCreationTime;
                                        }
                                        catch (Exception ex)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                        break;
                                    }
                                #endregion Date

                                #region Type
                                case "S1a":
                                    {
                                        if (key == "S1a")
                                        {
                                            // Message class text goes to both m_strType and
                                            // MessageClass.
                                            m_strType = myVals[0].ToString();
                                            m_oNoteItem.MessageClass = myVals[0].ToString();
                                        }
                                        break;
                                    }
                                #endregion Type

                                #region PR_MESSAGE_RADIPIANTS
                                case "N67b4":
                                    {
                                        try
                                        {
                                            string To = null;
                                            string CC = null;
                                            string BCC = null;
                                            // Recipients again land only on m_oNoteItem as
                                            // strings.
                                            EdbRecipient.GetRecepients(myVals[0].ToString(), ref To, ref CC, ref BCC, m_appVariables);
                                            this.m_oNoteItem.To = To;
                                            this.m_oNoteItem.CC = CC;
                                            this.m_oNoteItem.BCC = BCC;
                                            To = null;
                                            CC = null;
                                            BCC = null;
                                        }
                                        catch (Exception ex)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                        break;
                                    }
                                #endregion PR_MESSAGE_RADIPIANTS

                                #region PR_MESSAGE_ATTACHMENTS
                                case "N67b3":
                                    {
                                        ArrayList myList = null;
                                        string[] AttachmnetIDs = null;
                                        TORTEZA.DalvoNix.Attachment attachObject = null;
                                        try
                                        {
                                            myList = p_dictColVal["N67b3"];
                                            if (myList[0] != null)
                                            {
                                                string strValOfHashTable = myList[0].ToString();
                                                AttachmnetIDs = null;
                                                // Attachment handling matches the first variant:
                                                // fresh parallel lists, empty records dropped, and
                                                // offsets that carry m_messageID.
                                                if (EdbAttachment.GetAttachmentIds(strValOfHashTable, out AttachmnetIDs))
                                                {
                                                    if (AttachmnetIDs != null)
                                                    {
                                                        m_oNoteItem.Attachments = new ArrayList();
                                                        m_attachOffsetList = new ArrayList();
                                                        for (int iCntr = 0; iCntr < AttachmnetIDs.Length; iCntr++)
                                                        {
                                                            attachObject = null;
                                                            EdbAttachment.GetAttachment(AttachmnetIDs[iCntr], false, p_strTableName, out attachObject, m_appVariables);
                                                            if (attachObject != null)
                                                            {
                                                                bool blnIsEmptyAttachment = false;
                                                                if (attachObject.AsArray == null && string.IsNullOrEmpty(attachObject.FileName) && string.IsNullOrEmpty(attachObject.Extension) && attachObject.FileSize == 0 && !attachObject.IsEmbeded)
                                                                    blnIsEmptyAttachment = true;
                                                                if (!blnIsEmptyAttachment)
                                                                {
                                                                    attachObject.Attachment_ID = new TORTEZA.DalvoNix.AttachmentID("", "", "", "", AttachmnetIDs[iCntr]);
                                                                    this.m_oNoteItem.Attachments.Add(attachObject);
                                                                    //Create Attachmnet offset object - this will be used during export.
                                                                    EdbEngine.AttachmentOffset attachOffset = new EdbEngine.AttachmentOffset(p_strTableName, AttachmnetIDs[iCntr], this.m_messageID, attachObject.FileName);
                                                                    m_attachOffsetList.Add(attachOffset);
                                                                }
                                                            }
                                                            else
                                                            {
                                                                EdbEngine.ObjectHolder.m_objLogFile.Info("Attachment object null");
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        catch (Exception)
                                        { }
                                        finally
                                        {
                                            myList = null;
                                            AttachmnetIDs = null;
                                            attachObject = null;
                                        }
                                        break;
                                    }
                                #endregion PR_MESSAGE_ATTACHMENTS
                                #endregion
                            }
                        }
                    }
                    catch (Exception err)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(err.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(err.StackTrace);
                    }
                }

                // Same N1009 fallback as the first variant, applied only when no plain body was
                // decoded.
                if (this.strBody == null || m_strBody == "")
                {
                    ArrayList myValue = null;
                    if (p_dictColVal.ContainsKey("N1009"))
                    {
                        myValue = p_dictColVal["N1009"];
                        if (myValue[0] != null)
                        {
                            try
                            {
                                byte[] bodyData = null;
                                if (myValue[0] != null)
                                {
                                    if (myValue[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                    {
                                        bodyData = (byte[])myValue[0];
                                    }
                                    else
                                    {
                                        bodyData = m_appVariables.m_objHelper.HexStringToByteArray(myValue[0].ToString());
                                    }
                                    string strUncompressedRtf;
                                    // The decoded RTF is stored only when the decoder reports
                                    // success.
                                    if (bodyData != null && m_appVariables.m_objHelper.LzfuDecoderVersion2(bodyData, out strUncompressedRtf))
                                    {
                                        this.m_oNoteItem.RTFBody = strUncompressedRtf;
                                    }
                                }
                            }
                            catch (Exception)
                            { }
                        }
                    }
                }

                // Set once the column loop and fallback have run, whatever happened to single
                // columns.
                boolSetMsgTableFld = true;
            }
            catch (Exception err)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(err.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(err.StackTrace);
            }
            // False only when an exception escaped the per-key handlers.
            return boolSetMsgTableFld;
        }

        /// <summary>
        /// Sets values of the fileds of a Note obj.
        /// </summary>
        /// <param name="p_dictColVal">Column name and list container column values of all the columns of that column name.</param>
        /// <param name="p_strTableName">Name of the table  which is parssing.</param>
        /// <param name="p_strMailBoxID">The mailbox of the active folder</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool SetMessageTableFields_2013(ref Dictionary<string, ArrayList> p_dictColVal, ref string p_strTableName, string p_strMailBoxID)
        {
            bool boolSetMsgTableFld = false;

            // NoteIdObj and myFolderIDObj receive the values of the MessageId and FolderId columns
            // during the column loop.
            NoteID NoteIdObj = new NoteID();
            FolderID myFolderIDObj = new FolderID();

            // Code page 1252 and body format 3 are the defaults when the CodePage or BodyType
            // column cannot be read; iAppropriateCodePage goes to the NoteItem, iCodePage is what
            // the body decode uses later.
            int iAppropriateCodePage = 1252;
            int iCodePage = 1252;
            int iBodyFormat = 3;

            // Holds the bytes of whichever blob or body column is being decoded.
            byte[] ba = null;

            try
            {
                m_oNoteItem = new NoteItem();
                m_oNoteItem.m_objIPMClassType = IPMClassType.ipmNote;
                // The indexer requires the CodePage key to exist; a missing key throws
                // KeyNotFoundException and ends the method through the outer catch with false. The
                // same holds for BodyType below.
                ArrayList myCol = p_dictColVal["CodePage"];
                if (myCol != null)
                {
                    try
                    {
                        // Text that does not convert, for example abc, falls back to 1252.
                        iAppropriateCodePage = Convert.ToInt32(myCol[0].ToString());
                    }
                    catch (Exception)
                    {
                        iAppropriateCodePage = 1252;
                    }
                    m_oNoteItem.InternetCodepage = iAppropriateCodePage;
                    // iCodePage starts equal to the column's code page and can be replaced by the
                    // one the PropertyBlob reports.
                    iCodePage = iAppropriateCodePage;
                }
                myCol = p_dictColVal["BodyType"];
                if (myCol != null)
                {
                    try
                    {
                        iBodyFormat = Convert.ToInt32(myCol[0].ToString());
                        // Values above 3 are clamped, so a stored 5 becomes 3 and reaches the
                        // default branch of the body switch; values below 1 are kept and also end
                        // in that default branch.
                        if (iBodyFormat > 3)
                            iBodyFormat = 3;

                    }
                    catch (Exception)
                    {
                        iBodyFormat = 3;
                    }
                    // BodyFormat is set before the body columns are read, because the body case
                    // chooses HTML or RTF from it.
                    m_oNoteItem.BodyFormat = iBodyFormat;
                }

                // The PropertyBlob is parsed before the column loop, so its subject, categories
                // and dates are on the NoteItem first; the DateSent and DateReceived columns later
                // overwrite the dates.
                if (p_dictColVal.ContainsKey("PropertyBlob"))
                {
                    myCol = p_dictColVal["PropertyBlob"];
                    if (myCol[0] != null)
                    {
                        // A byte array's ToString is System.Byte[], so this picks the direct cast
                        // for raw bytes and hex decoding for text.
                        if (myCol[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                        {
                            ba = (byte[])myCol[0];
                        }
                        else
                        {
                            ba = m_appVariables.m_objHelper.HexStringToByteArray(myCol[0].ToString());
                        }
                    }
                    // The sixth byte selects the layout: 4 means SetProperties_2016, any other
                    // value SetProperties_2013. The code page the blob reports replaces iCodePage
                    // for the body decode.
                    if (ba != null && ba[5] == 4)
                    {
                        SetProperties_2016(ba, p_strMailBoxID, out iCodePage);
                    }
                    else if (ba != null)
                    {
                        SetProperties_2013(ba, p_strMailBoxID, out iCodePage);
                    }
                }

                // OffPagePropertyBlob goes through the same layout choice; its reported code page
                // goes to iCodePage1 and leaves iCodePage untouched, although either parser still
                // writes a code page it finds to m_oNoteItem.InternetCodepage.
                if (p_dictColVal.ContainsKey("OffPagePropertyBlob"))
                {
                    myCol = p_dictColVal["OffPagePropertyBlob"];
                    if (myCol[0] != null)
                    {
                        if (myCol[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                        {
                            ba = (byte[])myCol[0];
                        }
                        else
                        {
                            ba = m_appVariables.m_objHelper.HexStringToByteArray(myCol[0].ToString());
                        }
                    }
                    int iCodePage1 = 0;
                    if (ba != null && ba[5] == 4)
                    {
                        SetProperties_2016(ba, p_strMailBoxID, out iCodePage1);
                    }
                    else if (ba != null)
                    {
                        SetProperties_2013(ba, p_strMailBoxID, out iCodePage1);
                    }
                }
                // The named columns are then applied in enumeration order, each key inside its own
                // try as in the other variants.
                foreach (string key in p_dictColVal.Keys)
                {
                    ArrayList myVals = p_dictColVal[key];
                    try
                    {
                        // A column is skipped when its list is null or empty, or when its first
                        // value is null, empty, or the text NULL in any case.
                        if (myVals != null && myVals.Count > 0 && myVals[0] != null && myVals[0].ToString().ToUpper() != "NULL" && !string.IsNullOrEmpty(myVals[0].ToString()))
                        {
                            switch (key)
                            {
                                #region Datastructrure Values

                                #region Dates
                                case "DateSent":
                                    {
                                        // DateTime.Parse reads the text with the current culture;
                                        // DateSent fills both SentOn and CreationTime, and text it
                                        // cannot parse throws, is logged by the per-key handler,
                                        // and leaves those dates as the blob set them.
                                        m_oNoteItem.SentOn = DateTime.Parse(myVals[0].ToString());
                                        m_oNoteItem.CreationTime = DateTime.Parse(myVals[0].ToString());
                                        break;
                                    }
                                case "DateReceived":
                                    {
                                        // Overwrites any received time the blob supplied.
                                        m_oNoteItem.ReceivedTime = DateTime.Parse(myVals[0].ToString());
                                        break;
                                    }
                                #endregion

                                #region Read state and size
                                case "IsRead":
                                    {
                                        // Any case of true marks the item read; every other value,
                                        // such as 0 or False, marks it unread.
                                        if (myVals[0].ToString().ToLower().Equals("true"))
                                        {
                                            m_oNoteItem.UnRead = false;
                                        }
                                        else
                                        {
                                            m_oNoteItem.UnRead = true;
                                        }
                                        break;
                                    }
                                case "Size":
                                    {
                                        // Non-integer text throws here and is logged as an error
                                        // by the per-key handler.
                                        m_oNoteItem.Size = Int32.Parse(myVals[0].ToString());
                                        break;
                                    }
                                #endregion

                                #region Importance and Sensitivity
                                case "Importance":
                                    {
                                        // Importance and Sensitivity catch their own parse errors
                                        // and log them at Info level, leaving the property
                                        // unchanged.
                                        try
                                        {
                                            m_oNoteItem.Importance = Int32.Parse(myVals[0].ToString());
                                        }
                                        catch (Exception ex)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                        break;
                                    }
                                case "Sensitivity":
                                    {
                                        try
                                        {
                                            m_oNoteItem.Sensitivity = Int32.Parse(myVals[0].ToString());
                                        }
                                        catch (Exception ex)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                        break;
                                    }
                                #endregion

                                #region  Message ID and Folder ID
                                case "MessageId":
                                    {
                                        // The column value is not used: the note id comes from
                                        // m_messageID, which has to be set before the call.
                                        NoteIdObj.strNoteID = m_messageID;
                                        break;
                                    }
                                case "FolderId":
                                    {
                                        // The folder id text is wrapped in a FolderID and attached
                                        // to NoteIdObj; this variant does not set strFolderId on
                                        // this object.
                                        myFolderIDObj.m_strFolderID = myVals[0].ToString();
                                        NoteIdObj.m_objFolderID = myFolderIDObj;
                                        break;
                                    }
                                #endregion

                                #region Body
                                // Content and NativeBody share one decoder and the format switch
                                // below.
                                case "Content":
                                case "NativeBody":
                                    {
                                        string strNoteBody = "";
                                        ba = null;
                                        if (myVals[0] != null)
                                        {
                                            if (myVals[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                                            {
                                                ba = (byte[])myVals[0];
                                            }
                                            else
                                            {
                                                ba = m_appVariables.m_objHelper.HexStringToByteArray(myVals[0].ToString());
                                            }
                                            if (ba != null)
                                            {
                                                // Decoding is tried in order: data that
                                                // isLzfuDecoderVersion2Data accepts goes through
                                                // LzfuDecoderVersion2 with the code page, data whose
                                                // first byte is 24 through DecompressWin2k3, and
                                                // anything else is decoded as text.
                                                if (m_appVariables.m_objHelper.isLzfuDecoderVersion2Data(ba))
                                                {
                                                    m_appVariables.m_objHelper.LzfuDecoderVersion2(ba, iCodePage, out strNoteBody);
                                                }
                                                else if (ba[0] == 24)
                                                {
                                                    byte[] decompressedData = null;
                                                    // The compressed bytes are passed by reference and
                                                    // the result comes back in a separate array; a null
                                                    // result leaves the body empty.
                                                    m_appVariables.m_objHelper.DecompressWin2k3(ref ba, out decompressedData);
                                                    if (decompressedData != null)
                                                    {
                                                        // Decompressed bytes are decoded in the row's code
                                                        // page, and that text is what the format switch
                                                        // below stores.
                                                        strNoteBody = Encoding.GetEncoding(iCodePage).GetString(decompressedData);
                                                    }
                                                }
                                                else
                                                {
                                                    try
                                                    {
                                                        Encoding objEncoding = Encoding.GetEncoding(iCodePage);
                                                        // IsUnicode chooses between UTF-16 little endian,
                                                        // which UnicodeEncoding uses by default, and the
                                                        // row's code page.
                                                        if (m_appVariables.m_objHelper.IsUnicode(ref ba))
                                                        {
                                                            strNoteBody = new UnicodeEncoding().GetString(ba);
                                                        }
                                                        else
                                                        {
                                                            strNoteBody = objEncoding.GetString(ba);
                                                        }
                                                    }
                                                    catch (Exception)
                                                    {
                                                        // If GetEncoding rejects the code page or decoding
                                                        // throws, the bytes are read as UTF-8 instead.
                                                        strNoteBody = Encoding.UTF8.GetString(ba);
                                                    }
                                                }
                                            }
                                        }
                                        // The body is stored by BodyFormat: 1 wraps the text in
                                        // pre tags as HTML and moves the format to 2, so abc
                                        // becomes <pre>abc</pre>; 2 stores the text as RTF and
                                        // moves it to 3; any other value stores RTF when the text
                                        // contains {\rtf in any case and HTML otherwise.
                                        switch (m_oNoteItem.BodyFormat)
                                        {
                                            case 1:
                                                strNoteBody = "<pre>" + strNoteBody + "</pre>";
                                                m_oNoteItem.HTMLBody = strNoteBody;
                                                m_oNoteItem.BodyFormat = 2;
                                                break;
                                            case 2:
                                                m_oNoteItem.RTFBody = strNoteBody;
                                                m_oNoteItem.BodyFormat = 3;
                                                break;
                                            default:
                                                // An empty body, left when no bytes were decoded,
                                                // has no {\rtf and is stored as an empty HTMLBody
                                                // with format 2.
                                                if (strNoteBody.ToUpper().Contains("{\\RTF"))
                                                {
                                                    m_oNoteItem.RTFBody = strNoteBody;
                                                    m_oNoteItem.BodyFormat = 3;
                                                }
                                                else
                                                {
                                                    m_oNoteItem.HTMLBody = strNoteBody;
                                                    m_oNoteItem.BodyFormat = 2;
                                                }
                                                break;
                                        }
                                        break;
                                    }
                                #endregion

                                #region PR_MESSAGE_RADIPIANTS
                                case "RecipientList":
                                    {
                                        try
                                        {
                                            string To = null;
                                            string CC = null;
                                            string BCC = null;
                                            string strRecipients = null;
                                            if (myVals[0] != null)
                                            {
                                                if (myVals[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                {
                                                    // Raw recipient bytes become uppercase hexadecimal
                                                    // without dashes before parsing, so bytes 0A FF give
                                                    // the text 0AFF.
                                                    strRecipients = BitConverter.ToString((byte[])myVals[0]).Replace("-", "");
                                                }
                                                else
                                                {
                                                    strRecipients = myVals[0].ToString();
                                                }
                                            }
                                            // Only the NoteItem's To, CC and BCC strings are set;
                                            // a parse failure is logged at Info level.
                                            EdbRecipient.GetRecepients(strRecipients, ref To, ref CC, ref BCC, m_appVariables);
                                            this.m_oNoteItem.To = To;
                                            this.m_oNoteItem.CC = CC;
                                            this.m_oNoteItem.BCC = BCC;
                                            strRecipients = null;
                                            To = null;
                                            CC = null;
                                            BCC = null;
                                        }
                                        catch (Exception ex)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                        }
                                        break;
                                    }
                                #endregion PR_MESSAGE_RADIPIANTS
                                #endregion
                            }
                        }
                    }
                    catch (Exception err)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(err.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(err.StackTrace);
                    }
                }
                // Set once the loop has run, whatever happened to single columns.
                boolSetMsgTableFld = true;
            }

            catch (Exception err)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(err.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(err.StackTrace);
            }
            // False only when an exception escaped the per-key handlers, for example from a
            // missing CodePage or BodyType key.
            return boolSetMsgTableFld;
        }

        /// <summary>
        /// Parses the 2016 property blob layout: six leading bytes, a 16-bit property count, one
        /// header per property with a one-byte tag type and a 16-bit id, then the values in header
        /// order. Each value is read by its tag type, its id is remapped through the mailbox's
        /// extended name mapping, and recognised ids set code page, subject, color, width, height,
        /// position, dates or categories on m_oNoteItem. The out parameter starts as the item's
        /// current code page and changes only when the blob carries one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool SetProperties_2016(byte[] p_btData, string p_strMailboxId, out int p_PidTagInternetCodepage)
        {
            bool ret = false;

            // The reader walks the blob sequentially, while the record helpers take p_btData with
            // an explicit offset and hand back the new offset, after which the reader is moved
            // there.
            MemoryStream stream = new MemoryStream(p_btData);
            BinaryReader reader = new BinaryReader(stream);

            ushort properties = 0;
            uint recordoffset = 0;
            ushort PropertyID = 0;
            int TagType = 0;
            uint FilterlogValue = 0;
            // FilterlogValue, val and dtMBDate carry the last numeric, text and date value read,
            // and the id switch below assigns from them.
            ulong dtValue = 0;
            DateTime dtMBDate = DateTime.MinValue;
            string val = "";
            byte[] bTemp = null;

            // Maps property id to tag type; a duplicate id makes Add throw, which the outer catch
            // logs, ending the parse before any value is read.
            Dictionary<ushort, int> PropDictionary = new Dictionary<ushort, int>();
            // Assigned before the try, so the caller gets the current code page even if parsing
            // fails at once.
            p_PidTagInternetCodepage = m_oNoteItem.InternetCodepage;
            try
            {
                // When the lookup gives no EdbMailbox, nothing is parsed and the code page comes
                // back unchanged.
                EdbMailbox mb = m_appVariables.hshMailbox[p_strMailboxId] as EdbMailbox;
                if (mb != null)
                {
                    // Skips the six leading bytes, which include the layout byte the caller
                    // checked, so the count is read at offset 6.
                    stream.Position = stream.Position + 6;

                    properties = reader.ReadUInt16();
                    // Header entries are three bytes each, so a count of 2 covers bytes 8 to 13
                    // and the values start at offset 14.
                    while (properties > 0)
                    {
                        TagType = reader.ReadByte();
                        PropertyID = reader.ReadUInt16();
                        PropDictionary.Add(PropertyID, TagType);
                        properties--;
                    }

                    //We need to parse all properties in order to get correct property value as we need to traverse the reader object
                    foreach (KeyValuePair<ushort, int> p in PropDictionary)
                    {
                        TagType = p.Value;
                        PropertyID = p.Key;
                        // recordoffset marks the start of this property's value and is what the
                        // record helpers read from.
                        recordoffset = (ushort)reader.BaseStream.Position;
                        // Tag types 8, 16, 24, 32 and 64 are read inline: 8 and 32 take one byte
                        // plus eight skipped bytes when that byte is 36, 16 takes two bytes, 64
                        // skips 17 bytes, and 24 reads a sub-type byte followed by one byte for
                        // 25, two for 26 or four skipped bytes for 27.
                        if (TagType == 8 || TagType == 32)
                        {

                            FilterlogValue = reader.ReadByte();
                            if (FilterlogValue == 36)
                            {
                                reader.ReadBytes(8);
                            }
                        }
                        else if (TagType == 16)
                        {
                            FilterlogValue = (uint)reader.ReadInt16();
                        }
                        else if (TagType == 64)
                        {
                            reader.ReadBytes(17);
                        }
                        else if (TagType == 24)
                        {
                            // Sub-type values other than 25, 26 and 27 read nothing further.
                            uint tagType = reader.ReadByte();
                            if (tagType == 25)
                            {
                                FilterlogValue = reader.ReadByte();

                            }
                            else if (tagType == 26)
                            {
                                FilterlogValue = (uint)reader.ReadInt16();
                            }
                            else if (tagType == 27)
                            {
                                reader.ReadBytes(4);
                            }
                        }
                        else
                        {
                            // Other tag types are handled by id first: the three ids listed are
                            // read as raw records and kept as hexadecimal text in val, and every
                            // other id is read by its tag type.
                            switch (PropertyID)
                            {
                                case 32974: //0x80ce
                                case 32988: //0x80dc
                                case 33115: //0x815b
                                    {
                                        bTemp = null;

                                        // ReadRecord advances recordoffset past the record, and
                                        // the reader is moved to match so the next value starts at
                                        // the right place.
                                        m_appVariables.m_objHelper.ReadRecord(p_btData, ref recordoffset, out bTemp);
                                        reader.BaseStream.Position = recordoffset;
                                        if (bTemp != null)
                                        {
                                            //Changes done because some unnessesary values were coming in body area.
                                            val = BitConverter.ToString(bTemp).Replace("-", "");
                                        }
                                        break;
                                    }
                                default:
                                    {
                                        // Tag 0x38 holds a date: a marker byte of 0x38 means a
                                        // 64-bit file time follows, otherwise a 32-bit count of
                                        // minutes after 1 January 1601 follows, so 60 gives 01:00
                                        // on that day before conversion to local time. With fewer
                                        // than four bytes left, dtMBDate stays MinValue.
                                        if (TagType == 0x38) //64 bit value
                                        {
                                            dtMBDate = DateTime.MinValue;
                                            FilterlogValue = reader.ReadByte();
                                            if (((long)reader.BaseStream.Length - (long)reader.BaseStream.Position) >= 4)
                                            {
                                                try
                                                {
                                                    if (FilterlogValue == 0x38)
                                                    {
                                                        dtValue = reader.ReadUInt64();
                                                        dtMBDate = DateTime.FromFileTime((long)dtValue);
                                                    }
                                                    else
                                                    {
                                                        dtValue = reader.ReadUInt32();
                                                        DateTime sttDate1601 = new DateTime(1601, 1, 1);
                                                        // The new DateTime has unspecified kind, which
                                                        // ToLocalTime treats as UTC.
                                                        sttDate1601 = sttDate1601.AddMinutes((double)(long)dtValue);
                                                        dtMBDate = sttDate1601.ToLocalTime();
                                                    }
                                                }
                                                catch (Exception) { }
                                            }
                                        }
                                        else if (TagType == 0xc8) //string values
                                        {
                                            // Multi-valued strings and the 0x48 and 0x50 strings
                                            // are read by helpers at recordoffset, the latter two
                                            // in the item's current code page, so a code page
                                            // property earlier in the blob changes how later
                                            // strings decode.
                                            m_appVariables.m_objHelper.ReadMultivaluedData_2013(p_btData, ref recordoffset, out val);
                                            reader.BaseStream.Position = recordoffset;
                                        }
                                        else if (TagType == 0x48) //0x0048H - unicode string.
                                        {
                                            m_appVariables.m_objHelper.ReadRecord(p_btData, ref recordoffset, m_oNoteItem.InternetCodepage, out val);
                                            reader.BaseStream.Position = recordoffset;
                                        }
                                        else if (TagType == 0x50) //0x0050H - 7bit ASCII string.
                                        {
                                            m_appVariables.m_objHelper.ReadRecord(p_btData, ref recordoffset, m_oNoteItem.InternetCodepage, out val);
                                            reader.BaseStream.Position = recordoffset;
                                        }
                                        else if (TagType == 0x30) //0x0030H - SysTime value.
                                        {
                                            // Tag 0x30 keeps no value; the reader is moved one
                                            // byte past the value start.
                                            reader.BaseStream.Position = recordoffset + 1;
                                        }
                                        break;
                                    }
                            }
                        }


                        //Replace property id(for PST element) with NsIdPublicStrings PropertyID
                        if (mb.m_extendedPropertyNameMapping != null && mb.m_extendedPropertyNameMapping.ContainsKey(PropertyID.ToString()))
                        {
                            // The mapping is keyed by the id's decimal text; when it holds a
                            // non-empty string, that string is parsed as the id used below. For
                            // example, a mapping from 33000 to 35584 makes the value count as id
                            // 0x8B00 and set Color. A non-numeric or too large mapped value is
                            // ignored.
                            try
                            {
                                string idValue = mb.m_extendedPropertyNameMapping[PropertyID.ToString()] as string;
                                if (!String.IsNullOrEmpty(idValue))
                                {
                                    PropertyID = Convert.ToUInt16(idValue);
                                }
                            }
                            catch (Exception) { }
                        }
                        // Ids the switch does not list were read only to advance the reader and
                        // are otherwise dropped.
                        switch (PropertyID)
                        {
                            case 0x3FDE:
                                // The code page also goes on the item, so later 0x48 and 0x50
                                // strings in this blob decode with it.
                                p_PidTagInternetCodepage = (int)FilterlogValue;
                                m_oNoteItem.InternetCodepage = p_PidTagInternetCodepage;
                                break;

                            case 0x0037:
                                if (m_appVariables.isReaderDemo)
                                {
                                    m_oNoteItem.Subject = m_appVariables.m_objHelper.AddStringsForDemoReader(val);
                                }
                                else
                                {
                                    m_oNoteItem.Subject = val;
                                }

                                break;

                            case 0x0e1d:
                                // This second subject id only fills an empty subject, so id 0x0037
                                // wins whether it comes before or after it.
                                if (String.IsNullOrEmpty(m_oNoteItem.Subject))
                                {
                                    if (m_appVariables.isReaderDemo)
                                    {
                                        m_oNoteItem.Subject = m_appVariables.m_objHelper.AddStringsForDemoReader(val);
                                    }
                                    else
                                    {
                                        m_oNoteItem.Subject = val;
                                    }
                                }

                                break;

                            case 0x8b00:
                                // Color, width, height, left and top take the last numeric value
                                // read inline into FilterlogValue.
                                m_oNoteItem.Color = (int)FilterlogValue;
                                break;

                            case 0x8b02:
                                m_oNoteItem.Width = (int)FilterlogValue;
                                break;


                            case 0x8b03:
                                m_oNoteItem.Height = (int)FilterlogValue;
                                break;

                            case 0x8b04:
                                m_oNoteItem.Left = (int)FilterlogValue;
                                break;

                            case 0x8b05:
                                m_oNoteItem.Top = (int)FilterlogValue;
                                break;

                            case 0x0e06:
                                // Dates fill ReceivedTime and SentOn only while they still equal
                                // DateTime.MinValue, so the first date found for each wins over
                                // later entries.
                                if (System.DateTime.MinValue == m_oNoteItem.ReceivedTime)
                                {
                                    m_oNoteItem.ReceivedTime = dtMBDate;
                                }
                                break;

                            case 0x0039:
                                if (System.DateTime.MinValue == m_oNoteItem.SentOn)
                                {
                                    m_oNoteItem.SentOn = dtMBDate;
                                }
                                break;

                            case 0x8002:
                            case 0x80bf:
                                // Two ids feed categories here, while SetProperties_2013 uses only
                                // 0x8002.
                                m_oNoteItem.Categories = val;
                                break;

                        }
                    }
                }
                PropDictionary.Clear();
            }
            catch(Exception err)
            {
                // Any failure, including a short blob or a duplicate id, is logged at Error level
                // and leaves the fields set so far in place.
                EdbEngine.ObjectHolder.m_objLogFile.Error(err.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(err.StackTrace);
            }
            // The callers in this file do not use the returned value.
            return ret;
        }

        /// <summary>
        /// Extracts code page, subject, categories, color, size, position and dates of the note from a property blob.
        /// </summary>
        /// <param name="p_btData"></param>
        /// <param name="p_strMailboxId"></param>
        /// <param name="p_PidTagInternetCodepage"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool SetProperties_2013(byte[] p_btData, string p_strMailboxId, out int p_PidTagInternetCodepage)
        {
            bool ret = false;

            // In this layout each header entry is eight bytes: a 16-bit tag type with the same
            // byte twice, a 16-bit id and a 32-bit field that holds either the value itself or the
            // value's offset in the blob.
            MemoryStream stream = new MemoryStream(p_btData);
            BinaryReader reader = new BinaryReader(stream);

            ushort properties = 0;
            uint recordpos = 0;
            ushort PropertyID = 0;
            ushort TagType = 0;
            uint FilterlogValue = 0;
            ulong mbDateValue = 0;
            DateTime mbDateMBDate = DateTime.MinValue;
            string val = "";
            ushort rcpOffest = 0;

            // The code page assigned accross the message will be set as DEFAULT
            p_PidTagInternetCodepage = m_oNoteItem.InternetCodepage;
            try
            {
                EdbMailbox mb = m_appVariables.hshMailbox[p_strMailboxId] as EdbMailbox;
                if (mb != null)
                {
                    // Skips the six leading bytes and reads the property count, so the first entry
                    // starts at offset 8.
                    stream.Position = stream.Position + 6;

                    properties = reader.ReadUInt16();

                    // The loop stops after the counted entries or when fewer than eight bytes
                    // remain, so a count larger than the blob ends the loop instead of throwing;
                    // with a count of 3 the entries sit at offsets 8, 16 and 24.
                    while (properties > 0 && ((long)reader.BaseStream.Length - (long)reader.BaseStream.Position) >= 8)
                    {
                        TagType = reader.ReadUInt16();
                        PropertyID = reader.ReadUInt16();
                        recordpos = reader.ReadUInt32();

                        // For these two tag types the 32-bit field is the value itself.
                        if (TagType == 0x1818 || TagType == 0x0808) //0x1818, 0x0808 - Integer 32 -bit 
                        {
                            FilterlogValue = recordpos;
                        }
                        else if (TagType == 0x3838)  //64 bit value
                        {
                            // For dates the reader jumps to one byte past the value offset, reads
                            // a 64-bit file time when eight bytes remain, and then returns to the
                            // next header entry; a file time FromFileTime rejects leaves MinValue.
                            rcpOffest = (ushort)reader.BaseStream.Position;
                            mbDateMBDate = DateTime.MinValue;
                            reader.BaseStream.Position = recordpos + 1;
                            if (((long)reader.BaseStream.Length - (long)reader.BaseStream.Position) >= 8)
                            {
                                mbDateValue = reader.ReadUInt64();
                                try
                                {
                                    mbDateMBDate = DateTime.FromFileTime((long)mbDateValue);
                                }
                                catch (Exception) { }
                            }
                            reader.BaseStream.Position = rcpOffest;
                        }
                        else if (TagType == 0xC8C8) //string values
                        {
                            // String helpers get the offset by reference and leave the reader's
                            // position alone, so the next header entry follows directly.
                            m_appVariables.m_objHelper.ReadMultivaluedData_2013(p_btData, ref recordpos, out val);
                        }
                        else if (TagType == 0x4848) //0x0048H - unicode string.
                        {
                            // As in SetProperties_2016, these strings decode with the item's code
                            // page at this moment, which a code page entry earlier in the blob may
                            // already have changed.
                            m_appVariables.m_objHelper.ReadRecord(p_btData, ref recordpos, m_oNoteItem.InternetCodepage, out val);
                        }
                        else if (TagType == 0x5050) //0x0050H - 7bit ASCII string.
                        {
                            m_appVariables.m_objHelper.ReadRecord(p_btData, ref recordpos, m_oNoteItem.InternetCodepage, out val);
                        }
                        else if (TagType == 0x3030) //0x0030H - SysTime value.
                        {
                            // The eight bytes after the value offset are read and dropped,
                            // FilterlogValue is cleared to zero, and the reader returns to the
                            // next header entry.
                            rcpOffest = (ushort)reader.BaseStream.Position;
                            FilterlogValue = 0;

                            reader.BaseStream.Position = recordpos + 1;
                            reader.ReadDouble();
                            reader.BaseStream.Position = rcpOffest;
                        }



                        //Replace property id(for PST element) with NsIdPublicStrings PropertyID
                        if (mb.m_extendedPropertyNameMapping != null && mb.m_extendedPropertyNameMapping.ContainsKey(PropertyID.ToString()))
                        {
                            // Same remapping through the mailbox's extended name mapping as in
                            // SetProperties_2016.
                            try
                            {
                                string idValue = mb.m_extendedPropertyNameMapping[PropertyID.ToString()] as string;
                                if (!String.IsNullOrEmpty(idValue))
                                {
                                    PropertyID = Convert.ToUInt16(idValue);
                                }
                            }
                            catch (Exception) { }
                        }


                        // The id switch matches SetProperties_2016 except that only 0x8002 feeds
                        // categories; ids not listed are dropped.
                        switch (PropertyID)
                        {
                            case 0x3FDE:
                                p_PidTagInternetCodepage = (int)FilterlogValue;
                                // Later 0x48 and 0x50 strings in this blob decode with this code
                                // page.
                                m_oNoteItem.InternetCodepage = p_PidTagInternetCodepage;
                                break;

                            case 0x0037:
                                if (m_appVariables.isReaderDemo)
                                {
                                    m_oNoteItem.Subject = m_appVariables.m_objHelper.AddStringsForDemoReader(val);
                                }
                                else
                                {
                                    m_oNoteItem.Subject = val;
                                }
                                break;

                            case 0x0E1D:
                                if (String.IsNullOrEmpty(m_oNoteItem.Subject))
                                {
                                    if (m_appVariables.isReaderDemo)
                                    {
                                        m_oNoteItem.Subject = m_appVariables.m_objHelper.AddStringsForDemoReader(val);
                                    }
                                    else
                                    {
                                        m_oNoteItem.Subject = val;
                                    }
                                }
                                break;

                            case 0x8002:
                                m_oNoteItem.Categories = val.ToString();
                                break;

                            case 0x8B00:
                                m_oNoteItem.Color = (int)FilterlogValue;
                                break;

                            case 0x8B02:
                                m_oNoteItem.Width = (int)FilterlogValue;
                                break;


                            case 0x8B03:
                                m_oNoteItem.Height = (int)FilterlogValue;
                                break;

                            case 0x8B04:
                                m_oNoteItem.Left = (int)FilterlogValue;
                                break;

                            case 0x8B05:
                                m_oNoteItem.Top = (int)FilterlogValue;
                                break;

                            case 0x0E06:
                                // Only fills a date still at MinValue, so the first date entry for
                                // each field wins.
                                if (DateTime.MinValue == m_oNoteItem.ReceivedTime)
                                {
                                    m_oNoteItem.ReceivedTime = mbDateMBDate;
                                }
                                break;

                            case 0x0039:
                                if (DateTime.MinValue == m_oNoteItem.SentOn)
                                {
                                    m_oNoteItem.SentOn = mbDateMBDate;
                                }
                                break;
                        }
                    }
                }
            }
            catch (Exception err)
            {
                // Failures are logged at Error level and leave the fields set so far in place.
                EdbEngine.ObjectHolder.m_objLogFile.Error(err.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(err.StackTrace);
            }
            // As with SetProperties_2016, the callers here do not use the result.
            return ret;
        }
        /// <summary>
        /// Initializes datatable columns and its datatype
        /// </summary>
        /// <param name="p_dtabFolderItems">Datatable Object to store items of sellected folder</param>
        /// <returns>true if successful, false otherwise</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool InitializeDatatable(ref DataTable p_dtabFolderItems)
        {
            bool boolInitDatatable = false;
            try
            {
                // All eight columns are added without a data type, so they hold strings;
                // SetDatatableValues fills seven of them and leaves Posted on unset.
                p_dtabFolderItems.Columns.Add("Id");
                p_dtabFolderItems.Columns.Add("Has Attachment");
                p_dtabFolderItems.Columns.Add("From");
                p_dtabFolderItems.Columns.Add("Subject");
                p_dtabFolderItems.Columns.Add("Date");
                p_dtabFolderItems.Columns.Add("Type");
                p_dtabFolderItems.Columns.Add("FolderID");
                p_dtabFolderItems.Columns.Add("Posted on");
                boolInitDatatable = true;
            }
            catch (Exception err)
            {
                // Adding a column name that already exists throws DuplicateNameException, which is
                // logged here before false is returned.
                EdbEngine.ObjectHolder.m_objLogFile.Error(err.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(err.StackTrace);
            }
            return boolInitDatatable;
        }

        /// <summary>
        /// Adds a row with the values of this note to the datatable.
        /// </summary>
        /// <param name="p_dtabFolderItems">Datatable Object to store items of folder</param>
        /// <returns>true if successful, false otherwise</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool SetDatatableValues(ref DataTable p_dtabFolderItems)
        {
            bool boolSetDataTbl = false;
            try
            {
                // NewRow follows the table's schema, so the columns from InitializeDatatable must
                // exist; an unknown column name throws ArgumentException and the method returns
                // false without adding the row.
                DataRow dr = p_dtabFolderItems.NewRow();
                dr["Id"] = strNoteId;
                dr["From"] = strFrom;
                dr["Subject"] = strSubject;
                dr["Type"] = strType;
                dr["Date"] = strDate;
                dr["FolderID"] = strFolderId;
                // The flag is stored as the text True or False.
                dr["Has Attachment"] = boolHasAttachment.ToString();
                p_dtabFolderItems.Rows.Add(dr);
                boolSetDataTbl = true;
            }
            catch (Exception err)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(err.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(err.StackTrace);
            }
            return boolSetDataTbl;
        }


        /// <summary>
        /// Check for Note object if folderid of this Note obj is already exist as a key in global hshFidDatatableMap then SetDatatableValues will be called to add initializeDatatable else
        /// InitializeDatatable and SetDatatableValues wil be called to create new entry of this folderid.
        /// </summary>
        /// <returns>true if successful, false otherwise</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool AddItemToGlobalHash()
        {
            bool boolAddItem = false;
            DataTable dtabFolderItems = null;
            try
            {
                //Create entry for this folder in a  hash table like
                //  Key = FolderID
                // Value = Datatable containing all the fields.
                if (m_appVariables.hshFidDatatableMap.Contains(strFolderId))
                {
                    // The table is fetched by folder id and the row is added in place; DataTable
                    // is a reference type, so the stored entry already shows the new row before it
                    // is written back.
                    dtabFolderItems = (DataTable)m_appVariables.hshFidDatatableMap[strFolderId];
                    boolAddItem = SetDatatableValues(ref dtabFolderItems);
                    if (boolAddItem) //updating globalHash with this entry so that next time if we reqired this entry then it search this value from hashtable itself.
                    {
                        m_appVariables.hshFidDatatableMap[strFolderId] = dtabFolderItems;
                    }
                }
                else
                {
                    // On the first note of a folder a new table gets its columns and first row,
                    // and is stored only if both steps succeed.
                    dtabFolderItems = new DataTable();
                    boolAddItem = InitializeDatatable(ref dtabFolderItems);
                    if (boolAddItem)
                    {
                        boolAddItem = SetDatatableValues(ref dtabFolderItems);
                    }
                    if (boolAddItem) //updating globalHash with this entry
                    {
                        m_appVariables.hshFidDatatableMap[strFolderId] = dtabFolderItems;
                    }
                }
            }
            catch (Exception err)
            {
                // A null strFolderId makes Hashtable.Contains throw ArgumentNullException, which
                // lands here and returns false; notes parsed by SetMessageTableFields_2013 have no
                // strFolderId set.
                EdbEngine.ObjectHolder.m_objLogFile.Error(err.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(err.StackTrace.ToString());
            }

            return boolAddItem;
        }
    }
}
