/*
 * Variable set subtype with no members of its own.
 */
namespace TaxonomyData.FormulaExtension
{
    class Tuple : VariableSet
    {
    }
}
