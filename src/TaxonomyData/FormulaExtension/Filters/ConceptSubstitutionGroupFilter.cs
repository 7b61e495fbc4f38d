/*
 * Filter matching a substitution group QNameModel, with a Strict flag.
 */
namespace TaxonomyData.FormulaExtension.Filters
{
    class ConceptSubstitutionGroupFilter : Filter
    {
        public QNameModel SubstitutionGroup { get; set; }
        public bool Strict { get; set; }
    }
}
