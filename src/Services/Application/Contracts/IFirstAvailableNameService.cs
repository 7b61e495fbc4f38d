/*
 * Contract for deriving an unused name from a default name and the names already taken.
 */
using System.Collections.Generic;


namespace Services.Application.Contracts
{
    public interface IFirstAvailableNameService
    {
        string GetFirstAvailableName(IReadOnlyCollection<string> existingNames, string defaultName);
    }
}
