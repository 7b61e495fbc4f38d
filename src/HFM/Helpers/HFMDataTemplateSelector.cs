/*
 * Chooses the account template for items whose exact runtime type is CustomHFMAccountCacheItem,
 * and the metadata template for any other non-null item. A null item goes to the base selector.
 */
namespace HFM.Helpers
{
    using System.Windows;
    using System.Windows.Controls;

    public class HFMDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate AccountCacheItemTemplate { get; set; }

        public DataTemplate MetaDataCacheItemTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null)
            {
                // The type comparison is exact, so a subclass of CustomHFMAccountCacheItem would
                // get the metadata template.
                return item.GetType() == typeof(CustomHFMAccountCacheItem) ? this.AccountCacheItemTemplate : this.MetaDataCacheItemTemplate;
            }
        
            return base.SelectTemplate(item, container);
        }
    }
}
