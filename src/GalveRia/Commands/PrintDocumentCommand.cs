/*
 * Prints the current document by reusing the non-XBRL export pipeline of its base class, which is
 * constructed with an empty string and "print". Its own work is to copy the print-preview choice
 * fixed at construction into the export settings before each export is handed on to the base. A
 * preview print and a direct print therefore need separate instances.
 */
using GalveRia.Commands.Contracts;
using System;
using Data;
using Data.Interfaces;
using Prism.Logging;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;
using Services.Contracts;
using Services.Contracts.CurrentDocument;
using Services.Export.Commands;
using Services.Export.Contracts;
using Services.Export.Contracts.Models;

namespace GalveRia.Commands
{
    internal sealed class PrintDocumentCommand : ExportToNonXbrlFormatCommandBase, IPrintDocumentCommand
    {
        public PrintDocumentCommand(ILoggerFacade logger, IDocumentExportAssemblyService documentExportAssemblyService, IMessageService messageService,
                             ICurrentDocumentService currentDocumentService, IBusyService busyService, Func<string, IDocumentExporter> documentNonXbrlExporterFactory,
                             IPathSelectionService pathSelectionService, IExportedFileNameProvider exportedFileNameProvider, ISuggestedFileNameService suggestedFileNameService, bool shouldShowPrintPreview)
            : base(logger, documentExportAssemblyService, messageService, currentDocumentService, busyService, documentNonXbrlExporterFactory, pathSelectionService,
                   exportedFileNameProvider, suggestedFileNameService, string.Empty, "print")
        {
            _shouldShowPrintPreview = shouldShowPrintPreview;
        }

        protected override void Export(IRatDocument assembledDocument, ExportSettings exportSettings)
        {
            // Overwrites whatever preview value the settings carried, so the constructor argument
            // always decides, and must be set before the base export runs.
            exportSettings.ShouldShowPrintPreview = _shouldShowPrintPreview;
            base.Export(assembledDocument, exportSettings);
        }
        
        private readonly bool _shouldShowPrintPreview;
    }
}
