/*
 * Writes a document's tag anchors to an XML writer.
 */
using System.Xml;
using Data;

namespace Services.Serialization.Writers
{
    internal interface ITagAnchorsWriter
    {
        void WriteTagAnchors(XmlWriter writer, IRatDocument document);
    }
}
