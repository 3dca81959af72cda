/*
 * Turns one EDB message-table row, given as a map from column name to an ArrayList of values, into
 * the distribution-list object m_oDistList. It also decodes binary property blobs into fields of
 * m_oDistList or m_oContact. SetMessageTableFields_2013_DISTLIST reads the code page and body type
 * first and then parses the property blobs. After that it walks every column to set dates, flags,
 * the body and the attachments, and writes to m_attachOffsetList as it goes.
 * SetProperties_2016_DISTLIST handles a compact blob layout in which a header of type and index
 * pairs is followed by the values in sequence. SetProperties_2013 handles a layout of fixed 8-byte
 * entries, each pointing to its value by offset, and fills m_oContact. Both parsers rely on
 * m_appVariables.hshMailbox holding the mailbox and on the target object already existing.
 */
using TORTEZA;
using TORTEZA.DalvoNix;
using EdbEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace PrinoVex.Recovery.Edb
{
    public partial class EdbContact
    {
        /// <summary>
        /// Builds a new m_oDistList from the row's columns and returns true once the column loop
        /// has finished. Exceptions inside a single column are logged and that column is skipped.
        /// An exception outside the per-column handler is logged and leaves the result false;
        /// examples are a missing CodePage or BodyType key, or a blob too short to test.
        /// </summary>
        private bool SetMessageTableFields_2013_DISTLIST(ref Dictionary<string, ArrayList> p_dictColVal, string p_strMailBoxID)

        {
            bool bReturn = false;
            // Collects the list id and folder id from the MessageId and FolderId columns, and is
            // attached to m_oDistList after the loop.
            DistributionListID objItemID = new DistributionListID();
            FolderID objFolderID = new FolderID();
            // Code page taken from the CodePage column and used to decode plain, uncompressed
            // bodies. It falls back to 1252 when the column can't be parsed.
            int p_PidTagInternetCodepage = 1252;
            // Code page used when decoding LZFU bodies. It starts as the column value but is
            // overwritten by the PropertyBlob parser's out value.
            int nCodePage = 1252;
            // Body format defaults to 3 when the BodyType column can't be parsed.
            int p_BodyType = 3;
            byte[] tempBytes = null;
            try
            {
                // m_oDistList must exist before the blob parsers run, because
                // SetProperties_2016_DISTLIST reads and writes its InternetCodepage.
                m_oDistList = new DistListItem();
                m_oDistList.m_objIPMClassType = IPMClassType.ContactList;
                // Uses the indexer rather than ContainsKey, so this column must be present in the
                // row; otherwise KeyNotFoundException ends the method through the outer catch.
                ArrayList arrVal = p_dictColVal["CodePage"];
                if (arrVal != null)
                {
                    try
                    {
                        // A non-numeric value throws FormatException, and an empty list throws on
                        // arrVal[0]; both are caught and the code page reverts to 1252.
                        p_PidTagInternetCodepage = Convert.ToInt32(arrVal[0].ToString());
                    }
                    catch (Exception)
                    {
                        p_PidTagInternetCodepage = 1252;
                    }
                    // Stores the code page on the list and also seeds nCodePage, which the blob
                    // parsers below may replace.
                    m_oDistList.InternetCodepage = p_PidTagInternetCodepage;
                    nCodePage = p_PidTagInternetCodepage;
                }

                arrVal = p_dictColVal["BodyType"];
                if (arrVal != null)
                {
                    try
                    {
                        // Values above 3 are clamped, so 7 becomes 3; values of 3 or below are
                        // kept as read.
                        p_BodyType = Convert.ToInt32(arrVal[0].ToString());
                        if (p_BodyType > 3)
                            p_BodyType = 3;
                    }
                    catch (Exception)
                    {
                        p_BodyType = 3;
                    }
                    m_oDistList.BodyFormat = p_BodyType;
                }

                #region Property Blob
                // Unlike CodePage and BodyType, the blob columns are optional and are checked with
                // ContainsKey first.
                if (p_dictColVal.ContainsKey("PropertyBlob"))
                {
                    arrVal = p_dictColVal["PropertyBlob"];
                    if (arrVal[0] != null)
                    {
                        // A byte[] converts to the string "System.Byte[]", so this comparison
                        // tells a raw byte array apart from a hex string, which is converted
                        // through HexStringToByteArray.
                        if (arrVal[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                            tempBytes = (byte[])arrVal[0];
                        else
                            tempBytes = m_appVariables.m_objHelper.HexStringToByteArray(arrVal[0].ToString());
                    }
                    // A sixth byte of 0x04 selects the 2016 layout and any other value selects the
                    // 2013 one. The parser's out value replaces nCodePage for the body decoding
                    // below. A blob shorter than six bytes throws here and reaches the outer
                    // catch.
                    if (tempBytes != null && tempBytes[5] == 0x04)
                        SetProperties_2016_DISTLIST(ref tempBytes, p_strMailBoxID, out nCodePage);
                    else if (tempBytes != null)
                        SetProperties_2013_DISTLIST(ref tempBytes, p_strMailBoxID, out nCodePage);
                }
                if (p_dictColVal.ContainsKey("OffPagePropertyBlob"))
                {
                    arrVal = p_dictColVal["OffPagePropertyBlob"];
                    if (arrVal[0] != null)
                    {
                        if (arrVal[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                            tempBytes = (byte[])arrVal[0];
                        else
                            tempBytes = m_appVariables.m_objHelper.HexStringToByteArray(arrVal[0].ToString());
                    }
                    // A separate variable receives the code page here, so parsing the off-page
                    // blob never changes nCodePage.
                    int n_nCodePage = 0;
                    if (tempBytes != null && tempBytes[5] == 0x04)
                        SetProperties_2016_DISTLIST(ref tempBytes, p_strMailBoxID, out n_nCodePage);
                    else if (tempBytes != null)
                        SetProperties_2013_DISTLIST(ref tempBytes, p_strMailBoxID, out n_nCodePage);
                }
                #endregion
                // The loop runs after the blobs are parsed. Column values such as DateSent and
                // DateReceived therefore overwrite anything the blob parsers set for the same
                // fields.
                foreach (string columnName in p_dictColVal.Keys)
                {

                    ArrayList colVal = p_dictColVal[columnName];
                    // Each column has its own handler, so a bad value such as an unparseable date
                    // is logged and the remaining columns are still processed.
                    try
                    {
                        switch (columnName)
                        {
                            #region processing
                            // Null entries, the literal text NULL in any case, and empty strings
                            // are skipped. Any other text goes to DateTime.Parse, which parses by
                            // the current culture.
                            case "DateSent":
                                if (colVal != null && colVal.Count > 0)
                                    if (colVal[0] != null && colVal[0].ToString().ToUpper() != "NULL" && !string.IsNullOrEmpty(colVal[0].ToString()))
                                        m_oDistList.SentOn = DateTime.Parse(colVal[0].ToString());

                                break;

                            case "DateReceived":
                                if (colVal != null && colVal.Count > 0)
                                    if (colVal[0] != null && colVal[0].ToString().ToUpper() != "NULL" && !string.IsNullOrEmpty(colVal[0].ToString()))
                                        m_oDistList.ReceivedTime = DateTime.Parse(colVal[0].ToString());
                                break;
                            // Only the text "true", in any case, marks the list as read. Any other
                            // non-empty value, such as "false" or "1", sets UnRead to true.
                            case "IsRead":
                                if (colVal != null && colVal.Count > 0)
                                    if (colVal[0] != null && colVal[0].ToString().ToUpper() != "NULL" && !string.IsNullOrEmpty(colVal[0].ToString()))
                                    {
                                        if (colVal[0].ToString().ToLower().Equals("true"))
                                            m_oDistList.UnRead = false;
                                        else
                                            m_oDistList.UnRead = true;
                                    }
                                break;
                            // The column value only gates this step; the stored id is always
                            // m_messageID, not the column's content.
                            case "MessageId":
                                if (colVal != null && colVal.Count > 0)
                                    if (colVal[0] != null && colVal[0].ToString().ToUpper() != "NULL" && !string.IsNullOrEmpty(colVal[0].ToString()))
                                    {
                                        objItemID.strDistributionListID = m_messageID;
                                    }
                                break;
                            // The folder id string is wrapped in objFolderID and linked into
                            // objItemID. It reaches m_oDistList when DistList_ID is assigned after
                            // the loop.
                            case "FolderId":
                                if (colVal != null && colVal.Count > 0)
                                    if (colVal[0] != null && colVal[0].ToString().ToUpper() != "NULL" && !string.IsNullOrEmpty(colVal[0].ToString()))
                                    {
                                        objFolderID.m_strFolderID = colVal[0].ToString();
                                        objItemID.m_objFolderID = objFolderID;
                                    }
                                break;
                            // Int32.Parse throws on non-numeric text or on values outside the
                            // Int32 range, and the per-column handler then leaves Size unset.
                            case "Size":
                                if (colVal != null && colVal.Count > 0)
                                    if (colVal[0] != null && colVal[0].ToString().ToUpper() != "NULL" && !string.IsNullOrEmpty(colVal[0].ToString()))
                                        m_oDistList.Size = Int32.Parse(colVal[0].ToString());
                                break;
                            case "Importance":
                                if (colVal != null && colVal.Count > 0)
                                    if (colVal[0] != null && colVal[0].ToString().ToUpper() != "NULL" && !string.IsNullOrEmpty(colVal[0].ToString()))
                                        m_oDistList.Importance = Int32.Parse(colVal[0].ToString());
                                break;
                            case "MessageClass":
                                if (colVal != null && colVal.Count > 0)
                                    if (colVal[0] != null && colVal[0].ToString().ToUpper() != "NULL" && !string.IsNullOrEmpty(colVal[0].ToString()))
                                        m_oDistList.MessageClass = colVal[0].ToString();
                                break;
                            // Content and NativeBody share one decoder and write to the same body
                            // field. When both columns are present, the one enumerated later wins.
                            case "Content":
                            case "NativeBody":
                                if (colVal == null || colVal.Count == 0 || colVal[0] == null || colVal[0].ToString().ToUpper() == "NULL" || string.IsNullOrEmpty(colVal[0].ToString()))
                                    break;
                                string strText = "";
                                // Cleared so that bytes left over from the property blobs are
                                // never treated as the body.
                                tempBytes = null;
                                if (colVal[0] != null)
                                {
                                    if (colVal[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                                        tempBytes = (byte[])colVal[0];
                                    else
                                        tempBytes = m_appVariables.m_objHelper.HexStringToByteArray(colVal[0].ToString());
                                    if (tempBytes != null)
                                    {
                                        // LZFU version 2 data is tested first and decoded with
                                        // nCodePage, which may come from the property blob rather
                                        // than the CodePage column.
                                        if (m_appVariables.m_objHelper.isLzfuDecoderVersion2Data(tempBytes))
                                        {
                                            m_appVariables.m_objHelper.LzfuDecoderVersion2(tempBytes, nCodePage, out strText);
                                        }
                                        else
                                        {
                                            // A first byte of 0x18 marks data for
                                            // DecompressWin2k3. Its output is kept as a hex
                                            // string, so the bytes 0x41 0x42 become "4142".
                                            if (tempBytes[0] == 0x18)
                                            {
                                                byte[] tempAllBytes = null;
                                                m_appVariables.m_objHelper.DecompressWin2k3(ref tempBytes, out tempAllBytes);
                                                if (tempAllBytes != null)
                                                    strText = BitConverter.ToString(tempAllBytes).Replace("-", "");
                                            }
                                            else
                                            {
                                                // Plain bytes are decoded with the CodePage column's
                                                // value, not nCodePage. An unsupported code page
                                                // makes GetEncoding throw, the per-column handler
                                                // catches it, and the body stays unset.
                                                Encoding encod = Encoding.GetEncoding(p_PidTagInternetCodepage);
                                                if (encod != null)
                                                    strText = encod.GetString(tempBytes);
                                            }
                                        }
                                    }
                                }
                                // Text and RTF formats get their own fields. Every other
                                // BodyFormat value, including the default of 3, stores the text in
                                // HTMLBody.
                                switch (m_oDistList.BodyFormat)
                                {
                                    case (Int32)MessageType.Text:
                                        m_oDistList.Body = strText;
                                        break;
                                    case (Int32)MessageType.RTF:
                                        m_oDistList.RTFBody = strText;
                                        break;
                                    default:
                                        m_oDistList.HTMLBody = strText;
                                        break;
                                }
                                break;
                            case "SubobjectsBlob":
                                if (colVal == null || colVal.Count == 0 || colVal[0] == null || colVal[0].ToString().ToUpper() == "NULL" || string.IsNullOrEmpty(colVal[0].ToString()))
                                    break;
                                // Locals are declared outside the try so that the finally block
                                // can clear them.
                                ArrayList attachmentIds = null;
                                string[] aryAttchmentIds = null;
                                Attachment objAttachment = null;
                                try
                                {
                                    // Reads the same list as colVal, whose first value has already
                                    // been checked above.
                                    attachmentIds = p_dictColVal["SubobjectsBlob"];
                                    if (attachmentIds[0] != null)
                                    {
                                        string tempSubobjectBlob = string.Empty;
                                        // GetAttachmentIds_2013 takes a hex string, so a raw
                                        // byte[] is converted first, with BitConverter's dashes
                                        // removed.
                                        if (attachmentIds[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                                            tempSubobjectBlob = BitConverter.ToString((byte[])attachmentIds[0]).Replace("-", "");
                                        else
                                            tempSubobjectBlob = attachmentIds[0].ToString();

                                        aryAttchmentIds = null;
                                        if (!string.IsNullOrEmpty(tempSubobjectBlob))
                                            EdbAttachment.GetAttachmentIds_2013(tempSubobjectBlob, out aryAttchmentIds, m_appVariables);

                                        // When ids are found, both lists are recreated. Any
                                        // attachments or offsets recorded earlier on this object
                                        // are replaced.
                                        if (aryAttchmentIds != null)
                                        {
                                            m_oDistList.Attachments = new ArrayList();
                                            m_attachOffsetList = new ArrayList();
                                            for (int count = 0; count < aryAttchmentIds.Length; count++)
                                            {
                                                objAttachment = null;
                                                // Every attachment of the mailbox shares one key, so
                                                // mailbox "MBX1" gives "Attachment_MBX1" for each
                                                // id.
                                                string strUniqueKey = "Attachment_" + p_strMailBoxID;
                                                EdbAttachment.GetAttachment_2013(aryAttchmentIds[count], p_strMailBoxID, false, strUniqueKey, out objAttachment, m_appVariables);
                                                if (objAttachment != null)
                                                {
                                                    bool bempty = false;
                                                    // An attachment counts as empty only when all five
                                                    // checks hold: no data, no file name, no extension,
                                                    // zero size and not embedded. Such attachments are
                                                    // dropped.
                                                    if (objAttachment.AsArray == null && string.IsNullOrEmpty(objAttachment.FileName) && string.IsNullOrEmpty(objAttachment.Extension) && objAttachment.FileSize == 0 && !objAttachment.IsEmbeded)
                                                        bempty = true;
                                                    if (!bempty)
                                                    {
                                                        // The AttachmentID carries only the subobject id,
                                                        // with the four other parts set to empty strings.
                                                        objAttachment.Attachment_ID = new AttachmentID("", "", "", "", aryAttchmentIds[count]);
                                                        m_oDistList.Attachments.Add(objAttachment);
                                                        // Each kept attachment gets a matching offset entry
                                                        // built from the shared key, its id, the message id
                                                        // and its file name. The two lists therefore stay in
                                                        // step.
                                                        AttachmentOffset objAttachOffset = new AttachmentOffset(strUniqueKey, aryAttchmentIds[count], m_messageID, objAttachment.FileName);
                                                        m_attachOffsetList.Add(objAttachOffset);
                                                    }
                                                }
                                                else
                                                {
                                                    // A null attachment is logged and the loop continues
                                                    // with the next id.
                                                    ObjectHolder.m_objLogFile.Info("Attachment object null");
                                                }
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A failure here stops the remaining attachments, but those
                                    // already added stay on the list.
                                    ObjectHolder.m_objLogFile.Error(ex.Message);
                                    ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                                }
                                finally
                                {
                                    // Clears the locals whether or not the attachment step failed.
                                    attachmentIds = null;
                                    aryAttchmentIds = null;
                                    objAttachment = null;
                                }
                                break;
                                #endregion
                        }
                    }
                    catch (Exception ex)
                    {
                        ObjectHolder.m_objLogFile.Error(ex.Message);
                        ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                    }
                }
                // Assigned even when the MessageId or FolderId columns were missing, in which case
                // objItemID keeps its constructor defaults.
                m_oDistList.DistList_ID = objItemID;
                bReturn = true;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return bReturn;
        }
        /// <summary>
        /// Parses the compact blob layout, which has a 6-byte header, a UInt16 count and then count
        /// entries of 3 bytes, each a type byte followed by a UInt16 property index. After these
        /// entries the values follow one after another in the same order, and each is read by type
        /// and stored on m_oDistList according to its index. The out code page starts as the list's
        /// current one and changes only when the 0x3FDE index is seen.
        /// </summary>
        private bool SetProperties_2016_DISTLIST(ref byte[] p_btData, string p_strMailBoxID, out int f_PidTagInternetCodepage)
        {
            bool bReturn = false;
            MemoryStream ms = new MemoryStream(p_btData);
            BinaryReader reader = new BinaryReader(ms);

            UInt16 PropCount = 0;
            UInt32 PropIndOff = 0;
            UInt16 PropCntrIndex = 0;
            Int32 PropType = 0;
            UInt32 PropOffset = 0;
            UInt64 FileTime = 0;
            UInt16 DateOffsetIndex = 0;
            DateTime myDateTime = DateTime.MinValue;
            string strText = "";
            ArrayList arrList = null;
            byte[] buffer = null;
            // Maps each property index to its type. A repeated index makes Add throw, and the
            // outer catch then ends parsing of the whole blob.
            Dictionary<UInt16, int> dicPropTags = new Dictionary<UInt16, int>();
            // Set before the try so that the out parameter has a value even when the mailbox is
            // missing or parsing fails.
            f_PidTagInternetCodepage = m_oDistList.InternetCodepage;
            try
            {
                // When the lookup does not yield an EdbMailbox, nothing is parsed and m_oDistList
                // stays as it was.
                EdbMailbox objMailbox = m_appVariables.hshMailbox[p_strMailBoxID] as EdbMailbox;
                if (objMailbox != null)
                {
                    // The first 6 bytes are skipped, so the count is read from offsets 6 and 7.
                    ms.Position = ms.Position + 6;
                    PropCount = reader.ReadUInt16();
                    // Each entry takes 3 bytes. With a count of 2, the entries fill offsets 8 to
                    // 13 and the first value starts at offset 14.
                    while (PropCount > 0)
                    {
                        PropType = reader.ReadByte();
                        PropCntrIndex = reader.ReadUInt16();
                        dicPropTags.Add(PropCntrIndex, PropType);
                        PropCount--;
                    }
                    // Values are read in the dictionary's enumeration order, so the reader
                    // position must advance by exactly one value per entry for the ones after it
                    // to line up.
                    foreach (KeyValuePair<UInt16, int> pair in dicPropTags)
                    {
                        PropType = pair.Value;
                        PropCntrIndex = pair.Key;
                        // Records where this value starts, for the helpers that read from the
                        // whole array by offset.
                        PropIndOff = (UInt16)reader.BaseStream.Position;
                        // Type 0x08 holds a one-byte value inline.
                        if (PropType == 0x08)
                        {
                            PropOffset = reader.ReadByte();
                        }
                        else if (PropType == 0x18)
                        {
                            // Type 0x18 carries a subtype byte: 0x19 is followed by one byte, 0x1A
                            // by a UInt16, and 0x1B by 4 bytes that are skipped without updating
                            // PropOffset.
                            Int32 nType = reader.ReadByte();
                            if (nType == 0x19)
                                PropOffset = reader.ReadByte();
                            else if (nType == 0x1A)
                                PropOffset = reader.ReadUInt16();
                            else if (nType == 0x1B)
                                reader.ReadBytes(4);
                        }
                        else if (PropCntrIndex == 0x80CE || PropCntrIndex == 0x80DC || PropCntrIndex == 0x815B)
                        {
                            // These three indexes are read as raw records and kept as hex strings.
                            // The test follows the 0x08 and 0x18 type checks, so values of those
                            // types still go through the inline branches.
                            buffer = null;
                            m_appVariables.m_objHelper.ReadRecord(p_btData, ref PropIndOff, out buffer);
                            // The helper advances PropIndOff by reference, and the reader is moved
                            // to match so that the next value starts in the right place.
                            reader.BaseStream.Position = PropIndOff;
                            if (buffer != null)
                                strText = BitConverter.ToString(buffer).Replace("-", "");
                        }
                        else if (PropType == 0x38)
                        {
                            DateOffsetIndex = (UInt16)reader.BaseStream.Position;
                            myDateTime = DateTime.MinValue;
                            // A marker byte chooses the date encoding.
                            PropOffset = reader.ReadByte();
                            // At least 4 bytes must remain. A 0x38 marker with only 4 to 7 bytes
                            // left makes ReadUInt64 throw, which the empty catch swallows, and the
                            // date stays MinValue.
                            if (reader.BaseStream.Length - reader.BaseStream.Position >= 4)
                            {
                                try
                                {
                                    if (PropOffset == 0x38)
                                    {
                                        // With a 0x38 marker, an 8-byte FILETIME follows.
                                        // FromFileTime returns local time.
                                        FileTime = reader.ReadUInt64();
                                        myDateTime = DateTime.FromFileTime((Int64)FileTime);
                                    }
                                    else
                                    {
                                        // Any other marker means a 4-byte count of minutes since
                                        // 1601-01-01. For example, 1440 gives 1601-01-02; because
                                        // the Kind is unspecified, ToLocalTime treats that as UTC
                                        // before converting.
                                        FileTime = reader.ReadUInt32();
                                        DateTime initDate = new DateTime(1601, 1, 1);
                                        initDate = initDate.AddMinutes(FileTime);
                                        myDateTime = initDate.ToLocalTime();
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                        else if (PropType == 0xC8)
                        {
                            // Multi-valued data is flattened into one string by the helper, and
                            // the reader is moved past it.
                            m_appVariables.m_objHelper.ReadMultivaluedData_2013(p_btData, ref PropIndOff, out strText);
                            reader.BaseStream.Position = PropIndOff;

                        }
                        else if (PropType == 0x48)
                        {
                            // Types 0x48 and 0x50 are decoded with the list's current code page. A
                            // 0x3FDE entry enumerated earlier therefore changes how later strings
                            // are decoded.
                            m_appVariables.m_objHelper.ReadRecord(p_btData, ref PropIndOff, m_oDistList.InternetCodepage, out strText);
                            reader.BaseStream.Position = PropIndOff;
                        }
                        else if (PropType == 0x50)
                        {
                            m_appVariables.m_objHelper.ReadRecord(p_btData, ref PropIndOff, m_oDistList.InternetCodepage, out strText);
                            reader.BaseStream.Position = PropIndOff;
                        }
                        else if (PropType == 0xD0)
                        {
                            // Member records are collected into arrList. The 0x8054 case stores
                            // them only when at least one was read.
                            m_appVariables.m_objHelper.ReadDistListMembers(p_btData, ref PropIndOff, m_oDistList.InternetCodepage, out arrList);
                            reader.BaseStream.Position = PropIndOff;
                        }
                        else if (PropType == 0x30)
                        {
                            // Type 0x30 occupies one byte, which is skipped. Types not handled by
                            // any branch consume no bytes at all.
                            reader.BaseStream.Position = PropIndOff + 1;
                        }
                        // The index is looked up by its decimal text, so 0x8054 becomes "32852". A
                        // non-empty mapped value replaces the index before the switch, and an
                        // unparseable mapping is ignored, leaving the original index.
                        if (objMailbox.m_extendedPropertyNameMapping != null && objMailbox.m_extendedPropertyNameMapping.ContainsKey(PropCntrIndex.ToString()))
                        {
                            try
                            {
                                string strValue = objMailbox.m_extendedPropertyNameMapping[PropCntrIndex.ToString()] as string;
                                if (!string.IsNullOrEmpty(strValue))
                                    PropCntrIndex = Convert.ToUInt16(strValue);
                            }
                            catch (Exception)
                            {
                            }
                        }
                        // strText, PropOffset, myDateTime and arrList are shared by all entries
                        // and change only in the branch that reads them.
                        switch (PropCntrIndex)
                        {
                            case 0x3FDE:
                                // The value read inline, through the 0x08 or 0x18 branches,
                                // becomes the code page for this list and is returned through the
                                // out parameter.
                                f_PidTagInternetCodepage = (Int32)PropOffset;
                                m_oDistList.InternetCodepage = f_PidTagInternetCodepage;
                                break;
                            // Both 0x8002 and 0x70 write Categories, so whichever is enumerated
                            // later wins.
                            case 0x8002://Categories
                                m_oDistList.Categories = strText;
                                break;
                            case 0x8053:
                                m_oDistList.DLName = strText;
                                break;
                            case 0x8054:
                                if (arrList != null && arrList.Count > 0)
                                {
                                    m_oDistList.MemberCount = arrList.Count;
                                    m_oDistList.Members = arrList;
                                }
                                break;
                            case 0x817E:
                                // 0x817E fills Companies only while it is still empty, but 0x3A16
                                // always overwrites it, so 0x3A16 wins whatever the order.
                                if (string.IsNullOrEmpty(m_oDistList.Companies))
                                    m_oDistList.Companies = strText;
                                break;
                            case 0x3A16:
                                m_oDistList.Companies = strText;
                                break;
                            case 0x8152:
                                m_oDistList.BillingInformation = strText;
                                break;
                            case 0x817D:
                                m_oDistList.Mileage = strText;
                                break;
                            case 0x3A18://Department
                                m_oDistList.Department = strText;
                                break;
                            case 0x3A0D:
                                m_oDistList.Location = strText;
                                break;
                            case 0x8005://FileAs
                                m_oDistList.FileAs = strText;
                                break;
                            case 0x8062:
                                m_oDistList.IMAddress = strText;
                                break;
                            case 0xC1A:
                                m_oDistList.SenderName = strText;
                                break;
                            case 0xC1F:
                                m_oDistList.SenderEmailAddress = strText;
                                break;
                            case 0xC1E:
                                m_oDistList.SenderEmailType = strText;
                                break;
                            case 0x3A45:
                                m_oDistList.Title = strText;
                                break;
                            case 0x70:
                                m_oDistList.Categories = strText;
                                break;
                            case 0x37:
                                // The first non-empty subject from 0x37 or 0xE1D is kept, and
                                // later ones are ignored.
                                if (String.IsNullOrEmpty(m_oDistList.Subject))
                                    m_oDistList.Subject = strText;
                                break;
                            case 0xE1D:
                                if (String.IsNullOrEmpty(m_oDistList.Subject))
                                    m_oDistList.Subject = strText;
                                break;
                            case 0xE06:
                                // Dates from the blob are taken only when the field is still
                                // MinValue. In SetMessageTableFields_2013_DISTLIST, the
                                // DateReceived and DateSent columns later overwrite them anyway.
                                if (DateTime.MinValue == m_oDistList.ReceivedTime)
                                    m_oDistList.ReceivedTime = myDateTime;
                                break;
                            case 0x0039:
                                if (DateTime.MinValue == m_oDistList.SentOn)
                                    m_oDistList.SentOn = myDateTime;
                                break;

                        }
                    }
                }
                // Cleared so the map holds no entries once parsing of this blob is done.
                dicPropTags.Clear();

            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            // The result stays false whether or not parsing succeeds.
            return bReturn;
        }

        /// <summary>
        /// Parses the fixed-entry layout into m_oContact: a 6-byte header, a UInt16 count, and then
        /// 8-byte entries of UInt16 type, UInt16 index and UInt32 inline value or offset.
        /// Variable-length values are read from the byte array at their offset while the reader
        /// stays on the entry table. m_oContact must already exist, because its code page seeds the
        /// out value and drives string decoding.
        /// </summary>
        internal bool SetProperties_2013(ref byte[] p_btData, string p_strMailboxId, out int p_PidTagInternetCodepage)
        {
            bool bReturn = false;
            MemoryStream ms = new MemoryStream(p_btData);
            BinaryReader reader = new BinaryReader(ms);

            UInt16 PropCount = 0;
            UInt32 PropIndOff = 0;
            UInt16 PropCntrIndex = 0;
            UInt16 PropType = 0;
            UInt32 PropOffset = 0;
            UInt64 FileTime = 0;
            UInt16 DateOffsetIndex = 0;
            DateTime myDateTime = DateTime.MinValue;
            string strText = "";
            // The out value starts as the contact's current code page and changes only on the
            // 0x3FDE entry.
            p_PidTagInternetCodepage = m_oContact.InternetCodepage;

            try
            {
                // When the mailbox lookup yields no EdbMailbox, the blob is ignored.
                EdbMailbox objMailbox = m_appVariables.hshMailbox[p_strMailboxId] as EdbMailbox;
                if (objMailbox != null)
                {
                    // The count sits at offsets 6 and 7, so with a count of 3 the entries occupy
                    // offsets 8 to 31.
                    ms.Position = ms.Position + 6;
                    PropCount = reader.ReadUInt16();
                    while (PropCount > 0)
                    {
                        // A truncated table ends parsing early. Entries already applied to
                        // m_oContact stay, and the rest are skipped.
                        if (reader.BaseStream.Length - reader.BaseStream.Position < 8)
                            return bReturn;
                        PropType = reader.ReadUInt16();
                        PropCntrIndex = reader.ReadUInt16();
                        PropIndOff = reader.ReadUInt32();
                        // Keeps the entry's original offset, because the helpers move PropIndOff
                        // by reference and the subject cases must re-read from the start.
                        UInt32 PropEntryOff = PropIndOff;
                        // Doubled type bytes mark a value stored inline in the 4-byte field, which
                        // PropOffset then holds for the code page case.
                        if (PropType == 0x1818 || PropType == 0x0808)
                        {
                            PropOffset = PropIndOff;
                        }
                        else if (PropType == 0x3838)
                        {
                            // Dates are stored elsewhere. The reader jumps past a one-byte marker
                            // to read an 8-byte FILETIME and then returns to the saved table
                            // position, so the next entry is read correctly.
                            DateOffsetIndex = (UInt16)reader.BaseStream.Position;
                            myDateTime = DateTime.MinValue;
                            reader.BaseStream.Position = PropIndOff + 1;
                            // If fewer than 8 bytes follow the marker, the date stays MinValue.
                            if (reader.BaseStream.Length - reader.BaseStream.Position >= 8)
                            {
                                FileTime = reader.ReadUInt64();
                                try
                                {
                                    myDateTime = DateTime.FromFileTime((Int64)FileTime);
                                }
                                catch (Exception)
                                {
                                }
                            }
                            reader.BaseStream.Position = DateOffsetIndex;
                        }
                        else if (PropType == 0xC8C8)
                        {
                            // These helpers read from p_btData at the given offset without moving
                            // the reader, so the entry table continues right after this entry.
                            m_appVariables.m_objHelper.ReadMultivaluedData_2013(p_btData, ref PropIndOff, out strText);
                        }
                        else if (PropType == 0x4848)
                        {
                            // Types 0x4848 and 0x5050 decode with the contact's current code page,
                            // which a 0x3FDE entry earlier in the table may have changed.
                            m_appVariables.m_objHelper.ReadRecord(p_btData, ref PropIndOff, m_oContact.InternetCodepage, out strText);
                        }
                        else if (PropType == 0x5050)
                        {
                            m_appVariables.m_objHelper.ReadRecord(p_btData, ref PropIndOff, m_oContact.InternetCodepage, out strText);
                        }
                        // Same decimal-text remapping as the 2016 parser: a non-empty mapped value
                        // replaces the index before dispatch.
                        if (objMailbox.m_extendedPropertyNameMapping != null && objMailbox.m_extendedPropertyNameMapping.ContainsKey(PropCntrIndex.ToString()))
                        {
                            try
                            {
                                string strValue = objMailbox.m_extendedPropertyNameMapping[PropCntrIndex.ToString()] as string;
                                if (!string.IsNullOrEmpty(strValue))
                                    PropCntrIndex = Convert.ToUInt16(strValue);
                            }
                            catch (Exception)
                            {
                            }
                        }
                        switch (PropCntrIndex)
                        {
                            case 0x80D8:
                                m_oContact.InternetFreeBusyAddress = strText;
                                break;
                            case 0x817E:
                                // 0x817E fills both company fields only while Companies is empty;
                                // 0x3A16 always overwrites both.
                                if (String.IsNullOrEmpty(m_oContact.Companies))
                                {
                                    m_oContact.Companies = strText;
                                    m_oContact.CompanyName = strText;
                                }
                                break;
                            case 0x3A16:
                                m_oContact.Companies = strText;
                                m_oContact.CompanyName = strText;
                                break;
                            case 0x8152:
                                m_oContact.BillingInformation = strText;
                                break;
                            case 0x817D:
                                m_oContact.Mileage = strText;
                                break;
                            case 0x3001://DisplayName
                                m_oContact.FullName = strText;
                                break;
                            case 0x3A08:
                                m_oContact.BusinessTelephoneNumber = strText;
                                break;
                            case 0x3A1B:
                                m_oContact.Business2TelephoneNumber = strText;
                                break;
                            case 0x3A09:
                                m_oContact.HomeTelephoneNumber = strText;
                                break;
                            case 0x3A2F:
                                m_oContact.Home2TelephoneNumber = strText;
                                break;
                            case 0x3A11://Surname
                                m_oContact.LastName = strText;
                                break;
                            case 0x3A17:
                                m_oContact.JobTitle = strText;
                                break;
                            case 0x3A18://Department
                                m_oContact.Department = strText;
                                break;
                            case 0x3A0D:
                                m_oContact.Location = strText;
                                break;
                            case 0x3A19:
                                m_oContact.OfficeLocation = strText;
                                break;
                            case 0x3A1A:
                                m_oContact.PrimaryTelephoneNumber = strText;
                                break;
                            case 0x3A1C:
                                m_oContact.MobileTelephoneNumber = strText;
                                break;
                            case 0x3A30:
                                m_oContact.AssistantName = strText;
                                break;
                            case 0x3A44:
                                m_oContact.MiddleName = strText;
                                break;
                            case 0x3A4E:
                                m_oContact.ManagerName = strText;
                                break;
                            case 0x3A59:
                                m_oContact.HomeAddressCity = strText;
                                break;
                            case 0x3A5A:
                                m_oContact.HomeAddressCountry = strText;
                                break;
                            case 0x3A5B:
                                m_oContact.HomeAddressPostalCode = strText;
                                break;
                            case 0x3A5C:
                                m_oContact.HomeAddressState = strText;
                                break;
                            case 0x3A5D:
                                m_oContact.HomeAddressStreet = strText;
                                break;
                            case 0x3A5E:
                                m_oContact.HomeAddressPostOfficeBox = strText;
                                break;
                            case 0x3A5F:
                                m_oContact.OtherAddressCity = strText;
                                break;
                            case 0x3A60:
                                m_oContact.OtherAddressCountry = strText;
                                break;
                            case 0x3A61:
                                m_oContact.OtherAddressPostalCode = strText;
                                break;
                            case 0x3A62:
                                m_oContact.OtherAddressState = strText;
                                break;
                            case 0x3A63:
                                m_oContact.OtherAddressStreet = strText;
                                break;
                            case 0x3A64:
                                m_oContact.OtherAddressPostOfficeBox = strText;
                                break;
                            case 0x8080:
                                m_oContact.Email1DisplayName = strText;
                                break;
                            case 0x8083:
                                m_oContact.Email1Address = strText;
                                break;
                            case 0x8082:
                                m_oContact.Email1AddressType = strText;
                                break;
                            case 0x8093:
                                m_oContact.Email2Address = strText;
                                break;
                            case 0x8092:
                                m_oContact.Email2AddressType = strText;
                                break;
                            case 0x8090:
                                m_oContact.Email2DisplayName = strText;
                                break;
                            case 0x80A3:
                                m_oContact.Email3Address = strText;
                                break;
                            case 0x80A2:
                                m_oContact.Email3AddressType = strText;
                                break;
                            case 0x80A0:
                                m_oContact.Email3DisplayName = strText;
                                break;
                            case 0x8005://FileAs
                                m_oContact.FileAs = strText;
                                break;
                            case 0x8062:
                                m_oContact.IMAddress = strText;
                                break;
                            case 0x8046:
                                m_oContact.BusinessAddressCity = strText;
                                break;
                            case 0x8045:
                                m_oContact.BusinessAddressStreet = strText;
                                break;
                            case 0x8047:
                                m_oContact.BusinessAddressState = strText;
                                break;
                            case 0x8049:
                                m_oContact.BusinessAddressCountry = strText;
                                break;
                            case 0x8048:
                                m_oContact.BusinessAddressPostalCode = strText;
                                break;
                            case 0x3A02:
                                m_oContact.CallbackTelephoneNumber = strText;
                                break;
                            case 0x3A06://FirstName
                                m_oContact.FirstName = strText;
                                break;
                            case 0x3A1D:
                                m_oContact.RadioTelephoneNumber = strText;
                                break;
                            case 0x3A1E:
                                m_oContact.CarTelephoneNumber = strText;
                                break;
                            case 0x3A1F:
                                m_oContact.OtherTelephoneNumber = strText;
                                break;
                            case 0x3A21:
                                m_oContact.PagerNumber = strText;
                                break;
                            case 0x3A24:
                                m_oContact.BusinessFaxNumber = strText;
                                break;
                            case 0x3A23:
                                m_oContact.OtherFaxNumber = strText;
                                break;
                            case 0x3A25:
                                m_oContact.HomeFaxNumber = strText;
                                break;
                            case 0x3A2C:
                                m_oContact.TelexNumber = strText;
                                break;
                            case 0x3A2E:
                                m_oContact.AssistantTelephoneNumber = strText;
                                break;
                            case 0x3A4B:
                                m_oContact.TTYTDDTelephoneNumber = strText;
                                break;
                            case 0x3A57:
                                m_oContact.CompanyMainTelephoneNumber = strText;
                                break;
                            case 0x3A46:
                                m_oContact.Profession = strText;
                                break;
                            case 0x3A48:
                                m_oContact.Spouse = strText;
                                break;
                            case 0x3A50:
                                // Only the first non-empty value is kept for PersonalHomePage, and
                                // the same applies to Hobby below.
                                if (String.IsNullOrEmpty(m_oContact.PersonalHomePage))
                                    m_oContact.PersonalHomePage = strText;
                                break;
                            case 0x3A51:
                                m_oContact.WebPage = strText;
                                break;
                            case 0x3A43://Hobby
                                if (String.IsNullOrEmpty(m_oContact.Hobby))
                                    m_oContact.Hobby = strText;
                                break;
                            case 0xC1A:
                                m_oContact.SenderName = strText;
                                break;
                            case 0xC1F:
                                m_oContact.SenderEmailAddress = strText;
                                break;
                            case 0xC1E:
                                m_oContact.SenderEmailType = strText;
                                break;
                            case 0x3A05:
                                m_oContact.Suffix = strText;
                                break;
                            case 0x3A0A:
                                m_oContact.Initials = strText;
                                break;
                            case 0x3A41:
                                // Anniversary and Birthday take whatever myDateTime currently
                                // holds, which is set only by a 0x3838 entry.
                                m_oContact.Anniversary = myDateTime;
                                break;
                            case 0x3A42:
                                m_oContact.Birthday = myDateTime;
                                break;
                            case 0x3A45:
                                m_oContact.Title = strText;
                                break;
                            case 0x3A4F://Nickname

                                m_oContact.NickName = strText;
                                break;
                            case 0x8015://HasPicture
                                // Compares PropIndOff, which for inline types still holds the
                                // entry's own value field. It is true only when that value is
                                // exactly 1.
                                if (PropIndOff == 0x01)
                                    m_oContact.HasPicture = true;
                                else
                                    m_oContact.HasPicture = false;

                                break;
                            case 0x37:
                                // The subject is re-read from the entry's original offset as
                                // UTF-8. This replaces any text decoded with the contact's code
                                // page. For example, an entry of type 0x4848 with offset 0x40 is
                                // read twice from 0x40, and the UTF-8 result is kept.
                                PropIndOff = PropEntryOff;
                                m_appVariables.m_objHelper.ReadRecord(p_btData, ref PropIndOff, Encoding.UTF8.CodePage, out strText);
                                m_oContact.Subject = strText;
                                break;
                            case 0xE1D:
                                // 0xE1D supplies the subject only when 0x37 has not already set
                                // one.
                                if (String.IsNullOrEmpty(m_oContact.Subject))
                                {
                                    PropIndOff = PropEntryOff;
                                    m_appVariables.m_objHelper.ReadRecord(p_btData, ref PropIndOff, Encoding.UTF8.CodePage, out strText);
                                    m_oContact.Subject = strText;
                                }
                                break;
                            case 0x3FDE:
                                // The entry's inline value becomes the code page for this contact
                                // and is returned through the out parameter.
                                p_PidTagInternetCodepage = (Int32)PropOffset;
                                m_oContact.InternetCodepage = p_PidTagInternetCodepage;
                                break;
                            case 0xE06:
                                // Blob dates fill ReceivedTime and SentOn only while they are
                                // still MinValue, so earlier values are kept.
                                if (DateTime.MinValue == m_oContact.ReceivedTime)
                                    m_oContact.ReceivedTime = myDateTime;
                                break;
                            case 0x0039:
                                if (DateTime.MinValue == m_oContact.SentOn)
                                    m_oContact.SentOn = myDateTime;
                                break;
                        }
                        // The count drops only after an entry is fully handled, so the loop ends
                        // exactly after the declared number of entries unless the length guard
                        // returns first.
                        PropCount--;
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            // The result stays false whether or not parsing succeeds.
            return bReturn;
        }
    }
}
