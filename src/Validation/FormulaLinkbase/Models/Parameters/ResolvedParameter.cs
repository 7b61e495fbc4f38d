/*
 * Holds a parameter's evaluated value and renders the value as text when its runtime type is one
 * of a few known types.
 */
using System;
using System.Globalization;
using SuccincT.Options;

namespace Validation.FormulaLinkbase.Models.Parameters
{
    internal sealed class ResolvedParameter
    {
        public ResolvedParameter(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }
        public object Value { get; }

        public Option<string> GetValueInStringFormat()
        {
            // Example: 1234.5m gives "1234.5", and true gives "True". Any other type, or a null
            // Value (type patterns do not match null), gives None.
            switch (Value)
            {
                case decimal number:
                    // The invariant culture keeps the decimal separator and date layout the same
                    // on every machine.
                    return number.ToString(CultureInfo.InvariantCulture);
                case DateTime time:
                    return time.ToString(CultureInfo.InvariantCulture);
                case bool flag:
                    return flag.ToString();
                case string text:
                    return text;
                default:
                    return Option<string>.None();
            }
        }
    }
}
