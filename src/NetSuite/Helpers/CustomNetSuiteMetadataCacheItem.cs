/*
 * Wraps a MetaDataItem as a node in a tree of NetSuite cache items, with the display state a WPF
 * member selector binds to. A change notification is raised on every property assignment.
 * CustomDisplayItemsType and CustomMemberType are pushed down to all children when they change,
 * and DisplayText follows the display type. ToTaxonomyNodeSlim turns the subtree into
 * MemberNodeSlim nodes whose Type and Id embed the member type, DisplayText and Path. An item can
 * be built from an icon path or from a dimension type that picks the icon.
 */
using Common.Extensions;
using Common.ViewModelInfrastructure;
using Data.Interfaces;
using DataAdaptors.Common.Models;
using static NetSuite.Helpers.Enums;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Windows;
using System.Windows.Media;
using TaxonomyData;
using TaxonomyData.Enums;

namespace NetSuite.Helpers
{
    [DebuggerDisplay("Label: {Label}")]
    public class CustomNetSuiteMetadataCacheItem : NotifyPropertyChanged, INetSuiteCacheItem, IConvertToTaxonomyNodeSlim, ICloneable, IEquatable<CustomNetSuiteMetadataCacheItem>
    {
        private NetSuiteMappingDimensionType? _NetSuiteMappedItemType;

        private string _icon;

        private string _path;

        private double _searchOpacity;

        private int _glowSize;

        private Color _glowColor;

        private MetaDataItem _metadataCacheItem;

        private ObservableCollection<INetSuiteCacheItem> _children;

        private FontStyle _fontstyle;

        public string Parent { get; set; }

        /// <summary>
        /// Empty rather than null when no MetaDataItem is set.
        /// </summary>
        public string Label
        {
            get
            {
                return MetadataCacheItem != null ? MetadataCacheItem.Label : string.Empty;
            }
        }

        private MemberSelectorDisplayItemType _customDisplayItemsType;

        private int _customMemberType;

        /// <summary>
        /// Setters in this class store the value and raise PropertyChanged on every assignment,
        /// even when the value is unchanged.
        /// </summary>
        public NetSuiteMappingDimensionType? NetSuiteMappedItemType
        {
            get { return _NetSuiteMappedItemType; }
            set
            {
                _NetSuiteMappedItemType = value;
                OnPropertyChanged(nameof(NetSuiteMappedItemType));
            }
        }

        public string Icon
        {
            get { return _icon; }
            set
            {
                _icon = value;
                OnPropertyChanged(nameof(Icon));
            }
        }

        public string Path
        {
            get { return _path; }
            set
            {
                _path = value;
                OnPropertyChanged(nameof(Path));
            }
        }

        public double SearchOpacity
        {
            get { return _searchOpacity; }
            set
            {
                _searchOpacity = value;
                OnPropertyChanged(nameof(SearchOpacity));
            }
        }

        public int GlowSize
        {
            get { return _glowSize; }
            set
            {
                _glowSize = value;
                OnPropertyChanged(nameof(GlowSize));
            }
        }

        public Color GlowColor
        {
            get { return _glowColor; }
            set
            {
                _glowColor = value;
                OnPropertyChanged(nameof(GlowColor));
            }
        }

        public MetaDataItem MetadataCacheItem
        {
            get { return _metadataCacheItem; }
            set
            {
                _metadataCacheItem = value;
                OnPropertyChanged(nameof(MetadataCacheItem));
            }
        }

        public ObservableCollection<INetSuiteCacheItem> Children
        {
            get { return _children; }
            set
            {
                _children = value;
                OnPropertyChanged(nameof(Children));
            }
        }

        public FontStyle Fontstyle
        {
            get { return _fontstyle; }
            set
            {
                _fontstyle = value;
                OnPropertyChanged(nameof(Fontstyle));
            }
        }

        public MemberSelectorDisplayItemType CustomDisplayItemsType
        {
            get { return _customDisplayItemsType; }
            set
            {
                // Iterates Children whenever the value changes, so Children must already exist;
                // Initialise assigns it before setting this property.
                if (_customDisplayItemsType != value)
                {
                    foreach (INetSuiteCacheItem child in Children)
                    {
                        child.CustomDisplayItemsType = value;
                    }
                }

                _customDisplayItemsType = value;

                OnPropertyChanged(nameof(CustomDisplayItemsType));

                // DisplayText depends on this property, so its binding is refreshed as well.
                OnPropertyChanged(() => DisplayText);
            }
        }

        public string DisplayText
        {
            get
            {
                if (MetadataCacheItem != null)
                {
                    // ShowName gives just the label. ShowNameAndDescription and any other value
                    // give "Label - Description", or the label alone when the description is
                    // empty.
                    switch (CustomDisplayItemsType)
                    {
                        case MemberSelectorDisplayItemType.ShowName:
                            return MetadataCacheItem.Label;
                        case MemberSelectorDisplayItemType.ShowNameAndDescription:
                            return !string.IsNullOrEmpty(MetadataCacheItem.Description) ? $"{MetadataCacheItem.Label} - {MetadataCacheItem.Description}" : MetadataCacheItem.Label;
                        default:
                            return !string.IsNullOrEmpty(MetadataCacheItem.Description) ? $"{MetadataCacheItem.Label} - {MetadataCacheItem.Description}" : MetadataCacheItem.Label;
                    }
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Gives 0 when no MetaDataItem is set.
        /// </summary>
        public int Order { get { return MetadataCacheItem != null ? MetadataCacheItem.Order : 0; } }

        public CustomNetSuiteMetadataCacheItem(string imageSource)
        {
            Initialise(imageSource);
        }

        /// <summary>
        /// Chooses the icon pack URI from the dimension type: Entity has its own image and the
        /// other listed types share one. Account matches no case, so Initialise does not run and
        /// the item keeps a null Children and a null MetadataCacheItem.
        /// </summary>
        public CustomNetSuiteMetadataCacheItem(NetSuiteDimensionType dimensionType)
        {
            switch (dimensionType)
            {
                case NetSuiteDimensionType.Classification:
                    Initialise("pack://application:,,,/GalveRia.NetSuite;component/Images/Hammer.png");
                    break;
                case NetSuiteDimensionType.CustomSegment:
                    Initialise("pack://application:,,,/GalveRia.NetSuite;component/Images/Hammer.png");
                    break;
                case NetSuiteDimensionType.Department:
                    Initialise("pack://application:,,,/GalveRia.NetSuite;component/Images/Hammer.png");
                    break;
                case NetSuiteDimensionType.Entity:
                    Initialise("pack://application:,,,/GalveRia.NetSuite;component/Images/netsuiteentity.png");
                    break;
                case NetSuiteDimensionType.Location:
                    Initialise("pack://application:,,,/GalveRia.NetSuite;component/Images/Hammer.png");
                    break;
            }
        }

        /// <summary>
        /// Children is created before CustomDisplayItemsType is set because that setter walks the
        /// children. Unlike the account item, Parent starts as an empty string.
        /// </summary>
        private void Initialise(string imageSource)
        {
            MetadataCacheItem = new MetaDataItem();
            Children = new ObservableCollection<INetSuiteCacheItem>();
            SearchOpacity = 1;
            GlowSize = 0;
            GlowColor = Colors.Transparent;
            Fontstyle = FontStyles.Normal;
            CustomDisplayItemsType = MemberSelectorDisplayItemType.ShowNameAndDescription;
            Path = string.Empty;
            Icon = imageSource;
            Parent = string.Empty;
            NetSuiteMappedItemType = null;

        }

        /// <summary>
        /// A changed value is copied to every child through a snapshot list made by ToList, and no
        /// change notification is raised for this property.
        /// </summary>
        public int CustomMemberType
        {
            get { return _customMemberType; }
            set
            {
                if (_customMemberType != value)
                {
                    Children.ToList().ForEach(child =>
                    {
                        child.CustomMemberType = value;
                    });
                }

                _customMemberType = value;
            }
        }

        public bool IsMappedMemberItem()
        {
            return NetSuiteMappedItemType != null;
        }

        /// <summary>
        /// The label includes the description whenever one is present, regardless of
        /// CustomDisplayItemsType. MetadataCacheItem is read directly and must not be null.
        /// </summary>
        public TaxonomyNodeSlim ToTaxonomyNodeSlim(KeyValuePair<string, string> prefixInfo, string extraInfo = null)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(MetadataCacheItem.Label);
            if (!string.IsNullOrEmpty(MetadataCacheItem.Description))
            {
                sb.AppendFormat(" - {0}", MetadataCacheItem.Description);
            }

            //when appending info for report stru, we need to check whether it is low level NetSuite, since the old NetSuite report stru doesn't include member type
            string memberType = !prefixInfo.Key.Contains("NetSuite11123") ? CustomMemberType.ToString() : string.Empty;
            // memberType sits right after the prefix value, followed by ":" before DisplayText.
            // For example, Key "K", Value "V", CustomMemberType 2, DisplayText "Sales", Path "p"
            // and a null extraInfo give "K:V2:Sales#p#", since string.Format writes a null
            // argument as empty. Id differs only by using "_" after the key.
            string type = string.Format("{0}:{1}{2}:{3}#{4}#{5}", prefixInfo.Key, prefixInfo.Value, memberType, DisplayText, Path, extraInfo);
            string id = string.Format("{0}_{1}{2}:{3}#{4}#{5}", prefixInfo.Key, prefixInfo.Value, memberType, DisplayText, Path, extraInfo);
            TaxonomyNodeSlim node = new MemberNodeSlim
            {
                DisplayLabel = sb.ToString(),
                Type = type,
                Id = id,
                IsUsable = true,
                IsAbstract = false,
                PeriodType = PeriodType.Duration,
                SubstitutionGroup = SubstitutionGroupType.HyperCube
            };

            // Each child is converted with the same prefix and extraInfo.
            foreach (INetSuiteCacheItem child in Children)
            {
                node.Children.Add(child.ToTaxonomyNodeSlim(prefixInfo, extraInfo));
            }

            return node;
        }

        public bool Equals(CustomNetSuiteMetadataCacheItem other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            // The non-short-circuit & evaluates all four comparisons. MetaDataItem defines no
            // equality of its own, so MetadataCacheItem is compared by reference. There is no
            // reference-equality shortcut, so an item equals itself only through these same
            // comparisons.
            return MetadataCacheItem == other.MetadataCacheItem & DisplayText == other.DisplayText & Path == other.Path & Parent == other.Parent;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            // Anything that is not this class or a subclass of it is unequal; only then is the
            // typed overload used.
            if (!(obj is CustomNetSuiteMetadataCacheItem))
            {
                return false;
            }

            return Equals((CustomNetSuiteMetadataCacheItem)obj);
        }

        public override int GetHashCode()
        {
            // Built from DisplayText and Path, which equal items share, so it agrees with Equals.
            return (DisplayText + Path).GetHashCode();
        }

        public override string ToString()
        {
            return DisplayText;
        }

        /// <summary>
        /// The clone shares the MetaDataItem instance and gets a new collection of cloned children.
        /// Parent, CustomMemberType and NetSuiteMappedItemType are not copied, so they keep their
        /// starting values: empty, 0 and null.
        /// </summary>
        public object Clone()
        {
            return new CustomNetSuiteMetadataCacheItem(Icon)
            {
                CustomDisplayItemsType = CustomDisplayItemsType,
                Fontstyle = Fontstyle,
                GlowColor = GlowColor,
                GlowSize = GlowSize,
                MetadataCacheItem = MetadataCacheItem,
                Path = Path,
                SearchOpacity = SearchOpacity,
                Children = new ObservableCollection<INetSuiteCacheItem>(Children.Clone())
            };
        }

    }
}
