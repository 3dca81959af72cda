/*
 * Defines an empty 284 by 262 window with no controls. Form1's button shows it modally and reuses
 * the same instance.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ExportModule
{
    public class Form2 : System.Windows.Forms.Form
    {
        private IContainer components;

        public Form2()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// InitializeComponent never creates components, so only the base disposal runs here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(284, 262);
            Name = "Form2";
            Text = "Form2";
            ResumeLayout(false);
        }
    }
}
