/*
 * AspectCoverDimension reuses QNameModel unchanged; AspectCoverFilter groups an aspect, a
 * dimension to include and one to exclude.
 */
namespace TaxonomyData.FormulaExtension.Filters
{
    class AspectCoverDimension : QNameModel
    {
    }

    class AspectCoverFilter
    {
        public AspectCoverAspect Aspect { get; set; }
        public AspectCoverDimension Dimension { get; set; }
        public AspectCoverDimension ExcludeDimension { get; set; }
    }
}
