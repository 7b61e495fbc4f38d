/*
 * Writes the extended hypercubes as a taxonomy definition extension to a temporary archive file
 * path.
 */
using System.Collections.Generic;
using TaxonomyData;

namespace Services.Contracts.TaxonomyExtension
{
    public interface ITaxonomyDefinitionExtensionSavingService
    {
        void SaveTaxonomyDefinitionExtension(
            IReadOnlyCollection<HypercubeNode> extendedHypercubes,
            string tempArchiveFilePath);
    }
}
