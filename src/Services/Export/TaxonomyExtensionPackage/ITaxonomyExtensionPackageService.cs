/*
 * Creates a taxonomy extension package for a document at an export path, using XML format settings
 * and export settings.
 */
#region Usings

using Data;
using Services.Export.Contracts.Models;

#endregion

namespace Services.Export.TaxonomyExtensionPackage
{
	internal interface ITaxonomyExtensionPackageService
	{
		void CreateTaxonomyExtensionPackage(IRatDocument document, XmlFormatSettings settings, ExportSettings exportSettings, string exportPath);
	}
}
