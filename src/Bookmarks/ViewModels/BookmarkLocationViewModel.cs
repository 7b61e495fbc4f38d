/*
 * Holds a bookmark's location as a segment position and a bookmark position, and orders locations
 * by segment first and by bookmark position only when the segments are equal.
 */
namespace Bookmarks.ViewModels
{
    using System;
    using EnsureThat;

    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Microsoft.StyleCop.CSharp.MaintainabilityRules",
        "SA1402:FileMayOnlyContainASingleClass",
        Justification = "This is a view model.")]
    internal sealed class BookmarkLocationViewModel : IComparable
    {
        #region Constructors and Destructors

        public BookmarkLocationViewModel(int segmentPosition, int bookmarkPosition)
        {
            this.SegmentPosition = segmentPosition;
            this.BookmarkPosition = bookmarkPosition;
        }

        #endregion

        #region Public Properties

        public int SegmentPosition { get; }

        public int BookmarkPosition { get; }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Throws for null through EnsureThat and throws ArgumentException for any other type.
        /// Otherwise it compares segments and falls back to bookmark positions only on a tie. For
        /// example, (2,5) against (2,9) gives a negative result, while (3,0) against (2,9) gives a
        /// positive one.
        /// </summary>
        public int CompareTo(object other)
        {
            Ensure.That(other).IsNotNull();

            if (!(other is BookmarkLocationViewModel otherBookmarkLocationViewModel))
            {
                throw new ArgumentException();
            }

            var compareSegment = this.SegmentPosition.CompareTo(otherBookmarkLocationViewModel.SegmentPosition);

            return (compareSegment == 0)
                ? this.BookmarkPosition.CompareTo(otherBookmarkLocationViewModel.BookmarkPosition)
                : compareSegment;
        }

        #endregion
    }
}
