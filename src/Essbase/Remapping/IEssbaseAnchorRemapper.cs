using System.Collections.Generic;
using System.Linq;
using global::Data;
using EnsureThat;
using Common.Helpers;

namespace Essbase.Remapping
{
    /// <summary>
    /// What EssbaseAnchorRemapper offers to the Essbase adaptor; the module registers it under this contract.
    /// </summary>
    public interface IEssbaseAnchorRemapper
    {
        void RemapAnchors(IEnumerable<ITagAnchor> anchors, IEssbaseMappingConnector mappingConnector);
    }
}
