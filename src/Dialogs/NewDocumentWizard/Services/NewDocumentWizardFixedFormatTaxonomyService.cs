/*
 * Passes the wizard's requests for taxonomy selector trees on to the licensing service: one tree
 * of licensed taxonomies and one of all taxonomies. Both calls pass true. Nothing is cached, so
 * each call builds a fresh tree.
 */
using Data;
using Dialogs.NewDocumentWizard.Interfaces;
using EnsureThat;
using Services.Contracts.TaxonomyLicensing;

namespace Dialogs.NewDocumentWizard.Services
{
    public class NewDocumentWizardFixedFormatTaxonomyService : INewDocumentWizardTaxonomyService
    {
        private readonly ITaxonomyLicensingService _taxonomyLicensingService;

        public NewDocumentWizardFixedFormatTaxonomyService(ITaxonomyLicensingService taxonomyLicensingService)
        {
            Ensure.That(taxonomyLicensingService, "taxonomyLicensingService").IsNotNull();

            _taxonomyLicensingService = taxonomyLicensingService;
        }

        public TaxonomySelectorItem GetLicensedTaxonomyRoot()
        {
            return _taxonomyLicensingService.InitializeLicensedTaxonomies(true);
        }

        public TaxonomySelectorItem GetUnlicensedTaxonomyRoot()
        {
            // Unlike GetLicensedTaxonomyRoot, this uses InitializeAllTaxonomies, so the tree is
            // not limited to licensed taxonomies.
            return _taxonomyLicensingService.InitializeAllTaxonomies(true);
        }
    }

}
