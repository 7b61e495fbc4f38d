/*
 * Builds one metadata record from either of two source item types, chosen by an HFMItemType value,
 * or an invalid placeholder that carries only a label. Unset fields keep their defaults: an Id and
 * Order of -1, an empty label and description, and no parent ids.
 */
using System;
using System.Collections.Generic;

using HFM.Data.Interfaces;

using GalveRia.HFMDataAdaptor.HFMWebService;

namespace HFM.Helpers
{
    public  class MetaDataItem
    {
        private const int InvalidId = -1;

        public static MetaDataItem CreateInvalid(string label)
        {
            return new MetaDataItem(label, InvalidId);
        }

        /// <summary>
        /// Any other item type gives an empty item with Id -1. An item that fails the cast reaches
        /// its constructor as null, which then throws on the first member access.
        /// </summary>
        public static MetaDataItem Create(object item, Enums.HFMItemType hfmItemType)
        {
            switch (hfmItemType)
            {
                case Enums.HFMItemType.HFM11121MetaDataItem:
                    return new MetaDataItem(item as HFMMetadataCacheItem);
                case Enums.HFMItemType.HFM11123MetaDataItem:
                    return new MetaDataItem(item as IHfmMetadataItem);
                default:
                    return new MetaDataItem();
            }
        }

        public int Id { get; } = InvalidId;

        /// <summary>
        /// This is the only member that can change after construction, and only from within this
        /// assembly.
        /// </summary>
        public string Label { get; internal set; } = string.Empty;

        public string Description { get; } = string.Empty;

        public int Order { get; } = InvalidId;

        public IReadOnlyCollection<int> ParentIds { get; } = Array.Empty<int>();

        public MetaDataItem()
        {
        }

        private MetaDataItem(string label, int id)
        {
            Label = label;
            Id = id;
        }

        private MetaDataItem(HFMMetadataCacheItem item)
        {
            Id = item.Id;
            Label = item.Label;
            Description = item.Description;
            Order = item.Order;
            ParentIds = item.ParentIds;
        }

        private MetaDataItem(IHfmMetadataItem item)
        {
            Id = item.Id;
            Label = item.Label;
            Description = item.Description;
            Order = item.Order;
            ParentIds = item.ParentIds;
        }
    }
}
