/*
 * Contract for synchronizing the calculation hierarchy with a taxonomy's free-format presentation.
 */
namespace Calculations.Services {
    using Data;

    internal interface ICalculationHierarchySynchronizationService {
        void SynchronizeWithFreeFormatTaxonomyPresentation(ApplicationTaxonomy taxonomy);
    }
}
