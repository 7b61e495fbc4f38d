/*
 * Holds one validation rule's parsed data: id, formula expression, optional precondition, table
 * list, entry points, missing-value policy, error message and blocking flag. The constructor
 * rejects a null or empty id and a null expression, table list or entry-point list, while
 * precondition and error message may be null.
 */
using System.Collections.Generic;
using System.Linq;
using EnsureThat;

namespace Validation.Taxonomy.DpmValidationRule
{
    internal sealed class DpmValidationRule : IDpmValidationRule, Data.IDpmValidationRule
    {
        public DpmValidationRule(string validationId, FormulaExpression expression, string precondition, IEnumerable<string> tables, IEnumerable<string> applicableEntryPoints, bool canIgnoreRuleIfAnyValueIsMissing, string errorMessage, bool isBlocking)
        {
            Ensure.That(validationId, "validationId").IsNotNullOrEmpty();
            Ensure.That(expression, "expression").IsNotNull();
            Ensure.That(tables, "tables").IsNotNull();
            Ensure.That(applicableEntryPoints, "applicableEntryPoints").IsNotNull();

            ValidationId = validationId;
            Expression = expression;
            Precondition = precondition;
            // ToList snapshots both sequences, so lazy queries passed in by the caller run once
            // here, and later changes to their sources are not seen.
            Tables = tables.ToList();
            ApplicableEntryPoints = applicableEntryPoints.ToList();
            CanIgnoreRuleIfAnyValueIsMissing = canIgnoreRuleIfAnyValueIsMissing;
            ErrorMessage = errorMessage;
            IsBlocking = isBlocking;
        }

        public string ValidationId { get; }
        public FormulaExpression Expression { get; set; }
        public string Precondition { get; }
        public IEnumerable<string> Tables { get; }
        public bool CanIgnoreRuleIfAnyValueIsMissing { get; }
        public IEnumerable<string> ApplicableEntryPoints { get; }
        public string ErrorMessage { get; }
        public bool IsBlocking { get; }

        public override string ToString()
        {
            // The quoted id is followed directly by the expression's own text, which is itself a
            // quoted scope and display string.
            return "\"" + ValidationId + "\"" + Expression?.ToString();
        }
    }

}
