/*
 * Reads and writes objects of a type as XML files with XmlSerializer. Save writes indented XML
 * with no declaration and an empty namespace set, so the serializer's default xsi and xsd
 * namespace declarations are left off. Load reads such a file back into the same type.
 */
using System.Diagnostics.Contracts;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace DataAdaptors.Common.Bindings
{
    public static class XmlDocument
    {
        public static T Load<T>(string path)
        {
            // The serializer is built the same way as in Save, so files written by
            // Save for the same type read back with a matching root element.
            var serializer = new XmlSerializer(typeof(T));

            using (FileStream stream = File.OpenRead(path))
            {
                return (T) serializer.Deserialize(stream);
            }
        }

        public static void Save<T>(T value, string filePath) where T : class
        {
            var serializer = new XmlSerializer(typeof(T));

            // FileMode.Create truncates an existing file, so saving always replaces the whole
            // previous content.
            using (FileStream stream = File.Open(filePath, FileMode.Create, FileAccess.Write))
            using (XmlWriter xmlWriter = XmlWriter.Create(stream, XmlWriterSettings))
            {
                serializer.Serialize(xmlWriter, value, EmptyNamespaces);
            }
        }

        private static XmlSerializerNamespaces CreateEmptyNamespaces()
        {
            var namespaces = new XmlSerializerNamespaces();
            // Mapping the empty prefix to the empty namespace is what stops the serializer from
            // adding its default namespace declarations.
            namespaces.Add(string.Empty, string.Empty);

            return namespaces;
        }

        private static readonly XmlSerializerNamespaces EmptyNamespaces = CreateEmptyNamespaces();
        private static readonly XmlWriterSettings XmlWriterSettings = new XmlWriterSettings { OmitXmlDeclaration = true, Indent = true };
    }
}
