/*
 * Declares choosing a destination scale from a default scale, a type name and a numeric kind.
 */
namespace Tagging.Scales.FixedFormat
{
    using Data;

    internal interface IDestinationScaleSelector
    {
        IScale GetDestinationScale(IScale defaultScale, string typeName, NumericTypeEnum numericType);
    }
}
