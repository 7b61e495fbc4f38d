using System.Xml.Serialization;

namespace Services.Serialization.TaxonomyLoading.Tax
{
	/// <summary>
	/// An entity identifier scheme of a jurisdiction; any attribute may be missing.
	/// </summary>
	public sealed class NamingScheme
	{
		[XmlAttribute]
		public string Description { get; set; }

		[XmlAttribute]
		public string Uri { get; set; }

		[XmlAttribute]
		public string Pattern { get; set; }

		[XmlAttribute]
		public string ErrorMessage { get; set; }
	}
}
