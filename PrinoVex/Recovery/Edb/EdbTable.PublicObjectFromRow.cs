/*
 * Turns one decoded row of an EDB table, given as a dictionary from column name to an ArrayList
 * whose element 0 holds the value, into a mailbox, folder, mail, contact, calendar, journal, task,
 * note, attachment or property-mapping object. CreatePublicObject first derives a row kind from
 * the table-name prefix. For message rows it then takes the kind from the message class, which is
 * read from the row when the format version is EXCHANGE2013 and taken from the caller's p_strType
 * otherwise. A setter is picked by format version or page size, and the result goes into shared
 * lookup maps on m_appVariables or static maps on the item classes, keyed by an item ID. Rows
 * whose ID comes back empty are parsed no further and stored nowhere.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;

using TORTEZA.DalvoNix;
using EdbEngine;
using Oyster.Math;


namespace PrinoVex.Recovery.Edb
{
    internal partial class EdbTable
    {
        /// <summary>
        /// Builds and files the object for one row; nothing is handed back except through the
        /// shared maps. p_objTable supplies the table name that chooses the row kind and is passed
        /// by reference into many setters. p_strType carries the message class in and, on the
        /// EXCHANGE2013 path, carries the one read from the row back out. p_edbMessageOffset is
        /// copied onto every message-like item before its fields are set.
        /// </summary>
        private bool CreatePublicObject(ref EdbTable p_objTable,
            ref Dictionary<string, ArrayList> p_dictColVal,
            ref string p_strType, EdbMessageOffset p_edbMessageOffset)
        {
            bool flag = false;
            try
            {

                // Checked once per row before any object is created, so a stop request leaves
                // every map untouched for this row and for each row after it.
                if (m_appVariables.isStopEventRaised)
                    return false;

                // At most one of these locals is filled for a given row, chosen by the two
                // switches below. None is returned; each one only reaches other code through the
                // map or global hash it is stored in.
                EdbMailbox objMailbox = null;
                EdbFolder objFolder = null;
                EdbMessage objMessage = null;
                EdbAttachment objAttachment = null;
                EdbContact objContact = null;
                EdbCalendar objCalendar = null;
                EdbJounal objJournal = null;
                EdbNote objNote = null;
                EdbTask objTask = null;
                Attachment l_imAttachment = null;
                EmailItemWorker objMessageItem = null;
                // Reset before each getItemID call below so an ID from an earlier branch can never
                // leak into a later one.
                string itemID = "";
                string strRestrictString = "";
                string strMailboxID = "";
                // On EXCHANGE2013 the mailbox ID is the text after the first underscore of this
                // table's own name, e.g. "Message_101" gives "101". With no underscore IndexOf
                // returns -1, so Substring(0) keeps the whole name. On other formats it stays
                // empty, which the Message_ branch and the 2013 setters below depend on.
                if (m_appVariables.m_formatVersion == (int)FormatVersion.EXCHANGE2013)
                    strMailboxID = m_strTableName.Substring(m_strTableName.IndexOf('_') + 1);

                // The table name is the fallback kind, so tables that match no prefix below reach
                // the outer switch by their exact name ("Mailbox", "1-24", "1-271A" and so on).
                // Any other name falls into the folder-driven default branch.
                string strType = p_objTable.m_strTableName;

                // Every table whose name starts with "Folder" is handled as a folder row, whatever
                // follows the prefix.
                if (p_objTable.m_strTableName.StartsWith("Folder"))
                {
                    strType = "Folders";

                }
                else if (p_objTable.m_strTableName.StartsWith("Body-"))
                {
                    // Body- rows are split by the first value of column L3705. A missing column, a
                    // null value or any value not matched below makes the row a plain message.
                    if (p_dictColVal.ContainsKey("L3705"))
                    {
                        ArrayList cols = p_dictColVal["L3705"];
                        // Both lines only log; the second one prints the raw first value before it
                        // is tested.
                        ObjectHolder.m_objLogFile.Info("L3705 present");

                        ObjectHolder.m_objLogFile.Info("L3705 Value " + cols[0]);

                        // Value "1" means a 2k10 attachment only when the page size is 32768. For
                        // example "1" with a page size of 8192 fails this test, matches neither
                        // "5" nor "6", and ends as "Msg".
                        if (cols[0] != null && cols[0].ToString() == "1" && m_appVariables.m_intPageSize == 32768)
                        {
                            strType = "2k10_Attach";
                        }
                        else if (cols[0] != null && cols[0].ToString() == "5")
                        {
                            strType = "2k10_Attach_Embedded";
                        }
                        else if (cols[0] != null && cols[0].ToString() == "6")
                        {
                            strType = "2k10_OLEAttach";
                        }
                        else
                        {
                            // Covers a null value and every value other than "1" (at page size
                            // 32768), "5" or "6".
                            strType = "Msg";
                        }
                        
                        
                    }
                    else
                    {
                        // Body- rows without an L3705 column are always treated as messages.
                        strType = "Msg";
                    }
                }
                else if (p_objTable.m_strTableName.StartsWith("Message_"))
                {
                    // The mailbox ID is only non-empty on EXCHANGE2013. Outside that format
                    // strType keeps the full table name, which matches no case and so goes to the
                    // folder-driven default branch.
                    if (!string.IsNullOrEmpty(strMailboxID))
                    {
                        // The "as" cast yields null when the stored value is not an EdbMailbox,
                        // and that is handled below the same way as a mailbox that is not
                        // populating view tables.
                        EdbMailbox objMailboxTemp = m_appVariables.hshMailbox[strMailboxID] as EdbMailbox;
                        if (objMailboxTemp != null && objMailboxTemp.m_isViewTablePopulation)
                        {
                            // Keeping the table name routes the row to the outer default branch,
                            // which files it by folder container class instead of parsing it as a
                            // "Msg" row.
                            strType = p_objTable.m_strTableName;
                        }
                        else
                            strType = "Msg";
                    }
                }
                else if (p_objTable.m_strTableName.StartsWith("Attachment_"))
                {
                    // Attachment_ rows default to the "1-23" attachment handling unless they carry
                    // an embedded message.
                    strType = "1-23";

                    if (p_dictColVal.ContainsKey("IsEmbeddedMessage"))
                    {
                        ArrayList lstIsMessage = p_dictColVal["IsEmbeddedMessage"];
                        // The comparison is case-insensitive through ToUpper, so "True", "TRUE"
                        // and "true" all turn the row into a message. A null list or a null first
                        // value keeps "1-23".
                        if (lstIsMessage != null && lstIsMessage[0] != null && lstIsMessage[0].ToString().ToUpper() == "TRUE")
                        {
                            strType = "Msg";
                        }
                    }

                }
                else if (p_objTable.m_strTableName.StartsWith("ExtendedPropertyNameMapping_"))
                {
                    // All property-name mapping tables share one case whatever suffix follows the
                    // prefix.
                    strType = "ExtendedPropertyNameMapping";
                }

                // Only exact string matches select a case, so a derived kind and a raw table name
                // use the same switch.
                switch (strType)
                {

                    case "Mailbox":

                        // The mailbox object fills itself from the row. It is not stored in any
                        // map in this method.
                        objMailbox = new EdbMailbox(m_appVariables);
                        objMailbox.SetFields(ref p_dictColVal);
                        break;
                    case "Folders":
                        // SetFields gets the mailbox ID, which is empty outside EXCHANGE2013. The
                        // folder is not stored in any map here.
                        objFolder = new EdbFolder(false, m_appVariables);
                        objFolder.SetFields(ref p_dictColVal, strMailboxID);
                        break;


                    case "Msg":
                        // Logs the incoming message class before the EXCHANGE2013 path below can
                        // replace it.
                        ObjectHolder.m_objLogFile.Info("Inner key : " + p_strType);
                        // Only this format reads the class from the row. Every other format goes
                        // on with the class the caller passed in p_strType.
                        if (m_appVariables.m_formatVersion == (int)FormatVersion.EXCHANGE2013)
                        {
                            if (p_dictColVal.ContainsKey("MessageClass"))
                            {
                                // A present MessageClass column wins over PropertyBlob. If its
                                // list or first value is null, p_strType keeps the caller's value
                                // unchanged.
                                ArrayList lst = p_dictColVal["MessageClass"];
                                if (lst != null && lst[0] != null)
                                {

                                    p_strType = lst[0].ToString();
                                    // Trailing NUL characters from the stored string are removed,
                                    // so "IPM.Note\0\0" becomes "IPM.Note" and can match the exact
                                    // cases below.
                                    p_strType = p_strType.TrimEnd('\0');
                                }
                            }
                            else
                            {
                                // "IPM.Note" is the fallback class when the row has no
                                // MessageClass column. If a PropertyBlob is present and yields
                                // bytes, the call below overwrites it.
                                p_strType = "IPM.Note";
                                if (p_dictColVal.ContainsKey("PropertyBlob"))
                                {
                                    ArrayList lst = p_dictColVal["PropertyBlob"];

                                    byte[] bytePropertyBlob = null;
                                    if (lst[0] != null)
                                    {
                                        // A byte array's ToString is "System.Byte[]", so this test
                                        // tells a raw blob apart from one stored as a hex string,
                                        // which the helper converts to bytes.
                                        if (lst[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                                            bytePropertyBlob = (byte[])lst[0];
                                        else
                                            bytePropertyBlob = m_appVariables.m_objHelper.
                                                    HexStringToByteArray(lst[0].ToString());

                                        if (bytePropertyBlob != null)
                                        {
                                            // p_strType is an out argument here, so whatever
                                            // GetProperties_2013 assigns replaces the "IPM.Note"
                                            // fallback and also reaches the caller.
                                            GetProperties_2013(bytePropertyBlob, strMailboxID, out p_strType);
                                        }
                                    }

                                }

                            }
                        }
                        #region Switch p_strtype
                        // Exact class names are tried first. Classes that match none of them fall
                        // to the default case, which tests substrings in a fixed order.
                        switch (p_strType)
                        {
                            case "IPM.Note":
                                //mail item
                                objMessageItem = new EmailItemWorker(m_appVariables);
                                // The Mail object is created before any field is set, because both
                                // message-table setters take it by reference and fill it.
                                objMessageItem.m_oMail = new Mail();
                                objMessageItem.m_edbMessageOffset = p_edbMessageOffset;

                                // When m_objParam is set, sender and subject are seeded from it
                                // before the row is parsed. NUL characters in the subject become
                                // spaces, e.g. "Hi\0" becomes "Hi ".
                                if (m_objParam != null)
                                {
                                    objMessageItem.m_oMail.SenderEmailAddress = m_objParam.strFrom;
                                    objMessageItem.m_oMail.Subject = m_objParam.strSubject.Replace('\0', ' ');
                                }

                                itemID = string.Empty;
                                // The item ID comes from column N67b0, combined with the mailbox
                                // ID. Every message-like case below uses the same key.
                                itemID = getItemID(ref p_dictColVal, "N67b0", strMailboxID);

                                // With an empty ID the new object is neither parsed nor stored, so
                                // the row is effectively dropped.
                                if (!string.IsNullOrEmpty(itemID))
                                {
                                    objMessageItem.m_messageID = itemID;

                                    // A format version other than 20 uses the generic setter.
                                    // Version 20 uses the _2013 setter and also needs the mailbox
                                    // ID stored on the worker first.
                                    if (m_appVariables.m_formatVersion != 20)
                                        objMessageItem.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName, out strRestrictString, ref objMessageItem.m_oMail);
                                    else
                                    {
                                        objMessageItem.strMailBoxID = strMailboxID;
                                        objMessageItem.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName,
                                                                                  out strRestrictString, ref objMessageItem.m_oMail, strMailboxID);
                                    }

                                    // The message map and the alternate map are written only under
                                    // lock_hshMessageMap, so rows can be processed on several
                                    // threads.
                                    lock (m_appVariables.lock_hshMessageMap)
                                    {
                                        try
                                        {
                                            if (!string.IsNullOrEmpty(itemID))
                                            {
                                                // An ID already in the message map means that entry
                                                // is waiting for this row, and the worker replaces
                                                // it there. Every other ID goes to the alternate
                                                // map. A repeated ID overwrites the earlier object
                                                // in either map.
                                                if (m_appVariables.m_hshMessageMap.ContainsKey(itemID))
                                                    m_appVariables.m_hshMessageMap[itemID] = objMessageItem;
                                                else
                                                    // This is used for normal messages
                                                    m_appVariables.m_hshAlternateMap[itemID] = objMessageItem;
                                            }
                                        }
                                        catch (Exception)
                                        { }

                                    }
                                }
                                break;

                            // Contacts and distribution lists share this case. The class string
                            // decides which IPMClassType the setter receives.
                            case "IPM.DistList":
                            case "IPM.Contact":
                                objContact = new EdbContact(m_appVariables);
                                objContact.m_edbMessageOffset = p_edbMessageOffset;

                                itemID = string.Empty;
                                itemID = getItemID(ref p_dictColVal, "N67b0", strMailboxID);

                                if (!string.IsNullOrEmpty(itemID))
                                {
                                    objContact.m_messageID = itemID;

                                    // The setter is chosen by format version 20 first, then by
                                    // page size 32768, and otherwise the generic setter is used.
                                    // Within each branch the class picks DistributionList or
                                    // Contact.
                                    if (m_appVariables.m_formatVersion == 20)
                                    {
                                        // Both tests are case-insensitive through ToUpper, so any
                                        // class containing ".dist" in any casing is parsed as a
                                        // distribution list.
                                        if (p_strType.ToUpper() == "IPM.DISTLIST" || p_strType.ToUpper().Contains(".DIST"))
                                            objContact.SetMessageTableFields_2013(ref p_dictColVal, strMailboxID, IPMClassType.DistributionList);
                                        else
                                            objContact.SetMessageTableFields_2013(ref p_dictColVal, strMailboxID, IPMClassType.Contact);
                                    }
                                    else if (m_appVariables.m_intPageSize == 32768)
                                    {
                                        if (p_strType.ToUpper() == "IPM.DISTLIST" || p_strType.ToUpper().Contains(".DIST"))
                                            objContact.SetMessageTableFields_2010(ref p_dictColVal,
                                               ref p_objTable.m_strTableName,
                                               IPMClassType.DistributionList);
                                        else
                                            objContact.SetMessageTableFields_2010(ref p_dictColVal,
                                                ref p_objTable.m_strTableName,
                                                IPMClassType.Contact);
                                    }
                                    else
                                    {
                                        if (p_strType.ToUpper() == "IPM.DISTLIST" || p_strType.ToUpper().Contains(".DIST"))
                                            objContact.SetMessageTableFields(ref p_dictColVal,
                                                ref p_objTable.m_strTableName,
                                                IPMClassType.DistributionList);
                                        else
                                            objContact.SetMessageTableFields(ref p_dictColVal,
                                                ref p_objTable.m_strTableName,
                                                IPMClassType.Contact);
                                    }

                                    // Contacts are filed under the message-map lock, like messages.
                                    // The calendar, journal, task and note maps are updated here
                                    // without a lock.
                                    lock (m_appVariables.lock_hshMessageMap)
                                    {
                                        // Same rule as for messages: an ID already in the static
                                        // contact map is replaced there, and any other ID goes to
                                        // the shared alternate map.
                                        if (EdbContact.m_hshContactMap.ContainsKey(itemID))
                                            EdbContact.m_hshContactMap[itemID] = objContact;
                                        else
                                            m_appVariables.m_hshAlternateMap[itemID] = objContact;
                                    }
                                }
                                break;

                            // Four exact class names lead to the calendar parser. Other meeting
                            // and appointment classes reach it through the substring tests in the
                            // default case.
                            case "IPM.Appointment":
                            case "IPM.Configuration.Calendar":
                            case "IPM.Calender":
                            case "REPORT.IPM.Schedule.Meeting.Request.NDR":
                                objCalendar = new EdbCalendar(m_appVariables);
                                objCalendar.m_edbMessageOffset = p_edbMessageOffset;

                                itemID = string.Empty;
                                itemID = getItemID(ref p_dictColVal, "N67b0", strMailboxID);

                                if (!string.IsNullOrEmpty(itemID))
                                {
                                    objCalendar.m_messageID = itemID;

                                    // Version 20 uses the _2013 setter. Otherwise page size 4096
                                    // uses _2003, 8192 uses _2007, and any other size, e.g. 32768,
                                    // uses _2010.
                                    if (m_appVariables.m_formatVersion == 20)
                                        objCalendar.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName, strMailboxID);
                                    else if (m_appVariables.m_intPageSize == 4096)
                                    {
                                        objCalendar.SetMessageTableFields_2003(ref p_dictColVal,
                                            ref p_objTable.m_strTableName);
                                    }
                                    else if (m_appVariables.m_intPageSize == 8192)
                                    {
                                        objCalendar.SetMessageTableFields_2007(ref p_dictColVal,
                                            ref p_objTable.m_strTableName);
                                    }
                                    else
                                    {
                                        objCalendar.SetMessageTableFields_2010(ref p_dictColVal,
                                            ref p_objTable.m_strTableName);
                                    }

                                    // The static calendar map is consulted first, and unknown IDs
                                    // go to the alternate map.
                                    if (EdbCalendar.m_hshCalendarMap.ContainsKey(itemID))
                                        EdbCalendar.m_hshCalendarMap[itemID] = objCalendar;
                                    else
                                        m_appVariables.m_hshAlternateMap[itemID] = objCalendar;
                                }
                                break;

                            // Journal items are keyed and filed in the same way as calendar items.
                            case "IPM.Journal":
                                objJournal = new EdbJounal(m_appVariables);
                                objJournal.m_edbMessageOffset = p_edbMessageOffset;

                                itemID = string.Empty;
                                itemID = getItemID(ref p_dictColVal, "N67b0", strMailboxID);

                                if (!string.IsNullOrEmpty(itemID))
                                {
                                    objJournal.m_messageID = itemID;

                                    // Page sizes 4096 and 8192 use the generic setter, and any
                                    // other size uses _2010. Tasks below split the other way
                                    // round: only 32768 uses _2010.
                                    if (m_appVariables.m_formatVersion == 20)
                                        objJournal.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName, strMailboxID);
                                    else if (m_appVariables.m_intPageSize == 4096 ||
                                        m_appVariables.m_intPageSize == 8192)
                                        objJournal.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName);
                                    else
                                        objJournal.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName);

                                    if (EdbJounal.m_hshJournalMap.ContainsKey(itemID))
                                        EdbJounal.m_hshJournalMap[itemID] = objJournal;
                                    else
                                        m_appVariables.m_hshAlternateMap[itemID] = objJournal;
                                }
                                break;

                            // For tasks only page size 32768 selects _2010. Any other size, e.g.
                            // 16384, uses the generic setter, whereas journals and notes would use
                            // _2010 for that size.
                            case "IPM.Task":
                                objTask = new EdbTask(m_appVariables);
                                objTask.m_edbMessageOffset = p_edbMessageOffset;

                                itemID = string.Empty;
                                itemID = getItemID(ref p_dictColVal, "N67b0", strMailboxID);

                                if (!string.IsNullOrEmpty(itemID))
                                {
                                    objTask.m_messageID = itemID;

                                    if (m_appVariables.m_formatVersion == 20)
                                        objTask.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName, strMailboxID);
                                    else if (m_appVariables.m_intPageSize == 32768)
                                        objTask.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName);
                                    else
                                        objTask.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName);

                                    if (EdbTask.m_hshTaskMap.ContainsKey(itemID))
                                        EdbTask.m_hshTaskMap[itemID] = objTask;
                                    else
                                        m_appVariables.m_hshAlternateMap[itemID] = objTask;
                                }
                                break;

                            // Notes follow the journal rule for page sizes: 4096 or 8192 use the
                            // generic setter, anything else uses _2010.
                            case "IPM.StickyNote":
                                objNote = new EdbNote(m_appVariables);
                                objNote.m_edbMessageOffset = p_edbMessageOffset;

                                itemID = string.Empty;
                                itemID = getItemID(ref p_dictColVal, "N67b0", strMailboxID);

                                if (!string.IsNullOrEmpty(itemID))
                                {
                                    objNote.m_messageID = itemID;

                                    if (m_appVariables.m_formatVersion == 20)
                                        objNote.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName, strMailboxID);
                                    else if (m_appVariables.m_intPageSize == 4096 ||
                                        m_appVariables.m_intPageSize == 8192)
                                    {
                                        objNote.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName);
                                    }
                                    else
                                        objNote.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName);

                                    // The note map is the static f_hshNoteMap on EdbNote. Unknown
                                    // IDs go to the alternate map as for the other item types.
                                    if (EdbNote.f_hshNoteMap.ContainsKey(itemID))
                                        EdbNote.f_hshNoteMap[itemID] = objNote;
                                    else
                                        m_appVariables.m_hshAlternateMap[itemID] = objNote;
                                }
                                break;

                            // The substring tests run in this order and are case-sensitive except
                            // the ".DIST" test. The first match wins, and a class that matches
                            // nothing is parsed as mail.
                            default:
                                // For example "REPORT.IPM.Note.NDR" contains ".Note" and becomes a
                                // mail item. "IPM.StickyNote" does not contain ".Note", because no
                                // dot comes right before "Note", so it reaches the next test.
                                if (p_strType.Contains(".Note"))
                                {
                                    //mail item
                                    objMessageItem = new EmailItemWorker(m_appVariables);
                                    objMessageItem.m_oMail = new Mail();
                                    objMessageItem.m_edbMessageOffset = p_edbMessageOffset;

                                    if (m_objParam != null)
                                    {
                                        objMessageItem.m_oMail.SenderEmailAddress = m_objParam.strFrom;
                                        objMessageItem.m_oMail.Subject = m_objParam.strSubject.Replace('\0', ' ');
                                    }

                                    itemID = string.Empty;
                                    itemID = getItemID(ref p_dictColVal, "N67b0", strMailboxID);

                                    if (!string.IsNullOrEmpty(itemID))
                                    {
                                        objMessageItem.m_messageID = itemID;

                                        if (m_appVariables.m_formatVersion != 20)
                                            objMessageItem.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName, out strRestrictString, ref objMessageItem.m_oMail);
                                        else
                                        {
                                            objMessageItem.strMailBoxID = strMailboxID;
                                            objMessageItem.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName,
                                                                                      out strRestrictString, ref objMessageItem.m_oMail, strMailboxID);
                                        }

                                        // The same locked store as the exact "IPM.Note" case, so
                                        // every mail-like class ends up in the message or
                                        // alternate map.
                                        lock (m_appVariables.lock_hshMessageMap)
                                        {
                                            try
                                            {
                                                if (!string.IsNullOrEmpty(itemID))
                                                {
                                                    if (m_appVariables.m_hshMessageMap.ContainsKey(itemID))
                                                        m_appVariables.m_hshMessageMap[itemID] = objMessageItem;
                                                    else
                                                        // This is used for normal messages
                                                        m_appVariables.m_hshAlternateMap[itemID] = objMessageItem;
                                                }
                                            }
                                            catch (Exception)
                                            { }

                                        }
                                    }
                                }
                                else if (p_strType.Contains(".StickyNote"))
                                {
                                    // Classes containing ".StickyNote" are parsed and filed
                                    // exactly like the exact "IPM.StickyNote" case.
                                    objNote = new EdbNote(m_appVariables);
                                    objNote.m_edbMessageOffset = p_edbMessageOffset;

                                    itemID = string.Empty;
                                    itemID = getItemID(ref p_dictColVal, "N67b0", strMailboxID);

                                    if (!string.IsNullOrEmpty(itemID))
                                    {
                                        objNote.m_messageID = itemID;

                                        if (m_appVariables.m_formatVersion == 20)
                                            objNote.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName, strMailboxID);
                                        else if (m_appVariables.m_intPageSize == 4096 ||
                                            m_appVariables.m_intPageSize == 8192)
                                        {
                                            objNote.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName);
                                        }
                                        else
                                            objNote.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName);

                                        if (EdbNote.f_hshNoteMap.ContainsKey(itemID))
                                            EdbNote.f_hshNoteMap[itemID] = objNote;
                                        else
                                            m_appVariables.m_hshAlternateMap[itemID] = objNote;
                                    }
                                }
                                else if (p_strType.Contains(".Task"))
                                {
                                    // Classes containing ".Task", e.g. "IPM.Task.Request", use the
                                    // task rules, where page size 32768 is the only one that
                                    // selects _2010.
                                    objTask = new EdbTask(m_appVariables);
                                    objTask.m_edbMessageOffset = p_edbMessageOffset;

                                    itemID = string.Empty;
                                    itemID = getItemID(ref p_dictColVal, "N67b0", strMailboxID);

                                    if (!string.IsNullOrEmpty(itemID))
                                    {
                                        objTask.m_messageID = itemID;

                                        if (m_appVariables.m_formatVersion == 20)
                                            objTask.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName, strMailboxID);
                                        else if (m_appVariables.m_intPageSize == 32768)
                                            objTask.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName);
                                        else
                                            objTask.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName);

                                        if (EdbTask.m_hshTaskMap.ContainsKey(itemID))
                                            EdbTask.m_hshTaskMap[itemID] = objTask;
                                        else
                                            m_appVariables.m_hshAlternateMap[itemID] = objTask;
                                    }
                                }
                                else if (p_strType.Contains(".Journal") || p_strType.Contains(".Activity"))
                                {
                                    // Classes containing either ".Journal" or ".Activity" are both
                                    // treated as journal items.
                                    objJournal = new EdbJounal(m_appVariables);
                                    objJournal.m_edbMessageOffset = p_edbMessageOffset;

                                    itemID = string.Empty;
                                    itemID = getItemID(ref p_dictColVal, "N67b0", strMailboxID);

                                    if (!string.IsNullOrEmpty(itemID))
                                    {
                                        objJournal.m_messageID = itemID;

                                        // Version 20 uses the _2013 setter. Otherwise page sizes
                                        // 4096 and 8192 use the generic setter and every other
                                        // size uses _2010.
                                        if (m_appVariables.m_formatVersion == 20)
                                            objJournal.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName, strMailboxID);
                                        else
                                            if (m_appVariables.m_intPageSize == 4096 ||
                                           m_appVariables.m_intPageSize == 8192)
                                                objJournal.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName); else
                                            objJournal.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName);

                                        if (EdbJounal.m_hshJournalMap.ContainsKey(itemID))
                                            EdbJounal.m_hshJournalMap[itemID] = objJournal;
                                        else
                                            m_appVariables.m_hshAlternateMap[itemID] = objJournal;
                                    }
                                }
                                else if (p_strType.Contains(".Appointment") || p_strType.Contains(".Meeting"))
                                {
                                    // Any class containing ".Appointment" or ".Meeting", e.g.
                                    // "IPM.Schedule.Meeting.Request", is parsed as a calendar item
                                    // with the same page-size rules as the exact case.
                                    objCalendar = new EdbCalendar(m_appVariables);
                                    objCalendar.m_edbMessageOffset = p_edbMessageOffset;

                                    itemID = string.Empty;
                                    itemID = getItemID(ref p_dictColVal, "N67b0", strMailboxID);

                                    if (!string.IsNullOrEmpty(itemID))
                                    {
                                        objCalendar.m_messageID = itemID;

                                        if (m_appVariables.m_formatVersion == 20)
                                            objCalendar.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName, strMailboxID);
                                        else if (m_appVariables.m_intPageSize == 4096)
                                        {
                                            objCalendar.SetMessageTableFields_2003(ref p_dictColVal,
                                                ref p_objTable.m_strTableName);
                                        }
                                        else if (m_appVariables.m_intPageSize == 8192)
                                        {
                                            objCalendar.SetMessageTableFields_2007(ref p_dictColVal,
                                                ref p_objTable.m_strTableName);
                                        }
                                        else
                                        {
                                            objCalendar.SetMessageTableFields_2010(ref p_dictColVal,
                                                ref p_objTable.m_strTableName);
                                        }

                                        if (EdbCalendar.m_hshCalendarMap.ContainsKey(itemID))
                                            EdbCalendar.m_hshCalendarMap[itemID] = objCalendar;
                                        else
                                            m_appVariables.m_hshAlternateMap[itemID] = objCalendar;
                                    }
                                }
                                else if (p_strType.Contains(".Contact") || p_strType.ToUpper().Contains(".DIST"))
                                {
                                    // ".Contact" is a case-sensitive test, while the ".DIST" test
                                    // is case-insensitive, so "ipm.distlist" lands here but
                                    // "ipm.contact" falls through to mail.
                                    objContact = new EdbContact(m_appVariables);
                                    objContact.m_edbMessageOffset = p_edbMessageOffset;

                                    itemID = string.Empty;
                                    itemID = getItemID(ref p_dictColVal, "N67b0", strMailboxID);

                                    if (!string.IsNullOrEmpty(itemID))
                                    {
                                        objContact.m_messageID = itemID;

                                        // The distribution-list check only runs for version 20.
                                        // The other two branches pass IPMClassType.Contact.
                                        if (m_appVariables.m_formatVersion == 20)
                                        {
                                            if (p_strType.ToUpper() == "IPM.DISTLIST" || p_strType.ToUpper().Contains(".DIST"))
                                                objContact.SetMessageTableFields_2013(ref p_dictColVal, strMailboxID, IPMClassType.DistributionList);
                                            else
                                                objContact.SetMessageTableFields_2013(ref p_dictColVal, strMailboxID, IPMClassType.Contact);
                                        }
                                        else if (m_appVariables.m_intPageSize == 32768)
                                        {
                                            objContact.SetMessageTableFields_2010(ref p_dictColVal,
                                                ref p_objTable.m_strTableName,
                                                IPMClassType.Contact);
                                        }

                                        else
                                        {
                                            objContact.SetMessageTableFields(ref p_dictColVal,
                                                ref p_objTable.m_strTableName,
                                                IPMClassType.Contact);

                                        }

                                        if (EdbContact.m_hshContactMap.ContainsKey(itemID))
                                            EdbContact.m_hshContactMap[itemID] = objContact;
                                        else
                                            m_appVariables.m_hshAlternateMap[itemID] = objContact;
                                    }
                                }
                                else
                                {
                                    //mail item
                                    objMessageItem = new EmailItemWorker(m_appVariables);
                                    // This is the fallback for every class that matched no test
                                    // above, and it is handled exactly like "IPM.Note".
                                    objMessageItem.m_oMail = new Mail();
                                    objMessageItem.m_edbMessageOffset = p_edbMessageOffset;

                                    if (m_objParam != null)
                                    {
                                        objMessageItem.m_oMail.SenderEmailAddress = m_objParam.strFrom;
                                        objMessageItem.m_oMail.Subject = m_objParam.strSubject.Replace('\0', ' ');
                                    }

                                    itemID = string.Empty;
                                    itemID = getItemID(ref p_dictColVal, "N67b0", strMailboxID);

                                    if (!string.IsNullOrEmpty(itemID))
                                    {
                                        objMessageItem.m_messageID = itemID;


                                        if (m_appVariables.m_formatVersion != 20)
                                            objMessageItem.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName, out strRestrictString, ref objMessageItem.m_oMail);
                                        else
                                        {
                                            objMessageItem.strMailBoxID = strMailboxID;
                                            objMessageItem.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName,
                                                                                      out strRestrictString, ref objMessageItem.m_oMail, strMailboxID);
                                        }

                                        lock (m_appVariables.lock_hshMessageMap)
                                        {
                                            try
                                            {
                                                if (!string.IsNullOrEmpty(itemID))
                                                {
                                                    if (m_appVariables.m_hshMessageMap.ContainsKey(itemID))
                                                        m_appVariables.m_hshMessageMap[itemID] = objMessageItem;
                                                    else
                                                        // This is used for normal messages
                                                        m_appVariables.m_hshAlternateMap[itemID] = objMessageItem;
                                                }
                                            }
                                            catch (Exception)
                                            { }

                                        }
                                    }
                                }
                                break;
                        }
                        #endregion

                        break;

                    // Attachment_ rows without an embedded message land here. Their ID comes from
                    // column Q3f88 instead of N67b0.
                    case "1-23":
                        objAttachment = new EdbAttachment(m_appVariables);
                        l_imAttachment = new Attachment();

                        itemID = string.Empty;
                        // The ID is read before the fields are parsed, so an attachment whose ID
                        // is empty is still parsed but never stored.
                        itemID = getItemID(ref p_dictColVal, "Q3f88", strMailboxID);

                        if (m_appVariables.m_formatVersion == 20)
                        {
                            // Because l_imAttachment is an out argument, the Attachment created
                            // above is replaced by whatever the setter assigns, and that assigned
                            // object is the one that gets stored.
                            objAttachment.SetFields_2013(ref p_dictColVal, strMailboxID, out l_imAttachment);
                        }
                        else
                        {
                            objAttachment.SetFields(ref p_dictColVal, out l_imAttachment);
                        }

                        // The store is an indexer assignment, so a second row with the same ID
                        // replaces the first attachment. The write happens under
                        // lock_hshAttachmentMap.
                        if (!string.IsNullOrEmpty(itemID))
                        {
                            lock (m_appVariables.lock_hshAttachmentMap)
                            {
                                if (m_appVariables.m_formatVersion == 20)
                                    m_appVariables.m_hshAttachmentMap[itemID] = l_imAttachment;
                                else
                                    m_appVariables.m_hshAttachmentMap[itemID] = l_imAttachment;
                            }
                        }
                        break;

                    // These attachments are keyed by column Q674a rather than Q3f88, and the
                    // setter also receives the table.
                    case "2k10_Attach":
                        objAttachment = new EdbAttachment(m_appVariables);
                        l_imAttachment = new Attachment();
                        objAttachment.SetFields_2010(ref p_dictColVal, p_objTable, out l_imAttachment);
                        if (p_dictColVal.ContainsKey("Q674a"))
                        {
                            ArrayList lst = p_dictColVal["Q674a"];
                            if (lst != null && lst[0] != null)
                            {
                                itemID = lst[0].ToString();

                                // An empty ID is logged as an error and the attachment is dropped.
                                // A missing column or a null value drops it without logging.
                                if (itemID != "")
                                {
                                    lock (m_appVariables.lock_hshAttachmentMap)
                                    {
                                        m_appVariables.m_hshAttachmentMap[itemID] = l_imAttachment;
                                    }
                                }
                                else
                                    ObjectHolder.m_objLogFile.Error("Q674a is empty");
                            }
                        }
                        break;
                    // Embedded attachments are parsed but not written to the attachment map in
                    // this method.
                    case "2k10_Attach_Embedded":
                        objAttachment = new EdbAttachment(m_appVariables);
                        l_imAttachment = new Attachment();
                        l_imAttachment.IsEmbeded = true;
                        objAttachment.IsEmbedded = true;
                        objAttachment.SetFields_2010(ref p_dictColVal, p_objTable, out l_imAttachment);
                        break;
                    // OLE attachments are parsed and keyed by Q674a exactly like the "2k10_Attach"
                    // case.
                    case "2k10_OLEAttach":
                        objAttachment = new EdbAttachment(m_appVariables);
                        l_imAttachment = new Attachment();
                        objAttachment.SetFields_2010(ref p_dictColVal, p_objTable, out l_imAttachment);
                        if (p_dictColVal.ContainsKey("Q674a"))
                        {
                            ArrayList lst = p_dictColVal["Q674a"];
                            if (lst != null && lst[0] != null)
                            {
                                itemID = lst[0].ToString();

                                if (itemID != "")
                                {
                                    lock (m_appVariables.lock_hshAttachmentMap)
                                    {
                                        m_appVariables.m_hshAttachmentMap[itemID] = l_imAttachment;
                                    }
                                }
                                else
                                    ObjectHolder.m_objLogFile.Error("Q674a is empty");
                            }
                        }
                        break;
                    // Reached only for a table named exactly "1-A". A null list or a null first
                    // value yields a null ID, and IsNullOrEmpty skips the store for both null and
                    // empty IDs.
                    case "1-A":
                        objAttachment = new EdbAttachment(m_appVariables);
                        l_imAttachment = new Attachment();
                        objAttachment.SetFields(ref p_dictColVal, out l_imAttachment);
                        if (p_dictColVal.ContainsKey("Q3f88"))
                        {
                            ArrayList lst = p_dictColVal["Q3f88"];
                            if (lst != null && lst[0] != null)
                                itemID = lst[0].ToString();
                            else
                                itemID = null;

                            if (!string.IsNullOrEmpty(itemID))
                            {
                                lock (m_appVariables.lock_hshAttachmentMap)
                                {
                                    m_appVariables.m_hshAttachmentMap[itemID] = l_imAttachment;
                                }
                            }
                        }
                        break;

                    // A table named exactly "1-24" uses the generic setter and the Q3f88 key. A
                    // missing key or an empty ID skips the store without logging.
                    case "1-24":
                        objAttachment = new EdbAttachment(m_appVariables);
                        l_imAttachment = new Attachment();
                        objAttachment.SetFields(ref p_dictColVal, out l_imAttachment);

                        if (p_dictColVal.ContainsKey("Q3f88"))
                        {
                            ArrayList lst = p_dictColVal["Q3f88"];
                            if (lst != null && lst[0] != null)
                            {
                                itemID = lst[0].ToString();

                                if (itemID != "")
                                {
                                    lock (m_appVariables.lock_hshAttachmentMap)
                                    {
                                        m_appVariables.m_hshAttachmentMap[itemID] = l_imAttachment;
                                    }
                                }
                            }
                        }
                        break;

                    // This case and the two that follow share one pattern: generic setter, Q3f88
                    // key and a store under the attachment lock. A missing key is logged at debug
                    // level.
                    case "1-78271C":
                        objAttachment = new EdbAttachment(m_appVariables);
                        l_imAttachment = new Attachment();
                        objAttachment.SetFields(ref p_dictColVal, out l_imAttachment);

                        if (p_dictColVal.ContainsKey("Q3f88"))
                        {
                            ArrayList lst = p_dictColVal["Q3f88"];
                            if (lst != null && lst[0] != null)
                            {
                                itemID = lst[0].ToString();

                                // These special attachment cases write to the shared map under
                                // lock_hshAttachmentMap.
                                if (itemID != "")
                                    lock (m_appVariables.lock_hshAttachmentMap)
                                    {
                                        m_appVariables.m_hshAttachmentMap[itemID] = l_imAttachment;
                                    }
                            }
                            lst = null;
                        }
                        else
                            ObjectHolder.m_objLogFile.Debug("key not found for special attach");

                        objAttachment = null;
                        break;

                    // Same handling as "1-78271C", for the table named exactly "1-271A".
                    case "1-271A":
                        objAttachment = new EdbAttachment(m_appVariables);
                        l_imAttachment = new Attachment();
                        objAttachment.SetFields(ref p_dictColVal, out l_imAttachment);

                        if (p_dictColVal.ContainsKey("Q3f88"))
                        {
                            ArrayList lst = p_dictColVal["Q3f88"];
                            if (lst != null && lst[0] != null)
                            {
                                itemID = lst[0].ToString();

                                if (itemID != "")
                                    lock (m_appVariables.lock_hshAttachmentMap)
                                    {
                                        m_appVariables.m_hshAttachmentMap[itemID] = l_imAttachment;
                                    }
                            }
                            lst = null;
                        }
                        else
                            ObjectHolder.m_objLogFile.Debug("key not found for special attach");

                        objAttachment = null;
                        break;


                    // Same handling as "1-78271C", for the table named exactly "1-262271C".
                    case "1-262271C":
                        objAttachment = new EdbAttachment(m_appVariables);
                        l_imAttachment = new Attachment();
                        objAttachment.SetFields(ref p_dictColVal, out l_imAttachment);

                        if (p_dictColVal.ContainsKey("Q3f88"))
                        {
                            ArrayList lst = p_dictColVal["Q3f88"];
                            if (lst != null && lst[0] != null)
                            {
                                itemID = lst[0].ToString();

                                if (itemID != "")
                                    lock (m_appVariables.lock_hshAttachmentMap)
                                    {
                                        m_appVariables.m_hshAttachmentMap[itemID] = l_imAttachment;
                                    }
                            }
                            lst = null;
                        }
                        else
                            ObjectHolder.m_objLogFile.Debug("key not found for special attach");

                        objAttachment = null;
                        break;

                    // Property-name mapping rows are not stored as items. They are added to a
                    // global hash keyed by the mailbox ID, which is empty outside EXCHANGE2013.
                    case "ExtendedPropertyNameMapping":
                        objMessage = new EdbMessage(m_appVariables);
                        objMessage.AddPropertyMappingToGlobalHash_2013(ref p_dictColVal, strMailboxID);
                        break;

                    default:
                        // Every table name not handled above ends up here. The row is filed by the
                        // container class of the folder it belongs to.
                        EdbFolder objFolderTemp = null;
                        string strFolderID = null;

                        string strStorePath = "";
                        // The folder ID comes from column Q6748 and is only accepted when
                        // FolderIdToMailboxMap already knows it. The value must be a string,
                        // because of the cast that follows.
                        if (p_dictColVal.ContainsKey("Q6748") && p_dictColVal["Q6748"] != null)
                        {
                            ArrayList col = p_dictColVal["Q6748"];
                            if (m_appVariables.FolderIdToMailboxMap.Contains(col[0]))
                                strFolderID = (string)col[0];
                        }

                        if (!string.IsNullOrEmpty(strFolderID))
                        {
                            // In a public folder scan the folder is looked up in the first
                            // public-folder object's PublicFolders. Otherwise the ID is mapped to
                            // a mailbox and the folder is taken from that mailbox's
                            // MailBoxFolders.
                            if (m_appVariables.isPublicFolderScan)
                            {
                                // Uses the entry stored under key 0 of hshEDBPublicFolder as the
                                // only public-folder container.
                                EDBPublicFolder objPublicFolder = (EDBPublicFolder)m_appVariables.hshEDBPublicFolder[0];
                                objFolderTemp = (EdbFolder)objPublicFolder.PublicFolders[strFolderID];
                            }
                            else
                            {
                                object objTemp = m_appVariables.FolderIdToMailboxMap[strFolderID];
                                // If the ID maps to no mailbox, objMailboxTemp is null and the
                                // member access throws. The outer catch then logs the error and
                                // the row is skipped.
                                EdbMailbox objMailboxTemp = (EdbMailbox)m_appVariables.hshMailbox[objTemp];
                                objFolderTemp = (EdbFolder)objMailboxTemp.MailBoxFolders[strFolderID];
                            }
                        }

                        // With no resolved folder the row is only parsed on EXCHANGE2013, by the
                        // branch below. On any other format it is dropped.
                        if (objFolderTemp != null)
                        {
                            // The logged count is the value before this row is counted, because
                            // the increment comes after the log line.
                            ObjectHolder.m_objLogFile.Info("FolderName =" + objFolderTemp.strFolderName + ", count =" + objFolderTemp.logCount.ToString());

                            objFolderTemp.logCount++;
                            if (objFolderTemp.strContainerClass != null)
                            {
                                ObjectHolder.m_objLogFile.Info("Container class : " + objFolderTemp.strContainerClass);

                                // The container class decides the parser for items that have no
                                // message class here. Unknown classes and a null class both fall
                                // back to a generic EdbMessage.
                                switch (objFolderTemp.strContainerClass)
                                {
                                    case "IPF.Appointment":
                                        objCalendar = new EdbCalendar(m_appVariables);

                                        // Page size 4096 passes the empty strStorePath to the
                                        // _2003 setter, while 8192 and every other size pass the
                                        // table name.
                                        if (m_appVariables.m_intPageSize == 4096)
                                        {
                                            objCalendar.SetMessageTableFields_2003(ref p_dictColVal, ref strStorePath);
                                        }
                                        else if (m_appVariables.m_intPageSize == 8192)
                                        {
                                            objCalendar.SetMessageTableFields_2007(ref p_dictColVal, ref p_objTable.m_strTableName);
                                        }
                                        else
                                        {
                                            objCalendar.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName);

                                        }

                                        // The item files itself through AddItemToGlobalHash
                                        // instead of through the ID maps used by the message-class
                                        // path above.
                                        objCalendar.AddItemToGlobalHash();
                                        break;

                                    case "IPF.Contact":
                                        objContact = new EdbContact(m_appVariables);

                                        // On 2013 the contact fields are read with the 2013 parser
                                        // before objContact.AddItemToGlobalHash below stores it
                                        // under this row's folder, which that parser does not set.
                                        if (EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode() == m_appVariables.m_formatVersion)
                                        {
                                            objContact.SetMessageTableFields_2013(ref p_dictColVal, strMailboxID, IPMClassType.Contact);
                                            objContact.strFolderId = strFolderID;
                                        }
                                        else if (EdbEngine.FormatVersion.EXCHANGE2010.GetHashCode() == m_appVariables.m_formatVersion)
                                        {
                                            // Format is compared through the enum's hash code.
                                            // EXCHANGE2010 uses the _2010 setter and any other
                                            // non-2013 format uses the generic setter, both with
                                            // the empty store path.
                                            objContact.SetMessageTableFields_2010(ref p_dictColVal, ref strStorePath, IPMClassType.Contact);
                                        }
                                        else
                                        {
                                            objContact.SetMessageTableFields(ref p_dictColVal, ref strStorePath, IPMClassType.Contact);
                                        }

                                        objContact.AddItemToGlobalHash();
                                        break;

                                    case "IPF.StickyNote":
                                        objNote = new EdbNote(m_appVariables);
                                        // Page size 32768 selects _2010 and every other size the
                                        // generic setter, each given the empty store path.
                                        if (m_appVariables.m_intPageSize == 32768)
                                            objNote.SetMessageTableFields_2010(ref p_dictColVal, ref strStorePath);
                                        else
                                            objNote.SetMessageTableFields(ref p_dictColVal, ref strStorePath);
                                        objNote.AddItemToGlobalHash();
                                        break;

                                    case "IPF.Note":
                                        objMessage = new EdbMessage(m_appVariables);
                                        // The folder ID is set before SetFields and
                                        // AddItemToGlobalHash, so the message is filed under the
                                        // folder that supplied the container class.
                                        objMessage.strFolderId = strFolderID;
                                        objMessage.SetFields(ref p_dictColVal);
                                        objMessage.AddItemToGlobalHash();
                                        break;

                                    case "IPF.Journal":
                                        objJournal = new EdbJounal(m_appVariables);
                                        // Same page-size split as notes: 32768 uses _2010 and all
                                        // other sizes use the generic setter.
                                        if (m_appVariables.m_intPageSize == 32768)
                                            objJournal.SetMessageTableFields_2010(ref p_dictColVal, ref strStorePath);
                                        else
                                            objJournal.SetMessageTableFields(ref p_dictColVal, ref strStorePath);
                                        objJournal.AddItemToGlobalHash();
                                        break;
                                    case "IPF.Task":
                                        objTask = new EdbTask(m_appVariables);
                                        // Same page-size split again for tasks, followed by the
                                        // item's own global-hash insert.
                                        if (m_appVariables.m_intPageSize == 32768)
                                            objTask.SetMessageTableFields_2010(ref p_dictColVal, ref strStorePath);
                                        else
                                            objTask.SetMessageTableFields(ref p_dictColVal, ref strStorePath);
                                        objTask.AddItemToGlobalHash();
                                        break;

                                    default:
                                        // Any container class not listed above is parsed as a
                                        // generic message tied to this folder.
                                        objMessage = new EdbMessage(m_appVariables);
                                        objMessage.strFolderId = strFolderID;
                                        objMessage.SetFields(ref p_dictColVal);
                                        objMessage.AddItemToGlobalHash();
                                        break;
                                }

                            }
                            else
                            {
                                // Without a container class the message is still parsed and filed,
                                // but strFolderId is not set on it.
                                ObjectHolder.m_objLogFile.Info("Container class found null..");
                                objMessage = new EdbMessage(m_appVariables);
                                objMessage.SetFields(ref p_dictColVal);
                                objMessage.AddItemToGlobalHash();
                            }
                        }
                        else if (m_appVariables.m_formatVersion == (int)FormatVersion.EXCHANGE2013)
                        {
                            // On EXCHANGE2013 a row whose folder could not be resolved is still
                            // kept, using the 2013 parser and a global hash keyed by the mailbox
                            // ID.
                            objMessage = new EdbMessage(m_appVariables);
                            objMessage.SetFields_2013(ref p_dictColVal);
                            objMessage.AddItemToGlobalHash_2013(strMailboxID);
                        }
                        break;
                }
                
            }
            catch (Exception err)
            {
                // Any exception while classifying, parsing or storing the row is logged with its
                // stack trace and not rethrown, so the caller can move on to the next row.
                ObjectHolder.m_objLogFile.Error(err.Message);
                ObjectHolder.m_objLogFile.Error(err.StackTrace);
                
            }
            
            // Every path, including the early stop return and the catch, ends with this single
            // return.
            return flag;
        }
    }
}
