/*
 * Runs custom rules over a whole document and returns generic validation results.
 */
using Validation.Contracts;
using Data;
using System.Collections.Generic;

namespace Validation.Custom
{
    internal interface ICustomRulesValidator
    {
        IEnumerable<IValidationResult> Validate(IRatDocument document);
    }
}
