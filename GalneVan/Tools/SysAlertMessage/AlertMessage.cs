using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace GalneVan.Tools.SysAlertMessage
{
    /// <summary>
    /// The program's message box: icon, message, optional link and company line, and the buttons
    /// of the chosen Choice; the button pressed is the DialogResult.
    /// </summary>
    public class AlertMessage : Form
    {
        protected PictureBox m_picIcon;
        protected Control m_ctlMessage;
        protected LinkLabel m_lnkLink;
        protected Label m_lblCompany;
        protected FlowLayoutPanel m_pnlButtons;
        private string m_strLinkValue;

        public AlertMessage()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            BackColor = Color.White;
            Font = new Font("Segoe UI", 9f);
            // MessageSize is virtual and is called here from the base constructor, so an override
            // runs before the derived class's constructor body and must not rely on its fields.
            // With the default 300x60 the client area is 390x140.
            ClientSize = MessageSize() + new Size(90, 80);

            m_picIcon = new PictureBox { Location = new Point(16, 16), Size = new Size(32, 32), SizeMode = PictureBoxSizeMode.CenterImage };
            m_ctlMessage = CreateMessageControl();
            m_ctlMessage.Location = new Point(64, 16);
            m_ctlMessage.Size = MessageSize();
            // The link and company line are placed from the bottom. At height 140 the link sits at
            // y 78 and the company label at y 108, which is inside the 40 pixel button bar docked
            // at y 100 to 140.
            m_lnkLink = new LinkLabel { Location = new Point(64, ClientSize.Height - 62), AutoSize = true, Visible = false };
            m_lnkLink.LinkClicked += LinkClicked;
            m_lblCompany = new Label { Location = new Point(12, ClientSize.Height - 32), AutoSize = true, ForeColor = Color.Gray };
            m_pnlButtons = new FlowLayoutPanel
            {
                FlowDirection = FlowDirection.RightToLeft,
                Dock = DockStyle.Bottom,
                Height = 40,
                Padding = new Padding(6)
            };
            Controls.Add(m_ctlMessage);
            Controls.Add(m_picIcon);
            Controls.Add(m_lnkLink);
            Controls.Add(m_lblCompany);
            Controls.Add(m_pnlButtons);
            // The company label overlaps the bottom-docked button bar, so it is raised to stay
            // drawn above it.
            m_lblCompany.BringToFront();
        }

        /// <summary>
        /// Size of the message area.
        /// </summary>
        protected virtual Size MessageSize()
        {
            return new Size(300, 60);
        }

        /// <summary>
        /// The control that shows the message text.
        /// </summary>
        protected virtual Control CreateMessageControl()
        {
            return new Label { AutoEllipsis = true };
        }

        /// <summary>
        /// Look of the buttons.
        /// </summary>
        protected virtual void StyleButton(Button p_objButton)
        {
        }

        public void SetFeilds(AlertParams p_objParams)
        {
            m_ctlMessage.Text = p_objParams.Message;
            // The link is shown only when LinkText is set. An empty LinkValue makes the click open
            // the link text itself.
            if (!string.IsNullOrEmpty(p_objParams.LinkText))
            {
                m_lnkLink.Text = p_objParams.LinkText;
                m_strLinkValue = string.IsNullOrEmpty(p_objParams.LinkValue) ? p_objParams.LinkText : p_objParams.LinkValue;
                m_lnkLink.Visible = true;
            }
            m_lblCompany.Text = p_objParams.CompanyName;
            m_picIcon.Image = GetIcon(p_objParams.ObjIconType).ToBitmap();

            // The panel flows right to left, so the first button added ends up rightmost. For
            // YesOrNo, No sits right of Yes.
            m_pnlButtons.Controls.Clear();
            switch (p_objParams.ChoiceButton)
            {
                case Choice.YesOrNo:
                    AddButton("&No", DialogResult.No);
                    AcceptButton = AddButton("&Yes", DialogResult.Yes);
                    break;
                // Cancel is added first, so it sits right of Retry. Escape gives Cancel and Enter
                // gives Retry.
                case Choice.RECYCLE:
                    CancelButton = AddButton("&Cancel", DialogResult.Cancel);
                    AcceptButton = AddButton("&Retry", DialogResult.Retry);
                    break;
                default:
                    AcceptButton = AddButton("&OK", DialogResult.OK);
                    // With a single OK button, Enter and Escape both close the form with OK.
                    CancelButton = AcceptButton;
                    break;
            }
        }

        private Button AddButton(string p_strText, DialogResult p_objResult)
        {
            Button l_objButton = new Button { Text = p_strText, DialogResult = p_objResult, Size = new Size(80, 26) };
            StyleButton(l_objButton);
            m_pnlButtons.Controls.Add(l_objButton);
            return l_objButton;
        }

        /// <summary>
        /// Any IconType not listed, including Information, shows the information icon.
        /// </summary>
        private static Icon GetIcon(IconType p_objIconType)
        {
            switch (p_objIconType)
            {
                case IconType.Error:
                    return SystemIcons.Error;
                case IconType.WARNING:
                    return SystemIcons.Warning;
                case IconType.QuestionIcon:
                    return SystemIcons.Question;
                default:
                    return SystemIcons.Information;
            }
        }

        /// <summary>
        /// Exceptions from starting the link target are caught and dropped, so a link that cannot
        /// be opened does nothing.
        /// </summary>
        private void LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                Process.Start(m_strLinkValue);
            }
            catch (Exception)
            {
            }
        }
    }
}
