/*
 * Resource holding message text and a separator string.
 */
namespace TaxonomyData.FormulaExtension
{
    class Message : Resource
    {
        public string Separator { get; set; }
        public string Value { get; set; }
    }
}
