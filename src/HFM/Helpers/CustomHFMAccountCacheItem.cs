/*
 * A bindable tree node that wraps an AccountItem for a WPF member selector. Its setters raise
 * change notifications, and Label, Order and DisplayText are derived from the wrapped item.
 * Setting the display mode pushes it down to the children and refreshes DisplayText.
 * ToTaxonomyNodeSlim converts the node and its children recursively into taxonomy nodes. Equality
 * combines the reference identity of the wrapped AccountItem with DisplayText, Path and Parent.
 */
namespace HFM.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Windows;
    using System.Windows.Media;

    using Common.Extensions;

    using Common.ViewModelInfrastructure;

    using DataAdaptors.Common.Models;

    public class CustomHFMAccountCacheItem : NotifyPropertyChanged, IHFMCacheItem, global::Data.Interfaces.IConvertToTaxonomyNodeSlim, ICloneable, IEquatable<CustomHFMAccountCacheItem>
    {
        /// <summary>
        /// Null means the node is not one of the mapped dimension members; see IsMappedMemberItem.
        /// </summary>
        private Enums.HFMMappingDimensionType? _hFmMappedItemType;

        private string _icon;

        private string _path;

        private int _glowSize;

        private Color _glowColor;

        private double _searchOpacity;

        private FontStyle _fontstyle;

        private AccountItem _accountCacheItem;

        private ObservableCollection<IHFMCacheItem> _children;

        private Enums.HFMMemberSelectorControlDisplayItemsTypeEnum _customDisplayItemsType;

        public string Parent { get; set; }

        /// <summary>
        /// Returns an empty string when no account is wrapped, so bindings never receive null from
        /// here.
        /// </summary>
        public string Label
        {
            get
            {
                if (this.AccountCacheItem != null)
                {
                    return this.AccountCacheItem.Label;
                }

                return string.Empty;
            }
        }

        public Enums.HFMMappingDimensionType? HFMMappedItemType
        {
            get { return this._hFmMappedItemType; }
            set
            {
                this._hFmMappedItemType = value;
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

        public AccountItem AccountCacheItem
        {
            get
            {
                return this._accountCacheItem;
            }
            set
            {
                this._accountCacheItem = value;
                this.OnPropertyChanged("AccountCacheItem");
            }
        }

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

        /// <summary>
        /// A changed value is pushed to every child before it is stored, so a whole subtree
        /// switches mode together. Children must be non-null by then, which is why the constructor
        /// assigns Children before this setter runs.
        /// </summary>
        public Enums.HFMMemberSelectorControlDisplayItemsTypeEnum CustomDisplayItemsType
        {
            get
            {
                return this._customDisplayItemsType;
            }
            set
            {
                if (this._customDisplayItemsType != value)
                {
                    foreach (var child in this.Children)
                    {
                        child.CustomDisplayItemsType = value;
                    }
                }

                this._customDisplayItemsType = value;
                this.OnPropertyChanged("CustomDisplayItemsType");

                // DisplayText is computed from the mode, so its binding has to be told to refresh
                // as well.
                this.OnPropertyChanged<string>(() => this.DisplayText);
            }
        }

        /// <summary>
        /// ShowName yields the label alone. Any other mode yields "Label - Description", or just
        /// the label when the description is empty. For example, Label "A100" and Description
        /// "Cash" give "A100 - Cash". With no account wrapped, the result is "".
        /// </summary>
        public string DisplayText
        {
            get
            {
                var result = string.Empty;
                if (this.AccountCacheItem != null)
                {
                    switch (this.CustomDisplayItemsType)
                    {
                        case Enums.HFMMemberSelectorControlDisplayItemsTypeEnum.ShowName:
                            result = this.AccountCacheItem.Label;
                            break;
                        case Enums.HFMMemberSelectorControlDisplayItemsTypeEnum.ShowNameAndDescription:
                            result = string.IsNullOrEmpty(this.AccountCacheItem.Description)
                                         ? this.AccountCacheItem.Label
                                         : string.Format(
                                             "{0} - {1}",
                                             this.AccountCacheItem.Label,
                                             this.AccountCacheItem.Description);
                            break;
                        // Any value other than ShowName is treated the same as
                        // ShowNameAndDescription.
                        default:
                            result = string.IsNullOrEmpty(this.AccountCacheItem.Description)
                                         ? this.AccountCacheItem.Label
                                         : string.Format(
                                             "{0} - {1}",
                                             this.AccountCacheItem.Label,
                                             this.AccountCacheItem.Description);
                            break;
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Falls back to 0 with no account, while a default AccountItem itself reports Order -1.
        /// </summary>
        public int Order
        {
            get
            {
                if (this.AccountCacheItem != null)
                {
                    return this.AccountCacheItem.Order;
                }

                return 0;
            }
        }

        public int CustomMemberType { get; set; }

        public CustomHFMAccountCacheItem(string imageSource)
        {
            // Starts from an empty AccountItem (Id -1, Label ""), so the derived properties have
            // something to read before a real account is assigned.
            this.AccountCacheItem = new AccountItem();
            this.Children = new ObservableCollection<IHFMCacheItem>();
            this.SearchOpacity = 1;
            this.GlowSize = 0;
            this.GlowColor = Colors.Transparent;
            this.Path = string.Empty;
            this.Fontstyle = FontStyles.Normal;
            // This setter iterates Children, so Children has to be assigned first, as it is above.
            // The new collection is still empty, so there are no children to update.
            this.CustomDisplayItemsType = Enums.HFMMemberSelectorControlDisplayItemsTypeEnum.ShowNameAndDescription;
            this.Icon = imageSource;
            this.HFMMappedItemType = null;
        }

        /// <summary>
        /// Checks if the item is part of HFM Application Map Items
        /// </summary>
        /// <returns>true if the item is part of Application Map items</returns>
        public bool IsMappedMemberItem()
        {
            if (this.HFMMappedItemType == Enums.HFMMappingDimensionType.Entity ||
                this.HFMMappedItemType == Enums.HFMMappingDimensionType.Period ||
                this.HFMMappedItemType == Enums.HFMMappingDimensionType.Year ||
                this.HFMMappedItemType == Enums.HFMMappingDimensionType.Value)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The AccountItem is compared by reference, so two nodes that wrap separate AccountItem
        /// objects with identical data are not equal. A clone shares the original's AccountItem.
        /// </summary>
        public bool Equals(CustomHFMAccountCacheItem other)
        {
            if (other == null)
            {
                return false;
            }

            return ReferenceEquals(this.AccountCacheItem, other.AccountCacheItem) &&
                   this.DisplayText == other.DisplayText && this.Path == other.Path && this.Parent == other.Parent;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (!(obj is CustomHFMAccountCacheItem))
            {
                return false;
            }

            return this.Equals((CustomHFMAccountCacheItem)obj);
        }

        /// <summary>
        /// Uses DisplayText and Path, which are a subset of the fields Equals compares, so equal
        /// nodes always get equal hashes.
        /// </summary>
        public override int GetHashCode()
        {
            return (this.DisplayText + this.Path).GetHashCode();
        }

        public override string ToString()
        {
            return this.DisplayText;
        }

        /// <summary>
        /// DisplayLabel always shows label plus description, whatever the display mode. Type and Id
        /// embed the prefix, DisplayText, Path and extraInfo. For example, prefix ("HFM","Acct"),
        /// DisplayText "A100 - Cash", Path "P" and a null extraInfo give Type "HFM:AcctA100 -
        /// Cash#P#" and Id "HFM_AcctA100 - Cash#P#".
        /// </summary>
        public TaxonomyData.TaxonomyNodeSlim ToTaxonomyNodeSlim(KeyValuePair<string, string> prefixInfo, string extraInfo = null)
        {
            // Unlike Label and DisplayText, this line reads AccountCacheItem without a null check,
            // so a wrapped account is required here.
            var labelSB = new System.Text.StringBuilder(this.AccountCacheItem.Label);
            if (!string.IsNullOrEmpty(this.AccountCacheItem.Description))
            {
                labelSB.AppendFormat(" - {0}", this.AccountCacheItem.Description);
            }

            var typeString = string.Format("{0}:{1}{2}#{3}#{4}", prefixInfo.Key, prefixInfo.Value, this.DisplayText, this.Path, extraInfo);
            var idString = string.Format("{0}_{1}{2}#{3}#{4}", prefixInfo.Key, prefixInfo.Value, this.DisplayText, this.Path, extraInfo);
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

            // Each child is converted with the same prefix and extraInfo, so the whole subtree
            // ends up with matching Type and Id formats.
            foreach (var child in this.Children)
            {
                node.Children.Add(child.ToTaxonomyNodeSlim(prefixInfo, extraInfo));
            }

            return node;
        }

        /// <summary>
        /// The initializer sets CustomDisplayItemsType while Children is still the constructor's
        /// empty collection. Because of that, the cloned children keep their own modes. Parent,
        /// HFMMappedItemType and CustomMemberType are not copied, so a clone equals its original
        /// only when the original's Parent is null.
        /// </summary>
        public object Clone()
        {
            return new CustomHFMAccountCacheItem(this.Icon)
                       {
                           AccountCacheItem = this.AccountCacheItem,
                           CustomDisplayItemsType = this.CustomDisplayItemsType,
                           Fontstyle = this.Fontstyle,
                           GlowColor = this.GlowColor,
                           GlowSize = this.GlowSize,
                           Path = this.Path,
                           SearchOpacity = this.SearchOpacity,
                           Children = new ObservableCollection<IHFMCacheItem>(this.Children.Clone())
                       };
        }

        /// <summary>
        /// Custom1 to Custom4 look up an entry by dimension name, and CustomX looks one up by
        /// dimension id. This matches the two ways AccountItem fills its entries: names for cache
        /// items, ids for metadata items. The result is -1 when no account is wrapped or no entry
        /// matches.
        /// </summary>
        internal int GetTopCustomMemberId(int customDimensionID, string customDimensionName, Enums.HFMCustomItemType customItemType)
        {
            var topCustomMemberId = -1;
            if (this.AccountCacheItem != null)
            {
                TopCustomMemberInfo customMemberInfo = null;

                switch (customItemType)
                {
                    case Enums.HFMCustomItemType.Custom1:
                    case Enums.HFMCustomItemType.Custom2:
                    case Enums.HFMCustomItemType.Custom3:
                    case Enums.HFMCustomItemType.Custom4:
                        // FirstOrDefault takes the first matching entry, or null, which leaves the
                        // result at -1.
                        customMemberInfo = this.AccountCacheItem.TopCustomMemberInfo.Where(info => info.DimensionName == customDimensionName).FirstOrDefault();
                        break;
                    case Enums.HFMCustomItemType.CustomX:
                        customMemberInfo = this.AccountCacheItem.TopCustomMemberInfo.Where(info => info.DimensionId == customDimensionID).FirstOrDefault();
                        break;
                }

                if (customMemberInfo != null)
                {
                    topCustomMemberId = customMemberInfo.TopCustomMemberId;
                }
            }

            return topCustomMemberId;
        }
    }
}
