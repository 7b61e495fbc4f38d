/*
 * Validates a loosely typed sequence of items against a document and produces authority validation
 * results.
 */
using System.Collections.Generic;
using Data;

namespace Validation.Authority.Validators
{
    internal interface IAuthorityValidator
    {
        IEnumerable<AuthorityValidationResult> Validate(IEnumerable<object> items, IRatDocument document);
    }
}
