/*
 * Maps one recovered row, given as lists keyed by column name, onto either a distribution-list
 * item in m_oDistList or a contact item in m_oContact. SetMessageTableFields first picks the item
 * kind from the member-list columns and the passed class type, hands distribution lists to
 * SetDistListProps and returns at once. For contacts it walks every column, runs non-binary first
 * values through Validate, and a large switch copies each recognised column onto the contact, some
 * only for a given m_intPageSize or during a public-folder scan. Afterwards it fills some
 * business-address parts from fallback columns, applies S801f to Email1Address again, and builds
 * BusinessAddress from its parts if it is still empty. Errors are logged through
 * ObjectHolder.m_objLogFile, and the method returns false only when an exception reaches its outer
 * handler.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Data;
using TORTEZA.DalvoNix;
using PrinoVex.Recovery.Edb;
using System.Text;
using System.Security.Cryptography;
using SysMessaging.DataConnector;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using EdbEngine;

namespace PrinoVex.Recovery.Edb
{
    public partial class EdbContact
    {
        /// <summary>
        /// Returns true once either item kind is built and false only when an exception escapes to
        /// the outer catch. This method does not reassign either ref argument itself;
        /// p_strTableName is passed on by ref to SetDistListProps and read by value for attachment
        /// lookups.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool SetMessageTableFields(ref Dictionary<string, ArrayList> p_dictColVal, ref string p_strTableName, IPMClassType p_classType)
        {
            // Set to true only at the end of the contact path; both distribution-list paths return
            // true directly and never touch this variable.
            bool SetMessageTableFieldsRet = false;
            try
            {
                // Set when a member-list column is present but carries no data, which forces the
                // contact path even if p_classType says IPM_DISTLIST.
                bool isContactCreated = false;
                // With a null dictionary these checks are skipped: an IPM_DISTLIST class type then
                // passes null on to SetDistListProps, and otherwise the foreach below throws and
                // the outer catch returns false.
                if (p_dictColVal != null)
                {
                    // Only these two keys decide the kind up front; any other column is looked at
                    // only after a contact has been chosen.
                    if (p_dictColVal.ContainsKey("MN81ac") || p_dictColVal.ContainsKey("MN81cb"))
                    {
                        ArrayList distListRecords = null;
                        // MN81ac wins when both keys are present, so MN81cb is only looked at here
                        // when MN81ac is absent.
                        if (p_dictColVal.ContainsKey("MN81ac"))
                        {
                            distListRecords = p_dictColVal["MN81ac"];
                        }
                        else
                        {
                            distListRecords = p_dictColVal["MN81cb"];
                        }
                        // A list that exists but is empty throws on index 0, and the outer catch
                        // turns that into a false return.
                        if (distListRecords != null && distListRecords[0] != null)
                        {
                            // The distribution-list path sets m_oDistList and its class type
                            // before SetDistListProps fills it, and leaves m_oContact untouched.
                            m_oDistList = new TORTEZA.DalvoNix.DistListItem();
                            m_oDistList.m_objIPMClassType = IPMClassType.IPM_DISTLIST;
                            SetDistListProps(p_dictColVal, ref  p_strTableName);
                            return true;
                        }
                        else
                        {
                            m_oContact = new TORTEZA.DalvoNix.ContactItem();
                            // The flag stops the class-type test below from sending this row down
                            // the distribution-list path.
                            isContactCreated = true;
                        }
                    }

                }

                // Reached when neither member column was present; the class type alone then
                // chooses between the two kinds.
                if (!isContactCreated && p_classType == IPMClassType.IPM_DISTLIST)
                {
                    m_oDistList = new TORTEZA.DalvoNix.DistListItem();
                    m_oDistList.m_objIPMClassType = IPMClassType.IPM_DISTLIST;
                    SetDistListProps(p_dictColVal, ref p_strTableName);
                    return true;
                }
                else
                {
                    // This branch also runs when isContactCreated is true, so m_oContact gets a
                    // new ContactItem either way and the one made above is replaced.
                    m_oContact = new TORTEZA.DalvoNix.ContactItem();
                }

                // From here on every column writes only to this new contact object.
                m_oContact.m_objIPMClassType = IPMClassType.IPM_CONTACT;
                // Columns are handled one at a time: a failure in one is logged by the inner catch
                // and the loop moves on. Where several columns feed the same property, the column
                // enumerated last wins, and Dictionary does not document its enumeration order, so
                // the result depends on how the dictionary was filled.
                foreach (string colname in p_dictColVal.Keys)
                {
                    ArrayList aL = p_dictColVal[colname];

                    try
                    {
                        // Columns whose list is null or whose first value is null are skipped;
                        // only element 0 of each list is read anywhere in this method.
                        if (aL != null && aL[0] != null)
                        {
                            // Binary values skip Validate and keep their byte[] form, which the
                            // body and attachment cases test for. Every other value is replaced in
                            // the shared list by its validated string, so later lookups of the
                            // same key through p_dictColVal, including the fallbacks after the
                            // loop, see the validated text.
                            if (aL[0].GetType().ToString().ToLower() != "system.byte[]")
                            {
                                if (aL[0] != null)
                                    aL[0] = Validate(aL[0].ToString());
                            }

                            switch (colname)
                            {
                                #region Column Properties

                                // The member value is taken as a hex string, turned into bytes and
                                // parsed into m_strDistItems, even though the row is being stored
                                // as a contact.
                                case "MN81ac"://Messages.Distribution List 
                                    string strMembersBin = aL[0].ToString();
                                    byte[] Nbytes = m_appVariables.m_objHelper.HexStringToByteArray(strMembersBin);
                                    ParseDistListMembers(ref Nbytes, out m_strDistItems);
                                    break;

                                // On the contact path this case is reached only when MN81ac is
                                // also present with no data, since otherwise the opening check
                                // would already have returned through SetDistListProps.
                                case "MN81cb"://Messages.Distribution List 
                                    string strMembersBin1 = aL[0].ToString();
                                    byte[] Nbytes1 = m_appVariables.m_objHelper.HexStringToByteArray(strMembersBin1);
                                    ParseDistListMembers(ref Nbytes1, out m_strDistItems);
                                    break;

                                // S8029, S8095 and S800f depend on m_intPageSize and
                                // isPublicFolderScan: S8029 sets BusinessAddress only at 8192
                                // during a public-folder scan, S8095 sets HomeAddress only at
                                // 4096, and S800f sets HomeAddress only at 8192 outside a
                                // public-folder scan; in every other combination the column is
                                // ignored.
                                case "S8029":

                                    if ((8192 == m_appVariables.m_intPageSize) && (m_appVariables.isPublicFolderScan))
                                    {
                                        m_oContact.BusinessAddress = aL[0].ToString();
                                    }
                                    break;

                                case "S8095":

                                    if (4096 == m_appVariables.m_intPageSize)
                                    {
                                        m_oContact.HomeAddress = aL[0].ToString();
                                    }
                                    break;
                                case "S800f":

                                    if ((8192 == m_appVariables.m_intPageSize) && (!m_appVariables.isPublicFolderScan))
                                    {
                                        m_oContact.HomeAddress = aL[0].ToString();
                                    }
                                    break;

                                // Plain columns like this one copy the validated text straight
                                // onto the contact at any page size.
                                case "S3a2b":
                                    m_oContact.BusinessAddressPostOfficeBox = aL[0].ToString();
                                    break;

                                case "S80c0":
                                    m_oContact.BusinessAddressCity = aL[0].ToString();
                                    break;

                                case "S816e":
                                    m_oContact.BusinessAddressState = aL[0].ToString();
                                    break;

                                // S3a28 writes BusinessAddressState only at page size 8192 outside
                                // a public-folder scan, whereas S816e and S8045 write it at any
                                // page size.
                                case "S3a28":
                                    if ((8192 == m_appVariables.m_intPageSize) && (!m_appVariables.isPublicFolderScan))
                                    {
                                        m_oContact.BusinessAddressState = aL[0].ToString();
                                    }
                                    break;

                                case "S3a27":
                                    m_oContact.BusinessAddressCity = aL[0].ToString();
                                    break;
                                // FullName is set only while it is still empty, so the first S3001
                                // value stays; for almost every other column a later write
                                // replaces an earlier one.
                                case "S3001":
                                    if (string.IsNullOrEmpty(m_oContact.FullName))
                                        m_oContact.FullName = aL[0].ToString();
                                    break;
                                // Three columns feed FileAs, and the last one enumerated wins.
                                case "S81c2":
                                case "S81c5":
                                case "S8016":
                                    m_oContact.FileAs = aL[0].ToString();
                                    break;

                                case "S8043":
                                    m_oContact.BusinessAddressCountry = aL[0].ToString();
                                    break;

                                case "S800d": //BusinessAddress
                                    m_oContact.BusinessAddress = aL[0].ToString();
                                    break;

                                case "S8044":
                                    m_oContact.BusinessAddressCity = aL[0].ToString();
                                    break;

                                // S802a is the reverse of the 8192-only cases: it sets
                                // BusinessAddressState at every page size except 8192.
                                case "S802a":

                                    if (8192 != m_appVariables.m_intPageSize)
                                    {
                                        m_oContact.BusinessAddressState = aL[0].ToString();
                                    }
                                    break;

                                case "S8045":
                                    m_oContact.BusinessAddressState = aL[0].ToString();
                                    break;

                                case "S8046":
                                    m_oContact.BusinessAddressPostalCode = aL[0].ToString();
                                    break;

                                // Importance is stored one higher than the parsed number, so 0
                                // becomes 1 and 2 becomes 3; a non-numeric value is logged and
                                // Importance is left unset.
                                case "L26":
                                    try
                                    {
                                        m_oContact.Importance = int.Parse(aL[0].ToString());
                                        m_oContact.Importance += 1;
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;

                                // There is no local try here: a non-integer value throws into the
                                // per-column catch, which logs it as an error and moves on to the
                                // next column.
                                case "L3fde":
                                    m_oContact.InternetCodepage = int.Parse(aL[0].ToString());
                                    break;

                                case "S3a50":
                                    m_oContact.PersonalHomePage = aL[0].ToString();
                                    break;

                                case "S3a1a":
                                    m_oContact.PrimaryTelephoneNumber = aL[0].ToString();
                                    break;

                                // Splits a packed value into comma-separated segments. The text is
                                // encoded to UTF-8; the bytes before the first 0x1A byte each give
                                // a segment length, and the bytes after the 0x1A byte hold the
                                // segment data.
                                case "MS3a58":
                                    BinaryReader reader = null;
                                    byte[] utf8Bytes = null;
                                    try
                                    {
                                        // Children is an instance field, so it is used here as
                                        // scratch space and only copied onto the contact if the
                                        // whole split succeeds.
                                        Children = aL[0].ToString();
                                        utf8Bytes = Encoding.UTF8.GetBytes(Children);
                                        int i = 0;
                                        int SerialNumber = -1;
                                        // IndexOf returns a position in the dash-free hex string,
                                        // which has two characters per byte, so halving gives a
                                        // byte index. A match across two bytes, as in 0x21 0xA0
                                        // giving "21A0", sits at an odd position and is also
                                        // halved down. A miss gives -1, and -1 / 2 truncates to 0
                                        // in C#.
                                        SerialNumber = (BitConverter.ToString(utf8Bytes).Replace("-", "")).IndexOf("1A", StringComparison.OrdinalIgnoreCase) / 2;
                                        // Because of that truncation, a missing marker and a
                                        // marker at byte 0 both end here.
                                        if (SerialNumber == -1 || SerialNumber == 0)
                                        {
                                            // This break leaves the switch from inside the try, so
                                            // the finally still runs and m_oContact.Children is
                                            // not set.
                                            break;
                                        }
                                        reader = new BinaryReader(new MemoryStream(utf8Bytes));
                                        // Reading starts one byte past the marker, so the marker
                                        // byte is never copied into a segment.
                                        reader.BaseStream.Position = SerialNumber + 1;
                                        Children = "";

                                        int value = 0;
                                        int prev = 0;
                                        // Each length byte is written in hexadecimal and that text
                                        // is then parsed as decimal, so 0x09 gives 9 and 0x12
                                        // gives 12. A byte such as 0x0B gives "b", int.Parse
                                        // throws, and the empty catch leaves Children unset on the
                                        // contact.
                                        for (i = 0; i < SerialNumber; i++)
                                        {
                                            if (i != 0)
                                            {
                                                // After the first segment, each length is this
                                                // byte's value minus the previous length, not minus
                                                // the previous byte.
                                                value = int.Parse(utf8Bytes[i].ToString("x"));
                                                value = value - prev;
                                            }
                                            else
                                            {
                                                // The first byte minus one is the first length. For
                                                // length bytes 0x04 and 0x09 this reads 3 bytes,
                                                // then 9 - 3 = 6 bytes.
                                                value = int.Parse(utf8Bytes[i].ToString("x")) - 1;
                                            }

                                            // ReadBytes returns fewer bytes at the end of the
                                            // stream instead of throwing, but a negative length
                                            // throws and is swallowed by the catch below.
                                            Children += Encoding.UTF8.GetString(reader.ReadBytes(value));
                                            Children += ",";
                                            prev = value;
                                        }
                                        // Whatever follows the last counted segment is appended
                                        // without a trailing comma, so two length bytes give text
                                        // of the form first,second,rest.
                                        i = (int)reader.BaseStream.Position;
                                        Children += Encoding.UTF8.GetString(reader.ReadBytes(utf8Bytes.Length - i));
                                        m_oContact.Children = Children;
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    finally
                                    {
                                        reader = null;
                                        utf8Bytes = null;
                                    }

                                    break;

                                case "S814a":
                                case "S8125":
                                    m_oContact.Mileage = aL[0].ToString();
                                    break;

                                case "S3a0d":
                                    m_oContact.Location = aL[0].ToString();
                                    break;
                                case "S3a49":
                                    m_oContact.ComputerNetworkName = aL[0].ToString();
                                    break;

                                case "S808b":
                                case "S800b":
                                    m_oContact.BillingInformation = aL[0].ToString();
                                    break;

                                case "S3a00":
                                    m_oContact.ContactAccount = aL[0].ToString();
                                    break;

                                case "S3a45":
                                    m_oContact.Title = aL[0].ToString();
                                    break;

                                case "S3a05":
                                    m_oContact.Suffix = aL[0].ToString();
                                    break;
                                // The display name is kept only in strDisplayName; this switch
                                // does not put it on m_oContact.
                                case "Se1d":
                                    strDisplayName = aL[0].ToString();
                                    string DisplayNamesIzeInHex = BitConverter.ToString(Encoding.UTF8.GetBytes(strDisplayName));

                                    break;
                                // '<', ';' and '?' are removed, so "<Ann;?" becomes "Ann".
                                // FirstName is then reset to null so the field does not carry the
                                // value over to other columns.
                                case "S3a06":
                                    FirstName = aL[0].ToString();
                                    FirstName = FirstName.Replace("<", "").ToString();
                                    FirstName = FirstName.Replace(";", "").ToString();
                                    FirstName = FirstName.Replace("?", "").ToString();

                                    m_oContact.FirstName = FirstName;

                                    FirstName = null;

                                    break;

                                // S8091 is a second source for FirstName with the same cleanup,
                                // and whichever of S3a06 and S8091 is enumerated last wins.
                                case "S8091":
                                    FirstName = aL[0].ToString();
                                    FirstName = FirstName.Replace("<", "").ToString();
                                    FirstName = FirstName.Replace(";", "").ToString();
                                    FirstName = FirstName.Replace("?", "").ToString();

                                    m_oContact.FirstName = FirstName;

                                    FirstName = null;

                                    break;

                                case "S3a48":
                                    m_oContact.Spouse = aL[0].ToString();
                                    break;

                                // Gets the same cleanup as the first-name columns, with
                                // strMiddleName used as scratch and cleared afterwards.
                                case "S3a44":
                                    strMiddleName = aL[0].ToString();
                                    strMiddleName = strMiddleName.Replace("<", "").ToString();
                                    strMiddleName = strMiddleName.Replace(";", "").ToString();
                                    strMiddleName = strMiddleName.Replace("?", "").ToString();

                                    m_oContact.MiddleName = strMiddleName;

                                    strMiddleName = null;
                                    break;

                                case "S3a4f":
                                    m_oContact.NickName = aL[0].ToString();
                                    break;

                                case "S3a1d":
                                    m_oContact.RadioTelephoneNumber = aL[0].ToString();
                                    break;

                                // Gets the same cleanup again, using strLastName as scratch.
                                case "S3a11":
                                    strLastName = aL[0].ToString();
                                    strLastName = strLastName.Replace("<", "").ToString();
                                    strLastName = strLastName.Replace(";", "").ToString();
                                    strLastName = strLastName.Replace("?", "").ToString();

                                    m_oContact.LastName = strLastName;

                                    strLastName = null;

                                    break;

                                case "S3a1c":
                                    m_oContact.MobileTelephoneNumber = aL[0].ToString();
                                    break;

                                case "S3a08":
                                    m_oContact.BusinessTelephoneNumber = aL[0].ToString();
                                    break;

                                case "S3a1b":
                                    m_oContact.Business2TelephoneNumber = aL[0].ToString();
                                    break;

                                case "S3a09":
                                    m_oContact.HomeTelephoneNumber = aL[0].ToString();
                                    break;

                                case "S3a2f":
                                    m_oContact.Home2TelephoneNumber = aL[0].ToString();
                                    break;

                                case "S3a59": //HomeAddress
                                    m_oContact.HomeAddressCity = aL[0].ToString();
                                    break;

                                case "S3a5a":
                                    m_oContact.HomeAddressCountry = aL[0].ToString();
                                    break;

                                case "S3a5b":
                                    m_oContact.HomeAddressPostalCode = aL[0].ToString();
                                    break;

                                case "S3a5c":
                                    m_oContact.HomeAddressState = aL[0].ToString();
                                    break;

                                case "S3a5d":
                                    m_oContact.HomeAddressStreet = aL[0].ToString();
                                    break;

                                // S3a5f and S3a60 both set OtherAddressCity.
                                case "S3a5f":
                                    m_oContact.OtherAddressCity = aL[0].ToString();
                                    break;

                                case "S3a60": // Other Address City
                                    m_oContact.OtherAddressCity = aL[0].ToString();
                                    break;

                                case "S3a61":
                                    m_oContact.OtherAddressPostalCode = aL[0].ToString();
                                    break;

                                case "S3a62":
                                    m_oContact.OtherAddressState = aL[0].ToString();
                                    break;

                                case "S3a63":
                                    m_oContact.OtherAddressStreet = aL[0].ToString();
                                    break;

                                // Several columns feed each business-address part (country, city,
                                // postal code, state, street). Together with the page-size cases
                                // above, the value that stays is the one from the last matching
                                // column enumerated, and it can be replaced again by the fallbacks
                                // after the loop.
                                case "S808d":
                                case "S804B":
                                    m_oContact.BusinessAddressCountry = aL[0].ToString();
                                    break;

                                // S3a26 also keeps the value in CountryOrRegion besides
                                // BusinessAddressCountry.
                                case "S3a26":
                                    CountryOrRegion = aL[0].ToString();
                                    m_oContact.BusinessAddressCountry = aL[0].ToString();
                                    break;

                                case "S8097":
                                case "S804C":
                                    m_oContact.BusinessAddressCity = aL[0].ToString();
                                    break;

                                case "S3a2a":
                                case "S804D":
                                case "S809e":
                                    m_oContact.BusinessAddressPostalCode = aL[0].ToString();
                                    break;

                                case "S80a5":
                                case "S804E":
                                    m_oContact.BusinessAddressState = aL[0].ToString();
                                    break;

                                case "S80a6":
                                case "S3a29":
                                case "S804F":
                                    m_oContact.BusinessAddressStreet = aL[0].ToString();
                                    break;

                                // The company text is cleaned like the name fields, copied to both
                                // Companies and CompanyName, and the scratch field is then
                                // cleared.
                                case "S3a16":
                                    Companies = aL[0].ToString();
                                    Companies = Companies.Replace("<", "").ToString();
                                    Companies = Companies.Replace(";", "").ToString();
                                    Companies = Companies.Replace("?", "").ToString();

                                    m_oContact.Companies = Companies;
                                    m_oContact.CompanyName = m_oContact.Companies;

                                    Companies = null;

                                    break;

                                case "S3a57":
                                    m_oContact.CompanyMainTelephoneNumber = aL[0].ToString();
                                    break;

                                case "S3a18":
                                    m_oContact.Department = aL[0].ToString();
                                    break;

                                // The office value is kept only in strOffice and not set on
                                // m_oContact here.
                                case "S3a19":
                                    strOffice = aL[0].ToString();
                                    break;

                                // Gender uses int.Parse with no local try, so a non-integer value
                                // ends in the per-column catch.
                                case "I3a4d":
                                    m_oContact.Gender = int.Parse(aL[0].ToString());
                                    break;

                                case "S3a46":
                                    m_oContact.Profession = aL[0].ToString();
                                    break;

                                case "S3a17":
                                    m_oContact.JobTitle = aL[0].ToString();
                                    break;

                                // S3a30 and S3a2e both set AssistantName.
                                case "S3a30":
                                    m_oContact.AssistantName = aL[0].ToString();
                                    break;
                                case "S3a2e":
                                    m_oContact.AssistantName = aL[0].ToString();
                                    break;

                                case "S3a4e":
                                    m_oContact.ManagerName = aL[0].ToString();
                                    break;

                                case "S3a21":
                                    m_oContact.PagerNumber = aL[0].ToString();
                                    break;

                                case "S3a1e":
                                    m_oContact.CarTelephoneNumber = aL[0].ToString();
                                    break;

                                case "S3a1f":
                                    m_oContact.OtherTelephoneNumber = aL[0].ToString();
                                    break;

                                // The ISDN value is kept in strISDN as well as on the contact.
                                case "S3a2d":
                                    strISDN = aL[0].ToString();
                                    m_oContact.ISDNNumber = aL[0].ToString();
                                    break;

                                case "S8106":
                                    m_oContact.InternetFreeBusyAddress = aL[0].ToString();
                                    break;

                                case "S3a25":
                                    m_oContact.HomeFaxNumber = aL[0].ToString();
                                    break;

                                case "S3a24":
                                    m_oContact.BusinessFaxNumber = aL[0].ToString();
                                    break;

                                case "S3a23":
                                    m_oContact.OtherFaxNumber = aL[0].ToString();
                                    break;

                                case "S3a51":
                                    m_oContact.WebPage = aL[0].ToString();
                                    break;

                                case "S81b2":
                                case "S81ae":
                                case "S81af":
                                case "S81b0":
                                    if ((8192 != m_appVariables.m_intPageSize) && !((Email1Address == null || Email1Address.Contains("@")) && !string.IsNullOrEmpty(Email1Address)))
                                    {
                                        // The guard reads the instance field Email1Address, which
                                        // this method never clears; the field and the contact
                                        // property are always written together.
                                        Email1Address = aL[0].ToString();
                                        m_oContact.Email1Address = aL[0].ToString();
                                    }
                                    break;

                                // S81b1 uses the same guard as the cases above but at every page
                                // size.
                                case "S81b1":
                                    if (!((Email1Address == null || Email1Address.Contains("@")) && !string.IsNullOrEmpty(Email1Address)))
                                    {
                                        Email1Address = aL[0].ToString();
                                        m_oContact.Email1Address = aL[0].ToString();
                                    }
                                    break;


                                // S801f writes Email1Address with no guard and is applied again
                                // after the loop, so a non-null S801f value beats every other
                                // Email1 column whatever the enumeration order.
                                case "S801f":
                                    Email1Address = aL[0].ToString();
                                    m_oContact.Email1Address = aL[0].ToString();

                                    break;

                                // Fills Email2Address under the same keep-if-it-has-@ guard.
                                case "S8014":
                                    if (!((Email2Address == null || Email2Address.Contains("@")) && !string.IsNullOrEmpty(Email2Address)))
                                    {
                                        Email2Address = aL[0].ToString();
                                        m_oContact.Email2Address = aL[0].ToString();
                                    }
                                    break;


                                // Another Email1Address source under the same guard.
                                case "S8013":
                                    if (!((Email1Address == null || Email1Address.Contains("@")) && !string.IsNullOrEmpty(Email1Address)))
                                    {
                                        Email1Address = aL[0].ToString();
                                        m_oContact.Email1Address = aL[0].ToString();
                                    }
                                    break;

                                // First Email3Address source with the same guard.
                                case "S8015":
                                    if (!((Email3Address == null || Email3Address.Contains("@")) && !string.IsNullOrEmpty(Email3Address)))
                                    {
                                        Email3Address = aL[0].ToString();
                                        m_oContact.Email3Address = aL[0].ToString();
                                    }
                                    break;

                                // Another Email1Address source, at every page size.
                                case "S81b8":
                                    if (!((Email1Address == null || Email1Address.Contains("@")) && !string.IsNullOrEmpty(Email1Address)))
                                    {
                                        Email1Address = aL[0].ToString();
                                        m_oContact.Email1Address = aL[0].ToString();
                                    }
                                    break;

                                // Like S81b2, S81b7 is ignored at page size 8192.
                                case "S81b7":
                                    if ((8192 != m_appVariables.m_intPageSize) && !((Email2Address == null || Email2Address.Contains("@")) && !string.IsNullOrEmpty(Email2Address)))
                                    {
                                        Email2Address = aL[0].ToString();
                                        m_oContact.Email2Address = aL[0].ToString();
                                    }

                                    break;
                                // S81b5, S81b6 and S8011 are further Email2Address sources with
                                // the plain guard.
                                case "S81b5":
                                    if (!((Email2Address == null || Email2Address.Contains("@")) && !string.IsNullOrEmpty(Email2Address)))
                                    {
                                        Email2Address = aL[0].ToString();
                                        m_oContact.Email2Address = aL[0].ToString();
                                    }

                                    break;

                                case "S81b6":
                                    if (!((Email2Address == null || Email2Address.Contains("@")) && !string.IsNullOrEmpty(Email2Address)))
                                    {

                                        Email2Address = aL[0].ToString();
                                        m_oContact.Email2Address = aL[0].ToString();
                                    }


                                    break;

                                case "S8011":
                                    if (!((Email2Address == null || Email2Address.Contains("@")) && !string.IsNullOrEmpty(Email2Address)))
                                    {
                                        Email2Address = aL[0].ToString();
                                        m_oContact.Email2Address = aL[0].ToString();
                                    }

                                    break;

                                // S81bc, S81ba and S81bb are further Email3Address sources with
                                // the plain guard.
                                case "S81bc":
                                    if (!((Email3Address == null || Email3Address.Contains("@")) && !string.IsNullOrEmpty(Email3Address)))
                                    {
                                        Email3Address = aL[0].ToString();
                                        m_oContact.Email3Address = aL[0].ToString();
                                    }

                                    break;

                                case "S81ba":
                                    if (!((Email3Address == null || Email3Address.Contains("@")) && !string.IsNullOrEmpty(Email3Address)))
                                    {

                                        Email3Address = aL[0].ToString();
                                        m_oContact.Email3Address = aL[0].ToString();
                                    }

                                    break;

                                case "S81bb":
                                    if (!((Email3Address == null || Email3Address.Contains("@")) && !string.IsNullOrEmpty(Email3Address)))
                                    {
                                        Email3Address = aL[0].ToString();
                                        m_oContact.Email3Address = aL[0].ToString();
                                    }
                                    break;

                                // Here the 8192 test sits inside the guard. At any other page size
                                // the inner test is true whenever Email3Address is non-empty, so
                                // the column only fills a null or empty field; at 8192 it acts
                                // like the plain guard. With Email3Address "abc", page size 4096
                                // keeps "abc" while 8192 replaces it.
                                case "S8012":
                                    if (!((8192 != m_appVariables.m_intPageSize || Email3Address == null || Email3Address.Contains("@")) && !string.IsNullOrEmpty(Email3Address)))
                                    {
                                        Email3Address = aL[0].ToString();
                                        m_oContact.Email3Address = aL[0].ToString();
                                    }
                                    break;

                                // S802c and S802d use the same page-size-aware guard for
                                // Email1Address and Email2Address.
                                case "S802c":
                                    if (!((8192 != m_appVariables.m_intPageSize || Email1Address == null || Email1Address.Contains("@")) && !string.IsNullOrEmpty(Email1Address)))
                                    {
                                        Email1Address = aL[0].ToString();
                                        m_oContact.Email1Address = aL[0].ToString();
                                    }

                                    break;

                                case "S802d":
                                    if (!((8192 != m_appVariables.m_intPageSize || Email2Address == null || Email2Address.Contains("@")) && !string.IsNullOrEmpty(Email2Address)))
                                    {
                                        Email2Address = aL[0].ToString();
                                        m_oContact.Email2Address = aL[0].ToString();
                                    }
                                    break;

                                case "S802e":
                                    if (!((8192 != m_appVariables.m_intPageSize || Email3Address == null || Email3Address.Contains("@")) && !string.IsNullOrEmpty(Email3Address)))
                                    {
                                        Email3Address = aL[0].ToString();
                                        m_oContact.Email3Address = aL[0].ToString();
                                    }
                                    break;

                                // Display names for the second and third addresses are copied as
                                // is, with no guard.
                                case "S81b4":
                                    m_oContact.Email2DisplayName = aL[0].ToString();
                                    break;

                                case "S81b9":
                                    m_oContact.Email3DisplayName = aL[0].ToString();
                                    break;

                                // S8022 and S8276 both set IMAddress.
                                case "S8022":
                                    m_oContact.IMAddress = aL[0].ToString();
                                    break;

                                case "S8276":
                                    m_oContact.IMAddress = aL[0].ToString();
                                    break;
                                // Folder and contact identifiers are kept only in instance fields,
                                // not on m_oContact.
                                case "Q6748":
                                    strFolderId = aL[0].ToString();
                                    break;

                                case "N67b0":
                                    strContactId = aL[0].ToString();

                                    break;

                                // The value goes both to strType and to the contact's
                                // MessageClass.
                                case "S1a":
                                    strType = aL[0].ToString();
                                    m_oContact.MessageClass = aL[0].ToString();
                                    break;

                                // The value is read as a Windows file time (100-nanosecond ticks
                                // since 1601 UTC), turned into local time and formatted with the
                                // current culture into strDate. A bad or out-of-range number is
                                // logged and strDate is left as it was.
                                case "T39":
                                    try
                                    {
                                        DateTime temp = DateTime.FromFileTime(Convert.ToInt64(aL[0].ToString()));
                                        strDate = temp.ToString();
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;

                                // T3008 sets Birthday only at page size 4096, while T3a42 sets it
                                // at any page size, so at 4096 the one enumerated last of the two
                                // wins.
                                case "T3008":
                                    try
                                    {
                                        if (m_appVariables.m_intPageSize == 4096)
                                        {
                                            long birthday = Convert.ToInt64(aL[0].ToString());
                                            m_oContact.Birthday = DateTime.FromFileTime(birthday);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;

                                case "T3a42":
                                    try
                                    {
                                        long birthday = Convert.ToInt64(aL[0].ToString());
                                        m_oContact.Birthday = DateTime.FromFileTime(birthday);
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;

                                case "S3a2c":
                                    m_oContact.TelexNumber = aL[0].ToString();
                                    break;

                                case "S3a02":
                                    m_oContact.CallbackTelephoneNumber = aL[0].ToString();
                                    break;

                                case "S3a4b":
                                    m_oContact.TTYTDDTelephoneNumber = aL[0].ToString();
                                    break;

                                // FromFileTime throws for negative or too-large values; the catch
                                // logs the error and leaves Anniversary unset.
                                case "T3a41":
                                    try
                                    {
                                        long AnniverSaryDate = Convert.ToInt64(aL[0].ToString());
                                        m_oContact.Anniversary = DateTime.FromFileTime(AnniverSaryDate);
                                    }
                                    catch (Exception ex)
                                    {
                                        ObjectHolder.m_objLogFile.Info(ex.Message);
                                        ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                                    }
                                    break;

                                // Attachment ids come from this column. A binary value becomes a
                                // dash-free hex string and any other value is used as text, then
                                // EdbAttachment.GetAttachmentIds splits it into ids and each id is
                                // loaded with GetAttachment against p_strTableName.
                                case "N67b3":

                                    ArrayList attachNames = null;
                                    string strAttachIds = null;
                                    string[] winattachID = null;
                                    Attachment attach = null;

                                    // Any exception in this block is swallowed by the empty catch,
                                    // so attachments added before the failure stay on the contact.
                                    try
                                    {
                                        // This is the same list as aL, already validated above
                                        // when it was not binary.
                                        attachNames = p_dictColVal["N67b3"];
                                        if (attachNames[0] != null)
                                        {
                                            if (attachNames[0].GetType().ToString().ToLower().Equals("system.byte[]"))
                                            {
                                                strAttachIds = BitConverter.ToString((byte[])attachNames[0]).Replace("-", "");
                                            }
                                            else
                                            {
                                                strAttachIds = attachNames[0].ToString();
                                            }

                                            winattachID = null;
                                            // Both lists are recreated only when ids are found, so
                                            // a row without ids leaves Attachments and
                                            // m_attachOffsetList as they were.
                                            if ((EdbAttachment.GetAttachmentIds(strAttachIds, out winattachID)) && (winattachID != null))
                                            {
                                                this.m_attachOffsetList = new ArrayList();
                                                m_oContact.Attachments = new ArrayList();
                                                // Each kept attachment adds one entry to Attachments
                                                // and one to m_attachOffsetList, so the two stay
                                                // index-aligned.
                                                for (int k = 0; k < winattachID.Length; k++)
                                                {
                                                    attach = null;
                                                    EdbAttachment.GetAttachment(winattachID[k], false, p_strTableName, out attach, m_appVariables);
                                                    if (attach != null)
                                                    {
                                                        bool isEmptyAttachment = false;
                                                        // An attachment counts as empty only when it has no
                                                        // data array, no file name, no extension, zero size
                                                        // and is not embedded; any one of these being
                                                        // present keeps it.
                                                        if (attach.AsArray == null && string.IsNullOrEmpty(attach.FileName)
                                                            && string.IsNullOrEmpty(attach.Extension)
                                                            && attach.FileSize == 0 && !attach.IsEmbeded)
                                                            isEmptyAttachment = true;
                                                        if (!isEmptyAttachment)
                                                        {
                                                            // The id goes into the last slot of AttachmentID
                                                            // with the other parts empty. The offset record ties
                                                            // the table name, id, m_messageID and file name
                                                            // together.
                                                            attach.Attachment_ID = new AttachmentID("", "", "", "", winattachID[k]);
                                                            m_oContact.Attachments.Add(attach);
                                                            AttachmentOffset attchOffCur = new AttachmentOffset(p_strTableName, winattachID[k], this.m_messageID, attach.FileName);
                                                            this.m_attachOffsetList.Add(attchOffCur);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // A null result is only logged, and the loop goes on
                                                        // to the next id.
                                                        ObjectHolder.m_objLogFile.Info("Attachment object null");
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    finally
                                    {
                                        attachNames = null;
                                        strAttachIds = null;
                                        winattachID = null;
                                        attach = null;
                                    }

                                    break;

                                // N1013 and S1000 decode a binary value as ASCII, where bytes
                                // above 0x7F become '?', or take the text as it is. The result
                                // goes to HTMLBody if it contains the exact lowercase "</html>"
                                // and to Body otherwise.
                                case "N1013":
                                    try
                                    {
                                        strAttachIds = "";
                                        EdbContact contactProps = new EdbContact(m_appVariables);
                                        attachNames = null;
                                        attachNames = p_dictColVal["N1013"];
                                        if (attachNames[0] != null)
                                        {
                                            // The type test reads aL[0], which is the same list
                                            // object as attachNames, so it checks the very value
                                            // being decoded.
                                            if (aL[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                            {
                                                strHtmlBody = new ASCIIEncoding().GetString((byte[])attachNames[0]);
                                            }
                                            else
                                            {
                                                strHtmlBody = attachNames[0].ToString();
                                            }

                                            if (strHtmlBody.Contains("</html>"))
                                            {
                                                m_oContact.HTMLBody = strHtmlBody;
                                            }

                                            else
                                            {
                                                m_oContact.Body = strHtmlBody;
                                            }
                                            // strHtmlBody is an instance field used as scratch;
                                            // clearing it here keeps the text from lingering after
                                            // this column.
                                            strHtmlBody = null;
                                        }
                                    }
                                    catch
                                    {
                                    }
                                    break;

                                // S1000 repeats the N1013 handling; each later body column
                                // overwrites whichever of HTMLBody or Body it targets.
                                case "S1000":
                                    try
                                    {
                                        attachNames = null;
                                        attachNames = p_dictColVal["S1000"];
                                        if (attachNames[0] != null)
                                        {
                                            if (aL[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                            {
                                                strHtmlBody = new ASCIIEncoding().GetString((byte[])attachNames[0]);

                                            }
                                            else
                                            {
                                                strHtmlBody = attachNames[0].ToString();
                                            }

                                            if (strHtmlBody.Contains("</html>"))
                                            {
                                                m_oContact.HTMLBody = strHtmlBody;
                                            }

                                            else
                                            {
                                                m_oContact.Body = strHtmlBody;
                                            }
                                            strHtmlBody = null;

                                        }
                                    }
                                    catch
                                    {
                                    }
                                    break;

                                // Binary values are used directly and text is read as hex through
                                // HexStringToByteArray; the bytes are then decoded as ASCII and
                                // routed by the same "</html>" test.
                                case "N827b":
                                    try
                                    {
                                        attachNames = null;
                                        attachNames = p_dictColVal["N827b"];
                                        if (attachNames[0] != null)
                                        {
                                            byte[] arrBody = null;
                                            try
                                            {
                                                if (aL[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                    arrBody = (byte[])aL[0];
                                                else
                                                    arrBody = m_appVariables.m_objHelper.HexStringToByteArray(attachNames[0].ToString());
                                                // If the conversion gives null, strHtmlBody keeps
                                                // its earlier value, and if that is null the
                                                // Contains call throws into the empty catch.
                                                if (arrBody != null)
                                                {
                                                    strHtmlBody = new ASCIIEncoding().GetString(arrBody);
                                                }

                                                if (strHtmlBody.Contains("</html>"))
                                                {
                                                    m_oContact.HTMLBody = strHtmlBody;
                                                }
                                                else
                                                {
                                                    m_oContact.Body = strHtmlBody;
                                                }
                                                strHtmlBody = null;
                                            }
                                            catch (Exception)
                                            {
                                            }

                                            arrBody = null;
                                        }
                                    }
                                    catch
                                    {
                                    }
                                    break;

                                // A binary value or a hex string is turned into bytes and passed
                                // to LzfuDecoderVersion2.
                                case "N1009":
                                    try
                                    {
                                        attachNames = null;

                                        attachNames = p_dictColVal["N1009"];
                                        if (attachNames[0] != null)
                                        {
                                            try
                                            {                                               
                                                byte[] arrBody = null;
                                                if (aL[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                    arrBody = (byte[])attachNames[0];
                                                else
                                                    arrBody = m_appVariables.m_objHelper.HexStringToByteArray(attachNames[0].ToString());
                                                string decompressedStr = null;
                                                if (arrBody != null)
                                                {
                                                    // RTFBody is set only when LzfuDecoderVersion2
                                                    // reports success; a false return or an exception
                                                    // leaves RTFBody as it was.
                                                    if (m_appVariables.m_objHelper.LzfuDecoderVersion2(arrBody, out decompressedStr))
                                                    {
                                                        m_oContact.RTFBody = decompressedStr;
                                                    }
                                                }

                                                decompressedStr = null;
                                            }
                                            catch (Exception)
                                            {
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }
                                    break;

                                // Characters from Path.GetInvalidPathChars() are replaced by
                                // spaces and the ends are trimmed, so "Family\0" becomes "Family";
                                // which characters count as invalid depends on the platform.
                                case "MS80db":
                                case "MS8008":
                                    m_oContact.Categories = aL[0].ToString();
                                    foreach (char invalidChar in Path.GetInvalidPathChars())
                                    {
                                        m_oContact.Categories = m_oContact.Categories.Replace(invalidChar, ' ');
                                    }
                                    m_oContact.Categories = m_oContact.Categories.Trim();
                                    break;

                                // Columns not listed here are ignored.
                                default:
                                    break;
                                #endregion
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors here cover one column only; the loop goes on with the next key.
                        ObjectHolder.m_objLogFile.Error(ex.Message);
                        ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                    }
                }

                #region 8k table

                // At page size 8192 outside a public-folder scan, the business PO box, postal code
                // and state fall back to S80c7, S80c6 and S80cd. The emptiness tests read this
                // object's own BusinessAddressPostOfficeBox, BusinessAddressPostalCode and
                // strBusinessAddressState members rather than the properties on m_oContact.
                ArrayList aL1 = null;
                if (8192 == m_appVariables.m_intPageSize)
                {
                    if (!m_appVariables.isPublicFolderScan)
                    {
                        if (BusinessAddressPostOfficeBox == null || "" == BusinessAddressPostOfficeBox)
                        {
                            p_dictColVal.TryGetValue("S80c7", out aL1);
                            // This step has no per-column catch: a list whose first value is null,
                            // or an empty list, throws to the outer catch, so the method returns
                            // false and the later steps are skipped.
                            if (aL1 != null)
                            {
                                m_oContact.BusinessAddressPostOfficeBox = aL1[0].ToString();
                            }
                        }

                        if (BusinessAddressPostalCode == null || "" == BusinessAddressPostalCode)
                        {
                            // TryGetValue sets aL1 to null when the key is missing, so the list
                            // from the previous lookup is never reused.
                            p_dictColVal.TryGetValue("S80c6", out aL1);
                            if (aL1 != null)
                            {
                                m_oContact.BusinessAddressPostalCode = aL1[0].ToString();
                            }
                        }

                        // The state fallback tests strBusinessAddressState, a different member
                        // from the two checked above.
                        if (strBusinessAddressState == null || "" == strBusinessAddressState)
                        {
                            p_dictColVal.TryGetValue("S80cd", out aL1);
                            if (aL1 != null)
                            {
                                m_oContact.BusinessAddressState = aL1[0].ToString();
                            }
                        }
                    }
                }
                #endregion

                #region 8k Public Folder table
                // At 8192 during a public-folder scan the fallbacks are S80db for city, S80e1 for
                // postal code, S80e2 for PO box and S80e8 for state. Each is used only when the
                // matching member of this object is null or empty.
                if (8192 == m_appVariables.m_intPageSize)
                {
                    if (m_appVariables.isPublicFolderScan)
                    {
                        ArrayList aL2 = new ArrayList();
                        if (strBusinessAddressCity == null || "" == strBusinessAddressCity)
                        {
                            if (p_dictColVal.TryGetValue("S80db", out aL2))
                            {
                                // The Count check guards against an empty list, but a null first
                                // value still throws to the outer catch.
                                if (aL2.Count != 0)
                                {
                                    m_oContact.BusinessAddressCity = aL2[0].ToString();
                                }
                            }
                        }

                        if (BusinessAddressPostalCode == null || "" == BusinessAddressPostalCode)
                        {
                            if (p_dictColVal.TryGetValue("S80e1", out aL2))
                            {
                                if (aL2.Count != 0)
                                {
                                    m_oContact.BusinessAddressPostalCode = aL2[0].ToString();
                                }
                            }
                        }

                        if (BusinessAddressPostOfficeBox == null || "" == BusinessAddressPostOfficeBox)
                        {
                            if (p_dictColVal.TryGetValue("S80e2", out aL2))
                            {
                                if (aL2.Count != 0)
                                {
                                    m_oContact.BusinessAddressPostOfficeBox = aL2[0].ToString();
                                }
                            }
                        }

                        if (strBusinessAddressState == null || "" == strBusinessAddressState)
                        {
                            if (p_dictColVal.TryGetValue("S80e8", out aL2))
                            {
                                if (aL2.Count != 0)
                                {
                                    m_oContact.BusinessAddressState = aL2[0].ToString();
                                }
                            }
                        }
                    }
                }
                #endregion

                // S801f is applied once more so that it outranks any Email1 column set in the
                // loop, whatever the order; any error in this step is swallowed.
                try
                {
                    ArrayList Emails = null;
                    if (p_dictColVal.TryGetValue("S801f", out Emails) && Emails[0] != null)
                    {
                        Email1Address = Emails[0].ToString();
                        m_oContact.Email1Address = Emails[0].ToString();
                    }
                }
                catch
                {
                }
                // When no column supplied BusinessAddress, it is built from street, city, state,
                // postal code and country in that order, each followed by a comma, and the final
                // comma is removed. "1 Main St", "Springfield" and "US" give "1 Main
                // St,Springfield,US". Empty parts are skipped, and += on a null string starts from
                // empty.
                if (string.IsNullOrEmpty(m_oContact.BusinessAddress))
                {
                    if (!string.IsNullOrEmpty(m_oContact.BusinessAddressStreet))
                        m_oContact.BusinessAddress += m_oContact.BusinessAddressStreet + ",";
                    if (!string.IsNullOrEmpty(m_oContact.BusinessAddressCity))
                        m_oContact.BusinessAddress += m_oContact.BusinessAddressCity + ",";
                    if (!string.IsNullOrEmpty(m_oContact.BusinessAddressState))
                        m_oContact.BusinessAddress += m_oContact.BusinessAddressState + ",";
                    if (!string.IsNullOrEmpty(m_oContact.BusinessAddressPostalCode))
                        m_oContact.BusinessAddress += m_oContact.BusinessAddressPostalCode + ",";
                    if (!string.IsNullOrEmpty(m_oContact.BusinessAddressCountry))
                        m_oContact.BusinessAddress += m_oContact.BusinessAddressCountry + ",";

                    // This check protects the Remove call: with no parts there is no comma,
                    // LastIndexOf would return -1 and Remove would throw.
                    if (!string.IsNullOrEmpty(m_oContact.BusinessAddress))
                        m_oContact.BusinessAddress = m_oContact.BusinessAddress.Remove(m_oContact.BusinessAddress.LastIndexOf(","), 1);

                }
                // Reached only on the contact path, after the loop and all fallbacks have finished
                // without an escaping exception.
                SetMessageTableFieldsRet = true;
            }
            catch (Exception ex)
            {
                // Any exception that gets past the per-column handlers lands here, including null
                // or empty lists in the fallback steps, and the method returns false. The partly
                // filled m_oContact stays assigned.
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return SetMessageTableFieldsRet;
        }
    }
}
