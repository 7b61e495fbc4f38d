/*
 * Holds the selected node of an attached tree, selects the first or next segment, and says whether
 * the selected folder or segment can be removed.
 */
namespace DocumentSegments.ViewModels
{
    internal interface IRaSegmentItemSelectorViewModel
    {
        IRaSegmentHierarchyItemViewModel SelectedItem { get; set; }

        void Attach(IRaSegmentHierarchyTreeViewModel tree);

        void SelectFirstSegment();

        void SelectNextSegment();

        bool CanRemoveSelectedFolder();

        bool CanRemoveSelectedSegment();
    }
}
