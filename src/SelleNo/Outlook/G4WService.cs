/*
 * Implements IExternalService by calling functions exported from the native outlookAddin.dll. Each
 * call passes the credentials and a StringBuilder that the native side can fill with error text.
 * DllNotFoundException is turned into an OutlookAddInException with the DllNotLoaded text and
 * ShowOnForm false, while native error text becomes an exception with ShowOnForm true. A mail item
 * is saved as a .msg file in a folder per booking number and then registered through the DLL, and
 * the file is removed if registration does not succeed.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using SelleNo.Outlook;
using Microsoft.Office.Interop.Outlook;
using PrivoLor.Utils;

namespace SelleNo.Outlook
{
    public class G4WService : IExternalService
    {
        /// <summary>
        /// Capacity of the StringBuilder that receives native error text.
        /// </summary>
        private const int ErrorBuffSize = 512;

        /// <summary>
        /// The P/Invoke declarations bind to the exports by name and use default string and bool
        /// marshaling.
        /// </summary>
        private static class G4WOutlookAddInDllInterface
        {
            [DllImport("outlookAddin.dll")]
            public static extern bool VerifySettings(string username, string password, StringBuilder errorMsg);

            [DllImport("outlookAddin.dll")]
            public static extern bool IsPaxFileExists(string username, string password, int paxfileNumber, StringBuilder errorMsg);

            [DllImport("outlookAddin.dll")]
            public static extern bool AddMessageFileToPaxfile(string username, string password, int paxfileNumber, string path,
                                                              StringBuilder errorMsg);
        }

        public bool VerifySettingsSvc(string username, string password)
        {
            StringBuilder errorMsg = new StringBuilder(ErrorBuffSize);

            bool verificationResult;

            try
            {
                verificationResult = G4WOutlookAddInDllInterface.VerifySettings(username, password, errorMsg);
            }
            catch (DllNotFoundException ex)
            {
                throw new OutlookAddInException(TBOutlookAddInErrors.DllNotLoaded, ex, false);
            }

            // A false result with an empty error buffer is returned as false instead of being
            // thrown.
            if (!verificationResult && !String.IsNullOrEmpty(errorMsg.ToString()))
                throw new OutlookAddInException(errorMsg.ToString(), true);

            return verificationResult;
        }

        public bool IsPaxFileExistsSvc(string username, string password, int paxfileNumber)
        {
            // Credentials are verified first; if verification returns false, the native existence
            // check is skipped and false is returned.
            bool isPaxFileExistsResult = VerifySettingsSvc(username, password);

            StringBuilder errorMsg;

            if (isPaxFileExistsResult)
            {
                errorMsg = new StringBuilder(ErrorBuffSize);

                try
                {
                    isPaxFileExistsResult = G4WOutlookAddInDllInterface.IsPaxFileExists(username, password, paxfileNumber, errorMsg);
                }
                catch (DllNotFoundException ex)
                {
                    throw new OutlookAddInException(TBOutlookAddInErrors.DllNotLoaded, ex, false);
                }
                

                if (!isPaxFileExistsResult && !String.IsNullOrEmpty(errorMsg.ToString()))
                    throw new OutlookAddInException(errorMsg.ToString(), true);
            }
            return isPaxFileExistsResult;
        }

        public void AddMessageFileToPaxfileSvc(string username, string password, string path, int paxfileNumber, MailItem mailItem)
        {
            bool fileAdded = false;
            FileInfo mailFile = null;

            // The folder is named after the booking number, e.g. path "C:\G4W" and 1234 give
            // "C:\G4W\1234".
            DirectoryInfo paxfileDir = new DirectoryInfo(Path.Combine(path, Convert.ToString(paxfileNumber)));

            try
            {
                if (!paxfileDir.Exists)
                    Directory.CreateDirectory(paxfileDir.FullName);

                DateTime currentDateTime = DateTime.Now;
                // The suffix always has 23 characters: 10 for the date, one space, 8 for the time
                // and 4 for ".msg".
                string timestampToAppend = currentDateTime.ToString("dd-MM-yyyy HH-mm-ss") + ".msg";
                //200 is the max length in G4W
                int maxAllowedSubjectLength = 200 - paxfileDir.FullName.Length - timestampToAppend.Length - 2;
                string origSubject = mailItem.Subject;
                // Example: a folder path of 12 characters leaves 200 - 12 - 23 - 2 = 163
                // characters for the subject. If the budget is negative, Math.Max clamps it to 0
                // and the subject becomes empty.
                string subjectToUse = origSubject.Length > maxAllowedSubjectLength
                                          ? origSubject.Substring(0, Math.Max(0, maxAllowedSubjectLength))
                                          : origSubject;
                //get rid of invalid subject names
                string subjectToUseFiltered = System.Text.RegularExpressions.Regex.Replace(subjectToUse, @"[\\/?:*><|]", string.Empty).Replace("\"", string.Empty);
                // Characters are filtered after truncation, so the name can only get shorter than
                // the budget. The file name is the subject, a space and the timestamp suffix.
                mailFile = new FileInfo(Path.Combine(paxfileDir.FullName, subjectToUseFiltered + " " + timestampToAppend));

                // The message is saved as Unicode MSG before the native call, because the DLL
                // receives a path to the file, not the mail item.
                mailItem.SaveAs(mailFile.FullName, OlSaveAsType.olMSGUnicode);

                StringBuilder errorMsg = new StringBuilder(ErrorBuffSize);

                fileAdded = G4WOutlookAddInDllInterface.AddMessageFileToPaxfile(username, password, paxfileNumber, mailFile.FullName, errorMsg);

                // Unlike the verification methods, a false result here throws even when the error
                // buffer is empty.
                if (!fileAdded)
                    throw new OutlookAddInException(errorMsg.ToString(), true);
            }
            catch (DllNotFoundException ex)
            {
                // Only DllNotFoundException is translated. Errors from directory creation or
                // SaveAs propagate unchanged once finally has run.
                throw new OutlookAddInException(TBOutlookAddInErrors.DllNotLoaded, ex, false);
            }
            finally
            {
                // Rollback runs only once a file name was chosen: it deletes the file and removes
                // the booking folder if that leaves it empty.
                if (!fileAdded && mailFile != null)
                {
                    File.Delete(mailFile.FullName);

                    if (paxfileDir.GetFiles().Length == 0)
                        Directory.Delete(paxfileDir.FullName);
                }
            }
        }

        /// <summary>
        /// This back end has no page URL parameters and always throws NotSupportedException.
        /// </summary>
        public string GetPaxfilePageUrlParams(string username, string password, int paxfileNumber)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// There is nothing to release here, since the native calls hold no state in this object.
        /// </summary>
        public void Dispose()
        {

        }
    }
}
