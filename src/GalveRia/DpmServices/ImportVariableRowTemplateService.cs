/*
 * Imports a variable-row table from a parsed source into a table of the current document,
 * rebuilding its row headers, cell data, tags and values. ImportVariableRowTemplateAsync runs a
 * fixed sequence: clear the table, parse the source, read each row's typed and explicit dimensions
 * in ProcessDimensions, add the new typed domain items to the document, build Y header cells and
 * cell data in GenerateCellDefinitions, tag them in GenerateTags, then validate and write values
 * in AssignValues. Rows pass between these steps in two dictionaries keyed by a Guid string made
 * for each sheet row: one holds the row's typed domain item ids, the other its cell values.
 * GenerateCellDefinitions strips the leading explicit-dimension labels from the value lists before
 * AssignValues reads them. Values are committed only when no validation entry was collected;
 * otherwise the imported rows are deleted again, and most problems go to dialogs when showErrors
 * is true and to the returned MessageItems otherwise.
 */
namespace GalveRia.DpmServices
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Linq;
	using System.Threading.Tasks;
	using System.Windows;
	using Common;
	using Common.Constants;
	using Common.Extensions;
	using Calculations.Contracts;
	using Data;
	using Data.Enums;
	using Data.Extensions;
	using Data.Interfaces;
	using EnsureThat;
	using Unity;
	using Models;
	using MoreLinq;
	using Prism.Logging;
	using Services;
	using Services.Application.Contracts.MessageService;
	using Services.Contracts;
	using Services.Contracts.CurrentDocument;
	using Services.Contracts.Taxonomy;
	using Services.Contracts.Validation;
	using Tagging.Contracts.Units;
	using Tagging.Contracts;
	using TaxonomyData;
	using TablesImportDialog;

	/// <summary>
	/// Keeps no per-import state in fields: each import builds its own dictionaries and lists, and
	/// the readonly fields only hold injected services and view models.
	/// </summary>
	internal sealed class ImportVariableRowTemplateService : IImportVariableRowTemplateService
	{
		private readonly ILoggerFacade _logger;
		private readonly ITableDefinitionProcessorFactory _tableDefinitionProcessorFactory;
		private readonly IMessageService _messageService;
		private readonly ICurrentDocumentService _currentDocumentService;
		private readonly ITableLayoutProcessor _tableLayoutProcessor;
		private readonly ITableCalculationAddingService _tableCalculationAddingService;
		private readonly IValidationService _validationService;
		private readonly IMultiCurrencyService _multiCurrencyService;
		private readonly IMonetaryDataObjectScalesUpdater _monetaryDataObjectScalesUpdater;
		private readonly IUnityContainer _container;
		private readonly IVariableRowTypedDimensionProcessor _variableRowTypedDimensionProcessor;
		private readonly IVariableRowExplicitDimensionProcessor _variableRowExplicitDimensionProcessor;
		private readonly IClearTableService _clearTableService;
		private readonly ITaxonomyService _taxonomyService;
		private readonly IVariableRowTableRemovalService _variableRowTableRemovalService;
		private readonly ITypedDomainMemberRemovalService _typedDomainMemberRemovalService;
		private readonly IDocumentTaxonomyFinder _documentTaxonomyFinder;
		private readonly IVariableRowSourceParser _variableRowSourceParser;
		/// <summary>
		/// Used through Invoke to run the table refresh and to show the feedback dialog.
		/// </summary>
		private readonly IContext _context;
		private readonly ITablesImportRowValidationDataFormatter _tablesImportRowValidationDataFormatter;
		/// <summary>
		/// Used only at the end of an import whose target is the selected table, to raise the
		/// selection change and refresh tag styles and inline tags.
		/// </summary>
		private readonly ApplicationMenuViewModel _avm;
		/// <summary>
		/// Supplies the table list passed to the source parser and the SelectedTable that decides
		/// whether the final refresh of _avm runs.
		/// </summary>
		private readonly TablesDocumentEditorViewModel _tablesDocumentEditorViewModel;
		/// <summary>
		/// Forced to refresh once the new typed domain items have been added to the document.
		/// </summary>
		private readonly CustomSecondaryTags.CustomSecondaryTagsViewModel _cstVm;

		/// <summary>
		/// All Ensure.That checks run before any field is assigned, so a null checked argument
		/// makes construction throw with no field set.
		/// </summary>
		public ImportVariableRowTemplateService(ILoggerFacade logger, IVariableRowImportTemplateParser variableRowImportTemplateParser, ITableDefinitionProcessorFactory tableDefinitionProcessorFactory, IMessageService messageService, ITypedDomainItemFactory typedDomainItemFactory, ICurrentDocumentService currentDocumentService, ITableLayoutProcessor tableLayoutProcessor, ITableCalculationAddingService tableCalculationAddingService, IValidationService validationService, IMultiCurrencyService multiCurrencyService, IMonetaryDataObjectScalesUpdater monetaryDataObjectScalesUpdater, IUnityContainer container, IVariableRowTypedDimensionProcessor variableRowTypedDimensionProcessor, IVariableRowExplicitDimensionProcessor variableRowExplicitDimensionProcessor, IClearTableService clearTableService, ITaxonomyService taxonomyService, IVariableRowTableRemovalService variableRowTableRemovalService, ITypedDomainMemberRemovalService typedDomainMemberRemovalService, IDocumentTaxonomyFinder documentTaxonomyFinder, IVariableRowSourceParser variableRowSourceParser, IContext context, ITablesImportRowValidationDataFormatter tablesImportRowValidationDataFormatter, ApplicationMenuViewModel avm, TablesDocumentEditorViewModel tablesDocumentEditorViewModel, CustomSecondaryTags.CustomSecondaryTagsViewModel cstVm)
		{
			Ensure.That(logger, nameof(logger)).IsNotNull();
			Ensure.That(variableRowImportTemplateParser, nameof(variableRowImportTemplateParser)).IsNotNull();
			Ensure.That(tableDefinitionProcessorFactory, nameof(tableDefinitionProcessorFactory)).IsNotNull();
			Ensure.That(messageService, nameof(messageService)).IsNotNull();
			Ensure.That(typedDomainItemFactory, nameof(typedDomainItemFactory)).IsNotNull();
			Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
			Ensure.That(tableLayoutProcessor, nameof(tableLayoutProcessor)).IsNotNull();
			Ensure.That(tableCalculationAddingService, nameof(tableCalculationAddingService)).IsNotNull();
			Ensure.That(validationService, nameof(validationService)).IsNotNull();
			Ensure.That(multiCurrencyService, nameof(multiCurrencyService)).IsNotNull();
			Ensure.That(monetaryDataObjectScalesUpdater, nameof(monetaryDataObjectScalesUpdater)).IsNotNull();
			Ensure.That(documentTaxonomyFinder, nameof(documentTaxonomyFinder)).IsNotNull();
			Ensure.That(variableRowSourceParser, nameof(variableRowSourceParser)).IsNotNull();
			Ensure.That(context, nameof(context)).IsNotNull();
			Ensure.That(tablesImportRowValidationDataFormatter, nameof(tablesImportRowValidationDataFormatter)).IsNotNull();
			Ensure.That(avm, nameof(avm)).IsNotNull();
			Ensure.That(tablesDocumentEditorViewModel, nameof(tablesDocumentEditorViewModel)).IsNotNull();
			Ensure.That(cstVm, nameof(cstVm)).IsNotNull();

			_logger = logger;
			_tableDefinitionProcessorFactory = tableDefinitionProcessorFactory;
			_messageService = messageService;
			_currentDocumentService = currentDocumentService;
			_tableLayoutProcessor = tableLayoutProcessor;
			_tableCalculationAddingService = tableCalculationAddingService;
			_validationService = validationService;
			_multiCurrencyService = multiCurrencyService;
			_monetaryDataObjectScalesUpdater = monetaryDataObjectScalesUpdater;
			_container = container;
			_variableRowTypedDimensionProcessor = variableRowTypedDimensionProcessor;
			_variableRowExplicitDimensionProcessor = variableRowExplicitDimensionProcessor;
			_clearTableService = clearTableService;
			_taxonomyService = taxonomyService;
			_variableRowTableRemovalService = variableRowTableRemovalService;
			_typedDomainMemberRemovalService = typedDomainMemberRemovalService;
			_documentTaxonomyFinder = documentTaxonomyFinder;
			_variableRowSourceParser = variableRowSourceParser;
			_context = context;
			_tablesImportRowValidationDataFormatter = tablesImportRowValidationDataFormatter;
			_avm = avm;
			_tablesDocumentEditorViewModel = tablesDocumentEditorViewModel;
			_cstVm = cstVm;
		}

		/// <summary>
		/// Opens template file
		/// Parse sheet processing any cells / cell groups found by doing the following.
		/// 1. validate taxonomy being used, table being imported into and dimensions in each header (Validation)
		/// 2. create new typed domain items
		/// 3. import any unprocessed typed domain items
		/// 4. find typed domain items using labels and values in each row column defined in the explicit headers
		/// 5. delete any existing rows in the existing table - always overwrite
		/// 6. delete any existing headers in the existing table - always overwrite
		/// 7. create new table headers processing the number of columns in the first header and the number of rows in the first column
		/// 8. generate the cell codes for each new header using the taxonomy to set the row and column values
		/// 9. add typed domain items to the new headers
		/// 11. find any unused typed domain members in the system and delete before saving
		/// 
		/// </summary>
		public async Task<IEnumerable<MessageItem>> ImportVariableRowTemplateAsync(IVariableRowSource source, ITableEditor targetTable, IProgress<ProgressReportData> progress, bool showErrors)
		{
			// A null source returns an empty result before the target table is cleared, so nothing
			// in the document changes.
			if (source == null)
			{
				return Enumerable.Empty<MessageItem>();
			}

			var messageItems = new List<MessageItem>();

			_logger.Info($"Importing from Template - {source.SourceName}");

			// swGlobal times the whole import, while sw is restarted by each EndMilestone call so
			// every log line gives the time of one step only.
			var swGlobal = Stopwatch.StartNew();
			var sw = Stopwatch.StartNew();

			// The clear comes before parsing, so a source that fails to parse still leaves the
			// target table emptied.
			await Task.Run(() => _clearTableService.ClearTable(targetTable, true));
			EndMilestone(sw, "ClearTable");

			// parse source
			var (isSourceParsed, startCellInfo, headerCount, explicitDimensions, shouldUseDimensionNames) = _variableRowSourceParser.Parse(source, GetTaxonomy(), targetTable, _tablesDocumentEditorViewModel.Tables);
			EndMilestone(sw, "Check Sheet And Headers Exists");

			if (!isSourceParsed)
			{
				// Only Excel sources are reported as an invalid template; any other source type is
				// treated as having no matching table and gets a warning instead.
				if (source is ExcelVariableRowSource)
				{
					ReportInvalidTemplate(targetTable, showErrors, messageItems);
				}
				else
				{
					ReportNoTable(targetTable, messageItems);
				}

				return messageItems;
			}

			_logger.Info($"Processing Import Template - {source.SourceName}");

			// Starts from a clone of the taxonomy's definition, so the Y header edits made in
			// GenerateCellDefinitions change the table's copy and not the taxonomy's own
			// definition.
			targetTable.Definition = CloneTableDefinition(targetTable);

			var validationData = new List<TablesImportRowValidationData>();
			var table = targetTable;
			var processedItemsCounter = 0;

			// Both dictionaries are keyed by the Guid string made for each sheet row;
			// rowToDataObjectValues gets a key only for rows that ProcessDimensions stores, and
			// the order of its keys later fixes the order of the table rows.
			var rowToDataObjectValues = new Dictionary<string, List<string>>();
			var rowToTypedDomainItems = new Dictionary<string, List<Tuple<string, Guid>>>();
			var abortImport = false;

			// Fills the two dictionaries and validationData, creates newTypedDomainItems, and
			// returns the column index of the last stored row, which the data cell name provider
			// later uses to name cells in validation messages.
			var lastDataPointColumnIndex = ProcessDimensions(source, targetTable, progress, showErrors, startCellInfo, table, shouldUseDimensionNames, headerCount, rowToTypedDomainItems, validationData, explicitDimensions, messageItems, rowToDataObjectValues, out var newTypedDomainItems, ref abortImport, ref processedItemsCounter);

			// On abort the missing-dimension message has already been shown or added, and the
			// table stays cleared with no typed domain items added.
			if (abortImport)
			{
				return messageItems;
			}

			// Must happen before GenerateCellDefinitions, which looks each typed domain item up in
			// the document and leaves out the row constraint of any item it cannot find.
			_currentDocumentService.CurrentDocument.TypedDomainItems.AddRange(newTypedDomainItems.Items);

			_cstVm.ForceRefresh();

			EndMilestone(sw, "Import and add typed domain members");

			// The table keeps its header rows and gains one row per stored sheet row; for example
			// a RowOffset of 1 with 3 stored rows gives 4.
			var newRowCount = targetTable.Definition.RowOffset + rowToDataObjectValues.Keys.Count;
			var cellDataCollection = GenerateCellDefinitions(targetTable, progress, rowToDataObjectValues, rowToTypedDomainItems, newRowCount, explicitDimensions);

			EndMilestone(sw, "Generate cell definitions for typed domain members");

			// Runs after GenerateCellDefinitions because it needs both the new cell data and the
			// rebuilt Y axis in the table definition.
			GenerateTags(targetTable, progress, cellDataCollection);

			EndMilestone(sw, "Generate tags for cell definitions");

			// AssignValues returns 0 when the values are rejected, so ShowImportResult then
			// reports that no rows were processed.
			processedItemsCounter = AssignValues(targetTable, progress, showErrors, rowToDataObjectValues, validationData, processedItemsCounter, messageItems, source.GetDataCellNameProvider(startCellInfo, lastDataPointColumnIndex));

			EndMilestone(sw, "Assign read in values");

			ShowImportResult(targetTable, showErrors, processedItemsCounter, messageItems);

			_logger.Info($"Processed Import Template - {source.SourceName}");

			swGlobal.Stop();

			_logger.Info($"Processed Import Template {swGlobal.Elapsed.TotalSeconds}");

			ReportProgress(progress, Properties.Resources.TablesDocumentEditorViewModelImportFromTemplateRefreshTableMessage);

			_context.Invoke(targetTable.ForceRefresh);

			// The application menu refresh below applies only when the imported table is the one
			// on screen.
			if (targetTable != _tablesDocumentEditorViewModel.SelectedTable)
			{
				return messageItems;
			}

			// Collects the tag reference of every cell so styles and inline tags are refreshed for
			// exactly this table's tags.
			var tagIdRefs = targetTable.Cells.Select(cell => cell.TagIdRef).ToList();

			_avm.RaiseSelectedTableChanged();
			_avm.RefreshTagVisualStylesInternal(tagIdRefs);
			_avm.UpdateInlineTagsInternal(tagIdRefs, false, true);

			return messageItems;
		}

		/// <summary>
		/// Logs the step name with the seconds since the last restart and restarts the watch; a
		/// step taking 1.5 seconds after ClearTable logs its name followed by 1.5.
		/// </summary>
		private void EndMilestone(Stopwatch stopwatch, string milestoneName)
		{
			_logger.Info($"{milestoneName} {stopwatch.Elapsed.TotalSeconds}");
			stopwatch.Restart();
		}

		/// <summary>
		/// Looks the taxonomy up on every call instead of holding it, so each step uses the
		/// taxonomy of the current document at that moment.
		/// </summary>
		private ApplicationTaxonomy GetTaxonomy()
		{
			return _documentTaxonomyFinder.GetTaxonomy(_currentDocumentService.CurrentDocument);
		}		

		/// <summary>
		/// With showErrors the user gets a modal error and nothing is added to messageItems;
		/// without it the same text is recorded as an Error item. Most reporting in this class
		/// follows this either-or split.
		/// </summary>
		private void ReportInvalidTemplate(ITableEditor targetTable, bool showErrors, ICollection<MessageItem> messageItems)
		{
			if (showErrors)
			{
				_messageService.ShowError($"{string.Format(Properties.Resources.CustomSecondaryTagsInvalidTemplateMessage, targetTable.Reference.Name)}", Properties.Resources.MappingPaneViewModelInvalidImportTemplateCaption);
			}
			else
			{
				messageItems.Add(new MessageItem
				{
					Category = MessageCategoryType.ImportVariableRowTemplate,
					Date = DateTime.Now,
					Status = MessageItemStatusEnum.Error,
					Table = targetTable.Reference.GetTableName(),
					Message = $"{string.Format(Properties.Resources.CustomSecondaryTagsInvalidTemplateMessage, targetTable.Reference.Name)}"
				});
			}
		}

		/// <summary>
		/// Unlike the invalid-template path, this always records a Warning item and never shows a
		/// dialog, whatever showErrors is.
		/// </summary>
		private static void ReportNoTable(ITableEditor targetTable, ICollection<MessageItem> messageItems)
		{
			messageItems.Add(new MessageItem
			{
				Category = MessageCategoryType.ImportVariableRowTemplate,
				Date = DateTime.Now,
				Status = MessageItemStatusEnum.Warning,
				Table = targetTable.Reference.GetTableName(),
				Message = $"{string.Format(Properties.Resources.ImportVariableRowNoSqlTableMessage, targetTable.Reference.Name)}"
			});
		}

		/// <summary>
		/// Finds the taxonomy definition with the same DefinitionId and clones it; the result is
		/// null when no definition matches or the clone is not a TableLayoutDefinition.
		/// </summary>
		private TableLayoutDefinition CloneTableDefinition(ITableEditor targetTable)
		{
			return GetTaxonomy().TableDefinitions.FirstOrDefault(tableDef => tableDef.DefinitionId == targetTable.Definition.DefinitionId)?.Clone() as TableLayoutDefinition;
		}

		/// <summary>
		/// Reads the sheet row by row, letting the typed and explicit dimension processors fill
		/// validation flags, typed domain items and each row's id string. A row is stored only when
		/// it is not a duplicate and its typed dimensions were imported; missing dimension info
		/// aborts the whole import through abortImport. Returns the column index reached by the
		/// last stored row, or -1 when none was stored.
		/// </summary>
		private int ProcessDimensions(IVariableRowSource source, ITableEditor targetTable, IProgress<ProgressReportData> progress, bool showErrors, CellPosition startCellInfo, ITableEditor table, bool shouldUseDimensionNames, int headerCount, Dictionary<string, List<Tuple<string, Guid>>> rowToTypedDomainItems, List<TablesImportRowValidationData> validationData, IReadOnlyList<TableExplicitDimensionInfo> explicitDimensions, ICollection<MessageItem> messageItems, IDictionary<string, List<string>> rowToDataObjectValues, out InMemoryTypedDomainItemsRepository newTypedDomainItems, ref bool abortImport, ref int processedItemsCounter)
		{
			var typedDimensionsImported = false;
			// Used only as the total in progress reports.
			var totalRows = source.RowCount - source.RowStartIndex;
			var yKeys = new HashSet<string>();
			var typedDomainItemCache = new TypedDomainItemCache();
			var rowCount = source.RowCount;
			var isDimensionInfoMissing = false;
			newTypedDomainItems = new InMemoryTypedDomainItemsRepository();
			var lastDataPointColumnIndex = -1;

			// Reads from the row after the header row up to rowCount inclusive; rowCount can be
			// lowered inside the loop, which stops reading at the first empty row found once typed
			// dimensions have been imported.
			for (var rowIndex = startCellInfo.Row + 1; rowIndex <= rowCount; rowIndex++)
			{
				var verticalHeaderValid = new List<bool>();

				// Simplifies to rowIndex minus startCellInfo.Row; with the header on row 4, row 5
				// reports as row 1.
				var currentRow = rowIndex - (startCellInfo.Row + 1) + 1;
				var updatedColumnIndex = startCellInfo.Column;
				ReportProgress(progress, Properties.Resources.TablesDocumentEditorViewModelImportFromTemplateReadProgressMessage, currentRow, totalRows);

				// Each sheet row gets its own key, which links its typed domain items and its
				// values in the two dictionaries.
				var rowTypedDomainItemGuid = Guid.NewGuid().ToString();
				var typedDomainDimensionsImportedForSheetRow = false;
				var shouldProcessExplicitDimension = true;
				var rowTypedDomainItemIds = string.Empty;
				var context = source.CreateContext(rowIndex, startCellInfo.Column, shouldUseDimensionNames);							

				// Moves updatedColumnIndex past the typed dimension cells and appends one validity
				// flag per checked header to verticalHeaderValid.
				_variableRowTypedDimensionProcessor.ProcessTypedDimensions(context, ref updatedColumnIndex, targetTable, table, headerCount, verticalHeaderValid, newTypedDomainItems, typedDomainItemCache, rowToTypedDomainItems, rowTypedDomainItemGuid, validationData, ref typedDomainDimensionsImportedForSheetRow, ref typedDimensionsImported, ref shouldProcessExplicitDimension, ref rowTypedDomainItemIds);

				// Marks where explicit dimension cells begin; the stored values are read from
				// here, so each value list starts with the explicit dimension labels.
				var afterTypedDomainIndex = updatedColumnIndex;

				var explicitDimensionsProcessed = _variableRowExplicitDimensionProcessor.ProcessExplicitDimensions(context, ref updatedColumnIndex, explicitDimensions, verticalHeaderValid, validationData, ref typedDomainDimensionsImportedForSheetRow, ref typedDimensionsImported, ref shouldProcessExplicitDimension, ref rowTypedDomainItemIds);

				var shouldSkipNewRows = false;
				// True when every flag is false, and also when no flag was added at all.
				var isPreviousRowValid = verticalHeaderValid.All(val => !val);

				// A row with all flags false and empty data cells after typed dimensions were
				// imported ends the read: setting rowCount to rowIndex makes this the last
				// iteration.
				if (typedDimensionsImported && isPreviousRowValid && IsRowEmpty(context, table, explicitDimensions))
				{
					rowCount = rowIndex;
					shouldSkipNewRows = true;
				}

				if (!shouldSkipNewRows)
				{
					// Any false flag marks dimension info as missing, and the flag stays set for
					// all later rows.
					if (!verticalHeaderValid.All(val => val))
					{
						isDimensionInfoMissing = true;
					}
				}

				// Because typedDimensionsImported persists across rows, a missing flag from an
				// earlier row aborts the import as soon as any typed dimension has been imported.
				if (typedDimensionsImported && isDimensionInfoMissing)
				{
					if (showErrors)
					{
						_messageService.ShowError(Properties.Resources.TablesDocumentEditoreViewModelDimensionInfoMissingMessage, Properties.Resources.MappingPaneViewModelInvalidImportTemplateCaption);
					}
					else
					{
						messageItems.Add(new MessageItem
						{
							Category = MessageCategoryType.ImportVariableRowTemplate,
							Date = DateTime.Now,
							Status = MessageItemStatusEnum.Error,
							Table = targetTable.Reference.GetTableName(),
							Message = Properties.Resources.TablesDocumentEditoreViewModelDimensionInfoMissingMessage
						});
					}

					abortImport = true;
					return lastDataPointColumnIndex;
				}

				if (!explicitDimensionsProcessed)
				{
					shouldProcessExplicitDimension = false;
				}

				// A repeated id string adds a validation entry naming the cell just before
				// updatedColumnIndex, and the row is neither counted nor stored. Empty id strings
				// never enter yKeys, so such rows are never flagged as duplicates.
				if (yKeys.Contains(rowTypedDomainItemIds))
				{
					validationData.Add(new TablesImportRowValidationData(context.GetCellName(updatedColumnIndex - 1), Properties.Resources.TablesDocumentEditorViewModelImportingFromTemplateDuplicateRowDimensionsMessage));
				}
				else
				{
					if (shouldProcessExplicitDimension)
					{
						// Counts the row whenever explicit processing stayed enabled, even if its
						// values are not stored below.
						processedItemsCounter++;
					}

					if (typedDomainDimensionsImportedForSheetRow)
					{
						if (!string.IsNullOrEmpty(rowTypedDomainItemIds))
						{
							yKeys.Add(rowTypedDomainItemIds);
						}

						lastDataPointColumnIndex = updatedColumnIndex;
						// Takes the cells from afterTypedDomainIndex to the last header column;
						// with the start column at 1, headerCount 8 and afterTypedDomainIndex 4,
						// columns 4 to 8 give five values, the first being explicit dimension
						// labels.
						rowToDataObjectValues.Add(rowTypedDomainItemGuid, GetRemainingValues(context, afterTypedDomainIndex, (startCellInfo.Column + headerCount) - 1));
					}
				}
			}

			return lastDataPointColumnIndex;
		}

		private void ReportProgress(IProgress<ProgressReportData> progress, string message, int completedItems, int totalItems)
		{
			progress.Report(new ProgressReportData(message, completedItems, totalItems));
		}

		/// <summary>
		/// Sends a message with no counts, for steps that have no item total.
		/// </summary>
		private void ReportProgress(IProgress<ProgressReportData> progress, string message)
		{
			progress.Report(new ProgressReportData(message));
		}

		/// <summary>
		/// Checks only the data cells that follow the dimension cells. With dimension names used, 2
		/// typed dimensions and 1 explicit dimension, 5 cells come first; with 6 columns and a
		/// ColumnOffset of 1 there are 5 data cells, so cells 7 to 11 are checked. Null and empty
		/// cells both count as empty.
		/// </summary>
		private static bool IsRowEmpty(IVariableRowContext context, ITableEditor table, IReadOnlyCollection<TableExplicitDimensionInfo> explicitDimensions)
		{
			var headerNameCellsCount = context.ShouldUseDimensionNames ? 2 : 1;
			var rowBeforeTableCellNum = (table.TypedDimensionHeaderIds.Count * headerNameCellsCount) + explicitDimensions.Count;
			var dataCellsCount = table.Definition.Columns - table.Definition.ColumnOffset;
			var firstCellForTableNum = 2 + rowBeforeTableCellNum;
			var lastCellForTableNum = firstCellForTableNum + dataCellsCount - 1;

			return context.GetAllRowCells(firstCellForTableNum, lastCellForTableNum).All(string.IsNullOrEmpty);
		}

		/// <summary>
		/// First adds one Y header cell per stored row, carrying that row's typed dimension
		/// constraints and row code, then builds a TableCellData for every data cell from its Y and
		/// X header constraints plus the row's explicit dimension members. Finally it removes the
		/// explicit labels from every value list, so this must run exactly once and before
		/// AssignValues.
		/// </summary>
		private IReadOnlyCollection<TableCellData> GenerateCellDefinitions(ITableEditor targetTable, IProgress<ProgressReportData> progress, Dictionary<string, List<string>> rowToDataObjectValues, IReadOnlyDictionary<string, List<Tuple<string, Guid>>> rowToTypedDomainItems, int newRowCount, IReadOnlyList<TableExplicitDimensionInfo> explicitDimensions)
		{
			// The key list fixes the row order: row n of the table comes from key n - 1.
			var rowToDataObjectValuesKeys = rowToDataObjectValues.Keys.ToList();
			var taxonomy = GetTaxonomy();

			for (var row = 1; row <= rowToDataObjectValuesKeys.Count; row++)
			{
				var rowToDataObjectValuesKey = rowToDataObjectValuesKeys[row - 1];

				ReportProgress(progress, Properties.Resources.TablesDocumentEditorViewModelImportFromTemplateGenerateTableConstraintsProgressMessage, row, rowToDataObjectValuesKeys.Count);
				var yConstraints = new List<TableAxisConstraint>();

				// A typed constraint is added only when the item exists in the document and its
				// dimension is found by name in the taxonomy; otherwise that dimension is left out
				// of the row.
				if (rowToTypedDomainItems.TryGetValue(rowToDataObjectValuesKey, out var typedDomainItemIds))
				{
					foreach (var (typedDomainItemDimensionId, typedDomainItemId) in typedDomainItemIds)
					{
						var typedDomainItem = _currentDocumentService.CurrentDocument.TypedDomainItems.TryFind(typedDomainItemId);
						var typedDimension = taxonomy.TypedDimensions.FirstOrDefault(dim => dim.Name == typedDomainItemDimensionId);

						if (typedDomainItem != null && typedDimension != null)
						{
							yConstraints.Add(new TableAxisConstraint(typedDimension.Name, typedDomainItemId.ToString(), Axis.Y, false, string.Empty));
						}
					}
				}

				var cellCodeSchema = GetCellCodeSchema(targetTable);

				// The first row reuses the definition's existing first header cell, clearing its
				// labels; every later row appends a new header cell.
				if (row > 1)
				{
					targetTable.Definition.YAxis[0].AddHeaderCell(new TableHeaderCellDefinition(yConstraints) { CellCode = CellCodeStringHelper.GetRowCode(row), CellCodeSchema = cellCodeSchema });
				}
				else
				{
					var hcd = targetTable.Definition.YAxis[0].HeaderCells[0];
					hcd.ClearLabels();
					hcd.AddConstraints(yConstraints);
					hcd.CellCode = CellCodeStringHelper.GetRowCode(row);
					hcd.CellCodeSchema = cellCodeSchema;
				}
			}

			// Needed after appending header cells, before GetHeaderCell resolves rows to header
			// cells below.
			targetTable.Definition.YAxis[0].RecalculateStartIndices();

			// Every position is counted for progress, including header positions; for example 4
			// columns and newRowCount 3 give 12 iterations, and with offsets of 1 only the 6
			// positions at columns 1 to 3 and rows 1 to 2 become cells.
			var totalIterations = targetTable.Definition.Columns * newRowCount;
			var currentIteration = 0;
			var cellDataCollection = new List<TableCellData>();

			for (var col = 0; col < targetTable.Definition.Columns; col++)
			{
				for (var row = 0; row < newRowCount; row++)
				{
					currentIteration++;
					ReportProgress(progress, Properties.Resources.TablesDocumentEditorViewModelImportFromTemplateGenerateCellsProgressMessage, currentIteration, totalIterations);

					var dataRow = row - targetTable.Definition.RowOffset;
					var dataColumn = col - targetTable.Definition.ColumnOffset;

					// Positions in the header rows or header columns get no cell.
					if (dataRow >= 0 && dataColumn >= 0)
					{
						var newCell = new TableCellData {X = col, Y = row, IsDataPoint = true};
						var localDimensionCounter = 0;
						var rowValue = rowToDataObjectValuesKeys[dataRow];
						var dataValues = rowToDataObjectValues[rowValue];

						var xConstraints = new List<TableAxisConstraint>();

						foreach (var explicitDimension in explicitDimensions)
						{
							// Explicit dimension labels sit at the front of the value list in the
							// order of explicitDimensions; a label with no matching member adds no
							// constraint.
							var explicitDimensionAxisMemberProperty = explicitDimension.ExplicitPossibleValues.FirstOrDefault(eMember => eMember.Label == dataValues[localDimensionCounter])?.Value ?? string.Empty;

							if (!string.IsNullOrEmpty(explicitDimensionAxisMemberProperty))
							{
								xConstraints.Add(new TableAxisConstraint(explicitDimension.Constraint, explicitDimensionAxisMemberProperty, Axis.Y, false, string.Empty));
							}

							localDimensionCounter++;
						}

						#region Setup YAxis Headers
						if (dataRow >= 0)
						{
							foreach (var headerDefinition in targetTable.Definition.YAxis)
							{
								var headerCell = TableLayoutProcessor.GetHeaderCell(dataRow, headerDefinition, true);
								if (headerCell != null)
								{
									TableLayoutProcessor.AddConstraints(newCell.ConstraintsIncludingComplex, headerCell.Constraints);
									_tableLayoutProcessor.AddCellCodes(newCell.CellCodes, headerCell, Axis.Y);
								}
							}
						}
						#endregion

						#region Setup XAxis Headers
						if (dataColumn >= 0)
						{
							foreach (var headerDefinition in targetTable.Definition.XAxis)
							{
								var headerCell = TableLayoutProcessor.GetHeaderCell(dataColumn, headerDefinition, true);
								TableLayoutProcessor.AddConstraints(newCell.ConstraintsIncludingComplex, headerCell.Constraints);
								_tableLayoutProcessor.AddCellCodes(newCell.CellCodes, headerCell, Axis.X);
							}
						}
						#endregion

						// Runs after the header constraints are in place, so a row's explicit
						// member replaces a header constraint of the same type.
						UpdateExplicitConstraints(ref newCell, xConstraints);

						// A cell that got no X axis code from the column headers gets the default
						// column code instead.
						if (newCell.CellCodes.All(code => code.Axis != Axis.X))
						{
							_tableLayoutProcessor.AddDefaultColumnsCellCode(targetTable.Definition, newCell);
						}

						cellDataCollection.Add(newCell);
					}
				}
			}

			// Removes the explicit labels so each list holds only data values, one per data
			// column, as AssignValues expects.
			foreach (var value in rowToDataObjectValues.Values)
			{
				value.RemoveRange(0, explicitDimensions.Count);
			}

			return cellDataCollection;
		}

		/// <summary>
		/// Uses the schema of the first coded cell in the first X header that has any coded cell,
		/// and None when no X header cell has a code.
		/// </summary>
		private static CellCodeSchema GetCellCodeSchema(ITableEditor targetTable)
		{
			foreach (var headerCells in targetTable.Definition.XAxis.Select(header => header.HeaderCells))
			{
				var cellsWithCode = headerCells.Where(cell => cell.CellCode != null).ToList();

				if (cellsWithCode.Count > 0)
				{
					return cellsWithCode.First().CellCodeSchema;
				}
			}

			return CellCodeSchema.None;
		}

		/// <summary>
		/// For each row constraint, removes every existing Y constraint of the same Type from the
		/// cell and then adds the row's constraint, so at most the row's member remains for that
		/// type.
		/// </summary>
		private void UpdateExplicitConstraints(ref TableCellData newCell, List<TableAxisConstraint> yconstraints)
		{
			foreach (var constraint in yconstraints)
			{
				foreach (var cell in newCell.YConstraints.Where(cell => cell.Type == constraint.Type).ToList())
				{
					newCell.ConstraintsIncludingComplex.Remove(cell);
				}

				newCell.ConstraintsIncludingComplex.Add(constraint);
			}
		}

		/// <summary>
		/// Drops the table's existing tags from the document, swaps old cell data equal to a new
		/// cell for the new cell, blocks cells in blocked columns, then tags the table and adds its
		/// calculations.
		/// </summary>
		private void GenerateTags(ITableEditor targetTable, IProgress<ProgressReportData> progress, IReadOnlyCollection<TableCellData> cellDataCollection)
		{
			ReportProgress(progress, Properties.Resources.TablesDocumentEditorViewModelImportFromTemplateGenerateTableDefinitionProgressMessage);

			_currentDocumentService.CurrentDocument.RemoveTable(targetTable.Reference.ReferenceId, true);

			foreach (var data in cellDataCollection)
			{
				var cellData = targetTable.Definition.CellData.FirstOrDefault(d => d.Equals(data));

				if (cellData != null)
				{
					targetTable.Definition.CellData.Remove(cellData);
				}
			}

			targetTable.Definition.CellData.AddRange(cellDataCollection);

			// Runs after the new cells are added so their IsDataPoint flags are set before the
			// tagging processor reads the definition.
			SetBlockedCells(targetTable);

			CreateTableTaggingProcessor(progress, targetTable.Definition).ProcessTable(targetTable.Reference, targetTable.Definition, ValidationMode.Other);
			_tableCalculationAddingService.AddCalculationsToTable(_currentDocumentService.CurrentDocument, targetTable.Reference);
		}

		/// <summary>
		/// Dimensional validation is forced only when the Y axis carries explicit dimension
		/// constraints, and data points are not initialised by the processor.
		/// </summary>
		private ITableDefinitionProcessor CreateTableTaggingProcessor(IProgress<ProgressReportData> progressReport, ITableLayoutDefinition definition)
		{
			var processor = _tableDefinitionProcessorFactory.CreateTaggingProccessor(GetTaxonomy());

			processor.ShouldForceDimensionalValidation = definition.GetExplicitDimensionConstraintValuesByType(Axis.Y).Count > 0;
			processor.ShouldInitialiseDataPoints = false;
			processor.ProgressReport = progressReport;
			return processor;
		}

		/// <summary>
		/// Any cell whose X is in a blocked column stops being a data point.
		/// </summary>
		private void SetBlockedCells(ITableEditor tableEditor)
		{
			var blockedColumnIndeices = Enumerable.ToHashSet(GetBlockedColumnIndices(tableEditor));

			foreach (var cellData in tableEditor.Definition.CellData)
			{
				if (blockedColumnIndeices.Contains(cellData.X))
				{
					cellData.IsDataPoint = false;
				}
			}
		}

		/// <summary>
		/// Blocked indices count from the first data column, so the offset is added; with a
		/// ColumnOffset of 1, blocked column 0 becomes X 1.
		/// </summary>
		private static IEnumerable<int> GetBlockedColumnIndices(ITableEditor tableEditor)
		{
			return tableEditor.Definition.BlockedColumnIndices.Select(ci => ci + tableEditor.Definition.ColumnOffset);
		}

		/// <summary>
		/// Matches each stored value to the document cell at the same data row and column, resolves
		/// enumeration labels, pulls currency from monetary values and validates each value. All
		/// values are collected first and committed only if validationData is still empty; any
		/// entry, including duplicates found in ProcessDimensions, rejects the whole import.
		/// </summary>
		private int AssignValues(ITableEditor targetTable, IProgress<ProgressReportData> progress, bool showErrors, Dictionary<string, List<string>> rowToDataObjectValues, List<TablesImportRowValidationData> validationData, int processedItemsCounter, List<MessageItem> messageItems, IDataCellNameProvider dataCellNameProvider)
		{
			var addedTagAnchorsAndValues = new List<KeyValuePair<ITagAnchor, string>>();
			var rowCount = rowToDataObjectValues.Values.Count;
			var tableCellDataItems = _currentDocumentService.CurrentDocument.TableCells.GetCellsByTableId(targetTable.Reference.ReferenceId).ToDictionary(tc => GenerateKey(tc.DisplayableX, tc.DisplayableY));
			var rowIndex = 0;
			// Values are enumerated in the same order as the keys listed in
			// GenerateCellDefinitions, since the keys have not changed, so row n of values matches
			// header row n.
			foreach (var dataObjectValues in rowToDataObjectValues.Values)
			{
				ReportProgress(progress, Properties.Resources.TablesDocumentEditorViewModelImportFromTemplateProgressMessage, rowIndex + 1, rowCount);
				for (var colIndex = 0; colIndex < dataObjectValues.Count; colIndex++)
				{
					// Cell keys use 1-based data coordinates; a value with no cell at that
					// position is skipped.
					var dataObjectKey = GenerateKey(colIndex + 1, rowIndex + 1);
					if (tableCellDataItems.TryGetValue(dataObjectKey, out var tableCellDataItem))
					{
						var targetAnchor = _currentDocumentService.CurrentDocument.TagAnchors.Find(tableCellDataItem.TagIdRef);

						var valueToValidateWithProcessedAlias = dataObjectValues[colIndex];

						// Only the anchor's first tag decides the data type and element name used
						// below.
						var xbrlDisplayItem = _currentDocumentService.CurrentDocument.XbrlTags.Find(targetAnchor.Tags.First());

						if (IsEnumDataType(xbrlDisplayItem.DataType))
						{
							valueToValidateWithProcessedAlias = ResolveEnumValue(valueToValidateWithProcessedAlias, xbrlDisplayItem.ElementName, targetTable, targetAnchor);
						}

						// Values of three characters or fewer skip currency extraction.
						if (CanContainCurrencyInfo(valueToValidateWithProcessedAlias) && IsMonetaryTag(xbrlDisplayItem))
						{
							_multiCurrencyService.TryExtractCurrency(targetAnchor.Id, ref valueToValidateWithProcessedAlias);
						}

						var validationResult = _validationService.ValidateValue(string.Empty, valueToValidateWithProcessedAlias, targetAnchor.Data.Type, xbrlDisplayItem.ElementName, GetTaxonomy().UniqueId, true);

						if (!validationResult.IsValid)
						{
							validationData.Add(new TablesImportRowValidationData(dataCellNameProvider.GetName(rowIndex, colIndex), validationResult.ValidationMessage));
						}

						// Invalid values are collected as well, but they are written only if no
						// validation entry exists at the end.
						addedTagAnchorsAndValues.Add(new KeyValuePair<ITagAnchor, string>(targetAnchor, valueToValidateWithProcessedAlias));
					}
				}

				rowIndex++;
			}

			if (validationData.Count == 0)
			{
				CommitValues(targetTable, addedTagAnchorsAndValues);
			}
			else
			{
				RejectValues(targetTable, progress, showErrors, validationData, messageItems);
				processedItemsCounter = 0;
			}

			return processedItemsCounter;
		}

		private long GenerateKey(int x, int y)
		{
			// Packs two 32-bit ints into one long key: x in the high half, y in the low half. The
			// uint cast stops a negative y from sign-extending over the high half.
			// For example, (3, 5) gives 3 << 32 | 5 = 12884901893.
			return (((long)x) << 32) | (uint) y;
		}

		/// <summary>
		/// Reads both bounds inclusively; a missing cell adds whatever TryGetCellValue returns, so
		/// each list length matches the column range.
		/// </summary>
		private static List<string> GetRemainingValues(IVariableRowContext context, int startExplicitDimensionColumnIndex, int endHeaderIndex)
		{
			var values = new List<string>();
			for (var colIndex = startExplicitDimensionColumnIndex; colIndex <= endHeaderIndex; colIndex++)
			{
				values.Add(context.TryGetCellValue(colIndex));
			}

			return values;
		}

		private static bool IsEnumDataType(DataType dataType)
		{
			return dataType == DataType.Enumeration || dataType == DataType.EnumSetItem;
		}

		/// <summary>
		/// Tries a case-insensitive label match, then a value match, then a numeric index, and
		/// returns the matched member's Value; with no match or no element name the input is
		/// returned unchanged.
		/// </summary>
		private string ResolveEnumValue(string valueToValidate, string elementName, ITableEditor targetTable, ITagAnchor targetAnchor)
		{
			if (string.IsNullOrEmpty(elementName))
			{
				return valueToValidate;
			}

			var enumerationMembers = _validationService.GetEnumerationMembers(targetAnchor.Data.Type, targetTable.Reference.TaxonomyId, elementName, _currentDocumentService.CurrentDocument.IsDPMDocument);

			var match = enumerationMembers.FirstOrDefault(m => string.Equals(m.Label, valueToValidate, StringComparison.OrdinalIgnoreCase));

			if (match == null)
			{
				match = enumerationMembers.FirstOrDefault(m => string.Equals(m.Value, valueToValidate, StringComparison.OrdinalIgnoreCase));
			}

			// if not a match by label or value, then if the value is an index into the enumeration members, use it that way
			if (match == null && int.TryParse(valueToValidate, out var index) && 0 <= index && index < enumerationMembers.Count)
			{
				// For members whose labels and values are A, B and C, the input 1 selects the
				// second member, B.
				match = enumerationMembers[index];
			}

			if (match != null)
			{
				valueToValidate = match.Value;
			}

			return valueToValidate;
		}

		private bool CanContainCurrencyInfo(string value)
		{
			return value.Length > 3;
		}

		/// <summary>
		/// Monetary means a Numeric data type whose numeric type for the tag's type name and
		/// taxonomy is Monetary.
		/// </summary>
		private bool IsMonetaryTag(IXbrlTag tag)
		{
			return tag.DataType == DataType.Numeric &&
				   _validationService.GetNumericType(tag.XbrlTypeName, tag.TaxonomyId) == NumericTypeEnum.Monetary;
		}

		/// <summary>
		/// Writes each value and then recomputes the formatted XBRL value, the formatted display
		/// value and the monetary scales. Anchors without a tag, or whose first tag is not found,
		/// get only the raw value.
		/// </summary>
		private void CommitValues(ITableEditor targetTable, IEnumerable<KeyValuePair<ITagAnchor, string>> tagAnchorsAndValues)
		{
			// Update anchor data value and any other cached values affected by this operation
			var taxonomy = _taxonomyService.GetTaxonomy(targetTable.Reference.TaxonomyId);

			foreach (var (tagAnchor, valueToAssign) in tagAnchorsAndValues)
			{
				// Notifications stay off while the value, scale and formatted values change, and
				// are turned back on once the anchor is complete.
				tagAnchor.Data.DisableNotifications();
				tagAnchor.Data.Value = valueToAssign;

				var xbrlDisplayItem = tagAnchor.Tags.Any() ? _currentDocumentService.CurrentDocument.XbrlTags.TryFind(tagAnchor.Tags.First()) : null;

				if (xbrlDisplayItem != null)
				{
					if (Common.Constants.XbrliItemTypeNames.IsPercentBased(xbrlDisplayItem.XbrlTypeName))
					{
						//set the scale to absolute as validation converts the value to a correct absolute value but the scale remains percent
						tagAnchor.Data.SourceScale = Scale.Absolute;
					}

					// The true and false arguments select the XBRL form and the display form of
					// the same value.
					tagAnchor.Data.FormattedXbrlValue = _validationService.GetFormattedValue(tagAnchor.Data, taxonomy.UniqueId, true, xbrlDisplayItem.ElementName, _currentDocumentService.CurrentDocument.IsDPMDocument);
					tagAnchor.Data.FormattedDisplayValue = _validationService.GetFormattedValue(tagAnchor.Data, taxonomy.UniqueId, false, xbrlDisplayItem.ElementName, _currentDocumentService.CurrentDocument.IsDPMDocument);
					_monetaryDataObjectScalesUpdater.UpdateScalesForTagAnchor(tagAnchor, xbrlDisplayItem.XbrlTypeName, taxonomy);
				}

				tagAnchor.Data.EnableNotifications();
			}
		}

		/// <summary>
		/// Deletes the imported variable rows, reports every validation entry by dialog or as Error
		/// items, and then removes typed domain members no longer in use, which drops those added
		/// by this import.
		/// </summary>
		private void RejectValues(ITableEditor targetTable, IProgress<ProgressReportData> progress, bool showErrors, List<TablesImportRowValidationData> validationData, List<MessageItem> messageItems)
		{
			IEnumerable<MessageItem> GetRejectMessages(IEnumerable<TablesImportRowValidationData> data, ITableEditor table)
			{
				return data.Select(x => new MessageItem
				{
					Category = MessageCategoryType.ImportVariableRowTemplate,
					Date = DateTime.Now,
					Status = MessageItemStatusEnum.Error,
					Table = table.Reference.GetTableName(),
					Message = _tablesImportRowValidationDataFormatter.GetMessage(x)
				});
			}

			_variableRowTableRemovalService.DeleteAllVariableRows(targetTable);

			if (showErrors)
			{
				ShowImportFeedback(validationData, progress);
			}
			else
			{
				messageItems.AddRange(GetRejectMessages(validationData, targetTable));
			}

			_typedDomainMemberRemovalService.DeleteAllUnusedTypedDomainMembers(Enumerable.Empty<string>());
		}

		/// <summary>
		/// Shows the feedback dialog modally over the main window through _context, with the
		/// validation rows loaded before it opens.
		/// </summary>
		private void ShowImportFeedback(List<TablesImportRowValidationData> validationData, IProgress<ProgressReportData> progress)
		{
			_logger.Info("Show 'Import Tables Feedback' Dialog");

			_context.Invoke(() =>
			{
				ReportProgress(progress, Properties.Resources.TablesDocumentEditorViewModelImportFromTemplateRollbackChangesMessage);
				var window = _container.Resolve<GalveRia.TablesImportDialog.TablesImportDialog>();
				window.TablesImportViewModel.Data = validationData;
				window.TablesImportViewModel.LoadRows();
				window.Owner = Application.Current.MainWindow;
				window.ShowDialog();
			});
		}

		/// <summary>
		/// Picks the zero, one or many rows text and, in dialog mode, the unsuccessful caption when
		/// nothing was processed.
		/// </summary>
		private void ShowImportResult(ITableEditor targetTable, bool showErrors, int processedItemsCounter, ICollection<MessageItem> messageItems)
		{
			string GetMessage(int count)
			{
				switch (count)
				{
					case 0:
						return Properties.Resources.TablesTemplateZeroRowsProcessedMessage;
					case 1:
						return string.Format(Properties.Resources.TablesTemplateOneRowProcessedMessage, count);
					default:
						return string.Format(Properties.Resources.TablesTemplateNumberOfRowsProcessedMessage, count);
				}
			}

			MessageItem CreateFeedbackMessageItem(ITableEditor table, string message)
			{
				return new MessageItem
				{
					Category = MessageCategoryType.ImportVariableRowTemplate,
					Date = DateTime.Now,
					Status = MessageItemStatusEnum.Information,
					Table = table.Reference.GetTableName(),
					Message = message
				};
			}

			if (showErrors)
			{
				_messageService.ShowInformation(GetMessage(processedItemsCounter), processedItemsCounter == 0 ? Properties.Resources.TablesTemplateUnSuccessfulImportMessage : Properties.Resources.TablesTemplateSuccessfulImportMessage);
			}
			else
			{
				messageItems.Add(CreateFeedbackMessageItem(targetTable, GetMessage(processedItemsCounter)));
			}

			// The document is marked dirty only when at least one row was processed.
			if (processedItemsCounter != 0)
			{
				_currentDocumentService.CurrentDocument.IsDirty = true;
			}
		}
	}
}
