namespace Common.Enums
{
    /// <summary>
    /// The Delete and Insert members hold no explicit values, so their numbers follow declaration
    /// order.
    /// </summary>
    public enum EditTableCommandType
    {
        DeleteRows,
        DeleteTable,
        DeleteCells,
        DeleteColumns,
        InsertRowAbove,
        InsertColumnToLeft,
        InsertColumnToRight,
        InsertCellsShiftVertically,
        InsertCellsShiftHorizontally,
        // Other versions' members, which 032's bookmark repositioning handler names.
        InsertRowBelow,
        InsertRowBelowCopyFormat,
        InsertRowBelowInPlace
    }
}
