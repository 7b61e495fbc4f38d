/*
 * Reports whether no document is open, closing the current one if needed. With no current document
 * it returns true at once. Otherwise it asks the close-file service to close that document. It
 * returns true only if that call reports Success and the current document is then actually gone.
 */
using System.Threading.Tasks;
using DocumentManagement.Contracts;
using EnsureThat;
using Services.Contracts.CurrentDocument;

namespace DocumentManagement.OpenFile.Services
{
    internal sealed class IsCurrentFileClosedVerifier : IIsCurrentFileClosedVerifier
    {
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly ICloseFileService _closeFileService;

        public IsCurrentFileClosedVerifier(
            ICurrentDocumentService currentDocumentService,
            ICloseFileService closeFileService)
        {
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            Ensure.That(closeFileService, nameof(closeFileService)).IsNotNull();

            _currentDocumentService = currentDocumentService;
            _closeFileService = closeFileService;
        }

        public async Task<bool> VerifyCurrentFileClosedAsync()
        {
            // Short-circuits, so the close service is called only when a document is open.
            return !IsCurrentFileOpen() || await TryCloseCurrentFileAsync();
        }

        private bool IsCurrentFileOpen()
        {
            return _currentDocumentService.CurrentDocument != null;
        }

        private async Task<bool> TryCloseCurrentFileAsync()
        {
            // A Save chosen in the close prompt and then abandoned returns Success with the
            // document still open.
            return await _closeFileService.CloseFileAsync() ==
                CloseFileResult.Success && !IsCurrentFileOpen();
        }
    }
}
