/*
 * Domain event carrying no data; its type alone is the signal.
 */
using Common.Events;

namespace FixedFormatTables.Contracts
{
    public sealed class MigrateInitializedTablesRequestedEvent : IDomainEvent
    {
    }
}
