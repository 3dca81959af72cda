/*
 * Turns one record of an EDB table into a NoteItem plus a few listing fields on the EdbNote
 * itself. The record arrives as a map from column name to a list whose first element holds the
 * value. Two entry points read named legacy columns directly. The third reads typed columns and
 * binary property blobs, and a marker byte in each blob sends it to SetProperties_2016 or
 * SetProperties_2013. Every parse call replaces m_oNoteItem, and AddItemToGlobalHash then appends
 * the note's id, sender, subject, type, date, folder and attachment flag as a row of a per-folder
 * DataTable in the shared application variables. Errors are logged through
 * ObjectHolder.m_objLogFile and mostly swallowed, so a record yields whatever fields could be
 * read.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Collections;
using System.IO;
using System.Diagnostics;
using TORTEZA;
using TORTEZA.DalvoNix;
using System.Data;
using System.Xml.Serialization;
using Microsoft.Win32;
using System.Text; 
using EdbEngine;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// Each parse call replaces only m_oNoteItem. The listing properties below keep the values an
    /// earlier parse gave them unless the current record overwrites them, so one instance should be
    /// used for one record at a time.
    /// </summary>
    [Serializable]
    public class EdbNote
    {
        /// <summary>
        /// Shared application state handed in by the constructor. This class reads its helper (hex
        /// conversion, body decoders, demo string transform), the isReaderDemo flag, the hshMailbox
        /// table used by the blob parsers, and the hshFidDatatableMap that AddItemToGlobalHash
        /// fills.
        /// </summary>
        private EdbEngine.ApplicationVariables m_appVariables;
        /// <summary>
        /// The item built by the most recent parse call. Each SetMessageTableFields variant assigns
        /// a fresh NoteItem before it reads any column, and SetProperties_2013/2016 dereference it,
        /// so those two work only once a variant has started.
        /// </summary>
        public NoteItem m_oNoteItem;
        internal EdbEngine.EdbMessageOffset m_edbMessageOffset;
        /// <summary>
        /// Nothing in this class assigns this value. Whatever it holds at parse time goes into
        /// every AttachmentOffset and, in the 2013 parser, into the note ID.
        /// </summary>
        internal string m_messageID;
        /// <summary>
        /// Holds one AttachmentOffset per kept attachment, in the same order the attachments were
        /// added to the item. It is recreated only when an attachment-id column yields ids, and
        /// otherwise keeps its previous contents.
        /// </summary>
        internal ArrayList m_attachOffsetList;
        /// <summary>
        /// A single Hashtable shared by every EdbNote instance and created by the static
        /// constructor.
        /// </summary>
        internal static Hashtable f_hshNoteMap;
        public EdbAttachment[] objNoteAttachment;
        private string m_strFolderId;
        private int m_iColor;
        private string m_mailBoxID;
        private string m_strCategories;
        private string m_strNoteId;
        private string m_strFrom;
        private string m_strSubject;
        private bool m_boolHasAttachment;
        private string m_strDate;
        private string m_strBody;
        private string m_strType;
        private EdbRecipient[] m_objTo;
        private string m_strRTFBody;
        private EdbRecipient[] m_objCC;
        private EdbRecipient[] m_objBCC;

        /// <summary>
        /// Runs once before the class is first used, so f_hshNoteMap already exists when any
        /// instance code runs.
        /// </summary>
        static EdbNote()
        {
            f_hshNoteMap = new Hashtable();
        }

        /// <summary>
        /// Stores the shared application variables. m_oNoteItem stays null until a
        /// SetMessageTableFields variant runs, so reading it earlier gives null.
        /// </summary>
        public EdbNote(EdbEngine.ApplicationVariables p_appVariables)
        {
            m_oNoteItem = null;
            m_appVariables = p_appVariables;
        }

        /// <summary>
        /// Id of the folder holding the note
        /// </summary>
        public string strFolderId
        {
            get
            {
                return m_strFolderId;
            }
            // Only code in this assembly sets the folder id. AddItemToGlobalHash uses it as the
            // Hashtable key, and a null value makes that lookup throw; the throw is logged and the
            // call returns false.
            internal set
            {
                m_strFolderId = value;
            }
        }
        /// <summary>
        /// color as obtained from Notes
        /// </summary>
        public int Color
        {
            get
            {
                return m_iColor;
            }
            internal set
            {
                m_iColor = value;
            }
        }

        /// <summary>
        /// strMailBoxID as obtained from Mailbox table
        /// </summary>
        public string strMailBoxID
        {
            get
            {
                return m_mailBoxID;
            }
            internal set
            {
                m_mailBoxID = value;
            }
        }

        /// <summary>
        /// Categories of note
        /// </summary>
        public string Categories
        {
            get
            {
                return m_strCategories;
            }
            internal set
            {
                m_strCategories = value;
            }
        }

        /// <summary>
        /// Note ID of note
        /// </summary>
        public string strNoteId
        {
            get
            {
                return m_strNoteId;
            }
            // The legacy parsers set this from the N67b0 column text, and it becomes the Id column
            // of the folder listing row.
            internal set
            {
                m_strNoteId = value;
            }

        }
        /// <summary>
        /// From address of Note
        /// </summary>
        public string strFrom
        {
            get
            {
                return m_strFrom;
            }
            // Becomes the From column of the folder listing. The parsers here store the sender on
            // the item's SenderEmailAddress and leave this property as it was.
            internal set
            {
                m_strFrom = value;
            }
        }
        /// <summary>
        /// Subject of Note
        /// </summary>
        public string strSubject
        {
            get
            {
                return m_strSubject;
            }
            // Unlike the other listing properties, this setter is public. The legacy parsers write
            // the same text to it and to the item's Subject, so the listing row and the item
            // agree.
            set
            {
                m_strSubject = value;
            }
        }
        /// <summary>
        /// This property tells whether note has attachments or not
        /// </summary>
        public bool boolHasAttachment
        {
            get
            {
                return m_boolHasAttachment;
            }
            // Set by the legacy parsers from the text of the attachment-flag column. Only a
            // case-insensitive "true" gives true; any other text gives false.
            internal set
            {
                m_boolHasAttachment = value;
            }
        }
        /// <summary>
        /// Date of note
        /// </summary>
        public string strDate
        {
            get
            {
                return m_strDate;
            }
            // Holds the creation time as the current culture's DateTime.ToString text rather than
            // a fixed format. It feeds the Date column of the folder listing.
            internal set
            {
                m_strDate = value;
            }
        }
        /// <summary>
        /// Note Body
        /// </summary>
        public string strBody
        {
            get
            {
                return m_strBody;
            }
            // Holds the text decoded from a plain body column. After their loop, the legacy
            // parsers fall back to the compressed RTF column only when this is null or empty.
            internal set
            {
                m_strBody = value;
            }
        }
        /// <summary>
        /// Note type
        /// </summary>
        public string strType
        {
            get
            {
                return m_strType;
            }
            // Receives the message class text, which also becomes the item's MessageClass; it is
            // the Type column of the folder listing.
            internal set
            {
                m_strType = value;
            }
        }
        /// <summary>
        /// Array containing recepients
        /// </summary>
        public EdbRecipient[] To
        {
            get
            {
                return m_objTo;
            }
            internal set
            {
                m_objTo = value;
            }
        }
        /// <summary>
        /// RTF body of note
        /// </summary>
        public string strRTFBody
        {
            get
            {
                return m_strRTFBody;
            }
            internal set
            {
                m_strRTFBody = value;
            }
        }
        /// <summary>
        /// array containing CC list
        /// </summary>
        public EdbRecipient[] CC
        {
            get
            {
                return m_objCC;
            }
            internal set
            {
                m_objCC = value;
            }
        }

        /// <summary>
        /// Array containing list of BCC recepients
        /// </summary>
        public EdbRecipient[] BCC
        {
            get
            {
                return m_objBCC;
            }
            internal set
            {
                m_objBCC = value;
            }
        }

        #region private functions

            /// <summary>
            /// This function retrieves information related to a note, including its recepients and attachments.
            /// </summary>
            /// <param name="p_dictColVal">Column_name_- Key
            /// p_dictColVal.Value - column value</param>
            /// <param name="p_strTableName">Name of teh folder from which this message is to be retrieved</param>
            /// <returns>true on success else false</returns>
        internal bool SetMessageTableFields(ref Dictionary<string, ArrayList> p_dictColVal, ref string p_strTableName)
        {
            // bResult becomes true only after the column loop and the RTF fallback have both run.
            // A failure inside one column is caught inside the loop and does not affect the
            // result. False therefore means something outside those handlers threw, for example a
            // null dictionary when its Keys are read.
            bool bResult = false;
            try
            {
                // A new item per call keeps values of an earlier record out of the NoteItem; the
                // EdbNote's own listing properties are not reset here.
                m_oNoteItem = new NoteItem();
                m_oNoteItem.m_objIPMClassType = IPMClassType.NOTE;

                // Columns are visited in the dictionary's enumeration order. Where two columns
                // feed the same field (the two subject columns, the two body columns, the category
                // columns), the one visited last wins.
                foreach (string strColName in p_dictColVal.Keys)
                {
                    // Only the first element of each column's list is read. A null list or a null
                    // first element is skipped. An empty list throws on the index, and the
                    // per-column handler below logs that throw.
                    ArrayList strRecord = p_dictColVal[strColName];
                    try
                    {
                        if (strRecord != null&&strRecord[0]!=null)
                        {
                            switch (strColName)
                            {
                                // Any of the three colour columns is parsed as a decimal integer.
                                // Text that is not an integer throws FormatException; the
                                // per-column handler logs it at Error level and the next column is
                                // still processed.
                                case "L8213":
                                case "L8223":
                                case "L8228":
                                    m_oNoteItem.Color = int.Parse(strRecord[0].ToString());
                                    break;
                                case "Q6748":
                                    this.strFolderId = (strRecord[0].ToString());
                                    break;
                                case "S42":
                                    // In demo mode the value passes through the helper's
                                    // AddStringsForDemoReader before it is stored; otherwise it is
                                    // stored exactly as read. Both subject columns below make the
                                    // same choice.
                                    if (m_appVariables.isReaderDemo)
                                        m_oNoteItem.SenderEmailAddress = m_appVariables.m_objHelper.AddStringsForDemoReader(strRecord[0].ToString());
                                    else
                                        m_oNoteItem.SenderEmailAddress = strRecord[0].ToString();
                                    break;
                                case "Se1d":
                                    string strSubject1 = null;
                                    if (m_appVariables.isReaderDemo)
                                        strSubject1 = m_appVariables.m_objHelper.AddStringsForDemoReader(strRecord[0].ToString());
                                    else
                                        strSubject1 = strRecord[0].ToString();
                                    m_oNoteItem.Subject = strSubject1;
                                    // The note keeps its own copy of the subject for the listing
                                    // row, separate from the item's Subject.
                                    strSubject = strSubject1;
                                    break;
                                case "S70":
                                    string strSubject2 = null;
                                    if (m_appVariables.isReaderDemo)
                                        strSubject2 = m_appVariables.m_objHelper.AddStringsForDemoReader(strRecord[0].ToString());
                                    else
                                        strSubject2 = strRecord[0].ToString();
                                    m_oNoteItem.Subject =strSubject2;
                                    strSubject = strSubject2;
                                    break;
                                case "N67b0":
                                    strNoteId = strRecord[0].ToString();
                                    break;
                                case "Be1b":
                                    bool hasAttachment = false;
                                    // Any text equal to "true" ignoring case sets the flag, so
                                    // "True" from a boxed bool counts. Everything else, including
                                    // "1" or "yes", gives false.
                                    if (strRecord[0].ToString().ToLower().Equals("true"))
                                    {
                                        hasAttachment = true;
                                    }
                                    else
                                    {
                                        hasAttachment = false;
                                    }
                                    boolHasAttachment = hasAttachment;

                                    break;
                                case "N1013":
                                    try
                                    {
                                        if (strRecord[0] != null)
                                        {
                                            byte[] bt = null;
                                            // A byte array is used as it is. Any other value is
                                            // assumed to be a hex string and converted. In both
                                            // cases the bytes are decoded as UTF-8.
                                            if (strRecord[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                            {
                                                bt = (byte[])strRecord[0];
                                            }
                                            else
                                                bt = m_appVariables.m_objHelper.HexStringToByteArray(strRecord[0].ToString()); 
                                            // The decoded text becomes both the note's strBody and
                                            // the item's HTMLBody. If the helper's conversion
                                            // throws, or returns null so that GetString throws,
                                            // the catch below logs at Info level and any body from
                                            // another column stays in place.
                                            System.Text.Encoding asciiEncode = System.Text.Encoding.UTF8;
                                            strBody = asciiEncode.GetString(bt);
                                            m_oNoteItem.HTMLBody = strBody;
                                        }
                                    }
                                    catch (System.Exception excep)
                                    {
                                        ObjectHolder.m_objLogFile.Info(excep.Message.ToString());
                                        ObjectHolder.m_objLogFile.Info(excep.StackTrace.ToString());
                                    }   
                                    break;
                                    
                                case "MS80db":
                                    // The category columns overwrite each other on the item. Only
                                    // the MS800e case also cleans the text and copies it to the
                                    // note's Categories property.
                                    m_oNoteItem.Categories = strRecord[0].ToString();
                                    break;
                                case "MS800e":
                                    {
                                        try
                                        {
                                            m_oNoteItem.Categories = strRecord[0].ToString();
                                            // Every character Path.GetInvalidPathChars reports is
                                            // replaced by a space, and the result is then trimmed.
                                            // For example, a tab inside "Red\tBlue" gives "Red
                                            // Blue", and a trailing tab disappears after the trim.
                                            foreach (var invalidPathChar in Path.GetInvalidPathChars())
                                            {
                                                m_oNoteItem.Categories = m_oNoteItem.Categories.Replace(invalidPathChar, ' ');
                                            }
                                            m_oNoteItem.Categories = m_oNoteItem.Categories.Trim();
                                            Categories = m_oNoteItem.Categories;
                                        }
                                        catch { }                                         
                                    } break;
                                case "MS8008":
                                    m_oNoteItem.Categories = strRecord[0].ToString();
                                    break;
                                case "MS8025":
                                    m_oNoteItem.Categories = strRecord[0].ToString();
                                    break;
                                case "S1000":
                                    if (strRecord[0] != null)
                                    {
                                        byte[] btContentBody = null;
                                        if (strRecord[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                        {
                                            btContentBody = (byte[])strRecord[0];
                                        }
                                        else
                                            btContentBody = m_appVariables.m_objHelper.HexStringToByteArray(strRecord[0].ToString());
                                        // ASCII decoding turns every byte above 0x7F into '?'; the
                                        // bytes 0x48 0xE9, for example, become "H?". This case has
                                        // no local catch, so a failed hex conversion is logged by
                                        // the per-column handler at Error level.
                                        System.Text.ASCIIEncoding asciiContent = new System.Text.ASCIIEncoding();
                                        strBody = asciiContent.GetString(btContentBody);
                                        m_oNoteItem.HTMLBody = strBody;
                                    }
                                    break;
                                case "T39":
                                    try
                                    {
                                        // The column holds a FILETIME count of 100-nanosecond
                                        // ticks, and FromFileTime converts it to local time;
                                        // 864000000000 ticks, for example, is exactly one day
                                        // after the FILETIME base. Non-integer text, or a count
                                        // that is negative or beyond DateTime's range, throws and
                                        // is logged at Info level, leaving the date unset.
                                        long lFileTime = Convert.ToInt64(strRecord[0].ToString());
                                        DateTime dtCreated = DateTime.FromFileTime(lFileTime);
                                        // The listing date is culture-formatted text, while the
                                        // item keeps the DateTime value itself.
                                        strDate = dtCreated.ToString();
                                        m_oNoteItem.CreationTime = dtCreated;
                                    }
                                    catch (System.Exception excep)
                                    {
                                        ObjectHolder.m_objLogFile.Info(excep.Message.ToString());
                                        ObjectHolder.m_objLogFile.Info(excep.StackTrace.ToString());
                                    }
                                    break;
                                case "S1a":
                                    strType = strRecord[0].ToString();
                                    m_oNoteItem.MessageClass = strRecord[0].ToString();
                                    break;
                                case "N67b4":
                                    try
                                    {
                                        string strTo = null;
                                        string strCC = null;
                                        string strBCC = null;
                                        // The recipient column text goes to
                                        // EdbRecipient.GetRecepients, which fills the three ref
                                        // strings. The item takes them as they come back, so any
                                        // list the call does not fill stays null on the item.
                                        // Clearing the locals afterwards does not affect the item.
                                        string strColumnStringRecipient = strRecord[0].ToString();
                                        EdbRecipient.GetRecepients(strColumnStringRecipient,
                                            ref strTo, ref strCC, ref strBCC, m_appVariables);
                                        m_oNoteItem.To = strTo;
                                        m_oNoteItem.CC = strCC;
                                        m_oNoteItem.BCC = strBCC;
                                        strColumnStringRecipient = null;
                                        strTo = null;
                                        strCC = null;
                                        strBCC = null;
                                    }
                                    catch (System.Exception excep)
                                    {
                                        ObjectHolder.m_objLogFile.Info(excep.Message.ToString());
                                        ObjectHolder.m_objLogFile.Info(excep.StackTrace.ToString());
                                    }
                                    break;
                                case "N67b3":
                                    try
                                    {
                                        // This is the same list as strRecord, fetched again by
                                        // key. If GetAttachmentIds returns false or a null array,
                                        // this case gives the item no Attachments list.
                                        ArrayList arrAttachItems = p_dictColVal["N67b3"];
                                        if (arrAttachItems[0] != null)
                                        {
                                            string strAttachColumn = arrAttachItems[0].ToString();
                                            string[] arrAttachIds = null;
                                            if (EdbAttachment.GetAttachmentIds(strAttachColumn, out arrAttachIds))
                                            {
                                                if (arrAttachIds != null)
                                                {
                                                    ((GenericMessageItem)m_oNoteItem).Attachments = new ArrayList();
                                                    m_attachOffsetList = new ArrayList();
                                                    for (int iIndex = 0; iIndex < arrAttachIds.Length; iIndex++)
                                                    {
                                                        Attachment objAttachment = null;
                                                        // Each id is looked up in the same table passed to
                                                        // this method, with the false flag. A null result is
                                                        // logged at Info level and that id is skipped.
                                                        EdbAttachment.GetAttachment(arrAttachIds[iIndex], false, p_strTableName, out objAttachment, m_appVariables);
                                                        if (objAttachment != null)
                                                        {
                                                            bool bEmptyAttachment = false;
                                                            // An attachment counts as empty only when all five
                                                            // tests hold: no data array, no file name, no
                                                            // extension, a size of zero, and not embedded. One
                                                            // that has a file name but no data, for example, is
                                                            // kept.
                                                            if (objAttachment.AsArray == null && string.IsNullOrEmpty(objAttachment.FileName) && string.IsNullOrEmpty(objAttachment.Extension) && objAttachment.FileSize == 0 && !objAttachment.IsEmbeded)
                                                                bEmptyAttachment = true;
                                                            if (!bEmptyAttachment)
                                                            {
                                                                // The attachment id becomes the last of five
                                                                // AttachmentID parts, with the other four empty. The
                                                                // matching AttachmentOffset records the table name,
                                                                // attachment id, m_messageID and file name.
                                                                objAttachment.Attachment_ID = new AttachmentID("", "", "", "", arrAttachIds[iIndex]);
                                                                ((GenericMessageItem)m_oNoteItem).Attachments.Add(objAttachment);
                                                                AttachmentOffset objAttachOffset = new AttachmentOffset(p_strTableName, arrAttachIds[iIndex], m_messageID, objAttachment.FileName);
                                                                m_attachOffsetList.Add(objAttachOffset);
                                                            }
                                                        }
                                                        else
                                                            ObjectHolder.m_objLogFile.Info("Attachment object null");
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    // Failures while reading attachments are dropped without
                                    // logging. The item's Attachments then holds only the entries
                                    // added before the failure, and m_attachOffsetList matches it.
                                    break;
                            }
                        }
                    }
                    catch (Exception excep)
                    {
                        // A per-column failure is logged at Error level and the loop moves on, so
                        // one bad column does not stop the others.
                        ObjectHolder.m_objLogFile.Error(excep.Message.ToString());
                        ObjectHolder.m_objLogFile.Error(excep.StackTrace.ToString());
                    }
                }
                // Only when neither body column produced text is the N1009 column decoded, through
                // the helper's LzfuDecoderVersion2, into the item's RTFBody. The note's strBody
                // stays empty in that case.
                if (strBody == null || strBody == "")
                {
                    ArrayList objItems = null;
                    // ContainsKey guards the lookup, because the indexer throws on a missing key.
                    // A null or empty list still throws on the check below, outside the inner try,
                    // so it reaches the outer catch and the method returns false.
                    if (p_dictColVal.ContainsKey("N1009"))
                    {
                        objItems = p_dictColVal["N1009"];
                        if (objItems[0] != null)
                        {
                            try
                            {
                                byte[] btBody = null;
                                if (objItems[0] != null)
                                {
                                    if (objItems[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                    {
                                        btBody = (byte[])objItems[0];
                                    }
                                    else
                                        btBody = m_appVariables.m_objHelper.HexStringToByteArray(objItems[0].ToString());
                                    if (btBody != null)
                                    {
                                        string strRTFBody;
                                        // A false return from the decoder leaves RTFBody unset.
                                        // Any exception in this block is dropped without logging.
                                        if (m_appVariables.m_objHelper.LzfuDecoderVersion2(btBody, out strRTFBody))
                                        {
                                            m_oNoteItem.RTFBody = strRTFBody;
                                            strRTFBody = null;
                                        }
                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
                // Reached after the whole loop and the fallback, so true means the record was
                // walked, not that every field was read.
                bResult = true;
            }
            catch (Exception excep)
            {
                ObjectHolder.m_objLogFile.Error(excep.Message.ToString());
                ObjectHolder.m_objLogFile.Error(excep.StackTrace.ToString());
            }
            return bResult;
        }

        /// <summary>
        /// This function sets the note fields from the columns of a table record
        /// </summary>
        /// <param name="p_dictColVal">Hashmap containing colname and its values</param>
        /// <param name="p_strTableName">Name of Table to be queried</param>
        /// <returns>true for success else false</returns>
        internal bool SetMessageTableFields_2010(ref Dictionary<string, ArrayList> p_dictColVal, ref string p_strTableName)
        {
            // Follows the same flow as SetMessageTableFields: a fresh item, one switch over the
            // columns with per-column logging, then the N1009 RTF fallback when no body text was
            // decoded. It reads no colour column and takes categories from MS8003 and MS800e only.
            bool bResult = false;
            try
            {
                m_oNoteItem = new NoteItem();
                m_oNoteItem.m_objIPMClassType = IPMClassType.NOTE;

                // Enumeration order decides which of two competing columns wins, as in the legacy
                // parser. For example, if both subject columns are present, the subject visited
                // last sets both the item and the listing subject.
                foreach (string strColName in p_dictColVal.Keys)
                {
                    ArrayList strRecord = p_dictColVal[strColName];
                    try
                    {
                        // A null list or a null first element skips the column. An empty list
                        // throws on the index and is logged by the handler at the end of the loop
                        // body.
                        if (strRecord != null && strRecord[0] != null)
                        {
                            switch (strColName)
                            {
                                case "Q6748":
                                    this.strFolderId = (strRecord[0].ToString());
                                    break;
                                case "S42":
                                    // In demo mode the sender text passes through
                                    // AddStringsForDemoReader before it is stored.
                                    if (m_appVariables.isReaderDemo)
                                        m_oNoteItem.SenderEmailAddress = m_appVariables.m_objHelper.AddStringsForDemoReader(strRecord[0].ToString());
                                    else
                                        m_oNoteItem.SenderEmailAddress = strRecord[0].ToString();
                                    break;
                                case "Se1d":
                                    string strSubject1 = null;
                                    if (m_appVariables.isReaderDemo)
                                        strSubject1 = m_appVariables.m_objHelper.AddStringsForDemoReader(strRecord[0].ToString());
                                    else
                                        strSubject1 = strRecord[0].ToString();
                                    m_oNoteItem.Subject = strSubject1;
                                    strSubject = strSubject1;
                                    break;
                                case "S70":
                                    string strSubject2 = null;
                                    if (m_appVariables.isReaderDemo)
                                        strSubject2 = m_appVariables.m_objHelper.AddStringsForDemoReader(strRecord[0].ToString());
                                    else
                                        strSubject2 = strRecord[0].ToString();
                                    m_oNoteItem.Subject = strSubject2;
                                    strSubject = strSubject2;
                                    break;
                                case "N67b0":
                                    strNoteId = strRecord[0].ToString();
                                    break;
                                case "Be1b":
                                    // Only case-insensitive "true" marks the note as having
                                    // attachments. Any other text, including "1", clears the flag.
                                    if (strRecord[0].ToString().ToLower().Equals("true"))
                                    {
                                        boolHasAttachment = true;
                                    }
                                    else
                                    {
                                        boolHasAttachment = false;
                                    }

                                    break;
                                case "N1013":
                                    try
                                    {
                                        if (strRecord[0] != null)
                                        {
                                            byte[] bt = null;
                                            // A byte array is used directly and anything else is
                                            // converted from hex text. The bytes are then read as
                                            // UTF-8 into both strBody and the item's HTMLBody, and
                                            // failures are logged at Info level.
                                            if (strRecord[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                            {
                                                bt = (byte[])strRecord[0];
                                            }
                                            else
                                                bt = m_appVariables.m_objHelper.HexStringToByteArray(strRecord[0].ToString());

                                            System.Text.Encoding asciiEncode = System.Text.Encoding.UTF8;
                                            strBody = asciiEncode.GetString(bt);
                                            m_oNoteItem.HTMLBody = strBody;
                                        }
                                    }
                                    catch (System.Exception excep)
                                    {
                                        ObjectHolder.m_objLogFile.Info(excep.Message.ToString());
                                        ObjectHolder.m_objLogFile.Info(excep.StackTrace.ToString());
                                    }
                                    break;
                                case "MS8003":
                                    // Takes the category text unchanged. If MS800e is visited
                                    // later, it replaces this value with a cleaned one and also
                                    // sets the note's Categories.
                                    m_oNoteItem.Categories = strRecord[0].ToString();
                                    break;
                                case "MS800e":
                                    {
                                        try
                                        {
                                            m_oNoteItem.Categories = strRecord[0].ToString();
                                            // Each invalid path character becomes a space before
                                            // trimming; a value made only of such characters ends
                                            // up as an empty string.
                                            foreach (var invalidPathChar in Path.GetInvalidPathChars())
                                            {
                                                m_oNoteItem.Categories = m_oNoteItem.Categories.Replace(invalidPathChar, ' ');
                                            }
                                            m_oNoteItem.Categories = m_oNoteItem.Categories.Trim();
                                            Categories = m_oNoteItem.Categories;
                                        }
                                        catch { }
                                    } break;
                                case "S1000":
                                    if (strRecord[0] != null)
                                    {
                                        byte[] btContentBody = null;
                                        if (strRecord[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                        {
                                            btContentBody = (byte[])strRecord[0];
                                        }
                                        else
                                            btContentBody = m_appVariables.m_objHelper.HexStringToByteArray(strRecord[0].ToString());
                                        // ASCII decoding here too turns bytes above 0x7F into '?'.
                                        // If both N1013 and S1000 exist, whichever is visited last
                                        // sets strBody and the item's HTMLBody.
                                        System.Text.ASCIIEncoding asciiContent = new System.Text.ASCIIEncoding();
                                        strBody = asciiContent.GetString(btContentBody);
                                        m_oNoteItem.HTMLBody = strBody;
                                    }
                                    break;
                                case "T39":
                                    try
                                    {
                                        // The FILETIME count is converted to local time, stored as
                                        // text for the listing and as a DateTime on the item. An
                                        // unparsable or out-of-range count is logged at Info
                                        // level.
                                        long lFileTime = Convert.ToInt64(strRecord[0].ToString());
                                        DateTime dtCreated = DateTime.FromFileTime(lFileTime);
                                        strDate = dtCreated.ToString();
                                        m_oNoteItem.CreationTime = dtCreated;
                                    }
                                    catch (System.Exception excep)
                                    {
                                        ObjectHolder.m_objLogFile.Info(excep.Message.ToString());
                                        ObjectHolder.m_objLogFile.Info(excep.StackTrace.ToString());
                                    }
                                    break;
                                case "S1a":
                                    strType = strRecord[0].ToString();
                                    m_oNoteItem.MessageClass = strRecord[0].ToString();
                                    break;
                                case "N67b4":
                                    try
                                    {
                                        string strTo = null;
                                        string strCC = null;
                                        string strBCC = null;
                                        string strColumnStringRecipient = strRecord[0].ToString();
                                        // GetRecepients fills the To, CC and BCC strings from the
                                        // column text, and the item takes them as returned.
                                        EdbRecipient.GetRecepients(strColumnStringRecipient,
                                            ref strTo, ref strCC, ref strBCC, m_appVariables);
                                        m_oNoteItem.To = strTo;
                                        m_oNoteItem.CC = strCC;
                                        m_oNoteItem.BCC = strBCC;
                                        strColumnStringRecipient = null;
                                        strTo = null;
                                        strCC = null;
                                        strBCC = null;
                                    }
                                    catch (System.Exception excep)
                                    {
                                        ObjectHolder.m_objLogFile.Info(excep.Message.ToString());
                                        ObjectHolder.m_objLogFile.Info(excep.StackTrace.ToString());
                                    }
                                    break;
                                case "N67b3":
                                    try
                                    {
                                        // Attachment ids are extracted, each attachment is loaded
                                        // from the table, empty ones are dropped, and every kept
                                        // one gets a matching AttachmentOffset. Failures in this
                                        // case are swallowed silently.
                                        ArrayList arrAttachItems = p_dictColVal["N67b3"];
                                        if (arrAttachItems[0] != null)
                                        {
                                            string strAttachColumn = arrAttachItems[0].ToString();
                                            string[] arrAttachIds = null;
                                            if (EdbAttachment.GetAttachmentIds(strAttachColumn, out arrAttachIds))
                                            {
                                                if (arrAttachIds != null)
                                                {
                                                    ((GenericMessageItem)m_oNoteItem).Attachments = new ArrayList();
                                                    m_attachOffsetList = new ArrayList();
                                                    for (int iIndex = 0; iIndex < arrAttachIds.Length; iIndex++)
                                                    {
                                                        Attachment objAttachment = null;
                                                        EdbAttachment.GetAttachment(arrAttachIds[iIndex], false, p_strTableName, out objAttachment, m_appVariables);
                                                        if (objAttachment != null)
                                                        {
                                                            bool bEmptyAttachment = false;
                                                            if (objAttachment.AsArray == null && string.IsNullOrEmpty(objAttachment.FileName) && string.IsNullOrEmpty(objAttachment.Extension) && objAttachment.FileSize == 0 && !objAttachment.IsEmbeded)
                                                                bEmptyAttachment = true;
                                                            if (!bEmptyAttachment)
                                                            {
                                                                objAttachment.Attachment_ID = new AttachmentID("", "", "", "", arrAttachIds[iIndex]);
                                                                ((GenericMessageItem)m_oNoteItem).Attachments.Add(objAttachment);
                                                                AttachmentOffset objAttachOffset = new AttachmentOffset(p_strTableName, arrAttachIds[iIndex], m_messageID, objAttachment.FileName);
                                                                m_attachOffsetList.Add(objAttachOffset);
                                                            }
                                                        }
                                                        else
                                                            ObjectHolder.m_objLogFile.Info("Attachment object null");
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    break;
                            }
                        }
                    }
                    catch (Exception excep)
                    {
                        ObjectHolder.m_objLogFile.Error(excep.Message.ToString());
                        ObjectHolder.m_objLogFile.Error(excep.StackTrace.ToString());
                    }
                }
                // The compressed RTF column is tried only when no plain body text was decoded. An
                // empty or null N1009 list throws before the inner try and makes the method return
                // false.
                if (strBody == null || strBody == "")
                {
                    ArrayList objItems = null;
                    if (p_dictColVal.ContainsKey("N1009"))
                    {
                        objItems = p_dictColVal["N1009"];
                        if (objItems[0] != null)
                        {
                            try
                            {
                                byte[] btBody = null;
                                if (objItems[0] != null)
                                {
                                    if (objItems[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                    {
                                        btBody = (byte[])objItems[0];
                                    }
                                    else
                                        btBody = m_appVariables.m_objHelper.HexStringToByteArray(objItems[0].ToString());
                                    if (btBody != null)
                                    {
                                        string strRTFBody;
                                        // A successful decode fills RTFBody only; strBody stays
                                        // empty.
                                        if (m_appVariables.m_objHelper.LzfuDecoderVersion2(btBody, out strRTFBody))
                                        {
                                            m_oNoteItem.RTFBody = strRTFBody;
                                        }
                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
                // True once the loop and the fallback have completed, whatever happened inside
                // individual columns.
                bResult = true;
            }
            catch (Exception excep)
            {
                ObjectHolder.m_objLogFile.Error(excep.Message.ToString());
                ObjectHolder.m_objLogFile.Error(excep.StackTrace.ToString());
            }
            return bResult;

        }

        /// <summary>
        /// This function sets the note fields from the columns and property blobs of a table record
        /// </summary>
        /// <param name="p_dictColVal">Hashmap containing colname and its values</param>
        /// <param name="p_strTableName">Name of Table to be queried</param>
        /// <param name="p_strMailBoxID">Id of the mailbox holding the note</param>
        /// <returns>true for success else false</returns>
        internal bool SetMessageTableFields_2013(ref Dictionary<string, ArrayList> p_dictColVal, ref string p_strTableName, string p_strMailBoxID)
        {
            // Reads typed columns in three passes: CodePage and BodyType first, then the main and
            // off-page property blobs, and last a switch over every column. The dictionary must
            // contain both the "CodePage" and the "BodyType" key, even with null lists, because
            // they are read through the indexer. A missing key throws to the outer catch, and the
            // method then returns false with nothing else parsed.
            bool bResult = false;
            NoteID objNoteId = new NoteID();
            FolderID objFolderID = new FolderID();
            // These values are the fallbacks for unreadable columns. InternetCodepage is what the
            // body decoders use, and BodyType is replaced later by the item's BodyFormat before
            // the body switch.
            int CodePage = 1252;
            int InternetCodepage = 1252;
            int BodyType = 3;
            byte[] btContent = null;
            try
            {
                m_oNoteItem = new NoteItem();
                m_oNoteItem.m_objIPMClassType = IPMClassType.NOTE;
                // A readable CodePage sets both the item's InternetCodepage and the local used for
                // decoding; "65001", for example, gives 65001. "abc", a null first element or an
                // empty list falls back to 1252. A null list leaves the item's InternetCodepage as
                // NoteItem sets it.
                ArrayList arrValues = p_dictColVal["CodePage"];
                if (arrValues != null)
                {
                    try
                    {
                        CodePage = Convert.ToInt32(arrValues[0].ToString());
                    }
                    catch (Exception)
                    {
                        CodePage = 1252;
                    }
                    m_oNoteItem.InternetCodepage = CodePage;
                    InternetCodepage = CodePage;
                }
                arrValues = p_dictColVal["BodyType"];
                if (arrValues != null)
                {
                    try
                    {
                        // Values above 3 are clamped, so "7" becomes 3; unreadable text also
                        // becomes 3. Negative values pass through unchanged.
                        BodyType = Convert.ToInt32(arrValues[0].ToString());
                        if (BodyType > 3)
                            BodyType = 3;
                    }
                    catch (Exception)
                    {
                        BodyType = 3;
                    }
                    m_oNoteItem.BodyFormat = BodyType;
                }
                // ContainsKey makes both blob columns optional. The ToString test matches a byte
                // array, because an array's ToString returns its type name "System.Byte[]"; any
                // other value is treated as hex text.
                if (p_dictColVal.ContainsKey("PropertyBlob"))
                {
                    arrValues = p_dictColVal["PropertyBlob"];
                    if (arrValues[0] != null)
                    {
                        if (arrValues[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                            btContent = (byte[])arrValues[0];
                        else
                            btContent = m_appVariables.m_objHelper.HexStringToByteArray(arrValues[0].ToString());
                    }
                    // The byte at index 5 selects the parser: 0x04 goes to SetProperties_2016 and
                    // any other value to SetProperties_2013. A blob shorter than six bytes throws
                    // here and ends the method with false. The codepage the parser returns
                    // replaces InternetCodepage for body decoding.
                    if (btContent != null && btContent[5] == 0x04)
                        SetProperties_2016(btContent, p_strMailBoxID, out InternetCodepage);
                    else if (btContent != null)
                        SetProperties_2013(btContent, p_strMailBoxID, out InternetCodepage);
                }
                if (p_dictColVal.ContainsKey("OffPagePropertyBlob"))
                {
                    arrValues = p_dictColVal["OffPagePropertyBlob"];
                    if (arrValues[0] != null)
                    {
                        if (arrValues[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                            btContent = (byte[])arrValues[0];
                        else
                            btContent = m_appVariables.m_objHelper.HexStringToByteArray(arrValues[0].ToString());
                    }
                    // The off-page blob goes through the same selection, but its codepage result
                    // goes to this local, so the main blob's value stays the one used for
                    // decoding.
                    Int32 iNextLocation = 0;
                    if (btContent != null && btContent[5] == 0x04)
                        SetProperties_2016(btContent, p_strMailBoxID, out iNextLocation);
                    else if (btContent != null)
                        SetProperties_2013(btContent, p_strMailBoxID, out iNextLocation);
                }
                // The body switch below uses the item's BodyFormat as it stands after the blobs,
                // not the local value read from the column.
                BodyType = m_oNoteItem.BodyFormat;
                foreach (string strColName in p_dictColVal.Keys)
                {
                    ArrayList strRecord = p_dictColVal[strColName];
                    try
                    {
                        // A column is skipped when its list is null or empty, its first element is
                        // null, its text is empty, or its text is "NULL" in any letter case. A
                        // literal "null" string therefore never reaches the switch.
                        if (strRecord != null && strRecord.Count > 0 && strRecord[0] != null && strRecord[0].ToString().ToUpper() != "NULL" && !string.IsNullOrEmpty(strRecord[0].ToString()))
                        {
                            switch (strColName)
                            {

                                case "DateSent":
                                    // DateTime.Parse uses the current culture, and the sent date
                                    // also becomes the creation time. The blobs ran before this
                                    // loop, so a DateSent or DateReceived column overwrites any
                                    // time taken from a blob. Unparsable text is logged at Error
                                    // level and the loop continues.
                                    m_oNoteItem.SentOn = DateTime.Parse(strRecord[0].ToString());
                                    m_oNoteItem.CreationTime = DateTime.Parse(strRecord[0].ToString());
                                    break;
                                case "DateReceived":
                                    m_oNoteItem.ReceivedTime = DateTime.Parse(strRecord[0].ToString());
                                    break;
                                case "IsRead":
                                    // The column records read state and the item stores its
                                    // inverse: "True" gives UnRead false, while any other text,
                                    // such as "False" or "0", gives UnRead true.
                                    if (strRecord[0].ToString().ToLower().Equals("true"))
                                        m_oNoteItem.UnRead = false;
                                    else
                                        m_oNoteItem.UnRead = true;
                                    break;
                                case "Size":
                                    // Size has no local catch, so non-integer text is logged at
                                    // Error level by the loop's handler; Importance and
                                    // Sensitivity below log at Info level instead.
                                    m_oNoteItem.Size = int.Parse(strRecord[0].ToString());
                                    break;
                                case "Importance":
                                    try
                                    {
                                        m_oNoteItem.Importance = int.Parse(strRecord[0].ToString());
                                    }
                                    catch (Exception e)
                                    {
                                        ObjectHolder.m_objLogFile.Info(e.Message);
                                        ObjectHolder.m_objLogFile.Info(e.StackTrace);
                                    }
                                    break;
                                case "Sensitivity":
                                    try
                                    {
                                        m_oNoteItem.Sensitivity = int.Parse(strRecord[0].ToString());
                                    }
                                    catch (Exception e)
                                    {
                                        ObjectHolder.m_objLogFile.Info(e.Message);
                                        ObjectHolder.m_objLogFile.Info(e.StackTrace);
                                    }
                                    break;
                                case "MessageId":
                                    // The note ID takes m_messageID, not the column's text; the
                                    // column only has to be present and non-empty for this to
                                    // happen.
                                    objNoteId.strNoteID = this.m_messageID;
                                    break;
                                case "FolderId":
                                    // objNoteId and objFolderID are created once per call, so the
                                    // folder id ends up linked to the note ID whichever of the two
                                    // columns is visited first.
                                    objFolderID.m_strFolderID = strRecord[0].ToString();
                                    objNoteId.m_objFolderID = objFolderID;
                                    break;
                                case "RecipientList":
                                    try
                                    {
                                        string strTo = null;
                                        string strCC = null;
                                        string strBCC = null;
                                        string strColumnStringRecipient = null;
                                        strColumnStringRecipient = null;
                                        if (strRecord[0] != null)
                                        {
                                            // A byte array becomes an uppercase hex string without
                                            // dashes, so GetRecepients always receives text; the
                                            // bytes 0x0A 0xFF, for example, give "0AFF".
                                            if (strRecord[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                strColumnStringRecipient = BitConverter.ToString((byte[])strRecord[0]).Replace("-", "");
                                            else
                                                strColumnStringRecipient = strRecord[0].ToString();
                                        }
                                        EdbRecipient.GetRecepients(strColumnStringRecipient,
                                            ref strTo, ref strCC, ref strBCC, m_appVariables);
                                        m_oNoteItem.To = strTo;
                                        m_oNoteItem.CC = strCC;
                                        m_oNoteItem.BCC = strBCC;
                                        strColumnStringRecipient = null;
                                        strTo = null;
                                        strCC = null;
                                        strBCC = null;

                                    }
                                    catch (System.Exception excep)
                                    {
                                        ObjectHolder.m_objLogFile.Info(excep.Message.ToString());
                                        ObjectHolder.m_objLogFile.Info(excep.StackTrace.ToString());
                                    }
                                    break;

                                case "Content":
                                case "NativeBody":
                                    // This local hides the note's strBody property for the rest of
                                    // the switch block, so this method never changes that
                                    // property.
                                    string strBody = "";
                                    // btContent still holds the last property blob read above, so
                                    // it is cleared before this column's bytes are loaded.
                                    btContent = null;
                                    if (strRecord[0] != null)
                                    {
                                        if (strRecord[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                                            btContent = (byte[])strRecord[0];
                                        else
                                            btContent = m_appVariables.m_objHelper.HexStringToByteArray(strRecord[0].ToString());
                                        if (btContent != null)
                                        {
                                            // Body decoding tries three formats in order. First
                                            // LZFu-compressed RTF, decoded with the codepage from
                                            // the property blob. Next, a leading byte of 0x18,
                                            // which marks the Win2k3 compressed form, decoded in
                                            // that codepage. Last, plain text in that codepage,
                                            // or UTF-16 when the helper detects Unicode.
                                            if (m_appVariables.m_objHelper.isLzfuDecoderVersion2Data(btContent))
                                                m_appVariables.m_objHelper.LzfuDecoderVersion2(btContent, InternetCodepage, out strBody);
                                            else if (btContent[0] == 0x18)
                                            {
                                                byte[] btOutBody = null;
                                                m_appVariables.m_objHelper.DecompressWin2k3(ref btContent, out btOutBody);
                                                if (btOutBody != null)
                                                    strBody = Encoding.GetEncoding(InternetCodepage).GetString(btOutBody);
                                            }
                                            else
                                            {
                                                try
                                                {
                                                    // GetEncoding throws for a codepage the platform
                                                    // does not support, and the catch below then reads
                                                    // the bytes as UTF-8. That lookup happens before the
                                                    // Unicode check, so an unsupported codepage sends
                                                    // even UTF-16 content to the UTF-8 fallback.
                                                    Encoding ascii = System.Text.Encoding.GetEncoding(InternetCodepage);
                                                    if (m_appVariables.m_objHelper.IsUnicode(ref btContent))
                                                    {

                                                        // UnicodeEncoding without arguments is little-endian
                                                        // UTF-16, two bytes per basic character; the bytes
                                                        // 0x41 0x00, for example, give "A".
                                                        System.Text.UnicodeEncoding Unicode =
                                            new System.Text.UnicodeEncoding();
                                                        strBody = Unicode.GetString(btContent);
                                                    }
                                                    else
                                                        strBody = ascii.GetString(btContent);
                                                }
                                                catch (Exception )
                                                {
                                                    strBody = Encoding.UTF8.GetString(btContent);
                                                }
                                            }
                                        }
                                    }
                                    // The BodyFormat read from the column is remapped to the
                                    // stored format. 1 (plain) is wrapped in pre tags and stored
                                    // as HTML (2). 2 is stored as RTF (3). 0 and anything else are
                                    // sniffed for an "{\rtf" header. Because the BodyType column
                                    // is clamped to at most 3 above, the default case only sees 3
                                    // or values below 0. Each body is routed by the format held
                                    // before the loop.
                                    switch (BodyType)
                                    {
                                        case 0:
                                            // Both sides are upper-cased, so the header test
                                            // ignores case: "{\rtf1" and "{\RTF1" both match.
                                            if (strBody.ToUpper().Contains("{\\RTF"))
                                            {
                                                m_oNoteItem.RTFBody = strBody;
                                                m_oNoteItem.BodyFormat = 3;
                                            }
                                            else
                                            {
                                                m_oNoteItem.HTMLBody = strBody;
                                                m_oNoteItem.BodyFormat = 2;
                                            }
                                            break;
                                        case 1:
                                            // The pre wrapper keeps the plain text's line breaks
                                            // and spacing when it is shown as HTML; an empty body
                                            // becomes "<pre></pre>".
                                            strBody = "<pre>" + strBody + "</pre>";
                                            m_oNoteItem.HTMLBody = strBody;
                                            m_oNoteItem.BodyFormat = 2;
                                            break;
                                        case 2:
                                            m_oNoteItem.RTFBody = strBody;
                                            m_oNoteItem.BodyFormat = 3;
                                            break;
                                        default:
                                            if (strBody.ToUpper().Contains("{\\RTF"))
                                            {
                                                m_oNoteItem.RTFBody = strBody;
                                                m_oNoteItem.BodyFormat = 3;
                                            }
                                            else
                                            {
                                                m_oNoteItem.HTMLBody = strBody;
                                                m_oNoteItem.BodyFormat = 2;
                                            }
                                            break;
                                    }
                                    // A body column that fails to decode leaves strBody empty, and
                                    // the switch above still stores that empty string on the item
                                    // under the chosen format.
                                    break;
                            }
                        }
                    }
                    catch (Exception excep)
                    {
                        // A failure in one column, such as an unparsable date, is logged at Error
                        // level, and the remaining columns are still processed.
                        ObjectHolder.m_objLogFile.Error(excep.Message.ToString());
                        ObjectHolder.m_objLogFile.Error(excep.StackTrace.ToString());
                    }
                }
                // True once every column has been visited. The blob parsers' return values are not
                // consulted.
                bResult = true;
            }
            catch (Exception excep)
            {
                ObjectHolder.m_objLogFile.Error(excep.Message.ToString());
                ObjectHolder.m_objLogFile.Error(excep.StackTrace.ToString());
            }
            return bResult;
        }

        /// <summary>
        /// Walks a property blob whose header lists each property as a one-byte type followed by a
        /// two-byte id. The values follow the header in the same sequence, each with a width that
        /// depends on its type. Recognised properties are written to m_oNoteItem.
        /// p_PidTagInternetCodepage starts as the item's current codepage and changes only if the
        /// codepage property is found. If the mailbox lookup does not yield an EdbMailbox, no
        /// properties are read.
        /// </summary>
        private bool SetProperties_2016(byte[] p_btData, string p_strMailboxId, out int p_PidTagInternetCodepage)
        {
            bool bResult = false;
            MemoryStream msHasMapRecords = new MemoryStream(p_btData);
            System.IO.BinaryReader brHasMapRecords = new System.IO.BinaryReader(msHasMapRecords);
            UInt16 iNumOfRecords = 0;
            UInt32 iOffset = 0;
            UInt16 iPropertyId = 0;
            Int32 iType = 0;
            UInt32 iRecValue = 0;
            UInt64 ulRecValue = 0;
            DateTime dtVal = DateTime.MinValue;
            string strRecord = "";
            UInt16 iTemp = 0;
            Double dbValue = 0;
            byte[] btMatchProp = null;
            Dictionary<UInt16, Int32> hsMp = new Dictionary<UInt16, Int32>();
            p_PidTagInternetCodepage = m_oNoteItem.InternetCodepage;
            string strHexData = BitConverter.ToString(p_btData).Replace("-", "");
            try
            {
                EdbMailbox objMailbox = m_appVariables.hshMailbox[p_strMailboxId] as EdbMailbox;
                if (objMailbox != null)
                {
                    // Six prefix bytes are skipped, then a two-byte count gives the number of
                    // three-byte header entries. A count of 2, for example, places the first value
                    // at offset 8 + 2×3 = 14.
                    msHasMapRecords.Position += 6;
                    iNumOfRecords = brHasMapRecords.ReadUInt16();
                    while (iNumOfRecords > 0)
                    {
                        iType = brHasMapRecords.ReadByte();
                        iPropertyId = brHasMapRecords.ReadUInt16();
                        // A property id that appears twice makes Add throw. The catch at the end
                        // logs it, and none of this blob's values are read.
                        hsMp.Add(iPropertyId, iType);
                        iNumOfRecords--;
                    }
                    // After the header, the reader sits on the first value, and each value is
                    // consumed from the current position. iOffset keeps that position for the
                    // helpers that take an explicit offset.
                    foreach (KeyValuePair<UInt16, Int32> kvp in hsMp)
                    {
                        iType = kvp.Value;
                        iPropertyId = kvp.Key;
                        iOffset = (UInt16)brHasMapRecords.BaseStream.Position;
                        // Types 0x0008 and 0x0020 start with one byte, which becomes the value.
                        // When that byte is 0x24, eight more bytes are skipped and the value stays
                        // 0x24.
                        if (iType == 0x0008 || iType == 0x0020)
                        {
                            iRecValue = brHasMapRecords.ReadByte();
                            if (iRecValue == 0x24)
                                brHasMapRecords.ReadBytes(8);
                        }
                        else if (iType == 0x0010)
                        {
                            // Two-byte values are read little-endian; the bytes 0x2C 0x01, for
                            // example, give 300.
                            iRecValue = brHasMapRecords.ReadUInt16();
                        }
                        else if (iType == 0x0040)
                        {
                            // Values of type 0x0040 are skipped as a fixed 17 bytes without being
                            // interpreted.
                            brHasMapRecords.ReadBytes(17);
                        }
                        else if (iType == 24)
                        {
                            // Type 24 starts with a marker byte. 0x19 is followed by a one-byte
                            // value, 0x1a by a two-byte value, and 0x1b by four bytes that are
                            // skipped. Any other marker consumes only itself.
                            UInt32 iTempVal = brHasMapRecords.ReadByte();
                            if (iTempVal == 0x19)
                                iRecValue = (UInt32)brHasMapRecords.ReadByte();
                            else if (iTempVal == 0x1a)
                                iRecValue = brHasMapRecords.ReadUInt16();
                            else if (iTempVal == 0x1b)
                                brHasMapRecords.ReadBytes(4);
                        }
                        else if (iPropertyId == 0x80CE || iPropertyId == 0x80DC || iPropertyId == 0x815B)
                        {
                            // These three property ids are reached only when their type matched no
                            // branch above. The helper reads raw bytes at iOffset, the reader
                            // moves to the offset it returns, and the bytes become an uppercase
                            // hex string without dashes.
                            btMatchProp = null;
                            m_appVariables.m_objHelper.ReadRecord(p_btData, ref iOffset, out btMatchProp);
                            brHasMapRecords.BaseStream.Position = iOffset;
                            if (btMatchProp != null)
                                strRecord = BitConverter.ToString(btMatchProp).Replace("-", "");
                        }
                        else if (iType == 0x0038)
                        {
                            // Type 0x0038 values start with a marker byte. 0x38 means an
                            // eight-byte FILETIME follows; any other marker means a four-byte
                            // count of minutes added to the base DateTime built below and
                            // converted to local time. A count of 90, for example, lands 1 hour 30
                            // minutes past that base before conversion.
                            iTemp = (UInt16)brHasMapRecords.BaseStream.Position;
                            dtVal = DateTime.MinValue;
                            iRecValue = brHasMapRecords.ReadByte();
                            // The time is read only when at least four bytes remain after the
                            // marker. Conversion failures are swallowed, and dtVal then stays
                            // DateTime.MinValue.
                            if ((brHasMapRecords.BaseStream.Length - brHasMapRecords.BaseStream.Position) >= 4)
                            {
                                try
                                {
                                    if (iRecValue == 0x38)
                                    {
                                        ulRecValue = brHasMapRecords.ReadUInt64();
                                        dtVal = DateTime.FromFileTime((Int64)ulRecValue);
                                    }
                                    else
                                    {
                                        ulRecValue = brHasMapRecords.ReadUInt32();

                                        DateTime dtTime = new DateTime(1601, 1, 1);
                                        dtTime = dtTime.AddMinutes((Int64)ulRecValue);
                                        dtVal = dtTime.ToLocalTime();
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                        else if (iType == 0x00c8)
                        {
                            // The helper reads multi-valued data at iOffset into a string, and the
                            // reader jumps to the offset it returns.
                            m_appVariables.m_objHelper.ReadMultivaluedData_2013(p_btData, ref iOffset, out strRecord);
                            brHasMapRecords.BaseStream.Position = iOffset;
                        }
                        else if (iType == 0x0048)
                        {
                            // Types 0x0048 and 0x0050 are strings read with the item's current
                            // codepage. A codepage property earlier in the blob therefore changes
                            // how later strings in the same blob decode.
                            m_appVariables.m_objHelper.ReadRecord(p_btData, ref iOffset, m_oNoteItem.InternetCodepage, out strRecord);
                            brHasMapRecords.BaseStream.Position = iOffset;
                        }
                        else if (iType == 0x0050)
                        {
                            m_appVariables.m_objHelper.ReadRecord(p_btData, ref iOffset, m_oNoteItem.InternetCodepage, out strRecord);
                            brHasMapRecords.BaseStream.Position = iOffset;
                        }
                        else if (iType == 0x0030)
                        {
                            // Type 0x0030 values are stepped over by one byte from their start.
                            brHasMapRecords.BaseStream.Position = (iOffset + 1);
                        }
                        // The mailbox mapping is looked up by the id's decimal text; 0x8002, for
                        // example, is looked up as "32770". When it is found, the mapped text
                        // parsed as a decimal UInt16 replaces the id. A mapping that is unparsable
                        // or out of range is ignored, and the original id is kept.
                        if (objMailbox.m_extendedPropertyNameMapping != null && objMailbox.m_extendedPropertyNameMapping.ContainsKey(iPropertyId.ToString()))
                        {
                            try
                            {
                                string tempKey = objMailbox.m_extendedPropertyNameMapping[iPropertyId.ToString()] as string;
                                if (!string.IsNullOrEmpty(tempKey))
                                    iPropertyId = Convert.ToUInt16(tempKey);
                            }
                            catch (Exception)
                            {
                            }
                        }
                        // Ids the switch does not list are read and then left unused; the matched
                        // cases take the iRecValue, strRecord or dtVal that the read above
                        // produced.
                        switch (iPropertyId)
                        {
                            case 0x3FDE:
                                // Updating the item as well as the out value means later string
                                // reads in this blob use the new codepage.
                                p_PidTagInternetCodepage = (Int32)iRecValue;
                                m_oNoteItem.InternetCodepage = p_PidTagInternetCodepage;
                                break;
                            case 0x0037:
                                if (m_appVariables.isReaderDemo)
                                    m_oNoteItem.Subject = m_appVariables.m_objHelper.AddStringsForDemoReader(strRecord);
                                else
                                    m_oNoteItem.Subject = strRecord;
                                break;
                            case 0x0E1D:
                                // This subject property is used only while no subject is set,
                                // whereas the property in the case above always overwrites.
                                if (String.IsNullOrEmpty(m_oNoteItem.Subject))
                                {
                                    if (m_appVariables.isReaderDemo)
                                        m_oNoteItem.Subject = m_appVariables.m_objHelper.AddStringsForDemoReader(strRecord);
                                    else
                                        m_oNoteItem.Subject = strRecord;
                                }

                                break;
                            case 0x8B00:
                                // Colour, width, height, left and top are copied from the numeric
                                // value cast to int.
                                m_oNoteItem.Color = (int)iRecValue;
                                break;
                            case 0x8B02:
                                m_oNoteItem.Width = (int)iRecValue;
                                break;
                            case 0x8B03:
                                m_oNoteItem.Height = (int)iRecValue;
                                break;
                            case 0x8B04:
                                m_oNoteItem.Left = (int)iRecValue;
                                break;
                            case 0x8B05:
                                m_oNoteItem.Top = (int)iRecValue;
                                break;
                            case 0x0E06:
                                // Received and sent times are filled only while they still equal
                                // DateTime.MinValue, so the first value found is kept.
                                if (DateTime.MinValue == m_oNoteItem.ReceivedTime)
                                    m_oNoteItem.ReceivedTime = dtVal;
                                break;
                            case 0x0039:
                                if (DateTime.MinValue == m_oNoteItem.SentOn)
                                    m_oNoteItem.SentOn = dtVal;
                                break;
                            case 0x8002:
                            case 0x80BF:
                                // Either category id puts the last string read onto the item.
                                m_oNoteItem.Categories = strRecord;
                                break;
                        }
                    }
                }
                hsMp.Clear();
            }
            catch (Exception e)
            {
                // Any failure, including reading past the end of a truncated blob, is logged at
                // Error level. Properties applied before the failure stay on the item.
                ObjectHolder.m_objLogFile.Error(e.Message);
                ObjectHolder.m_objLogFile.Error(e.StackTrace);
            }
            return bResult;
        }

        /// <summary>
        /// Walks a property blob whose header entries are eight bytes each: a two-byte type, a
        /// two-byte property id, and a four-byte field holding either the value itself or an offset
        /// into the blob. Values are fetched by offset, so the reader stays in the header and jumps
        /// out and back for the values it reads itself. The codepage, subjects, categories, colour,
        /// size, position and the received and sent times go onto m_oNoteItem.
        /// </summary>
        internal bool SetProperties_2013(byte[] p_btData, string p_strMailboxId, out int p_PidTagInternetCodepage)
        {
            bool bResult = false;
            MemoryStream msHasMapRecords = new MemoryStream(p_btData);
            System.IO.BinaryReader brHasMapRecords = new System.IO.BinaryReader(msHasMapRecords);
            UInt16 iNumOfRecords = 0;
            UInt32 iOffset = 0;
            UInt16 iType = 0;
            UInt16 iPropertyId = 0;
            UInt32 iRecValue = 0;
            UInt64 ulRecValue = 0;
            DateTime dtVal = DateTime.MinValue;
            string strRecord = "";
            UInt16 iTemp = 0;
            Double dbValue = 0;
            byte[] btMatchProp = null;
            p_PidTagInternetCodepage = m_oNoteItem.InternetCodepage;
            try
            {
                EdbMailbox objMailbox = m_appVariables.hshMailbox[p_strMailboxId] as EdbMailbox;
                if (objMailbox != null)
                {
                    // After the six-byte prefix comes the entry count. The loop also stops when
                    // fewer than eight bytes remain, so a count larger than the blob can hold ends
                    // the walk without an exception.
                    msHasMapRecords.Position += 6;
                    iNumOfRecords = brHasMapRecords.ReadUInt16();
                    while (iNumOfRecords > 0 && (brHasMapRecords.BaseStream.Length - brHasMapRecords.BaseStream.Position) >= 8)
                    {
                        iType = brHasMapRecords.ReadUInt16();
                        iPropertyId = brHasMapRecords.ReadUInt16();
                        iOffset = brHasMapRecords.ReadUInt32();
                        // For types 0x1818 and 0x0808 the four-byte field is the value itself; the
                        // bytes 0xE4 0x04 0x00 0x00, for example, give 1252.
                        if (iType == 0x1818 || iType == 0x0808)
                        {
                            iRecValue = iOffset;
                        }
                        else if (iType == 0x3838)
                        {
                            // A 0x3838 field points to a marker byte followed by an eight-byte
                            // FILETIME. The header position is saved and restored, so the next
                            // entry is read from the right place. With fewer than eight bytes
                            // after the marker, dtVal stays MinValue.
                            iTemp = (UInt16)brHasMapRecords.BaseStream.Position;
                            dtVal = DateTime.MinValue;
                            brHasMapRecords.BaseStream.Position = (iOffset + 1);
                            if ((brHasMapRecords.BaseStream.Length - brHasMapRecords.BaseStream.Position) >= 8)
                            {
                                ulRecValue = brHasMapRecords.ReadUInt64();

                                try
                                {
                                    dtVal = DateTime.FromFileTime((Int64)ulRecValue);
                                }
                                catch (Exception)
                                {
                                }

                            }

                            brHasMapRecords.BaseStream.Position = iTemp;
                        }
                        else if (iType == 0xc8c8)
                        {
                            // Types 0xc8c8, 0x4848 and 0x5050 are read by the helpers straight
                            // from the array at the given offset, so the header reader's position
                            // does not move. The two string types use the item's current codepage.
                            m_appVariables.m_objHelper.ReadMultivaluedData_2013(p_btData, ref iOffset, out strRecord);
                        }
                        else if (iType == 0x4848)
                        {
                            m_appVariables.m_objHelper.ReadRecord(p_btData, ref iOffset, m_oNoteItem.InternetCodepage, out strRecord);
                        }
                        else if (iType == 0x5050)
                        {
                            m_appVariables.m_objHelper.ReadRecord(p_btData, ref iOffset, m_oNoteItem.InternetCodepage, out strRecord);
                        }
                        else if (iType == 0x3030)
                        {
                            // A 0x3030 field points to a one-byte marker followed by an eight-byte
                            // double. The header position is restored afterwards, and iRecValue is
                            // reset to 0.
                            iTemp = (UInt16)brHasMapRecords.BaseStream.Position;
                            iRecValue = 0;
                            brHasMapRecords.BaseStream.Position = (iOffset + 1);
                            dbValue = brHasMapRecords.ReadDouble();
                            brHasMapRecords.BaseStream.Position = iTemp;
                        }
                        // As in the 2016 layout, the mailbox may map the id's decimal text to
                        // another id. A mapping that fails to parse keeps the original id.
                        if (objMailbox.m_extendedPropertyNameMapping != null && objMailbox.m_extendedPropertyNameMapping.ContainsKey(iPropertyId.ToString()))
                        {
                            try
                            {
                                string tempKey = objMailbox.m_extendedPropertyNameMapping[iPropertyId.ToString()] as string;
                                if (!string.IsNullOrEmpty(tempKey))
                                    iPropertyId = Convert.ToUInt16(tempKey);
                            }
                            catch (Exception)
                            {
                            }
                        }
                        switch (iPropertyId)
                        {
                            case 0x3FDE:
                                // The codepage found here is returned through the out parameter
                                // and also affects later string reads in the same blob.
                                p_PidTagInternetCodepage = (Int32)iRecValue;
                                m_oNoteItem.InternetCodepage = p_PidTagInternetCodepage;
                                break;
                            case 0x0037:
                                if (m_appVariables.isReaderDemo)
                                    m_oNoteItem.Subject = m_appVariables.m_objHelper.AddStringsForDemoReader(strRecord);
                                else
                                    m_oNoteItem.Subject = strRecord;
                                break;
                            case 0x0E1D:
                                // This subject is used only when none has been set yet; the
                                // property in the case above always overwrites.
                                if (String.IsNullOrEmpty(m_oNoteItem.Subject))
                                {
                                    if (m_appVariables.isReaderDemo)
                                        m_oNoteItem.Subject = m_appVariables.m_objHelper.AddStringsForDemoReader(strRecord);
                                    else
                                        m_oNoteItem.Subject = strRecord;
                                }
                                break;
                            case 0x8002:
                                // Categories take the string read for this entry. If the entry's
                                // type set no string, this is whatever an earlier entry left.
                                m_oNoteItem.Categories = strRecord.ToString();
                                break;
                            case 0x8B00:
                                m_oNoteItem.Color = (int)iRecValue;
                                break;
                            case 0x8B02:
                                m_oNoteItem.Width = (int)iRecValue;
                                break;
                            case 0x8B03:
                                m_oNoteItem.Height = (int)iRecValue;
                                break;
                            case 0x8B04:
                                m_oNoteItem.Left = (int)iRecValue;
                                break;
                            case 0x8B05:
                                m_oNoteItem.Top = (int)iRecValue;
                                break;
                            case 0x0E06:
                                // Received and sent times are set only while still
                                // DateTime.MinValue, so a value already on the item is kept.
                                if (DateTime.MinValue == m_oNoteItem.ReceivedTime)
                                    m_oNoteItem.ReceivedTime = dtVal;
                                break;
                            case 0x0039:
                                if (DateTime.MinValue == m_oNoteItem.SentOn)
                                    m_oNoteItem.SentOn = dtVal;
                                break;
                        }
                        // The count goes down after every entry, including entries the switch
                        // ignores.
                        iNumOfRecords--;
                    }
                }
            }
            catch (Exception e)
            {
                // Failures, such as an offset pointing outside the blob inside a helper, are
                // logged at Error level. Values already applied stay on the item.
                ObjectHolder.m_objLogFile.Error(e.Message);
                ObjectHolder.m_objLogFile.Error(e.StackTrace);
            }
            return bResult;
        }

        /// <summary>
        /// This function prepares Datatable for a folder
        /// </summary>
        /// <param name="p_dtabFolderItems">Reference to datatable holding data for ListView.</param>
        /// <returns>boolean: true-on success else false</returns>
        private bool InitializeDatatable(ref DataTable p_dtabFolderItems)
        {
            //Initialize columns for the table held in hashmap for each folder.
            bool bResult = false;
            // Defines the eight text columns of a folder listing table. SetDatatableValues fills
            // seven of them by these exact names, so renaming a column here makes that call throw.
            // Adding the columns to a table that already has them throws DuplicateNameException,
            // so this suits only a new table.
            try
            {
                p_dtabFolderItems.Columns.Add("Id");
                p_dtabFolderItems.Columns.Add("Has Attachment");
                p_dtabFolderItems.Columns.Add("From");
                p_dtabFolderItems.Columns.Add("Subject");
                p_dtabFolderItems.Columns.Add("Date");
                p_dtabFolderItems.Columns.Add("Type");
                p_dtabFolderItems.Columns.Add("FolderID");
                p_dtabFolderItems.Columns.Add("Posted on");
                bResult = true;
            }
            catch (Exception e)
            {
                ObjectHolder.m_objLogFile.Error(e.Message);
                ObjectHolder.m_objLogFile.Error(e.StackTrace);
            }
            return bResult;
        }

        /// <summary>
        /// This function creats a new row in a datatable pointer
        /// </summary>
        /// <param name="p_dtabFolderItems">Pointer to a table(resides in a hasmap) to which the new item will be added</param>
        private bool SetDatatableValues(ref DataTable p_dtabFolderItems)
        {
            bool bResult = false;
            try
            {
                // The row is built from the table's schema and filled from the note's listing
                // properties set by a parse call.
                DataRow objDataRow = p_dtabFolderItems.NewRow();
                objDataRow["Id"] = strNoteId;
                objDataRow["From"] = strFrom;
                objDataRow["Subject"] = strSubject;
                objDataRow["Type"] = strType;
                objDataRow["Date"] = strDate;
                objDataRow["FolderID"] = strFolderId;
                // The flag is stored as the text "True" or "False", as bool.ToString returns it.
                objDataRow["Has Attachment"] = boolHasAttachment.ToString();
                // The row joins the table only at Rows.Add, so an exception while filling it
                // leaves the table unchanged.
                p_dtabFolderItems.Rows.Add(objDataRow);
                bResult = true;
            }
            catch (Exception e)
            {
                ObjectHolder.m_objLogFile.Error(e.Message);
                ObjectHolder.m_objLogFile.Error(e.StackTrace);
            }
            return bResult;
        }

        /// <summary>
        /// This function adds a Note item obtained throuth parsing to the global hashmap...
        /// hashmap[folder_name_] = Datatable
        /// </summary>
        /// <returns>true on success else false</returns>
        internal bool AddItemToGlobalHash()
        {
            // Appends this note's listing row to the DataTable that hshFidDatatableMap holds under
            // strFolderId. When the folder has no table yet, it creates one, sets up its columns
            // and registers it. It should run after a parse call has set the listing properties,
            // and it returns false when the row could not be added.
            bool bResult = false;
            DataTable dtFolderTable = null;
            try
            {
                // A null strFolderId makes Hashtable.Contains throw ArgumentNullException; the
                // catch logs it and the method returns false.
                if (m_appVariables.hshFidDatatableMap.Contains(strFolderId))
                {
                    dtFolderTable = (DataTable)m_appVariables.hshFidDatatableMap[strFolderId];
                    // DataTable is a reference type, so the row added here is already in the
                    // stored table; the assignment below writes the same reference back.
                    bResult = SetDatatableValues(ref dtFolderTable);
                    if (bResult)
                        m_appVariables.hshFidDatatableMap[strFolderId] = dtFolderTable;
                }
                else
                {
                    // A new table is stored only if both the column setup and the first row
                    // succeed, so a failure leaves no half-built table in the map.
                    dtFolderTable = new DataTable();
                    bResult = InitializeDatatable(ref dtFolderTable);
                    if (bResult)
                        bResult = SetDatatableValues(ref dtFolderTable);
                    if (bResult)
                        m_appVariables.hshFidDatatableMap[strFolderId] = dtFolderTable;
                }
            }
            catch (Exception e)
            {
                // Logged at Error level; bResult keeps the value from the last step that
                // completed, or false if the lookup itself threw.
                ObjectHolder.m_objLogFile.Error(e.Message);
                ObjectHolder.m_objLogFile.Error(e.StackTrace.ToString());
            }
            return bResult;
        }

        #endregion
    }
}
