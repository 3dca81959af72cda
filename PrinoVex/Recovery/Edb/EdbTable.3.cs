/*
 * Turns one decoded row of a database table into a recovered object: a mailbox, folder, message
 * item, attachment or property-name mapping. The row arrives as column names mapped to value
 * lists. A routing key is derived from the table name, and for Body-, Message_ and Attachment_
 * tables also from a column value or a mailbox flag. A switch on that key picks the builder.
 * Message rows are split again by message class and filled through setters chosen by format
 * version and page size. They are then stored by item id in per-type maps or the shared alternate
 * map, or added to a global hash. Attachments go to m_hshAttachmentMap, and some mail is also
 * handed back through p_objItem.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace PrinoVex.Recovery.Edb
{
    internal partial class EdbTable 
    {
        /// <summary>
        /// Builds and records the objects for one row. In p_dictColVal only element 0 of each value
        /// list is ever read. p_strType is the message class supplied by the caller, and on the
        /// EXCHANGE2013 format the Msg path overwrites it from the row itself. p_objItem comes back
        /// non-null from only two places: the exact IPM.Note mail case when the mail has some
        /// content, and the IPF.Note/IPM.Note case of the default table path. Every other path
        /// reports its work only through the shared maps, global hashes or the setters' own side
        /// effects.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CreatePublicObject(ref EdbTable p_objTable, ref Dictionary<string, ArrayList> p_dictColVal, ref string p_strType, out TORTEZA.DalvoNix.GenericMessageItem p_objItem, EdbLogReader.LogRecordParams p_objLogRecordParams) 
        {
            bool retValue = false;
            // These locals sit at method scope because many switch sections below reuse them. Each
            // section assigns what it uses before reading it, and strItemID is reset to empty
            // before every getItemID call.
            EdbAttachment objAttach = null;
            string strItemID = "";
            EdbContact objContact = null;
            EdbCalendar objCalendar = null;
            EdbJounal objJournal = null;
            EdbNote objNote = null;
            EdbTask objTask = null;
            string strMailboxID = "";
            TORTEZA.DalvoNix.Attachment mailAttach = null;

            // An out parameter must be assigned before any return, including the early stop return
            // just below. Paths that build no returnable mail leave it at this null.
            p_objItem = null;
            // Stays empty unless the format is EXCHANGE2013. Its emptiness decides how Message_
            // tables are routed below, and it is passed as the mailbox id to every 2013 setter and
            // to the folder and name-mapping handlers.
            string strmailboxTableName = "";
            try
            {
                // The stop flag is checked once per row, before any parsing. When a stop has been
                // raised the row is skipped with nothing built and nothing stored. No later step
                // checks the flag again, so a row already past this point runs to the end.
                if (m_appVariables.isStopEventRaised)
                    return false ;
                // On the EXCHANGE2013 format the mailbox id is the part of this instance's table
                // name after its first underscore; "Message_103" gives "103", and "A_B_C" gives
                // "B_C". The name used is this object's m_strTableName, not p_objTable's. A name
                // with no underscore makes IndexOf return -1, so Substring(0) keeps the whole
                // name.
                if (m_appVariables.m_formatVersion == EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode())
                {
                    strmailboxTableName = m_strTableName.Substring(m_strTableName.IndexOf('_') + 1);
                }

                // The key starts as the table's own name, so a table not caught by the prefix
                // tests below is routed by its exact name. That is how the literal cases such as
                // "1-A", "1-24" and "1-78271C" are reached, and how unmatched names fall to the
                // default section.
                string strKey = p_objTable.m_strTableName;
                // The prefix tests run in this order and only the first match applies. Any table
                // whose name begins with Folder, not just one named Folders, is handled as a
                // folder row.
                if (p_objTable.m_strTableName.StartsWith("Folder"))
                    strKey = "Folders";
                else if (p_objTable.m_strTableName.StartsWith("Body-"))
                {
                    // Body- rows are split by the first value of column L3705. A row without that
                    // column is treated as a message.
                    if (p_dictColVal.ContainsKey("L3705"))
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Info("L3705 present");
                        // Element 0 is read and logged before any null test. An empty value list
                        // throws here, and the outer handler logs it, so such a row yields
                        // nothing.
                        ArrayList listValue = p_dictColVal["L3705"];

                        EdbEngine.ObjectHolder.m_objLogFile.Info("L3705 Value " + listValue[0]);
                        // Worked cases: "1" with the Exchange2010 page size gives 2k10_Attach,
                        // while "1" with any other page size falls through to Msg. "5" gives
                        // 2k10_Attach_Embedded and "6" gives 2k10_OLEAttach whatever the page
                        // size. A null or any other value gives Msg. The tests compare ToString
                        // output, so a number 5 and a string "5" route alike.
                        if (listValue[0] != null && listValue[0].ToString() == "1" &&
                            m_appVariables.m_intPageSize == (int)EdbEngine.FormatPageSize.Exchange2010)
                        {
                            strKey = "2k10_Attach";
                        }
                        else if (listValue[0] != null && listValue[0].ToString() == "5")
                        {
                            strKey = "2k10_Attach_Embedded";
                        }
                        else if (listValue[0] != null && listValue[0].ToString() == "6")
                        {
                            strKey = "2k10_OLEAttach";
                        }
                        else
                            strKey = "Msg";

                    }
                    else
                        strKey = "Msg";
                }
                else if (p_objTable.m_strTableName.StartsWith("Message_"))
                {
                    // strmailboxTableName is non-empty only on the EXCHANGE2013 format. On older
                    // formats a Message_ table therefore keeps its own name as key and reaches the
                    // default section of the switch, not Msg.
                    if (!String.IsNullOrEmpty(strmailboxTableName))
                    {
                        // The mailbox is looked up by the id cut from the table name. If the entry
                        // is not an EdbMailbox the as cast gives null, and the row is handled as
                        // Msg. The row is also handled as Msg when the mailbox's view-table
                        // population flag is off. With the flag on, the key stays the table name,
                        // so the row reaches the default section and is built there by folder.
                        EdbMailbox objMailbox = m_appVariables.hshMailbox[strmailboxTableName] as EdbMailbox;
                        if (objMailbox != null && objMailbox.m_isViewTablePopulation)
                        {
                            strKey = p_objTable.m_strTableName;
                        }
                        else
                            strKey = "Msg";
                    }
                }
                else if (p_objTable.m_strTableName.StartsWith("Attachment_"))
                {
                    // Attachment_ tables default to the 1-23 attachment handling. A row whose
                    // IsEmbeddedMessage value prints as true in any letter case is handled as a
                    // message instead; a boolean true prints "True", which upper-cases to "TRUE".
                    strKey = "1-23";
                    if (p_dictColVal.ContainsKey("IsEmbeddedMessage"))
                    {
                        ArrayList colList = p_dictColVal["IsEmbeddedMessage"];
                        if (colList != null && colList[0] != null && colList[0].ToString().ToUpper() == "TRUE")
                            strKey = "Msg";
                    }
                }
                else if (p_objTable.m_strTableName.StartsWith("ExtendedPropertyNameMapping_"))
                {
                    // All per-mailbox name-mapping tables share one handler. The mailbox id they
                    // belong to travels separately in strmailboxTableName.
                    strKey = "ExtendedPropertyNameMapping";
                }


                EdbEngine.ObjectHolder.m_objLogFile.Debug("strKey : " + strKey);
                // Cases are exact, case-sensitive matches on the derived key. A key matching none
                // of them lands in the default section at the end.
                switch (strKey)
                {
                    // A Mailbox row only fills a new EdbMailbox from the columns. The object is
                    // not kept or returned here, so any lasting effect comes from SetFields
                    // itself.
                    case "Mailbox":
                        EdbMailbox objMailbox1 = new EdbMailbox(m_appVariables);
                        objMailbox1.SetFields(ref p_dictColVal);
                        break;
                    // Folder rows are filled the same way and are not kept here either. SetFields
                    // receives the mailbox id, which is empty on older formats.
                    case "Folders":
                        EdbFolder objFolder = new EdbFolder(false, m_appVariables);
                        objFolder.SetFields(ref p_dictColVal, strmailboxTableName);
                        break;
                    case "Msg":
                        
                        EdbEngine.ObjectHolder.m_objLogFile.Info("Inner key : " + p_strType);
                        // On the EXCHANGE2013 format the message class is read from the row and
                        // replaces whatever the caller passed in p_strType. On older formats the
                        // caller's value is used unchanged. If the MessageClass list holds null,
                        // p_strType also stays as passed.
                        if (m_appVariables.m_formatVersion == EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode())
                        {
                            if (p_dictColVal.ContainsKey("MessageClass"))
                            {
                                ArrayList colList = p_dictColVal["MessageClass"];
                                if (colList != null && colList[0] != null)
                                {
                                    p_strType = colList[0].ToString();
                                    // Only trailing NUL characters are removed, e.g.
                                    // "IPM.Note\0\0" becomes "IPM.Note", so the exact case labels
                                    // below can match it.
                                    p_strType = p_strType.TrimEnd('\0');
                                }

                            }
                            else
                            {

                                // Without a MessageClass column the class falls back to IPM.Note.
                                // GetProperties_2013 then gets the property blob and, through its
                                // out parameter, assigns p_strType whenever it is called.
                                p_strType = "IPM.Note";
                                if (p_dictColVal.ContainsKey("PropertyBlob"))
                                {
                                    ArrayList lst = p_dictColVal["PropertyBlob"];
                                    byte[] PropertyBlob = null;
                                    if (lst[0] != null)
                                    {
                                        // A real byte array prints as "System.Byte[]", so this
                                        // test tells a byte[] value from a hex string. A hex
                                        // string is converted with HexStringToByteArray, and
                                        // GetProperties_2013 runs only when a non-null blob
                                        // results.
                                        if (lst[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                                            PropertyBlob = (byte[])lst[0];
                                        else
                                            PropertyBlob = m_appVariables.m_objHelper.HexStringToByteArray(lst[0].ToString());
                                        if (PropertyBlob != null)
                                            GetProperties_2013(PropertyBlob, strmailboxTableName, out p_strType);
                                    }
                                }
                            }

                        }
                        // Exact labels are tried first. Any other class goes to the default
                        // section, which tests substrings in a fixed order.
                        switch (p_strType)
                        {
                            case "IPM.Note":
                                //Mail
                                EmailItemWorker mailMessage = new EmailItemWorker(m_appVariables);
                                mailMessage.m_oMail = new TORTEZA.DalvoNix.Mail();
                                // When m_objParam is set, the sender address and subject are
                                // seeded from it before the row is read, with NULs in the subject
                                // turned into spaces. The field setters below may overwrite these
                                // values. A non-empty seeded value alone is enough to pass the
                                // content test at the end of this case.
                                if (m_objParam != null)
                                {
                                    (mailMessage.m_oMail as TORTEZA.DalvoNix.Mail).SenderEmailAddress = m_objParam.strFrom;
                                    (mailMessage.m_oMail as TORTEZA.DalvoNix.Mail).Subject = (m_objParam.strSubject.Replace('\0', ' '));
                                }
                                strItemID = string.Empty;
                                // The item id comes from column N67b0 through getItemID. With no
                                // id the item is dropped at this break, which leaves the inner
                                // switch and then the Msg case, so nothing is stored and p_objItem
                                // stays null.
                                strItemID = getItemID(ref p_dictColVal, "N67b0", strmailboxTableName);
                                if (String.IsNullOrEmpty(strItemID))
                                    break;

                                mailMessage.m_messageID = strItemID;
                                // Older formats go through SetMessageTableLogFields, which also
                                // receives p_objLogRecordParams. The EXCHANGE2013 branch first
                                // stores the mailbox id on the worker, then uses the 2013 setter
                                // with the same id.
                                if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                {
                                    mailMessage.SetMessageTableLogFields(ref p_dictColVal, ref p_objTable.m_strTableName, out strMailboxID, ref mailMessage.m_oMail, p_objLogRecordParams);
                                }
                                else
                                {
                                    mailMessage.strMailBoxID = strmailboxTableName;
                                    mailMessage.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName, out strMailboxID, ref mailMessage.m_oMail, strmailboxTableName);
                                }
                                // Under lock_hshMessageMap, an id already present in
                                // m_hshMessageMap has its entry replaced by this worker, and an
                                // unknown id goes to m_hshAlternateMap. Any exception inside this
                                // block is discarded, so a failed store does not stop the mail
                                // from being returned below.
                                lock (m_appVariables.lock_hshMessageMap)
                                {
                                    try
                                    {
                                        if (!string.IsNullOrEmpty(strItemID))
                                        {
                                            if (m_appVariables.m_hshMessageMap.ContainsKey(strItemID))
                                            {
                                                m_appVariables.m_hshMessageMap[strItemID] = mailMessage;
                                            }
                                            else
                                                m_appVariables.m_hshAlternateMap[strItemID] = mailMessage;
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                                // The mail is returned only if it has a recipient, sender address,
                                // sender name, body, subject or at least one attachment. For
                                // example, with m_objParam null, a row that fills none of these
                                // gives p_objItem null, even though the worker is already in one
                                // of the maps.
                                if (!String.IsNullOrEmpty(mailMessage.m_oMail.To)
                                    || !String.IsNullOrEmpty(mailMessage.m_oMail.SenderEmailAddress)
                                    || !String.IsNullOrEmpty(mailMessage.m_oMail.SenderName)
                                    || !String.IsNullOrEmpty(mailMessage.m_oMail.Body)
                                    || !String.IsNullOrEmpty(mailMessage.m_oMail.Subject)
                                    || mailMessage.m_oMail.Attachments.Count > 0)
                                {
                                    // ExtraMailProperties is set to the item id, the same key the
                                    // worker was stored under above.
                                    mailMessage.m_oMail.ExtraMailProperties = strItemID;
                                    p_objItem = mailMessage.m_oMail;
                                }
                                else
                                    p_objItem = null;
                                break;
                            case "IPM.StickyNote":
                                //NOte
                                objNote = new EdbNote(m_appVariables);
                                strItemID = string.Empty;
                                strItemID = getItemID(ref p_dictColVal, "N67b0", strmailboxTableName);
                                if (String.IsNullOrEmpty(strItemID))
                                    break;

                                objNote.m_messageID = strItemID;
                                // The format and the page size pick the setter. EXCHANGE2013 uses
                                // the 2013 setter with the mailbox id. Otherwise the Exchange2003
                                // and Exchange2007 page sizes use the base setter and any other
                                // page size uses the 2010 setter.
                                if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                {
                                    if (m_appVariables.m_intPageSize == (int)EdbEngine.FormatPageSize.Exchange2003 ||
                                        m_appVariables.m_intPageSize == (int)EdbEngine.FormatPageSize.Exchange2007)
                                        objNote.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName);
                                    else
                                        objNote.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName);
                                }
                                else
                                {
                                    objNote.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName, strmailboxTableName);
                                }
                                // Same routing as for mail: an ID already known in the type's own
                                // map replaces that entry, and an unknown ID goes to
                                // m_hshAlternateMap. These writes take the same lock as mail.
                                lock (m_appVariables.lock_hshMessageMap)
                                {
                                    if (EdbNote.f_hshNoteMap.ContainsKey(strItemID))
                                    {
                                        EdbNote.f_hshNoteMap[strItemID] = objNote;
                                    }
                                    else
                                        m_appVariables.m_hshAlternateMap[strItemID] = objNote;
                                }
                                break;
                            // IPM.DistList and IPM.Contact share one builder. The IPMClassType
                            // passed to the setter decides between a distribution list and a
                            // contact.
                            case "IPM.DistList":
                            case "IPM.Contact":
                                //Contact
                                objContact = new EdbContact(m_appVariables);
                                strItemID = string.Empty;
                                strItemID = getItemID(ref p_dictColVal, "N67b0", strmailboxTableName);
                                if (String.IsNullOrEmpty(strItemID))
                                    break;
                                objContact.m_messageID = strItemID;
                                if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                {
                                    // DistList is chosen when the upper-cased class equals
                                    // IPM.DISTLIST or contains ".DIST"; "IPM.DistList" gives
                                    // DistList and "IPM.Contact" gives Contact. Only the 2013
                                    // setter gets the mailbox id, while the older setters get the
                                    // table name.
                                    if (p_strType.ToUpper() == "IPM.DISTLIST" || p_strType.ToUpper().Contains(".DIST"))
                                        objContact.SetMessageTableFields_2013(ref p_dictColVal, strmailboxTableName, TORTEZA.DalvoNix.IPMClassType.DistList);
                                    else
                                        objContact.SetMessageTableFields_2013(ref p_dictColVal, strmailboxTableName, TORTEZA.DalvoNix.IPMClassType.Contact);
                                }
                                else if (m_appVariables.m_intPageSize == (int)EdbEngine.FormatPageSize.Exchange2010)
                                {
                                    if (p_strType.ToUpper() == "IPM.DISTLIST" || p_strType.ToUpper().Contains(".DIST"))
                                        objContact.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName, TORTEZA.DalvoNix.IPMClassType.DistList);
                                    else
                                        objContact.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName, TORTEZA.DalvoNix.IPMClassType.Contact);
                                }
                                else
                                {
                                    if (p_strType.ToUpper() == "IPM.DISTLIST" || p_strType.ToUpper().Contains(".DIST"))
                                        objContact.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName, TORTEZA.DalvoNix.IPMClassType.DistList);
                                    else
                                        objContact.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName, TORTEZA.DalvoNix.IPMClassType.Contact);
                                }
                                // Uses the same replace-or-alternate rule as mail, but against
                                // EdbContact.m_hshContactMap, a static field of the type. An
                                // unknown id goes to the shared alternate map.
                                if (EdbContact.m_hshContactMap.ContainsKey(strItemID))
                                    EdbContact.m_hshContactMap[strItemID] = objContact;
                                else
                                    m_appVariables.m_hshAlternateMap[strItemID] = objContact;
                                break;
                            case "IPM.Appointment":
                                //Calendar
                                objCalendar = new EdbCalendar(m_appVariables);
                                strItemID = string.Empty;
                                strItemID = getItemID(ref p_dictColVal, "N67b0", strmailboxTableName);

                                if (String.IsNullOrEmpty(strItemID))
                                    break;
                                objCalendar.m_messageID = strItemID;
                                if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                {
                                    // Calendars are the only type with three older setters. The
                                    // Exchange2003 and Exchange2007 page sizes each get their own,
                                    // and any other page size gets the 2010 setter.
                                    if (m_appVariables.m_intPageSize == (int)EdbEngine.FormatPageSize.Exchange2003)
                                        objCalendar.SetMessageTableFields_2003(ref p_dictColVal, ref p_objTable.m_strTableName);
                                    else if (m_appVariables.m_intPageSize == (int)EdbEngine.FormatPageSize.Exchange2007)
                                        objCalendar.SetMessageTableFields_2007(ref p_dictColVal, ref p_objTable.m_strTableName);
                                    else
                                        objCalendar.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName);
                                }
                                else
                                {
                                    objCalendar.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName, strmailboxTableName);
                                }
                                // Uses the same replace-or-alternate rule, against the static
                                // EdbCalendar.m_hshCalendarMap.
                                if (EdbCalendar.m_hshCalendarMap.ContainsKey(strItemID))
                                {
                                    EdbCalendar.m_hshCalendarMap[strItemID] = objCalendar;
                                }
                                else
                                    m_appVariables.m_hshAlternateMap[strItemID] = objCalendar;
                                break;
                            case "IPM.Journal":
                                //Journal
                                objJournal = new EdbJounal(m_appVariables);
                                strItemID = string.Empty;
                                strItemID = getItemID(ref p_dictColVal, "N67b0", strmailboxTableName);

                                if (String.IsNullOrEmpty(strItemID))
                                    break;

                                objJournal.m_messageID = strItemID;
                                // Journals choose setters the same way as notes: 2013 format, then
                                // the Exchange2003 or Exchange2007 page size for the base setter,
                                // otherwise the 2010 setter.
                                if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                {
                                    if (m_appVariables.m_intPageSize == (int)EdbEngine.FormatPageSize.Exchange2003 ||
                                        m_appVariables.m_intPageSize == (int)EdbEngine.FormatPageSize.Exchange2007)
                                        objJournal.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName);
                                    else
                                        objJournal.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName);
                                }
                                else
                                {
                                    objJournal.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName, strmailboxTableName);
                                }
                                // Uses the same replace-or-alternate rule, against the static
                                // EdbJounal.m_hshJournalMap.
                                if (EdbJounal.m_hshJournalMap.ContainsKey(strItemID))
                                {
                                    EdbJounal.m_hshJournalMap[strItemID] = objJournal;
                                }
                                else
                                    m_appVariables.m_hshAlternateMap[strItemID] = objJournal;
                                break;
                            case "IPM.Task":
                                //Task
                                objTask = new EdbTask(m_appVariables);
                                strItemID = string.Empty;
                                strItemID = getItemID(ref p_dictColVal, "N67b0", strmailboxTableName);
                                if (String.IsNullOrEmpty(strItemID))
                                    break;
                                objTask.m_messageID = strItemID;
                                if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                {
                                    // Tasks test the page size the other way round. Only the
                                    // Exchange2010 page size uses the 2010 setter, and every other
                                    // page size, including Exchange2003 and Exchange2007, uses the
                                    // base setter.
                                    if (m_appVariables.m_intPageSize == (int)EdbEngine.FormatPageSize.Exchange2010)
                                        objTask.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName);
                                    else
                                        objTask.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName);
                                }
                                else
                                    objTask.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName, strmailboxTableName);

                                // Uses the same replace-or-alternate rule, against the static
                                // EdbTask.m_hshTaskMap.
                                if (EdbTask.m_hshTaskMap.ContainsKey(strItemID))
                                {
                                    EdbTask.m_hshTaskMap[strItemID] = objTask;
                                }
                                else
                                    m_appVariables.m_hshAlternateMap[strItemID] = objTask;
                                break;
                            default:
                                // Substring tests run in this order and the first hit wins.
                                // "IPM.Note.Receipt" is mail, "IPM.Schedule.Meeting.Request" is a
                                // calendar item, "IPM.Activity" is a journal and "IPM.Post"
                                // matches nothing, so it falls to the last mail branch. ".Note"
                                // does not occur inside ".StickyNote", so sticky notes reach their
                                // own branch. Every test is case-sensitive except ".DIST".
                                if (p_strType.Contains(".Note"))
                                {
                                    //Mail
                                    mailMessage = new EmailItemWorker(m_appVariables);
                                    mailMessage.m_oMail = new TORTEZA.DalvoNix.Mail();
                                    if (m_objParam != null)
                                    {
                                        (mailMessage.m_oMail as TORTEZA.DalvoNix.Mail).SenderEmailAddress = m_objParam.strFrom;
                                        (mailMessage.m_oMail as TORTEZA.DalvoNix.Mail).Subject = (m_objParam.strSubject.Replace('\0', ' '));
                                    }
                                    strItemID = string.Empty;
                                    strItemID = getItemID(ref p_dictColVal, "N67b0", strmailboxTableName);
                                    // This break leaves only the inner switch. Control then
                                    // reaches the break that ends the Msg case, and the method
                                    // returns with nothing stored.
                                    if (String.IsNullOrEmpty(strItemID))
                                        break;

                                    mailMessage.m_messageID = strItemID;
                                    if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                    {
                                        mailMessage.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName, out strMailboxID, ref mailMessage.m_oMail);
                                    }
                                    else
                                    {
                                        mailMessage.strMailBoxID = strmailboxTableName;
                                        mailMessage.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName, out strMailboxID, ref mailMessage.m_oMail, strmailboxTableName);
                                    }
                                    lock (m_appVariables.lock_hshMessageMap)
                                    {
                                        try
                                        {
                                            if (!string.IsNullOrEmpty(strItemID))
                                            {
                                                if (m_appVariables.m_hshMessageMap.ContainsKey(strItemID))
                                                {
                                                    m_appVariables.m_hshMessageMap[strItemID] = mailMessage;
                                                }
                                                else
                                                    m_appVariables.m_hshAlternateMap[strItemID] = mailMessage;
                                            }
                                        }
                                        catch (Exception)
                                        {
                                        }
                                    }
                                }
                                else if (p_strType.Contains(".StickyNote"))
                                {
                                    //NOte
                                    objNote = new EdbNote(m_appVariables);
                                    // Uses the same setter choice and map routing as the exact
                                    // IPM.StickyNote case.
                                    strItemID = string.Empty;
                                    strItemID = getItemID(ref p_dictColVal, "N67b0", strmailboxTableName);
                                    if (String.IsNullOrEmpty(strItemID))
                                        break;
                                    objNote.m_messageID = strItemID;
                                    if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                    {
                                        if (m_appVariables.m_intPageSize == (int)EdbEngine.FormatPageSize.Exchange2003 ||
                                            m_appVariables.m_intPageSize == (int)EdbEngine.FormatPageSize.Exchange2007)
                                            objNote.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName);
                                        else
                                            objNote.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName);
                                    }
                                    else
                                    {
                                        objNote.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName, strmailboxTableName);
                                    }
                                    if (EdbNote.f_hshNoteMap.ContainsKey(strItemID))
                                    {
                                        EdbNote.f_hshNoteMap[strItemID] = objNote;
                                    }
                                    else
                                        m_appVariables.m_hshAlternateMap[strItemID] = objNote;
                                }
                                else if (p_strType.Contains(".Task"))
                                {
                                    //Task
                                    objTask = new EdbTask(m_appVariables);
                                    // Uses the same setter choice, with only the Exchange2010 page
                                    // size taking the 2010 setter, and the same map routing as the
                                    // exact IPM.Task case.
                                    strItemID = string.Empty;
                                    strItemID = getItemID(ref p_dictColVal, "N67b0", strmailboxTableName);
                                    if (String.IsNullOrEmpty(strItemID))
                                        break;

                                    objTask.m_messageID = strItemID;
                                    if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                    {
                                        if (m_appVariables.m_intPageSize == (int)EdbEngine.FormatPageSize.Exchange2010)
                                            objTask.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName);
                                        else
                                            objTask.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName);
                                    }
                                    else
                                        objTask.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName, strmailboxTableName);

                                    if (EdbTask.m_hshTaskMap.ContainsKey(strItemID))
                                    {
                                        EdbTask.m_hshTaskMap[strItemID] = objTask;
                                    }
                                    else
                                        m_appVariables.m_hshAlternateMap[strItemID] = objTask;
                                }
                                else if (p_strType.Contains(".Journal") || p_strType.Contains(".Activity"))
                                {
                                    //Journal
                                    objJournal = new EdbJounal(m_appVariables);
                                    // Reached for classes containing .Journal or .Activity. The
                                    // item is built and stored as in the exact IPM.Journal case.
                                    strItemID = string.Empty;
                                    strItemID = getItemID(ref p_dictColVal, "N67b0", strmailboxTableName);

                                    if (String.IsNullOrEmpty(strItemID))
                                        break;
                                    objJournal.m_messageID = strItemID;
                                    if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                    {
                                        if (m_appVariables.m_intPageSize == (int)EdbEngine.FormatPageSize.Exchange2003 ||
                                            m_appVariables.m_intPageSize == (int)EdbEngine.FormatPageSize.Exchange2007)
                                            objJournal.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName);
                                        else
                                            objJournal.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName);
                                    }
                                    else
                                    {
                                        objJournal.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName, strmailboxTableName);
                                    }
                                    if (EdbJounal.m_hshJournalMap.ContainsKey(strItemID))
                                    {
                                        EdbJounal.m_hshJournalMap[strItemID] = objJournal;
                                    }
                                    else
                                        m_appVariables.m_hshAlternateMap[strItemID] = objJournal;
                                }
                                else if (p_strType.Contains(".Appointment") || p_strType.Contains(".Meeting"))
                                {
                                    //Calendar
                                    objCalendar = new EdbCalendar(m_appVariables);
                                    // Reached for classes containing .Appointment or .Meeting. The
                                    // item gets the same three-way page-size choice and calendar
                                    // map routing as the exact IPM.Appointment case.
                                    strItemID = string.Empty;
                                    strItemID = getItemID(ref p_dictColVal, "N67b0", strmailboxTableName);

                                    if (String.IsNullOrEmpty(strItemID))
                                        break;
                                    objCalendar.m_messageID = strItemID;
                                    if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                    {
                                        if (m_appVariables.m_intPageSize == (int)EdbEngine.FormatPageSize.Exchange2003)
                                            objCalendar.SetMessageTableFields_2003(ref p_dictColVal, ref p_objTable.m_strTableName);
                                        else if (m_appVariables.m_intPageSize == (int)EdbEngine.FormatPageSize.Exchange2007)
                                            objCalendar.SetMessageTableFields_2007(ref p_dictColVal, ref p_objTable.m_strTableName);
                                        else
                                            objCalendar.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName);
                                    }
                                    else
                                    {
                                        objCalendar.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName, strmailboxTableName);
                                    }
                                    if (EdbCalendar.m_hshCalendarMap.ContainsKey(strItemID))
                                    {
                                        EdbCalendar.m_hshCalendarMap[strItemID] = objCalendar;
                                    }
                                    else
                                        m_appVariables.m_hshAlternateMap[strItemID] = objCalendar;
                                }
                                else if (p_strType.Contains(".Contact") || p_strType.ToUpper().Contains(".DIST"))
                                {
                                    //Contact
                                    objContact = new EdbContact(m_appVariables);
                                    // The 2013 branch still separates distribution lists. The
                                    // older setters here are always given IPMClassType.Contact, so
                                    // "IPM.DistList.Custom" on the Exchange2010 page size is
                                    // filled as a contact.
                                    strItemID = string.Empty;
                                    strItemID = getItemID(ref p_dictColVal, "N67b0", strmailboxTableName);
                                    if (String.IsNullOrEmpty(strItemID))
                                        break;
                                    objContact.m_messageID = strItemID;
                                    if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                    {
                                        if (p_strType.ToUpper() == "IPM.DISTLIST" || p_strType.ToUpper().Contains(".DIST"))
                                            objContact.SetMessageTableFields_2013(ref p_dictColVal, strmailboxTableName, TORTEZA.DalvoNix.IPMClassType.DistList);
                                        else
                                            objContact.SetMessageTableFields_2013(ref p_dictColVal, strmailboxTableName, TORTEZA.DalvoNix.IPMClassType.Contact);
                                    }
                                    else if (m_appVariables.m_intPageSize == (int)EdbEngine.FormatPageSize.Exchange2010)
                                    {
                                        objContact.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName, TORTEZA.DalvoNix.IPMClassType.Contact);
                                    }
                                    else
                                    {
                                        objContact.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName, TORTEZA.DalvoNix.IPMClassType.Contact);
                                    }
                                    if (EdbContact.m_hshContactMap.ContainsKey(strItemID))
                                        EdbContact.m_hshContactMap[strItemID] = objContact;
                                    else
                                        m_appVariables.m_hshAlternateMap[strItemID] = objContact;
                                }
                                else
                                {
                                    //Mail
                                    mailMessage = new EmailItemWorker(m_appVariables);
                                    mailMessage.m_oMail = new TORTEZA.DalvoNix.Mail();
                                    if (m_objParam != null)
                                    {
                                        (mailMessage.m_oMail as TORTEZA.DalvoNix.Mail).SenderEmailAddress = m_objParam.strFrom;
                                        (mailMessage.m_oMail as TORTEZA.DalvoNix.Mail).Subject = (m_objParam.strSubject.Replace('\0', ' '));
                                    }
                                    strItemID = string.Empty;
                                    strItemID = getItemID(ref p_dictColVal, "N67b0", strmailboxTableName);
                                    if (String.IsNullOrEmpty(strItemID))
                                        break;
                                    mailMessage.m_messageID = strItemID;
                                    if (m_appVariables.m_formatVersion != (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                    {
                                        mailMessage.SetMessageTableFields(ref p_dictColVal, ref p_objTable.m_strTableName, out strMailboxID, ref mailMessage.m_oMail);
                                    }
                                    else
                                    {
                                        mailMessage.strMailBoxID = strmailboxTableName;
                                        mailMessage.SetMessageTableFields_2013(ref p_dictColVal, ref p_objTable.m_strTableName, out strMailboxID, ref mailMessage.m_oMail, strmailboxTableName);
                                    }
                                    lock (m_appVariables.lock_hshMessageMap)
                                    {
                                        try
                                        {
                                            if (!string.IsNullOrEmpty(strItemID))
                                            {
                                                if (m_appVariables.m_hshMessageMap.ContainsKey(strItemID))
                                                {
                                                    m_appVariables.m_hshMessageMap[strItemID] = mailMessage;
                                                }
                                                else
                                                    m_appVariables.m_hshAlternateMap[strItemID] = mailMessage;
                                            }
                                        }
                                        catch (Exception)
                                        {
                                        }
                                    }
                                }
                                break;
                        }
                        break;
                    // Handles Attachment_ rows. The id comes from column Q3f88 through getItemID,
                    // and the attachment is filled even when that id is empty. It is stored only
                    // with a non-empty id, replacing any earlier attachment under the same id.
                    case "1-23":
                        objAttach = new EdbAttachment(m_appVariables);
                        // The setters below take mailAttach as an out argument, so the object they
                        // hand back, not this one, is what gets stored.
                        mailAttach = new TORTEZA.DalvoNix.Attachment();
                        strItemID = string.Empty;
                        strItemID = getItemID(ref p_dictColVal, "Q3f88", strmailboxTableName);
                        
                        if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                        {
                            objAttach.SetFields_2013(ref p_dictColVal, strmailboxTableName, out mailAttach);
                        }
                        else
                            objAttach.SetFields(ref p_dictColVal, out mailAttach);

                        if (!String.IsNullOrEmpty(strItemID))
                        {
                            lock (m_appVariables.lock_hshAttachmentMap)
                            {
                                if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                                {
                                    m_appVariables.m_hshAttachmentMap[strItemID] = mailAttach;
                                }
                                else
                                    m_appVariables.m_hshAttachmentMap[strItemID] = mailAttach;
                            }
                        }
                        break;
                    // Handles Body- rows whose L3705 value is "1" on the Exchange2010 page size.
                    // Unlike 1-23, the id is read straight from column Q674a with no getItemID
                    // call. A missing column or a null value skips the store without any log.
                    case "2k10_Attach":
                        objAttach = new EdbAttachment(m_appVariables);
                        mailAttach = new TORTEZA.DalvoNix.Attachment();
                        objAttach.SetFields_2010(ref p_dictColVal, p_objTable, out mailAttach);
                        if (p_dictColVal.ContainsKey("Q674a"))
                        {
                            ArrayList colList = p_dictColVal["Q674a"];
                            if (colList != null && colList[0] != null)
                            {
                                strItemID = colList[0].ToString();
                                // The else pairs with this if, not with the lock, so the error is
                                // logged only when the id is the empty string.
                                if (strItemID != "")
                                    lock (m_appVariables.lock_hshAttachmentMap)
                                        m_appVariables.m_hshAttachmentMap[strItemID] = mailAttach;
                                else
                                {
                                    EdbEngine.ObjectHolder.m_objLogFile.Error("Q674a is empty");
                                }
                            }
                        }
                        break;
                    // Handles L3705 value "5" rows. IsEmbedded is set on the EdbAttachment before
                    // SetFields_2010, so the setter can read it. This case stores nothing in
                    // m_hshAttachmentMap.
                    case "2k10_Attach_Embedded":
                        objAttach = new EdbAttachment(m_appVariables);
                        mailAttach = new TORTEZA.DalvoNix.Attachment();
                        mailAttach.IsEmbeded = true;
                        objAttach.IsEmbedded = true;
                        objAttach.SetFields_2010(ref p_dictColVal, p_objTable, out mailAttach);
                        break;
                    // Handles L3705 value "6" rows the same way as 2k10_Attach: an id from Q674a
                    // stores the attachment, and an empty id is logged as an error.
                    case "2k10_OLEAttach":
                        objAttach = new EdbAttachment(m_appVariables);
                        mailAttach = new TORTEZA.DalvoNix.Attachment();
                        objAttach.SetFields_2010(ref p_dictColVal, p_objTable, out mailAttach);
                        if (p_dictColVal.ContainsKey("Q674a"))
                        {
                            ArrayList colList = p_dictColVal["Q674a"];
                            if (colList != null && colList[0] != null)
                            {
                                strItemID = colList[0].ToString();
                                if (strItemID != "")
                                    lock (m_appVariables.lock_hshAttachmentMap)
                                        m_appVariables.m_hshAttachmentMap[strItemID] = mailAttach;
                                else
                                {
                                    EdbEngine.ObjectHolder.m_objLogFile.Error("Q674a is empty");
                                }
                            }
                        }
                        break;
                    // Reached only for a table named exactly "1-A". The row is filled with the
                    // base SetFields, and an empty Q3f88 value breaks out of the switch before the
                    // store.
                    case "1-A":
                        objAttach = new EdbAttachment(m_appVariables);
                        mailAttach = new TORTEZA.DalvoNix.Attachment();
                        objAttach.SetFields(ref p_dictColVal, out mailAttach);
                        if (p_dictColVal.ContainsKey("Q3f88"))
                        {
                            ArrayList colList = p_dictColVal["Q3f88"];
                            if (colList != null && colList[0] != null)
                            {
                                strItemID = colList[0].ToString();
                                if (String.IsNullOrEmpty(strItemID))
                                    break;
                                lock (m_appVariables.lock_hshAttachmentMap)
                                    m_appVariables.m_hshAttachmentMap[strItemID] = mailAttach;
                            }
                        }
                        break;
                    // Handles the exact table name "1-24" like 1-A, except that an empty id just
                    // skips the store instead of leaving the case early.
                    case "1-24":
                        objAttach = new EdbAttachment(m_appVariables);
                        mailAttach = new TORTEZA.DalvoNix.Attachment();
                        objAttach.SetFields(ref p_dictColVal, out mailAttach);
                        if (p_dictColVal.ContainsKey("Q3f88"))
                        {
                            ArrayList colList = p_dictColVal["Q3f88"];
                            if (colList != null && colList[0] != null)
                            {
                                strItemID = colList[0].ToString();
                                if (strItemID != "")
                                    lock (m_appVariables.lock_hshAttachmentMap)
                                        m_appVariables.m_hshAttachmentMap[strItemID] = mailAttach;
                            }
                        }
                        break;
                    // These three exact-name attachment cases store by "Q3f88" under
                    // lock_hshAttachmentMap, like the cases above. A missing column is only
                    // logged at debug level.
                    case "1-78271C":
                        objAttach = new EdbAttachment(m_appVariables);
                        mailAttach = new TORTEZA.DalvoNix.Attachment();
                        objAttach.SetFields(ref p_dictColVal, out mailAttach);
                        if (p_dictColVal.ContainsKey("Q3f88"))
                        {
                            ArrayList colList = p_dictColVal["Q3f88"];
                            if (colList != null && colList[0] != null)
                            {
                                strItemID = colList[0].ToString();
                                if (strItemID != "")
                                {
                                    lock (m_appVariables.lock_hshAttachmentMap)
                                        m_appVariables.m_hshAttachmentMap[strItemID] = mailAttach;
                                }
                            }
                            colList = null;
                        }
                        else
                        {
                            EdbEngine.ObjectHolder.m_objLogFile.Debug("key not found for special attach");
                        }
                        // Only the local reference is cleared. When the attachment was stored, the
                        // map still holds it.
                        objAttach = null;
                        break;
                    case "1-271A":
                        objAttach = new EdbAttachment(m_appVariables);
                        mailAttach = new TORTEZA.DalvoNix.Attachment();
                        objAttach.SetFields(ref p_dictColVal, out mailAttach);
                        if (p_dictColVal.ContainsKey("Q3f88"))
                        {
                            ArrayList colList = p_dictColVal["Q3f88"];
                            if (colList != null && colList[0] != null)
                            {
                                strItemID = colList[0].ToString();
                                if (strItemID != "")
                                {
                                    lock (m_appVariables.lock_hshAttachmentMap)
                                        m_appVariables.m_hshAttachmentMap[strItemID] = mailAttach;
                                }
                            }
                            colList = null;
                        }
                        else
                        {
                            EdbEngine.ObjectHolder.m_objLogFile.Debug("key not found for special attach");
                        }
                        objAttach = null;
                        break;
                    case "1-262271C":
                        objAttach = new EdbAttachment(m_appVariables);
                        mailAttach = new TORTEZA.DalvoNix.Attachment();
                        objAttach.SetFields(ref p_dictColVal, out mailAttach);
                        if (p_dictColVal.ContainsKey("Q3f88"))
                        {
                            ArrayList colList = p_dictColVal["Q3f88"];
                            if (colList != null && colList[0] != null)
                            {
                                strItemID = colList[0].ToString();
                                if (strItemID != "")
                                {
                                    lock (m_appVariables.lock_hshAttachmentMap)
                                        m_appVariables.m_hshAttachmentMap[strItemID] = mailAttach;
                                }
                            }
                            colList = null;
                        }
                        else
                        {
                            EdbEngine.ObjectHolder.m_objLogFile.Debug("key not found for special attach");
                        }
                        objAttach = null;
                        break;
                    // Hands the row and the mailbox id to
                    // EdbMessage.AddPropertyMappingToGlobalHash_2013. On older formats the mailbox
                    // id passed is empty.
                    case "ExtendedPropertyNameMapping":
                        EdbMessage objMappingMessage = new EdbMessage(m_appVariables);
                        objMappingMessage.AddPropertyMappingToGlobalHash_2013(ref p_dictColVal, strmailboxTableName);
                        break;
                    // Handles rows from tables without a special key. This includes Message_
                    // tables on older formats and Message_ tables whose mailbox uses view-table
                    // population.
                    default:
                        string strFolderID = null;
                        string strTestKey = "";
                        // The folder id is taken from the first Q6748 value only when
                        // FolderIdToMailboxMap already contains it. Otherwise strFolderID stays
                        // null and the items below carry no folder id.
                        if (p_dictColVal.ContainsKey("Q6748") && p_dictColVal["Q6748"] != null)
                        {
                            ArrayList lstVal = p_dictColVal["Q6748"];
                            if (m_appVariables.FolderIdToMailboxMap.Contains(lstVal[0]))
                                strFolderID = (string)lstVal[0];
                        }
                        // With a known folder id, the folder is looked up in the first
                        // public-folder set during a public-folder scan, or else through the
                        // mailbox mapped to that id. A failed cast or a null mailbox in either
                        // lookup throws, and the outer handler logs it, so no item is built for
                        // the row.
                        if (!String.IsNullOrEmpty(strFolderID))
                        {
                            object objMailBox;

                            if (m_appVariables.isPublicFolderScan)
                            {
                                EDBPublicFolder publicFolder = (EDBPublicFolder)m_appVariables.hshEDBPublicFolder[0];
                                EdbFolder folder = (EdbFolder)publicFolder.PublicFolders[strFolderID];
                            }
                            else
                            {
                                objMailBox = m_appVariables.FolderIdToMailboxMap[strFolderID];
                                EdbFolder folder = (EdbFolder)((EdbMailbox)m_appVariables.hshMailbox[objMailBox]).MailBoxFolders[strFolderID];
                            }
                        }
                        // This switch uses the caller's p_strType, which this path never rewrites.
                        // It matches exact labels only, and anything else is stored as a plain
                        // message.
                        switch (p_strType)
                        {
                            case "IPF.Note":
                            case "IPM.Note":
                                // The Mail is returned even when getItemID gives an empty id, in
                                // which case ExtraMailProperties is empty too. It is the only item
                                // this default path hands back through p_objItem.
                                strItemID = string.Empty;
                                strItemID = getItemID(ref p_dictColVal, "N67b0", strmailboxTableName);
                                TORTEZA.DalvoNix.Mail mailMessage = new TORTEZA.DalvoNix.Mail();
                                EdbMessage objMail = new EdbMessage(m_appVariables);
                                objMail.strFolderId = strFolderID;
                                objMail.SetFields(ref p_dictColVal, out mailMessage);
                                if (mailMessage != null)
                                {
                                    mailMessage.ExtraMailProperties = strItemID;
                                    p_objItem = mailMessage;
                                }
                                break;
                            case "IPF.StickyNote":
                                // Sticky notes, journals and tasks here use the base setter with
                                // an empty table key, whatever the format. The item then adds
                                // itself to its global hash, not to the id-keyed maps used on the
                                // Msg path.
                                objNote = new EdbNote(m_appVariables);
                                objNote.SetMessageTableFields(ref p_dictColVal, ref strTestKey);
                                //Add to Gloabl hash with folderwise
                                objNote.AddItemToGlobalHash();
                                break;
                            case "IPF.Contact":
                                objContact = new EdbContact(m_appVariables);
                                // Contacts here choose by format version, not page size:
                                // EXCHANGE2013 gets the 2013 setter and the folder id,
                                // EXCHANGE2010 gets the 2010 setter, and any other format gets the
                                // base setter. The last else belongs to the nested EXCHANGE2010
                                // test.
                                if (m_appVariables.m_formatVersion == EdbEngine.FormatVersion.EXCHANGE2013.GetHashCode())
                                {
                                    objContact.SetMessageTableFields_2013(ref p_dictColVal, strmailboxTableName, TORTEZA.DalvoNix.IPMClassType.Contact);
                                    objContact.strFolderId = strFolderID;
                                }
                                else
                                    if (m_appVariables.m_formatVersion == EdbEngine.FormatVersion.EXCHANGE2010.GetHashCode())
                                        objContact.SetMessageTableFields_2010(ref p_dictColVal, ref strTestKey, TORTEZA.DalvoNix.IPMClassType.Contact);
                                else
                                    objContact.SetMessageTableFields(ref p_dictColVal, ref strTestKey, TORTEZA.DalvoNix.IPMClassType.Contact);

                                objContact.AddItemToGlobalHash();
                                break;
                            case "IPF.Journal":
                                objJournal = new EdbJounal(m_appVariables);
                                objJournal.SetMessageTableFields(ref p_dictColVal, ref strTestKey);
                                //Add to Gloabl hash with folderwise
                                objJournal.AddItemToGlobalHash();
                                break;
                            case "IPF.Appointment":
                                objCalendar = new EdbCalendar(m_appVariables);
                                // Calendars choose by page size. Only the Exchange2003 setter gets
                                // the empty key, while the Exchange2007 and 2010 setters get the
                                // table name.
                                if (m_appVariables.m_intPageSize == (int)EdbEngine.FormatPageSize.Exchange2003)
                                    objCalendar.SetMessageTableFields_2003(ref p_dictColVal, ref strTestKey);
                                else if (m_appVariables.m_intPageSize == (int)EdbEngine.FormatPageSize.Exchange2007)
                                    objCalendar.SetMessageTableFields_2007(ref p_dictColVal, ref p_objTable.m_strTableName);
                                else
                                    objCalendar.SetMessageTableFields_2010(ref p_dictColVal, ref p_objTable.m_strTableName);

                                objCalendar.AddItemToGlobalHash();
                                break;
                            case "IPF.Task":
                                objTask = new EdbTask(m_appVariables);
                                objTask.SetMessageTableFields(ref p_dictColVal, ref strTestKey);
                                //Add to Gloabl hash with folderwise
                                objTask.AddItemToGlobalHash();
                                break;
                            default:
                                // Any other class is filled as a generic EdbMessage tagged with
                                // the folder id and added to the global hash. No Mail object is
                                // returned for it.
                                EdbMessage objMailMessage = new EdbMessage(m_appVariables);
                                objMailMessage.strFolderId = strFolderID;
                                objMailMessage.SetFields(ref p_dictColVal);
                                objMailMessage.AddItemToGlobalHash();
                                break;
                        }
                        break;
                }

            }
            catch (Exception ex)
            {
                // Any exception above is logged with its message and stack trace and then
                // swallowed. Every assignment to p_objItem is the last step of its path, so a row
                // that throws leaves p_objItem null.
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return retValue;
        }
    }
}
