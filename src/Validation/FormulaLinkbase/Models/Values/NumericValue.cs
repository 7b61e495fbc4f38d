using System.Globalization;

namespace Validation.FormulaLinkbase.Models.Values
{
	/// <summary>
	/// Numeric value with an optional threshold that defaults to zero.
	/// </summary>
	internal sealed class NumericValue : SingularValueBase<decimal>
	{
		/// <summary>
		/// The allowance a plain number carries: the tolerance within which two amounts count as
		/// equal.
		/// </summary>
		public static readonly decimal CommonAccuracy = Common.Extensions.DecimalExtensions.Tolerance;

		/// <summary>
		/// Kept with the value but not used by equality or by any operator here.
		/// </summary>
		public decimal Threshold { get; }

		public NumericValue(decimal value, string factId, decimal threshold = 0.0m)
			: base(value, factId)
		{
			Threshold = threshold;
		}

		public NumericValue(decimal value, decimal threshold = 0.0m)
			: base(value)
		{
			Threshold = threshold;
		}

		/// <summary>
		/// Invariant culture keeps the decimal point as ".", for example 1234.5 and never 1234,5.
		/// </summary>
		public override string GetValueString()
		{
			return Value.ToString(CultureInfo.InvariantCulture);
		}
	}
}
