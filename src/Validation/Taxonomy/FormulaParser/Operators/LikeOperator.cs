/*
 * Matches a whole value against a like pattern by turning it into an anchored regular expression
 * in which # stands for any single character.
 */
using System;
using System.Text.RegularExpressions;
using EnsureThat;

namespace Validation.Taxonomy.FormulaParser.Operators
{
	internal sealed class LikeOperator
	{
		public bool GetResult(string value, string pattern)
		{
			Ensure.That(value, "value").IsNotNull();
			Ensure.That(pattern, "pattern").IsNotNull();

			string unescapedPattern = FormulaStringHelper.UnescapeBrackets(pattern);

			// Pattern "A##" becomes "^A..$", which matches "A12" but not "A123", and other regex
			// characters keep their regex meaning.
			string regExPattern = "^" + unescapedPattern.Replace('#', '.') + "$";

			return Regex.IsMatch(value, regExPattern);
		}
	}
}
