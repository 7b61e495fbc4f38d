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
        InsertCellsShiftHorizontally
    }
}
