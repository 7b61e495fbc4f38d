/*
 * Six single-bit flags that combine in one byte, for example ValueEnabled with
 * DestinationScaleEnabled is 1 + 4 = 5, and all six together give 63.
 */
using System;

namespace Data
{
    [Flags]
    public enum DataObjectEnabledFlag : byte
    {
        ValueEnabled = 1,
        SourceScaleEnabled = 2,
        DestinationScaleEnabled = 4,
        RoundingAdjustmentEnabled = 8,
        TransformationRuleEnabled = 16,
        SignificantDecimalsEnabled = 32
    }
}
