/*
 * Releases the file lock on the current document's path while the document is being closed. Only a
 * document whose IsSaved is true has its FilePath passed to TryUnlockFile; a never-saved document
 * is skipped. Because it reads CurrentDocument, it depends on the document still being set when
 * cleanup runs.
 */
#region

using EnsureThat;
using Services.Application.Contracts;
using Services.Contracts.CurrentDocument;

#endregion

namespace DocumentManagement.CloseFile.Services
{

    internal sealed class LockedFileCleanupHandler : IDocumentCleanupHandler
    {
        public LockedFileCleanupHandler(
            ICurrentDocumentService currentDocumentService,
            IFileLockService fileLockService)
        {
            Ensure.That(currentDocumentService).IsNotNull();
            Ensure.That(fileLockService).IsNotNull();
            _currentDocumentService = currentDocumentService;
            _fileLockService = fileLockService;
        }


        public void Cleanup()
        {
            if (!DocumentHasNeverBeenSaved())
                _fileLockService.TryUnlockFile(
                                               _currentDocumentService
                                                   .CurrentDocument.FilePath);
        }


        /// <summary>
        /// This is the same IsSaved test that CloseFileService uses to decide whether to prompt.
        /// </summary>
        private bool DocumentHasNeverBeenSaved() =>
            !_currentDocumentService.CurrentDocument.IsSaved;


        #region Fields

        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IFileLockService _fileLockService;

        #endregion
    }

}
