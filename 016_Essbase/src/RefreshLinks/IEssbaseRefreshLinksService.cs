using Essbase.RefreshLinks.Models;
using Essbase.Services;
using Prism.Logging;
using Data;
using System;
using System.Collections.Generic;
using System.Linq;
using Data.Events;
using System.Globalization;
using Common.Events;
using Common.Enums;
using Common.Extensions;
using DataAdaptors.Common.RefreshLinksService;
using System.Threading.Tasks;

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
