namespace DocumentSegments.Services.Content.DuplicationHandlers.Interfaces
{
    /// <summary>
    /// Handles copying the content of a segment from one document to another.
    /// </summary>
    internal interface IRaSegmentContentDuplicationHandler : IRaSegmentItemContentDuplicationHandler
    {
    }
}
