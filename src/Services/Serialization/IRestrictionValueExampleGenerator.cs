/*
 * Produces sample string values that satisfy a given XSD type restriction.
 */
using System.Collections.Generic;
using TaxonomyData;

namespace Services.Serialization
{
    internal interface IRestrictionValueExampleGenerator
    {
        IReadOnlyCollection<string> GetExamples(XsdTypeRestriction restriction);
    }
}
