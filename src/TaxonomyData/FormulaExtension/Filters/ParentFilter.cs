/*
 * Parent filter that names the parent through a QName model, which holds a QName and a QName
 * expression.
 */
namespace TaxonomyData.FormulaExtension.Filters
{
    internal class ParentFilter : Filter
    {
        public QNameModel Parent { get; set; }
    }
}
