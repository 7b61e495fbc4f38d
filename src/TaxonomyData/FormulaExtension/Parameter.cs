/*
 * Resource declaring a parameter: a QName name, a select expression, an optional required flag
 * that stays null until set, and an As type QName.
 */
namespace TaxonomyData.FormulaExtension
{
    class Parameter : Resource
    {
        public QName Name { get; set; }
        public Expression Select { get; set; }
        public bool? Required { get; set; }
        public QName As { get; set; }
    }
}
