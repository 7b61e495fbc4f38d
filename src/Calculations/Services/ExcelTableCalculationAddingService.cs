/*
 * Writes Excel formulas into a generated workbook for the calculations that apply to each exported
 * table. ProcessTables does nothing unless the document's author settings enable it. Otherwise it
 * picks one of three paths for each calculation. A variable-row table gets the same formula
 * repeated down a fixed number of rows; a multi-dimensional table resolves cells through the
 * document's tag anchors; a simple table resolves cells by row and column code and may reference
 * other sheets. All paths share CreateCellFormat for styling and CreateFormula, whose formula
 * stays blank until at least one input is numeric.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calculations.Constants;
using Calculations.Contracts;
using Calculations.Extensions;
using Calculations.Models;
using Calculations.Models.Extensions;
using Calculations.Repositories;
using Calculations.SearchEngines;
using Common.Constants;
using Common.Extensions;
using Common.Helpers;
using Data;
using Data.Interfaces;
using EnsureThat;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using Services;
using Services.CalculationAdaptor;
using Services.Contracts;
using SuccincT.Options;
using Validation.Contracts;

namespace Calculations.Services
{
	internal sealed class ExcelTableCalculationAddingService : IExcelTableCalculationAddingService
	{
		private readonly ICalculationsRepository _calculationsRepository;
		/// <summary>
		/// Builds an excluded-rule resolver from the document's exclusion list; it is called once
		/// per ProcessTables run.
		/// </summary>
		private readonly Func<string, IExcludedRuleResolver> _excludedRuleResolverFactory;
		private readonly ICellSearchEngine _cellSearchEngine;
		private readonly ITableLayoutProcessor _tableLayoutProcessor;
		private readonly ICellToolTipProvider _cellToolTipProvider;

		public ExcelTableCalculationAddingService(
			ICalculationsRepository calculationsRepository,
			Func<string, IExcludedRuleResolver> excludedRuleResolverFactory,
			ICellSearchEngine cellSearchEngine,
			ITableLayoutProcessor tableLayoutProcessor,
			ICellToolTipProvider cellToolTipProvider)
		{
			Ensure.That(calculationsRepository, nameof(calculationsRepository)).IsNotNull();
			Ensure.That(excludedRuleResolverFactory, nameof(excludedRuleResolverFactory)).IsNotNull();
			Ensure.That(cellSearchEngine, nameof(cellSearchEngine)).IsNotNull();
			Ensure.That(tableLayoutProcessor, nameof(tableLayoutProcessor)).IsNotNull();
			Ensure.That(cellToolTipProvider, nameof(cellToolTipProvider)).IsNotNull();

			_calculationsRepository = calculationsRepository;
			_excludedRuleResolverFactory = excludedRuleResolverFactory;
			_cellSearchEngine = cellSearchEngine;
			_tableLayoutProcessor = tableLayoutProcessor;
			_cellToolTipProvider = cellToolTipProvider;
		}

		public void ProcessTables(
			IRatDocument document,
			XlsFile xlsFile,
			IReadOnlyCollection<ExcelTableContext> tableContexts)
		{
			if (!document.AuthorSettings.ShouldAutomateTemplateTotalsAndSubtotals)
			{
				return;
			}

			// The style, sheet map and resolver are computed once and reused for every table
			// context.
			TFlxFormat calculationFormat = GetCalculationFormat(xlsFile);
			// The map is used only to build cross-sheet references on the simple-table path.
			// ToDictionary throws if two simple tables share a table code.
			IDictionary<string, string> excelSheetNamesByTableCode = GetSimpleTableExcelSheetNamesByTableCode(tableContexts);
			IExcludedRuleResolver excludedRuleResolver = _excludedRuleResolverFactory(document.TableRulesExclusionList);

			foreach (ExcelTableContext context in tableContexts)
			{
				// The map is empty for tables without typed rows, since only the variable-row path
				// looks columns up by code.
				IDictionary<string, int> columnIndicesByCode = CreateColumnIndicesByCode(context);

				// Setting the active sheet directs the later SetCellValue and SetCellFormat calls
				// to this table's sheet.
				xlsFile.ActiveSheetByName = context.SheetName;

				// Branches are checked in order. A variable-row calculation on a table that is not
				// typed-dimension driven falls through to the later checks, and a simple-table
				// calculation is applied only in the context of the table that holds its result
				// cell.
				foreach (Calculation calculation in _calculationsRepository.FindCalculations(context.Reference.TableCode, excludedRuleResolver))
				{
					if (context.Reference.IsTypedDimensionDriven && calculation.IsAssociatedWithVariableRowTable())
					{
						AddCalculationsToVariableRowTable(xlsFile, calculationFormat, context, columnIndicesByCode, calculation);
					}
					else if (calculation.IsAssociatedWithMultiDimensionalTable())
					{
						AddCalculationToMultiDimensionalTableIfNeeded(xlsFile, calculationFormat, document, context, calculation);
					}
					else if (context.Reference.TableCode == calculation.ResultVariable.CellAddress.TableCode)
					{
						TryAddCalculationToSimpleTable(xlsFile, calculationFormat, document, excelSheetNamesByTableCode, context, calculation);
					}
				}
			}
		}

		private static TFlxFormat GetCalculationFormat(XlsFile xlsFile)
		{
			// The workbook's built-in Calculation cell style is the base appearance for every
			// formula cell.
			string calculationStyleName = xlsFile.GetBuiltInStyleName(TBuiltInStyle.Calculation, 0);
			return xlsFile.GetStyle(calculationStyleName, true);
		}

		private static IDictionary<string, string> GetSimpleTableExcelSheetNamesByTableCode(IEnumerable<ExcelTableContext> tableContexts)
		{
			return tableContexts
				.Where(c => !c.Definition.IsTypedRows && !c.Definition.IsMultiDimensional)
				.ToDictionary(c => c.Reference.TableCode, c => c.SheetName);
		}

		private IDictionary<string, int> CreateColumnIndicesByCode(ExcelTableContext tableContext)
		{
			if (!tableContext.Definition.IsTypedRows)
			{
				return new Dictionary<string, int>();
			}

			return CreateVariableRowTableColumnIndicesByCode(tableContext.Definition);
		}

		private IDictionary<string, int> CreateVariableRowTableColumnIndicesByCode(ITableLayoutDefinition tableDefinition)
		{
			var result = new Dictionary<string, int>();

			// Column indices run from ColumnOffset up to Columns, exclusive, and the header lookup
			// uses the position relative to the offset. For example, with ColumnOffset 2 and
			// Columns 5, header positions 0, 1 and 2 map to indices 2, 3 and 4.
			for (int columnIndex = tableDefinition.ColumnOffset; columnIndex < tableDefinition.Columns; columnIndex++)
			{
				var cellCodes = new List<CellCode>();
				foreach (TableHeaderDefinition xHeaderDefinition in tableDefinition.XAxis)
				{
					var xHeaderCell = TableLayoutProcessor.GetHeaderCell(
						columnIndex - tableDefinition.ColumnOffset, xHeaderDefinition, true);

					if (xHeaderCell != null)
					{
						_tableLayoutProcessor.AddCellCodes(cellCodes, xHeaderCell, Axis.X);
					}
				}

				// The key joins codes from all X-axis header levels, and a duplicate key makes Add
				// throw. The value stays relative to the table start until GetColumnIndex adds
				// ColumnStartIndex.
				result.Add(cellCodes.GetColumnCodeDisplayValue(), columnIndex);
			}

			return result;
		}

		/// <summary>
		/// Writes the same formula pattern into every row of the result column, shifting the row
		/// number in each reference.
		/// </summary>
		private void AddCalculationsToVariableRowTable(
			XlsFile xlsFile,
			TFlxFormat calculationFormat,
			ExcelTableContext context,
			IDictionary<string, int> columnIndicesByCode,
			Calculation calculation)
		{
			int resultCellColumnIndex = GetColumnIndex(calculation.ResultVariable, context, columnIndicesByCode);
			// Rows start RowOffset below the table's first row. lastRowIndex is exclusive, so
			// exactly MaxVariableRowCount rows get a formula whether or not data fills them.
			int firstRowIndex = context.RowStartIndex + context.Definition.RowOffset;
			int lastRowIndex = firstRowIndex + ExcelTemplateConstants.MaxVariableRowCount;
			string expressionPattern = calculation.CreatePatternFromExpression();
			IReadOnlyCollection<string> variableColumnNames = GetVariableRowTableExcelColumnNames(calculation.Variables, context, columnIndicesByCode);
			// The lowercased column codes are used only for the comment text, not for the formula.
			var dataColumnCodes = calculation.Variables.Select(v => v.CellAddress.ColumnCode.LowercaseFirstChar()).ToList();
			int rowIndex = firstRowIndex;
			// counter is the 1-based position of the row within the table and feeds the row code
			// in each comment.
			int counter = 1;

			while (rowIndex < lastRowIndex)
			{
				int excelRowIndex = rowIndex;
				// Builds A1-style references for this row in the order of calculation.Variables;
				// for example, variable columns C and E on row 12 give C12 and E12.
				IReadOnlyCollection<string> cellCodes = variableColumnNames
					.Select(cn => $"{cn}{excelRowIndex}")
					.ToReadOnly();

				TFlxFormat cellFormat = CreateCellFormat(xlsFile, calculationFormat, excelRowIndex, resultCellColumnIndex);

				xlsFile.SetCellValue(excelRowIndex, resultCellColumnIndex, CreateFormula(expressionPattern, cellCodes));
				xlsFile.SetCellFormat(excelRowIndex, resultCellColumnIndex, xlsFile.AddFormat(cellFormat));

				AddCommentToVariableRowTableCell(
					xlsFile, expressionPattern, excelRowIndex, resultCellColumnIndex, counter, dataColumnCodes);

				rowIndex++;
				counter++;
			}
		}

		private static TFlxFormat CreateCellFormat(
			XlsFile xlsFile, TFlxFormat calculationFormat, int rowIndex, int columnIndex)
		{
			// Takes the calculation style's appearance but keeps the number format the cell
			// currently shows, so existing number formatting survives.
			TFlxFormat existingFormat = xlsFile.GetCellVisibleFormatDef(rowIndex, columnIndex);
			var result = (TFlxFormat)calculationFormat.Clone();
			result.Format = existingFormat.Format;

			return result;
		}

		private void AddCommentToVariableRowTableCell(
			XlsFile xlsFile,
			string expressionPattern,
			int excelRowIndex,
			int columnIndex,
			int rowIndex,
			IEnumerable<string> columnNames)
		{
			// The rowIndex parameter carries the 1-based counter, not the sheet row. Each
			// placeholder of the pattern is replaced by a formatted label of row code and column
			// code, in variable order.
			string rowCode = CellCodeStringHelper.GetRowCode(rowIndex).LowercaseFirstChar();
			object[] columnCodes = columnNames
				.Select(cn => _cellToolTipProvider.GetFormattedCellCode($"{rowCode} {cn}", isExcelComment: true))
				.ToArray();
			string commentText = string.Format(expressionPattern, columnCodes);

			FlexCelHelper.AddComment(xlsFile, commentText, excelRowIndex, columnIndex);
		}

		private void AddCalculationToMultiDimensionalTableIfNeeded(
			XlsFile xlsFile, TFlxFormat calculationFormat, IRatDocument document, ExcelTableContext context, Calculation calculation)
		{
			// The per-table cache maps cell codes to tag anchors, and the search engine resolves
			// the result and each variable through it on the context's sheet code.
			IDictionary<string, ITagAnchor> tagAnchorsByCellCode = document.TableCellReferenceCache[context.Reference.TableCode];
			ITableDataCellItem resultCell = _cellSearchEngine.GetCellByCode(document, tagAnchorsByCellCode, context.Reference.SheetCode, calculation.ResultVariable);

			// Only cells backed by CalculationDataAdaptor receive a formula; other result cells
			// are left untouched.
			if (!IsCalculationCell(resultCell))
			{
				return;
			}

			IReadOnlyCollection<string> cellCodes = calculation.Variables
				.Select(v => _cellSearchEngine.GetCellByCode(document, tagAnchorsByCellCode, context.Reference.SheetCode, v))
				.Select(context.GetExcelCellCode)
				.ToReadOnly();

			AddCalculation(xlsFile, calculationFormat, context, calculation, resultCell, cellCodes);
		}

		private static bool IsCalculationCell(ITableDataCellItem cell)
		{
			// Compares the anchor's adaptor type name string with the full name of
			// CalculationDataAdaptor.
			return cell.Anchor.Data.AdaptorType == typeof(CalculationDataAdaptor).FullName;
		}

		private void TryAddCalculationToSimpleTable(
			XlsFile xlsFile,
			TFlxFormat calculationFormat,
			IRatDocument document,
			IDictionary<string, string> sheetNamesByTableCode,
			ExcelTableContext context,
			Calculation calculation)
		{
			// The whole calculation is skipped when the result cell cannot be found or is not a
			// calculation cell, and also when any single variable cell is missing, so no partial
			// formula is written.
			if (!_cellSearchEngine.TryGetCellByRcCode(document, calculation.ResultVariable).Match(out ITableDataCellItem resultCell) ||
				!IsCalculationCell(resultCell))
			{
				return;
			}

			IReadOnlyCollection<(Option<ITableDataCellItem> CellWithTableCode, string TableCode)> variableCellsAndTableCodes = calculation.Variables
				.Select(v => (_cellSearchEngine.TryGetCellByRcCode(document, v), v.CellAddress.TableCode))
				.ToReadOnly();

			if (!variableCellsAndTableCodes.All(c => c.CellWithTableCode.HasValue))
			{
				return;
			}

			string resultTableCode = calculation.ResultVariable.CellAddress.TableCode;
			IReadOnlyCollection<string> cellCodes = variableCellsAndTableCodes
				.Select(cwtc =>
				{
					(Option<ITableDataCellItem> cell, string tableCode) = cwtc;

					// Variables from another table get a quoted sheet prefix from the simple-table
					// map, e.g. 'Sheet2'!B7. The indexer throws KeyNotFoundException when that
					// table is not a simple table in this export, and the ordinal comparison
					// treats table codes that differ only in case as different.
					return !string.Equals(resultTableCode, tableCode, StringComparison.Ordinal)
						? $"'{sheetNamesByTableCode[tableCode]}'!{context.GetExcelCellCode(cell.Value)}"
						: context.GetExcelCellCode(cell.Value);
				})
				.ToReadOnly();

			AddCalculation(xlsFile, calculationFormat, context, calculation, resultCell, cellCodes);
		}

		private static int GetColumnIndex(Variable variable, ExcelTableContext context, IDictionary<string, int> columnIndicesByCode)
		{
			// Throws KeyNotFoundException when the variable's column code has no entry in the map
			// built from the header codes.
			return context.ColumnStartIndex + columnIndicesByCode[variable.CellAddress.ColumnCode];
		}

		private static IReadOnlyCollection<string> GetVariableRowTableExcelColumnNames(
			IEnumerable<Variable> variables, ExcelTableContext context, IDictionary<string, int> columnIndicesByCode)
		{
			return variables
				.Select(v => GetColumnIndex(v, context, columnIndicesByCode))
				.Select(ExcelHelper.GetExcelColumnName)
				.ToReadOnly();
		}

		private void AddCalculation(
			XlsFile xlsFile,
			TFlxFormat calculationFormat,
			ExcelTableContext context,
			Calculation calculation,
			ITableDataCellItem resultCell,
			IReadOnlyCollection<string> cellCodes)
		{
			// The cell's X and Y are relative to the table, so the context's start indices convert
			// them to sheet coordinates.
			int resultCellRowIndex = context.RowStartIndex + resultCell.CellData.Y;
			int resultCellColumnIndex = context.ColumnStartIndex + resultCell.CellData.X;
			string expressionPattern = calculation.CreatePatternFromExpression();
			TFlxFormat cellFormat = CreateCellFormat(xlsFile, calculationFormat, resultCellRowIndex, resultCellColumnIndex);

			xlsFile.SetCellValue(resultCellRowIndex, resultCellColumnIndex, CreateFormula(expressionPattern, cellCodes));
			xlsFile.SetCellFormat(resultCellRowIndex, resultCellColumnIndex, xlsFile.AddFormat(cellFormat));

			// A comment is added only when the tooltip provider yields an expression for the
			// result cell.
			_cellToolTipProvider.TryGetCalculationExpression(resultCell).MatchExec(ce =>
			{
				FlexCelHelper.AddComment(xlsFile, ce, resultCellRowIndex, resultCellColumnIndex);
			});
		}

		private static TFormula CreateFormula(string expressionPattern, IReadOnlyCollection<string> cellCodes)
		{
			// For example, pattern {0}+{1} with B5 and C5 gives
			// =IF(COUNT(B5,C5)>0,IF(B5="",0,VALUE(B5))+IF(C5="",0,VALUE(C5)),""). COUNT counts
			// only numeric cells, so the result stays an empty string while no input holds a
			// number, even if some hold numbers stored as text.
			string countFormula = $"COUNT({string.Join(",", cellCodes)})";
			string calculationFormula = string.Format(expressionPattern, cellCodes.Select(WrapByNumberValueFunctionAnalogue).ToArray());

			return new TFormula($"=IF({countFormula}>0,{calculationFormula},\"\")");
		}

		private static string WrapByNumberValueFunctionAnalogue(string cellCode)
		{
			// Empty cells count as 0 instead of being passed to VALUE; other cells go through
			// VALUE, which converts numbers stored as text.
			return $"IF({cellCode}=\"\",0,VALUE({cellCode}))";
		}
	}
}
