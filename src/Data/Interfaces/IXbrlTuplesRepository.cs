/*
 * Transactional, restorable tuple store keyed by string id, with clearing per document segment and
 * lookups by segment, tuple reference or element name.
 */
namespace Data.Interfaces
{
    using System;
	using System.Collections.Generic;
	using Common;

	public interface IXbrlTuplesRepository : ITransactionalRepository<IXbrlTuple, string>, IRestorableRepository<IXbrlTuple, string>
    {
        void ClearDocumentSegment(Guid documentSegmentId);

        IReadOnlyCollection<IXbrlTuple> GetTuplesByDocumentSegmentId(Guid documentSegmentId);
        IReadOnlyCollection<IXbrlTuple> GetTuplesByTupleRef(string tupleRef);
        IReadOnlyCollection<IXbrlTuple> GetTuplesByElementName(string elementName);
    }
}
