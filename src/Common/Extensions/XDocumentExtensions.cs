/*
 * Returns the document's root element, throwing InvalidOperationException when there is none
 * instead of yielding null.
 */
namespace Common.Extensions
{
    using System;
    using System.Xml.Linq;

    public static class XDocumentExtensions
    {
        public static XElement GetRoot(this XDocument document)
        {
            return document.Root ?? throw new InvalidOperationException("Xml document does not have root element");
        }
    }
}
