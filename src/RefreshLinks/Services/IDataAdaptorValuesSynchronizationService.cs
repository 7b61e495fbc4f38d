/*
 * The signatures chain together: a status item from GetExternalDataAdaptors feeds
 * GetChangedTagAnchorsForAdaptor, filtered by selected anchor ids, and ApplyValueChanges takes the
 * resulting action items and the document.
 */
using System.Collections.Generic;
using Data;

namespace RefreshLinks.Services
{
    public interface IDataAdaptorValuesSynchronizationService
    {
        IReadOnlyCollection<RefreshLinksStatusItem> GetExternalDataAdaptors(IRatDocument document);

        IReadOnlyCollection<RefreshLinksActionItem> GetChangedTagAnchorsForAdaptor(RefreshLinksStatusItem statusItem, IRatDocument document, List<string> selectedAnchorIds);

        void ApplyValueChanges(IReadOnlyCollection<RefreshLinksActionItem> refreshLinksActionItems, IRatDocument document);
    }
}
