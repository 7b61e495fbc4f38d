/*
 * Wraps text; the Option overload lets a caller pass a fact id that may already be absent.
 */
using SuccincT.Options;

namespace Validation.FormulaLinkbase.Models.Values
{
	internal sealed class StringValue : SingularValueBase<string>
	{
		public StringValue(string value)
			: base(value)
		{
		}

		public StringValue(string value, string factId)
			: base(value, factId)
		{
		}

		public StringValue(string value, Option<string> factId)
			: base(value, factId)
		{
		}
	}
}
