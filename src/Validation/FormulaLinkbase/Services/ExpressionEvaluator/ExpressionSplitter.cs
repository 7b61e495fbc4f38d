/*
 * Splits a comparison expression into the text of its two operands, or gives None when there isn't
 * exactly one comparison point. Any expression containing "?" is refused. Otherwise a single
 * interval-arithmetic comparison call with exactly two top-level arguments is tried first, then a
 * plain split on comparison operators that must leave exactly two non-empty pieces.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using SuccincT.Options;
using Common.Extensions;

namespace Validation.FormulaLinkbase.Services.ExpressionEvaluator
{
    internal sealed class ExpressionSplitter
    {
        /// <summary>
        /// Checked anywhere in the text, including inside string literals.
        /// </summary>
        private static readonly string[] SplitForbiddingOperators = { "?" };

        /// <summary>
        /// The two-character operators come before "&lt;" and "&gt;" in this array, so "a &gt;= b"
        /// splits into "a " and " b".
        /// </summary>
        private static readonly string[] RegularComparisonOperators = { "==", ">=", "<=", "<", ">", "!=", "<>" };
        
        /// <summary>
        /// Matches a comparison function name followed by its argument list. The greedy ".*"
        /// captures up to the last ")" in the text.
        /// </summary>
        private static readonly string IntervalArithmeticsComparisonOperatorsPattern =
            "(" + String.Join("|", IntervalArithmeticsFunctions.ComparisonOperators) + ")" + @"\((?<parameters>.*)\)";

        /// <summary>
        /// Each match is a run of text free of commas and parentheses, optionally followed by a
        /// balanced parenthesised group. The group is tracked with the open/-open balancing groups,
        /// so commas inside nested calls don't split: "f(a, b), c" gives "f(a, b)" and " c".
        /// </summary>
        private static string FunctionParametersParsingPattern = @"(?:[^,()]+((?:\((?>[^()]+|\((?<open>)|\)(?<-open>))*\)))*)+";

        public Option<(string Left, string Right)> TrySplitExpressionAtSinglePointOfComparison(string expression) =>
            SplitForbiddingOperators.Any(expression.Contains)
                ? Option<(string Left, string Right)>.None()
                : TrySplitByNumericArithmeticsComparison(expression).Or(TrySplitByRegularComparison(expression));

        private static Option<(string Left, string Right)> TrySplitByNumericArithmeticsComparison(string expression)
        {
            var matchedOperators = Regex.Matches(expression, IntervalArithmeticsComparisonOperatorsPattern);

            // No match, or several comparison calls (for example two joined by &&), means no
            // single split point.
            if (matchedOperators.Count != 1)
            {
                return Option<(string Left, string Right)>.None();
            }

            var functionParameters = Regex.Matches(matchedOperators[0].Groups["parameters"].Value.Trim(), FunctionParametersParsingPattern);

            if (functionParameters.Count != 2)
            {
                return Option<(string Left, string Right)>.None();
            }
            
            return (Left: functionParameters[0].Groups[0].Value.Trim(),
                    Right: functionParameters[1].Groups[0].Value.Trim()).Some();
        }

        private static Option<(string Left, string Right)> TrySplitByRegularComparison(string expression)
        {
            // "a == b && c == d" gives three pieces and is rejected; empty pieces from adjacent
            // separators are dropped first.
            var expressions = expression.Split(RegularComparisonOperators, StringSplitOptions.RemoveEmptyEntries);

            if (expressions.Length != 2)
            {
                return Option<(string Left, string Right)>.None();
            }

            return (Left: expressions.First(), Right: expressions.Last()).Some();
        }
    }
}
