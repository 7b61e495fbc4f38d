/*
 * Holds a cell's value as a string together with its type and a numeric threshold, and renders
 * both for rule expressions.
 */
using EnsureThat;
using System;

namespace Validation.Taxonomy
{
    internal sealed class TableCellValue : ITableCellValue
    {
        public const char ValueAndThresholdSeparator = ':';
        private const string DefaultThreshold = "0.0";
        public string Value { get; }
        public string Threshold { get; } = DefaultThreshold;
        public TableCellValueType Type { get; }

        public TableCellValue(string value, TableCellValueType type)
        {
            Ensure.That(value).IsNotNull();
            Ensure.That(type).IsNotNull();

            Value = value;
            Type = type;
        }

        /// <summary>
        /// Only numeric types may carry a threshold; a non-numeric type throws
        /// InvalidOperationException after the chained constructor has checked value and type.
        /// </summary>
        public TableCellValue(string value, TableCellValueType type, string threshold) : this(value, type)
        {
            Ensure.That(threshold).IsNotNullOrWhiteSpace();

            if (!type.IsNumeric)
                throw new InvalidOperationException($"Incorrect typed was used as Numeric");

            Threshold = threshold;
        }

        /// <summary>
        /// Numeric values render as value, separator and threshold: "1200" with threshold "500"
        /// gives "1200:500", or "1200:0.0" with the default.
        /// </summary>
        public string ToExpresionString()
        {
            if (!this.Type.IsNumeric)
                return Value;

            return Value + ValueAndThresholdSeparator + Threshold;
        }
    }
}
