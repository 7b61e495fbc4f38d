/*
 * Resource base for variables, adding no members.
 */
namespace TaxonomyData.FormulaExtension
{
    class Variable : Resource
    {
    }
}
