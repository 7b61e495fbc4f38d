/*
 * Holds a member's label, description, order, parent ids and id. They are copied from a
 * NetSuiteMetadataCacheItem, or CreateInvalid sets a placeholder with Id -1. Only Label can change
 * afterwards, and only from within the assembly; values that are not set stay empty or -1.
 */
using System.Collections.Generic;

namespace NetSuite.Helpers
{
    public class MetaDataItem
    {
        const int InvalidId = -1;

        public string Label { get; internal set; } = string.Empty;
        public string Description { get; } = string.Empty;
        public int Order { get; } = -1;
        public IReadOnlyCollection<int> ParentIds { get; } = new int[] { };
        public int Id { get; } = InvalidId;

        public static MetaDataItem CreateInvalid(string label) => new MetaDataItem(label, InvalidId);



        private MetaDataItem(string label, int id)
        {
            Label = label;
            Id = id;
        }

        /// <summary>
        /// Reads item directly, so item must not be null.
        /// </summary>
        public MetaDataItem(NetSuiteMetadataCacheItem item)
        {
            Id = item.Id;
            Label = item.Label;
            Description = item.Description;
            Order = item.Order;
            ParentIds = item.ParentIds;
        }

        public MetaDataItem()
        {
        }
    }
}
