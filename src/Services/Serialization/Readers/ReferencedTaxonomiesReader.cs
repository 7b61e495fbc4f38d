/*
 * Reads the referenced-taxonomies element and adds one TaxonomyIdentifier to the document for each
 * TaxonomyIdentifier child.
 */
using Data;
using System.Xml;
using System.Xml.Linq;

namespace Services.Serialization.Readers
{
	internal sealed class ReferencedTaxonomiesReader : RatDocumentReaderBase
	{
		protected override void ReadImpl(XmlTextReader xmlReader, IRatDocument document)
		{
			foreach (XElement identifierElement in ReadElement(xmlReader).Elements("TaxonomyIdentifier"))
			{
				// A missing attribute becomes a null property through the null-conditional access
				// rather than causing a failure.
				document.TaxonomyReferences.Add(new TaxonomyIdentifier
				{
					UniqueId = identifierElement.Attribute("UniqueID")?.Value,
					LanguageCode = identifierElement.Attribute("LanguageCode")?.Value,
					SchemaReference = identifierElement.Attribute("SchemaRef")?.Value,
					CustomXbrlName = identifierElement.Attribute("CustomXbrlName")?.Value
				});
			}
		}
	}
}
