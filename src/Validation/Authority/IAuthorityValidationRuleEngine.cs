/*
 * Applies one authority rule to a document and yields zero or more authority-specific results.
 */
using System.Collections.Generic;
using Data;

namespace Validation.Authority
{
    internal interface IAuthorityValidationRuleEngine
    {
        IEnumerable<AuthorityValidationResult> Validate(IAuthorityValidationRule rule, IRatDocument document);
    }
}
