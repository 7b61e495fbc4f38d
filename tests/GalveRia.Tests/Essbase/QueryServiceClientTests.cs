/*
 * Builds a query service client against an address that is never contacted and adds an endpoint
 * behaviour whose message inspector records the serialised request and then throws. It then checks
 * the XML of a member query. Throwing from BeforeSendRequest stops the call before any channel
 * sends, so the test needs no network. The test first confirms that the failure is the inspector's
 * own and only then reads the captured text.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using Essbase.EssbaseQueryService;
using Xunit;
using Uri = Essbase.EssbaseQueryService.Uri;

namespace GalveRia.Tests.Essbase
{
    /// <summary>
    /// What the query service client puts on the wire when the web connection asks a cube for
    /// members: the request is taken before it is sent, so no server is reached.
    /// </summary>
    public class QueryServiceClientTests
    {
        /// <summary>
        /// The message lets the test tell its own cancellation apart from any other failure of the
        /// call.
        /// </summary>
        private const string NotSent = "Taken before sending.";

        private sealed class RequestCapture : IEndpointBehavior, IClientMessageInspector
        {
            public string Request { get; private set; }

            public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
            {
            }

            /// <summary>
            /// Adding itself to the client runtime's message inspectors is what makes WCF call
            /// BeforeSendRequest for every outgoing request on this endpoint. The other behaviour
            /// members are left empty.
            /// </summary>
            public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime) => clientRuntime.MessageInspectors.Add(this);

            public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
            {
            }

            public void Validate(ServiceEndpoint endpoint)
            {
            }

            public void AfterReceiveReply(ref Message reply, object correlationState)
            {
            }

            public object BeforeSendRequest(ref Message request, IClientChannel channel)
            {
                // Message.ToString gives the envelope as XML text. It is captured before throwing
                // because the message is never sent.
                Request = request.ToString();
                throw new OperationCanceledException(NotSent);
            }
        }

        [Fact]
        public void MemberQueryNamesTheCubeAndTheMembersAsked()
        {
            var capture = new RequestCapture();
            var client = new QueryServiceClient(new BasicHttpBinding(), new EndpointAddress("http://essbase.invalid/aps/QueryService"));
            // The behaviour is added before the first call, because WCF applies endpoint
            // behaviours when the client channel opens.
            client.Endpoint.EndpointBehaviors.Add(capture);
            var cube = new Uri
            {
                type = UriType.cube,
                urid = new[]
                {
                    new Urid { type = UriType.server, name = "Essbase01" },
                    new Urid { type = UriType.application, name = "Sample" },
                    new Urid { type = UriType.cube, name = "Basic" },
                },
            };

            // queryTypeSpecified is set to true because XmlSerializer leaves out a value whose
            // matching Specified flag is false, and without it queryType would be missing from the
            // request.
            var options = new queryMemberOptions
            {
                queryType = QueryType.QUERY_TYPE_DESCENDANTS,
                queryTypeSpecified = true,
                memberName = "Market",
                memberCount = 50,
            };

            var exception = Record.Exception(() => { client.queryMember(cube, options); });
            // The exception text is passed as the assertion message, so an unexpected failure
            // shows its details in the test output.
            Assert.True(exception is OperationCanceledException && exception.Message == NotSent, exception?.ToString());

            // Spaces are stripped so the checks don't depend on how the serialiser spaces
            // attributes. This also joins element names to their attributes, which is why the
            // expected strings read like queryMemberxmlns.
            var request = capture.Request.Replace(" ", string.Empty);
            Assert.Contains("<queryMemberxmlns=\"http://essbase.webservices.oracle\">", request);
            Assert.Contains("<uridtype=\"application\"name=\"Sample\"", request);
            Assert.Contains("<uridtype=\"cube\"name=\"Basic\"", request);
            Assert.Contains("<memberName>Market</memberName>", request);
            Assert.Contains("<memberCount>50</memberCount>", request);
            Assert.Contains("<queryType>QUERY_TYPE_DESCENDANTS</queryType>", request);
        }
    }
}
