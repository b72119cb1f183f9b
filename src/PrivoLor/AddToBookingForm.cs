/*
 * Dialog that reads a booking number, checks that it is a whole number, and asks the back-office
 * service whether that booking exists. If the booking exists, the trimmed text goes back into
 * Globals.TBOutlookAddin.FormData and the dialog closes with OK. Each failed check throws
 * OutlookAddInException, which ConfigurationOptionsForm.ShowError reports while the dialog stays
 * open for another try.
 */
using System;
using System.Windows.Forms;
using PrivoLor.Utils;
using SelleNo.Outlook;

namespace PrivoLor
{
    /// <summary>
    /// Asks for the booking number the mail is filed into; it starts as, and on OK leaves, the
    /// number in Globals.TBOutlookAddin.FormData.
    /// </summary>
    public partial class AddToBookingForm : Form
    {
        public AddToBookingForm()
        {
            InitializeComponent();
            Text = TBOutlookAddin.BrandName;
            bookingNumberTextBox.Text = Globals.TBOutlookAddin.FormData;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            errorLabel.Text = string.Empty;
            try
            {
                string bookingNumberStr = bookingNumberTextBox.Text.Trim();
                int bookingNumber;
                // Blank input gives MissingPaxfileNumber, while text such as "12a" or
                // "99999999999" (beyond Int32) fails TryParse and gives InvalidPaxfileNumber.
                if (bookingNumberStr == string.Empty)
                    throw new OutlookAddInException(TBOutlookAddInErrors.MissingPaxfileNumber, true);
                if (!Int32.TryParse(bookingNumberStr, out bookingNumber))
                    throw new OutlookAddInException(TBOutlookAddInErrors.InvalidPaxfileNumber, true);

                // This runs before the service is built from the stored site path, user name and
                // password.
                Globals.TBOutlookAddin.CheckStoredConfigOptions();
                bool exists;
                // The channel is disposed as soon as the existence check returns, and the stored
                // password is decrypted only for this call.
                using (IExternalService serviceChannel = ExternalServiceFactory.Create(TBOutlookAddin.ActiveProduct, Properties.Settings.Default.SitePath))
                {
                    exists = serviceChannel.IsPaxFileExistsSvc(Properties.Settings.Default.Username,
                        Cryptography.Decrypt(Properties.Settings.Default.Password), bookingNumber);
                }
                if (!exists)
                    throw new OutlookAddInException(TBOutlookAddInErrors.InvalidPaxfileNumber, true);

                // The trimmed text is stored rather than the parsed int, so " 0042 " is kept as
                // "0042".
                Globals.TBOutlookAddin.FormData = bookingNumberStr;
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (OutlookAddInException ex)
            {
                // Only OutlookAddInException is caught, so any other exception from the service
                // call passes to the caller.
                ConfigurationOptionsForm.ShowError(errorLabel, ex);
            }
        }
    }
}
