/*
 * Three outcome kinds, stored in a byte with fixed values 0 to 2.
 */
namespace Validation.FormulaLinkbase.Contracts
{
    public enum AssertionResultType : byte
    {
        Success = 0,

        Failure = 1,

        Error = 2
    }
}
