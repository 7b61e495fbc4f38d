/*
 * Contract for running formula linkbase validation over a document, with progress reporting and a
 * read-only collection of results returned. Callers choose whether successful results are ignored,
 * and the second overload adds an optional name of a single table to validate.
 */
using System;
using System.Collections.Generic;
using Common;
using Data;
using SuccincT.Options;

namespace Validation.FormulaLinkbase.Contracts
{
    public interface IFormulaLinkbaseValidationService
    {
        IReadOnlyCollection<ValidationResult> ValidateDocument(
            IRatDocument document,
            bool shouldIgnoreSuccessfulResults,
            IProgress<ProgressReportData> progress);

        IReadOnlyCollection<ValidationResult> ValidateDocument(
            IRatDocument document,
            bool shouldIgnoreSuccessfulResults,
            Option<string> singleTableToValidate,
            IProgress<ProgressReportData> progress);
    }
}
