namespace Common.Events
{
    /// <summary>
    /// Handler that DomainEvents runs on the UI dispatcher.
    /// </summary>
    public interface IHandlesOnUIContext<in T> where T : IDomainEvent
    {
        void Handle(T @event);
    }
}
