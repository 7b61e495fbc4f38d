/*
 * One taxonomy list entry: name and TaxonomyType as attributes, plus a nested TaxonomyInfo element
 * holding its modules.
 */
using System.Xml.Serialization;
using TaxonomyData;

namespace TaxonomyParser.TaxonomyConfiguration.Models
{
	public sealed class TaxonomyListItem
	{
		[XmlAttribute]
		public string Name { get; set; }

		/// <summary>
		/// XmlSerializer fails if the attribute text matches no member name of the enum.
		/// </summary>
		[XmlAttribute]
		public TaxonomyType TaxonomyType { get; set; }

		[XmlElement]
		public TaxonomyInfo TaxonomyInfo { get; set; }
	}
}
