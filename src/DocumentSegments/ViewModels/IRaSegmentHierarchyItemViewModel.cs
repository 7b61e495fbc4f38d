/*
 * Base of every hierarchy node view model: change tracking, a settable Guid id and a name editor.
 */
using System;
using Common.ViewModelInfrastructure;

namespace DocumentSegments.ViewModels
{
    internal interface IRaSegmentHierarchyItemViewModel :
        IChangeTrackingViewModel,
        IChangeTrackerOwner
    {
        Guid Id { get; set; }

        NameEditorViewModelBase NameEditor { get; }
    }
}
