/*
 * Replaces calculation cells in table regions of a FlexCel workbook with plain values.
 * ProcessTables scans the workbook's formats once. It collects the indices whose parent style is
 * "Calculation" and the first index whose fill color is the content color, and shares both with
 * every table. For each table context it switches to the named sheet and derives row and column
 * bounds. It then rewrites each qualifying cell with the content format and an empty comment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using SuccincT.Options;

using Calculations.Contracts;
using Data;

using static Common.Extensions.EnumerableExtensions;
using static Common.Extensions.OptionExtensions;
using static Common.Extensions.StringExtensions;

using static Common.Helpers.FlexCelHelper;

namespace Calculations.Services
{
    internal sealed class ExcelTableCalculationRemovalService : IExcelTableCalculationRemovalService
    {
        public void ProcessTables(XlsFile xlsFile, IReadOnlyCollection<ExcelTableContext> tableContexts)
        {
            var allFormatsWithIndices = GetAllFormatsWithIndices(xlsFile);
            var calculationFormatIndices = GetCalculationFormatIndices(allFormatsWithIndices);
           
            int cellContentFormatIndex;
            // Both lookups must succeed before any cell is touched. Without Calculation-styled
            // formats there is nothing to strip, and without a content-colored format the replaced
            // cells would have no format, so the workbook is left unchanged.
            if (!calculationFormatIndices.Any() || !GetCellContentFormatIndex(allFormatsWithIndices).Match(out cellContentFormatIndex))
            {
                return;
            }

            foreach (var tableContext in tableContexts)
            {
                RemoveCalculationsFromTable(xlsFile, tableContext, calculationFormatIndices, cellContentFormatIndex);
            }
        }

        private static IReadOnlyCollection<(TFlxFormat, int)> GetAllFormatsWithIndices(XlsFile xlsFile)
        {
            return Enumerable.Range(0, xlsFile.FormatCount)
                             .Select(i => (xlsFile.GetFormat(i), i))
                             .ToReadOnly();
        }

        private static ISet<int> GetCalculationFormatIndices(IEnumerable<(TFlxFormat, int)> allFormatsWithIndices)
        {
            return allFormatsWithIndices.Where(fwi => fwi.Item1.ParentStyle == "Calculation")
                                        .Select(fwi => fwi.Item2)
                                        .ToHashSet();
        }

        private static Option<int> GetCellContentFormatIndex(IEnumerable<(TFlxFormat, int)> allFormatsWithIndices)
        {
            // The lowest-indexed format whose fill foreground equals the content color is chosen,
            // and none yields an empty option.
            return allFormatsWithIndices.TryFirst(fws => fws.Item1.FillPattern.FgColor == Common.Constants.ExcelCellForegroundColors.Content)
                                        .FastMap(fws => fws.Item2);
        }

        private static void RemoveCalculationsFromTable(XlsFile xlsFile,
                                                        ExcelTableContext tableContext,
                                                        ISet<int> calculationFormatIndices,
                                                        int cellContentFormatIndex)
        {
            // This must run before GetRowsRange, because typed-row tables read RowCount from the
            // active sheet.
            xlsFile.ActiveSheetByName = tableContext.SheetName;

            var (firstRow, lastRow) = GetRowsRange(xlsFile, tableContext);
            var (firstColumn, lastColumn) = GetColumnsRange(tableContext);

            for (var row = firstRow; row <= lastRow; row++)
            {
                for (var column = firstColumn; column <= lastColumn; column++)
                {
                    var (cellValue, formatIndex) = ReadCellValueWithFormat(xlsFile, xlsFile.ActiveSheet, row, column);
                    // Only Calculation-styled cells qualify. Among them, any plain value
                    // qualifies, but a formula qualifies only if IsTaxonomyCalculation accepts its
                    // text, so other formulas keep that style.
                    if (calculationFormatIndices.Contains(formatIndex) && ((cellValue is TFormula formula && IsTaxonomyCalculation(formula.Text)) || !(cellValue is TFormula)))
                    {
                        // A formula is replaced by its last computed result, and a plain value is
                        // written back unchanged.
                        var value = cellValue is TFormula fomular ? fomular.Result : cellValue;
                        xlsFile.SetCellValue(row, column, value, cellContentFormatIndex);
                        xlsFile.SetComment(row, column, string.Empty);
                    }
                }
            }
        }

        private static (int, int) GetRowsRange(XlsFile xlsFile, ExcelTableContext tableContext)
        {
            var firstRow = tableContext.RowStartIndex + tableContext.Definition.RowOffset;
            // Typed-row tables run to the sheet's last used row. Fixed tables end Rows - 1 after
            // the start; for example, RowStartIndex 5, RowOffset 1 and Rows 10 give rows 6 to 14.
            var lastRow = tableContext.Definition.IsTypedRows ? xlsFile.RowCount : tableContext.RowStartIndex + tableContext.Definition.Rows - 1;
            return (firstRow, lastRow);
        }

        private static (int, int) GetColumnsRange(ExcelTableContext tableContext)
        {
            var definition = tableContext.Definition;
            var firstColumn = tableContext.ColumnStartIndex + definition.ColumnOffset;
            // For example, ColumnStartIndex 2, ColumnOffset 1 and Columns 4 give columns 3 to 5.
            var lastColumn = tableContext.ColumnStartIndex + definition.Columns - 1;
            return (firstColumn, lastColumn);
        }

        private static bool IsTaxonomyCalculation(string formulaValue)
        {
            // All four fragments must appear: IF(, COUNT( and VALUE( matched ignoring case, plus
            // an equals sign followed by an empty string literal.
            return formulaValue.ContainsOrdinalIgnoreCase("IF(") &&
                   formulaValue.ContainsOrdinalIgnoreCase("COUNT(") &&
                   formulaValue.ContainsOrdinalIgnoreCase("VALUE(") &&
                   formulaValue.Contains("=\"\"");
        }
    }
}
