/*
 * Writes the META-INF taxonomy package file, using values from the export settings.
 */
#region Usings

using Services.Export.Contracts.Models;

#endregion

namespace Services.Export.TaxonomyExtensionPackage
{
	internal interface IMetaInfTaxonomyPackageWriter : ITaxonomyExtensionFileWriterBase
	{
		void WriteTaxonomyPackage(ExportSettings exportSettings);
	}
}
