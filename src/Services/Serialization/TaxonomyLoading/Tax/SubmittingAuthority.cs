/*
 * Describes a submitting authority for XmlSerializer. Its identity and settings are attributes,
 * its format settings, transformation map and naming convention are child elements, and its
 * taxonomy groups repeat directly under it as TaxonomyGroup elements.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Services.Serialization.TaxonomyLoading.Tax
{
	public sealed class SubmittingAuthority : ITaxonomyNode
	{
		[XmlAttribute("name")]
		public string Name { get; set; }

		[XmlAttribute("shortName")]
		public string ShortName { get; set; }

		[XmlAttribute]
		public string LanguageCode { get; set; }

		[XmlAttribute("UniqueId")]
		public string UniqueId { get; set; }

		[XmlElement]
		public XbrlFormatSettings XbrlFormatSettings { get; set; }

		[XmlElement]
		public IXbrlFormatSettings IXbrlFormatSettings { get; set; }

		[XmlAttribute]
		public string InlineXbrlSupportedVersion { get; set; }

		[XmlAttribute]
		public bool IsTaxonomyExtensionSupported { get; set; }

		[XmlElement]
		public Data.TransformationRuleMap TransformationRuleMap { get; set; }

		[XmlElement]
		public FileNamingConvention FileNamingConvention { get; set; }

		[XmlElement("TaxonomyGroup")]
		public List<TaxonomyGroup> TaxonomyGroups { get; set; } = new List<TaxonomyGroup>();

		/// <summary>
		/// This stays 1 when the taxonomyEntries attribute is absent.
		/// </summary>
		[XmlAttribute("taxonomyEntries")]
		public int TaxonomyEntries { get; set; } = 1;
	}
}
