/*
 * Decides whether a rule applies, given all table codes, the codes of non-empty tables and a
 * single table to validate.
 */
using Data.Interfaces;
using System.Collections.Generic;
using Validation.Taxonomy.DpmValidationRule;

namespace Validation.Taxonomy.DpmRuleInitialization
{
    internal interface IRuleScopeVerificator
    {
        bool IsRuleValidForTables(IDpmValidationRule rule, IReadOnlyCollection<string> allTableCodes, IReadOnlyCollection<string> nonEmptyTableCodes, ITableReference singleTableToValidate);
    }
}
