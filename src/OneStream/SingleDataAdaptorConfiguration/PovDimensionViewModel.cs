/*
 * Dimension view model for a POV dimension; it types Dimension as PovOneStreamDimension and adds
 * no other behavior.
 */
using OneStream.Models;

namespace OneStream.SingleDataAdaptorConfiguration
{
    public sealed class PovDimensionViewModel : DimensionViewModel<PovOneStreamDimension>
    {
        public PovDimensionViewModel(PovOneStreamDimension dimension, string label, OneStreamMemberCache memberHierarchy)
            : base(dimension, label, memberHierarchy)
        {
        }
    }
}
