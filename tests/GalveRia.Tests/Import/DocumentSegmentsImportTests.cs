using System.Linq;
using Data;
using Data.DocumentSegments;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;
using GalveRia.Tests.DocumentSegments;
using Services.Import.Contracts;
using Services.Import.DocumentSegments;
using Services.Presentation;
using Services.Presentation.Contracts;
using SuccincT.Options;
using Unity;
using Xunit;

namespace GalveRia.Tests.Import
{
    /// <summary>
    /// Importing a Word document into a report as ImportModule registers it, among the modules it
    /// rests on (the document is the program's RatDocument with only its repositories set, as Mono
    /// can't construct one). The segment hierarchy service it adds segments through reaches
    /// MessageService (WPF's MessageBoxResult), so under Mono that test is reported skipped; the
    /// pass a legacy import ends with, which moves content to its segments and refreshes the
    /// taxonomy references, runs under Mono (with no segments, as Telerik's document model names
    /// WPF types, and no taxonomy in use, as loading one reaches TaxonomyNode's WPF colour).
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

        [Fact]
        public void After_a_legacy_import_a_taxonomy_that_nothing_in_the_report_refers_to_is_no_longer_referenced()
        {
            var container = JoinedModules.CreateWithServices();
            var document = DocumentSegmentsModuleTests.AddDocument(container);
            foreach (var repository in new[] { nameof(RatDocument.TaxonomyReferences), nameof(RatDocument.TypedDomainItems), nameof(RatDocument.XbrlTags),
                nameof(RatDocument.XbrlTuples), nameof(RatDocument.XbrlFootnotes), nameof(RatDocument.TagAnchors) })
            {
                DocumentSegmentsModuleTests.SetBackingField(document, repository, container.Resolve(typeof(RatDocument).GetProperty(repository).PropertyType));
            }

            document.TaxonomyReferences.Add(new TaxonomyIdentifier("unused", "en"));

            container.Resolve<ISegmentContentSynchronizationService>().MoveContentToSegments(document);

            Assert.Empty(document.TaxonomyReferences.GetAllTaxonomies());
        }
    }
}
