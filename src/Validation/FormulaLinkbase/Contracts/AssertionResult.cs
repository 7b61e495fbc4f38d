/*
 * Immutable outcome of evaluating one assertion: its kind (success, failure or error), the
 * variables resolved for it, and an optional numeric delta. The constructor is private, so
 * instances come only from the static factories. Create turns a boolean into Success or Failure,
 * while CreateFailure and CreateError build results with no variables and no delta. Clone keeps
 * the kind and delta but swaps in a new variable set.
 */
using System.Collections.Generic;
using static Common.Extensions.EnumerableExtensions;
using SuccincT.Options;

namespace Validation.FormulaLinkbase.Contracts
{
    
    public sealed class AssertionResult
    {
        private AssertionResult(
            AssertionResultType result,
            IEnumerable<VariableResolutionResult> resolvedVariables,
            Option<decimal> evaluationDelta)
        {
            Result = result;
            EvaluationDelta = evaluationDelta;
            ResolvedVariables = resolvedVariables.ToReadOnly();
        }

        /// <summary>
        /// The evaluationResult argument is stored as EvaluationDelta; isSuccess false yields
        /// Failure, never Error.
        /// </summary>
        public static AssertionResult Create(
            bool isSuccess, 
            IEnumerable<VariableResolutionResult> resolvedVariables, 
            Option<decimal> evaluationResult)
            => new AssertionResult(
                isSuccess ? 
                    AssertionResultType.Success : 
                    AssertionResultType.Failure,
                resolvedVariables, 
                evaluationResult);

        public static AssertionResult CreateFailure()
            => CreateAssertionResult(AssertionResultType.Failure);

        public static AssertionResult CreateError()
            => CreateAssertionResult(AssertionResultType.Error);

        public AssertionResultType Result { get; }

        public IReadOnlyCollection<VariableResolutionResult> ResolvedVariables { get; }

        public bool IsSuccess => Result == AssertionResultType.Success;

        public Option<decimal> EvaluationDelta { get; }

        /// <summary>
        /// Variables are replaced, not merged, and the new set passes through ToReadOnly again.
        /// </summary>
        public AssertionResult Clone(IEnumerable<VariableResolutionResult> resolvedVariables)
            => new AssertionResult(Result, resolvedVariables, EvaluationDelta);

        private static AssertionResult CreateAssertionResult(
            AssertionResultType resultType)
            => new AssertionResult(
                resultType, 
                System.Linq.Enumerable.Empty<VariableResolutionResult>(), 
                Option<decimal>.None());
    }
}
