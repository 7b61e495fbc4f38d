/*
 * Domain event carrying the new section code, stored as given without any null check.
 */
using Common.Events;

namespace Services.Contracts.Events
{
    public sealed class CurrentlyTaggingSectionChangedEvent : IDomainEvent
    {
        public CurrentlyTaggingSectionChangedEvent(string newSectionCode)
        {
            this.SectionCode = newSectionCode;
        }

        public string SectionCode { get; }
    }
}
