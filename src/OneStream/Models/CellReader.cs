/*
 * Decides which reader answers a request for cell values. A single read always uses the batch
 * reader. A multi-object read uses it too when the buffer setting is off. With the setting on, all
 * objects are parsed into one hypercube, and the buffer reader is used only if that hypercube
 * supports buffering; otherwise a warning is logged and the batch reader takes over.
 */
using System.Collections.Generic;
using System.Linq;
using EnsureThat;
using OneStream.Services;
using Common;
using Common.Extensions;
using Data;
using Prism.Logging;

namespace OneStream.Models
{
    internal sealed class CellReader : ICellReader
    {
        private readonly ICellBatchReader _cellBatchReader;
        private readonly ICellBufferReader _cellBufferReader;
        private readonly ILoggerFacade _logger;

        /// <summary>
        /// All three dependencies are required, and Ensure throws on any null.
        /// </summary>
        public CellReader(ICellBatchReader cellBatchReader, ICellBufferReader cellBufferReader, ILoggerFacade logger)
        {
            Ensure.That(cellBatchReader, nameof(cellBatchReader)).IsNotNull();
            Ensure.That(cellBufferReader, nameof(cellBufferReader)).IsNotNull();
            Ensure.That(logger, nameof(logger)).IsNotNull();

            _cellBatchReader = cellBatchReader;
            _cellBufferReader = cellBufferReader;
            _logger = logger;
        }

        public string ReadValue(OneStreamDataConnection connection, IGenericDataObject dataObject)
        {
            // Single throws unless the batch reader returns exactly one value for the one-object
            // request.
            return _cellBatchReader.RetrieveDataCells(connection, new[] {dataObject}).Single();
        }

        public IReadOnlyList<string> ReadValues(OneStreamDataConnection connection, IReadOnlyCollection<IGenericDataObject> dataObjects)
        {
            // The setting is read on every call, so a change takes effect on the next read.
            if (OneStreamAppSettings.Current.UseBuffer == false)
            {
                return _cellBatchReader.RetrieveDataCells(connection, dataObjects);
            }

            return BufferedDataCellRetrieval(connection, dataObjects);
        }

        /// <summary>
        /// The hypercube is parsed from all the objects together. When DoesSupportBuffer returns
        /// false, the batch reader is used instead; otherwise the buffer reader answers from the
        /// parsed hypercube.
        /// </summary>
        private IReadOnlyList<string> BufferedDataCellRetrieval(OneStreamDataConnection connection, IReadOnlyCollection<IGenericDataObject> dataObjects)
        {
            var hypercube = RequestHypercube.Parse(dataObjects, connection);

            if (!hypercube.DoesSupportBuffer())
            {
                _logger.WarnLow("Has several members in non-filter axis! Redirection to _cellBatchReader.");

                return _cellBatchReader.RetrieveDataCells(connection, dataObjects);
            }

            // The same parsed hypercube is passed on, so the buffer query covers all the objects
            // at once.
            return _cellBufferReader.RetrieveDataCells(connection, hypercube, dataObjects);
        }
    }
}
