/*
 * Writes a SOAP header named Parameters, in the namespace shown, containing UserName and Password
 * elements filled from the credentials object.
 */
using System.ServiceModel.Channels;
using System.Xml;
using Essbase.Properties;
using EnsureThat;

namespace Essbase.Data.Web.Internal
{
    internal sealed class CredentialsHeader : MessageHeader
    {
        private readonly Credentials _credentials;

        public CredentialsHeader(Credentials credentials)
        {
            Ensure.That(credentials, nameof(credentials)).IsNotNull();
            _credentials = credentials;
        }

        public override string Name => "Parameters";
        public override string Namespace => "http://context.webservices.epm.oracle/";

        protected override void OnWriteHeaderContents(XmlDictionaryWriter writer, MessageVersion messageVersion)
        {
            // Both values are written as element text, UserName first and Password second, exactly
            // as stored in the credentials.
            writer.WriteElementString("UserName", _credentials.UserName);
            writer.WriteElementString("Password", _credentials.Password);
        }
    }
}
