/*
 * Validates a document asynchronously in the chosen dialog mode and returns an
 * XbrlDocumentValidationResult.
 */
using System.Threading.Tasks;
using Data;
using Validation.Contracts.Models;

namespace GalveRia.ValidateDocumentDialog
{
    public interface IXbrlDocumentValidationService
    {
        Task<XbrlDocumentValidationResult> ValidateDocumentAsync(IRatDocument document, ValidateDocumentDialogMode validateDocumentDialogMode);
    }
}
