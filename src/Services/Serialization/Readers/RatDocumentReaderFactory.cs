/*
 * Finds the reader for an element name and document version. The configuration maps the pair to a
 * reader name. The injected reader whose runtime type name matches that name is returned.
 */
using System.Collections.Generic;
using System.Linq;
using EnsureThat;
using Services.Serialization.Contracts;
using Services.Serialization.Readers.Configuration;

namespace Services.Serialization.Readers
{
	internal sealed class RatDocumentReaderFactory : IRatDocumentReaderFactory
	{
		private readonly IEnumerable<IRatDocumentReader> _readers;
		private readonly IRatDocumentReaderConfiguration _readerConfiguration;

		public RatDocumentReaderFactory(IRatDocumentReader[] readers, IRatDocumentReaderConfiguration readerConfiguration)
		{
			readers.IsNotNull(nameof(readers));
			readerConfiguration.IsNotNull(nameof(readerConfiguration));

			_readers = readers;
			_readerConfiguration = readerConfiguration;
		}

		public IRatDocumentReader TryGetReader(string elementName, RatDocumentVersion documentVersion)
		{
			elementName.IsNotNullOrWhiteSpace(nameof(elementName));

			string readerName = _readerConfiguration.TryGetReaderName(elementName, documentVersion);
			if (readerName != null)
			{
				// First throws if no injected reader's type name equals the configured name. A
				// null name from the configuration returns null instead, so callers get null for
				// elements that have no reader.
				return _readers.First(r => r.GetType().Name == readerName);
			}

			return null;
		}
	}
}
