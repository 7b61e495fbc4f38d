/*
 * Pairs a namespace prefix with its schema location, both as attributes.
 */
using System.Xml.Serialization;

namespace Services.Serialization.TaxonomyLoading.Tax
{
	public sealed class UsedSchemaLocationWithPrefix
	{
		[XmlAttribute("prefix")]
		public string Prefix { get; set; }

		[XmlAttribute("schemaLocation")]
		public string SchemaLocation { get; set; }
	}
}
