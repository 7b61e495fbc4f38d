/*
 * Dimension view model for a mapped OneStream dimension; its only addition is typing Dimension as
 * MappedOneStreamDimension.
 */
using OneStream.Models;

namespace OneStream.SingleDataAdaptorConfiguration
{
    public sealed class MappedDimensionViewModel : DimensionViewModel<MappedOneStreamDimension>
    {
        public MappedDimensionViewModel(MappedOneStreamDimension dimension, string label, OneStreamMemberCache memberHierarchy)
            : base(dimension, label, memberHierarchy)
        {
        }
    }
}
