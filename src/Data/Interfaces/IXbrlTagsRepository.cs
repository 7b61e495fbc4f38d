/*
 * Defines a transactional, restorable store of XBRL tags keyed by string id that also implements
 * IControllableNotifyCollectionChanged. It exposes tags added but not saved, clears tags by table
 * or segment, and answers filtered queries by id set, table, segment, element name, data type,
 * unit, period, entity, anchor and tuple. It also returns hidden, tuple and non-tuple subsets.
 * Facts are read through the same store by id, id set, element name or in full.
 */
namespace Data.Interfaces
{
	using System;
	using System.Collections.Generic;
    using Enums;
    using Common;
	using Common.Collections;

	public interface IXbrlTagsRepository : ITransactionalRepository<IXbrlTag, string>, IRestorableRepository<IXbrlTag, string>, IControllableNotifyCollectionChanged
    {
        IReadOnlyCollection<IXbrlTag> AddedButNotSavedItems { get; }

        void ClearTable(string tableId);
        void ClearDocumentSegment(Guid documentSegmentId);

        bool ContainsTagsWithElementName(string elementName);

        /// <summary>
        /// Takes the document type, free or fixed format, as its only input.
        /// </summary>
        void OptimizeFor(RatDocumentType ratDocumentType);

        IReadOnlyCollection<IXbrlTag> GetTags(IEnumerable<string> tagIds);
        IReadOnlyCollection<IXbrlTag> GetTagsByTableId(string tableId);
        IReadOnlyCollection<IXbrlTag> GetTagsByDocumentSegmentId(Guid documentSegmentId);

        IReadOnlyCollection<IXbrlFact> GetFactsByElementName(string elementName);

        IReadOnlyCollection<IXbrlFact> GetAllFacts();
        IXbrlFact FindFact(string id);
        IReadOnlyCollection<IXbrlFact> GetFacts(IEnumerable<string> factIds);

        IReadOnlyCollection<IXbrlTag> GetTagsByDataType(DataType dataType);
        IReadOnlyCollection<IXbrlTag> GetTagsByUnitRef(string unitRef);
        IReadOnlyCollection<IXbrlTag> GetTagsByPeriodRef(string periodRef);
        IReadOnlyCollection<IXbrlTag> GetTagsByEntityRef(string entityRef);

        IReadOnlyCollection<IXbrlTag> GetTagsByAnchorRef(string anchorRef);
        IReadOnlyCollection<IXbrlTag> GetTagsByAnchorRefs(IEnumerable<string> anchorRefs);

        IReadOnlyCollection<IXbrlTag> GetTagsByTupleRef(string tupleRef);
        IReadOnlyCollection<IXbrlTag> GetTupleTags();
		IReadOnlyCollection<IXbrlTag> GetNonTupleTags();

		IReadOnlyCollection<IXbrlTag> GetHiddenTags();

        IReadOnlyCollection<IXbrlTag> GetTagsWithUnitReferences();

        IReadOnlyCollection<IXbrlTag> GetPreviousPeriodTagsByDataType(DataType dataType);
        IReadOnlyCollection<IXbrlTag> GetCurrentPeriodTagsByDataType(DataType dataType);

        IReadOnlyCollection<IXbrlTag> GetSafeRemovedItems();

        /// <summary>
        /// Removes one tag from the set exposed by AddedButNotSavedItems.
        /// </summary>
        void RemoveFromAddedButNotSavedItems(IXbrlTag tag);
    }
}
