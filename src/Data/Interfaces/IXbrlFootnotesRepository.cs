/*
 * Transactional, restorable footnote store keyed by string id, with per-segment clearing and
 * lookup, plus batch lookup by footnote ids.
 */
namespace Data.Interfaces
{
    using System;
	using System.Collections.Generic;
	using Common;

	public interface IXbrlFootnotesRepository : ITransactionalRepository<IXbrlFootnote, string>, IRestorableRepository<IXbrlFootnote, string>
    {
        void ClearDocumentSegment(Guid segmentId);

        IReadOnlyCollection<IXbrlFootnote> GetFootnotesBySegmentId(Guid segmentId);
        IReadOnlyCollection<IXbrlFootnote> GetFootnotes(IEnumerable<string> footnoteIds);
    }
}
