/*
 * Holds a parsed decimal and its tolerance threshold; abs keeps that threshold.
 */
namespace Validation.Taxonomy.FormulaParser
{
    using System.Globalization;

    internal sealed class NumericValue : ValueElementBase
    {
        public NumericValue(decimal value, decimal threshold = decimal.Zero)
        {
            Value = value;
            Threshold = threshold;
        }

        public decimal Value { get; }

        public decimal Threshold { get; }

        public override string ToString()
        {
            // Invariant formatting always writes a period, so 1.5 prints as "1.5".
            return Value.ToString(CultureInfo.InvariantCulture);
        }
    }
}
