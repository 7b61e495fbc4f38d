/*
 * Turns account metadata from two differently shaped web-service sources into one read-only shape.
 * Create chooses the constructor from the HFMItemType value, and CanCreateAccountItem uses the
 * same switch as a type test, so callers can check an item before building from it. A mismatched
 * item becomes null through the as cast, and the chosen constructor then reads its members. Fields
 * that a path does not set keep their defaults: -1 for Id and Order, empty strings, and empty
 * collections.
 */
namespace HFM.Helpers
{
    using System.Collections.Generic;
    using System.Linq;

    using HFM.Data.Interfaces;

    using GalveRia.HFMDataAdaptor.HFMWebService;

    public class AccountItem
    {
        private const string Custom1DimensionName = "Custom 1";

        private const string Custom2DimensionName = "Custom 2";

        private const string Custom3DimensionName = "Custom 3";

        private const string Custom4DimensionName = "Custom 4";

        /// <summary>
        /// -1 marks an Id, an Order or a top-custom DimensionId that carries no real value.
        /// </summary>
        private const int InvalidId = -1;

        public int Id { get; } = AccountItem.InvalidId;

        public string Label { get; } = string.Empty;

        public string Description { get; } = string.Empty;

        public int Order { get; } = AccountItem.InvalidId;

        public IReadOnlyCollection<int> ParentIds { get; } = new int[] { };

        public IReadOnlyCollection<TopCustomMemberInfo> TopCustomMemberInfo { get; } = new TopCustomMemberInfo[] { };

        /// <summary>
        /// Only the two AccountItem values build from the item; every other type value, including
        /// the MetaData ones, yields a default item with Id -1 and Label "".
        /// </summary>
        public static AccountItem Create(object item, Enums.HFMItemType hfmItemType)
        {
            switch (hfmItemType)
            {
                case Enums.HFMItemType.HFM11121AccountItem:
                    return new AccountItem(item as HFMAccountCacheItem);
                case Enums.HFMItemType.HFM11123AccountItem:
                    return new AccountItem(item as IHfmAccountMetadata);
                default:
                    return new AccountItem();
            }
        }

        /// <summary>
        /// Sets only a label, for example CreateInvalid("X") gives Label "X", Id -1, Order -1, an
        /// empty Description and no parents.
        /// </summary>
        public static AccountItem CreateInvalid(string label)
        {
            return new AccountItem(label, AccountItem.InvalidId);
        }

        private AccountItem(string label, int id)
        {
            this.Label = label;
            this.Id = id;
        }

        private AccountItem(HFMAccountCacheItem item)
        {
            this.Id = item.Id;
            this.Label = item.Label;
            this.Description = item.Description;
            this.Order = item.Order;
            this.ParentIds = item.ParentIds;
            // The cache item exposes four fixed top-custom ids, which are matched by position to
            // the names Custom 1 to Custom 4.
            this.TopCustomMemberInfo = SetTopCustomMemberInfo(item.TopCustom1Id, item.TopCustom2Id, item.TopCustom3Id, item.TopCustom4Id);
        }

        private AccountItem(IHfmAccountMetadata item)
        {
            this.Id = item.Id;
            this.Label = item.Label;
            this.Description = item.Description;
            this.Order = item.Order;
            this.ParentIds = item.ParentIds;
            this.TopCustomMemberInfo = SetTopCustomMemberInfo(item.TopCustoms);
        }

        public AccountItem()
        {
        }

        /// <summary>
        /// Uses the same switch as Create, so a true result means Create will receive an item of
        /// the type its constructor expects.
        /// </summary>
        public static bool CanCreateAccountItem(object item, Enums.HFMItemType hfmItemType)
        {
            switch (hfmItemType)
            {
                case Enums.HFMItemType.HFM11121AccountItem:
                    return item is HFMAccountCacheItem;
                case Enums.HFMItemType.HFM11123AccountItem:
                    return item is IHfmAccountMetadata;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Keeps each dimension's real id but leaves the name empty, so GetTopCustomMemberId finds
        /// these entries by id (CustomX) and not by name.
        /// </summary>
        private static IReadOnlyList<TopCustomMemberInfo> SetTopCustomMemberInfo(IReadOnlyCollection<IHfmTopCustomDimensionInfo> topCustomMemberInfolist)
        {
            return topCustomMemberInfolist.Select(info => new TopCustomMemberInfo(info.DimensionId, info.TopCustomMemberId, string.Empty)).ToList();
        }

        /// <summary>
        /// Gives each entry a fixed name and DimensionId -1, so these entries can only be found by
        /// name (Custom1 to Custom4).
        /// </summary>
        private static List<TopCustomMemberInfo> SetTopCustomMemberInfo(int topCustom1Id, int topCustom2Id, int topCustom3Id, int topCustom4Id)
        {
            return new List<TopCustomMemberInfo>
            {
                new TopCustomMemberInfo(AccountItem.InvalidId, topCustom1Id, Custom1DimensionName),
                new TopCustomMemberInfo(AccountItem.InvalidId, topCustom2Id, Custom2DimensionName),
                new TopCustomMemberInfo(AccountItem.InvalidId, topCustom3Id, Custom3DimensionName),
                new TopCustomMemberInfo(AccountItem.InvalidId, topCustom4Id, Custom4DimensionName)
            };
            
        }
    }
}
