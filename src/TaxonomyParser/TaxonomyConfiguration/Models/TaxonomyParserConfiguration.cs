/*
 * Parser run settings read from XML elements: input and output folders and four switches choosing
 * what to process; a missing boolean element deserializes as false.
 */
using System.Xml.Serialization;

namespace TaxonomyParser.TaxonomyConfiguration.Models
{
	public sealed class TaxonomyParserConfiguration
	{
		[XmlElement]
		public string InputFolderPath { get; set; }

		[XmlElement]
		public string OutputFolderPath { get; set; }

		[XmlElement]
		public bool ShouldParseTaxonomyBase { get; set; }

		[XmlElement]
		public bool ShouldParseLayouts { get; set; }

		[XmlElement]
		public bool ShouldProcessBlockedCells { get; set; }

		[XmlElement]
		public bool ShouldProcessFixedFormatTaxonomies { get; set; }
	}
}
