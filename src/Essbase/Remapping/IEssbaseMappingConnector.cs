using Common.Extensions;
using EnsureThat;
using Services.Contracts.Data;
using Services.DimensionMappingService;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Data;

namespace Essbase.Remapping
{
    /// <summary>
    /// What EssbaseMappingConnector offers to the Essbase adaptor; the module registers it under this contract.
    /// </summary>
    public interface IEssbaseMappingConnector
    {
        DimensionMappings NewDimensionMappings { get; }
        string TryGetOldDimensionKeyByNewDimensionKey(string newDimensionKey);
        DimensionInfoRowViewModel TryGetNewDimensionByOldPovUniqName(string oldPovUniqName);
        string GetDimensionUniqNameByDimensionName(string dimensionName);
    }
}
