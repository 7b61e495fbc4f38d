using System.Windows;
using System.Windows.Media;

namespace GalveRia
{
    /// <summary>
    /// This helper class contains methods that need to 
    /// look in the Visual Tree to obtain a certain element.
    /// </summary>
    /// <remarks>
    /// This is intended to be used in place of instantiating
    /// private members of UserControl or Pages and storing a reference.
    /// </remarks>
    public static class VisualTreeExtensionHelper
    {
        /// <summary>
        /// Walk up the visual tree until you find the desired element
        /// </summary>
        /// <typeparam name="T">The type of the ancestor to find</typeparam>
        /// <param name="current">The current visual child to start with walking the tree up</param>
        /// <returns>Any ancestor object of type T or null</returns>
        public static T FindAnchestor<T>(DependencyObject current)
           where T : DependencyObject
        {
            // The start element is checked before any parent, so it is returned when it is already
            // of type T.
            do
            {
                if (current is T)
                {
                    return (T)current;
                }
                // Only the visual tree is walked; elements that are only in the logical tree, such
                // as popup content, end the search and give null.
                current = VisualTreeHelper.GetParent(current);
            }
            while (current != null);
            return null;
        }
    }
}
