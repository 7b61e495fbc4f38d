/*
 * Builds and owns the segment hierarchy tree for the current document and looks items up in it by
 * id. The constructor links the shared item selector to this tree, watches Root so HasItems change
 * notifications follow it, then calls Refresh. Refresh stops change tracking, empties Root, loads
 * the root container through the hierarchy service, converts it to a view model, lets the tree
 * builder fill in its descendants, attaches tags and content unless the document is a DPM
 * document, restarts tracking and then restores the earlier selection by id or falls back to the
 * first segment. Lookups search one level of the hierarchy at a time.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Common.ViewModelInfrastructure;
using Common.Events;
using Data.DocumentSegments;
using DocumentSegments.Converters;
using DocumentSegments.Events;
using DocumentSegments.Services;
using DocumentSegments.Services.Hierarchy.CommandsAndQueries;
using DocumentSegments.ViewModels.Helpers;
using EnsureThat;
using Prism.Events;
using Services.Contracts.CurrentDocument;
using Common.ServiceInfrastructure;
using DocumentSegments.Contracts.Events;

namespace DocumentSegments.ViewModels
{
	/// <summary>
	/// Represents a view model for <see cref="RaSegmentHierarchyTreeViewModel"/>.
	/// </summary>
	internal sealed class RaSegmentHierarchyTreeViewModel : HotChangeTrackingViewModel, IRaSegmentHierarchyTreeViewModel
	{
		#region Fields

		private readonly IRaSegmentHierarchyTreeBuilder _treeBuilder;

		private readonly IRaCurrentDocumentService _raCurrentDocumentService;
		private readonly IRaSegmentHierarchyService _segmentHierarchyService;
		private readonly IRaSegmentItemConverter _segmentItemConverter;
		private readonly IRaSegmentContentTrackingService _raSegmentContentTrackingService;
		private readonly ICurrentDocumentService _currentDocumentService;

		#endregion Fields

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the RaSegmentHierarchyTreeViewModel class with specified property change tracker, 
		/// tree builder, services, converter, event aggregator and a value indicating whether to initialize change tracking.
		/// </summary>
		/// <param name="propertyChangeTracker">A subscription to changes of the specified properties in the given child object.</param>
		/// <param name="treeBuilder">An instance of the RaSegmentHierarchyTreeBuilder.</param>
		/// <param name="raCurrentDocumentService">A current document service instance for D.O.C.X.</param>
		/// <param name="segmentHierarchyService">An instance of the RaSegmentHierarchyService.</param>
		/// <param name="segmentItemConverter">An instance of the RaSegmentItemConverter.</param>
		/// <param name="segmentItemSelector"><see cref="IRaSegmentItemSelectorViewModel"/> instance.</param>
		/// <param name="raSegmentContentTrackingService">An instance of the RaSegmentContentTrackingService.</param>
		/// <param name="currentDocumentService">A current document service.</param>
		public RaSegmentHierarchyTreeViewModel
		(
			IRaSegmentHierarchyTreeBuilder treeBuilder,
			IRaCurrentDocumentService raCurrentDocumentService,
			IRaSegmentHierarchyService segmentHierarchyService,
			IRaSegmentItemConverter segmentItemConverter,
			IRaSegmentItemSelectorViewModel segmentItemSelector,
			IRaSegmentContentTrackingService raSegmentContentTrackingService,
			ICurrentDocumentService currentDocumentService,
			IPropertyChangeTracker<RaSegmentHierarchyTreeViewModel> propertyChangeTracker
		)
			: base(propertyChangeTracker, true)
		{
			Ensure.That(treeBuilder, "treeBuilder").IsNotNull();
			Ensure.That(raCurrentDocumentService, "currentDocumentService").IsNotNull();
			Ensure.That(segmentHierarchyService, "segmentHierarchyService").IsNotNull();
			Ensure.That(segmentItemConverter, "segmentItemConverter").IsNotNull();
			Ensure.That(segmentItemSelector, "segmentItemSelector").IsNotNull();
			Ensure.That(raSegmentContentTrackingService, "raSegmentContentTrackingService").IsNotNull();
			Ensure.That(currentDocumentService, "currentDocumentService").IsNotNull();

			_treeBuilder = treeBuilder;
			_raCurrentDocumentService = raCurrentDocumentService;
			_segmentHierarchyService = segmentHierarchyService;
			_segmentItemConverter = segmentItemConverter;
			SegmentItemSelector = segmentItemSelector;
			_raSegmentContentTrackingService = raSegmentContentTrackingService;
			_currentDocumentService = currentDocumentService;

			// Must come before Refresh, since Refresh calls selector methods that read the tree
			// through the selector's attached reference, which is null until Attach.
			AttachRootToSegmentSelector();
			AttachHandlers();
			
			Refresh();
		}

		#endregion Constructors

		#region Public Properties

		public ObservableCollection<IRaSegmentHierarchyRootViewModel> Root { get; } = new ObservableCollection<IRaSegmentHierarchyRootViewModel>();

		public IRaSegmentItemSelectorViewModel SegmentItemSelector { get; }

		public bool HasItems => Root.Any();

		#endregion Public Properties

		#region Public Methods

		public void Refresh()
		{
			// Clearing and refilling Root happens while tracking is off; tracking is restarted
			// only after a successful rebuild, so with no current document it stays off.
			StopChangeTracking();

			// The id is captured before Root.Clear because the old item objects are thrown away;
			// the selection is restored by id, not by reference, and is null when nothing was
			// selected.
			var selectedSegmentItemIdBeforeRefresh = SegmentItemSelector.SelectedItem?.Id;

			Root.Clear();
			// With no current document Root stays empty, HasItems turns false and the selector is
			// left as it was.
			if (_raCurrentDocumentService.CurrentDocument == null)
			{
				return;
			}

			var root = _segmentHierarchyService.Execute(new GetRootQuery(_raCurrentDocumentService.CurrentDocument.Id));

			var rootViewModel = _segmentItemConverter.ToViewModel(root, _raCurrentDocumentService.CurrentDocument.DocumentType);
			Root.Add(rootViewModel);
			_treeBuilder.ProcessContainer(root, rootViewModel);

			// This check reads the general current document service, not the D.O.C.X. one used
			// above; for DPM documents tags and content are not attached.
			if (!_currentDocumentService.CurrentDocument.IsDPMDocument)
			{
				_raSegmentContentTrackingService.AttachTagsToSegments(rootViewModel);
				_raSegmentContentTrackingService.AttachContentToSegments(rootViewModel);
			}
			StartChangeTracking();

			// If the item selected before the refresh still exists in the rebuilt tree it is
			// selected again; if it was removed, or nothing was selected, the first segment is
			// selected instead.
			if (!TryRestoreSegmentSelection(selectedSegmentItemIdBeforeRefresh))
			{
				SegmentItemSelector.SelectFirstSegment();
			}
		}

		public IRaSegmentHierarchyItemViewModel Find(Guid id)
		{
			// Find throws when the id is unknown, while TryFind returns null.
			return TryFind(id) ?? throw new InvalidOperationException($"RaSegmentHierarchyItemViewModel was not found: {id}");
		}

		public IRaSegmentHierarchyItemViewModel TryFind(Guid id)
		{
			return TryFind(Root, id);
		}

		#endregion Public Methods

		#region Private Methods

		private void AttachHandlers()
		{
			CollectionChangedEventManager.AddHandler(Root, OnRootChanged);
		}

		private void AttachRootToSegmentSelector()
		{
			SegmentItemSelector.Attach(this);
		}

		private void OnRootChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Fires on every Root change, including the Clear and Add done by Refresh.
			OnPropertyChanged("HasItems");
		}

		/// <summary>
		/// Checks every item on the current level, then gathers the Children of each
		/// IRaSegmentItemContainerViewModel on that level and recurses on that list; an empty level
		/// ends the search with null. For example, an id two container levels below Root is found
		/// on the third call.
		/// </summary>
		private static IRaSegmentHierarchyItemViewModel TryFind(IReadOnlyCollection<IRaSegmentHierarchyItemViewModel> items, Guid itemId)
		{
			if (!items.Any())
			{
				return null;
			}

			// If several items on one level share the id, the first wins, and a match on a
			// shallower level wins over any deeper one.
			var maybeItem = items.FirstOrDefault(i => i.Id == itemId);


			return maybeItem ??
					TryFind(items
							.OfType<IRaSegmentItemContainerViewModel>()
							.SelectMany(i => i.Children)
							.ToList(),
							itemId);
		}

		/// <summary>
		/// Returns false when there was no earlier selection or the id is absent from the rebuilt
		/// tree, so the caller falls back to the first segment.
		/// </summary>
		private bool TryRestoreSegmentSelection(Guid? segmentId)
		{
			if (!segmentId.HasValue)
			{
				return false;
			}

			var restoredSegmentViewModel = TryFind(segmentId.Value);
			if (restoredSegmentViewModel == null)
			{
				return false;
			}

			// Setting SelectedItem notifies bindings and raises the selector's domain event.
			SegmentItemSelector.SelectedItem = restoredSegmentViewModel;
			return true;
		}

		#endregion Private Methods
	}
}
