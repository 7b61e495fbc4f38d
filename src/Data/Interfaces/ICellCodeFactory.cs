/*
 * Builds a CellCode from an axis, a code string and a code schema.
 */
namespace Data.Interfaces
{
    public interface ICellCodeFactory
    {
        CellCode GetCellCode(Axis axis, string code, CellCodeSchema codeSchema);
    }
}
