using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Common.Collections;
using Common.Extensions;
using Data;
using DataAdaptors.Common.Contracts;
using Essbase.ConfigureParameters;
using Essbase.Data.Interfaces;
using static Essbase.Enums;
using Services.Contracts.Mapping;

namespace Essbase
{
    /// <summary>
    /// Essbase Helper class.
    /// </summary>
    public static class EssbaseHelper
    {
        /// <summary>
        /// Path Separator character.
        /// </summary>
        public static readonly char PathSeparator = '~';

        /// <summary>
        /// Path Separator character put in string format.
        /// </summary>
        public static readonly string PathSeparatorString = new string(PathSeparator, count: 1);

        /// <summary>
        /// Blank IList data type.
        /// </summary>
        private static readonly IReadOnlyList<string> NoLabels = new string[0];

        /// <summary>
        /// Get Dimensions members.
        /// </summary>
        /// <param name="dimension">Essbase Dimension.</param>
        /// <param name="configurationProvider">Instance of IConnectionAndConfigurationProvider.</param>
        /// <returns></returns>
        internal static List<EssbaseMemberInfo> GetMembersFromDimension(IEssbaseDimension dimension, IEssbaseConfigurationProvider configurationProvider)
        {
            // Members are fetched per level in pages of this size, so the value must be positive;
            // a zero size makes every page return zero members, which equals the size, and the
            // loop below never ends.
            int chunkSize = configurationProvider.DimensionMembersPerRequest;
            List<EssbaseMemberInfo> listOfDimensionLeafNodes = new List<EssbaseMemberInfo>();
            Dictionary<int, List<EssbaseMemberInfo>> listOfDimensionMembers = new Dictionary<int, List<EssbaseMemberInfo>>();

            // Only the first hierarchy's levels are read. Members of other hierarchies in the
            // dimension are never loaded here.
            IReadOnlyList<IEssbaseLevel> firstHierarchyLevels =
                dimension.Hierarchies.First().Levels;

            for (int i = 0; i < firstHierarchyLevels.Count; i++)
            {
                int startIndex = 0;
                var returnedMembersCount = chunkSize;

                // A page shorter than the chunk size marks the last page of a level. When a level
                // holds an exact multiple of the chunk size, one more request is made and comes
                // back empty, which ends the loop. For example, 1000 members in pages of 500 take
                // three requests: 500, 500, then 0.
                while (returnedMembersCount == chunkSize)
                {
                    var members = firstHierarchyLevels[i].GetMembers(startIndex, chunkSize);
                    var membersInfo = GetEssbaseMembers(members);

                    List<EssbaseMemberInfo> outputMemberList;
                    // Later pages of the same level are appended to the list created for the first
                    // page, so each level keeps one list in fetch order.
                    if (listOfDimensionMembers.TryGetValue(i, out outputMemberList))
                    {
                        outputMemberList.AddRange(membersInfo);
                    }
                    else
                    {
                        listOfDimensionMembers.Add(i, membersInfo);
                    }

                    // The count of the raw page decides whether to continue, not the count of
                    // converted members. The two are equal because the conversion maps each member
                    // one to one.
                    returnedMembersCount = members.Count;
                    startIndex += chunkSize;
                }
            }

            // Levels are copied from the highest index down to index zero. The result therefore
            // lists the members of the last level in the hierarchy's list first and those of the
            // first level last, and each level keeps its page order.
            for (int i = firstHierarchyLevels.Count; i > 0; i--)
            {
                List<EssbaseMemberInfo> outputMemberList;
                if (listOfDimensionMembers.TryGetValue(i - 1, out outputMemberList))
                {
                    listOfDimensionLeafNodes.AddRange(outputMemberList);
                }
            }

            return listOfDimensionLeafNodes;
        }

        /// <summary>
        /// Get Essbase members.
        /// </summary>
        /// <param name="collection">IReadOnlyCollection of Essbase Members.</param>
        /// <returns></returns>
        internal static List<EssbaseMemberInfo> GetEssbaseMembers(IReadOnlyCollection<IEssbaseMember> collection)
        {
            // Each member is projected one to one. Its unique name becomes the display label, the
            // caption becomes the alias, and the depth level and child count are copied.
            return collection.Select(
                m => new EssbaseMemberInfo()
                {
                    DisplayLabel = m.UniqueName,
                    Alias = m.Caption,
                    Level = m.DepthLevel,
                    ChildNodesCount = m.ChildCount
                })
                .ToList();
        }

        /// <summary>
        /// Get Members from XDocument.
        /// </summary>
        /// <param name="membersInfoInXML">The XDocument for which the members have to be returned.</param>
        /// <returns></returns>
        internal static List<EssbaseMemberInfo> GetMembersFlatList(XDocument membersInfoInXML)
        {
            List<EssbaseMemberInfo> memberInfo = new List<EssbaseMemberInfo>();
            if (membersInfoInXML != null && membersInfoInXML.Root != null)
            {
                // Child elements are picked by the start of their serialized text, so element
                // names are compared without namespaces. The trailing space in each prefix means
                // only elements that carry attributes are matched, because a bare element
                // serializes without a space after its name.
                var elementsCollection = membersInfoInXML.Root.Elements().ToList().Where(ele => ele.ToString().StartsWith("<Axes ")).ToList().Elements().ToList().Where(ele => ele.ToString().StartsWith("<Axis ")).ToList();
                XElement axis1 = null;
                bool isAxisFound = false;
                foreach (var element in elementsCollection)
                {
                    var attributesCollection = element.Attributes("name").ToList();
                    if (attributesCollection.Count > 0)
                    {
                        // Only the axis named "Axis1" is read; other axes in the result are
                        // ignored. The search stops at the first match.
                        if (attributesCollection.Any(att => att.Value == "Axis1"))
                        {
                            axis1 = element;
                            isAxisFound = true;
                        }
                    }

                    if (isAxisFound)
                    {
                        break;
                    }
                }

                if (axis1 != null)
                {
                    // The axis must contain a Tuples element with attributes, or First throws.
                    // Each child of that element is treated as one tuple.
                    var tupleElements = axis1.Elements().ToList()
                        .Where(el => el.ToString().StartsWith("<Tuples ")).First().Elements().ToList();
                    foreach (var tupleElement in tupleElements)
                    {
                        // First throws when a tuple has no matching Member element, so the null
                        // check below never skips anything.
                        var memberElement = tupleElement.Elements().ToList()
                            .Where(el => el.ToString().StartsWith("<Member ")).First();
                        if (memberElement != null)
                        {
                            var dLabelElements = memberElement.Elements().ToList().Where(el => el.ToString().StartsWith("<UName ")).ToList();
                            var dLabel = dLabelElements.Count > 0 ? dLabelElements.First().Value : string.Empty;
                            var aliasElements = memberElement.Elements().ToList().Where(el => el.ToString().StartsWith("<Caption ")).ToList();
                            var alias = aliasElements.Count > 0 ? aliasElements.First().Value : string.Empty;
                            var levelElements = memberElement.Elements().ToList().Where(el => el.ToString().StartsWith("<LNum ")).ToList();
                            // A missing level or display-info element gives 0. A non-numeric value
                            // makes int.Parse throw and aborts the whole read. The whole text of
                            // DisplayInfo is parsed as the child count.
                            var level = levelElements.Count > 0 ? int.Parse(levelElements.First().Value) : 0;
                            var childCountElements = memberElement.Elements().ToList().Where(el => el.ToString().StartsWith("<DisplayInfo ")).ToList();
                            var childCount = childCountElements.Count > 0 ? int.Parse(childCountElements.First().Value) : 0;
                            memberInfo.Add(new EssbaseMemberInfo { DisplayLabel = dLabel, Alias = alias, Level = level, ChildNodesCount = childCount });
                        }
                    }
                }
            }

            return memberInfo;
        }

        /// <summary>
        /// Get Mapped Item.
        /// </summary>
        /// <param name="type">The mapping type.</param>
        /// <param name="dataObject">The data object.</param>
        /// <param name="connection">The Generic Data Connection.</param>
        /// <param name="document">The RAT Document.</param>
        /// <param name="mappingService">Mapping Service.</param>
        /// <returns>Custom Member Item.</returns>
        internal static CustomMemberItem GetMappedItem(MappingIdentifierType type, IGenericDataObject dataObject, IGenericDataConnection connection, IRatDocument document, IMappingService mappingService)
        {
            var mappingInfo = mappingService.GetMappedValue(type, dataObject, connection, document);

            // A mapped value is wrapped in square brackets unless it already starts with "[" or
            // ends with "]". An empty or null value is passed through unchanged.
            if (!string.IsNullOrEmpty(mappingInfo.AdaptorValue))
            {
                mappingInfo.AdaptorValue = GetResolvedValue(mappingInfo.AdaptorValue);
            }

            return CustomMemberItem.CreateDataObjectMappingMember(mappingInfo);
        }

        /// <summary>
        /// Finds Essbase member item using it's display label.
        /// </summary>
        /// <param name="labelToLookFor">Label to look for.</param>
        /// <param name="customMembersCollection">Collection of Essbase members.</param>
        /// <returns></returns>
        internal static EssbaseMemberInfo FindByDisplayLabel(string labelToLookFor, IReadOnlyCollection<EssbaseMemberInfo> customMembersCollection)
        {
            if (customMembersCollection == null)
            {
                return null;
            }

            // Labels are compared ordinally and case-insensitively, and the first match in
            // collection order is returned. A null collection returns null instead of throwing.
            return customMembersCollection
                .Where(item => string.Equals(item.DisplayLabel, labelToLookFor, StringComparison.OrdinalIgnoreCase))
                .FirstOrDefault();
        }

        /// <summary>
        /// Check if the mapped entity value is valid.
        /// </summary>
        /// <param name="mappedEntityValue">Mapped entity value.</param>
        /// <param name="dimension">Essbase Dimension object.</param>
        /// <returns></returns>
        internal static bool IsMappedEntityValid(string mappedEntityValue, EssbaseDimension dimension)
        {
            bool isMappedEntityValid = true;
            // A lone "-" counts as no mapping, the same as null or empty. Any other value is valid
            // only if the dimension can find a member with that display name.
            if (mappedEntityValue == "-" || string.IsNullOrEmpty(mappedEntityValue))
            {
                isMappedEntityValid = false;
            }
            else if (dimension.TryFindByDisplayName(mappedEntityValue) == null)
            {
                isMappedEntityValid = false;
            }

            return isMappedEntityValid;
        }

        /// <summary>
        /// Check if the mapped year value is valid.
        /// </summary>
        /// <param name="mappedYearValue">Mapped Year value.</param>
        /// <param name="dimension">Essbase Dimension object.</param>
        /// <returns></returns>
        internal static bool IsMappedYearValid(string mappedYearValue, EssbaseDimension dimension)
        {
            bool isMappedYearValid = true;
            // Applies the same rule as the entity check: "-", null or empty is invalid, and
            // otherwise the year must be a member of the dimension.
            if (mappedYearValue == "-" || string.IsNullOrEmpty(mappedYearValue))
            {
                isMappedYearValid = false;
            }
            else if (dimension.TryFindByDisplayName(mappedYearValue) == null)
            {
                isMappedYearValid = false;
            }

            return isMappedYearValid;
        }

        /// <summary>
        /// Check if the mapped Period value is valid.
        /// </summary>
        /// <param name="mappedPeriodValue">Mapped Period Value.</param>
        /// <param name="dimension">Essbase Dimension object.</param>
        /// <returns></returns>
        internal static bool IsMappedPeriodValid(string mappedPeriodValue, EssbaseDimension dimension)
        {
            bool isMappedPeriodValid = true;
            // Applies the same rule as the entity check: "-", null or empty is invalid, and
            // otherwise the period must be a member of the dimension.
            if (mappedPeriodValue == "-" || string.IsNullOrEmpty(mappedPeriodValue))
            {
                isMappedPeriodValid = false;
            }
            else if (dimension.TryFindByDisplayName(mappedPeriodValue) == null)
            {
                isMappedPeriodValid = false;
            }

            return isMappedPeriodValid;
        }

        /// <summary>
        /// Check if the mapped Value is valid.
        /// </summary>
        /// <param name="mappedValueValue">Mapped Value value.</param>
        /// <param name="dimension">Essbase Dimension object.</param>
        /// <returns></returns>
        internal static bool IsMappedValueValid(string mappedValueValue, EssbaseDimension dimension)
        {
            bool isMappedValueValid = true;
            // Applies the same rule as the entity check: "-", null or empty is invalid, and
            // otherwise the value must be a member of the dimension.
            if (mappedValueValue == "-" || string.IsNullOrEmpty(mappedValueValue))
            {
                isMappedValueValid = false;
            }
            else if (dimension.TryFindByDisplayName(mappedValueValue) == null)
            {
                isMappedValueValid = false;
            }

            return isMappedValueValid;
        }

        /// <summary>
        /// Returns collection of all possible labels from the path.
        /// </summary>
        /// <param name="path">The path to get labels from.</param>
        /// <returns>IList with all possible labels.</returns>
        public static IReadOnlyList<string> GetLabelsFromPath(string path)
        {
            // A blank path yields the shared empty list, which callers read as "no member".
            // Otherwise the result comes from a plain split, so "A~~B" gives three labels, the
            // middle one empty. For example, "IS~Revenue" gives ["IS", "Revenue"].
            if (string.IsNullOrWhiteSpace(path))
            {
                return NoLabels;
            }

            return path.Split(PathSeparator);
        }

        /// <summary>
        /// Select first member from the hierarchical collection of members.
        /// </summary>
        /// <param name="hierarchy">Hierarchy of members.</param>
        /// <returns></returns>
        internal static CustomMemberItem SelectFirstMemberFromHierarchy(IReadOnlyCollection<CustomMemberItem> hierarchy)
        {
            CustomMemberItem firstMemberItem = null;
            if (hierarchy != null && hierarchy.Count > 0)
            {
                firstMemberItem = hierarchy.First();
            }

            return firstMemberItem;
        }

        /// <summary>
        /// Gets connection timed out value.
        /// </summary>
        /// <returns></returns>
        internal static int GetConnectionTimedOutValue()
        {
            // The connection timeout is fixed here and does not come from configuration.
            return 300;
        }

        /// <summary>
        /// Gets the config key for path.
        /// </summary>
        /// <param name="dimUniqName">The dim path.</param>
        /// <param name="dimensionMappings">The dimension mappings.</param>
        /// <returns></returns>
        internal static string GetConfigKeyForPath(string dimUniqName, DimensionMappings dimensionMappings)
        {
            // An unmapped dimension gives an empty key, and callers then find no configuration
            // entry under it. A mapped key "Year" becomes "Year_Path".
            string dimensionMapping = dimensionMappings.GetConfigKey(dimUniqName);
            if (string.IsNullOrEmpty(dimensionMapping))
            {
                return string.Empty;
            }

            return dimensionMapping + "_Path";
        }

        /// <summary>
        /// Gets the config key for label.
        /// </summary>
        /// <param name="dimUniqName">Name of the dim.</param>
        /// <param name="dimensionMappings">The dimension mappings.</param>
        /// <returns></returns>
        internal static string GetConfigKeyForLabel(string dimUniqName, DimensionMappings dimensionMappings)
        {
            // An unmapped dimension gives an empty key. A mapped key "Year" becomes "Year_Label".
            string dimensionMapping = dimensionMappings.GetConfigKey(dimUniqName);
            if (string.IsNullOrEmpty(dimensionMapping))
            {
                return string.Empty;
            }

            return dimensionMapping + "_Label";
        }

        /// <summary>
        /// Find the member from the path in the hierarchy.
        /// </summary>
        /// <param name="dimension">Essbase Dimension.</param>
        /// <param name="path">Hierarchical path of member item.</param>
        /// <returns></returns>
        internal static CustomMemberItem FindMemberFromHierarchy(EssbaseDimension dimension, string path)
        {
            var idsCollection = GetLabelsFromPath(path);

            // A single label is searched anywhere in the tree. A longer path is first followed
            // from the root; if that fails, the search falls back to the last two labels and then
            // to the member's own ancestry.
            switch (idsCollection.Count)
            {
                case 0:
                    return null;

                case 1:
                    return FindMemberFromChildren(dimension.CustomMembers, parentId: idsCollection.Single());

                default:
                    return TryFindUpToDown(dimension.CustomMembers, idsCollection) ??
                           TryFindDownToUp(dimension.CustomMembers, idsCollection, dimension);
            }
        }

        private static CustomMemberItem TryFindDownToUp(CustomMemberItemCache dimMembers, IReadOnlyList<string> idsCollection, EssbaseDimension dimension)
        {
            // The path is known to hold at least two labels here, so the last two are the parent
            // and the member.
            string memberParentId = idsCollection[idsCollection.Count - 2];
            string memberId = idsCollection[idsCollection.Count - 1];

            CustomMemberItem parentCustomDimMemberItem = FindMemberFromChildren(dimMembers, memberParentId);
            CustomMemberItem customMemberItem = null;
            if (parentCustomDimMemberItem != null)
            {
                customMemberItem = FindMemberFromChildren(parentCustomDimMemberItem.Children, memberId);
            }

            if (customMemberItem == null)
            {
                // When the parent named in the path is not found, the member's real ancestry is
                // rebuilt from the dimension and searched again. If the member is unknown, the
                // empty path ends the search with null.
                string validPath = GetFirstValidPathForItemById(memberId, dimension);

                // If by chance parentId is hidden but memberId is visible, then search has to be done in following manner.
                customMemberItem = FindMemberFromHierarchy(dimension, validPath);
            }

            return customMemberItem;
        }

        internal static string GetFirstValidPathForItemById(string id, IReadOnlyList<CustomMemberItem> flatlistOfMembers)
        {
            // Returns the root-to-member path of the first item with this display label, joined by
            // the path separator. For example, Taxes under Revenue under IS gives
            // "IS~Revenue~Taxes".
            CustomMemberItem foundItem = flatlistOfMembers.FirstOrDefault(item => item.MemberInfo.DisplayLabel == id);
            if (foundItem == null)
            {
                return string.Empty;
            }

            return string.Join(PathSeparatorString, GetDisplayLabels(id, foundItem, flatlistOfMembers));
        }

        private static IEnumerable<string> GetDisplayLabels(string id, CustomMemberItem foundItem, IReadOnlyList<CustomMemberItem> flatlistOfMembers)
        {
            // Ancestors are collected from the member upward, so reversing the whole sequence puts
            // the root first and the member last.
            return foundItem.MemberInfo.DisplayLabel.Yield().Concat(FindParentLabel(id, flatlistOfMembers)).Reverse();
        }

        private static IReadOnlyCollection<string> FindParentLabel(string id, IReadOnlyList<CustomMemberItem> flatListOfMembers)
        {
            CustomMemberItem foundItem = flatListOfMembers.FirstOrDefault(item => item.MemberInfo.DisplayLabel == id);
            if (foundItem == null)
            {
                return CollectionEx.Empty<string>();
            }

            var memberLabels = new List<string>();

            // Each step looks the parent up again by display label in the flat list. With
            // duplicate labels, the first match decides which branch the path follows.
            string parentId = foundItem.Parent == null ? string.Empty : foundItem.Parent.MemberInfo.DisplayLabel;
            if (!string.IsNullOrEmpty(parentId))
            {
                CustomMemberItem parentItem = flatListOfMembers.FirstOrDefault(item => item.MemberInfo.DisplayLabel == parentId);
                if (parentItem != null)
                {
                    memberLabels.Add(parentItem.MemberInfo.DisplayLabel);
                    memberLabels.AddRange(FindParentLabel(parentItem.MemberInfo.DisplayLabel, flatListOfMembers));
                }
            }

            return memberLabels;
        }


       /// <summary>
        /// Finds member item in the hierarchy. Only member item label is known and path might not be specified. Up to down direction for searching will be followed i.e Start with the parent and search for the member item that we are looking for.
        /// </summary>
        /// <param name="dimMembers">Members of the Essbase Dimension.</param>
        /// <param name="path">Hierarchical path of member item.</param>
        /// <returns></returns>
        internal static CustomMemberItem FindMemberFromHierarchy(CustomMemberItemCache dimMembers, string path)
        {
            var idsCollection = GetLabelsFromPath(path);

            switch (idsCollection.Count)
            {
                case 0:
                    return null;

                case 1:
                    return FindMemberFromChildren(dimMembers, parentId: idsCollection.Single());

                default:
                    return TryFindUpToDown(dimMembers, idsCollection) ??
                           TryFindDownToUp(dimMembers, idsCollection);
            }
        }

        /// <summary>
        /// Each label must be a direct child of the previous match, starting at the top-level
        /// members. The walk returns null at the first label that is missing.
        /// </summary>
        private static CustomMemberItem TryFindUpToDown(CustomMemberItemCache dimMembers, IReadOnlyList<string> idsCollection)
        {
            CustomMemberItemCache items = dimMembers;
            CustomMemberItem foundItem = null;
            foreach (var id in idsCollection)
            {
                foundItem = items.TryGetByDisplayLabel(id);
                if (foundItem == null)
                {
                    break;
                }

                items = foundItem.Children;
            }

            return foundItem;
        }

        private static CustomMemberItem TryFindDownToUp(CustomMemberItemCache dimMembers, IReadOnlyList<string> idsCollection)
        {
            string memberParentId = idsCollection[idsCollection.Count - 2];
            string memberId = idsCollection[idsCollection.Count - 1];

            CustomMemberItem parentCustomDimMemberItem = FindMemberFromChildren(dimMembers, memberParentId);
            CustomMemberItem customMemberItem = null;
            if (parentCustomDimMemberItem != null)
            {
                customMemberItem = FindMemberFromChildren(parentCustomDimMemberItem.Children, memberId);
            }

            if (customMemberItem == null)
            {
                // The whole tree is flattened depth-first, parents before their children, so that
                // the first match by label follows tree order.
                var flatListOfMembers = GetFlatListOfMembers(dimMembers);
                string validPath = GetFirstValidPathForItemById(memberId, flatListOfMembers);

                // If by chance parentId is hidden but memberId is visible, then search has to be done in following manner.
                customMemberItem = FindMemberFromHierarchy(dimMembers, validPath);
            }

            return customMemberItem;
        }

        private static IReadOnlyList<CustomMemberItem> GetFlatListOfMembers(IReadOnlyList<CustomMemberItem> hierarchy)
        {
            var memberInfoList = new List<CustomMemberItem>();

            for (int i = 0; i < hierarchy.Count; i++)
            {
                var member = hierarchy[i];
                memberInfoList.Add(member);
                memberInfoList.AddRange(GetFlatListOfMembers(member.Children));
            }

            return memberInfoList;
        }

        internal static string GetFirstValidPathForItemById(string id, EssbaseDimension dimension)
        {
            // Uses the dimension's own lookup by display name, rather than a flat list, to find
            // the member and each ancestor.
            CustomMemberItem foundItem = dimension.TryFindByDisplayName(id);
            if (foundItem == null)
            {
                return string.Empty;
            }

            return string.Join(PathSeparatorString, GetDisplayLabels(id, foundItem, dimension));
        }

        private static IEnumerable<string> GetDisplayLabels(string id, CustomMemberItem foundItem, EssbaseDimension dimension)
        {
            return foundItem.MemberInfo.DisplayLabel.Yield().Concat(FindParentLabel(id, dimension)).Reverse();
        }

        private static IReadOnlyCollection<string> FindParentLabel(string id, EssbaseDimension dimension)
        {
            CustomMemberItem foundItem = dimension.TryFindByDisplayName(id);
            if (foundItem == null)
            {
                return CollectionEx.Empty<string>();
            }

            var memberLabels = new List<string>();

            string parentId = foundItem.Parent == null ? string.Empty : foundItem.Parent.MemberInfo.DisplayLabel;
            if (!string.IsNullOrEmpty(parentId))
            {
                CustomMemberItem parentItem = dimension.TryFindByDisplayName(parentId);
                if (parentItem != null)
                {
                    memberLabels.Add(parentItem.MemberInfo.DisplayLabel);
                    memberLabels.AddRange(FindParentLabel(parentItem.MemberInfo.DisplayLabel, dimension));
                }
            }

            return memberLabels;
        }

        /// <summary>
        /// Find the member item in the children collection corresponding to the parent member.
        /// </summary>
        /// <param name="items">Parent member.</param>
        /// <param name="parentId">Member item identifier.</param>
        /// <returns></returns>
        private static CustomMemberItem FindMemberFromChildren(CustomMemberItemCache items, string parentId)
        {
            // A null label is searched as an empty string. The member's own collection is checked
            // first, and then each child subtree depth-first, so a shallower match wins only
            // within the same branch.
            string idToFind = string.IsNullOrEmpty(parentId) ? string.Empty : parentId;
            CustomMemberItem foundItem = items.TryGetByDisplayLabel(idToFind);
            if (foundItem != null)
            {
                return foundItem;
            }

            for (int i = 0; i < items.Count; i++)
            {
                foundItem = FindMemberFromChildren(items[i].Children, parentId);
                if (foundItem != null)
                {
                    return foundItem;
                }
            }

            return null;
        }

        /// <summary>
        /// Get Memeber name from a complete path.
        /// </summary>
        /// <param name="path">Member path.</param>
        /// <returns>Member name.</returns>
        public static string GetMemberNameFromPath(string path)
        {
            // The text after the last separator is returned, or the whole string when there is no
            // separator. A null path throws.
            int lastIndex = path.LastIndexOf(PathSeparator);

            if (lastIndex != -1)
            {
                return path.Substring(lastIndex + 1, path.Length - lastIndex - 1);
            }

            return path;
        }

        /// <summary>
        /// Get the mdx query as per the selected dimension member and its parents in hierarchy.
        /// </summary>
        /// <param name="memberPath">Complere path of a member in hierarchy.</param>
        /// <returns>Metadata for the complete path.</returns>
        internal static string GetQueryBasedPath(string memberPath)
        {
            if (string.IsNullOrEmpty(memberPath))
            {
                return string.Empty;
            }

            // For example, "[IS]~[Revenue]" becomes "[IS].[Revenue]", the member path form used in
            // queries.
            return memberPath.Replace(PathSeparator, '.');
        }

        /// <summary>
        /// Get Last level member name for the static member configured in the data object.
        /// </summary>
        /// <param name="memberNameORPath">Member path.</param>
        /// <returns>Member name.</returns>
        internal static string GetLabelFromPathForStaticMember(string memberNameORPath)
        {
            string memberName = string.Empty;

            if (!string.IsNullOrEmpty(memberNameORPath))
            {
                // Regex.Split is safe with this separator because "~" is not a regex
                // metacharacter. The last segment is then bracketed unless it is already
                // bracketed.
                memberName = GetResolvedValue(Regex.Split(memberNameORPath, PathSeparatorString).ToList().Last());
            }

            return memberName;
        }

        /// <summary>
        /// Get resolved value of the path.
        /// </summary>
        /// <param name="value">Current path.</param>
        /// <returns>Resolved value of the path.</returns>
        internal static string GetResolvedValue(string value)
        {
            // A value counts as already bracketed if either end has a bracket, so "[A" and "A]"
            // are both returned as they are. A null value throws.
            if (value.StartsWith("[") || value.EndsWith("]"))
            {
                return value;
            }

            return $"[{value}]";
        }

        /// <summary>
        /// Gets the member from the data object which will later be used as an member item corresponding to the level on which configured member has to be moved to.
        /// Example:
        /// Table 1
        /// <![CDATA[
        /// +---------+-------------------------------------------------+------+                                                               
        /// | Section | Hierarchy                                       | Year |
        /// +---------+-------------------------------------------------+------+
        /// | Section | IS, Revenue, TaxFee, Taxes, TotalTaxes, Taxes[] | FY15 |
        /// | Marker  | IS, Revenue, TaxFee, Taxes, TotalTaxes, Taxes[] | FY15 |
        /// | Data    | IS, Revenue, TaxFee, Taxes, TotalTaxes, Taxes[] | FY16 |
        /// | Data    | IS, Revenue, TaxFee, Taxes, TotalTaxes, Taxes[] | FY17 |
        /// +---------+-------------------------------------------------+------+
        /// ]]>
        /// For dimension Years, Configuration contains Year_Path_Label corresponding to Year.
        /// Year_Path_Label will have value Section which will indicate that you would like to move Section member of the year dimension to the level which is configured in the mapping grid.
        /// </summary>
        /// <param name="document">The RAT document.</param>
        /// <param name="dataObj">The data object.</param>
        /// <param name="mappingService">Mapping Service instance.</param>
        /// <param name="dim">Essbase Dimension object.</param>
        /// <param name="dimensionMappings">Dimension Mappings object.</param>
        /// <param name="connection">Generic Data Connection.</param>
        /// <returns>Custom Member Item.</returns>
        internal static CustomMemberItem GetMemberFromDataObjectConfig(IRatDocument document, IGenericDataObject dataObj, IMappingService mappingService, EssbaseDimension dim, DimensionMappings dimensionMappings, IGenericDataConnection connection)
        {
            CustomMemberItem member = null;
            string memberParentPath = EssbaseHelper.GetConfigKeyForPath(dim.CustomDimension.Dimension.UniqueName, dimensionMappings);
            string memberLabel = EssbaseHelper.GetConfigKeyForLabel(dim.CustomDimension.Dimension.UniqueName, dimensionMappings);

            // A configuration key that is missing or empty is treated the same as an absent one.
            var memberParentPathLabelObj = dataObj.Configuration.ContainsKey(memberParentPath) ? dataObj.Configuration[memberParentPath] : string.Empty;
            var memberParentLabelObj = dataObj.Configuration.ContainsKey(memberLabel) ? dataObj.Configuration[memberLabel] : string.Empty;

            bool memberParentPathConfigurationFound = !string.IsNullOrEmpty(memberParentPathLabelObj);
            if (memberParentPathConfigurationFound)
            {
                // When the path matches no member but a label is configured, a placeholder member
                // is built from the label. Its level of -1 marks that it was not found in the
                // cube.
                member = EssbaseHelper.FindMemberFromHierarchy(dim, memberParentPathLabelObj);

                bool isMemberNotFoundForThePathAndLabelIsPresent = member == null && !string.IsNullOrEmpty(memberParentLabelObj);
                if (isMemberNotFoundForThePathAndLabelIsPresent)
                {
                    member = new CustomMemberItem()
                    {
                        MemberInfo = new EssbaseMemberInfo() { DisplayLabel = memberParentLabelObj, Alias = memberParentLabelObj, Level = -1 }
                    };
                }
            }
            else
            {
                // Without a path configuration, the member comes from the mapping service for the
                // dimension's type. A dimension with no type yields null.
                MappingIdentifierType? dimType = dim.DimensionType;
                if (dimType.HasValue)
                {
                    return GetMappedItem(dimType.Value, dataObj, connection, document, mappingService);
                }
            }

            return member;
        }
    }
}
