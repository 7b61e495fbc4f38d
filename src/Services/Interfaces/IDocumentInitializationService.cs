/*
 * Declares one step that loads the taxonomies a given document references.
 */
using Data;

namespace Services.Interfaces
{
    public interface IDocumentInitializationService
    {
        void LoadReferencedTaxonomies(IRatDocument currentDocument);
    }
}
