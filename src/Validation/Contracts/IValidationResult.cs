/*
 * Read-only view of one validation outcome: its pass or fail type, category, messages, expression
 * with values and evaluation result.
 */
using SuccincT.Options;


namespace Validation.Contracts
{
    public interface IValidationResult
    {
        ValidationResultType Result { get; }

        string Category { get; }

        string Message { get; }

        string EnrichedTaxonomyMessages { get; }

        string ExpressionWithValues { get; }

        string EvaluationResult { get; }
    }
}
