/*
 * Marks drag payloads that start in the extended taxonomy hierarchy with a boolean format flag and
 * reads that flag back. Sibling behaviors use it to react only to their own drags and to pull the
 * tree's TreeViewDragDropOptions from such payloads.
 */
using SuccincT.Options;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.TreeView;
using Telerik.Windows.DragDrop;
using System.Windows.Interactivity;

namespace GalveRia.PrimaryTagsHierarchyPane.Behaviors.Base
{
    internal abstract class ExtendedTaxonomyHierarchyDragOverBehaviorBase : Behavior<RadTreeView>
    {
        private const string IsExtendedTaxonomyDraggedItemFormatName = "IsExtendedTaxonomyDraggedItem";

        protected void SetExtendedTaxonomyDragDropItemFeature(object draggedData) =>
            DragDropPayloadManager.SetData(draggedData, IsExtendedTaxonomyDraggedItemFormatName, true);

        protected bool IsExtendedTaxonomyDragDropItem(object draggedData) =>
            DragDropPayloadManager.GetDataFromObject(draggedData, IsExtendedTaxonomyDraggedItemFormatName) is bool isExtendedTaxonomyDragDropItem &&
            isExtendedTaxonomyDragDropItem;

        /// <summary>
        /// Returns None for unmarked payloads without looking for options, so drags from elsewhere
        /// are ignored.
        /// </summary>
        protected Option<TreeViewDragDropOptions> TryGetDragDropOptions(object draggedData) =>
            IsExtendedTaxonomyDragDropItem(draggedData)
                ? DragDropPayloadManager.GetDataFromObject(draggedData, TreeViewDragDropOptions.Key).TryCast<TreeViewDragDropOptions>()
                : Option<TreeViewDragDropOptions>.None();

        /// <summary>
        /// Empty space is reported as no target item together with an Inside position.
        /// </summary>
        protected bool IsDraggingOnEmptySpace(TreeViewDragDropOptions options) =>
            options.DropTargetItem == null &&
            options.DropPosition.Equals(DropPosition.Inside);
    }
}
