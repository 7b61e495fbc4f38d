/*
 * Fills in the abstract steps of the export flow for formats that skip XBRL validation. Validation
 * returns a fixed result with no authority, so GetExportSettings keeps the suggested default file
 * name. Export asks the exporter factory for an exporter keyed by the command's extension.
 * Subclasses such as the XHTML command override validation and build on these default settings.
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
using Services.Export.Contracts.Models;
using System;
using System.Threading.Tasks;
using Validation.Contracts.Models;

#endregion

namespace Services.Export.Commands
{
	public abstract class ExportToNonXbrlFormatCommandBase : ExportCommandBase
	{
		private readonly ISuggestedFileNameService _suggestedFileNameService;
		/// <summary>
		/// Kept here because the base class holds its copy privately; used to get the suggested
		/// file name.
		/// </summary>
		private readonly ICurrentDocumentService _currentDocumentService;
		private readonly Func<string, IDocumentExporter> _documentNonXbrlExporterFactory;

		protected ExportToNonXbrlFormatCommandBase(ILoggerFacade logger, IDocumentExportAssemblyService documentExportAssemblyService, IMessageService messageService, ICurrentDocumentService currentDocumentService, IBusyService busyService, 
			Func<string, IDocumentExporter> documentNonXbrlExporterFactory, IPathSelectionService pathSelectionService, IExportedFileNameProvider exportedFileNameProvider, ISuggestedFileNameService suggestedFileNameService, string saveDialogFilter, string extension)
			: base(logger, documentExportAssemblyService, messageService, currentDocumentService, busyService, pathSelectionService, exportedFileNameProvider, saveDialogFilter, extension)
		{
			Ensure.That(suggestedFileNameService).IsNotNull();
			Ensure.That(currentDocumentService).IsNotNull();
			Ensure.That(documentNonXbrlExporterFactory).IsNotNull();

			_suggestedFileNameService = suggestedFileNameService;
			_currentDocumentService = currentDocumentService;
			_documentNonXbrlExporterFactory = documentNonXbrlExporterFactory;
		}

		protected override async Task<XbrlDocumentValidationResult> TryValidateDocumentAsync(IRatDocument document)
		{
			// The authority argument is null, so no naming convention, year or parameter values
			// reach GetExportSettings.
			return await Task.FromResult(new XbrlDocumentValidationResult(false, null, null, true, false, false,
				false, false, false, null));
		}

		protected override ExportSettings CreateDefaultExportSettings()
		{
			return new ExportSettings(_suggestedFileNameService.GetDefaultFileName(_currentDocumentService.CurrentDocument), default, default, default, default);
		}

		protected override void Export(IRatDocument assembledDocument, ExportSettings exportSettings)
		{
			// The factory is called on each export, with the extension as the key.
			_documentNonXbrlExporterFactory(Extension).Export(assembledDocument, exportSettings);
		}
	}
}
