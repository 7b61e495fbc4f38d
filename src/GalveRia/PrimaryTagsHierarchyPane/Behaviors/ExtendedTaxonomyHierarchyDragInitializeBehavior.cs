/*
 * Starts drags from the extended taxonomy tree. On drag initialize it builds the dragged
 * primary-tag item, stores it in the payload, marks the payload as an extended-taxonomy drag and
 * wraps the tree's own drag visual in a container. The container has two possible contents: the
 * original tree visual and an editor visual rendered with the TVDragTemplate resource.
 * ChangeExtendedTaxonomyHierarchyDragVisualContentRequestedEvent handling swaps between them as
 * the cursor moves between the hierarchy and an editor.
 */
using System.Windows;
using System.Windows.Controls;
using Common.Events;
using CommonServiceLocator;
using Data;
using GalveRia.PrimaryTagsHierarchyPane.Behaviors.Base;
using GalveRia.PrimaryTagsHierarchyPane.Events;
using GalveRia.PrimaryTagsHierarchyPane.Services;
using Telerik.Windows.DragDrop;

namespace GalveRia.PrimaryTagsHierarchyPane.Behaviors
{
    internal sealed class ExtendedTaxonomyHierarchyDragInitializeBehavior : ExtendedTaxonomyHierarchyDragOverBehaviorBase
    {
        private IDraggedPrimaryTagFactory _draggedPrimaryTagFactory;
        private ContentControl _hierarchyDragVisualContent;
        private ContentControl _editorDragVisualContent;
        private UserControl _dragVisualContentContainer;

        /// <summary>
        /// Resolved from the service locator on first use and cached afterwards.
        /// </summary>
        private IDraggedPrimaryTagFactory DraggedPrimaryTagFactory =>
            _draggedPrimaryTagFactory ?? (_draggedPrimaryTagFactory = ServiceLocator.Current.GetInstance<IDraggedPrimaryTagFactory>());

        public ExtendedTaxonomyHierarchyDragInitializeBehavior()
        {
            DomainEvents.Register<ChangeExtendedTaxonomyHierarchyDragVisualContentRequestedEvent>(Handle);
        }

        protected override void OnAttached()
        {
            DragDropManager.AddDragInitializeHandler(AssociatedObject, OnDragInitialize, true);
        }

        protected override void OnDetaching()
        {
            DragDropManager.RemoveDragInitializeHandler(AssociatedObject, OnDragInitialize);
        }

        /// <summary>
        /// Ignores events for other drags. The container is set only once OnDragInitialize has
        /// marked this payload, and the content is reassigned only when it actually changes.
        /// </summary>
        private void Handle(ChangeExtendedTaxonomyHierarchyDragVisualContentRequestedEvent @event)
        {
            if (!IsExtendedTaxonomyDragDropItem(@event.DraggedData))
            {
                return;
            }

            var content = @event.IsEditor
                ? _editorDragVisualContent
                : _hierarchyDragVisualContent;

            if (_dragVisualContentContainer.Content == content)
            {
                return;
            }

            _dragVisualContentContainer.Content = content;
        }

        private void OnDragInitialize(object sender, DragInitializeEventArgs e)
        {
            if (e.OriginalSource is null)
            {
                return;
            }

            e.AllowedEffects = DragDropEffects.All;
            _hierarchyDragVisualContent = e.DragVisual as ContentControl;

            var draggedItem = DraggedPrimaryTagFactory.TryCreate(AssociatedObject.SelectedItem as TaxonomyData.TaxonomyNode);
            // When no item can be built, the drag continues unmarked and with its original visual,
            // so the other extended-taxonomy behaviors ignore it.
            if (draggedItem is null)
            {
                return;
            }

            _editorDragVisualContent = new ContentControl
                                       {
                                           Content = draggedItem,
                                           ContentTemplate = Application.Current.Resources["TVDragTemplate"] as DataTemplate
                                       };
            DragDropPayloadManager.SetData(e.Data, TaxonomyViewDragItem.Key, draggedItem);
            SetExtendedTaxonomyDragDropItemFeature(e.Data);

            e.DragVisual = _dragVisualContentContainer = new UserControl
                                                         {
                                                             Content = e.DragVisual
                                                         };
            // Offsets the visual 16 pixels right and down from the grab point; for example, a
            // start at (40, 10) gives (56, 26).
            e.DragVisualOffset = e.RelativeStartPoint + new Vector(16.0, 16.0);
        }
    }
}
