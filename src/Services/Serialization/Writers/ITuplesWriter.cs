/*
 * Writes a document's tuples to an XML writer.
 */
using System.Xml;
using Data;

namespace Services.Serialization.Writers
{
    internal interface ITuplesWriter
    {
        void WriteTuples(XmlWriter writer, IRatDocument document);
    }
}
