/*
 * Parses the element text as a Guid and passes it to OnSuccess; a null element or unparseable text
 * goes to OnFailure instead.
 */
using Data;
using System;
using System.Xml;
using System.Xml.Linq;

namespace Services.Serialization.Readers
{
    internal abstract class RatDocumentGuidReaderBase : RatDocumentElementReaderBase<Guid>
    {
        protected override void ReadImpl(XmlTextReader xmlReader, IRatDocument document)
        {
            XElement element = ReadElement(xmlReader);

            // Guid.TryParse accepts the standard formats with or without braces and hyphens, so
            // text such as abc falls through to OnFailure.
            if (element != null && Guid.TryParse(element.Value, out Guid value))
            {
                OnSuccess(value, document);
            }
            else
            {
                OnFailure(document);
            }
        }
    }
}
