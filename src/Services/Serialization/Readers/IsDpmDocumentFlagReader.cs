using Data;

namespace Services.Serialization.Readers
{
    /// <summary>
    /// Reads the fixed-format flag that DocumentSavingService writes into V1 files; an empty
    /// element leaves the document free-format.
    /// </summary>
    internal sealed class IsDpmDocumentFlagReader : RatDocumentStringReaderBase
    {
        protected override void OnSuccess(string parsedValue, IRatDocument document)
        {
            document.IsDPMDocument = bool.Parse(parsedValue);
        }
    }
}
