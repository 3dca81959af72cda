/*
 * Copies one row of recovered column values, keyed by short column codes, onto either a
 * distribution-list item or a contact item held by this EdbContact. SetMessageTableFields first
 * decides which kind of item the row is. A distribution list is handed to SetDistListProps and the
 * method returns at once. A contact row goes through a per-key switch that fills m_oContact and
 * several fields on this class, with m_appVariables' page size and public-folder flag choosing
 * which codes apply. After the switch, fallbacks fill missing business-address parts, reapply one
 * e-mail code and build a combined business address.
 */
using System;
using System.Data;
using System.Text;
using System.Data.Odbc;
using System.Collections;
using System.Collections.Generic;

using log4net;
using TORTEZA.DalvoNix;
using System.IO;
using EdbEngine;


namespace PrinoVex.Recovery.Edb
{
    #region Properties

    public partial class EdbContact
    {

        #region Public_Methods

        /// <summary>
        /// p_dictColVal maps a column code to an ArrayList, and only element 0 of each list is ever
        /// read. The method returns true after SetDistListProps on the distribution-list path, or
        /// after the whole contact pass. It returns false only when an exception reaches the outer
        /// catch. Failures inside a single key's case are logged and do not change the result.
        /// p_strTableName is passed by ref to SetDistListProps and is used as-is for attachment
        /// lookups. p_classType is consulted only when neither member-list code is present.
        /// </summary>
        internal bool SetMessageTableFields(ref Dictionary<string, ArrayList> p_dictColVal, ref string p_strTableName, TORTEZA.DalvoNix.IPMClassType p_classType)
        {
            // Stays false unless the contact path runs to its end, so any exception caught by the
            // outer handler yields false.
            bool bReturn = false;

            EdbContact objParentContact = null;

            try
            {
                // Either member-list code decides the path on its own, whatever p_classType says.
                // A null dictionary fails this test and falls through to the p_classType branch
                // below.
                if (p_dictColVal != null && (p_dictColVal.ContainsKey("MN81ac") || p_dictColVal.ContainsKey("MN81cb")))
                {
                    //if list - distlist - else - contact

                    ArrayList obMemberID = null;

                    // MN81ac is preferred whenever it exists. So if MN81ac is present with a null
                    // first element, MN81cb's value is not looked at here even if it holds data,
                    // and the row is treated as a contact.
                    if (p_dictColVal.ContainsKey("MN81ac"))
                        obMemberID = p_dictColVal["MN81ac"];
                    else
                        obMemberID = p_dictColVal["MN81cb"];

                    // An empty ArrayList makes the index throw ArgumentOutOfRangeException, which
                    // the outer catch logs, and false is returned. A null list or null first
                    // element sends the row down the contact path instead.
                    if (obMemberID != null && obMemberID[0] != null)
                    {
                        // A fresh DistListItem replaces any earlier one on each call, while
                        // m_oContact is left untouched on this path.
                        m_oDistList = new DistListItem();
                        m_oDistList.m_objIPMClassType = TORTEZA.DalvoNix.IPMClassType.DistList;

                        // The whole dictionary, not just the member list, goes to
                        // SetDistListProps, and p_strTableName travels by ref so that call may
                        // change it for the caller.
                        this.SetDistListProps(p_dictColVal, ref p_strTableName);

                        // Returning here skips the per-key switch and every post-loop step, so no
                        // contact fields, attachments or address fallbacks are set for a
                        // distribution list.
                        return true;
                    }
                    else
                        m_oContact = new ContactItem();
                }
                else
                {
                    // Reached when neither member-list code exists or the dictionary is null. For
                    // a null dictionary with DistList, SetDistListProps gets null. For any other
                    // class type, the foreach below throws on null, the outer catch logs it, and
                    // false is returned.
                    if (p_classType == TORTEZA.DalvoNix.IPMClassType.DistList)
                    {
                        m_oDistList = new DistListItem();
                        m_oDistList.m_objIPMClassType = TORTEZA.DalvoNix.IPMClassType.DistList;

                        // Same hand-off as the key-driven branch, chosen here only by the caller's
                        // class type.
                        this.SetDistListProps(p_dictColVal, ref p_strTableName);

                        return true;
                    }
                    else
                        m_oContact = new ContactItem(); 
                }

                // Whatever p_classType was, apart from DistList, the item is marked as Contact.
                // For example, a caller passing some other message class still gets a Contact item
                // here.
                m_oContact.m_objIPMClassType = TORTEZA.DalvoNix.IPMClassType.Contact;

                // Dictionary enumeration order is not documented, and many codes below write the
                // same property. For plain overwrites, the code enumerated later wins. The guarded
                // cases (FullName, e-mail) keep the first acceptable value instead, so results can
                // depend on key order.
                foreach (string key in p_dictColVal.Keys)
                {
                    // This is the same ArrayList instance stored in the dictionary, so writing to
                    // slot 0 below also changes the caller's data.
                    ArrayList objHtmlIDList1 = p_dictColVal[key];

                    // Each key has its own try. An exception here, such as a failed int.Parse or
                    // an empty list, is logged at Error level and the loop moves on. Properties
                    // set by earlier keys stay set.
                    try
                    {
                        // A null list or a null first element skips the key without a log entry.
                        // An empty list throws on the index and is logged by the per-key catch.
                        if (objHtmlIDList1 != null && objHtmlIDList1[0] != null)
                        {
                            // The runtime type name is compared in lower case with
                            // "system.byte[]". Binary values stay as they are, and every other
                            // value is replaced in slot 0 by Validate's result. Later reads of the
                            // same list, including the re-fetches in the attachment and body
                            // cases, therefore see the validated string, not the raw value.
                            if (objHtmlIDList1[0].GetType().ToString().ToLower() != "system.byte[]")
                            {
                                if (objHtmlIDList1[0] != null && objHtmlIDList1[0] != null)
                                    objHtmlIDList1[0] = Validate(objHtmlIDList1[0].ToString());
                            }

                            // Codes not listed fall to the empty default and are ignored. Several
                            // codes sharing one property overwrite each other in enumeration
                            // order.
                            switch (key)
                            {
                                case "MN81ac":

                                    //Recipient Entry ID (hex)
                                    string strRecipientEntryId = objHtmlIDList1[0].ToString();

                                    //Convert HEX to Bytes[]
                                    byte[] byteRecipientEntryId = m_appVariables.m_objHelper.HexStringToByteArray(strRecipientEntryId);

                                    // The hex text is first turned into bytes by
                                    // HexStringToByteArray. ParseDistListMembers then writes its
                                    // result into m_strDistItems, even though this row is being
                                    // handled as a contact.
                                    this.ParseDistListMembers(ref byteRecipientEntryId, out m_strDistItems);

                                    break;

                                case "MN81cb":

                                    //Recipient Entry ID (hex)
                                    string strRecipientEntryId1 = objHtmlIDList1[0].ToString();

                                    //Convert HEX to Bytes[]
                                    byte[] byteRecipientEntryId1 = m_appVariables.m_objHelper.HexStringToByteArray(strRecipientEntryId1);

                                    // Same handling as MN81ac for the alternate code. It
                                    // overwrites whatever m_strDistItems held before.
                                    this.ParseDistListMembers(ref byteRecipientEntryId1, out m_strDistItems);

                                    break;

                                case "MS80db": //Categories
                                case "MS8008": //Categories

                                    // Both category codes write the same property, so the one
                                    // enumerated later is the one kept.
                                    m_oContact.Categories = objHtmlIDList1[0].ToString();

                                    // Every character that Path.GetInvalidPathChars reports is
                                    // turned into a space before trimming. For example, a value
                                    // "Work\tHome\t" becomes "Work Home" once the trailing space
                                    // is trimmed.
                                    foreach (char invalidChar in Path.GetInvalidPathChars())
                                    {
                                        m_oContact.Categories = m_oContact.Categories.Replace(invalidChar, ' ');
                                    }

                                    m_oContact.Categories = m_oContact.Categories.Trim();

                                    break;

                                case "S8029": //Business Address

                                    // S8029 is used only when the page size is 8192 and a
                                    // public-folder scan is running. S800d below sets
                                    // BusinessAddress with no such condition, so when both appear
                                    // the later one wins.
                                    if (8192 == m_appVariables.m_intPageSize && true == m_appVariables.isPublicFolderScan)
                                    {
                                        m_oContact.BusinessAddress = objHtmlIDList1[0].ToString();
                                    }

                                    break;

                                case "S8095": //Home Address

                                    // HomeAddress comes from S8095 at page size 4096 and from
                                    // S800f at 8192 outside public-folder scans. For any other
                                    // page size, or 8192 during a public-folder scan, neither code
                                    // sets it.
                                    if (4096 == m_appVariables.m_intPageSize)
                                    {
                                        m_oContact.HomeAddress = objHtmlIDList1[0].ToString();
                                    }

                                    break;

                                case "S800f": //Home Address

                                    // Mirrors the 4096 rule above for the other page size. The
                                    // public-folder flag must be false here.
                                    if (8192 == m_appVariables.m_intPageSize && false == m_appVariables.isPublicFolderScan)
                                    {
                                        m_oContact.HomeAddress = objHtmlIDList1[0].ToString();
                                    }

                                    break;

                                case "S3a2b": //Business Address PostOfficeBox

                                    m_oContact.BusinessAddressPostOfficeBox = objHtmlIDList1[0].ToString();

                                    break;

                                case "S80c0": //Business Address City

                                    m_oContact.BusinessAddressCity = objHtmlIDList1[0].ToString();

                                    break;

                                case "S816e": //Business Address State

                                    m_oContact.BusinessAddressState = objHtmlIDList1[0].ToString();

                                    break;

                                case "S3a28": //Business Address State

                                    // S3a28 feeds BusinessAddressState only at page size 8192
                                    // outside public-folder scans. In every other setting it is
                                    // read and dropped.
                                    if (8192 == m_appVariables.m_intPageSize && false == m_appVariables.isPublicFolderScan)
                                    {
                                        m_oContact.BusinessAddressState = objHtmlIDList1[0].ToString();
                                    }
                                    break;
                                case "S3a27":

                                    m_oContact.BusinessAddressCity = objHtmlIDList1[0].ToString();

                                    break;

                                case "S3001": //Full Name

                                    // The first non-empty value wins: once FullName holds text,
                                    // later S3001 values leave it alone.
                                    if (string.IsNullOrEmpty(m_oContact.FullName))
                                        m_oContact.FullName = objHtmlIDList1[0].ToString();
                                    break;

                                case "S81c2": //File As
                                case "S81c5": //File As
                                case "S8016": //File As

                                    // Three codes feed FileAs without any guard, so the last one
                                    // enumerated stays.
                                    m_oContact.FileAs = objHtmlIDList1[0].ToString();
                                    
                                    break;

                                case "S8043": //Business Address Country

                                    // Business country comes from S8043, S808d, S804B and S3a26,
                                    // each an unguarded overwrite.
                                    m_oContact.BusinessAddressCountry = objHtmlIDList1[0].ToString();

                                    break;
                               
                                case "S800d": //Business Address

                                    // Any non-empty BusinessAddress set here stops the combined
                                    // address from being built from its parts after the loop.
                                    m_oContact.BusinessAddress = objHtmlIDList1[0].ToString();
                                    break;

                                case "S8044": //Business Address City

                                    m_oContact.BusinessAddressCity = objHtmlIDList1[0].ToString();

                                    break;

                                case "S802a": //Business Address State

                                    // S802a is skipped only when the page size is exactly 8192.
                                    // Page size 4096 or any other value lets it write the state.
                                    if(!(8192 == m_appVariables.m_intPageSize))
                                        m_oContact.BusinessAddressState = objHtmlIDList1[0].ToString();
                    
                                    break;

                                case "S8045": //Business Address State

                                    m_oContact.BusinessAddressState = objHtmlIDList1[0].ToString();

                                    break;

                                case "S8046": //Business Address Postal Code

                                    m_oContact.BusinessAddressPostalCode = objHtmlIDList1[0].ToString();

                                    break;

                                case "L26": //Importance

                                    try
                                    {
                                        // The parsed number is raised by one before storing. "0"
                                        // is stored as 1 and "2" as 3. A value that won't parse is
                                        // logged at Info level by the local catch, and Importance
                                        // is not assigned by this key.
                                        m_oContact.Importance = int.Parse( objHtmlIDList1[0].ToString());
                                        m_oContact.Importance = m_oContact.Importance + 1;
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info ( ex.Message); 
                                        ObjectHolder.m_objLogFile.Info ( ex.StackTrace); 
                                    }

                                    break;

                                case "S3a50": //Web Page

                                    m_oContact.PersonalHomePage = objHtmlIDList1[0].ToString();

                                    break;

                                case "S3a1a": //Primary Telephone Number

                                    m_oContact.PrimaryTelephoneNumber = objHtmlIDList1[0].ToString();

                                    break;

                                case "L3fde": //Internet Codepage

                                    // There is no local catch, so a non-numeric codepage is caught
                                    // by the per-key handler and logged at Error level.
                                    m_oContact.InternetCodepage = int.Parse(objHtmlIDList1[0].ToString());

                                    break;

                                case "MS3a58": //Children
                                       System.IO.MemoryStream oMemoryStream= null;
                                       System.IO.BinaryReader oBinaryReader = null;
                                       byte[] bArr = null;

                                       try
                                       {
                                           // The class field Children first holds the raw text and
                                           // is rebuilt in place below. If parsing stops early,
                                           // the field may keep raw or partial text while
                                           // m_oContact.Children is left unset.
                                           Children = objHtmlIDList1[0].ToString();
                                           // The expected layout is a run of offset bytes, then a
                                           // 0x1A byte, then the names packed back to back with no
                                           // separators.
                                           bArr = System.Text.Encoding.UTF8.GetBytes(Children);
                                           int ChildrenCountByteUsed = 0;
                                           // The bytes are rendered as hex without dashes, the
                                           // first "1A" is found, and its index is halved to give
                                           // a byte position. For bytes 05 09 1A, the hex "05091A"
                                           // matches at 4, so FirstStart is 2, which is also the
                                           // number of offset bytes.
                                           int FirstStart = System.BitConverter.ToString(bArr).Replace("-", "").IndexOf("1A", StringComparison.OrdinalIgnoreCase) / 2;
                                           // A missing "1A" gives -1, and -1 / 2 truncates to 0 in
                                           // C#, so the zero test covers both a missing marker and
                                           // a marker in the first byte. The break leaves the
                                           // switch, the finally block still runs, and
                                           // m_oContact.Children is not set.
                                           if (FirstStart == -1 || FirstStart == 0)
                                               break;
                                           oMemoryStream = new System.IO.MemoryStream(bArr);
                                           oBinaryReader = new BinaryReader(oMemoryStream);

                                           // Reading starts just past the 0x1A byte, while the
                                           // loop below reads the offsets from the front of the
                                           // same array.
                                           oBinaryReader.BaseStream.Position = FirstStart + 1;
                                           Children = "";
                                           int length = 0;
                                           int Lastlength = 1;
                                           // Each prefix byte is read as a binary number. For
                                           // example 0x12 becomes 18. An exception, such as from a
                                           // negative length, is swallowed by the empty catch,
                                           // which then drops the whole value.
                                           for (ChildrenCountByteUsed = 0; ChildrenCountByteUsed < FirstStart; ChildrenCountByteUsed++)
                                           {
                                               if (ChildrenCountByteUsed != 0)
                                               {
                                                   // Each length is this offset minus the previous
                                                   // offset. Offsets 5 then 9 therefore give lengths
                                                   // 4 and 4.
                                                   length = bArr[ChildrenCountByteUsed];
                                                   length = length - Lastlength;
                                               }
                                               else
                                               {
                                                   length = bArr[ChildrenCountByteUsed] - 1;
                                               }
                                               Children = Children + System.Text.Encoding.UTF8.GetString(oBinaryReader.ReadBytes(length));
                                               Children = Children + ",";
                                               // After each step Lastlength equals the offset just
                                               // used. For example, it goes 1 + 4 = 5 after offset
                                               // 5, so the next subtraction gives that name's
                                               // length.
                                               Lastlength += length;

                                           }
                                           int Tmplength = (int)oBinaryReader.BaseStream.Position;
                                           // Whatever follows the last offset-bounded name becomes
                                           // the final name, with no trailing comma. Two offset
                                           // bytes therefore yield three names, such as
                                           // "Ann,Bob,Cy".
                                           Children = Children + System.Text.Encoding.UTF8.GetString(oBinaryReader.ReadBytes(bArr.Length - Tmplength));
                                           // Reached only if every read succeeded. Any exception
                                           // skips this assignment.
                                           m_oContact.Children = Children;
                                       }
                                       catch (Exception) { }
                                       finally
                                       {
                                           oMemoryStream = null;
                                           oBinaryReader = null;
                                           bArr = null;
                                       }
                                    break;
                                case "S814a":
                                    // S814a and S8125 both write Mileage, and the later key
                                    // enumerated wins.
                                    m_oContact.Mileage = objHtmlIDList1[0].ToString();
                                    break;
                                case "S3a0d":
                                    m_oContact.Location = objHtmlIDList1[0].ToString();
                                    break;
                                case "S8125": //Mileage

                                    m_oContact.Mileage = objHtmlIDList1[0].ToString();
                                    break;

                                case "S3a49": //Computer Network Name

                                    m_oContact.ComputerNetworkName = objHtmlIDList1[0].ToString();

                                    break;

                                case "S808b": //Billing Information

                                    // S808b and S800b both write BillingInformation with no guard,
                                    // so enumeration order decides.
                                    m_oContact.BillingInformation = objHtmlIDList1[0].ToString();

                                    break;

                                case "S800b": //Billing Information
                                    m_oContact.BillingInformation = objHtmlIDList1[0].ToString();

                                    break;

                                case "S3a00":
                                    m_oContact.ContactAccount=objHtmlIDList1[0].ToString();
                    
                                    break;

                                case "S3a45": //Title

                                    m_oContact.Title = objHtmlIDList1[0].ToString();

                                    break;

                                case "S3a05": //Suffix

                                    m_oContact.Suffix = objHtmlIDList1[0].ToString();
                     
                                    break;

                                case "Se1d": // display name

                                    // The display name is kept only in the class field
                                    // strDisplayName and is not copied to m_oContact here.
                                    strDisplayName = objHtmlIDList1[0].ToString();

                                    byte[] bytearray = System.Text.Encoding.UTF8.GetBytes(strDisplayName);

                                    string strhex = System.BitConverter.ToString(bytearray);

                                    bytearray = null;
                                    
                                    break;

                                case "S3a06": //First Name
                      
                                    FirstName = objHtmlIDList1[0].ToString();
                                    
                                    // The characters '<', ';' and '?' are removed from the first
                                    // name. For example, "Ann<;" becomes "Ann" and "?Bo" becomes
                                    // "Bo".
                                    FirstName = FirstName.Replace("<", "");
                                    FirstName = FirstName.Replace(";", "");
                                    FirstName = FirstName.Replace("?", "");
                      
                                    m_oContact.FirstName = FirstName;
                                    // The shared FirstName field is cleared after the copy, so
                                    // only m_oContact keeps the value. The same pattern holds for
                                    // the middle name, last name and company cases below.
                                    FirstName = null;

                                    break;

                                case "S8091": //First Name
                      
                                    // S8091 is a second source for the first name, cleaned the
                                    // same way. Whichever of S3a06 and S8091 is enumerated later
                                    // wins.
                                    FirstName = objHtmlIDList1[0].ToString();
                                    
                                    FirstName = FirstName.Replace("<", "");
                                    FirstName = FirstName.Replace(";", "");
                                    FirstName = FirstName.Replace("?", "");
                      
                                    m_oContact.FirstName = FirstName;
                                    FirstName = null;
                                   
                                    break;

                                case "S3a48": //Spouse
                      
                                    m_oContact.Spouse = objHtmlIDList1[0].ToString();
                                   
                                    break;

                                case "S3a44": //Middle name

                                    // The middle name gets the same three-character strip as the
                                    // first and last names before it reaches m_oContact.
                                    strMiddleName = objHtmlIDList1[0].ToString();

                                    strMiddleName = strMiddleName.Replace("<", "");
                                    strMiddleName = strMiddleName.Replace(";", "");
                                    strMiddleName = strMiddleName.Replace("?", "");

                                    m_oContact.MiddleName = strMiddleName;

                                    strMiddleName = null;

                                    break;

                                case "S3a4f": //Nick Name
                      
                                    m_oContact.NickName = objHtmlIDList1[0].ToString();
                                   
                                    break;

                                case "S3a1d": //Radio Telephone Number 
                      
                                    m_oContact.RadioTelephoneNumber = objHtmlIDList1[0].ToString();
                                   
                                    break;

                                case "S3a11": //Last Name

                                    strLastName = objHtmlIDList1[0].ToString();

                                    strLastName = strLastName.Replace("<", "");
                                    strLastName = strLastName.Replace(";", "");
                                    strLastName = strLastName.Replace("?", "");

                                    m_oContact.LastName = strLastName;
 
                                    strLastName = null;
                                    
                                    break;

                                case "S3a1c": //Mobile Telephone Number 
                      
                                    m_oContact.MobileTelephoneNumber = objHtmlIDList1[0].ToString();
                                    break;

                                case "S3a08": //Business Telephone Number 
                      
                                    m_oContact.BusinessTelephoneNumber = objHtmlIDList1[0].ToString();
                                   
                                    break;

                                case "S3a1b": //Business2 Telephone Number 
                      
                                    m_oContact.Business2TelephoneNumber = objHtmlIDList1[0].ToString();
                                   
                                    break;

                                case "S3a09": //Home Telephone Number 
                      
                                    m_oContact.HomeTelephoneNumber = objHtmlIDList1[0].ToString();
                                   
                                    break;

                                case "S3a2f": //Home 2 Telephone Number 
                      
                                    m_oContact.Home2TelephoneNumber = objHtmlIDList1[0].ToString();
                                   
                                    break;

                                case "S3a59": //Home Address City

                                    m_oContact.HomeAddressCity = objHtmlIDList1[0].ToString();

                                    break;

                                case "S3a5a": //Home Address Country

                                    m_oContact.HomeAddressCountry = objHtmlIDList1[0].ToString();
                                   
                                    break;

                                case "S3a5b": //Home Address Postal Code

                                    m_oContact.HomeAddressPostalCode = objHtmlIDList1[0].ToString();
                                   
                                    break;

                                case "S3a5c": //Home Address State

                                    m_oContact.HomeAddressState = objHtmlIDList1[0].ToString();
                                   
                                    break;

                                case "S3a5d": //Home Address Street
                      
                                    m_oContact.HomeAddressStreet = objHtmlIDList1[0].ToString();
                                   
                                    break;

                                case "S3a5f": //Other Address City
                      
                                    m_oContact.OtherAddressCity = objHtmlIDList1[0].ToString();
                                   
                                    break;

                                // This writes OtherAddressCountry, matching the column label.
                                case "S3a60": //Other Address Country
                      
                                    m_oContact.OtherAddressCountry = objHtmlIDList1[0].ToString();
                                   
                                    break;

                                case "S3a61": //Other Address Postal Code

                                    m_oContact.OtherAddressPostalCode = objHtmlIDList1[0].ToString();

                                    break;

                                case "S3a62": //Other Address State
                      
                                    m_oContact.OtherAddressState = objHtmlIDList1[0].ToString();
                                   
                                    break;

                                case "S3a63": //Other Address Street
                      
                                    m_oContact.OtherAddressStreet = objHtmlIDList1[0].ToString();
                                   

                                    break;

                                case "S808d": //Business Address Country

                                    m_oContact.BusinessAddressCountry = objHtmlIDList1[0].ToString();

                                    break;

                                case "S804B": //Business Address Country
                
                                    m_oContact.BusinessAddressCountry = objHtmlIDList1[0].ToString();

                                    break;

                                case "S3a26": //Business Address Country

                                    // Only S3a26 also stores the country in the class field
                                    // CountryOrRegion. The other country codes fill just
                                    // m_oContact.
                                    CountryOrRegion=objHtmlIDList1[0].ToString();
                                    m_oContact.BusinessAddressCountry = objHtmlIDList1[0].ToString();
                                    
                                    break;
                                case "S8097": //Business Address City

                                    m_oContact.BusinessAddressCity = objHtmlIDList1[0].ToString();

                                    break;
                                case "S804C": //Business Address City
                
                                    m_oContact.BusinessAddressCity = objHtmlIDList1[0].ToString();

                                    break;
                                
                                case "S3a2a": //Business Address Postal Code
                                    
                                    m_oContact.BusinessAddressPostalCode = objHtmlIDList1[0].ToString();
                    
                                    break;

                                case "S804D": //Business Address Postal Code
                
                                    m_oContact.BusinessAddressPostalCode = objHtmlIDList1[0].ToString();

                                    break;

                                case "S809e": //Business Address Postal Code

                                    m_oContact.BusinessAddressPostalCode = objHtmlIDList1[0].ToString();
                 
                                    break;

                                case "S80a5": //Business Address State

                                    m_oContact.BusinessAddressState = objHtmlIDList1[0].ToString();

                                    break;

                                case "S804E": //Business Address State
                
                                    m_oContact.BusinessAddressState = objHtmlIDList1[0].ToString();
                    
                                    break;

                                case "S80a6": //Business Address Street

                                     m_oContact.BusinessAddressStreet = objHtmlIDList1[0].ToString();

                                    break;
                    
                                case "S3a29": //Business Address Street

                                     m_oContact.BusinessAddressStreet = objHtmlIDList1[0].ToString();

                                    break;
               
                                case "S804F": //Business Address Street

                                    m_oContact.BusinessAddressStreet = objHtmlIDList1[0].ToString();
                                    
                                    break;

                                case "S3a16": //Companies

                                    Companies = objHtmlIDList1[0].ToString();
                      
                                    Companies = Companies.Replace("<", "");
                                    Companies = Companies.Replace(";", "");
                                    Companies = Companies.Replace("?", "");
                      
                                    m_oContact.Companies = Companies;
                                    // After stripping, the same text is stored as both Companies
                                    // and CompanyName, so the two always match for this key.
                                    m_oContact.CompanyName = m_oContact.Companies;
                                    
                                    Companies = null;

                                    break;

                                case "S3a57": //CompanyMainTelephoneNumber
                      
                                    m_oContact.CompanyMainTelephoneNumber = objHtmlIDList1[0].ToString();
                                   
                                    break;

                                case "S3a18": //Department
                      
                                    m_oContact.Department = objHtmlIDList1[0].ToString();
                                    break;

                                case "S3a19": //Office Location

                                    // The office location goes only to strOffice, not to any
                                    // m_oContact property.
                                    strOffice = objHtmlIDList1[0].ToString();

                                    break;

                                case "I3a4d": //Gender
                      
                                    // A non-numeric gender value throws in int.Parse and is logged
                                    // at Error level by the per-key catch.
                                    m_oContact.Gender = int.Parse(objHtmlIDList1[0].ToString());
                                   
                                    break;

                                case "S3a46": //Profession
                      
                                    m_oContact.Profession = objHtmlIDList1[0].ToString();
                                   
                                    break;

                                case "S3a17": //Job Title
                      
                                    m_oContact.JobTitle = objHtmlIDList1[0].ToString();
                                    break;

                                case "S3a30": //Assistant's Name

                                    m_oContact.AssistantName = objHtmlIDList1[0].ToString();
                                    break;

                                case "S3a2e": //Assistant's Name
                      
                                    m_oContact.AssistantName = objHtmlIDList1[0].ToString();
                                   
                                    break;

                                case "S3a4e": //ManagerName
                      
                                    m_oContact.ManagerName = objHtmlIDList1[0].ToString();
                                   
                                    break;

                                case "S3a21": //PagerNumber
                      
                                    m_oContact.PagerNumber = objHtmlIDList1[0].ToString();
                                   
                                    break;

                                case "S3a1e": //Car Telephone Number
                      
                                    m_oContact.CarTelephoneNumber = objHtmlIDList1[0].ToString();
                                   
                                    break;

                                case "S3a1f": //Other Telephone Number
                      
                                    m_oContact.OtherTelephoneNumber = objHtmlIDList1[0].ToString();
                                   
                                    break;

                                case "S3a2d": //ISDN Number

                                    strISDN = objHtmlIDList1[0].ToString();
                                    // The ISDN number is stored both in the class field strISDN
                                    // and on m_oContact.
                                    m_oContact.ISDNNumber = objHtmlIDList1[0].ToString();

                                    break;

                                case "S8106": //Internet FreeBusy Address

                                    m_oContact.InternetFreeBusyAddress = objHtmlIDList1[0].ToString();

                                    break;

                                case "S3a25": //Home Fax Number
                      
                                    m_oContact.HomeFaxNumber = objHtmlIDList1[0].ToString();
                                  
                                    break;

                                case "S3a24": //Business Fax Number
                      
                                    m_oContact.BusinessFaxNumber = objHtmlIDList1[0].ToString();
                                  
                                    break;

                                case "S3a23": //Other Fax Number
                      
                                    m_oContact.OtherFaxNumber = objHtmlIDList1[0].ToString();
                                  
                                    break;

                                case "S3a51": //Web Page
                      
                                    m_oContact.WebPage = objHtmlIDList1[0].ToString();
                                  
                                    break;

                                case "S81b2": //Email 1 Address

                                    // S81b2, S81ae, S81af and S81b0 apply only when the page size
                                    // is not 8192. At 8192 these four codes are ignored.
                                    if (8192 != m_appVariables.m_intPageSize)
                                    {
                                        // The guard reads the class field Email1Address, not
                                        // m_oContact. A value is taken when the field is null,
                                        // empty or lacks "@". Example: "Ann" is replaced by "a@b",
                                        // and "a@b" is then kept against "c@d", so the first
                                        // address with "@" wins among guarded codes.
                                        if (((null != Email1Address) && !Email1Address.Contains("@")) || (String.IsNullOrEmpty(Email1Address)))
                                        {
                                            Email1Address = objHtmlIDList1[0].ToString();
                                            m_oContact.Email1Address = objHtmlIDList1[0].ToString();
                                        }
                                    }

                                    break; 
                                
                                case "S81ae": //Email 1 Address

                                    if (8192 != m_appVariables.m_intPageSize)
                                    {
                                        if (((null != Email1Address) && !Email1Address.Contains("@")) || (String.IsNullOrEmpty(Email1Address)))
                                        {
                                            Email1Address = objHtmlIDList1[0].ToString();
                                            m_oContact.Email1Address = objHtmlIDList1[0].ToString();
                                        }
                                    }

                                    break; 
                                
                                case "S81af": //Email 1 Address

                                    if (8192 != m_appVariables.m_intPageSize)
                                    {
                                        if (((null != Email1Address) && !Email1Address.Contains("@")) || (String.IsNullOrEmpty(Email1Address)))
                                        {
                                            Email1Address = objHtmlIDList1[0].ToString();
                                            m_oContact.Email1Address = objHtmlIDList1[0].ToString();
                                        }
                                    }

                                    break; 
                                
                                case "S81b0": //Email 1 Address

                                    if (8192 != m_appVariables.m_intPageSize)
                                    {
                                        if (((null != Email1Address) && !Email1Address.Contains("@")) || (String.IsNullOrEmpty(Email1Address)))
                                        {
                                            Email1Address = objHtmlIDList1[0].ToString();
                                            m_oContact.Email1Address = objHtmlIDList1[0].ToString();
                                        }
                                    }

                                    break;
                                
                                case "S81b1": //Email 1 Address

                                    // S81b1 uses the same first-"@"-wins guard as the codes above
                                    // but has no page-size condition.
                                    if (((null != Email1Address) && !Email1Address.Contains("@")) || (String.IsNullOrEmpty(Email1Address)))
                                    {
                                        Email1Address = objHtmlIDList1[0].ToString();
                                        m_oContact.Email1Address = objHtmlIDList1[0].ToString();
                                    }
                                                                        
                                    break;

                                case "S801f":

                                    // S801f overwrites with no guard, and it is applied again
                                    // after the loop, so it ends up as Email1Address whenever it
                                    // is present.
                                    Email1Address = objHtmlIDList1[0].ToString();
                                    m_oContact.Email1Address = objHtmlIDList1[0].ToString();
                                   
                                    break;

                                case "S8014": //Email 2 Address
                      
                                    // The Email 2 codes use the same guard on the class field
                                    // Email2Address. Once it contains "@", later candidates are
                                    // ignored.
                                    if (((null != Email2Address) && !Email2Address.Contains("@")) || (String.IsNullOrEmpty(Email2Address)))
                                    {
                                        Email2Address = objHtmlIDList1[0].ToString();
                                        m_oContact.Email2Address = objHtmlIDList1[0].ToString();
                                    }
                                    break;

                                case "S8013": //Email 1 Address
                      
                                    if (((null != Email1Address) && !Email1Address.Contains("@")) || (String.IsNullOrEmpty(Email1Address)))
                                    {
                                        Email1Address = objHtmlIDList1[0].ToString();
                                        m_oContact.Email1Address = objHtmlIDList1[0].ToString();
                                    }
                     
                                    break;

                                case "S8015": //Email 3 Address
 
                                    if (((null != Email3Address) && !Email3Address.Contains("@")) || (String.IsNullOrEmpty(Email3Address)))
                                    {
                                        Email3Address = objHtmlIDList1[0].ToString();
                                        m_oContact.Email3Address = objHtmlIDList1[0].ToString();
                                    }
                                    break;

                                case "S81b8": //Email address 3

                                    // S81b8 writes the Email 1 fields under the Email 1 guard.
                                    if (((null != Email1Address) && !Email1Address.Contains("@")) || (String.IsNullOrEmpty(Email1Address)))
                                    {
                                        Email1Address = objHtmlIDList1[0].ToString();
                                        m_oContact.Email1Address = objHtmlIDList1[0].ToString();
                                    }
 
                                    break;

                                case "S81b7": //Email 2 Address Part

                                    // Like the first Email 1 group, S81b7 is ignored at page size
                                    // 8192 and guarded otherwise.
                                    if (8192 != m_appVariables.m_intPageSize)
                                    {
                                        if (((null != Email2Address) && !Email2Address.Contains("@")) || (String.IsNullOrEmpty(Email2Address)))
                                        {
                                            Email2Address = objHtmlIDList1[0].ToString();
                                            m_oContact.Email2Address = objHtmlIDList1[0].ToString();
                                        }
                                    }
                                    
                                    break;

                                case "S81b5": //Email 2 Address

                                    if (((null != Email2Address) && !Email2Address.Contains("@")) || (String.IsNullOrEmpty(Email2Address)))
                                    {
                                        Email2Address = objHtmlIDList1[0].ToString();
                                        m_oContact.Email2Address = objHtmlIDList1[0].ToString();
                                    }
  
                                    break;

                                case "S81b6": //Email 2 Address
                      
                                    if (((null != Email2Address) && !Email2Address.Contains("@")) || (String.IsNullOrEmpty(Email2Address)))
                                    {
                                        Email2Address = objHtmlIDList1[0].ToString();
                                        m_oContact.Email2Address = objHtmlIDList1[0].ToString();
                                    }
                                   
                                    break;

                                case "S8011": //Email 2 Address
                      
                                    if (((null != Email2Address) && !Email2Address.Contains("@")) || (String.IsNullOrEmpty(Email2Address)))
                                    {
                                        Email2Address = objHtmlIDList1[0].ToString();
                                        m_oContact.Email2Address = objHtmlIDList1[0].ToString();
                                    }
                                  
                                    break;

                                case "S81bc": //Email 3 Address Part
                      
                                    if (((null != Email3Address) && !Email3Address.Contains("@")) || (String.IsNullOrEmpty(Email3Address)))
                                    {
                                        Email3Address = objHtmlIDList1[0].ToString();
                                        m_oContact.Email3Address = objHtmlIDList1[0].ToString();
                                    }
                                   
                                    break;

                                case "S81ba": //Email 3 Address
                      
                                    if (((null != Email3Address) && !Email3Address.Contains("@")) || (String.IsNullOrEmpty(Email3Address)))
                                    {
                                        Email3Address = objHtmlIDList1[0].ToString();
                                        m_oContact.Email3Address = objHtmlIDList1[0].ToString();
                                    }
                  
                                    break;

                                case "S81bb": //Email 3 Address Part
                      
                                    if (((null != Email3Address) && !Email3Address.Contains("@")) || (String.IsNullOrEmpty(Email3Address)))
                                    {
                                        Email3Address = objHtmlIDList1[0].ToString();
                                        m_oContact.Email3Address = objHtmlIDList1[0].ToString();
                                    }

                                    break;

                                case "S8012": //Email 3 Address

                                    // In C#, && binds tighter than ||. So the value is taken when
                                    // the page size is 8192 and the field is non-null without "@",
                                    // or when the field is null or empty at any page size. At
                                    // 4096, a null field takes the value but "abc" does not.
                                    if (m_appVariables.m_intPageSize == 8192 && (null != Email3Address) && !Email3Address.Contains("@") || (String.IsNullOrEmpty(Email3Address)))
                                    {
                                        Email3Address = objHtmlIDList1[0].ToString();
                                        m_oContact.Email3Address = objHtmlIDList1[0].ToString();
                                    }
                                    
                                    break;

                                case "S802c": //Email 1 Address
                      
                                    // The same precedence applies to this Email 1 code as to S8012
                                    // above.
                                    if (m_appVariables.m_intPageSize == 8192 && (null != Email1Address) && !Email1Address.Contains("@") || (String.IsNullOrEmpty(Email1Address)))
                                    {
                                        Email1Address = objHtmlIDList1[0].ToString();
                                        m_oContact.Email1Address = objHtmlIDList1[0].ToString();
                                    }
 
                                    break;

                                case "S802d": //Email 2 Address

                                    if (m_appVariables.m_intPageSize == 8192 && (null != Email2Address) && !Email2Address.Contains("@") || (String.IsNullOrEmpty(Email2Address)))
                                    {
                                        Email2Address = objHtmlIDList1[0].ToString();
                                        m_oContact.Email2Address = objHtmlIDList1[0].ToString();
                                    }
                                   
                                    break;

                                case "S802e": //Email 3 Address
                      
                                    if (m_appVariables.m_intPageSize == 8192 && (null != Email3Address) && !Email3Address.Contains("@") || (String.IsNullOrEmpty(Email3Address)))
                                    {
                                        Email3Address = objHtmlIDList1[0].ToString();
                                        m_oContact.Email3Address = objHtmlIDList1[0].ToString();
                                    }
                                    
                                    break;

                                case "S81b4": //Email 2 Display Name
                      
                                    // The Email 2 and Email 3 display names are copied without a
                                    // guard, and the last value enumerated wins.
                                    m_oContact.Email2DisplayName = objHtmlIDList1[0].ToString();
                                   
                                    break;

                                case "S81b9": //Email 3 Display Name
                      
                                    m_oContact.Email3DisplayName = objHtmlIDList1[0].ToString();
                                   
                                    break;

                                case "S8022": //IM Address
                      
                                    // S8022 and S8276 both write IMAddress, so only one survives
                                    // and the choice depends on enumeration order.
                                    m_oContact.IMAddress = objHtmlIDList1[0].ToString();
                                   
                                    break;

                                case "S8276": //IMAddress2

                                    m_oContact.IMAddress = objHtmlIDList1[0].ToString();
                                    break;

                                case "Q6748": //folderId
                      
                                    // The folder id, entry id and message type are kept in class
                                    // fields for use outside this method. S1a is also copied to
                                    // MessageClass.
                                    strFolderId = objHtmlIDList1[0].ToString();
                                    break;

                                
                                case "N67b0": //Entry ID
                      
                                    strContactId = objHtmlIDList1[0].ToString();
                                   
                                    break;

                                case "S1a": //Type

                                    strType = objHtmlIDList1[0].ToString();
                                    m_oContact.MessageClass = objHtmlIDList1[0].ToString();
                                    
                                    break;

                                case "T39": //Received

                                    try
                                    {
                                        // The value is treated as a Windows FILETIME count of
                                        // 100-nanosecond ticks. Convert.ToInt64 throws on
                                        // non-numeric text and FromFileTime throws on negative or
                                        // out-of-range counts, and both are logged at Info level.
                                        Int64 m_iTimeManual = System.Convert.ToInt64(objHtmlIDList1[0].ToString());

                                        DateTime temp = DateTime.FromFileTime(m_iTimeManual);
                                        
                                        // FromFileTime returns local time, and ToString uses the
                                        // current culture, so strDate's text depends on the
                                        // machine running the recovery.
                                        strDate = temp.ToString();
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info ( ex.Message);
                                        ObjectHolder.m_objLogFile.Info ( ex.StackTrace);
                                    }

                                    break;

                                case "T3008": //Birthday

                                    try
                                    {
                                        // T3008 sets Birthday only at page size 4096, while T3a42
                                        // always does. When both apply, the later key enumerated
                                        // overwrites the other.
                                        if (m_appVariables.m_intPageSize == 4096)
                                        {
                                            Int64 m_iTimeManual = System.Convert.ToInt64(objHtmlIDList1[0].ToString());

                                            m_oContact.Birthday = DateTime.FromFileTime(m_iTimeManual);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info ( ex.Message);
                                        ObjectHolder.m_objLogFile.Info ( ex.StackTrace);
                                    }

                                    break;

                                case "T3a42": //Birthday

                                    try
                                    {
                                        Int64 m_iTimeManual = System.Convert.ToInt64(objHtmlIDList1[0].ToString());

                                        m_oContact.Birthday = DateTime.FromFileTime(m_iTimeManual);
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info ( ex.Message);
                                        ObjectHolder.m_objLogFile.Info ( ex.StackTrace);
                                    }

                                    break;

                                case "S3a2c": //Telex

                                    m_oContact.TelexNumber = objHtmlIDList1[0].ToString();

                                    break;

                                case "S3a02": //Callback Telephone Number

                                    m_oContact.CallbackTelephoneNumber = objHtmlIDList1[0].ToString();

                                    break;

                                case "S3a4b": //TTYTDDTelephoneNumber

                                    m_oContact.TTYTDDTelephoneNumber = objHtmlIDList1[0].ToString();

                                    break;

                                case "T3a41": //Anniversary

                                    try
                                    {
                                        Int64 m_iTimeManual = System.Convert.ToInt64(objHtmlIDList1[0].ToString());

                                        // Same conversion as the birthday codes. A value that
                                        // fails to convert leaves Anniversary as it was and is
                                        // logged at Info level.
                                        m_oContact.Anniversary = DateTime.FromFileTime(m_iTimeManual);
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info ( ex.Message);
                                        ObjectHolder.m_objLogFile.Info ( ex.StackTrace);
                                    }

                                    break;

                                case "N67b3": //Attachments
          
                                    //Convert HEX to Bytes[]
                                    try
                                    {
                                        ArrayList myArray = null;
                                        string modifiedString = null;
                                        string[] strAttachIds = null;
                                        TORTEZA.DalvoNix.Attachment attachment = null;

                                        // This is the same list as objHtmlIDList1, so a non-binary
                                        // value here has already been replaced by Validate's
                                        // result.
                                        myArray = p_dictColVal["N67b3"];

                                        if (myArray[0] != null)
                                        {
                                            // BitConverter.ToString writes upper-case hex with
                                            // dashes, which are stripped. For example, bytes 0A FF
                                            // become "0AFF" before GetAttachmentIds sees them.
                                            if (myArray[0].GetType().ToString().ToLower().Equals("system.byte[]"))
                                                modifiedString = BitConverter.ToString((byte[])myArray[0]).Replace("-", "");
                                            else
                                                modifiedString = myArray[0].ToString();

                                            strAttachIds = null;

                                            if (EdbAttachment.GetAttachmentIds(modifiedString, out strAttachIds))
                                            {
                                                if (strAttachIds != null)
                                                {
                                                    // Both lists are replaced each time this code yields
                                                    // ids, so attachments found for this row drop any
                                                    // set earlier on these fields.
                                                    m_attachOffsetList = new ArrayList();
                                                    m_oContact.Attachments = new ArrayList();

                                                    for (int i = 0; i < strAttachIds.Length; i++)
                                                    {
                                                        attachment = null;

                                                        // Each id is resolved against the same table name
                                                        // the caller supplied. A null result is logged at
                                                        // Info level and skipped.
                                                        EdbAttachment.GetAttachment(strAttachIds[i], false, p_strTableName, out attachment, m_appVariables);

                                                        if (attachment != null)
                                                        {
                                                            bool isEmpty = false;
                                                            // An attachment counts as empty only when all five
                                                            // tests hold: no bytes, no file name, no extension,
                                                            // size 0 and not embedded. For example, an embedded
                                                            // item with no name is still kept.
                                                            if (attachment.AsArray == null &&
                                                                string.IsNullOrEmpty(attachment.FileName) &&
                                                                string.IsNullOrEmpty(attachment.Extension) &&
                                                                attachment.FileSize == 0 && !attachment.IsEmbeded)
                                                                isEmpty = true;
                                                            if (!isEmpty)
                                                            {
                                                                // The id is stored in the last slot of a new
                                                                // AttachmentID, with empty strings in the other
                                                                // four.
                                                                attachment.Attachment_ID = new TORTEZA.DalvoNix.AttachmentID("", "", "", "", strAttachIds[i]);
                                                                m_oContact.Attachments.Add(attachment);
                                                                // Offsets are added in step with the attachments, so
                                                                // index i in m_attachOffsetList matches index i in
                                                                // m_oContact.Attachments. Each offset records the
                                                                // table, the id, m_messageID and the file name.
                                                                AttachmentOffset attachOffset = new AttachmentOffset(p_strTableName, strAttachIds[i], m_messageID, attachment.FileName);
                                                                m_attachOffsetList.Add(attachOffset);
                                                            }
                                                        }
                                                        else
                                                            ObjectHolder.m_objLogFile.Info("Attachment object null");
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception) { }

                                    break;

                                case "N1013": //Plain Body

                                    try
                                    {
                                        string str = "";

                                        objParentContact = new EdbContact(m_appVariables);

                                        ArrayList myArray = null;

                                        myArray = p_dictColVal["N1013"];

                                        if (myArray[0] != null)
                                        {
                                            // Binary bodies are decoded as ASCII, which turns
                                            // bytes above 0x7F into '?'. Other values are already
                                            // Validate's string.
                                            if (objHtmlIDList1[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                            {
                                                strHtmlBody = new ASCIIEncoding().GetString((byte[])myArray[0]);
                                            }
                                            else
                                                strHtmlBody = myArray[0].ToString();

                                            // The "</html>" test is case-sensitive, so a body
                                            // closing with "</HTML>" goes to Body, not HTMLBody.
                                            if (strHtmlBody.Contains("</html>"))
                                                m_oContact.HTMLBody = strHtmlBody;
                                            else
                                                m_oContact.Body = strHtmlBody;

                                            // strHtmlBody is a shared field reset after each body
                                            // code. N1013, S1000 and N827b each overwrite HTMLBody
                                            // or Body, depending on what their text contains.
                                            strHtmlBody = null;
                                        }
                                    }
                                    catch { }

                                    break;
              
                                case "S1000": //Plain Body
                
                                    try
                                    {
                                        ArrayList myArray = null;

                                        // S1000 is handled the same way as N1013: ASCII for
                                        // binary, validated text otherwise, and the same "</html>"
                                        // split.
                                        myArray = p_dictColVal["S1000"];

                                        if (myArray[0] != null)
                                        {
                                            if (objHtmlIDList1[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                            {
                                                strHtmlBody = new ASCIIEncoding().GetString((byte[])myArray[0]);
                                            }
                                            else
                                                strHtmlBody = myArray[0].ToString();

                                            if (strHtmlBody.Contains("</html>"))
                                                m_oContact.HTMLBody = strHtmlBody;
                                            else
                                                m_oContact.Body = strHtmlBody;

                                            strHtmlBody = null;

                                        }
                                    }
                                    catch { }
                
                                    break;

                                case "N827b": //Plain Body
                
                                    try
                                    {
                                        ArrayList myArray = null;

                                        myArray = p_dictColVal["N827b"];

                                        if (myArray[0] != null)
                                        {
                                            byte[] decompbyteArr = null;

                                            try
                                            {
                                                if (objHtmlIDList1[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                {
                                                    // N827b accepts either raw bytes or hex text, which
                                                    // HexStringToByteArray turns into bytes before the
                                                    // ASCII decode.
                                                    decompbyteArr = (byte[])objHtmlIDList1[0];

                                                }
                                                else
                                                    decompbyteArr = m_appVariables.m_objHelper.HexStringToByteArray(myArray[0].ToString());

                                                if (decompbyteArr != null)
                                                    strHtmlBody = new ASCIIEncoding().GetString(decompbyteArr);

                                                // If no bytes were produced, this test sees whatever
                                                // strHtmlBody held. A null value throws, and the
                                                // inner catch drops the key without logging.
                                                if (strHtmlBody.Contains("</html>"))
                                                    m_oContact.HTMLBody = strHtmlBody;
                                                else
                                                    m_oContact.Body = strHtmlBody;

                                                strHtmlBody = null;
                                            }
                                            catch (Exception) { }

                                            decompbyteArr = null;
                                        }
                                    }
                                    catch { }
                
                                    break;

                                case "N1009": //RTF Body

                                    try
                                    {
                                        ArrayList myArray1 = null;

                                        myArray1 = p_dictColVal["N1009"];

                                        if (myArray1[0] != null)
                                        {
                                            try
                                            {
                                                byte[] bhtmlbody = null;

                                                if (objHtmlIDList1[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                {
                                                    bhtmlbody = (byte[])myArray1[0];

                                                }
                                                else
                                                    bhtmlbody = m_appVariables.m_objHelper.HexStringToByteArray(myArray1[0].ToString());

                                                string decompStr;

                                                // RTFBody is set only when LzfuDecoderVersion2
                                                // returns true. On false, or on an exception, an
                                                // earlier RTFBody value is kept.
                                                if (null != bhtmlbody && m_appVariables.m_objHelper.LzfuDecoderVersion2(bhtmlbody, out decompStr))
                                                    m_oContact.RTFBody = decompStr;
                                                decompStr = null;
                                            }
                                            catch (Exception) { }
                                        }
                                    }
                                    catch { }

                                    break;

                                default:

                                    break;
                            }
                        }
                    }
                    catch (Exception ex4)
                    {
                        // Per-key failures are logged at Error level but do not stop the loop or
                        // change the return value.
                        ObjectHolder.m_objLogFile.Error ( ex4.Message);
                        ObjectHolder.m_objLogFile.Error ( ex4.StackTrace);
                    }
                }

                //from Properties stream
                if (8192 == m_appVariables.m_intPageSize && !m_appVariables.isPublicFolderScan)
                {
                    // This fallback runs only at page size 8192 outside public-folder scans. It
                    // tests the class fields, not m_oContact, and overwrites whatever the loop
                    // stored on m_oContact. There is no count or null check, so an empty list or
                    // null first element throws to the outer catch. The method then returns false,
                    // and the S801f pass and the address building below are skipped.
                    ArrayList objHtmlIDList1 = null;

                    if (null == BusinessAddressPostOfficeBox || "" == BusinessAddressPostOfficeBox)
                    {
                        // The post office box falls back to S80c7 when the class field
                        // BusinessAddressPostOfficeBox is null or "".
                        if (p_dictColVal.TryGetValue("S80c7", out objHtmlIDList1))
                        {
                            m_oContact.BusinessAddressPostOfficeBox = objHtmlIDList1[0].ToString();
                        }
                    }

                    if (null == BusinessAddressPostalCode || "" == BusinessAddressPostalCode)
                    {
                        // The postal code falls back to S80c6 under the same empty test on the
                        // class field BusinessAddressPostalCode.
                        if (p_dictColVal.TryGetValue("S80c6", out objHtmlIDList1))
                        {
                            m_oContact.BusinessAddressPostalCode = objHtmlIDList1[0].ToString();
                        }
                    }

                    if (null == strBusinessAddressState || "" == strBusinessAddressState)
                    {
                        // The state falls back to S80cd when strBusinessAddressState is null or
                        // "".
                        if (p_dictColVal.TryGetValue("S80cd", out objHtmlIDList1))
                        {
                            m_oContact.BusinessAddressState = objHtmlIDList1[0].ToString();
                        }
                    }
                }

                if ((8192 == m_appVariables.m_intPageSize) && (true == m_appVariables.isPublicFolderScan))
                {
                    // The public-folder fallback uses different codes: S80db, S80e1, S80e2 and
                    // S80e8. The new ArrayList is replaced by TryGetValue's out value, and a key
                    // that is missing sets the variable to null.
                    ArrayList objHtmlIDList1 = new ArrayList();

                    // && short-circuits, so the dictionary is searched only when the class field
                    // is empty.
                    if ((null == strBusinessAddressCity || "" == strBusinessAddressCity) && p_dictColVal.TryGetValue("S80db", out objHtmlIDList1))
                    {
                        // The count check skips empty lists here, but a null first element would
                        // still throw to the outer catch.
                        if(objHtmlIDList1.Count != 0)
                        {
                            m_oContact.BusinessAddressCity = objHtmlIDList1[0].ToString();
                        }
                    }

                    if ((null == BusinessAddressPostalCode || "" == BusinessAddressPostalCode) && p_dictColVal.TryGetValue("S80e1", out objHtmlIDList1))
                    {
                        if (objHtmlIDList1.Count != 0)
                        {
                            m_oContact.BusinessAddressPostalCode = objHtmlIDList1[0].ToString();
                        }
                    }

                    if ((null == BusinessAddressPostOfficeBox || "" == BusinessAddressPostOfficeBox) && p_dictColVal.TryGetValue("S80e2", out objHtmlIDList1))
                    {
                        if (objHtmlIDList1.Count != 0)
                        {
                            m_oContact.BusinessAddressPostOfficeBox = objHtmlIDList1[0].ToString();
                        }
                    }

                    if ((null == strBusinessAddressState || "" == strBusinessAddressState) && p_dictColVal.TryGetValue("S80e8", out objHtmlIDList1))
                    {
                        if (objHtmlIDList1.Count != 0)
                        {
                            m_oContact.BusinessAddressState = objHtmlIDList1[0].ToString();
                        }
                    }
                }

                try
                {
                    ArrayList objHtmlIDList1 = null;

                    // This final S801f pass overrides every Email 1 value set in the loop,
                    // whatever the key order was. A null first element leaves it out, and any
                    // exception here is swallowed.
                    if (p_dictColVal.TryGetValue("S801f", out objHtmlIDList1))
                    {
                        if (null != objHtmlIDList1[0])
                        {
                            Email1Address = objHtmlIDList1[0].ToString();
                            m_oContact.Email1Address = objHtmlIDList1[0].ToString();
                        }
                    }
                }
                catch { }

                // A combined business address is built only when none of the codes above set one.
                if (string.IsNullOrEmpty(m_oContact.BusinessAddress))
                {
                    if (!String.IsNullOrEmpty(m_oContact.BusinessAddressStreet))
                        m_oContact.BusinessAddress += m_oContact.BusinessAddressStreet + ",";
                    if (!String.IsNullOrEmpty(m_oContact.BusinessAddressCity))
                        m_oContact.BusinessAddress += m_oContact.BusinessAddressCity + ",";
                    if (!String.IsNullOrEmpty(m_oContact.BusinessAddressState))
                        m_oContact.BusinessAddress += m_oContact.BusinessAddressState + ",";
                    if (!String.IsNullOrEmpty(m_oContact.BusinessAddressPostalCode))
                        m_oContact.BusinessAddress += m_oContact.BusinessAddressPostalCode + ",";
                    if (!String.IsNullOrEmpty(m_oContact.BusinessAddressCountry))
                        m_oContact.BusinessAddress += m_oContact.BusinessAddressCountry + ",";
                    // The one trailing comma is removed. For example, street "1 Main", an empty
                    // city, state "WA" and country "US" give "1 Main,WA,US", and an all-empty set
                    // leaves BusinessAddress unchanged.
                    if (!String.IsNullOrEmpty(m_oContact.BusinessAddress))
                        m_oContact.BusinessAddress = m_oContact.BusinessAddress.Remove(m_oContact.BusinessAddress.LastIndexOf(","), 1);
                }

                // True is reached even when individual keys failed and were only logged.
                bReturn = true;
            }
            catch (Exception ex)
            {
                // m_oContact keeps whatever was filled before the exception, and the caller sees
                // false.
                ObjectHolder.m_objLogFile.Error ( ex.Message);
                ObjectHolder.m_objLogFile.Error ( ex.StackTrace);
            }

            return bReturn;
        }

        #endregion
    }

    #endregion
}
