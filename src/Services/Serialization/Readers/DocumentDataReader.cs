/*
 * Loads the document body by reading the DocumentData element whole and choosing a reader from its
 * first child element. A RadDocument child selects the single-segment reader, and a SegmentContent
 * child selects the multi-segment reader. Either reader receives the whole DocumentData element
 * plus the document, not just the child. Only the first child decides; any later children are left
 * to the chosen reader.
 */
using System;
using System.Linq;
using System.Xml;
using EnsureThat;

using Data;
using Services.Serialization.Contracts;

namespace Services.Serialization.Readers
{
    internal sealed class DocumentDataReader : RatDocumentReaderBase
    {
        private readonly ISingleSegmentDocumentDataReader _singleSegmentDocumentDataReader;
        private readonly IMultiSegmentDocumentDataReader _multiSegmentDocumentDataReader;

        public DocumentDataReader(
            ISingleSegmentDocumentDataReader singleSegmentDocumentDataReader,
            IMultiSegmentDocumentDataReader multiSegmentDocumentDataReader)
        {
            Ensure.That(singleSegmentDocumentDataReader, nameof(singleSegmentDocumentDataReader)).IsNotNull();
            Ensure.That(multiSegmentDocumentDataReader, nameof(multiSegmentDocumentDataReader)).IsNotNull();

            _singleSegmentDocumentDataReader = singleSegmentDocumentDataReader;
            _multiSegmentDocumentDataReader = multiSegmentDocumentDataReader;
        }

        protected override void ReadImpl(XmlTextReader xmlReader, IRatDocument ratDoc)
        {
            var documentDataElement = ReadElement(xmlReader);

            // An element with no child elements throws rather than leaving the document body
            // unset.
            var docDataChildElement = documentDataElement.Elements().FirstOrDefault();
            if (docDataChildElement == null)
            {
                throw new InvalidOperationException("DocumentData element cannot be empty");
            }


            // LocalName ignores any namespace prefix; any name other than the two cases below
            // throws.
            switch (docDataChildElement.Name.LocalName)
            {
                case "RadDocument":
                    _singleSegmentDocumentDataReader.Read(documentDataElement, ratDoc);
                    break;
                case "SegmentContent":
                    _multiSegmentDocumentDataReader.Read(documentDataElement, ratDoc);
                    break;
                default:
                    throw new InvalidOperationException("Unrecognized DocumentData child element: " + docDataChildElement.Name.LocalName);
            }
        }
    }
}
