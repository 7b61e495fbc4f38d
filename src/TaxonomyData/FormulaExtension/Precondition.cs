/*
 * Resource holding a single Test expression, null until set.
 */
namespace TaxonomyData.FormulaExtension
{
    class Precondition : Resource
    {
        public Expression Test { get; set; }
    }
}
