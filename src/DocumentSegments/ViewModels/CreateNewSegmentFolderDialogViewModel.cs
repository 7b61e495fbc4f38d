/*
 * Dialog state for adding a new segment folder under a given parent. Construction suggests a
 * default name for that parent. Confirming persists the folder through the hierarchy service,
 * reads it back by this dialog's Id, converts it to a tree view model, appends it to the parent's
 * children and selects it in the tree. It then hands off to the shared confirmation in the base
 * classes, and editing mode is always off.
 */
using System;
using System.Threading.Tasks;
using DocumentSegments.Converters;
using DocumentSegments.Repositories;
using DocumentSegments.Services;
using DocumentSegments.Services.Hierarchy.CommandsAndQueries;
using EnsureThat;
using Data.DocumentSegments;
using Services.Presentation.Contracts;

namespace DocumentSegments.ViewModels
{
    internal sealed class CreateNewSegmentFolderDialogViewModel : EditOrCreateNewSegmentFolderDialogViewModelBase, ICreateNewSegmentFolderDialogViewModel
    {
        private readonly IRaSegmentHierarchyTreeViewModel _tree;

        public CreateNewSegmentFolderDialogViewModel(
            SegmentItemTagContainerViewModel segmentItemTagContainer,
            IRaSegmentHierarchyService segmentHierarchyService,
            IRaCurrentDocumentService raCurrentDocumentService,
            IRaSegmentItemConverter segmentItemConverter, 
            ISuppressionRuleRepository suppressionRuleRepository, 
            IDocumentEditorState documentEditorState, 
            IRaSegmentItemContainerViewModel parent,
            IRaSegmentHierarchyTreeViewModel tree, 
            IApplicationModeState applicationModeState)
            : base(segmentItemTagContainer, segmentHierarchyService, raCurrentDocumentService, segmentItemConverter, suppressionRuleRepository, documentEditorState, parent, applicationModeState)
        {
            Ensure.That(tree, nameof(tree)).IsNotNull();
            
            _tree = tree;
            
            // Runs after the base constructor has stored the services and Parent, because the
            // default-name query needs the current document Id, Parent.Id and the Folder item
            // type; the query runs synchronously inside the constructor.
            InitializeDefaultName();
        }
        
        public override bool IsEditingMode => false;

        protected override async Task DoConfirmAsync()
        {
            IsBusy = true;
            
            var command = new AddNewSegmentFolderCommand(RaCurrentDocumentService.CurrentDocument.Id);
            
            SegmentItemConverter.Map(this, command);

            try
            {
                await Task.Run(() =>
                {
                    SegmentHierarchyService.Execute(command);
                });
                                
                // Looks the item up by this dialog's Id, the Guid created with the dialog, rather
                // than by anything returned from the add command.
                var queryResult =
                    (IRaSegmentItem) await Task.Run(
                        () => SegmentHierarchyService.Execute(new FindSegmentHierarchyItemQuery(
                            RaCurrentDocumentService.CurrentDocument.Id,
                            Id)));
                var viewModel = SegmentItemConverter.ToViewModel(queryResult);
                
                Parent.Children.Add(viewModel);
                
                _tree.SegmentItemSelector.SelectedItem = viewModel;
            }
            finally
            {
                IsBusy = false;
            }

            // Reached only when the add, the lookup and the tree update all succeed; an exception
            // propagates after IsBusy is reset and skips the base confirmation, which is where tag
            // changes are applied.
            await base.DoConfirmAsync();
        }
    }
}
