/*
 * A settings page for an export: a left column of buttons and a right panel that shows one group
 * of settings controls at a time. Each settings control is built from the child of the export XML
 * node whose name attribute matches it, then cached in a field and added once to the caller's
 * shared control dictionary. A button click clears the right panel and re-adds the cached controls
 * for its group, so values entered earlier are kept. The XML constructor opens on the Exchange /
 * Office 365 group, and the first button's caption follows whichever of those two controls was
 * found.
 */
namespace ExportModule.UserControls
{
    #region "DLL Inclusions"

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Xml;
    using static ExportModule.Settings;

    #endregion

    public class LiveExchangeExportControl : UserControl
    {
        #region "Instance Members"

        #region "Non Indexable"

        private GalneVan.Tools.SysPanel.SysPanel sysPanel;
        /// <summary>
        /// Parent node whose children are scanned by name; every child needs the name attribute,
        /// since a missing one makes the indexer return null and reading Value then throws.
        /// </summary>
        private XmlNode _xmlExport;
        /// <summary>
        /// The caller's dictionary, keyed by the same XML name strings; entries are only ever added
        /// here, one per key.
        /// </summary>
        private Dictionary<string, object> _controlList;
        private BatesNumberControl batesNumberControl;
        private DateStampControl dateStampControl;
        private PaperMargin paperMarginControl;
        private PaperPreference paperPreferenceControl;
        private LiveExchange liveExchange;
        private O365ImpersonationControl o365ImpersonationControl;
        private DateFilterControl dateFilterControl;
        private CategoryControl categoryControl;
        private GalneVan.Tools.SysCheckBox.SysCheckBox sysChkBxInternetHeader;
        private IContainer components;
        private GalneVan.Tools.SysPanel.SysPanel sysPnlMain;
        private GalneVan.Tools.SysTableLayout.SysTableLayoutPanel sysTblPnlMain;
        private GalneVan.Tools.SysPanel.SysPanel sysPnlBtns;
        private GalneVan.Tools.SysButton.SysButton sysBtnPageLayout;
        private GalneVan.Tools.SysPanel.SysPanel sysPnlCtrls;
        private GalneVan.Tools.SysButton.SysButton sysBtnGeneralSettings;

        #endregion

        #endregion

        #region "Constructors"

        /// <summary>
        /// Builds only the layout; _xmlExport and _controlList stay null, so the settings groups
        /// are filled only through the XML constructor.
        /// </summary>
        public LiveExchangeExportControl()
        {
            sysPanel = new GalneVan.Tools.SysPanel.SysPanel();
            batesNumberControl = null;
            dateStampControl = null;
            paperMarginControl = null;
            paperPreferenceControl = null;
            liveExchange = null;
            o365ImpersonationControl = null;
            dateFilterControl = null;
            categoryControl = null;
            sysChkBxInternetHeader = null;
            components = null;
            InitializeComponent();
        }

        /// <summary>
        /// The dictionary is stored as the same object the caller holds, so every control
        /// registered later is visible to the caller. InitializeComponent must run before
        /// ExchangeSettingSelect, which writes to sysBtnPageLayout and sysPnlCtrls.
        /// </summary>
        public LiveExchangeExportControl(XmlNode xml, ref Dictionary<string, object> controlList)
        {
            sysPanel = new GalneVan.Tools.SysPanel.SysPanel();
            batesNumberControl = null;
            dateStampControl = null;
            paperMarginControl = null;
            paperPreferenceControl = null;
            liveExchange = null;
            o365ImpersonationControl = null;
            dateFilterControl = null;
            categoryControl = null;
            sysChkBxInternetHeader = null;
            components = null;
            _xmlExport = xml;
            _controlList = controlList;
            InitializeComponent();
            ExchangeSettingSelect();
        }

        #endregion

        #region "Form Level Events"

        private void GeneralSetting_Click(object sender, EventArgs e)
        {
            // Clear detaches the current controls without disposing them, so the cached instances
            // can be shown again with their state intact.
            sysPnlCtrls.Controls.Clear();
            SetGeneralSettings();
        }

        private void SetGeneralSettings()
        {
            foreach (XmlNode xmlNode in _xmlExport)
            {
                if (xmlNode.Attributes[ExportConfigKeys.NameKey].Value == "DateFilterControl")
                {
                    // Created on the first visit only; later visits reuse this instance.
                    if (dateFilterControl == null)
                    {
                        dateFilterControl = new DateFilterControl(xmlNode);
                        dateFilterControl.Location = new Point(3, 14);
                        // Narrows the control by 22 pixels to fit the right panel, e.g. a width of
                        // 300 becomes 278.
                        dateFilterControl.Size = new Size(dateFilterControl.Size.Width - 22,
                            dateFilterControl.Size.Height);
                        // The guard keeps Dictionary.Add from throwing when the key already
                        // exists.
                        if (!_controlList.ContainsKey("DateFilterControl"))
                            _controlList.Add("DateFilterControl", dateFilterControl);
                    }

                    // Exchange is checked first, so it decides the caption if both connection
                    // controls are registered; if neither is, the caption is left as it was.
                    if (_controlList.ContainsKey("LiveExchangeControl"))
                        sysBtnPageLayout.Text = "Exchange Settings";
                    else if (_controlList.ContainsKey("Office365Control"))
                        sysBtnPageLayout.Text = "Office 365 Settings";


                    sysPnlCtrls.Controls.Add(dateFilterControl);
                }

                if (xmlNode.Attributes[ExportConfigKeys.NameKey].Value == "CategoriesFilterControl")
                {
                    if (categoryControl == null)
                    {
                        categoryControl = new CategoryControl(xmlNode);
                        // Sits at y 112, below the date filter placed at y 14; it is 120 pixels
                        // narrower and 10 shorter than its default size.
                        categoryControl.Location = new Point(3, 112);
                        categoryControl.Size = new Size(categoryControl.Size.Width - 120, categoryControl.Size.Height - 10);
                        if (!_controlList.ContainsKey("CategoriesFilterControl"))
                            _controlList.Add("CategoriesFilterControl", categoryControl);
                    }

                    if (_controlList.ContainsKey("LiveExchangeControl"))
                        sysBtnPageLayout.Text = "Exchange Settings";
                    else if (_controlList.ContainsKey("Office365Control"))
                        sysBtnPageLayout.Text = "Office 365 Settings";


                    sysPnlCtrls.Controls.Add(categoryControl);
                }
            }
        }

        //invokes on check changed event of internet header use control
        private void InternetHeader_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Copies the checkbox state into the GeneralSettings flag, which is reached
                // through the type rather than through this instance.
                if (sysChkBxInternetHeader.Checked)
                    GeneralSettings.m_bInternetMessageHeader = true;
                else
                    GeneralSettings.m_bInternetMessageHeader = false;
            }
            catch (Exception ex)
            {
            }
        }

        private void ExchangeSetting_Click(object sender, EventArgs e)
        {
            sysPnlCtrls.Controls.Clear();
            ExchangeSettingSelect();
        }

        /// <summary>
        /// Each child is tested against both names, so if the XML holds both, both controls are
        /// shown and the caption ends as whichever came last. An exception ends the loop and leaves
        /// the controls added so far in the panel.
        /// </summary>
        private void ExchangeSettingSelect()
        {
            try
            {
                foreach (XmlNode xmlNode in _xmlExport)
                {
                    if (xmlNode.Attributes[ExportConfigKeys.NameKey].Value == "LiveExchangeControl")
                    {
                        if (liveExchange == null)
                        {
                            liveExchange = new LiveExchange(xmlNode);
                            liveExchange.Location = new Point(3, 14);
                            // 110 pixels narrower and 20 shorter than its default size.
                            liveExchange.Size = new Size(liveExchange.Size.Width - 110, liveExchange.Size.Height - 20);
                            if (!_controlList.ContainsKey("LiveExchangeControl"))
                                _controlList.Add("LiveExchangeControl", liveExchange);
                        }

                        sysBtnPageLayout.Text = "Exchange Settings";
                        sysPnlCtrls.Controls.Add(liveExchange);
                    }
                    else if (xmlNode.Attributes[ExportConfigKeys.NameKey].Value == "Office365Control")
                    {
                        if (o365ImpersonationControl == null)
                        {
                            o365ImpersonationControl = new O365ImpersonationControl(xmlNode);
                            o365ImpersonationControl.Location = new Point(3, 14);
                            // Only the width shrinks here; the height keeps its default.
                            o365ImpersonationControl.Size = new Size(o365ImpersonationControl.Size.Width - 110, o365ImpersonationControl.Size.Height);
                            if (!_controlList.ContainsKey("Office365Control"))
                                _controlList.Add("Office365Control", o365ImpersonationControl);
                        }

                        sysBtnPageLayout.Text = "Office 365 Settings";
                        sysPnlCtrls.Controls.Add(o365ImpersonationControl);
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        private void BatesNumber_Click(object sender, EventArgs e)
        {
            // Same pattern as the other handlers: empty the panel, then show the cached or newly
            // built control.
            sysPnlCtrls.Controls.Clear();
            SetBatesNumberSetting();
        }

        private void SetBatesNumberSetting()
        {
            foreach (XmlNode xmlNode in _xmlExport)
                if (xmlNode.Attributes[ExportConfigKeys.NameKey].Value == "BatesNumberFormat")
                {
                    if (batesNumberControl == null)
                    {
                        // Gets its own child node and the whole export node.
                        batesNumberControl = new BatesNumberControl(xmlNode, _xmlExport);
                        batesNumberControl.Location = new Point(3, 14);
                        if (!_controlList.ContainsKey("BatesNumberFormat"))
                            _controlList.Add("BatesNumberFormat", batesNumberControl);
                    }

                    sysPnlCtrls.Controls.Add(batesNumberControl);
                }
        }

        #endregion

        #region "Events"

        /// <summary>
        /// Disposes the designer container when it exists; the base call then disposes the child
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        #endregion

        #region "Component Designer generated code"

        /// <summary>
        /// Lays out a one-row table split 17% for the button panel and 83% for sysPnlCtrls. Layout
        /// is suspended while properties are set and resumed at the end, so it is computed only
        /// once. The first button starts with the Exchange caption and opens the Exchange group;
        /// the second opens the general settings.
        /// </summary>
        private void InitializeComponent()
        {
            this.sysPnlMain = new GalneVan.Tools.SysPanel.SysPanel();
            this.sysTblPnlMain = new GalneVan.Tools.SysTableLayout.SysTableLayoutPanel();
            this.sysPnlBtns = new GalneVan.Tools.SysPanel.SysPanel();
            this.sysBtnGeneralSettings = new GalneVan.Tools.SysButton.SysButton();
            this.sysBtnPageLayout = new GalneVan.Tools.SysButton.SysButton();
            this.sysPnlCtrls = new GalneVan.Tools.SysPanel.SysPanel();
            this.sysPnlMain.SuspendLayout();
            this.sysTblPnlMain.SuspendLayout();
            this.sysPnlBtns.SuspendLayout();
            this.SuspendLayout();
            // 
            // sysPnlMain
            // 
            this.sysPnlMain.Controls.Add(this.sysTblPnlMain);
            this.sysPnlMain.Dock = DockStyle.Fill;
            this.sysPnlMain.DoubleBuffer = false;
            this.sysPnlMain.IsCurledEdge = false;
            this.sysPnlMain.Location = new Point(0, 0);
            this.sysPnlMain.Margin = new Padding(0);
            this.sysPnlMain.Movable = false;
            this.sysPnlMain.Name = "sysPnlMain";
            this.sysPnlMain.PanelBorderColor = default(GalneVan.Tools.SysPanel.SysPanel.MyEnum);
            this.sysPnlMain.Size = new Size(758, 408);
            this.sysPnlMain.TabIndex = 0;
            // 
            // sysTblPnlMain
            // 
            this.sysTblPnlMain.CellBorderStyle = TableLayoutPanelCellBorderStyle.Single;
            this.sysTblPnlMain.ColumnCount = 2;
            this.sysTblPnlMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 17F));
            this.sysTblPnlMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 83F));
            this.sysTblPnlMain.Controls.Add(this.sysPnlBtns, 0, 0);
            this.sysTblPnlMain.Controls.Add(this.sysPnlCtrls, 1, 0);
            this.sysTblPnlMain.Dock = DockStyle.Fill;
            this.sysTblPnlMain.Location = new Point(0, 0);
            this.sysTblPnlMain.Margin = new Padding(0);
            this.sysTblPnlMain.Name = "sysTblPnlMain";
            this.sysTblPnlMain.RowCount = 1;
            this.sysTblPnlMain.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.sysTblPnlMain.Size = new Size(758, 408);
            this.sysTblPnlMain.TabIndex = 0;
            // 
            // sysPnlBtns
            // 
            this.sysPnlBtns.Controls.Add(this.sysBtnGeneralSettings);
            this.sysPnlBtns.Controls.Add(this.sysBtnPageLayout);
            this.sysPnlBtns.Dock = DockStyle.Fill;
            this.sysPnlBtns.DoubleBuffer = false;
            this.sysPnlBtns.IsCurledEdge = false;
            this.sysPnlBtns.Location = new Point(1, 1);
            this.sysPnlBtns.Margin = new Padding(0);
            this.sysPnlBtns.Movable = false;
            this.sysPnlBtns.Name = "sysPnlBtns";
            this.sysPnlBtns.PanelBorderColor = default(GalneVan.Tools.SysPanel.SysPanel.MyEnum);
            this.sysPnlBtns.Size = new Size(120, 406);
            this.sysPnlBtns.TabIndex = 0;
            // 
            // sysBtnGeneralSettings
            // 
            this.sysBtnGeneralSettings.FlatStyle = FlatStyle.Flat;
            this.sysBtnGeneralSettings.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.sysBtnGeneralSettings.ForeColor = Color.MidnightBlue;
            this.sysBtnGeneralSettings.Location = new Point(4, 66);
            this.sysBtnGeneralSettings.Name = "sysBtnGeneralSettings";
            this.sysBtnGeneralSettings.Size = new Size(116, 23);
            this.sysBtnGeneralSettings.TabIndex = 2;
            this.sysBtnGeneralSettings.Text = "General Settings";
            this.sysBtnGeneralSettings.UseVisualStyleBackColor = true;
            this.sysBtnGeneralSettings.Click += new EventHandler(this.GeneralSetting_Click);
            // 
            // sysBtnPageLayout
            // 
            this.sysBtnPageLayout.FlatStyle = FlatStyle.Flat;
            this.sysBtnPageLayout.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.sysBtnPageLayout.ForeColor = Color.MidnightBlue;
            this.sysBtnPageLayout.Location = new Point(4, 28);
            this.sysBtnPageLayout.Name = "sysBtnPageLayout";
            this.sysBtnPageLayout.Size = new Size(116, 23);
            this.sysBtnPageLayout.TabIndex = 0;
            this.sysBtnPageLayout.Text = "Exchange Settings";
            this.sysBtnPageLayout.UseVisualStyleBackColor = true;
            this.sysBtnPageLayout.Click += new EventHandler(this.ExchangeSetting_Click);
            // 
            // sysPnlCtrls
            // 
            this.sysPnlCtrls.Dock = DockStyle.Fill;
            this.sysPnlCtrls.DoubleBuffer = false;
            this.sysPnlCtrls.IsCurledEdge = false;
            this.sysPnlCtrls.Location = new Point(122, 1);
            this.sysPnlCtrls.Margin = new Padding(0);
            this.sysPnlCtrls.Movable = false;
            this.sysPnlCtrls.Name = "sysPnlCtrls";
            this.sysPnlCtrls.PanelBorderColor = default(GalneVan.Tools.SysPanel.SysPanel.MyEnum);
            this.sysPnlCtrls.Size = new Size(635, 406);
            this.sysPnlCtrls.TabIndex = 1;
            // 
            // LiveExchangeExportControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.Controls.Add(this.sysPnlMain);
            this.Margin = new Padding(0);
            this.Name = "LiveExchangeExportControl";
            this.Size = new Size(758, 408);
            this.sysPnlMain.ResumeLayout(false);
            this.sysTblPnlMain.ResumeLayout(false);
            this.sysPnlBtns.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
