/*
 * Drives the report-type page of a new-document wizard, where a report starts blank, from an
 * imported Word or HTML file, or from a named template. Opening a file imports it into the shared
 * current document editor and sets FromDocument, which drives IsDocumentValid and the
 * IsSelectedDocumentValid rule. Selecting a template loads it on a worker thread, fills its author
 * settings from its referenced taxonomies and entities, and publishes it on TemplateChangedEvent
 * for the other wizard pages. Validation is queued again after each mode or selection change. On
 * wizard confirmation the handlers are removed and the service reads the final state from this
 * instance.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows.Input;
using Common.Events;
using Common.Extensions;
using Common.ViewModelInfrastructure;
using DevExpress.Xpf.RichEdit;
using DevExpress.XtraRichEdit;
using Data;
using Data.Events;
using Data.Interfaces;
using Dialogs.NewDocumentWizard.Events;
using Dialogs.NewDocumentWizard.Interfaces;
using Dialogs.NewDocumentWizard.Properties;
using Dialogs.NewDocumentWizard.ViewModels.Validators;
using EnsureThat;
using FluentValidation;
using GalaSoft.MvvmLight.CommandWpf;
using JetBrains.Annotations;
using Prism.Events;
using Services.Application.Contracts;
using Services.Contracts;
using Services.Contracts.CurrentDocument;
using SuccincT.Options;
using ServicesPresentationContracts = Services.Presentation.Contracts;

namespace Dialogs.NewDocumentWizard.ViewModels.ReportPageViewModels
{
    public class ReportTypesViewModel : ValidatableViewModel
    {
        private readonly ITemplatesService _templatesService;
        private readonly IDocumentImportService _documentImportService;
        private readonly IEventAggregator _eventAggregator;
        private readonly INewDocumentWizardService _newDocumentWizardService;
        private readonly INewDocumentWizardTaxonomyService _newDocumentWizardTaxonomyService;
        private readonly INewCurrentDocumentEditorService _newCurrentDocumentEditorService;
        private readonly IDocumentTaxonomyFinder _documentTaxonomyFinder;
        private readonly IPathSelectionService _pathSelectionService;
        private readonly IBusyService _busyService;
        private readonly ServicesPresentationContracts.IApplicationModeState _applicationModeState;
        private TaxonomySelectorItem _taxonomyRoot;
        private bool _isFromDocumentReport;
        private bool _isFromTemplateReport;
        private string _selectedTemplate;
        private bool _isBlankReport;
        private bool _isTemplatesAvailable;
        private string _selectedDocumentPath;
        private bool _isDocumentValid;
        /// <summary>
        /// Assigned only through the FromDocument property, so IsDocumentValid stays in step with
        /// it.
        /// </summary>
        private IRatDocument _fromDocument;

        /// <summary>
        /// Filled from the templates service during construction. A name arriving on
        /// TemplateNameInitializationEvent is selected only if it matches an entry here.
        /// </summary>
        public ObservableCollection<string> AvailableTemplates { get; } = new ObservableCollection<string>();

        public ReportTypesViewModel(ITemplatesService templatesService,
            IDocumentImportService documentImportService,
            IEventAggregator eventAggregator,
            INewDocumentWizardService newDocumentWizardService,
            INewDocumentWizardTaxonomyService newDocumentWizardTaxonomyService,
            INewCurrentDocumentEditorService newCurrentDocumentEditorService,
            IDocumentTaxonomyFinder documentTaxonomyFinder,
            IPathSelectionService pathSelectionService,
            IBusyService busyService,
            ServicesPresentationContracts.IApplicationModeState applicationModeState)
        {
            Ensure.That(templatesService, "templatesService").IsNotNull();
            Ensure.That(documentImportService, "documentImportService").IsNotNull();
            Ensure.That(eventAggregator, "eventAggregator").IsNotNull();
            Ensure.That(newDocumentWizardService, "newDocumentWizardService").IsNotNull();
            Ensure.That(newDocumentWizardTaxonomyService, "newDocumentWizardTaxonomyService").IsNotNull();
            Ensure.That(newCurrentDocumentEditorService, "newCurrentDocumentEditorService").IsNotNull();
            Ensure.That(documentTaxonomyFinder, "documentTaxonomyFinder").IsNotNull();
            Ensure.That(pathSelectionService, "pathSelectionService").IsNotNull();
            Ensure.That(busyService, "busyService").IsNotNull();
            Ensure.That(applicationModeState, "applicationModeState").IsNotNull();
            _templatesService = templatesService;
            _documentImportService = documentImportService;
            _eventAggregator = eventAggregator;
            _newDocumentWizardService = newDocumentWizardService;
            _newDocumentWizardTaxonomyService = newDocumentWizardTaxonomyService;
            _newCurrentDocumentEditorService = newCurrentDocumentEditorService;
            _documentTaxonomyFinder = documentTaxonomyFinder;
            _pathSelectionService = pathSelectionService;
            _busyService = busyService;
            _applicationModeState = applicationModeState;
            InitializeCommands();
            InitializeMembers();
            AttachHandlers();
        }

        private void InitializeCommands()
        {
            OpenDocumentCommand = new RelayCommand(DoOpenDocument);
            ConvertDocumentCommand = new RelayCommand(DoConvertDocument);
        }

        private void InitializeMembers()
        {
            AvailableTemplates.AddRange(_templatesService.GetAvailableTemplateNames());
            IsTemplatesAvailable = AvailableTemplates.Any();
            // In SelectFile mode the from-document option is preselected. Because no path is
            // chosen yet, its setter leaves FromDocument null and queues validation of the
            // document fields.
            if (_applicationModeState.ApplicationMode == ServicesPresentationContracts.ApplicationMode.SelectFile)
            {
                IsFromDocumentReport = true;
            }
        }

        private void AttachHandlers()
        {
            _eventAggregator.GetEvent<TemplateNameInitializationEvent>().Subscribe(OnWizardTemplateNameInitializationEventPublished);
            _eventAggregator.GetEvent<IsWizardConfirmedEvent>().Subscribe(OnIsWizardConfirmedEventPublished);
        }

        public ICommand OpenDocumentCommand { get; private set; }

        public ICommand ConvertDocumentCommand { get; private set; }

        private async void DoOpenDocument()
        {
            // A cancelled or blank selection returns before anything changes, leaving the previous
            // path and document in place.
            var path = _pathSelectionService.TryGetOpenPath(PathFilter.WordFile);
            if (string.IsNullOrWhiteSpace(path))
            {
                return;
            }
            // The path is recorded before the import, so it stays set even when the import fails
            // and FromDocument becomes null.
            SelectedDocumentPath = path;
            using (_busyService.GetBusyStateToken("NewDocumentWizardBusyState", Resources.NewDocumentWizardFromWordBusyIndicatorMessage))
            {
                // Awaiting the delay returns control to the caller for 300 ms while the busy token
                // is held. The editor work after it runs without further awaits.
                await Task.Delay(300);
                var documentEditor = _newCurrentDocumentEditorService.CurrentDocumentEditor;
                // The editor is cleared before importing, so the imported content replaces
                // whatever it held.
                documentEditor.CreateNewDocument();
                // GetFileType throws for any extension other than the HTML and Word ones, so such
                // a path never reaches the import.
                var fileType = GetFileType(path);
                documentEditor.BeginUpdate();
                // Undo is disabled only around the import, between BeginUpdate and EndUpdate, so
                // loading the file is not recorded in the editor's undo history. It is re-enabled
                // before EndUpdate.
                documentEditor.DocumentCapabilitiesOptions.Undo = DocumentCapability.Disabled;
                FromDocument = _documentImportService.TryGetDocument(SelectedDocumentPath, fileType, documentEditor);
                documentEditor.DocumentCapabilitiesOptions.Undo = DocumentCapability.Enabled;
                documentEditor.EndUpdate();
                // On a failed import the editor is reset to an empty document. Returning here
                // disposes the busy token but skips the InvalidateRequerySuggested call below.
                if (FromDocument == null)
                {
                    documentEditor.CreateNewDocument();
                    return;
                }
                // The loaded document must contain at least one segment, since First throws on an
                // empty sequence. The first segment's id is announced as directly loaded.
                DomainEvents.Raise(new CurrentDocumentSegmentContentDirectlyLoadedEvent(FromDocument.DocumentSegments.GetAllSegments().First().SegmentId));
            }
            // Asks WPF to re-query CanExecute on the commands now that a document is loaded.
            CommandManager.InvalidateRequerySuggested();
        }

        private static void DoConvertDocument()
        {
            System.Diagnostics.Process.Start("https://pdf2docx.com");
        }

        public TaxonomySelectorItem TaxonomyRoot
        {
            // Loaded on first read and cached, so later reads reuse the same root. The first read
            // can happen on the worker thread in UpdateTemplateApplyToWizard, through
            // SetTemplateAuthorSettings.
            get { return _taxonomyRoot ?? (_taxonomyRoot = _newDocumentWizardTaxonomyService.GetLicensedTaxonomyRoot()); }
        }

        [UsedImplicitly]
        public bool IsBlankReport
        {
            get { return _isBlankReport; }
            set { SetValue(ref _isBlankReport, value); }
        }

        [UsedImplicitly]
        public bool IsFromDocumentReport
        {
            get { return _isFromDocumentReport; }
            set
            {
                // SetValue returns false when the value is unchanged, and the rest of the setter
                // is then skipped.
                if (!SetValue(ref _isFromDocumentReport, value))
                {
                    return;
                }
                // Turning the option on without a chosen path clears any earlier document, so
                // IsDocumentValid is false until a file is opened.
                if (value && string.IsNullOrWhiteSpace(SelectedDocumentPath))
                {
                    FromDocument = null;
                }
                // Turning the option off discards the path and the document, and raises the
                // direct-load event with Guid.Empty.
                if (!value)
                {
                    SelectedDocumentPath = null;
                    FromDocument = null;
                    DomainEvents.Raise(new CurrentDocumentSegmentContentDirectlyLoadedEvent(Guid.Empty));
                }
                // Both validations run on every real change, because IsSelectedDocumentValid
                // depends on this flag.
                ValidateAsync(() => IsSelectedDocumentValid);
                ValidateAsync(() => SelectedDocumentPath);
            }
        }

        public bool IsFromTemplateReport
        {
            get { return _isFromTemplateReport; }
            set
            {
                if (!SetValue(ref _isFromTemplateReport, value))
                {
                    return;
                }
                // Template is cleared before SelectedTemplate. The SelectedTemplate setter then
                // calls UpdateTemplateApplyToWizard, which sees the option off and publishes the
                // already-null Template.
                if (!value)
                {
                    Template = null;
                    SelectedTemplate = null;
                }
                OnPropertyChanged(() => IsSelectedTemplateValid);
                ValidateAsync(() => IsSelectedTemplateValid);
                ValidateAsync(() => SelectedTemplate);
                // Other pages learn of the mode change first. UpdateTemplateApplyToWizard then
                // loads a template only if a name is already selected, and publishes Template in
                // either case.
                _eventAggregator.GetEvent<IsFromTemplateChangedEvent>().Publish(value);
                UpdateTemplateApplyToWizard();
            }
        }

        [UsedImplicitly]
        public bool IsTemplatesAvailable
        {
            get { return _isTemplatesAvailable; }
            private set { SetValue(ref _isTemplatesAvailable, value); }
        }

        public string SelectedTemplate
        {
            get { return _selectedTemplate; }
            set
            {
                if (!SetValue(ref _selectedTemplate, value))
                {
                    return;
                }
                // IsSelectedTemplateValid is raised and validated here before the load starts,
                // while Template may still be the previous one. It is raised and validated again
                // after the load finishes.
                OnPropertyChanged(() => IsSelectedTemplateValid);
                UpdateTemplateApplyToWizard();
                ValidateAsync(() => IsSelectedTemplateValid);
                ValidateAsync(() => SelectedTemplate);
            }
        }

        public string SelectedDocumentPath
        {
            get { return _selectedDocumentPath; }
            // Unlike the flag setters, changing the path alone triggers no validation.
            set { SetValue(ref _selectedDocumentPath, value); }
        }

        /// <summary>
        /// The setter is private and is reached only through FromDocument. Each real change queues
        /// validation of the document fields again.
        /// </summary>
        public bool IsDocumentValid
        {
            get { return _isDocumentValid; }
            private set
            {
                if (!SetValue(ref _isDocumentValid, value))
                {
                    return;
                }
                ValidateAsync(() => IsSelectedDocumentValid);
                ValidateAsync(() => SelectedDocumentPath);
            }
        }

        public IRatDocument FromDocument
        {
            get { return _fromDocument; }
            set
            {
                if (!SetValue(ref _fromDocument, value))
                {
                    return;
                }
                // Example: a failed import returns null, so IsDocumentValid becomes false. A
                // loaded document makes it true.
                IsDocumentValid = value != null;
            }
        }

        public ServicesPresentationContracts.ApplicationMode ApplicationModeState => _applicationModeState.ApplicationMode;

        /// <summary>
        /// Example: with IsFromDocumentReport false this is true whatever the document is. With it
        /// true and FromDocument null, it is false.
        /// </summary>
        public bool IsSelectedDocumentValid => !IsFromDocumentReport || IsDocumentValid;

        /// <summary>
        /// Both the name and the loaded template are needed. A selected name whose lookup returned
        /// null still counts as invalid while the from-template option is on.
        /// </summary>
        public bool IsSelectedTemplateValid => !IsFromTemplateReport || (SelectedTemplate != null && Template != null);

        /// <summary>
        /// Gets the template.
        /// </summary>
        /// <value>The template.</value>
        public IRatDocument Template { get; protected set; }

        private static SupportedFileType GetFileType(string path)
        {
            // Examples: "Report.DOCX" gives ".docx" and maps to WordDocX, while "page.HTM" gives
            // ".htm" and maps to Html. A path without an extension matches neither test and ends
            // in the exception.
            string extension = Path.GetExtension(path).ToLowerInvariant();
            // Compared case-insensitively, any extension ending in "htm" or "html" maps to HTML,
            // and any starting with ".doc" to Word; anything else throws.
            if (extension.EndsWith("html") || extension.EndsWith("htm"))
            {
                return SupportedFileType.Html;
            }
            if (extension.StartsWith(".doc"))
            {
                return SupportedFileType.WordDocX;
            }
            throw new ArgumentOutOfRangeException($"Unknown '{extension}' extension type");
        }

        private async void UpdateTemplateApplyToWizard()
        {
            // With the option off or no name selected, nothing is loaded. The current Template,
            // possibly null, is still published below.
            if (IsFromTemplateReport && !string.IsNullOrWhiteSpace(SelectedTemplate))
            {
                using (_busyService.GetBusyStateToken("NewDocumentWizardBusyState", Resources.NewDocumentWizardFromTemplateBusyIndicatorMessage))
                {
                    // The lookup and the author-setting updates run on a worker thread while the
                    // busy token is held. Template is assigned there, and validation resumes only
                    // after the await completes.
                    await Task.Run(() =>
                    {
                        Template = _templatesService.TryGetTemplateByName(SelectedTemplate);
                        // A name with no matching template leaves Template null, so
                        // IsSelectedTemplateValid stays false and no author settings change.
                        if (Template == null)
                        {
                            return;
                        }
                        UpdateTemplateAuthorSettings(Template);
                    });
                    OnPropertyChanged(() => IsSelectedTemplateValid);
                    ValidateAsync(() => IsSelectedTemplateValid);
                    ValidateAsync(() => SelectedTemplate);
                }
            }
            // Published even when Template is null. The report name and taxonomy extension pages
            // filter out null, so they keep their current values.
            _eventAggregator.GetEvent<TemplateChangedEvent>().Publish(Template);
            CommandManager.InvalidateRequerySuggested();
        }

        private void UpdateTemplateAuthorSettings(IRatDocument template)
        {
            // XBRL output is required when the template references any taxonomy, or when every
            // entity has both a country of incorporation and a scheme. All is true for an empty
            // entity list, so a template without entities also gets true.
            template.AuthorSettings.IsXbrlOutputRequired = DoesTemplateContainTaxonomy(template) || AreAllDocumentEntitiesFilled(template);
            // Only the first referenced taxonomy identifier, if there is one, is applied. With
            // none, TaxonomyId and EntryPointId are left as they were.
            _documentTaxonomyFinder.GetAllReferencedTaxonomyIdentifiers(template).TryFirst()
                .MatchExec(ti => SetTemplateAuthorSettings(template, ti));
        }

        private bool DoesTemplateContainTaxonomy(IRatDocument template)
        {
            return _documentTaxonomyFinder.GetAllReferencedTaxonomyIdentifiers(template).Any();
        }

        private static bool AreAllDocumentEntitiesFilled(IRatDocument template)
        {
            return template.Entities.All(e => e.CountryOfIncorporation != null && e.Scheme != null);
        }

        private void SetTemplateAuthorSettings(IRatDocument template, ITaxonomyIdentifier taxonomyIdentifier)
        {
            // TaxonomyId becomes the parent id of the matching item in the licensed tree only when
            // the identifier is found there. EntryPointId is set to the identifier either way.
            if (TaxonomyRoot.TryFindTaxonomySelectorItemById(taxonomyIdentifier.UniqueId).Match(out var taxonomySelectorItem))
            {
                template.AuthorSettings.TaxonomyId = taxonomySelectorItem.Parent.UniqueId;
            }
            template.AuthorSettings.EntryPointId = taxonomyIdentifier.UniqueId;
        }

        protected override IValidator GetValidator()
        {
            return new ReportTypesViewModelValidator();
        }

        private void OnWizardTemplateNameInitializationEventPublished(string templateName)
        {
            if (!string.IsNullOrWhiteSpace(templateName))
            {
                IsFromTemplateReport = true;
                // The flag is set first so its setter runs. A name not in AvailableTemplates
                // leaves SelectedTemplate null, and the page stays in from-template mode with an
                // invalid selection.
                SelectedTemplate = AvailableTemplates.FirstOrDefault(item => item == templateName);
            }
            else
            {
                // A blank name only sets IsBlankReport. The other option flags are not touched
                // here.
                IsBlankReport = true;
            }
        }

        private void OnIsWizardConfirmedEventPublished(bool isConfirmed)
        {
            // Both subscriptions are dropped before the confirmation check, so a cancelled wizard
            // stops receiving events too. Only true passes this instance to the service.
            _eventAggregator.GetEvent<TemplateNameInitializationEvent>().Unsubscribe(OnWizardTemplateNameInitializationEventPublished);
            _eventAggregator.GetEvent<IsWizardConfirmedEvent>().Unsubscribe(OnIsWizardConfirmedEventPublished);
            if (!isConfirmed)
            {
                return;
            }
            _newDocumentWizardService.FillReportTypesViewModelData(this);
        }
    }
}
