/*
 * Represents a cube dimension together with its member tree for use in views. Every public
 * constructor funnels into the private one, which flags the dimension as static when its member
 * count exceeds the configured limit. The private constructor also asks HierarchyGenerator to turn
 * a flat member list into tree items plus an index by display name. The items fill CustomMembers,
 * and the index serves the lookups by display name and by path. DimensionType is the one settable
 * property and raises change notifications.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using Common.ViewModelInfrastructure;

using Data;

using Essbase.Properties;
using Essbase.Services;
using Essbase.ConfigureParameters;

namespace Essbase
{
    [DebuggerDisplay("{DebuggerDisplay,nq}")]
    public class EssbaseDimension : ViewModel
    {
        // ReSharper disable once InconsistentNaming
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Legacy")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private MappingIdentifierType? _dimensionType;

        private readonly IReadOnlyDictionary<string, IList<CustomMemberItem>> _flatIndexedHierarchy;

        /// <summary>
        /// Shown in the debugger as the unique name, or empty, followed by the dimension type in
        /// parentheses when set, such as Account (PeriodYear).
        /// </summary>
        private string DebuggerDisplay
        {
            get
            {
                var value = this.CustomDimension.UniqueName ?? string.Empty;

                if (this.DimensionType.HasValue)
                {
                    value += $" ({this.DimensionType})";
                }

                return value;
            }
        }

        /// <summary>
        /// With no member list, the dimension starts with no members and an empty index; this
        /// overload also leaves DefaultMemberName null.
        /// </summary>
        public EssbaseDimension(
            CustomDimensionItem customDimension,
            uint membersCount,
            bool doesAllowDuplicateMemberNames,
            IEssbaseConfigurationProvider configurationProvider
        ) : this(customDimension, membersCount, doesAllowDuplicateMemberNames, EmptyFlatListOfCustomMembers, null, configurationProvider)
        {
        }

        public EssbaseDimension(
            CustomDimensionItem customDimension,
            uint membersCount,
            bool doesAllowDuplicateMemberNames,
            string defaultMemberName,
            IEssbaseConfigurationProvider configurationProvider
        ) : this(customDimension, membersCount, doesAllowDuplicateMemberNames, EmptyFlatListOfCustomMembers, defaultMemberName, configurationProvider)
        {
        }

        public EssbaseDimension(
            CustomDimensionItem customDimension,
            uint membersCount,
            bool doesAllowDuplicateMemberNames,
            IReadOnlyList<EssbaseMemberInfo> flatListOfCustomMembers,
            IEssbaseConfigurationProvider configurationProvider
        ) : this(customDimension, membersCount, doesAllowDuplicateMemberNames, flatListOfCustomMembers, null, configurationProvider)
        {
        }

        private EssbaseDimension(
            CustomDimensionItem customDimension,
            uint memberCount,
            bool doesAllowDuplicateMemberNames,
            IReadOnlyList<EssbaseMemberInfo> flatListOfCustomMembers,
            string defaultMemberName,
            IEssbaseConfigurationProvider configurationProvider
        )
        {
            this.DefaultMemberName = defaultMemberName;
            // The comparison is strictly greater: with a limit of 1000, 1000 members keep the
            // dimension non-static and 1001 make it static.
            this.IsStaticDimension = memberCount > configurationProvider.DimensionMembersLimit;
            this.CustomDimension = customDimension;

            // The generator gets the duplicate-name flag and returns both the items for
            // CustomMembers and the display-name index kept for later lookups.
            var (customMembers, heirarchy) = HierarchyGenerator.Generate(flatListOfCustomMembers, doesAllowDuplicateMemberNames);
            this._flatIndexedHierarchy = heirarchy;
            this.CustomMembers = new CustomMemberItemCache(customMembers);
        }

        /// <summary>
        /// Shared by every instance built without a member list. Static fields are set before any
        /// constructor runs, so declaring it after the constructors does not matter.
        /// </summary>
        private static readonly IReadOnlyList<EssbaseMemberInfo> EmptyFlatListOfCustomMembers = new List<EssbaseMemberInfo>();

        public CustomDimensionItem CustomDimension { get; }

        public MappingIdentifierType? DimensionType
        {
            get => this._dimensionType;
            set => SetValue(ref this._dimensionType, value, nameof(DimensionType));
        }

        public CustomMemberItemCache CustomMembers { get; }

        public bool IsStaticDimension { get; }

        public string DefaultMemberName { get; }

        /// <summary>
        /// True when the member the helper finds has the requested path, ignoring case. A miss
        /// gives a null Path, which never equals a non-null path.
        /// </summary>
        public bool HasMember(string path) =>
            string.Equals(
                EssbaseHelper.FindMemberFromHierarchy(this, path)?.Path,
                path,
                StringComparison.InvariantCultureIgnoreCase
            );

        /// <summary>
        /// Only the index key is matched; when several items share one display name, the first is
        /// returned.
        /// </summary>
        public CustomMemberItem TryFindByDisplayName(string displayName)
        {
            if (!_flatIndexedHierarchy.TryGetValue(displayName, out var items))
            {
                return null;
            }

            // let's use the very first item
            return items.First();
        }
        
        public CustomMemberItem TryFindByPath(string path)
        {
            // The lookup key is the member name taken from the path, so several members sharing
            // that name can come back; the full path then picks between them.
            var displayName = EssbaseHelper.GetMemberNameFromPath(path);

            // Try to find the item:
            if (!this._flatIndexedHierarchy.TryGetValue(displayName, out var items))
            {
                return null;
            }

            // Ideally there must be one item, created by parsing Essbase mbr,
            // even if there are several items with the same Display Label.
            if (items.Count == 1)
            {
                return items.Single();
            }
            
            // Despite the above abovementioned, the following code is in order
            // to avoid having null as a possible outcome.
            return items.FirstOrDefault(i => string.Equals(i.Path, path, StringComparison.InvariantCultureIgnoreCase)) ?? items.First();
        }
    }
}
