/*
 * Resets calculation cells in a document back to a default table adaptor in three ways: across
 * every table, for calculations in other tables that depend on a given table, or for one
 * calculation. Each path finds the tag anchors and resolves the TableDataAdaptor of the table
 * owning them. Anchors that still hold the calculation adaptor go through a check on the rule's
 * name before the data object removal service replaces them. Changes build up on the document's
 * tag anchor and table cell collections. SaveChangesInRepositories writes them once per public
 * call, unless RemoveCalculation runs in batch mode.
 */
using Calculations.Contracts;
using Calculations.Models.Extensions;
using Calculations.Repositories;
using Calculations.SearchEngines;
using Common.Extensions;
using Data;
using Data.Interfaces;
using EnsureThat;
using Services.CalculationAdaptor;
using Services.Contracts.CalculationAdaptor;
using System.Collections.Generic;
using System.Linq;

namespace Calculations.Services
{
    /// <summary>
    /// Holds no state beyond the readonly injected services, so each call works only through the
    /// document and arguments passed in.
    /// </summary>
    internal sealed class TableCalculationRemovalService : ITableCalculationRemovalService, Calculations.Contracts.ITableCalculationRemovalService
    {
        /// <summary>
        /// Resolves the adaptor for a table reference; every reset is handed this adaptor, so the
        /// replacement is built for the table that owns the cell.
        /// </summary>
        private readonly ITableDataAdaptorResolutionService _tableDataAdaptorResolutionService;
        private readonly ICalculationsRepository _calculationsRepository;
        /// <summary>
        /// Maps a calculation's result variable to its cell's anchor, either document-wide through
        /// TryGetTagAnchorByRcCode, whose result may be empty, or within one table's cached cells.
        /// </summary>
        private readonly ICellSearchEngine _cellSearchEngine;
        /// <summary>
        /// Parses the Calculation XML stored on an anchor into a rule; only the rule's Name is read
        /// here.
        /// </summary>
        private readonly ICustomValidationRuleFactory _customValidationRuleFactory;
        private readonly ICalculationDataObjectRemovalService _calculationDataObjectRemovalService;

        public TableCalculationRemovalService(ITableDataAdaptorResolutionService tableDataAdaptorResolutionService,
                                              ICalculationsRepository calculationsRepository,
                                              ICellSearchEngine cellSearchEngine,
                                              ICustomValidationRuleFactory customValidationRuleFactory,
                                              ICalculationDataObjectRemovalService calculationDataObjectRemovalService)
        {
            // All dependencies are checked before any field is set, so a null argument fails
            // construction rather than a later call.
            Ensure.That(tableDataAdaptorResolutionService, "tableDataAdaptorResolutionService").IsNotNull();
            Ensure.That(calculationsRepository, "calculationsRepository").IsNotNull();
            Ensure.That(cellSearchEngine, "cellSearchEngine").IsNotNull();
            Ensure.That(customValidationRuleFactory, "customValidationRuleFactory").IsNotNull();
            Ensure.That(calculationDataObjectRemovalService, "calculationDataObjectRemovalService").IsNotNull();

            _tableDataAdaptorResolutionService = tableDataAdaptorResolutionService;
            _calculationsRepository = calculationsRepository;
            _cellSearchEngine = cellSearchEngine;
            _customValidationRuleFactory = customValidationRuleFactory;
            _calculationDataObjectRemovalService = calculationDataObjectRemovalService;
        }


        /// <summary>
        /// Anchors here are already filtered by adaptor type, so RemoveTaxonomyCalculation is
        /// called directly instead of through RemovePossibleTaxonomyCalculation.
        /// </summary>
        public void RemoveCalculationsFromAllTables(IRatDocument document)
        {
            // Only anchors currently holding the calculation adaptor are visited, grouped so each
            // table's adaptor is resolved once.
            IEnumerable<IGrouping<string, ITagAnchor>> GetCalculationTagAnchorGroupsByTableReferenceId(IRatDocument d)
            {
                return d.TagAnchors
                    .GetAnchorsByAdaptorType(typeof(CalculationDataAdaptor).FullName)
                    .GroupBy(ta => ta.TableReferenceId);
            }
            var calculationTagAnchorByTableReferenceIdGroups = GetCalculationTagAnchorGroupsByTableReferenceId(document);

            foreach (var tagAnchors in calculationTagAnchorByTableReferenceIdGroups)
            {
                // The group key is the anchors' TableReferenceId; e.g. three anchors in table A
                // and one in table B give two lookups and two adaptor resolutions.
                var tableReference = document.TableReferences.FindById(tagAnchors.Key);
                var tableDataAdaptor = _tableDataAdaptorResolutionService.GetTableDataAdaptor(document, tableReference);

                foreach (var tagAnchor in tagAnchors)
                {
                    // Each anchor is checked for a named rule before its data is reset.
                    RemoveTaxonomyCalculation(document, tableDataAdaptor, tagAnchor);
                }
            }

            // Saved once after all tables, not per anchor.
            SaveChangesInRepositories(document);
        }

        /// <summary>
        /// Calculations are reached through their result cells in the document, so a calculation
        /// whose result cell cannot be found is skipped without error.
        /// </summary>
        public void RemoveCalculationsDependentOnTable(IRatDocument document, ITableReference tableReference)
        {
            IEnumerable<IGrouping<string, Calculations.Models.Calculation>> GetCalculationsByResultVariableTableCodeGroups(ITableReference targetTableReference)
            {
                // The repository is queried by this table's code and the results are grouped by
                // the table code of each result cell; e.g. results in T1, T1 and T2 when removing
                // T1 give group T1, which is skipped, and group T2.
                return _calculationsRepository
                    .FindCalculations(targetTableReference.TableCode)
                    .GroupBy(t => t.ResultVariable.CellAddress.TableCode);
            }
            // Only simple tables can be referenced by calculations whose result lies in another
            // table; other kinds are left untouched.
            if (tableReference.IsTypedDimensionDriven || tableReference.IsMultiDimensional)
            {
                return;
            }

            var calculationsByResultVariableTableCodeGroups = GetCalculationsByResultVariableTableCodeGroups(tableReference);

            foreach (var calculations in calculationsByResultVariableTableCodeGroups)
            {
                // Calculations whose result is inside this same table are kept; only results in
                // other tables depending on it are removed.
                if (calculations.Key == tableReference.TableCode)
                {
                    continue;
                }

                // The adaptor belongs to the table holding each result cell.
                foreach (var calculation in calculations)
                {
                    // The search runs across the whole document because the result sits in a table
                    // other than tableReference; MatchExec runs the lambda only when an anchor is
                    // found.
                    _cellSearchEngine
                        .TryGetTagAnchorByRcCode(document, calculation.ResultVariable)
                        .MatchExec(
                            ta =>
                            {
                                // The adaptor is resolved per calculation, not per group, from the
                                // table that owns the found anchor.
                                var resultTableDataAdaptor = _tableDataAdaptorResolutionService.GetTableDataAdaptor(document, document.TableReferences.FindById(ta.TableReferenceId));
                                RemovePossibleTaxonomyCalculation(document, resultTableDataAdaptor, ta);
                            });
                }
            }

            // Saved even when every group was skipped or no anchor was found.
            SaveChangesInRepositories(document);
        }

        /// <summary>
        /// Branch order matches AddCalculation so a calculation is removed from the same cells it
        /// was added to.
        /// </summary>
        public void RemoveCalculation(IRatDocument document, ITableReference tableReference, TableDataAdaptor tableDataAdaptor, Calculations.Models.Calculation calculation, bool isPartOfBatchUpdatesOfTagAnchors)
        {
            // The variable-row branch needs both a typed-dimension table and a calculation tied to
            // variable rows. The multi-dimensional check follows whatever the table kind is, and
            // anything else is handled as a simple table.
            if (tableReference.IsTypedDimensionDriven && calculation.IsAssociatedWithVariableRowTable())
            {
                RemoveCalculationFromVariableRowTable(document, tableReference, tableDataAdaptor, calculation);
            }
            else if (calculation.IsAssociatedWithMultiDimensionalTable())
            {
                RemoveCalculationFromMultiDimensionalTable(document, tableReference, tableDataAdaptor, calculation);
            }
            else
            {
                RemoveCalculationFromSimpleTable(document, tableDataAdaptor, calculation);
            }

            // In batch mode the caller is responsible for saving.
            if (isPartOfBatchUpdatesOfTagAnchors)
            {
                return;
            }

            SaveChangesInRepositories(document);
        }

        private void RemoveTaxonomyCalculation(IRatDocument document, TableDataAdaptor tableDataAdaptor, ITagAnchor tagAnchor)
        {
            // The configuration entry keyed "Calculation" is indexed directly and its XML is what
            // the factory parses into a rule.
            var calculation = _customValidationRuleFactory.FromXml(tagAnchor.Data.Configuration["Calculation"]);

            // A rule without a name, or one that fails to parse to a rule, is left in place; only
            // named rules produced by the adding service are reset.
            if (string.IsNullOrEmpty(calculation?.Name))
            {
                return;
            }

            _calculationDataObjectRemovalService.ReplaceCalculationWithDefaultTableAdaptor(document, tableDataAdaptor, tagAnchor);
        }

        private void RemoveCalculationFromVariableRowTable(IRatDocument document, ITableReference tableReference, TableDataAdaptor tableDataAdaptor, Calculations.Models.Calculation calculation)
        {
            // Only the result's column code is used, so the calculation is removed from that
            // column in every row of the table.
            var columnCode = calculation.ResultVariable.CellAddress.ColumnCode;
            var tableDataCellItems = GetVariableRowTableColumn(document, tableReference, columnCode);

            foreach (var tableDataCellItem in tableDataCellItems)
            {
                // Only cells still using the calculation adaptor are reset; cells the author
                // switched to another source keep it.
                RemovePossibleTaxonomyCalculation(document, tableDataAdaptor, tableDataCellItem.Anchor);
            }
        }

        private static IEnumerable<ITableDataCellItem> GetVariableRowTableColumn(ITablesContainer document, ITableReference tableReference, string columnCode)
        {
            // Cells are limited to the table's ReferenceId and matched by the display value of
            // their column code. Every row's cell in the result column matches.
            return document.TableCells
                .GetCellsByTableId(tableReference.ReferenceId)
                .Where(c => CellCodeStringHelper.GetColumnCodeDisplayValue(c.CellCodes) == columnCode);
        }

        private void RemovePossibleTaxonomyCalculation(IRatDocument document, TableDataAdaptor tableDataAdaptor, ITagAnchor tagAnchor)
        {
            // Adaptor types are compared as full type names, the same string form passed to
            // GetAnchorsByAdaptorType when removing from all tables.
            if (tagAnchor.Data.AdaptorType != typeof(CalculationDataAdaptor).FullName)
            {
                return;
            }

            RemoveTaxonomyCalculation(document, tableDataAdaptor, tagAnchor);
        }

        private void RemoveCalculationFromMultiDimensionalTable(IRatDocument document, ITableReference tableReference, TableDataAdaptor tableDataAdaptor, Calculations.Models.Calculation calculation)
        {
            // The anchor is looked up in the cell cache keyed by the table code and within the
            // table's sheet code, rather than across the whole document.
            var resultTagAnchor = _cellSearchEngine.GetTagAnchorByCellCode(document.TableCellReferenceCache[tableReference.TableCode], tableReference.SheetCode, calculation.ResultVariable);

            RemovePossibleTaxonomyCalculation(document, tableDataAdaptor, resultTagAnchor);
        }

        /// <summary>
        /// A result cell that cannot be found is ignored instead of failing.
        /// </summary>
        private void RemoveCalculationFromSimpleTable(IRatDocument document, TableDataAdaptor tableDataAdaptor, Calculations.Models.Calculation calculation)
        {
            _cellSearchEngine
                .TryGetTagAnchorByRcCode(document, calculation.ResultVariable)
                .MatchExec(
                    ta =>
                    {
                        RemovePossibleTaxonomyCalculation(document, tableDataAdaptor, ta);
                    });
        }

        /// <summary>
        /// Tag anchors are saved before table cells, and both collections are written on every
        /// call, whether or not any anchor changed.
        /// </summary>
        private static void SaveChangesInRepositories(IRatDocument document)
        {
            document.TagAnchors.SaveChanges();
            document.TableCells.SaveChanges();
        }
    }
}
