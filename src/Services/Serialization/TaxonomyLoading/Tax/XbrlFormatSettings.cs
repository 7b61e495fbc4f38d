/*
 * Format options for output; useXmlHeader stays false when the attribute is absent.
 */
using System.Xml.Serialization;

namespace Services.Serialization.TaxonomyLoading.Tax
{
	public sealed class XbrlFormatSettings
	{
		[XmlAttribute("useXmlHeader")]
		public bool UseXmlHeader { get; set; }
	}
}
