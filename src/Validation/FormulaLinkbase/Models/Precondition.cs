/*
 * Gates a group of rule ids behind a boolean expression. GetRules evaluates the expression with
 * the document and resolved parameters bound as variables. It returns the ids only when the result
 * is true. DoesReferenceTable does not evaluate anything. Instead it scans the expression text for
 * xfi.IsFiled("...") calls and checks their table groups against the document's filing indicators.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Common.Extensions;
using Data;
using Validation.FormulaLinkbase.Models.Parameters;
using Validation.FormulaLinkbase.Services.ExpressionEvaluator;

namespace Validation.FormulaLinkbase.Models
{
    internal sealed class Precondition
    {
        /// <summary>
        /// Case-insensitive. The lazy .*? stops at the first closing quote, so xfi.IsFiled("T1")
        /// captures T1.
        /// </summary>
        private static readonly Regex ReferencedTableGroupRegex = new Regex("xfi\\.IsFiled\\(\"(?<tableGroup>.*?)\"",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);

        private readonly ExpressionEvaluator _evaluator = new ExpressionEvaluator();
        private readonly string _expression;
        private readonly IEnumerable<string> _ruleIds;

        public Precondition(string expression, IEnumerable<string> ruleIds)
        {
            _expression = expression;
            _ruleIds = ruleIds.ToReadOnly();
        }

        public IEnumerable<string> GetRules(Document document, IEnumerable<ResolvedParameter> parameters)
        {
            return EvaluateExpression(document, parameters) ? _ruleIds : Enumerable.Empty<string>();
        }

        public bool DoesReferenceTable(Document document, string tableCode)
        {
            // A table group with no filing indicator in the document counts as not referencing the
            // table.
            return GetReferencedTableGroups().Any(tg => document.FindFilingIndicator(tg).MatchResult(fi =>
                fi.IsAssociatedWithTable(tableCode), false));
        }

        private bool EvaluateExpression(Document document, IEnumerable<ResolvedParameter> parameters)
        {
            // "document" is bound first, and each parameter follows under its own name.
            return _evaluator.Evaluate(_expression,
                new[] { ("document", (object)document) }.Concat(parameters.Select(p => (p.Name, p.Value))));
        }

        private IEnumerable<string> GetReferencedTableGroups()
        {
            // Captured names are trimmed before Distinct, so " T1" and "T1" become a single group.
            return ReferencedTableGroupRegex.Matches(_expression)
                .ToEnumerable("tableGroup")
                .Select(tg => tg.Trim()).Distinct();
        }
    }
}
