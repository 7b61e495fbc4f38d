/*
 * Resolves the ApplicationTaxonomy behind a document, lists all taxonomy identifiers it
 * references, and answers whether its taxonomy supports extension or contains automatic includes.
 */
using Data.Interfaces;
using SuccincT.Options;

namespace Services.Contracts
{
    using System.Collections.Generic;
    using global::Data;

    public interface IDocumentTaxonomyFinder
    {
        /// <summary>
        /// Returns a SuccincT Option, so a caller can handle the no-taxonomy case without a null
        /// check, unlike GetTaxonomy below.
        /// </summary>
        Option<ApplicationTaxonomy> TryGetTaxonomy(IRatDocument document);

        ApplicationTaxonomy GetTaxonomy(IRatDocument document);

        bool DoesTaxonomySupportExtension(IRatDocument document);

        bool DoesTaxonomyContainAutomaticIncludes(IRatDocument document);

        IReadOnlyCollection<ITaxonomyIdentifier> GetAllReferencedTaxonomyIdentifiers(IRatDocument document);
    }
}
