/*
 * Wraps an AccountItem as a node in a tree of NetSuite cache items and adds the display state a
 * WPF member selector binds to: icon, glow, opacity and font style. Change notifications are
 * raised through SetValue. DisplayText is built from the wrapped item according to
 * CustomDisplayItemsType, and setting that type pushes it down to every child. ToTaxonomyNodeSlim
 * walks the same child tree to produce a matching MemberNodeSlim tree whose Type and Id embed
 * DisplayText and Path, and equality and hashing also rest on those two values.
 */
using Common.Extensions;
using Common.ViewModelInfrastructure;
using Data.Interfaces;
using DataAdaptors.Common.Models;
using NetSuite.com.netsuite.webservices;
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
    public class CustomNetSuiteAccountCacheItem : NotifyPropertyChanged, INetSuiteCacheItem, IConvertToTaxonomyNodeSlim, ICloneable, IEquatable<CustomNetSuiteAccountCacheItem>
    {
        private NetSuiteMappingDimensionType? _NetSuiteMappedItemType;

        private string _icon;

        private string _path;

        private int _glowSize;

        private Color _glowColor;

        private double _searchOpacity;

        private FontStyle _fontstyle;

        private AccountItem _accountCacheItem;

        private ObservableCollection<INetSuiteCacheItem> _children;

        public string Parent { get; set; }

        /// <summary>
        /// Empty rather than null when no AccountItem is set.
        /// </summary>
        public string Label
        {
            get
            {
                return AccountCacheItem != null ? AccountCacheItem.Label : string.Empty;
            }
        }

        private MemberSelectorDisplayItemType _customDisplayItemsType;

        public NetSuiteMappingDimensionType? NetSuiteMappedItemType
        {
            get { return _NetSuiteMappedItemType; }
            set { SetValue(ref _NetSuiteMappedItemType, value); }
        }

        public string Icon
        {
            get { return _icon; }
            set { SetValue(ref _icon, value); }
        }

        public string Path
        {
            get { return _path; }
            set { SetValue(ref _path, value); }
        }

        public int GlowSize
        {
            get { return _glowSize; }
            set { SetValue(ref _glowSize, value); }
        }

        public Color GlowColor
        {
            get { return _glowColor; }
            set { SetValue(ref _glowColor, value); }
        }

        public double SearchOpacity
        {
            get { return _searchOpacity; }
            set { SetValue(ref _searchOpacity, value); }
        }

        public FontStyle Fontstyle
        {
            get { return _fontstyle; }
            set { SetValue(ref _fontstyle, value); }
        }

        public AccountItem AccountCacheItem
        {
            get { return _accountCacheItem; }
            set { SetValue(ref _accountCacheItem, value); }
        }

        public ObservableCollection<INetSuiteCacheItem> Children
        {
            get { return _children; }
            set { SetValue(ref _children, value); }
        }

        public MemberSelectorDisplayItemType CustomDisplayItemsType
        {
            get { return _customDisplayItemsType; }
            set
            {
                // Iterates Children whenever the value changes, so Children must be non-null
                // first; the constructor assigns it before setting this property.
                if (_customDisplayItemsType != value)
                {
                    foreach (INetSuiteCacheItem child in Children)
                    {
                        child.CustomDisplayItemsType = value;
                    }
                }

                _customDisplayItemsType = value;

                OnPropertyChanged(nameof(CustomDisplayItemsType));

                // DisplayText is computed from this property, so bindings to it are told to
                // refresh as well.
                OnPropertyChanged(() => DisplayText);
            }
        }

        public string DisplayText
        {
            get
            {
                if (AccountCacheItem == null)
                {
                    return string.Empty;
                }

                // ShowName gives just the label. Every other type gives "Label - Description", or
                // the label alone when the description is empty; for example, "4000" and "Sales"
                // give "4000 - Sales".
                switch (CustomDisplayItemsType)
                {
                    case MemberSelectorDisplayItemType.ShowName:
                        return AccountCacheItem.Label;

                    default:
                        return !string.IsNullOrEmpty(AccountCacheItem.Description) ? $"{AccountCacheItem.Label} - {AccountCacheItem.Description}" : AccountCacheItem.Label;
                }
            }
        }

        /// <summary>
        /// Gives 0 when no AccountItem is set, not the AccountItem default of -1.
        /// </summary>
        public int Order { get { return AccountCacheItem?.Order ?? 0; } }

        public int CustomMemberType { get; set; }

        /// <summary>
        /// Starts with an empty AccountItem, no children, full opacity, no glow and the
        /// name-and-description display; Parent stays null here.
        /// </summary>
        public CustomNetSuiteAccountCacheItem(string imageSource)
        {
            AccountCacheItem = new AccountItem();
            Children = new ObservableCollection<INetSuiteCacheItem>();
            SearchOpacity = 1;
            GlowSize = 0;
            GlowColor = Colors.Transparent;
            Path = string.Empty;
            Fontstyle = FontStyles.Normal;
            CustomDisplayItemsType = MemberSelectorDisplayItemType.ShowNameAndDescription;
            Icon = imageSource;
            NetSuiteMappedItemType = null;
        }

        /// <summary>
        /// Any mapping dimension type counts as mapped.
        /// </summary>
        public bool IsMappedMemberItem()
        {
            return NetSuiteMappedItemType != null;
        }

        public bool Equals(CustomNetSuiteAccountCacheItem other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // AccountItem defines no equality of its own, so AccountCacheItem is compared by
            // reference, while the other three are string comparisons.
            return AccountCacheItem == other.AccountCacheItem && DisplayText == other.DisplayText && Path == other.Path && Parent == other.Parent;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as CustomNetSuiteAccountCacheItem);
        }

        public override int GetHashCode()
        {
            // Uses only DisplayText and Path, which equal items share, so it agrees with Equals.
            return (DisplayText + Path).GetHashCode();
        }

        public override string ToString()
        {
            return DisplayText;
        }

        /// <summary>
        /// The label carries the description whenever one exists, whatever CustomDisplayItemsType
        /// is, while Type and Id use DisplayText and so depend on it. AccountCacheItem is read
        /// directly and must not be null.
        /// </summary>
        public TaxonomyNodeSlim ToTaxonomyNodeSlim(KeyValuePair<string, string> prefixInfo, string extraInfo = null)
        {
            StringBuilder sb = new StringBuilder(AccountCacheItem.Label);
            if (!string.IsNullOrEmpty(AccountCacheItem.Description))
            {
                sb.AppendFormat(" - {0}", AccountCacheItem.Description);
            }


            // Type joins the prefix key and value with ":" and Id joins them with "_", then
            // DisplayText, Path and extraInfo follow, split by "#". For example, prefix ("K","V"),
            // DisplayText "4000 - Sales", Path "p" and a null extraInfo give "K:V4000 - Sales#p#".
            string type = prefixInfo.Key + ":" + prefixInfo.Value + DisplayText + "#" + Path + "#" + extraInfo;
            string id = prefixInfo.Key + "_" + prefixInfo.Value + DisplayText + "#" + Path + "#" + extraInfo;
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

            // Children are converted with the same prefix and extraInfo, so the whole subtree
            // shares them.
            foreach (INetSuiteCacheItem child in Children)
            {
                node.Children.Add(child.ToTaxonomyNodeSlim(prefixInfo, extraInfo));
            }

            return node;
        }

        /// <summary>
        /// The clone shares the same AccountItem instance and gets a new collection of cloned
        /// children. Parent, NetSuiteMappedItemType and CustomMemberType are not copied and keep
        /// their constructor defaults.
        /// </summary>
        public object Clone()
        {
            return new CustomNetSuiteAccountCacheItem(Icon)
            {
                AccountCacheItem = AccountCacheItem,
                CustomDisplayItemsType = CustomDisplayItemsType,
                Fontstyle = Fontstyle,
                GlowColor = GlowColor,
                GlowSize = GlowSize,
                Path = Path,
                SearchOpacity = SearchOpacity,
                Children = new ObservableCollection<INetSuiteCacheItem>(Children.Clone())
            };
        }

        /// <summary>
        /// Returns the TopCustomMemberId of the first entry whose DimensionId matches, or -1 when
        /// none matches or no AccountItem is set.
        /// </summary>
        internal int GetTopCustomMemberId(int customDimensionID, string customDimensionName, RecordRef customItemType)
        {
            var info = AccountCacheItem?.TopCustomMemberInfo.FirstOrDefault(i => i.DimensionId == customDimensionID);

            if (info == null)
                return -1;

            return info.TopCustomMemberId;
        }
    }
}
