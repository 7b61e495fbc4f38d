/*
 * Dimension filter for typed dimensions, left unsealed so TypedWithExpressionFilter can extend it,
 * which the XmlInclude registers for the serializer.
 */
using System.Xml.Serialization;
using EnsureThat;
using ValidationRules.Models.Filters.BaseFilters;

namespace ValidationRules.Models.Filters
{
    [XmlInclude(typeof(TypedWithExpressionFilter))]
    public class TypedFilter : DimensionFilterBase
    {
        public TypedFilter()
        {
        }

        public TypedFilter(string dimension, bool shouldCoverAspects, bool isComplement)
            : base(dimension, shouldCoverAspects, isComplement)
        {
        }
    }
}
