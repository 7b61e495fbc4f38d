/*
 * Values evaluate to themselves, so a value element can stand wherever an expression element is
 * expected.
 */
namespace Validation.Taxonomy.FormulaParser
{
	internal abstract class ValueElementBase : IValueElement
	{
		public virtual IValueElement GetValue()
		{
			return this;
		}
	}
}
