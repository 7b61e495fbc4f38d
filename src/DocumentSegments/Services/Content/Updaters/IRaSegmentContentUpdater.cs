namespace DocumentSegments.Services.Content.Updaters
{
    /// <summary>
    /// Updates a target segment's content from a source segment.
    /// </summary>
    internal interface IRaSegmentContentUpdater : IRaSegmentItemContentUpdaterBase
    {
    }
}
