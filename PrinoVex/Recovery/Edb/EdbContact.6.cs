/*
 * Turns one contact record, read as columns from a mailbox database table, into a ContactItem, and
 * turns a contact's summary fields into a row of a per-folder DataTable.
 * SetMessageTableFields_2013 takes a map from column name to value list and reads the code page
 * and body type. It then passes the PropertyBlob and OffPagePropertyBlob bytes to a property
 * parser, chosen by the version byte at offset 5. After that it walks the other columns for dates,
 * flags, body text and attachments. SetProperties_2016 reads a typed header, then the values in
 * the same order, and maps property ids onto contact fields. AddItemToGlobalHash stores the
 * summary row in the table kept in hshFidDatatableMap for the contact's folder, and builds that
 * table and its columns the first time the folder is seen.
 */
using System;
using System.IO;
using System.Data;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using PrinoVex.HelperFunctions;
using TORTEZA.DalvoNix;
using CropImages;
using PrinoVex.EWF2Reader;
using VMDKReader;
using DDReader;
using PrinoVex.SearchFunction;
using ExceptionHolder;

namespace PrinoVex.Recovery.Edb
{
    public partial class EdbContact
    {
        #region Functions
        //remove null, carriage return and line feed characters, because they affect normal storing of the data
        [MethodImpl(MethodImplOptions.NoInlining)]
        string Validate(string p_strValidate)
        {
            // Null and empty input both return an empty string, so this method never hands null
            // back to its caller.
            if (null == p_strValidate || "" == p_strValidate)
            {
                return "";
            }
            string strValidate = p_strValidate;
            try
            {
                // Each character is removed everywhere it occurs rather than replaced by a space,
                // so text split only by line breaks runs together: "A\r\nB\0" becomes "AB".
                if (strValidate.Contains("\0"))
                {
                    strValidate = strValidate.Replace("\0", "");
                }
                if (strValidate.Contains("\r"))
                {
                    strValidate = strValidate.Replace("\r", "");
                }
                if (strValidate.Contains("\n"))
                {
                    strValidate = strValidate.Replace("\n", "");
                }
            }
            catch (Exception ex)
            {
                // Replace on a non-null string is not expected to throw; if anything does, the
                // error is logged and the text as cleaned so far is returned.
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return strValidate;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool AddItemToGlobalHash()
        {
            // Returns true only when a row was added to the folder's table.
            bool bResult = false;
            DataTable dtabFolderItems = null;
            //add custom row in original set
            try
            {
                // The map is keyed by the contact's folder id, so all contacts of one folder share
                // one DataTable, and each successful call appends exactly one row to it.
                if (m_appVariables.hshFidDatatableMap.Contains(strFolderId))
                {
                    // The row is added to the stored table instance itself; writing it back under
                    // the same key afterwards keeps the map entry pointing at that table.
                    dtabFolderItems = (DataTable)m_appVariables.hshFidDatatableMap[strFolderId];
                    bResult = SetDatatableValues(ref dtabFolderItems);
                    if (true == bResult)
                    {
                        m_appVariables.hshFidDatatableMap[strFolderId] = dtabFolderItems;
                    }
                }
                else
                {
                    // This is the first contact seen for this folder. The table gets its columns
                    // before any row is built, because SetDatatableValues addresses columns by
                    // name and would throw on a table without them.
                    dtabFolderItems = new DataTable();
                    bResult = InitializeDatatable(ref dtabFolderItems);
                    if (true == bResult)
                    {
                        bResult = SetDatatableValues(ref dtabFolderItems);
                    }
                    // The new table is placed in the map only after both steps succeed. A failure
                    // therefore leaves no empty or column-less table for the next contact of the
                    // same folder to pick up.
                    if (true == bResult)
                    {
                        m_appVariables.hshFidDatatableMap[strFolderId] = dtabFolderItems;
                    }
                }
            }
            catch (Exception _ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(_ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(_ex.StackTrace.ToString());
            }
            return bResult;
        }
        //datatable columns should have unique names
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool InitializeDatatable(ref DataTable p_dtabFolderItems)
        {
            bool bResult = false;
            try
            {
                // Columns are added without a data type, so each holds strings. The names must
                // match those used in SetDatatableValues exactly. Calling this twice on one table
                // throws on the first duplicate column and returns false, which is why
                // AddItemToGlobalHash calls it only for a newly created table.
                p_dtabFolderItems.Columns.Add("Id");
                p_dtabFolderItems.Columns.Add("Type");
                p_dtabFolderItems.Columns.Add("Date");
                p_dtabFolderItems.Columns.Add("Display Name");
                p_dtabFolderItems.Columns.Add("First Name");
                p_dtabFolderItems.Columns.Add("Middle Name");
                p_dtabFolderItems.Columns.Add("Last Name");
                p_dtabFolderItems.Columns.Add("Email Address 1");
                p_dtabFolderItems.Columns.Add("Company");
                p_dtabFolderItems.Columns.Add("Profession");
                p_dtabFolderItems.Columns.Add("FolderID");
                bResult = true;
            }
            catch (Exception _ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(_ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(_ex.StackTrace);
            }
            return bResult;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool SetDatatableValues(ref DataTable p_dtabFolderItems)
        {
            bool bResult = false;
            try
            {
                // NewRow builds a row with the table's schema but does not attach it. The row
                // joins the table only at Rows.Add, so a failed column assignment below leaves the
                // table unchanged and returns false.
                DataRow drCustomStorageRow = p_dtabFolderItems.NewRow();
                drCustomStorageRow["Display Name"] = strDisplayName;
                drCustomStorageRow["First Name"] = FirstName;
                drCustomStorageRow["Middle Name"] = strMiddleName;
                drCustomStorageRow["Last Name"] = strLastName;
                drCustomStorageRow["Email Address 1"] = Email1Address;
                drCustomStorageRow["Company"] = Companies;
                drCustomStorageRow["Profession"] = strProfession;
                drCustomStorageRow["Id"] = strContactId;

                drCustomStorageRow["FolderID"] = strFolderId;

                // When no date is known, the Date cell keeps its DBNull default and no null
                // reference is stored.
                if (strDate != null)
                {
                    drCustomStorageRow["Date"] = strDate;
                }

                drCustomStorageRow["Type"] = strType;

                p_dtabFolderItems.Rows.Add(drCustomStorageRow);
                bResult = true;
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return bResult;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool SetMessageTableFields_2013(ref Dictionary<string, ArrayList> p_dictColVal, string p_strMailBoxID, IPMClassType p_classType)
        {
            bool bResult = false;
            // oMsgID and oFolderID collect the message and folder ids while the columns are
            // walked. They are attached to the contact only after the loop.
            ContactID oMsgID = new ContactID();
            FolderID oFolderID = new FolderID();
            // Both code page values start at 1252, so decoding still has a code page when neither
            // the CodePage column nor the property blob supplies one. codePage holds the column
            // value; f_PidTagInternetCodepage is the one actually used to decode the body.
            int codePage = 1252;
            int f_PidTagInternetCodepage = 1252;
            // bodyType starts as 3, but it is copied to the contact only when a BodyType column
            // value exists.
            int bodyType = 3; //html
            byte[] btData = null;
            try
            {
                // Distribution lists are built by a separate routine, and its result is returned
                // directly without creating a ContactItem here.
                if (p_classType == IPMClassType.DISTLIST)
                {
                    return SetMessageTableFields_2013_DISTLIST(ref p_dictColVal, p_strMailBoxID);
                }
                m_oContact = new ContactItem();
                m_oContact.m_objIPMClassType = IPMClassType.CONTACT;
                // The dictionary must contain both CodePage and BodyType keys. The indexer throws
                // for a missing key, and the outer catch then logs and returns false before any
                // property is read. A present key with a null list leaves the contact's code page
                // untouched.
                ArrayList objVal = p_dictColVal["CodePage"];
                if (null != objVal)
                {
                    try
                    {
                        // A value that is not a whole number, such as an empty or non-numeric
                        // string, falls back to 1252 instead of failing the whole record.
                        codePage = Convert.ToInt32(objVal[0].ToString());
                    }
                    catch (Exception)
                    {
                        codePage = 1252;
                    }
                    m_oContact.InternetCodepage = codePage;
                    f_PidTagInternetCodepage = codePage;
                }
                objVal = p_dictColVal["BodyType"];
                if (null != objVal)
                {
                    //0x00000000 Unspecified
                    //0x00000001 Plain Text
                    //0x00000002 Compressed Rich-Text Format (RTF)
                    //0x00000003 HTML
                    try
                    {
                        // Values above 3 are clamped to 3, so 7 becomes 3. Negative values pass
                        // through unchanged and later reach the default body branch, just as 3
                        // does.
                        bodyType = Convert.ToInt32(objVal[0].ToString());
                        if (bodyType > 3)
                            bodyType = 3;
                    }
                    catch (Exception)
                    {
                        bodyType = 3;
                    }
                    m_oContact.BodyFormat = bodyType;
                }
                // PropertyBlob is parsed before the column loop below. Fields it fills, such as
                // HasPicture and the code page, are therefore already set when the body and
                // attachments are handled.
                if (p_dictColVal.ContainsKey("PropertyBlob"))
                {
                    objVal = p_dictColVal["PropertyBlob"];
                    if (objVal[0] != null)
                    {
                        // ToString on a byte array yields its type name, which tells a raw byte
                        // array apart from a value stored as hexadecimal text. Any other value is
                        // converted from hex.
                        if (objVal[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                        {
                            btData = (byte[])objVal[0];
                        }
                        else
                        {
                            btData = m_appVariables.m_objHelper.HexStringToByteArray(objVal[0].ToString());
                        }
                    }
                    // The byte at offset 5 selects the layout: the value 4 sends the blob to
                    // SetProperties_2016, and any other value sends it to SetProperties_2013. A
                    // blob shorter than 6 bytes makes the index throw, and the outer catch turns
                    // that into a false result.
                    if (null != btData && btData[5] == 4)
                    {
                        // A code page found in the blob replaces the CodePage column value for
                        // body decoding. When the blob has none, the parser hands back the
                        // contact's current code page.
                        SetProperties_2016(ref btData, p_strMailBoxID, out f_PidTagInternetCodepage);
                    }
                    else if (null != btData)
                    {
                        SetProperties_2013(ref btData, p_strMailBoxID, out f_PidTagInternetCodepage);
                    }
                }
                // The off-page blob uses the same layout rule and fills further fields of the same
                // contact. Its values are applied after PropertyBlob's, so a property found in
                // both ends with the off-page value, unless its case keeps the first non-empty
                // one.
                if (p_dictColVal.ContainsKey("OffPagePropertyBlob"))
                {
                    objVal = p_dictColVal["OffPagePropertyBlob"];
                    if (objVal[0] != null)
                    {
                        if (objVal[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                        {
                            btData = (byte[])objVal[0];
                        }
                        else
                        {
                            btData = m_appVariables.m_objHelper.HexStringToByteArray(objVal[0].ToString());
                        }
                    }
                    int f_PidTagInternetCodepage_NOT_USED = 0;
                    // Only the 2016 parser may update the decoding code page from this blob. The
                    // value from the 2013 parser goes into a variable that is then discarded.
                    if (null != btData && btData[5] == 4)
                    {
                        SetProperties_2016(ref btData, p_strMailBoxID, out f_PidTagInternetCodepage);
                    }
                    else if (null != btData)
                    {
                        SetProperties_2013(ref btData, p_strMailBoxID, out f_PidTagInternetCodepage_NOT_USED);
                    }
                }
                // Every column is handled in its own try block. One unparsable value, such as a
                // malformed date, is logged and skipped while the remaining columns are still
                // applied.
                foreach (string _strKey in p_dictColVal.Keys)
                {
                    ArrayList al = p_dictColVal[_strKey];
                    try
                    {
                        // Columns whose first value is null, empty or the literal text NULL in any
                        // case are skipped entirely, so they never overwrite what the property
                        // blobs already set.
                        if (al != null && al.Count > 0 && al[0] != null && al[0].ToString().ToUpper() != "NULL" && !string.IsNullOrEmpty(al[0].ToString()))
                        {
                            switch (_strKey)
                            {
                                case "DateSent":
                                    {
                                        // DateTime.Parse uses the current culture. A column value
                                        // here overrides any sent time taken from the property
                                        // blob, which fills SentOn only while it is still
                                        // MinValue.
                                        m_oContact.SentOn = DateTime.Parse(al[0].ToString());
                                        break;
                                    }
                                case "DateReceived":
                                    {
                                        m_oContact.ReceivedTime = DateTime.Parse(al[0].ToString());
                                        break;
                                    }
                                case "IsRead":
                                    {
                                        // The read flag is inverted into UnRead. Only the text
                                        // true, in any case, counts as read, so any other value,
                                        // including 1, marks the contact unread.
                                        if (true == al[0].ToString().ToLower().Equals("true"))
                                        {
                                            m_oContact.UnRead = false;
                                        }
                                        else
                                        {
                                            m_oContact.UnRead = true;
                                        }
                                        break;
                                    }
                                case "MessageId":
                                    {
                                        // The message id comes from m_messageID, not from this
                                        // column's value; the column only has to be present and
                                        // non-empty for the id to be set.
                                        oMsgID.strContactID = m_messageID;
                                        break;
                                    }
                                case "FolderId":
                                    {
                                        // The folder id wraps the column text and is linked into
                                        // oMsgID, which becomes the contact's Contact_ID after the
                                        // loop.
                                        oFolderID.m_strFolderID = al[0].ToString();
                                        oMsgID.m_objFolderID = oFolderID;
                                        break;
                                    }
                                case "Size":
                                    {
                                        // int.Parse throws on values that are not whole numbers.
                                        // The per-column catch then logs the error and leaves Size
                                        // or Importance unchanged.
                                        m_oContact.Size = int.Parse(al[0].ToString());
                                        break;
                                    }
                                case "Importance":
                                    {
                                        m_oContact.Importance = int.Parse(al[0].ToString());
                                        break;
                                    }
                                case "MessageClass":
                                    {
                                        m_oContact.MessageClass = al[0].ToString();
                                        break;
                                    }
                                // Both body columns go through the same decoding. If both are
                                // present, the one enumerated later overwrites the body. Because
                                // BodyFormat is rewritten below to 2 or 3, that second pass
                                // follows the branch for the rewritten value.
                                case "Content":
                                case "NativeBody":
                                    {
                                        string body = "";
                                        // btData is reset so bytes left over from the property
                                        // blobs are never decoded as body text.
                                        btData = null;
                                        if (al[0] != null)
                                        {
                                            if (al[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                                            {
                                                btData = (byte[])al[0];
                                            }
                                            else
                                            {
                                                btData = m_appVariables.m_objHelper.HexStringToByteArray(al[0].ToString());
                                            }

                                            #region MSCAB
                                            if (null != btData)
                                            {
                                                // Decoding is chosen in this order. Compressed RTF
                                                // that the helper recognises is expanded with the
                                                // current code page. Data starting with 0x18 goes
                                                // through DecompressWin2k3, and the result is kept
                                                // as hexadecimal text: bytes 0x41 0x42 become
                                                // "4142". Everything else is decoded as text.
                                                if (m_appVariables.m_objHelper.isLzfuDecoderVersion2Data(btData))
                                                {
                                                    m_appVariables.m_objHelper.LzfuDecoderVersion2(btData, f_PidTagInternetCodepage, out body);
                                                }
                                                else if (btData[0] == 0x18)
                                                {
                                                    byte[] returnBytes = null;
                                                    m_appVariables.m_objHelper.DecompressWin2k3(ref btData, out returnBytes);

                                                    if (null != returnBytes)
                                                    {
                                                        body = BitConverter.ToString(returnBytes).Replace("-", "");
                                                    }
                                                }
                                                else
                                                {
                                                    try
                                                    {
                                                        // Text is read as UTF-16 little-endian when the
                                                        // helper judges it Unicode, and otherwise with the
                                                        // code page from the column or property blob. An
                                                        // unsupported code page throws, and the body falls
                                                        // back to UTF-8.
                                                        Encoding e = System.Text.Encoding.GetEncoding(f_PidTagInternetCodepage);
                                                        if (m_appVariables.m_objHelper.IsUnicode(ref btData))
                                                        {
                                                            body = new UnicodeEncoding().GetString(btData);
                                                        }
                                                        else
                                                        {
                                                            body = e.GetString(btData);
                                                        }
                                                    }
                                                    catch (Exception)
                                                    {
                                                        body = System.Text.Encoding.UTF8.GetString(btData);
                                                    }
                                                }
                                            }
                                            #endregion
                                        }
                                        // The incoming BodyType is mapped onto the contact's own
                                        // codes, where 2 stores HTMLBody and 3 stores RTFBody.
                                        // Unspecified input, HTML input and any other value are
                                        // checked for an {\rtf marker in any case. Plain text is
                                        // wrapped in pre tags so its line breaks survive as HTML,
                                        // turning "hi" into "<pre>hi</pre>". Compressed RTF input
                                        // is stored as RTF.
                                        switch (m_oContact.BodyFormat)
                                        {
                                            case 0:
                                                if (true == body.ToUpper().Contains("{\\RTF"))
                                                {
                                                    m_oContact.RTFBody = body;
                                                    m_oContact.BodyFormat = 3;
                                                }
                                                else
                                                {
                                                    m_oContact.HTMLBody = body;
                                                    m_oContact.BodyFormat = 2;
                                                }
                                                break;
                                            case 1:
                                                body = "<pre>" + body + "</pre>";
                                                m_oContact.HTMLBody = body;
                                                m_oContact.BodyFormat = 2;
                                                break;
                                            case 2:
                                                m_oContact.RTFBody = body;
                                                m_oContact.BodyFormat = 3;
                                                break;
                                            default:
                                                if (true == body.ToUpper().Contains("{\\RTF"))
                                                {
                                                    m_oContact.RTFBody = body;
                                                    m_oContact.BodyFormat = 3;
                                                }
                                                else
                                                {
                                                    m_oContact.HTMLBody = body;
                                                    m_oContact.BodyFormat = 2;
                                                }
                                                break;
                                        }
                                        break;
                                    }
                                case "SubobjectsBlob":
                                    {
                                        // The attachment ids come out of SubobjectsBlob. A raw
                                        // byte array is first turned into continuous hexadecimal
                                        // text, so GetAttachmentIds_2013 always receives a hex
                                        // string.
                                        ArrayList outBlob = null;
                                        string[] strAttachIds = null;
                                        TORTEZA.DalvoNix.Attachment attach = null;
                                        try
                                        {
                                            outBlob = p_dictColVal["SubobjectsBlob"];
                                            if (null != outBlob[0])
                                            {
                                                string attachmentIds = string.Empty;
                                                if (outBlob[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                {
                                                    attachmentIds = BitConverter.ToString((byte[])outBlob[0]).Replace("-", "");
                                                }
                                                else
                                                {
                                                    attachmentIds = outBlob[0].ToString();
                                                }
                                                strAttachIds = null;
                                                if (!string.IsNullOrEmpty(attachmentIds))
                                                {
                                                    //find attachment ids
                                                    EdbAttachment.GetAttachmentIds_2013(attachmentIds, out strAttachIds, m_appVariables);
                                                }
                                                // Attachments and the offset list are replaced only
                                                // when ids were found. A blob that yields no ids
                                                // leaves any earlier lists on the contact as they
                                                // were.
                                                if (null != strAttachIds)
                                                {
                                                    m_oContact.Attachments = new ArrayList();
                                                    m_attachOffsetList = new ArrayList();
                                                    for (int iAttachCount = 0; iAttachCount < strAttachIds.Length; iAttachCount++)
                                                    {
                                                        attach = null;
                                                        // Every attachment of this mailbox is looked up in
                                                        // the table named Attachment_ followed by the
                                                        // mailbox id, and that same name is recorded in the
                                                        // offset entry beside the id.
                                                        string tableName = @"Attachment_" + p_strMailBoxID;
                                                        EdbAttachment.GetAttachment_2013(strAttachIds[iAttachCount], p_strMailBoxID, false, tableName, out attach, m_appVariables);
                                                        if (null != attach)
                                                        {
                                                            // The picture flag comes from property 0x8015 in the
                                                            // property blob, which is parsed before this loop.
                                                            // Only when the flag is set is an attachment whose
                                                            // name contains CONTACTPICTURE, in any case, marked
                                                            // as the contact photo.
                                                            if (true == m_oContact.HasPicture) //contact photo extension is indicated as picture, I noticed when CONTACTPICTURE.JPG is available 
                                                            {
                                                                if (false == string.IsNullOrEmpty(attach.FileName) && attach.FileName.ToUpper().Contains("CONTACTPICTURE"))
                                                                {
                                                                    attach.AttachmentContactPhoto = true;
                                                                }
                                                            }
                                                            bool bSkipAttachment = false;
                                                            // Data without an extension that the helper
                                                            // recognises as an OLE file gets .ole appended to
                                                            // both the extension and the file name, so "Item"
                                                            // becomes "Item.ole".
                                                            if (attach.AsArray != null && string.IsNullOrEmpty(attach.Extension) && m_appVariables.m_objHelper.CheckIfOLEFile(attach.AsArray))
                                                            {
                                                                attach.Extension = ".ole";
                                                                attach.FileName = attach.FileName + ".ole";
                                                            }
                                                            // An attachment is dropped only when it has no data,
                                                            // name, extension or size and is not embedded. A
                                                            // dropped attachment goes into neither list, so
                                                            // Attachments and the offset list stay aligned index
                                                            // by index.
                                                            if (attach.AsArray == null && string.IsNullOrEmpty(attach.FileName) && string.IsNullOrEmpty(attach.Extension) && attach.FileSize == 0 && !attach.IsEmbeded)
                                                                bSkipAttachment = true;
                                                            if (bSkipAttachment == false)
                                                            {
                                                                attach.Attachment_ID = new AttachmentID("", "", "", "", strAttachIds[iAttachCount]);
                                                                m_oContact.Attachments.Add(attach);
                                                                // Each kept attachment gets an offset entry with the
                                                                // table name, the attachment id, m_messageID and the
                                                                // file name, taken after any .ole suffix was added.
                                                                EdbEngine.AttachmentOffset attachmentOffset = new EdbEngine.AttachmentOffset(tableName, strAttachIds[iAttachCount], m_messageID, attach.FileName);
                                                                m_attachOffsetList.Add(attachmentOffset);
                                                            }
                                                        }
                                                        else
                                                            EdbEngine.ObjectHolder.m_objLogFile.Info("Attachment object null");
                                                    }
                                                }
                                            }
                                        }
                                        catch (Exception _ex)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Error(_ex.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Error(_ex.StackTrace);
                                        }
                                        finally
                                        {
                                            // The locals are cleared whether or not reading
                                            // failed; the contact keeps its own references to the
                                            // attachments already added.
                                            outBlob = null;
                                            strAttachIds = null;
                                            attach = null;
                                        }
                                        break;
                                    }

                            }
                        }
                    }
                    catch (Exception _ex)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(_ex.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(_ex.StackTrace);
                    }
                }
                // The id is assigned even when no MessageId or FolderId column was seen; in that
                // case it is the freshly created, unfilled ContactID.
                m_oContact.Contact_ID = oMsgID;
                bResult = true;
            }
            catch (Exception _ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(_ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(_ex.StackTrace);
            }
            return bResult;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool SetProperties_2016(ref byte[] p_btData, string p_strMailBoxID, out int f_PidTagInternetCodepage)
        {
            bool bResult = false;
            // stream and reader wrap the whole blob, so positions below are absolute offsets into
            // p_btData. This keeps the helper calls that take p_btData and an offset in step with
            // the reader.
            MemoryStream stream = new MemoryStream(p_btData);
            BinaryReader reader = new BinaryReader(stream);
            UInt16 iCount = 0;
            UInt32 offset = 0;
            UInt16 ulPropId = 0;
            int type = 0;
            UInt32 _subType = 0;
            UInt64 fileTime = 0;
            byte[] outStr = null;
            DateTime dtDate = DateTime.MinValue;
            string strOut = "";
            // Maps each property id to its type byte, as read from the header.
            Dictionary<UInt16, int> typeArray = new Dictionary<UInt16, int>();
            // The out value starts as the contact's current code page, so a blob without a code
            // page property hands back whatever code page the contact already had.
            f_PidTagInternetCodepage = m_oContact.InternetCodepage;
            try
            {
                // When the mailbox id is not registered in hshMailbox, nothing is parsed and the
                // contact is left as it was.
                EdbMailbox objMailbox = m_appVariables.hshMailbox[p_strMailBoxID] as EdbMailbox;

                if (null != objMailbox)
                {
                    // The layout is read as follows: 6 header bytes, the last of which is the
                    // version byte the caller checked; a 16-bit little-endian property count; then
                    // count entries, each a type byte followed by a 16-bit property id; then the
                    // values in the same order. For a count of 2, the values start at offset 6 + 2
                    // + 2 * 3 = 14.
                    stream.Position += 6;
                    iCount = reader.ReadUInt16();
                    while (iCount > 0)
                    {
                        type = reader.ReadByte();
                        ulPropId = reader.ReadUInt16();
                        // A property id listed twice makes Add throw. The outer catch then stops
                        // parsing before any value is read.
                        typeArray.Add(ulPropId, type);
                        iCount--;
                    }
                    // Values carry no ids of their own, so they are consumed in the order the
                    // dictionary yields its entries, which has to match the header order. Each
                    // branch below must advance the reader by exactly the value's size, or every
                    // later property is misread.
                    foreach (var data in typeArray)
                    {
                        strOut = "";
                        type = data.Value;
                        ulPropId = data.Key;

                        // offset marks where this value starts. Record-reading helpers advance it
                        // and the reader is then moved to it; the 0x8015 case reads its flag byte
                        // at this position.
                        offset = (UInt16)reader.BaseStream.Position;

                        // Type 8 values are a single byte, kept in _subType so that a later case,
                        // such as the code page, can use it.
                        if (type == 8)
                        {
                            _subType = reader.ReadByte();
                        }
                        else if (type == 0x42)
                        {
                            // Type 0x42 reads a marker byte, then skips 3 bytes after marker 0x08
                            // or 4 bytes otherwise; nothing is kept.
                            _subType = reader.ReadByte();
                            if (_subType == 0x08)
                            {
                                reader.ReadBytes(3);  // variableOffset
                            }
                            else
                            {
                                reader.ReadBytes(4); // reserved
                            }
                        }
                        else if (type == 0x20)
                        {
                            // Type 0x20 skips 8 bytes after marker 0x24 and 4 bytes after marker
                            // 0x23; with any other marker, only the marker byte is consumed.
                            _subType = reader.ReadByte();
                            if (_subType == 0x24)
                            {
                                reader.ReadBytes(8);
                            }
                            else if (_subType == 0x23)
                            {
                                reader.ReadBytes(4);
                            }
                        }
                        else if (type == 0x40)
                        {
                            // Type 0x40 values are a fixed 12 bytes and are skipped without being
                            // read.
                            reader.ReadBytes(12);
                        }
                        else if (type == 0x10)
                        {
                            // Type 0x10 holds a 16-bit number stored in _subType, which is how
                            // numeric properties such as the code page reach their case below.
                            _subType = (UInt32)reader.ReadInt16();
                        }
                        else if (type == 0x18)
                        {
                            // Type 0x18 starts with a width marker. Marker 0x19 stores one byte,
                            // 0x1A stores a 16-bit number, 0x1B skips 4 bytes without keeping
                            // them, and any other marker consumes only itself.
                            UInt32 _subType1 = reader.ReadByte();
                            if (_subType1 == 0x19)
                            {
                                _subType = reader.ReadByte();
                            }
                            else if (_subType1 == 0x1A)
                            {
                                _subType = (UInt32)reader.ReadInt16();
                            }
                            else if (_subType1 == 0x1B)
                            {
                                reader.ReadBytes(4);
                            }
                        }
                        else if (ulPropId == 0x80CE || ulPropId == 0x80DC)
                        {
                            // Properties 0x80CE and 0x80DC reach this branch only when their type
                            // matched none of the branches above. Their record is kept as
                            // hexadecimal text rather than decoded.
                            outStr = null;
                            m_appVariables.m_objHelper.ReadRecord(p_btData, ref offset, out outStr);
                            reader.BaseStream.Position = offset;
                            if (null != outStr)
                            {
                                strOut = BitConverter.ToString(outStr).Replace("-", "");
                            }
                        }
                        else if (type == 0x98)
                        {
                            // Type 0x98 is one skipped byte, a count byte, then count four-byte
                            // items, none of which are kept. A count of 3 consumes 1 + 1 + 12 = 14
                            // bytes.
                            reader.BaseStream.Position += 1;
                            UInt32 count = reader.ReadByte();
                            reader.BaseStream.Position += (count * 4);
                        }
                        else if (type == 0x38)
                        {
                            // dtDate is reset only here, so the date cases below use the most
                            // recent type 0x38 value, whatever type their own entry has.
                            dtDate = System.DateTime.MinValue;
                            _subType = reader.ReadByte();
                            // Marker 0x38 is followed by an 8-byte FILETIME. Any other marker is
                            // followed by a 4-byte count of minutes since the 1601 start, treated
                            // as UTC and converted to local time; 1440 adds exactly one day. With
                            // only 4 to 7 bytes left, the 8-byte read throws, the error is
                            // swallowed, and dtDate stays MinValue.
                            if (reader.BaseStream.Length - reader.BaseStream.Position >= 4)
                            {
                                try
                                {
                                    if (_subType == 0x38)
                                    {
                                        fileTime = reader.ReadUInt64();
                                        dtDate = System.DateTime.FromFileTime((long)fileTime);
                                    }
                                    else
                                    {
                                        fileTime = reader.ReadUInt32();
                                        System.DateTime dtTime = new DateTime(1601, 1, 1);
                                        dtTime = dtTime.AddMinutes((long)fileTime);
                                        dtDate = dtTime.ToLocalTime();
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                        else if (type == 0xc8)
                        {
                            // Type 0xC8 is multi-valued. The helper renders it as one string and
                            // advances offset, and the reader then jumps to the end of the record.
                            m_appVariables.m_objHelper.ReadMultivaluedData_2013(p_btData, ref offset, out strOut);

                            reader.BaseStream.Position = offset;
                        }
                        else if (type == 0x48)
                        {
                            // Types 0x48 and 0x50 are string records decoded with the contact's
                            // current code page. A code page property that comes later in the blob
                            // does not affect strings read before it.
                            m_appVariables.m_objHelper.ReadRecord(p_btData, ref offset, m_oContact.InternetCodepage, out strOut);

                            reader.BaseStream.Position = offset;
                        }
                        else if (type == 0x50)
                        {
                            m_appVariables.m_objHelper.ReadRecord(p_btData, ref offset, m_oContact.InternetCodepage, out strOut);

                            reader.BaseStream.Position = offset;
                        }
                        else if (type == 0x30)
                        {
                            // Type 0x30 is one byte. The reader steps over it, and a flag such as
                            // the picture flag is read straight from the blob at offset. Types not
                            // handled above consume no bytes.
                            reader.BaseStream.Position = offset + 1;
                        }

                        // Ids listed in the mailbox's named-property mapping, keyed by their
                        // decimal text, are replaced by the mapped id, so named properties land on
                        // fixed cases below such as 0x8083. A mapping value that is empty, or not
                        // a decimal number in range, leaves the id unchanged.
                        if (null != objMailbox.m_extendedPropertyNameMapping)
                        {
                            if (true == objMailbox.m_extendedPropertyNameMapping.ContainsKey(ulPropId.ToString()))
                            {
                                try
                                {
                                    string strGuidID_2013 = objMailbox.m_extendedPropertyNameMapping[ulPropId.ToString()] as string;
                                    if (false == string.IsNullOrEmpty(strGuidID_2013))
                                    {
                                        ulPropId = Convert.ToUInt16(strGuidID_2013);
                                    }
                                }
                                catch (Exception) { }
                            }
                        }

                        // strOut is filled only by the record, multi-valued and hex branches above
                        // and stays empty for other types, so a string case reached through
                        // another type assigns an empty string.
                        switch (ulPropId)
                        {
                            //PidLidInternetFreeBusyAddress
                            case 0x80D8:
                                {
                                    m_oContact.InternetFreeBusyAddress = strOut;
                                    break;
                                }
                            case 0x3FD9:
                                {
                                    m_oContact.Notes = strOut;
                                    break;
                                }
                            case 0x8002:
                            case 0x80BF:
                                {
                                    m_oContact.Categories = strOut;
                                    break;
                                }
                            //PidTagCompanyName
                            case 0x3A16:
                                {
                                    m_oContact.Companies = strOut;
                                    m_oContact.CompanyName = strOut;
                                    break;
                                }
                            //PidLidBilling
                            case 0x8152:
                                {
                                    m_oContact.BillingInformation = strOut;
                                    break;
                                }
                            case 0x817D:
                                {
                                    m_oContact.Mileage = strOut;
                                    break;
                                }
                            // PR_DISPLAY_NAME(0x3001)
                            case 0x3001:
                                {
                                    m_oContact.FullName = strOut;
                                    break;
                                }
                            //PR_OFFICE_TELEPHONE_NUMBER = 0x3A08,
                            case 0x3A08:
                                {
                                    m_oContact.BusinessTelephoneNumber = strOut;
                                    break;
                                }
                            case 0x3A1B:
                                {
                                    m_oContact.Business2TelephoneNumber = strOut;
                                    break;
                                }
                            //PR_HOME_TELEPHONE_NUMBER = 0x3A09,
                            case 0x3A09:
                                {
                                    m_oContact.HomeTelephoneNumber = strOut;
                                    break;
                                }
                            case 0x3A2F:
                                {
                                    // A second home number is appended to the first with a comma,
                                    // so "111" followed by "222" gives "111,222". If 0x3A09 is
                                    // read after this one, it overwrites the combined value.
                                    if (false == string.IsNullOrEmpty(m_oContact.HomeTelephoneNumber))
                                    {
                                        m_oContact.HomeTelephoneNumber += "," + strOut;
                                    }
                                    else
                                    {
                                        m_oContact.HomeTelephoneNumber = strOut;
                                    }
                                    m_oContact.Home2TelephoneNumber = strOut;
                                    break;
                                }
                            //PR_SURNAME = 0x3A11,
                            case 0x3A11:
                                {
                                    m_oContact.LastName = strOut;
                                    break;
                                }
                            //PR_TITLE = 0x3A17,
                            case 0x3A17:
                                {
                                    m_oContact.JobTitle = strOut;
                                    break;
                                }
                            //PR_DEPARTMENT_NAME = 0x3A18,
                            case 0x3A18:
                                {
                                    m_oContact.Department = strOut;
                                    break;
                                }
                            //PR_LOCATION = 0x3A0D,
                            case 0x3A0D:
                            case 0x8208:
                                {
                                    m_oContact.Location = strOut;
                                    break;
                                }
                            //PR_OFFICE_LOCATION = 0x3A19
                            case 0x3A19:
                                {
                                    m_oContact.OfficeLocation = strOut;
                                    break;
                                }
                            //PR_PRIMARY_TELEPHONE_NUMBER = 0x3A1A,
                            case 0x3A1A:
                                {
                                    m_oContact.PrimaryTelephoneNumber = strOut;
                                    break;
                                }
                            //PR_MOBILE_TELEPHONE_NUMBER = 0x3A1C,
                            case 0x3A1C:
                                {
                                    m_oContact.MobileTelephoneNumber = strOut;
                                    break;
                                }
                            //PR_ASSISTANT = 0x3A30,
                            case 0x3A30:
                                {
                                    m_oContact.AssistantName = strOut;
                                    break;
                                }
                            //PR_MIDDLE_NAME = 0x3A44,
                            case 0x3A44:
                                {
                                    m_oContact.MiddleName = strOut;
                                    break;
                                }
                            //PR_MANAGER_NAME = 0x3A4E

                            case 0x3A4E:
                                {
                                    m_oContact.ManagerName = strOut;
                                    break;
                                }
                            //PR_HOME_ADRRESS_CITY
                            case 0x3A59:
                                {
                                    m_oContact.HomeAddressCity = strOut;
                                    break;
                                }
                            //PR_HOME_ADRRESS_COUNTRY
                            case 0x3A5A:
                                {
                                    m_oContact.HomeAddressCountry = strOut;
                                    break;
                                }
                            //PR_HOME_ADRRESS_POSTAL_CODE
                            case 0x3A5B:
                                {
                                    m_oContact.HomeAddressPostalCode = strOut;
                                    break;
                                }
                            //PR_HOME_ADRRESS_STATE_OR_PROVINCE
                            case 0x3A5C:
                                {
                                    m_oContact.HomeAddressState = strOut;
                                    break;
                                }
                            //PR_HOME_ADRRESS_STREET
                            case 0x3A5D:
                                {
                                    m_oContact.HomeAddressStreet = strOut;
                                    break;
                                }
                            //PR_HOME_ADRRESS_POST_OFFICE_BOX
                            case 0x3A5E:
                                {
                                    m_oContact.HomeAddressPostOfficeBox = strOut;
                                    break;
                                }
                            //PR_OTHER_ADRRESS_CITY
                            case 0x3A5F:
                                {
                                    m_oContact.OtherAddressCity = strOut;
                                    break;
                                }
                            //PR_OTHER_ADRRESS_COUNTRY
                            case 0x3A60:
                                {
                                    m_oContact.OtherAddressCountry = strOut;
                                    break;
                                }
                            //PR_OTHER_ADRRESS_POSTAL_CODE
                            case 0x3A61:
                                {
                                    m_oContact.OtherAddressPostalCode = strOut;
                                    break;
                                }
                            //PR_OTHER_ADRRESS_STATE_OR_PROVINCE
                            case 0x3A62:
                                {
                                    m_oContact.OtherAddressState = strOut;
                                    break;
                                }
                            //PR_OTHER_ADRRESS_STREET
                            case 0x3A63:
                                {
                                    m_oContact.OtherAddressStreet = strOut;
                                    break;
                                }
                            //PR_OTHER_ADRRESS_POST_OFFICE_BOX
                            case 0x3A64:
                                {
                                    m_oContact.OtherAddressPostOfficeBox = strOut;
                                    break;
                                }
                            //PidLidEmail1DisplayName
                            case 0x8080:
                                {
                                    m_oContact.Email1DisplayName = strOut;
                                    break;
                                }
                            //PR_EMAIL_ADDRESS_1, PidLidEmail1EmailAddress
                            case 0x8083:
                                {
                                    m_oContact.Email1Address = strOut;
                                    break;
                                }
                            //PidLidEmail1AddressType
                            case 0x8082:
                                {
                                    m_oContact.Email1AddressType = strOut;
                                    break;
                                }

                            //PidLidEmail2Address
                            case 0x8093:
                                {
                                    m_oContact.Email2Address = strOut;
                                    break;
                                }
                            //PidLidEmail2AddressType
                            case 0x8092:
                                {
                                    m_oContact.Email2AddressType = strOut;
                                    break;
                                }
                            //PidLidEmail2DisplayName
                            case 0x8090:
                                {
                                    m_oContact.Email2DisplayName = strOut;
                                    break;
                                }
                            //PidLidEmail3Address
                            case 0x80A3:
                                {
                                    m_oContact.Email3Address = strOut;
                                    break;
                                }
                            //PidLidEmail3AddressType
                            case 0x80A2:
                                {
                                    m_oContact.Email3AddressType = strOut;
                                    break;
                                }
                            //PidLidEmail3DisplayName
                            case 0x80A0:
                                {
                                    m_oContact.Email3DisplayName = strOut;
                                    break;
                                }

                            case 0x8005:
                            case 0x8035:
                            case 0x8180:
                                {
                                    // Any of the three file-as ids sets FileAs, but an empty value
                                    // never clears one already set. With several non-empty values,
                                    // the last one read wins.
                                    if (false == string.IsNullOrEmpty(strOut))
                                    {
                                        m_oContact.FileAs = strOut;
                                    }
                                    break;
                                }

                            case 0x8062:
                                {
                                    m_oContact.IMAddress = strOut;
                                    break;
                                }

                            case 0x8046:
                                {
                                    m_oContact.BusinessAddressCity = strOut;
                                    break;
                                }

                            case 0x8045:
                                {
                                    m_oContact.BusinessAddressStreet = strOut;
                                    break;
                                }

                            case 0x8047:
                                {
                                    m_oContact.BusinessAddressState = strOut;
                                    break;
                                }

                            case 0x8049:
                                {
                                    m_oContact.BusinessAddressCountry = strOut;
                                    break;
                                }

                            case 0x8048:
                                {
                                    m_oContact.BusinessAddressPostalCode = strOut;
                                    break;
                                }

                            //PR_CALLBACK_TELEPHONE_NUMBER 0x3A02
                            case 0x3A02:
                                {
                                    m_oContact.CallbackTelephoneNumber = strOut;
                                    break;
                                }
                            //PR_GIVEN_NAME 0x3A06
                            case 0x3A06:
                                {
                                    m_oContact.FirstName = strOut;
                                    break;
                                }
                            //PR_RADIO_TELEPHONE_NUMBER 0x3A1D
                            case 0x3A1D:
                                {
                                    m_oContact.RadioTelephoneNumber = strOut;
                                    break;
                                }
                            //PR_CAR_TELEPHONE_NUMBER 0x3A1E
                            case 0x3A1E:
                                {
                                    m_oContact.CarTelephoneNumber = strOut;
                                    break;
                                }
                            //OtherTelephoneNumber 0x3A1F
                            case 0x3A1F:
                                {
                                    m_oContact.OtherTelephoneNumber = strOut;
                                    break;
                                }
                            //PR_PAGER_TELEPHONE_NUMBER 0x3A21
                            case 0x3A21:
                                {
                                    m_oContact.PagerNumber = strOut;
                                    break;
                                }
                            //PR_BUSINESS_FAX_NUMBER 0x3A24
                            case 0x3A24:
                                {
                                    m_oContact.BusinessFaxNumber = strOut;
                                    break;
                                }
                            //PR_PRIMARY_FAX_NUMBER 0x3A23
                            case 0x3A23:
                                {
                                    m_oContact.OtherFaxNumber = strOut;
                                    break;
                                }
                            //PR_HOME_FAX_NUMBER 0x3A25
                            case 0x3A25:
                                {
                                    m_oContact.HomeFaxNumber = strOut;
                                    break;
                                }
                            //PR_TELEX_NUMBER 0x3A2C
                            case 0x3A2C:
                                {
                                    m_oContact.TelexNumber = strOut;
                                    break;
                                }
                            //PR_ISDN_NUMBER 0x3A2D
                            case 0x3A2D:
                                {
                                    m_oContact.ISDNNumber = strOut;
                                    break;
                                }
                            //PR_ASSISTANT_TELEPHONE_NUMBER 0x3A2E
                            case 0x3A2E:
                                {
                                    m_oContact.AssistantTelephoneNumber = strOut;
                                    break;
                                }
                            //PR_TTYTDD_PHONE_NUMBER 0x3A4B
                            case 0x3A4B:
                                {
                                    m_oContact.TTYTDDTelephoneNumber = strOut;
                                    break;
                                }
                            //PR_COMPANY_MAIN_PHONE_NUMBER 0x3A57
                            case 0x3A57:
                                {
                                    m_oContact.CompanyMainTelephoneNumber = strOut;
                                    break;
                                }
                            //PR_PROFESSION 0x3A46
                            case 0x3A46:
                                {
                                    m_oContact.Profession = strOut;
                                    break;
                                }
                            //PR_SPOUSE_NAME 0x3A48
                            case 0x3A48:
                                {
                                    m_oContact.Spouse = strOut;
                                    break;
                                }
                            //PR_PERSONAL_HOME_PAGE 0x3A50
                            case 0x3A50:
                                {
                                    // Home page and hobby keep the first non-empty value, so later
                                    // duplicates, for example from the off-page blob, are ignored.
                                    if (string.IsNullOrEmpty(m_oContact.PersonalHomePage))
                                    {
                                        m_oContact.PersonalHomePage = strOut;
                                    }
                                    break;
                                }
                            //PR_BUSINESS_HOME_PAGE 0x3A51
                            case 0x3A51:
                                {
                                    m_oContact.WebPage = strOut;
                                    break;
                                }
                            //PR_HOBBIES 0x3A43
                            case 0x3A43:
                                {
                                    if (string.IsNullOrEmpty(m_oContact.Hobby))
                                    {
                                        m_oContact.Hobby = strOut;
                                    }
                                    break;
                                }
                            //PR_SENT_REPRESENTING_NAME
                            case 0x0C1A:
                                {
                                    m_oContact.SenderName = strOut;
                                    break;
                                }
                            //PR_SENT_REPRESENTING_EMAIL_ADDRESS
                            case 0x0C1F:
                                {
                                    m_oContact.SenderEmailAddress = strOut;
                                    break;
                                }
                            //PR_SENT_REPRESENTING_ADDRTYPE
                            case 0x0C1E:
                                {
                                    m_oContact.SenderEmailType = strOut;
                                    break;
                                }
                            case 0x3A05:
                                {
                                    m_oContact.Suffix = strOut;
                                    break;
                                }
                            case 0x3A0A:
                                {
                                    m_oContact.Initials = strOut;
                                    break;
                                }
                            case 0x3A41:
                                {
                                    // Both dates come from dtDate, the last type 0x38 value read,
                                    // and are MinValue when none was parsed.
                                    m_oContact.Anniversary = dtDate;
                                    break;
                                }
                            case 0x3A42:
                                {
                                    m_oContact.Birthday = dtDate;
                                    break;
                                }
                            case 0x3A45:
                                {
                                    m_oContact.Title = strOut;
                                    break;
                                }
                            case 0x3A4F:
                                {
                                    m_oContact.NickName = strOut;
                                    break;
                                }
                            case 0x8015:
                                {
                                    // The picture flag is the byte at the start of this value; an
                                    // offset past the end of the blob counts as no picture. The
                                    // attachment loop in SetMessageTableFields_2013 uses this flag
                                    // to mark the contact photo.
                                    if (offset < p_btData.Length && p_btData[offset] == 1)
                                    {
                                        m_oContact.HasPicture = true;
                                    }
                                    else
                                    {
                                        m_oContact.HasPicture = false;
                                    }
                                    break;
                                }
                            case 0x0037:
                                {
                                    // Subject keeps the first non-empty value from either 0x0037
                                    // or 0x0E1D, in whichever order they appear.
                                    if (string.IsNullOrEmpty(m_oContact.Subject))
                                    {
                                        m_oContact.Subject = strOut;
                                    }
                                    break;
                                }
                            case 0x0E1D:
                                {
                                    if (string.IsNullOrEmpty(m_oContact.Subject))
                                    {
                                        m_oContact.Subject = strOut;
                                    }
                                    break;
                                }
                            case 0x3FDE:
                                {
                                    // The code page is taken from whatever _subType holds, which a
                                    // branch such as type 0x10 sets from this value. Updating the
                                    // contact also changes how later string values in this blob
                                    // are decoded, and the out value feeds body decoding in
                                    // SetMessageTableFields_2013.
                                    f_PidTagInternetCodepage = (int)_subType;
                                    m_oContact.InternetCodepage = (int)_subType;
                                    break;
                                }
                            case 0x0e06:
                                {
                                    // Received and sent times from the blob are used only while
                                    // they are still unset. DateReceived and DateSent columns,
                                    // applied afterwards in the caller's column loop, replace
                                    // them.
                                    if (DateTime.MinValue == m_oContact.ReceivedTime)
                                        m_oContact.ReceivedTime = dtDate;
                                    break;
                                }
                            case 0x0039:
                                {
                                    if (DateTime.MinValue == m_oContact.SentOn)
                                        m_oContact.SentOn = dtDate;
                                    break;
                                }
                        }
                    }
                }
                typeArray.Clear();
            }
            catch (Exception _ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(_ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(_ex.StackTrace);
            }
            return bResult;
        }
        #endregion Functions

    }
}
