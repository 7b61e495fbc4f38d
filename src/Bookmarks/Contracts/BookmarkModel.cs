/*
 * Describes one bookmark or note entry; every value is fixed at construction except Location,
 * which callers can change later.
 */
namespace Bookmarks.Contracts
{
    public sealed class BookmarkModel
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
            // Joins the segment and display names, so segment "Intro" with display "Goal" gives
            // "Intro - Goal".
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
