using System;
using System.Drawing;
using System.IO;
using Data;
using Data.DocumentSegments;
using Data.Interfaces;
using GalveRia.Tests.DocumentSegments;
using Services.Presentation;
using Unity;
using Xunit;

namespace GalveRia.Tests.Styles
{
    /// <summary>
    /// Segments share their styles when the current segment changes
    /// (DocumentStylesSynchronizationService), but each keeps its own style colours; a stylesheet
    /// exported from one report loads into another.
    /// </summary>
    public class StyleSheetSynchronizationTests
    {
        [Fact]
        public void SynchronizingWithoutColorCopiesTheStyleButKeepsTheTargetsColours()
        {
            var container = new UnityContainer();
            new DataModule(container).Initialize();
            var factory = container.Resolve<IDocumentFactory>();
            var source = factory.CreateDocument();
            var target = factory.CreateDocument();
            source.ParagraphStyles["Normal"].Bold = true;
            source.ParagraphStyles["Normal"].ForeColor = Color.Red;
            target.ParagraphStyles["Normal"].ForeColor = Color.Blue;

            new StyleSheet(source).Synchronize(target, color: false);

            Assert.True(target.ParagraphStyles["Normal"].Bold);
            Assert.Equal(Color.Blue, target.ParagraphStyles["Normal"].ForeColor);
        }

        /// <summary>
        /// Options' stylesheet Export and Load (StylesheetLoadService): the exported Word file
        /// carries the report's styles, so another report's current segment takes them, parents
        /// kept (a file without the Normal style isn't taken as a stylesheet). The reports are the
        /// program's RatDocument with only their segments set, as Mono can't construct one.
        /// </summary>
        [Fact]
        public void AStylesheetExportedFromOneReportLoadsIntoAnother()
        {
            var container = JoinedModules.CreateWithServices();
            JoinedModules.Initialize(new PresentationServicesModule(container));
            var factory = container.Resolve<IDocumentFactory>();
            var source = DocumentSegmentsModuleTests.AddDocument(container);
            var sourceContent = factory.CreateDocument();
            var noteHeading = sourceContent.ParagraphStyles.CreateNew();
            noteHeading.Name = "Note Heading";
            noteHeading.Parent = sourceContent.ParagraphStyles["Normal"];
            sourceContent.ParagraphStyles.Add(noteHeading);
            source.DocumentSegments.Add(new RaSegmentContent(Guid.NewGuid(), sourceContent));
            var target = DocumentSegmentsModuleTests.AddDocument(container);
            target.DocumentSegments.Add(new RaSegmentContent(Guid.NewGuid(), factory.CreateDocument()));
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".docx");
            const string service = "Services.Presentation.DocumentStyles.IStylesheetLoadService";
            var stylesheets = JoinedModules.ResolveInternal(container, service);

            JoinedModules.Call(stylesheets, service, "ExportStylesheet", source, path);
            JoinedModules.Call(stylesheets, service, "LoadStylesheet", path, target);

            Assert.Equal("Normal", target.CurrentSegment.NewContent.ParagraphStyles["Note Heading"].Parent.Name);
            File.Delete(path);
        }
    }
}
