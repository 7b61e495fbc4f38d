/*
 * Precision settings from XML: a significant-decimals count plus zero or more Table elements, each
 * giving a table code and its columns.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TaxonomyParser.TaxonomyConfiguration.Models
{
	public sealed class Precision
	{
		/// <summary>
		/// Table elements sit directly under Precision, with no wrapping element.
		/// </summary>
		[XmlElement("Table")]
		public List<TablePrecision> Tables { get; set; }

		[XmlAttribute]
		public int SignificantDecimals { get; set; }
	}

	public sealed class TablePrecision
	{
		[XmlAttribute]
		public string Code { get; set; }

		[XmlAttribute]
		public string Columns { get; set; }
	}
}
