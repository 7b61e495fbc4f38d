/*
 * Empty domain event; publishing it makes MergeDataAdaptorDictionariesBehavior re-merge the
 * adaptor dictionaries.
 */
using Common.Events;

namespace GalveRia.DataAdaptorConfiguration.Events
{
    internal sealed class DataAdaptorResourceDictionariesLoadedEvent : IDomainEvent
    {
    }
}
