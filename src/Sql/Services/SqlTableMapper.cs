/*
 * Pairs document tables with SQL table metadata. Each document table is paired with the first SQL
 * table whose name equals its table code, ignoring case, and whose Z axis matches its sheet code;
 * a table with no such SQL table is left out. A SQL table with no Z axis matches only a blank
 * sheet code or the bare marker. A present Z axis is a comma-separated token list, which is turned
 * into a sheet code using the Z headers from the table definition in the current document's
 * taxonomy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Data;
using Data.Interfaces;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Taxonomy;
using Sql.Models;
using SuccincT.Options;
using static System.String;

namespace Sql.Services
{
    internal sealed class SqlTableMapper : ISqlTableMapper
    {
        /// <summary>
        /// A sheet code equal to this marker counts as having no Z axis value.
        /// </summary>
        private const string EmptyZCode = "Z AXIS:";

        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly ITaxonomyService _taxonomyService;

        public SqlTableMapper(ICurrentDocumentService currentDocumentService, ITaxonomyService taxonomyService)
        {
            _currentDocumentService = currentDocumentService;
            _taxonomyService = taxonomyService;
        }

        public IReadOnlyCollection<SqlTableMapping> Map(IEnumerable<ITableEditor> dpmTables, IReadOnlyCollection<Models.SqlTableMetadata> sqlTables)
        {
            var tableMappings = new List<SqlTableMapping>();

            foreach (var dpmTable in dpmTables)
            {
                // The first match wins; later SQL tables that would also match are ignored.
                var sqlTable = sqlTables.FirstOrDefault(m => CanBeMapped(dpmTable.Reference, m));

                if (sqlTable is not null)
                {
                    tableMappings.Add(new SqlTableMapping(dpmTable, sqlTable));
                }
            }

            return tableMappings;
        }

        private bool CanBeMapped(ITableReference tableReference, Models.SqlTableMetadata tableMetadata)
        {
            return HaveSameCode(tableReference, tableMetadata) &&
                   HaveSameSheet(tableReference, tableMetadata);
        }

        private static bool HaveSameCode(ITableReference tableReference, Models.SqlTableMetadata tableMetadata)
        {
            return string.Equals(tableReference.TableCode, tableMetadata.Name!, StringComparison.OrdinalIgnoreCase);
        }

        private bool HaveSameSheet(ITableReference tableReference, Models.SqlTableMetadata tableMetadata)
        {
            if (!tableMetadata.ZAxis.Match(out var sqlSheetCode))
            {
                return IsNullOrWhiteSpace(tableReference.SheetCode) || tableReference.SheetCode == EmptyZCode;
            }

            if (!TryParseSheetCode(sqlSheetCode, tableReference).Match(out var sheetCode))
            {
                return false;
            }

            return string.Equals(tableReference.SheetCode, sheetCode!, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Converts the SQL Z axis string into the sheet-code form used by table references. If the
        /// token count equals the number of Z headers, each header takes one token. Otherwise only
        /// headers with more than one cell take tokens, and their count must equal the token count,
        /// while single-cell headers supply their fixed code. Any token that cannot be resolved
        /// yields None.
        /// </summary>
        private Option<string?> TryParseSheetCode(string sqlSheetCode, ITableReference tableReference)
        {
            var tableDefinition = GetTableDefinitionById(tableReference.DefinitionId);
            var sqlSheetCodeTokens = sqlSheetCode.Split(',');
            // Equal counts mean every Z header, single-cell or not, receives its own token.
            var hasUnfoldedHeaders = tableDefinition.ZAxis.Count == sqlSheetCodeTokens.Length;

            if (!hasUnfoldedHeaders)
            {
                var numberOfExplicitHeaderDefinitions = tableDefinition.ZAxis
                    .Count(h => !IsStaticHeaderDefinition(h));

                if (numberOfExplicitHeaderDefinitions != sqlSheetCodeTokens.Length)
                {
                    return Option<string>.None();
                }
            }

            var sheetCodeList = new List<string>();
            var index = 0;

            foreach (var header in tableDefinition.ZAxis)
            {
                if (!hasUnfoldedHeaders && IsStaticHeaderDefinition(header))
                {
                    // A static header with no cell code falls back to its first label and takes no
                    // token, so index keeps pace with the tokens.
                    var staticCell = header.HeaderCells.Single();
                    var headerCellCode = staticCell.CellCode 
                                         ?? staticCell.Labels.FirstOrDefault()!;

                    sheetCodeList.Add(headerCellCode);
                    continue;
                }

                var sqlSheetCodeToken = sqlSheetCodeTokens[index++];

                // A token equal to one of the header's labels is kept as it is.
                if (IsValidLabel(sqlSheetCodeToken, header))
                {
                    // A token starting with a digit gets an S prefix, so label 7 becomes S7.
                    if (char.IsDigit(sqlSheetCodeToken.First()))
                    {
                        sqlSheetCodeToken = $"S{sqlSheetCodeToken}";
                    }

                    sheetCodeList.Add(sqlSheetCodeToken);
                }
                else if(int.TryParse(sqlSheetCodeToken, out var memberIndex)
                            && 0 <= memberIndex
                            && memberIndex < header.CellCount
                       )
                {
                    var sheetCode = header.HeaderCells[memberIndex];

                    sheetCodeList.Add(sheetCode.CellCode ?? sheetCode.Labels.FirstOrDefault()!);
                }
                else
                {
                    return Option<string?>.None();
                }
            }

            // A single part is returned as it is, and several parts are joined with spaces inside
            // parentheses. Example: tokens X and 2, where X is a label of the first header and
            // cell 2 of the second header has code C, give (X C).
            Option<string?> result = sheetCodeList.Count == 1
                ? sheetCodeList.Single()
                : $"({Join(" ", sheetCodeList)})";

            return result;
        }

        private TableLayoutDefinition GetTableDefinitionById(string tableDefinitionId)
        {
            // Single throws unless the current document references exactly one taxonomy, and First
            // throws if no definition has the id.
            var taxonomyId = _currentDocumentService
                .CurrentDocument!
                .TaxonomyReferences
                .GetAllTaxonomies()
                .Single();

            var taxonomy = _taxonomyService.GetTaxonomy(taxonomyId, false);
            return taxonomy
                .TableDefinitions
                .First(td => td.DefinitionId == tableDefinitionId);
        }

        private static bool IsStaticHeaderDefinition(TableHeaderDefinition headerDefinition)
        {
            // A header with exactly one cell counts as static: it takes no token when headers are
            // not unfolded.
            return headerDefinition.HeaderCells.Count == 1;
        }

        private static bool IsValidLabel(string sqlSheetCodeToken, TableHeaderDefinition header)
        {
            return header.HeaderCells
                .Any(c => c.Labels!
                    .Any(label => label == sqlSheetCodeToken)
                );
        }
    }
}
