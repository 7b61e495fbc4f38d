/*
 * Base for resources: Type always returns 'resource', and Label, Role, Title, Id and Lang are null
 * until set.
 */
namespace TaxonomyData.FormulaExtension
{
    public class Resource
    {
        public string Type => "resource";
        public string Label { get; set; }
        public string Role { get; set; }
        public string Title { get; set; }
        public string Id { get; set; }
        public string Lang { get; set; }
    }
}
