/*
 * Domain event with no payload, so only its type is meaningful.
 */
using Common.Events;

namespace FixedFormatTables.Contracts
{
    public sealed class TableMigrationFinishedEvent : IDomainEvent { }
}
