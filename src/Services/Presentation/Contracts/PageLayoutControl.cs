/*
 * Immutable set of four flags. One says whether the page layout may change at all; the other three
 * say whether size, margins and orientation may each change.
 */
namespace Services.Presentation.Contracts
{
    public sealed class PageLayoutControl
    {
        public PageLayoutControl(
            bool isChangeAllowed,
            bool isSizeChangeAllowed,
            bool isMarginsChangeAllowed,
            bool isOrientationChangeAllowed)
        {
            // The flags are independent of one another. Nothing here turns the three specific
            // flags off when IsChangeAllowed is false, so callers must combine them.
            IsChangeAllowed = isChangeAllowed;
            IsSizeChangeAllowed = isSizeChangeAllowed;
            IsMarginsChangeAllowed = isMarginsChangeAllowed;
            IsOrientationChangeAllowed = isOrientationChangeAllowed;
        }

        public bool IsChangeAllowed { get; }

        public bool IsSizeChangeAllowed { get; }

        public bool IsMarginsChangeAllowed { get; }

        public bool IsOrientationChangeAllowed { get; }
    }
}
