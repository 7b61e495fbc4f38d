using Data;
using Services.Serialization.TaxonomyLoading.Tax;

namespace Services.Serialization.TaxonomyLoading
{
    /// <summary>
    /// Shared start of every converter: a selector node with the names and ids of its taxonomy
    /// configuration node, placed under parentItem.
    /// </summary>
    internal abstract class TaxonomyNodeConverterBase
    {
        protected static TaxonomySelectorItem CreateTaxonomySelectorItem(ITaxonomyNode node, TaxonomySelectorItem parentItem)
        {
            var item = new TaxonomySelectorItem
            {
                Label = node.Name ?? string.Empty,
                ShortName = node.ShortName,
                // A node without its own language takes its parent's.
                LanguageCode = node.LanguageCode ?? parentItem.LanguageCode,
                Parent = parentItem
            };

            if (node.UniqueId != null)
            {
                item.UniqueId = node.UniqueId;
            }

            return item;
        }
    }
}
