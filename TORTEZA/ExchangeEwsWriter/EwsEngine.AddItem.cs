/*
 * Turns one item from the DalvoNix source model into an Independentsoft EWS item and stores it in
 * a destination Exchange folder. addItem picks a conversion helper by the item's runtime type
 * name, saves the result through saveItem, and fills the caller's ItemInfo with the kind, folder
 * path and subject. Mail takes a MIME route first: LoadEml writes the mail to an EML file, loads
 * it through the shared Chilkat mail object, sets source properties on the parsed message and
 * deletes the file. If that route yields nothing or the save fails, the mail is rebuilt from its
 * fields and saved again. Errors are logged rather than thrown.
 */
namespace TORTEZA.ExchangeEwsWriter
{
#region *** Using directives ***

using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using TORTEZA.Writer;
using Chilkat;
using Independentsoft.Exchange;
using Logger;
using TORTEZA.DalvoNix;

#endregion
/// <summary>
/// This class will be used to parse eml file and generate ews objects
/// </summary>
partial class EwsEngine
{
    /// <summary>
    /// Converts a generic message item to the matching EWS item and saves it to the destination folder
    /// </summary>
    /// <param name="f_tempFolderID"></param>
    /// <param name="f_genMsgItem"></param>
    /// <param name="f_itemInfo"></param>
    /// <returns></returns>
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    internal bool addItem(Independentsoft.Exchange.FolderId f_tempFolderID, GenericMessageItem f_genMsgItem
                                                            , ref TORTEZA.Writer.ItemInfo f_itemInfo)
    {
        // Only one of these locals is used per call, depending on which case of the switch
        // matches; they are declared up front so the finally block can clear them.
        Independentsoft.Exchange.Message mailMessage = null;
        Independentsoft.Exchange.Contact contact = null;
        Independentsoft.Exchange.Appointment appointment = null;
        Independentsoft.Exchange.Task task = null;
        Independentsoft.Exchange.Journal journal = null;
        Independentsoft.Exchange.DistributionList dl = null;
        Independentsoft.Exchange.Note note = null;

        // bflag reports whether LoadEml produced a message from a freshly loaded EML file, and it
        // is passed to saveItem with the mail. bStatus is the return value and stays false unless
        // a saveItem call succeeds.
        bool bflag = false;
        bool bStatus = false;

        try
        {
            #region actual method

            // With no item or no EWS service object, nothing is attempted, the method returns
            // false and f_itemInfo is left as it was.
            if (null != f_genMsgItem && m_services != null)
            {
                // The destination is kept in the field m_DestinationFolderID, so the folder passed
                // in the most recent call stays stored on the engine after this method returns.
                m_DestinationFolderID = f_tempFolderID;

                if (null != m_DestinationFolderID)
                {
                    // The switch key is the item's exact runtime type name in upper case: an item
                    // of type TORTEZA.DalvoNix.Mail gives "TORTEZA.DALVONIX.MAIL". A subclass or
                    // any type not listed matches no case, so nothing is saved and false is
                    // returned.
                    string objType = f_genMsgItem.GetType().ToString().ToUpperInvariant();
                    switch (objType)
                    {
                        case "TORTEZA.DALVONIX.MAIL":
                            Mail genericMail = f_genMsgItem as Mail;
                            // LoadEml sets bflag to true only when it writes and loads a new EML
                            // file in this call. In every other case bflag stays false, and any
                            // message it returns is set aside for one built from the mail's
                            // fields.
                            mailMessage = LoadEml(genericMail, ref bflag);
                            if (mailMessage != null && bflag)
                            {
                                // Unsent is added to the message flags before each save of a mail,
                                // on every path below.
                                mailMessage.MessageFlags.Add(MessageFlag.Unsent);
                                bStatus = saveItem(mailMessage, m_DestinationFolderID, f_genMsgItem, bflag);
                            }
                            else
                            {
                                // This is the fallback. convertGenericMessageToMessage builds the
                                // message from the mail's own fields, and saveItem receives bflag
                                // as false.
                                mailMessage = convertGenericMessageToMessage(genericMail);
                                mailMessage.MessageFlags.Add(MessageFlag.Unsent);
                                bStatus = saveItem(mailMessage, m_DestinationFolderID, f_genMsgItem, bflag);
                            }

                            // A failed save of the EML-based message gets one retry with a message
                            // rebuilt from the mail's fields. bflag is cleared first so saveItem
                            // receives false for the retry, and the final bStatus is the retry's
                            // result.
                            if (!bStatus && bflag)
                            {
                                mailMessage = null;
                                bflag = false;
                                mailMessage = convertGenericMessageToMessage(genericMail);
                                mailMessage.MessageFlags.Add(MessageFlag.Unsent);
                                bStatus = saveItem(mailMessage, m_DestinationFolderID, f_genMsgItem, bflag);
                            }

                            // ItemInfo is filled after the save whether or not it succeeded, so
                            // the caller gets the kind, folder path and subject even for a failed
                            // item.
                            f_itemInfo.Type = TORTEZA.Writer.ItemType.Mail;
                            if (genericMail != null)
                            {
                                f_itemInfo.FolderPath = genericMail.FolderPath;
                                f_itemInfo.Subject = genericMail.Subject;
                            }

                            break;

                        case "TORTEZA.DALVONIX.CONTACTITEM":
                            ContactItem contactItem = f_genMsgItem as ContactItem;
                            // The other item kinds have a single conversion and save attempt with
                            // false as saveItem's last argument; they have no fallback path.
                            contact = convertContactItemToEwsContact(contactItem);
                            bStatus = saveItem(contact, m_DestinationFolderID, f_genMsgItem, false);
                            f_itemInfo.Type = TORTEZA.Writer.ItemType.Contact;
                            if (contactItem != null)
                            {
                                f_itemInfo.FolderPath = contactItem.FoldePath;
                                f_itemInfo.Subject = contactItem.Subject;
                            }

                            break;

                        case "TORTEZA.DALVONIX.APPOINTMENTITEM":
                            AppointmentItem appointmentItem = f_genMsgItem as AppointmentItem;
                            appointment = convertCalenderItemToEwsCalender(appointmentItem);
                            bStatus = saveItem(appointment, m_DestinationFolderID, f_genMsgItem, false);
                            f_itemInfo.Type = TORTEZA.Writer.ItemType.Calendar;
                            if (appointmentItem != null)
                            {
                                f_itemInfo.FolderPath = appointmentItem.FolderPath;
                                f_itemInfo.Subject = appointmentItem.Subject;
                            }

                            break;

                        case "TORTEZA.DALVONIX.TASKITEM":
                            TaskItem taskItem = f_genMsgItem as TaskItem;
                            task = convertTaskItemToEwsTask(taskItem);
                            bStatus = saveItem(task, m_DestinationFolderID, f_genMsgItem, false);
                            f_itemInfo.Type = TORTEZA.Writer.ItemType.Task;
                            if (taskItem != null)
                            {
                                f_itemInfo.FolderPath = taskItem.FolderPath;
                                f_itemInfo.Subject = taskItem.Subject;
                            }

                            break;

                        case "TORTEZA.DALVONIX.JOURNALITEM":
                            JournalItem journalItem = f_genMsgItem as JournalItem;
                            journal = convertJournalItemToEwsJournal(journalItem);
                            bStatus = saveItem(journal, m_DestinationFolderID, f_genMsgItem, false);
                            f_itemInfo.Type = TORTEZA.Writer.ItemType.Journal;
                            if (journalItem != null)
                            {
                                f_itemInfo.FolderPath = journalItem.FolderPath;
                                f_itemInfo.Subject = journalItem.Subject;
                            }

                            break;

                        case "TORTEZA.DALVONIX.NOTEITEM":
                            NoteItem noteItems = f_genMsgItem as NoteItem;
                            note = convertNoteItemToEwsNotes(noteItems);
                            bStatus = saveItem(note, m_DestinationFolderID, f_genMsgItem, false);

                            // Unlike the other kinds, a note sets only the item type; FolderPath
                            // and Subject in f_itemInfo keep whatever values the caller passed in.
                            f_itemInfo.Type = TORTEZA.Writer.ItemType.Note;
                            break;

                        case "TORTEZA.DALVONIX.DISTLISTITEM":
                            DistListItem distlistItem = f_genMsgItem as DistListItem;
                            dl = convertDistListItemToEwsContactGroup(distlistItem);
                            bStatus = saveItem(dl, m_DestinationFolderID, f_genMsgItem, false);
                            // Distribution lists are reported to the caller as ItemType.Contact,
                            // the same kind as ordinary contacts.
                            f_itemInfo.Type = TORTEZA.Writer.ItemType.Contact;
                            if (distlistItem != null)
                            {
                                f_itemInfo.FolderPath = distlistItem.FolderPath;
                                f_itemInfo.Subject = distlistItem.Subject;
                            }

                            break;

                    }
                }
            }
                #endregion

            #region release object in finally block
        }
        catch (Exception ex)
        {
            // Any exception from conversion or saving is logged with its message and stack trace
            // and then swallowed. The method returns whatever bStatus held, which is false unless
            // a save had already succeeded.
            m_objLogFile.LogError("EwsEngine", "addItem", ex.Message);
            m_objLogFile.LogError("EwsEngine", "addItem", ex.StackTrace);
        }
        finally
        {
            // Clearing these locals and parameters only drops this method's references; the
            // caller's item and folder id and the m_DestinationFolderID field are not affected.
            f_genMsgItem = null;

            contact = null;
            appointment = null;
            dl = null;
            journal = null;
            note = null;

            f_tempFolderID = null;
        }
        #endregion
        return bStatus;
    }

    /// <summary>
    /// Builds an EWS message from the mail's EML form, then overrides or fills parts of it from the
    /// source mail's own properties. The EML is produced by f_objHelper and parsed by the shared
    /// f_objChilkatMail object, so the MIME used is whatever that object holds when GetMime is
    /// called. Recipient lists are filled only where the message has none, and the sender and
    /// several MAPI properties are forced from the source. The EML file at the mail's path is
    /// deleted in the finally block if it exists.
    /// </summary>
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    private Independentsoft.Exchange.Message LoadEml(TORTEZA.DalvoNix.Mail f_tempMail, ref bool f_bIsEMLLoaded)
    {
        Independentsoft.Exchange.Message mailMessage = null;
        string strFuncName = "LoadEml";
        // To, CC and BCC lists are split on semicolons only.
        char[] f_emailDelimiter = new char[] { ';' };
        try
        {
            // A new EML is written and loaded only when a path is set and no file exists there
            // yet. If the file already exists, or the path is empty, nothing is loaded here: the
            // message below is built from whatever MIME f_objChilkatMail already holds, and
            // f_bIsEMLLoaded keeps the value the caller passed in.
            if (!String.IsNullOrEmpty(f_tempMail.m_strEMLFilePath) && f_tempMail.m_strEMLFilePath != null && !File.Exists(f_tempMail.m_strEMLFilePath))
            {
                // convertEmailItemToEml takes the mail by ref and writes the EML to its path using
                // m_tempPath. A false result ends the method with null and the loaded flag false.
                if (f_objHelper.convertEmailItemToEml(ref f_tempMail, f_tempMail.m_strEMLFilePath, m_tempPath))
                {

                    // The Chilkat load result becomes the caller's flag. A failed load returns
                    // null before any message is built, and the finally block still deletes the
                    // file.
                    f_bIsEMLLoaded = f_objChilkatMail.LoadEml(f_tempMail.m_strEMLFilePath);
                    if (!f_bIsEMLLoaded)
                    {
                        return null;
                    }
                }
                else
                {
                    f_bIsEMLLoaded = false;
                    return null;
                }
            }
            // The message is created from the Chilkat MIME text, and the steps below only set
            // selected properties on top of it.
            mailMessage = new Independentsoft.Exchange.Message(new Independentsoft.Exchange.MimeContent(f_objChilkatMail.GetMime()));

            // The Chilkat subject is copied only when it is non-empty, so an empty parsed subject
            // leaves the message's own subject as it is.
            if (!String.IsNullOrEmpty(f_objChilkatMail.Subject))
            {
                mailMessage.Subject = f_objChilkatMail.Subject;
            }

            // Only source values 0 to 2 are mapped; anything else, including negative numbers,
            // leaves the importance the message already had. A value in range that matches none of
            // the three constants becomes Importance.None.
            if (f_tempMail.Importance >= 0 && f_tempMail.Importance < 3)
            {
                switch (f_tempMail.Importance)
                {
                    case (int)MessagingHelper.Constants.OutlookImportance.HIGH:
                        mailMessage.Importance = Importance.High;
                        break;
                    case (int)MessagingHelper.Constants.OutlookImportance.NORMAL:
                        mailMessage.Importance = Importance.Normal;
                        break;
                    case (int)MessagingHelper.Constants.OutlookImportance.LOW:
                        mailMessage.Importance = Importance.Low;
                        break;
                    default:
                        mailMessage.Importance = Importance.None;
                        break;
                }
            }

            #region modified code
            // Source recipients are added only when the message has none of that kind, so
            // recipients already on the message are not duplicated.
            if (mailMessage.ToRecipients.Count == 0 && !string.IsNullOrEmpty(f_tempMail.To))
            {
                // A semicolon list is split with empty entries dropped, so "a;b;" gives two
                // mailboxes, "a" and "b". Entries are not trimmed, so "a; b" keeps the leading
                // space on the second entry unless the regEx substitution removes it.
                if (f_tempMail.To.Contains(";"))
                {
                    string[] strTo = f_tempMail.To.Split(f_emailDelimiter, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string allEmailId in strTo)
                    {
                        string emailId = allEmailId.ToString();
                        // Null characters are stripped from each entry whenever the whole To
                        // string contains one. Every entry then passes through the class's
                        // regEx/replacement substitution before becoming a Mailbox.
                        if (f_tempMail.To.Contains("\0"))
                        {
                            emailId = allEmailId.Replace("\0", "");
                        }
                        mailMessage.ToRecipients.Add(new Independentsoft.Exchange.Mailbox(regEx.Replace(emailId, replacement)));
                    }
                }
                else if (!String.IsNullOrEmpty(f_tempMail.To))
                {
                    if (f_tempMail.To.Contains("\0"))
                    {
                        // In the single-address case the cleaned value is written back into
                        // f_tempMail.To, so the source mail itself loses its null characters; the
                        // list case leaves the source string unchanged.
                        f_tempMail.To = f_tempMail.To.Replace("\0", "");
                    }
                    mailMessage.ToRecipients.Add(new Independentsoft.Exchange.Mailbox(regEx.Replace(f_tempMail.To, replacement)));
                }
            }

            // CC follows the same rules as To: it is filled only when the message has no CC
            // recipients, split on semicolons, stripped of null characters and passed through the
            // regEx substitution.
            if (mailMessage.CcRecipients.Count == 0 && !string.IsNullOrEmpty(f_tempMail.CC))
            {
                if (f_tempMail.CC.Contains(";"))
                {
                    string[] strCC = f_tempMail.CC.Split(f_emailDelimiter, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string allEmailId in strCC)
                    {
                        string emailId = allEmailId.ToString();
                        if (f_tempMail.CC.Contains("\0"))
                        {
                            emailId = allEmailId.Replace("\0", "");
                        }
                        mailMessage.CcRecipients.Add(new Independentsoft.Exchange.Mailbox(regEx.Replace(emailId, replacement)));
                    }
                }
                else
                {
                    if (f_tempMail.CC.Contains("\0"))
                    {
                        // As with To, a single CC address is cleaned in place on the source mail.
                        f_tempMail.CC = f_tempMail.CC.Replace("\0", "");
                    }
                    mailMessage.CcRecipients.Add(new Independentsoft.Exchange.Mailbox(regEx.Replace(f_tempMail.CC, replacement)));
                }
            }


            // BCC repeats the CC logic, including the in-place cleanup of a single address.
            if (mailMessage.BccRecipients.Count == 0 && !string.IsNullOrEmpty(f_tempMail.BCC))
            {
                if (f_tempMail.BCC.Contains(";"))
                {
                    string[] strBCC = f_tempMail.BCC.Split(f_emailDelimiter, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string allEmailId in strBCC)
                    {
                        string emailId = allEmailId.ToString();
                        if (f_tempMail.BCC.Contains("\0"))
                        {
                            emailId = allEmailId.Replace("\0", "");
                        }
                        mailMessage.BccRecipients.Add(new Independentsoft.Exchange.Mailbox(regEx.Replace(emailId, replacement)));
                    }
                }
                else
                {
                    if (f_tempMail.BCC.Contains("\0"))
                    {
                        f_tempMail.BCC = f_tempMail.BCC.Replace("\0", "");
                    }
                    mailMessage.BccRecipients.Add(new Independentsoft.Exchange.Mailbox(regEx.Replace(f_tempMail.BCC, replacement)));
                }
            }

            #region Enforce FROM

            // From is created when the message has no sender, so the writes below and the default
            // at the end always have an object to set.
            if (null == mailMessage.From)
            {
                mailMessage.From = new Independentsoft.Exchange.Mailbox();
            }

            // The sender is overwritten only when the source address is non-empty and differs from
            // the current one. The whole source string, after the regEx substitution, becomes the
            // email address.
            if (mailMessage.From.EmailAddress != f_tempMail.SenderEmailAddress && !string.IsNullOrEmpty(f_tempMail.SenderEmailAddress))
            {
                mailMessage.From.EmailAddress = regEx.Replace(f_tempMail.SenderEmailAddress, replacement);
                string f_strEmailAddress = "";
                if (null != f_tempMail.SenderName)
                {
                    // A SenderName containing "CN=" is not applied, so the existing display name
                    // stays.
                    if (!f_tempMail.SenderName.Contains("CN="))
                    {
                        // When the source address has text before '<', that text is trimmed and
                        // compared with SenderName: "Sales <x>" with SenderName "Sales" gives
                        // equal text, so the name is not rewritten. With no '<', or with '<' at
                        // index 1, the compared text is empty, so any non-empty SenderName is
                        // written.
                        if (f_tempMail.SenderEmailAddress.Contains('<') && f_tempMail.SenderEmailAddress.IndexOf('<') != 1)
                        {
                            f_strEmailAddress = f_tempMail.SenderEmailAddress.Substring(0, f_tempMail.SenderEmailAddress.IndexOf('<'));
                            f_strEmailAddress = f_strEmailAddress.Trim();
                        }
                        if (f_strEmailAddress != f_tempMail.SenderName)
                        {
                            mailMessage.From.Name = regEx.Replace(f_tempMail.SenderName, replacement);
                        }
                    }
                }
            }
            #endregion

            // Sensitivity is nullable here. A null value, or a number matching none of the four
            // constants, leaves the message's sensitivity unchanged.
            if (null != f_tempMail.Sensitivity)
            {
                switch (f_tempMail.Sensitivity)
                {
                    case (int)MessagingHelper.Constants.OutlookSensitivity.NORMAL:
                        mailMessage.Sensitivity = Independentsoft.Exchange.Sensitivity.Normal;
                        break;
                    case (int)MessagingHelper.Constants.OutlookSensitivity.PERSONAL:
                        mailMessage.Sensitivity = Independentsoft.Exchange.Sensitivity.Personal;
                        break;
                    case (int)MessagingHelper.Constants.OutlookSensitivity.PRIVATE:
                        mailMessage.Sensitivity = Independentsoft.Exchange.Sensitivity.Private;
                        break;
                    case (int)MessagingHelper.Constants.OutlookSensitivity.CONFIDENTIAL:
                        mailMessage.Sensitivity = Independentsoft.Exchange.Sensitivity.Confidential;
                        break;
                }
            }
            // Categories may be separated by commas or semicolons. Each part is trimmed, empty
            // parts are skipped and the rest are appended, so "Red, Blue;;Green" adds Red, Blue
            // and Green.
            if (null != f_tempMail.Categories && f_tempMail.Categories != "")
            {
                char[] delimiterSplitChar = { ',', ';' };
                string[] strArr = f_tempMail.Categories.Split(delimiterSplitChar);
                foreach (string temp in strArr)
                {
                    string temp1 = temp.Trim();
                    if (temp1 != "")
                    {
                        temp1 = regEx.Replace(temp1, replacement);
                        mailMessage.Categories.Add(temp1);
                    }
                }
            }

            // Read state is always set from the source's UnRead flag.
            if (f_tempMail.UnRead)
            {
                mailMessage.IsRead = false;
            }
            else
            {
                mailMessage.IsRead = true;
            }

            #region Mapi Properties
            // When there is a represented sender, the cleaned address is stored in
            // PR_SENT_REPRESENTING_EMAIL_ADDRESS. When there is none, the representing address,
            // the representing name and the sender address properties are all set to empty
            // strings.
            if (!string.IsNullOrEmpty(f_tempMail.SentOnBehalfOfEmailAddress))
            {
                string tempFrom = regEx.Replace(f_tempMail.SentOnBehalfOfEmailAddress, replacement);
                mailMessage.ExtendedProperties.Add(new Independentsoft.Exchange.ExtendedProperty(Independentsoft.Exchange.MapiPropertyTag.PR_SENT_REPRESENTING_EMAIL_ADDRESS, tempFrom));
            }
            else
            {
                mailMessage.ExtendedProperties.Add(new Independentsoft.Exchange.ExtendedProperty(Independentsoft.Exchange.MapiPropertyTag.PR_SENT_REPRESENTING_EMAIL_ADDRESS, ""));
                mailMessage.ExtendedProperties.Add(new Independentsoft.Exchange.ExtendedProperty(Independentsoft.Exchange.MapiPropertyTag.PR_SENT_REPRESENTING_NAME, ""));
                mailMessage.ExtendedProperties.Add(new Independentsoft.Exchange.ExtendedProperty(Independentsoft.Exchange.MapiPropertyTag.PR_SENDER_EMAIL_ADDRESS, ""));
            }
            // DateTime.MinValue marks an unset time. The received time goes into
            // DeferredDeliveryTime as given and into the two delivery-time MAPI properties
            // converted to UTC; ToUniversalTime treats a value of unspecified kind as local time.
            if (f_tempMail.ReceivedDateTime > DateTime.MinValue)
            {
                mailMessage.DeferredDeliveryTime = f_tempMail.ReceivedDateTime;
                mailMessage.ExtendedProperties.Add(new Independentsoft.Exchange.ExtendedProperty(Independentsoft.Exchange.MapiPropertyTag.PR_DEFERRED_DELIVERY_TIME, f_tempMail.ReceivedDateTime.ToUniversalTime()));
                mailMessage.ExtendedProperties.Add(new Independentsoft.Exchange.ExtendedProperty(Independentsoft.Exchange.MapiPropertyTag.PR_MESSAGE_DELIVERY_TIME, f_tempMail.ReceivedDateTime.ToUniversalTime()));
            }
            // The raw category string, with its separators and without the regEx substitution, is
            // also kept in PR_FORM_CATEGORY.
            if (!string.IsNullOrEmpty(f_tempMail.Categories))
            {
                mailMessage.ExtendedProperties.Add(new Independentsoft.Exchange.ExtendedProperty(Independentsoft.Exchange.MapiPropertyTag.PR_FORM_CATEGORY, f_tempMail.Categories));
            }
            // The sent time is handled the same way: it is set as given on DeferredSendTime and as
            // UTC on the deferred-send and client-submit properties.
            if (f_tempMail.SentOn > DateTime.MinValue)
            {
                mailMessage.DeferredSendTime = f_tempMail.SentOn;
                mailMessage.ExtendedProperties.Add(new Independentsoft.Exchange.ExtendedProperty(Independentsoft.Exchange.MapiPropertyTag.PR_DEFERRED_SEND_TIME, f_tempMail.SentOn.ToUniversalTime()));
                mailMessage.ExtendedProperties.Add(new Independentsoft.Exchange.ExtendedProperty(Independentsoft.Exchange.MapiPropertyTag.PR_CLIENT_SUBMIT_TIME, f_tempMail.SentOn.ToUniversalTime()));

            }
            #endregion
            // The flag request text is copied whenever it is present.
            if (f_tempMail.FlagRequest != null)
                mailMessage.FlagRequest = f_tempMail.FlagRequest;
            // A zero or negative status leaves the message's flag status unchanged; a positive
            // value matching neither COMPLETE nor MARKED becomes FlagStatus.None.
            if (f_tempMail.FlagStatus > 0)
            {
                switch (f_tempMail.FlagStatus)
                {
                    case (int)MessagingHelper.Constants.FlagStatus.COMPLETE:
                        mailMessage.FlagStatus = FlagStatus.Complete;
                        break;
                    case (int)MessagingHelper.Constants.FlagStatus.MARKED:
                        mailMessage.FlagStatus = FlagStatus.Flagged;
                        break;
                    default:
                        mailMessage.FlagStatus = FlagStatus.None;
                        break;
                }
            }

            // A fixed default sender address is written when neither the MIME nor the source
            // supplied one, so a message returned from here always has a From address.
            if (String.IsNullOrEmpty(mailMessage.From.EmailAddress))
            {
                mailMessage.From.EmailAddress = "Default@default.com";
            }

            return mailMessage;
        }
        catch (Exception ex)
        {
            // Errors are logged and not rethrown, and execution falls through to return
            // mailMessage. That is null if the failure came before the message was created, and
            // otherwise the partly filled message. f_bIsEMLLoaded may already be true, so addItem
            // can still save such a message.
            m_objLogFile.LogError("EwsEngine", strFuncName, ex.Message);
            m_objLogFile.LogError("EwsEngine", strFuncName, ex.StackTrace);
        }
        finally
        {
            // The EML file is deleted on leaving, whether it was written in this call or already
            // present, so a later call for the same mail writes it again.
            if (File.Exists(f_tempMail.m_strEMLFilePath))
            {
                File.Delete(f_tempMail.m_strEMLFilePath);
            }
        }
        return mailMessage;

        #endregion
    }

    /// <summary>
    /// Builds an EWS message from the mail's EML file using its own Chilkat.Email and
    /// MailManipulator instances instead of the engine's shared helpers. It copies a smaller set of
    /// source properties onto the message: importance, sensitivity, read state, received and sent
    /// times, and flags. Recipients, sender and categories are not touched, and the EML file is not
    /// deleted. Any exception is swallowed without logging, so the result is null or a partly built
    /// message.
    /// </summary>
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    private Independentsoft.Exchange.Message LoadEmlFromFile(TORTEZA.DalvoNix.Mail f_tempMail)
    {
        Independentsoft.Exchange.Message mailMessage = null;
        Chilkat.Email email = new Chilkat.Email();
        TORTEZA.MessagingHelper.MailManipulator manipulator = new TORTEZA.MessagingHelper.MailManipulator();
        try
        {
            // The EML is written only when the file is missing, and the results of the conversion
            // and of LoadEml are not checked. A failed step therefore leaves the email empty or
            // unchanged, and the message is built from that. With an empty path nothing is loaded,
            // and the message comes from a new, empty Chilkat.Email.
            if (!String.IsNullOrEmpty(f_tempMail.m_strEMLFilePath))
            {
                if (!File.Exists(f_tempMail.m_strEMLFilePath))
                {
                    manipulator.convertEmailItemToEml(ref f_tempMail, f_tempMail.m_strEMLFilePath, m_tempPath);
                }
                email.LoadEml(f_tempMail.m_strEMLFilePath);
                string strmime = email.GetMime();
            }

            mailMessage = new Independentsoft.Exchange.Message(new Independentsoft.Exchange.MimeContent(email.GetMime()));

            // Importance, sensitivity, read state and flags below follow the same mapping rules as
            // in LoadEml.
            if (f_tempMail.Importance >= 0 && f_tempMail.Importance < 3)
            {
                switch (f_tempMail.Importance)
                {
                    case (int)MessagingHelper.Constants.OutlookImportance.HIGH:
                        mailMessage.Importance = Importance.High;
                        break;
                    case (int)MessagingHelper.Constants.OutlookImportance.NORMAL:
                        mailMessage.Importance = Importance.Normal;
                        break;
                    case (int)MessagingHelper.Constants.OutlookImportance.LOW:
                        mailMessage.Importance = Importance.Low;
                        break;
                    default:
                        mailMessage.Importance = Importance.None;
                        break;
                }
            }

            if (null != f_tempMail.Sensitivity)
            {
                switch (f_tempMail.Sensitivity)
                {
                    case (int)MessagingHelper.Constants.OutlookSensitivity.NORMAL:
                        mailMessage.Sensitivity = Independentsoft.Exchange.Sensitivity.Normal;
                        break;
                    case (int)MessagingHelper.Constants.OutlookSensitivity.PERSONAL:
                        mailMessage.Sensitivity = Independentsoft.Exchange.Sensitivity.Personal;
                        break;
                    case (int)MessagingHelper.Constants.OutlookSensitivity.PRIVATE:
                        mailMessage.Sensitivity = Independentsoft.Exchange.Sensitivity.Private;
                        break;
                    case (int)MessagingHelper.Constants.OutlookSensitivity.CONFIDENTIAL:
                        mailMessage.Sensitivity = Independentsoft.Exchange.Sensitivity.Confidential;
                        break;
                }
            }

            if (f_tempMail.UnRead)
            {
                mailMessage.IsRead = false;
            }
            else
            {
                mailMessage.IsRead = true;
            }


            // Unlike LoadEml, the received time here also sets PR_CLIENT_SUBMIT_TIME. Besides
            // DeferredSendTime, the sent time sets only PR_DEFERRED_SEND_TIME.
            if (f_tempMail.ReceivedDateTime > DateTime.MinValue)
            {
                mailMessage.DeferredDeliveryTime = f_tempMail.ReceivedDateTime;
                mailMessage.ExtendedProperties.Add(new Independentsoft.Exchange.ExtendedProperty(Independentsoft.Exchange.MapiPropertyTag.PR_DEFERRED_DELIVERY_TIME, f_tempMail.ReceivedDateTime.ToUniversalTime()));
                mailMessage.ExtendedProperties.Add(new Independentsoft.Exchange.ExtendedProperty(Independentsoft.Exchange.MapiPropertyTag.PR_MESSAGE_DELIVERY_TIME, f_tempMail.ReceivedDateTime.ToUniversalTime()));

                mailMessage.ExtendedProperties.Add(new Independentsoft.Exchange.ExtendedProperty(Independentsoft.Exchange.MapiPropertyTag.PR_CLIENT_SUBMIT_TIME, f_tempMail.ReceivedDateTime.ToUniversalTime()));
            }
            if (f_tempMail.SentOn > DateTime.MinValue)
            {
                mailMessage.DeferredSendTime = f_tempMail.SentOn;
                mailMessage.ExtendedProperties.Add(new Independentsoft.Exchange.ExtendedProperty(Independentsoft.Exchange.MapiPropertyTag.PR_DEFERRED_SEND_TIME, f_tempMail.SentOn.ToUniversalTime()));

            }

            if (f_tempMail.FlagRequest != null)
                mailMessage.FlagRequest = f_tempMail.FlagRequest;
            if (f_tempMail.FlagStatus > 0)
            {
                switch (f_tempMail.FlagStatus)
                {
                    case (int)MessagingHelper.Constants.FlagStatus.COMPLETE:
                        mailMessage.FlagStatus = FlagStatus.Complete;
                        break;
                    case (int)MessagingHelper.Constants.FlagStatus.MARKED:
                        mailMessage.FlagStatus = FlagStatus.Flagged;
                        break;
                    default:
                        mailMessage.FlagStatus = FlagStatus.None;
                        break;
                }
            }

        }
        catch (Exception)
        {
        }
        // The result is null when creating the Message failed; otherwise it is the message with
        // whatever properties were set before any exception.
        return mailMessage;
    }
}
}
