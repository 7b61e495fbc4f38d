using System;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Data;
using DataAdaptors.Common.RefreshLinksService;
using Essbase.RefreshLinks.Models;
using Essbase.Services;
using Prism.Logging;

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
