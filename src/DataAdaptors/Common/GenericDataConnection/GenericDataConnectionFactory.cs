/*
 * Builds GenericDataConnection objects from the XML that ToXml produces and clones existing
 * connections, always creating the instance through the injected Guid-to-connection delegate. Both
 * paths fill the new instance from the source afterwards.
 */
using System;
using System.Xml.Linq;
using DataAdaptors.Common.Contracts;
using EnsureThat;

namespace DataAdaptors.Common.GenericDataConnection
{
    public class GenericDataConnectionFactory : IGenericDataConnectionFactory
    {
        private readonly Func<Guid, IGenericDataConnection> _fromGuidFactory;

        public GenericDataConnectionFactory(Func<Guid, IGenericDataConnection> fromGuidFactory)
        {
            Ensure.That(fromGuidFactory, nameof(fromGuidFactory)).IsNotNull();
            _fromGuidFactory = fromGuidFactory;
        }

        public IGenericDataConnection FromXml(string xml)
        {
            if (string.IsNullOrEmpty(xml))
            {
                // Null or empty input gives null rather than an exception.
                return null;
            }

            XElement rootElement = XElement.Parse(xml);
            // The uniqueId, name and connectionType attributes must all be present: a missing one
            // makes Attribute return null, and the following .Value throws. Malformed XML or Guid
            // text also throws.
            var guid = new Guid(rootElement.Attribute("uniqueId").Value);
            IGenericDataConnection connection = _fromGuidFactory(guid);
            connection.Name = rootElement.Attribute("name").Value;
            connection.ConnectionType = rootElement.Attribute("connectionType").Value;
            // The optional TimeStamp attribute is parsed with DateTime.Parse using the current
            // culture.
            connection.TimeStamp = rootElement.Attribute("TimeStamp") == null ? null : (DateTime?)DateTime.Parse(rootElement.Attribute("TimeStamp").Value);
            AddConfigurationItems(rootElement, connection);

            return connection;
        }

        public IGenericDataConnection Clone(IGenericDataConnection connection)
        {
            // The new Guid is overwritten when InjectFrom copies the source's Id.
            IGenericDataConnection clonedConnection = _fromGuidFactory(Guid.NewGuid());
            clonedConnection.InjectFrom(connection);
            return clonedConnection;
        }

        private static void AddConfigurationItems(XElement rootElement, IGenericDataConnection connection)
        {
            foreach (XElement element in rootElement.Elements("ConfigurationEntry"))
            {
                // Each entry needs both Key and Value children; a repeated key keeps the last
                // value.
                string key = element.Element("Key").Value;
                string value = element.Element("Value").Value;
                connection.Configuration[key] = value;
            }
        }
    }
}
