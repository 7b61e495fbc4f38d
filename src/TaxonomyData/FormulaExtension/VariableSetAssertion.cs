/*
 * Variable set subtype with no added members, serving as the base of ValueAssertion and
 * ExistanceAssertion.
 */
namespace TaxonomyData.FormulaExtension
{
    class VariableSetAssertion : VariableSet
    {
    }
}
