/*
 * Turns one recovered row, given as a map from column name to value list, into a mailbox, folder,
 * message, attachment or property-mapping object. CreatePublicObject first derives a key from the
 * row's table name and a few column values. A switch on that key, plus a second switch on the
 * message class for message rows, then picks the object to build and the parser to fill it, chosen
 * by format version and page size. Message items with a known id replace their entry in their
 * type's map, and unknown ids go to the alternate map. Attachments go to the attachment map, and
 * some mail is handed back through p_objItem; exceptions are logged and swallowed.
 */
using TORTEZA.DalvoNix;
using TORTEZA.SysReader2Helper;
using log4net;
using Oyster.Math;
using System;
using System.Collections;
using System.Collections.Generic;

namespace PrinoVex.Recovery.Edb
{
internal partial class EdbTable

{
        /// <summary>
        /// Reads only the first element of each column's value list. p_strType is both input and
        /// output: on the Msg path under the EXCHANGE2013 format it is replaced by the class found
        /// in the row, otherwise the caller's value picks the branch. p_objItem is set only by the
        /// IPM.Note case of the Msg path and by the IPF.Note/IPM.Note case of the fallback path.
        /// The log record parameters reach only the IPM.Note mail parser outside format 20.
        /// </summary>
        private bool CreatePublicObject(ref EdbTable p_objTable, ref Dictionary<string, ArrayList> p_dictColVal, ref string p_strType, out GenericMessageItem p_objItem, EdbLogReader.LogRecordParams p_objLogRecordParams)
        {
            bool flag = false;
            // Only the locals for the branch that the key selects are filled; built objects
            // outlive the call only through the shared maps, the global hashes or p_objItem.
            EdbMailbox eDBMailbox = null;
            EdbFolder eDBFolder = null;
            Edb.EdbMessage eDBMessage = null;
            EdbAttachment eDBAttachment = null;
            Edb.EdbContact eDBContact = null;
            EdbCalendar eDBCalendar = null;
            EdbJounal eDBJournal = null;
            EdbNote eDBNote = null;
            EdbTask eDBTask = null;
            TORTEZA.DalvoNix.Attachment attachment = null;
            EmailItemWorker emailItem = null;
            // Cleared first so an early return, an empty id or a branch that builds no mail hands
            // the caller null.
            p_objItem = null;
            string strItemId = "";
            string strMailBoxId = "";
            // Mailbox suffix of this table's name. It is filled only under the EXCHANGE2013 format
            // and is passed to the 2013 parsers and to getItemID as the mailbox context.
            string text = "";
            try
            {
                // A raised stop event ends the call before any key is derived, so nothing is
                // parsed or written to the shared maps.
                if (this.m_appVariables.isStopEventRaised)
                {
                    return false;
                }
                // The suffix is computed only when the format version equals EXCHANGE2013. Other
                // formats leave text empty, which also skips the mailbox check on Message_ tables
                // below.
                if (this.m_appVariables.m_formatVersion == EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode())
                {
                    // Takes everything after the first underscore of this instance's table name,
                    // not p_objTable's. Example: Message_105 gives 105. A name without an
                    // underscore gives IndexOf -1, so Substring(0) returns the whole name.
                    text = this.m_strTableName.Substring(this.m_strTableName.IndexOf('_') + 1);
                }
                // The key starts as the table name itself, so tables whose exact names are case
                // labels below, such as Mailbox or 1-23, select their case directly. The prefix
                // checks that follow override it for families of numbered tables.
                string key = p_objTable.m_strTableName;
                if (p_objTable.m_strTableName.StartsWith("Folder"))
                {
                    // Every table whose name begins with Folder shares the Folders case.
                    key = "Folders";
                }
                else if (p_objTable.m_strTableName.StartsWith("Body-"))
                {
                    // Body tables are split by the first value of column L3705. Trace: 1 with a
                    // page size of 32768 gives 2k10_Attach; 1 with any other page size falls
                    // through to Msg; 5 gives 2k10_Attach_Embedded; 6 gives 2k10_OLEAttach. A
                    // missing column, a null value or any other value gives Msg.
                    if (p_dictColVal.ContainsKey("L3705"))
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Info("L3705 present");
                        // Indexing [0] on an empty list throws; the outer catch logs it and no
                        // object is built for the row.
                        ArrayList arrayList = p_dictColVal["L3705"];
                        EdbEngine.ObjectHolder.m_objLogFile.Info("L3705 Value " + arrayList[0]);
                        if (arrayList[0] != null && arrayList[0].ToString() == "1" && this.m_appVariables.m_intPageSize == 32768)
                        {
                            key = "2k10_Attach";
                        }
                        else if (arrayList[0] != null && arrayList[0].ToString() == "5")
                        {
                            key = "2k10_Attach_Embedded";
                        }
                        else if (arrayList[0] != null && arrayList[0].ToString() == "6")
                        {
                            key = "2k10_OLEAttach";
                        }
                        else
                        {
                            key = "Msg";
                        }
                    }
                    else
                    {
                        key = "Msg";
                    }
                }
                else if (p_objTable.m_strTableName.StartsWith("Message_"))
                {
                    // Message tables keep their own name as the key when the mailbox found under
                    // the suffix is populating its view table, and are parsed as Msg otherwise.
                    // With an empty suffix, as outside EXCHANGE2013, the key also stays the full
                    // table name. No case label matches such a name, so those rows take the outer
                    // default path.
                    if (!string.IsNullOrEmpty(text))
                    {
                        EdbMailbox objMailbox = this.m_appVariables.hshMailbox[text] as EdbMailbox;
                        if (objMailbox != null && objMailbox.m_isViewTablePopulation)
                        {
                            key = p_objTable.m_strTableName;
                        }
                        else
                        {
                            key = "Msg";
                        }
                    }
                }
                else if (p_objTable.m_strTableName.StartsWith("Attachment_"))
                {
                    // Attachment tables default to the 1-23 attachment case. A row whose
                    // IsEmbeddedMessage column reads true in any letter case is re-routed to Msg
                    // instead. A boxed bool prints as True, which ToUpper turns into TRUE.
                    key = "1-23";
                    if (p_dictColVal.ContainsKey("IsEmbeddedMessage"))
                    {
                        ArrayList arrayList2 = p_dictColVal["IsEmbeddedMessage"];
                        if (arrayList2 != null && arrayList2[0] != null && arrayList2[0].ToString().ToUpper() == "TRUE")
                        {
                            key = "Msg";
                        }
                    }
                }
                else if (p_objTable.m_strTableName.StartsWith("ExtendedPropertyNameMapping_"))
                {
                    // All numbered ExtendedPropertyNameMapping_ tables share one case.
                    key = "ExtendedPropertyNameMapping";
                }
                EdbEngine.ObjectHolder.m_objLogFile.Debug("strKey : " + key);
                // The cases fall into four groups. Mailbox and Folders build containers, Msg
                // builds items by message class, and the attachment keys build attachments.
                // Default handles message tables keyed by their own name and every other unmatched
                // table.
                switch (key)
                {
                    case "Mailbox":
                        eDBMailbox = new EdbMailbox(this.m_appVariables);
                        eDBMailbox.SetFields(ref p_dictColVal);
                        break;
                    case "Folders":
                        eDBFolder = new EdbFolder(false, this.m_appVariables);
                        // The folder is built with false as its first constructor argument and
                        // gets the mailbox suffix, which is empty outside EXCHANGE2013.
                        eDBFolder.SetFields(ref p_dictColVal, text);
                        break;
                    case "Msg":
                        // Logs the class the caller passed, before the 2013 lookup below can
                        // replace it.
                        EdbEngine.ObjectHolder.m_objLogFile.Info("Inner key : " + p_strType);
                        if (this.m_appVariables.m_formatVersion == EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode())
                        {
                            // Under EXCHANGE2013 the class comes from the row: from MessageClass
                            // when that column exists, otherwise from the PropertyBlob, with
                            // IPM.Note as the fallback. A present MessageClass column whose first
                            // value is null leaves the caller's class unchanged.
                            if (p_dictColVal.ContainsKey("MessageClass"))
                            {
                                ArrayList arrayList7 = p_dictColVal["MessageClass"];
                                if (((arrayList7 != null) ? arrayList7[0] : null) != null)
                                {
                                    p_strType = arrayList7[0].ToString();
                                    // new char[1] holds a single NUL character, so TrimEnd strips
                                    // trailing NULs. Example: IPM.Contact followed by two NUL
                                    // padding characters becomes IPM.Contact and then matches its
                                    // case label exactly.
                                    p_strType = p_strType.TrimEnd(new char[1]);
                                }
                            }
                            else
                            {
                                // Set before the blob is read, so a missing blob, a null first
                                // value or a null conversion result still routes the row to the
                                // IPM.Note case.
                                p_strType = "IPM.Note";
                                if (p_dictColVal.ContainsKey("PropertyBlob"))
                                {
                                    ArrayList arrayList8 = p_dictColVal["PropertyBlob"];
                                    byte[] array = null;
                                    if (arrayList8[0] != null)
                                    {
                                        // ToString of a byte array gives System.Byte[], so this
                                        // test tells raw bytes from a hex string. Raw bytes are
                                        // used as they are; any other value is decoded with the
                                        // helper's HexStringToByteArray.
                                        if (arrayList8[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                                        {
                                            array = (byte[])arrayList8[0];
                                        }
                                        else
                                        {
                                            array = this.m_appVariables.m_objHelper.HexStringToByteArray(arrayList8[0].ToString());
                                        }
                                        if (array != null)
                                        {
                                            // The out parameter overwrites the IPM.Note default
                                            // with the class that the blob yields for this mailbox
                                            // suffix.
                                            GetProperties_2013(array, text, out p_strType);
                                        }
                                    }
                                }
                            }
                        }
                        // Exact class names are matched first. Anything else reaches the default,
                        // which routes by substring in a fixed order.
                        switch (p_strType)
                        {
                            case "IPM.Note":
                                // When m_objParam is set, sender and subject are pre-filled before
                                // the parser runs on the same mail object, which is passed by ref.
                                // NUL characters in the subject become spaces.
                                emailItem = new EmailItemWorker(this.m_appVariables);
                                emailItem.m_oMail = new TORTEZA.DalvoNix.Mail();
                                if (this.m_objParam != null)
                                {
                                    emailItem.m_oMail.SenderEmailAddress = this.m_objParam.strFrom;
                                    emailItem.m_oMail.Subject = this.m_objParam.strSubject.Replace('\0', ' ');
                                }
                                strItemId = string.Empty;
                                // The id comes from column N67b0 together with the mailbox suffix.
                                // An empty id skips parsing, the map update and the return, so
                                // p_objItem stays null.
                                strItemId = getItemID(ref p_dictColVal, "N67b0", text);
                                if (!string.IsNullOrEmpty(strItemId))
                                {
                                    emailItem.m_messageID = strItemId;
                                    // Outside format 20 the log-record parser is used, and this is
                                    // the only branch that forwards p_objLogRecordParams. Format
                                    // 20 first stores the suffix on the worker and then uses the
                                    // 2013 parser.
                                    if (this.m_appVariables.m_formatVersion != 20)
                                    {
                                        emailItem.SetMessageTableLogFields(ref p_dictColVal, ref p_objTable.m_strTableName, out strMailBoxId, ref emailItem.m_oMail, p_objLogRecordParams);
                                    }
                                    else
                                    {
                                        emailItem.strMailBoxID = text;
                                        emailItem.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName, out strMailBoxId, ref emailItem.m_oMail, text);
                                    }
                                    lock (this.m_appVariables.lock_hshMessageMap)
                                    {
                                        // A failure inside the map update is caught and dropped
                                        // here. It never reaches the outer log and does not stop
                                        // the content check that follows.
                                        try
                                        {
                                            if (!string.IsNullOrEmpty(strItemId))
                                            {
                                                // An id that is already known replaces its entry
                                                // with this newer build. An unknown id goes to the
                                                // alternate map, so the main map never gains new
                                                // keys here. Some other branches write the
                                                // alternate map outside this lock.
                                                if (this.m_appVariables.m_hshMessageMap.ContainsKey(strItemId))
                                                {
                                                    this.m_appVariables.m_hshMessageMap[strItemId] = emailItem;
                                                }
                                                else
                                                {
                                                    this.m_appVariables.m_hshAlternateMap[strItemId] = emailItem;
                                                }
                                            }
                                        }
                                        catch (Exception)
                                        {
                                        }
                                    }
                                    // The mail is handed back only if at least one of To, sender
                                    // address, sender name, body or subject is non-empty, or it
                                    // has attachments. Values pre-filled from m_objParam count
                                    // toward this. Example: a row that yields only an attachment
                                    // still returns its mail, with the item id in
                                    // ExtraMailProperties.
                                    if (!string.IsNullOrEmpty(emailItem.m_oMail.To) || !string.IsNullOrEmpty(emailItem.m_oMail.SenderEmailAddress) || !string.IsNullOrEmpty(emailItem.m_oMail.SenderName) || !string.IsNullOrEmpty(emailItem.m_oMail.Body) || !string.IsNullOrEmpty(emailItem.m_oMail.Subject) || emailItem.m_oMail.Attachments.Count > 0)
                                    {
                                        emailItem.m_oMail.ExtraMailProperties = strItemId;
                                        p_objItem = emailItem.m_oMail;
                                    }
                                    else
                                    {
                                        p_objItem = null;
                                    }
                                }
                                break;
                            case "IPM.DistList":
                            case "IPM.Contact":
                                // IPM.DistList and IPM.Contact share one builder; the IPMClassType
                                // passed to the parser is what tells a distribution list from a
                                // contact.
                                eDBContact = new Edb.EdbContact(this.m_appVariables);
                                strItemId = string.Empty;
                                strItemId = getItemID(ref p_dictColVal, "N67b0", text);
                                if (!string.IsNullOrEmpty(strItemId))
                                {
                                    eDBContact.m_messageID = strItemId;
                                    // The parser is chosen by format 20 first, then by page size
                                    // 32768, and the plain parser covers every other size. At each
                                    // level PublicFolderDistList is used when the upper-cased
                                    // class is IPM.DISTLIST or contains .DIST, and PublicContact
                                    // otherwise.
                                    if (this.m_appVariables.m_formatVersion == 20)
                                    {
                                        if (p_strType.ToUpper() == "IPM.DISTLIST" || p_strType.ToUpper().Contains(".DIST"))
                                        {
                                            eDBContact.SetMessageTableFields_2013(ref p_dictColVal, text, IPMClassType.PublicFolderDistList);
                                        }
                                        else
                                        {
                                            eDBContact.SetMessageTableFields_2013(ref p_dictColVal, text, IPMClassType.PublicContact);
                                        }
                                    }
                                    else if (this.m_appVariables.m_intPageSize == 32768)
                                    {
                                        if (p_strType.ToUpper() == "IPM.DISTLIST" || p_strType.ToUpper().Contains(".DIST"))
                                        {
                                            eDBContact.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName, IPMClassType.PublicFolderDistList);
                                        }
                                        else
                                        {
                                            eDBContact.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName, IPMClassType.PublicContact);
                                        }
                                    }
                                    else if (p_strType.ToUpper() == "IPM.DISTLIST" || p_strType.ToUpper().Contains(".DIST"))
                                    {
                                        eDBContact.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName, IPMClassType.PublicFolderDistList);
                                    }
                                    else
                                    {
                                        eDBContact.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName, IPMClassType.PublicContact);
                                    }
                                    // Contacts follow the same rule as mail: a known id is
                                    // replaced, an unknown id goes to the alternate map. This map
                                    // is written under lock_hshMessageMap.
                                    lock (this.m_appVariables.lock_hshMessageMap)
                                    {
                                        if (Edb.EdbContact.m_hshContactMap.ContainsKey(strItemId))
                                        {
                                            Edb.EdbContact.m_hshContactMap[strItemId] = eDBContact;
                                        }
                                        else
                                        {
                                            this.m_appVariables.m_hshAlternateMap[strItemId] = eDBContact;
                                        }
                                    }
                                }
                                break;
                            case "IPM.Appointment":
                                // Appointments choose their parser by format 20 first and then by
                                // exact page size. 4096 and 8192 each have their own parser, and
                                // any other size falls to the 2010 parser.
                                eDBCalendar = new EdbCalendar(this.m_appVariables);
                                strItemId = string.Empty;
                                strItemId = getItemID(ref p_dictColVal, "N67b0", text);
                                if (!string.IsNullOrEmpty(strItemId))
                                {
                                    eDBCalendar.m_messageID = strItemId;
                                    if (this.m_appVariables.m_formatVersion == 20)
                                    {
                                        eDBCalendar.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName, text);
                                    }
                                    else if (this.m_appVariables.m_intPageSize == 4096)
                                    {
                                        eDBCalendar.SetMessageTableFields_2003(ref p_dictColVal, ref p_objTable.m_strTableName);
                                    }
                                    else if (this.m_appVariables.m_intPageSize == 8192)
                                    {
                                        eDBCalendar.SetMessageTableFields_2007(ref p_dictColVal, ref p_objTable.m_strTableName);
                                    }
                                    else
                                    {
                                        eDBCalendar.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName);
                                    }
                                    lock (this.m_appVariables.lock_hshMessageMap)
                                    {
                                        if (EdbCalendar.m_hshCalendarMap.ContainsKey(strItemId))
                                        {
                                            EdbCalendar.m_hshCalendarMap[strItemId] = eDBCalendar;
                                        }
                                        else
                                        {
                                            this.m_appVariables.m_hshAlternateMap[strItemId] = eDBCalendar;
                                        }
                                    }
                                }
                                break;
                            case "IPM.Journal":
                                // Journals use the 2013 parser for format 20, the plain parser for
                                // page sizes 4096 and 8192, and the 2010 parser for any other
                                // size. The entry then goes to the journal map when its id is
                                // known, and to the alternate map otherwise.
                                eDBJournal = new EdbJounal(this.m_appVariables);
                                strItemId = string.Empty;
                                strItemId = getItemID(ref p_dictColVal, "N67b0", text);
                                if (!string.IsNullOrEmpty(strItemId))
                                {
                                    eDBJournal.m_messageID = strItemId;
                                    if (this.m_appVariables.m_formatVersion == 20)
                                    {
                                        eDBJournal.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName, text);
                                    }
                                    else if (this.m_appVariables.m_intPageSize == 4096 || this.m_appVariables.m_intPageSize == 8192)
                                    {
                                        eDBJournal.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName);
                                    }
                                    else
                                    {
                                        eDBJournal.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName);
                                    }
                                    if (EdbJounal.m_hshJournalMap.ContainsKey(strItemId))
                                    {
                                        EdbJounal.m_hshJournalMap[strItemId] = eDBJournal;
                                    }
                                    else
                                    {
                                        this.m_appVariables.m_hshAlternateMap[strItemId] = eDBJournal;
                                    }
                                }
                                break;
                            case "IPM.Task":
                                // Tasks split only on page size 32768. Every other size, including
                                // 4096 and 8192, uses the plain parser.
                                eDBTask = new EdbTask(this.m_appVariables);
                                strItemId = string.Empty;
                                strItemId = getItemID(ref p_dictColVal, "N67b0", text);
                                if (!string.IsNullOrEmpty(strItemId))
                                {
                                    eDBTask.m_messageID = strItemId;
                                    if (this.m_appVariables.m_formatVersion == 20)
                                    {
                                        eDBTask.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName, text);
                                    }
                                    else if (this.m_appVariables.m_intPageSize == 32768)
                                    {
                                        eDBTask.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName);
                                    }
                                    else
                                    {
                                        eDBTask.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName);
                                    }
                                    lock (this.m_appVariables.lock_hshMessageMap)
                                    {
                                        if (EdbTask.m_hshTaskMap.ContainsKey(strItemId))
                                        {
                                            EdbTask.m_hshTaskMap[strItemId] = eDBTask;
                                        }
                                        else
                                        {
                                            this.m_appVariables.m_hshAlternateMap[strItemId] = eDBTask;
                                        }
                                    }
                                }
                                break;
                            case "IPM.StickyNote":
                                // Sticky notes follow the journal split: page sizes 4096 and 8192
                                // get the plain parser, and other sizes get the 2010 parser.
                                eDBNote = new EdbNote(this.m_appVariables);
                                strItemId = string.Empty;
                                strItemId = getItemID(ref p_dictColVal, "N67b0", text);
                                if (!string.IsNullOrEmpty(strItemId))
                                {
                                    eDBNote.m_messageID = strItemId;
                                    if (this.m_appVariables.m_formatVersion == 20)
                                    {
                                        eDBNote.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName, text);
                                    }
                                    else if (this.m_appVariables.m_intPageSize == 4096 || this.m_appVariables.m_intPageSize == 8192)
                                    {
                                        eDBNote.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName);
                                    }
                                    else
                                    {
                                        eDBNote.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName);
                                    }
                                    lock (this.m_appVariables.lock_hshMessageMap)
                                    {
                                        if (EdbNote.f_hshNoteMap.ContainsKey(strItemId))
                                        {
                                            EdbNote.f_hshNoteMap[strItemId] = eDBNote;
                                        }
                                        else
                                        {
                                            this.m_appVariables.m_hshAlternateMap[strItemId] = eDBNote;
                                        }
                                    }
                                }
                                break;
                            default:
                                // Substring tests are case sensitive, except the .DIST test, which
                                // upper-cases first, and their order decides ties. Example:
                                // IPM.Schedule.Meeting.Request fails .Note, .StickyNote, .Task,
                                // .Journal and .Activity, then matches .Meeting and becomes a
                                // calendar item. .StickyNote does not contain .Note, so sticky
                                // note classes pass this first test.
                                if (p_strType.Contains(".Note"))
                                {
                                    // Classes such as IPM.Note.X are built like IPM.Note, but with
                                    // the plain parser outside format 20. They are only filed in
                                    // the message map or the alternate map; p_objItem is not set
                                    // on this path.
                                    emailItem = new EmailItemWorker(this.m_appVariables);
                                    emailItem.m_oMail = new TORTEZA.DalvoNix.Mail();
                                    if (this.m_objParam != null)
                                    {
                                        emailItem.m_oMail.SenderEmailAddress = this.m_objParam.strFrom;
                                        emailItem.m_oMail.Subject = this.m_objParam.strSubject.Replace('\0', ' ');
                                    }
                                    strItemId = string.Empty;
                                    strItemId = getItemID(ref p_dictColVal, "N67b0", text);
                                    if (!string.IsNullOrEmpty(strItemId))
                                    {
                                        emailItem.m_messageID = strItemId;
                                        if (this.m_appVariables.m_formatVersion != 20)
                                        {
                                            emailItem.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName, out strMailBoxId, ref emailItem.m_oMail);
                                        }
                                        else
                                        {
                                            emailItem.strMailBoxID = text;
                                            emailItem.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName, out strMailBoxId, ref emailItem.m_oMail, text);
                                        }
                                        lock (this.m_appVariables.lock_hshMessageMap)
                                        {
                                            try
                                            {
                                                if (!string.IsNullOrEmpty(strItemId))
                                                {
                                                    if (this.m_appVariables.m_hshMessageMap.ContainsKey(strItemId))
                                                    {
                                                        this.m_appVariables.m_hshMessageMap[strItemId] = emailItem;
                                                    }
                                                    else
                                                    {
                                                        this.m_appVariables.m_hshAlternateMap[strItemId] = emailItem;
                                                    }
                                                }
                                            }
                                            catch (Exception)
                                            {
                                            }
                                        }
                                    }
                                }
                                else if (p_strType.Contains(".StickyNote"))
                                {
                                    // Uses the same parser split and map rule as the
                                    // IPM.StickyNote case.
                                    eDBNote = new EdbNote(this.m_appVariables);
                                    strItemId = string.Empty;
                                    strItemId = getItemID(ref p_dictColVal, "N67b0", text);
                                    if (!string.IsNullOrEmpty(strItemId))
                                    {
                                        eDBNote.m_messageID = strItemId;
                                        if (this.m_appVariables.m_formatVersion == 20)
                                        {
                                            eDBNote.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName, text);
                                        }
                                        else if (this.m_appVariables.m_intPageSize == 4096 || this.m_appVariables.m_intPageSize == 8192)
                                        {
                                            eDBNote.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName);
                                        }
                                        else
                                        {
                                            eDBNote.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName);
                                        }
                                        if (EdbNote.f_hshNoteMap.ContainsKey(strItemId))
                                        {
                                            EdbNote.f_hshNoteMap[strItemId] = eDBNote;
                                        }
                                        else
                                        {
                                            this.m_appVariables.m_hshAlternateMap[strItemId] = eDBNote;
                                        }
                                    }
                                }
                                else if (p_strType.Contains(".Task"))
                                {
                                    // Classes containing .Task, for example IPM.TaskRequest, are
                                    // parsed with the same page-size split as IPM.Task.
                                    eDBTask = new EdbTask(this.m_appVariables);
                                    strItemId = string.Empty;
                                    strItemId = getItemID(ref p_dictColVal, "N67b0", text);
                                    if (!string.IsNullOrEmpty(strItemId))
                                    {
                                        eDBTask.m_messageID = strItemId;
                                        if (this.m_appVariables.m_formatVersion == 20)
                                        {
                                            eDBTask.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName, text);
                                        }
                                        else if (this.m_appVariables.m_intPageSize == 32768)
                                        {
                                            eDBTask.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName);
                                        }
                                        else
                                        {
                                            eDBTask.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName);
                                        }
                                        if (EdbTask.m_hshTaskMap.ContainsKey(strItemId))
                                        {
                                            EdbTask.m_hshTaskMap[strItemId] = eDBTask;
                                        }
                                        else
                                        {
                                            this.m_appVariables.m_hshAlternateMap[strItemId] = eDBTask;
                                        }
                                    }
                                }
                                else if (p_strType.Contains(".Journal") || p_strType.Contains(".Activity"))
                                {
                                    // Classes containing .Journal or .Activity both become journal
                                    // entries, with the journal parser split.
                                    eDBJournal = new EdbJounal(this.m_appVariables);
                                    strItemId = string.Empty;
                                    strItemId = getItemID(ref p_dictColVal, "N67b0", text);
                                    if (!string.IsNullOrEmpty(strItemId))
                                    {
                                        eDBJournal.m_messageID = strItemId;
                                        if (this.m_appVariables.m_formatVersion == 20)
                                        {
                                            eDBJournal.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName, text);
                                        }
                                        else if (this.m_appVariables.m_intPageSize == 4096 || this.m_appVariables.m_intPageSize == 8192)
                                        {
                                            eDBJournal.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName);
                                        }
                                        else
                                        {
                                            eDBJournal.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName);
                                        }
                                        if (EdbJounal.m_hshJournalMap.ContainsKey(strItemId))
                                        {
                                            EdbJounal.m_hshJournalMap[strItemId] = eDBJournal;
                                        }
                                        else
                                        {
                                            this.m_appVariables.m_hshAlternateMap[strItemId] = eDBJournal;
                                        }
                                    }
                                }
                                else if (p_strType.Contains(".Appointment") || p_strType.Contains(".Meeting"))
                                {
                                    // Classes containing .Appointment or .Meeting both become
                                    // calendar items, with the same page-size split as
                                    // IPM.Appointment.
                                    eDBCalendar = new EdbCalendar(this.m_appVariables);
                                    strItemId = string.Empty;
                                    strItemId = getItemID(ref p_dictColVal, "N67b0", text);
                                    if (!string.IsNullOrEmpty(strItemId))
                                    {
                                        eDBCalendar.m_messageID = strItemId;
                                        if (this.m_appVariables.m_formatVersion == 20)
                                        {
                                            eDBCalendar.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName, text);
                                        }
                                        else if (this.m_appVariables.m_intPageSize == 4096)
                                        {
                                            eDBCalendar.SetMessageTableFields_2003(ref p_dictColVal, ref p_objTable.m_strTableName);
                                        }
                                        else if (this.m_appVariables.m_intPageSize == 8192)
                                        {
                                            eDBCalendar.SetMessageTableFields_2007(ref p_dictColVal, ref p_objTable.m_strTableName);
                                        }
                                        else
                                        {
                                            eDBCalendar.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName);
                                        }
                                        if (EdbCalendar.m_hshCalendarMap.ContainsKey(strItemId))
                                        {
                                            EdbCalendar.m_hshCalendarMap[strItemId] = eDBCalendar;
                                        }
                                        else
                                        {
                                            this.m_appVariables.m_hshAlternateMap[strItemId] = eDBCalendar;
                                        }
                                    }
                                }
                                else if (p_strType.Contains(".Contact") || p_strType.ToUpper().Contains(".DIST"))
                                {
                                    // Contact and distribution-list classes become contacts. Only
                                    // format 20 picks PublicFolderDistList for .DIST classes. The
                                    // 32768 parser and the plain parser receive PublicContact for
                                    // every class that reaches this branch.
                                    eDBContact = new Edb.EdbContact(this.m_appVariables);
                                    strItemId = string.Empty;
                                    strItemId = getItemID(ref p_dictColVal, "N67b0", text);
                                    if (!string.IsNullOrEmpty(strItemId))
                                    {
                                        eDBContact.m_messageID = strItemId;
                                        if (this.m_appVariables.m_formatVersion == 20)
                                        {
                                            if (p_strType.ToUpper() == "IPM.DISTLIST" || p_strType.ToUpper().Contains(".DIST"))
                                            {
                                                eDBContact.SetMessageTableFields_2013(ref p_dictColVal, text, IPMClassType.PublicFolderDistList);
                                            }
                                            else
                                            {
                                                eDBContact.SetMessageTableFields_2013(ref p_dictColVal, text, IPMClassType.PublicContact);
                                            }
                                        }
                                        else if (this.m_appVariables.m_intPageSize == 32768)
                                        {
                                            eDBContact.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName, IPMClassType.PublicContact);
                                        }
                                        else
                                        {
                                            eDBContact.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName, IPMClassType.PublicContact);
                                        }
                                        if (Edb.EdbContact.m_hshContactMap.ContainsKey(strItemId))
                                        {
                                            Edb.EdbContact.m_hshContactMap[strItemId] = eDBContact;
                                        }
                                        else
                                        {
                                            this.m_appVariables.m_hshAlternateMap[strItemId] = eDBContact;
                                        }
                                    }
                                }
                                else
                                {
                                    // Any class that matches none of the substrings, for example
                                    // IPM.Post, is treated as mail. It is filed like the .Note
                                    // branch and is not returned through p_objItem.
                                    emailItem = new EmailItemWorker(this.m_appVariables);
                                    emailItem.m_oMail = new TORTEZA.DalvoNix.Mail();
                                    if (this.m_objParam != null)
                                    {
                                        emailItem.m_oMail.SenderEmailAddress = this.m_objParam.strFrom;
                                        emailItem.m_oMail.Subject = this.m_objParam.strSubject.Replace('\0', ' ');
                                    }
                                    strItemId = string.Empty;
                                    strItemId = getItemID(ref p_dictColVal, "N67b0", text);
                                    if (!string.IsNullOrEmpty(strItemId))
                                    {
                                        emailItem.m_messageID = strItemId;
                                        if (this.m_appVariables.m_formatVersion != 20)
                                        {
                                            emailItem.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName, out strMailBoxId, ref emailItem.m_oMail);
                                        }
                                        else
                                        {
                                            emailItem.strMailBoxID = text;
                                            emailItem.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName, out strMailBoxId, ref emailItem.m_oMail, text);
                                        }
                                        lock (this.m_appVariables.lock_hshMessageMap)
                                        {
                                            try
                                            {
                                                if (!string.IsNullOrEmpty(strItemId))
                                                {
                                                    if (this.m_appVariables.m_hshMessageMap.ContainsKey(strItemId))
                                                    {
                                                        this.m_appVariables.m_hshMessageMap[strItemId] = emailItem;
                                                    }
                                                    else
                                                    {
                                                        this.m_appVariables.m_hshAlternateMap[strItemId] = emailItem;
                                                    }
                                                }
                                            }
                                            catch (Exception)
                                            {
                                            }
                                        }
                                    }
                                }
                                break;
                        }
                        break;
                    case "1-23":
                        // The 1-23 case also receives Attachment_ rows that are not embedded
                        // messages. The id is read through getItemID on column Q3f88 before
                        // parsing, and under format 20 the parser also gets the mailbox suffix.
                        eDBAttachment = new EdbAttachment(this.m_appVariables);
                        attachment = new TORTEZA.DalvoNix.Attachment();
                        strItemId = string.Empty;
                        strItemId = getItemID(ref p_dictColVal, "Q3f88", text);
                        if (this.m_appVariables.m_formatVersion == 20)
                        {
                            eDBAttachment.SetFields_2013(ref p_dictColVal, text, out attachment);
                        }
                        else
                        {
                            eDBAttachment.SetFields(ref p_dictColVal, out attachment);
                        }
                        // Only a non-empty id stores the attachment. Writes take
                        // lock_hshAttachmentMap, and a repeated id overwrites the earlier
                        // attachment.
                        if (!string.IsNullOrEmpty(strItemId))
                        {
                            lock (this.m_appVariables.lock_hshAttachmentMap)
                            {
                                this.m_appVariables.m_hshAttachmentMap[strItemId] = attachment;
                            }
                        }
                        break;
                    case "2k10_Attach":
                        eDBAttachment = new EdbAttachment(this.m_appVariables);
                        attachment = new TORTEZA.DalvoNix.Attachment();
                        // The 2010 parser also receives p_objTable as the source table. The id is
                        // the raw first value of column Q674a. A missing column or a null value
                        // skips storage silently, while an empty string is logged as an error.
                        eDBAttachment.SetFields_2010(ref p_dictColVal, p_objTable, out attachment);
                        if (p_dictColVal.ContainsKey("Q674a"))
                        {
                            ArrayList arrayList10 = p_dictColVal["Q674a"];
                            if (arrayList10 != null && arrayList10[0] != null)
                            {
                                strItemId = arrayList10[0].ToString();
                                if (strItemId != "")
                                {
                                    lock (this.m_appVariables.lock_hshAttachmentMap)
                                    {
                                        this.m_appVariables.m_hshAttachmentMap[strItemId] = attachment;
                                    }
                                }
                                else
                                {
                                    EdbEngine.ObjectHolder.m_objLogFile.Error("Q674a is empty");
                                }
                            }
                        }
                        break;
                    case "2k10_Attach_Embedded":
                        // Embedded body attachments are marked embedded before parsing. This case
                        // writes nothing to the attachment map.
                        eDBAttachment = new EdbAttachment(this.m_appVariables);
                        attachment = new TORTEZA.DalvoNix.Attachment();
                        attachment.IsEmbeded = true;
                        eDBAttachment.IsEmbedded = true;
                        eDBAttachment.SetFields_2010(ref p_dictColVal, p_objTable, out attachment);
                        break;
                    case "2k10_OLEAttach":
                        // OLE attachments are parsed and stored exactly like 2k10_Attach, keyed by
                        // Q674a.
                        eDBAttachment = new EdbAttachment(this.m_appVariables);
                        attachment = new TORTEZA.DalvoNix.Attachment();
                        eDBAttachment.SetFields_2010(ref p_dictColVal, p_objTable, out attachment);
                        if (p_dictColVal.ContainsKey("Q674a"))
                        {
                            ArrayList arrayList9 = p_dictColVal["Q674a"];
                            if (arrayList9 != null && arrayList9[0] != null)
                            {
                                strItemId = arrayList9[0].ToString();
                                if (strItemId != "")
                                {
                                    lock (this.m_appVariables.lock_hshAttachmentMap)
                                    {
                                        this.m_appVariables.m_hshAttachmentMap[strItemId] = attachment;
                                    }
                                }
                                else
                                {
                                    EdbEngine.ObjectHolder.m_objLogFile.Error("Q674a is empty");
                                }
                            }
                        }
                        break;
                    case "1-A":
                        // The remaining attachment keys are exact table names. Each is parsed with
                        // the plain SetFields and stored under the first value of column Q3f88,
                        // read directly rather than through getItemID, when that value is non-null
                        // and non-empty.
                        eDBAttachment = new EdbAttachment(this.m_appVariables);
                        attachment = new TORTEZA.DalvoNix.Attachment();
                        eDBAttachment.SetFields(ref p_dictColVal, out attachment);
                        if (p_dictColVal.ContainsKey("Q3f88"))
                        {
                            ArrayList arrayList5 = p_dictColVal["Q3f88"];
                            if (arrayList5 != null && arrayList5[0] != null)
                            {
                                strItemId = arrayList5[0].ToString();
                                if (!string.IsNullOrEmpty(strItemId))
                                {
                                    lock (this.m_appVariables.lock_hshAttachmentMap)
                                    {
                                        this.m_appVariables.m_hshAttachmentMap[strItemId] = attachment;
                                    }
                                }
                            }
                        }
                        break;
                    case "1-24":
                        eDBAttachment = new EdbAttachment(this.m_appVariables);
                        attachment = new TORTEZA.DalvoNix.Attachment();
                        eDBAttachment.SetFields(ref p_dictColVal, out attachment);
                        if (p_dictColVal.ContainsKey("Q3f88"))
                        {
                            ArrayList arrayList6 = p_dictColVal["Q3f88"];
                            if (arrayList6 != null && arrayList6[0] != null)
                            {
                                strItemId = arrayList6[0].ToString();
                                if (strItemId != "")
                                {
                                    lock (this.m_appVariables.lock_hshAttachmentMap)
                                    {
                                        this.m_appVariables.m_hshAttachmentMap[strItemId] = attachment;
                                    }
                                }
                            }
                        }
                        break;
                    case "1-78271C":
                    case "1-271A":
                        // Both table names share this case. A row without Q3f88 is logged at debug
                        // level, and its attachment is not stored.
                        eDBAttachment = new EdbAttachment(this.m_appVariables);
                        attachment = new TORTEZA.DalvoNix.Attachment();
                        eDBAttachment.SetFields(ref p_dictColVal, out attachment);
                        if (p_dictColVal.ContainsKey("Q3f88"))
                        {
                            ArrayList arrayList4 = p_dictColVal["Q3f88"];
                            if (arrayList4 != null && arrayList4[0] != null)
                            {
                                strItemId = arrayList4[0].ToString();
                                if (strItemId != "")
                                {
                                    // These two cases write the attachment map under
                                    // lock_hshAttachmentMap, like the other attachment cases.
                                    lock (this.m_appVariables.lock_hshAttachmentMap)
                                    {
                                        this.m_appVariables.m_hshAttachmentMap[strItemId] = attachment;
                                    }
                                }
                            }
                            arrayList4 = null;
                        }
                        else
                        {
                            EdbEngine.ObjectHolder.m_objLogFile.Debug("key not found for special attach");
                        }
                        eDBAttachment = null;
                        break;
                    case "1-262271C":
                        // Same handling as the previous case, for table 1-262271C.
                        eDBAttachment = new EdbAttachment(this.m_appVariables);
                        attachment = new TORTEZA.DalvoNix.Attachment();
                        eDBAttachment.SetFields(ref p_dictColVal, out attachment);
                        if (p_dictColVal.ContainsKey("Q3f88"))
                        {
                            ArrayList arrayList3 = p_dictColVal["Q3f88"];
                            if (arrayList3 != null && arrayList3[0] != null)
                            {
                                strItemId = arrayList3[0].ToString();
                                if (strItemId != "")
                                {
                                    lock (this.m_appVariables.lock_hshAttachmentMap)
                                    {
                                        this.m_appVariables.m_hshAttachmentMap[strItemId] = attachment;
                                    }
                                }
                            }
                            arrayList3 = null;
                        }
                        else
                        {
                            EdbEngine.ObjectHolder.m_objLogFile.Debug("key not found for special attach");
                        }
                        eDBAttachment = null;
                        break;
                    case "ExtendedPropertyNameMapping":
                        // Property name mappings are added to a global hash for the mailbox named
                        // by the suffix. No item is built or returned.
                        eDBMessage = new Edb.EdbMessage(this.m_appVariables);
                        eDBMessage.AddPropertyMappingToGlobalHash_2013(ref p_dictColVal, text);
                        break;
                    default:
                        {
                            // This path serves rows whose key matched no case: message tables
                            // keyed by their own name and any other unrecognised table. p_strType
                            // here is still the caller's class, unchanged.
                            EdbFolder edbfolder = null;
                            string text6 = null;
                            string text7 = "";
                            // The folder id is the first value of column Q6748, kept only when
                            // FolderIdToMailboxMap already knows it; otherwise text6 stays null
                            // and items carry no folder id. The string cast throws if that value
                            // is not a string, and the outer catch then logs the error and ends
                            // the call.
                            if (p_dictColVal.ContainsKey("Q6748") && p_dictColVal["Q6748"] != null)
                            {
                                ArrayList arrayList12 = p_dictColVal["Q6748"];
                                if (this.m_appVariables.FolderIdToMailboxMap.Contains(arrayList12[0]))
                                {
                                    text6 = (string)arrayList12[0];
                                }
                            }
                            if (!string.IsNullOrEmpty(text6))
                            {
                                if (this.m_appVariables.isPublicFolderScan)
                                {
                                    EDBPublicFolder edbpublicFolder2 = (EDBPublicFolder)this.m_appVariables.hshEDBPublicFolder[0];
                                    edbfolder = (EdbFolder)edbpublicFolder2.PublicFolders[text6];
                                }
                                else
                                {
                                    object key2 = this.m_appVariables.FolderIdToMailboxMap[text6];
                                    EdbMailbox eDBMailbox2 = (EdbMailbox)this.m_appVariables.hshMailbox[key2];
                                    edbfolder = (EdbFolder)eDBMailbox2.MailBoxFolders[text6];
                                }
                            }
                            // Classes here are matched exactly. Five IPF classes and IPM.Note have
                            // their own cases; every other class is stored as a generic message
                            // with the folder id.
                            switch (p_strType)
                            {
                                case "IPF.Appointment":
                                    eDBCalendar = new EdbCalendar(this.m_appVariables);
                                    // The 4096 parser receives text7 in place of the table name,
                                    // while the other sizes receive the real table name. The item
                                    // is then added to the global hash.
                                    if (this.m_appVariables.m_intPageSize == 4096)
                                    {
                                        eDBCalendar.SetMessageTableFields_2003(ref p_dictColVal, ref text7);
                                    }
                                    else if (this.m_appVariables.m_intPageSize == 8192)
                                    {
                                        eDBCalendar.SetMessageTableFields_2007(ref p_dictColVal, ref p_objTable.m_strTableName);
                                    }
                                    else
                                    {
                                        eDBCalendar.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName);
                                    }
                                    eDBCalendar.AddItemToGlobalHash();
                                    break;
                                case "IPF.Contact":
                                    eDBContact = new Edb.EdbContact(this.m_appVariables);
                                    // For 2013 contacts the fields are read with the 2013 parser,
                                    // and the contact is filed under this row's folder id, which
                                    // that parser does not set.
                                    if (EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode() == this.m_appVariables.m_formatVersion)
                                    {
                                        eDBContact.SetMessageTableFields_2013(ref p_dictColVal, text, IPMClassType.PublicContact);
                                        eDBContact.strFolderId = text6;
                                    }
                                    else if (EdbEngine.FormatVersion.EXCHANGE2010.GetHashCode() == this.m_appVariables.m_formatVersion)
                                    {
                                        // The EXCHANGE2010 format uses the 2010 parser and every
                                        // remaining format uses the plain one. Both get text7 in
                                        // place of the table name.
                                        eDBContact.SetMessageTableFields_2010(ref p_dictColVal, ref text7, IPMClassType.PublicContact);
                                    }
                                    else
                                    {
                                        eDBContact.SetMessageTableFields(ref p_dictColVal, ref text7, IPMClassType.PublicContact);
                                    }
                                    eDBContact.AddItemToGlobalHash();
                                    break;
                                case "IPF.StickyNote":
                                    eDBNote = new EdbNote(this.m_appVariables);
                                    // Sticky notes, journals and tasks on this path split only on
                                    // page size 32768 and pass text7 as the table name.
                                    if (this.m_appVariables.m_intPageSize == 32768)
                                    {
                                        eDBNote.SetMessageTableFields_2010(ref p_dictColVal, ref text7);
                                    }
                                    else
                                    {
                                        eDBNote.SetMessageTableFields(ref p_dictColVal, ref text7);
                                    }
                                    eDBNote.AddItemToGlobalHash();
                                    break;
                                case "IPF.Note":
                                case "IPM.Note":
                                    // Mail rows on this path are built by EdbMessage rather than
                                    // EmailItemWorker and are not filed in any map here. Any
                                    // non-null mail is returned without a content check, carrying
                                    // the N67b0 id in ExtraMailProperties with no check that the
                                    // id is non-empty.
                                    strItemId = string.Empty;
                                    strItemId = getItemID(ref p_dictColVal, "N67b0", text);
                                    TORTEZA.DalvoNix.Mail mail = new TORTEZA.DalvoNix.Mail();
                                    eDBMessage = new Edb.EdbMessage(this.m_appVariables);
                                    eDBMessage.strFolderId = text6;
                                    eDBMessage.SetFields(ref p_dictColVal, out mail);
                                    if (mail != null)
                                    {
                                        mail.ExtraMailProperties = strItemId;
                                        p_objItem = mail;
                                    }
                                    break;
                                case "IPF.Journal":
                                    eDBJournal = new EdbJounal(this.m_appVariables);
                                    if (this.m_appVariables.m_intPageSize == 32768)
                                    {
                                        eDBJournal.SetMessageTableFields_2010(ref p_dictColVal, ref text7);
                                    }
                                    else
                                    {
                                        eDBJournal.SetMessageTableFields(ref p_dictColVal, ref text7);
                                    }
                                    eDBJournal.AddItemToGlobalHash();
                                    break;
                                case "IPF.Task":
                                    eDBTask = new EdbTask(this.m_appVariables);
                                    if (this.m_appVariables.m_intPageSize == 32768)
                                    {
                                        eDBTask.SetMessageTableFields_2010(ref p_dictColVal, ref text7);
                                    }
                                    else
                                    {
                                        eDBTask.SetMessageTableFields(ref p_dictColVal, ref text7);
                                    }
                                    eDBTask.AddItemToGlobalHash();
                                    break;
                                default:
                                    // Any other class becomes a generic message tagged with the
                                    // folder id and added to the global hash; no item is returned.
                                    eDBMessage = new Edb.EdbMessage(this.m_appVariables);
                                    eDBMessage.strFolderId = text6;
                                    eDBMessage.SetFields(ref p_dictColVal);
                                    eDBMessage.AddItemToGlobalHash();
                                    break;
                            }
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                // Every exception from key derivation, parsing or a map write ends here. Its
                // message and stack trace are logged and nothing is rethrown, so the caller simply
                // receives the method's result.
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return flag;
        }
}
}
