using System.Drawing.Printing;
using Common.Events;
using Data.Events;
using DevExpress.XtraRichEdit;
using Prism.Events;
using RefreshLinks;
using Services.Presentation;
using Services.Presentation.Contracts;
using Services.Presentation.Contracts.Events;
using Unity;
using Xunit;

namespace GalveRia.Tests.ServicesPresentation
{
    /// <summary>
    /// The presentation services as PresentationServicesModule registers them after the modules it
    /// rests on: the application mode, the page layout, and the editor state that follows the
    /// current document.
    /// The editor mode handler takes ServicesModule's current document service, which reaches
    /// MessageService (its members return WPF's MessageBoxResult), so that test runs on Windows
    /// only. (A document can't be made under Mono: its author settings hold a WPF font.)
    /// </summary>
    public sealed class PresentationServicesModuleTests
    {
        private readonly IUnityContainer _container = JoinedModules.CreateWithServices();

        public PresentationServicesModuleTests()
        {
            JoinedModules.Initialize(new RefreshLinksModule(_container));
            JoinedModules.InitializeDocumentSegments(_container);
            JoinedModules.Initialize(new PresentationServicesModule(_container));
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

        [WindowsFact]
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
        [Fact]
        public void A_segments_content_gets_the_default_page_layout_in_every_section()
        {
            var content = new RichEditDocumentServer().Document;
            var section = content.Sections[0];
            section.Page.Landscape = true;
            section.Margins.Left = 5f;

            _container.Resolve<IDocumentPageLayoutService>().SetDefaultLayout(content);

            Assert.False(section.Page.Landscape);
            Assert.Equal(PaperKind.A4, section.Page.PaperKind);
            Assert.Equal(new[] { 2.54f, 2.54f, 1.905f, 1.905f }, new[] { section.Margins.Top, section.Margins.Bottom, section.Margins.Left, section.Margins.Right });
        }
    }
}
