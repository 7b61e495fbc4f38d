/*
 * Resolves the tag anchor IDs tied to one assertion result, using the document, the
 * duplicated-fact groups and a map from anchor ID to position index.
 */
using Data;
using System.Collections.Generic;
using Tagging.Contracts;
using Validation.FormulaLinkbase.Contracts;

namespace Validation
{
    internal interface IValidationRuleTagAnchorIdsResolvingService
    {
        IReadOnlyCollection<string> GetTagAnchorIds(IRatDocument document, FactGroupsContainer duplicatedFactGroupsContainer, IDictionary<string, int> positionIndicesByTagAnchorId, AssertionResult assertionResult);
    }
}
