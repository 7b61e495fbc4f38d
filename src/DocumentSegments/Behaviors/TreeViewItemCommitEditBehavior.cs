/*
 * When a tree item edit ends, runs the selected item's NameEditor commit command so the edited
 * name is kept.
 */
using System.Windows;
using System.Windows.Interactivity;
using DocumentSegments.ViewModels;
using Telerik.Windows.Controls;

namespace DocumentSegments.Behaviors
{
    internal sealed class TreeViewItemCommitEditBehavior : Behavior<RadTreeView>
    {
        protected override void OnAttached()
        {
            AttachHandlers();
        }

        private void OnEdited(object sender, RadTreeViewItemEditedEventArgs e)
        {
            // The selection must be an IRaSegmentHierarchyItemViewModel or empty; the direct cast
            // throws for any other type.
            var item = (IRaSegmentHierarchyItemViewModel) AssociatedObject.SelectedItem;
            if (item is null)
            {
                return;
            }

            CommitChanges(item);
        }

        private void AttachHandlers()
        {
            WeakEventManager<RadTreeView, RadTreeViewItemEditedEventArgs>.AddHandler(AssociatedObject, nameof(AssociatedObject.Edited), OnEdited);
        }

        private static void CommitChanges(IRaSegmentHierarchyItemViewModel item)
        {
            // Checking CanExecute first means a refused commit is skipped silently rather than
            // executed.
            if (item.NameEditor.CommitChangesCommand.CanExecute(null))
            {
                item.NameEditor.CommitChangesCommand.Execute(null);
            }
        }
    }
}
