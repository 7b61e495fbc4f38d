/*
 * Reads the InlineTagAnchors element into tag anchors appended to the document. For each child,
 * the factory creates an anchor from its id, the anchor's attributes are read, and then its
 * children. A TagRefs child adds tag references, and a DataObject child sets the anchor's data
 * through the data object reader, using settings taken from the document. ReadTagAnchorAttributes
 * and ReadTagAnchor are virtual so a subclass can read more attributes or post-process each
 * anchor.
 */
using System;
using System.Xml;

using EnsureThat;

using Common.Extensions;
using Data;
using Data.Interfaces;
using Services.Serialization.Contracts;

namespace Services.Serialization.Readers
{
    internal class InlineTagAnchorsReaderBase : RatDocumentReaderBase
    {
        private readonly ITagAnchorFactory _tagAnchorFactory;
        private readonly IDataObjectReader _dataObjectReader;

        public InlineTagAnchorsReaderBase(ITagAnchorFactory tagAnchorFactory, IDataObjectReader dataObjectReader)
        {
            Ensure.That(tagAnchorFactory, nameof(tagAnchorFactory)).IsNotNull();
            Ensure.That(dataObjectReader, nameof(dataObjectReader)).IsNotNull();

            _tagAnchorFactory = tagAnchorFactory;
            _dataObjectReader = dataObjectReader;
        }

        protected override void ReadImpl(XmlTextReader xmlReader, IRatDocument document)
        {
            // A self-closing element has no children, and one Read moves the reader past it.
            if (xmlReader.IsEmptyElement)
            {
                xmlReader.Read();

                return;
            }

            // The lambda ignores its argument and uses the captured reader.
            document.TagAnchors.AddRange(
                xmlReader.ReadChildren(
                    "InlineTagAnchors",
                    r => ReadTagAnchor(xmlReader, document)));
        }

        protected virtual void ReadTagAnchorAttributes(XmlTextReader xmlReader, ITagAnchor tagAnchor)
        {
            ReadDocumentSegmentId(xmlReader, tagAnchor);
            ReadName(xmlReader, tagAnchor);
        }

        protected virtual ITagAnchor ReadTagAnchor(XmlTextReader xmlReader, IRatDocument document)
        {
            var tagAnchor = CreateTagAnchor(xmlReader, document);

            // Attributes must be read before the children, while the reader is still on the
            // anchor's start element.
            ReadTagAnchorAttributes(xmlReader, tagAnchor);
            xmlReader.ReadChildren("InlineTagAnchor", r => ReadInlineTagAnchorChild(xmlReader, tagAnchor, document));

            return tagAnchor;
        }

        private ITagAnchor CreateTagAnchor(XmlTextReader xmlReader, IRatDocument document)
        {
            return _tagAnchorFactory.Create(xmlReader.GetAttributeValue("id"), document);
        }

        private static void ReadDocumentSegmentId(XmlTextReader xmlReader, ITagAnchor tagAnchor)
        {
            var attributeValue = xmlReader.GetAttributeValue("documentSegmentId");

            // A missing attribute gives Guid.Empty; text that is present but malformed makes
            // Guid.Parse throw FormatException.
            tagAnchor.DocumentSegmentId = attributeValue != null ? Guid.Parse(attributeValue) : Guid.Empty;
        }

        private static void ReadName(XmlTextReader xmlReader, ITagAnchor tagAnchor)
        {
            tagAnchor.Name = xmlReader.GetAttributeValue("name").AsStringOption();
        }

        private void ReadInlineTagAnchorChild(XmlTextReader xmlReader, ITagAnchor tagAnchor, IRatDocument document)
        {
            // Child names other than TagRefs and DataObject have no effect here.
            switch (xmlReader.Name)
            {
                case "TagRefs":
                    tagAnchor.Tags.AddRange(xmlReader.ReadChildren(
                        "TagRefs",
                        r => r.ReadElementContentAsStringSafely()));

                    break;
                case "DataObject":
                    // IsDPMDocument serves as the fixed-format flag. FormatCulture must be
                    // non-null at this point because DataObjectSerializationInfo rejects null. A
                    // missing custom date format becomes an empty string.
                    tagAnchor.Data = _dataObjectReader.GetValue(
                        xmlReader,
                        new DataObjectSerializationInfo(
                            document.IsDPMDocument,
                            document.FormatCulture,
                            document.AuthorSettings.DateCustomFormat.OrValue(string.Empty)));

                    break;
            }
        }
    }
}
