/*
 * Shared base holding a variable's name and whether its facts bind as a sequence, both fixed at
 * construction.
 */
namespace Validation.FormulaLinkbase.Models.Variables
{
	internal abstract class VariableBase
	{
		public string Name { get; }

		public bool ShouldBindFactsAsSequence { get; }

		protected VariableBase(string name, bool shouldBindFactsAsSequence)
		{
			Name = name;
			ShouldBindFactsAsSequence = shouldBindFactsAsSequence;
		}
	}
}
