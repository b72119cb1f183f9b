/*
 * Declares the WCF service contract and the types it exchanges: VerifySettings, IsPaxFileExists
 * and GetPFilePageUrlParams each take a TBRequest holding credentials and an optional paxfile
 * number, while AddMessageFileToPaxfile takes an EMailMessage that wraps a TBRequest with a mail
 * subject and content stream.
 */
using System.IO;
using System.Net.Security;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace ALLATRO.OutlookAddin.WcfServices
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

    /// <summary>
    /// The request and subject travel as message headers so that the stream can be the only body
    /// member, which WCF requires for streamed transfer.
    /// </summary>
    [MessageContract]
    public class EMailMessage
    {
        [MessageHeader]
        public TBRequest TbRequest { get; private set; }

        [MessageHeader]
        public string EmailSubject { get; private set; }

        [MessageBodyMember]
        public Stream Data { get; private set; }

        public EMailMessage() { }

        public EMailMessage(TBRequest tbRequest, string emailSubject, Stream emailStream)
        {
            TbRequest = tbRequest;
            EmailSubject = emailSubject;
            Data = emailStream;
        }
    }

    [DataContract]
    public class TBRequest
    {
        /// <summary>
        /// IsRequired makes deserialization fail when Username or Password is absent, and Order
        /// fixes their position in the serialized data.
        /// </summary>
        [DataMember(Name = "Username", Order = 0, IsRequired = true)]
        public string Username { get; private set; }

        [DataMember(Name = "Password", Order = 1, IsRequired = true)]
        public string Password { get; private set; }

        /// <summary>
        /// Optional; the two-argument constructor leaves it at 0.
        /// </summary>
        [DataMember(Name = "PaxfileNumber", Order = 2, IsRequired = false)]
        public int PaxfileNumber { get; private set; }

        public TBRequest(string username, string password)
        {
            Username = username;
            Password = password;
        }

        public TBRequest(string username, string password, int paxfileNumber)
        {
            Username = username;
            Password = password;
            PaxfileNumber = paxfileNumber;
        }
    }
}
