/*
 * Writes the label linkbase in one call, covering reported taxonomy nodes together with extension
 * domains, dimensions and hypercubes.
 */
#region Usings

using System.Collections.Generic;
using TaxonomyData;

#endregion

namespace Services.Export.TaxonomyExtensionPackage
{
	internal interface ILabelLinkbaseWriter : ITaxonomyExtensionFileWriterBase
	{
		void Write(IEnumerable<TaxonomyNode> taxonomyNodes, IEnumerable<DefinitionNode> extensionDomains, IEnumerable<DefinitionNode> extensionDimensions, IEnumerable<DefinitionNode> extensionHypercubes);
	}
}
