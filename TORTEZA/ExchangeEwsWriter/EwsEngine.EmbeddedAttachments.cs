/*
 * Writes embedded items from a DalvoNix message (contacts, appointments, notes, journal entries,
 * tasks, mail and distribution lists) to Exchange as item attachments through m_services, together
 * with the attachments those items carry. addEmbededAttachment picks a converter from the embedded
 * object's runtime type name and creates the item attachment under a parent item. It then walks
 * that item's own attachments: plain files are created directly under the new attachment, and
 * embedded ones are passed to addAttachment. addAttachment creates the nested item attachment and
 * calls addEmbededAttachment for each of its children, so the two methods recurse to any depth.
 * They share the field m_RetryCount, which allows one retry after a server-busy error, and both
 * log failures to m_objLogFile without rethrowing them.
 */
#region USING_DIRECTIVES

using System;
using System.Diagnostics;
using System.Threading;
using Independentsoft.Exchange;
using TORTEZA.DalvoNix;

#endregion

namespace TORTEZA.ExchangeEwsWriter
{
    internal partial class EwsEngine
    {
        #region METHODS

        /// <summary>
        /// This methods adds a child attachment to the message created. This methods performs a recursion and adds the attachments of the child message too. 
        /// The child attachment can be any sysmessaging types like contact, appointment etc.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void addEmbededAttachment(ItemId p_ItemId, TORTEZA.DalvoNix.Attachment p_attachment, AttachmentId ID)
        {
            // Reused for each plain file in the loops below, and built fresh before each use; any
            // attachment without bytes is skipped before it is touched.
            FileAttachment fileAttach = null;
            // Holds the item attachment built for the embedded object; it is assigned in each case
            // before CreateAttachment is called.
            ItemAttachment item = null;
            // Once the item attachment is created, ID names it instead of this parent.
            AttachmentId objParentID = ID;

            // Errors from the converter helpers and from m_services calls made in this method
            // reach the catch below. Errors inside addAttachment are caught and logged there
            // instead, so they never reach this catch.
            try
            {
                // The flag chooses between two paths: wrapping an embedded object as an item
                // attachment, or writing the attachment's bytes as a single file.
                if (p_attachment.IsEmbeded == true)
                {
                    // The full type name is lowercased so it can match the labels below; for
                    // example, a TORTEZA.DalvoNix.ContactItem gives
                    // "torteza.dalvonix.contactitem". A type that no case lists falls out of the
                    // switch, so nothing is created and no error is logged.
                    string m_embedType = p_attachment.EmbeddedMessage.GetType().ToString().ToLower();

                    switch (m_embedType)
                    {
                        // Contact case. The cases after it follow the same steps with their own
                        // converter: convert, wrap, name, create, then write the children.
                        case "torteza.dalvonix.contactitem":
                            {
                                ContactItem i_cont = (ContactItem)p_attachment.EmbeddedMessage;

                                // The EWS contact is built from the DalvoNix contact, and the item
                                // attachment is created from that converted object, not from the
                                // source.
                                Independentsoft.Exchange.Contact contact = convertContactItemToEwsContact(i_cont);
                                item = new ItemAttachment(contact);

                                // If the wrapped item came out without a name, a fixed placeholder
                                // is used so that the attachment still gets a name.
                                if (item.Name == null)
                                {
                                    item.Name = "No Name";
                                }

                                // ID now holds the new attachment's ID rather than the parent
                                // passed in. Every child below is created under it, and the retry
                                // check in the catch sees that an item was already created.
                                ID = m_services.CreateAttachment(item, p_ItemId);

                                // Children are written only when the converted contact and the
                                // source contact both have an attachment list; if either list is
                                // null, the contact is created without its children.
                                if (contact.Attachments != null && i_cont.Attachments != null)
                                { 
                                    foreach (TORTEZA.DalvoNix.Attachment att in i_cont.Attachments)
                                    {
                                        string fileName = att.FileName;
                                        // Plain files go straight under ID. An embedded child
                                        // becomes a nested item attachment under ID through
                                        // addAttachment, which goes on to handle that child's own
                                        // attachments.
                                        if (att != null && att.IsEmbeded == false)
                                        {
                                            // A plain attachment with no byte content is skipped,
                                            // and the loop moves to the next one.
                                            if (att.AsArray != null)
                                            {
                                                fileAttach = new FileAttachment(att.AsArray, att.FileName);
                                            }
                                            else
                                            {
                                                continue;
                                            }

                                            // The content ID is copied only when it is set, so
                                            // inline references in the item body can still find
                                            // the file.
                                            if (att.ContentID != null)
                                            {
                                                fileAttach.ContentId = att.ContentID;
                                            }

                                            // The photo flag is set only when the source marks
                                            // this file as a contact picture; otherwise the
                                            // library's default is kept.
                                            if (att.AttachmentContactPhoto == true)
                                            {
                                                fileAttach.IsContactPhoto = true;
                                            }
                                            
                                            // The file's parent is the new item attachment, given
                                            // by its ID string, not the top-level item p_ItemId.
                                            m_services.CreateAttachment(fileAttach, ID.ToString());
                                        }
                                        else
                                        {
                                            // For an embedded child, addAttachment resets
                                            // m_RetryCount to 1 before it recurses into each
                                            // grandchild.
                                            addAttachment(ID, att);
                                        }
                                    }
                                }
                            }
                            break;

                        // Appointment case: the same steps as the contact case, using the calendar
                        // converter.
                        case "torteza.dalvonix.appointmentitem":
                            {
                                TORTEZA.DalvoNix.AppointmentItem i_appt = (TORTEZA.DalvoNix.AppointmentItem)p_attachment.EmbeddedMessage;

                                Independentsoft.Exchange.Appointment appt = convertCalenderItemToEwsCalender(i_appt);
                                item = new ItemAttachment(appt);

                                if (item.Name == null)
                                {
                                    item.Name = "No Name";
                                }

                                // From here, ID names the appointment attachment, and its children
                                // are created under it.
                                ID = m_services.CreateAttachment(item, p_ItemId);

                                if (appt.Attachments != null && i_appt.Attachments != null)
                                {
                                    foreach (TORTEZA.DalvoNix.Attachment att in i_appt.Attachments)
                                    {
                                        string fileName = att.FileName;
                                        if (att != null && att.IsEmbeded == false)
                                        {
                                            if (att.AsArray != null)
                                            {
                                                fileAttach = new FileAttachment(att.AsArray, att.FileName);
                                            }
                                            else
                                            {
                                                continue;
                                            }

                                            if (att.ContentID != null)
                                            {
                                                fileAttach.ContentId = att.ContentID;
                                            }

                                            if (att.AttachmentContactPhoto == true)
                                            {
                                                fileAttach.IsContactPhoto = true;
                                            }

                                            // The file is created under the appointment attachment
                                            // and keeps its content ID and photo flag when they
                                            // are set.
                                            m_services.CreateAttachment(fileAttach, ID.ToString());
                                        }
                                        else
                                        {
                                            addAttachment(ID, att);
                                        }
                                    }
                                }
                            }
                            break;

                        // Note case: the same steps again, using the note converter.
                        case "torteza.dalvonix.noteitem":
                            {
                                NoteItem i_note = (NoteItem)p_attachment.EmbeddedMessage;

                                Independentsoft.Exchange.Note note = convertNoteItemToEwsNotes(i_note);
                                item = new ItemAttachment(note);

                                if (item.Name == null)
                                {
                                    item.Name = "No Name";
                                }

                                // After this call, ID names the note attachment that the children
                                // below hang from.
                                ID = m_services.CreateAttachment(item, p_ItemId);

                                if (note.Attachments != null && i_note.Attachments != null)
                                {
                                    foreach (TORTEZA.DalvoNix.Attachment att in i_note.Attachments)
                                    {
                                        string fileName = att.FileName;
                                        if (att != null && att.IsEmbeded == false)
                                        {
                                            if (att.AsArray != null)
                                            {
                                                fileAttach = new FileAttachment(att.AsArray, att.FileName);
                                            }
                                            else
                                            {
                                                continue;
                                            }

                                            if (att.ContentID != null)
                                            {
                                                fileAttach.ContentId = att.ContentID;
                                            }

                                            if (att.AttachmentContactPhoto == true)
                                            {
                                                fileAttach.IsContactPhoto = true;
                                            }

                                            m_services.CreateAttachment(fileAttach, ID.ToString());
                                        }
                                        else
                                        {
                                            addAttachment(ID, att);
                                        }
                                    }
                                }
                            }
                            break;

                        // Journal case: the same steps, using the journal converter.
                        case "torteza.dalvonix.journalitem":
                            {
                                TORTEZA.DalvoNix.JournalItem i_journ = (TORTEZA.DalvoNix.JournalItem)p_attachment.EmbeddedMessage;

                                Independentsoft.Exchange.Journal journal = convertJournalItemToEwsJournal(i_journ);
                                item = new ItemAttachment(journal);

                                if (item.Name == null)
                                {
                                    item.Name = "No Name";
                                }

                                // After this call, ID names the journal attachment that the
                                // children below hang from.
                                ID = m_services.CreateAttachment(item, p_ItemId);

                                if (journal.Attachments != null && i_journ.Attachments != null)
                                {
                                    foreach (TORTEZA.DalvoNix.Attachment att in i_journ.Attachments)
                                    {
                                        string fileName = att.FileName;
                                        if (att != null && att.IsEmbeded == false)
                                        {
                                            if (att.AsArray != null)
                                            {
                                                fileAttach = new FileAttachment(att.AsArray, att.FileName);
                                            }
                                            else
                                            {
                                                continue;
                                            }

                                            if (att.ContentID != null)
                                            {
                                                fileAttach.ContentId = att.ContentID;
                                            }

                                            if (att.AttachmentContactPhoto == true)
                                            {
                                                fileAttach.IsContactPhoto = true;
                                            }

                                            m_services.CreateAttachment(fileAttach, ID.ToString());
                                        }
                                        else
                                        {
                                            addAttachment(ID, att);
                                        }
                                    }
                                }
                            }
                            break;

                        // Task case: the same steps, using the task converter.
                        case "torteza.dalvonix.taskitem":
                            {
                                TORTEZA.DalvoNix.TaskItem i_task = (TORTEZA.DalvoNix.TaskItem)p_attachment.EmbeddedMessage;

                                Independentsoft.Exchange.Task task = convertTaskItemToEwsTask(i_task);
                                item = new ItemAttachment(task);

                                if (item.Name == null)
                                {
                                    item.Name = "No Name";
                                }

                                // After this call, ID names the task attachment that the children
                                // below hang from.
                                ID = m_services.CreateAttachment(item, p_ItemId);

                                if (task.Attachments != null && i_task.Attachments != null)
                                {
                                    foreach (TORTEZA.DalvoNix.Attachment att in i_task.Attachments)
                                    {
                                        string fileName = att.FileName;
                                        if (att != null && att.IsEmbeded == false)
                                        {
                                            if (att.AsArray != null)
                                            {
                                                fileAttach = new FileAttachment(att.AsArray, att.FileName);
                                            }
                                            else
                                            {
                                                continue;
                                            }

                                            if (att.ContentID != null)
                                            {
                                                fileAttach.ContentId = att.ContentID;
                                            }

                                            if (att.AttachmentContactPhoto == true)
                                            {
                                                fileAttach.IsContactPhoto = true;
                                            }

                                            m_services.CreateAttachment(fileAttach, ID.ToString());
                                        }
                                        else
                                        {
                                            addAttachment(ID, att);
                                        }
                                    }
                                }
                            }
                            break;

                        // Mail case. It differs from the others: the converted message gets a
                        // read-receipt flag, and its child files get only their content ID.
                        case "torteza.dalvonix.mail":
                            {
                                TORTEZA.DalvoNix.Mail i_mail = (TORTEZA.DalvoNix.Mail)p_attachment.EmbeddedMessage;

                                Independentsoft.Exchange.Message message = convertGenericMessageToMessage(i_mail);
                                // The read-receipt flag is added to the converted message before
                                // it is wrapped, so the flag is stored with the attachment.
                                message.MessageFlags.Add(MessageFlag.IsReadReceiptRequested);

                                item = new ItemAttachment(message);
                                if (item.Name == null)
                                {
                                    item.Name = "No Name";
                                }
                                ID = m_services.CreateAttachment(item, p_ItemId);

                                // Here only the source mail's attachment list is checked before
                                // the children are written.
                                if (i_mail.Attachments != null)
                                {
                                    foreach (TORTEZA.DalvoNix.Attachment att in i_mail.Attachments)
                                    {
                                        string fileName = att.FileName;
                                        if (att != null && att.IsEmbeded == false)
                                        {
                                            if (att.AsArray != null)
                                            {
                                                fileAttach = new FileAttachment(att.AsArray, att.FileName);
                                            }
                                            else
                                            {
                                                continue;
                                            }

                                            // The content ID is assigned even when it is null, and
                                            // the contact-photo flag is not set for mail children.
                                            fileAttach.ContentId = att.ContentID;
                                            // Like the other cases, the file's parent is the mail
                                            // attachment just created.
                                            m_services.CreateAttachment(fileAttach, ID.ToString());
                                        }
                                        else
                                        {
                                            addAttachment(ID, att);
                                        }
                                    }
                                }
                            }
                            break;

                        // Distribution list case: the converted contact group is wrapped directly,
                        // without a local variable.
                        case "torteza.dalvonix.distlistitem":
                            {
                                TORTEZA.DalvoNix.DistListItem i_dlist = (TORTEZA.DalvoNix.DistListItem)p_attachment.EmbeddedMessage;

                                item = new ItemAttachment(convertDistListItemToEwsContactGroup(i_dlist));
                                if (item.Name == null)
                                {
                                    item.Name = "No Name";
                                }
                                // After this call, ID names the contact group attachment.
                                ID = m_services.CreateAttachment(item, p_ItemId);

                                // Children are written when the source list's attachment
                                // collection is not null.
                                if (i_dlist.Attachments != null && i_dlist.Attachments != null)
                                {
                                    foreach (TORTEZA.DalvoNix.Attachment att in i_dlist.Attachments)
                                    {
                                        string fileName = att.FileName;
                                        if (att != null && att.IsEmbeded == false)
                                        {
                                            if (att.AsArray != null)
                                            {
                                                fileAttach = new FileAttachment(att.AsArray, att.FileName);
                                            }
                                            else
                                            {
                                                continue;
                                            }

                                            // As in the mail case, the content ID is copied as it
                                            // is and no photo flag is set.
                                            fileAttach.ContentId = att.ContentID;
                                            m_services.CreateAttachment(fileAttach, ID.ToString());
                                        }
                                        else
                                        {
                                            addAttachment(ID, att);
                                        }
                                    }
                                }
                            }
                            break;
                    }
                }
                else
                {
                    // For a plain file attachment the parent is the ID argument, and p_ItemId is
                    // not used. Callers that pass a null item ID rely on this branch.
                    fileAttach = new FileAttachment(p_attachment.AsArray, p_attachment.FileName);
                    // The content ID is copied as it is, null included.
                    fileAttach.ContentId = p_attachment.ContentID;
                    m_services.CreateAttachment(fileAttach, ID.ToString());
                }
            }
            catch (Exception ex)
            {
                // The message and the stack trace are logged as two separate entries under the
                // same class and method names.
                m_objLogFile.LogError("EwsEngine", "addEmbededAttachment", ex.Message);
                m_objLogFile.LogError("EwsEngine", "addEmbededAttachment", ex.StackTrace);

                string ss = new StackTrace(ex, true).GetFrame(0).GetFileLineNumber().ToString();
                // Only this exact server-busy text leads to the wait and the possible retry. Any
                // other error ends the call after logging, and whatever was created before the
                // failure stays in place.
                if (ex.Message.Contains("The server cannot service this request right now. Try again later."))
                {
                    // Waits 60000 ms, which is one minute, before deciding whether to retry. The
                    // wait happens even when the check below then refuses the retry.
                    Thread.Sleep(60000);
                    // The retry is allowed only while the counter is 1, and only when no item
                    // attachment was created yet (ID still names the parent): otherwise it and its
                    // children added so far would be created twice. The counter is raised to 2
                    // before the recursive call, so that call cannot retry again. Each top-level
                    // attempt gets at most one retry, provided the caller resets the counter to 1
                    // first, as addAttachment does for every child.
                    if (m_RetryCount == 1 && ID == objParentID)
                    {
                        // The retried call logs its own failures in its own catch, and anything
                        // that still escapes it is discarded here.
                        try
                        {
                            // The counter goes from 1 to 2, so the recursive call fails the retry
                            // check if it hits the same error.
                            m_RetryCount = m_RetryCount + 1;
                            // Writes a marker into the error log so that the retried attempt can
                            // be told apart from the first one.
                            m_objLogFile.LogError("EwsEngine", "addEmbededAttachment", "==========TRYING AGAIN=========");
                            // The retry starts over from the beginning with the same arguments.
                            addEmbededAttachment(p_ItemId, p_attachment, ID);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This methods adds a child attachment to the message created. This methods performs a recursion and adds the attachments of the child message too. 
        /// The child attachment can be any sysmessaging types like contact, appointment etc.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        AttachmentId addAttachment(AttachmentId p_attachID, TORTEZA.DalvoNix.Attachment p_objAttachment)
        {
            // Holds the nested item attachment built for the embedded object.
            ItemAttachment att = null;
            // Stays null when the type is not handled or when creation fails; the caller then
            // receives null.
            AttachmentId attachmentID = null;
            // Exceptions here are logged and swallowed; unlike addEmbededAttachment, this method
            // has no wait or retry.
            try
            {
                // Uses the same dispatch on the lowercased type name as addEmbededAttachment, but
                // only contact, appointment, mail, task and distribution list are handled. Notes,
                // journal entries and any other type create nothing and return null.
                string itemType = p_objAttachment.EmbeddedMessage.GetType().ToString().ToLower();
                switch (itemType)
                {
                    case "torteza.dalvonix.contactitem":
                        {
                            TORTEZA.DalvoNix.ContactItem cntItem = (TORTEZA.DalvoNix.ContactItem)p_objAttachment.EmbeddedMessage;

                            Independentsoft.Exchange.Contact conta = convertContactItemToEwsContact(cntItem);
                            att = new ItemAttachment(conta);
                            // The nested attachment is created under p_attachID's string form.
                            // Unlike in addEmbededAttachment, no placeholder name is set.
                            attachmentID = m_services.CreateAttachment(att, p_attachID.ToString());

                            // Every child goes through addEmbededAttachment, whether it is a plain
                            // file or another embedded item, so the nesting continues downward.
                            if (cntItem.Attachments != null)
                            {
                                foreach (TORTEZA.DalvoNix.Attachment objAttachment1 in cntItem.Attachments)
                                {
                                    // Reset before each child, so every child gets its own single
                                    // retry whatever earlier siblings used.
                                    m_RetryCount = 1;
                                    // The attachment ID is wrapped as an ItemId here. A child that
                                    // is a plain file uses attachmentID as its parent in
                                    // addEmbededAttachment, so the item ID is not needed for it.
                                    addEmbededAttachment(new ItemId(attachmentID.ToString()), objAttachment1, attachmentID);
                                }
                            }
                        }
                        break;
                    // Appointment case: the same steps, with the calendar converter.
                    case "torteza.dalvonix.appointmentitem":
                        {
                            TORTEZA.DalvoNix.AppointmentItem appointment = (TORTEZA.DalvoNix.AppointmentItem)p_objAttachment.EmbeddedMessage;

                            Independentsoft.Exchange.Appointment appoinment = convertCalenderItemToEwsCalender(appointment);
                            att = new ItemAttachment(appoinment);
                            // The appointment attachment is created under the parent attachment,
                            // and its ID becomes the parent for the children below.
                            attachmentID = m_services.CreateAttachment(att, p_attachID.ToString());

                            if (appointment.Attachments != null)
                            {
                                foreach (TORTEZA.DalvoNix.Attachment objAttachment1 in appointment.Attachments)
                                {
                                    m_RetryCount = 1;
                                    // As with contacts, the attachment ID is passed both wrapped
                                    // as an ItemId and as the parent attachment ID.
                                    addEmbededAttachment(new ItemId(attachmentID.ToString()), objAttachment1, attachmentID);
                                }
                            }
                        }
                        break;
                    // Mail case: unlike the embedded mail in addEmbededAttachment, no read-receipt
                    // flag is added here.
                    case "torteza.dalvonix.mail":
                        {
                            TORTEZA.DalvoNix.Mail RfcMsg = (TORTEZA.DalvoNix.Mail)p_objAttachment.EmbeddedMessage;

                            Independentsoft.Exchange.Message message = convertGenericMessageToMessage(RfcMsg);
                            att = new ItemAttachment(message);
                            // The message attachment's ID becomes the parent for every child
                            // below.
                            attachmentID = m_services.CreateAttachment(att, p_attachID.ToString());

                            if (RfcMsg.Attachments != null)
                            {
                                foreach (TORTEZA.DalvoNix.Attachment objAttachment1 in RfcMsg.Attachments)
                                {
                                    m_RetryCount = 1;
                                    // The same wrapping of the attachment ID into an ItemId as in
                                    // the other cases, held in a local variable first.
                                    ItemId im = new ItemId(attachmentID.ToString());
                                    addEmbededAttachment(im, objAttachment1, attachmentID);
                                }
                            }
                        }
                        break;

                    // Task case: the same steps, with the task converter.
                    case "torteza.dalvonix.taskitem":
                        {
                            TORTEZA.DalvoNix.TaskItem tsk = (TORTEZA.DalvoNix.TaskItem)p_objAttachment.EmbeddedMessage;

                            Independentsoft.Exchange.Task tasko = convertTaskItemToEwsTask(tsk);
                            att = new ItemAttachment(tasko);
                            // The task attachment's ID becomes the parent for every child below.
                            attachmentID = m_services.CreateAttachment(att, p_attachID.ToString());

                            if (tsk.Attachments != null)
                            {
                                foreach (TORTEZA.DalvoNix.Attachment objAttachment1 in tsk.Attachments)
                                {
                                    m_RetryCount = 1;
                                    addEmbededAttachment(new ItemId(attachmentID.ToString()), objAttachment1, attachmentID);
                                }
                            }
                        }
                        break;
                    // Distribution list case: the list is converted to an EWS contact group before
                    // it is wrapped.
                    case "torteza.dalvonix.distlistitem":
                        {
                            TORTEZA.DalvoNix.DistListItem tsk = (TORTEZA.DalvoNix.DistListItem)p_objAttachment.EmbeddedMessage;

                            Independentsoft.Exchange.ContactGroup conGrou = convertDistListItemToEwsContactGroup(tsk);
                            att = new ItemAttachment(conGrou);
                            // The contact group attachment's ID becomes the parent for every child
                            // below.
                            attachmentID = m_services.CreateAttachment(att, p_attachID.ToString());

                            if (tsk.Attachments != null)
                            {
                                foreach (TORTEZA.DalvoNix.Attachment objAttachment1 in tsk.Attachments)
                                {
                                    m_RetryCount = 1;
                                    // Each child of the group is sent to addEmbededAttachment
                                    // under the new group attachment.
                                    addEmbededAttachment(new ItemId(attachmentID.ToString()), objAttachment1, attachmentID);
                                }
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Logged under the name "addAttachment_2", which keeps these entries apart from
                // those of addEmbededAttachment.
                m_objLogFile.LogError("EwsEngine", "addAttachment_2", ex.Message);
                m_objLogFile.LogError("EwsEngine", "addAttachment_2", ex.StackTrace);
            }

            // Returns the ID of the nested item attachment. If a failure came after
            // CreateAttachment had succeeded, that ID is still returned. If the type was not
            // handled or creation failed, the result is null.
            return attachmentID;
        }

        #endregion
    }
}
