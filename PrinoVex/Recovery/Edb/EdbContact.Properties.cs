/*
 * Holds the values of one contact or distribution-list item and exposes them through properties
 * that anyone can read but, with four exceptions, only code in the same assembly can set. The
 * constructor stores the application variables, sets most string fields to empty strings, and
 * starts Importance at 1 and InternetCodePageID at -1. Fields the constructor does not touch stay
 * null until something assigns them, so callers should expect either null or an empty string.
 * ParseDistListMembers turns a binary member blob into a list of DistListEntry objects, each with
 * a name, type and email string. The encoding helpers and the parser catch their own exceptions
 * and send the message and stack trace to the shared log in EdbEngine.ObjectHolder instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections;
using System.IO;


using TORTEZA;
using TORTEZA.DalvoNix;

namespace PrinoVex.Recovery.Edb
{  
////####################### EdbContact 
         #region CContactItem
  
        [Serializable]
        public partial class EdbContact
        {
            #region <private variables>
            /// <summary>
            /// Set from the constructor argument once every field default has been applied. It is
            /// kept as given, so a null argument stays null.
            /// </summary>
            EdbEngine.ApplicationVariables m_appVariables;
            /// <summary>
            /// Public so other code can attach the contact object directly. The constructor resets
            /// it to null.
            /// </summary>
            public ContactItem m_oContact;
            /// <summary>
            /// Also public and also set to null by the constructor. It sits alongside m_oContact,
            /// and either one can be filled in later.
            /// </summary>
            public DistListItem m_oDistList;
             internal EdbEngine.EdbMessageOffset m_edbMessageOffset;
            internal string m_messageID;
            internal ArrayList m_attachOffsetList;
            /// <summary>
            /// Static, so one table is shared by every EdbContact in the process. Being static, it
            /// is not part of the instance data that [Serializable] covers.
            /// </summary>
            internal static Hashtable m_hshContactMap;
            /// <summary>
            /// Public array that starts null. Nothing in this class allocates or fills it.
            /// </summary>
            public EdbAttachment[] objContactAttachment;
            #endregion

            #region <local variables>
            /// <summary>
            /// This is the first of several fields the constructor leaves null, along with DLName,
            /// BillingInformation, FileAs, the phone numbers up to RadioTelephoneNumber, and the
            /// body fields. Their getters return null on a fresh object.
            /// </summary>
            private string m_strContactAccount;
            /// <summary>
            /// A DateTime struct, so until Birthday is set it holds default(DateTime), which is
            /// DateTime.MinValue, rather than null.
            /// </summary>
            private DateTime m_Birthday;
            private string m_strDLName;
            /// <summary>
            /// Despite the str prefix this holds an ArrayList, and it stays null until DistItems is
            /// assigned. ParseDistListMembers builds the same kind of list but does not store it
            /// here itself.
            /// </summary>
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
            /// <summary>
            /// The RTF body, the HTML body and the raw body bytes have public setters, so code
            /// outside the assembly can replace them too.
            /// </summary>
            private string m_strRTFBody;
            private string m_strFolderId;
            private string m_strHtmlBody;
            /// <summary>
            /// The getter and setter pass the array reference straight through, so changes made to
            /// the array afterward are seen by everyone holding it.
            /// </summary>
            private byte[] m_btContactBody;
            /// <summary>
            /// Starts at 1 because the constructor assigns it through the Importance property.
            /// </summary>
            private int m_iImportance;
            /// <summary>
            /// Starts at -1 because the constructor assigns it through the internal setter.
            /// </summary>
            private int m_intInternetCodePageID;
            /// <summary>
            /// This is the first of the fields the constructor sets to "", so its getter returns an
            /// empty string, never null, until it is reassigned.
            /// </summary>
            private string m_strContactId;
            private string m_strMessageClass;
            
            private string m_strTitle;
            private string m_strSuffix;
            private string m_strDisplayName;
            private string m_strReferredBy;
            private string m_strSpouseName;
            /// <summary>
            /// Unlike the first, middle, nick and last name fields, the constructor does not
            /// initialize this one, so FullName is null on a fresh object.
            /// </summary>
            private string m_strFullName;
            private string m_strFirstName;
            private string m_strMiddleName;
            private string m_strNickName;
            private string m_strLastName;
            /// <summary>
            /// User1 through User4 and PersonalHomePage are not set in the constructor and stay
            /// null until assigned.
            /// </summary>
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
            /// <summary>
            /// ISDN, IFBR and the home and other fax fields start as "". TelexNumber and
            /// BusinessAddress are skipped by the constructor and start as null.
            /// </summary>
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
            /// <summary>
            /// IMAddress, Hobby, the TTY/TDD number and ZIPorPostalCode are not initialized in the
            /// constructor, so they read as null at first.
            /// </summary>
            private string m_strIMAddress;
            private string m_strHobby;
            private string m_strTTYTDDTelephoneNumber;
            private string m_strZIPorPostalCode;
            #endregion

            #region <constructors>


            /// <summary>
            /// Sets defaults before taking the argument. The reference fields are cleared, a long
            /// run of string fields becomes "", the application variables are stored, and
            /// Importance and InternetCodePageID get their starting numbers through their
            /// properties.
            /// </summary>
            public EdbContact(EdbEngine.ApplicationVariables p_appVariables)
            {
                // This is overwritten near the end of the constructor, so after construction the
                // field always equals p_appVariables.
                m_appVariables = null;
                m_oContact = null;
                m_oDistList = null;
                                                
                // Each assignment here makes the matching getter return an empty string instead of
                // null. Fields missing from this run (FullName, User1–User4,
                // BusinessAddressPostOfficeBox, TelexNumber, BusinessAddress and others) keep the
                // default null.
                m_strContactId="";
                m_strMessageClass="";
                m_strTitle="";
                m_strSuffix="";
                m_strDisplayName="";
                m_strReferredBy="";
                m_strSpouseName="";
             
                m_strFirstName="";
                m_strMiddleName="";
                m_strNickName="";
                m_strLastName="";
                
                m_strCompanyPhone="";
                m_strBusinessPhone="";
                m_strBusinessPhone2="";
                m_strHomePhone="";
                m_strHomePhone2="";
              
                m_strHomeAddressStreet="";
                m_strHomeAddressCity="";
                m_strHomeAddressCountry="";
               
                m_strHomeAddressPostalCode="";
                m_strHomeAddressState="";
                m_strHomeAddress="";
              
                m_strOtherAddressCity="";
                m_strOtherAddressCountry="";
                m_strOtherAddressPostalCode="";
                m_strOtherAddressState="";
                m_strContacts="";
                
                m_strOtherAddressStreet="";
                m_strBody="";
                m_strCountryOrRegion="";
                
                m_strBusinessAddressCountry="";
                
                m_strBusinessAddressCity="";
               
                m_strBusinessAddressPostalCode="";
                m_strBusinessAddressState="";
                m_strBusinessAddressStreet="";
                m_strDepartment="";
                m_strOffice="";
                m_strProfession="";
                m_strJobTitle="";
                m_strAssistantName="";
                m_strAssistantPhone="";
                m_strManagerName="";
                m_strPager="";
                
                m_strCarPhoneNumber="";
                m_strOtherPhoneNumber="";
                m_strISDN="";
                m_strIFBR="";
                m_strHomeFax="";
                
                m_strOtherFax="";
                m_strWebPageAddress1="";
                m_strEmail1Address="";
                m_strEmail2Address="";
                m_strEmail3Address="";
                m_strEmailAddress2DisplayAs="";
                m_strEmailAddress3DisplayAs="";
                m_strType="";
                m_strDate="";
                m_strAnniversaryDate="";

                // Stored only after every field default has been applied. Any value is accepted,
                // including null.
                m_appVariables = p_appVariables;
                // Goes through the public Importance setter, so a fresh contact reports 1 until
                // something changes it.
                Importance = 1;

                // Goes through the internal setter. A fresh contact reports -1 here until the code
                // page is assigned.
                InternetCodePageID = -1;


            }
            #endregion

            #region <methods>
            #region <Local Properties>
            /// <summary>
            /// Encodes the text as ASCII and writes the bytes as one hex string with no separators.
            /// For example, "AB" becomes "41-42" from BitConverter and "4142" after the replace.
            /// Returns true when that hex does not match the pattern built from the byte count, that
            /// is, unless every byte is '?' (3F). An empty string gives empty hex, which (3F){0}
            /// matches, so it returns false. A null string throws in GetBytes, is logged, and
            /// returns false.
            /// </summary>
            private bool IsUnicodeEncoding( string p_strText)
            {
                // Also the value returned when encoding throws, because the catch block only logs.
                bool blnIsUnicode = false;
                System.Text.ASCIIEncoding objAscii = new System.Text.ASCIIEncoding();
                try
                {
                    // ASCIIEncoding turns every character above U+007F into '?', byte 3F. A string
                    // made only of non-ASCII characters, such as two CJK characters, therefore
                    // encodes to 3F3F.
                    byte[] asciiData = objAscii.GetBytes(p_strText);
                    string strAsciiData = BitConverter.ToString(asciiData);
                    strAsciiData = strAsciiData.Replace("-", "");
                    // The repeat count is the byte count, so 5 bytes give the pattern text (3F){5}.
                    string strAsciiDataPattern = "(3F){" + asciiData.Length.ToString() + "}";
                    // IsMatch is not anchored, but the hex text is exactly 2 × byte count
                    // characters long, which is just what the pattern needs. A match can only
                    // start at position 0 and cover the whole string. For "??" or two non-ASCII
                    // characters the hex is 3F3F, the pattern is (3F){2}, it matches, and the
                    // result stays false. For "A?" the hex is 413F, there is no match, and the
                    // result becomes true.
                    if (!System.Text.RegularExpressions.Regex.IsMatch(strAsciiData, strAsciiDataPattern))
                        blnIsUnicode = true;
                }
                catch (Exception ex)
                {
                    // The message and stack trace go to the shared log, and the method still
                    // returns false instead of rethrowing.
                    EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                    EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                }
                return blnIsUnicode;
            }

            /// <summary>
            /// Encodes the text as UTF-16 little-endian and checks the high byte of the first one
            /// or two characters. For "AB" the bytes are 41 00 42 00, bytes 1 and 3 are both 0, so
            /// it returns true. An empty string gives no bytes and returns false. A null string
            /// throws inside GetBytes, is logged, and returns false.
            /// </summary>
            private bool IsUnicodeEncodingAlternate(string p_strText)
            {
                bool blnIsUnicode = false;
                // The parameterless UnicodeEncoding is little-endian, and GetBytes adds no
                // byte-order mark, so byte 1 is the high byte of the first character and byte 3 is
                // the high byte of the second.
                System.Text.UnicodeEncoding objUnicode = new System.Text.UnicodeEncoding();
                try
                {
                    byte[] unicodeData = objUnicode.GetBytes(p_strText);
                    // With two or more characters, both high bytes must be zero, meaning both
                    // characters are below U+0100. Characters after the second are not examined.
                    if ((unicodeData.Length >= 4) && (((unicodeData[1] == 0) && (unicodeData[3] == 0))))
                        return true;
                    else if ((unicodeData.Length <4) && (unicodeData.Length >=1) && (unicodeData[1]==0))
                         return true;
                    
                }
                catch (Exception ex)
                {   EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                    EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                }
                // Reached only when neither branch returned early or the encoding threw, so the
                // value here is always false.
                return blnIsUnicode;
            }

            /// <summary>
            /// Reads the UTF-16 little-endian bytes back as UTF-16, so the text comes back
            /// unchanged. For example, "AB" gives 41 00 42 00 and then "AB" again. A null input is
            /// logged and yields an empty string.
            /// </summary>
            private string ConvertAssciStringFromUnicode(string strUnicode)
            {
                // Stays "" if the encoding throws, which is the only way an empty result comes
                // from non-empty input.
                string strReturn = "";
                System.Text.UnicodeEncoding objUnicode = new System.Text.UnicodeEncoding();
                System.Text.ASCIIEncoding objAscii = new System.Text.ASCIIEncoding();
                try
                {
                    byte[] unicodeData = objUnicode.GetBytes(strUnicode);
                    strReturn = objUnicode.GetString(unicodeData);
                }
                catch (Exception ex)
                {
                    EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                    EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                }
                return strReturn;

            }

            /// <summary>
            /// Appends one line, made of the column name, a space and the value, to a .txt file
            /// named after f_strFileName in a fixed folder. For example, "Title" and "Dr" give the
            /// line "Title Dr". No exception is caught here, so a missing folder or an I/O failure
            /// reaches the caller.
            /// </summary>
            private void addColValues(string f_strFileName , string colName, string p_strValue)
            {
                StreamWriter sw = null;
                // Creates an empty file when none exists and closes it right away, so the append
                // below always opens an existing file.
                if (!File.Exists(@"D:\Column  Information\" + f_strFileName + ".txt"))
                {
                    sw = File.CreateText(@"D:\Column  Information\" + f_strFileName + ".txt");
                    sw.Close();
                }
                // Each call opens and closes the file, so consecutive calls add lines in call
                // order.
                using (sw = File.AppendText(@"D:\Column  Information\" + f_strFileName + ".txt"))
                {
                    sw.Write(colName + " ");
                    sw.WriteLine(p_strValue);
                    sw.Close();
                }
            }

            /// <summary>
            /// Reads a count byte, skips to the first record, then reads each record as three
            /// zero-terminated 16-bit strings: name, type and email. One DistListEntry is added per
            /// record that reads fully. A record that throws is logged and left out, and the loop
            /// goes on to the next index.
            /// </summary>
            internal void ParseDistListMembers(ref byte[] p_btData , out ArrayList p_allRecords)
            {
                string strData = null;
                int iRecord = 0;
                string strName = null;
                string strType = null;
                string strEmailID = null;
                
               TORTEZA.DalvoNix.DistListEntry objDistList;

                MemoryStream msData = null;
                BinaryReader brData = null;
                StringBuilder strValue = null;
                Int16 iVal = 0;

                Int64 lngDataOffset = 0;
                int iPropCount = 0;

                // Assigned before any reading, so the caller always gets a list. It is empty when
                // the header cannot be read, for example with a null or empty array.
                p_allRecords = new ArrayList();

                        try
                        {
                            objDistList = new TORTEZA.DalvoNix.DistListEntry();
                            strValue = new StringBuilder();
                            // Builds the whole blob as hex before reading. A null array throws
                            // here, so control goes straight to the outer catch with an empty
                            // list.
                            strData = BitConverter.ToString(p_btData).Replace("-", "");
                            msData = new MemoryStream(p_btData);
                            brData = new BinaryReader(msData);
                            // The first byte is read as a count from 0 to 255. An empty array
                            // throws EndOfStreamException here, which the outer catch logs.
                            iPropCount = (int )brData.ReadByte();
                            // Integer division, so a count of 7 gives 3 records and a count of 1
                            // gives none, in which case the loop body never runs.
                            iRecord = iPropCount/2;
                            // The first record starts at count + 24 bytes from the beginning of
                            // the blob. For example, a count of 6 moves the position to 30. The
                            // count byte itself is included in that offset.
                            brData.BaseStream.Position = iPropCount+24;
                            lngDataOffset = brData.BaseStream.Position;
                        
                        // Every failure inside the loop is caught per record, so the outer catch
                        // only sees errors from the setup steps above.
                        for (int i=0; i< iRecord; i++)
                        {

                            try
                            {

                                // The builder is shared across records, so it is cleared first.
                                // Otherwise a record would begin with text left over from one that
                                // failed.
                                if (strValue.Length > 0)
                                    strValue.Remove(0, strValue.Length);

                     
                                // A new entry is made for each record so that the objects in the
                                // list are distinct and not one object overwritten again and
                                // again.
                                objDistList = new TORTEZA.DalvoNix.DistListEntry();
                                objDistList.Type = null;
                                objDistList.Name = null ;
                                objDistList.EmailID = null;

                                // ReadInt16 is little-endian. Each nonzero value becomes one
                                // character until a 0 terminator. The unchecked cast keeps code
                                // units at U+8000 and above, because a negative short such as -1
                                // becomes U+FFFF. A missing terminator runs off the end and throws
                                // EndOfStreamException.
                                iVal = brData.ReadInt16();
                                while (iVal != 0)
                                {
                                    strValue.Append((char)iVal);
                                    iVal = brData.ReadInt16();
                                }
                                strName = strValue.ToString();
                                objDistList.Name = strName;

                                strValue.Remove(0, strValue.Length);
                                // The second string of the record, read the same way after the
                                // name's terminator, which leaves the stream right at its first
                                // code unit.
                                iVal = brData.ReadInt16();
                                while (iVal != 0)
                                {
                                    strValue.Append((char)iVal);
                                    iVal = brData.ReadInt16();
                                }
                                strType = strValue.ToString();
                                objDistList.Type = strType ;

                                strValue.Remove(0, strValue.Length);
                                // The third string, read the same way, ends the record's text
                                // part.
                                iVal = brData.ReadInt16();
                                while (iVal != 0)
                                {
                                    strValue.Append((char)iVal);
                                    iVal = brData.ReadInt16();
                                }
                                strEmailID = strValue.ToString();
                                objDistList.EmailID = strEmailID;
                                // Only reached after all three strings read successfully, so a
                                // record that fails partway is never added.
                                p_allRecords.Add(objDistList);

                                // 24 bytes are skipped between records but not after the last one,
                                // so the stream ends right after the final email terminator.
                                if (i != iRecord - 1)
                                    brData.BaseStream.Position = brData.BaseStream.Position + 24;
                            }
                            catch (Exception ex)
                            {
                            // After a failure the stream stays wherever the error left it, and the
                            // next iteration reads from there. Once the stream has run out, every
                            // later record fails too, and each failure logs these three lines.
                            EdbEngine.ObjectHolder.m_objLogFile.Error("in loop");
                            EdbEngine.ObjectHolder.m_objLogFile.Error( ex.Message);
                            EdbEngine.ObjectHolder.m_objLogFile.Error( ex.StackTrace);
                            }
                        
                        }
                }

                        catch (Exception ex)
                        {
                            // Reached only from the setup steps, so at this point p_allRecords is
                            // still the empty list created above.
                            EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                            EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                        }
            
            }
            #endregion

            #region <Public Properties>

            /// <summary>
            /// Like most properties below, the getter is public and the setter is internal, so only
            /// code in this assembly fills in the contact. Its value is null until set.
            /// </summary>
            public string ContactAccount
            {
                get { return m_strContactAccount; }
                internal set
                {
                    m_strContactAccount = value;
                }
            }

            /// <summary>
            /// Returns DateTime.MinValue until the setter runs, since DateTime cannot be null.
            /// </summary>
            public DateTime Birthday
            {
                get { return m_Birthday; }
                internal set
                {
                    m_Birthday = value;
                }
            }

            /// <summary>
            /// Null on a fresh object because the constructor leaves m_strDLName unset.
            /// </summary>
            public string DLName
            {
                get { return m_strDLName; }
                internal set {m_strDLName = value;}
            }


            /// <summary>
            /// Returns the stored ArrayList reference itself, so callers that add or remove items
            /// change the contact's own list.
            /// </summary>
            public ArrayList DistItems
            {
                get { return m_strDistItems; }
                internal set { m_strDistItems = value; }
            }

            /// <summary>
            /// This property and the ones that follow up to RadioTelephoneNumber read fields the
            /// constructor does not set, so they return null until assigned.
            /// </summary>
            public string BillingInformation
            {
                get { return m_strBillingInformation; }
                internal set { m_strBillingInformation = value; }
            }

            public string BusinesssFaxNumber
            {
                get { return m_strBusinesssFaxNumber; }
                internal set { m_strBusinesssFaxNumber = value; }
            }

            public string Children
            {
                get { return m_strChildren; }
                internal set { m_strChildren = value; }
            }

            public string Language
            {
                get { return m_strLanguage; }
                internal set { m_strLanguage = value; }
            }

            public string Gender
            {
                get { return m_strGender; }
                internal set { m_strGender = value; }
            }

            public string Categories
            {
                get { return m_strCategories; }
                internal set { m_strCategories = value; }
            }

            public string ComputerNetworkName
            {
                get { return m_strComputerNetworkName; }
                internal set { m_strComputerNetworkName = value; }
            }

            public string Companies
            {
                get { return m_strCompanies; }
                internal set { m_strCompanies = value; }
            }

            public string FileAs
            {
                get { return m_strFileAs; }
                internal set { m_strFileAs = value; }
            }

            public string Location
            {
                get { return m_strLocation; }
                internal set { m_strLocation = value; }
            }

            public string Mileage
            {
                get { return m_strMileage; }
                internal set { m_strMileage = value; }
            }

            public string CallbackTelephoneNumber
            {
                get { return m_strCallbackTelephoneNumber; }
                internal set { m_strCallbackTelephoneNumber = value; }
            }

            public string PrimaryTelephoneNumber
            {
                get { return m_strPrimaryTelephoneNumber; }
                internal set { m_strPrimaryTelephoneNumber = value; }
            }

            public string MobileTelephoneNumber
            {
                get { return m_strMobileTelephoneNumber; }
                internal set { m_strMobileTelephoneNumber = value; }
            }

            public string OrganizationalIDNumber
            {
                get { return m_strOrganizationalIDNumber; }
                internal set { m_strOrganizationalIDNumber = value; }
            }

            public string RadioTelephoneNumber
            {
                get { return m_strRadioTelephoneNumber; }
                internal set { m_strRadioTelephoneNumber = value; }
            }

            /// <summary>
            /// One of four properties with a public setter. Code outside the assembly may assign
            /// the RTF body, and it is null until then.
            /// </summary>
            public string strRTFBody
            {
                get { return m_strRTFBody; }
                set { m_strRTFBody = value; }
            }

            /// <summary>
            /// The getter is public and the setter internal. It is null on a fresh object.
            /// </summary>
            public string strFolderId
            {
                get { return m_strFolderId; }
                internal set { m_strFolderId = value; }
            }

            /// <summary>
            /// The HTML body has a public setter, like strRTFBody, and starts as null.
            /// </summary>
            public string strHtmlBody
            {
                get { return m_strHtmlBody; }
                set { m_strHtmlBody = value; }
            }

            /// <summary>
            /// Public in both directions. The getter returns the stored array itself, not a copy.
            /// </summary>
            public byte[] btContactBody
            {
                get { return m_btContactBody; }
                set { m_btContactBody = value; }
            }

            /// <summary>
            /// Public setter. It starts at 1 from the constructor, and any int is accepted with no
            /// range check.
            /// </summary>
            public int Importance
            {
                get { return m_iImportance; }
                set { m_iImportance = value; }
            }

            /// <summary>
            /// It reads -1 until the internal setter assigns a real code page.
            /// </summary>
            public int InternetCodePageID
            {
                get { return m_intInternetCodePageID; }
                internal set { m_intInternetCodePageID = value; }
            }

            /// <summary>
            /// Starts as "" from the constructor, so comparisons against it do not need a null
            /// check at first.
            /// </summary>
            public string strContactId
            {
                get { return m_strContactId; }
                internal set { m_strContactId = value; }
            }

            /// <summary>
            /// Starts as "" and is changed only through the internal setter.
            /// </summary>
            public string strMessageClass
            {
                get { return m_strMessageClass; }
                internal set { m_strMessageClass = value; }
            }

            

            /// <summary>
            /// Title, Suffix, strDisplayName, ReferredBy and strSpouseName all start as "".
            /// </summary>
            public string Title
            {
                get { return m_strTitle; }
                internal set { m_strTitle = value; }
            }

            public string Suffix
            {
                get { return m_strSuffix; }
                internal set { m_strSuffix = value; }
            }

            public string strDisplayName
            {
                get { return m_strDisplayName; }
                internal set { m_strDisplayName = value; }
            }

            public string ReferredBy
            {
                get { return m_strReferredBy; }
                internal set { m_strReferredBy = value; }
            }

            public string strSpouseName
            {
                get { return m_strSpouseName; }
                internal set { m_strSpouseName = value; }
            }

            /// <summary>
            /// Unlike FirstName, which starts as "", this returns null until assigned, because its
            /// field is skipped by the constructor.
            /// </summary>
            public string FullName
            {
                get { return m_strFullName; }
                internal set { m_strFullName = value; }
            }

            /// <summary>
            /// This and strMiddleName, strNickName and strLastName start as "".
            /// </summary>
            public string FirstName
            {
                get { return m_strFirstName; }
                internal set { m_strFirstName = value; }
            }

            public string strMiddleName
            {
                get { return m_strMiddleName; }
                internal set { m_strMiddleName = value; }
            }

            public string strNickName
            {
                get { return m_strNickName; }
                internal set { m_strNickName = value; }
            }

            public string strLastName
            {
                get { return m_strLastName; }
                internal set { m_strLastName = value; }
            }

            /// <summary>
            /// User1 to User4 return null on a fresh object.
            /// </summary>
            public string User1
            {
                get { return m_strUser1; }
                internal set { m_strUser1 = value; }
            }

            public string User2
            {
                get { return m_strUser2; }
                internal set { m_strUser2 = value; }
            }

            public string User3
            {
                get { return m_strUser3; }
                internal set { m_strUser3 = value; }
            }

            public string User4
            {
                get { return m_strUser4; }
                internal set { m_strUser4 = value; }
            }

            /// <summary>
            /// Null until assigned, since the constructor skips m_strPersonalHomePage.
            /// </summary>
            public string PersonalHomePage
            {
                get { return m_strPersonalHomePage; }
                internal set { m_strPersonalHomePage = value; }
            }

            /// <summary>
            /// The company, business and home phone properties that follow all start as "".
            /// </summary>
            public string strCompanyPhone
            {
                get { return m_strCompanyPhone; }
                internal set { m_strCompanyPhone = value; }
            }

            
            public string strBusinessPhone
            {
                get { return m_strBusinessPhone; }
                internal set { m_strBusinessPhone = value; }
            }

            public string strBusinessPhone2
            {
                get { return m_strBusinessPhone2; }
                internal set { m_strBusinessPhone2 = value; }
            }

            public string strHomePhone
            {
                get { return m_strHomePhone; }
                internal set { m_strHomePhone = value; }
            }

            public string strHomePhone2
            {
                get { return m_strHomePhone2; }
                internal set { m_strHomePhone2 = value; }
            }

            /// <summary>
            /// The home address parts (street, city, country, postal code, state) and the combined
            /// strHomeAddress all start as "".
            /// </summary>
            public string strHomeAddressStreet
            {
                get { return m_strHomeAddressStreet; }
                internal set { m_strHomeAddressStreet = value; }
            }

            public string strHomeAddressCity
            {
                get { return m_strHomeAddressCity; }
                internal set { m_strHomeAddressCity = value; }
            }

            public string strHomeAddressCountry
            {
                get { return m_strHomeAddressCountry; }
                internal set { m_strHomeAddressCountry = value; }
            }

            /// <summary>
            /// There is no str prefix on this property, but it uses the same backing field naming
            /// as its neighbours and also starts as "".
            /// </summary>
            public string HomeAddressPostalCode
            {
                get { return m_strHomeAddressPostalCode; }
                internal set { m_strHomeAddressPostalCode = value; }
            }

            public string strHomeAddressState
            {
                get { return m_strHomeAddressState; }
                internal set { m_strHomeAddressState = value; }
            }

            public string strHomeAddress
            {
                get { return m_strHomeAddress; }
                internal set { m_strHomeAddress = value; }
            }

            /// <summary>
            /// The other-address city, country, postal code, state and street, as well as Contacts,
            /// strBody and CountryOrRegion, start as "".
            /// </summary>
            public string strOtherAddressCity
            {
                get { return m_strOtherAddressCity; }
                internal set { m_strOtherAddressCity = value; }
            }

            public string strOtherAddressCountry
            {
                get { return m_strOtherAddressCountry; }
                internal set { m_strOtherAddressCountry = value; }
            }

            public string OtherAddressPostalCode
            {
                get { return m_strOtherAddressPostalCode; }
                internal set { m_strOtherAddressPostalCode = value; }
            }

            public string strOtherAddressState
            {
                get { return m_strOtherAddressState; }
                internal set { m_strOtherAddressState = value; }
            }

            public string Contacts
            {
                get { return m_strContacts; }
                internal set { m_strContacts = value; }
            }

            public string strOtherAddressStreet
            {
                get { return m_strOtherAddressStreet; }
                internal set { m_strOtherAddressStreet = value; }
            }

            public string strBody
            {
                get { return m_strBody; }
                internal set { m_strBody = value; }
            }

            public string CountryOrRegion
            {
                get { return m_strCountryOrRegion; }
                internal set { m_strCountryOrRegion = value; }
            }

            /// <summary>
            /// The business country, city, postal code, state and street start as "".
            /// </summary>
            public string BusinessAddressCountry
            {
                get { return m_strBusinessAddressCountry; }
                internal set { m_strBusinessAddressCountry = value; }
            }

            /// <summary>
            /// This one starts as null, because the constructor leaves the post-office-box field
            /// unset.
            /// </summary>
            public string BusinessAddressPostOfficeBox
            {
                get { return m_strBusinessAddressPostOfficeBox; }
                internal set { m_strBusinessAddressPostOfficeBox = value; }
            }

            public string strBusinessAddressCity
            {
                get { return m_strBusinessAddressCity; }
                internal set { m_strBusinessAddressCity = value; }
            }

            public string BusinessAddressPostalCode
            {
                get { return m_strBusinessAddressPostalCode; }
                internal set { m_strBusinessAddressPostalCode = value; }
            }

            public string strBusinessAddressState
            {
                get { return m_strBusinessAddressState; }
                internal set { m_strBusinessAddressState = value; }
            }

            public string strBusinessAddressStreet
            {
                get { return m_strBusinessAddressStreet; }
                internal set { m_strBusinessAddressStreet = value; }
            }

            /// <summary>
            /// The department, office, profession, job title, assistant, manager and pager
            /// properties start as "".
            /// </summary>
            public string strDepartment
            {
                get { return m_strDepartment; }
                internal set { m_strDepartment = value; }
            }

            public string strOffice
            {
                get { return m_strOffice; }
                internal set { m_strOffice = value; }
            }

            public string strProfession
            {
                get { return m_strProfession; }
                internal set { m_strProfession = value; }
            }

            public string strJobTitle
            {
                get { return m_strJobTitle; }
                internal set { m_strJobTitle = value; }
            }

            public string strAssistantName
            {
                get { return m_strAssistantName; }
                internal set { m_strAssistantName = value; }
            }

            public string strAssistantPhone
            {
                get { return m_strAssistantPhone; }
                internal set { m_strAssistantPhone = value; }
            }

            public string strManagerName
            {
                get { return m_strManagerName; }
                internal set { m_strManagerName = value; }
            }

            public string strPager
            {
                get { return m_strPager; }
                internal set { m_strPager = value; }
            }

            /// <summary>
            /// The car, other, ISDN, IFBR and home fax numbers start as "".
            /// </summary>
            public string strCarPhoneNumber
            {
                get { return m_strCarPhoneNumber; }
                internal set { m_strCarPhoneNumber = value; }
            }

            public string strOtherPhoneNumber
            {
                get { return m_strOtherPhoneNumber; }
                internal set { m_strOtherPhoneNumber = value; }
            }

            public string strISDN
            {
                get { return m_strISDN; }
                internal set { m_strISDN = value; }
            }

            public string strIFBR
            {
                get { return m_strIFBR; }
                internal set { m_strIFBR = value; }
            }

            public string strHomeFax
            {
                get { return m_strHomeFax; }
                internal set { m_strHomeFax = value; }
            }

            /// <summary>
            /// Null until assigned, because m_strTelexNumber is not set in the constructor.
            /// </summary>
            public string TelexNumber
            {
                get { return m_strTelexNumber; }
                internal set { m_strTelexNumber = value; }
            }

            /// <summary>
            /// This returns null on a fresh object, while the individual business address parts
            /// start as "".
            /// </summary>
            public string strBusinessAddress
            {
                get { return m_strBusinessAddress; }
                internal set { m_strBusinessAddress = value; }
            }

            /// <summary>
            /// Other fax and the first web page address start as "".
            /// </summary>
            public string strOtherFax
            {
                get { return m_strOtherFax; }
                internal set { m_strOtherFax = value; }
            }

            public string strWebPageAddress1
            {
                get { return m_strWebPageAddress1; }
                internal set { m_strWebPageAddress1 = value; }
            }

            /// <summary>
            /// The three email addresses and the two DisplayAs strings start as "".
            /// </summary>
            public string Email1Address
            {
                get { return m_strEmail1Address; }
                internal set { m_strEmail1Address = value; }
            }

            public string Email2Address
            {
                get { return m_strEmail2Address; }
                internal set { m_strEmail2Address = value; }
            }

            public string Email3Address
            {
                get { return m_strEmail3Address; }
                internal set { m_strEmail3Address = value; }
            }

            public string strEmailAddress2DisplayAs
            {
                get { return m_strEmailAddress2DisplayAs; }
                internal set { m_strEmailAddress2DisplayAs = value; }
            }

            public string strEmailAddress3DisplayAs
            {
                get { return m_strEmailAddress3DisplayAs; }
                internal set { m_strEmailAddress3DisplayAs = value; }
            }

            /// <summary>
            /// strType, strDate and strAnniversaryDate are stored as plain strings, not parsed
            /// dates, and they start as "".
            /// </summary>
            public string strType
            {
                get { return m_strType; }
                internal set { m_strType = value; }
            }

            public string strDate
            {
                get { return m_strDate; }
                internal set { m_strDate = value; }
            }

            public string strAnniversaryDate
            {
                get { return m_strAnniversaryDate; }
                internal set { m_strAnniversaryDate = value; }
            }

            /// <summary>
            /// Null until assigned, like Hobby and TTYTDDTelephoneNumber after it.
            /// </summary>
            public string IMAddress
            {
                get { return m_strIMAddress; }
                internal set { m_strIMAddress = value; }
            }

            public string Hobby
            {
                get { return m_strHobby; }
                internal set { m_strHobby = value; }
            }

            public string TTYTDDTelephoneNumber
            {
                get { return m_strTTYTDDTelephoneNumber; }
                internal set { m_strTTYTDDTelephoneNumber = value; }
            }

            /// <summary>
            /// A separate field from HomeAddressPostalCode, OtherAddressPostalCode and
            /// BusinessAddressPostalCode. Unlike those, it starts as null.
            /// </summary>
            public string ZIPorPostalCode
            {
                get { return m_strZIPorPostalCode; }
                internal set { m_strZIPorPostalCode = value; }
            }

            #endregion

            #endregion
        }
        #endregion
}
