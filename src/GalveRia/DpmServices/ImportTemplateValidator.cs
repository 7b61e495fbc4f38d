/*
 * Checks whether an Excel workbook matches the tables currently open for import. For each table,
 * GetTemplateValidationResults reports whether the table's sheet is Missing, Valid or Invalid.
 * Expected sheet names are worked out per table code, with multidimensional tables named through
 * TaggingHelper. Tables with typed rows are checked by the variable-row parser, which must find a
 * header. All other tables must have exactly the cell named ranges that their sheet defines.
 * Results are yielded lazily, and the workbook's active sheet changes as they are enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using FlexCel.XlsAdapter;
using GalveRia.DpmServices.Models;
using SuccincT.Options;
using Data;
using Data.Interfaces;
using Data.Extensions;
using FlexCel.Core;
using Common.Extensions;
using GalveRia.TaggingInfrastructure;

namespace GalveRia.DpmServices
{
    public sealed partial class ImportTemplateValidator
    {
        /// <summary>
        /// Matches names that start with "_r" and contain a later "c", with at least one character
        /// after each. Only names of this shape count as cell ranges when comparing a sheet with a
        /// table.
        /// </summary>
        private static readonly Regex CellNamedRangeRegex = new Regex("^_r.+c.+$", RegexOptions.Compiled);
        private readonly TablesDocumentEditorViewModel _tdevm;
        private readonly IVariableRowImportTemplateParser _variableRowImportTemplateParser;

        public ImportTemplateValidator(TablesDocumentEditorViewModel tdevm, IVariableRowImportTemplateParser variableRowImportTemplateParser)
        {
            _tdevm = tdevm;
            _variableRowImportTemplateParser = variableRowImportTemplateParser;
        }

        /// <summary>
        /// This is an iterator. The sheet and named-range lookups run on the first MoveNext, and
        /// each table's check runs as its result is requested.
        /// </summary>
        public IEnumerable<ImportTemplateValidationResult> GetTemplateValidationResults(IReadOnlyCollection<ITableEditor> tables, XlsFile file, ApplicationTaxonomy taxonomy)
        {
            var sheetNames = GetSheetNames(file);
            var namedRanges = GetNamedRangeNamesBySheetName(file);

            foreach (var (table, sheetName) in GetCurrentTemplateTablesAndSheetNames(tables))
            {
                if (!sheetNames.Contains(sheetName))
                {
                    yield return new ImportTemplateValidationResult(table, sheetName, ImportTemplateStatus.Missing, Option<VariableRowImportTemplateParsingResult>.None());
                    continue;
                }
                // The active sheet must be set before validation. Both the parser source and
                // HasValidNonVariableRowTable read from the active sheet.
                file.ActiveSheetByName = sheetName;
                var valid = HasValidTable(file, table, taxonomy, namedRanges, out var variableRowTableParsingResult);
                yield return new ImportTemplateValidationResult(table, sheetName, valid ? ImportTemplateStatus.Valid : ImportTemplateStatus.Invalid, variableRowTableParsingResult);
            }
        }

        private static ISet<string> GetSheetNames(XlsFile file)
        {
            // Sheet indexes run from 1 to SheetCount, so all sheet names are collected.
            return new HashSet<string>(Enumerable.Range(1, file.SheetCount).Select(file.GetSheetName));
        }

        /// <summary>
        /// The cell named ranges of each sheet, keyed by sheet name; the export scopes them to their sheet.
        /// </summary>
        private static IReadOnlyDictionary<string, IReadOnlyCollection<string>> GetNamedRangeNamesBySheetName(XlsFile file)
        {
            return Enumerable.Range(1, file.NamedRangeCount)
                .Select(file.GetNamedRange)
                .Where(nr => nr.NameSheetIndex > 0)
                .GroupBy(nr => file.GetSheetName(nr.NameSheetIndex))
                .ToDictionary(g => g.Key, g => GetCellNamedRangeNames(g));
        }

        private static IReadOnlyCollection<string> GetCellNamedRangeNames(IEnumerable<TXlsNamedRange> sheetNamedRanges)
        {
            return sheetNamedRanges
                .Select(nr => nr.Name)
                .Where(n => CellNamedRangeRegex.IsMatch(n))
                .ToReadOnly();
        }

        private IReadOnlyCollection<(ITableEditor table, string sheetName)> GetCurrentTemplateTablesAndSheetNames(IReadOnlyCollection<ITableEditor> tables)
        {
            var list = new List<(ITableEditor table, string sheetName)>();
            // Tables with the same code are handled together, so final sheet names for
            // multidimensional tables are computed across the whole group. Dictionary.Add throws
            // if one table object appears twice in a group.
            foreach (var group in tables.GroupBy(t => t.Reference.TableCode))
            {
                var sheetNameInfoDictionary = new Dictionary<ITableEditor, DPMTableToExcelSheetInfo>();
                foreach (var t in @group)
                {
                    if (t.Reference.IsMultiDimensional)
                    {
                        var sheetNameInfo = TaggingHelper.GetZDimensionsOrderValue(t.Reference, t.Definition);
                        sheetNameInfoDictionary.Add(t, sheetNameInfo);
                    }
                    else
                    {
                        // A table that is not multidimensional is expected on a sheet named after
                        // its table code.
                        list.Add((t, t.Reference.TableCode));
                    }
                }
                //Now all the ZDimensions for a given table code are together. Calculate the final sheet name for each.
                var sheetNames = TaggingHelper.GetFinalSheetNames(sheetNameInfoDictionary);
                list.AddRange(sheetNames.Select(sheetNameInfo => (sheetNameInfo.Key, sheetNameInfo.Value.SheetName)));
            }
            return list;
        }

        private bool HasValidTable(XlsFile file, ITableEditor table, ApplicationTaxonomy taxonomy, IReadOnlyDictionary<string, IReadOnlyCollection<string>> namedRanges, out Option<VariableRowImportTemplateParsingResult> variableRowTableParsingResult)
        {
            if (table.Definition.IsTypedRows)
            {
                // Typed-row tables are judged only on whether the parser found a header. The parse
                // result is also returned, so the caller gets it in the validation result.
                variableRowTableParsingResult = _variableRowImportTemplateParser.Parse(new ExcelVariableRowSource(file), taxonomy, table, _tdevm.Tables);
                return variableRowTableParsingResult.Value.DoesHeaderExist;
            }
        
            variableRowTableParsingResult = Option<VariableRowImportTemplateParsingResult>.None();
            return HasValidNonVariableRowTable(file, table, namedRanges);
        }

        private static bool HasValidNonVariableRowTable(XlsFile file, ITableEditor table, IReadOnlyDictionary<string, IReadOnlyCollection<string>> namedRanges)
        {
            var tableNamedRanges = GetNamedRangeNames(table);
            // A sheet without any scoped cell names counts as having none. Such a sheet is valid
            // only if the table's cells yield no named range values either.
            var existingNamedRanges = namedRanges.TryGetValue(file.ActiveSheetByName, out var xlsNamedRanges) ? xlsNamedRanges : new List<string>();
            // The symmetric difference is empty only when both sets are equal. For example, table
            // names {A, B} against sheet names {A, B, C} leave {C}, so the table is invalid. A
            // name missing on either side fails the check the same way.
            tableNamedRanges.SymmetricExceptWith(existingNamedRanges);
            return tableNamedRanges.Count == 0;
        }

        private static ISet<string> GetNamedRangeNames(ITableEditor table)
        {
            // Duplicate named range values from cells collapse into one entry in the set.
            return new HashSet<string>(table.Cells.Select(c => c.GetNamedRangeValue()));
        }
    }
}
