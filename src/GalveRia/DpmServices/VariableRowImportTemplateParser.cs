/*
 * Checks whether an Excel workbook holds an import template for a target table. Parse looks up the
 * sheet named for the table, and HasValidSheetAndNamedRange finds the sheet, makes it active and
 * reads the single-cell named range "_ImportRangeStart". The range formula is parsed into a column
 * and row by the helpers below. Parse then reads the start cell and uses the base class's
 * GetHeaders to build the expected headers. AreHeadersEqual compares those headers cell by cell
 * along the start row. Later reads depend on the active sheet selected during the search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Data;
using Data.Interfaces;
using EnsureThat;
using FlexCel.XlsAdapter;
using DataAdaptors.Common.Contracts;
using GalveRia.DpmServices.Models;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Taxonomy;
using Services.Contracts.Validation;
using GalveRia.TaggingInfrastructure;
using CellPosition = GalveRia.DpmServices.Models.CellPosition;

namespace GalveRia.DpmServices
{
    public sealed class VariableRowImportTemplateParser : VariableRowSourceParserBase, IVariableRowImportTemplateParser
    {
        private readonly ITaxonomyService _taxonomyService;

        public VariableRowImportTemplateParser(
            ITaxonomyService taxonomyService,
            IValidationService validationService,
            ITypedDomainItemFactory typedDomainItemFactory,
            ICurrentDocumentService currentDocumentService)
        : base(taxonomyService, validationService, typedDomainItemFactory, currentDocumentService)
        {
            _taxonomyService = Ensure.That(taxonomyService, nameof(taxonomyService)).IsNotNull();
        }

        public VariableRowImportTemplateParsingResult Parse(ExcelVariableRowSource source, ApplicationTaxonomy taxonomy, ITableEditor targetTable, IReadOnlyCollection<ITableEditor> allTables)
        {
            var file = source.File;

            var tableName = TaggingHelper.GetUniqueExcelSheetName(targetTable, allTables);
            var startCellInfo = new CellPosition(0, 0);
            bool headersExist = false;
            var headersCount = 0;
            var explicitElements = new List<TableExplicitDimensionInfo>();
            var shouldUseDimensionNames = false;

            // On success, this call has also made the matching sheet active, so the reads below
            // target that sheet.
            if (HasValidSheetAndNamedRange(file, tableName, ref startCellInfo))
            {
                explicitElements = TaggingHelper.GetExplicitElementsInfo(Axis.X, taxonomy, targetTable.Definition);
                var secondExcelRowValue = Common.Helpers.FlexCelHelper.GetValue(file, file.ActiveSheet, startCellInfo.Row, startCellInfo.Column);
                if (secondExcelRowValue != null)
                {
                    // Only the exact text "Name" in the start cell turns on dimension names. Any
                    // other non-null text keeps codes and still goes through the header check.
                    shouldUseDimensionNames = secondExcelRowValue == "Name";
                    var headers = GetHeaders(targetTable, explicitElements, taxonomy, shouldUseDimensionNames);
                    headersCount = headers.Count;
                    headersExist = AreHeadersEqual(file, headers, startCellInfo);
                }
            }

            return new VariableRowImportTemplateParsingResult(headersExist, startCellInfo, headersCount, explicitElements, shouldUseDimensionNames);
        }

        private bool HasValidSheetAndNamedRange(XlsFile file, string sheetNameToLookFor, ref CellPosition startCellInfo)
        {
            // Sheet indexes run from 1 to SheetCount. The search continues past a matching sheet
            // whose range is unusable.
            for (int i = 1; i <= file.SheetCount; i++)
            {
                var sheetName = file.GetSheetName(i);
                if (sheetName != sheetNameToLookFor)
                {
                    continue;
                }

                file.ActiveSheetByName = sheetName;

                var namedRange = file.GetNamedRange("_ImportRangeStart", file.ActiveSheet);
                // The range must be one cell, must belong to the active sheet and must have a
                // formula that mentions the sheet name.
                if (namedRange != null && namedRange.IsOneCell && namedRange.NameSheetIndex == file.ActiveSheet && namedRange.RangeFormula.Contains(sheetName))
                {
                    // startCellInfo is overwritten here even if the check below fails, and that
                    // value reaches the result.
                    startCellInfo = GetCellInfoFromRangeFormula(namedRange.RangeFormula);
                    if (startCellInfo.Column > 0 && startCellInfo.Row > 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Headers are matched in order, one per column to the right of the start cell, by exact
        /// case-sensitive comparison. An empty header list counts as equal.
        /// </summary>
        private static bool AreHeadersEqual(XlsFile file, List<ExcelHeaderInfo> headers, CellPosition startCellInfo)
        {
            var column = startCellInfo.Column;
            foreach (var headerInfo in headers)
            {
                var secondExcelRowValue = Common.Helpers.FlexCelHelper.GetValue(file, file.ActiveSheet, startCellInfo.Row, column);
                if (secondExcelRowValue == null || secondExcelRowValue != headerInfo.Header)
                {
                    return false;
                }

                column++;
            }

            return true;
        }

        /// <summary>
        /// Keeps the text after the first '!'; with no '!', IndexOf gives -1 and the whole formula
        /// is used. For example, text ending "!$C$2" leaves "$C$2". For a two-part reference that
        /// shares a row or a column, the second cell is returned.
        /// </summary>
        private CellPosition GetCellInfoFromRangeFormula(string formula)
        {
            int indexOfExclamationMark = formula.IndexOf('!');
            var headerInfo = formula.Substring(indexOfExclamationMark + 1, formula.Length - (indexOfExclamationMark + 1));
            var cells = Regex.Split(headerInfo, ":");

            if (cells.Length > 1)
            {
                var lastCell = GetCellColumnAndRowFromFormula(cells.Last());
                var firstCell = GetCellColumnAndRowFromFormula(cells.First());
                if (AreRowsOrColumnsEqual(firstCell, lastCell))
                {
                    return lastCell;
                }
            }

            return GetCellColumnAndRowFromFormula(headerInfo);
        }

        private CellPosition GetCellColumnAndRowFromFormula(string cell)
        {
            string column = string.Empty;
            string row = string.Empty;

            // Each piece is compared with "$" and single digits, so the steps below expect one
            // character per piece.
            var getCellInfo = Regex.Split(cell, "").ToList();
            getCellInfo = getCellInfo.Where(ce => ce != "").ToList();

            var numberOfDollarSigns = getCellInfo.Count(ce => ce == "$");
            // The count of "$" signs selects the parsing route. Any count other than 0, 1 or 2
            // leaves row empty, and int.Parse then throws FormatException.
            switch (numberOfDollarSigns)
            {
                case 0:
                    GetRowColumnFromCellName(getCellInfo, ref column, ref row);
                    break;
                case 1:
                    // A leading "$", as in pieces $,B,3, is dropped, and the rest is split into
                    // letters and digits: column B, row 3.
                    if (getCellInfo.IndexOf("$") == 0)
                    {
                        getCellInfo.RemoveAt(0);
                        GetRowColumnFromCellName(getCellInfo, ref column, ref row);
                    }
                    else // first index != 0
                    {
                        // A "$" after the letters, as in B,$,3, splits the pieces: those before it
                        // form the column (B) and those after it form the row (3).
                        var gotDollar = false;
                        foreach (var cellInfo in getCellInfo)
                        {
                            if (cellInfo != "$" & gotDollar) { row += cellInfo; }

                            if (cellInfo != "$" && !gotDollar) { column += cellInfo; }
                            else { gotDollar = true; }
                        }
                    }
                    break;
                case 2:
                    // For $,B,$,3, the first "$" is skipped, B goes to the column, and the second
                    // "$" switches to the row, which gets 3.
                    var gotFirstDollar = false;
                    var isRow = false;
                    foreach (var cellInfo in getCellInfo)
                    {
                        if (cellInfo != "$" && !isRow) { column += cellInfo; }
                        if (cellInfo != "$" & isRow) { row += cellInfo; }

                        if (gotFirstDollar && cellInfo == "$") { isRow = true; }
                        gotFirstDollar = true;
                    }
                    break;
            }

            // The column letters are converted to a number by ExcelHelper.
            return new CellPosition(Common.Helpers.ExcelHelper.GetExcelColumnNumber(column), int.Parse(row));
        }

        private bool AreRowsOrColumnsEqual(CellPosition firstCell, CellPosition secondCell)
        {
            // True when the two cells share a row or a column, which includes the case where both
            // coordinates match.
            return secondCell.Row == firstCell.Row || secondCell.Column == firstCell.Column;
        }

        /// <summary>
        /// Digits are appended to the row and every other character to the column, so the order of
        /// characters does not matter.
        /// </summary>
        private void GetRowColumnFromCellName(List<string> cellInfo, ref string column, ref string row)
        {
            string[] numbers = { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9" };
            foreach (var cellElement in cellInfo)
            {
                if (numbers.Contains(cellElement))
                {
                    row += cellElement;
                    continue;
                }
                column += cellElement;
            }
        }
    }
}
