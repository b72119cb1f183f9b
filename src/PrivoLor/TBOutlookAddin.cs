/*
 * Hooks into Outlook to attach mails to a booking held by an external service, and to open that
 * booking in a browser. At startup it migrates settings once, adds the configured DLL folder to
 * PATH, puts an options button on the Tools menu and subscribes to the mail list's context menu.
 * Context-menu items and ribbon entry points both funnel into AddToBooking or
 * viewInSelleNoButton_Click. These share the mailItem field, which must be set before the subject
 * helpers run. Adding reads the subject's booking number, passes it through FormData to
 * AddToBookingForm, rewrites the subject tag and hands the mail to the service, restoring the
 * subject if anything throws. ActiveProduct, derived from SitePath's scheme, picks the service
 * used for adding and verifying.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using Office = Microsoft.Office.Core;
using Outlook = Microsoft.Office.Interop.Outlook;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using SelleNo.Outlook;
using Microsoft.Win32;
using System.Web;
using PrivoLor.Utils;

namespace PrivoLor
{
    public partial class TBOutlookAddin
    {
        #region Private Members
        /// <summary>
        /// Outlook 2007 and 2010 Explorer Tools Menu Bar Id
        /// </summary>
        private const int ToolsMenuId = 30007;
        /// <summary>
        /// The mail the next action works on. The context-menu handler sets it (to null when the
        /// selection is not a mail), the ribbon entry points set it from the inspector, and
        /// AddToBooking overrides it when called with an inspector. GetBookingNumberFromSubject,
        /// UpdateMessageSubject and SaveMessageFile all read it without a null check, so it must be
        /// set first.
        /// </summary>
        private Outlook.MailItem mailItem;
        /// <summary>
        /// Kept in a field so the Click subscription stays attached to a live button object for as
        /// long as the add-in runs.
        /// </summary>
        private Office.CommandBarButton cbSelleNoOptionsMenuButton;
        private Office.CommandBarButton cbAddEmailMenuButton;
        private Office.CommandBarButton cbViewInSelleNoMenuButton;
        /// <summary>
        /// Carries the booking number across the AddToBookingForm dialog. AddToBooking sets it to
        /// the number found in the subject before the dialog. After OK, SaveMessageFile writes it
        /// into the subject and parses it as the int booking number.
        /// </summary>
        private string formData;
        /// <summary>
        /// Picked by the major-version prefix of Outlook's version string: "12.0.6..." gives
        /// Outlook2007, "14.0.4..." gives Outlook2010, and anything else, such as "15.0...", gives
        /// UnSupportedVersion. Inside this class the name Version means this nested enum, not
        /// System.Version.
        /// </summary>
        private Version OutlookVersion
        {
            get
            {
                if (Application.Version.StartsWith("12"))
                    return Version.Outlook2007;
                else if (Application.Version.StartsWith("14"))
                    return Version.Outlook2010;
                else
                    return Version.UnSupportedVersion;
            }
        }
        /// <summary>
        /// The same tag is used to find and delete earlier copies of the options button and to mark
        /// the new one, so the two must stay equal.
        /// </summary>
        private string cbSelleNoOptionsMenuButtonTag = "SelleNoOptionsMenuItem";
        #endregion Private Members

        #region Public Members
        /// <summary>
        /// Gets SelleNo Add-in version
        /// </summary>
        public static string TBAddInVersion
        {
            get
            {
                System.Reflection.Assembly executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();

                string version = string.Empty;

                // A network-deployed install reports its deployment version. Otherwise the
                // assembly's own version is used. If neither applies, the result is an empty
                // string.
                if (System.Deployment.Application.ApplicationDeployment.IsNetworkDeployed)
                {
                    version = System.Deployment.Application.ApplicationDeployment.CurrentDeployment.CurrentVersion.ToString();
                }
                else if (executingAssembly != null)
                {
                    version = executingAssembly.GetName().Version.ToString();
                }

                return version;
            }
        }
        /// <summary>
        /// SelleNo Add-in supports two API products
        /// 1. SelleNo   
        /// 2. Gal-Or Gilboa (G4W)
        /// This returns the API product based on the setting registerd.
        /// </summary>
        public static Product ActiveProduct
        {
            get
            {
                // Defaults to SelleNo, so a missing or unparsable SitePath still yields a usable
                // product.
                Product product = Product.SelleNo;
                try
                {
                    System.UriBuilder uri = new System.UriBuilder(PrivoLor.Properties.Settings.Default.SitePath);
                    // A SitePath that is not an http or https URL, such as a local folder path,
                    // selects G4W. If the setting cannot be parsed, the error is logged and
                    // SelleNo is returned.
                    if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
                    {
                        //URL is not web based, hence G4W product
                        product = Product.G4W;
                    }
                }
                catch (Exception ex)
                {
                    // Write to log
                    TBOutlookAddInErrors.WriteToLog(ex);
                }

                return product;
            }
        }
        /// <summary>
        /// Gets the value of the add-in name
        /// </summary>
        internal static string BrandName
        {
            get
            {
                return "SelleNo";
            }
        }
        /// <summary>
        /// Gets or sets form data string.
        /// </summary>
        internal string FormData
        {
            get { return formData; }
            set { formData = value; }
        }
        #endregion Public Members

        private void ThisAddIn_Startup(object sender, System.EventArgs e)
        {
            try
            {
                //
                // Upgrade settings to fetch existing data  
                //
                if (Properties.Settings.Default.UpgradeRequired)
                {
                    // Upgrade copies values saved by the previously installed version into the
                    // current settings. UpgradeRequired is then cleared, so this whole block runs
                    // only once after each new install.
                    Properties.Settings.Default.Upgrade();
                    // Reloads the application's settings  
                    Properties.Settings.Default.Reload();
                    // Prevent Upgrade on each startup  
                    Properties.Settings.Default.UpgradeRequired = false;
                    // Update AddInVersion   
                    Properties.Settings.Default.AddInVersion = TBAddInVersion;
                    // Update SitePath
                    Properties.Settings.Default.SitePath = GetG4WEmailsDir();
                    // Update G4wDllPath
                    Properties.Settings.Default.G4wDllPath = GetG4WDllPath();
                    // Saves the application's settings  
                    Properties.Settings.Default.Save();
                    // Reloads the application's settings  
                    Properties.Settings.Default.Reload();

                    // Launch configuration options   
                    new ConfigurationOptionsForm().ShowDialog();
                }

                // append the G4W dll path to system path variable
                System.Environment.SetEnvironmentVariable("PATH", System.Environment.GetEnvironmentVariable("PATH") + ";" + Properties.Settings.Default.G4wDllPath + ";");

                // Initialize Command Bars  
                if (Application.ActiveExplorer() != null)
                {
                    CustomizeToolsMenuBar();
                    // Add To Booking link
                    CustomizeExistingEmailsMenu();
                }

            }
            catch (OutlookAddInException ex)
            {
                MessageBox.Show(ex.Message,
                    BrandName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation);

                // Write to log
                TBOutlookAddInErrors.WriteToLog(ex);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message,
                    BrandName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);

                // Write to log
                TBOutlookAddInErrors.WriteToLog(ex);
            }
        }

        /// <summary>
        /// Adds selleno menu items to existing command bar.
        /// </summary>
        private void CustomizeToolsMenuBar()
        {
            // Set missing type to an object     
            object missing = Type.Missing;
            // Try to remove existing options button
            RemoveMenuItem(Application.ActiveExplorer().CommandBars.ActiveMenuBar,
                Office.MsoControlType.msoControlButton,
                missing,
                cbSelleNoOptionsMenuButtonTag,
                true,
                true);

            // Every tagged copy, including hidden ones inside submenus, is removed first. Then
            // exactly one fresh button is added, so repeated startups never stack duplicates.
            AddSelleNoOptionsMenuItem();
        }

        private void AddSelleNoOptionsMenuItem()
        {
            // The button is temporary, so Outlook drops it when it closes.
            Office.CommandBarPopup toolsMenu = (Office.CommandBarPopup)Application.ActiveExplorer().CommandBars.ActiveMenuBar.FindControl(
                Office.MsoControlType.msoControlPopup, ToolsMenuId, missing, missing, missing);
            // The final true makes the button temporary.
            cbSelleNoOptionsMenuButton = (Office.CommandBarButton)toolsMenu.Controls.Add(
                Office.MsoControlType.msoControlButton, missing, missing, missing, true);
            cbSelleNoOptionsMenuButton.Caption = BrandName + " Options";
            cbSelleNoOptionsMenuButton.Tag = cbSelleNoOptionsMenuButtonTag;
            cbSelleNoOptionsMenuButton.Click += new Office._CommandBarButtonEvents_ClickEventHandler(cbSelleNoOptionsMenuItem_Click);
        }

        private static void RemoveMenuItem(Office.CommandBar commandBar, Office.MsoControlType controlType, object id, object tag, object visible, object recursive)
        {
            // FindControl returns only the first match, so the search repeats after each deletion
            // until it finds none. Each Delete(true) removes the control for this session only.
            bool allCopiesRemoved = false;
            while (allCopiesRemoved == false)
            {

                var cbRemoveControl = commandBar.FindControl(controlType, id, tag, visible, recursive);
                if (cbRemoveControl != null)
                {
                    cbRemoveControl.Delete(true);
                }
                else
                {
                    allCopiesRemoved = true;
                }
            }
        }

        private void cbSelleNoOptionsMenuItem_Click(Office.CommandBarButton ctrl, ref bool canceldefault)
        {
            // The dialog is modal and blocks Outlook until it closes.
            new ConfigurationOptionsForm().ShowDialog();
        }

        /// <summary>
        /// Check whether to add selleno email menu item based on the active product.
        /// </summary>
        /// <param name="existingEmailCommandBar">existing email command bar</param>
        private void AddSelleNoItemsToExistingEmailMenu(Office.CommandBar existingEmailCommandBar, Outlook.Selection selection)
        {
            // Only a single selected item gets menu entries. Outlook collections are 1-based, so
            // selection[1] is that item.
            if (selection.Count == 1)
            {
                mailItem = selection[1] as Outlook.MailItem;
                // Meetings, tasks and other non-mail items fail the cast. For them the field is
                // left null and no entries are added.
                if (mailItem != null)
                {
                    AddSelleNoAddEmailMenuItem(existingEmailCommandBar);

                    // The view link needs a booking number in the subject and a web-based site, so
                    // it is shown only for SelleNo.
                    if (ActiveProduct == Product.SelleNo && GetBookingNumberFromSubject() != string.Empty)
                    {
                        AddViewInSelleNoMenuItem(existingEmailCommandBar);
                    }
                }
            }
        }

        /// <summary>
        /// Hooks the mail list's context menu.
        /// </summary>
        private void CustomizeExistingEmailsMenu()
        {
            // The event fires each time the context menu opens, so the entries are added afresh to
            // that menu's command bar every time.
            Application.ItemContextMenuDisplay += new Outlook.ApplicationEvents_11_ItemContextMenuDisplayEventHandler(AddSelleNoItemsToExistingEmailMenu);
        }

        private void AddSelleNoAddEmailMenuItem(Office.CommandBar existingEmailCommandBar)
        {
            // Added as a temporary control, like the Tools menu button. Each new menu overwrites
            // this field with the latest button.
            cbAddEmailMenuButton = (Office.CommandBarButton)existingEmailCommandBar.Controls.Add(
                Office.MsoControlType.msoControlButton, missing, missing, missing, true);
            cbAddEmailMenuButton.Caption = "Add to booking";
            cbAddEmailMenuButton.Click += new Office._CommandBarButtonEvents_ClickEventHandler(addEmailButton_Click);
        }

        private void AddViewInSelleNoMenuItem(Office.CommandBar existingEmailCommandBar)
        {
            // Added as a temporary control. The caption uses BrandName, so it reads "View in
            // SelleNo".
            cbViewInSelleNoMenuButton = (Office.CommandBarButton)existingEmailCommandBar.Controls.Add(
                Office.MsoControlType.msoControlButton, missing, missing, missing, true);
            cbViewInSelleNoMenuButton.Caption = string.Format("View in {0}", BrandName);
            cbViewInSelleNoMenuButton.Click += new Office._CommandBarButtonEvents_ClickEventHandler(viewInSelleNoButton_Click);
        }

        private void addEmailButton_Click(Office.CommandBarButton cbButton, ref bool cancelDefault)
        {
            // Passing this as the context means AddToBooking keeps the mailItem chosen by the
            // context menu, because the add-in is not an inspector.
            AddToBooking(cbButton, this);
        }

        private void viewInSelleNoButton_Click(Office.CommandBarButton cbButton, ref bool cancelDefault)
        {
            try
            {
                // The order matters. Settings must be present before they are verified against the
                // service, and both checks run before any browser is launched. Any exception,
                // including a non-numeric or out-of-range booking number, ends up in the catch
                // below.
                CheckStoredConfigOptions();
                AuthenticateStoredConfigOptions();

                System.Diagnostics.Process viewInSelleNoProcess = new System.Diagnostics.Process();
                // An empty browser path makes Start throw, and the catch below reports it.
                viewInSelleNoProcess.StartInfo.FileName = GetDefaultBrowser();
                viewInSelleNoProcess.StartInfo.Arguments = GetEncryptedDeepLinkToPaxfile();
                viewInSelleNoProcess.Start();
            }
            catch (Exception ex)
            {
                // Show error message
                MessageBox.Show(ex.Message, BrandName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                // Write to log
                TBOutlookAddInErrors.WriteToLog(ex);
            }
        }

        internal void ViewInSelleNoButton_Click(Office.IRibbonControl control)
        {
            // The mail comes from the ribbon's open inspector, or is null when the ribbon is not
            // hosted in one.
            mailItem = GetMailItemFromControl(control);
            bool cancelDefault = false;
            // The click handler does not use its button argument, so null is passed.
            viewInSelleNoButton_Click(null, ref cancelDefault);
        }

        /// <summary>
        /// Gets encrypted url to deep link to paxfile screen
        /// </summary>
        /// <returns>deeplink to paxfile</returns>
        private string GetEncryptedDeepLinkToPaxfile()
        {
            string userName = Properties.Settings.Default.Username;
            // The stored password is encrypted, so it is decrypted just before being sent to the
            // service.
            string password = Cryptography.Decrypt(Properties.Settings.Default.Password);
            // The subject must hold a booking number. An empty result throws FormatException, and
            // digits beyond int's range throw OverflowException.
            int origBookingNumber = Int32.Parse(GetBookingNumberFromSubject());
            string URIexternalParams;
            // The deep link is always built by the SelleNo service, whatever ActiveProduct is,
            // because only that product has a web page to open.
            using (IExternalService serviceChannel = ExternalServiceFactory.Create(Product.SelleNo, Properties.Settings.Default.SitePath))
            {
                URIexternalParams = serviceChannel.GetPaxfilePageUrlParams(userName, password, origBookingNumber);
            }
            string SitePathTrimmed = Properties.Settings.Default.SitePath.TrimEnd(new char[] { '/' });
            return SitePathTrimmed + "/ui_net/Booking/PaxFile/PaxFileView.aspx?" + URIexternalParams;
        }

        internal void AddToBooking(Office.IRibbonControl control)
        {
            // A ribbon control's Context is the inspector when the ribbon sits on an open mail
            // window, so AddToBooking picks up that mail.
            AddToBooking(control, control.Context);
        }

        /// <summary>
        /// True when the call came from the Send &amp; add button of a new, unsent mail's ribbon.
        /// </summary>
        private static bool IsNewMsgRibbon(object sender)
        {
            // The button Id is compared exactly, so renaming it in the ribbon markup would stop
            // the send-after-add behaviour.
            return sender is Office.IRibbonControl && ((Office.IRibbonControl)sender).Id == "SendAndAddButton";
        }

        /// <summary>
        /// Adds the mail item to the active product's Add E-mail service
        /// </summary>
        /// <param name="sender">object specifying the referrer</param>
        /// <param name="context">context of the call, an inspector when called from an open mail</param>
        internal void AddToBooking(object sender, object context)
        {
            // Only an inspector context replaces mailItem. Any other context leaves the mail
            // chosen earlier by the context menu.
            if (context is Outlook.Inspector)
            {
                mailItem =
                    (context as Outlook.Inspector).CurrentItem as Outlook.MailItem;
            }

            // Empty when the subject has no booking tag. UpdateMessageSubject then appends a new
            // tag instead of replacing one.
            string origBookingNumber = GetBookingNumberFromSubject();
            FormData = origBookingNumber;
            AddToBookingForm addToBookingForm = new AddToBookingForm();
            DialogResult r = addToBookingForm.ShowDialog();
            
            // Cancelling the dialog leaves the mail and its subject untouched.
            if (r == DialogResult.OK)
            {
                // save current subject, so if the add to booking process fails, the subject is reset
                string originalEmailSubject = mailItem.Subject;

                try
                {
                    // perform add to booking process
                    SaveMessageFile(sender, context, origBookingNumber);
                }
                catch (OutlookAddInException ex)
                {
                    // The subject is restored before any send, so a mail sent anyway goes out
                    // without the new booking tag.
                    mailItem.Subject = originalEmailSubject;
                    // Only the Send & add button offers to send anyway. Every other caller just
                    // sees the message.
                    if (IsNewMsgRibbon(sender))
                    {
                        DialogResult sendResult = MessageBox.Show(ex.Message + "\nWould you like to send the mail anyway?",
                             BrandName,
                             MessageBoxButtons.YesNo,
                             MessageBoxIcon.Exclamation);

                        if (sendResult == DialogResult.Yes)
                        {
                            ResolveRecipients(mailItem.Recipients);
                            mailItem.Send();
                        }
                    }
                    else
                    {
                        MessageBox.Show(ex.Message,
                            BrandName,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Exclamation);
                    }
                    // Write to log
                    TBOutlookAddInErrors.WriteToLog(ex);
                }
                catch (Exception ex)
                {
                    // Unexpected errors also restore the subject but never offer to send.
                    mailItem.Subject = originalEmailSubject;
                    MessageBox.Show(ex.Message,
                        BrandName,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Exclamation);
                    // Write to log
                    TBOutlookAddInErrors.WriteToLog(ex);
                }
            }
        }

        private string GetBookingNumberFromSubject()
        {
            // A null subject yields an empty string.
            if (mailItem.Subject != null)
            {
                // The regular expression to find the booking number in the subject   
                string pattern = @"Booking# (?<BookingNumberStr>\d+)";

                // Invoke the Regex constructor to validate the Regular expression
                Regex r = new Regex(pattern, RegexOptions.IgnoreCase);
                Match m = r.Match(mailItem.Subject);
                if (m.Success)
                {
                    // The first match wins, case-insensitively. For example, "Re: trip [booking#
                    // 4711] Booking# 9" gives "4711". \d+ is greedy, so the whole digit run is
                    // returned.
                    return m.Groups["BookingNumberStr"].Captures[0].Value;
                }
            }

            return string.Empty;
        }

        private void SaveMessageFile(object sender, object context, string origBookingNumber)
        {
            // The subject is updated before the service call, so the copy handed to the service
            // already carries the new tag.
            UpdateMessageSubject(origBookingNumber, FormData);
            // Save the message on the server.  
            using (IExternalService serviceChannel = ExternalServiceFactory.Create(ActiveProduct, Properties.Settings.Default.SitePath))
            {
                // FormData must hold digits within int range. Otherwise Int32.Parse throws before
                // the service is called, and AddToBooking restores the subject.
                serviceChannel.AddMessageFileToPaxfileSvc(
                Properties.Settings.Default.Username,
                Cryptography.Decrypt(Properties.Settings.Default.Password),
                Properties.Settings.Default.SitePath,
                Int32.Parse(FormData),
                mailItem
                );
            }

            // A new mail from Send & add is sent once its recipients are resolved. An existing
            // mail is saved and its window closed, keeping the new subject.
            if (IsNewMsgRibbon(sender))
            {
                ResolveRecipients(mailItem.Recipients);
                mailItem.Send();
            }
            else
            {
                mailItem.Close(Outlook.OlInspectorClose.olSave);
            }

            MessageBox.Show("Mail was successfuly attached to booking.",
                    BrandName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
        }

        private void UpdateMessageSubject(string currentBookingNumber, string newBookingNumber)
        {
            // When the subject is null, the mail is saved before the subject is changed.
            if (mailItem.Subject == null)
            {
                mailItem.Save();
            }

            // Example: with current "12" and new "34", "Trip [Booking# 12] ref 12" becomes "Trip
            // [Booking# 34] ref 12". The (?!\d) also keeps "12" from matching the start of
            // "Booking# 123".
            if (currentBookingNumber != string.Empty)
            {
                // Only the number inside the first booking tag, the one GetBookingNumberFromSubject
                // read, is replaced; the same digits elsewhere in the subject stay.
                Regex r = new Regex(@"(?<=Booking# )" + currentBookingNumber + @"(?!\d)", RegexOptions.IgnoreCase);
                mailItem.Subject = r.Replace(mailItem.Subject, newBookingNumber, 1);
            }
            else
            {
                // For example, "Trip" with new "34" becomes "Trip [Booking# 34]". A null subject
                // becomes " [Booking# 34]", leading space included.
                string newBookingNumChunk = string.Format(" [Booking# {0}]", newBookingNumber);
                mailItem.Subject = mailItem.Subject == null
                    ? newBookingNumChunk
                    : mailItem.Subject.Insert(mailItem.Subject.Length, newBookingNumChunk);
            }
        }

        private void ResolveRecipients(Outlook.Recipients recips)
        {
            // When every recipient resolves at once, no dialog is shown.
            if (recips == null) throw new System.ArgumentNullException();
            else if (recips.ResolveAll()) return;
            // The walk runs from the last recipient to the first. Removing at index count then
            // never shifts a recipient still to be visited, and a replacement added at the end
            // lies beyond the indices left.
            int count = recips.Count;
            while (count > 0)
            {
                if (!recips[count].Resolve())
                {
                    // Select Recipient
                    Outlook.SelectNamesDialog snd = Application.Session.GetSelectNamesDialog();
                    // The dialog opens prefilled with the unresolved name, showing only the To
                    // selector and allowing one pick. Display blocks until the user closes it.
                    snd.Recipients.Add(recips[count].Name);
                    snd.NumberOfRecipientSelectors =
                    Outlook.OlRecipientSelectors.olShowTo;
                    snd.AllowMultipleSelection = false;
                    snd.Display();

                    // If the user's pick does not resolve, the recipient is dropped. Otherwise it
                    // is replaced by the address of the first selected recipient.
                    if (!snd.Recipients.ResolveAll())
                    {
                        recips.Remove(count);
                    }
                    else
                    {
                        recips.Remove(count);
                        recips.Add(snd.Recipients[1].Address);
                    }
                    snd = null;
                }
                count--;

            }
        }

        internal void CheckStoredConfigOptions()
        {
            // Reload picks up values the options dialog may have just saved.
            Properties.Settings.Default.Reload();
            // Only emptiness is checked here. Whether the values are correct is left to
            // AuthenticateStoredConfigOptions. The message for missing details depends on the
            // Outlook version, and an unsupported version gets its own error.
            if (Properties.Settings.Default.Username == string.Empty
                || Properties.Settings.Default.Password == string.Empty
                || Properties.Settings.Default.SitePath == string.Empty)
            {   // Throw exception if wrong in configuration
                if (OutlookVersion == Version.Outlook2007)
                    throw new OutlookAddInException(TBOutlookAddInErrors.WrongConnectionDetailsForOutlook2007, true);
                else if (OutlookVersion == Version.Outlook2010)
                    throw new OutlookAddInException(TBOutlookAddInErrors.WrongConnectionDetailsForOutlook2010, true);
                else
                    //Other Versions
                    throw new OutlookAddInException(TBOutlookAddInErrors.UnsupportedOutlookVersion, false);
            }
        }

        internal void AuthenticateStoredConfigOptions()
        {
            // The settings are reloaded so the check uses the latest saved credentials, against
            // the service chosen by ActiveProduct.
            Properties.Settings.Default.Reload();
            bool valid;
            using (IExternalService serviceChannel = ExternalServiceFactory.Create(ActiveProduct, Properties.Settings.Default.SitePath))
            {
                valid =
                    serviceChannel.VerifySettingsSvc(Properties.Settings.Default.Username,
                    Cryptography.Decrypt(Properties.Settings.Default.Password));
            }
            if (!valid)
            {   // Throw exception if wrong in configuration
                // A false answer from the service becomes an add-in error, so callers show it as a
                // warning rather than an unexpected failure.
                throw new OutlookAddInException(TBOutlookAddInErrors.WrongUsrPwd, true);
            }
        }
        
        /// <summary>
        /// Gets the mail of the control's inspector, else null.
        /// </summary>
        internal Outlook.MailItem GetMailItemFromControl(Office.IRibbonControl control)
        {
            Outlook.Inspector inspector = control.Context as Outlook.Inspector;
            return inspector == null ? null : inspector.CurrentItem as Outlook.MailItem;
        }

        internal bool AreConfigurationDetailsSaved()
        {
            try
            {
                // Returns false only for the add-in's own missing-settings error. Any other
                // exception still reaches the caller.
                CheckStoredConfigOptions();
                return true;
            }
            catch (OutlookAddInException)
            {
                return false;
            }
        }

        protected override Office.IRibbonExtensibility CreateRibbonExtensibilityObject()
        {
            // Outlook asks for this once to get the object that supplies the add-in's ribbon UI.
            return new RibbonsUI();
        }

        private void ThisAddIn_Shutdown(object sender, System.EventArgs e)
        {
        }

        #region VSTO generated code

        #region "Registry Getter Helper Methods"
        private string GetRegistryValue(RegistryKey regKey, string subKeyName, string valueName)
        {
            string value = string.Empty;
            RegistryKey key = null;

            try
            {
                // The key is opened read-only and is always closed in finally. A missing subkey
                // or value yields an empty string.
                key = regKey.OpenSubKey(subKeyName, false);

                if (key != null)
                {
                    value = key.GetValue(valueName, string.Empty).ToString();
                }
            }
            finally
            {
                if (key != null)
                {
                    key.Close();
                }
            }

            return value;
        }

        private string GetDefaultBrowser()
        {
            // Reads the default value of the HTTP open command, which holds the browser command
            // line.
            string browserPath = GetRegistryValue(Registry.ClassesRoot,
                @"HTTP\shell\open\command", null);
            if (!string.IsNullOrEmpty(browserPath))
            {
                // Example: "\"C:\\Apps\\Browser\\browser.exe\" -- \"%1\"" becomes
                // "c:\\apps\\browser\\browser.exe -- %1". It does not end with "exe", so it is cut
                // after the last ".exe", giving "c:\\apps\\browser\\browser.exe".
                browserPath = browserPath.ToLower().Replace("\"", string.Empty);
                if (!browserPath.EndsWith("exe"))
                {
                    //get rid of everything after the ".exe"
                    browserPath = browserPath.Substring(0, browserPath.LastIndexOf(".exe") + 4);
                }
            }

            return browserPath;
        }

        private string GetG4WDllPath()
        {
            string g4WPath = Properties.Settings.Default.G4wDllPath;

            // Only an empty setting triggers the registry lookup. The registry path is then
            // reduced to its parent folder, for example "D:\\App\\Templates" becomes "D:\\App".
            if (g4WPath == string.Empty)
            {
                g4WPath = GetRegistryValue(Registry.CurrentUser, @"Software\Gal-Or\Gilboa\Directories", "TemplatesDir");

                if (!string.IsNullOrEmpty(g4WPath))
                {
                    g4WPath = g4WPath.Substring(0, g4WPath.LastIndexOf("\\"));
                }
            }

            return g4WPath;
        }

        private string GetG4WEmailsDir()
        {
            string emailsDir = Properties.Settings.Default.SitePath;

            // Only an empty SitePath is filled. The registry data folder gets "\\mails" appended,
            // for example "D:\\App\\Data" becomes "D:\\App\\Data\\mails". That local path later
            // makes ActiveProduct report G4W.
            if (emailsDir == string.Empty)
            {
                emailsDir = GetRegistryValue(Registry.CurrentUser, @"Software\Gal-Or\Gilboa\Directories", "DataDir");

                if (!string.IsNullOrEmpty(emailsDir))
                {
                    emailsDir = emailsDir + "\\mails";
                }
            }
            return emailsDir;
        }
        #endregion

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InternalStartup()
        {
            // Runs from FinishInitialization before OnStartup, so the Startup handler is attached
            // in time to fire.
            this.Startup += new System.EventHandler(ThisAddIn_Startup);
            this.Shutdown += new System.EventHandler(ThisAddIn_Shutdown);
        }

        #endregion
        #region "Private Structures"
        /// <summary>
        /// Private, so only this class's version checks use it.
        /// </summary>
        private enum Version
        {
            Outlook2007,
            Outlook2010,
            UnSupportedVersion
        }

        /// <summary>
        /// Public because ActiveProduct exposes it and it is passed to
        /// ExternalServiceFactory.Create to pick the service.
        /// </summary>
        public enum Product
        {
            SelleNo,
            G4W
        }
        #endregion
    }
}
