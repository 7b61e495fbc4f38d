/*
 * Identifies an orphaned tag anchor by its id together with a segment full name; the constructor
 * rejects null, empty or whitespace values for either.
 */
using Data.DocumentSegments;
using EnsureThat;

namespace DocumentSegments.Services.Models
{
  public sealed class OrphanedTagAnchorContext
  {
    public OrphanedTagAnchorContext(string tagAnchorId, string segmentFullName)
    {
      Ensure.That(tagAnchorId, nameof(tagAnchorId)).IsNotNullOrWhiteSpace();
      Ensure.That(segmentFullName, nameof(segmentFullName)).IsNotNullOrWhiteSpace();

      TagAnchorId = tagAnchorId;
      SegmentFullName = segmentFullName;
    }

    public string TagAnchorId  { get; }

    public string SegmentFullName { get; }
  }
}
