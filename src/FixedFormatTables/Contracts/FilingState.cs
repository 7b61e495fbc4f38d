/*
 * Three filing states; NonFiled is value zero, so it is the default.
 */
namespace FixedFormatTables.Contracts
{
    public enum FilingState
    {
        NonFiled,
        Filed,
        FiledNegatively
    }
}
