/*
 * Plain models for dimension filters: a dimension given as a QName or an expression, and a member
 * given as a QName or an expression, with string link and arc roles and an axis.
 */
namespace TaxonomyData.FormulaExtension.Filters
{
    class DimensionFilterDimensionModel
    {
        public QName QName { get; set; }
        public Expression QNameExpression { get; set; }
    }

    class DimensionFilterMemberModel
    {
        public QName VariableOrQName { get; set; }
        public Expression QNameExpression { get; set; }
        public string LinkRole { get; set; }
        public string ArcRole { get; set; }
        public DimensionFilterAxis Axes { get; set; }
    }
}
