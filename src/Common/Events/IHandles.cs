/*
 * Handler contract for one domain event type. It is contravariant, so a handler of a base event
 * type also accepts derived events.
 */
namespace Common.Events
{
    public interface IHandles<in T> where T : IDomainEvent
    {
        void Handle(T @event);
    }
}
