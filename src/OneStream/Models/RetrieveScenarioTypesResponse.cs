/*
 * Scenario type list response: each row holds one scenario type name, and the table starts empty
 * rather than null.
 */
using System.Collections.Generic;

namespace OneStream.Models
{
    internal sealed class RetrieveScenarioTypesResponse
    {
        public List<OneStreamScenarioType> Table { get; set; } = new List<OneStreamScenarioType>();
    }

    internal sealed class OneStreamScenarioType
    {
        public string ScenarioType { get; set; }
    }
}
