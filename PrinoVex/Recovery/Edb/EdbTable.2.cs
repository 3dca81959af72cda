/*
 * Turns one decoded table row into an in-memory mail, contact, calendar, journal, task, note,
 * attachment, folder or mailbox object, and files most of them in shared maps held by
 * m_appVariables or in static maps on the item classes. CreatePublicObject first builds a dispatch
 * key from the table name prefix, a few row columns, the page size and the format version, then
 * switches on that key. Message rows are then switched a second time on their message class. Item
 * ids come from getItemID or straight from a column, and rows without an id are not stored. The
 * row is a dictionary from column name to an ArrayList whose first element is read as the value;
 * any exception is logged and the call returns false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime;
using System.Runtime.CompilerServices;

using TORTEZA;
using TORTEZA.EdbEngine;

namespace PrinoVex.Recovery.Edb
{
    partial class EdbTable
    {
        /// <summary>
        /// Creates the item described by one table row and stores it in the matching map.
        /// </summary>
        /// <param name="p_objTable"> EdbTable Object</param>
        /// <param name="p_dictColVal"> population of private column </param>
        /// <param name="p_strType">IPM class tpe</param>
        /// <param name="p_edbMessageOffset">offset of the message</param>
        /// <returns>false</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CreatePublicObject(ref EdbTable p_objTable, ref Dictionary<string, ArrayList> p_dictColVal, 
                                            ref string p_strType, EdbMessageOffset p_edbMessageOffset)
        {
            // Nothing in this body assigns the flag after this line, so every return path hands
            // back false, including the early stop and the catch. This matches the summary's
            // return note.
            bool flagCreatedSuccessfully = false;
            // One local per item kind; each case below creates only the one it needs, and the
            // attachment cases replace tempAttachment through the setters' out parameters.
            EdbAttachment edbAttachment = null;
            EdbContact edbContact = null;
            EdbCalendar edbCalendar = null;
            EdbJounal edbJournal = null;
            EdbNote edbNote = null;
            EdbTask edbTask = null;
            TORTEZA.DalvoNix.Attachment tempAttachment = null;
            EmailItemWorker edbMessage = null;
            // Holds the id under which the built object is filed. Every branch reuses it and
            // resets it to empty just before its own lookup, so a value from an earlier step in
            // the same call is never reused by mistake.
            string attachmentCode = "";
            string attachmentUniqueCode = "";
            // Stays empty unless the format version is EXCHANGE2013. An empty value makes Message_
            // tables skip the mailbox lookup, and it is passed unchanged to the 2013 setters and
            // to getItemID.
            string strMailBoxId = "";
            try
            {
                // Checked once on entry only. A stop raised while this row is being processed does
                // not interrupt it; the row runs to the end or to the catch.
                if (m_appVariables.isStopEventRaised)
                {
                    return false;
                }

                if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    // The mailbox id is the part of this instance's table name after the first
                    // underscore, so "Message_42" gives "42". If there is no underscore, IndexOf
                    // returns -1, the start index becomes 0, and the whole name is used. It reads
                    // this.m_strTableName, while the dispatch below reads
                    // p_objTable.m_strTableName.
                    strMailBoxId = m_strTableName.Substring(m_strTableName.IndexOf('_') + 1);
                }

                // The table name is the default key. A table that no prefix rule below matches
                // reaches the case whose label equals its exact name, such as a table named
                // "1-24", or the outer default case if no label matches.
                string strVersionKey = p_objTable.m_strTableName;
                
                // The prefix tests are case-sensitive and run in order. The first match sets the
                // key, and the later prefixes are not checked.
                if (p_objTable.m_strTableName.StartsWith("Folder"))
                {
                    strVersionKey = "Folders";
                }else if (p_objTable.m_strTableName.StartsWith("Body-"))
                {
                    // Body- rows are split on the first value of the L3705 column. A missing
                    // column, or a value not listed below, treats the row as a message.
                    if (p_dictColVal.ContainsKey("L3705"))
                    {
                        // The value is logged before it is tested, so the log shows which branch a
                        // Body- row took.
                        ObjectHolder.m_objLogFile.Info("L3705 present");
                        ArrayList listValue1 = p_dictColVal["L3705"];
                        ObjectHolder.m_objLogFile.Info("L3705 Value " + listValue1[0]);

                        // The value is compared as text. For example, "1" with page size 0x8000
                        // gives 2k10_Attach, but "1" with page size 0x2000 falls through to Msg.
                        // "5" and "6" choose their keys for any page size.
                        if (listValue1[0] != null && listValue1[0].ToString() == "1" && m_appVariables.m_intPageSize == 0x8000)
                        {
                            strVersionKey = "2k10_Attach";
                        }
                        else if (listValue1[0] != null && listValue1[0].ToString() == "5")
                        {
                            strVersionKey = "2k10_Attach_Embedded";
                        }
                        else if (listValue1[0] != null && listValue1[0].ToString() == "6")
                        {
                            strVersionKey = "2k10_OLEAttach";
                        }
                        else
                        {
                            strVersionKey = "Msg";
                        }
                    }else
                    {
                        strVersionKey = "Msg";
                    }
                }else if(p_objTable.m_strTableName.StartsWith("Message_"))
                {
                    // With no mailbox id, which happens in every format other than EXCHANGE2013,
                    // this block is skipped. The key then stays the full table name, which matches
                    // no case label, so the row goes to the outer default case.
                    if (!string.IsNullOrEmpty(strMailBoxId))
                    {
                        // The as cast gives null when the entry is not an EdbMailbox. That case,
                        // like a mailbox without m_isViewTablePopulation, sends the row down the
                        // Msg path.
                        EdbMailbox tempMailbox = m_appVariables.hshMailbox[strMailBoxId] as EdbMailbox;
                        if (tempMailbox != null && tempMailbox.m_isViewTablePopulation)
                        {
                            // A mailbox with m_isViewTablePopulation set keeps the table name as
                            // key, which sends the row to the outer default case and its
                            // folder-based handling.
                            strVersionKey = p_objTable.m_strTableName;
                        }else
                        {
                            strVersionKey = "Msg";
                        }
                    }
                }
                else if(p_objTable.m_strTableName.StartsWith("Attachment_"))
                {
                    // Attachment_ rows default to the 1-23 attachment key. Only an
                    // IsEmbeddedMessage value whose text upper-cases to TRUE, such as "True" or
                    // "true", sends the row to Msg so it is built as a message.
                    strVersionKey = "1-23";
                    if (p_dictColVal.ContainsKey("IsEmbeddedMessage"))
                    {
                        ArrayList listValue1 = p_dictColVal["IsEmbeddedMessage"];
                        if (listValue1 != null && listValue1[0] != null && listValue1[0].ToString().ToUpper() == "TRUE")
                        {
                            strVersionKey = "Msg";
                        }
                    }
                }else if(p_objTable.m_strTableName.StartsWith("ExtendedPropertyNameMapping_"))
                {
                    // Every ExtendedPropertyNameMapping_ table shares one key whatever its suffix.
                    // The mailbox id comes from strMailBoxId, which is derived from the table
                    // name.
                    strVersionKey = "ExtendedPropertyNameMapping";
                }

                switch (strVersionKey)
                {
                    case "Mailbox":
                        // A Mailbox row only fills a new EdbMailbox from the row; this method does
                        // not store the object anywhere.
                        EdbMailbox edbMailbox = new EdbMailbox(m_appVariables);
                        edbMailbox.SetFields(ref p_dictColVal);
                        break;
                    case "Folders":
                    
                        // The folder gets the row and the mailbox id, which is empty outside
                        // EXCHANGE2013. As with mailboxes, nothing is filed here.
                        EdbFolder edbFolder = new EdbFolder(false, m_appVariables);
                        edbFolder.SetFields(ref p_dictColVal, strMailBoxId);
                        break;
                    case "Msg": // msg table          
                        // The class is logged as received. For EXCHANGE2013 the code below may
                        // overwrite it, and because p_strType is passed by ref, the caller sees
                        // the new value.
                        ObjectHolder.m_objLogFile.Info("Inner key : " + p_strType);
                        // Only EXCHANGE2013 reads the class from the row itself. Every other
                        // format dispatches on the class the caller supplied.
                        if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                        {
                            if (p_dictColVal.ContainsKey("MessageClass"))
                            {
                                ArrayList listValue = p_dictColVal["MessageClass"];

                                if (listValue != null && listValue[0] != null)
                                {
                                    p_strType = listValue[0].ToString();
                                    // Trailing NUL characters are removed so that the exact case
                                    // labels below can match; for example, "IPM.Note\0\0" becomes
                                    // "IPM.Note".
                                    p_strType = p_strType.TrimEnd('\0');
                                }
                            }else
                            {
                                // This default applies when the row has no MessageClass column. It
                                // survives only if no usable PropertyBlob is found, because
                                // GetProperties_2013 must assign p_strType through its out
                                // parameter.
                                p_strType = "IPM.Note";
                                if (p_dictColVal.ContainsKey("PropertyBlob"))
                                {
                                    ArrayList listValue = p_dictColVal["PropertyBlob"];
                                    byte[] propertyBlob = null;
                                    if (listValue[0] != null)
                                    {
                                        // The ToString of a byte array returns its type name,
                                        // "System.Byte[]". This test uses that to tell a raw blob
                                        // from a hex string, and a hex string is converted with
                                        // HexStringToByteArray.
                                        if (listValue[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                                            propertyBlob = (byte[])listValue[0];
                                        else
                                            propertyBlob = m_appVariables.m_objHelper.HexStringToByteArray(listValue[0].ToString());

                                        if (propertyBlob != null)
                                        {
                                            // The blob is read for this mailbox, and the class it
                                            // yields replaces the IPM.Note default before the
                                            // dispatch below.
                                            GetProperties_2013(propertyBlob, strMailBoxId, out p_strType);
                                        }
                                    }
                                }
                            }
                        }
                        // Exact class names are tried first. Anything else goes to the default
                        // section, where substring tests choose the item kind.
                        switch (p_strType)
                        {
                            case "IPM.Note":
                                // Each mail item gets a fresh Mail object, which the message
                                // setters below fill by ref.
                                edbMessage = new EmailItemWorker(m_appVariables);
                                edbMessage.m_oMail = new TORTEZA.DalvoNix.Mail();
                                edbMessage.m_edbMessageOffset = p_edbMessageOffset;
                                // When m_objParam is set, its sender and subject are copied before
                                // the id lookup, with each NUL in the subject replaced by a space.
                                // These values are therefore set even on an item that is later
                                // dropped for lack of an id.
                                if (m_objParam != null)
                                {
                                    edbMessage.m_oMail.SenderEmailAddress = m_objParam.strFrom;
                                    edbMessage.m_oMail.Subject = m_objParam.strSubject.Replace('\x0000', ' ');
                                }
                                attachmentCode = string.Empty;
                                // The id comes from the N67b0 column through getItemID. An empty
                                // result leaves the inner switch before any setter runs, so the
                                // item is not stored.
                                attachmentCode = getItemID(ref p_dictColVal, "N67b0", strMailBoxId);

                                if (string.IsNullOrEmpty(attachmentCode))
                                    break;

                                edbMessage.m_messageID = attachmentCode;

                                // Non-2013 rows need only the row, the table name and the mail.
                                // 2013 rows also need the mailbox id, which is stored on the
                                // worker and passed to the setter.
                                if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                {
                                    edbMessage.SetMessageTableFields(ref  p_dictColVal, ref p_objTable.m_strTableName, 
                                                                            out attachmentUniqueCode, ref edbMessage.m_oMail);
                                }else
                                {
                                    edbMessage.strMailBoxID = strMailBoxId;
                                    edbMessage.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName,
                                                                                out attachmentUniqueCode, ref edbMessage.m_oMail, strMailBoxId);
                                }
                                // Writes to the message map and the alternate map happen under
                                // lock_hshMessageMap. An id already in m_hshMessageMap has its
                                // value replaced; a new id goes to m_hshAlternateMap. In this
                                // method, m_hshMessageMap therefore only gains values for keys it
                                // already holds, and a repeated id overwrites the earlier object.
                                lock (m_appVariables.lock_hshMessageMap)
                                {
                                    try
                                    {

                                        if (!string.IsNullOrEmpty(attachmentCode))
                                        {

                                            if (m_appVariables.m_hshMessageMap.ContainsKey(attachmentCode))
                                            {
                                                m_appVariables.m_hshMessageMap[attachmentCode] = edbMessage;
                                            }
                                            else
                                            {
                                                m_appVariables.m_hshAlternateMap[attachmentCode] = edbMessage;

                                            }

                                        }


                                    }
                                    catch (Exception exp)
                                    {

                                    }
                                }
                                break;
                            // Distribution lists and contacts both use EdbContact. The
                            // IPMClassType passed to the setter tells them apart.
                            case "IPM.DistList":
                            case "IPM.Contact":
                                edbContact = new EdbContact(m_appVariables);
                                edbContact.m_edbMessageOffset = p_edbMessageOffset;
                                attachmentCode = string.Empty;
                                // The same N67b0 id lookup as mail. An empty id skips the setters
                                // and filing.
                                attachmentCode = getItemID(ref p_dictColVal, "N67b0", strMailBoxId);
                                if (string.IsNullOrEmpty(attachmentCode))
                                    break;

                                edbContact.m_messageID = attachmentCode;
                                // Setter choice: EXCHANGE2013 comes first, then page size 0x8000
                                // selects the _2010 setter, and any other page size uses the plain
                                // setter.
                                if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                {
                                    // The test ignores case. "IPM.DistList" upper-cases to
                                    // "IPM.DISTLIST", and any class containing ".DIST" also
                                    // counts, for example "IPM.DistList.Custom".
                                    if (p_strType.ToUpper() == "IPM.DISTLIST" || p_strType.ToUpper().Contains(".DIST"))
                                        edbContact.SetMessageTableFields_2013(ref p_dictColVal, strMailBoxId, TORTEZA.DalvoNix.IPMClassType.ICTDIST);
                                    else
                                        edbContact.SetMessageTableFields_2013(ref p_dictColVal, strMailBoxId, TORTEZA.DalvoNix.IPMClassType.ICTCONTACT);
                                }
                                else if(m_appVariables.m_intPageSize == 0x8000)
                                {
                                    if (p_strType.ToUpper() == "IPM.DISTLIST" || p_strType.ToUpper().Contains(".DIST"))
                                        edbContact.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName, TORTEZA.DalvoNix.IPMClassType.ICTDIST);
                                    else
                                        edbContact.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName, TORTEZA.DalvoNix.IPMClassType.ICTCONTACT);
                                }
                                else
                                {
                                    if (p_strType.ToUpper() == "IPM.DISTLIST" || p_strType.ToUpper().Contains(".DIST"))
                                        edbContact.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName, TORTEZA.DalvoNix.IPMClassType.ICTDIST);
                                    else
                                        edbContact.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName, TORTEZA.DalvoNix.IPMClassType.ICTCONTACT);
                                }
                                    

                                // Same filing rule as mail, but checked against the static
                                // EdbContact.m_hshContactMap. An id that is already known is
                                // replaced there; any other id goes to the shared alternate map.
                                if (EdbContact.m_hshContactMap.ContainsKey(attachmentCode))
                                {
                                    EdbContact.m_hshContactMap[attachmentCode] = edbContact;
                                }
                                else
                                {
                                    m_appVariables.m_hshAlternateMap[attachmentCode] = edbContact;
                                }
                                break;
                            // These four exact class names all build an EdbCalendar; other
                            // calendar-like classes are caught by the substring tests in the
                            // default section.
                            case "IPM.Appointment":
                            case "IPM.Configuration.Calendar":
                            case "IPM.Calender":
                            case "REPORT.IPM.Schedule.Meeting.Request.NDR":
                                edbCalendar = new EdbCalendar(m_appVariables);
                                edbCalendar.m_edbMessageOffset = p_edbMessageOffset;
                                attachmentCode = string.Empty;
                                attachmentCode = getItemID(ref p_dictColVal, "N67b0", strMailBoxId);
                                if (string.IsNullOrEmpty(attachmentCode))
                                    break;
                                edbCalendar.m_messageID = attachmentCode;
                                // EXCHANGE2013 takes the mailbox id. Otherwise the page size
                                // selects the setter: 0x1000 uses _2003, 0x2000 uses _2007, and
                                // every other size uses _2010.
                                if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                {
                                    edbCalendar.SetMessageTableFields_2013(ref  p_dictColVal, ref p_objTable.m_strTableName, strMailBoxId);
                                }
                                else if (m_appVariables.m_intPageSize == 0x1000)
                                {
                                    edbCalendar.SetMessageTableFields_2003(ref  p_dictColVal, ref p_objTable.m_strTableName);
                                }
                                else if (m_appVariables.m_intPageSize == 0x2000)
                                {
                                    edbCalendar.SetMessageTableFields_2007(ref  p_dictColVal, ref p_objTable.m_strTableName);
                                }
                                else
                                {
                                    edbCalendar.SetMessageTableFields_2010(ref  p_dictColVal, ref p_objTable.m_strTableName);
                                }

                                // An id already in the static m_hshCalendarMap has its value
                                // replaced; any other id goes to m_hshAlternateMap.
                                if (EdbCalendar.m_hshCalendarMap.ContainsKey(attachmentCode))
                                {
                                    EdbCalendar.m_hshCalendarMap[attachmentCode] = edbCalendar;
                                }
                                else
                                {
                                    m_appVariables.m_hshAlternateMap[attachmentCode] = edbCalendar;
                                }
                                break;
                            case "IPM.Journal":
                                // Journals follow the same order: create the item, record the
                                // offset, look up the id, run the setter, then file it.
                                edbJournal = new EdbJounal(m_appVariables);
                                edbJournal.m_edbMessageOffset = p_edbMessageOffset;
                                attachmentCode = string.Empty;
                                attachmentCode = getItemID(ref p_dictColVal, "N67b0", strMailBoxId);
                                if (string.IsNullOrEmpty(attachmentCode))
                                    break;

                                edbJournal.m_messageID = attachmentCode;
                                if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                {
                                    edbJournal.SetMessageTableFields_2013(ref  p_dictColVal, 
                                                                            ref p_objTable.m_strTableName, strMailBoxId);
                                }else
                                {
                                    // Page sizes 0x1000 and 0x2000 share the plain setter, and
                                    // every other page size uses _2010.
                                    if (m_appVariables.m_intPageSize == 0x1000 || m_appVariables.m_intPageSize == 0x2000)
                                    {
                                        edbJournal.SetMessageTableFields(ref  p_dictColVal, ref p_objTable.m_strTableName);
                                    }
                                    else
                                    {
                                        edbJournal.SetMessageTableFields_2010(ref  p_dictColVal, ref p_objTable.m_strTableName);
                                    }
                                }
                                

                                // The replace-or-alternate filing rule, applied to the static
                                // journal map.
                                if (EdbJounal.m_hshJournalMap.ContainsKey(attachmentCode))
                                {
                                    EdbJounal.m_hshJournalMap[attachmentCode] = edbJournal;
                                }
                                else
                                {
                                    m_appVariables.m_hshAlternateMap[attachmentCode] = edbJournal;
                                }

                                break;
                            case "IPM.Task":
                                // Tasks use the same create, id, setter and file sequence as the
                                // other item kinds.
                                edbTask = new EdbTask(m_appVariables);
                                edbTask.m_edbMessageOffset = p_edbMessageOffset;
                                attachmentCode = string.Empty;
                                attachmentCode = getItemID(ref p_dictColVal, "N67b0", strMailBoxId);
                                if (string.IsNullOrEmpty(attachmentCode))
                                    break;

                                edbTask.m_messageID = attachmentCode;

                                if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                {
                                    edbTask.SetMessageTableFields_2013(ref  p_dictColVal, ref p_objTable.m_strTableName, strMailBoxId);
                                }else
                                {
                                    // Only page size 0x8000 uses the _2010 setter here. This is
                                    // the opposite grouping from journals and notes, where 0x1000
                                    // and 0x2000 are singled out.
                                    if(m_appVariables.m_intPageSize == 0x8000)
                                    {
                                        edbTask.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName);
                                    }else
                                    {
                                        edbTask.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName);
                                    }
                                }
                                // The replace-or-alternate filing rule, applied to the static task
                                // map.
                                if (EdbTask.m_hshTaskMap.ContainsKey(attachmentCode))
                                {
                                    EdbTask.m_hshTaskMap[attachmentCode] = edbTask;
                                }
                                else
                                {
                                    m_appVariables.m_hshAlternateMap[attachmentCode] = edbTask;
                                }
                                break;
                            case "IPM.StickyNote":
                                // Sticky notes use the journal-style split: 0x1000 and 0x2000 use
                                // the plain setter, and every other page size uses _2010.
                                edbNote = new EdbNote(m_appVariables);
                                edbNote.m_edbMessageOffset = p_edbMessageOffset;
                                attachmentCode = string.Empty;
                                attachmentCode = getItemID(ref p_dictColVal, "N67b0", strMailBoxId);
                                if (string.IsNullOrEmpty(attachmentCode))
                                    break;

                                edbNote.m_messageID = attachmentCode;
                                if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                {
                                    edbNote.SetMessageTableFields_2013(ref  p_dictColVal, 
                                                                            ref p_objTable.m_strTableName, strMailBoxId);
                                }else
                                {
                                    if (m_appVariables.m_intPageSize == 0x1000 || m_appVariables.m_intPageSize == 0x2000)
                                    {
                                        edbNote.SetMessageTableFields(ref  p_dictColVal, ref p_objTable.m_strTableName);
                                    }
                                    else
                                    {
                                        edbNote.SetMessageTableFields_2010(ref  p_dictColVal, ref p_objTable.m_strTableName);
                                    }
                                }

                                // EdbNote keeps its map in f_hshNoteMap. An id already there is
                                // replaced; any other id goes to the alternate map.
                                if (EdbNote.f_hshNoteMap.ContainsKey(attachmentCode))
                                {
                                    EdbNote.f_hshNoteMap[attachmentCode] = edbNote;
                                }
                                else
                                {
                                    m_appVariables.m_hshAlternateMap[attachmentCode] = edbNote;
                                }
                                break;

                            default:
                                // The substring tests are case-sensitive and run in order, so the
                                // first hit wins. "IPM.Note.SMIME" becomes mail, "IPM.Activity" a
                                // journal, and "IPM.Schedule.Meeting.Request" a calendar item.
                                // ".StickyNote" does not contain ".Note", because no dot comes
                                // before "Note", so sticky notes reach their own test.
                                if (p_strType.Contains(".Note"))
                                {
                                    edbMessage = new EmailItemWorker(m_appVariables);
                                    edbMessage.m_oMail = new TORTEZA.DalvoNix.Mail();
                                    edbMessage.m_edbMessageOffset = p_edbMessageOffset;
                                    if (m_objParam != null)
                                    {
                                        edbMessage.m_oMail.SenderEmailAddress = m_objParam.strFrom;
                                        edbMessage.m_oMail.Subject = m_objParam.strSubject.Replace('\x0000', ' ');
                                    }
                                    attachmentCode = string.Empty;
                                    attachmentCode = getItemID(ref p_dictColVal, "N67b0", strMailBoxId);
                                    // This break leaves the inner switch, skipping the setter and
                                    // the map write for a row without an id.
                                    if (string.IsNullOrEmpty(attachmentCode))
                                        break;

                                    edbMessage.m_messageID = attachmentCode;

                                    if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                    {
                                        edbMessage.SetMessageTableFields(ref  p_dictColVal, ref p_objTable.m_strTableName,
                                                                              out attachmentUniqueCode, ref edbMessage.m_oMail);
                                    }
                                    else
                                    {
                                        edbMessage.strMailBoxID = strMailBoxId;
                                        edbMessage.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName,
                                                                                    out attachmentUniqueCode, ref edbMessage.m_oMail,
                                                                                    strMailBoxId);
                                    }
                                    // Same locked filing as the exact IPM.Note case, with
                                    // replacement for known ids and the alternate map for new
                                    // ones.
                                    lock (m_appVariables.lock_hshMessageMap)
                                    {
                                        try
                                        {

                                            if (!string.IsNullOrEmpty(attachmentCode))
                                            {

                                                if (m_appVariables.m_hshMessageMap.ContainsKey(attachmentCode))
                                                {
                                                    m_appVariables.m_hshMessageMap[attachmentCode] = edbMessage;
                                                }
                                                else
                                                {
                                                    m_appVariables.m_hshAlternateMap[attachmentCode] = edbMessage;

                                                }

                                            }


                                        }
                                        catch (Exception exp)
                                        {

                                        }
                                    }

                                }else if(p_strType.Contains(".StickyNote"))
                                {
                                    // Any class containing ".StickyNote" is handled like the exact
                                    // IPM.StickyNote case.
                                    edbNote = new EdbNote(m_appVariables);
                                    edbNote.m_edbMessageOffset = p_edbMessageOffset;

                                    attachmentCode = string.Empty;
                                    attachmentCode = getItemID(ref p_dictColVal, "N67b0", strMailBoxId);
                                    if (string.IsNullOrEmpty(attachmentCode))
                                        break;

                                    edbNote.m_messageID = attachmentCode;
                                    if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                    {
                                        edbNote.SetMessageTableFields_2013(ref  p_dictColVal, ref p_objTable.m_strTableName, strMailBoxId);
                                    }else
                                    {
                                        if (m_appVariables.m_intPageSize == 0x1000 || m_appVariables.m_intPageSize == 0x2000)
                                        {
                                            edbNote.SetMessageTableFields(ref  p_dictColVal, ref p_objTable.m_strTableName);
                                        }
                                        else
                                        {
                                            edbNote.SetMessageTableFields_2010(ref  p_dictColVal, ref p_objTable.m_strTableName);
                                        }
                                    }
                                   

                                    if (EdbNote.f_hshNoteMap.ContainsKey(attachmentCode))
                                    {
                                        EdbNote.f_hshNoteMap[attachmentCode] = edbNote;
                                    }
                                    else
                                    {
                                        m_appVariables.m_hshAlternateMap[attachmentCode] = edbNote;
                                    }
                                }else if(p_strType.Contains(".Task"))
                                {
                                    // Any class containing ".Task" is handled like the exact
                                    // IPM.Task case, including its page-size grouping.
                                    edbTask = new EdbTask(m_appVariables);
                                    edbTask.m_edbMessageOffset = p_edbMessageOffset;
                                    attachmentCode = string.Empty;
                                    attachmentCode = getItemID(ref p_dictColVal, "N67b0", strMailBoxId);
                                    if (string.IsNullOrEmpty(attachmentCode))
                                        break;

                                    edbTask.m_messageID = attachmentCode;

                                    if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                    {
                                        edbTask.SetMessageTableFields_2013(ref  p_dictColVal, ref p_objTable.m_strTableName, strMailBoxId);
                                    }else
                                    {
                                        if(m_appVariables.m_intPageSize == 0x8000)
                                        {
                                            edbTask.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName);
                                        }else
                                        {
                                            edbTask.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName);
                                        }
                                    }
                                    if (EdbTask.m_hshTaskMap.ContainsKey(attachmentCode))
                                    {
                                        EdbTask.m_hshTaskMap[attachmentCode] = edbTask;
                                    }
                                    else
                                    {
                                        m_appVariables.m_hshAlternateMap[attachmentCode] = edbTask;
                                    }
                                }else if(p_strType.Contains(".Journal") || p_strType.Contains(".Activity"))
                                {
                                    // Classes containing ".Journal" or ".Activity" both become
                                    // journal items.
                                    edbJournal = new EdbJounal(m_appVariables);
                                    edbJournal.m_edbMessageOffset = p_edbMessageOffset;
                                    attachmentCode = string.Empty;
                                    attachmentCode = getItemID(ref p_dictColVal, "N67b0", strMailBoxId);
                                    if (string.IsNullOrEmpty(attachmentCode))
                                        break;

                                    edbJournal.m_messageID = attachmentCode;
                                    if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                    {
                                        edbJournal.SetMessageTableFields_2013(ref  p_dictColVal,
                                                                                ref p_objTable.m_strTableName, strMailBoxId);
                                    }else
                                    {
                                        if (m_appVariables.m_intPageSize == 0x1000 || m_appVariables.m_intPageSize == 0x2000)
                                        {
                                            edbJournal.SetMessageTableFields(ref  p_dictColVal, ref p_objTable.m_strTableName);
                                        }
                                        else
                                        {
                                            edbJournal.SetMessageTableFields_2010(ref  p_dictColVal, ref p_objTable.m_strTableName);
                                        }
                                    }
                                   

                                    if (EdbJounal.m_hshJournalMap.ContainsKey(attachmentCode))
                                    {
                                        EdbJounal.m_hshJournalMap[attachmentCode] = edbJournal;
                                    }
                                    else
                                    {
                                        m_appVariables.m_hshAlternateMap[attachmentCode] = edbJournal;
                                    }
                                }else if(p_strType.Contains(".Appointment") || p_strType.Contains(".Meeting"))
                                {
                                    // Classes containing ".Appointment" or ".Meeting" become
                                    // calendar items and use the same page-size setter choice as
                                    // the exact calendar case.
                                    edbCalendar = new EdbCalendar(m_appVariables);
                                    edbCalendar.m_edbMessageOffset = p_edbMessageOffset;
                                    attachmentCode = string.Empty;
                                    attachmentCode = getItemID(ref p_dictColVal, "N67b0", strMailBoxId);
                                    if (string.IsNullOrEmpty(attachmentCode))
                                        break;
                                    edbCalendar.m_messageID = attachmentCode;
                                    if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                    {
                                        edbCalendar.SetMessageTableFields_2013(ref  p_dictColVal, ref p_objTable.m_strTableName, strMailBoxId);
                                    }else
                                    {
                                        if (m_appVariables.m_intPageSize == 0x1000)
                                        {
                                            edbCalendar.SetMessageTableFields_2003(ref  p_dictColVal, ref p_objTable.m_strTableName);
                                        }
                                        else if (m_appVariables.m_intPageSize == 0x2000)
                                        {
                                            edbCalendar.SetMessageTableFields_2007(ref  p_dictColVal, ref p_objTable.m_strTableName);
                                        }
                                        else
                                        {
                                            edbCalendar.SetMessageTableFields_2010(ref  p_dictColVal, ref p_objTable.m_strTableName);
                                        }
                                    }
                                    

                                    if (EdbCalendar.m_hshCalendarMap.ContainsKey(attachmentCode))
                                    {
                                        EdbCalendar.m_hshCalendarMap[attachmentCode] = edbCalendar;
                                    }
                                    else
                                    {
                                        m_appVariables.m_hshAlternateMap[attachmentCode] = edbCalendar;
                                    }
                                }else if(p_strType.Contains(".Contact") || p_strType.ToUpper().Contains(".DIST"))
                                {
                                    edbContact = new EdbContact(m_appVariables);
                                    edbContact.m_edbMessageOffset = p_edbMessageOffset;
                                    attachmentCode = string.Empty;
                                    attachmentCode = getItemID(ref p_dictColVal, "N67b0", strMailBoxId);
                                    if (string.IsNullOrEmpty(attachmentCode))
                                        break;

                                    edbContact.m_messageID = attachmentCode;
                                    // EXCHANGE2013 again chooses ICTDIST or ICTCONTACT from the
                                    // class. Outside that format, only the page size chooses the
                                    // setter.
                                    if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                    {
                                        if (p_strType.ToUpper() == "IPM.DISTLIST" || p_strType.ToUpper().Contains(".DIST"))
                                            edbContact.SetMessageTableFields_2013(ref p_dictColVal, strMailBoxId, TORTEZA.DalvoNix.IPMClassType.ICTDIST);
                                        else
                                            edbContact.SetMessageTableFields_2013(ref p_dictColVal, strMailBoxId, TORTEZA.DalvoNix.IPMClassType.ICTCONTACT);
                                    }else
                                    {
                                        if (m_appVariables.m_intPageSize == 0x8000)
                                        {
                                            edbContact.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName, TORTEZA.DalvoNix.IPMClassType.ICTCONTACT);
                                        }
                                        else
                                        {
                                            edbContact.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName, TORTEZA.DalvoNix.IPMClassType.ICTCONTACT);
                                        }
                                    }
                                   

                                    if (EdbContact.m_hshContactMap.ContainsKey(attachmentCode))
                                    {
                                        EdbContact.m_hshContactMap[attachmentCode] = edbContact;
                                    }
                                    else
                                    {
                                        m_appVariables.m_hshAlternateMap[attachmentCode] = edbContact;
                                    }
                                }else
                                {
                                    // A class that matches none of the tests is built as mail.
                                    // Unknown classes therefore still produce an item whenever an
                                    // id is found.
                                    edbMessage = new EmailItemWorker(m_appVariables);
                                    edbMessage.m_oMail = new TORTEZA.DalvoNix.Mail();
                                    edbMessage.m_edbMessageOffset = p_edbMessageOffset;
                                    if (m_objParam != null)
                                    {
                                        edbMessage.m_oMail.SenderEmailAddress = m_objParam.strFrom;
                                        edbMessage.m_oMail.Subject = m_objParam.strSubject.Replace('\x0000', ' ');
                                    }
                                    attachmentCode = string.Empty;
                                    attachmentCode = getItemID(ref p_dictColVal, "N67b0", strMailBoxId);
                                    if (string.IsNullOrEmpty(attachmentCode))
                                        break;

                                    edbMessage.m_messageID = attachmentCode;

                                    if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                    {
                                        edbMessage.SetMessageTableFields(ref  p_dictColVal, ref p_objTable.m_strTableName, out attachmentUniqueCode, ref edbMessage.m_oMail);
                                    }
                                    else
                                    {
                                        edbMessage.strMailBoxID = strMailBoxId;
                                        edbMessage.SetMessageTableFields_2013(ref  p_dictColVal, ref p_objTable.m_strTableName, out attachmentUniqueCode, ref edbMessage.m_oMail, strMailBoxId);
                                    }
                                    lock (m_appVariables.lock_hshMessageMap)
                                    {
                                        try
                                        {

                                            if (!string.IsNullOrEmpty(attachmentCode))
                                            {

                                                if (m_appVariables.m_hshMessageMap.ContainsKey(attachmentCode))
                                                {
                                                    m_appVariables.m_hshMessageMap[attachmentCode] = edbMessage;
                                                }
                                                else
                                                {
                                                    m_appVariables.m_hshAlternateMap[attachmentCode] = edbMessage;

                                                }

                                            }


                                        }
                                        catch (Exception exp)
                                        {

                                        }
                                    }
                                }
                                break;
                        }             
                        // Leaves the outer switch once the message-class dispatch is done.
                        break;
                    case "1-23": // Attachment
                        edbAttachment = new EdbAttachment(m_appVariables);
                        tempAttachment = new TORTEZA.DalvoNix.Attachment();
                        attachmentCode = string.Empty;
                        // Attachment ids come from the Q3f88 column through getItemID, and the
                        // lookup happens before the setter runs.
                        attachmentCode = getItemID(ref p_dictColVal, "Q3f88", strMailBoxId);
                        // Exchange 2013
                        if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                        {
                            // The setter fills tempAttachment through out, replacing the instance
                            // created just above. The fields are set even when the id later turns
                            // out to be empty.
                            edbAttachment.SetFields_2013(ref p_dictColVal, strMailBoxId, out tempAttachment);
                        }else
                        {
                            edbAttachment.SetFields(ref p_dictColVal, out tempAttachment);
                        }
                        

                        // If the id is empty, the populated attachment is not stored.
                        if (string.IsNullOrEmpty(attachmentCode))
                            break;

                        // The attachment is stored under lock_hshAttachmentMap. The indexer set
                        // replaces any attachment already filed under the same id, so a repeated
                        // id keeps the last row.
                        lock (m_appVariables.lock_hshAttachmentMap)
                        {
                            if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                            {
                                m_appVariables.m_hshAttachmentMap[attachmentCode] = tempAttachment;
                            }else
                            {
                                m_appVariables.m_hshAttachmentMap[attachmentCode] = tempAttachment;
                            }
                        }
                        break;

                    case "2k10_Attach":
                        edbAttachment = new EdbAttachment(m_appVariables);
                        tempAttachment = new TORTEZA.DalvoNix.Attachment();
                        // The 2010 setter also receives the table object itself, not just its
                        // name.
                        edbAttachment.SetFields_2010(ref p_dictColVal, p_objTable,out tempAttachment);
                        // Here the id is the raw text of the first Q674a value, not a getItemID
                        // result. A missing column or a null value skips the store without a
                        // message, while an empty string is logged as an error.
                        if (p_dictColVal.ContainsKey("Q674a"))
                        {
                            ArrayList listValue = p_dictColVal["Q674a"];

                            if (listValue != null && listValue[0] != null)
                            {
                                attachmentCode = listValue[0].ToString();
                                if (attachmentCode != "")
                                {
                                    lock (m_appVariables.lock_hshAttachmentMap)
                                    {
                                        m_appVariables.m_hshAttachmentMap[attachmentCode] = tempAttachment;
                                    }
                                }
                                else
                                {
                                    ObjectHolder.m_objLogFile.Error("Q674a is empty");
                                }
                            }
                        }

                        break;
                    case "2k10_Attach_Embedded":
                        edbAttachment = new EdbAttachment(m_appVariables);
                        tempAttachment = new TORTEZA.DalvoNix.Attachment();
                        // Embedded attachments are flagged and populated, but they are not filed
                        // in m_hshAttachmentMap by this method.
                        tempAttachment.IsEmbeded = true;
                        edbAttachment.IsEmbedded = true;
                        edbAttachment.SetFields_2010(ref p_dictColVal, p_objTable, out tempAttachment);
                        break;

                    case "2k10_OLEAttach":
                        edbAttachment = new EdbAttachment(m_appVariables);
                        tempAttachment = new TORTEZA.DalvoNix.Attachment();
                        // OLE attachments are read and stored the same way as 2k10_Attach, keyed
                        // by the first Q674a value.
                        edbAttachment.SetFields_2010(ref p_dictColVal, p_objTable,out tempAttachment);
                        if (p_dictColVal.ContainsKey("Q674a"))
                        {
                            ArrayList listValue = p_dictColVal["Q674a"];

                            if (listValue != null && listValue[0] != null)
                            {
                                attachmentCode = listValue[0].ToString();
                                if (attachmentCode != "")
                                {
                                    lock (m_appVariables.lock_hshAttachmentMap)
                                    {
                                        m_appVariables.m_hshAttachmentMap[attachmentCode] = tempAttachment;
                                    }
                                }
                                else
                                {
                                    ObjectHolder.m_objLogFile.Error("Q674a is empty");
                                }
                            }
                        }
                        break;

                    // This case, like the next four, is reached only by a table whose name equals
                    // the label exactly, because the key defaults to the table name. The id is the
                    // raw first Q3f88 value, and an empty id breaks out of the outer switch.
                    case "1-A":
                        edbAttachment = new EdbAttachment(m_appVariables);
                        tempAttachment = new TORTEZA.DalvoNix.Attachment();
                        edbAttachment.SetFields(ref p_dictColVal,out tempAttachment);
                        if (p_dictColVal.ContainsKey("Q3f88"))
                        {
                            ArrayList listValue = p_dictColVal["Q3f88"];

                            if (listValue != null && listValue[0] != null)
                            {
                                attachmentCode = listValue[0].ToString();

                                if (string.IsNullOrEmpty(attachmentCode))
                                    break;

                                lock (m_appVariables.lock_hshAttachmentMap)
                                {
                                    m_appVariables.m_hshAttachmentMap[attachmentCode] = tempAttachment;
                                }
                            }
                        }
                        break;

                    // Same as 1-A, except that an empty id simply skips the store instead of
                    // breaking early.
                    case "1-24":
                        edbAttachment = new EdbAttachment(m_appVariables);
                        tempAttachment = new TORTEZA.DalvoNix.Attachment();
                        edbAttachment.SetFields(ref p_dictColVal, out tempAttachment);
                        if (p_dictColVal.ContainsKey("Q3f88"))
                        {
                            ArrayList listValue = p_dictColVal["Q3f88"];

                            if (listValue != null && listValue[0] != null)
                            {
                                attachmentCode = listValue[0].ToString();
                                if (attachmentCode != "")
                                {
                                    lock (m_appVariables.lock_hshAttachmentMap)
                                    {
                                        m_appVariables.m_hshAttachmentMap[attachmentCode] = tempAttachment;
                                    }
                                }
                            }
                        }
                        break;

                    // Cases 1-78271C, 1-271A and 1-262271C share this shape. The row is read with
                    // SetFields and filed under the raw Q3f88 text when that text is not empty,
                    // and a missing column is logged at debug level.
                    case "1-78271C":
                        edbAttachment = new EdbAttachment(m_appVariables);
                        tempAttachment = new TORTEZA.DalvoNix.Attachment();
                        edbAttachment.SetFields(ref p_dictColVal, out tempAttachment);
                        if (p_dictColVal.ContainsKey("Q3f88"))
                        {
                            ArrayList listValue = p_dictColVal["Q3f88"];

                            if (listValue != null && listValue[0] != null)
                            {
                                attachmentCode = listValue[0].ToString();
                                if (attachmentCode != "")
                                {
                                    m_appVariables.m_hshAttachmentMap[attachmentCode] = tempAttachment;
                                }
                            }
                            listValue = null;
                        }
                        else
                        {
                            ObjectHolder.m_objLogFile.Debug("key not found for special attach");
                        }
                        edbAttachment = null;
                        break;

                    case "1-271A":
                        edbAttachment = new EdbAttachment(m_appVariables);
                        tempAttachment = new TORTEZA.DalvoNix.Attachment();
                        edbAttachment.SetFields(ref p_dictColVal, out tempAttachment);
                        if (p_dictColVal.ContainsKey("Q3f88"))
                        {
                            ArrayList listValue = p_dictColVal["Q3f88"];

                            if (listValue != null && listValue[0] != null)
                            {
                                attachmentCode = listValue[0].ToString();
                                if (attachmentCode != "")
                                {
                                    m_appVariables.m_hshAttachmentMap[attachmentCode] = tempAttachment;
                                }
                            }
                            listValue = null;
                        }
                        else
                        {
                            ObjectHolder.m_objLogFile.Debug("key not found for special attach");
                        }
                        edbAttachment = null;
                        break;

                    case "1-262271C":
                        edbAttachment = new EdbAttachment(m_appVariables);
                        tempAttachment = new TORTEZA.DalvoNix.Attachment();
                        edbAttachment.SetFields(ref p_dictColVal, out tempAttachment);
                        if (p_dictColVal.ContainsKey("Q3f88"))
                        {
                            ArrayList listValue = p_dictColVal["Q3f88"];
                            if (listValue != null && listValue[0] != null)
                            {
                                attachmentCode = listValue[0].ToString();
                                if (attachmentCode != "")
                                {
                                    m_appVariables.m_hshAttachmentMap[attachmentCode] = tempAttachment;
                                }
                            }
                            listValue = null;
                        }
                        else
                        {
                            ObjectHolder.m_objLogFile.Debug("key not found for special attach");
                        }
                        edbAttachment = null;
                        break;

                    // Name mapping rows go to a new EdbMessage, whose
                    // AddPropertyMappingToGlobalHash_2013 records them for this mailbox id. No
                    // item is created.
                    case "ExtendedPropertyNameMapping":
                        EdbMessage edbMessageHolder = new EdbMessage(m_appVariables);
                        edbMessageHolder.AddPropertyMappingToGlobalHash_2013(ref p_dictColVal, strMailBoxId);
                        break;

                    // This case is reached by every key without a label, including Message_ tables
                    // that have no mailbox id or whose mailbox has view table population set. The
                    // parent folder is found from the first Q6748 value.
                    default:
                        EdbFolder parentFolder = null;
                        string strMailboxID = null;
                        string strFolderName = string.Empty;
                        if (p_dictColVal.ContainsKey("Q6748") && p_dictColVal["Q6748"] != null)
                        {
                            ArrayList listValueFolderID = p_dictColVal["Q6748"];
                            // strMailboxID is set to the folder id itself, not a mailbox id, and
                            // only when FolderIdToMailboxMap contains that id. A non-string value
                            // would make the cast throw, which ends in the outer catch.
                            if (m_appVariables.FolderIdToMailboxMap.Contains(listValueFolderID[0]))
                                strMailboxID = (string)listValueFolderID[0];
                        }
                        if (!string.IsNullOrEmpty(strMailboxID))
                        {
                            // In a public folder scan, the folder is looked up in the first entry
                            // of hshEDBPublicFolder. Otherwise FolderIdToMailboxMap gives the
                            // mailbox key, and that mailbox's MailBoxFolders gives the folder.
                            if (m_appVariables.isPublicFolderScan)
                            {
                                parentFolder = (EdbFolder)((EDBPublicFolder)m_appVariables.hshEDBPublicFolder[0]).PublicFolders[strMailboxID];
                            }else
                            {
                                object value;
                                value = m_appVariables.FolderIdToMailboxMap[strMailboxID];
                                parentFolder = (EdbFolder)((EdbMailbox)m_appVariables.hshMailbox[value]).MailBoxFolders[strMailboxID];
                            }
                            
                        }
                        if (parentFolder != null)
                        {
                            // logCount is logged and then incremented once for each row that
                            // reaches this folder.
                            ObjectHolder.m_objLogFile.Info("FolderName =" + parentFolder.strFolderName + ", count =" + parentFolder.logCount.ToString());
                            parentFolder.logCount++;
                            if (parentFolder.strContainerClass != null)
                            {
                                ObjectHolder.m_objLogFile.Info("Container class : " + parentFolder.strContainerClass);
                                // Here the folder's container class, not the row's message class,
                                // decides the item type.
                                switch (parentFolder.strContainerClass)
                                {
                                    case "IPF.Appointment":
                                        edbCalendar = new EdbCalendar(m_appVariables);
                                        
                                        // The 0x1000 setter receives strFolderName, which is still
                                        // empty at this point; the other page sizes receive the
                                        // table name.
                                        if (m_appVariables.m_intPageSize == 0x1000)
                                        {
                                            edbCalendar.SetMessageTableFields_2003(ref  p_dictColVal, ref  strFolderName);
                                        }
                                        else if (m_appVariables.m_intPageSize == 0x2000)
                                        {
                                            edbCalendar.SetMessageTableFields_2007(ref  p_dictColVal, ref p_objTable.m_strTableName);
                                        }
                                        else
                                        {
                                            edbCalendar.SetMessageTableFields_2010(ref  p_dictColVal, ref p_objTable.m_strTableName);
                                        }

                                        // Items on this path register themselves through
                                        // AddItemToGlobalHash instead of being filed by id in this
                                        // method.
                                        edbCalendar.AddItemToGlobalHash();
                                        break;
                                    case "IPF.Contact":
                                        edbContact = new EdbContact(m_appVariables);
                                        // Under EXCHANGE2013, a new EdbMessage tagged with the
                                        // folder id is added and no contact setter runs. The other
                                        // two branches compare the format version, not the page
                                        // size.
                                        if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                        {
                                            EdbMessage contactMessage = new EdbMessage(m_appVariables);
                                            contactMessage.strFolderId = strMailboxID;
                                            contactMessage.AddItemToGlobalHash();
                                        }
                                        else if ((int)EdbEngine.FormatVersion.EXCHANGE2010 == m_appVariables.m_formatVersion)
                                            edbContact.SetMessageTableFields_2010(ref  p_dictColVal, ref strFolderName, TORTEZA.DalvoNix.IPMClassType.ICTCONTACT);
                                        else
                                            edbContact.SetMessageTableFields(ref  p_dictColVal, ref strFolderName, TORTEZA.DalvoNix.IPMClassType.ICTCONTACT);
                                        // Runs in every format, after whichever branch above ran.
                                        edbContact.AddItemToGlobalHash();
                                        break;
                                    case "IPF.StickyNote":
                                        edbNote = new EdbNote(m_appVariables);
                                        // Notes, journals and tasks on this path always use the
                                        // plain setter with the empty folder name, whatever the
                                        // page size or format.
                                        edbNote.SetMessageTableFields(ref  p_dictColVal, ref strFolderName);
                                        edbNote.AddItemToGlobalHash();
                                        break;
                                    case "IPF.Note":
                                        // IPF.Note rows become EdbMessage items tagged with the
                                        // folder id, so they can be tied to their folder.
                                        EdbMessage tempMessage = new EdbMessage(m_appVariables);
                                        tempMessage.strFolderId = strMailboxID;
                                        tempMessage.SetFields(ref p_dictColVal);
                                        tempMessage.AddItemToGlobalHash();
                                        break;
                                    case "IPF.Journal":
                                        edbJournal = new EdbJounal(m_appVariables);
                                        edbJournal.SetMessageTableFields(ref  p_dictColVal, ref strFolderName);
                                        edbJournal.AddItemToGlobalHash();
                                        break;
                                    case "IPF.Task":
                                        edbTask = new EdbTask(m_appVariables);
                                        edbTask.SetMessageTableFields(ref  p_dictColVal, ref strFolderName);
                                        edbTask.AddItemToGlobalHash();
                                        break;                                    
                                    default:
                                        // Any container class not listed above is treated like
                                        // IPF.Note.
                                        EdbMessage msgObj = new EdbMessage(m_appVariables);
                                        msgObj.strFolderId = strMailboxID;
                                        msgObj.SetFields(ref p_dictColVal);
                                        msgObj.AddItemToGlobalHash();
                                        break;
                                }
                            }else
                            {
                                ObjectHolder.m_objLogFile.Info("Container class found null..");
                                // With no container class, the row becomes an EdbMessage without a
                                // folder id.
                                EdbMessage msgObj = new EdbMessage(m_appVariables);
                                msgObj.SetFields(ref p_dictColVal);
                                msgObj.AddItemToGlobalHash();
                            }
                        }else
                        {
                            // A row with no resolvable parent folder is kept only under
                            // EXCHANGE2013, where it is filed under the mailbox id taken from the
                            // table name. In other formats nothing is built.
                            if (m_appVariables.m_formatVersion == (int) EdbEngine.FormatVersion.EXCHANGE2013)
                            {
                                EdbMessage msgObj = new EdbMessage(m_appVariables);
                                msgObj.SetFields_2013(ref p_dictColVal);
                                msgObj.AddItemToGlobalHash_2013(strMailBoxId);
                            }
                        }
                        break;
                }
                return flagCreatedSuccessfully;
            }
            catch (Exception exp)
            {
                // Any exception from the row, such as a failed cast or a missing key, is logged
                // with its message and stack trace, and the row ends with false. Map writes made
                // before the throw stay in place.
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return flagCreatedSuccessfully;
        }
    }
}
