using EnsureThat;
using System;
using System.Collections.Generic;
using Data;

namespace Essbase.Remapping
{
    /// <summary>
    /// What EssbaseRemapper offers to the Essbase adaptor; the module registers it under this contract.
    /// </summary>
    public interface IEssbaseRemapper
    {
        void RemapAnchors(IEnumerable<ITagAnchor> anchors);
        void RemapPovDefaults();
    }
}
