using System.Collections.Generic;
using System.Linq;
using EnsureThat;
using Common.Extensions;
using Services.Serialization.Contracts.TaxonomyLoading;
using SuccincT.Options;

namespace Services.Serialization.TaxonomyLoading
{
    /// <summary>
    /// <see cref="LatestVersionTaxFileProvider"/> selects taxonomy <see cref="F:System.IO.Directory.GetFiles"/> 
    /// paths to be loaded. It operates on <see cref="LocalTaxFileProvider"/> and <see cref="UserTaxFileProvider"/> 
    /// paths. For each, it reads metadata and groups taxonomies by Id. Each group is sorted in a descending 
    /// order by taxonomy version, parsing version and the first taxonomy is selected. This is a way of
    /// substitution of older taxonomy configurations with the most recent ones for the same Id.
    /// </summary>
    internal sealed class LatestVersionTaxFileProvider : ILatestVersionTaxFileProvider
    {
        private readonly ITaxonomyMetadataReader _taxonomyMetadataReader;
        private readonly IReadOnlyCollection<IFileProvider> _taxProviders;

        public LatestVersionTaxFileProvider(
            ITaxonomyMetadataReader taxonomyMetadataReader,
            ILocalTaxFileProvider localTaxFileProvider,
            IUserTaxFileProvider userTaxFileProvider)
        {
            Ensure.That(taxonomyMetadataReader, nameof(taxonomyMetadataReader)).IsNotNull();
            Ensure.That(localTaxFileProvider, nameof(localTaxFileProvider)).IsNotNull();
            Ensure.That(userTaxFileProvider, nameof(userTaxFileProvider)).IsNotNull();

            _taxonomyMetadataReader = taxonomyMetadataReader;
            // The local provider is listed first, so its paths come first in GetPaths.
            _taxProviders = new IFileProvider[] { localTaxFileProvider, userTaxFileProvider };
        }

        /// <summary>
        /// Files whose metadata cannot be read are dropped by Choose. Within one Id the highest
        /// TaxonomyVersion wins, and ParsingVersion breaks ties; for example, versions (2,1), (2,3)
        /// and (1,9) give the (2,3) file. If both version keys tie, the order of local before user
        /// files decides.
        /// </summary>
        public IReadOnlyCollection<string> GetPaths()
        {
            return
                _taxProviders.SelectMany(p => p.GetPaths())
                             .Select(_taxonomyMetadataReader.TryRead)
                             .Choose()
                             .GroupBy(tm => tm.Id)
                             .Select(g => g.OrderByDescending(tm => tm.TaxonomyVersion)
                                           .ThenByDescending(tm => tm.ParsingVersion)
                                           .First().Path)
                             .ToReadOnly();
        }
    }
}
