/*
 * Hands the taxonomy parser the taxonomy paths that the configuration folder locator reports, as
 * they are, with no filtering or caching of its own.
 */
using System.Collections.Generic;
using EnsureThat;
using JetBrains.Annotations;
using Services.Serialization.Contracts;

namespace Services.Serialization.TaxonomyLoading
{
    /// <summary>
    /// For the taxonomy parser: every taxonomy folder the configuration folder locator lists.
    /// </summary>
    [UsedImplicitly]
    internal sealed class TaxonomyParserFileProvider : ILatestVersionTaxonomyProvider
    {
        private readonly IConfigurationFolderLocator _configurationFolderLocator;

        public TaxonomyParserFileProvider(IConfigurationFolderLocator configurationFolderLocator)
        {
            // A null locator fails here, at construction, rather than on the first GetPaths call.
            Ensure.That(configurationFolderLocator, nameof(configurationFolderLocator)).IsNotNull();

            _configurationFolderLocator = configurationFolderLocator;
        }

        public IReadOnlyCollection<string> GetPaths() => _configurationFolderLocator.GetTaxonomyPaths();
    }
}
