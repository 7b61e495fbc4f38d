/*
 * Suggests a default file name for a document, or gives its file path instead.
 */
using Data;

namespace Services.Contracts
{
    public interface ISuggestedFileNameService
    {
        string GetDefaultFileName(IRatDocument document);

        string GetFilePathOrDefaultFileName(IRatDocument document);
    }
}
