/*
 * Holds an account's label, description, order, parent ids and id as get-only values. Create
 * copies them from a NetSuiteMetadataCacheItem, and CreateInvalid makes a placeholder. Values that
 * are not set keep their defaults: empty strings, empty collections, and -1 for Order and Id.
 */
using System.Collections.Generic;

namespace NetSuite.Helpers
{
    public class AccountItem
    {
        const int InvalidId = -1;

        public string Label { get; } = string.Empty;
        public string Description { get; } = string.Empty;
        public int Order { get; } = -1;
        public IReadOnlyCollection<int> ParentIds { get; } = new int[] { };
        public int Id { get; } = InvalidId;
        public IReadOnlyCollection<TopCustomMemberInfo> TopCustomMemberInfo { get; } = new TopCustomMemberInfo[] { };

        /// <summary>
        /// The argument must be a NetSuiteMetadataCacheItem, because the as-cast turns any other
        /// object into null, which the constructor then reads from.
        /// </summary>
        public static AccountItem Create(object item) => new AccountItem(item as NetSuiteMetadataCacheItem);

        public static AccountItem CreateInvalid(string label) => new AccountItem(label, InvalidId);

        private AccountItem(string label, int id)
        {
            Label = label;
            Id = id;
        }

        private AccountItem(NetSuiteMetadataCacheItem item)
        {
            Id = item.Id;
            Label = item.Label;
            Description = item.Description;
            Order = item.Order;
            ParentIds = item.ParentIds;
        }

        public AccountItem()
        {
        }
    }
}
