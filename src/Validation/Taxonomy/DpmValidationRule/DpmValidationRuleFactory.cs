/*
 * Builds validation rules from XML elements and clones existing ones. FromXml reads the required
 * ValidationId, Scope and Formula children, throwing InvalidOperationException when one is absent,
 * and reads the optional children with defaults. GetFormulaParts splits the formula text into
 * literal fillers, cell references, table presence checks, z-dimension references and nested
 * multi-expressions. It recurses through CreateTableCellReference for "All Rows Where" filters and
 * through double-brace sub-formulas. Every expression object is produced through the injected
 * IFormulaExpressionFactory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Data;
using EnsureThat;
using Common;
using Common.Extensions;
using Common.Helpers;
using System.Text.RegularExpressions;

namespace Validation.Taxonomy.DpmValidationRule
{
    internal sealed class DpmValidationRuleFactory : IDpmValidationRuleFactory, Validation.Contracts.DpmValidation.IDpmValidationRuleFactory
    {
        public DpmValidationRuleFactory(IFormulaExpressionFactory expressionFactory)
        {
            Ensure.That(expressionFactory, "expressionFactory").IsNotNull();

            _expressionFactory = expressionFactory;
        }

        public Data.IDpmValidationRule FromXml(XElement xElement)
        {
            Ensure.That(xElement, "xElement").IsNotNull();

            return new DpmValidationRule(GetValidationId(xElement),
                GetExpression(xElement),
                GetPrecondition(xElement),
                GetTables(xElement),
                GetApplicableEntryPoints(xElement),
                GetIfValueMissing(xElement) == IfValueMissingDpmValidationEnum.DoNotRunRule,
                GetErrorMessage(xElement),
                GetIsBlocking(xElement));
        }

        public IDpmValidationRule Clone(IDpmValidationRule rule)
        {
            Ensure.That(rule, "rule").IsNotNull();

            // The new rule gets a copy of the expression made through Clone<FormulaExpression>
            // instead of the original object; the other values are passed on by the overload
            // below.
            return Clone(rule, rule.Expression.Clone<FormulaExpression>());
        }

        public IDpmValidationRule Clone(IDpmValidationRule rule, FormulaExpression expression)
        {
            Ensure.That(rule, "rule").IsNotNull();

            // Tables and entry points are re-listed by the rule constructor, so the two rules do
            // not share those lists.
            return new DpmValidationRule(rule.ValidationId,
                expression,
                rule.Precondition,
                rule.Tables,
                rule.ApplicableEntryPoints,
                rule.CanIgnoreRuleIfAnyValueIsMissing,
                rule.ErrorMessage,
                rule.IsBlocking);
        }

        private string GetValidationId(XElement xElement)
        {
            return GetRequiredElementString("ValidationId", xElement);
        }

        /// <summary>
        /// Only the element's presence is enforced; a present but empty element returns an empty
        /// string, which the rule constructor then rejects for ValidationId.
        /// </summary>
        private string GetRequiredElementString(string name, XElement xElement)
        {
            var element = xElement.Element(name);
            if (element == null) throw new InvalidOperationException("Missing required element in the DpmValidationRule: " + name);

            return element.Value;
        }

        private TableCellReference GetScope(XElement xElement)
        {
            var scope = GetRequiredElementString("Scope", xElement);

            return CreateTableCellReference(scope);
        }

        private FormulaExpression GetExpression(XElement xElement)
        {
            return _expressionFactory.CreateSingleExpression(
                GetScope(xElement),
                GetFormulaParts(GetRequiredElementString("Formula", xElement)));
        }

        /// <summary>
        /// Example: for "{t1, r010, c020} &gt; 0" the brace at 0 closes at 15. There is no text
        /// before it and the next character is not '{', so "t1, r010, c020" becomes an element
        /// reference, and the rest, " &gt; 0", becomes a trailing filler. Each pass drops
        /// everything up to the closing brace, so positions are always relative to the shrinking
        /// content.
        /// </summary>
        private IEnumerable<IFormulaPart> GetFormulaParts(string formula)
        {
            var formulaParts = new List<IFormulaPart>();
            var content = formula;

            var startPos = content.IndexOf("{");

            while (startPos > -1)
            {
                // Counting nesting depth finds the brace that matches the one at startPos, so
                // inner braces, such as those of a filter, stay inside the same part.
                var curlyBracketsCount = 0;
                var endPosition = -1;

                for (var pos = startPos; pos < content.Length; pos++)
                {
                    if (content[pos] == '{') curlyBracketsCount++;
                    if (content[pos] == '}') curlyBracketsCount--;

                    if (curlyBracketsCount == 0)
                    {
                        endPosition = pos;
                        break;
                    }
                }

                // Text before the brace becomes its own filler part; a brace at position zero adds
                // none.
                if (startPos > 0)
                {
                    var preContent = content.Substring(0, startPos);
                    formulaParts.Add(CreateFormulaFiller(preContent));
                }

                // A doubled opening brace marks a multi-expression. The text inside the outer pair
                // still starts with '{'; everything before its first colon is the scope, and the
                // rest is parsed recursively as that expression's formula.
                if (content[startPos] == '{' && content[startPos + 1] == '{')
                {
                    // Split on the first ':' only, so a colon inside the sub formula is kept.
                    var subParts = content.Substring(startPos + 1, endPosition - startPos - 1).Split(new[] { ':' }, 2);

                    var scope = CreateTableCellReference(subParts[0]);
                    var subFormula = GetFormulaParts(subParts[1]);

                    formulaParts.Add(_expressionFactory.CreateMultiExpression(scope, subFormula));
                }
                else
                {
                    var nestedExpression = content.Substring(startPos + 1, endPosition - startPos - 1);
                    formulaParts.Add(CreateExpressionReferencingTableElement(nestedExpression));
                }

                content = content.Substring(endPosition + 1);
                startPos = content.IndexOf("{");
            }

            // Text after the last closing brace, or the whole formula when it has no brace,
            // becomes the final filler.
            if (content.Length > 0)
                formulaParts.Add(CreateFormulaFiller(content));

            return formulaParts;
        }

        /// <summary>
        /// Text matching ElementsCheck(name like 'pattern'), with single or double quotes, becomes
        /// a value check: names containing "dim:" give a DimensionValueCheck and others a
        /// TagValueCheck. Text that does not match stays a plain filler.
        /// </summary>
        private IFormulaPart CreateFormulaFiller(string content)
        {
            var match = Regex.Match(content, ElementsCheckPattern, RegexOptions.Compiled | RegexOptions.IgnoreCase);
            if (match.Success)
            {
                var tagCode = match.Groups["ElementName"].Value.Trim();
                var pattern = match.Groups["Pattern"].Value.Trim();

                return tagCode.Contains("dim:") ? (IFormulaPart)new DimensionValueCheck(tagCode, pattern) : new TagValueCheck(tagCode, pattern);
            }

            return new FormulaFiller(content);
        }

        /// <summary>
        /// Patterns are tried in order. "alias, z" followed by 2 to 5 digits gives a z-dimension
        /// reference, "alias has to be reported" gives a presence check, and anything else is
        /// parsed as a cell reference. None of the patterns is anchored, so each can match anywhere
        /// in the text.
        /// </summary>
        private IFormulaPart CreateExpressionReferencingTableElement(string content)
        {
            var m = Regex.Match(content, ZDimensionReferencePattern, RegexOptions.Compiled | RegexOptions.IgnoreCase);

            if (m.Success)
            {
                return new TableZDimensionReference(m.Groups["TableAlias"].Value.Trim(), m.Groups["ZCode"].Value.Trim());
            }

            m = Regex.Match(content, TablePresenceCheckPattern, RegexOptions.Compiled | RegexOptions.IgnoreCase);

            if (m.Success)
            {
                return new TablePresenceCheck(m.Groups["TableAlias"].Value.Trim());
            }

            return CreateTableCellReference(content);
        }

        /// <summary>
        /// Text after "All Rows Where " is a row filter. For "t1, c010, All Rows Where {t1, c020}
        /// &gt; 5", the part "t1, c010, " becomes the reference, and a filter expression is built
        /// from "{t1, c020} &gt; 5". That expression is scoped on a clone taken before the row is
        /// replaced, so its scope keeps the unfiltered row. The "dummy" alias is overwritten by
        /// ParseFormula whenever the text has a non-code piece.
        /// </summary>
        private TableCellReference CreateTableCellReference(string content)
        {
            const string filter = "All Rows Where ";
            var formulaParts = content.Split(new[] { filter }, StringSplitOptions.RemoveEmptyEntries);

            var result = new TableCellReference("dummy", formulaParts.First());

            if (formulaParts.Length > 1)
            {
                var filterExpression = _expressionFactory.CreateSingleExpression(result.Clone<TableCellReference>(), GetFormulaParts(formulaParts.Last()));
                result.Row = TableCellReferenceCode.CreateFilteredSet(filterExpression);
            }

            return result;
        }

        private string GetPrecondition(XElement xElement)
        {
            return GetElement("Precondition", xElement)?.Value;
        }

        private IEnumerable<string> GetTables(XElement xElement)
        {
            var tableList = GetElement("Tables", xElement);

            // Each TableEntry child's trimmed text is one table; without a Tables element the list
            // is empty.
            return tableList?.Elements("TableEntry").Select(t => t.Value.Trim()) ?? Enumerable.Empty<string>();
        }

        private XElement GetElement(string name, XElement xElement)
        {
            return xElement.Element(name);
        }

        /// <summary>
        /// Values are lower-cased and then split on ';', ',' or '|' and trimmed, so "A; B|c" gives
        /// "a", "b" and "c". A value containing "(all)" in any case gives an empty list, as does a
        /// missing element.
        /// </summary>
        private IEnumerable<string> GetApplicableEntryPoints(XElement xElement)
        {
            var element = GetElement("ApplicableEntryPoints", xElement);
            if (element == null) return Enumerable.Empty<string>();

            var entryPoints = element.Value.ToLower();
            if (entryPoints.Contains(ApplicableEntryPointsAllValueLowerCase))
                return Enumerable.Empty<string>();

            var entryPointsList = entryPoints.Split(ApplicableEntryPointsDelimiters);
            return entryPointsList.Select(s => s.Trim());
        }

        private IfValueMissingDpmValidationEnum GetIfValueMissing(XElement xElement)
        {
            var element = GetElement("IfValueMissing", xElement);
            return element != null ? EnumHelper.ToEnum<IfValueMissingDpmValidationEnum>(element.Value) : IfValueMissingDpmValidationEnum.TreatAsZero;
        }

        private string GetErrorMessage(XElement xElement)
        {
            return GetElement("ErrorMessage", xElement)?.Value;
        }

        private bool GetIsBlocking(XElement xElement)
        {
            var bl = GetElement("Blocking", xElement)?.Value;
            // A missing Blocking element makes the rule blocking. Otherwise the lower-cased text
            // must be "true" or "false", because bool.Parse throws FormatException for anything
            // else.
            return bl == null || bool.Parse(bl.ToLower());
        }

        private readonly IFormulaExpressionFactory _expressionFactory;
        private const string ApplicableEntryPointsAllValueLowerCase = "(all)";
        private static readonly char[] ApplicableEntryPointsDelimiters = ";,|".ToCharArray();
        private const string ZDimensionReferencePattern = "(?<TableAlias>(\\w|\\.)+), (?<ZCode>z\\d{2,5})";
        private const string TablePresenceCheckPattern = "(?<TableAlias>(\\w|\\.)+) has to be reported";
        private const string ElementsCheckPattern = "ElementsCheck\\(\\s*(?<ElementName>\\S+) like (\"|')(?<Pattern>.*)(\"|')\\)";
    }
}
