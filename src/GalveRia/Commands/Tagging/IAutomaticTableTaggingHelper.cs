/*
 * Contract for the automatic table-tagging helper. It covers selection inspection, description and
 * note column indices, label-to-taxonomy matching and whole-row selection. SelectedNode carries
 * the node chosen for the selected row.
 */
using System.Collections.Generic;

using Data;

using TaxonomyData;

using DevExpress.XtraRichEdit.API.Native;

namespace GalveRia.Commands.Tagging
{
    internal interface IAutomaticTableTaggingHelper
    {
        TaxonomyNode SelectedNode { get; set; }

        bool IsOnlyDescriptionColumnSelected();

        IReadOnlyCollection<DocumentRange> GetSelectionRanges();

        (int DescriptionColumnIndex, int NoteColumnIndex) GetDescriptionWithNoteColumnIndices(IReadOnlyCollection<DocumentRange> selectionRanges);

        IDictionary<DocumentRange, TaxonomyNode> GetTaxonomyNodesByRange(ApplicationTaxonomy taxonomy, IEnumerable<DocumentRange> selectionRanges);

        void SelectTableRow(TaxonomyNode taxonomyNode, DocumentRange selectionRange);

        /// <summary>
        /// Returns None when no search stage finds exactly one distinct node name for the label.
        /// </summary>
        SuccincT.Options.Option<TaxonomyNode> TryFindSingleTaxonomyNodeByLabel(ApplicationTaxonomy taxonomy, string possibleLabel);
    }
}
