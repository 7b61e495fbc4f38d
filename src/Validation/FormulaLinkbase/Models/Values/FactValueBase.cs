/*
 * Gives formula values operator semantics, so expressions can compare and compute with them and
 * with plain decimals, ints, dates, strings and booleans. Each operator unwraps its operands
 * through the private getters at the end. GetNumeric accepts a number, treats a null or empty
 * string as zero and looks through single-element sets, while the date, string and boolean getters
 * are bare casts. Ordering between two values dispatches on the left operand's runtime type. All
 * arithmetic returns a plain decimal, so results carry neither a fact id nor a threshold.
 */
using System;
using System.Linq;
using SuccincT.Functional;
using Common.Extensions;
using Validation.FormulaLinkbase.Models.Values;

namespace Validation.FormulaLinkbase.Models.Values
{
	internal abstract class FactValueBase
	{
		#region Comparison

		/// <summary>
		/// Delegates to the virtual Equals, so for wrapped single values the outcome depends only
		/// on the value and the generic type.
		/// </summary>
		public static bool operator ==(FactValueBase lhs, FactValueBase rhs) => lhs.Equals(rhs);
		public static bool operator !=(FactValueBase lhs, FactValueBase rhs) => !lhs.Equals(rhs);

		/// <summary>
		/// Only the left operand picks the case. NumericValue(5) &lt; a set holding NumericValue(7)
		/// is true via GetNumeric, but a set on the left throws even with one element. A date on
		/// the left needs a DateValue on the right, or the cast fails.
		/// </summary>
		public static bool operator <(FactValueBase lhs, FactValueBase rhs)
		{
			switch (lhs)
			{
				case NumericValue numericValue:
					return numericValue.Value < GetNumeric(rhs);
				case DateValue dateValue:
					return dateValue.Value < GetDate(rhs);
				default:
					throw new InvalidOperationException("Only Numerics or Dates can be used in comparison for less than or greater than");
			}
		}

		public static bool operator >(FactValueBase lhs, FactValueBase rhs)
		{
			switch (lhs)
			{
				case NumericValue numericValue:
					return numericValue.Value > GetNumeric(rhs);
				case DateValue dateValue:
					return dateValue.Value > GetDate(rhs);
				default:
					throw new InvalidOperationException("Only Numerics or Dates can be used in comparison for less than or greater than");
			}
		}


		public static bool operator <=(FactValueBase lhs, FactValueBase rhs)
		{
			switch (lhs)
			{
				case NumericValue numericValue:
					return numericValue.Value <= GetNumeric(rhs);
				case DateValue dateValue:
					return dateValue.Value <= GetDate(rhs);
				default:
					throw new InvalidOperationException("Only Numerics or Dates can be used in comparison for less than or greater than");
			}
		}

		public static bool operator >=(FactValueBase lhs, FactValueBase rhs)
		{
			switch (lhs)
			{
				case NumericValue numericValue:
					return numericValue.Value >= GetNumeric(rhs);
				case DateValue dateValue:
					return dateValue.Value >= GetDate(rhs);
				default:
					throw new InvalidOperationException("Only Numerics or Dates can be used in comparison for less than or greater than");
			}
		}

		/// <summary>
		/// Example: an empty StringValue == 0 is true, since GetNumeric reads it as zero.
		/// </summary>
		public static bool operator ==(FactValueBase lhs, decimal rhs)            => GetNumeric(lhs) == rhs;
		public static bool operator !=(FactValueBase lhs, decimal rhs)            => GetNumeric(lhs) != rhs;
		public static bool operator < (FactValueBase lhs, decimal rhs)            => GetNumeric(lhs)  < rhs;
		public static bool operator > (FactValueBase lhs, decimal rhs)            => GetNumeric(lhs)  > rhs;
		public static bool operator <=(FactValueBase lhs, decimal rhs)            => GetNumeric(lhs) <= rhs;
		public static bool operator >=(FactValueBase lhs, decimal rhs)            => GetNumeric(lhs) >= rhs;

		public static bool operator ==(decimal lhs, FactValueBase rhs)            => lhs               == GetNumeric(rhs);
		public static bool operator !=(decimal lhs, FactValueBase rhs)            => lhs               != GetNumeric(rhs);
		public static bool operator < (decimal lhs, FactValueBase rhs)            => lhs               <  GetNumeric(rhs);
		public static bool operator > (decimal lhs, FactValueBase rhs)            => lhs               >  GetNumeric(rhs);
		public static bool operator <=(decimal lhs, FactValueBase rhs)            => lhs               <= GetNumeric(rhs);
		public static bool operator >=(decimal lhs, FactValueBase rhs)            => lhs               >= GetNumeric(rhs);

		/// <summary>
		/// The int is widened to decimal, so these behave like the decimal overloads.
		/// </summary>
		public static bool operator ==(FactValueBase lhs, int rhs)                => GetNumeric(lhs) == rhs;
		public static bool operator !=(FactValueBase lhs, int rhs)                => GetNumeric(lhs) != rhs;
		public static bool operator < (FactValueBase lhs, int rhs)                => GetNumeric(lhs)  < rhs;
		public static bool operator > (FactValueBase lhs, int rhs)                => GetNumeric(lhs)  > rhs;
		public static bool operator <=(FactValueBase lhs, int rhs)                => GetNumeric(lhs) <= rhs;
		public static bool operator >=(FactValueBase lhs, int rhs)                => GetNumeric(lhs) >= rhs;

		public static bool operator ==(int lhs, FactValueBase rhs)                => lhs               == GetNumeric(rhs);
		public static bool operator !=(int lhs, FactValueBase rhs)                => lhs               != GetNumeric(rhs);
		public static bool operator < (int lhs, FactValueBase rhs)                => lhs               <  GetNumeric(rhs);
		public static bool operator > (int lhs, FactValueBase rhs)                => lhs               >  GetNumeric(rhs);
		public static bool operator <=(int lhs, FactValueBase rhs)                => lhs               <= GetNumeric(rhs);
		public static bool operator >=(int lhs, FactValueBase rhs)                => lhs               >= GetNumeric(rhs);

		/// <summary>
		/// Plain cast through GetDate: only a DateValue works, and a set holding one date is not
		/// unwrapped.
		/// </summary>
		public static bool operator ==(FactValueBase lhs, DateTime rhs)           => GetDate(lhs) == rhs;
		public static bool operator !=(FactValueBase lhs, DateTime rhs)           => GetDate(lhs) != rhs;
		public static bool operator ==(DateTime lhs, FactValueBase rhs)           => lhs          == GetDate(rhs);
		public static bool operator !=(DateTime lhs, FactValueBase rhs)           => lhs          != GetDate(rhs);

		/// <summary>
		/// Both shifts build a new DateValue with no fact id, so the result counts as a constant.
		/// </summary>
		public static FactValueBase operator +(FactValueBase lhs, TimeSpan rhs)   => new DateValue(GetDate(lhs).Add(rhs));
		public static FactValueBase operator -(FactValueBase lhs, TimeSpan rhs)   => lhs is null ? null : new DateValue(GetDate(lhs).Subtract(rhs));

		/// <summary>
		/// A StringValue compares ordinally; any other value must be a set with exactly one
		/// StringValue element equal to rhs. A set holding "a" equals "a", an empty or two-element
		/// set gives false, and a non-set throws.
		/// </summary>
		public static bool operator ==(FactValueBase lhs, string rhs)
		{
			if (lhs is StringValue stringValue)
			{
				return stringValue.Value == rhs;
			}

			return IsSingleElementSetWithValue(lhs, rhs);
		}
		public static bool operator !=(FactValueBase lhs, string rhs)             => !(lhs == rhs);
		/// <summary>
		/// Flips to the FactValueBase-first overload, so both operand orders share one rule.
		/// </summary>
		public static bool operator ==(string lhs, FactValueBase rhs)             => rhs == lhs;
		public static bool operator !=(string lhs, FactValueBase rhs)             => !(lhs == rhs);

		/// <summary>
		/// GetBoolean is a cast, so anything but a BooleanValue throws, including a set that holds
		/// one.
		/// </summary>
		public static bool operator ==(FactValueBase lhs, bool rhs)               => GetBoolean(lhs) == rhs;
		public static bool operator !=(FactValueBase lhs, bool rhs)               => !(GetBoolean(lhs) == rhs);
		public static bool operator ==(bool lhs, FactValueBase rhs)               => lhs == GetBoolean(rhs);
		public static bool operator !=(bool lhs, FactValueBase rhs)               => !(lhs == GetBoolean(rhs));

		#endregion

		#region Arithmetic

		/// <summary>
		/// Every operand goes through GetNumeric, so a single-element set or an empty string works
		/// as a number here.
		/// </summary>
		public static decimal operator +(FactValueBase lhs, FactValueBase rhs)    => GetNumeric(lhs) + GetNumeric(rhs);
		public static decimal operator +(FactValueBase lhs, decimal rhs)          => GetNumeric(lhs) + rhs;
		public static decimal operator +(decimal lhs, FactValueBase rhs)          => lhs             + GetNumeric(rhs);
		/// <summary>
		/// The int is cast to decimal, and the decimal overload handles the rest.
		/// </summary>
		public static decimal operator +(FactValueBase lhs, int rhs)              => lhs             + (decimal)rhs;
		public static decimal operator +(int lhs, FactValueBase rhs)              => (decimal)lhs    + rhs;

		public static decimal operator -(FactValueBase lhs, FactValueBase rhs)    => GetNumeric(lhs) - GetNumeric(rhs);
		public static decimal operator -(FactValueBase lhs, decimal rhs)          => GetNumeric(lhs) - rhs;
		public static decimal operator -(decimal lhs, FactValueBase rhs)          => lhs             - GetNumeric(rhs);
		public static decimal operator -(FactValueBase lhs, int rhs)              => lhs             - (decimal)rhs;
		public static decimal operator -(int lhs, FactValueBase rhs)              => (decimal)lhs    - rhs;
		public static decimal operator -(FactValueBase v)                         => -GetNumeric(v);

		public static decimal operator *(FactValueBase lhs, FactValueBase rhs)    => GetNumeric(lhs) * GetNumeric(rhs);
		public static decimal operator *(FactValueBase lhs, decimal rhs)          => GetNumeric(lhs) * rhs;
		public static decimal operator *(decimal lhs, FactValueBase rhs)          => lhs             * GetNumeric(rhs);
		public static decimal operator *(FactValueBase lhs, int rhs)              => lhs             * (decimal)rhs;
		public static decimal operator *(int lhs, FactValueBase rhs)              => (decimal)lhs    * rhs;

		/// <summary>
		/// This is decimal division: a zero divisor, including an empty string read as zero, throws
		/// DivideByZeroException.
		/// </summary>
		public static decimal operator /(FactValueBase lhs, FactValueBase rhs)    => GetNumeric(lhs) / GetNumeric(rhs);
		public static decimal operator /(decimal lhs, FactValueBase rhs)          => lhs             / GetNumeric(rhs);
		public static decimal operator /(FactValueBase lhs, decimal rhs)          => GetNumeric(lhs) / rhs;
		/// <summary>
		/// The int is widened before dividing, so 1 divided by NumericValue(4) gives 0.25, not
		/// integer division.
		/// </summary>
		public static decimal operator /(int lhs, FactValueBase rhs)              => lhs             / GetNumeric(rhs);
		public static decimal operator /(FactValueBase lhs, int rhs)              => lhs             / (decimal)rhs;

		#endregion

		/// <summary>
		/// Resolves in this order: a number; then a null or empty string as zero; then a
		/// one-element set, unwrapped recursively, so a set of a set of 3 yields 3. Anything else
		/// throws InvalidOperationException, and a blank string such as a single space is not
		/// treated as zero.
		/// </summary>
		private static decimal GetNumeric(FactValueBase value)
        {
            if (value is NumericValue numericValue)
            {
                return numericValue.Value;
            }

            if (value is StringValue emptyStringValue && string.IsNullOrEmpty(emptyStringValue.Value))
            {
                return decimal.Zero;
            }

            if (value is FactValueSet factValueSet && factValueSet.Values.Count() == 1)
            {
                return GetNumeric(factValueSet.Values.Single());
            }

            throw new InvalidOperationException("Numeric value is expected");
        }

		/// <summary>
		/// Only a set may reach this point, and its single element must be a StringValue or
		/// GetString's cast throws.
		/// </summary>
		private static bool IsSingleElementSetWithValue(FactValueBase set, string value)
		{
			if (!(set is FactValueSet factValueSet))
				throw new InvalidOperationException($"The {set.GetType()} is used in the fact set context.");

			return factValueSet.Values.Count() == 1
			       && factValueSet.Values.First().Into(GetString) == value;
		}

		/// <summary>
		/// These getters cast directly and throw InvalidCastException on any other type, without
		/// the set unwrapping that GetNumeric does.
		/// </summary>
		private static string GetString(FactValueBase value) => ((StringValue)value).Value;

		private static DateTime GetDate(FactValueBase value) => ((DateValue)value).Value;

		private static bool GetBoolean(FactValueBase value) => ((BooleanValue)value).Value;
	}
}
