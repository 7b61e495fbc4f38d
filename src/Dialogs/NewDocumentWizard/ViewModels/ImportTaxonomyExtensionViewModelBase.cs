/*
 * Lets the user pick an existing report file and, if it passes validation, broadcasts that
 * report's author settings and taxonomy extension URI so they can be reused. Validation is
 * switched per taxonomy: HandleOnSelectedTaxonomyChanged installs a validator only for taxonomies
 * that support extensions, clears earlier import state and re-validates. The import command opens
 * the chosen file on a worker thread, records its first taxonomy identifier, sets the path (which
 * validates), and publishes TaxonomyExtensionImportRequestedEvent only when no errors remain.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Common.Commands;
using Common.Extensions;
using Common.ViewModelInfrastructure;
using Data;
using Dialogs.NewDocumentWizard.Events;
using Dialogs.NewDocumentWizard.ViewModels.Validators;
using Prism.Events;
using Services;
using Services.Application.Contracts;
using Services.Interfaces;
using SuccincT.Options;

namespace Dialogs.NewDocumentWizard.ViewModels
{
    public class ImportTaxonomyExtensionViewModelBase : ValidatableViewModel
    {
        private readonly IRatDocumentService _documentService;
        private readonly IPathSelectionService _pathSelectionService;

        public ImportTaxonomyExtensionViewModelBase(
            IEventAggregator eventAggregator,
            IRatDocumentService documentService,
            IPathSelectionService pathSelectionService)
        {
            _documentService = documentService;
            _pathSelectionService = pathSelectionService;
            EventAggregator = eventAggregator;
            // An async command, so opening the report file does not block the UI thread.
            ImportTaxonomyExtensionFromDocumentCommand = new AsyncRelayCommand(DoImportTaxonomyExtensionFromDocumentAsync);

            this.ValidateAllAsync();
        }

        private bool _isTaxonomyExtensionSupported;

        public bool IsTaxonomyExtensionSupported
        {
            get => _isTaxonomyExtensionSupported;
            set => SetValue(ref _isTaxonomyExtensionSupported, value);
        }

        private string _selectedDocumentPath;

        public string SelectedDocumentPath
        {
            get => _selectedDocumentPath;
            set => SetAndValidateValue(ref _selectedDocumentPath, value);
        }

        public string SelectedTaxonomyIdentifier { get; set; }

        public string LoadedTaxonomyIdentifier { get; set; }

        public ICommand ImportTaxonomyExtensionFromDocumentCommand { get; }
        protected IEventAggregator EventAggregator;

        /// <summary>
        /// Call this on every taxonomy change: it swaps the validator, then clears the previously
        /// loaded identifier and path so nothing from an earlier import carries over.
        /// </summary>
        public void HandleOnSelectedTaxonomyChanged(TaxonomySelectorItem taxonomySelectorItem)
        {
            IsTaxonomyExtensionSupported = taxonomySelectorItem.IsTaxonomyExtensionSupported;

            if (IsTaxonomyExtensionSupported)
            {
                // When extensions are supported, the item must have at least one child, because
                // First throws on an empty sequence.
                SelectedTaxonomyIdentifier = taxonomySelectorItem.Children.First().GetTaxonomyIdentifier().UniqueId;
                CurrentValidator = new ImportTaxonomyExtensionViewModelValidator();
            }
            else
            {
                SelectedTaxonomyIdentifier = null;
                CurrentValidator = null;
            }

            // The validator is swapped before the path is cleared, so the re-validation below uses
            // the rules for the new selection.
            LoadedTaxonomyIdentifier = null;
            SelectedDocumentPath = string.Empty;
            this.ValidateAllAsync();
        }

        protected FluentValidation.IValidator CurrentValidator;

        /// <summary>
        /// Returns null while the selected taxonomy does not support extensions.
        /// </summary>
        protected override FluentValidation.IValidator GetValidator()
        {
            return CurrentValidator;
        }

        private async Task DoImportTaxonomyExtensionFromDocumentAsync()
        {
            var documentPath =
                _pathSelectionService.TryGetOpenPath(PathFilter.ReportFile);

            // An empty or whitespace path means no file was chosen, so nothing changes.
            if (string.IsNullOrWhiteSpace(documentPath))
            {
                return;
            }

            var document = await Task.Run(() =>
                _documentService.OpenExistingDocument(documentPath, RatDocumentDataBundle.NewDocumentWizardData, false));

            // Uses only the first taxonomy the document references; if there is none,
            // LoadedTaxonomyIdentifier keeps its current value.
            if (document.TaxonomyReferences.GetAllTaxonomies().TryFirst().Match(out var taxonomyIdentifier))
            {
                LoadedTaxonomyIdentifier = taxonomyIdentifier.UniqueId;
            }

            // LoadedTaxonomyIdentifier is set first, so any validation this setter triggers sees
            // the identifier just read from the file.
            SelectedDocumentPath = documentPath;
            // Tells WPF to re-query CanExecute on its commands, so buttons reflect the new path
            // and errors.
            System.Windows.Input.CommandManager.InvalidateRequerySuggested();

            // With errors present, the path stays shown but nothing is published.
            if (HasErrors)
            {
                return;
            }

            EventAggregator.GetEvent<TaxonomyExtensionImportRequestedEvent>()
                .Publish(new TaxonomyExtensionImportRequestedEventArgs(
                    document.AuthorSettings.IsStatementOfFinancialPositionCurrentNonCurrent,
                    document.AuthorSettings.IsProfitOrLossFunction,
                    document.AuthorSettings.IsOtherComprehensiveIncomeNetOfTax,
                    document.AuthorSettings.IsStatementOfCashFlowsDirect,
                    document.AuthorSettings.IsStatementOfProfitAndLossDisclosedSeparately,
                    document.AuthorSettings.TryGetTaxonomyExtensionUri()));
        }
    }
}
