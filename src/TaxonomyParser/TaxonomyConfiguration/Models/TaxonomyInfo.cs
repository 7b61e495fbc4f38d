/*
 * Deserialization wrapper whose modules come from repeated Module elements with no enclosing
 * element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TaxonomyParser.TaxonomyConfiguration.Models
{
	public sealed class TaxonomyInfo
	{
		[XmlElement("Module")]
		public List<TaxonomyModule> Modules { get; set; }
	}
}
