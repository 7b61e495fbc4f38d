/*
 * Matches rows of a selected table in the rich-edit document to numeric taxonomy concepts and
 * selects table rows for tagging. Selection ranges are first narrowed to cells in the description
 * column, whose index comes from the current document's table settings and the first row's cell
 * count. Each remaining cell's trimmed text is then matched to a configured auto-tag row, or else
 * to a taxonomy display label. Taxonomy lookups search the selected section's subtree, then mapped
 * core sections, then non-mapped nodes; the first two scopes are used only when the taxonomy
 * supports extensions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.DevExpressExtensions;
using Common.Extensions;
using Data;
using Data.Enums;
using DevExpress.XtraRichEdit.API.Native;
using EnsureThat;
using MoreLinq;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Validation;
using Tagging.Contracts;
using Tagging.Contracts.TaxonomyExtension;
using SuccincT.Options;
using TaxonomyData;

namespace Tagging
{
    internal sealed class AutomaticTableTaggingHelper : IAutomaticTableTaggingHelper
    {
        private readonly IValidationService _validationService;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly ICurrentlyTaggingStateService _currentlyTaggingStateService;
        private readonly INewCurrentDocumentEditorService _newCurrentDocumentEditorService;

        public AutomaticTableTaggingHelper(
            IValidationService validationService,
            ICurrentDocumentService currentDocumentService,
            ICurrentlyTaggingStateService currentlyTaggingStateService,
            INewCurrentDocumentEditorService newCurrentDocumentEditorService)
        {
            _validationService = validationService;
            _currentDocumentService = currentDocumentService;
            _currentlyTaggingStateService = currentlyTaggingStateService;
            _newCurrentDocumentEditorService = newCurrentDocumentEditorService;
        }

        /// <summary>
        /// Assigned by SelectTableRow to the context of the row it selected.
        /// </summary>
        public AutoTagNodeContext AutoTagNodeContext { get; set; }

        public bool IsDescriptionColumnSelected()
        {
            // The null check short-circuits, so the range lookup never runs without an editor
            // document.
            return _newCurrentDocumentEditorService.CurrentDocumentEditor.Document != null && GetDescriptionColumnSelectionRanges()
                .IsNotEmpty();
        }

        public IReadOnlyCollection<DocumentRange> GetDescriptionColumnSelectionRanges()
        {
            DevExpress.XtraRichEdit.API.Native.Document document = _newCurrentDocumentEditorService.CurrentDocumentEditor.Document;
            // A bare caret has length zero, so only real selections are considered.
            var selectionRanges = document.Selections
                .Where(r => r.Length > 0)
                .ToList();

            int tableColumnCount;
            // An empty list comes back when nothing is selected or when the first selection does
            // not start inside a table.
            if (selectionRanges.IsEmpty() || !TryGetTableColumnCount(selectionRanges).Match(out tableColumnCount))
                return new List<DocumentRange>();

            (int descriptionColumnIndex, _) = GetDescriptionWithNoteColumnIndices(tableColumnCount);

            // A range is kept only when its start lies in a cell whose Index equals the
            // description column index. The column count behind that index comes from the first
            // range's table, so ranges in other tables are judged against that one table's layout.
            return document.GetFromCurrentSubDocument(sd => selectionRanges
                .Where(r =>
                {
                    TableCell cell = sd.Tables.GetTableCell(r.Start);
                    return cell != null && cell.Index == descriptionColumnIndex;
                })
                .ToReadOnly());
        }

        /// <summary>
        /// Each range yields at most one context, and ranges with no numeric match yield none. The
        /// result can therefore be shorter than the input.
        /// </summary>
        public IReadOnlyCollection<AutoTagNodeContext> GetAutoTagNodeContexts(
            ApplicationTaxonomy taxonomy,
            IReadOnlyCollection<AutoTagRowViewModel> configuredNodes,
            IEnumerable<DocumentRange> selectionRanges)
        {
            DevExpress.XtraRichEdit.API.Native.Document document = _newCurrentDocumentEditorService.CurrentDocumentEditor.Document;
            var nodeContexts = new List<AutoTagNodeContext>();
            foreach (var selectionRange in selectionRanges)
            {
                var cellText = document.GetText(selectionRange).Trim();
                // A configured row whose ReportLabel equals the trimmed cell text (ignoring case)
                // wins only if its TaxonomyNodeName resolves to a numeric node, and the context
                // then carries its ShouldReverseSign flag. If any of these steps fails, the cell
                // text is matched against display labels instead, and ShouldReverseSign keeps its
                // default. Example: a cell reading "Revenue " trims to "Revenue"; with no
                // configured row for it, a node labelled "Revenue" is tried first, then one whose
                // label starts with or ends with it.
                if (TryGetConfiguredNode(configuredNodes, cellText).Match(out AutoTagRowViewModel configuredNode) &&
                    TryFindSingleTaxonomyNode(taxonomy, TryFindSingleNodeByName, configuredNode.TaxonomyNodeName)
                        .Match(out TaxonomyNode configuredTaxonomyNode) && 
                    _validationService.GetTagDataType(configuredTaxonomyNode.Type, taxonomy) == DataType.Numeric)
                {
                    nodeContexts.Add(new AutoTagNodeContext
                    {
                        Range = selectionRange,
                        TaxonomyNode = configuredTaxonomyNode,
                        ShouldReverseSign = configuredNode.ShouldReverseSign
                    });
                }
                else if (TryFindSingleTaxonomyNode(taxonomy, TryFindSingleNodeByLabel, cellText).Match(
                        out TaxonomyNode taxonomyNode) && 
                         _validationService.GetTagDataType(taxonomyNode.Type, taxonomy) == DataType.Numeric)
                {
                    nodeContexts.Add(new AutoTagNodeContext
                    {
                        Range = selectionRange, 
                        TaxonomyNode = taxonomyNode
                    });
                }
            }

            return nodeContexts;
        }

        /// <summary>
        /// Expects selectionRange.Start to lie in a table cell. The new range runs from that cell's
        /// start to the end of the row's last cell, so starting from a middle cell leaves the
        /// earlier cells of the row out.
        /// </summary>
        public void SelectTableRow(AutoTagNodeContext nodeContext, DocumentRange selectionRange)
        {
            AutoTagNodeContext = nodeContext;
            DevExpress.XtraRichEdit.API.Native.Document document = _newCurrentDocumentEditorService.CurrentDocumentEditor.Document;
            TableCell tableCell = document.Tables.GetTableCell(selectionRange.Start);
            // Length is an offset difference. Example: the cell starts at 120 and the last cell
            // ends at 180, giving a 60-character range.
            DocumentRange tableRowDocumentRange = document.CreateRange(
                tableCell.Range.Start,
                tableCell.Row.LastCell.Range.End.ToInt() - tableCell.Range.Start.ToInt());

            // Existing selections are cleared first so that only this row remains selected.
            document.Selections.Clear();
            document.Selections.Add(tableRowDocumentRange);
        }

        public Option<TaxonomyNode> TryFindSingleTaxonomyNodeByLabel(ApplicationTaxonomy taxonomy, string label)
        {
            return TryFindSingleTaxonomyNode(taxonomy, TryFindSingleNodeByLabel, label);
        }

        /// <summary>
        /// Takes the first case-insensitive name match in the first scope that has one; names are
        /// not checked for uniqueness.
        /// </summary>
        public Option<TaxonomyNode> TryFindTaxonomyNodeByName(ApplicationTaxonomy taxonomy, string name)
        {
            return TryFindSingleTaxonomyNode(taxonomy, (c, s) => c.TryFirst(n => n.Name.Equals(s, StringComparison.InvariantCultureIgnoreCase)), name);
        }

        /// <summary>
        /// Only the description index is used within this class; the noteColumnIndex half of the
        /// pair is discarded here.
        /// </summary>
        public (int descriptionColumnIndex, int noteColumnIndex) GetDescriptionWithNoteColumnIndices(int tableColumnCount)
        {
            return _currentDocumentService.CurrentDocument.TableSettings.GetDescriptionWithNoteColumnIndices(
                true,
                tableColumnCount);

        }

        /// <summary>
        /// Reads the cell count of the first row of the table containing the first range's start,
        /// and returns None when that position is outside any table. Tables whose rows differ in
        /// cell count are therefore measured by their first row.
        /// </summary>
        private static Option<int> TryGetTableColumnCount(IReadOnlyCollection<DocumentRange> selectionRanges)
        {
            DocumentPosition position = selectionRanges.First().Start;
            return position.GetFromSubDocument(sd =>
            {
                int? columnCount = sd.Tables.GetTableCell(position)?.Table.FirstRow.Cells.Count;
                return columnCount.HasValue ? Option<int>.Some(columnCount.Value) : Option<int>.None();
            });
        }

        /// <summary>
        /// Scopes are tried in a fixed order, and the first scope where tryFind returns a node
        /// wins, even if a later scope would also match. When extensions are unsupported, the
        /// non-mapped nodes are the only scope searched.
        /// </summary>
        private Option<TaxonomyNode> TryFindSingleTaxonomyNode(
            ApplicationTaxonomy taxonomy,
            Func<IReadOnlyCollection<TaxonomyNode>, string, Option<TaxonomyNode>> tryFind,
            string stringToFind)
        {
            if (taxonomy.IsTaxonomyExtensionSupported)
            {
                // The currently selected section is searched first, with its root node included.
                var childNodes = _currentlyTaggingStateService.SelectedSection.GetAllChildNodesIncludingRoot().ToReadOnly();
                if (tryFind(childNodes, stringToFind).Match(out var optionNode))
                {
                    return optionNode;
                }

                if (TryFindNodeByLabelInMappedSections(taxonomy, tryFind, stringToFind).Match(out optionNode))
                {
                    return optionNode;
                }
            }
            
            return tryFind(taxonomy.GetNonMappedTaxonomyNodes(), stringToFind).Match(out var nonMappedNode) 
                ? nonMappedNode 
                : Option<TaxonomyNode>.None();
        }

        /// <summary>
        /// Compares the label as given, without trimming, so callers pass already-trimmed cell
        /// text.
        /// </summary>
        private static Option<AutoTagRowViewModel> TryGetConfiguredNode(IEnumerable<AutoTagRowViewModel> configuredNodes, string label)
        {
            return configuredNodes.TryFirst(cn => cn.ReportLabel
                .Equals(label, StringComparison.InvariantCultureIgnoreCase));
        }

        private static Option<TaxonomyNode> TryFindSingleNodeByName(IReadOnlyCollection<TaxonomyNode> nodes, string name)
        {
            return nodes.TryFirst(n => n.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Runs three passes of loosening strictness: the display label equals the text, then
        /// starts with it, then ends with it. A later pass runs only when the earlier one yields no
        /// node. Example: the text "Revenue" with labels "Revenue" and "Revenue, net" resolves in
        /// the first pass, even though both labels start with it.
        /// </summary>
        private static Option<TaxonomyNode> TryFindSingleNodeByLabel(IReadOnlyCollection<TaxonomyNode> nodes, string possibleLabel)
        {
            if (TryFindSingleNodeByCriteria(nodes, (s, c) => s.Equals(possibleLabel, c)).Match(out var node) ||
                TryFindSingleNodeByCriteria(nodes, (s, c) => s.StartsWith(possibleLabel, c)).Match(out node) ||
                TryFindSingleNodeByCriteria(nodes, (s, c) => s.EndsWith(possibleLabel, c)).Match(out node))
            {
                return node;
            }

            return Option<TaxonomyNode>.None();
        }

        /// <summary>
        /// DistinctBy keeps one node per Name, so repeated copies of the same concept count as a
        /// single candidate for TrySingle.
        /// </summary>
        private static Option<TaxonomyNode> TryFindSingleNodeByCriteria(IReadOnlyCollection<TaxonomyNode> nodes, Func<string, StringComparison, bool> criteria)
        {
            return nodes
                .Where(n => criteria(n.DisplayLabel, StringComparison.InvariantCultureIgnoreCase)).DistinctBy(tn => tn.Name)
                .TrySingle();
        }

        /// <summary>
        /// Core section codes arrive sorted for auto-tagging from the extension taxonomy, based on
        /// the selected section code. Each section's subtree, root included, is searched in that
        /// order and the first hit is returned. The Select chains are lazy, so subtrees are only
        /// built up to the section that matches.
        /// </summary>
        private Option<TaxonomyNode> TryFindNodeByLabelInMappedSections(
            ApplicationTaxonomy taxonomy,
            Func<IReadOnlyCollection<TaxonomyNode>, string, Option<TaxonomyNode>> tryFind,
            string stringToFind)
        {
            var sectionTaxonomyNodes = taxonomy
                .ExtensionTaxonomy
                .FindCoreSectionCodesSortedForAutoTagging(_currentlyTaggingStateService.SelectedSectionCode)
                .Select(taxonomy.GetSectionNodeByCode);

            var childNodes = sectionTaxonomyNodes.Select(n => n.GetAllChildNodesIncludingRoot().ToReadOnly());

            foreach (var sectionNodes in childNodes)
            {
                if (tryFind(sectionNodes, stringToFind).Match(out var optionNode))
                {
                    return optionNode;
                }
            }

            return Option<TaxonomyNode>.None();
        }
    }
}
