/*
 * Declares the WCF contract for a remote service that checks credentials, checks that a booking
 * exists, uploads an email message and returns page URL parameters.
 */
using System.ServiceModel;
using ALLATRO.OutlookAddin.WcfServices;

namespace ALLATRO.SelleNoUI
{
    [ServiceContract]
    public interface IOutlookWcfService
    {
        [OperationContract]
        bool VerifySettings(TBRequest tbRequest);

        [OperationContract]
        bool IsPaxFileExists(TBRequest tbRequest);

        [OperationContract]
        void AddMessageFileToPaxfile(EMailMessage emailMsg);

        [OperationContract]
        string GetPFilePageUrlParams(TBRequest tbRequest);
    }
}
