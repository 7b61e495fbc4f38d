/*
 * Writes presentation linkbase sections. Each section call returns the taxonomy nodes it reported
 * together with a presentation order, and WriteEndElement closes an element.
 */
#region Usings

using System.Collections.Generic;
using TaxonomyData;

#endregion

namespace Services.Export.TaxonomyExtensionPackage
{
	internal interface IPresentationLinkbaseWriter : ITaxonomyExtensionFileWriterBase
	{
		(ISet<TaxonomyNode> reportedTaxonomyNodes, int presentationOrder) WritePresentationSection(IReadOnlyCollection<TaxonomyNode> sectionTaxonomyNodes, TaxonomyNode section);

		void WriteEndElement();
	}
}
