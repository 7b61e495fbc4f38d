namespace DocumentSegments.ViewModels
{
    /// <summary>
    /// The view model of the segments pane.
    /// </summary>
    public interface IRaSegmentHierarchyViewModel
    {
    }
}
