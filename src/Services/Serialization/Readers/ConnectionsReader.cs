/*
 * Passes the XML text of each child of the connections element to the injected factory to rebuild
 * it as a data connection. Each connection is added to the document first, and change tracking
 * starts only after that.
 */
using DataAdaptors.Common.Contracts;
using System.Linq;
using System.Xml;
using Data;
using EnsureThat;


namespace Services.Serialization.Readers
{
	internal sealed class ConnectionsReader
		: RatDocumentReaderBase
	{
		private readonly IGenericDataConnectionFactory _genericDataConnectionFactory;
		
		public ConnectionsReader(IGenericDataConnectionFactory genericDataConnectionFactory)
		{
			Ensure.That(genericDataConnectionFactory, "genericDataConnectionFactory").IsNotNull();
			_genericDataConnectionFactory = genericDataConnectionFactory;
		}

		protected override void ReadImpl(XmlTextReader xmlReader, IRatDocument document)
		{
			foreach (var connection in ReadElement(xmlReader).Elements().Select(c => _genericDataConnectionFactory.FromXml(c.ToString())))
			{
				document.Connections.Add(connection);
				connection.StartChangeTracking();
			}
		}
	}
}
