/*
 * Lists four taxonomy kinds; FixedFormatEba, as zero, is the default.
 */
namespace TaxonomyData
{
    public enum TaxonomyType
    {
        FixedFormatEba,
        FixedFormatEiopa,
        FreeFormat,
        Poland
    }
}
