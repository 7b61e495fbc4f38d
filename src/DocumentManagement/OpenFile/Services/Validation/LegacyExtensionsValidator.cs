/*
 * Fails documents flagged as legacy-extension documents. The licensing service is only handed to
 * the base class, which null-checks it and the document.
 */
using Data;
using Services.Contracts.TaxonomyLicensing;

namespace DocumentManagement.OpenFile.Services.Validation
{
    internal sealed class LegacyExtensionsValidator : TaxonomyValidatorBase
    {
        public LegacyExtensionsValidator(ITaxonomyLicensingService taxonomyLicensingService) : base(taxonomyLicensingService)
        {
        }

        protected override OpenDocumentValidationResult ValidateImpl(IRatDocument document)
        {
            return document.IsLegacyExtensionsDocument
                ? new OpenDocumentValidationResult(false, Properties.Resources.OpenFileCommandLegacyExtensionsMessage)
                : new OpenDocumentValidationResult(true);
        }
    }
}
