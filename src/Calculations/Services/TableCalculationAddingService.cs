/*
 * Attaches calculation rules to the tag anchors of a document's tables. Calculations found in the
 * repository for a table are sent, by table shape, to one of three placement methods. Each of
 * those methods ends in AssignCalculationToTagAnchor, which switches the result anchor to the
 * default calculation adaptor data and stores the rule as XML in the anchor's configuration.
 * Updates to tag anchors and table cells are persisted only by SaveChangesInRepositories. With the
 * batch flag set, saving and circular-reference resolution are skipped so the caller can do them
 * once, as AddCalculationsToAllTables does after its loop.
 */
using Calculations.Contracts;
using Calculations.Extensions;
using Calculations.Models.Extensions;
using Calculations.Repositories;
using Calculations.SearchEngines;
using Common.Extensions;
using Data;
using Data.Interfaces;
using EnsureThat;
using Services.CalculationAdaptor;
using Services.Contracts;
using Services.Contracts.CalculationAdaptor;
using Services.Contracts.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using SuccincT.Options;
using Tagging.Contracts.Scales;

namespace Calculations.Services
{
    internal sealed class TableCalculationAddingService : ITableCalculationAddingService
    {
        /// <summary>
        /// Adaptor data copied onto each anchor that receives a calculation; it is fetched once in
        /// the constructor with a null first argument and the full type name of
        /// CalculationDataAdaptor.
        /// </summary>
        private readonly IGenericDataObject _calculationDataAdaptorDefaultDataObject;
        private readonly ICalculationsRepository _calculationsRepository;
        /// <summary>
        /// Takes the document's table rules exclusion list and returns a resolver that is handed to
        /// FindCalculations together with the table code.
        /// </summary>
        private readonly Func<string, Validation.Contracts.IExcludedRuleResolver> _excludedRuleResolverFactory;
        private readonly ICellSearchEngine _cellSearchEngine;
        private readonly ICustomValidationRuleFactory _customValidationRuleFactory;
        private readonly ITagAnchorNamingService _tagAnchorNamingService;
        private readonly IDataObjectScalesService _dataObjectScalesService;
        private readonly ICircularReferenceResolutionService _circularReferenceResolutionService;

        public TableCalculationAddingService(ICalculationsRepository calculationsRepository,
                                             Func<string, Validation.Contracts.IExcludedRuleResolver> excludedRuleResolverFactory,
                                             ICellSearchEngine cellSearchEngine,
                                             ICustomValidationRuleFactory customValidationRuleFactory,
                                             ITagAnchorNamingService tagAnchorNamingService,
                                             IDataService dataService,
                                             IDataObjectScalesService dataObjectScalesService,
                                             ICircularReferenceResolutionService circularReferenceResolutionService)
        {
            Ensure.That(calculationsRepository, "calculationsRepository").IsNotNull();
            Ensure.That(excludedRuleResolverFactory, "excludedRuleResolverFactory").IsNotNull();
            Ensure.That(cellSearchEngine, "cellSearchEngine").IsNotNull();
            Ensure.That(customValidationRuleFactory, "customValidationRuleFactory").IsNotNull();
            Ensure.That(tagAnchorNamingService, "tagAnchorNamingService").IsNotNull();
            Ensure.That(dataService, "dataService").IsNotNull();
            Ensure.That(dataObjectScalesService, "dataObjectScalesService").IsNotNull();
            Ensure.That(circularReferenceResolutionService, "circularReferenceResolutionService").IsNotNull();

            _calculationsRepository = calculationsRepository;
            _excludedRuleResolverFactory = excludedRuleResolverFactory;
            _cellSearchEngine = cellSearchEngine;
            _customValidationRuleFactory = customValidationRuleFactory;
            _tagAnchorNamingService = tagAnchorNamingService;
            _dataObjectScalesService = dataObjectScalesService;
            _circularReferenceResolutionService = circularReferenceResolutionService;
            // dataService is used only here and is not kept as a field.
            _calculationDataAdaptorDefaultDataObject = dataService.GetDataObject(null, typeof(CalculationDataAdaptor).FullName);
        }


        public void AddCalculationsToAllTables(IRatDocument document)
        {
            var allTableReferences = document.TableReferences.GetAllTableReferences();

            foreach (var tableReference in allTableReferences)
            {
                // Batch mode defers per-table saving and circular-reference resolution until every
                // table has been processed.
                AddCalculationsToTable(document, tableReference, isPartOfBatchUpdatesOfTagAnchors: true);
            }

            // Changes are saved before the document-wide circular-reference pass runs.
            SaveChangesInRepositories(document);

            _circularReferenceResolutionService.ReplaceCircularCalculationsWithDefaultDataAdaptor(document);
        }

        public void AddCalculationsToTable(IRatDocument document, ITableReference tableReference, bool isPartOfBatchUpdatesOfTagAnchors)
        {
            // When the author has not enabled automated totals and subtotals, nothing is added;
            // AddCalculationsToAllTables still saves and runs its circular pass afterwards.
            if (!document.AuthorSettings.ShouldAutomateTemplateTotalsAndSubtotals)
            {
                return;
            }

            var excludedRuleResolver = _excludedRuleResolverFactory(document.TableRulesExclusionList);
            var calculations = _calculationsRepository.FindCalculations(tableReference.TableCode, excludedRuleResolver);

            foreach (var calculation in calculations)
            {
                // The batch flag is passed down so that AddCalculation does not save after each
                // calculation.
                AddCalculation(document, tableReference, calculation, isPartOfBatchUpdatesOfTagAnchors);
            }

            if (isPartOfBatchUpdatesOfTagAnchors)
            {
                return;
            }

            SaveChangesInRepositories(document);

            // Resolution here is limited to this table, unlike the document-wide call in
            // AddCalculationsToAllTables.
            _circularReferenceResolutionService.ReplaceCircularCalculationsWithDefaultDataAdaptor(document, tableReference);
        }

        public void AddCalculation(IRatDocument document, ITableReference tableReference, Calculations.Models.Calculation calculation, bool isPartOfBatchUpdatesOfTagAnchors)
        {
            // Branch order matters: a variable-row calculation takes this branch only when the
            // table is typed-dimension driven. Otherwise it falls through to the multi-dimensional
            // check and then to the simple-table lookup by RC code.
            if (tableReference.IsTypedDimensionDriven && calculation.IsAssociatedWithVariableRowTable())
            {
                AddCalculationsToVariableRowTable(tableReference, document, calculation);
            }
            else if (calculation.IsAssociatedWithMultiDimensionalTable())
            {
                AddCalculationToMultiDimensionalTable(tableReference, document, calculation);
            }
            else
            {
                // Only the simple-table path tolerates anchors that cannot be found; the other two
                // paths do not check for them.
                TryAddCalculationToSimpleTable(document, calculation);
            }

            if (isPartOfBatchUpdatesOfTagAnchors)
            {
                return;
            }

            SaveChangesInRepositories(document);
        }

        /// <summary>
        /// Replicates one calculation across every row of a variable-row table. For each cell in
        /// the result's column, the variables are resolved in that same row by combining the row
        /// code with each variable's column code. For example, with variables in columns A and B,
        /// the result cell in row r gets the anchors cached under the cell codes for (sheet, r, A)
        /// and (sheet, r, B).
        /// </summary>
        private void AddCalculationsToVariableRowTable(ITableReference tableReference, IRatDocument document, Calculations.Models.Calculation calculation)
        {
            var tagAnchorsByCellCode = document.TableCellReferenceCache[tableReference.TableCode];
            var expressionPattern = calculation.CreatePatternFromExpression();
            var columnCode = calculation.ResultVariable.CellAddress.ColumnCode;
            var tableDataCellItems = GetVariableRowTableColumn(document, tableReference, columnCode);

            foreach (var tableDataCellItem in tableDataCellItems)
            {
                var rowCode = CellCodeStringHelper.GetRowCodeDisplayValue(tableDataCellItem.CellCodes);
                // This sequence is lazy, so the cache lookups run only when
                // AssignCalculationToTagAnchor enumerates it, and any lookup failure surfaces
                // there.
                var calculationTagAnchors = calculation.Variables.Select(v => tagAnchorsByCellCode[_cellSearchEngine.GetCellCode(tableReference.SheetCode, rowCode, v.CellAddress.ColumnCode)]);

                AssignCalculationToTagAnchor(document, tableDataCellItem.Anchor, calculation.Id, expressionPattern, calculationTagAnchors);
            }
        }

        private void AddCalculationToMultiDimensionalTable(ITableReference tableReference, IRatDocument document, Calculations.Models.Calculation calculation)
        {
            // Here the calculation maps to a single result cell, so exactly one anchor is
            // assigned.
            var tagAnchorsByCellCode = document.TableCellReferenceCache[tableReference.TableCode];
            var expressionPattern = calculation.CreatePatternFromExpression();
            var resultTagAnchor = _cellSearchEngine.GetTagAnchorByCellCode(tagAnchorsByCellCode, tableReference.SheetCode, calculation.ResultVariable);
            var calculationTagAnchors = calculation.Variables.Select(v => _cellSearchEngine.GetTagAnchorByCellCode(tagAnchorsByCellCode, tableReference.SheetCode, v));

            AssignCalculationToTagAnchor(document, resultTagAnchor, calculation.Id, expressionPattern, calculationTagAnchors);
        }

        private void TryAddCalculationToSimpleTable(IRatDocument document, Calculations.Models.Calculation calculation)
        {
            var resultTagAnchor = _cellSearchEngine.TryGetTagAnchorByRcCode(document, calculation.ResultVariable);
            // ToReadOnly materializes the lookups so that they run once and are then reused by
            // both the check and the assignment.
            var calculationTagAnchors = calculation.Variables.Select(v => _cellSearchEngine.TryGetTagAnchorByRcCode(document, v)).ToReadOnly();

            // If any anchor cannot be found, the calculation is skipped silently rather than
            // assigned with a partial variable list.
            if (!resultTagAnchor.HasValue || !calculationTagAnchors.All(ta => ta.HasValue))
            {
                return;
            }

            var expressionPattern = calculation.CreatePatternFromExpression();

            // Choose unwraps the option values. All of them are present at this point, so the
            // variable order, which drives the expression placeholders, is kept.
            AssignCalculationToTagAnchor(document, resultTagAnchor.Value, calculation.Id, expressionPattern, calculationTagAnchors.Choose());
        }

        private static IEnumerable<ITableDataCellItem> GetVariableRowTableColumn(ITablesContainer document, ITableReference tableReference, string columnCode)
        {
            // Cells are matched on the display value of their column code, so all cells of the
            // table in the requested column are returned, one per row.
            return document.TableCells
                .GetCellsByTableId(tableReference.ReferenceId)
                .Where(c => CellCodeStringHelper.GetColumnCodeDisplayValue(c.CellCodes) == columnCode);
        }

        private void AssignCalculationToTagAnchor(IRatDocument document, ITagAnchor tagAnchor, string calculationId, string expressionPattern, IEnumerable<ITagAnchor> calculationTagAnchors)
        {
            // The adaptor data is replaced before the scale is updated, because the scale is
            // chosen by adaptor type.
            tagAnchor.Data.CopyAdaptorDataFrom(_calculationDataAdaptorDefaultDataObject);
            _dataObjectScalesService.UpdateDataObjectScaleByAdaptorType(tagAnchor.Data, tagAnchor);

            // Materialized once, because the ids feed both formatted expressions and the rule's
            // anchor list.
            var tagAnchorIds = calculationTagAnchors.Select(ta => ta.Id).ToReadOnly();
            var customValidationRule = CreateCustomValidationRule(document, calculationId, expressionPattern, tagAnchorIds);

            // The anchor and the table cell that references it are only marked as updated here;
            // they are persisted later by SaveChangesInRepositories.
            tagAnchor.Data.Configuration["Calculation"] = _customValidationRuleFactory.ToXml(customValidationRule).ToString();
            document.TagAnchors.Update(tagAnchor);
            document.TableCells.Update(document.TableCells.GetCellByAnchorRef(tagAnchor.Id));
        }

        private ICustomValidationRuleViewModel CreateCustomValidationRule(IRatDocument document, string calculationId, string expressionPattern, IReadOnlyCollection<string> tagAnchorIds)
        {
            var customValidationRule = _customValidationRuleFactory.Create();

            customValidationRule.Name = calculationId;
            // Both expressions come from the same pattern, where placeholder {n} receives the n-th
            // variable: its full name for RuleExpression and its anchor id for
            // InvariantExpression. For instance, the pattern "{0} + {1}" with anchor ids x and y
            // gives the invariant "x + y". A pattern with more placeholders than variables makes
            // string.Format throw a FormatException.
            customValidationRule.RuleExpression = string.Format(expressionPattern, GetCellCodes(document, tagAnchorIds).ToArray());
            customValidationRule.InvariantExpression = string.Format(expressionPattern, tagAnchorIds.ToArray());

            customValidationRule.AnchorIds.AddRange(tagAnchorIds);

            return customValidationRule;
        }

        private IEnumerable<string> GetCellCodes(IRatDocument document, IEnumerable<string> tagAnchorIds)
        {
            // Keeps the input order so that each name lines up with the placeholder used for its
            // anchor id.
            return tagAnchorIds.Select(tai => _tagAnchorNamingService.GetTagAnchorFullName(tai, document));
        }

        private static void SaveChangesInRepositories(IRatDocument document)
        {
            // Saves the two repositories that AssignCalculationToTagAnchor marks as updated.
            document.TagAnchors.SaveChanges();
            document.TableCells.SaveChanges();
        }
    }
}
