/*
 * Converts a source ContactItem into an Independentsoft.Exchange Contact, as one partial piece of
 * EwsEngine. The single method copies each non-empty source field onto a new Contact. Most text
 * passes through the shared regEx field, with either the replacement field or an empty string.
 * Numeric codes for importance, mailing address, gender, sensitivity and flag status are mapped
 * onto the library's enums. Body text comes from HTML first, then RTF (via ConvertRtfToHtml, the
 * Aspose helper on f_objHelper, or a RichTextBox), then plain text. Errors during conversion are
 * logged to m_objLogFile rather than thrown, and the Contact is returned as far as it got.
 */
using TORTEZA.MessagingHelper;
using TORTEZA.DalvoNix;
using Independentsoft.Exchange;
using Logger;
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace TORTEZA.ExchangeEwsWriter
{
    internal partial class EwsEngine
    {
        /// <summary>
        /// This to convert the Contact item to Exchange contact
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Contact convertContactItemToEwsContact(ContactItem f_sysContactItem)
        {
            // Created before the try so the catch path can still return it; an exception partway
            // through leaves every later field at its Contact default.
            Contact contact = new Contact();
            // Scratch holder reused for the three email slots and the assistant name; each use
            // sets Address or Name immediately before reading it back, so a value from one slot
            // never reaches another slot's output.
            EmailAddress emailAddress = new EmailAddress();
            // Collects a flag status and due date from the source item near the end of the method.
            Flag flag = new Flag();
            // Every read of the source item sits inside this try, so a property getter that throws
            // stops the conversion at that field.
            try
            {
                // Body source order is HTML, then RTF, then plain Body, and only the first present
                // one is used. An HTMLBody that is empty but not null still wins here and yields
                // an empty HTML body.
                if (f_sysContactItem.HTMLBody != null)
                {
                    // The HTML goes through regEx with an empty replacement, unlike most fields
                    // below, which use the replacement field.
                    contact.Body = new Body(regEx.Replace(f_sysContactItem.HTMLBody, ""), BodyType.HTML);
                }
                else if (f_sysContactItem.RTFBody != null)
                {
                    // flag1 is the failure signal shared by both converters: true means the HTML
                    // they produced must not be used.
                    bool flag1 = false;
                    String HTML = null;

                    try
                    {
                        // Any exception from ConvertRtfToHtml is rethrown to the outer catch,
                        // which logs it and returns a Contact with no body and none of the later
                        // fields set.
                        HTML = ConvertRtfToHtml(f_sysContactItem.RTFBody, out flag1);
                    }
                    catch (Exception)
                    {
                        throw;
                    }

                    // A null result from the first converter triggers the Aspose fallback. flag1
                    // is reset first so a true left by the first attempt cannot block the
                    // fallback's output, and it is set again only when the fallback also returns
                    // nothing.
                    if (HTML == null)
                    {
                        flag1 = false;
                        HTML = f_objHelper.Convert_RTF_to_HTML_UsingAspose(f_sysContactItem.RTFBody);
                        if (String.IsNullOrEmpty(HTML)) flag1 = true;
                    }

                    // The converted HTML is used only when no converter flagged failure and the
                    // text is non-empty; otherwise control drops to the RichTextBox path.
                    if (!flag1 && !string.IsNullOrEmpty(HTML))
                    {
                        contact.Body = new Body(HTML, BodyType.HTML);
                    }
                    else
                    {
                        // Assigning Rtf makes the RichTextBox parse the RTF, and its Text property
                        // gives the plain text, which is then stored with BodyType.HTML.
                        // Formatting is lost, but the words survive.
                        RichTextBox objHelper = new RichTextBox();
                        objHelper.Rtf = f_sysContactItem.RTFBody;
                        contact.Body = new Body(objHelper.Text, BodyType.HTML);
                        objHelper.Dispose();
                    }
                }
                else if ((f_sysContactItem.Body != null) && (f_sysContactItem.Body != ""))
                {
                    // Plain text uses the one-argument Body constructor and is skipped when empty,
                    // whereas the HTML branch accepts an empty string.
                    contact.Body = new Body(regEx.Replace(f_sysContactItem.Body, ""));
                }
                // Address, name and note fields below share one pattern: skip null or empty
                // values, copy the value, then run regEx with the replacement field over the copy.
                // Telephone numbers are the exception and are copied unchanged.
                if ((f_sysContactItem.BusinessAddress != null) && (f_sysContactItem.BusinessAddress != ""))
                {
                    contact.BusinessAddress = f_sysContactItem.BusinessAddress;
                    contact.BusinessAddress = regEx.Replace(contact.BusinessAddress, replacement);
                }
                if ((f_sysContactItem.BusinessAddressCity != null) && (f_sysContactItem.BusinessAddressCity != ""))
                {
                    contact.BusinessAddressCity = f_sysContactItem.BusinessAddressCity;
                    contact.BusinessAddressCity = regEx.Replace(contact.BusinessAddressCity, replacement);
                }
                if ((f_sysContactItem.BusinessAddressCountry != null) && (f_sysContactItem.BusinessAddressCountry != ""))
                {
                    contact.BusinessAddressCountry = f_sysContactItem.BusinessAddressCountry;
                    contact.BusinessAddressCountry = regEx.Replace(contact.BusinessAddressCountry, replacement);
                }
                if ((f_sysContactItem.BusinessAddressPostalCode != null) && (f_sysContactItem.BusinessAddressPostalCode != ""))
                {
                    contact.BusinessAddressPostalCode = f_sysContactItem.BusinessAddressPostalCode;
                    contact.BusinessAddressPostalCode = regEx.Replace(contact.BusinessAddressPostalCode, replacement);
                }
                if ((f_sysContactItem.BusinessAddressState != null) && (f_sysContactItem.BusinessAddressState != ""))
                {
                    contact.BusinessAddressState = f_sysContactItem.BusinessAddressState;
                    contact.BusinessAddressState = regEx.Replace(contact.BusinessAddressState, replacement);
                }
                if ((f_sysContactItem.BusinessAddressStreet != null) && (f_sysContactItem.BusinessAddressStreet != ""))
                {
                    contact.BusinessAddressStreet = f_sysContactItem.BusinessAddressStreet;
                    contact.BusinessAddressStreet = regEx.Replace(contact.BusinessAddressStreet, replacement);
                }
                if ((f_sysContactItem.BusinessFaxNumber != null) && (f_sysContactItem.BusinessFaxNumber != ""))
                {
                    contact.BusinessFax = f_sysContactItem.BusinessFaxNumber;
                    contact.BusinessFax = regEx.Replace(contact.BusinessFax, replacement);
                }
                // The home page is cleaned before validation. Every space is removed, regEx is
                // applied, and the result must parse as an absolute URI. A bare host name with no
                // scheme fails TryCreate with UriKind.Absolute and leaves BusinessHomePage null.
                if ((f_sysContactItem.BusinessHomePage != null) && (f_sysContactItem.BusinessHomePage != ""))
                {
                    string tmpwebpage = f_sysContactItem.BusinessHomePage;
                    if (tmpwebpage.Contains(" "))
                    {
                        tmpwebpage = tmpwebpage.Replace(" ", "");
                    }
                    tmpwebpage = regEx.Replace(tmpwebpage, replacement);
                    Uri uriResult = null;
                    if (!Uri.TryCreate(tmpwebpage, UriKind.Absolute, out uriResult) || null == uriResult)
                    {
                        contact.BusinessHomePage = null;
                        // The log records the raw source value, not the cleaned string that failed
                        // to parse.
                        m_objLogFile.LogError("EwsEngine", "convertContactItemToEwsContact", "URL is not valid : " + f_sysContactItem.BusinessHomePage);
                        uriResult = null;
                    }
                    else
                    {
                        contact.BusinessHomePage = tmpwebpage;
                    }
                    tmpwebpage = null;
                }
                // Phone numbers are copied as they are, with no regEx pass.
                if (f_sysContactItem.BusinessTelephoneNumber != null && f_sysContactItem.BusinessTelephoneNumber != "")
                {
                    contact.BusinessPhone = f_sysContactItem.BusinessTelephoneNumber;
                }
                if (f_sysContactItem.Business2TelephoneNumber != null && f_sysContactItem.Business2TelephoneNumber != "")
                {
                    contact.BusinessPhone2 = f_sysContactItem.Business2TelephoneNumber;
                }
                if (f_sysContactItem.CarTelephoneNumber != null && f_sysContactItem.CarTelephoneNumber != "")
                {
                    contact.CarPhone = f_sysContactItem.CarTelephoneNumber;
                }
                if (f_sysContactItem.CallbackTelephoneNumber != null && f_sysContactItem.CallbackTelephoneNumber != "")
                {
                    contact.CallbackPhone = f_sysContactItem.CallbackTelephoneNumber;
                }
                // Categories are split on commas and semicolons, then trimmed and filtered. For
                // example, "Red; Blue,,Green " yields Red, Blue and Green: RemoveEmptyEntries
                // drops the empty piece between the commas, and Trim removes the spaces. A null
                // Categories is skipped, and an empty one yields no entries.
                if (f_sysContactItem.Categories != null)
                {
                    char[] paramArray = new char[] { ',', ';' };
                    foreach (string text2 in f_sysContactItem.Categories.Split(paramArray, StringSplitOptions.RemoveEmptyEntries))
                    {
                        string text3 = text2.Trim();
                        // Trim can reduce a whitespace-only piece to an empty string, which
                        // RemoveEmptyEntries does not catch; this check drops it.
                        if (text3 != "")
                        {
                            text3 = regEx.Replace(text3, replacement);
                            contact.Categories.Add(text3);
                        }
                    }
                }
                // CompanyName takes priority; the Companies list is read only when CompanyName is
                // null or empty.
                if ((f_sysContactItem.CompanyName != null) && (f_sysContactItem.CompanyName != ""))
                {
                    contact.CompanyName = f_sysContactItem.CompanyName;
                    contact.CompanyName = regEx.Replace(contact.CompanyName, replacement);
                }
                else if ((f_sysContactItem.Companies != null) && (f_sysContactItem.Companies != ""))
                {
                    string[] strArray = null;
                    char[] separator = new char[] { ';', ',' };
                    // Splitting happens only when the text contains a semicolon, and then both ';'
                    // and ',' act as separators. So "A;B,C" gives three entries, while "A,B" with
                    // no semicolon stays one entry.
                    if (f_sysContactItem.Companies.Contains(";"))
                    {
                        strArray = f_sysContactItem.Companies.Split(separator, StringSplitOptions.RemoveEmptyEntries);
                    }
                    else
                    {
                        strArray = new string[] { regEx.Replace(f_sysContactItem.Companies, "") };
                    }
                    // Each entry is added to Companies and also assigned to CompanyName, so
                    // CompanyName ends up holding the last entry; for "A;B,C" that is "C". No Trim
                    // is applied to these entries.
                    foreach (string str2 in strArray)
                    {
                        contact.Companies.Add(regEx.Replace(str2, ""));
                        contact.CompanyName = regEx.Replace(str2, "");
                    }
                }
                if ((f_sysContactItem.Department != null) && (f_sysContactItem.Department != ""))
                {
                    contact.Department = f_sysContactItem.Department;
                    contact.Department = regEx.Replace(contact.Department, replacement);
                }
                if ((f_sysContactItem.HomeAddress != null) && (f_sysContactItem.HomeAddress != ""))
                {
                    contact.HomeAddress = f_sysContactItem.HomeAddress;
                    contact.HomeAddress = regEx.Replace(contact.HomeAddress, replacement);
                }
                if ((f_sysContactItem.HomeAddressCity != null) && (f_sysContactItem.HomeAddressCity != ""))
                {
                    contact.HomeAddressCity = f_sysContactItem.HomeAddressCity;
                    contact.HomeAddressCity = regEx.Replace(contact.HomeAddressCity, replacement);
                }
                if ((f_sysContactItem.HomeAddressCountry != null) && (f_sysContactItem.HomeAddressCountry != ""))
                {
                    contact.HomeAddressCountry = f_sysContactItem.HomeAddressCountry;
                    contact.HomeAddressCountry = regEx.Replace(contact.HomeAddressCountry, replacement);
                }
                if ((f_sysContactItem.HomeAddressPostalCode != null) && (f_sysContactItem.HomeAddressPostalCode != ""))
                {
                    contact.HomeAddressPostalCode = f_sysContactItem.HomeAddressPostalCode;
                    contact.HomeAddressPostalCode = regEx.Replace(contact.HomeAddressPostalCode, replacement);
                }
                if ((f_sysContactItem.HomeAddressState != null) && (f_sysContactItem.HomeAddressState != ""))
                {
                    contact.HomeAddressState = f_sysContactItem.HomeAddressState;
                    contact.HomeAddressState = regEx.Replace(contact.HomeAddressState, replacement);
                }
                if ((f_sysContactItem.HomeAddressStreet != null) && (f_sysContactItem.HomeAddressStreet != ""))
                {
                    contact.HomeAddressStreet = f_sysContactItem.HomeAddressStreet;
                    contact.HomeAddressStreet = regEx.Replace(contact.HomeAddressStreet, replacement);
                }
                if ((f_sysContactItem.HomeFaxNumber != null) && (f_sysContactItem.HomeFaxNumber != ""))
                {
                    contact.HomeFax = f_sysContactItem.HomeFaxNumber;
                    contact.HomeFax = regEx.Replace(contact.HomeFax, replacement);
                }
                if ((f_sysContactItem.HomeTelephoneNumber != null) && (f_sysContactItem.HomeTelephoneNumber != ""))
                {
                    contact.HomePhone = f_sysContactItem.HomeTelephoneNumber;
                }
                if ((f_sysContactItem.Home2TelephoneNumber != null) && (f_sysContactItem.Home2TelephoneNumber != ""))
                {
                    contact.HomePhone2 = f_sysContactItem.Home2TelephoneNumber;
                }
                // Importance codes map 2 to HIGH, 1 to LOW and 0 to NORMAL; any other number
                // becomes UNDEFINED rather than raising an error.
                switch (f_sysContactItem.Importance)
                {
                    case 2:
                        contact.Importance = Importance.HIGH;
                        break;
                    case 1:
                        contact.Importance = Importance.LOW;
                        break;
                    case 0:
                        contact.Importance = Importance.NORMAL;
                        break;
                    default:
                        contact.Importance = Importance.UNDEFINED;
                        break;
                }
                // The IM address, job title and manager are cleaned with regEx using an empty
                // replacement rather than the replacement field.
                if ((f_sysContactItem.IMAddress != null) && (f_sysContactItem.IMAddress != ""))
                {
                    contact.InstantMessengerAddress1 = regEx.Replace(f_sysContactItem.IMAddress, "");
                }
                if ((f_sysContactItem.JobTitle != null) && (f_sysContactItem.JobTitle != ""))
                {
                    contact.JobTitle = regEx.Replace(f_sysContactItem.JobTitle, "");
                }
                if ((f_sysContactItem.ManagerName != null) && (f_sysContactItem.ManagerName != ""))
                {
                    contact.Manager = regEx.Replace(f_sysContactItem.ManagerName, "");
                }
                if ((f_sysContactItem.OtherAddress != null) && (f_sysContactItem.OtherAddress != ""))
                {
                    contact.OtherAddress = f_sysContactItem.OtherAddress;
                    contact.OtherAddress = regEx.Replace(contact.OtherAddress, replacement);
                }
                if ((f_sysContactItem.OtherAddressCity != null) && (f_sysContactItem.OtherAddressCity != ""))
                {
                    contact.OtherAddressCity = f_sysContactItem.OtherAddressCity;
                    contact.OtherAddressCity = regEx.Replace(contact.OtherAddressCity, replacement);
                }
                if ((f_sysContactItem.OtherAddressCountry != null) && (f_sysContactItem.OtherAddressCountry != ""))
                {
                    contact.OtherAddressCountry = f_sysContactItem.OtherAddressCountry;
                    contact.OtherAddressCountry = regEx.Replace(contact.OtherAddressCountry, replacement);
                }
                if ((f_sysContactItem.OtherAddressPostalCode != null) && (f_sysContactItem.OtherAddressPostalCode != ""))
                {
                    contact.OtherAddressPostalCode = f_sysContactItem.OtherAddressPostalCode;
                    contact.OtherAddressPostalCode = regEx.Replace(contact.OtherAddressPostalCode, replacement);
                }
                if ((f_sysContactItem.OtherAddressState != null) && (f_sysContactItem.OtherAddressState != ""))
                {
                    contact.OtherAddressState = f_sysContactItem.OtherAddressState;
                    contact.OtherAddressState = regEx.Replace(contact.OtherAddressState, replacement);
                }
                if ((f_sysContactItem.OtherAddressStreet != null) && (f_sysContactItem.OtherAddressStreet != ""))
                {
                    contact.OtherAddressStreet = f_sysContactItem.OtherAddressStreet;
                    contact.OtherAddressStreet = regEx.Replace(contact.OtherAddressStreet, replacement);
                }
                if ((f_sysContactItem.OtherFaxNumber != null) && (f_sysContactItem.OtherFaxNumber != ""))
                {
                    contact.OtherFax = f_sysContactItem.OtherFaxNumber;
                    contact.OtherFax = regEx.Replace(contact.OtherFax, replacement);
                }
                if ((f_sysContactItem.OtherTelephoneNumber != null) && (f_sysContactItem.OtherTelephoneNumber != ""))
                {
                    contact.OtherPhone = f_sysContactItem.OtherTelephoneNumber;
                }
                if ((f_sysContactItem.PagerNumber != null) && (f_sysContactItem.PagerNumber != ""))
                {
                    contact.Pager = f_sysContactItem.PagerNumber;
                }
                if ((f_sysContactItem.FirstName != null) && (f_sysContactItem.FirstName != ""))
                {
                    contact.GivenName = f_sysContactItem.FirstName;
                    contact.GivenName = regEx.Replace(contact.GivenName, replacement);
                }
                if ((f_sysContactItem.LastName != null) && (f_sysContactItem.LastName != ""))
                {
                    contact.Surname = f_sysContactItem.LastName;
                    contact.Surname = regEx.Replace(contact.Surname, replacement);
                }
                if ((f_sysContactItem.MiddleName != null) && (f_sysContactItem.MiddleName != ""))
                {
                    contact.MiddleName = f_sysContactItem.MiddleName;
                    contact.MiddleName = regEx.Replace(contact.MiddleName, replacement);
                }
                if ((f_sysContactItem.NickName != null) && (f_sysContactItem.NickName != ""))
                {
                    contact.Nickname = f_sysContactItem.NickName;
                    contact.Nickname = regEx.Replace(contact.Nickname, replacement);
                }
                if ((f_sysContactItem.FileAs != null) && (f_sysContactItem.FileAs != ""))
                {
                    contact.FileAs = f_sysContactItem.FileAs;
                    contact.FileAs = regEx.Replace(contact.FileAs, replacement);
                }
                if ((f_sysContactItem.OfficeLocation != null) && (f_sysContactItem.OfficeLocation != ""))
                {
                    contact.OfficeLocation = f_sysContactItem.OfficeLocation;
                    contact.OfficeLocation = regEx.Replace(contact.OfficeLocation, replacement);
                }
                if ((f_sysContactItem.Profession != null) && (f_sysContactItem.Profession != ""))
                {
                    contact.Profession = f_sysContactItem.Profession;
                    contact.Profession = regEx.Replace(contact.Profession, replacement);
                }
                if (f_sysContactItem.RadioTelephoneNumber != null && f_sysContactItem.RadioTelephoneNumber != "")
                {
                    contact.RadioPhone = f_sysContactItem.RadioTelephoneNumber;
                }
                // Both MinValue and MaxValue count as no date; any other value is copied as it is.
                if ((f_sysContactItem.Birthday != DateTime.MaxValue) && (f_sysContactItem.Birthday != DateTime.MinValue))
                {
                    contact.Birthday = f_sysContactItem.Birthday;
                }
                if ((f_sysContactItem.Anniversary != DateTime.MaxValue) && (f_sysContactItem.Anniversary != DateTime.MinValue))
                {
                    contact.WeddingAnniversary = f_sysContactItem.Anniversary;
                }
                // Email1Address is cleaned with the replacement field, while Email2Address and
                // Email3Address use an empty string. In all three slots, display names use an
                // empty string and address types use the replacement field.
                if ((f_sysContactItem.Email1Address != null) && (f_sysContactItem.Email1Address != ""))
                {
                    emailAddress.Address = f_sysContactItem.Email1Address;

                    contact.Email1Address = regEx.Replace(emailAddress.Address, replacement);
                }
                if ((f_sysContactItem.Email1DisplayName != null) && (f_sysContactItem.Email1DisplayName != ""))
                {
                    emailAddress.Name = f_sysContactItem.Email1DisplayName;

                    contact.Email1DisplayName = regEx.Replace(emailAddress.Name, "");
                    // DisplayName and DisplayAs receive the same cleaned display name.
                    contact.Email1DisplayAs = regEx.Replace(f_sysContactItem.Email1DisplayName, "");
                }
                if ((f_sysContactItem.Email1AddressType != null) && (f_sysContactItem.Email1AddressType != ""))
                {
                    contact.Email1Type = regEx.Replace(f_sysContactItem.Email1AddressType, replacement);
                }
                if ((f_sysContactItem.Email2Address != null) && (f_sysContactItem.Email2Address != ""))
                {
                    emailAddress.Address = f_sysContactItem.Email2Address;

                    contact.Email2Address = regEx.Replace(emailAddress.Address, "");
                }
                if ((f_sysContactItem.Email2DisplayName != null) && (f_sysContactItem.Email2DisplayName != ""))
                {
                    emailAddress.Name = f_sysContactItem.Email2DisplayName;

                    contact.Email2DisplayName = regEx.Replace(emailAddress.Name, "");
                    contact.Email2DisplayAs = regEx.Replace(f_sysContactItem.Email2DisplayName, "");
                }
                if ((f_sysContactItem.Email2AddressType != null) && (f_sysContactItem.Email2AddressType != ""))
                {
                    contact.Email2Type = regEx.Replace(f_sysContactItem.Email2AddressType, replacement);
                }
                if ((f_sysContactItem.Email3Address != null) && (f_sysContactItem.Email3Address != ""))
                {
                    emailAddress.Address = f_sysContactItem.Email3Address;

                    contact.Email3Address = regEx.Replace(emailAddress.Address, "");
                }
                if ((f_sysContactItem.Email3DisplayName != null) && (f_sysContactItem.Email3DisplayName != ""))
                {
                    emailAddress.Name = f_sysContactItem.Email3DisplayName;

                    contact.Email3DisplayName = regEx.Replace(emailAddress.Name, "");
                    contact.Email3DisplayAs = regEx.Replace(f_sysContactItem.Email3DisplayName, "");
                }
                if ((f_sysContactItem.Email3AddressType != null) && (f_sysContactItem.Email3AddressType != ""))
                {
                    contact.Email3Type = regEx.Replace(f_sysContactItem.Email3AddressType, replacement);
                }
                // The assistant name reuses emailAddress.Name as a scratch value, which is safe
                // here because the email slots above have already been read.
                if ((f_sysContactItem.AssistantName != null) && (f_sysContactItem.AssistantName != ""))
                {
                    emailAddress.Name = f_sysContactItem.AssistantName;

                    contact.AssistantName = regEx.Replace(emailAddress.Name, "");
                }
                if ((f_sysContactItem.AssistantTelephoneNumber != null) && (f_sysContactItem.AssistantTelephoneNumber != ""))
                {
                    contact.AssistantPhone = f_sysContactItem.AssistantTelephoneNumber;
                }
                // Children is one source string added as a single entry; it is not split the way
                // Categories are.
                if ((f_sysContactItem.Children != null) && (f_sysContactItem.Children != ""))
                {
                    contact.Children.Add(regEx.Replace(f_sysContactItem.Children, replacement));
                }
                // Mailing address codes map 0 to NONE, 1 to BUSINESS and 2 to HOME; every other
                // number, including negatives, becomes OTHER.
                switch (f_sysContactItem.SelectedMailingAddress)
                {
                    case 0:
                        contact.SelectedMailingAddress = SelectedMailingAddress.NONE;
                        break;
                    case 1:
                        contact.SelectedMailingAddress = SelectedMailingAddress.BUSINESS;
                        break;
                    case 2:
                        contact.SelectedMailingAddress = SelectedMailingAddress.HOME;
                        break;
                    default:
                        contact.SelectedMailingAddress = SelectedMailingAddress.OTHER;
                        break;
                }
                // Suffix is stored as Generation after the same regEx pass as the name fields.
                if (!String.IsNullOrEmpty(f_sysContactItem.Suffix))
                {
                    contact.Generation = regEx.Replace(f_sysContactItem.Suffix, replacement);
                }
                // Pager was already copied unchanged above; when present it is overwritten here
                // with the regEx-cleaned value, and this later assignment is the one the Contact
                // keeps.
                if (!String.IsNullOrEmpty(f_sysContactItem.PagerNumber))
                {
                    contact.Pager = regEx.Replace(f_sysContactItem.PagerNumber, replacement);
                }

                // Only codes 0, 1 and 2 assign a gender; any other code leaves Gender at the value
                // a new Contact starts with.
                switch (f_sysContactItem.Gender)
                {
                    case 0:
                        contact.Gender = Gender.UNDEFINED;
                        break;
                    case 1:
                        contact.Gender = Gender.MALE;
                        break;
                    case 2:
                        contact.Gender = Gender.FEMALE;
                        break;
                }
                if (f_sysContactItem.MobileTelephoneNumber != null && f_sysContactItem.MobileTelephoneNumber != "")
                {
                    contact.MobilePhone = f_sysContactItem.MobileTelephoneNumber;
                }
                if ((f_sysContactItem.PrimaryTelephoneNumber != null)
                        && (f_sysContactItem.PrimaryTelephoneNumber != ""))
                {
                    contact.PrimaryPhone = f_sysContactItem.PrimaryTelephoneNumber;
                }
                // Sensitivity codes map 0 to PERSONAL, 1 to NORMAL, 2 to PRIVATE and 3 to
                // CONFIDENTIAL; other codes leave Sensitivity unassigned.
                switch (f_sysContactItem.Sensitivity)
                {
                    case 0:
                        contact.Sensitivity = Sensitivity.PERSONAL;
                        break;
                    case 1:
                        contact.Sensitivity = Sensitivity.NORMAL;
                        break;
                    case 2:
                        contact.Sensitivity = Sensitivity.PRIVATE;
                        break;
                    case 3:
                        contact.Sensitivity = Sensitivity.CONFIDENTIAL;
                        break;
                }
                if ((f_sysContactItem.Title != null) && (f_sysContactItem.Title != ""))
                {
                    contact.Title = f_sysContactItem.Title;
                    contact.Title = regEx.Replace(contact.Title, replacement);
                }
                if (f_sysContactItem.Subject != null && f_sysContactItem.Subject != "")
                {
                    contact.Subject = f_sysContactItem.Subject;
                    contact.Subject = regEx.Replace(contact.Subject, replacement);
                }
                if ((f_sysContactItem.Spouse != null) && (f_sysContactItem.Spouse != ""))
                {
                    contact.SpouseName = f_sysContactItem.Spouse;
                    contact.SpouseName = regEx.Replace(contact.SpouseName, replacement);
                }
                // WebPage is handled after BusinessHomePage and writes the same target, so when
                // present it decides the final value. A valid WebPage replaces the earlier home
                // page, and an invalid one sets it to null even if the earlier value was valid.
                if ((f_sysContactItem.WebPage != null) && (f_sysContactItem.WebPage != ""))
                {
                    if (f_sysContactItem.WebPage.Contains(" "))
                    {
                        // This writes the cleaned string back into the source item, so the
                        // caller's ContactItem.WebPage is changed by the conversion.
                        f_sysContactItem.WebPage = f_sysContactItem.WebPage.Replace(" ", "");
                    }
                    f_sysContactItem.WebPage = regEx.Replace(f_sysContactItem.WebPage, replacement);
                    Uri uriResult = null;
                    if (!Uri.TryCreate(f_sysContactItem.WebPage, UriKind.Absolute, out uriResult) || null == uriResult)
                    {
                        m_objLogFile.LogError("EwsEngine", "convertContactItemToEwsContact", "URL is not valid : " + f_sysContactItem.WebPage);
                        uriResult = null;
                        contact.BusinessHomePage = null;
                    }
                    else
                    {
                        // By the time it is stored here and passed through regEx again just below,
                        // the URL has had the pattern applied three times in total.
                        contact.BusinessHomePage = regEx.Replace(f_sysContactItem.WebPage, replacement);
                    }
                    if (contact.BusinessHomePage != null && contact.BusinessHomePage != "")
                    {
                        contact.BusinessHomePage = regEx.Replace(contact.BusinessHomePage, replacement);
                    }
                }
                // Only positive FlagStatus values are mapped. COMPLETE and MARKED from
                // MessagingHelper.Constants become COMPLETED and FLAGGED, and any other positive
                // code becomes NO_FLAG; zero or a negative value leaves flag.Status unset.
                if (f_sysContactItem.FlagStatus > 0)
                {
                    switch (f_sysContactItem.FlagStatus)
                    {
                        case (int)MessagingHelper.Constants.FlagStatus.COMPLETE:
                            flag.Status = FlagStatus.COMPLETED;
                            break;
                        case (int)MessagingHelper.Constants.FlagStatus.MARKED:
                            flag.Status = FlagStatus.FLAGGED;
                            break;
                        default:
                            flag.Status = FlagStatus.NO_FLAG;
                            break;
                    }
                }
                // A due date is recorded only when it is later than DateTime.MinValue, which
                // stands for no date.
                if (f_sysContactItem.FlagDueBy > DateTime.MinValue)
                {
                    flag.DueDate = f_sysContactItem.FlagDueBy;
                }
            }
            catch (Exception exception)
            {
                // The message and the stack trace are logged as two separate entries. The
                // exception is swallowed, and the Contact is returned with whatever fields were
                // set before the failure.
                m_objLogFile.LogError("EwsEngine", "convertContactItemToEwsContact", exception.Message);
                m_objLogFile.LogError("EwsEngine", "convertContactItemToEwsContact", exception.StackTrace);
            }
            finally
            {
                // This clears only the local references; contact itself is not touched and is
                // returned below.
                if (emailAddress != null)
                {
                    emailAddress = null;
                }
                if (flag != null)
                {
                    flag = null;
                }
            }
            // The Contact is returned after success and after a logged failure alike, so callers
            // cannot tell from the return value alone whether the conversion finished.
            return contact;
        }
    }
}
