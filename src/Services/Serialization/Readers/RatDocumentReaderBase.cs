/*
 * Base for readers that each fill one part of a document from an XML stream. The public Read
 * rejects null arguments and then calls the subclass's ReadImpl. Static helpers let subclasses
 * read the current node as an element, fetch a required child element, or read an optional
 * attribute.
 */
using Services.Serialization.Contracts;
using EnsureThat;
using Data;
using System;
using System.Xml;
using System.Xml.Linq;

namespace Services.Serialization.Readers
{
    internal abstract class RatDocumentReaderBase : IRatDocumentReader
    {
        protected abstract void ReadImpl(XmlTextReader xmlReader, IRatDocument document);

        public void Read(XmlTextReader xmlReader, IRatDocument document)
        {
            Ensure.That(xmlReader, ("xmlReader")).IsNotNull();
            Ensure.That(document, ("document")).IsNotNull();

            ReadImpl(xmlReader, document);
        }

        protected static XElement ReadElement(XmlTextReader xmlReader)
        {
            XNode node;

            try
            {
                // ReadFrom consumes the current node together with its subtree and moves the
                // reader past it; any error is rethrown with the original as the inner exception.
                node = XNode.ReadFrom(xmlReader);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Can not read XNode from XmlReader", ex);
            }
            // Text, comment and other non-element nodes are rejected, so callers get a non-null
            // element.
            if (!(node is XElement element))
            {
                throw new InvalidOperationException(
                    "Expected to read XElement, but actually got " + node.GetType().Name);
            }
            return element;
        }

        protected static XElement GetElement(XElement parentElement, string elementName)
        {
            XElement element = parentElement.Element(elementName);

            // Unlike GetAttributeValue, a missing child is an error, and the message names both
            // the child and the parent.
            if (element == null)
            {
                throw new InvalidOperationException(
                    string.Format("Can't find {0} element for {1}", elementName, parentElement.Name));
            }
            return element;
        }

        /// <summary>
        /// Returns null when the attribute is absent, so callers must handle the missing case
        /// themselves.
        /// </summary>
        protected static string GetAttributeValue(XElement element, string attributeName)
            => element.Attribute(attributeName)?.Value;
    }
}
