/*
 * A table entry made of its UniqueId attribute and the element's text as Value.
 */
using System.Xml.Serialization;

namespace Services.Serialization.TaxonomyLoading.Tax
{
	public sealed class TableEntry
	{
		[XmlAttribute("UniqueId")]
		public string UniqueId { get; set; }

		[XmlText]
		public string Value { get; set; }
	}
}
