/*
 * A node holding child item view models in an observable collection the UI can bind to.
 */
using System.Collections.ObjectModel;

namespace DocumentSegments.ViewModels
{
    internal interface IRaSegmentItemContainerViewModel:
        IRaSegmentHierarchyItemViewModel
    {
        ObservableCollection<IRaSegmentItemViewModel> Children { get; }
    }
}
