/*
 * Reads the document-segments element and replaces the document's segment hierarchy with one
 * rebuilt from it. ReadImpl joins the element's child nodes into one XML string, the string
 * serializer turns that string into a serialized root, and the converter maps that root into the
 * hierarchy that is assigned.
 */
using EnsureThat;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Data;
using Data.DocumentSegments;
using Data.Interfaces;
using Services.Serialization.DocumentSegments;

namespace Services.Serialization.Readers
{
	internal sealed class DocumentSegmentsReader : RatDocumentReaderBase
	{
		private readonly IRaSegmentSerializationConverter _segmentSerializationConverter;
		private readonly IXmlStringSerializer _xmlStringSerializer;

		public DocumentSegmentsReader(
			IRaSegmentSerializationConverter segmentSerializationConverter,
			IXmlStringSerializer xmlStringSerializer)
        {
			// Both dependencies are checked here, so a null one fails at construction instead of
			// on the first read.
			segmentSerializationConverter.IsNotNull(nameof(segmentSerializationConverter));
			xmlStringSerializer.IsNotNull(nameof(xmlStringSerializer));

			_segmentSerializationConverter = segmentSerializationConverter;
			_xmlStringSerializer = xmlStringSerializer;
        }

		protected override void ReadImpl(XmlTextReader xmlReader, IRatDocument document)
		{
			XElement segmentsElement = ReadElement(xmlReader);
			// Only the child nodes are concatenated, so the wrapping element is left out of the
			// XML that is deserialized.
			document.DocumentSegments.SegmentHierarchy = DeserializeDocumentSegments(string.Concat(segmentsElement.Nodes()));
		}

		private IRaSegmentHierarchy DeserializeDocumentSegments(string xml)
		{
			DocumentSegments.RaSegmentHierarchyRoot documentSegments = _xmlStringSerializer.Deserialize<DocumentSegments.RaSegmentHierarchyRoot>(xml);
			// The converter receives itself as an argument as well, and that is passed through
			// unchanged.
			return new RaSegmentHierarchy(_segmentSerializationConverter.ToRoot(documentSegments, _segmentSerializationConverter));
		}
	}
}
