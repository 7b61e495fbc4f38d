/*
 * Taxonomy-side DPM rule that extends the Data rule interface. It adds an expression,
 * precondition, tables, entry points, a missing-value flag, an error message and a blocking flag.
 */
using Data;
using System.Collections.Generic;

namespace Validation.Taxonomy.DpmValidationRule
{
    internal interface IDpmValidationRule : Data.IDpmValidationRule
    {
        FormulaExpression Expression { get; }
        string Precondition { get; }
        IEnumerable<string> Tables { get; }
        IEnumerable<string> ApplicableEntryPoints { get; }
        bool CanIgnoreRuleIfAnyValueIsMissing { get; }
        string ErrorMessage { get; }
        bool IsBlocking { get; }
    }
}
