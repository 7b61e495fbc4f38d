/*
 * Declares a yes-or-no test of whether a type name denotes a percentage.
 */
namespace Tagging.Scales.FixedFormat
{
    internal interface IPercentageTypeDetector
    {
        bool IsPercentageType(string typeName);
    }
}
