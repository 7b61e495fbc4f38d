/*
 * Domain event naming the command about to run; through EnsureThat, construction throws if the
 * name is null, empty or whitespace.
 */
using Common.Events;

using EnsureThat;

namespace Services.Contracts.Events
{
    public sealed class CommandThatRequiresTagsSynchronizationExecutingEvent : IDomainEvent
    {
        public CommandThatRequiresTagsSynchronizationExecutingEvent(string commandName)
        {
            Ensure.That(commandName, nameof(commandName)).IsNotNullOrWhiteSpace();

            this.CommandName = commandName;
        }

        public string CommandName { get; }
    }
}
