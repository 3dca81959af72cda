/*
 * Shows a borderless settings dialog whose tabs and option controls are built from an XML settings
 * file, and reads and writes that same file for the export module. The constructor loads the file
 * into m_ReadXmlDoc and, unless an empty object is asked for, styles the header and footer and
 * then builds one tab per matching export type. Each control it creates is recorded in
 * dstTabWithControls under a fixed key. Save_Settings validates those controls and shared Settings
 * flags, then saveAllTabSettings routes each key to a Save* method that edits the document and
 * writes it back to ExportSettingsFilePath. The Get* methods go the other way, copying values from
 * the document into the static Settings classes, and several helpers update single entries of the
 * general settings node.
 */
#region Assemblies

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;

using log4net;

using GalneVan.Tools;
using GalneVan.Tools.SysButton;
using GalneVan.Tools.SysCheckBox;
using GalneVan.Tools.SysComboBox;
using GalneVan.Tools.SysGroupBox;
using GalneVan.Tools.SysLabel;
using GalneVan.Tools.SysPanel;
using GalneVan.Tools.SysTableLayout;
using GalneVan.Tools.SysTextBox;
using System.ComponentModel.Design;
using ExportModule.UserControls;
using Position = TORTEZA.Writer.SysWriterCommon.Position;
using Logger;
using TORTEZA.Writer.SysWriterCommon;
using TORTEZA.MailExaminerCommon;
using GalneVan.Tools.SysPictureBox;
#endregion

namespace ExportModule
{
    /// <summary>
    /// The form's working state has three parts: the in-memory document, the list of export types
    /// being edited, and one control dictionary per type. Saving and loading both depend on the XML
    /// keeping the fixed child names and, in several readers, the fixed child positions used below.
    /// </summary>
    public class ExportSettings : Form
    {
        #region Local Declarations
        /// <summary>
        /// Holds the parsed settings file for the whole life of the form. Every Save* method edits
        /// it in place and writes the complete document back, so edits made by earlier methods
        /// reach the disk too. It stays null if the file was missing when LoadExportDocument ran,
        /// and the tab building, reading and saving methods all expect it to be set.
        /// </summary>
        XmlDocument m_ReadXmlDoc = null;
        /// <summary>
        /// Scratch holder for the most recent GetElementsByTagName result. Many methods overwrite
        /// it, so its value carries no meaning from one call to the next.
        /// </summary>
        XmlNodeList xNodelist = null;
        /// <summary>
        /// Names of the control kinds met while building tabs, one entry per control node handled
        /// by the switch in SetTabsVisibility, duplicates allowed. A name is added even when the
        /// helper skipped the control because its visibility is false, which is why Save_Settings
        /// also checks each dictionary with ContainsKey before using an entry.
        /// </summary>
        List<string> tabList = new List<string>();
        /// <summary>
        /// Maps a tab's text to tabList. Every tab gets the same list instance, so each entry sees
        /// the names from all tabs, not just its own.
        /// </summary>
        Dictionary<string, List<string>> tabControlsMap = new Dictionary<string, List<string>>();
        /// <summary>
        /// Inside this class this field hides the inherited Form.ForeColor property.
        /// SetTabsVisibility stores each tab's color here and copies it to the new page; the form's
        /// own color is not changed by assigning it.
        /// </summary>
        Color ForeColor;
        /// <summary>
        /// The page most recently created by AddNewTab. SetTabsVisibility sets its font and color
        /// and adds it to exportTabControl right after that call, so the two steps must stay in
        /// that order.
        /// </summary>
        TabPage newTabPage = null;
        string[] m_arryLocation = null;
        /// <summary>
        /// Static, so creating a new form replaces the logger for all instances. Each constructor
        /// call sets it before any of this class's methods log.
        /// </summary>
        public static Logger.ExceptionLogger m_objLogFile;
        /// <summary>
        /// Export type names this form works on. setPropertiesFromXML adds the one selected type,
        /// and SetTabsVisibility, Save_Settings and saveAllTabSettings all loop over it. Each entry
        /// is expected to have a dstTabWithControls entry by the time saving runs.
        /// </summary>
        List<string> m_lstExportType = new List<string>();
        /// <summary>
        /// Page-size control used while saving; SavePaperPreferenceValueToXml takes it from the
        /// dictionary and clears it in its finally block.
        /// </summary>
        PaperPreference m_sysGrpPgSetControl = null;
        /// <summary>
        /// Set and cleared only inside SavePaperMarginControlValueToXml; the tab builder keeps its
        /// PaperMargin control in the dictionary instead.
        /// </summary>
        PaperMargin m_PaperMargine = null;
        /// <summary>
        /// Working reference while SaveLiveExchangeControlValueToXml runs. Both the Exchange and
        /// the Office 365 login savers set it to null when they finish.
        /// </summary>
        LiveExchange m_sysGrpExchLoginControl = null;
        /// <summary>
        /// Set from the dictionary in SaveSplitPSTControlValueToXml, which reads the split check
        /// box through it.
        /// </summary>
        SplitControl m_sysGrpSplitPST_Control = null;
        NamingConvention m_sysGrpNamingConventionControl = null;
        DateFilterControl m_sysGrpDateFilterControl = null;
        /// <summary>
        /// Set by AddSplitPSTControlOnTab to the split control it creates.
        /// SaveSplitPSTControlValueToXml reads the split limit and split type from this field and
        /// sets it to null in its finally block.
        /// </summary>
        SplitControl m_sysGrpSplitPDF_Control = null;
        BatesNumberControl m_sysGrpBatesNumberControl = null;
        /// <summary>
        /// Filled from the dictionary's InternetMessageHeader entry. When that entry is absent the
        /// saver uses whatever this field already holds.
        /// </summary>
        SysCheckBox InternetMessageHeaderCtrl = null;
        DateStampControl m_sysGrpDateStampControl = null;
        UserValidationControl m_sysGrpUserValidationControl = null;
        CategoryControl m_sysGrpCategoryControl = null;
        /// <summary>
        /// Holds the impersonation control being saved by SaveUserImpersonationValuestoXml or
        /// SaveLiveExchangeControlsValueToXml; neither method clears it afterwards.
        /// </summary>
        O365ImpersonationControl GrpO365Impersonation = null;
        /// <summary>
        /// For maintaining export type associated controls 
        /// </summary>
        Dictionary<string, Dictionary<string, Object>> dstTabWithControls = new Dictionary<string, Dictionary<string, object>>();
        #endregion

        #region Constants
        /// <summary>
        /// Window message for a left button press in the non-client area. Sent together with
        /// HT_CAPTION it makes Windows handle a press as one on the title bar.
        /// </summary>
        public const int WM_NCLBUTTONDOWN = 0xA1;
        /// <summary>
        /// Hit-test code for the caption area, passed as wParam with WM_NCLBUTTONDOWN in FormMove.
        /// </summary>
        public const int HT_CAPTION = 0x2;

        /// <summary>
        /// Sends a message to a window and waits for it to be handled; FormMove uses it to start
        /// the native window drag.
        /// </summary>
        [DllImportAttribute("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);
        /// <summary>
        /// Releases the mouse capture held by the control that received the button press, so that
        /// the window manager can take over the drag that SendMessage starts.
        /// </summary>
        [DllImportAttribute("user32.dll")]
        public static extern bool ReleaseCapture();

        #endregion

        #region Constructor
        /// <summary>
        /// With f_CreateEmptyObject true the form only loads the settings document and builds no
        /// tabs, which is enough for the read and write helpers further down because they use only
        /// m_ReadXmlDoc. Otherwise p_strSelectedExportType decides which tab definitions in the
        /// file are shown.
        /// </summary>
        public ExportSettings(bool f_CreateEmptyObject, string p_strSelectedExportType)
        {
            // The designer controls must exist before the header, footer and tab code fill them.
            InitializeComponent();
            m_ReadXmlDoc = null;
            xNodelist = null;
            // The logger is created before loading so later failures can be logged. The file load
            // itself is not in a try block, so a malformed file makes the constructor throw.
            m_objLogFile = new ExceptionLogger("ExportOptionView");
            LoadExportDocument();
            // The document must be loaded before setPropertiesFromXML, which reads it for the
            // header, footer and tabs.
            if (!f_CreateEmptyObject)
                setPropertiesFromXML(p_strSelectedExportType);

        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Loads the export settings document.
        /// </summary>
        internal void LoadExportDocument()
        {
            // When the file is missing the current document is kept as it is: null on the first
            // load, or the earlier copy when this is called again from LoadExportSettingsFor.
            if (File.Exists(Settings.ExportConfigKeys.ExportSettingsFilePath))
            {
                m_ReadXmlDoc = new XmlDocument();
                m_ReadXmlDoc.Load(Settings.ExportConfigKeys.ExportSettingsFilePath);
                // Publishes the same XmlDocument instance through Settings, so other readers of
                // Settings see this in-memory document, including edits not yet saved.
                Settings.ExportConfigKeys.SettingsDocument = m_ReadXmlDoc;
            }
        }

        /// <summary>
        /// Sets the properties from XML.
        /// </summary>
        /// <param name="p_SelectedExportType">Type of the selected export.</param>
        internal void setPropertiesFromXML(string p_SelectedExportType)
        {
            // Normalizes the caller's label to the type names used as name attributes in the file:
            // a value containing "LIVE EXCHANGE" becomes "EXCHANGE", and one containing lowercase
            // "office365" becomes "Office365". Contains is case-sensitive, so "Office365" itself
            // and every other value pass through unchanged.
            if (p_SelectedExportType.Contains("LIVE EXCHANGE")) p_SelectedExportType = "EXCHANGE";
            else if (p_SelectedExportType.Contains("office365")) p_SelectedExportType = "Office365";
            // Only this one normalized type is added, so only its tab definitions are built.
            m_lstExportType.Add(p_SelectedExportType);
            // Header and footer are styled before the tabs. Each reads its own node, and a failure
            // in one does not stop the others.
            ReadHeaderPropertiesFromXml();
            ReadFooterPropertiesFromXml();
            // Needs m_lstExportType filled above, because it shows only the tab definitions whose
            // name is in that list.
            SetTabsVisibility();
        }
        
        /// <summary>
        /// Reads the export types.
        /// </summary>
        /// <param name="m_xmlDoc"></param>
        private void readExportTypes(XmlDocument m_xmlDoc)
        {
            // Collects into m_lstExportType the element name of every child of each ExportTypeKey
            // element whose visibility attribute is exactly "true"; the comparison is
            // case-sensitive, so "True" is skipped.
            try
            {
                xNodelist = m_xmlDoc.GetElementsByTagName(Settings.ExportConfigKeys.ExportTypeKey);
                foreach (XmlNode child in xNodelist)
                {
                    if (child.HasChildNodes)
                    {
                        foreach (XmlNode subChld in child.ChildNodes)
                        {
                            // A child without a visibility attribute makes the indexer return null
                            // and throws; the catch then ends the whole scan, so later children
                            // are not read.
                            if (subChld.Attributes["visibility"].Value.ToString() == "true")
                                m_lstExportType.Add(subChld.Name);
                        }
                    }
                }
            }
            catch (Exception oEx)
            {
                m_objLogFile.LogError("ExportOptionView", "readExportTypes", oEx.Message);
                m_objLogFile.LogError("ExportOptionView", "readExportTypes", oEx.StackTrace);
            }
        }

        /// <summary>
        /// Creates the Tab depends on the Export types .
        /// </summary>
        private void SetTabsVisibility()
        {
            // Walks every ExportTabSettingsKey element. For each child tab definition whose name
            // is in m_lstExportType it either removes tabPDFSettings, when visibility is false, or
            // builds a new tab from the definition's control nodes. The table panel returned by
            // AddNewTab is kept in this local and passed by ref to each Add* helper, which appends
            // rows to it.
            SysTableLayoutPanel tempTabTableLayoutPanel = null;
            xNodelist = m_ReadXmlDoc.GetElementsByTagName(Settings.ExportConfigKeys.ExportTabSettingsKey);

            // Three nested try blocks keep failures local: a bad control node skips just that
            // control, a bad tab definition skips just that tab, and a bad ExportTabSettingsKey
            // element skips the tabs it holds.
            foreach (XmlNode child in xNodelist)
            {
                try
                {
                    if (child.HasChildNodes)
                    {
                        foreach (XmlNode subChld in child.ChildNodes)
                        {
                            // A fresh dictionary per tab definition. The Add* helpers register
                            // their controls in it, and it is stored under the definition's name
                            // at the end, which is how saving later finds the controls for an
                            // export type.
                            Dictionary<string, object> tempControlList = new Dictionary<string, object>();
                            try
                            {
                                // A definition without a name attribute throws here and is skipped
                                // by the catch below.
                                if (m_lstExportType.Contains(subChld.Attributes[Settings.ExportConfigKeys.NameKey].Value))
                                {
                                    // Convert.ToBoolean accepts "true" and "false" in any letter
                                    // case; other text throws FormatException and the definition
                                    // is skipped.
                                    if (!Convert.ToBoolean(subChld.Attributes[Settings.ExportConfigKeys.VisibilityKey].Value.ToString()))
                                    {
                                        // Removes the designer page tabPDFSettings; nothing is
                                        // stored in dstTabWithControls for a definition whose
                                        // visibility is false.
                                        exportTabControl.TabPages.Remove(tabPDFSettings);
                                    }
                                    else
                                    {   
                                        // Creates a new page into newTabPage and returns its fresh
                                        // table panel; the panel passed in is not used.
                                        tempTabTableLayoutPanel = AddNewTab(tempTabTableLayoutPanel, subChld);
                                        // Font family comes from the definition's font attribute,
                                        // at a fixed 8.25 point regular size.
                                        newTabPage.Font = new Font(subChld.Attributes[Settings.ExportConfigKeys.FontKey].Value.ToString(), 8.25F, FontStyle.Regular);
                                        // For a name it does not know, Color.FromName returns a
                                        // color whose ARGB value is 0 instead of throwing, so a
                                        // misspelled ForeColor does not skip the tab.
                                        ForeColor = Color.FromName(subChld.Attributes["ForeColor"].Value.ToString());
                                        newTabPage.ForeColor = ForeColor;
                                        // The page is added to the tab control and mapped in
                                        // tabControlsMap only when the definition has control
                                        // nodes; a definition without any still gets its empty
                                        // dictionary stored below.
                                        if (subChld.HasChildNodes)
                                        {
                                            foreach (XmlNode controlsChld in subChld.ChildNodes)
                                            {
                                                // Computed for each control node from the
                                                // definition's child count, for example 4 children
                                                // give 25; a definition with children never divides
                                                // by zero here.
                                                int percentSize = (100 / subChld.ChildNodes.Count);
                                                try
                                                {
                                                    // Each control node's name chooses the helper, and
                                                    // names not listed are ignored. The tabList name is
                                                    // added after the helper returns, whether or not the
                                                    // helper created a control, and PDFAdvance is
                                                    // recorded as PDFExportControl, the name
                                                    // Save_Settings checks.
                                                    switch (controlsChld.Attributes[Settings.ExportConfigKeys.NameKey].Value)
                                                    {
                                                        case "PaperMargin":
                                                            {
                                                                AddMargineControlOnTab(ref tempTabTableLayoutPanel, controlsChld, ref tempControlList);
                                                                tabList.Add("Margine");
                                                                break;
                                                            }
                                                        case "PageSettings":
                                                            {
                                                                AddPageSettingsControlOnTab(ref tempTabTableLayoutPanel, controlsChld, ref tempControlList);
                                                                tabList.Add("PageSettings");
                                                                break;
                                                            }
                                                        case "NamingConvention":
                                                            {
                                                                AddNamingConventionControlOnTab(ref tempTabTableLayoutPanel, controlsChld, ref tempControlList);
                                                                tabList.Add("NamingConvention");
                                                                break;
                                                            }
                                                        case "SplitPSTControl":
                                                            {
                                                                AddSplitPSTControlOnTab(ref tempTabTableLayoutPanel, controlsChld, ref tempControlList);
                                                                tabList.Add("SplitPSTControl");
                                                                break;
                                                            }
                                                        case "DateFilterControl":
                                                            {
                                                                AddDateFilterControlOnTab(ref tempTabTableLayoutPanel, controlsChld, ref tempControlList);
                                                                tabList.Add("DateFilterControl");
                                                                break;
                                                            }
                                                        case "CategoriesFilterControl":
                                                            {
                                                                AddCategoriesFilterControlOnTab(ref tempTabTableLayoutPanel, controlsChld, ref tempControlList);
                                                                tabList.Add("CategoriesFilterControl");
                                                                break;
                                                            }
                                                        case "LiveExchangeControl":
                                                            {
                                                                AddLiveExchangeControlOnTab(ref tempTabTableLayoutPanel, controlsChld, ref tempControlList);
                                                                tabList.Add("LiveExchangeControl");
                                                                break;
                                                            }
                                                        case "PDFAdvance":
                                                            {
                                                                AddPDFExportControlOnTab(ref tempTabTableLayoutPanel, controlsChld, ref tempControlList);
                                                                tabList.Add("PDFExportControl");
                                                                break;
                                                            }
                                                        case "UserImpersonationControl":
                                                            {
                                                                AddUserImpersonationControlOnTAb(ref tempTabTableLayoutPanel, controlsChld, ref tempControlList);
                                                                tabList.Add("UserImpersonationControl");
                                                                break;
                                                            }
                                                        // LiveExchangeAdvance and Office365 nodes both build
                                                        // a LiveExchangeExportControl; they differ only in
                                                        // the name recorded in tabList.
                                                        case "LiveExchangeAdvance":
                                                            {
                                                                AddLiveExchangeControlsOnTab(ref tempTabTableLayoutPanel, controlsChld, ref tempControlList);
                                                                tabList.Add("LiveExchangeControl");
                                                                break;
                                                            }
                                                        case "Office365":
                                                            {
                                                                AddLiveExchangeControlsOnTab(ref tempTabTableLayoutPanel, controlsChld, ref tempControlList);
                                                                tabList.Add("Office365");
                                                                break;
                                                            }
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    m_objLogFile.LogError("ExportOptionView", "SetTabsVisibility", ex.Message);
                                                    m_objLogFile.LogError("ExportOptionView", "SetTabsVisibility", ex.StackTrace);
                                                }
                                            }
                                            // Added only after every control row has been placed
                                            // on its table panel.
                                            exportTabControl.Controls.Add(newTabPage);
                                            // Dictionary.Add throws on a second tab with the same
                                            // text. The inner catch then logs it, and because the
                                            // page was already added, that definition's controls
                                            // dictionary is not stored.
                                            tabControlsMap.Add(newTabPage.Text, tabList);
                                        }
                                        // Keyed by the definition's name, the same string as the
                                        // export type in m_lstExportType; a second definition with
                                        // the same name throws here and is logged.
                                        dstTabWithControls.Add(subChld.Attributes[Settings.ExportConfigKeys.NameKey].Value.ToString(), tempControlList);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                m_objLogFile.LogError("ExportOptionView", "SetTabsVisibility", ex.Message);
                                m_objLogFile.LogError("ExportOptionView", "SetTabsVisibility", ex.StackTrace);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    m_objLogFile.LogError("ExportOptionView", "SetTabsVisibility", ex.Message);
                    m_objLogFile.LogError("ExportOptionView", "SetTabsVisibility", ex.StackTrace);
                }
            }
        }
        /// <summary>
        /// Adds an O365ImpersonationControl row when the node's visibility is true, and registers
        /// it as UserImpersonationControl, the key that Save_Settings and
        /// SaveUserImpersonationValuestoXml look up. Like the other Add* helpers it wraps the
        /// control in a filled panel and appends one absolute-height row sized to the control.
        /// </summary>
        private void AddUserImpersonationControlOnTAb(ref SysTableLayoutPanel sysTblPnl, XmlNode xml, ref Dictionary<string, Object> pControlList)
        {
            SysPanel sysGrpControl = null;
            try
            {
                if (Convert.ToBoolean(xml.Attributes[Settings.ExportConfigKeys.VisibilityKey].Value.ToString()))
                {
                    sysGrpControl = new SysPanel();
                    sysGrpControl.Dock = DockStyle.Fill;
                    O365ImpersonationControl sysGrpUserImpersonationControl = new O365ImpersonationControl(xml);
                    sysGrpUserImpersonationControl.Visible = true;
                    sysGrpUserImpersonationControl.Dock = DockStyle.Fill;
                    // RowCount is raised first so that RowCount - 1 below is the index of the new
                    // row, and RowStyles.Add returns the index of the style it appended. For
                    // example a panel with 2 rows goes to 3 and the control is placed in row 2.
                    sysTblPnl.RowCount++;
                    int rowCount = sysTblPnl.RowStyles.Add(new RowStyle(SizeType.Absolute));
                    sysTblPnl.RowStyles[rowCount].SizeType = SizeType.Absolute;
                    // An absolute height equal to the control's height at construction keeps the
                    // row at the control's own size instead of sharing space with other rows.
                    sysTblPnl.RowStyles[rowCount].Height = sysGrpUserImpersonationControl.Height;
                    sysGrpControl.Controls.Add(sysGrpUserImpersonationControl);
                    sysTblPnl.Controls.Add(sysGrpControl, 0, sysTblPnl.RowCount - 1);
                    // Dictionary.Add throws if this key is already present for the tab; the catch
                    // logs it after the row has already been added.
                    pControlList.Add("UserImpersonationControl", sysGrpUserImpersonationControl);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("ExportOptionView", "AddUserImpersonationControlOnTAb", ex.Message);
                m_objLogFile.LogError("ExportOptionView", "AddUserImpersonationControlOnTAb", ex.StackTrace);
            }
        }
        /// <summary>
        /// Adds a PDFExportControl row with no visibility check. The tab's dictionary is handed to
        /// the control by reference and this method adds no key of its own. Any exception is caught
        /// and discarded without logging.
        /// </summary>
        private void AddPDFExportControlOnTab(ref SysTableLayoutPanel sysTblPnl, XmlNode xml, ref Dictionary<string, Object> pControlList)
        {
            SysPanel sysGrpControl = null;
            try
            {
                sysGrpControl = new SysPanel();
                sysGrpControl.Dock = DockStyle.Fill;
                PDFExportControl pdfExportControl = new PDFExportControl(xml, ref pControlList);
                pdfExportControl.Dock = DockStyle.Fill;
                sysTblPnl.RowCount++;
                int rowCount = sysTblPnl.RowStyles.Add(new RowStyle(SizeType.Absolute));
                sysTblPnl.RowStyles[rowCount].SizeType = SizeType.Absolute;
                sysTblPnl.RowStyles[rowCount].Height = pdfExportControl.Height;
                sysGrpControl.Controls.Add(pdfExportControl);
                sysTblPnl.Controls.Add(sysGrpControl, 0, sysTblPnl.RowCount - 1);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Adds a LiveExchangeExportControl row with no visibility check. As with the PDF control,
        /// the tab's dictionary is handed over by reference, this method adds no key itself, and
        /// any exception is discarded without logging.
        /// </summary>
        private void AddLiveExchangeControlsOnTab(ref SysTableLayoutPanel sysTblPnl, XmlNode xml, ref Dictionary<string, Object> pControlList)
        {
            SysPanel sysGrpControl = null;
            try
            {
                sysGrpControl = new SysPanel();
                sysGrpControl.Dock = DockStyle.Fill;
                LiveExchangeExportControl liveExchageExport = new LiveExchangeExportControl(xml, ref pControlList);
                liveExchageExport.Dock = DockStyle.Fill;
                sysTblPnl.RowCount++;
                int rowCount = sysTblPnl.RowStyles.Add(new RowStyle(SizeType.Absolute));
                sysTblPnl.RowStyles[rowCount].SizeType = SizeType.Absolute;
                sysTblPnl.RowStyles[rowCount].Height = liveExchageExport.Height;
                sysGrpControl.Controls.Add(liveExchageExport);
                sysTblPnl.Controls.Add(sysGrpControl, 0, sysTblPnl.RowCount - 1);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Add New Tab Page to Tab and adding tableSysFormatwithsingleCol
        /// </summary>
        /// <param name="sysTblPnl">it contains tableLayoutpannel</param>
        /// <param name="objXmlChild">for setting Name and Text to Tab</param>
        private SysTableLayoutPanel AddNewTab(SysTableLayoutPanel sysTblPnl, XmlNode objXmlChild)
        {
            // Replaces newTabPage and builds a new table panel whatever panel is passed in. The
            // page takes its Text and Name from the definition's text and name attributes, and the
            // panel, docked to fill the page, gets one column style of absolute width 100.
            try
            {
                newTabPage = new TabPage();
                newTabPage.BackColor = Color.FromName("White");
                sysTblPnl = new SysTableLayoutPanel();
                sysTblPnl.Margin = new Padding(0);
                sysTblPnl.Dock = DockStyle.Fill;
                sysTblPnl.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 100f));
                newTabPage.Text = objXmlChild.Attributes[Settings.ExportConfigKeys.TextKey].Value.ToString();
                newTabPage.BackColor = Color.White;
                // The page name equals the definition's name, which is the export type, so
                // SelectTabByName can select a tab by that type.
                newTabPage.Name = objXmlChild.Attributes[Settings.ExportConfigKeys.NameKey].Value.ToString();
                newTabPage.Controls.Add(sysTblPnl);
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("ExportOptionView", "AddNewTab", ex.Message);
                m_objLogFile.LogError("ExportOptionView", "AddNewTab", ex.StackTrace);
            }

            // If an attribute is missing, the catch logs it and the new panel is still returned,
            // so the caller goes on with a page that may lack its text or name.
            return sysTblPnl;
        }

        /// <summary>
        /// Adds a LiveExchange login control row with no visibility check and registers it as
        /// LiveExchangeControl, the key that Save_Settings validates and saveAllTabSettings saves.
        /// Unlike the other helpers it docks the control to the top of its panel instead of filling
        /// it.
        /// </summary>
        private void AddLiveExchangeControlOnTab(ref SysTableLayoutPanel sysTblPnl, XmlNode xml, ref Dictionary<string, Object> pControlList)
        {
            SysPanel sysGrpControl = null;
            try
            {
                sysGrpControl = new SysPanel();
                sysGrpControl.Dock = DockStyle.Fill;
                LiveExchange sysGrpLoginControl = new LiveExchange(xml);
                sysGrpLoginControl.Visible = true;
                sysGrpLoginControl.Dock = DockStyle.Top;
                sysTblPnl.RowCount++;
                int rowCount = sysTblPnl.RowStyles.Add(new RowStyle(SizeType.Absolute));
                sysTblPnl.RowStyles[rowCount].SizeType = SizeType.Absolute;
                sysTblPnl.RowStyles[rowCount].Height = sysGrpLoginControl.Height;
                sysGrpControl.Controls.Add(sysGrpLoginControl);
                sysTblPnl.Controls.Add(sysGrpControl, 0, sysTblPnl.RowCount - 1);
                pControlList.Add("LiveExchangeControl", sysGrpLoginControl);
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("ExportOptionView", "AddLiveExchangeControlOnTab", ex.Message);
                m_objLogFile.LogError("ExportOptionView", "AddLiveExchangeControlOnTab", ex.StackTrace);
            }
        }

        /// <summary>
        /// Adds a CategoryControl row when the node is visible, under the CategoriesFilterControl
        /// key whose m_bInvalidSettings flag Save_Settings checks before saving.
        /// </summary>
        private void AddCategoriesFilterControlOnTab(ref SysTableLayoutPanel sysTblPnl, XmlNode xml, ref Dictionary<string, Object> pControlList)
        {
            SysPanel sysGrpControl = null;
            try
            {
                if (Convert.ToBoolean(xml.Attributes[Settings.ExportConfigKeys.VisibilityKey].Value.ToString()))
                {
                    sysGrpControl = new SysPanel();
                    sysGrpControl.Dock = DockStyle.Fill;
                    CategoryControl sysCategoryControl = new CategoryControl(xml);
                    sysCategoryControl.Visible = true;
                    sysCategoryControl.Dock = DockStyle.Fill;
                    sysTblPnl.RowCount++;
                    int rowCount = sysTblPnl.RowStyles.Add(new RowStyle(SizeType.Absolute));
                    sysTblPnl.RowStyles[rowCount].SizeType = SizeType.Absolute;
                    sysTblPnl.RowStyles[rowCount].Height = sysCategoryControl.Height;
                    sysGrpControl.Controls.Add(sysCategoryControl);
                    sysTblPnl.Controls.Add(sysGrpControl, 0, sysTblPnl.RowCount - 1);
                    pControlList.Add("CategoriesFilterControl", sysCategoryControl);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("ExportOptionView", "AddCategoriesFilterControlOnTab", ex.Message);
                m_objLogFile.LogError("ExportOptionView", "AddCategoriesFilterControlOnTab", ex.StackTrace);
            }

        }
        /// <summary>
        /// Adds a DateFilterControl row when the node is visible, under DateFilterControl;
        /// Save_Settings refuses to save while that control's m_bInvalidSettings flag is set.
        /// </summary>
        private void AddDateFilterControlOnTab(ref SysTableLayoutPanel sysTblPnl, XmlNode xml, ref Dictionary<string, Object> pControlList)
        {
            SysPanel sysGrpControl = null;
            try
            {
                if (Convert.ToBoolean(xml.Attributes[Settings.ExportConfigKeys.VisibilityKey].Value.ToString()))
                {
                    sysGrpControl = new SysPanel();
                    sysGrpControl.Dock = DockStyle.Fill;
                    DateFilterControl sysDateFilterControl = new DateFilterControl(xml);
                    sysDateFilterControl.Visible = true;
                    sysDateFilterControl.Dock = DockStyle.Fill;
                    sysTblPnl.RowCount++;
                    int rowCount = sysTblPnl.RowStyles.Add(new RowStyle(SizeType.Absolute));
                    sysTblPnl.RowStyles[rowCount].SizeType = SizeType.Absolute;
                    // Size.Height gives the same value as Height; the row is sized to the control
                    // as in the other helpers.
                    sysTblPnl.RowStyles[rowCount].Height = sysDateFilterControl.Size.Height;
                    sysGrpControl.Controls.Add(sysDateFilterControl);
                    sysTblPnl.Controls.Add(sysGrpControl, 0, sysTblPnl.RowCount - 1);
                    pControlList.Add("DateFilterControl", sysDateFilterControl);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("ExportOptionView", "AddSplitPSTControlOnTab", ex.Message);
                m_objLogFile.LogError("ExportOptionView", "AddSplitPSTControlOnTab", ex.StackTrace);
            }
        }
        /// <summary>
        /// Adds a SplitControl row when the node is visible and registers it as SplitPSTControl.
        /// The control is also kept in m_sysGrpSplitPDF_Control, from which
        /// SaveSplitPSTControlValueToXml reads the split values, so a second split row would
        /// replace the one that saving reads.
        /// </summary>
        private void AddSplitPSTControlOnTab(ref SysTableLayoutPanel sysTblPnl, XmlNode xml, ref Dictionary<string, Object> pControlList)
        {
            SysPanel sysGrpControl = null;
            try
            {
                if (Convert.ToBoolean(xml.Attributes[Settings.ExportConfigKeys.VisibilityKey].Value.ToString()))
                {
                    sysGrpControl = new SysPanel();
                    sysGrpControl.Dock = DockStyle.Fill;
                    m_sysGrpSplitPDF_Control = new SplitControl(xml);
                    m_sysGrpSplitPDF_Control.Dock = DockStyle.Fill;
                    m_sysGrpSplitPDF_Control.Visible = true;
                    sysTblPnl.RowCount++;
                    int rowCount = sysTblPnl.RowStyles.Add(new RowStyle(SizeType.Absolute));
                    sysTblPnl.RowStyles[rowCount].SizeType = SizeType.Absolute;
                    sysTblPnl.RowStyles[rowCount].Height = m_sysGrpSplitPDF_Control.Height;
                    sysGrpControl.Controls.Add(m_sysGrpSplitPDF_Control);
                    sysTblPnl.Controls.Add(sysGrpControl, 0, sysTblPnl.RowCount - 1);
                    pControlList.Add("SplitPSTControl", m_sysGrpSplitPDF_Control);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("ExportOptionView", "AddSplitPSTControlOnTab", ex.Message);
                m_objLogFile.LogError("ExportOptionView", "AddSplitPSTControlOnTab", ex.StackTrace);
            }
        }

        /// <summary>
        /// Adds a NamingConvention row when the node is visible. AutoSize is turned off before the
        /// row height is taken from the control.
        /// </summary>
        private void AddNamingConventionControlOnTab(ref SysTableLayoutPanel sysTblPnl, XmlNode xml, ref Dictionary<string, Object> pControlList)
        {
            SysPanel sysGrpControl = null;
            try
            {
                if (Convert.ToBoolean(xml.Attributes[Settings.ExportConfigKeys.VisibilityKey].Value.ToString()))
                {
                    sysGrpControl = new SysPanel();
                    sysGrpControl.Dock = DockStyle.Fill;
                    m_sysGrpNamingConventionControl = new NamingConvention(xml);
                    m_sysGrpNamingConventionControl.Visible = true;
                    m_sysGrpNamingConventionControl.Dock = DockStyle.Fill;
                    m_sysGrpNamingConventionControl.AutoSize = false;
                    sysTblPnl.RowCount++;
                    int rowCount = sysTblPnl.RowStyles.Add(new RowStyle(SizeType.Absolute));
                    sysTblPnl.RowStyles[rowCount].SizeType = SizeType.Absolute;
                    sysTblPnl.RowStyles[rowCount].Height = m_sysGrpNamingConventionControl.Height;
                    sysGrpControl.Controls.Add(m_sysGrpNamingConventionControl);
                    sysTblPnl.Controls.Add(sysGrpControl, 0, sysTblPnl.RowCount - 1);
                    pControlList.Add("NamingConvention", m_sysGrpNamingConventionControl);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("ExportOptionView", "AddPageSettingsControlOnTab", ex.Message);
                m_objLogFile.LogError("ExportOptionView", "AddPageSettingsControlOnTab", ex.StackTrace);
            }
        }
        /// <summary>
        /// Add  Paper Preference Control to tableformatwith singlecol
        /// </summary>
        /// <param name="sysTblPnl">tableformatwith single col</param>
        /// <param name="xml">xmlnode for adding sytle and visibility fromXml</param>
        private void AddPageSettingsControlOnTab(ref SysTableLayoutPanel sysTblPnl, XmlNode xml, ref Dictionary<string, Object> pControlList)
        {
            // Adds a PaperPreference row when the node is visible. The dictionary key is
            // PaperPreference while SetTabsVisibility records PageSettings in tabList, so
            // saveAllTabSettings matches the key PaperPreference.
            SysPanel sysGrpControl = null;
            try
            {
                if (Convert.ToBoolean(xml.Attributes[Settings.ExportConfigKeys.VisibilityKey].Value.ToString()))
                {
                    sysGrpControl = new SysPanel();
                    sysGrpControl.Dock = DockStyle.Fill;
                    m_sysGrpPgSetControl = new PaperPreference(xml);
                    m_sysGrpPgSetControl.Visible = true;
                    m_sysGrpPgSetControl.Dock = DockStyle.Fill;
                    sysTblPnl.RowCount++;
                    int rowCount = sysTblPnl.RowStyles.Add(new RowStyle(SizeType.Absolute));
                    sysTblPnl.RowStyles[rowCount].SizeType = SizeType.Absolute;
                    // This row alone gets 7 more than the control's height, for example a control
                    // 120 high gets a row 127 high.
                    sysTblPnl.RowStyles[rowCount].Height = (m_sysGrpPgSetControl.Height + 7);
                    sysGrpControl.Controls.Add(m_sysGrpPgSetControl);
                    sysTblPnl.Controls.Add(sysGrpControl, 0, sysTblPnl.RowCount - 1);
                    pControlList.Add("PaperPreference", m_sysGrpPgSetControl);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("ExportOptionView", "AddPageSettingsControlOnTab", ex.Message);
                m_objLogFile.LogError("ExportOptionView", "AddPageSettingsControlOnTab", ex.StackTrace);
            }
        }
         
        /// <summary>
        /// Adds a PaperMargin row when the node is visible, under the PaperMargin key;
        /// SavePaperMarginControlValueToXml writes nothing while that control's
        /// m_boolInvalidSettings flag is set.
        /// </summary>
        private void AddMargineControlOnTab(ref SysTableLayoutPanel sysTblPnl, XmlNode xml, ref Dictionary<string, Object> pControlList)
        {
            SysPanel sysGrpControl = null;
            try
            {
                if (Convert.ToBoolean(xml.Attributes[Settings.ExportConfigKeys.VisibilityKey].Value.ToString()))
                {
                    sysGrpControl = new SysPanel();
                    sysGrpControl.Dock = DockStyle.Fill;
                    PaperMargin paperMargin = new PaperMargin(xml);
                    paperMargin.Visible = true;
                    paperMargin.Dock = DockStyle.Fill;
                    sysTblPnl.RowCount++;
                    int rowCount = sysTblPnl.RowStyles.Add(new RowStyle(SizeType.Absolute));
                    sysTblPnl.RowStyles[rowCount].SizeType = SizeType.Absolute;
                    sysTblPnl.RowStyles[rowCount].Height = paperMargin.Height;
                    sysGrpControl.Controls.Add(paperMargin);
                    sysTblPnl.Controls.Add(sysGrpControl, 0, sysTblPnl.RowCount - 1);
                    pControlList.Add("PaperMargin", paperMargin);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("ExportOptionView", "AddMargineControlOnTab", ex.Message);
                m_objLogFile.LogError("ExportOptionView", "AddMargineControlOnTab", ex.StackTrace);
            }
            finally
            {
                sysGrpControl = null;
            }
        }

        /// <summary>
        /// Sets the RowStyle of tbl
        /// </summary>
        /// <param name="tbl"></param>
        private void setTblRowStyles(SysTableLayoutPanel tbl)
        {
            // Gives every existing row the same percentage height. The division is between
            // integers before the result becomes a float, so 3 rows each get 33 and together 99; a
            // table with 0 rows throws DivideByZeroException. RowStyles must hold at least
            // RowCount entries.
            int rowCount = tbl.RowCount;
            float percentSize = (100 / rowCount);
            for (int i = 0; i < rowCount; i++)
            {
                tbl.RowStyles[i].SizeType = SizeType.Percent;
                tbl.RowStyles[i].Height = percentSize;
            }
        }

        /// <summary>
        /// Reads the properties From XML.
        /// </summary>
        private void ReadHeaderPropertiesFromXml()
        {
            // Styles the title bar from each HeaderKey element: background image, icon, image
            // layout, title text, font and color. All steps for one element sit in one try, so a
            // missing attribute or image file stops the remaining steps for that element and is
            // logged.
            Color lblForeColor;
            string location = null; string[] arrlocation = null;
            System.Drawing.Image headerbackgroundImage;

            xNodelist = m_ReadXmlDoc.GetElementsByTagName(Settings.ExportConfigKeys.HeaderKey);
            if (xNodelist != null && xNodelist.Count > 0)
            {
                foreach (XmlNode child in xNodelist)
                {
                    try
                    {
                        // Image paths are relative to the directory of the executing assembly.
                        // Backslashes in the joined path are replaced with the platform separator,
                        // which leaves them unchanged on Windows. Image.FromFile throws
                        // FileNotFoundException when the file is absent.
                        headerbackgroundImage = System.Drawing.Image.FromFile((System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\" + child.Attributes["Background"].Value.ToString()).Replace('\\', System.IO.Path.DirectorySeparatorChar));
                        pnlTitle.BackgroundImage = headerbackgroundImage;
                        headerbackgroundImage = System.Drawing.Image.FromFile((System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\" + child.Attributes["Icon"].Value.ToString()).Replace('\\', System.IO.Path.DirectorySeparatorChar));
                        sysTitleIcon.BackgroundImage = headerbackgroundImage;
                        // The icon size is fixed at 15 by 15 whatever the image's own size.
                        sysTitleIcon.Size = new System.Drawing.Size(15, 15);
                        string sStyle = child.Attributes["ImageStyle"].Value.ToString();
                        // ImageStyle is matched without regard to case; any other value, including
                        // an empty one, falls back to Stretch.
                        switch (sStyle.ToLower())
                        {
                            case "stretch":
                                {
                                    pnlTitle.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
                                    break;
                                }
                            case "center":
                                {
                                    pnlTitle.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
                                    break;
                                }
                            case "tile":
                                {
                                    pnlTitle.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Tile;
                                    break;
                                }
                            case "zoom":
                                {
                                    pnlTitle.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
                                    break;
                                }
                            case "none":
                                {
                                    pnlTitle.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
                                    break;
                                }
                            default:
                                pnlTitle.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
                                break;
                        }
                        // The title text is built from the module name in Settings, not from the
                        // file; only the font family and color come from the element, and the font
                        // is bold at a fixed 9 points.
                        sysLblTitle.Text = "PrinoVex  " + Settings.ExportModuleState.ModuleName;
                        sysLblTitle.Font = new Font(child.Attributes["Font"].Value.ToString(), 9F, FontStyle.Bold);
                        lblForeColor = Color.FromName(child.Attributes["ForeColor"].Value.ToString());
                        sysLblTitle.ForeColor = lblForeColor;
                        location = child.Attributes["Location"].Value.ToString();
                        arrlocation = location.Split(',');
                    }
                    catch (Exception ex) { m_objLogFile.LogError("ExportOptionView", "ReadHeaderPropertiesFromXml", ex.Message); m_objLogFile.LogError("ExportOptionView", "ReadHeaderPropertiesFromXml", ex.StackTrace); }
                }
            }
        }

        /// <summary>
        /// Reads the properties from XML.
        /// </summary>
        private void ReadFooterPropertiesFromXml()
        {
            // Styles the bottom bar from each FooterKey element, read by position: child 0 carries
            // the background image and ImageStyle, child 1 the Cancel button text and child 2 the
            // Save button text. With fewer than three children the indexer returns null, the step
            // throws, and the rest of that element is skipped after logging.
            xNodelist = m_ReadXmlDoc.GetElementsByTagName(Settings.ExportConfigKeys.FooterKey);
            if (xNodelist != null && xNodelist.Count > 0)
            {
                foreach (XmlNode child in xNodelist)
                {
                    try
                    {
                        System.Drawing.Image footerImage = System.Drawing.Image.FromFile((System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\" + child.ChildNodes[0].Attributes["Background"].Value.ToString()).Replace('\\', System.IO.Path.DirectorySeparatorChar));
                        pnlBottom.BackgroundImage = footerImage;
                        string sStyle = child.ChildNodes[0].Attributes["ImageStyle"].Value.ToString();
                        // The same case-insensitive layout choice as in the header, with Stretch
                        // for unknown values.
                        switch (sStyle.ToLower())
                        {
                            case "stretch":
                                pnlBottom.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
                                break;
                            case "center":
                                pnlBottom.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
                                break;
                            case "tile":
                                pnlBottom.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Tile;
                                break;
                            case "zoom":
                                pnlBottom.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
                                break;
                            case "none":
                                pnlBottom.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
                                break;
                            default:
                                pnlBottom.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
                                break;
                        }
                        // Both button fonts are fixed bold 8.25 point fonts set here, not read
                        // from the file; only the button texts come from it.
                        btnCancel.Font = new Font("Segoe UI", 8.25F, FontStyle.Bold);
                        btnCancel.Text = child.ChildNodes[1].Attributes["Text"].Value.ToString();
                        btnSave.Font = new Font("Segoe UI", 8.25F, FontStyle.Bold);
                        btnSave.Text = child.ChildNodes[2].Attributes["Text"].Value.ToString();
                    }
                    catch (Exception ex) { m_objLogFile.LogError("ExportOptionView", "ReadFooterPropertiesFromXml", ex.Message); m_objLogFile.LogError("ExportOptionView", "ReadFooterPropertiesFromXml", ex.StackTrace); }
                }
            }
        }

        /// <summary>
        /// Closes the dialog without writing anything to the file. It first resets
        /// Settings.ExportModuleState.IsLogEnabled and
        /// Settings.GeneralSettings.m_UseImpersonationO365, both of which Save_Settings checks, so
        /// a later dialog starts with them off.
        /// </summary>
        private void Cancel_Settings(object sender, EventArgs e)
        {
            if (Settings.ExportModuleState.IsLogEnabled)
                Settings.ExportModuleState.IsLogEnabled = false;
            Settings.GeneralSettings.m_UseImpersonationO365 = false;
            base.Dispose();
            this.Close();
            // Requests a full garbage collection after the form has been closed.
            GC.Collect();
        }

        /// <summary>
        /// Validates, then saves. Every rejection shows the same invalid-settings alert and
        /// returns, leaving the form open and nothing written; only a run that passes all checks
        /// calls saveAllTabSettings, shows the success alert and closes the form.
        /// </summary>
        private void Save_Settings(object sender, EventArgs e)
        {
            // The per-control checks run only when tabList holds one of these three names. A type
            // whose tabs hold only, say, categories filtering skips this block, and its
            // CategoryControl flag is then not checked.
            if (this.tabList.Contains("LiveExchangeControl") || this.tabList.Contains("DateFilterControl") 
                || this.tabList.Contains("PDFExportControl"))
            {
                Dictionary<string, Object> tempControlList = new Dictionary<string, Object>();
                foreach (string exptype in m_lstExportType)
                {
                    object tempControl = null;
                    // TryGetValue sets the list to null when the type has no entry, and the
                    // ContainsKey call below then throws, so every type in m_lstExportType needs
                    // an entry when this loop runs.
                    dstTabWithControls.TryGetValue(exptype, out tempControlList);
                    if (tempControlList.ContainsKey("LiveExchangeControl"))
                    {
                        tempControlList.TryGetValue("LiveExchangeControl", out tempControl);
                        if (tempControl != null)
                        {
                            LiveExchange sysGrpExchLoginControl = (LiveExchange)tempControl;
                            // With admin credentials in use, name and password are required, and a
                            // visible version error with any text other than its one configuration
                            // message blocks saving.
                            if (sysGrpExchLoginControl.UseAdminCredentialCheck.Checked)
                            {
                                if (string.IsNullOrEmpty(sysGrpExchLoginControl.AdminNameBox.Text) || string.IsNullOrEmpty(sysGrpExchLoginControl.AdminPassBox.Text)
                                    || (sysGrpExchLoginControl.ServerVersionError.Visible && sysGrpExchLoginControl.ServerVersionError.Text != "Outlook needs to be configured with Exchange server."))
                                {
                                    SysUtil.ShowAlert("PrinoVex ",
                                        Settings.ExportModuleState.ModuleName,
                                        "Some settings are invalid, please check the settings and try again.",
                                        GalneVan.Tools.Choice.OK,
                                        GalneVan.Tools.IconType.Error);
                                    return;
                                }
                                // An error text of "Invalid server version." that is still hidden
                                // while index 0 of the version box is selected is made visible
                                // here and blocks saving.
                                if (!sysGrpExchLoginControl.ServerVersionError.Visible
                                    && sysGrpExchLoginControl.ServerVersionError.Text == "Invalid server version."
                                    && sysGrpExchLoginControl.ExchangeVersionBox.SelectedIndex == 0)
                                {
                                    sysGrpExchLoginControl.ServerVersionError.Visible = true;
                                    SysUtil.ShowAlert("PrinoVex ",
                                        Settings.ExportModuleState.ModuleName,
                                        "Some settings are invalid, please check the settings and try again.",
                                        GalneVan.Tools.Choice.OK,
                                        GalneVan.Tools.IconType.Error);
                                    return;
                                }
                                // The global credentials object is created on demand and given the
                                // typed admin name and password before the IP check below, so a
                                // rejection for missing IPs still leaves these credentials in
                                // Settings.
                                if (Settings.GeneralSettings.m_objExchangeUserCredentials == null)
                                {
                                    Settings.GeneralSettings.m_objExchangeUserCredentials = new ExchangeUserCredentials();
                                }
                                //Store Exchange Credentails
                                Settings.GeneralSettings.m_objExchangeUserCredentials.UserAdmin = new Credentials(sysGrpExchLoginControl.AdminNameBox.Text, sysGrpExchLoginControl.AdminPassBox.Text);
                                Settings.GeneralSettings.m_objExchangeUserCredentials.UseImpersonation = true;
                                // Both IP boxes are also required when admin credentials are used.
                                if (string.IsNullOrEmpty(sysGrpExchLoginControl.ActDirIpBox.Text)
                                    || string.IsNullOrEmpty(sysGrpExchLoginControl.ServerIpBox.Text))
                                {
                                    SysUtil.ShowAlert("PrinoVex ",
                                        Settings.ExportModuleState.ModuleName,
                                        "Some settings are invalid, please check the settings and try again.",
                                        GalneVan.Tools.Choice.OK,
                                        GalneVan.Tools.IconType.Error);
                                    return;
                                }
                            }
                            else
                            {
                                // Without admin credentials both IPs are still required. A new
                                // credentials object then replaces any earlier one, with
                                // impersonation off and no admin user set.
                                if (!string.IsNullOrEmpty(sysGrpExchLoginControl.ActDirIpBox.Text)
                                    && !string.IsNullOrEmpty(sysGrpExchLoginControl.ServerIpBox.Text))
                                {
                                    Settings.GeneralSettings.m_objExchangeUserCredentials = new ExchangeUserCredentials();
                                    Settings.GeneralSettings.m_objExchangeUserCredentials.UseImpersonation = false;
                                }
                                else
                                {
                                    SysUtil.ShowAlert("PrinoVex ",
                                        Settings.ExportModuleState.ModuleName,
                                        "Some settings are invalid, please check the settings and try again.",
                                        GalneVan.Tools.Choice.OK,
                                        GalneVan.Tools.IconType.Error);
                                    return;
                                }
                            }
                        }
                    }
                    // Only date filter controls that were actually created are checked; a recorded
                    // name with no control passes.
                    if (tempControlList.ContainsKey("DateFilterControl"))
                    {
                        tempControlList.TryGetValue("DateFilterControl", out tempControl);
                        if (tempControl != null)
                        {
                            DateFilterControl sysTempGrp_FilterByDate = (DateFilterControl)tempControl;
                            if (sysTempGrp_FilterByDate.m_bInvalidSettings)
                            {
                                SysUtil.ShowAlert("PrinoVex ",
                                    Settings.ExportModuleState.ModuleName,
                                    "Some settings are invalid, please check the settings and try again.",
                                    GalneVan.Tools.Choice.OK,
                                    GalneVan.Tools.IconType.Error);
                                return;
                            }
                        }
                    }
                    if (tempControlList.ContainsKey("CategoriesFilterControl"))
                    {
                        tempControlList.TryGetValue("CategoriesFilterControl", out tempControl);
                        if (tempControl != null)
                        {
                            CategoryControl sysTempGrp_FilterByCategories = (CategoryControl)tempControl;
                            if (sysTempGrp_FilterByCategories.m_bInvalidSettings)
                            {
                                SysUtil.ShowAlert("PrinoVex ",
                                    Settings.ExportModuleState.ModuleName,
                                    "Some settings are invalid, please check the settings and try again.",
                                    GalneVan.Tools.Choice.OK,
                                    GalneVan.Tools.IconType.Error);
                                return;
                            }
                        }
                    }
                }
                // && binds tighter than ||, so this rejects when the type is EXCHANGE with export
                // enabled, or whenever IsLogEnabled is set, whatever the type. For example a PDF
                // type with IsLogEnabled true is rejected here.
                if (m_lstExportType.Contains("EXCHANGE") && Settings.ExportModuleState.IsExportEnabled ||
                    Settings.ExportModuleState.IsLogEnabled)
                {
                    SysUtil.ShowAlert("PrinoVex ",
                        Settings.ExportModuleState.ModuleName,
                        "Some settings are invalid, please check the settings and try again.",
                        GalneVan.Tools.Choice.OK,
                        GalneVan.Tools.IconType.Error);
                    return;
                }
            }
            // These checks run whether or not the per-control block above ran.
            if (m_lstExportType.Contains("EXCHANGE"))
            {
                if (Settings.ExportModuleState.IsExportEnabled)
                {
                    SysUtil.ShowAlert("PrinoVex ",
                        Settings.ExportModuleState.ModuleName,
                        "Some settings are invalid, please check the settings and try again.",
                        GalneVan.Tools.Choice.OK,
                        GalneVan.Tools.IconType.Error);
                    return;
                }
                // Exchange impersonation needs an admin user in the stored credentials, which the
                // block above fills when the admin box is checked.
                if (Settings.GeneralSettings.m_useImpersonationExch)
                {
                    if (Settings.GeneralSettings.m_objExchangeUserCredentials == null ||
                        Settings.GeneralSettings.m_objExchangeUserCredentials.UserAdmin == null)
                    {
                        SysUtil.ShowAlert("PrinoVex ",
                            Settings.ExportModuleState.ModuleName,
                            "Some settings are invalid, please check the settings and try again.",
                            GalneVan.Tools.Choice.OK,
                            GalneVan.Tools.IconType.Error);
                        return;
                    }
                }
            }
            else if (m_lstExportType.Contains("Office365"))
            {
                // Runs only when an impersonation control name was recorded and the shared Office
                // 365 impersonation flag is on. The control's name and password must be filled and
                // Settings.GeneralSettings.m_bIsvalidAdminCredentials must already be true; this
                // method reads that flag but never sets it.
                if (tabList.Contains("UserImpersonationControl") && Settings.GeneralSettings.m_UseImpersonationO365)
                {
                    Dictionary<string, Object> tempControlList = new Dictionary<string, Object>();
                    foreach (string exptype in m_lstExportType)
                    {
                        object tempControl = null;
                        // As above, a type without an entry leaves the list null and the next line
                        // throws.
                        dstTabWithControls.TryGetValue(exptype, out tempControlList);
                        tempControlList.TryGetValue("UserImpersonationControl", out tempControl);
                        if (tempControl != null)
                        {
                            O365ImpersonationControl o365ImpersonationControl = (O365ImpersonationControl)tempControl;
                            if (string.IsNullOrEmpty(o365ImpersonationControl.sysTxtAdminName.Text) ||
                               string.IsNullOrEmpty(o365ImpersonationControl.sysTxtAdminPass.Text))
                            {
                                SysUtil.ShowAlert("PrinoVex ",
                                    Settings.ExportModuleState.ModuleName,
                                    "Some settings are invalid, please check the settings and try again.",
                                    GalneVan.Tools.Choice.OK,
                                    GalneVan.Tools.IconType.Error);
                                return;
                            }
                            if (Settings.GeneralSettings.m_bIsvalidAdminCredentials)
                            {
                                if(Settings.GeneralSettings.m_objO365UserCredentials == null)
                                {
                                    Settings.GeneralSettings.m_objO365UserCredentials = new ExchangeUserCredentials();
                                }
                                // Stores the typed Office 365 admin name and password, creating
                                // the credentials holder if needed.
                                Settings.GeneralSettings.m_objO365UserCredentials.UserAdmin = new Credentials(
                                    o365ImpersonationControl.sysTxtAdminName.Text, o365ImpersonationControl.sysTxtAdminPass.Text);
                            }
                            else
                            {
                                SysUtil.ShowAlert("PrinoVex ",
                                    Settings.ExportModuleState.ModuleName,
                                    "Some settings are invalid, please check the settings and try again.",
                                    GalneVan.Tools.Choice.OK,
                                    GalneVan.Tools.IconType.Error);
                                return;
                            }
                        }
                    }
                }
                // Rejects when impersonation is on without valid admin credentials even if the
                // control loop above did not run, for example when no UserImpersonationControl
                // name was recorded.
                if (m_lstExportType.Contains("Office365")
                    && !Settings.GeneralSettings.m_bIsvalidAdminCredentials && Settings.GeneralSettings.m_UseImpersonationO365)
                {
                    SysUtil.ShowAlert("PrinoVex ",
                        Settings.ExportModuleState.ModuleName,
                        "Some settings are invalid, please check the settings and try again.",
                        GalneVan.Tools.Choice.OK,
                        GalneVan.Tools.IconType.Error);
                    return;
                }
            }
            // Writes every registered control to the document. Failures inside individual savers
            // are logged there and do not stop the success alert.
            saveAllTabSettings();
            SysUtil.ShowAlert("PrinoVex ",
            Settings.ExportModuleState.ModuleName,
            "Settings saved successfully.",
            GalneVan.Tools.Choice.OK,
            GalneVan.Tools.IconType.Success);
            this.Close();
        }

        /// <summary>
        /// Selects the first page whose name equals id, compared ordinally; page names come from
        /// the definitions' name attribute in AddNewTab. If none matches, the selection is left
        /// unchanged, and a null id throws as soon as one page exists.
        /// </summary>
        internal void SelectTabByName(string id)
        {
            for (int index = 0; index < exportTabControl.TabPages.Count; index++)
            {
                if (id.Equals(exportTabControl.TabPages[index].Name))
                {
                    exportTabControl.SelectedTab = exportTabControl.TabPages[index];
                    exportTabControl.TabPages[index].BringToFront();
                    int count = exportTabControl.TabPages[index].Size.Width;
                    break;
                }
            }
        }

        /// <summary>
        /// Lets the borderless form be dragged. On a left press it releases the mouse capture and
        /// sends WM_NCLBUTTONDOWN with HT_CAPTION, so the window moves as if its title bar were
        /// pressed; other buttons are ignored.
        /// </summary>
        private void FormMove(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                ReleaseCapture();
                SendMessage(this.Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
            }
        }


        /// <summary>
        /// The title panel covers the top row, so its presses are forwarded to FormMove to make it
        /// the drag handle.
        /// </summary>
        private void pnlTitle_MouseDown(object sender, MouseEventArgs e)
        {
            FormMove(sender, e);
        }
        #endregion


      
        #region Windows Form Designer generated code
        /// <summary>
        /// Disposes the component container when there is one, then lets Form release its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Stays null because InitializeComponent creates no container, so Dispose skips it.
        /// </summary>
        private IContainer components = null;
        private GalneVan.Tools.SysTableLayout.SysTableLayoutPanel sysTblPnlExportSettings;
        private GalneVan.Tools.SysPanel.SysPanel pnlTitle;
        private GalneVan.Tools.SysPanel.SysPanel pnlBottom;
        private GalneVan.Tools.SysPictureBox.SysPictureBox sysTitleIcon;
        private GalneVan.Tools.SysButton.SysButton btnCancel;
        private GalneVan.Tools.SysButton.SysButton btnSave;
        private GalneVan.Tools.SysPanel.SysPanel sysPanel1;
        private System.Windows.Forms.TabPage tabPSTSettings;
        private System.Windows.Forms.TabPage tabPDFSettings;
        private GalneVan.Tools.SysGroupBox.SysGroupBox exchangeGroup;
        private GalneVan.Tools.SysGroupBox.SysGroupBox sysGrpBHDateformat_PDF;
        private GalneVan.Tools.SysTableLayout.SysTableLayoutPanel sysTblPnlPDF;
        private GalneVan.Tools.SysTableLayout.SysTableLayoutPanel sysTblPnlPSTSettings;
        private System.Windows.Forms.TabPage tabMsgSettings;
        private GalneVan.Tools.SysTableLayout.SysTableLayoutPanel sysTblPanelMSGSettings;
        private GalneVan.Tools.SysLabel.SysLabel sysLblTitle;
        /// <summary>
        /// The tab control that SetTabsVisibility fills with the generated pages.
        /// </summary>
        private ExportModule.UserControls.FlatTabControl exportTabControl;

        /// <summary>
        /// Builds the fixed frame: a borderless 758 by 500 form, not shown in the taskbar and
        /// centered on its parent, holding a three-row table with a 30-high title bar, a filling
        /// middle panel with exportTabControl, and a 30-high footer with Save and Cancel. Save is
        /// wired to Save_Settings, Cancel to Cancel_Settings, and presses on the form and the title
        /// panel to the drag handler.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportSettings));
            this.sysTblPnlExportSettings = new GalneVan.Tools.SysTableLayout.SysTableLayoutPanel();
            this.pnlTitle = new GalneVan.Tools.SysPanel.SysPanel();
            this.sysLblTitle = new GalneVan.Tools.SysLabel.SysLabel();
            this.sysTitleIcon = new GalneVan.Tools.SysPictureBox.SysPictureBox();
            this.pnlBottom = new GalneVan.Tools.SysPanel.SysPanel();
            this.btnSave = new GalneVan.Tools.SysButton.SysButton();
            this.btnCancel = new GalneVan.Tools.SysButton.SysButton();
            this.sysPanel1 = new GalneVan.Tools.SysPanel.SysPanel();
            this.exportTabControl = new ExportModule.UserControls.FlatTabControl();
            this.tabPSTSettings = new System.Windows.Forms.TabPage();
            this.sysTblPnlPSTSettings = new GalneVan.Tools.SysTableLayout.SysTableLayoutPanel();
            this.tabPDFSettings = new System.Windows.Forms.TabPage();
            this.sysTblPnlPDF = new GalneVan.Tools.SysTableLayout.SysTableLayoutPanel();
            this.tabMsgSettings = new System.Windows.Forms.TabPage();
            this.sysTblPanelMSGSettings = new GalneVan.Tools.SysTableLayout.SysTableLayoutPanel();
            this.sysTblPnlExportSettings.SuspendLayout();
            this.pnlTitle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sysTitleIcon)).BeginInit();
            this.pnlBottom.SuspendLayout();
            this.sysPanel1.SuspendLayout();
            this.tabMsgSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // sysTblPnlExportSettings
            // 
            this.sysTblPnlExportSettings.ColumnCount = 1;
            this.sysTblPnlExportSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.sysTblPnlExportSettings.Controls.Add(this.pnlTitle, 0, 0);
            this.sysTblPnlExportSettings.Controls.Add(this.pnlBottom, 0, 2);
            this.sysTblPnlExportSettings.Controls.Add(this.sysPanel1, 0, 1);
            this.sysTblPnlExportSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysTblPnlExportSettings.Location = new System.Drawing.Point(0, 0);
            this.sysTblPnlExportSettings.Margin = new System.Windows.Forms.Padding(0);
            this.sysTblPnlExportSettings.Name = "sysTblPnlExportSettings";
            this.sysTblPnlExportSettings.RowCount = 3;
            this.sysTblPnlExportSettings.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.sysTblPnlExportSettings.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.sysTblPnlExportSettings.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.sysTblPnlExportSettings.Size = new System.Drawing.Size(758, 500);
            this.sysTblPnlExportSettings.TabIndex = 0;
            // 
            // pnlTitle
            // 
            this.pnlTitle.BackColor = System.Drawing.Color.Transparent;
            this.pnlTitle.Controls.Add(this.sysLblTitle);
            this.pnlTitle.Controls.Add(this.sysTitleIcon);
            this.pnlTitle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlTitle.DoubleBuffer = false;
            this.pnlTitle.IsCurledEdge = false;
            this.pnlTitle.Location = new System.Drawing.Point(0, 0);
            this.pnlTitle.Margin = new System.Windows.Forms.Padding(0);
            this.pnlTitle.Movable = false;
            this.pnlTitle.Name = "sysPanel_Title";
            this.pnlTitle.PanelBorderColor = GalneVan.Tools.SysPanel.SysPanel.MyEnum.Transparent;
            this.pnlTitle.Size = new System.Drawing.Size(758, 30);
            this.pnlTitle.TabIndex = 1;
            this.pnlTitle.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pnlTitle_MouseDown);
            // 
            // sysLblTitle
            // 
            this.sysLblTitle.AutoSize = true;
            this.sysLblTitle.BackColor = System.Drawing.Color.Transparent;
            this.sysLblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.sysLblTitle.Location = new System.Drawing.Point(35, 8);
            this.sysLblTitle.Movable = false;
            this.sysLblTitle.Name = "sysLblTitle";
            this.sysLblTitle.Size = new System.Drawing.Size(63, 13);
            this.sysLblTitle.TabIndex = 2;
            this.sysLblTitle.Text = "sysLabel1";
            // 
            // sysTitleIcon
            // 
            this.sysTitleIcon.BackColor = System.Drawing.Color.Transparent;
            this.sysTitleIcon.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.sysTitleIcon.Image = ((System.Drawing.Image)(resources.GetObject("sysTitleIcon.Image")));
            this.sysTitleIcon.Location = new System.Drawing.Point(9, 7);
            this.sysTitleIcon.Name = "sysTitleIcon";
            this.sysTitleIcon.Size = new System.Drawing.Size(15, 15);
            this.sysTitleIcon.TabIndex = 1;
            this.sysTitleIcon.TabStop = false;
            // 
            // pnlBottom
            // 
            this.pnlBottom.Controls.Add(this.btnSave);
            this.pnlBottom.Controls.Add(this.btnCancel);
            this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlBottom.DoubleBuffer = false;
            this.pnlBottom.IsCurledEdge = false;
            this.pnlBottom.Location = new System.Drawing.Point(0, 470);
            this.pnlBottom.Margin = new System.Windows.Forms.Padding(0);
            this.pnlBottom.Movable = false;
            this.pnlBottom.Name = "sysPanel_Bottom";
            this.pnlBottom.PanelBorderColor = GalneVan.Tools.SysPanel.SysPanel.MyEnum.Transparent;
            this.pnlBottom.Size = new System.Drawing.Size(758, 30);
            this.pnlBottom.TabIndex = 2;
            // 
            // btnSave
            // 
            this.btnSave.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSave.Location = new System.Drawing.Point(555, 3);
            this.btnSave.Name = "sysBtnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 1;
            this.btnSave.Text = "sysBtnSave";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.Save_Settings);
            // 
            // btnCancel
            // 
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancel.Location = new System.Drawing.Point(638, 3);
            this.btnCancel.Name = "sysBtnCancle";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 0;
            this.btnCancel.Text = "sysBtnCancle";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.Cancel_Settings);
            // 
            // sysPanel1
            // 
            this.sysPanel1.BackColor = System.Drawing.Color.Snow;
            this.sysPanel1.Controls.Add(this.exportTabControl);
            this.sysPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysPanel1.DoubleBuffer = false;
            this.sysPanel1.IsCurledEdge = false;
            this.sysPanel1.Location = new System.Drawing.Point(0, 30);
            this.sysPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.sysPanel1.Movable = false;
            this.sysPanel1.Name = "sysPanel1";
            this.sysPanel1.PanelBorderColor = GalneVan.Tools.SysPanel.SysPanel.MyEnum.Transparent;
            this.sysPanel1.Size = new System.Drawing.Size(758, 440);
            this.sysPanel1.TabIndex = 3;
            // 
            // exportTabControl
            // 
            this.exportTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.exportTabControl.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
            this.exportTabControl.Location = new System.Drawing.Point(0, 0);
            this.exportTabControl.Margin = new System.Windows.Forms.Padding(0);
            this.exportTabControl.myBackColor = System.Drawing.Color.White;
            this.exportTabControl.Name = "exportTabControl";
            this.exportTabControl.Padding = new System.Drawing.Point(0, 0);
            this.exportTabControl.SelectedIndex = 0;
            this.exportTabControl.ShowToolTips = true;
            this.exportTabControl.Size = new System.Drawing.Size(758, 440);
            this.exportTabControl.TabIndex = 0;
            this.exportTabControl.TabPagesStyle = ExportModule.UserControls.TabPageStyle.Flat;
            // 
            // tabPSTSettings
            // 
            this.tabPSTSettings.BackColor = System.Drawing.Color.Transparent;
            this.tabPSTSettings.ImeMode = System.Windows.Forms.ImeMode.On;
            this.tabPSTSettings.Location = new System.Drawing.Point(4, 22);
            this.tabPSTSettings.Name = "tabPSTSettings";
            this.tabPSTSettings.Padding = new System.Windows.Forms.Padding(3);
            this.tabPSTSettings.Size = new System.Drawing.Size(729, 426);
            this.tabPSTSettings.TabIndex = 1;
            this.tabPSTSettings.Text = "Export Settings";
            // 
            // sysTblPnlPSTSettings
            // 
            this.sysTblPnlPSTSettings.ColumnCount = 1;
            this.sysTblPnlPSTSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.sysTblPnlPSTSettings.Location = new System.Drawing.Point(6, 15);
            this.sysTblPnlPSTSettings.Name = "sysTblPnlPSTSettings";
            this.sysTblPnlPSTSettings.RowCount = 1;
            this.sysTblPnlPSTSettings.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.sysTblPnlPSTSettings.Size = new System.Drawing.Size(711, 399);
            this.sysTblPnlPSTSettings.TabIndex = 0;
            // 
            // tabPDFSettings
            // 
            this.tabPDFSettings.BackColor = System.Drawing.Color.Transparent;
            this.tabPDFSettings.Location = new System.Drawing.Point(4, 22);
            this.tabPDFSettings.Name = "tabPDFSettings";
            this.tabPDFSettings.Padding = new System.Windows.Forms.Padding(3);
            this.tabPDFSettings.Size = new System.Drawing.Size(729, 426);
            this.tabPDFSettings.TabIndex = 2;
            this.tabPDFSettings.Text = "PDF Settings";
            // 
            // sysTblPnlPDF
            // 
            this.sysTblPnlPDF.ColumnCount = 1;
            this.sysTblPnlPDF.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.sysTblPnlPDF.Location = new System.Drawing.Point(6, 19);
            this.sysTblPnlPDF.Margin = new System.Windows.Forms.Padding(0);
            this.sysTblPnlPDF.Name = "sysTblPnlPDF";
            this.sysTblPnlPDF.RowCount = 3;
            this.sysTblPnlPDF.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.sysTblPnlPDF.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.sysTblPnlPDF.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.sysTblPnlPDF.Size = new System.Drawing.Size(705, 392);
            this.sysTblPnlPDF.TabIndex = 0;
            // 
            // tabMsgSettings
            // 
            this.tabMsgSettings.BackColor = System.Drawing.Color.White;
            this.tabMsgSettings.Controls.Add(this.sysTblPanelMSGSettings);
            this.tabMsgSettings.Location = new System.Drawing.Point(4, 22);
            this.tabMsgSettings.Name = "tabMsgSettings";
            this.tabMsgSettings.Padding = new System.Windows.Forms.Padding(3);
            this.tabMsgSettings.Size = new System.Drawing.Size(729, 426);
            this.tabMsgSettings.TabIndex = 3;
            this.tabMsgSettings.Text = "tabPage1";
            // 
            // sysTblPanelMSGSettings
            // 
            this.sysTblPanelMSGSettings.ColumnCount = 1;
            this.sysTblPanelMSGSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.sysTblPanelMSGSettings.Location = new System.Drawing.Point(6, 6);
            this.sysTblPanelMSGSettings.Name = "sysTblPanelMSGSettings";
            this.sysTblPanelMSGSettings.RowCount = 2;
            this.sysTblPanelMSGSettings.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.sysTblPanelMSGSettings.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.sysTblPanelMSGSettings.Size = new System.Drawing.Size(717, 414);
            this.sysTblPanelMSGSettings.TabIndex = 0;
            // 
            // ExportSettings
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(758, 500);
            this.Controls.Add(this.sysTblPnlExportSettings);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ExportSettings";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "ExportSettings";
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.FormMove);
            this.sysTblPnlExportSettings.ResumeLayout(false);
            this.pnlTitle.ResumeLayout(false);
            this.pnlTitle.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sysTitleIcon)).EndInit();
            this.pnlBottom.ResumeLayout(false);
            this.sysPanel1.ResumeLayout(false);
            this.tabMsgSettings.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region Write Values To XML

        /// <summary>
        /// Saves the all tab settings.
        /// </summary>
        private void saveAllTabSettings()
        {
            // For each export type it takes the controls dictionary built by SetTabsVisibility and
            // calls the saver matching each key. Each saver writes the whole document to disk
            // itself, so a tab with four controls writes the file four times, and keys that no
            // case lists are ignored.
            Dictionary<string, Object> tempControlList = new Dictionary<string, Object>();
            // One try spans every type: a type missing from dstTabWithControls leaves the list
            // null, the Count check throws, and the types after it are not saved. The savers catch
            // their own errors, so one failing saver does not stop the others.
            try
            {
                foreach (string exptype in m_lstExportType)
                {
                    dstTabWithControls.TryGetValue(exptype, out tempControlList);
                    if (tempControlList.Count > 0)
                    {
                        foreach (string key in tempControlList.Keys)
                        {
                            switch (key)
                            {
                                case "PaperMargin":
                                    SavePaperMarginControlValueToXml(tempControlList, exptype);
                                    break;
                                case "PaperPreference":
                                    SavePaperPreferenceValueToXml(tempControlList, exptype);
                                    break;
                                case "LiveExchangeControl":
                                    // The login settings are written only when
                                    // Settings.ExportModuleState.IsExportEnabled is false.
                                    if (!Settings.ExportModuleState.IsExportEnabled)
                                        SaveLiveExchangeControlValueToXml(tempControlList, exptype);
                                    break;
                                case "SplitPSTControl":
                                    SaveSplitPSTControlValueToXml(tempControlList, exptype);
                                    break;
                                case "NamingConvention":
                                    SaveNamingConventionControlValueToXml(tempControlList, exptype);
                                    break;
                                case "DateFilterControl":
                                    SaveDateFilterControlValueToXml(tempControlList, exptype);
                                    break;
                                case "CategoriesFilterControl":
                                    SaveCategoryControlValueToXml(tempControlList, exptype);
                                    break;
                                // A BatesNumberFormat entry runs both savers;
                                // SaveDateStampControlValueToXml writes only when a DateStamp
                                // entry is also present in the dictionary.
                                case "BatesNumberFormat":
                                    SaveBatesNumberControlValueToXml(tempControlList, exptype);
                                    SaveDateStampControlValueToXml(tempControlList, exptype);
                                    break;
                                case "DateStamp":
                                    SaveDateStampControlValueToXml(tempControlList, exptype);
                                    break;
                                case "InternetMessageHeader":
                                    SaveInternetMessageHeaderValueToXml(tempControlList, exptype);
                                    break;
                                case "UserImpersonationControl":
                                    SaveUserImpersonationValuestoXml(tempControlList, exptype);
                                    break;
                                case "Office365Control":
                                    SaveLiveExchangeControlsValueToXml(tempControlList, exptype);
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("ExportOptionView", "saveAllTabSettings", ex.Message);
            }
        }
        
        /// <summary>
        /// Writes the Office 365 impersonation choice under the first element named by the type
        /// plus SettingsKey. When the box is checked it refreshes
        /// Settings.GeneralSettings.m_objO365UserCredentials from the typed name and password,
        /// finds the UserImpersonationControl child, sets its value to "True" and fills its
        /// children: names containing "Email" get the admin name, all others the value
        /// EnryptTextWithKey returns for the password.
        /// </summary>
        private void SaveUserImpersonationValuestoXml(Dictionary<string, Object> p_dictObjValue, string f_TempExportType)
        {
            object ctrlObject = new object();
            bool isSuccess = false;
            FileProtection fileProtection = new FileProtection();
            try
            {
                p_dictObjValue.TryGetValue("UserImpersonationControl", out ctrlObject);
                if (ctrlObject != null)
                {
                    GrpO365Impersonation = (O365ImpersonationControl)ctrlObject;
                    xNodelist = m_ReadXmlDoc.GetElementsByTagName(f_TempExportType + Settings.ExportConfigKeys.SettingsKey);
                    XmlNode settingsNode = xNodelist[0];
                    // When the box is unchecked the loop writes "False" to the first child and
                    // stops, so that child is expected to be the UserImpersonationControl entry.
                    foreach (XmlNode child in settingsNode.ChildNodes)
                    {
                        if (GrpO365Impersonation.sysChkUseImpersonation.Checked)
                        {
                            // Runs for each child visited before the match, creating a new
                            // credentials object each time with the same values.
                            Settings.GeneralSettings.m_objO365UserCredentials = new ExchangeUserCredentials();
                            Settings.GeneralSettings.m_objO365UserCredentials.UserAdmin = new Credentials(GrpO365Impersonation.sysTxtAdminName.Text, GrpO365Impersonation.sysTxtAdminPass.Text);
                            if (child.Attributes[Settings.ExportConfigKeys.NameKey].Value != "UserImpersonationControl")
                            {
                                continue;
                            }
                            child.Attributes[Settings.ExportConfigKeys.ValueKey].Value = GrpO365Impersonation.sysChkUseImpersonation.Checked.ToString();
                            foreach (XmlNode control in child.ChildNodes)
                            {
                                if (control.Attributes[Settings.ExportConfigKeys.NameKey].Value.Contains("Email"))
                                {
                                    control.Attributes[Settings.ExportConfigKeys.ValueKey].Value = GrpO365Impersonation.sysTxtAdminName.Text;
                                }
                                else
                                {
                                    string encPass = fileProtection.EnryptTextWithKey(GrpO365Impersonation.sysTxtAdminPass.Text);
                                    control.Attributes[Settings.ExportConfigKeys.ValueKey].Value = encPass;
                                }

                            }
                            break;
                        }
                        child.Attributes[Settings.ExportConfigKeys.ValueKey].Value = GrpO365Impersonation.sysChkUseImpersonation.Checked.ToString();
                        break;
                    }
                    // Written even when no matching child was found, in which case the document
                    // goes to disk unchanged.
                    m_ReadXmlDoc.Save(Settings.ExportConfigKeys.ExportSettingsFilePath);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("ExportOptionView", "SaveUserImpersonationValuestoXml", ex.Message);
            }
        }

        /// <summary>
        /// Copies the InternetMessageHeader check box state into the matching child's value and
        /// saves. The document is written only when a matching child is found.
        /// </summary>
        private void SaveInternetMessageHeaderValueToXml(Dictionary<string, Object> p_dictObjValue, string f_TempExportType)
        {
            object ctrlObject = new object();
            bool isSuccess = false;
            try
            {
                p_dictObjValue.TryGetValue("InternetMessageHeader", out ctrlObject);
                if (ctrlObject != null)
                {
                    // When the key is absent the field keeps its earlier value; if it was never
                    // set, the Checked read below throws and the catch logs it.
                    InternetMessageHeaderCtrl = (SysCheckBox)ctrlObject;
                }
                // PDF and PRINT are redirected to their Advance settings element, so PDF reads
                // PDFAdvance plus SettingsKey; other types use their own name.
                if (f_TempExportType == "PDF" || f_TempExportType == "PRINT")
                    f_TempExportType += "Advance";
                xNodelist = m_ReadXmlDoc.GetElementsByTagName(f_TempExportType + Settings.ExportConfigKeys.SettingsKey);
                XmlNode settingsNode = xNodelist[0];
                foreach (XmlNode child in settingsNode.ChildNodes)
                {
                    if (child.Attributes[Settings.ExportConfigKeys.NameKey].Value.ToString() == "InternetMessageHeader")
                    {
                        child.Attributes[Settings.ExportConfigKeys.ValueKey].Value = InternetMessageHeaderCtrl.Checked.ToString();
                        m_ReadXmlDoc.Save(Settings.ExportConfigKeys.ExportSettingsFilePath);
                        isSuccess = true;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("ExportOptionView", "SaveInternetMessageHeaderValueToXml", ex.Message);
            }
        }

        /// <summary>
        /// Writes the date stamp position text to child 0, the format text to child 1 and the check
        /// box state to the DateStamp node's value, with PDF and PRINT mapped to their Advance
        /// element. The document is saved after the loop whether or not the node was found, but
        /// only when a DateStamp entry exists in the dictionary.
        /// </summary>
        private void SaveDateStampControlValueToXml(Dictionary<string, Object> p_dictObjValue, string f_TempExportType)
        {
            object m_objDateStampControl = new object();
            bool isSuccess = false;
            try
            {
                p_dictObjValue.TryGetValue("DateStamp", out m_objDateStampControl);
                if (m_objDateStampControl != null)
                {
                    m_sysGrpDateStampControl = (DateStampControl)m_objDateStampControl;
                    if (f_TempExportType == "PDF" || f_TempExportType == "PRINT")
                        f_TempExportType += "Advance";
                    xNodelist = m_ReadXmlDoc.GetElementsByTagName(f_TempExportType + Settings.ExportConfigKeys.SettingsKey);
                    XmlNode settingsNode = xNodelist[0];
                    foreach (XmlNode child in settingsNode.ChildNodes)
                    {
                        if (child.Attributes[Settings.ExportConfigKeys.NameKey].Value == "DateStamp")
                        {
                            child.ChildNodes[0].Attributes[Settings.ExportConfigKeys.ValueKey].Value = m_sysGrpDateStampControl.positionComboBox.Text.ToString();
                            child.ChildNodes[1].Attributes[Settings.ExportConfigKeys.ValueKey].Value = m_sysGrpDateStampControl.formatComboBox.Text.ToString();
                            child.Attributes[Settings.ExportConfigKeys.ValueKey].Value = m_sysGrpDateStampControl.stampCheckBox.Checked.ToString();
                            break;
                        }
                    }
                    m_ReadXmlDoc.Save(Settings.ExportConfigKeys.ExportSettingsFilePath);

                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("ExportOptionView", "SaveDateFilterControlValueToXml", ex.Message);
            }
        }

        /// <summary>
        /// Writes the Bates settings to the BatesNumberFormat node by position: start number to
        /// child 0, position to child 1, increment to child 2 and the enabled state to the node's
        /// value. The same pass updates the DateStamp sibling from the Bates control's own date
        /// fields, with PDF and PRINT mapped to their Advance element.
        /// </summary>
        private void SaveBatesNumberControlValueToXml(Dictionary<string, Object> p_dictObjValue, string f_TempExportType)
        {
            object m_objBatesNumberControl = new object();
            bool isSuccess = false;
            try
            {
                p_dictObjValue.TryGetValue("BatesNumberFormat", out m_objBatesNumberControl);
                if (m_objBatesNumberControl != null)
                {
                    m_sysGrpBatesNumberControl = (BatesNumberControl)m_objBatesNumberControl;
                    if (f_TempExportType == "PDF" || f_TempExportType == "PRINT")
                        f_TempExportType += "Advance";
                    xNodelist = m_ReadXmlDoc.GetElementsByTagName(f_TempExportType + Settings.ExportConfigKeys.SettingsKey);
                    XmlNode settingsNode = xNodelist[0];
                    foreach (XmlNode child in settingsNode.ChildNodes)
                    {
                        if (child.Attributes[Settings.ExportConfigKeys.NameKey].Value == "BatesNumberFormat")
                        {
                            child.ChildNodes[0].Attributes[Settings.ExportConfigKeys.ValueKey].Value = m_sysGrpBatesNumberControl.startNumberBox.Text;
                            child.ChildNodes[1].Attributes[Settings.ExportConfigKeys.ValueKey].Value = m_sysGrpBatesNumberControl.numericPositionBox.Text.ToString();
                            child.ChildNodes[2].Attributes[Settings.ExportConfigKeys.ValueKey].Value = m_sysGrpBatesNumberControl.IncrementBy.Value.ToString();
                            child.Attributes[Settings.ExportConfigKeys.ValueKey].Value = m_sysGrpBatesNumberControl.sysChkBatesNumber.Checked.ToString();
                        }
                        else if(child.Attributes[Settings.ExportConfigKeys.NameKey].Value == "DateStamp")
                        {
                            //When Date-Time is enabled
                            //Save the values to XML
                            if (m_sysGrpBatesNumberControl.enableDateStamp.Enabled)
                                child.Attributes[Settings.ExportConfigKeys.ValueKey].Value = m_sysGrpBatesNumberControl.enableDateStamp.Checked.ToString();
                            else
                                child.Attributes[Settings.ExportConfigKeys.ValueKey].Value = "false";
                            // Position and format are written whether or not the date stamp is
                            // enabled.
                            child.ChildNodes[0].Attributes[Settings.ExportConfigKeys.ValueKey].Value = m_sysGrpBatesNumberControl.datePositionBox.Text.ToString();
                            child.ChildNodes[1].Attributes[Settings.ExportConfigKeys.ValueKey].Value = m_sysGrpBatesNumberControl.dateFormatBox.Text.ToString();
                        }
                    }
                    m_ReadXmlDoc.Save(Settings.ExportConfigKeys.ExportSettingsFilePath);

                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("ExportOptionView", "SaveDateFilterControlValueToXml", ex.Message);
            }
        }
        /// <summary>
        /// Saves the live exchange control value to XML.
        /// </summary>
        /// <param name="p_objValue">P_obj value.</param>
        private void SaveLiveExchangeControlValueToXml(Dictionary<string, Object> p_objValue, string f_TempExportType)
        {
            // Writes the Exchange login settings. EXCHANGE maps to ExchangeAdvance and Office365
            // to Office365Advance, other types keep their name. The admin check box state goes to
            // the first child of that element, and the LiveExchangeControl child's entries are
            // filled by name, while Settings.GeneralSettings.m_objExchangeUserCredentials is
            // rebuilt so the running session uses what was just saved.
            object m_objPaperMarginControl = new object();
            bool isSuccess = false;
            FileProtection fileProtection = new FileProtection();
            try
            {
                p_objValue.TryGetValue("LiveExchangeControl", out m_objPaperMarginControl);
                if (m_objPaperMarginControl != null)
                {
                    m_sysGrpExchLoginControl = (LiveExchange)m_objPaperMarginControl;
                    if (f_TempExportType == "EXCHANGE")
                        f_TempExportType = "ExchangeAdvance";
                    if (f_TempExportType == "Office365")
                        f_TempExportType = "Office365Advance";
                    xNodelist = m_ReadXmlDoc.GetElementsByTagName(f_TempExportType + Settings.ExportConfigKeys.SettingsKey);
                    XmlNode settingsNode = xNodelist[0];

                    // Assumes the first child holds the impersonation flag;
                    // GetExchangeServerSettings reads that flag from the LiveExchangeControl
                    // node's own value, so the two agree only when that node is the first child.
                    settingsNode.ChildNodes[0].Attributes[Settings.ExportConfigKeys.ValueKey].Value = m_sysGrpExchLoginControl.UseAdminCredentialCheck.Checked.ToString();

                    foreach (XmlNode child in settingsNode.ChildNodes)
                    {
                        if (child.Attributes[Settings.ExportConfigKeys.NameKey].Value.ToString() == "LiveExchangeControl")
                        {
                            // A new credentials object replaces the global one, so fields not set
                            // below, such as the version when index 0 is selected, are left at
                            // their defaults.
                            Settings.GeneralSettings.m_objExchangeUserCredentials = new ExchangeUserCredentials();
                            //Store user credentials
                            if (m_sysGrpExchLoginControl.UseAdminCredentialCheck.Checked)
                                Settings.GeneralSettings.m_objExchangeUserCredentials.UserAdmin = new Credentials(m_sysGrpExchLoginControl.AdminNameBox.Text, m_sysGrpExchLoginControl.AdminPassBox.Text);
                            if (child.HasChildNodes)
                            {
                                foreach (XmlNode control in child.ChildNodes)
                                {
                                    switch (control.Attributes[Settings.ExportConfigKeys.NameKey].Value)
                                    {
                                        case "Admin SMTP":
                                            {
                                                control.Attributes[Settings.ExportConfigKeys.ValueKey].Value = m_sysGrpExchLoginControl.AdminNameBox.Text;
                                                break;
                                            }
                                        case "Admin Password":
                                            {
                                                string encPass = fileProtection.EnryptTextWithKey(m_sysGrpExchLoginControl.AdminPassBox.Text);
                                                control.Attributes[Settings.ExportConfigKeys.ValueKey].Value = encPass;
                                                break;
                                            }
                                        case "Server IP":
                                            {
                                                // Both IPs are written only when the control reports
                                                // valid IPs; otherwise each entry is cleared to an
                                                // empty string and the global IP fields stay unset.
                                                if (m_sysGrpExchLoginControl.m_bisValidIP)
                                                {
                                                    control.Attributes[Settings.ExportConfigKeys.ValueKey].Value = m_sysGrpExchLoginControl.ServerIpBox.Text;
                                                    Settings.GeneralSettings.m_objExchangeUserCredentials.ExchangeServerIP = m_sysGrpExchLoginControl.ServerIpBox.Text;
                                                }
                                                else
                                                    control.Attributes[Settings.ExportConfigKeys.ValueKey].Value = "";
                                                break;
                                            }
                                        case "Active Directory IP":
                                            {
                                                if (m_sysGrpExchLoginControl.m_bisValidIP)
                                                {
                                                    control.Attributes[Settings.ExportConfigKeys.ValueKey].Value = m_sysGrpExchLoginControl.ActDirIpBox.Text;
                                                    Settings.GeneralSettings.m_objExchangeUserCredentials.ExchangeActDirIP = m_sysGrpExchLoginControl.ActDirIpBox.Text;
                                                }
                                                else
                                                    control.Attributes[Settings.ExportConfigKeys.ValueKey].Value = "";
                                                break;
                                            }
                                        case "Server Version":
                                            {
                                                // Index 0 counts as no choice: continue moves to the
                                                // next child node and leaves the stored version text
                                                // unchanged. Indexes 1 to 5 map to Exchange2016 down
                                                // to Exchange2003 in that order, so the combo box
                                                // items must keep that order.
                                                if (m_sysGrpExchLoginControl.ExchangeVersionBox.SelectedIndex == 0)
                                                    continue;
                                                control.Attributes[Settings.ExportConfigKeys.ValueKey].Value = m_sysGrpExchLoginControl.ExchangeVersionBox.SelectedItem.ToString();
                                                switch (m_sysGrpExchLoginControl.ExchangeVersionBox.SelectedIndex)
                                                {
                                                    case 1:
                                                        Settings.GeneralSettings.m_objExchangeUserCredentials.ExchangeVersion = ExchangeVersion.Exchange2016;
                                                        break;
                                                    case 2:
                                                        Settings.GeneralSettings.m_objExchangeUserCredentials.ExchangeVersion = ExchangeVersion.Exchange2013;
                                                        break;
                                                    case 3:
                                                        Settings.GeneralSettings.m_objExchangeUserCredentials.ExchangeVersion = ExchangeVersion.Exchange2010;
                                                        break;
                                                    case 4:
                                                        Settings.GeneralSettings.m_objExchangeUserCredentials.ExchangeVersion = ExchangeVersion.Exchange2007;
                                                        break;
                                                    case 5:
                                                        Settings.GeneralSettings.m_objExchangeUserCredentials.ExchangeVersion = ExchangeVersion.Exchange2003;
                                                        break;
                                                }
                                                break;
                                            }
                                    }
                                }
                                // These two values come from the existing global settings, not
                                // from the control, and are set only when the node has children.
                                Settings.GeneralSettings.m_objExchangeUserCredentials.SearchInSubDomain = Settings.GeneralSettings.m_boolSearchInSubdomain;
                                Settings.GeneralSettings.m_objExchangeUserCredentials.UseImpersonation = Settings.GeneralSettings.m_useImpersonationExch;
                            }
                        }
                    }
                    m_ReadXmlDoc.Save(Settings.ExportConfigKeys.ExportSettingsFilePath);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("ExportOptionView", "SaveLiveExchangeControlValueToXml", ex.Message);
            }
            finally
            {
                // Clears the working references so the next call takes its control from the
                // dictionary again.
                if (fileProtection != null)
                    fileProtection = null;
                m_sysGrpExchLoginControl = null;
                m_objPaperMarginControl = null;
            }
        }

        /// <summary>
        /// Saves the Office 365 admin login held under the Office365Control key. The first child of
        /// the Office365Advance element is set to "true", the Office365Control node's Admin SMTP
        /// and Admin Password entries get the typed name and the EnryptTextWithKey result, and
        /// Settings.GeneralSettings.m_objO365UserCredentials is rebuilt from the typed values.
        /// </summary>
        private void SaveLiveExchangeControlsValueToXml(Dictionary<string, Object> p_objValue, string f_TempExportType)
        {
            object m_objPaperMarginControl = new object();
            bool isSuccess = false;
            FileProtection fileProtection = new FileProtection();
            try
            {
                p_objValue.TryGetValue("Office365Control", out m_objPaperMarginControl);
                if (m_objPaperMarginControl != null)
                {
                    GrpO365Impersonation = (O365ImpersonationControl)m_objPaperMarginControl;
                    if (f_TempExportType == "Office365")
                        f_TempExportType = "Office365Advance";
                    xNodelist = m_ReadXmlDoc.GetElementsByTagName(f_TempExportType + Settings.ExportConfigKeys.SettingsKey);
                    XmlNode settingsNode = xNodelist[0];
                    // A fixed "true" is written here rather than a check box state.
                    settingsNode.ChildNodes[0].Attributes[Settings.ExportConfigKeys.ValueKey].Value = "true";
                    foreach (XmlNode child in settingsNode.ChildNodes)
                    {
                        if (child.Attributes[Settings.ExportConfigKeys.NameKey].Value.ToString() == "Office365Control")
                        {
                            Settings.GeneralSettings.m_objO365UserCredentials = new ExchangeUserCredentials();
                            Settings.GeneralSettings.m_objO365UserCredentials.UserAdmin = new Credentials(GrpO365Impersonation.sysTxtAdminName.Text, GrpO365Impersonation.sysTxtAdminPass.Text);
                            if (child.HasChildNodes)
                            {
                                foreach (XmlNode control in child.ChildNodes)
                                {
                                    switch (control.Attributes[Settings.ExportConfigKeys.NameKey].Value)
                                    {
                                        case "Admin SMTP":
                                            {
                                                control.Attributes[Settings.ExportConfigKeys.ValueKey].Value = GrpO365Impersonation.sysTxtAdminName.Text;
                                                break;
                                            }
                                        case "Admin Password":
                                            {
                                                string encPass = fileProtection.EnryptTextWithKey(GrpO365Impersonation.sysTxtAdminPass.Text);
                                                control.Attributes[Settings.ExportConfigKeys.ValueKey].Value = encPass;
                                                break;
                                            }
                                    }
                                }
                                // The credentials are marked for impersonation only when the node
                                // has child entries.
                                Settings.GeneralSettings.m_objO365UserCredentials.UseImpersonation = true;
                            }
                        }
                    }
                    m_ReadXmlDoc.Save(Settings.ExportConfigKeys.ExportSettingsFilePath);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("ExportOptionView", "SaveLiveExchangeControlValueToXml", ex.Message);
            }
            finally
            {
                if (fileProtection != null)
                    fileProtection = null;
                m_sysGrpExchLoginControl = null;
                m_objPaperMarginControl = null;
            }
        }

        /// <summary>
        /// Saves the split PST control value to XML.
        /// </summary>
        /// <param name="p_objValue">P_obj value.</param>
        private void SaveSplitPSTControlValueToXml(Dictionary<string, Object> p_objValue, string f_TempExportType)
        {
            // Saves the PST split settings under the type's own element, with no Advance mapping.
            // When the split box is checked it writes "true" and fills the SplitNumericValue and
            // SplitType children, matched by element name rather than by name attribute; otherwise
            // the node's value becomes the box state, "False".
            object m_objValue = new object();
            bool isSuccess = false;
            try
            {
                p_objValue.TryGetValue("SplitPSTControl", out m_objValue);
                if (m_objValue != null)
                {
                    m_sysGrpSplitPST_Control = (SplitControl)m_objValue;
                    xNodelist = m_ReadXmlDoc.GetElementsByTagName(f_TempExportType + Settings.ExportConfigKeys.SettingsKey);
                    XmlNode settingsNode = xNodelist[0];
                    foreach (XmlNode child in settingsNode.ChildNodes)
                    {
                        if (child.Attributes[Settings.ExportConfigKeys.NameKey].Value.ToString() == "SplitPSTControl")
                        {
                            if (m_sysGrpSplitPST_Control.sysChkPST_Split.Checked)
                            {
                                child.Attributes[Settings.ExportConfigKeys.ValueKey].Value = "true";
                                if (child.HasChildNodes)
                                {
                                    foreach (XmlNode control in child.ChildNodes)
                                    {
                                        if (control.Name == "SplitNumericValue")
                                        {
                                            // The split limit and type are read from
                                            // m_sysGrpSplitPDF_Control, set by
                                            // AddSplitPSTControlOnTab, not from the dictionary
                                            // entry.
                                            control.Attributes[Settings.ExportConfigKeys.ValueKey].Value = m_sysGrpSplitPDF_Control.SplitLimitInput.Value.ToString();
                                        }
                                        else if (control.Name == "SplitType")
                                        {
                                            control.Attributes[Settings.ExportConfigKeys.ValueKey].Value = m_sysGrpSplitPDF_Control.SplitTypeCombo.SelectedItem.ToString();
                                        }
                                    }
                                }
                                break;
                            }
                            else
                            {
                                child.Attributes[Settings.ExportConfigKeys.ValueKey].Value = "false";
                                child.Attributes[Settings.ExportConfigKeys.ValueKey].Value = m_sysGrpSplitPST_Control.sysChkPST_Split.Checked.ToString();
                            }
                        }
                    }
                }
                // Sits outside the null check, so the file is written even when no split control
                // was registered.
                m_ReadXmlDoc.Save(Settings.ExportConfigKeys.ExportSettingsFilePath);
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("ExportOptionView", "SaveSplitPSTControlValueToXml", ex.Message);
            }
            finally
            {
                m_sysGrpSplitPDF_Control = null;
                m_objValue = null;
            }
        }

        /// <summary>
        /// Writes page size and orientation to the first PageSettings node that has children, with
        /// PDF and PRINT mapped to their Advance element. The selected size goes to the node's
        /// value and the two radio states to the Landscape and Portrait children; nothing is
        /// written if no such node exists.
        /// </summary>
        private void SavePaperPreferenceValueToXml(Dictionary<string, Object> p_objValue, string f_TempExportType)
        {
            object m_objPaperPreferenceControl = new object();
            bool isSuccess = false;
            try
            {
                p_objValue.TryGetValue("PaperPreference", out m_objPaperPreferenceControl);
                if (m_objPaperPreferenceControl != null)
                {
                    m_sysGrpPgSetControl = (PaperPreference)m_objPaperPreferenceControl;
                    if (f_TempExportType == "PDF" || f_TempExportType == "PRINT")
                        f_TempExportType += "Advance";
                    xNodelist = m_ReadXmlDoc.GetElementsByTagName(f_TempExportType + Settings.ExportConfigKeys.SettingsKey);
                    XmlNode settingsNode = xNodelist[0];
                    foreach (XmlNode child in settingsNode.ChildNodes)
                    {
                        // GetPaperPreferenceSettings reads orientation from child 0 only, so
                        // Landscape is expected to be the first child.
                        if (child.Attributes[Settings.ExportConfigKeys.NameKey].Value.ToString() == "PageSettings" && child.HasChildNodes)
                        {
                            child.Attributes[Settings.ExportConfigKeys.ValueKey].Value = m_sysGrpPgSetControl.cmBoxPageSize.SelectedItem.ToString();
                            
                            if (child.HasChildNodes)
                            {
                                foreach (XmlNode control in child.ChildNodes)
                                {
                                    if (control.Attributes[Settings.ExportConfigKeys.NameKey].Value.ToString() == "Landscape")
                                    {
                                        control.Attributes[Settings.ExportConfigKeys.ValueKey].Value = m_sysGrpPgSetControl.LandscapeRadio.Checked.ToString();
                                    }
                                    else if (control.Attributes[Settings.ExportConfigKeys.NameKey].Value.ToString() == "Portrait")
                                    {
                                        control.Attributes[Settings.ExportConfigKeys.ValueKey].Value = m_sysGrpPgSetControl.PortraitRadio.Checked.ToString();
                                    }
                                }
                            }
                            m_ReadXmlDoc.Save(Settings.ExportConfigKeys.ExportSettingsFilePath);
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("ExportOptionView", "SavePaperPreferenceValueToXml", ex.Message);
            }
            finally
            {
                m_sysGrpPgSetControl = null;
                m_objPaperPreferenceControl = null;
            }
        }

        /// <summary>
        /// Saves the paper margin control value to XML.
        /// </summary>
        /// <param name="p_objValue">P_obj value.</param>
        private void SavePaperMarginControlValueToXml(Dictionary<string, Object> p_objValue, string f_TempExportType)
        {
            // Writes the four margin boxes' text to the Top, Bottom, Left and Right children of
            // the first PaperMargin node that has children, with PDF and PRINT mapped to their
            // Advance element. The text is stored as typed; this method checks no numbers.
            object m_objPaperMarginControl = new object();
            bool isSuccess = false;
            try
            {
                p_objValue.TryGetValue("PaperMargin", out m_objPaperMarginControl);
                if (m_objPaperMarginControl != null)
                {
                    m_PaperMargine = (PaperMargin)m_objPaperMarginControl;
                    // While the control flags its values invalid nothing is written; the finally
                    // block still clears the fields.
                    if (m_PaperMargine.m_boolInvalidSettings)
                        return;
                    if (f_TempExportType == "PDF" || f_TempExportType == "PRINT")
                        f_TempExportType += "Advance";
                    xNodelist = m_ReadXmlDoc.GetElementsByTagName(f_TempExportType + Settings.ExportConfigKeys.SettingsKey);
                    XmlNode settingsNode = xNodelist[0];
                    foreach (XmlNode child in settingsNode.ChildNodes)
                    {
                        if (child.Attributes[Settings.ExportConfigKeys.NameKey].Value.ToString() == "PaperMargin" && child.HasChildNodes)
                        {
                            foreach (XmlNode control in child.ChildNodes)
                            {
                                switch (control.Attributes[Settings.ExportConfigKeys.NameKey].Value)
                                {
                                    case "Top":
                                        {
                                            control.Attributes[Settings.ExportConfigKeys.ValueKey].Value = m_PaperMargine.TopMarginBox.Text;
                                            break;
                                        }
                                    case "Bottom":
                                        {
                                            control.Attributes[Settings.ExportConfigKeys.ValueKey].Value = m_PaperMargine.BottomMarginBox.Text;
                                            break;
                                        }
                                    case "Left":
                                        {
                                            control.Attributes[Settings.ExportConfigKeys.ValueKey].Value = m_PaperMargine.LeftMarginBox.Text;
                                            break;
                                        }
                                    case "Right":
                                        {
                                            control.Attributes[Settings.ExportConfigKeys.ValueKey].Value = m_PaperMargine.RightMarginBox.Text;
                                            break;
                                        }
                                }
                            }
                            m_ReadXmlDoc.Save(Settings.ExportConfigKeys.ExportSettingsFilePath);
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("ExportOptionView", "SavePaperMarginControlValueToXml", ex.Message);
            }
            finally
            {
                m_PaperMargine = null;
                m_objPaperMarginControl = null;
            }
        }

        /// <summary>
        /// Saves the category control value to XML.
        /// </summary>
        /// <param name="p_objValue">The control list.</param>
        private void SaveCategoryControlValueToXml(Dictionary<string, Object> p_objValue, string f_TempExportType)
        {
            // Writes the category filter under CategoriesFilterControl: the filter box state to
            // the node's value and "true" or "false" to each of the six category children, matched
            // by name. PDF, EXCHANGE and Office365 map to PDFAdvance, ExchangeAdvance and
            // Office365Advance, while PRINT keeps its own name here.
            object m_objCategoryControl = new object();
            bool isSuccess = false;
            try
            {
                p_objValue.TryGetValue("CategoriesFilterControl", out m_objCategoryControl);
                if (m_objCategoryControl != null)
                {
                    m_sysGrpCategoryControl = (CategoryControl)m_objCategoryControl;
                    if (f_TempExportType == "PDF")
                        f_TempExportType += "Advance";
                    if (f_TempExportType == "EXCHANGE")
                        f_TempExportType = "ExchangeAdvance";
                    if (f_TempExportType == "Office365")
                        f_TempExportType = "Office365Advance";
                    xNodelist = m_ReadXmlDoc.GetElementsByTagName(f_TempExportType + Settings.ExportConfigKeys.SettingsKey);
                    XmlNode settingsNode = xNodelist[0];
                    foreach (XmlNode child in settingsNode.ChildNodes)
                    {
                        if (child.Attributes[Settings.ExportConfigKeys.NameKey].Value.ToString() == "CategoriesFilterControl")
                        {
                            child.Attributes[Settings.ExportConfigKeys.ValueKey].Value = m_sysGrpCategoryControl.sysChkFilterCategories.Checked.ToString();
                            // Children are written by name, but GetCategoriesFilterSettings reads
                            // them by position as Mails, Contacts, Calendars, Tasks, Notes,
                            // Journals, so the file must keep that child order.
                            foreach (XmlNode chlidCategory in child.ChildNodes)
                            {
                                switch (chlidCategory.Attributes[Settings.ExportConfigKeys.NameKey].Value)
                                {
                                    case "Mails":
                                        {
                                            if (m_sysGrpCategoryControl.sysChkBxMail.Checked)
                                                chlidCategory.Attributes[Settings.ExportConfigKeys.ValueKey].Value = "true";
                                            else
                                                chlidCategory.Attributes[Settings.ExportConfigKeys.ValueKey].Value = "false";
                                            break;
                                        }
                                    case "Contacts":
                                        {
                                            if (m_sysGrpCategoryControl.contactsCheckBox.Checked)
                                                chlidCategory.Attributes[Settings.ExportConfigKeys.ValueKey].Value = "true";
                                            else
                                                chlidCategory.Attributes[Settings.ExportConfigKeys.ValueKey].Value = "false";
                                            break;
                                        }
                                    case "Calendars":
                                        {
                                            if (m_sysGrpCategoryControl.calendarsCheckBox.Checked)
                                                chlidCategory.Attributes[Settings.ExportConfigKeys.ValueKey].Value = "true";
                                            else
                                                chlidCategory.Attributes[Settings.ExportConfigKeys.ValueKey].Value = "false";
                                            break;
                                        }
                                    case "Tasks":
                                        {
                                            if (m_sysGrpCategoryControl.tasksCheckBox.Checked)
                                                chlidCategory.Attributes[Settings.ExportConfigKeys.ValueKey].Value = "true";
                                            else
                                                chlidCategory.Attributes[Settings.ExportConfigKeys.ValueKey].Value = "false";
                                            break;
                                        }
                                    case "Journals":
                                        {
                                            if (m_sysGrpCategoryControl.journalsCheckBox.Checked)
                                                chlidCategory.Attributes[Settings.ExportConfigKeys.ValueKey].Value = "true";
                                            else
                                                chlidCategory.Attributes[Settings.ExportConfigKeys.ValueKey].Value = "false";
                                            break;
                                        }
                                    case "Notes":
                                        {
                                            if (m_sysGrpCategoryControl.notesCheckBox.Checked)
                                                chlidCategory.Attributes[Settings.ExportConfigKeys.ValueKey].Value = "true";
                                            else
                                                chlidCategory.Attributes[Settings.ExportConfigKeys.ValueKey].Value = "false";
                                            break;
                                        }
                                }
                            }
                            // The loop has no break, so every matching node is written and the
                            // file is saved once per match.
                            child.Attributes[Settings.ExportConfigKeys.ValueKey].Value = m_sysGrpCategoryControl.sysChkFilterCategories.Checked.ToString();
                            m_ReadXmlDoc.Save(Settings.ExportConfigKeys.ExportSettingsFilePath);
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("ExportOptionView", "SaveCategoryControlValueToXml", ex.Message);
                // The document is written even after a failure, keeping whatever was changed
                // before the exception.
                m_ReadXmlDoc.Save(Settings.ExportConfigKeys.ExportSettingsFilePath);
            }
            finally
            {
                m_sysGrpCategoryControl = null;
                m_objCategoryControl = null;
            }
        }

        /// <summary>
        /// Saves the control value to XML.
        /// </summary>
        /// <param name="p_objValue">The control list.</param>
        private void SaveDateFilterControlValueToXml(Dictionary<string, Object> p_objValue, string f_TempExportType)
        {
            // Writes the date filter under DateFilterControl, with PDF and PRINT mapped to their
            // Advance element and EXCHANGE and Office365 to theirs. When filtering is on, the
            // FromDate and ToDate children, matched by element name, get the picker values,
            // ToDate's same-dates attribute becomes "false" and the node's value "True"; when off,
            // only the value is set to "false".
            object m_objControl = new object();
            bool isSuccess = false;
            try
            {
                p_objValue.TryGetValue("DateFilterControl", out m_objControl);
                if (m_objControl != null)
                {
                    m_sysGrpDateFilterControl = (DateFilterControl)m_objControl;
                    if (f_TempExportType == "PDF" || f_TempExportType == "PRINT")
                        f_TempExportType += "Advance";
                    if (f_TempExportType == "EXCHANGE")
                        f_TempExportType = "ExchangeAdvance";
                    if (f_TempExportType == "Office365")
                        f_TempExportType = "Office365Advance";
                    xNodelist = m_ReadXmlDoc.GetElementsByTagName(f_TempExportType + Settings.ExportConfigKeys.SettingsKey);
                    XmlNode settingsNode = xNodelist[0];
                    foreach (XmlNode child in settingsNode.ChildNodes)
                    {
                        if (child.Attributes[Settings.ExportConfigKeys.NameKey].Value.ToString() == "DateFilterControl")
                        {
                            if (m_sysGrpDateFilterControl.sysCheckBoxDateFilter.Checked)
                            {
                                if (child.HasChildNodes)
                                {
                                    foreach (XmlNode control in child.ChildNodes)
                                    {
                                        if (control.Name == "FromDate")
                                        {
                                            DateTime tmpDate = m_sysGrpDateFilterControl.fromDatePicker.Value;
                                            // Parts are day, month, year, hour, minute and second
                                            // joined by '-', with no zero padding, so one-digit
                                            // parts stay one digit. GetDateFilterSettings splits
                                            // on '-' and reads index 0 as day, 1 month, 2 year, 3
                                            // hour, 4 minute and 5 second.
                                            control.Attributes[Settings.ExportConfigKeys.ValueKey].Value = tmpDate.Day.ToString() + "-" + tmpDate.Month.ToString() + "-" + tmpDate.Year.ToString() + "-" + tmpDate.Hour.ToString() + "-" + tmpDate.Minute.ToString() + "-" + tmpDate.Second.ToString();
                                        }
                                        else if (control.Name == "ToDate")
                                        {
                                            control.Attributes[Settings.ExportConfigKeys.SameDatesKey].Value = "false";
                                            DateTime tmpDate = m_sysGrpDateFilterControl.toDatePicker.Value;
                                            control.Attributes[Settings.ExportConfigKeys.ValueKey].Value = tmpDate.Day.ToString() + "-" + tmpDate.Month.ToString() + "-" + tmpDate.Year.ToString() + "-" + tmpDate.Hour.ToString() + "-" + tmpDate.Minute.ToString() + "-" + tmpDate.Second.ToString();
                                        }
                                    }
                                }
                                child.Attributes[Settings.ExportConfigKeys.ValueKey].Value = m_sysGrpDateFilterControl.sysCheckBoxDateFilter.Checked.ToString();
                            }
                            else
                            {
                                child.Attributes[Settings.ExportConfigKeys.ValueKey].Value = "false";
                                break;
                            }
                        }
                    }
                    m_ReadXmlDoc.Save(Settings.ExportConfigKeys.ExportSettingsFilePath);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("ExportOptionView", "SaveDateFilterControlValueToXml", ex.Message);
                // The document is saved again on failure, keeping any changes made before the
                // exception.
                m_ReadXmlDoc.Save(Settings.ExportConfigKeys.ExportSettingsFilePath);
            }
            finally
            {
                m_sysGrpDateFilterControl = null;
                m_objControl = null;
            }
        }


        /// <summary>
        /// Saves the Naming Convention control value to XML.
        /// </summary>
        /// <param name="p_objValue">The control list.</param>
        private bool SaveNamingConventionControlValueToXml(Dictionary<string, Object> p_objValue, string f_TempExportType)
        {
            // Writes the selected naming convention to the NamingConvention child and returns true
            // only when that write and the save both happened. Only PDF is mapped, to PDFAdvance.
            // The settings element must carry a name attribute equal to the mapped type; otherwise
            // nothing is written and false is returned.
            object m_objNamingConControl = new object();
            bool isSuccess = false;
            try
            {
                p_objValue.TryGetValue("NamingConvention", out m_objNamingConControl);
                if (m_objNamingConControl != null)
                {
                    m_sysGrpNamingConventionControl = (NamingConvention)m_objNamingConControl;
                    if (f_TempExportType == "PDF")
                        f_TempExportType += "Advance";

                    xNodelist = m_ReadXmlDoc.GetElementsByTagName(f_TempExportType + Settings.ExportConfigKeys.SettingsKey);
                    XmlNode settingsNode = xNodelist[0];

                    if (settingsNode.Attributes[Settings.ExportConfigKeys.NameKey].Value.ToString() == f_TempExportType && settingsNode.HasChildNodes)
                    {
                        foreach (XmlNode child in settingsNode.ChildNodes)
                        {
                            if (child.Attributes[Settings.ExportConfigKeys.NameKey].Value.ToString() == "NamingConvention")
                            {
                                // SelectedItem must be set; with no selection ToString throws, and
                                // the catch logs it and saves the unchanged document.
                                child.Attributes[Settings.ExportConfigKeys.ValueKey].Value = m_sysGrpNamingConventionControl.conventionComboBox.SelectedItem.ToString();
                                m_ReadXmlDoc.Save(Settings.ExportConfigKeys.ExportSettingsFilePath);
                                isSuccess = true;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("ExportOptionView", "SaveDateFilterControlValueToXml", ex.Message);
                m_ReadXmlDoc.Save(Settings.ExportConfigKeys.ExportSettingsFilePath);
            }
            finally
            {
                m_sysGrpNamingConventionControl = null;
                m_objNamingConControl = null;
            }
            return isSuccess;
        }

        /// <summary>
        /// Saves the selected export type.
        /// </summary>
        /// <param name="f_strFileType">The selected export type.</param>
        public void saveSelectedExportTypeInXml(string f_strFileType)
        {
            // Sets the SelectedExportType entry of the general settings element, named by
            // GeneralKey plus SettingsKey, and saves. Any error is discarded without logging, so a
            // missing element leaves the file unchanged and the caller carries on.
            try
            {
                XmlNodeList m_szArrTmpSetting = m_ReadXmlDoc.GetElementsByTagName(Settings.ExportConfigKeys.GeneralKey + Settings.ExportConfigKeys.SettingsKey);

                XmlNode settingsNode = m_szArrTmpSetting[0];
                foreach (XmlNode child in settingsNode.ChildNodes)
                {
                    if (child.Attributes[Settings.ExportConfigKeys.NameKey].Value == "SelectedExportType")
                    {
                        child.Attributes[Settings.ExportConfigKeys.ValueKey].Value = f_strFileType;
                        break;
                    }
                }
                m_ReadXmlDoc.Save(Settings.ExportConfigKeys.ExportSettingsFilePath);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Saves the use Outlook check box value.
        /// </summary>
        /// <param name="f_IsChkbxChecked">Whether the check box is checked.</param>
        public void SaveUseOutlookChkBxValuetoXML(bool f_IsChkbxChecked)
        {
            // Stores the flag as "True" or "False", the text bool.ToString gives. There is no try
            // block, so a missing general settings element throws to the caller;
            // LoadAllSettingsFromXML catches it and skips its later steps.
            xNodelist = m_ReadXmlDoc.GetElementsByTagName(Settings.ExportConfigKeys.GeneralKey + Settings.ExportConfigKeys.SettingsKey);
            XmlNode settingsNode = xNodelist[0];
            if (settingsNode.HasChildNodes)
            {
                foreach (XmlNode subChld in settingsNode.ChildNodes)
                {
                    if (subChld.Attributes[Settings.ExportConfigKeys.NameKey].Value == "UseOutlook")
                    {
                        subChld.Attributes[Settings.ExportConfigKeys.ValueKey].Value = f_IsChkbxChecked.ToString();
                        break;
                    }
                }
            }
            m_ReadXmlDoc.Save(Settings.ExportConfigKeys.ExportSettingsFilePath);
        }
        /// <summary>
        /// Saves the skip system folder check box value.
        /// </summary>
        /// <param name="f_IsChkbxChecked">Whether the check box is checked.</param>
        public void SaveSkipSystemFolderChkBxValuetoXML(bool f_IsChkbxChecked)
        {
            // Same pattern for the SkipSystemFolder entry; the document is saved even when no such
            // entry exists.
            xNodelist = m_ReadXmlDoc.GetElementsByTagName(Settings.ExportConfigKeys.GeneralKey + Settings.ExportConfigKeys.SettingsKey);
            XmlNode settingsNode = xNodelist[0];
            if (settingsNode.HasChildNodes)
            {
                foreach (XmlNode subChld in settingsNode.ChildNodes)
                {
                    if (subChld.Attributes[Settings.ExportConfigKeys.NameKey].Value == "SkipSystemFolder")
                    {
                        subChld.Attributes[Settings.ExportConfigKeys.ValueKey].Value = f_IsChkbxChecked.ToString();
                        break;
                    }
                }
            }
            m_ReadXmlDoc.Save(Settings.ExportConfigKeys.ExportSettingsFilePath);
        }

        public void UpdateDestinationFolderPathInXml(string p_DestinationFolderPath)
        {
            // Same pattern for the DestinationPath entry, storing the path text exactly as given.
            xNodelist = m_ReadXmlDoc.GetElementsByTagName(Settings.ExportConfigKeys.GeneralKey + Settings.ExportConfigKeys.SettingsKey);
            XmlNode settingsNode = xNodelist[0];
            if (settingsNode.HasChildNodes)
            {
                foreach (XmlNode subChld in settingsNode.ChildNodes)
                {
                    if (subChld.Attributes[Settings.ExportConfigKeys.NameKey].Value == "DestinationPath")
                    {
                        subChld.Attributes[Settings.ExportConfigKeys.ValueKey].Value = p_DestinationFolderPath;
                        break;
                    }
                }
            }
            m_ReadXmlDoc.Save(Settings.ExportConfigKeys.ExportSettingsFilePath);
        }

        internal void SetExchangeCsvFilePath(string m_strCsvPath)
        {
            // Stores the CSV path in the description attribute, not the value attribute, of the
            // ProvideCSV entry inside ExportExchangeControl of the EXCHANGE settings element.
            // Enumerating an XmlNode directly walks its child nodes.
            XmlNodeList xmlNodelist = m_ReadXmlDoc.GetElementsByTagName("EXCHANGE" + Settings.ExportConfigKeys.SettingsKey);
            XmlNode settingsNode = xmlNodelist[0];
            foreach (XmlNode subChld in settingsNode.ChildNodes)
            {
                if (subChld.Attributes[Settings.ExportConfigKeys.NameKey].Value == "ExportExchangeControl")
                {
                    foreach (XmlNode nodeTmp in subChld)
                    {
                        if (nodeTmp.Attributes[Settings.ExportConfigKeys.NameKey].Value == "ProvideCSV")
                        {
                            nodeTmp.Attributes[Settings.ExportConfigKeys.DescriptionKey].Value = m_strCsvPath;
                            break;
                        }
                    }
                    break;
                }
            }
            m_ReadXmlDoc.Save(Settings.ExportConfigKeys.ExportSettingsFilePath);
        }

        internal void UpdateExchangeFolderPath(bool m_ExchFolderpathUsed)
        {
            // Sets only one option of ExportExchangeControl to "true": ProvideCSV when the CSV is
            // used, EnterDestinationMailbox otherwise, with every other child set to "false". It
            // also sets Settings.ExportModuleState.IsSplitEnabled to the flag, but only when the
            // control has at least one child.
            XmlNodeList xmlNodelist = m_ReadXmlDoc.GetElementsByTagName("EXCHANGE" + Settings.ExportConfigKeys.SettingsKey);
            XmlNode settingsNode = xmlNodelist[0];
            foreach (XmlNode subChld in settingsNode.ChildNodes)
            {
                if (subChld.Attributes[Settings.ExportConfigKeys.NameKey].Value == "ExportExchangeControl")
                {
                    foreach (XmlNode nodeTmp in subChld)
                    {
                        if (m_ExchFolderpathUsed)
                        {
                            Settings.ExportModuleState.IsSplitEnabled = true;
                            if (nodeTmp.Attributes[Settings.ExportConfigKeys.NameKey].Value == "ProvideCSV")
                            {
                                nodeTmp.Attributes[Settings.ExportConfigKeys.ValueKey].Value = "true";
                            }
                            else
                                nodeTmp.Attributes[Settings.ExportConfigKeys.ValueKey].Value = "false";
                        }
                        else
                        {
                            Settings.ExportModuleState.IsSplitEnabled = false;
                            if (nodeTmp.Attributes[Settings.ExportConfigKeys.NameKey].Value == "EnterDestinationMailbox")
                            {
                                nodeTmp.Attributes[Settings.ExportConfigKeys.ValueKey].Value = "true";
                            }
                            else
                                nodeTmp.Attributes[Settings.ExportConfigKeys.ValueKey].Value = "false";
                        }

                    }
                    break;
                }
            }
            m_ReadXmlDoc.Save(Settings.ExportConfigKeys.ExportSettingsFilePath);
        }

        #endregion
        #region Read Values From Global Class
        /// <summary>
        /// Writes the general settings held in Settings.GeneralSettings into the document, through
        /// LoadAllSettingsFromXML.
        /// </summary>
        internal void SaveGeneralSettings()
        {
            LoadAllSettingsFromXML();
        }
        
        /// <summary>
        /// Writes the general settings to XML.
        /// </summary>
        private void LoadAllSettingsFromXML()
        {
            // Runs the writes in order, each saving the file. One try covers them all and discards
            // errors silently, so a failure in the destination, folder, Outlook-use or Exchange
            // step stops the steps after it; the first step catches its own errors and never stops
            // the rest.
            try
            {
                saveSelectedExportTypeInXml(Settings.GeneralSettings.m_strSelectedExportType);
                UpdateDestinationFolderPathInXml(Settings.GeneralSettings.m_strDestinationFolderPath);
                SaveSkipSystemFolderChkBxValuetoXML(Settings.GeneralSettings.m_bSkipSystemFolder);
                SaveUseOutlookChkBxValuetoXML(Settings.GeneralSettings.m_bUseOutlook);
                // Both branches pass the flag to UpdateExchangeFolderPath. Only the CSV path write
                // depends on the flag.
                if (Settings.GeneralSettings.m_strExchUseCSV)
                {
                    UpdateExchangeFolderPath(Settings.GeneralSettings.m_strExchUseCSV);
                    SetExchangeCsvFilePath(Settings.GeneralSettings.m_strExchCSVFilePath);
                }
                else
                    UpdateExchangeFolderPath(Settings.GeneralSettings.m_strExchUseCSV);
                    
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region Read Values From XML

        /// <summary>
        /// Reloads the settings file from disk, dropping in-memory changes that were not saved,
        /// then copies the settings for p_ExportAs into the static Settings classes. Errors are
        /// discarded.
        /// </summary>
        internal void LoadExportSettingsFor(Settings.ExportAs p_ExportAs)
        {
            try
            {

                LoadExportDocument();
                GetAllExportSettings(p_ExportAs);
            }
            catch (Exception)
            {
            }
        }

        public void GetAllExportSettings(Settings.ExportAs p_ExportAs)
        {
            try
            {
                XmlNodeList xmlNodelist = null;
                // EXCHANGE and Office365 read their Advance element; any other value reads the
                // element named by the enum member's name plus SettingsKey, for example a member
                // named PDF reads "PDF" plus SettingsKey.
                if (p_ExportAs == Settings.ExportAs.EXCHANGE)
                    xmlNodelist = m_ReadXmlDoc.GetElementsByTagName("ExchangeAdvance" + Settings.ExportConfigKeys.SettingsKey);
                else if (p_ExportAs == Settings.ExportAs.Office365)
                    xmlNodelist = m_ReadXmlDoc.GetElementsByTagName("Office365Advance" + Settings.ExportConfigKeys.SettingsKey);
                else
                    xmlNodelist = m_ReadXmlDoc.GetElementsByTagName(p_ExportAs.ToString() + Settings.ExportConfigKeys.SettingsKey);

                // Only the first matching element is used. If none exists the indexer returns null
                // and the foreach throws, which the catch below discards.
                XmlNode settingsNode = xmlNodelist[0];
                // Each child is dispatched by its name attribute; one failing child ends the loop,
                // so the children after it are not read.
                foreach (XmlNode chldNode in settingsNode)
                {
                    switch (chldNode.Attributes[Settings.ExportConfigKeys.NameKey].Value)
                    {
                        case "SplitPSTControl":
                            {
                                GetSplitPSTSettings(chldNode);
                                break;
                            }
                        case "DateFilterControl":
                            {
                                GetDateFilterSettings(chldNode);
                                break;
                            }
                        case "CategoriesFilterControl":
                            {
                                GetCategoriesFilterSettings(chldNode);
                                break;
                            }
                        case "NamingConvention":
                            {
                                GetNamingConventionSettings(chldNode);
                                break;
                            }
                        case "LiveExchangeControl":
                            {
                                GetExchangeServerSettings(chldNode);
                                break;
                            }
                        case "PDFAdvance":
                            {
                                GetPDFAdvanceSettings(chldNode);
                                break;
                            }
                        case "PageSettings":
                            {
                                GetPaperPreferenceSettings(chldNode);
                                break;
                            }
                        case "PaperMargin":
                            {
                                GetPaperMarginSettings(chldNode);
                                break;
                            }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Copies the Top, Bottom, Left and Right children's values into four PdfExportDefaults
        /// fields, one per name. Other names are ignored and errors are discarded.
        /// </summary>
        private void GetPaperMarginSettings(XmlNode Child)
        {
            XmlNode node = Child;
            try
            {
                foreach (XmlNode chldControlsNode in node.ChildNodes)
                {
                    if (chldControlsNode.Attributes[Settings.ExportConfigKeys.NameKey].Value.ToString() == "Top")
                        Settings.PdfExportDefaults.PdfMinVersion = chldControlsNode.Attributes[Settings.ExportConfigKeys.ValueKey].Value.ToString();
                    if (chldControlsNode.Attributes[Settings.ExportConfigKeys.NameKey].Value.ToString() == "Bottom")
                        Settings.PdfExportDefaults.PdfMaxVersion = chldControlsNode.Attributes[Settings.ExportConfigKeys.ValueKey].Value.ToString();
                    if (chldControlsNode.Attributes[Settings.ExportConfigKeys.NameKey].Value.ToString() == "Left")
                        Settings.PdfExportDefaults.PdfVersion = chldControlsNode.Attributes[Settings.ExportConfigKeys.ValueKey].Value.ToString();
                    if (chldControlsNode.Attributes[Settings.ExportConfigKeys.NameKey].Value.ToString() == "Right")
                        Settings.PdfExportDefaults.PdfCompatibilityVersion = chldControlsNode.Attributes[Settings.ExportConfigKeys.ValueKey].Value.ToString();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Sets PdfExportDefaults.PageSize from the node's value and the orientation from child 0:
        /// "Landscape" when that parses true, "Portrait" otherwise. Boolean.Parse accepts "True" as
        /// written by SavePaperPreferenceValueToXml and throws on text that is not a boolean, which
        /// the catch discards.
        /// </summary>
        private void GetPaperPreferenceSettings(XmlNode Child)
        {
            XmlNode node = Child;
            try
            {
                Settings.PdfExportDefaults.PageSize = node.Attributes[Settings.ExportConfigKeys.ValueKey].Value.ToString();
                if (Boolean.Parse(node.ChildNodes[0].Attributes[Settings.ExportConfigKeys.ValueKey].Value.ToString()))
                    Settings.PdfExportDefaults.PageOrientation = "Landscape";
                else
                    Settings.PdfExportDefaults.PageOrientation = "Portrait";
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reads a PDF settings block by child position, in two layouts chosen by the element's tag
        /// name. For PDFAdvanceSettings: 0 naming convention, 1 page settings with orientation in
        /// its first child, 2 margins, 3 date filter, 4 Bates numbering, 5 date stamp, 6 internet
        /// header flag, 7 categories. Otherwise: 0 page settings, 1 margins, 2 date filter, 3
        /// Bates, 4 date stamp, 5 internet header.
        /// </summary>
        private void GetPDFAdvanceSettings(XmlNode chldNode)
        {
            XmlNode nodeTmp = null;
            try
            {

                if (chldNode.Name.Equals("PDFAdvanceSettings"))
                {
                    Settings.GeneralSettings.m_strNamingConvention = chldNode.ChildNodes[0].Attributes[Settings.ExportConfigKeys.ValueKey].Value.ToString();
                    Settings.PdfExportDefaults.PageSize = chldNode.ChildNodes[1].Attributes[Settings.ExportConfigKeys.ValueKey].Value.ToString();
                    if (Boolean.Parse(chldNode.ChildNodes[1].ChildNodes[0].Attributes[Settings.ExportConfigKeys.ValueKey].Value.ToString()))
                        Settings.PdfExportDefaults.PageOrientation = "Landscape";
                    else
                        Settings.PdfExportDefaults.PageOrientation = "Portrait";
                    Settings.GeneralSettings.m_bInternetMessageHeader = Boolean.Parse(chldNode.ChildNodes[6].Attributes[Settings.ExportConfigKeys.ValueKey].Value.ToString());
                    // Margins are read the same way as in GetPaperMarginSettings.
                    foreach (XmlNode chldControlsNode in chldNode.ChildNodes[2].ChildNodes)
                    {
                        if (chldControlsNode.Attributes[Settings.ExportConfigKeys.NameKey].Value.ToString() == "Top")
                            Settings.PdfExportDefaults.PdfMinVersion = chldControlsNode.Attributes[Settings.ExportConfigKeys.ValueKey].Value.ToString();
                        if (chldControlsNode.Attributes[Settings.ExportConfigKeys.NameKey].Value.ToString() == "Bottom")
                            Settings.PdfExportDefaults.PdfMaxVersion = chldControlsNode.Attributes[Settings.ExportConfigKeys.ValueKey].Value.ToString();
                        if (chldControlsNode.Attributes[Settings.ExportConfigKeys.NameKey].Value.ToString() == "Left")
                            Settings.PdfExportDefaults.PdfVersion = chldControlsNode.Attributes[Settings.ExportConfigKeys.ValueKey].Value.ToString();
                        if (chldControlsNode.Attributes[Settings.ExportConfigKeys.NameKey].Value.ToString() == "Right")
                            Settings.PdfExportDefaults.PdfCompatibilityVersion = chldControlsNode.Attributes[Settings.ExportConfigKeys.ValueKey].Value.ToString();
                    }
                    // GetBatesNumberSettings finds the date stamp through the Bates node's parent,
                    // so it relies on this same position table.
                    GetDateFilterSettings(chldNode.ChildNodes[3]);
                    GetBatesNumberSettings(chldNode.ChildNodes[4]);
                    GetCategoriesFilterSettings(chldNode.ChildNodes[7]);
                }
                else
                {
                    // In this layout the page settings node is child 0, with its orientation flag
                    // in its own first child.
                    Settings.PdfExportDefaults.PageSize = chldNode.ChildNodes[0].Attributes[Settings.ExportConfigKeys.ValueKey].Value.ToString();
                    if (Boolean.Parse(chldNode.ChildNodes[0].ChildNodes[0].Attributes[Settings.ExportConfigKeys.ValueKey].Value.ToString()))
                        Settings.PdfExportDefaults.PageOrientation = "Landscape";
                    else
                        Settings.PdfExportDefaults.PageOrientation = "Portrait";
                    Settings.GeneralSettings.m_bInternetMessageHeader = Boolean.Parse(chldNode.ChildNodes[5].Attributes[Settings.ExportConfigKeys.ValueKey].Value.ToString());
                    foreach (XmlNode chldControlsNode in chldNode.ChildNodes[1].ChildNodes)
                    {
                        if (chldControlsNode.Attributes[Settings.ExportConfigKeys.NameKey].Value.ToString() == "Top")
                            Settings.PdfExportDefaults.PdfMinVersion = chldControlsNode.Attributes[Settings.ExportConfigKeys.ValueKey].Value.ToString();
                        if (chldControlsNode.Attributes[Settings.ExportConfigKeys.NameKey].Value.ToString() == "Bottom")
                            Settings.PdfExportDefaults.PdfMaxVersion = chldControlsNode.Attributes[Settings.ExportConfigKeys.ValueKey].Value.ToString();
                        if (chldControlsNode.Attributes[Settings.ExportConfigKeys.NameKey].Value.ToString() == "Left")
                            Settings.PdfExportDefaults.PdfVersion = chldControlsNode.Attributes[Settings.ExportConfigKeys.ValueKey].Value.ToString();
                        if (chldControlsNode.Attributes[Settings.ExportConfigKeys.NameKey].Value.ToString() == "Right")
                            Settings.PdfExportDefaults.PdfCompatibilityVersion = chldControlsNode.Attributes[Settings.ExportConfigKeys.ValueKey].Value.ToString();
                    }
                    GetDateFilterSettings(chldNode.ChildNodes[2]);
                    GetBatesNumberSettings(chldNode.ChildNodes[3]);
                }
            }
            catch (Exception ex)
            {
                // An index beyond the element's children throws here, and the settings read before
                // it remain set.
                m_objLogFile.LogError("ExportOptionView", "GetPDFAdvanceSettings", ex.Message);
            }
        }

        /// <summary>
        /// Reads Bates numbering only when the node's value parses true; otherwise nothing is
        /// changed, including IsBatesNumberingEnabled. Start number, position and increment come
        /// from children 0, 1 and 2, then the date stamp node is taken from the parent at index 5
        /// for PDFAdvanceSettings or 4 otherwise. There is no try here, so errors reach
        /// GetPDFAdvanceSettings.
        /// </summary>
        private void GetBatesNumberSettings(XmlNode nodeTmp)
        {
            XmlNode Child = nodeTmp.ParentNode;
            if (Boolean.Parse(nodeTmp.Attributes[Settings.ExportConfigKeys.ValueKey].Value.ToString()))
            {
                Settings.PdfExportDefaults.IsBatesNumberingEnabled = true;
                Settings.PdfExportDefaults.PdfBatesNumbering.BatesStartNo = nodeTmp.ChildNodes[0].Attributes[Settings.ExportConfigKeys.ValueKey].Value.ToString();
                // Position text is matched without regard to case, for example "Bottom Right"
                // gives BottomRight; text not in the list leaves the earlier position.
                switch (nodeTmp.ChildNodes[1].Attributes[Settings.ExportConfigKeys.ValueKey].Value.ToString().ToLower())
                {
                    case "top left": Settings.PdfExportDefaults.PdfBatesNumbering._BatesNumberPosition = Position.TopLeft; break;
                    case "top middle": Settings.PdfExportDefaults.PdfBatesNumbering._BatesNumberPosition = Position.TopMiddle; break;
                    case "top right": Settings.PdfExportDefaults.PdfBatesNumbering._BatesNumberPosition = Position.TopRight; break;
                    case "bottom left": Settings.PdfExportDefaults.PdfBatesNumbering._BatesNumberPosition = Position.BottomLeft; break;
                    case "bottom middle": Settings.PdfExportDefaults.PdfBatesNumbering._BatesNumberPosition = Position.BottomMiddle; break;
                    case "bottom right": Settings.PdfExportDefaults.PdfBatesNumbering._BatesNumberPosition = Position.BottomRight; break;
                }
                Settings.PdfExportDefaults.PdfBatesNumbering.IncrementedBy = nodeTmp.ChildNodes[2].Attributes[Settings.ExportConfigKeys.ValueKey].Value.ToString();
                if (Child.Name.Equals("PDFAdvanceSettings"))
                    nodeTmp = Child.ChildNodes[5];
                else
                    nodeTmp = Child.ChildNodes[4];
                Settings.PdfExportDefaults.PdfBatesNumbering.ChkDateTime = Boolean.Parse(nodeTmp.Attributes[Settings.ExportConfigKeys.ValueKey].Value.ToString());
                switch (nodeTmp.ChildNodes[0].Attributes[Settings.ExportConfigKeys.ValueKey].Value.ToString().ToLower())
                {
                    case "top left": Settings.PdfExportDefaults.PdfBatesNumbering._DateStampPosition = Position.TopLeft; break;
                    case "top middle": Settings.PdfExportDefaults.PdfBatesNumbering._DateStampPosition = Position.TopMiddle; break;
                    case "top right": Settings.PdfExportDefaults.PdfBatesNumbering._DateStampPosition = Position.TopRight; break;
                    case "bottom left": Settings.PdfExportDefaults.PdfBatesNumbering._DateStampPosition = Position.BottomLeft; break;
                    case "bottom middle": Settings.PdfExportDefaults.PdfBatesNumbering._DateStampPosition = Position.BottomMiddle; break;
                    case "bottom right": Settings.PdfExportDefaults.PdfBatesNumbering._DateStampPosition = Position.BottomRight; break;
                }
                Settings.PdfExportDefaults.PdfBatesNumbering._DateTimeFormat = nodeTmp.ChildNodes[1].Attributes[Settings.ExportConfigKeys.ValueKey].Value.ToString();
                // The font size is always set to "2", not read from the file.
                Settings.PdfExportDefaults.PdfBatesNumbering.FontSize = "2";
            }
        }

        /// <summary>
        /// Rebuilds the Exchange credentials from the LiveExchangeControl node, each child's name
        /// choosing the field its value goes to. Server Version text has its spaces removed and
        /// must then name an ExchangeVersion member, so "Exchange 2010" becomes Exchange2010; other
        /// text throws and the catch logs it without updating Settings.
        /// </summary>
        private void GetExchangeServerSettings(XmlNode chldNode)
        {
            try
            {
                ExchangeUserCredentials objCredentials = new ExchangeUserCredentials();
                foreach (XmlNode control in chldNode.ChildNodes)
                {
                    string strValue = control.Attributes[Settings.ExportConfigKeys.ValueKey].Value;
                    switch (control.Attributes[Settings.ExportConfigKeys.NameKey].Value)
                    {
                        // The password is saved encrypted and the program has no decrypt for it: the one typed in this run
                        // for the same admin stays, a new start enters it again.
                        case "Admin SMTP":
                            Credentials objTyped = Settings.GeneralSettings.m_objExchangeUserCredentials?.UserAdmin;
                            objCredentials.UserAdmin = new Credentials(strValue, objTyped != null && objTyped.UserName == strValue ? objTyped.Password : string.Empty);
                            break;
                        case "Server IP": objCredentials.ExchangeServerIP = strValue; break;
                        case "Active Directory IP": objCredentials.ExchangeActDirIP = strValue; break;
                        case "Server Version": objCredentials.ExchangeVersion = (ExchangeVersion)Enum.Parse(typeof(ExchangeVersion), strValue.Replace(" ", "")); break;
                    }
                }
                // With no server IP stored the method returns before touching Settings, so the
                // earlier credentials and impersonation flag stay in place.
                if (string.IsNullOrEmpty(objCredentials.ExchangeServerIP))
                    return;
                // The node's value is parsed as the impersonation flag and written both to the new
                // credentials and to Settings.GeneralSettings.m_useImpersonationExch.
                Settings.GeneralSettings.m_useImpersonationExch = objCredentials.UseImpersonation = Boolean.Parse(chldNode.Attributes[Settings.ExportConfigKeys.ValueKey].Value);
                // Without impersonation the admin user is dropped.
                if (!objCredentials.UseImpersonation)
                    objCredentials.UserAdmin = null;
                objCredentials.SearchInSubDomain = Settings.GeneralSettings.m_boolSearchInSubdomain;
                // True only for Exchange2003; without a Server Version entry the version keeps the
                // enum's default value.
                Settings.GeneralSettings.ExportToExchangServer2003 = objCredentials.ExchangeVersion == ExchangeVersion.Exchange2003;
                Settings.GeneralSettings.m_objExchangeUserCredentials = objCredentials;
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("ExportOptionView", "GetExchangeServerSettings", ex.Message);
            }
        }

        private void GetNamingConventionSettings(XmlNode chldNode)
        {
            try
            {
                // A node without a value attribute throws here and the catch logs it, leaving the
                // earlier naming convention.
                Settings.GeneralSettings.m_strNamingConvention = chldNode.Attributes[Settings.ExportConfigKeys.ValueKey].Value;

            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("ExportOptionView", "GetNamingConventionSettings", ex.Message);
            }
        }

        /// <summary>
        /// When the node's value is "true" in any letter case, sets the apply flag and reads six
        /// category flags by position, in the order Mails, Contacts, Calendars, Tasks, Notes,
        /// Journals. Otherwise only the apply flag is cleared and the category flags keep their
        /// values. bool.Parse throws on text other than true or false.
        /// </summary>
        private void GetCategoriesFilterSettings(XmlNode chldNode)
        {
            if (chldNode.Attributes[Settings.ExportConfigKeys.ValueKey].Value.ToLower() == "true")
            {
                Settings.GeneralSettings.m_bApplyCategories = true;
                Settings.GeneralSettings.ExportMails = bool.Parse(chldNode.ChildNodes[0].Attributes[Settings.ExportConfigKeys.ValueKey].Value.ToString());
                Settings.GeneralSettings.ExportContacts = bool.Parse(chldNode.ChildNodes[1].Attributes[Settings.ExportConfigKeys.ValueKey].Value.ToString());
                Settings.GeneralSettings.ExportCalenders = bool.Parse(chldNode.ChildNodes[2].Attributes[Settings.ExportConfigKeys.ValueKey].Value.ToString());
                Settings.GeneralSettings.ExportTask = bool.Parse(chldNode.ChildNodes[3].Attributes[Settings.ExportConfigKeys.ValueKey].Value.ToString());
                Settings.GeneralSettings.ExportNotes = bool.Parse(chldNode.ChildNodes[4].Attributes[Settings.ExportConfigKeys.ValueKey].Value.ToString());
                Settings.GeneralSettings.ExportJournals = bool.Parse(chldNode.ChildNodes[5].Attributes[Settings.ExportConfigKeys.ValueKey].Value.ToString());
            }
            else
            {
                Settings.GeneralSettings.m_bApplyCategories = false;
            }
        }
        /// <summary>
        /// Sets the apply flag from the value attribute and then, only when it is on, rebuilds the
        /// From and To dates from children 0 and 1. There is no try here, so parse errors reach the
        /// caller.
        /// </summary>
        private void GetDateFilterSettings(XmlNode chldNode)
        {
            Settings.GeneralSettings.m_bApplyDateFilter = chldNode.Attributes[Settings.ExportConfigKeys.ValueKey].Value.ToLower() == "true";
            if (chldNode.Attributes[Settings.ExportConfigKeys.ValueKey].Value.ToLower() == "true")
            {
                string[] fromDATE = chldNode.ChildNodes[0].Attributes[Settings.ExportConfigKeys.ValueKey].Value.ToString().Split(new Char[] { '-' });
                if (fromDATE != null)
                {
                    DateTime fromdate = new DateTime();
                    // Six parts are read as day, month, year, hour, minute and second; any other
                    // count uses the first five with seconds set to 0. Fewer than five parts
                    // throws IndexOutOfRangeException.
                    if (fromDATE.Length == 6)
                    {
                        // DateTime's constructor takes year, month, day, hour, minute, second,
                        // hence the indexes 2, 1, 0, 3, 4, 5.
                        fromdate = new DateTime(Int32.Parse(fromDATE[2]), Int32.Parse(fromDATE[1]), Int32.Parse(fromDATE[0]), Int32.Parse(fromDATE[3]), Int32.Parse(fromDATE[4]), Int32.Parse(fromDATE[5]));
                    }
                    else
                    {
                        fromdate = new DateTime(Int32.Parse(fromDATE[2]), Int32.Parse(fromDATE[1]), Int32.Parse(fromDATE[0]), Int32.Parse(fromDATE[3]), Int32.Parse(fromDATE[4]), 0);
                    }
                    Settings.GeneralSettings.m_FromDate = fromdate;
                }
                string[] toDate = chldNode.ChildNodes[1].Attributes[Settings.ExportConfigKeys.ValueKey].Value.ToString().Split(new Char[] { '-' });
                if (toDate != null)
                {
                    DateTime todate = new DateTime();
                    if (toDate.Length == 6)
                    {
                        todate = new DateTime(Int32.Parse(toDate[2]), Int32.Parse(toDate[1]), Int32.Parse(toDate[0]), Int32.Parse(toDate[3]), Int32.Parse(toDate[4]), Int32.Parse(toDate[5]));
                    }
                    else
                    {
                        todate = new DateTime(Int32.Parse(toDate[2]), Int32.Parse(toDate[1]), Int32.Parse(toDate[0]), Int32.Parse(toDate[3]), Int32.Parse(toDate[4]), 0);
                    }
                    Settings.GeneralSettings.m_ToDate = todate;
                }
            }
        }

        /// <summary>
        /// When the node's value is "true" in any letter case, turns the split limit on and
        /// computes it; when it is not, m_bApplySplitLimit is left as it was.
        /// </summary>
        private void GetSplitPSTSettings(XmlNode chldNode)
        {
            if (chldNode.Attributes[Settings.ExportConfigKeys.ValueKey].Value.ToLower() == "true")
            {
                Settings.GeneralSettings.m_bApplySplitLimit = true;
                // The child 2 value is the size that getLimitSize parses.
                getLimitSize(chldNode.ChildNodes[1].Attributes[Settings.ExportConfigKeys.ValueKey].Value, chldNode.ChildNodes[2].Attributes[Settings.ExportConfigKeys.ValueKey].Value);
            }
        }

        private void getLimitSize(string sizeMeasure, string size)
        {
            // Picks the multiplier from the size itself: 100 and above is multiplied by 1024 twice
            // and then 102400 is subtracted, below 100 by 1024 three times and then 104857600 is
            // subtracted. For 500: 500 × 1048576 = 524288000, minus 102400 gives 524185600. For 2:
            // 2 × 1073741824 = 2147483648, minus 104857600 gives 2042626048.
            long lngPSTSplitLimit = 0;
            // Int32.Parse throws FormatException on text that is not a whole number, so the value
            // is already whole and the rounding below leaves it unchanged.
            decimal decLimitSize = (decimal)(Int32.Parse(size));
            decLimitSize = decimal.Round(decLimitSize);
            if (decLimitSize >= 100)
            {
                long mbValue = 102400;
                // The cast to long comes before the multiplications, so sizes of several thousand
                // do not overflow int arithmetic.
                lngPSTSplitLimit = ((long)decLimitSize * 1024 * 1024) - mbValue;
            }
            else
            {
                long gbValue = 104857600;
                lngPSTSplitLimit = ((long)decLimitSize * 1024 * 1024 * 1024) - gbValue;
            }
            // The range check runs after the computation: zero, negative values and sizes above
            // Settings.ExportModuleState.MaxFileSize leave m_lngPSTSplitLimit unchanged, while the
            // caller has already set m_bApplySplitLimit to true.
            if (decLimitSize <= 0 || decLimitSize > Settings.ExportModuleState.MaxFileSize)
                return;
            else Settings.GeneralSettings.m_lngPSTSplitLimit = lngPSTSplitLimit;
        }
        #endregion
    }
}
