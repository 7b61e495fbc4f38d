using System;
using System.Reflection;
using Data.Enums;
using DevExpress.XtraRichEdit.Model;
using FormatProviders.Xbrl;
using FormatProviders.Xbrl.Contracts;
using Unity;
using Xunit;

namespace GalveRia.Tests.FormatProvidersXbrl
{
    /// <summary>
    /// The XBRL exporters as FormatProvidersXbrlModule registers them after the modules the
    /// Bootstrapper lists before it. A document can't be built under Mono (its author settings carry
    /// a WPF FontFamily), so the exporters' own services are followed instead: the text filter
    /// every fact value goes through, the choice of fact writer by data type and the step from one
    /// paragraph to the next. The services are internal, so they are named by type name.
    /// </summary>
    public class FormatProvidersXbrlModuleTests
    {
        private static readonly Assembly Program = typeof(IXbrlDocumentExporter).Assembly;

        private static IUnityContainer CreateContainer()
        {
            var container = Tagging.TaggingModuleTests.CreateContainer();
            new FormatProvidersXbrlModule(container).Initialize();
            return container;
        }

        private static object Resolve(IUnityContainer container, string typeName) =>
            container.Resolve(Program.GetType(typeName, throwOnError: true), null);

        [Fact]
        public void FactTextLosesTheControlCharactersXmlDoesNotAllow()
        {
            var container = CreateContainer();
            var filter = Resolve(container, "FormatProviders.Xbrl.Export.ITextFilteringService");

            var filtered = filter.GetType().GetMethod("RemoveInvalidForXmlCharacters").Invoke(filter, new object[] { "Revenue\x0B 2024\x08\x0C" });

            Assert.Equal("Revenue 2024", filtered);
            Assert.NotNull(container.Resolve<IXbrlDocumentExporter>());
        }

        [Fact]
        public void EnumerationQNameAndUntypedFactsAreWrittenAsText()
        {
            var exporterType = Program.GetType("FormatProviders.Xbrl.Export.InlineXbrl.TagAnchorExporters.ITagAnchorExporter", throwOnError: true);
            var contextType = Program.GetType("FormatProviders.Xbrl.Export.InlineXbrl.IInlineXbrlExportingContext", throwOnError: true);
            var factory = (Delegate)CreateContainer().Resolve(typeof(Func<,,>).MakeGenericType(typeof(DataType), contextType, exporterType), null);

            // Each writer is built and fails only for want of an exporting context, which names
            // the writer that was chosen.
            string WriterFor(DataType dataType) =>
                Assert.IsType<ResolutionFailedException>(Record.Exception(() => factory.DynamicInvoke(dataType, null)).InnerException).TypeRequested;

            Assert.Equal("TextTagAnchorExporter", WriterFor(DataType.Enumeration));
            Assert.Equal("TextTagAnchorExporter", WriterFor(DataType.QName));
            Assert.Equal("TextTagAnchorExporter", WriterFor(DataType.NotSet));
            Assert.Equal("NumericTagAnchorExporter", WriterFor(DataType.Numeric));
        }

        [Fact]
        public void TheSecondToLastParagraphHasTheLastParagraphAsItsNext()
        {
            // The paragraph exporter closes the tags that end where the next paragraph starts.
            var pieceTable = new DocumentModel().MainPieceTable;
            for (var i = 0; i < 3; i++)
            {
                pieceTable.Paragraphs.Add(new Paragraph(pieceTable) { Index = new ParagraphIndex(i) });
            }
            var tryGetNextParagraph = Program.GetType("FormatProviders.Xbrl.Export.InlineXbrl.Extensions.ParagraphExtensions", throwOnError: true).GetMethod("TryGetNextParagraph");

            Assert.Same(pieceTable.Paragraphs[2], tryGetNextParagraph.Invoke(null, new object[] { pieceTable.Paragraphs[1] }));
            Assert.Null(tryGetNextParagraph.Invoke(null, new object[] { pieceTable.Paragraphs[2] }));
        }
    }
}
