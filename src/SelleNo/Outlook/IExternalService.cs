/*
 * Contract shared by the native-DLL and WCF back ends: credential check, booking existence check,
 * mail upload and URL-parameter lookup. It is disposable so a back end can release its connection.
 */
using System;
using Microsoft.Office.Interop.Outlook;

namespace SelleNo.Outlook
{
    public interface IExternalService: IDisposable
    {
        bool VerifySettingsSvc(string username, string password);
        bool IsPaxFileExistsSvc(string username, string password, int paxfileNumber);
        void AddMessageFileToPaxfileSvc(string username, string password, string sitePath, int paxfileNumber, MailItem mailItem);
        string GetPaxfilePageUrlParams(string username, string password, int paxfileNumber);
    }
}
