namespace DocumentSegments.Services.Content.UpdateHadlers.Interfaces
{
    /// <summary>
    /// Handles updating a target segment from a source segment.
    /// </summary>
    internal interface IRaSegmentContentUpdateHandler : IRaSegmentItemContentUpdateHandler
    {
    }
}
