/*
 * Filter naming a concept through a QNameModel.
 */
namespace TaxonomyData.FormulaExtension.Filters
{
    class ConceptNameFilter : Filter
    {
        public QNameModel Concept { get; set; }
    }
}
