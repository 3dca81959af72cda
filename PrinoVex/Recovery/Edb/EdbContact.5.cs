/*
 * Turns one row of column values, keyed by column name, into either a distribution-list item or a
 * contact item held on this EdbContact instance. The method first checks two member-list columns
 * and the passed class type to choose the item kind. The distribution-list path hands the whole
 * dictionary to SetDistListProps and returns at once. The contact path walks every key and copies
 * each recognised column into m_oContact or into instance fields such as Email1Address,
 * strContactId, strFolderId, strDisplayName, strType, strDate and strOffice. Attachments are
 * loaded through EdbAttachment, and each one kept also gets an entry in m_attachOffsetList.
 * Several columns feed the same target field, so for guarded fields the first non-empty value seen
 * wins, and for unguarded fields the last one wins; the result depends on the order the dictionary
 * yields its keys.
 */
using System;
using Microsoft.Win32;
using System.Text;
using BackupConfigGen;
using PrinoVex;
using TORTEZA.SysReader2Helper;
using TORTEZA.FileSystemItems;
using TORTEZA.DalvoNix;
using StreamItems;
using System.IO;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using LogFile;
using PrinoVex.DataConnector;
using System.Runtime.CompilerServices;
using System.Linq;
using EdbEngine;

namespace PrinoVex.Recovery.Edb
{
    public partial class EdbContact
    {
        /// <summary>
        /// Fills m_oDistList or m_oContact from p_dictColVal and returns true when the
        /// distribution-list path runs or the contact loop reaches its end, even if some columns
        /// failed on their own. It returns false only when an exception escapes to the outer catch.
        /// With a null dictionary and a class type other than IPM_POST, the foreach throws and the
        /// result is false. With a null dictionary and IPM_POST, SetDistListProps receives null and
        /// the result is true. Non-byte[] values are validated and written back into the caller's
        /// lists. NoInlining keeps the JIT from inlining this method into its callers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool SetMessageTableFields_2010(ref Dictionary<string, ArrayList> p_dictColVal, ref string p_strTableName, IPMClassType p_classType)
        {
            // Stays false unless the contact loop finishes. Every early return on the
            // distribution-list path returns true directly instead.
            bool blnRes = false;
            // Scratch text for the attachment-id column. It is reset before use and cleared again
            // in that case's finally block.
            String myData = "";
            ObjectHolder.m_objLogFile.Error("In SetMessageTableFields_2010");
            // Wraps item selection as well as the loop, so a failure while choosing the item kind
            // also ends in a logged error and a false result.
            try
            {
                // A row counts as a possible distribution list when it has either member-list
                // column. Presence of the key alone is not enough; its first value must also be
                // non-null, which is checked below.
                if (p_dictColVal != null && (p_dictColVal.ContainsKey("MN811c") || p_dictColVal.ContainsKey("MN80f4")))
                {
                    ArrayList arrValues = null;
                    // When both member columns exist, MN811c decides the path and MN80f4 is
                    // ignored for this check.
                    if (p_dictColVal.ContainsKey("MN811c"))
                    {
                        arrValues = p_dictColVal["MN811c"];
                    }
                    else
                    {
                        arrValues = p_dictColVal["MN80f4"];
                    }
                    // An empty ArrayList makes arrValues[0] throw ArgumentOutOfRangeException.
                    // That is caught by the outer handler, so the method returns false and no item
                    // is built.
                    if (arrValues != null && arrValues[0] != null)
                    {
                        // The distribution-list object is tagged IPM_POST in both branches that
                        // create it, whichever test chose it.
                        m_oDistList = new DistListItem();
                        m_oDistList.m_objIPMClassType = IPMClassType.IPM_POST;
                        // SetDistListProps reads the same dictionary and table name. The contact
                        // loop below never runs for this row, so none of the contact cases see
                        // these values.
                        SetDistListProps(p_dictColVal, ref p_strTableName);
                        // Returning here skips blnRes and the loop. m_oContact is left as it was
                        // before the call.
                        return true;
                    }
                    // The member column exists but its first value is null, so the row is treated
                    // as a contact. If MN811c was null here, MN80f4 can still hold data and is
                    // then parsed inside the loop.
                    m_oContact = new ContactItem();
                }
                else
                {
                    // With no member-list column at all, the caller's class type is the only
                    // signal. IPM_POST selects the distribution-list path with the same steps as
                    // above.
                    if (p_classType == IPMClassType.IPM_POST)
                    {
                        m_oDistList = new DistListItem();
                        m_oDistList.m_objIPMClassType = IPMClassType.IPM_POST;
                        SetDistListProps(p_dictColVal, ref p_strTableName);
                        return true;
                    }
                    else
                    {
                        m_oContact = new ContactItem();
                    }
                }
                // Every contact built by this method carries IPM_CONTACT, whichever branch created
                // it.
                m_oContact.m_objIPMClassType = IPMClassType.IPM_CONTACT;
                // Changing an element inside one of the ArrayLists does not change the dictionary
                // itself, so enumerating Keys stays valid while values are rewritten below.
                foreach (string strColumn in p_dictColVal.Keys)
                {
                    ArrayList arrValues = p_dictColVal[strColumn];
                    // A per-column guard. One bad value is logged and the loop moves on to the
                    // next key.
                    try
                    {
                        // Only non-byte[] values go through Validate. Raw byte arrays keep their
                        // original bytes, so the binary cases below can still cast them. The type
                        // test compares the lower-cased full type name with "system.byte[]".
                        if (arrValues != null && arrValues[0] != null && arrValues[0].GetType().ToString().ToLower() != "system.byte[]" && arrValues[0] != null && arrValues[0] != null)
                        {
                            // The validated text replaces the caller's value in place. After this
                            // line any non-binary first value is the string Validate returned, not
                            // the original object.
                            arrValues[0] = Validate(arrValues[0].ToString());
                        }
                        // Re-checked after validation, so a column whose first value is null is
                        // skipped without touching any field.
                        if (arrValues != null && arrValues[0] != null)
                        {
                            switch (strColumn)
                            {
                                // Reached only on the contact path, for example when MN811c is
                                // absent and MN80f4 carries data that the earlier check did not
                                // see because MN811c took precedence with a null value.
                                case "MN811c":
                                    {
                                        string strData = arrValues[0].ToString();
                                        // The value is handled as hex text and turned into raw
                                        // bytes before parsing. A byte[] value would reach here
                                        // only through its ToString result.
                                        byte[] btMembers = m_appVariables.m_objHelper.HexStringToByteArray(strData);
                                        List<string> members;
                                        // ParseDistListMembers fills the member names from the
                                        // byte buffer passed by reference.
                                        ParseDistListMembers(ref btMembers, out members);
                                        // The member list is replaced, not merged. If both member
                                        // columns are processed, the one enumerated last decides
                                        // m_strDistItems.
                                        m_strDistItems = members;
                                    }
                                    break;
                                case "MN80f4":
                                    {
                                        string strData = arrValues[0].ToString();
                                        byte[] btMembers = m_appVariables.m_objHelper.HexStringToByteArray(strData);
                                        List<string> members;
                                        ParseDistListMembers(ref btMembers, out members);
                                        m_strDistItems = members;
                                    }
                                    break;
                                // Sets both the instance field and the contact. The instance field
                                // is what the S8017 case tests later, so this column blocks S8017
                                // from writing Email1Address when it is enumerated first.
                                case "S8037":
                                    Email1Address = arrValues[0].ToString();
                                    m_oContact.Email1Address = arrValues[0].ToString();
                                    break;
                                case "S8013":
                                    // HomeAddress comes from this column only during a
                                    // public-folder scan. S800a sets it unconditionally, so when
                                    // both are present the later one wins.
                                    if (m_appVariables.isPublicFolderScan)
                                    {
                                        m_oContact.HomeAddress = arrValues[0].ToString();
                                    }
                                    break;
                                case "S800a":
                                    m_oContact.HomeAddress = arrValues[0].ToString();
                                    break;
                                case "S8028":
                                    // Same dual write as S8037. Whichever of the two is enumerated
                                    // last sets both values.
                                    Email1Address = arrValues[0].ToString();
                                    m_oContact.Email1Address = arrValues[0].ToString();
                                    break;
                                case "S8014":
                                    // A fallback. It only fills Email1Address when no earlier
                                    // column already did.
                                    if (string.IsNullOrEmpty(m_oContact.Email1Address))
                                    {
                                        m_oContact.Email1Address = arrValues[0].ToString();
                                    }
                                    break;
                                case "I3a4d":
                                    try
                                    {
                                        // A value that does not parse as an int leaves Gender
                                        // unchanged, because the empty catch swallows the
                                        // FormatException or OverflowException.
                                        m_oContact.Gender = int.Parse(arrValues[0].ToString());
                                    }
                                    catch (Exception) { };
                                    break;
                                case "S3a0c":
                                    m_oContact.Language = arrValues[0].ToString();
                                    break;
                                case "S802b":
                                    m_oContact.Email1DisplayName = arrValues[0].ToString();
                                    break;
                                case "S800e":
                                    // Writes unconditionally and replaces any address set by the
                                    // guarded fallback columns enumerated earlier.
                                    m_oContact.Email1Address = arrValues[0].ToString();
                                    break;
                                // The value packs several names into one string. Leading bytes are
                                // segment lengths, a 0x1A byte ends the length list, and the names
                                // follow. The result is a comma-joined string stored in both the
                                // instance field Children and the contact.
                                case "MS3a58":

                                    byte[] bytes = null;
                                    BinaryReader binReader = null;
                                    try
                                    {
                                        Children = arrValues[0].ToString();
                                        // All offsets below count bytes of the UTF-8 encoding, not
                                        // characters. Names containing non-ASCII characters
                                        // therefore take more than one position each.
                                        bytes = Encoding.UTF8.GetBytes(Children);
                                        int pos = 0;
                                        int end = 0;
                                        // Finds the separator by searching the dash-free hex text.
                                        // For bytes 04 09 1A the text is "04091A", IndexOf returns
                                        // 4, and halving gives byte index 2. A missing separator
                                        // gives -1, and -1 / 2 truncates to 0 in C#.
                                        end = (BitConverter.ToString(bytes).Replace("-", "").IndexOf("1A", StringComparison.OrdinalIgnoreCase) / 2);
                                        // Because of the integer division, a missing separator and
                                        // a separator at byte 0 both arrive here as 0. In either
                                        // case nothing is parsed and Children keeps the raw
                                        // validated text without being copied to the contact.
                                        if (end == -1 || end == 0)
                                        {
                                            // This break leaves the switch from inside the try, so
                                            // the finally block still clears bytes and binReader
                                            // before the next column.
                                            break;
                                        }
                                        binReader = new BinaryReader(new MemoryStream(bytes));
                                        // Reading starts just past the separator. With the
                                        // separator at index 2, the first name begins at byte 3.
                                        binReader.BaseStream.Position = end + 1;
                                        // The raw text is dropped so the parsed names can be built
                                        // up in its place.
                                        Children = "";
                                        int value;
                                        // Running offset: 1 plus the sum of all segment lengths
                                        // read so far. It is updated after each read so the next
                                        // length byte can be made relative to it.
                                        int countVal = 1;
                                        for (pos = 0; pos < end; pos++)
                                        {
                                            //if you need to modify byte array here, do modify with count not with value
                                            if (pos != 0)
                                            {
                                                // The byte's value is read as a number, so 0x15
                                                // reads as 21.
                                                value = bytes[pos];
                                                // Each later length is reduced by the previous
                                                // offset, one plus the earlier segment lengths. For
                                                // example, length bytes 0x04 and 0x09 give 4 - 1 = 3
                                                // bytes for the first segment and 9 - 4 = 5 bytes
                                                // for the second.
                                                value -= countVal;
                                            }
                                            else
                                            {
                                                // The first length byte is taken as 1-based, so it
                                                // is reduced by one to give a byte count.
                                                value = bytes[pos] - 1;
                                            }
                                            // ReadBytes returns fewer bytes near the end of the
                                            // stream instead of throwing. A short final segment
                                            // yields a shorter name, not an exception.
                                            Children += Encoding.UTF8.GetString(binReader.ReadBytes(value));
                                            Children += ",";
                                            // Continuing the 04 09 example: after the first read
                                            // countVal is 1 + 3 = 4, after the second it is 4 + 5
                                            // = 9, so a third length byte would be reduced by 9.
                                            countVal += value;
                                        }
                                        int binReaderIndex = (int)binReader.BaseStream.Position;
                                        // Whatever follows the last counted segment becomes the
                                        // final name, with no trailing comma. Two length bytes
                                        // therefore yield three names.
                                        Children += Encoding.UTF8.GetString(binReader.ReadBytes(bytes.Length - binReaderIndex));
                                        // Reached only when parsing completed. A throw inside the
                                        // try leaves the contact's Children unset.
                                        m_oContact.Children = Children;
                                    }
                                    catch (Exception) { }
                                    finally
                                    {
                                        // Drops the local references. The MemoryStream is not
                                        // disposed here.
                                        bytes = null;
                                        binReader = null;
                                    }
                                    break;
                                // Compressed rich-text body. The stored bytes are decompressed
                                // into RTF text.
                                case "N1009":
                                    ArrayList arrData = null;
                                    byte[] btUncompressedData = null;
                                    string strRTFBody = null;
                                    try
                                    {
                                        arrData = null;
                                        // The lookup returns the very list held in arrValues,
                                        // since the current key is "N1009". The type test on
                                        // arrValues and the cast on arrData therefore look at the
                                        // same element.
                                        arrData = p_dictColVal["N1009"];
                                        if (arrData[0] != null)
                                        {
                                            try
                                            {
                                                // Raw bytes are used directly; otherwise the
                                                // validated string is read as hex and decoded into
                                                // bytes.
                                                if (arrValues[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                {
                                                    btUncompressedData = (byte[])arrData[0];
                                                }
                                                else
                                                {
                                                    btUncompressedData = m_appVariables.m_objHelper.HexStringToByteArray(arrData[0].ToString());
                                                }
                                                // RTFBody is set only when the decoder reports
                                                // success. A failed or throwing decode leaves the
                                                // contact's RTF body empty.
                                                if (btUncompressedData != null && (m_appVariables.m_objHelper.LzfuDecoderVersion2(btUncompressedData, out strRTFBody)))
                                                {
                                                    m_oContact.RTFBody = strRTFBody;
                                                }
                                            }
                                            catch (Exception) { }
                                        }
                                    }
                                    catch { }
                                    finally {
                                        arrData = null;
                                        btUncompressedData = null;
                                        strRTFBody = null;
                                    }
                                    break;
                                // Importance is stored one higher than the parsed column value.
                                case "L26":
                                    string importance = null;
                                    try
                                    {
                                        arrData = null;
                                        // TryGetValue always succeeds here because the current key
                                        // is "L26"; the same list as arrValues is returned.
                                        if (p_dictColVal.TryGetValue("L26", out arrData))
                                        {
                                            importance = arrData[0].ToString();
                                            if (importance != null && importance != "")
                                            {
                                                m_oContact.Importance = int.Parse(importance);
                                                // For example, a stored "1" parses to 1 and is
                                                // stored as 2. Text that is not an int throws, and
                                                // Importance is left unchanged.
                                                m_oContact.Importance = m_oContact.Importance + 1;
                                            }
                                        }
                                    }
                                    catch (Exception) { }
                                    finally
                                    {
                                        arrData = null;
                                    }
                                    break;
                                // HTML body from a column that may be binary or text. HTMLBody is
                                // also written by N827b and S1000, and the one processed last
                                // wins.
                                case "N1013":
                                    string strBody = null;
                                    try
                                    {
                                        strBody = "";
                                        // Constructs a second EdbContact with the shared
                                        // application variables; the object is not used further in
                                        // this case.
                                        EdbContact addContact = new EdbContact(m_appVariables);
                                        arrData = null;
                                        arrData = p_dictColVal["N1013"];
                                        if (arrData[0] != null)
                                        {
                                            if (arrValues[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                            {
                                                // Binary content is decoded as ASCII, so any byte
                                                // above 0x7F becomes "?". The field strHtmlBody only
                                                // carries the text across to the contact and is
                                                // cleared right after.
                                                strHtmlBody = new ASCIIEncoding().GetString((byte[])arrData[0]);
                                                m_oContact.HTMLBody = strHtmlBody;
                                                strHtmlBody = null;
                                            }
                                            else
                                            {
                                                // The text path takes the validated string as it is.
                                                m_oContact.HTMLBody = arrValues[0].ToString();
                                            }
                                        }
                                    }
                                    catch { }
                                    finally
                                    {
                                        strBody = null;
                                        arrData = null;
                                    }
                                    break;
                                case "N67b0":
                                    // The contact id goes to an instance field only, not onto the
                                    // contact object.
                                    strContactId = arrValues[0].ToString();
                                    break;
                                case "S802c":
                                    // Guarded on the contact's address, but it writes only the
                                    // instance field, so m_oContact.Email1Address does not change
                                    // here.
                                    if (string.IsNullOrEmpty(m_oContact.Email1Address))
                                    {
                                        Email1Address = arrValues[0].ToString();
                                    }
                                    break;
                                case "S800f":
                                    // Sets both the instance field and the contact. The S8018
                                    // check reads the instance field, so this column stops S8018
                                    // when it comes first.
                                    Email2Address = arrValues[0].ToString();
                                    m_oContact.Email2Address = arrValues[0].ToString();
                                    break;
                                // One of many columns that feed BusinessAddressCity. Each guarded
                                // one writes only while the city is still empty, so the first
                                // non-empty value enumerated is the one kept.
                                case "S80f7":
                                    if (string.IsNullOrEmpty(m_oContact.BusinessAddressCity))
                                    {
                                        m_oContact.BusinessAddressCity = arrValues[0].ToString();
                                    }
                                    break;
                                case "S80af":
                                    if (string.IsNullOrEmpty(m_oContact.BusinessAddressCity))
                                    {
                                        m_oContact.BusinessAddressCity = arrValues[0].ToString();
                                    }
                                    break;
                                case "S8093":
                                    if (string.IsNullOrEmpty(m_oContact.BusinessAddressCity))
                                    {
                                        m_oContact.BusinessAddressCity = arrValues[0].ToString();
                                    }
                                    break;
                                // Postal-code fallbacks follow the same first-non-empty-wins rule
                                // as the city columns.
                                case "S80f9":
                                    if (string.IsNullOrEmpty(m_oContact.BusinessAddressPostalCode))
                                    {
                                        m_oContact.BusinessAddressPostalCode = arrValues[0].ToString();
                                    }
                                    break;
                                case "S80b1":
                                    if (string.IsNullOrEmpty(m_oContact.BusinessAddressPostalCode))
                                    {
                                        m_oContact.BusinessAddressPostalCode = arrValues[0].ToString();
                                    }
                                    break;
                                // Street fallbacks follow the same first-non-empty-wins rule.
                                case "S3a29":
                                    if (string.IsNullOrEmpty(m_oContact.BusinessAddressStreet))
                                    {
                                        m_oContact.BusinessAddressStreet = arrValues[0].ToString();
                                    }
                                    break;
                                case "S8092":
                                    if (string.IsNullOrEmpty(m_oContact.BusinessAddressStreet))
                                    {
                                        m_oContact.BusinessAddressStreet = arrValues[0].ToString();
                                    }
                                    break;
                                case "S3a2b":
                                    // Unlike S3a26 and the other PO box columns, this one
                                    // overwrites, so it wins over any guarded PO box value
                                    // enumerated before it.
                                    m_oContact.BusinessAddressPostOfficeBox = arrValues[0].ToString();
                                    break;
                                case "S3a26":
                                    if (string.IsNullOrEmpty(m_oContact.BusinessAddressPostOfficeBox))
                                    {
                                        m_oContact.BusinessAddressPostOfficeBox = arrValues[0].ToString();
                                    }
                                    break;
                                // MailingAddress is filled only once; a later S8011 value cannot
                                // replace a non-empty one.
                                case "S8011":
                                    if (string.IsNullOrEmpty(m_oContact.MailingAddress))
                                    {
                                        m_oContact.MailingAddress = arrValues[0].ToString();
                                    }
                                    break;
                                // BusinessAddress keeps the first non-empty value seen.
                                case "S3a15":
                                    if (string.IsNullOrEmpty(m_oContact.BusinessAddress))
                                    {
                                        m_oContact.BusinessAddress = arrValues[0].ToString();
                                    }
                                    break;
                                case "S80e4":
                                    if (string.IsNullOrEmpty(m_oContact.BusinessAddressCity))
                                    {
                                        m_oContact.BusinessAddressCity = arrValues[0].ToString();
                                    }
                                    break;
                                case "S811d":
                                    if (string.IsNullOrEmpty(m_oContact.BusinessAddressCity))
                                    {
                                        m_oContact.BusinessAddressCity = arrValues[0].ToString();
                                    }
                                    break;
                                // State fallbacks follow the same first-non-empty-wins rule,
                                // except S80e1 below, which overwrites.
                                case "S8121":
                                    if (string.IsNullOrEmpty(m_oContact.BusinessAddressState))
                                    {
                                        m_oContact.BusinessAddressState = arrValues[0].ToString();
                                    }
                                    break;
                                case "S8122":
                                    if (string.IsNullOrEmpty(m_oContact.BusinessAddressStreet))
                                    {
                                        m_oContact.BusinessAddressStreet = arrValues[0].ToString();
                                    }
                                    break;
                                // Attachment ids are read from this column. Each id is resolved
                                // into an Attachment, and empty results are dropped.
                                case "N67b3":
                                    string[] attachIDs = null;
                                    try
                                    {
                                        arrData = null;
                                        arrData = p_dictColVal["N67b3"];
                                        if (arrData[0] != null)
                                        {
                                            myData = null;
                                            // Raw bytes become uppercase hex with the dashes
                                            // removed, for example bytes 0A 1B give "0A1B". Text
                                            // values are passed through as the validated string.
                                            if (arrData[0].GetType().ToString().ToLower().Equals("system.byte[]"))
                                            {
                                                myData = BitConverter.ToString((byte[])arrData[0]).Replace("-", "");
                                            }
                                            else
                                            {
                                                myData = arrData[0].ToString();
                                            }

                                            attachIDs = null;
                                            // Attachments are loaded only when the id parse
                                            // reports success and returns an array. Otherwise any
                                            // earlier attachment lists stay as they are.
                                            if (EdbAttachment.GetAttachmentIds(myData, out attachIDs) && attachIDs != null)
                                            {
                                                // Both lists are replaced together. Each kept
                                                // attachment adds one entry to each list, so the two
                                                // stay index-aligned.
                                                m_oContact.Attachments = new ArrayList();
                                                m_attachOffsetList = new ArrayList();
                                                for (int i = 0; i < attachIDs.Length; i++)
                                                {
                                                    Attachment attach = null;
                                                    // Looks up the attachment by id in the same table
                                                    // the row came from. The false argument is passed
                                                    // through unchanged.
                                                    EdbAttachment.GetAttachment(attachIDs[i], false, p_strTableName, out attach, m_appVariables);
                                                    if (attach != null)
                                                    {
                                                        bool isInvalidAttach = false;
                                                        // An attachment counts as empty only when every test
                                                        // holds: no data array, no file name, no extension,
                                                        // zero size, and not embedded. Any single filled
                                                        // property keeps it.
                                                        if (attach.AsArray == null && string.IsNullOrEmpty(attach.FileName) && string.IsNullOrEmpty(attach.Extension) && attach.FileSize == 0 && !attach.IsEmbeded)
                                                        {
                                                            isInvalidAttach = true;
                                                        }
                                                        if (!isInvalidAttach)
                                                        {
                                                            // Records the raw id on the attachment. The four
                                                            // other constructor arguments are empty strings.
                                                            attach.Attachment_ID = new AttachmentID("", "", "", "", attachIDs[i]);
                                                            m_oContact.Attachments.Add(attach);
                                                            // The offset record ties table name, attachment id
                                                            // and m_messageID to the file name. m_messageID must
                                                            // already hold this message's id before this column
                                                            // is processed.
                                                            AttachmentOffset attachOffSet = new AttachmentOffset(p_strTableName, attachIDs[i], m_messageID, attach.FileName);
                                                            m_attachOffsetList.Add(attachOffSet);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // A null lookup result is logged and skipped, so
                                                        // attachment count and id count may differ.
                                                        ObjectHolder.m_objLogFile.Info("Attachment object null");
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception) { }
                                    finally

                                    {
                                        attachIDs = null;
                                        myData = null;
                                        myData = null;
                                        attachIDs = null;
                                    }
                                    break;
                                // Another HTML body source. Binary data is ASCII-decoded; text
                                // data is taken as the validated string.
                                case "N827b":
                                    try
                                    {
                                        arrData = null;
                                        arrData = p_dictColVal["N827b"];
                                        if (arrData[0] != null)
                                        {
                                            try
                                            {
                                                btUncompressedData = null;
                                                // arrValues and arrData are the same list here,
                                                // because the lookup key equals the current column.
                                                if (arrValues[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                {
                                                    m_oContact.HTMLBody = new ASCIIEncoding().GetString((byte[])arrData[0]);
                                                }
                                                else
                                                {
                                                    m_oContact.HTMLBody = arrValues[0].ToString();
                                                }
                                                strHtmlBody = null;
                                            }
                                            catch (Exception) { }
                                        }
                                    }
                                    catch { }
                                    // No finally block here. arrData keeps this column's list
                                    // until another case resets it.
                                    break;
                                case "S3a00":
                                    m_oContact.ContactAccount = arrValues[0].ToString();
                                    break;
                                case "S3a05":
                                    m_oContact.Suffix = arrValues[0].ToString();
                                    break;
                                case "S3a10":
                                    m_oContact.OrganizationalIDNumber = arrValues[0].ToString();
                                    break;
                                case "S3a0d":
                                    m_oContact.Location = arrValues[0].ToString();
                                    break;
                                case "S3001":
                                    // FullName is copied without the character stripping applied
                                    // to the name parts.
                                    m_oContact.FullName = arrValues[0].ToString();
                                    break;
                                case "S3a06":
                                    // The name parts have every "<", ";" and "?" removed. For
                                    // example, "Ann;?" becomes "Ann". The instance field is used
                                    // only as scratch and is then nulled.
                                    FirstName = arrValues[0].ToString();
                                    FirstName = FirstName.Replace("<", "");
                                    FirstName = FirstName.Replace(";", "");
                                    FirstName = FirstName.Replace("?", "");
                                    m_oContact.FirstName = FirstName;
                                    FirstName = null;
                                    break;
                                case "S3a08":
                                    m_oContact.BusinessTelephoneNumber = arrValues[0].ToString();
                                    break;
                                case "S3a09":
                                    m_oContact.HomeTelephoneNumber = arrValues[0].ToString();
                                    break;
                                case "S3a16":
                                    // Company text is stripped of the same three characters before
                                    // it is stored.
                                    Companies = arrValues[0].ToString();
                                    Companies = Companies.Replace("<", "");
                                    Companies = Companies.Replace(";", "");
                                    Companies = Companies.Replace("?", "");
                                    m_oContact.Companies = Companies;
                                    Companies = null;
                                    break;
                                case "S3a17":
                                    m_oContact.JobTitle = arrValues[0].ToString();
                                    break;
                                case "S3a18":
                                    m_oContact.Department = arrValues[0].ToString();
                                    break;
                                case "S3a19":
                                    // Office text is kept on the instance field only; nothing here
                                    // copies it to the contact.
                                    strOffice = arrValues[0].ToString();
                                    break;
                                case "S3a02":
                                    m_oContact.CallbackTelephoneNumber = arrValues[0].ToString();
                                    break;
                                case "S3a1a":
                                    m_oContact.PrimaryTelephoneNumber = arrValues[0].ToString();
                                    break;
                                case "S3a1c":
                                    m_oContact.MobileTelephoneNumber = arrValues[0].ToString();
                                    break;
                                case "S3a1d":
                                    m_oContact.RadioTelephoneNumber = arrValues[0].ToString();
                                    break;
                                case "S3a2c":
                                    m_oContact.TelexNumber = arrValues[0].ToString();
                                    break;
                                case "S3a23":
                                    m_oContact.OtherFaxNumber = arrValues[0].ToString();
                                    break;
                                case "S3a24":
                                    m_oContact.BusinessFaxNumber = arrValues[0].ToString();
                                    break;
                                case "S3a25":
                                    m_oContact.HomeFaxNumber = arrValues[0].ToString();
                                    break;
                                case "S3a30":
                                    m_oContact.AssistantName = arrValues[0].ToString();
                                    break;
                                case "S3a43":
                                    m_oContact.Hobby = arrValues[0].ToString();
                                    break;
                                case "S3a44":
                                    // Middle name gets the same three-character stripping and the
                                    // scratch field is cleared.
                                    strMiddleName = arrValues[0].ToString();
                                    strMiddleName = strMiddleName.Replace("<", "");
                                    strMiddleName = strMiddleName.Replace(";", "");
                                    strMiddleName = strMiddleName.Replace("?", "");
                                    m_oContact.MiddleName = strMiddleName;
                                    strMiddleName = null;
                                    break;
                                case "S3a45":
                                    m_oContact.Title = arrValues[0].ToString();
                                    break;
                                case "S3a46":
                                    m_oContact.Profession = arrValues[0].ToString();
                                    break;
                                case "S3a47":
                                    m_oContact.ReferredBy = arrValues[0].ToString();
                                    break;
                                case "S3a48":
                                    m_oContact.Spouse = arrValues[0].ToString();
                                    break;
                                case "S3a49":
                                    m_oContact.ComputerNetworkName = arrValues[0].ToString();
                                    break;
                                case "S3a50":
                                    m_oContact.PersonalHomePage = arrValues[0].ToString();
                                    break;
                                case "S3a4b":
                                    m_oContact.TTYTDDTelephoneNumber = arrValues[0].ToString();
                                    break;
                                case "S3a57":
                                    m_oContact.CompanyMainTelephoneNumber = arrValues[0].ToString();
                                    break;
                                case "S3a59":
                                    m_oContact.HomeAddressCity = arrValues[0].ToString();
                                    break;
                                case "S3a60":
                                    m_oContact.OtherAddressCountry = arrValues[0].ToString();
                                    break;
                                case "S3a61":
                                    m_oContact.OtherAddressPostalCode = arrValues[0].ToString();
                                    break;
                                case "S3a62":
                                    m_oContact.OtherAddressState = arrValues[0].ToString();
                                    break;
                                case "S3a63":
                                    m_oContact.OtherAddressStreet = arrValues[0].ToString();
                                    break;
                                case "S3a11":
                                    // Last name gets the same three-character stripping and the
                                    // scratch field is cleared.
                                    strLastName = arrValues[0].ToString();
                                    strLastName = strLastName.Replace("<", "");
                                    strLastName = strLastName.Replace(";", "");
                                    strLastName = strLastName.Replace("?", "");
                                    m_oContact.LastName = strLastName;
                                    strLastName = null;
                                    break;
                                case "S3a1b":
                                    m_oContact.Business2TelephoneNumber = arrValues[0].ToString();
                                    break;
                                case "S3a2f":
                                    m_oContact.Home2TelephoneNumber = arrValues[0].ToString();
                                    break;
                                case "S3a4f":
                                    m_oContact.NickName = arrValues[0].ToString();
                                    break;
                                case "S3a5a":
                                    m_oContact.HomeAddressCountry = arrValues[0].ToString();
                                    break;
                                case "S3a5b":
                                    m_oContact.HomeAddressPostalCode = arrValues[0].ToString();
                                    break;
                                case "S3a5c":
                                    m_oContact.HomeAddressState = arrValues[0].ToString();
                                    break;
                                case "S3a5d":
                                    m_oContact.HomeAddressStreet = arrValues[0].ToString();
                                    break;
                                case "S3a5f":
                                    m_oContact.OtherAddressCity = arrValues[0].ToString();
                                    break;
                                // More BusinessAddressCity fallbacks. They only fill the city when
                                // no earlier column did.
                                case "S80f5":
                                    if (string.IsNullOrEmpty(m_oContact.BusinessAddressCity))
                                    {
                                        m_oContact.BusinessAddressCity = arrValues[0].ToString();
                                    }
                                    break;
                                case "S80c6":
                                    if (string.IsNullOrEmpty(m_oContact.BusinessAddressCity))
                                    {
                                        m_oContact.BusinessAddressCity = arrValues[0].ToString();
                                    }
                                    break;
                                case "S80de":
                                    if (string.IsNullOrEmpty(m_oContact.BusinessAddressCity))
                                    {
                                        m_oContact.BusinessAddressCity = arrValues[0].ToString();
                                    }
                                    break;
                                // BusinessAddressCountry keeps the first non-empty value among its
                                // source columns.
                                case "S80c7":
                                    if (string.IsNullOrEmpty(m_oContact.BusinessAddressCountry))
                                    {
                                        m_oContact.BusinessAddressCountry = arrValues[0].ToString();
                                    }
                                    break;
                                case "S80df":
                                    if (string.IsNullOrEmpty(m_oContact.BusinessAddressCountry))
                                    {
                                        m_oContact.BusinessAddressCountry = arrValues[0].ToString();
                                    }
                                    break;
                                case "S3a2a":
                                    if (string.IsNullOrEmpty(m_oContact.BusinessAddressPostalCode))
                                    {
                                        m_oContact.BusinessAddressPostalCode = arrValues[0].ToString();
                                    }
                                    break;
                                case "S80f8":
                                    if (string.IsNullOrEmpty(m_oContact.BusinessAddressState))
                                    {
                                        m_oContact.BusinessAddressState = arrValues[0].ToString();
                                    }
                                    break;
                                case "S80f6":
                                    if (string.IsNullOrEmpty(m_oContact.BusinessAddressState))
                                    {
                                        m_oContact.BusinessAddressState = arrValues[0].ToString();
                                    }
                                    break;
                                case "S80c9":
                                    if (string.IsNullOrEmpty(m_oContact.BusinessAddressState))
                                    {
                                        m_oContact.BusinessAddressState = arrValues[0].ToString();
                                    }
                                    break;
                                case "S80e1":
                                    // This state column overwrites unconditionally, so it wins
                                    // over guarded state values that were enumerated before it.
                                    m_oContact.BusinessAddressState = arrValues[0].ToString();
                                    break;
                                case "S80f4":
                                    if (string.IsNullOrEmpty(m_oContact.BusinessAddressStreet))
                                    {
                                        m_oContact.BusinessAddressStreet = arrValues[0].ToString();
                                    }
                                    break;
                                case "S80c5":
                                    if (string.IsNullOrEmpty(m_oContact.BusinessAddressStreet))
                                    {
                                        m_oContact.BusinessAddressStreet = arrValues[0].ToString();
                                    }
                                    break;
                                case "S80e2":
                                    if (string.IsNullOrEmpty(m_oContact.BusinessAddressStreet))
                                    {
                                        m_oContact.BusinessAddressStreet = arrValues[0].ToString();
                                    }
                                    break;
                                // BusinessAddressPostOfficeBox fallback, applied only while the
                                // box is empty.
                                case "S80ca":
                                    if (string.IsNullOrEmpty(m_oContact.BusinessAddressPostOfficeBox))
                                    {
                                        m_oContact.BusinessAddressPostOfficeBox = arrValues[0].ToString();
                                    }
                                    break;
                                case "S3a2e":
                                    m_oContact.AssistantTelephoneNumber = arrValues[0].ToString();
                                    break;
                                case "S3a4e":
                                    m_oContact.ManagerName = arrValues[0].ToString();
                                    break;
                                case "S3a21":
                                    m_oContact.PagerNumber = arrValues[0].ToString();
                                    break;
                                case "S3a1e":
                                    m_oContact.CarTelephoneNumber = arrValues[0].ToString();
                                    break;
                                case "S3a1f":
                                    m_oContact.OtherTelephoneNumber = arrValues[0].ToString();
                                    break;
                                case "S3a2d":
                                    m_oContact.ISDNNumber = arrValues[0].ToString();
                                    break;
                                case "S8006":
                                    m_oContact.BillingInformation = arrValues[0].ToString();
                                    break;
                                case "S8091":
                                    // A second first-name column with the same stripping. When
                                    // S3a06 is also present, the one enumerated last sets
                                    // FirstName.
                                    FirstName = arrValues[0].ToString();
                                    FirstName = FirstName.Replace("<", "");
                                    FirstName = FirstName.Replace(";", "");
                                    FirstName = FirstName.Replace("?", "");
                                    m_oContact.FirstName = FirstName;
                                    FirstName = null;
                                    break;
                                case "S8106":
                                    m_oContact.InternetFreeBusyAddress = arrValues[0].ToString();
                                    break;
                                case "S8012":
                                    m_oContact.FileAs = arrValues[0].ToString();
                                    break;
                                case "S3a51":
                                    // Both this column and S8046 write WebPage unconditionally, so
                                    // the later one wins.
                                    m_oContact.WebPage = arrValues[0].ToString();
                                    break;
                                case "S8046":
                                    m_oContact.WebPage = arrValues[0].ToString();
                                    break;
                                case "S81ae":
                                    // Strips "<", ";" and "?" from the address before storing it
                                    // on the contact. Nulling the instance field afterwards lets a
                                    // later S8017 write m_oContact.Email1Address again.
                                    Email1Address = arrValues[0].ToString();
                                    Email1Address = Email1Address.Replace("<", "");
                                    Email1Address = Email1Address.Replace(";", "");
                                    Email1Address = Email1Address.Replace("?", "");
                                    m_oContact.Email1Address = Email1Address;
                                    Email1Address = null;
                                    break;
                                case "S801a":
                                    // The value is accepted as Email1Address only when it contains
                                    // "@"; otherwise the column is ignored.
                                    if (arrValues[0].ToString().Contains("@"))
                                    {
                                        m_oContact.Email1Address = arrValues[0].ToString();
                                    }
                                    break;
                                case "S801b":
                                    // Same "@" requirement, applied to Email2Address.
                                    if (arrValues[0].ToString().Contains("@"))
                                    {
                                        m_oContact.Email2Address = arrValues[0].ToString();
                                    }
                                    break;
                                case "S81b1":
                                    m_oContact.Email1Address = arrValues[0].ToString();
                                    break;
                                case "S8010":
                                    m_oContact.Email3Address = arrValues[0].ToString();
                                    break;
                                case "S8159":
                                    if (string.IsNullOrEmpty(m_oContact.BusinessAddressCity))
                                    {
                                        m_oContact.BusinessAddressCity = arrValues[0].ToString();
                                    }
                                    break;
                                case "S815c":
                                    if (string.IsNullOrEmpty(m_oContact.BusinessAddressCountry))
                                    {
                                        m_oContact.BusinessAddressCountry = arrValues[0].ToString();
                                    }
                                    break;
                                case "S80e5":
                                    if (string.IsNullOrEmpty(m_oContact.BusinessAddressState))
                                    {
                                        m_oContact.BusinessAddressState = arrValues[0].ToString();
                                    }
                                    break;
                                case "S815a":
                                    if (string.IsNullOrEmpty(m_oContact.BusinessAddressState))
                                    {
                                        m_oContact.BusinessAddressState = arrValues[0].ToString();
                                    }
                                    break;
                                case "S80e3":
                                    if (string.IsNullOrEmpty(m_oContact.BusinessAddressStreet))
                                    {
                                        m_oContact.BusinessAddressStreet = arrValues[0].ToString();
                                    }
                                    break;
                                case "S8158":
                                    if (string.IsNullOrEmpty(m_oContact.BusinessAddressStreet))
                                    {
                                        m_oContact.BusinessAddressStreet = arrValues[0].ToString();
                                    }
                                    break;
                                case "S815b":
                                    if (string.IsNullOrEmpty(m_oContact.BusinessAddressPostOfficeBox))
                                    {
                                        m_oContact.BusinessAddressPostOfficeBox = arrValues[0].ToString();
                                    }
                                    break;
                                case "S8017":
                                    // Tests the instance field Email1Address, not the contact's
                                    // address. Only S8037 and S8028 leave that field non-empty
                                    // (S81ae nulls it again), so other columns that set the
                                    // contact address do not block this one.
                                    if (string.IsNullOrEmpty(Email1Address))
                                    {
                                        m_oContact.Email1Address = arrValues[0].ToString();
                                    }
                                    break;
                                case "S8018":
                                    // Tests the instance field Email2Address, which only S800f
                                    // fills in this method.
                                    if (string.IsNullOrEmpty(Email2Address))
                                    {
                                        m_oContact.Email2Address = arrValues[0].ToString();
                                    }
                                    break;
                                case "S8019":
                                    // Tests the instance field Email3Address, which is never
                                    // assigned in this method, so this case depends on its value
                                    // from before the call.
                                    if (string.IsNullOrEmpty(Email3Address))
                                    {
                                        m_oContact.Email3Address = arrValues[0].ToString();
                                    }
                                    break;
                                case "S8034":
                                    // This group writes email addresses unconditionally, so any of
                                    // these columns overrides values from guarded columns
                                    // enumerated earlier.
                                    m_oContact.Email1Address = arrValues[0].ToString();
                                    break;
                                case "S8042":
                                    if (string.IsNullOrEmpty(m_oContact.Email1Address))
                                    {
                                        m_oContact.Email1Address = arrValues[0].ToString();
                                    }
                                    break;
                                case "S8024":
                                    m_oContact.Email2Address = arrValues[0].ToString();
                                    break;
                                case "S8025":
                                    m_oContact.Email3Address = arrValues[0].ToString();
                                    break;
                                case "S801c":
                                    m_oContact.Email1Address = arrValues[0].ToString();
                                    break;
                                case "S81b8":
                                    m_oContact.Email1Address = arrValues[0].ToString();
                                    break;
                                case "S800c":
                                    m_oContact.Email2Address = arrValues[0].ToString();
                                    break;
                                case "S81b6":
                                    m_oContact.Email2Address = arrValues[0].ToString();
                                    break;
                                case "S81bb":
                                    m_oContact.Email3Address = arrValues[0].ToString();
                                    break;
                                case "S81b4":
                                    m_oContact.Email2DisplayName = arrValues[0].ToString();
                                    break;
                                case "S81b9":
                                    m_oContact.Email3DisplayName = arrValues[0].ToString();
                                    break;
                                case "S801d":
                                    m_oContact.IMAddress = arrValues[0].ToString();
                                    break;
                                case "Se1d":
                                    // The display name is kept on the instance field only.
                                    strDisplayName = arrValues[0].ToString();
                                    break;
                                case "Q6748":
                                    // The folder id is kept on the instance field only.
                                    strFolderId = arrValues[0].ToString();
                                    break;
                                case "S1a":
                                    // The same text is stored both as the instance type string and
                                    // as the contact's message class.
                                    strType = arrValues[0].ToString();
                                    m_oContact.MessageClass = arrValues[0].ToString();
                                    break;
                                case "T39":
                                    try
                                    {
                                        // The value is a Windows file time, a count of
                                        // 100-nanosecond intervals, converted to local time. A
                                        // negative or out-of-range number throws and is logged
                                        // instead of being stored.
                                        DateTime dt = DateTime.FromFileTime(Convert.ToInt64(arrValues[0].ToString()));
                                        // strDate is formatted with the current culture's default
                                        // date and time pattern, so its text varies between
                                        // machines.
                                        strDate = dt.ToString();
                                    }
                                    catch (Exception exception)
                                    {
                                        ObjectHolder.m_objLogFile.Info(exception.Message);
                                        ObjectHolder.m_objLogFile.Info(exception.StackTrace);
                                    }
                                    break;
                                case "Te06":
                                // Either column sets Birthday from a file time; when both are
                                // present the one processed later wins.
                                case "T3a42":
                                    try
                                    {
                                        long Value8058 = Convert.ToInt64(arrValues[0].ToString());
                                        m_oContact.Birthday = DateTime.FromFileTime(Value8058);
                                    }
                                    catch (Exception exception)
                                    {
                                        ObjectHolder.m_objLogFile.Info(exception.Message);
                                        ObjectHolder.m_objLogFile.Info(exception.StackTrace);
                                    }
                                    break;
                                case "T3007":
                                // Either column sets Anniversary the same way; failures are logged
                                // and leave the previous value.
                                case "T3a41":
                                    try
                                    {
                                        long Value8058 = Convert.ToInt64(arrValues[0].ToString());
                                        m_oContact.Anniversary = DateTime.FromFileTime(Value8058);
                                    }
                                    catch (Exception exception)
                                    {
                                        ObjectHolder.m_objLogFile.Info(exception.Message);
                                        ObjectHolder.m_objLogFile.Info(exception.StackTrace);
                                    }
                                    break;
                                // A third HTML body source. Binary data is ASCII-decoded, and text
                                // is taken as the validated string.
                                case "S1000":
                                    try
                                    {

                                        arrData = null;
                                        arrData = p_dictColVal["S1000"];
                                        if (arrData[0] != null)
                                        {
                                            // The type test and the cast both use arrValues, which
                                            // is the same list as arrData for this key.
                                            if (arrValues[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                            {
                                                byte[] btBody = (byte[])arrValues[0];
                                                if (btBody != null)
                                                {
                                                    m_oContact.HTMLBody = System.Text.Encoding.ASCII.GetString(btBody);
                                                }
                                            }
                                            else
                                            {
                                                // In this case the text path reads arrData, which
                                                // refers to the same validated value.
                                                m_oContact.HTMLBody = arrData[0].ToString();
                                            }
                                        }
                                    }
                                    catch { }
                                    break;
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        // Logs and continues, so one failing column never stops the rest of the
                        // row from being copied.
                        ObjectHolder.m_objLogFile.Error(exception.Message);
                        ObjectHolder.m_objLogFile.Error(exception.StackTrace);
                    }
                }
                // Reaching this point means the loop ran over every key. Columns that threw
                // individually do not change the result.
                blnRes = true;
            }
            catch (Exception exception)
            {
                // Catches failures outside the per-column guard, such as a null dictionary on the
                // contact path or an empty member-list value during selection.
                ObjectHolder.m_objLogFile.Error(exception.Message);
                ObjectHolder.m_objLogFile.Error(exception.StackTrace);
            }
            // False only when the outer catch ran. Callers cannot tell from this value which
            // columns were skipped.
            return blnRes;
        }
    }
}
