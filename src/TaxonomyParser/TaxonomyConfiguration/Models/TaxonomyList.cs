/*
 * Root deserialization model: repeated TaxonomyListItem elements, with no wrapper, fill the
 * TaxonomyListItems list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TaxonomyParser.TaxonomyConfiguration.Models
{
	public sealed class TaxonomyList
	{
		[XmlElement("TaxonomyListItem")]
		public List<TaxonomyListItem> TaxonomyListItems { get; set; }
	}
}
