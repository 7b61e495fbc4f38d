/*
 * Builds a document's segment list from its data element. For each SegmentContent child, it takes
 * the segment id from the SegmentId attribute and gets the content from the injected
 * single-segment reader. The id and content are paired into a RaSegmentContent and appended to the
 * document.
 */
using EnsureThat;
using Data;
using Data.DocumentSegments;
using Data.Interfaces;
using Services.Serialization.Contracts;
using System;
using System.Xml.Linq;

namespace Services.Serialization.Readers
{
    internal sealed class MultiSegmentDocumentDataReader : IMultiSegmentDocumentDataReader
    {
        private readonly ISingleSegmentDocumentDataReader _singleSegmentDocumentDataReader;

        public MultiSegmentDocumentDataReader(ISingleSegmentDocumentDataReader singleSegmentDocumentDataReader)
        {
            Ensure.That(singleSegmentDocumentDataReader, "singleSegmentDocumentDataReader").IsNotNull();

            _singleSegmentDocumentDataReader = singleSegmentDocumentDataReader;
        }

        public void Read(XElement documentDataElement, IRatDocument document)
        {

            // Only direct children named SegmentContent are read, and segments already in the
            // document are not cleared first.
            foreach (XElement segmentElement in documentDataElement.Elements("SegmentContent"))
            {
                // If the SegmentId attribute is missing or malformed, this throws, and segments
                // added on earlier passes stay in the document.
                Guid segmentId = Guid.Parse(segmentElement.Attribute("SegmentId").Value);
                var segmentContent = _singleSegmentDocumentDataReader.GetRadDocument(segmentElement);
                document.DocumentSegments.Add(new RaSegmentContent(segmentId, segmentContent));
            }
        }
    }
}
