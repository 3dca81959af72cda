/*
 * A WinForms user control for choosing which item kinds (mail, contacts, calendars, tasks,
 * journals, notes) a category filter applies to. The XML-node constructor styles the master
 * checkbox and the six item checkboxes from the node's attributes and its "category" children, and
 * it copies the master state into GeneralSettings.m_bApplyCategories. Ticking the master checkbox
 * enables the item boxes. If the master is ticked while every item box is clear, validation shows
 * the red error label and sets both m_bInvalidSettings and ExportModuleState.IsLogEnabled. Ticking
 * any item box clears all three again, as does unticking the master.
 */
namespace ExportModule.UserControls
{
    using static ExportModule.Settings;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Xml;

    public class CategoryControl : UserControl
    {
        private XmlNode _objCurrentNode;
        /// <summary>
        /// Static, so all instances share one logger; the XML constructor replaces it on each call
        /// and the parameterless constructor never creates it.
        /// </summary>
        public static Logger.ExceptionLogger m_objLogFile;
        /// <summary>
        /// Scratch colour holder: it first holds the group box back colour, then is overwritten
        /// with each fore colour read from the configuration.
        /// </summary>
        private Color m_objBackColor;
        private XmlDocument m_objFilters;
        private XmlNodeList m_objNodeLists;
        private string[] m_objSplittedString;
        /// <summary>
        /// Set true only when filtering is on but no item box is ticked; public so the hosting form
        /// can read it before exporting.
        /// </summary>
        public bool m_bInvalidSettings;
        private IContainer components;
        private GalneVan.Tools.SysPanel.SysPanel sysPanel1;
        private GalneVan.Tools.SysGroupBox.SysGroupBox sysGrpCategory;
        public GalneVan.Tools.SysCheckBox.SysCheckBox sysChkFilterCategories;
        internal GalneVan.Tools.SysCheckBox.SysCheckBox notesCheckBox;
        internal GalneVan.Tools.SysCheckBox.SysCheckBox sysChkBxMail;
        internal GalneVan.Tools.SysCheckBox.SysCheckBox calendarsCheckBox;
        internal GalneVan.Tools.SysCheckBox.SysCheckBox tasksCheckBox;
        internal GalneVan.Tools.SysCheckBox.SysCheckBox journalsCheckBox;
        internal GalneVan.Tools.SysCheckBox.SysCheckBox contactsCheckBox;
        private GalneVan.Tools.SysLabel.SysLabel sysLblError;

        /// <summary>
        /// Builds the designer layout only, so all captions, colours and visibility keep their
        /// InitializeComponent defaults.
        /// </summary>
        public CategoryControl()
        {
            this.m_objFilters = null;
            this.m_objNodeLists = null;
            this.m_objSplittedString = null;
            this.m_bInvalidSettings = false;
            this.components = null;
            this.InitializeComponent();
        }

        public CategoryControl(XmlNode xmlNode)
        {
            this.m_objFilters = null;
            this.m_objNodeLists = null;
            this.m_objSplittedString = null;
            this.m_bInvalidSettings = false;
            this.components = null;
            CategoryControl.m_objLogFile = new Logger.ExceptionLogger("CategoryControl");
            this.InitializeComponent();
            // The back colour attribute is either "R,G,B" or a known colour name: "240,248,255"
            // gives Color.FromArgb(240, 248, 255), while "White" goes through Color.FromName.
            // These reads sit outside the try block, so a missing attribute or a non-numeric or
            // out-of-range component throws out of the constructor instead of being logged.
            if (xmlNode.Attributes[ExportConfigKeys.BackColorKey].Value.ToString().Contains(","))
            {
                this.m_objSplittedString = xmlNode.Attributes[ExportConfigKeys.BackColorKey].Value.ToString().Split(new char[] { ',' });
                this.m_objBackColor = Color.FromArgb(int.Parse(this.m_objSplittedString[0]), int.Parse(this.m_objSplittedString[1]), int.Parse(this.m_objSplittedString[2]));
            }
            else
            {
                this.m_objBackColor = Color.FromName(xmlNode.Attributes[ExportConfigKeys.BackColorKey].Value.ToString());
            }
            this.sysGrpCategory.BackColor = this.m_objBackColor;
            this.sysChkFilterCategories.Text = xmlNode.Attributes[ExportConfigKeys.ControlNameKey].Value.ToString();
            this.sysChkFilterCategories.Font = new Font(xmlNode.Attributes[ExportConfigKeys.FontKey].Value.ToString(), 8.25f, FontStyle.Bold);
            // The group box already has its back colour, so reusing the field for the fore colour
            // does not affect it.
            this.m_objBackColor = Color.FromName(xmlNode.Attributes[ExportConfigKeys.ForeColorKey].Value.ToString());
            this.sysChkFilterCategories.ForeColor = this.m_objBackColor;
            // bool.Parse accepts only "true" or "false" in any case. Turning the master on here
            // raises CheckedChanged before the children are read, so validation runs with every
            // item box clear and shows the error; a child later configured as checked clears it
            // again through sysPanel1_Validated.
            this.sysChkFilterCategories.Checked = bool.Parse(xmlNode.Attributes[ExportConfigKeys.ValueKey].Value.ToString());
            // The global flag is written only here, so later toggling of the master checkbox does
            // not update it in this control.
            GeneralSettings.m_bApplyCategories = this.sysChkFilterCategories.Checked;
            // Only the child loop is guarded: the first failing child is logged and any remaining
            // children are left unprocessed.
            try
            {
                if (xmlNode.HasChildNodes)
                {
                    foreach (XmlNode node in xmlNode.ChildNodes)
                    {
                        // Child names are matched case-insensitively; any other element is
                        // skipped.
                        if (node.Name.ToLower() == "category")
                        {
                            // The first attribute by position selects the checkbox and also
                            // becomes its caption. For example, a value of "Mails" matches "mails"
                            // and relabels the mail box "Mails". Values matching no case are
                            // ignored, and a repeated value simply reapplies its settings over the
                            // earlier ones.
                            switch (node.Attributes[0].Value.ToString().ToLower())
                            {
                                case "mails":
                                    this.sysChkBxMail.Text = node.Attributes[0].Value.ToString();
                                    this.sysChkBxMail.Font = new Font(node.Attributes[ExportConfigKeys.FontKey].Value.ToString(), 8.25f, FontStyle.Regular);
                                    this.m_objBackColor = Color.FromName(node.Attributes[ExportConfigKeys.ForeColorKey].Value.ToString());
                                    this.sysChkBxMail.ForeColor = this.m_objBackColor;
                                    // The configured visibility overrides the designer default;
                                    // the journals box, for example, starts hidden and appears
                                    // only if its node says so.
                                    this.sysChkBxMail.Visible = Convert.ToBoolean(node.Attributes[ExportConfigKeys.VisibilityKey].Value.ToString());
                                    this.sysChkBxMail.Checked = Convert.ToBoolean(node.Attributes[ExportConfigKeys.ValueKey].Value.ToString());
                                    break;

                                case "contacts":
                                    this.contactsCheckBox.Text = node.Attributes[0].Value.ToString();
                                    this.contactsCheckBox.Font = new Font(node.Attributes[ExportConfigKeys.FontKey].Value.ToString(), 8.25f, FontStyle.Regular);
                                    this.m_objBackColor = Color.FromName(node.Attributes[ExportConfigKeys.ForeColorKey].Value.ToString());
                                    this.contactsCheckBox.ForeColor = this.m_objBackColor;
                                    this.contactsCheckBox.Visible = Convert.ToBoolean(node.Attributes[ExportConfigKeys.VisibilityKey].Value.ToString());
                                    this.contactsCheckBox.Checked = Convert.ToBoolean(node.Attributes[ExportConfigKeys.ValueKey].Value.ToString());
                                    break;

                                case "calendars":
                                    this.calendarsCheckBox.Text = node.Attributes[0].Value.ToString();
                                    this.calendarsCheckBox.Font = new Font(node.Attributes[ExportConfigKeys.FontKey].Value.ToString(), 8.25f, FontStyle.Regular);
                                    this.m_objBackColor = Color.FromName(node.Attributes[ExportConfigKeys.ForeColorKey].Value.ToString());
                                    this.calendarsCheckBox.ForeColor = this.m_objBackColor;
                                    this.calendarsCheckBox.Visible = Convert.ToBoolean(node.Attributes[ExportConfigKeys.VisibilityKey].Value.ToString());
                                    this.calendarsCheckBox.Checked = Convert.ToBoolean(node.Attributes[ExportConfigKeys.ValueKey].Value.ToString());
                                    break;

                                case "tasks":
                                    this.tasksCheckBox.Text = node.Attributes[0].Value.ToString();
                                    this.tasksCheckBox.Font = new Font(node.Attributes[ExportConfigKeys.FontKey].Value.ToString(), 8.25f, FontStyle.Regular);
                                    this.m_objBackColor = Color.FromName(node.Attributes[ExportConfigKeys.ForeColorKey].Value.ToString());
                                    this.tasksCheckBox.ForeColor = this.m_objBackColor;
                                    this.tasksCheckBox.Visible = Convert.ToBoolean(node.Attributes[ExportConfigKeys.VisibilityKey].Value.ToString());
                                    this.tasksCheckBox.Checked = Convert.ToBoolean(node.Attributes[ExportConfigKeys.ValueKey].Value.ToString());
                                    break;

                                case "journals":
                                    this.journalsCheckBox.Text = node.Attributes[0].Value.ToString();
                                    this.journalsCheckBox.Font = new Font(node.Attributes[ExportConfigKeys.FontKey].Value.ToString(), 8.25f, FontStyle.Regular);
                                    this.m_objBackColor = Color.FromName(node.Attributes[ExportConfigKeys.ForeColorKey].Value.ToString());
                                    this.journalsCheckBox.ForeColor = this.m_objBackColor;
                                    this.journalsCheckBox.Visible = Convert.ToBoolean(node.Attributes[ExportConfigKeys.VisibilityKey].Value.ToString());
                                    this.journalsCheckBox.Checked = Convert.ToBoolean(node.Attributes[ExportConfigKeys.ValueKey].Value.ToString());
                                    break;

                                case "notes":
                                    this.notesCheckBox.Text = node.Attributes[0].Value.ToString();
                                    this.notesCheckBox.Font = new Font(node.Attributes[ExportConfigKeys.FontKey].Value.ToString(), 8.25f, FontStyle.Regular);
                                    this.m_objBackColor = Color.FromName(node.Attributes[ExportConfigKeys.ForeColorKey].Value.ToString());
                                    this.notesCheckBox.ForeColor = this.m_objBackColor;
                                    this.notesCheckBox.Visible = Convert.ToBoolean(node.Attributes[ExportConfigKeys.VisibilityKey].Value.ToString());
                                    this.notesCheckBox.Checked = Convert.ToBoolean(node.Attributes[ExportConfigKeys.ValueKey].Value.ToString());
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                m_objLogFile.LogDebug("CategoryControl", "CategoryControl", exception);
            }
        }

        /// <summary>
        /// Item boxes keep their ticks while disabled, so re-enabling restores the earlier choice,
        /// and validation is rerun at once to flag an empty selection. Switching the filter off
        /// clears the invalid state, because with the filter off the item choice is not validated.
        /// </summary>
        private void sysChkFilterCategories_CheckedChanged(object sender, EventArgs e)
        {
            if (this.sysChkFilterCategories.Checked)
            {
                this.sysChkBxMail.Enabled = true;
                this.contactsCheckBox.Enabled = true;
                this.calendarsCheckBox.Enabled = true;
                this.tasksCheckBox.Enabled = true;
                this.journalsCheckBox.Enabled = true;
                this.notesCheckBox.Enabled = true;
                this.sysGrpCategory_Validated(this.sysGrpCategory, new EventArgs());
            }
            else
            {
                this.sysChkBxMail.Enabled = false;
                this.contactsCheckBox.Enabled = false;
                this.calendarsCheckBox.Enabled = false;
                this.tasksCheckBox.Enabled = false;
                this.journalsCheckBox.Enabled = false;
                this.notesCheckBox.Enabled = false;
                ExportModuleState.IsLogEnabled = false;
                this.m_bInvalidSettings = false;
                this.sysLblError.Visible = false;
            }
        }

        /// <summary>
        /// Each call loads a new XmlDocument from the export settings path and discards the
        /// previous one; Load throws if the file is missing or malformed.
        /// </summary>
        private void sysFromDatePickr_CloseUp(object sender, EventArgs e)
        {
            this.m_objFilters = new XmlDocument();
            this.m_objFilters.Load(ExportConfigKeys.ExportSettingsFilePath);
        }

        /// <summary>
        /// The check counts hidden boxes too, so a ticked invisible box still satisfies it. This
        /// handler only raises the error; clearing it is left to sysPanel1_Validated or to
        /// unticking the master.
        /// </summary>
        private void sysGrpCategory_Validated(object sender, EventArgs e)
        {
            if (this.sysChkFilterCategories.Checked && (((!this.sysChkBxMail.Checked && !this.contactsCheckBox.Checked) && (!this.calendarsCheckBox.Checked && !this.tasksCheckBox.Checked)) && (!this.journalsCheckBox.Checked && !this.notesCheckBox.Checked)))
            {
                ExportModuleState.IsLogEnabled = true;
                this.m_bInvalidSettings = true;
                this.sysLblError.Visible = true;
            }
        }

        /// <summary>
        /// Despite its name, this handler is wired to CheckedChanged on all six item boxes and
        /// casts the sender to CheckBox. Unticking a box never re-raises the error; that happens
        /// only at the next group validation or when the master is re-ticked.
        /// </summary>
        private void sysPanel1_Validated(object sender, EventArgs e)
        {
            CheckBox box = (CheckBox)sender;
            if (box.Checked && this.sysLblError.Visible)
            {
                this.sysLblError.Visible = false;
                this.m_bInvalidSettings = false;
                ExportModuleState.IsLogEnabled = false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: a docked panel holds a docked group box of 736 by 127 pixels. Its
        /// caption is blank spaces, so the master checkbox at (6, 1) sits in the caption area. The
        /// item boxes start disabled to match the unticked master, and all event handlers are
        /// attached here.
        /// </summary>
        private void InitializeComponent()
        {
            this.sysPanel1 = new GalneVan.Tools.SysPanel.SysPanel();
            this.sysGrpCategory = new GalneVan.Tools.SysGroupBox.SysGroupBox();
            this.sysLblError = new GalneVan.Tools.SysLabel.SysLabel();
            this.sysChkFilterCategories = new GalneVan.Tools.SysCheckBox.SysCheckBox();
            this.notesCheckBox = new GalneVan.Tools.SysCheckBox.SysCheckBox();
            this.sysChkBxMail = new GalneVan.Tools.SysCheckBox.SysCheckBox();
            this.calendarsCheckBox = new GalneVan.Tools.SysCheckBox.SysCheckBox();
            this.tasksCheckBox = new GalneVan.Tools.SysCheckBox.SysCheckBox();
            this.journalsCheckBox = new GalneVan.Tools.SysCheckBox.SysCheckBox();
            this.contactsCheckBox = new GalneVan.Tools.SysCheckBox.SysCheckBox();
            this.sysPanel1.SuspendLayout();
            this.sysGrpCategory.SuspendLayout();
            base.SuspendLayout();
            this.sysPanel1.Controls.Add(this.sysGrpCategory);
            this.sysPanel1.Dock = DockStyle.Fill;
            this.sysPanel1.DoubleBuffer = false;
            this.sysPanel1.IsCurledEdge = false;
            this.sysPanel1.Location = new Point(0, 0);
            this.sysPanel1.Movable = false;
            this.sysPanel1.Name = "sysPanel1";
            this.sysPanel1.PanelBorderColor = 0;
            this.sysPanel1.Size = new Size(0x2e0, 0x7f);
            this.sysPanel1.TabIndex = 0;
            this.sysGrpCategory.Controls.Add(this.sysLblError);
            this.sysGrpCategory.Controls.Add(this.sysChkFilterCategories);
            this.sysGrpCategory.Controls.Add(this.notesCheckBox);
            this.sysGrpCategory.Controls.Add(this.sysChkBxMail);
            this.sysGrpCategory.Controls.Add(this.calendarsCheckBox);
            this.sysGrpCategory.Controls.Add(this.tasksCheckBox);
            this.sysGrpCategory.Controls.Add(this.journalsCheckBox);
            this.sysGrpCategory.Controls.Add(this.contactsCheckBox);
            this.sysGrpCategory.Dock = DockStyle.Fill;
            this.sysGrpCategory.GroupBoxBorderColor = Color.Empty;
            this.sysGrpCategory.Location = new Point(0, 0);
            this.sysGrpCategory.Name = "sysGrpCategory";
            this.sysGrpCategory.Size = new Size(0x2e0, 0x7f);
            this.sysGrpCategory.TabIndex = 0;
            this.sysGrpCategory.TabStop = false;
            this.sysGrpCategory.Text = "                          ";
            this.sysGrpCategory.Validated += new EventHandler(this.sysGrpCategory_Validated);
            this.sysLblError.AutoSize = true;
            this.sysLblError.Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.sysLblError.ForeColor = Color.Red;
            this.sysLblError.Location = new Point(0x7a, 0x66);
            this.sysLblError.Movable = false;
            this.sysLblError.Name = "sysLblError";
            this.sysLblError.Size = new Size(0xb5, 13);
            this.sysLblError.TabIndex = 0x23;
            this.sysLblError.Text = "Please select atleast one category.";
            this.sysLblError.Visible = false;
            this.sysChkFilterCategories.AutoSize = true;
            this.sysChkFilterCategories.Location = new Point(6, 1);
            this.sysChkFilterCategories.Name = "sysChkFilterCategories";
            this.sysChkFilterCategories.Size = new Size(15, 14);
            this.sysChkFilterCategories.TabIndex = 34;
            this.sysChkFilterCategories.UseVisualStyleBackColor = true;
            this.sysChkFilterCategories.CheckedChanged += new EventHandler(this.sysChkFilterCategories_CheckedChanged);
            this.notesCheckBox.AutoSize = true;
            this.notesCheckBox.Enabled = false;
            this.notesCheckBox.Font = new Font("Segoe UI", 8.25f);
            this.notesCheckBox.ForeColor = Color.MidnightBlue;
            this.notesCheckBox.Location = new Point(0x12b, 0x49);
            this.notesCheckBox.Name = "sysChkBxNotes";
            this.notesCheckBox.Size = new Size(0x38, 0x11);
            this.notesCheckBox.TabIndex = 33;
            this.notesCheckBox.Text = "Notes";
            this.notesCheckBox.UseVisualStyleBackColor = true;
            this.notesCheckBox.CheckedChanged += new EventHandler(this.sysPanel1_Validated);
            this.sysChkBxMail.AutoSize = true;
            this.sysChkBxMail.Enabled = false;
            this.sysChkBxMail.Font = new Font("Segoe UI", 8.25f);
            this.sysChkBxMail.ForeColor = Color.MidnightBlue;
            this.sysChkBxMail.Location = new Point(0x7d, 0x1f);
            this.sysChkBxMail.Name = "sysChkBxMail";
            this.sysChkBxMail.Size = new Size(0x30, 0x11);
            this.sysChkBxMail.TabIndex = 28;
            this.sysChkBxMail.Text = "Mail";
            this.sysChkBxMail.UseVisualStyleBackColor = true;
            this.sysChkBxMail.CheckedChanged += new EventHandler(this.sysPanel1_Validated);
            this.calendarsCheckBox.AutoSize = true;
            this.calendarsCheckBox.BackColor = Color.Transparent;
            this.calendarsCheckBox.Enabled = false;
            this.calendarsCheckBox.Font = new Font("Segoe UI", 8.25f);
            this.calendarsCheckBox.ForeColor = Color.MidnightBlue;
            this.calendarsCheckBox.Location = new Point(0x1ed, 0x1f);
            this.calendarsCheckBox.Name = "sysChkBxCalenders";
            this.calendarsCheckBox.Size = new Size(0x4d, 0x11);
            this.calendarsCheckBox.TabIndex = 32;
            this.calendarsCheckBox.Text = "Calendars";
            this.calendarsCheckBox.UseVisualStyleBackColor = false;
            this.calendarsCheckBox.CheckedChanged += new EventHandler(this.sysPanel1_Validated);
            this.tasksCheckBox.AutoSize = true;
            this.tasksCheckBox.Enabled = false;
            this.tasksCheckBox.Font = new Font("Segoe UI", 8.25f);
            this.tasksCheckBox.ForeColor = Color.MidnightBlue;
            this.tasksCheckBox.Location = new Point(0x7d, 0x49);
            this.tasksCheckBox.Name = "sysChkBxTask";
            this.tasksCheckBox.Size = new Size(0x30, 0x11);
            this.tasksCheckBox.TabIndex = 29;
            this.tasksCheckBox.Text = "Task";
            this.tasksCheckBox.UseVisualStyleBackColor = true;
            this.tasksCheckBox.CheckedChanged += new EventHandler(this.sysPanel1_Validated);
            this.journalsCheckBox.AutoSize = true;
            this.journalsCheckBox.Enabled = false;
            this.journalsCheckBox.Font = new Font("Segoe UI", 8.25f);
            this.journalsCheckBox.ForeColor = Color.MidnightBlue;
            this.journalsCheckBox.Location = new Point(0x1ed, 0x49);
            this.journalsCheckBox.Name = "sysChkBxJournals";
            this.journalsCheckBox.Size = new Size(0x45, 0x11);
            this.journalsCheckBox.TabIndex = 31;
            this.journalsCheckBox.Text = "Journals";
            this.journalsCheckBox.UseVisualStyleBackColor = true;
            this.journalsCheckBox.Visible = false;
            this.journalsCheckBox.CheckedChanged += new EventHandler(this.sysPanel1_Validated);
            this.contactsCheckBox.AutoSize = true;
            this.contactsCheckBox.Enabled = false;
            this.contactsCheckBox.Font = new Font("Segoe UI", 8.25f);
            this.contactsCheckBox.ForeColor = Color.MidnightBlue;
            this.contactsCheckBox.Location = new Point(0x12b, 0x1f);
            this.contactsCheckBox.Name = "sysChkBxContacts";
            this.contactsCheckBox.Size = new Size(0x47, 0x11);
            this.contactsCheckBox.TabIndex = 30;
            this.contactsCheckBox.Text = "Contacts";
            this.contactsCheckBox.UseVisualStyleBackColor = true;
            this.contactsCheckBox.CheckedChanged += new EventHandler(this.sysPanel1_Validated);
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.Controls.Add(this.sysPanel1);
            base.Name = "CategoryControl";
            base.Size = new Size(0x2e0, 0x7f);
            this.sysPanel1.ResumeLayout(false);
            this.sysGrpCategory.ResumeLayout(false);
            this.sysGrpCategory.PerformLayout();
            base.ResumeLayout(false);
        }
    }
}
