using System;
using System.Collections.Generic;
using System.Linq;

using MoreLinq;

using Common.DevExpressExtensions;
using Common.Extensions;

using Data;
using Data.Enums;

using Services.Contracts.CurrentDocument;
using Services.Contracts.Validation;

using Tagging.Contracts.TaxonomyExtension;

using TaxonomyData;

using DevExpress.XtraRichEdit.API.Native;

using SuccincT.Options;

namespace GalveRia.Commands.Tagging
{
    /// <summary>
    /// Supports automatic tagging of table rows in the rich-text editor. It reads the non-empty
    /// selections and takes the table's column count from the first selected cell. It maps each
    /// selection's trimmed text to exactly one taxonomy node whose tag data type is Text. Lookup
    /// searches the selected section and then the mapped core sections when taxonomy extension is
    /// supported, and otherwise falls back to non-mapped nodes. SelectTableRow stores the chosen
    /// node in SelectedNode and replaces the selection with the row.
    /// </summary>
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
        /// Holds the node last passed to SelectTableRow; callers can also set it directly through
        /// the interface.
        /// </summary>
        public TaxonomyNode SelectedNode { get; set; }

        /// <summary>
        /// True only when every non-empty selection starts in a cell whose index equals the
        /// description column index. Returns false with no document, no non-empty selection, or a
        /// first selection outside a table.
        /// </summary>
        public bool IsOnlyDescriptionColumnSelected()
        {
            var document = _newCurrentDocumentEditorService.CurrentDocumentEditor.Document;
            if (document == null)
            {
                return false;
            }

            var selectionRanges = GetSelectionRanges();
            if (!selectionRanges.Any())
            {
                return false;
            }

            // This check also guards GetDescriptionWithNoteColumnIndices below, which reads Value
            // on the column count without checking it.
            if (!GetTableColumnCount(selectionRanges).HasValue)
            {
                return false;
            }

            var (descriptionColumnIndex, _) = GetDescriptionWithNoteColumnIndices(selectionRanges);

            // Cell lookup runs against the current sub-document, not the main document.
            return document.GetFromCurrentSubDocument(sd => selectionRanges.All(sr =>
            {
                var tableCell = sd.Tables.GetTableCell(sr.Start);

                return tableCell != null && tableCell.Index == descriptionColumnIndex;
            }));
        }

        public IReadOnlyCollection<DocumentRange> GetSelectionRanges()
        {
            // Zero-length selections (a bare caret) are dropped, so a caret alone yields an empty
            // list.
            return _newCurrentDocumentEditorService.CurrentDocumentEditor.Document.Selections.Where(r => r.Length > 0).ToList();
        }

        public (int DescriptionColumnIndex, int NoteColumnIndex) GetDescriptionWithNoteColumnIndices(
            IReadOnlyCollection<DocumentRange> selectionRanges)
        {
            // Precondition: the first range must start inside a table, or Value is read on an
            // empty Option.
            return _currentDocumentService.CurrentDocument.TableSettings.GetDescriptionWithNoteColumnIndices(true, GetTableColumnCount(selectionRanges).Value);
        }

        /// <summary>
        /// Ranges whose text has no unique match, or whose matched node's data type is not Text,
        /// are left out of the result, not mapped to null.
        /// </summary>
        public IDictionary<DocumentRange, TaxonomyNode> GetTaxonomyNodesByRange(ApplicationTaxonomy taxonomy, IEnumerable<DocumentRange> selectionRanges)
        {
            var document = _newCurrentDocumentEditorService.CurrentDocumentEditor.Document;
            var matchedNodes = new Dictionary<DocumentRange, TaxonomyNode>();
            foreach (var selectionRange in selectionRanges)
            {
                var possibleLabel = GetText(document, selectionRange.Start, selectionRange.End).Trim();
                if (TryFindSingleTaxonomyNodeByLabel(taxonomy, possibleLabel).Match(out var taxonomyNode)
                    && _validationService.GetTagDataType(taxonomyNode.Type, taxonomy) == DataType.Text)
                {
                    matchedNodes.Add(selectionRange, taxonomyNode);
                }
            }

            return matchedNodes;
        }

        public void SelectTableRow(TaxonomyNode taxonomyNode, DocumentRange selectionRange)
        {
            SelectedNode = taxonomyNode;
            var document = _newCurrentDocumentEditorService.CurrentDocumentEditor.Document;
            // Precondition: selectionRange.Start must lie inside a table cell, or tableCell is
            // null.
            var tableCell = document.Tables.GetTableCell(selectionRange.Start);
            // The range runs from the start of the given cell to the end of the row's last cell,
            // so cells left of it are not included. Example: a cell starting at 120 and a last
            // cell ending at 185 give a range of length 65.
            var rowRange = document.CreateRange(tableCell.Range.Start, tableCell.Row.LastCell.Range.End.ToInt() - tableCell.Range.Start.ToInt());
            document.Selections.Clear();
            document.Selections.Add(rowRange);
        }

        private static SuccincT.Options.Option<int> GetTableColumnCount(IReadOnlyCollection<DocumentRange> selectionRanges)
        {
            // Only the first selection decides the count; First throws on an empty collection.
            var position = selectionRanges.First().Start;
            return position.GetFromSubDocument(sd =>
            {
                // The count comes from the table's first row, even when the selected cell is in a
                // later row.
                var columnCount = sd.Tables.GetTableCell(position)?.Table.FirstRow.Cells.Count;
                return columnCount.HasValue ? columnCount.Value : Option<int>.None();
            });
        }

        private static string GetText(Document document, DocumentPosition start, DocumentPosition end)
        {
            return document.GetText(document.CreateRange(start.ToInt(), end.ToInt() - start.ToInt()));
        }

        /// <summary>
        /// Returns the first unique match in this order: selected section, mapped core sections,
        /// then non-mapped nodes.
        /// </summary>
        public Option<TaxonomyNode> TryFindSingleTaxonomyNodeByLabel(ApplicationTaxonomy taxonomy, string possibleLabel)
        {
            if (taxonomy.IsTaxonomyExtensionSupported)
            {
                var selectedSectionNodes = _currentlyTaggingStateService.SelectedSection.GetAllChildNodesIncludingRoot().ToReadOnly();
                if (TryFindSingleNodeByLabel(selectedSectionNodes, possibleLabel).Match(out var taxonomyNode))
                {
                    return taxonomyNode;
                }

                if (TryFindNodeByLabelInMappedSections(taxonomy, possibleLabel).Match(out taxonomyNode))
                {
                    return taxonomyNode;
                }
            }

            // Non-mapped nodes are searched whether or not extension is supported; they are the
            // last fallback.
            if (TryFindSingleNodeByLabel(taxonomy.GetNonMappedTaxonomyNodes(), possibleLabel).Match(out var nonMappedTaxonomyNode))
            {
                return nonMappedTaxonomyNode;
            }

            return Option<TaxonomyNode>.None();
        }

        /// <summary>
        /// Tries exact, then starts-with, then ends-with matching. A stage with several distinct
        /// names falls through to the next. Example: for "Revenue" with nodes "Total revenue" and
        /// "Revenue net", no exact match exists, so starts-with yields "Revenue net".
        /// </summary>
        private Option<TaxonomyNode> TryFindSingleNodeByLabel(IReadOnlyCollection<TaxonomyNode> nodes, string possibleLabel)
        {
            if (TryFindSingleNodeByCriteria(nodes, (s, c) => s.Equals(possibleLabel, c)).Match(out var singleTaxonomyNode))
            {
                return singleTaxonomyNode;
            }

            if (TryFindSingleNodeByCriteria(nodes, (s, c) => s.StartsWith(possibleLabel, c)).Match(out singleTaxonomyNode))
            {
                return singleTaxonomyNode;
            }

            if (TryFindSingleNodeByCriteria(nodes, (s, c) => s.EndsWith(possibleLabel, c)).Match(out singleTaxonomyNode))
            {
                return singleTaxonomyNode;
            }

            return Option<TaxonomyNode>.None();
        }

        private static Option<TaxonomyNode> TryFindSingleNodeByCriteria(IReadOnlyCollection<TaxonomyNode> nodes, Func<string, StringComparison, bool> criteria)
        {
            // Comparison is case-insensitive with the invariant culture. DistinctBy on Name makes
            // several nodes sharing a name count as one, so TrySingle gives a value only when one
            // distinct name remains.
            return nodes.Where(n => criteria.Invoke(n.DisplayLabel,
                StringComparison.InvariantCultureIgnoreCase)).DistinctBy(tn => tn.Name).TrySingle();
        }

        private Option<TaxonomyNode> TryFindNodeByLabelInMappedSections(ApplicationTaxonomy taxonomy,
            string possibleLabel)
        {
            // Sections are tried in the order FindCoreSectionCodesSortedForAutoTagging returns.
            // The first section with a unique match wins, even if a later section would also
            // match.
            var sectionsNodes = taxonomy.ExtensionTaxonomy.FindCoreSectionCodesSortedForAutoTagging(_currentlyTaggingStateService.SelectedSectionCode)
                .Select(c => taxonomy.GetSectionNodeByCode(c));
            foreach (var sectionsNode in sectionsNodes)
            {
                if (TryFindSingleNodeByLabel(sectionsNode.GetAllChildNodesIncludingRoot().ToReadOnly(), possibleLabel).Match(out var taxonomyNode))
                {
                    return taxonomyNode;
                }
            }

            return Option<TaxonomyNode>.None();
        }
    }
}
