/*
 * Keeps XBRL footnotes in the restorable base class. ItemCollection is indexed by footnote Id
 * (dictionary) and SegmentId (lookup), and RemovedItems is indexed by Id only. All changes go
 * through the base class's Schedule methods, and SaveChanges forwards to the base. Safe removal is
 * a round trip: SafeRemoveRange schedules the footnotes it finds, GetSafeRemovedItems reads them
 * back from RemovedItems by Id, and Restore schedules exactly those for restoring.
 * ClearDocumentSegment and GetFootnotesBySegmentId both use the SegmentId lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Collections;
using Common.Extensions;
using Data.Interfaces;
using EnsureThat;

namespace Data
{
    internal sealed class InMemoryXbrlFootnotesRepository : RestorableDocumentDataRepositoryBase<IXbrlFootnote>, IXbrlFootnotesRepository
    {
        private static readonly Guid FootnoteByIdIndexId = Guid.NewGuid();
        private static readonly Guid FootnoteBySegmentIdIndexId = Guid.NewGuid();

        public InMemoryXbrlFootnotesRepository()
        {
            CreateIndices();
        }

        private void CreateIndices()
        {
            ItemCollection.CreateIndex(FootnoteByIdIndexId, f => f.Id, ObjectIndexType.Dictionary);
            ItemCollection.CreateIndex(FootnoteBySegmentIdIndexId, f => f.SegmentId, ObjectIndexType.Lookup);
            // RemovedItems needs only the Id index, because GetSafeRemovedItems is the only code
            // that reads it by key.
            RemovedItems.CreateIndex(FootnoteByIdIndexId, f => f.Id, ObjectIndexType.Dictionary);
        }

        public IReadOnlyCollection<IXbrlFootnote> Items => ItemCollection.GetItems();

        public void Add(IXbrlFootnote footnote)
        {
            Ensure.That(footnote, nameof(footnote)).IsNotNull();

            ScheduleAdd(footnote);
        }

        public void AddRange(IEnumerable<IXbrlFootnote> footnotes)
        {
            Ensure.That(footnotes, nameof(footnotes)).IsNotNull();

            ScheduleAdd(footnotes);
        }

        public void Remove(string footnoteId)
        {
            // Find throws InvalidOperationException for an unknown id, and Ensure throws for a
            // blank one, before anything is scheduled.
            ScheduleRemove(Find(footnoteId));
        }

        public void RemoveRange(IEnumerable<string> footnoteIds)
        {
            // Select is lazy, so each Find runs only as ScheduleRemove enumerates the ids, and an
            // unknown id throws at that point. A null sequence makes Select throw
            // ArgumentNullException.
            ScheduleRemove(footnoteIds.Select(Find));
        }

        public void Remove(IXbrlFootnote footnote)
        {
            Ensure.That(footnote, nameof(footnote)).IsNotNull();

            ScheduleRemove(footnote);
        }

        public void RemoveRange(IEnumerable<IXbrlFootnote> footnotes)
        {
            Ensure.That(footnotes, nameof(footnotes)).IsNotNull();

            ScheduleRemove(footnotes);
        }

        public void Update(IXbrlFootnote footnote)
        {
            Ensure.That(footnote, nameof(footnote)).IsNotNull();

            ScheduleUpdate(footnote);
        }

        public void Clear()
        {
            // Clearing is a scheduled removal of the current Items, so it goes through the same
            // path as any other removal.
            ScheduleRemove(Items);
        }

        public IReadOnlyCollection<IXbrlFootnote> GetFootnotes(IEnumerable<string> footnoteIds)
        {
            Ensure.That(footnoteIds, nameof(footnoteIds)).IsNotNull();

            // Unknown ids are skipped and the results follow input order. For example, ids "a",
            // "x", "b" with no "x" stored give footnotes a and b.
            return footnoteIds.Select(TryFind).Where(t => t != null).ToReadOnly();
        }

        public IXbrlFootnote Find(string footnoteId)
        {
            return TryFind(footnoteId) ?? throw new InvalidOperationException("XbrlFootnote was not found: " + footnoteId);
        }

        public IXbrlFootnote TryFind(string footnoteId)
        {
            Ensure.That(footnoteId, nameof(footnoteId)).IsNotNullOrWhiteSpace();

            return ItemCollection.GetItem(FootnoteByIdIndexId, footnoteId);
        }

        public bool Contains(string footnoteId)
        {
            return TryFind(footnoteId) != null;
        }

        public bool IsEmpty => !Items.Any();

        public void SaveChanges()
        {
            base.SaveChanges();
        }

        public void SafeRemoveRange(IEnumerable<string> footnoteIds)
        {
            Ensure.That(footnoteIds, nameof(footnoteIds)).IsNotNull();

            // Unlike RemoveRange over ids, this drops unknown ids instead of throwing.
            ScheduleSafeRemove(footnoteIds.Select(TryFind).Where(f => f != null).ToReadOnly());
        }

        public IReadOnlyCollection<IXbrlFootnote> GetSafeRemovedItems(IEnumerable<string> footnoteIds)
        {
            Ensure.That(footnoteIds, nameof(footnoteIds)).IsNotNull();

            // This reads RemovedItems, not ItemCollection, so it returns only footnotes already
            // present there.
            return footnoteIds.Select(fi => RemovedItems.GetItem(FootnoteByIdIndexId, fi)).Where(fi => fi != null).ToReadOnly();
        }

        public void Restore(IEnumerable<string> footnoteIds)
        {
            ScheduleRestore(GetSafeRemovedItems(footnoteIds));
        }

        public void ClearDocumentSegment(Guid segmentId)
        {
            ScheduleRemove(ItemCollection.GetItems(FootnoteBySegmentIdIndexId, segmentId));
        }

        public IReadOnlyCollection<IXbrlFootnote> GetFootnotesBySegmentId(Guid segmentId)
        {
            return ItemCollection.GetItems(FootnoteBySegmentIdIndexId, segmentId);
        }
    }
}
