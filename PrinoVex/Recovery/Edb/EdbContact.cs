/*
 * Holds one contact record's values in plain fields. These include names, phone numbers, home,
 * other and business address parts, email addresses, text, RTF, HTML and byte bodies, attachments
 * and offsets, exposed through properties with public getters. Most setters are internal, so code
 * outside the assembly can read a record but only code inside it can fill one in; strRTFBody,
 * strHtmlBody, btContactBody and Importance also accept public writes. The constructor keeps the
 * application variables it is given and sets many string fields to empty strings, while every
 * other reference field stays null until something assigns it. Every accessor is marked
 * NoInlining, so each read or write stays a real method call rather than being folded into the
 * caller by the JIT.
 */
using TORTEZA.DalvoNix;
using System;
using System.Collections;
using System.Runtime.CompilerServices;

namespace PrinoVex.Recovery.Edb
{
    [Serializable]
    public partial class EdbContact
    {
        private string m_strContactAccount;

        private DateTime m_Birthday;

        private string m_strDLName;

        private ArrayList m_strDistItems;

        private string m_strBillingInformation;

        private string m_strBusinesssFaxNumber;

        private string m_strChildren;

        private string m_strLanguage;

        private string m_strGender;

        private string m_strCategories;

        private string m_strComputerNetworkName;

        private string m_strCompanies;

        private string m_strFileAs;

        private string m_strLocation;

        private string m_strMileage;

        private string m_strCallbackTelephoneNumber;

        private string m_strPrimaryTelephoneNumber;

        private string m_strMobileTelephoneNumber;

        private string m_strOrganizationalIDNumber;

        private string m_strRadioTelephoneNumber;

        private string m_strRTFBody;

        private string m_strFolderId;

        private string m_strHtmlBody;

        private byte[] m_btContactBody;

        private int m_iImportance;

        /// <summary>
        /// Because the class is marked Serializable, a formatter that serializes an EdbContact also
        /// follows this reference and the other non-null object fields, such as m_oContact and
        /// m_oDistList, so their types must be serializable as well or serialization throws.
        /// </summary>
        private EdbEngine.ApplicationVariables m_appVariables;

        /// <summary>
        /// A public field with no property in front of it, so any caller holding the instance can
        /// read or replace it directly; the explicit null initializer runs before the constructor
        /// body.
        /// </summary>
        public ContactItem m_oContact = null;

        /// <summary>
        /// Set independently of m_oContact, so either, both or neither may be null on a given
        /// instance; check each before use.
        /// </summary>
        public DistListItem m_oDistList = null;

        /// <summary>
        /// Backing field for InternetCodePageID; the constructor sets it to -1 through the property
        /// rather than leaving the default 0.
        /// </summary>
        private int m_intInternetCodePageID;

        /// <summary>
        /// Internal, so code in the assembly reads and writes it directly without a property; it
        /// stays null until assigned.
        /// </summary>
        internal EdbEngine.EdbMessageOffset m_edbMessageOffset = null;

        private string m_strContactId;

        private string m_strMessageClass;

        private string m_strTitle;

        private string m_strSuffix;

        private string m_strDisplayName;

        private string m_strReferredBy;

        private string m_strSpouseName;

        private string m_strFullName;

        private string m_strFirstName;

        private string m_strMiddleName;

        private string m_strNickName;

        private string m_strLastName;

        private string m_strUser1;

        private string m_strUser2;

        private string m_strUser3;

        private string m_strUser4;

        private string m_strPersonalHomePage;

        private string m_strCompanyPhone;

        private string m_strBusinessPhone;

        private string m_strBusinessPhone2;

        private string m_strHomePhone;

        private string m_strHomePhone2;

        private string m_strHomeAddressStreet;

        private string m_strHomeAddressCity;

        private string m_strHomeAddressCountry;

        private string m_strHomeAddressPostalCode;

        private string m_strHomeAddressState;

        private string m_strHomeAddress;

        private string m_strOtherAddressCity;

        private string m_strOtherAddressCountry;

        private string m_strOtherAddressPostalCode;

        private string m_strOtherAddressState;

        private string m_strContacts;

        private string m_strOtherAddressStreet;

        private string m_strBody;

        private string m_strCountryOrRegion;

        private string m_strBusinessAddressCountry;

        private string m_strBusinessAddressPostOfficeBox;

        private string m_strBusinessAddressCity;

        private string m_strBusinessAddressPostalCode;

        private string m_strBusinessAddressState;

        private string m_strBusinessAddressStreet;

        private string m_strDepartment;

        private string m_strOffice;

        private string m_strProfession;

        private string m_strJobTitle;

        private string m_strAssistantName;

        private string m_strAssistantPhone;

        private string m_strManagerName;

        private string m_strPager;

        private string m_strCarPhoneNumber;

        private string m_strOtherPhoneNumber;

        private string m_strISDN;

        private string m_strIFBR;

        private string m_strHomeFax;

        private string m_strTelexNumber;

        private string m_strBusinessAddress;

        private string m_strOtherFax;

        private string m_strWebPageAddress1;

        private string m_strEmail1Address;

        private string m_strEmail2Address;

        private string m_strEmail3Address;

        private string m_strEmailAddress2DisplayAs;

        private string m_strEmailAddress3DisplayAs;

        private string m_strType;

        private string m_strDate;

        private string m_strAnniversaryDate;

        private string m_strIMAddress;

        private string m_strHobby;

        private string m_strTTYTDDTelephoneNumber;

        private string m_strZIPorPostalCode;

        /// <summary>
        /// Internal and without an initializer, so it is null on a new instance until assembly code
        /// sets it.
        /// </summary>
        internal string m_messageID;

        /// <summary>
        /// An untyped ArrayList, so elements come back as object and need a cast when read; the
        /// list itself is null until assigned.
        /// </summary>
        internal ArrayList m_attachOffsetList;

        /// <summary>
        /// Static, so one table is shared by every EdbContact in the application domain rather than
        /// held per record. Formatter serialization skips static fields, so it is not saved with an
        /// instance. It has no initializer and is null until some code assigns it. Hashtable allows
        /// one writer with many readers, but writes from several threads need a lock.
        /// </summary>
        internal static Hashtable m_hshContactMap;

        /// <summary>
        /// A public array field that starts null, so callers should test for null before reading
        /// Length or looping over it.
        /// </summary>
        public EdbAttachment[] objContactAttachment;

        /// <summary>
        /// The explicit null initializers on m_oContact, m_oDistList and m_edbMessageOffset run
        /// before this body, and every other field starts at its type default until the assignments
        /// below.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public EdbContact(EdbEngine.ApplicationVariables p_appVariables)
        {

            // Turns the listed fields from null into empty strings, so Length, concatenation and
            // comparisons work on them for a fresh instance. Fields left out of this list keep
            // returning null, for example FullName, FileAs, User1 to User4, PersonalHomePage,
            // BusinessAddressPostOfficeBox, and the strRTFBody and strHtmlBody bodies.
            this.m_strContactId = "";
            this.m_strMessageClass = "";
            this.m_strTitle = "";
            this.m_strSuffix = "";
            this.m_strDisplayName = "";
            this.m_strReferredBy = "";
            this.m_strSpouseName = "";
            this.m_strFirstName = "";
            this.m_strMiddleName = "";
            this.m_strNickName = "";
            this.m_strLastName = "";
            this.m_strCompanyPhone = "";
            this.m_strBusinessPhone = "";
            this.m_strBusinessPhone2 = "";
            this.m_strHomePhone = "";
            this.m_strHomePhone2 = "";
            this.m_strHomeAddressStreet = "";
            this.m_strHomeAddressCity = "";
            this.m_strHomeAddressCountry = "";
            this.m_strHomeAddressPostalCode = "";
            this.m_strHomeAddressState = "";
            this.m_strHomeAddress = "";
            this.m_strOtherAddressCity = "";
            this.m_strOtherAddressCountry = "";
            this.m_strOtherAddressPostalCode = "";
            this.m_strOtherAddressState = "";
            this.m_strContacts = "";
            this.m_strOtherAddressStreet = "";
            this.m_strBody = "";
            this.m_strCountryOrRegion = "";
            this.m_strBusinessAddressCountry = "";
            this.m_strBusinessAddressCity = "";
            this.m_strBusinessAddressPostalCode = "";
            this.m_strBusinessAddressState = "";
            this.m_strBusinessAddressStreet = "";
            this.m_strDepartment = "";
            this.m_strOffice = "";
            this.m_strProfession = "";
            this.m_strJobTitle = "";
            this.m_strAssistantName = "";
            this.m_strAssistantPhone = "";
            this.m_strManagerName = "";
            this.m_strPager = "";
            this.m_strCarPhoneNumber = "";
            this.m_strOtherPhoneNumber = "";
            this.m_strISDN = "";
            this.m_strIFBR = "";
            this.m_strHomeFax = "";
            this.m_strOtherFax = "";
            this.m_strWebPageAddress1 = "";
            this.m_strEmail1Address = "";
            this.m_strEmail2Address = "";
            this.m_strEmail3Address = "";
            this.m_strEmailAddress2DisplayAs = "";
            this.m_strEmailAddress3DisplayAs = "";
            this.m_strType = "";
            this.m_strDate = "";
            this.m_strAnniversaryDate = "";
            // Stored by reference with no null check, so a null argument is accepted and only
            // shows up when something later uses m_appVariables.
            this.m_appVariables = p_appVariables;
            // Goes through the Importance setter; without this line a new record would report 0.
            this.Importance = 1;
            // Starts at -1 rather than 0, so a record can be told apart from one whose
            // InternetCodePageID has been assigned.
            this.InternetCodePageID = -1;
        }

        /// <summary>
        /// Missing from the constructor's empty-string list, so a new instance returns null here;
        /// outside the assembly it can only be read.
        /// </summary>
        public string ContactAccount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strContactAccount;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strContactAccount = value;
            }
        }

        /// <summary>
        /// The constructor never sets this, so an unset birthday reads as default(DateTime), which
        /// equals DateTime.MinValue. Because DateTime is a value type, absence has to be detected
        /// by comparing with that value, not with null.
        /// </summary>
        public DateTime Birthday
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_Birthday;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_Birthday = value;
            }
        }

        /// <summary>
        /// Returns null until internal code assigns it, unlike strDisplayName, which starts empty.
        /// </summary>
        public string DLName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strDLName;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strDLName = value;
            }
        }

        /// <summary>
        /// The getter returns the ArrayList reference itself. A caller outside the assembly cannot
        /// replace the list, but it can still add or remove elements in it. Before assignment the
        /// value is null, so callers should check before enumerating.
        /// </summary>
        public ArrayList DistItems
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strDistItems;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strDistItems = value;
            }
        }

        /// <summary>
        /// Like ContactAccount, this starts as null rather than empty, so string operations on it
        /// need a null check first.
        /// </summary>
        public string BillingInformation
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strBillingInformation;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strBillingInformation = value;
            }
        }

        /// <summary>
        /// The property and its backing field are spelled with three s. Formatter serialization
        /// records field names, so renaming m_strBusinesssFaxNumber would stop data serialized
        /// under the current name from filling it. The value starts null.
        /// </summary>
        public string BusinesssFaxNumber
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strBusinesssFaxNumber;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strBusinesssFaxNumber = value;
            }
        }

        /// <summary>
        /// Held as one string rather than a collection, and null until set.
        /// </summary>
        public string Children
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strChildren;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strChildren = value;
            }
        }

        /// <summary>
        /// Stored as a plain string with no culture parsing, and null on a new instance.
        /// </summary>
        public string Language
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strLanguage;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strLanguage = value;
            }
        }

        public string Gender
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strGender;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strGender = value;
            }
        }

        /// <summary>
        /// One string value that the class never splits or checks; it is null until assigned.
        /// </summary>
        public string Categories
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strCategories;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strCategories = value;
            }
        }

        public string ComputerNetworkName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strComputerNetworkName;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strComputerNetworkName = value;
            }
        }

        /// <summary>
        /// Also a single string, null until internal code writes it.
        /// </summary>
        public string Companies
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strCompanies;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strCompanies = value;
            }
        }

        /// <summary>
        /// Not derived from the name fields; FirstName and strLastName being filled does not give
        /// FileAs a value, and it stays null until set directly.
        /// </summary>
        public string FileAs
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strFileAs;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strFileAs = value;
            }
        }

        public string Location
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strLocation;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strLocation = value;
            }
        }

        public string Mileage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strMileage;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strMileage = value;
            }
        }

        /// <summary>
        /// One of several phone-number properties with no constructor default, so it reads null
        /// rather than empty until assigned.
        /// </summary>
        public string CallbackTelephoneNumber
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strCallbackTelephoneNumber;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strCallbackTelephoneNumber = value;
            }
        }

        /// <summary>
        /// Independent of strBusinessPhone and strHomePhone. On a new instance those two return
        /// empty strings, while this one returns null.
        /// </summary>
        public string PrimaryTelephoneNumber
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strPrimaryTelephoneNumber;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strPrimaryTelephoneNumber = value;
            }
        }

        /// <summary>
        /// Null on a new instance, the same as the other phone numbers that the constructor does
        /// not touch.
        /// </summary>
        public string MobileTelephoneNumber
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strMobileTelephoneNumber;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strMobileTelephoneNumber = value;
            }
        }

        public string OrganizationalIDNumber
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strOrganizationalIDNumber;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strOrganizationalIDNumber = value;
            }
        }

        public string RadioTelephoneNumber
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strRadioTelephoneNumber;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strRadioTelephoneNumber = value;
            }
        }

        /// <summary>
        /// Has a public setter, unlike most properties here. It is not linked to strHtmlBody or
        /// strBody, so writing one body leaves the others unchanged. It starts null.
        /// </summary>
        public string strRTFBody
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strRTFBody;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.m_strRTFBody = value;
            }
        }

        /// <summary>
        /// Null until set; only code inside the assembly can write it.
        /// </summary>
        public string strFolderId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strFolderId;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strFolderId = value;
            }
        }

        /// <summary>
        /// Publicly writable like strRTFBody, and null until something stores HTML in it.
        /// </summary>
        public string strHtmlBody
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strHtmlBody;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.m_strHtmlBody = value;
            }
        }

        /// <summary>
        /// Stores and returns the caller's array reference as is. Later changes to that array by
        /// whoever holds it show through this getter. The value is null until set.
        /// </summary>
        public byte[] btContactBody
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_btContactBody;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.m_btContactBody = value;
            }
        }

        /// <summary>
        /// The public setter accepts any int without range checks. The constructor sets 1 through
        /// it, so new records report 1, not 0.
        /// </summary>
        public int Importance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_iImportance;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.m_iImportance = value;
            }
        }

        /// <summary>
        /// Reads -1 on a fresh instance because of the constructor, and only assembly code can
        /// change it.
        /// </summary>
        public int InternetCodePageID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_intInternetCodePageID;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_intInternetCodePageID = value;
            }
        }

        /// <summary>
        /// Starts as an empty string, not null. The internal setter can still store null, so
        /// string.IsNullOrEmpty covers both unassigned cases.
        /// </summary>
        public string strContactId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strContactId;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strContactId = value;
            }
        }

        /// <summary>
        /// Also starts as an empty string, so comparisons against message-class text do not throw
        /// on a new instance.
        /// </summary>
        public string strMessageClass
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strMessageClass;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strMessageClass = value;
            }
        }

        /// <summary>
        /// Empty string on a new instance, set by the constructor.
        /// </summary>
        public string Title
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strTitle;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strTitle = value;
            }
        }

        /// <summary>
        /// Empty string on a new instance, matching Title.
        /// </summary>
        public string Suffix
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strSuffix;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strSuffix = value;
            }
        }

        /// <summary>
        /// Not computed from FullName or the name parts. On a new instance strDisplayName.Length is
        /// 0, while FullName.Length throws a NullReferenceException because FullName is still null.
        /// </summary>
        public string strDisplayName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strDisplayName;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strDisplayName = value;
            }
        }

        public string ReferredBy
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strReferredBy;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strReferredBy = value;
            }
        }

        /// <summary>
        /// Empty string by default through the constructor.
        /// </summary>
        public string strSpouseName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strSpouseName;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strSpouseName = value;
            }
        }

        /// <summary>
        /// Null until internal code sets it, even though FirstName, strMiddleName and strLastName
        /// start as empty strings.
        /// </summary>
        public string FullName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strFullName;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strFullName = value;
            }
        }

        /// <summary>
        /// Empty string on a new instance; setting it does not update FullName or strDisplayName.
        /// </summary>
        public string FirstName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strFirstName;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strFirstName = value;
            }
        }

        /// <summary>
        /// Empty string by default, like the other name parts.
        /// </summary>
        public string strMiddleName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strMiddleName;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strMiddleName = value;
            }
        }

        public string strNickName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strNickName;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strNickName = value;
            }
        }

        /// <summary>
        /// Empty string by default; independent of FileAs.
        /// </summary>
        public string strLastName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strLastName;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strLastName = value;
            }
        }

        /// <summary>
        /// User1 through User4 all start null, since the constructor leaves their fields
        /// unassigned.
        /// </summary>
        public string User1
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strUser1;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strUser1 = value;
            }
        }

        public string User2
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strUser2;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strUser2 = value;
            }
        }

        public string User3
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strUser3;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strUser3 = value;
            }
        }

        public string User4
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strUser4;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strUser4 = value;
            }
        }

        /// <summary>
        /// Starts null, while the separate web page field behind m_strWebPageAddress1 starts as an
        /// empty string.
        /// </summary>
        public string PersonalHomePage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strPersonalHomePage;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strPersonalHomePage = value;
            }
        }

        /// <summary>
        /// Empty string by default through the constructor.
        /// </summary>
        public string strCompanyPhone
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strCompanyPhone;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strCompanyPhone = value;
            }
        }

        public string strBusinessPhone
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strBusinessPhone;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strBusinessPhone = value;
            }
        }

        public string strBusinessPhone2
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strBusinessPhone2;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strBusinessPhone2 = value;
            }
        }

        /// <summary>
        /// Empty string by default, as is strHomePhone2.
        /// </summary>
        public string strHomePhone
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strHomePhone;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strHomePhone = value;
            }
        }

        public string strHomePhone2
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strHomePhone2;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strHomePhone2 = value;
            }
        }

        /// <summary>
        /// One of the separate home address parts, each starting as an empty string.
        /// </summary>
        public string strHomeAddressStreet
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strHomeAddressStreet;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strHomeAddressStreet = value;
            }
        }

        public string strHomeAddressCity
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strHomeAddressCity;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strHomeAddressCity = value;
            }
        }

        public string strHomeAddressCountry
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strHomeAddressCountry;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strHomeAddressCountry = value;
            }
        }

        /// <summary>
        /// Has no str prefix like its neighbours, but is backed by a field the constructor sets to
        /// an empty string.
        /// </summary>
        public string HomeAddressPostalCode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strHomeAddressPostalCode;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strHomeAddressPostalCode = value;
            }
        }

        public string strHomeAddressState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strHomeAddressState;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strHomeAddressState = value;
            }
        }

        /// <summary>
        /// A separate field from the street, city, state, postal code and country parts. Writing
        /// the parts does not change this value, and writing this value does not change the parts.
        /// </summary>
        public string strHomeAddress
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strHomeAddress;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strHomeAddress = value;
            }
        }

        /// <summary>
        /// Empty string by default, like every other-address part set in the constructor.
        /// </summary>
        public string strOtherAddressCity
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strOtherAddressCity;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strOtherAddressCity = value;
            }
        }

        public string strOtherAddressCountry
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strOtherAddressCountry;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strOtherAddressCountry = value;
            }
        }

        /// <summary>
        /// Empty string on a new instance, though its name lacks the str prefix.
        /// </summary>
        public string OtherAddressPostalCode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strOtherAddressPostalCode;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strOtherAddressPostalCode = value;
            }
        }

        public string strOtherAddressState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strOtherAddressState;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strOtherAddressState = value;
            }
        }

        /// <summary>
        /// Held as one string, not a collection, and empty by default.
        /// </summary>
        public string Contacts
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strContacts;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strContacts = value;
            }
        }

        public string strOtherAddressStreet
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strOtherAddressStreet;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strOtherAddressStreet = value;
            }
        }

        /// <summary>
        /// Starts as an empty string. Unlike strRTFBody and strHtmlBody, only code inside the
        /// assembly can set it.
        /// </summary>
        public string strBody
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strBody;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strBody = value;
            }
        }

        /// <summary>
        /// Separate from the home, other and business country properties; it starts as an empty
        /// string.
        /// </summary>
        public string CountryOrRegion
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strCountryOrRegion;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strCountryOrRegion = value;
            }
        }

        /// <summary>
        /// Empty string by default, like the business city, state, postal code and street.
        /// </summary>
        public string BusinessAddressCountry
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strBusinessAddressCountry;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strBusinessAddressCountry = value;
            }
        }

        /// <summary>
        /// Left out of the constructor's list, so it returns null while BusinessAddressCity,
        /// BusinessAddressCountry and the other business parts return empty strings.
        /// </summary>
        public string BusinessAddressPostOfficeBox
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.m_strBusinessAddressPostOfficeBox;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                this.m_strBusinessAddressPostOfficeBox = value;
            }
        }
    }
}
