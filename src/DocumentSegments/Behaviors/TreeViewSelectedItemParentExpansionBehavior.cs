/*
 * When a segment becomes selected, expands the tree down to it. The path is built from the
 * segment's name up through its folders to the root. The names are joined with the tree's
 * PathSeparator and passed to ExpandItemByPath.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DocumentSegments.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using Telerik.Windows.Controls;

namespace DocumentSegments.Behaviors
{
    internal sealed class TreeViewSelectedItemParentExpansionBehavior : Behavior<RadTreeView>
    {
        protected override void OnAttached()
        {
            AttachHandlers();
        }

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var newSegmentSelected = GetNewSegmentSelected(e);
            if (newSegmentSelected is null)
            {
                return;
            }

            var path = GetTreeNodePath(newSegmentSelected);
            AssociatedObject.ExpandItemByPath(path);
        }

        private void AttachHandlers()
        {
            WeakEventManager<RadTreeView, SelectionChangedEventArgs>.AddHandler(this.AssociatedObject, nameof(this.AssociatedObject.SelectionChanged), OnSelectionChanged);
        }

        private IRaSegmentViewModel GetNewSegmentSelected(SelectionChangedEventArgs e)
        {
            // Only the first added item counts; selections that are not segments, such as folders,
            // yield null and are ignored.
            return (e.AddedItems.Count > 0 ? e.AddedItems[0] : null) as IRaSegmentViewModel;
        }

        private string GetTreeNodePath(IRaSegmentViewModel segment)
        {
            // Example: segment "Intro" in folder "Part1" under root "Doc" collects [Intro, Part1,
            // Doc], which is reversed to "Doc/Part1/Intro" when PathSeparator is "/".
            var hierarchy = new List<string> {segment.Name};
            IRaSegmentItemContainerViewModel parent = segment.Parent;
            
            while (parent != null)
            {
                if (parent is IRaSegmentFolderViewModel folderViewModel)
                {
                    hierarchy.Add(folderViewModel.Name);
                    parent = folderViewModel.Parent;
                    continue;
                }

                // Any parent that is not a folder is cast to the root and ends the walk; another
                // container type would throw here.
                hierarchy.Add(((IRaSegmentHierarchyRootViewModel)parent).Name);
                break;
            }

            return string.Join(AssociatedObject.PathSeparator, hierarchy.AsEnumerable().Reverse());
        }
    }
}
