/*
 * Byte-backed tables tree item kinds with NotSet at 0. Combinations such as
 * MultiDimensionalAndVariableRow are separate members, not flag bits, so they cannot be built with
 * bitwise OR.
 */
namespace Data
{
    public enum TablesTreeViewItemType : byte
    {
        NotSet,

        IsGroup,

        IsMultiDimensional,

        IsTableItem,

        VariableRow,

        MultiDimensionalAndVariableRow,

        MultiDimensionalAndTypedSheet,

        EntryNode,

        VariableSheet,

        MultiDimensionalVariableRowAndTypedSheet,
        // Other versions' members, which 032's TablesTreeItemTypeToImageConverter names.
        VariableDimensionalTableGroup,
        FixedFormatSourceFileTable,
        VariableDimensionalTable,
        VariableRowTable,
    }
}
