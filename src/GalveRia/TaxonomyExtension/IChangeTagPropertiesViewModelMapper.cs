/*
 * Copies tag properties between a ChangeTagPropertiesViewModel and a TaxonomyNode, with one
 * overload for each direction.
 */
using TaxonomyData;
using GalveRia.TaxonomyExtension.ChangeTagProperties;

namespace GalveRia.TaxonomyExtension
{
    internal interface IChangeTagPropertiesViewModelMapper
    {
        void Map(ChangeTagPropertiesViewModel from, TaxonomyNode to);

        void Map(TaxonomyNode from, ChangeTagPropertiesViewModel to);
    }
}
