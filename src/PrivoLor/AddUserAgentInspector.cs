/*
 * Adds a custom User-Agent HTTP header to outgoing WCF client requests. AddUserAgentBehavior is an
 * endpoint behavior: when it is applied to a client endpoint, it registers its inspector property
 * with the client runtime. Before each request is sent, that inspector attaches a new
 * HttpRequestMessageProperty carrying the header. The inspector must be assigned to the behavior
 * before the behavior is applied, because ApplyClientBehavior adds whatever the property holds at
 * that moment. Replies pass through untouched.
 */
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace PrivoLor
{
    class AddUserAgentInspector : IClientMessageInspector
    {
        private const string UserAgentHeaderName = "User-Agent";
        private const string UserAgentHeaderBaseValue = "PrivoLor";

        public AddUserAgentInspector(string tbAddInVersion)
        {
            // A version of "1.2.3" gives "PrivoLor_v1.2.3".
            UserAgentValue = string.Format("{0}_v{1}", UserAgentHeaderBaseValue, tbAddInVersion);
        }

        // Holds the value that is inserted into the User-Agent header.
        public string UserAgentValue { get; set; }

        // Implements IClientMessageInspector methods
        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
        }

        public object BeforeSendRequest(ref Message request,
            System.ServiceModel.IClientChannel channel)
        {
            HttpRequestMessageProperty httpRequestMessage;

            httpRequestMessage = new HttpRequestMessageProperty();

            // The value is read from the property on each send, so reassigning UserAgentValue
            // after construction changes the header on later requests.
            httpRequestMessage.Headers.Add(UserAgentHeaderName, UserAgentValue);

            request.Properties.Add(HttpRequestMessageProperty.Name,
                httpRequestMessage);

            return null; // Return value is passed as correlationState to the
            // AfterReceivedReply method
        }

        private static void GetSessionDateFromReply(Message reply)
        {
        }
    }

    class AddUserAgentBehavior : IEndpointBehavior
    {
        public string name { get; set; }

        public AddUserAgentInspector inspector { get; set; }

        #region IEndpointBehavior Members
        public void AddBindingParameters(
            System.ServiceModel.Description.ServiceEndpoint endpoint,
            System.ServiceModel.Channels.BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(
            System.ServiceModel.Description.ServiceEndpoint endpoint,
            System.ServiceModel.Dispatcher.ClientRuntime clientRuntime)
        {
            // The inspector is registered as-is, so a behavior whose inspector was never set adds
            // null here.
            clientRuntime.MessageInspectors.Add(inspector);
        }

        public void ApplyDispatchBehavior(
            System.ServiceModel.Description.ServiceEndpoint endpoint,
            System.ServiceModel.Dispatcher.EndpointDispatcher endpointDispatcher)
        {
        }

        public void Validate(
            System.ServiceModel.Description.ServiceEndpoint endpoint)
        {               
        }
    #endregion
    }
}
