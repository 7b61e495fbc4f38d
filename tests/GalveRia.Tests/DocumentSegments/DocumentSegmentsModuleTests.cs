/*
 * Starts DataModule, ServicesModule and DocumentSegmentsModule in one Unity container, puts a bare
 * RatDocument in the documents repository, and drives segment-hierarchy command and query handlers
 * against it. StartModules must run before AddDocument, which resolves the segments and documents
 * repositories from that container; the handlers then find the document by its Id. Each test
 * builds its own container and document, so no state is shared between tests.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Common.ServiceInfrastructure;
using Data;
using Data.DocumentSegments;
using Data.Interfaces;
using DocumentSegments;
using DocumentSegments.Contracts.CommandsAndQueries;
using Polly.Registry;
using Prism.Events;
using Prism.Logging;
using Services;
using Services.Application;
using SuccincT.Options;
using Unity;
using Xunit;

namespace GalveRia.Tests.DocumentSegments
{
    /// <summary>
    /// The segment hierarchy's handlers as DocumentSegmentsModule registers them, after the modules
    /// it depends on. Mono stops each module at its first registration that loads WPF; the
    /// hierarchy handlers are registered before that. A RatDocument can't be constructed under
    /// Mono (its author settings hold a WPF FontFamily), so the document is the program's
    /// RatDocument with only its segments repository, from DataModule, set.
    /// </summary>
    public class DocumentSegmentsModuleTests
    {
        /// <summary>
        /// Discards every message, so module start-up can log without output.
        /// </summary>
        private sealed class Logger : ILoggerFacade
        {
            public void Log(string message, Category category, Priority priority)
            {
            }
        }

        internal static IUnityContainer StartModules()
        {
            var container = new UnityContainer();
            // These three instances are registered before any module starts, so the modules can
            // resolve them.
            container.RegisterInstance<ILoggerFacade>(new Logger());
            container.RegisterInstance<IEventAggregator>(new EventAggregator());
            container.RegisterInstance<IPolicyRegistry<string>>(new PolicyRegistry());
            // Record.Exception swallows the error of a module that stops early, keeping what it
            // registered before; DataModule and ServicesModule are not wrapped, so their failure
            // fails the test.
            Record.Exception(() => new ServicesApplicationModule(container).Initialize());
            new DataModule(container).Initialize();
            new ServicesModule(container).Initialize();
            Record.Exception(() => new DocumentSegmentsModule(container, null).Initialize());
            return container;
        }

        internal static RatDocument AddDocument(IUnityContainer container)
        {
            // Created without running a constructor, so every field keeps its default except the
            // two set below.
            var document = (RatDocument)FormatterServices.GetUninitializedObject(typeof(RatDocument));
            SetBackingField(document, nameof(RatDocument.Id), Guid.NewGuid());
            // The segments repository from DataModule; the tests read the hierarchy through this
            // property after the handlers run.
            SetBackingField(document, nameof(RatDocument.DocumentSegments), container.Resolve<IDocumentSegmentsRepository>());
            container.Resolve<IRatDocumentsRepository>().Add(document);
            return document;
        }

        /// <summary>
        /// Writes the auto-property's backing field by its generated name; for a property without
        /// one, GetField returns null and SetValue throws.
        /// </summary>
        internal static void SetBackingField(RatDocument document, string property, object value) =>
            typeof(RatDocument).GetField($"<{property}>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(document, value);

        internal static T Handler<T>(IUnityContainer container, string name) =>
            (T)JoinedModules.ResolveInternal(container, "DocumentSegments.Services.Hierarchy.Handlers." + name);

        [Fact]
        public void RootSegmentsAddedWithoutContentTakeTheFirstFreeDefaultNameInOrder()
        {
            var container = StartModules();
            var document = AddDocument(container);
            var addSegment = Handler<ICommandHandler<AddNewRootSegmentWithoutContentCommand>>(container, "IAddNewRootSegmentWithoutContentCommandHandler");
            var getFullName = Handler<IQueryHandler<GetSegmentItemFullNameQuery, string>>(container, "IGetSegmentItemFullNameQueryHandler");
            var first = Guid.NewGuid();
            var second = Guid.NewGuid();

            addSegment.Execute(new AddNewRootSegmentWithoutContentCommand(document.Id, first, SegmentType.Section));
            addSegment.Execute(new AddNewRootSegmentWithoutContentCommand(document.Id, second, SegmentType.Page));

            // Both segments are expected to start from the default name; the second finds it taken
            // and gets the suffix (2), whatever its segment type.
            Assert.Equal("New Segment", getFullName.Execute(new GetSegmentItemFullNameQuery(document.Id, first)));
            Assert.Equal("New Segment (2)", getFullName.Execute(new GetSegmentItemFullNameQuery(document.Id, second)));
            // Siblings are sorted by Order, which shows the order they were added in.
            var segments = document.DocumentSegments.SegmentHierarchy.Root.Children.OrderBy(s => s.Order).ToList();
            Assert.Equal(new[] { first, second }, segments.Select(s => s.Id));
            Assert.Equal(SegmentType.Page, ((IRaSegment)segments[1]).SegmentType);
        }

        [Fact]
        public void AWordImportAddsAnImportedSegmentAndAHiddenSectionAfterIt()
        {
            var container = StartModules();
            var document = AddDocument(container);
            var addSegment = Handler<ICommandHandler<AddNewRootSegmentWithoutContentCommand>>(container, "IAddNewRootSegmentWithoutContentCommandHandler");
            var imported = Guid.NewGuid();
            var hidden = Guid.NewGuid();

            // One command yields two root segments: the given id and, from the Some option, the
            // hidden id.
            addSegment.Execute(new AddNewRootSegmentWithoutContentCommand(document.Id, imported, SegmentType.Page, false, false, true, Option<Guid>.Some(hidden)));

            var segments = document.DocumentSegments.SegmentHierarchy.Root.Children.OrderBy(s => s.Order).Cast<IRaSegment>().ToList();
            Assert.Equal(new[] { imported, hidden }, segments.Select(s => s.Id));
            Assert.Equal(new[] { "Imported", "Hidden" }, segments.Select(s => s.Name));
            Assert.False(segments[0].IsHidden);
            Assert.True(segments[1].IsHidden);
            // The hidden segment is a Section although the command named Page.
            Assert.Equal(SegmentType.Section, segments[1].SegmentType);
        }
    }
}
