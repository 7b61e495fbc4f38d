/*
 * Tracks the selected item of a segment hierarchy tree, chooses the next item to select and
 * decides whether the selection may be removed. Attach must be called before any method that reads
 * the tree; every walk starts from the Children of the tree's first Root entry. A change of
 * selection notifies bindings and raises a domain event when the new value is not null; dropped
 * items and active-segment requests select an item by id. Navigation flattens the hierarchy
 * depth-first into a list in which folders are expanded except the selected one, while counting
 * includes only IRaSegmentViewModel items at any depth.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Events;
using Common.ViewModelInfrastructure;
using DocumentSegments.Contracts.Events;
using DocumentSegments.Events;
using EnsureThat;

namespace DocumentSegments.ViewModels
{
	/// <summary>
	/// Represents a view model for <see cref="IRaSegmentItemSelectorViewModel"/>.
	/// </summary>
	internal sealed class RaSegmentItemSelectorViewModel : ViewModel, IRaSegmentItemSelectorViewModel, IHandles<SegmentItemDroppedEvent>, IHandles<ActiveSegmentChangeRequestedEvent>
	{
		#region Fields

		/// <summary>
		/// Null until Attach is called.
		/// </summary>
		private IRaSegmentHierarchyTreeViewModel _tree;
		private IRaSegmentHierarchyItemViewModel _selectedItem;

		#endregion Fields

		#region Public Properties

		public IRaSegmentHierarchyItemViewModel SelectedItem
		{
			get
			{
				return _selectedItem;
			}
			set
			{
				// Reference comparison; reassigning the same item raises nothing.
				if (_selectedItem == value)
				{
					return;
				}

				_selectedItem = value;
				OnPropertyChanged("SelectedItem");
				RaiseTreeSelectedItemChangedEvent();
			}
		}

		public void Attach(IRaSegmentHierarchyTreeViewModel tree)
		{
			Ensure.That(tree, "tree").IsNotNull();
			_tree = tree;
		}

		public void SelectFirstSegment()
		{
			SelectedItem = GetFirstSegment();
		}

		public void SelectNextSegment()
		{
			SelectedItem = GetNextSegment();
		}

		public bool CanRemoveSelectedFolder()
		{
			// A folder may be removed only if at least one segment lies outside it: with 5
			// segments in total, a folder holding all 5 gives false and one holding 3 gives true.
			return SelectedItem is IRaSegmentFolderViewModel && IsSelectedFolderContainsNotAllHierarchySegments();
		}

		public bool CanRemoveSelectedSegment()
		{
			// A segment may be removed only while more than one segment exists in the whole tree.
			return SelectedItem is IRaSegmentViewModel && IsSelectedSegmentNotLastRemainingSegment();
		}

		public void Handle(SegmentItemDroppedEvent args)
		{
			ChangeSelectedSegment(args.SegmentItemId);
		}

		public void Handle(ActiveSegmentChangeRequestedEvent args)
		{
			ChangeSelectedSegment(args.SegmentItemId);
		}

		#endregion Public Properties

		#region Private Methods

		private void ChangeSelectedSegment(Guid segmentId)
		{
			var segmentToSelect = _tree.TryFind(segmentId);
			if (segmentToSelect == null)
			{
				// An unknown id throws rather than clearing the selection.
				throw new InvalidOperationException("Segment item is not found");
			}

			SelectedItem = segmentToSelect;
		}

		private int GetSegmentsCount(Guid? containerId = null)
		{
			if (!containerId.HasValue)
			{
				// Without an id, counts every segment under the first root entry; First throws if
				// Root is empty.
				return GetSegmentsCount(_tree.Root.First().Children.ToList());
			}

			return GetSegmentsCountByContainerId(containerId.Value);
		}

		private void RaiseTreeSelectedItemChangedEvent()
		{
			if (SelectedItem == null)
			{
				return;
			}

			DomainEvents.Raise(new SegmentHierarchyTreeSelectedItemChangedEvent(SelectedItem));
		}

		private static int GetSegmentsCount(ICollection<IRaSegmentItemViewModel> items)
		{
			if (!items.Any())
			{
				return 0;
			}

			// Counts the segments on this level, then recurses on the children of every container;
			// containers themselves are not counted. For [segment, folder{segment, segment}] this
			// gives 1 + (2 + 0) = 3.
			return items.OfType<IRaSegmentViewModel>().Count() +
				   GetSegmentsCount(items.OfType<IRaSegmentItemContainerViewModel>().SelectMany(i => i.Children).ToList());
		}

		private int GetSegmentsCountByContainerId(Guid containerId)
		{
			// The id must resolve to a container; any other item or an unknown id throws.
			var folder = _tree.TryFind(containerId) as IRaSegmentItemContainerViewModel;
			if (folder == null)
			{
				throw new InvalidOperationException("Folder is not found");
			}

			return GetSegmentsCount(folder.Children);
		}

		private IRaSegmentHierarchyItemViewModel GetFirstSegment()
		{
			// First throws when the flattened list is empty.
			return GetFlatSegmentsListIncludingSelectedSegmentItem().First();
		}

		private IRaSegmentHierarchyItemViewModel GetNextSegment()
		{
			var list = GetFlatSegmentsListIncludingSelectedSegmentItem().ToList();

			// Picks the item after the selection; if the selection is last, the item before it; if
			// nothing is selected or the selection is not in the list, the first item. For [A, B,
			// C]: B selected gives C, C gives B, none gives A.
			return FindNextItem(list).FirstOrDefault() ??
				FindNextItem(list.AsEnumerable().Reverse()).FirstOrDefault() ??
				list.FirstOrDefault();
		}

		private IEnumerable<IRaSegmentHierarchyItemViewModel> GetFlatSegmentsListIncludingSelectedSegmentItem()
		{
			return Flatten(_tree.Root.First().Children);
		}

		private IEnumerable<IRaSegmentHierarchyItemViewModel> Flatten(IEnumerable<IRaSegmentHierarchyItemViewModel> items)
		{
			return items.SelectMany(FlattenNode);
		}

		private IEnumerable<IRaSegmentHierarchyItemViewModel> FlattenNode(IRaSegmentHierarchyItemViewModel item)
		{
			var folder = item as IRaSegmentItemContainerViewModel;
			// The selected folder is kept as one entry instead of being expanded, so FindNextItem
			// can locate it and step to the item beside the whole folder; empty unselected folders
			// contribute nothing.
			if (folder != null && folder != SelectedItem)
			{
				return Flatten(folder.Children);
			}

			return new[] { item };
		}

		private IEnumerable<IRaSegmentHierarchyItemViewModel> FindNextItem(IEnumerable<IRaSegmentHierarchyItemViewModel> items)
		{
			// Yields the items after the first one that is the same reference as SelectedItem, or
			// nothing if none is.
			return items
					.SkipWhile(i => i != SelectedItem)
					.Skip(1);
		}

		private bool IsSelectedFolderContainsNotAllHierarchySegments()
		{
			return GetSegmentsCount(SelectedItem.Id) < GetSegmentsCount();
		}

		private bool IsSelectedSegmentNotLastRemainingSegment()
		{
			return GetSegmentsCount() > 1;
		}

		#endregion Private Methods
	}
}
