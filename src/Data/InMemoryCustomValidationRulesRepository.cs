/*
 * Keeps custom validation rules in memory and splits them by rule type when they are read. After
 * storing each added rule, it sets that rule's Order one past the highest Order it finds.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using Data.Interfaces;

namespace Data
{
    public class InMemoryCustomValidationRulesRepository :
        GenericInMemoryRepository<ICustomValidationRuleViewModel>,
        ICustomValidationRulesRepository
    {
        public IReadOnlyCollection<ICustomValidationRuleViewModel> GetContentSuppressionRules()
        {
            return Items.Where(
                    r => r.Type == CustomValidationRuleType.ContentSuppression)
                .ToList();
        }

        public IReadOnlyCollection<ICustomValidationRuleViewModel> GetValidationRules()
        {
            return Items.Where(r => r.Type == CustomValidationRuleType.ValidationRule)
                .ToList();
        }

        public override void Add(ICustomValidationRuleViewModel rule)
        {
            // Order is assigned after base.Add, so the maximum is taken over Items as they stand
            // after the add.
            base.Add(rule);
            UpdateOrder(rule);
        }

        private void UpdateOrder(ICustomValidationRuleViewModel rule)
        {
            rule.Order = GetNewRuleOrder();
        }

        /// <summary>
        /// Example: stored orders 2 and 5 give a new Order of 6.
        /// </summary>
        private int GetNewRuleOrder() => Items.Max(rule => rule.Order) + 1;
    }
}
