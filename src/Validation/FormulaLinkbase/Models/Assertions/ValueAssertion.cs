/*
 * Evaluates a boolean expression against a filtering context and picks one of three paths from its
 * variables: no variables, general variables, or variables that are all fact variables. On the
 * variable paths, a combinations finder yields value combinations. The expression and the optional
 * precondition are parsed once, and then each combination that passes the precondition is
 * evaluated, giving one result per combination, or none for a success when successful results are
 * ignored. Exceptions raised while the results are built become a single error result. A result
 * can also carry a decimal delta when the parsed expression provides a delta expression and at
 * least one value is numeric.
 */
namespace Validation.FormulaLinkbase.Models.Assertions
{
    using Common.Extensions;
    using Contracts;
    using DynamicExpresso;
    using Filters;
    using Services;
    using Services.ExpressionEvaluator;
    using SuccincT.Options;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Values;
    using Variables;
    using ExpressionEvaluator = Services.ExpressionEvaluator;

    /// <summary>
    /// Value assertion
    /// </summary>    
    [Modules.Interception.DoNotDelegate]
    internal sealed class ValueAssertion : IAssertion
    {
        /// <summary>
        /// Optional filter expression. When it is absent, IsPreconditionSatisfied returns true and
        /// every combination is evaluated.
        /// </summary>
        private readonly Option<string> _precondition;

        /// <summary>
        /// Initializes a new instance of the <see cref="ValueAssertion"/> class.
        /// </summary>
        /// <param name="filingIndicators">The filing indicators.</param>
        /// <param name="expression">The expression.</param>
        /// <param name="evaluationExpression">The evaluation expression.</param>
        /// <param name="precondition">The precondition.</param>
        /// <param name="variables">The variables.</param>
        /// <param name="groupFilters">The group filters.</param>
        /// <param name="calculationNodeId">The calculation node id.</param>
        /// <param name="shouldUseImplicitFiltering">Whether we should use implicit filtering or not.</param>
        /// <param name="groupingType">The grouping type.</param>
        /// <param name="shouldEvaluateFallbackValuesExpressions">Whether we need to evaluate fallback values expressions or not.</param>
        public ValueAssertion(
            IEnumerable<string> filingIndicators, 
            string expression, 
            Option<string> evaluationExpression,
            Option<string> precondition, 
            IEnumerable<VariableBase> variables, 
            IEnumerable<FactFilterBase> groupFilters,
            Option<Guid> calculationNodeId,
            bool shouldUseImplicitFiltering = false,
            GroupingType groupingType = GroupingType.CartesianProduct,
            bool shouldEvaluateFallbackValuesExpressions = false)
        {
            FilingIndicators = filingIndicators.ToReadOnly();
            Expression = expression;
            EvaluationExpression = evaluationExpression;
            _precondition = precondition;
            Variables = variables.ToReadOnly();
            // FactVariables is filtered out of Variables, so Assert compares the two counts to
            // learn whether every variable is a fact variable.
            FactVariables = Variables.OfType<FactVariable>().ToReadOnly();
            GroupFilters = groupFilters.ToReadOnly();
            // Whether this holds a value is all that IsFromCalculation reports.
            CalculationNodeId = calculationNodeId;
            ShouldUseImplicitFiltering = shouldUseImplicitFiltering;
            GroupingType = groupingType;
            ShouldEvaluateFallbackValuesExpressions = shouldEvaluateFallbackValuesExpressions;
        }

        /// <summary>
        /// Gets the filing indicators.
        /// </summary>
        /// <value>The filing indicators.</value>
        public IEnumerable<string> FilingIndicators { get; }

        /// <summary>
        /// Gets the expression
        /// </summary>
        /// <value>The expression.</value>
        public string Expression { get; }

        /// <summary>
        /// Gets the evaluation expression.
        /// </summary>
        /// <value>The evaluation expression.</value>
        public Option<string> EvaluationExpression { get; }

        /// <summary>
        /// Gets the variables.
        /// </summary>
        /// <value>The variables</value>
        public IReadOnlyCollection<VariableBase> Variables { get; }

        /// <summary>
        /// Gets the fact variables.
        /// </summary>
        /// <value>The fact variables.</value>
        public IReadOnlyCollection<FactVariable> FactVariables { get; }

        /// <summary>
        /// Gets the group filters.
        /// </summary>
        /// <value>The group filters.</value>
        public IEnumerable<FactFilterBase> GroupFilters { get; }

        /// <summary>
        /// Gets the calculation node id.
        /// </summary>
        /// <value>The calculation node id.</value>
        public Option<Guid> CalculationNodeId { get; }

        /// <summary>
        /// Gets a value indicating whether it is calculation.
        /// </summary>
        /// <value>The value indicating whether it is calculation.</value>
        public bool IsFromCalculation => CalculationNodeId.HasValue;

        /// <summary>
        /// Gets a value indicating whether implicit filtering should be used or not.
        /// </summary>
        /// <value>Whether implicit filtering should be used or not.</value>
        public bool ShouldUseImplicitFiltering { get; }

        /// <summary>
        /// Gets the grouping type.
        /// </summary>
        /// <value>The grouping type.</value>
        public GroupingType GroupingType { get; }

        /// <summary>
        /// Gets a value indicating whether we need to evaluate fallback values expressions or not.
        /// </summary>
        /// <value>Whether we need to evaluate fallback values expressions or not.</value>
        public bool ShouldEvaluateFallbackValuesExpressions { get; }

        /// <summary>
        /// Asserts the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="shouldIgnoreSuccessfulResults">if set to <c>true</c> [should ignore successful results].</param>
        public IEnumerable<AssertionResult> Assert(FactFilteringContext context, bool shouldIgnoreSuccessfulResults)
        {
            try
            {
                // The order of checks matters: no variables leads to a single evaluation, any fact
                // variable means every variable must be one, and otherwise the general-variable
                // finder is used.
                if (Variables.Any())
                {
                    if (FactVariables.Any())
                    { 
                        // Mixed variables are rejected. For example, 3 variables of which 2 are
                        // fact variables gives 3 != 2, so this throws, and the catch below turns
                        // it into an error result.
                        if (Variables.Count != FactVariables.Count)
                        {
                            throw new InvalidOperationException("All variables must be of the same type");
                        }

                        return AssertBasedOnFactVariables(context, shouldIgnoreSuccessfulResults);
                    }

                    return AssertBasedOnGeneralVariables(context, shouldIgnoreSuccessfulResults);
                }

                return AssertWithoutVariables(context, shouldIgnoreSuccessfulResults);
            }
            catch
            {
                // Every exception is caught, including parse and evaluation failures from the
                // paths above, so the caller always gets results and never an exception.
                return AssertionResult.CreateError().Yield();
            }
        }

        /// <summary>
        /// Used when there are no variables. The expression is evaluated once against the context
        /// parameters only.
        /// </summary>
        private IEnumerable<AssertionResult> AssertWithoutVariables(
            FactFilteringContext context,
            bool shouldIgnoreSuccessfulResults)
        {
            var evaluator = new ExpressionEvaluator.ExpressionEvaluator();
            var result = evaluator.Evaluate(Expression, context.GetParametersWithValues());
            // A success that is ignored yields an empty sequence. Otherwise one result is returned
            // with no variable resolution results and no delta.
            return result && shouldIgnoreSuccessfulResults
                ? Enumerable.Empty<AssertionResult>()
                : AssertionResult.Create(result, Enumerable.Empty<Contracts.VariableResolutionResult>(), Option<decimal>.None()).Yield();
        }

        private IEnumerable<AssertionResult> AssertBasedOnGeneralVariables(
            FactFilteringContext context,
            bool shouldIgnoreSuccessfulResults)
        {
            return AssertBasedOnVariables(
                context,
                new AssertionValueCombinationsFinder().FindCombinationsForAssertionBasedOnGeneralVariables(this, context),
                shouldIgnoreSuccessfulResults);
        }

        private IEnumerable<AssertionResult> AssertBasedOnVariables(
            FactFilteringContext context,
            IEnumerable<AssertionValuesCombination> valueCombinations,
            bool shouldIgnoreSuccessfulResults)
        {
            var evaluator = new ExpressionEvaluator.ExpressionEvaluator();

            // Parsing happens once, outside the per-combination loop, so every combination reuses
            // the same parsed expression.
            var parsedExpression = PreParseExpression(evaluator, Expression, EvaluationExpression, context);
            // The precondition is parsed with no evaluation expression, and only its Expression
            // part is used later.
            var parsedPrecondition = TryPreParsePrecondition(evaluator, context);
            // Computed once and appended to every combination's result.
            var parameterResolutionResults = context.GetParameterResolutionResults();

            // ToList forces all evaluation to run here, inside Assert's try block. Without it,
            // failures would surface later when the caller enumerates, and would escape the error
            // handling. Choose drops the None entries, which are the successes that were ignored.
            return valueCombinations.Where(vc => IsPreconditionSatisfied(evaluator, parsedPrecondition, vc, context))
                .Select(vc => AssertOnValuesCombination(
                    evaluator, parsedExpression, parameterResolutionResults, vc, context, shouldIgnoreSuccessfulResults))
                .Choose()
                .ToList();
        }

        private IEnumerable<AssertionResult> AssertBasedOnFactVariables(
            FactFilteringContext context,
            bool shouldIgnoreSuccessfulResults)
        {
            return AssertBasedOnVariables(
                context,
                new AssertionValueCombinationsFinder().FindCombinationsForAssertionBasedOnFactVariables(this, context),
                shouldIgnoreSuccessfulResults);
        }

        private ParsedExpression PreParseExpression(
            ExpressionEvaluator.ExpressionEvaluator evaluator,
            string expression,
            Option<string> evaluationExpression,
            FactFilteringContext context)
        {
            // The evaluation expression, when present, is parsed alongside the main expression
            // into the same ParsedExpression, which exposes it as ExpressionForDelta.
            return evaluator.ParseExpressionWithEvaluatedDelta(
                expression, evaluationExpression, GetVariablesWithType(context).ToReadOnly());
        }

        private IEnumerable<(string Name, Type Type)> GetVariablesWithType(
            FactFilteringContext context)
        {
            // Every variable is declared to the parser as FactValueBase, whatever its concrete
            // value type. Parameters supply their own types.
            return Variables
                .Select(v => (v.Name, Type: typeof(Values.FactValueBase)))
                .Concat(context.GetParametersWithTypes());
        }

        private Option<ParsedExpression> TryPreParsePrecondition(
            ExpressionEvaluator.ExpressionEvaluator evaluator,
            FactFilteringContext context)
        {
            return _precondition.Map(p => PreParseExpression(evaluator, p, Option<string>.None(), context));
        }

        private static bool IsPreconditionSatisfied(
            ExpressionEvaluator.ExpressionEvaluator evaluator,
            Option<ParsedExpression> parsedPrecondition,
            AssertionValuesCombination valuesCombination,
            FactFilteringContext context)
        {
            // With no precondition the default is true, so the combination is kept.
            return parsedPrecondition.MatchResult(
                p => DoesExpressionEvaluateAsTrue(evaluator, p, GetVariablesWithValues(valuesCombination, context)),
                true);
        }

        /// <summary>
        /// Shared None instances returned by the per-combination and delta methods.
        /// </summary>
        private static readonly Option<AssertionResult> NoneAssertionResult = Option<AssertionResult>.None();
        private static readonly Option<decimal> NoneEvaluationResult = Option<decimal>.None();

        private static Option<AssertionResult> AssertOnValuesCombination(
            ExpressionEvaluator.ExpressionEvaluator evaluator,
            ParsedExpression parsedExpression,
            IEnumerable<Contracts.VariableResolutionResult> parameterResolutionResults,
            AssertionValuesCombination valuesCombination,
            FactFilteringContext context,
            bool shouldIgnoreSuccessfulResults)
        {
            // The list is materialized because it is used twice: once for the boolean evaluation
            // and once for the delta.
            var variablesWithValues = GetVariablesWithValues(valuesCombination, context)
                .ToReadOnly();

            var result = DoesExpressionEvaluateAsTrue(evaluator, parsedExpression, variablesWithValues);
            // Successes are skipped before any resolution results are built when the caller
            // ignores them.
            if (result && shouldIgnoreSuccessfulResults)
            {
                return NoneAssertionResult;
            }

            var variableResolutionResults = GetVariableResolutionResults(valuesCombination);

            // The delta is attempted only when the parsed expression holds a delta expression.
            // Otherwise the result carries no delta.
            return AssertionResult.Create(
                result, 
                variableResolutionResults.Concat(parameterResolutionResults),
                parsedExpression.ExpressionForDelta.FastMap(x => TryEvaluateExpressionDelta(x, variablesWithValues)));
        }

        private static bool DoesExpressionEvaluateAsTrue(
            ExpressionEvaluator.ExpressionEvaluator evaluator,
            ParsedExpression parsedExpression,
            IEnumerable<(string Name, object Value)> variablesWithValues)
        {
            return evaluator.Evaluate(parsedExpression.Expression, variablesWithValues);
        }

        private static IEnumerable<(string Name, object Value)> GetVariablesWithValues(
                AssertionValuesCombination valuesForVariables,
                FactFilteringContext context)
        {
            // Each combination entry pairs a variable name with its value object. Parameter values
            // follow the variables in the same sequence.
            return valuesForVariables.Values
                .Select(v => (v.Item1, Value: (object)v.Item2))
                .Concat(context.GetParametersWithValues());
        }

        private static IEnumerable<Contracts.VariableResolutionResult> GetVariableResolutionResults(
            AssertionValuesCombination valuesCombination)
        {
            // One resolution result is built per variable in the combination, holding its involved
            // fact ids and its actual value, with the flag set to false.
            return valuesCombination
                .Values
                .Select(c => new Contracts.VariableResolutionResult(
                                c.Item1,
                                c.Item2.GetInvolvedFactIds(),
                                c.Item2.GetActualValue(),
                                false));
        }

        private static Option<decimal> TryEvaluateExpressionDelta(
            Lambda expressionForDelta,
            IReadOnlyCollection<(string Name, object Value)> variablesWithValues)
        {
            // The delta is skipped unless at least one value is numeric. For example, a
            // combination holding only non-numeric values returns None without evaluating
            // anything.
            if (!variablesWithValues.Any(vwv => IsNumeric(vwv.Value)))
            {
                return NoneEvaluationResult;
            }

            try
            {
                // The delta expression's result type is not fixed, so it is evaluated with a fresh
                // evaluator that returns an untyped object.
                var maybeNonRoundedResult = 
                    new ExpressionEvaluator.ExpressionEvaluator().EvaluateWithUnknownResultType(
                        expressionForDelta, variablesWithValues);

                // The result is converted to decimal, so a double 1.5 becomes 1.5m. Any failure in
                // evaluation or conversion gives None instead of failing the whole assertion.
                return (decimal)Convert.ChangeType(maybeNonRoundedResult, typeof(decimal));
            }
            catch (Exception)
            {
                return NoneEvaluationResult;
            }
        }

        private static bool IsNumeric(object value)
        {
            // NumericValue counts directly. A FactValueSet counts when its first value is numeric,
            // so an empty set gives null and falls through to false. A FallbackValue is unwrapped
            // and checked recursively.
            switch (value)
            {
                case Values.NumericValue _:
                    return true;
                case Values.FactValueSet factValueSet when factValueSet.Values.FirstOrDefault() is Values.NumericValue:
                    return true;
                case Values.FallbackValue fallbackValue when IsNumeric(fallbackValue.GetFallBackValue()):
                    return true;
                default:
                    return false;
            }
        }
    }
}
