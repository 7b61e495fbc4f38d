/*
 * Sets TemplateReferenceId from the parsed Guid, and clears it to null when the base reader
 * reports failure.
 */
using Data;
using System;

namespace Services.Serialization.Readers
{
    internal sealed class LegacyRaTemplateIdReader : RatDocumentGuidReaderBase
    {
        protected override void OnSuccess(Guid parsedValue, IRatDocument document)
        {
            document.TemplateReferenceId = parsedValue;
        }

        protected override void OnFailure(IRatDocument document)
        {
            document.TemplateReferenceId = null;
        }
    }
}
