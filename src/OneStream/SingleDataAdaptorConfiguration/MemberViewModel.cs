/*
 * Represents one member of a OneStream dimension as a bindable tree node, where Parent links build
 * a backslash-separated Path and Children hold the subtree. DisplayText is derived from MemberInfo
 * and the display mode, unless a factory method has set an overriding text for a mapped or
 * connection-default placeholder, whose icon then marks it as mapped. A display mode set on a node
 * is pushed down to every descendant. Both ToTaxonomyNodeSlim overloads walk the same tree to
 * build taxonomy nodes keyed by Path, and equality also rests on DisplayText and Path.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Media;
using Common.ViewModelInfrastructure;
using DataAdaptors.Common.Data;
using DataAdaptors.Common.GenericDataConnection;
using OneStream.Models;
using Services.Contracts.Mapping;
using TaxonomyData;
using TaxonomyData.Enums;

namespace OneStream.SingleDataAdaptorConfiguration
{
    [System.Diagnostics.DebuggerDisplay("{DebuggerDisplay,nq}")]
    public sealed class MemberViewModel : ViewModel
    {
        private OneStreamMemberCache _children = new OneStreamMemberCache();
        private MemberSelectorDisplayItemType _customDisplayItemsType;
        private OneStreamMemberInfo _memberInfo;
        private MemberViewModel _parent;
        private double _searchOpacity;
        private int _glowSize;
        private Color _glowColor;
        private FontStyle _fontStyle;
        private string _icon;
        /// <summary>
        /// Set only by the factory methods; when not null it wins over everything DisplayText would
        /// otherwise build.
        /// </summary>
        private string _overridenDisplayText;

        /// <summary>
        /// Starts with full opacity, no glow, normal font and the dimension's own icon, which the
        /// factory methods replace for placeholder members.
        /// </summary>
        public MemberViewModel(OneStreamDimension dimension)
        {
            Dimension = dimension;
            SearchOpacity = 1.0;
            GlowSize = 0;
            GlowColor = Colors.Transparent;
            FontStyle = FontStyles.Normal;
            Icon = dimension.Icon;
        }

        /// <summary>
        /// Builds a placeholder for a mapped dimension: its text comes from
        /// MappedMember.GetDisplayText with GetLabel, and a null AdaptorValue becomes an empty
        /// label for MemberInfo.
        /// </summary>
        public static MemberViewModel CreateDataObjectMappingMember(OneStreamDimension dimension, MappedValue value)
        {
            return new MemberViewModel(dimension)
            {
                _overridenDisplayText = MappedMember.GetDisplayText(value, GetLabel),
                Icon = MappedMember.Icon,
                MemberInfo = OneStreamMemberInfo.CreateFromLabel(value.AdaptorValue ?? string.Empty)
            };
        }

        public static MemberViewModel CreateConnectionDefaultMember(OneStreamDimension dimension, string value)
        {
            // For a value X the text is Connection Default, then GetLabel(X) in brackets; a null
            // or empty value shows MappedMember.EmptyValue inside the brackets.
            return new MemberViewModel(dimension)
            {
                _overridenDisplayText = "Connection Default (" + GetLabel(value) + ")",
                Icon = ConnectionDefaultImageSource,
                MemberInfo = OneStreamMemberInfo.CreateFromLabel(value ?? string.Empty)
            };
        }

        public OneStreamDimension Dimension { get; }

        /// <summary>
        /// Derived only from the icon, so it is true for any member carrying one of the two
        /// placeholder icons, however it was created.
        /// </summary>
        public bool IsMapped => Icon == MappedMember.Icon || Icon == ConnectionDefaultImageSource;

        /// <summary>
        /// Gives Child, the description in round brackets when present, then Path in square
        /// brackets, e.g. A1 (Sales) [Top\A1].
        /// </summary>
        public string DebuggerDisplay
        {
            get
            {
                var result = MemberInfo.Child;
                if (!string.IsNullOrEmpty(MemberInfo.ChildDescription))
                {
                    result += " (" + MemberInfo.ChildDescription + ")";
                }

                result += " [" + Path + "]";

                return result;
            }
        }

        public OneStreamMemberInfo MemberInfo
        {
            get => _memberInfo;
            set => SetValue(ref _memberInfo, value);
        }

        public MemberViewModel Parent
        {
            get => _parent;
            set => SetValue(ref _parent, value);
        }

        /// <summary>
        /// Joins Child labels from the root down with backslashes: a member A1 under a root Top
        /// gives Top\A1, and a member with no Parent returns its own Child.
        /// </summary>
        public string Path
        {
            get
            {
                if (Parent == null)
                {
                    return MemberInfo.Child;
                }
                else
                {
                    return Parent.Path + "\\" + MemberInfo.Child;
                }
            }
        }

        public OneStreamMemberCache Children
        {
            get => _children;
            set => SetValue(ref _children, value);
        }

        public string Icon
        {
            get => _icon;
            set => SetValue(ref _icon, value);
        }

        public double SearchOpacity
        {
            get => _searchOpacity;
            set => SetValue(ref _searchOpacity, value);
        }

        public int GlowSize
        {
            get => _glowSize;
            set => SetValue(ref _glowSize, value);
        }

        public Color GlowColor
        {
            get => _glowColor;
            set => SetValue(ref _glowColor, value);
        }

        public FontStyle FontStyle
        {
            get => _fontStyle;
            set => SetValue(ref _fontStyle, value);
        }

        public MemberSelectorDisplayItemType CustomDisplayItemsType
        {
            get => _customDisplayItemsType;
            set
            {
                // SetValue reports no change when the value is the same; returning then skips the
                // walk down the tree and the DisplayText notification, while a real change makes
                // each child's setter recurse into its own children.
                if (!SetValue(ref _customDisplayItemsType, value))
                {
                    return;
                }

                foreach (var child in Children)
                {
                    child.CustomDisplayItemsType = value;
                }

                OnPropertyChanged(nameof(DisplayText));
            }
        }

        /// <summary>
        /// With no override, shows Child – Description unless the mode is ShowName, the description
        /// is blank or it equals Child; e.g. Child A1 with description Sales gives A1 – Sales, but
        /// just A1 under ShowName. A null MemberInfo gives an empty string.
        /// </summary>
        public string DisplayText
        {
            get
            {
                var result = _overridenDisplayText;
                if (result == null)
                {
                    if (MemberInfo == null)
                    {
                        return string.Empty;
                    }

                    if (CustomDisplayItemsType != MemberSelectorDisplayItemType.ShowName &&
                        !string.IsNullOrWhiteSpace(MemberInfo.ChildDescription) &&
                        !string.Equals(MemberInfo.Child, MemberInfo.ChildDescription))
                    {
                        return MemberInfo.Child + " – " + MemberInfo.ChildDescription;
                    }
                    else
                    {
                        result = MemberInfo.Child;
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Builds a node for this member and, recursively, its subtree with the same prefix and
        /// extra info. With prefix key os, value c1, DisplayText A1, Path Top\A1 and no extra info,
        /// Type is os:c1A1#Top\A1# and Id is os_c1A1#Top\A1#, since a null extraInfo concatenates
        /// as empty.
        /// </summary>
        public TaxonomyNodeSlim ToTaxonomyNodeSlim(OneStreamDataConnection connection, System.Collections.Generic.KeyValuePair<string, string> prefixInfo, string extraInfo = null)
        {
            // This label uses a plain hyphen, unlike DisplayText, and includes any non-empty
            // description whatever the display mode.
            var label = new StringBuilder(MemberInfo.Child);
            if (!string.IsNullOrEmpty(MemberInfo.ChildDescription))
            {
                label.AppendFormat(" - {0}", MemberInfo.ChildDescription);
            }

            var type = prefixInfo.Key + ":" + prefixInfo.Value + DisplayText + "#" + Path + "#" + extraInfo;
            var id = prefixInfo.Key + "_" + prefixInfo.Value + DisplayText + "#" + Path + "#" + extraInfo;

            var memberNode = new OneStreamMemberNodeSlim(connection, Dimension)
            {
                DisplayLabel = label.ToString(),
                Type = type,
                Id = id,
                IsUsable = true,
                IsAbstract = false,
                PeriodType = PeriodType.Duration,
                SubstitutionGroup = SubstitutionGroupType.Item
            };

            foreach (var child in Children)
            {
                memberNode.Children.Add(child.ToTaxonomyNodeSlim(connection, prefixInfo, extraInfo));
            }

            return memberNode;
        }

        /// <summary>
        /// Same recursion, but Type and Id come from the connection id, dimension name, Child and
        /// Path, and the label is DisplayText, so it follows the display mode and any override.
        /// </summary>
        internal TaxonomyNodeSlim ToTaxonomyNodeSlim(OneStreamDataConnection connection, string connectionID, string dimension)
        {
            var result = new OneStreamMemberNodeSlim(connection, Dimension)
            {
                DisplayLabel = DisplayText,
                Type = "oneStream:" + connectionID + "#" + dimension + "#" + MemberInfo.Child + "#" + Path,
                Id = "oneStream_" + connectionID + "#" + dimension + "#" + MemberInfo.Child + "#" + Path,
                IsUsable = true,
                IsAbstract = false,
                PeriodType = PeriodType.Duration,
                SubstitutionGroup = SubstitutionGroupType.Item
            };

            foreach (var child in Children)
            {
                result.Children.Add(child.ToTaxonomyNodeSlim(connection, connectionID, dimension));
            }

            return result;
        }

        public bool Equals(MemberViewModel other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // MemberInfo and Parent must be the very same instances, while DisplayText and Path
            // are compared as strings.
            return ReferenceEquals(MemberInfo, other.MemberInfo) &&
                DisplayText == other.DisplayText &&
                Path == other.Path &&
                ReferenceEquals(Parent, other.Parent);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as MemberViewModel);
        }

        public override int GetHashCode()
        {
            // Uses only DisplayText and Path, which Equals also requires to match, so equal
            // members hash alike.
            return (DisplayText + Path).GetHashCode();
        }

        public override string ToString()
        {
            return DisplayText;
        }

        /// <summary>
        /// The copy takes its icon from the dimension through the constructor, has no overriding
        /// text, and clones the whole Parent chain. Children is assigned before
        /// CustomDisplayItemsType, so a copied mode that differs from the default is also pushed
        /// into the cloned children.
        /// </summary>
        public object Clone()
        {
            return new MemberViewModel(Dimension)
            {
                Children = Children != null ? new OneStreamMemberCache(Children.Clone()) : null,
                CustomDisplayItemsType = CustomDisplayItemsType,
                FontStyle = FontStyle,
                GlowColor = GlowColor,
                GlowSize = GlowSize,
                MemberInfo = (OneStreamMemberInfo)MemberInfo?.Clone(),
                Parent = (MemberViewModel)Parent?.Clone(),
                SearchOpacity = SearchOpacity
            };
        }

        /// <summary>
        /// Null or empty values map to MappedMember.EmptyValue instead of being passed to
        /// OneStreamDimension.GetLabel.
        /// </summary>
        private static string GetLabel(string value)
        {
            return !string.IsNullOrEmpty(value)
                ? OneStreamDimension.GetLabel(value)
                : MappedMember.EmptyValue;
        }

        /// <summary>
        /// Pack URI of the connection-default icon, compared as a string in IsMapped.
        /// </summary>
        private static string ConnectionDefaultImageSource { get; } = "pack://application:,,,/GalveRia.DataAdaptors.Common;component/Images/Connected.png";
    }
}
