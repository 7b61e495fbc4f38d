/*
 * Evaluates one operator node of a formula tree. GetValue evaluates both children into fields,
 * returns the error value if either child already failed, and otherwise chooses the arithmetic,
 * comparison or logical path by finding the lowercased operator in one of three lists. Arithmetic
 * treats every number as a value with an absolute tolerance and widens that tolerance through each
 * operation. Comparisons pick numeric, date or text handling from the runtime types of the
 * operands, and logical operators cast both sides to BooleanValue. Every exception in evaluation,
 * such as an unknown operator, a wrong operand type or a decimal overflow, is logged and returned
 * as ErrorValue.Error.
 */
namespace Validation.Taxonomy.FormulaParser
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Operators;

    using EnsureThat.Hints;
    using EnsureThat;
    using log4net;

    /// <summary>
    /// Evaluates an operator over two child nodes; arithmetic carries rounding tolerance, and any
    /// exception becomes the error value.
    /// </summary>
    internal sealed class BinaryExpressionOperation : IExpressionElement
    {
        /// <summary>
        /// GetValue checks these lists to choose the evaluation path. No operator appears in more
        /// than one list, so the order of the checks does not change the result.
        /// </summary>
        private static readonly IReadOnlyList<string> ArithmeticOperatorsLowercase = new List<string> { "+", "-", "*", "/" };
        private static readonly IReadOnlyList<string> ComparisonOperatorsLowercase = new List<string> { "=", "<>", "!=", "<", "<=", ">", ">=", "like" };
        private static readonly IReadOnlyList<string> LogicalOperatorsLowercase = new List<string> { "or", "and", "|", "||", "&&", "&" };

        private readonly string _operator;
        private readonly IExpressionElement _left;
        private readonly IExpressionElement _right;
        /// <summary>
        /// Evaluation stores the child values in fields, so one node should not be evaluated at the
        /// same time on several threads.
        /// </summary>
        private IValueElement _leftValue;
        private IValueElement _rightValue;

        private static ILog _log = LogManager.GetLogger(typeof(BinaryExpressionOperation));

        public BinaryExpressionOperation([NotNull, ValidatedNotNull] string @operator, [NotNull, ValidatedNotNull] IExpressionElement left, [NotNull, ValidatedNotNull] IExpressionElement right)
        {
            Ensure.That(@operator, nameof(@operator)).IsNotNullOrEmpty();
            Ensure.That(left, nameof(left)).IsNotNull();
            Ensure.That(right, nameof(right)).IsNotNull();

            // The operator is lowercased once here, so every list lookup and switch below can use
            // lowercase labels only, and "OR" matches "or".
            _operator = @operator.ToLower();
            _left = left;
            _right = right;
        }

        public IValueElement GetValue()
        {
            try
            {
                // The helpers read these fields rather than taking parameters, so both fields must
                // be set before any helper runs.
                _leftValue = _left?.GetValue();
                _rightValue = _right?.GetValue();

                // Errors spread upward, so one failing part fails the whole formula.
                if (_leftValue == ErrorValue.Error || _rightValue == ErrorValue.Error)
                {
                    // This check runs before any type dispatch, so an error child never reaches a
                    // cast that would throw.
                    return ErrorValue.Error;
                }

                if (IsArithmeticOperator())
                {
                    return GetArithmeticOperatorResult();
                }

                if (IsComparisonOperator())
                {
                    return GetComparisonOperatorResult();
                }

                if (IsLogicalOperator())
                {
                    return GetLogicalOperatorResult();
                }

                // This line is reached only when the operator is in none of the three lists. The
                // catch below turns this throw into the error value too.
                throw new ArgumentOutOfRangeException($"Unknown operator in a validation rule: {_operator}");
            }
            catch (Exception ex)
            {
                // The log entry is the only record of why a formula produced the error value,
                // because the exception itself is discarded.
                _log.ErrorFormat("Exception thrown during conditional evaluation! : {0}", ex);
                return ErrorValue.Error;
            }
        }

        private bool IsArithmeticOperator()
        {
            return ArithmeticOperatorsLowercase.Contains(_operator);
        }

        private IValueElement GetArithmeticOperatorResult()
        {
            // Non-numeric operands throw here and are caught as the error value.
            var left = (NumericValue)_leftValue;
            var right = (NumericValue)_rightValue;

            switch (_operator)
            {
                case "+":
                    // Absolute tolerances add for both sum and difference: (10 within 1) - (4
                    // within 2) is 6 within 3.
                    return new NumericValue(left.Value + right.Value, left.Threshold + right.Threshold);
                case "-":
                    return new NumericValue(left.Value - right.Value, left.Threshold + right.Threshold);
                case "*":
                    return IntervalMultiply(left, right);
                case "/":
                    return IntervalDivide(left, right);
                case "abs(":
                    return IntervalAbs(right);
                default:
                    throw new ArgumentOutOfRangeException($"Unknown arithmetic operator in a validation rule: {_operator}");
            }
        }

        private bool IsComparisonOperator()
        {
            return ComparisonOperatorsLowercase.Contains(_operator);
        }

        private BooleanValue GetComparisonOperatorResult()
        {
            // Children are evaluated again here, a second time.
            var leftResult = _left.GetValue();
            var rightResult = _right.GetValue();

            // The as casts give null for any other type, so the numeric path runs only when both
            // sides are NumericValue.
            var left = leftResult as NumericValue;
            var right = rightResult as NumericValue;

            if (left != null && right != null)
            {
                return GetComparisonIntervalOperatorResult(left, right);
            }

            var leftDateTimeValue = leftResult as DateTimeValue;
            var rightDateTimeValue = rightResult as DateTimeValue;

            if (leftDateTimeValue != null && rightDateTimeValue != null)
            {
                return GetComparisonDateTimeOperatorResult(leftDateTimeValue.Value, rightDateTimeValue.Value);
            }

            // Mixed or non-numeric operands are compared as text without case; <= and >= have no
            // text case and become the error value.
            return GetComparisonStringOperatorResult(leftResult.ToString(), rightResult.ToString());
        }

        private IntervalBooleanValue GetComparisonIntervalOperatorResult(NumericValue left, NumericValue right)
        {
            bool result;

            switch (_operator)
            {
                case "=":
                    // Equal when the difference fits within both tolerances: 100 within 1 equals
                    // 101.5 within 0.5.
                    result = Math.Abs(left.Value - right.Value) <= left.Threshold + right.Threshold;
                    break;
                case "<>":
                case "!=":
                    // This is the exact negation of "=", so for any tolerances a pair of numbers
                    // is either equal or not equal, never both.
                    result = Math.Abs(left.Value - right.Value) > left.Threshold + right.Threshold;
                    break;
                case "<":
                    // Ordering comparisons ignore tolerance.
                    result = left.Value < right.Value; 
                    break;
                case "<=":
                    result = left.Value <= right.Value; 
                    break;
                case ">":
                    result = left.Value > right.Value; 
                    break;
                case ">=":
                    result = left.Value >= right.Value; 
                    break;
                default:
                    throw new ArgumentOutOfRangeException($"Unknown relational operator in a validation rule: {_operator}");
            }

            // The delta records how far apart the two values were.
            return new IntervalBooleanValue(result, left.Value - right.Value);
        }

        private BooleanValue GetComparisonDateTimeOperatorResult(DateTime left, DateTime right)
        {
            bool result;

            switch (_operator)
            {
                case "=":
                    // Dates carry no tolerance, so equality here is exact.
                    result = left == right;
                    break;
                case "<>":
                case "!=":
                    result = left != right;
                    break;
                case "<":
                    result = left < right; 
                    break;
                case "<=":
                    result = left <= right; 
                    break;
                case ">":
                    result = left > right; 
                    break;
                case ">=":
                    result = left >= right; 
                    break;
                default:
                    throw new ArgumentOutOfRangeException($"Unknown relational operator in a validation rule: {_operator}");
            }

            return new BooleanValue(result);
        }

        private BooleanValue GetComparisonStringOperatorResult(string left, string right)
        {
            bool result;

            switch (_operator)
            {
                case "=":
                    // OrdinalIgnoreCase folds case without using the current culture, so "ABC" =
                    // "abc" is true on every machine.
                    result = string.Equals(left, right, StringComparison.OrdinalIgnoreCase);
                    break;
                case "<>":
                case "!=":
                    result = !string.Equals(left, right, StringComparison.OrdinalIgnoreCase);
                    break;
                case "<":
                    result = string.Compare(left, right, StringComparison.OrdinalIgnoreCase) < 0;
                    break;
                case ">":
                    result = string.Compare(left, right, StringComparison.OrdinalIgnoreCase) > 0;
                    break;
                case "like":
                    // Only this path handles like. Two numbers or two dates compared with like
                    // reach their switch's default, throw, and become the error value.
                    result = new LikeOperator().GetResult(left, right);
                    break;
                default:
                    throw new ArgumentOutOfRangeException($"Unknown string relational operator for string in a validation rule: {_operator}");
            }

            return new BooleanValue(result);
        }

        private bool IsLogicalOperator()
        {
            return LogicalOperatorsLowercase.Contains(_operator);
        }

        private BooleanValue GetLogicalOperatorResult()
        {
            bool result;

            switch (_operator)
            {
                case "or":
                case "||":
                case "|":
                    // Both sides were already evaluated, so there is no short-circuit; non-boolean
                    // operands become the error value.
                    result = GetBoolResult(_leftValue) || GetBoolResult(_rightValue);
                    break;
                case "and":
                case "&&":
                case "&":
                    result = GetBoolResult(_leftValue) && GetBoolResult(_rightValue);
                    break;
                default:
                    throw new ArgumentOutOfRangeException($"Unknown logical operator in a validation rule: {_operator}");
            }

            return new BooleanValue(result);
        }

        /// <summary>
        /// This is a cast, not a conversion, so any value that is not a BooleanValue throws.
        /// Numeric comparison results still pass, because an IntervalBooleanValue is returned where
        /// a BooleanValue is declared, so it must derive from BooleanValue.
        /// </summary>
        private bool GetBoolResult(IValueElement value)
        {
            return ((BooleanValue)value).Value;
        }

        /// <summary>
        /// The absolute value keeps the same tolerance width: -3 within 1 becomes 3 within 1.
        /// </summary>
        private NumericValue IntervalAbs(NumericValue value)
        {
            return new NumericValue(Math.Abs(value.Value), value.Threshold);
        }

        private IValueElement IntervalDivide(NumericValue leftVal, NumericValue rightVal)
        {
            // Dividing by exactly zero gives the error value, but a divisor whose tolerance
            // reaches zero can still throw.
            if (rightVal.Value == 0)
            {
                return ErrorValue.Error;
            }

            var value1 = leftVal.Value;
            var value2 = rightVal.Value;
            var delta1 = leftVal.Threshold;
            var delta2 = rightVal.Threshold;

            // The nominal quotient comes from the plain values. The tolerance is derived
            // separately from the interval end points.
            var result = value1 / value2;

            // The smallest and largest of the four end-point quotients give the bounds, and the
            // wider side becomes the tolerance: 10 within 1 over 5 within 1 gives 2 within 0.75.
            var quotients = new[] { (value1 - delta1) / (value2 + delta2), (value1 - delta1) / (value2 - delta2), (value1 + delta1) / (value2 + delta2), (value1 + delta1) / (value2 - delta2) };
            var leftBound = quotients.Min();
            var rightBound = quotients.Max();

            // Using the larger distance keeps the interval symmetric around the quotient. It then
            // covers both bounds but widens the narrower side: 1.5 to 2.75 around 2 becomes 1.25
            // to 2.75.
            var delta = Math.Max(Math.Abs(rightBound - result), Math.Abs(result - leftBound));

            return new NumericValue(result, delta);
        }

        private NumericValue IntervalMultiply(NumericValue leftVal, NumericValue rightVal)
        {
            var value1 = leftVal.Value;
            var value2 = rightVal.Value;
            var delta1 = leftVal.Threshold;
            var delta2 = rightVal.Threshold;
            
            // Checking all four products handles negative values: -2 within 1 times 3 within 0
            // gives -9, -9, -3 and -3 around a result of -6, so the tolerance is 3.
            var result = value1 * value2;
            // Bounds taken from the smallest and largest of the four end-point products: 10 within 1
            // times 5 within 1 gives 50 within 16.
            var products = new[] { (value1 - delta1) * (value2 - delta2), (value1 - delta1) * (value2 + delta2), (value1 + delta1) * (value2 - delta2), (value1 + delta1) * (value2 + delta2) };
            var leftBound = products.Min();
            var rightBound = products.Max();

            // As with division, the wider side sets the symmetric tolerance. In the example above,
            // 50 sits 14 above 36 and 16 below 66, so 16 is used.
            var delta = Math.Max(Math.Abs(rightBound - result), Math.Abs(result - leftBound));

            return new NumericValue(result, delta);
        }
    }
}
