/*
 * Passes the element's non-empty text to OnSuccess and sends empty text to OnFailure.
 */
using Data;
using System.Xml;
using System.Xml.Linq;

namespace Services.Serialization.Readers
{
    internal abstract class RatDocumentStringReaderBase : RatDocumentElementReaderBase<string>
    {
        protected override void ReadImpl(XmlTextReader xmlReader, IRatDocument document)
        {
            XElement element = ReadElement(xmlReader);

            // Value joins all descendant text, so whitespace-only content counts as non-empty,
            // while a self-closing element yields an empty string.
            if (!string.IsNullOrEmpty(element.Value))
            {
                OnSuccess(element.Value, document);
            }
            else
            {
                OnFailure(document);
            }
        }
    }
}
