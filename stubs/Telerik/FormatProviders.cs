// Stands in for Telerik UI for WPF (not served by any registry here): the document format
// providers. XAML is read and written by reflection over the element tree (element per type,
// attribute per property); plain text, HTML, DOCX and PDF are written from the text of the
// paragraphs and tables, without formatting.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using Telerik.Windows.Documents.Model;

namespace Telerik.Windows.Documents.FormatProviders
{
    public interface IDocumentFormatProvider
    {
        string Name { get; }
        IEnumerable<string> SupportedExtensions { get; }
        bool CanImport { get; }
        bool CanExport { get; }
        RadDocument Import(Stream input);
        void Export(RadDocument document, Stream output);
    }

    public abstract class DocumentFormatProviderBase : IDocumentFormatProvider
    {
        public abstract string Name { get; }
        public abstract IEnumerable<string> SupportedExtensions { get; }
        public virtual bool CanImport => true;
        public virtual bool CanExport => true;

        public abstract RadDocument Import(Stream input);

        public abstract void Export(RadDocument document, Stream output);

        public RadDocument Import(byte[] input)
        {
            using (var stream = new MemoryStream(input)) return Import(stream);
        }

        public byte[] Export(RadDocument document)
        {
            using (var stream = new MemoryStream())
            {
                Export(document, stream);
                return stream.ToArray();
            }
        }

        /// <summary>The text of each paragraph, and of each table row with cells joined by tabs.</summary>
        protected static IEnumerable<string> Lines(RadDocument document)
        {
            foreach (var block in document.EnumerateChildrenOfType<Block>())
            {
                if (block is Paragraph paragraph && paragraph.GetParentOfType<Table>() == null)
                {
                    yield return TextOf(paragraph);
                }
                else if (block is Table table && table.GetParentOfType<Table>() == null)
                {
                    foreach (var row in table.Rows) yield return string.Join("\t", row.Cells.Select(TextOf));
                }
            }
        }

        protected static string TextOf(DocumentElement element) => string.Concat(element.EnumerateChildrenOfType<Span>().Select(s => s.Text));

        /// <summary>A document of one section with a paragraph per line.</summary>
        protected static RadDocument FromLines(IEnumerable<string> lines)
        {
            var document = new RadDocument();
            var section = new Section();
            document.Sections.Add(section);
            foreach (var line in lines)
            {
                var paragraph = new Paragraph();
                if (line.Length > 0) paragraph.Inlines.Add(new Span(line));
                section.Blocks.Add(paragraph);
            }
            return document;
        }
    }
}

namespace Telerik.Windows.Documents.FormatProviders.Txt
{
    public class TxtFormatProvider : DocumentFormatProviderBase
    {
        public override string Name => "TxtFormatProvider";
        public override IEnumerable<string> SupportedExtensions => new[] { ".txt" };

        public override RadDocument Import(Stream input)
        {
            var text = new StreamReader(input).ReadToEnd();
            return FromLines(text.Replace("\r\n", "\n").Split('\n'));
        }

        public RadDocument Import(string text) => FromLines(text.Replace("\r\n", "\n").Split('\n'));

        public override void Export(RadDocument document, Stream output)
        {
            var writer = new StreamWriter(output, new UTF8Encoding(false));
            writer.Write(Export(document));
            writer.Flush();
        }

        public new string Export(RadDocument document) => string.Join(Environment.NewLine, Lines(document));
    }
}

namespace Telerik.Windows.Documents.FormatProviders.Html
{
    public class HtmlFormatProvider : DocumentFormatProviderBase
    {
        public override string Name => "HtmlFormatProvider";
        public override IEnumerable<string> SupportedExtensions => new[] { ".html", ".htm" };
        /// <summary>
        /// HTML import never works in this stub: CanImport is false and Import always throws
        /// NotSupportedException, unlike Telerik's HtmlFormatProvider, which imports HTML into a
        /// RadDocument.
        /// </summary>
        public override bool CanImport => false;

        public override RadDocument Import(Stream input) => throw new NotSupportedException("HTML import is not part of this stand-in.");

        public override void Export(RadDocument document, Stream output)
        {
            var writer = new StreamWriter(output, new UTF8Encoding(false));
            writer.Write(Export(document));
            writer.Flush();
        }

        public new string Export(RadDocument document) =>
            "<html><body>" + string.Concat(Lines(document).Select(l => "<p>" + System.Net.WebUtility.HtmlEncode(l) + "</p>")) + "</body></html>";
    }
}

namespace Telerik.Windows.Documents.FormatProviders.OpenXml.Docx
{
    /// <summary>Writes and reads the paragraphs' text as a minimal Word document.</summary>
    public class DocxFormatProvider : DocumentFormatProviderBase
    {
        private static readonly XNamespace W = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
        private static readonly Uri DocumentPart = new Uri("/word/document.xml", UriKind.Relative);

        public override string Name => "DocxFormatProvider";
        public override IEnumerable<string> SupportedExtensions => new[] { ".docx" };

        public override RadDocument Import(Stream input)
        {
            using (var package = Package.Open(input, FileMode.Open, FileAccess.Read))
            {
                var part = package.GetPart(DocumentPart);
                var xml = XDocument.Load(part.GetStream());
                // Import keeps only the joined w:t text of each w:p element, so a table cell's
                // paragraph becomes a paragraph of its own and all styles, tables and images are
                // dropped, unlike Telerik's DocxFormatProvider, which rebuilds them in the
                // imported document.
                return FromLines(xml.Descendants(W + "p").Select(p => string.Concat(p.Descendants(W + "t").Select(t => t.Value))));
            }
        }

        public override void Export(RadDocument document, Stream output)
        {
            using (var buffer = new MemoryStream())
            {
                using (var package = Package.Open(buffer, FileMode.Create))
                {
                    var part = package.CreatePart(DocumentPart, "application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml");
                    var body = new XElement(W + "body", Lines(document).Select(line =>
                        new XElement(W + "p", new XElement(W + "r", new XElement(W + "t", new XAttribute(XNamespace.Xml + "space", "preserve"), line)))));
                    using (var stream = part.GetStream()) new XDocument(new XElement(W + "document", new XAttribute(XNamespace.Xmlns + "w", W), body)).Save(stream);
                    package.CreateRelationship(DocumentPart, TargetMode.Internal, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument");
                }
                buffer.Position = 0;
                buffer.CopyTo(output);
            }
        }
    }
}

namespace Telerik.Windows.Documents.FormatProviders.Pdf
{
    public enum PdfContentsCompressionMode
    {
        None,
        Automatic,
        Deflate
    }

    public enum PdfImagesCompressionMode
    {
        None,
        Automatic,
        Deflate,
        Jpeg
    }

    public class PdfExportSettings
    {
        public PdfContentsCompressionMode ContentsCompressionMode { get; set; }
        public int ContentsDeflaterCompressionLevel { get; set; } = 6;
        public PdfImagesCompressionMode ImagesCompressionMode { get; set; }
    }

    /// <summary>Writes the text lines of a document as a PDF in Helvetica, 50 lines a page.</summary>
    public class PdfFormatProvider : DocumentFormatProviderBase
    {
        private const int LinesPerPage = 50;

        public override string Name => "PdfFormatProvider";
        public override IEnumerable<string> SupportedExtensions => new[] { ".pdf" };
        public override bool CanImport => false;
        /// <summary>
        /// Export never reads ExportSettings in this stub, so the compression modes and deflater
        /// level change nothing in the output, whereas Telerik's PdfFormatProvider applies them to
        /// the content and image streams it writes.
        /// </summary>
        public PdfExportSettings ExportSettings { get; set; } = new PdfExportSettings();

        public override RadDocument Import(Stream input) => throw new NotSupportedException("PDF import is not part of this stand-in.");

        public override void Export(RadDocument document, Stream output)
        {
            var landscape = document.SectionDefaultPageOrientation == PageOrientation.Landscape;
            var width = landscape ? 842 : 595;
            var height = landscape ? 595 : 842;
            var pages = Lines(document).Select((line, index) => new { line, index }).GroupBy(x => x.index / LinesPerPage, x => x.line).Select(g => g.ToList()).ToList();
            if (pages.Count == 0) pages.Add(new List<string>());

            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [" + string.Join(" ", pages.Select((p, i) => (4 + i * 2) + " 0 R")) + "] /Count " + pages.Count + " >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>"
            };
            foreach (var page in pages)
            {
                var content = new StringBuilder("BT /F1 10 Tf 14 TL 40 " + (height - 50) + " Td\n");
                foreach (var line in page) content.Append("(" + Escape(line) + ") Tj T*\n");
                content.Append("ET");
                var contentNumber = objects.Count + 2;
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 " + width + " " + height + "] /Resources << /Font << /F1 3 0 R >> >> /Contents " + contentNumber + " 0 R >>");
                objects.Add("<< /Length " + Encoding.GetEncoding(1252).GetByteCount(content.ToString()) + " >>\nstream\n" + content + "\nendstream");
            }

            var encoding = Encoding.GetEncoding(1252);
            var offsets = new List<long>();
            var buffer = new MemoryStream();
            void Write(string text)
            {
                var bytes = encoding.GetBytes(text);
                buffer.Write(bytes, 0, bytes.Length);
            }
            Write("%PDF-1.4\n");
            for (var i = 0; i < objects.Count; i++)
            {
                offsets.Add(buffer.Position);
                Write((i + 1) + " 0 obj\n" + objects[i] + "\nendobj\n");
            }
            var xref = buffer.Position;
            Write("xref\n0 " + (objects.Count + 1) + "\n0000000000 65535 f \n");
            foreach (var offset in offsets) Write(offset.ToString("D10") + " 00000 n \n");
            Write("trailer\n<< /Size " + (objects.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
            buffer.Position = 0;
            buffer.CopyTo(output);
        }

        private static string Escape(string text) => (text ?? string.Empty).Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)").Replace("\t", "    ");
    }
}

namespace Telerik.Windows.Documents.FormatProviders.Xaml
{
    using Telerik.Windows.Documents.FormatProviders;

    /// <summary>Reads and writes a document as XAML: an element per document element, named by its
    /// type in a clr-namespace, with its simple public properties as attributes, properties marked
    /// XamlCompositePropertySerializable as nested elements, and its children inside.</summary>
    public class XamlFormatProvider : DocumentFormatProviderBase
    {
        private const string PresentationNamespace = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";

        public override string Name => "XamlFormatProvider";
        public override IEnumerable<string> SupportedExtensions => new[] { ".xaml" };

        public override RadDocument Import(Stream input) => Paired((RadDocument)Read(XDocument.Load(input).Root));

        public RadDocument Import(string input) => Paired((RadDocument)Read(XDocument.Parse(input).Root));

        public override void Export(RadDocument document, Stream output) => new XDocument(Write(document)).Save(output);

        public new string Export(RadDocument document) => Write(document).ToString(SaveOptions.DisableFormatting);

        private static XElement Write(object value)
        {
            var type = value.GetType();
            var element = new XElement(NameOf(type));
            foreach (var property in SerializableProperties(type))
            {
                var propertyValue = property.GetValue(value);
                if (propertyValue == null) continue;
                if (property.IsDefined(typeof(XamlCompositePropertySerializableAttribute)) && propertyValue is IEnumerable items && !(propertyValue is string))
                {
                    element.Add(new XElement(NameOf(type).Namespace + (type.Name + "." + property.Name), items.Cast<object>().Select(Write)));
                }
                else
                {
                    var converter = TypeDescriptor.GetConverter(property.PropertyType);
                    if (converter.CanConvertTo(typeof(string)) && converter.CanConvertFrom(typeof(string)))
                    {
                        element.SetAttributeValue(property.Name, converter.ConvertToInvariantString(propertyValue));
                    }
                }
            }
            if (value is DocumentElement documentElement)
            {
                foreach (var child in documentElement.Children) element.Add(Write(child));
            }
            return element;
        }

        private static object Read(XElement element)
        {
            var type = TypeOf(element.Name);
            if (type == null) return null;
            var value = Activator.CreateInstance(type);
            var properties = SerializableProperties(type).ToDictionary(p => p.Name);
            foreach (var attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration && a.Name.Namespace == XNamespace.None))
            {
                if (!properties.TryGetValue(attribute.Name.LocalName, out var property)) continue;
                var converter = TypeDescriptor.GetConverter(property.PropertyType);
                if (converter.CanConvertFrom(typeof(string))) property.SetValue(value, converter.ConvertFromInvariantString(attribute.Value));
            }
            foreach (var child in element.Elements())
            {
                var dot = child.Name.LocalName.IndexOf('.');
                if (dot > 0)
                {
                    if (properties.TryGetValue(child.Name.LocalName.Substring(dot + 1), out var property) && property.GetValue(value) is IList list)
                    {
                        foreach (var item in child.Elements().Select(Read).Where(i => i != null)) list.Add(item);
                    }
                }
                else if (value is DocumentElement parent && Read(child) is DocumentElement childElement)
                {
                    parent.Children.Add(childElement);
                }
            }
            return value;
        }

        // Range starts and ends that were written with the same AnnotationID are paired again.
        private static RadDocument Paired(RadDocument document)
        {
            var starts = document.EnumerateChildrenOfType<AnnotationRangeStart>().GroupBy(s => s.AnnotationID).ToDictionary(g => g.Key, g => g.First());
            foreach (var end in document.EnumerateChildrenOfType<AnnotationRangeEnd>())
            {
                if (starts.TryGetValue(end.AnnotationID, out var start)) start.PairWithEnd(end);
            }
            return document;
        }

        private static IEnumerable<PropertyInfo> SerializableProperties(Type type) =>
            type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0 && p.GetSetMethod() != null
                            && (p.IsDefined(typeof(XamlSerializableAttribute)) || p.IsDefined(typeof(XamlCompositePropertySerializableAttribute))
                                || IsPlain(p.PropertyType)));

        private static bool IsPlain(Type type) =>
            type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(System.Windows.Media.Color) || type == typeof(double)
            || type == typeof(System.Windows.FontWeight) || type == typeof(System.Windows.FontStyle) || type == typeof(System.Windows.Size);

        private static XName NameOf(Type type) =>
            XNamespace.Get("clr-namespace:" + type.Namespace + ";assembly=" + type.Assembly.GetName().Name) + type.Name;

        private static Type TypeOf(XName name)
        {
            var local = name.LocalName;
            var ns = name.NamespaceName;
            if (ns.StartsWith("clr-namespace:", StringComparison.Ordinal))
            {
                var clr = ns.Substring("clr-namespace:".Length).Split(';')[0];
                var found = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(clr + "." + local, false)).FirstOrDefault(t => t != null);
                if (found != null) return found;
            }
            return typeof(RadDocument).Assembly.GetTypes().FirstOrDefault(t => t.Name == local && typeof(DocumentElement).IsAssignableFrom(t));
        }
    }
}
