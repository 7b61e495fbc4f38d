/*
 * TreatAsZero is 0 and so the default; DoNotRunRule is 1.
 */
namespace Data
{
    public enum IfValueMissingDpmValidationEnum : byte
    {
        TreatAsZero,

        DoNotRunRule
    }
}
