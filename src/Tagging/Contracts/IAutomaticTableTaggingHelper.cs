/*
 * Supports automatic table tagging on a DevExpress document. It checks and returns selected
 * description-column ranges, and builds tagging contexts from a taxonomy, the configured rows and
 * the selection ranges. It also selects a table row for a context and finds taxonomy nodes by
 * label or name. It works out the description and note column indices from a column count. The
 * node lookups return options instead of null.
 */
using Data;
using DevExpress.XtraRichEdit.API.Native;
using SuccincT.Options;
using System.Collections.Generic;
using TaxonomyData;

namespace Tagging.Contracts
{
    public interface IAutomaticTableTaggingHelper
    {
        AutoTagNodeContext AutoTagNodeContext { get; set; }

        bool IsDescriptionColumnSelected();

        IReadOnlyCollection<DocumentRange> GetDescriptionColumnSelectionRanges();

        IReadOnlyCollection<AutoTagNodeContext> GetAutoTagNodeContexts(
            ApplicationTaxonomy taxonomy,
            IReadOnlyCollection<AutoTagRowViewModel> configuredNodes,
            IEnumerable<DocumentRange> selectionRanges);

        void SelectTableRow(AutoTagNodeContext taxonomyNode, DocumentRange selectionRange);

        Option<TaxonomyNode> TryFindSingleTaxonomyNodeByLabel(ApplicationTaxonomy taxonomy, string label);

        Option<TaxonomyNode> TryFindTaxonomyNodeByName(ApplicationTaxonomy taxonomy, string name);

        (int descriptionColumnIndex, int noteColumnIndex) GetDescriptionWithNoteColumnIndices(int tableColumnCount);
    }
}
