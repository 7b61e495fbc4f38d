/*
 * Writes the META-INF catalog file of a taxonomy extension package.
 */
namespace Services.Export.TaxonomyExtensionPackage
{
	internal interface IMetaInfCatalogWriter : ITaxonomyExtensionFileWriterBase
	{
		void WriteCatalog();
	}
}
