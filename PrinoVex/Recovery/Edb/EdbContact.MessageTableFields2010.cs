/*
 * Builds a contact or a distribution-list item from one row of column values. The row arrives as a
 * dictionary that maps column keys to ArrayLists, and the first element of each list holds the
 * value. SetMessageTableFields_2010 first picks the kind of item. A non-null value under MN811c
 * (or, if that key is absent, MN80f4), or a DistList class type, sends the row to SetDistListProps
 * and returns at once. Otherwise it creates m_oContact, runs each string value through Validate,
 * and uses a switch on each key to set contact properties, decode bodies, dates and child names,
 * and load attachments. A failure on one key is logged and skipped, so a bad column leaves a
 * partly filled contact instead of none.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using Microsoft.Win32;
using TORTEZA.DalvoNix;
using System.Runtime.InteropServices;
using System.Reflection;
using PrinoVex.Recovery.Edb;
using System.Security.Cryptography;
using log4net;
using EdbEngine;

namespace PrinoVex.Recovery.Edb
{
    public partial class EdbContact
    {
        /// <summary>
        /// Returns true when the dist-list path is taken or when the per-key loop runs to its end.
        /// It returns false only when an exception escapes the outer try. One case is a null
        /// dictionary on the contact path, where the foreach throws. Another is an empty ArrayList
        /// under MN811c or MN80f4, where indexing [0] throws. p_strTableName is passed on to
        /// SetDistListProps and to the attachment lookups. p_classType decides the item kind only
        /// when neither dist-list key is present.
        /// </summary>
        internal bool SetMessageTableFields_2010(ref Dictionary<string, ArrayList> p_dictColVal, ref string p_strTableName, IPMClassType p_classType)
        {
            // Stays false unless control reaches the end of the outer try, so any exception caught
            // by the outer handler makes the method report failure to its caller.
            bool blnRes = false;
            EdbContact objRef = null;
            // The entry message uses the Error level, so it is written even when the logger is set
            // to record errors only.
            ObjectHolder.m_objLogFile.Error("In " + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                // MN811c takes precedence over MN80f4. When both keys exist, only the MN811c list
                // decides the item kind, even if its value is null and MN80f4 holds data. A null
                // dictionary fails this test and falls through to the class-type branch.
                if (p_dictColVal != null && (p_dictColVal.ContainsKey("MN811c") || p_dictColVal.ContainsKey("MN80f4")))
                {
                    ArrayList alDistList = null;
                    if (p_dictColVal.ContainsKey("MN811c")) alDistList = p_dictColVal["MN811c"];
                    else alDistList = p_dictColVal["MN80f4"];
                    // A present key whose first value is null means the row becomes a contact. An
                    // empty ArrayList throws on [0] here; the outer handler catches it and the
                    // method returns false.
                    if (alDistList != null && alDistList[0] != null)
                    {
                        // The dist-list object is created and given its class type before
                        // SetDistListProps runs, so that method has an item to fill. The early
                        // return skips the whole contact loop, and this method leaves m_oContact
                        // as it was.
                        this.m_oDistList = new DistListItem();
                        this.m_oDistList.m_objIPMClassType = IPMClassType.DistList;
                        SetDistListProps(p_dictColVal, ref p_strTableName);
                        return true;
                    }
                    else
                        this.m_oContact = new ContactItem();
                }
                else
                {
                    // With no dist-list key in the row, the caller's class type alone chooses the
                    // dist-list path. Every other type, Contact included, produces a contact.
                    if (p_classType == IPMClassType.DistList)
                    {
                        this.m_oDistList = new DistListItem();
                        this.m_oDistList.m_objIPMClassType = IPMClassType.DistList;
                        SetDistListProps(p_dictColVal, ref p_strTableName);
                        return true;
                    }
                    else
                        this.m_oContact = new ContactItem();
                }

                // Both branches that reach this point have just created m_oContact, so it is not
                // null anywhere in the loop below.
                this.m_oContact.m_objIPMClassType = IPMClassType.Contact;
                // Keys are handled one at a time in the order the dictionary enumerates them, and
                // that order matters. Several properties can be set by more than one key.
                // Unconditional cases overwrite, and guarded cases fill a property only while it
                // is empty, so the value that survives depends on which key comes first. Writing
                // arrColVal[0] below changes the list, not the dictionary, so the enumeration
                // stays valid.
                foreach (string key in p_dictColVal.Keys)
                {
                    // This list is the same object the dictionary holds. When a case below fetches
                    // p_dictColVal[key] again, it gets this list back, with the first element
                    // already replaced by Validate's result.
                    ArrayList arrColVal = p_dictColVal[key];
                    // Any exception for this key, such as indexing an empty list or a failure
                    // inside Validate, is logged by the matching catch at the bottom of the loop,
                    // and processing moves on to the next key.
                    try
                    {
                        // Only non-byte values go through Validate. byte[] values stay raw for the
                        // body and attachment cases that decode them. The lower-cased type-name
                        // comparison has the same effect as testing for byte[].
                        if (arrColVal != null && arrColVal[0] != null)
                            if (arrColVal[0].GetType().ToString().ToLower() != "system.byte[]")
                            {
                                if (arrColVal[0] != null && arrColVal[0] != null)
                                    arrColVal[0] = Validate(arrColVal[0].ToString());
                            }
                        // A null first value skips the switch, so a key with a null value leaves
                        // the matching property unchanged. It does not clear a value another key
                        // has set.
                        if (arrColVal != null && arrColVal[0] != null)
                        {
                            switch (key)
                            {
                                case "MN811c":
                                    string strItems = arrColVal[0].ToString();
                                    byte[] bytDistItems = m_appVariables.m_objHelper.HexStringToByteArray(strItems);
                                    ParseDistListMembers(ref bytDistItems, out m_strDistItems);
                                    break;
                                // This case runs only when MN811c is present with a null value and
                                // MN80f4 holds data, because the other combinations have already
                                // returned through the dist-list path. The value is read as a hex
                                // string, turned into bytes, and parsed into m_strDistItems while
                                // the item is still built as a contact.
                                case "MN80f4":
                                    string strdistItems = arrColVal[0].ToString();


                                    byte[] bytdistItems = m_appVariables.m_objHelper.HexStringToByteArray(strdistItems);
                                    ParseDistListMembers(ref bytdistItems, out m_strDistItems);
                                    break;

                                // S800a always writes HomeAddress. S8013 writes it too, but only
                                // during a public-folder scan, so when both keys are present the
                                // one enumerated later decides the address.
                                case "S800a":
                                    this.m_oContact.HomeAddress = arrColVal[0].ToString();
                                    break;
                                case "S8013":
                                    if (m_appVariables.isPublicFolderScan)
                                    {
                                        this.m_oContact.HomeAddress = arrColVal[0].ToString();
                                    }
                                    break;
                                case "S8014":
                                    {
                                        // Guarded: S8014 fills Email1Address only while it is
                                        // still null or empty, so an address already set by an
                                        // earlier key stays in place.
                                        if (string.IsNullOrEmpty(m_oContact.Email1Address))
                                            m_oContact.Email1Address = arrColVal[0].ToString();
                                        break;
                                    }
                                case "S8037":
                                    {
                                        // S8037 writes both the class's Email1Address member and
                                        // the contact's address, replacing any earlier value.
                                        // S8028 below does the same. Setting the member also stops
                                        // S8017 from filling the contact's address later.
                                        Email1Address = arrColVal[0].ToString();
                                        this.m_oContact.Email1Address = arrColVal[0].ToString();
                                    }
                                    break;
                                case "S8028":
                                    {
                                        Email1Address = arrColVal[0].ToString();
                                        this.m_oContact.Email1Address = arrColVal[0].ToString();
                                    }
                                    break;
                                case "I3a4d":
                                    try
                                    {
                                        // A non-integer string makes int.Parse throw. The empty
                                        // catch swallows it with no log entry, Gender keeps its
                                        // previous value, and the loop goes on to the next key.
                                        this.m_oContact.Gender = int.Parse(arrColVal[0].ToString());
                                    }
                                    catch (Exception)
                                    {


                                    }
                                    break;
                                // Plain mappings like this copy the Validate-cleaned string
                                // straight onto the contact and overwrite whatever was there. An
                                // empty string is stored as it is.
                                case "S3a0c":
                                    this.m_oContact.Language = arrColVal[0].ToString();
                                    break;
                                case "S802b":
                                    this.m_oContact.Email1DisplayName = arrColVal[0].ToString();
                                    break;

                                // Unconditional: S800e replaces any Email1Address an earlier key
                                // set, including one written by the guarded keys.
                                case "S800e":
                                    this.m_oContact.Email1Address = arrColVal[0].ToString();
                                    break;
                                // MS3a58 packs several child names into one value: a run of
                                // single-byte lengths, a 0x1A marker byte, then the names back to
                                // back. This case rebuilds them as one comma-separated string.
                                // With N length bytes it yields N + 1 names: N read through the
                                // lengths, plus whatever follows the last one.
                                case "MS3a58":
                                    byte[] tempArr = null;
                                    MemoryStream memStr = null;
                                    BinaryReader BinReader = null;
                                    try
                                    {
                                        try
                                        {
                                            // Children receives the string form of the value after
                                            // Validate, and its UTF-8 bytes are what the parse
                                            // below works on. Byte values therefore arrive here as
                                            // their ToString text.
                                            Children = arrColVal[0].ToString();
                                            tempArr = Encoding.UTF8.GetBytes(Children);

                                            int i = 0;
                                            // The marker is searched for in hex text. IndexOf
                                            // returns a character position, and dividing by 2
                                            // turns it into a byte position. For example, bytes
                                            // 0x04 0x1A give "041A", position 2, so len is 1. A
                                            // missing marker gives -1 / 2, which C# truncates to
                                            // 0, so the zero test is what catches it.
                                            int len = BitConverter.ToString(tempArr).Replace("-", "").IndexOf("1A", StringComparison.OrdinalIgnoreCase) / 2;
                                            // This break leaves the switch for this key, and the
                                            // finally block still runs. Children keeps the
                                            // unparsed text, but the contact's Children property
                                            // is not set.
                                            if (len == -1 || len == 0)
                                                break;
                                            memStr = new MemoryStream(tempArr);
                                            BinReader = new BinaryReader(memStr);
                                            // Moves past the length bytes and the marker itself,
                                            // so the first read starts at the first name.
                                            BinReader.BaseStream.Position = len + 1;
                                            Children = "";

                                            int readLen = 0;
                                            int prevLen = 1;
                                            // Each of the len length bytes produces one name
                                            // followed by a comma. prevLen starts at 1 and grows
                                            // by each length read.
                                            for (i = 0; i < len; i++)
                                            {
                                                if (i != 0)
                                                {
                                                    readLen = tempArr[i];
                                                    // Later lengths are taken relative to the previous
                                                    // offset. Example: length bytes 0x12 and 0x15 give
                                                    // 18 - 1 = 17 for the first name and 21 - 18 = 3
                                                    // for the second.
                                                    readLen -= prevLen;
                                                }
                                                else
                                                    readLen = tempArr[i] - 1;
                                                // If a length byte is smaller than the running
                                                // total, readLen turns negative. ReadBytes then
                                                // throws, and the empty catch drops the whole value.
                                                // A length that runs past the end returns fewer
                                                // bytes instead, giving a shortened name without an
                                                // exception.
                                                Children += Encoding.UTF8.GetString(BinReader.ReadBytes(readLen));

                                                Children += ",";
                                                prevLen += readLen;
                                            }

                                            // Everything after the last counted name becomes the
                                            // final name, with no comma after it. Example: bytes
                                            // 04 1A 'A' 'n' 'n' 'B' 'o' 'b' give len 1. The loop
                                            // reads 4 - 1 = 3 bytes, "Ann", and the remaining 3
                                            // bytes add "Bob", so Children becomes "Ann,Bob".
                                            int posi = (int)BinReader.BaseStream.Position;
                                            Children += Encoding.UTF8.GetString(BinReader.ReadBytes(tempArr.Length - posi));
                                            // The contact's Children is set only after the whole
                                            // parse succeeds. An exception anywhere above leaves
                                            // the contact's property unchanged.
                                            this.m_oContact.Children = Children;
                                        }
                                        catch (Exception)
                                        { }
                                    }
                                    finally
                                    {
                                        tempArr = null;
                                        memStr = null;
                                        BinReader = null;
                                    }
                                    break;

                                case "S3a0d":
                                    this.m_oContact.Location = arrColVal[0].ToString();
                                    break;
                                case "S3001":
                                    this.m_oContact.FullName = arrColVal[0].ToString();
                                    break;
                                case "S3a06":
                                    {
                                        // Every '<', ';' and '?' is removed from the name, so
                                        // "<Ann;" becomes "Ann". S8091 applies the same cleaning
                                        // and also writes FirstName, so when both keys are present
                                        // the one enumerated later wins.
                                        FirstName = arrColVal[0].ToString();
                                        FirstName = FirstName.Replace("<", "");
                                        FirstName = FirstName.Replace(";", "");
                                        FirstName = FirstName.Replace("?", "");
                                        this.m_oContact.FirstName = FirstName;
                                        FirstName = null;
                                        break;
                                    }
                                case "S3a08":
                                    this.m_oContact.BusinessTelephoneNumber = arrColVal[0].ToString();
                                    break;
                                case "S3a09":
                                    this.m_oContact.HomeTelephoneNumber = arrColVal[0].ToString();
                                    break;
                                case "S3a16":
                                    {
                                        // The company text gets the same character removal as the
                                        // name fields, so "Acme?;" is stored as "Acme".
                                        Companies = arrColVal[0].ToString();
                                        Companies = Companies.Replace("<", "");
                                        Companies = Companies.Replace(";", "");
                                        Companies = Companies.Replace("?", "");
                                        this.m_oContact.Companies = Companies;
                                        Companies = null;
                                        break;
                                    }
                                case "S3a17":
                                    this.m_oContact.JobTitle = arrColVal[0].ToString();
                                    break;
                                case "S3a18":
                                    this.m_oContact.Department = arrColVal[0].ToString();
                                    break;
                                case "S3a19":
                                    // The office value goes to strOffice only. This method does
                                    // not copy it onto the contact.
                                    strOffice = arrColVal[0].ToString();
                                    break;
                                case "S3a02":
                                    this.m_oContact.CallbackTelephoneNumber = arrColVal[0].ToString();
                                    break;
                                case "S3a1a":
                                    this.m_oContact.PrimaryTelephoneNumber = arrColVal[0].ToString();
                                    break;
                                case "S3a1c":
                                    this.m_oContact.MobileTelephoneNumber = arrColVal[0].ToString();
                                    break;
                                case "S3a1d":
                                    this.m_oContact.RadioTelephoneNumber = arrColVal[0].ToString();
                                    break;
                                case "S3a2c":
                                    this.m_oContact.TelexNumber = arrColVal[0].ToString();
                                    break;
                                case "S3a23":
                                    this.m_oContact.OtherFaxNumber = arrColVal[0].ToString();
                                    break;
                                case "S3a24":
                                    this.m_oContact.BusinessFaxNumber = arrColVal[0].ToString();
                                    break;
                                case "S3a25":
                                    this.m_oContact.HomeFaxNumber = arrColVal[0].ToString();
                                    break;
                                case "S3a30":
                                    this.m_oContact.AssistantName = arrColVal[0].ToString();
                                    break;
                                // N1009 holds a compressed body. It is either raw bytes or, after
                                // Validate, a hex string; both are brought to a byte array and
                                // passed to the helper's decoder. The decoded text becomes
                                // RTFBody.
                                case "N1009":
                                    ArrayList arlRTFBody = null;
                                    byte[] bytRawBody = null;
                                    string strDecompressRTF = null;
                                    try
                                    {
                                        try
                                        {
                                            arlRTFBody = null;
                                            // Looking the key up again returns the same list as
                                            // arrColVal. That is why the byte[] test below can
                                            // check arrColVal[0] and then cast arlRTFBody[0]: both
                                            // refer to the same element.
                                            arlRTFBody = p_dictColVal["N1009"];
                                            if (arlRTFBody[0] != null)
                                            {
                                                try
                                                {
                                                    if (arrColVal[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                    {
                                                        bytRawBody = (byte[])arlRTFBody[0];
                                                    }
                                                    else bytRawBody = m_appVariables.m_objHelper.HexStringToByteArray(arlRTFBody[0].ToString());


                                                    // A cast of a non-null element always gives an
                                                    // array, so bytRawBody can be null here only when
                                                    // the hex helper returns null for its input. In that
                                                    // case RTFBody is left unset.
                                                    if (bytRawBody != null)
                                                    {
                                                        // The decoder reports success through its return
                                                        // value. On false, RTFBody keeps whatever it had
                                                        // before and nothing is logged.
                                                        if (m_appVariables.m_objHelper.LzfuDecoderVersion2(bytRawBody, out strDecompressRTF))
                                                        {
                                                            m_oContact.RTFBody = strDecompressRTF;
                                                        }
                                                    }
                                                }
                                                catch (Exception)
                                                {
                                                }
                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    finally
                                    {
                                        arlRTFBody = null;
                                        bytRawBody = null;
                                        strDecompressRTF = null;
                                    }
                                    break;
                                case "L26":
                                    string strImportance = null;
                                    try
                                    {
                                        // arlRTFBody is declared in the N1009 section. Switch
                                        // sections share one scope, so the variable is visible
                                        // here, but C# requires it to be assigned before use in
                                        // this section, which this line does.
                                        arlRTFBody = null;

                                        if (p_dictColVal.TryGetValue("L26", out arlRTFBody))
                                        {
                                            strImportance = arlRTFBody[0].ToString();
                                            if (strImportance != null && strImportance != "")
                                            {
                                                // The stored value is one more than the parsed
                                                // number, so "0" becomes 1 and "2" becomes 3. A
                                                // non-numeric string makes int.Parse throw; the
                                                // catch below swallows it and Importance stays as it
                                                // was.
                                                m_oContact.Importance = int.Parse(strImportance);
                                                m_oContact.Importance++;
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    finally
                                    {
                                        arlRTFBody = null;
                                    }
                                    break;
                                case "N1013":
                                    string strHtmlValue = null;
                                    try
                                    {
                                        strHtmlValue = "";
                                        objRef = new EdbContact(m_appVariables);
                                        arlRTFBody = null;
                                        // This is the same list as arrColVal, already passed
                                        // through Validate when its value is not a byte array.
                                        arlRTFBody = p_dictColVal["N1013"];
                                        if (arlRTFBody[0] != null)
                                        {
                                            // Byte values are read as ASCII, so each byte above
                                            // 0x7F decodes to '?' in the stored HTML. String
                                            // values are stored exactly as Validate returned them.
                                            if (arrColVal[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                            {
                                                strHtmlBody = new ASCIIEncoding().GetString((byte[])arlRTFBody[0]);

                                                // HTMLBody is written without a guard here, in N827b
                                                // and in S1000. Whichever of those three keys is
                                                // enumerated last decides the body.
                                                m_oContact.HTMLBody = strHtmlBody;
                                                strHtmlBody = null;
                                            }
                                            else m_oContact.HTMLBody = arrColVal[0].ToString();
                                        }
                                    }
                                    catch
                                    {
                                    }
                                    finally
                                    {
                                        strHtmlValue = null;
                                        arlRTFBody = null;
                                    }
                                    break;
                                case "N67b0":
                                    {
                                        // The contact id goes to strContactId only and is not set
                                        // on the contact here.
                                        strContactId = arrColVal[0].ToString();
                                        break;
                                    }
                                case "S802c":
                                    {
                                        // This case tests the contact's address but writes only
                                        // the class's Email1Address member, so the contact's
                                        // Email1Address stays as it was. The member it sets then
                                        // blocks S8017.
                                        if (string.IsNullOrEmpty(m_oContact.Email1Address))
                                            Email1Address = arrColVal[0].ToString();
                                        break;
                                    }
                                case "S800f":
                                    {
                                        // Writes both the class's Email2Address member and the
                                        // contact's address. If this key comes before S8018, the
                                        // member is no longer empty, so S8018 will not fill
                                        // Email2Address.
                                        Email2Address = arrColVal[0].ToString();
                                        m_oContact.Email2Address = arrColVal[0].ToString(); ;
                                        break;
                                    }
                                case "S80f7":
                                    {
                                        // First non-empty value wins. S80f7, S80af, S8093, S80e4,
                                        // S811d, S80f5, S80c6, S80de and S8159 all fill
                                        // BusinessAddressCity only while it is null or empty. An
                                        // empty string from Validate still counts as empty, so a
                                        // later key can fill the city.
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressCity))
                                            m_oContact.BusinessAddressCity = arrColVal[0].ToString();
                                        break;
                                    }
                                case "S80af":
                                    {
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressCity))
                                            m_oContact.BusinessAddressCity = arrColVal[0].ToString();
                                        break;
                                    }
                                case "S8093":
                                    {
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressCity))
                                            m_oContact.BusinessAddressCity = arrColVal[0].ToString();
                                        break;
                                    }
                                case "S80f9":
                                    {
                                        // S80f9, S80b1 and S3a2a share BusinessAddressPostalCode,
                                        // and each writes only while it is empty. The first of
                                        // them in enumeration order with a non-empty value keeps
                                        // the postal code.
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressPostalCode))
                                            m_oContact.BusinessAddressPostalCode = arrColVal[0].ToString();
                                        break;
                                    }
                                case "S80b1":
                                    {
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressPostalCode))
                                            m_oContact.BusinessAddressPostalCode = arrColVal[0].ToString();
                                        break;
                                    }
                                case "S3a29":
                                    {
                                        // S3a29, S8092, S8122, S80f4, S80c5, S80e2, S80e3 and
                                        // S8158 all fill BusinessAddressStreet only while it is
                                        // empty, so the street comes from the first of them in
                                        // enumeration order with a non-empty value.
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressStreet))
                                            m_oContact.BusinessAddressStreet = arrColVal[0].ToString();
                                        break;
                                    }
                                case "S8092":
                                    {
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressStreet))
                                            m_oContact.BusinessAddressStreet = arrColVal[0].ToString();
                                        break;
                                    }
                                case "S3a2b":
                                    {
                                        // S3a2b writes BusinessAddressPostOfficeBox
                                        // unconditionally, while S3a26, S80ca and S815b fill it
                                        // only when empty. S3a2b's value therefore ends up in the
                                        // property whatever the order, unless that value is empty
                                        // and a guarded key comes after it.
                                        m_oContact.BusinessAddressPostOfficeBox = arrColVal[0].ToString();
                                        break;
                                    }
                                case "S3a26":
                                    {
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressPostOfficeBox))
                                            m_oContact.BusinessAddressPostOfficeBox = arrColVal[0].ToString();
                                        break;
                                    }
                                case "S8011":
                                    {
                                        // Guarded, so an earlier non-empty MailingAddress is kept.
                                        // In this method no other key writes this property.
                                        if (string.IsNullOrEmpty(m_oContact.MailingAddress))
                                            m_oContact.MailingAddress = arrColVal[0].ToString();
                                        break;
                                    }
                                case "S3a15":
                                    {
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddress))
                                            m_oContact.BusinessAddress = arrColVal[0].ToString();
                                        break;
                                    }
                                case "S80e4":
                                    {
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressCity))
                                            m_oContact.BusinessAddressCity = arrColVal[0].ToString();
                                        break;
                                    }
                                case "S811d":
                                    {
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressCity))
                                            m_oContact.BusinessAddressCity = arrColVal[0].ToString();
                                        break;
                                    }
                                case "S8121":
                                    {
                                        // S8121, S80f8, S80f6, S80c9, S80e5 and S815a fill
                                        // BusinessAddressState only while it is empty. S80e1
                                        // further down writes it unconditionally.
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressState))
                                            m_oContact.BusinessAddressState = arrColVal[0].ToString();
                                        break;
                                    }
                                case "S8122":
                                    {
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressStreet))
                                            m_oContact.BusinessAddressStreet = arrColVal[0].ToString();
                                        break;
                                    }
                                // N67b3 lists the item's attachments. The value is turned into
                                // text, split into ids by EdbAttachment.GetAttachmentIds, and each
                                // id is loaded with EdbAttachment.GetAttachment. Kept attachments
                                // go onto the contact, and each one gets a matching entry in
                                // m_attachOffsetList.
                                case "N67b3":
                                    string[] strAttachment = null;
                                    try
                                    {
                                        ArrayList arlAttachment = null;
                                        arlAttachment = null;
                                        // This is the same list as arrColVal; a string value here
                                        // has already been through Validate.
                                        arlAttachment = p_dictColVal["N67b3"];
                                        if (arlAttachment[0] != null)
                                        {
                                            string strRawAttachmentVlaue = null;
                                            // Byte values become upper-case hex with the dashes
                                            // removed, so bytes 0x0A 0xFF become "0AFF". String
                                            // values pass through unchanged, so GetAttachmentIds
                                            // always receives text.
                                            if (arlAttachment[0].GetType().ToString().ToLower().Equals("system.byte[]"))
                                                strRawAttachmentVlaue = BitConverter.ToString((byte[])arlAttachment[0]).Replace("-", "");
                                            else
                                                strRawAttachmentVlaue = arlAttachment[0].ToString();

                                            strAttachment = null;
                                            // When this returns false, or returns a null array, no
                                            // lists are created and m_oContact.Attachments and
                                            // m_attachOffsetList keep whatever they held before.
                                            bool res = EdbAttachment.GetAttachmentIds(strRawAttachmentVlaue, out strAttachment);
                                            if (res)
                                            {
                                                if (strAttachment != null)
                                                {
                                                    // Both lists are created anew each time this key is
                                                    // handled and are filled together.
                                                    // m_attachOffsetList ends up with one entry per kept
                                                    // attachment, in the same order as
                                                    // m_oContact.Attachments.
                                                    m_oContact.Attachments = new ArrayList();
                                                    m_attachOffsetList = new ArrayList();

                                                    // The catch sits outside this loop, so an exception
                                                    // while loading one attachment ends the loop.
                                                    // Attachments added before it stay in both lists,
                                                    // and the remaining ids are skipped.
                                                    for (int iAtach = 0; iAtach < strAttachment.Length; iAtach++)
                                                    {
                                                        Attachment attachReal = null;
                                                        // Loads one attachment by its id from the current
                                                        // table. A null result is logged at Info and
                                                        // skipped, and no offset entry is recorded for it.
                                                        EdbAttachment.GetAttachment(strAttachment[iAtach], false, p_strTableName, out attachReal, m_appVariables);
                                                        if (attachReal != null)
                                                        {
                                                            bool blnDelAttach = false;
                                                            // An attachment with no data, no file name, no
                                                            // extension, zero size and no embedded flag has
                                                            // nothing to carry and is dropped. If any one of
                                                            // these five is present, the attachment is kept.
                                                            if (attachReal.AsArray == null
                                                                && string.IsNullOrEmpty(attachReal.FileName)
                                                                && string.IsNullOrEmpty(attachReal.Extension)
                                                                && attachReal.FileSize == 0
                                                                && attachReal.IsEmbeded == false)
                                                                blnDelAttach = true;

                                                            if (!blnDelAttach)
                                                            {
                                                                // Only the last argument of the id carries a value,
                                                                // the attachment id from the list; the other four
                                                                // are empty strings.
                                                                attachReal.Attachment_ID = new AttachmentID("", "", "","", strAttachment[iAtach]);
                                                                m_oContact.Attachments.Add(attachReal);

                                                                // The offset record ties the attachment to its table
                                                                // name, its id, this item's m_messageID and its file
                                                                // name, in the same position as the attachment in
                                                                // the contact's list.
                                                                AttachmentOffset attachOffset = new AttachmentOffset(p_strTableName, strAttachment[iAtach], this.m_messageID, attachReal.FileName);
                                                                m_attachOffsetList.Add(attachOffset);
                                                            }
                                                        }
                                                        else ObjectHolder.m_objLogFile.Info("Attachment object null");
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
                                        strAttachment = null;
                                    }
                                    break;
                                case "S8091":
                                    // Same removal of '<', ';' and '?' as S3a06. Because both keys
                                    // overwrite FirstName, the one enumerated later decides the
                                    // first name.
                                    FirstName = arrColVal[0].ToString();
                                    FirstName = FirstName.Replace("<", "");
                                    FirstName = FirstName.Replace(";", "");
                                    FirstName = FirstName.Replace("?", "");
                                    this.m_oContact.FirstName = FirstName;
                                    FirstName = null;
                                    break;
                                case "N827b":
                                    ArrayList arlHtmlBody = null;
                                    try
                                    {
                                        arlHtmlBody = null;
                                        // arlHtmlBody is declared by this section and reused by
                                        // S1000, because switch sections share one scope.
                                        // Assigning it here satisfies C#'s rule that a variable be
                                        // assigned before use in each section.
                                        arlHtmlBody = p_dictColVal["N827b"];
                                        if (arlHtmlBody[0] != null)
                                        {
                                            try
                                            {
                                                // Same ASCII decode as N1013. The list fetched again
                                                // is arrColVal itself, so the type test and the cast
                                                // look at the same element.
                                                if (arrColVal[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                {
                                                    this.m_oContact.HTMLBody = new ASCIIEncoding().GetString((byte[])arlHtmlBody[0]);
                                                }
                                                else this.m_oContact.HTMLBody = arrColVal[0].ToString();
                                                strHtmlBody = null;
                                            }
                                            catch (Exception)
                                            {
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }
                                    finally
                                    {
                                        arlHtmlBody = null;
                                    }
                                    break;
                                // Single-key fields such as this one are copied without a guard,
                                // so a present non-null value always replaces the default on the
                                // new contact.
                                case "S3a00":
                                    this.m_oContact.ContactAccount = arrColVal[0].ToString();
                                    break;
                                case "S3a05":
                                    this.m_oContact.Suffix = arrColVal[0].ToString();
                                    break;
                                case "S3a10":
                                    this.m_oContact.OrganizationalIDNumber = arrColVal[0].ToString();
                                    break;
                                case "S3a11":
                                    {
                                        // The last name gets the same character removal as the
                                        // first name, so "Lee?" becomes "Lee".
                                        strLastName = arrColVal[0].ToString();
                                        strLastName = strLastName.Replace("<", "");
                                        strLastName = strLastName.Replace(";", "");
                                        strLastName = strLastName.Replace("?", "");
                                        this.m_oContact.LastName = strLastName;
                                        strLastName = null;
                                        break;
                                    }
                                case "S3a1b":
                                    this.m_oContact.Business2TelephoneNumber = arrColVal[0].ToString();
                                    break;
                                case "S3a2f":
                                    this.m_oContact.Home2TelephoneNumber = arrColVal[0].ToString();
                                    break;
                                case "S3a4f":
                                    this.m_oContact.NickName = arrColVal[0].ToString();
                                    break;
                                case "S3a5a":
                                    this.m_oContact.HomeAddressCountry = arrColVal[0].ToString();
                                    break;
                                case "S3a5b":
                                    this.m_oContact.HomeAddressPostalCode = arrColVal[0].ToString();
                                    break;
                                case "S3a5c":
                                    this.m_oContact.HomeAddressState = arrColVal[0].ToString();
                                    break;
                                case "S3a5d":
                                    this.m_oContact.HomeAddressStreet = arrColVal[0].ToString();
                                    break;
                                // The other-address parts each come from a single key: S3a5f for
                                // the city here, and S3a60 to S3a63 further down for country,
                                // postal code, state and street.
                                case "S3a5f":
                                    this.m_oContact.OtherAddressCity = arrColVal[0].ToString();
                                    break;
                                case "S80f5":
                                    {
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressCity))
                                            m_oContact.BusinessAddressCity = arrColVal[0].ToString();
                                        break;
                                    }
                                case "S80c6":
                                    {
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressCity))
                                            m_oContact.BusinessAddressCity = arrColVal[0].ToString();
                                        break;
                                    }
                                case "S80de":
                                    {
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressCity))
                                            m_oContact.BusinessAddressCity = arrColVal[0].ToString();
                                        break;
                                    }
                                case "S80c7":
                                    {
                                        // S80c7, S80df and S815c share BusinessAddressCountry, and
                                        // each writes it only while it is empty, so the first of
                                        // them with a non-empty value keeps it.
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressCountry))
                                            m_oContact.BusinessAddressCountry = arrColVal[0].ToString();
                                        break;
                                    }
                                case "S80df":
                                    {
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressCountry))
                                            m_oContact.BusinessAddressCountry = arrColVal[0].ToString();
                                        break;
                                    }
                                case "S3a2a":
                                    {
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressPostalCode))
                                            m_oContact.BusinessAddressPostalCode = arrColVal[0].ToString();
                                        break;
                                    }
                                case "S80f8":
                                    {
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressState))
                                            m_oContact.BusinessAddressState = arrColVal[0].ToString();
                                        break;
                                    }
                                case "S80f6":
                                    {
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressState))
                                            m_oContact.BusinessAddressState = arrColVal[0].ToString();
                                        break;
                                    }
                                case "S80c9":
                                    {
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressState))
                                            m_oContact.BusinessAddressState = arrColVal[0].ToString();
                                        break;
                                    }
                                // S80e1 is the only state key without a guard. It replaces any
                                // state set before it, and a guarded state key after it adds
                                // nothing unless S80e1's value was empty.
                                case "S80e1":
                                    m_oContact.BusinessAddressState = arrColVal[0].ToString();
                                    break;
                                // This string key is separate from MN80f4, the key used for
                                // dist-list detection. The switch matches whole keys only, so the
                                // two never collide.
                                case "S80f4":
                                    {
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressStreet))
                                            m_oContact.BusinessAddressStreet = arrColVal[0].ToString();
                                        break;
                                    }
                                case "S80c5":
                                    {
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressStreet))
                                            m_oContact.BusinessAddressStreet = arrColVal[0].ToString();
                                        break;
                                    }
                                case "S80e2":
                                    {
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressStreet))
                                            m_oContact.BusinessAddressStreet = arrColVal[0].ToString();
                                        break;
                                    }
                                case "S80ca":
                                    {
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressPostOfficeBox))
                                            m_oContact.BusinessAddressPostOfficeBox = arrColVal[0].ToString();
                                        break;
                                    }
                                case "S3a2e":
                                    this.m_oContact.AssistantTelephoneNumber = arrColVal[0].ToString();
                                    break;
                                case "S3a4e":
                                    this.m_oContact.ManagerName = arrColVal[0].ToString();
                                    break;
                                case "S3a21":
                                    this.m_oContact.PagerNumber = arrColVal[0].ToString();
                                    break;
                                case "S3a1e":
                                    this.m_oContact.CarTelephoneNumber = arrColVal[0].ToString();
                                    break;
                                case "S3a1f":
                                    this.m_oContact.OtherTelephoneNumber = arrColVal[0].ToString();
                                    break;
                                case "S3a2d":
                                    this.m_oContact.ISDNNumber = arrColVal[0].ToString();
                                    break;
                                case "S3a43":
                                    this.m_oContact.Hobby = arrColVal[0].ToString();
                                    break;
                                case "S3a44":
                                    // The middle name gets the same removal of '<', ';' and '?' as
                                    // the first and last names, and the stored result has none of
                                    // those characters.
                                    strMiddleName = arrColVal[0].ToString();
                                    strMiddleName = strMiddleName.Replace("<", "");
                                    strMiddleName = strMiddleName.Replace(";", "");
                                    strMiddleName = strMiddleName.Replace("?", "");
                                    this.m_oContact.MiddleName = strMiddleName;
                                    strMiddleName = null;
                                    break;
                                case "S3a45":
                                    this.m_oContact.Title = arrColVal[0].ToString();
                                    break;
                                case "S3a46":
                                    this.m_oContact.Profession = arrColVal[0].ToString();
                                    break;
                                case "S3a47":
                                    this.m_oContact.ReferredBy = arrColVal[0].ToString();
                                    break;
                                case "S3a48":
                                    this.m_oContact.Spouse = arrColVal[0].ToString();
                                    break;
                                case "S3a49":
                                    this.m_oContact.ComputerNetworkName = arrColVal[0].ToString();
                                    break;
                                case "S3a50":
                                    this.m_oContact.PersonalHomePage = arrColVal[0].ToString();
                                    break;
                                case "S8006":
                                    this.m_oContact.BillingInformation = arrColVal[0].ToString();
                                    break;
                                case "S8106":
                                    this.m_oContact.InternetFreeBusyAddress = arrColVal[0].ToString();
                                    break;
                                case "S8012":
                                    this.m_oContact.FileAs = arrColVal[0].ToString();
                                    break;
                                case "S3a4b":
                                    this.m_oContact.TTYTDDTelephoneNumber = arrColVal[0].ToString();
                                    break;
                                case "S3a51":
                                    this.m_oContact.WebPage = arrColVal[0].ToString();
                                    break;
                                case "S8046":
                                    // S3a51 also writes WebPage without a guard, so whichever of
                                    // the two keys is enumerated later decides the page.
                                    this.m_oContact.WebPage = arrColVal[0].ToString();
                                    break;
                                case "S3a57":
                                    this.m_oContact.CompanyMainTelephoneNumber = arrColVal[0].ToString();
                                    break;
                                case "S3a59":
                                    this.m_oContact.HomeAddressCity = arrColVal[0].ToString();
                                    break;
                                case "S3a60":
                                    this.m_oContact.OtherAddressCountry = arrColVal[0].ToString();
                                    break;
                                case "S3a61":
                                    this.m_oContact.OtherAddressPostalCode = arrColVal[0].ToString();
                                    break;
                                case "S3a62":
                                    this.m_oContact.OtherAddressState = arrColVal[0].ToString();
                                    break;
                                case "S3a63":
                                    this.m_oContact.OtherAddressStreet = arrColVal[0].ToString();
                                    break;
                                case "S81ae":
                                    {
                                        // The address is cleaned of '<', ';' and '?', so "<name"
                                        // becomes "name". The class member is set back to null
                                        // afterward, so a later S8017 sees it empty and can
                                        // overwrite the contact's Email1Address with its own
                                        // value.
                                        Email1Address = arrColVal[0].ToString();
                                        Email1Address = Email1Address.Replace("<", "");
                                        Email1Address = Email1Address.Replace(";", "");
                                        Email1Address = Email1Address.Replace("?", "");
                                        this.m_oContact.Email1Address = Email1Address;
                                        Email1Address = null;
                                        break;
                                    }
                                case "S801a":
                                    {
                                        // Only values that contain '@' are taken, and they replace
                                        // any earlier Email1Address. S801b applies the same test
                                        // to Email2Address.
                                        if (arrColVal[0].ToString().Contains("@"))
                                        {
                                            this.m_oContact.Email1Address = arrColVal[0].ToString();
                                        }
                                        break;
                                    }
                                case "S801b":
                                    {
                                        if (arrColVal[0].ToString().Contains("@"))
                                        {
                                            this.m_oContact.Email2Address = arrColVal[0].ToString();
                                        }
                                        break;
                                    }
                                case "S81b1":
                                    {
                                        this.m_oContact.Email1Address = arrColVal[0].ToString();
                                        break;
                                    }
                                case "S8010":
                                    {
                                        this.m_oContact.Email3Address = arrColVal[0].ToString();
                                        break;
                                    }
                                case "S8159":
                                    {
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressCity))
                                            m_oContact.BusinessAddressCity = arrColVal[0].ToString();
                                        break;
                                    }
                                case "S815c":
                                    {
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressCountry))
                                            m_oContact.BusinessAddressCountry = arrColVal[0].ToString();
                                        break;
                                    }
                                case "S80e5":
                                    {
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressState))
                                            m_oContact.BusinessAddressState = arrColVal[0].ToString();
                                        break;
                                    }
                                case "S815a":
                                    {
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressState))
                                            m_oContact.BusinessAddressState = arrColVal[0].ToString();
                                        break;
                                    }
                                case "S80e3":
                                    {
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressStreet))
                                            m_oContact.BusinessAddressStreet = arrColVal[0].ToString();
                                        break;
                                    }
                                case "S8158":
                                    {
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressStreet))
                                            m_oContact.BusinessAddressStreet = arrColVal[0].ToString();
                                        break;
                                    }
                                case "S815b":
                                    {
                                        if (string.IsNullOrEmpty(m_oContact.BusinessAddressPostOfficeBox))
                                            m_oContact.BusinessAddressPostOfficeBox = arrColVal[0].ToString();
                                        break;
                                    }
                                case "S8017":
                                    {
                                        // S8017, S8018 and S8019 test the class's Email1Address,
                                        // Email2Address and Email3Address members, not the
                                        // contact's properties. S8037, S8028 and S802c set the
                                        // Email1Address member and S800f sets Email2Address, which
                                        // blocks the first two. S81ae clears Email1Address again.
                                        // No case in this method sets the Email3Address member.
                                        if (string.IsNullOrEmpty(Email1Address))
                                        {
                                            this.m_oContact.Email1Address = arrColVal[0].ToString();
                                        }
                                        break;
                                    }
                                case "S8018":
                                    {
                                        if (string.IsNullOrEmpty(Email2Address))
                                        {
                                            this.m_oContact.Email2Address = arrColVal[0].ToString();
                                        }
                                        break;
                                    }
                                case "S8019":
                                    {
                                        if (string.IsNullOrEmpty(Email3Address))
                                        {
                                            this.m_oContact.Email3Address = arrColVal[0].ToString();
                                        }
                                        break;
                                    }
                                case "S8034":
                                    {
                                        // Email1Address has many unconditional writers: S800e,
                                        // S8037, S8028, S81ae, S81b1, this one, S801c, S81b8, and
                                        // S801a when the value contains '@'. Among these, the last
                                        // in enumeration order wins. S8014 and S8042 only fill a
                                        // gap.
                                        this.m_oContact.Email1Address = arrColVal[0].ToString();
                                        break;
                                    }
                                case "S8042":
                                    {
                                        if (string.IsNullOrEmpty(m_oContact.Email1Address))
                                            m_oContact.Email1Address = arrColVal[0].ToString();
                                        break;
                                    }
                                case "S8024":
                                    {
                                        this.m_oContact.Email2Address = arrColVal[0].ToString();
                                        break;
                                    }
                                case "S8025":
                                    {
                                        this.m_oContact.Email3Address = arrColVal[0].ToString();
                                        break;
                                    }
                                case "S801c":
                                    {
                                        this.m_oContact.Email1Address = arrColVal[0].ToString();
                                        break;
                                    }
                                case "S81b8":
                                    {
                                        this.m_oContact.Email1Address = arrColVal[0].ToString();
                                        break;
                                    }
                                case "S800c":
                                    {
                                        // Email2Address is written unconditionally by S800f,
                                        // S8024, this key and S81b6, and by S801b when the value
                                        // contains '@'. The last of them wins; S8018 fills only
                                        // while the class member is empty.
                                        this.m_oContact.Email2Address = arrColVal[0].ToString();
                                        break;
                                    }
                                case "S81b6":
                                    {
                                        this.m_oContact.Email2Address = arrColVal[0].ToString();
                                        break;
                                    }
                                case "S81bb":
                                    {
                                        // Email3Address is written unconditionally by S8010, S8025
                                        // and this key, so the later one wins. S8019 fills it only
                                        // while the class's Email3Address member is empty.
                                        this.m_oContact.Email3Address = arrColVal[0].ToString();
                                        break;
                                    }
                                case "S81b4":
                                    {
                                        this.m_oContact.Email2DisplayName = arrColVal[0].ToString();
                                        break;
                                    }
                                case "S81b9":
                                    {
                                        this.m_oContact.Email3DisplayName = arrColVal[0].ToString();
                                        break;
                                    }
                                case "S801d":
                                    {
                                        this.m_oContact.IMAddress = arrColVal[0].ToString();
                                        break;
                                    }
                                case "Se1d":
                                    {
                                        // The display name is kept in strDisplayName and is not
                                        // set on the contact by this method.
                                        strDisplayName = arrColVal[0].ToString();
                                        break;
                                    }
                                case "Q6748":
                                    {
                                        // The folder id goes to strFolderId only. The contact
                                        // object in this method gets no folder value.
                                        strFolderId = arrColVal[0].ToString();
                                        break;
                                    }
                                case "S1a":
                                    {
                                        // The message class is stored twice, in strType and on the
                                        // contact, from the same Validate-cleaned string.
                                        strType = arrColVal[0].ToString();
                                        this.m_oContact.MessageClass = arrColVal[0].ToString();
                                        break;
                                    }
                                case "T39":
                                    {
                                        try
                                        {
                                            // The value is read as a 64-bit count of
                                            // 100-nanosecond ticks, and DateTime.FromFileTime
                                            // converts it to local time. strDate holds that time
                                            // as text in the current culture's format. A
                                            // non-numeric string throws FormatException and a
                                            // negative count throws ArgumentOutOfRangeException;
                                            // both are logged at Info, and strDate keeps its old
                                            // value.
                                            Int64 value = Convert.ToInt64(arrColVal[0].ToString());
                                            DateTime dtDateTime = DateTime.FromFileTime(value);
                                            strDate = dtDateTime.ToString();
                                            break;
                                        }
                                        catch (Exception Ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(Ex.Message);
                                            ObjectHolder.m_objLogFile.Info(Ex.StackTrace);
                                            break;
                                        }
                                    }
                                case "Te06":
                                    {
                                        // Te06 and T3a42 both set Birthday without a guard, so
                                        // with both present the later key decides. A value that
                                        // fails to convert is logged at Info and does not clear a
                                        // birthday already set by the other key.
                                        try
                                        {
                                            Int64 intValue = Convert.ToInt64(arrColVal[0].ToString());
                                            this.m_oContact.Birthday = DateTime.FromFileTime(intValue);
                                        }
                                        catch (Exception Ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(Ex.Message);
                                            ObjectHolder.m_objLogFile.Info(Ex.StackTrace);
                                        }
                                        break;
                                    }
                                case "T3a42":
                                    {
                                        try
                                        {
                                            Int64 intValue = Convert.ToInt64(arrColVal[0].ToString());
                                            this.m_oContact.Birthday = DateTime.FromFileTime(intValue);
                                        }
                                        catch (Exception Ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(Ex.Message);
                                            ObjectHolder.m_objLogFile.Info(Ex.StackTrace);
                                        }
                                        break;
                                    }
                                case "T3007":
                                    {
                                        // T3007 and T3a41 both set Anniversary the same way, so
                                        // the later key wins. A failed conversion is logged and
                                        // leaves the earlier value in place.
                                        try
                                        {
                                            Int64 intValue = Convert.ToInt64(arrColVal[0].ToString());
                                            this.m_oContact.Anniversary = DateTime.FromFileTime(intValue);
                                        }
                                        catch (Exception Ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(Ex.Message);
                                            ObjectHolder.m_objLogFile.Info(Ex.StackTrace);
                                        }
                                        break;
                                    }
                                case "T3a41":
                                    {
                                        try
                                        {
                                            Int64 intValue = Convert.ToInt64(arrColVal[0].ToString());
                                            this.m_oContact.Anniversary = DateTime.FromFileTime(intValue);
                                        }
                                        catch (Exception Ex)
                                        {
                                            ObjectHolder.m_objLogFile.Info(Ex.Message);
                                            ObjectHolder.m_objLogFile.Info(Ex.StackTrace);
                                        }
                                        break;
                                    }
                                // S1000 is the third writer of HTMLBody, with the same ASCII
                                // decode for byte values. The string branch reads the list fetched
                                // again, which is arrColVal itself.
                                case "S1000":
                                    {
                                        try
                                        {
                                            arlHtmlBody = null;
                                            arlHtmlBody = p_dictColVal["S1000"];
                                            if (arlHtmlBody[0] != null)
                                            {
                                                try
                                                {
                                                    if (arrColVal[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                    {
                                                        byte[] rarBodyData = (byte[])(arrColVal[0]);
                                                        if (rarBodyData != null)
                                                            this.m_oContact.HTMLBody = System.Text.Encoding.ASCII.GetString(rarBodyData);
                                                    }
                                                    else this.m_oContact.HTMLBody = arlHtmlBody[0].ToString();
                                                }
                                                catch (Exception)
                                                {
                                                }
                                            }
                                        }
                                        catch
                                        {
                                        }
                                        finally
                                        {
                                            arlHtmlBody = null;
                                        }
                                        break;
                                    }
                                // Keys not listed above are ignored, so a column this method does
                                // not map leaves the contact unchanged and raises no error.
                                default:
                                    break;
                            }
                        }
                    }
                    catch (Exception Ex)
                    {

                        // Per-key failures are logged at Error and the loop carries on, so a row
                        // with one bad column still returns true.
                        ObjectHolder.m_objLogFile.Error(Ex.Message);
                        ObjectHolder.m_objLogFile.Error(Ex.StackTrace);
                    }

                }

                // Reached once every key has been tried, whatever happened to individual keys, so
                // true here means the loop finished, not that every column was applied.
                blnRes = true;

            }
            catch (Exception Ex)
            {
                // Only failures outside the per-key handler end up here, such as indexing an empty
                // dist-list value or enumerating a null dictionary. blnRes then stays false.
                ObjectHolder.m_objLogFile.Error(Ex.Message);
                ObjectHolder.m_objLogFile.Error(Ex.StackTrace);
            }
            return blnRes;
        }
    }
}
