namespace Validation.FormulaLinkbase.Models.Assertions
{
    using Common.Extensions;
    using Contracts;
    using Filters;
    using MoreLinq;
    using Services;
    using SuccincT.Options;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Values;
    using Variables;
    using ExpressionEvaluator = Services.ExpressionEvaluator;

    /// <summary>
    /// Existence assertion
    /// </summary>    
    [Modules.Interception.DoNotDelegate]
    internal sealed class ExistenceAssertion : IAssertion
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExistenceAssertion"/> class.
        /// </summary>
        /// <param name="filingIndicators">The filing indicators.</param>
        /// <param name="expression">The expression.</param>
        /// <param name="variables">The variables.</param>
        /// <param name="groupFilters">The group filters.</param>
        /// <param name="shouldUseImplicitFiltering">Whether we need to use implicit filtering or not.</param>
        /// <param name="groupingType">The grouping type.</param>
        /// <param name="shouldEvaluateFallbackValuesExpressions">Whether we need to evaluate fallback values expressions or not.</param>
        public ExistenceAssertion(
            IEnumerable<string> filingIndicators,
            string expression,
            IEnumerable<VariableBase> variables,
            IEnumerable<FactFilterBase> groupFilters,
            bool shouldUseImplicitFiltering = false,
            GroupingType groupingType = GroupingType.CartesianProduct,
            bool shouldEvaluateFallbackValuesExpressions = false)
        {
            // The inputs are copied into read-only collections once, so later changes to the
            // caller's sequences do not affect this assertion.
            FilingIndicators = filingIndicators.ToReadOnly();
            Expression = expression;
            Variables = variables.ToReadOnly();
            // This is the subset of Variables that are fact variables. Assert compares the two
            // counts to require that every variable is a fact variable.
            FactVariables = Variables.OfType<FactVariable>().ToReadOnly();
            GroupFilters = groupFilters.ToReadOnly();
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
        /// Gets the expression.
        /// </summary>
        /// <value>The expression.</value>
        public string Expression { get; }

        /// <summary>
        /// Gets the variables.
        /// </summary>
        /// <value>The variables.</value>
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
        /// Gets a value indicating whether we need to use implicit filtering or not.
        /// </summary>
        /// <value>Whether we need to use implicit filtering or not.</value>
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
            // Any exception raised here is turned into a single error result, so one broken
            // assertion yields an error instead of stopping the caller.
            try
            {
                // Existence assertions only count combinations of fact variables. A mismatch means
                // some variable is of another type, and that case ends in the error result below.
                if (Variables.Count != FactVariables.Count)
                {
                    throw new InvalidOperationException("All variables must be of the fact variable type");
                }

                return AssertBasedOnFactVariables(context, shouldIgnoreSuccessfulResults);
            }
            catch
            {
                return AssertionResult.CreateError().Yield();
            }
        }

        /// <summary>
        /// This yields at most one result for the whole assertion, not one per combination. Nothing
        /// is returned only when the expression holds and successes are being ignored.
        /// </summary>
        private IEnumerable<AssertionResult> AssertBasedOnFactVariables(
            FactFilteringContext context,
            bool shouldIgnoreSuccessfulResults)
        {
            // The combinations are materialised once because they are used twice: once to count
            // them for the expression and once to collect fact ids for the result.
            var combinations = FindCombinationsForAssertion(context);
            var result = DoesExpressionEvaluateAsTrue(combinations, context);
            // The result carries no delta, because a count check has no calculated value to
            // compare.
            return result && shouldIgnoreSuccessfulResults
                ? Enumerable.Empty<AssertionResult>()
                : AssertionResult.Create(
                    result,
                    GetResolvedNumberOfAssertionsVariable(combinations).Yield(),
                    Option<decimal>.None()).Yield();
        }

        private IReadOnlyCollection<AssertionValuesCombination> FindCombinationsForAssertion(
            FactFilteringContext context)
        {
            return new AssertionValueCombinationsFinder()
                .FindCombinationsForAssertionBasedOnFactVariables(this, context).ToReadOnly();
        }

        /// <summary>
        /// The expression sees only the combination count, under the name numberOfAssertions, plus
        /// the context parameters. With zero matching combinations the count is 0, and the
        /// expression is still evaluated.
        /// </summary>
        private bool DoesExpressionEvaluateAsTrue(
            IEnumerable<AssertionValuesCombination> combinations,
            FactFilteringContext context)
        {
            var evaluator = new ExpressionEvaluator.ExpressionEvaluator();
            var numberOfAssertions = (Name: "numberOfAssertions", Count: combinations.Count());

            return evaluator.Evaluate(
                Expression,
                (numberOfAssertions.Name, (object)numberOfAssertions.Count).Yield().Concat(
                    context.Parameters.Select(p => (p.Name, (object)p.Value))));
        }

        /// <summary>
        /// The count is reported as a resolved variable so that the result shows the number of
        /// combinations and the facts behind it. For example, 3 combinations give the value "3".
        /// </summary>
        private static Contracts.VariableResolutionResult GetResolvedNumberOfAssertionsVariable(
            IReadOnlyCollection<AssertionValuesCombination> valueCombinations)
        {
            return new Contracts.VariableResolutionResult(
                "numberOfAssertions",
                GetFactIdsFromAllCombinations(valueCombinations),
                valueCombinations.Count.ToString().Yield(),
                true);
        }

        /// <summary>
        /// Fact ids are de-duplicated because the same fact can appear in several combinations.
        /// </summary>
        private static IEnumerable<string> GetFactIdsFromAllCombinations(
            IEnumerable<AssertionValuesCombination> valueCombinations)
        {
            return valueCombinations
                .SelectMany(x => x.Values.SelectMany(y => y.Item2.GetInvolvedFactIds()))
                .Distinct();
        }
    }
}
