/*
 * File name and XML element names for the taxonomy metadata file: a root element named Taxonomy
 * plus Id, TaxonomyVersion and ParsingVersion elements.
 */
namespace Common.Constants
{
    public static class TaxonomyMetadataFileConstants
    {
        public const string TaxonomyMetadataFileName = "TaxonomyMetadata.xml";
        public const string RootElementName = "Taxonomy";
        public const string IdElementName = "Id";
        public const string TaxonomyVersionElementName = "TaxonomyVersion";
        public const string ParsingVersionElementName = "ParsingVersion";
    }
}
