/*
 * Exports the current document as inline XBRL with an html extension, using the shared XBRL export
 * flow of the base class. The command is available only when the base checks pass, the document is
 * not a DPM document and at least one licensed taxonomy exists. The base validation step sets
 * Authority. Authority then decides which exporter the injected factory creates and, for CIPC
 * taxonomies, makes the save dialog use an XHTML filter instead of an HTML one.
 */
using GalveRia.Commands.Contracts;
using Services.Export.Contracts;
using System;
using System.Linq;
using EnsureThat;
using Prism.Logging;

using GalveRia.Properties;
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
    /// Command for exporting inline XBRL.
    /// </summary>
    internal sealed class ExportToInlineXbrlCommand : ExportToXbrlFormatCommandBase, IExportToInlineXbrlCommand, IAsyncCommand
    {
        /// <summary>
        /// Built from two resource strings; GetFilter relies on the dimensions part appearing word
        /// for word in this text so it can swap it for the XHTML variant.
        /// </summary>
        private static readonly string SaveDialogFilter = Resources.ExportXhtmlCommandGetPathToSaveFromSaveDialogFilter + " " +
                                                          Resources.ExportXbrlCommandFilterHtmlDimensions;
        private readonly IXbrlExportFormatResolutionService _xbrlExportFormatResolutionService;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly ITaxonomyLicensingService _taxonomyLicensingService;
        private readonly Func<string, TaxonomySelectorItem, IDocumentExporter> _documentInlineXbrlExporterFactory;

        /// <summary>
        /// Shown by the base validation step when the assembled document contains no XBRL tags.
        /// </summary>
        protected override string TagsAbsenceErrorMessage => Resources.ExportToInlineXbrlCommandTagsAbsenceErrorMessage;

        public ExportToInlineXbrlCommand(ILoggerFacade logger, 
            ILicensingService licensingService, 
            IMessageService messageService, 
            IDocumentExportAssemblyService documentExportAssemblyService,
            ITaxonomyLicensingService taxonomyLicensingService,
            IXbrlExportFormatResolutionService xbrlExportFormatResolutionService,
            ICurrentDocumentService currentDocumentService,
            IXbrlReportFileNameProvider xbrlReportFileNameProvider,
            IBusyService busyService,
            Func<string, TaxonomySelectorItem, IDocumentExporter> documentInlineXbrlExporterFactory,
            IPathSelectionService pathSelectionService,
            IExportedFileNameProvider exportedFileNameProvider,
            IXbrlDocumentValidationService xbrlDocumentValidationService,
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
                           SaveDialogFilter,
                           extension: "html")
        {
            Ensure.That(xbrlExportFormatResolutionService, nameof(xbrlExportFormatResolutionService)).IsNotNull();
            Ensure.That(taxonomyLicensingService, nameof(taxonomyLicensingService)).IsNotNull();
            Ensure.That(documentInlineXbrlExporterFactory, nameof(documentInlineXbrlExporterFactory)).IsNotNull();

            _xbrlExportFormatResolutionService = xbrlExportFormatResolutionService;
            // Not null-checked here because the base constructor already ensures it is not null.
            _currentDocumentService = currentDocumentService;
            _taxonomyLicensingService = taxonomyLicensingService;
            _documentInlineXbrlExporterFactory = documentInlineXbrlExporterFactory;
        }

        protected override bool CanExport()
        {
            // The order of the checks matters: the base check fails for a null current document,
            // so CurrentDocument is only dereferenced here when it exists. DPM documents always
            // make this method return false.
            if (!base.CanExport() || _currentDocumentService.CurrentDocument.IsDPMDocument) return false;

            var taxonomySelectorItems = _taxonomyLicensingService.InitializeLicensedTaxonomies(false);

            // A null result, or a root with no children, disables the command.
            return taxonomySelectorItems != null && taxonomySelectorItems.Children.Any();
        }

        protected override void Export(IRatDocument assembledDocument, ExportSettings exportSettings)
        {
            // A new exporter is created for every export from the html extension and the authority
            // chosen during validation.
            _documentInlineXbrlExporterFactory(Extension, Authority).Export(assembledDocument, exportSettings);
        }

        protected override string GetFilter(bool shouldCompressToZip, bool hasEnvelope)
        {
            // Zip output takes precedence over the taxonomy-specific filter; the envelope flag
            // does not affect the choice here.
            if (shouldCompressToZip)
            {
                return Resources.ExportToZipCommandGetPathToSaveFromSaveDialogFilter;
            }

            // For a CIPC authority the HTML dimensions text inside the filter is replaced by the
            // XHTML one; otherwise the filter is returned unchanged.
            return _xbrlExportFormatResolutionService.IsCipcTaxonomy(Authority)
                       ? SaveDialogFilter.Replace(
                           Resources.ExportXbrlCommandFilterHtmlDimensions,
                           Resources.ExportXbrlCommandFilterXhtmlDimensions)
                       : SaveDialogFilter;
        }
    }
}
