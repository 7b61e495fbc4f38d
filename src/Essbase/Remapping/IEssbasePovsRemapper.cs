using System.Collections.Generic;
using EnsureThat;
using global::Data;
using DataAdaptors.Common.GenericDataConnection;

namespace Essbase.Remapping
{
    /// <summary>
    /// What EssbasePovsRemapper offers to the Essbase adaptor; the module registers it under this contract.
    /// </summary>
    public interface IEssbasePovsRemapper
    {
        void RemapPovDefaults(EssbaseDataConnection connection, IEssbaseMappingConnector mappingConnector);
    }
}
