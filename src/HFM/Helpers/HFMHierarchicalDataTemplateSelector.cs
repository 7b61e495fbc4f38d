/*
 * Chooses a hierarchical template for each tree item by its exact runtime type.
 * CustomHFMAccountCacheItem items get the account template, and every other non-null item gets the
 * metadata template.
 */
using System.Windows;
using System.Windows.Controls;

namespace HFM.Helpers
{
    public class HFMHierarchicalDataTemplateSelector : DataTemplateSelector
    {
        public HierarchicalDataTemplate HierarchicalMetaDataCacheItemTemplate { get; set; }

        public HierarchicalDataTemplate HierarchicalAccountCacheItemTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null)
            {
                System.Type itemType = item.GetType();

                // This is an exact type match, so a subclass of CustomHFMAccountCacheItem gets the
                // metadata template.
                if (itemType == typeof(CustomHFMAccountCacheItem))
                {
                    return HierarchicalAccountCacheItemTemplate;
                }
                else
                {
                    return HierarchicalMetaDataCacheItemTemplate;
                }
            }

            return base.SelectTemplate(item, container);
        }
    }
}
