/*
 * Integration tests run the add-in against a separate booking service process. A static class
 * writes a credential file and two booking numbers into a fresh temp directory. It then starts the
 * service executable under mono on a free loopback port. Its first output line gives the base URL,
 * and every later line is collected as a request log. Tests either call the service client
 * directly, or script dialog answers through Host.Answer and then run menu buttons or ribbon
 * handlers. Because the static constructor runs once, all tests share one service process and one
 * data directory.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Microsoft.Win32;
using PrivoLor.Utils;
using SelleNo.Outlook;
using Xunit;
using Office = Microsoft.Office.Core;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace PrivoLor.Tests
{
    /// <summary>
    /// The SelleNo service stand-in, started once on a free loopback port.
    /// </summary>
    static class BookingSite
    {
        /// <summary>
        /// Each run gets a directory named by a GUID, so files from earlier runs can't satisfy the
        /// assertions; NewMail puts its mail folders beside it.
        /// </summary>
        public static readonly string DataDir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "booking-" + Guid.NewGuid().ToString("N"))).FullName;
        /// <summary>
        /// A background thread fills this list and LastRequest reads it; both lock on the list
        /// itself.
        /// </summary>
        public static readonly List<string> Requests = new List<string>();
        public static readonly string Url;

        static BookingSite()
        {
            // These are the credentials and the bookings (1234 and 77) that the tests treat as
            // valid; other numbers, such as 999 or 5, are expected to be unknown.
            File.WriteAllText(Path.Combine(DataDir, "users.txt"), "anna secret\n");
            File.WriteAllText(Path.Combine(DataDir, "bookings.txt"), "1234\n77\n");
            // Binding to port 0 lets the OS pick a free port; the listener is stopped at once so
            // the service can bind that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // The arguments are the quoted executable path, the quoted data directory and the
            // port. Standard output is redirected because both the URL and the request log are
            // read from it.
            Process process = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" \"{1}\" {2}", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BookingService.exe"), DataDir, port))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            // Nothing else stops the service, so it is killed when the test process exits.
            AppDomain.CurrentDomain.ProcessExit += (s, e) => process.Kill();
            Url = process.StandardOutput.ReadLine().Replace("/UI_NET/OutlookWcfService.svc", "");
            // A background thread, so it doesn't keep the process alive; the loop ends when the
            // service closes its output.
            new Thread(() => { string line; while ((line = process.StandardOutput.ReadLine()) != null) lock (Requests) Requests.Add(line); }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Stores the login anna/secret and this site in the host, then builds a client for the
        /// active product. UI tests call this and dispose the client only to start the service and
        /// set the login.
        /// </summary>
        public static IExternalService Service()
        {
            Host.Configure("anna", "secret", Url);
            return ExternalServiceFactory.Create(TBOutlookAddin.ActiveProduct, Url);
        }

        public static string LastRequest()
        {
            // Waits 300 ms so the reader thread can log the request just made; if logging takes
            // longer, an earlier line is returned.
            Thread.Sleep(300);
            lock (Requests) return Requests.Last();
        }
    }

    public class SelleNoTests
    {
        static Outlook.MailItem NewMail(string subject, bool sent)
        {
            // Each mail gets its own Inbox folder under a unique directory; the send test expects
            // the sent copy in a sibling Sent folder.
            string dir = Directory.CreateDirectory(Path.Combine(BookingSite.DataDir, "..", "mails-" + Guid.NewGuid().ToString("N"), "Inbox")).FullName;
            return new Outlook.MailItem(Path.Combine(dir, "mail.txt"), sent) { Subject = subject, To = "bob@example.com", Body = "Two rooms." };
        }

        [Fact]
        public void ServiceChecksLoginAndBookingAndSendsUserAgent()
        {
            using (IExternalService service = BookingSite.Service())
            {
                Assert.True(service.VerifySettingsSvc("anna", "secret"));
                Assert.False(service.VerifySettingsSvc("anna", "wrong"));
                Assert.True(service.IsPaxFileExistsSvc("anna", "secret", 1234));
                Assert.False(service.IsPaxFileExistsSvc("anna", "secret", 999));
                // A wrong password in this call surfaces as an exception carrying the service
                // message, not as false.
                Assert.Equal("Wrong user name / password", Assert.Throws<OutlookAddInException>(() => service.IsPaxFileExistsSvc("anna", "wrong", 1234)).Message);
            }
            // The last logged request is the wrong-password call for booking 1234, and its
            // User-Agent header carries the add-in version.
            Assert.Equal("IsPaxFileExists user=anna booking=1234 User-Agent=PrivoLor_v" + TBOutlookAddin.TBAddInVersion, BookingSite.LastRequest());
        }

        [Fact]
        public void UploadStoresWhatTheMailSaved()
        {
            Outlook.MailItem mail = NewMail("Hotel quote", true);
            using (IExternalService service = BookingSite.Service())
                service.AddMessageFileToPaxfileSvc("anna", "secret", BookingSite.Url, 77, mail);
            // The file is named after the subject, stored in a folder named after the booking, and
            // holds exactly the text the mail saved.
            Assert.Equal("To: bob@example.com\nSubject: Hotel quote\n\nTwo rooms.\n", File.ReadAllText(Path.Combine(BookingSite.DataDir, "77", "Hotel quote.msg")));
            // Booking 5 isn't in bookings.txt, so the upload must fail with the service message.
            using (IExternalService service = BookingSite.Service())
                Assert.Contains("Unknown booking 5", Assert.Throws<OutlookAddInException>(() => service.AddMessageFileToPaxfileSvc("anna", "secret", BookingSite.Url, 5, mail)).Message);
        }

        [Fact]
        public void DeepLinkParametersNameBookingAndUser()
        {
            using (IExternalService service = BookingSite.Service())
                Assert.Equal("paxfile=MTIzNA%3D%3D&user=YW5uYQ%3D%3D", service.GetPaxfilePageUrlParams("anna", "secret", 1234));
        }

        [Fact]
        public void SiteWhereNothingListensIsInvalid()
        {
            // Nothing listens on loopback port 1, so the connection failure must be reported as
            // InvalidSitePath.
            Host.Configure("anna", "secret", "http://127.0.0.1:1");
            using (IExternalService service = ExternalServiceFactory.Create(TBOutlookAddin.ActiveProduct, "http://127.0.0.1:1"))
                Assert.Equal(TBOutlookAddInErrors.InvalidSitePath, Assert.Throws<OutlookAddInException>(() => service.VerifySettingsSvc("anna", "secret")).Message);
        }
    
        [Fact]
        public void OptionsSaveEncryptedPasswordAndRefuseWrongLogin()
        {
            // Empty settings so the options form is filled from scratch.
            Host.Configure("", "", "");
            string error = null;
            // The first OK with a wrong password must leave the form open with the login error
            // shown; the second OK, with the right password, saves and closes it.
            Host.Answer(f =>
            {
                Host.Type(f, "userNameTextBox", "anna");
                Host.Type(f, "passwordTextBox", "nope");
                Host.Type(f, "sitePathTextBox", BookingSite.Url);
                Host.Click(f, "okButton");
                error = Host.Text(f, "errorLabel");
                Host.Type(f, "passwordTextBox", "secret");
                Host.Click(f, "okButton");
            });
            // Executing the single tools button opens the options form that the script above
            // fills.
            Host.Tools.Controls.OfType<Office.CommandBarButton>().Single().Execute();
            Assert.Equal("Wrong user name / password", error);
            // Rereads persisted settings, so the checks cover what was saved and not only
            // in-memory values.
            Properties.Settings.Default.Reload();
            Assert.NotEqual("secret", Properties.Settings.Default.Password);
            Assert.Equal("secret", Cryptography.Decrypt(Properties.Settings.Default.Password));
            Assert.Equal(BookingSite.Url, Properties.Settings.Default.SitePath);
        }

        /// <summary>
        /// Builds a fresh context menu, lets the add-in fill it for a selection holding just this
        /// mail, and returns the one button with the given caption.
        /// </summary>
        static Office.CommandBarButton ContextMenuItem(Outlook.MailItem mail, string caption)
        {
            Office.CommandBar bar = new Office.CommandBar("Context Menu");
            Host.App.OnItemContextMenuDisplay(bar, new Outlook.Selection(mail));
            return bar.Controls.OfType<Office.CommandBarButton>().Single(b => b.Caption == caption);
        }

        static void AnswerBookingNumber(string number, string messageButton)
        {
            // The first handler fills and confirms the booking number form; the second clicks the
            // given button in the message box that follows.
            Host.Answer(f => { Host.Type(f, "bookingNumberTextBox", number); Host.Click(f, "okButton"); }, box => Host.Click(box, messageButton));
        }

        [Fact]
        public void AddToBookingFromContextMenuTagsStoresAndClosesMail()
        {
            BookingSite.Service().Dispose();
            Outlook.MailItem mail = NewMail("Hotel quote", true);
            bool closed = false;
            mail.Closed += (s, e) => closed = true;
            AnswerBookingNumber("1234", "OK");
            ContextMenuItem(mail, "Add to booking").Execute();
            // " [Booking# 1234]" is appended to the subject before upload, so the stored file name
            // and content carry the tag.
            Assert.Equal("Hotel quote [Booking# 1234]", mail.Subject);
            Assert.Contains("Subject: Hotel quote [Booking# 1234]", File.ReadAllText(Path.Combine(BookingSite.DataDir, "1234", "Hotel quote [Booking# 1234].msg")));
            Assert.True(closed);
            Assert.Contains("Subject: Hotel quote [Booking# 1234]", File.ReadAllText(mail.FileName));
        }

        [Fact]
        public void FailedUploadRestoresSubject()
        {
            BookingSite.Service().Dispose();
            // A subject of over 300 characters that already names another booking; with it the
            // upload is expected to fail.
            string subject = "Re: " + new string('x', 300) + " Booking# 77";
            Outlook.MailItem mail = NewMail(subject, true);
            AnswerBookingNumber("1234", "OK");
            ContextMenuItem(mail, "Add to booking").Execute();
            Assert.Equal(subject, mail.Subject);
            // On failure, the subject is restored and the mail is not saved.
            Assert.False(File.Exists(mail.FileName));
        }

        [Fact]
        public void SendAndAddSendsNewMailAfterFiling()
        {
            BookingSite.Service().Dispose();
            Outlook.MailItem draft = NewMail("Offer", false);
            draft.To = "carl";
            Host.Answer(f => { Host.Type(f, "bookingNumberTextBox", "77"); Host.Click(f, "okButton"); },
                names => { Host.Type(names, "address", "carl@example.com"); Host.Click(names, "OK"); }, box => Host.Click(box, "OK"));
            RibbonsUI ribbon = (RibbonsUI)Host.AddIn.RequestRibbon();
            // Calls the ribbon handler directly, with an inspector wrapping the draft as its
            // context.
            ribbon.SendAndAddButton_Click(new RibbonControl { Id = "SendAndAddButton", Context = new Outlook.Inspector(draft) });
            Assert.True(draft.Sent);
            Assert.True(File.Exists(Path.Combine(BookingSite.DataDir, "77", "Offer [Booking# 77].msg")));
            Assert.StartsWith("To: carl@example.com\n", File.ReadAllText(Path.Combine(Path.GetDirectoryName(draft.FileName), "..", "Sent", "mail.txt")));
        }

        [Fact]
        public void ViewInSelleNoStartsBrowserOnPaxFilePage()
        {
            BookingSite.Service().Dispose();
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "browser" + Guid.NewGuid().ToString("N").Substring(0, 8))).FullName;
            string browser = Path.Combine(dir, "browser.exe");
            // The script writes its arguments, which hold the opened URL, to url.txt.
            File.WriteAllText(browser, "#!/bin/sh\necho \"$@\" > " + dir + "/url.txt\n");
            Process.Start("chmod", "+x " + browser).WaitForExit();
            // Registers the script as the HTTP open command, so the add-in's browser launch runs
            // it with the URL as %1.
            using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(@"HTTP\shell\open\command"))
                key.SetValue(null, "\"" + browser + "\" -- \"%1\"");
            ContextMenuItem(NewMail("Re: Offer [Booking# 1234]", true), "View in SelleNo").Execute();
            // Polls up to 50 times at 100 ms, about five seconds in all.
            for (int i = 0; i < 50 && !File.Exists(Path.Combine(dir, "url.txt")); i++) Thread.Sleep(100);
            // Site root, then the pax file page path, then the deep-link parameters; the newline
            // comes from echo.
            Assert.Equal(BookingSite.Url + "/ui_net/Booking/PaxFile/PaxFileView.aspx?paxfile=MTIzNA%3D%3D&user=YW5uYQ%3D%3D\n", File.ReadAllText(Path.Combine(dir, "url.txt")));
        }
}
}
