/*
 * Fills the paper layout control from an XML settings node. The node's back color tints both group
 * boxes, its child nodes pick the orientation, the page size list is loaded from every
 * PageSettings element in the shared settings document, and the node's own value attribute picks
 * the size. All steps sit in one try block, so an exception at any step silently skips every step
 * after it.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace ExportModule.UserControls
{
    public partial class PaperPreference : UserControl
    {
        public PaperPreference()
        {
            InitializeComponent();
        }

        public PaperPreference(XmlNode xmlNode)
        {
            InitializeComponent();

            Color colr;
            
            string[] color =null ;
            try
            {
                // A comma means an "r,g,b" triple such as "240,240,240", which is passed to
                // Color.FromArgb, and only the first three parts are read. Otherwise the text is
                // taken as a color name.
                if (xmlNode.Attributes[Settings.ExportConfigKeys.BackColorKey].Value.ToString().Contains(","))
                {
                    color = xmlNode.Attributes[Settings.ExportConfigKeys.BackColorKey].Value.ToString().Split(',');
                    colr = Color.FromArgb(int.Parse(color[0]), int.Parse(color[1]), int.Parse(color[2]));
                }
                else
                {
                    colr = Color.FromName(xmlNode.Attributes[Settings.ExportConfigKeys.BackColorKey].Value.ToString());
                }
                grbPageSize.BackColor = colr;
                grbPageFormat.BackColor = colr;
                if (xmlNode.HasChildNodes)
                {
                    foreach (XmlNode xmlChildNode in xmlNode.ChildNodes)
                    {
                        // The name is compared case-sensitively and the value case-insensitively.
                        // Both buttons share grbPageFormat, so checking one unchecks the other and
                        // the last matching child wins.
                        if (xmlChildNode.Attributes[Settings.ExportConfigKeys.NameKey].Value == "Landscape" && xmlChildNode.Attributes[Settings.ExportConfigKeys.ValueKey].Value.ToString().ToLower() == "true")
                            LandscapeRadio.Checked = true;
                        else if (xmlChildNode.Attributes[Settings.ExportConfigKeys.NameKey].Value == "Portrait" && xmlChildNode.Attributes[Settings.ExportConfigKeys.ValueKey].Value.ToString().ToLower() == "true")
                            PortraitRadio.Checked = true;
                    }
                    if (LandscapeRadio.Checked == false && PortraitRadio.Checked == false)
                    {
                        LandscapeRadio.Checked = true;
                    }
                }
                XmlNodeList list = null;
                // Each child's TextKey attribute becomes one item, in document order, with no
                // check for duplicates.
                list = Settings.ExportConfigKeys.SettingsDocument.GetElementsByTagName("PageSettings");
                foreach (XmlNode node in list)
                {
                    foreach (XmlNode pageChildNode in node)
                    {
                        cmBoxPageSize.Items.Add(pageChildNode.Attributes[Settings.ExportConfigKeys.TextKey].Value.ToString());
                    }
                }
                // The stored value must match an item's text exactly to be selected.
                cmBoxPageSize.SelectedItem = xmlNode.Attributes[Settings.ExportConfigKeys.ValueKey].Value.ToString();

            }
            catch (Exception)
            {
                
            }
        }
    }
}
