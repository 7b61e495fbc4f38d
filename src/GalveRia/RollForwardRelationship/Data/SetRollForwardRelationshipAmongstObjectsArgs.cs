/*
 * Bundles the rich-edit Document and the table grouping kind needed to set roll-forward
 * relationships among objects.
 */
using DevExpress.XtraRichEdit.API.Native;

namespace GalveRia.RollForwardRelationship.Data
{
    internal sealed class SetRollForwardRelationshipAmongstObjectsArgs
    {
        public SetRollForwardRelationshipAmongstObjectsArgs(Document document, TableGroupKind tableGroupKind)
        {
            Document = document;
            TableGroupKind = tableGroupKind;
        }

        public Document Document { get; }

        public TableGroupKind TableGroupKind { get; }
    }
}
