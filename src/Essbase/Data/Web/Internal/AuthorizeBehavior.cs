/*
 * A WCF endpoint behavior that attaches the given credentials to client calls: when it is applied
 * to a client endpoint, it registers an AuthorizeMessageInspector built from those credentials.
 * The server-side, binding-parameter and validation hooks do nothing.
 */
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using EnsureThat;

namespace Essbase.Data.Web.Internal
{
    internal sealed class AuthorizeBehavior : IEndpointBehavior
    {
        private readonly Credentials _credentials;

        public AuthorizeBehavior(Credentials credentials)
        {
            Ensure.That(credentials, nameof(credentials)).IsNotNull();
            _credentials = credentials;
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            // Each client runtime this behavior is applied to gets its own inspector, and all of
            // those inspectors share the one Credentials instance held here.
            clientRuntime.MessageInspectors.Add(new AuthorizeMessageInspector(_credentials));
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }
    }
}
