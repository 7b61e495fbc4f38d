/*
 * Turns a bound display item into its label text by looking up the item's taxonomy and asking it
 * for the label of the item's element, role and section node. It returns null when the service
 * could not be obtained or the value is not a display item.
 */
namespace GalveRia.Converters
{
    using System;
    using System.Globalization;
    using Common.Converters;
    using CommonServiceLocator;
    using JetBrains.Annotations;
    using Services.Contracts.Taxonomy;
    using Data.Interfaces;

    [UsedImplicitly]
    public sealed class TaxonomyNodeLabelConverter : ValueConverterBase<TaxonomyNodeLabelConverter>
    {
        private readonly ITaxonomyService _taxonomyService;

        /// <summary>
        /// The service is resolved once, when XAML creates the converter, so a locator must already
        /// be configured at that point.
        /// </summary>
        public TaxonomyNodeLabelConverter()
        {
            _taxonomyService = ServiceLocator.Current.GetInstance<ITaxonomyService>();
        }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (_taxonomyService != null)
            {
                var xbrlItem = value as IXbrlDisplayItem;

                if (xbrlItem != null)
                {
                    // The taxonomy is fetched by id on every conversion, and its label lookup
                    // result is returned unchanged.
                    return _taxonomyService.GetTaxonomy(xbrlItem.TaxonomyId).GetLabelByElementNameAndRole(xbrlItem.ElementName, xbrlItem.LabelRole, xbrlItem.CoreSectionNodeId);
                }
            }

            return null;
        }
    }
}
