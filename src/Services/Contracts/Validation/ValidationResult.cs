/*
 * Mutable validation outcome: validity comes from the constructor, while the message, override
 * flag and overridden data are set afterwards and default to null or false.
 */
using Data;

namespace Services.Contracts.Validation
{
    public sealed class ValidationResult
    {
        public ValidationResult(bool isValid)
        {
            this.IsValid = isValid;
        }

        public bool IsValid { get; set; }
        public string ValidationMessage { get; set; }
        public bool RequiresOverride { get; set; }
        public IGenericDataObject OverriddenData { get; set; }
    }
}
