/*
 * Reads and writes objects as XML files with XmlSerializer. Load expects a root element named
 * after the type, with no namespace. Save writes indented XML with no XML declaration.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace OneStream.Bindings
{
    internal static class XmlDocument
    {
        private static readonly XmlSerializerNamespaces EmptyNamespaces = CreateEmptyNamespaces();

        private static readonly XmlWriterSettings XmlWriterSettings = new XmlWriterSettings
        {
            OmitXmlDeclaration = true,
            Indent = true
        };

        public static T Load<T>(string path)
        {
            var serializer = new XmlSerializer(typeof(T), new XmlRootAttribute(typeof(T).Name) {Namespace = string.Empty});

            using (var reader = File.OpenRead(path))
            {
                return (T) serializer.Deserialize(reader);
            }
        }

        public static void Save<T>(T value, string filePath)
            where T : class
        {
            var serializer = new XmlSerializer(typeof(T));

            // FileMode.Create replaces any existing file at the path.
            using (var writer = File.Open(filePath, FileMode.Create, FileAccess.Write))
            using (var xmlWriter = XmlWriter.Create(writer, XmlWriterSettings))
            {
                serializer.Serialize(xmlWriter, value, EmptyNamespaces);
            }
        }

        private static XmlSerializerNamespaces CreateEmptyNamespaces()
        {
            var ns = new XmlSerializerNamespaces();

            // Maps the empty prefix to the empty namespace, which stops the serializer adding its
            // default xsi and xsd declarations.
            ns.Add(string.Empty, string.Empty);

            return ns;
        }
    }
}
