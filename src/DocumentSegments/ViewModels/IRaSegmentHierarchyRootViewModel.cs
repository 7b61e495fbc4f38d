/*
 * Top container of a hierarchy, carrying a name and the document kind.
 */
namespace DocumentSegments.ViewModels
{
    internal interface IRaSegmentHierarchyRootViewModel :
        IRaSegmentItemContainerViewModel
    {
        string Name { get; set; }

        DocumentType DocumentType { get; set; }
    }
}
