/*
 * Names the linkbase kinds: presentation, reference, label, definition and calculation.
 */
namespace TaxonomyData
{
    public enum LinkbaseType
    {
        Presentation,
        Reference,
        Label,
        Definition,
        Calculation
    }
}
