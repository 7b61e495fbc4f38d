/*
 * Settable implementation of IReference with no logic. GetAllReferencesQueryHandler fills it with
 * object-initializer syntax, one instance per bookmark.
 */
using System;
using Bookmarks.Contracts;

namespace Bookmarks.Models
{
    internal sealed class Reference : IReference
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string OriginalName { get; set; }

        public ReferenceType Type { get; set; }

        public bool IsHidden { get; set; }

        /// <summary>
        /// Zero-based index among its segment's bookmarks after layout ordering, restarting at zero
        /// in each segment.
        /// </summary>
        public int BookmarkPosition { get; set; }

        public int SegmentPosition { get; set; }

        public string SegmentName { get; set; }

        public Guid SegmentId { get; set; }
    }
}
