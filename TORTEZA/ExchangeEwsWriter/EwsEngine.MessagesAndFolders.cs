/*
 * Converts the program's generic mail records into Exchange Web Services message objects and
 * resolves or registers destination folders for the EWS writer. The conversion copies sender,
 * recipients, subject, categories, body, importance, sensitivity, read state, dates, flags and
 * transport headers, cleaning most text with the class's shared regEx/replacement pair. Folder
 * lookups and the conversion log through one static logger, and the folder methods keep their
 * results in static and instance state: m_DestinationFolderID and the m_objFolderColl path-to-id
 * map. m_services must be connected before GetCurrentFolderID runs, because both its lookup and
 * its fallback search go through it.
 */
using System;
using System.IO;
using System.Collections;
using Logger;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using TORTEZA.DalvoNix;
using Message = Independentsoft.Exchange.Message;
using System.DirectoryServices;
using MessagingHelper = TORTEZA.MessagingHelper;
using Independentsoft.Exchange;
using Chilkat;
using System.Runtime.InteropServices;

namespace TORTEZA.ExchangeEwsWriter
{
    internal partial class EwsEngine
    {
        /// <summary>
        /// Runs once per process and puts the shared static state in its starting form: no folder
        /// ids, index zero, no service or response objects, and a fresh logger that every method in
        /// this file writes errors to.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static EwsEngine()
        {
            m_DestinationFolderID = null;
            m_currentFolderId = null;
            m_tempFolderID = null;
            m_Index = 0;
            m_repeatAppintment = false;
            // This single logger instance is shared by all EwsEngine objects because the field is
            // static.
            m_objLogFile = new ExceptionLogger("");
            m_services = null;
            m_TZresponse = null;
        }

        /// <summary>
        /// Builds an EWS Message from a generic mail record, filling each property only when the
        /// source value is present and valid. A null record gives back an empty message whose From
        /// mailbox exists but has no address. Any exception is logged and the message built up to
        /// that point is still returned, so callers may get a partly filled message.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private Message convertGenericMessageToMessage(TORTEZA.DalvoNix.Mail p_tempMail)
        {
            Message tempMessage = new Message();
            EmailAddress mapiName = new EmailAddress();
            Category tempCategory = new Category();
            // From is created up front so the sender branches below can set its address and name
            // without a null check.
            tempMessage.From = new Independentsoft.Exchange.Mailbox();
            string sByteString = "";
            // Recipient lists are split on semicolons only; commas inside a list stay part of one
            // address.
            Char[] addressSplitter = { ';' };
            if (p_tempMail != null)
            {
                try
                {
                    // A non-empty sender address is cleaned and used as is when it contains '@';
                    // otherwise a fixed domain is appended so EWS accepts it.
                    if (p_tempMail.SenderEmailAddress != null && p_tempMail.SenderEmailAddress != "")
                    {
                        string address = "";
                        if (p_tempMail.SenderEmailAddress.Contains("<"))
                        {
                            
                            if (p_tempMail.SenderEmailAddress.IndexOf("<") != -1)
                            {
                                address = p_tempMail.SenderEmailAddress.Substring(p_tempMail.SenderEmailAddress.IndexOf("<") + 1, p_tempMail.SenderEmailAddress.Length - (p_tempMail.SenderEmailAddress.IndexOf("<") + 2));
                                mapiName.Address = regEx.Replace(address, replacement);
                            }                                                            
                        }
                        else
                        {
                            mapiName.Address = regEx.Replace(p_tempMail.SenderEmailAddress, replacement);
                        }
                        // Embedded NUL characters are removed before the '@' test, so they cannot
                        // end up in the stored address.
                        if (mapiName.Address.Contains("\0"))
                        {
                            mapiName.Address = mapiName.Address.Replace("\0", "");
                        }
                        // With no '@', the whole cleaned sender string also becomes the display
                        // name, so the sender stays recognisable after the domain is added.
                        if (!mapiName.Address.Contains("@"))
                        {
                            tempMessage.From.EmailAddress = mapiName.Address + "@default.com";
                            string fName = regEx.Replace(p_tempMail.SenderEmailAddress, replacement);
                            tempMessage.From.Name = fName.Replace("\0", "");
                        }
                        else
                        {
                            tempMessage.From.EmailAddress = mapiName.Address;
                            
                            // The display name is set here only when SenderName has text; the
                            // check further down fills it later if it is still null.
                            if (!string.IsNullOrEmpty(p_tempMail.SenderName))
                                tempMessage.From.Name = regEx.Replace(p_tempMail.SenderName, replacement);
                        }
                    }
                    else if (p_tempMail.SenderEmailAddress == "")
                    {
                        // An empty sender address gives just the fixed domain after '@'. A null
                        // address skips both branches, and the final check fills in a default.
                        mapiName.Address = p_tempMail.SenderEmailAddress;
                        tempMessage.From.EmailAddress = mapiName.Address + "@default.com";
                    }

                    // To is rewritten on the source record itself: NUL characters and double
                    // quotes are stripped before it is split.
                    if (p_tempMail.To != null && p_tempMail.To != "")
                    {
                        if (p_tempMail.To.Contains("\0"))
                        {
                            p_tempMail.To = p_tempMail.To.Replace("\0", "");
                        }
                        if (p_tempMail.To.Contains("\""))
                        {
                            p_tempMail.To = p_tempMail.To.Replace("\"", "");
                        }
                        // With a semicolon, each non-empty piece becomes its own recipient.
                        // Without one, the whole string is one recipient.
                        if (p_tempMail.To.Contains(";"))
                        {
                            foreach (string strTo in p_tempMail.To.Split(addressSplitter, StringSplitOptions.RemoveEmptyEntries))
                            {
                                tempMessage.ToRecipients.Add(new Independentsoft.Exchange.Mailbox(regEx.Replace(strTo, replacement)));
                            }
                        }
                        else if (!string.IsNullOrEmpty(p_tempMail.To))
                        {
                            tempMessage.ToRecipients.Add(new Independentsoft.Exchange.Mailbox(regEx.Replace(p_tempMail.To, replacement)));
                        }
                    }
                    // CC gets the same cleanup and splitting as To.
                    if (p_tempMail.CC != null && p_tempMail.CC != "")
                    {
                        if (p_tempMail.CC.Contains("\0"))
                        {
                            p_tempMail.CC = p_tempMail.CC.Replace("\0", "");
                        }
                        if (p_tempMail.CC.Contains("\""))
                        {
                            p_tempMail.CC = p_tempMail.CC.Replace("\"", "");
                        }
                        if (p_tempMail.CC.Contains(";"))
                        {
                            foreach (string strCc in p_tempMail.CC.Split(addressSplitter, StringSplitOptions.RemoveEmptyEntries))
                            {
                                tempMessage.CcRecipients.Add(new Independentsoft.Exchange.Mailbox(regEx.Replace(strCc, replacement)));
                            }
                        }
                        else if (!string.IsNullOrEmpty(p_tempMail.CC))
                        {
                            tempMessage.CcRecipients.Add(new Independentsoft.Exchange.Mailbox(regEx.Replace(p_tempMail.CC, replacement)));
                        }
                    }

                    // BCC has NUL characters removed, but double quotes are kept, unlike To and
                    // CC.
                    if (p_tempMail.BCC != null && p_tempMail.BCC != "")
                    {
                        if (p_tempMail.BCC.Contains("\0"))
                        {
                            p_tempMail.BCC = p_tempMail.BCC.Replace("\0", "");
                        }
                        if (p_tempMail.BCC.Contains(";"))
                        {
                            foreach (string strBcc in p_tempMail.BCC.Split(addressSplitter, StringSplitOptions.RemoveEmptyEntries))
                            {
                                tempMessage.BccRecipients.Add(new Independentsoft.Exchange.Mailbox(regEx.Replace(strBcc, replacement)));
                            }
                        }
                        else
                        {
                            tempMessage.BccRecipients.Add(new Independentsoft.Exchange.Mailbox(regEx.Replace(p_tempMail.BCC, replacement)));
                        }
                    }

                    // Subject is copied only when it is non-empty and then cleaned with the shared
                    // pattern.
                    if (p_tempMail.Subject != null && p_tempMail.Subject != "")
                    {
                        tempMessage.Subject = p_tempMail.Subject;
                        tempMessage.Subject = regEx.Replace(tempMessage.Subject, replacement);
                    }
                    // Fills the sender name only when none was set above, and cleans it with an
                    // empty replacement rather than the shared replacement value.
                    if (p_tempMail.SenderName != null && tempMessage.From.Name == null)
                    {
                        mapiName.Name = regEx.Replace(p_tempMail.SenderName, "");

                        tempMessage.From.Name = mapiName.Name;
                    }
                    // Categories may be separated by commas or semicolons. Each piece is trimmed,
                    // blanks are skipped, and the rest are cleaned. For "Work; ,Home" this adds
                    // "Work" and "Home".
                    if (p_tempMail.Categories != null && p_tempMail.Categories != "")
                    {
                        char[] delimiterChars = { ',', ';' };

                        string[] TempCategories = p_tempMail.Categories.Split(delimiterChars);
                        foreach (string s in TempCategories)
                        {
                            string trimmed = s.Trim();
                            if (trimmed != "")
                            {
                                trimmed = regEx.Replace(trimmed, replacement);
                                tempMessage.Categories.Add(trimmed);
                            }
                        }
                    }

                    // Body priority: an HTML body first, then RTF, then plain text, then raw HTML
                    // bytes. Only the first source present is used.
                    if (p_tempMail.HTMLBody != null)
                    {
                        if (p_tempMail.HTMLBody != null)
                        {
                            // When raw HTML bytes exist they are decoded and used instead of the
                            // HTMLBody string. The mail's code page is used if it is positive,
                            // otherwise the system default encoding.
                            if (p_tempMail.ByteArrHtmlBody != null)
                            {
                                byte[] htmlBodyArray = p_tempMail.ByteArrHtmlBody;

                                if (p_tempMail.InternetCodepage > 0)
                                    sByteString = System.Text.Encoding.GetEncoding(p_tempMail.InternetCodepage).GetString(htmlBodyArray);
                                else
                                    sByteString = System.Text.Encoding.Default.GetString(htmlBodyArray);

                                tempMessage.Body = new Body(regEx.Replace(sByteString, replacement), BodyType.HTML);
                            }
                            else
                            {
                                
                                tempMessage.Body = new Body(regEx.Replace(p_tempMail.HTMLBody, replacement), BodyType.HTML);
                            }
                        }
                    }
                    else if (p_tempMail.RTFBody != null)
                    {
                        // The RTF is converted to HTML by ConvertRtfToHtml first. A null result
                        // falls back to the Aspose-based converter in MailManipulator.
                        if (p_tempMail.RTFBody != null && p_tempMail.RTFBody != "" && tempMessage.Body == null)
                        {
                            bool ConvertToHTMLFailed = false;
                            String HTMLBody = ConvertRtfToHtml(p_tempMail.RTFBody, out ConvertToHTMLFailed);
                            if (HTMLBody == null)
                            {
                                // The flag is cleared before the second converter runs, so only
                                // that converter's result decides whether conversion failed.
                                ConvertToHTMLFailed = false;
                                HTMLBody = new MessagingHelper.MailManipulator().Convert_RTF_to_HTML_UsingAspose(p_tempMail.RTFBody);
                                if (string.IsNullOrEmpty(HTMLBody))
                                {
                                    ConvertToHTMLFailed = true;
                                }
                            }

                            // A usable HTML result becomes the body. Otherwise the RTF is loaded
                            // into a RichTextBox and its plain text is stored.
                            if (!ConvertToHTMLFailed && !string.IsNullOrEmpty(HTMLBody))
                            {                                
                                tempMessage.Body = new Body(HTMLBody, BodyType.HTML);
                            }
                            else
                            {
                                // The RichTextBox is used only to extract text and is disposed
                                // right after, though an exception from the Rtf setter would skip
                                // the dispose.
                                RichTextBox rich = new RichTextBox();
                                rich.Rtf = p_tempMail.RTFBody;
                                tempMessage.Body = new Body(rich.Text, BodyType.HTML);
                                rich.Dispose();
                            }
                        }
                    }
                    else if (p_tempMail.Body != null && p_tempMail.Body != "")
                    {
                        // Plain text is cleaned with the shared pattern, and then any U+FFFE
                        // characters are stripped from the stored text.
                        tempMessage.Body = new Body(regEx.Replace(p_tempMail.Body, replacement), BodyType.Text);

                        // Fix to remove character FFFE
                        if (!string.IsNullOrEmpty(p_tempMail.Body) && tempMessage.Body.Text.Contains("\uFFFE"))
                            tempMessage.Body.Text = tempMessage.Body.Text.Replace("\uFFFE", "");
                    }
                    else if (p_tempMail.ByteArrHtmlBody != null && p_tempMail.ByteArrHtmlBody != null)
                    {
                        // Used only when no HTMLBody, RTF or text body exists. The bytes are first
                        // decoded with the code page or the default encoding, so the charset
                        // declaration can be read.
                        byte[] htmlBodyArray = p_tempMail.ByteArrHtmlBody;

                        if (p_tempMail.InternetCodepage > 0)
                            sByteString = System.Text.Encoding.GetEncoding(p_tempMail.InternetCodepage).GetString(htmlBodyArray);
                        else
                            sByteString = System.Text.Encoding.Default.GetString(htmlBodyArray);

                        // If the decoded HTML declares a charset, the bytes are decoded again with
                        // that encoding.
                        if (sByteString.Contains("charset="))
                        {
                            int charsetindex = sByteString.IndexOf("charset=");
                            // temp begins at "charset=", so the end index found in it is relative
                            // to the start of that keyword.
                            String temp = sByteString.Substring(charsetindex, sByteString.Length - charsetindex);
                            // charsetindex now points at the first character of the value, just
                            // past the 8 characters of "charset=".
                            charsetindex += 8;

                            // The search starts at offset 8 in temp, so only the value is scanned.
                            // The value ends at the first '>', '/', space or ';', or at the end of
                            // the text if none is found.
                            int endindex = temp.IndexOfAny(new char[] { '>', '/', ' ', ';' }, 8);
                            if (endindex < 0) endindex = temp.Length;
                            // Subtracting the keyword length turns the end offset into the value's
                            // length. For charset="utf-8"> the '>' is at 15 in temp, so the length
                            // is 7 and the value read is "\"utf-8\"", which becomes "utf-8" once
                            // the quotes are removed.
                            endindex = endindex - 8;

                            String codepage = sByteString.Substring(charsetindex, endindex);
                            if (codepage.Contains("\""))
                            {
                                codepage = codepage.Replace("\"", "");
                            }
                            // An unknown charset name makes GetEncoding throw. That is caught by
                            // the outer handler, so the body stays unset.
                            sByteString = System.Text.Encoding.GetEncoding(codepage).GetString(htmlBodyArray);
                        }
                        sByteString = regEx.Replace(sByteString, replacement);

                        tempMessage.Body = new Body(sByteString, BodyType.HTML);
                    }


                    // Only values 0 to 2 reach the switch, so other values leave Importance at its
                    // default. A value in range that matches no constant sets None.
                    if (p_tempMail.Importance >= 0 && p_tempMail.Importance < 3)
                    {
                        int iImp = p_tempMail.Importance;
                        switch (iImp)
                        {
                            case (int)MessagingHelper.Constants.OutlookImportance.HIGH:
                                tempMessage.Importance = Independentsoft.Exchange.Importance.High;
                                break;
                            case (int)MessagingHelper.Constants.OutlookImportance.NORMAL:
                                tempMessage.Importance = Independentsoft.Exchange.Importance.Normal;
                                break;
                            case (int)MessagingHelper.Constants.OutlookImportance.LOW:
                                tempMessage.Importance = Independentsoft.Exchange.Importance.Low;
                                break;
                            default:
                                tempMessage.Importance = Independentsoft.Exchange.Importance.None;
                                break;
                        }

                    }

                    // Sensitivity values that match no case leave the property at its default.
                    switch (p_tempMail.Sensitivity)
                    {
                        case (int)MessagingHelper.Constants.OutlookSensitivity.NORMAL:
                            tempMessage.Sensitivity = Independentsoft.Exchange.Sensitivity.Normal;
                            break;
                        case (int)MessagingHelper.Constants.OutlookSensitivity.PERSONAL:
                            tempMessage.Sensitivity = Independentsoft.Exchange.Sensitivity.Personal;
                            break;
                        case (int)MessagingHelper.Constants.OutlookSensitivity.PRIVATE:
                            tempMessage.Sensitivity = Independentsoft.Exchange.Sensitivity.Private;
                            break;
                        case (int)MessagingHelper.Constants.OutlookSensitivity.CONFIDENTIAL:
                            tempMessage.Sensitivity = Independentsoft.Exchange.Sensitivity.Confidential;
                            break;
                    }
                    // IsRead is always set, as the opposite of the source's UnRead flag.
                    if (p_tempMail.UnRead)
                    {
                        tempMessage.IsRead = false;
                    }
                    else
                    {
                        tempMessage.IsRead = true;
                    }
                    // The received time goes to DeferredDeliveryTime as it is, and to the two MAPI
                    // delivery-time properties converted to UTC. DateTime.MinValue means the time
                    // was not set.
                    if (p_tempMail.ReceivedDateTime > DateTime.MinValue)
                    {
                        tempMessage.DeferredDeliveryTime = p_tempMail.ReceivedDateTime;
                        tempMessage.ExtendedProperties.Add(new ExtendedProperty(MapiPropertyTag.PR_DEFERRED_DELIVERY_TIME, p_tempMail.ReceivedDateTime.ToUniversalTime()));
                        tempMessage.ExtendedProperties.Add(new ExtendedProperty(MapiPropertyTag.PR_MESSAGE_DELIVERY_TIME, p_tempMail.ReceivedDateTime.ToUniversalTime()));
                    }
                    // The sent time is handled the same way: DeferredSendTime as it is, and the
                    // MAPI send and submit times in UTC.
                    if (p_tempMail.SentOn > DateTime.MinValue)
                    {
                        tempMessage.DeferredSendTime = p_tempMail.SentOn;
                        tempMessage.ExtendedProperties.Add(new ExtendedProperty(MapiPropertyTag.PR_DEFERRED_SEND_TIME, p_tempMail.SentOn.ToUniversalTime()));
                        tempMessage.ExtendedProperties.Add(new ExtendedProperty(MapiPropertyTag.PR_CLIENT_SUBMIT_TIME, p_tempMail.SentOn.ToUniversalTime()));
                    }
                    if (p_tempMail.FlagRequest != null)
                    {
                        tempMessage.FlagRequest = p_tempMail.FlagRequest;
                    }
                    // FlagStatus is mapped only when positive. Positive values that match no
                    // constant set NotFlagged.
                    if (p_tempMail.FlagStatus > 0)
                    {
                        switch (p_tempMail.FlagStatus)
                        {
                            case (int)MessagingHelper.Constants.FlagStatus.COMPLETE:
                                tempMessage.FlagStatus = Independentsoft.Exchange.FlagStatus.Complete;
                                break;
                            case (int)MessagingHelper.Constants.FlagStatus.MARKED:
                                tempMessage.FlagStatus = Independentsoft.Exchange.FlagStatus.Flagged;
                                break;

                            default: tempMessage.FlagStatus = Independentsoft.Exchange.FlagStatus.NotFlagged;
                                break;
                        }
                    }
                    // Flag icon values that match no case leave the icon unset.
                    switch (p_tempMail.FlagIcon)
                    {
                        case (int)MessagingHelper.Constants.OutlookFlagIcon.BLUE:
                            tempMessage.FlagIcon = Independentsoft.Exchange.FlagIcon.Blue;
                            break;
                        case (int)MessagingHelper.Constants.OutlookFlagIcon.GREEN:
                            tempMessage.FlagIcon = Independentsoft.Exchange.FlagIcon.Green;
                            break;
                        case (int)MessagingHelper.Constants.OutlookFlagIcon.ORANGE:
                            tempMessage.FlagIcon = Independentsoft.Exchange.FlagIcon.Orange;
                            break;
                        case (int)MessagingHelper.Constants.OutlookFlagIcon.PINK:
                            tempMessage.FlagIcon = Independentsoft.Exchange.FlagIcon.Pink;
                            break;
                        case (int)MessagingHelper.Constants.OutlookFlagIcon.PURPLE:
                            tempMessage.FlagIcon = Independentsoft.Exchange.FlagIcon.Purple;
                            break;
                        case (int)MessagingHelper.Constants.OutlookFlagIcon.RED:
                            tempMessage.FlagIcon = Independentsoft.Exchange.FlagIcon.Red;
                            break;
                        case (int)MessagingHelper.Constants.OutlookFlagIcon.CLEAR:
                            tempMessage.FlagIcon = Independentsoft.Exchange.FlagIcon.None;
                            break;
                    }

                    // Raw transport headers become InternetMessageHeaders. Every '?' is removed
                    // first, and the text is split on CRLF.
                    if (p_tempMail.TransportMessageHeader != null && p_tempMail.TransportMessageHeader != "")
                    {
                        if (p_tempMail.TransportMessageHeader.Contains("?"))
                        {
                            p_tempMail.TransportMessageHeader = p_tempMail.TransportMessageHeader.Replace("?", "");
                        }
                        string[] header = { "\r\n" };

                        // Lines without a colon are skipped, and empty pieces are dropped by the
                        // split, so folded continuation lines are not joined to the line before.
                        foreach (string headerString in p_tempMail.TransportMessageHeader.Split(header, StringSplitOptions.RemoveEmptyEntries))
                        {
                            if (!string.IsNullOrEmpty(headerString) && headerString.Contains(":"))
                            {
                                // Splits at the first colon only, so values that contain colons
                                // stay whole. The value keeps its leading space; for "Subject: Hi"
                                // the value is " Hi".
                                string key = headerString.Substring(0, headerString.IndexOf(':'));
                                string value = headerString.Substring(headerString.IndexOf(':') + 1);

                                // Headers whose value is empty after the colon are not added.
                                if (!string.IsNullOrEmpty(value))
                                {
                                    InternetMessageHeader headers = new InternetMessageHeader(key, value);
                                    tempMessage.InternetMessageHeaders.Add(headers);
                                }
                            }
                        }
                    }
                    // The flag due time is copied only when it was set, that is, later than
                    // DateTime.MinValue.
                    if (p_tempMail.FlagDueBy > DateTime.MinValue)
                    {
                        tempMessage.FlagCompleteTime = p_tempMail.FlagDueBy;
                    }
                    
                    // Last step, so that every path that has not thrown leaves a sender address.
                    // This covers a null SenderEmailAddress.
                    if(string.IsNullOrEmpty(tempMessage.From.EmailAddress))
                        tempMessage.From.EmailAddress = "Default@default.com";

                }
                catch (Exception ex)
                {
                    // Message and stack trace are logged separately under the same source and
                    // method names, and the partial message is still returned below.
                    m_objLogFile.LogError("EwsEngine", "convertGenericMessage", ex.Message);
                    m_objLogFile.LogError("EwsEngine", "convertGenericMessage", ex.StackTrace);
                }
                finally
                {
                    mapiName = null;
                }
            }
            return tempMessage;

        }

        /// <summary>
        /// Parses a transport header string with MailManipulator.getInternetHeaderProps into a map
        /// from header name to a list of values, and adds one InternetMessageHeader per value to
        /// the given message.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AddMessageHeader(ref Message f_tempMessage, string p_transpostString)
        {
            MessagingHelper.MailManipulator mailManipulator = new MessagingHelper.MailManipulator();
            Dictionary<String, ArrayList> mtempDictItems = new Dictionary<string, ArrayList>();
            try
            {
                // The third argument is passed as true, and the parsed result comes back through
                // the out dictionary.
                mailManipulator.getInternetHeaderProps(p_transpostString, out mtempDictItems, true);

                foreach (string itemName in mtempDictItems.Keys)
                {
                    // Failures are swallowed at each key and at each value, so one bad header does
                    // not stop the rest from being added.
                    try
                    {
                        foreach (string val in mtempDictItems[itemName])
                        {
                            try
                            {
                                f_tempMessage.InternetMessageHeaders.Add(new InternetMessageHeader(itemName, val));
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                    catch (Exception) { }
                }
            }
            catch (Exception objError)
            {
                // Only failures of the parse itself, or of walking the keys, reach this handler
                // and get logged.
                m_objLogFile.LogError("EwsEngine", "AddMessageHeader", objError.Message);
                m_objLogFile.LogError("EwsEngine", "AddMessageHeader", objError.StackTrace);
            }

        }

        /// <summary>
        /// Returns the id of the destination folder and also stores it in m_DestinationFolderID. If
        /// parentId can be fetched, it is used directly. If that fetch throws, the mailbox is
        /// searched for a folder named currentFoldName, and one is created under the message folder
        /// root if none is found.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public FolderId GetCurrentFolderID(FolderId parentId, string currentFoldName, bool f_bIsFolderCreated, TORTEZA.DalvoNix.Folder p_objFolder)
        {
            FolderId rutDestinationFolderId = null;
            try
            {
                // If GetFolder returns null without throwing, neither branch assigns, so the
                // method returns null and leaves m_DestinationFolderID unchanged.
                if (m_services.GetFolder(parentId) != null)
                    m_DestinationFolderID = rutDestinationFolderId = parentId;
            }
            catch (Exception)
            {

                // A deep search lists every folder below the message folder root. The first one
                // whose display name is exactly equal (case-sensitive) is taken.
                FindFolderResponse tempFindfolder = m_services.FindFolder(StandardFolder.MsgFolderRoot, FolderQueryTraversal.Deep);
                for (int i = 0; i < tempFindfolder.Folders.Count; i++)
                {
                    if (currentFoldName == tempFindfolder.Folders[i].DisplayName)
                    {
                        rutDestinationFolderId = tempFindfolder.Folders[i].FolderId;
                        m_DestinationFolderID = rutDestinationFolderId;
                        break;
                    }
                }
                // With no match, a new folder is created directly under the message folder root,
                // not under parentId. Exceptions from this fallback are not caught here and go to
                // the caller.
                if (rutDestinationFolderId == null)
                {
                    rutDestinationFolderId = m_services.CreateFolder(currentFoldName, StandardFolder.MsgFolderRoot);
                    m_DestinationFolderID = rutDestinationFolderId;
                }
            }

            return rutDestinationFolderId;

        }

        /// <summary>
        /// Resolves the Exchange folder for a generic folder through getFolder and records its id
        /// in m_objFolderColl under a key built from the folder's path. Returns true only when
        /// getFolder returned a folder.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal bool AddFolder(TORTEZA.DalvoNix.Folder p_objFolder)
        {
            bool bret = false;
            Independentsoft.Exchange.Folder tempFolder = null;
            string[] stSeparators = { "\\" };
            try
            {
                // The retry counter is reset before each folder lookup, so counts from earlier
                // folders do not carry over.
                m_RetryCount = 1;
                tempFolder = getFolder(p_objFolder);
                // The path is split on backslashes and empty pieces are dropped, so doubled or
                // trailing separators have no effect. A null m_folderPath throws here, is logged,
                // and gives false.
                string[] tempcoll = p_objFolder.m_folderPath.Split(stSeparators, StringSplitOptions.RemoveEmptyEntries);

                if (tempFolder != null)
                {
                    // The key starts with one backslash, and each segment adds another backslash
                    // before it. "Top\\Inbox" becomes "\\\\Top\\Inbox" with two leading
                    // backslashes, and lookups elsewhere must build keys the same way.
                    string folderaddr = "\\";
                    foreach (string t in tempcoll)
                    {
                        string folderName = t;
                        // Characters invalid in file paths are replaced with '_' in each segment,
                        // so "a|b" is stored as "a_b".
                        foreach (char c in System.IO.Path.GetInvalidPathChars())
                        {
                            folderName = folderName.Replace(c, '_');
                        }
                        folderaddr = folderaddr + "\\" + folderName;
                    }
                    
                    // On a duplicate key the first stored id is kept and no error is raised.
                    if (!m_objFolderColl.ContainsKey(folderaddr))
                    {
                        m_objFolderColl.Add(folderaddr, tempFolder.FolderId);
                    }
                    // True is returned even when the key was already present, so success means
                    // only that the folder was resolved.
                    bret = true;
                }
            }
            catch (Exception addFolderException)
            {
                // Lookup and map errors are logged and the method returns false instead of
                // throwing.
                m_objLogFile.LogError("EwsEngine", "AddFolder", addFolderException.Message);
                m_objLogFile.LogError("EwsEngine", "AddFolder", addFolderException.StackTrace);
            }
            return bret;
        }
    }
}
