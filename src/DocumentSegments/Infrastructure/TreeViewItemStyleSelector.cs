namespace DocumentSegments.Infrastructure
{
    using System.Windows;
    using System.Windows.Controls;
    using DocumentSegments.ViewModels;

    /// <summary>
    /// Represents tree view item style selector.
    /// </summary>
    /// <seealso cref="System.Windows.Controls.StyleSelector" />
    public class TreeViewItemStyleSelector : StyleSelector
    {
        /// <summary>
        /// When overridden in a derived class, returns a <see cref="T:System.Windows.Style"/> based on custom logic.
        /// </summary>
        /// <param name="item">The content.</param>
        /// <param name="container">The element to which the style will be applied.</param>
        /// <returns>
        /// Returns a <see cref="T:System.Windows.Style"/> or null. The default value is null.
        /// </returns>
        public override Style SelectStyle(object item, DependencyObject container)
        {
            // Only the hierarchy root gets a custom style; everything else uses the base selector,
            // without loading resources.
            if (!(item is IRaSegmentHierarchyRootViewModel))
            {
                return base.SelectStyle(item, container);
            }

            // The dictionary is loaded on every call for the root.
            var styleAndTemplateResources = new ResourceDictionary
            {
                Source =
                    new System.Uri(
                        "pack://application:,,,/GalveRia.Professional;component/src/DocumentSegments/Resources/StylesAndTemplates.xaml")
            };

            // Returns null if the key is missing or is not a Style.
            return styleAndTemplateResources["HierarchyRootStyle"] as Style;
        }
    }
}
