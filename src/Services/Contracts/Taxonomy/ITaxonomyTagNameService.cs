/*
 * Produces a primary display value and full names for taxonomy tags, taking either a tag id or an
 * IXbrlTag.
 */
using Data;
using TaxonomyData;

namespace Services.Contracts.Taxonomy
{
    public interface ITaxonomyTagNameService
    {
        string GetPrimaryTagDisplayValue(string tagId, IRatDocument document);
        string GetTagFullName(string tagId, IRatDocument document);
        string GetTagFullName(IXbrlTag tag, IRatDocument document);
    }
}
