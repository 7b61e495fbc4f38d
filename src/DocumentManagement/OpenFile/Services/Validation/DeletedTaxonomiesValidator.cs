/*
 * Fails a document when any taxonomy it references is missing from the full taxonomy tree for its
 * format, licensed or not, and reports a "no longer available" message.
 */
using System.Linq;
using Data;
using Services.Contracts.TaxonomyLicensing;
using Common.Extensions;

namespace DocumentManagement.OpenFile.Services.Validation
{
    internal sealed class DeletedTaxonomiesValidator : TaxonomyValidatorBase
    {
        public DeletedTaxonomiesValidator(ITaxonomyLicensingService taxonomyLicensingService)  : base(taxonomyLicensingService)
        {
        }

        protected override OpenDocumentValidationResult ValidateImpl(IRatDocument document)
        {
            // Contains asks the licensing service for a fresh full tree for each taxonomy checked,
            // and Any stops at the first missing one.
            var unloadedTaxonomies = document.TaxonomyReferences
                .GetAllTaxonomies()
                .Where(ti => !Contains(ti.UniqueId, document));

            return unloadedTaxonomies.Any()
                ? new OpenDocumentValidationResult(false, Properties.Resources.OpenFileCommandTaxonomyNoLongerAvailableMessage)
                : new OpenDocumentValidationResult(true);
        }
    }
}
