/*
 * A document data reader that can also build a Telerik RadDocument from the container element.
 */
using System.Xml.Linq;
using Telerik.Windows.Documents.Model;

namespace Services.Serialization.Readers
{
    internal interface ISingleSegmentDocumentDataReader : IDocumentDataReader
    {
        RadDocument GetRadDocument(XElement documentContainerElement);
    }
}
