/*
 * Declares renaming tag prefixes in a document for a taxonomy, from the old prefix to the new one;
 * the document and both prefixes must not be null.
 */
namespace Tagging.Contracts.TaxonomyExtension
{
    using Data;
    using JetBrains.Annotations;

    public interface IExtensionTagNameUpdateService
    {
        void UpdateTagsPrefixes(
            [NotNull] IRatDocument document,
            Data.ApplicationTaxonomy taxonomy,
            [NotNull] string oldPrefix,
            [NotNull] string newPrefix);
    }
}
