/*
 * Keeps tag anchors in an in-memory store whose item collection is indexed by id, table, document
 * segment, adaptor type, name and the do-not-print flag, so lookups go through an index rather
 * than a scan. The public methods check their arguments with EnsureThat and then pass adds,
 * updates, removals and restores to the base class's Schedule methods. SaveChanges forwards to the
 * base class. Removed anchors sit in a separate RemovedItems collection, indexed by id only, from
 * which GetSafeRemovedItems and Restore read them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EnsureThat;
using Common;
using Common.Collections;
using Common.Extensions;
using Data.Interfaces;

namespace Data;

public class InMemoryTagAnchorsRepository :
    RestorableDocumentDataRepositoryBase<ITagAnchor>,
    ITagAnchorsRepository
{
    /// <summary>
    /// Index keys come from Guid.NewGuid, so they are new in each process. They are static, so
    /// every instance registers its indices under the same keys.
    /// </summary>
    private static readonly Guid AnchorByAnchorIdIndexId = Guid.NewGuid();

    private static readonly Guid AnchorsByTableIdIndexId = Guid.NewGuid();

    private static readonly Guid AnchorsByDocumentSegmentIdIndexId = Guid.NewGuid();

    private static readonly Guid AnchorsByAdapterTypeIndexId = Guid.NewGuid();

    private static readonly Guid AnchorsByNameIndexId = Guid.NewGuid();

    private static readonly Guid NonPrintableAnchorsIndexId = Guid.NewGuid();


    /// <summary>
    /// The indices must exist before any GetItemSafely or GetItemsSafely call names them by key, so
    /// they are built here.
    /// </summary>
    public InMemoryTagAnchorsRepository() => this.CreateIndices();


    private void CreateIndices()
    {
        this.ItemCollection.CreateIndex(AnchorByAnchorIdIndexId, a => a.Id, ObjectIndexType.Dictionary);

        this.ItemCollection.CreateIndex(AnchorsByTableIdIndexId, a => a.TableReferenceId,
            ObjectIndexType.Lookup);

        this.ItemCollection.CreateIndex(AnchorsByDocumentSegmentIdIndexId, a => a.DocumentSegmentId,
            ObjectIndexType.Lookup);

        this.ItemCollection.CreateIndex(AnchorsByAdapterTypeIndexId, a => a.Data.AdaptorType,
            ObjectIndexType.Lookup);

        this.ItemCollection.CreateIndex(AnchorsByNameIndexId, a => a.Name.AsValue(), ObjectIndexType.Lookup);

        this.ItemCollection.CreateIndex(NonPrintableAnchorsIndexId, a => a.Data.DoNotPrint,
            ObjectIndexType.Lookup);

        // Only the id index is built on RemovedItems, which is why the restore methods take ids
        // rather than tables or segments.
        this.RemovedItems.CreateIndex(AnchorByAnchorIdIndexId, a => a.Id, ObjectIndexType.Dictionary);
    }

    #region ITagAnchorsRepository Members

    public IReadOnlyCollection<ITagAnchor> Items => this.GetItemsSafely();

    public void Add(ITagAnchor anchor)
    {
        Ensure.That(anchor, nameof(anchor)).IsNotNull();

        this.ScheduleAdd(anchor);
    }

    public void AddRange(IEnumerable<ITagAnchor> anchors)
    {
        Ensure.That(anchors, nameof(anchors)).IsNotNull();

        this.ScheduleAdd(anchors);
    }

    public void Remove(string anchorId)
    {
        Ensure.That(anchorId, nameof(anchorId)).IsNotNullOrWhiteSpace();

        // Find throws InvalidOperationException for an unknown id, so a missing anchor fails here
        // and nothing is scheduled.
        var anchor = this.Find(anchorId);
        this.ScheduleRemove(anchor);
    }

    public void Update(ITagAnchor anchor)
    {
        Ensure.That(anchor, nameof(anchor)).IsNotNull();

        this.ScheduleUpdate(anchor);
    }

    public void Remove(ITagAnchor anchor)
    {
        Ensure.That(anchor, nameof(anchor)).IsNotNull();

        this.ScheduleRemove(anchor);
    }

    public void RemoveRange(IEnumerable<ITagAnchor> anchors)
    {
        Ensure.That(anchors, nameof(anchors)).IsNotNull();

        this.ScheduleRemove(anchors);
    }

    public void RemoveRange(IEnumerable<string> anchorIds)
    {
        Ensure.That(anchorIds, nameof(anchorIds)).IsNotNull();

        // The Select is lazy, so each Find runs only when ScheduleRemove enumerates the sequence.
        // An unknown id then throws at that point.
        var toRemove = anchorIds.Select(anid => this.Find(anid));
        this.ScheduleRemove(toRemove);
    }

    /// <summary>
    /// Items is read once, so whatever was present at the call is what gets scheduled for removal.
    /// </summary>
    public void Clear() => this.ScheduleRemove(Items);

    public ITagAnchor Find(string anchorId)
    {
        Ensure.That(anchorId, nameof(anchorId)).IsNotNullOrWhiteSpace();

        var anchor = this.TryFind(anchorId);
        // A null from TryFind means not found, and it becomes an exception that carries the id.
        return anchor ?? throw new InvalidOperationException("Anchor not found: " + anchorId);
    }

    public ITagAnchor TryFind(string anchorId)
    {
        Ensure.That(anchorId, nameof(anchorId)).IsNotNullOrWhiteSpace();

        return this.GetItemSafely(AnchorByAnchorIdIndexId, anchorId);
    }

    public void SafeRemoveRange(IEnumerable<string> anchorIds)
    {
        Ensure.That(anchorIds, nameof(anchorIds)).IsNotNull();

        // Unknown ids are dropped instead of throwing. ToList fixes the set of anchors before they
        // are scheduled.
        var toRemove = anchorIds.Select(anid => this.TryFind(anid)).Where(a => a is not null).ToList();
        this.ScheduleSafeRemove(toRemove);
    }

    public IReadOnlyCollection<ITagAnchor> GetSafeRemovedItems(IEnumerable<string> anchorIds)
    {
        Ensure.That(anchorIds, nameof(anchorIds)).IsNotNull();

        // Ids missing from RemovedItems are skipped. A duplicate id yields its anchor once per
        // occurrence.
        return anchorIds
            .Select(aid => this.RemovedItems.GetItem(AnchorByAnchorIdIndexId, aid))
            .Where(a => a is not null)
            .ToList()
            .AsReadOnly();
    }

    public void Restore(IEnumerable<string> anchorIds)
    {
        Ensure.That(anchorIds, nameof(anchorIds)).IsNotNull();

        // Only anchors found in RemovedItems are restored. Unknown ids are ignored silently.
        var toRestore = anchorIds
            .Select(aid => this.RemovedItems.GetItem(AnchorByAnchorIdIndexId, aid))
            .Where(a => a is not null)
            .ToList();
        this.ScheduleRestore(toRestore);
    }

    public bool Contains(string anchorId)
    {
        // A null or whitespace id throws here rather than returning false.
        Ensure.That(anchorId, nameof(anchorId)).IsNotNullOrWhiteSpace();

        return this.TryFind(anchorId) is not null;
    }

    public void ClearTable(string tableId)
    {
        Ensure.That(tableId, nameof(tableId)).IsNotNullOrWhiteSpace();

        var anchorsToClears = this.GetItemsSafely(AnchorsByTableIdIndexId, tableId);
        this.ScheduleRemove(anchorsToClears);
    }

    /// <summary>
    /// There is no guard on this argument, so Guid.Empty is looked up like any other segment id.
    /// </summary>
    public void ClearDocumentSegment(Guid documentSegmentId)
    {
        var anchorsToClears = this.GetItemsSafely(AnchorsByDocumentSegmentIdIndexId, documentSegmentId);
        this.ScheduleRemove(anchorsToClears);
    }

    /// <summary>
    /// Hides the base method with new so the interface gets a public SaveChanges.
    /// </summary>
    public new void SaveChanges() => base.SaveChanges();

    #endregion

    #region ITransactionalRepository<TagAnchor, string> Members

    /// <summary>
    /// Reads ItemCollection directly.
    /// </summary>
    public bool IsEmpty => this.ItemCollection.IsEmpty;

    #endregion

    #region ITagAnchorRepository Members

    public IReadOnlyCollection<ITagAnchor> GetAnchors(IEnumerable<string> anchorIds)
    {
        Ensure.That(anchorIds, nameof(anchorIds)).IsNotNull();

        // Results follow the order of the given ids. Missing ids are dropped, and a repeated id
        // gives repeated anchors.
        return anchorIds
            .Select(anid => this.TryFind(anid))
            .Where(a => a is not null)
            .ToReadOnly();
    }

    public IReadOnlyCollection<ITagAnchor> GetAnchorsByTableId(string tableId)
    {
        Ensure.That(tableId, nameof(tableId)).IsNotNullOrWhiteSpace();

        return this.GetItemsSafely(AnchorsByTableIdIndexId, tableId);
    }

    public IReadOnlyCollection<ITagAnchor> GetAnchorsByDocumentSegmentId(Guid documentSegmentId)
    {
        return this.GetItemsSafely(AnchorsByDocumentSegmentIdIndexId, documentSegmentId).ToReadOnly();
    }

    public IReadOnlyCollection<string> GetAnchorIdsByDocumentSegmentId(Guid documentSegmentId)
    {
        return this.GetAnchorsByDocumentSegmentId(documentSegmentId).Select(a => a.Id).ToReadOnly();
    }

    public IReadOnlyCollection<ITagAnchor> GetAnchorsByAdaptorType(string adaptorType)
    {
        Ensure.That(adaptorType, nameof(adaptorType)).IsNotNullOrWhiteSpace();

        return this.GetItemsSafely(AnchorsByAdapterTypeIndexId, adaptorType).ToReadOnly();
    }

    public IReadOnlyCollection<ITagAnchor> GetAnchorsByAdaptorType(string adaptorType, IEnumerable<string> anchorIds)
    {
        Ensure.That(adaptorType, nameof(adaptorType)).IsNotNullOrWhiteSpace();
        Ensure.That(anchorIds, nameof(anchorIds)).IsNotNull();

        // The filter works over the given ids rather than the adaptor-type index, and it compares
        // adaptor type with an ordinal string equality.
        return anchorIds
            .Select(aid => this.TryFind(aid))
            .Where(a => a is not null)
            .Where(a => a.Data.AdaptorType == adaptorType)
            .ToReadOnly();
    }

    public IReadOnlyCollection<ITagAnchor> GetConfigurableAnchorsByAdaptorType(string adaptorType)
    {
        Ensure.That(adaptorType, nameof(adaptorType)).IsNotNullOrWhiteSpace();

        // Starts from the adaptor-type index and keeps only anchors whose data supports
        // configuration.
        return this.GetItemsSafely(AnchorsByAdapterTypeIndexId, adaptorType)
            .Where(a => a.Data.SupportsConfiguration)
            .ToReadOnly();
    }

    public IReadOnlyCollection<ITagAnchor> GetConfigurableAnchorsByAdaptorType(string adaptorType,
        IEnumerable<string> anchorIds)
    {
        Ensure.That(adaptorType, nameof(adaptorType)).IsNotNullOrWhiteSpace();
        Ensure.That(anchorIds, nameof(anchorIds)).IsNotNull();

        // Same as the id-based adaptor filter, with the configuration check added last.
        return anchorIds
            .Select(aid => this.TryFind(aid))
            .Where(a => a is not null)
            .Where(a => a.Data.AdaptorType == adaptorType)
            .Where(a => a.Data.SupportsConfiguration)
            .ToReadOnly();
    }

    public bool DoesTagAnchorHaveUniqueName(string tagAnchorId)
    {
        Ensure.That(tagAnchorId, nameof(tagAnchorId)).IsNotNullOrWhiteSpace();

        var anchor = this.TryFind(tagAnchorId);
        // Returns false when the anchor is missing or Match finds no name. Otherwise the name
        // index counts every anchor that shares the name.
        if (anchor is not null && anchor.Name.Match(out var anchorName))
        {
            // Example: if two anchors are both named Total, the lookup holds 2 and the result is
            // false. A name used by this anchor alone gives a count of 1 and true.
            return this.GetItemsSafely(AnchorsByNameIndexId, anchorName).Count == 1;
        }

        return false;
    }

    public IReadOnlyCollection<ITagAnchor> GetNonPrintableAnchors()
    {
        // The index is keyed on DoNotPrint, so the key true selects the non-printable anchors.
        return this.GetItemsSafely(NonPrintableAnchorsIndexId, true);
    }

    public IReadOnlyCollection<string> GetAllAnchorIds()
    {
        return this.Items.Select(a => a.Id).ToReadOnly();
    }

    #endregion
}
