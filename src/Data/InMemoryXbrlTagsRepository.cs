/*
 * Keeps XBRL tags in memory in an indexed collection inherited from a restorable repository base.
 * It answers lookups by id, table, document segment, element name, data type, several reference
 * fields and flag values. Mutating methods check their arguments and pass tags to the base class's
 * Schedule* methods; they never edit ItemCollection directly, and SaveChanges passes through to
 * the base. A second indexed collection, RemovedItems, is searched by id for Restore and
 * GetSafeRemovedItems. When the base reports added or removed items, the overrides raise
 * CollectionChanged unless notifications are disabled.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Common;
using Common.Collections;
using Common.Extensions;
using Data.Enums;
using Data.Interfaces;
using EnsureThat;

namespace Data
{
	public class InMemoryXbrlTagsRepository : RestorableDocumentDataRepositoryBase<IXbrlTag>, IXbrlTagsRepository
	{
		//indices
		private static readonly Guid TagsByTagIdIndexId = Guid.NewGuid();
		/// <summary>
		/// These static keys, including the one above, are shared by every repository instance.
		/// They only identify an index in CreateIndex, RemoveIndex, GetItem and GetItems calls.
		/// </summary>
		private static readonly Guid TagsByTableIdIndexId = Guid.NewGuid();
		private static readonly Guid TagsByDocumentSegmentIdIndexId = Guid.NewGuid();
		private static readonly Guid TagsByElementNameIndexId = Guid.NewGuid();
		private static readonly Guid TagsByDataTypeIndexId = Guid.NewGuid();
		private static readonly Guid TagsByUnitRefIndexId = Guid.NewGuid();
		private static readonly Guid TagsByPeriodRefIndexId = Guid.NewGuid();
		private static readonly Guid TagsByEntityRefIndexId = Guid.NewGuid();
		private static readonly Guid TagsByAnchorRefIndexId = Guid.NewGuid();
		private static readonly Guid TagsByTupleRefIndexId = Guid.NewGuid();
		/// <summary>
		/// This key and the two below index a bool, so their lookups have only the keys true and
		/// false.
		/// </summary>
		private static readonly Guid TupleTagsIndexId = Guid.NewGuid();
		private static readonly Guid HiddenTagsIndexId = Guid.NewGuid();
		private static readonly Guid TagsWithUnitRefsIndexId = Guid.NewGuid();

		/// <summary>
		/// Read by RaiseTagsChanged; it starts true, so events fire until DisableNotifications is
		/// called.
		/// </summary>
		private bool _isNotificationEnabled = true;


		public InMemoryXbrlTagsRepository()
		{
			// The indices must exist before any lookup or Schedule* call uses their keys, so they
			// are built in the constructor.
			CreateIndices();
		}

		private void CreateIndices()
		{
			// Only the Id index is a Dictionary and is read with GetItem; the others are Lookup
			// indices, read with GetItems for a key.
			ItemCollection.CreateIndex(TagsByTagIdIndexId, t => t.Id, ObjectIndexType.Dictionary);
			ItemCollection.CreateIndex(TagsByTableIdIndexId, t => t.TableReferenceId, ObjectIndexType.Lookup);
			ItemCollection.CreateIndex(TagsByDocumentSegmentIdIndexId, t => t.DocumentSegmentId, ObjectIndexType.Lookup);
			ItemCollection.CreateIndex(TagsByElementNameIndexId, t => t.ElementName, ObjectIndexType.Lookup);
			ItemCollection.CreateIndex(TagsByDataTypeIndexId, t => t.DataType, ObjectIndexType.Lookup);
			ItemCollection.CreateIndex(TagsByUnitRefIndexId, t => t.UnitRef, ObjectIndexType.Lookup);
			ItemCollection.CreateIndex(TagsByPeriodRefIndexId, t => t.PeriodRef, ObjectIndexType.Lookup);
			ItemCollection.CreateIndex(TagsByEntityRefIndexId, t => t.EntityRef, ObjectIndexType.Lookup);
			ItemCollection.CreateIndex(TagsByAnchorRefIndexId, t => t.AnchorRef, ObjectIndexType.Lookup);
			ItemCollection.CreateIndex(TagsByTupleRefIndexId, t => t.TupleRef, ObjectIndexType.Lookup);
			ItemCollection.CreateIndex(TupleTagsIndexId, t => t.HasTupleRef, ObjectIndexType.Lookup);
			ItemCollection.CreateIndex(HiddenTagsIndexId, t => t.IsHidden, ObjectIndexType.Lookup);
			ItemCollection.CreateIndex(TagsWithUnitRefsIndexId, t => t.HasUnitReference, ObjectIndexType.Lookup);

			// RemovedItems gets only the Id index, which is all that GetSafeRemovedItems(ids) and
			// Restore query.
			RemovedItems.CreateIndex(TagsByTagIdIndexId, t => t.Id, ObjectIndexType.Dictionary);
		}

		public IReadOnlyCollection<IXbrlTag> Items => ItemCollection.GetItems();

		public void Add(IXbrlTag tag)
		{
			Ensure.That(tag, nameof(tag)).IsNotNull();
			ScheduleAdd(tag);
		}

		public void AddRange(IEnumerable<IXbrlTag> tags)
		{
			Ensure.That(tags, nameof(tags)).IsNotNull();
			ScheduleAdd(tags);
		}

		public void Remove(string tagId)
		{
			Ensure.That(tagId, nameof(tagId)).IsNotNullOrWhiteSpace();

			// Find throws InvalidOperationException for an unknown id, so this overload fails
			// where RemoveRange(ids) would skip the id.
			var tag = Find(tagId);
			Remove(tag);
		}

		public void Update(IXbrlTag tag)
		{
			Ensure.That(tag, nameof(tag)).IsNotNull();
			ScheduleUpdate(tag);
		}

		public void Remove(IXbrlTag tag)
		{
			Ensure.That(tag, nameof(tag)).IsNotNull();
			ScheduleRemove(tag);
		}

		public void RemoveRange(IEnumerable<IXbrlTag> tags)
		{
			Ensure.That(tags, nameof(tags)).IsNotNull();
			ScheduleRemove(tags);
		}

		public void RemoveRange(IEnumerable<string> tagIds)
		{
			Ensure.That(tagIds, nameof(tagIds)).IsNotNull();

			// Ids are resolved now through TryFind, and unknown ids are dropped: for ids "a" and
			// "x" with only "a" stored, one tag is scheduled. TryFind rejects null or blank ids,
			// so one such id makes the whole call throw.
			var tagsToRemove = tagIds
				.Select(TryFind)
				.Where(t => t != null)
				.ToList();

			ScheduleRemove(tagsToRemove);
		}

		public void Clear()
		{
			ScheduleRemove(Items);
		}

		public IXbrlTag Find(string tagId)
		{
			Ensure.That(tagId, nameof(tagId)).IsNotNullOrWhiteSpace();

			var result = TryFind(tagId);

			if (result == null)
			{
				throw new InvalidOperationException("XbrlTag not found: " + tagId);
			}

			return result;
		}

		public IXbrlTag TryFind(string tagId)
		{
			Ensure.That(tagId, nameof(tagId)).IsNotNullOrWhiteSpace();

			return ItemCollection.GetItem(TagsByTagIdIndexId, tagId);
		}

		public void SafeRemoveRange(IEnumerable<string> tagIds)
		{
			Ensure.That(tagIds, nameof(tagIds)).IsNotNull();

			// Resolves ids the same way as RemoveRange(ids); only the scheduling call differs.
			var tagsToRemove = tagIds
				.Select(TryFind)
				.Where(t => t != null)
				.ToList();

			ScheduleSafeRemove(tagsToRemove);
		}

		public IReadOnlyCollection<IXbrlTag> GetSafeRemovedItems(IEnumerable<string> tagIds)
		{
			Ensure.That(tagIds, nameof(tagIds)).IsNotNull();

			// Looks ids up in RemovedItems, not ItemCollection, and skips ids not found there.
			return tagIds
				.Select(tid => RemovedItems.GetItem(TagsByTagIdIndexId, tid))
				.Where(a => a != null)
				.ToReadOnly();
		}

		public IReadOnlyCollection<IXbrlTag> GetSafeRemovedItems()
		{
			return RemovedItems.GetItems();
		}

		public void Restore(IEnumerable<string> tagIds)
		{
			Ensure.That(tagIds, nameof(tagIds)).IsNotNull();

			// Ids absent from RemovedItems are skipped, so only tags found there are scheduled for
			// restore.
			var itemsToRestore = tagIds
				.Select(tid => RemovedItems.GetItem(TagsByTagIdIndexId, tid))
				.Where(t => t != null)
				.ToList();

			ScheduleRestore(itemsToRestore);
		}

		public void ClearTable(string tableId)
		{
			Ensure.That(tableId, nameof(tableId)).IsNotNullOrWhiteSpace();

			// Only tags currently in ItemCollection under this table id are scheduled;
			// ClearDocumentSegment does the same by segment id, with no argument check.
			var itemsToRemove = ItemCollection.GetItems(TagsByTableIdIndexId, tableId);
			ScheduleRemove(itemsToRemove);
		}

		public void ClearDocumentSegment(Guid documentSegmentId)
		{
			var itemsToRemove = ItemCollection.GetItems(TagsByDocumentSegmentIdIndexId, documentSegmentId);
			ScheduleRemove(itemsToRemove);
		}

		public bool Contains(string tagId)
		{
			Ensure.That(tagId, nameof(tagId)).IsNotNullOrWhiteSpace();

			return TryFind(tagId) != null;
		}

		public bool ContainsTagsWithElementName(string elementName)
		{
			Ensure.That(elementName, nameof(elementName)).IsNotNullOrWhiteSpace();

			// Goes through GetFactsByElementName, which repeats the argument check.
			return GetFactsByElementName(elementName).Any();
		}

		public void SaveChanges()
		{
			// Public pass-through that exposes the base class's save on this type.
			base.SaveChanges();
		}

		public void OptimizeFor(RatDocumentType ratDocumentType)
		{
			// Rebuilds the anchor-ref index under the same key: it is removed first, then
			// recreated as a Dictionary for FixedFormat or a Lookup for FreeFormat. Any other
			// value leaves the index unchanged. GetTagsByAnchorRef and GetTagsByAnchorRefs read
			// whichever index is current.
			switch (ratDocumentType)
			{
				case RatDocumentType.FixedFormat:
					ItemCollection.RemoveIndex(TagsByAnchorRefIndexId);
					ItemCollection.CreateIndex(TagsByAnchorRefIndexId, t => t.AnchorRef, ObjectIndexType.Dictionary);
					break;

				case RatDocumentType.FreeFormat:
					ItemCollection.RemoveIndex(TagsByAnchorRefIndexId);
					ItemCollection.CreateIndex(TagsByAnchorRefIndexId, t => t.AnchorRef, ObjectIndexType.Lookup);
					break;
			}
		}

		public bool IsEmpty => ItemCollection.IsEmpty;

		public IReadOnlyCollection<IXbrlTag> GetTags(IEnumerable<string> tagIds)
		{
			Ensure.That(tagIds, nameof(tagIds)).IsNotNull();

			return tagIds.Select(TryFind).Where(t => t != null).ToReadOnly();
		}

		public IReadOnlyCollection<IXbrlTag> GetTagsByTableId(string tableId)
		{
			Ensure.That(tableId, nameof(tableId)).IsNotNullOrWhiteSpace();

			return ItemCollection.GetItems(TagsByTableIdIndexId, tableId);
		}

		public IReadOnlyCollection<IXbrlTag> GetTagsByDocumentSegmentId(Guid documentSegmentId)
		{
			return ItemCollection.GetItems(TagsByDocumentSegmentIdIndexId, documentSegmentId);
		}

		public IReadOnlyCollection<IXbrlFact> GetFactsByElementName(string elementName)
		{
			Ensure.That(elementName, nameof(elementName)).IsNotNullOrWhiteSpace();

			return ItemCollection.GetItems(TagsByElementNameIndexId, elementName);
		}

		public IReadOnlyCollection<IXbrlFact> GetAllFacts() => Items;
		/// <summary>
		/// The fact accessors reuse the tag methods and return tags typed as IXbrlFact. FindFact
		/// therefore throws for unknown ids, as Find does, and GetFacts skips them, as GetTags
		/// does.
		/// </summary>
		public IXbrlFact FindFact(string id) => Find(id);
		public IReadOnlyCollection<IXbrlFact> GetFacts(IEnumerable<string> factIds) => GetTags(factIds);
		public IReadOnlyCollection<IXbrlTag> GetTagsByDataType(DataType dataType) => ItemCollection.GetItems(TagsByDataTypeIndexId, dataType);
		public IReadOnlyCollection<IXbrlTag> GetTagsByUnitRef(string unitRef)
		{
			Ensure.That(unitRef, nameof(unitRef)).IsNotNullOrWhiteSpace();
			return ItemCollection.GetItems(TagsByUnitRefIndexId, unitRef);
		}
		public IReadOnlyCollection<IXbrlTag> GetTagsByPeriodRef(string periodRef)
		{
			Ensure.That(periodRef, nameof(periodRef)).IsNotNullOrWhiteSpace();
			return ItemCollection.GetItems(TagsByPeriodRefIndexId, periodRef);
		}
		public IReadOnlyCollection<IXbrlTag> GetTagsByEntityRef(string entityRef)
		{
			Ensure.That(entityRef, nameof(entityRef)).IsNotNullOrWhiteSpace();
			return ItemCollection.GetItems(TagsByEntityRefIndexId, entityRef);
		}
		public IReadOnlyCollection<IXbrlTag> GetTagsByAnchorRef(string anchorRef)
		{
			Ensure.That(anchorRef, nameof(anchorRef)).IsNotNullOrWhiteSpace();
			return ItemCollection.GetItems(TagsByAnchorRefIndexId, anchorRef);
		}
		public IReadOnlyCollection<IXbrlTag> GetTagsByAnchorRefs(IEnumerable<string> anchorRefs)
		{
			Ensure.That(anchorRefs, nameof(anchorRefs)).IsNotNull();

			// Results are joined per reference without removing duplicates, so a reference passed
			// twice returns its tags twice. An empty input gives an empty result.
			return anchorRefs
				.SelectMany(aref => ItemCollection.GetItems(TagsByAnchorRefIndexId, aref))
				.ToReadOnly();
		}
		public IReadOnlyCollection<IXbrlTag> GetTagsByTupleRef(string tupleRef)
		{
			Ensure.That(tupleRef, nameof(tupleRef)).IsNotNullOrWhiteSpace();
			return ItemCollection.GetItems(TagsByTupleRefIndexId, tupleRef);
		}
		/// <summary>
		/// On this bool index, true returns tags whose HasTupleRef is true and false returns the
		/// rest.
		/// </summary>
		public IReadOnlyCollection<IXbrlTag> GetTupleTags() => ItemCollection.GetItems(TupleTagsIndexId, true);
		public IReadOnlyCollection<IXbrlTag> GetNonTupleTags() => ItemCollection.GetItems(TupleTagsIndexId, false);
		public IReadOnlyCollection<IXbrlTag> GetHiddenTags() => ItemCollection.GetItems(HiddenTagsIndexId, true);
		public IReadOnlyCollection<IXbrlTag> GetTagsWithUnitReferences() => ItemCollection.GetItems(TagsWithUnitRefsIndexId, true);

		public IReadOnlyCollection<IXbrlTag> GetPreviousPeriodTagsByDataType(DataType dataType)
		{
			// Filters after the data-type lookup. A tag with neither IsPreviousPeriod nor
			// IsCurrentPeriod set appears in neither this method's result nor
			// GetCurrentPeriodTagsByDataType's.
			return ItemCollection
				.GetItems(TagsByDataTypeIndexId, dataType)
				.Where(t => t.IsPreviousPeriod)
				.ToReadOnly();
		}

		public IReadOnlyCollection<IXbrlTag> GetCurrentPeriodTagsByDataType(DataType dataType)
		{
			return ItemCollection
				.GetItems(TagsByDataTypeIndexId, dataType)
				.Where(t => t.IsCurrentPeriod)
				.ToReadOnly();
		}

		/// <summary>
		/// Hides the base member with new to add a null check; calls made through a base-typed
		/// reference bypass this check.
		/// </summary>
		public new void RemoveFromAddedButNotSavedItems(IXbrlTag tag)
		{
			Ensure.That(tag, nameof(tag)).IsNotNull();

			base.RemoveFromAddedButNotSavedItems(tag);
		}

		public event NotifyCollectionChangedEventHandler CollectionChanged;

		public void EnableNotifications()
		{
			_isNotificationEnabled = true;
		}

		public void DisableNotifications()
		{
			_isNotificationEnabled = false;
		}

		/// <summary>
		/// Both overrides receive the items the base reports and route them to RaiseTagsChanged
		/// with the matching action.
		/// </summary>
		protected override void OnItemsAdded(IEnumerable<IXbrlTag> addedItems)
		{
			RaiseTagsChanged(addedItems, NotifyCollectionChangedAction.Add);
		}

		protected override void OnItemsRemoved(IEnumerable<IXbrlTag> removedItems)
		{
			RaiseTagsChanged(removedItems, NotifyCollectionChangedAction.Remove);
		}

		private void RaiseTagsChanged(IEnumerable<IXbrlTag> changedItems, NotifyCollectionChangedAction action)
		{
			// While disabled, events are dropped, not queued, so re-enabling does not replay
			// earlier changes.
			if (!_isNotificationEnabled)
			{
				return;
			}
			// The event args are built only when there is a subscriber. The items are copied into
			// a list because the args take an IList.
			CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(action, changedItems.ToList()));
		}
	}
}
