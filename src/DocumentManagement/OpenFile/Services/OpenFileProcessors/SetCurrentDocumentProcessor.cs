/*
 * Open-file step that makes the opened document the current document, the same property that
 * CloseFileService later clears to null. The path argument is ignored.
 */
#region

using EnsureThat;
using Data;
using Services.Contracts.CurrentDocument;

#endregion

namespace DocumentManagement.OpenFile.Services.OpenFileProcessors
{

    internal sealed class SetCurrentDocumentProcessor : OpenFileProcessorBase
    {
        public SetCurrentDocumentProcessor(
            ICurrentDocumentService currentDocumentService)
        {
            Ensure.That(currentDocumentService).IsNotNull();
            _currentDocumentService = currentDocumentService;
        }

        protected override void ProcessImpl(IRatDocument document, string _) => _currentDocumentService.CurrentDocument = document;
        
        #region Fields

        private readonly ICurrentDocumentService _currentDocumentService;

        #endregion
    }

}
