/*
 * Concrete assertion that adds nothing to AssertionBase; its type alone tells it apart, and its
 * empty constructor lets XmlSerializer create it when reading.
 */
using System.Collections.Generic;
using ValidationRules.Models.Filters;
using ValidationRules.Models.Variables;

namespace ValidationRules.Models.Assertions
{
    public sealed class ExistenceAssertion : AssertionBase
    {
        public ExistenceAssertion()
        {
        }

        public ExistenceAssertion(string precondition, string expression, bool shouldUseImplicitFiltering,
            IEnumerable<VariableBase> variables, FilterSet filterSet)
            : base(precondition, expression, shouldUseImplicitFiltering, variables, filterSet)
        {
        }
    }
}
