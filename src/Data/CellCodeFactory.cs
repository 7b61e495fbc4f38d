using Data.Interfaces;

namespace Data
{
    internal sealed class CellCodeFactory : ICellCodeFactory
    {
        public CellCode GetCellCode(Axis axis, string code, CellCodeSchema codeSchema)
        {
            return new CellCode(axis, code, codeSchema);
        }
    }
}
