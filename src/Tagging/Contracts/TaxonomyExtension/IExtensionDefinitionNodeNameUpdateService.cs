/*
 * Declares renaming definition node prefixes in a document for a taxonomy, from the old prefix to
 * the new one; the document and both prefixes must not be null.
 */
namespace Tagging.Contracts.TaxonomyExtension
{
    using Data;
    using JetBrains.Annotations;

    public interface IExtensionDefinitionNodeNameUpdateService
    {
        void UpdateDefinitionNodePrefixes(
            [NotNull] IRatDocument document,
            Data.ApplicationTaxonomy taxonomy,
            [NotNull] string oldPrefix,
            [NotNull] string newPrefix);
    }
}
