/*
 * Rejects free-format documents that contain no segments; DPM documents pass without being
 * checked.
 */
using System.Linq;
using Data;
using Data.Interfaces;
using DocumentManagement.OpenFile.Services.Validation;

namespace DocumentManagement.OpenFile.Services.Validation
{
    internal sealed class FreeFormatSegmentsExistenceValidator : IOpenDocumentValidator
    {
        public OpenDocumentValidationResult Validate(IRatDocument document)
        {
            if (document.IsDPMDocument)
            {
                return new OpenDocumentValidationResult(true);
            }

            // The cast assumes every non-DPM document implements IDocumentSegmentsContainer; one
            // that does not throws InvalidCastException.
            return ((IDocumentSegmentsContainer)document).DocumentSegments.GetAllSegments().Any()
                ? new OpenDocumentValidationResult(true)
                : new OpenDocumentValidationResult(false, Properties.Resources.OpenFileCommandInvalidDocumentErrorMessage);
        }
    }
}
