/*
 * Gathers the linkbase and META-INF writing of a taxonomy extension package behind one disposable
 * object. Initialize takes a context, the reported domain and extension dimension names, and an
 * extension prefix. Other members write the linkbase start and end, calculation sections and
 * presentation sections with dimensionality, definition sections, the label linkbase and META-INF
 * data. WriteToZipArchive copies the output into an archive under separate linkbase and META-INF
 * paths. Extension domains and hypercubes are exposed as sets.
 */
#region usings

using Services.Export.Contracts.Models;
using System;
using System.Collections.Generic;
using System.IO.Compression;
using TaxonomyData;

#endregion

namespace Services.Export.TaxonomyExtensionPackage
{
	internal interface ITaxonomyExtensionPackageWriter : IDisposable
	{
		ISet<DefinitionNode> LinkbaseExtensionDomains { get; }

		ISet<DefinitionNode> LinkbaseExtensionHypercubes { get; }

		void Initialize(
			ExtensionPackageWriterContext context,
			ISet<string> reportedDomainNames,
			ISet<string> reportedExtensionDimensionNames,
			string extensionPrefix);

		void WriteLinkbaseStart(bool areAnyExtensionDimensionsReported);

		void PrepareLinkbaseDocumentsForSectionsWriting(IEnumerable<TaxonomyNode> sectionNodes, IDictionary<string, List<Calculations.Contracts.Models.CalculationNode>> calculationNodesBySectionUri);

		void WriteCalculationSection(
			IReadOnlyCollection<Calculations.Contracts.Models.CalculationNode> calculations,
			string sectionUri);

		void WritePresentationSectionWithDimensionality(
			TaxonomyNode section,
			ISet<string> sectionDimensionallyQualifiedNodeNames,
			IReadOnlyCollection<TaxonomyNode> sectionTaxonomyNodes);

		void WriteRequiredDefinitionLinkbaseSections(
			IEnumerable<TaxonomyNode> reportedNodes,
			IEnumerable<TaxonomyNode> extensionNodes);

		void WriteLabelLinkbase(IReadOnlyCollection<TaxonomyNode> reportedNodes);

		void WriteLinkbaseEnd();

		void WriteMetaInfData(ExportSettings exportSettings);

		void WriteToZipArchive(ZipArchive archive, string linkbasePath, string metaInfPath);
	}
}
