/*
 * Groups tables for one language; LanguageCode stays "en" when the lang attribute is absent.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Services.Serialization.TaxonomyLoading.Tax
{
	public sealed class TableGroupInfo
	{
		[XmlAttribute("lang")]
		public string LanguageCode { get; set; } = "en";

		[XmlElement("TableGroup")]
		public List<TableGroup> TableGroups { get; set; } = new List<TableGroup>();
	}
}
