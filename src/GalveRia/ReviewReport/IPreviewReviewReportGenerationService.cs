/*
 * Generates a preview review report for a document, given a bookmark highlighting mode and whether
 * to show XBRL element names.
 */
using Data;
using Services.Presentation.Contracts;

namespace GalveRia.ReviewReport
{
    public interface IPreviewReviewReportGenerationService
    {
        void GeneratePreviewReviewReport(IRatDocument document, BookmarkHighlightingMode bookmarkHighlightingMode, bool showXbrlElementNames);
    }
}
