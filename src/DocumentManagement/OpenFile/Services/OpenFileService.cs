/*
 * Opens a document from a path in stages. The file must first pass the compatibility check. The
 * current document must then be closed. The file is then read on a thread-pool thread, validated
 * and passed to each open-file processor in array order. A locked file goes another way: the
 * unlocked-file-path service supplies a replacement path, and the whole sequence restarts with it.
 * Any stage that declines ends the attempt with false, and exceptions are not caught here. Start
 * and finish are logged only by the public entry point, so a restart does not log again.
 */
using System.Threading.Tasks;
using DocumentManagement.Contracts;
using DocumentManagement.OpenFile.Services.OpenFileProcessors;
using DocumentManagement.OpenFile.Services.Validation;
using Common.Extensions;
using Prism.Logging;
using Services.Application.Contracts;
using Services.Contracts.CurrentDocument;
using Services.Interfaces;
using EnsureThat;

namespace DocumentManagement.OpenFile.Services
{
    internal sealed class OpenFileService : IOpenFileService
    {
        private readonly IFileLockService _fileLockService;
        private readonly IUnlockedFilePathService _unlockedFilePathService;
        private readonly IRatDocumentService _documentService;
        private readonly IDocumentValidationService _documentValidationService;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IFileCompatibilityVerifier _fileCompatibilityVerifier;
        private readonly IIsCurrentFileClosedVerifier _isCurrentFileClosedVerifier;
        /// <summary>
        /// Run in array order on every document that was read and validated; an empty array passes
        /// the null check and leaves the document unprocessed.
        /// </summary>
        private readonly IOpenFileProcessor[] _openFileProcessors;
        private readonly ILoggerFacade _logger;

        public OpenFileService(
            IFileLockService fileLockService,
            IUnlockedFilePathService unlockedFilePathService,
            IRatDocumentService documentService,
            IDocumentValidationService documentValidationService,
            ICurrentDocumentService currentDocumentService,
            IFileCompatibilityVerifier fileCompatibilityVerifier,
            IIsCurrentFileClosedVerifier isCurrentFileClosedVerifier,
            IOpenFileProcessor[] openFileProcessors,
            ILoggerFacade logger)
        {
            EnsureThat.Ensure.That(fileLockService, nameof(fileLockService)).IsNotNull();
            EnsureThat.Ensure.That(unlockedFilePathService, nameof(unlockedFilePathService))
                .IsNotNull();
            EnsureThat.Ensure.That(documentService, nameof(documentService)).IsNotNull();
            EnsureThat.Ensure.That(documentValidationService, nameof(documentValidationService)).IsNotNull();
            EnsureThat.Ensure.That(currentDocumentService, nameof(currentDocumentService))
                .IsNotNull();
            EnsureThat.Ensure.That(fileCompatibilityVerifier, nameof(fileCompatibilityVerifier))
                .IsNotNull();
            EnsureThat.Ensure.That(isCurrentFileClosedVerifier, nameof(isCurrentFileClosedVerifier))
                .IsNotNull();
            EnsureThat.Ensure.That(openFileProcessors, nameof(openFileProcessors)).IsNotNull();
            EnsureThat.Ensure.That(logger, nameof(logger)).IsNotNull();

            _fileLockService = fileLockService;
            _unlockedFilePathService = unlockedFilePathService;
            _documentService = documentService;
            _documentValidationService = documentValidationService;
            _currentDocumentService = currentDocumentService;
            _fileCompatibilityVerifier = fileCompatibilityVerifier;
            _isCurrentFileClosedVerifier = isCurrentFileClosedVerifier;
            _openFileProcessors = openFileProcessors;
            _logger = logger;
        }
        
        /// <summary>
        /// Asynchronously opens a file at the specified path and returns whether the file successfully opens.
        /// </summary>
        /// <param name="filePath">Path to open.</param>
        /// <returns>Whether the file path opened successfully.</returns>
        public async Task<bool> OpenFileAsync(string filePath)
        {
            _logger.Info($@"Document opening start. Path: '{filePath}'.");
            
            // Exceptions propagate from here, so the finish message is not logged when opening
            // throws.
            bool isSuccess = await OpenFileWithoutLoggingAsync(filePath);

            _logger.Info($@"Document opening finish.");
            
            return isSuccess;
        }

        private async Task<bool> OpenFileWithoutLoggingAsync(string filePath)
        {
            bool isSuccess = VerifyFileCompatible(filePath);

            if (isSuccess)
            {
                // A path equal to the current document's path takes the direct route even when
                // locked; the comparison is ordinal and case-sensitive, so "C:\a.rad" and
                // "c:\A.rad" count as different files.
                if (IsSameCurrentFile(filePath) || !IsFileLocked(filePath))
                {
                    // The current document is closed only after the new file has passed the
                    // compatibility and lock checks; if closing is refused, the attempt ends and
                    // that document stays open.
                    isSuccess = await VerifyCurrentFileClosedAsync();
                
                    if (isSuccess)
                    {
                        isSuccess = await TryOpenFileAsync(filePath);
                    }
                }
                else
                {
                    isSuccess = await TryOpenLockedFileAsync(filePath);
                }
            }

            return isSuccess;        
        }

        private bool VerifyFileCompatible(string filePath)
        {
            return _fileCompatibilityVerifier.VerifyFileCompatible(filePath);
        }

        private bool IsSameCurrentFile(string filePath)
        {
            return _currentDocumentService.CurrentDocument?.FilePath == filePath;
        }

        private bool IsFileLocked(string filePath)
        {
            return _fileLockService.IsFileLocked(filePath);
        }

        private async Task<bool> TryOpenLockedFileAsync(string filePath)
        {
            // On failure the attempt ends with false and the returned path is not used.
            UnlockedFilePathResult result = await _unlockedFilePathService.GetUnlockedFilePathAsync(filePath);

            bool isSuccess = result.IsSuccess;

            if (isSuccess)
            {
                // Recursion re-runs every check on the new path; if that path is locked too, the
                // service is asked again. The loop ends only when the path is unlocked, matches
                // the current document, or the service reports failure.
                isSuccess = await OpenFileWithoutLoggingAsync(result.FilePath);
            }

            return isSuccess;
        }

        private async Task<bool> VerifyCurrentFileClosedAsync()
        {
            return await _isCurrentFileClosedVerifier.VerifyCurrentFileClosedAsync();
        }

        private async Task<bool> TryOpenFileAsync(string filePath)
        {
            Data.IRatDocument document = await GetDocumentFromFileAsync(filePath);
            // By now the previous document has been closed, so a document that fails validation
            // leaves no document from this attempt open and is never seen by any processor.
            if (!IsDocumentValid(document))
            {
                return false;
            }

            ProcessOpenedDocument(document, filePath);

            return true;
        }

        private async Task<Data.IRatDocument> GetDocumentFromFileAsync(string filePath)
        {
            // Reading runs on a thread-pool thread so the caller's thread stays free while the
            // file loads; any exception from the read surfaces at this await.
            return await Task.Run(() =>
            {
                return _documentService.OpenExistingDocument(filePath, global::Services.RatDocumentDataBundle.WholeDocument, true);
            });
        }

        private bool IsDocumentValid(Data.IRatDocument document)
        {
            return _documentValidationService.IsValid(document);
        }

        private void ProcessOpenedDocument(Data.IRatDocument document, string filePath)
        {
            foreach (IOpenFileProcessor openFileProcessor in _openFileProcessors)
            {
                openFileProcessor.Process(document, filePath);
            }
        }
    }
}
