/*
 * Colors the Border that hosts the editor according to the tag state of the current document
 * segment. Whenever the current segment changes or a refresh of tagged state is requested, it
 * picks one of three palette brushes and applies it through the UI context.
 */
namespace GalveRia.Behaviors
{
    using System;
    using System.Linq;
    using System.Windows.Controls;
    using System.Windows.Interactivity;
    using System.Windows.Media;
    using Common;
    using Common.Events;
    using Common.Extensions;
    using Data;
    using Data.Events;
    using DocumentSegments.Contracts.Events;
    using CommonServiceLocator;
    using Presentation.Common;
    using Services.Contracts.CurrentDocument;

    public sealed class RichEditControlBackgroundBehavior : Behavior<Border>
    {
        private readonly ICurrentDocumentService _currentDocumentService;

        private readonly IContext _context;

        public RichEditControlBackgroundBehavior()
        {
            _currentDocumentService =  ServiceLocator.Current.GetInstance<ICurrentDocumentService>();
            _context = ServiceLocator.Current.GetInstance<IContext>();
        }

        protected override void OnAttached()
        {
            base.OnAttached();

            // Both events lead to the same recomputation, and the event data itself is not used.
            DomainEvents.Register<CurrentDocumentSegmentChangedEvent>(Handle);
            DomainEvents.Register<RefreshSegmentItemTaggedStateRequestedEvent>(Handle);
        }

        private void Handle(CurrentDocumentSegmentChangedEvent @event)
        {
            Handle();
        }

        private void Handle(RefreshSegmentItemTaggedStateRequestedEvent @event)
        {
            Handle();
        }

        private void Handle()
        {           
            // The brush is chosen on the thread that raised the event, and only the assignment is
            // marshalled through the context.
            var brush = GetBackgroundBrush();
            
            // set the background for current segment using the context, which will be attached to the main/UI thread
            _context.Invoke(() => AssociatedObject.Background = brush);
        }

        private Brush GetBackgroundBrush()
        {
            var document = _currentDocumentService.CurrentDocument;

            var currentSegmentId = document.CurrentSegment.SegmentId;
            
            // A tagged segment takes precedence over a tagged ancestor folder; when neither is
            // tagged, the default segment brush is used.
            if (IsSegmentItemTagged(document, currentSegmentId))
            {
                return EditorPalette.Current.TaggedSegmentBackgroundBrush;
            }

            var hasTaggedAncestor =
                document.DocumentSegments.SegmentHierarchy.Root.GetAncestorFolders(currentSegmentId)
                    .Any(f => IsSegmentItemTagged(document, f.Id));

            return hasTaggedAncestor
                ? EditorPalette.Current.TaggedFolderSegmentBackgroundBrush
                : EditorPalette.Current.SegmentBackgroundBrush;
        }

        private static bool IsSegmentItemTagged(IRatDocument document, Guid segmentItemId)
        {
            // Tag anchors are looked up by the segment or folder id as a string, and a missing
            // anchor or one with no tags counts as untagged.
            var segmentTagAnchor = document.TagAnchors.TryFind(segmentItemId.ToString());

            return segmentTagAnchor != null && segmentTagAnchor.Tags.IsNotEmpty();
        }
    }
}
