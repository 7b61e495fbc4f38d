/*
 * Builds one read-only list of taxonomy paths for loading from two injected providers: the dat
 * file provider's paths first, then the paths the latest-version tax file provider keeps, one per
 * taxonomy Id.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Services.Serialization.Contracts.TaxonomyLoading;

namespace Services.Serialization.TaxonomyLoading
{
    internal sealed class LatestVersionTaxonomyProvider : ILatestVersionTaxonomyProvider
    {
        private readonly IDatFileProvider _datFileProvider;
        private readonly ILatestVersionTaxFileProvider _latestVersionTaxFileProvider;

        public LatestVersionTaxonomyProvider(
            IDatFileProvider datFileProvider,
            ILatestVersionTaxFileProvider latestVersionTaxFileProvider)
        {
            _datFileProvider = datFileProvider;
            _latestVersionTaxFileProvider = latestVersionTaxFileProvider;
        }

        /// <summary>
        /// Concat keeps every path from both sources, so a path in both lists appears twice.
        /// </summary>
        public IReadOnlyCollection<string> GetPaths()
        {
            // Dat files are always included without version filtering and come before the tax
            // files chosen by latest version.
            return _datFileProvider.GetPaths().Concat(_latestVersionTaxFileProvider.GetPaths()).ToReadOnly();
        }
    }
}
