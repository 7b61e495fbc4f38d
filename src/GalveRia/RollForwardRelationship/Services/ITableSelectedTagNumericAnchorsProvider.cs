/*
 * Works on a DevExpress rich edit document. It groups the selected tag anchors into a list of
 * lists, with one inner list per row or per column as TableGroupKind chooses. It also picks out
 * the numeric tag anchors from the given table cells.
 */
using System.Collections.Generic;
using Data;
using DevExpress.XtraRichEdit.API.Native;
using GalveRia.RollForwardRelationship.Data;

namespace GalveRia.RollForwardRelationship.Services
{
    internal interface ITableSelectedTagNumericAnchorsProvider
    {
        IReadOnlyList<IReadOnlyList<ITagAnchor>>
            GroupSelectedTagAnchors(Document document, TableGroupKind groupKind);

        IReadOnlyList<ITagAnchor> GetNumericTagAnchors(IEnumerable<TableCell> cells,
            IRatDocument ratDocument);
    }
}
