/*
 * Taxonomy extension import step of the wizard, built on ImportTaxonomyExtensionViewModelBase and
 * using the base's EventAggregator for its subscriptions. It validates with the injected validator
 * only while XBRL output is required and the base reports extensions as supported; otherwise
 * CurrentValidator is null. Selected-taxonomy changes are passed straight to the base. On
 * confirmation or cancellation it unsubscribes from all three events, and only on confirm does the
 * wizard service read its data.
 */
using Data;
using Dialogs.NewDocumentWizard.Events;
using Dialogs.NewDocumentWizard.Interfaces;
using Dialogs.NewDocumentWizard.ViewModels.Validators;
using DocumentCreationInfrastructure.ViewModels;
using Prism.Events;
using Services.Application.Contracts;
using Services.Interfaces;

namespace Dialogs.NewDocumentWizard.ViewModels.ReportPageViewModels
{
    public sealed class ImportTaxonomyExtensionViewModel : ImportTaxonomyExtensionViewModelBase
    {
        private readonly INewDocumentWizardService _newDocumentWizardService;

        private readonly ImportTaxonomyExtensionViewModelValidator _importTaxonomyExtensionViewModelValidator;

        public ImportTaxonomyExtensionViewModel(
            IEventAggregator eventAggregator,
            IRatDocumentService documentService,
            IPathSelectionService pathSelectionService,
            INewDocumentWizardService newDocumentWizardService,
            ImportTaxonomyExtensionViewModelValidator importTaxonomyExtensionViewModelValidator)
            : base(eventAggregator, documentService, pathSelectionService)
        {
            _newDocumentWizardService = newDocumentWizardService;
            _importTaxonomyExtensionViewModelValidator = importTaxonomyExtensionViewModelValidator;

            AttachHandlers();
        }

        private void AttachHandlers()
        {
            EventAggregator.GetEvent<IsXbrlOutputRequiredChangedEvent>()
                .Subscribe(OnIsXbrlOutputRequiredChangedEventPublished);

            EventAggregator.GetEvent<SelectedTaxonomyChangedEvent>()
                .Subscribe(OnSelectedTaxonomyChangedEventPublished);

            EventAggregator.GetEvent<IsWizardConfirmedEvent>()
                .Subscribe(OnIsWizardConfirmedEventPublished);
        }

        private void OnIsXbrlOutputRequiredChangedEventPublished(bool isXbrlOutputRequired)
        {
            // Both conditions are read when the flag arrives. For example, if output is required
            // but extensions are unsupported, no validator is set.
            CurrentValidator = isXbrlOutputRequired && IsTaxonomyExtensionSupported
                ? _importTaxonomyExtensionViewModelValidator
                : null;

            ValidateAllAsync();
        }

        private void OnSelectedTaxonomyChangedEventPublished(TaxonomySelectorItem selectedTaxonomy)
        {
            HandleOnSelectedTaxonomyChanged(selectedTaxonomy);
        }

        /// <summary>
        /// Unsubscribing happens before the cancel check, so a cancelled wizard also stops this
        /// instance from reacting.
        /// </summary>
        private void OnIsWizardConfirmedEventPublished(bool isConfirmed)
        {
            EventAggregator.GetEvent<IsXbrlOutputRequiredChangedEvent>().Unsubscribe(OnIsXbrlOutputRequiredChangedEventPublished);
            EventAggregator.GetEvent<SelectedTaxonomyChangedEvent>().Unsubscribe(OnSelectedTaxonomyChangedEventPublished);
            EventAggregator.GetEvent<IsWizardConfirmedEvent>().Unsubscribe(OnIsWizardConfirmedEventPublished);

            if (isConfirmed is false)
            {
                return;
            }

            _newDocumentWizardService.FillImportTaxonomyExtensionViewModelData(this);
        }
    }
}
