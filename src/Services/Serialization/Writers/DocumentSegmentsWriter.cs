/*
 * Writes a document's segment hierarchy as the content of a DocumentSegments element. The
 * hierarchy root is converted into a serializable RaSegmentHierarchyRoot, turned into an XML
 * string by the injected serializer, and that string is written raw between the start and end
 * tags.
 */
using System.Xml;
using EnsureThat;
using Data;
using Data.Interfaces;
using Services.Serialization.DocumentSegments;

namespace Services.Serialization.Writers
{
    internal sealed class DocumentSegmentsWriter : RatDocumentWriterBase
    {
        private readonly IRaSegmentSerializationConverter _segmentSerializationConverter;
        private readonly IXmlStringSerializer _xmlStringSerializer;

        public DocumentSegmentsWriter(IRaSegmentSerializationConverter segmentSerializationConverter, IXmlStringSerializer xmlStringSerializer)
        {
            Ensure.That(segmentSerializationConverter, nameof(segmentSerializationConverter)).IsNotNull();
            Ensure.That(xmlStringSerializer, nameof(xmlStringSerializer)).IsNotNull();
            _segmentSerializationConverter = segmentSerializationConverter;
            _xmlStringSerializer = xmlStringSerializer;
        }

        protected override void WriteImpl(XmlWriter xmlWriter, IRatDocument document)
        {
            Ensure.That(xmlWriter, nameof(xmlWriter)).IsNotNull();
            Ensure.That(document, nameof(document)).IsNotNull();

            xmlWriter.WriteStartElement("DocumentSegments");
            // WriteRaw inserts the string without escaping, so it must already be well-formed XML.
            // The injected XmlStringSerializer omits the XML declaration, which could not appear
            // inside an element.
            xmlWriter.WriteRaw(SerializeDocumentSegments(document));
            xmlWriter.WriteEndElement();
        }

        private string SerializeDocumentSegments(IDocumentSegmentsContainer segmentsContainer)
        {
            // The converter is passed to its own FromRoot as the second argument.
            RaSegmentHierarchyRoot raSegmentHierarchyRoot = _segmentSerializationConverter.FromRoot(
                segmentsContainer.DocumentSegments.SegmentHierarchy.Root,
                _segmentSerializationConverter);

            return _xmlStringSerializer.Serialize(raSegmentHierarchyRoot);
        }
    }
}
