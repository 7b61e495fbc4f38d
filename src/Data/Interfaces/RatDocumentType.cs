/*
 * Distinguishes free-format from fixed-format documents and is the input to
 * IXbrlTagsRepository.OptimizeFor.
 */
namespace Data.Interfaces
{
    public enum RatDocumentType
    {
        FreeFormat,
        FixedFormat
    }
}
