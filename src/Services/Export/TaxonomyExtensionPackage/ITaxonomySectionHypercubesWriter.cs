/*
 * Writes the hypercubes of one taxonomy section, given the taxonomy, the section node, a
 * presentation order and the section URI. It exposes sets of extension domains, dimensions and
 * hypercubes.
 */
#region Usings

using Data;
using System.Collections.Generic;
using TaxonomyData;

#endregion

namespace Services.Export.TaxonomyExtensionPackage
{
	internal interface ITaxonomySectionHypercubesWriter
	{
		ISet<DefinitionNode> LinkbaseExtensionDomains { get; }

		ISet<DefinitionNode> LinkbaseExtensionDimensions { get; }

		ISet<DefinitionNode> LinkbaseExtensionHypercubes { get; }

		void WriteSectionHypercubes(ApplicationTaxonomy taxonomy, TaxonomyNode sectionNode, int presentationOrder, string sectionUri);
	}
}
