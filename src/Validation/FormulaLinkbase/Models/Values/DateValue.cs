/*
 * Wraps a date so formula code can order, shift and subtract dates. Shifting builds a new constant
 * value that drops the original fact id.
 */
using System;
using SuccincT.Options;

namespace Validation.FormulaLinkbase.Models.Values
{
	internal sealed class DateValue : SingularValueBase<DateTime>
	{
		public DateValue(DateTime value)
			: base(value, Option<string>.None()) { }

		public DateValue(DateTime value, string factId)
			: base(value, factId) { }

		/// <summary>
		/// Uses static object.Equals, so two nulls are equal; otherwise value equality of the
		/// wrapped dates decides, and fact ids are ignored.
		/// </summary>
		public static Boolean operator ==(DateValue lhs, DateValue rhs) => Equals(lhs, rhs);
		public static Boolean operator !=(DateValue lhs, DateValue rhs) => !Equals(lhs, rhs);

		public static Boolean operator >=(DateValue lhs, DateValue rhs) => lhs.Value >= rhs.Value;
		public static Boolean operator >(DateValue lhs, DateValue rhs) => lhs.Value > rhs.Value;
		public static Boolean operator <=(DateValue lhs, DateValue rhs) => lhs.Value <= rhs.Value;
		public static Boolean operator <(DateValue lhs, DateValue rhs) => lhs.Value < rhs.Value;

		public static DateValue operator +(DateValue lhs, TimeSpan rhs) => new DateValue(lhs.Value.Add(rhs));
		/// <summary>
		/// A null left side yields null instead of a value.
		/// </summary>
		public static DateValue operator -(DateValue lhs, TimeSpan rhs) => lhs?.Value.Subtract(rhs) is DateTime v ? new DateValue(v) : default(DateValue);
		public static TimeSpan operator -(DateValue lhs, DateValue rhs) => lhs.Value.Subtract(rhs.Value);
		/// <summary>
		/// Keeps only year, month and day; the time of day is dropped.
		/// </summary>
		public override string GetValueString() => Value.ToString("yyyy-MM-dd");
	}
}
