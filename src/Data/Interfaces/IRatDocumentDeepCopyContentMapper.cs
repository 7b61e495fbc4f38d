namespace Data.Interfaces
{
    /// <summary>
    /// Copies the content of a document into copies of its items.
    /// </summary>
    interface IRatDocumentDeepCopyContentMapper : IRatDocumentMapper
    {
    }
}
