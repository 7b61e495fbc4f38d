/*
 * Reads data from a document container element into an existing document.
 */
using System.Xml.Linq;
using Data;

namespace Services.Serialization.Readers
{
    internal interface IDocumentDataReader
    {
        void Read(XElement documentContainerElement, IRatDocument document);
    }
}
