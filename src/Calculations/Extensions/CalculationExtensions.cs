/*
 * Builds a pattern from a calculation's expression by passing it, with its variable names in
 * order, to StringFormatHelper.CreatePattern.
 */
namespace Calculations.Extensions {
    using System.Linq;
    using Calculations.Models;
    using Common.Helpers;

    internal static class CalculationExtensions {
        public static string CreatePatternFromExpression(this Calculation calculation) {
            return StringFormatHelper.CreatePattern(
                calculation.Expression,
                calculation.Variables.Select(v => v.Name));
        }
    }
}
