/*
 * A WinForms control that lays out PDF export options in two columns: three section buttons on the
 * left and a panel on the right that holds the chosen section. Its behaviour comes from an XmlNode
 * whose children are matched by their name attribute. Each button handler clears the right panel
 * and calls a create method that walks those children. On first use, that method builds the
 * sub-control for each matching name, keeps it in a field, registers it once in the shared
 * controlList, and adds it to the panel. Sub-controls are kept between clicks, so they hold their
 * state while the user switches sections. Only the XML constructor loads settings and opens the
 * General Settings section; the parameterless one only builds the layout.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using static ExportModule.Settings;
using GalneVan.Tools.SysButton;
using GalneVan.Tools.SysPanel;
using GalneVan.Tools.SysTableLayout;
using GalneVan.Tools.SysCheckBox;

namespace ExportModule.UserControls
{
    public class PDFExportControl : UserControl
    {
        private SysPanel m_panelMain;
        /// <summary>
        /// Its children supply every section's settings. Its parent's name attribute, when "PRINT",
        /// moves the date filter and message header checkbox higher in the panel.
        /// </summary>
        private XmlNode xMainNode;
        /// <summary>
        /// Holds the same dictionary instance as the caller. Each sub-control is added under a
        /// fixed key the first time it is built, so the caller can read the user's choices through
        /// it.
        /// </summary>
        private Dictionary<string, object> controlList;
        private BatesNumberControl m_userBatesNumberFormat;
        private DateStampControl m_userDateStampControl;
        private PaperMargin m_userPaperMargin;
        private PaperPreference m_userPageSettings;
        private NamingConvention m_userNamingConvention;
        private DateFilterControl m_userDateFilterControl;
        private CategoryControl m_userCategoryControl;
        /// <summary>
        /// Created only when an InternetMessageHeader child is present and General Settings is
        /// built.
        /// </summary>
        private SysCheckBox SysCheckBoxMessageHeader;

        private IContainer components;
        private SysPanel sysPnlMain;
        private SysTableLayoutPanel sysTblPnlMain;
        private SysPanel sysPnlBtns;
        private SysButton sysBtnBatesNumber;
        private SysButton sysBtnPageLayout;
        private SysPanel sysPnlCtrls;
        private SysButton sysBtnGeneralSettings;

        public PDFExportControl()
        {
            m_panelMain = new SysPanel();
            //initialize our controls
            m_userBatesNumberFormat = null;
            m_userDateStampControl = null;
            m_userPaperMargin = null;
            m_userPageSettings = null;
            m_userNamingConvention = null;
            m_userDateFilterControl = null;
            m_userCategoryControl = null;
            SysCheckBoxMessageHeader = null;
            components = null;
            InitializeComponent();
        }

        /// <summary>
        /// InitializeComponent must run before the two setup calls, because they use
        /// sysBtnBatesNumber and sysPnlCtrls, which it creates.
        /// </summary>
        public PDFExportControl(XmlNode xml, ref Dictionary<string, object> controlList)
        {
            m_panelMain = new SysPanel();
            //initialize our controls
            m_userBatesNumberFormat = null;
            m_userDateStampControl = null;
            m_userPaperMargin = null;
            m_userPageSettings = null;
            m_userNamingConvention = null;
            m_userDateFilterControl = null;
            m_userCategoryControl = null;
            SysCheckBoxMessageHeader = null;
            components = null;

            this.xMainNode = xml;
            this.controlList = controlList;
            InitializeComponent();

            setButtonDisplaySetting();
            createGeneralSetting();
        }

        private void setButtonDisplaySetting()
        {
            // Only the BatesNumberFormat child changes button visibility; the other two buttons
            // stay visible. Boolean.Parse accepts "true" or "false" in any letter case and throws
            // FormatException on any other text.
            foreach (XmlNode childNode in xMainNode)
            {
                if (childNode.Attributes[ExportConfigKeys.NameKey].Value == "BatesNumberFormat")
                    sysBtnBatesNumber.Visible = Boolean.Parse(childNode.Attributes[ExportConfigKeys.VisibilityKey].Value.ToString());
            }
        }

        private void btnGeneralSetting_Click(object sender, EventArgs e)
        {
            // Controls.Clear detaches the current section's controls without disposing them, so
            // the cached instances can be added again later.
            sysPnlCtrls.Controls.Clear();
            createGeneralSetting();
        }

        /// <summary>
        /// Handles NamingConvention, DateFilterControl and CategoriesFilterControl only when their
        /// visibility attribute parses as true. InternetMessageHeader is handled whenever the node
        /// exists. Each control is placed at a fixed point in sysPnlCtrls.
        /// </summary>
        private void createGeneralSetting()
        {
            foreach (XmlNode childNode in xMainNode)
            {
                if (childNode.Attributes[ExportConfigKeys.NameKey].Value == "NamingConvention")
                {
                    if (Boolean.Parse(childNode.Attributes[ExportConfigKeys.VisibilityKey].Value))
                    {
                        // Built once and reused on later clicks, so values the user entered
                        // survive section switches.
                        if (m_userNamingConvention == null)
                        {
                            m_userNamingConvention = new NamingConvention(childNode);
                            m_userNamingConvention.Location = new Point(3, 14);
                            // Shrinks the control's default size; for example, a 600 by 300
                            // default becomes 595 by 280.
                            m_userNamingConvention.Size = new Size(m_userNamingConvention.Size.Width - 5, m_userNamingConvention.Size.Height - 20);
                            // Dictionary.Add throws on a duplicate key, so an entry already in the
                            // shared list is kept rather than replaced.
                            if(!controlList.ContainsKey("NamingConvention"))
                                controlList.Add("NamingConvention", m_userNamingConvention);
                        }
                        sysPnlCtrls.Controls.Add(m_userNamingConvention);
                    }
                }
                if (childNode.Attributes[ExportConfigKeys.NameKey].Value == "DateFilterControl")
                {
                    if (Boolean.Parse(childNode.Attributes[ExportConfigKeys.VisibilityKey].Value))
                    {
                        if (m_userDateFilterControl == null)
                        {
                            m_userDateFilterControl = new DateFilterControl(childNode);
                            // A PRINT parent puts the filter at the top of the panel (y 14);
                            // otherwise it goes lower (y 235).
                            if (xMainNode.ParentNode.Attributes[ExportConfigKeys.NameKey].Value == "PRINT")
                            {
                                m_userDateFilterControl.Location = new Point(3, 14);
                            }
                            else
                            {
                                m_userDateFilterControl.Location = new Point(3, 235);
                            }
                            m_userDateFilterControl.Size = new Size(m_userDateFilterControl.Size.Width - 14, m_userDateFilterControl.Size.Height - 10);
                            if(!controlList.ContainsKey("DateFilterControl"))
                                controlList.Add("DateFilterControl", m_userDateFilterControl);
                        }
                        sysPnlCtrls.Controls.Add(m_userDateFilterControl);
                    }
                }
                if (childNode.Attributes[ExportConfigKeys.NameKey].Value == "CategoriesFilterControl")
                {
                    if (Boolean.Parse(childNode.Attributes[ExportConfigKeys.VisibilityKey].Value))
                    {
                        if (m_userCategoryControl == null)
                        {
                            m_userCategoryControl = new CategoryControl(childNode);
                            m_userCategoryControl.Location = new Point(3, 117);
                            // Trims 112 pixels of width, more than the other sections trim, so
                            // this control fits inside the panel.
                            m_userCategoryControl.Size = new Size(m_userCategoryControl.Size.Width - 112, m_userCategoryControl.Size.Height - 10);
                            if(!controlList.ContainsKey("CategoriesFilterControl"))
                               controlList.Add("CategoriesFilterControl", m_userCategoryControl);
                        }
                        sysPnlCtrls.Controls.Add(m_userCategoryControl);
                    }
                }
                if (childNode.Attributes[ExportConfigKeys.NameKey].Value == "InternetMessageHeader")
                {
                    // No visibility check applies here, unlike the other three General Settings
                    // entries.
                    if (SysCheckBoxMessageHeader == null)
                    {
                        SysCheckBoxMessageHeader = new SysCheckBox();
                        // The handler is attached before Checked is set. A true value therefore
                        // raises CheckedChanged from the default false state and copies the flag
                        // into GeneralSettings at once. A false value raises no event.
                        SysCheckBoxMessageHeader.CheckedChanged += new System.EventHandler(this.SysCheckBoxMessageHeader_CheckedChanged);
                        SysCheckBoxMessageHeader.Text = childNode.Attributes[ExportConfigKeys.DisplayNameKey].Value.ToString();
                        SysCheckBoxMessageHeader.Checked = Boolean.Parse(childNode.Attributes[ExportConfigKeys.ValueKey].Value.ToString());
                        if (xMainNode.ParentNode.Attributes[ExportConfigKeys.NameKey].Value == "PRINT")
                        {
                            SysCheckBoxMessageHeader.Location = new System.Drawing.Point(15, 100);
                        }
                        else
                        {
                            SysCheckBoxMessageHeader.Location = new System.Drawing.Point(15, 331);
                        }
                        SysCheckBoxMessageHeader.Size = new System.Drawing.Size(304, 17);
                        SysCheckBoxMessageHeader.UseVisualStyleBackColor = true;
                        if(!controlList.ContainsKey("InternetMessageHeader"))
                            controlList.Add("InternetMessageHeader", SysCheckBoxMessageHeader);
                    }
                    sysPnlCtrls.Controls.Add(SysCheckBoxMessageHeader);
                }

            }
        }
        /// <summary>
        /// Copies the checkbox state into the static GeneralSettings.m_bInternetMessageHeader flag,
        /// so the setting applies outside this control. Any exception is swallowed and the flag
        /// keeps its previous value.
        /// </summary>
        private void SysCheckBoxMessageHeader_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (SysCheckBoxMessageHeader.Checked)
                    GeneralSettings.m_bInternetMessageHeader = true;
                else
                    GeneralSettings.m_bInternetMessageHeader = false;
            }
            catch (Exception)
            {
            }
        }//SysCheckBoxMessageHeader_CheckedChanged
        
        private void btnPageLayout_Click(object sender, EventArgs e)
        {
            sysPnlCtrls.Controls.Clear();
            createPageLayout();            
        }

        /// <summary>
        /// Builds the Page Layout section from the PaperMargin and PageSettings children. The whole
        /// loop sits in one try block, so an exception from any node ends the loop quietly, leaving
        /// only the controls added so far.
        /// </summary>
        private void createPageLayout()
        {
            try
            {
                foreach (XmlNode childNode in xMainNode)
                {
                    if (childNode.Attributes[ExportConfigKeys.NameKey].Value == "PaperMargin")
                    {
                        if (m_userPaperMargin == null)
                        {
                            m_userPaperMargin = new PaperMargin(childNode);
                            m_userPaperMargin.Location = new Point(3, 14);
                            m_userPaperMargin.Size = new Size(m_userPaperMargin.Size.Width - 5, m_userPaperMargin.Size.Height);
                            if(!controlList.ContainsKey("PaperMargin"))
                                controlList.Add("PaperMargin", m_userPaperMargin);
                        }
                        sysPnlCtrls.Controls.Add(m_userPaperMargin);
                    }
                    if (childNode.Attributes[ExportConfigKeys.NameKey].Value == "PageSettings")
                    {
                        if (m_userPageSettings == null)
                        {
                            m_userPageSettings = new PaperPreference(childNode);
                            m_userPageSettings.Location = new Point(3, 115);
                            // The width is fixed at 624 instead of derived from the default, which
                            // keeps it inside the 642-pixel control panel.
                            m_userPageSettings.Size = new Size(624, m_userPageSettings.Size.Height);
                            // Registered under "PaperPreference", not the node name
                            // "PageSettings", so callers must look it up by that key.
                            if(!controlList.ContainsKey("PaperPreference"))
                                controlList.Add("PaperPreference", m_userPageSettings);
                        }
                        sysPnlCtrls.Controls.Add(m_userPageSettings);
                    }
                }
                
            }
            catch (Exception) { }
        }

        private void btnBatesNumber_Click(object sender, EventArgs e)
        {
            sysPnlCtrls.Controls.Clear();
            creatBatesNumber();
        }

        /// <summary>
        /// Builds the Bates number section. The control receives both its own node and the whole
        /// main node. No visibility check is made here, because setButtonDisplaySetting already
        /// hides the button when the section is turned off.
        /// </summary>
        private void creatBatesNumber()
        {
            foreach (XmlNode childNode in xMainNode)
            {
                if (childNode.Attributes[ExportConfigKeys.NameKey].Value == "BatesNumberFormat")
                {
                    if (m_userBatesNumberFormat == null)
                    {
                        // Unlike the other sections, the control keeps its default size.
                        m_userBatesNumberFormat = new BatesNumberControl(childNode, xMainNode);
                        m_userBatesNumberFormat.Location = new Point(3, 14);
                        if(!controlList.ContainsKey("BatesNumberFormat"))
                            controlList.Add("BatesNumberFormat", m_userBatesNumberFormat);
                    }
                    sysPnlCtrls.Controls.Add(m_userBatesNumberFormat);
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer's components container is disposed here. Child controls are
            // disposed through base.Dispose while they are still in the control tree; cached
            // sections not currently in sysPnlCtrls are not reached by that.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.sysPnlMain = new GalneVan.Tools.SysPanel.SysPanel();
            this.sysTblPnlMain = new GalneVan.Tools.SysTableLayout.SysTableLayoutPanel();
            this.sysPnlBtns = new GalneVan.Tools.SysPanel.SysPanel();
            this.sysBtnGeneralSettings = new GalneVan.Tools.SysButton.SysButton();
            this.sysBtnBatesNumber = new GalneVan.Tools.SysButton.SysButton();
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
            this.sysPnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysPnlMain.DoubleBuffer = false;
            this.sysPnlMain.IsCurledEdge = false;
            this.sysPnlMain.Location = new System.Drawing.Point(0, 0);
            this.sysPnlMain.Margin = new System.Windows.Forms.Padding(0);
            this.sysPnlMain.Movable = false;
            this.sysPnlMain.Name = "sysPnlMain";
            this.sysPnlMain.PanelBorderColor = GalneVan.Tools.SysPanel.SysPanel.MyEnum.GreyColor;
            this.sysPnlMain.Size = new System.Drawing.Size(758, 408);
            this.sysPnlMain.TabIndex = 0;
            // 
            // sysTblPnlMain
            // 
            this.sysTblPnlMain.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.Single;
            this.sysTblPnlMain.ColumnCount = 2;
            this.sysTblPnlMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.sysTblPnlMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 85F));
            this.sysTblPnlMain.Controls.Add(this.sysPnlBtns, 0, 0);
            this.sysTblPnlMain.Controls.Add(this.sysPnlCtrls, 1, 0);
            this.sysTblPnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysTblPnlMain.Location = new System.Drawing.Point(0, 0);
            this.sysTblPnlMain.Margin = new System.Windows.Forms.Padding(0);
            this.sysTblPnlMain.Name = "sysTblPnlMain";
            this.sysTblPnlMain.RowCount = 1;
            this.sysTblPnlMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.sysTblPnlMain.Size = new System.Drawing.Size(758, 408);
            this.sysTblPnlMain.TabIndex = 0;
            // 
            // sysPnlBtns
            // 
            this.sysPnlBtns.Controls.Add(this.sysBtnGeneralSettings);
            this.sysPnlBtns.Controls.Add(this.sysBtnBatesNumber);
            this.sysPnlBtns.Controls.Add(this.sysBtnPageLayout);
            this.sysPnlBtns.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysPnlBtns.DoubleBuffer = false;
            this.sysPnlBtns.IsCurledEdge = false;
            this.sysPnlBtns.Location = new System.Drawing.Point(1, 1);
            this.sysPnlBtns.Margin = new System.Windows.Forms.Padding(0);
            this.sysPnlBtns.Movable = false;
            this.sysPnlBtns.Name = "sysPnlBtns";
            this.sysPnlBtns.PanelBorderColor = GalneVan.Tools.SysPanel.SysPanel.MyEnum.GreyColor;
            this.sysPnlBtns.Size = new System.Drawing.Size(113, 406);
            this.sysPnlBtns.TabIndex = 0;
            // 
            // sysBtnGeneralSettings
            // 
            this.sysBtnGeneralSettings.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.sysBtnGeneralSettings.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sysBtnGeneralSettings.ForeColor = System.Drawing.Color.MidnightBlue;
            this.sysBtnGeneralSettings.Location = new System.Drawing.Point(5, 26);
            this.sysBtnGeneralSettings.Name = "sysBtnGeneralSettings";
            this.sysBtnGeneralSettings.Size = new System.Drawing.Size(102, 23);
            this.sysBtnGeneralSettings.TabIndex = 2;
            this.sysBtnGeneralSettings.Text = "General Settings";
            this.sysBtnGeneralSettings.UseVisualStyleBackColor = true;
            this.sysBtnGeneralSettings.Click += new System.EventHandler(this.btnGeneralSetting_Click);
            // 
            // sysBtnBatesNumber
            // 
            this.sysBtnBatesNumber.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.sysBtnBatesNumber.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sysBtnBatesNumber.ForeColor = System.Drawing.Color.MidnightBlue;
            this.sysBtnBatesNumber.Location = new System.Drawing.Point(5, 103);
            this.sysBtnBatesNumber.Name = "sysBtnBatesNumber";
            this.sysBtnBatesNumber.Size = new System.Drawing.Size(102, 23);
            this.sysBtnBatesNumber.TabIndex = 1;
            this.sysBtnBatesNumber.Text = "Bates Number";
            this.sysBtnBatesNumber.UseVisualStyleBackColor = true;
            this.sysBtnBatesNumber.Click += new System.EventHandler(this.btnBatesNumber_Click);
            // 
            // sysBtnPageLayout
            // 
            this.sysBtnPageLayout.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.sysBtnPageLayout.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sysBtnPageLayout.ForeColor = System.Drawing.Color.MidnightBlue;
            this.sysBtnPageLayout.Location = new System.Drawing.Point(5, 65);
            this.sysBtnPageLayout.Name = "sysBtnPageLayout";
            this.sysBtnPageLayout.Size = new System.Drawing.Size(102, 23);
            this.sysBtnPageLayout.TabIndex = 0;
            this.sysBtnPageLayout.Text = "Page Layout";
            this.sysBtnPageLayout.UseVisualStyleBackColor = true;
            this.sysBtnPageLayout.Click += new System.EventHandler(this.btnPageLayout_Click);
            // 
            // sysPnlCtrls
            // 
            this.sysPnlCtrls.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysPnlCtrls.DoubleBuffer = false;
            this.sysPnlCtrls.IsCurledEdge = false;
            this.sysPnlCtrls.Location = new System.Drawing.Point(115, 1);
            this.sysPnlCtrls.Margin = new System.Windows.Forms.Padding(0);
            this.sysPnlCtrls.Movable = false;
            this.sysPnlCtrls.Name = "sysPnlCtrls";
            this.sysPnlCtrls.PanelBorderColor = GalneVan.Tools.SysPanel.SysPanel.MyEnum.GreyColor;
            this.sysPnlCtrls.Size = new System.Drawing.Size(642, 406);
            this.sysPnlCtrls.TabIndex = 1;
            // 
            // PDFExportControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.sysPnlMain);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "PDFExportControl";
            this.Size = new System.Drawing.Size(758, 408);
            this.sysPnlMain.ResumeLayout(false);
            this.sysTblPnlMain.ResumeLayout(false);
            this.sysPnlBtns.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
