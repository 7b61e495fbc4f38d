/*
 * Creates a new folder under the container selected in the segment tree. Execution resolves the
 * folder dialog view model from Unity with the selected container as its "parent" argument, then
 * shows it through the interaction request. If the user confirms, the container's item order is
 * updated and a RaSegmentHierarchyChangedEvent is published. SetInteractionRequest has to be
 * called before the command runs, because _createNewFolderRequest is only assigned there. The
 * command is enabled only in editable mode with a container selected.
 */
using System;
using Common.Commands;
using Common.Interaction;
using DocumentSegments.Events;
using DocumentSegments.Services;
using EnsureThat;
using Unity;
using Unity.Resolution;
using Prism.Events;
using Prism.Interactivity.InteractionRequest;
using DocumentSegments.Properties;
using Services.Presentation.Contracts;

namespace DocumentSegments.ViewModels.Commands
{
	internal sealed class CreateNewFolderCommand : AsyncRelayCommand,
												   ICreateNewFolderCommand
	{
		#region Fields
		private readonly IRaSegmentHierarchyTreeViewModel _treeViewModel;
		private readonly IRaSegmentItemOrderUpdateService _segmentItemOrderUpdateService;
		private readonly IEventAggregator _eventAggregator;
		private readonly IUnityContainer _container;
		private readonly IDocumentEditorState _documentEditorState;
		/// <summary>
		/// This is not readonly because the view supplies it after construction through
		/// SetInteractionRequest.
		/// </summary>
		private IAsyncInteractionRequest<Confirmation> _createNewFolderRequest;
		#endregion

		#region Constructor

		public CreateNewFolderCommand(
			IRaSegmentHierarchyTreeViewModel treeViewModel,
			IRaSegmentItemOrderUpdateService segmentItemOrderUpdateService,
			IEventAggregator eventAggregator,
			IUnityContainer container,
			IDocumentEditorState documentEditorState)
		{
			Ensure.That(treeViewModel, nameof(treeViewModel)).IsNotNull();
			Ensure.That(segmentItemOrderUpdateService, nameof(segmentItemOrderUpdateService)).IsNotNull();
			Ensure.That(eventAggregator, nameof(eventAggregator)).IsNotNull();
			Ensure.That(container, nameof(container)).IsNotNull();
			Ensure.That(documentEditorState, nameof(documentEditorState)).IsNotNull();

			_treeViewModel = treeViewModel;
			_segmentItemOrderUpdateService = segmentItemOrderUpdateService;
			_eventAggregator = eventAggregator;
			_container = container;
			_documentEditorState = documentEditorState;

			InitializeDelegates(DoCreateNewFolder, CanCreateNewItem);
		}

		#endregion
		#region ICreateNewFolderCommand
		public void SetInteractionRequest(IAsyncInteractionRequest<Confirmation> createNewFolderRequest)
		{
			Ensure.That(createNewFolderRequest, nameof(createNewFolderRequest)).IsNotNull();

			_createNewFolderRequest = createNewFolderRequest;
		}

		#endregion

		#region Private methods

		private void DoCreateNewFolder()
		{
			IRaSegmentItemContainerViewModel parent = GetSelectedSegmentContainer();

			// ParameterOverride fills the constructor parameter named "parent", so the resolved
			// dialog view model gets the same container that is reordered after confirmation.
			ICreateNewSegmentFolderDialogViewModel createNewSegmentFolderDialogViewModel = _container.Resolve<ICreateNewSegmentFolderDialogViewModel>(new ParameterOverride("parent", parent));

			_createNewFolderRequest.Raise(new Confirmation { 
				Title = Resources.EditOrCreateNewSegmentFolderDialogViewTitle,
				Content = createNewSegmentFolderDialogViewModel,
			}, 
	 async context =>
			{
				// On cancel, nothing is reordered and no hierarchy event is published.
				if (!context.Confirmed)
				{
					return;
				}

				// The order update is awaited before the event is published, so subscribers only
				// see the hierarchy after the container's order has been written.
				await _segmentItemOrderUpdateService.UpdateContainerItemsOrderAsync(parent);
				RaiseSegmentHierarchyChanged();
			});
		}
		private bool CanCreateNewItem()
		{
			return _documentEditorState.EditorMode == DocumentEditorMode.Editable && 
				   _treeViewModel.SegmentItemSelector.SelectedItem is IRaSegmentItemContainerViewModel;
		}

		private IRaSegmentItemContainerViewModel GetSelectedSegmentContainer()
		{
			return (IRaSegmentItemContainerViewModel)_treeViewModel.SegmentItemSelector.SelectedItem;
		}

		private void RaiseSegmentHierarchyChanged()
		{
			// The event has no payload; subscribers have to reload whatever they need themselves.
			_eventAggregator.GetEvent<RaSegmentHierarchyChangedEvent>().Publish(null);
		}

		#endregion
	}
}
