/*
 * Writes a document's content through an XML writer.
 */
using System.Xml;
using Data;

namespace Services.Serialization.Contracts
{
    public interface IRatDocumentWriter
    {
        void Write(XmlWriter xmlWriter, IRatDocument document);
    }
}
