/*
 * Validates a document against DPM rules and returns generic results. A single table reference can
 * limit the scope, and progress is reported through the supplied reporter.
 */
using Common;
using EnsureThat;
using Data;
using System.Collections.Generic;
using Validation.Properties;
using Validation.Taxonomy.DpmRuleInitialization;
using Validation.Taxonomy.DpmValidationRule;
using Validation.Taxonomy.FormulaParser;
using Validation.Contracts;
using System;
using Data.Interfaces;

namespace Validation.Taxonomy
{
    internal interface IDpmRulesValidator
    {
        IEnumerable<IValidationResult> Validate(IRatDocument document, ITableReference singleTableToValidate, IProgress<ProgressReportData> progress);
    }
}
