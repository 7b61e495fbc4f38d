/*
 * A label made of its Lang attribute and the element's text content as Value.
 */
using System.Xml.Serialization;

namespace Services.Serialization.TaxonomyLoading.ExtensionTax
{
	public sealed class Label
	{
		[XmlAttribute]
		public string Lang { get; set; }

		[XmlText]
		public string Value { get; set; }
	}
}
