/*
 * Supplies a reader for a named element at a given document version.
 */
namespace Services.Serialization.Contracts
{
    public interface IRatDocumentReaderFactory
    {
        IRatDocumentReader TryGetReader(string elementName, RatDocumentVersion documentVersion);
    }
}
