using Data;

namespace Validation.Authority.Rules
{
    /// <summary>
    /// Generic authority rule that runs on documents that are not DPM.
    /// </summary>
    internal interface IFreeFormatAuthorityValidationRule : IAuthorityValidationRule
    {
    }
}
