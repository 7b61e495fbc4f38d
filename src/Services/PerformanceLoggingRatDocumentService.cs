/*
 * Decorates another IRatDocumentService by timing each of its five operations with one shared
 * Stopwatch and logging the elapsed milliseconds at Debug category. Each public method restarts
 * the stopwatch, delegates with unchanged arguments, stops it, logs and returns the inner result
 * as is. The stopwatch is a single field, so the logged time is the span between the latest
 * restart and stop. If the inner call throws, neither stop nor log runs and the exception reaches
 * the caller.
 */
using System;
using System.Diagnostics;
using Data;
using EnsureThat;
using Prism.Logging;
using Services.Interfaces;

namespace Services
{
    /// <summary>
    /// Service whose sole purpose is to wrap <see cref="RatDocumentService"/> to track and log the performance.
    /// We do not mix everything into the <see cref="RatDocumentService"/> itself in order to keep responsibilities clear-cut and
    /// fulfil the Single Responsibility Principle.
    /// </summary>
    internal sealed class PerformanceLoggingRatDocumentService : IRatDocumentService
    {
        private readonly IRatDocumentService _documentService;
        private readonly ILoggerFacade _logger;

        /// <summary>
        /// Reused across calls rather than created per call; Restart resets it before each timed
        /// operation.
        /// </summary>
        private readonly Stopwatch _stopwatch = new Stopwatch();

        public PerformanceLoggingRatDocumentService(IRatDocumentService documentService, ILoggerFacade logger)
        {
            Ensure.That(documentService, nameof(documentService)).IsNotNull();
            Ensure.That(logger, nameof(logger)).IsNotNull();

            _documentService = documentService;
            _logger = logger;
        }

        public IRatDocument CreateNewDocument(NewDocumentSettings newDocumentSettings)
        {
            StartStopwatch();
            IRatDocument document = _documentService.CreateNewDocument(newDocumentSettings);
            StopStopwatch();

            LogOperation("CreateNewDocument");
            return document;
        }

        public IRatDocument OpenExistingDocument(string documentFilePath, RatDocumentDataBundle requiredData = RatDocumentDataBundle.WholeDocument, bool keepInRepository = false)
        {
            StartStopwatch();
            IRatDocument document = _documentService.OpenExistingDocument(documentFilePath, requiredData, keepInRepository);
            StopStopwatch();

            // The label names the requested data bundle so timings of different bundles can be
            // told apart, e.g. "OpenExistingDocument with WholeDocument took 120ms".
            LogOperation($"{nameof(OpenExistingDocument)} with {requiredData}");
            return document;
        }

        public IRatDocument ImportDocument(NewDocumentSettings newDocumentSettings, ImportedDocumentSettings importedDocumentSettings)
        {
            StartStopwatch();
            IRatDocument document = _documentService.ImportDocument(newDocumentSettings, importedDocumentSettings);
            StopStopwatch();

            LogOperation(nameof(ImportDocument));
            return document;
        }

        public IRatDocument CloneDocument(IRatDocument document, bool isDeepClone = false, bool keepInRepository = false)
        {
            StartStopwatch();
            IRatDocument cloned = _documentService.CloneDocument(document, isDeepClone, keepInRepository);
            StopStopwatch();

            LogOperation(nameof(CloneDocument));
            return cloned;
        }

        public void SaveDocument(IRatDocument documentToSave, string documentFilePath, string tempArchiveFilePath = null)
        {
            StartStopwatch();
            _documentService.SaveDocument(documentToSave, documentFilePath, tempArchiveFilePath);
            StopStopwatch();

            LogOperation(nameof(SaveDocument));
        }

        private void StartStopwatch()
        {
            // Restart zeroes the elapsed time and starts counting, so an earlier operation's time
            // never adds to the next one.
            _stopwatch.Restart();
        }

        private void StopStopwatch()
        {
            _stopwatch.Stop();
        }

        private void LogOperation(string operation)
        {
            // Reads ElapsedMilliseconds after Stop, so the value is frozen at the end of the
            // delegated call; a 1.5 s save logs as "SaveDocument took 1500ms".
            _logger.Log($"{operation} took {_stopwatch.ElapsedMilliseconds}ms", Category.Debug, Priority.None);
        }
    }
}
