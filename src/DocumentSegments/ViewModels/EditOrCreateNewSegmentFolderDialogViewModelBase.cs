/*
 * Adds the folder-specific part of the shared segment-item dialog: a folder type with change
 * notification, and the Folder item type that the base class passes to the default-name query.
 * Create and edit folder dialogs derive from it and supply their own confirmation.
 */
using System;
using Data.DocumentSegments;
using DocumentSegments.Converters;
using DocumentSegments.Repositories;
using DocumentSegments.Services;
using Services.Presentation.Contracts;

namespace DocumentSegments.ViewModels
{
    internal abstract class EditOrCreateNewSegmentFolderDialogViewModelBase : EditOrCreateNewSegmentItemDialogViewModelBase, IEditOrCreateNewSegmentFolderDialogViewModel
    {
        /// <summary>
        /// Starts at the enum's default value until a subclass or binding assigns it.
        /// </summary>
        private SegmentFolderType _segmentFolderType;
                
        protected EditOrCreateNewSegmentFolderDialogViewModelBase(
            SegmentItemTagContainerViewModel segmentItemTagContainer,
            IRaSegmentHierarchyService segmentHierarchyService,
            IRaCurrentDocumentService raCurrentDocumentService,
            IRaSegmentItemConverter segmentItemConverter, 
            ISuppressionRuleRepository suppressionRuleRepository,
            IDocumentEditorState documentEditorState,
            IRaSegmentItemContainerViewModel parent,
            IApplicationModeState applicationModeState) :
            base(segmentItemTagContainer, segmentHierarchyService, raCurrentDocumentService, 
                segmentItemConverter, suppressionRuleRepository, documentEditorState, parent, applicationModeState)
        {
        }

        public SegmentFolderType SegmentFolderType
        {
            get => _segmentFolderType;
            set
            {
                // Returns early on an equal value, so no PropertyChanged event is raised for a
                // reassignment.
                if (_segmentFolderType.Equals(value))
                {
                    return;
                }
                
                _segmentFolderType = value;
                OnPropertyChanged(nameof(SegmentFolderType));
            }
        }

        protected override SegmentItemType GetSegmentItemType() => SegmentItemType.Folder;
    }
}
