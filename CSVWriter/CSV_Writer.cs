/*
 * Exports mail, appointment, contact and generic record items as rows of CSV files, with one
 * CSVExport instance per header key. AddItem reads the columns named in that item's header set
 * from the item by reflection and turns each value into text. HTML and RTF bodies go through the
 * converter in m_objOffice by way of GUID-named temp files. The instance is created on first use
 * by createCSVFiles and cached in exportInstance. It may split its file at the size limit before
 * each row is added, and every AddItem call ends by raising a success or failure event. Release
 * disposes the converter, removes the temp folder and saves the CSVExport that AddItem used last.
 */
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using CSVExport;
using Logger;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using SMI = TORTEZA.DalvoNix;

namespace CSVWriter
{
    public class CSV_Writer : IWriter
    {
        #region Variables

        /// <summary>
        /// Created the first time an HTML or RTF body is converted and reused for later items;
        /// Release disposes it and sets it back to null.
        /// </summary>
        private SautinSoft.UseOffice m_objOffice;
        /// <summary>
        /// The four stream fields are used only inside the two conversion methods, which set them
        /// back to null in their finally blocks.
        /// </summary>
        private FileStream m_destination_file_stream;
        private StreamReader m_destination_stream_reader;
        private FileStream m_source_file_stream;
        private StreamWriter m_source_stream_writer;
        private string m_DestinationFolderPath;
        /// <summary>
        /// The export instance for the item being added, picked from exportInstance by each AddItem
        /// branch; Release calls saveCSVFile on whichever instance it last held.
        /// </summary>
        private CSVExport.CSVExport m_add_item_csv_export;
        /// <summary>
        /// Set by every AddItem call to the CSV_Export temp folder, and deleted with its contents
        /// by Release.
        /// </summary>
        string temp_storage = string.Empty;
        /// <summary>
        /// The four temp paths below get fresh GUID names on every AddItem call, so conversions for
        /// different items never write to the same file.
        /// </summary>
        private string m_source_html_file;
        private string m_destination_text_file_for_html;
        private string m_destination_text_file_for_rtf;
        private string m_source_rtf_file;
        /// <summary>
        /// Outcome of the current AddItem call; it decides which event the finally block raises and
        /// is the method's return value.
        /// </summary>
        private bool m_item_bool;
        /// <summary>
        /// Keyed by the string handed to createCSVFiles: "APPOINTMENT", "NOTE", the Contact class
        /// type name, or a generic item's full type name.
        /// </summary>
        private Dictionary<string, CSVExport.CSVExport> exportInstance;
        /// <summary>
        /// The same dictionary object as _object_WriterParams.csv_headers, so a file name written
        /// here by the Contact branch is also what createCSVFiles reads.
        /// </summary>
        private Dictionary<string, CSVParams> m_header_content;
        /// <summary>
        /// Zero until the first createCSVFiles call copies SizeLimit into it; it is then passed to
        /// split_csv_ifMaxSize_exceed before each row.
        /// </summary>
        private long m_CSV_Size;
        private string m_Saved_file_path = string.Empty, m_Original_file_path = string.Empty;
        /// <summary>
        /// Defaults to false, and while it is false AddItem writes no mail, appointment or contact
        /// rows; the DiskFullContinue property reads and writes this same field.
        /// </summary>
        public bool m_blDiskFullContinue;
        /// <summary>
        /// Static, so every writer instance logs through this one logger.
        /// </summary>
        public static ExceptionLogger m_objLogFile = new ExceptionLogger("CSVWriter");
        #endregion Variables

        #region Member Objects

        /// <summary>
        /// Its p_strPath is overwritten with the item's destination folder on every AddItem call
        /// before any export instance is created.
        /// </summary>
        private CreateWriterParams _object_WriterParams;
        /// <summary>
        /// Contact CSV file names already created in this writer; a name found here means the
        /// cached Contact export is reused instead of a new one being built.
        /// </summary>
        public List<string> filePath = new List<string>();

        #endregion Member Objects

        #region Constructor

        /// <summary>
        /// If p_objCreateParam is null, reading csv_headers throws; the error is logged and the
        /// writer is left with only exportInstance set, so later AddItem calls fail.
        /// </summary>
        public CSV_Writer(CreateWriterParams p_objCreateParam)
        {
            try
            {
                exportInstance = new Dictionary<string, CSVExport.CSVExport>();
                m_header_content = p_objCreateParam.csv_headers;
                _object_WriterParams = p_objCreateParam;
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("CSVWriter", "CSVWriter Constructor", "Exception : " + ex);
            }
        }

        #endregion Constructor

        #region Private Function

        #region New Function

        /// <summary>
        /// Builds a CSVExport for the key only when the header set contains that key, writing into
        /// the current p_strPath under the key's csv_file_name. If the key is missing, or any step
        /// throws (the exception is dropped silently), nothing is stored. The caller's TryGetValue
        /// then leaves m_add_item_csv_export null, the next call on it throws, and the item fails.
        /// </summary>
        private void createCSVFiles(string pString_key)
        {
            CSVExport.CSVExportParams p_pobjExportParams = null;
            try
            {
                if (_object_WriterParams.csv_headers.ContainsKey(pString_key))
                {
                    CSVExport.CSVExport m_export_csv = null;
                    p_pobjExportParams = new CSVExport.CSVExportParams();
                    p_pobjExportParams.sDestinationPath = _object_WriterParams.p_strPath;
                    p_pobjExportParams.sFileName = m_header_content[pString_key].csv_file_name;
                    // Refreshed from SizeLimit on every creation, so a changed limit takes effect
                    // only for export instances created after the change.
                    m_CSV_Size = _object_WriterParams.SizeLimit;
                    // Creates the destination folder, including missing parents, before the
                    // exporter is built on it.
                    if (!System.IO.Directory.Exists(p_pobjExportParams.sDestinationPath))
                    {
                        System.IO.Directory.CreateDirectory(p_pobjExportParams.sDestinationPath);
                    }
                    if (p_pobjExportParams != null)
                    {
                        // m_Saved_file_path records the destination folder of the export instance
                        // created most recently.
                        m_Saved_file_path = p_pobjExportParams.sDestinationPath;
                    }
                    p_pobjExportParams.sDestinationPath = m_Saved_file_path;
                    m_export_csv = new CSVExport.CSVExport(p_pobjExportParams);
                    // In New mode a header row is written from the key's properties; in Append
                    // mode the existing file is continued. Any other mode stores an instance that
                    // does neither.
                    if (_object_WriterParams.objMode == Mode.New)
                    {
                        // A header set whose properties are null gets no header row, but its
                        // instance is still created and stored.
                        if (_object_WriterParams.csv_headers[pString_key].properties != null)
                            m_export_csv.AddCSVHeader(_object_WriterParams.csv_headers[pString_key].properties);
                    }
                    else if (_object_WriterParams.objMode == Mode.Append)
                    {
                        m_export_csv.appendCSVFile();
                    }
                    // A second call for one key (contacts of another destination folder) replaces
                    // the stored instance with the new file's.
                    exportInstance[pString_key] = m_export_csv;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Declared for the interface; no code here raises it.
        /// </summary>
        public event ExportDriveFull OnExportDriveFull;

        public event ExportFailure OnExportFailure;

        public event ExportSuccess OnExportSuccess;

        /// <summary>
        /// Branches on the message item's class type, or falls through to ExportGenericEntities
        /// when only a generic item is set. When both are null nothing is written and the failure
        /// event is raised.
        /// </summary>
        public bool AddItem(SMI.Folder p_objFolder, CreateParams p_objParams)
        {
            Dictionary<string, string> tmpMessageTableDictionary = new Dictionary<string, string>();
            ItemInfo itemInfo = new ItemInfo();
            // Changes the path on the caller's object itself. Passing the same CreateParams twice
            // nests the folder again: "T" becomes "T\\CSV_Export", then
            // "T\\CSV_Export\\CSV_Export".
            p_objParams.TempStorageFolderPath = p_objParams.TempStorageFolderPath + "\\CSV_Export";
            temp_storage = p_objParams.TempStorageFolderPath;
            System.IO.Directory.CreateDirectory(temp_storage);
            m_source_html_file = temp_storage + "\\" + Guid.NewGuid().ToString() + ".html";
            m_destination_text_file_for_html = temp_storage + "\\" + Guid.NewGuid().ToString() + ".txt";
            m_destination_text_file_for_rtf = temp_storage + "\\" + Guid.NewGuid().ToString() + ".txt";
            m_source_rtf_file = temp_storage + "\\" + Guid.NewGuid().ToString() + ".rtf";
            // Only export instances created after this point use this folder; instances already
            // cached keep writing where they were first created.
            _object_WriterParams.p_strPath = p_objParams.DestinationFolderPath;
            object temp_data = null;
            m_item_bool = false;
            try
            {
                // Message items take precedence; objGenericItem is used only when
                // objGenericMsgItem is null.
                if (p_objParams.objGenericMsgItem != null)
                {
                    // The runtime type, not the declared one, so reflection finds properties that
                    // exist only on the concrete item class.
                    var classType = p_objParams.objGenericMsgItem.GetType();
                    #region SMI.IPMClassType.Appointment:
                    switch (p_objParams.objGenericMsgItem.m_objIPMClassType)
                    {
                        case SMI.IPMClassType.Appointment:
                            // The appointment CSV is looked up and created under "APPOINTMENT",
                            // while its column list below comes from the entry named by the
                            // Appointment enum value.
                            if (exportInstance.ContainsKey("APPOINTMENT"))
                            {
                                exportInstance.TryGetValue("APPOINTMENT", out m_add_item_csv_export);
                            }
                            else
                            {
                                createCSVFiles("APPOINTMENT");
                                exportInstance.TryGetValue("APPOINTMENT", out m_add_item_csv_export);
                            }
                            // Each header key becomes one cell, and the cells follow the key order
                            // of the properties dictionary.
                            foreach (string key in m_header_content[SMI.IPMClassType.Appointment.ToString()].properties.Keys)
                            {
                                // Each cell starts as an empty string, so a branch that adds
                                // nothing (no attachments) still yields an empty cell.
                                temp_data = new object();
                                temp_data = "";
                                try
                                {
                                    // Joins the attachment names, using FileName and falling back
                                    // to DisplayName, with " , " after every attachment but the
                                    // last. Three attachments "a.pdf", one with only DisplayName
                                    // "Note", and "b.txt" give "a.pdf , Note , b.txt". An
                                    // attachment with neither name adds nothing.
                                    if (key == "AttachmentNames")
                                    {
                                        for (int iAttchIndx = 0; iAttchIndx < p_objParams.objGenericMsgItem.Attachments.Count; iAttchIndx++)
                                        {
                                            SMI.Attachment objAttch = (SMI.Attachment)p_objParams.objGenericMsgItem.Attachments[iAttchIndx];
                                            if (iAttchIndx == (p_objParams.objGenericMsgItem.Attachments.Count - 1))
                                            {
                                                if (!string.IsNullOrEmpty(objAttch.FileName)) temp_data += Convert.ToString(objAttch.FileName);
                                                else if (!string.IsNullOrEmpty(objAttch.DisplayName)) temp_data += Convert.ToString(objAttch.DisplayName);
                                            }
                                            else
                                            {
                                                if (!string.IsNullOrEmpty(objAttch.FileName)) temp_data += Convert.ToString(objAttch.FileName) + " , ";
                                                else if (!string.IsNullOrEmpty(objAttch.DisplayName)) temp_data += objAttch.DisplayName + " , ";
                                            }
                                        }
                                    }
                                    else if (key == "HTMLBody")
                                    {
                                        // If the type has no such property, GetProperty returns
                                        // null and GetValue throws, so the catch below leaves the
                                        // cell empty. A null body also ends in the catch, because
                                        // the converter calls ToString on it before its own try.
                                        temp_data = classType.GetProperty(key).GetValue(p_objParams.objGenericMsgItem, null);
                                        temp_data = get_html_content_to_plain_text(temp_data);
                                    }
                                    else if (key == "RTFBody")
                                    {
                                        temp_data = classType.GetProperty(key).GetValue(p_objParams.objGenericMsgItem, null);
                                        temp_data = get_rtf_content_to_plaint_text(temp_data);
                                    }
                                    else
                                    {
                                        temp_data = classType.GetProperty(key).GetValue(p_objParams.objGenericMsgItem, null);
                                    }
                                    // A property that returns null is written as an empty cell
                                    // rather than skipped, so every row has one cell per header
                                    // key.
                                    if (temp_data == null) temp_data = "";
                                }
                                catch (Exception ex)
                                {
                                    temp_data = "";
                                }
                                // Header keys come from a dictionary and are unique, so Add here
                                // never meets a duplicate key.
                                tmpMessageTableDictionary.Add(key, Convert.ToString(temp_data.ToString()));
                            }
                            if (p_objParams.objGenericMsgItem != null)
                            {
                                // The cast throws if an item is tagged as an appointment but has
                                // another type; the outer catch logs it and the item is reported
                                // as failed.
                                SMI.AppointmentItem objAppointmentItem = (SMI.AppointmentItem)p_objParams.objGenericMsgItem;
                                itemInfo.Subject = objAppointmentItem.Subject;
                                itemInfo.MD5 = objAppointmentItem.MD5;
                                itemInfo.Type = ItemType.Appointment;
                                // The reader ID is taken from the mailbox reached through the
                                // appointment's folder ID.
                                itemInfo.ReaderID = objAppointmentItem.Appointment_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                                itemInfo.SHA1 = objAppointmentItem.SHA1;
                                itemInfo.ExportedEntryID = objAppointmentItem.Appointment_ID.GetUniqueID();
                            }
                            break;
                        #endregion SMI.IPMClassType.Appointment:

                        #region SMI.IPMClassType.Mail:
                        // Mail items share one CSV, looked up and created under "NOTE", while
                        // their columns come from the entry named by the Mail enum value.
                        case SMI.IPMClassType.Mail:
                            if (exportInstance.ContainsKey("NOTE"))
                            {
                                exportInstance.TryGetValue("NOTE", out m_add_item_csv_export);
                            }
                            else
                            {
                                createCSVFiles("NOTE");
                                exportInstance.TryGetValue("NOTE", out m_add_item_csv_export);
                            }
                            // Same cell rules as the appointment loop, except that the cell is
                            // added inside both the try and the catch. The finally resets
                            // temp_data, so it is null once the loop ends.
                            foreach (string key in m_header_content[SMI.IPMClassType.Mail.ToString()].properties.Keys)
                            {
                                temp_data = new object();
                                temp_data = "";
                                try
                                {
                                    if (key == "AttachmentNames")
                                    {
                                        for (int iAttchIndx = 0; iAttchIndx < p_objParams.objGenericMsgItem.Attachments.Count; iAttchIndx++)
                                        {
                                            SMI.Attachment objAttch = (SMI.Attachment)p_objParams.objGenericMsgItem.Attachments[iAttchIndx];
                                            if (iAttchIndx == (p_objParams.objGenericMsgItem.Attachments.Count - 1))
                                            {
                                                if (!string.IsNullOrEmpty(objAttch.FileName)) temp_data += Convert.ToString(objAttch.FileName);
                                                else if (!string.IsNullOrEmpty(objAttch.DisplayName)) temp_data += Convert.ToString(objAttch.DisplayName);
                                            }
                                            else
                                            {
                                                if (!string.IsNullOrEmpty(objAttch.FileName)) temp_data += Convert.ToString(objAttch.FileName) + " , ";
                                                else if (!string.IsNullOrEmpty(objAttch.DisplayName)) temp_data += objAttch.DisplayName + " , ";
                                            }
                                        }
                                    }
                                    else if (key == "HTMLBody")
                                    {
                                        temp_data = classType.GetProperty(key).GetValue(p_objParams.objGenericMsgItem, null);
                                        temp_data = get_html_content_to_plain_text(temp_data);
                                    }
                                    else if (key == "RTFBody")
                                    {
                                        temp_data = classType.GetProperty(key).GetValue(p_objParams.objGenericMsgItem, null);
                                        temp_data = get_rtf_content_to_plaint_text(temp_data);
                                    }
                                    else
                                    {
                                        temp_data = classType.GetProperty(key).GetValue(p_objParams.objGenericMsgItem, null);
                                    }
                                    // A null property value becomes an empty cell.
                                    if (temp_data == null) temp_data = "";
                                    tmpMessageTableDictionary.Add(key, Convert.ToString(temp_data.ToString()));
                                }
                                catch (Exception ex)
                                {
                                    temp_data = "";
                                    tmpMessageTableDictionary.Add(key, Convert.ToString(temp_data.ToString()));
                                }
                                finally
                                {
                                    temp_data = null;
                                }
                            }
                            if (p_objParams.objGenericMsgItem != null)
                            {
                                SMI.Mail objMail = (SMI.Mail)p_objParams.objGenericMsgItem;
                                itemInfo.Type = ItemType.Mail;
                                itemInfo.Subject = objMail.Subject;
                                itemInfo.MD5 = objMail.MD5;
                                // Only mail items carry an EML path into the item info.
                                itemInfo.EmlPath = objMail.m_strEMLFilePath;
                                itemInfo.ReaderID = objMail.m_objMailID.m_objFolderID.m_objMailboxId.m_strReaderID;
                                itemInfo.SHA1 = objMail.SHA1;
                                itemInfo.ExportedEntryID = objMail.m_objMailID.GetUniqueID();
                            }
                            break;
                        #endregion SMI.IPMClassType.Mail:

                        #region SMI.IPMClassType.Contact:
                        case SMI.IPMClassType.Contact:
                            // The contact CSV is named after the last segment of the destination
                            // path: "D:\\Out\\Friends" gives "Friends.csv". A trailing backslash
                            // leaves an empty last segment, so the name is ".csv".
                            string[] split = p_objParams.DestinationFolderPath.Split(new char[] { '\\' });

                            m_header_content[SMI.IPMClassType.Contact.ToString()].csv_file_name = split[split.Length - 1] + ".csv";
                            // The file name is checked against filePath, the list of contact files
                            // this writer has already created.
                            if (filePath != null && filePath.Contains(m_header_content[SMI.IPMClassType.Contact.ToString()].csv_file_name))
                            {
                                exportInstance.TryGetValue(SMI.IPMClassType.Contact.ToString(), out m_add_item_csv_export);
                            }
                            else
                            {
                                // Re-entry uses the same Contact key: createCSVFiles stores the
                                // new file's instance in place of the old one.
                                createCSVFiles(SMI.IPMClassType.Contact.ToString());
                                exportInstance.TryGetValue(SMI.IPMClassType.Contact.ToString(), out m_add_item_csv_export);
                                // Recorded after creation so that later contacts with the same
                                // destination folder name take the reuse branch above.
                                filePath.Add(m_header_content[SMI.IPMClassType.Contact.ToString()].csv_file_name);
                            }


                            foreach (string key in m_header_content[SMI.IPMClassType.Contact.ToString()].properties.Keys)
                            {
                                temp_data = new object();
                                temp_data = "";
                                try
                                {
                                    // The property is read before the special cases below. A
                                    // missing property throws here, skips them, and the catch
                                    // writes whatever temp_data holds, which is the empty string
                                    // set just above.
                                    temp_data = classType.GetProperty(key).GetValue(p_objParams.objGenericMsgItem, null);

                                    // These three contact fields are always written as empty
                                    // cells, whatever value the item holds.
                                    if (key.Equals("Anniversary") || key.Equals("Gender") || key.Equals("Sensitivity"))
                                    {
                                        temp_data = "";
                                    }

                                    if (key.Equals("Attachments") && p_objParams.objGenericMsgItem.Attachments != null)
                                    {
                                        string attachmentsList = "";
                                        foreach (SMI.Attachment att in p_objParams.objGenericMsgItem.Attachments) {
                                            attachmentsList = attachmentsList + att.FileName + ",";
                                        }
                                        temp_data = attachmentsList;
                                    }

                                    if (temp_data == null) temp_data = "";
                                    tmpMessageTableDictionary.Add(key, Convert.ToString(temp_data.ToString()));
                                }
                                catch (Exception ex)
                                {
                                    if (temp_data == null) temp_data = "";
                                    tmpMessageTableDictionary.Add(key, Convert.ToString(temp_data.ToString()));
                                }
                            }
                            if (p_objParams.objGenericMsgItem != null)
                            {
                                // Contacts set no MD5, SHA1 or EML path in the item info, so those
                                // stay at their defaults.
                                SMI.ContactItem objContactItem = (SMI.ContactItem)p_objParams.objGenericMsgItem;
                                itemInfo.Subject = objContactItem.Subject;
                                itemInfo.Type = ItemType.Contact;
                                itemInfo.ReaderID = objContactItem.Contact_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                                itemInfo.ExportedEntryID = objContactItem.Contact_ID.GetUniqueID();
                            }
                            break;
                        #endregion SMI.IPMClassType.Contact:

                        // Unknown class types are only logged. No row is written and the item
                        // fails.
                        default:
                            m_objLogFile.LogError("", "", "Default: Type not found: " + p_objParams.objGenericMsgItem.m_objIPMClassType.ToString() + "Type : " + classType.FullName);
                            // Mail and appointment types are cast only to log their source path,
                            // folder path and MD5; other types log just the class type and its
                            // name.
                            if (classType.FullName.Contains("Mail"))
                            {
                                SMI.Mail msg = (SMI.Mail)p_objParams.objGenericMsgItem;
                                m_objLogFile.LogError("", "", "source path: " + msg.SourceFilePath + " Folder path : " + msg.FolderPath + " md5 : " + msg.MD5);
                            }
                            else if (classType.FullName.Contains("AppointmentItem"))
                            {
                                SMI.AppointmentItem msg = (SMI.AppointmentItem)p_objParams.objGenericMsgItem;
                                m_objLogFile.LogError("", "", "source path: " + msg.SourceFilePath + " Folder path : " + msg.FolderPath + " md5 : " + msg.MD5);
                            }

                            // Returning here still runs the finally block, and because m_item_bool
                            // is false it raises the failure event before the method returns.
                            return false;
                    }

                    // The row is written only when DiskFullContinue is true. Otherwise the item
                    // fails.
                    if (m_blDiskFullContinue)
                    {
                        // The size check runs before the add, so the row goes into the new part if
                        // a split happens, and the file path read next is the file that received
                        // the row.
                        m_add_item_csv_export.split_csv_ifMaxSize_exceed(m_CSV_Size);
                        m_item_bool = m_add_item_csv_export.AddEntry(tmpMessageTableDictionary);
                        itemInfo.SavedFilePath = m_add_item_csv_export.m_DestinationFilePath;
                        itemInfo.OriginalFilePath = m_add_item_csv_export.m_DestinationFilePath;
                    }
                }
                else if (p_objParams.objGenericItem != null)
                {
                    // Generic records follow their own path, and that path writes the row whatever
                    // DiskFullContinue is set to.
                    m_item_bool = ExportGenericEntities(p_objParams, ref itemInfo);
                }
            }
            catch (Exception ex)
            {
                // Any exception from casting, lookup or writing ends here, leaving m_item_bool
                // false or as the add left it.
                m_objLogFile.LogError("CSVWriter", "AddItem Method", "Exception : " + ex);
                m_objLogFile.LogError("STACK TRACE", "", ex.StackTrace.ToString());
            }
            finally
            {
                tmpMessageTableDictionary = null;
                if (temp_data != null)
                {
                    temp_data = null;
                }
                // m_item_bool is reset at the start of each call, so an item that throws before
                // any add fails.
                if (m_item_bool)
                {
                    RaiseOnExportSuccess(itemInfo);
                }
                else
                {
                    // Only the failure path sets an error message on the item info.
                    itemInfo.ErrorMsg = "Fail To Export";
                    RaiseOnExportFailure(itemInfo);
                }
            }

            return m_item_bool;
        }

        /// <summary>
        /// Maps three record type names to the name of their ID property; any other type returns
        /// null. Because Convert.ToString turns a null object into an empty string, a failed lookup
        /// inside getUniqueId yields "" rather than null.
        /// </summary>
        private string GetExportedEntryID(SMI.GenericEntity pGenericEntity)
        {
            string strEntryID = null;
            try
            {
                switch (pGenericEntity.GetType().FullName)
                {
                    case "FileItems.ChatRecord":
                        strEntryID = Convert.ToString(getUniqueId(pGenericEntity, "ChatID", "GetUniqueId"));
                        break;
                    case "FileItems.CallRecord":
                        strEntryID = Convert.ToString(getUniqueId(pGenericEntity, "CallID", "GetUniqueId"));
                        break;
                    case "FileItems.SMSRecord":
                        strEntryID = Convert.ToString(getUniqueId(pGenericEntity, "SMSID", "GetUniqueId"));
                        break;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("CSVWriter", " GetExportedEntryID : ", "Exception : " + ex);
            }

            return strEntryID;
        }

        /// <summary>
        /// Reads the named property, then calls the named parameterless method on that value
        /// through the property's declared type. A missing property or method, or a null property
        /// value, throws; the error is logged and null is returned.
        /// </summary>
        private object getUniqueId(SMI.GenericEntity pGenericEntity, string pPropertyName, string pMethodName)
        {
            Object id = null;
            Object uniqueID = null;
            try
            {
                Type classtype = pGenericEntity.GetType().GetProperty(pPropertyName).PropertyType;
                id = pGenericEntity.GetType().GetProperty(pPropertyName).GetValue(pGenericEntity, null);
                uniqueID = classtype.GetMethod(pMethodName).Invoke(id, null);
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("CSVWriter", " getUniqueId : ", "Exception : " + ex);
            }

            return uniqueID;
        }

        /// <summary>
        /// Builds a row for a non-message record, using the header set and export instance keyed by
        /// the record's full type name. With no header set for that name, the indexer throws
        /// KeyNotFoundException; it is logged by the outer catch and false is returned with nothing
        /// written.
        /// </summary>
        private bool ExportGenericEntities(CreateParams p_objParams, ref ItemInfo p_InfoObj)
        {
            Object temp_data = null;
            Dictionary<string, string> tmpMessageTableDictionary = new Dictionary<string, string>();
            bool blAddItem = false;
            try
            {
                Type classType = p_objParams.objGenericItem.GetType();

                Dictionary<string, string> propertyList = m_header_content[classType.FullName].properties;

                if (exportInstance.ContainsKey(classType.FullName))
                {
                    exportInstance.TryGetValue(classType.FullName, out m_add_item_csv_export);
                }
                else
                {
                    createCSVFiles(classType.FullName);
                    exportInstance.TryGetValue(classType.FullName, out m_add_item_csv_export);
                }
                // Each listed property becomes one cell; a missing property is logged and written
                // as an empty cell, so one bad column does not drop the row.
                foreach (string key in propertyList.Keys)
                {
                    temp_data = new object();
                    try
                    {
                        temp_data = classType.GetProperty(key).GetValue(p_objParams.objGenericItem, null);
                        if (temp_data == null) temp_data = "";
                        tmpMessageTableDictionary.Add(key, Convert.ToString(temp_data.ToString()));
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.LogError("CSVWriter", " ExportGenericEntities  Loop : ", "Exception : " + ex);
                        temp_data = "";
                        tmpMessageTableDictionary.Add(key, Convert.ToString(temp_data.ToString()));
                    }
                    temp_data = null;
                }
                // Split and add run in the same order as in AddItem, so the paths recorded next
                // name the file that got the row.
                m_add_item_csv_export.split_csv_ifMaxSize_exceed(m_CSV_Size);
                blAddItem = m_add_item_csv_export.AddEntry(tmpMessageTableDictionary);

                p_InfoObj.OriginalFilePath = p_InfoObj.SavedFilePath = m_add_item_csv_export.m_DestinationFilePath;
                p_InfoObj.ExportedEntryID = GetExportedEntryID(p_objParams.objGenericItem);

                try
                {
                    // Records without a MessengerMD5 property throw here and are ignored silently,
                    // leaving MD5 unset; a null value becomes "".
                    p_InfoObj.MD5 = Convert.ToString(classType.GetProperty("MessengerMD5").GetValue(p_objParams.objGenericItem, null));
                }
                catch (Exception)
                {
                }

                try
                {
                    // Types other than these three leave Type at whatever the caller's ItemInfo
                    // already held.
                    switch (classType.FullName)
                    {
                        case "FileItems.ChatRecord":
                            p_InfoObj.Type = ItemType.ChatRecord;
                            break;
                        case "FileItems.CallRecord":
                            p_InfoObj.Type = ItemType.CallRecord;
                            break;
                        case "FileItems.SMSRecord":
                            p_InfoObj.Type = ItemType.SMSRecord;
                            break;
                    }
                }
                catch (Exception ex)
                {
                    m_objLogFile.LogError("CSVWriter", " ExportGenericEntities : ", " Unable to set the Item type : Exception : " + ex);
                }
                finally
                {
                    tmpMessageTableDictionary = null;
                    temp_data = null;
                }
            }
            catch (Exception ex)
            {
                // Failures before AddEntry leave blAddItem false, but a failure after a row was
                // added still returns true.
                m_objLogFile.LogError("CSVWriter", " ExportGenericEntities : ", "Exception : " + ex);
            }

            return blAddItem;
        }

        /// <summary>
        /// Writes the RTF text to this call's temp .rtf file, converts it to text with the office
        /// converter, and reads the result back. A null argument throws at ToString before the try
        /// and reaches the caller.
        /// </summary>
        public object get_rtf_content_to_plaint_text(Object p_temp_data)
        {
            String p_strMessageBody = p_temp_data.ToString();
            try
            {
                if (m_objOffice == null)
                {
                    m_objOffice = new SautinSoft.UseOffice();
                    m_objOffice.Serial = "YOUR-USEOFFICE-SERIAL";
                }
                // Conversion runs only when at least one of the two temp files is missing; if both
                // already exist, the input text is returned unconverted.
                if (System.IO.File.Exists(m_source_rtf_file) == false || System.IO.File.Exists(m_destination_text_file_for_rtf) == false)
                {
                    // Create makes an empty file (truncating any existing one), which is then
                    // reopened in append mode for the body to be written.
                    m_source_file_stream = System.IO.File.Create(m_source_rtf_file);
                    m_source_file_stream.Dispose();
                    m_source_file_stream.Close();
                    m_source_file_stream = new FileStream(m_source_rtf_file, FileMode.Append, FileAccess.Write);
                    m_source_stream_writer = new StreamWriter(m_source_file_stream);
                    m_source_stream_writer.WriteLine(p_strMessageBody);
                    m_source_stream_writer.Dispose();
                    m_source_stream_writer.Close();
                    // The writer was closed above, so the full RTF text is on disk before the
                    // converter reads it.
                    m_objOffice.ConvertFile(m_source_rtf_file, m_destination_text_file_for_rtf, SautinSoft.UseOffice.eDirection.RTF_to_TEXT);
                    m_destination_file_stream = new FileStream(m_destination_text_file_for_rtf, FileMode.Open, FileAccess.Read);
                    m_destination_stream_reader = new StreamReader(m_destination_file_stream);
                    p_strMessageBody = m_destination_stream_reader.ReadToEnd(); // string obtained
                    m_destination_stream_reader.Dispose();
                    m_destination_stream_reader.Close();
                    m_destination_file_stream.Dispose();
                    m_destination_file_stream.Close();
                }
                if (p_strMessageBody != null)
                {
                    return p_strMessageBody;
                }
                else
                {
                    return p_strMessageBody = string.Empty;
                }
            }
            catch (Exception ex)
            {
                // p_strMessageBody is replaced only after a successful read, so a failure during
                // conversion returns the raw RTF text as the cell.
                m_objLogFile.LogError("CSVWriter", "get_rtf_content_to_plaint_text", "Exception : " + ex);
                return p_strMessageBody;
            }
            finally
            {
                // Both temp files are deleted only when both exist; a lone leftover file remains
                // until Release removes the whole temp folder.
                if (System.IO.File.Exists(m_destination_text_file_for_rtf) && System.IO.File.Exists(m_source_rtf_file))
                {
                    System.IO.File.Delete(m_destination_text_file_for_rtf);
                    System.IO.File.Delete(m_source_rtf_file);
                }
                m_destination_stream_reader = null;
                m_destination_file_stream = null;
                m_source_stream_writer = null;
                m_source_file_stream = null;
            }
        }

        /// <summary>
        /// Same round trip as the RTF method but for HTML, and it always converts, since it has no
        /// check on whether the temp files already exist. A null argument throws before the try.
        /// </summary>
        public object get_html_content_to_plain_text(Object p_temp_data)
        {
            string tempdata = p_temp_data.ToString();
            try
            {
                if (m_objOffice == null)
                {
                    m_objOffice = new SautinSoft.UseOffice();
                    m_objOffice.Serial = "YOUR-USEOFFICE-SERIAL";
                }
                // Create truncates any file already at this path, so no text from a previous
                // conversion is mixed in.
                m_source_file_stream = System.IO.File.Create(m_source_html_file);
                m_source_file_stream.Dispose();
                m_source_file_stream.Close();
                m_source_file_stream = new FileStream(m_source_html_file, FileMode.Append, FileAccess.Write);
                m_source_stream_writer = new StreamWriter(m_source_file_stream);
                m_source_stream_writer.WriteLine(tempdata);
                m_source_stream_writer.Dispose();
                m_source_stream_writer.Close();
                m_source_file_stream.Dispose();
                m_source_file_stream.Close();
                // Both the writer and the file stream are closed first, so the converter reads the
                // complete HTML file.
                m_objOffice.ConvertFile(m_source_html_file, m_destination_text_file_for_html, SautinSoft.UseOffice.eDirection.HTML_to_TEXT);

                m_destination_file_stream = new FileStream(m_destination_text_file_for_html, FileMode.Open, FileAccess.Read);
                m_destination_stream_reader = new StreamReader(m_destination_file_stream);
                tempdata = m_destination_stream_reader.ReadToEnd(); // string obtained
                m_destination_stream_reader.Dispose();
                m_destination_stream_reader.Close();
                m_destination_file_stream.Dispose();
                m_destination_file_stream.Close();
                if (tempdata != null)
                {
                    return tempdata;
                }
                else
                {
                    return tempdata = string.Empty;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("CSVWriter", "get_rtf_content_to_plaint_text", "Exception : " + ex);
                // tempdata is replaced only by a successful read, so on failure the raw HTML text
                // becomes the cell.
                return tempdata;
            }
            finally
            {
                // As in the RTF method, deletion needs both files present; otherwise they are left
                // for Release.
                if (System.IO.File.Exists(m_destination_text_file_for_html) && System.IO.File.Exists(m_source_html_file))
                {
                    System.IO.File.Delete(m_destination_text_file_for_html);
                    System.IO.File.Delete(m_source_html_file);
                }
                m_destination_stream_reader = null;
                m_destination_file_stream = null;
                m_source_stream_writer = null;
                m_source_file_stream = null;
            }
        }

        #endregion New Function

        #endregion Private Function

        #region Public Function

        /// <summary>
        /// Folder-level export is not supported by this writer; items must be added one at a time
        /// through AddItem.
        /// </summary>
        public bool AddFolder(SMI.Folder p_objFolder)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Wraps the public field m_blDiskFullContinue; setting it true is what lets AddItem write
        /// message rows.
        /// </summary>
        public bool DiskFullContinue
        {
            set
            {
                m_blDiskFullContinue = value;
            }
            get
            {
                return m_blDiskFullContinue;
            }
        }

        public Guid GetWriterID()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Declared for the interface; this writer never raises it, and RaiseOnFileNameChanged
        /// throws.
        /// </summary>
        public event ExportFileNameChanged onExportFileNameChanged;

        public void RaiseOnFileNameChanged(ExportFileInfo p_objEptFileInfo)
        {
            throw new NotSupportedException();
        }

        public bool AddFolderItems(SMI.Folder p_objFolder, CreateParams[] p_objParams)
        {
            throw new NotSupportedException();
        }

        public bool AddFolderItems(SMI.Folder p_objFolder, SMI.GenericMessageItem[] p_objItems)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Throws NotSupportedException, so OnExportDriveFull is never raised from this writer.
        /// </summary>
        public void RaiseOnExportDriveFull()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Raised from AddItem's finally block for each item that was not added; with no
        /// subscriber, nothing happens.
        /// </summary>
        public void RaiseOnExportFailure(ItemInfo p_Info)
        {
            if (OnExportFailure != null)
            {
                OnExportFailure(p_Info);
            }
        }

        /// <summary>
        /// Raised from AddItem's finally block for each item whose row was added.
        /// </summary>
        public void RaiseOnExportSuccess(ItemInfo p_Info)
        {
            if (OnExportSuccess != null)
            {
                OnExportSuccess(p_Info);
            }
        }

        /// <summary>
        /// This function saves CSV file and cleans any temporary files created by the writer during instantiation or runtime.
        /// </summary>
        public void Release()
        {
            // Disposal and temp-folder deletion come first; because the catch rethrows, a failure
            // in either skips the saveCSVFile call below.
            try
            {
                if (m_objOffice != null)
                {
                    m_objOffice.Dispose();
                    m_objOffice = null;
                }

                // Deletes recursively, which also removes temp files the conversion methods left
                // behind when only one of a pair existed.
                if (System.IO.Directory.Exists(temp_storage))
                {
                    System.IO.Directory.Delete(temp_storage, true);
                }
            }
            catch (Exception e2)
            {
                throw;
            }
            // Saves only the instance held in m_add_item_csv_export, which is the one AddItem used
            // last; any other instances cached in exportInstance are not saved here.
            if (m_add_item_csv_export != null)
            {
                m_add_item_csv_export.saveCSVFile();
            }
        }

        #endregion Public Function
    }
}
