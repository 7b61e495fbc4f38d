/*
 * Wraps a boolean; the fact-id constructor marks it as coming from a fact rather than as a
 * constant.
 */
using SuccincT.Options;

namespace Validation.FormulaLinkbase.Models.Values
{
	internal sealed class BooleanValue : SingularValueBase<bool>
	{
		public BooleanValue(bool value)
			: base(value)
		{
		}

		public BooleanValue(bool value, string factId)
			: base(value, factId)
		{
		}
	}
}
