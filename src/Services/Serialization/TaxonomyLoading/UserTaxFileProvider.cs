using JetBrains.Annotations;
using Services.Serialization.Contracts;

namespace Services.Serialization.TaxonomyLoading
{
    /// <summary>
    /// The taxonomies the user registered, kept in the taxonomy library under the application's
    /// data folder.
    /// </summary>
    [UsedImplicitly]
    internal sealed class UserTaxFileProvider : FileProviderBase, IUserTaxFileProvider
    {
        public UserTaxFileProvider(IConfigurationFolderLocator configurationFolderLocator)
            : base(configurationFolderLocator)
        {
        }

        protected override string FileExtension => ".taxp";

        protected override string Folder => Constants.TaxonomyLibraryPath;
    }
}
