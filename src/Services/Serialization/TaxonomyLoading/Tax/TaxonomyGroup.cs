/*
 * Describes a taxonomy group for XmlSerializer: identity and flags as attributes, plus schema
 * locations, taxonomy items, variable scales and precision settings as child lists.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Services.Serialization.TaxonomyLoading.Tax
{
	public sealed class TaxonomyGroup : ITaxonomyNode
	{
		[XmlAttribute("name")]
		public string Name { get; set; }

		[XmlAttribute("shortName")]
		public string ShortName { get; set; }

		[XmlAttribute]
		public string LanguageCode { get; set; }

		/// <summary>
		/// This is kept as a raw string, so no boolean parsing happens here.
		/// </summary>
		[XmlAttribute("isDPM")]
		public string IsDpm { get; set; }

		[XmlAttribute]
		public string UniqueId { get; set; }

		[XmlAttribute]
		public bool IsDefault { get; set; }

		[XmlAttribute]
		public bool IsEsefBasedTaxonomy { get; set; }

		[XmlAttribute]
		public bool IsTaxonomyExtensionSupported { get; set; }

		[XmlAttribute("assemblyRef")]
		public string AssemblyRef { get; set; }

		[XmlAttribute("schemaRef")]
		public string SchemaRef { get; set; }

		[XmlElement("UsedSchemaLocationWithPrefix")]
		public List<UsedSchemaLocationWithPrefix> UsedSchemaLocationsWithPrefix { get; set; } = new List<UsedSchemaLocationWithPrefix>();

		/// <summary>
		/// This stays true when the entriesCompatible attribute is absent.
		/// </summary>
		[XmlAttribute("entriesCompatible")]
		public bool EntriesCompatible { get; set; } = true;

		[XmlElement("TaxonomyItem")]
		public List<TaxonomyItem> TaxonomyItems { get; set; } = new List<TaxonomyItem>();

		[XmlElement("VariableScale")]
		public List<VariableScale> VariableScales { get; set; } = new List<VariableScale>();

		/// <summary>
		/// Precision elements sit inside one PrecisionSettings wrapper element.
		/// </summary>
		[XmlArray("PrecisionSettings")]
		[XmlArrayItem("Precision")]
		public List<TaxonomyParser.TaxonomyConfiguration.Models.Precision> Precisions { get; set; } = new List<TaxonomyParser.TaxonomyConfiguration.Models.Precision>();
	}
}
