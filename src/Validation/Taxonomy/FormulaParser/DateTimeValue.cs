/*
 * Wraps a parsed date and time; ToString formats it with the invariant culture so the text does
 * not depend on the machine's settings.
 */
namespace Validation.Taxonomy.FormulaParser
{
    using System;
    using System.Globalization;

    internal sealed class DateTimeValue : ValueElementBase
    {
        public DateTimeValue(DateTime dateTimeValue)
        {
            Value = dateTimeValue;
        }

        public DateTime Value { get; }

        public override string ToString()
        {
            return Value.ToString(CultureInfo.InvariantCulture);
        }
    }
}
