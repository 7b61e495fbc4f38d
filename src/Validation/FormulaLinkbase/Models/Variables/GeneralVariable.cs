/*
 * A named variable defined by expression text, plus the sequence binding flag held by the base.
 * Equality and hashing use the name alone, and Equals throws ArgumentNullException on null.
 */
using System;

namespace Validation.FormulaLinkbase.Models.Variables
{
	internal sealed class GeneralVariable : VariableBase
	{
		public String Expression { get; }

		public GeneralVariable(String name, String expression, Boolean shouldBindFactsAsSequence)
			: base(name, shouldBindFactsAsSequence)
		{
			Expression = expression;
		}

		public override Int32 GetHashCode() => Name.GetHashCode();

		public override Boolean Equals(Object obj)
		{
			if (obj == null)
				throw new ArgumentNullException(nameof(obj));

			return (obj as GeneralVariable)?.Name == Name;
		}
	}
}
