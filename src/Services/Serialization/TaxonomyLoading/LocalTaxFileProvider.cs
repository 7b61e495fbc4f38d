/*
 * Lists the ".taxp" files directly inside the configured taxonomies folder, using the base class's
 * folder check and case-insensitive extension filter.
 */
using JetBrains.Annotations;
using Services.Serialization.Contracts;

namespace Services.Serialization.TaxonomyLoading
{
    [UsedImplicitly]
    internal sealed class LocalTaxFileProvider : FileProviderBase, ILocalTaxFileProvider
    {
        public LocalTaxFileProvider(IConfigurationFolderLocator configurationFolderLocator)
            : base(configurationFolderLocator)
        {
        }

        protected override string FileExtension => ".taxp";

        protected override string Folder => TaxonomiesFolderPath;
    }
}
