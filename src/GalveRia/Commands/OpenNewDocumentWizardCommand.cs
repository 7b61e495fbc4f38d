/*
 * Runs the new-report flow. It closes any open report, then, while a busy state is held, prepares
 * import defaults, shows the new document wizard, builds a document for the chosen report type,
 * fills it through the document creation service and makes it the current document; for a blank
 * DPM request it finally asks whether to migrate or add tables. Blank and fixed-format reports are
 * created by the document service, a Word-based report reuses the document returned by the wizard,
 * and a template report comes from the creation service. Shared state lives in the application
 * menu view model (author settings, units, currencies) and in the current document service.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Common;
using Common.Commands;
using Common.Enums;
using Common.Events;
using Common.Extensions;
using Common.ViewModelInfrastructure;
using Data;
using Data.Enums;
using Data.Interfaces;
using Dialogs.NewDocumentWizard.Events;
using Dialogs.NewDocumentWizard.Interfaces;
using DocumentCreationInfrastructure.Contracts;
using DocumentCreationInfrastructure.Contracts.Models;
using DocumentManagement.Contracts;
using FixedFormatTables.Contracts;
using Prism.Logging;
using GalveRia.Properties;
using Services;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;
using Services.Contracts.CurrentDocument;
using Services.Contracts.MessagePanel;
using Services.Contracts.TaxonomyExtension;
using Services.Interfaces;
using Services.Presentation.Contracts;
using Tagging.Contracts.Scales;
using Settings = GalveRia.Properties.Settings;
using EnsureThat;

namespace GalveRia.Commands
{
    public class OpenNewDocumentWizardCommand : AsyncRelayCommand<NewDocumentWizardParameter>
    {
        public OpenNewDocumentWizardCommand(ApplicationMenuViewModel applicationMenuViewModel,
                                            EditorViewModel editorViewModel,
                                            IRatDocumentService documentService,
                                            IDocumentImportService documentImportService,
                                            IMessageService messageService,
                                            IMessagePanel messagePanel,
                                            IAuthorSettingsFactory authorSettingsFactory,
                                            INewDocumentWizardService newDocumentWizardService,
                                            IDocumentStylesService documentStylesService,
                                            IDataObjectScalesService dataObjectScaleService,
                                            ICloseFileService closeFileService,
                                            ICurrentDocumentService currentDocumentService,
                                            ITaxonomyExtensionLoadingService taxonomyExtensionLoadingService,
                                            IDocumentCreationService documentCreationService,
                                            IBusyService busyService,
                                            ILoggerFacade logger)
        {
            EnsureThat.Ensure.That(applicationMenuViewModel, nameof(applicationMenuViewModel))
                                  .IsNotNull();

            EnsureThat.Ensure.That(editorViewModel, nameof(editorViewModel))
                                  .IsNotNull();

            EnsureThat.Ensure.That(documentService, nameof(documentService))
                                 .IsNotNull();

            EnsureThat.Ensure.That(documentImportService, nameof(documentImportService))
                                 .IsNotNull();

            EnsureThat.Ensure.That(messageService, nameof(messageService))
                                 .IsNotNull();

            EnsureThat.Ensure.That(messagePanel, nameof(messagePanel))
                                 .IsNotNull();

            EnsureThat.Ensure.That(authorSettingsFactory, nameof(authorSettingsFactory))
                                 .IsNotNull();

            EnsureThat.Ensure.That(newDocumentWizardService, nameof(newDocumentWizardService))
                                 .IsNotNull();

            EnsureThat.Ensure.That(documentStylesService, nameof(documentStylesService))
                                 .IsNotNull();

            EnsureThat.Ensure.That(dataObjectScaleService, nameof(dataObjectScaleService))
                                 .IsNotNull();

            EnsureThat.Ensure.That(closeFileService, nameof(closeFileService))
                                 .IsNotNull();

            EnsureThat.Ensure.That(currentDocumentService, nameof(currentDocumentService))
                                 .IsNotNull();

            EnsureThat.Ensure.That(documentCreationService, nameof(documentCreationService))
                                 .IsNotNull();
            EnsureThat.Ensure.That(busyService, nameof(busyService))
                                 .IsNotNull();

            EnsureThat.Ensure.That(logger, nameof(logger))
                                 .IsNotNull();

            _avm = applicationMenuViewModel;
            _evm = editorViewModel;
            _documentService = documentService;
            _documentImportService = documentImportService;
            _messageService = messageService;
            _messagePanel = messagePanel;
            _authorSettingsFactory = authorSettingsFactory;
            _newDocumentWizardService = newDocumentWizardService;
            _documentStylesService = documentStylesService;
            _dataObjectScaleService = dataObjectScaleService;
            _closeFileService = closeFileService;
            _currentDocumentService = currentDocumentService;
            _taxonomyExtensionLoadingService = taxonomyExtensionLoadingService;
            _documentCreationService = documentCreationService;
            _busyService = busyService;
            _logger = logger;

            // Registers the async execute delegate together with its can-execute check, which
            // receives the same wizard parameter.
            InitializeAsyncDelegates(DoOpenNewDocumentWizard, CanOpenNewDocumentWizard);
        }

        /// <summary>
        /// Disabled while the main window is closing, so the wizard cannot start during shutdown.
        /// </summary>
        public bool CanOpenNewDocumentWizard(NewDocumentWizardParameter parameter) => !_avm.IsInWindowClosingProcess;

        public async Task DoOpenNewDocumentWizard(NewDocumentWizardParameter newDocParam)
        {
            // The open report must be closed first; if the user cancels that close, or abandons
            // its Save, no wizard is shown and the current report stays.
            if (_currentDocumentService.CurrentDocument != null)
            {
                var result = await _closeFileService.CloseFileAsync();

                // Checking CurrentDocument as well as the result also stops the flow when the
                // close returns something other than Cancelled but a document is still loaded.
                if (result == CloseFileResult.Cancelled || _currentDocumentService.CurrentDocument != null)
                {
                    return;
                }
            }

            // The using block releases the busy state on every exit, including the early returns
            // when the wizard yields nothing or creation fails.
            using (_busyService.GetBusyStateToken("MainBusyState", Resources.NewDocumentWizardViewModelCreatingReportBusyMessage))
            {
                // Runs before the wizard opens: closes the backstage and seeds the import service
                // with freshly built default settings and the application units.
                ExecuteDocumentCreatingInitialOperations();

                var documentInformation = _newDocumentWizardService.ShowNewDocumentWizard(_avm.CreateNewDocumentRequest,
                                                                                          newDocParam.DocumentType,
                                                                                          newDocParam.Description);

                // A null result ends the flow without creating a document or posting any message.
                if (documentInformation == null)
                {
                    return;
                }

                var newDocument = TryCreateNewDocument(documentInformation);
                // Null is returned when the wizard's chosen Word document or template is missing,
                // after an error box has been shown; this path also logs the unexpected-error
                // text.
                if (newDocument == null)
                {
                    _logger.Error(Resources.NewDocumentWizardUnexpectedErrorMessage);
                    return;
                }

                // Filling runs before the final operations make the document current.
                FillDocument(documentInformation, newDocument);

                ExecuteDocumentCreatingFinalOperations(newDocument, documentInformation);

                // Still inside the busy scope, so the table question below is asked while the busy
                // state is held; it only acts for a blank DPM request.
                RaiseAddTablesRequestedIfNeeded(newDocParam);
            }
        }

        private void ExecuteDocumentCreatingInitialOperations()
        {
            _avm.IsBackstageOpen = false;
            _logger.Info("Show 'New Document Wizard' Dialog");

            // Called on every wizard open, so the defaults reflect the scale and currency settings
            // at that moment.
            _documentImportService.InitializeProperties(GetDefaultSettings(), _avm.ApplicationUnits.ToList());
        }

        private IRatDocument TryCreateNewDocument(DocumentInformation documentInformation)
        {
            LogTypeOfReport(documentInformation);

            // Validating here lets the FromDocument and FromTemplate branches below use Document
            // and Template without further null checks.
            if (documentInformation.ReportType == ReportType.FromDocument && documentInformation.Document == null)
            {
                _messageService.ShowError(Resources.NewDocumentWizardViewModelWordDocumentDoesnotExistMessage);
                return null;
            }

            if (documentInformation.ReportType == ReportType.FromTemplate && documentInformation.Template == null)
            {
                _messageService.ShowError(Resources.NewDocumentWizardViewModelTemplateDoesnotExistMessage);
                return null;
            }

            switch (documentInformation.ReportType)
            {
                case ReportType.FreeFormatBlank:
                    return GetFreeFormatBlankReportNewDocument(documentInformation);
                case ReportType.FromDocument:
                    return GetFreeFormatFromWordDocumentReportNewDocument(documentInformation);
                case ReportType.FromTemplate:
                    // Template reports take their scales straight from the wizard's choices; the
                    // other types build author settings through the creation service.
                    return _documentCreationService.GetNewDocumentFromTemplate(documentInformation.Template.FilePath, documentInformation.DestinationScale, documentInformation.SourceScale);
                case ReportType.FixedFormat:
                    return GetFixedFormatReportNewDocument(documentInformation);
                default:
                    // LogTypeOfReport runs first and throws for the same unknown types, so this
                    // throw is reached only if the two switches come to differ.
                    throw new ArgumentOutOfRangeException($"Unknown '{documentInformation.ReportType}' report type");
            }
        }

        /// <summary>
        /// Order: main properties, then author settings, then either template content or entities,
        /// then periods and application table settings; a template report gets its content from the
        /// template instead of entity filling.
        /// </summary>
        private void FillDocument(DocumentInformation documentInformation, IRatDocument newDocument)
        {
            _documentCreationService.FillDocumentMainProperties(documentInformation, newDocument);
            _documentCreationService.FillDocumentAuthorSettings(documentInformation, newDocument);

            if (documentInformation.ReportType == ReportType.FromTemplate)
            {
                _documentCreationService.FillDocumentFromTemplate(documentInformation, newDocument);
            }
            else
            {
                _documentCreationService.FillDocumentEntities(documentInformation, newDocument);
            }

            _documentCreationService.FillDocumentPeriods(documentInformation, newDocument);
            _documentCreationService.FillApplicationTableSettings(newDocument);
        }

        private IAuthorSettings GetDefaultSettings()
        {
            // Starts from a clone made by the factory of the menu's author settings, then
            // overwrites the default scales and the currency unit.
            var defaultSettings = _authorSettingsFactory.Clone(_avm.AuthorSettings);
            defaultSettings.DefaultDestinationScale = _dataObjectScaleService.GetDefaultDestinationScale();
            defaultSettings.DefaultSourceDataScale = _dataObjectScaleService.GetDefaultSourceDataScale();
            // First throws if no currency numerator equals the configured default unit; Single
            // below also throws if more than one matches, so the currency list must hold exactly
            // one entry for that value.
            defaultSettings.DefaultCurrencyUnit = _avm.Currencies.First(c => c.Numerator.Value == Settings.Default.DefaultCurrencyUnit)
                                                      .Numerator.Value;

            // Marks the default currency as active in the menu view model's shared currency list;
            // this change to shared state happens on every wizard open.
            _avm.Currencies.Single(c => c.Numerator.Value == defaultSettings.DefaultCurrencyUnit)
                          .Numerator.InActiveList = true;
            return defaultSettings;
        }

        private void LogTypeOfReport(DocumentInformation documentInformation)
        {
            switch (documentInformation.ReportType)
            {
                case ReportType.FreeFormatBlank:
                    _logger.Info("Create new blank report");
                    break;
                case ReportType.FromDocument:
                    _logger.Info("Create new report from Word");
                    break;
                case ReportType.FromTemplate:
                    // Only the template case records a name, taken from the wizard's selection.
                    _logger.Info(string.Concat("Create new report from template (", documentInformation.SelectedTemplateName, ")"));
                    break;
                case ReportType.FixedFormat:
                    // FixedFormat is logged as a blank DPM, matching the IsDPMDocument flag its
                    // creation path sets.
                    _logger.Info("Create new blank DPM");
                    break;
                default:
                    throw new ArgumentOutOfRangeException($"Unknown '{documentInformation.ReportType}' report type");
            }
        }

        private IRatDocument GetFixedFormatReportNewDocument(DocumentInformation documentInformation)
        {
            var reportNewDocument = _documentService.CreateNewDocument(
                new NewDocumentSettings(DocumentType.Report, _documentCreationService.GetAuthorSettings(documentInformation),
                                        _avm.ApplicationUnits.ToList()));
            reportNewDocument.FormatCulture = Settings.Default.DefaultApplicationFormatCulture;
            reportNewDocument.IsTrackChangesOn = false;
            // This flag makes ModeIndependentInsertTagCommand send insert-tag actions for this
            // document to the tables editor instead of the main editor.
            reportNewDocument.IsDPMDocument = true;

            AddTaxonomyReferenceIfNeeded(reportNewDocument, documentInformation);

            return reportNewDocument;
        }

        private IRatDocument GetFreeFormatBlankReportNewDocument(DocumentInformation documentInformation)
        {
            var reportNewDocument = _documentService.CreateNewDocument(
                new NewDocumentSettings(DocumentType.Report, _documentCreationService.GetAuthorSettings(documentInformation), _avm.ApplicationUnits.ToList()));
            reportNewDocument.FormatCulture = Settings.Default.DefaultApplicationFormatCulture;
            // Unlike the fixed-format path, a blank free-format report also gets the application's
            // default long date format.
            reportNewDocument.AuthorSettings.DateCustomFormat = Settings.Default.DefaultApplicationCustomLongFormat.AsStringOption();
            reportNewDocument.IsTrackChangesOn = false;

            AddTaxonomyReferenceIfNeeded(reportNewDocument, documentInformation);
            return reportNewDocument;
        }

        private static IRatDocument GetFreeFormatFromWordDocumentReportNewDocument(DocumentInformation documentInformation)
        {
            // The wizard's document object itself becomes the new report, so the settings below
            // change that same object.
            var reportNewDocument = documentInformation.Document;
            reportNewDocument.TaggingMode = TaggingMode.Free;
            reportNewDocument.FormatCulture = Settings.Default.DefaultApplicationFormatCulture;
            reportNewDocument.IsTrackChangesOn = false;

            AddTaxonomyReferenceIfNeeded(reportNewDocument, documentInformation);
            return reportNewDocument;
        }

        private static void AddTaxonomyReferenceIfNeeded(IRatDocument document, DocumentInformation documentInformation)
        {
            // Only documents that need XBRL output get a taxonomy reference; template reports
            // never pass through here.
            if (!documentInformation.IsXbrlOutputRequired)
            {
                return;
            }

            var selectedEntryPoint = documentInformation.SelectedEntryPoint;
            var mainLangugeCode = System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
            // Uses the current culture's two-letter code when the entry point offers it, else the
            // entry point's own code; e.g. a culture of en-GB gives "en", kept if "en" is in
            // AvailableLanguageCodes, otherwise LanguageCode is used.
            string languageCode = selectedEntryPoint.AvailableLanguageCodes.Contains(mainLangugeCode) ? mainLangugeCode : selectedEntryPoint.LanguageCode;

            document.TaxonomyReferences.AddOrUpdate(new TaxonomyIdentifier
                                                    {
                                                        LanguageCode = languageCode,
                                                        SchemaReference = documentInformation.SelectedEntryPoint.SchemaReference,
                                                        UniqueId = documentInformation.SelectedEntryPoint.UniqueId,
                                                        CustomXbrlName = documentInformation.SelectedEntryPoint.CustomXbrlName
                                                    });
        }

        private void ExecuteDocumentCreatingFinalOperations(IRatDocument newDocument, DocumentInformation documentInformation)
        {
            // The document becomes current before the optional extension load; CurrentDocument is
            // checked again afterwards, and focus, cursor and indentation are applied only if a
            // document is still current.
            _currentDocumentService.CurrentDocument = newDocument;
            // The path is optional and is loaded only when the wizard supplied one.
            if (documentInformation.ImportTaxonomyExtensionDocumentPath.Match(out string sourceDocumentsFolderPath))
            {
                _taxonomyExtensionLoadingService.LoadTaxonomyExtension(newDocument, sourceDocumentsFolderPath, false);
            }

            if (_currentDocumentService.CurrentDocument != null)
            {
                if (documentInformation.ReportType == ReportType.FromDocument)
                {
                    // Word-based reports first request focus on data tagging; the report focus
                    // request follows for every type.
                    DomainEvents.Raise(new FocusChangeRequestedEvent(SetFocusTo.DataTagging));
                }

                DomainEvents.Raise(new FocusChangeRequestedEvent(SetFocusTo.Report));
                _evm.ForceCursorToReportRaiseEvent();
                _documentStylesService.UpdateIndentation(global::Common.Properties.Settings.Default.Indentation, newDocument);
            }

            // The "document created" message is posted even when the current-document check above
            // fails.
            _messagePanel.AddMessage(new MessageItem
                                     {
                                         Status = MessageItemStatusEnum.Done,
                                         Category = MessageCategoryType.Operations,
                                         Message = Resources.NewDocumentWizardViewModelNewDocumentCreatedMessage,
                                         Date = DateTime.Now
                                     });
        }

        private void RaiseAddTablesRequestedIfNeeded(NewDocumentWizardParameter parameter)
        {
            // Only the blank DPM wizard type leads to the table question; every other type returns
            // here.
            if (parameter.DocumentType != NewDocumentWizardDocumentType.BlankDPM)
            {
                return;
            }

            // Yes raises the migrate event, and any other answer raises the add-tables event, so
            // one of the two events is always raised for a blank DPM.
            var resultOfQuestion = _messageService.ShowQuestion(Resources.MigrateTablesAfterDocumentCreationPropositionMessage, false);

            if (resultOfQuestion == MessageBoxResult.Yes)
            {
                DomainEvents.Raise<MigrateInitializedTablesRequestedEvent>(new MigrateInitializedTablesRequestedEvent());
            }
            else
            {
                DomainEvents.Raise<AddTablesRequestedEvent>(new AddTablesRequestedEvent());
            }
        }

        private readonly IMessagePanel _messagePanel;
        private readonly ApplicationMenuViewModel _avm;
        private readonly EditorViewModel _evm;
        private readonly IRatDocumentService _documentService;
        private readonly IDocumentImportService _documentImportService;
        private readonly IMessageService _messageService;
        private readonly IAuthorSettingsFactory _authorSettingsFactory;
        private readonly INewDocumentWizardService _newDocumentWizardService;
        private readonly IDocumentStylesService _documentStylesService;
        private readonly IDataObjectScalesService _dataObjectScaleService;
        private readonly ICloseFileService _closeFileService;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly ITaxonomyExtensionLoadingService _taxonomyExtensionLoadingService;
        private readonly IDocumentCreationService _documentCreationService;
        private readonly IBusyService _busyService;
        private readonly ILoggerFacade _logger;
    }
}
