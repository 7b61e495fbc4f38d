/*
 * Shared base for the XBRL and inline XBRL export commands, built on the general export command.
 * Export is available only when the document requires XBRL output and a full license is present.
 * Default file names come from the naming services, and the assembled document is checked through
 * the validation service. Validation stores the resulting authority and optional XML envelope in
 * protected properties, which later steps read for naming, filters and exporter creation. A
 * document with no tags stops before the validation service is called and leaves those properties
 * unchanged.
 */
using Services.Export.Contracts;
using SuccincT.Options;
using System.Threading.Tasks;
using EnsureThat;
using Prism.Logging;
using GalveRia.Properties;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;
using Services.Contracts;
using Services.Contracts.CurrentDocument;
using Services.Contracts.TaxonomyExtension;
using Services.Interfaces;
using Validation.Contracts.Models;
using Data;
using Services.Export.Commands;
using Services.Export.Contracts.Models;
using GalveRia.ValidateDocumentDialog;

namespace GalveRia.Commands.Export
{
    internal abstract class ExportToXbrlFormatCommandBase : ExportCommandBase
    {
        private readonly ILicensingService _licensingService;
        private readonly IMessageService _messageService;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IXbrlReportFileNameProvider _xbrlReportFileNameProvider;
        private readonly IXbrlDocumentValidationService _xbrlDocumentValidationService;
        private readonly ITaxonomyExtensionNamingService _taxonomyExtensionNamingService;
        private readonly IReportingSettingsService _reportingSettingsService;

        protected abstract string TagsAbsenceErrorMessage { get; }
        /// <summary>
        /// Set from each validation result; it is null until the first validation completes, unless
        /// a derived class sets it.
        /// </summary>
        protected virtual TaxonomySelectorItem Authority { get; set; }
        /// <summary>
        /// Also set from the validation result; before any validation it holds the default Option
        /// value.
        /// </summary>
        protected Option<XmlEnvelope> XmlEnvelope { get; set; }

        /// <summary>
        /// The warning question appears only when the last links refresh failed, and export then
        /// continues only if the user answers OK.
        /// </summary>
        protected override bool ShouldContinueWithRefreshLinksErrors => 
            _currentDocumentService.CurrentDocument.IsRefreshLinksSuccessful ||
            _messageService.ShowWarningQuestion(Resources.UnsuccessfulLastRefreshLinksProcessErrorMessage) == System.Windows.MessageBoxResult.OK;

        protected ExportToXbrlFormatCommandBase(ILoggerFacade logger,
            ILicensingService licensingService,
            IMessageService messageService,
            IDocumentExportAssemblyService documentExportAssemblyService,
            ICurrentDocumentService currentDocumentService, 
            IXbrlReportFileNameProvider xbrlReportFileNameProvider,
            IBusyService busyService, 
            IPathSelectionService pathSelectionService,
            IExportedFileNameProvider exportedFileNameProvider,
            IXbrlDocumentValidationService xbrlDocumentValidationService,
            ITaxonomyExtensionNamingService taxonomyExtensionNamingService,
            IReportingSettingsService reportingSettingsService,
            string saveDialogFilter,
            string extension)
            : base(logger, documentExportAssemblyService, messageService, currentDocumentService, busyService, pathSelectionService, exportedFileNameProvider, saveDialogFilter, extension)
        {
            Ensure.That(licensingService, nameof(licensingService)).IsNotNull();
            Ensure.That(messageService, nameof(messageService)).IsNotNull();
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            Ensure.That(xbrlReportFileNameProvider, nameof(xbrlReportFileNameProvider)).IsNotNull();
            Ensure.That(xbrlDocumentValidationService, nameof(xbrlDocumentValidationService)).IsNotNull();
            Ensure.That(taxonomyExtensionNamingService, nameof(taxonomyExtensionNamingService)).IsNotNull();
            Ensure.That(reportingSettingsService, nameof(reportingSettingsService)).IsNotNull();

            _licensingService = licensingService;
            _messageService = messageService;
            _currentDocumentService = currentDocumentService;
            _xbrlReportFileNameProvider = xbrlReportFileNameProvider;
            _xbrlDocumentValidationService = xbrlDocumentValidationService;
            _taxonomyExtensionNamingService = taxonomyExtensionNamingService;
            _reportingSettingsService = reportingSettingsService;
        }

        protected override bool CanExport()
        {
            // A null current document gives false through the null-conditional operator and the
            // comparison with true; the license is checked only when XBRL output is required.
            return _currentDocumentService.CurrentDocument?.AuthorSettings.IsXbrlOutputRequired == true &&
                   _licensingService.CheckAccess(LicenseType.Full);
        }

        protected override ExportSettings CreateDefaultExportSettings()
        {
            // The report file name depends on Authority, so it uses the authority from the latest
            // validation.
            string reportFileName = _xbrlReportFileNameProvider.GetFileName(Authority);
            string cipcFileName   = _xbrlReportFileNameProvider.GetCipcBasedFileName();
            string extensionPackageFileName = _taxonomyExtensionNamingService.GetExtensionPackageFileName();

            // The CIPC-based name goes into the second positional argument and the current
            // entity's name into the third; no custom XBRL name is set here.
            return new ExportSettings(reportFileName, cipcFileName, _reportingSettingsService.CurrentEntity.Name, extensionPackageFileName, customXbrlName: null);
        }

        protected override async Task<XbrlDocumentValidationResult> TryValidateDocumentAsync(IRatDocument document)
        {
            // An empty tag collection shows the command-specific warning and returns a failed
            // result without calling the validation service, so Authority and XmlEnvelope keep
            // their previous values.
            if (document.XbrlTags.IsEmpty)
            {
                _messageService.ShowWarning(TagsAbsenceErrorMessage, Resources.ExportCommandMessageBoxTitle);

                return new XbrlDocumentValidationResult(false, null);
            }

            return await ValidateDocumentAsync(document);
        }

        private async Task<XbrlDocumentValidationResult> ValidateDocumentAsync(IRatDocument document)
        {
            var result = await _xbrlDocumentValidationService.ValidateDocumentAsync(document, ToValidateDocumentDialogMode(Extension));
            // Stored before returning, so the derived Export and GetFilter overrides see the
            // authority and envelope chosen in this validation.
            Authority = result.Authority;
            XmlEnvelope = result.XmlEnvelope;

            return result;
        }

        private static ValidateDocumentDialogMode ToValidateDocumentDialogMode(string extension)
        {
            // Any extension other than exactly xbrl maps to inline mode, for example html from the
            // inline command.
            return extension == "xbrl" ? ValidateDocumentDialogMode.Xbrl : ValidateDocumentDialogMode.InlineXbrl;
        }
    }
}
