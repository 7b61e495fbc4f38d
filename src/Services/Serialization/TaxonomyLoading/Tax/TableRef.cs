/*
 * Refers to a table by the raw string of its Id attribute.
 */
using System.Xml.Serialization;

namespace Services.Serialization.TaxonomyLoading.Tax
{
	public sealed class TableRef
	{
		[XmlAttribute]
		public string Id { get; set; }
	}
}
