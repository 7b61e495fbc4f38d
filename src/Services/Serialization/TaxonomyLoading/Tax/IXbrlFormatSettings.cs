using System.Xml.Serialization;

namespace Services.Serialization.TaxonomyLoading.Tax
{
	/// <summary>
	/// Inline XBRL output settings of an authority; missing attributes mean false.
	/// </summary>
	public sealed class IXbrlFormatSettings
	{
		[XmlAttribute("useXmlHeader")]
		public bool UseXmlHeader { get; set; }

		[XmlAttribute("useBom")]
		public bool UseBom { get; set; }

		[XmlAttribute("shouldAddLanguageAttributeToRoot")]
		public bool ShouldAddLanguageAttributeToRoot { get; set; }
	}
}
