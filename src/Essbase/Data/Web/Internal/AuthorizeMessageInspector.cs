/*
 * Adds a credentials SOAP header to each outgoing WCF request; replies pass through unchanged.
 */
using System;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using Essbase.Properties;
using EnsureThat;

namespace Essbase.Data.Web.Internal
{
    internal sealed class AuthorizeMessageInspector : IClientMessageInspector
    {
        private readonly Credentials _credentials;

        public AuthorizeMessageInspector(Credentials credentials)
        {
            Ensure.That(credentials, nameof(credentials)).IsNotNull();
            _credentials = credentials;
        }

        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
        }

        public object BeforeSendRequest(ref Message request, System.ServiceModel.IClientChannel channel)
        {
            // The request is buffered without a size limit and rebuilt. The rebuilt copy, carrying
            // the added header, replaces the caller's message through the ref parameter.
            MessageBuffer buffer = request.CreateBufferedCopy(Int32.MaxValue);
            request = buffer.CreateMessage();
            request.Headers.Add(new CredentialsHeader(_credentials));
            // No correlation state is needed because AfterReceiveReply does nothing.
            return null;
        }
    }
}
