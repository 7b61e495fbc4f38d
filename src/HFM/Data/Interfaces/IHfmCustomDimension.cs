/*
 * Custom dimension with id, name, alias and its member items.
 */
using System.Collections.Generic;

namespace HFM.Data.Interfaces
{
    public interface IHfmCustomDimension
    {
        int Id { get; }
        string Name { get; }
        string Alias { get; }
        IReadOnlyCollection<IHfmMetadataItem> Members { get; }
    }
}
