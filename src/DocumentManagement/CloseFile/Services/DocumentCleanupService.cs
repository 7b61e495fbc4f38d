/*
 * Runs each injected cleanup handler in array order. Which handlers run, and in what order, is set
 * entirely by whoever builds the array.
 */
#region

using EnsureThat;

#endregion

namespace DocumentManagement.CloseFile.Services
{

    internal sealed class DocumentCleanupService : IDocumentCleanupService
    {
        public DocumentCleanupService(
            IDocumentCleanupHandler[] documentCleanupHandlers)
        {
            Ensure.That(documentCleanupHandlers).IsNotNull();
            _documentCleanupHandlers = documentCleanupHandlers;
        }


        public void Cleanup()
        {
            // An empty array makes this a no-op. An exception thrown by one handler stops every
            // handler after it.
            foreach (var cleanupHandler in _documentCleanupHandlers)
                cleanupHandler.Cleanup();
        }


        #region Fields

        private readonly IDocumentCleanupHandler[] _documentCleanupHandlers;

        #endregion
    }

}
