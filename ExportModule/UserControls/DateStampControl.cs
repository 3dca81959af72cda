/*
 * Builds a date-stamp options panel from an XML node. The node's attributes give the group box
 * color and the check box caption, font and checked state, and its first two child nodes give the
 * selected position and format. The combo box choices come from the shared settings document, and
 * the check box enables or disables both combo boxes.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using GalneVan.Tools;


namespace ExportModule.UserControls
{
    public partial class DateStampControl : UserControl
    {
        #region Variables Declaration

        XmlNode m_XmlDateStamp;
        Color m_ColorDate;
        string[] m_arrColor;

        #endregion

        #region Constructor

        public DateStampControl()
        {
            m_arrColor = null;
            components = null;
            InitializeComponent();
        }

        /// <summary>
        /// Requires the BackColor, font, DIVISION and ValueKey attributes and at least two child
        /// nodes; a missing one ends in NullReferenceException, and a non-boolean ValueKey in
        /// FormatException.
        /// </summary>
        public DateStampControl(XmlNode f_xmlCtrl)
        {
            m_arrColor = null;
            components = null;
            m_XmlDateStamp = f_xmlCtrl;
            InitializeComponent();
            // A value such as "120,200,255" splits into three parts and gives Color.FromArgb(120,
            // 200, 255); a value without a comma, such as "Red", is looked up as a known color
            // name.
            if (f_xmlCtrl.Attributes["BackColor"].Value.ToString().Contains(","))
            {
                m_arrColor = f_xmlCtrl.Attributes["BackColor"].Value.ToString().Split(',');
                m_ColorDate = Color.FromArgb(Int32.Parse(m_arrColor[0]), Int32.Parse(m_arrColor[1]), Int32.Parse(m_arrColor[2]));
            }
            else
            {
                m_ColorDate = Color.FromName(f_xmlCtrl.Attributes["BackColor"].Value.ToString());
            }
            m_sysGrpDateBates.BackColor = m_ColorDate;
            
            stampCheckBox.Text = f_xmlCtrl.Attributes[Settings.ExportConfigKeys.DIVISION].Value.ToString();
            stampCheckBox.Checked = Boolean.Parse(f_xmlCtrl.Attributes[Settings.ExportConfigKeys.ValueKey].Value.ToString());
            // Setting Checked to the value it already has raises no CheckedChanged, so the handler
            // is called directly to make the combo boxes' Enabled state match the check box in
            // every case.
            m_sysChkDateStamp_CheckedChanged(stampCheckBox, new EventArgs());
            stampCheckBox.Font = new System.Drawing.Font(f_xmlCtrl.Attributes["font"].Value.ToString(), 8.25F, FontStyle.Bold);
            // Only the first DateFormat element is read; each of its child nodes adds its DIVISION
            // attribute as one format choice.
            XmlNodeList nl_noames = Settings.ExportConfigKeys.SettingsDocument.GetElementsByTagName("DateFormat");
            XmlNode n_dates = nl_noames[0];
            foreach (XmlNode node_dates in n_dates)
            {
                formatComboBox.Items.Add(node_dates.Attributes[Settings.ExportConfigKeys.DIVISION].Value.ToString());
            }
            nl_noames = Settings.ExportConfigKeys.SettingsDocument.GetElementsByTagName("DateStamp");
            n_dates = nl_noames[0];
            foreach (XmlNode node_dates in n_dates)
            {
                positionComboBox.Items.Add(node_dates.Attributes[Settings.ExportConfigKeys.DIVISION].Value.ToString());
            }
            // Runs after both lists are filled; child 0 holds the position and child 1 the format.
            positionComboBox.Text = f_xmlCtrl.ChildNodes[0].Attributes[Settings.ExportConfigKeys.ValueKey].Value.ToString();
            formatComboBox.Text = f_xmlCtrl.ChildNodes[1].Attributes[Settings.ExportConfigKeys.ValueKey].Value.ToString();
         }
        #endregion
        #region Event Handlers

        /// <summary>
        /// Event handler to be called when the checked property of the check datestamp is changed
        /// Events :- Checked
        /// Parameters :- e - Event parameter
        /// m - EventArgs   
        /// </summary>
        private void m_sysChkDateStamp_CheckedChanged(object e, EventArgs m)
        {
            if (stampCheckBox.Checked)
            {
                formatComboBox.Enabled = true;
                positionComboBox.Enabled = true;
            }
            else
            {
                formatComboBox.Enabled = false;
                positionComboBox.Enabled = false;
            }
        }

        #endregion

        #region UseControl events

        protected override void Dispose(bool p_disposing)
        {
            if (p_disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(p_disposing);
        }

        #endregion
    }
}
