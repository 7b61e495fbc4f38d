/*
 * Sets whether link refresh succeeded from the parsed true or false text, and defaults it to true
 * when the base reader reports failure.
 */
using Data;

namespace Services.Serialization.Readers
{
    internal sealed class IsRefreshLinksSuccessfulReader : RatDocumentStringReaderBase
    {
        protected override void OnSuccess(string parsedValue, IRatDocument document)
        {
            document.IsRefreshLinksSuccessful = bool.Parse(parsedValue);
        }

        protected override void OnFailure(IRatDocument document)
        {
            document.IsRefreshLinksSuccessful = true;
        }
    }
}
