/*
 * Sets the document's lock flag from the element text, and falls back to false when the element is
 * empty.
 */
using Data;

namespace Services.Serialization.Readers
{
    internal sealed class IsLockedReader : RatDocumentStringReaderBase
    {
        protected override void OnSuccess(string parsedValue, IRatDocument document)
        {
            // Non-empty text must be true or false, in any letter case; any other text makes
            // bool.Parse throw a FormatException.
            document.IsLocked = bool.Parse(parsedValue);
        }

        protected override void OnFailure(IRatDocument document)
        {
            document.IsLocked = false;
        }
    }
}
