/*
 * Serializes objects to indented XML, either as a string or into a file. The XML declaration and
 * the default xsi/xsd namespace declarations are omitted from the output. Both overloads share the
 * cached writer settings and the empty namespace set.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Common.Extensions {
    public static class XmlSerializationExtensions {
        /// <summary>
        /// An empty prefix mapped to an empty namespace stops XmlSerializer from adding xmlns:xsi
        /// and xmlns:xsd to the root element.
        /// </summary>
        private static readonly XmlSerializerNamespaces EmptyNamespaces = CreateEmptyNamespaces();

        private static readonly XmlWriterSettings XmlWriterSettings = new XmlWriterSettings {
            OmitXmlDeclaration = true,
            Indent = true
        };

        public static string ToXml<T>(this T value) where T : class {
            var serializer = new XmlSerializer(typeof(T));
            using (var stringWriter = new StringWriter()) {
                using (var xmlWriter = XmlWriter.Create(stringWriter, XmlWriterSettings)) {
                    serializer.Serialize(xmlWriter, value, EmptyNamespaces);
                    return stringWriter.ToString();
                }
            }
        }

        public static void ToXml<T>(this T value, string filePath) where T : class {
            var serializer = new XmlSerializer(typeof(T));
            // FileMode.Create overwrites any existing file. The inner using block disposes the
            // XmlWriter, which flushes it, before the file stream is closed.
            using (var outputFile = File.Open(filePath, FileMode.Create, FileAccess.Write)) {
                using (var xmlWriter = XmlWriter.Create(outputFile, XmlWriterSettings)) {
                    serializer.Serialize(xmlWriter, value, EmptyNamespaces);
                }
            }
        }

        private static XmlSerializerNamespaces CreateEmptyNamespaces() {
            var ns = new XmlSerializerNamespaces();
            ns.Add(string.Empty, string.Empty);
            return ns;
        }
    }
}
