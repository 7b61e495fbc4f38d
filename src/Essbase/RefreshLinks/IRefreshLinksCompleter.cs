using System.Collections.Generic;
using System.Linq;
using Data;
using DataAdaptors.Common.RefreshLinksService;
using Essbase.RefreshLinks.Models;

namespace Essbase.RefreshLinks
{
    /// <summary>
    /// What RefreshLinksCompleter offers to the Essbase adaptor; the module registers it under this contract.
    /// </summary>
    internal interface IRefreshLinksCompleter
    {
        RefreshLinksTableGroup CompleteItemTableGroup(RefreshProcessInfo<EssbaseDataAdaptor> refreshProcessInfo, EssbaseConnectionInfo connectionInfo, RefreshLinksTableGroup tableGroup);
    }
}
