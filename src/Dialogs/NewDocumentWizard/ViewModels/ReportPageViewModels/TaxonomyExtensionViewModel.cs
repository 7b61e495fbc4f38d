/*
 * Tracks the taxonomy extension settings of the wizard and switches their validation on and off as
 * other pages publish changes. The injected validator is used only while XBRL output is required
 * and the extension is supported; otherwise CurrentValidator is null. Template changes take the
 * extension URI from the template's author settings, and import requests set it directly.
 * Confirmation removes all five subscriptions before the wizard service reads the final values.
 */
using Common.Extensions;
using Dialogs.NewDocumentWizard.Events;
using Dialogs.NewDocumentWizard.Interfaces;
using Dialogs.NewDocumentWizard.ViewModels.Validators;
using EnsureThat;
using Prism.Events;

namespace Dialogs.NewDocumentWizard.ViewModels.ReportPageViewModels
{
    public sealed class TaxonomyExtensionViewModel : TaxonomyExtensionViewModelBase
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly INewDocumentWizardService _newDocumentWizardService;
        private readonly TaxonomyExtensionViewModelValidator _taxonomyExtensionViewModelValidator;

        public TaxonomyExtensionViewModel(IEventAggregator eventAggregator,
            INewDocumentWizardService newDocumentWizardService,
            TaxonomyExtensionViewModelValidator taxonomyExtensionViewModelValidator)
        {
            Ensure.That(eventAggregator, "eventAggregator").IsNotNull();
            Ensure.That(newDocumentWizardService, "newDocumentWizardService").IsNotNull();
            Ensure.That(taxonomyExtensionViewModelValidator, "taxonomyExtensionViewModelValidator").IsNotNull();
            _eventAggregator = eventAggregator;
            _newDocumentWizardService = newDocumentWizardService;
            // The injected validator also stays in its own field, so it can be restored after
            // CurrentValidator has been set to null. It starts out active.
            CurrentValidator = _taxonomyExtensionViewModelValidator = taxonomyExtensionViewModelValidator;
            AttachHandlers();
        }

        private void AttachHandlers()
        {
            _eventAggregator.GetEvent<IsXbrlOutputRequiredChangedEvent>().Subscribe(OnIsXbrlOutputRequiredChangedEventPublished);
            _eventAggregator.GetEvent<SelectedTaxonomyChangedEvent>().Subscribe(OnSelectedTaxonomyChangedEventPublished);
            _eventAggregator.GetEvent<TaxonomyExtensionImportRequestedEvent>().Subscribe(OnTaxonomyExtensionImportRequested);
            // Null templates are filtered out, so a null published by ReportTypesViewModel leaves
            // the current URI untouched.
            _eventAggregator.GetEvent<TemplateChangedEvent>().Subscribe(OnTemplateChangedEventPublished, t => t != null);
            _eventAggregator.GetEvent<IsWizardConfirmedEvent>().Subscribe(OnIsWizardConfirmedEventPublished);
        }

        private void OnIsXbrlOutputRequiredChangedEventPublished(bool isXbrlOutputRequired)
        {
            // Example: required true with IsTaxonomyExtensionSupported false gives a null
            // CurrentValidator before everything is revalidated. Both true restores the injected
            // validator.
            CurrentValidator = isXbrlOutputRequired && IsTaxonomyExtensionSupported ? _taxonomyExtensionViewModelValidator : null;
            ValidateAllAsync();
        }

        private void OnSelectedTaxonomyChangedEventPublished(Data.TaxonomySelectorItem selectedTaxonomy)
        {
            // Only the selected taxonomy's support flag is passed on, and the second argument is
            // null here.
            HandleOnSelectedTaxonomyChanged(selectedTaxonomy.IsTaxonomyExtensionSupported, null);
        }

        private void OnTemplateChangedEventPublished(Data.IRatDocument template)
        {
            // Everything is revalidated after the URI is replaced, so results reflect the
            // template's value.
            TaxonomyExtensionUri = template.AuthorSettings.TryGetTaxonomyExtensionUri();
            ValidateAllAsync();
        }

        private void OnIsWizardConfirmedEventPublished(bool isConfirmed)
        {
            _eventAggregator.GetEvent<IsXbrlOutputRequiredChangedEvent>().Unsubscribe(OnIsXbrlOutputRequiredChangedEventPublished);
            _eventAggregator.GetEvent<SelectedTaxonomyChangedEvent>().Unsubscribe(OnSelectedTaxonomyChangedEventPublished);
            _eventAggregator.GetEvent<TemplateChangedEvent>().Unsubscribe(OnTemplateChangedEventPublished);
            _eventAggregator.GetEvent<TaxonomyExtensionImportRequestedEvent>().Unsubscribe(OnTaxonomyExtensionImportRequested);
            _eventAggregator.GetEvent<IsWizardConfirmedEvent>().Unsubscribe(OnIsWizardConfirmedEventPublished);
            // Unsubscribing comes first, so a cancelled wizard also stops reacting. Only a true
            // confirmation hands this instance to the service.
            if (!isConfirmed)
            {
                return;
            }
            _newDocumentWizardService.FillTaxonomyExtensionViewModelData(this);
        }

        private void OnTaxonomyExtensionImportRequested(TaxonomyExtensionImportRequestedEventArgs args)
        {
            // Unlike the template handler, this one does not revalidate after setting the URI.
            IsTaxonomyExtensionImportRequested = true;
            TaxonomyExtensionUri = args.TaxonomyExtensionUri;
        }
    }
}
