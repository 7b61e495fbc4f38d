/*
 * Creates the XML schema of a taxonomy extension package in a temporary file. It draws on the
 * document, the taxonomy and XmlWriterSettings, plus the sets of calculation section URIs,
 * extension domains, dimension names, hypercubes and reported nodes.
 */
#region Usings

using Data;
using System.Collections.Generic;
using System.Xml;
using TaxonomyData;

#endregion

namespace Services.Export.TaxonomyExtensionPackage
{
	internal interface ITaxonomyExtensionPackageSchemaCreationService
	{
		void CreateTaxonomyExtensionSchema(IRatDocument document, string schemaTmpFilePath, string extensionPackageFileNameBase, ApplicationTaxonomy taxonomy,
			XmlWriterSettings xmlWriterSettings, ISet<string> calculationSectionUris, ISet<DefinitionNode> reportedExtensionDomains, ISet<string> reportedExtensionDimensionNames,
			ISet<DefinitionNode> reportedExtensionHypercubes, IReadOnlyCollection<TaxonomyNode> reportedNodes);
	}
}
