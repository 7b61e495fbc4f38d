using System.Collections.Generic;
using DataAdaptors.Common.RefreshLinksService;
using Essbase.RefreshLinks.Models;

namespace Essbase.RefreshLinks
{
    /// <summary>
    /// What EssbaseRefreshLinksConnectionService offers to the Essbase adaptor; the module registers it under this contract.
    /// </summary>
    internal interface IEssbaseRefreshLinksConnectionService
    {
        IReadOnlyCollection<EssbaseConnectionInfo> CreateConnectionInfos(RefreshProcessInfo<EssbaseDataAdaptor> refreshProcessInfo);
    }
}
