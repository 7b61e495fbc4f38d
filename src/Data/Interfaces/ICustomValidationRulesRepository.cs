using Common;
using System;
using System.Collections.Generic;

namespace Data.Interfaces
{
    /// <summary>
    /// Supports the functions to filter the custom rules based on the types
    /// </summary>
    public interface ICustomValidationRulesRepository : IRepository<ICustomValidationRuleViewModel>, IRepository<ICustomValidationRuleViewModel, Guid>
    {
        /// <summary>
        /// Gets all the custom content suppression rules
        /// </summary>
        /// <returns></returns>
        IReadOnlyCollection<ICustomValidationRuleViewModel> GetContentSuppressionRules();

        /// <summary>
        /// Gets all the custom validation rules
        /// </summary>
        /// <returns></returns>
        IReadOnlyCollection<ICustomValidationRuleViewModel> GetValidationRules();
    }
}
