/*
 * Sets TemplateReferencePath to the parsed text unchanged, and to an empty string when the base
 * reader reports failure.
 */
using Data;

namespace Services.Serialization.Readers
{
    internal sealed class LegacyRaTemplatePathReader : RatDocumentStringReaderBase
    {
        protected override void OnSuccess(string parsedValue, IRatDocument document)
        {
            document.TemplateReferencePath = parsedValue;
        }

        protected override void OnFailure(IRatDocument document)
        {
            document.TemplateReferencePath = string.Empty;
        }
    }
}
