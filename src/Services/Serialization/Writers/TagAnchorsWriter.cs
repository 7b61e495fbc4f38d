/*
 * Writes a document's tag anchors as an InlineTagAnchors element with one InlineTagAnchor per
 * anchor, in collection order. Each anchor gets its attributes, then its data object through the
 * injected generic data object writer, then a TagRefs list of its tag reference strings. For DPM
 * documents only the id attribute is written.
 */
namespace Services.Serialization.Writers
{
	using System.Xml;

	using Common.Extensions;

	using Data;

	using EnsureThat;

	internal sealed class TagAnchorsWriter : ITagAnchorsWriter
	{
		private readonly IGenericDataObjectWriter _dataObjectWriter;

		public TagAnchorsWriter(IGenericDataObjectWriter dataObjectWriter)
		{
			Ensure.That(dataObjectWriter, nameof(dataObjectWriter)).IsNotNull();

			_dataObjectWriter = dataObjectWriter;
		}

		public void WriteTagAnchors(XmlWriter writer, IRatDocument document)
		{
			writer.WriteStartElement("InlineTagAnchors");
			foreach (var tagAnchor in document.TagAnchors.Items)
			{
				// The document's IsDPMDocument flag is passed on as isFixedFormatDocument.
				WriteTagAnchor(writer, tagAnchor, document.IsDPMDocument);
			}

			writer.WriteEndElement();
		}

		private void WriteTagAnchor(XmlWriter writer, ITagAnchor tagAnchor, bool isFixedFormatDocument)
		{
			writer.WriteStartElement("InlineTagAnchor");
			WriteTagAnchorAttributes(writer, tagAnchor, isFixedFormatDocument);

			_dataObjectWriter.WriteGenericDataObject(writer, tagAnchor.Data);
			WriteTagRefs(writer, tagAnchor);

			writer.WriteEndElement();
		}

		private static void WriteTagAnchorAttributes(XmlWriter writer, ITagAnchor tagAnchor, bool isFixedFormatDocument)
		{
			writer.WriteAttributeString("id", tagAnchor.Id);
			if (isFixedFormatDocument)
			{
				// Fixed-format documents stop after id, so segment, name, read-only, table and
				// roll-forward attributes are left out.
				return;
			}

			writer.WriteAttributeString("documentSegmentId", XmlConvert.ToString(tagAnchor.DocumentSegmentId));
			// Name is an option; the attribute is written only when it holds a value.
			tagAnchor.Name.MatchExec(n => writer.WriteAttributeString("name", n));
			// XmlConvert writes booleans as lowercase "true"/"false".
			writer.WriteAttributeString("isReadOnly", XmlConvert.ToString(tagAnchor.IsReadOnly));
			writer.WriteAttributeString("isInsideTable", XmlConvert.ToString(tagAnchor.IsInsideTable));
			writer.WriteAttributeString("rollForwardDO", tagAnchor.RollForwardDO);
		}

		private static void WriteTagRefs(XmlWriter writer, ITagAnchor tagAnchor)
		{
			writer.WriteStartElement("TagRefs");
			foreach (var tagRef in tagAnchor.Tags)
			{
				writer.WriteElementString("TagRef", tagRef);
			}

			writer.WriteEndElement();
		}
	}
}
