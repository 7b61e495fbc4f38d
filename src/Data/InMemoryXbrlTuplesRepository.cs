/*
 * Stores XBRL tuples in an indexed collection; adds, updates and removals are scheduled through
 * the base class and applied by SaveChanges. Indexes by id, element name, tuple reference and
 * document segment let the queries avoid scanning all items. RemovedItems is indexed by id, so
 * GetSafeRemovedItems and Restore can look tuples up there. Plain removal by id fails on an
 * unknown id, while the safe and restore paths skip ids they cannot find.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Collections;
using Data.Interfaces;
using EnsureThat;

namespace Data
{
    public class InMemoryXbrlTuplesRepository :
        RestorableDocumentDataRepositoryBase<IXbrlTuple>,
        IXbrlTuplesRepository
    {
        /// <summary>
        /// Static, so every instance uses the same keys for its indices; the keys only need to be
        /// distinct from one another.
        /// </summary>
        private readonly static Guid TuplesByIdIndexId = Guid.NewGuid();
        private readonly static Guid TuplesByElementNameIndexId = Guid.NewGuid();
        private readonly static Guid TuplesByTupleRefIndexId = Guid.NewGuid();
        private readonly static Guid TuplesByDocumentSegmentIdIndexId = Guid.NewGuid();

        public InMemoryXbrlTuplesRepository()
        {
            CreateIndices();
        }

        private void CreateIndices()
        {
            // Id uses a dictionary index, one tuple per key, while the other three use lookups
            // that can return many tuples per key.
            ItemCollection.CreateIndex(TuplesByIdIndexId, a => a.Id, ObjectIndexType.Dictionary);
            ItemCollection.CreateIndex(TuplesByElementNameIndexId,
                a => a.ElementName, ObjectIndexType.Lookup);
            ItemCollection.CreateIndex(TuplesByTupleRefIndexId,
                a => a.TupleRef, ObjectIndexType.Lookup);
            ItemCollection.CreateIndex(TuplesByDocumentSegmentIdIndexId,
                a => a.DocumentSegmentId, ObjectIndexType.Lookup);

            // Only the id index exists on RemovedItems, which is all GetSafeRemovedItems and
            // Restore need.
            RemovedItems.CreateIndex(TuplesByIdIndexId, a => a.Id, ObjectIndexType.Dictionary);
        }

        public IReadOnlyCollection<IXbrlTuple> Items => ItemCollection.GetItems();

        public void Add(IXbrlTuple tuple)
        {
            Ensure.That(tuple, nameof(tuple)).IsNotNull();

            ScheduleAdd(tuple);
        }

        public void AddRange(IEnumerable<IXbrlTuple> tuples)
        {
            Ensure.That(tuples, nameof(tuples)).IsNotNull();

            ScheduleAdd(tuples);
        }

        public void Remove(string tupleId)
        {
            Ensure.That(tupleId, nameof(tupleId)).IsNotNullOrWhiteSpace();

            // Find throws InvalidOperationException for an unknown id, so nothing is scheduled in
            // that case.
            var tuple = Find(tupleId);

            ScheduleRemove(tuple);
        }

        public void Update(IXbrlTuple tuple)
        {
            Ensure.That(tuple, nameof(tuple)).IsNotNull();

            ScheduleUpdate(tuple);
        }

        public void Remove(IXbrlTuple tuple)
        {
            Ensure.That(tuple, nameof(tuple)).IsNotNull();

            ScheduleRemove(tuple);
        }

        public void RemoveRange(IEnumerable<IXbrlTuple> tuples)
        {
            Ensure.That(tuples, nameof(tuples)).IsNotNull();

            ScheduleRemove(tuples);
        }

        public void RemoveRange(IEnumerable<string> tupleIds)
        {
            Ensure.That(tupleIds, nameof(tupleIds)).IsNotNull();

            // Select is lazy, so Find runs, and can throw for an unknown id, only while
            // ScheduleRemove enumerates the sequence.
            var tuplesToRemove = tupleIds.Select(Find);

            ScheduleRemove(tuplesToRemove);
        }

        public void Clear()
        {
            // Schedules removal of every current item rather than emptying the collection at once.
            ScheduleRemove(Items);
        }

        public IXbrlTuple Find(string tupleId)
        {
            Ensure.That(tupleId, nameof(tupleId)).IsNotNullOrWhiteSpace();

            var tuple = TryFind(tupleId);

            if (tuple == null)
            {
                // TryFind returning null is turned into an exception here; callers that expect
                // misses should use TryFind or Contains.
                throw new InvalidOperationException(
                    "Tuple not found: " + tupleId);
            }

            return tuple;
        }

        public IXbrlTuple TryFind(string tupleId)
        {
            Ensure.That(tupleId, nameof(tupleId)).IsNotNullOrWhiteSpace();

            return ItemCollection.GetItem(TuplesByIdIndexId,
                tupleId);
        }

        public void SafeRemoveRange(IEnumerable<string> tupleIds)
        {
            Ensure.That(tupleIds, nameof(tupleIds)).IsNotNull();

            // Unknown ids are dropped instead of throwing, and ToList fixes the set before it is
            // scheduled.
            var tuplesToRemove = tupleIds
                .Select(TryFind)
                .Where(a => a != null)
                .ToList();

            ScheduleSafeRemove(tuplesToRemove);
        }

        public IReadOnlyCollection<IXbrlTuple> GetSafeRemovedItems(IEnumerable<string> tupleIds)
        {
            Ensure.That(tupleIds, nameof(tupleIds)).IsNotNull();

            return tupleIds
                .Select(id => RemovedItems.GetItem(TuplesByIdIndexId,
                    id))
                .Where(a => a != null)
                .ToList();
        }

        public void Restore(IEnumerable<string> tupleIds)
        {
            Ensure.That(tupleIds, nameof(tupleIds)).IsNotNull();

            // Ids not found among removed tuples are skipped silently.
            var tuplesToRestore = tupleIds
                .Select(aid => RemovedItems.GetItem(TuplesByIdIndexId,
                    aid))
                .Where(a => a != null)
                .ToList();

            ScheduleRestore(tuplesToRestore);
        }

        public bool Contains(string tupleId)
        {
            Ensure.That(tupleId, nameof(tupleId)).IsNotNullOrWhiteSpace();

            return TryFind(tupleId) != null;
        }

        public void ClearDocumentSegment(Guid documentSegmentId)
        {
            // All tuples of the segment, taken from the segment index, are scheduled for removal
            // in one call.
            var tuplesToRemove = ItemCollection.GetItems(
                TuplesByDocumentSegmentIdIndexId, documentSegmentId);

            ScheduleRemove(tuplesToRemove);
        }

        public void SaveChanges()
        {
            // Exposes the base class's SaveChanges as a public member of this repository.
            base.SaveChanges();
        }

        public bool IsEmpty => !ItemCollection.GetItems().Any();

        public IReadOnlyCollection<IXbrlTuple> GetTuplesByDocumentSegmentId(Guid documentSegmentId)
        {
            // ToList copies the index result, so later changes to the collection do not alter the
            // returned list.
            return ItemCollection
                .GetItems(TuplesByDocumentSegmentIdIndexId, documentSegmentId)
                .ToList();
        }

        public IReadOnlyCollection<IXbrlTuple> GetTuplesByTupleRef(string tupleRef)
        {
            Ensure.That(tupleRef, nameof(tupleRef)).IsNotNullOrWhiteSpace();

            return ItemCollection
                .GetItems(TuplesByTupleRefIndexId, tupleRef)
                .ToList();
        }

        public IReadOnlyCollection<IXbrlTuple> GetTuplesByElementName(string elementName)
        {
            Ensure.That(elementName, nameof(elementName)).IsNotNullOrWhiteSpace();

            return ItemCollection
                .GetItems(TuplesByElementNameIndexId, elementName)
                .ToList();
        }
    }
}
