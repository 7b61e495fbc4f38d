/*
 * Closes the data connections of the document being closed. It asks the data service which
 * connection provider infos are available for the current document, resolves each provider by its
 * TypeName, and tells each provider to close that document's connections. It reads
 * CurrentDocument, so it relies on CloseFileService running cleanup before clearing the document.
 */
#region

using System.Linq;
using EnsureThat;
using Data;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Data;

#endregion

namespace DocumentManagement.CloseFile.Services
{

    internal sealed class ConnectionCleanupHandler :
        IDocumentCleanupHandler
    {
        public ConnectionCleanupHandler(
            IDataService dataService,
            ICurrentDocumentService currentDocumentService)
        {
            Ensure.That(dataService).IsNotNull();
            Ensure.That(currentDocumentService).IsNotNull();
            _dataService = dataService;
            _currentDocumentService = currentDocumentService;
        }


        public void Cleanup()
        {
            // Select is lazy, so each provider is resolved inside the foreach, one at a time, not
            // collected up front.
            var connectionProviders =
                _dataService.GetAvailableConnectionProviderInfos(
                                                                 _currentDocumentService
                                                                     .CurrentDocument)
                            .Select(cpi => _dataService.GetConnectionProvider(
                                                                              cpi
                                                                                  .TypeName));

            foreach (var cp in connectionProviders)
                cp.CloseConnections(_currentDocumentService.CurrentDocument);
        }


        #region Fields

        private readonly IDataService _dataService;
        private readonly ICurrentDocumentService _currentDocumentService;

        #endregion
    }

}
