/*
 * Copies the parsed Guid into the document's TemplateId.
 */
using Data;
using System;

namespace Services.Serialization.Readers
{
    internal sealed class LegacyRaDocumentIdReader : RatDocumentGuidReaderBase
    {
        protected override void OnSuccess(Guid parsedValue, IRatDocument document)
        {
            document.TemplateId = parsedValue;
        }
    }
}
