/*
 * Read-only access to suppression rules: all of them, or one found by Guid.
 */
using System;
using System.Collections.Generic;
using Data.DocumentSegments;

namespace DocumentSegments.Repositories
{
    internal interface ISuppressionRuleRepository
    {
        IReadOnlyCollection<SuppressionRule> GetSuppressionRules();

        SuppressionRule FindSuppressionRule(Guid suppressionRuleId);
    }
}
