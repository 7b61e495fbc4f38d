namespace DocumentSegments.Services.Content.Updaters
{
    /// <summary>
    /// Updates a target segment folder's content from a source segment folder.
    /// </summary>
    internal interface IRaFolderContentUpdater : IRaSegmentItemContentUpdaterBase
    {
    }
}
