/*
 * Reads content from an XML text reader into a given document.
 */
using System.Xml;
using Data;

namespace Services.Serialization.Contracts
{
    public interface IRatDocumentReader
    {
        void Read(XmlTextReader xmlReader, IRatDocument document);
    }
}
