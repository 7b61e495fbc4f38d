/*
 * A labelled group of TableRef elements that repeat directly under it.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Services.Serialization.TaxonomyLoading.Tax
{
	public sealed class TableGroup
	{
		[XmlAttribute("label")]
		public string Label { get; set; }

		[XmlElement("TableRef")]
		public List<TableRef> TableRefs { get; set; } = new List<TableRef>();
	}
}
