/*
 * Looks up the application taxonomy for a document, finds cell definitions in its tables, and
 * chooses the filing indicator that covers a tag's table. FindTableCell goes through
 * FindTableInTaxonomy and then FindCell, which matches a data cell on both its row code and its
 * column code. When a table is found but no cell matches, FindCell returns one shared monetary
 * numeric cell instead. GetFilingIndicator chains four steps: GetContainingTable, GetTaxonomy,
 * GetFilingIndicators and FindBestIndicatorMatchByName. That last step keeps the indicators that
 * fit the table code and returns the one with the longest condition value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data;
using Data.Enums;
using Data.Interfaces;
using Services.Contracts.Taxonomy;
using SuccincT.Options;
using Validation.Taxonomy.DpmValidationRule;
using ITableCellData = Data.Interfaces.ITableCellData;

namespace Validation.Taxonomy
{
    internal sealed class DpmTaxonomyService : IDpmTaxonomyService
    {
        private readonly ITaxonomyService _taxonomyService;
        /// <summary>
        /// FindCell returns this same instance for every unmatched row and column pair in a found
        /// table, so all callers share one object that describes a numeric monetary item.
        /// </summary>
        private readonly ITableCellData _monetaryTableCell = new TableCellData
        {
            DataType = DataType.Numeric,
            TypeName = "xbrli:monetaryItemType"
        };

        public DpmTaxonomyService(ITaxonomyService taxonomyService)
        {
            EnsureThat.EnsureObjectExtensions.IsNotNull(EnsureThat.Ensure.That(taxonomyService, nameof(taxonomyService)), null);

            _taxonomyService = taxonomyService;
        }

        public ApplicationTaxonomy GetTaxonomy(IRatDocument document)
        {
            EnsureThat.EnsureObjectExtensions.IsNotNull(EnsureThat.Ensure.That(document, nameof(document)), null);

            // Only the first taxonomy reference is used, and First throws if the document lists
            // none.
            var taxonomyId = document.TaxonomyReferences.GetAllTaxonomies().First();

            return _taxonomyService.GetTaxonomy(taxonomyId.UniqueId, document.AuthorSettings.DefaultAuthority.Value, false, true);
        }
        
        public ITableCellData FindTableCell(ITableCellReference cellReference, ApplicationTaxonomy taxonomy)
        {
            EnsureThat.EnsureObjectExtensions.IsNotNull(EnsureThat.Ensure.That(cellReference, nameof(cellReference)), null);
            EnsureThat.EnsureObjectExtensions.IsNotNull(EnsureThat.Ensure.That(taxonomy, nameof(taxonomy)), null);

            // This is null when no table definition has this code, and FindCell turns that into a
            // null result.
            TableLayoutDefinition table = FindTableInTaxonomy(cellReference.TableAlias, taxonomy);
            
            return FindCell(table, cellReference);
        }

        public string GetFilingIndicator(IXbrlTag tag, IRatDocument document)
        {
            EnsureThat.EnsureObjectExtensions.IsNotNull(EnsureThat.Ensure.That(tag, nameof(tag)), null);
            EnsureThat.EnsureObjectExtensions.IsNotNull(EnsureThat.Ensure.That(document, nameof(document)), null);

            // The taxonomy is fetched again on every call, through the same path that GetTaxonomy
            // uses.
            return FindBestIndicatorMatchByName(GetContainingTable(tag, document),
                                                GetFilingIndicators(GetTaxonomy(document)));
        }

        private static ITableReference GetContainingTable(IXbrlTag tag, IRatDocument document)
        {            
            return document.TableReferences.TryFindById(tag.TableReferenceId);
        }

        private static string FindBestIndicatorMatchByName(
            ITableReference table,
            IEnumerable<(string value, string conditionValue, Option<List<string>> tableCodes)> filingIndicators)
        {
            // An indicator with explicit table codes matches only if that list contains the table
            // code. Otherwise the table code must start with its condition value. The longest
            // condition value wins: for table "C 01.00", the values "C" and "C 01" both match and
            // "C 01" is chosen. Ties keep taxonomy order, and First throws when nothing matches.
            return
                filingIndicators
                .Where(i => i.tableCodes.HasValue ? 
                            i.tableCodes.Value.Contains(table.TableCode) :
                            table.TableCode.StartsWith(i.conditionValue))
                .OrderByDescending(i => i.conditionValue.Length)
                .Select(x => x.value)
                .First();
        }
        
        private static IEnumerable<(string value, string conditionValue, Option<List<string>> tableCodes)> 
            GetFilingIndicators(ApplicationTaxonomy taxonomy)
        {
            // Only automatic includes with the FilingIndicator condition type count; the query
            // stays lazy until it is enumerated.
            return from i in taxonomy.AutomaticIncludes
                   where i.ConditionType == AutomaticIncludeConditionType.FilingIndicator
                   select (i.Value, i.ConditionValue, i.TableCodes);
        }
        
        private TableLayoutDefinition FindTableInTaxonomy(string tableKey, ApplicationTaxonomy taxonomy)
        {
            // The table code is compared by exact, case-sensitive equality, and the first
            // definition with that code wins.
            return taxonomy.TableDefinitions.FirstOrDefault(tab => tab.TableCode == tableKey);
        }
        
        private ITableCellData FindCell(ITableLayoutDefinition tableDefinition, ITableCellReference cellRef)
        {
            // A missing table gives null, which callers can tell apart from the monetary fallback
            // returned for a missing cell.
            if (tableDefinition == null)
            {
                return null;
            }

            // A cell must carry both the row code and the column code. DefaultIfEmpty swaps an
            // empty match for _monetaryTableCell, so First never throws here.
            return
                tableDefinition
                    .DataCells
                    .Where(cell => HasRowCode(cell, cellRef.Row.Code) && HasColumnCode(cell, cellRef.Column.Code))
                    .DefaultIfEmpty(_monetaryTableCell)
                    .First();
        }

        private bool HasRowCode(ITableCellData cell, string rowCode)
        {
            // Each code is compared through its ToString form, so the row code must equal that
            // text exactly.
            return cell.CellCodes.Any(cellCode => cellCode.Axis == Axis.Row && cellCode.ToString() == rowCode);
        }

        private bool HasColumnCode(ITableCellData cell, string columnCode)
        {
            return cell.CellCodes.Any(cellCode => cellCode.Axis == Axis.Column && cellCode.ToString() == columnCode);
        }
    }
}
