/*
 * Runs the G4W service against text files in the test's base directory and a fresh mail folder per
 * test: login and pax-file checks, saving and registering a mail, cleanup when the pax file is
 * missing, and filing from the context menu through the booking dialog.
 */
using System;
using System.IO;
using System.Linq;
using PrivoLor.Utils;
using SelleNo.Outlook;
using Xunit;
using Office = Microsoft.Office.Core;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace PrivoLor.Tests
{
    public class G4WTests
    {
        /// <summary>
        /// The tests write users.txt, paxfiles.txt and mails.txt here and expect the service's
        /// answers to match them.
        /// </summary>
        static readonly string LibraryDir = AppDomain.CurrentDomain.BaseDirectory;

        static string MailFolder()
        {
            File.WriteAllText(Path.Combine(LibraryDir, "users.txt"), "anna secret\n");
            File.WriteAllText(Path.Combine(LibraryDir, "paxfiles.txt"), "1234\n77\n");
            // Emptied each time so a test's assert on mails.txt sees only its own registration.
            File.WriteAllText(Path.Combine(LibraryDir, "mails.txt"), "");
            // A new folder per call keeps one test's saved mails out of another's; a local folder
            // as site path makes G4W the active product.
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "g4w-" + Guid.NewGuid().ToString("N"))).FullName;
            Host.Configure("anna", "secret", folder);
            return folder;
        }

        static Outlook.MailItem Mail(string subject)
        {
            return new Outlook.MailItem(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt"), true) { Subject = subject, Body = "Two rooms." };
        }

        [Fact]
        public void LibraryChecksLoginAndPaxFile()
        {
            string folder = MailFolder();
            IExternalService service = ExternalServiceFactory.Create(TBOutlookAddin.ActiveProduct, folder);
            Assert.True(service.VerifySettingsSvc("anna", "secret"));
            Assert.False(service.VerifySettingsSvc("anna", "wrong"));
            Assert.True(service.IsPaxFileExistsSvc("anna", "secret", 77));
            Assert.False(service.IsPaxFileExistsSvc("anna", "secret", 5));
        }

        [Fact]
        public void UploadSavesCleanNamedMailUnderPaxFileFolderAndRegistersIt()
        {
            string folder = MailFolder();
            // The subject Re: "Rome" <2 rooms>? is expected to lose its colon, quotes, angle
            // brackets and question mark, giving Re Rome 2 rooms followed by a date and time
            // stamp.
            ExternalServiceFactory.Create(TBOutlookAddin.ActiveProduct, folder).AddMessageFileToPaxfileSvc("anna", "secret", folder, 77, Mail("Re: \"Rome\" <2 rooms>?"));
            string saved = Directory.GetFiles(Path.Combine(folder, "77")).Single();
            // Forward slashes in the pattern assume a Unix path separator.
            Assert.Matches(@"/77/Re Rome 2 rooms \d\d-\d\d-\d{4} \d\d-\d\d-\d\d\.msg$", saved);
            Assert.Equal("77 " + saved + "\n", File.ReadAllText(Path.Combine(LibraryDir, "mails.txt")));
        }

        [Fact]
        public void RefusedUploadRemovesSavedFileAndFolder()
        {
            string folder = MailFolder();
            // Pax file 5 is not listed in paxfiles.txt, so the upload must fail and leave no 5
            // folder behind.
            var error = Assert.Throws<OutlookAddInException>(() => ExternalServiceFactory.Create(TBOutlookAddin.ActiveProduct, folder).AddMessageFileToPaxfileSvc("anna", "secret", folder, 5, Mail("Quote")));
            Assert.Equal("Pax file 5 does not exist", error.Message);
            Assert.False(Directory.Exists(Path.Combine(folder, "5")));
        }

        [Fact]
        public void AddToBookingFromContextMenuFilesMailInFolder()
        {
            string folder = MailFolder();
            Outlook.MailItem mail = Mail("Quote");
            Office.CommandBar bar = new Office.CommandBar("Context Menu");
            Host.App.OnItemContextMenuDisplay(bar, new Outlook.Selection(mail));
            // The first step fills the booking form, the second dismisses the message box that
            // follows.
            Host.Answer(f => { Host.Type(f, "bookingNumberTextBox", "1234"); Host.Click(f, "okButton"); }, box => Host.Click(box, "OK"));
            bar.Controls.OfType<Office.CommandBarButton>().Single().Execute();
            Assert.Equal("Quote [Booking# 1234]", mail.Subject);
            // The saved file name starts from the tagged subject, so the tag is in place before
            // the mail is saved.
            Assert.StartsWith("1234 " + Path.Combine(folder, "1234", "Quote [Booking# 1234] "), File.ReadAllText(Path.Combine(LibraryDir, "mails.txt")));

            // Site/Path names a file, so no booking folder can be made there and filing fails.
            Host.Configure("anna", "secret", Directory.GetFiles(Path.Combine(folder, "1234")).Single());
            mail = Mail("Offer");
            bar = new Office.CommandBar("Context Menu");
            Host.App.OnItemContextMenuDisplay(bar, new Outlook.Selection(mail));
            Host.Answer(f => { Host.Type(f, "bookingNumberTextBox", "1234"); Host.Click(f, "okButton"); }, box => Host.Click(box, "OK"));
            bar.Controls.OfType<Office.CommandBarButton>().Single().Execute();
            // After the failed filing the subject is expected to stay without a booking tag.
            Assert.Equal("Offer", mail.Subject);
        }
    }
}
