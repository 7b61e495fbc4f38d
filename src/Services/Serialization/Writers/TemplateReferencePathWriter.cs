namespace Services.Serialization.Writers
{
	using Data;

	using System.Xml;
	using System.Xml.Linq;

	/// <summary>
	/// Writes a TemplateReferencePath element holding the document's reference path, and skips it
	/// entirely when the path is null, empty or whitespace only.
	/// </summary>
	internal sealed class TemplateReferencePathWriter : RatDocumentWriterBase
	{
		protected override void WriteImpl(XmlWriter xmlWriter, IRatDocument document)
		{
			if (string.IsNullOrWhiteSpace(document.TemplateReferencePath))
			{
				return;
			}

			var element = new XElement("TemplateReferencePath", document.TemplateReferencePath);
			element.WriteTo(xmlWriter);
		}
	}
}
