/*
 * Bundles the item to move and its destination container into one read-only command argument. Both
 * are checked for null at construction, so handlers can read either property without a null check.
 */
using EnsureThat;

namespace DocumentSegments.ViewModels.CommandPayloads
{
    internal sealed class MoveSegmentItemCommandPayload
    {
        public MoveSegmentItemCommandPayload(IRaSegmentItemViewModel segmentItem, IRaSegmentItemContainerViewModel newParent)
        {
            Ensure.That(segmentItem, nameof(segmentItem)).IsNotNull();
            Ensure.That(newParent, nameof(newParent)).IsNotNull();

            SegmentItem = segmentItem;
            NewParent = newParent;
        }

        public IRaSegmentItemViewModel SegmentItem { get; }
        public IRaSegmentItemContainerViewModel NewParent { get; }
    }
}
