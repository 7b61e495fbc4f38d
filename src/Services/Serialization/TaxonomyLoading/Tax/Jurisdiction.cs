using System.Collections.Generic;
using System.Xml.Serialization;

namespace Services.Serialization.TaxonomyLoading.Tax
{
	/// <summary>
	/// A jurisdiction with its entity naming schemes and the authorities that submit to it.
	/// </summary>
	public sealed class Jurisdiction : ITaxonomyNode
	{
		[XmlAttribute("name")]
		public string Name { get; set; }

		[XmlAttribute("shortName")]
		public string ShortName { get; set; }

		[XmlAttribute]
		public string LanguageCode { get; set; }

		[XmlAttribute("UniqueId")]
		public string UniqueId { get; set; }

		[XmlElement("NamingScheme")]
		public List<NamingScheme> NamingSchema { get; set; } = new List<NamingScheme>();

		[XmlElement("SubmittingAuthority")]
		public List<SubmittingAuthority> SubmittingAuthorities { get; set; } = new List<SubmittingAuthority>();
	}
}
