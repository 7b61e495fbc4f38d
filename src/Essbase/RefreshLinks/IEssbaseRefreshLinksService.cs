using System.Collections.Generic;
using Data;

namespace Essbase.RefreshLinks
{
    /// <summary>
    /// What EssbaseRefreshLinksService offers to the Essbase adaptor; the module registers it under this contract.
    /// </summary>
    public interface IEssbaseRefreshLinksService
    {
        IEnumerable<RefreshLinksActionItem> RefreshLinksValues(EssbaseDataAdaptor adaptor, IRatDocument document, RefreshLinksStatusItem statusItem, IEnumerable<string> anchorIdsToRefresh);
    }
}
