/*
 * Wraps an arbitrary object; its text form is always empty, so value listings show an empty string
 * for it.
 */
using SuccincT.Options;

namespace Validation.FormulaLinkbase.Models.Values
{
	internal sealed class ObjectValue : SingularValueBase<object>
	{
		public ObjectValue(object value)
			: base(value)
		{
		}

		public ObjectValue(object value, string factId)
			: base(value, factId)
		{
		}

		public override string GetValueString()
		{
			return string.Empty;
		}
	}
}
