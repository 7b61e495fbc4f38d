/*
 * Names the three ways bookmarks can be highlighted.
 */
namespace Services.Presentation.Contracts
{
    public enum BookmarkHighlightingMode
    {
        PeriodAndTags,
        AccountingBalance,
        AdaptorType
    }
}
