/*
 * Turns a mail item into a Word-family document (docx, doc or rtf), saves its attachments next to
 * it, and provides the path helpers this needs. ConvertEmail chooses the destination from the
 * export type and adds a "(n)" counter if that file already exists. ConverthtmlToDocument then
 * renders the params' HtmlContent with Aspose. On success, getAttachment reads the source message
 * with MailBee and SaveAllAttachmentsToDestFolder writes each attachment into a folder named after
 * the document. The path helpers keep names under 242 or 254 characters by moving files into a
 * short folder and an issue-file subfolder, and they share state through the static MessageClass
 * (IssueFilePath, IssueFileFolderName, ObjLogger). A second route opens an existing docx with Open
 * XML, fills header placeholders and embeds the body as an altChunk.
 */
using Aspose.Html;
using Aspose.Html.Converters;
using Aspose.Html.Saving;
using Aspose.Words.Loading;
using TORTEZA;
using TORTEZA.DalvoNix;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using IfsLogger;
using MailBee.Mime;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using ArrayList = System.Collections.ArrayList;

namespace DocxWriter
{
    /// <summary>
    /// Instance helper that holds the conversion steps and path rules; it has no per-mail state
    /// apart from the encoding field and the events, so one instance can process mails one after
    /// another.
    /// </summary>
    internal class Methods
    {
        /// <summary>
        /// Created in the constructor in the non-signaled state and exposed publicly so callers can
        /// share it.
        /// </summary>
        public System.Threading.AutoResetEvent m_objAutoReset = null;
        /// <summary>
        /// Encoding used by AssigningBody to turn plain-text and HTML bodies into bytes; it has to
        /// be set before those branches run, or GetBytes throws, the error is logged, and no body
        /// is embedded.
        /// </summary>
        private Encoding f_objEncoding;
        private string From_emailadress;
        private string Subject;
        public delegate void ExportDriveFullInfo();
        /// <summary>
        /// Handlers receive an ExportFileInfo that carries the original and the resulting path when
        /// GetValidPathName reports a rename.
        /// </summary>
        public delegate void ExportFileNameChanged(ExportFileInfo p_exportFileNameChangedInfo);
        public event ExportDriveFullInfo eDriveFullInfo;
        /// <summary>
        /// Raised from GetValidPathName with the null-conditional call, so having no subscriber is
        /// allowed.
        /// </summary>
        public event ExportFileNameChanged onExportFileNameChanged;

        /// <summary>
        /// Only builds the AutoResetEvent; if that throws, the exception is dropped and
        /// m_objAutoReset stays null.
        /// </summary>
        public Methods()
        {
            #region private variables
            if (m_objAutoReset == null)
            #region try-catch block
            {
                try
                {
                    m_objAutoReset = new System.Threading.AutoResetEvent(false);
                }
                catch (Exception e)
                {
                }
            }
            #endregion
            #endregion

        }

        #region AWS CODE
        /// <summary>
        /// Writes a stylesheet that sets a Calibri/sans-serif body font and leaves empty rules for
        /// the header, row, caption, text, body and attachment element ids. Because overwrite is
        /// false, an existing file at path is left as it is.
        /// </summary>
        internal void createCSSFile(string path)
        {
            string contents = "body {\r\n  font-family: Calibri, Sans-serif;\r\n}\r\nhr {\r\n  \r\n}\r\n#header_table, #image_table {\r\n\r\n}\r\n#empty_cell {\r\n\r\n}\r\n#from_row, #header_row_odd {\r\n  \r\n}\r\n#to_row, #header_row_even {\r\n\r\n}\r\n#cc_row {\r\n\r\n}\r\n#bcc_row {\r\n\r\n}\r\n#date_row {\r\n\r\n}\r\n#subject_row {\r\n\r\n}\r\n#attach_row {\r\n\r\n}\r\n#from_caption, #to_caption, #cc_caption, #bcc_caption, #date_caption, #subject_caption, #attach_caption {\r\n\r\n}\r\n#from_text, #to_text, #cc_text, #bcc_text, #date_text, #subject_text, #attach_text {\r\n\r\n}\r\n#msg_body {\r\n\r\n}\r\n#attach_table {\r\n\r\n}";
            CreateFile(path, contents, false);
        }

        /// <summary>
        /// With OverwriteFileIfExists false, an existing file is never touched; with true, it is
        /// replaced. Any IO error is swallowed, so the caller gets no sign that the write failed.
        /// </summary>
        internal void CreateFile(string FilePath, string Contents, bool OverwriteFileIfExists)
        {
            try
            {
                if (!OverwriteFileIfExists)
                {
                    if (!File.Exists(FilePath))
                    {
                        File.WriteAllText(FilePath, Contents);
                    }
                }

                else
                {
                    File.WriteAllText(FilePath, Contents);
                }
            }

            catch (Exception ex)
            {
            }
            finally
            {
                FilePath = null;
                Contents = null;
            }
        }

        /// <summary>
        /// Replaces every character from Path.GetInvalidFileNameChars with '_'. That set includes
        /// the backslash, so pass a single name, not a path: "a:b?.txt" becomes "a_b_.txt". A null
        /// input makes Replace throw, which is caught, so null is returned.
        /// </summary>
        public string RemoveInvalidCharsFromFileName(string filename)
        {
            string resultFileName = filename;
            try
            {
                foreach (char c in Path.GetInvalidFileNameChars())
                    resultFileName = resultFileName.Replace(c, '_');
            }
            catch (Exception ex)
            {
            }
            return resultFileName;
        }

        /// <summary>
        /// Returns PathToCreateFolderIn combined with FolderName, creating the folder only when it
        /// is missing. FolderCreated is true both when the folder was created and when it already
        /// existed; it is false, with a null return, only when an exception was logged.
        /// </summary>
        internal string CreateFolder(string PathToCreateFolderIn, string FolderName, out bool FolderCreated)
        {
            string strFolderPath = null;
            FolderCreated = false;
            try
            {
                string strIssueFilePath = Path.Combine(PathToCreateFolderIn, FolderName);

                if (!System.IO.Directory.Exists(strIssueFilePath))
                {
                    System.IO.Directory.CreateDirectory(strIssueFilePath);
                    strFolderPath = strIssueFilePath;
                    FolderCreated = true;
                }

                else
                {
                    strFolderPath = strIssueFilePath;
                    FolderCreated = true;
                }


            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->CreateFolder :: ", ex);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            finally
            {
                PathToCreateFolderIn = null;
                FolderName = null;
            }
            return strFolderPath;
        }

        /// <summary>
        /// All three checks run, and any one failing makes the result false: an empty folder path,
        /// an empty file name or a null message item.
        /// </summary>
        internal bool ValidateParameters(string DestinationFolderPath, string DestinationFileName, GenericMessageItem objGenericMsgItem)
        {
            bool IsParametersValid = true;
            try
            {
                if (string.IsNullOrEmpty(DestinationFolderPath))
                {
                    IsParametersValid = false;
                }
                if (string.IsNullOrEmpty(DestinationFileName))
                {
                    IsParametersValid = false;
                }
                if (objGenericMsgItem == null)
                {
                    IsParametersValid = false;
                }
            }
            catch (Exception ex)
            {
            }
            finally
            {
                DestinationFolderPath = null;
                DestinationFileName = null;
                objGenericMsgItem = null;
            }
            return IsParametersValid;
        }

        /// <summary>
        /// Cleans the path, then splits it into folder, name and extension. The name is trimmed of
        /// spaces and dots: "C:\Out\ My Mail..docx" gives ".docx", then " My Mail.", then "My
        /// Mail", and so "C:\Out\My Mail.docx". The path needs a backslash and a dot; without one,
        /// Substring throws, the exception is swallowed, and string.Empty is returned.
        /// </summary>
        internal string GetValidPathName(string DestinationFolderPath, string DestinationFilePath, string ShortFolderPath, bool saveAttachInNativeFormat, bool SaveFileDirectlyInShortFolderPath, out bool FileNameChanged)
        {
            string shortWithoutExtension = string.Empty;
            string fileName = string.Empty;
            string fileNameWithoutExt = string.Empty;
            string newdestinationfilepath = string.Empty;
            string extension = string.Empty;
            string attachFileName = string.Empty;
            FileNameChanged = false;

            try
            {
                DestinationFilePath = RemoveInvalidCharsFromFilePath(DestinationFilePath);
                extension = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf("."));
                fileName = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('\\') + 1);
                shortWithoutExtension = DestinationFilePath.Substring(0, DestinationFilePath.LastIndexOf("\\"));
                fileNameWithoutExt = fileName.Substring(0, fileName.LastIndexOf('.')).Trim();
                fileNameWithoutExt = fileNameWithoutExt.Trim('.');
                fileNameWithoutExt = RemoveInvalidCharsFromFileName(fileNameWithoutExt);
                if (extension.ToLower() == (".html") || extension.ToLower() == (".htm"))
                {
                    newdestinationfilepath = shortWithoutExtension + "\\" + fileNameWithoutExt + extension;
                }

                else
                {
                    newdestinationfilepath = shortWithoutExtension + "\\" + fileNameWithoutExt + extension;
                }
                // Kept before any rerouting so the rename event can report what the caller first
                // asked for.
                string originalFileName = newdestinationfilepath;
                // Three outcomes. If the caller asks for the short folder, or the target folder
                // does not exist, ProcessLongPath reroutes the file. If the folder exists and the
                // path is over 254 characters, the path is rerouted when a short folder is known,
                // and otherwise the event is raised. If the folder exists and the path is short
                // enough, the cleaned path is returned with FileNameChanged false.
                if (!SaveFileDirectlyInShortFolderPath)
                {
                    if (CheckIfFolderIsPresent(newdestinationfilepath))
                    {
                        if (IsLongFilePath(newdestinationfilepath))
                        {
                            FileNameChanged = true;
                            if (IsLongFilePath(newdestinationfilepath))
                            {
                                if (!string.IsNullOrEmpty(ShortFolderPath))
                                {
                                    newdestinationfilepath = ProcessLongPath(ShortFolderPath, newdestinationfilepath, extension, saveAttachInNativeFormat);
                                }

                                else
                                {
                                    // No short folder is available, so the path is left as it is,
                                    // and subscribers are told through onExportFileNameChanged
                                    // with both names equal.
                                    ExportFileInfo objExportFileInfo = new ExportFileInfo();
                                    objExportFileInfo.OriginalFileName = originalFileName;
                                    objExportFileInfo.ChangedFileName = newdestinationfilepath;
                                    onExportFileNameChanged?.Invoke(objExportFileInfo);
                                }
                            }

                            else
                            {
                                ExportFileInfo objExportFileInfo = new ExportFileInfo();
                                objExportFileInfo.OriginalFileName = originalFileName;
                                objExportFileInfo.ChangedFileName = newdestinationfilepath;
                                onExportFileNameChanged?.Invoke(objExportFileInfo);
                            }
                        }
                    }

                    else
                    {
                        FileNameChanged = true;
                        newdestinationfilepath = ProcessLongPath(ShortFolderPath, newdestinationfilepath, extension, saveAttachInNativeFormat);
                    }
                }

                else
                {
                    FileNameChanged = true;
                    newdestinationfilepath = ProcessLongPath(ShortFolderPath, newdestinationfilepath, extension, saveAttachInNativeFormat);
                }
            }

            catch (Exception ex)
            {
            }
            return newdestinationfilepath;
        }

        /// <summary>
        /// Builds ShortFolderPath\FileNameWithoutExtension. If that is 242 characters or fewer, it
        /// returns at once with the extension added; the extension is not counted toward the limit.
        /// Otherwise the name loses one trailing character per pass until the path fits or one
        /// character is left. For example, a 230-character folder plus the separator and a
        /// 20-character name gives 251, which is cut down to an 11-character name, giving 242.
        /// </summary>
        internal string GetShortFilePath(string ShortFolderPath, string FileNameWithoutExtension, string FileExtension)
        {
            string strDestFilePath = null;
            string strShortFolderPath = null;

            try
            {
                strDestFilePath = ShortFolderPath.TrimEnd('\\') + "\\" + FileNameWithoutExtension;
                int startingLengthFileName = FileNameWithoutExtension.Length;

                if (strDestFilePath.Length > 242)
                {
                    while (strDestFilePath.Length > 242)
                    {
                        if (startingLengthFileName == 1)
                        {
                            break;
                        }
                        strDestFilePath = ShortFolderPath.TrimEnd('\\') + "\\" + FileNameWithoutExtension.Substring(0, startingLengthFileName - 1);
                        startingLengthFileName--;
                    }
                }

                else
                {
                    return strDestFilePath + FileExtension;
                }
                // After trimming, the shortened name may clash with an existing file, so
                // GetNewFileName is asked for a free name; it appends "(n)" when needed.
                string fileNameIncludingExtension = strDestFilePath.Substring(strDestFilePath.LastIndexOf("\\") + 1);
                string tempFileName = fileNameIncludingExtension;
                string fileNameFromGetNewFileName = GetNewFileName(strDestFilePath + FileExtension, false);
                bool fileNameChanged = false;
                // The comparison is on name plus extension, so fileNameChanged is true only when a
                // counter suffix was added.
                if (fileNameIncludingExtension + FileExtension != fileNameFromGetNewFileName)
                {
                    fileNameChanged = true;
                }
                string folderPath = strDestFilePath.Substring(0, strDestFilePath.LastIndexOf("\\"));
                string fileName = fileNameFromGetNewFileName.Substring(0, fileNameFromGetNewFileName.LastIndexOf(FileExtension));

                strDestFilePath = folderPath.TrimEnd('\\') + "\\" + fileName;

                // A suffix such as "(1)" can push the path over 242 again. In that case the
                // trimmed name is cut by the suffix length and the suffix is put back on, so the
                // length is kept: "abcdefghijk" with "(1)" becomes "abcdefgh(1)".
                if (strDestFilePath.Length > 242)
                {
                    if (fileNameChanged)
                    {
                        // The suffix is taken from the last "(" through the last ")" of the name
                        // GetNewFileName returned, which is where that method places its counter.
                        int suffixStart = fileNameFromGetNewFileName.LastIndexOf("(");
                        string strFileNameSuffix = fileNameFromGetNewFileName.Substring(suffixStart, fileNameFromGetNewFileName.LastIndexOf(")") - suffixStart + 1);

                        string strMaxLengthFileName = tempFileName;
                        if (tempFileName.Length > strFileNameSuffix.Length)
                        {
                            strMaxLengthFileName = tempFileName.Substring(0, tempFileName.Length - strFileNameSuffix.Length);
                            strMaxLengthFileName = strMaxLengthFileName + strFileNameSuffix;
                        }

                        strDestFilePath = folderPath.TrimEnd('\\') + "\\" + strMaxLengthFileName;
                    }

                    else
                    {
                        return strDestFilePath + FileExtension;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->GetShortFilePath :: " + ex.Message);
                MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
            }
            finally
            {
                ShortFolderPath = null;
                FileNameWithoutExtension = null;
            }
            return strDestFilePath + FileExtension;
        }

        /// <summary>
        /// Moves a file into the issue folder. It resolves the folder with CreateIssueFileFolder,
        /// picks a free name there with GetNewFileName, and then trims the name with
        /// GetShortFilePath. If anything throws, the incoming FilePath is returned unchanged.
        /// </summary>
        private string ProcessLongPath(string ShortFolderPath, string FilePath, string Extension, bool saveAttachInNativeFormat)
        {
            string shortWithoutExtension = null;
            string destinationfilepath = FilePath;

            try
            {

                ExportFileInfo objExportFileInfo = new ExportFileInfo();
                objExportFileInfo.OriginalFileName = destinationfilepath;


                // With an empty ShortFolderPath, this gives back the folder of the destination
                // itself, so the file stays where it was and only its name is made unique and
                // short.
                ShortFolderPath = CreateIssueFileFolder(ShortFolderPath, destinationfilepath);
                shortWithoutExtension = destinationfilepath.Substring(destinationfilepath.LastIndexOf("\\") + 1).Trim();
                // MessageClass.IssueFilePath is static and shared. It is set first to the
                // candidate path and then to the folder plus the free name, so its final value
                // names the unique file before length trimming.
                MessageClass.IssueFilePath = ShortFolderPath + "\\" + shortWithoutExtension;
                string newFileName = GetNewFileName(MessageClass.IssueFilePath, saveAttachInNativeFormat);
                MessageClass.IssueFilePath = ShortFolderPath + "\\" + newFileName;
                string fileNameWithoutExtension = GetFileNameWithoutExtension(newFileName);
                destinationfilepath = GetShortFilePath(ShortFolderPath, fileNameWithoutExtension, Extension);

                objExportFileInfo.ChangedFileName = destinationfilepath;

            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("MailToPDFConvertor Class -> GetValidPathName() :: " + ex.Message);
                MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
            }
            return destinationfilepath;
        }

        /// <summary>
        /// Resolves the folder that receives rerouted files. An empty ShortFolderPath yields the
        /// folder of DestinationFilePath. Otherwise it yields ShortFolderPath\IssueFileFolderName,
        /// which is created if missing: "D:\S\" becomes "D:\S\" plus that folder name. An
        /// IOException leaves the result null.
        /// </summary>
        internal string CreateIssueFileFolder(string ShortFolderPath, string DestinationFilePath)
        {
            string Issuefilefolderpath = null;

            try
            {
                if (string.IsNullOrEmpty(ShortFolderPath))
                {
                    ShortFolderPath = DestinationFilePath.Substring(0, DestinationFilePath.LastIndexOf('\\'));
                }

                else if (!System.IO.Directory.Exists(ShortFolderPath.TrimEnd('\\') + "\\" + MessageClass.IssueFileFolderName))
                {
                    System.IO.Directory.CreateDirectory(ShortFolderPath.TrimEnd('\\') + "\\" + MessageClass.IssueFileFolderName);
                    ShortFolderPath = ShortFolderPath.TrimEnd('\\') + "\\" + MessageClass.IssueFileFolderName;
                }

                else
                {
                    ShortFolderPath = ShortFolderPath.TrimEnd('\\') + "\\" + MessageClass.IssueFileFolderName;
                }
                Issuefilefolderpath = ShortFolderPath;
            }

            catch (IOException ie)
            {
                ie.Message.Contains("There is not enough space on the disk");
            }

            catch (Exception e)
            {
                MessageClass.ObjLogger.Error("Methods->CreateIssueFileFolder :: " + e.Message);
                MessageClass.ObjLogger.Error("Stack Strace :: " + e.StackTrace);
            }
            finally
            {
                DestinationFilePath = null;
            }

            return Issuefilefolderpath;
        }

        /// <summary>
        /// Renders objParam.HtmlContent into DestPath. It sets up a unique temporary folder, lets
        /// the HTML writer handle the params, writes the document with Aspose, and then deletes the
        /// temporary folder. The return value is the result of the Aspose.Words step, and it stays
        /// false when HtmlContent is null.
        /// </summary>
        internal bool ConverthtmlToDocument(string SavedFilePath, TORTEZA.Writer.CreateParams objParam, string DestPath)
        {
            string templatepath = System.IO.Path.GetDirectoryName(Application.ExecutablePath) + @"\Mail_template.dotx";

            CreateWriterParams objWriterParam = new CreateWriterParams();
            objWriterParam.objMode = Mode.WriteMode;
            HtmlWriter2.HtmlWriter2 objWriter = (HtmlWriter2.HtmlWriter2)((IWriterFactory)new HtmlWriter2.HTMLWriter2Factory()).CreateInstance(objWriterParam);
            Random randomNO = null;
            string tempFolderPath = string.Empty;
            Folder objFolderDetails = null;
            bool success = false;
            try
            {
                randomNO = new Random();
                // The random number in parentheses makes the temporary folder unique per call; for
                // example, "C:\Temp\Work" becomes "C:\Temp\Work(12345)".
                tempFolderPath = objParam.TempStorageFolderPath + "(" + randomNO.Next().ToString() + ")";

                objParam.TempStorageFolderPath = null;
                // The suffixed path is written back into objParam, so the writer and any later
                // user of these params see the per-call folder, not the base one.
                objParam.TempStorageFolderPath = tempFolderPath;

                if (!File.Exists(tempFolderPath))
                {
                    try
                    {
                        Directory.CreateDirectory(tempFolderPath);
                    }
                    catch (IOException e)
                    {
                    }
                }
                tempFolderPath = objParam.TempStorageFolderPath;
                // Directory.CreateDirectory does nothing for an existing folder, so this second
                // attempt only matters when the first one failed with a swallowed IOException.
                if (!Directory.Exists(tempFolderPath))
                {
                    try
                    {
                        Directory.CreateDirectory(tempFolderPath);
                    }
                    catch (IOException e)
                    {
                    }
                }
                // The HTML writer gets the params before HtmlContent is read below; the folder
                // argument passed to it is null.
                objWriter.AddItem(objFolderDetails, objParam);
                if (objParam.HtmlContent != null)
                {
                    // DestPath is written twice. First the Aspose.Html converter saves it with
                    // DocSaveOptions and "." as the base URI; then ConvertHTMLToDocFromAspose
                    // saves it again with Aspose.Words, and only that second save decides success.
                    Converter.ConvertHTML(objParam.HtmlContent, ".", new DocSaveOptions(), DestPath);
                    success = ConvertHTMLToDocFromAspose(objParam.HtmlContent, DestPath, objParam);
                    // HtmlContent is cleared after use, so calling again with the same params
                    // converts nothing and returns false.
                    objParam.HtmlContent = null;
                }

                if (Directory.Exists(tempFolderPath))
                {
                    try
                    {
                        // The recursive delete removes whatever the writer left in the temporary
                        // folder. If it fails, the error is ignored and the result is unaffected.
                        Directory.Delete(tempFolderPath, true);
                    }
                    catch (Exception e)
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->WriteTemplate :: " + ex.Message);
                MessageClass.ObjLogger.Error("StackTrace ::" + ex.StackTrace);
            }
            return success;
        }

        /// <summary>
        /// Entry point for one mail. It chooses the file type from p_ExportType, avoids overwriting
        /// an existing document, converts, and on success saves the attachments. The finally block
        /// writes a success or failure line with the subject at Error level whatever happens.
        /// </summary>
        internal bool ConvertEmail(string p_SourceFilePath, TORTEZA.Writer.CreateParams objParam, out string SavedFilePath, string p_ExportType, bool p_diskFullInfo)
        {
            string tempfilepath = objParam.TempStorageFolderPath;
            SavedFilePath = string.Empty;
            bool Iscreated = false;
            string DestPath = string.Empty;
            string emlPath = string.Empty;
            string msgPath = string.Empty;
            string originalFilePath = string.Empty;
            Mail objMail = (Mail)objParam.objGenericMsgItem;
            Chilkat.Email objImportMail = new Chilkat.Email();
            Dictionary<string, string> dicattachments = new Dictionary<string, string>();
            List<string> filestotransform = new List<string>();
            Mail objMailItem = (Mail)objParam.objGenericMsgItem;
            CreateWriterParams objWriterParam = new CreateWriterParams();
            objWriterParam.objMode = Mode.WriteMode;
            try
            {
                // An unrecognised p_ExportType leaves DestPath as the empty string passed in.
                DestPath = DocumentType(objParam, p_ExportType, DestPath);
                bool destPathRenamed = false;
                if (File.Exists(DestPath))
                {
                    // For example, if "Out\Report.docx" exists, the path becomes
                    // "Out\Report(1).docx"; destPathRenamed records this so the attachment folder
                    // can follow the new name.
                    DestPath = GetNewFilePathIfFileAlreadyExists(DestPath, false);
                    destPathRenamed = true;
                }

                Iscreated = ConverthtmlToDocument(DestPath, objParam, DestPath);
                if (Iscreated)
                {
                    // Saved so that the caller's params still carry the requested name after the
                    // attachment step, even when getAttachment throws.
                    string originalFileNameWithoutExtension = objParam.DestinationFileNameWithoutExtension;
                    try
                    {
                        // Attachments go into a folder named after the document actually written.
                        if (destPathRenamed && !string.IsNullOrEmpty(DestPath))
                        {
                            objParam.DestinationFileNameWithoutExtension = Path.GetFileNameWithoutExtension(DestPath);
                        }
                        getAttachment(p_SourceFilePath, objMailItem, objParam, p_diskFullInfo);
                    }
                    finally
                    {
                        // Runs in finally so the temporary rename of
                        // DestinationFileNameWithoutExtension never escapes this call.
                        objParam.DestinationFileNameWithoutExtension = originalFileNameWithoutExtension;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("DOCMethodClass ->ConvertEmailToDoc", ex);
                MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
            }
            finally
            {
                if (Iscreated)
                {
                    if (objParam.objGenericMsgItem != null)
                    {
                        Mail ObjMail = (Mail)objParam.objGenericMsgItem;
                        MessageClass.ObjLogger.Error("MAIL SUCCESS ->" + ObjMail.Subject);
                    }
                }

                else
                {
                    if (objParam.objGenericMsgItem != null)
                    {
                        Mail ObjMail = (Mail)objParam.objGenericMsgItem;
                        MessageClass.ObjLogger.Error("MAIL FAILED ->" + ObjMail.Subject);
                    }
                }
            }
            return Iscreated;
        }

        /// <summary>
        /// Loads the raw message from p_SourceFilePath with MailBee and saves each of its
        /// attachments. The count starts from objMail.Attachments, but the MailBee collection's
        /// count replaces it whenever that collection is not empty. Every iteration reads its
        /// attachment from the MailBee collection by index.
        /// </summary>
        private void getAttachment(string p_SourceFilePath, Mail objMail, TORTEZA.Writer.CreateParams objParam, bool p_diskFullInfo)
        {
            int attachmentscount = 0;
            MailBee.Mime.Attachment objattach = null;
            MailBee.Mime.MailMessage mailMessage = new MailBee.Mime.MailMessage();
            mailMessage.LoadMessage(p_SourceFilePath);
            // Wrapping the collection in a one-item ArrayList and taking element 0 just gives
            // objMail.Attachments back, cast to ArrayList.
            ArrayList attachments = (ArrayList)((ArrayList)new ArrayList() { objMail.Attachments })[0];
            attachmentscount = 0;
            AttachmentCollection attachs = mailMessage.Attachments;
            if (attachments != null && attachments.Count > 0)
            {
                attachmentscount = attachments.Count;
            }
            if (attachs != null && attachs.Count > 0)
            {
                attachmentscount = attachs.Count;
            }
            if (attachmentscount > 0)
            {
                for (int counter = 0; counter < attachmentscount; counter++)
                {
                    string attachmentname = null;
                    if (attachs.Count > 0 && attachs.Count > counter)
                    {
                        objattach = attachs[counter];
                    }

                    string extention = Path.GetExtension(objattach.Filename);

                    if (!string.IsNullOrEmpty(objattach.Filename))
                    {
                        attachmentname = objattach.Filename;
                    }
                    else
                    {
                        // An attachment without a file name gets the name "Attach".
                        attachmentname = "Attach";
                    }
                    if (Path.GetExtension(objattach.Filename) == null || Path.GetExtension(objattach.Filename) == "")
                    {
                        if (extention != null && attachmentname != null)
                        {
                            if (!string.IsNullOrEmpty(attachmentname))
                            {
                                if (string.IsNullOrEmpty(Path.GetExtension(attachmentname)) && !string.IsNullOrEmpty(extention))
                                {
                                    attachmentname = attachmentname + extention;
                                }
                            }
                            else
                            {
                                attachmentname = "Attach.eml";
                            }
                        }
                    }
                    // The comparison is case-sensitive and exact, so only an attachment named
                    // precisely "winmail.dat" is skipped.
                    if (string.Compare(attachmentname, "winmail.dat") != 0)
                    {
                        string extensionType = Path.GetExtension(objattach.Filename);
                        // Names longer than 104 characters are cut to 96 characters, and the text
                        // from the last dot is appended; for example, a 120-character name ending
                        // ".pdf" becomes 96 characters plus ".pdf", which is 100.
                        if (attachmentname.Length - 4 > 100)
                        {
                            string tempAttachmentname = attachmentname;
                            string extension = string.Empty;
                            if (tempAttachmentname.Contains("."))
                            {
                                extension = tempAttachmentname.Substring(tempAttachmentname.LastIndexOf("."));
                            }
                            attachmentname = attachmentname.Substring(0, 96) + extension;
                        }

                        string AttachmentName = string.Format(@"{0}\{1}", "tempFolder", attachmentname);

                        // The actual file name is chosen inside SaveAllAttachmentsToDestFolder
                        // from the attachment's Name or Filename; the out parameter replaces
                        // AttachmentName.
                        SaveAllAttachmentsToDestFolder(objParam, out AttachmentName, objattach, p_diskFullInfo);
                    }
                }
            }
        }


        /// <summary>
        /// Writes one attachment into a folder named after the document:
        /// DestinationFolderPath\DestinationFileNameWithoutExtension, shortened and cleaned. It
        /// returns in p_AttachName either a relative "folder\name" or, when the folder is called
        /// "CDTPL", the full folder path plus the name. The result becomes false only if an
        /// exception gets past the inner handlers.
        /// </summary>
        private bool SaveAllAttachmentsToDestFolder(TORTEZA.Writer.CreateParams p_Params, out string p_AttachName, MailBee.Mime.Attachment p_attach, bool p_diskFullInf)
        {
            // Setting the flag makes the while loop run; each path through its body ends in break,
            // so the body runs once.
            p_diskFullInf = true;
            bool result = true;
            p_AttachName = null;
            string AttachmentFileName = null;
            string AttachmentFilePath = null;
            try
            {
                while (p_diskFullInf)
                {
                    try
                    {
                        #region Get Destination Path
                        try
                        {
                            AttachmentFilePath = p_Params.DestinationFolderPath.TrimEnd('\\') + "\\" + p_Params.DestinationFileNameWithoutExtension;
                            #region
                            // If the folder path exceeds 242 characters, this rewrites it to a
                            // shorter one under the short or issue folder before the folder is
                            // created.
                            GetShortFilePathIfExceedsLongPath(p_Params.ShortFolderPath, ref AttachmentFilePath);
                            AttachmentFilePath = RemoveInvalidCharsFromFilePath(AttachmentFilePath);
                            #endregion
                            if (!Directory.Exists(AttachmentFilePath))
                            {
                                Directory.CreateDirectory(AttachmentFilePath);
                            }
                        }
                        catch (System.IO.IOException ioe)
                        {
                            Marshal.GetHRForException(ioe);
                        }

                        catch (Exception)
                        {
                            // Any failure other than an IOException while preparing the folder
                            // falls back to DestinationFolderPath\Attach.
                            AttachmentFilePath = p_Params.DestinationFolderPath.TrimEnd('\\') + "\\" + "Attach";
                            if (!Directory.Exists(AttachmentFilePath))
                            {
                                Directory.CreateDirectory(AttachmentFilePath);
                            }

                        }
                        #endregion


                        #region
                        if (p_attach != null)
                        {

                            // Name order: the attachment's Name, then its Filename, then the fixed
                            // name "Attachment". Each one is cleaned of characters that are
                            // invalid in file names.
                            if (!string.IsNullOrEmpty(p_attach.Name))
                            {
                                AttachmentFileName = AttachmentFilePath + "\\" + RemoveInvalidCharsFromFileName(p_attach.Name);
                            }

                            else if (!string.IsNullOrEmpty(p_attach.Filename))
                            {
                                AttachmentFileName = AttachmentFilePath + "\\" + RemoveInvalidCharsFromFileName(p_attach.Filename);
                            }

                            else
                            {
                                AttachmentFileName = AttachmentFilePath + "\\" + "Attachment";
                            }


                            AttachmentFileName = RemoveInvalidCharsFromFilePath(AttachmentFileName);
                            //-------------------------- begin writing --------------------
                            GetShortFilePathIfExceedsLongPath(p_Params.ShortFolderPath, ref AttachmentFileName);
                            p_attach.Save(AttachmentFileName, true);

                            AttachmentFilePath = Path.GetDirectoryName(AttachmentFileName);
                            // After saving, this takes the last folder name from the saved
                            // location, which may differ from the planned one if the path was
                            // shortened.
                            AttachmentFileName = AttachmentFilePath.Remove(0, AttachmentFilePath.LastIndexOf("\\") + 1);
                            if (AttachmentFileName != "CDTPL")
                            {
                                if (!string.IsNullOrEmpty(p_attach.Name))
                                {
                                    p_AttachName = AttachmentFileName + "\\" + RemoveInvalidCharsFromFileName(p_attach.Name);
                                }
                                else
                                {
                                    p_AttachName = AttachmentFileName + "\\" + RemoveInvalidCharsFromFileName(p_attach.Filename);
                                }
                            }

                            else
                            {
                                if (!string.IsNullOrEmpty(p_attach.Name))
                                {
                                    p_AttachName = AttachmentFilePath + "\\" + RemoveInvalidCharsFromFileName(p_attach.Name);
                                }

                                else
                                {
                                    p_AttachName = AttachmentFileName + "\\" + RemoveInvalidCharsFromFileName(p_attach.Filename);
                                }
                            }


                        }
                        break;
                        #endregion
                    }

                    catch (Exception es)
                    {
                        es.Message.Contains("There is not enough space on the disk");
                        break;
                    }
                }

            }

            catch (Exception ex)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Finds a free file name in the folder of p_filepath, creating that folder if it does not
        /// exist. If "C:\a\x.htm" and "C:\a\x(1).htm" both exist, it returns "C:\a\x(2).htm". Empty
        /// input returns null; an exception is logged and leaves the name without extension as the
        /// result.
        /// </summary>
        private string GetFileNameifAlreadyExists(string p_filepath)
        {
            string fhnDuplicateFileCounter = null;
            int intCounter = 0;
            string fhnLocalLocation = string.Empty;
            string fhn_HTMLWithoutExtension = string.Empty;
            string fhn_HTMLFileName = string.Empty;
            string fhn_Htmlextension = string.Empty;
            string strFinalFileName = string.Empty;

            try
            {
                if (!string.IsNullOrEmpty(p_filepath))
                {
                    #region
                    fhnLocalLocation = Path.GetDirectoryName(p_filepath);
                    if (!Directory.Exists(fhnLocalLocation))
                    {
                        Directory.CreateDirectory(fhnLocalLocation);
                    }
                    #endregion
                    fhn_HTMLWithoutExtension = Path.GetFileNameWithoutExtension(p_filepath);
                    fhn_HTMLWithoutExtension = RemoveInvalidCharsFromFileName(fhn_HTMLWithoutExtension);
                    fhn_Htmlextension = Path.GetExtension(p_filepath);
                    strFinalFileName = fhn_HTMLWithoutExtension;
                    fhnDuplicateFileCounter = fhn_HTMLWithoutExtension;

                    //TO CHECK WHETHER THE FILE ALREADY EXISTS IN THE HTML DOWNLOAD LOCATION
                    while (File.Exists(fhnLocalLocation.TrimEnd('\\') + "\\" + strFinalFileName + fhn_Htmlextension))
                    {
                        intCounter++;
                        strFinalFileName = fhn_HTMLWithoutExtension + "(" + intCounter.ToString() + ")";
                    }
                    fhnDuplicateFileCounter = fhnLocalLocation + Path.DirectorySeparatorChar + strFinalFileName + fhn_Htmlextension;
                }
            }

            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("MethodsGetFileNameifAlreadyExists", ex);
            }
            return fhnDuplicateFileCounter;
        }

        /// <summary>
        /// Rewrites DestinationFilePath in place when it is longer than 242 characters and returns
        /// whether it was. The file moves to the issue subfolder of ShortFolderPath, or stays in
        /// its own folder when no short folder is given. The name is trimmed one character at a
        /// time until folder plus name fits in 242, and the extension is added after the check.
        /// </summary>
        internal bool GetShortFilePathIfExceedsLongPath(string ShortFolderPath, ref string DestinationFilePath)
        {
            bool boolLongPath = false;
            string strDestFilePath = DestinationFilePath;
            string strFileName = null;
            string strExtension = null;

            try
            {
                if (!string.IsNullOrEmpty(strDestFilePath))
                {
                    if (File.Exists(strDestFilePath))
                    {
                        strDestFilePath = DestinationFilePath;
                    }

                    strFileName = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('\\') + 1);
                    try
                    {
                        // For a name without a dot, LastIndexOf gives -1 and Substring throws; the
                        // exception is swallowed and the whole name is kept.
                        strFileName = strFileName.Substring(0, strFileName.LastIndexOf('.'));
                    }
                    catch (Exception ex1)
                    {
                    }
                    try
                    {
                        // When the path has no dot, strExtension stays null, and adding null to a
                        // string adds nothing.
                        strExtension = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('.'));
                    }
                    catch (Exception ex2)
                    {
                    }

                    if (DestinationFilePath.Length > 242)
                    {
                        boolLongPath = true;
                    }

                    if (boolLongPath)
                    {
                        if (string.IsNullOrEmpty(ShortFolderPath))
                        {
                            ShortFolderPath = DestinationFilePath.Substring(0, DestinationFilePath.LastIndexOf('\\'));
                        }

                        else if (!System.IO.Directory.Exists(ShortFolderPath.TrimEnd('\\') + "\\" + MessageClass.IssueFileFolderName))
                        {
                            System.IO.Directory.CreateDirectory(ShortFolderPath.TrimEnd('\\') + "\\" + MessageClass.IssueFileFolderName);
                            ShortFolderPath = ShortFolderPath.TrimEnd('\\') + "\\" + MessageClass.IssueFileFolderName;
                        }

                        else
                        {
                            ShortFolderPath = ShortFolderPath.TrimEnd('\\') + "\\" + MessageClass.IssueFileFolderName;
                        }
                        // For example, a 200-character issue folder and a 60-character name give
                        // 261 characters, so the name is cut to 41 characters to reach 242, and
                        // the extension is then appended.
                        strDestFilePath = ShortFolderPath.TrimEnd('\\') + "\\" + strFileName;
                        int startingLengthFileName = strFileName.Length;
                        if (strDestFilePath.Length > 242)
                        {
                            while (strDestFilePath.Length > 242)
                            {
                                if (startingLengthFileName == 1)
                                {
                                    break;
                                }
                                strDestFilePath = ShortFolderPath.TrimEnd('\\') + "\\" + strFileName.Substring(0, startingLengthFileName - 1);
                                startingLengthFileName--;
                            }
                        }

                        else
                        {
                            DestinationFilePath = strDestFilePath + strExtension;
                        }
                        strDestFilePath = strDestFilePath + strExtension;
                    }

                    else
                    {
                        strDestFilePath = DestinationFilePath;
                    }
                }
                DestinationFilePath = strDestFilePath;
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->GetShortFilePathIfExceedsLongPath :: " + ex.Message);
                MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
            }
            return boolLongPath;
        }

        /// <summary>
        /// Maps the three export type strings, spelled as they stand, to .docx, .doc or .rtf in
        /// DestinationFolderPath. Any other value returns DestPath unchanged.
        /// </summary>
        private static string DocumentType(TORTEZA.Writer.CreateParams objParam, string p_ExportType, string DestPath)
        {

            if (p_ExportType == "DOCUMNET_DOCX_Type")
            {
                DestPath = objParam.DestinationFolderPath.TrimEnd('\\') + "\\" + objParam.DestinationFileNameWithoutExtension + ".docx";
            }
            if (p_ExportType == "DOCUMNET_DOC_Type")
            {
                DestPath = objParam.DestinationFolderPath.TrimEnd('\\') + "\\" + objParam.DestinationFileNameWithoutExtension + ".doc";
            }
            if (p_ExportType == "DOCUMNET_RTF_Type")
            {
                DestPath = objParam.DestinationFolderPath.TrimEnd('\\') + "\\" + objParam.DestinationFileNameWithoutExtension + ".rtf";
            }

            return DestPath;
        }

        /// <summary>
        /// Keeps the folder of DestinationFilePath and puts a free name from GetNewFileName in
        /// place of the file name. Null or empty input returns null.
        /// </summary>
        private string GetNewFilePathIfFileAlreadyExists(string DestinationFilePath, bool SaveAttachmentInNativeFormat)
        {
            string newpath = null;
            try
            {
                string OriginalPath = DestinationFilePath;
                if (string.IsNullOrEmpty(DestinationFilePath))
                {
                    return null;
                }
                string strFileName = GetNewFileName(OriginalPath, SaveAttachmentInNativeFormat);
                newpath = OriginalPath.Substring(0, OriginalPath.LastIndexOf('\\'));
                newpath = newpath + "\\" + strFileName;



                if (IsLongFilePath(newpath))
                {
                    newpath = OriginalPath.Substring(0, OriginalPath.LastIndexOf('\\'));
                    newpath = newpath + "\\" + strFileName;
                    strFileName = GetNewFileName(newpath, SaveAttachmentInNativeFormat);
                    newpath = OriginalPath.Substring(0, OriginalPath.LastIndexOf('\\'));
                    newpath = newpath + "\\" + strFileName;
                }

            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->GetNewFilePathIfFileAlreadyExists :: ", ex);
                MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
            }
            return newpath;
        }

        /// <summary>
        /// Returns only a file name, never a folder. If "C:\o\Mail.docx" and "C:\o\Mail(1).docx"
        /// both exist, the result is "Mail(2).docx". A path without a backslash makes Substring
        /// throw, which is logged, and null is returned.
        /// </summary>
        private string GetNewFileName(string FilePath, bool saveAttachInNativeFormat)
        {
            string NewFileName = null;
            int intCounter = 0;
            string strPath = null;
            try
            {
                strPath = FilePath.Substring(0, FilePath.LastIndexOf('\\'));
                strPath = strPath.TrimEnd('\\');
                string strFileNameWithoutExtension = Path.GetFileNameWithoutExtension(FilePath);
                string strExtension = Path.GetExtension(FilePath);

                // Path.GetExtension already includes the dot, so this only adds one when an
                // extension somehow lacks it.
                if (!string.IsNullOrEmpty(strExtension) && !strExtension.Contains("."))
                {
                    strExtension = "." + strExtension;
                }
                string strFinalFileName = strFileNameWithoutExtension;
                NewFileName = strFileNameWithoutExtension;
                string strCompleteFilePath = strPath.TrimEnd('\\') + "\\" + strFinalFileName + strExtension;
                // The counter starts at 1 and rises until a name is free, so the loop checks the
                // disk once per existing clash.
                while (File.Exists(strCompleteFilePath))
                {
                    intCounter++;
                    strFinalFileName = strFileNameWithoutExtension + "(" + intCounter.ToString() + ")";
                    strCompleteFilePath = strPath.TrimEnd('\\') + "\\" + strFinalFileName + strExtension;
                }
                NewFileName = strFinalFileName + strExtension;
            }

            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->GetNewFileName :: ", ex);
                MessageClass.ObjLogger.Error("StackTrace :: ", ex);
            }
            return NewFileName;
        }
        /// <summary>
        /// Opens the existing docx at p_destinationpath for editing, fills the header placeholders,
        /// and appends the body. Disposing the editable WordprocessingDocument at the end of the
        /// using block writes the changes back to the file.
        /// </summary>
        private void AssigingProperties(Mail p_MailObj, Chilkat.Email p_Body_Encoding, Dictionary<string, string> p_AttachDictionary, string p_destinationpath, System.Text.Encoding p_encodingtype, string p_temppath)
        {

            string f_image_name = string.Empty;
            string f_image_path = string.Empty;
            string tempPath = string.Empty;

            try
            {
                using (WordprocessingDocument pptDoc = WordprocessingDocument.Open(p_destinationpath, true))
                {
                    // Fixed relationship id for the imported part; the body is the only altChunk
                    // added under this id in one call.
                    string altChunkId = "myId12345890";

                    Body body = pptDoc.MainDocumentPart.Document.Body;

                    AssigingheaderProperties(p_MailObj, body);
                    MainDocumentPart mainDocPart = pptDoc.MainDocumentPart;
                    AssigningBody(p_MailObj, p_Body_Encoding, p_AttachDictionary, p_temppath, "AssigingProperties", ref f_image_name, ref f_image_path, altChunkId, mainDocPart);
                }
            }


            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->AssigingPropertiesp_MailObj.Body :: ", ex);
                MessageClass.ObjLogger.Error("StackTrace :: ", ex);
            }
        }

        /// <summary>
        /// Adds the mail body as an alternative-format import part with an altChunk that points to
        /// it. Word merges that content into the document when the file is opened. The default
        /// BodyFormat value is skipped, so nothing is added for it.
        /// </summary>
        private void AssigningBody(Mail p_MailObj, Chilkat.Email p_Body_Encoding, Dictionary<string, string> p_AttachDictionary, string p_temppath, string METHOD_NAME, ref string f_image_name, ref string f_image_path, string altChunkId, MainDocumentPart mainDocPart)
        {
            if (p_MailObj.BodyFormat != default(Mail.eBodyFormat))
            {
                switch (p_MailObj.BodyFormat)
                {
                    case Mail.eBodyFormat.Text:
                        {

                            try
                            {
                                // An empty plain-text body adds no part.
                                if (!string.IsNullOrEmpty(p_MailObj.Body))
                                {
                                    MemoryStream objMemStream = new MemoryStream(f_objEncoding.GetBytes(p_MailObj.Body));
                                    AlternativeFormatImportPart objImportPart = mainDocPart.AddAlternativeFormatImportPart(AlternativeFormatImportPartType.TextPlain, altChunkId);
                                    objImportPart.FeedData(objMemStream);
                                    AltChunk altChunk = new AltChunk();
                                    altChunk.Id = altChunkId;
                                    mainDocPart.Document.Body.Append(altChunk);
                                }
                            }
                            catch (Exception ex)
                            {
                                MessageClass.ObjLogger.Error("Methods->" + METHOD_NAME + "p_MailObj.Body :: ", ex);
                                MessageClass.ObjLogger.Error("StackTrace :: ", ex);
                            }
                        }
                        break;
                    case Mail.eBodyFormat.HTML:
                        {
                            try
                            {
                                // The HTML branch embeds the whole MIME text from the Chilkat
                                // email as Xhtml. It has no empty check, unlike the other
                                // branches.
                                string HTMLBody = p_Body_Encoding.GetMime();

                                MemoryStream objMemStream = new MemoryStream(f_objEncoding.GetBytes(HTMLBody));

                                AlternativeFormatImportPart objImportPart = mainDocPart.AddAlternativeFormatImportPart(AlternativeFormatImportPartType.Xhtml, altChunkId);
                                objImportPart.FeedData(objMemStream);
                                AltChunk altChunk = new AltChunk();
                                altChunk.Id = altChunkId;
                                mainDocPart.Document.Body.Append(altChunk);
                            }
                            catch (Exception ex)
                            {
                                MessageClass.ObjLogger.Error("Methods->" + METHOD_NAME + "p_MailObj.HTMLBody :: ", ex);
                                MessageClass.ObjLogger.Error("StackTrace :: ", ex);
                            }
                        }
                        break;

                    case Mail.eBodyFormat.RTF:
                        {
                            try
                            {
                                if (!string.IsNullOrEmpty(p_MailObj.RTFBody))
                                {

                                    try
                                    {
                                        // RTF bytes are produced with the system default code page
                                        // rather than f_objEncoding.
                                        MemoryStream objMemStream = new MemoryStream(System.Text.Encoding.Default.GetBytes(p_MailObj.RTFBody));
                                        AlternativeFormatImportPart objImportPart = mainDocPart.AddAlternativeFormatImportPart(AlternativeFormatImportPartType.Rtf, altChunkId);
                                        objImportPart.FeedData(objMemStream);
                                        AltChunk altChunk = new AltChunk();
                                        altChunk.Id = altChunkId;
                                        mainDocPart.Document.Body.Append(altChunk);
                                    }
                                    catch (Exception ex)
                                    {
                                        MessageClass.ObjLogger.Error("Methods->" + METHOD_NAME + "p_MailObj.RTFBody :: ", ex);
                                        MessageClass.ObjLogger.Error("StackTrace :: ", ex);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                MessageClass.ObjLogger.Error("Methods->" + METHOD_NAME + " :: ", ex);
                                MessageClass.ObjLogger.Error("StackTrace :: ", ex);
                            }
                            break;
                        }
                }
            }

        }

        /// <summary>
        /// Replaces placeholder tokens in the template text with mail fields: "tovalues",
        /// "subject", "Carbon Copy", "Sender address" and "blind". Only direct Paragraph children
        /// of the body are visited, so text inside tables is not reached. Each Text element is
        /// matched on its own, so a token split across runs is not found.
        /// </summary>
        private static void AssigingheaderProperties(Mail p_MailObj, Body body)
        {
            try
            {
                foreach (Paragraph para in body.Elements<Paragraph>())
                {
                    foreach (Run run in para.Elements<Run>())
                    {
                        foreach (Text text in run.Elements<Text>())
                        {
                            if (text.Text.Contains("tovalues"))
                            {
                                // An empty To leaves the token "tovalues" visible in the document.
                                if (!string.IsNullOrEmpty(p_MailObj.To))
                                {
                                    text.Text = text.Text.Replace("tovalues", p_MailObj.To);
                                }
                            }
                            if (text.Text.Contains("subject"))
                            {
                                // Subject is replaced without a check; a null subject removes the
                                // token, because Replace treats a null new value as empty.
                                text.Text = text.Text.Replace("subject", p_MailObj.Subject);
                            }
                            if (text.Text.Contains("Carbon Copy"))
                            {
                                if (!string.IsNullOrEmpty(p_MailObj.CC))
                                {
                                    text.Text = text.Text.Replace("Carbon Copy", p_MailObj.CC);
                                }
                            }
                            if (text.Text.Contains("Sender address"))
                            {
                                if (!string.IsNullOrEmpty(p_MailObj.SenderEmailAddress))
                                {
                                    text.Text = text.Text.Replace("Sender address", p_MailObj.SenderEmailAddress);
                                }
                            }
                            if (text.Text.Contains("blind") && !string.IsNullOrEmpty(p_MailObj.BCC))
                            {
                                text.Text = text.Text.Replace("blind", p_MailObj.BCC);
                            }
                            else if (string.IsNullOrEmpty(p_MailObj.BCC) && p_MailObj.BCC == null && text.Text.Contains("blind"))
                            {
                                text.Text = "";
                            }
                            else if (string.IsNullOrEmpty(p_MailObj.CC) && p_MailObj.CC == null && text.Text.Contains("Carbon Copy"))
                            {
                                text.Text = "";
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->AssigingheaderProperties :: " + ex.Message);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Uses a WinForms RichTextBox to parse the RTF and read back its plain text. Null or empty
        /// input returns null. RTF that the control rejects throws, the exception is swallowed, and
        /// null is returned.
        /// </summary>
        internal string GetPlainTextFromRtfScript(string RtfScript)
        {
            string PlainText = null;

            try
            {
                if (!string.IsNullOrEmpty(RtfScript))
                {
                    using (RichTextBox rtb = new RichTextBox())
                    {
                        rtb.Rtf = RtfScript;
                        PlainText = rtb.Text;
                    }
                }
            }
            catch (Exception ex)
            {
            }
            finally
            {
                RtfScript = null;
            }
            return PlainText;
        }


        /// <summary>
        /// The threshold is 254 characters, not the 242 used by the trimming helpers: a
        /// 255-character path is long, and a 254-character one is not.
        /// </summary>
        internal bool IsLongFilePath(string DestinationFilePath)
        {
            bool isLongFilePath = false;
            try
            {
                if (!string.IsNullOrEmpty(DestinationFilePath))
                {
                    if (DestinationFilePath.Length > 254)
                    {
                        isLongFilePath = true;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->IsLongFilePath :: ", ex);
            }
            finally
            {
                DestinationFilePath = null;
            }
            return isLongFilePath;
        }

        /// <summary>
        /// Takes the text after the last backslash and cuts it at the last dot: "C:\a\b.c.docx"
        /// gives "b.c". A name without a dot is returned whole, and empty input gives null.
        /// </summary>
        internal string GetFileNameWithoutExtension(string FilePath)
        {
            string strShortWithoutExtension = null;

            try
            {
                if (!string.IsNullOrEmpty(FilePath))
                {
                    strShortWithoutExtension = FilePath.Substring(FilePath.LastIndexOf('\\') + 1);
                    if (strShortWithoutExtension.Contains("."))
                    {
                        strShortWithoutExtension = strShortWithoutExtension.Substring(0, strShortWithoutExtension.LastIndexOf('.'));
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->GetFileNameWithoutExtension :: " + ex.Message);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            return strShortWithoutExtension;
        }

        /// <summary>
        /// True only when the part before the last backslash is an existing directory. A path
        /// without a backslash throws, the error is logged, and the result is false.
        /// </summary>
        private bool CheckIfFolderIsPresent(string DestinationFilePath)
        {
            bool isFolderExists = false;
            try
            {
                if (!string.IsNullOrEmpty(DestinationFilePath) && Directory.Exists(DestinationFilePath.Substring(0, DestinationFilePath.LastIndexOf("\\"))))
                {
                    isFolderExists = true;
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("MailToPDFConvertor Class -> GetValidPathName() :: " + ex.Message);
                MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
            }
            return isFolderExists;
        }

        /// <summary>
        /// Function to remove Inavlid Characters from FilePath
        /// </summary>
        public string RemoveInvalidCharsFromFilePath(string p_strFilePath)
        {
            // Everything before the first backslash, such as "C:", is kept as it is so that the
            // drive colon survives. Only the rest has invalid path characters and * " ? / > < :
            // replaced with '_': "C:\In: Re?\a.txt" becomes "C:\In_ Re_\a.txt". Input without a
            // backslash throws, and both parts stay null, so the result is the empty string.
            string strInvalidFilePath = null;
            string strInnerFilePath = null;

            try
            {
                strInvalidFilePath = p_strFilePath.Substring(0, p_strFilePath.IndexOf("\\", 0));
                strInnerFilePath = p_strFilePath.Substring(p_strFilePath.IndexOf("\\", 0));
                foreach (char c in Path.GetInvalidPathChars())
                    strInnerFilePath = strInnerFilePath.Replace(c, '_');
                strInnerFilePath = strInnerFilePath.Replace("*", "_");
                strInnerFilePath = strInnerFilePath.Replace("\"", "_");
                strInnerFilePath = strInnerFilePath.Replace("?", "_");
                strInnerFilePath = strInnerFilePath.Replace("/", "_");
                strInnerFilePath = strInnerFilePath.Replace(">", "_");
                strInnerFilePath = strInnerFilePath.Replace("<", "_");
                strInnerFilePath = strInnerFilePath.Replace(":", "_");
            }

            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->RemoveInvalidCharsFromFilePath :: " + ex.Message);
                MessageClass.ObjLogger.Error("StackTrace ::" + ex.StackTrace);
            }

            return strInvalidFilePath + strInnerFilePath;
        }

        /// <summary>
        ///  Convert HTML to Word Doc Using Aspose
        /// </summary>
        /// <param name="html"></param>
        /// <param name="Destination"></param>
        /// <returns></returns>
        public bool ConvertHTMLToDocFromAspose(string html, string Destination, TORTEZA.Writer.CreateParams objWriterParam)
        {
            bool retVal = false;
            Aspose.Words.Loading.HtmlLoadOptions loadOptions = null;
            Aspose.Words.Document wordDocument = null;
            Aspose.Words.PageSetup sectionStyle = null;

            try
            {
                loadOptions = new Aspose.Words.Loading.HtmlLoadOptions();
                using (MemoryStream stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes("<html>" + html + "</html>")))
                {
                    wordDocument = new Aspose.Words.Document(stream, loadOptions);
                }

                foreach (Aspose.Words.Section section in wordDocument.Sections)
                {
                    sectionStyle = ((Aspose.Words.Section)section).PageSetup;
                    sectionStyle.BottomMargin = 11.3385888;
                    sectionStyle.LeftMargin = 11.3385888;
                    sectionStyle.RightMargin = 11.3385888;
                    sectionStyle.TopMargin = 11.3385888;
                    sectionStyle.Orientation = Aspose.Words.Orientation.Portrait;
                    sectionStyle.PaperSize = Aspose.Words.PaperSize.A4;
                }
                wordDocument.Save(Destination);
                retVal = true;
            }
            catch (Exception ex)
            {
                retVal = false;
                MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
            }
            finally
            {
                if (html != null)
                {
                    html = null;
                }

                if (loadOptions != null)
                {
                    loadOptions = null;
                }

                if (wordDocument != null)
                {
                    wordDocument = null;
                }

                if (sectionStyle != null)
                {
                    sectionStyle = null;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Escapes angle brackets so markup shows as text: "a&lt;b&gt;" becomes
        /// "a&amp;lt;b&amp;gt;". Ampersands are not escaped.
        /// </summary>
        private string _FormatHtmlTag(string src)
        {
            src = src.Replace(">", "&gt;");
            src = src.Replace("<", "&lt;");
            return src;
        }

        /// <summary>
        /// Inserts "/" before the "&gt;" that closes META and then IMG tags, so they end as
        /// self-closing: "&lt;meta charset=x&gt;" becomes "&lt;meta charset=x/&gt;". Each search
        /// starts at the last "&gt;" found, and the loop continues while the remainder still
        /// contains the uppercase word. An exception, such as IndexOf giving -1, ends processing,
        /// and the html changed so far is returned.
        /// </summary>
        private string ProcessTags(string html)
        {
            string str = "/";
            string temp = html;

            int position = 0;
            int totalLength = 0;
            try
            {
                if (string.IsNullOrEmpty(html))
                {
                    return html;
                }
                while (temp.Contains("META"))
                {
                    position = html.IndexOf("meta", totalLength, StringComparison.OrdinalIgnoreCase);
                    totalLength = html.IndexOf(">", position, StringComparison.OrdinalIgnoreCase);
                    temp = html.Substring(totalLength);
                    html = html.Insert(totalLength, str);

                }
                temp = html;
                while (temp.Contains("IMG"))
                {
                    position = html.IndexOf("IMG", totalLength, StringComparison.OrdinalIgnoreCase);
                    totalLength = html.IndexOf(">", position, StringComparison.OrdinalIgnoreCase);
                    temp = html.Substring(totalLength);
                    html = html.Insert(totalLength, str);
                }
            }
            catch (Exception e)
            {
            }
            return html;
        }

        [STAThread]
        internal void ConvertHTMLtoword()
        {
        }
        #endregion

        /// <summary>
        /// Describes one property by name and display name, with a flag that says whether it is
        /// shown in PDF output.
        /// </summary>
        internal class PropertyDetails
        {
            public string Name;
            public string DisplayName;
            public bool ShowInPDF;

            public PropertyDetails()
            {
                // A new property is shown by default; a caller has to set ShowInPDF to false to
                // hide it.
                ShowInPDF = true;
            }
        }
    }
}
