/*
 * Exposes the settable taxonomies folder, the configuration folder and an optional module folder,
 * and lists taxonomy paths.
 */
using System.Collections.Generic;
using Common.Constants;
using SuccincT.Options;

namespace Services.Serialization.Contracts
{
    public interface IConfigurationFolderLocator
    {
        string TaxonomiesFolderPath { get; set; }
        string ConfigurationFolderPath { get; }
        Option<string> ModuleFolderPath { get; set; }
        IReadOnlyCollection<string> GetTaxonomyPaths();
    }
}
