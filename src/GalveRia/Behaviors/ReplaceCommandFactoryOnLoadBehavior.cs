/*
 * Replaces the rich edit control's command factory service with a
 * CustomRichEditCommandFactoryService once the control has loaded. The behavior fetches its four
 * document services from the service locator lazily, on first use. It then passes them to the
 * custom factory together with the control and the factory service registered at that moment.
 */
namespace GalveRia.Behaviors
{
    using System.Windows;
    using System.Windows.Interactivity;
    using DevExpress.Xpf.RichEdit;
    using DevExpress.XtraRichEdit.Services;
    using DocumentSegments.Contracts;
    using CommonServiceLocator;
    using GalveRia.Commands;
    using Services.Contracts.CurrentDocument;
    using Services.Presentation.Contracts;

    public sealed class ReplaceCommandFactoryOnLoadBehavior : Behavior<RichEditControl>
    {
        private ICurrentDocumentService _currentDocumentService;

        private IRaSegmentHierarchyService _segmentHierarchyService;

        private IStylesSnapshotProcessor _stylesSnapshotProcessor;

        private IReportOptionsSnapshotProcessor _reportOptionsSnapshotProcessor;

        /// <summary>
        /// Each of these properties resolves its service the first time it is read and caches it in
        /// the backing field; the first reads happen inside OnLoaded.
        /// </summary>
        private ICurrentDocumentService CurrentDocumentService
            => _currentDocumentService ??
               (_currentDocumentService = ServiceLocator.Current.GetInstance<ICurrentDocumentService>());

        private IRaSegmentHierarchyService SegmentHierarchyService
            => _segmentHierarchyService ??
               (_segmentHierarchyService = ServiceLocator.Current.GetInstance<IRaSegmentHierarchyService>());

        private IStylesSnapshotProcessor StylesSnapshotProcessor
            => _stylesSnapshotProcessor ??
               (_stylesSnapshotProcessor = ServiceLocator.Current.GetInstance<IStylesSnapshotProcessor>());

        private IReportOptionsSnapshotProcessor ReportOptionsSnapshotProcessor
            => _reportOptionsSnapshotProcessor ??
               (_reportOptionsSnapshotProcessor =
                   ServiceLocator.Current.GetInstance<IReportOptionsSnapshotProcessor>());

        /// <summary>
        /// Called after the behavior is attached to an AssociatedObject.
        /// </summary>
        /// <remarks>
        /// Override this to hook up functionality to the AssociatedObject.
        /// </remarks>
        protected override void OnAttached()
        {
            // The weak subscription means the control's event does not keep the behavior alive,
            // and the real work waits for Loaded rather than running here.
            WeakEventManager<RichEditControl, RoutedEventArgs>.AddHandler(AssociatedObject, "Loaded", OnLoaded);
        }

        /// <summary>
        /// Called when the behavior is being detached from its AssociatedObject, but before it has actually occurred.
        /// </summary>
        /// <remarks>
        /// Override this to unhook functionality from the AssociatedObject.
        /// </remarks>
        protected override void OnDetaching()
        {
            WeakEventManager<RichEditControl, RoutedEventArgs>.RemoveHandler(AssociatedObject, "Loaded", OnLoaded);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The template is applied first so the control is fully built before its services are
            // read and replaced.
            AssociatedObject.ApplyTemplate();
            // GetService is evaluated before ReplaceService, so the custom factory receives
            // whichever factory is registered at that moment. A later Loaded event therefore wraps
            // the factory that the previous one installed.
            AssociatedObject.ReplaceService<IRichEditCommandFactoryService>(
                new CustomRichEditCommandFactoryService(
                    AssociatedObject,
                    AssociatedObject.GetService<IRichEditCommandFactoryService>(),
                    CurrentDocumentService,
                    SegmentHierarchyService,
                    StylesSnapshotProcessor,
                    ReportOptionsSnapshotProcessor)
            );
        }
    }
}
