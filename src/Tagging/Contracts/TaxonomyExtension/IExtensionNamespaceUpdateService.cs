/*
 * Declares updating section ids in a document for a taxonomy when the namespace changes from the
 * old value to the new one.
 */
namespace Tagging.Contracts.TaxonomyExtension
{
    using Data;
    using JetBrains.Annotations;

    public interface IExtensionNamespaceUpdateService
    {
        void UpdateSectionIds(
            [NotNull] IRatDocument document,
            Data.ApplicationTaxonomy taxonomy,
            [NotNull] string oldNamespace,
            [NotNull] string newNamespace);
    }
}
