/*
 * Exports the current document as PDF by giving the shared non-XBRL export base a fixed "pdf"
 * extension and a save-dialog filter from resources; the base then picks the exporter through the
 * factory by that extension. On top of the base enabling rule, it requires a full licence, so the
 * command stays disabled without that access.
 */
#region Usings

using Data;
using EnsureThat;
using Prism.Logging;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;
using Services.Contracts;
using Services.Contracts.CurrentDocument;
using Services.Export.Contracts;
using Services.Export.Contracts.Commands;
using Services.Export.Contracts.Models;
using Services.Export.Properties;
using Services.Interfaces;
using System;

#endregion

namespace Services.Export.Commands
{
	/// <summary>
	/// PDF export. It is enabled only for a non-DPM document and a standard licence.
	/// </summary>
	internal sealed class ExportToPdfCommand : ExportToNonXbrlFormatCommandBase, IExportToPdfCommand
	{
		/// <summary>
		/// Used only by the access check in CanExport.
		/// </summary>
		private readonly ILicensingService _licensingService;

		/// <summary>
		/// The "pdf" passed to the base is the key the factory receives on every export.
		/// </summary>
		public ExportToPdfCommand(ILoggerFacade logger, IDocumentExportAssemblyService documentExportAssemblyService, IMessageService messageService, ICurrentDocumentService currentDocumentService, 
			IBusyService busyService, Func<string, IDocumentExporter> documentNonXbrlExporterFactory, IPathSelectionService pathSelectionService, IExportedFileNameProvider exportedFileNameProvider, 
			ISuggestedFileNameService suggestedFileNameService, ILicensingService licensingService)
			: base(logger, documentExportAssemblyService, messageService, currentDocumentService, busyService, documentNonXbrlExporterFactory, pathSelectionService, exportedFileNameProvider, suggestedFileNameService, Resources.ExportToPdfCommandSaveDialogFilter, "pdf")
		{
			Ensure.That(licensingService).IsNotNull();

			_licensingService = licensingService;
		}

		protected override bool CanExport()
		{
			// The base check runs first, and because of && the licence service is queried only
			// when the base already allows export.
			return base.CanExport() && _licensingService.CheckAccess(LicenseType.Full);
		}
	}
}
