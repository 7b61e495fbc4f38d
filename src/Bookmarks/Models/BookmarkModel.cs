/*
 * Holds one bookmark or other reference target with its display and internal names and its
 * location; only Location can change after construction.
 */
using Bookmarks.Enums;

namespace Bookmarks.Models
{
    internal sealed class BookmarkModel
    {
        public BookmarkModel(
            string displayName,
            string name,
            string segmentName,
            int location,
            bool isVisible,
            ReferenceType referenceType = ReferenceType.Bookmark)
        {
            DisplayName = displayName;
            Name = name;
            // E.g. segment "Body" and display name "Intro" give "Body - Intro".
            FullName = segmentName + " - " + displayName;
            Location = location;
            IsVisible = isVisible;
            ReferenceType = referenceType;
        }

        public string DisplayName { get; }

        public string Name { get; }

        public string FullName { get; }

        public int Location { get; set; }

        public bool IsVisible { get; }

        public ReferenceType ReferenceType { get; }
    }
}
