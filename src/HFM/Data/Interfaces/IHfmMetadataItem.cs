/*
 * One dimension member with id, label, description, sort order and its parent ids.
 */
using System.Collections.Generic;

namespace HFM.Data.Interfaces
{
    public interface IHfmMetadataItem
    {
        int Id { get; }
        string Label { get; }
        string Description { get; }
        int Order { get; }
        IReadOnlyCollection<int> ParentIds { get; }
    }
}
