/*
 * Unit filter that names its single measure through a QName model.
 */
namespace TaxonomyData.FormulaExtension.Filters
{
    internal class SingleMeasureUnitFilter : Filter
    {
        public QNameModel Measure { get; set; }
    }
}
