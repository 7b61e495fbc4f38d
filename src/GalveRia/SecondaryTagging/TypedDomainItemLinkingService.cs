/*
 * Removes one table's row references from the typed domain items of the current document that the
 * repository lists for that table. Each item is taken out of the repository, changed and then
 * added back, so it is never changed while it is stored.
 */
using Data;
using Data.Interfaces;
using Services.Contracts.CurrentDocument;
using GalveRia.DpmServices;

namespace GalveRia.SecondaryTagging
{
    internal sealed class TypedDomainItemLinkingService : ITypedDomainItemLinkingService
    {
        private readonly ICurrentDocumentService _currentDocumentService;

        public TypedDomainItemLinkingService(
            ICurrentDocumentService currentDocumentService)
        {
            _currentDocumentService = currentDocumentService;
        }

        public void RemoveTableReferences(string tableId)
        {
            var typedDomainItemsRepo = _currentDocumentService.CurrentDocument.TypedDomainItems;
            var items = typedDomainItemsRepo.GetItemsByTable(tableId);

            foreach (var typedDomainItem in items)
            {
                typedDomainItemsRepo.Remove(typedDomainItem);
                typedDomainItem.RemoveTableRowReference(tableId);
                typedDomainItemsRepo.Add(typedDomainItem);
            }
        }
    }
}
