using System;
using System.Threading.Tasks;
using Common.Events;
using Data;
using Data.DocumentSegments;
using Data.Events;
using DocumentSegments.Contracts;
using DocumentSegments.Contracts.CommandsAndQueries;
using Prism.Events;
using Services.Contracts.CurrentDocument;
using Services.Presentation;
using Services.Presentation.Contracts;
using Services.Presentation.Contracts.Events;
using Unity;
using Xunit;

namespace GalveRia.Tests.ServicesPresentation
{
    /// <summary>
    /// The presentation services as PresentationServicesModule registers them: the application
    /// mode, and the editor state that follows the current document. (A document can't be
    /// made under Mono: its author settings hold a WPF font; nor can a Telerik table.)
    /// </summary>
    public sealed class PresentationServicesModuleTests
    {
        private readonly IUnityContainer _container = new UnityContainer();
        private readonly CurrentDocumentService _currentDocument = new CurrentDocumentService();
        private readonly SegmentHierarchy _segmentHierarchy = new SegmentHierarchy();

        public PresentationServicesModuleTests()
        {
            // What the Bootstrapper, ServicesModule and DocumentSegmentsModule register; the last two
            // don't build yet, so the current document and the segment hierarchy stand in here.
            _container.RegisterInstance<IEventAggregator>(new EventAggregator());
            _container.RegisterInstance<ICurrentDocumentService>(_currentDocument);
            _container.RegisterInstance<IRaSegmentHierarchyService>(_segmentHierarchy);
            _container.RegisterFactory<INewCurrentDocumentEditorService>(c => c.Resolve(
                typeof(ICurrentDocumentService).Assembly.GetType("Services.CurrentDocument.NewCurrentDocumentEditorService", true)));

            // The module's last step builds AnchorSelectionMonitor, whose anchor services take
            // ServicesModule's editor service; that holds the DevExpress editor, a WPF control that
            // can't load without PresentationFramework (Mono). Every registration comes before it.
            var exception = Record.Exception(() => new PresentationServicesModule(_container).Initialize());
            Assert.True(exception is null || exception.ToString().Contains("PresentationFramework") || exception.ToString().Contains("TypeLoadException"), exception?.ToString());
        }

        private sealed class CurrentDocumentService : ICurrentDocumentService
        {
            public IRatDocument CurrentDocument { get; set; }
            public Guid CurrentHierarchyItemId { get; set; }
            public bool IsDpmDocument { get; set; }
            public Task SetActiveSegmentAsync(Guid segmentId) => Task.FromResult(0);
        }

        private sealed class SegmentHierarchy : IRaSegmentHierarchyService
        {
            public SegmentType Execute(GetSegmentTypeQuery query) => throw new NotSupportedException();
            public bool Execute(IsSegmentContentAllowedToBeEditedInReportQuery query) => throw new NotSupportedException();
            public void Execute(AddNewRootSegmentWithoutContentCommand command) => throw new NotSupportedException();
            public void Execute(UpdateSegmentItemTimeStampCommand command) => throw new NotSupportedException();
            public void Execute(SynchronizeDocumentSegmentsCommand command) => throw new NotSupportedException();
            public void Execute(FillSegmentEmptyTimeStampsCommand command) => throw new NotSupportedException();
            public string Execute(GetSegmentItemFullNameQuery query) => throw new NotSupportedException();
            public int Execute(GetSegmentItemOrderQuery query) => throw new NotSupportedException();
        }

        /// <summary>
        /// What DomainEvents does with the container's handlers; its UI-context step needs WPF, and
        /// this event has no UI-context handlers.
        /// </summary>
        private void Raise<T>(T @event) where T : IDomainEvent
        {
            foreach (var handler in _container.ResolveAll<IHandles<T>>())
            {
                handler.Handle(@event);
            }
        }

        [Theory]
        [InlineData(true, false, ApplicationMode.ReportAutomation)]
        [InlineData(false, true, ApplicationMode.XBRLTagging)]
        [InlineData(true, true, ApplicationMode.All)]
        public void The_start_up_flags_choose_one_mode_that_every_resolver_sees(bool isReportAutomation, bool isXbrlTagging, ApplicationMode mode)
        {
            _container.Resolve<IApplicationModeState>().Initialize(isReportAutomation, isXbrlTagging);

            Assert.Equal(mode, _container.Resolve<IApplicationModeState>().ApplicationMode);
        }

        [Fact]
        public void With_no_document_every_page_layout_change_is_refused_and_the_layout_is_invalidated()
        {
            var state = _container.Resolve<IDocumentEditorState>();
            var invalidated = 0;
            _container.Resolve<IEventAggregator>().GetEvent<EditorLayoutInvalidatedEvent>().Subscribe(_ => invalidated++);

            Raise(new CurrentDocumentChangedEvent(null));

            Assert.Equal(DocumentEditorMode.NoDocument, state.EditorMode);
            Assert.False(state.PageLayoutControl.IsChangeAllowed);
            Assert.False(state.PageLayoutControl.IsSizeChangeAllowed);
            Assert.Equal(1, invalidated);
        }
    }
}
