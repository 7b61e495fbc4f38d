/*
 * Exports the current document to Word through the shared non-XBRL export base, passing it a
 * resource save-dialog filter and the "docx" string, and adds a Full licence check to the base
 * enablement rule.
 */
using GalveRia.Commands.Contracts;
using Data;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;
using Services.Contracts;
using Services.Contracts.CurrentDocument;
using Services.Export.Commands;
using Services.Export.Contracts;
using Services.Interfaces;
using Prism.Logging;
using System;
using EnsureThat;

namespace GalveRia.Commands.Export
{
    /// <summary>
    /// Word export command; adds a licence check on top of the shared non-XBRL export rules.
    /// </summary>
    internal sealed class ExportToDocxCommand : ExportToNonXbrlFormatCommandBase, IExportToDocxCommand
    {
        private readonly ILicensingService _licensingService;

        /// <summary>
        /// All dependencies except the licensing service go straight to the base. The dialog filter
        /// and the "docx" string are fixed here, so this command always targets the same format.
        /// </summary>
        public ExportToDocxCommand(ILoggerFacade logger,
            ILicensingService licensingService,
            IDocumentExportAssemblyService documentExportAssemblyService,
            IMessageService messageService,
            ICurrentDocumentService currentDocumentService,
            IBusyService busyService,
            Func<string, IDocumentExporter> documentNonXbrlExporterFactory,
            IPathSelectionService pathSelectionService,
            IExportedFileNameProvider exportedFileNameProvider,
            ISuggestedFileNameService suggestedFileNameService)
            : base(logger, documentExportAssemblyService, messageService,
                currentDocumentService, busyService,
                documentNonXbrlExporterFactory, pathSelectionService, exportedFileNameProvider,
                suggestedFileNameService, GalveRia.Properties.Resources.ExportToWordCommandGetPathToSaveFromSaveDialogFilter,
                "docx")
        {
            // A null service throws here at construction, so CanExport can call it later without a
            // null check.
            Ensure.That(licensingService, "licensingService").IsNotNull();
            _licensingService = licensingService;
        }

        /// <summary>
        /// The &amp;&amp; short-circuits, so the licensing service is asked only after
        /// base.CanExport() returns true.
        /// </summary>
        protected override bool CanExport()
        {
            // Export needs both the base conditions and Word export licence access; either failing
            // disables the command.
            return base.CanExport()
                   && _licensingService.CheckAccess(LicenseType.Full);
        }
    }
}
