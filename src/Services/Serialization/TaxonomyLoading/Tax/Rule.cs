using System.Xml.Serialization;

namespace Services.Serialization.TaxonomyLoading.Tax
{
	/// <summary>
	/// One rule of a variable scale; bounds and value stay raw text for the group converter to parse.
	/// </summary>
	public sealed class Rule
	{
		[XmlAttribute]
		public string Condition { get; set; }

		[XmlAttribute]
		public string From { get; set; }

		[XmlAttribute]
		public string To { get; set; }

		[XmlAttribute]
		public string Value { get; set; }
	}
}
