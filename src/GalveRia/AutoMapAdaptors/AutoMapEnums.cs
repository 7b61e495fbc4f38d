/*
 * Enumerations that choose the auto-map axis (rows or columns) and the prefix type.
 */
namespace GalveRia.AutoMapAdaptors;

public enum AutoMapAxis
{
    Rows,
    Columns
}

public enum AutoMapPrefixType
{
    TableCode,
    TableGroup
}
