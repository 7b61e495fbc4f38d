/*
 * Resource subtype with no members beyond those of Resource.
 */
namespace TaxonomyData.FormulaExtension
{
    class CustomFunctionImplementation : Resource
    {
    }
}
