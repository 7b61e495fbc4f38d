/*
 * Holds the repeated SectionNode elements, which sit directly under this node with no list wrapper
 * element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Services.Serialization.TaxonomyLoading.ExtensionTax
{
	public sealed class PresentationNode
	{
		[XmlElement("SectionNode")]
		public List<SectionNode> SectionNodes { get; set; }
	}
}
