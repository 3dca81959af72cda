/*
 * Builds contact records from the rows of a mailbox database message table and adds them to
 * per-folder data tables. SetMessageTableFields_2013 creates a fresh ContactItem in m_oContact and
 * reads the code page and body format from the row. It then parses the PropertyBlob and
 * OffPagePropertyBlob byte blobs through SetProperties_2016 or SetProperties_2013, and walks every
 * column to fill in dates, flags, body text and attachments. The blobs are parsed before the
 * column loop, so values such as the picture flag and the body code page are already set when the
 * columns are read. Some column values then override what the blobs set. AddItemToGlobalHash turns
 * the instance's string fields into one row of the DataTable held for its folder ID in the shared
 * hshFidDatatableMap.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using TORTEZA.DalvoNix;

namespace PrinoVex.Recovery.Edb
{
    public partial class EdbContact
    {
        /// <summary>
        /// To Validate String, Replace NULL
        /// </summary>
        /// <param name="p_strValidate"></param>
        /// <returns></returns>
        private String Validate(String p_strValidate)
        {
            // Null and empty input both come back as an empty string, so this method never returns
            // null.
            if (null == p_strValidate || "" == p_strValidate)
                return "";

            // Strings are immutable, so each Replace below yields a new string and the caller's
            // argument is left untouched. Example: "A\r\nB\0" loses its CR, LF and NUL and comes
            // back as "AB".
            string l_strValidTest = p_strValidate;
            try
            {
                // The Contains checks avoid a Replace allocation when a character is absent. The
                // three characters are removed independently of each other, so the order of the
                // removals does not change the result.
                if (l_strValidTest.Contains("\0"))
                    l_strValidTest = l_strValidTest.Replace("\0", "");
                if (l_strValidTest.Contains("\r"))
                    l_strValidTest = l_strValidTest.Replace("\r", "");
                if (l_strValidTest.Contains("\n"))
                    l_strValidTest = l_strValidTest.Replace("\n", "");
            }
            catch (Exception exp)
            {
                // An exception is only logged; the method then returns the string as cleaned up to
                // the point of failure.
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return l_strValidTest;
        }
        /// <summary>
        /// To Add Item Into Global Hashtable
        /// </summary>
        /// <returns></returns>
        internal bool AddItemToGlobalHash()
        {
            // Stays false unless a row was really written, so the caller learns whether the
            // contact reached its folder table.
            Boolean l_bRetValue = false;
            DataTable l_dtabFolderItems = null;

            try
            {
                // hshFidDatatableMap holds one DataTable per folder ID, and every contact of the
                // same folder is appended to that same table.
                if (m_appVariables.hshFidDatatableMap.Contains(strFolderId))
                {
                    // The stored value is cast to DataTable, so any other object under this key
                    // throws InvalidCastException, which the catch below logs and reports as
                    // false.
                    l_dtabFolderItems = (System.Data.DataTable)m_appVariables.hshFidDatatableMap[strFolderId];
                    // SetDatatableValues adds the row to the table in place; storing the table
                    // back under the same key only repeats the reference the map already holds.
                    l_bRetValue = SetDatatableValues(ref l_dtabFolderItems);
                    if (l_bRetValue)
                        m_appVariables.hshFidDatatableMap[strFolderId] = l_dtabFolderItems;
                }
                else
                {
                    // For the first contact of a folder, the table must get its columns before a
                    // row can be written, because SetDatatableValues sets its cells by column
                    // name.
                    l_dtabFolderItems = new System.Data.DataTable();
                    l_bRetValue = InitializeDatatable(ref l_dtabFolderItems);
                    if (l_bRetValue)
                        l_bRetValue = SetDatatableValues(ref l_dtabFolderItems);

                    // The table enters the map only after both steps succeed. A failed first
                    // contact therefore leaves no half-built table behind, and the next call for
                    // this folder starts over with a new table.
                    if (l_bRetValue)
                        m_appVariables.hshFidDatatableMap[strFolderId] = l_dtabFolderItems;
                }

            }
            catch (Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }

            return l_bRetValue;
        }
        /// <summary>
        /// Initialize the Datatable
        /// </summary>
        /// <param name="p_dtabFolderItems"></param>
        /// <returns></returns>
        internal Boolean InitializeDatatable(ref DataTable p_dtabFolderItems)
        {
            // Turns true only when all columns were added without an exception.
            Boolean l_bRetValue = false;

            try
            {
                // Eleven columns are added by name with the default string type. The names must
                // match the ones SetDatatableValues writes; a column renamed on one side only
                // makes the first row fail. Calling this twice on the same table throws
                // DuplicateNameException at Id, which the catch turns into a false result.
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
                l_bRetValue = true;
            }
            catch (Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }

            return l_bRetValue;
        }
        /// <summary>
        /// Set the Datatable values
        /// </summary>
        /// <param name="p_dtabFolderItems"></param>
        /// <returns></returns>
        private bool SetDatatableValues(ref DataTable p_dtabFolderItems)
        {
            Boolean l_bRetValue = false;

            try
            {
                // NewRow gives a detached row with this table's schema. The row joins the table
                // only at Rows.Add below, so a failure while filling the cells adds nothing to the
                // table.
                DataRow l_newRow = p_dtabFolderItems.NewRow();

                l_newRow["Display Name"] = this.strDisplayName;
                l_newRow["First Name"] = this.FirstName;
                l_newRow["Middle Name"] = this.strMiddleName;
                l_newRow["Last Name"] = this.strLastName;
                l_newRow["Email Address 1"] = this.Email1Address;
                l_newRow["Company"] = this.Companies;

                l_newRow["Profession"] = this.strProfession;

                l_newRow["Id"] = this.strContactId;
                l_newRow["FolderID"] = this.strFolderId;

                // Date is left as DBNull when strDate is null.
                if (this.strDate != null)
                    l_newRow["Date"] = this.strDate;
                l_newRow["Type"] = this.strType;
                // Adding the row is the last step, so the result turns true only once the row is
                // really in the table.
                p_dtabFolderItems.Rows.Add(l_newRow);
                l_bRetValue = true;
            }
            catch (Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }

            return l_bRetValue;
        }
        /// <summary>
        /// To Set the contact fields from the message table columns
        /// </summary>
        /// <param name="p_dictColVal"></param>
        /// <returns></returns>
        internal Boolean SetMessageTableFields_2013(ref Dictionary<string, ArrayList> p_dictColVal, string p_strMailBoxID, IPMClassType p_classType)
        {
            Boolean l_bRetValue = false;

            // The contact ID and its folder are collected during the column loop and are attached
            // to the contact only after the loop has finished.
            ContactID l_oContactID = new ContactID();
            FolderID l_oFolderID = new FolderID();



            // These are the defaults used when the row lacks or garbles the matching columns.
            // l_intPid_TagMessageWebpage is the code page later used to decode the body text, and
            // a blob can replace it.
            int l_intPid_TagInternetCodepage = 1252;
            int l_intPid_TagMessageWebpage = 1252;
            int l_intPidTagBodyType = 3;

            // l_btData is shared by the property blob, the off-page blob and the body columns,
            // which is why the body case clears it before decoding.
            byte[] l_btData = null;

            try
            {
                // Distribution lists are parsed by a separate method and skip everything below,
                // including the creation of a new ContactItem.
                if (p_classType == IPMClassType.IPM_DISTLIST)
                {
                    return SetMessageTableFields_2013_DISTLIST(ref p_dictColVal, p_strMailBoxID);
                }

                // A new ContactItem replaces the contact of any earlier row, so each call starts
                // from an empty record.
                m_oContact = new ContactItem();
                m_oContact.m_objIPMClassType = IPMClassType.IPM_CONTACT;
                // Indexing the dictionary throws when the CodePage key is absent, and the same
                // holds for BodyType below. The outer catch then logs the error and the method
                // returns false with the contact only partly built.
                ArrayList l_alValue = p_dictColVal["CodePage"];
                if (l_alValue != null)
                {
                    try
                    {
                        // Only the first list element is read. A value that does not parse falls
                        // back to 1252. The parsed value also becomes the code page for decoding
                        // the body, until a blob overrides it.
                        l_intPid_TagInternetCodepage = System.Convert.ToInt32(l_alValue[0].ToString());
                    }
                    catch (System.Exception)
                    {
                        l_intPid_TagInternetCodepage = 1252;
                    }
                    m_oContact.InternetCodepage = l_intPid_TagInternetCodepage;
                    l_intPid_TagMessageWebpage = l_intPid_TagInternetCodepage;
                }
                l_alValue = p_dictColVal["BodyType"];
                if (l_alValue != null)
                {
                    {
                        try
                        {
                            // Values above 3 are clamped to 3, and unparsable ones become 3; for
                            // example, 5 becomes 3. Negative values pass unchanged and later reach
                            // the default branch of the body switch.
                            l_intPidTagBodyType = System.Convert.ToInt32(l_alValue[0].ToString());
                            if (l_intPidTagBodyType > 3)
                                l_intPidTagBodyType = 3;
                        }
                        catch (System.Exception)
                        {
                            l_intPidTagBodyType = 3;
                        }
                        m_oContact.BodyFormat = l_intPidTagBodyType;
                    }
                }

                // A blob column may hold either a raw byte array or a hex string. A byte[] prints
                // as "System.Byte[]" through ToString, which is how the two forms are told apart
                // here.
                if (p_dictColVal.ContainsKey("PropertyBlob"))
                {
                    l_alValue = p_dictColVal["PropertyBlob"];
                    if (l_alValue[0] != null)
                    {
                        if (l_alValue[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                            l_btData = (byte[])l_alValue[0];
                        else
                            l_btData = m_appVariables.m_objHelper.HexStringToByteArray(l_alValue[0].ToString());
                    }

                    // The byte at index 5 picks the parser: 0x04 sends the blob to
                    // SetProperties_2016, and any other value sends it to SetProperties_2013. The
                    // out value replaces the body code page, so a code page found in the blob wins
                    // over the CodePage column. A blob shorter than six bytes makes the index
                    // throw into the outer catch.
                    if (l_btData != null && l_btData[5] == 0x04)
                        SetProperties_2016(ref l_btData, p_strMailBoxID, out l_intPid_TagMessageWebpage);
                    else if (l_btData != null)
                        SetProperties_2013(ref l_btData, p_strMailBoxID, out l_intPid_TagMessageWebpage);
                }

                if (p_dictColVal.ContainsKey("OffPagePropertyBlob"))
                {
                    l_alValue = p_dictColVal["OffPagePropertyBlob"];
                    if (l_alValue[0] != null)
                    {
                        if (l_alValue[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                            l_btData = (byte[])l_alValue[0];
                        else
                            l_btData = m_appVariables.m_objHelper.HexStringToByteArray(l_alValue[0].ToString());
                    }
                    // For the off-page blob, only the SetProperties_2016 path updates the body
                    // code page. The other path writes its code page into l_intInetCodePage, which
                    // nothing below reads. Fields found here overwrite the same contact fields
                    // already set from the main blob.
                    int l_intInetCodePage = 0;
                    if (l_btData != null && l_btData[5] == 0x04)
                        SetProperties_2016(ref l_btData, p_strMailBoxID, out l_intPid_TagMessageWebpage);
                    else if (l_btData != null)
                        SetProperties_2013(ref l_btData, p_strMailBoxID, out l_intInetCodePage);
                }

                // Runs after both blobs, so HasPicture and the code page are already set from
                // them. Each column has its own try, so a bad value such as an unparsable date is
                // logged and the remaining columns are still processed.
                foreach (string l_strColName in p_dictColVal.Keys)
                {
                    ArrayList l_alColValues = p_dictColVal[l_strColName];

                    try
                    {
                        // A column is skipped when its list is null or empty, when its first value
                        // is null, or when that value prints as "NULL" in any letter case or as an
                        // empty string.
                        if (l_alColValues != null && l_alColValues.Count > 0 && l_alColValues[0] != null && l_alColValues[0].ToString().ToUpper() != "NULL" && !String.IsNullOrEmpty(l_alColValues[0].ToString()))
                        {
                            ArrayList l_alSubobjects;
                            String[] l_aAttachObjArray;
                            Attachment l_attachment;

                            switch (l_strColName)
                            {
                                // Column dates are assigned unconditionally. They therefore
                                // override the dates taken from the blobs, which
                                // SetProperties_2016 fills in only while SentOn and ReceivedTime
                                // still hold DateTime.MinValue.
                                case "DateSent":
                                    m_oContact.SentOn = DateTime.Parse(l_alColValues[0].ToString());
                                    break;
                                case "DateReceived":
                                    m_oContact.ReceivedTime = DateTime.Parse(l_alColValues[0].ToString());
                                    break;
                                case "IsRead":
                                    // Only the text "true", in any letter case, marks the contact
                                    // as read; any other non-empty value leaves it unread.
                                    if (l_alColValues[0].ToString().ToLower().Equals("true"))
                                        m_oContact.UnRead = false;
                                    else
                                        m_oContact.UnRead = true;
                                    break;
                                case "MessageId":
                                    // The contact ID comes from the m_messageID field, not from
                                    // this column's value; the column only has to be present and
                                    // non-empty.
                                    l_oContactID.strContactID = m_messageID;
                                    break;
                                case "FolderId":
                                    // The folder object is attached to the contact ID only here,
                                    // so a row without a usable FolderId column leaves the contact
                                    // ID without a folder set by this method.
                                    l_oFolderID.m_strFolderID = l_alColValues[0].ToString();
                                    l_oContactID.m_objFolderID = l_oFolderID;
                                    break;
                                case "Size":
                                    // int.Parse throws on non-numeric text; the per-column catch
                                    // logs the error and Size keeps its earlier value.
                                    m_oContact.Size = int.Parse(l_alColValues[0].ToString());
                                    break;
                                case "Importance":
                                    m_oContact.Importance = int.Parse(l_alColValues[0].ToString());
                                    break;
                                case "MessageClass":
                                    m_oContact.MessageClass = l_alColValues[0].ToString();
                                    break;
                                // Both column names run the same decoding. A row that has both
                                // columns sets the body twice, and the column enumerated later
                                // wins.
                                case "Content":
                                case "NativeBody":
                                    {
                                        string l_strBodyText = "";
                                        // Cleared because l_btData may still hold a property blob
                                        // from the steps above.
                                        l_btData = null;
                                        if (l_alColValues[0] != null)
                                        {
                                            if (l_alColValues[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                l_btData = (byte[])l_alColValues[0];
                                            else
                                                l_btData = m_appVariables.m_objHelper.HexStringToByteArray(l_alColValues[0].ToString());

                                            if (l_btData != null)
                                            {
                                                // Three decoders are tried in order. LZFu version 2
                                                // data is expanded with the body code page. Data
                                                // whose first byte is 0x18 goes through
                                                // DecompressWin2k3 and is kept as a hex string.
                                                // Anything else is read as plain text.
                                                if (m_appVariables.m_objHelper.isLzfuDecoderVersion2Data(l_btData))
                                                    m_appVariables.m_objHelper.LzfuDecoderVersion2(l_btData, l_intPid_TagMessageWebpage, out l_strBodyText);
                                                else
                                                {
                                                    if (l_btData[0] == 0x18)
                                                    {
                                                        byte[] l_btDelat = null;
                                                        m_appVariables.m_objHelper.DecompressWin2k3(ref l_btData, out l_btDelat);
                                                        // The decompressed bytes are stored as uppercase hex
                                                        // digits without separators; for example, bytes 0x7B
                                                        // and 0x5C become "7B5C".
                                                        if (l_btDelat != null)
                                                            l_strBodyText = BitConverter.ToString(l_btDelat).Replace("-", "");
                                                    }
                                                    else
                                                    {
                                                        try
                                                        {
                                                            // GetEncoding throws for a code page the runtime
                                                            // does not know, and the catch then decodes the
                                                            // bytes as UTF-8. When IsUnicode reports UTF-16
                                                            // text, a little-endian UnicodeEncoding is used
                                                            // instead of the code page.
                                                            Encoding l_encoding = Encoding.GetEncoding(l_intPid_TagMessageWebpage);
                                                            if (m_appVariables.m_objHelper.IsUnicode(ref l_btData))
                                                            {
                                                                UnicodeEncoding u = new UnicodeEncoding();
                                                                l_strBodyText = u.GetString(l_btData);
                                                            }
                                                            else
                                                                l_strBodyText = l_encoding.GetString(l_btData);
                                                        }
                                                        catch (Exception)
                                                        {
                                                            l_strBodyText = Encoding.UTF8.GetString(l_btData);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        // BodyFormat decides where the text goes and is rewritten
                                        // to 2 for HTML or 3 for RTF. Case 0 and the default case
                                        // look for "{\rtf" in any letter case and route RTF text
                                        // to RTFBody and anything else to HTMLBody. Case 1 wraps
                                        // the text in pre tags as HTML. Case 2 stores the text as
                                        // RTF without checking it. Example: BodyFormat 1 and the
                                        // text "Hi" give the HTMLBody "<pre>Hi</pre>" with
                                        // BodyFormat 2, so a second body column in the same row
                                        // would then take case 2.
                                        switch (m_oContact.BodyFormat)
                                        {
                                            case 0:
                                                if (l_strBodyText.ToUpper().Contains("{\\RTF"))
                                                {
                                                    m_oContact.RTFBody = (l_strBodyText);
                                                    m_oContact.BodyFormat = 3;//PR_RTF_IN_SYNC
                                                }
                                                else
                                                {
                                                    m_oContact.HTMLBody = (l_strBodyText);
                                                    m_oContact.BodyFormat = 2;//PR_BODY_HTML_A 0x1013
                                                }
                                                break;
                                            case 1:
                                                l_strBodyText = "<pre>"+l_strBodyText+ "</pre>";
                                                m_oContact.HTMLBody =(l_strBodyText);
                                                m_oContact.BodyFormat = 2;//PR_BODY_HTML_A 0x1013
                                                break;

                                            case 2:
                                                m_oContact.RTFBody =(l_strBodyText);
                                                m_oContact.BodyFormat = 3;//PR_RTF_IN_SYNC
                                                break;
                                            default:
                                                if (l_strBodyText.ToUpper().Contains("{\\RTF"))
                                                {
                                                    m_oContact.RTFBody = (l_strBodyText);
                                                    m_oContact.BodyFormat = 3;//PR_RTF_IN_SYNC
                                                }
                                                else
                                                {
                                                    m_oContact.HTMLBody =(l_strBodyText);
                                                    m_oContact.BodyFormat = 2;//PR_BODY_HTML_A 0x1013
                                                }
                                                break;
                                               
                                        }
                                    }
                                    break;
                                case "SubobjectsBlob":
                                    {
                                        l_alSubobjects = null;
                                        l_aAttachObjArray = null;
                                        l_attachment = null;
                                        try
                                        {
                                            // Reads the list from the dictionary again by name; it
                                            // is the same list the loop already holds for this
                                            // column.
                                            l_alSubobjects = p_dictColVal["SubobjectsBlob"];
                                            if (l_alSubobjects[0] != null)
                                            {
                                                string l_strByte = string.Empty;


                                                // Raw bytes are turned into hex text, which is the
                                                // form passed to GetAttachmentIds_2013. An empty
                                                // string skips the lookup, and the row then gets no
                                                // attachments.
                                                if (l_alSubobjects[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                    l_strByte = BitConverter.ToString((byte[])l_alSubobjects[0]).Replace("-", "");
                                                else
                                                    l_strByte = l_alSubobjects[0].ToString();

                                                l_aAttachObjArray = null;

                                                if (!string.IsNullOrEmpty(l_strByte))
                                                    EdbAttachment.GetAttachmentIds_2013(l_strByte, out l_aAttachObjArray, m_appVariables);

                                                // Both the Attachments list and m_attachOffsetList
                                                // are created here, once for each row that yields
                                                // attachment IDs, and are filled in step below.
                                                if (l_aAttachObjArray != null)
                                                {
                                                    m_oContact.Attachments = new ArrayList();
                                                    m_attachOffsetList = new ArrayList();
                                                    for (int i = 0; i < l_aAttachObjArray.Length; ++i)
                                                    {
                                                        l_attachment = null;
                                                        // Attachments live in a per-mailbox table named
                                                        // "Attachment_" plus the mailbox ID; for example,
                                                        // mailbox ID "7" gives "Attachment_7".
                                                        string tableName = "Attachment_" + p_strMailBoxID;
                                                        EdbAttachment.GetAttachment_2013(l_aAttachObjArray[i], p_strMailBoxID, false, tableName, out l_attachment, m_appVariables);

                                                        if (l_attachment != null)
                                                        {
                                                            // HasPicture was set while parsing the property
                                                            // blob, which is why the blobs must be parsed before
                                                            // this loop. Only then is an attachment whose file
                                                            // name contains "ContactPicture", in any letter
                                                            // case, flagged as the contact photo.
                                                            if (m_oContact.HasPicture)
                                                            {
                                                                if (!string.IsNullOrEmpty(l_attachment.FileName) && l_attachment.FileName.ToUpper().Contains("CONTACTPICTURE"))
                                                                {
                                                                    l_attachment.AttachmentContactPhoto = true;
                                                                }
                                                            }

                                                            bool isValidAttachment = true;

                                                            // Data with no extension is probed as an OLE
                                                            // compound file. If it is one, it gets ".ole" as its
                                                            // extension and as a file-name suffix; for example,
                                                            // "Item" becomes "Item.ole".
                                                            if (l_attachment.AsArray != null && string.IsNullOrEmpty(l_attachment.Extension))
                                                                if (m_appVariables.m_objHelper.CheckIfOLEFile(l_attachment.AsArray))
                                                                {
                                                                    l_attachment.Extension = ".ole";
                                                                    l_attachment.FileName = l_attachment.FileName + ".ole";
                                                                }

                                                            // An attachment is dropped only when it has no data,
                                                            // no file name, no extension, zero size and is not
                                                            // embedded; any one of these keeps it.
                                                            if (l_attachment.AsArray == null && string.IsNullOrEmpty(l_attachment.FileName)
                                                                   && string.IsNullOrEmpty(l_attachment.Extension) && l_attachment.FileSize == 0
                                                                   && !l_attachment.IsEmbeded)
                                                                isValidAttachment = false;

                                                            if (isValidAttachment)
                                                            {

                                                                // Each valid attachment gets an ID holding its
                                                                // subobject ID. An offset record with the table
                                                                // name, subobject ID, message ID and file name is
                                                                // added to m_attachOffsetList, in the same order as
                                                                // the Attachments list.
                                                                l_attachment.Attachment_ID = new AttachmentID("", "", "", "", l_aAttachObjArray[i]);

                                                                m_oContact.Attachments.Add(l_attachment);
                                                                EdbEngine.AttachmentOffset attachmentOffset = new EdbEngine.AttachmentOffset(tableName, l_aAttachObjArray[i], m_messageID, l_attachment.FileName);
                                                                m_attachOffsetList.Add(attachmentOffset);
                                                            }
                                                        }
                                                        else
                                                            EdbEngine.ObjectHolder.m_objLogFile.Info("Attachment object null");
                                                    }
                                                }

                                            }
                                        }
                                        catch (System.Exception exception)
                                        {
                                            EdbEngine.ObjectHolder.m_objLogFile.Error(exception.Message);
                                            EdbEngine.ObjectHolder.m_objLogFile.Error(exception.StackTrace);
                                        }
                                        finally
                                        {
                                            l_alSubobjects = null;
                                            l_aAttachObjArray = null;
                                            l_attachment = null;
                                        }
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    catch (System.Exception exception)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(exception.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(exception.StackTrace);
                    }
                }
                // The contact ID, with its folder if a FolderId column was seen, is attached only
                // here. An exception earlier in the method leaves the ID unset and makes the
                // method return false.
                m_oContact.Contact_ID = l_oContactID;
                l_bRetValue = true;
            }
            catch (Exception exception)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exception.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exception.StackTrace);
            }

            return l_bRetValue;
        }
        /// <summary>
        /// To Set the contact properties from the property blob
        /// </summary>
        /// <param name="p_btData"></param>
        /// <param name="p_strMailBoxID"></param>
        /// <param name="f_PidTagInternetCodepage"></param>
        /// <returns></returns>
        private bool SetProperties_2016(ref byte[] p_btData, string p_strMailBoxID, out int f_PidTagInternetCodepage)
        {
            bool l_bResult = false;
            MemoryStream l_msOutLook = new MemoryStream(p_btData);
            BinaryReader l_brOutLook = new BinaryReader(l_msOutLook);
            UInt16 l_intNumberOfEntries = 0;
            UInt32 l_intRecordOffset = 0;
            UInt16 l_intPropID = 0;

            int l_intValueType;
            UInt32 l_intValue = 0;


            UInt64 l_iPropValue = 0;

            byte[] buffer = null;
            DateTime l_dtDate = DateTime.MinValue;

            string l_lpszPropValue = "";
            Dictionary<UInt16, int> l_hstPropIdsAndVals = new Dictionary<UInt16, int>();
            // The out code page starts as the contact's current code page, so it comes back
            // unchanged unless a 0x3FDE property is found.
            f_PidTagInternetCodepage = m_oContact.InternetCodepage;
            string l_strHex = BitConverter.ToString(p_btData).Replace("-", "");


            try
            {
                // Nothing is parsed unless the mailbox ID is registered in hshMailbox, because the
                // mapping of extended property IDs comes from that mailbox.
                EdbMailbox l_EdbMailbox = m_appVariables.hshMailbox[p_strMailBoxID] as EdbMailbox;
                if (l_EdbMailbox != null)
                {
                    // The blob starts with six skipped bytes, then a 16-bit entry count, then one
                    // 3-byte header per entry made of a value-type byte and a 16-bit property ID.
                    // The values follow in header order. Example: a count of 2 puts the headers at
                    // bytes 8 to 13 and the first value at byte 14.
                    l_msOutLook.Position += 6;
                    l_intNumberOfEntries = l_brOutLook.ReadUInt16();
                    while (l_intNumberOfEntries > 0)
                    {
                        l_intValueType = l_brOutLook.ReadByte();
                        l_intPropID = l_brOutLook.ReadUInt16();

                        // Property IDs must be unique. A repeated ID makes Add throw, the outer
                        // catch logs it, and no value of this blob is applied.
                        l_hstPropIdsAndVals.Add(l_intPropID, l_intValueType);
                        l_intNumberOfEntries--;
                    }

                    // Values are read one after another while the dictionary is enumerated, so the
                    // enumeration must follow header order for each value to be matched with its
                    // own header.
                    foreach (KeyValuePair<UInt16, int> l_kvp in l_hstPropIdsAndVals)
                    {
                        l_lpszPropValue = "";
                        l_intValueType = l_kvp.Value;
                        l_intPropID = l_kvp.Key;
                        // The start of this value is kept for helpers such as ReadRecord. They
                        // read from the original byte array at that offset and hand back the
                        // offset after the record, and the reader is then moved there so the next
                        // value starts in the right place.
                        l_intRecordOffset = (UInt16)l_brOutLook.BaseStream.Position;
                        // Each value-type branch consumes the right number of bytes for its type.
                        // Many values are only skipped; some branches keep a number in l_intValue,
                        // a date in l_dtDate or text in l_lpszPropValue for the switch below.
                        if (l_intValueType == 0x08)
                        {
                            l_intValue = (UInt32)l_brOutLook.ReadByte();
                        }
                        else if (l_intValueType == 0X42)
                        {
                            // Type 0x42 reads a marker byte, then skips 3 more bytes when the
                            // marker is 0x08 and 4 otherwise, so the value takes 4 or 5 bytes in
                            // all.
                            l_intValue = (UInt32)l_brOutLook.ReadByte();
                            if (l_intValue == 0x08)
                                l_brOutLook.ReadBytes(3);
                            else
                                l_brOutLook.ReadBytes(4);
                        }
                        else if (l_intValueType == 0x20)
                        {
                            // Type 0x20 reads a marker byte, then skips 8 bytes for 0x24, 4 bytes
                            // for 0x23, and nothing for any other marker.
                            l_intValue = (UInt32)l_brOutLook.ReadByte();
                            if (l_intValue == 0x24)
                                l_brOutLook.ReadBytes(8);
                            else if (l_intValue == 0x23)
                                l_brOutLook.ReadBytes(4);
                        }
                        else if (l_intValueType == 0x40)
                        {
                            // Type 0x40 is a fixed 12-byte value that is skipped without being
                            // kept.
                            l_brOutLook.ReadBytes(12);
                        }
                        else if (l_intValueType == 0x10)
                        {
                            l_intValue = (UInt32)l_brOutLook.ReadInt16();
                        }
                        else if (l_intValueType == 0x18)
                        {
                            // Type 0x18 starts with a size byte. 0x19 is followed by a one-byte
                            // value, 0x1A by a 16-bit value, and 0x1B by 4 skipped bytes; any
                            // other size byte reads nothing more.
                            int l_bytePropType = l_brOutLook.ReadByte();
                            if (l_bytePropType == 0x19)
                                l_intValue = (UInt32)l_brOutLook.ReadByte();
                            else if (l_bytePropType == 0x1A)
                                l_intValue = l_brOutLook.ReadUInt16();
                            else if (l_bytePropType == 0x1B)
                                l_brOutLook.ReadBytes(4);
                        }
                        else if (l_intPropID == 0x80CE || l_intPropID == 0x80DC)
                        {
                            // Reached only when the value type matched none of the branches above.
                            // The test uses the raw property ID, before any mapping, and the
                            // record is kept as a hex string.
                            buffer = null;
                            m_appVariables.m_objHelper.ReadRecord(p_btData, ref l_intRecordOffset, out buffer);
                            l_brOutLook.BaseStream.Position = l_intRecordOffset;
                            if (buffer != null)
                                l_lpszPropValue = BitConverter.ToString(buffer).Replace("-", "");

                        }
                        else if (l_intValueType == 0x98)//Binary fixed item(Unicode multi-values fixed)
                        {
                            // Type 0x98 skips one byte, reads an item count and skips four bytes
                            // per item; a count of 3 skips 12 bytes.
                            l_brOutLook.BaseStream.Position += 1;
                            uint l_intTotalBytes = (uint)l_brOutLook.ReadByte();
                            l_brOutLook.BaseStream.Position += l_intTotalBytes * 4;

                        }
                        else if (l_intValueType == 0x38)
                        {
                            UInt16 l_intPosition = (UInt16)l_brOutLook.BaseStream.Position;
                            l_dtDate = DateTime.MinValue;
                            // Type 0x38 holds a date. A marker of 0x38 means an 8-byte FILETIME.
                            // Any other marker means a 4-byte count of minutes added to the base
                            // DateTime built below and converted to local time; 1440 minutes adds
                            // exactly one day.
                            l_intValue = (UInt32)l_brOutLook.ReadByte();
                            // Parsing needs at least 4 bytes left after the marker. If the 8-byte
                            // form runs past the end of the blob, the empty catch leaves l_dtDate
                            // at DateTime.MinValue.
                            if (!(l_brOutLook.BaseStream.Length - l_brOutLook.BaseStream.Position < 4))
                            {
                                try
                                {
                                    if (l_intValue == 0x38)
                                    {
                                        l_iPropValue = l_brOutLook.ReadUInt64();
                                        l_dtDate = DateTime.FromFileTime((long)l_iPropValue);
                                    }
                                    else
                                    {
                                        l_iPropValue = l_brOutLook.ReadUInt32();
                                        DateTime l_dtOriDate = new DateTime(1601, 1, 1);
                                        l_dtOriDate = l_dtOriDate.AddMinutes((Int64)l_iPropValue);
                                        l_dtDate = l_dtOriDate.ToLocalTime();
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }

                        }
                        else if (l_intValueType == 0xc8)
                        {
                            // Multi-valued data is read from the original array at the saved
                            // offset, and the reader is then moved past it.
                            m_appVariables.m_objHelper.ReadMultivaluedData_2013(p_btData, ref l_intRecordOffset, out l_lpszPropValue);

                            l_brOutLook.BaseStream.Position = l_intRecordOffset;
                        }
                        else if (l_intValueType == 0x48)
                        {
                            // Types 0x48 and 0x50 are records decoded with the contact's current
                            // code page. Strings read before a later 0x3FDE entry are therefore
                            // decoded with the code page in effect at that point.
                            m_appVariables.m_objHelper.ReadRecord(p_btData, ref l_intRecordOffset, m_oContact.InternetCodepage, out l_lpszPropValue);

                            l_brOutLook.BaseStream.Position = l_intRecordOffset;
                        }
                        else if (l_intValueType == 0x50)
                        {
                            m_appVariables.m_objHelper.ReadRecord(p_btData, ref l_intRecordOffset, m_oContact.InternetCodepage, out l_lpszPropValue);

                            l_brOutLook.BaseStream.Position = l_intRecordOffset;
                        }
                        else if (l_intValueType == 0x30)
                        {
                            // Type 0x30 takes one byte, which is skipped by moving to the value
                            // start plus one. A value type with no branch consumes nothing, so the
                            // next value is read from the same position.
                            l_brOutLook.BaseStream.Position = l_intRecordOffset + 1;
                        }

                        // Mailbox-specific property IDs are translated through
                        // m_extendedPropertyNameMapping. The key is the ID as decimal text, and
                        // the entry holds the target ID as decimal text; for example, 0x8005 is
                        // looked up as "32773". A missing, empty or unparsable mapping keeps the
                        // raw ID.
                        if (l_EdbMailbox.m_extendedPropertyNameMapping != null && l_EdbMailbox.m_extendedPropertyNameMapping.ContainsKey(l_intPropID.ToString()))
                        {
                            try
                            {
                                string l_strTemp = l_EdbMailbox.m_extendedPropertyNameMapping[l_intPropID.ToString()] as string;
                                if (!string.IsNullOrEmpty(l_strTemp))
                                    l_intPropID = System.Convert.ToUInt16(l_strTemp);
                            }
                            catch (System.Exception)
                            {
                            }
                        }
                        // Most cases copy the text value into one field, so a property present in
                        // both blobs ends with the later value. A few cases below merge values or
                        // keep the first value instead.
                        switch (l_intPropID)
                        {

                            case 0x80D8:
                                m_oContact.InternetFreeBusyAddress = l_lpszPropValue;
                                break;
                            case 0x3FD9:
                                m_oContact.Notes = l_lpszPropValue;
                                break;

                            case 0x8002:
                            case 0x80BF:
                                m_oContact.Categories = l_lpszPropValue;
                                break;
                            case 0x3A16:// PidTagCompanyName
                                m_oContact.Companies = l_lpszPropValue;
                                m_oContact.CompanyName = l_lpszPropValue;
                                break;
                            case 0x8152:
                                m_oContact.BillingInformation = l_lpszPropValue;
                                break;
                            case 0x817D:
                                m_oContact.Mileage = l_lpszPropValue;
                                break;
                            case 0x3001:
                                m_oContact.FullName = l_lpszPropValue;
                                break;

                            case 0x3A08:
                                m_oContact.BusinessTelephoneNumber = l_lpszPropValue;
                                break;
                            case 0x3A1B://PidTagBusiness2TelephoneNumber
                                m_oContact.Business2TelephoneNumber = l_lpszPropValue;
                                break;
                            case 0x3A09:
                                m_oContact.HomeTelephoneNumber = l_lpszPropValue;
                                break;
                            case 0x3A2F://PidTagHome2TelephoneNumber
                                // A second home number is appended to the first with a comma, so
                                // "111" followed by "222" gives "111,222". The second number is
                                // also kept alone in Home2TelephoneNumber.
                                if (!String.IsNullOrEmpty(m_oContact.HomeTelephoneNumber))
                                    m_oContact.HomeTelephoneNumber += "," + l_lpszPropValue;
                                else
                                    m_oContact.HomeTelephoneNumber = l_lpszPropValue;
                                m_oContact.Home2TelephoneNumber = l_lpszPropValue;
                                break;
                            case 0x3A11:
                                m_oContact.LastName = l_lpszPropValue;
                                break;
                            case 0x3A17:
                                m_oContact.JobTitle = l_lpszPropValue;
                                break;
                            case 0x3A18:
                                m_oContact.Department = l_lpszPropValue;
                                break;
                            case 0x3A0D:
                            case 0x8208:
                                m_oContact.Location = l_lpszPropValue;
                                break;
                            case 0x3A1A:
                                m_oContact.PrimaryTelephoneNumber = l_lpszPropValue;
                                break;

                            case 0x3A19:
                                m_oContact.OfficeLocation = l_lpszPropValue;
                                break;
                            case 0x3A1C://PidTagMobileTelephoneNumber
                                m_oContact.MobileTelephoneNumber = l_lpszPropValue;
                                break;
                            case 0x3A30:
                                m_oContact.AssistantName = l_lpszPropValue;
                                break;
                            case 0x3A44://PidTagMiddleName
                                m_oContact.MiddleName = l_lpszPropValue;
                                break;
                            case 0x3A4E:
                                m_oContact.ManagerName = l_lpszPropValue;
                                break;
                            case 0x3A59://PidTagHomeAddressCity
                                m_oContact.HomeAddressCity = l_lpszPropValue;
                                break;
                            case 0x3A5A://PidTagHomeAddressCountry
                                m_oContact.HomeAddressCountry = l_lpszPropValue;
                                break;
                            case 0x3A5B://PidTagHomeAddressPostalCode
                                m_oContact.HomeAddressPostalCode = l_lpszPropValue;
                                break;
                            case 0x3A5C://PidTagHomeAddressState
                                m_oContact.HomeAddressState = l_lpszPropValue;
                                break;
                            case 0x3A5D://PidTagHomeAddressStreet
                                m_oContact.HomeAddressStreet = l_lpszPropValue;
                                break;
                            case 0x3A5E://PidTagHomeAddressPostOfficeBox
                                m_oContact.HomeAddressPostOfficeBox = l_lpszPropValue;
                                break;
                            case 0x3A5F://PidTagOtherAddressCity
                                m_oContact.OtherAddressCity = l_lpszPropValue;
                                break;
                            case 0x3A60://PidTagOtherAddressCountry
                                m_oContact.OtherAddressCountry = l_lpszPropValue;
                                break;
                            case 0x3A61://PidTagOtherAddressPostalCode
                                m_oContact.OtherAddressPostalCode = l_lpszPropValue;
                                break;
                            case 0x3A62://PidTagOtherAddressState
                                m_oContact.OtherAddressState = l_lpszPropValue;
                                break;
                            case 0x3A63://PidTagOtherAddressStreet
                                m_oContact.OtherAddressStreet = l_lpszPropValue;
                                break;
                            case 0x3A64://PidTagOtherAddressPostOfficeBox
                                m_oContact.OtherAddressPostOfficeBox = l_lpszPropValue;
                                break;
                            case 0x8080:
                                m_oContact.Email1DisplayName = l_lpszPropValue;
                                break;
                            case 0x8083://PidLidEmail1EmailAddress
                                m_oContact.Email1Address = l_lpszPropValue;
                                break;
                            case 0x8082://PidLidEmail1AddressType
                                m_oContact.Email1AddressType = l_lpszPropValue;
                                break;
                            case 0x8093://PidLidEmail2EmailAddress
                                m_oContact.Email2Address = l_lpszPropValue;
                                break;
                            case 0x8092://PidLidEmail2AddressType
                                m_oContact.Email2AddressType = l_lpszPropValue;
                                break;
                            case 0x8090://PidLidEmail2DisplayName
                                m_oContact.Email2DisplayName = l_lpszPropValue;
                                break;
                            case 0x80A3://PidLidEmail3EmailAddress
                                m_oContact.Email3Address = l_lpszPropValue;
                                break;
                            case 0x80A2://PidLidEmail3AddressType
                                m_oContact.Email3AddressType = l_lpszPropValue;
                                break;
                            case 0x80A0://PidLidEmail3DisplayName
                                m_oContact.Email3DisplayName = l_lpszPropValue;
                                break;
                            case 0x8005:
                            case 0x8035:
                            case 0x8180:
                                // Three property IDs feed FileAs. Only non-empty text is taken, so
                                // the last non-empty value read wins.
                                if (!string.IsNullOrEmpty(l_lpszPropValue))
                                    m_oContact.FileAs = l_lpszPropValue;
                                break;
                            case 0x8062://PidLidInstantMessagingAddress
                                m_oContact.IMAddress = l_lpszPropValue;
                                break;
                            case 0x8046://PidLidWorkAddressCity
                                m_oContact.BusinessAddressCity = l_lpszPropValue;
                                break;
                            case 0x8045://PidLidWorkAddressStreet
                                m_oContact.BusinessAddressStreet = l_lpszPropValue;
                                break;
                            case 0x8047://PidLidWorkAddressState
                                m_oContact.BusinessAddressState = l_lpszPropValue;
                                break;
                            case 0x8049://PidLidWorkAddressCountry
                                m_oContact.BusinessAddressCountry = l_lpszPropValue;
                                break;
                            case 0x8048://PidLidWorkAddressPostalCode
                                m_oContact.BusinessAddressPostalCode = l_lpszPropValue;
                                break;
                            case 0x3A02://PidTagCallbackTelephoneNumber
                                m_oContact.CallbackTelephoneNumber = l_lpszPropValue;
                                break;

                            case 0x3A06:
                                m_oContact.FirstName = l_lpszPropValue;
                                break;
                            case 0x3A1D://PidTagRadioTelephoneNumber
                                m_oContact.RadioTelephoneNumber = l_lpszPropValue;
                                break;
                            case 0x3A1E:
                                m_oContact.CarTelephoneNumber = l_lpszPropValue;
                                break;
                            case 0x3A1F:
                                m_oContact.OtherTelephoneNumber = l_lpszPropValue;
                                break;
                            case 0x3A21:
                                m_oContact.PagerNumber = l_lpszPropValue;
                                break;
                            case 0x3A24:
                                m_oContact.BusinessFaxNumber = l_lpszPropValue;
                                break;
                            case 0x3A23://PidTagOtherFaxNumber
                                m_oContact.OtherFaxNumber = l_lpszPropValue;
                                break;
                            case 0x3A25:
                                m_oContact.HomeFaxNumber = l_lpszPropValue;
                                break;
                            case 0x3A2C:
                                m_oContact.TelexNumber = l_lpszPropValue;
                                break;
                            case 0x3A2D://PidTagISDNNumber
                                m_oContact.ISDNNumber = l_lpszPropValue;
                                break;
                            case 0x3A2E:
                                m_oContact.AssistantTelephoneNumber = l_lpszPropValue;
                                break;

                            case 0x3A4B:
                                m_oContact.TTYTDDTelephoneNumber = l_lpszPropValue;
                                break;

                            case 0x3A57:
                                m_oContact.CompanyMainTelephoneNumber = l_lpszPropValue;
                                break;
                            case 0x3A46:
                                m_oContact.Profession = l_lpszPropValue;
                                break;
                            case 0x3A48:
                                m_oContact.Spouse = l_lpszPropValue;
                                break;
                            case 0x3A50:
                                // PersonalHomePage keeps its first non-empty value, and Hobby
                                // below does the same.
                                if (string.IsNullOrEmpty(m_oContact.PersonalHomePage))
                                    m_oContact.PersonalHomePage = l_lpszPropValue;
                                break;
                            case 0x3A51://PidTagBusinessHomePage
                                m_oContact.WebPage = l_lpszPropValue;
                                break;
                            case 0x3A43:
                                if (string.IsNullOrEmpty(m_oContact.Hobby))
                                    m_oContact.Hobby = l_lpszPropValue;
                                break;
                            case 0x0C1A:
                                m_oContact.SenderName = (l_lpszPropValue);
                                break;
                            case 0x0C1F://PidTagSenderEmailAddress
                                m_oContact.SenderEmailAddress = (l_lpszPropValue);
                                break;
                            case 0x0C1E://PidTagSenderAddressType
                                m_oContact.SenderEmailType = (l_lpszPropValue);
                                break;
                            case 0x3A05:
                                m_oContact.Suffix = l_lpszPropValue;
                                break;
                            case 0x3A0A:
                                m_oContact.Initials = l_lpszPropValue;
                                break;
                            case 0x3A41:
                                // Anniversary and Birthday take l_dtDate, which only the 0x38
                                // branch assigns.
                                m_oContact.Anniversary = l_dtDate;
                                break;
                            case 0x3A42:
                                m_oContact.Birthday = l_dtDate;
                                break;
                            case 0x3A45:
                                m_oContact.Title = l_lpszPropValue;
                                break;
                            case 0x3A4F:
                                m_oContact.NickName = l_lpszPropValue;
                                break;
                            case 0x8015:
                                // HasPicture is true only when l_intValue is exactly 1.
                                // SetMessageTableFields_2013 later uses this flag to mark the
                                // contact photo attachment.
                                if (l_intValue == 0x01)
                                    m_oContact.HasPicture = true;
                                else
                                    m_oContact.HasPicture = false;
                                break;
                            case 0x0037://PR_SUBJECT_W ->PidTagSubject
                                // Either subject property fills Subject only while it is empty, so
                                // whichever comes first wins.
                                if (string.IsNullOrEmpty(m_oContact.Subject))
                                    m_oContact.Subject = l_lpszPropValue;
                                break;
                            case 0x0E1D:
                                if (string.IsNullOrEmpty(m_oContact.Subject))
                                    m_oContact.Subject = l_lpszPropValue;
                                break;
                            case 0x3FDE:
                                // This code page goes both to the contact and back through the out
                                // parameter, where SetMessageTableFields_2013 uses it to decode
                                // the body.
                                f_PidTagInternetCodepage = (int)l_intValue;
                                m_oContact.InternetCodepage = f_PidTagInternetCodepage;
                                break;

                            case 0x0E06:
                                // Blob dates fill ReceivedTime and SentOn only while they still
                                // hold DateTime.MinValue. The DateReceived and DateSent columns
                                // later overwrite them.
                                if (System.DateTime.MinValue == m_oContact.ReceivedTime)
                                    m_oContact.ReceivedTime = l_dtDate;
                                break;

                            case 0x0039:
                                if (System.DateTime.MinValue == m_oContact.SentOn)
                                    m_oContact.SentOn = l_dtDate;
                                break;
                        }
                    }
                }

                l_hstPropIdsAndVals.Clear();
            }
            catch (System.Exception exp)
            {
                // Any failure stops parsing at the current entry; fields already written stay on
                // the contact.
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return l_bResult;
        }
    }
}
