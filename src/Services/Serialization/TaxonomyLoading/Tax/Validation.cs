/*
 * Text content paired with a language code that stays "en" when the attribute is absent.
 */
using System.Xml.Serialization;

namespace Services.Serialization.TaxonomyLoading.Tax
{
	public sealed class Validation
	{
		[XmlText]
		public string Value { get; set; }

		[XmlAttribute]
		public string LanguageCode { get; set; } = "en";
	}
}
