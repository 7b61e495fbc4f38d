/*
 * File-loaded event that also carries a language code. The base stores the source XML and entry
 * point id unchecked, but this code must be non-blank or construction throws.
 */
using EnsureThat;

namespace Services.Contracts.Events
{
    public sealed class FormulaLinkbaseValidationsLoadedEvent : TaxonomyFileLoadedEvent
    {
        public FormulaLinkbaseValidationsLoadedEvent(string sourceXml, string entryPointId, string languageCode) : base(sourceXml, entryPointId)
        {
            Ensure.That(languageCode, nameof(languageCode)).IsNotNullOrWhiteSpace();

            this.LanguageCode = languageCode;
        }

        public string LanguageCode { get; }
    }
}
