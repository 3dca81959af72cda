/*
 * Holds shared text values and one logger for the MHTWriter code: file and folder names, XML
 * attribute names, a file extension, content-ID prefixes, a placeholder value and error-message
 * strings. Every field is a plain static field that the static constructor assigns, so each value
 * is in place before any member of the class is first read. Nothing in this class changes the
 * fields after that, but they are not readonly, so other code in the assembly could reassign them.
 */
using System;

namespace MHTWriter
{
    internal static class MessageClass
    {
        /// <summary>
        /// The logger is requested once in the static constructor, and every caller that reads this
        /// field shares that same instance.
        /// </summary>
        internal static log4net.ILog ObjLogger;

        internal static string TempEmlFolderName;
        internal static string CalendarPropertiesXmlFileName;
        internal static string ContactPropertiesXmlFileName;
        internal static string TaskPropertiesXmlFileName;
        internal static string JournalPropertiesXmlFileName;
        internal static string StickyNotePropertiesXmlFileName;
        internal static string Attribute_Name;
        internal static string Attribute_DisplayName;
        internal static string Attribute_ShowInPDF;
        internal static string IssueFileFolderName;
        internal static string IssueFilePath;
        internal static string FileExtension;
        internal static string NoName;
        internal static string CID;
        internal static string ChilkatCID;
        internal static string ValueNotSet;

        #region Static constructor for Message class
        /// <summary>
        /// Runs once, before any static member is first accessed. Setting every value here instead
        /// of with field initializers keeps all assignments in one place.
        /// </summary>
        static MessageClass()
        {
            ObjLogger = log4net.LogManager.GetLogger(String.Empty);

            TempEmlFolderName = "PrinoVexEmlFiles";
            CalendarPropertiesXmlFileName = "CalendarProperties.xml";
            ContactPropertiesXmlFileName = "ContactProperties.xml";
            TaskPropertiesXmlFileName = "TaskProperties.xml";
            JournalPropertiesXmlFileName = "JournalProperties.xml";
            StickyNotePropertiesXmlFileName = "StickyNoteProperties.xml";
            Attribute_Name = "Name";
            Attribute_DisplayName = "DisplayName";
            Attribute_ShowInPDF = "ShowInPDF";
            IssueFileFolderName = "BRASATRO";
            // Starts as null, so any code that reads it must cope with null until a path has been
            // assigned elsewhere.
            IssueFilePath = null;
            FileExtension = ".mht";
            NoName = "NoName.eml";
            // The lowercase "cid:" form is the URI scheme HTML uses to reference a MIME part by
            // its Content-ID. ChilkatCID is a separate prefix ending in a hyphen, and the two
            // strings are not interchangeable when text is built or matched.
            CID = "cid:";
            ChilkatCID = "CID-";
            ValueNotSet = "NA";

            // Error messages are assigned here even though their fields are declared further down,
            // because a static field exists before the constructor body runs.
            ErrMsg_HtmlFormat_Is_Null = "Html format is null.";
            ErrMsg_DestinationFolderPath_Is_Null = "DestinationFolderPath is null.";
            ErrMsg_DestFileName_Is_Null = "DestinationFileName is null.";
            ErrMsg_AppointmentObj_Is_Null = "AppointmentItem object is null.";
            ErrMsg_TempStoragePath_Is_Null = "Temp storage path is null.";
            ErrMsg_ContactItemObj_Is_Null = "ContactItem object is null.";
            ErrMsg_GenericMsgClassObj_Is_Null = "Generic msg class object is null.";
            ErrMsg_UnableToSaveHtmlFormat_To_File = "Unable to save html format to file";
            ErrMsg_UnableToCreateEmlFolder = "Unable to create eml folder.";
            ErrMsg_UnableToCreateEmlFile = "Unable to create eml file.";
            ErrMsg_UnableToExportFile = "Unable to export file";
            ErrMsg_SourceFileDoesNotExists = "Source file does not exists";
            ErrMsg_CalendarToPDFObject_Is_Null = "Calendar to odf object is null.";
            ErrMsg_ContactToPDFObject_Is_Null = "Contact to pdf object is null.";
            ErrMsg_TaskToPDFObject_Is_Null = "Task to pdf object is null.";
            ErrMSG_JournalToPDFObject_Is_Null = "Journal to pdf object is null.";
            ErrMSG_StickyNoteToPDFObject_Is_Null = "Sticky note to pdf object is null.";
            ErrMsg_UnableToFindXMLFile = "Unable to find xml file";
            ErrMsg_FilePath_Is_Long = "FilePath is long. ShortFolderPath not specified.";
            ErrMsg_MailToPDFObject_Is_Null = "Mail to pdf object is null";
            ErrMsg_FolderObject_Is_Null = "Folder object is null.";
            ErrMsg_FolderPath_Is_Null = "Folder path is null.";
            ErrMsg_FolderCreation_Failed = "Error while creating folder";
        }
        #endregion

        #region Error messages
        /// <summary>
        /// None of these fields has its own initializer that could overwrite the constructor's
        /// value. A field added here without an assignment in the constructor stays null.
        /// </summary>
        internal static string ErrMsg_HtmlFormat_Is_Null;
        internal static string ErrMsg_DestinationFolderPath_Is_Null;
        internal static string ErrMsg_DestFileName_Is_Null;
        internal static string ErrMsg_AppointmentObj_Is_Null;
        internal static string ErrMsg_TempStoragePath_Is_Null;
        internal static string ErrMsg_ContactItemObj_Is_Null;
        internal static string ErrMsg_GenericMsgClassObj_Is_Null;
        internal static string ErrMsg_UnableToSaveHtmlFormat_To_File;
        internal static string ErrMsg_UnableToCreateEmlFolder;
        internal static string ErrMsg_UnableToCreateEmlFile;
        internal static string ErrMsg_UnableToExportFile;
        internal static string ErrMsg_SourceFileDoesNotExists;
        internal static string ErrMsg_CalendarToPDFObject_Is_Null;
        internal static string ErrMsg_ContactToPDFObject_Is_Null;
        internal static string ErrMsg_TaskToPDFObject_Is_Null;
        internal static string ErrMSG_JournalToPDFObject_Is_Null;
        internal static string ErrMSG_StickyNoteToPDFObject_Is_Null;
        internal static string ErrMsg_UnableToFindXMLFile;
        internal static string ErrMsg_FilePath_Is_Long;
        internal static string ErrMsg_MailToPDFObject_Is_Null;
        internal static string ErrMsg_FolderObject_Is_Null;
        internal static string ErrMsg_FolderPath_Is_Null;
        internal static string ErrMsg_FolderCreation_Failed;
        #endregion
    }
}
