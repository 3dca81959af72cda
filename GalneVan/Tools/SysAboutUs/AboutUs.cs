using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace GalneVan.Tools.SysAboutUs
{
    /// <summary>
    /// About window: product name and version, copyright line (company, year) and web site link.
    /// </summary>
    public class AboutUs : Form
    {
        private Label m_lblProduct;
        private Label m_lblVersion;
        private Label m_lblCopyright;
        private LinkLabel m_lnkWebSite;

        /// <summary>
        /// Layout is built in code; the labels stay blank until SetFields is called.
        /// </summary>
        public AboutUs()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            BackColor = Color.White;
            ClientSize = new Size(360, 170);
            Font = new Font("Segoe UI", 9f);
            m_lblProduct = new Label { Location = new Point(20, 20), AutoSize = true, Font = new Font("Segoe UI", 12f, FontStyle.Bold), ForeColor = Color.MidnightBlue };
            m_lblVersion = new Label { Location = new Point(20, 55), AutoSize = true };
            m_lblCopyright = new Label { Location = new Point(20, 80), AutoSize = true };
            m_lnkWebSite = new LinkLabel { Location = new Point(20, 105), AutoSize = true };
            m_lnkWebSite.LinkClicked += WebSiteClicked;
            Button l_btnOk = new Button { Text = "&OK", DialogResult = DialogResult.OK, Location = new Point(265, 132), Size = new Size(80, 26) };
            // OK is both accept and cancel button, so Enter and Esc both close with
            // DialogResult.OK.
            AcceptButton = l_btnOk;
            CancelButton = l_btnOk;
            Controls.AddRange(new Control[] { m_lblProduct, m_lblVersion, m_lblCopyright, m_lnkWebSite, l_btnOk });
        }

        public void SetFields(AboutUsParams p_objParams)
        {
            Text = "About " + p_objParams.ProductName;
            m_lblProduct.Text = p_objParams.ProductName;
            m_lblVersion.Text = "Version " + p_objParams.ProductVersion;
            // A null or empty Year falls back to SysUtil.Year.
            string l_strYear = string.IsNullOrEmpty(p_objParams.Year) ? SysUtil.Year : p_objParams.Year;
            // Trim drops the trailing space left when CompanyName is null or empty.
            m_lblCopyright.Text = ("Copyright © " + l_strYear + " " + p_objParams.CompanyName).Trim();
            m_lnkWebSite.Text = p_objParams.ProductWebSite;
        }

        private void WebSiteClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // The link text is passed to Process.Start as it stands; any failure to open it is
                // ignored.
                Process.Start(m_lnkWebSite.Text);
            }
            catch (Exception)
            {
            }
        }
    }
}
