using System;
using System.IO;
using System.Xml;
using Services.Export;
using Services.Export.Contracts;
using Services.Export.Encoding;
using Unity;
using Xunit;

namespace GalveRia.Tests.ServicesExport
{
    /// <summary>
    /// Export as ExportModule registers it: the custom XBRL file name that authorities with custom
    /// naming ask for, the exporter factory's answer to a format nothing exports, and the encoding
    /// the XBRL instance is written with.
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
    }
}
