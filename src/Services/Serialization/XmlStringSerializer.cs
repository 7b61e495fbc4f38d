/*
 * Turns objects into XML strings and back with XmlSerializer. Output has no XML declaration and no
 * namespace declarations, so the text can be placed inside another XML document. Reading returns
 * the type's default value for null or empty input, and otherwise deserializes the whole string as
 * T.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Services.Serialization
{
    /// <summary>
    /// Provides methods to serialize or deserialize objects to or from XML string.
    /// </summary>
    /// <remarks>Immutable.</remarks>
    internal sealed class XmlStringSerializer : IXmlStringSerializer
    {
        /// <inheritdoc/>
        public string Serialize<T>(T serializationObject)
        {
            using (var stringWriter = new StringWriter())
            {
                // The inner using disposes the XmlWriter before the StringWriter is read, which
                // flushes any buffered output; reading inside that block could return truncated
                // text.
                using (var xmlWriter = CreateWriterOmitingXmlDeclaration(stringWriter))
                {
                    SerializeWithoutNamespaces(serializationObject, xmlWriter);
                }

                return stringWriter.ToString();
            }
        }

        /// <inheritdoc/>
        public T Deserialize<T>(string xml)
        {
            if (string.IsNullOrEmpty(xml))
            {
                // Null or empty text gives null for reference types and the zero value for value
                // types instead of a parse error.
                return default(T);
            }

            using (var stringReader = new StringReader(xml))
            {
                return Deserialize<T>(stringReader);
            }
        }

        private XmlWriter CreateWriterOmitingXmlDeclaration(TextWriter textWriter) =>
            XmlWriter.Create(textWriter, new XmlWriterSettings { OmitXmlDeclaration = true });

        /// <summary>
        /// Uses the object's runtime type rather than T, so a derived instance is serialized with
        /// its own members.
        /// </summary>
        private void SerializeWithoutNamespaces(object serializationObject, XmlWriter xmlWriter) =>
            CreateSerializer(serializationObject.GetType())
                .Serialize(xmlWriter, serializationObject, CreateEmptyNamespaces());

        private System.Xml.Serialization.XmlSerializer CreateSerializer(Type type) => new System.Xml.Serialization.XmlSerializer(type);

        private XmlSerializerNamespaces CreateEmptyNamespaces()
        {
            XmlSerializerNamespaces emptyNamespaces = new XmlSerializerNamespaces();
            // Mapping the empty prefix to the empty namespace stops XmlSerializer from adding its
            // default xsi and xsd declarations to the root element.
            emptyNamespaces.Add("", "");

            return emptyNamespaces;
        }

        private T Deserialize<T>(TextReader textReader) =>
            (T)CreateSerializer(typeof(T)).Deserialize(textReader);
    }
}
