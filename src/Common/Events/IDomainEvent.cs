namespace Common.Events
{
    /// <summary>
    /// Marks a class as an event that DomainEvents.Raise hands to its handlers.
    /// </summary>
    public interface IDomainEvent
    {
    }
}
