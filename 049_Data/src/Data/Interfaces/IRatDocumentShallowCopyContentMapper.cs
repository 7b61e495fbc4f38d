namespace Data.Interfaces
{
    /// <summary>
    /// Copies the content of a document by sharing its items.
    /// </summary>
    interface IRatDocumentShallowCopyContentMapper : IRatDocumentMapper
    {
    }
}
