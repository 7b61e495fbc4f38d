/*
 * Authority selection step of the wizard, built on AuthoritySelectionViewModel. It publishes every
 * authority change as SelectedAuthorityChangedEvent, loads the licensed taxonomy root when the
 * wizard is initialized, and applies the author settings of any non-null template chosen.
 * Validation follows the XBRL-output flag: the base validator is used when output is required, and
 * none otherwise. On confirmation or cancellation it unsubscribes from all its events, and only on
 * confirm does it pass itself to the wizard service.
 */
using Data;
using Dialogs.NewDocumentWizard.Events;
using Dialogs.NewDocumentWizard.Interfaces;
using Dialogs.NewDocumentWizard.Properties;
using Dialogs.NewDocumentWizard.ViewModels.Validators;
using DocumentCreationInfrastructure.ViewModels;
using EnsureThat;
using FluentValidation;
using Prism.Events;

namespace Dialogs.NewDocumentWizard.ViewModels.ReportPageViewModels
{
    public class AuthorityViewModel : AuthoritySelectionViewModel
    {
        private readonly IEventAggregator _eventAggregator;

        private readonly INewDocumentWizardTaxonomyService _newDocumentWizardTaxonomyService;

        private readonly INewDocumentWizardService _newDocumentWizardService;

        /// <summary>
        /// Returned by GetValidator. It holds the base validator, or null after an
        /// IsXbrlOutputRequiredChangedEvent carrying false.
        /// </summary>
        private IValidator _currentValidator;

        public AuthorityViewModel(
            INewDocumentWizardTaxonomyService newDocumentWizardTaxonomyService,
            IEventAggregator eventAggregator,
            INewDocumentWizardService newDocumentWizardService)
        {
            Ensure.That(newDocumentWizardTaxonomyService).IsNotNull();
            Ensure.That(eventAggregator).IsNotNull();
            Ensure.That(newDocumentWizardService).IsNotNull();

            _newDocumentWizardTaxonomyService = newDocumentWizardTaxonomyService;
            _eventAggregator = eventAggregator;
            _newDocumentWizardService = newDocumentWizardService;

            // Calls base.GetValidator explicitly, because this class's own override only returns
            // this field.
            _currentValidator = base.GetValidator();

            AttachHandlers();
        }

        #region Overrides of AuthoritySelectionViewModel

        protected override void SetSelectedAuthority(TaxonomySelectorItem value)
        {
            base.SetSelectedAuthority(value);
            // Publishes after the base call, so subscribers receive the value once the base has
            // applied it.
            _eventAggregator.GetEvent<SelectedAuthorityChangedEvent>().Publish(value);
        }

        protected override IValidator GetValidator()
        {
            return _currentValidator;
        }

        #endregion

        private void AttachHandlers()
        {
            _eventAggregator.GetEvent<TemplateChangedEvent>().Subscribe(OnTemplateChangedEventPublished);
            _eventAggregator.GetEvent<IsXbrlOutputRequiredChangedEvent>().Subscribe(OnIsXbrlOutputRequiredChangedEventPublished);
            _eventAggregator.GetEvent<IsWizardConfirmedEvent>().Subscribe(OnIsWizardConfirmedEventPublished);
            _eventAggregator.GetEvent<WizardInitializedEvent>().Subscribe(OnWizardInitializedEventPublished);
        }

        private void OnTemplateChangedEventPublished(IRatDocument template)
        {
            if (template == null)
            {
                return;
            }

            InitializeAuthoritySettings(template.AuthorSettings);
        }

        private void OnIsXbrlOutputRequiredChangedEventPublished(bool isXbrlOutputRequired)
        {
            // Swaps the validator and then revalidates all properties with the new one.
            _currentValidator = isXbrlOutputRequired ? base.GetValidator() : null;
            ValidateAllAsync();
        }

        private void OnIsWizardConfirmedEventPublished(bool isConfirmed)
        {
            _eventAggregator.GetEvent<TemplateChangedEvent>().Unsubscribe(OnTemplateChangedEventPublished);
            _eventAggregator.GetEvent<IsXbrlOutputRequiredChangedEvent>().Unsubscribe(OnIsXbrlOutputRequiredChangedEventPublished);
            _eventAggregator.GetEvent<IsWizardConfirmedEvent>().Unsubscribe(OnIsWizardConfirmedEventPublished);
            _eventAggregator.GetEvent<WizardInitializedEvent>().Unsubscribe(OnWizardInitializedEventPublished);

            if (isConfirmed is false)
            {
                return;
            }

            _newDocumentWizardService.FillAuthorityViewModelData(this);
        }

        /// <summary>
        /// The event's flag is ignored; every publication reloads the licensed taxonomy root.
        /// </summary>
        private void OnWizardInitializedEventPublished(bool isWizardInitialized)
        {
            Initialize(_newDocumentWizardTaxonomyService.GetLicensedTaxonomyRoot(), true);
        }
    }
}
