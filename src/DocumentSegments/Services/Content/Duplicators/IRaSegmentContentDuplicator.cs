namespace DocumentSegments.Services.Content.Duplicators
{
    /// <summary>
    /// Copies the content of a segment between documents.
    /// </summary>
    internal interface IRaSegmentContentDuplicator : IRaSegmentItemContentDuplicatorBase
    {
    }
}
