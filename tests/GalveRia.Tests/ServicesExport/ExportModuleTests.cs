using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Data;
using Data.DocumentSegments;
using Data.Interfaces;
using DevExpress.XtraRichEdit;
using GalveRia.Tests.DocumentSegments;
using Services.Export;
using Services.Export.Contracts;
using Services.Export.Contracts.Models;
using Services.Export.Encoding;
using Unity;
using Xunit;

namespace GalveRia.Tests.ServicesExport
{
    /// <summary>
    /// Export as ExportModule registers it: the custom XBRL file name that authorities with custom
    /// naming ask for, the exporter factory's answer to a format nothing exports, and the encoding
    /// the XBRL instance is written with, and Export DOCX's Word file.
    /// </summary>
    public class ExportModuleTests
    {
        private static IUnityContainer CreateContainer()
        {
            var container = new UnityContainer();
            new ExportModule(container).Initialize();
            return container;
        }

        [Fact]
        public void CustomXbrlNameIsBuiltFromTheReportAndItsTaxonomy()
        {
            var container = CreateContainer();
            var provider = container.Resolve<ICustomXbrlFileNameProvider>();

            var name = provider.CreateCustomXbrlName("Bank", "0049", new DateTime(2020, 12, 31), "CSBPXX", "IFRS", "Final", "Individual");

            Assert.Same(provider, container.Resolve<ICustomXbrlFileNameProvider>());
            Assert.Equal("COFREP-B0049-2020-12-CSBPXX-01-I-F-I", name);
            Assert.EndsWith("-00-I-F-I", provider.CreateCustomXbrlName("Bank", "0049", new DateTime(2020, 12, 31), "CSXXXX", "IFRS", "Final", "Individual"));
            Assert.Equal(name + "-XX-01-.xbrl", provider.GetCustomXbrlFileName(name, ".xbrl"));
        }

        [Fact]
        public void FormatWithNoExporterIsRefused()
        {
            var exporterFactory = CreateContainer().Resolve<Func<string, IDocumentExporter>>();

            Assert.Throws<ResolutionFailedException>(() => exporterFactory("rtf"));
        }

        [Fact]
        public void InstanceDeclaresItsEncodingInUpperCase()
        {
            var output = new MemoryStream();
            using (var writer = XmlWriter.Create(output, new XmlWriterSettings { Encoding = new UpperCaseUTF8Encoding(false) }))
            {
                writer.WriteElementString("xbrl", string.Empty);
            }

            var text = new StreamReader(new MemoryStream(output.ToArray())).ReadToEnd();
            Assert.StartsWith("<?xml version=\"1.0\" encoding=\"UTF-8\"?>", text);
            Assert.Equal((byte)'<', output.ToArray()[0]);
        }

        /// <summary>
        /// Export DOCX as its exporter writes a one-segment report (the document is the program's
        /// RatDocument with only its repositories set, as Mono can't construct one): a Word file
        /// with a paragraph for each of the report's, its line break a w:br, and a bookmark over its
        /// text.
        /// </summary>
        [Fact]
        public void DocxExportWritesTheReportsParagraphsAsAWordFile()
        {
            var container = JoinedModules.CreateWithServices();
            new ExportModule(container).Initialize();
            var document = DocumentSegmentsModuleTests.AddDocument(container);
            DocumentSegmentsModuleTests.SetBackingField(document, nameof(RatDocument.TagAnchors), container.Resolve<ITagAnchorsRepository>());
            var content = new RichEditDocumentServer().Document;
            var revenue = content.InsertText(content.Range.Start, "Revenue");
            content.InsertText(content.Range.End, "\rProfit for\vthe year");
            content.Bookmarks.Create(revenue, "Revenue");
            document.DocumentSegments.Add(new RaSegmentContent(Guid.NewGuid(), content));
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".docx");

            container.Resolve<Func<string, IDocumentExporter>>()("docx").Export(document, new ExportSettings(path));

            XNamespace w = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
            using (var zip = new ZipArchive(File.OpenRead(path)))
            {
                var body = XDocument.Load(zip.GetEntry("word/document.xml").Open());
                Assert.Equal(new[] { "Revenue", "Profit for\vthe year" },
                    body.Descendants(w + "p").Select(p => string.Concat(p.Descendants().Select(e => e.Name == w + "br" ? "\v" : e.Name == w + "t" ? e.Value : null))));
                Assert.Equal("Revenue", body.Descendants(w + "bookmarkStart").Single().Attribute(w + "name").Value);
            }
            File.Delete(path);
        }
    }
}
