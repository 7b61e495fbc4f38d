/*
 * A mutable holder that pairs an operator text with the number of operands it takes.
 */
namespace Validation.Taxonomy.FormulaParser
{
	internal sealed class OperatorOperandCount
	{
		public string Operator { get; set; }
		public int OperandCount { get; set; }
	}
}
