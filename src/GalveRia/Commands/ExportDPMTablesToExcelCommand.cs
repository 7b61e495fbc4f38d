/*
 * Runs the export of a DPM document's tables to an Excel workbook, as a command that can be
 * enabled only while a DPM document with tables is open and the window is not closing. Execute
 * closes the backstage, reads the export type from the command parameter, and for an import
 * template first makes sure the document is saved. It then shows the table selection dialog, asks
 * for a target path, builds the workbook, saves and opens it. The dialog's choices are kept in
 * instance fields that the later steps read. When the export is neither a report nor set to
 * auto-link, the saved file is also added to the document as an Excel connection and linked to the
 * selected tables.
 */
namespace GalveRia.Commands
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.IO;
	using System.Linq;
	using System.Runtime.InteropServices;
	using System.Threading.Tasks;
	using System.Windows;
	using Calculations.Contracts;
	using Common;
	using Common.Extensions;
	using Common.ViewModelInfrastructure;
	using Data;
	using Data.Interfaces;
	using DataAdaptors.Common.Contracts;
	using DocumentManagement.Contracts;
	using DpmServices;
	using DpmServices.Models;
	using EnsureThat;
	using ExportToExcelDialog;
	using FlexCel.Core;
	using FlexCel.XlsAdapter;
	using Unity;
	using MoreLinq;
	using Prism.Logging;
	using GalveRia.Properties;
	using Services.Application.Contracts;
	using Services.Application.Contracts.MessageService;
	using Services.Contracts.CurrentDocument;
	using Services.Contracts.Data;
	using Services.Contracts.Taxonomy;
	using TaggingInfrastructure;
	using TaxonomyData;

	public class ExportDPMTablesToExcelCommand : Command
	{
		private readonly IUnityContainer _container;
		private readonly TablesDocumentEditorViewModel _tdevm;
		private readonly ApplicationMenuViewModel _avm;
		private readonly IMessageService _messageService;
		private readonly ITaxonomyService _taxonomyService;
		private readonly IDataService _dataService;
		private readonly ICurrentDocumentService _currentDocumentService;
		private readonly IPathSelectionService _pathSelectionService;
		private readonly ExcelAutoLinkManager _excelAutoLinkManager;
		private readonly Func<DpmTablesToExcelExporter> _dpmTablesToExcelExporterFactory;
		private readonly IExcelTableCalculationAddingService _excelTableCalculationAddingService;
		private readonly ILoggerFacade _logger;

		/// <summary>
		/// Set by PopulateTablesToExport in the dialog's table order; it stays empty when the
		/// dialog is cancelled.
		/// </summary>
		private List<string> _tablesToExportIds;
		private List<ITableEditor> _selectedTables;
		private bool _isReport;
		private bool _isProtected;
		private string _password;
		private IScale _scale;
		private bool _isAutoConnectAndLink;
		private string _connectionName;
		private string _fileToSave;
		private ExportToExcelType _exportType;

		/// <summary>
		/// EnsureThat throws on any null dependency, so every field below is non-null after
		/// construction.
		/// </summary>
		public ExportDPMTablesToExcelCommand(
			IUnityContainer container,
			ApplicationMenuViewModel avm,
			IMessageService messageService,
			TablesDocumentEditorViewModel tdevm,
			ITaxonomyService taxonomyService,
			IDataService dataService,
			ICurrentDocumentService currentDocumentService,
			IPathSelectionService pathSelectionService,
			ExcelAutoLinkManager excelAutoLinkManager,
			Func<DpmTablesToExcelExporter> dpmTablesToExcelExporterFactory,
			IExcelTableCalculationAddingService excelTableCalculationAddingService,
			ILoggerFacade logger)
		{
			Ensure.That(container, "container").IsNotNull();
			Ensure.That(avm, "avm").IsNotNull();
			Ensure.That(messageService, "messageService").IsNotNull();
			Ensure.That(tdevm, "tdevm").IsNotNull();
			Ensure.That(taxonomyService, "taxonomyService").IsNotNull();
			Ensure.That(dataService, "dataService").IsNotNull();
			Ensure.That(currentDocumentService, "currentDocumentService").IsNotNull();
			Ensure.That(pathSelectionService, "pathSelectionService").IsNotNull();
			Ensure.That(excelAutoLinkManager, "excelAutoLinkManager").IsNotNull();
			Ensure.That(dpmTablesToExcelExporterFactory, "dpmTablesToExcelExporterFactory").IsNotNull();
			Ensure.That(excelTableCalculationAddingService, "excelTableCalculationAddingService").IsNotNull();
			Ensure.That(logger, "logger").IsNotNull();
			_container = container;
			_avm = avm;
			_tdevm = tdevm;
			_messageService = messageService;
			_taxonomyService = taxonomyService;
			_dataService = dataService;
			_currentDocumentService = currentDocumentService;
			_pathSelectionService = pathSelectionService;
			_excelAutoLinkManager = excelAutoLinkManager;
			_dpmTablesToExcelExporterFactory = dpmTablesToExcelExporterFactory;
			_excelTableCalculationAddingService = excelTableCalculationAddingService;
			_logger = logger;
		}

		public override bool CanExecute(object parameter)
		{
			return
				!_avm.IsInWindowClosingProcess &&
				_avm.CurrentDocument != null &&
				_avm.CurrentDocument.IsDPMDocument &&
				_tdevm.Tables.Any();
		}

		/// <summary>
		/// The steps must run in this order, because each later step reads fields that an earlier
		/// one set.
		/// </summary>
		public override async void Execute(object parameter)
		{
			this._logger.Info("Export DPM Tables to Excel");

			this.CloseBackstage();
			this.ParseExportType(parameter);

			if (!await this.TryToSaveDocumentIfCreateImportTemplateAsync())
			{
				return;
			}

			this.PopulateTablesToExport();

			// A cancelled dialog also leaves the id list empty, so cancelling falls through to the
			// message check.
			if (this._tablesToExportIds.Any())
			{
				await this.ExportTablesAsync();
			}
			else if (this._tdevm.SelectedTable == null)
			{
				this._messageService.ShowInformation(Resources.ExportDPMTablesToExcelCommandNoTablesMessage);
			}
		}

		private void CloseBackstage()
		{
			if (this._avm.IsBackstageOpen)
			{
				this._avm.IsBackstageOpen = false;
			}
		}

		/// <summary>
		/// The parameter must be a boxed ExportToExcelType, or the unboxing cast throws.
		/// </summary>
		private void ParseExportType(object parameter)
		{
			this._exportType = (ExportToExcelType)parameter;
		}

		/// <summary>
		/// The path dialog runs before the busy indicator starts, and the finally block ends the
		/// indicator on every path, including an empty path.
		/// </summary>
		private async Task ExportTablesAsync()
		{
			this.SetFileToSave();
			this.StartExportBusyIndicator();

			try
			{
				await this.PerformExportTablesAsync();
			}
			catch (Exception e)
			{
				// The error is logged and shown. It is not rethrown, since in an async void Execute
				// the rethrow would reach the synchronization context, which may end the application.
				this._messageService.ShowError(e.Message);
				this._logger.Error($"An exception during exporting tables : {e}");
			}
			finally
			{
				this.EndBusyIndicator();
			}
		}

		/// <summary>
		/// Returns true at once unless this is an import template and the document is unsaved; only
		/// then does it ask the user to save. A null current document counts as saved.
		/// </summary>
		private async Task<bool> TryToSaveDocumentIfCreateImportTemplateAsync()
		{
			return this._exportType != ExportToExcelType.CreateImportTemplate ||
				!this.IsDocumentNotSaved() ||
				await this.TryToSaveDocumentAsync();
		}

		private bool IsDocumentNotSaved()
		{
			return this._avm.CurrentDocument?.IsSaved == false;
		}

		private void SetFileToSave()
		{
			// The connection name seeds the suggested file name only for auto-linked non-report
			// exports; an empty name makes GetFileName fall back to the taxonomy label or the
			// report name.
			this._fileToSave = !this._isReport && this._isAutoConnectAndLink
				? this.GetPathToSaveFromSaveDialog(this._connectionName)
				: this.GetPathToSaveFromSaveDialog(string.Empty);
		}

		private void StartExportBusyIndicator()
		{
			this._avm.StartUILevelBusyIndicator(Resources.ExportDPMTablesToExcelCommandBusyMessage, 100);
		}

		private void EndBusyIndicator()
		{
			this._avm.EndUILevelBusyIndicator();
		}

		private async Task PerformExportTablesAsync()
		{
			// An empty path means the save dialog returned no path, so nothing is written.
			if (string.IsNullOrWhiteSpace(this._fileToSave))
			{
				return;
			}

			try
			{
				var dpmTablesToExcelExporter = this._dpmTablesToExcelExporterFactory.Invoke();
				XlsFile file = await Task.Run(() => dpmTablesToExcelExporter.CreateExcelFile(this._fileToSave));
				// The sheet count returned here is passed to ExportTablesAsync, which fills those
				// sheets.
				int numberOfTableSheets = await Task.Run(() => dpmTablesToExcelExporter.CreateExcelSheets(file, this._tablesToExportIds));
				// Scale applies only to reports; other exports always use absolute values.
				var options = new DpmTablesToExcelExportOptions(
					this._isReport,
					this._isProtected,
					this._password,
					this._isReport ? this._scale : Scale.Absolute);

				IReadOnlyCollection<ExcelTableContext> tableContexts =
					await dpmTablesToExcelExporter.ExportTablesAsync(file, numberOfTableSheets, this._tablesToExportIds, options);

				// Calculations are added after the table contexts exist, because they are placed
				// using those contexts.
				this._excelTableCalculationAddingService.ProcessTables(
					this._currentDocumentService.CurrentDocument,
					file,
					tableContexts);

				// Each table context gives one entry, in the order the exporter returned them, and
				// the cover page receives that entry count.
				ExcelTemplateTableOfContents tableOfContents = CreateTableOfContents(tableContexts);
				dpmTablesToExcelExporter.CreateCoverPageSheet(file, tableOfContents.Entries.Count, options);
				dpmTablesToExcelExporter.CreateTableOfContentsSheet(file, tableOfContents);
				dpmTablesToExcelExporter.CreateFactListSheet(file);

				if (this._exportType == ExportToExcelType.CreateImportTemplate)
				{
					this._avm.RaiseSelectedTableChanged();
				}

				await this.SaveAndOpenExcelFileAsync(file);
			}
			catch (FlexCelXlsAdapterException exception)
			{
				this._logger.Error($"An exception during exporting tables : {exception}");
				this._messageService.ShowError(exception.Message);
				this._avm.EndUILevelBusyIndicator();
			}
		}

		private static ExcelTemplateTableOfContents CreateTableOfContents(IEnumerable<ExcelTableContext> tableContexts)
		{
			return new ExcelTemplateTableOfContents(
				tableContexts.Select(c => new ExcelTemplateTableOfContentsEntry(c.SheetName, c.TableNameForToc)));
		}

		private async Task SaveAndOpenExcelFileAsync(ExcelFile file)
		{
			try
			{
				// The first sheet is made active before saving, so the workbook opens on it.
				file.ActiveSheet = 1;
				file.Save(this._fileToSave);

				if (!this._isReport && this._isAutoConnectAndLink)
				{
					// Only the first provider whose ConnectionType is "Excel" is used; with none,
					// the file is still saved and opened but not linked.
					var connectionProviderInfo = this._dataService.GetAvailableConnectionProviderInfos(this._avm.CurrentDocument)
						.FirstOrDefault(pro => pro.ConnectionType == "Excel");

					if (connectionProviderInfo != null)
					{
						string connProviderTypeName = connectionProviderInfo.TypeName;
						IGenericDataConnection connection = this._dataService.GetConnectionProvider(connProviderTypeName).GetConnection(
							new List<KeyValuePair<string, string>>
							{
								new KeyValuePair<string, string>("Filename", this._fileToSave)
							});

						// When the saved document's folder contains the file, the stored file name
						// becomes relative. Example: document folder C:\Docs, file
						// C:\Docs\Sub\out.xlsx. Removing the folder's 7 characters leaves
						// \Sub\out.xlsx, and the leading backslash is then removed, giving
						// Sub\out.xlsx. The trailing backslash added to both sides makes C:\DocsX
						// not match C:\Docs.
						if ((this._avm.CurrentDocument?.IsSaved ?? false) &&
							!string.IsNullOrWhiteSpace(connection.Configuration["Filename"]) &&
							(Path.GetDirectoryName(connection.Configuration["Filename"]).TrimEnd('\\') + "\\").StartsWith(Path.GetDirectoryName(this._avm.CurrentDocument.FilePath).TrimEnd('\\') + "\\", StringComparison.Ordinal))
						{
							connection.Configuration["Filename"] = connection.Configuration["Filename"]
								.Remove(0, Path.GetDirectoryName(this._avm.CurrentDocument.FilePath).Length);
							if (connection.Configuration["Filename"].First() == '\\')
							{
								connection.Configuration["Filename"] = connection.Configuration["Filename"].Remove(0, 1);
							}
						}

						connection.Name = this._connectionName;

						this._avm.CurrentDocument.Connections.Add(connection);
						this._avm.NotifyConnectionsChanged();

						// Only typed-row tables that are not typed sheets are pointed at the new
						// connection.
						foreach (var tableEditor in this._selectedTables
							.Where(t => t.Definition.IsTypedRows && !t.Reference.IsTypedSheet)
							.ToList())
						{
							tableEditor.Reference.ConnectionId = connection.UniqueId;
						}

						if (this._tdevm.SelectedTable != null &&
							this._tdevm.SelectedTable.Reference != null &&
							this._tdevm.SelectedTable.Definition.IsTypedRows &&
							!this._tdevm.SelectedTable.Reference.IsTypedSheet)
						{
							// Fix selected SourceConnection existence inside the document.
							this._tdevm.SetSelectedSourceConnection(connection.UniqueId);
						}

						// Named ranges are generated from the connection's configuration, after
						// the relative file name and the table links have been set. The document
						// is then marked dirty, because connections and links changed.
						await this._excelAutoLinkManager.GenerateNamedRangesOnSelectedTablesAsync(this._selectedTables, true, connection);
						this._currentDocumentService.CurrentDocument.MakeDirty();
					}
				}

				this.OpenWorkBook(this._fileToSave);
			}
			catch (IOException exception)
			{
				this._logger.Error($"An exception during saving and opening excel file '{this._fileToSave}' : {exception}");
				string ioFileLockedExceptionMessage = String.Format(Resources.PrintPreviewViewModelExportDocumentIOFileLockedException, this._fileToSave);
				// The low 16 bits of the HRESULT are compared; 0x0020 selects the resource message
				// about a locked file, and any other code shows the exception text.
				int errorCode = Marshal.GetHRForException(exception);
				this._messageService.ShowError((errorCode & 0xFFFF) == 0x0020 ? ioFileLockedExceptionMessage : exception.Message);
			}
		}

		private void OpenWorkBook(string path)
		{
			try
			{
				Process.Start(path);
			}
			catch (Win32Exception exception)
			{
				this._logger.Error($"An exception during opening file '{path}' : {exception}");
				// As with saving, only the low 16 bits matter: 0x4005 selects a specific resource
				// message, and any other code shows the exception's own message.
				int errorCode = Marshal.GetHRForException(exception) & 0xFFFF;
				this._messageService.ShowError(errorCode == 0x4005 ? Resources.ExportDPMTablesToExcelCommandOpenExcelWin32ExceptionMessage : exception.Message);
			}
		}

		private string GetPathToSaveFromSaveDialog(string connectionName)
		{
			return this._pathSelectionService.TryGetSavePath(
				this.GetFileName(connectionName),
				PathFilter.ExcelOpenXml);
		}

		/// <summary>
		/// Non-report exports are named after the connection name, or the taxonomy label when that
		/// is blank. Reports follow the pattern "EntityName(EntityIdentifier) - yyyy-MM-dd -
		/// TaxonomyLabel".
		/// </summary>
		private string GetFileName(string connectionName)
		{
			// Takes the current period's default closing instant (its end date). If there is none, periodDate is null and the
			// name part stays empty.
			string periodDate = this._avm.Periods
				.FirstOrDefault(p => p.CategoryId == (int)TaxonomyData.Enums.PeriodCategory.CurrentPeriod && p.Role == PeriodRole.EndDate && p.IsDefault)
				?.StartDate
				.ToString("yyyy-MM-dd");

			string taxonomyLabel = this.GetCurrentTaxonomy().Label;
			if (!this._isReport)
			{
				return string.IsNullOrWhiteSpace(connectionName)
					? taxonomyLabel
					: connectionName;
			}

			return this._avm.CurrentEntity.Name + "(" + this._avm.CurrentEntity.EntityIdentifier + ") - " +
				periodDate + " - " +
				taxonomyLabel;
		}

		private ApplicationTaxonomy GetCurrentTaxonomy()
		{
			return this._taxonomyService.GetTaxonomy(this.GetCurrentDocumentTaxonomyId());
		}

		private string GetCurrentDocumentTaxonomyId()
		{
			// The first table reference decides the taxonomy; First throws when the document has
			// no table references.
			return this._currentDocumentService.CurrentDocument.TableReferences.GetAllTableReferences().First().TaxonomyId;
		}

		private void PopulateTablesToExport()
		{
			this._logger.Info("Show 'Select Tables To Export' Dialog");
			// Both lists are reset before the dialog opens, so a cancelled dialog leaves them
			// empty rather than holding a previous run's selection.
			this._tablesToExportIds = new List<string>();

			var exportToExcelDialog = this._container.Resolve<ExportToExcelDialog>();
			exportToExcelDialog.ExportToExcelViewModel.IsCreateImportTemplate = this._exportType == ExportToExcelType.CreateImportTemplate;
			exportToExcelDialog.Owner = Application.Current.MainWindow;

			// The default connection name needs a taxonomy, which GetCurrentTaxonomy can only find
			// when table references exist.
			if (!this._currentDocumentService.CurrentDocument.TableReferences.IsEmpty())
			{
				exportToExcelDialog.ExportToExcelViewModel.ConnectionName = this.GetCurrentTaxonomy().Label;
			}

			exportToExcelDialog.ShowDialog();

			this._selectedTables = new List<ITableEditor>();

			if (!exportToExcelDialog.ExportToExcelViewModel.IsConfirmed)
			{
				return;
			}

			exportToExcelDialog.ExportToExcelViewModel.AvailableTables
				.Where(t => t.IsSelected)
				.ForEach(tableItem => this._selectedTables.Add(tableItem.Table));

			// Tables are sorted by their taxonomy order value, so sheets and ids follow the
			// taxonomy order rather than the order they were ticked.
			this._selectedTables = this._selectedTables
				.OrderBy(tab => TaggingHelper.GetTableOrderValue(tab.Reference, this._taxonomyService))
				.ToList();

			this._tablesToExportIds = this._selectedTables.Select(t => t.Reference.ReferenceId).ToList();
			// The options are copied only after a confirmed dialog; after a cancel, these fields
			// keep their earlier values.
			this._isReport = exportToExcelDialog.ExportToExcelViewModel.IsReport;
			this._isProtected = exportToExcelDialog.ExportToExcelViewModel.IsProtectedReport;
			this._password = exportToExcelDialog.ExportToExcelViewModel.Password;
			this._scale = exportToExcelDialog.ExportToExcelViewModel.SelectedScale;
			this._isAutoConnectAndLink = exportToExcelDialog.ExportToExcelViewModel.IsAutoConnectAndLink;
			this._connectionName = exportToExcelDialog.ExportToExcelViewModel.ConnectionName;
		}

		/// <summary>
		/// Returns true only when the user accepts the warning and SaveAsync reports Success. A
		/// declined prompt, any other result, or any exception all return false, and the exception
		/// is also logged and reported.
		/// </summary>
		private async Task<bool> TryToSaveDocumentAsync()
		{
			if (this._messageService.ShowWarningQuestion(Resources.ExportDPMTablesToExcelCommandFirstSaveDocumentMessage, false) != MessageBoxResult.OK)
			{
				return false;
			}

			var saveService = this._container.Resolve<ISaveFileService>();

			try
			{
				SaveFileResult saveResult = await saveService.SaveAsync(this._currentDocumentService.CurrentDocument);

				return saveResult == SaveFileResult.Success;
			}
			catch (Exception exception)
			{
				this._logger.Error($"An exception during saving a report : {exception}");
				this._messageService.ShowError("Report can not be saved now.");
				return false;
			}
		}
	}
}
