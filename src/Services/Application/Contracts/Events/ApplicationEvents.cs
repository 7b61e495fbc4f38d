/*
 * Data-less marker events for main window loading and adaptor configuration changes.
 */
using Common.Events;


namespace Services.Application.Contracts.Events
{
    public class MainWindowLoadedEvent : IDomainEvent
    {
    }

    public class DataAdaptorsConfigurationChangedEvent : IDomainEvent
    {
    }
}
