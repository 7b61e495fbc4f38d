/*
 * Immutable data for one tag row shown against a segment item: its id, display name and XBRL type.
 * Each value must be non-blank, or EnsureThat throws in the constructor.
 */
using EnsureThat;

namespace DocumentSegments.ViewModels
{
    internal sealed class SegmentItemTagViewModel
    {
        public SegmentItemTagViewModel(string id, string fullName, string xbrlType)
        {
            Ensure.That(id, "id").IsNotNullOrWhiteSpace();
            Ensure.That(fullName, "fullName").IsNotNullOrWhiteSpace();
            Ensure.That(xbrlType, "xbrlType").IsNotNullOrWhiteSpace();

            Id = id; 
            FullName = fullName;
            XbrlType = xbrlType;
        }

        public string Id { get; }
        public string FullName { get; }
        public string XbrlType { get; }
    }
}
