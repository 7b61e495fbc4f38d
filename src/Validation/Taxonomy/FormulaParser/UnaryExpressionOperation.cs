/*
 * Applies a one-operand function to a numeric sub-expression at evaluation time.
 */
namespace Validation.Taxonomy.FormulaParser
{
    using System;

    using EnsureThat.Hints;
    using EnsureThat;

    internal sealed class UnaryExpressionOperation : IExpressionElement
    {
        private readonly string _operator;
        private readonly IExpressionElement _element;

        public UnaryExpressionOperation([NotNull, ValidatedNotNull] string @operator, [NotNull, ValidatedNotNull] IExpressionElement element)
        {
            Ensure.That(@operator, nameof(@operator)).IsNotNullOrWhiteSpace();
            Ensure.That(element, nameof(element)).IsNotNull();

            // Lower-cased, so "ABS(" matches the "abs(" check in GetValue.
            _operator = @operator.ToLower();
            _element = element;
        }

        public IValueElement GetValue()
        {
            // A non-numeric operand, including ErrorValue, turns the result into ErrorValue.Error
            // rather than an exception.
            var result = _element.GetValue() as NumericValue;
            if (result == null)
            {
                return ErrorValue.Error;
            }

            if (_operator == "abs(")
            {
                return IntervalAbs(result);
            }

            // An operator other than abs is accepted by the constructor but throws here, at
            // evaluation time.
            throw new ArgumentOutOfRangeException($"Unknown operator in a validation rule: {_operator}");
        }

        private NumericValue IntervalAbs(NumericValue value)
        {
            // Only the value becomes absolute; the threshold is kept, so -3 with threshold 0.5
            // gives 3 with threshold 0.5.
            return new NumericValue(Math.Abs(value.Value), value.Threshold);
        }
    }
}
