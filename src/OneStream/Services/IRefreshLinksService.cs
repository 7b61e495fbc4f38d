/*
 * Refreshes link values in a document for the given anchor IDs, reporting through a status item
 * and yielding action items.
 */
using System.Collections.Generic;
using Data;
using OneStream.Models;

namespace OneStream.Services
{
    public interface IRefreshLinksService
    {
        IEnumerable<RefreshLinksActionItem> RefreshLinksValues(OneStreamDataAdaptor adaptor, IRatDocument document, RefreshLinksStatusItem statusItem, List<string> anchorIdsToRefreshLinks);
    }
}
