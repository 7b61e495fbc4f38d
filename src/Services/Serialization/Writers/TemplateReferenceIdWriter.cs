/*
 * Writes a TemplateReferenceId element only when the document has a reference id; when it is
 * absent, nothing is written at all.
 */
namespace Services.Serialization.Writers
{
	using Data;

	using System.Xml;
	using System.Xml.Linq;

	internal sealed class TemplateReferenceIdWriter : RatDocumentWriterBase
	{
		protected override void WriteImpl(XmlWriter xmlWriter, IRatDocument document)
		{
			if (!document.TemplateReferenceId.HasValue)
			{
				return;
			}

			var element = new XElement("TemplateReferenceId", document.TemplateReferenceId);
			element.WriteTo(xmlWriter);
		}
	}
}
