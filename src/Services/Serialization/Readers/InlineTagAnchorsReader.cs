/*
 * Extends the base tag anchor reader with three extra attributes, isReadOnly, isInsideTable and
 * rollForwardDO, and after each anchor is built attaches its data object as a child. The base
 * calls these overrides from its own read steps. The attribute reads therefore happen while the
 * reader is still on the anchor's start element, before its children are consumed.
 */
using System.Xml;

using Common.Extensions;
using Data;
using Data.Interfaces;

namespace Services.Serialization.Readers
{
    internal sealed class InlineTagAnchorsReader : InlineTagAnchorsReaderBase
    {
        public InlineTagAnchorsReader(ITagAnchorFactory tagAnchorFactory, IDataObjectReader dataObjectReader)
            : base(tagAnchorFactory, dataObjectReader)
        {
        }

        protected override void ReadTagAnchorAttributes(XmlTextReader xmlReader, ITagAnchor tagAnchor)
        {
            // The base attributes are read first: segment id and name.
            base.ReadTagAnchorAttributes(xmlReader, tagAnchor);

            ReadIsReadOnly(xmlReader, tagAnchor);
            ReadIsInsideTable(xmlReader, tagAnchor);
            ReadRollForwardDo(xmlReader, tagAnchor);
        }

        protected override ITagAnchor ReadTagAnchor(XmlTextReader xmlReader, IRatDocument document)
        {
            var tagAnchor = base.ReadTagAnchor(xmlReader, document);

            AttachTrackableData(tagAnchor);

            return tagAnchor;
        }

        private static void ReadIsReadOnly(XmlTextReader xmlReader, ITagAnchor tagAnchor)
        {
            // bool.Parse needs the text to be true or false, in any letter case, and throws
            // otherwise; the same holds for isInsideTable.
            tagAnchor.IsReadOnly = bool.Parse(xmlReader.GetAttributeValue("isReadOnly"));
        }

        private static void ReadIsInsideTable(XmlTextReader xmlReader, ITagAnchor tagAnchor)
        {
            tagAnchor.IsInsideTable = bool.Parse(xmlReader.GetAttributeValue("isInsideTable"));
        }

        private static void ReadRollForwardDo(XmlTextReader xmlReader, ITagAnchor tagAnchor)
        {
            tagAnchor.RollForwardDO = xmlReader.GetAttributeValue("rollForwardDO");
        }

        private static void AttachTrackableData(ITagAnchor tagAnchor)
        {
            // An anchor without a DataObject child has no data to attach.
            if (tagAnchor.Data == null)
            {
                return;
            }

            tagAnchor.AttachChild(tagAnchor.Data, true);
        }
    }
}
