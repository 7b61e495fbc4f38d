/*
 * Shared helpers for drag-over behaviors attached to a Telerik RadTreeView: they read the tree's
 * drag-drop options from a drag payload and tell whether the pointer is over empty tree space.
 */
using System.Windows.Controls;
using System.Windows.Interactivity;
using Common.Extensions;
using SuccincT.Options;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.TreeView;
using Telerik.Windows.DragDrop;

namespace GalveRia.CalculationHierarchyPane.Behaviors.Base
{
  internal abstract class CalculationHierarchyDragOverBehaviorBase : Behavior<RadTreeView>
  {
    protected Option<TreeViewDragDropOptions> TryGetDragDropOptions(object dragData)
    {
      return DragDropPayloadManager.GetDataFromObject(dragData, TreeViewDragDropOptions.Key).TryCast<TreeViewDragDropOptions>();
    }

    /// <summary>
    /// A drop with no target item and an Inside position counts as hovering over empty space.
    /// </summary>
    protected bool IsDraggingOnEmptySpace(TreeViewDragDropOptions options)
    {
      return options.DropTargetItem == null && options.DropPosition == DropPosition.Inside;
    }
  }
}
