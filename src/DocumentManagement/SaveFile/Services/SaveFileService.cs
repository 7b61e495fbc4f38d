/*
 * Runs a plain save or a save-as for a document and returns Success or Cancelled. SaveAsync saves
 * in place when the document already has a writable path; otherwise it defers to SaveAsAsync.
 * SaveAsAsync asks for a path, may warn and ask again, detects the document type from the chosen
 * path and builds the params. Either way, the actual work is done by the injected processors, run
 * one after another on a background task with a single shared params object.
 */
using System.IO;
using System.Threading.Tasks;
using Data;
using DocumentManagement.Contracts;
using DocumentManagement.Properties;
using EnsureThat;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;
using Services.Contracts;
using DocumentManagement.SaveFile.Services.SaveFileProcessors;

namespace DocumentManagement.SaveFile.Services
{
    internal sealed class SaveFileService : ISaveFileService
    {
        #region Fields

        private readonly ISaveFilePathSelectionService _saveFilePathSelectionService;
        private readonly IFileLockService _fileLockService;
        private readonly IMessageService _messageService;
        private readonly IDocumentTypeDetector _documentTypeDetector;
        private readonly IDocumentTaxonomyFinder _documentTaxonomyFinder;
        /// <summary>
        /// Run in array order on every save; that order is whatever the injector supplies.
        /// </summary>
        private readonly ISaveFileProcessor[] _saveFileProcessors;

        #endregion

        #region Constructors
        
        public SaveFileService(
            ISaveFilePathSelectionService saveFilePathSelectionService,
            IFileLockService fileLockService,
            IMessageService messageService,
            IDocumentTypeDetector documentTypeDetector,
            IDocumentTaxonomyFinder documentTaxonomyFinder,
            ISaveFileProcessor[] saveFileProcessors)
        {
            Ensure.That(saveFilePathSelectionService, nameof(saveFilePathSelectionService)).IsNotNull();
            Ensure.That(fileLockService, nameof(fileLockService)).IsNotNull();
            Ensure.That(messageService, nameof(messageService)).IsNotNull();
            Ensure.That(documentTypeDetector, nameof(documentTypeDetector)).IsNotNull();
            Ensure.That(documentTaxonomyFinder, nameof(documentTaxonomyFinder)).IsNotNull();
            Ensure.That(saveFileProcessors, nameof(saveFileProcessors)).IsNotNull();
            
            _saveFilePathSelectionService = saveFilePathSelectionService;
            _fileLockService = fileLockService;
            _messageService = messageService;
            _documentTypeDetector = documentTypeDetector;
            _documentTaxonomyFinder = documentTaxonomyFinder;
            _saveFileProcessors = saveFileProcessors;
        }

        #endregion

        #region Methods
        
        public async Task<SaveFileResult> SaveAsync(IRatDocument document)
        {
            Ensure.That(document, nameof(document)).IsNotNull();
            
            // && binds tighter than ||, so the third case is a template whose taxonomy supports
            // extensions. The never-saved check comes first, so FileInfo is never built from an
            // empty path.
            if (DocumentHasNeverBeenSaved(document)
                || IsFileReadOnly(document.FilePath)
                || document.Type == DocumentType.Template && _documentTaxonomyFinder.DoesTaxonomySupportExtension(document))
            {
                // Passes the current type, so a template with extension support goes through the
                // warning and is offered only the report filter.
                return await SaveAsAsync(document, document.Type);
            }

            // The params are built from the document's own type and path, so IsSaveAs is false and
            // the target is the current file.
            await ProcessDocumentAsync(new SaveFileProcessorParams(document));

            return SaveFileResult.Success;
        }
        
        public async Task<SaveFileResult> SaveAsAsync(IRatDocument document, DocumentType documentType)
        {
            Ensure.That(document, nameof(document)).IsNotNull();

            // The warning turns a template into a report. That changed type is carried
            // into the retry after a locked-file warning, but not into the retry after an
            // unrecognised type.
            var actualDocumentType = documentType;
            var doesTaxonomySupportExtension = _documentTaxonomyFinder.DoesTaxonomySupportExtension(document);
            if (documentType == DocumentType.Template && doesTaxonomySupportExtension)
            {
                ShowTemplateExtensionsWarningMessage();
                actualDocumentType = DocumentType.Report;
            }

            // The originally requested type is passed, not the adjusted one. The filter logic
            // reaches the report filter through the extension flag anyway.
            var saveFilePath = GetSaveFilePath(document, documentType, doesTaxonomySupportExtension);
            // A null or blank path means the dialog produced no path; no processor runs and
            // Cancelled is returned.
            if (!IsFilePathSelected(saveFilePath))
            {
                return SaveFileResult.Cancelled;
            }

            // Saving back to the document's own path, compared case-insensitively, skips the lock
            // check. After the warning, the dialog opens again.
            if (!IsSamePath(document.FilePath, saveFilePath) && IsFileLocked(saveFilePath))
            {
                ShowLockedFileWarningMessage(saveFilePath);
                return await SaveAsAsync(document, actualDocumentType);
            }

            // The type comes from the chosen path, not from the request. NotSet means the path is
            // not recognised as a document, and the dialog opens again.
            var realDocumentType = GetDocumentType(saveFilePath);
            if (!IsValidDocumentType(realDocumentType))
            {
                return await SaveAsAsync(document, documentType);
            }

            // Example: a template saved to a path detected as Report gives IsSaveAs true, which
            // lets the numeric clearing step run; a path detected as Template gives false.
            var @params = new SaveFileProcessorParams(document, realDocumentType, saveFilePath);
            await ProcessDocumentAsync(@params);

            return SaveFileResult.Success;
        }

        private static bool DocumentHasNeverBeenSaved(IRatDocument document)
        {
            return string.IsNullOrWhiteSpace(document.FilePath);
        }

        private static bool IsFileReadOnly(string filePath)
        {
            var fileInfo = new FileInfo(filePath);
            return fileInfo.IsReadOnly;
        }

        private string GetSaveFilePath(IRatDocument document, DocumentType saveAsType, bool documentTaxonomySupportsExtension)
        {
            return _saveFilePathSelectionService.GetSaveFilePath(document, saveAsType, documentTaxonomySupportsExtension);
        }

        private static bool IsFilePathSelected(string filePath)
        {
            return !string.IsNullOrWhiteSpace(filePath);
        }

        /// <summary>
        /// string.Compare treats two nulls as equal and null as less than any string, so a
        /// never-saved document's null path never matches a chosen path and its target is always
        /// lock-checked.
        /// </summary>
        private static bool IsSamePath(string documentFilePath, string filePath)
        {
            return string.Compare(documentFilePath, filePath, System.StringComparison.OrdinalIgnoreCase) == 0;
        }

        private void ShowTemplateExtensionsWarningMessage()
        {
            _messageService.ShowWarning(Resources.SaveFileCommandTaxonomyExtensionsMessage);
        }

        private bool IsFileLocked(string filePath)
        {
            return _fileLockService.IsFileLocked(filePath);
        }

        private void ShowLockedFileWarningMessage(string filePath)
        {
            _messageService.ShowWarning(string.Format(Resources.SaveFileCommandDocumentIsLockedMessage, filePath));
        }

        private DocumentType GetDocumentType(string filePath)
        {
            return _documentTypeDetector.GetDocumentType(filePath);
        }

        private static bool IsValidDocumentType(DocumentType actualDocumentType)
        {
            return actualDocumentType != DocumentType.NotSet;
        }

        /// <summary>
        /// Processors run sequentially inside one Task.Run. An exception from one stops the rest
        /// and is rethrown at the await, so no result is returned.
        /// </summary>
        private async Task ProcessDocumentAsync(SaveFileProcessorParams @params)
        {
            await Task.Run(() =>
            {
                foreach (var saveFileProcessor in _saveFileProcessors)
                {
                    saveFileProcessor.Process(@params);
                }
            });
        }

        #endregion
    }
}
