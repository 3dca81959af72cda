/*
 * Rebuilds distribution-list and contact items from rows of a mailbox database.
 * SetMessageTableFields_2013_DISTLIST takes one row as a map from column name to values and
 * creates a fresh m_oDistList. It decodes that row's property blobs first, choosing the 2016 or
 * the 2013 layout by the blob's sixth byte, and then walks the remaining columns to fill dates,
 * flags, body text and attachments. SetProperties_2016_DISTLIST reads a blob whose header lists a
 * type byte and a tag for each property, with the values following in sequence. SetProperties_2013
 * reads a blob of fixed 8-byte entries holding either an inline value or an offset, and fills
 * m_oContact. Both parsers can rename tags through the mailbox's extended property mapping and
 * hand back the code page found in the blob, and failures are logged through
 * EdbEngine.ObjectHolder.m_objLogFile rather than thrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

using TORTEZA.DalvoNix;
using PrinoVex.ExceptionStore.ExceptionLog;

namespace PrinoVex.Recovery.Edb
{
    public partial class EdbContact
    {
        /// <summary>
        /// Builds a new distribution list from one table row, where each column name maps to an
        /// ArrayList whose first element is the stored value. The property blobs are decoded before
        /// the column loop, and the order matters: the blob can supply the code page used for
        /// compressed bodies, and the date columns read later overwrite any dates taken from the
        /// blob. Returns true only when every step outside the per-column handlers finished; a
        /// failure there is logged and yields false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool SetMessageTableFields_2013_DISTLIST(ref Dictionary<string, ArrayList> p_dictColVal, string p_strMailBoxID)
        {
            // Set to true only after the column loop and the identifier assignment complete. Any
            // exception outside the per-column try, such as a missing CodePage or BodyType key,
            // leaves it false.
            bool f_bRetVal = false;
            // Both identifier objects are filled in piecemeal by the MessageId and FolderId
            // columns and are attached to the list only after the loop. If those columns are
            // absent, the list still receives a default-constructed identifier.
            DistributionListID objDistListID = new DistributionListID();
            FolderID objFolderID = new FolderID();

            try
            {
                // Each call replaces the previous list item. The property parsers below write into
                // this object, so it must exist before they run.
                m_oDistList = new DistListItem();
                m_oDistList.m_objIPMClassType = IPMClassType.IPM_DistList;
                // nCodePage decodes plain body bytes and always comes from the CodePage column.
                // nCodePage2 decodes LZFu-compressed bodies and can be replaced by the code page
                // that the property blob reports. Both fall back to 1252, and the body type falls
                // back to 3.
                Int32 nCodePage = 1252;
                Int32 nCodePage2 = 1252;
                Int32 nBodyType = 3;
                Byte[] btData = null;
                // Uses the indexer rather than ContainsKey, so a row without a CodePage column
                // throws KeyNotFoundException into the outer catch and the method returns false.
                ArrayList arrTemp = p_dictColVal["CodePage"];
                if (arrTemp != null)
                {
                    try
                    {
                        // Reads the first element as text, so "65001" gives 65001. Text that is
                        // not a number, or an empty list, falls back to 1252 through the catch.
                        nCodePage = Convert.ToInt32(arrTemp[0].ToString());
                    }
                    catch (Exception)
                    {
                        nCodePage = 1252;
                    }
                    m_oDistList.InternetCodepage = nCodePage;
                    // nCodePage2 starts out equal to the row's code page and is only replaced if
                    // the PropertyBlob parser finds a code page property.
                    nCodePage2 = nCodePage;
                }
                arrTemp = p_dictColVal["BodyType"];
                if (arrTemp != null)
                {
                    try
                    {
                        // Values above 3 are clamped, so "5" becomes 3. Values of 3 or less,
                        // including 0 or negatives, pass through unchanged, and text that is not a
                        // number falls back to 3.
                        nBodyType = Convert.ToInt32(arrTemp[0].ToString());
                        if (nBodyType > 3)
                        {
                            nBodyType = 3;
                        }
                    }
                    catch (Exception)
                    {
                        nBodyType = 3;
                    }
                    // BodyFormat is assigned only when the column exists, and it later decides
                    // which body property receives the decoded text.
                    m_oDistList.BodyFormat = nBodyType;
                }
                // The blob columns are checked with ContainsKey, so rows without them simply skip
                // blob decoding.
                if (p_dictColVal.ContainsKey("PropertyBlob"))
                {
                    arrTemp = p_dictColVal["PropertyBlob"];
                    if (arrTemp[0] != null)
                    {
                        // A value can arrive either as a raw byte array, whose ToString() gives
                        // "System.Byte[]", or as hexadecimal text that is converted to bytes.
                        if (arrTemp[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                        {
                            btData = (Byte[])arrTemp[0];
                        }
                        else
                        {
                            btData = m_appVariables.m_objHelper.HexStringToByteArray(arrTemp[0].ToString());
                        }
                    }
                    // The sixth byte of the blob selects the layout: 0x04 goes to the 2016 parser
                    // and anything else goes to the 2013 parser. The parser's code page output
                    // replaces nCodePage2. A blob shorter than six bytes throws into the outer
                    // catch.
                    if (btData != null && btData[5] == 0x04)
                    {
                        SetProperties_2016_DISTLIST(ref btData, p_strMailBoxID, out nCodePage2);
                    }
                    else if (btData != null)
                    {
                        SetProperties_2013_DISTLIST(ref btData, p_strMailBoxID, out nCodePage2);
                    }
                }
                // The off-page blob goes through the same layout test and parsers and writes into
                // the same list item.
                if (p_dictColVal.ContainsKey("OffPagePropertyBlob"))
                {
                    arrTemp = p_dictColVal["OffPagePropertyBlob"];
                    if (arrTemp[0] != null)
                    {
                        if (arrTemp[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                        {
                            btData = (Byte[])arrTemp[0];
                        }
                        else
                        {
                            btData = m_appVariables.m_objHelper.HexStringToByteArray(arrTemp[0].ToString());
                        }
                    }
                    // The code page reported by the off-page blob is discarded here, so only the
                    // main PropertyBlob can change nCodePage2. The off-page parser can still
                    // update m_oDistList.InternetCodepage itself.
                    Int32 iDummy = 0;
                    if (btData != null && btData[5] == 0x04)
                    {
                        SetProperties_2016_DISTLIST(ref btData, p_strMailBoxID, out iDummy);
                    }
                    else if (btData != null)
                    {
                        SetProperties_2013_DISTLIST(ref btData, p_strMailBoxID, out iDummy);
                    }
                }

                // Handles every column, including the ones already used above; those have no case
                // in the switch and are ignored. Each column gets its own try, so a value that
                // fails to parse is logged and the loop moves on to the next column.
                foreach (String strColName in p_dictColVal.Keys)
                {
                    ArrayList arrVal = p_dictColVal[strColName];
                    try
                    {
                        // Skips columns with no elements, a null first element, the text "NULL" in
                        // any letter case, or an empty string.
                        if (arrVal != null && arrVal.Count > 0 && arrVal[0] != null && arrVal[0].ToString().ToUpper() != "NULL"
                            && !string.IsNullOrEmpty(arrVal[0].ToString()))
                        {
                            
                            switch (strColName)
                            {
                                case "MessageClass":
                                    m_oDistList.MessageClass = arrVal[0].ToString();
                                    break;

                                case "DateSent":
                                    // Parsed with the current culture. These column dates
                                    // overwrite any SentOn or ReceivedTime the blob parser set,
                                    // because the parser only fills those when they are still
                                    // MinValue.
                                    m_oDistList.SentOn = DateTime.Parse(arrVal[0].ToString());
                                    break;

                                case "DateReceived":
                                    m_oDistList.ReceivedTime = DateTime.Parse(arrVal[0].ToString());
                                    break;

                                case "IsRead":
                                    // Anything other than "true", compared without regard to case,
                                    // marks the list unread. For example, "False", "0" and "1" all
                                    // set UnRead to true.
                                    if (!arrVal[0].ToString().ToLower().Equals("true"))
                                    {
                                        m_oDistList.UnRead = true;
                                    }
                                    else
                                    {
                                        m_oDistList.UnRead = false;
                                    }
                                    break;

                                case "Size":
                                    // Int32.Parse throws on non-numeric text; the per-column catch
                                    // logs it and leaves Size unchanged.
                                    m_oDistList.Size = Int32.Parse(arrVal[0].ToString());
                                    break;

                                case "Importance":
                                    m_oDistList.Importance = Int32.Parse(arrVal[0].ToString());
                                    break;

                                case "MessageId":
                                    // Takes the identifier from the m_messageID field, not from
                                    // the column's value; the column only triggers the assignment.
                                    objDistListID.strDistributionListID = m_messageID;
                                    break;

                                case "FolderId":
                                    // The folder identifier is copied as text and linked into the
                                    // list identifier that is assigned after the loop.
                                    objFolderID.m_strFolderID = arrVal[0].ToString();
                                    objDistListID.m_objFolderID = objFolderID;
                                    break;

                                // Both body columns share this decoding and write to the same
                                // target property, so whichever one is enumerated later overwrites
                                // the other.
                                case "NativeBody":
                                case "Content":
                                    {
                                        // An undecodable body still yields an empty string, which
                                        // is then written to the body property chosen by
                                        // BodyFormat.
                                        string strBody = "";
                                        btData = null;
                                        if (arrVal[0] != null)
                                        {
                                            if (arrVal[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                                            {
                                                btData = (Byte[])arrVal[0];
                                            }
                                            else
                                            {
                                                btData = m_appVariables.m_objHelper.HexStringToByteArray(arrVal[0].ToString());
                                            }
                                            if (btData != null)
                                            {
                                                // LZFu-compressed data is decoded with nCodePage2,
                                                // so a code page found in PropertyBlob takes
                                                // precedence over the CodePage column here.
                                                if (m_appVariables.m_objHelper.isLzfuDecoderVersion2Data(btData))
                                                {
                                                    m_appVariables.m_objHelper.LzfuDecoderVersion2(btData, nCodePage2, out strBody);
                                                }
                                                else if (btData[0] == 0x18)
                                                {
                                                    Byte[] btMSGData = null;
                                                    m_appVariables.m_objHelper.DecompressWin2k3(ref btData, out btMSGData);
                                                    if (btMSGData != null)
                                                    {
                                                        strBody = BitConverter.ToString(btMSGData).Replace("-", "");
                                                    }
                                                }
                                                else
                                                {
                                                    // All other data is treated as uncompressed text in
                                                    // the CodePage column's code page. An unknown code
                                                    // page throws inside GetEncoding and is caught by
                                                    // the per-column handler.
                                                    Encoding encoding = Encoding.GetEncoding(nCodePage);
                                                    if (encoding != null)
                                                    {
                                                        strBody = encoding.GetString(btData);
                                                    }
                                                }
                                            }
                                        }

                                        // Format 1 stores plain text and 2 stores RTF. Every other
                                        // value, including the default 3 and any value of 0 or
                                        // less, stores HTML.
                                        switch (m_oDistList.BodyFormat)
                                        {
                                            case 1:
                                                m_oDistList.Body = strBody;
                                                break;

                                            case 2:
                                                m_oDistList.RTFBody = strBody;
                                                break;

                                            default:
                                                m_oDistList.HTMLBody = strBody;
                                                break;
                                        }
                                        break;
                                    }

                                // Lists the attachments of the item and loads each one from the
                                // mailbox's attachment cache.
                                case "SubobjectsBlob":
                                    {
                                        ArrayList arrVal2 = null;
                                        String[] arrAttachmentIDs = null;
                                        Attachment objAttachmentObj = null;
                                        try
                                        {
                                            // Reads the same column again through the dictionary;
                                            // it holds the same list as arrVal.
                                            arrVal2 = p_dictColVal[strColName];
                                            if (arrVal2[0] != null)
                                            {
                                                string strAttachmentData = string.Empty;
                                                if (arrVal2[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                {
                                                    // Byte-array values are turned into dashless
                                                    // hexadecimal so the ID parser always receives text,
                                                    // the same form that a text-valued column already
                                                    // has.
                                                    strAttachmentData = BitConverter.ToString((Byte[])arrVal2[0]).Replace("-", "");
                                                }
                                                else
                                                {
                                                    strAttachmentData = arrVal2[0].ToString();
                                                }
                                                arrAttachmentIDs = null;

                                                if (!string.IsNullOrEmpty(strAttachmentData))
                                                {
                                                    // The parser fills arrAttachmentIDs; if it yields
                                                    // null, the existing attachment lists are left
                                                    // untouched.
                                                    EdbAttachment.GetAttachmentIds_2013(strAttachmentData, out arrAttachmentIDs, m_appVariables);
                                                }
                                                if (arrAttachmentIDs != null)
                                                {
                                                    // Both lists are replaced whenever IDs were parsed,
                                                    // even when the array is empty, and
                                                    // m_attachOffsetList stays index-aligned with the
                                                    // attachments that are kept.
                                                    m_oDistList.Attachments = new ArrayList();
                                                    m_attachOffsetList = new ArrayList();
                                                    for (Int32 iCnt = 0; iCnt < arrAttachmentIDs.Length; iCnt++)
                                                    {
                                                        objAttachmentObj = null;
                                                        // The cache name is derived from the mailbox ID, so
                                                        // attachments of different mailboxes do not share a
                                                        // cache.
                                                        string attachmentCacheName = "Attachment_" + p_strMailBoxID;

                                                        EdbAttachment.GetAttachment_2013(arrAttachmentIDs[iCnt], p_strMailBoxID, false, attachmentCacheName, out objAttachmentObj, m_appVariables);
                                                        if (objAttachmentObj != null)
                                                        {
                                                            bool isBlankAttachmentObject = false;
                                                            // An attachment counts as blank only if it has no
                                                            // data array, no file name, no extension, a size of
                                                            // zero, and is not embedded. If any one of these is
                                                            // present, it is kept.
                                                            if (objAttachmentObj.AsArray == null && string.IsNullOrEmpty(objAttachmentObj.FileName) &&
                                                                string.IsNullOrEmpty(objAttachmentObj.Extension) && objAttachmentObj.FileSize == 0
                                                                && !objAttachmentObj.IsEmbeded)
                                                            {
                                                                isBlankAttachmentObject = true;
                                                            }
                                                            if (!isBlankAttachmentObject)
                                                            {
                                                                // Only the last argument, the parsed attachment ID,
                                                                // is filled; the other identifier parts are empty
                                                                // strings.
                                                                objAttachmentObj.Attachment_ID = new AttachmentID("", "", "", "", arrAttachmentIDs[iCnt]);
                                                                m_oDistList.Attachments.Add(objAttachmentObj);
                                                                // Records where the attachment can be found again,
                                                                // by cache name, attachment ID, message ID and file
                                                                // name, in the same order as the Attachments list.
                                                                EdbEngine.AttachmentOffset AOffset = new EdbEngine.AttachmentOffset(attachmentCacheName, arrAttachmentIDs[iCnt], m_messageID, objAttachmentObj.FileName);
                                                                m_attachOffsetList.Add(AOffset);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // A missing attachment is logged but does not stop
                                                            // the remaining IDs from being processed.
                                                            EdbEngine.ObjectHolder.m_objLogFile.Info("Attachment object null");
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            // Attachment failures are caught here, so the column
                                            // loop continues with the next column after logging.
                                            EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                                        }
                                        finally
                                        {
                                            arrVal2 = null;
                                            arrAttachmentIDs = null;
                                            objAttachmentObj = null;
                                        }
                                        break;
                                    }
                            }
                        }
                    }

                    catch (Exception ex)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                    }

                }
                // Assigned after the loop so the identifier carries whatever the MessageId and
                // FolderId columns supplied.
                m_oDistList.DistList_ID = objDistListID;
                f_bRetVal = true;
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return f_bRetVal;
        }

        /// <summary>
        /// Decodes a 2016-layout property blob into m_oDistList. After a six-byte prefix comes a
        /// UInt16 count, then that many 3-byte header entries, each a type byte followed by a
        /// UInt16 tag. The values follow in sequence and are read in the dictionary's enumeration
        /// order, so that order has to match the header order. The out parameter receives the code
        /// page found in the blob, or the item's current code page if none is found.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool SetProperties_2016_DISTLIST(ref Byte[] p_btData, string p_strMailBoxID, out Int32 f_PidTagInternetCodepage)
        {
            bool f_bRetVal = false;
            // The reader walks the blob sequentially. The helper methods take the raw array plus
            // an offset instead, so after each helper call the reader is repositioned to the
            // offset the helper returns.
            MemoryStream ms = new MemoryStream(p_btData);
            BinaryReader reader = new BinaryReader(ms);
            UInt16 pc = 0;
            UInt32 j = 0;
            UInt16 tag = 0;
            Int32 type = 0;
            UInt32 uint32Value = 0;
            UInt64 uint64Value = 0;
            DateTime datetimeValue = DateTime.MinValue;
            String strPlainSring = "";
            ArrayList arrlistValue = null;
            Byte[] btVal = null;
            // Maps each tag to its type byte. Duplicate tags cannot be stored, so a repeated tag
            // throws during header reading, and the catch below logs it before any value has been
            // applied.
            Dictionary<UInt16, Int32> propertyTypeDict = new Dictionary<UInt16, Int32>();
            // Assigned before the try so the out parameter has a value even if the mailbox is
            // missing or parsing fails.
            f_PidTagInternetCodepage = m_oDistList.InternetCodepage;
            try
            {
                // Parsing happens only when the mailbox ID resolves to an EdbMailbox; otherwise
                // the item is left unchanged and the method returns with the default code page.
                EdbMailbox objMailboxData = m_appVariables.hshMailbox[p_strMailBoxID] as EdbMailbox;
                if (objMailboxData != null)
                {
                    // Skips the six-byte prefix, which includes the byte at index 5 that the
                    // caller used to choose this layout.
                    ms.Position = ms.Position + 6;
                    // A count of zero produces an empty header and no values are read.
                    pc = reader.ReadUInt16();
                    while (pc > 0)
                    {
                        type = reader.ReadByte();
                        tag = reader.ReadUInt16();
                        propertyTypeDict.Add(tag, type);
                        pc--;
                    }
                    foreach (KeyValuePair<UInt16, Int32> propertyType in propertyTypeDict)
                    {
                        type = propertyType.Value;
                        tag = propertyType.Key;
                        // j records where this value starts, so the helpers can read from the raw
                        // array at the same place.
                        j = (UInt16)reader.BaseStream.Position;
                        // Type 0x08 holds a single-byte value, for example the code page.
                        if (type == 0x08)
                        {
                            uint32Value = (Byte)reader.ReadByte();
                        }
                        else if (type == 0x18)
                        {
                            UInt32 uint8Val = reader.ReadByte();
                            if (uint8Val == 0x19)
                            {
                                uint32Value = reader.ReadByte();
                            }
                            else if (uint8Val == 0x1a)
                            {
                                uint32Value = (UInt16)reader.ReadInt16();
                            }
                            else if (uint8Val == 0x1b)
                            {
                                reader.ReadBytes(4);
                            }
                        }
                        else
                        {
                            // These three tags are read as raw records and kept as dashless
                            // hexadecimal text, whatever their type.
                            switch (tag)
                            {
                                case 0x80CE:
                                case 0x80DC:
                                case 0x815B:
                                    {
                                        btVal = null;
                                        m_appVariables.m_objHelper.ReadRecord(p_btData, ref j, out btVal);
                                        reader.BaseStream.Position = j;
                                        if (btVal != null)
                                        {
                                            strPlainSring = BitConverter.ToString(btVal).Replace("-", "");
                                        }
                                    }
                                    break;
                                default:
                                    // Type 0x38 holds a date that starts with a marker byte. If
                                    // fewer than four bytes remain after the marker, the date
                                    // stays MinValue and only the marker is consumed.
                                    if (type == 0x38)
                                    {
                                        j = (UInt16)reader.BaseStream.Position;
                                        datetimeValue = DateTime.MinValue;
                                        uint32Value = reader.ReadByte();
                                        if (reader.BaseStream.Length - reader.BaseStream.Position >= 4)
                                        {
                                            try
                                            {
                                                // Marker 0x38 is followed by an 8-byte FILETIME,
                                                // which FromFileTime converts to local time. A read
                                                // past the end or an out-of-range value is swallowed
                                                // and leaves MinValue.
                                                if (uint32Value == 0x38)
                                                {
                                                    uint64Value = reader.ReadUInt64();
                                                    datetimeValue = DateTime.FromFileTime((long)uint64Value);
                                                }
                                                else
                                                {
                                                    // Other markers are followed by a 4-byte count of
                                                    // minutes since 1601-01-01. For example, 1440 gives
                                                    // 1601-01-02 00:00, which ToLocalTime then treats as
                                                    // UTC and converts.
                                                    uint64Value = reader.ReadUInt32();
                                                    DateTime dt = new DateTime(1601, 1, 1);
                                                    dt = dt.AddMinutes((long)uint64Value);
                                                    datetimeValue = dt.ToLocalTime();
                                                }
                                            }
                                            catch (Exception){}
                                        }
                                    }
                                    else if (type == 0xC8)
                                    {
                                        // Multi-valued data is flattened into one string by the
                                        // helper, which also advances j past the value.
                                        m_appVariables.m_objHelper.ReadMultivaluedData_2013(p_btData, ref j, out strPlainSring);
                                        reader.BaseStream.Position = j;
                                    }
                                    else if (type == 0x48)
                                    {
                                        // Types 0x48 and 0x50 are string records decoded with the
                                        // item's current code page. A code page property earlier
                                        // in the blob therefore affects the strings that follow
                                        // it.
                                        m_appVariables.m_objHelper.ReadRecord(p_btData, ref j, m_oDistList.InternetCodepage, out strPlainSring);
                                        reader.BaseStream.Position = j;
                                    }
                                    else if (type == 0x50)
                                    {
                                        m_appVariables.m_objHelper.ReadRecord(p_btData, ref j, m_oDistList.InternetCodepage, out strPlainSring);
                                        reader.BaseStream.Position = j;
                                    }
                                    else if (type == 0xD0)
                                    {
                                        // Type 0xD0 holds the member list; it is kept in
                                        // arrlistValue until the member tag is handled.
                                        m_appVariables.m_objHelper.ReadDistListMembers(p_btData, ref j, m_oDistList.InternetCodepage, out arrlistValue);
                                        reader.BaseStream.Position = j;
                                    }
                                    else if (type == 0x30)
                                    {
                                        // Type 0x30 is skipped as a single byte after its start
                                        // position.
                                        reader.BaseStream.Position = j + 1;
                                    }
                                    break;
                            }
                        }
                        // The value variables are not reset between properties, so each tag case
                        // below uses whatever its type branch last stored. The mapping is keyed by
                        // the tag in decimal text, so 0x8100 is looked up as "33024", and the
                        // mapped value must also be decimal text.
                        if (objMailboxData.m_extendedPropertyNameMapping != null &&
                            objMailboxData.m_extendedPropertyNameMapping.ContainsKey(tag.ToString()))
                        {
                            try
                            {
                                string NewTag = objMailboxData.m_extendedPropertyNameMapping[tag.ToString()] as string;
                                if (!string.IsNullOrEmpty(NewTag))
                                {
                                    // A mapped value that is not a valid UInt16 throws, the empty
                                    // catch ignores it, and the original tag is kept.
                                    tag = Convert.ToUInt16(NewTag);
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                        switch (tag)
                        {
                            case 0x3FDE:
                                // Updates both the out value and the item, so string records read
                                // later in this blob use the new code page and the caller can
                                // decode compressed bodies with it.
                                f_PidTagInternetCodepage = (Int32)uint32Value;
                                m_oDistList.InternetCodepage = f_PidTagInternetCodepage;
                                break;

                            case 0x8002:
                                // Both 0x8002 and 0x0070 write Categories, so the one that comes
                                // later in the blob wins.
                                m_oDistList.Categories = strPlainSring;
                                break;
                            case 0x8053:
                                m_oDistList.DLName = strPlainSring;
                                break;

                            case 0x8054:
                                // The member list is applied only when it is non-empty; an empty
                                // list leaves the existing members and count untouched.
                                if (arrlistValue != null && arrlistValue.Count > 0)
                                {
                                    m_oDistList.MemberCount = arrlistValue.Count;
                                    m_oDistList.Members = arrlistValue;
                                }
                                break;

                            case 0x817E:
                                // 0x817E fills Companies only if it is still empty, while 0x3a16
                                // always overwrites it, so 0x3a16 wins regardless of order.
                                if (string.IsNullOrEmpty(m_oDistList.Companies))
                                {
                                    m_oDistList.Companies = strPlainSring;
                                }
                                break;

                            case 0x3a16:
                                m_oDistList.Companies = strPlainSring;
                                break;

                            case 0x8152:
                                m_oDistList.BillingInformation = strPlainSring;
                                break;

                            case 0x817D:
                                m_oDistList.Mileage = strPlainSring;
                                break;

                            case 0x3a18:
                                m_oDistList.Department = strPlainSring;
                                break;

                            case 0x3a0d:
                                m_oDistList.Location = strPlainSring;
                                break;

                           case 0x8005:
                                m_oDistList.FileAs = strPlainSring;
                                break;

                            case 0x8062:
                                m_oDistList.IMAddress = strPlainSring;
                                break;
                            
                            case 0x0C1A:
                                m_oDistList.SenderName = strPlainSring;
                                break;

                            case 0x0C1F:
                                m_oDistList.SenderEmailAddress = strPlainSring;
                                break;

                            case 0x0C1E:
                                m_oDistList.SenderEmailType = strPlainSring;
                                break;

                            case 0x3a45:
                                m_oDistList.Title = strPlainSring;
                                break;


                            case 0x0070:
                                m_oDistList.Categories = strPlainSring;
                                break;

                            case 0x0037:
                                // The first of 0x0037 and 0x0E1D to supply a subject wins; later
                                // ones are ignored once Subject is set.
                                if (string.IsNullOrEmpty(m_oDistList.Subject))
                                {
                                    m_oDistList.Subject = strPlainSring;
                                }
                                break;
                            case 0x0E1D:
                                if (string.IsNullOrEmpty(m_oDistList.Subject))
                                {
                                    m_oDistList.Subject = strPlainSring;
                                }
                                break;

                            case 0x0E06:
                                // The blob dates fill in only values that are still unset. The
                                // caller's DateSent and DateReceived columns run afterwards and
                                // overwrite them.
                                if (m_oDistList.ReceivedTime == DateTime.MinValue)
                                {
                                    m_oDistList.ReceivedTime = datetimeValue;
                                }
                                break;

                            case 0x0039:
                                if (m_oDistList.SentOn == DateTime.MinValue)
                                {
                                    m_oDistList.SentOn = datetimeValue;
                                }
                                break;
                        }
                    }
                }
                // Reached only when header and value parsing finish without throwing.
                propertyTypeDict.Clear();
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return f_bRetVal;
        }


        /// <summary>
        /// Decodes a 2013-layout property blob into m_oContact, the contact item, not the
        /// distribution list. After a six-byte prefix and a UInt16 count come fixed 8-byte entries:
        /// UInt16 type, UInt16 tag, and a UInt32 that is either the inline value or an offset into
        /// the blob. The out parameter receives the code page found in the blob, or the contact's
        /// current code page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool SetProperties_2013(ref Byte[] p_btData, string p_strMailboxId, out int p_PidTagInternetCodepage)
        {
            bool f_bRetVal = false;
            MemoryStream ms = new MemoryStream(p_btData);
            BinaryReader reader = new BinaryReader(ms);
            UInt16 pc = 0;
            UInt32 j = 0;
            UInt16 tag = 0;
            UInt16 type = 0;
            UInt32 uint32Value = 0;
            UInt64 uint64Value = 0;
            UInt16 k = 0;
            DateTime datetimeValue = DateTime.MinValue;
            String strPlainSring = "";

            // Assigned before the try so callers always receive a code page, even if the mailbox
            // lookup fails or parsing throws.
            p_PidTagInternetCodepage = m_oContact.InternetCodepage;
            try
            {
                // Without a matching EdbMailbox, nothing is read and the contact is left as it
                // was.
                EdbMailbox objMailboxData = m_appVariables.hshMailbox[p_strMailboxId] as EdbMailbox;
                if (objMailboxData != null)
                {
                    // Skips the six-byte prefix, then reads the entry count that limits the loop.
                    ms.Position = ms.Position + 6;
                    pc = reader.ReadUInt16();

                    // The loop stops at the declared count or as soon as fewer than 8 bytes
                    // remain, so a truncated blob ends parsing quietly instead of reading a
                    // partial entry.
                    while (pc > 0 && reader.BaseStream.Length - reader.BaseStream.Position >= 8)
                    {
                        type = reader.ReadUInt16();
                        tag = reader.ReadUInt16();
                        // j is the entry's 32-bit slot, used as an inline value for small types
                        // and as an offset into the blob for dates and strings.
                        j = reader.ReadUInt32();
                        pc--;

                        // Types 0x1818 and 0x0808 keep their value inline in the slot, so no
                        // further read is needed.
                        if (type == 0x1818 || type == 0x808)
                        {
                            uint32Value = j;
                        }
                        else if (type == 0x3838)
                        {
                            // For dates, the current position is saved in k so the header walk can
                            // resume at the next entry after jumping to the value.
                            k = (UInt16)reader.BaseStream.Position;
                            datetimeValue = DateTime.MinValue;
                            // The value sits one byte past the offset, after a marker byte, and
                            // needs 8 bytes for a FILETIME. If fewer remain, or the conversion
                            // fails, the date stays MinValue.
                            reader.BaseStream.Position = j + 1;
                            if (reader.BaseStream.Length - reader.BaseStream.Position >= 8)
                            {
                                uint64Value = reader.ReadUInt64();
                                try
                                {
                                    datetimeValue = DateTime.FromFileTime((long)uint64Value);
                                }
                                catch (Exception) { }
                            }
                            reader.BaseStream.Position = k;
                        }
                        else if (type == 0xC8C8)
                        {
                            // The string helpers read from the raw array at offset j and do not
                            // move the reader, so the header walk continues at the next 8-byte
                            // entry.
                            m_appVariables.m_objHelper.ReadMultivaluedData_2013(p_btData, ref j, out strPlainSring);
                        }
                        else if (type == 0x4848)
                        {
                            // Strings are decoded with the contact's current code page, so a
                            // 0x3FDE entry only affects the string entries that come after it.
                            m_appVariables.m_objHelper.ReadRecord(p_btData, ref j, m_oContact.InternetCodepage, out strPlainSring);
                        }
                        else if (type == 0x5050)
                        {
                            m_appVariables.m_objHelper.ReadRecord(p_btData, ref j, m_oContact.InternetCodepage, out strPlainSring);
                        }
                        // Renames the tag through the mailbox's mapping, which is keyed and valued
                        // by decimal text. A bad mapped value is ignored and the original tag is
                        // kept.
                        if (objMailboxData.m_extendedPropertyNameMapping != null &&
                            objMailboxData.m_extendedPropertyNameMapping.ContainsKey(tag.ToString()))
                        {
                            try
                            {
                                string NewTag = objMailboxData.m_extendedPropertyNameMapping[tag.ToString()] as string;
                                if (!string.IsNullOrEmpty(NewTag))
                                {
                                    tag = Convert.ToUInt16(NewTag);
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                        // Values not set by this entry's type branch carry over from the previous
                        // entry, so each case uses whatever its type branch last stored.
                        switch (tag)
                        {
                            case 0x80D8:
                                m_oContact.InternetFreeBusyAddress = strPlainSring;
                                break;

                            // 0x817E sets both company fields only when Companies is still empty,
                            // while 0x3a16 always overwrites them.
                            case 0x817E:
                                if (string.IsNullOrEmpty(m_oContact.Companies))
                                {
                                    m_oContact.Companies = strPlainSring;
                                    m_oContact.CompanyName = strPlainSring;
                                }
                                break;

                            case 0x3a16:
                                m_oContact.Companies = strPlainSring;
                                m_oContact.CompanyName = strPlainSring;
                                break;

                            case 0x8152:
                                m_oContact.BillingInformation = strPlainSring;
                                break;

                            case 0x817D:
                                m_oContact.Mileage = strPlainSring;
                                break;

                            case 0x3001:
                                m_oContact.FullName = strPlainSring;
                                break;

                            case 0x3a08:
                                m_oContact.BusinessTelephoneNumber = strPlainSring;
                                break;

                            case 0x3a1b:
                                m_oContact.Business2TelephoneNumber = strPlainSring;
                                break;

                            case 0x3a09:
                                m_oContact.HomeTelephoneNumber = strPlainSring;
                                break;

                            case 0x3a2f:
                                m_oContact.Home2TelephoneNumber = strPlainSring;
                                break;

                            case 0x3a11:
                                m_oContact.LastName = strPlainSring;
                                break;

                            case 0x3a17:
                                m_oContact.JobTitle = strPlainSring;
                                break;

                            case 0x3a18:
                                m_oContact.Department = strPlainSring;
                                break;

                            case 0x3a0d:
                                m_oContact.Location = strPlainSring;
                                break;

                            case 0x3a19:
                                m_oContact.OfficeLocation = strPlainSring;
                                break;

                            case 0x3a1a:
                                m_oContact.PrimaryTelephoneNumber = strPlainSring;
                                break;

                            case 0x3a1c:
                                m_oContact.MobileTelephoneNumber = strPlainSring;
                                break;

                            case 0x3a30:
                                m_oContact.AssistantName = strPlainSring;
                                break;

                            case 0x3a44:
                                m_oContact.MiddleName = strPlainSring;
                                break;

                            case 0x3a4e:
                                m_oContact.ManagerName = strPlainSring;
                                break;

                            case 0x3a59:
                                m_oContact.HomeAddressCity = strPlainSring;
                                break;

                            case 0x3a5a:
                                m_oContact.HomeAddressCountry = strPlainSring;
                                break;

                            case 0x3a5b:
                                m_oContact.HomeAddressPostalCode = strPlainSring;
                                break;

                            case 0x3a5c:
                                m_oContact.HomeAddressState = strPlainSring;
                                break;

                            case 0x3a5d:
                                m_oContact.HomeAddressStreet = strPlainSring;
                                break;

                            case 0x3a5e:
                                m_oContact.HomeAddressPostOfficeBox = strPlainSring;
                                break;

                            case 0x3a5f:
                                m_oContact.OtherAddressCity = strPlainSring;
                                break;

                            case 0x3a60:
                                m_oContact.OtherAddressCountry = strPlainSring;
                                break;

                            case 0x3a61:
                                m_oContact.OtherAddressPostalCode = strPlainSring;
                                break;

                            case 0x3a62:
                                m_oContact.OtherAddressState = strPlainSring;
                                break;

                            case 0x3a63:
                                m_oContact.OtherAddressStreet = strPlainSring;
                                break;

                            case 0x3a64:
                                m_oContact.OtherAddressPostOfficeBox = strPlainSring;
                                break;

                            case 0x8080:
                                m_oContact.Email1DisplayName = strPlainSring;
                                break;

                            case 0x8083:
                                m_oContact.Email1Address = strPlainSring;
                                break;

                            case 0x8082:
                                m_oContact.Email1AddressType = strPlainSring;
                                break;

                            case 0x8093:
                                m_oContact.Email2Address = strPlainSring;
                                break;

                            case 0x8092:
                                m_oContact.Email2AddressType = strPlainSring;
                                break;

                            case 0x8090:
                                m_oContact.Email2DisplayName = strPlainSring;
                                break;

                            case 0x80a3:
                                m_oContact.Email3Address = strPlainSring;
                                break;

                            case 0x80a2:
                                m_oContact.Email3AddressType = strPlainSring;
                                break;

                            case 0x80a0:
                                m_oContact.Email3DisplayName = strPlainSring;
                                break;

                            case 0x8005:
                                m_oContact.FileAs = strPlainSring;
                                break;

                            case 0x8062:
                                m_oContact.IMAddress = strPlainSring;
                                break;

                            case 0x8046:
                                m_oContact.BusinessAddressCity = strPlainSring;
                                break;


                            case 0x8045:
                                m_oContact.BusinessAddressStreet = strPlainSring;
                                break;


                            case 0x8047:
                                m_oContact.BusinessAddressState = strPlainSring;
                                break;

                            case 0x8049:
                                m_oContact.BusinessAddressCountry = strPlainSring;
                                break;
                            case 0x8048:
                                m_oContact.BusinessAddressPostalCode = strPlainSring;
                                break;

                            case 0x3a02:
                                m_oContact.CallbackTelephoneNumber = strPlainSring;
                                break;

                            case 0x3a06:
                                m_oContact.FirstName = strPlainSring;
                                break;

                            case 0x3a1d:
                                m_oContact.RadioTelephoneNumber = strPlainSring;
                                break;

                            case 0x3a1e:
                                m_oContact.CarTelephoneNumber = strPlainSring;
                                break;

                            case 0x3a1f:
                                m_oContact.OtherTelephoneNumber = strPlainSring;
                                break;

                            case 0x3a21:
                                m_oContact.PagerNumber = strPlainSring;
                                break;

                            case 0x3a24:
                                m_oContact.BusinessFaxNumber = strPlainSring;
                                break;

                            case 0x3a23:
                                m_oContact.OtherFaxNumber = strPlainSring;
                                break;

                            case 0x3a25:
                                m_oContact.HomeFaxNumber = strPlainSring;
                                break;

                            case 0x3a2c:
                                m_oContact.TelexNumber = strPlainSring;
                                break;

                            case 0x3a2e:
                                m_oContact.AssistantTelephoneNumber = strPlainSring;
                                break;

                            case 0x3a4b:
                                m_oContact.TTYTDDTelephoneNumber = strPlainSring;
                                break;

                            case 0x3a57:
                                m_oContact.CompanyMainTelephoneNumber = strPlainSring;
                                break;

                            case 0x3a46:
                                m_oContact.Profession = strPlainSring;
                                break;

                            case 0x3a48:
                                m_oContact.Spouse = strPlainSring;
                                break;

                            case 0x3a50:
                                // PersonalHomePage and Hobby keep the first value found.
                                if (string.IsNullOrEmpty(m_oContact.PersonalHomePage))
                                {
                                    m_oContact.PersonalHomePage = strPlainSring;
                                }
                                break;
                            case 0x3a51:
                                m_oContact.WebPage = strPlainSring;
                                break;
                            case 0x3a43:
                                if (string.IsNullOrEmpty(m_oContact.Hobby))
                                {
                                    m_oContact.Hobby = strPlainSring;
                                }
                                break;


                            case 0x0C1A:
                                m_oContact.SenderName = strPlainSring;
                                break;

                            case 0x0C1F:
                                m_oContact.SenderEmailAddress = strPlainSring;
                                break;

                            case 0x0C1E:
                                m_oContact.SenderEmailType = strPlainSring;
                                break;

                            case 0x3a05:
                                m_oContact.Suffix = strPlainSring;
                                break;

                            case 0x3a0a:
                                m_oContact.Initials = strPlainSring;
                                break;

                            case 0x3a41:
                                // Anniversary and Birthday take the most recent date decoded,
                                // which is MinValue if the date could not be read.
                                m_oContact.Anniversary = datetimeValue;
                                break;

                            case 0x3a42:
                                m_oContact.Birthday = datetimeValue;
                                break;

                            case 0x3a45:
                                m_oContact.Title = strPlainSring;
                                break;

                            case 0x3a4f:
                                m_oContact.NickName = strPlainSring;
                                break;

                            case 0x8015:
                                // Compares the entry's slot with 1; for inline types this is the
                                // stored flag value, so any other value, including 0, clears
                                // HasPicture.
                                if (j == 1)
                                {
                                    m_oContact.HasPicture = true;
                                }
                                else
                                {
                                    m_oContact.HasPicture = false;
                                }
                             break;

                            case 0x0037:
                                // Re-reads the offset from the 4 bytes just before the current
                                // position, which is this entry's slot, because the string helper
                                // may have moved j. The subject is then decoded as UTF-8
                                // regardless of the contact's code page.
                                j = BitConverter.ToUInt32(p_btData, (int)reader.BaseStream.Position - 4);
                                m_appVariables.m_objHelper.ReadRecord(p_btData, ref j, Encoding.UTF8.CodePage, out strPlainSring);
                                m_oContact.Subject = strPlainSring;
                                break;
                            case 0x0E1D:
                                // 0x0E1D is used only when no subject has been set, while 0x0037
                                // always overwrites, so 0x0037 wins whenever both are present.
                                if (string.IsNullOrEmpty(m_oContact.Subject))
                                {
                                    j = BitConverter.ToUInt32(p_btData, (int)reader.BaseStream.Position - 4);
                                    m_appVariables.m_objHelper.ReadRecord(p_btData, ref j, Encoding.UTF8.CodePage, out strPlainSring);
                                    m_oContact.Subject = strPlainSring;
                                }
                                break;
                            case 0x3FDE:
                                // The code page comes from the inline value and updates both the
                                // out parameter and the contact, so later string entries are
                                // decoded with it.
                                p_PidTagInternetCodepage = (int)uint32Value;
                                m_oContact.InternetCodepage = p_PidTagInternetCodepage;
                                break;
                            case 0x0E06:
                                // Blob dates only fill in ReceivedTime and SentOn when they are
                                // still MinValue, so values that are already set are kept.
                                if (m_oContact.ReceivedTime == DateTime.MinValue)
                                {
                                    m_oContact.ReceivedTime = datetimeValue;
                                }
                                break;
                            case 0x0039:
                                if (m_oContact.SentOn == DateTime.MinValue)
                                {
                                    m_oContact.SentOn = datetimeValue;
                                }
                                break;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return f_bRetVal;
        }
    }
}
