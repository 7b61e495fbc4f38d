/*
 * Contract that decides, from validation results and a document type, whether to continue despite
 * errors.
 */
namespace Validation.Contracts
{
    public interface IValidationMessageService
    {
        bool ShouldContinueWithValidationErrors(ValidationResultContainer validationResultContainer, string documentType);
    }
}
