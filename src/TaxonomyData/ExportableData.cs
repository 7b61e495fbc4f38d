/*
 * Names the data sets that can be exported: presentation, definition and types.
 */
namespace TaxonomyData
{
    public enum ExportableData
    {
        Presentation,
        Definition,
        Types
    }
}
