using Data;

namespace Validation.Authority.Rules
{
    /// <summary>
    /// Generic authority rule that runs when a whole DPM report is validated.
    /// </summary>
    internal interface IFixedFormatAuthorityValidationRule : IAuthorityValidationRule
    {
    }
}
