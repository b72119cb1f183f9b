/*
 * Tests the add-in as loaded by the shared Host: what the first load left behind, how the site
 * path picks SelleNo or G4W, password encryption, gzip output, ribbon and context-menu answers for
 * given contexts, and form validation messages driven through Host.Answer. Tests change saved
 * settings through Host.Configure, so each sets what it relies on first.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using PrivoLor.Utils;
using SelleNo.Outlook;
using Xunit;
using Office = Microsoft.Office.Core;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace PrivoLor.Tests
{
    /// <summary>
    /// Lets a test call the ribbon callbacks directly with a chosen Context, an Inspector or the
    /// Explorer, as the host passes them.
    /// </summary>
    class RibbonControl : Office.IRibbonControl
    {
        public string Id { get; set; }
        public object Context { get; set; }
    }

    public class AddInTests
    {
        [Fact]
        public void StartupSettlesSettingsOpensOptionsAndAddsOneOptionsItem()
        {
            // Init has an empty body; calling it makes sure Host's static constructor has run, so
            // the asserts read what the one load recorded.
            Host.Init();
            Assert.Equal(new[] { "ConfigurationOptionsForm" }, Host.StartupDialogs);
            Assert.False(Properties.Settings.Default.UpgradeRequired);
            // Host sets DataDir to /tmp/g4wdata and TemplatesDir to /tmp/g4w\Templates in the
            // registry and empties both settings before loading, so these values were filled in
            // during the load.
            Assert.Equal(new[] { "/tmp/g4wdata\\mails", "/tmp/g4w" }, Host.PathsAfterStartup);
            // Host put a tagged button into Tools before loading, so Single passes only if the
            // load left exactly one button there.
            Office.CommandBarButton options = Host.Tools.Controls.OfType<Office.CommandBarButton>().Single();
            Assert.Equal("SelleNo Options", options.Caption);
        }

        [Fact]
        public void SitePathChoosesProductAndService()
        {
            // An http address makes SelleNo active; a local folder such as the temp path makes G4W
            // active.
            Host.Configure("u", "p", "http://127.0.0.1:1");
            Assert.Equal(TBOutlookAddin.Product.SelleNo, TBOutlookAddin.ActiveProduct);
            using (IExternalService service = ExternalServiceFactory.Create(TBOutlookAddin.ActiveProduct, Properties.Settings.Default.SitePath))
                Assert.IsType<SelleNoService>(service);
            Host.Configure("u", "p", Path.GetTempPath());
            Assert.Equal(TBOutlookAddin.Product.G4W, TBOutlookAddin.ActiveProduct);
            Assert.IsType<G4WService>(ExternalServiceFactory.Create(TBOutlookAddin.ActiveProduct, Path.GetTempPath()));
        }

        [Fact]
        public void PasswordIsStoredEncrypted()
        {
            string cipher = Cryptography.Encrypt("s3cret");
            Assert.NotEqual("s3cret", cipher);
            Assert.Equal("s3cret", Cryptography.Decrypt(cipher));
            // Empty input stays empty rather than becoming cipher text.
            Assert.Equal(string.Empty, Cryptography.Encrypt(string.Empty));
        }

        [Fact]
        public void CompressedFileGunzipsToInput()
        {
            FileInfo file = new FileInfo(Path.GetTempFileName());
            File.WriteAllText(file.FullName, "Subject: quote\n\nbody");
            FileCompressor.CompressToFile(file, ".gz");
            // The compressed copy is expected beside the input, named with the given extension
            // appended.
            using (GZipStream gzip = new GZipStream(File.OpenRead(file.FullName + ".gz"), CompressionMode.Decompress))
                Assert.Equal("Subject: quote\n\nbody", new StreamReader(gzip).ReadToEnd());
        }

        [Fact]
        public void RibbonStateFollowsWindowMailAndSettings()
        {
            Host.Configure("u", "p", "http://127.0.0.1:1");
            RibbonsUI ribbon = (RibbonsUI)Host.AddIn.RequestRibbon();
            Assert.Contains("SendAndAddButton_Click", ribbon.GetCustomUI("Microsoft.Outlook.Mail.Read"));
            Outlook.MailItem sent = new Outlook.MailItem("a.txt", true) { Subject = "Quote [Booking# 12]" };
            Outlook.MailItem draft = new Outlook.MailItem("b.txt", false) { Subject = "Quote" };
            // The same ribbon answers differently by Context: a sent mail's inspector, a draft's
            // inspector and the explorer.
            var inSent = new RibbonControl { Context = new Outlook.Inspector(sent) };
            var inDraft = new RibbonControl { Context = new Outlook.Inspector(draft) };
            var inExplorer = new RibbonControl { Context = Host.App.Explorer };

            Assert.True(ribbon.GetEmailGroupVisible(inSent));
            Assert.False(ribbon.GetEmailGroupVisible(inExplorer));
            Assert.True(ribbon.GetAddEmailButtonVisible(inSent) && !ribbon.GetSendAndAddButtonVisible(inSent));
            Assert.True(!ribbon.GetAddEmailButtonVisible(inDraft) && ribbon.GetSendAndAddButtonVisible(inDraft));
            // With SelleNo active, View in SelleNo shows for the sent, booking-tagged mail but not
            // for the untagged draft.
            Assert.True(ribbon.GetViewInSelleNoVisible(inSent));
            Assert.False(ribbon.GetViewInSelleNoVisible(inDraft));
            Assert.True(ribbon.GetEnabledForButtons(inSent));

            // Switching to a folder site (G4W) hides View in SelleNo; an empty password then
            // disables the buttons.
            Host.Configure("u", "p", Path.GetTempPath());
            Assert.False(ribbon.GetViewInSelleNoVisible(inSent));
            Host.Configure("u", "", Path.GetTempPath());
            Assert.False(ribbon.GetEnabledForButtons(inSent));
        }

        [Fact]
        public void OneSelectedMailGetsContextMenuItems()
        {
            Host.Configure("u", "p", "http://127.0.0.1:1");
            Outlook.MailItem mail = new Outlook.MailItem("a.txt", true) { Subject = "Quote [Booking# 12]" };
            Office.CommandBar bar = new Office.CommandBar("Context Menu");
            Host.App.OnItemContextMenuDisplay(bar, new Outlook.Selection(mail));
            Assert.Equal(new[] { "Add to booking", "View in SelleNo" }, bar.Controls.Cast<Office.CommandBarControl>().Select(c => c.Caption));

            bar = new Office.CommandBar("Context Menu");
            // Two selected items, even the same mail twice, get no menu items at all.
            Host.App.OnItemContextMenuDisplay(bar, new Outlook.Selection(mail, mail));
            Assert.Equal(0, bar.Controls.Count);
        }

        [Fact]
        public void FormsRefuseEmptyFieldsAndNonNumericBooking()
        {
            Host.Configure("u", "p", "http://127.0.0.1:1");
            string[] errors = new string[3];
            // The steps run on the timer while the following ShowDialog blocks; the errors array
            // carries the label texts out for the final assert.
            Host.Answer(f =>
            {
                Host.Type(f, "userNameTextBox", "");
                Host.Click(f, "okButton");
                errors[0] = Host.Text(f, "errorLabel");
                Host.Type(f, "userNameTextBox", "u");
                // A site path of only a space counts as missing.
                Host.Type(f, "sitePathTextBox", " ");
                Host.Click(f, "okButton");
                errors[1] = Host.Text(f, "errorLabel");
                Host.Click(f, "cancelButton");
            });
            new ConfigurationOptionsForm().ShowDialog();
            Host.Answer(f =>
            {
                Host.Type(f, "bookingNumberTextBox", "12a");
                Host.Click(f, "okButton");
                errors[2] = Host.Text(f, "errorLabel");
                Host.Click(f, "cancelButton");
            });
            // Cancel shows the booking form was closed by its cancel button, not accepted with
            // 12a.
            Assert.Equal(DialogResult.Cancel, new AddToBookingForm().ShowDialog());
            Assert.Equal(new[] { TBOutlookAddInErrors.MissingUsrPwd, TBOutlookAddInErrors.MissingSitePath, TBOutlookAddInErrors.InvalidPaxfileNumber }, errors);
        }
    }
}
