/*
 * The root type; XmlRoot without a name uses the class name as the root element, and the
 * Jurisdiction elements repeat directly under it.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Services.Serialization.TaxonomyLoading.Tax
{
	[XmlRoot]
	public sealed class TaxonomyConfiguration
	{
		[XmlElement("Jurisdiction")]
		public List<Jurisdiction> Jurisdictions { get; set; } = new List<Jurisdiction>();
	}
}
