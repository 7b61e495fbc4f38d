/*
 * Contract for validating a document against an optional authority configuration while reporting
 * progress. One overload returns its results in a container. The other can restrict validation to
 * a single table and can first check for inconsistent duplicate facts; it returns an optional
 * collection of results.
 */
using Common;

using Data;
using Data.Interfaces;

using SuccincT.Options;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Validation.Contracts
{
    public interface IDocumentValidationService
    {
        Task<ValidationResultContainer> ValidateDocumentAsync(
            IRatDocument document, 
            Option<ValidationConfigurationDisplayItem> authority, 
            IProgress<ProgressReportData> progress,
            bool shouldShowAllValidationResults);

        Task<Option<IReadOnlyCollection<IValidationResult>>> ValidateDocumentAsync(
            IRatDocument document,
            Option<ValidationConfigurationDisplayItem> authority,
            IProgress<ProgressReportData> progress,
            Option<ITableReference> singleTableToValidate,
            bool shouldValidateForInconsistentDuplicateFactsFirst, bool shouldShowAllValidationResults);
    }
}
