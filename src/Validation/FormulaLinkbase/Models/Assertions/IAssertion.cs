namespace Validation.FormulaLinkbase.Models.Assertions
{
    using Contracts;
    using Filters;
    using System.Collections.Generic;
    using Variables;

    /// <summary>
    /// An interface for assertions
    /// </summary>    
    [Modules.Interception.DoNotDelegate]
    internal interface IAssertion
    {
        /// <summary>
        /// Gets the filing indicators
        /// </summary>
        /// <value>The filing indicators.</value>
        IEnumerable<string> FilingIndicators { get; }

        /// <summary>
        /// Gets the expression
        /// </summary>
        /// <value>The expression.</value>
        string Expression { get; }

        /// <summary>
        /// Gets the variables
        /// </summary>
        /// <value>The variables</value>
        IReadOnlyCollection<VariableBase> Variables { get; }

        /// <summary>
        /// Gets the fact variables.
        /// </summary>
        /// <value>The fact variables.</value>
        IReadOnlyCollection<FactVariable> FactVariables { get; }

        /// <summary>
        /// Gets the group filters.
        /// </summary>
        /// <value>The group filters.</value>
        IEnumerable<FactFilterBase> GroupFilters { get; }

        /// <summary>
        /// Gets a value indicating whether implicit filtering should be used or not.
        /// </summary>
        /// <value>Whether implicit filtering should be used or not.</value>
        bool ShouldUseImplicitFiltering { get; }

        /// <summary>
        /// Gets the grouping type.
        /// </summary>
        /// <value>The grouping type.</value>
        GroupingType GroupingType { get; }

        /// <summary>
        /// Gets a value indicating whether we need to evaluate fallback values expressions or not.
        /// </summary>
        /// <value>Whether we need to evaluate fallback values expressions or not.</value>
        bool ShouldEvaluateFallbackValuesExpressions { get; }

        /// <summary>
        /// Asserts the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="shouldIgnoreSuccessfulResults">if set to <c>true</c> [should ignore successful results].</param>
        IEnumerable<AssertionResult> Assert(FactFilteringContext context, bool shouldIgnoreSuccessfulResults);
    }
}
