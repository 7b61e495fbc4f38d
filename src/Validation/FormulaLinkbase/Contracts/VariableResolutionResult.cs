/*
 * Holds one named variable's resolved fact ids and values, plus a flag for existence assertions
 * that defaults to false.
 */
using System.Collections.Generic;

namespace Validation.FormulaLinkbase.Contracts
{
    public sealed class VariableResolutionResult
    {
        public VariableResolutionResult(
            string variableName,
            IEnumerable<string> factIds, 
            IEnumerable<string> values,
            bool isFromExistenceAssertion = false)
        {
            VariableName = variableName;
            // Sequences are stored as passed, not materialized, so a lazy source is enumerated
            // again on each read.
            FactIds = factIds;
            Values = values;
            IsFromExistenceAssertion = isFromExistenceAssertion;
        }

        public string VariableName { get; }

        public IEnumerable<string> FactIds { get; }

        public IEnumerable<string> Values { get; }

        public bool IsFromExistenceAssertion { get; }
    }
}
