/*
 * Wraps one dimension member in a bindable tree node for a member picker, pairing the member's
 * data with display state such as icon, glow, opacity and font style. Every setter raises a change
 * notice, and the display mode and custom member type setters push changed values down through
 * Children so a subtree stays uniform. Initialise must run first, because those setters,
 * ToTaxonomyNodeSlim and Clone all read Children. ToTaxonomyNodeSlim turns the whole subtree into
 * MemberNodeSlim nodes whose ids are built from a prefix, the custom member type, the display text
 * and the path. Clone shares the wrapped item, and equality depends on that shared instance.
 */
namespace HFM.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Text;
    using System.Windows;
    using System.Windows.Media;

    using Common.Extensions;

    using Common.ViewModelInfrastructure;

    using DataAdaptors.Common.Data;
    using DataAdaptors.Common.Models;

    using Services.Contracts.Mapping;

    /// <summary>
    /// Tree node for a non-account dimension member; same display and mapping rules as the account
    /// node, plus a custom member type.
    /// </summary>
    public class CustomHFMMetadataCacheItem : NotifyPropertyChanged, IHFMCacheItem, global::Data.Interfaces.IConvertToTaxonomyNodeSlim, ICloneable, IEquatable<CustomHFMMetadataCacheItem>
    {
        private Enums.HFMMappingDimensionType? _hfmMappedItemType;

        private string _icon;

        private string _path;

        private double _searchOpacity;

        private int _glowSize;

        private Color _glowColor;

        /// <summary>
        /// Source of Label, Description and Order. When it is null, Label and DisplayText return
        /// empty and Order returns 0, but ToTaxonomyNodeSlim needs it set because it reads Label
        /// directly.
        /// </summary>
        private MetaDataItem _metadataCacheItem;

        private ObservableCollection<IHFMCacheItem> _children;

        private FontStyle _fontstyle;

        private Enums.HFMMemberSelectorControlDisplayItemsTypeEnum _customDisplayItemsType;

        private int _customMemberType;

        /// <summary>
        /// In this class only Equals reads it. Initialise sets it to empty, so freshly built nodes
        /// and clones start with an empty Parent.
        /// </summary>
        public string Parent { get; set; }

        public string Label
        {
            get
            {
                if (this.MetadataCacheItem != null)
                {
                    return this.MetadataCacheItem.Label;
                }

                return string.Empty;
            }
        }

        public Enums.HFMMappingDimensionType? HFMMappedItemType
        {
            get { return _hfmMappedItemType; }
            set
            {
                this._hfmMappedItemType = value;
                this.OnPropertyChanged("HFMMappedItemType");
            }
        }

        public string Icon
        {
            get { return this._icon; }
            set
            {
                this._icon = value;
                this.OnPropertyChanged("Icon");
            }
        }

        public string Path
        {
            get { return this._path; }
            set
            {
                this._path = value;
                this.OnPropertyChanged("Path");
            }
        }

        public double SearchOpacity
        {
            get
            {
                return this._searchOpacity;
            }
            set
            {
                this._searchOpacity = value;
                this.OnPropertyChanged("SearchOpacity");
            }
        }

        public int GlowSize
        {
            get
            {
                return this._glowSize;
            }
            set
            {
                this._glowSize = value;
                this.OnPropertyChanged("GlowSize");
            }
        }

        public Color GlowColor
        {
            get
            {
                return this._glowColor;
            }
            set
            {
                this._glowColor = value;
                this.OnPropertyChanged("GlowColor");
            }
        }

        /// <summary>
        /// Only MetadataCacheItem is announced here. Label, DisplayText and Order derive from it
        /// but get no notice of their own, so bindings to them refresh only on another notice, such
        /// as a display mode change.
        /// </summary>
        public MetaDataItem MetadataCacheItem
        {
            get
            {
                return this._metadataCacheItem;
            }
            set
            {
                this._metadataCacheItem = value;
                this.OnPropertyChanged("MetadataCacheItem");
            }
        }

        /// <summary>
        /// Replacing the collection does not push this node's display mode or custom member type to
        /// the new children. Only later changes to those properties reach them.
        /// </summary>
        public ObservableCollection<IHFMCacheItem> Children
        {
            get
            {
                return this._children;
            }
            set
            {
                this._children = value;
                this.OnPropertyChanged("Children");
            }
        }

        public FontStyle Fontstyle
        {
            get
            {
                return this._fontstyle;
            }
            set
            {
                this._fontstyle = value;
                this.OnPropertyChanged("Fontstyle");
            }
        }

        public Enums.HFMMemberSelectorControlDisplayItemsTypeEnum CustomDisplayItemsType
        {
            get
            {
                return this._customDisplayItemsType;
            }
            set
            {
                // Changed modes propagate to all children so the subtree shows one format.
                if (this._customDisplayItemsType != value)
                {
                    foreach (var child in this.Children)
                    {
                        child.CustomDisplayItemsType = value;
                    }
                }

                this._customDisplayItemsType = value;
                this.OnPropertyChanged("CustomDisplayItemsType");

                // DisplayText is computed and needs its own notice for bindings.
                this.OnPropertyChanged<string>(() => this.DisplayText);
            }
        }

        /// <summary>
        /// ShowName gives the label alone, and any other mode appends the description when it is
        /// non-empty. For label "E1" and description "East", ShowName gives "E1" and the other
        /// modes give "E1 - East". With an empty description, both give "E1".
        /// </summary>
        public string DisplayText
        {
            get
            {
                if (this.MetadataCacheItem != null)
                {
                    switch (this.CustomDisplayItemsType)
                    {
                        case Enums.HFMMemberSelectorControlDisplayItemsTypeEnum.ShowName:
                            return this.MetadataCacheItem.Label;
                        case Enums.HFMMemberSelectorControlDisplayItemsTypeEnum.ShowNameAndDescription:
                            if (!string.IsNullOrEmpty(this.MetadataCacheItem.Description))
                            {
                                return string.Format(
                                    "{0} - {1}",
                                    this.MetadataCacheItem.Label,
                                    this.MetadataCacheItem.Description);
                            }

                            return this.MetadataCacheItem.Label;
                        default:
                            if (!string.IsNullOrEmpty(this.MetadataCacheItem.Description))
                            {
                                return string.Format(
                                    "{0} - {1}",
                                    this.MetadataCacheItem.Label,
                                    this.MetadataCacheItem.Description);
                            }

                            return this.MetadataCacheItem.Label;
                    }
                }

                return string.Empty;
            }
        }

        public int Order
        {
            get
            {
                if (this.MetadataCacheItem != null)
                {
                    return this.MetadataCacheItem.Order;
                }

                return 0;
            }
        }

        /// <summary>
        /// Builds a node for a mapped value; the label shows the mapped display text while the item
        /// keeps the adaptor value.
        /// </summary>
        public static CustomHFMMetadataCacheItem CreateDataObjectMappingMember(MappedValue mappedValue)
        {
            // The label is replaced with the mapped display text. MappedValue below keeps the raw
            // adaptor value instead, falling back to MappedMember.EmptyValue when the adaptor
            // value is null.
            var metadataCacheItem = MetaDataItem.CreateInvalid(mappedValue.AdaptorValue);
            {
                metadataCacheItem.Label = MappedMember.GetDisplayText(mappedValue);
            }

            // The initializer replaces the empty item that Initialise created with the prepared
            // one.
            return new CustomHFMMetadataCacheItem(MappedMember.Icon)
            {
                MetadataCacheItem = metadataCacheItem,
                MappedValue = mappedValue.AdaptorValue ?? MappedMember.EmptyValue
            };
        }

        public CustomHFMMetadataCacheItem(string imageSource)
        {
            this.Initialise(imageSource);
        }

        /// <summary>
        /// Each listed non-account type starts with its own image. The switch has no default, so a
        /// value matching no case is left uninitialised, just as Account is.
        /// </summary>
        public CustomHFMMetadataCacheItem(Enums.HFMDimensionType dimensionType)
        {
            switch (dimensionType)
            {
                // Account leaves the object uninitialised: no children collection and no item, so
                // later use of Children or the item will fail.
                case Enums.HFMDimensionType.Account:
                    break;
                case Enums.HFMDimensionType.Custom:
                    this.Initialise("pack://application:,,,/GalveRia.HFM;component/Images/HfmCustom.png");
                    break;
                case Enums.HFMDimensionType.Entity:
                    this.Initialise("pack://application:,,,/GalveRia.HFM;component/Images/HfmEntity.png");
                    break;
                case Enums.HFMDimensionType.Period:
                    this.Initialise("pack://application:,,,/GalveRia.HFM;component/Images/HfmPeriod.png");
                    break;
                case Enums.HFMDimensionType.Year:
                    this.Initialise("pack://application:,,,/GalveRia.HFM;component/Images/HfmYear.png");
                    break;
                case Enums.HFMDimensionType.Scenario:
                    this.Initialise("pack://application:,,,/GalveRia.HFM;component/Images/HfmScenario.png");
                    break;
                case Enums.HFMDimensionType.View:
                    this.Initialise("pack://application:,,,/GalveRia.HFM;component/Images/HfmView.png");
                    break;
                case Enums.HFMDimensionType.Value:
                    this.Initialise("pack://application:,,,/GalveRia.HFM;component/Images/HfmValue.png");
                    break;
                case Enums.HFMDimensionType.Icp:
                    this.Initialise("pack://application:,,,/GalveRia.HFM;component/Images/HfmIcp.png");
                    break;
            }
        }

        /// <summary>
        /// Called from both constructors. The custom type setter, ToTaxonomyNodeSlim and Clone read
        /// Children, so they depend on the collection and item being created here.
        /// </summary>
        private void Initialise(string imageSource)
        {
            this.MetadataCacheItem = new MetaDataItem();
            this.Children = new ObservableCollection<IHFMCacheItem>();
            this.SearchOpacity = 1;
            this.GlowSize = 0;
            this.GlowColor = Colors.Transparent;
            this.Fontstyle = FontStyles.Normal;
            // Set after Children exists, because the setter walks the children.
            this.CustomDisplayItemsType = Enums.HFMMemberSelectorControlDisplayItemsTypeEnum.ShowNameAndDescription;
            this.Path = string.Empty;
            this.Icon = imageSource;
            this.Parent = string.Empty;
            this.HFMMappedItemType = null;
        }

        /// <summary>
        /// Set only by the factory and by Clone, because the setter is private. A node built
        /// directly through a constructor keeps it null.
        /// </summary>
        public string MappedValue { get; private set; }

        public int CustomMemberType
        {
            get
            {
                return this._customMemberType;
            }
            set
            {
                if (this._customMemberType != value)
                {
                    // Copies the list first so children can be updated while iterating; only
                    // changes are pushed down. No change notice is raised.
                    this.Children.ToList().ForEach(child => { child.CustomMemberType = value; });
                }

                this._customMemberType = value;
            }
        }

        /// <summary>
        /// Checks if the item is part of HFM Application Map Items
        /// </summary>
        /// <returns>true if the item is part of Application Map items</returns>
        public bool IsMappedMemberItem()
        {
            // A null type, which Initialise sets, yields false.
            if (this.HFMMappedItemType == Enums.HFMMappingDimensionType.Entity ||
                this.HFMMappedItemType == Enums.HFMMappingDimensionType.Period ||
                this.HFMMappedItemType == Enums.HFMMappingDimensionType.Year ||
                this.HFMMappedItemType == Enums.HFMMappingDimensionType.Value)
            {
                return true;
            }

            return false;
        }

        public TaxonomyData.TaxonomyNodeSlim ToTaxonomyNodeSlim(KeyValuePair<string, string> prefixInfo, string extraInfo = null)
        {
            // DisplayLabel always includes any description, but Type and Id below use DisplayText,
            // so they follow the current display mode. The same member gets different ids in
            // ShowName mode than in name-and-description mode.
            var labelSB = new StringBuilder();
            labelSB.Append(this.MetadataCacheItem.Label);
            if (!string.IsNullOrEmpty(this.MetadataCacheItem.Description))
            {
                labelSB.AppendFormat(" - {0}", this.MetadataCacheItem.Description);
            }

            // The custom member type is put into the node ids only when the prefix key lacks
            // "hfm11123".
            var customString = !prefixInfo.Key.Contains("hfm11123") ? this.CustomMemberType.ToString() : string.Empty;
            // For key "k", value "v", custom "2", text "A", path "P", extra "x": Type
            // "k:v2:A#P#x", Id "k_v2:A#P#x".
            var typeString = string.Format("{0}:{1}{2}:{3}#{4}#{5}", prefixInfo.Key, prefixInfo.Value, customString, this.DisplayText, this.Path, extraInfo);
            var idString = string.Format("{0}_{1}{2}:{3}#{4}#{5}", prefixInfo.Key, prefixInfo.Value, customString, this.DisplayText, this.Path, extraInfo);
            // The node is marked usable, not abstract, instant and an item, whatever the
            // dimension.
            var node = new MemberNodeSlim()
                           {
                               DisplayLabel = labelSB.ToString(),
                               Type = typeString,
                               Id = idString,
                               IsUsable = true,
                               IsAbstract = false,
                               PeriodType = TaxonomyData.Enums.PeriodType.Instant,
                               SubstitutionGroup = TaxonomyData.SubstitutionGroupType.Item
                           };

            // Each child receives the same prefix and extraInfo but contributes its own custom
            // member type, display text and path, so ids differ across the subtree.
            foreach (var child in this.Children)
            {
                node.Children.Add(child.ToTaxonomyNodeSlim(prefixInfo, extraInfo));
            }

            return node;
        }

        /// <summary>
        /// A clone starts with an empty Parent from Initialise, so it equals its source only when
        /// the source's Parent is also empty.
        /// </summary>
        public bool Equals(CustomHFMMetadataCacheItem other)
        {
            if (other == null)
            {
                return false;
            }

            // The wrapped item must be the same instance; clones share it.
            return ReferenceEquals(this.MetadataCacheItem, other.MetadataCacheItem) &&
                   this.DisplayText == other.DisplayText && this.Path == other.Path && this.Parent == other.Parent;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (!(obj is CustomHFMMetadataCacheItem))
            {
                return false;
            }

            return this.Equals((CustomHFMMetadataCacheItem)obj);
        }

        public override int GetHashCode()
        {
            // Changing Path or the display mode changes the hash, so a node kept in a hash-based
            // set or dictionary must keep both fixed while stored. Parent and item identity are
            // left out, so unequal nodes may share a hash, which is harmless.
            return (this.DisplayText + this.Path).GetHashCode();
        }

        public override string ToString()
        {
            return this.DisplayText;
        }

        /// <summary>
        /// Shares the metadata item and clones children; Parent, CustomMemberType and
        /// HFMMappedItemType are not copied.
        /// </summary>
        public object Clone()
        {
            // CustomDisplayItemsType is assigned while Children is still the empty collection from
            // Initialise, so its propagation reaches no child. The cloned children assigned after
            // it are not reset by that setting.
            return new CustomHFMMetadataCacheItem(this.Icon)
                       {
                           CustomDisplayItemsType = this.CustomDisplayItemsType,
                           Fontstyle = this.Fontstyle,
                           GlowColor = this.GlowColor,
                           GlowSize = this.GlowSize,
                           MetadataCacheItem = this.MetadataCacheItem,
                           Path = this.Path,
                           SearchOpacity = this.SearchOpacity,
                           Children = new ObservableCollection<IHFMCacheItem>(this.Children.Clone()),
                           MappedValue = this.MappedValue
                       };
        }
    }
}
