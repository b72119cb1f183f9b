/*
 * Implements IExternalService over a WCF channel to the site's OutlookWcfService.svc endpoint. The
 * constructor builds one channel that every call reuses. Each call wraps the credentials, and the
 * booking number if given, in a TBRequest. A FaultException becomes an OutlookAddInException
 * carrying the server's message, and any other exception becomes one with a fixed text. Uploads
 * save the mail to a temporary .msg file, gzip it and stream the compressed copy.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Description;
using ALLATRO.OutlookAddin.WcfServices;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Win32;
using PrivoLor.Utils;
using Exception = System.Exception;

namespace SelleNo.Outlook
{
    internal class SelleNoService : IExternalService
    {
        /// <summary>
        /// Created once in the constructor and cast to IClientChannel in Dispose.
        /// </summary>
        readonly IOutlookWcfService outlookWcfClient;

        public SelleNoService(string siteUrl)
        {
            outlookWcfClient = CreateWcfOutlookClient(siteUrl);
        }

        public bool VerifySettingsSvc(string username, string password)
        {
            TBRequest tbRequest = new TBRequest(username, password);

            try
            {
                return outlookWcfClient.VerifySettings(tbRequest);
            }
            catch (FaultException faultException)
            {
                // FaultException must be caught before Exception; otherwise server faults would be
                // reported as an invalid site or path.
                throw new OutlookAddInException(faultException.Message, faultException, true);
            }
            catch (Exception e)
            {
                // Any other failure, such as an unreachable endpoint, is reported as an invalid
                // site or path.
                throw new OutlookAddInException(TBOutlookAddInErrors.InvalidSitePath, e, true);
            }
        }

        public bool IsPaxFileExistsSvc(string username, string password, int paxfileNumber)
        {
            TBRequest tbRequest = new TBRequest(username, password, paxfileNumber);

            try
            {
                return outlookWcfClient.IsPaxFileExists(tbRequest);
            }
            catch (FaultException faultException)
            {
                throw new OutlookAddInException(faultException.Message, faultException, true);
            }
            catch (Exception e)
            {
                throw new OutlookAddInException(TBOutlookAddInErrors.InvalidSitePath, e, true);
            }
        }

        public void AddMessageFileToPaxfileSvc(string username, string password, string url, int paxfileNumber, MailItem mailItem)
        {
            var appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            var tempMsgDir = new DirectoryInfo(Path.Combine(appDataPath, "Zalvevio\\OutlookAddin"));
            if (!tempMsgDir.Exists)
                Directory.CreateDirectory(tempMsgDir.FullName);

            // The temporary file has a fixed name, so each upload reuses it, and it is deleted in
            // finally.
            var tempMsgFile = new FileInfo(Path.Combine(tempMsgDir.FullName, "sentEmail.temp.msg"));
            mailItem.SaveAs(tempMsgFile.FullName, OlSaveAsType.olMSGUnicode);

            TBRequest tbRequest = new TBRequest(username, password, paxfileNumber);
            // The compressed copy is read from the same path with ".gz" appended. Failures in
            // SaveAs, compression or opening happen outside the try block and propagate unwrapped.
            FileCompressor.CompressToFile(tempMsgFile, ".gz");
            var inStream = File.OpenRead(tempMsgFile.FullName + ".gz");
            // The open file stream becomes the message body and is sent using the binding's
            // streamed transfer mode.
            EMailMessage emailMsg = new EMailMessage(tbRequest, mailItem.Subject, inStream);

            try
            {
                outlookWcfClient.AddMessageFileToPaxfile(emailMsg);
            }
            catch (FaultException faultException)
            {
                // The server's fault text follows the generic upload error on a new line.
                throw new OutlookAddInException(TBOutlookAddInErrors.EmailUploadError + "\n" + faultException.Message, faultException, true);
            }
            catch(Exception e)
            {
                throw new OutlookAddInException(TBOutlookAddInErrors.InvalidSitePath, e, true);
            }
            finally
            {
                // The stream is closed before the .gz file is deleted, because the open handle
                // would otherwise keep the file in use.
                inStream.Close();
                File.Delete( tempMsgFile.FullName);
                File.Delete( tempMsgFile.FullName + ".gz");
            }
        }

        public string GetPaxfilePageUrlParams(string username, string password, int paxfileNumber)
        {
            TBRequest tbRequest = new TBRequest(username, password, paxfileNumber);

            try
            {
                return outlookWcfClient.GetPFilePageUrlParams(tbRequest);
            }
            catch (FaultException faultException)
            {
                throw new OutlookAddInException(faultException.Message, faultException, true);
            }
            catch (Exception e)
            {
                // Non-fault failures here report the deep-link error instead of an invalid site or
                // path.
                throw new OutlookAddInException(TBOutlookAddInErrors.DeepLinkToPaxfileError, e, true);
            }
        }

        private IOutlookWcfService CreateWcfOutlookClient(string siteUrl)
        {
            try
            {
                BasicHttpBinding binding = new BasicHttpBinding();
                // URLs starting with "https" get transport security; all others are sent
                // unsecured.
                binding.Security.Mode = siteUrl.StartsWith("https")
                                                            ? BasicHttpSecurityMode.Transport
                                                            : BasicHttpSecurityMode.None;
                binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
                // MTOM with streamed transfer lets the gzip stream go out without being buffered
                // whole. MaxBufferSize of 0x10000 is 65536 bytes, and 20971520 bytes is 20 MiB.
                binding.MessageEncoding = WSMessageEncoding.Mtom;
                binding.TransferMode = TransferMode.Streamed;
                binding.MaxBufferSize = 0x10000;
                binding.MaxReceivedMessageSize = int.MaxValue;
                binding.ReaderQuotas.MaxStringContentLength = 8192;
                binding.ReaderQuotas.MaxArrayLength = 20971520;
                // The setting is read as milliseconds, e.g. 30000 gives a 30-second send and
                // receive timeout.
                var timeout = new TimeSpan(0, 0, 0, 0, PrivoLor.Properties.Settings.Default.ConnectionTimeout);
                binding.ReceiveTimeout = timeout;
                binding.SendTimeout = timeout;

                Uri endPointUri = new Uri(siteUrl + "/UI_NET/OutlookWcfService.svc");
                EndpointAddress endpointAddress = new EndpointAddress(endPointUri);

                // Every request carries the add-in's User-Agent header.
                ChannelFactory<IOutlookWcfService> channelFactory = new ChannelFactory<IOutlookWcfService>(binding, endpointAddress);
                // The behavior has to be added before CreateChannel so that the created channel
                // includes it.
                channelFactory.Endpoint.Behaviors.Add(new PrivoLor.AddUserAgentBehavior { inspector = new PrivoLor.AddUserAgentInspector(PrivoLor.TBOutlookAddin.TBAddInVersion) });
                return channelFactory.CreateChannel();
            }
            catch (Exception e)
            {
                // Only argument, URI-format and endpoint-not-found errors become an invalid site
                // or path error; everything else is rethrown with its stack intact.
                if (e is ArgumentException || e is UriFormatException || e is EndpointNotFoundException)
                    throw new OutlookAddInException(TBOutlookAddInErrors.InvalidSitePath, e, true);
                else
                    throw;
            }
        }

        /// <summary>
        /// A faulted channel is aborted, as closing it would throw.
        /// </summary>
        public void Dispose()
        {
            // The proxy returned by CreateChannel also implements IClientChannel, which is why
            // these casts succeed.
            if (((IClientChannel)outlookWcfClient).State == CommunicationState.Faulted)
                ((IClientChannel)outlookWcfClient).Abort();
            else
                ((IClientChannel)outlookWcfClient).Close();
        }
    }
}
