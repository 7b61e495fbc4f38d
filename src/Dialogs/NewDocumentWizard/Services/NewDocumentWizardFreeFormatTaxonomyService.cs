/*
 * Supplies the wizard's taxonomy tree roots by delegating to the licensing service: one built from
 * licensed taxonomies, the other from all taxonomies.
 */
using Data;
using Dialogs.NewDocumentWizard.Interfaces;
using EnsureThat;
using Services.Contracts.TaxonomyLicensing;

namespace Dialogs.NewDocumentWizard.Services
{
	public class NewDocumentWizardFreeFormatTaxonomyService : INewDocumentWizardTaxonomyService
	{
		private readonly ITaxonomyLicensingService _taxonomyLicensingService;

		public NewDocumentWizardFreeFormatTaxonomyService(ITaxonomyLicensingService taxonomyLicensingService)
		{
			Ensure.That(taxonomyLicensingService, nameof(taxonomyLicensingService)).IsNotNull();

			_taxonomyLicensingService = taxonomyLicensingService;
		}

		public TaxonomySelectorItem GetLicensedTaxonomyRoot()
		{
			// Both roots are requested with the same false argument, whose effect is defined
			// inside the licensing service.
			return _taxonomyLicensingService.InitializeLicensedTaxonomies(false);
		}

		public TaxonomySelectorItem GetUnlicensedTaxonomyRoot()
		{
			return _taxonomyLicensingService.InitializeAllTaxonomies(false);
		}
	}
}
