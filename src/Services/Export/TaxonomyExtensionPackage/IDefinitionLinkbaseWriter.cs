/*
 * Writes the definition linkbase on top of the shared file writer. It covers a start that depends
 * on whether extension dimensions are reported, section line items, and nodes without dimensional
 * qualification. It also covers dimension defaults and an anchoring hierarchy.
 */
#region usings

using System.Collections.Generic;
using TaxonomyData;

#endregion

namespace Services.Export.TaxonomyExtensionPackage
{
	internal interface IDefinitionLinkbaseWriter : ITaxonomyExtensionFileWriterBase
	{
		void WriteStart(bool areAnyExtensionDimensionsReported);

		void WriteDefinitionSectionLineItems(IEnumerable<TaxonomyNode> reportedNodes, ISet<string> sectionTagNamesWithDimensionality);

		void WriteNotDimensionallyQualifiedDefinitionLinkbaseSection(IEnumerable<TaxonomyNode> reportedNodes);

		void WriteDimensionDefaultDefinitionLinkbaseSection(ISet<DefinitionNode> extensionDimensions);

		void WriteAnchoringHierarchy(IEnumerable<TaxonomyNode> extensionNodes);
	}
}
