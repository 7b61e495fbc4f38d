/*
 * Gives the shape of an extension description for XmlSerializer. Two section code lists stay as
 * unparsed element text, next to the core section selectors and a single presentation tree of
 * section nodes.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Services.Serialization.TaxonomyLoading.ExtensionTax
{
	public sealed class Extension
	{
		/// <summary>
		/// The XML element name MainCoreSectionCodes differs from the property name.
		/// </summary>
		[XmlElement("MainCoreSectionCodes")]
		public string MainCoreSectionCodeListValue { get; set; }

		[XmlElement("ExtensionSectionCodesWithDisabledAutoTagging")]
		public string ExtensionSectionCodeWithDisabledAutoTaggingListValue { get; set; }

		[XmlArray]
		public List<CoreSectionSelector> CoreSectionSelectors { get; set; }

		[XmlElement]
		public PresentationNode PresentationNode { get; set; }
	}
}
