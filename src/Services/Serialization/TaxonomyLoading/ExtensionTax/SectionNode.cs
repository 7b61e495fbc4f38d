/*
 * Describes one section for XmlSerializer: a code and mapped core codes as raw attribute strings,
 * alternate codes for combined profit or loss, labels, and node and hypercube references.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Services.Serialization.TaxonomyLoading.ExtensionTax
{
	public sealed class SectionNode
	{
		[XmlAttribute]
		public string Code { get; set; }

		[XmlAttribute("MappedCoreSectionCodes")]
		public string MappedCoreSectionCodeListValue { get; set; }

		[XmlAttribute]
		public string MappedCodeIfProfitOrLossCombined { get; set; }

		[XmlAttribute]
		public string CodeIfProfitOrLossCombined { get; set; }

		/// <summary>
		/// This is false when the attribute is absent.
		/// </summary>
		[XmlAttribute]
		public bool UseIfProfitOrLossCombined { get; set; }

		/// <summary>
		/// This has no initializer, so it stays null when no Labels element is present.
		/// </summary>
		[XmlArray]
		public List<Label> Labels { get; set; }

		/// <summary>
		/// References repeat directly under the section; the initializer keeps the list empty, not
		/// null, when there are none.
		/// </summary>
		[XmlElement("TaxonomyNodeReference")]
		public List<TaxonomyNodeReference> TaxonomyNodeReferences { get; set; } = new List<TaxonomyNodeReference>();

		[XmlElement("HypercubeReference")]
		public List<HypercubeReference> HypercubeReferences { get; set; } = new List<HypercubeReference>();
	}
}
