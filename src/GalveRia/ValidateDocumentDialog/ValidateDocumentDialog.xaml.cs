/*
 * Selects what the validate document dialog checks: XBRL, inline XBRL or a review report.
 */
namespace GalveRia.ValidateDocumentDialog
{
    public enum ValidateDocumentDialogMode
    {
        Xbrl,
        InlineXbrl,
        ReviewReport
    }
}
