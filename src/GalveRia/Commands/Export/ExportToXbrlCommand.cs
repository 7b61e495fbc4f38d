/*
 * Exports the current document as XBRL with an xbrl extension, using the shared XBRL export flow.
 * When the resolution service says the current authority needs custom naming, the default settings
 * come from a naming dialog instead of the base defaults, and the save filter is forced to zip.
 * Otherwise the filter depends on whether validation produced an XML envelope. Export passes the
 * authority and envelope stored by the base validation step to the injected exporter factory.
 * Unlike the inline command, DPM documents may be exported without a licensed-taxonomy check.
 */
using GalveRia.Commands.Contracts;
using Services.Export.Contracts;
using SuccincT.Options;
using System;
using System.Linq;
using EnsureThat;
using Prism.Interactivity.InteractionRequest;
using Prism.Logging;

using GalveRia.Properties;
using GalveRia.Commands.Export.CustomXbrlNaming;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;
using Services.Contracts;
using Services.Contracts.CurrentDocument;
using Services.Contracts.TaxonomyExtension;
using Services.Contracts.TaxonomyLicensing;
using Services.Export.Contracts.Models;
using Services.Interfaces;
using Data;
using Services.Export.Commands;
using GalveRia.ValidateDocumentDialog;
using Common.Commands;

namespace GalveRia.Commands.Export
{
    /// <summary>
    /// Command for exporting XBRL.
    /// </summary>
    internal sealed class ExportToXbrlCommand : ExportToXbrlFormatCommandBase, IExportToXbrlCommand, IAsyncCommand
    {
        private static readonly string SaveDialogXbrlFilter = Resources.ExportXbrlCommandGetPathToSaveFromSaveDialogFilter + " " +
                                                              Resources.ExportXbrlCommandFilterXbrlDimensions;

        private static readonly string SaveDialogXmlFilter = Resources.ExportXbrlCommandGetPathToSaveFromSaveDialogXmlFilter + " " +
                                                              Resources.ExportXbrlCommandFilterXmlDimensions;

        /// <summary>
        /// Also returned whenever custom naming is required, whatever the zip flag says.
        /// </summary>
        private static readonly string SaveDialogZipFilter = Resources.ExportToZipCommandGetPathToSaveFromSaveDialogFilter;

        private readonly ICustomXbrlFileNameProvider _customXbrlFileNameProvider;
        private readonly IXbrlExportFormatResolutionService _xbrlExportFormatResolutionService;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly ITaxonomyLicensingService _taxonomyLicensingService;
        private readonly IInteractionDialogService _interactionDialogService;
        /// <summary>
        /// Receives the optional envelope as well as the extension and authority that the inline
        /// exporter factory gets.
        /// </summary>
        private readonly Func<string, TaxonomySelectorItem, Option<XmlEnvelope>, IDocumentExporter>
            _documentXbrlExporterFactory;

        protected override string TagsAbsenceErrorMessage => Resources.ExportToXbrlCommandTagsAbsenceErrorMessage;


        public ExportToXbrlCommand(ILoggerFacade logger, 
            ILicensingService licensingService, 
            IMessageService messageService, 
            IDocumentExportAssemblyService documentExportAssemblyService,
            ITaxonomyLicensingService taxonomyLicensingService,
            ICustomXbrlFileNameProvider customXbrlFileNameProvider,
            IXbrlExportFormatResolutionService xbrlExportFormatResolutionService,
            ICurrentDocumentService currentDocumentService,
            IXbrlReportFileNameProvider xbrlReportFileNameProvider,
            IBusyService busyService,
            Func<string, TaxonomySelectorItem, Option<XmlEnvelope>, IDocumentExporter> documentXbrlExporterFactory,
            IPathSelectionService pathSelectionService,
            IExportedFileNameProvider exportedFileNameProvider,
            IXbrlDocumentValidationService xbrlDocumentValidationService,
            IInteractionDialogService interactionDialogService,
            ITaxonomyExtensionNamingService taxonomyExtensionNamingService,
            IReportingSettingsService reportingSettingsService)
                    : base(logger, 
                           licensingService,
                           messageService,
                           documentExportAssemblyService,
                           currentDocumentService,
                           xbrlReportFileNameProvider, 
                           busyService,
                           pathSelectionService,
                           exportedFileNameProvider,
                           xbrlDocumentValidationService,
                           taxonomyExtensionNamingService,
                           reportingSettingsService,
                           SaveDialogXbrlFilter,
                           extension:"xbrl")
        {
            Ensure.That(customXbrlFileNameProvider, nameof(customXbrlFileNameProvider)).IsNotNull();
            Ensure.That(xbrlExportFormatResolutionService, nameof(xbrlExportFormatResolutionService)).IsNotNull();
            Ensure.That(taxonomyLicensingService, nameof(taxonomyLicensingService)).IsNotNull();
            Ensure.That(documentXbrlExporterFactory, nameof(documentXbrlExporterFactory)).IsNotNull();
            Ensure.That(interactionDialogService, nameof(interactionDialogService)).IsNotNull();

            _customXbrlFileNameProvider = customXbrlFileNameProvider;
            _xbrlExportFormatResolutionService = xbrlExportFormatResolutionService;
            _currentDocumentService = currentDocumentService;
            _taxonomyLicensingService = taxonomyLicensingService;
            _documentXbrlExporterFactory = documentXbrlExporterFactory;
            _interactionDialogService = interactionDialogService;
        }
        
        protected override ExportSettings CreateDefaultExportSettings()
        {
            // The decision uses Authority, so it reflects whatever authority the property holds at
            // this point.
            if (!IsCustomXbrlNamingRequired())
            {
                return base.CreateDefaultExportSettings();
            }

            var currentDocument = _currentDocumentService.CurrentDocument;
            // Requires a report date and at least one taxonomy reference: Value throws on a
            // missing date and First throws on an empty sequence. Only the first taxonomy's custom
            // name is used.
            var customXbrlNamingDialogViewModel = new CustomXbrlNamingDialogViewModel(_customXbrlFileNameProvider,
                                                                                      currentDocument.ReportDate.Value,
                                                                                      currentDocument.TaxonomyReferences.GetAllTaxonomies().First().CustomXbrlName);

            // Stays empty unless the dialog callback runs with a confirmation, so a cancelled
            // dialog gives settings with an empty file name and an empty custom name.
            string customXbrlName = string.Empty;
            // The view model is passed as the confirmation content. The settings below read
            // customXbrlName after Raise returns, so they contain the name only if the callback
            // has already run by then.
            _interactionDialogService.GetInteractionRequest<InteractionRequest<Confirmation>>("CustomXbrlNamingDialog").Raise(
                new Prism.Interactivity.InteractionRequest.Confirmation
                {
                    Content = customXbrlNamingDialogViewModel,
                    Title = Resources.CustomXbrlNamingDialogTitle
                },
                confirmation =>
                {
                    if (!confirmation.Confirmed) return;
                    customXbrlName = customXbrlNamingDialogViewModel.CreateCustomXbrlName();
                });

            // The same name serves as both the file name and the custom XBRL name. The values that
            // the base version fills from other services are left null.
            return new ExportSettings(customXbrlName, title: null, entityName: null, extensionPackageFileNameBase: null,
                                      customXbrlName: customXbrlName);
        }

        protected override string GetFilter(bool shouldCompressToZip, bool hasEnvelope)
        {
            // Custom naming always uses the zip filter; for example, an authority that requires
            // custom naming still gets the zip filter when shouldCompressToZip is false.
            if (IsCustomXbrlNamingRequired() || shouldCompressToZip) return SaveDialogZipFilter;

            return hasEnvelope ? SaveDialogXmlFilter : SaveDialogXbrlFilter;
        }

        protected override bool CanExport()
        {
            if (!base.CanExport()) return false;
            // DPM documents skip the licensed-taxonomy query and can be exported as soon as the
            // base checks pass.
            if (_currentDocumentService.CurrentDocument.IsDPMDocument) return true;

            var taxonomySelectorItems = _taxonomyLicensingService.InitializeLicensedTaxonomies(false);

            // For other documents, a null result or a root with no children disables export.
            return taxonomySelectorItems != null && taxonomySelectorItems.Children.Any();
        }

        protected override void Export(IRatDocument assembledDocument, ExportSettings exportSettings)
        {
            // Authority and XmlEnvelope come from the base validation step, so they hold the
            // values of the most recent validation.
            _documentXbrlExporterFactory(Extension, Authority, XmlEnvelope).Export(assembledDocument, exportSettings);
        }

        private bool IsCustomXbrlNamingRequired()
        {
            return _xbrlExportFormatResolutionService.IsCustomXbrlNamingRequired(Authority);
        }
    }
}
