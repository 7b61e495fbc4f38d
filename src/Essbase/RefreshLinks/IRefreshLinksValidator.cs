using DataAdaptors.Common.RefreshLinksService;
using Essbase.RefreshLinks.Models;

namespace Essbase.RefreshLinks
{
    /// <summary>
    /// What RefreshLinksValidator offers to the Essbase adaptor; the module registers it under this contract.
    /// </summary>
    internal interface IRefreshLinksValidator
    {
        RefreshLinksTableGroup GetValidTableGroup( RefreshProcessInfo<EssbaseDataAdaptor> refreshProcessInfo, EssbaseConnectionInfo connectionInfo, RefreshLinksTableGroup tableGroup);
    }
}
