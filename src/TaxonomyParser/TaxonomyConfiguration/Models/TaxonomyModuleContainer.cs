/*
 * Immutable bundle tying a module to its list item, output folder and taxonomy root path; the
 * constructor stores each value as given, with no null checks.
 */
namespace TaxonomyParser.TaxonomyConfiguration.Models
{
	public sealed class TaxonomyModuleContainer
	{
		public TaxonomyListItem TaxonomyListItem { get; }
		public TaxonomyModule TaxonomyModule { get; }
		public string OutputFolderPath { get; }
		public string TaxonomyRootPath { get; }

		public TaxonomyModuleContainer(TaxonomyListItem taxonomyListItem, TaxonomyModule taxonomyModule, string outputFolderPath, string taxonomyRootPath)
		{
			TaxonomyListItem = taxonomyListItem;
			TaxonomyModule = taxonomyModule;
			OutputFolderPath = outputFolderPath;
			TaxonomyRootPath = taxonomyRootPath;
		}
	}
}
