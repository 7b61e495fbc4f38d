using System;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;

namespace Data.DocumentSegments
{
    /// <summary>
    /// The root of the segment tree of a document. Its items are listed in tree order: each item
    /// before its children, siblings by their Order.
    /// </summary>
    public sealed class RaSegmentHierarchyRoot : IRaSegmentHierarchyRoot
    {
        public RaSegmentHierarchyRoot(Guid id)
        {
            Id = id;
        }

        public Guid Id { get; }

        public DateTime? TimeStamp { get; set; }

        public string Name { get; set; }

        public int Order { get; set; }

        public ICollection<IRaSegmentItem> Children { get; } = new List<IRaSegmentItem>();

        /// <summary>
        /// The folders that hold the item, nearest first; empty when no item has the id.
        /// </summary>
        public IReadOnlyCollection<IRaSegmentFolder> GetAncestorFolders(Guid segmentId)
        {
            var folders = new List<IRaSegmentFolder>();
            var parent = GetSegmentItems().FirstOrDefault(item => item.Id == segmentId)?.Parent;

            while (parent is IRaSegmentFolder folder)
            {
                folders.Add(folder);
                parent = folder.Parent;
            }

            return folders;
        }

        public IReadOnlyCollection<IRaSegmentItem> GetSegments()
        {
            return GetSegmentItems().OfType<IRaSegment>().ToReadOnly<IRaSegmentItem>();
        }

        public IReadOnlyCollection<IRaSegmentItem> GetSegmentItems()
        {
            return GetSegmentItems(this).ToReadOnly();
        }

        private static IEnumerable<IRaSegmentItem> GetSegmentItems(IRaSegmentItemContainer container)
        {
            foreach (var item in container.Children.OrderBy(child => child.Order))
            {
                yield return item;

                if (item is IRaSegmentItemContainer folder)
                {
                    foreach (var child in GetSegmentItems(folder))
                    {
                        yield return child;
                    }
                }
            }
        }
    }
}
