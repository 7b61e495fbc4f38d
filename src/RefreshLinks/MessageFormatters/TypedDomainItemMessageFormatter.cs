/*
 * Gives MessageFormatterBase its six added, updated and removed texts, passed and failed, for
 * typed domain items; the values come from the Resources entries named TypedDomainMember, so
 * editing those strings changes what this formatter shows.
 */
using RefreshLinks.Properties;

namespace RefreshLinks.MessageFormatters
{
    internal sealed class TypedDomainItemMessageFormatter : MessageFormatterBase
    {
        protected override string AddedPassedMessage { get; } = Resources.TypedDomainMemberAddedPassedMessage;
        protected override string UpdatedPassedMessage { get; } = Resources.TypedDomainMemberUpdatedPassedMessage;
        protected override string RemovedPassedMessage { get; } = Resources.TypedDomainMemberRemovedPassedMessage;
        protected override string AddedFailedMessage { get; } = Resources.TypedDomainMemberAddedFailedMessage;
        protected override string UpdatedFailedMessage { get; } = Resources.TypedDomainMemberUpdatedFailedMessage;
        protected override string RemovedFailedMessage { get; } = Resources.TypedDomainMemberRemovedFailedMessage;
    }
}
