using Data.Interfaces;

namespace Data
{
    /// <summary>
    /// Copies the content of a document by sharing its items.
    /// </summary>
    interface IRatDocumentShallowCopyContentMapper : IRatDocumentMapper
    {
    }
}
