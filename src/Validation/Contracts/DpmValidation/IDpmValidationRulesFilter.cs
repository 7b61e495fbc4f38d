/*
 * Contract that selects which DPM validation rules apply to a given taxonomy.
 */
using Data;

using System.Collections.Generic;

namespace Validation.Contracts.DpmValidation
{
    public interface IDpmValidationRulesFilter
    {
        IEnumerable<IDpmValidationRule> FilterRulesForEntryPoint(ApplicationTaxonomy taxonomy);
    }
}
