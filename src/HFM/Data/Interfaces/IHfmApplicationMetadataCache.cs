/*
 * Metadata of an HFM application, as returned by the proxy's GetApplicationMetadata and grouped by
 * dimension. Accounts carry top-custom info, custom dimensions hold their own members, and labels
 * are plain strings. The remaining groups are generic items with id, label and parent ids.
 */
using System.Collections.Generic;

namespace HFM.Data.Interfaces
{
    public interface IHfmApplicationMetadataCache
    {
        IReadOnlyCollection<IHfmAccountMetadata> Account { get; }
        IReadOnlyCollection<IHfmCustomDimension> CustomDimensions { get; }
        IReadOnlyCollection<IHfmMetadataItem> Entities { get; }
        IReadOnlyCollection<IHfmMetadataItem> ICPs { get; }
        IReadOnlyCollection<string> Labels { get; }
        IReadOnlyCollection<IHfmMetadataItem> Periods { get; }
        IReadOnlyCollection<IHfmMetadataItem> Scenarios { get; }
        IReadOnlyCollection<IHfmMetadataItem> Values { get; }
        IReadOnlyCollection<IHfmMetadataItem> Views { get; }
        IReadOnlyCollection<IHfmMetadataItem> Years { get; }
    }
}
