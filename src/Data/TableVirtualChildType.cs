/*
 * Kinds of virtual table child; NotSet is 0.
 */
namespace Data
{
    public enum TableVirtualChildType : byte
    {
        NotSet,

        RowHeader,

        ColumnHeader,

        Datapoint,

        Placeholder
    }
}
