/*
 * Updates a document against a template. It asynchronously updates the document's taxonomy when
 * needed, and it writes tag anchor values from the refresh links action items. A flag tells it
 * whether the call happens while a file is being opened.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Data;

namespace RefreshLinks
{
    internal interface IRefreshLinksDocumentUpdateService
    {
        Task UpdateDocumentTaxonomyIfNeededAsync(IRatDocument template, IRatDocument document);
        void UpdateTagAnchorsValues(
            IRatDocument template,
            IRatDocument document,
            IReadOnlyCollection<RefreshLinksActionItem> refreshLinksActionItems,
            bool isCalledWhenOpeningFile);
    }
}
