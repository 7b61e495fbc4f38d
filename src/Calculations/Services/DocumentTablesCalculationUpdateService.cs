/*
 * Keeps the automatic total and subtotal calculations on a document's tables in step with its
 * author settings and its list of excluded table rules. The settings-only overload either adds
 * calculations to every table or removes them from every table. The exclusion-list overload
 * compares the old list with the current one: it removes calculations for newly excluded rules,
 * re-adds those for rules no longer excluded, then resolves circular references among the re-added
 * tables. Both overloads act only on DPM documents and end by raising
 * SelectedTableCellsUpdatedEvent. Per-table work goes through a delegate, so removing and adding
 * share one grouping and saving routine.
 */
using Calculations.Contracts;
using Calculations.Models;
using Calculations.Repositories;
using Common;
using Common.Events;
using Common.Extensions;
using Common.Helpers;
using Data;
using Data.Interfaces;
using EnsureThat;
using Services.Contracts.CalculationAdaptor;
using Services.Contracts.Events;
using SuccincT.Functional;
using System;
using System.Collections.Generic;
using System.Linq;
using Validation.Contracts;

namespace Calculations.Services
{
    internal sealed class DocumentTablesCalculationUpdateService : IDocumentTablesCalculationUpdateService
    {
        private readonly ICalculationsRepository _calculationsRepository;
        /// <summary>
        /// Builds a resolver from raw excluded-rule strings. A new resolver is created on each
        /// ToRuleIds call.
        /// </summary>
        private readonly System.Func<IEnumerable<string>, IExcludedRuleResolver> _excludedRuleResolverFactory;
        private readonly ITableCalculationAddingService _tableCalculationAddingService;
        private readonly ITableDataAdaptorResolutionService _tableDataAdaptorResolutionService;
        private readonly ITableCalculationRemovalService _tableCalculationRemovalService;
        private readonly ICircularReferenceResolutionService _circularReferenceResolutionService;
        /// <summary>
        /// Shared signature of RemoveCalculations and AddCalculations, so UpdateCalculations can
        /// run either one on each matching table reference.
        /// </summary>
        private delegate void UpdateTableCalculations(IRatDocument document, ITableReference tableReference, IEnumerable<Calculation> calculations, bool isPartOfBatchUpdatesOfTagAnchors);

        public DocumentTablesCalculationUpdateService(ICalculationsRepository calculationsRepository, System.Func<IEnumerable<string>, IExcludedRuleResolver> excludedRuleResolverFactory,
            ITableCalculationAddingService tableCalculationAddingService, ITableDataAdaptorResolutionService tableDataAdaptorResolutionService, ITableCalculationRemovalService tableCalculationRemovalService,
            ICircularReferenceResolutionService circularReferenceResolutionService)
        {
            // Each dependency is checked before any field is assigned, so construction fails on
            // the first null argument.
            Ensure.That(calculationsRepository, "calculationsRepository").IsNotNull();
            Ensure.That(excludedRuleResolverFactory, "excludedRuleResolverFactory").IsNotNull();
            Ensure.That(tableCalculationAddingService, "tableCalculationAddingService").IsNotNull();
            Ensure.That(tableDataAdaptorResolutionService, "tableDataAdaptorResolutionService").IsNotNull();
            Ensure.That(tableCalculationRemovalService, "tableCalculationRemovalService").IsNotNull();
            Ensure.That(circularReferenceResolutionService, "circularReferenceResolutionService").IsNotNull();
            _calculationsRepository = calculationsRepository;
            _excludedRuleResolverFactory = excludedRuleResolverFactory;
            _tableCalculationAddingService = tableCalculationAddingService;
            _tableDataAdaptorResolutionService = tableDataAdaptorResolutionService;
            _tableCalculationRemovalService = tableCalculationRemovalService;
            _circularReferenceResolutionService = circularReferenceResolutionService;
        }

        public void ProcessTables(IRatDocument document)
        {
            // Non-DPM documents return before any change, so no event is raised for them.
            if (!document.IsDPMDocument)
            {
                return;
            }
            if (document.AuthorSettings.ShouldAutomateTemplateTotalsAndSubtotals)
            {
                _tableCalculationAddingService.AddCalculationsToAllTables(document);
            }
            else //else remove all calculations
            {
                _tableCalculationRemovalService.RemoveCalculationsFromAllTables(document);
            }
            // Raised after either branch, whichever way the setting points.
            DomainEvents.Raise(new SelectedTableCellsUpdatedEvent());
        }

        public void ProcessTables(string oldTableRulesExclusionList, IRatDocument document)
        {
            // With automation off, the exclusion diff is not applied at all and no event is
            // raised.
            if (!document.IsDPMDocument || !document.AuthorSettings.ShouldAutomateTemplateTotalsAndSubtotals)
            {
                return;
            }
            var oldExcludedRules = ValueListHelper.Split(oldTableRulesExclusionList).ToList();
            var currentExcludedRules = ValueListHelper.Split(document.TableRulesExclusionList).ToList();
            // The comparison ignores case. For example, old ["r1","R2"] and current
            // ["R1","r2","r3"] give additional ["r3"] and leave excludedRulesNoLonger empty.
            var additionalExcludedRules = currentExcludedRules.Except(oldExcludedRules, StringComparer.OrdinalIgnoreCase).ToList();
            if (additionalExcludedRules.Any())
            {
                // Removal runs before adding. Rule strings are turned into known calculation ids,
                // and those ids into calculations, by the repository.
                UpdateCalculations(document, RemoveCalculations,
                        additionalExcludedRules
                            .Into(ToRuleIds)
                            .Into(_calculationsRepository.FindCalculations));
            }

            var excludedRulesNoLonger = oldExcludedRules.Except(currentExcludedRules, StringComparer.OrdinalIgnoreCase).ToList();
            if (excludedRulesNoLonger.Any())
            {
                var updatedTableReferences = UpdateCalculations(document, AddCalculations,
                            excludedRulesNoLonger
                            .Into(ToRuleIds)
                            .Into(_calculationsRepository.FindCalculations));
                // Only the adding branch checks for circular references, and only across the table
                // references this update touched.
                _circularReferenceResolutionService.ReplaceCircularCalculationsWithDefaultDataAdaptor(document, updatedTableReferences);
            }
            DomainEvents.Raise(new SelectedTableCellsUpdatedEvent());
        }

        private IReadOnlyCollection<string> ToRuleIds(IEnumerable<string> rawRuleIds)
        {
            // Every calculation id known to the repository is tested against the resolver. The
            // result is the subset it reports as excluded, which may be empty.
            var excludedRuleResolver = _excludedRuleResolverFactory.Invoke(rawRuleIds);
            return _calculationsRepository.CalculationIds.Where(ci => excludedRuleResolver.IsExcludedRule(ci))
                        .ToReadOnly();
        }

        private static IReadOnlyCollection<ITableReference> UpdateCalculations(IRatDocument document, UpdateTableCalculations updateTableCalculations, IEnumerable<Calculation> calculations)
        {
            var updatedTableReferences = new HashSet<ITableReference>();
            // Calculations are grouped by the table code of their result cell. Each group is
            // applied to every table reference with that code, because one code can match several
            // references in the document.
            foreach(var calculationsByTableCode in calculations.GroupBy(c => c.ResultVariable.CellAddress.TableCode))
            { 
                var tableReferences = document.TableReferences.FindByTableCode(calculationsByTableCode.Key);
                foreach(var tableReference in tableReferences)
                {
                    // Passes true so the adding and removal services treat each change as part of
                    // a batch of tag anchor updates. Those changes are committed once, after the
                    // loops.
                    updateTableCalculations(document, tableReference, calculationsByTableCode, true);
                }
                // The HashSet keeps each reference once, even if several groups or calls return
                // the same reference.
                updatedTableReferences.AddRange(tableReferences);
            }
            // Tag anchors are saved, then table cells, once for the whole batch rather than per
            // calculation.
            document.TagAnchors.SaveChanges();
            document.TableCells.SaveChanges();
            return updatedTableReferences.ToReadOnly();
        }

        private void RemoveCalculations(IRatDocument document, ITableReference tableReference, IEnumerable<Calculation> calculations, bool isPartOfBatchUpdatesOfTagAnchors)
        {
            // The table data adaptor is resolved once per table reference and reused for each
            // calculation removed from it.
            var tableAdaptor = _tableDataAdaptorResolutionService.GetTableDataAdaptor(document, tableReference);
            foreach (var calculation in calculations)
            {
                _tableCalculationRemovalService.RemoveCalculation(document, tableReference, tableAdaptor, calculation, isPartOfBatchUpdatesOfTagAnchors);
            }
        }

        private void AddCalculations(IRatDocument document, ITableReference tableReference, IEnumerable<Calculation> calculations, bool isPartOfBatchUpdatesOfTagAnchors)
        {
            foreach (var calculation in calculations)
            {
                // Adding needs no table adaptor; the adding service takes the table reference
                // directly.
                _tableCalculationAddingService.AddCalculation(document, tableReference, calculation, isPartOfBatchUpdatesOfTagAnchors);
            }
        }
    }
}
