/*
 * Abstract base that stores the source XML and entry point id unchecked; subclasses such as the
 * formula event add their own data and checks.
 */
using Common.Events;

namespace Services.Contracts.Events
{
    public abstract class TaxonomyFileLoadedEvent : IDomainEvent
    {
        protected TaxonomyFileLoadedEvent(string sourceXml, string entryPointId)
        {
            this.SourceXml = sourceXml;
            this.EntryPointId = entryPointId;
        }

        public string SourceXml { get; }
        public string EntryPointId { get; }
    }
}
