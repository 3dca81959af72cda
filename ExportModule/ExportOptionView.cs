/*
 * Presents an export dialog with a grid of export types read from an XML settings file, a
 * checkable folder tree, a destination box and option checkboxes, and writes the choices into the
 * static Settings.GeneralSettings fields and ExpAs for the caller to read. Loading runs
 * setPropertiesFromXML for the header, footer and option visibility, then fills the type
 * dictionary, builds the grid and simulates a click on its first row. Every type change then goes
 * through SetExportViewAccordingToSelectedExportType, which lays out either the exchange-type
 * panel or the file-type panel and then applies per-type XML visibility. For EXCHANGE and
 * Office365 with the tree shown, Next collects mailboxes from the checked folders into a shared
 * map, can match them against a CSV file, and swaps in a mapping grid that Export then validates;
 * Back disposes that grid. Cancel, Alt+F4 and a successful export all leave through the
 * ExportCanceled setter, which closes the form.
 */
#region using
using System;
using System.Collections;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Reflection;
using System.Collections.Generic;

using GalneVan.Tools;
using GalneVan.Tools.SysLabel;

using static ExportModule.Settings;
using TORTEZA.DalvoNix;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Writer.SysWriterCommon;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Drawing.Drawing2D;
using ExportModule.UserControls;
#endregion

namespace ExportModule
{
    public partial class ExportOptionView : Form
    {
        #region Variable Declaration
        /// <summary>
        /// Title passed as the first argument to every SysUtil.ShowAlert call in this form.
        /// </summary>
        private const string m_strAlertTitle = "PrinoVex ";

        /// <summary>
        /// Settings document loaded by setPropertiesFromXML. It stays null if the file is missing,
        /// and then every later XML query in this class throws and is caught, so the type grid
        /// stays empty and per-type visibility keeps its defaults. ExportOptionView_Load also tests
        /// it to decide whether loading has already happened.
        /// </summary>
        private XmlDocument m_XmlDoc;
        /// <summary>
        /// Scratch node list reassigned by each XML reader method before it is used; no method
        /// relies on a value left in it by another.
        /// </summary>
        private XmlNodeList m_XmlList;
        private List<string> m_lstExportType;
        /// <summary>
        /// Static logger shared by every instance; the catch blocks in this form log through it and
        /// carry on instead of rethrowing.
        /// </summary>
        public static Logger.ExceptionLogger m_objLogFile = new Logger.ExceptionLogger("");
        /// <summary>
        /// Export type name to description, filled by readSupportedExportTypesFromXml; each key
        /// becomes one grid row. Keys are the raw XML names, e.g. "EXCHANGE", not the text shown in
        /// the grid.
        /// </summary>
        private Dictionary<string, string> m_DictExportType;

        /// <summary>
        /// Created on the first type selection or at export if still null; sysBtnAdvSettings_Click
        /// replaces it with a new instance each time.
        /// </summary>
        private ExportSettings m_objFrmExportSettings;
        /// <summary>
        /// Mailbox mapping control built by sysBtnNext_Click; Back and Cancel dispose it and set it
        /// to null, so the next Next builds it again from the current selection.
        /// </summary>
        private MailboxMappingGridControl m_objMailboxMapping = null;
        /// <summary>
        /// CSV credentials keyed as column 0 and column 1 upper-cased and joined by a comma, filled
        /// by readCSVFile and handed to the mapping control.
        /// </summary>
        private Dictionary<string, UserCredentials> m_dictCsvUsrInfo = new Dictionary<string, UserCredentials>();
        /// <summary>
        /// Chooses the exchange-type layout: true uses ExchangeExportControl plus a Next step,
        /// false uses UserValidationControl inline. Only the first constructor can set it true.
        /// </summary>
        private bool m_blnShowTreeView = false;
        private List<string> m_lstRootOnlyExportType;
        /// <summary>
        /// Static, so the selected type is shared by all instances and remains readable after this
        /// form closes; accessed through ExpAs.
        /// </summary>
        internal static Settings.ExportAs selectedExportAs;
        private ImageList m_ExImageList;
        private bool m_exportCanceled = false;
        private UserValidationControl objControl = null;
        private ExchangeExportControl ctrlExchangeExport = null;

        private Dictionary<string, string> HashCheckIsRoot;
        private Dictionary<string, string> HashCheckIsParent;

        /// <summary>
        /// Set by CollectCheckedFolders and only ever set to true there; callers reset it to false
        /// before calling CheckIfMailsSelectedForExport, because nothing inside that call clears
        /// it.
        /// </summary>
        private bool m_blnMailboxNameFound = false;
        /// <summary>
        /// Set by readCSVFile when a CSV row names a mailbox not found among the selected folders;
        /// sysBtnNext_Click resets it before each CSV read.
        /// </summary>
        private bool m_blnMailboxNotMatched = false;
        private UserCredentials m_objUserCredentials = null;
        /// <summary>
        /// Row of the last selected export type, reused by sysBtnAdvSettings_Click to rebuild the
        /// view after the settings dialog closes.
        /// </summary>
        private int prevSelectedIndex = 0;

        /// <summary>
        /// These four keep the visibility values read by SetUIVisibility, so later view switches
        /// can restore a checkbox to its configured visibility after another type has hidden it.
        /// </summary>
        private bool m_bUseOutlook = false;
        private bool m_blnIsSkipSystemFolders = false;
        private bool m_blnMaintainFolderHirarchy = false;
        private bool m_blnMergeVcard = false;

        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = null;
        /// <summary>
        /// Tooltip for the destination box, created on the first hover.
        /// </summary>
        private ToolTip SO = null;

        #endregion Variable Declaration

        #region Events
        public event ExportBtnClick ExportBtnVisible;
        public delegate void ExportBtnClick(bool BtnClick);

        #endregion

        /// <summary>
        /// Static wrapper over selectedExportAs; all type switching in this form writes through it.
        /// </summary>
        public static Settings.ExportAs ExpAs
        {
            get { return selectedExportAs; }
            set { selectedExportAs = value; }
        }

        #region Constructor
        /// <summary>
        /// Constructor for the layout that can show the folder tree. The boolean argument is stored
        /// in GeneralSettings.m_IsDemoVersion as it stands and later chooses the default state of
        /// sysChkUseOutlook for PST. The XML is not read here; ExportOptionView_Load reads it
        /// because m_XmlDoc is still null.
        /// </summary>
        public ExportOptionView(bool p_showTreeView, bool p_IsFullVersion)
        {
            m_XmlDoc = null;
            m_XmlList = null;
            m_lstExportType = new List<string>();
            m_DictExportType = new Dictionary<string, string>();
            m_objFrmExportSettings = null;
            m_objMailboxMapping = null;
            m_dictCsvUsrInfo = new Dictionary<string, UserCredentials>();
            m_blnShowTreeView = false;
            m_lstRootOnlyExportType = new List<string>();
            m_ExImageList = null;
            objControl = null;
            ctrlExchangeExport = null;

            HashCheckIsRoot = new Dictionary<string, string>();
            HashCheckIsParent = new Dictionary<string, string>();
            m_blnMailboxNameFound = false;
            m_blnMailboxNotMatched = false;
            m_objUserCredentials = null;
            prevSelectedIndex = 0;

            m_bUseOutlook = false;
            m_blnIsSkipSystemFolders = false;
            m_blnMaintainFolderHirarchy = false;
            m_blnMergeVcard = false;

            folderBrowserDialog = null;
            SO = null;

            try
            {
                Settings.GeneralSettings.m_IsDemoVersion = p_IsFullVersion;
                m_blnShowTreeView = p_showTreeView;
                // Filled before InitializeComponent; this list is separate from the designer's
                // imageListFolders.
                LoadImageResourcesInImageList();
                InitializeComponent();
                // Date filtering is switched off in the shared settings for every new dialog built
                // this way.
                Settings.GeneralSettings.m_bApplyDateFilter = false;

                if (!m_blnShowTreeView)
                {
                    // Without the tree, the form narrows by the folder panel's width, e.g. 719 -
                    // 251 = 468 pixels, and the tree column collapses to an absolute width of 0 so
                    // the options column takes the rest.
                    this.Width = Width - sysPnl_FolderTree.Width;
                    this.sysTblMainBody.ColumnStyles[0].SizeType = SizeType.Absolute;
                    this.sysTblMainBody.ColumnStyles[0].Width = 0;
                    this.Dock = DockStyle.Left;
                    // Buttons move left to stay inside the narrower form: the cancel button's
                    // right edge at 370 + 75 = 445 still fits within 468.
                    sysBtnExport.Location = new Point(290, 3);
                    sysBtnCancle.Location = new Point(370, 3);
                    sysPnlControls.Controls.Remove(ctrlExchangeExport);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("ExportOptionView", "ExportOptionView", ex.Message);
            }
        }

        /// <summary>
        /// This and the next two constructors leave m_blnShowTreeView false, so exchange types get
        /// the inline validation layout. They read the XML at once, so the Load handler later finds
        /// m_XmlDoc set and does not read it again.
        /// </summary>
        public ExportOptionView(bool p_showTreeView, TreeView p_treeView)
        {
            m_XmlDoc = null;
            m_XmlList = null;
            m_lstExportType = new List<string>();
            m_DictExportType = new Dictionary<string, string>();
            m_objFrmExportSettings = null;
            m_objMailboxMapping = null;
            m_dictCsvUsrInfo = new Dictionary<string, UserCredentials>();
            m_blnShowTreeView = false;
            m_lstRootOnlyExportType = new List<string>();
            m_ExImageList = null;
            objControl = null;
            ctrlExchangeExport = null;

            HashCheckIsRoot = new Dictionary<string, string>();
            HashCheckIsParent = new Dictionary<string, string>();
            m_blnMailboxNameFound = false;
            m_blnMailboxNotMatched = false;
            m_objUserCredentials = null;
            prevSelectedIndex = 0;

            m_bUseOutlook = false;
            m_blnIsSkipSystemFolders = false;
            m_blnMaintainFolderHirarchy = false;
            m_blnMergeVcard = false;

            folderBrowserDialog = null;
            SO = null;

            InitializeComponent();
            // Loads the XML, the type list and the grid, and selects the first row before the form
            // is shown.
            ReadPropertiesFromXml();
            loadSupporteExportTypesFromXml();
        }

        public ExportOptionView(DataGridView p_DataGridFileMapping)
        {
            m_XmlDoc = null;
            m_XmlList = null;
            m_lstExportType = new List<string>();
            m_DictExportType = new Dictionary<string, string>();
            m_objFrmExportSettings = null;
            m_objMailboxMapping = null;
            m_dictCsvUsrInfo = new Dictionary<string, UserCredentials>();
            m_blnShowTreeView = false;
            m_lstRootOnlyExportType = new List<string>();
            m_ExImageList = null;
            objControl = null;
            ctrlExchangeExport = null;

            HashCheckIsRoot = new Dictionary<string, string>();
            HashCheckIsParent = new Dictionary<string, string>();
            m_blnMailboxNameFound = false;
            m_blnMailboxNotMatched = false;
            m_objUserCredentials = null;
            prevSelectedIndex = 0;

            m_bUseOutlook = false;
            m_blnIsSkipSystemFolders = false;
            m_blnMaintainFolderHirarchy = false;
            m_blnMergeVcard = false;

            folderBrowserDialog = null;
            SO = null;

            InitializeComponent();
            ReadPropertiesFromXml();
            loadSupporteExportTypesFromXml();
        }

        public ExportOptionView(TreeView p_TreeView, DataGridView p_DataGridFileMapping)
        {
            m_XmlDoc = null;
            m_XmlList = null;
            m_lstExportType = new List<string>();
            m_DictExportType = new Dictionary<string, string>();
            m_objFrmExportSettings = null;
            m_objMailboxMapping = null;
            m_dictCsvUsrInfo = new Dictionary<string, UserCredentials>();
            m_blnShowTreeView = false;
            m_lstRootOnlyExportType = new List<string>();
            m_ExImageList = null;
            objControl = null;
            ctrlExchangeExport = null;

            HashCheckIsRoot = new Dictionary<string, string>();
            HashCheckIsParent = new Dictionary<string, string>();
            m_blnMailboxNameFound = false;
            m_blnMailboxNotMatched = false;
            m_objUserCredentials = null;
            prevSelectedIndex = 0;

            m_bUseOutlook = false;
            m_blnIsSkipSystemFolders = false;
            m_blnMaintainFolderHirarchy = false;
            m_blnMergeVcard = false;

            folderBrowserDialog = null;
            SO = null;

            InitializeComponent();
            ReadPropertiesFromXml();
            loadSupporteExportTypesFromXml();
        }
        #endregion

        /// <summary>
        /// Appends eleven icons, so their indexes 0 to 10 follow the order of these calls; a second
        /// call would append another set after the first.
        /// </summary>
        private void LoadImageResourcesInImageList()
        {
            if (m_ExImageList == null)
                m_ExImageList = new ImageList();

            m_ExImageList.Images.Add(Properties.Resources.folder16);
            m_ExImageList.Images.Add(Properties.Resources.Inbox);
            m_ExImageList.Images.Add(Properties.Resources.Mailbox);
            m_ExImageList.Images.Add(Properties.Resources.notes16);
            m_ExImageList.Images.Add(Properties.Resources.Search);
            m_ExImageList.Images.Add(Properties.Resources.SentItems);
            m_ExImageList.Images.Add(Properties.Resources.tasks16);
            m_ExImageList.Images.Add(Properties.Resources.Root_Folder);
            m_ExImageList.Images.Add(Properties.Resources.journal16);
            m_ExImageList.Images.Add(Properties.Resources.Drafts);
            m_ExImageList.Images.Add(Properties.Resources.DeletedItems);
        }

        /// <summary>
        /// Builds the three-column type grid, fills its rows, then simulates a content click on row
        /// 0 so the first type starts selected and its options panel is laid out. With no rows, the
        /// simulated click fails inside its handler and is only logged there.
        /// </summary>
        private void LoadExportGridView(List<string> m_lstExportType)
        {
            DataGridViewCheckBoxColumn objRadioBtnCol = null;
            DataGridViewTextBoxColumn objTxtBoxCol = null;
            DataGridViewImageColumn objChkBoxCol = null;
            DataGridViewRow objRow = null;
            try
            {
                objRadioBtnCol = new DataGridViewCheckBoxColumn();
                // Column names act as keys elsewhere: "Export AS" for the selection cell painted
                // as a radio button, "Export Type Name" for the text read back when a type is
                // chosen.
                objRadioBtnCol.Name = "Export AS";
                objRadioBtnCol.ValueType = typeof(Boolean);
                objRadioBtnCol.Width = 20;
                objRadioBtnCol.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                sysDataGridViewExportOptionHolder.Columns.Add(objRadioBtnCol);

                objTxtBoxCol = new DataGridViewTextBoxColumn();
                objTxtBoxCol.Name = "Export Type Name";
                objTxtBoxCol.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                sysDataGridViewExportOptionHolder.Columns.Add(objTxtBoxCol);

                objTxtBoxCol = new DataGridViewTextBoxColumn();
                objTxtBoxCol.Name = "Export type Discryption";
                sysDataGridViewExportOptionHolder.Columns.Add(objTxtBoxCol);

                LoadAllExportTypesInGridView();

                // Row 0, column 0 mirrors a user clicking the first radio cell.
                sysDataGridViewExportOptionHolder_CellContentClick(sysDataGridViewExportOptionHolder, new DataGridViewCellEventArgs(0, 0));
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("ExportOptionView", "LoadExportGridView", ex.Message);
            }
        }

        /* This method adds all the Export Types in DataGridView created for Export Type Selection */
        private void LoadAllExportTypesInGridView()
        {
            DataGridViewRow objRow = null;
            String strDescription = null;
            try
            {
                // An empty dictionary, e.g. after the settings file was missing, leaves the grid
                // without rows.
                if (m_DictExportType.Count > 0)
                {
                    foreach (String item in m_DictExportType.Keys)
                    {
                        objRow = new DataGridViewRow();
                        objRow.CreateCells(sysDataGridViewExportOptionHolder);
                        objRow.DefaultCellStyle.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
                        // Every row starts checked; the simulated click on row 0 in
                        // LoadExportGridView then clears all rows but the first.
                        objRow.Cells[0].Value = true;
                        objRow.Cells[1].ValueType = typeof(String);
                        // Two types show text different from their key: "EXCHANGE" as "LIVE
                        // EXCHANGE" and "Office365" as "Office 365".
                        // SetExportViewAccordingToSelectedExportType and sysBtnExport_Click match
                        // on these display strings, so both sides must change together.
                        if (item == "EXCHANGE")
                            objRow.Cells[1].Value = "LIVE EXCHANGE";
                        else if (item == "Office365")
                        {
                            objRow.Cells[1].Value = "Office 365";
                        }
                        else
                            objRow.Cells[1].Value = item;

                        objRow.Cells[2].ValueType = typeof(String);
                        // The description comes from the same entry; the key always exists because
                        // it was taken from the dictionary's own keys.
                        m_DictExportType.TryGetValue(item, out strDescription);
                        objRow.Cells[2].Value = strDescription;
                        sysDataGridViewExportOptionHolder.Rows.Add(objRow);
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("ExportOptionView", "LoadAllExportTypesInGridView", ex.Message);
            }
        }

        /// <summary>
        /// Thin wrapper over readSupportedExportTypesFromXml.
        /// </summary>
        private void loadSupporteExportTypesFromXml()
        {
            readSupportedExportTypesFromXml();
        }

        /* This method is responsible for reading supported Export types from XML file and passing this list to Export View for listing available export types */
        private void readSupportedExportTypesFromXml()
        {
            try
            {
                // Walks every child element of each export-type node. Only children whose
                // visibility attribute is "true" in any letter case are added, keyed by their name
                // attribute with the description attribute as value.
                m_XmlList = m_XmlDoc.GetElementsByTagName(ExportConfigKeys.ExportTypeNodeKey);
                if (m_XmlList != null && m_XmlList.Count > 0)
                {
                    foreach (System.Xml.XmlNode node in m_XmlList)
                    {
                        if (node.HasChildNodes)
                            foreach (System.Xml.XmlNode item in node)
                            {
                                // A missing attribute makes the indexer return null and the access
                                // throw, and a repeated name makes Add throw; either ends the
                                // whole loop in the catch, keeping only the types added before it.
                                if (item.Attributes[ExportConfigKeys.VisibilityKey].Value.ToString().ToLower() == "true")
                                {
                                    //If OS is 64-bit then don't add NSF type to the Export Type list
                                    if (item.Attributes[ExportConfigKeys.NameKey].Value.ToString().ToLower() == "nsf")
                                    {
                                        // IntPtr.Size gives the pointer width of the running
                                        // process, 8 bytes in a 64-bit process, so the test
                                        // follows the process bitness.
                                        if (IntPtr.Size == 8)
                                            continue;
                                    }
                                    m_DictExportType.Add(item.Attributes[ExportConfigKeys.NameKey].Value.ToString(), item.Attributes[ExportConfigKeys.DescriptionKey].Value.ToString());
                                }
                            }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("ExportOptionView", "readSupportedExportTypesFromXml", ex.Message);
            }
        }

        /// <summary>
        /// Order matters: the settings file first, which sets m_XmlDoc, then the types into the
        /// dictionary, then the grid built from that dictionary. Any exception here is swallowed
        /// without logging.
        /// </summary>
        private void ReadPropertiesFromXml()
        {
            try
            {
                setPropertiesFromXML();
                loadSupporteExportTypesFromXml();
                LoadExportGridView(m_lstExportType);
            }
            catch (Exception)
            {
            }
        }

        internal void setPropertiesFromXML()
        {
            // A missing file is only logged, and m_XmlDoc then stays null.
            if (File.Exists(ExportConfigKeys.ExportSettingsFilePath))
            {
                FileInfo file = new FileInfo(ExportConfigKeys.ExportSettingsFilePath);
                // Resetting attributes to Normal clears flags such as read-only on the settings
                // file before it is loaded.
                file.Attributes = FileAttributes.Normal;
                m_XmlDoc = new XmlDocument();
                m_XmlDoc.Load(ExportConfigKeys.ExportSettingsFilePath);
                // Header and footer style the title and button bars; SetUIVisibility then applies
                // the option checkboxes.
                ReadHeaderPropertiesFromXml();
                ReadFooterPropertiesFromXml();
                SetUIVisibility();
            }
            else
                m_objLogFile.LogError("ExportOptionView", "setPropertiesFromXML", "BasicExportSettings.xml is not present");
        }

        /// <summary>
        /// Reads option visibility from the first ExportOptionUiKey element by position: child 0
        /// for sysChkUseOutlook, 1 skip system folders, 2 maintain hierarchy, 3 merge vCard, and,
        /// when more than four children exist, 4 single PDF and 5 remove empty folders. ChildNodes
        /// counts comments too, so a comment inside that element would shift every index.
        /// </summary>
        public void SetUIVisibility()
        {
            try
            {
                m_XmlList = m_XmlDoc.GetElementsByTagName(ExportConfigKeys.ExportOptionUiKey);
                if (m_XmlList != null && m_XmlList.Count > 0)
                {
                    foreach (System.Xml.XmlNode node in m_XmlList)
                    {
                        // Chained assignment stores the parsed value both as the checkbox's
                        // visibility and in the matching field; Boolean.Parse accepts "true" or
                        // "false" in any case and throws on anything else.
                        sysChkUseOutlook.Visible = m_bUseOutlook = Boolean.Parse(node.ChildNodes[0].Attributes[ExportConfigKeys.ValueKey].Value);
                        sysChkSkipSystemFolders.Visible = m_blnIsSkipSystemFolders = Boolean.Parse(node.ChildNodes[1].Attributes[ExportConfigKeys.ValueKey].Value);
                        sysChkBxMaintainFolderHirarchy.Visible = m_blnMaintainFolderHirarchy = Boolean.Parse(node.ChildNodes[2].Attributes[ExportConfigKeys.ValueKey].Value);
                        sysChkMergeVcard.Visible = m_blnMergeVcard = Boolean.Parse(node.ChildNodes[3].Attributes[ExportConfigKeys.ValueKey].Value);
                        lnkLblSystemFolders.Visible = sysChkSkipSystemFolders.Visible;
                        // Exactly five children are not enough: index 5 yields no node, the access
                        // throws, and the catch skips the rest of this method. Six or more read
                        // both values.
                        if (node.ChildNodes.Count > 4)
                        {
                            cb_singlepdf.Visible = Boolean.Parse(node.ChildNodes[4].Attributes[ExportConfigKeys.ValueKey].Value);
                            sysCheckBoxRemoveEmptyFolders.Visible = Boolean.Parse(node.ChildNodes[5].Attributes[ExportConfigKeys.ValueKey].Value);
                        }
                        lbldontExportEmptyFolderOption.Visible = sysCheckBoxRemoveEmptyFolders.Visible;

                        // The designer starts this box checked, so at load the hierarchy setting
                        // is on and remove-empty-folders starts disabled; both branches reset
                        // m_bRemoveEmptyFolders to false.
                        if (sysChkBxMaintainFolderHirarchy.Checked)
                        {
                            GeneralSettings.m_bMaintainFolderHirarchy = true;
                            GeneralSettings.m_bRemoveEmptyFolders = false;
                            sysCheckBoxRemoveEmptyFolders.Enabled = false;
                        }
                        else
                        {
                            GeneralSettings.m_bMaintainFolderHirarchy = false;
                            GeneralSettings.m_bRemoveEmptyFolders = false;
                            sysCheckBoxRemoveEmptyFolders.Enabled = true;
                        }

                        // When the hierarchy box is shown, skip-system-folders starts off in the
                        // shared settings.
                        if (sysChkBxMaintainFolderHirarchy.Visible)
                            GeneralSettings.m_bSkipSystemFolder = false;

                        // Only the first matching element is used.
                        break;
                    }
                }
            }
            catch (System.Exception ex)
            {
                m_objLogFile.LogError("ExportOptionView", "SetUIVisibility", ex.Message);
                m_objLogFile.LogError("ExportOptionView", "SetUIVisibility", ex.StackTrace);
            }
        }

        /// <summary>
        /// Styles the title bar from each header element: background and icon files relative to the
        /// assembly folder, a layout style, title text, a font family at 9 points bold, and a color
        /// by name. Each node has its own try, so a bad node is logged and the other nodes are
        /// still applied.
        /// </summary>
        private void ReadHeaderPropertiesFromXml()
        {
            m_XmlList = m_XmlDoc.GetElementsByTagName(ExportConfigKeys.HeaderKey);
            if (m_XmlList != null && m_XmlList.Count > 0)
            {
                System.Drawing.Image img;
                foreach (System.Xml.XmlNode node in m_XmlList)
                {
                    try
                    {
                        String strHeaderBG = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\" + node.Attributes["Background"].Value.ToString();
                        // The path is built with backslashes and then converted to the platform's
                        // directory separator.
                        img = Image.FromFile((Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\" + node.Attributes["Background"].Value.ToString()).Replace('\\', System.IO.Path.DirectorySeparatorChar));
                        sysPnl_Title.BackgroundImage = img;

                        img = Image.FromFile((Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\" + node.Attributes["Icon"].Value.ToString()).Replace('\\', System.IO.Path.DirectorySeparatorChar));
                        sysTitleIcon.BackgroundImage = img;
                        sysTitleIcon.Size = new System.Drawing.Size(15, 15);

                        String strBGStyle = node.Attributes["ImageStyle"].Value.ToString();
                        // Unrecognized styles, e.g. "fill", fall back to Stretch, the same as
                        // "stretch".
                        switch (strBGStyle.ToLower())
                        {
                            case "stretch":
                                sysPnl_Title.BackgroundImageLayout = ImageLayout.Stretch;
                                break;

                            case "center":
                                sysPnl_Title.BackgroundImageLayout = ImageLayout.Center;
                                break;

                            case "tile":
                                sysPnl_Title.BackgroundImageLayout = ImageLayout.Tile;
                                break;

                            case "zoom":
                                sysPnl_Title.BackgroundImageLayout = ImageLayout.Zoom;
                                break;

                            case "none":
                                sysPnl_Title.BackgroundImageLayout = ImageLayout.None;
                                break;

                            default:
                                sysPnl_Title.BackgroundImageLayout = ImageLayout.Stretch;
                                break;
                        }

                        sysLblTitle.Text = node.Attributes["Title_name"].Value.ToString();
                        // Reads the "Product" app setting as the module name used in every alert;
                        // if that setting is absent, ToString throws and the font and color below
                        // are not applied for this node.
                        ExportModuleState.ModuleName = System.Configuration.ConfigurationManager.AppSettings["Product"].ToString();
                        sysLblTitle.Font = new System.Drawing.Font(node.Attributes["Font"].Value.ToString(), 9, FontStyle.Bold);

                        // Color.FromName resolves names such as "White" and does not throw on an
                        // unknown name.
                        Color color = Color.FromName(node.Attributes["ForeColor"].Value.ToString());
                        sysLblTitle.ForeColor = color;
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.LogError("ExportOptionView", "ReadHeaderPropertiesFromXml", ex.Message);
                        m_objLogFile.LogError("ExportOptionView", "ReadHeaderPropertiesFromXml", ex.StackTrace);
                    }
                }
            }
        }

        /// <summary>
        /// Styles the bottom bar: child 0 supplies the background file and layout, child 1 the
        /// cancel button's text. The export caption is fixed to "&amp;Export", which makes Alt+E
        /// its mnemonic.
        /// </summary>
        private void ReadFooterPropertiesFromXml()
        {
            m_XmlList = m_XmlDoc.GetElementsByTagName(ExportConfigKeys.FooterKey);
            if (m_XmlList != null && m_XmlList.Count > 0)
            {
                System.Drawing.Image img;
                foreach (System.Xml.XmlNode node in m_XmlList)
                {
                    try
                    {
                        if (node.HasChildNodes)
                        {
                            img = Image.FromFile((Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\" + node.ChildNodes[0].Attributes["Background"].Value.ToString()).Replace('\\', System.IO.Path.DirectorySeparatorChar));
                            sysPnl_Bottom.BackgroundImage = img;

                            String strButtonsBGStyle = node.ChildNodes[0].Attributes["ImageStyle"].Value.ToString();
                            // Same fallback as the header: unknown style values stretch.
                            switch (strButtonsBGStyle.ToLower())
                            {
                                case "stretch":
                                    sysPnl_Bottom.BackgroundImageLayout = ImageLayout.Stretch;
                                    break;

                                case "center":
                                    sysPnl_Bottom.BackgroundImageLayout = ImageLayout.Center;
                                    break;

                                case "tile":
                                    sysPnl_Bottom.BackgroundImageLayout = ImageLayout.Tile;
                                    break;

                                case "zoom":
                                    sysPnl_Bottom.BackgroundImageLayout = ImageLayout.Zoom;
                                    break;

                                case "none":
                                    sysPnl_Bottom.BackgroundImageLayout = ImageLayout.None;
                                    break;

                                default:
                                    sysPnl_Bottom.BackgroundImageLayout = ImageLayout.Stretch;
                                    break;
                            }

                            sysBtnExport.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
                            sysBtnExport.Text = "&Export";
                            sysBtnCancle.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
                            sysBtnCancle.Text = node.ChildNodes[1].Attributes["Text"].Value.ToString();
                        }
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.LogError("ExportOptionView", "ReadFooterPropertiesFromXml", ex.Message);
                        m_objLogFile.LogError("ExportOptionView", "ReadFooterPropertiesFromXml", ex.StackTrace);
                    }
                }
            }
        }

        /* This method is called for clicking on Cancel Button.
         * It cancels the export and closes the view */
        private void btn_cancle_click(object sender, EventArgs e)
        {
            // The ExportCanceled setter records the flag and closes the form; the resets below
            // still run afterwards in this handler.
            ExportCanceled = true;
            // Turning the CSV flag off means later code reading the shared settings sees CSV mode
            // off.
            GeneralSettings.m_strExchUseCSV = false;
            if (m_objMailboxMapping != null)
            {
                m_objMailboxMapping.Dispose();
                m_objMailboxMapping = null;
            }
            // The shared mailbox-object dictionary is also cleared on Back and after a successful
            // export.
            if (GeneralSettings.m_dictMbName_O365Object.Count > 0) GeneralSettings.m_dictMbName_O365Object.Clear();
        }

        /* This method is implemented to change check sign */
        private void sysDataGridViewExportOptionHolder_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            try
            {
                //Radio button overwriting
                if (e.ColumnIndex == sysDataGridViewExportOptionHolder.Columns["Export AS"].Index)
                {
                    // The header row has RowIndex -1 and keeps the grid's default painting.
                    if ((e.RowIndex < 0)) return;

                    //overwrite the radio button cell.
                    e.PaintBackground(e.ClipBounds, true);

                    // The 14-pixel glyph is centered in the cell: for a cell at X 0, Y 0 that is
                    // 20 pixels wide and 22 high, it lands at X (20 - 14) / 2 = 3 and Y (22 - 14)
                    // / 2 = 4.
                    Rectangle rect = new Rectangle();
                    rect.Width = 14;
                    rect.Height = 14;
                    rect.X = e.CellBounds.X + (e.CellBounds.Width - rect.Width) / 2;
                    rect.Y = e.CellBounds.Y + (e.CellBounds.Height - rect.Height) / 2;

                    //check the value from the datasource.
                    if (e.Value == null || !Convert.ToBoolean(e.Value))
                        ControlPaint.DrawRadioButton(e.Graphics, rect, ButtonState.Normal);
                    else
                        ControlPaint.DrawRadioButton(e.Graphics, rect, ButtonState.Checked);

                    // Background and glyph are drawn here, then only the focus rectangle is left
                    // to the grid; Handled stops the default check box from being drawn over the
                    // radio glyph.
                    e.Paint(e.ClipBounds, DataGridViewPaintParts.Focus);
                    e.Handled = true;
                }

            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("ExportOptionView", "sysDataGridViewExportOptionHolder_CellPainting", ex);
            }
        }

        /* This method selects the clicked export type row as the only checked one and loads its view */
        private void sysDataGridViewExportOptionHolder_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            string strExportType = "";
            Boolean blnIsTrue = false;
            String strCheckBoxColName = null;
            String strExpTypeNameColName = null;
            try
            {
                // Hidden again on every type change.
                cb_singlepdf.Visible = false;
                DataGridViewRow objRow = sysDataGridViewExportOptionHolder.Rows[e.RowIndex];

                strCheckBoxColName = "Export AS";
                strExpTypeNameColName = "Export Type Name";

                // Both branches end with the clicked row true and every other row false, so after
                // a click exactly one row is selected. The grid is read-only, so the cell values
                // change only through this code. A header click gives RowIndex -1, which throws on
                // Rows and is logged.
                blnIsTrue = Convert.ToBoolean(sysDataGridViewExportOptionHolder.Rows[e.RowIndex].Cells[0].Value);
                if (blnIsTrue)
                {
                    int index = e.RowIndex;
                    for (int i = 0; i <= sysDataGridViewExportOptionHolder.Rows.Count - 1; i++)
                    {
                        if (i != index)
                        {
                            sysDataGridViewExportOptionHolder.Rows[i].Cells[strCheckBoxColName].Value = false;
                        }
                    }
                }
                else
                {
                    sysDataGridViewExportOptionHolder.Rows[e.RowIndex].Cells[strCheckBoxColName].Value = true;
                    int index = e.RowIndex;
                    for (int i = 0; i <= sysDataGridViewExportOptionHolder.Rows.Count - 1; i++)
                    {
                        if (i != index)
                        {
                            sysDataGridViewExportOptionHolder.Rows[i].Cells[strCheckBoxColName].Value = false;
                        }
                    }
                }

                // Remembered so sysBtnAdvSettings_Click can rebuild the view for this row.
                prevSelectedIndex = e.RowIndex;
                SetExportViewAccordingToSelectedExportType(e.RowIndex);
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("ExportOptionView", "sysDataGridViewExportOptionHolder_CellContentClick", ex);
            }
        }

        /* This method executes the same selection for a mouse click on a cell */
        private void sysDataGridViewExportOptionHolder_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            string strExportType = "";
            Boolean blnIsTrue = false;
            String strCheckBoxColName = null;
            String strExpTypeNameColName = null;
            try
            {
                // A click on the radio glyph raises both this handler and CellContentClick, so the
                // same selection and view setup run twice for that row; a click elsewhere in a row
                // raises only this one.
                cb_singlepdf.Visible = false;

                strCheckBoxColName = "Export AS";
                strExpTypeNameColName = "Export Type Name";

                // RowIndex is -1 for a column header, and Rows[-1] throws into the catch.
                blnIsTrue = Convert.ToBoolean(sysDataGridViewExportOptionHolder.Rows[e.RowIndex].Cells[0].Value);
                if (blnIsTrue)
                {
                    int index = e.RowIndex;
                    for (int i = 0; i <= sysDataGridViewExportOptionHolder.Rows.Count - 1; i++)
                    {
                        if (i != index)
                        {
                            sysDataGridViewExportOptionHolder.Rows[i].Cells[strCheckBoxColName].Value = false;
                        }
                    }
                }
                else
                {
                    sysDataGridViewExportOptionHolder.Rows[e.RowIndex].Cells[strCheckBoxColName].Value = true;
                    int index = e.RowIndex;
                    for (int i = 0; i <= sysDataGridViewExportOptionHolder.Rows.Count - 1; i++)
                    {
                        if (i != index)
                        {
                            sysDataGridViewExportOptionHolder.Rows[i].Cells[strCheckBoxColName].Value = false;
                        }
                    }
                }
                prevSelectedIndex = e.RowIndex;
                SetExportViewAccordingToSelectedExportType(e.RowIndex);
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("ExportOptionView", "sysDataGridViewExportOptionHolder_CellMouseClick()", ex);
            }
        }

        /* This method search for correct export page for specific export type and loads that page */
        private void SetExportViewAccordingToSelectedExportType(int p_intIndex)
        {
            try
            {
                // The display text serves as the type key. "Office 365" is normalized to
                // "office365" in both the local and the shared setting; other names keep their
                // grid text, e.g. "PST", and are lower-cased only for the switch and for
                // SetOtherExportOptionView.
                String strexpType = Convert.ToString(sysDataGridViewExportOptionHolder.Rows[p_intIndex].Cells["Export Type Name"].Value);
                sysDataGridViewExportOptionHolder.CurrentCell = sysDataGridViewExportOptionHolder[1, p_intIndex];
                GeneralSettings.m_strSelectedExportType = strexpType;
                if (String.Equals(GeneralSettings.m_strSelectedExportType, "Office 365"))
                {
                    GeneralSettings.m_strSelectedExportType = "office365";
                    strexpType = "office365";
                }
                // "live exchange" and "office365" share the exchange layout; every other type goes
                // through SetOtherExportOptionView, which sets ExpAs itself.
                switch (strexpType.ToLower())
                {
                    case ("live exchange"):
                        ExpAs = Settings.ExportAs.EXCHANGE;
                        SetExportToExchangeView(ExpAs);
                        break;

                    case ("office365"):
                        ExpAs = Settings.ExportAs.Office365;
                        SetExportToExchangeView(ExpAs);
                        break;
                    default:
                        SetOtherExportOptionView(strexpType.ToLower());
                        break;
                }

                // Set true on every type change; sysBtnExport_Click refuses an EXCHANGE export
                // while it stays true.
                GeneralSettings.m_bIsMailboxNameInvalid = true;
                sysPnlControls.Refresh();

                // The settings object is created once and then reloaded for each newly selected
                // type.
                if (m_objFrmExportSettings == null)
                {
                    m_objFrmExportSettings = new ExportSettings(true, null);
                    m_objFrmExportSettings.GetAllExportSettings(ExpAs);
                }
                else
                {
                    m_objFrmExportSettings.GetAllExportSettings(ExpAs);
                }

                // These types turn category application off in the shared settings; other types
                // keep whatever value it already has.
                if (ExpAs == ExportAs.EML || ExpAs == ExportAs.EXCHANGE ||
                    ExpAs == ExportAs.PRINT || ExpAs == ExportAs.None ||
                    ExpAs == ExportAs.PDF)
                {
                    if (GeneralSettings.m_bApplyCategories)
                        GeneralSettings.m_bApplyCategories = false;
                }
                // These run last, so the per-type XML visibility overrides the visibility the view
                // methods just set. They receive the type in its grid case, and XML element names
                // are matched case-sensitively: an element named "PST" matches the PST row, "pst"
                // does not. A name with a space such as "LIVE EXCHANGE" can never match, because
                // XML element names cannot contain spaces.
                sbDontExportEmptyFolders(strexpType);
                skipSystemFolder(strexpType);
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("ExportOptionView", "SetExportViewAccordingToSelectedExportType", ex);
            }
        }

        /// <summary>
        /// Finds the child of MaintainFolderHirarchyButton whose element name equals the type and
        /// applies its value to the maintain-hierarchy checkbox and its help link. Any failure,
        /// including a null m_XmlDoc or a value Boolean.Parse rejects, is swallowed and leaves the
        /// current visibility.
        /// </summary>
        private void sbDontExportEmptyFolders(string strexpType)
        {
            try
            {
                m_XmlList = m_XmlDoc.GetElementsByTagName("MaintainFolderHirarchyButton");
                if (m_XmlList != null && m_XmlList.Count > 0)
                {
                    foreach (System.Xml.XmlNode node in m_XmlList)
                    {
                        foreach (System.Xml.XmlNode items in node.ChildNodes)
                        {
                            if (items.Name == strexpType)
                            {
                                sysChkBxMaintainFolderHirarchy.Visible = Boolean.Parse(items.Attributes[ExportConfigKeys.ValueKey].Value);
                                linkLabelMaintainFolderHierarchy.Visible = sysChkBxMaintainFolderHirarchy.Visible;
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same lookup under IgnoreSystemFolderButton for the skip-system-folders checkbox; the
        /// help link is both shown and enabled along with it.
        /// </summary>
        private void skipSystemFolder(string strexpType)
        {
            try
            {
                m_XmlList = m_XmlDoc.GetElementsByTagName("IgnoreSystemFolderButton");
                if (m_XmlList != null && m_XmlList.Count > 0)
                {
                    foreach (System.Xml.XmlNode node in m_XmlList)
                    {
                        foreach (System.Xml.XmlNode items in node.ChildNodes)
                        {
                            if (items.Name == strexpType)
                            {
                                sysChkSkipSystemFolders.Visible = Boolean.Parse(items.Attributes[ExportConfigKeys.ValueKey].Value);
                                lnkLblSystemFolders.Visible = sysChkSkipSystemFolders.Visible;
                                lnkLblSystemFolders.Enabled = sysChkSkipSystemFolders.Visible;
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Layout for every type except the two exchange types. It swaps the exchange control out
        /// and the destination group back in, then branches on "pst". The argument is expected in
        /// lower case, since "pst" is compared exactly.
        /// </summary>
        private void SetOtherExportOptionView(String p_strSelectedExportType)
        {
            try
            {
                if (objControl != null) objControl.Visible = false;
                sysBtnExport.Enabled = true;
                sysBtnExport.Visible = true;
                sysBtnNext.Visible = false;
                linkLabelMaintainFolderHierarchy.Visible = true;
                sysChkBxMaintainFolderHirarchy.Visible = m_blnMaintainFolderHirarchy;

                // Removing rather than hiding the exchange control keeps it out of the layout;
                // SetExportToExchangeView creates a new one when the panel no longer holds it.
                if (sysPnlControls.Controls.Contains(ctrlExchangeExport))
                {
                    sysPnlControls.Controls.Remove(ctrlExchangeExport);
                }

                if (!sysPnlControls.Controls.Contains(sysGrpDestination))
                {
                    sysPnlControls.Controls.Add(sysGrpDestination);
                    // Restores the designer position so the group sits below the advanced-settings
                    // button again.
                    sysGrpDestination.Location = new Point(3, 46);
                }

                if (p_strSelectedExportType != "pst")
                {
                    // Unrecognized names leave ExpAs at its previous value.
                    SetSelectedExportType(p_strSelectedExportType);
                    if (!sysBtnAdvSettings.Visible) sysBtnAdvSettings.Visible = true;
                    sysBtnExport.Visible = true;
                    sysBtnNext.Visible = false;
                    if (ctrlExchangeExport != null)
                        ctrlExchangeExport.Visible = false;
                    sysChkUseOutlook.Visible = false;
                    // Non-PST types do not offer sysChkUseOutlook, so the shared flag is forced
                    // off while the checkbox is hidden.
                    GeneralSettings.m_bUseOutlook = false;
                    // Compact layout: hierarchy at y 164, remove-empty at 190, skip-system at 216,
                    // each with its label a few pixels lower.
                    sysCheckBoxRemoveEmptyFolders.Location = new Point(24, 190);
                    lbldontExportEmptyFolderOption.Location = new Point(180, 193);
                    sysChkBxMaintainFolderHirarchy.Location = new Point(24, 164);
                    linkLabelMaintainFolderHierarchy.Location = new Point(200, 166);
                    sysChkSkipSystemFolders.Location = new Point(24, 216);
                    lnkLblSystemFolders.Location = new Point(180, 218);
                    // vCard hides advanced settings and shows the merge box; its current check
                    // state is copied into the shared setting here because changing only
                    // visibility raises no CheckedChanged.
                    if (p_strSelectedExportType.ToLower() == "vcard")
                    {
                        sysBtnAdvSettings.Visible = false;
                        sysChkMergeVcard.Visible = true;
                        GeneralSettings.m_ExportInToSingleVcard = sysChkMergeVcard.Checked;
                    }
                    else
                        sysChkMergeVcard.Visible = false;
                }
                else
                {
                    // PST is assigned directly here, since SetSelectedExportType has no pst case.
                    ExpAs = ExportAs.PST;
                    sysChkUseOutlook.Visible = m_bUseOutlook;
                    // With sysChkUseOutlook visible at y 216, the skip-system row moves down to y
                    // 242 to make room.
                    if (sysChkUseOutlook.Visible)
                    {
                        sysCheckBoxRemoveEmptyFolders.Location = new Point(24, 190);
                        lbldontExportEmptyFolderOption.Location = new Point(180, 193);
                        sysChkBxMaintainFolderHirarchy.Location = new Point(24, 164);
                        linkLabelMaintainFolderHierarchy.Location = new Point(200, 166);
                        sysChkSkipSystemFolders.Location = new Point(24, 242);
                        lnkLblSystemFolders.Location = new Point(180, 246);
                    }
                    sysChkMergeVcard.Visible = false;
                    sysChkSkipSystemFolders.Visible = lnkLblSystemFolders.Visible = m_blnIsSkipSystemFolders;
                    // Chained assignment: the link's visibility and the checkbox's enabled state
                    // both follow the XML flag.
                    sysChkSkipSystemFolders.Enabled = lnkLblSystemFolders.Visible = m_blnIsSkipSystemFolders;
                    GeneralSettings.m_bSkipSystemFolder = sysChkSkipSystemFolders.Checked;
                    if (!sysBtnAdvSettings.Visible) sysBtnAdvSettings.Visible = true;
                    // sysChkUseOutlook.Tag remembers the user's last choice, written by its
                    // CheckedChanged handler. On the first PST selection Tag is null and the
                    // default comes from GeneralSettings.m_IsDemoVersion: true gives unchecked,
                    // false gives checked. Later PST selections restore the remembered value.
                    if (GeneralSettings.m_IsDemoVersion)
                    {
                        if (sysChkUseOutlook.Tag == null)
                        {
                            sysChkUseOutlook.Checked = false;
                            sysChkUseOutlook.Tag = false;
                        }
                        else
                        {
                            sysChkUseOutlook.Checked = Boolean.Parse(sysChkUseOutlook.Tag.ToString());
                        }
                    }
                    else
                    {
                        if (sysChkUseOutlook.Tag == null)
                        {
                            sysChkUseOutlook.Checked = true;
                            sysChkUseOutlook.Tag = true;
                        }
                        else
                        {
                            sysChkUseOutlook.Checked = Boolean.Parse(sysChkUseOutlook.Tag.ToString());
                        }
                    }
                    // Copied after Checked is set, because setting Checked to its current value
                    // raises no CheckedChanged to update the shared flag.
                    GeneralSettings.m_bUseOutlook = sysChkUseOutlook.Checked;
                }
                // Print writes no files, so only PRINT hides the destination group.
                if (!(ExpAs == ExportAs.PRINT))
                    sysGrpDestination.Visible = true;
                else
                    sysGrpDestination.Visible = false;

                ExportModuleState.IsSplitEnabled = false;
                // Re-applies the XML visibility; sbDontExportEmptyFolders may still override it
                // afterwards.
                sysChkBxMaintainFolderHirarchy.Visible = m_blnMaintainFolderHirarchy;
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("ExportOptionView", "SetOtherExportOptionView", ex);
            }
        }

        /// <summary>
        /// Maps lower-case type names to ExpAs. There is no default branch, so "pst" or an unknown
        /// name leaves ExpAs unchanged.
        /// </summary>
        private void SetSelectedExportType(String p_strSelectedExportType)
        {
            try
            {
                switch (p_strSelectedExportType.ToLower())
                {
                    case ("eml"):
                        ExpAs = ExportAs.EML;
                        break;

                    case ("pdf"):
                        ExpAs = ExportAs.PDF;
                        break;

                    case ("msg"):
                        ExpAs = ExportAs.MSG;
                        break;

                    case ("print"):
                        ExpAs = ExportAs.PRINT;
                        break;

                    case ("html"):
                        ExpAs = ExportAs.HTML;
                        break;

                    case ("nsf"):
                        ExpAs = ExportAs.NSF;
                        break;

                    case ("mbox"):
                        ExpAs = ExportAs.MBOX;
                        break;

                    case ("csv"):
                        ExpAs = ExportAs.CSV;
                        break;

                    case ("vcard"):
                        ExpAs = ExportAs.vCard;
                        break;

                    case ("ics"):
                        ExpAs = ExportAs.ICS;
                        break;
                }//End of switch
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("ExportOptionView", "SetSelectedExportType", ex);
            }
        }

        /// <summary>
        /// Layout for EXCHANGE and Office365. With the tree shown, it installs
        /// ExchangeExportControl and makes the dialog two steps, Next and then Export on the
        /// mapping grid; without the tree, it installs a fresh UserValidationControl and exports
        /// directly once that control enables the button.
        /// </summary>
        private void SetExportToExchangeView(ExportAs p_ExpAs)
        {
            try
            {
                GeneralSettings.m_bUseOutlook = false;
                sysChkUseOutlook.Visible = false;

                if (!sysBtnAdvSettings.Visible) sysBtnAdvSettings.Visible = true;

                if (m_blnShowTreeView)
                {
                    // The control is created only when the panel does not hold it, so switching
                    // from EXCHANGE to Office365 reuses the instance made for the first type and
                    // only its texts change below.
                    if (!sysPnlControls.Controls.Contains(ctrlExchangeExport))
                    {
                        ctrlExchangeExport = new ExchangeExportControl(p_ExpAs, this);
                        // Init runs before the control is added to the panel.
                        ctrlExchangeExport.Init();
                        if (sysPnlControls.Controls.Contains(sysGrpDestination))
                        {
                            sysPnlControls.Controls.Remove(sysGrpDestination);
                        }
                        sysPnlControls.Controls.Add(ctrlExchangeExport);
                    }

                    if (p_ExpAs == ExportAs.EXCHANGE)
                    {
                        ctrlExchangeExport.explanationLabel.Text = "(Enter Mailbox (SMTP address) on next page)";
                        ctrlExchangeExport.m_rdoBtnCsv.Text = "Provide destination Mailbox(SMTP address) from CSV";
                    }
                    else if (p_ExpAs == ExportAs.Office365)
                    {
                        ctrlExchangeExport.explanationLabel.Text = "(Enter Office 365 Account on next page)";
                        ctrlExchangeExport.m_rdoBtnCsv.Text = "Provide destination Office 365 Account from CSV";
                    }
                    ctrlExchangeExport.Location = new Point(12, 50);
                    // Export stays hidden until Next has built the mapping grid.
                    sysBtnExport.Visible = false;
                    sysBtnNext.Visible = true;
                    ctrlExchangeExport.Visible = true;
                    sysGrpDestination.Visible = false;
                    sysChkBxMaintainFolderHirarchy.Visible = false;
                    sysChkMergeVcard.Visible = false;
                    linkLabelMaintainFolderHierarchy.Visible = false;

                    // Office365 keeps the hierarchy option, forced on, and moves the option rows
                    // down (hierarchy y 190, remove-empty 215, skip-system 235) to clear the
                    // exchange control above them.
                    if (p_ExpAs == ExportAs.Office365)
                    {
                        sysChkBxMaintainFolderHirarchy.Visible = m_blnMaintainFolderHirarchy;
                        sysChkBxMaintainFolderHirarchy.Checked = true;
                        linkLabelMaintainFolderHierarchy.Visible = true;
                        sysChkBxMaintainFolderHirarchy.Location = new Point(24, 190);
                        linkLabelMaintainFolderHierarchy.Location = new Point(200, 192);
                        sysCheckBoxRemoveEmptyFolders.Location = new Point(24, 215);
                        lbldontExportEmptyFolderOption.Location = new Point(180, 218);
                        sysChkSkipSystemFolders.Location = new Point(24, 235);
                        lnkLblSystemFolders.Location = new Point(180, 238);
                    }
                }
                else
                {
                    // A new validation control replaces any previous one on every call, so its
                    // event subscription is made once per instance.
                    if (sysPnlControls.Controls.Contains(objControl))
                    {
                        sysPnlControls.Controls.Remove(objControl);
                        objControl = null;
                    }

                    objControl = new UserValidationControl();
                    objControl.eEnableExportButon += new UserValidationControl.EnableExportButton(ctrlUserValidation_eEnableExportButon);

                    if (!sysPnlControls.Controls.Contains(objControl))
                        sysPnlControls.Controls.Add(objControl);
                    sysPnlControls.Controls.Remove(sysGrpDestination);
                    // Impersonation places the control five pixels higher, y 45 instead of 50.
                    if (GeneralSettings.m_useImpersonationExch)
                        objControl.Location = new Point(3, 45);
                    else
                        objControl.Location = new Point(3, 50);
                    objControl.BringToFront();

                    objControl.Visible = true;
                    sysChkBxMaintainFolderHirarchy.Visible = false;
                    sysChkMergeVcard.Visible = false;
                    linkLabelMaintainFolderHierarchy.Visible = false;

                    if (p_ExpAs == ExportAs.Office365)
                    {
                        // Office365 starts with Export disabled; the control's eEnableExportButon
                        // event turns it on.
                        sysBtnExport.Enabled = false;
                        sysChkBxMaintainFolderHirarchy.Visible = m_blnMaintainFolderHirarchy;
                        sysChkBxMaintainFolderHirarchy.Checked = true;
                        linkLabelMaintainFolderHierarchy.Visible = true;
                        sysChkSkipSystemFolders.Location = sysChkUseOutlook.Location;
                        sysChkBxMaintainFolderHirarchy.Location = new Point(24, 190);
                        linkLabelMaintainFolderHierarchy.Location = new Point(200, 192);
                        sysCheckBoxRemoveEmptyFolders.Location = new Point(24, 215);
                        lbldontExportEmptyFolderOption.Location = new Point(180, 218);
                        sysChkSkipSystemFolders.Location = new Point(24, 235);
                        lnkLblSystemFolders.Location = new Point(180, 238);
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("ExportOptionView", "SetExportToExchangeView", ex);
            }
        }

        /// <summary>
        /// Handler for UserValidationControl's event; passes the flag straight to the Export
        /// button.
        /// </summary>
        public void ctrlUserValidation_eEnableExportButon(Boolean p_blEnable)
        {
            sysBtnExport.Enabled = p_blEnable;
        }

        /// <summary>
        /// Subscribed to the mapping grid's ExportBtnVisible1; it assigns the flag as given, so
        /// true enables Export.
        /// </summary>
        public void ctrlUserValidation_eDisableExportButon(Boolean p_blDisable)
        {
            sysBtnExport.Enabled = p_blDisable;
        }

        /* This Method hides the option panel and opens the mailbox mapping table in a new control */
        private void sysBtnNext_Click(object sender, EventArgs e)
        {
            // Only the exchange types have a Next step; for other types the click does nothing.
            // Checks run in order and the first failure shows an alert and returns: folder
            // selection, stored credentials, CSV file path, CSV read, then unmatched CSV
            // mailboxes.
            if (ExpAs == ExportAs.EXCHANGE || ExpAs == ExportAs.Office365)
            {
                try
                {
                    // Reset because CollectCheckedFolders only ever sets this flag.
                    m_blnMailboxNameFound = false;
                    // This also rebuilds GeneralSettings.m_mailboxName_ReaderID_MapHash from the
                    // checked nodes, which readCSVFile and the mapping grid below both read, so it
                    // must run first.
                    if (!CheckIfMailsSelectedForExport())
                    {
                        SysUtil.ShowAlert(m_strAlertTitle, ExportModuleState.ModuleName, "There is no folder(s) selected. Please select folder(s) to export.", Choice.Ok, IconType.InfoIcon);
                        return;
                    }

                    if (ExpAs == ExportAs.EXCHANGE)
                    {
                        if (GeneralSettings.m_objExchangeUserCredentials == null)
                        {
                            SysUtil.ShowAlert(m_strAlertTitle, ExportModuleState.ModuleName, "Please check Live Exchange settings and try again.", Choice.Ok, IconType.InfoIcon);
                            return;
                        }
                    }
                    else if (ExpAs == ExportAs.Office365 && GeneralSettings.m_objO365UserCredentials == null)
                    {
                        if (GeneralSettings.m_UseImpersonationO365)
                        {
                            SysUtil.ShowAlert(m_strAlertTitle, ExportModuleState.ModuleName, "Please check Office 365 settings and try again.", Choice.Ok, IconType.InfoIcon);
                            return;
                        }
                    }

                    if (GeneralSettings.m_strExchUseCSV)
                    {
                        m_blnMailboxNotMatched = false;
                        if (string.IsNullOrEmpty(GeneralSettings.m_strExchCSVFilePath))
                        {
                            SysUtil.ShowAlert(m_strAlertTitle, ExportModuleState.ModuleName, "Please select CSV File.", Choice.Ok, IconType.InfoIcon);
                            return;
                        }

                        // readCSVFile returns false on any read or parse error, e.g. a data row
                        // with only one field.
                        if (!readCSVFile(GeneralSettings.m_strExchCSVFilePath))
                        {
                            SysUtil.ShowAlert(m_strAlertTitle, ExportModuleState.ModuleName, "Can not read csv file. Please check if file is correct or make sure that file is not open in any other application.", Choice.Ok, IconType.InfoIcon);
                            return;
                        }

                        // notify that some mailbox names of the csv were not found
                        if (m_blnMailboxNotMatched)
                        {
                            // Only a No answer stops; Yes continues with the CSV rows that did
                            // match.
                            DialogResult result = SysUtil.ShowAlert(m_strAlertTitle, ExportModuleState.ModuleName, "Some of the mailboxes from CSV are not found in scanned file(s). Results may be inconsistance. Would you like to continue ?", Choice.YesOrNo, IconType.QuestionIcon);
                            if (result == DialogResult.No)
                                return;
                        }
                    }

                    // Reused while it exists; Back and Cancel dispose it, so the next Next builds
                    // a new one from the current selection and CSV data.
                    if (m_objMailboxMapping == null)
                    {
                        m_objMailboxMapping = new MailboxMappingGridControl(GeneralSettings.m_mailboxName_ReaderID_MapHash, m_dictCsvUsrInfo);
                    }

                    sysPanelMainContainer.Visible = false;
                    // The grid takes row 1 of the main table, where the options panel was just
                    // hidden.
                    sysTblLayPnl_Main.Controls.Add(m_objMailboxMapping, 0, 1);
                    // Export stays disabled until the grid raises this event.
                    m_objMailboxMapping.ExportBtnVisible1 += new MailboxMappingGridControl.ExportBtnVisible(ctrlUserValidation_eDisableExportButon);
                    sysBtnBack.Visible = true;
                    sysBtnNext.Visible = false;
                    sysBtnExport.Visible = true;
                    sysBtnExport.Enabled = false;

                    m_objMailboxMapping.loadGrid();
                }
                catch (Exception ex)
                {
                    m_objLogFile.LogError("ExportOptionView", "sysBtnNext_Click", ex);
                }
            }
        }

        // This method check whether any folder is selected for export, if yes, store all selected folder names
        public bool CheckIfMailsSelectedForExport()
        {
            // Clears the maps, then walks every root. It returns true when some checked node
            // anywhere has text that is not an existing file path, provided the caller reset
            // m_blnMailboxNameFound first.
            bool blnAtleastOneFolderSelected = false;
            try
            {
                HashCheckIsRoot.Clear();
                HashCheckIsParent.Clear();
                GeneralSettings.m_mailboxName_ReaderID_MapHash.Clear();

                foreach (System.Windows.Forms.TreeNode tn in sysTreeView_ExportList.Nodes)
                {
                    if (CollectCheckedFolders(tn))
                    {
                        blnAtleastOneFolderSelected = true;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("ExportOptionView", "CheckIfMailsSelectedForExport", ex);
            }
            return blnAtleastOneFolderSelected;
        }

        /// <summary>
        /// Visits the node and all descendants whether or not they are checked, so a checked folder
        /// under an unchecked parent still counts. The return value is the shared flag rather than
        /// a result for this subtree: once any checked node sets it, every later call returns true
        /// until the caller resets it.
        /// </summary>
        private bool CollectCheckedFolders(System.Windows.Forms.TreeNode p_TreeNode)
        {
            try
            {
                if (p_TreeNode != null)
                {
                    if (p_TreeNode.Checked)
                    {
                        // A checked node whose text is an existing file path does not count as a
                        // selected folder, though its mailbox name is still collected.
                        if (!File.Exists(p_TreeNode.Text))
                        {
                            m_blnMailboxNameFound = true;
                        }
                        getMailboxNamesOfSelectedFolders(p_TreeNode);
                    }

                    if (p_TreeNode.Nodes.Count > 0)
                    {
                        foreach (System.Windows.Forms.TreeNode item in p_TreeNode.Nodes)
                        {
                            // Child results are not used here because the shared flag already
                            // carries them.
                            CollectCheckedFolders(item);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("ExportOptionView", "CollectCheckedFolders", ex);
            }
            return m_blnMailboxNameFound;
        }

        /// <summary>
        /// Only the first hover creates the tooltip, showing the text at that moment; SO is not
        /// reset anywhere in this form, so later hovers do not refresh it.
        /// </summary>
        private void ComboGridCommon_MouseHover(object sender, EventArgs e)
        {
            if (SO == null)
            {
                TextBox tb = (TextBox)sender;
                SO = new ToolTip();
                SO.Show(tb.Text, tb);
                tb = null;
            }
        }

        /* For a checked folder store node this method stores its mailbox name in
         * Dictionary < Reader ID _ Mailbox ID, { Path, MailboxName, ReaderID_MailboxID }> */
        private void getMailboxNamesOfSelectedFolders(System.Windows.Forms.TreeNode p_TreeNode)
        {
            // Only folder-store nodes contribute. The folder's mailbox name is trimmed of its file
            // path and stored under readerID + "_" + mailboxID; the first node for a key wins and
            // nodes with an empty ID are skipped. A Tag that is not a NodeInfo leaves nodeInfo
            // null, and the null access below is caught and logged by the outer catch.
            NodeInfo nodeInfo = null;
            object tag = null;

            try
            {
                if (p_TreeNode != null && p_TreeNode.Tag != null)
                {
                    try
                    {
                        tag = p_TreeNode.Tag;
                        nodeInfo = (NodeInfo)tag;
                    }
                    catch (Exception) { }

                    if (nodeInfo.Nodetype == NodeType.Folder_ExportFolderStoreNode)
                    {
                        TORTEZA.DalvoNix.Folder flder = nodeInfo.Fldr as TORTEZA.DalvoNix.Folder;
                        string strFilePath = nodeInfo.FilePath;

                        // Example: FilePath "C:\data\a.pst" has ':' and '\' replaced, giving
                        // "C__data_a.pst"; a mailbox name "C__data_a.pst_John" then becomes
                        // "_John" and, after TrimStart, "John".
                        foreach (char invalidCharater in Path.GetInvalidFileNameChars())
                        {
                            if (strFilePath.Contains(invalidCharater.ToString()))
                            {
                                strFilePath = strFilePath.Replace(invalidCharater.ToString(), "_");
                            }
                        }
                        if (flder.m_strMailboxName.Contains(strFilePath))
                        {
                            // This writes back into the folder object itself, so the shortened
                            // name is what every holder of that folder sees afterwards.
                            flder.m_strMailboxName = flder.m_strMailboxName.Replace(strFilePath, "").TrimStart(new char[] { '_' });
                        }

                        // If the raw path is still present, only the text after the last backslash
                        // is kept, e.g. "C:\data\a.pst\John" gives "John".
                        if (flder.m_strMailboxName.Contains(nodeInfo.FilePath))
                        {
                            flder.m_strMailboxName = flder.m_strMailboxName.Substring(flder.m_strMailboxName.LastIndexOf(@"\") + 1);
                        }

                        string strReaderID = flder.m_objFolderID.m_objMailboxId.m_strReaderID;
                        String strMailboxID = flder.m_objFolderID.m_objMailboxId.m_strMailboxID;
                        string strKey = strReaderID + "_" + strMailboxID;

                        if (!string.IsNullOrEmpty(strReaderID) && !string.IsNullOrEmpty(strMailboxID))
                        {
                            // The ContainsKey guard keeps a second node of the same mailbox from
                            // making Add throw.
                            if (!GeneralSettings.m_mailboxName_ReaderID_MapHash.ContainsKey(strKey))
                            {
                                FolderNameEntry objMapEntry = new FolderNameEntry(nodeInfo.FilePath, flder.m_strMailboxName, (strReaderID + "_" + strMailboxID));

                                GeneralSettings.m_mailboxName_ReaderID_MapHash.Add(strKey, objMapEntry);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("ExportOptionView", "getMailboxNamesOfSelectedFolders", ex);
            }
        }

        /* This method reads the csv file and stores the user credentials of every row
         * whose mailbox name is found among the mailboxes collected in getMailboxNamesOfSelectedFolders */
        private bool readCSVFile(String p_CSVFilePath)
        {
            // Parses the CSV line by line: the first line is a header, column 1 is the mailbox
            // name checked against the collected folders, column 2 the user name, column 3 an
            // optional password. Matching rows go into m_dictCsvUsrInfo, and the first row for a
            // key wins; non-matching rows set m_blnMailboxNotMatched. Returns true only when the
            // whole file is read without an exception.
            FileStream objFileStream = null;
            StreamReader strmReader = null;
            bool flgRetVal = false;
            int count = 0;

            try
            {
                // Cleared first so a re-read never mixes in rows from an earlier file.
                m_dictCsvUsrInfo.Clear();

                // Opened for reading while allowing only other readers, so a file another program
                // holds open for writing fails to open and the method returns false.
                objFileStream = new FileStream(p_CSVFilePath, FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
                strmReader = new StreamReader(objFileStream);
                String[] strDetailsFrmCSVFile = new String[] { };
                while (!strmReader.EndOfStream)
                {
                    strDetailsFrmCSVFile = null;
                    count++;
                    char[] delim = new char[] { ',' };
                    // Doubled commas get a space so an empty field keeps its slot: "a,,b" becomes
                    // "a, ,b" and splits into "a", " " and "b". Quotes are not treated specially,
                    // so a quoted field holding a comma splits into two fields.
                    strDetailsFrmCSVFile = strmReader.ReadLine().Replace(",,", ", ,").Split(delim, StringSplitOptions.RemoveEmptyEntries);

                    // skip the header row
                    if (count == 1)
                    {
                        continue;
                    }

                    // A blank line splits to an empty array and is skipped. A line with one field
                    // throws on index 1, and one with two fields throws on index 2 when its
                    // mailbox matches; either ends the read with false.
                    if (strDetailsFrmCSVFile.Length > 0)
                    {
                        if (ValidateMailboxNameFromCSVFile(strDetailsFrmCSVFile[1]))
                        {
                            // To Save User Credentails in a Hash
                            m_objUserCredentials = new UserCredentials();
                            if (!m_dictCsvUsrInfo.ContainsKey(strDetailsFrmCSVFile[0].ToUpper() + "," + strDetailsFrmCSVFile[1].ToUpper()))
                            {
                                m_objUserCredentials.UserName = strDetailsFrmCSVFile[2];
                                // The password column is read only when present and Office365
                                // impersonation is off; with impersonation only the user name is
                                // kept.
                                if (strDetailsFrmCSVFile.Length > 3 && !GeneralSettings.m_UseImpersonationO365)
                                    m_objUserCredentials.UserPass = strDetailsFrmCSVFile[3];

                                m_dictCsvUsrInfo.Add(strDetailsFrmCSVFile[0].ToUpper() + "," + strDetailsFrmCSVFile[1].ToUpper(), m_objUserCredentials);
                            }
                        }
                        else
                        {
                            m_blnMailboxNotMatched = true; // MAILBOX NAME DOES NOT MATCH
                        }
                    }
                }

                flgRetVal = true;
            }
            catch (Exception ex)
            {
                flgRetVal = false;
                m_objLogFile.LogError("ExportOptionView", "readCSVFile", ex);
            }
            finally
            {
                if (objFileStream != null)
                    objFileStream.Close();
            }
            return flgRetVal;
        }

        /* This method validate mailbox name from csv against mailbox names from scanned files in the tool */
        private bool ValidateMailboxNameFromCSVFile(String p_strMailboxNameFromCSV)
        {
            // Strips double quotes, then compares case-insensitively with every collected entry's
            // SanitizedFolderName, e.g. "\"john\"" matches an entry "JOHN". Returns false when
            // nothing was collected.
            Boolean blnRetVal = false;
            object tag = null;
            try
            {
                if (p_strMailboxNameFromCSV.Contains("\""))
                {
                    p_strMailboxNameFromCSV = p_strMailboxNameFromCSV.Replace("\"", "");
                }

                foreach (DictionaryEntry item in GeneralSettings.m_mailboxName_ReaderID_MapHash)
                {
                    FolderNameEntry hashValue = (FolderNameEntry)item.Value;
                    if (p_strMailboxNameFromCSV.ToUpper().Equals(hashValue.SanitizedFolderName.ToUpper()))
                    {
                        blnRetVal = true;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("ExportOptionView", "ValidateMailboxNameFromCSVFile", ex);
            }
            return blnRetVal;
        }

        /// <summary>
        /// Opens a fresh settings dialog on the tab of the current type, then rebuilds the view for
        /// the remembered row so changes show. The hierarchy check is saved and restored around the
        /// rebuild because the Office365 branch forces it on.
        /// </summary>
        private void sysBtnAdvSettings_Click(object sender, EventArgs e)
        {
            try
            {
                m_objFrmExportSettings = new ExportSettings(false, GeneralSettings.m_strSelectedExportType);
                m_objFrmExportSettings.SelectTabByName(GeneralSettings.m_strSelectedExportType);
                m_objFrmExportSettings.ShowDialog();
                bool b = sysChkBxMaintainFolderHirarchy.Checked;
                SetExportViewAccordingToSelectedExportType(this.prevSelectedIndex);
                sysChkBxMaintainFolderHirarchy.Checked = b;
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("ExportOptionView", "sysBtnAdvSettings_Click", ex);
            }
        }

        /// <summary>
        /// Modal help dialog about system folders.
        /// </summary>
        private void lnkLblSystemFolders_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SystemFolder objSysFolder = new SystemFolder();
            objSysFolder.ShowDialog();
        }

        /// <summary>
        /// The Tag keeps the choice so SetOtherExportOptionView can restore it when PST is selected
        /// again.
        /// </summary>
        private void sysChkUseOutlook_CheckedChanged(object sender, EventArgs e)
        {
            if (sysChkUseOutlook.Checked)
            {
                GeneralSettings.m_bUseOutlook = true;
                sysChkUseOutlook.Tag = true;
            }
            else
            {
                GeneralSettings.m_bUseOutlook = false;
                sysChkUseOutlook.Tag = false;
            }
        }

        /// <summary>
        /// Mirrors the box into the shared settings, keeping the value in Tag as well.
        /// </summary>
        private void sysChkSkipSystemFolders_CheckedChanged(object sender, EventArgs e)
        {
            if (sysChkSkipSystemFolders.Checked)
            {
                GeneralSettings.m_bSkipSystemFolder = true;
                sysChkSkipSystemFolders.Tag = true;
            }
            else
            {
                GeneralSettings.m_bSkipSystemFolder = false;
                sysChkSkipSystemFolders.Tag = false;
            }
        }

        /// <summary>
        /// Cancelling the dialog leaves the path unchanged. On OK the path goes into both the
        /// shared settings and the text box; sysBtnExport_Click checks write access again before
        /// exporting.
        /// </summary>
        private void sysBtnDestination_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog FolderDlgObj = new System.Windows.Forms.FolderBrowserDialog();
            FolderDlgObj.Description = "Please select folder for export.";
            if (System.Windows.Forms.DialogResult.OK == FolderDlgObj.ShowDialog(this))
            {
                if (FolderDlgObj.SelectedPath != string.Empty)
                {
                    HasWritePermissionOnDir(FolderDlgObj.SelectedPath);
                    GeneralSettings.m_strDestinationFolderPath = FolderDlgObj.SelectedPath;
                    txtbxDestinationPath.Text = FolderDlgObj.SelectedPath;
                }
            }
        }

        /// <summary>
        /// Probes write access by creating a child directory named from a Guid string and deleting
        /// it; true only when both succeed. Any exception gives false, and the finally removes the
        /// directory if it was left behind.
        /// </summary>
        public static bool HasWritePermissionOnDir(string path)
        {
            bool writeAllow = false;
            string guid = null;
            try
            {
                guid = new Guid().ToString();
                Directory.CreateDirectory(path + "\\" + guid);
                Directory.Delete(path + "\\" + guid);
                writeAllow = true;
            }
            catch (Exception)
            {
                writeAllow = false;
            }
            finally
            {
                if (Directory.Exists(path + "\\" + guid))
                {
                    Directory.Delete(path + "\\" + guid);
                }
            }
            return writeAllow;
        }

        /// <summary>
        /// Validation runs in stages, and each failure shows an alert and returns with the form
        /// still open. Success saves the settings and closes through ExportCanceled.
        /// </summary>
        private void sysBtnExport_Click(object sender, EventArgs e)
        {
            try
            {
                try
                {
                    // Print writes no files, and Live Exchange and Office 365 write to a mailbox, so
                    // these skip the local-path format check.
                    if (ExpAs != ExportAs.PRINT && ExpAs != ExportAs.Office365 && ExpAs != ExportAs.EXCHANGE)
                    {
                        //To Check if Destination Path is Correct Or Not
                        Regex r = new Regex(@"^(([a-zA-Z]\:)|(\\))(\\{1}|((\\{1})[^\\]([^/:*?<>""|]*))+)$");
                        // Accepts a drive ("C:") or a leading backslash, followed by
                        // backslash-separated segments without / : * ? < > " |. E.g. "C:\Exports",
                        // "C:\" and "\\srv\share" pass, "Exports" and "C:" fail. Backslashes are
                        // allowed inside segments, so "C:\a\\b" passes here and is caught by the
                        // next check.
                        if (!r.IsMatch(txtbxDestinationPath.Text))
                        {
                            SysUtil.ShowAlert(m_strAlertTitle, ExportModuleState.ModuleName, "Please select valid path.", Choice.Ok, IconType.InfoIcon);
                            txtbxDestinationPath.Clear();
                            return;
                        }
                        // After leading backslashes are removed, so a "\\srv" prefix is allowed,
                        // any doubled backslash rejects the path, e.g. "C:\a\\b".
                        if (txtbxDestinationPath.Text.TrimStart(new char[] { '\\' }).Contains("\\\\"))
                        {
                            SysUtil.ShowAlert(m_strAlertTitle, ExportModuleState.ModuleName, "Please select valid path.", Choice.Ok, IconType.InfoIcon);
                            txtbxDestinationPath.Clear();
                            return;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A validation exception is only logged; the checks below still run.
                    m_objLogFile.LogError("ExportOptionView", "sysBtnExport_Click", "Destination Path Validation" + ex);
                }

                // With the tree shown, every type needs at least one checked folder, and the tree
                // itself is handed to the export through the shared settings.
                if (m_blnShowTreeView)
                {
                    m_blnMailboxNameFound = false;
                    if (!CheckIfMailsSelectedForExport())
                    {
                        SysUtil.ShowAlert(m_strAlertTitle, ExportModuleState.ModuleName, "There is no folder(s) selected. Please select folder(s) to export.", Choice.Ok, IconType.InfoIcon);
                        return;
                    }
                    GeneralSettings.m_TreeNodeView = sysTreeView_ExportList;
                }

                // Compared with the lower-cased display text; live exchange skips the destination
                // checks entirely.
                if (GeneralSettings.m_strSelectedExportType.ToLower().Equals("live exchange"))
                {
                    if (GeneralSettings.m_objExchangeUserCredentials == null)
                    {
                        SysUtil.ShowAlert(m_strAlertTitle, ExportModuleState.ModuleName, "Please check Live Exchange settings and try again.", Choice.Ok, IconType.InfoIcon);
                        return;
                    }
                }
                else
                {
                    // An empty or missing path is allowed only for PRINT and Office365; the write
                    // probe is skipped only for PRINT.
                    if ((string.IsNullOrEmpty(txtbxDestinationPath.Text)) && ExpAs != ExportAs.PRINT && ExpAs != ExportAs.Office365)
                    {
                        SysUtil.ShowAlert(m_strAlertTitle, ExportModuleState.ModuleName, "Please select destination folder.", Choice.Ok, IconType.InfoIcon);
                        return;
                    }
                    if ((!Directory.Exists(txtbxDestinationPath.Text)) && ExpAs != ExportAs.PRINT && ExpAs != ExportAs.Office365)
                    {
                        SysUtil.ShowAlert(m_strAlertTitle, ExportModuleState.ModuleName, "\"" + txtbxDestinationPath.Text + "\"\n Path does not exist. \n Please check the path and try again.", Choice.Ok, IconType.InfoIcon);
                        return;
                    }
                    if (ExpAs != ExportAs.PRINT && !HasWritePermissionOnDir(txtbxDestinationPath.Text))
                    {
                        SysUtil.ShowAlert(m_strAlertTitle, ExportModuleState.ModuleName, "Access Denied on selected destination.", Choice.Ok, IconType.InfoIcon);
                        return;
                    }
                }
                // Still null when no type was ever selected; SaveGeneralSettings below needs an
                // instance.
                if (m_objFrmExportSettings == null)
                {
                    m_objFrmExportSettings = new ExportSettings(true, null);
                }

                if (ExpAs == ExportAs.EXCHANGE)
                {
                    // Every type selection sets this flag to true, so an EXCHANGE export stops
                    // here while it is still true.
                    if (GeneralSettings.m_bIsMailboxNameInvalid == true)
                    {
                        SysUtil.ShowAlert(m_strAlertTitle, ExportModuleState.ModuleName, "Some Mailbox names are invalid.", Choice.Ok, IconType.InfoIcon);
                        return;
                    }
                }

                if (ExpAs == ExportAs.Office365)
                {
                    // Rows whose cell 3 Tag is a non-empty string are accepted; rows with an
                    // empty-string Tag go through the placeholder and empty-name test on cell 2;
                    // rows with no Tag are skipped. The second pass copies each accepted Tag into
                    // the cell's Value.
                    if (m_objMailboxMapping != null && !GeneralSettings.m_UseImpersonationO365)
                    {
                        int j = 0;
                        foreach (DataGridViewRow item in m_objMailboxMapping.mailboxGrid.Rows)
                        {
                            if (item.Cells[3].Tag != null)
                            {
                                if (!string.IsNullOrEmpty(item.Cells[3].Tag.ToString()))
                                {
                                    j += 1;
                                    continue;
                                }
                                else
                                {
                                    if (item.Cells[2].Value == "<Enter mailbox name here>" || string.IsNullOrEmpty(item.Cells[2].Value.ToString()))
                                    {
                                        SysUtil.ShowAlert(m_strAlertTitle, ExportModuleState.ModuleName, "Please enter valid office 365 account credentials.", Choice.Ok, IconType.InfoIcon);
                                        return;
                                    }
                                }
                            }
                        }
                        j = 0;
                        foreach (DataGridViewRow item in m_objMailboxMapping.mailboxGrid.Rows)
                        {
                            if (item.Cells[3].Tag != null)
                            {
                                if (!string.IsNullOrEmpty(item.Cells[3].Tag.ToString()))
                                {
                                    item.Cells[3].Value = item.Cells[3].Tag;
                                    j += 1;
                                }
                            }
                        }
                    }
                    // With impersonation and no CSV, one row tagged exactly "valid" in lower case
                    // is enough.
                    if (m_objMailboxMapping != null && m_objMailboxMapping.mailboxGrid != null && m_objMailboxMapping.mailboxGrid.Rows.Count > 0 && !GeneralSettings.m_strExchUseCSV && GeneralSettings.m_UseImpersonationO365)
                    {
                        bool blnIsValid = false;
                        foreach (DataGridViewRow item in m_objMailboxMapping.mailboxGrid.Rows)
                        {
                            if (item.Cells[3].Tag != null && String.Equals(item.Cells[3].Tag.ToString(), "valid"))
                            {
                                blnIsValid = true;
                                break;
                            }
                        }
                        if (!blnIsValid)
                        {
                            SysUtil.ShowAlert(m_strAlertTitle, ExportModuleState.ModuleName, "Please enter valid office 365 account name.", Choice.Ok, IconType.InfoIcon);
                            return;
                        }
                    }
                }
                else if (ExpAs == ExportAs.EXCHANGE)
                {
                    // EXCHANGE without impersonation: every row needs cell 4 Tag "Valid" with a
                    // capital V, and such rows copy a non-empty cell 3 Tag into its Value. Any row
                    // failing the test stops the export.
                    if (m_objMailboxMapping != null && !GeneralSettings.m_useImpersonationExch)
                    {
                        int j = 0;
                        foreach (DataGridViewRow row in m_objMailboxMapping.mailboxGrid.Rows)
                        {
                            if (row.Cells[4].Tag != null && row.Cells[4].Tag.ToString() == "Valid")
                            {
                                if (!string.IsNullOrEmpty(row.Cells[3].Tag.ToString()))
                                {
                                    row.Cells[3].Value = row.Cells[3].Tag;
                                    j += 1;
                                    continue;
                                }
                                else
                                {
                                    if (row.Cells[2].Value.ToString() == "<Enter mailbox name here>" || string.IsNullOrEmpty(row.Cells[2].Value.ToString()))
                                    {
                                        SysUtil.ShowAlert(m_strAlertTitle, ExportModuleState.ModuleName, "Some Mailbox names are invalid.", Choice.Ok, IconType.InfoIcon);
                                        return;
                                    }
                                }
                            }
                            else
                            {
                                SysUtil.ShowAlert(m_strAlertTitle, ExportModuleState.ModuleName, "Some Mailbox names are invalid.", Choice.Ok, IconType.InfoIcon);
                                return;
                            }
                        }
                    }
                    // Both remaining branches apply the same per-row test to cell 3's Tag; a row
                    // with a null Tag rejects the export.
                    if (m_objMailboxMapping != null && GeneralSettings.m_strExchUseCSV)
                    {
                        foreach (DataGridViewRow row in m_objMailboxMapping.mailboxGrid.Rows)
                        {
                            if (row.Cells[3].Tag == null || row.Cells[3].Tag == "Invalid")
                            {
                                SysUtil.ShowAlert(m_strAlertTitle, ExportModuleState.ModuleName, "Some Mailbox names are invalid.", Choice.Ok, IconType.InfoIcon);
                                return;
                            }
                        }
                    }
                    else if (m_objMailboxMapping != null)
                    {
                        foreach (DataGridViewRow row in m_objMailboxMapping.mailboxGrid.Rows)
                        {
                            if (row.Cells[3].Tag == null || row.Cells[3].Tag == "Invalid")
                            {
                                SysUtil.ShowAlert(m_strAlertTitle, ExportModuleState.ModuleName, "Some Mailbox names are invalid.", Choice.Ok, IconType.InfoIcon);
                                return;
                            }
                        }
                    }
                }

                // The general settings are saved before the form closes, so the caller that reads
                // them after closing sees this dialog's choices, the destination checked above too.
                txtbxDestinationPath_Validated(txtbxDestinationPath, EventArgs.Empty);
                // Writes the shared settings through the settings object.
                m_objFrmExportSettings.SaveGeneralSettings();
                // The setter closes the form, so this is the successful exit and the caller reads
                // false.
                ExportCanceled = false;
                if (GeneralSettings.m_dictMbName_O365Object.Count > 0) GeneralSettings.m_dictMbName_O365Object.Clear();
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("ExportOptionView", "sysBtnExport_Click", ex);
            }
        }

        /// <summary>
        /// Returns from the mapping grid to the options panel: disposes the grid so the next Next
        /// rebuilds it, clears retry, swaps the buttons back to Next, and clears the CSV
        /// credentials for EXCHANGE.
        /// </summary>
        private void sysBtnBack_Click(object sender, EventArgs e)
        {
            if (m_objMailboxMapping != null)
            {
                m_objMailboxMapping.Dispose();
                m_objMailboxMapping = null;
                // Retry is cleared only when a grid existed.
                ExportModuleState.IsRetryEnabled = false;
            }

            sysPanelMainContainer.Visible = true;
            sysTblLayPnl_Main.Controls.Remove(m_objMailboxMapping);
            sysBtnBack.Visible = false;
            sysBtnNext.Visible = true;
            sysBtnExport.Visible = false;
            if (GeneralSettings.m_dictMbName_O365Object.Count > 0) GeneralSettings.m_dictMbName_O365Object.Clear();
            if (ExpAs == Settings.ExportAs.EXCHANGE)
            {
                if (m_dictCsvUsrInfo != null)
                    m_dictCsvUsrInfo.Clear();
            }
        }

        /// <summary>
        /// Adds a copy of each root of the given tree to this form's tree, expands it, then expands
        /// along its first-child chain. The index id counts added roots from 0, so it expects this
        /// tree to start empty; a failure on one root is logged and the next root is still tried.
        /// </summary>
        public void ShowFolderSelTreeView(TreeNodeCollection p_FolderTree, ImageList p_ImgLst)
        {
            int id = 0;
            if (p_FolderTree != null)
            {
                sysTreeView_ExportList.ImageList = p_ImgLst;
                foreach (System.Windows.Forms.TreeNode item in p_FolderTree)
                {
                    try
                    {
                        // Clones are added because a TreeNode that still belongs to another
                        // TreeView cannot be added to a second one.
                        sysTreeView_ExportList.Nodes.Add((System.Windows.Forms.TreeNode)item.Clone());
                        sysTreeView_ExportList.Nodes[id].Expand();
                        ExpandUptoLevel(sysTreeView_ExportList.Nodes[id++], 4);
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.LogError("ExportOptionView", "ShowFolderSelTreeView", ex);
                    }
                }
            }
        }

        /// <summary>
        /// Follows only first children: with level 4 it expands the root's first child, that node's
        /// first child, and so on, at most four levels down, stopping early at a leaf. It returns
        /// the deepest node reached.
        /// </summary>
        private TreeNode ExpandUptoLevel(TreeNode tn, int level)
        {
            try
            {
                if (level != 0)
                {
                    level--;
                    if (tn.FirstNode != null)
                    {
                        tn.Nodes[0].Expand();
                        return ExpandUptoLevel(tn.FirstNode, level);
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("ExportOptionView", "ExpandUptoLevel", ex);
            }
            return tn;
        }

        /// <summary>
        /// Sets every direct child to the parent's state; each such change raises AfterCheck, which
        /// calls back here, so the whole subtree follows the node.
        /// </summary>
        internal void CheckChildNodes(TreeNode p_TreeNodeObj, bool p_ChkValue)
        {
            try
            {
                if (p_TreeNodeObj == null)
                {
                    m_objLogFile.LogError("ExportOptionView", "CheckChildNodes", "TreeNode is null");
                    return;
                }

                foreach (TreeNode childNode in p_TreeNodeObj.Nodes)
                {
                    childNode.Checked = p_ChkValue;
                }

                // For a checked node at least six levels deep, the sixth path part is recorded
                // once, e.g. "A\B\C\D\E\F" adds "F". Unchecking never removes an entry. The split
                // uses "\", the tree's default path separator, so node text containing a backslash
                // yields extra parts.
                string[] strPathParts = p_TreeNodeObj.FullPath.Split(new string[] { "\\" }, StringSplitOptions.RemoveEmptyEntries);
                if (strPathParts.Length > 5)
                {
                    if (!m_lstRootOnlyExportType.Contains(strPathParts[5]) && p_ChkValue)
                        m_lstRootOnlyExportType.Add(strPathParts[5]);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("ExportOptionView", "CheckChildNodes", ex);
            }
        }

        /// <summary>
        /// Fires for user clicks and for Checked changes made in code alike, which drives the
        /// cascade in CheckChildNodes.
        /// </summary>
        private void sysTreeView_ExportList_AfterCheck(object sender, TreeViewEventArgs e)
        {
            CheckChildNodes(e.Node, e.Node.Checked);
        }

        /// <summary>
        /// Does nothing until a settings object exists, that is until a type has been selected or
        /// Export pressed.
        /// </summary>
        public void ReadAllExportSettings(ExportAs ExpAs)
        {
            if (m_objFrmExportSettings != null)
                m_objFrmExportSettings.LoadExportSettingsFor(ExpAs);
        }

        /// <summary>
        /// Builds a PDFSettings2 from the PdfExportDefaults fields as assigned below, plus the
        /// internet-header and save-attachment flags from the shared settings.
        /// </summary>
        public PDFSettings2 GetPdfSettings()
        {
            PDFSettings2 pdfSettings = new PDFSettings2();
            pdfSettings.Bottom_Margin = PdfExportDefaults.PdfMaxVersion;
            pdfSettings.Left_Margin = PdfExportDefaults.PdfVersion;
            pdfSettings.Right_Margin = PdfExportDefaults.PdfCompatibilityVersion;
            pdfSettings.Top_Margin = PdfExportDefaults.PdfMinVersion;
            pdfSettings.Paper_Orientation = PdfExportDefaults.PageOrientation;
            pdfSettings.Paper_Size = PdfExportDefaults.PageSize;
            pdfSettings.BatesNumbering = PdfExportDefaults.IsBatesNumberingEnabled;
            pdfSettings.PdfBatesNum = PdfExportDefaults.PdfBatesNumbering;
            pdfSettings.MIMEView = GeneralSettings.m_bInternetMessageHeader;
            pdfSettings.SaveAttachOnPin = GeneralSettings.m_bAsSaveOnPin;
            return pdfSettings;
        }

        #region UI Control Navigation
        /* This method captures KEYPRESS events while this control is current window */
        private void HotKeyPressEvent(object sender, KeyPressEventArgs e)
        { }

        /* This method captures KEYDOWN events while this control is current window */
        private void HotKeyDownEvent(object sender, KeyEventArgs e)
        {
            // KeyPreview is on, so these Alt shortcuts reach the form before the focused control.
            // Alt+N is the only one tied to its button being visible; the others call their
            // handlers directly. Alt+F4 goes through ExportCanceled, so closing that way counts as
            // a cancel.
            try
            {
                if (e.KeyCode.Equals(Keys.A) && e.Alt)
                    sysBtnAdvSettings_Click(sysBtnAdvSettings, new System.EventArgs());

                if (e.KeyCode.Equals(Keys.B) && e.Alt)
                    sysBtnDestination_Click(sysBtnDestination, new EventArgs());

                if (e.KeyCode.Equals(Keys.N) && e.Alt)
                {
                    if (sysBtnNext.Visible)
                        sysBtnNext_Click(sysBtnNext, new System.EventArgs());
                }

                if (e.KeyCode.Equals(Keys.C) && e.Alt)
                    btn_cancle_click(sysBtnCancle, new System.EventArgs());

                if (e.KeyCode.Equals(Keys.E) && e.Alt)
                    sysBtnExport_Click(sysBtnExport, new System.EventArgs());

                if (e.KeyCode.Equals(Keys.F4) && e.Alt)
                {
                    ExportCanceled = true;
                }
            }
            catch { }
        }
        #endregion

        /// <summary>
        /// Every assignment closes the form, and the value tells the caller whether the export was
        /// cancelled. Cancel, Alt+F4 and a completed export all exit through it.
        /// </summary>
        public bool ExportCanceled
        {
            get { return m_exportCanceled; }
            set { m_exportCanceled = value; this.Close(); }
        }

        /// <summary>
        /// Hierarchy and remove-empty are exclusive: checking disables remove-empty, unchecking
        /// enables it, and both clear it. Clearing a checked remove-empty box also resets
        /// m_bRemoveEmptyFolders through its own CheckedChanged.
        /// </summary>
        private void sysChkBxMaintainFolderHirarchy_CheckedChanged(object sender, EventArgs e)
        {
            if (sysChkBxMaintainFolderHirarchy.Checked)
            {
                GeneralSettings.m_bMaintainFolderHirarchy = true;
                sysCheckBoxRemoveEmptyFolders.Enabled = false;
                sysCheckBoxRemoveEmptyFolders.Checked = false;
                sysChkBxMaintainFolderHirarchy.Tag = true;
            }
            else
            {
                GeneralSettings.m_bMaintainFolderHirarchy = false;
                sysChkBxMaintainFolderHirarchy.Tag = false;
                sysCheckBoxRemoveEmptyFolders.Enabled = true;
                sysCheckBoxRemoveEmptyFolders.Checked = false;
            }
        }

        private void txtbxDestinationPath_MouseEnter(object sender, EventArgs e)
        { }

        private void txtbxDestinationPath_MouseLeave(object sender, EventArgs e)
        { }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        { }

        /// <summary>
        /// Re-runs the vCard layout, which copies Checked into the shared flag again; unchecking
        /// only clears the flag.
        /// </summary>
        private void sysChkMergeVcard_CheckedChanged(object sender, EventArgs e)
        {
            if (sysChkMergeVcard.Checked)
            {
                GeneralSettings.m_ExportInToSingleVcard = true;
                SetOtherExportOptionView("vCard");
            }
            else
            {
                GeneralSettings.m_ExportInToSingleVcard = false;
            }
        }

        /// <summary>
        /// An empty box keeps the previous shared path; sysBtnExport_Click calls this directly
        /// before saving.
        /// </summary>
        private void txtbxDestinationPath_Validated(object sender, EventArgs e)
        {
            if (!String.IsNullOrEmpty(txtbxDestinationPath.Text))
            {
                GeneralSettings.m_strDestinationFolderPath = txtbxDestinationPath.Text;
            }
        }

        private void ExportOptionView_Load(object sender, EventArgs e)
        {
            // Loading runs the XML read only when no constructor has already loaded it.
            if (m_XmlDoc == null)
                ReadPropertiesFromXml();
        }

        /// <summary>
        /// Modal help dialog for the hierarchy option; errors are only logged.
        /// </summary>
        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                MaintainFolderImage objMaintainFolder = new MaintainFolderImage();
                objMaintainFolder.ShowDialog();
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("ExportOptionView", "linkLabel1_LinkClicked", ex.Message);
            }
        }

        /// <summary>
        /// Mirrors the box into the shared settings; the box is enabled only while the hierarchy
        /// option is unchecked.
        /// </summary>
        private void sysCheckBoxRemoveEmptyFolders_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (sysCheckBoxRemoveEmptyFolders.Checked)
                    GeneralSettings.m_bRemoveEmptyFolders = true;
                else
                    GeneralSettings.m_bRemoveEmptyFolders = false;
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("ExportOptionView", "sysCheckBoxRemoveEmptyFolders_CheckedChanged", ex.Message);
            }
        }
    }
}
