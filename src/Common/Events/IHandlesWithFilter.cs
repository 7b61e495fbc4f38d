/*
 * Adds CanHandle, a per-event predicate, to a domain event handler.
 */
namespace Common.Events
{
    public interface IHandlesWithFilter<in T> : IHandles<T> where T : IDomainEvent
    {
        bool CanHandle(T @event);
    }
}
