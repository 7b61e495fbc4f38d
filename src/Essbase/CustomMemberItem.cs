/*
 * View-model node for one cube member in a selector tree. It holds the member's metadata, its
 * place in the tree through Parent, Path and Children, and visual search state such as opacity,
 * glow and font style. Display text comes from the member info, formatted by the chosen display
 * mode, or, for items made by CreateDataObjectMappingMember, from the stored mapped value. A
 * change of display mode cascades down through Children. ToTaxonomyNodeSlim turns the item and its
 * subtree into taxonomy nodes, and Clone copies the item with a new children cache while keeping
 * the same Parent reference.
 */
using System;
using System.Windows;
using System.Windows.Media;

using Common;
using Common.Extensions;
using Common.ViewModelInfrastructure;

using DataAdaptors.Common.Data;
using DataAdaptors.Common.Models;

using static Essbase.Enums;

using Services.Contracts.Mapping;

using TaxonomyData;
using TaxonomyData.Enums;

namespace Essbase
{
    public class CustomMemberItem : ViewModel, IEquatable<CustomMemberItem>, ICloneable
    {
        private FontStyle _fontstyle = FontStyles.Normal;
        private Color _glowColor = Colors.Transparent;
        private int _glowSize = default;
        private double _searchOpacity = 1.0d;

        /// <summary>
        /// Set only by CreateDataObjectMappingMember or Clone. DisplayText hands it to MappedMember
        /// when MemberInfo marks the item as a mapped member.
        /// </summary>
        private MappedValue _mappedValue;

        private EssbaseMemberSelectorControlDisplayItemsTypeEnum _customDisplayItemsType = EssbaseMemberSelectorControlDisplayItemsTypeEnum.ShowNameAndAlias;

        public CustomMemberItemCache Children { get; private set; } = new CustomMemberItemCache();

        public string Icon { get; set; } = "pack://application:,,,/GalveRia.Essbase;component/Images/EssbaseMember.png";

        public CustomMemberItem()
        {
        }

        /// <summary>
        /// Builds an item for a mapped data value rather than a parsed cube member. MappedValue
        /// falls back to MappedMember.EmptyValue when AdaptorValue is null, while Path and the
        /// labels keep the raw value, null included. Level -1 and IsMappedMemberItem set it apart
        /// from parsed members.
        /// </summary>
        public static CustomMemberItem CreateDataObjectMappingMember(MappedValue value)
        {
            return new CustomMemberItem
            {
                _mappedValue = value,
                Icon = MappedMember.Icon,

                MappedValue = value.AdaptorValue ?? MappedMember.EmptyValue,
                Path = value.AdaptorValue,

                MemberInfo = new EssbaseMemberInfo
                {
                    IsMappedMemberItem = true,
                    DisplayLabel = value.AdaptorValue,
                    Alias = value.AdaptorValue,
                    Level = -1
                }
            };
        }

        public string MappedValue { get; private set; }

        public EssbaseMemberInfo MemberInfo { get; set; }

        public CustomMemberItem Parent { get; set; }

        public string Path { get; set; }

        public double SearchOpacity
        {
            get => _searchOpacity;
            set => SetValue(ref _searchOpacity, value, nameof(SearchOpacity));
        }

        public int GlowSize
        {
            get => _glowSize;
            set => SetValue(ref _glowSize, value, nameof(GlowSize));
        }

        public Color GlowColor
        {
            get => _glowColor;
            set => SetValue(ref _glowColor, value, nameof(GlowColor));
        }

        public FontStyle Fontstyle
        {
            get => _fontstyle;
            set => SetValue(ref _fontstyle, value, nameof(Fontstyle));
        }

        public EssbaseMemberSelectorControlDisplayItemsTypeEnum CustomDisplayItemsType
        {
            get => _customDisplayItemsType;
            set
            {
                // Recurses through each child's own setter, so a change reaches the whole subtree.
                // Children are left alone when the value is unchanged, yet both notifications
                // below are still raised.
                if (_customDisplayItemsType != value)
                {
                    foreach (CustomMemberItem item in Children)
                    {
                        item.CustomDisplayItemsType = value;
                    }
                }

                _customDisplayItemsType = value;
                OnPropertyChanged(nameof(this.CustomDisplayItemsType));
                OnPropertyChanged(nameof(this.DisplayText));
            }
        }

        public string DisplayText =>
            this.MemberInfo == null
            ? string.Empty
            : !this.MemberInfo.IsMappedMemberItem
                ? this.MemberInfo.GetDisplayText(this.CustomDisplayItemsType)
                : MappedMember.GetDisplayText(this._mappedValue);

        internal TaxonomyNodeSlim ToTaxonomyNodeSlim(string connectionID, EssbaseDimension dimension, EssbaseDataConnection connection, bool isDimensionRoot)
        {
            // Only the top call can pass true; the recursion below always passes false, so only
            // the root becomes a dimension node and every descendant becomes a member node.
            var result = isDimensionRoot switch
                         {
                             false => (TaxonomyNodeSlim)new MemberNodeSlim(),
                             true => new Models.EssbaseDimensionNodeSlim(dimension, connection),
                         };

            result.DisplayLabel = this.DisplayText;
            // Type and Id join the connection id, dimension unique name, member label and path
            // with #, differing only in the ess: or ess_ prefix; for c1, Acct, Sales and P, Type
            // is ess:c1#Acct#Sales#P.
            result.Type = $"ess:{connectionID}#{dimension.CustomDimension.Dimension.UniqueName}#{this.MemberInfo.DisplayLabel}#{this.Path}";
            result.Id = $"ess_{connectionID}#{dimension.CustomDimension.Dimension.UniqueName}#{this.MemberInfo.DisplayLabel}#{this.Path}";
            result.IsUsable = true;
            result.IsAbstract = false;
            result.PeriodType = PeriodType.Instant;
            result.SubstitutionGroup = SubstitutionGroupType.Item;

            foreach (CustomMemberItem childItem in Children)
            {
                result.Children.Add(childItem.ToTaxonomyNodeSlim(connectionID, dimension, connection, false));
            }

            return result;
        }

        public bool Equals(CustomMemberItem other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }

            // Two distinct items are equal only when they share the same MemberInfo instance and
            // have equal DisplayText, Path and Parent. The static Equals on Parent calls back into
            // this override, so the comparison walks up both parent chains.
            return ReferenceEquals(this, other)
                   || (
                       ReferenceEquals(this.MemberInfo, other.MemberInfo)
                       && this.DisplayText == other.DisplayText
                       && this.Path == other.Path
                       && Equals(this.Parent, other.Parent)
                   );
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as CustomMemberItem);
        }

        public override int GetHashCode()
        {
            // Do not replace with other properties. After an item is created it never changes.
            return this.DisplayText.GetHashCode();
        }

        public override string ToString()
        {
            return this.DisplayText;
        }

        public object Clone()
        {
            CustomMemberItemCache CloneChildren(CustomMemberItemCache value) => value == null
                ? null
                : new CustomMemberItemCache(value.Clone<CustomMemberItem>());

            // Children is assigned before CustomDisplayItemsType in this initializer, so when the
            // copied mode differs from the default ShowNameAndAlias, the setter also pushes it
            // into the cloned children. Parent is shared with the source, not copied.
            return new CustomMemberItem
            {
                Children = CloneChildren(this.Children),
                CustomDisplayItemsType = CustomDisplayItemsType,
                Fontstyle = this.Fontstyle,
                GlowColor = this.GlowColor,
                GlowSize = this.GlowSize,
                MemberInfo = (EssbaseMemberInfo)this.MemberInfo?.Clone(),
                Icon = this.Icon,
                Parent = this.Parent,
                Path = this.Path,
                SearchOpacity = this.SearchOpacity,
                MappedValue = this.MappedValue,
                _mappedValue = this._mappedValue
            };
        }
    }
}
