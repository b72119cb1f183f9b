using System;
using System.IO;
using System.Windows.Forms;
using PrivoLor.Utils;

namespace PrivoLor
{
    /// <summary>
    /// Takes the user name, password and Site/Path, saves them and checks the login.
    /// </summary>
    public partial class ConfigurationOptionsForm : Form
    {
        public ConfigurationOptionsForm()
        {
            InitializeComponent();
            Text = TBOutlookAddin.BrandName + " Options";
            Properties.Settings.Default.Reload();
            userNameTextBox.Text = Properties.Settings.Default.Username;
            passwordTextBox.Text = Cryptography.Decrypt(Properties.Settings.Default.Password);
            sitePathTextBox.Text = Properties.Settings.Default.SitePath;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            errorLabel.Text = string.Empty;
            try
            {
                if (userNameTextBox.Text.Trim() == string.Empty || passwordTextBox.Text == string.Empty)
                    throw new OutlookAddInException(TBOutlookAddInErrors.MissingUsrPwd, true);
                if (sitePathTextBox.Text.Trim() == string.Empty)
                    throw new OutlookAddInException(TBOutlookAddInErrors.MissingSitePath, true);

                // Save the settings, password encrypted
                Properties.Settings.Default.Username = userNameTextBox.Text.Trim();
                Properties.Settings.Default.Password = Cryptography.Encrypt(passwordTextBox.Text);
                Properties.Settings.Default.SitePath = sitePathTextBox.Text.Trim();
                Properties.Settings.Default.Save();

                // A G4W site path is a mail folder that must exist and be writable
                if (TBOutlookAddin.ActiveProduct == TBOutlookAddin.Product.G4W)
                    CheckMailFolder(Properties.Settings.Default.SitePath);

                Globals.TBOutlookAddin.AuthenticateStoredConfigOptions();

                DialogResult = DialogResult.OK;
                Close();
            }
            catch (OutlookAddInException ex)
            {
                ShowError(errorLabel, ex);
            }
        }

        private static void CheckMailFolder(string path)
        {
            if (!Directory.Exists(path))
                throw new OutlookAddInException(TBOutlookAddInErrors.InvalidSitePath, true);
            try
            {
                File.Create(Path.Combine(path, Path.GetRandomFileName()), 1, FileOptions.DeleteOnClose).Close();
            }
            catch (UnauthorizedAccessException ex)
            {
                throw new OutlookAddInException(TBOutlookAddInErrors.UnauthorizedAccess, ex, true);
            }
        }

        /// <summary>
        /// Shows the error on the form when it is meant for it, else in a message box, and logs it.
        /// </summary>
        internal static void ShowError(Label errorLabel, OutlookAddInException ex)
        {
            if (ex.ShowOnForm)
                errorLabel.Text = ex.Message;
            else
                MessageBox.Show(ex.Message, TBOutlookAddin.BrandName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

            // Write to log
            TBOutlookAddInErrors.WriteToLog(ex);
        }
    }
}
