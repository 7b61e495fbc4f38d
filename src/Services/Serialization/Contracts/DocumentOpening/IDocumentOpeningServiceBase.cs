/*
 * Contract that opens a document as described by an OpenFileSettings instance.
 */
using Data;

namespace Services.Serialization.Contracts.DocumentOpening
{
    public interface IDocumentOpeningServiceBase
    {
        IRatDocument Open(OpenFileSettings openFileSettings);
    }
}
