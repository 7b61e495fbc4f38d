namespace DocumentSegments.Services.Content.Duplicators
{
    /// <summary>
    /// Copies the content of a segment folder between documents.
    /// </summary>
    internal interface IRaFolderContentDuplicator : IRaSegmentItemContentDuplicatorBase
    {
    }
}
