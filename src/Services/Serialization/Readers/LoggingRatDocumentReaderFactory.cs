/*
 * Wraps another reader factory and passes each lookup through unchanged. Whenever no reader exists
 * for the element name, it logs at Info level. A null result still reaches the caller, so callers
 * decide how to treat an unknown element.
 */
using Prism.Logging;

using Data;
using Services.Serialization.Contracts;

using EnsureThat;

namespace Services.Serialization.Readers
{
    internal sealed class LoggingRatDocumentReaderFactory : IRatDocumentReaderFactory
    {
        private readonly IRatDocumentReaderFactory _documentReaderFactory;
        private readonly ILoggerFacade _logger;

        public LoggingRatDocumentReaderFactory(IRatDocumentReaderFactory documentReaderFactory, ILoggerFacade logger)
        {
            Ensure.That(documentReaderFactory, nameof(documentReaderFactory)).IsNotNull();
            Ensure.That(logger, nameof(logger)).IsNotNull();

            _documentReaderFactory = documentReaderFactory;
            _logger = logger;
        }

        public IRatDocumentReader TryGetReader(string elementName, RatDocumentVersion documentVersion)
        {
            // documentVersion is forwarded to the inner factory but is not included in the log
            // message.
            var reader = _documentReaderFactory.TryGetReader(elementName, documentVersion);

            if (reader == null)
            {
                _logger.Log($"No reader registered for element {elementName}", Category.Info, Priority.None);
            }

            return reader;
        }
    }
}
