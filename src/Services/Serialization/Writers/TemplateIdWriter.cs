/*
 * Writes the document's template id as a TemplateId element, built with LINQ to XML and then
 * copied into the writer.
 */
namespace Services.Serialization.Writers
{
	using Data;

	using System.Xml;
	using System.Xml.Linq;

	internal sealed class TemplateIdWriter : RatDocumentWriterBase
	{
		protected override void WriteImpl(XmlWriter xmlWriter, IRatDocument document)
		{
			var element = new XElement("TemplateId", document.TemplateId);
			element.WriteTo(xmlWriter);
		}
	}
}
