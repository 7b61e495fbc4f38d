/*
 * OCC aspect variant that adds nothing; its type alone sets it apart from the fragments and XPath
 * variants.
 */
namespace TaxonomyData.FormulaExtension.AspectTypes
{
    internal class OccEmptyAspect : OccAspect
    {
    }
}
