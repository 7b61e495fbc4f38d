/*
 * Save step that writes the document to the target path through the document service. It passes
 * the temporary archive path created for this save, which the taxonomy extension step also
 * receives from the same params.
 */
using EnsureThat;
using Services.Interfaces;

namespace DocumentManagement.SaveFile.Services.SaveFileProcessors
{
    internal sealed class SaveDocumentProcessor : SaveFileProcessorBase
    {
        private readonly IRatDocumentService _documentService;

        public SaveDocumentProcessor(IRatDocumentService documentService)
        {
            Ensure.That(documentService, nameof(documentService)).IsNotNull();

            _documentService = documentService;
        }

        protected override void ProcessImpl(SaveFileProcessorParams @params)
        {
            _documentService.SaveDocument(@params.Document, @params.FilePath, @params.TempArchiveFilePath);
        }
    }
}
