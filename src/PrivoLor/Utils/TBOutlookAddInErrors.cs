/*
 * Holds the user-facing error texts and writes exception details to a daily log file under the
 * roaming AppData folder. Three of the texts are static strings rather than constants, because
 * they are built with String.Format when the type initializes. Logging never throws: if the log
 * cannot be written, the failure is shown in a warning message box and the call returns.
 */
using System;
using System.IO;
using System.Windows.Forms;
using SelleNo.Outlook;

namespace PrivoLor.Utils
{
    /// <summary>
    /// The class is abstract and has only static members, so it is used without instances.
    /// </summary>
    abstract class TBOutlookAddInErrors
    {
        public const string MissingUsrPwd = "Missing user name / password";
        public const string WrongUsrPwd = "Wrong user name / password";
        public const string MissingSitePath = "Missing Site / Path";
        public const string InvalidSitePath = "Invalid Site / Path";
        public const string UnauthorizedAccess = "Unauthorized access. Directory is restricted.";
        public const string MissingPaxfileNumber = "Missing booking number";
        public const string InvalidPaxfileNumber = "Invalid booking number, please try again";
        public const string UnsupportedOutlookVersion = "PrivoLor requires Outlook 2007 or higher version.";
        public const string EmailUploadError = "Email upload failed, please try again later.";
        public const string DeepLinkToPaxfileError = "Failed to get deep link to paxfile, please try again later.";
        /// <summary>
        /// The two connection-detail messages differ only in the menu name, Tools or Add-Ins, that
        /// is combined with the brand name.
        /// </summary>
        public static string WrongConnectionDetailsForOutlook2007 = String.Format("Missing / Invalid connection details, please input details in {0}->{1} Options", "Tools", TBOutlookAddin.BrandName);
        public static string WrongConnectionDetailsForOutlook2010 = String.Format("Missing / Invalid connection details, please input details in {0}->{1} Options", "Add-Ins", TBOutlookAddin.BrandName);

        /// <summary>
        /// The configured G4wDllPath is read once, when this type initializes, so a later change to
        /// the setting does not show up in this message.
        /// </summary>
        public static string DllNotLoaded = String.Format("Unable to load DLL 'outlookAddin.dll'.\nPlease verify that:\n1) Pax-Files module is running\n2) outlookAddin.dll path {0} in app.config file is correct",
                                                        Properties.Settings.Default.G4wDllPath);

        /// <summary>
        /// Appends one entry to a file named after the current date in the "dd-MMM-yyyy" pattern,
        /// so all entries from the same day share one file.
        /// </summary>
        internal static void WriteToLog(Exception ex)
        {
            StreamWriter logWriter = null;

            try
            {
                string appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                DirectoryInfo logDir = new DirectoryInfo(Path.Combine(appDataPath, "Zalvevio\\OutlookAddInLogs"));
                // CreateDirectory does nothing if the folder already exists, so this is safe to
                // run on every call.
                Directory.CreateDirectory(logDir.FullName);

                string logFileName = DateTime.Now.ToString("dd-MMM-yyyy") + ".log";
                FileInfo logFile = new FileInfo(Path.Combine(logDir.FullName, logFileName));
                // FileMode.Append creates the file if it is missing and positions writes at its
                // end. The stream is owned by logWriter and is closed along with it.
                FileStream logFileStream = File.Open(logFile.FullName, FileMode.Append, FileAccess.Write);
                logWriter = new StreamWriter(logFileStream);

                // Each entry is the short time, the message, the inner exception's message if
                // there is one, the stack trace and a blank separator line.
                logWriter.WriteLine(DateTime.Now.ToShortTimeString()+ ":");
                logWriter.WriteLine(ex.Message);
                if (ex.InnerException != null)
                    logWriter.WriteLine(ex.InnerException.Message);
                logWriter.WriteLine(ex.StackTrace);
                logWriter.WriteLine();
            }
            catch (Exception writeToLogException)
            {
                // A failure while logging is reported to the user instead of being rethrown, so
                // callers inside catch blocks are not interrupted.
                MessageBox.Show("Error: " + writeToLogException.Message, TBOutlookAddin.BrandName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            finally
            {
                if (logWriter != null)
                {
                    // Flushing and closing in finally writes out any buffered text and releases
                    // the file even when a write step failed.
                    logWriter.Flush();
                    logWriter.Close();
                }

            }

        }
    }
}
