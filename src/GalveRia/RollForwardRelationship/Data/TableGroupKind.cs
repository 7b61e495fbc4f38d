/*
 * Tells whether selected table tag anchors are grouped by rows or by columns.
 */
namespace GalveRia.RollForwardRelationship.Data
{
    internal enum TableGroupKind
    {
        Rows,
        Columns
    }
}
