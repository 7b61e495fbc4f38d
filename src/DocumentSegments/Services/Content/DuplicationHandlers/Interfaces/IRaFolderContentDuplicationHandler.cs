namespace DocumentSegments.Services.Content.DuplicationHandlers.Interfaces
{
    /// <summary>
    /// Handles copying the content of a segment folder from one document to another.
    /// </summary>
    internal interface IRaFolderContentDuplicationHandler : IRaSegmentItemContentDuplicationHandler
    {
    }
}
