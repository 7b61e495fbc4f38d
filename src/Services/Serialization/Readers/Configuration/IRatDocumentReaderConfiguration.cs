/*
 * Looks up a reader name from an element name and a document format version.
 */
using Services.Serialization.Contracts;

namespace Services.Serialization.Readers.Configuration
{
    internal interface IRatDocumentReaderConfiguration
    {
        string TryGetReaderName(string elementName, RatDocumentVersion documentVersion);
    }
}
