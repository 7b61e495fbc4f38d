/*
 * Holds one reference's id, names, type, hidden flag, location and segment id as read-only values
 * fixed at construction. The constructor rejects an empty id or segment id, a null, empty or
 * whitespace-only name, original name or full name, and a null location. The referenceType and
 * isHidden arguments are taken unchecked.
 */
using System;
using EnsureThat;
using Bookmarks.Contracts;

namespace Bookmarks.ViewModels
{
    internal class ReferenceViewModel
    {
        public ReferenceViewModel(Guid id, string name, string originalName, string fullName,
            ReferenceType referenceType, bool isHidden, BookmarkLocationViewModel location, Guid segmentId)
        {
            Ensure.Guid.IsNotEmpty(id, nameof(id));
            Ensure.String.IsNotNullOrWhiteSpace(name, nameof(name));
            Ensure.String.IsNotNullOrWhiteSpace(originalName, nameof(originalName));
            Ensure.String.IsNotNullOrWhiteSpace(fullName, nameof(fullName));
            Ensure.That(location, nameof(location)).IsNotNull();
            Ensure.Guid.IsNotEmpty(segmentId, nameof(segmentId));

            // Values are assigned only after every check passes, so a failed check throws before
            // any property is set.
            Id = id;
            Name = name;
            OriginalName = originalName;
            FullName = fullName;
            ReferenceType = referenceType;
            IsHidden = isHidden;
            Location = location;
            SegmentId = segmentId;
        }

        public Guid Id { get; }

        public string Name { get; }

        public string OriginalName { get; }

        public string FullName { get; }
        internal ReferenceType ReferenceType { get; }

        public bool IsHidden { get; }

        public BookmarkLocationViewModel Location { get; }

        public Guid SegmentId { get; }
    }
}
