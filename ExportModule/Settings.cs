/*
 * Holds the export module's configuration and working state as static fields on nested classes, so
 * any code in the process reads and writes the same values and no locking is shown. Defaults are
 * set in field initializers when each nested class is first used. The XML settings file path and
 * its element and attribute names are kept together for code that loads the settings document. The
 * ExportAs enum lists the output formats. Small record classes carry per-item export data and
 * folder names with commas and double quotes cleaned out.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace ExportModule
{
    public static partial class Settings
    {
        /// <summary>
        /// Every member is static, so an instance of this class holds no state of its own and every
        /// caller shares one set of options.
        /// </summary>
        public class GeneralSettings
        {
            public static string m_strDestinationFolderPath = string.Empty;
            public static string m_strSelectedExportType = string.Empty;
            
            public static bool m_bUseOutlook;
            public static bool m_bSkipSystemFolder;
            public static bool m_bMaintainFolderHirarchy;
            public static bool m_bRemoveEmptyFolders;

            public static bool m_strExchEnterMailbox;
            public static bool m_strExchUseCSV;
            public static string m_strExchCSVFilePath = string.Empty;
            

            /// <summary>
            /// Both credential objects stay null until something assigns them.
            /// </summary>
            public static TORTEZA.Writer.SysWriterCommon.ExchangeUserCredentials m_objExchangeUserCredentials = null;
            public static TORTEZA.Writer.SysWriterCommon.ExchangeUserCredentials m_objO365UserCredentials = null;

            public static bool m_bApplyDateFilter;
            /// <summary>
            /// Until assigned, both dates hold DateTime.MinValue, the default for an unset static
            /// DateTime.
            /// </summary>
            public static DateTime m_FromDate;
            public static DateTime m_ToDate;            
            public static bool m_bApplyCategories;

            public static bool m_bApplySplitLimit;
            public static TreeView m_TreeNodeView;
            /// <summary>
            /// This defaults to 0 until a limit is assigned.
            /// </summary>
            public static long m_lngPSTSplitLimit;
            /// <summary>
            /// These six flags start true, so every item kind is included unless a caller clears
            /// one.
            /// </summary>
            public static bool ExportMails = true;
            public static bool ExportCalenders = true;
            public static bool ExportContacts = true;
            public static bool ExportTask = true;
            public static bool ExportNotes = true;
            public static bool ExportJournals = true;

            public static string m_strNamingConvention = "";
            public static bool ExportToExchangServer2003 = false;
            // added for new Export option
            public static DataTable m_dtMailboxInfo = new DataTable();
            public static string m_strSamAccountName = string.Empty;

            public static bool m_bIsMailboxNameInvalid = false;
            public static bool m_UseImpersonationO365 = false;
            public static bool m_useImpersonationExch = false;
            /// <summary>
            /// This uses the default case-sensitive string comparer. Add with an existing key
            /// throws, while the indexer overwrites the old value.
            /// </summary>
            public static Dictionary<string, object> m_dictMbName_O365Object = new Dictionary<string, object>();
            public static bool m_bIsvalidAdminCredentials = false;

            //Publish Demo settings
            public static bool m_IsDemoVersion;

            //Options
            public static bool m_bSingleLevel;
            public static bool m_bAsItIs;
            public static bool m_bAsSaveOnPin = true;
            public static bool m_bInternetMessageHeader;
            public static bool m_boolSearchInSubdomain;

            public static string m_ProductName = "";
            public static bool m_ExportInToSingleVcard = false;
            /// <summary>
            /// This is a non-generic Hashtable, so keys and values come back as object and must be
            /// cast.
            /// </summary>
            public static System.Collections.Hashtable m_mailboxName_ReaderID_MapHash = new System.Collections.Hashtable();
        }

        internal class ExportModuleState
        {
            /// <summary>
            /// The four flags default to false until enabled.
            /// </summary>
            internal static string ModuleName = "Export Module";
            internal static bool IsExportEnabled = false;
            internal static bool IsSplitEnabled = false;
            internal static bool IsLogEnabled = false;
            internal static bool IsRetryEnabled = false;
            /// <summary>
            /// This stays null until SetStatusMessage is called. The getter and setter are its only
            /// access.
            /// </summary>
            private static string statusMessage;
            /// <summary>
            /// This is declared as long because the value is above the int range.
            /// </summary>
            internal static long MaxFileSize = 48318382080;
            public static string GetStatusMessage() { return statusMessage; }
            public static void SetStatusMessage(string message) { statusMessage = message; }
        }

        internal class ExportConfigKeys
        {
            /// <summary>
            /// The path is computed once, at type initialization, from the directory of the
            /// executing assembly joined with a backslash-separated relative path. For an assembly
            /// in C:\App it becomes C:\App\XML\BasicExportSettings2.xml.
            /// </summary>
            internal static string ExportSettingsFilePath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\XML\\BasicExportSettings2.xml";
            internal static string HeaderKey = "Header";
            internal static string FooterKey = "Footer";
            internal static string ExportTabSettingsKey = "ExportTabSettings";
            internal static string ExportTypeKey = "ExportType";
            internal static string VisibilityKey = "visibility";
            internal static string NameKey = "name";
            internal static string DisplayNameKey = "displayname";
            internal static string DisplayValueKey = "DisplayValue";
            internal static string FontKey = "Font";
            internal static string BackColorKey = "BackColor";
            internal static string ForeColorKey = "ForeColor";
            internal static string ValueKey = "value";
            internal static string SameDatesKey = "SameDates";
            internal static string DisplyValueKey = "DisplyValue";
            internal static string SettingsKey = "Settings";
            internal static string ExportTypeNodeKey = "ExportType";
            internal static string DescriptionKey = "description";
            internal static string GeneralKey = "General";
            /// <summary>
            /// This stays null until code assigns a loaded document, so readers must check it
            /// first.
            /// </summary>
            internal static XmlDocument SettingsDocument = null;
            internal static string ExportOptionUiKey = "ExportOptionUI";
            internal static string TextKey = "text";
            internal static string DIVISION = "text";
            internal static string ControlNameKey = "text";
        }

#pragma warning disable

        #region "ADD YOUR NEW EXPORT FORMAT HERE (TYPE => String) and (DiplayValue => String)"
        /// <summary>
        /// Export Type Enum....
        /// </summary>
        public enum ExportAs
        {
            /// <summary>
            /// Members take implicit values from 0 (HTML) to 17 (None). Inserting a member before
            /// the end shifts every later value, which matters anywhere the enum is stored or
            /// compared as a number.
            /// </summary>
            HTML,
            PST,
            MSG,
            EML,
            PDF,
            EXCHANGE,
            SingleVCard,
            vCard,
            Office365,
            PRINT,
            Wab,
            GoogleCSV,
            YahooCSV,
            CSV,
            MBOX,
            NSF,
            ICS,
            None
        }

        #endregion

        internal class MailboxErrorMessages
        {
            /// <summary>
            /// This text is shown to the user as is, so edits change what they read.
            /// </summary>
            internal static string MailboxNameErrorMessage = "Please check mailbox name or advance settings and then try again.";
        }

        internal partial class ExportDataHolders
        {
            /// <summary>
            /// This bundles one exportable item with its display data, path, format and selection
            /// flags. ItemValue is typed object, so consumers cast it to the concrete item type.
            /// </summary>
            internal class ExportItemRecord
            {
                internal object ItemValue;
                internal ExportModule.Settings.ExportDataHolders.ExportItemOptions ItemOptions;
                internal string ItemDisplayName;
                internal string ItemPath;
                internal bool IsItemSelected;
                internal string ItemFormat;
                internal bool IsItemIncluded;
                internal string ItemSubject;
                internal bool IsItemDuplicate;
            }

            /// <summary>
            /// This pairs a value and a label with options for the context an item is exported in.
            /// </summary>
            internal class ExportItemContext
            {
                internal object ContextValue;
                internal string ContextLabel;
                internal ExportModule.Settings.ExportDataHolders.ExportItemOptions ContextOptions;
            }
        }

        internal class PdfExportDefaults
        {
            internal static bool   IsBatesNumberingEnabled = false;
            /// <summary>
            /// This single instance is created at type initialization and shared by all PDF
            /// exports.
            /// </summary>
            internal static TORTEZA.Writer.SysWriterCommon.PdfBatesNum PdfBatesNumbering = new TORTEZA.Writer.SysWriterCommon.PdfBatesNum();

            /// <summary>
            /// These strings are defaults that take effect only when PDF export code reads them.
            /// </summary>
            internal static string PageSize = "Letter";
            internal static string PdfMinVersion = "2.0";
            internal static string PdfMaxVersion = "2.0";
            internal static string PdfVersion = "2.0";
            internal static string PdfCompatibilityVersion = "2.0";            
            internal static string PageOrientation = "Landscape";
        }

        internal class UnusedSettings {}
            internal class FolderNameEntry
            {
                internal string FolderIdentifier;
                internal string SanitizedFolderName;
                internal string ParentName;
                /// <summary>
                /// Commas become underscores and double quotes are removed, in that order. For
                /// example, My, "Box" becomes My_ Box. A null folderName throws
                /// NullReferenceException on the first Contains call, before any field is set.
                /// </summary>
                internal FolderNameEntry(string folderIdentifier, string folderName, string parentName)
                {
                    if (folderName.Contains(",")) folderName = folderName.Replace(',', '_');
                    if (folderName.Contains("\"")) folderName = folderName.Replace("\"", "");
                    SanitizedFolderName = folderName;
                    FolderIdentifier = folderIdentifier;
                    ParentName = parentName;
                }
            }
#pragma warning restore
    }
}
