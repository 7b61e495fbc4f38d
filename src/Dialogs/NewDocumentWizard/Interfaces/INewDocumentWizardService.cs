/*
 * Declares the wizard's service. One call shows the new document wizard through a Prism
 * confirmation interaction request for a document type and description, and returns the resulting
 * document information. Each Fill method populates one page view model, covering report name and
 * type, authority, taxonomy entry point and extensions, creation date, periods, entity and
 * defaults.
 */
using DocumentCreationInfrastructure.Contracts.Models;
using Data;
using Dialogs.NewDocumentWizard.ViewModels.ReportPageViewModels;
using Dialogs.NewDocumentWizard.ViewModels.PeriodsPageViewModels;
using Dialogs.NewDocumentWizard.ViewModels.EntityPageViewModels;
using Dialogs.NewDocumentWizard.ViewModels.DefaultsPageViewModels;
using Prism.Interactivity.InteractionRequest;

namespace Dialogs.NewDocumentWizard.Interfaces
{
    public interface INewDocumentWizardService
    {
        DocumentInformation ShowNewDocumentWizard(InteractionRequest<Confirmation> request, NewDocumentWizardDocumentType documentType, string description);

        void FillReportNameViewModelData(ReportNameViewModel viewModel);
        void FillReportTypesViewModelData(ReportTypesViewModel viewModel);
        void FillXbrlDefaultAuthorityViewModelData(XbrlDefaultAuthorityViewModel viewModel);
        void FillAuthorityViewModelData(AuthorityViewModel viewModel);
        void FillTaxonomyEntryPointViewModelData(TaxonomyEntryPointViewModel viewModel);
        void FillTaxonomyExtensionViewModelData(TaxonomyExtensionViewModel viewModel);
        void FillImportTaxonomyExtensionViewModelData(ImportTaxonomyExtensionViewModel viewModel);
        /// <summary>
        /// Takes the base view model type, so any derived creation date page can be filled by this
        /// one call.
        /// </summary>
        void FillReportCreationDateViewModelBaseData(ReportCreationDateViewModelBase viewModel);
        
        void FillReportPeriodsViewModelData(ReportPeriodsViewModel viewModel);
        void FillEntityViewModelData(EntityViewModel viewModel);

        void FillDefaultsViewModelBaseData(DefaultsViewModelBase viewModel);
    }
}
