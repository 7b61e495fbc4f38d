/*
 * Maps table codes to filing indicators, one at a time or as whole dictionaries keyed by table
 * code or by table reference id.
 */
using System.Collections.Generic;

namespace Services.Contracts
{
    public interface IFilingIndicatorFinder
    {
        string GetFilingIndicator(string tableCode);

        IReadOnlyDictionary<string, string> GetFilingIndicatorsByTableCodes();

        IReadOnlyDictionary<string, string> GetFilingIndicatorsByTableReferenceIds();
    }
}
