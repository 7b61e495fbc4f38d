/*
 * Holds one validator's immutable outcome; ErrorMessage defaults to null, and the success results
 * built here leave it null.
 */
namespace DocumentManagement.OpenFile.Services.Validation
{
    internal sealed class OpenDocumentValidationResult
    {
        public OpenDocumentValidationResult(bool isSuccess, string errorMessage = null)
        {
            IsSuccess = isSuccess;
            ErrorMessage = errorMessage;
        }

        public bool IsSuccess { get; }

        public string ErrorMessage { get; }
    }
}
