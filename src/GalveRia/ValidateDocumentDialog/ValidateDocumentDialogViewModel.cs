/*
 * View model behind the pre-export and review dialog. It holds the export options, the reporting
 * date and the authority selection, and its behaviour depends on the mode fixed at construction. A
 * factory creates it, and it subscribes weakly to the authority selection's property changes.
 * OnInteractionRequested then receives the document and fills the reporting date, the authority
 * list and, for Inline XBRL, the file-name parameters. CanConfirm blocks confirmation while the
 * authority, the XBRL envelope or the file-name parameters have errors. Confirm and cancel both
 * unsubscribe before the base class closes the dialog, and the caller then reads the chosen
 * options.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Common;
using Common.Enums;
using Common.Extensions;
using Common.Interaction;
using DocumentCreationInfrastructure.ViewModels;
using EnsureThat;
using FluentValidation;
using GalveRia.EnterExportedFileNameParamsDialog;
using GalveRia.Properties;
using Services.Contracts.TaxonomyLicensing;
using Services.Export.Contracts;
using TaxonomyData;
using TaxonomyData.Enums;

namespace GalveRia.ValidateDocumentDialog
{
    internal sealed class ValidateDocumentDialogViewModel : ConfirmationDialogViewModelBase, IInteractionAware
    {
        private readonly ITaxonomyLicensingService _taxonomyLicensingService;
        private readonly IXbrlExportFormatResolutionService _xbrlExportFormatResolutionService;
        private readonly TaxonomyViewModel _taxonomyViewModel;
        private bool _isValidationRequired = true;
        private bool _isXbrlElementNamesSelected;
        private bool _shouldCalculateHashes;
        /// <summary>
        /// Paged export and screen-resolution defaults are read from the app settings once, when
        /// the instance is created.
        /// </summary>
        private bool _shouldUsePagedExport = CustomAppSettingsSectionBase<InlineXbrlExportAppSettings>.Current.UsePagedExport;
        private bool _shouldUseCurrentScreenResolution = CustomAppSettingsSectionBase<InlineXbrlExportAppSettings>.Current.UseCurrentScreenResolution;
        private bool _shouldCompressToZip = true;
        private bool _isXbrlTagLabelsSelected = true;
        private bool _isXbrlExportDefaultForm = true;
        private DateTime? _reportingPeriod;
        private EnterExportedFileNameParamsViewModel _enterExportedFileNameParamsViewModel;

        public ValidateDocumentDialogViewModel(
            ITaxonomyLicensingService taxonomyLicensingService,
            IXbrlExportFormatResolutionService xbrlExportHelper,
            TaxonomyViewModel taxonomyViewModel,
            ValidateDocumentDialogMode validateDocumentDialogMode,
            IEnvelopedAuthoritySelectionViewModel authoritySelection)
        {
            Ensure.That(taxonomyLicensingService, nameof(taxonomyLicensingService)).IsNotNull();
            Ensure.That(xbrlExportHelper, nameof(xbrlExportHelper)).IsNotNull();
            Ensure.That(taxonomyViewModel, nameof(taxonomyViewModel)).IsNotNull();
            Ensure.That(authoritySelection, nameof(authoritySelection)).IsNotNull();

            _taxonomyLicensingService = taxonomyLicensingService;
            _xbrlExportFormatResolutionService = xbrlExportHelper;
            _taxonomyViewModel = taxonomyViewModel;
            ValidateDocumentDialogMode = validateDocumentDialogMode;
            AuthoritySelection = authoritySelection;

            // Weak subscription so that SelectedAuthority changes can re-derive
            // IsXbrlExportDefaultForm. DetachHandler removes it on confirm or cancel.
            WeakEventManager<INotifyPropertyChanged, PropertyChangedEventArgs>.AddHandler(AuthoritySelection, nameof(INotifyPropertyChanged.PropertyChanged), AuthoritySelectionPropertyChanged);

            // This base-class call is not awaited, so the constructor returns before it finishes.
            ValidateAllAsync();
        }

        public ValidateDocumentDialogMode ValidateDocumentDialogMode { get; }
        /// <summary>
        /// True for every mode except ReviewReport.
        /// </summary>
        public bool IsInExportMode => ValidateDocumentDialogMode != ValidateDocumentDialogMode.ReviewReport;
        public string ValidationGroupboxHeader =>
            ValidateDocumentDialogMode == ValidateDocumentDialogMode.ReviewReport
                ? Resources.ValidateDocumentDialogValidateGroupboxHeader
                : Resources.ValidateDocumentDialogForSubmissionToGroupBoxHeader;

        /// <summary>
        /// Set when the dialog is already shown (OnInteractionRequested), so it announces its change.
        /// </summary>
        public DateTime? ReportingPeriod
        {
            get => _reportingPeriod;
            private set => SetValue(ref _reportingPeriod, value);
        }

        public IEnvelopedAuthoritySelectionViewModel AuthoritySelection { get; }

        public EnterExportedFileNameParamsViewModel EnterExportedFileNameParamsViewModel
        {
            get => _enterExportedFileNameParamsViewModel;
            private set => SetValue(ref _enterExportedFileNameParamsViewModel, value);
        }

        public bool IsValidationRequired
        {
            get => _isValidationRequired;
            set => SetValue(ref _isValidationRequired, value);
        }

        /// <summary>
        /// Hashes are offered only in InlineXbrl mode and only when the current taxonomy is
        /// ESEF-based.
        /// </summary>
        public bool CanCalculateHashes => ValidateDocumentDialogMode == ValidateDocumentDialogMode.InlineXbrl && _taxonomyViewModel.CurrentTaxonomy.IsEsefBasedTaxonomy;

        public bool ShouldCalculateHashes
        {
            get => _shouldCalculateHashes;
            set => SetValue(ref _shouldCalculateHashes, value);
        }

        public bool IsXbrlExportDefaultForm
        {
            get => _isXbrlExportDefaultForm;
            set
            {
                // The zip side effect happens only when SetValue reports that the value actually
                // changed.
                if (SetValue(ref _isXbrlExportDefaultForm, value))
                {
                    if (!value)
                    {
                        // Leaving the default form forces zip compression on. Switching back to
                        // the default form leaves ShouldCompressToZip as it was.
                        ShouldCompressToZip = true;
                    }
                }
            }
        }

        /// <summary>
        /// The paged-export option is shown only for InlineXbrl when taxonomy extensions are not
        /// supported.
        /// </summary>
        public bool ShouldShowUsePagedExportCheckBox => ValidateDocumentDialogMode == ValidateDocumentDialogMode.InlineXbrl && !_taxonomyViewModel.IsTaxonomyExtensionSupported;

        public bool ShouldUsePagedExport
        {
            get => _shouldUsePagedExport;
            set => SetValue(ref _shouldUsePagedExport, value);
        }

        public bool ShouldUseCurrentScreenResolution
        {
            get => _shouldUseCurrentScreenResolution;
            set => SetValue(ref _shouldUseCurrentScreenResolution, value);
        }

        public bool ShouldCompressToZip
        {
            get => _shouldCompressToZip;
            set => SetValue(ref _shouldCompressToZip, value);
        }

        public bool IsXbrlTagLabelsSelected
        {
            get => _isXbrlTagLabelsSelected;
            set => SetValue(ref _isXbrlTagLabelsSelected, value);
        }

        public bool IsXbrlElementNamesSelected
        {
            get => _isXbrlElementNamesSelected;
            set => SetValue(ref _isXbrlElementNamesSelected, value);
        }

        public void OnInteractionRequested(IInteractionParams interactionParams)
        {
            // Any other parameter type is ignored, so the dialog keeps its current state.
            if (interactionParams is not ValidateDocumentDialogInteractionParams validateDocumentDialogInteractionParams)
            {
                 return;
            }

            InitializeReportingPeriod(validateDocumentDialogInteractionParams.Document);

            // The authority selection is initialised before the file-name check below, because
            // that check reads SelectedAuthority.
            InitializeAuthoritySelection(validateDocumentDialogInteractionParams.Document);

            // File-name parameters are created only in InlineXbrl mode, and only when an authority
            // is selected and its naming convention option holds a value. In every other case the
            // property keeps its previous value.
            if (ValidateDocumentDialogMode == ValidateDocumentDialogMode.InlineXbrl
                && AuthoritySelection.SelectedAuthority is { } selectedAuthority
                && selectedAuthority.FileNamingConvention.Match(out var fileNamingConvention))
            {
                EnterExportedFileNameParamsViewModel = new EnterExportedFileNameParamsViewModel(fileNamingConvention.GetNonAutomaticParametersForInlineXbrl());
            }
        }

        public System.Collections.Generic.IReadOnlyDictionary<string, string> GetParameterValuesByName()
        {
            // Without file-name parameters this returns an empty dictionary rather than null.
            return EnterExportedFileNameParamsViewModel?.GetParameterValuesByName() ?? new System.Collections.Generic.Dictionary<string, string>();
        }

        protected override bool CanConfirm()
        {
            if (AuthoritySelection.HasErrors)
            {
                return false;
            }

            // Only Xbrl mode checks the envelope. OrValue(false) means a missing envelope does not
            // block confirmation.
            if (ValidateDocumentDialogMode == ValidateDocumentDialogMode.Xbrl && AuthoritySelection.TryGetXmlEnvelope().FastMap(static xe => xe.HasErrors).OrValue(false))
            {
                return false;
            }

            // A null file-name view model gives null != true, so confirmation is allowed.
            return EnterExportedFileNameParamsViewModel?.HasErrors != true;
        }

        protected override void DoConfirm()
        {
            // The handler is detached before the base closes the dialog, so later authority
            // changes no longer rewrite the export options.
            DetachHandler();
            base.DoConfirm();
        }

        protected override void DoCancel()
        {
            DetachHandler();
            base.DoCancel();
        }

        protected override IValidator GetValidator()
        {
            return new ValidateDocumentDialogViewModelValidator();
        }

        private void InitializeReportingPeriod(Data.IRatDocument document)
        {
            // Picks the first period that is default, instant, has the reporting-date role and has
            // CategoryId 2.
            var reportingPeriod = document.Periods.FirstOrDefault(static p =>
                p.IsDefault &&
                p.Type == PeriodType.Instant &&
                p.Role == PeriodRole.ReportingDate &&
                p.CategoryId == 2);

            // Falls back to the document's ReportDate when no period matches or the matching
            // period has no StartDate.
            ReportingPeriod = reportingPeriod?.StartDate ?? document.ReportDate;
        }

        private void InitializeAuthoritySelection(Data.IRatDocument document)
        {
            // Licensed taxonomies are loaded according to the document's DPM flag, and the
            // document's author settings are passed along.
            AuthoritySelection.Initialize(_taxonomyLicensingService.InitializeLicensedTaxonomies(document.IsDPMDocument), false, document.AuthorSettings);
        }

        private void AuthoritySelectionPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of SelectedAuthority matters here, and every other property change is
            // ignored.
            if (e.PropertyName != nameof(AuthoritySelection.SelectedAuthority))
            {
                return;
            }

            // The default form applies only in export modes, when the selected authority needs no
            // custom XBRL naming and taxonomy extensions are unsupported. A false result also
            // forces ShouldCompressToZip on, through the setter.
            IsXbrlExportDefaultForm = IsInExportMode && !_xbrlExportFormatResolutionService.IsCustomXbrlNamingRequired(AuthoritySelection.SelectedAuthority) &&
                                      !_taxonomyViewModel.IsTaxonomyExtensionSupported;
        }

        private void DetachHandler()
        {
            WeakEventManager<INotifyPropertyChanged, PropertyChangedEventArgs>.RemoveHandler(AuthoritySelection, nameof(INotifyPropertyChanged.PropertyChanged), AuthoritySelectionPropertyChanged);
        }
    }
}
