/*
 * Two rule severities; implicitly Warning is byte 0 and Error is 1.
 */
namespace Validation.FormulaLinkbase.Contracts
{
    public enum Severity : byte
    {
        Warning,
        Error
    }
}
