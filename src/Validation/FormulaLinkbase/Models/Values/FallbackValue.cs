/*
 * Holds a fallback written as text and turns it into a typed constant on request. When the
 * variable binds as a sequence, the result is wrapped in a one-element set. The text "()" marks an
 * empty sequence.
 */
using System;
using System.Globalization;
using System.Linq;
using Common.Extensions;
using SuccincT.Functional;

namespace Validation.FormulaLinkbase.Models.Values
{
    internal sealed class FallbackValue : FactValueBase
    {
        private readonly string _value;
        private readonly bool _isSequence;

        public bool IsEmpty => _value == "()";

        public FallbackValue(string value, bool isSequence)
        {
            _value      = value;
            _isSequence = isSequence;
        }

        public FactValueBase GetFallBackValue()
        {
            // "()" gives an empty set only for sequences; otherwise it falls through and becomes
            // an empty string.
            if (IsEmpty && _isSequence)
            {
                return CreateEmptyFactValueSet();
            }

            return ToFactValue(_value).Into(BindInSequenceIfRequired);
        }

        private static FactValueSet CreateEmptyFactValueSet()
        {
            return new FactValueSet(Enumerable.Empty<FactValueBase>());
        }

        /// <summary>
        /// Tries decimal first under invariant number rules, so "1,000.5" becomes 1000.5 and never
        /// a date. It then tries a date, then a boolean, which accepts "true" or "false" in any
        /// case; anything else stays text.
        /// </summary>
        private static FactValueBase ToFactValue(string value)
        {
            if (decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture.NumberFormat, out var numericValue))
            {
                return new NumericValue(numericValue);
            }

            if (DateTime.TryParse(value, CultureInfo.InvariantCulture.DateTimeFormat,
                DateTimeStyles.None, out var dateValue))
            {
                return new DateValue(dateValue);
            }

            if (bool.TryParse(value, out var boolValue))
            {
                return new BooleanValue(boolValue);
            }

            return CreateStringValue(value);
        }

        private static FactValueBase CreateStringValue(string value)
        {
            // This empty string reads as zero in the numeric operators.
            if (value == "()")
            {
                return new StringValue(string.Empty);
            }

            return new StringValue(value);
        }

        private FactValueBase BindInSequenceIfRequired(FactValueBase value) => _isSequence ? new FactValueSet(value.Yield())
                : value;
    }
}
