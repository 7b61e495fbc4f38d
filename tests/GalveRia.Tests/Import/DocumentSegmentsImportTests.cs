using System.Linq;
using Data;
using Data.DocumentSegments;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;
using GalveRia.Tests.DocumentSegments;
using Services.Import.Contracts;
using Services.Presentation;
using Services.Presentation.Contracts;
using SuccincT.Options;
using Unity;
using Xunit;

namespace GalveRia.Tests.Import
{
    /// <summary>
    /// Importing a Word document into a report as ImportModule registers it, among the modules it
    /// rests on (the document is the program's RatDocument with only its segments set, as Mono
    /// can't construct one). The segment hierarchy service it adds segments through reaches
    /// MessageService (WPF's MessageBoxResult), so under Mono the test is reported skipped.
    /// </summary>
    public class DocumentSegmentsImportTests
    {
        [WindowsFact]
        public void Outside_xbrl_tagging_an_import_adds_one_segment_typed_by_its_first_section_and_drops_the_hidden_content()
        {
            var container = JoinedModules.CreateWithServices();
            JoinedModules.InitializeDocumentSegments(container);
            JoinedModules.Initialize(new PresentationServicesModule(container));
            container.Resolve<IApplicationModeState>().Initialize(true, false);
            var document = DocumentSegmentsModuleTests.AddDocument(container);
            var source = new RichEditDocumentServer().Document;
            source.Sections.First().StartType = SectionStartType.Continuous;

            container.Resolve<IDocumentSegmentsImportService>().ImportDocumentAsSingleSegment(
                source, document, Option<Document>.Some(new RichEditDocumentServer().Document));

            var segment = (IRaSegment)document.DocumentSegments.SegmentHierarchy.Root.Children.Single();
            Assert.Equal(SegmentType.ContinuousSection, segment.SegmentType);
            Assert.False(segment.IsHidden);
            var content = document.DocumentSegments.GetAllSegments().Single();
            Assert.Equal(segment.Id, content.SegmentId);
            Assert.Same(source, content.NewContent);
        }
    }
}
