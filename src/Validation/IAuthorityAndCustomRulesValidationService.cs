/*
 * Validates a document against authority and custom rules. The authority is wrapped in an Option,
 * so it may be absent. Progress goes through the supplied reporter, and the table to validate is
 * null when it is omitted.
 */
using Common;
using System;
using System.Collections.Generic;
using Validation.Contracts;
using Data;
using Data.Interfaces;
using SuccincT.Options;

namespace Validation
{
    internal interface IAuthorityAndCustomRulesValidationService
    {
        IEnumerable<IValidationResult> ValidateDocument(IRatDocument document, Option<ValidationConfigurationDisplayItem> authority, IProgress<ProgressReportData> progress, ITableReference tableToValidate = null);
    }
}
