/*
 * Supplies the six message texts MessageFormatterBase asks its subclasses for, namely added,
 * updated and removed, each in a passed and a failed form, taking all of them from the segment
 * item entries in the generated Resources class.
 */
using RefreshLinks.Properties;

namespace RefreshLinks.MessageFormatters
{
    internal sealed class SegmentItemMessageFormatter : MessageFormatterBase
    {
        protected override string AddedPassedMessage { get; } = Resources.SegmentItemAddedPassedMessage;
        protected override string UpdatedPassedMessage { get; } = Resources.SegmentItemUpdatedPassedMessage;
        protected override string RemovedPassedMessage { get; } = Resources.SegmentItemRemovedPassedMessage;
        protected override string AddedFailedMessage { get; } = Resources.SegmentItemAddedFailedMessage;
        protected override string UpdatedFailedMessage { get; } = Resources.SegmentItemUpdatedFailedMessage;
        protected override string RemovedFailedMessage { get; } = Resources.SegmentItemRemovedFailedMessage;
    }
}
