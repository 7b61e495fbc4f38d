/*
 * Tuple validation purpose: NotSet, Validation or Creation.
 */
using Common;

using EnsureThat;


namespace Data
{
    public enum TupleValidationType : byte
    {
        NotSet = 0,

        Validation,

        Creation
    }
}
