/*
 * Turns a jurisdiction into a selector tree item of type Jurisdiction. Its naming schemes are
 * copied as entity schemes, and each submitting authority becomes a child item through the
 * injected converter, which receives the new item as its parent.
 */
using System.Linq;
using Data;
using Services.Serialization.TaxonomyLoading.Tax;
using TaxonomyData;

namespace Services.Serialization.TaxonomyLoading
{
    internal sealed class JurisdictionConverter : TaxonomyNodeConverterBase, IJurisdictionConverter
    {
        private readonly ISubmittingAuthorityConverter _submittingAuthorityConverter;

        public JurisdictionConverter(ISubmittingAuthorityConverter submittingAuthorityConverter)
        {
            _submittingAuthorityConverter = submittingAuthorityConverter;
        }

        public TaxonomySelectorItem Convert(Jurisdiction jurisdiction, TaxonomySelectorItem parentItem)
        {
            var newItem = CreateTaxonomySelectorItem(jurisdiction, parentItem);
            newItem.ItemType = TaxonomySelectorItemType.Jurisdiction;
            // The method group resolves to the private NamingScheme overload, not to the public
            // Convert.
            newItem.Schemes.AddRange(jurisdiction.NamingSchema.Select(Convert));

            foreach (var submittingAuthority in jurisdiction.SubmittingAuthorities)
            {
                // Children keep the order of the jurisdiction's submitting authorities.
                newItem.Children.Add(_submittingAuthorityConverter.Convert(submittingAuthority, newItem));
            }

            return newItem;
        }

        private static EntityScheme Convert(NamingScheme schemeElement)
        {
            // Null scheme fields become empty strings, so consumers never see null text here.
            return new EntityScheme
            {
                SchemeDescription = schemeElement.Description ?? string.Empty,
                SchemeUri = schemeElement.Uri ?? string.Empty,
                Pattern = schemeElement.Pattern ?? string.Empty,
                ErrorMessage = schemeElement.ErrorMessage ?? string.Empty
            };
        }
    }
}
