/*
 * Converts layout values to WPF device-independent pixels, 96 per inch, and computes a rounded
 * percentage.
 */
using System;

namespace Common.Helpers
{
    public static class UnitsConversionHelper
    {
        public static double GetThicknessValueFromInt(int valueToConvert)
        {
            // The division is done in double so the fraction is kept: 150 / 100.0 * 96 is 144.
            return (valueToConvert / 100.0 * 96);
        }

        public static double CmToPixels(double valueToConvert)
        {
            // The factor is 96 / 2.54, pixels per centimetre at 96 per inch, so 2.54 cm gives 96.
            return (valueToConvert * 37.79527559055118);
        }

        public static int GetPercentage(int baseValue, int currentValue)
        {
            var currentValueAsDecimal = Convert.ToDecimal(currentValue);
            var baseValueAsDecmial = Convert.ToDecimal(baseValue);

            decimal percentageValueAsDecimal = (currentValueAsDecimal / baseValueAsDecmial) * 100;
            // Convert.ToInt32 rounds half to even, so 1 of 8 (12.5) gives 12 and 3 of 8 (37.5)
            // gives 38. A zero baseValue throws DivideByZeroException from the decimal division.
            return Convert.ToInt32(percentageValueAsDecimal);
        }
    }
}
