using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace ExportModule.UserControls
{
    /// <summary>
    /// Class used to provide user interface for the Naming Convention Control
    /// </summary>
    public class NamingConvention : UserControl
    {
        private XmlNode xmlNode;
        private XmlDocument xmlDocExportSettings = null;
        private System.Drawing.Color colorSelected;
        private string[] strArrColor = null;

        private System.ComponentModel.IContainer components = null;
        private GalneVan.Tools.SysPanel.SysPanel sysPanel1;
        private GalneVan.Tools.SysGroupBox.SysGroupBox sysGrpNamingConvension;
        private GalneVan.Tools.SysLabel.SysLabel sysLblNamingConvention;
        internal System.Windows.Forms.ComboBox conventionComboBox;
        private GalneVan.Tools.SysLabel.SysLabel sysLabel1;

        #region "Constructor"
        /// <summary>
        /// Constructor
        /// </summary>
        public NamingConvention()
        {
            // The parameterless constructor only builds the designer layout; the combo box stays
            // empty and no XML styling is applied.
            strArrColor = null;
            InitializeComponent();
        }
        /// <summary>
        /// Constructor is used to initialize xml node
        /// </summary>
        /// <param name="xmlNode">It takes xml node as a parameter</param>
        public NamingConvention(XmlNode xmlNode)
        {
            strArrColor = null;
            //Initializes the NamingConvention Constructor
            InitializeComponent();

            //Initializes the xmlNode  
            this.xmlNode = xmlNode;

            #region "code"
            // Any missing attribute, bad number or bad boolean lands in the empty catch, so every
            // step after the failing one is skipped and the panel keeps the designer defaults
            // ("sysGroupBox1", no combo items).
            try
            {
                //initializes the strArrColor with the selected node value of the BackColor attribute
                if (xmlNode.Attributes[Settings.ExportConfigKeys.BackColorKey].Value.ToString().Contains(","))
                {
                    // A comma marks an "R,G,B" triple, e.g. "255,128,0" gives FromArgb(255,128,0);
                    // a part outside 0 to 255 throws, and fewer than three parts throw
                    // IndexOutOfRange.
                    strArrColor = xmlNode.Attributes[Settings.ExportConfigKeys.BackColorKey].Value.ToString().Split(',');
                    // Index 0, 1 and 2 are taken as red, green and blue.
                    colorSelected = System.Drawing.Color.FromArgb(Int32.Parse(strArrColor[0]), Int32.Parse(strArrColor[1]), Int32.Parse(strArrColor[2]));
                }
                else
                {
                    // Without a comma the value is read as a known colour name; FromName does not
                    // throw on an unknown name.
                    colorSelected = System.Drawing.Color.FromName(xmlNode.Attributes[Settings.ExportConfigKeys.BackColorKey].Value.ToString());
                }

                //sets Back Color attribute selected node value to the sysNamingConvension(Group box control)
                this.sysGrpNamingConvension.BackColor = colorSelected;
                //sets Font Size attribute selected node value to the sysNamingConvension(Group box control)
                this.sysGrpNamingConvension.Font = new System.Drawing.Font(xmlNode.Attributes[Settings.ExportConfigKeys.FontKey].Value.ToString(), 8.25F, System.Drawing.FontStyle.Bold);
                //initializes colorSelected object for sets the selected node value of the ForeColor attribute
                colorSelected = System.Drawing.Color.FromName(xmlNode.Attributes[Settings.ExportConfigKeys.ForeColorKey].Value.ToString());
                //sets Fore Color attribute selected node value to the sysNamingConvension(Group box control)
                this.sysGrpNamingConvension.ForeColor = colorSelected;
                //sets Text attribute selected node value to the sysNamingConvension(Group box control)
                this.sysGrpNamingConvension.Text = xmlNode.Attributes[Settings.ExportConfigKeys.TextKey].Value.ToString();

                //checks if the xmlNode has the Child nodes 
                if (xmlNode.HasChildNodes)
                {

                    // i follows the position of each added item, so it is the index to select when
                    // that child's Value is "true"; if several children are true, the last one
                    // wins.
                    int i = 0;
                    //loops till the end of the xmlNode.ChildNodes
                    foreach (XmlNode node in xmlNode.ChildNodes)
                    {
                        //insert every name from the xml so that the combobox items gets initialized with the node value
                        conventionComboBox.Items.Add(node.Attributes[Settings.ExportConfigKeys.NameKey].Value.ToString());

                        //checks if the value attribute of the node is true
                        if (Convert.ToBoolean(node.Attributes[Settings.ExportConfigKeys.ValueKey].Value.ToString()))
                        {
                            //initializes the combobox index(selecteditem) to the i(which decides at which index we need to store the item)
                            conventionComboBox.SelectedIndex = i;
                        }
                        //increment to initialize the combobox items
                        i = i + 1;

                    }
                }
                else
                {
                    // With no children under this node, the items come from every NamingConvention
                    // element in the shared settings document, and no item is preselected here.
                    XmlNodeList nodeList = null;
                    //gets the NamingConvention node from the settings document
                    nodeList = Settings.ExportConfigKeys.SettingsDocument.GetElementsByTagName("NamingConvention");
                    //loops till the end of the nodeList
                    foreach (XmlNode xmlNode1 in nodeList)
                    {
                        //loops till the end of the xmlNode1
                        foreach (XmlNode node in xmlNode1)
                        {
                            //insert every name from the xml so that the combobox items gets initialized with the node value
                            conventionComboBox.Items.Add(node.Attributes[Settings.ExportConfigKeys.NameKey].Value.ToString());

                        }
                    }
                }
                //finally sets the selected item of the combo box(selected from the xml)
                this.conventionComboBox.SelectedItem = xmlNode.Attributes[Settings.ExportConfigKeys.ValueKey].Value.ToString();
            }
            catch (Exception) { }
            #endregion
        }
        #endregion

        #region "Private Method"
        /// <summary>
        /// Empty handler; the choice is read later through conventionComboBox, which is internal
        /// for that reason.
        /// </summary>
        private void cmbNamingConvention_SelectedIndexChanged(object sender, EventArgs e)
        {
        }
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components is never assigned in InitializeComponent, so it stays null and this
            // branch does not run; child controls are disposed through base.Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.sysPanel1 = new GalneVan.Tools.SysPanel.SysPanel();
            this.sysGrpNamingConvension = new GalneVan.Tools.SysGroupBox.SysGroupBox();
            this.sysLabel1 = new GalneVan.Tools.SysLabel.SysLabel();
            this.sysLblNamingConvention = new GalneVan.Tools.SysLabel.SysLabel();
            this.conventionComboBox = new System.Windows.Forms.ComboBox();
            this.sysPanel1.SuspendLayout();
            this.sysGrpNamingConvension.SuspendLayout();
            this.SuspendLayout();
            // 
            // sysPanel1
            // 
            this.sysPanel1.Controls.Add(this.sysGrpNamingConvension);
            this.sysPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysPanel1.DoubleBuffer = false;
            this.sysPanel1.IsCurledEdge = false;
            this.sysPanel1.Location = new System.Drawing.Point(0, 0);
            this.sysPanel1.Movable = false;
            this.sysPanel1.Name = "sysPanel1";
            this.sysPanel1.PanelBorderColor = default(GalneVan.Tools.SysPanel.SysPanel.MyEnum);
            this.sysPanel1.Size = new System.Drawing.Size(629, 115);
            this.sysPanel1.TabIndex = 0;
            // 
            // sysGrpNamingConvension
            // 
            this.sysGrpNamingConvension.Controls.Add(this.sysLabel1);
            this.sysGrpNamingConvension.Controls.Add(this.sysLblNamingConvention);
            this.sysGrpNamingConvension.Controls.Add(this.conventionComboBox);
            this.sysGrpNamingConvension.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysGrpNamingConvension.GroupBoxBorderColor = System.Drawing.Color.Empty;
            this.sysGrpNamingConvension.Location = new System.Drawing.Point(0, 0);
            this.sysGrpNamingConvension.Name = "sysGrpNamingConvension";
            this.sysGrpNamingConvension.Size = new System.Drawing.Size(629, 115);
            this.sysGrpNamingConvension.TabIndex = 1;
            this.sysGrpNamingConvension.TabStop = false;
            this.sysGrpNamingConvension.Text = "sysGroupBox1";
            // 
            // sysLabel1
            // 
            this.sysLabel1.AutoSize = true;
            this.sysLabel1.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.sysLabel1.ForeColor = System.Drawing.Color.Red;
            this.sysLabel1.Location = new System.Drawing.Point(96, 70);
            this.sysLabel1.Movable = false;
            this.sysLabel1.Name = "sysLabel1";
            this.sysLabel1.Size = new System.Drawing.Size(383, 13);
            this.sysLabel1.TabIndex = 3;
            this.sysLabel1.Text = "*Naming convention is applicable for Mails only (Except 'AutoIncrement').";
            // 
            // sysLblNamingConvention
            // 
            this.sysLblNamingConvention.AutoSize = true;
            this.sysLblNamingConvention.BackColor = System.Drawing.Color.Transparent;
            this.sysLblNamingConvention.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.sysLblNamingConvention.ForeColor = System.Drawing.Color.MidnightBlue;
            this.sysLblNamingConvention.Location = new System.Drawing.Point(96, 38);
            this.sysLblNamingConvention.Movable = false;
            this.sysLblNamingConvention.Name = "sysLblNamingConvention";
            this.sysLblNamingConvention.Size = new System.Drawing.Size(116, 13);
            this.sysLblNamingConvention.TabIndex = 2;
            this.sysLblNamingConvention.Text = "Naming Convention :";
            // 
            // conventionComboBox
            // 
            this.conventionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.conventionComboBox.FormattingEnabled = true;
            this.conventionComboBox.Location = new System.Drawing.Point(257, 35);
            this.conventionComboBox.Name = "cmbNamingConvention";
            this.conventionComboBox.Size = new System.Drawing.Size(326, 21);
            this.conventionComboBox.TabIndex = 1;
            this.conventionComboBox.SelectedIndexChanged += new System.EventHandler(this.cmbNamingConvention_SelectedIndexChanged);
            // 
            // NamingConvention
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.sysPanel1);
            this.Name = "NamingConvention";
            this.Size = new System.Drawing.Size(629, 115);
            this.sysPanel1.ResumeLayout(false);
            this.sysGrpNamingConvension.ResumeLayout(false);
            this.sysGrpNamingConvension.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
