/*
 * The read-only shape of a metadata item: its id, label, description, sort value, balance, order
 * and parent ids.
 */
using System.Collections.Generic;

namespace NetSuite.Data.Interfaces
{
    public interface INetSuiteMetadataItem
    {
        int Id { get; }
        string Label { get; }
        string Description { get; }
        string SortValue { get; }
        double Balance { get; }
        int Order { get; }

        IReadOnlyCollection<int> ParentIds { get; }
    }
}
