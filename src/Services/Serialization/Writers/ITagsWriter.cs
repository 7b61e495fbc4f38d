/*
 * Writes a document's tags to an XML writer.
 */
using System.Xml;
using Data;

namespace Services.Serialization.Writers
{
    internal interface ITagsWriter
    {
        void WriteTags(XmlWriter writer, IRatDocument document);
    }
}
