/*
 * Creates a cache updater for one table, bound to whichever document the current-document service
 * returns when Create is called, so each processed table gets its own fresh set of caches.
 */
using Data.Interfaces;
using EnsureThat;
using Services.Contracts.CurrentDocument;

namespace Tagging.TableDefinitionTagging
{
    internal sealed class DocumentCacheUpdaterFactory : IDocumentCacheUpdaterFactory
    {
        private readonly ICurrentDocumentService _currentDocumentService;

        public DocumentCacheUpdaterFactory(ICurrentDocumentService currentDocumentService)
        {
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();

            _currentDocumentService = currentDocumentService;
        }

        public IDocumentCacheUpdater Create(ITableReference tableReference)
        {
            return new DocumentCacheUpdater(tableReference, _currentDocumentService.CurrentDocument);
        }
    }
}
