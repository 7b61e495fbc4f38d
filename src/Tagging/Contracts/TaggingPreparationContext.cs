/*
 * Carries the inputs for tagging preparation. These are the selected node and its type, the
 * taxonomy, the tagging operation, the data type, and the current and previous period categories.
 */
using Data;
using Data.Enums;
using TaxonomyData;

namespace Tagging.Contracts
{
    public class TaggingPreparationContext
    {
        public string SelectedNodeType { get; set; }

        public TaxonomyNodeBase SelectedNode { get; set; }

        public ApplicationTaxonomy Taxonomy { get; set; }

        public TaggingOperation TaggingOperation { get; set; }

        public DataType DataType { get; set; }

        public string PeriodCategoryCurrentPeriod { get; set; }

        public string PeriodCategoryPreviousPeriod { get; set; }
    }
}
