/*
 * Specialises the shared file provider base to find taxonomy files: it points the base at
 * TaxonomiesFolderPath and filters by the .dat extension.
 */
namespace Services.Serialization.TaxonomyLoading
{
	using Contracts;

	using SuccincT.Options;


	internal sealed class DatFileProvider : FileProviderBase, IDatFileProvider
	{
		public DatFileProvider(IConfigurationFolderLocator configurationFolderLocator)
			: base(configurationFolderLocator)
		{
		}

		protected override string Folder => TaxonomiesFolderPath;

		protected override string FileExtension => ".dat";
	}
}
