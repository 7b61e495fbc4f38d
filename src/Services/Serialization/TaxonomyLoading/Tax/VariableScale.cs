/*
 * A named scale whose Id attribute XmlSerializer parses as a Guid, so text that is not a GUID
 * fails deserialization; Rule elements repeat directly under it.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Services.Serialization.TaxonomyLoading.Tax
{
	public sealed class VariableScale
	{
		[XmlAttribute]
		public string Name { get; set; }

		[XmlAttribute]
		public Guid Id { get; set; }

		[XmlElement("Rule")]
		public List<Rule> Rules { get; set; } = new List<Rule>();
	}
}
