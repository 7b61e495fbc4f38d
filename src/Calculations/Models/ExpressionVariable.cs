/*
 * Holds one weighted variable of a calculation expression and renders it as a signed term in three
 * forms: expression, display expression and label. The name comes from the variable's position,
 * and the value and label must contain text.
 */
namespace Calculations.Models {
    using System;
    using Common.Helpers;
    using EnsureThat;

    internal sealed class ExpressionVariable {
        public ExpressionVariable(int zeroBasedIndex, decimal weight, string value, string label) {
            // Arguments.
            Ensure.That(value, nameof(value)).IsNotNullOrWhiteSpace();
            Ensure.That(label, nameof(label)).IsNotNullOrWhiteSpace();

            // The zero-based index is passed one-based to the column name helper.
            Name = ExcelHelper.GetExcelColumnName(zeroBasedIndex + 1);
            Weight = weight;
            Value = value;
            RawLabel = label;
            FormattedLabel = "[" + label + "]";
        }

        public string Name { get; }
        public decimal Weight { get; }
        public string Value { get; }
        public string RawLabel { get; }
        public string FormattedLabel { get; }

        public string ToExpression() {
            // The M postfix is added only when the weight is non-zero. A weight of 1 or -1 has no
            // coefficient, so no postfix appears.
            return ToExpression(Weight == 0 ? string.Empty : "M", Name);
        }

        public string ToDisplayExpression() {
            return ToExpression(string.Empty, Name);
        }

        public string ToLabel() {
            return ToExpression(string.Empty, FormattedLabel);
        }

        private string ToExpression(string weightPostfix, string name) {
            string oper = Weight > 0 ? "+" : "-";
            decimal weight = Math.Abs(Weight);

            // The sign comes from Weight and the coefficient from its absolute value. For example,
            // Weight -2.5 with name B gives "- 2.5M * B" from ToExpression and "- 2.5 * B" from
            // ToDisplayExpression. Weight 1 gives "+ B".
            return weight == 1 ? $"{oper} {name}" : $"{oper} {weight}{weightPostfix} * {name}";
        }
    }
}
