/*
 * Variable set assertion that adds one Test expression, null until set.
 */
namespace TaxonomyData.FormulaExtension
{
    class ExistanceAssertion : VariableSetAssertion
    {
        public Expression Test { get; set; }
    }
}
