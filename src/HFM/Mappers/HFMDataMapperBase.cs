/*
 * Converts a mapping dimension type to the dimension type used elsewhere. Both data mappers
 * inherit this class, so they share one conversion.
 */
using System;
using HFM.Helpers;
using static HFM.Helpers.Enums;

namespace HFM.Mappers
{
    public class HFMDataMapperBase
    {
        /// <summary>
        /// Only Period, Year and Value have a mapping; every other mapping dimension type throws.
        /// </summary>
        public HFMDimensionType MappingDimensionType2DimensionType(HFMMappingDimensionType mappingDimensionType)
        {
            switch (mappingDimensionType)
            {
                case HFMMappingDimensionType.Period:
                    return HFMDimensionType.Period;
                case HFMMappingDimensionType.Year:
                    return HFMDimensionType.Year;
                case HFMMappingDimensionType.Value:
                    return HFMDimensionType.Value;
            }
            // Any enum value other than the three handled, including an integer cast to the enum,
            // reaches this throw.
            throw new ArgumentOutOfRangeException(nameof(mappingDimensionType), mappingDimensionType, null);
        }
    }
}
