/*
 * Creates a TaxonomyViewDragItem from a taxonomy node, for dragging primary tags.
 */
using Data;
using TaxonomyData;

namespace GalveRia.PrimaryTagsHierarchyPane.Services
{
    internal interface IDraggedPrimaryTagFactory
    {
        TaxonomyViewDragItem TryCreate(TaxonomyNode taxonomyNode);
    }
}
