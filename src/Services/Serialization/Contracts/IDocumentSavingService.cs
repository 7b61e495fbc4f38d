/*
 * Saves a document to a destination path, given a temporary archive file.
 */
using Data;

namespace Services.Serialization.Contracts
{
    public interface IDocumentSavingService
    {
        void Save(IRatDocument document, string destinationPath, string tempArchiveFile);
    }
}
