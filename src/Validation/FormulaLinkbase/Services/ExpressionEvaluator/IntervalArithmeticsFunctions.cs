namespace Validation.FormulaLinkbase.Services.ExpressionEvaluator
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Common.Extensions;
	using Data;
	using MoreLinq;
	using SuccincT.Functional;
	using Models;
	using Models.Values;

	/// <summary>
	/// Class of all functions based on interval arithmetics.
	/// </summary>
	internal class IntervalArithmeticsFunctions
	{
		/// <summary>
		/// List of all comparison operators.
		/// </summary>
		public static readonly string[] ComparisonOperators = new[]
		{
			"iaf.NumericEqual",
			"iaf.NumericLessThan",
			"iaf.NumericLessEqualThan",
			"iaf.NumericGreaterThan",
			"iaf.NumericGreaterEqualThan"
		};

		/// <summary>
		/// Return <c>true</c> if values are numerically equal in terms of interval arithmetics, <c>false</c> otherwise.
		/// </summary>
		public bool NumericEqual(FactValueBase left, FactValueBase right)
		{
		    // Two values are equal when their intervals overlap: the gap between the centres may
		    // be as large as the sum of both thresholds. For example, 100±2 and 103±1 are equal
		    // (gap 3, allowance 3), but 100±2 and 104±1 are not.
		    return (GetNumeric(left).Value - GetNumeric(right).Value).Abs().IsLessEqualThan(GetNumeric(left).Threshold + GetNumeric(right).Threshold);
		}

		/// <summary>
		/// Return <c>true</c> if values are numerically equal in terms of interval arithmetics, <c>false</c> otherwise.
		/// </summary>
		public bool NumericEqual(FactValueBase left, decimal right)
		{
			return NumericEqual(left, GetNumeric(right));
		}

		/// <summary>
		/// Return <c>true</c> if values are numerically equal in terms of interval arithmetics, <c>false</c> otherwise.
		/// </summary>
		public bool NumericEqual(decimal left, FactValueBase right)
		{
			return NumericEqual(GetNumeric(left), right);
		}

		/// <summary>
		/// Return <c>true</c> if values are numerically equal, <c>false</c> otherwise.
		/// </summary>
		public bool NumericEqual(decimal left, decimal right)
		{
			// Two plain decimals are compared without any allowance; only the extension comparison
			// applies.
			return left.IsEqual(right);
		}

		/// <summary>
		/// Return <c>true</c> if values are numerically equal, <c>false</c> otherwise.
		/// </summary>
		public bool NumericEqual(FactValueBase left, FactValueBase right, decimal accuracy)
		    => NumericEqualImpl(GetNumeric(left).Value, GetNumeric(right).Value, accuracy);

        /// <summary>
        /// Return <c>true</c> if values are numerically equal, <c>false</c> otherwise.
        /// </summary>
        public bool NumericEqual(FactValueBase left, decimal right, decimal accuracy)
			=> NumericEqualImpl(GetNumeric(left).Value, right, accuracy);

        /// <summary>
        /// Return <c>true</c> if values are numerically equal, <c>false</c> otherwise.
        /// </summary>
        public bool NumericEqual(decimal left, FactValueBase right, decimal accuracy)
			=> NumericEqualImpl(left, GetNumeric(right).Value, accuracy);

        /// <summary>
        /// Return <c>true</c> if values are numerically equal, <c>false</c> otherwise.
        /// </summary>
        public bool NumericEqual(decimal left, decimal right, decimal accuracy)
			=> NumericEqualImpl(left, right, accuracy);

        /// <summary>
        /// Return <c>true</c> if left value is numerically less than the right one in terms of interval arithmetics, <c>false</c> otherwise.
        /// </summary>
        public bool NumericLessThan(FactValueBase left, FactValueBase right)
		{
		    // Left counts as less even when it exceeds right by less than the combined threshold.
		    // For example, 101±1 against 100±1 gives 1 < 2, so the result is true. This is
		    // deliberately looser than a strict test, so a reported figure is not rejected for
		    // rounding alone.
		    return (GetNumeric(left).Value - GetNumeric(right).Value).IsLessThan(GetNumeric(left).Threshold + GetNumeric(right).Threshold);
		}

		/// <summary>
		/// Return <c>true</c> if left value is numerically less than the right one in terms of interval arithmetics, <c>false</c> otherwise.
		/// </summary>
		public bool NumericLessThan(FactValueBase left, decimal right)
		{
			return NumericLessThan(left, GetNumeric(right));
		}

		/// <summary>
		/// Return <c>true</c> if left value is numerically less than the right one in terms of interval arithmetics, <c>false</c> otherwise.
		/// </summary>
		public bool NumericLessThan(decimal left, FactValueBase right)
		{
			return NumericLessThan(GetNumeric(left), right);
		}

		/// <summary>
		/// Return <c>true</c> if left value is numerically less than the right one, <c>false</c> otherwise.
		/// </summary>
		public bool NumericLessThan(decimal left, decimal right)
		{
			return left.IsLessThan(right);
		}

		/// <summary>
		/// Return <c>true</c> if left value is numerically less than the right one, <c>false</c> otherwise.
		/// </summary>
		public bool NumericLessThan(FactValueBase left, FactValueBase right, decimal accuracy)
			=> NumericLessThanImpl(GetNumeric(left).Value, GetNumeric(right).Value, accuracy);

        /// <summary>
        /// Return <c>true</c> if left value is numerically less than the right one, <c>false</c> otherwise.
        /// </summary>
        public bool NumericLessThan(FactValueBase left, decimal right, decimal accuracy)
			=> NumericLessThanImpl(GetNumeric(left).Value, right, accuracy);

        /// <summary>
        /// Return <c>true</c> if left value is numerically less than the right one, <c>false</c> otherwise.
        /// </summary>
        public bool NumericLessThan(decimal left, FactValueBase right, decimal accuracy)
			=> NumericLessThanImpl(left, GetNumeric(right).Value, accuracy);

        /// <summary>
        /// Return <c>true</c> if left value is numerically less than the right one, <c>false</c> otherwise.
        /// </summary>
        public bool NumericLessThan(decimal left, decimal right, decimal accuracy)
			=> NumericLessThanImpl(left, right, accuracy);

        /// <summary>
        /// Return <c>true</c> if left value is numerically less than or equal with the right one in terms of interval arithmetics, <c>false</c> otherwise.
        /// </summary>
        public bool NumericLessEqualThan(FactValueBase left, FactValueBase right)
		{
		    // This is the same tolerance as NumericLessThan, but a difference exactly equal to the
		    // combined threshold also passes.
		    return (GetNumeric(left).Value - GetNumeric(right).Value).IsLessEqualThan(GetNumeric(left).Threshold + GetNumeric(right).Threshold);
		}

		/// <summary>
		/// Return <c>true</c> if left value is numerically less than or equal with the right one in terms of interval arithmetics, <c>false</c> otherwise.
		/// </summary>
		public bool NumericLessEqualThan(FactValueBase left, decimal right)
		{
			return NumericLessEqualThan(left, GetNumeric(right));
		}

		/// <summary>
		/// Return <c>true</c> if left value is numerically less than or equal with the right one in terms of interval arithmetics, <c>false</c> otherwise.
		/// </summary>
		public bool NumericLessEqualThan(decimal left, FactValueBase right)
		{
			return NumericLessEqualThan(GetNumeric(left), right);
		}

		/// <summary>
		/// Return <c>true</c> if left value is numerically less than or equal with the right one, <c>false</c> otherwise.
		/// </summary>
		public bool NumericLessEqualThan(decimal left, decimal right)
		{
			return left.IsLessEqualThan(right);
		}

		/// <summary>
		/// Return <c>true</c> if left value is numerically less than or equal with the right one, <c>false</c> otherwise.
		/// </summary>
		public bool NumericLessEqualThan(FactValueBase left, FactValueBase right, decimal accuracy)
			=> NumericLessEqualThanImpl(GetNumeric(left).Value, GetNumeric(right).Value, accuracy);

        /// <summary>
        /// Return <c>true</c> if left value is numerically less than or equal with the right one, <c>false</c> otherwise.
        /// </summary>
        public bool NumericLessEqualThan(FactValueBase left, decimal right, decimal accuracy)
			=> NumericLessEqualThanImpl(GetNumeric(left).Value, right, accuracy);

        /// <summary>
        /// Return <c>true</c> if left value is numerically less than or equal with the right one, <c>false</c> otherwise.
        /// </summary>
        public bool NumericLessEqualThan(decimal left, FactValueBase right, decimal accuracy)
			=> NumericLessEqualThanImpl(left, GetNumeric(right).Value, accuracy);

        /// <summary>
        /// Return <c>true</c> if left value is numerically less than or equal with the right one, <c>false</c> otherwise.
        /// </summary>
        public bool NumericLessEqualThan(decimal left, decimal right, decimal accuracy)
			=> NumericLessEqualThanImpl(left, right, accuracy);

        /// <summary>
        /// Return <c>true</c> if left value is numerically greater than the right one in terms of interval arithmetics, <c>false</c> otherwise.
        /// </summary>
        public bool NumericGreaterThan(FactValueBase left, FactValueBase right)
		{
		    // Right is lowered by the combined threshold before comparing. For example, 99±1
		    // against 100±1 compares 99 > 98, which is true. This mirrors the allowance given by
		    // NumericLessThan.
		    return GetNumeric(left).Value.IsGreaterThan(GetNumeric(right).Value - (GetNumeric(left).Threshold + GetNumeric(right).Threshold));
		}

		/// <summary>
		/// Return <c>true</c> if left value is numerically greater than the right one in terms of interval arithmetics, <c>false</c> otherwise.
		/// </summary>
		public bool NumericGreaterThan(FactValueBase left, decimal right)
		{
			return NumericGreaterThan(left, GetNumeric(right));
		}

		/// <summary>
		/// Return <c>true</c> if left value is numerically greater than the right one in terms of interval arithmetics, <c>false</c> otherwise.
		/// </summary>
		public bool NumericGreaterThan(decimal left, FactValueBase right)
		{
			return NumericGreaterThan(GetNumeric(left), right);
		}

		/// <summary>
		/// Return <c>true</c> if left value is numerically greater than the right one, <c>false</c> otherwise.
		/// </summary>
		public bool NumericGreaterThan(decimal left, decimal right)
		{
			return left.IsGreaterThan(right);
		}

		/// <summary>
		/// Return <c>true</c> if left value is numerically greater than the right one, <c>false</c> otherwise.
		/// </summary>
		public bool NumericGreaterThan(FactValueBase left, FactValueBase right, decimal accuracy)
			=> NumericGreaterThanImpl(GetNumeric(left).Value, GetNumeric(right).Value, accuracy);

        /// <summary>
        /// Return <c>true</c> if left value is numerically greater than the right one, <c>false</c> otherwise.
        /// </summary>
        public bool NumericGreaterThan(FactValueBase left, decimal right, decimal accuracy)
			=> NumericGreaterThanImpl(GetNumeric(left).Value, right, accuracy);

        /// <summary>
        /// Return <c>true</c> if left value is numerically greater than the right one, <c>false</c> otherwise.
        /// </summary>
        public bool NumericGreaterThan(decimal left, FactValueBase right, decimal accuracy)
			=> NumericGreaterThanImpl(left, GetNumeric(right).Value, accuracy);

        /// <summary>
        /// Return <c>true</c> if left value is numerically greater than the right one, <c>false</c> otherwise.
        /// </summary>
        public bool NumericGreaterThan(decimal left, decimal right, decimal accuracy)
			=> NumericGreaterThanImpl(left, right, accuracy);

        /// <summary>
        /// Return <c>true</c> if left value is numerically greater than or equal with the right one in terms of interval arithmetics, <c>false</c> otherwise.
        /// </summary>
        public bool NumericGreaterEqualThan(FactValueBase left, FactValueBase right)
		{
		    // This is the same lowered bound as NumericGreaterThan, but landing exactly on it also
		    // passes.
		    return GetNumeric(left).Value.IsGreaterEqualThan(GetNumeric(right).Value - (GetNumeric(left).Threshold + GetNumeric(right).Threshold));
		}

		/// <summary>
		/// Return <c>true</c> if left value is numerically greater than or equal with the right one in terms of interval arithmetics, <c>false</c> otherwise.
		/// </summary>
		public bool NumericGreaterEqualThan(FactValueBase left, decimal right)
		{
			return NumericGreaterEqualThan(left, GetNumeric(right));
		}

		/// <summary>
		/// Return <c>true</c> if left value is numerically greater than or equal with the right one in terms of interval arithmetics, <c>false</c> otherwise.
		/// </summary>
		public bool NumericGreaterEqualThan(decimal left, FactValueBase right)
		{
			return NumericGreaterEqualThan(GetNumeric(left), right);
		}

		/// <summary>
		/// Return <c>true</c> if left value is numerically greater than or equal with the right one, <c>false</c> otherwise.
		/// </summary>
		public bool NumericGreaterEqualThan(decimal left, decimal right)
		{
			return left.IsGreaterEqualThan(right);
		}

        /// <summary>
        /// Return <c>true</c> if left value is numerically greater than or equal with the right one, <c>false</c> otherwise.
        /// </summary>
        public bool NumericGreaterEqualThan(FactValueBase left, FactValueBase right, decimal accuracy)
            => NumericGreaterEqualThanImpl(GetNumeric(left).Value, GetNumeric(right).Value, accuracy);

        /// <summary>
        /// Return <c>true</c> if left value is numerically greater than or equal with the right one, <c>false</c> otherwise.
        /// </summary>
        public bool NumericGreaterEqualThan(FactValueBase left, decimal right, decimal accuracy)
            => NumericGreaterEqualThanImpl(GetNumeric(left).Value, right, accuracy);

        /// <summary>
        /// Return <c>true</c> if left value is numerically greater than or equal with the right one, <c>false</c> otherwise.
        /// </summary>
        public bool NumericGreaterEqualThan(decimal left, FactValueBase right, decimal accuracy)
            => NumericGreaterEqualThanImpl(left, GetNumeric(right).Value, accuracy);

        /// <summary>
        /// Return <c>true</c> if left value is numerically greater than or equal with the right one, <c>false</c> otherwise.
        /// </summary>
        public bool NumericGreaterEqualThan(decimal left, decimal right, decimal accuracy)
            => NumericGreaterEqualThanImpl(left, right, accuracy);

        /// <summary>
        /// Under addition the thresholds add up. For example, 10±1 + 5±0.5 gives 15±1.5.
        /// </summary>
        public FactValueBase NumericAdd(FactValueBase left, FactValueBase right)
            => new NumericValue(GetNumeric(left).Value + GetNumeric(right).Value, GetNumeric(left).Threshold + GetNumeric(right).Threshold);

        public FactValueBase NumericAdd(FactValueBase left, decimal right)
            => NumericAdd(left, GetNumeric(right));

        public FactValueBase NumericAdd(decimal left, FactValueBase right)
            => NumericAdd(GetNumeric(left), right);

        /// <summary>
        /// Two plain decimals produce only the default accuracy, not double it.
        /// </summary>
        public FactValueBase NumericAdd(decimal left, decimal right)
            => new NumericValue(left + right, NumericValue.CommonAccuracy);

        /// <summary>
        /// Subtraction also adds the thresholds, because the uncertainty grows whichever way the
        /// values are combined. For example, 10±1 − 5±0.5 gives 5±1.5.
        /// </summary>
        public FactValueBase NumericSubtract(FactValueBase left, FactValueBase right)
            => new NumericValue(GetNumeric(left).Value - GetNumeric(right).Value, GetNumeric(left).Threshold + GetNumeric(right).Threshold);

        public FactValueBase NumericSubtract(FactValueBase left, decimal right)
            => NumericSubtract(left, GetNumeric(right));

        public FactValueBase NumericSubtract(decimal left, FactValueBase right)
            => NumericSubtract(GetNumeric(left), right);

        public FactValueBase NumericSubtract(decimal left, decimal right)
            => new NumericValue(left - right, NumericValue.CommonAccuracy);

        public FactValueBase NumericDivide(FactValueBase left, FactValueBase right)
        {
            var leftNumber = GetNumeric(left);
            var rightNumber = GetNumeric(right);
            var result = leftNumber.Value/rightNumber.Value;
            // The quotient is taken at every pairing of the interval ends. The threshold is the
            // widest gap from the centre quotient. For example, 10±1 / 5±0.5 gives a centre of 2
            // and corners of 2, 2.444…, 1.636… and 2, so the threshold is about 0.444. If the
            // right value or either of its ends is zero, decimal division throws
            // DivideByZeroException.
            var d1 = (leftNumber.Value + leftNumber.Threshold)/(rightNumber.Value + rightNumber.Threshold);
            var d2 = (leftNumber.Value + leftNumber.Threshold)/(rightNumber.Value - rightNumber.Threshold);
            var d3 = (leftNumber.Value - leftNumber.Threshold)/(rightNumber.Value + rightNumber.Threshold);
            var d4 = (leftNumber.Value - leftNumber.Threshold)/(rightNumber.Value - rightNumber.Threshold);
            var threshold = (new[] { (result - d1).Abs(), (result - d2).Abs(), (result - d3).Abs(), (result - d4).Abs() }).Max();
            return new NumericValue(result, threshold);
        }

        public FactValueBase NumericDivide(FactValueBase left, decimal right)
            => NumericDivide(left, GetNumeric(right));

        public FactValueBase NumericDivide(decimal left, FactValueBase right)
            => NumericDivide(GetNumeric(left), right);

        public FactValueBase NumericDivide(decimal left, decimal right)
            => new NumericValue(left / right, NumericValue.CommonAccuracy);

        public FactValueBase NumericMultiply(FactValueBase left, FactValueBase right)
        {
            var leftNumber = GetNumeric(left);
            var rightNumber = GetNumeric(right);
            // The threshold is |a·tb| + |b·ta| + ta·tb, which covers the worst corner of both
            // intervals. For example, 10±1 × 5±0.5 gives 50 with a threshold of 5 + 5 + 0.5 =
            // 10.5, matching the range 40.5 to 60.5.
            return new NumericValue(leftNumber.Value * rightNumber.Value, ((leftNumber.Value * rightNumber.Threshold).Abs() + (rightNumber.Value * leftNumber.Threshold).Abs() + (leftNumber.Threshold * rightNumber.Threshold)));
        }

        public FactValueBase NumericMultiply(decimal left, FactValueBase right)
            => NumericMultiply(GetNumeric(left), right);

        public FactValueBase NumericMultiply(FactValueBase left, decimal right)
            => NumericMultiply(left, GetNumeric(right));

        public FactValueBase NumericMultiply(decimal left, decimal right)
            => new NumericValue(left * right, NumericValue.CommonAccuracy);

        /// <summary>
        /// Negation keeps the threshold unchanged, because the width of the interval does not
        /// depend on its sign.
        /// </summary>
        public FactValueBase NumericUnaryMinus(FactValueBase value)
            => new NumericValue(-GetNumeric(value).Value, GetNumeric(value).Threshold);

        public FactValueBase NumericUnaryMinus(decimal value)
            => new NumericValue(-value, NumericValue.CommonAccuracy);

        /// <summary>
        /// The threshold is kept as it is even when the interval straddles zero.
        /// </summary>
        public FactValueBase Abs(FactValueBase value)
            => new NumericValue(GetNumeric(value).Value.Abs(), GetNumeric(value).Threshold);

        /// <summary>
        /// The chosen element is returned with its own threshold; no margin from the other values
        /// is merged in. Any element that is not a NumericValue makes the cast throw.
        /// </summary>
        public FactValueBase Min(params FactValueBase[] values)
            => values.Cast<NumericValue>().MinBy(x => x.Value).First();

        public FactValueBase Min(FactValueBase left, decimal right)
            => Min(left, GetNumeric(right));

        /// <summary>
        /// Unlike the params-only overload, this one flattens sets, so each set element competes on
        /// its own.
        /// </summary>
        public FactValueBase Min(decimal left, params FactValueBase[] values)
            => GetNumeric(left).Yield().Concat(values.SelectMany(GetNumerics)).MinBy(x => x.Value).First();

        public decimal Min(decimal left, decimal right)
            => Math.Min(left, right);

        /// <summary>
        /// As with Min, the winning element keeps only its own threshold, and non-numeric elements
        /// make the cast throw.
        /// </summary>
        public FactValueBase Max(params FactValueBase[] values)
            => values.Cast<NumericValue>().MaxBy(x => x.Value).First();

        public FactValueBase Max(FactValueBase left, decimal right)
            => Max(left, GetNumeric(right));

        public FactValueBase Max(decimal left, params FactValueBase[] values)
            => GetNumeric(left).Yield().Concat(values.SelectMany(GetNumerics)).MaxBy(x => x.Value).First();

        /// <summary>
        /// Sets are flattened, so their elements are summed individually. Empty strings and empty
        /// fallbacks count as zero.
        /// </summary>
        public FactValueBase Sum(params FactValueBase[] values)
            => values.SelectMany(GetNumerics).ToReadOnly().Into(SumImpl);

        public FactValueBase Sum(decimal left, params FactValueBase[] values) =>
            GetNumeric(left).Yield().Concat(values.SelectMany(GetNumerics)).ToReadOnly().Into(SumImpl);

        /// <summary>
        /// The arguments are swapped to reach the overload that takes the decimal first. The order
        /// does not change the sum.
        /// </summary>
        public FactValueBase Sum(FactValueBase first, decimal second) =>
            Sum(second, first);

        public FactValueBase Sum(FactValueBase first, FactValueBase second, decimal third) =>
            Sum(third, first, second);

        /// <summary>
        /// The absolute value is taken per element after flattening. Thresholds are still added as
        /// they are.
        /// </summary>
        public FactValueBase SumAbs(params FactValueBase[] values)
            => values.SelectMany(GetNumerics).Select(x => (NumericValue)Abs(x)).ToReadOnly().Into(SumImpl);

        /// <summary>
        /// Only facts whose value for the given dimension equals the member are summed. Values that
        /// are not NumericValue are skipped rather than rejected.
        /// </summary>
        public FactValueBase SumByFactExplicitDimensionValue(
            FactValueBase value, string dimension, string member, Document document)
        {
            return value
                .GetInvolvedFactIds()
                .Select(document.FindFact)
                .Where(f => document.TryGetDimensionValueForFact(f, dimension) == member)
                .Select(document.GetValueForFact)
                .Into(vs => SumImpl(vs.OfType<NumericValue>().ToReadOnly()));
        }

        /// <summary>
        /// This must resolve to exactly one number. A set with zero or several elements makes
        /// Single throw, so set-valued facts are only accepted by the aggregate functions.
        /// </summary>
        private static NumericValue GetNumeric(FactValueBase value) => GetNumerics(value).Single();

	    /// <summary>
	    /// Plain decimals get the shared default accuracy, so mixed overloads still compare with a
	    /// nonzero allowance on the literal side.
	    /// </summary>
	    private static NumericValue GetNumeric(decimal value) => new NumericValue(value, NumericValue.CommonAccuracy);

	    /// <summary>
		/// Get a collection of numeric values for a fact value.
		/// </summary>
		/// <param name="value">Value of the fact.</param>
		private static IEnumerable<NumericValue> GetNumerics(FactValueBase value)
		{
			// Every fact value is flattened to a sequence of numbers before any arithmetic is
			// done.
			switch (value)
			{
				case NumericValue numeric:
					return numeric.Yield();
				case FactValueSet valueSet:
					// Each element of a set must itself resolve to a single number. A nested set
					// with more than one element therefore throws.
					return valueSet.Values.Select(GetNumeric);
                // An empty string or empty fallback is read as zero with the default accuracy, so
                // missing figures take part in sums and comparisons instead of failing.
                case StringValue stringValue when string.IsNullOrEmpty(stringValue.Value):
                case FallbackValue fallback when fallback.IsEmpty:
                    return new NumericValue(0M, NumericValue.CommonAccuracy).Yield();

            }

			// Any other kind of value, including a non-empty string, ends the evaluation here.
			throw new InvalidOperationException("Numeric value is expected");
		}

        /// <summary>
        /// These accuracy-based helpers ignore the thresholds of the values and use only the
        /// supplied accuracy as the allowance. A zero accuracy gives plain comparisons.
        /// </summary>
        private static bool NumericEqualImpl(decimal left, decimal right, decimal accuracy)
            => (left - right).Abs().IsLessEqualThan(accuracy);

        /// <summary>
        /// For example, with an accuracy of 0.5, 100.4 counts as less than 100.
        /// </summary>
        private static bool NumericLessThanImpl(decimal left, decimal right, decimal accuracy)
            => (left - right).IsLessThan(accuracy);

        private static bool NumericLessEqualThanImpl(decimal left, decimal right, decimal accuracy)
            => (left - right).IsLessEqualThan(accuracy);

        /// <summary>
        /// Right is lowered by the accuracy. For example, with an accuracy of 0.5, 99.6 counts as
        /// greater than 100.
        /// </summary>
        private static bool NumericGreaterThanImpl(decimal left, decimal right, decimal accuracy)
            => left.IsGreaterThan(right - accuracy);

        private static bool NumericGreaterEqualThanImpl(decimal left, decimal right, decimal accuracy)
            => left.IsGreaterEqualThan(right - accuracy);

        /// <summary>
        /// Both the values and the thresholds are summed. For example, 10±1, 5±0.5 and 2±0 give
        /// 17±1.5. An empty collection gives 0 with a threshold of 0, not the default accuracy.
        /// </summary>
        private static NumericValue SumImpl(IReadOnlyCollection<NumericValue> values)
            => new NumericValue(
                values.Sum(val => val.Value),
                values.Sum(val => val.Threshold));
    }
}
