// Stand-in for the SelleNo web application's Outlook service, <site>/UI_NET/OutlookWcfService.svc.
// Usage: BookingService.exe <data folder> <port>. The data folder holds users.txt (user name and
// password a line) and bookings.txt (a booking number a line); an upload is stored as
// <data>/<booking>/<subject>.msg. It prints one line a request.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text;
using System.Threading;
using System.Xml;
using ALLATRO.OutlookAddin.WcfServices;
using IOutlookWcfService = ALLATRO.SelleNoUI.IOutlookWcfService;

namespace BookingService
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    class OutlookWcfService : IOutlookWcfService
    {
        private readonly string dataDir;

        public OutlookWcfService(string dataDir) { this.dataDir = dataDir; }

        public bool VerifySettings(TBRequest tbRequest)
        {
            Log("VerifySettings", tbRequest);
            return LoginIsRight(tbRequest);
        }

        public bool IsPaxFileExists(TBRequest tbRequest)
        {
            Log("IsPaxFileExists", tbRequest);
            CheckLogin(tbRequest);
            return BookingExists(tbRequest.PaxfileNumber);
        }

        public void AddMessageFileToPaxfile(EMailMessage emailMsg)
        {
            Log("AddMessageFileToPaxfile", emailMsg.TbRequest);
            // The whole body is read before any check, so a refused upload leaves no bytes on the connection.
            MemoryStream mail = new MemoryStream();
            using (GZipStream gzip = new GZipStream(emailMsg.Data, CompressionMode.Decompress))
                gzip.CopyTo(mail);
            CheckBooking(emailMsg.TbRequest);
            string dir = Directory.CreateDirectory(Path.Combine(dataDir, emailMsg.TbRequest.PaxfileNumber.ToString())).FullName;
            File.WriteAllBytes(Path.Combine(dir, emailMsg.EmailSubject.Replace('/', '_') + ".msg"), mail.ToArray());
        }

        public string GetPFilePageUrlParams(TBRequest tbRequest)
        {
            Log("GetPFilePageUrlParams", tbRequest);
            CheckBooking(tbRequest);
            return "paxfile=" + Encode(tbRequest.PaxfileNumber.ToString()) + "&user=" + Encode(tbRequest.Username);
        }

        private static string Encode(string value)
        {
            return Uri.EscapeDataString(Convert.ToBase64String(Encoding.UTF8.GetBytes(value)));
        }

        private bool LoginIsRight(TBRequest tbRequest)
        {
            return File.ReadAllLines(Path.Combine(dataDir, "users.txt"))
                .Any(line => line.Trim() == tbRequest.Username + " " + tbRequest.Password);
        }

        private bool BookingExists(int number)
        {
            return File.ReadAllLines(Path.Combine(dataDir, "bookings.txt")).Any(line => line.Trim() == number.ToString());
        }

        private void CheckLogin(TBRequest tbRequest)
        {
            if (!LoginIsRight(tbRequest))
                throw new FaultException("Wrong user name / password");
        }

        private void CheckBooking(TBRequest tbRequest)
        {
            CheckLogin(tbRequest);
            if (!BookingExists(tbRequest.PaxfileNumber))
                throw new FaultException("Unknown booking " + tbRequest.PaxfileNumber);
        }

        private static void Log(string operation, TBRequest tbRequest)
        {
            HttpRequestMessageProperty http = (HttpRequestMessageProperty)OperationContext.Current.IncomingMessageProperties[HttpRequestMessageProperty.Name];
            Console.WriteLine("{0} user={1} booking={2} User-Agent={3}", operation, tbRequest.Username, tbRequest.PaxfileNumber, http.Headers["User-Agent"]);
        }
    }

    /// <summary>
    /// MTOM as Mono's client speaks it: the request's MIME headers are read from the body, and the
    /// reply goes out under a complete multipart Content-Type.
    /// </summary>
    class MonoMtomEncoder : MessageEncoder
    {
        private const string Boundary = "uuid:reply+id=1";
        private const string StartUri = "http://tempuri.org/0";
        private readonly MessageEncoder inner;

        public MonoMtomEncoder(MessageEncoder inner) { this.inner = inner; }

        public override string ContentType
        {
            get { return "multipart/related; type=\"application/xop+xml\"; start=\"<" + StartUri + ">\"; boundary=\"" + Boundary + "\"; start-info=\"text/xml\""; }
        }
        public override string MediaType { get { return "multipart/related"; } }
        public override MessageVersion MessageVersion { get { return inner.MessageVersion; } }
        /// <summary>
        /// This accepts every content type, whereas WCF's own MTOM encoder accepts only types that
        /// match its media type.
        /// </summary>
        public override bool IsContentTypeSupported(string contentType) { return true; }

        public override Message ReadMessage(Stream stream, int maxSizeOfHeaders, string contentType)
        {
            return inner.ReadMessage(stream, maxSizeOfHeaders, null);
        }

        public override Message ReadMessage(ArraySegment<byte> buffer, BufferManager bufferManager, string contentType)
        {
            return inner.ReadMessage(buffer, bufferManager, null);
        }

        public override void WriteMessage(Message message, Stream stream)
        {
            XmlDictionaryWriter writer = XmlDictionaryWriter.CreateMtomWriter(stream, Encoding.UTF8, int.MaxValue, "text/xml", Boundary, StartUri, false, false);
            message.WriteMessage(writer);
            writer.Flush();
        }

        public override ArraySegment<byte> WriteMessage(Message message, int maxMessageSize, BufferManager bufferManager, int messageOffset)
        {
            MemoryStream stream = new MemoryStream();
            WriteMessage(message, stream);
            byte[] buffer = bufferManager.TakeBuffer(messageOffset + (int)stream.Length);
            Array.Copy(stream.GetBuffer(), 0, buffer, messageOffset, (int)stream.Length);
            return new ArraySegment<byte>(buffer, messageOffset, (int)stream.Length);
        }
    }

    class MonoMtomEncodingElement : MessageEncodingBindingElement
    {
        private readonly MtomMessageEncodingBindingElement inner = new MtomMessageEncodingBindingElement(MessageVersion.Soap11, Encoding.UTF8);

        public MonoMtomEncodingElement()
        {
            XmlDictionaryReaderQuotas.Max.CopyTo(inner.ReaderQuotas);
        }

        public override MessageVersion MessageVersion
        {
            get { return inner.MessageVersion; }
            set { inner.MessageVersion = value; }
        }

        public override MessageEncoderFactory CreateMessageEncoderFactory() { return new Factory(inner.CreateMessageEncoderFactory()); }
        public override BindingElement Clone() { return new MonoMtomEncodingElement(); }

        public override IChannelListener<TChannel> BuildChannelListener<TChannel>(BindingContext context)
        {
            context.BindingParameters.Add(this);
            return context.BuildInnerChannelListener<TChannel>();
        }

        class Factory : MessageEncoderFactory
        {
            private readonly MessageEncoder encoder;
            public Factory(MessageEncoderFactory inner) { encoder = new MonoMtomEncoder(inner.Encoder); }
            public override MessageEncoder Encoder { get { return encoder; } }
            public override MessageVersion MessageVersion { get { return encoder.MessageVersion; } }
        }
    }

    static class Program
    {
        static void Main(string[] args)
        {
            string address = string.Format("http://127.0.0.1:{0}/UI_NET/OutlookWcfService.svc", args[1]);
            HttpTransportBindingElement transport = new HttpTransportBindingElement
            {
                TransferMode = TransferMode.Streamed,
                MaxReceivedMessageSize = int.MaxValue,
                MaxBufferSize = 0x10000
            };
            ServiceHost host = new ServiceHost(new OutlookWcfService(args[0]));
            host.AddServiceEndpoint(typeof(IOutlookWcfService), new CustomBinding(new MonoMtomEncodingElement(), transport), address);
            host.Open();
            Console.WriteLine(address);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
