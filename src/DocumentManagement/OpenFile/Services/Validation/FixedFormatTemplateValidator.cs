/*
 * Rejects fixed-format (DPM) documents whose file path FileHelper identifies as a template; every
 * other document passes.
 */
using Common.Helpers;
using Data;
using DocumentManagement.OpenFile.Services.Validation;
using EnsureThat;

namespace DocumentManagement.OpenFile.Services.Validation
{
    internal sealed class FixedFormatTemplateValidator : IOpenDocumentValidator
    {
        public OpenDocumentValidationResult Validate(IRatDocument document)
        {
            Ensure.That(document, "document").IsNotNull();

            // Both conditions must hold to fail, so free-format templates and non-template DPM
            // files are accepted.
            return IsFixedFormat(document) && IsTemplate(document)
                ? new OpenDocumentValidationResult(false, Properties.Resources.OpenFileCommandDPMDocInvalidReportTemplateMessage)
                : new OpenDocumentValidationResult(true);
        }

        private static bool IsFixedFormat(IRatDocument document) => document.IsDPMDocument;

        private static bool IsTemplate(IRatDocument document) => FileHelper.IsTemplate(document.FilePath);
    }
}
