/*
 * Immutable domain event that carries one SetFocusTo value, exposed as FocusTarget.
 */
using Common.Enums;

namespace Common.Events
{
    public sealed class FocusChangeRequestedEvent : IDomainEvent
    {
        public FocusChangeRequestedEvent(SetFocusTo focusTarget)
        {
            this.FocusTarget = focusTarget;
        }

        public SetFocusTo FocusTarget { get; }
    }
}
