/*
 * Takes a snapshot of anchors per document; the inside-table query takes only ids, so it answers
 * from state the service keeps.
 */
using Data;
using System;

namespace Services.Contracts.Tagging
{
    public interface IFreeFormatTableAnchorService
    {
        void MakeAnchorsSnapshot(IRatDocument document);

        bool IsAnchorInsideTable(Guid documentId, string anchorId);
    }
}
