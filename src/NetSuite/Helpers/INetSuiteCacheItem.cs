/*
 * A cloneable, convertible tree item for a member selector. It holds child items, display styling
 * (font style, glow, icon, search opacity), its path and parent, an order, and an optional mapped
 * dimension type. Items nest through the Children collection of the same interface.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using Data.Interfaces;
using static NetSuite.Helpers.Enums;

namespace NetSuite.Helpers
{
    public interface INetSuiteCacheItem : IConvertToTaxonomyNodeSlim, ICloneable
    {
        ObservableCollection<INetSuiteCacheItem> Children { get; set; }
        MemberSelectorDisplayItemType CustomDisplayItemsType { get; set; }
        int CustomMemberType { get; set; }
        string DisplayText { get; }
        FontStyle Fontstyle { get; set; }
        Color GlowColor { get; set; }
        int GlowSize { get; set; }
        string Icon { get; set; }
        string Path { get; set; }
        string Parent { get; set; }
        double SearchOpacity { get; set; }
        int Order { get; }
        bool IsMappedMemberItem();

        NetSuiteMappingDimensionType? NetSuiteMappedItemType { get; set; }
        string Label { get; }
    }

    /// <summary>
    /// Picks whether a display item shows only its name, or its name and description.
    /// </summary>
    public enum MemberSelectorDisplayItemType
    {
        ShowName,
        ShowNameAndDescription
    }
}
