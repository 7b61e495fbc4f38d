/*
 * Registers the rule properties whose changes are tracked: name, type, rule expression, active
 * flag and update-from-template flag; InvariantExpression, AnchorIds, Order and TimeStamp are not
 * registered.
 */
namespace Validation.Custom
{
    using System;
    using System.Linq.Expressions;
    using Common.ViewModelInfrastructure;
    using Data;
    using Data.Interfaces;

    internal sealed class CustomValidationRuleChangeTracker : PropertyChangeTrackerBase<CustomValidationRuleViewModel>
    {
        public CustomValidationRuleChangeTracker()
        {
            TrackProperty<string>(rule => rule.Name);
            TrackProperty<CustomValidationRuleType>(rule => rule.Type);
            TrackProperty<string>(rule => rule.RuleExpression);
            TrackProperty<bool>(rule => rule.IsActive);
            TrackProperty<bool>(rule => rule.UpdateFromTemplate);
        }
    }
}
