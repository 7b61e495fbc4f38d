namespace Services.Presentation.Contracts
{
    /// <summary>
    /// Chooses which bookmark attribute drives the highlighting colour.
    /// </summary>
    public enum BookmarkHighlightingMode
    {
        PeriodAndTags,
        AccountingBalance,
        AdaptorType,
        // Another version's member, which 032's GenerateReviewReportCommand names.
        DisplayOnly
    }
}
