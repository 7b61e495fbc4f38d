using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common.Extensions;
using Essbase.ConfigureParameters;
using Essbase.RefreshLinks.Models;

namespace Essbase.RefreshLinks
{
    /// <summary>
    /// What RefreshLinksTableGroupSplitter offers to the Essbase adaptor; the module registers it under this contract.
    /// </summary>
    internal interface IRefreshLinksTableGroupSplitter
    {
        IReadOnlyList<RefreshLinksTableGroup> GetTableGroups(RefreshLinksTableGroup tableGroup, EssbaseConnectionInfo connectionInfo);
    }
}
