/*
 * Turns a flat list of members into a tree, fills in each node's path, and builds a
 * case-insensitive index of nodes by resolved display name. Members are grouped by level in
 * ascending order; level 0 become roots. Each deeper level's members are handed out in order to
 * the previous level's parents, filling each parent up to its ChildNodesCount before moving to the
 * next. The result is correct only when members within a level appear in the same order as their
 * parents. Paths and the index are built only after the whole tree exists, by depth-first
 * recursion from the roots.
 */
using Essbase.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Essbase.Services
{
    /// <summary>
    /// Build hierarchy from list EssbaseMemberInfo
    /// </summary>
    public sealed class HierarchyGenerator
    {
        /// <summary>
        /// Create hierarchy where all sub items in the tree are sorted until the level of the ChildNodesCount element in the list members.
        /// Children in the same level are not sorted. 
        /// Returned IReadOnlyCollection are the list of the first element in the hierarchy.  
        /// <param name="members">
        /// MemberInfoList sorted by level 
        /// </param>
        /// <param name="doesAllowDuplicateMemberNames">Allow duplicate member name</param>
        /// </summary>
        public static (IReadOnlyCollection<CustomMemberItem>, IReadOnlyDictionary<string, IList<CustomMemberItem>>) Generate(IReadOnlyList<EssbaseMemberInfo> members, bool doesAllowDuplicateMemberNames)
        {
            // parents holds, in creation order, the members of the previously processed level that
            // expect children.
            var topMembers = new List<CustomMemberItem>();
            var parents = new List<CustomMemberItem>();
            // GroupBy keeps the input order within each group, and OrderBy makes levels run upward
            // however the input is ordered.
            foreach (var membersInSameLevel in members.GroupBy(mem => mem.Level).OrderBy(g => g.Key))
            {
                var parentsInNextLevel = new List<CustomMemberItem>(membersInSameLevel.Count());
                // If no level 0 exists, parents is empty for the first group, the break below
                // fires at once, and that level is left out of the tree.
                if (membersInSameLevel.Key == 0)
                {
                    foreach (var memberInfo in membersInSameLevel)
                    {
                        var item = new CustomMemberItem { MemberInfo = memberInfo, Parent = null };
                        topMembers.Add(item);
                        // Only members with a nonzero ChildNodesCount become candidate parents, so
                        // leaves never receive children.
                        if (item.MemberInfo.ChildNodesCount != 0) parentsInNextLevel.Add(item);
                    }
                    parents = parentsInNextLevel;
                    continue;
                }

                var parent = (CustomMemberItem)null;
                var index = -1;
                foreach (var memberInfo in membersInSameLevel)
                {
                    // Trace: parents A (2 children) and B (1 child) with level members x, y, z
                    // gives x and y to A; A is then full, so z goes to B.
                    if (parent == null || parent.Children.Count == parent.MemberInfo.ChildNodesCount)
                    {
                        index++;
                        // When all parents are full, the remaining members of this level are not
                        // added to the tree.
                        if (index == parents.Count) break;
                        parent = parents[index];
                    }

                    var item = new CustomMemberItem { MemberInfo = memberInfo, Parent = parent };
                    parent.Children.Add(item);
                    if (item.MemberInfo.ChildNodesCount != 0) parentsInNextLevel.Add(item);
                }
                // Only the level just processed supplies parents, so if a level number is skipped,
                // members attach to the nearest lower level present.
                parents = parentsInNextLevel;
            }
            // Paths are set only after the tree is complete, because each child's path is built
            // from its parent's.
            CalculatePaths(topMembers);
            return (topMembers, GetIndexedMembers(topMembers, doesAllowDuplicateMemberNames));
        }

        private static void CalculatePaths(IEnumerable<CustomMemberItem> topMembers)
        {
            foreach (var topMember in topMembers)
            {
                topMember.Path = topMember.MemberInfo.DisplayLabel;
                SetPathInChildren(topMember);
            }
        }

        private static void SetPathInChildren(CustomMemberItem item)
        {
            var parentPath = item.Path;
            foreach (var child in item.Children)
            {
                // For example, root "Year" with child "Q1" gives "Year" + PathSeparator + "Q1".
                child.Path = $"{parentPath}{EssbaseHelper.PathSeparator}{child.MemberInfo.DisplayLabel}";
                SetPathInChildren(child);
            }
        }

        private static IReadOnlyDictionary<string, IList<CustomMemberItem>> GetIndexedMembers(IEnumerable<CustomMemberItem> topMembers, bool doesAllowDuplicateMemberNames)
        {
            // Keys compare case-insensitively under the invariant culture, so "Jan" and "JAN"
            // share one entry.
            var indexedMembers = new Dictionary<string, IList<CustomMemberItem>>(StringComparer.InvariantCultureIgnoreCase);
            AddIndexedMembers(indexedMembers, topMembers, doesAllowDuplicateMemberNames);
            return indexedMembers;
        }

        private static void AddIndexedMembers(IDictionary<string, IList<CustomMemberItem>> indexedMembers, IEnumerable<CustomMemberItem> items, bool doesAllowDuplicateMemberNames)
        {
            foreach (var item in items)
            {
                var resolvedDisplayName = EssbaseHelper.GetResolvedValue(item.MemberInfo.DisplayLabel);

                // Without duplicate support, the first item met in depth-first preorder keeps the
                // name and later items are not indexed, though their children still are.
                if (indexedMembers.TryGetValue(resolvedDisplayName, out _))
                {
                    if (doesAllowDuplicateMemberNames)
                    {
                        indexedMembers[resolvedDisplayName].Add(item);
                    }
                }
                else
                {
                    indexedMembers.Add(resolvedDisplayName, new List<CustomMemberItem> { item });
                }


                // Recursing after the item itself means a parent is always indexed ahead of its
                // descendants.
                AddIndexedMembers(indexedMembers, item.Children, doesAllowDuplicateMemberNames);
            }
        }

    }
}
