/*
 * Edits the segment or folder selected in the segment tree through a confirmation dialog, then
 * reloads the edited item and publishes a hierarchy change. Execution dispatches on the selected
 * item's type to one of two parallel paths. Each path resolves its dialog view model from the
 * Unity container and raises its own interaction request. On confirmation, it queries the
 * hierarchy service on a thread-pool thread and hands the result to the converter together with
 * the existing tree view model. Both interaction requests must be supplied through
 * SetInteractionRequests before the command executes.
 */
using System;
using System.Threading.Tasks;
using DocumentSegments.Converters;
using DocumentSegments.Events;
using DocumentSegments.Services;
using Common.Commands;
using Common.Events;
using Common.Extensions;
using Common.Interaction;
using EnsureThat;
using global::Data.DocumentSegments;
using Unity;
using Unity.Resolution;
using Prism.Events;
using Prism.Interactivity.InteractionRequest;

namespace DocumentSegments.ViewModels.Commands
{
    internal sealed class EditSelectedSegmentItemCommand : BusyIndicativeCommand, IEditSelectedSegmentItemCommand
    {
        private readonly IRaSegmentHierarchyTreeViewModel _treeViewModel;
        private readonly IRaSegmentHierarchyService _segmentHierarchyService;
        private readonly IRaCurrentDocumentService _currentDocumentService;
        private readonly IRaSegmentItemConverter _segmentItemConverter;
        private readonly IEventAggregator _eventAggregator;
        private readonly IUnityContainer _container;
        /// <summary>
        /// Both requests start null and are assigned only in SetInteractionRequests.
        /// </summary>
        private IAsyncInteractionRequest<Confirmation> _editSegmentRequest;
        private IAsyncInteractionRequest<Confirmation> _editFolderRequest;

        public EditSelectedSegmentItemCommand(IRaSegmentHierarchyTreeViewModel treeViewModel, IRaSegmentHierarchyService segmentHierarchyService, IRaCurrentDocumentService currentDocumentService, IRaSegmentItemConverter segmentItemConverter, IEventAggregator eventAggregator, IUnityContainer container)
        {
            Ensure.That(treeViewModel, nameof(treeViewModel)).IsNotNull();
            Ensure.That(segmentHierarchyService, nameof(segmentHierarchyService)).IsNotNull();
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            Ensure.That(segmentItemConverter, nameof(segmentItemConverter)).IsNotNull();
            Ensure.That(eventAggregator, nameof(eventAggregator)).IsNotNull();
            Ensure.That(container, nameof(container)).IsNotNull();

            _treeViewModel = treeViewModel;
            _segmentHierarchyService = segmentHierarchyService;
            _currentDocumentService = currentDocumentService;
            _segmentItemConverter = segmentItemConverter;
            _eventAggregator = eventAggregator;
            _container = container;

            InitializeDelegates(DoEditSelectedSegmentItem, CanEditSelectedSegmentItem);
        }

        private void DoEditSelectedSegmentItem()
        {
            // Both casts use as, so a selection of any other type leaves both null and falls
            // through to the exception below.
            var segment = _treeViewModel.SegmentItemSelector.SelectedItem as IRaSegmentViewModel;
            var segmentFolder = _treeViewModel.SegmentItemSelector.SelectedItem as IRaSegmentFolderViewModel;

            if (segment != null)
            {
                EditSelectedSegment(segment);
                return;
            }

            if (segmentFolder != null)
            {
                EditSelectedFolder(segmentFolder);
                return;
            }

            // Reached when the selection is neither a segment nor a folder.
            // CanEditSelectedSegmentItem excludes only null and the root, so other item types pass
            // that check and end here.
            throw new InvalidOperationException("Unknown segment type");
        }

        private bool CanEditSelectedSegmentItem()
        {
            // Enabled for any non-null selection except the hierarchy root.
            return (_treeViewModel.SegmentItemSelector.SelectedItem != null)
                   && !(_treeViewModel.SegmentItemSelector.SelectedItem is IRaSegmentHierarchyRootViewModel);
        }

        public void SetInteractionRequests(IAsyncInteractionRequest<Confirmation> editSegmentRequest, IAsyncInteractionRequest<Confirmation> editFolderRequest)
        {
            Ensure.That(editSegmentRequest, nameof(editSegmentRequest)).IsNotNull();
            Ensure.That(editFolderRequest, nameof(editFolderRequest)).IsNotNull();

            _editSegmentRequest = editSegmentRequest;
            _editFolderRequest = editFolderRequest;
        }

        private void EditSelectedSegment(IRaSegmentViewModel segment)
        {
            // Unity's ParameterOverride matches constructor parameters by name, so "segment" and
            // "parent" must match the parameter names of the registered
            // IEditSegmentDialogViewModel implementation.
            var viewModel = _container.Resolve<IEditSegmentDialogViewModel>(
                new ParameterOverride("segment", segment),
                new ParameterOverride("parent", segment.Parent));

            _editSegmentRequest.Raise(new Confirmation { Title = "Edit Segment", Content = viewModel },
                async context =>
                {
                    if (!context.Confirmed)
                        return;

                    // The tree item is refreshed before the hierarchy event is published, so
                    // subscribers see the edited values.
                    await UpdateSegmentAsync(segment);

                    RaiseSegmentHierarchyChanged();
                });
        }

        private async Task UpdateSegmentAsync(IRaSegmentViewModel segment)
        {
            // Set here and cleared in finally, so the busy state is reset even when the query, the
            // cast or the mapping throws.
            BusyIndicator.IsBusy = true;

            try
            {
                // The query runs on a thread-pool thread through Task.Run. It is keyed by the
                // current document's Id and the edited segment's Id, and without
                // ConfigureAwait(false) the await resumes on the captured context, if any, for the
                // mapping.
                var segmentHierarchyItem = await Task.Run(() =>
                    _segmentHierarchyService.Execute(new Services.Hierarchy.CommandsAndQueries.FindSegmentHierarchyItemQuery(_currentDocumentService.CurrentDocument.Id, segment.Id)));

                // A direct cast: a result that is not an IRaSegment throws InvalidCastException,
                // and the finally block still clears the busy flag.
                var updatedSegment = (IRaSegment)segmentHierarchyItem;

                // The reloaded item is passed to the converter together with the existing view
                // model instance; no new view model is created here.
                _segmentItemConverter.Map(updatedSegment, segment);
            }
            finally
            {
                BusyIndicator.IsBusy = false;
            }
        }

        private void EditSelectedFolder(IRaSegmentFolderViewModel folder)
        {
            // Same flow as EditSelectedSegment, with overrides named "folder" and "parent" for the
            // folder dialog view model's constructor.
            var viewModel = _container.Resolve<IEditSegmentFolderDialogViewModel>(
                new ParameterOverride("folder", folder),
                new ParameterOverride("parent", folder.Parent));

            _editFolderRequest.Raise(new Confirmation { Title = "Edit Folder", Content = viewModel },
                async context =>
                {
                    if (!context.Confirmed)
                        return;

                    await UpdateSegmentFolderAsync(folder);

                    RaiseSegmentHierarchyChanged();
                });
        }

        private async Task UpdateSegmentFolderAsync(IRaSegmentFolderViewModel folder)
        {
            BusyIndicator.IsBusy = true;

            try
            {
                var segmentHierarchyItem = await Task.Run(() =>
                    _segmentHierarchyService.Execute(new Services.Hierarchy.CommandsAndQueries.FindSegmentHierarchyItemQuery(_currentDocumentService.CurrentDocument.Id, folder.Id)));

                // Mirrors UpdateSegmentAsync but casts to IRaSegmentFolder, with the same
                // exception behaviour and busy-flag reset.
                var updatedFolder = (IRaSegmentFolder)segmentHierarchyItem;

                _segmentItemConverter.Map(updatedFolder, folder);
            }
            finally
            {
                BusyIndicator.IsBusy = false;
            }
        }

        private void RaiseSegmentHierarchyChanged()
        {
            // The event carries no payload, so subscribers learn only that something in the
            // hierarchy changed.
            _eventAggregator.GetEvent<RaSegmentHierarchyChangedEvent>().Publish(null);
        }
    }
}
