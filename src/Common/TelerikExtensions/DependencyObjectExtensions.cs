using System.Windows;
using System.Windows.Media;

namespace Common.TelerikExtensions
{
    public static class DependencyObjectExtensions
    {
        /// <summary>
        /// Depth-first search that returns the first descendant of type TChild. It explores each
        /// child's whole subtree before moving to the next sibling, and returns null when none
        /// matches. The starting object itself is never tested.
        /// </summary>
        public static TChild TryFindVisualChild<TChild>(this DependencyObject dependencyObject)
            where TChild : DependencyObject
        {
            for (var index = 0; index < VisualTreeHelper.GetChildrenCount(dependencyObject); index++)
            {
                var child = VisualTreeHelper.GetChild(dependencyObject, index);

                if (child is TChild childColumn)
                {
                    return childColumn;
                }
                // Recursing before the next sibling makes a match deep in an earlier child win
                // over a direct match in a later child.
                var grandChild = child.TryFindVisualChild<TChild>();
                if (grandChild != null)
                {
                    return grandChild;
                }
            }
            return null;
        }
    }
}
