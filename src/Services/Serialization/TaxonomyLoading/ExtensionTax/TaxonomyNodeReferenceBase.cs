/*
 * Holds the attributes shared by node and hypercube references: a core section code, a name, and a
 * flag that stays false when the attribute is absent.
 */
using System.Xml.Serialization;

namespace Services.Serialization.TaxonomyLoading.ExtensionTax
{
	public abstract class TaxonomyNodeReferenceBase
	{
		[XmlAttribute]
		public string CoreSectionCode { get; set; }

		[XmlAttribute]
		public string Name { get; set; }

		[XmlAttribute]
		public bool UseIfProfitOrLossCombined { get; set; }
	}
}
