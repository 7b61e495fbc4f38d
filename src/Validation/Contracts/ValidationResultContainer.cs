/*
 * Immutable wrapper around a set of validation results whose blocking and non-blocking failure
 * counts are computed once at construction. HasErrors and the deconstruction read those stored
 * counts and do not recount.
 */
using Common.Extensions;

using EnsureThat;

using System;
using System.Collections.Generic;
using System.Linq;

namespace Validation.Contracts
{
    public sealed class ValidationResultContainer
    {
        /// <summary>
        /// Each access builds a new container, with both counts zero and HasErrors false.
        /// </summary>
        public static ValidationResultContainer Empty =>
            new ValidationResultContainer(Enumerable.Empty<IValidationResult>());

        public ValidationResultContainer(IEnumerable<IValidationResult> validationResults)
        {
            Ensure.That(validationResults, nameof(validationResults)).IsNotNull();

            ValidationResults = validationResults.ToReadOnly();
            BlockingErrorCount =
                ValidationResults
                    .Count(vr =>
                        vr.Result == ValidationResultType.FailBlocking);
            NonBlockingErrorCount =
                ValidationResults
                    .Count(vr =>
                        vr.Result == ValidationResultType.FailNonBlocking);
        }

        public IReadOnlyCollection<IValidationResult> ValidationResults { get; }

        public int BlockingErrorCount { get; }

        public int NonBlockingErrorCount { get; }

        /// <summary>
        /// Passing results are not counted: for example, 0 blocking and 2 non-blocking failures
        /// give true, and only Pass results give false.
        /// </summary>
        public bool HasErrors => BlockingErrorCount + NonBlockingErrorCount > 0;

        public void Deconstruct(out IReadOnlyCollection<IValidationResult> validationResults,
            out int blockingErrorCount, out int nonBlockingErrorCount)
        {
            validationResults = ValidationResults;
            blockingErrorCount = BlockingErrorCount;
            nonBlockingErrorCount = NonBlockingErrorCount;
        }
    }
}
