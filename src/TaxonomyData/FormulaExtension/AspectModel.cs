/*
 * Aspect model choice, dimensional or non-dimensional; NotSet is the zero default.
 */
namespace TaxonomyData.FormulaExtension
{
    public enum AspectModel
    {
        NotSet,
        Dimensional,
        NonDimensional
    }
}
