/*
 * Fails a document when any taxonomy it references is missing from the licensed taxonomy tree for
 * its format. It differs from DeletedTaxonomiesValidator only in searching the licensed tree
 * instead of the full one.
 */
using System.Linq;
using Data;
using Services.Contracts.TaxonomyLicensing;

namespace DocumentManagement.OpenFile.Services.Validation
{
    internal sealed class UnlicensedTaxonomiesValidator : TaxonomyValidatorBase
    {
        public UnlicensedTaxonomiesValidator(ITaxonomyLicensingService taxonomyLicensingService)
            : base(taxonomyLicensingService)
        {
        }

        protected override OpenDocumentValidationResult ValidateImpl(IRatDocument document)
        {
            var unlicensedTaxonomies = document.TaxonomyReferences
                .GetAllTaxonomies()
                .Where(ti => !IsLicensed(ti.UniqueId, document));

            return unlicensedTaxonomies.Any()
                ? new OpenDocumentValidationResult(false, Properties.Resources.OpenFileCommandAuthorityNotLicensedMessage)
                : new OpenDocumentValidationResult(true);
        }
    }
}
