using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using SuccincT.Options;
using Validation.FormulaLinkbase.Models;
using Validation.FormulaLinkbase.Models.Parameters;

namespace Validation.FormulaLinkbase.Repositories
{
    /// <summary>
    ///     Purely in-memory implementation of <see cref="IValidationRulesRepository" />.
    /// </summary>
    internal sealed class InMemoryValidationRulesRepository : IValidationRulesRepository
    {
        /// <summary>
        ///     Initializes from formula linkbase.
        /// </summary>
        public void Initialize(Option<string> disabledRuleListString, IEnumerable<Precondition> preconditions, IEnumerable<Parameter> parameters, IEnumerable<ValidationRule> rules)
        {
            // None means no rules are disabled; the string is stored as given and not split here.
            DisabledRuleListString = disabledRuleListString;

            // Initialize appends rather than replaces; calling it twice without Clear duplicates
            // preconditions and parameters, and repeated rule Ids collide.
            _preconditions.AddRange(preconditions);
            _parameters.AddRange(parameters);
            // ToDictionary throws on duplicate rule Ids, and it runs after the preconditions and
            // parameters above are already added, so a failed call leaves them in place.
            _rulesById.AddRange(rules.ToDictionary(x => x.Id, x => x));
        }

        /// <summary>
        ///     String containing a comma-delimited list of rule IDs to disable.
        /// </summary>
        public Option<string> DisabledRuleListString { get; private set; } = Option<string>.None();

        /// <summary>
        ///     Whether the repository holds no rules.
        /// </summary>
        public bool IsEmpty => !_rulesById.Any();

        /// <summary>
        ///     Clear all members.
        /// </summary>
        public void Clear()
        {
            // DisabledRuleListString is not reset here, so it keeps the value from the last
            // Initialize.
            _preconditions.Clear();
            _parameters.Clear();
            _rulesById.Clear();
        }

        /// <summary>
        ///     Returns a sequence of preconditions.
        /// </summary>
        public IEnumerable<Precondition> GetPreconditions() => _preconditions.ToReadOnly();

        /// <summary>
        ///     Returns a sequence of parameters.
        /// </summary>
        public IEnumerable<Parameter> GetParameters() => _parameters.ToReadOnly();

        /// <summary>
        ///     Returns a sequence of validation rules.
        /// </summary>
        public IEnumerable<ValidationRule> GetRules() => _rulesById.Values.ToReadOnly();

        /// <summary>
        ///     Returns a sequence of validation rules according to the rule IDs.
        /// </summary>
        public IEnumerable<ValidationRule> GetRules(IEnumerable<string> ruleIds) => ruleIds.Select(id => _rulesById[id]);

        /// <summary>
        ///     Returns <see cref="Option.Some{T}" /> validation rule with the specified <paramref name="ruleId" />;
        ///     <see cref="Option.None{T}" /> otherwise.
        /// </summary>
        public Option<ValidationRule> TryFind(string ruleId) => _rulesById.TryGetValue(ruleId);

        private readonly ICollection<Precondition> _preconditions = new List<Precondition>();
        private readonly ICollection<Parameter> _parameters = new List<Parameter>();
        /// <summary>
        /// Keys use the default ordinal, case-sensitive string comparison.
        /// </summary>
        private readonly IDictionary<string, ValidationRule> _rulesById = new Dictionary<string, ValidationRule>();
    }
}
