/*
 * Backs the options dialog. Initialize copies the document's author settings, the display settings
 * and the template folder setting into bindable properties, the dialog edits them, and Save or
 * Cancel ends it through RequestClose. Save compares the edited display values with the stored
 * ones before overwriting them, persists the application settings, and writes document values only
 * when a document is open. Initialize resets the two Was...Changed flags and Save sets them before
 * RequestClose is raised, so a caller reads them once the dialog closes. Initialize must run
 * before the dialog shows, or every property keeps its default.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Common.ViewModelInfrastructure;
using Data;
using EnsureThat;
using Kent.Boogaart.HelperTrinity.Extensions;
using Services.Contracts;
using Services.Contracts.CurrentDocument;
using SuccincT.Options;
using Tagging.Contracts.Scales;
using AppSettings = Common.Properties.Settings;

namespace GalveRia.Options
{
    /// <summary>
    /// Holds the options dialog's values: the current document's source scale and extension URI,
    /// and the application's zero and negative value display settings. Save writes them back and
    /// records which changed, so the caller updates only what it must.
    /// </summary>
    internal sealed class OptionsViewModel : ViewModel
    {
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IDataObjectScalesService _dataObjectScalesService;
        private readonly INonPositiveValuesDisplayingSettings _nonPositiveValuesDisplayingSettings;
        private IScale _selectedSourceDataScale;
        private string _taxonomyExtensionUri;
        private bool _displayNegativeNumericItems;
        private bool _displayZeroValueNumericItems;
        private string _displayZeroValueNumericItemsOutsideTablesAs;
        private string _defaultTemplateFolder;

        /// <summary>
        /// Value is true after Save and false after Cancel; the event is raised only when there is
        /// a subscriber.
        /// </summary>
        public event EventHandler<RequestCloseEventArgs> RequestClose;

        public OptionsViewModel(
            ICurrentDocumentService currentDocumentService,
            IDataObjectScalesService dataObjectScalesService,
            INonPositiveValuesDisplayingSettings nonPositiveValuesDisplayingSettings)
        {
            // A missing dependency throws here at construction rather than failing later on first
            // use.
            Ensure.That(currentDocumentService).IsNotNull();
            Ensure.That(dataObjectScalesService).IsNotNull();
            Ensure.That(nonPositiveValuesDisplayingSettings).IsNotNull();

            _currentDocumentService = currentDocumentService;
            _dataObjectScalesService = dataObjectScalesService;
            _nonPositiveValuesDisplayingSettings = nonPositiveValuesDisplayingSettings;

            SaveCommand = new DelegateCommand(ExecuteSaveCommand);
            CancelCommand = new DelegateCommand(ExecuteCancelCommand);
        }

        /// <summary>
        /// Asks the service again on every read; nothing is cached here.
        /// </summary>
        public IEnumerable<IScale> SourceDataScales => _dataObjectScalesService.GetSourceDataScales();

        public IScale SelectedSourceDataScale
        {
            get { return _selectedSourceDataScale; }
            set { SetValue(ref _selectedSourceDataScale, value); }
        }

        public string TaxonomyExtensionUri
        {
            get { return _taxonomyExtensionUri; }
            set { SetValue(ref _taxonomyExtensionUri, value); }
        }

        public bool DisplayNegativeNumericItems
        {
            get { return _displayNegativeNumericItems; }
            set { SetValue(ref _displayNegativeNumericItems, value); }
        }

        public bool DisplayZeroValueNumericItems
        {
            get { return _displayZeroValueNumericItems; }
            set { SetValue(ref _displayZeroValueNumericItems, value); }
        }

        public string DisplayZeroValueNumericItemsOutsideTablesAs
        {
            get { return _displayZeroValueNumericItemsOutsideTablesAs; }
            set { SetValue(ref _displayZeroValueNumericItemsOutsideTablesAs, value); }
        }

        /// <summary>
        /// The folder the New list's templates are read from (the program's setting).
        /// </summary>
        public string DefaultTemplateFolder
        {
            get { return _defaultTemplateFolder; }
            set { SetValue(ref _defaultTemplateFolder, value); }
        }

        /// <summary>
        /// Set only by Save: true when a document was open and the chosen scale differs by Value.
        /// </summary>
        public bool WasSourceScaleChanged { get; private set; }

        public bool WasDataObjectValueDisplayChanged { get; private set; }

        public ICommand SaveCommand { get; }

        public ICommand CancelCommand { get; }

        /// <summary>
        /// Copies the stored values in. With no document open the source scale shows the
        /// application's default and the extension URI stays empty.
        /// </summary>
        public void Initialize()
        {
            // This is null when no document is open, which sends both document-bound values to
            // their fallbacks below.
            var authorSettings = _currentDocumentService.CurrentDocument?.AuthorSettings;

            SelectedSourceDataScale = authorSettings?.DefaultSourceDataScale ?? _dataObjectScalesService.GetDefaultSourceDataScale();
            // With no document this stays null, not an empty string.
            TaxonomyExtensionUri = authorSettings?.TryGetTaxonomyExtensionUri();
            DisplayNegativeNumericItems = _nonPositiveValuesDisplayingSettings.DisplayNegativeNumericItems;
            DisplayZeroValueNumericItems = _nonPositiveValuesDisplayingSettings.DisplayZeroValueNumericItems;
            DisplayZeroValueNumericItemsOutsideTablesAs = _nonPositiveValuesDisplayingSettings.DisplayZeroValueNumericItemsOutsideTablesAs;
            DefaultTemplateFolder = AppSettings.Default.DefaultTemplateFolder;
            // Reset so that flags left from an earlier Save do not carry into this session.
            WasSourceScaleChanged = false;
            WasDataObjectValueDisplayChanged = false;
        }

        /// <summary>
        /// The display settings are saved with or without a document; the source scale and the
        /// extension URI belong to the document and are written only when one is open.
        /// </summary>
        private void ExecuteSaveCommand(object parameter)
        {
            var settings = _nonPositiveValuesDisplayingSettings;
            // The comparison runs before the assignments below; computed after them, all three
            // pairs would be equal and the flag would always be false.
            WasDataObjectValueDisplayChanged =
                settings.DisplayNegativeNumericItems != DisplayNegativeNumericItems ||
                settings.DisplayZeroValueNumericItems != DisplayZeroValueNumericItems ||
                settings.DisplayZeroValueNumericItemsOutsideTablesAs != DisplayZeroValueNumericItemsOutsideTablesAs;
            settings.DisplayNegativeNumericItems = DisplayNegativeNumericItems;
            settings.DisplayZeroValueNumericItems = DisplayZeroValueNumericItems;
            settings.DisplayZeroValueNumericItemsOutsideTablesAs = DisplayZeroValueNumericItemsOutsideTablesAs;
            AppSettings.Default.DefaultTemplateFolder = DefaultTemplateFolder;
            // Persists the application settings, the template folder included, even when nothing
            // else changed.
            AppSettings.Default.Save();

            var authorSettings = _currentDocumentService.CurrentDocument?.AuthorSettings;
            // Without a document, WasSourceScaleChanged keeps the false that Initialize set.
            if (authorSettings != null)
            {
                // Scales are compared by Value, not by reference: stored 1000 and selected 1000
                // count as unchanged, while selected 1 counts as changed; a null selection never
                // counts, and a null stored scale against any selection does.
                WasSourceScaleChanged = SelectedSourceDataScale != null &&
                                        SelectedSourceDataScale.Value != authorSettings.DefaultSourceDataScale?.Value;
                if (WasSourceScaleChanged)
                {
                    authorSettings.DefaultSourceDataScale = SelectedSourceDataScale;
                }

                // Written on every Save, changed or not: null or whitespace becomes None and
                // anything else is stored trimmed, so " abc " is saved as "abc".
                authorSettings.TaxonomyExtensionUri = string.IsNullOrWhiteSpace(TaxonomyExtensionUri)
                    ? Option<string>.None()
                    : Option<string>.Some(TaxonomyExtensionUri.Trim());
            }

            // Raised last, after every value is written, so listeners see the saved state.
            RequestClose.Raise(this, new RequestCloseEventArgs { Value = true });
        }

        private void ExecuteCancelCommand(object parameter)
        {
            // Nothing is written back; the edited values stay in the properties until the next
            // Initialize overwrites them.
            RequestClose.Raise(this, new RequestCloseEventArgs { Value = false });
        }
    }
}
