namespace DocumentSegments.Infrastructure
{
    using System.Windows;
    using System.Windows.Controls;
    using DocumentSegments.ViewModels;

    /// <summary>
    /// Represents a tree view item edit template selector.
    /// </summary>
    /// <seealso cref="System.Windows.Controls.DataTemplateSelector" />
    public class TreeViewItemEditTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// When overridden in a derived class, returns a <see cref="T:System.Windows.DataTemplate"/> based on custom logic.
        /// </summary>
        /// <param name="item">The data object for which to select the template.</param>
        /// <param name="container">The data-bound object.</param>
        /// <returns>
        /// Returns a <see cref="T:System.Windows.DataTemplate"/> or null. The default value is null.
        /// </returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The dictionary is loaded from the pack URI again on every call, so the XAML is
            // parsed each time a template is selected.
            var styleAndTemplateResources = new ResourceDictionary
            {
                Source =
                    new System.Uri(
                        "pack://application:,,,/GalveRia.Professional;component/src/DocumentSegments/Resources/StylesAndTemplates.xaml")
            };

            // Order matters if a view model implements more than one interface: segment wins over
            // folder, and folder wins over root.
            if (item is IRaSegmentViewModel)
            {
                // Returns null if the key is missing or is not a DataTemplate.
                return styleAndTemplateResources["SegmentEditTemplate"] as DataTemplate;
            }

            if (item is IRaSegmentFolderViewModel)
            {
                return styleAndTemplateResources["SegmentFolderEditTemplate"] as DataTemplate;
            }

            if (item is IRaSegmentHierarchyRootViewModel)
            {
                return styleAndTemplateResources["RootEditTemplate"] as DataTemplate;
            }

            // For unknown item types the base selector is used, which returns null.
            return base.SelectTemplate(item, container);
        }
    }
}
