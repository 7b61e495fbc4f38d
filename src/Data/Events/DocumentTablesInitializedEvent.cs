using Common.Events;

namespace Data.Events
{
    /// <summary>
    /// Raised when the tables of the current document have been loaded into the tables editor.
    /// </summary>
    public sealed class DocumentTablesInitializedEvent : IDomainEvent
    {
    }
}
