/*
 * Builds a T-SQL script that creates and fills lookup tables for the current document's taxonomy.
 * There are two kinds of table: one per distinct multi-cell Z-axis within each filing indicator,
 * and one per explicit row-dimension constraint with more than one member in typed-row tables.
 * TryGenerate gathers both kinds, renames any that share a name, and returns none when there are
 * no tables. Otherwise it returns a USE statement for the configured default database, followed by
 * a DROP/CREATE/INSERT block for each table. Identifiers and string literals are escaped before
 * they go into the SQL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Common;
using Common.Collections;
using Common.Extensions;
using Data;
using Data.Interfaces;
using EnsureThat;
using Services.Contracts;
using Services.Contracts.CurrentDocument;
using SuccincT.Options;
using Sql.Models;
using TaxonomyData;

namespace Sql.Services
{
    sealed class DimensionScriptGenerator : IDimensionScriptGenerator
    {
        public DimensionScriptGenerator(IFilingIndicatorFinderFactory filingIndicatorFinderFactory, ICurrentDocumentService currentDocumentService, IDocumentTaxonomyFinder documentTaxonomyFinder)
        {
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            Ensure.That(documentTaxonomyFinder, nameof(documentTaxonomyFinder)).IsNotNull();

            _filingIndicatorFinderFactory = filingIndicatorFinderFactory;
            _currentDocumentService = currentDocumentService;
            _documentTaxonomyFinder = documentTaxonomyFinder;
        }

        public Option<string> TryGenerate()
        {
            // A new finder is created on each call; its result maps each table code to the filing
            // indicator used to group and name the Z-axis tables.
            IReadOnlyDictionary<string, string> automaticIncludeByCode = _filingIndicatorFinderFactory.CreateFinder().GetFilingIndicatorsByTableCodes();
            ApplicationTaxonomy taxonomy = GetTaxonomy();

            List<DimensionTable> tables = GetZAxisTables(taxonomy, automaticIncludeByCode)
                .Concat(GetExplicitDimensionTables(taxonomy))
                .ToList();
            // Names must be unique before scripts are built: each block starts with DROP TABLE IF
            // EXISTS, so a later table with the same name would drop an earlier one.
            SetUniqueNames(tables);

            if (!tables.Any())
            {
                return Option.None<string>();
            }

            // Table blocks are joined by newlines, and each block ends with its own GO and INSERT
            // lines.
            return $"USE [{EscapeBrackets(CustomAppSettingsSectionBase<SqlAppSettings>.Current.DefaultDatabaseName)}]{Environment.NewLine}{string.Join(Environment.NewLine, tables.Select(GenerateScript))}";
        }

        private ApplicationTaxonomy GetTaxonomy()
        {
            return _documentTaxonomyFinder.GetTaxonomy(_currentDocumentService.CurrentDocument);
        }

        private static IEnumerable<DimensionTable> GetZAxisTables(ApplicationTaxonomy taxonomy, IReadOnlyDictionary<string, string> automaticIncludeByCode)
        {
            // Every table code in the taxonomy must be a key in the map, because the indexer
            // throws on a missing key.
            return taxonomy.TableDefinitions
                .GroupBy(td => automaticIncludeByCode[td.TableCode])
                .SelectMany(g => GetZAxisTables(g, g.Key));
        }

        private static IEnumerable<DimensionTable> GetZAxisTables(IEnumerable<TableLayoutDefinition> filingIndicatorGroup, string filingIndicator)
        {
            return filingIndicatorGroup
                .SelectMany(td => td.ZAxis)
                .Where(z => z.HeaderCells.Count > 1)
                .Distinct(TableHeaderDefinitionComparer.Instance)
                .Select(zAxis => ToTable(zAxis, filingIndicator));
        }

        private static DimensionTable ToTable(TableHeaderDefinition zAxis, string filingIndicator)
        {
            return new DimensionTable(GetTableDimensionName(filingIndicator, zAxis), zAxis.HeaderCells.Select(ToRow).ToList());
        }

        /// <summary>
        /// Only the cell's first label is used, so every cell needs at least one label.
        /// </summary>
        private static DimensionRow ToRow(TableHeaderCellDefinition cell) => new(cell.CellCode, cell.Labels.First());

        private static string GetTableDimensionName(string filingIndicator, TableHeaderDefinition zAxis)
        {
            // A missing label becomes "Dimension". For example, indicator "F01" with label "Main
            // category" gives AS_DPMRef_TableDimensions_F01_Main_category.
            var zAxisLabel = (zAxis.Label ?? "Dimension").Replace(' ', '_');
            return $"AS_DPMRef_TableDimensions_{filingIndicator}_{zAxisLabel}";
        }

        private static IEnumerable<DimensionTable> GetExplicitDimensionTables(ApplicationTaxonomy taxonomy)
        {
            return taxonomy.TableDefinitions
                .Where(td => td.IsTypedRows)
                .SelectMany(t => GetExplicitDimensionTables(taxonomy, t))
                .Distinct(new GenericEqualityComparer<DimensionTable>(t => t.Name));
        }

        internal static IReadOnlyCollection<DimensionTable> GetExplicitDimensionTables(ApplicationTaxonomy taxonomy, ITableLayoutDefinition tableLayoutDefinition)
        {
            var tables = new List<DimensionTable>();

            foreach (var (constraint, enumMembers) in tableLayoutDefinition.GetExplicitDimensionConstraintValuesByType(Axis.Row))
            {
                // Constraints with zero or one member get no table.
                if (enumMembers.Count > 1)
                {
                    var rows = enumMembers.Select(f => taxonomy.TryGetEnumMemberLabelByElementName(f))
                                          .Where(enumValue => enumValue != null)
                                          .Select(enumValue => new DimensionRow(enumValue.Value, enumValue.Label))
                                          .ToList();

                    tables.Add(new DimensionTable(GetRowDimensionName(constraint), rows));
                }
            }

            return tables;
        }

        private static string GetRowDimensionName(string constraint) => $"AS_DPMRef_RowDimensions_{constraint}";

        private static void SetUniqueNames(IEnumerable<DimensionTable> tables)
        {
            // Each duplicate group keeps its first name unchanged and numbers the rest from 2. For
            // example, three tables named X become X, X2 and X3. This mutates the DimensionTable
            // objects in the caller's list.
            var duplicates = tables.GroupBy(t => t.Name).Where(g => g.Count() > 1);

            foreach (var duplicate in duplicates)
            {
                int id = 1;
                foreach (var table in duplicate.Skip(1))
                {
                    table.Name += ++id;
                }
            }
        }

        private static string GenerateScript(DimensionTable table)
        {
            // The Code column is emitted only if at least one row has a non-blank code. In that
            // case, rows with a null code insert an empty string.
            var isCodeUsed = table.Rows.Any(r => !string.IsNullOrWhiteSpace(r.Code));
            var tableName = EscapeBrackets(table.Name);
            var builder = new StringBuilder("DROP TABLE IF EXISTS [" + tableName + "]" + Environment.NewLine
                                            + "GO" + Environment.NewLine
                                            + "CREATE TABLE [" + tableName + "] (" + Environment.NewLine
                                            + "    [Index] int NOT NULL," + Environment.NewLine);

            if (isCodeUsed)
            {
                builder.Append("    [Code] nvarchar(max) NOT NULL," + Environment.NewLine);
            }

            builder.Append("    [Label] nvarchar(max) NOT NULL)" + Environment.NewLine
                                                                + "GO" + Environment.NewLine);

            // Index is the row's zero-based position in the table.
            for (var i = 0; i < table.Rows.Count; i++)
            {
                DimensionRow row = table.Rows[i];
                builder.AppendLine(isCodeUsed
                                       ? $"INSERT [{tableName}] VALUES ({i}, N'{EscapeQuotes(row.Code)}', N'{EscapeQuotes(row.Label)}')"
                                       : $"INSERT [{tableName}] VALUES ({i}, N'{EscapeQuotes(row.Label)}')");
            }

            return builder.ToString();
        }

        /// <summary>
        /// Doubling single quotes keeps the value inside the N'...' literal. A null result
        /// interpolates as empty text.
        /// </summary>
        private static string EscapeQuotes(string s) => s?.Replace("'", "''");

        /// <summary>
        /// Doubling closing brackets keeps the name inside its [ ] delimiters.
        /// </summary>
        private static string EscapeBrackets(string s) => s?.Replace("]", "]]");

        readonly IFilingIndicatorFinderFactory _filingIndicatorFinderFactory;
        readonly ICurrentDocumentService _currentDocumentService;
        readonly IDocumentTaxonomyFinder _documentTaxonomyFinder;
    }
}
