/*
 * Export format choice: Simple, Complex, or Complex with shortened labels; Simple is the zero
 * default.
 */
namespace TaxonomyData
{
    public enum ExportType
    {
        Simple, 
        Complex,
        ComplexUsingShortenedLabels
    }
}
