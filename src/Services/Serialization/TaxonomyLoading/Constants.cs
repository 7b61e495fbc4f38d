/*
 * Supplies constants for taxonomy loading; the library path is the application data folder plus
 * Taxonomies.
 */
namespace Services.Serialization.TaxonomyLoading
{
	using System.IO;

	internal static class Constants
	{
		public const string TaxonomySetPassword = "<taxonomy-set-password>";

		public static readonly string TaxonomyLibraryPath = Path.Combine(Services.Contracts.Constants.AppDataApplicationFolder, "Taxonomies");
	}
}
