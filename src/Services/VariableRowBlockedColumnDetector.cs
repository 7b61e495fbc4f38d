/*
 * Finds which table columns are blocked: for each column it gathers the X-axis header constraints,
 * takes the first concept constraint (Z-axis constraints as backup), maps the concept name to a
 * taxonomy node, and asks the hypercube service for that node's hypercubes under the layout's
 * role. A column is blocked when no node is found or no hypercube is returned. Each column is
 * checked independently, through the chain of private helpers.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Data;
using Data.Interfaces;
using EnsureThat;
using Services.Contracts;
using SuccincT.Options;
using TaxonomyData;

namespace Services
{
    internal sealed class VariableRowBlockedColumnDetector : IVariableRowBlockedColumnDetector
    {
        private const string ConceptType = "concept";
        private readonly ITaxonomyHypercubesService _taxonomyHypercubesService;

        public VariableRowBlockedColumnDetector(ITaxonomyHypercubesService taxonomyHypercubesService)
        {
            Ensure.That(taxonomyHypercubesService, nameof(taxonomyHypercubesService)).IsNotNull();

            _taxonomyHypercubesService = taxonomyHypercubesService;
        }

        public IEnumerable<int> GetBlockedColumnIndices(ApplicationTaxonomy taxonomy, ITableLayoutDefinition tableLayoutDefinition)
        {
            // Lazy: the hypercube service is queried again on each enumeration. Columns 5 with
            // ColumnOffset 1 checks indices 0 to 3; an offset above Columns makes Range throw
            // ArgumentOutOfRangeException.
            return Enumerable.Range(0, tableLayoutDefinition.Columns - tableLayoutDefinition.ColumnOffset).Where(ci => IsBlockedColumn(taxonomy, tableLayoutDefinition, ci));
        }

        private bool IsBlockedColumn(ApplicationTaxonomy taxonomy, ITableLayoutDefinition tableLayoutDefinition, int columnIndex)
        {
            // A missing node takes the second argument, so unknown concepts count as blocked; no
            // typed domain items are supplied to the hypercube query.
            return TryGetTaxonomyNode(GetColumnConstraints(tableLayoutDefinition, columnIndex), tableLayoutDefinition, taxonomy)
                .MatchResult(tn => !_taxonomyHypercubesService
                    .GetHypercubesForNode(taxonomy, tn.Id, Enumerable.Empty<ITypedDomainItem>(), tableLayoutDefinition.HypercubeRole).Any(), true);
        }

        private static IEnumerable<TableAxisConstraintBase> GetColumnConstraints(ITableLayoutDefinition tableLayoutDefinition, int columnIndex)
        {
            var columnConstraints = new List<TableAxisConstraintBase>();

            // Headers with no cell at this column index are skipped, so the column's constraints
            // come only from the headers that cover it.
            foreach (var header in tableLayoutDefinition.XAxis)
            {
                var headerCell = TableLayoutProcessor.GetHeaderCell(columnIndex, header, true);
                if (headerCell == null)
                {
                    continue;
                }

                TableLayoutProcessor.AddConstraints(columnConstraints, headerCell.Constraints);
            }

            return columnConstraints;
        }

        private static Option<TaxonomyNode> TryGetTaxonomyNode(IEnumerable<TableAxisConstraintBase> constraints, ITableLayoutDefinition tableLayoutDefinition, ApplicationTaxonomy taxonomy)
        {
            var conceptConstraint = GetConceptConstraint(constraints, tableLayoutDefinition);
            return taxonomy.TryGetFirstTaxonomyNodeByElementName(conceptConstraint.Value).ToOption();
        }

        private static TableAxisConstraint GetConceptConstraint(IEnumerable<TableAxisConstraintBase> constraints, ITableLayoutDefinition tableLayoutDefinition)
        {
            // Union keeps the column's constraints first, so First prefers the column's own
            // concept over a Z-axis one. With no concept constraint in either, First throws
            // InvalidOperationException, surfacing while the blocked indices are enumerated.
            return constraints.Union(GetTableZAxisConstraints(tableLayoutDefinition)).OfType<TableAxisConstraint>().First(c => c.Type == ConceptType);
        }

        private static IEnumerable<TableAxisConstraintBase> GetTableZAxisConstraints(ITableLayoutDefinition tableLayoutDefinition)
        {
            // Flattens every header cell of every Z-axis header, so all of them apply to each
            // column.
            return tableLayoutDefinition.ZAxis.SelectMany(hd => hd.HeaderCells).SelectMany(hc => hc.Constraints);
        }
    }
}
