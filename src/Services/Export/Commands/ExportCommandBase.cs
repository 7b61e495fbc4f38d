/*
 * Runs the shared export flow for a document command. CanExport enables it only for a loaded
 * document that is not a DPM document. DoExport marks the main busy state, closes the backstage,
 * then assembles and validates the current document. It may ask for a save path, then exports on a
 * worker thread. Subclasses supply validation, default settings and the actual Export, and may
 * override the filter, the refresh-links gate and CanExport. The validation result drives file
 * naming, the year and the export flags in GetExportSettings.
 */
#region Usings

using Common;
using Common.Commands;
using Common.Events;
using Common.Extensions;
using Data;
using EnsureThat;
using Prism.Logging;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;
using Services.Application.Events;
using Services.Contracts.CurrentDocument;
using Services.Export.Contracts;
using Services.Export.Contracts.Models;
using Services.Export.Properties;
using SuccincT.Functional;
using SuccincT.Options;
using System;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using Validation.Contracts.Models;

#endregion

namespace Services.Export.Commands
{
	public abstract class ExportCommandBase : AsyncRelayCommand
	{
		private readonly IDocumentExportAssemblyService _documentExportAssemblyService;
		private readonly ILoggerFacade _logger;
		private readonly IMessageService _messageService;
		private readonly ICurrentDocumentService _currentDocumentService;
		private readonly IBusyService _busyService;
		private readonly IPathSelectionService _pathSelectionService;
		private readonly IExportedFileNameProvider _exportedFileNameProvider;
		private readonly string _saveDialogFilter;

		/// <summary>
		/// Extension available to subclasses and passed to the file name provider; the constructor
		/// rejects null or whitespace.
		/// </summary>
		protected readonly string Extension;

		protected ExportCommandBase(ILoggerFacade logger, IDocumentExportAssemblyService documentExportAssemblyService, IMessageService messageService, ICurrentDocumentService currentDocumentService,
			IBusyService busyService, IPathSelectionService pathSelectionService, IExportedFileNameProvider exportedFileNameProvider, string saveDialogFilter, string extension)
		{
			Ensure.That(logger).IsNotNull();
			Ensure.That(documentExportAssemblyService).IsNotNull();
			Ensure.That(messageService).IsNotNull();
			Ensure.That(currentDocumentService).IsNotNull();
			Ensure.That(busyService).IsNotNull();
			Ensure.That(pathSelectionService).IsNotNull();
			Ensure.That(exportedFileNameProvider).IsNotNull();
			Ensure.That(extension).IsNotNullOrWhiteSpace();

			_logger = logger;
			_documentExportAssemblyService = documentExportAssemblyService;
			_messageService = messageService;
			_currentDocumentService = currentDocumentService;
			_busyService = busyService;
			_pathSelectionService = pathSelectionService;
			_saveDialogFilter = saveDialogFilter;
			_exportedFileNameProvider = exportedFileNameProvider;
			Extension = extension;

			InitializeDelegates(DoExport, CanExport);
		}

		protected virtual bool CanExport()
		{
			// A null current document yields null, which is not equal to false, so the command is
			// disabled; only a loaded document whose IsDPMDocument is false enables it.
			return _currentDocumentService.CurrentDocument?.IsDPMDocument == false;
		}

		/// <summary>
		/// This is async void, so every exception has to be handled here. An IOException shows its
		/// own message; anything else shows the generic resource message. Both are logged.
		/// </summary>
		private async void DoExport()
		{
			IRatDocument assembledDocument;
			ExportSettings exportSettings;

			try
			{
				_logger.Info("Export start. Document assembling start.");

				// Every exit, including the early returns below, passes through the finally block,
				// which decreases the same busy state again.
				_busyService.GetBusyState("MainBusyState").IncreaseBusiness();

				CloseBackstage();

				if (!ShouldContinueWithRefreshLinksErrors)
				{
					return;
				}

				assembledDocument = await TryAssembleCurrentDocument();
				_logger.Info("Document assembling finish.");

				// Validation runs before the null check below, so a TryValidateDocumentAsync
				// override may receive a null document.
				var validationResult = await TryValidateDocumentAsync(assembledDocument);

				if (assembledDocument == null || !validationResult.IsConfirmed)
				{
					return;
				}

				// With no save dialog filter, no path is asked for, and Export gets these settings
				// with an empty file path.
				exportSettings = new ExportSettings(string.Empty, default, default, default, default);

				if (IsSavePathRequired())
				{
					exportSettings = GetExportSettings(validationResult);

					if (string.IsNullOrWhiteSpace(exportSettings.ExportFilePath))
					{
						return;
					}
				}

				_logger.Info("Document export start.");
				// Export runs on a thread-pool thread; its exceptions surface at this await and
				// reach the catch blocks.
				await Task.Run(() => Export(assembledDocument, exportSettings));
				_logger.Info("Document export finish.");
			}
			catch (IOException ioException)
			{
				_logger.Error($"An exception during exporting : {ioException}");
				_messageService.ShowError(ioException.Message);
			}
			catch (Exception ex)
			{
				ShowErrorOccurredDuringExportingMessage();
				_logger.Error($"Exception thrown while exporting : {ex}");
			}
			finally
			{
				_busyService.GetBusyState("MainBusyState").DecreaseBusiness();
			}
		}

		/// <summary>
		/// A subclass returns false to stop the export right after the backstage closes, before any
		/// assembling.
		/// </summary>
		protected virtual bool ShouldContinueWithRefreshLinksErrors => true;

		protected virtual string GetFilter(bool shouldCompressToZip, bool hasEnvelope) => _saveDialogFilter;

		protected abstract ExportSettings CreateDefaultExportSettings();

		protected abstract Task<XbrlDocumentValidationResult> TryValidateDocumentAsync(IRatDocument document);

		protected abstract void Export(IRatDocument assembledDocument, ExportSettings exportSettings);

		private static void CloseBackstage()
		{
			DomainEvents.Raise(new BackstageStatusChangeRequestedEvent(false));
		}

		private async Task<IRatDocument> TryAssembleCurrentDocument()
		{
			return await _documentExportAssemblyService.TryAssembleDocumentToExportAsync(_currentDocumentService.CurrentDocument, false);
		}

		private bool IsSavePathRequired()
		{
			return !string.IsNullOrWhiteSpace(_saveDialogFilter);
		}

		/// <summary>
		/// Starts from the subclass defaults, then renames from the authority's file naming
		/// convention when one is present. For example, with no package name and a package report
		/// name of R, the path, title and report name all become R. With neither name, the defaults
		/// stay.
		/// </summary>
		private ExportSettings GetExportSettings(XbrlDocumentValidationResult result)
		{
			var exportSettings = CreateDefaultExportSettings();
			var authority = result.Authority;

			if (authority != null)
			{
				if (authority.FileNamingConvention.Match(out var fileNamingConvention))
				{
					var packageName = _exportedFileNameProvider.TryGetPackageName(fileNamingConvention, Extension, result.ParameterValuesByName);
					var packageReportName = _exportedFileNameProvider.TryGetPackageReportName(fileNamingConvention, Extension, result.ParameterValuesByName);

					var exportedFilePath = packageName.OrValue(packageReportName.OrValue(exportSettings.ExportFilePath));

					var name = packageReportName.OrValue(exportSettings.Title);

					var reportName = packageReportName.OrValue(exportSettings.ReportName);

					exportSettings = exportSettings.Clone(exportedFilePath, name, reportName);
				}

				// The year is set whenever the result has an authority, even when that authority
				// has no naming convention.
				exportSettings.Year = _currentDocumentService.CurrentDocument.GetCurrentPeriodClosingStartDate().Year.ToString(CultureInfo.InvariantCulture);
			}

			var filter = GetFilter(result.ShouldCompressToZip, result.XmlEnvelope.HasValue);

			// A blank path stays empty, which makes DoExport stop. Otherwise the path service gets
			// the proposed path and the filter for the chosen options.
			exportSettings.ExportFilePath = string.IsNullOrWhiteSpace(exportSettings.ExportFilePath)
				? string.Empty
				: _pathSelectionService.TryGetSavePath(exportSettings.ExportFilePath, filter);

			exportSettings.ShouldUsePageExport = result.ShouldUsePagedExport;
			exportSettings.ShouldUseCurrentScreenResolution = result.ShouldUseCurrentScreenResolution;
			exportSettings.ShouldCalculateHashes = result.ShouldCalculateHashes;

			return exportSettings;
		}

		private void ShowErrorOccurredDuringExportingMessage()
		{
			_messageService.ShowError(Resources.ErrorOccurredDuringExportingMessage);
		}
	}
}
