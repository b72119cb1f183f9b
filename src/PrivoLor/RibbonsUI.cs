/*
 * Serves the Outlook ribbon by returning embedded XML markup and answering the ribbon callbacks
 * for visibility, enablement, labels, icons and clicks. Visibility depends on the mail item behind
 * the control. The add button shows for sent mail and the send-and-add button for unsent mail. The
 * view button shows only when the active product matches and the subject carries a parseable
 * booking number. Click handling and mail-item lookup are delegated to the add-in object reached
 * through Globals.
 */
using System;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;

namespace PrivoLor
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class RibbonsUI : Microsoft.Office.Core.IRibbonExtensibility
    {
        public RibbonsUI()
        {
        }

        #region IRibbonExtensibility Members
        public string GetCustomUI(string ribbonID)
        {
            // Yields null when no embedded resource has this name.
            return GetResourceText("PrivoLor.RibbonsUI.xml");
        }

        /// <summary>
        /// Stays null until Office calls Ribbon_Load.
        /// </summary>
        private Microsoft.Office.Core.IRibbonUI ribbon;

        // Ribbon_Load() event handler for ribbon markup.
        public void Ribbon_Load(IRibbonUI ribbonUI)
        {
            this.ribbon = ribbonUI;
        }

        // Utility to integrate markup into the object.
        private static string GetResourceText(string resourceName)
        {
            System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
            string[] resourceNames = asm.GetManifestResourceNames();

            // Linear scan with an ordinal, case-insensitive comparison, so a resource differing
            // only in letter case still matches; the first match wins.
            for (int i = 0; i < resourceNames.Length; ++i)
            {
                if (string.Compare(resourceName, resourceNames[i], StringComparison.OrdinalIgnoreCase) == 0)
                {
                    using (System.IO.StreamReader resourceReader = new System.IO.StreamReader(asm.GetManifestResourceStream(resourceNames[i])))
                    {
                        if (resourceReader != null)
                        {
                            return resourceReader.ReadToEnd();
                        }
                    }
                }
            }
            // Reached when no manifest resource name matches.
            return null;
        }

        /// <summary>
        /// The add and send-and-add buttons both call the same AddToBooking method, passing the
        /// clicked control.
        /// </summary>
        public void AddEmailButton_Click(IRibbonControl control)
        {
            Globals.TBOutlookAddin.AddToBooking(control);
        }

        public void SendAndAddButton_Click(IRibbonControl control)
        {
            Globals.TBOutlookAddin.AddToBooking(control);
        }

        /// <summary>
        /// Sets the icon for the Large menu button.
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public System.Drawing.Bitmap GetLargeMenuIcon(IRibbonControl control)
        {
            // Return SelleNo logo.
            return Properties.Resources.TB_Send;
        }

        /// <summary>
        /// Sets the icon for the drop-down arrow.
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public System.Drawing.Bitmap GetSmallArrowIcon(IRibbonControl control)
        {
            // Return SelleNo logo.
            return Properties.Resources.TB_Send;
        }

        /// <summary>
        /// Sets the icon for the small envelope icon.
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public System.Drawing.Bitmap GetSmallEnvelopeIcon(IRibbonControl control)
        {
            // Return SelleNo logo.
            return Properties.Resources.TB_Send;
        }

        public bool GetEmailGroupVisible(IRibbonControl control)
        {
            bool result = false;
            // Context is an Inspector only when the ribbon belongs to an item window, so the group
            // is hidden in the main explorer window.
            Inspector inspector = control.Context as Inspector;
            if (inspector != null)
            {
                result = true;
            }

            return result;
        }

        public bool GetAddEmailButtonVisible(IRibbonControl control)
        {
            bool result = false;

            MailItem mailItem = Globals.TBOutlookAddin.GetMailItemFromControl(control);
            // Paired with the send-and-add check below: for a given mail item exactly one of the
            // two buttons shows, and neither shows when no mail item is found.
            if (mailItem != null && mailItem.Sent == true)
            {
                result = true;
            }

            return result;
        }

        public bool GetSendAndAddButtonVisible(IRibbonControl control)
        {
            bool result = false;

            MailItem mailItem = Globals.TBOutlookAddin.GetMailItemFromControl(control);
            if ((mailItem != null && mailItem.Sent == false))
            {
                result = true;
            }

            return result;
        }

        public bool GetEnabledForButtons(IRibbonControl control)
        {
            // All buttons using this callback stay disabled until the add-in reports its
            // configuration as saved.
            return Globals.TBOutlookAddin.AreConfigurationDetailsSaved();
        }

        public bool GetViewInSelleNoVisible(IRibbonControl control)
        {
            bool result = false;

            // Only show View in SelleNo button with TB products
            if (TBOutlookAddin.ActiveProduct == TBOutlookAddin.Product.SelleNo)
            {
                MailItem mailItem = Globals.TBOutlookAddin.GetMailItemFromControl(control);
                // The null check short-circuits, so the subject is inspected only for a real mail
                // item.
                result = mailItem != null && BookingNumberExistsInMailSubject(mailItem);
            }

            return result;
        }

        public string GetViewInLabel(IRibbonControl control)
        {
            // A BrandName of "X" gives the label "View In X".
            return string.Format("View In {0}", TBOutlookAddin.BrandName);
        }

        public void AddEmailSmallBtn_Click(IRibbonControl control)
        {
            Globals.TBOutlookAddin.AddToBooking(control);
        }

        public void ViewInSelleNoSmallBtn_Click(IRibbonControl control)
        {
            Globals.TBOutlookAddin.ViewInSelleNoButton_Click(control);
        }

        #endregion

        #region helper methods
        private bool BookingNumberExistsInMailSubject(MailItem mailItem)
        {
            int bookingNumber;

            string bookingNumberStr = GetBookingNumberFromSubject(mailItem);
            // An empty result fails the whitespace test; TryParse also rejects digit runs beyond
            // Int32 range, so a subject with "Booking# 99999999999" leaves the button hidden.
            return (!String.IsNullOrWhiteSpace(bookingNumberStr) && Int32.TryParse(bookingNumberStr, out bookingNumber));
        }

        private string GetBookingNumberFromSubject(MailItem mailItem)
        {
            if (mailItem.Subject != null)
            {
                // Requires "Booking#" and exactly one space before the digits, matched
                // case-insensitively: "booking# 123" yields "123", while "Booking#123" does not
                // match.
                string searchPattern = @"Booking# (?<BookingNumberStr>\d+)";
                System.Text.RegularExpressions.Regex regEx = new System.Text.RegularExpressions.Regex(searchPattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                System.Text.RegularExpressions.Match match = regEx.Match(mailItem.Subject);
                if (match.Success)
                {
                    // Only the first occurrence is used: "Re: Booking# 42, Booking# 7" yields
                    // "42".
                    return match.Groups["BookingNumberStr"].Captures[0].Value;
                }
            }

            // Returned for a null subject or when the pattern is absent.
            return string.Empty;
        }

        #endregion
    }
}
