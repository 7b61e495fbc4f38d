using System;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Data;
using Data.Interfaces;
using Essbase.RefreshLinks.Models;

namespace Essbase.RefreshLinks
{
    /// <summary>
    /// What AnchorGrouper offers to the Essbase adaptor; the module registers it under this contract.
    /// </summary>
    public interface IAnchorGrouper
    {
        IReadOnlyCollection<RefreshLinksTable> GroupByTables(IReadOnlyCollection<ITagAnchor> items, bool isDpm);
    }
}
