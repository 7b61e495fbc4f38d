/*
 * Stores the parsed culture name on the document, and sets en-GB when the base reader reports
 * failure.
 */
using Data;

namespace Services.Serialization.Readers
{
    internal sealed class FormatCultureReader : RatDocumentStringReaderBase
    {
        protected override void OnSuccess(string parsedValue, IRatDocument document)
        {
            document.FormatCulture = parsedValue;
        }

        protected override void OnFailure(IRatDocument document)
        {
            document.FormatCulture = "en-GB";
        }
    }
}
