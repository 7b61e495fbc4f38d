/*
 * Lists the four outcomes of a DPM rule check: pass, fail, ignored or error.
 */
namespace Validation.Taxonomy
{
    internal enum DpmValidationResultType
    {
        Pass,
        Fail,
        Ignored,
        Error
    }
}
