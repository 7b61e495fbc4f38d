/*
 * Assembly outcome: success, or every segment was suppressed.
 */
namespace DocumentSegments.Services.Models
{
    public enum AssembledDocumentStatus
    {
        Success,

        AllSegmentsSuppressed
    }
}
