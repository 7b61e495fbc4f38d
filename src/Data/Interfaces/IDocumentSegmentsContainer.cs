/*
 * Holds the segments repository and the segment that is current.
 */
using Data.DocumentSegments;

namespace Data.Interfaces
{
    public interface IDocumentSegmentsContainer
    {
        IDocumentSegmentsRepository DocumentSegments { get; }

        IRaSegmentContent CurrentSegment { get; set; }
    }
}
