/*
 * A BooleanValue that also carries a decimal Delta and works wherever a BooleanValue is expected.
 */
namespace Validation.Taxonomy.FormulaParser
{
    internal sealed class IntervalBooleanValue : BooleanValue
    {
        public IntervalBooleanValue(bool value, decimal delta)
            : base(value)
        {
            Delta = delta;
        }

        public decimal Delta { get; }
    }
}
