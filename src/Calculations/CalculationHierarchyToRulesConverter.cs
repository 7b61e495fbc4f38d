/*
 * Turns a calculation hierarchy into validation rules: each node with at least one summing child
 * becomes a rule that checks the node's value equals the weighted sum of those children. The
 * hierarchy comes from the extension repository when the document's taxonomy supports extensions,
 * otherwise from the core repository. Rules are built depth-first per section, parent before
 * children, and each builds its expressions, labels and fact variables from one ordered variable
 * list whose first entry is the total. Rules that end up with the same Id are renamed with a
 * running index at the end.
 */
using System.Collections.Generic;
using System.Linq;
using Calculations.Contracts;
using Calculations.Contracts.Models;
using Calculations.Models;
using Calculations.Properties;
using Common.Extensions;
using Data;
using MoreLinq;
using TaxonomyData.Enums;
using Services.Contracts;
using SuccincT.Options;
using ValidationRules.Models;
using ValidationRules.Models.Assertions;
using ValidationRules.Models.Filters;
using ValidationRules.Models.Filters.BaseFilters;
using ValidationRules.Models.Variables;
using EnsureThat;
using static EnsureThat.Ensure;
using static SuccincT.Functional.PipeExtensions;

namespace Calculations
{
    internal sealed class CalculationHierarchyToRulesConverter : ICalculationHierarchyToRulesConverter
    {
        private readonly IDocumentTaxonomyFinder _documentTaxonomyFinder;
        private readonly ICoreCalculationsHierarchyRepository _coreCalculationsHierarchyRepository;
        private readonly IExtensionCalculationHierarchyRepository _extensionCalculationHierarchyRepository;

        public CalculationHierarchyToRulesConverter(IDocumentTaxonomyFinder documentTaxonomyFinder,
                                                    ICoreCalculationsHierarchyRepository coreCalculationsHierarchyRepository,
                                                    IExtensionCalculationHierarchyRepository extensionCalculationHierarchyRepository)
        {
            // A null dependency throws here at construction rather than later, on first use.
            That(documentTaxonomyFinder, nameof(documentTaxonomyFinder)).IsNotNull();
            That(coreCalculationsHierarchyRepository, nameof(coreCalculationsHierarchyRepository)).IsNotNull();
            That(extensionCalculationHierarchyRepository, nameof(extensionCalculationHierarchyRepository)).IsNotNull();

            _documentTaxonomyFinder = documentTaxonomyFinder;
            _coreCalculationsHierarchyRepository = coreCalculationsHierarchyRepository;
            _extensionCalculationHierarchyRepository = extensionCalculationHierarchyRepository;
        }

        public bool DoCalculationsForConversionExist(IRatDocument document)
        {
            // True as soon as the chosen hierarchy has at least one section, even if no section
            // holds a node that would yield a rule.
            return GetCalculationHierarchyForConversion(document).CalculationSections.IsNotEmpty();
        }

        public IReadOnlyCollection<ValidationRule> GetFormulaLinkbaseValidationRules(IRatDocument document, string languageCode)
        {
            // The hierarchy's severity is shared by every rule produced. Each section's Id is
            // passed on as the hypercube role and its Code becomes part of the rule Id.
            var (severity, sections) = GetCalculationHierarchyForConversion(document);
            return sections
                .SelectMany(s => s.Calculations.SelectMany(c => ToValidationRules(severity, s.Id, s.Code, c, languageCode)))
                .Into(AddIndicesToDuplicatedValidationRuleIds)
                .ToReadOnly();
        }

        private CalculationHierarchy GetCalculationHierarchyForConversion(IRatDocument document)
        {
            // Both repositories are only read here, so they must have been initialized beforehand,
            // or whatever they hold at call time is used.
            return _documentTaxonomyFinder.DoesTaxonomySupportExtension(document) ? _extensionCalculationHierarchyRepository.CalculationHierarchy : _coreCalculationsHierarchyRepository.CalculationHierarchy;
        }

        private static IEnumerable<ValidationRule> ToValidationRules(string severity,
                                                                     string hypercubeRole,
                                                                     string sectionCode,
                                                                     CalculationNode calculationNode,
                                                                     string languageCode)
        {
            // A node yields a rule only when at least one child takes part in the rollup; a node
            // whose children are all NotApplicable, or a leaf, yields none. This guarantees
            // ToValidationRule always gets at least two variables.
            var validationRuleOption = calculationNode.Children.Any(cn => cn.RollupType != RollupType.NotApplicable)
                ? ToValidationRule(severity, hypercubeRole, sectionCode, calculationNode, languageCode).Some()
                : Option<ValidationRule>.None();
            // All children are visited, including NotApplicable ones, so rules deeper in their
            // subtrees are still found.
            var validationRulesFromChildren = calculationNode.Children.Any()
                ? calculationNode.Children.SelectMany(cn => ToValidationRules(severity, hypercubeRole, sectionCode, cn, languageCode))
                : Enumerable.Empty<ValidationRule>();

            // The node's own rule, if any, is placed before its descendants' rules, giving a
            // pre-order list.
            return validationRuleOption.MatchResult(vr => vr.Yield().Concat(validationRulesFromChildren), validationRulesFromChildren);
        }

        private static ValidationRule ToValidationRule(string severity,
                                                       string hypercubeRole,
                                                       string sectionCode,
                                                       CalculationNode calculationNode,
                                                       string languageCode)
        {
            var variables = GetVariables(calculationNode);
            var (expression, evaluationExpression) = CreateExpressions(variables);

            return new ValidationRule
            {
                Id = string.Format(Resources.CalculationIdPattern, sectionCode, variables.First().RawLabel),
                DisplayExpression = CreateDisplayExpression(variables),
                Labels = new RuleAttribute(languageCode, CreateLabel(variables)).Yield().ToList(),
                Severity = severity,
                Assertion = new ValueAssertion
                {
                    ShouldUseImplicitFiltering = true,
                    CalculationNodeId = calculationNode.Id.ToString(),
                    Expression = expression,
                    EvaluationExpression = evaluationExpression,
                    Variables = CreateFactVariables(variables).ToList(),
                    FilterSet = new FilterSet(CreateHypercubeFilter(hypercubeRole), CreateNumericConceptDataTypeFilter())
                }
            };
        }

        private static IReadOnlyCollection<ExpressionVariable> GetVariables(CalculationNode calculationNode)
        {
            // The total is variable 0 and the summing children are numbered from 1 after the
            // NotApplicable ones are filtered out, so numbering has no gaps: children A
            // (NotApplicable), B, C become 1 and 2.
            return new ExpressionVariable(0, calculationNode.Weight, calculationNode.Value, calculationNode.Label)
                .Yield().Concat(calculationNode.Children
                                       .Where(c => c.RollupType != RollupType.NotApplicable)
                                       .Select((c, i) => new ExpressionVariable(i + 1, c.Weight, c.Value, c.Label)))
                .ToReadOnly();
        }

        private static string CreateDisplayExpression(IReadOnlyCollection<ExpressionVariable> variables)
        {
            var rightPartExpression = GetRightPartExpression(variables, v => v.ToDisplayExpression());

            return $"{variables.First().Name} = {rightPartExpression}";
        }

        private static string CreateLabel(IReadOnlyCollection<ExpressionVariable> variables)
        {
            var rightPartExpression = GetRightPartExpression(variables, v => v.ToLabel());

            return $"{variables.First().FormattedLabel} = {rightPartExpression}";
        }

        private static (string expression, string evaluationExpression) CreateExpressions(IReadOnlyCollection<ExpressionVariable> variables)
        {
            var rightPartExpression = GetRightPartExpression(variables, v => v.ToExpression());
            // The plain check: the total numerically equals the weighted sum of the children.
            var evaluationExpression = "iaf.NumericEqual(" + variables.First().Name + ", " + rightPartExpression + ")";
            // Only the children are counted; the total at index 0 is skipped.
            var nonFallbackValuesCountExpression = "xfi.NonFallbackValuesCount(" + string.Join(", ", variables.Skip(1).Select(v => v.Name)) + ")";
            // With variables T, B and C this gives "xfi.NonFallbackValuesCount(B, C) > 0 ?
            // iaf.NumericEqual(T, ...) : true", so the rule passes when no child has a real value
            // rather than comparing against the fallback zeros.
            var expression = $"{nonFallbackValuesCountExpression} > 0 ? " + evaluationExpression + " : true";

            return (expression, evaluationExpression);
        }

        private static string GetRightPartExpression(IReadOnlyCollection<ExpressionVariable> allVariables, System.Func<ExpressionVariable, string> getVariableExpression)
        {
            // Only the first term on the right side is trimmed of '+' and spaces at both ends, so
            // it does not start with a plus sign while a minus sign stays; later terms keep their
            // own sign. Needs at least two variables, otherwise First throws.
            var firstExpression = allVariables.Skip(1).First().Into(getVariableExpression).Trim('+', ' ');
            // Terms from the third variable on are appended unchanged and everything is joined
            // with single spaces.
            var rightPartExpressions = new[] { firstExpression }.Concat(allVariables.Skip(2).Select(getVariableExpression));
            return string.Join(" ", rightPartExpressions);
        }

        /// <summary>
        /// The total (index 0) has no fallback, so it must be present as a fact; each child falls
        /// back to "0", so a missing child counts as zero in the sum.
        /// </summary>
        private static IEnumerable<VariableBase> CreateFactVariables(IEnumerable<ExpressionVariable> expressionVariables) => expressionVariables.Select((v, index) =>
                                                                                                                                                        new FactVariable
                                                                                                                                                        {
                                                                                                                                                            Name = v.Name,
                                                                                                                                                            FallbackValue = index != 0 ? "0" : null,
                                                                                                                                                            FilterSet = new FilterSet(new ConceptNameFilter(v.Value, false) { IsFromCalculation = true })
                                                                                                                                                        });

        private static FilterBase CreateHypercubeFilter(string hypercubeRole) => new HypercubeFilter(hypercubeRole);

        private static ConceptDataTypeFilter CreateNumericConceptDataTypeFilter() => new ConceptDataTypeFilter("xs:decimal", false, false, false);

        private static IEnumerable<ValidationRule> AddIndicesToDuplicatedValidationRuleIds(IEnumerable<ValidationRule> validationRules)
        {
            return validationRules.GroupBy(vr => vr.Id).SelectMany(g =>
            {
                // Ids that occur once stay as they are; each rule in a duplicated group gets " -
                // 1", " - 2" and so on, since the index is pre-incremented from zero. Because
                // GroupBy gathers equal Ids together, Ids X, Y, X come out as X - 1, X - 2, Y,
                // which changes the rules' order.
                return g.Count() != 1 ? g.Select((validationRule, index) => validationRule.Apply(vr => vr.Id = vr.Id + " - " + ++index)) : g;
            });
        }
    }
}
