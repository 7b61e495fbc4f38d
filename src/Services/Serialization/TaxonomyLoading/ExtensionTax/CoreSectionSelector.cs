/*
 * Maps a selector element whose condition and two alternative results are all XML attributes kept
 * as raw strings.
 */
using System.Xml.Serialization;

namespace Services.Serialization.TaxonomyLoading.ExtensionTax
{
	public sealed class CoreSectionSelector
	{
		[XmlAttribute]
		public string Condition { get; set; }

		[XmlAttribute]
		public string Then { get; set; }

		[XmlAttribute]
		public string Else { get; set; }
	}
}
