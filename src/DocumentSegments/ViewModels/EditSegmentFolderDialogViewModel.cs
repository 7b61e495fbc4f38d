/*
 * Dialog state for editing an existing segment folder. On construction it takes the folder's Id,
 * copies the folder's values into the dialog through the converter, initializes the tag container
 * for that Id and arranges for the folder's suppression rule to be selected once rules are loaded.
 * Confirming maps the dialog onto an edit command, runs it on a background task and then performs
 * the shared confirmation.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DocumentSegments.Converters;
using DocumentSegments.Repositories;
using DocumentSegments.Services;
using DocumentSegments.Services.Hierarchy.CommandsAndQueries;
using EnsureThat;
using Services.Presentation.Contracts;

namespace DocumentSegments.ViewModels
{
    internal sealed class EditSegmentFolderDialogViewModel : EditOrCreateNewSegmentFolderDialogViewModelBase, IEditSegmentFolderDialogViewModel
    {
        private readonly IRaSegmentFolderViewModel _folder;

        public EditSegmentFolderDialogViewModel(IRaSegmentFolderViewModel folder, 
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
            Ensure.That(folder, nameof(folder)).IsNotNull();

            _folder = folder;

            InitializeMembers();
            AttachHandlers();
        }

        private void InitializeMembers()
        {
            // Replaces the Guid generated by the base class, so Id and the tag container refer to
            // the existing folder.
            Id = _folder.Id;

            SegmentItemConverter.Map(_folder, this);

            SegmentItemTagContainer.Initialize(Id.ToString());
        }

        private void AttachHandlers()
        {
            // When no loaded rule has the folder's SuppressionRuleId, the selection becomes null.
            SuppressionRulesLoaded += (o, e) => SuppressionRule = SuppressionRules.FirstOrDefault(sr => sr.Id == _folder.SuppressionRuleId);
        }
        
        public override bool IsEditingMode => true;

        protected override async Task DoConfirmAsync()
        {
            // IsBusy is set before the command is built and reset in finally, so a failed edit
            // still releases the busy state; the exception then skips the base confirmation and
            // its tag changes.
            IsBusy = true;

            var command = new EditSegmentFolderCommand(RaCurrentDocumentService.CurrentDocument.Id);
            SegmentItemConverter.Map(this, command);
            
            try
            {
                await Task.Run(() =>
                {
                    SegmentHierarchyService.Execute(command);
                });
            }
            finally
            {
                IsBusy = false;
            }

            await base.DoConfirmAsync();
        }
    }
}
