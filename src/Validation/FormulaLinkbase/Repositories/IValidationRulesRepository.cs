namespace Validation.FormulaLinkbase.Repositories
{
    using Models;
    using Models.Parameters;
    using SuccincT.Options;
    using System.Collections.Generic;

    /// <summary>
    /// Validation rule repository
    /// </summary>    
    [Modules.Interception.DoNotDelegate]
    internal interface IValidationRulesRepository
    {
        /// <summary>
        /// Initializes the with the specified arguments.
        /// </summary>
        /// <param name="disabledRuleListString">The disabled rules comma-separated string.</param>
        /// <param name="preconditions">The preconditions.</param>
        /// <param name="parameters">The parameters.</param>
        /// <param name="rules">The rules.</param>
        void Initialize(
            Option<string> disabledRuleListString,
            IEnumerable<Precondition> preconditions,
            IEnumerable<Parameter> parameters,
            IEnumerable<ValidationRule> rules);

        /// <summary>
        /// Gets a value indicating whether the repository is empty or not.
        /// </summary>
        /// <value>The empty state.</value>
        bool IsEmpty { get; }

        /// <summary>
        /// Clears this instance.
        /// </summary>
        void Clear();

        /// <summary>
        /// Gets the disabled rules comma-separated string.
        /// </summary>
        /// <value>The disabled rules comma-separated string.</value>
        Option<string> DisabledRuleListString { get; }

        /// <summary>
        /// Gets the preconditions.
        /// </summary>
        /// <returns>An enumeration of preconditions.</returns>
        IEnumerable<Precondition> GetPreconditions();

        /// <summary>
        /// Gets the parameters.
        /// </summary>
        /// <returns>An enumeration of parameters.</returns>
        IEnumerable<Parameter> GetParameters();

        /// <summary>
        /// Gets the rules with the specified rule IDs.
        /// </summary>
        /// <param name="ruleIds">The rule IDs.</param>
        /// <returns>An enumeration of rules.</returns>
        IEnumerable<ValidationRule> GetRules(IEnumerable<string> ruleIds);
    }
}
