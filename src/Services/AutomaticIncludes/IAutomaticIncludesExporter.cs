/*
 * Contract for adding a taxonomy's automatic includes into an export document.
 */
using Data;

namespace Services.AutomaticIncludes
{
    internal interface IAutomaticIncludesExporter
    {
        void InsertIncludes(ApplicationTaxonomy taxonomy, IRatDocument exportDocument);
    }
}
