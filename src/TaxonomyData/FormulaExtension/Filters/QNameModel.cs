/*
 * Abstract holder of a QName and a QName expression, used by the parent and single-measure
 * filters.
 */
namespace TaxonomyData.FormulaExtension.Filters
{
    internal abstract class QNameModel
    {
        public QName QName { get; set; }

        public Expression QNameExpression { get; set; }
    }
}
