namespace DocumentSegments.Services.Content.UpdateHadlers.Interfaces
{
    /// <summary>
    /// Handles updating a target segment folder from a source segment folder.
    /// </summary>
    internal interface IRaFolderContentUpdateHandler : IRaSegmentItemContentUpdateHandler
    {
    }
}
