/*
 * Refreshes the name shown on the root node of the segment tree from the hierarchy service. The
 * GetRootQuery for the current document runs on a background thread. After the await, its Name is
 * copied onto the first entry of the tree's Root. The busy indicator is set for the whole
 * operation. The command is enabled only when the tree has at least one root entry.
 */
using System.Linq;
using System.Threading.Tasks;
using Common.Commands;
using DocumentSegments.Services;
using DocumentSegments.Services.Hierarchy.CommandsAndQueries;
using EnsureThat;

namespace DocumentSegments.ViewModels.Commands
{
	internal sealed class UpdateRootNameCommand : BusyIndicativeCommand,
												  IUpdateRootNameCommand
	{
		#region Fields
		private readonly IRaSegmentHierarchyTreeViewModel _treeViewModel;
		private readonly IRaSegmentHierarchyService _segmentHierarchyService;
		private readonly IRaCurrentDocumentService _currentDocumentService;
		#endregion

		#region Constructor

		public UpdateRootNameCommand(
			IRaSegmentHierarchyTreeViewModel treeViewModel,
			IRaSegmentHierarchyService segmentHierarchyService,
			IRaCurrentDocumentService currentDocumentService)
		{
			Ensure.That(treeViewModel, nameof(treeViewModel)).IsNotNull();
			Ensure.That(segmentHierarchyService, nameof(segmentHierarchyService)).IsNotNull();
			Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
			
			_treeViewModel = treeViewModel;
			_segmentHierarchyService = segmentHierarchyService;
			_currentDocumentService = currentDocumentService;

			InitializeAsyncDelegates(DoUpdateRootName, CanUpdateRootName);
		}

		#endregion

		#region Private methods

		private async Task DoUpdateRootName()
		{
			BusyIndicator.IsBusy = true;

			// The finally clears the busy indicator even when the query or the assignment throws.
			try
			{
				var root = await Task.Run(() => _segmentHierarchyService.Execute(new GetRootQuery(_currentDocumentService.CurrentDocument.Id)));
				// Only the first Root entry is renamed; CanUpdateRootName guarantees that at least
				// one entry existed when the command was enabled.
				_treeViewModel.Root.First().Name = root.Name;
			}
			finally
			{
				BusyIndicator.IsBusy = false;
			}
		}

		private bool CanUpdateRootName()
		{
			return _treeViewModel.Root.Any();
		}
		#endregion
	}
}
