/*
 * The whole hierarchy tree: its root collection, item selector and whether it has items. It also
 * offers Refresh and two lookups by Guid, Find and TryFind.
 */
using System;
using System.Collections.ObjectModel;

namespace DocumentSegments.ViewModels
{
    internal interface IRaSegmentHierarchyTreeViewModel
    {
        ObservableCollection<IRaSegmentHierarchyRootViewModel> Root { get; }

        IRaSegmentItemSelectorViewModel SegmentItemSelector { get; }

        bool HasItems { get; }

        void Refresh();

        IRaSegmentHierarchyItemViewModel Find(Guid id);

        IRaSegmentHierarchyItemViewModel TryFind(Guid id);
    }
}
