/*
 * Adds nothing to its base event; the source XML and entry point id pass straight through.
 */
namespace Services.Contracts.Events
{
    public sealed class CalculationsLoadedEvent : TaxonomyFileLoadedEvent
    {
        public CalculationsLoadedEvent(string sourceXml, string entryPointId) : base(sourceXml, entryPointId)
        {
        }
    }
}
