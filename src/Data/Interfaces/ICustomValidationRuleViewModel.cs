using Common;
using Common.ViewModelInfrastructure;
using System.Collections.Generic;

namespace Data.Interfaces
{
    /// <summary>
    /// Represents an interface to be used for the custom validation rules
    /// </summary>
    public interface ICustomValidationRuleViewModel : IChangeTrackingViewModel, IVersionable, IIdentity<System.Guid>, System.IEquatable<ICustomValidationRuleViewModel>
    {
        /// <summary>
        /// The expression to decide what gets suppressed
        /// </summary>
        string InvariantExpression { get; set; }

        /// <summary>
        /// A list of data tag XIDs that are referenced in the expression
        /// </summary>
        List<string> AnchorIds { get; }

        /// <summary>
        /// The display name of the custom rule
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// The type of the rule
        /// </summary>
        CustomValidationRuleType Type { get; set; }

        /// <summary>
        /// The expression applied on entries (referenced by anchor ids)
        /// </summary>
        string RuleExpression { get; set; }

        /// <summary>
        /// Whether the rule is active or not
        /// </summary>
        bool IsActive { get; set; }

        /// <summary>
        /// Whether to update this rule from the umbrella template or not
        /// </summary>
        bool UpdateFromTemplate { get; set; }

        /// <summary>
        /// Copies data from the target rule into this instance
        /// </summary>
        /// <param name="customValidationRuleData"></param>
        void CopyValuesFromTarget(ICustomValidationRuleViewModel customValidationRuleData);

        /// <summary>
        /// The execution order of the rule
        /// </summary>
        int Order { get; set; }
    }
}
