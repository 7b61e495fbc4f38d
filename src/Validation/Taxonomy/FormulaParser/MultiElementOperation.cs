/*
 * Evaluates a named function over a list of argument expressions: max, min, sum, any and
 * anypresent. Every argument is evaluated first, and a single error value makes the whole result
 * an error. The numeric functions carry each value's threshold along. The numeric and boolean
 * cases cast the evaluated values, so arguments of another type throw InvalidCastException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EnsureThat;

namespace Validation.Taxonomy.FormulaParser
{
	internal sealed class MultiElementOperation : IExpressionElement
	{
		public MultiElementOperation(string operation, IEnumerable<IExpressionElement> elements)
		{
			Ensure.That(operation, "operation").IsNotNullOrWhiteSpace();
			Ensure.That(elements, "elements").IsNotNull();

			Operation = operation;
			// The arguments are copied to a list so the set of arguments stays fixed.
			Elements = elements.ToList();
		}

		public string Operation { get; }
		public IEnumerable<IExpressionElement> Elements { get; }

		public IValueElement GetValue()
		{
			var values = Elements.Select(v => v.GetValue()).ToList();

			// The check is == against the ErrorValue.Error instance.
			if (values.Any(v => v == ErrorValue.Error))
			{
				return ErrorValue.Error;
			}

			// Operation names include the opening parenthesis, as in "max(".
			switch (Operation)
			{
				case "max(":
					return IntervalMax(GetNumericValues(values));

				case "min(":
					return IntervalMin(GetNumericValues(values));

				case "any(":
					return AnyIsTrue(values);

				case "anypresent(":
					// This looks at the argument expressions themselves rather than their
					// evaluated values, so only arguments that are EmptyValue instances count as
					// absent.
					return AnyPresenet();

				case "sum(":
					return IntervalSum(GetNumericValues(values));

				default:
					throw new InvalidOperationException("Unknown multi element operator, name = " + Operation);
			}
		}

		private IReadOnlyCollection<NumericValue> GetNumericValues(IEnumerable<IValueElement> values)
		{
			return values.Cast<NumericValue>().ToList();
		}

		private IReadOnlyCollection<BooleanValue> GetBooleanValues(IEnumerable<IValueElement> values)
		{
			return values.Cast<BooleanValue>().ToList();
		}

		private NumericValue IntervalMax(IReadOnlyCollection<NumericValue> numericValues)
		{
			var values = numericValues.Select(item => item.Value).ToList();
			var thresholds = numericValues.Select(item => item.Threshold).ToList();

			var maxValue = values.Max();
			// The threshold comes from the first argument holding the maximum. Values 3 and 5 with
			// thresholds 0.5 and 0.1 give 5 with threshold 0.1. With no arguments, Max throws.
			var threshold = thresholds[values.IndexOf(maxValue)];

			return new NumericValue(maxValue, threshold);
		}

		private NumericValue IntervalMin(IReadOnlyCollection<NumericValue> numericValues)
		{
			var values = numericValues.Select(item => item.Value).ToList();
			var thresholds = numericValues.Select(item => item.Threshold).ToList();

			var minValue = values.Min();
			// Ties work as in IntervalMax: the first argument holding the minimum supplies the
			// threshold.
			var threshold = thresholds[values.IndexOf(minValue)];

			return new NumericValue(minValue, threshold);
		}

		private NumericValue IntervalSum(IReadOnlyCollection<NumericValue> numericValues)
		{
			// Thresholds add up like the values, so 2 with threshold 0.5 plus 3 with threshold 0.1
			// gives 5 with threshold 0.6.
			return new NumericValue(
				numericValues.Sum(val => val.Value),
				numericValues.Sum(val => val.Threshold));
		}

		private BooleanValue AnyIsTrue(List<IValueElement> values)
		{
			return new BooleanValue(GetBooleanValues(values).Any(v => v.Value));
		}

		private BooleanValue AnyPresenet()
		{
			bool result = Elements.Any(item => !(item is EmptyValue));

			return new BooleanValue(result);
		}
	}
}
