/*
 * Lets the user choose how export destinations are given, either typed in on a later page or read
 * from a CSV file, and writes that choice into static Settings.GeneralSettings fields. Both radio
 * buttons' Click events run m_rdoBtnCsv_Click, which turns the CSV text box, Browse button and
 * sample link on or off depending on whether the CSV option is checked. The mailbox CheckedChanged
 * handler resets the CSV state, and Init runs it on demand. The sample link writes a CSV from the
 * mailbox map so the user can fill in destination names and browse back to that file.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.IO;
using GalneVan.Tools;

namespace ExportModule.UserControls
{
    public partial class ExchangeExportControl : UserControl
    {
        #region Constructor
        /// <summary>
        /// Only EXCHANGE and Office365 change the label and radio text; any other value keeps the
        /// designer's combined Mailbox/Office 365 wording. m_objLogFile is static, so each new
        /// instance replaces the logger shared by all instances.
        /// </summary>
        public ExchangeExportControl(Settings.ExportAs p_ExpAs, ExportOptionView p_ObjExportOptionView)
        {
            m_objExportOptionView = p_ObjExportOptionView;
            m_objLogFile = new Logger.ExceptionLogger(m_uiClassName);

            InitializeComponent();
            if (p_ExpAs == Settings.ExportAs.EXCHANGE)
            {
                explanationLabel.Text = "(Enter Mailbox (SMTP address) on next page)";
                m_rdoBtnCsv.Text = "Provide destination Mailbox(SMTP address) from CSV";
            }

            else if (p_ExpAs == Settings.ExportAs.Office365)
            {
                explanationLabel.Text = "(Enter Office 365 Account on next page)";
                m_rdoBtnCsv.Text = "Provide destination Office 365 Account from CSV";
            }
        }

        internal void Init()
        {
            try
            {
                // Runs the mailbox handler as if its state had changed; any exception it throws is
                // caught and ignored.
                m_rdoBtnMailbox_CheckedChanged(mailboxRadio, new EventArgs());
            }
            catch (Exception) { }
        }
        #endregion

        #region Event Handlers

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            StreamWriter sw = null;
            string partialCsvPath = null;
            try
            {
                // Without folders selected in the view, shows an alert and sets the invalid icon
                // without opening a dialog.
                if (!m_objExportOptionView.CheckIfMailsSelectedForExport())
                {
                    SysUtil.ShowAlert("PrinoVex ", Settings.ExportModuleState.ModuleName, "Please select the folder(s) from tree view first.", Choice.OK, IconType.Information);
                    m_sysPicBxGenerateCSV.Image = global::ExportModule.Properties.Resources.Invalid;
                    return;
                }

                System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
                saveFileDialog.DefaultExt = ".csv";
                saveFileDialog.Filter = "CSV Files(*.csv)|*.csv";

                if (DialogResult.OK == saveFileDialog.ShowDialog())
                {
                    //we take in this variable the file path to be fed into reader.
                    string m_CSV_FilePath = saveFileDialog.FileName;
                    // An empty map writes no file; the else branch shows the alert again only when
                    // the selection check still fails, and in both cases sets the invalid icon.
                    if (Settings.GeneralSettings.m_mailboxName_ReaderID_MapHash.Count != 0)
                    {
                        System.IO.FileStream file = new System.IO.FileStream(m_CSV_FilePath, System.IO.FileMode.Create, System.IO.FileAccess.Write);
                        // Recorded as soon as the file exists so the catch block can delete a
                        // partly written file; cleared once the writer is closed.
                        partialCsvPath = m_CSV_FilePath;
                        StreamWriter text = sw = new StreamWriter(file);
                        text.WriteLine("File Path,Source Mailbox Name,Destination Mailbox Name");

                        System.Text.StringBuilder lineToBeWritten = null;
                        lineToBeWritten = new System.Text.StringBuilder();

                        foreach (DictionaryEntry lstIterator in Settings.GeneralSettings.m_mailboxName_ReaderID_MapHash)
                        {
                            lineToBeWritten.Clear();
                            Settings.FolderNameEntry m_cmailBx = (Settings.FolderNameEntry)lstIterator.Value;
                            string srcMailId = m_cmailBx.FolderIdentifier;
                            string destNAme = m_cmailBx.SanitizedFolderName;

                            // Each row holds FolderIdentifier, then SanitizedFolderName with
                            // commas turned into underscores so it stays one field, then a
                            // trailing comma that leaves the last field empty; for example "Sales,
                            // East" becomes "Sales_ East".
                            if (destNAme.Contains(","))
                                destNAme = destNAme.Replace(',', '_');
                            lineToBeWritten.Append(srcMailId + ",");
                            lineToBeWritten.Append(destNAme + ",");
                            text.WriteLine(lineToBeWritten);
                        }

                        text.Close();
                        partialCsvPath = null;

                        m_sysPicBxGenerateCSV.Image = global::ExportModule.Properties.Resources.valid;
                        SysUtil.ShowAlert("PrinoVex ", Settings.ExportModuleState.ModuleName, "CSV file is generated at " + m_CSV_FilePath + " Location. \nPlease add destination mailbox names and browse the same CSV file.", Choice.OK, IconType.OK);                        
                    }
                    else
                    {
                        if (!m_objExportOptionView.CheckIfMailsSelectedForExport())
                            SysUtil.ShowAlert("PrinoVex ", Settings.ExportModuleState.ModuleName, "Please select the folder(s) from tree view first.", Choice.OK, IconType.Information);
                        m_sysPicBxGenerateCSV.Image = global::ExportModule.Properties.Resources.Invalid;
                        return;
                    }
                }
                else
                {                    
                    saveFileDialog.Dispose();
                    return;
                }               
            }
            catch (Exception ex)
            {
                // Closes the writer, deletes the partial file and sets sw to null so the finally
                // block does not close it again; errors during this cleanup are ignored.
                if (partialCsvPath != null)
                {
                    try
                    {
                        if (sw != null)
                            sw.Close();
                        File.Delete(partialCsvPath);
                    }
                    catch (Exception) { }
                    sw = null;
                }
                m_sysPicBxGenerateCSV.Image = global::ExportModule.Properties.Resources.Invalid;
                SysUtil.ShowAlert("PrinoVex ", Settings.ExportModuleState.ModuleName, "CSV file could not be generated.\n" + ex.Message, Choice.OK, IconType.Information);
                return;              
            }
            finally
            {
                // Also runs after the successful path, where the writer was already closed by
                // text.Close.
                if (sw != null)
                    sw.Close();              
            }
        }

        private void btn_Browse_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.OpenFileDialog file = new System.Windows.Forms.OpenFileDialog();
            file.Filter = "CSV Files(*.csv)|*.csv";
            if (DialogResult.OK == file.ShowDialog())
            {
                if (file.FileName != string.Empty)
                {
                    // Setting Text raises TextChanged, which already stores this path; the next
                    // line stores it again directly.
                    csvPathTextBox.Text = file.FileName;
                    Settings.GeneralSettings.m_strExchCSVFilePath = file.FileName;
                }
            }
            file.Dispose();
        }


        private void m_rdoBtnCsv_Click(object sender, EventArgs e)
        {
            // Both branches set the two flags to opposite values. The path is cleared in either
            // mode, so a CSV file must be browsed again after switching; clearing the text also
            // raises TextChanged, which empties the stored path.
            if (m_rdoBtnCsv.Checked)
            {
                m_linkLabel1.ForeColor = System.Drawing.Color.MidnightBlue;
                Settings.GeneralSettings.m_strExchUseCSV = true;
                Settings.GeneralSettings.m_strExchEnterMailbox = false;
                csvPathTextBox.Text = "";
                Settings.GeneralSettings.m_strExchCSVFilePath = "";
                csvPathTextBox.Enabled = true;
                browseButton.Enabled = true;
                m_linkLabel1.Enabled = true;
            }
            else
            {
                m_linkLabel1.Enabled = false;
                m_linkLabel1.ForeColor = System.Drawing.Color.MidnightBlue;
                Settings.GeneralSettings.m_strExchUseCSV = false;
                Settings.GeneralSettings.m_strExchEnterMailbox = true;
                Settings.GeneralSettings.m_strExchCSVFilePath = "";
                csvPathTextBox.Text = "";
                csvPathTextBox.Enabled = false;
                browseButton.Enabled = false;
            }
        }

        private void ExchageExportControl_Validated(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Event handler to be called when the CheckedChanged property of the m_rdoBtnMailbox is changed.
        /// </summary>
        private void m_rdoBtnMailbox_CheckedChanged(object sender, EventArgs e)
        {
            // Acts only when the mailbox option is checked. It clears the CSV path and disables
            // the CSV inputs but leaves m_strExchEnterMailbox unchanged; that flag is set in
            // m_rdoBtnCsv_Click.
            if (mailboxRadio.Checked)
            {
                Settings.GeneralSettings.m_strExchUseCSV = false;
                Settings.GeneralSettings.m_strExchCSVFilePath = string.Empty;
                csvPathTextBox.Text = string.Empty;
                m_rdoBtnCsv.Checked = false;
                mailboxRadio.Checked = true;
                csvPathTextBox.Enabled = false;
                browseButton.Enabled = false;
            }
        }

        private void m_txtExportToCSVFile_TextChanged(object sender, EventArgs e)
        {
            // Keeps the stored path equal to the text box; null or empty text is stored as an
            // empty string.
            if (string.IsNullOrEmpty(csvPathTextBox.Text))
            {
                Settings.GeneralSettings.m_strExchCSVFilePath = string.Empty;
            }
            else
            {
                Settings.GeneralSettings.m_strExchCSVFilePath = csvPathTextBox.Text;
            }
        }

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
        

        #endregion
    }
}
