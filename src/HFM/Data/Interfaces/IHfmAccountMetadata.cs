/*
 * Account metadata item that also lists its top custom dimension entries.
 */
using System.Collections.Generic;

namespace HFM.Data.Interfaces
{
    public interface IHfmAccountMetadata : IHfmMetadataItem
    {
        IReadOnlyCollection<IHfmTopCustomDimensionInfo> TopCustoms { get; }
    }
}
