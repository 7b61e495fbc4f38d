using System.Collections.Generic;
using System.Linq;
using Essbase.RefreshLinks.Models;
using Services.Contracts;

namespace Essbase.RefreshLinks
{
    /// <summary>
    /// What ItemTableGrouper offers to the Essbase adaptor; the module registers it under this contract.
    /// </summary>
    public interface IItemTableGrouper
    {
        IReadOnlyList<RefreshLinksTableGroup> GroupByFilingIndicator(IReadOnlyCollection<RefreshLinksTable> tables, bool isDpm);
    }
}
